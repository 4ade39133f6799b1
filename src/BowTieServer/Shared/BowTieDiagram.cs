/*
 * Defines the JSON shapes of a bow-tie diagram as a tree of nodes. A HazardNode is the root and
 * holds a list of ThreatNodes and a list of ConsequenceNodes. Each of those holds
 * BowTieControlNodes, whose EscalationFactorNodes hold further BowTieControlNodes, so controls and
 * escalation factors can nest to any depth. Every node type inherits the shared text, extra-info,
 * action, font and colour fields from BowTieNode. Newtonsoft.Json serializes the tree, and the
 * attributes below set camel-case names, null handling and a few short property names.
 */
using Newtonsoft.Json;

using System;

using System.Collections.Generic;
using System.Reflection;
using BowTieServer.Web.Shared;

namespace BowTieServer.Shared {
#pragma warning disable 0169

    
	/// <summary>
	/// Because ItemNullValueHandling is Ignore, any property of this class left null, such as
	/// Collapsed or Draggable, is left out of the JSON rather than written as null.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO]
    [JsonObject(ItemNullValueHandling=NullValueHandling.Ignore, NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class BowTieNode {
        public Guid Id {get;set;}
        public string Text {get; set;}
        public ExtraInfoItem[] ExtraInfoItems {get;set;}
        public ActionNode[] Actions {get; set;}
        public JsonFont Font {get;set;}
        public JsonFont ExtraInfoFont {get;set;}
        public string BackgroundColor{get; set;}
        public string GradientColor {get;set;}
        public string Pattern {get;set;}
        public bool? Collapsed {get;set;}
        public bool? Draggable {get;set;}
    }

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO]
    public class ThreatNode : BowTieNode {
        public Guid? EquivalentTopEventId {get;set;}
        public string EquivalentTopEventName {get;set;}
        public bool? ConnectWithArrow {get;set;}

        /// <summary>
        /// Include overrides the null-dropping rule, so a list set to null is written as an
        /// explicit null. The initializer means a new node writes an empty array instead.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public List<BowTieControlNode> BowTieControls {get;set;} = new List<BowTieControlNode>();
    }

	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class ConsequenceNode : BowTieNode, IHasRiskBoxes {
        public Guid? EquivalentTopEventId {get;set;}
        public string EquivalentTopEventName {get;set;}
        public bool? ConnectWithArrow {get;set;}
        public RiskBox[] InherentRiskBoxes {get;set;}
        public RiskBox[] ResidualRiskBoxes {get;set;}
        /// <summary>
        /// This attribute applies to BowTieControls two lines below; the blank line between them
        /// does not detach it.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]

        public List<BowTieControlNode> BowTieControls {get;set;} = new List<BowTieControlNode>();
    }
    
	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class BowTieControlNode : BowTieNode {
        
        /// <summary>
        /// Each escalation factor holds its own BowTieControls list, and those controls can hold
        /// escalation factors again, which is what makes the tree recursive.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public List<EscalationFactorNode> EscalationFactors {get;set;} = new List<EscalationFactorNode>();

        public string VisGrp{get;set;}

        public string Vgbc {get;set;}
        public string Vgfc {get;set;}
        /// <summary>
        /// Defaults to null rather than an empty array, so controls with no audit data carry none.
        /// </summary>
        public WebPnBarData[] AuditItems {get;set;} = null;

    }

	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class EscalationFactorNode :BowTieNode {
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public List<BowTieControlNode> BowTieControls {get;set;} = new List<BowTieControlNode>();
    }

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO]
	public class HazardNode : BowTieNode, IHasRiskBoxes{
        /// <summary>
        /// This property has only a getter and always returns 1. Serialization therefore always
        /// writes version 1, and a version value in incoming JSON has no setter to land in.
        /// </summary>
        public int Version {get{return 1;}}
        public Guid? CurrentDisplayProfileId {get;set;}
        public DisplayProfile[] DisplayProfiles {get;set;}
        public bool ShowHazardRiskAssessmentsOnHazard {get;set;} = false;

        public string BowTieXPUrl {get;set;} = null;
        public string WebEditUrl {get;set;} = null;
        public bool LeftCollapsed {get;set;} = false;
        public bool RightCollapsed {get;set;} = false;
        public JsonFont DefaultFont {get;set;}
        public JsonFont DefaultExtraInfoFont {get;set;}

