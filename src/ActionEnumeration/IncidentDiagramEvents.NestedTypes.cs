/*
 * Holds nested helpers for IncidentDiagramEvents: a two-entity holder, plus the delegate and
 * EventArgs type that carry an IncidentDiagram to handlers.
 */
using Tordaza.BowTieXP.Data.Incidents;
using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using System.Web.UI;

namespace ActionEnumeration
{
    public sealed partial class IncidentDiagramEvents
    {
        #region Helper-Classes

        /// <summary>
        /// Both fields are public and writable, so either entity can be replaced after
        /// construction.
        /// </summary>
        private sealed class EntityPair
        {
            public Entity First;
            public Entity Second;
            public EntityPair(Entity first, Entity second)
            {
                this.First = first;
                this.Second = second;
            }
        }

        #endregion

        #region Delegates, Events
        public delegate void IncidentDiagramEventHandler(object sender, IncidentDiagramEventArgs e);

        public sealed class IncidentDiagramEventArgs : EventArgs
        {
            /// <summary>
            /// Stays null when the parameterless constructor is used, so handlers can receive no
            /// diagram.
            /// </summary>
            public IncidentDiagram Diagram = null;

            public IncidentDiagramEventArgs() { }

            public IncidentDiagramEventArgs(IncidentDiagram diagram)
            {
                this.Diagram = diagram;
            }
        }
        #endregion
    }
}
