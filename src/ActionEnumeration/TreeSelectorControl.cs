/*
 * Shows a hierarchy of ITreeNode objects in a ClvListView as a tree whose items carry a
 * three-state check image, and reports which nodes are checked, expanded or highlighted. LoadNodes
 * rebuilds the items through AddNodes, which gives each item a default check image and then
 * applies the remembered check and expansion ids. UpdateCheckStates then derives each parent's
 * image from its children. The two id sets are shared state: CaptureState fills them from the
 * displayed items, RestoreState fills them from a SelectionState snapshot, and ApplyStoredState
 * reads them while items are created. Icon clicks, the check-all box and the expand or collapse
 * buttons change items directly, and the check changes raise SelectionChanged.
 */
using System.Linq;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class TreeSelectorControl
    : System.Windows.Forms.UserControl
    {
        private System.Drawing.Image uncheckedImage;
        private System.Drawing.Image checkedImage;
        private System.Drawing.Image mixedImage;
        /// <summary>
        /// The three index constants are positions in the image list built by UpdateDpiResources,
        /// which adds the unchecked, checked and mixed images in that order; ImageIndex values are
        /// compared against them to read an item's check state.
        /// </summary>
        private const int UncheckedIndex = 0;
        private const int CheckedIndex = 1;
        private const int MixedIndex = 2;
        private System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// DPI the images were last built for; VisibleChanged compares it with the current DPI to
        /// catch a change made while the control was hidden.
        /// </summary>
        private int currentDpi;
        /// <summary>
        /// Chooses the default image for new items: Checked when true, Unchecked when false. It
        /// also flips the meaning of checkedIds, so it should stay the same between CaptureState
        /// and the next LoadNodes.
        /// </summary>
        public bool UseCheckBoxes = true;
        /// <summary>
        /// Ids whose check state differs from the default: unchecked ids when UseCheckBoxes is
        /// true, checked ids otherwise. ApplyStoredState turns each listed item away from the
        /// default.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Guid> checkedIds = new System.Collections.Generic.HashSet<System.Guid>();
        /// <summary>
        /// Ids of expanded items; ApplyStoredState expands matching items as they are created.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Guid> expandedIds = new System.Collections.Generic.HashSet<System.Guid>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler afterselect_event;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.EventHandler check_event;
        private Tordaza.Windows.Forms.ClvListView clvListView1;
        private System.Windows.Forms.CheckBox entityCheckAll;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button entityToCollapseAll;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button entityToExpandAll;
        private System.ComponentModel.IContainer components = null;

        public TreeSelectorControl()
        {
            InitializeComponent();
            // Adds the single column the item text is shown in; AutoSizeLastColumn lets it fill
            // the width.
            clvListView1.Columns.Add(new Tordaza.Windows.Forms.ClvColumnHeader());
            clvListView1.AutoSizeLastColumn = true;

            // Records the DPI so that VisibleChanged can later tell whether it has changed.
            currentDpi = this.GetDeviceDpi();
            UpdateDpiResources(this.GetDeviceDpi(), this.GetDeviceDpi());

            // If the DPI changed while the control was hidden, images and sizes are rebuilt when
            // it is shown again. On hiding, the current check and expansion state is copied into
            // the id sets so that the next LoadNodes can restore it.
            VisibleChanged += (sender, e) =>
            {
                if (Visible && currentDpi != this.GetDeviceDpi()) {
                    currentDpi = this.GetDeviceDpi();
                    UpdateDpiResources(currentDpi, this.GetDeviceDpi());
                    currentDpi = this.GetDeviceDpi();
                }
                if (!Visible)
                    CaptureState();
            };
        }

        /// <summary>
        /// The check images are disposed whether or not disposing is true; designer components are
        /// disposed only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            uncheckedImage?.Dispose();
            checkedImage?.Dispose();
            mixedImage?.Dispose();

            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }
        /// <summary>
        /// WinForms calls this when the control's DPI changes, so the check images and button sizes
        /// follow the new scale.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiResources(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Sizes come from 96-DPI base values through From96Dpi. For example, the control is reset
        /// to 303 by 250 at that scale and each button to 24 wide.
        /// </summary>
        private void UpdateDpiResources(int oldDpi, int newDpi)
        {
            clvListView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Size = this.From96Dpi(new System.Drawing.Size(303, 250));

            // The old images are disposed before new ones are drawn at size 16 for the current
            // handle.
            uncheckedImage?.Dispose();
            checkedImage?.Dispose();
            mixedImage?.Dispose();

            uncheckedImage = Tordaza.Windows.Forms.CheckBoxRendererExtensions.CreateImage(
                System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, Handle);
            checkedImage = Tordaza.Windows.Forms.CheckBoxRendererExtensions.CreateImage(
                System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, Handle);
            mixedImage = Tordaza.Windows.Forms.CheckBoxRendererExtensions.CreateImage(
                System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal, 16, Handle);

            // The list takes its size from the created image, and the images are added in the
            // order of the index constants.
            var list = new System.Windows.Forms.ImageList
            {
                ImageSize = uncheckedImage.Size,
            };
            list.Images.Add(uncheckedImage);
            list.Images.Add(checkedImage);
            list.Images.Add(mixedImage);

            // Detaching the list first keeps the view from referencing the old list while that
            // list is disposed.
            clvListView1.SmallImageList = null;
            imageList?.Dispose();
            imageList = list;
            clvListView1.SmallImageList = imageList;

            // UpdateOptionalImageFromSvg(10) refreshes the button glyphs for the current scale.
            entityToExpandAll.UpdateOptionalImageFromSvg(10);
            entityToExpandAll.Width = this.From96Dpi(24);

            entityToCollapseAll.UpdateOptionalImageFromSvg(10);
            entityToCollapseAll.Width = this.From96Dpi(24);

            panel1.Height = this.From96Dpi(28);

            entityCheckAll.Height = this.From96Dpi(22);
        }

        /// <summary>
        /// Every item at any depth, in pre-order. The sequence is lazy, so each use walks the tree
        /// again.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Tordaza.Windows.Forms.ClvItem> AllItems
        {
            get
            {
                if (clvListView1.Items.Any()) return EnumerateItems(clvListView1.Items);
                return new Tordaza.Windows.Forms.ClvItem[0];
            }
        }
        /// <summary>
        /// Yields a parent before its descendants, depth first. Because the walk is lazy, an
        /// ImageIndex change made during it is seen by later steps, which PropagateCheckStates
        /// relies on.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Tordaza.Windows.Forms.ClvItem> EnumerateItems(
            System.Collections.Generic.IEnumerable<Tordaza.Windows.Forms.ClvItem> _items)
        {
            foreach (var item in _items)
            {
                yield return item;

                var children = item.Items;

                if (children.Any())
                    foreach (var child in EnumerateItems(children))
                        yield return child;
            }
        }

        /// <summary>
        /// Only items whose image is Checked count; Mixed and Unchecked items do not. The result is
        /// copied into an array so that later reads don't walk the tree again.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ITreeNode> GetCheckedNodes()
        {
            var checkedItems = AllItems
                .Where(item => item.ImageIndex == CheckedIndex);
            if (!checkedItems.Any())
                return new ITreeNode[0];
            return checkedItems
                .Select(item => item.Tag as ITreeNode)
                .ToArray();
        }
        /// <summary>
        /// Keeps checked items whose Tag is an ITreeNode that itself has a Tag of type T, and
        /// returns those inner Tag objects.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> GetCheckedNodesOfType<T>()
            where T : class
        {
            var checkedItems = AllItems
                .Where(item => item.ImageIndex == CheckedIndex
                    && item.Tag is ITreeNode node && node.Tag is T)
                .Select(item => item.Tag as ITreeNode)
                .Select(node => node.Tag as T);
            if (!checkedItems.Any())
                return new T[0];
            return checkedItems.ToArray();
        }
        public System.Collections.Generic.IEnumerable<System.Guid> GetCheckedIds()
        {
            var nodes = GetCheckedNodes();
            return nodes.Select(node => node.Id).ToArray();
        }
        /// <summary>
        /// Includes expanded items at any depth, even those under a collapsed parent, because
        /// AllItems ignores visibility.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ITreeNode> GetExpandedNodes() =>
                AllItems
                    .Where(item => item.Expanded)
                    .Select(item => item.Tag as ITreeNode);

        /// <summary>
        /// Returns every item that is not Checked, so Mixed items count as unchecked here.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ITreeNode> GetUncheckedNodes() =>
                AllItems
                    .Where(item => item.ImageIndex != CheckedIndex)
                    .Select(item => item.Tag as ITreeNode);

        /// <summary>
        /// Lock-free subscribe and unsubscribe: the delegate is read, combined or removed, and
        /// swapped in only if no other thread replaced it in the meantime; otherwise the loop
        /// retries with the newer value.
        /// </summary>
        public event System.EventHandler CheckStateChanged
        {
            add
            {
                System.EventHandler eventHandler;
                System.EventHandler comparand = check_event;
                do
                {
                    eventHandler = comparand;
                    System.EventHandler value2 =
                        (System.EventHandler)System.Delegate.Combine(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref check_event, value2, eventHandler);
                }
                while (comparand != eventHandler);
            }
            remove
            {
                System.EventHandler eventHandler;
                System.EventHandler comparand = check_event;
                do
                {
                    eventHandler = comparand;
                    System.EventHandler value2 =
                        (System.EventHandler)System.Delegate.Remove(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref check_event, value2, eventHandler);
                }
                while (comparand != eventHandler);
            }
        }
        /// <summary>
        /// LoadNodes raises this after a reload.
        /// </summary>
        public void OnCheckStateChanged() => check_event?.Invoke(this, System.EventArgs.Empty);

        public event System.EventHandler SelectionChanged
        {
            add
            {
                System.EventHandler eventHandler;
                System.EventHandler comparand = afterselect_event;
                do
                {
                    eventHandler = comparand;
                    System.EventHandler value2 =
                        (System.EventHandler)System.Delegate.Combine(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref afterselect_event, value2, eventHandler);
                }
                while (comparand != eventHandler);
            }
            remove
            {
                System.EventHandler eventHandler;
                System.EventHandler comparand = afterselect_event;
                do
                {
                    eventHandler = comparand;
                    System.EventHandler value2 =
                        (System.EventHandler)System.Delegate.Remove(eventHandler, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref afterselect_event, value2, eventHandler);
                }
                while (comparand != eventHandler);
            }
        }
        /// <summary>
        /// Raised after icon clicks, check-all, ResetImageIndexes and LoadNodes, and by
        /// SetCheckedIds when requested.
        /// </summary>
        public void OnSelectionChanged() => afterselect_event?.Invoke(this, System.EventArgs.Empty);

        /// <summary>
        /// An empty tree counts as all checked; otherwise any Unchecked or Mixed item gives false.
        /// </summary>
        public bool AreAllChecked()
        {
            if (!AllItems.Any()) return true;
            if (AllItems.Where(item => item.ImageIndex != CheckedIndex).Any()) return false;
            return true;
        }

        /// <summary>
        /// Every item is reset to Unchecked and then set to Checked when its node id is in
        /// selectedIds, so the array replaces the whole check state. Every item's Tag must be an
        /// ITreeNode, as AddNodes sets it. With expand, each ancestor of a checked item is
        /// expanded; this happens before propagation, so items checked only by propagation do not
        /// cause expansion. Parent Mixed images are not recomputed here.
        /// </summary>
        public void SetCheckedIds(System.Guid[] selectedIds, bool raiseSelectionChanged,
                    bool updateCheckStates = true,
                    bool expand = false)
        {
            clvListView1.BeginUpdate();
            foreach (var _item in AllItems)
            {
                var node = (ITreeNode)_item.Tag;
                _item.ImageIndex = UncheckedIndex;
                if (selectedIds.Contains(node.Id))
                    _item.ImageIndex = CheckedIndex;

                if (expand && _item.ImageIndex == CheckedIndex)
                {
                    for (var parent = _item.ParentItem;
                        parent != null;
                        parent = parent.ParentItem)
                    {
                        parent.Expand();
                    }
                }
            }
            if (updateCheckStates)
                PropagateCheckStates();
            clvListView1.EndUpdate();
            if (raiseSelectionChanged)
                OnSelectionChanged();
        }

        /// <summary>
        /// Copies Checked down the tree. Each Checked item checks its direct children, and AllItems
        /// visits those children later in the same walk, so the whole subtree ends up Checked.
        /// Example: A is checked, with child B and grandchild C; B is checked when A is visited,
        /// then C when B is visited.
        /// </summary>
        private void PropagateCheckStates()
        {
            foreach (var item in AllItems)
            {
                if (item.ImageIndex != CheckedIndex)
                    continue;

                foreach (var child in item.Items)
                {
                    child.ImageIndex = CheckedIndex;
                }
            }
        }

        /// <summary>
        /// Clears all highlight colors, then marks selected items LightGreen and each unselected
        /// ancestor of a selected item a paler green, so a branch containing a selection stands
        /// out.
        /// </summary>
        public void ApplyHighlight(System.Collections.Generic.IEnumerable<System.Guid> selectedIds)
        {
            foreach (var item in AllItems)
                item.BackColor = System.Drawing.Color.Empty;

            foreach (var item in AllItems)
            {
                if (MarkIfSelected(selectedIds, item))
                {
                    for (var parent = item.ParentItem;
                        parent != null;
                        parent = parent.ParentItem)
                    {
                        // A selected ancestor keeps LightGreen, because MarkIfSelected recolors it
                        // and returns true.
                        if (!MarkIfSelected(selectedIds, parent))
                            parent.BackColor = System.Drawing.Color.FromArgb(255, 239, 255, 239);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false without changing anything for a null item, an item without a Tag, or null
        /// ids; otherwise it colors the item LightGreen when its node id is in the list.
        /// </summary>
        private bool MarkIfSelected(System.Collections.Generic.IEnumerable<System.Guid> selectedIds,
                    Tordaza.Windows.Forms.ClvItem item)
        {
            if (item == null) return false;
            if (item.Tag == null) return false;
            if (selectedIds == null) return false;

            if (selectedIds.Any(selectedId => selectedId
                == ((ITreeNode)(item.Tag)).Id))
            {
                item.BackColor = System.Drawing.Color.LightGreen;
                return true;
            }

            return false;
        }

        /// <summary>
        /// State is captured before the list is emptied, so the id sets outlive the items and the
        /// next LoadNodes reapplies them.
        /// </summary>
        public void ClearSelection() { CaptureState(); LoadNodes(new ITreeNode[0]); }

        /// <summary>
        /// Replaces both id sets; a null state leaves them unchanged. Only items that LoadNodes
        /// creates afterwards pick them up, and a CaptureState while items are shown overwrites
        /// them, so call this before LoadNodes.
        /// </summary>
        public void RestoreState(SelectionState state)
        {
            if (state != null)
            {
                checkedIds.Clear();
                foreach (var guid in state.CheckedIds)
                    checkedIds.Add(guid);

                expandedIds.Clear();
                foreach (var guid in state.ExpandedIds)
                    expandedIds.Add(guid);
            }
        }
        /// <summary>
        /// Refreshes the id sets from the displayed items, storing the ids whose image differs from
        /// the default, and returns a copy. When there are no items the sets are kept, so a capture
        /// on an empty list does not erase state saved earlier.
        /// </summary>
        public SelectionState CaptureState()
        {
            if (clvListView1.Items.Any())
            {
                if (UseCheckBoxes)
                    checkedIds = new System.Collections.Generic.HashSet<System.Guid>(
                        GetUncheckedNodes().Select(node => node.Id));
                else checkedIds = new System.Collections.Generic.HashSet<System.Guid>(
                        GetCheckedIds());
                expandedIds = new System.Collections.Generic.HashSet<System.Guid>(
                        GetExpandedNodes().Select(node => node.Id));
            }
            return new SelectionState(checkedIds, expandedIds);
        }

        /// <summary>
        /// Turns a remembered item away from its default image and expands it if its id was stored
        /// as expanded; items whose Tag isn't an ITreeNode stay as created.
        /// </summary>
        private void ApplyStoredState(Tordaza.Windows.Forms.ClvItem item)
        {
            if (!(item.Tag is ITreeNode node))
                return;

            var id = node.Id;
            if (checkedIds.Contains(id))
            {
                if (UseCheckBoxes)
                    item.ImageIndex = UncheckedIndex;
                else
                    item.ImageIndex = CheckedIndex;
            }
            if (expandedIds.Contains(id))
                item.Expanded = true;
        }
        /// <summary>
        /// Replaces all items and derives parent images from their children. It then captures state
        /// so the id sets match what is shown, and only then raises both events.
        /// </summary>
        public void LoadNodes(
            System.Collections.Generic.IEnumerable<ITreeNode> nodes)
        {
            clvListView1.BeginUpdate();
            clvListView1.Items.Clear();
            AddNodes(nodes);

            UpdateCheckStates(true);
            clvListView1.EndUpdate();
            CaptureState();

            OnCheckStateChanged();
            OnSelectionChanged();
        }
        /// <summary>
        /// Adds nodes under parent, or at the top level when parent is null, and recurses into each
        /// node's children after its item is added.
        /// </summary>
        private void AddNodes(
            System.Collections.Generic.IEnumerable<ITreeNode> nodes,
            Tordaza.Windows.Forms.ClvItem parent = null)
        {
            var coll = clvListView1.Items;
            if (parent != null)
                coll = parent.Items;

            foreach (var node in nodes)
            {
                var newItem = new Tordaza.Windows.Forms.ClvItem(node.Text)
                {
                    Tag = node
                };
                // InitiallyExpanded is cleared on the node after use, so it expands the item only
                // on the first load of that node object.
                if (node.InitiallyExpanded)
                {
                    newItem.Expanded = true;
                    node.InitiallyExpanded = false;
                }

                if (UseCheckBoxes)
                    newItem.ImageIndex = CheckedIndex;
                else newItem.ImageIndex = UncheckedIndex;

                coll.Add(newItem);
                // Stored state is applied after the default image is set, so it overrides the
                // default.
                ApplyStoredState(newItem);

                if (node.Children.Any())
                    AddNodes(node.Children, newItem);
            }
        }

        /// <summary>
        /// Toggles the clicked item: Unchecked or Mixed becomes Checked, and Checked becomes
        /// Unchecked. Without Ctrl, the whole subtree takes the new image and parents are
        /// recomputed from their children; with Ctrl held, only the clicked item changes. In both
        /// cases a final pass marks partly checked parents Mixed.
        /// </summary>
        private void OnItemIconClick(object sender, Tordaza.Windows.Forms.ClvEventArgs e)
        {
            if (e.Item == null) return;

            var imageindex = UncheckedIndex;
            if (e.Item.ImageIndex == UncheckedIndex ||
                e.Item.ImageIndex == MixedIndex)
                imageindex = CheckedIndex;
            e.Item.ImageIndex = imageindex;

            if (!System.Windows.Forms.Control.ModifierKeys.HasFlag(System.Windows.Forms.Keys.Control))
            {
                foreach (var child in EnumerateItems(e.Item.Items))
                    child.ImageIndex = imageindex;
                // Sets parents from their children only, without Mixed marking; the next call adds
                // the Mixed images.
                UpdateCheckStates(updateChildCheck: false);
            }
            UpdateCheckStates(setParentCheck: false);
            OnSelectionChanged();
        }
        private void UpdateCheckStates(bool setParentCheck = true,
                                    bool updateChildCheck = true)
        {
            UpdateCheckStates(clvListView1.Items, setParentCheck, updateChildCheck);
        }
        /// <summary>
        /// Runs post-order: children are updated before their parent, so each parent sees final
        /// child images. With setParentCheck, a parent becomes Checked only when every child is
        /// Checked, and Unchecked otherwise. With updateChildCheck, a parent that isn't Checked
        /// becomes Mixed when some but not all children are Checked. Example: three children with
        /// one Checked give Unchecked, then Mixed. Only Checked children are counted, so children
        /// that are all Mixed do not make the parent Mixed.
        /// </summary>
        private void UpdateCheckStates(Tordaza.Windows.Forms.ClvItemCollection collection,
            bool setParentCheck, bool updateChildCheck)
        {
            foreach (var item in collection)
            {
                UpdateCheckStates(item.Items,
                    setParentCheck, updateChildCheck);
                var items = item.Items;
                if (items.Any())
                {
                    if (setParentCheck)
                    {
                        var hasUnchecked = items.Any(child => child.ImageIndex != CheckedIndex);
                        item.ImageIndex = UncheckedIndex;
                        if (!hasUnchecked)
                            item.ImageIndex = CheckedIndex;
                    }
                    if (updateChildCheck)
                    {
                        if (item.ImageIndex != CheckedIndex)
                        {
                            var total = items.Count();
                            var checked_items = items.Count(child => child.ImageIndex == CheckedIndex);
                            if (checked_items > 0 && checked_items < total)
                                item.ImageIndex = MixedIndex;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every item to the state of the check-all box without recomputing parents, which
        /// stays consistent because all images become the same.
        /// </summary>
        private void OnCheckAllClick(object sender, System.EventArgs e)
        {
            var defaultState = UncheckedIndex;
            if (entityCheckAll.Checked)
                defaultState = CheckedIndex;

            clvListView1.BeginUpdate();
            foreach (var item in AllItems)
                item.ImageIndex = defaultState;
            clvListView1.EndUpdate();
            OnSelectionChanged();
        }

        /// <summary>
        /// Returns every item to the default image chosen by UseCheckBoxes, ignoring the stored
        /// ids.
        /// </summary>
        public void ResetImageIndexes()
        {
            var defaultState = UncheckedIndex;
            if (UseCheckBoxes)
            {
                defaultState = CheckedIndex;
            }
            clvListView1.BeginUpdate();
            foreach (var item in AllItems)
                item.ImageIndex = defaultState;
            clvListView1.EndUpdate();
            OnSelectionChanged();
        }

        /// <summary>
        /// Visits only top-level items; ExpandRecursive covers their descendants.
        /// </summary>
        private void OnExpandAllClick(object sender, System.EventArgs e)
        {
            clvListView1.BeginUpdate();
            foreach (var item in clvListView1.Items)
                item.ExpandRecursive();
            clvListView1.EndUpdate();
        }

        /// <summary>
        /// Visits only top-level items; CollapseRecursive covers their descendants.
        /// </summary>
        private void OnCollapseAllClick(object sender, System.EventArgs e)
        {
            clvListView1.BeginUpdate();
            foreach (var item in clvListView1.Items)
                item.CollapseRecursive();
            clvListView1.EndUpdate();
        }

        /// <summary>
        /// Creates and lays out the list view, the button panel and the check-all box, wires their
        /// click handlers and applies resources; names and resource keys come from StringTable
        /// lookups.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeSelectorControl));
            clvListView1 = new Tordaza.Windows.Forms.ClvListView();
            entityCheckAll = new System.Windows.Forms.CheckBox();
            panel1 = new System.Windows.Forms.Panel();
            entityToExpandAll = new System.Windows.Forms.Button();
            entityToCollapseAll = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            panel1.SuspendLayout();
            SuspendLayout();

            clvListView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            clvListView1.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(clvListView1, StringTable.GetResourceString(4285));
            clvListView1.ExpandAndCollapseOnDoubleClick = false;
            clvListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            clvListView1.HideSelection = false;
            clvListView1.ItemSelectedColor = System.Drawing.SystemColors.Window;
            clvListView1.Name = StringTable.GetResourceString(4285);
            clvListView1.NonReorderableColumnsFromLeft = 1;
            clvListView1.ShowPlusMinus = true;
            clvListView1.ShowRootTreeLines = true;
            clvListView1.VerticalScrollBarValue = 0;
            clvListView1.ItemIconClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(OnItemIconClick);

            resources.ApplyResources(entityCheckAll, StringTable.GetResourceString(239141));
            entityCheckAll.Name = StringTable.GetResourceString(239141);
            entityCheckAll.UseVisualStyleBackColor = true;
            entityCheckAll.Click += new System.EventHandler(OnCheckAllClick);

            panel1.BackColor = System.Drawing.SystemColors.Window;
            panel1.Controls.Add(entityToExpandAll);
            panel1.Controls.Add(entityToCollapseAll);
            panel1.Controls.Add(entityCheckAll);
            resources.ApplyResources(panel1, StringTable.GetResourceString(1495));
            panel1.Name = StringTable.GetResourceString(1495);

            resources.ApplyResources(entityToExpandAll, StringTable.GetResourceString(3494));
            entityToExpandAll.FlatAppearance.BorderSize = 0;
            entityToExpandAll.Name = StringTable.GetResourceString(3494);
            entityToExpandAll.Tag = StringTable.GetResourceString(239176);
            toolTip1.SetToolTip(entityToExpandAll, resources.GetString(StringTable.GetResourceString(3513)));
            entityToExpandAll.UseVisualStyleBackColor = true;
            entityToExpandAll.Click += new System.EventHandler(OnExpandAllClick);

            resources.ApplyResources(entityToCollapseAll, StringTable.GetResourceString(3548));
            entityToCollapseAll.FlatAppearance.BorderSize = 0;
            entityToCollapseAll.Name = StringTable.GetResourceString(3548);
            entityToCollapseAll.Tag = StringTable.GetResourceString(239213);
            toolTip1.SetToolTip(entityToCollapseAll, resources.GetString(StringTable.GetResourceString(3571)));
            entityToCollapseAll.UseVisualStyleBackColor = true;
            entityToCollapseAll.Click += new System.EventHandler(OnCollapseAllClick);

            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            Controls.Add(clvListView1);
            Controls.Add(panel1);
            Name = StringTable.GetResourceString(239266);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Snapshot of the two id sets, returned by CaptureState and accepted by RestoreState.
        /// </summary>
        public sealed class SelectionState
        {
            public readonly System.Guid[] CheckedIds = new System.Guid[0];
            public readonly System.Guid[] ExpandedIds = new System.Guid[0];

            internal SelectionState(System.Collections.Generic.IEnumerable<System.Guid> checkedIds,
                System.Collections.Generic.IEnumerable<System.Guid> expandedIds)
            {
                // The inputs are copied into arrays; a null input leaves an empty array.
                if (checkedIds != null)
                    CheckedIds = checkedIds.ToArray();
                if (expandedIds != null)
                    ExpandedIds = expandedIds.ToArray();
            }
        }
    }
}
