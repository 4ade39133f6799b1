/*
 * Derived entity checks inherit everything from the base except the license, which is fixed at
 * BowTieXP instead of AnyLicense.
 */
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public abstract class BowTieXPQualityCheck<TChecksEntity> : EntityQualityCheck<TChecksEntity>
        where TChecksEntity : Entity
    {
        public override BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.BowTieXP;
    }

}
