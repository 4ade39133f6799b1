/*
 * Holds the case file's list of incident categories and saves or loads them as an "Entries" list
 * inside an "IncidentCategories" element, after the base container data. Its read-only state
 * follows the case file's lookup table container.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    [TypeDescription("Incident Categories", "Incident Category Containers", "Cat. cont.")]
    public class IncidentCategoryContainer : ContainerEntity
    {
        private EntityList<IncidentCategory> _IncidentCategories;

        public IncidentCategoryContainer(BowTieCaseFile b)
            : base(b) 
        {
            // The list is created once here and the property has no setter, so Deserialize fills
            // this same instance.
            _IncidentCategories = new EntityList<IncidentCategory>(this, false);
        }

        [CollectionType(typeof(IncidentCategory))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<IncidentCategory> IncidentCategories
        {
            get
            {
                return _IncidentCategories;
            }
        }

        #region Save and loading routines
        internal override void Serialize(IEntityWriter writer)
        {
            // Begin the element
            writer.BeginElement("IncidentCategories");
            base.Serialize(writer);

            // Save the list of children
            writer.WriteEntityList(IncidentCategories, "Entries");

            // End the element
            writer.EndElement();
        }

        internal override void Deserialize(IEntityReader reader)
        {
            // Begin the element
            reader.BeginElement("IncidentCategories");

            base.Deserialize(reader);

            // Load the items
            reader.ReadEntityList((IBowTieList)IncidentCategories, "Entries");

            // End the element
            reader.EndElement();
        }


        #endregion

        public override bool IsReadOnly
        {
            get
            {
                // Without an owning case file the container reports itself writable; otherwise it
                // mirrors LookupTableContainer.
                if (OwningBowTieCaseFile == null) return false;
                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }
}
