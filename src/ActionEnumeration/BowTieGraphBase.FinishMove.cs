using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal abstract partial class BowTieGraphBase
    {
        /// <summary>
        /// Ends a drag: the dragged entity takes the place in its list of the shown entity whose
        /// shape lies nearest to where it was dropped (its own place when that is nearest), in one
        /// undoable reorder as Edit > Change order makes, and the bow tie is laid out again.
        /// </summary>
        public void FinishMove()
        {
            DiagramItem item = movedItem;
            movedItem = null;
            if (item == null) return;
            IBowTieList list = item.BowTieList;
            Entity target = item.Entity;
            float nearest = DistanceSquared(movedFrom, item.Center);
            foreach (Entity sibling in list)
            {
                DiagramItem shape = ((ActionCollector)this).HitTest(sibling, list);
                if (shape == null || shape == item || !shape.IsInDocument) continue;
                float distance = DistanceSquared(shape.Center, item.Center);
                if (distance < nearest)
                {
                    nearest = distance;
                    target = sibling;
                }
            }
            List<Entity> order = new List<Entity>();
            foreach (Entity entity in list)
                if (entity != item.Entity) order.Add(entity);
            order.Insert(list.IndexOf(target), item.Entity);
            if (Entity.CanReorder(list)) Entity.Reorder(list, order);
            RefreshLayout();
        }

        private static float DistanceSquared(PointF a, PointF b)
        {
            return (a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y);
        }
    }
}
