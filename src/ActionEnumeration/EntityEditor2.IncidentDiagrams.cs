using System.Collections.Generic;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// Adding to incident diagrams and timelines: a free event at a point of the diagram, a
    /// timeline column, and an event that stands for a bow-tie entity before or after another.
    /// </summary>
    internal sealed partial class EntityEditor2
    {
        /// <summary>
        /// A new event of the diagram's kind (RCA or barrier-based) at the given document point.
        /// </summary>
        public Entity AddIncidentEvent(IncidentDiagram diagram, float x, float y, bool inPlaceEditing)
        {
            if (diagram == null) return null;
            IBowTieList events = diagram.IsBarrierBasedMethodology ? (IBowTieList)diagram.BbmEvents : diagram.RcaEvents;
            return AddEntity(events, -1, inPlaceEditing, entity =>
            {
                ((GraphableEntity)entity).PositionX = x;
                ((GraphableEntity)entity).PositionY = y;
            });
        }

        /// <summary>
        /// A new timeline column at index (at the end for -1). The column is always new, so
        /// isExistingColumn is false.
        /// </summary>
        public Entity AddTimelineColumn(IncidentDiagram diagram, int index, bool inPlaceEditing, out bool isExistingColumn)
        {
            isExistingColumn = false;
            if (diagram == null) return null;
            return AddEntity(diagram.TimelineColumns, index, inPlaceEditing);
        }

        /// <summary>A new event, standing for the bow-tie entity, that leads to the given event.</summary>
        public Entity AddIncomingBbmEvent(BaseIncidentEvent target, Entity equivalent, IList<BowTieControl> controls)
        {
            return AddEquivalentBbmEvent(target, equivalent, controls, true);
        }

        /// <summary>A new event, standing for the bow-tie entity, that follows the given event.</summary>
        public Entity AddOutgoingBbmEvent(BbmEvent source, Entity equivalent, IList<BowTieControl> controls)
        {
            return AddEquivalentBbmEvent(source, equivalent, controls, false);
        }

        /// <summary>
        /// The new event is made equivalent to the bow-tie entity and joined to the given event by
        /// a new edge that carries an incident control for each bow-tie barrier on the way.
        /// </summary>
        private Entity AddEquivalentBbmEvent(BaseIncidentEvent other, Entity equivalent, IList<BowTieControl> controls, bool preceding)
        {
            if (other == null || other.IsReadOnly || equivalent == null) return null;
            IncidentDiagram diagram = other.Incident;
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + equivalent.GetTypeDescription());
            try
            {
                var newEvent = (BbmEvent)CreateEntity(diagram.BbmEvents);
                newEvent.PositionX = other.PositionX + (preceding ? -200 : 200);
                newEvent.PositionY = other.PositionY;
                diagram.BbmEvents.Add(newEvent);
                if (equivalent is Hazard) newEvent.EquivalentHazards.Add((Hazard)equivalent);
                else if (equivalent is Threat) newEvent.EquivalentThreats.Add((Threat)equivalent);
                else if (equivalent is Consequence) newEvent.EquivalentConsequences.Add((Consequence)equivalent);
                else if (equivalent is EscalationFactor) newEvent.EquivalentEscalationFactors.Add((EscalationFactor)equivalent);

                var edge = (BbmEdge)CreateEntity(diagram.BbmEdges);
                edge.FromIncidentEvent = preceding ? newEvent : other;
                edge.ToIncidentEvent = preceding ? other : newEvent;
                diagram.BbmEdges.Add(edge);
                if (controls != null)
                {
                    foreach (BowTieControl control in controls)
                    {
                        var incidentControl = (IncidentControl)CreateEntity(edge.IncidentControls);
                        edge.IncidentControls.Add(incidentControl);
                        incidentControl.EquivalentBowTieControls.Add(control);
                    }
                }
                return newEvent;
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
        }
    }
}
