/*
 * Reports controls that are not linked to a global control but sit inside hazards that are linked
 * to a global hazard. Both filters are lazy LINQ queries over the whole group container, and they
 * are evaluated only when AddRange enumerates them.
 */
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration
{
    public sealed class GlobalHazardControlsCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, CheckMessages.ChecksBowTie_LocalBowTieControlM, StringTable.GetResourceString(382510)));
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

            // A hazard counts as global when its GlobalHazard reference is not the null value.
            var allGlobalHazards = file.BowTieGroupContainer.GetAllContainedOfType<Hazard>().Where(_ => !_.GlobalHazard.IsNullValue);
            // SelectMany flattens every hazard's contained controls into one sequence. A control
            // is kept when its GlobalBowTieControl is the null value.
            var localControls = allGlobalHazards.SelectMany(_ => _.GetAllContainedOfType<BowTieControl>().Where(c => c.GlobalBowTieControl.IsNullValue));

            ret.AddRange(localControls);
            return ret;
        }
    }
}
