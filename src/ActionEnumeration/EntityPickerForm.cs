using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using EntityItem = Tordaza.BowTieXP.Data.EntityUtility.EntityItem;

namespace ActionEnumeration
{
    internal sealed partial class EntityPickerForm : Form
    {
        /// <summary>
        /// Filled by FilterChanged. It holds the result the caller reads after OK.
        /// </summary>
        public readonly List<Entity> FilteredEntities = new List<Entity>();
        private BowTieCaseFile _bowtie;

        private System.Type _type;
        private ReadOnlyCollection<Entity> _filtered_bowties = null;
        private List<EntityItem> items1 = null;
        private AbstractListViewColumn[] _column_definition = null;
        private CompositeFilter _cf = new CompositeFilter();
        /// <summary>
        /// These instance initializers may use _matchOptions even though it is declared later,
        /// because static fields are set before any instance is built.
        /// </summary>
        private TextSearchFilter _sf2 = new TextSearchFilter(_matchOptions);
        private SubItemSearchFilter _sf = new SubItemSearchFilter(_matchOptions);
        private bool initialised = true;

        private static readonly TextMatchOptions _matchOptions = new TextMatchOptions();
        /// <summary>
        /// Static, so the flat-list choice carries over to later dialogs of this type in the same
        /// process.
        /// </summary>
        private static bool _showFlatList = false;

        public EntityPickerForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();

            m_clvListView1.SelectedItemsChanged += m_clvListView1_SelectedItemsChanged;

