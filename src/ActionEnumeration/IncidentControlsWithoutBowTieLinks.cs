using System;
using System.Security.Permissions;


namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any <value>IncidentControls</value> in BFA and Tripod incident diagrams which do not provide bowtie links.
  /// </summary>
  internal sealed class IncidentControlsWithoutBowTieLinks : EntityQualityCheck<IncidentControl>, IHasTreeViewFilterTopLevelCriteria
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
      return file.ToTerm(CheckMessages.CheckForBscatControlsWithoutBowtieLinks_Description);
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

        // Bow-tie groups are required beside incidents because the link being tested targets a
        // bow-tie control.
        criteria.Required = new Type[] { typeof(BowTieGroupContainer), typeof(IncidentContainer) };

        return criteria;
      }
    }

    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find incident controls with no BowTie links

    /// <summary>
    /// Provides the means to find incident controls of interest.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        foreach (var incidentDiagram in incident.IncidentDiagrams)
        {
          // Only look at BFA and Tripod incident diagrams.
          if ((incidentDiagram.MethodologyType != IncidentDiagram.MethodologyTypes.Bfa) && (incidentDiagram.MethodologyType != IncidentDiagram.MethodologyTypes.Tripod)) continue;

          // Controls are reached only through the diagram's edges. A control not attached to any
          // edge is never examined, and an edge with no controls adds nothing.
          foreach (BbmEdge edge in incidentDiagram.BbmEdges)
          {
            // For each control

            foreach (IncidentControl ic in edge.IncidentControls)
            {
              // A control is reported when it has no equivalent bow-tie control, whatever else it
              // is linked to.
              bool noLink = ic.EquivalentBowTieControls.Count == 0;

              // If no Bow Tie link then add control to list
              if (noLink) ret.Add(ic);
            }
          }
        }
      }

      return ret;
    }

    #endregion
  }
}
