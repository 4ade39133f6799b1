/*
 * Reports controls without a local control inside hazards that have a local hazard. Two lazy LINQ
 * queries do the selection: one picks the hazards and one picks their contained controls. The
 * queries run only when AddRange enumerates them.
 */
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration
{
    public sealed class LocalHazardControlsCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(382510), CheckMessages.ChecksBowTie_Implementations));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new System.Type[] { typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer) };
                return crit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var ret = new EntityList<Entity>();

            // GetAllContainedOfType gathers hazards anywhere under the group container, not only
            // those listed directly in each group, and then keeps those whose HasLocalHazard is
            // true.
            var allLocalHazards = file.BowTieGroupContainer.GetAllContainedOfType<Hazard>().Where(_ => _.HasLocalHazard);
            // SelectMany merges the controls of every selected hazard into one sequence. A control
            // is kept when HasLocalBowTieControl is false.
            var localControls = allLocalHazards.SelectMany(_ => _.GetAllContainedOfType<BowTieControl>().Where(c => !c.HasLocalBowTieControl));

            ret.AddRange(localControls);
            return ret;
        }
    }
}
