/*
 * Records the layout of an incident diagram before and after a change, so that the change can be
 * undone and redone. RecordStartState must be called before the change and RecordEndState after
 * it; Undo and Redo loop over those arrays, so both must be filled first. Each record stores node
 * coordinates and edge Y values and puts them back, then refreshes swimlanes.
 * LayoutModeChangedCommand instead switches the diagram's topological layout flag.
 */
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP {
    public class LayoutChangedCommand : Command {
        string m_description;
        Data.Incidents.IncidentDiagram m_incidentDiagram;

        /// <summary>
        /// Saved coordinates for each graphable child, taken at start and at end.
        /// </summary>
        NodeLayoutState[] m_xyStart;
        NodeLayoutState[] m_xyEnd;

        /// <summary>
        /// Saved Y values for each incident edge, taken at start and at end.
        /// </summary>
        YCoordinateData[] m_edgeYStart;
        YCoordinateData[] m_edgeYEnd;

        #region Constructor

        public LayoutChangedCommand(Data.Incidents.IncidentDiagram incident, string description) {

            m_incidentDiagram = incident;

            m_description = description;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Undo the command
        /// </summary>
        public override bool Undo() {
            foreach(NodeLayoutState c in m_xyStart) {
                c.RestoreCoords();
            }

            foreach(YCoordinateData y in m_edgeYStart) {
                y.RestoreCoords();
            }

            m_incidentDiagram.SwimlaneChanged();

            return true;
        }

        /// <summary>
        /// Redo the command
        /// </summary>
        public override bool Redo() {
            foreach(NodeLayoutState c in m_xyEnd) {
                c.RestoreCoords();
            }

            foreach(YCoordinateData y in m_edgeYEnd) {
                y.RestoreCoords();
            }

            m_incidentDiagram.SwimlaneChanged();

            return true;
        }

        public void RecordStartState() {
            GatherLists(out m_xyStart, out m_edgeYStart);
        }
        public void RecordEndState() {
            GatherLists(out m_xyEnd, out m_edgeYEnd);
        }

        /// <summary>
        /// The two type checks are independent, so an entity of both types is recorded in both
        /// lists.
        /// </summary>
        private void GatherLists(out NodeLayoutState[] xy, out YCoordinateData[] y) {
            List<NodeLayoutState> lstXY = new List<NodeLayoutState>();
            List<YCoordinateData> lstXYEdge = new List<YCoordinateData>();

            List<Entity> all = m_incidentDiagram.GatherChildren();
            foreach(Entity e in all) {
                if(e is GraphableEntity) {
                    lstXY.Add(new NodeLayoutState((GraphableEntity)e));
                }
                if(e is BaseIncidentEdge) {
                    lstXYEdge.Add(new YCoordinateData((BaseIncidentEdge)e));
                }
            }

            xy = lstXY.ToArray();
            y = lstXYEdge.ToArray();
        }

        private struct NodeLayoutState {
            GraphableEntity m_entity;
            int xx;
            int yy;
            float px;
            float py;
            public NodeLayoutState(GraphableEntity entity) {
                m_entity = entity;
                xx = entity.TopologicalX;
                yy = entity.TopologicalY;
                px = entity.PositionX;
                py = entity.PositionY;

            }
            public void RestoreCoords() {
                // Entities whose four values already match are left untouched, so no setter runs
                // for them.
                if(m_entity.TopologicalX != xx ||m_entity.TopologicalY != yy || m_entity.PositionX != px || m_entity.PositionY != py) {
                    m_entity.TopologicalX = xx;
                    m_entity.TopologicalY = yy;
                    m_entity.PositionX = px;
                    // For incident controls only the X position and the topological values are
                    // restored.
                    if(!(m_entity is IncidentControl)) {
                        m_entity.PositionY = py;
                    }
                }
            }
        }
        private struct YCoordinateData {
            BaseIncidentEdge m_entity;
            int yy;
            float py;
            public YCoordinateData(BaseIncidentEdge entity) {
                m_entity = entity;
                yy = entity.TopologicalY;
                py = entity.PositionY;
            }
            public void RestoreCoords() {
                // Only the vertical values of an edge are saved and restored.
                if(m_entity.TopologicalY != yy || m_entity.PositionY != py) {
                    m_entity.TopologicalY = yy;
                    m_entity.PositionY = py;
                }
            }
        }

        #endregion
        #region Public Properties

        public override string Description {
            get { return m_description; }
        }
        #endregion
    }

    public class LayoutModeChangedCommand : Command {
        string m_description;
        Data.Incidents.IncidentDiagram m_incidentDiagram;

        bool m_newvalue;

        #region Constructor

        public LayoutModeChangedCommand(Data.Incidents.IncidentDiagram incident, string description, bool newtopovalue) {

            m_incidentDiagram = incident;

            m_description = description;
            m_newvalue = newtopovalue;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Undo the command
        /// </summary>
        public override bool Undo() {
            // Undo sets the opposite of the new value, which holds only if the flag was different
            // before the command.
            m_incidentDiagram.UseTopologicalLayout = !m_newvalue;
            m_incidentDiagram.SwimlaneChanged();

            return true;
        }

        /// <summary>
        /// Redo the command
        /// </summary>
        public override bool Redo() {
            m_incidentDiagram.UseTopologicalLayout = m_newvalue;
            m_incidentDiagram.SwimlaneChanged();

            return true;
        }
        #endregion
        #region Public Properties

        public override string Description {
            get { return m_description; }
        }
        #endregion
    }
}
