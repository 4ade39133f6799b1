/*
 * Holds one case file's list of barrier-type lookup entries and writes and reads them as a
 * ControlTypes element, with the entries under Entries. The list is created once in the
 * constructor and exposed only through a getter, so callers change its contents rather than
 * replace it. Read-only status comes from the case file's lookup table container; with no owning
 * case file, the container reports itself writable.
 */
using System;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Barrier Type Container", "Barrier Type Containers", "Br. Tpe. cont.")]
    public class ControlTypeContainer : ContainerEntity
    {
        private EntityList<ControlType> controlTypes;

        public ControlTypeContainer(BowTieCaseFile b)
            : base(b)
        {
            controlTypes = new EntityList<ControlType>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ControlType))]
        public EntityList<ControlType> ControlTypes => controlTypes;

        internal override void Serialize(BowTieXmlWriter f)
        {
            f.BeginElement("ControlTypes");
            base.Serialize(f);
            f.WriteEntityList(ControlTypes, "Entries");
            f.EndElement();
        }

        internal override void Deserialize(XmlCaseReader f)
        {
            f.BeginElement("ControlTypes");

            base.Deserialize(f);

            f.ReadEntityList(ControlTypes, "Entries");
            // For files older than Version_1_0, the entries just loaded are handed to the case
            // file's RebindEntityList.
            if (f.fileVersion < FileVersion.Version_1_0)
                    base.OwningBowTieCaseFile.RebindEntityList(this.ControlTypes, f);

            f.EndElement();
        }

        public override bool IsReadOnly => OwningBowTieCaseFile?.LookupTableContainer.IsReadOnly ?? false;
    } // end ControlTypeContainer
}