        public string ImageUrl {get;set;} = null;
        public string TopEventText{get;set;}
        /// <summary>
        /// Defaults to the empty string rather than null, unlike VisGrp on BowTieControlNode.
        /// </summary>
        public string VisGrp {get;set;} = "";

        public RiskBox[] InherentRiskBoxes {get;set;}
        public RiskBox[] ResidualRiskBoxes {get;set;}

        /// <summary>
        /// Threats and Consequences start as empty lists. They are written as explicit null only if
        /// something assigns null to them.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public List<ThreatNode> Threats {get;set;} = new List<ThreatNode>();
        
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public List<ConsequenceNode> Consequences {get;set;}= new List<ConsequenceNode>();
        public DateTime? CreateDateTime {get;set;}
        public bool IsGlobal{get;set;}
        public bool IsLocal{get;set;}
    }

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO]
    [JsonObject(NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class DisplayProfile {
        public Guid Id {get;set;}
        public string Name {get;set;}
        public bool ShowsSystems {get;set;} 
    }

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO]
    [JsonObject(ItemNullValueHandling=NullValueHandling.Ignore, NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class ExtraInfoItem {
        public Guid? Id {get; set;}
        public string Text {get;set;}
        public string TextColor {get;set;}
        public string ForegroundColor {get;set;}
        public string BackgroundColor {get;set;}
        public bool? FlagBoxFill {get;set;}
        public string Url {get;set;}
        /// <summary>
        /// The JSON name "t" is set explicitly, so this property is written as "t" and not as the
        /// camel-case "tag".
        /// </summary>
        [JsonProperty("t")]
        public string Tag {get;set;}
        public bool? HideFromGroup {get;set;}

        /// <summary>
        /// StringEnumConverter writes Align by its member name instead of its number. A new item
        /// defaults to Center.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Align Align {get;set;} = Align.Center;

        /// <summary>
        /// A list of LocalControlDataItem entries, each carrying text, a colour, a count and
        /// optionally org units.
        /// </summary>
        public List<LocalControlDataItem> LocalData {get;set;}
    }

	[TypeScriptDTO]
    [JsonObject(NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class LocalControlDataItem {
        public string Text {get;set;}
        public string Color {get;set;}
        public int Count {get;set;}
        /// <summary>
        /// OrgUnits is the only member of this class that is left out when null. The class-level
        /// attribute here sets no null handling.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<String> OrgUnits {get;set;}
    }

	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[JsonObject(NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
	public class WebPnBarData {
        public Guid QuestionId {get;set;}
		public bool NoData {get;set;}
        public float PositiveValue {get;set;}
        public float NegativeValue {get;set;}
        public string LeftText {get;set;} = null;
        public string QuestionText {get;set;} = null;
        public string AnswerText {get;set;} = null;
        public bool HasRemarks {get;set;} = false;
        /// <summary>
        /// Written under the short JSON name "n". The default of 0 goes with NoData and the two
        /// float values.
        /// </summary>
        [JsonProperty("n")]
        public int SampleSize {get;set;} = 0;
        public bool IsSigma {get;set;} = false;
    }

	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[JsonObject(ItemNullValueHandling=NullValueHandling.Ignore, NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
	public class ActionNode {
        public Guid Id {get;set;}
        public string Text {get; set;}
	
        public JsonFont Font {get;set;}
        public string EdgeColor {get;set;}
        public string GradientColor1 {get;set;}
        public string GradientColor2 {get;set;}
        public string GradientColor3 {get;set;}
        public string GradientColor4 {get;set;}
    }

	
	/// <summary>
	/// Every member is a string, and null members are omitted by the class-level null handling.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[TypeScriptDTO("Font")]
	[JsonObject(ItemNullValueHandling=NullValueHandling.Ignore, NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class JsonFont {
         public string Family {get;set;}
         public string Size {get;set;}
         public string Weight {get;set;}
         public string Style {get;set;}
         public string TextDec {get;set;}
         public string Color {get;set;}
    }
	
	[TypeScriptDTO]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
    [JsonObject(NamingStrategyType=typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class RiskBox {
        public string Text {get; set;}
        public string Tooltip {get;set;}
        public string TextColor {get; set;}
        public string BackgroundColor {get; set;}
    }


#pragma warning restore 0169
}
