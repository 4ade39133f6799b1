/*
 * Quality check listing each BowTieSystem under the case file's system group container that has
 * online criteria set but is not fully online. It needs the Advanced license. It asks the tree
 * view filter to require that container at top level.
 */
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class OfflineOrAmberSystemsCheck : EntityQualityCheck<BowTieSystem>, IHasTreeViewFilterTopLevelCriteria
    {
        public override BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.Advanced;

        public override string GetCheckDescription(BowTieCaseFile file)
            => file.ToTerm(string.Format(CheckMessages.Checks_BowTieSystemMWithOfflineOrAmberStatus));

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
            => new TreeViewFilterTopLevelCrit
            {
                Required = new[] { typeof(BowTieSystemGroupContainer) }
            };

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();;

            // A system is kept only if it has criteria set and is also unavailable, amber, or has
            // Offline or Unknown status. A system with no criteria is skipped even when it is
            // offline.
            foreach (var sys in file.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>().Where(c => !IHasOnlineCriteriaExtensions.NoCriteriaSet(c) && (!c.IsAvailable || c.IsAmber || c.Status == OnlineStatus.Offline || c.Status== OnlineStatus.Unknown)))
            {
                ret.Add(sys);
            }

            return ret;
        }


    }
}
