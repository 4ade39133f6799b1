/*
 * Shows the hazards of a case file as parent rows, with their scenarios as checkable child rows,
 * and gives back the checked scenarios grouped by hazard. SetCaseFile stores the file and calls
 * BuildList, which fills the tree and gives each row a ScenarioNode in its Tag; every check, paint
 * and query reads that node. Clicks on the first column, the select-all box and the filter box
 * change the nodes' Checked flags, then refresh the select-all box and raise SelectionChanged.
 * CaptureCheckedIds saves the checked ids in a static list shared by every instance, and the next
 * BuildList reads that list to restore the checks.
 */
#pragma warning disable

using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Lopa;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class ScenarioListControl : UserControl
    {
        #region Constructor
        public ScenarioListControl()
        {
            InitializeComponent();
            lblFilter.Text = StringTable.GetResourceString(3653);
            // Uses the current DPI as both old and new, because the checkbox images and button
            // icons must exist before the first paint.
            UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        #endregion

        #region Constants and Fields

        private TextBox txtFilter;
        private ClvListView catalogList;
        private CheckBox chkSelectAll;
        private Label lblFilter;
        private Button btnExpandAll;
        private Button btnCollapseAll;
        private ToolTip toolTip;

        /// <summary>
        /// Checkbox bitmaps drawn by ChkCol_PaintLocation; UpdateImages recreates them whenever the
        /// DPI changes.
        /// </summary>
        Image ChkInImg = null;
        Image ChkOutImg = null;
        bool designMode = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        /// <summary>
        /// Case file whose hazards are listed; while it is null, BuildList does nothing.
        /// </summary>
        BowTieCaseFile File = null;
        /// <summary>
        /// Shared by the list view (through SetFilter) and GetCheckedScenarios, so the scenarios
        /// returned match the rows that pass the filter.
        /// </summary>
        private ItemTextFilter Filter = new ItemTextFilter();

        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Runs when the control moves to a monitor with another DPI, so the checkbox images get
        /// rebuilt at the new scale.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateImages(deviceDpiOld, deviceDpiNew);
        }

        private void UpdateImages(int deviceDpiOld, int deviceDpiNew)
        {
            // Disposes the old bitmaps before replacing them, because each DPI change allocates a
            // new pair.
            ChkInImg?.Dispose();
            ChkOutImg?.Dispose();

            // Reading Handle creates the window handle if it does not exist yet, which is why this
            // can run from the constructor.
            ChkInImg = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, Handle);
            ChkOutImg = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, Handle);

            btnCollapseAll.UpdateOptionalImageFromSvg(24);
            btnExpandAll.UpdateOptionalImageFromSvg(24);
        }

        /// <summary>
        /// Rebuilds the whole tree from File: one expanded parent row per hazard that has
        /// scenarios, one child row per scenario, and four columns (checkbox, threat or hazard,
        /// consequence, result).
        /// </summary>
        private void BuildList()
        {
            // A null file leaves the current rows as they are; the old tree is not cleared.
            if (File == null)
                return;
            var bf = File;

            this.catalogList.BeginUpdate();
            catalogList.Items.Clear();
            catalogList.Columns.Clear();

            // Column 0 has an empty header because it only holds the painted checkbox.
            ClvColumnHeader c = new ClvColumnHeader("");
            catalogList.Columns.Add(c);
            c = new ClvColumnHeader(bf.ToTerm(StringTable.GetResourceString(3373)));
            catalogList.Columns.Add(c);
            c = new ClvColumnHeader(bf.ToTerm(StringTable.GetResourceString(3420)));
            catalogList.Columns.Add(c);
            c = new ClvColumnHeader(bf.ToTerm(""));
            catalogList.Columns.Add(c);
            catalogList.AutoSizeLastColumn = false;

            foreach (var h in bf.BowTieGroupContainer.GetAllContainedOfType<Hazard>())
            {
                var l = ClassicScenario.Get(h);
                // Hazards without scenarios get no row, so every parent row has at least one
                // child.
                if (!l.Any())
                    continue;

                var m = new ClvItem("") {Expanded = true};

                var n = new ScenarioNode(h);
                m.Tag = n;
                // Sets the check state before the row is drawn; with no saved ids every node
                // starts checked.
                n.Checked = IsChecked(n);

                // Fills the row with one empty subitem per column, so the index lookups below
                // cannot run past the end.
                AddMissingSubItems(m);
                m.SubItems[0].PaintLocation += ChkCol_PaintLocation;

                m.SubItems[1].Text = h.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + h.Text;
                catalogList.Items.Add(m);
                m.SetItemRowColors(System.Drawing.Color.DarkBlue, System.Drawing.Color.FromArgb(255, 255, 225));

                foreach (var x in l)
                {
                    // Calculate must run before CurrentResult is read for the text and background
                    // colour of column 3.
                    x.Calculate();
                    var p = new ClvItem("") { Expanded = true };

                    var q = new ScenarioNode(h, x);
                    p.Tag = q;
                    q.Checked = IsChecked(q);

                    AddMissingSubItems(p);
                    p.SubItems[0].PaintLocation += ChkCol_PaintLocation;

                    // A scenario may have no threat; then the threat cell stays empty, while
                    // Consequence is used without a null check.
                    p.SubItems[1].Text = x.Threat == null ? "" : x.Threat.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + x.Threat.Text;
                    p.SubItems[2].Text = x.Consequence.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + x.Consequence.Text;
                    p.SubItems[3].Text = x.CurrentResult.ToString();
                    p.SubItems[3].BackColor = x.CurrentResult.Color;

                    m.Items.Add(p);
                }
            }

            this.RecalculateColumnSizes();
            catalogList.EndUpdate();
            // Raised once per rebuild, because the restored check states may differ from the
            // previous tree.
            OnSelectionChanged();
        }

        #region SubItem Management

        /// <summary>
        /// An empty saved list means nothing has been captured yet, so every node counts as
        /// checked. If CaptureCheckedIds ran while nothing was checked, the list is also empty, and
        /// the next build checks everything.
        /// </summary>
        bool IsChecked(ScenarioNode a)
        {
            if (CheckedIds.Instance.Ids.Count == 0) return true;
            return CheckedIds.Instance.Ids.Contains(a.Id);
        }

        void AddMissingSubItems(ClvItem item)
        {
            if (item == null)
                return;
            // Pads the row until it has one subitem per column; extra subitems are left alone.
            while (item.SubItems.Count < catalogList.Columns.Count)
                item.SubItems.Add(new ClvSubItem(""));
        }

        /// <summary>
        /// Helper function to restore the column sizing after the list or the
        /// control size has changed.
        /// </summary>
        void RecalculateColumnSizes()
        {
            if (this.catalogList.Columns.Count < 3)
                return;

            // The checkbox column keeps a fixed width scaled from 96 DPI, and the other three
            // columns share the rest equally.
            int chkwidth = this.From96Dpi(36);
            int ctrlwidth = 0;
            if (this.catalogList.VScrollBar.Visible)
                ctrlwidth = this.catalogList.VScrollBar.Width;

            // Example: list width 500, scrollbar hidden, chkwidth 36 gives (500 - 0 - 36 - 5) / 3
            // = 153 for each text column. Negative results on a very narrow control are clamped to
            // 0.
            int w = (this.catalogList.Width - ctrlwidth - chkwidth - 5) / 3;
            if (w < 0)
                w = 0;

            this.catalogList.Columns[0].Width = chkwidth;
            this.catalogList.Columns[1].Width = w;
            this.catalogList.Columns[2].Width = w;
            this.catalogList.Columns[3].Width = w;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Change the File to show on the list, and rebuild the list
        /// </summary>
        /// <param name="f"></param>
        public void SetCaseFile(BowTieCaseFile f)
        {
            // Replaces the file and rebuilds at once; earlier checks survive only through the ids
            // saved by CaptureCheckedIds.
            File = f;
            BuildList();
        }

        /// <summary>
        /// Knowing the checked items, return the list of Scenarios per hazard
        /// </summary>
        /// <returns></returns>
        internal OrderedDictionary<Hazard, List<ClassicScenario>> GetCheckedScenarios()
        {
            // Keeps hazards in the order they are first met in the tree, so the result follows the
            // on-screen order.
            var l = new OrderedDictionary<Hazard, List<ClassicScenario>>();

            foreach (var item in catalogList.Items)
            {
                ClvItem i2 = item;
                // While a filter text is set, a hazard row whose IsFiltered is false is skipped
                // together with all its scenarios.
                if (Filter.IsActive && !i2.IsFiltered) continue;

                foreach (var item2 in i2.Items)
                {
                    var subItem = item2;
                    ScenarioNode tag = (ScenarioNode)subItem.Tag;

                    // Hazard rows are never added themselves; only checked child rows that carry a
                    // scenario count.
                    if (!tag.Checked || tag.Scenario == null) continue;
                    // Without a filter every checked scenario counts; with one, only children
                    // whose IsFiltered is true.
                    bool check = !Filter.IsActive;
                    if (Filter.IsActive && subItem.IsFiltered)
                        check = true;

                    if (check)
                    {
                        List<ClassicScenario> ll = null;
                        // A hazard gets an entry only when its first qualifying scenario is found,
                        // so hazards with nothing checked are left out.
                        if (l.ContainsKey(tag.Hazard))
                            ll = l[tag.Hazard];
                        else
                        {
                            ll = new List<ClassicScenario>();
                            l[tag.Hazard] = ll;
                        }

                        ll.Add(tag.Scenario);
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Replaces the static id list with the ids of every checked node, hazard rows included.
        /// Because the list is static, the next control built in the process restores these checks.
        /// </summary>
        public void CaptureCheckedIds()
        {
            CheckedIds.Instance.Ids.Clear();
            RecurseCaptureCheckedIds(catalogList.Items);
        }

        void RecurseCaptureCheckedIds(ClvItemCollection items)
        {
            foreach (ClvItem registerItem in items)
            {
                if (registerItem.Tag is ScenarioNode tag)
                {
                   if (tag.Checked)
                    CheckedIds.Instance.Ids.Add(tag.Id);
                }

                // Recurses into children whether or not the parent is checked, because a checked
                // child can sit under an unchecked parent after a Control-click uncheck.
                RecurseCaptureCheckedIds(registerItem.Items);
            }
        }

        #endregion

        #region SubItem Render Methods

        /// <summary>
        /// Paint hook on each row's first subitem; it draws the checkbox image for the row's node 2
        /// pixels below the cell top.
        /// </summary>
        void ChkCol_PaintLocation(object ud, ClvSubItem.PaintLocationEventArgs pxe)
        {
            var b = (ClvSubItem) ud;
            ScenarioNode a = (ScenarioNode)b.Item.Tag;

            if (a.Checked)
                pxe.Graphics.DrawImageUnscaled(ChkInImg, pxe.PaintRectangle.X, pxe.PaintRectangle.Y + 2);
            else
                pxe.Graphics.DrawImageUnscaled(ChkOutImg, pxe.PaintRectangle.X, pxe.PaintRectangle.Y + 2);
        }

        /// <summary>
        /// Linked to the list's Resize event, so the column widths follow the control's size.
        /// </summary>
        void RecalcAll(object ud, EventArgs ude)
        {
            RecalculateColumnSizes();
        }

        /// <summary>
        /// Handles a click on the control, especifically if the click
        /// was on a checkbox subitem.
        /// </summary>
        void OnCatalogListClick(object ud, EventArgs ude)
        {
            // Reacts only to clicks on a row's first subitem, the checkbox column; other cells, or
            // empty space, return before any state changes.
            ClvSubItem h = catalogList.GetItemUnderMouse();
            var isChanged = false;
            if (h == null || h.Item.SubItems.IndexOf(h) != 0) return;

            var l = h.Item;
            ScenarioNode tag = (ScenarioNode)l.Tag;

            // Plain click: checking also checks all descendants and all ancestors, and unchecking
            // clears the row and its descendants. Control-click: checking touches only this row
            // and its ancestors, and unchecking behaves like a plain uncheck. Other modifiers
            // change nothing but still repaint.
            if (ModifierKeys == Keys.None)
            {
                if (tag.Checked)
                {
                    // None, and Checked ==> Unselect
                    isChanged = this.UnSelect(l);
                }
                else
                {
                    // None, and Unchecked ==> Select
                    isChanged = this.Select(l);
                }
            }
            else if (ModifierKeys == Keys.Control)
            {
                if (tag.Checked)
                {
                    // Control, and Checked ==> Unselect selected
                    isChanged = this.UnSelectSelected(l);
                }
                else
                {
                    // Control, and Unchecked ==> Select selected
                    isChanged = this.SelectSelected(l);
                }
            }
            catalogList.Invalidate();
            // Keeps the select-all box equal to "every row checked" after any click.
            UpdateAllChecks();

            if (isChanged)
                OnSelectionChanged();
        }

        void SelectAllChanged(object ud, EventArgs ude)
        {
            // Select-all checks or unchecks every top-level row, which works down through each
            // whole subtree.
            if (chkSelectAll.Checked)
                CheckAll();
            else
                UncheckAll();
        }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// True when at least one row at any depth is checked; an empty tree gives false.
        /// </summary>
        public bool AnyChecked
        {
            get
            {
                return !IsNothingChecked();
            }
        }

        void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Select everything that is shown on screen
        /// </summary>
        public void CheckAll()
        {
            bool isChanged = false;
            // Select on each top-level row also covers its children; the parent step finds no
            // parents at this level.
            foreach (ClvItem item in catalogList.Items)
            {
                isChanged |= Select(item);
            }
            UpdateAllChecks();
            // The event fires only when some node's flag really changed, so clicking select-all on
            // a list that is already all checked stays quiet.
            if (isChanged)
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Unselect everything that is shown on screen
        /// </summary>
        public void UncheckAll()
        {
            bool isChanged = false;
            foreach (ClvItem item in catalogList.Items)
            {
                isChanged |= UnSelect(item);
            }
            UpdateAllChecks();
            if (isChanged)
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Stores the text first so that IsActive and Belongs see the new value; an empty text
        /// removes the filter from the list.
        /// </summary>
        void OnFilterTextChanged(object ud, EventArgs ude)
        {
            Filter.filterText = txtFilter.Text;
            if (!string.IsNullOrEmpty(txtFilter.Text))
            {
                catalogList.SetFilter(Filter);
                catalogList.BeginUpdate();
                // Done inside Begin/EndUpdate so expanding many parents repaints once.
                Filter.ExpandMatches(catalogList.Items);
                catalogList.EndUpdate();
            }
            else
                catalogList.SetFilter(null);
        }

        /// <summary>
        /// Select this item, all its children and all its parents.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Select(ClvItem item)
        {
            bool v = RecurseSelect(item, true);
            // Parents are checked after the subtree, and either step reporting a change makes the
            // result true.
            v = SelectParents(item) || v;
            catalogList.Invalidate();
            return v;
        }

        /// <summary>
        /// Unselect this item and all its children.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool UnSelect(ClvItem item)
        {
            bool v = RecurseSelect(item, false);
            catalogList.Invalidate();
            return v;
        }

        /// <summary>
        /// Select this item only, and all its parents.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool SelectSelected(ClvItem item)
        {
            bool v = SelectTag(item, true);
            v |= SelectParents(item);
            return v;
        }

        /// <summary>
        /// Unselect this item and all its children.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool UnSelectSelected(ClvItem item)
        {
            // Same as UnSelect but without repainting; OnCatalogListClick repaints afterwards.
            return RecurseSelect(item, false);
        }

        /// <summary>
        /// Sets the checked mark of the item and of all its children.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool RecurseSelect(ClvItem item, bool value)
        {
            bool v = SelectTag(item, value);
            foreach (ClvItem child in item.Items)
            {
                v |= RecurseSelect(child, value);
            }
            return v;
        }

        /// <summary>
        /// Returns if current item is selected
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool IsSelected(ClvItem item)
        {
            ScenarioNode a = (ScenarioNode)item.Tag;
            return a.Checked;
        }

        /// <summary>
        /// Sets the checked mark of the item, and returns True if it changed.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SelectTag(ClvItem item, bool value)
        {
            var node = (ScenarioNode)item.Tag;
            if (node.Checked != value)
            {
                node.Checked = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects all items parents.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool SelectParents(ClvItem item)
        {
            var v = false;
            ScenarioNode node = (ScenarioNode)item.Tag;

            // Walks up the ParentItem chain to the root, skipping rows without a tag, and checks
            // each ancestor.
            for (ClvItem c = item.ParentItem; c != null; c = c.ParentItem)
            {
                if (c.Tag != null)
                    v |= SelectTag(c, true);
            }
            return v;
        }

        /// <summary>
        /// Returns true if no item in the whole tree is checked.
        /// </summary>
        /// <returns></returns>
        bool IsNothingChecked()
        {
            foreach (ClvItem c in catalogList.Items)
            {
                if (!RecurseCheckNone(c))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Checks and updates the check all button status
        /// </summary>
        void UpdateAllChecks()
        {
            // Detaches the handler while setting Checked, otherwise SelectAllChanged would run
            // CheckAll or UncheckAll and overwrite the user's partial selection.
            chkSelectAll.CheckedChanged -= SelectAllChanged;
            chkSelectAll.Checked = RecurseAllChecks();
            chkSelectAll.CheckedChanged += SelectAllChanged;
        }

        /// <summary>
        /// Recurses the whole tree looking for all checked items.
        /// All recursions must be true for final value to be true.
        /// </summary>
        /// <returns></returns>
        bool RecurseAllChecks()
        {
            bool v = true;
            foreach (ClvItem c in catalogList.Items)
            {
                if (!RecurseCheckRegister(c))
                {
                    return false;
                }
            }
            return v;
        }

        /// <summary>
        /// Fails as soon as this row or any descendant is unchecked; an unchecked row ends the
        /// search at once.
        /// </summary>
        bool RecurseCheckRegister(ClvItem item)
        {
            if (IsSelected(item))
            {
                foreach (ClvItem d in item.Items)
                {
                    if (!RecurseCheckRegister(d))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if neither the item nor any of its descendants is checked.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool RecurseCheckNone(ClvItem item)
        {
            if (!IsSelected(item))
            {
                foreach (ClvItem d in item.Items)
                {
                    if (!RecurseCheckNone(d))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Sets Expanded only on top-level rows; nested rows keep their own state.
        /// </summary>
        void ClvListView_ExpandAll(object ud, EventArgs ude)
        {
            catalogList.BeginUpdate();
            foreach (var item in catalogList.Items)
                item.Expanded = true;
            catalogList.EndUpdate();
        }

        void ClvListView_ContractAll(object ud, EventArgs ude)
        {
            catalogList.BeginUpdate();
            foreach (var item in catalogList.Items)
                item.Expanded = false;
            catalogList.EndUpdate();
        }

        /// <summary>
        /// Disposing components also disposes the tooltip made in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and wires their events: filter text changes go to
        /// OnFilterTextChanged, list clicks to the check logic, list resizes to
        /// RecalculateColumnSizes, the select-all box to SelectAllChanged, and the two buttons to
        /// expand and collapse. Control names and resource keys come from StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioListControl));
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.catalogList = new Tordaza.Windows.Forms.ClvListView();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.btnExpandAll = new System.Windows.Forms.Button();
            this.btnCollapseAll = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // txtFilter
            // 
            resources.ApplyResources(this.txtFilter, StringTable.GetResourceString(3454));
            this.txtFilter.Name = StringTable.GetResourceString(3454);
            this.txtFilter.TextChanged += new System.EventHandler(this.OnFilterTextChanged);
            // 
            // catalogList
            // 
            this.catalogList.AllowColumnReorder = true;
            this.catalogList.AllowMultiColumnSort = true;
            resources.ApplyResources(this.catalogList, StringTable.GetResourceString(2938));
            this.catalogList.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            this.catalogList.HideSelection = false;
            this.catalogList.Name = StringTable.GetResourceString(2938);
            this.catalogList.NonReorderableColumnsFromLeft = 1;
            this.catalogList.ShowPlusMinus = true;
            this.catalogList.VerticalScrollBarValue = 0;
            this.catalogList.Click += new System.EventHandler(this.OnCatalogListClick);
            this.catalogList.Resize += new System.EventHandler(this.RecalcAll);
            // 
            // chkSelectAll
            // 
            resources.ApplyResources(this.chkSelectAll, StringTable.GetResourceString(2955));
            this.chkSelectAll.Name = StringTable.GetResourceString(2955);
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.SelectAllChanged);
            // 
            // lblFilter
            // 
            resources.ApplyResources(this.lblFilter, StringTable.GetResourceString(3471));
            this.lblFilter.Name = StringTable.GetResourceString(3471);
            // 
            // btnExpandAll
            // 
            resources.ApplyResources(this.btnExpandAll, StringTable.GetResourceString(3494));
            this.btnExpandAll.Name = StringTable.GetResourceString(3494);
            this.btnExpandAll.Tag = StringTable.GetResourceString(3134);
            this.toolTip.SetToolTip(this.btnExpandAll, resources.GetString(StringTable.GetResourceString(3513)));
            this.btnExpandAll.UseVisualStyleBackColor = true;
            this.btnExpandAll.Click += new System.EventHandler(this.ClvListView_ExpandAll);
            // 
            // btnCollapseAll
            // 
            resources.ApplyResources(this.btnCollapseAll, StringTable.GetResourceString(3548));
            this.btnCollapseAll.Name = StringTable.GetResourceString(3548);
            this.btnCollapseAll.Tag = StringTable.GetResourceString(3070);
            this.toolTip.SetToolTip(this.btnCollapseAll, resources.GetString(StringTable.GetResourceString(3571)));
            this.btnCollapseAll.UseVisualStyleBackColor = true;
            this.btnCollapseAll.Click += new System.EventHandler(this.ClvListView_ContractAll);
            // 
            // ScenarioListControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnCollapseAll);
            this.Controls.Add(this.btnExpandAll);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.catalogList);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.lblFilter);
            this.Name = StringTable.GetResourceString(3610);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Process-wide holder for the checked ids, so check states carry over between rebuilds and
        /// between instances of the control.
        /// </summary>
        private sealed class CheckedIds
        {
            public static CheckedIds Instance = new CheckedIds();

            public List<string> Ids { get; } = new List<string>();
        }

        /// <summary>
        /// Row state: a hazard row has only Hazard set, a scenario row has both; Checked is the
        /// only source the painter, click logic and queries read.
        /// </summary>
        private sealed class ScenarioNode
        {
            public ScenarioNode(Hazard hazard)
            {
                Hazard = hazard;
            }

            public ScenarioNode(Hazard hazard, ClassicScenario scenario)
            {
                Hazard = hazard;
                Scenario = scenario;
            }

            public Hazard Hazard { get; set; }

            public ClassicScenario Scenario { get; set; }

            public bool Checked { get; set; } = false;

            /// <summary>
            /// Hazard rows use the hazard guid; scenario rows join the hazard, consequence and (if
            /// any) threat guids into one string, so the same scenario gets the same id across
            /// rebuilds. A node without a hazard gives an empty id.
            /// </summary>
            public string Id
            {
                get
                {
                    if (Scenario == null && Hazard != null)
                        return Hazard.Guid.ToString();
                    if (Hazard != null && Scenario != null)
                    {
                        string threatId = Scenario.Threat == null ? "" : Scenario.Threat.Guid.ToString();
                        return Hazard.Guid.ToString() + Scenario.Consequence.Guid.ToString() + threatId;
                    }
                    return "";
                }
            }
        }

        /// <summary>
        /// Row filter for the list view: a row passes when any of its cells contains the text,
        /// ignoring case, or when any descendant passes, so parents of matching scenarios stay
        /// visible.
        /// </summary>
        protected sealed class ItemTextFilter : IClvFilter
        {
            public string filterText = "";

            public bool Belongs(ClvItem o)
            {
                if (o == null)
                    return false;
                // A null or empty text lets every row through, which matches IsActive being false.
                if (filterText == null || filterText.Length == 0)
                    return true;

                for (int i = 0; i < o.SubItems.Count; i++)
                {
                    if (o.SubItems[i].Text.ToLower().IndexOf(filterText.ToLower()) >= 0)
                        return true;
                }

                foreach (ClvItem child in o.Items)
                {
                    if (Belongs(child))
                        return true;
                }
                return false;
            }

            public bool IsActive
            {
                get
                {
                    return !string.IsNullOrEmpty(filterText);
                }
            }

            /// <summary>
            /// For each row with IsFiltered set, expands its parent and recurses into its children,
            /// so nested matches end up visible; top-level rows have no parent to expand.
            /// </summary>
            public void ExpandMatches(ClvItemCollection items)
            {
                if (string.IsNullOrEmpty(filterText))
                    return;

                foreach (ClvItem item in items)
                {
                    if (item.IsFiltered)
                    {
                        if (item.ParentItem != null)
                            item.ParentItem.Expanded = true;
                        ExpandMatches(item.Items);
                    }
                }
            }
        }
    }
}
