/*
 * A hazard shape whose circle sits at the right edge, with its connector on the left pointing into
 * it, because ConnectsToRight returns false.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class HazardEndShape : HazardShape
    {
        public HazardEndShape(GraphableEntity entity, IBowTieList list, ICollapsibleDiagramView view) : base(entity, list, view)
        {
        }
        protected override bool ConnectsToRight
        {
            get
            {
                return false;
            }
        }
    }
}
