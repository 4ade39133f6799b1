/*
 * Holds the case file's list of consequence types and writes or reads it as a ConsequenceTypes XML
 * element, with the base-class data placed before an Entries list. Its read-only state follows the
 * case file's lookup table container.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Consequence Type Container", "Consequence Type Container", "Cns. Tpe. cont.")]
    public class ConsequenceTypeContainer : ContainerEntity
    {
        EntityList<ConsequenceType> consequenceTypes;

        public ConsequenceTypeContainer(BowTieCaseFile b) : base(b)
        {
            consequenceTypes = new EntityList<ConsequenceType>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ConsequenceType))]
        public EntityList<ConsequenceType> ConsequenceTypes
        {
            get { return consequenceTypes; }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // The reader side mirrors this order exactly: open the element, read the base data,
            // then read Entries. Changing one side alone breaks loading of saved files.
            writer.BeginElement("ConsequenceTypes");
            base.Serialize(writer);
            writer.WriteEntityList(this.ConsequenceTypes, "Entries");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ConsequenceTypes");
            base.Deserialize(reader);
            reader.ReadEntityList(this.ConsequenceTypes, "Entries");
            reader.EndElement();
        }

        public override bool IsReadOnly
        {
            get
            {
                // A container with no owning case file is always writable; otherwise it takes the
                // lookup table container's read-only flag.
                if (base.OwningBowTieCaseFile == null) return false;
                else return base.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }
}
