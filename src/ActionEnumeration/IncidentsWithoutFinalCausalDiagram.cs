/*
 * Flags each incident that lacks at least one licensed, completed causal diagram, where timeline
 * diagrams do not count as causal. GetEntities makes one pass over the incidents, tests each
 * incident's diagrams with a LINQ filter, and adds the incident itself, not any diagram, to the
 * result when that test fails.
 */
using System;
using System.Linq;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any <value>Incident</value>s which have no completed, licensed causal (non-timeline) diagram.
  /// </summary>
  internal sealed class IncidentsWithoutFinalCausalDiagram : EntityQualityCheck<IncidentDiagram>, IHasTreeViewFilterTopLevelCriteria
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
      return file.ToTerm(CheckMessages.Checks_IncidentMWithoutAtLeastOneFinalCausalDiagramIgnoresTimelines);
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

        criteria.Required = new Type[] { typeof(IncidentContainer) };

        return criteria;
      }
    }

    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find incidents with no completed causal diagram

    /// <summary>
    /// Provides the means to find incidents of interest.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        // mustDo is true when some licensed diagram is both non-timeline and Completed. Example:
        // an incident with a completed timeline and a BFA diagram in any other status gives false
        // and is reported; an incident with no diagrams also gives false, because Any over an
        // empty sequence is false. The licence filter runs first, so a completed diagram that
        // fails CheckEntityLicensed does not count.
        bool mustDo = incident.IncidentDiagrams.Where(d => Entity.CheckEntityLicensed(d))
                      .Any(d => d.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline &&
                                d.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed);

        if (!mustDo)
        {
          ret.Add(incident);
        }
      }

      return ret;
    }
    #endregion
  }
}
