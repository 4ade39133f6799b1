using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Tree node above the operations and the operational risk factors.
    /// </summary>
    [TypeDescription("Operations and Risks", "Operations and Risks", "Ops. & rsks.")]
    public class OperationsAndRisksContainer : ContainerEntity
    {
        public OperationsAndRisksContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
        }

        public override string Text
        {
            // Unlike the other containers, this shows its own type description, not the plural of
            // an item type.
            get { return GetTypeDescription(); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallBlue; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // As with the other containers, no list view row exists. Both methods always throw.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        /// <summary>
        /// A tree node only: it writes and reads nothing.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
        }
    }
}
