using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Tree node above the lookup tables. Its read-only state is the one every lookup table container follows.
    /// </summary>
    [TypeDescription("Lookup Tables", "Lookup Tables", "Lkup. tbls.")]
    public class LookupTableContainer : ContainerEntity, ICanSetReadOnly
    {
        public LookupTableContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
        }

        public override string Text
        {
            get { return GetTypeDescription(); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallGreen; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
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

        /// <summary>
        /// Read-only when set so; a null value returns to the default (editable).
        /// </summary>
        public void SetReadOnly(bool? value)
        {
            readOnlyOverride = value;
        }
    }
}
