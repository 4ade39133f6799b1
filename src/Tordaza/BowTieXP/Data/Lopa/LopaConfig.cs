/*
 * Holds the LOPA key settings of one case file: a strict-validation flag and three result colours.
 * It copies, compares and serialises them as a "LopaKeyConfig" XML element. It also makes sure two
 * named diagram display profiles exist in the owning file, and fills each with extra-information
 * columns for controls, threats, hazards and consequences plus a shared filter. The owner passed
 * to the constructor is used by every profile operation and by cloning. ToXmlString writes a
 * leading version value before the element, and FromXmlString reads the version first, so the two
 * must keep the same element order.
 */
using Tordaza.BowTieXP.Notifications;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Tordaza.BowTieXP.Data.Lopa
{
public class LopaConfig
{
  /// <summary>
  /// These names are matched case-insensitively by FindProfile. Changing these static fields
  /// changes which profiles FixLopaDisplayProfilesPresence finds or creates in every file.
  /// </summary>
  public static string DisplayProfile1Name = LocalizedStrings.LopaDisplayProfileName1;
  public static string DisplayProfile2Name = LocalizedStrings.LopaDisplayProfileName2;
  public static string UnknownResultValue = LocalizedStrings.LopaKeyConfig_Unknown;
  /// <summary>
  /// Set once in the constructor and never null after it. Profiles are looked up, added and
  /// announced on this file, and Clone passes it on unchanged.
  /// </summary>
  BowTieCaseFile currentFile;
  /// <summary>
  /// This flag and the three colours below form the whole persisted state. A new setting must also
  /// be added to CopyPropertiesFrom, IsEquivalent, ReadFromXML and WriteToXml.
  /// </summary>
  public bool StrictValidation { get; set; } = true;
  public Color CriteriaNotMetColor = Color.Red;
  public Color CriteriaMetColor = Color.Lime;
  public Color UnKnownColor = Color.Silver;

  /// <summary>
  /// Each config creates its own three instances in the constructor, so Clone and FromXmlString
  /// give new ones rather than sharing the source's.
  /// </summary>
  internal LopaResult Unknown { get; }
  internal LopaResult True { get; }
  internal LopaResult False { get; }

  /// <summary>
  /// A null owner throws ApplicationException before any member is set.
  /// </summary>
  public LopaConfig(BowTieCaseFile owner)
  {
    if (owner == null)
      throw new ApplicationException("Owner casefile can not be null");
    currentFile = owner;
    Unknown = new LopaResult(this);
    True = new LopaResult(this);
    False = new LopaResult(this);
  }

  /// <summary>
  /// The copy keeps the same owner file and the four settings, but gets fresh LopaResult instances.
  /// </summary>
  public LopaConfig Clone()
  {
    LopaConfig ret = new LopaConfig(currentFile);
    ret.CopyPropertiesFrom(this);
    return ret;
  }

  /// <summary>
  /// Copies only the four persisted settings. The owner file and the LopaResult members of this
  /// instance stay as they are.
  /// </summary>
  public void CopyPropertiesFrom(LopaConfig template)
  {
    StrictValidation = template.StrictValidation;
    CriteriaMetColor = template.CriteriaMetColor;
    CriteriaNotMetColor = template.CriteriaNotMetColor;
    UnKnownColor = template.UnKnownColor;
  }

  /// <summary>
  /// Compares value by value over the same four settings: null gives false and the same instance
  /// gives true. Color.Equals also compares how a colour was made, so named Red and an ARGB colour
  /// with the same channels count as different.
  /// </summary>
  public bool IsEquivalent(LopaConfig b)
  {
    if (b == null)
      return false;
    if (object.ReferenceEquals(this, b))
      return true;

    if (StrictValidation != b.StrictValidation)
      return false;
    if (!this.CriteriaMetColor.Equals(b.CriteriaMetColor))
      return false;
    if (!this.CriteriaNotMetColor.Equals(b.CriteriaNotMetColor))
      return false;
    if (!this.UnKnownColor.Equals(b.UnKnownColor))
      return false;
    return true;
  }

  /// <summary>
  /// Does nothing on a read-only file. For each profile it finds or, if allowed, creates it, then
  /// rewrites its options and filter. Example: allowCreateNew true, allowChangeWhenExisting false,
  /// profile 1 present and profile 2 missing; only profile 2 is created and configured, and one
  /// change notification is raised.
  /// </summary>
  public void FixLopaDisplayProfilesPresence(bool allowCreateNew, bool allowChangeWhenExisting, bool selectAsActive)
  {
    if (currentFile.IsReadOnly)
    {
      return;
    }

    // Current
    bool changed1 = false;
    bool addChanged1 = false;
    var prof1 = FindProfile(LopaConfig.DisplayProfile1Name);
    if (prof1 == null && allowCreateNew)
    {
      prof1 = CreateProfile(LopaConfig.DisplayProfile1Name);
      addChanged1 = true;
    }

    // && binds tighter than ||, so this reads as (exists and changes allowed) or just created. A
    // newly created profile is always configured, even when allowChangeWhenExisting is false.
    if (prof1 != null && allowChangeWhenExisting || addChanged1)
    {
      ConfigureDisplayOptionsCurrent(prof1.DisplayOptions);
      ConfigureFilterSettings(prof1.AdvFilterSettings);
      changed1 = true;
    }

    // Future
    bool changed2 = false;
    bool addChanged2 = false;
    var prof2 = FindProfile(LopaConfig.DisplayProfile2Name);
    if (prof2 == null && allowCreateNew)
    {
      prof2 = CreateProfile(LopaConfig.DisplayProfile2Name);
      addChanged2 = true;
    }

    if (prof2 != null && allowChangeWhenExisting || addChanged2)
    {
      ConfigureDisplayOptionsFuture(prof2.DisplayOptions);
      ConfigureFilterSettings(prof2.AdvFilterSettings);
      changed2 = true;
    }

    // One notification covers both profiles, and none is raised when neither was touched.
    if (changed1 || changed2)
      currentFile.OnDisplayOptionsProfilesChanged();

    // Only profile 1 is copied into the file's live display options, whether or not it changed
    // here. If it is absent and creation was not allowed, nothing is copied.
    if (selectAsActive && prof1 != null)
    {
      currentFile.DisplayOptions.CopyValuesFrom(prof1.DisplayOptions);
    }
  }

  /// <summary>
  /// Clears any existing criteria first, so repeated calls never pile up duplicates. The two
  /// criteria are combined with Or.
  /// </summary>
  private void ConfigureFilterSettings(AdvFilterSettings advFilterSettings)
  {
    advFilterSettings.Clear();
    advFilterSettings.CombineMode = AdvFilterSettings.CriteriumCombineMode.Or;
    AdvFilterCriterium c1, c2;
    // false.ToString() yields "False", so the threat property is compared against that text.
    c1 = new AdvFilterCriterium()
    {
      EntityType = typeof(Threat),
      Operator = AdvFilterCriterium.OperatorType.Equals,
      Property = "LP_ExcludeFromLopaCalc",
      Value = false.ToString()
    };

    advFilterSettings.Criteria.Add(c1);
    c2 = new AdvFilterCriterium()
    {
      EntityType = typeof(Consequence),
      Operator = AdvFilterCriterium.OperatorType.Like,
      Property = "",
      Value = ""
    };
    advFilterSettings.Criteria.Add(c2);
    // Set last, after both criteria are in place.
    advFilterSettings.PreferredDiagramFilterMode = DiagramFilterMode.HideUnrelatedPaths;
  }

  /// <summary>
  /// ToLower comparison makes the match case-insensitive. With several matching profiles the first
  /// in the collection wins, and null means none matched.
  /// </summary>
  private DiagramDisplayOptionsProfile FindProfile(string name)
  {
    foreach (var item in currentFile.DisplayOptionsProfiles)
    {
      if (item.Name.ToLower() == name.ToLower())
        return item;
    }
    return null;
  }


  /// <summary>
  /// Adds the profile to the file's collection at once but raises no change event.
  /// FixLopaDisplayProfilesPresence raises it after configuring.
  /// </summary>
  private DiagramDisplayOptionsProfile CreateProfile(string name)
  {
    var prof = new DiagramDisplayOptionsProfile(currentFile);
    prof.Name = name;
    currentFile.DisplayOptionsProfiles.Add(prof);
    return prof;
  }

  /// <summary>
  /// SetDefaults runs first, so any earlier customisation of this profile's options is discarded
  /// before the columns are set. Each SetExtraInformationToDisplay call sets the list for one
  /// entity type; here only current-state values are shown, with control PFD in short format.
  /// </summary>
  private void ConfigureDisplayOptionsCurrent(DiagramDisplayOptions ddo)
  {
    {
      ddo.SetDefaults();
      ddo.ColorizeExtraInfo = DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid;
      ddo.ExtraInfoColorLocation = DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox;
      ddo.HideBarrierExtraInfoUnderEF = true;
    }

    List<StylingPropertyInfo> propertyInfosType1 = new List<StylingPropertyInfo>();
    propertyInfosType1.Add(new StylingPropertyInfo("LP_EffCurPFD", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Short)));
    // The list is built in full before this call, so the order of Add calls is the column order
    // passed for that entity type.
    ddo.SetExtraInformationToDisplay(typeof(BowTieControl), propertyInfosType1);

    List<StylingPropertyInfo> propertyInfosType2 = new List<StylingPropertyInfo>();
    propertyInfosType2.Add(new StylingPropertyInfo("LP_EffCurInitFreq", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType2.Add(new StylingPropertyInfo("LP_CurThreatEnablingFactor", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType2.Add(new StylingPropertyInfo("LP_CurThreatFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    ddo.SetExtraInformationToDisplay(typeof(Threat), propertyInfosType2);

    List<StylingPropertyInfo> propertyInfosType3 = new List<StylingPropertyInfo>();
    propertyInfosType3.Add(new StylingPropertyInfo("LP_CurHazardFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType3.Add(new StylingPropertyInfo("LP_HazardAcceptanceCriteria", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType3.Add(new StylingPropertyInfo("LP_CurHazardAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
    ddo.SetExtraInformationToDisplay(typeof(Hazard), propertyInfosType3);

    List<StylingPropertyInfo> propertyInfosType4 = new List<StylingPropertyInfo>();
    propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceConditionalModifier", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType4.Add(new StylingPropertyInfo("LP_ConsequenceCriteriaOverall", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
    propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
    ddo.SetExtraInformationToDisplay(typeof(Consequence), propertyInfosType4);

  }

  /// <summary>
  /// Uses the same base settings as the current profile, but each entity type gets current and
  /// future values side by side. Control PFD uses the long format here, not the short one of the
  /// current profile.
  /// </summary>
  private void ConfigureDisplayOptionsFuture(DiagramDisplayOptions ddo)
  {
    {
      ddo.SetDefaults();
      ddo.ColorizeExtraInfo = DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid;
      ddo.ExtraInfoColorLocation = DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox;
      ddo.HideBarrierExtraInfoUnderEF = true;
    }

    {
      List<StylingPropertyInfo> propertyInfosType2 = new List<StylingPropertyInfo>();
      propertyInfosType2.Add(new StylingPropertyInfo("LP_EffCurPFD", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType2.Add(new StylingPropertyInfo("LP_EffFutPFD", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      ddo.SetExtraInformationToDisplay(typeof(BowTieControl), propertyInfosType2);
    }

    {
      List<StylingPropertyInfo> propertyInfosType1 = new List<StylingPropertyInfo>();
      propertyInfosType1.Add(new StylingPropertyInfo("LP_EffCurInitFreq", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType1.Add(new StylingPropertyInfo("LP_CurThreatEnablingFactor", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType1.Add(new StylingPropertyInfo("LP_CurThreatFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType1.Add(new StylingPropertyInfo("LP_EffFutInitFreq", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType1.Add(new StylingPropertyInfo("LP_FutThreatEnablingFactor", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType1.Add(new StylingPropertyInfo("LP_FutThreatFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      ddo.SetExtraInformationToDisplay(typeof(Threat), propertyInfosType1);
    }

    {
      List<StylingPropertyInfo> propertyInfosType3 = new List<StylingPropertyInfo>();
      propertyInfosType3.Add(new StylingPropertyInfo("LP_CurHazardFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType3.Add(new StylingPropertyInfo("LP_FutHazardFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType3.Add(new StylingPropertyInfo("LP_HazardAcceptanceCriteria", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType3.Add(new StylingPropertyInfo("LP_CurHazardAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
      propertyInfosType3.Add(new StylingPropertyInfo("LP_FutHazardAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
      ddo.SetExtraInformationToDisplay(typeof(Hazard), propertyInfosType3);
    }

    {
      List<StylingPropertyInfo> propertyInfosType4 = new List<StylingPropertyInfo>();
      propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceConditionalModifier", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_FutConsequenceConditionalModifier", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_FutConsequenceFrequency", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_ConsequenceCriteriaOverall", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(double), (StylingPropertyInfo.FormatEnum.Long)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_CurConsequenceAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
      propertyInfosType4.Add(new StylingPropertyInfo("LP_FutConsequenceAcceptanceCriteriaMet", StylingPropertyInfo.PropertyKindEnum.Calculated, typeof(LopaResult), (StylingPropertyInfo.FormatEnum.Short)));
      ddo.SetExtraInformationToDisplay(typeof(Consequence), propertyInfosType4);
    }
  }

  /// <summary>
  /// Elements are read in the fixed order WriteToXml writes them, so the two methods must change
  /// together.
  /// </summary>
  internal void ReadFromXML(XmlCaseReader reader)
  {
    reader.BeginElement("LopaKeyConfig");
    StrictValidation = reader.ReadBoolElement("StrictValidation");
    CriteriaMetColor = reader.ReadColorElement("CriteriaMetColor");
    CriteriaNotMetColor = reader.ReadColorElement("CriteriaNotMetColor");
    UnKnownColor = reader.ReadColorElement("UnKnownColor");
    reader.EndElement();
  }

  /// <summary>
  /// Writes the same four settings, in the order ReadFromXML expects, inside one "LopaKeyConfig"
  /// element.
  /// </summary>
  internal void WriteToXml(BowTieXmlWriter writer)
  {
    writer.BeginElement("LopaKeyConfig");
    writer.WriteValue("StrictValidation", StrictValidation);
    writer.WriteValue("CriteriaMetColor", this.CriteriaMetColor);
    writer.WriteValue("CriteriaNotMetColor", this.CriteriaNotMetColor);
    writer.WriteValue("UnKnownColor", this.UnKnownColor);
    writer.EndElement();
  }

  /// <summary>
  /// The version value goes before the config element, which FromXmlString relies on. Finish runs
  /// before Flush and ToString so the returned text is complete.
  /// </summary>
  public static string ToXmlString(LopaConfig config)
  {
    using (var strWriter = new Utf8StringWriter())
    {
      var writer = new BowTieXmlWriter(strWriter, false);
      writer.WriteValue("Version", FileVersion.Current2.ToString(4));
      config.WriteToXml(writer);
      writer.Finish();
      strWriter.Flush();
      return strWriter.ToString();
    }
  }

  /// <summary>
  /// The version is read and stored on the reader before the config element is parsed. new Version
  /// throws on a malformed version string. The result is tied to the given file, not to whichever
  /// file produced the text.
  /// </summary>
  public static LopaConfig FromXmlString(string s, BowTieCaseFile file)
  {
    using (var strReader = new System.IO.StringReader(s))
    {
      var reader = new XmlCaseReader(strReader, file);
      string version = reader.ReadStringElement("Version");
      reader.fileVersion = new Version(version);
      LopaConfig ret = new LopaConfig(file);
      ret.ReadFromXML(reader);
      return ret;
    }
  }
}
}
