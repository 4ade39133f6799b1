/*
 * Quality check listing each BowTieSystem under the case file's system group container that has
 * online criteria set. It is limited to the Advanced license, and the tree view filter requires
 * that container at top level.
 */
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class SystemsWithOnlineCriteriaCheck : EntityQualityCheck<BowTieSystem>, IHasTreeViewFilterTopLevelCriteria
    {
        public override BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.Advanced;

        public override string GetCheckDescription(BowTieCaseFile file)
            => file.ToTerm(string.Format(CheckMessages.Checks_BowTieSystemMWithOnlineCriteriaSet));

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
            => new TreeViewFilterTopLevelCrit
            {
                Required = new[] { typeof(BowTieSystemGroupContainer) }
            };

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();

            // This is the same NoCriteriaSet test as SystemsWithoutOnlineCriteriaCheck, negated,
            // so each system lands in exactly one of the two results.
            foreach (var sys in file.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>().Where(c => !IHasOnlineCriteriaExtensions.NoCriteriaSet(c)))
            {
                ret.Add(sys);
            }

            return ret;
        }

    }
}
