using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using EntityItem = Tordaza.BowTieXP.Data.EntityUtility.EntityItem;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Picks one entity of a single exact type, or "none", from a case file tree with a text
    /// filter.
    /// </summary>
    internal sealed class EntitySelectionForm : Form
    {
        private Type assignableType;
        private ClvListView lvEntities;
        private ClvColumnHeader chEntity;
        private Panel pnlButtons;
        private Panel pnlTitle;
        private Button btnCancel;
        private Button btnOk;
        private Label lblTitle;
        private Panel pnlFilter;
        private PictureBox picFilterOverlay;
        private TextBox tbFilter;
        private Button btnCollapseAll;
        private Button btnExpandAll;
        private bool changeEnabled = false;
        private readonly List<Entity> entitiesToShow = new List<Entity>();
        private readonly Dictionary<Entity, ClvItem> clvEntityMap = new Dictionary<Entity, ClvItem>();
        private Entity initialEntity = null;
        private Entity selectedEntity = null;
        private readonly TextFilter filter = new TextFilter();
        private IContainer components = null;

        public EntitySelectionForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();

            // Runs once with equal old and new DPI because OnDpiChanged only fires on later
            // changes, and images and the overlay need setting at start.
            HandleDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }


#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);

            HandleDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void HandleDpiChanged(int oldDpi, int newDpi)
        {
            lvEntities.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
            btnCollapseAll.UpdateOptionalImageFromSvg(24);
            btnExpandAll.UpdateOptionalImageFromSvg(24);
            picFilterOverlay.UpdateOptionalImageFromSvg(16);

            UpdateFilterOverlayLayout();
        }
        private void UpdateFilterOverlayLayout(bool? forceOverlayVisible = null)
        {
            // Two pixels at 96 DPI, scaled, e.g. 4 px at 192 DPI, which puts the overlay 4 px from
            // the right edge and 2 px down.
            int padding = this.From96Dpi(2);
            picFilterOverlay.Location = new Point(
                tbFilter.Location.X + tbFilter.Width - picFilterOverlay.Width - padding,
                tbFilter.Location.Y + padding / 2);

            bool isVisible = tbFilter.Text == "";

            // A passed value replaces the focus test. Leave passes true, so only the empty-text
            // check applies.
            if (forceOverlayVisible.HasValue)
                isVisible = isVisible && forceOverlayVisible.Value;
            else
                isVisible = isVisible && !tbFilter.Focused;

            picFilterOverlay.Visible = isVisible;
        }
        private void EntitySelectionForm_Closed(object sender, EventArgs e)
        {
            Tordaza.BowTieXP.Config.Inst.SaveSettings(this, StringTable.GetResourceString(319098));
            // These keys must match TryRestoreColumnWidths and RestoreSort in LoadEntities, or
            // saved state is never found.
            ViewStateStore.Instance.SaveColumnWidths(lvEntities, StringTable.GetResourceString(319173), StringTable.GetResourceString(319222));
            ViewStateStore.Instance.CaptureSort(lvEntities, StringTable.GetResourceString(319173), StringTable.GetResourceString(319222));
            ClearData();
        }

        public Entity SelectedEntity => selectedEntity;

        /// <summary>
        /// Fills the tree with the null value and the given entities that are in the case file tree
        /// and not missing lookups, then restores size, widths and sort.
        /// </summary>
        public void LoadEntities<TEntityType>(BowTieCaseFile bowTieCaseFile, IEnumerable<TEntityType> entitiesToAssign, TEntityType selectedEntity) where TEntityType : Entity
        {
            // Clears the previous load so the dialog can be reloaded; this also leaves
            // changeEnabled false until loading ends.
            ClearData();

            lvEntities.BeginUpdate();

            this.initialEntity = selectedEntity;
            this.assignableType = typeof(TEntityType);

            lblTitle.Text = "";
            if (this.assignableType == typeof(BowTieControl))
            {
                lblTitle.Text = bowTieCaseFile.ToTerm(UiText.SelectGlobalEntityDialog_AssignABowTieControlPGlobalBowTieControl);
            }

            // The null value goes first so the "none" row is offered and so CreateColumnHeaders
            // takes its headers from entitiesToShow[0].
            Entity nullValue = bowTieCaseFile.GetNullValueForType(this.assignableType);
            this.entitiesToShow.Add(nullValue);

            foreach (Entity entity in entitiesToAssign.Where(ee => !ee.IsMissingLookup && ee.IsPartOfCaseFileTree))
                this.entitiesToShow.Add(entity);

            CreateColumnHeaders();

            List<EntityItem> entitiesToInsert = EntityUtility.Inst.BuildExcerptTree(this.entitiesToShow);
            // Unwraps a chain of single top-level BowTieGroup nodes so the tree starts at the
            // first level with a real choice. The exact-type test skips subclasses of BowTieGroup.
            while (entitiesToInsert.Count == 1 && entitiesToInsert[0].Tag.GetType() == typeof(BowTieGroup))
                entitiesToInsert = entitiesToInsert[0].Items;

            AddEntitiesToTreeView(lvEntities.Items, entitiesToInsert);

            Config.Inst.LoadSettings(this, StringTable.GetResourceString(319098));

            if (lvEntities.Columns.Count > 0)
            {
                // Auto-size, then cap at 400 px, before the restore below, so widths saved at
                // close win over this default.
                lvEntities.Columns[0].AutoSizeWidth(true);
                if (lvEntities.Columns[0].Width > 400)
                    lvEntities.Columns[0].Width = 400;

                ViewStateStore.Instance.TryRestoreColumnWidths(lvEntities, StringTable.GetResourceString(319173), StringTable.GetResourceString(319222));
                ViewStateStore.Instance.RestoreSort(lvEntities, StringTable.GetResourceString(319173), StringTable.GetResourceString(319222));
            }

            lvEntities.EndUpdate();

            // Selection changes are handled only from here on, so selecting the initial entity
            // above doesn't reach the handler.
            changeEnabled = true;
        }
        private void CreateColumnHeaders()
        {
            if (this.entitiesToShow == null || this.entitiesToShow.Count == 0)
                return;

            Entity firstEntity = this.entitiesToShow[0];
            firstEntity.CreateColumnHeaders();
            lvEntities.Columns.AddRange(ListItemHelper.ToColumnHeaders(firstEntity.CreateColumnHeaders()));
            // The first column header is shown blank.
            if (lvEntities.Columns.Count > 0)
                lvEntities.Columns[0].Text = "";
        }
        private void ClearData()
        {
            changeEnabled = false;

            lvEntities.Items.Clear();
            lvEntities.Columns.Clear();
            this.clvEntityMap.Clear();
            this.entitiesToShow.Clear();
            this.initialEntity = null;
            this.assignableType = null;
            btnOk.Enabled = false;
        }


        /// <summary>
        /// Recursively adds rows. Only rows of the exact assignable type show entity data; the rest
        /// are grey placeholders.
        /// </summary>
        private void AddEntitiesToTreeView(ClvItemCollection itemsToAdd, List<EntityItem> excerptsToShow)
        {
            foreach (EntityItem entityItem in excerptsToShow)
            {
                EntityItem copyOfEntityItem = entityItem;
                Entity entity = copyOfEntityItem.Tag;

                ClvItem clvItem;
                // Exact type match: rows of a subclass of TEntityType count as grey context rows
                // here and can't be selected, like group rows.
                if (entity.GetType() == this.assignableType)
                {
                    clvItem = ListItemHelper.ToClvItem(entity.CreateListViewItem());
                }
                else
                {
                    clvItem = new ClvItem();
                    // Pads placeholder rows to one cell per column so their cells line up with the
                    // columns and the filter's SubItems loop has every column to scan.
                    while (clvItem.SubItems.Count < lvEntities.Columns.Count)
                        clvItem.SubItems.Add(new ClvSubItem(""));
                }

                if (entity.IsNullValue)
                {
                    // The "none" row gets a fixed label, and its other cells are blanked.
                    clvItem.Text = UiText.ReportUpdateSettingsDialog_SelectNone;
                    for (int j = 1; j < clvItem.SubItems.Count; j++)
                        clvItem.SubItems[j].Text = "";
                }
                else
                    clvItem.Text = entity.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + entity.Text;

                // With no initial choice, or "none", the whole tree opens expanded. Otherwise
                // nodes stay collapsed except the path to the initial entity.
                clvItem.Expanded = (this.initialEntity == null || this.initialEntity.IsNullValue);
                clvItem.ImageIndex = (int)entity.TreeViewImageIndex;
                // A repeated entity overwrites its earlier row in the map.
                this.clvEntityMap[entity] = clvItem;
                itemsToAdd.Add(clvItem);
                if (entity.GetType() != this.assignableType)
                {
                    clvItem.SetItemRowColors(Color.FromArgb(85, 85, 85), Color.Transparent);
                }

                // Loads the parent items and expands their state so the entity is actually visible when the window opens
                ClvItem parentItem = clvItem.ParentItem;
                if (entity == this.initialEntity)
                {
                    clvItem.Selected = true;
                    for (; parentItem != null; parentItem = parentItem.ParentItem)
                    {
                        parentItem.Expanded = true;
                    }
                }
                // Adds next level of children nodes
                AddEntitiesToTreeView(clvItem.Items, copyOfEntityItem.Items);
            }
        }

        private void tbFilter_Enter(object sender, EventArgs e)
        {
            UpdateFilterOverlayLayout();
        }
        private void tbFilter_Leave(object sender, EventArgs e)
        {
            UpdateFilterOverlayLayout(true);
        }

        private void tbFilter_LocationChanged(object sender, EventArgs e)
        {
            UpdateFilterOverlayLayout();
        }

        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            UpdateFilterOverlayLayout();

            this.filter.FilterString = tbFilter.Text;
            ApplyFilter();
        }

        private void btnExpandAll_Click(object sender, EventArgs e)
        {
            if (lvEntities.Items.Count == 0)
                return;

            lvEntities.BeginUpdate();
            ExpandTreeNodesToShow(lvEntities.Items);
            lvEntities.EndUpdate();
        }

        private void ExpandTreeNodesToShow(ClvItemCollection itemCollection)
        {
            foreach (var clv in itemCollection)
            {
                clv.Expanded = true;
                ExpandTreeNodesToShow(clv.Items);
            }
        }

        private void btnCollapseAll_Click(object sender, EventArgs e)
        {
            if (lvEntities.Items.Count == 0)
                return;

            lvEntities.BeginUpdate();
            foreach (var clv in lvEntities.Items)
            {
                // Roots stay expanded so the first level remains visible. Below them everything
                // collapses except the ancestors of a selected row.
                clv.Expanded = true;
                CollapseTreeNodesNotNotSelected(clv.Items);
            }
            lvEntities.EndUpdate();
        }

        private void CollapseTreeNodesNotNotSelected(ClvItemCollection itemCollection)
        {
            foreach (var clv in itemCollection)
            {
                clv.Expanded = false;
                if (clv.Selected)
                {
                    // The parent was already collapsed before this row was reached, so
                    // re-expanding here keeps the selected row visible.
                    for (var parentItem = clv.ParentItem; parentItem != null; parentItem = parentItem.ParentItem)
                    {
                        parentItem.Expanded = true;
                    }
                }
                CollapseTreeNodesNotNotSelected(clv.Items);
            }
        }

        private void lvEntities_SelectedItemsChanged(object sender, EventArgs e)
        {
            if (!changeEnabled)
                return;

            if (lvEntities.SelectedItems != null)
            {
                //Remove the seleciton if it is not on the same EntityType.
                changeEnabled = false;
                // Copied with ToArray because deselecting changes SelectedItems during the loop.
                foreach (ClvItem item in lvEntities.SelectedItems.ToArray())
                    if (item.Tag?.GetType() != this.assignableType)
                        item.Selected = false;
                changeEnabled = true;
            }

            Entity entity = null;
            if (lvEntities.SelectedItems?.Any() == true)
            {
                var entityController = lvEntities.SelectedItems.FirstOrDefault(c => c.Tag != null && c.Tag.GetType() == this.assignableType);
                if (entityController != null)
                    entity = (Entity)entityController.Tag;
            }

            selectedEntity = entity;
            // OK is enabled only while a row of the assignable type is selected.
            btnOk.Enabled = entity != null;
        }

        private void ApplyFilter()
        {
            if (!string.IsNullOrEmpty(this.filter.FilterString))
            {
                lvEntities.SetFilter(this.filter);
            }
            else
            {
                lvEntities.SetFilter(null);
            }

            List<ClvItem> alteredSelections = new List<ClvItem>();
            // Rows whose IsFiltered is false are gathered first and deselected afterwards, so
            // SelectedItems isn't changed while it is enumerated.
            foreach (var item in lvEntities.SelectedItems)
            {
                if (!item.IsFiltered)
                    alteredSelections.Add(item);
            }
            foreach (var item in alteredSelections)
                item.Selected = false;

            lvEntities.BeginUpdate();
            filter.ExpandMatchingParents(lvEntities.Items);
            lvEntities.EndUpdate();

            lvEntities.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EntitySelectionForm));
            this.lvEntities = new ClvListView();
            this.chEntity = new ClvColumnHeader();
            this.pnlButtons = new Panel();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.pnlTitle = new Panel();
            this.lblTitle = new Label();
            this.pnlFilter = new Panel();
            this.picFilterOverlay = new PictureBox();
            this.tbFilter = new TextBox();
            this.btnCollapseAll = new Button();
            this.btnExpandAll = new Button();
            this.pnlButtons.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            ((ISupportInitialize)this.picFilterOverlay).BeginInit();
            this.SuspendLayout();
            // 
            // lvEntities
            // 
            this.lvEntities.AllowColumnReorder = true;
            this.lvEntities.AllowMultiColumnSort = true;
            this.lvEntities.AutoSizeLastColumn = true;
            this.lvEntities.Columns.AddRange(new ClvColumnHeader[] { this.chEntity });
            this.lvEntities.ColumnSortColor = Color.WhiteSmoke;
            resources.ApplyResources(this.lvEntities, StringTable.GetResourceString(2938));
            this.lvEntities.ExpandAndCollapseOnDoubleClick = false;
            this.lvEntities.HideSelection = false;
            this.lvEntities.Name = StringTable.GetResourceString(2938);
            this.lvEntities.NonReorderableColumnsFromLeft = 1;
            this.lvEntities.SelectionContainsIcon = true;
            this.lvEntities.ShowPlusMinus = true;
            this.lvEntities.ShowRootTreeLines = true;
            this.lvEntities.ShowTreeLines = true;
            this.lvEntities.VerticalScrollBarValue = 0;
            this.lvEntities.SelectedItemsChanged += new EventHandler(this.lvEntities_SelectedItemsChanged);
            // 
            // chEntity
            // 
            this.chEntity.BackColor = SystemColors.Control;
            this.chEntity.Tag = null;
            this.chEntity.Width = 446;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOk);
            resources.ApplyResources(this.pnlButtons, StringTable.GetResourceString(319283));
            this.pnlButtons.Name = StringTable.GetResourceString(319283);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, StringTable.GetResourceString(3913));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = StringTable.GetResourceString(3913);
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, StringTable.GetResourceString(148468));
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = StringTable.GetResourceString(148468);
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.pnlTitle, StringTable.GetResourceString(319304));
            this.pnlTitle.Name = StringTable.GetResourceString(319304);
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, StringTable.GetResourceString(160806));
            this.lblTitle.Name = StringTable.GetResourceString(160806);
            // 
            // pnlFilter
            // 
            this.pnlFilter.Controls.Add(this.picFilterOverlay);
            this.pnlFilter.Controls.Add(this.tbFilter);
            this.pnlFilter.Controls.Add(this.btnCollapseAll);
            this.pnlFilter.Controls.Add(this.btnExpandAll);
            resources.ApplyResources(this.pnlFilter, StringTable.GetResourceString(1495));
            this.pnlFilter.Name = StringTable.GetResourceString(1495);
            // 
            // picFilterOverlay
            // 
            this.picFilterOverlay.BackColor = SystemColors.Window;
            resources.ApplyResources(this.picFilterOverlay, StringTable.GetResourceString(4000));
            this.picFilterOverlay.Name = StringTable.GetResourceString(4000);
            this.picFilterOverlay.TabStop = false;
            this.picFilterOverlay.Tag = StringTable.GetResourceString(4027);
            // 
            // tbFilter
            // 
            resources.ApplyResources(this.tbFilter, StringTable.GetResourceString(3454));
            this.tbFilter.Name = StringTable.GetResourceString(3454);
            this.tbFilter.LocationChanged += new EventHandler(this.tbFilter_LocationChanged);
            this.tbFilter.TextChanged += new EventHandler(this.tbFilter_TextChanged);
            this.tbFilter.Enter += new EventHandler(this.tbFilter_Enter);
            this.tbFilter.Leave += new EventHandler(this.tbFilter_Leave);
            // 
            // btnCollapseAll
            // 
            resources.ApplyResources(this.btnCollapseAll, StringTable.GetResourceString(3548));
            this.btnCollapseAll.Name = StringTable.GetResourceString(3548);
            this.btnCollapseAll.Tag = StringTable.GetResourceString(3070);
            this.btnCollapseAll.UseVisualStyleBackColor = true;
            this.btnCollapseAll.Click += new EventHandler(this.btnCollapseAll_Click);
            // 
            // btnExpandAll
            // 
            resources.ApplyResources(this.btnExpandAll, StringTable.GetResourceString(3494));
            this.btnExpandAll.Name = StringTable.GetResourceString(3494);
            this.btnExpandAll.Tag = StringTable.GetResourceString(3134);
            this.btnExpandAll.UseVisualStyleBackColor = true;
            this.btnExpandAll.Click += new EventHandler(this.btnExpandAll_Click);
            // 
            // EntitySelectionForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lvEntities);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.pnlButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(319173);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Closed += new EventHandler(this.EntitySelectionForm_Closed);
            this.pnlButtons.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            ((ISupportInitialize)this.picFilterOverlay).EndInit();
            this.ResumeLayout(false);
        }

        //Simple case insensitive filter that hides non matches while leaving context of a match available.
        private sealed class TextFilter : IClvFilter
        {
            private string _filterString = "";
            /// <summary>
            /// Cached lower-case copy; both sides use ToLowerInvariant, so "risk" matches "High
            /// RISK".
            /// </summary>
            private string _filterStringLower = "";
            public string FilterString 
            { 
                get { return _filterString; } 
                set 
                { 
                    _filterString = value; 
                    if (string.IsNullOrEmpty(_filterString))
                        _filterStringLower = "";
                    else
                        _filterStringLower = _filterString.ToLowerInvariant();
                } 
            }
            // Adds filtered parents so that children can actually be seen.
            // This alters the expanded state of filtered items.
            //   Specifically, it expands the parent rows of filtered children
            public void ExpandMatchingParents(ClvItemCollection rootItems)
            {
                if (string.IsNullOrEmpty(this.FilterString))
                    return;

                foreach (var item in rootItems)
                {
                    // Recurses only below rows that pass, expanding each such row's parent on the
                    // way.
                    if (item.IsFiltered)
                    {
                        if (item.ParentItem != null)
                            item.ParentItem.Expanded = true;
                        ExpandMatchingParents(item.Items);
                    }
                }
            }

            // Determines if the row, its descendants or its parent are a match for the text filter.
            public bool Belongs(ClvItem item)
            {
                if (item == null)
                    return false;

                //Allow everything in empty filter.
                if (CheckAllChildrenForTextMatch(item))
                    return true;

                return false;
            }

            /// <summary>
            /// Recursively check all row and child item text for a match on the filter string.
            /// </summary>
            private bool CheckAllChildrenForTextMatch(ClvItem item)
            {
                if (item == null)
                    return false;

                // An empty filter lets every row through.
                if (string.IsNullOrEmpty(FilterString))
                    return true;

                for (int i = 0; i < item.SubItems.Count; ++i)
                {
                    string s = item.SubItems[i].Text.ToLowerInvariant();
                    int n = s.IndexOf(_filterStringLower);
                    if (n >= 0)
                    {
                        return true;
                    }
                }
                foreach (ClvItem childItem in item.Items)
                {
                    if (CheckAllChildrenForTextMatch(childItem))
                    {
                        return true;
                    }
                }
                
                // A row with a Tag also belongs when its direct parent's text matches, so a
                // match's children stay visible. Only the direct parent is checked, not older
                // ancestors.
                if (item.Tag != null && item.ParentItem != null)
                {
                    ClvItem parentItem = item.ParentItem;
                    for ( int i = 0; i<parentItem.SubItems.Count; ++i)
                    {
                        string s = parentItem.SubItems[i].Text.ToLowerInvariant();
                        int n = s.IndexOf(_filterStringLower);
                        if (n >= 0)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }
}
