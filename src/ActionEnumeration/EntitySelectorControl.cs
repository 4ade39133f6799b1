/*
 * Shows entities of one target type, either as a tree that keeps their ancestor entities or as a
 * flat list, and lets the user pick one or many, with an optional "none" entry. Load stores the
 * case file and type, builds the column set and tree, then RebuildList fills the ClvListView and
 * ApplyStoredViewState restores saved column widths and sort. Search text feeds a TextSearchFilter
 * held inside a CompositeFilter on the list view. Selection changes pass through
 * OnSelectedItemsChanged, which drops rows of the wrong type before raising SelectionChanged;
 * _dontDoFilter suppresses this while the control changes the selection itself.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using EntityItem = Tordaza.BowTieXP.Data.EntityUtility.EntityItem;

#endregion

namespace ActionEnumeration
{
    /// <summary>
    /// User control that presents a list of Entities allowing the user to pick any item in the tree heirarchy.
    /// </summary>
    public sealed partial class EntitySelectorControl : UserControl
    {
        // the list of entity items
        private List <EntityItem> _entityTree;
        /// <summary>
        /// Only entities whose type equals _entType exactly are turned into rows from this list, in
        /// flat mode.
        /// </summary>
        private List<Entity> _flatEntities;
        private bool _addNoneChoice;
        private bool _multiSelect;
        private Type _entType;
        private BowTieCaseFile _caseFile;
        private AbstractListViewColumn[] _columns;
        /// <summary>
        /// Evaluated once per instance; in the designer the entity image list is not loaded.
        /// </summary>
        private bool _designMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        /// <summary>
        /// Re-entrancy guard: while true, selection and check-box events are ignored so the
        /// control's own changes to selection or check state do not trigger deselection, rebuilding
        /// or SelectionChanged.
        /// </summary>
        private bool _dontDoFilter;
        private bool _allowTreeView;
        private CompositeFilter _filter = new CompositeFilter();
        /// <summary>
        /// The static _searchOptions is initialized before any instance exists, so it is already
        /// set here although it is declared further down.
        /// </summary>
        private TextSearchFilter _matchFilter = new TextSearchFilter(_searchOptions);

        /// <summary>
        /// Convenient constant - a custom item with this tag value is used to give the user the option to select none of the items.
        /// </summary>
        private const string NoneItemTag = "NONE";

        /// <summary>
        /// Constructor
        /// </summary>
        public EntitySelectorControl()
        {
            InitializeComponent();
            // The composite holds only the text filter; a row is shown only if every filter in the
            // composite accepts it.
            _filter.Filters.Clear();
            _filter.Filters.Add(_matchFilter);
            _entitiesListView.SetFilter(_filter);
            _entitiesListView.SelectedItemsChanged += OnSelectedItemsChanged;

            // Setting Checked can raise CheckedChanged; the guard stops OnCheckBoxShowAll from
            // rebuilding, which would fail because _entityTree is still null before Load.
            _dontDoFilter = true;
            _checkBoxShowAllSubTree.Checked = s_showAll;
            _dontDoFilter = false;

            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        private static readonly TextMatchOptions _searchOptions = new TextMatchOptions();

        /// <summary>
        /// Static, so the "show all" choice is shared by every instance and carried over to the
        /// next control created in the process.
        /// </summary>
        private static bool s_showAll = false;

        /// <summary>
        /// Invoked when dpi of the screen showing this control changed.
        /// This occurs when moving the parent form to another screen with different dpi value
        /// and when start displaying when moved.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }

        private void UpdateDpiImages(int deviceDpiOld,
                                     int deviceDpiNew)
        {
            // Both dpi arguments are unused; images are simply reloaded for the control's current
            // scaling.
            if (!_designMode)
                _entitiesListView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
            _label.UpdateOptionalImageFromSvg(16);
            _buttCollapse.UpdateOptionalImageFromSvg(24);
            _buttExpand.UpdateOptionalImageFromSvg(24);
        }

        void OnSelectedItemsChanged(object sender, EventArgs e)
        {
            // Events raised by the control's own selection changes are ignored here.
            if (!_dontDoFilter)
            {
                DeselectInvalidChoices();
                OnSelectionChanged();
            }
        }


        /// <summary>
        /// Deselects every selected row that is neither the allowed "none" row nor tagged with an
        /// entity of exactly _entType, so ancestor rows and subtypes cannot stay selected.
        /// </summary>
        private void DeselectInvalidChoices() {
            var d = _dontDoFilter;
            // Deselecting raises selection events again; the guard stops recursion, and the
            // previous value is restored rather than false so an outer caller's suppression stays
            // in force.
            _dontDoFilter = true;
            var da = new List<ClvItem>();

            foreach (var item in _entitiesListView.SelectedItems) {
                if (_addNoneChoice && item.Tag is string && (string)item.Tag == NoneItemTag)
                    continue;
                var entity = item.Tag as Entity;
                if (entity == null || entity.GetType() != _entType)
                    da.Add(item);
            }

            // Rows are collected first and deselected afterwards, so SelectedItems is not changed
            // while it is being enumerated.
            foreach (var item in da) {
                item.Selected = false;
            }

            _dontDoFilter = d;
        }

        /// <summary>
        /// Initialize this control
        /// </summary>
        /// <param name="caseFile"></param>
        /// <param name="type"> type of entity to choose. This type and its children will be enabled 
        /// (after this control has been built, subsequent changes to caseFile will not cause
        ///  the collection of items displayed in the tree to be updated)</param>
        /// <param name="addNoneEntityChoice">indicates if the none choice should be added</param>
        /// <param name="multiSelect">indicates if multiselect should be allowed in the control</param>
        public void Load(BowTieCaseFile caseFile, Type type, IEnumerable<Entity> entitiesOfType, bool addNoneEntityChoice, bool multiSelect)
        {
            // _caseFile must be set before CreateColumnDefinitions, which passes it to the entity
            // constructor, and _columns must exist before RebuildList, whose row builders read
            // _columns.Length.
            this._caseFile = caseFile;
            this._addNoneChoice = addNoneEntityChoice;
            this._multiSelect = multiSelect;

            _entType = type;
            _columns = CreateColumnDefinitions(_entType);

            // Unlike the other Load overload, the tree is built only from the given entities
            // rather than from the whole case file.
            _entityTree = BuildEntityTree(caseFile, entitiesOfType, _entType);
            _flatEntities = EntityUtility.Inst.GetFlatListFromItems(_entityTree, _entType);
            _entitiesListView.AllowMultiSelect = _multiSelect;
            RebuildList();
            ApplyStoredViewState();
        }

        /// <summary>
        /// Initialize this control
        /// </summary>
        /// <param name="caseFile"></param>
        /// <param name="addNoneEntityChoice">indicates if the none choice should be added</param>
        /// <param name="multiSelect">indicates if multiselect should be allowed in the control</param>
        public void Load<T>(BowTieCaseFile caseFile, bool addNoneEntityChoice, bool multiSelect) where T : Entity
        {
            var type = typeof(T);
            // Delegates to the overload that builds the tree from the whole case file.
            Load(caseFile, type, addNoneEntityChoice, multiSelect);
        }

        internal void SelectNullValueItem() {
            // Scans only the top-level rows and selects the first entity of exactly _entType whose
            // IsNullValue is true; child rows are not searched.
            foreach (var item in _entitiesListView.Items) {
                var il = item as ClvItem;
                var ent = il.Tag as Entity;
                if (ent != null && ent.GetType() == _entType && ent.IsNullValue) {
                    il.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Initialize this control
        /// </summary>
        /// <param name="caseFile"></param>
        /// <param name="type"> type of entity to choose. This type and its children will be enabled 
        /// (after this control has been built, subsequent changes to caseFile will not cause
        ///  the collection of items displayed in the tree to be updated)</param>
        /// <param name="addNoneEntityChoice">indicates if the none choice should be added</param>
        /// <param name="multiSelect">indicates if multiselect should be allowed in the control</param>
        public void Load(BowTieCaseFile caseFile, Type type, bool addNoneEntityChoice, bool multiSelect) {
            this._caseFile = caseFile;
            this._addNoneChoice = addNoneEntityChoice;
            this._multiSelect = multiSelect;

            _entType = type;
            _columns = CreateColumnDefinitions(_entType);

            // The tree comes from the whole case file, with leaves of the requested type.
            _entityTree = BuildEntityTree(caseFile, type);
            _flatEntities = EntityUtility.Inst.GetFlatListFromItems(_entityTree, _entType);
            _entitiesListView.AllowMultiSelect = _multiSelect;
            RebuildList();
            ApplyStoredViewState();
        }

        private void RebuildList() {
            // f becomes true when any root node has children, meaning a tree view is worthwhile.
            var f = false;

            foreach (var item in _entityTree) {
                if (item.Items.Any()) {
                    f = true;
                    break;
                }
            }

            // With no nested items the show-all box has no effect, so it is disabled; when it is
            // checked, the list is shown flat even if a tree exists.
            _checkBoxShowAllSubTree.Enabled = f;
            if (_checkBoxShowAllSubTree.Checked)
                f = false;

            _allowTreeView = f;

            _buttExpand.Visible = f;
            _buttExpand.Enabled = f;
            _buttCollapse.Visible = f;
            _buttCollapse.Enabled = f;

            _entitiesListView.ShowPlusMinus = f;
            _entitiesListView.ShowRootTreeLines = f;
            _entitiesListView.ShowTreeLines = f;

            // The current selection is captured before the rows are cleared so it can be restored
            // on the new rows afterwards; only entities of exactly _entType are kept.
            var currentSelections = new List<Entity>();
            foreach (var item in _entitiesListView.SelectedItems) {
                var entity = item.Tag as Entity;
                if (entity != null) {
                    if (entity.GetType() == _entType)
                        currentSelections.Add(entity);
                }
            }

            _entitiesListView.BeginUpdate();
            _entitiesListView.Items.Clear();
            _entitiesListView.Columns.Clear();
            // In tree mode an extra leading "Item" column holds the node text; CreateItem detects
            // it because Columns.Count then exceeds _columns.Length.
            if (f)
                _entitiesListView.Columns.Add(new ClvColumnHeader("Item"));
            _entitiesListView.Columns.AddRange(CreateColumnHeaders());
            ClvItem[] items = null;

            if (f) {
                items = CreateTreeItems(_entityTree, _entitiesListView.Columns.Count);
            } else {
                items = CreateFlatItems(_flatEntities, _entitiesListView.Columns.Count);
            }

            // The "none" row is added before the entity rows, so it sits first unless sorting
            // moves it.
            if (_addNoneChoice) {
                _entitiesListView.Items.Add(CreateNoneItem());
            }

            foreach (var item in items) {
                _entitiesListView.Items.Add(item);

                item.ExpandRecursive();
            }

            // Re-sorts only when sort columns are already set on the list view.
            if (_entitiesListView.SortColumns.Length > 0)
                _entitiesListView.Sort(false);


            // The filter is reapplied before EndUpdate so the rebuilt rows honour the current
            // search terms.
            _entitiesListView.ReapplyFilter();
            _entitiesListView.EndUpdate();

            // Colouring runs after the rows are in place, recursing into every tree node.
            DimUnselectableItems();
            
            _entitiesListView.SelectedItems.Clear();
            ReselectEntities(_entitiesListView.Items, currentSelections);
        }


        /// <summary>
        /// Recolours the rows that cannot be picked across the whole tree.
        /// </summary>
        private void DimUnselectableItems() {
            foreach (ClvItem item in _entitiesListView.Items) {
                DimUnselectableItems(item);
            }
        }


        private void DimUnselectableItems(ClvItem item) {
            // The "none" row is never dimmed; every other row without an entity of exactly
            // _entType gets SteelBlue text, including ancestor rows, whose Tag is null.
            if (!(_addNoneChoice) || !(item.Tag is string) || 
                              (string)item.Tag != NoneItemTag) {
                var entity = item.Tag as Entity;
                if (entity == null || entity.GetType() != _entType) { //if the entity is the correct type, dont dim text. These should be selectable.
                    var dimColour = System.Drawing.Color.SteelBlue;
                    var backDimColour = Color.Empty; //if you don't use Color.Empty your dimmed rows will show a back colour
                    foreach (var si in item.SubItems) {
                        si.ForeColor = dimColour;
                        si.BackColor = backDimColour;
                    }
                }
            }

            // Children are visited whether or not the parent was dimmed.
            foreach (ClvItem child in item.Items) {
                DimUnselectableItems(child);
            }
        }

        /// <summary>
        /// Build a tree with the leaf nodes being of the correct type
        /// </summary>
        /// <param name="caseFile"></param>
        /// <param name="itemTagType"></param>
        /// <returns></returns>
        private List<EntityItem> BuildEntityTree(BowTieCaseFile caseFile, Type itemTagType) {
            var entitiesInTree = new List<EntityItem>();
            // Copies the nodes into a new list before trimming.
            foreach (var ei in EntityUtility.Inst.BuildExcerptTreeWithLeafsOfType(caseFile, itemTagType)) {
                entitiesInTree.Add(ei);
            }
            entitiesInTree = TrimSingleBranches(entitiesInTree, itemTagType);
            return entitiesInTree;
        }

        /// <summary>
        /// Build a tree with the leaf nodes being of the correct type
        /// </summary>
        /// <param name="caseFile"></param>
        /// <param name="itemTagType"></param>
        /// <returns></returns>
        private List<EntityItem> BuildEntityTree(BowTieCaseFile caseFile, IEnumerable<Entity> entitiesOfType, Type itemTagType) {
            var entitiesInTree = new List<EntityItem>();
            // The sequence is enumerated once into a list before the tree is built from it.
            var entNoDups = entitiesOfType.Cast<Entity>().ToList();
            foreach (var ei in EntityUtility.Inst.BuildExcerptTree(entNoDups)) {
                entitiesInTree.Add(ei);
            }
            entitiesInTree = TrimSingleBranches(entitiesInTree, itemTagType);
            return entitiesInTree;
        }

        /// <summary>
        /// Skips down through single-child chains of non-target nodes so the list starts where the
        /// choice begins.
        /// </summary>
        private List<EntityItem> TrimSingleBranches(List<EntityItem> entitiesInTree, Type itemTagType) {
            //if there is a single enitity at the bottom of the tree of the correct type, 
            // dont show the extraneous enitities that point the way to the item
            var eiSingle = entitiesInTree;
            // Example: one root of another type whose only child is another non-target node
            // holding entities A and B; the loop descends twice and returns [A, B]. The loop stops
            // at a list with more than one node, with none, or whose single node has the target
            // type.
            while (eiSingle.Count == 1 && eiSingle.First().Tag.GetType() != itemTagType) {
                eiSingle = eiSingle.First().Items;
            }

            var entitiesInTreeClean = eiSingle; //use the single entity trimmed tree
            return entitiesInTreeClean;
        }

        /// <summary>
        /// Builds a throwaway instance of the entity type only to ask it for its column layout; the
        /// type needs a public constructor taking the case file, or Activator.CreateInstance
        /// throws.
        /// </summary>
        private AbstractListViewColumn[] CreateColumnDefinitions(Type type) {
            var dummyEntity = (Entity)Activator.CreateInstance(type, _caseFile);
            return dummyEntity.CreateColumnHeaders();
        }

        private ClvColumnHeader[] CreateColumnHeaders() {
            return ListItemHelper.ToColumnHeaders(_columns); 
        }

        private ClvItem[] CreateTreeItems(List<EntityItem> entitiesInTree, int columnCount) {
            var cli = new List<ClvItem>();
            foreach (var ei in entitiesInTree) {
                cli.Add(CreateTreeItem(ei, _entType, columnCount));
            }
            return cli.ToArray();
        }

        /// <summary>
        /// Items of subtypes are left out because the type check is exact.
        /// </summary>
        private ClvItem[] CreateFlatItems(IEnumerable<Entity> entitiesOfType, int columnCount) {
            var cli = new List<ClvItem>();

            foreach (var e in entitiesOfType) {
                if (e.GetType() == _entType) {
                    var item = CreateItem(e, _entType, columnCount);
                    cli.Add(item);
                }
            }

            return cli.ToArray();
        }

        /// <summary>
        /// Builds one row: entities assignable to type get full column data and their entity as
        /// Tag, others get only their text and no Tag, which later marks them as unselectable.
        /// </summary>
        private ClvItem CreateItem(Entity ent, Type type, int columnCountToPopulate) {
            var offsetImage = 0;
            ClvItem item;
            var isOfType = type.IsAssignableFrom(ent.GetType());
            if (isOfType) {
                item = ListItemHelper.ToClvItem(ent.CreateListViewItem());
                // Example: with 3 entity columns in tree mode, Columns.Count is 4, so the entity's
                // text is inserted at position 0 to fill the leading "Item" column.
                if (columnCountToPopulate > _columns.Length)
                    item.SubItems.Insert(0, new ClvSubItem(ent.Text));
                item.Tag = ent;

                // The lock image offset applies only to matching rows of a read-only case file
                // that are themselves read-only.
                if (ent.OwningBowTieCaseFile.IsReadOnly && ent.IsReadOnly) {
                    offsetImage = Icons.Inst.OffsetLock;
                }
            } else {
                item = new ClvItem(ent.Text);
            }

            // Read-only entities in a read-only case file are shown in italics whether or not they
            // match the type.
            if (ent.OwningBowTieCaseFile.IsReadOnly && ent.IsReadOnly)
                item.Font = new Font(item.Font, FontStyle.Italic);

            foreach (var si in item.SubItems) {
                // Sub-items whose text equals the "no value assigned" resource string, ignoring
                // case, are shown blank.
                if (string.Compare(si.Text, ResourceStrings.ChooseEntityControl_NoValueAssigned, true) == 0)
                    si.Text = "";
            }

            // Pads the row with empty sub-items up to the requested column count so every column
            // has a cell.
            for (var i = item.SubItems.Count; i < columnCountToPopulate; i++) {
                item.SubItems.Add(new ClvSubItem());
            }

            // The entity's tree image index plus the lock offset, which is 0 unless set above; the
            // same index is used when selected.
            var index = (int) ent.TreeViewImageIndex + offsetImage;

            item.ImageIndex = index;
            item.SelectedImageIndex = index;
            
            return item;
        }

        private ClvItem CreateNoneItem() {
            var item = new ClvItem();
            // The string tag marks this row; selection and result methods recognise it by
            // comparing with NoneItemTag.
            item.Tag = NoneItemTag;
            item.Text = TextConstants.NoText + ResourceStrings.ChooseEntityControl_None + TextConstants.NoText_2;
            // An image index of -1 leaves the row without an image.
            item.ImageIndex = -1;
            item.SelectedImageIndex = -1;
            // Pads to the entity column count from _columns, not to the list view's column count.
            for (var i = item.SubItems.Count; i < _columns.Length; i++) {
                item.SubItems.Add("");
            }
            return item;
        }

        private ClvItem CreateTreeItem(EntityItem ei, Type type, int columnsCountToPopulate) {
            var item = CreateItem(ei.Tag, type, columnsCountToPopulate);

            // Nodes that are not of exactly the target type draw their image disabled; this
            // includes subtype entities, which CreateItem still tags.
            if (ei.Tag != null && ei.Tag.GetType() != type)
                item.DrawImageDisabled = true;

            foreach (var i in ei.Items) {
                item.Items.Add(CreateTreeItem(i, type, columnsCountToPopulate));
            }
            return item;
        }

        /// <summary>
        /// Walks the whole tree and reselects rows whose entity is in currentSelections; each match
        /// is removed from the list, so an entity appearing at several nodes is reselected only at
        /// the first one visited.
        /// </summary>
        private void ReselectEntities(ClvItemCollection clis, List<Entity> currentSelections) {
            if (currentSelections == null) return;
            if (!currentSelections.Any())
                return;

            if (clis.Count == 0) return;
            foreach (ClvItem item in clis) {
                var entTag = item.Tag as Entity;
                if (entTag != null) {
                    if (currentSelections.Contains(entTag)) {
                        item.Selected = true;
                        currentSelections.Remove(entTag);
                    }
                }
                ReselectEntities(item.Items, currentSelections);
            }
        }

        #region filtering

        private void OnSearchTextBox(object sender, EventArgs e) {
            if (_dontDoFilter)
                return;

            // The search text is split into terms; a null or empty result makes the text filter
            // accept every row.
            _matchFilter.SearchTerms = QueryParser.GetSearchTerms(_searchTextBox.Text);

            _entitiesListView.ReapplyFilter();
        }

        private void OnCheckBoxShowAll(object sender, EventArgs e) {
            if (!_dontDoFilter) {
                // View state is saved under the key of the current mode before s_showAll changes,
                // so each mode keeps its own column widths and sort.
                SaveViewState();
                s_showAll = _checkBoxShowAllSubTree.Checked;
                RebuildList();
                // After rebuilding, widths and sort stored for the new mode are restored.
                RefilterEntityList();
            }
        }

        public void SaveViewStateIfBound() {
            // _entType is null until Load has run, and SaveViewState needs its FullName.
            if (_entType == null)
                return;

            SaveViewState();
        }

        private void SaveViewState() {
            // The store key adds TextConstants.All in show-all mode, so flat and tree layouts are
            // saved separately, per entity type name.
            var typeName = "";
            if (s_showAll == true) {
                typeName = TextConstants.All;
            }

            ViewStateStore.Instance.SaveColumnWidths(_entitiesListView,
                TextConstants.NoItemsOfThePro + typeName, _entType.FullName);
            ViewStateStore.Instance.CaptureSort(_entitiesListView,
                TextConstants.NoItemsOfThePro + typeName, _entType.FullName);
        }

        private void ApplyStoredViewState() {
            // Widths and sort are restored using the key for the current show-all mode.
            RefilterEntityList();
        }

        private void RefilterEntityList() {
            var typeName = "";
            if (s_showAll == true) {
                typeName = TextConstants.All;
            }

            ViewStateStore.Instance.TryRestoreColumnWidths(_entitiesListView,
                TextConstants.NoItemsOfThePro + typeName, _entType.FullName);
            ViewStateStore.Instance.RestoreSort(_entitiesListView,
                TextConstants.NoItemsOfThePro + typeName, _entType.FullName);
        }

        /// <summary>
        /// Yields lazily, so the result reflects the selection at the time it is enumerated; only
        /// rows whose IsFiltered is true and whose Tag is an entity of exactly _entType are
        /// returned, and the "none" row is skipped.
        /// </summary>
        public IEnumerable<Entity> GetSelectedEntities() {
            foreach (var item in _entitiesListView.SelectedItems) {
                if (item.IsFiltered) {
                    if (item.Tag is string) {
                        if ((string)item.Tag == NoneItemTag)
                            continue;
                    }
                    if ((item.Tag as Entity)?.GetType() == _entType)
                        yield return (Entity)item.Tag;
                }
            }
        }

        /// <summary>
        /// True when a row with IsFiltered set and tagged with NoneItemTag is selected.
        /// </summary>
        private bool SelectedNoneOption() {
            foreach (var item in _entitiesListView.SelectedItems) {
                if (item.IsFiltered) {
                    if (item.Tag is string) {
                        if ((string)item.Tag == NoneItemTag)
                            return true;
                    }
                }
            }
            return false;
        }

        public bool HasSelection {
            get {
                // && binds tighter than ||, so the "none" row counts only when the none choice was
                // enabled in Load.
                return GetSelectedEntities().Any() || _addNoneChoice && SelectedNoneOption();
            }
        }

        /// <summary>
        /// Singleselect valid Entity
        /// </summary>
        public Entity SelectedEntity {
            get {
                // With multi-select, the first selected valid entity in SelectedItems order is
                // returned; null when nothing valid is selected.
                IEnumerable<Entity> baseEntityList = GetSelectedEntities();
                if (!(baseEntityList.Any()))
                    return null;
                else
                    return baseEntityList.First();
            }
        }

        /// <summary>
        /// Clears current selected items
        /// </summary>
        public void ClearSelection() {
            var d = _dontDoFilter;
            // Any selection event raised by the clear is ignored, so SelectionChanged is not
            // raised for it.
            _dontDoFilter = true;
            _entitiesListView.SelectedItems.Clear();
            _dontDoFilter = d;
        }

        /// <summary>
        /// Display selected items
        /// </summary>
        public void SelectEntities(IEnumerable<Entity> baseEntityList) {
            bool isCurrentUpdate = _dontDoFilter;
            _dontDoFilter = true; //dont do filtering
            ClearSelection();
            // The sequence is copied into a list because the recursive helper removes entities
            // from it as they are found.
            SelectEntities(_entitiesListView.Items, baseEntityList.ToList());
            _dontDoFilter = isCurrentUpdate;
        }

        /// <summary>
        /// Selects rows tagged with the wanted entities of exactly _entType, descending into
        /// children; found entities are removed from the list, so each is selected once.
        /// </summary>
        private void SelectEntities(ClvItemCollection items, List<Entity> entitiesToSelect) {
            if (entitiesToSelect.Count > 0) {
                foreach (var item in items) {
                    var entTag = item.Tag as Entity;
                    if (entTag != null && entTag.GetType() == _entType) { //don't show the the item if it isn't the correct type
                        if (entitiesToSelect.Contains(entTag)) {
                            item.Selected = true;
                            entitiesToSelect.Remove(entTag);
                            // The break ends only this level's loop; deeper calls stop through the
                            // Count check at their start.
                            if (entitiesToSelect.Count == 0) { //no point searching anymore, everything is already selected
                                break;
                            }
                        }
                    }
                    SelectEntities(item.Items, entitiesToSelect);
                }
            }
        }

#endregion //filtering

        #region events
        /// <summary>
        /// Expands every top-level row and all of its descendants.
        /// </summary>
        private void OnExpandAll(object sender, EventArgs e) {
            foreach (var itemCLV in _entitiesListView.Items) {
                itemCLV.ExpandRecursive();
            }
        }

        /// <summary>
        /// Collapses every top-level row and all of its descendants.
        /// </summary>
        private void OnCollapseAll(object sender, EventArgs e) {
            foreach (var itemCLV in _entitiesListView.Items) {
                itemCLV.CollapseRecursive();
            }
        }

        /// <summary>
        /// Event raised when a new selection occurs in the list view
        /// </summary>
        public event EventHandler SelectionChanged;

        private void OnSelectionChanged() {
            // The delegate is copied first so a handler removed between the null check and the
            // call cannot cause a null reference.
            var change = SelectionChanged;
            if (change != null) {
                change(this, new EventArgs());
            }    
        }

        /// <summary>
        /// Event raised when user double clicks entity list
        /// </summary>
        public event EventHandler EntityChosen;

        private void OnEntityDoubleClicked(object sender, EventArgs e) {
            // Double-click chooses only in single-select mode and only when a valid entity or the
            // "none" row is selected.
            if (_multiSelect == false) {
                if (HasSelection)
                    OnEntityChosen();
            }
        }


        private void OnEntityChosen() {
            var listDoubleClicked = EntityChosen;
            if (listDoubleClicked != null) {
                listDoubleClicked(this, new EventArgs());
            }
        }
        #endregion

    }
}
