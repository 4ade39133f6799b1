/*
 * Groups a case file's barrier categories in one owned list and writes and reads them as a single
 * XML element. The container is read-only whenever the case file's lookup table container is.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{


    [TypeDescription("Barrier Category Container", "Barrier Category Containers", "Br. Cat. cont.")]
    public class ControlCategoryContainer : ContainerEntity
    {

        public ControlCategoryContainer(BowTieCaseFile b) : base(b)
        {
            // The list is created with this container as its owner.
            mControlCategories = new EntityList<ControlCategory>(this, false);
        }


        #region ChildEntityLists
        EntityList<ControlCategory> mControlCategories = null;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ControlCategory))]
        public EntityList<ControlCategory> ControlCategories
        {
            get { return mControlCategories; }
        }
        #endregion

        /// <summary>
        /// Writes the base entity's content before the list. Deserialize reads in the same order,
        /// so the two methods must change together.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("ControlCategories");
            base.Serialize(writer);
            writer.WriteEntityList(this.ControlCategories, "Entries");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ControlCategories");
            base.Deserialize(reader);
            reader.ReadEntityList(this.ControlCategories, "Entries");
            reader.EndElement();
        }


        public override bool IsReadOnly
        {
            get
            {
                // A container not yet attached to a case file stays editable.
                if (this.OwningBowTieCaseFile == null) return false;
                else return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }


}
