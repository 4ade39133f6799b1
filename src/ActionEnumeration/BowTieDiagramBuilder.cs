/*
 * Builds a JSON-ready diagram model of one hazard: a hazard node holding its threats,
 * consequences, nested barrier controls and escalation factors, each carrying fonts, colors,
 * extra-info items, risk boxes and action markers taken from the case file's display options.
 * SerializeHazardDiagram falls back to the currently selected display profile and filter,
 * CreateHazardNode picks up the fill-outs of an active audit filter, and ForNodeCreation builds
 * the tree. The node under construction, the filter stack and the audit helper are kept in
 * instance fields, and the fill-in methods read those fields instead of taking parameters, so
 * ForNodeCreation must set them before any fill-in runs. Threats, consequences, controls and
 * escalation factors hidden by the filter stack are skipped along with everything beneath them.
 * Colors go out as #RRGGBB strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using BowTieServer.Shared;
using Data = Tordaza.BowTieXP.Data;
using JsonNet = Newtonsoft.Json;

namespace ActionEnumeration
{
    /// <summary>
    /// Provides access to hazard as seen by diagram
    /// </summary>
    public sealed class BowTieDiagramBuilder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BowTieDiagramBuilder(Data.Hazard haz)
        {
            // The hazard is the root of every node this instance builds. Its case file is cached
            // because display options and risk matrices are read from it throughout.
            thisHazard = haz;
            bcf = haz.OwningBowTieCaseFile;
        }

        private readonly Data.Hazard thisHazard;
        private readonly Data.BowTieCaseFile bcf;

        /// <summary>
        /// Node under construction. ForNodeCreation creates it, then ApplyHazardDefaults and the
        /// FillIn methods fill it in place. It is null until the first build.
        /// </summary>
        private BowTieServer.Shared.HazardNode hNode;
        /// <summary>
        /// Builds audit bar data for controls. It is reset on each build and stays null when no
        /// audit fill-outs are active, in which case FillInAuditInfo does nothing.
        /// </summary>
        private PnBarGraphBuilder auditHelper = null;
        /// <summary>
        /// Filter stack of the current build. Null means nothing is hidden.
        /// </summary>
        private FilterStack filterStack = null;


        /// <summary>
        /// When true, the display profile information is also computed and serialized
        /// </summary>
        public static bool AddDisplayProfileInfos { get; set; } = true;

        /// <summary>
        /// Converts a color into a hexadecimal representation
        /// </summary>
        private static string ColorToHex(Color clr)
        {
            // Only red, green and blue are written, each as two upper-case hex digits, so alpha is
            // dropped: Color.Red gives #FF0000, and a half-transparent red gives the same string.
            StringBuilder sb = new StringBuilder("#");

            sb.Append(clr.R.ToString("X2")); ;
            sb.Append(clr.G.ToString("X2"));
            sb.Append(clr.B.ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// Converts a color into a hexadecimal representation, or an empty string when it equals the default color
        /// </summary>
        private static string ColorToJsonString(Color clr, Color defaultcolor)
        {
            // Only RGB is compared, so a color that differs from the default only in alpha, or
            // only in being named rather than ARGB, still counts as the default. Example: a white
            // type color against a White default yields "" and the client applies its own default,
            // while (211,211,211) yields #D3D3D3.
            if (clr.R == defaultcolor.R &&
                clr.G == defaultcolor.G &&
                clr.B == defaultcolor.B)
                return "";

            return ColorToHex(clr);
        }

        /// <summary>
        /// Converts a Font object into a Json font style object
        /// </summary>
        /// <param name="fontToUse">The font to convert</param>
        /// <param name="colorToUse">The color to apply to the font - this in not available from a font object</param>
        /// <returns>An initialized Json font object</returns>
        private BowTieServer.Shared.JsonFont GetJsonFont(Font fontToUse, Color colorToUse)
        {
            BowTieServer.Shared.JsonFont f = new BowTieServer.Shared.JsonFont { Family = fontToUse.FontFamily.Name };
            // Invariant culture keeps the decimal point fixed, so 9.75 points always becomes
            // "9.75pt" and never "9,75pt" under a comma-decimal locale.
            f.Size = fontToUse.SizeInPoints.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
            f.Weight = fontToUse.Bold ? "bold" : "normal";
            f.Style = fontToUse.Italic ? "italic" : "normal";
            // if color is empty, we assume a null, meaning there is no specified color
            f.Color = colorToUse == Color.Empty ? null : ColorToHex(colorToUse);
            // The four branches cover every combination of the two flags, so TextDec is always
            // set. A font that is both struck out and underlined yields "underline line-through",
            // which is CSS text-decoration syntax.
            if (fontToUse.Strikeout == false && fontToUse.Underline == false)
            {
                // no text decoration
                f.TextDec = "";
            }
            else if (fontToUse.Strikeout == false && fontToUse.Underline)
            {
                f.TextDec = "underline";
            }
            else if (fontToUse.Strikeout && fontToUse.Underline == false)
            {
                f.TextDec = "line-through";
            }
            else if (fontToUse.Strikeout && fontToUse.Underline)
            {
                f.TextDec = "underline line-through";
            }

            return f;
        }

        /// <summary>
        /// Accepts only # followed by exactly three or six hex digits, e.g. #F00 or #1A2B3C. Color
        /// names, rgb() forms and eight-digit values do not match. It is compiled once and shared,
        /// because every color check runs it.
        /// </summary>
        private static readonly Regex htmlColorRegex = new Regex(@"^#(?:[0-9a-fA-F]{3}){1,2}$", RegexOptions.Compiled);

        /// <summary>
        /// Returns true if the specified value is a string that looks like an html color string
        /// </summary>
        private static bool IsPossibleColorString(string s)
        {
            // A null user-data value counts as not a color instead of throwing.
            return s != null && htmlColorRegex.IsMatch(s);
        }

        /// <summary>
        ///  cut string to first N characters
        /// </summary>
        static string Truncate(string s, int length)
        {
            string res;
            // Strings longer than the limit are cut and get three dots appended, so the result can
            // be the limit plus three characters: a 1600-character string with limit 1500 becomes
            // 1503 characters. A null string throws.
            if (s.Length > length)
            {
                res = s.Substring(0, length) + "...";
            }
            else
            {
                res = s;
            }
            return res;
        }

        /// <summary>
        /// Builds the whole hazard node tree for one display profile and filter. It resets and
        /// refills the instance fields shared with the fill-in methods, so calls on the same
        /// instance must not run at the same time.
        /// </summary>
        private HazardNode ForNodeCreation(BowTieServer.Shared.DisplayProfile displayProfile, FilterStack filterStack, IEnumerable<FillOut> upstreamFillOuts)
        {
            // Cleared first, so audit bars from an earlier call on this instance never carry over
            // when the new filter has no fill-outs.
            auditHelper = null;
            if (upstreamFillOuts != null && upstreamFillOuts.Any())
            {
                auditHelper = new PnBarGraphBuilder(thisHazard.OwningBowTieCaseFile, upstreamFillOuts);
            }

            Hazard haz = thisHazard;
            // Stored in the field because the FillIn methods and the recursive control walk read
            // it instead of taking it as a parameter.
            this.filterStack = filterStack;

            // The node must exist before ApplyHazardDefaults and the FillIn calls below, because
            // they all write into this.hNode.
            hNode = new HazardNode
            {
                Id = haz.Guid,
                Text = CreateHazardNodeText(),
                TopEventText = CreateHazardNodeEventText(),
                LeftCollapsed = haz.LeftCollapsed,
                RightCollapsed = haz.RightCollapsed,
                CurrentDisplayProfileId = displayProfile?.Id
            };

            // handle the visual barriers - grouping method
            string vg = "";
            // Picks the heading for visual barrier grouping: the case file's description of the
            // control property that barriers are grouped by. A mode not listed here leaves vg
            // empty.
            switch (haz.OwningBowTieCaseFile.DisplayOptions.VisualBarrierGrouping)
            {
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Type:
                    vg = TextSanitizer.GetTranslatedExtraInfoString(bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.type.ToString()));
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Name:
                    vg = TextSanitizer.GetTranslatedExtraInfoString(bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.name.ToString()));
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Family:
                    vg = TextSanitizer.GetTranslatedExtraInfoString(bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.family.ToString()));
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Effectiveness:
                    vg = TextSanitizer.GetTranslatedExtraInfoString(bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.effectiveness.ToString()));
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Criticality:
                    vg = TextSanitizer.GetTranslatedExtraInfoString(bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.criticality.ToString()));
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Code:
                    vg = bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.code.ToString());
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.Category:
                    vg = bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.category.ToString());
                    break;
                case DiagramDisplayOptions.VisualBarrierGroupingMode.BrfCode:
                    vg = bcf.GetPropertyDescription(typeof(BowTieControl), BowTieProperties.Control.brfcode.ToString());
                    break;
            }
            hNode.VisGrp = TextSanitizer.GetTranslatedExtraInfoString(vg);

            // A hazard that points to a global hazard is marked local. Otherwise, if some other
            // hazard's globalHazard property points at this one, it is marked global; links held
            // on the clipboard are ignored. The two flags are never both set here.
            if (haz.GlobalHazard.IsNullValue == false)
            {
                hNode.IsLocal = true;
            }
            else if (Array.Exists<PropertyBackLink>(haz.PropertyBackLinks,
                c => c.IsOnClipboard == false &&
                     c.PropertyOwner is Data.Hazard &&
                     c.PropertyName == BowTieProperties.Hazard.globalHazard.ToString()))
            {
                hNode.IsGlobal = true;
            }

            // Order matters. Defaults and the hazard's own styling come first. The hazard's own
            // threats are added before back-linked consequences shown as threats, and its own
            // consequences before back-linked threats. This fixes the order of the Threats and
            // Consequences lists.
            ApplyHazardDefaults();
            CreateRiskBoxes(haz, hNode);
            FillInThreatInfo();
            FillInThreatBackLinkInfo();
            FillInConsequenceInfo();
            FillInConsequenceBackLinkInfo();

            return hNode;
        }

        /// <summary>
        /// Determines if the threat and consequence node should contain null property values.
        /// </summary>
        public bool SerializeNullValues { get; set; } = false;


        /// <summary>
        /// Creates a serialized json diagram hazard for the specified filter stack
        /// </summary>
        /// <param name="displayProfile">The display profile to apply (may be null)</param>
        /// <param name="filterStack">The filter stack to be used</param>
        /// <returns>The resulting serialized json object</returns>
        public string SerializeHazardDiagram(DiagramDisplayOptionsProfile displayProfile, FilterStack filterStack)
        {
            // When not specified, then use the current ones
            if (displayProfile == null) displayProfile = BowTieDiagramView.Instance.CurrentSelectedProfile;
            // Both fallbacks read application-wide singletons, so when the caller passes null the
            // output depends on what is currently selected. The profile may still be null, which
            // CreateHazardNode accepts.
            if (filterStack == null) filterStack = FilterRegistry.Instance.CurrentFilter;

            // Serializer settings come from the shared provider, so JSON formatting is controlled
            // there rather than here.
            var jss = JsonSettingsProvider.Instance.GetCreateDisplaySettingsObject();

            var node = CreateHazardNode(displayProfile, filterStack);

            string json = JsonNet.JsonConvert.SerializeObject(node, jss);
            return json;
        }


        internal BowTieServer.Shared.HazardNode CreateHazardNode(DiagramDisplayOptionsProfile displayProfile, FilterStack filterStack)
        {
            // Only the profile's Guid and Name go to the client. A null profile gives a null
            // DisplayProfile and therefore a null CurrentDisplayProfileId.
            BowTieServer.Shared.DisplayProfile diagramDisplayProfile = null;
            if (displayProfile != null)
            {
                diagramDisplayProfile = new BowTieServer.Shared.DisplayProfile
                {
                    Id = displayProfile.Guid,
                    Name = displayProfile.Name,
                };
            }

            IEnumerable<FillOut> upstreamFillOuts = null;
            if (filterStack != null)
            {
                // Takes the first active filter whose runtime type is exactly AuditFilter; a
                // subclass would not match this type comparison. Without one, upstreamFillOuts
                // stays null and no audit bars are produced.
                var activeAuditFilt = (AuditFilter)filterStack.ActiveFilters.FirstOrDefault(x => x.GetType() == typeof(AuditFilter));
                if (activeAuditFilt != null)
                    upstreamFillOuts = activeAuditFilt.FillOuts;
            }


            BowTieServer.Shared.HazardNode hazNode = ForNodeCreation(diagramDisplayProfile, filterStack, upstreamFillOuts);
            return hazNode;
        }


        /// <summary>
        /// Builds the hazard shape's label from optional parts. Example: with both options set to
        /// the hazard shape, group text "Plant A", code "H1" and name "Fire" give "Plant A: H1
        /// Fire". An empty code is left out together with its trailing space.
        /// </summary>
        private string CreateHazardNodeText()
        {
            Data.Hazard haz = thisHazard;
            string res = "";

            var opts = bcf.DisplayOptions;
            if (opts.BowTieGroupNameDisplayOption == DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnHazardShape)
            {
                string s = haz.Parent.Text;
                if (s != "")
                    res = res + s + ": ";
            }

            if (opts.HazardCodeDisplayOption == DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnHazardShape &&
                haz.Code != "")
            {
                res = res + haz.Code + " ";
            }
            res += haz.Name;
            return res;
        }

        /// <summary>
        /// Same pattern as CreateHazardNodeText, but for the top event shape and ending with
        /// TopEvent. Each option holds a single value, so the group prefix and the code each land
        /// on at most one of the two shapes.
        /// </summary>
        private string CreateHazardNodeEventText()
        {
            Data.Hazard haz = thisHazard;
            string res = "";

            var opts = bcf.DisplayOptions;
            if (opts.BowTieGroupNameDisplayOption == DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnEventShape)
            {
                // A hazard without a parent gets no group prefix here.
                string s = haz.Parent == null ? "" : haz.Parent.Text;
                if (s != "")
                    res = res + s + ": ";
            }

            if (opts.HazardCodeDisplayOption == DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnEventShape &&
                haz.Code != "")
            {
                res = res + haz.Code + " ";
            }

            res += haz.TopEvent;
            return res;
        }

        private void FillInThreatInfo()
        {
            // Now spin through the threats
            foreach (Data.Threat oxpthreat in thisHazard.Threats)
            {
                // A hidden threat is skipped along with all its controls and escalation factors,
                // since nothing below it is visited.
                if (filterStack != null && filterStack.IsHidden(oxpthreat)) continue;

                ThreatNode newThreat = new ThreatNode { Id = oxpthreat.Guid, Text = oxpthreat.Text };

                FillInUserInfoSet(oxpthreat, newThreat);

                FillInEquivalentTopEventInfo(oxpthreat, newThreat);
                // Threat-side barriers go into the new node's own control list, and the walk
                // recurses through escalation factors.
                FillInRouteControls(hNode, oxpthreat, oxpthreat.BowTieControls, newThreat.BowTieControls);

                hNode.Threats.Add(newThreat);
            }
        }

        private void FillInConsequenceInfo()
        {
            // Now spin through the conseqences
            foreach (Data.Consequence cns in thisHazard.Consequences)
            {
                // A hidden consequence is dropped with its whole subtree, as for threats.
                if (filterStack != null && filterStack.IsHidden(cns)) continue;

                ConsequenceNode newoneCNS = new ConsequenceNode { Id = cns.Guid, Text = cns.Text };
                FillInUserInfoSet(cns, newoneCNS);
                FillInEquivalentTopEventInfo(cns, newoneCNS);
                // Unlike threats, consequences also get risk boxes, using the consequence display
                // mode.
                CreateRiskBoxes(cns, newoneCNS);
                FillInRouteControls(hNode, cns, cns.BowTieControls, newoneCNS.BowTieControls);
                hNode.Consequences.Add(newoneCNS);
            }
        }

        private void FillInThreatBackLinkInfo()
        {
            // Runs only when the option is on. Any consequence with a property pointing at this
            // hazard is shown as an extra threat, marked with an arrow, colored red to white, and
            // naming its own hazard as the equivalent top event. These nodes get no fonts, extra
            // info, actions or controls, and the filter stack is not consulted for them.
            if (bcf.DisplayOptions.ShowBacklinkedEquivalentItems == true)
            {// find any consequences that link into this hazards top event, they are shown as threats
                var backlinksConsqs =
                    thisHazard.PropertyBackLinks.
                    Where(pb => pb.PropertyOwner is Data.Consequence).
                    Select(pb => pb.PropertyOwner as Data.Consequence);

                foreach (Data.Consequence consq in backlinksConsqs)
                {
                    // The consequence's parent is cast to Hazard so the other bow tie's top event
                    // can be named.
                    Data.Hazard haz = (Data.Hazard)consq.Parent;
                    ThreatNode newThreat = new ThreatNode
                    {
                        Id = consq.Guid,
                        Text = consq.Text,
                        ConnectWithArrow = true,
                        EquivalentTopEventId = haz.Guid,
                        EquivalentTopEventName = haz.TopEvent,
                        BackgroundColor = ColorToHex(Color.Red),
                        GradientColor = ColorToHex(Color.White)
                    };
                    hNode.Threats.Add(newThreat);
                }

            }
        }
        private void FillInConsequenceBackLinkInfo()
        {
            // Mirror of FillInThreatBackLinkInfo: threats pointing at this hazard become extra
            // consequences, colored blue to white and appended after the hazard's own
            // consequences.
            if (bcf.DisplayOptions.ShowBacklinkedEquivalentItems == true)
            {// find any threats that link into this hazard top event, they are shown as consequences
                var backlinksThreats =
                    thisHazard.PropertyBackLinks.
                    Where(pb => pb.PropertyOwner is Data.Threat).
                    Select(pb => pb.PropertyOwner as Data.Threat);

                foreach (Data.Threat threat in backlinksThreats)
                {
                    Data.Hazard haz = (Data.Hazard)threat.Parent;
                    ConsequenceNode newCnse = new ConsequenceNode
                    {
                        Id = threat.Guid,
                        Text = threat.Text,
                        ConnectWithArrow = true,
                        EquivalentTopEventId = haz.Guid,
                        EquivalentTopEventName = haz.TopEvent,
                        BackgroundColor = ColorToHex(Color.Blue),
                        GradientColor = ColorToHex(Color.White)
                    };
                    hNode.Consequences.Add(newCnse);
                }

            }
        }


        /// <summary>
        /// Turns a list of barrier controls into control nodes and appends them to targetList. For
        /// each visible control it sets the grouping label and colors, the styling from
        /// FillInUserInfoSet and the audit bars. It then walks the control's escalation factors and
        /// recurses into their controls, so barriers nest as deep as the data does.
        /// </summary>
        private void FillInRouteControls(BowTieServer.Shared.HazardNode owningHazardNode, Entity owningHazardOrRoute, IEnumerable<Data.BowTieControl> threatControls, IList<BowTieControlNode> targetList)
        {
            // check the way visual barriers should be grouped
            var vbgMode = owningHazardOrRoute.OwningBowTieCaseFile.DisplayOptions.VisualBarrierGrouping;

            // The grouping mode is read once, before the loop, from the case file of the owning
            // threat, consequence or escalation factor.
            foreach (Data.BowTieControl oxpControl in threatControls)
            {
                if (filterStack != null && filterStack.IsHidden(oxpControl)) continue;

                BowTieControlNode newOne = new BowTieControlNode { Id = oxpControl.Guid, Text = oxpControl.Text };

                // get the way visual barriers should be grouped
                switch (vbgMode)
                {
                    // Modes based on a lookup value (type, effectiveness, criticality, category,
                    // BRF code) also send that value's colors. White background and black text
                    // count as defaults and are sent as empty strings, and a null lookup gives an
                    // empty label. Name, Family and Code modes send only the text and leave Vgbc
                    // and Vgfc unset.
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Type:
                        var type = oxpControl.Type;
                        newOne.VisGrp = type.IsNullValue ? "" : type.Text;
                        newOne.Vgbc = ColorToJsonString(type.Color, Color.White);
                        newOne.Vgfc = ColorToJsonString(type.TextColor, Color.Black);
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Name:
                        newOne.VisGrp = oxpControl.Name;
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Family:
                        newOne.VisGrp = oxpControl.Family;
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Effectiveness:
                        var eff = oxpControl.Effectiveness;
                        newOne.VisGrp = eff.IsNullValue ? "" : eff.Text;
                        newOne.Vgbc = ColorToJsonString(eff.Color, Color.White);
                        newOne.Vgfc = ColorToJsonString(eff.TextColor, Color.Black);
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Criticality:
                        var crit = oxpControl.Criticality;
                        newOne.VisGrp = crit.IsNullValue ? "" : crit.Text;
                        newOne.Vgbc = ColorToJsonString(crit.Color, Color.White);
                        newOne.Vgfc = ColorToJsonString(crit.TextColor, Color.Black);
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Code:
                        newOne.VisGrp = oxpControl.Code;
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.Category:
                        var cat = oxpControl.Category;
                        newOne.VisGrp = cat.IsNullValue ? "" : cat.Text;
                        newOne.Vgbc = ColorToJsonString(cat.Color, Color.White);
                        newOne.Vgfc = ColorToJsonString(cat.TextColor, Color.Black);
                        break;
                    case DiagramDisplayOptions.VisualBarrierGroupingMode.BrfCode:
                        var brf = oxpControl.BrfCode;
                        newOne.VisGrp = brf.IsNullValue ? "" : brf.Text;
                        newOne.Vgbc = ColorToJsonString(brf.Color, Color.White);
                        newOne.Vgfc = ColorToJsonString(brf.TextColor, Color.Black);
                        break;
                    default:
                        break;
                }

                // All three values pass through TextSanitizer after the switch, whichever mode set
                // them.
                newOne.VisGrp = TextSanitizer.GetTranslatedExtraInfoString(newOne.VisGrp);
                newOne.Vgbc = TextSanitizer.GetTranslatedExtraInfoString(newOne.Vgbc);
                newOne.Vgfc = TextSanitizer.GetTranslatedExtraInfoString(newOne.Vgfc);

                FillInUserInfoSet(oxpControl, newOne);
                // Audit bars are added only when ForNodeCreation created an audit helper for this
                // build.
                FillInAuditInfo(oxpControl, newOne, auditHelper);
                foreach (var escFac in oxpControl.EscalationFactors)
                {
                    // A hidden escalation factor is skipped along with the controls under it.
                    if (filterStack != null && filterStack.IsHidden(escFac)) continue;

                    EscalationFactorNode escControlNode =
                        new EscalationFactorNode { Id = escFac.Guid, Text = escFac.Text };

                    FillInUserInfoSet(escFac, escControlNode);
                    // Recursion: the factor's own controls go into the factor node's list, using
                    // the same filter stack and audit helper.
                    FillInRouteControls(owningHazardNode, escFac, escFac.BowTieControls, escControlNode.BowTieControls);

                    newOne.EscalationFactors.Add(escControlNode);
                }
                // The control is appended only after its escalation factors are complete.
                targetList.Add(newOne);
            }
        }


        /// <summary>
        /// Fill in the display options part of the bowtie diagram node
        /// </summary>
        public void ApplyHazardDefaults()
        {
            // Requires hNode from ForNodeCreation; on a fresh instance the node is null and the
            // first assignment throws NullReferenceException. Sets the diagram-wide default fonts,
            // the profile list, and the hazard's own risk boxes and styling.
            Data.Hazard haz = thisHazard; // local alias for head node
            BowTieServer.Shared.HazardNode hNode = this.hNode; // local alias for this.hNode

            // Setup the default fonts and extra info fonts to be used throughout the diagram                               
            DiagramDisplayOptions.FontAndColor df = bcf.DisplayOptions.DefaultFont;
            DiagramDisplayOptions.FontAndColor df2 = bcf.DisplayOptions.DefaultExtraInfoFont;

            // The default fonts carry their own colors. GetJsonFont turns them into hex, or into
            // null when the color is Color.Empty.
            hNode.DefaultFont = GetJsonFont(df.Font, df.Color);
            hNode.DefaultExtraInfoFont = GetJsonFont(df2.Font, df2.Color);
            
            hNode.DisplayProfiles = GetDisplayProfiles();
            // True exactly when the case-file option to show hazard risk assessments on the top
            // event is off.
            hNode.ShowHazardRiskAssessmentsOnHazard = haz.OwningBowTieCaseFile.DisplayOptions.ShowHazardRiskAssessmentsOnTopEvent == false;

            CreateRiskBoxes(haz, hNode); // sets up risk assessments for hazard

            FillInUserInfoSet(haz, hNode);
        }

        private DisplayProfile[] GetDisplayProfiles()
        {
            // The flag is static, so changing it affects every builder in the process. When it is
            // off, the client receives an empty profile list rather than null.
            if (!AddDisplayProfileInfos) return new DisplayProfile[0];
            DiagramDisplayOptionsProfile currentProfile = null;

            var bcfProfiles = new List<DiagramDisplayOptionsProfile>();
            // Case-file profiles come first in the result, followed by those of the hazard's
            // group.
            foreach (var profile in bcf.DisplayOptionsProfiles)
            {
                bcfProfiles.Add(profile);

                if (currentProfile == null && profile.LoadAsFileDefault == true) currentProfile = profile;
            }

            DiagramDisplayOptionsProfile currentGroupProfile = null;

            var bgProfiles = new List<DiagramDisplayOptionsProfile>();
            // This cast requires the hazard's parent to be a BowTieGroup.
            Data.BowTieGroup group = (Data.BowTieGroup)thisHazard.Parent;

            foreach (var profile in group.DisplayOptionsProfiles)
            {
                bgProfiles.Add(profile);

                if (currentGroupProfile == null && profile.LoadAsFileDefault == true) currentGroupProfile = profile;
            }

            var result = new List<DisplayProfile>();

            foreach (var profile in bcfProfiles)
            {
                // Each profile becomes a plain DisplayProfile with the same Guid and name; nothing
                // else is exposed.
                var displayProfile = new BowTieServer.Shared.DisplayProfile { Id = profile.Guid, Name = profile.Name };
                result.Add(displayProfile);
            }

            foreach (var profile in bgProfiles)
            {
                var displayProfile = new BowTieServer.Shared.DisplayProfile { Id = profile.Guid, Name = profile.Name };
                result.Add(displayProfile);
            }

            return result.ToArray();
        }


        /// <summary>
        /// Serializes the specified user data items to the target
        /// </summary>
        private void FillInUserInfoSet(
            Data.GraphableEntity sourceGraphableEntity,
            BowTieServer.Shared.BowTieNode diagramNode)
        {
            // set the font to be used by the entity, unless this is the default font
            diagramNode.Font = sourceGraphableEntity.IsDefaultFont ?
                null : GetJsonFont(sourceGraphableEntity.Font, sourceGraphableEntity.FontColor);

            // A null font means the entity uses the default, which ApplyHazardDefaults sends once
            // on the hazard node, so only fonts that differ are serialized per node.
            diagramNode.ExtraInfoFont = sourceGraphableEntity.IsDefaultExtraInfoFont ?
                null : GetJsonFont(sourceGraphableEntity.ExtraInfoFont, sourceGraphableEntity.ExtraInfoFontColor);

            // now determine the items to show in the extra info box
            Data.DiagramDisplayOptions dispOpts = bcf.DisplayOptions; // local alias for display options

            // Colors are reset and recomputed on every call, so repeated calls on the same node
            // never keep stale colors.
            CreateColorInformation(sourceGraphableEntity, diagramNode, dispOpts);

            diagramNode.ExtraInfoItems = CreateExtraInfoItems(sourceGraphableEntity, dispOpts);
            // Action markers depend only on the entity and on the case file's action display
            // options.
            diagramNode.Actions = FillInOpenActions(sourceGraphableEntity);
            diagramNode.Collapsed = sourceGraphableEntity.Collapsed;
        }


        private void FillInEquivalentTopEventInfo(
            Data.Threat sourceThreat,
            BowTieServer.Shared.ThreatNode diagramNode)
        {
            // A threat with no equivalent top event leaves the two fields untouched. Otherwise
            // they take the linked hazard's Guid and top event text.
            if (sourceThreat.EquivalentTopEvent.IsNullValue) return;

            diagramNode.EquivalentTopEventId = (sourceThreat.EquivalentTopEvent.Guid);
            diagramNode.EquivalentTopEventName = (sourceThreat.EquivalentTopEvent.TopEvent);
        }

        private void FillInEquivalentTopEventInfo(
            Data.Consequence sourceConsequence,
            BowTieServer.Shared.ConsequenceNode diagramNode)
        {
            // Same as the threat overload, for consequences.
            if (sourceConsequence.EquivalentTopEvent.IsNullValue) return;

            diagramNode.EquivalentTopEventId = (sourceConsequence.EquivalentTopEvent.Guid);
            diagramNode.EquivalentTopEventName = (sourceConsequence.EquivalentTopEvent.TopEvent);
        }

        private void FillInAuditInfo(
            Data.BowTieControl sourceControl,
            BowTieServer.Shared.BowTieControlNode diagramControlNode,
            PnBarGraphBuilder auditHelper)
        {
            // With no helper, AuditItems keeps whatever value the new node started with.
            if (auditHelper != null)
            {
                // Bar data is computed per control, passing -1 and 1 to the builder as the range.
                WebPnBarData[] auditItems = auditHelper.BuildBarData(sourceControl, -1f, 1f);

                diagramControlNode.AuditItems = auditItems;
            }
        }


        /// <summary>
        /// Modifies the background color and the gradientcolor properties of the passed node
        /// based on the color and/or pattern color that should be shown on a diagram
        /// </summary>
        private void CreateColorInformation(Data.GraphableEntity sourceGraphableEntity, BowTieServer.Shared.BowTieNode diagramNode, Data.DiagramDisplayOptions displayOptions)
        {
            // -------------------- backgroundcolor and gradient color info --------------------
            Data.StylingPropertyInfo pni = displayOptions.GetColorToDisplay(sourceGraphableEntity.GetType());

            // Cleared first, so the node carries no colors whenever the styling rule yields
            // nothing usable.
            diagramNode.BackgroundColor = null;
            diagramNode.GradientColor = null;

            // When no styling rule applies to this entity type, both colors stay null.
            if (pni == Data.StylingPropertyInfo.Empty) return;

            switch (pni.PropertyKind)
            {
                case Data.StylingPropertyInfo.PropertyKindEnum.None:
                    break;
                // Lookup and calculated properties supply colors only when their value implements
                // IHasColors. A user-data value must itself be an #RGB or #RRGGBB string, and then
                // the gradient gets a fixed value.
                case Data.StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                    Data.EntityPropertyInfo pi = pni.GetEntityLookUpPropertyInfo(sourceGraphableEntity);
                    FillBackgroundColorInformation(diagramNode, pi.PropertyValue);
                    break;
                case Data.StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                    string s = sourceGraphableEntity.UserData[pni.PropertyName];
                    if (IsPossibleColorString(s))
                    {
                        diagramNode.BackgroundColor = s;
                        diagramNode.GradientColor = "#FFF8F8F8";
                    }
                    break;
                case Data.StylingPropertyInfo.PropertyKindEnum.Calculated:
                    Data.EntityPropertyInfo cpi = pni.GetEntityCalculatedDataPropertyInfo(sourceGraphableEntity);
                    FillBackgroundColorInformation(diagramNode, cpi.PropertyValue);
                    break;
            }
        }

        /// <summary>
        /// Fills in the background color information if the property value supports it
        /// </summary>
        private void FillBackgroundColorInformation(BowTieServer.Shared.BowTieNode diagramNode, object val)
        {
            // only fill in the back- and gradient color if the property linked color
            // implements the IHasColors interface
            Data.IHasColors hasColors = val as Data.IHasColors;
            // A value without colors, including null, leaves the node's colors as the caller set
            // them.
            if (hasColors == null) return;

            // Color becomes the background and PatternColor the gradient, both as #RRGGBB.
            diagramNode.BackgroundColor = ColorToHex(hasColors.Color);
            diagramNode.GradientColor = ColorToHex(hasColors.PatternColor);
        }


        private BowTieServer.Shared.ExtraInfoItem[] CreateExtraInfoItems(Data.GraphableEntity sourceGraphableObj, Data.DiagramDisplayOptions displayOptions)
        {
            List<BowTieServer.Shared.ExtraInfoItem> items = new List<BowTieServer.Shared.ExtraInfoItem>();
            // The properties arrive already ordered by kind, so the extra-info box lists user
            // data, then simple properties, lookups, calculated values, child collections and
            // custom items.
            Data.StylingPropertyInfo[] displayPropInfo = GetExtraInformationToDisplay(sourceGraphableObj, displayOptions);
            foreach (Data.StylingPropertyInfo pi in displayPropInfo)
            {
                switch (pi.PropertyKind)
                {
                    case Data.StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                        FillInChildCollection(sourceGraphableObj, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                        FillInLinkedProperty(sourceGraphableObj, displayOptions, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.Simple:
                        FillInSimpleProperty(sourceGraphableObj, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                        FillInUserData(sourceGraphableObj, displayOptions, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.Calculated:
                        FillInCalculatedData(sourceGraphableObj, displayOptions, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.Custom:
                        FillInCustom(sourceGraphableObj, displayOptions, items, pi);
                        break;
                    case Data.StylingPropertyInfo.PropertyKindEnum.None:
                        break;
                    default:
                        throw new ArgumentException("Unknown value");
                }
            }
            BowTieServer.Shared.ExtraInfoItem[] result = items.ToArray();
            return result;
        }


        private void FillInChildCollection(Data.GraphableEntity sourceGraphableObj, List<BowTieServer.Shared.ExtraInfoItem> items, Data.StylingPropertyInfo pi)
        {
            Data.EntityChildCollectionInfo eci = pi.GetEntityChildCollectionInfo(sourceGraphableObj);
            // Tag is the item type's index in Entity.AllEntityTypes, as text, or "-1" when the
            // type is not in that list. Every item of the collection shares the same tag.
            int tval = Array.IndexOf(Data.Entity.AllEntityTypes.AsArray(), eci.CollectionItemType);

            foreach (Data.Entity item in eci.Collection)
            {
                ExtraInfoItem ret = new ExtraInfoItem
                {
                    Id = item.Guid,
                    Tag = tval.ToString()
                };
                // Activities get their own text: long format shows the text plus a responsible
                // suffix, left aligned, and short format shows a formatted code string, centered.
                // Other entities show their Text in long format, or in short format the first
                // non-blank of code, name and description, and keep the default alignment.
                Data.Activity act = item as Data.Activity;
                if (act != null)
                {
                    if (pi.Format == Data.StylingPropertyInfo.FormatEnum.Long)
                    {
                        ret.Text = GetActivityToDisplay(act);
                        ret.Align = BowTieServer.Shared.Align.Left;
                    }
                    else
                    {
                        ret.Text = GetActivityToBeShownOnDiagram(act);
                        ret.Align = BowTieServer.Shared.Align.Center;
                    }
                }
                else
                {
                    if (pi.Format == Data.StylingPropertyInfo.FormatEnum.Long)
                    {
                        ret.Text = GetTextToBeShownOnDiagramForLongFormat(item);
                    }
                    else
                    {
                        ret.Text = GetTextToBeShownOnDiagram(item);
                    }
                }


                var dl = item as DocumentLink;
                // A document link gets a URL only when its location is non-empty and parses as an
                // absolute URI, so relative paths produce no Url.
                if (dl != null && dl.Location.Length > 0 && Uri.IsWellFormedUriString(dl.Location, UriKind.Absolute))
                {
                    ret.Url = dl.Location;
                }

                items.Add(ret);
            }

        }

        private void FillInLinkedProperty(
            Data.GraphableEntity sourceGraphableObj,
            Data.DiagramDisplayOptions displayOptions,
            List<BowTieServer.Shared.ExtraInfoItem> items,
            Data.StylingPropertyInfo pi)
        {

            // The looked-up value is cast to Entity, so this path expects lookup properties to
            // hold entities. Its Guid becomes the item id, and its colors, when present, style the
            // item.
            Data.EntityPropertyInfo epi = pi.GetEntityLookUpPropertyInfo(sourceGraphableObj);
            Data.Entity item = (Data.Entity)epi.PropertyValue;
            int tval = Array.IndexOf(Data.Entity.AllEntityTypes.AsArray(), epi.PropertyType);
            ExtraInfoItem ret = new ExtraInfoItem { Id = item.Guid, Tag = tval.ToString() };

            if (pi.Format == Data.StylingPropertyInfo.FormatEnum.Long)
            {
                // Long format shows the entity's Text, and short format prefers a non-blank code.
                // A null-value entity shows an empty string either way.
                ret.Text = GetLongTextToBeShownOnDiagram(item);
            }
            else
            {
                ret.Text = GetShortTextToBeShownOnDiagram(item);
            }
            ret.Align = BowTieServer.Shared.Align.Center;

            FillInExtraInfoColors(displayOptions, item, ret);
            items.Add(ret);
        }

        private void FillInSimpleProperty(
            Data.GraphableEntity sourceGraphableObj,
            List<BowTieServer.Shared.ExtraInfoItem> items,
            Data.StylingPropertyInfo pi)
        {

            ExtraInfoItem toAdd = new ExtraInfoItem();

            Data.EntityPropertyInfo epi = pi.GetEntitySimplePropertyInfo(sourceGraphableObj);

            // GetTextToBeShownOnDiagram formats and truncates the text. The fixed tag "2" marks
            // simple properties, alongside "3" for user data and "4" for calculated values.
            toAdd.Text = GetTextToBeShownOnDiagram(sourceGraphableObj, epi, pi);

            // Only an explicit Left alignment is honored; every other setting centers the text.
            toAdd.Align = pi.TextAlign == Data.StylingPropertyInfo.TextAlignEnum.Left ? BowTieServer.Shared.Align.Left : BowTieServer.Shared.Align.Center;
            toAdd.Tag = "2";

            items.Add(toAdd);
        }

        private void FillInUserData(
            Data.GraphableEntity sourceGraphableObj,
            Data.DiagramDisplayOptions displayOptions,
            List<BowTieServer.Shared.ExtraInfoItem> items,
            Data.StylingPropertyInfo pi)
        {
            // In long format the text is "display name: value". In short format a missing value
            // comes back as null from GetUserDataToDisplay and is replaced with an empty string.
            bool longFormat = pi.Format == Data.StylingPropertyInfo.FormatEnum.Long;

            ExtraInfoItem eii = new ExtraInfoItem
            {
                Text = GetUserDataToDisplay(sourceGraphableObj, pi.PropertyName, longFormat) ?? "",
                Align = BowTieServer.Shared.Align.Center,
                Tag = "3"
            };
            string tmpBackGroundColor;
            // A companion user-data key holding an #RGB or #RRGGBB string colors the item.
            // FlagBoxFill records whether the case file puts extra-info colors in the flag box.
            if (IsColorUserDataItem(sourceGraphableObj, pi.PropertyName, out tmpBackGroundColor))
            {
                eii.BackgroundColor = tmpBackGroundColor;
                eii.FlagBoxFill = displayOptions.ExtraInfoColorLocation == Data.DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox;
            }
            items.Add(eii);
        }

        private void FillInCalculatedData(
            Data.GraphableEntity sourceGraphableObj,
            Data.DiagramDisplayOptions displayOptions,
            List<BowTieServer.Shared.ExtraInfoItem> items,
            Data.StylingPropertyInfo pi)
        {

            Data.EntityPropertyInfo epi = pi.GetEntityCalculatedDataPropertyInfo(sourceGraphableObj);
            object val = epi.PropertyValue;
            bool longFormat = pi.Format == Data.StylingPropertyInfo.FormatEnum.Long;

            ExtraInfoItem eii = new ExtraInfoItem { Tag = "4", Align = BowTieServer.Shared.Align.Center };

            // Colors are applied before the text. A value that is not TextAndColor leaves Text
            // unset, but the item is still added.
            FillInExtraInfoColors(displayOptions, val, eii);

            Data.TextAndColor cl = val as Data.TextAndColor;
            if (cl != null)
            {
                eii.Text = longFormat ? cl.LongText : cl.Text;
            }
            items.Add(eii);
        }

        private void FillInCustom(
            Data.GraphableEntity sourceGraphableObj,
            Data.DiagramDisplayOptions displayOptions,
            List<BowTieServer.Shared.ExtraInfoItem> items,
            Data.StylingPropertyInfo pi)
        {

            // This item appears only for controls, only for the custom property named "Route's
            // effect", and not when the format is None.
            Data.BowTieControl ctrl = sourceGraphableObj as Data.BowTieControl;
            if (ctrl == null) return;

            if (pi.Format == Data.StylingPropertyInfo.FormatEnum.None) return;

            if (pi.PropertyName != "Route's effect") return;

            bool longFormat = pi.Format == Data.StylingPropertyInfo.FormatEnum.Long;

            // Adds one item per org unit of the nearest enclosing BowTieGroup, in that group's
            // order. Each item shows the control's effectiveness for that unit, or the case file's
            // null effectiveness when the control has no performance entry for it.
            OrgUnit[] orgUnits = ctrl.GetNearestParent<Data.BowTieGroup>().OrgUnits.ToArray();

            foreach (OrgUnit orgUnit in orgUnits)
            {
                // The first performance whose OrgUnit equals the unit is used, and any later
                // duplicates are ignored.
                var ep = ctrl.Performances.FirstOrDefault(p => p.OrgUnit == orgUnit);
                if (ep != null)
                {
                    AddEffectivenessInfoItem(displayOptions, items, longFormat, orgUnit, ep.Effectiveness);
                }
                else
                {
                    AddEffectivenessInfoItem(displayOptions, items, longFormat, orgUnit, sourceGraphableObj.OwningBowTieCaseFile.EffectivenessNullValue);
                }
            }


        }

        private void AddEffectivenessInfoItem(Data.DiagramDisplayOptions displayOptions, List<BowTieServer.Shared.ExtraInfoItem> items, bool longFormat, OrgUnit orgUnit, Effectiveness eff)
        {

            // Tag is the index of the Performance type in Entity.AllEntityTypes, computed on every
            // call.
            ExtraInfoItem eii = new ExtraInfoItem { Align = BowTieServer.Shared.Align.Center, Tag = Data.Entity.AllEntityTypes.AsArray().ToList().IndexOf(typeof(Data.Performance)).ToString() };

            FillInExtraInfoColors(displayOptions, eff, eii);

            string su, se;
            if (longFormat)
            {
                su = GetLongTextToBeShownOnDiagram(orgUnit);
                se = GetLongTextToBeShownOnDiagram(eff);
            }
            else
            {
                su = GetShortTextToBeShownOnDiagram(orgUnit);
                se = GetShortTextToBeShownOnDiagram(eff);
            }

            // Example: a unit with short text "North" and an effectiveness with short text "Good"
            // give "North: Good". If the effectiveness is a null value, the text ends right after
            // the colon and space.
            string sc = su + ": " + se;
            eii.Text = sc;

            items.Add(eii);
        }

        private void FillInExtraInfoColors(Data.DiagramDisplayOptions displayOptions, object val, ExtraInfoItem eii)
        {
            // A value without colors leaves the item unstyled. In flag-box mode only the
            // background is set and the text keeps its default color; otherwise the value's text
            // color is sent too.
            Data.IHasColors iHasColors = val as Data.IHasColors;
            if (iHasColors != null)
            {
                eii.FlagBoxFill = displayOptions.ExtraInfoColorLocation == Data.DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox;
                if (!eii.FlagBoxFill.GetValueOrDefault())
                {
                    eii.TextColor = ColorToHex(iHasColors.TextColor);
                }
                eii.BackgroundColor = ColorToHex(iHasColors.Color);
            }
        }

        /// <summary>
        /// Gets the extra information to display in a diagram based on the diagram type and style information.
        /// </summary>
        private Data.StylingPropertyInfo[] GetExtraInformationToDisplay(Data.Entity sourceEntitiy, Data.DiagramDisplayOptions displayOptions)
        {
            var result = new List<Data.StylingPropertyInfo>();

            Data.StylingPropertyInfo[] allExtraInfoToAudit = displayOptions.GetExtraInformationToDisplay(sourceEntitiy.GetType(), false);
            // With no configured properties, an empty array is returned early.
            if (allExtraInfoToAudit.Length == 0) return new Data.StylingPropertyInfo[] { };

            // Every enum value gets a list up front, so the indexing below never throws
            // KeyNotFoundException.
            Dictionary<Data.StylingPropertyInfo.PropertyKindEnum, List<Data.StylingPropertyInfo>> toShow = new Dictionary<Data.StylingPropertyInfo.PropertyKindEnum, List<Data.StylingPropertyInfo>>();
            foreach (var kind in Enum.GetValues(typeof(Data.StylingPropertyInfo.PropertyKindEnum)))
            {
                toShow.Add((Data.StylingPropertyInfo.PropertyKindEnum)kind, new List<Data.StylingPropertyInfo>());
            }

            foreach (Data.StylingPropertyInfo pi in allExtraInfoToAudit)
                toShow[pi.PropertyKind].Add(pi);

            // Output follows a fixed order by kind and keeps the configured order within each
            // kind. Example: [Simple A, UserDataKey B, Simple C] becomes [B, A, C]. Kinds not
            // listed here, such as None, are dropped.
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.UserDataKey])
                result.Add(pi);
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.Simple])
                result.Add(pi);
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.PropertyLookUp])
                result.Add(pi);
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.Calculated])
                result.Add(pi);
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection])
                result.Add(pi);
            foreach (Data.StylingPropertyInfo pi in toShow[Data.StylingPropertyInfo.PropertyKindEnum.Custom])
                result.Add(pi);

            return result.ToArray();
        }


        /// <summary>
        /// Determines whether the user data of the entity holds a color for the specified key.
        /// </summary>
        private bool IsColorUserDataItem(Data.Entity sourceEntity, string key, out string backgroundColor)
        {
            // backgroundColor is always assigned. It stays empty when the entity has no user data
            // or no companion key.
            backgroundColor = "";
            string[] usedKeys = sourceEntity.UserData.UsedKeys;
            if (usedKeys.Length == 0) return false;

            string colorKey;
            // Two candidate companion keys are formed by appending two resource strings to the
            // key, and the first one present wins.
            string firstColorKey = key + StringTable.GetResourceString(288892);
            string secondColorKey = key + StringTable.GetResourceString(291013);
            if (usedKeys.Contains(firstColorKey))
                colorKey = firstColorKey;
            else if (usedKeys.Contains(secondColorKey))
                colorKey = secondColorKey;
            else
                return false;

            // When a companion key exists, its raw value is returned in backgroundColor even if it
            // fails the color check, so callers must rely on the boolean result.
            backgroundColor = sourceEntity.UserData[colorKey];
            return IsPossibleColorString(backgroundColor);
        }

        private string GetTextToBeShownOnDiagram(Data.Entity sourceEntity)
        {
            Data.EntityPropertyInfo codeInfo, nameInfo, descriptionInfo;
            // Returns the first of code, name and description whose value is not blank, untrimmed.
            // If all are missing or blank, the entity's Text is used.
            Data.Entity.GetCodeNameAndDescrPropertyValues(sourceEntity, out codeInfo, out nameInfo, out descriptionInfo);

            if (codeInfo != null && codeInfo.PropertyValue.ToString().Trim() != "")
                return codeInfo.PropertyValue.ToString();
            if (nameInfo != null && nameInfo.PropertyValue.ToString().Trim() != "")
                return nameInfo.PropertyValue.ToString();
            if (descriptionInfo != null && descriptionInfo.PropertyValue.ToString().Trim() != "")
                return descriptionInfo.PropertyValue.ToString();
            return sourceEntity.Text;
        }

        private string GetTextToBeShownOnDiagramForLongFormat(Data.Entity sourceEntity)
        {
            return sourceEntity.Text;
        }

        private string GetActivityToBeShownOnDiagram(Data.Activity activity)
        {
            // Uses one format string with the code and the responsible's code when a responsible
            // is set, and another with only the code otherwise.
            if (!activity.Responsible.IsNullValue)
                return string.Format(StringTable.GetResourceString(290940), activity.Code, activity.Responsible.Code);
            return string.Format(StringTable.GetResourceString(290931), activity.Code);
        }

        private string GetActivityToDisplay(Data.Activity activity)
        {
            string text = activity.Text;
            // The responsible's text is wrapped between two resource strings and appended. With no
            // responsible, the text is returned alone.
            string responsible = activity.Responsible.IsNullValue
                ? ""
                : StringTable.GetResourceString(291214) + activity.Responsible.Text + StringTable.GetResourceString(153062);
            return text + responsible;
        }

        private string GetShortTextToBeShownOnDiagram(Data.Entity sourceEntity)
        {
            // A null-value entity, such as an unset lookup, renders as empty text.
            if (sourceEntity.IsNullValue) return "";

            Data.IHasCode hasCode = sourceEntity as Data.IHasCode;
            // A non-blank code wins, and entities without a code fall back to Text.
            if (hasCode != null && hasCode.Code.Trim() != "")
                return hasCode.Code;
            return sourceEntity.Text;
        }

        private string GetLongTextToBeShownOnDiagram(Data.Entity sourceEntity)
        {
            if (sourceEntity.IsNullValue) return "";
            return sourceEntity.Text;
        }

        private string GetTextToBeShownOnDiagram(Data.Entity sourceEntity, Data.EntityPropertyInfo epi, Data.StylingPropertyInfo pi)
        {
            string value = "";
            // A null value renders as empty. Booleans become one of two resource strings, dates
            // use the current culture's short date format, DateTime.MinValue renders as empty, and
            // other types use ToString.
            if (epi.PropertyValue != null)
            {
                value = epi.PropertyValue.ToString();
                if (epi.PropertyType == typeof(bool))
                {
                    value = (bool)epi.PropertyValue ? StringTable.GetResourceString(289229) : StringTable.GetResourceString(11926);
                }
                else if (epi.PropertyType == typeof(DateTime))
                {
                    DateTime date = (DateTime)epi.PropertyValue;
                    value = date != DateTime.MinValue ? date.ToShortDateString() : "";
                }
            }

            string result;
            // Long format prefixes the property's description. Example: description "Due date"
            // with a MinValue date gives "Due date: ".
            if (pi.Format == Data.StylingPropertyInfo.FormatEnum.Long)
                result = sourceEntity.GetPropertyDescription(epi.PropertyName) + ": " + value;
            else
                result = value;

            // Capped at 1500 characters plus an ellipsis, which bounds the size of extra-info
            // text.
            result = Truncate(result, 1500);
            return result;
        }


        /// <summary>
        /// Gets specified userdata from the sourceEntity. If the specified user data key is not found, empty is returned.
        /// </summary>
        /// <param name="sourceEntity">the entity from which to get the user data</param>
        /// <param name="key">the user data key to return</param>
        /// <param name="longDescription">if set to <c>true</c> then the description is also returned,
        /// otherwise only the value of the key is returned</param>
        private string GetUserDataToDisplay(Data.Entity sourceEntity, string key, bool longDescription)
        {
            // Short format returns the value as it is, possibly null. Long format always yields
            // "display name: value", and a null value formats as empty.
            string returnValue = GetCalculatedUserDataValue(sourceEntity, key);
            if (!longDescription) return returnValue;

            string description = sourceEntity.OwningBowTieCaseFile.GetUserDataDisplayNameFor(sourceEntity, key);
            return string.Format("{0}: {1}", description, returnValue);
        }

        private string GetCalculatedUserDataValue(Data.Entity sourceEntity, string key)
        {
            // Precedence: calculated result, then stored user data, then the default for
            // calculations. Results and stored values are trimmed and blanks move on to the next
            // source, and a null or empty default makes the method return null. Example: result "
            // " and stored " 5 " return "5".
            string value = "";
            if (sourceEntity.UserData.Results[key] != null)
                value = sourceEntity.UserData.Results[key].Trim();
            if (value != "")
                return value;

            if (sourceEntity.UserData[key] != null)
                value = sourceEntity.UserData[key].Trim();
            if (value != "")
                return value;

            value = sourceEntity.UserData.GetDefaultValueForCalculations(key);
            if (value == null || value == "")
                return null;
            else
                return value;
        }


        /// <summary>
        /// Fills in the risk boxes on the hazard and any consequence
        /// </summary>
        private void CreateRiskBoxes(
            Data.IHasRiskAssessments sourceObj,
            BowTieServer.Shared.IHasRiskBoxes diagramObj)
        {
            Data.DiagramDisplayOptions opts = bcf.DisplayOptions;

            Color fg, bg; // used in while assigning colors in the foreach loop below

            // A source that is neither a hazard nor a consequence shows no boxes, and its target
            // arrays are left untouched.
            bool showInitial = false;
            bool showResidual = false;

            // first determine whether or not to show the risk boxes
            if (sourceObj is Data.Hazard)
            {
                // The display mode is a flag set, so Initial and Residual can both be on, and each
                // is tested with a bitwise AND.
                showInitial = (opts.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
                showResidual = (opts.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }
            else if (sourceObj is Data.Consequence)
            {
                showInitial = (opts.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
                showResidual = (opts.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }

            if (showInitial)
            {
                List<BowTieServer.Shared.RiskBox> boxes = new List<BowTieServer.Shared.RiskBox>();
                // Up to eight matrices are checked, and only those with a non-empty name produce a
                // box, so the array is compacted. Example: with matrices 1 and 3 configured, the
                // array holds two boxes, for indices 0 and 2. The assessment code is the box text
                // and picks its colors from the matrix.
                for (int i = 0; i < 8; i++)
                {
                    Data.RiskMatrixData rmd = GetBcfRiskMatrix(bcf, i);
                    bool haveMatrix = rmd.MatrixName.Length > 0;
                    if (haveMatrix)
                    {
                        BowTieServer.Shared.RiskBox box = new BowTieServer.Shared.RiskBox();
                        string code = GetBowTieRiskAssessmentCode(false, i, sourceObj);

                        rmd.GetRiskAssessmentColors(code, out bg, out fg);
                        box.Text = (code);
                        box.TextColor = ColorToHex(fg);
                        box.BackgroundColor = ColorToHex(bg);
                        box.Tooltip = GetMatrixTooltipToDisplay(rmd, code, false);
                        boxes.Add(box);
                    }
                }
                // When a mode is off, the matching array is not assigned here at all.
                diagramObj.InherentRiskBoxes = boxes.ToArray();
            }
            // Same loop for residual assessments, using the residual code and tooltip.
            if (showResidual)
            {
                List<BowTieServer.Shared.RiskBox> boxes = new List<BowTieServer.Shared.RiskBox>();
                for (int i = 0; i < 8; i++)
                {
                    Data.RiskMatrixData rmd = GetBcfRiskMatrix(bcf, i);
                    bool haveMatrix = rmd.MatrixName.Length > 0;
                    if (haveMatrix)
                    {
                        BowTieServer.Shared.RiskBox box = new BowTieServer.Shared.RiskBox();
                        string code = GetBowTieRiskAssessmentCode(true, i, sourceObj);

                        rmd.GetRiskAssessmentColors(code, out bg, out fg);
                        box.Text = (code);
                        box.TextColor = ColorToHex(fg);
                        box.BackgroundColor = ColorToHex(bg);
                        box.Tooltip = GetMatrixTooltipToDisplay(rmd, code, true);
                        boxes.Add(box);
                    }
                }
                diagramObj.ResidualRiskBoxes = boxes.ToArray();
            }
        }

        private string GetMatrixTooltipToDisplay(Data.RiskMatrixData matrix, string assessmentCode, bool residual)
        {
            // The Initial or Residual label is a fixed English word. Without a display code the
            // tooltip is "matrix: Initial: "; with one it becomes "matrix: Initial: code:
            // description".
            string resStr = residual ? "Residual" : "Initial";
            string toDisplay = matrix.MatrixName + ": " + resStr + ": ";
            string assessment = matrix.GetAssessmentDisplayCode(assessmentCode);

            if (assessment != "")
            {
                toDisplay = string.Format("{0}: {1}: {2}: {3}", matrix.MatrixName, resStr, assessment, matrix.GetRiskAssessmentDescription(assessmentCode));
            }

            return toDisplay;
        }

        private Data.RiskMatrixData GetBcfRiskMatrix(Data.BowTieCaseFile sourceBcf, int matrixIndex)
        {
            // Maps index 0 to 7 onto RiskMatrix1 to RiskMatrix8, and any other index throws. The
            // callers loop only from 0 to 7.
            switch (matrixIndex)
            {
                case 0: return sourceBcf.RiskMatrix1;
                case 1: return sourceBcf.RiskMatrix2;
                case 2: return sourceBcf.RiskMatrix3;
                case 3: return sourceBcf.RiskMatrix4;
                case 4: return sourceBcf.RiskMatrix5;
                case 5: return sourceBcf.RiskMatrix6;
                case 6: return sourceBcf.RiskMatrix7;
                case 7: return sourceBcf.RiskMatrix8;
                default: throw new ArgumentException("Invalid matrix index");
            }
        }

        private string GetBowTieRiskAssessmentCode(bool residual, int matrixIndex, Data.IHasRiskAssessments hasRiskAssmnts)
        {
            // Same index mapping, returning the residual or initial assessment code for that
            // matrix.
            switch (matrixIndex)
            {
                case 0: return residual ? hasRiskAssmnts.ResidualRiskAssessment1 : hasRiskAssmnts.RiskAssessment1;
                case 1: return residual ? hasRiskAssmnts.ResidualRiskAssessment2 : hasRiskAssmnts.RiskAssessment2;
                case 2: return residual ? hasRiskAssmnts.ResidualRiskAssessment3 : hasRiskAssmnts.RiskAssessment3;
                case 3: return residual ? hasRiskAssmnts.ResidualRiskAssessment4 : hasRiskAssmnts.RiskAssessment4;
                case 4: return residual ? hasRiskAssmnts.ResidualRiskAssessment5 : hasRiskAssmnts.RiskAssessment5;
                case 5: return residual ? hasRiskAssmnts.ResidualRiskAssessment6 : hasRiskAssmnts.RiskAssessment6;
                case 6: return residual ? hasRiskAssmnts.ResidualRiskAssessment7 : hasRiskAssmnts.RiskAssessment7;
                case 7: return residual ? hasRiskAssmnts.ResidualRiskAssessment8 : hasRiskAssmnts.RiskAssessment8;
                default: throw new ArgumentException("Invalid MatrixIndex");
            }
        }


        /// <summary>
        /// Goes through all open actions and populates action Items to be displayed inside the shape
        /// </summary>
        private BowTieServer.Shared.ActionNode[] FillInOpenActions(Data.GraphableEntity sourceEntity)
        {
            // With ShowActionState None, an empty array is returned and no actions are shown.
            if (sourceEntity.OwningBowTieCaseFile.DisplayOptions.ShowActionState == Data.DiagramDisplayOptions.ShowActionStateEnum.None)
                return new BowTieServer.Shared.ActionNode[] { };

            // Uncompleted mode drops completed actions. Overdue mode keeps only overdue actions,
            // completed or not. Any other state shows every action.
            bool onlyUncompleted = sourceEntity.OwningBowTieCaseFile.DisplayOptions.ShowActionState == Data.DiagramDisplayOptions.ShowActionStateEnum.Uncompleted;
            bool onlyOverdue = sourceEntity.OwningBowTieCaseFile.DisplayOptions.ShowActionState == Data.DiagramDisplayOptions.ShowActionStateEnum.Overdue;

            var actionNodes = new List<BowTieServer.Shared.ActionNode>();
            foreach (Data.Action act in sourceEntity.Actions)
            {
                if (onlyUncompleted && act.Completed) continue;

                if (!onlyOverdue || act.IsOverdue)
                    actionNodes.Add(FillInOpenAction(act));
            }
            return actionNodes.ToArray();
        }

        private BowTieServer.Shared.ActionNode FillInOpenAction(Data.Action act)
        {
            // Fixed colors for unfinished or overdue actions and for the neutral case. The switch
            // takes the base color from priority, category, overdue state or completeness, and an
            // unknown style uses the neutral color.
            Color unFinishedOverdue = Color.FromArgb(255, 110, 110);
            Color neutralColor = Color.FromArgb(254, 255, 128);

            Data.DiagramDisplayOptions displayOptions = act.OwningBowTieCaseFile.DisplayOptions;
            Color colorToUse;

            switch (displayOptions.ActionColorStyle)
            {
                case Data.DiagramDisplayOptions.ActionColorStyleEnum.Priority:
                    colorToUse = act.Priority.Color;
                    break;
                case Data.DiagramDisplayOptions.ActionColorStyleEnum.Category:
                    colorToUse = act.Category.Color;
                    break;
                case Data.DiagramDisplayOptions.ActionColorStyleEnum.Overdue:
                    colorToUse = act.IsOverdue ? unFinishedOverdue : neutralColor;
                    break;
                case Data.DiagramDisplayOptions.ActionColorStyleEnum.Completeness:
                    colorToUse = act.Completed ? Color.FromArgb(150, 255, 150) : unFinishedOverdue;
                    break;
                default:
                    colorToUse = neutralColor;
                    break;
            }

            // Each shade scales every channel of the base color by a factor over 255 using integer
            // division, with alpha fixed at 255, so no channel can exceed 254. Example: base
            // (255,110,110) with factor 140 gives (140,60,60), so EdgeColor is #8C3C3C; factor 217
            // gives (217,93,93).
            Color actionColorE = Color.FromArgb(140 * colorToUse.R / 255, 140 * colorToUse.G / 255, 140 * colorToUse.B / 255);
            Color actionColor1 = Color.FromArgb(217 * colorToUse.R / 255, 217 * colorToUse.G / 255, 217 * colorToUse.B / 255);
            Color actionColor2 = Color.FromArgb(189 * colorToUse.R / 255, 189 * colorToUse.G / 255, 189 * colorToUse.B / 255);
            Color actionColor3 = Color.FromArgb(254 * colorToUse.R / 255, 254 * colorToUse.G / 255, 254 * colorToUse.B / 255);
            Color actionColor4 = Color.FromArgb(254 * colorToUse.R / 255, 254 * colorToUse.G / 255, 254 * colorToUse.B / 255);

            // The action marker shows only the action's code, and its font is sent only when it
            // differs from the default.
            BowTieServer.Shared.ActionNode ret = new BowTieServer.Shared.ActionNode
            {
                EdgeColor = ColorToHex(actionColorE),
                GradientColor1 = ColorToHex(actionColor1),
                GradientColor2 = ColorToHex(actionColor2),
                GradientColor3 = ColorToHex(actionColor3),
                GradientColor4 = ColorToHex(actionColor4),
                Text = act.Code,
                Id = act.Guid,
                Font = act.IsDefaultFont ? null : GetJsonFont(act.Font, act.FontColor)
            };
            return ret;
        }

    }
}
