using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Bow Tie Group Container", "Bow Tie Group Containers", "Grp. cont.")]
    public class BowTieGroupContainer : ContainerEntity
    {
        private EntityList<BowTieGroup> bowTieGroups;

        public BowTieGroupContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            bowTieGroups = new EntityList<BowTieGroup>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BowTieGroup))]
        public EntityList<BowTieGroup> BowTieGroups
        {
            get { return bowTieGroups; }
        }

        public override string Text
        {
            // Shows the plural type name of BowTieGroup rather than a name of its own. It needs an
            // owning case file.
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(BowTieGroup)); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.TriangleDownBlue; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Containers have no list-view columns or rows, so callers must not ask for them.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        /// <summary>
        /// The hazards of every group, in group order.
        /// </summary>
        public List<Hazard> AllRecursiveHazards
        {
            get
            {
                // Built anew on each call. Adding to or removing from the result leaves the groups
                // unchanged.
                List<Hazard> all = new List<Hazard>();
                foreach (BowTieGroup group in BowTieGroups)
                    all.AddRange(group.Hazards);
                return all;
            }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Element names and their order must match Deserialize: base fields, then the list.
            writer.BeginElement("BowTieGroupContainer");
            base.Serialize(writer);
            writer.WriteEntityList(BowTieGroups, "BowTieGroups");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("BowTieGroupContainer");
            base.Deserialize(reader);
            reader.ReadEntityList(BowTieGroups, "BowTieGroups");
            reader.EndElement();
        }
    }
}
