/*
 * Holds one case file's list of escalation-factor categories and writes and reads them as an
 * EscalationFactorCategories element, with the entries under Entries. The list is created once in
 * the constructor and exposed only through a getter, so callers change its contents rather than
 * replace it. Read-only status is taken from the case file's lookup table container and is false
 * when no owning case file is set. Files older than Version_1_0 get an extra rebind step after
 * loading.
 */
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;
namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Escalation Factor Category Container", "Escalation Factor Category Containers", "Esc. Fac. Cat. cont.")]
    public class EscalationFactorCategoryContainer : ContainerEntity
    {
        private EntityList<EscalationFactorCategory> escalationFactorCategories;

        public EscalationFactorCategoryContainer(BowTieCaseFile b) : base(b)
        {
            escalationFactorCategories = new EntityList<EscalationFactorCategory>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(EscalationFactorCategory))]
        public EntityList<EscalationFactorCategory> EscalationFactorCategories => escalationFactorCategories;

        internal override void Serialize(BowTieXmlWriter f)
        {
            f.BeginElement("EscalationFactorCategories");

            base.Serialize(f);
            f.WriteEntityList(this.EscalationFactorCategories, "Entries");
            f.EndElement();
        }

        internal override void Deserialize(XmlCaseReader f)
        {
            f.BeginElement("EscalationFactorCategories");

            base.Deserialize(f);
            f.ReadEntityList(this.EscalationFactorCategories, "Entries");

            // The rebind runs only after ReadEntityList has filled the list, so it works on the
            // entries just read.
            if (f.fileVersion < FileVersion.Version_1_0)
                this.OwningBowTieCaseFile.RebindEntityList(this.EscalationFactorCategories, f);

            f.EndElement();
        }

        public override bool IsReadOnly => OwningBowTieCaseFile?.LookupTableContainer.IsReadOnly ?? false;
    }
}
