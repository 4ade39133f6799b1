using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Tree node holding the SoobMatrix items. Its text is that type's plural description, so a
    /// user rename of SoobMatrix renames this node.
    /// </summary>
    [TypeDescription("SIMOPS Matrix Container", "SIMOPS Matrix Containers", "Mtx. cont.")]
    public class SoobMatrixContainer : ContainerEntity
    {
        private EntityList<SoobMatrix> soobMatrices;

        public SoobMatrixContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            soobMatrices = new EntityList<SoobMatrix>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(SoobMatrix))]
        public EntityList<SoobMatrix> SoobMatrices
        {
            get { return soobMatrices; }
        }

        public override string Text
        {
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(SoobMatrix)); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.SquareBlue; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Containers have no list view row. Both list view methods always throw.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Element names and their order must match Deserialize: base fields, then the list.
            writer.BeginElement("SoobMatrixContainer");
            base.Serialize(writer);
            writer.WriteEntityList(SoobMatrices, "SoobMatrices");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("SoobMatrixContainer");
            base.Deserialize(reader);
            // Must match the order Serialize writes: base fields, then the list.
            reader.ReadEntityList(SoobMatrices, "SoobMatrices");
            reader.EndElement();
        }
    }
}
