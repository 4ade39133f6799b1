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
            public readonly ClvItem c0f43f066cefe47bdb9789d6785d59bb6;
            public EntityTreeTag(ClvItem item) { c0f43f066cefe47bdb9789d6785d59bb6 = item; }
        }

        /// <summary>The tag of an entity shown in the tree: its own item and the items of its links.</summary>
        private sealed class LinkTreeTag {
            public readonly List<ClvItem> c3c42db5c20042dd68a7d5db808b4c04c = new List<ClvItem>();
            public ClvItem DefinitionItem;
        }

        /// <summary>The tag of a tree item: the entity and the collection it is shown in.</summary>
        private sealed class LinkItemTag {
            public readonly Entity ceb9d6c011bc84500a79d0afdea80c234;
            public readonly IBowTieList c8a1e4b9545628a43cdea9a52b1c34c99;
            public LinkItemTag(Entity entity, IBowTieList collection) {
                ceb9d6c011bc84500a79d0afdea80c234 = entity;
                c8a1e4b9545628a43cdea9a52b1c34c99 = collection;
            }
        }

        /// <summary>An entry of the profile combo; without a profile it is the no-filter entry.</summary>
        private sealed class ProfileComboItem {
            public readonly TreeViewFilterProfile c7dd0e090b36f85204f7bc963729ed5bd;
            public ProfileComboItem() { }
            public ProfileComboItem(TreeViewFilterProfile profile) { c7dd0e090b36f85204f7bc963729ed5bd = profile; }
            public override string ToString() {
                return c7dd0e090b36f85204f7bc963729ed5bd == null ? "(No filter)" : c7dd0e090b36f85204f7bc963729ed5bd.Name;
            }
        }

        #endregion

        private static CaseFileTreePanel instance;
        private BowTieCaseFile caseFile;
        private bool isOpen = true;
        private bool regainedFocus;
        private readonly ClvListView cebd19b96d732a489857ae9eaa7223abe;
        private readonly ToolStripComboBox cc51db5c5cf121f87ad873b3fd1f84fd0;
        private bool c21ad638e4e118ed8bd70abc39719c7c3 = true;
        private TreeViewFilterProfile cb51f1d9a5285d4dda16934bdf68e553a;
        private bool cfae7ca7347b78def920608b503f18aa1;
        /// <summary>Set while a command transaction runs; the tree is rebuilt once at its end.</summary>
        private bool c75180410e265acecc89607447f5bab37;
        private bool c27cedf8783edb73c80beb7f0cd2961ae;
        /// <summary>Hazards, incidents and groups about to be deleted, whose items go together.</summary>
        private readonly List<Hazard> c79cdb47fe61c801a3103b174cc64a3e6 = new List<Hazard>();
        private readonly List<Incident> c091b9cb66cc667e339b04f81fd215d20 = new List<Incident>();
        private readonly List<BowTieGroup> c8416810690b3d7d2d95cb8d7d32facf4 = new List<BowTieGroup>();

        public event EventHandler SelectionChanged;
        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event ClvListViewEventHandler ListChanged;
        public event ItemDragEventHandler ItemDrag;

        private CaseFileTreePanel() {
            cebd19b96d732a489857ae9eaa7223abe = new ClvListView { Dock = DockStyle.Fill };
            cebd19b96d732a489857ae9eaa7223abe.Columns.Add("", this.From96Dpi(300));
            cebd19b96d732a489857ae9eaa7223abe.SelectedItemsChanged += (s, e) => OnSelectionChanged();
            cebd19b96d732a489857ae9eaa7223abe.MouseDoubleClick += OnTreeDoubleClick;
            cebd19b96d732a489857ae9eaa7223abe.ItemDrag += (s, e) => ItemDrag?.Invoke(this, e);
            cc51db5c5cf121f87ad873b3fd1f84fd0 = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedIndexChanged += OnProfileComboSelectedIndexChanged;
            ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            toolStrip.Items.Add(cc51db5c5cf121f87ad873b3fd1f84fd0);
            Controls.Add(cebd19b96d732a489857ae9eaa7223abe);
            Controls.Add(toolStrip);
            CommandManager.Inst.TransactionBegun += (s, e) => c75180410e265acecc89607447f5bab37 = true;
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
                DetachFilterHandler(cb51f1d9a5285d4dda16934bdf68e553a);
                cb51f1d9a5285d4dda16934bdf68e553a = null;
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
                c34e337e17c85cc43b95db4683ea91579();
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
            foreach (ClvItem item in cebd19b96d732a489857ae9eaa7223abe.SelectedItems) {
                LinkItemTag tag = item.Tag as LinkItemTag;
                if (tag != null)
                    context.Add(tag.ceb9d6c011bc84500a79d0afdea80c234, tag.c8a1e4b9545628a43cdea9a52b1c34c99);
            }
            return context;
        }

        public Control Control { get { return this; } }

        public bool AcceptScrapBookDrop { get { return false; } }

        public DragDropEffects DefaultEffects { get { return DragDropEffects.Move; } }

        /// <summary>The entity of the item under the mouse, where the dragged entities would go.</summary>
        public EntitySelectionContext GetDropTarget(Type[] draggedTypes, DragEventArgs e) {
            EntitySelectionContext context = new EntitySelectionContext();
            ClvSubItem subItem = cebd19b96d732a489857ae9eaa7223abe.GetItemUnderMouse();
            LinkItemTag tag = subItem == null ? null : subItem.Item.Tag as LinkItemTag;
            if (tag != null) context.Add(tag.ceb9d6c011bc84500a79d0afdea80c234, tag.c8a1e4b9545628a43cdea9a52b1c34c99);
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
            foreach (ClvItem item in cebd19b96d732a489857ae9eaa7223abe.SelectedItems.Cast<ClvItem>().ToList()) item.Selected = false;
            foreach (Entity entity in entities) {
                LinkTreeTag tag = entity == null ? null : entity.TreeViewTag as LinkTreeTag;
                if (tag == null || tag.DefinitionItem == null) continue;
                for (ClvItem parent = tag.DefinitionItem.ParentItem; parent != null; parent = parent.ParentItem) parent.Expanded = true;
                tag.DefinitionItem.Selected = true;
                if (first == null) first = tag.DefinitionItem;
            }
            if (first == null) return;
            first.Focused = true;
            cebd19b96d732a489857ae9eaa7223abe.EnsureVisible(first);
            if (focus) cebd19b96d732a489857ae9eaa7223abe.Focus();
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
            Entity found = FindEntity(cebd19b96d732a489857ae9eaa7223abe.Items, id);
            if (found == null) throw new ArgumentException(id.ToString());
            return found;
        }

        private static Entity FindEntity(ClvItemCollection items, Guid id) {
            foreach (ClvItem item in items) {
                LinkItemTag tag = item.Tag as LinkItemTag;
                if (tag != null && tag.ceb9d6c011bc84500a79d0afdea80c234.Guid == id) return tag.ceb9d6c011bc84500a79d0afdea80c234;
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
        private void c34e337e17c85cc43b95db4683ea91579() {
            if (c75180410e265acecc89607447f5bab37) {
                c27cedf8783edb73c80beb7f0cd2961ae = true;
                return;
            }
            cebd19b96d732a489857ae9eaa7223abe.BeginUpdate();
            cebd19b96d732a489857ae9eaa7223abe.Items.Clear();
            if (caseFile != null) {
                ClvItem root = c49bfa99230b848e37aacb47875f33bea(null, caseFile.CaseFileContainer);
                foreach (Entity entity in caseFile.GetUiContentsOfCaseFileTreeNode())
                    if (entity.IsLicensedType && !caseFile.TreeViewFilter.HideTopLevelCollection(entity.GetType())) {
                        // A heading item carries the collection it heads, where Edit > New adds.
                        ClvItem item = c49bfa99230b848e37aacb47875f33bea(((ContainerEntity)entity).ContainedCollection, entity);
                        // The three headings hold the case file's lookup tables and operations.
                        foreach (Entity content in HeadingContents(entity))
                            if (content.IsLicensedType) item.Items.Add(c49bfa99230b848e37aacb47875f33bea(((ContainerEntity)content).ContainedCollection, content));
                        root.Items.Add(item);
                    }
                cebd19b96d732a489857ae9eaa7223abe.Items.Add(root);
                root.Expanded = true;
            }
            cebd19b96d732a489857ae9eaa7223abe.EndUpdate();
            c3ddbc94ead13a21b51b92f311a2c3f06();
        }

        /// <summary>
        /// The item of an entity shown in a collection, with the items of its shown child
        /// collections below it; an item in a link collection has none. The entity's and the
        /// collections' tree tags record the items.
        /// </summary>
        private ClvItem c49bfa99230b848e37aacb47875f33bea(IBowTieList collection, Entity entity) {
            ClvItem item = new ClvItem(entity.Text);
            item.ImageIndex = (int)entity.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;
            item.Tag = new LinkItemTag(entity, collection);
            LinkTreeTag entityTag = entity.TreeViewTag as LinkTreeTag;
            if (entityTag == null) entity.TreeViewTag = entityTag = new LinkTreeTag();
            if (collection != null && Entity.IsLinkCollection(collection)) {
                entityTag.c3c42db5c20042dd68a7d5db808b4c04c.Add(item);
                item.SubItems[0].ForeColor = System.Drawing.Color.Gray;
                return item;
            }
            entityTag.DefinitionItem = item;
            foreach (EntityChildCollectionInfo info in entity.GetChildCollectionInfos()) {
                IBowTieList list = info.Collection;
                if (!caseFile.IsLicensedType(info.CollectionItemType) || IsHiddenFromUser(list) || c65ce694dbdf243bf4cb5c96c4b22642d(list))
                    continue;
                list.TreeViewTag = new EntityTreeTag(item);
                foreach (Entity child in list)
                    if (child.IsLicensedType) item.Items.Add(c49bfa99230b848e37aacb47875f33bea(list, child));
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
        private static bool c65ce694dbdf243bf4cb5c96c4b22642d(IBowTieList list) {
            return list.Owner != null && c5dfb51d7c25f8ee5c3c78c3779ce11c9(list.Owner.GetType(), list.ItemType);
        }

        /// <summary>Sizes the tree's column to its items.</summary>
        private void c3ddbc94ead13a21b51b92f311a2c3f06() {
            if (cebd19b96d732a489857ae9eaa7223abe.Columns.Count > 0) cebd19b96d732a489857ae9eaa7223abe.Columns[0].AutoSizeWidth(false);
        }

        /// <summary>After a removal the selection may have changed.</summary>
        private void c7e374d6f0e3ea13e3c61ba92d1c3c92c() {
            OnSelectionChanged();
        }

        private void OnTransactionEnded(object sender, EventArgs e) {
            c75180410e265acecc89607447f5bab37 = false;
            if (!c27cedf8783edb73c80beb7f0cd2961ae) return;
            c27cedf8783edb73c80beb7f0cd2961ae = false;
            c34e337e17c85cc43b95db4683ea91579();
        }

        /// <summary>Hazards, incidents and groups about to go are noted, so their items go together.</summary>
        private void OnBeforeEntityDeletion(object sender, EntityDeletedEventArgs e) {
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (e.DeletedEntity is Hazard) c79cdb47fe61c801a3103b174cc64a3e6.Add((Hazard)e.DeletedEntity);
            else if (e.DeletedEntity is Incident) c091b9cb66cc667e339b04f81fd215d20.Add((Incident)e.DeletedEntity);
            else if (e.DeletedEntity is BowTieGroup) c8416810690b3d7d2d95cb8d7d32facf4.Add((BowTieGroup)e.DeletedEntity);
        }

        private void cf07f781348d2332042dfaa9c0ee5c49d() {
            RemoveDeletedItems(c79cdb47fe61c801a3103b174cc64a3e6);
        }

        private void c30c842377597a418f87df8419885e811() {
            RemoveDeletedItems(c091b9cb66cc667e339b04f81fd215d20);
        }

        private void c51319752f893100dbe6c69c99e023041() {
            RemoveDeletedItems(c8416810690b3d7d2d95cb8d7d32facf4);
        }

        /// <summary>Removes the items of the noted entities and of the links to them.</summary>
        private void RemoveDeletedItems<T>(List<T> deleted) where T : Entity {
            cebd19b96d732a489857ae9eaa7223abe.BeginUpdate();
            foreach (T entity in deleted) {
                LinkTreeTag tag = entity.TreeViewTag as LinkTreeTag;
                if (tag == null) continue;
                List<ClvItem> items = new List<ClvItem>(tag.c3c42db5c20042dd68a7d5db808b4c04c);
                if (tag.DefinitionItem != null) items.Add(tag.DefinitionItem);
                foreach (ClvItem item in items) {
                    if (item.ParentItem != null) item.ParentItem.Items.Remove(item);
                    UnregisterLinkItems(item);
                }
            }
            deleted.Clear();
            cebd19b96d732a489857ae9eaa7223abe.EndUpdate();
            c7e374d6f0e3ea13e3c61ba92d1c3c92c();
            c3ddbc94ead13a21b51b92f311a2c3f06();
        }

        #endregion
    }
}
