using Northwoods.Go;
using Tordaza.BowTieXP.Data;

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
            graphable.PositionY = Location.Y;
        }
    }
}
