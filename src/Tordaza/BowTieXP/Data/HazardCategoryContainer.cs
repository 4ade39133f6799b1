/*
 * Holds the hazard categories of a case file. It saves them as a HazardCategories element: the
 * base container data followed by an Entries list, which Deserialize reads back in that order. For
 * files older than Version_2012_07_20_ExtraFieldsAndTextFormatting, the entries just read are
 * passed to the owning case file's RebindEntityList. The read-only state is taken from the case
 * file's lookup table container.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Tordaza.BowTieXP.Diagram;

using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Hazard category container
    /// </summary>
    [TypeDescription("Hazard Category Container", "Hazard Category Containers", "Haz. Cat. cont")]
    public class HazardCategoryContainer : ContainerEntity
    {
        private EntityList<HazardCategory> hazardCategory;

        public HazardCategoryContainer(BowTieCaseFile b) : base(b)
        {
            // Created once. HazardCategories only returns this instance, so entries are changed in
            // place.
            hazardCategory = new EntityList<HazardCategory>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(HazardCategory))]
        public EntityList<HazardCategory> HazardCategories
        {
            get { return hazardCategory; }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("HazardCategories");

            base.Serialize(writer);
            // Saved as HazardCategories with an Entries list. Deserialize expects exactly these
            // element names.
            writer.WriteEntityList(HazardCategories, "Entries");

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("HazardCategories");

            base.Deserialize(reader);
            // Reads after the base data, which matches the write order. Older files then go
            // through RebindEntityList, and newer ones skip it.
            reader.ReadEntityList(HazardCategories, "Entries");
            if (reader.fileVersion < FileVersion.Version_2012_07_20_ExtraFieldsAndTextFormatting)
                OwningBowTieCaseFile.RebindEntityList(HazardCategories, reader);

            reader.EndElement();
        }

        public override bool IsReadOnly
        {
            get
            {
                // With no owning case file the container is writable. Otherwise the lookup table
                // container decides.
                if (OwningBowTieCaseFile == null)
                    return false;
                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }

}
