/*
 * Generic base for quality checks over one entity type. It reports that type through EntityType
 * and defaults to any license and to not being a validation check, leaving the description and
 * entity gathering to subclasses.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public abstract class EntityQualityCheck<TChecksEntity> : IQualityCheck
        where TChecksEntity : Entity
    {
        public Type EntityType => typeof(TChecksEntity);

        public abstract string GetCheckDescription(BowTieCaseFile file);

        public virtual BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.AnyLicense;

        public abstract EntityList<Entity> GetEntities(BowTieCaseFile file);

        public virtual bool IsValidationQualityCheck => false;
    }
}
