using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A very simple check
    /// </summary>
    public sealed class LopaBarrierPfdCheck : IQualityCheck
    {
        public Type EntityType => typeof(BowTieControl);

        public string GetCheckDescription(BowTieCaseFile file)
            => CheckMessages.QualityChecks_LopaAllBarriersWithoutValidPFD;

        public BowTieCaseFile.LicenseEnum License =>
            // this is what you need to have a valid license for, in this case, the LOPA profile
            BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa;

        /// <summary>
        /// Walks every group, hazard, threat and consequence barrier; a file with no groups returns
        /// an empty list.
        /// </summary>
        public EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            // this is the main method of a Quality Check - find the entities you want to flag

            EntityList<Entity> ret = new EntityList<Entity>();

            foreach (var group in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var haz in group.Hazards)
                {
                    foreach (var threat in haz.Threats)
                    {
                        // Excluded threats are skipped, so their barriers are never flagged;
                        // consequence barriers have no such exclusion and are always checked.
                        if (threat.LP_ExcludeFromLopaCalc)
                            continue;

                        foreach (var control in threat.BowTieControls)
                            AddIfNoLopaPfd(ret, control);
                    }

                    foreach (var cons in haz.Consequences)
                    {
                        foreach (var control in cons.BowTieControls)
                            AddIfNoLopaPfd(ret, control);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Flags a barrier only when its calculated effective PFD is exactly zero; any nonzero
        /// value passes, however wide its range.
        /// </summary>
        private static void AddIfNoLopaPfd(EntityList<Entity> ret, BowTieControl control)
        {
            // this refers to the PFD *calc* which may not be what the user expects
            // example, between 20% and 25% some state equal 1 but no overlap in the ranges
            // then the PFD will be zero although the PFD extents are 0... 0.25

            if (control.LP_EffCurPFD == 0)
                ret.Add(control);
        }

        public bool IsValidationQualityCheck => false;
    }
}
