using System.Linq;

namespace Tordaza.BowTieXP.Data.UI
{
    public partial class EntitySelectionContext
    {
        /// <summary>
        /// True when something is selected and every selected entity is a hazard in a bow-tie
        /// group, so a local implementation hazard can be made of each.
        /// </summary>
        public bool CanCreateAsLocalHazards()
        {
            return !IsEmptySelection && Entities.All(e => e is Hazard && ((Hazard)e).Parent is BowTieGroup);
        }
    }
}
