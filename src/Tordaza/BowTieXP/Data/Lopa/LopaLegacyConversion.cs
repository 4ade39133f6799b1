/*
 * Moves LOPA values kept as free-form user data on entities into named LP_ properties. A static
 * table pairs each entity type's legacy user-data key with a new property name, a target type and
 * an input flag. FileContainsLegacyLopaKeyDefs decides from the share of table keys defined in a
 * file. Convert walks consequence categories and every hazard, threat, consequence and their
 * controls, parses each input value into its target type, and can then remove the legacy key
 * definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data.Lopa
{
public static class LopaLegacyConversion
{
  /// <summary>
  /// One table row, linking a legacy user-data key on an entity type to its new property.
  /// </summary>
  private class Prop
  {
    public Type Type = null;
    public string NewPropName = "";
    // Legacy prop name in UserData
    public string LegacyUDKeyName = "";
    /// <summary>
    /// Only rows marked as inputs are copied. The other rows still count for detection and
    /// deletion.
    /// </summary>
    public bool IsInput = false;
    public Type NewPropertyType = typeof(double);

    public Prop(Type t, string newPropName, string legacyUDKeyName, Type newPropertyType, bool isInput = false)
    {
      this.Type = t;
      this.IsInput = isInput;
      this.NewPropName = newPropName;
      this.LegacyUDKeyName = legacyUDKeyName;
      this.NewPropertyType = newPropertyType;
    }
  }

  /// <summary>
  /// The table has 30 rows. Rows with an empty NewPropName and null type serve only detection and
  /// deletion. The same legacy key may appear for several types, and each pair is checked on its
  /// own.
  /// </summary>
  static Prop[] Props = new Prop[]{
      new Prop(typeof(BowTieControl), "LP_CurBarrierPFD", "Current PFD", typeof(double), true),
      new Prop(typeof(BowTieControl), "LP_FutBarrierPFD", "Future PFD", typeof(double), true),
      new Prop(typeof(BowTieControl), "LP_Comments", "Lopa Comments", typeof(string), true),
      
      new Prop(typeof(Threat), "LP_ExcludeFromLopaCalc", "Exclude from LOPA", typeof(bool), true),
      new Prop(typeof(Threat), "LP_CurThreatIniFrequency", "Initial Freq", typeof(double), true),
      new Prop(typeof(Threat), "LP_FutThreatIniFrequency", "Future Initial Freq", typeof(double), true),
      new Prop(typeof(Threat), "LP_CurThreatEnablingFactor", "Enabling Factor", typeof(double), true),
      new Prop(typeof(Threat), "LP_CurThreatFrequency", "Current Top Event Freq", typeof(double),false),
      new Prop(typeof(Threat), "LP_FutThreatFrequency", "Future Top Event Freq", typeof(double), false),
      new Prop(typeof(Threat), "LP_ThreatComments", "Lopa Comments", typeof(string), true),
            
      new Prop(typeof(Hazard), "LP_HazardAcceptanceCriteria", "Target Freq", typeof(double), true),
      new Prop(typeof(Hazard), "LP_CurHazardFrequency", "Current Total Top Event Freq", typeof(double), false),
      new Prop(typeof(Hazard), "LP_FutHazardFrequency", "Future Total Top Event Freq", typeof(double), false),
      new Prop(typeof(Hazard), "LP_CurHazardAcceptanceCriteriaMet", "Target Freq Met Currently", typeof(LopaResult), false),
      new Prop(typeof(Hazard), "LP_FutHazardAcceptanceCriteriaMet", "Target Freq Met in Future", typeof(LopaResult), false),
      new Prop(typeof(Hazard), "", "Target Freq Met Currently Color", null, false),
      new Prop(typeof(Hazard), "", "Target Freq Met in Future Color", null, false),
      new Prop(typeof(Hazard), "", "LopaScenarioExclusionData", null, false),      

      new Prop(typeof(Consequence), "LP_ConsequenceAcceptanceCriteria", "Specific Target Freq", typeof(double), true),
      new Prop(typeof(Consequence), "LP_CurConsequenceConditionalModifier", "Conditional Modifier", typeof(double), true),
      new Prop(typeof(Consequence), "LP_FutConsequenceConditionalModifier", "Future Conditional Modifier", typeof(double), true),
      new Prop(typeof(Consequence), "LP_ConsequenceComments", "Lopa Comments", typeof(string), true),
      new Prop(typeof(Consequence), "LP_ConsequenceCriteriaOverall", "Target Freq", typeof(double),false),
      new Prop(typeof(Consequence), "LP_CurConsequenceFrequency", "Current Freq", typeof(double),false),
      new Prop(typeof(Consequence), "LP_FutConsequenceFrequency", "Future Freq", typeof(double), false),
      new Prop(typeof(Consequence), "LP_CurConsequenceAcceptanceCriteriaMet", "Target Freq Met Currently", typeof(LopaResult), false),
      new Prop(typeof(Consequence), "LP_FutConsequenceAcceptanceCriteriaMet", "Target Freq Met in Future", typeof(LopaResult), false),
      new Prop(typeof(Consequence), "", "Target Freq Met Currently Color", null, false),
      new Prop(typeof(Consequence), "", "Target Freq Met in Future Color", null, false),

      // ConsequenceCategory
      new Prop(typeof(ConsequenceCategory), "LP_ConsequenceCategoryCriteria", "Default Target Freq", typeof(double), true),

     };




  /// <summary>
  /// Counts how many of the 30 table keys the file defines. The file counts as legacy only when
  /// that share exceeds 0.6.
  /// </summary>
  public static bool FileContainsLegacyLopaKeyDefs(BowTieCaseFile btf)
  {
    int totalKeysCount = 0;
    float lopaKeysFoundCount = 0;

    foreach (var p in Props)
    {
      totalKeysCount++;

      Type t = p.Type;
      string k = p.LegacyUDKeyName;
      if (btf.UserDataKeyExists(t, k))
        lopaKeysFoundCount++;
    }

    if (lopaKeysFoundCount == 0)
      return false;
    // The found count is a float, so this is a real division. 18 of 30 gives exactly 0.6 and
    // fails; 19 of 30 gives about 0.633 and passes.
    if ((lopaKeysFoundCount / totalKeysCount) > 0.6)
      return true;
    return false;
  }

  /// <summary>
  /// Keeps rows of the given type that have a new name, are inputs and whose legacy key the file
  /// defines. An empty result lets the caller skip all entities of that type.
  /// </summary>
  private static Prop[] GetConversionProps(BowTieCaseFile btf, Type t)
  {

    return Props.Where(p => p.Type == t && !string.IsNullOrEmpty(p.NewPropName) && p.IsInput && btf.UserDataKeyExists(t, p.LegacyUDKeyName)).ToArray();
  }

  /// <summary>
  /// The row lists are worked out once per type before the walk, not for each entity.
  /// </summary>
  public static void Convert(BowTieCaseFile btf, bool deleteLegacyUDKeysDefs)
  {
    var CC_props = GetConversionProps(btf, typeof(ConsequenceCategory));
    var H_Props = GetConversionProps(btf, typeof(Hazard));
    var C_Props = GetConversionProps(btf, typeof(Consequence));
    var T_Props = GetConversionProps(btf, typeof(Threat));
    var BTC_Props = GetConversionProps(btf, typeof(BowTieControl));


    if (CC_props.Any())
    {
      foreach (var item in btf.ConsequenceCategories.ConsequenceCategories)
      {
        Convert(CC_props, item);
      }
    }

    // Controls are reached through both threats and consequences, so each list of controls is
    // converted where it hangs.
    foreach (var btg in btf.BowTieGroupContainer.BowTieGroups)
    {
      foreach (var h in btg.Hazards)
      {
        if (H_Props.Any())
          Convert(H_Props, h);

        foreach (var threat in h.Threats)
        {
          if (T_Props.Any())
            Convert(T_Props, threat);

          if (BTC_Props.Any())
          {
            foreach (var item in threat.BowTieControls)
            {
              Convert(BTC_Props, item);
            }
          }
        }

        foreach (var cons in h.Consequences)
        {
          if (C_Props.Any())
            Convert(C_Props, cons);

          if (BTC_Props.Any())
          {
            foreach (var item in cons.BowTieControls)
            {
              Convert(BTC_Props, item);
            }
          }
        }
      }
    }

    // Deletion runs only after every entity has been read. It also removes keys for rows never
    // copied, such as calculated values and colours.
    if (deleteLegacyUDKeysDefs)
    {
      foreach (var p in Props)
      {
        if (btf.UserDataKeyExists(p.Type, p.LegacyUDKeyName))
        {
          btf.RemoveUserDataKey(p.Type, p.LegacyUDKeyName);
        }
      }
    }
  }

  /// <summary>
  /// Read-only entities are skipped silently, so their legacy values stay in user data.
  /// </summary>
  static void Convert(IEnumerable<Prop> Props, Entity e)
  {
    if (e.IsReadOnly)
      return;
    foreach (var p in Props)
    {
      Convert(p, e);
    }
  }

  /// <summary>
  /// A null or empty stored value leaves the property untouched, and so does a value that fails to
  /// parse.
  /// </summary>
  static void Convert(Prop p, Entity e)
  {
    var val = e.UserData[p.LegacyUDKeyName];
    if (!string.IsNullOrEmpty(val))
    {
      if (p.NewPropertyType == typeof(double))
      {
        double d;
        // Invariant culture with NumberStyles.Any accepts forms such as "1.5E-4", read as 0.00015,
        // and "1,000", read as 1000.
        if (double.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
        {
          e.SetProperty(p.NewPropName, d);
        }
      }
      else if (p.NewPropertyType == typeof(bool))
      {
        bool b;
        // bool.TryParse accepts "True" or "false" in any case but not "1" or "yes".
        if (bool.TryParse(val, out b))
        {
          e.SetProperty(p.NewPropName, b);
        }
      }
      else if (p.NewPropertyType == typeof(string))
      {
        // Strings are copied as stored, without parsing.
        e.SetProperty(p.NewPropName, val);
      }
      else
        throw new ApplicationException("Can't set lopa property " + p.Type?.Name + "." + p.NewPropName + " with property type " + p.NewPropertyType?.Name);
    }
  }
}
}
