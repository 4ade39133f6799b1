/*
 * Lists hazards, across all bow-tie groups, that report no risk assessment of any kind. Each
 * group's Hazards collection is scanned once, and the matching hazards are added in encounter
 * order.
 */
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class HazardsWithoutRisksCheck : BowTieXPQualityCheck<Hazard>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // The second format argument is only the risk-assessments text, with no initial or
            // residual qualifier placed before it.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(259198), CheckMessages.Checks_RiskAssessments));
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

            foreach (var child in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var grandChild in child.Hazards)
                {
                    // The empty branch means a hazard is added only when HasAnyRisksAssessed is
                    // false.
                    if (grandChild.HasAnyRisksAssessed) { }
                    else ret.Add(grandChild);
                }
            }

            return ret;
        }

    }
}
