using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
    /// <summary>
    /// The case file tree panel: the case file's entities as a tree, with a choice of tree filter
    /// profile. It follows the case file's inserts and deletes and drives the main selection.
    /// </summary>
    public sealed partial class CaseFileTreePanel {
        #region Tags

        /// <summary>The tag of a collection shown in the tree: the item its entities sit under.</summary>
        private sealed class EntityTreeTag {
            public readonly ClvItem ParentItem;
            public EntityTreeTag(ClvItem item) { ParentItem = item; }
        }

        /// <summary>The tag of an entity shown in the tree: its own item and the items of its links.</summary>
        private sealed class LinkTreeTag {
            public readonly List<ClvItem> LinkItems = new List<ClvItem>();
            public ClvItem DefinitionItem;
        }

        /// <summary>The tag of a tree item: the entity and the collection it is shown in.</summary>
        private sealed class LinkItemTag {
            public readonly Entity Entity;
            public readonly IBowTieList Collection;
            public LinkItemTag(Entity entity, IBowTieList collection) {
                Entity = entity;
                Collection = collection;
            }
        }

        /// <summary>An entry of the profile combo; without a profile it is the no-filter entry.</summary>
        private sealed class ProfileComboItem {
            public readonly TreeViewFilterProfile Profile;
            public ProfileComboItem() { }
            public ProfileComboItem(TreeViewFilterProfile profile) { Profile = profile; }
            public override string ToString() {
                return Profile == null ? "(No filter)" : Profile.Name;
            }
        }

        #endregion

        private static CaseFileTreePanel instance;
        private BowTieCaseFile caseFile;
        private bool isOpen = true;
        private bool regainedFocus;
        private readonly ClvListView treeListView;
        private readonly ToolStripComboBox profileCombo;
        private bool showAllProfiles = true;
        private TreeViewFilterProfile selectedProfile;
        private bool refreshingProfileCombo;
        /// <summary>Set while a command transaction runs; the tree is rebuilt once at its end.</summary>
        private bool inTransaction;
        private bool rebuildPending;
        /// <summary>Hazards, incidents and groups about to be deleted, whose items go together.</summary>
        private readonly List<Hazard> hazardsBeingDeleted = new List<Hazard>();
        private readonly List<Incident> incidentsBeingDeleted = new List<Incident>();
        private readonly List<BowTieGroup> groupsBeingDeleted = new List<BowTieGroup>();

        public event EventHandler SelectionChanged;
        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event ClvListViewEventHandler ListChanged;
        public event ItemDragEventHandler ItemDrag;

        private CaseFileTreePanel() {
            treeListView = new ClvListView { Dock = DockStyle.Fill };
            treeListView.Columns.Add("", this.From96Dpi(300));
            treeListView.SelectedItemsChanged += (s, e) => OnSelectionChanged();
            treeListView.MouseDoubleClick += OnTreeDoubleClick;
            treeListView.ItemDrag += (s, e) => ItemDrag?.Invoke(this, e);
            profileCombo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            profileCombo.SelectedIndexChanged += OnProfileComboSelectedIndexChanged;
            ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            toolStrip.Items.Add(profileCombo);
            Controls.Add(treeListView);
            Controls.Add(toolStrip);
            CommandManager.Inst.TransactionBegun += (s, e) => inTransaction = true;
            CommandManager.Inst.TransactionEnded += OnTransactionEnded;
        }

        /// <summary>Created on first access.</summary>
        public static CaseFileTreePanel Instance {
            get {
                if (instance == null) instance = new CaseFileTreePanel();
                return instance;
            }
        }

        /// <summary>The case file shown; setting it rebuilds the profiles and the tree.</summary>
        public BowTieCaseFile CaseFile {
            get { return caseFile; }
            set {
                if (caseFile == value) return;
                if (caseFile != null) {
                    caseFile.EntityInserted -= OnEntityInserted;
                    caseFile.EntityAdded -= OnEntityAdded;
                    caseFile.EntityDeleted -= OnEntityDeleted;
                    caseFile.BeforeEntityDeletion -= OnBeforeEntityDeletion;
                    caseFile.FilterProfilesChanged -= OnProfilesChanged;
                    caseFile.TreeViewFilter.Changed -= OnTreeFilterChanged;
                }
                DetachFilterHandler(selectedProfile);
                selectedProfile = null;
                caseFile = value;
                if (caseFile != null) {
                    caseFile.EntityInserted += OnEntityInserted;
                    caseFile.EntityAdded += OnEntityAdded;
                    caseFile.EntityDeleted += OnEntityDeleted;
                    caseFile.BeforeEntityDeletion += OnBeforeEntityDeletion;
                    caseFile.FilterProfilesChanged += OnProfilesChanged;
                    caseFile.TreeViewFilter.Changed += OnTreeFilterChanged;
                    RefreshProfileCombo();
                }
                RebuildTree();
            }
        }

        /// <summary>
        /// Set by the main window when the panel gets the focus back: the panel raises its
        /// selection again, which the window holds (the selection did not change).
        /// </summary>
        public bool RegainedFocus {
            get { return regainedFocus; }
            set {
                regainedFocus = value;
                if (value) OnSelectionChanged();
            }
        }

        /// <summary>Passed to the tool tip editor opened from the main window.</summary>
        public bool ToolTipsEnabled { get; set; }

        #region IBowTieDockableControl, IEntitySelector, IDragDropControl

        public bool IsOpen {
            get { return isOpen; }
            set { isOpen = value; }
        }

        public void OnSelectionChanged() {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public EntitySelectionContext GetCurrentSelectionContext() {
            EntitySelectionContext context = new EntitySelectionContext();
            foreach (ClvItem item in treeListView.SelectedItems) {
                LinkItemTag tag = item.Tag as LinkItemTag;
                if (tag != null)
                    context.Add(tag.Entity, tag.Collection);
            }
            return context;
        }

        public Control Control { get { return this; } }

        public bool AcceptScrapBookDrop { get { return false; } }

        public DragDropEffects DefaultEffects { get { return DragDropEffects.Move; } }

        /// <summary>The entity of the item under the mouse, where the dragged entities would go.</summary>
        public EntitySelectionContext GetDropTarget(Type[] draggedTypes, DragEventArgs e) {
            EntitySelectionContext context = new EntitySelectionContext();
            ClvSubItem subItem = treeListView.GetItemUnderMouse();
            LinkItemTag tag = subItem == null ? null : subItem.Item.Tag as LinkItemTag;
            if (tag != null) context.Add(tag.Entity, tag.Collection);
            return context;
        }

        public void OnDraggingOver(Type[] types) {
        }

        #endregion

        #region Selecting

        public void SelectEntity(Entity entity) {
            GoToInDocumentFocusInEntityList(entity, false);
        }

        public void GoToInDocumentFocusInEntityList(Entity entity, bool focus = false) {
            GoToInDocumentFocusInEntityList(new List<Entity> { entity }, focus);
        }

        /// <summary>Selects the items where the entities are defined and shows the first of them.</summary>
        public void GoToInDocumentFocusInEntityList(IEnumerable<Entity> entities, bool focus) {
            ClvItem first = null;
            foreach (ClvItem item in treeListView.SelectedItems.Cast<ClvItem>().ToList()) item.Selected = false;
            foreach (Entity entity in entities) {
                LinkTreeTag tag = entity == null ? null : entity.TreeViewTag as LinkTreeTag;
                if (tag == null || tag.DefinitionItem == null) continue;
                for (ClvItem parent = tag.DefinitionItem.ParentItem; parent != null; parent = parent.ParentItem) parent.Expanded = true;
                tag.DefinitionItem.Selected = true;
                if (first == null) first = tag.DefinitionItem;
            }
            if (first == null) return;
            first.Focused = true;
            treeListView.EnsureVisible(first);
            if (focus) treeListView.Focus();
        }

        /// <summary>Selects the entity with the given id.</summary>
        public void SelectNode(string id) {
            SelectEntity(FindEntity(new Guid(id)));
        }

        /// <summary>Selects the entity with the given id and opens its branch.</summary>
        public void ShowNode(string id) {
            Entity entity = FindEntity(new Guid(id));
            SelectEntity(entity);
            LinkTreeTag tag = entity.TreeViewTag as LinkTreeTag;
            if (tag != null && tag.DefinitionItem != null) tag.DefinitionItem.Expanded = true;
        }

        private Entity FindEntity(Guid id) {
            Entity found = FindEntity(treeListView.Items, id);
            if (found == null) throw new ArgumentException(id.ToString());
            return found;
        }

        private static Entity FindEntity(ClvItemCollection items, Guid id) {
            foreach (ClvItem item in items) {
                LinkItemTag tag = item.Tag as LinkItemTag;
                if (tag != null && tag.Entity.Guid == id) return tag.Entity;
                Entity found = FindEntity(item.Items, id);
                if (found != null) return found;
            }
            return null;
        }

        private void OnTreeDoubleClick(object sender, MouseEventArgs e) {
            List<Entity> selection = GetCurrentSelectionContext().SelectedEntities.Select(s => s.Entity).ToList();
            if (selection.Count > 0) RequestEditEntities?.Invoke(this, new RequestEditEntitiesEventArgs(selection));
        }

        #endregion

        #region Building the tree

        /// <summary>Rebuilds the whole tree from the case file (once at the end of a transaction).</summary>
        private void RebuildTree() {
            if (inTransaction) {
                rebuildPending = true;
                return;
            }
            treeListView.BeginUpdate();
            treeListView.Items.Clear();
            if (caseFile != null) {
                ClvItem root = CreateTreeItem(null, caseFile.CaseFileContainer);
                foreach (Entity entity in caseFile.GetUiContentsOfCaseFileTreeNode())
                    if (entity.IsLicensedType && !caseFile.TreeViewFilter.HideTopLevelCollection(entity.GetType())) {
                        // A heading item carries the collection it heads, where Edit > New adds.
                        ClvItem item = CreateTreeItem(((ContainerEntity)entity).ContainedCollection, entity);
                        // The three headings hold the case file's lookup tables and operations.
                        foreach (Entity content in HeadingContents(entity))
                            if (content.IsLicensedType) item.Items.Add(CreateTreeItem(((ContainerEntity)content).ContainedCollection, content));
                        root.Items.Add(item);
                    }
                treeListView.Items.Add(root);
                root.Expanded = true;
            }
            treeListView.EndUpdate();
            AutoSizeColumn();
        }

        /// <summary>
        /// The item of an entity shown in a collection, with the items of its shown child
        /// collections below it; an item in a link collection has none. The entity's and the
        /// collections' tree tags record the items.
        /// </summary>
        private ClvItem CreateTreeItem(IBowTieList collection, Entity entity) {
            ClvItem item = new ClvItem(entity.Text);
            item.ImageIndex = (int)entity.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;
            item.Tag = new LinkItemTag(entity, collection);
            LinkTreeTag entityTag = entity.TreeViewTag as LinkTreeTag;
            if (entityTag == null) entity.TreeViewTag = entityTag = new LinkTreeTag();
            if (collection != null && Entity.IsLinkCollection(collection)) {
                entityTag.LinkItems.Add(item);
                item.SubItems[0].ForeColor = System.Drawing.Color.Gray;
                return item;
            }
            entityTag.DefinitionItem = item;
            foreach (EntityChildCollectionInfo info in entity.GetChildCollectionInfos()) {
                IBowTieList list = info.Collection;
                if (!caseFile.IsLicensedType(info.CollectionItemType) || IsHiddenFromUser(list) || IsHiddenByType(list))
                    continue;
                list.TreeViewTag = new EntityTreeTag(item);
                foreach (Entity child in list)
                    if (child.IsLicensedType) item.Items.Add(CreateTreeItem(list, child));
            }
            return item;
        }

        /// <summary>The entities shown under one of the case file's three headings; none under any other entity.</summary>
        private Entity[] HeadingContents(Entity entity) {
            if (entity == caseFile.LookupTableContainer) return caseFile.GetUiContentsOfLookupTableTreeNode();
            if (entity == caseFile.BscatLookupContainer) return caseFile.GetUiContentsOfIncidentLookupTreeNode();
            if (entity == caseFile.OperationsAndRisksContainer) return caseFile.GetUiContentsOfOpsAndRisksTreeNode();
            return new Entity[0];
        }

        /// <summary>True when the tree filter hides the collections of the list's owner and item types.</summary>
        private static bool IsHiddenByType(IBowTieList list) {
            return list.Owner != null && IsHiddenByType(list.Owner.GetType(), list.ItemType);
        }

        /// <summary>Sizes the tree's column to its items.</summary>
        private void AutoSizeColumn() {
            if (treeListView.Columns.Count > 0) treeListView.Columns[0].AutoSizeWidth(false);
        }

        /// <summary>After a removal the selection may have changed.</summary>
        private void OnItemsRemoved() {
            OnSelectionChanged();
        }

        private void OnTransactionEnded(object sender, EventArgs e) {
            inTransaction = false;
            if (!rebuildPending) return;
            rebuildPending = false;
            RebuildTree();
        }

        /// <summary>Hazards, incidents and groups about to go are noted, so their items go together.</summary>
        private void OnBeforeEntityDeletion(object sender, EntityDeletedEventArgs e) {
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (e.DeletedEntity is Hazard) hazardsBeingDeleted.Add((Hazard)e.DeletedEntity);
            else if (e.DeletedEntity is Incident) incidentsBeingDeleted.Add((Incident)e.DeletedEntity);
            else if (e.DeletedEntity is BowTieGroup) groupsBeingDeleted.Add((BowTieGroup)e.DeletedEntity);
        }

        private void RemoveDeletedHazardItems() {
            RemoveDeletedItems(hazardsBeingDeleted);
        }

        private void RemoveDeletedIncidentItems() {
            RemoveDeletedItems(incidentsBeingDeleted);
        }

        private void RemoveDeletedGroupItems() {
            RemoveDeletedItems(groupsBeingDeleted);
        }

        /// <summary>Removes the items of the noted entities and of the links to them.</summary>
        private void RemoveDeletedItems<T>(List<T> deleted) where T : Entity {
            treeListView.BeginUpdate();
            foreach (T entity in deleted) {
                LinkTreeTag tag = entity.TreeViewTag as LinkTreeTag;
                if (tag == null) continue;
                List<ClvItem> items = new List<ClvItem>(tag.LinkItems);
                if (tag.DefinitionItem != null) items.Add(tag.DefinitionItem);
                foreach (ClvItem item in items) {
                    if (item.ParentItem != null) item.ParentItem.Items.Remove(item);
                    UnregisterLinkItems(item);
                }
            }
            deleted.Clear();
            treeListView.EndUpdate();
            OnItemsRemoved();
            AutoSizeColumn();
        }

        #endregion
    }
}