            // Loads the images for the DPI the form starts at.
            AdjustDpiResources(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            // Reloads the button images and the tree image list at the new DPI.
            AdjustDpiResources(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void AdjustDpiResources(int dpiOld, int dpiNew)
        {
            this.m_Star_Button.UpdateOptionalImageFromSvg(24);
            this.m_Help_Button.UpdateOptionalImageFromSvg(24);
            this.m_Help_Label.UpdateOptionalImageFromSvg(16);

            m_clvListView1.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
        }


        public bool MultiSelect
        {
            get { return m_clvListView1.AllowMultiSelect; }
            set { m_clvListView1.AllowMultiSelect = value; }
        }

        public void Populate(Type init_expand_type, Type picked_leaftype_type, bool allowMultipleSelections, string title = "")
        {
            this.Text = title;
            MultiSelect = allowMultipleSelections;

            _bowtie = Config.Inst.CurrentFile;
            this._type = picked_leaftype_type;

            this.items1 = EntityUtility.Inst.BuildExcerptTreeWithLeafsOfType(this._bowtie, init_expand_type);

            ProcessAndShow();
        }

        public void Populate<ET>(IEnumerable<ET> init_expand_entities, System.Type picked_leaftype_type, bool allowMultipleSelections, string title = "")
            where ET : Entity
        {
            this.Text = title;
            MultiSelect = allowMultipleSelections;

            _bowtie = Config.Inst.CurrentFile;
            this._type = picked_leaftype_type;

            List<Entity> list = init_expand_entities.Cast<Entity>().ToList();
            this.items1 = EntityUtility.Inst.BuildExcerptTree(list);

            ProcessAndShow();
        }

        private void ProcessAndShow()
        {
            // Stays false while the dialog is being filled, so the CheckedChanged raised by
            // setting the checkbox below neither saves view state nor rebuilds the rows.
            this.initialised = false;

            // Clears FilteredEntities and disables OK before the rows are built.
            this.FilterChanged();
            this.m_FlatList_CheckBox.Checked = _showFlatList;

            _cf.Filters.Clear();
            _cf.Filters.Add(_sf2);

            this.SkipSingleRoots();

			// Must be set before UpdateTreeList, because CreateHdrs and CreateCLVItemCore both
			// read it.
			this._column_definition = GetColumnDefinition(this._type);

			this._filtered_bowties = FilterEntities(this.items1);

			UpdateTreeList();

			// Runs after the rows and columns exist, so the restored widths and sort apply to the
			// columns now shown.
			RestoreViewState();
            this.initialised = true;
        }

        private ReadOnlyCollection<Entity> FilterEntities(List<EntityItem> items)
        {
            var entities = new List<Entity>();
            foreach (var item1 in items)
            {
                this.FilterEntities(item1, entities);
            }

            return entities.AsReadOnly();
        }

        private void FilterEntities(EntityUtility.EntityItem item, List<Entity> list)
        {
            // Matches exact type only, so subclasses of the picked type are not listed in flat
            // mode.
            if (item.Tag.GetType() == this._type)
                list.Add(item.Tag);

            foreach (EntityUtility.EntityItem item1 in item.Items)
            {
                this.FilterEntities(item1, list);
            }
        }

        private void SkipSingleRoots()
        {
            // Skipped roots are never of the picked type, so no pickable entity is lost. The loop
            // stops at an empty list, at several roots, or at a root of the picked type.
            while (this.items1.Count == 1 && this.items1[0].Tag.GetType() != this._type)
            {
                this.items1 = this.items1[0].Items;
            }
        }

        private Tordaza.Windows.Forms.ClvColumnHeader[] CreateHdrs()
        {
            return ListItemHelper.ToColumnHeaders(this._column_definition);
        }

        private ClvItem CreateCLVItem(EntityItem item, Type NodeType, int number_of_columns)
        {
            ClvItem item1 = this.CreateCLVItemCore(item.Tag, NodeType, number_of_columns);
            // Rows not of exactly the picked type are only there to show the path, so their images
            // are drawn disabled.
            if (item.Tag.GetType() != NodeType) item1.DrawImageDisabled = true;

            foreach (EntityItem child in item.Items)
            {
                item1.Items.Add(this.CreateCLVItem(child, NodeType, number_of_columns));
            }

            return item1;
        }

        private ClvItem CreateCLVItemCore(Entity ett, System.Type NodeType, int number_of_columns)
        {
            int lockIconOffset = 0;

            ClvItem item = null;

            // Entities assignable to the node type get the full row with all columns. Other
            // entities show only their text.
            if (NodeType.IsAssignableFrom(ett.GetType()))
            {
                item = ListItemHelper.ToClvItem(ett.CreateListViewItem());

                // True only when the tree's extra Path column is present. The entity text is put
                // first to fill it; for example, 3 defined columns plus Path gives 4, and the text
                // becomes cell 0.
                if (number_of_columns > this._column_definition.Length)
                {
                    item.SubItems.Insert(0, new ClvSubItem(ett.Text));
                }

                item.Tag = ett;
                // The lock image and the italic font below apply only when both the case file and
                // the entity are read-only.
                if (ett.OwningBowTieCaseFile.IsReadOnly && ett.IsReadOnly)
                {
                    lockIconOffset = Icons.Inst.OffsetLock;
                }
            }
            else
            {
                item = new ClvItem(ett.Text);
            }

            if (ett.OwningBowTieCaseFile.IsReadOnly && ett.IsReadOnly)
                item.Font = new Font(item.Font, FontStyle.Italic);

            foreach (var si in item.SubItems)
            {
                // The no-value placeholder is matched ignoring case and shown as a blank cell.
                if (string.Compare(si.Text, UiText.NoValueAssigned, true) == 0)
                    si.Text = "";
            }
            // Pads the row so it has one cell for every column.
            while (item.SubItems.Count < number_of_columns)
                item.SubItems.Add(new ClvSubItem());

            // The lock offset moves the index to the locked version of the entity's image.
            var img_ix = (int)ett.TreeViewImageIndex + lockIconOffset;
            item.ImageIndex = img_ix;
            item.SelectedImageIndex = img_ix;
            return item;
        }

        /// <summary>
        /// Makes the rows of the tree view, one per root item.
        /// </summary>
        private ClvItem[] MakeRows(List<EntityItem> items, int number_of_columns)
        {
            List<ClvItem> list = new List<ClvItem>();
            foreach (EntityItem item in items)
            {
                list.Add(this.CreateCLVItem(item, _type, number_of_columns));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Makes the rows of the flat list, one per entity of the picked type.
        /// </summary>
        private ClvItem[] MakeRows(IEnumerable<Entity> items, int number_of_columns)
        {
            List<ClvItem> list = new List<ClvItem>();
            foreach (var item in items)
            {
                if (item.GetType() == _type)
                {
                    ClvItem item1 = this.CreateCLVItemCore(item, _type, number_of_columns);
                    list.Add(item1);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// <para>
        /// This function assesses whether <paramref name="tvLstCollection"/> contains
        /// an element corresponding to <paramref name="items"/>.  If this is
        /// the case, the entry in <paramref name="tvLstCollection"/> is selected.
        /// </para>
        /// <para>
        /// It is recursive, assessing whether the sub-items of <paramref name="items"/>
        /// are selections in the <see cref="ClvItemCollection"/> of collection of  child nodes
        /// in <see cref="ClvItem"/>.
        /// </para>
        /// </summary>
        private void EnsureListReflectsJustSelectedEntities(ClvItemCollection tvLstCollection, List<Entity> items)
        {
            if (items == null) return;

            if (!items.Any()) return;
            if (tvLstCollection.Count == 0) return;

            foreach (ClvItem listed_item in tvLstCollection)
            {
                Entity taggedEntity = listed_item.Tag as Entity;
                if (taggedEntity != null)
                {
                    if (items.Contains(taggedEntity))
                    {
                        listed_item.Selected = true;
                        // Matched entities are removed from the caller's list, so each one is
                        // selected only once, and the empty check above ends the walk early once
                        // all are found.
                        items.Remove(taggedEntity);
                    }
                }

                this.EnsureListReflectsJustSelectedEntities(listed_item.Items, items);

            }
        }

        private AbstractListViewColumn[] GetColumnDefinition(System.Type type)
        {
            // The picked type needs a constructor that takes the case file. A throwaway instance
            // is built only to get its column headers.
            var ex = (Entity)System.Activator.CreateInstance(type, this._bowtie);
            return ex.CreateColumnHeaders();
        }
        private void SelectAll(object sender, EventArgs e)
        {
            // Runs on every change to the filter text. FilteredEntities is then recomputed,
            // because filtering changes which selected rows count.
            this._sf2.SearchTerms = QueryParser.GetSearchTerms(this.m_FilterText.Text);
            this.m_clvListView1.SetFilter(_cf);
            this.FilterChanged();
        }

        private void RestoreViewState()
        {
            UpdateFilter();
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            if (!this.initialised) return;

            // Saves widths and sort under the key of the mode being left, before _showFlatList
            // flips, so the tree and flat layouts each keep their own settings.
            this.SaveFilterState();
            _showFlatList = this.m_FlatList_CheckBox.Checked;
            this.UpdateTreeList();
            this.UpdateFilter();
        }

        public void SaveViewState()
        {
            // _type is null when the form closes before Populate is called.
            if (this._type == null) return;
            this.SaveFilterState();
        }

        private void SaveFilterState()
        {
            // The key is "Filter" plus a suffix in flat mode. It must be built the same way in
            // UpdateFilter, or the saved state is not found.
            string bits = "";
            if (_showFlatList) bits = StringTable.GetResourceString(3675);

            ViewStateStore.Instance.SaveColumnWidths(this.m_clvListView1, "Filter" + bits, this._type.FullName);
            ViewStateStore.Instance.CaptureSort(this.m_clvListView1, "Filter" + bits, this._type.FullName);

        }


        private void UpdateFilter()
        {
            string bits = "";
            if (_showFlatList) bits = StringTable.GetResourceString(3675);
            ViewStateStore.Instance.TryRestoreColumnWidths(this.m_clvListView1, "Filter" + bits, this._type.FullName);
            ViewStateStore.Instance.RestoreSort(this.m_clvListView1, "Filter" + bits, this._type.FullName);

        }

        private void UpdateTreeList()
        {
            // Shows a tree only if some root has children. Otherwise the flat-list checkbox is
            // disabled and the rows are flat.
            bool showTree = false;
            foreach (EntityItem item in this.items1)
            {
                if (item.Items.Any())
                {
                    showTree = true;
                    break;
                }
            }

            if (!showTree)
            {
                this.m_FlatList_CheckBox.Enabled = false;
            }
            else
            {
                this.m_FlatList_CheckBox.Enabled = true;
                // A checked flat-list box overrides the tree.
                if (this.m_FlatList_CheckBox.Checked) showTree = false;
            }

            this.m_Help_Button.Enabled = showTree;
            this.m_Star_Button.Enabled = showTree;
            this.m_clvListView1.ShowPlusMinus = showTree;
            this.m_clvListView1.ShowRootTreeLines = showTree;
            this.m_clvListView1.ShowTreeLines = showTree;

            // The selection is read before the items are cleared, so it can be reapplied after the
            // rebuild. Only entities of exactly the picked type are kept.
            List<Entity> selected = new List<Entity>();
            foreach (ClvItem si in this.m_clvListView1.SelectedItems)
            {
                Entity entity = si.Tag as Entity;
                if (entity != null)
                {
                    if (entity.GetType() == this._type) selected.Add(entity);
                }
            }

            this.m_clvListView1.BeginUpdate();
            this.m_clvListView1.Items.Clear();
            this.m_clvListView1.Columns.Clear();

            if (showTree)
                this.m_clvListView1.Columns.Add(new ClvColumnHeader(UiText.LinkAssignmentEditor_Path));

            this.m_clvListView1.Columns.AddRange(this.CreateHdrs());

            ClvItem[] rows = null;
            if (showTree)
            {
                // The column count is taken after the headers are added, so it includes the Path
                // column.
                rows = this.MakeRows(this.items1, this.m_clvListView1.Columns.Count);
            }
            else
            {
                rows = this.MakeRows(this._filtered_bowties, this.m_clvListView1.Columns.Count);
            }
            foreach (ClvItem item in rows)
            {
                m_clvListView1.Items.Add(item);
                // Every node starts fully expanded.
                item.ExpandRecursive();
            }

            if (this.m_clvListView1.SortColumns.Length != 0)
                this.m_clvListView1.Sort(false);

            this.m_clvListView1.EndUpdate();
            // Clears the selection left after the rebuild, so that only the entities captured
            // above are selected again.
            this.m_clvListView1.SelectedItems.Clear();

            this.EnsureListReflectsJustSelectedEntities(this.m_clvListView1.Items, selected);
        }

        private void EntityPickerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.SaveViewState();
        }

        private void m_clvListView1_SelectedItemsChanged(object sender, EventArgs e)
        {
            this.FilterChanged();
        }

        private void FilterChanged()
        {
            // OK is enabled only while at least one selected row with an entity tag has IsFiltered
            // set.
            this.FilteredEntities.Clear();
            this.m_Ok_Button.Enabled = false;
            foreach (ClvItem si in this.m_clvListView1.SelectedItems)
            {
                Entity entity = si.Tag as Entity;
                if (si.IsFiltered && entity != null)
                {
                    this.FilteredEntities.Add(entity);
                    this.m_Ok_Button.Enabled = true;
                }
            }
        }

        private void OkClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private sealed class CompositeFilter : IClvFilter
        {
            private readonly IList<IClvFilter> _filters = new List<IClvFilter>();

            public CompositeFilter()
            {
            }

            public IList<IClvFilter> Filters
            {
                get { return _filters; }
            }

            /// <summary>
            /// A row belongs only if every filter accepts it. An empty filter list accepts every
            /// row.
            /// </summary>
            public bool Belongs(ClvItem item)
            {
                foreach (IClvFilter filter in _filters)
                {
                    if (!filter.Belongs(item)) return false;
                }
                return true;
            }
        }

        private sealed class TextSearchFilter : IClvFilter
        {
            private TextMatchOptions _options;

            public TextSearchFilter(TextMatchOptions options)
            {
                this._options = options;
            }

            public string[] SearchTerms { get; set; }

            public bool Belongs(ClvItem item)
            {
                if (item == null) return false;
                // With no search terms, every row passes.
                if (SearchTerms == null || SearchTerms.Length == 0) return true;
                if (item.SubItems.Count == 0) return false;
                return Matches(item);
            }

            private bool Matches(ClvItem item)
            {
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    string text = item.SubItems[i].Text;
                    StringMatch[] matches = EntitySearch.SearchText(text, _options, SearchTerms);
                    if (matches.Length != 0) return true;
                }

                // A row also matches when any descendant matches, so the ancestors of a match stay
                // visible.
                foreach (ClvItem child in item.Items)
                {
                    if (Matches(child)) return true;
                }

                return false;
            }
        }

        private sealed class SubItemSearchFilter : IClvFilter
        {
            private TextMatchOptions _options;

            public SubItemSearchFilter(TextMatchOptions options)
            {
                this._options = options;
            }

            public string[] SearchTerms { get; }

            public bool Belongs(ClvItem item)
            {
                if (item == null) return false;
                if (SearchTerms == null || SearchTerms.Length == 0) return true;
                if (item.SubItems.Count == 0) return false;

                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    string text = item.SubItems[i].Text;
                    StringMatch[] matches = EntitySearch.SearchText(text, _options, SearchTerms);
                    if (matches.Length != 0) return true;
                }
                return false;
            }
        }

    }
}
