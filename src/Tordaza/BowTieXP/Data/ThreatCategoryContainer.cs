/*
 * Holds one case file's list of threat categories and writes and reads them as a ThreatCategories
 * element, with the entries under Entries. The list is set in the constructor, replacing the null
 * initializer, and is exposed only through a getter. Read-only status is borrowed from the case
 * file's lookup table container and is false when there is no owning case file.
 */
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Threat Category Container", "Threat Category Containers", "Tht. Cat. tbl.")]
    public class ThreatCategoryContainer : ContainerEntity
    {
        private EntityList<ThreatCategory> threatCategories = null;

        public ThreatCategoryContainer(BowTieCaseFile b)
            : base(b)
        {
            this.threatCategories = new EntityList<ThreatCategory>(this, false);
        }

        [CollectionType(typeof(ThreatCategory))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<ThreatCategory> ThreatCategories => this.threatCategories;

        internal override void Serialize(BowTieXmlWriter f)
        {
            f.BeginElement("ThreatCategories");

            base.Serialize(f);

            f.WriteEntityList(this.ThreatCategories, "Entries");

            f.EndElement();
        }

        internal override void Deserialize(XmlCaseReader f)
        {
            f.BeginElement("ThreatCategories");

            base.Deserialize(f);

            f.ReadEntityList(ThreatCategories, "Entries");
            // Files older than Version_1_0 have their freshly read entries passed to the case
            // file's RebindEntityList.
            if (f.fileVersion < FileVersion.Version_1_0)
                OwningBowTieCaseFile.RebindEntityList(this.ThreatCategories, f);

            f.EndElement();
        }

        public override bool IsReadOnly => OwningBowTieCaseFile?.LookupTableContainer.IsReadOnly ?? false;
    } // end ThreatCategoryContainer
}
