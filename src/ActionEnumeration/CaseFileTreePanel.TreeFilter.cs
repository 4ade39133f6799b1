using System;
using System.Linq;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
    public sealed partial class CaseFileTreePanel {
        /// <summary>
        /// The tag of a tree item: the entity, the collection it is shown in (null for the case
        /// file's own headings) and whether it stands there as a link.
        /// </summary>
        public class TreeNodeTag {
            private readonly IBowTieList context;
            private readonly Entity entity;
            private readonly bool isCategory;

            public TreeNodeTag(IBowTieList context, Entity entity, bool isCategory) {
                this.context = context;
                this.entity = entity;
                this.isCategory = isCategory;
            }

            public IBowTieList Context { get { return context; } }
            public Entity Entity { get { return entity; } }
            public bool IsCategory { get { return isCategory; } }
        }

        /// <summary>
        /// True for a collection held by one of the case file's containers: its items are the
        /// tree's top-level landmarks.
        /// </summary>
        public static bool IsTopLevelLandmarkCollection(EntityChildCollectionInfo info) {
            return typeof(ContainerEntity).IsAssignableFrom(info.OwnerType);
        }

        /// <summary>
        /// True when the current case file's tree filter hides the child collections of the owner
        /// type that hold items of the item type.
        /// </summary>
        private static bool IsHiddenByType(Type ownerType, Type itemType) {
            TreeViewFilter filter = CurrentTreeViewFilter;
            if (filter == null) return false;
            return Entity.GetChildCollectionInfosForType(ownerType)
                .Any(info => info.CollectionItemType == itemType && IsHidden(filter, info));
        }

        /// <summary>True when the current case file's tree filter hides the child collection.</summary>
        internal static bool IsHiddenFromUser(EntityChildCollectionInfo info) {
            TreeViewFilter filter = CurrentTreeViewFilter;
            return filter != null && IsHidden(filter, info);
        }

        /// <summary>True when the current case file's tree filter hides the list.</summary>
        private static bool IsHiddenFromUser(IBowTieList list) {
            TreeViewFilter filter = CurrentTreeViewFilter;
            if (filter == null || list == null || list.Owner == null) return false;
            return Entity.GetChildCollectionInfosForType(list.Owner.GetType())
                .Any(info => info.PropertyInfo.GetValue(list.Owner, null) == list && IsHidden(filter, info));
        }

        private static TreeViewFilter CurrentTreeViewFilter {
            get { return Config.Inst.CurrentFile == null ? null : Config.Inst.CurrentFile.TreeViewFilter; }
        }

        private static bool IsHidden(TreeViewFilter filter, EntityChildCollectionInfo info) {
            return filter.Items.Any(item => item.EntityType == info.OwnerType && item.PropertyName == info.PropertyInfo.Name);
        }
    }
}
