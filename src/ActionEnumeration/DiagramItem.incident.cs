using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal partial class DiagramItem
    {
        /// <summary>
        /// Writes where the shape now stands back into its entity, so a reload of the diagram
        /// shows it there.
        /// </summary>
        internal void UpdateNodeEntityPositions(GoDocument document)
        {
            GraphableEntity graphable = Entity as GraphableEntity;
            if (graphable == null || graphable.IsReadOnly || Document != document) return;
            graphable.PositionX = Location.X;
            // A barrier's y is its edge's.
            if (!(graphable is IncidentControl)) graphable.PositionY = Location.Y;
        }
    }
}
