using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The part of Entity that goes through its case file: type and property descriptions,
    /// licensing, and the case file's notifications of list, back-link and property changes.
    /// </summary>
    public abstract partial class Entity
    {
        partial void CaseFileListChanged(IBowTieList list, Entity item, int index, ListChange change)
        {
            BowTieCaseFile file = owningBowTieCaseFile;
            if (file == null)
                return;
            switch (change)
            {
                case ListChange.Added:
                    file.OnEntityAdded(list, item);
                    break;
                case ListChange.Inserted:
                    file.OnEntityInserted(list, item, index);
                    break;
                case ListChange.Removing:
                    file.OnEntityDeleted(list, item);
                    break;
                case ListChange.Removed:
                    file.OnEntityDeleted2(list, item);
                    break;
            }
        }

        partial void CaseFileBacklinksChanged(bool added, Entity linkOwner)
        {
            if (owningBowTieCaseFile != null)
                owningBowTieCaseFile.OnBacklinksChanged(added, linkOwner, this);
        }

        partial void CaseFilePropertyBacklinksChanged(PropertyBacklinksChangedEventArgs e)
        {
            if (owningBowTieCaseFile != null)
                owningBowTieCaseFile.OnPropertyBacklinksChanged(this, e);
        }

        partial void CaseFileEntityPropertiesChanged()
        {
            if (owningBowTieCaseFile != null)
                owningBowTieCaseFile.OnEntityPropertiesChanged(this, EventArgs.Empty);
        }

        partial void CaseFileCollectionReordered(CollectionReorderedEventArgs e)
        {
            if (owningBowTieCaseFile != null)
                owningBowTieCaseFile.OnCollectionReordered(this, e);
        }

        public string GetTypeDescription()
        {
            return OwningBowTieCaseFile.GetTypeDescription(this);
        }

        public string GetPluralTypeDescription()
        {
            return OwningBowTieCaseFile.GetPluralTypeDescription(this);
        }

        public string GetAbbreviatedTypeDescription()
        {
            return OwningBowTieCaseFile.GetAbbreviatedTypeDescription(this);
        }

        public string GetPropertyDescription(string propertyName)
        {
            return OwningBowTieCaseFile.GetPropertyDescription(this, propertyName);
        }

        /// <summary>
        /// The description of a property and the category it is shown under.
        /// </summary>
        public string GetPropertyDescription(string propertyName, out PropertyCategory category)
        {
            PropertyDescription description = OwningBowTieCaseFile.GetPropertyDescriptionObject(this, propertyName);
            category = description == null ? PropertyCategory.None : description.Category;
            return description == null ? propertyName : description.ActiveDescription;
        }

        /// <summary>
        /// True when the case file's licence covers this entity's type.
        /// </summary>
        public bool IsLicensedType
        {
            get { return OwningBowTieCaseFile == null || OwningBowTieCaseFile.IsLicensedType(GetType()); }
        }

        /// <summary>
        /// Registers in the target case file every user-data key this entity (and, with
        /// recursive, every entity it owns) holds a value for.
        /// </summary>
        public void EnsureUserDataKeynamesAreRegistered(BowTieCaseFile target, bool recursive)
        {
            foreach (string key in UserData.UsedKeys)
                if (!target.UserDataKeyExists(GetType(), key))
                    target.AddUserDataKey(new BowTieCaseFile.UserDataDefinition(GetType(), key), -1);
            if (recursive)
                foreach (Entity child in GetAllContainedOfType<Entity>())
                    child.EnsureUserDataKeynamesAreRegistered(target, false);
        }

        /// <summary>
        /// The entities registered under the same key as the entity (itself included); just the
        /// entity when its type has no register key.
        /// </summary>
        public static Entity[] GetGroupMembers(Entity entity)
        {
            if (entity.OwningBowTieCaseFile == null || !entity.IsPartOfCaseFileTree || !entity.OwningBowTieCaseFile.ChildIndex.IsIndexed(entity))
                return new Entity[] { entity };
            return entity.OwningBowTieCaseFile.ChildIndex.GetSameKeyEntities(entity);
        }

        /// <summary>
        /// True when the entity's case file licence covers its type.
        /// </summary>
        public static bool CheckEntityLicensed(Entity entity)
        {
            return entity != null && entity.IsLicensedType;
        }

        /// <summary>
        /// True for the placeholder the case file holds for a lookup value that was missing.
        /// </summary>
        public bool IsMissingLookup
        {
            get
            {
                Entity placeholder;
                return OwningBowTieCaseFile != null && OwningBowTieCaseFile.MissingLookups.TryGetValue(GetType(), out placeholder) && placeholder == this;
            }
        }
    }
}
