/*
 * Finds each timeline event that has no document links attached. GetEntities follows the same
 * incident, diagram, timeline column and event nesting as the actor check, and adds an event when
 * its DocumentLinks collection is empty; no licence or methodology filter narrows the search, and
 * each call returns a new list.
 */
using System;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any time-line <value>TimelineEvents</value> which do not have any associated document link associated with it.
  /// </summary>
  internal sealed class TimelineEventsWithoutDocumentLinks : EntityQualityCheck<TimelineEvent>, IHasTreeViewFilterTopLevelCriteria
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
      return file.ToTerm(CheckMessages.QualityChecks_TimelineEventMWhereTimelineEventPDocumentLinksIsEmpty);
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

        // Document link groups are required alongside the incident container, matching the
        // incident control document-link check.
        criteria.Required = new Type[] { typeof(IncidentContainer), typeof(DocumentLinkGroupContainer) };

        return criteria;
      }
    }
    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find timeline events with no document links

    /// <summary>
    /// Provides the means to find TimelineEvents with no DocumentLinks.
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
            foreach (var timelineEvent in timelineColumn.TimelineEvents)
            {
              // An event with one or more links passes; only a count of zero is reported, so the
              // check says nothing about what the linked documents contain.
              if (timelineEvent.DocumentLinks.Count == 0)
              {
                ret.Add(timelineEvent);
              }
            }
          }
        }
      }
      // The list is empty when there are no incidents, diagrams or columns; its order follows the
      // nested loops, incident first, then diagram, column and event.
      return ret;
    }

    #endregion
  }
}
