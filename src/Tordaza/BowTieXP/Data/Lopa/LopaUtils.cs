using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using System.Threading;
using Northwoods.Go;
using System.Collections;
using Northwoods;
using Newtonsoft.Json;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Lopa {
  /// <summary>
  /// Static functions in a helper class to centralize calculations and
  /// other things
  /// </summary>
  public static class LopaUtils {

    /// <summary>
    /// Relative tolerance for IsLessOrEqual and Gap. A frequency may exceed its criterion by this
    /// fraction of the criterion and still count as met.
    /// </summary>
    private const double EpsilonFraction = 1e-5;

    /// <summary>
    /// Recalculate the LOPA parameters for a single hazard
    /// </summary>
    /// <param name="h">The hazard</param>
    public static void RecalculateHazard(Hazard h) {

      var config = h.OwningBowTieCaseFile.LopaConfig;
      bool strictValidation = config.StrictValidation;

      // Sum the frequencies
      double currFreq = 0.0;
      double futFreq = 0.0;

      // Under strict validation, a criterion of zero or less makes both hazard results Unknown.
      double critVal = h.LP_HazardAcceptanceCriteria;
      bool critValMissing = strictValidation && critVal <= 0.0;
      bool currThtFreqMissing = false;
      bool futThtFreqMissing = false;
      // The hazard frequency is the sum, over included threats, of initiating frequency × enabling
      // factor × product of threat-side barrier PFDs. For example, threats giving 0.1 and 0.05 per
      // year sum to 0.15.
      foreach (Threat t in h.Threats) {
        if (t.LP_ExcludeFromLopaCalc) continue;
        double barriersPfd = LopaUtils.CalculateOverBarrierPfds(t.BowTieControls);

        double initFreq = LopaUtils.ThreatInitialFrequency(t);
        double enfac = LopaUtils.ThreatEnablingFactor(t);
        double futInitFreq = LopaUtils.ThreatFutureInitialFrequency(t);
        double futEnfac = LopaUtils.ThreatFutureEnablingFactor(t);

        // barrier frequency product
        double tFreq = initFreq * enfac * barriersPfd;
        double futPfd = LopaUtils.CalculateOverBarrierFuturePfds(t.BowTieControls);
        double futTfreq = futInitFreq * futEnfac * futPfd;


        // Under strict validation, a threat frequency of zero or less is stored as 0 and makes the
        // hazard total Unknown, even if other threats have values.
        if (tFreq <= 0.0 && strictValidation) {
          t.lopaCurFrequencyValue = 0.0;
          currThtFreqMissing = true;
        } else t.lopaCurFrequencyValue = tFreq;
        if (futTfreq <= 0.0 && strictValidation) {
          t.lopaFutFrequencyValue = 0.0;
          futThtFreqMissing = true;
        } else t.lopaFutFrequencyValue = futTfreq;

        // This is added even when flagged missing; the total is zeroed below in that case.
        currFreq += tFreq;
        futFreq += futTfreq;
      }

      bool haveUnknownFreqCur = false;
      bool haveUnknownFreqFut = false;
      
      // Both need to be calculated in case we have an unknown frequency for one
      LopaResult freqMetCur = config.False;
      // The current and future checks are independent, so one can be Unknown while the other is
      // met or not met.
      if ((strictValidation && currFreq <= 0.0) || currThtFreqMissing || critValMissing) {
        freqMetCur = config.Unknown;
        currFreq = 0.0; // must set this so if the unknown came from critVal we zero the freq
        haveUnknownFreqCur = true;
      } else 
        if (LopaUtils.IsLessOrEqual(currFreq, critVal)) {
          freqMetCur = config.True;
        }

      LopaResult freqMetFut = config.False;
      if ((strictValidation && futFreq <= 0.0) || futThtFreqMissing ||critValMissing) {
        freqMetFut = config.Unknown;
        futFreq = 0.0; // must set this so if the unknown came from critVal we zero the freq
        haveUnknownFreqFut = true;
      } else 
        if (LopaUtils.IsLessOrEqual(futFreq, critVal)) {
          freqMetFut = config.True;
        }
      if(!haveUnknownFreqCur) h.lopaCurFrequency = currFreq; else
      h.lopaCurFrequency = 0;
      h.lopaCurResult = freqMetCur;
      if(!haveUnknownFreqFut) h.lopaFutFrequency = futFreq; else
        h.lopaFutFrequency = 0;
      h.lopaFutResult = freqMetFut;

      // Consequences use the hazard total, not per-threat values: a total of 0.15 with consequence
      // barrier PFD 0.01 and modifier 0.5 gives 7.5e-4. This loop must run after the zeroing
      // above, so that an unknown hazard frequency makes every consequence Unknown too.
      foreach (Consequence csq in h.Consequences) {
        var barriersPfd = LopaUtils.CalculateOverBarrierPfds(csq.BowTieControls);
        var futPfd = LopaUtils.CalculateOverBarrierFuturePfds(csq.BowTieControls);

        var condMod = LopaUtils.ConsequenceConditionalModifier(csq);
        var futCondMod = LopaUtils.FutureConsequenceConditionalModifier(csq);

        double csqFreq = currFreq * barriersPfd * condMod;
        double futCsqFreq = futFreq * futPfd * futCondMod;

        double crit = LopaUtils.EffectiveConsequenceAcceptanceCriteria(csq);
        LopaResult met = config.False;
        bool wasUnknownCur = false;
        if ((strictValidation && csqFreq<=0.0) || haveUnknownFreqCur || 
          (strictValidation&& crit<=0.0)) {
          wasUnknownCur = true;
          met = config.Unknown;
        } else if (LopaUtils.IsLessOrEqual(csqFreq, crit)) {
          met = config.True;
        }

        LopaResult futMet = config.False;
        bool wasUnknownFut = false;
        if ((strictValidation && futCsqFreq<=0.0) || haveUnknownFreqFut ||
          (strictValidation && crit<=0.0)) {
          futMet = config.Unknown;
          wasUnknownFut = true;
        } else if (LopaUtils.IsLessOrEqual(futCsqFreq, crit)) {
          futMet = config.True;
        }

        // the effective acceptance criteria is the target frequency
        double effCrit = crit;

        // Unknown frequencies are stored as 0, which DblStr can show as the Unknown text.
        if(!wasUnknownCur) csq.lopaCurFrequency = csqFreq; else
          csq.lopaCurFrequency = 0;
        csq.lopaCurResult = met;
        if(!wasUnknownFut) csq.lopaFutFrequency = futCsqFreq; else
        csq.lopaFutFrequency = 0;
        csq.lopaFutResult = futMet;
        // The target is stored even when the result is Unknown.
        csq.lopaTargetFrequency = effCrit;
      } // foreach csq
    } // RecalculateHazard

    /// <summary>
    /// Calculates the product of the PFD's of all the supplied barriers
    /// </summary>
    /// <param name="controls">The controls</param>
    /// <returns>The product of PFDs</returns>
    public static double CalculateOverBarrierPfds(IEnumerable<BowTieControl> controls) {
      // An empty list gives 1.0, so no barriers means no reduction. One barrier that returns 0
      // under strict validation zeroes the whole product, and callers then treat that as Unknown.
      var retVal = 1.0;

      foreach (var c in controls)
        retVal *= BarrierPfd(c);
      return retVal;
    }

    /// <summary>
    /// Calculates the product of the future PFD's of all the supplied barriers
    /// </summary>
    /// <param name="controls">The controls</param>
    /// <returns>The product of PFDs</returns>
    public static double CalculateOverBarrierFuturePfds(IEnumerable<BowTieControl> controls) {
      var retVal = 1.0;

      foreach (var c in controls)
        retVal *= BarrierFuturePfd(c);
      return retVal;
    }

    /// <summary>
    /// Returns the Barrier PFD for the current barrier.
    /// Returns the default PFD from the effectiveness table if the
    /// entered PFD is zero.
    /// </summary>
    /// <param name="c">The bow-tie control</param>
    /// <returns>The PFD</returns>
    public static double BarrierPfd(BowTieControl c) {
      var config = c.OwningBowTieCaseFile.LopaConfig;
      // An entered PFD of zero or less counts as unset. The fallback order is the effectiveness
      // default, then 1.0 (no credit) when not strict, else 0.0 so that the result downstream
      // becomes Unknown.
      if (c.LP_CurBarrierPFD <= 0.0) {
        if (c.Effectiveness.LP_DefaultPFD > 0.0) {
          return c.Effectiveness.LP_DefaultPFD;
        } else if (!config.StrictValidation) {
          return 1.0;
        } else return 0.0;
      } else return c.LP_CurBarrierPFD;
    }

    /// <summary>
    /// Returns the future Barrier PFD for the current barrier. For use
    /// in prediction after improvements.
    /// Returns the current PFD if the future PFD has not been set
    /// </summary>
    /// <param name="c">The bow-tie control</param>
    /// <returns>The PFD</returns>
    public static double BarrierFuturePfd(BowTieControl c) {
      var config = c.OwningBowTieCaseFile.LopaConfig;
      // An unset future PFD falls back to the current value, including its defaults, so the
      // prediction equals the current case unless a future value is entered.
      if (c.LP_FutBarrierPFD <= 0.0) {
        return BarrierPfd(c);
      } else return c.LP_FutBarrierPFD;
    }

    /// <summary>
    /// Returns the threat future initial frequency.
    /// Returns the current initial frequency if the
    /// future frequency has not been set.
    /// </summary>
    /// <param name="t">The threat</param>
    /// <returns>The initial frequency</returns>
    public static double ThreatFutureInitialFrequency(Threat t) {
      if (t.LP_FutThreatIniFrequency > 0.0) return t.LP_FutThreatIniFrequency;
      else return ThreatInitialFrequency(t);
    }

    /// <summary>
    /// Returns the threat current initial frequency.
    /// Returns the default frequency if the
    /// current frequency has not been set.
    /// </summary>
    /// <param name="t">The threat</param>
    /// <returns>The initial frequency</returns>
    public static double ThreatInitialFrequency(Threat t) {
      // Returns 0 when neither value is set. That zeroes the threat frequency, which is Unknown
      // under strict validation and a zero contribution otherwise.
      if (t.LP_CurThreatIniFrequency > 0.0) return t.LP_CurThreatIniFrequency;
      else if (t.Frequency.LP_DefaultFrequencyValue > 0.0) return t.Frequency.LP_DefaultFrequencyValue;
      else return 0.0;
    }

    /// <summary>
    /// Returns the threat current enabling factor.
    /// </summary>
    /// <param name="t">The threat</param>
    /// <returns>The enabling factor</returns>
    public static double ThreatEnablingFactor(Threat t) {
      // An unset factor is neutral (1.0), so it never causes an Unknown result.
      if (t.LP_CurThreatEnablingFactor <= 0.0) return 1.0;
      else return t.LP_CurThreatEnablingFactor;
    }

    /// <summary>
    /// Returns the threat future enabling factor.
    /// Returns the current enabling factor if the
    /// future EF has not been set.
    /// </summary>
    /// <param name="t">The threat</param>
    /// <returns>The enabling factor</returns>
    public static double ThreatFutureEnablingFactor(Threat t) {
      if (t.LP_FutThreatEnablingFactor <= 0.0) return ThreatEnablingFactor(t);
      else return t.LP_FutThreatEnablingFactor;
    }

    /// <summary>
    /// Returns the current consequence conditional modifier.
    /// </summary>
    /// <param name="con">The consequence</param>
    /// <returns>The consequence conditional modifier</returns>
    public static double ConsequenceConditionalModifier(Consequence con) {
      // As with the enabling factor, an unset modifier means 1.0.
      if (con.LP_CurConsequenceConditionalModifier <= 0.0) return 1.0;
      else return con.LP_CurConsequenceConditionalModifier;
    }

    /// <summary>
    /// Returns the future consequence conditional modifier.
    /// Returns the current conditional modifier if the
    /// future CM has not been set.
    /// </summary>
    /// <param name="con">The consequence</param>
    /// <returns>The consequence conditional modifier</returns>
    public static double FutureConsequenceConditionalModifier(Consequence con) {
      if (con.LP_FutConsequenceConditionalModifier <= 0.0) return ConsequenceConditionalModifier(con);
      else return con.LP_FutConsequenceConditionalModifier;
    }

    /// <summary>
    /// Returns the consequence acceptance criteria (maximum tolerable frequency).
    /// Uses the value in the consequence category. If the conseqence value
    /// is positive, that is used instead.
    /// </summary>
    /// <param name="con">The consequence</param>
    /// <returns>The effective criteria</returns>
    public static double EffectiveConsequenceAcceptanceCriteria(Consequence con) {
      // The consequence's own value overrides the category only when it is positive. A category
      // value of zero or less is returned as is, and is Unknown under strict validation.
      double crit = con.Category.LP_ConsequenceCategoryCriteria;
      if (con.LP_ConsequenceAcceptanceCriteria > 0.0) crit = con.LP_ConsequenceAcceptanceCriteria;
      return crit;
    }

    /// <summary>
    /// Formats a double according to the supplied format string
    /// </summary>
    /// <param name="val">The value to be formatted</param>
    /// <param name="formatString">The format string such as "P2"</param>
    /// <param name="toUnknown">True produces result of "Unknown" if value=0.0</param>
    /// <param name="emptyWhenZero">True outputs nothing if toUnknown is false</param>
    /// <param name="invariantCult">Use invariant formatting instead of active culture</param>
    /// <returns>The formatted string</returns>
    public static string DblStr(double val, string formatString, bool toUnknown = false,
      bool emptyWhenZero = true, bool invariantCult = true) {

      // The test is for exact zero. The calculations store Unknown frequencies as 0, so toUnknown
      // turns them into the Unknown text, while tiny nonzero values still format normally.
      if (val == 0.0) {
        if (toUnknown) return LopaConfig.UnknownResultValue;
        else if (emptyWhenZero) return "";
        else return "0";
      } else return DoubleExtensions.ToString(val, formatString, null, invariantCult);

    } // DblStr

    /// <summary>
    /// Format the specified property according to the format string for that entities namespace
    /// </summary>
    /// <param name="e">Entity</param>
    /// <param name="pName">Property name</param>
    /// <param name="toUnknown">Set to TRUE if zero is to be represented as unknown</param>
    /// <param name="emptyWhenZero">True outputs nothing for zero if toUnknown is false</param>
    /// <param name="invariantCult">Use invariant formatting instead of active culture</param>
    /// <returns>Formatted property</returns>
    public static string PropStr(Entity e, string pName, bool toUnknown = false, 
      bool emptyWhenZero = true, bool invariantCult = true) {

      var bcf = e.OwningBowTieCaseFile;
      var formatString = bcf.GetFormat(e.GetType(), pName);
      object propValue = e.GetProperty(pName);
      string ret;
      // Only boxed doubles get the format string. Other types, float included, use ToString, and
      // null gives an empty string.
      if (propValue is double) {
        ret = LopaUtils.DblStr((double)propValue, formatString, toUnknown, emptyWhenZero, invariantCult);
      } else {
        ret = propValue == null ? "" : propValue.ToString();
      }

      return ret;
    } // PropStr

    /// <summary>
    /// Format the specified value according to the format string
    /// </summary>
    /// <param name="propValue">The value to be formatted</param>
    /// <param name="formatString">The format string</param>
    /// <param name="toUnknown">Set to TRUE if zero is to be represented as unknown</param>
    /// <param name="emptyWhenZero">True outputs nothing for zero if toUnknown is false</param>
    /// <param name="invariantCult">Use invariant formatting instead of active culture</param>
    /// <returns>Formatted property</returns>
    public static string PropStr(object propValue, string formatString, bool toUnknown = false,
      bool emptyWhenZero = true, bool invariantCult = true) {

      string ret = "";
      if (propValue == null)
        return ret;

      if (propValue is double) {
        ret = LopaUtils.DblStr((double)propValue, formatString, toUnknown, emptyWhenZero, invariantCult);
      } else {
        ret = propValue.ToString();
      }

      return ret;
    } // PropStr

    /// <summary>
    /// Calculates if a frequency is less than or equal to a target
    /// allowing for an epsilon for rounding
    /// </summary>
    /// <param name="freq">The actual frequency</param>
    /// <param name="freqCrit">The target frequency</param>
    /// <returns>True if less than or equal</returns>
    public static bool IsLessOrEqual(double freq, double freqCrit) {
      // With criterion 1e-4, frequencies up to 1.00001e-4 count as met. The tolerance scales with
      // the criterion, so it stays proportionate whatever the size of the frequencies.
      return freq < freqCrit || freq - freqCrit <= freqCrit * EpsilonFraction;
    }

    /// <summary>
    /// Calculates the gap between a target and actual frequency
    /// </summary>
    /// <param name="targetFreq">The target</param>
    /// <param name="actualFreq">The actual</param>
    /// <returns>The gap, in frequency units</returns>
    public static double Gap(double targetFreq, double actualFreq) {
      // A negative gap means the target is met, and it is reported as 0. With target 1e-4 and
      // actual 1.000005e-4 the raw gap is 5e-10, which is within the 1e-9 tolerance, so the result
      // is 0 as well. This matches IsLessOrEqual, so a met result never shows a gap.
      double gap = actualFreq - targetFreq;

      if (gap <= 0.0) gap = 0.0;
      else if (IsLessOrEqual(actualFreq, targetFreq)) return 0.0;

      return gap;
    }

    /// <summary>
    /// Calculates the gap ratio between a target and actual frequency.
    /// </summary>
    /// <param name="targetFreq">The target frequency</param>
    /// <param name="actualFreq">The actual frequency</param>
    /// <returns>The gap ratio</returns>
    public static double GapRatio(double targetFreq, double actualFreq) {
      try {
        // The ratio is target / actual, for example 1e-4 / 4e-4 = 0.25; below 1 means the target
        // is exceeded. A zero target gives 0 and a zero actual gives NaN.
        if (targetFreq == 0.0)  // avoid divide by zero error
          return 0.0;
        
        if (actualFreq != 0.0) {
          return targetFreq / actualFreq;
        }
      } catch { }

      return double.NaN;
    } // GapRatio

    /// <summary>
    /// Determine whether one or more threats or consequences of a hazard has
    /// at least one future-numbers parameter filled in.
    /// </summary>
    /// <param name="h">The hazard</param>
    /// <returns>True if anything has been put into a future field</returns>
    public static bool HasAnyFutureNumbersFilledIn(Hazard h) {
      foreach (var t in h.Threats) {
        // Excluded threats are skipped, matching the calculation.
        if (t.LP_ExcludeFromLopaCalc) continue;

        if (HasAnyFutureNumbersFilledIn(t)) return true;
      }

      foreach (var csq in h.Consequences) {
        if (HasAnyFutureNumbersFilledIn(csq)) return true;
      }

      return false;
    } // HasAnyFutureNumbersFilledIn

    /// <summary>
    /// Determine whether a consequence has any future-numbers entries
    /// </summary>
    /// <param name="c">The consequence</param>
    /// <returns>True if any future-numbers parameters are non-zero</returns>
    public static bool HasAnyFutureNumbersFilledIn(Consequence c) {
      // For a consequence, the future conditional modifier and the barriers' future PFDs are checked.
      if (c.LP_FutConsequenceConditionalModifier > 0.0) return true;
      return HasAnyFutureNumbersFilledIn(c.BowTieControls);
    } // HasAnyFutureNumbersFilledIn

    /// <summary>
    /// Determine whether a threat has any future-numbers entries
    /// </summary>
    /// <param name="t">The threat</param>
    /// <returns>True if any future-numbers parameters are non-zero</returns>
    public static bool HasAnyFutureNumbersFilledIn(Threat t) {
      // Positive values count as filled in, the same test the future getters use to choose between
      // future and current values.
      if (t.LP_FutThreatIniFrequency > 0.0) return true;
      if (t.LP_FutThreatEnablingFactor > 0.0) return true;
      return HasAnyFutureNumbersFilledIn(t.BowTieControls);
    } // HasAnyFutureNumbersFilledIn

    /// <summary>
    /// Determine whether a list of barriers has any future-numbers entries
    /// </summary>
    /// <param name="controls">The barriers</param>
    /// <returns>True if any future-numbers parameters are non-zero</returns>
    public static bool HasAnyFutureNumbersFilledIn(IList<BowTieControl> controls) {
      foreach (var c in controls) {
        if (c.LP_FutBarrierPFD > 0.0) return true;
      }

      return false;
    } // HasAnyFutureNumbersFilledIn

    /// <summary>
    /// Internal class to manage the calculation-internal LOPA-specific data
    /// which is stored as private attachment properties on the consequences.
    /// Owning code instantiates this, sets the data items (public fields), then
    /// calls "SetOn()" on the Consequence to which the data applies.
    /// </summary>
    public class ConsequenceLopaTempData {
      public double _LP_ConsequenceAcceptanceCriteria = 0;
      public double _LP_ConsequenceCriteriaOverall = 0;
      public double _LP_CurConsequenceConditionalModifier = 0;
      public double _LP_CurConsequenceFrequency = 0;
      public LopaResult _LP_CurConsequenceAcceptanceCriteriaMet;
      public double _LP_FutConsequenceConditionalModifier = 0;
      public double _LP_FutConsequenceFrequency = 0;
      public LopaResult _LP_FutConsequenceAcceptanceCriteriaMet;

      /// <summary>
      /// Initialise with unknown results
      /// </summary>
      /// <param name="config">LOPA configuration</param>
      public ConsequenceLopaTempData(LopaConfig config) {
        // Both results start Unknown; frequencies default to 0, matching how unknown values are
        // stored.
        _LP_CurConsequenceAcceptanceCriteriaMet = config.Unknown;
        _LP_FutConsequenceAcceptanceCriteriaMet = config.Unknown;
      }

      /// <summary>
      /// Initialise from a Classic Scenario
      /// </summary>
      /// <param name="sc">The scenario</param>
      public ConsequenceLopaTempData(ClassicScenario sc) {
        var config = sc.LopaConfig;
        // Both criteria fields take the scenario's effective criterion; the modifier fields stay
        // 0.
        _LP_ConsequenceAcceptanceCriteria = sc.CsqCrit;
        _LP_ConsequenceCriteriaOverall = sc.CsqCrit;
        // Mirrors the scenario: unknown frequencies become 0, and Unknown outranks met, as in
        // CurrentResult.
        _LP_CurConsequenceFrequency = sc.UnknownCur ? 0 : sc.CsqCurFreq;
        _LP_FutConsequenceFrequency = sc.UnknownFut ? 0 : sc.CsqFutFreq;

        _LP_CurConsequenceAcceptanceCriteriaMet = config.Unknown;
        if (!sc.UnknownCur) {
          if (sc.MetCur) {
            _LP_CurConsequenceAcceptanceCriteriaMet = config.True;
          } else {
            _LP_CurConsequenceAcceptanceCriteriaMet = config.False;
          }
        }
        _LP_FutConsequenceAcceptanceCriteriaMet = config.Unknown;
        if (!sc.UnknownFut) {
          if (sc.MetFut) {
            _LP_FutConsequenceAcceptanceCriteriaMet = config.True;
          } else {
            _LP_FutConsequenceAcceptanceCriteriaMet = config.False;
          }
        }
      }

      /// <summary>
      /// Reads the values from a consequence and stores in this object
      /// </summary>
      /// <param name="csq">The consequence</param>
      /// <returns>The new instantiated data object</returns>
      public static ConsequenceLopaTempData GetFrom(Consequence csq) {
        var retVal = csq.GetLopaTempData();
        return retVal;
      } // GetFrom

      /// <summary>
      /// Sets the values from this object onto a consequence
      /// </summary>
      /// <param name="csq">The consequence</param>
      public void SetOn(Consequence csq) {
        csq.SetLopaTempData(this);
      } // SetOn
    }
  } // LopaUtils

  /// <summary>
  /// Class for encapsulating the results of evaluating a criteria. Results can be
  /// true, false, or one of n number of complicated results. Typically things like togglebuttons
  /// are onto one of these objects (and maybe more complicated things, like an opccurlevel object
  /// or the like. (Since the results are things that depend on the intepretation of the configuration,
  /// may be complicated things like colors, pixel sizes, fill patterns, and pixel locations.)
  /// The configuration is important in the decoding of this type of variable.
  /// </summary>
  public class LopaResult : IHasColors {

    /// <summary>
    /// Hatch style value meaning that no pattern is used
    /// </summary>
    private const System.Drawing.Drawing2D.HatchStyle NoPattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

    /// <summary>
    /// The configuration object where this LopaResult is valid
    /// </summary>
    readonly LopaConfig config;

    /// <summary>
    /// Color for where this result is not equal to the standard
    /// config results.
    /// </summary>
    private System.Drawing.Color color = System.Drawing.Color.White;

    /// <summary>
    /// Text color similar to color.
    /// </summary>
    private System.Drawing.Color textColor = System.Drawing.Color.Black;

    /// <summary>
    /// Pattern color similar to color
    /// </summary>
    private System.Drawing.Color patternColor = System.Drawing.Color.White;

    /// <summary>
    /// Pattern style similar to color
    /// </summary>
    private System.Drawing.Drawing2D.HatchStyle pattern = NoPattern;

    /// <summary>
    /// LopaResult instances should always be created through the owning "LopaConfig", never directly.
    /// </summary>
    internal LopaResult(LopaConfig config) {
      this.config = config;
    }

    /// <summary>
    /// True if this partucular object represents a True result.
    /// </summary>
    public bool IsTrue {
      // Results are told apart by reference to the config's three instances, and the object casts
      // force a reference comparison. A result from another config matches none of them.
      get { return (object)this == (object)config.True; }
    }

    /// <summary>
    /// True if this particular object represents a False result.
    /// </summary>
    public bool IsFalse {
      get { return (object)this == (object)config.False; }
    }

    /// <summary>
    /// True if this particular object represents an Unknown result.
    /// </summary>
    public bool IsUnknown {
      get { return (object)this == (object)config.Unknown; }
    }

    #region IHasColors Members

    /// <summary>
    /// Returns color according to whether test results met,
    /// are not met, or are unknown.
    /// </summary>
    public System.Drawing.Color Color {
      get {
        // For the three config results the colour always comes from config; a set value only shows
        // for any other instance.
        if (this.IsTrue) return config.CriteriaMetColor;
        else if (this.IsUnknown) return config.UnKnownColor;
        else if (this.IsFalse) return config.CriteriaNotMetColor;
        else return color;
      } //get
      set {
        color = value;
      } //set
    } //Color


    /// <summary>
    /// Holds the test result text color
    /// </summary>
    public System.Drawing.Color TextColor {
      get {
        return textColor;
      } //get
      set {
        textColor = value;
      } //set
    } //TextColor

    /// <summary>
    /// Returns color according to whether test results met,
    /// are not met, or are unknown.
    /// </summary>
    public System.Drawing.Color PatternColor {
      get {
        if (this.IsTrue) return config.CriteriaMetColor;
        else if (this.IsUnknown) return config.UnKnownColor;
        else if (this.IsFalse) return config.CriteriaNotMetColor;
        else return patternColor;
      } //get
      set {
        patternColor = value;
      } //set
    } //PatternColor
    /// <summary>
    /// Pattern is not currently used for criteria check results.
    /// Could be done with the color of something drawn on
    /// the inside of cells possibly.
    /// </summary>
    public System.Drawing.Drawing2D.HatchStyle Pattern {
      get {
        return NoPattern;
      } //get
      set {
        pattern = value;
      } //set
    } //Pattern
    #endregion

    /// <summary>
    /// Returns the textual representation of the result.
    /// </summary>
    public override string ToString() {
      // A result that is none of the config's three instances throws here.
      if (this.IsTrue) {
        return LocalizedStrings.Yes;
      } else if (this.IsFalse) {
        return LocalizedStrings.No;
      } else if (this.IsUnknown) {
        return LocalizedStrings.Unknown;
      } else throw new ApplicationException("non existing Lopa.Result value");
    } // ToString(...)
  } // Result
} // Namespace
