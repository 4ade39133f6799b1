using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Web;
using Northwoods.Go;
using Northwoods;
using Northwoods.Go.Library;
using Newtonsoft.Json;
using System.Diagnostics.Contracts;
using System.Windows.Forms.DataVisualization.Charting;


namespace Tordaza.BowTieXP.Data.Lopa {
  /// <summary>
  /// Encapsulates a Classic Scenario for LOPA
  /// </summary>
  public class ClassicScenario {

    /// <summary>
    /// The Scenario ctor
    /// </summary>
    public ClassicScenario() {
    }

    /// <summary>
    /// The threat
    /// </summary>
    public Threat Threat { get; set; }

    /// <summary>
    /// The consequence
    /// </summary>
    public Consequence Consequence { get; set; }

    /// <summary>
    /// Returns the LopaConfig object to which this Scenario belongs
    /// </summary>
    public LopaConfig LopaConfig {
      // Requires Consequence to be set; every scenario made by Get has one.
      get { return Consequence.OwningBowTieCaseFile.LopaConfig; }
    }

    /// <summary>
    /// Creates a list of scenarios for a hazard.
    /// </summary>
    /// <param name="haz">The hazard that these scenarios apply to</param>
    /// <returns>The list of scenarios</returns>
    public static List<ClassicScenario> Get(Hazard haz) {
      var bcf = haz.OwningBowTieCaseFile;
      var ret = new List<ClassicScenario>();

      // The query is deferred, so Count() and every pass of the inner loop run it again. Excluded
      // threats never form scenarios.
      var threats = from t in haz.Threats where t.LP_ExcludeFromLopaCalc == false select t;
      // With no included threats, each consequence still gets one scenario with a null Threat, so
      // Calculate uses only its barriers and modifier.
      if (threats.Count() > 0) {
        // Consequences form the outer loop, so the list is grouped by consequence. 2 consequences
        // and 3 threats give 6 scenarios, the first three sharing the first consequence. No
        // consequences gives an empty list.
        foreach (var csq in haz.Consequences) {
          foreach (var tht in threats) {
            ret.Add(new ClassicScenario() { Threat = tht, Consequence = csq });
          }
        }
      } else {
        foreach (var csq in haz.Consequences) {
          ret.Add(new ClassicScenario() { Consequence = csq });
        }
      }

      return ret;
    }

    /// <summary>
    /// Calculates all the LOPA parameters like calculate gap and residual risk
    /// factor
    /// </summary>
    public void Calculate() {

      var config = LopaConfig;
      bool strictValidation = config.StrictValidation;
      // Threat-side and consequence-side barriers are pooled, so BarrCurTot is the product over
      // the whole path from cause to outcome.
      var barriers = new List<BowTieControl>();
      if (Threat != null) barriers.AddRange(Threat.BowTieControls);
      barriers.AddRange(Consequence.BowTieControls);
      // These are reset so a scenario without a threat reports no initiating frequency and factors
      // of 1. The frequency formula below does not use them in that case.
      ThtCurInit = 0.0;
      ThtFutInit = 0.0;
      ThtCurEnFac = 1.0;
      ThtFutEnFac = 1.0;

      if (Threat != null) {
        ThtCurInit = LopaUtils.ThreatInitialFrequency(Threat);
        ThtFutInit = LopaUtils.ThreatFutureInitialFrequency(Threat);
        ThtCurEnFac = LopaUtils.ThreatEnablingFactor(Threat);
        ThtFutEnFac = LopaUtils.ThreatFutureEnablingFactor(Threat);
        BarrOnThtCurTot = LopaUtils.CalculateOverBarrierPfds(Threat.BowTieControls);
        BarrOnThtFutTot = LopaUtils.CalculateOverBarrierFuturePfds(Threat.BowTieControls);
      }
      BarrOnCsqCurTot = LopaUtils.CalculateOverBarrierPfds(Consequence.BowTieControls);
      BarrOnCsqFutTot = LopaUtils.CalculateOverBarrierFuturePfds(Consequence.BowTieControls);
      BarrCurTot = LopaUtils.CalculateOverBarrierPfds(barriers);
      BarrFutTot = LopaUtils.CalculateOverBarrierFuturePfds(barriers);
      CsqCrit = LopaUtils.EffectiveConsequenceAcceptanceCriteria(Consequence);
      CsqCurCondmod = LopaUtils.ConsequenceConditionalModifier(Consequence);
      CsqFutCondmod = LopaUtils.FutureConsequenceConditionalModifier(Consequence);

      if (Threat != null) {
        // For example, initiating 0.1 per year, enabling factor 0.5, barrier PFDs 0.1 and 0.01 and
        // modifier 0.2 give 0.1 × 0.5 × 0.001 × 0.2 = 1e-5.
        this.CsqCurFreq = ThtCurInit * ThtCurEnFac * BarrCurTot * CsqCurCondmod;
        this.CsqFutFreq = ThtFutInit * ThtFutEnFac * BarrFutTot * CsqFutCondmod;
      } else {
        // Without a threat there is no initiating frequency, so the result is just the barrier
        // product times the modifier.
        this.CsqCurFreq = BarrCurTot * CsqCurCondmod;
        this.CsqFutFreq = BarrFutTot * CsqFutCondmod;
      }

      // Met is worked out even when the result will be Unknown; CurrentResult and FutureResult
      // check Unknown first.
      MetCur = LopaUtils.IsLessOrEqual(CsqCurFreq, CsqCrit);
      MetFut = LopaUtils.IsLessOrEqual(CsqFutFreq, CsqCrit);
      // Unknown is only possible under strict validation, where a frequency or criterion of zero
      // or less triggers it. For example, a barrier with no PFD and no default makes the barrier
      // product zero.
      UnknownCur = strictValidation && (CsqCurFreq <= 0 || CsqCrit <= 0);
      UnknownFut = strictValidation && (CsqFutFreq <= 0 || CsqCrit <= 0);

      // The gap is the excess over the criterion and is zero when met. Criterion 1e-4 with
      // frequency 3e-4 gives 2e-4.
      GapCur = LopaUtils.Gap(CsqCrit, CsqCurFreq);
      GapFut = LopaUtils.Gap(CsqCrit, CsqFutFreq);

      // Res Risk Fact = CsqCurFreq / CsqCrit
      ResRiskFactCur = null;
      ResRiskFactFut = null;
      // Left null when the criterion is zero. Otherwise 3e-4 / 1e-4 gives 3, where a value above 1
      // means the target is exceeded.
      if (CsqCrit != 0.0) {
        try { ResRiskFactCur = CsqCurFreq / CsqCrit; } catch { }
        try { ResRiskFactFut = CsqFutFreq / CsqCrit; } catch { }
      }

    } // Calculate

