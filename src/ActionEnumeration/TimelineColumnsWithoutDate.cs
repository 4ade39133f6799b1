/*
 * Collects timeline columns whose date and time was never set, across every diagram of every
 * incident in the case file. GetEntities walks incidents, their diagrams and each diagram's
 * TimelineColumns with no licence or methodology filter, and the column objects themselves go into
 * the result list, which is built fresh on each call.
 */
using System;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any <value>TimelineColumns</value> which do not have a specified <value>DateAndTime</value>.
  /// </summary>
  public sealed class TimelineColumnsWithoutDate : EntityQualityCheck<TimelineEvent>, IHasTreeViewFilterTopLevelCriteria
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
      return file.ToTerm(CheckMessages.QualityChecks_TimelineColumnMWhereTimelineColumnPDateAndTimeHasNot);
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

        // Only the incident container is required at the top of the tree view; the getter builds a
        // new criteria object on each read.
        criteria.Required = new Type[] { typeof(IncidentContainer) };

        return criteria;
      }
    }
    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find timeline columns with no date

    /// <summary>
    /// Provides the means to find TimelineColumns with no DateAndTime.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        foreach (var incidentDiagram in incident.IncidentDiagrams)
        {
          foreach (var timelineColumn in incidentDiagram.TimelineColumns)
          {
            // DateTimeOffset.MinValue is treated as the unset marker: a column holding any other
            // value, however early, passes, and only the exact minimum is reported.
            if (timelineColumn.DateAndTime == DateTimeOffset.MinValue)
            {            
              ret.Add(timelineColumn);
            }
          }
        }
      }

      return ret;
    }

    #endregion
  }
}
