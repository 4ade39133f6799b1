using System;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any <value>BbmEvents</value> in BFA and Tripod incident diagrams which do not provide bowtie links.
  /// </summary>
  internal sealed class BbmEventsWithoutBowTieLinks : EntityQualityCheck<BbmEvent>, IHasTreeViewFilterTopLevelCriteria
  {
    public override BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.IncidentXP;

    /******************************/
    /******************************/
    /******************************/

    #region Description

    /// <summary>
    /// Returns the check's description.
    /// </summary>
    public override string GetCheckDescription(BowTieCaseFile file)
    {
      return file.ToTerm(CheckMessages.CheckForBscatEventsWithoutBowtieLinks_Description);
    }

    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Incident Diagram Node Tree methods

    /// <summary>
    /// The TVW top-level criteria.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        var criteria = new TreeViewFilterTopLevelCrit();

        // Bow-tie groups are required beside incidents because the links being tested point at
        // bow-tie hazards, threats, consequences and escalation factors.
        criteria.Required = new Type[] { typeof(IncidentContainer), typeof(BowTieGroupContainer) };

        return criteria;
      }
    }

    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find BBM Elements with no BowTie links

    /// <summary>
    /// Provides the means to find BBM Elements of interest.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      // The list stays empty when the file has no incidents or no BFA or Tripod diagrams.
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        foreach (var incidentDiagram in incident.IncidentDiagrams)
        {
          // Only look at BFA and Tripod incident diagrams.
          if ((incidentDiagram.MethodologyType != IncidentDiagram.MethodologyTypes.Bfa) && (incidentDiagram.MethodologyType != IncidentDiagram.MethodologyTypes.Tripod)) continue;

          // Events in diagrams of other methodologies are never examined, so they are never
          // reported even when they have no links.
          foreach (BbmEvent evt in incidentDiagram.BbmEvents)
          {
            // An event counts as linked if any one of the four equivalence lists is non-empty.
            // Only events with all four lists empty are reported.
            bool noHazardLink = evt.EquivalentHazards.Count == 0;
            bool noThreatLink = evt.EquivalentThreats.Count == 0;
            bool noConsequenceLink = evt.EquivalentConsequences.Count == 0;
            bool noEscalationLink = evt.EquivalentEscalationFactors.Count == 0;

            // If no Bow Tie link then add event to list
            if (noHazardLink && noConsequenceLink && noThreatLink && noEscalationLink) ret.Add(evt);
          }
        }
      }

      return ret;
    }
    #endregion
  }
}
