using System.Drawing;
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
            WritePosition(graphable, Location);
        }

        /// <summary>Writes a place into the entity: only the x for a barrier, whose y is its edge's.</summary>
        internal static void WritePosition(GraphableEntity graphable, PointF location)
        {
            graphable.PositionX = location.X;
            if (!(graphable is IncidentControl)) graphable.PositionY = location.Y;
        }
    }
}
