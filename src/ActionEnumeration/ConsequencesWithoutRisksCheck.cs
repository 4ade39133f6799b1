/*
 * Lists the consequences of every hazard, across all bow-tie groups, that report no risk
 * assessment at all. It does this by walking groups, then hazards, then consequences.
 */
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class ConsequencesWithoutRisksCheck : BowTieXPQualityCheck<Consequence>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // Unlike the initial and residual variants, the second format argument is only the
            // risk-assessments text, with no resource string placed in front of it.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(381938), CheckMessages.Checks_RiskAssessments));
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
                    foreach (var grandGrandChild in grandChild.Consequences)
                    {
                        // The empty branch means a consequence is added only when
                        // HasAnyRisksAssessed is false.
                        if (grandGrandChild.HasAnyRisksAssessed) { }
                        else ret.Add(grandGrandChild);
                    }
                }
            }

            return ret;
        }

    }
}
