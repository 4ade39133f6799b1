/*
 * Reports every timeline event with no actor assigned, searching all diagrams of all incidents.
 * GetEntities descends from incident to diagram to timeline column and then to the column's
 * TimelineEvents, adding each event whose TimelineActor reports IsNullValue; the result list is
 * built fresh per call and holds the events themselves.
 */
using System;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any time-line <value>TimelineEvents</value> which do not have an <value>Actor</value> associated with it.
  /// </summary>
  internal sealed class TimelineEventsWithoutActor : EntityQualityCheck<TimelineEvent>, IHasTreeViewFilterTopLevelCriteria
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
      return file.ToTerm(CheckMessages.QualityChecks_TimelineEventMWhereTimelineEventPTimelineActorHasNot);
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
      // The getter builds a new criteria object on every read, requiring only the incident
      // container at the top of the tree view.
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

    #region Code to find timeline events with no actor

    /// <summary>
    /// Provides the means to find TimelineEvents with no TimelineActor.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        foreach (var incidentDiagram in incident.IncidentDiagrams)
        {
          // Every diagram is visited regardless of methodology or licence; a diagram with no
          // timeline columns simply contributes nothing.
          foreach (var timelineColumn in incidentDiagram.TimelineColumns)
          {
            foreach (var timelineEvent in timelineColumn.TimelineEvents)
            {
              // A missing actor is detected through the actor value's IsNullValue flag rather than
              // by comparing the property to null.
              if (timelineEvent.TimelineActor.IsNullValue)
              {    
                  ret.Add(timelineEvent);
              }
            }
          }
        }
      }

      return ret;
    }

    #endregion
  }
}
