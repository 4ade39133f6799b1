using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// BFA causation box next to a barrier on the bow tie, as wide as a barrier.
    /// </summary>
    internal sealed class CauseTreeNode : DiagramItem
    {
        public CauseTreeNode(GraphableEntity entity, IBowTieList list, ActionCollector collector)
            : base(entity, list, collector)
        {
        }

        internal override float EventWidth
        {
            get
            {
                if (Entity == null) return DiagramDisplayOptions.BarrierWidthDefault;
                return Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth;
            }
        }
    }
}
