using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Tree node holding the operations. Its text is the plural type description of Operation, so
    /// renaming that type renames this node.
    /// </summary>
    [TypeDescription("Operation Container", "Operation Containers", "Op. cont.")]
    public class OperationContainer : ContainerEntity
    {
        private EntityList<Operation> operations;

        public OperationContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            operations = new EntityList<Operation>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Operation))]
        public EntityList<Operation> Operations
        {
            get { return operations; }
        }

        public override string Text
        {
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(Operation)); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallBlue; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // A container has no list view row. Both list view methods always throw.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Element names and their order must match Deserialize: base fields, then the list.
            writer.BeginElement("OperationContainer");
            base.Serialize(writer);
            writer.WriteEntityList(Operations, "Operations");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("OperationContainer");
            base.Deserialize(reader);
            // Reads in the same order Serialize writes: base fields, then the list.
            reader.ReadEntityList(Operations, "Operations");
            reader.EndElement();
        }
    }
}