    // calculated properties
    /// <summary>
    /// The barrier initiating frequency
    /// </summary>
    public double ThtCurInit { get; private set; }

    /// <summary>
    /// The future barrier initiating frequency
    /// </summary>
    public double ThtFutInit { get; private set; }

    /// <summary>
    /// The barrier enabling factor
    /// </summary>
    public double ThtCurEnFac { get; private set; }

    /// <summary>
    /// The future barrier enabling factor
    /// </summary>
    public double ThtFutEnFac { get; private set; }

    /// <summary>
    /// The product of the barrier Pfds or the consequence Pfds
    /// when there are no barriers
    /// </summary>
    public double BarrCurTot { get; private set; }

    /// <summary>
    /// The product of the future barrier Pfds or the future consequence Pfds
    /// when there are no barriers
    /// </summary>
    public double BarrFutTot { get; private set; }

    /// <summary>
    /// The product of the threat over barrier Pfds
    /// </summary>
    public double BarrOnThtCurTot { get; private set; }

    /// <summary>
    /// The product of the future threat over barrier Pfds
    /// </summary>
    public double BarrOnThtFutTot { get; private set; }

    /// <summary>
    /// The product of the consequence over barrier Pfds
    /// </summary>
    public double BarrOnCsqCurTot { get; private set; }

    /// <summary>
    /// The product of the future consequence over barrier Pfds
    /// </summary>
    public double BarrOnCsqFutTot { get; private set; }

    /// <summary>
    /// The effective consequence acceptance criteria
    /// </summary>
    public double CsqCrit { get; private set; }

    /// <summary>
    /// The consequence conditional modifier
    /// </summary>
    public double CsqCurCondmod { get; private set; }

    /// <summary>
    /// The future consequence conditional modifier
    /// </summary>
    public double CsqFutCondmod { get; private set; }

    /// <summary>
    /// The flag indicating that the current consequence frequency
    /// is unknown due to unknown input variables
    /// </summary>
    public bool UnknownCur { get; private set; }

    /// <summary>
    /// The flag indicating that the future consequence frequency
    /// is unknown due to unknown input variables
    /// </summary>
    public bool UnknownFut { get; private set; }

    /// <summary>
    /// The overall current consequence frequency
    /// </summary>
    public double CsqCurFreq { get; private set; }

    /// <summary>
    /// The overall predicted consequence frequency
    /// </summary>
    public double CsqFutFreq { get; private set; }

    /// <summary>
    /// The acceptance result for the current consequence frequency
    /// </summary>
    public LopaResult CurrentResult {
      get {
        var config = LopaConfig;
        // Unknown takes precedence over Met, which may still be true for an unknown scenario.
        if (UnknownCur) return config.Unknown;
        else if (MetCur) return config.True;
        else return config.False;
      }
    }

    /// <summary>
    /// The boolean result for the current consequence frequency
    /// </summary>
    public bool MetCur { get; private set; }

    /// <summary>
    /// The boolean result for the future consequence frequency
    /// </summary>
    public bool MetFut { get; private set; }

    /// <summary>
    /// The accpetance result for the predicted consequence frequency
    /// </summary>
    public LopaResult FutureResult {
      get {
        var config = LopaConfig;
        if (UnknownFut) return config.Unknown;
        else if (MetFut) return config.True;
        else return config.False;
      }
    }

    /// <summary>
    /// The gap between the consequence frequency and the acceptance criteria
    /// </summary>
    public double GapCur { get; private set; }

    /// <summary>
    /// The gap between the predicted consequence frequency and the acceptance criteria
    /// </summary>
    public double GapFut { get; private set; }

    /// <summary>
    /// The residual risk factor = (current) consequence frequency / acceptance criteria
    /// </summary>
    public double? ResRiskFactCur { get; private set; }

    /// <summary>
    /// The residual risk factor = predicted consequence frequency / acceptance criteria
    /// </summary>
    public double? ResRiskFactFut { get; private set; }
  } // ClassicScenario
} // Tordaza.BowTieXP.Data.Lopa
