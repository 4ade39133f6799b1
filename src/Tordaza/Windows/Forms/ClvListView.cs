namespace Tordaza.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;

    public enum GridLines
    {
        None,
        Horizontal,
        Both
    }

    /// <summary>
    /// A custom-drawn multi-column list that can show a tree: own header and vertical scroll bar,
    /// multi-column sort, filtering through IClvFilter, drag and drop onto, above or below a row,
    /// and controls hosted in cells.
    /// </summary>
    public class ClvListView : Control
    {
        /// <summary>Where a drop lands relative to DndTarget.</summary>
        public enum DndState
        {
            None,
            InsertAbove,
            InsertAsChild,
            InsertBelow
        }

        /// <summary>
        /// Pixels each tree level is indented; the same as the icon size.
        /// </summary>
        private const int Indent = 16;
        private const int IconSize = 16;

        private readonly VScrollBar vScrollBar = new VScrollBar();
        private readonly List<ClvItem> rows = new List<ClvItem>();
        /// <summary>
        /// rowTops[i] is the top of rows[i] in content pixels, before scrolling. Both lists are
        /// rebuilt together and always have the same length.
        /// </summary>
        private readonly List<int> rowTops = new List<int>();
        private readonly List<ClvColumnHeader> displayOrder = new List<ClvColumnHeader>();
        private readonly List<ClvColumnHeader> sortColumns = new List<ClvColumnHeader>();
        /// <summary>
        /// Sum of the heights of the shown rows.
        /// </summary>
        private int contentHeight;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; rows are only rebuilt at zero.
        /// </summary>
        private int updateCount;
        /// <summary>
        /// Set when a rebuild was skipped during an update; rows and rowTops are out of date until
        /// EndUpdate.
        /// </summary>
        private bool layoutPending;
        private IClvFilter filter;
        private ClvItem anchorItem;
        private ClvItem hotItem;
        private ClvColumnHeader hotColumn;
        private ClvColumnHeader pressedColumn;
        private ClvColumnHeader resizingColumn;
        private int resizeStartX, resizeStartWidth;
        private int reorderTarget = -1;
        private Point mouseDownPoint;
        private ClvItem mouseDownItem;
        private bool dragStarted;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        public ClvListView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            Items = new ClvItemCollection(this, null);
            Columns = new ClvColumnHeaderCollection(this);
            SelectedItems = new ClvSelectedItemCollection(this);
            vScrollBar.Visible = false;
            // Hosted controls sit in client coordinates, so they move with every scroll.
            vScrollBar.Scroll += (s, e) => { LayoutHostedControls(); Invalidate(); };
            vScrollBar.ValueChanged += (s, e) => { LayoutHostedControls(); Invalidate(); };
            Controls.Add(vScrollBar);
        }

        #region Events

        public event EventHandler SelectedItemsChanged;
        /// <summary>Raised on a right click on a row, or the context menu key, before ItemContextMenuStrip opens.</summary>
        public event ClvListViewEventHandler PopItemContextMenu;
        public event ClvListViewEventHandler ItemIconClick;
        public event ClvListViewEventHandler AfterColumnClick;
        public event ClvListViewEventHandler ItemExpanded;
        public event ClvListViewEventHandler ItemCollapsed;
        public event ClvListViewCancelEventHandler ItemCollapsing;
        public event ItemDragEventHandler ItemDrag;

        #endregion

        #region Properties

        public ClvItemCollection Items { get; }
        public ClvColumnHeaderCollection Columns { get; }
        public ClvSelectedItemCollection SelectedItems { get; }
        /// <summary>The columns the rows are sorted by, first key first.</summary>
        public ClvColumnHeader[] SortColumns { get { return sortColumns.ToArray(); } }
        public VScrollBar VScrollBar { get { return vScrollBar; } }
        internal ClvItem FocusedItem { get; set; }
        internal List<ClvColumnHeader> DisplayedColumns { get { return displayOrder; } }

        public bool AllowMultiColumnSort { get; set; }
        /// <summary>Column clicks sort the child rows too.</summary>
        public bool UseRecursiveSortForColumnClicks { get; set; }
        public Color ColumnSortColor { get; set; } = Color.FromArgb(247, 247, 247);
        public bool ShowPlusMinus { get; set; }
        public bool ShowTreeLines { get; set; }
        public bool ShowRootTreeLines { get; set; }
        public bool HideSelection { get; set; } = true;
        public GridLines GridLines { get; set; }
        public Color GridLineColor { get; set; } = SystemColors.Control;
        public ColumnHeaderStyle HeaderStyle { get; set; } = ColumnHeaderStyle.Clickable;
        public int HeaderHeight { get; set; } = 20;
        /// <summary>Angle in degrees the header texts are drawn at (0 is horizontal).</summary>
        public int HeaderTextAngle { get; set; }
        public int DefaultItemHeight { get; set; } = 18;
        public ImageList SmallImageList { get; set; }
        /// <summary>Images of selected rows; SmallImageList when null.</summary>
        public ImageList SelectedImageList { get; set; }
        public Color ItemSelectedColor { get; set; } = SystemColors.Highlight;
        /// <summary>Highlights the row under the mouse.</summary>
        public bool ItemTracking { get; set; }
        public Color ItemTrackingColor { get; set; } = Color.FromArgb(229, 243, 255);
        public Color ColumnTrackingColor { get; set; } = Color.FromArgb(229, 243, 255);
        /// <summary>The selection covers all cells of the row, not only the first.</summary>
        public bool FullItemSelect { get; set; } = true;
        /// <summary>The selection highlight covers the row icon too.</summary>
        public bool SelectionContainsIcon { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool AllowColumnReorder { get; set; }
        public bool AllowColumnResize { get; set; } = true;
        /// <summary>Number of leftmost columns that keep their place when columns are reordered.</summary>
        public int NonReorderableColumnsFromLeft { get; set; }
        /// <summary>The last column takes the width left over by the others.</summary>
        public bool AutoSizeLastColumn { get; set; }
        public bool ExpandAndCollapseOnDoubleClick { get; set; } = true;
        public ContextMenuStrip ItemContextMenuStrip { get; set; }
        /// <summary>While dragging over the list, works out DndTarget and DndTristate.</summary>
        public bool UseDndTristate { get; set; }
        public ClvItem DndTarget { get; private set; }
        public DndState DndTristate { get; private set; }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>Vertical scroll position in pixels.</summary>
        public int VerticalScrollBarValue
        {
            get { return vScrollBar.Visible ? vScrollBar.Value : 0; }
            set
            {
                if (!vScrollBar.Visible) return;
                // The largest value the bar can reach is Maximum - LargeChange + 1: with content
                // 500 and a visible height of 200 this is 499 - 200 + 1 = 300. Values outside are
                // clamped, and nothing happens while the bar is hidden.
                int max = Math.Max(0, vScrollBar.Maximum - vScrollBar.LargeChange + 1);
                vScrollBar.Value = Math.Max(0, Math.Min(max, value));
            }
        }

        private int BorderWidth
        {
            // Fixed3D takes 2 pixels on each side, FixedSingle 1, None 0.
            get { return borderStyle == BorderStyle.None ? 0 : borderStyle == BorderStyle.FixedSingle ? 1 : 2; }
        }

        private int HeaderBottom
        {
            // Measured from the top of the control, so it includes the top border.
            get { return BorderWidth + (HeaderStyle == ColumnHeaderStyle.None ? 0 : HeaderHeight); }
        }

        private Rectangle RowArea
        {
            get
            {
                int b = BorderWidth;
                int w = ClientSize.Width - 2 * b - (vScrollBar.Visible ? vScrollBar.Width : 0);
                // From the header down to the bottom border, less the scroll bar when shown; sizes
                // are floored at 0 for a very small control.
                return new Rectangle(b, HeaderBottom, Math.Max(0, w), Math.Max(0, ClientSize.Height - b - HeaderBottom));
            }
        }

        #endregion

        #region Update, filter and sort

        public void BeginUpdate() { updateCount++; }

        public void EndUpdate()
        {
            // An extra EndUpdate does not drive the count below zero, and each call at zero
            // rebuilds the rows.
            if (updateCount > 0) updateCount--;
            if (updateCount == 0) RebuildRows();
        }

        /// <summary>Shows only rows the filter accepts; null shows all rows.</summary>
        public void SetFilter(IClvFilter filter)
        {
            this.filter = filter;
            ReapplyFilter();
        }

        public void ResetFilter() { SetFilter(null); }

        /// <summary>Asks the filter again about every row, after the rows or the filter changed.</summary>
        public void ReapplyFilter()
        {
            ApplyFilter(Items);
            RebuildRows();
        }

        private void ApplyFilter(IEnumerable<ClvItem> items)
        {
            foreach (ClvItem item in items)
            {
                // Every row is asked, the children of rejected or collapsed rows included, so the
                // result is ready when a parent becomes shown.
                item.filtered = filter == null || filter.Belongs(item);
                ApplyFilter(item.Items);
            }
        }

        /// <summary>Sorts the rows by the sort columns; with recursive the child rows too.</summary>
        public void Sort(bool recursive)
        {
            // With no sort columns the row order is left as it is.
            if (sortColumns.Count == 0) return;
            Items.Sort(new ItemComparer(sortColumns.ToArray()), recursive);
        }

        /// <summary>
        /// Sorts by a column. With clearPrevious it becomes the only sort column, else it is
        /// added as the next key (or its order changed if it is a key already).
        /// </summary>
        public void Sort(int columnIndex, SortOrder order, bool clearPrevious)
        {
            ClvColumnHeader column = Columns[columnIndex];
            if (clearPrevious)
            {
                // The other columns get SortOrder.None, so their header arrows go away.
                foreach (ClvColumnHeader c in sortColumns) c.SortOrder = SortOrder.None;
                sortColumns.Clear();
            }
            column.SortOrder = order;
            // Sorting a column with SortOrder.None removes it from the keys.
            if (order == SortOrder.None)
                sortColumns.Remove(column);
            else if (!sortColumns.Contains(column))
                sortColumns.Add(column);
            Sort(UseRecursiveSortForColumnClicks);
            Invalidate();
        }

        public void ClearSort()
        {
            foreach (ClvColumnHeader c in sortColumns) c.SortOrder = SortOrder.None;
            sortColumns.Clear();
            // The current row order is kept; only the keys and header arrows go.
            Invalidate();
        }

        private sealed class ItemComparer : IComparer<ClvItem>
        {
            private readonly ClvColumnHeader[] columns;

            public ItemComparer(ClvColumnHeader[] columns) { this.columns = columns; }

            public int Compare(ClvItem x, ClvItem y)
            {
                foreach (ClvColumnHeader column in columns)
                {
                    // Index is the position in Columns, not the displayed position. A row with
                    // fewer cells compares as empty text there, or as null with a custom comparer.
                    int index = column.Index;
                    ClvSubItem a = index < x.SubItems.Count ? x.SubItems[index] : null;
                    ClvSubItem b = index < y.SubItems.Count ? y.SubItems[index] : null;
                    int result = CompareCells(column, a, b);
                    // The first key that differs decides, and each key applies its own direction,
                    // so keys can mix ascending and descending.
                    if (result != 0) return column.SortOrder == SortOrder.Descending ? -result : result;
                }
                return 0;
            }

            private static int CompareCells(ClvColumnHeader column, ClvSubItem a, ClvSubItem b)
            {
                // A Custom column with no comparer falls back to text comparison.
                if (column.SortDataType == SortDataType.Custom && column.CustomSortComparer != null)
                    return column.CustomSortComparer.Compare(a, b);
                string ta = a?.Text ?? "", tb = b?.Text ?? "";
                switch (column.SortDataType)
                {
                    case SortDataType.None:
                        // All rows compare equal on such a column, and the stable sort keeps their
                        // order.
                        return 0;
                    case SortDataType.Integer:
                        {
                            bool pa = long.TryParse(ta, out long na), pb = long.TryParse(tb, out long nb);
                            if (pa && pb) return na.CompareTo(nb);
                            // A value that parses sorts after one that does not; when neither
                            // parses, the texts are compared. Numbers compare by value: "9" sorts
                            // before "10", though as text it comes after.
                            if (pa != pb) return pa ? 1 : -1;
                            break;
                        }
                    case SortDataType.Date:
                        {
                            // Dates are parsed with the current culture.
                            bool pa = DateTime.TryParse(ta, out DateTime da), pb = DateTime.TryParse(tb, out DateTime db);
                            if (pa && pb) return da.CompareTo(db);
                            if (pa != pb) return pa ? 1 : -1;
                            break;
                        }
                }
                return string.Compare(ta, tb, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        #region Items and rows

        internal void OnItemsChanged(bool layout)
        {
            // Changes that affect row heights or the set of shown rows rebuild; the rest only
            // repaint.
            if (layout) RebuildRows(); else Invalidate();
        }

        internal void OnColumnsChanged()
        {
            // Existing columns keep their display position, new columns are appended at the end,
            // and removed columns leave the display order and the sort keys.
            displayOrder.RemoveAll(c => !Columns.Contains(c));
            foreach (ClvColumnHeader c in Columns)
                if (!displayOrder.Contains(c)) displayOrder.Add(c);
            sortColumns.RemoveAll(c => !Columns.Contains(c));
            RebuildRows();
        }

        internal void OnItemAttached(ClvItem item)
        {
            // The filter is applied on attach, so a newly added row follows the current filter
            // without ReapplyFilter.
            item.filtered = filter == null || filter.Belongs(item);
            foreach (ClvSubItem subItem in item.SubItems)
                if (subItem.ItemControl != null && subItem.ItemControl.Parent != this) Controls.Add(subItem.ItemControl);
            // Takes in a row that was selected while it was outside a list.
            if (item.Selected && !SelectedItems.Contains(item)) SelectedItems.Add(item);
            foreach (ClvItem child in item.Items) OnItemAttached(child);
        }

        internal void OnItemDetached(ClvItem item)
        {
            foreach (ClvSubItem subItem in item.SubItems)
                if (subItem.ItemControl != null) Controls.Remove(subItem.ItemControl);
            if (item.Selected) SelectedItems.Remove(item);
            if (FocusedItem == item) FocusedItem = null;
            if (hotItem == item) hotItem = null;
            foreach (ClvItem child in item.Items) OnItemDetached(child);
        }

        internal bool OnExpandedChanging(ClvItem item, bool expand)
        {
            // Only collapsing can be cancelled, and only when a handler is attached.
            if (expand || ItemCollapsing == null) return true;
            ClvCancelEventArgs e = new ClvCancelEventArgs(this, item);
            ItemCollapsing(this, e);
            return !e.Cancel;
        }

        internal void OnExpandedChanged(ClvItem item)
        {
            // The mouse position is read only once the window handle exists.
            ClvEventArgs e = new ClvEventArgs(this, item, IsHandleCreated ? PointToClient(MousePosition) : Point.Empty, MouseButtons.None);
            if (item.Expanded) ItemExpanded?.Invoke(this, e); else ItemCollapsed?.Invoke(this, e);
        }

        internal void OnSelectionChanged()
        {
            Invalidate();
            SelectedItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Works out the shown rows (passing the filter, under expanded parents) and the scroll range.</summary>
        private void RebuildRows()
        {
            // During an update the rebuild is only marked as pending; EndUpdate does it.
            if (updateCount > 0) { layoutPending = true; return; }
            layoutPending = false;
            rows.Clear();
            rowTops.Clear();
            contentHeight = 0;
            AddRows(Items);
            UpdateScrollBar();
            LayoutHostedControls();
            Invalidate();
        }

        private void AddRows(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                // A rejected row hides its whole subtree, even children the filter accepts.
                if (!item.filtered) continue;
                rows.Add(item);
                rowTops.Add(contentHeight);
                contentHeight += item.Height;
                if (item.Expanded) AddRows(item.Items);
            }
        }

        private void UpdateScrollBar()
        {
            int b = BorderWidth;
            int visibleHeight = ClientSize.Height - b - HeaderBottom;
            // The bar is shown only when the content is taller than the row area; with no room for
            // rows it never shows.
            bool needed = contentHeight > visibleHeight && visibleHeight > 0;
            // The bounds are set even while the bar is hidden, so it is in place when it becomes
            // visible.
            vScrollBar.Bounds = new Rectangle(ClientSize.Width - b - vScrollBar.Width, HeaderBottom, vScrollBar.Width, Math.Max(0, visibleHeight));
            if (needed)
            {
                // With Maximum at contentHeight - 1 and LargeChange at the visible height, the
                // value can reach contentHeight - visibleHeight: 500 and 200 give 300, the last
                // screenful.
                vScrollBar.Maximum = contentHeight - 1;
                vScrollBar.LargeChange = Math.Max(1, visibleHeight);
                vScrollBar.SmallChange = DefaultItemHeight;
                // Keeps the scroll position but pulls it back when the content has shrunk.
                vScrollBar.Value = Math.Min(vScrollBar.Value, Math.Max(0, contentHeight - visibleHeight));
            }
            else
                vScrollBar.Value = 0;
            vScrollBar.Visible = needed;
        }

        internal ClvItem GetVisibleNeighbour(ClvItem item, int step)
        {
            int i = rows.IndexOf(item) + step;
            // Null when the row is not shown, or has no shown row on that side.
            return i >= 0 && i < rows.Count && rows.IndexOf(item) >= 0 ? rows[i] : null;
        }

        /// <summary>Expands the row's parents and scrolls so that the row is shown.</summary>
        public void EnsureVisible(ClvItem item)
        {
            // Expanding each parent rebuilds the rows, so the index below is current.
            for (ClvItem p = item.ParentItem; p != null; p = p.ParentItem) p.Expanded = true;
            // During an update rows are out of date: the parents are expanded, but no scrolling
            // happens.
            if (layoutPending) return;
            int i = rows.IndexOf(item);
            if (i < 0) return;
            int h = RowArea.Height;
            // Scrolls as little as possible. A row above the view is aligned to the top, a row
            // below it to the bottom: a row at 400, 18 high, in a 200 pixel area needs a value of
            // 218.
            if (rowTops[i] < VerticalScrollBarValue)
                VerticalScrollBarValue = rowTops[i];
            else if (rowTops[i] + item.Height > VerticalScrollBarValue + h)
                VerticalScrollBarValue = rowTops[i] + item.Height - h;
        }

        /// <summary>Removes all rows, and with clearColumns the columns and the sort too.</summary>
        public void Clear(bool clearColumns)
        {
            // One rebuild at EndUpdate covers removing both rows and columns.
            BeginUpdate();
            Items.Clear();
            if (clearColumns)
            {
                ClearSort();
                Columns.Clear();
            }
            EndUpdate();
        }

        /// <summary>Replaces oldText by newText in every cell of the row that shows exactly oldText.</summary>
        public static void ReplaceText(ClvItem item, string oldText, string newText)
        {
            foreach (ClvSubItem subItem in item.SubItems)
                if (subItem.Text == oldText) subItem.Text = newText;
        }

        #endregion

        #region Columns

        private List<KeyValuePair<ClvColumnHeader, Rectangle>> ColumnBounds()
        {
            List<KeyValuePair<ClvColumnHeader, Rectangle>> result = new List<KeyValuePair<ClvColumnHeader, Rectangle>>();
            Rectangle area = RowArea;
            List<ClvColumnHeader> shown = displayOrder.Where(c => c.Visible).ToList();
            // Fill columns split what the other visible columns leave equally, each getting at
            // least its MinimumWidth: an area of 500 with 300 fixed and two Fill columns gives 100
            // each. Fill widths ignore MaximumWidth.
            int fixedWidth = shown.Where(c => c.WidthBehavior != ColumnWidthBehavior.Fill).Sum(c => c.Width);
            int fillCount = shown.Count(c => c.WidthBehavior == ColumnWidthBehavior.Fill);
            int x = area.X;
            for (int i = 0; i < shown.Count; i++)
            {
                ClvColumnHeader c = shown[i];
                int w = c.Width;
                if (c.WidthBehavior == ColumnWidthBehavior.Fill)
                    w = Math.Max(c.MinimumWidth, (area.Width - fixedWidth) / fillCount);
                else if (AutoSizeLastColumn && fillCount == 0 && i == shown.Count - 1)
                    w = Math.Max(w, area.Right - x);
                // Each column rectangle spans the row area's height; header rectangles are made
                // separately.
                result.Add(new KeyValuePair<ClvColumnHeader, Rectangle>(c, new Rectangle(x, area.Y, w, area.Height)));
                x += w;
            }
            return result;
        }

        internal Rectangle GetHeaderRectangle(ClvColumnHeader column)
        {
            foreach (var kv in ColumnBounds())
                if (kv.Key == column) return new Rectangle(kv.Value.X, BorderWidth, kv.Value.Width, HeaderBottom - BorderWidth);
            return Rectangle.Empty;
        }

        internal void MoveColumn(ClvColumnHeader column, int displayIndex)
        {
            // A column not in the display order is ignored.
            if (!displayOrder.Remove(column)) return;
            // The index counts positions after the column is removed, and is clamped: moving A to
            // 2 in [A, B, C] gives [B, C, A].
            displayOrder.Insert(Math.Max(0, Math.Min(displayOrder.Count, displayIndex)), column);
            LayoutHostedControls();
            Invalidate();
        }

        /// <summary>The columns in the order they are shown.</summary>
        public ClvColumnHeader[] GetColumnsInCurrentDisplayOrder()
        {
            return displayOrder.ToArray();
        }

        /// <summary>Shows at display position i the column now shown at position order[i].</summary>
        public void ReorderColumnDisplayOrder(int[] order)
        {
            List<ClvColumnHeader> shown = new List<ClvColumnHeader>(displayOrder);
            displayOrder.Clear();
            // Indexes refer to the order before the call; an index out of range throws. Columns
            // not named keep their relative order after the named ones.
            foreach (int i in order) displayOrder.Add(shown[i]);
            foreach (ClvColumnHeader column in shown)
                if (!displayOrder.Contains(column)) displayOrder.Add(column);
            LayoutHostedControls();
            Invalidate();
        }

        /// <summary>Sets every column's width to its widest cell.</summary>
        public void AutoSizeColumnWidths(bool includeHeader)
        {
            foreach (ClvColumnHeader column in Columns) column.AutoSizeWidth(includeHeader);
        }

        internal int MeasureColumn(ClvColumnHeader column, bool includeHeader)
        {
            int index = Columns.IndexOf(column);
            // The 16 extra pixels cover the header text's left inset plus the room the sort arrow
            // takes while the column is sorted.
            int width = includeHeader ? TextRenderer.MeasureText(column.Text, column.Font ?? Font).Width + 16 : 0;
            // Only shown rows are measured, so rows that are filtered out or under collapsed
            // parents do not widen the column.
            foreach (ClvItem item in rows)
            {
                if (index >= item.SubItems.Count) continue;
                ClvSubItem subItem = item.SubItems[index];
                int w = TextRenderer.MeasureText(subItem.Text, subItem.Font ?? item.Font ?? Font).Width + 8;
                // The first column also needs the tree indent and the icon.
                if (index == 0) w += TextOffset(item);
                width = Math.Max(width, w);
            }
            // The Width setter then applies MinimumWidth and MaximumWidth again.
            return Math.Max(width, column.MinimumWidth);
        }

        /// <summary>
        /// Top-level rows get an indent of their own when root lines or plus/minus boxes are shown.
        /// </summary>
        private bool RootSlot { get { return ShowRootTreeLines || ShowPlusMinus; } }

        /// <summary>Distance from the left of the first cell to the row's icon.</summary>
        private int IconOffset(ClvItem item)
        {
            // A row at depth 2 with the root indent: 2 + (2 + 1) * 16 = 50 pixels.
            return 2 + (item.Depth + (RootSlot ? 1 : 0)) * Indent;
        }

        private int TextOffset(ClvItem item)
        {
            // The icon and a 2 pixel gap count only when the row has an image.
            return IconOffset(item) + (ImageFor(item) != null ? IconSize + 2 : 0);
        }

        private Image ImageFor(ClvItem item)
        {
            // SelectedImageList and SelectedImageIndex are used only while the row is selected; an
            // index outside the list gives no image.
            ImageList list = item.Selected && SelectedImageList != null ? SelectedImageList : SmallImageList;
            int index = item.Selected && item.SelectedImageIndex >= 0 ? item.SelectedImageIndex : item.ImageIndex;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        #endregion

        #region Hit testing

        private int RowIndexAt(int y)
        {
            Rectangle area = RowArea;
            if (y < area.Y || y >= area.Bottom) return -1;
            // Converts to content coordinates by adding the scroll position before searching
            // rowTops.
            int cy = y - area.Y + VerticalScrollBarValue;
            for (int i = 0; i < rows.Count; i++)
                if (cy >= rowTops[i] && cy < rowTops[i] + rows[i].Height) return i;
            return -1;
        }

        private Rectangle RowBounds(int index)
        {
            Rectangle area = RowArea;
            // Row rectangle in client coordinates; it can lie partly outside the row area.
            return new Rectangle(area.X, area.Y + rowTops[index] - VerticalScrollBarValue, area.Width, rows[index].Height);
        }

        private ClvColumnHeader ColumnAt(int x)
        {
            foreach (var kv in ColumnBounds())
                if (x >= kv.Value.X && x < kv.Value.Right) return kv.Key;
            return null;
        }

        private ClvColumnHeader DividerAt(Point p)
        {
            if (HeaderStyle == ColumnHeaderStyle.None || p.Y >= HeaderBottom) return null;
            foreach (var kv in ColumnBounds())
                if (Math.Abs(p.X - kv.Value.Right) <= 3) return kv.Key;
            return null;
        }

        private Rectangle ExpanderBounds(ClvItem item, Rectangle row, Rectangle firstCell)
        {
            // No box for rows without children, when plus/minus boxes are off, or for top-level
            // rows without the root indent.
            if (item.Items.Count == 0 || !ShowPlusMinus || (item.Depth == 0 && !RootSlot)) return Rectangle.Empty;
            // The box centre is half an indent left of the icon, 2 pixels further left: depth 0
            // with the root indent gives an icon offset of 18 and a centre at 18 - 8 - 2 = 8. The
            // 9 by 9 box surrounds that centre.
            int cx = firstCell.X + IconOffset(item) - Indent / 2 - 2;
            int cy = row.Y + row.Height / 2;
            return new Rectangle(cx - 4, cy - 4, 9, 9);
        }

        private Rectangle FirstCell(Rectangle row)
        {
            foreach (var kv in ColumnBounds())
                if (kv.Key.Index == 0) return new Rectangle(kv.Value.X, row.Y, kv.Value.Width, row.Height);
            return Rectangle.Empty;
        }

        internal bool IsMouseOnIcon(ClvItem item)
        {
            // Uses the current cursor position, not the position of the event being handled.
            Point p = PointToClient(MousePosition);
            int i = RowIndexAt(p.Y);
            if (i < 0 || rows[i] != item || ImageFor(item) == null) return false;
            Rectangle cell = FirstCell(RowBounds(i));
            return p.X >= cell.X + IconOffset(item) && p.X < cell.X + IconOffset(item) + IconSize;
        }

        /// <summary>The cell under the mouse, or null.</summary>
        public ClvSubItem GetItemUnderMouse()
        {
            Point p = PointToClient(MousePosition);
            int i = RowIndexAt(p.Y);
            ClvColumnHeader column = ColumnAt(p.X);
            if (i < 0 || column == null) return null;
            int index = column.Index;
            return index < rows[i].SubItems.Count ? rows[i].SubItems[index] : null;
        }

        #endregion

        #region Mouse, keyboard, drag and drop

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes the focus first, so the new selection is drawn in the focused colour.
            Focus();
            mouseDownPoint = e.Location;
            mouseDownItem = null;
            dragStarted = false;
            ClvColumnHeader divider = AllowColumnResize ? DividerAt(e.Location) : null;
            if (divider != null && e.Button == MouseButtons.Left)
            {
                resizingColumn = divider;
                resizeStartX = e.X;
                resizeStartWidth = divider.Width;
            }
            else if (HeaderStyle != ColumnHeaderStyle.None && e.Y < HeaderBottom)
                pressedColumn = ColumnAt(e.X);
            else
            {
                int i = RowIndexAt(e.Y);
                if (i >= 0)
                {
                    ClvItem item = rows[i];
                    Rectangle row = RowBounds(i);
                    Rectangle expander = ExpanderBounds(item, row, FirstCell(row));
                    // The clickable area is 2 pixels larger on each side than the drawn box.
                    expander.Inflate(2, 2);
                    // A click on the box toggles the row without changing the selection.
                    if (e.Button == MouseButtons.Left && expander.Contains(e.Location))
                        item.Expanded = !item.Expanded;
                    else
                    {
                        mouseDownItem = item;
                        SelectOnClick(item, e.Button);
                        // Raised after the selection has changed, so handlers see the clicked row
                        // selected.
                        if (e.Button == MouseButtons.Left && IsMouseOnIcon(item))
                            ItemIconClick?.Invoke(this, new ClvEventArgs(this, item, e.Location, e.Button));
                    }
                }
                else if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
                    SelectedItems.Clear();
            }
            base.OnMouseDown(e);
        }

        private void SelectOnClick(ClvItem item, MouseButtons button)
        {
            FocusedItem = item;
            // Ctrl toggles the row and moves the anchor. Shift selects the shown rows from the
            // anchor to the row and keeps the anchor; with no shown anchor a shift click acts as a
            // plain click. A plain click on a selected row keeps a multiple selection here, so it
            // can be dragged; the mouse-up narrows it.
            if (button == MouseButtons.Left && AllowMultiSelect && (ModifierKeys & Keys.Control) != 0)
            {
                item.Selected = !item.Selected;
                anchorItem = item;
            }
            else if (button == MouseButtons.Left && AllowMultiSelect && (ModifierKeys & Keys.Shift) != 0 && anchorItem != null && rows.Contains(anchorItem))
            {
                int a = rows.IndexOf(anchorItem), b = rows.IndexOf(item);
                SelectedItems.Clear();
                for (int k = Math.Min(a, b); k <= Math.Max(a, b); k++) SelectedItems.Add(rows[k]);
            }
            else if (!item.Selected)
            {
                SelectOnly(item);
            }
        }

        private void SelectOnly(ClvItem item)
        {
            // Does nothing, and raises no event, when the row is already the only selected one.
            if (SelectedItems.Count == 1 && SelectedItems[0] == item) return;
            BeginUpdate();
            SelectedItems.Clear();
            SelectedItems.Add(item);
            EndUpdate();
            anchorItem = item;
            FocusedItem = item;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (resizingColumn != null)
            {
                // The width follows the mouse but stays at least 4 pixels before the column's own
                // limits apply.
                resizingColumn.Width = Math.Max(4, resizeStartWidth + e.X - resizeStartX);
            }
            else if (pressedColumn != null && AllowColumnReorder && Math.Abs(e.X - mouseDownPoint.X) > 5
                && pressedColumn.DisplayIndex >= NonReorderableColumnsFromLeft)
            {
                ClvColumnHeader over = ColumnAt(e.X);
                reorderTarget = over == null ? -1 : Math.Max(NonReorderableColumnsFromLeft, over.DisplayIndex);
                Invalidate();
            }
            else if (mouseDownItem != null && e.Button != MouseButtons.None && !dragStarted
                && (Math.Abs(e.X - mouseDownPoint.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - mouseDownPoint.Y) > SystemInformation.DragSize.Height))
            {
                dragStarted = true;
                ItemDrag?.Invoke(this, new ItemDragEventArgs(e.Button, mouseDownItem));
            }
            else
            {
                // Cursor and hover are tracked only while no resize, reorder or drag is under way.
                Cursor = AllowColumnResize && DividerAt(e.Location) != null ? Cursors.VSplit : Cursors.Default;
                int i = RowIndexAt(e.Y);
                ClvItem hot = i >= 0 ? rows[i] : null;
                // A column counts as hot only while the mouse is over the header.
                ClvColumnHeader hotCol = e.Y < HeaderBottom ? ColumnAt(e.X) : null;
                if (hot != hotItem || hotCol != hotColumn)
                {
                    hotItem = hot;
                    hotColumn = hotCol;
                    Invalidate();
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hotItem = null;
            hotColumn = null;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (resizingColumn != null)
                resizingColumn = null;
            else if (pressedColumn != null)
            {
                // A reorder uses up the click, so the column is not sorted.
                if (reorderTarget >= 0)
                    MoveColumn(pressedColumn, reorderTarget);
                else if (ColumnAt(e.X) == pressedColumn && e.Button == MouseButtons.Left)
                    OnColumnClick(pressedColumn, e);
                pressedColumn = null;
                reorderTarget = -1;
                Invalidate();
            }
            else if (mouseDownItem != null && !dragStarted)
            {
                // A plain click on a row of a multiple selection makes it the only selected row.
                if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None && SelectedItems.Count > 1)
                    SelectOnly(mouseDownItem);
                // The context menu opens on release, after the selection change made on press.
                if (e.Button == MouseButtons.Right)
                    ShowItemContextMenu(mouseDownItem, e.Location, e.Button);
            }
            mouseDownItem = null;
            base.OnMouseUp(e);
        }

        private void OnColumnClick(ClvColumnHeader column, MouseEventArgs e)
        {
            if (HeaderStyle == ColumnHeaderStyle.Clickable && column.SortDataType != SortDataType.None)
            {
                // With multi-column sort allowed, Shift or Ctrl adds the column as a further key
                // instead of replacing the keys.
                bool add = AllowMultiColumnSort && (ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
                // The first click uses DefaultSortOrder, later clicks alternate; clicks never
                // return a column to no sort.
                SortOrder order = column.SortOrder == SortOrder.None ? column.DefaultSortOrder
                    : column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                Sort(column.Index, order, !add);
            }
            // Raised for every completed header click, whether or not it sorted.
            AfterColumnClick?.Invoke(this, new ClvEventArgs(this, null, e.Location, e.Button));
        }

        private void ShowItemContextMenu(ClvItem item, Point location, MouseButtons button)
        {
            // The event comes first, so handlers can prepare ItemContextMenuStrip before it opens.
            PopItemContextMenu?.Invoke(this, new ClvEventArgs(this, item, location, button));
            ItemContextMenuStrip?.Show(this, location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            int i = RowIndexAt(e.Y);
            if (i >= 0 && ExpandAndCollapseOnDoubleClick && e.Button == MouseButtons.Left && rows[i].Items.Count > 0)
                rows[i].Expanded = !rows[i].Expanded;
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Three rows per wheel step whatever the size of the delta: with rows of 18 pixels, 54
            // pixels.
            VerticalScrollBarValue -= Math.Sign(e.Delta) * 3 * DefaultItemHeight;
            base.OnMouseWheel(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // These keys reach OnKeyDown instead of moving the focus to another control.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Home: case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Falls back to the first selected row when no row has the focus.
            ClvItem current = FocusedItem ?? (SelectedItems.Count > 0 ? SelectedItems[0] : null);
            int i = current == null ? -1 : rows.IndexOf(current);
            ClvItem next = null;
            switch (e.KeyCode)
            {
                // Up, and Down with no current row, go to the first row; Down on the last row does
                // nothing.
                case Keys.Up: next = i > 0 ? rows[i - 1] : (rows.Count > 0 ? rows[0] : null); break;
                case Keys.Down: next = i < rows.Count - 1 ? rows[i + 1] : null; break;
                case Keys.Home: next = rows.FirstOrDefault(); break;
                case Keys.End: next = rows.LastOrDefault(); break;
                case Keys.Right:
                    // Right only expands; it does not move to a child.
                    if (current != null && current.Items.Count > 0) current.Expanded = true;
                    break;
                case Keys.Left:
                    // Left collapses an expanded row first, and on a collapsed row moves to its
                    // parent.
                    if (current != null && current.Expanded) current.Expanded = false;
                    else if (current?.ParentItem != null) next = current.ParentItem;
                    break;
                case Keys.Apps:
                    // The menu opens at the row's top-left corner, and only for a shown row.
                    if (current != null && i >= 0) ShowItemContextMenu(current, RowBounds(i).Location, MouseButtons.None);
                    break;
            }
            if (next != null)
            {
                SelectOnly(next);
                EnsureVisible(next);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (UseDndTristate)
            {
                // Drag coordinates are in screen coordinates.
                Point p = PointToClient(new Point(e.X, e.Y));
                int i = RowIndexAt(p.Y);
                DndTarget = i >= 0 ? rows[i] : null;
                // Below the rows (or in an empty list) the drop goes after them.
                DndTristate = DndState.InsertBelow;
                if (i >= 0)
                {
                    Rectangle row = RowBounds(i);
                    // The top quarter of a row means above, the bottom quarter below, the middle
                    // half a child: with a height of 18, offsets 0 to 4 give 0 and offsets 14 to
                    // 17 give 3.
                    int part = (p.Y - row.Y) * 4 / Math.Max(1, row.Height);
                    DndTristate = part == 0 ? DndState.InsertAbove : part == 3 ? DndState.InsertBelow : DndState.InsertAsChild;
                }
                // Scrolls when dragging near the top or bottom edge.
                Rectangle area = RowArea;
                // Scrolls one row per DragOver while the mouse is within one row of an edge.
                if (p.Y < area.Y + DefaultItemHeight) VerticalScrollBarValue -= DefaultItemHeight;
                else if (p.Y > area.Bottom - DefaultItemHeight) VerticalScrollBarValue += DefaultItemHeight;
                Invalidate();
            }
            base.OnDragOver(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            // The base call comes first, so handlers still see DndTarget and DndTristate before
            // they are cleared.
            base.OnDragLeave(e);
            ClearDnd();
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            ClearDnd();
        }

        private void ClearDnd()
        {
            DndTarget = null;
            DndTristate = DndState.None;
            Invalidate();
        }

        #endregion

        #region Layout and painting

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Layout can be raised before the constructor has created Items; there is nothing to
            // lay out then.
            if (Items == null) return;
            UpdateScrollBar();
            LayoutHostedControls();
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }

        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        /// <summary>Places the controls hosted in cells over their cells, and hides those of rows not shown.</summary>
        private void LayoutHostedControls()
        {
            // Skipped during an update; the rebuild at EndUpdate lays the controls out.
            if (updateCount > 0 || Items == null) return;
            HashSet<ClvItem> shown = new HashSet<ClvItem>(rows);
            var columns = ColumnBounds();
            Rectangle area = RowArea;
            foreach (ClvSubItem subItem in AllHostingSubItems(Items))
            {
                Control control = subItem.ItemControl;
                int index = subItem.Item.SubItems.IndexOf(subItem);
                // Controls of rows that are not shown, or of hidden columns, are hidden.
                int r = shown.Contains(subItem.Item) ? rows.IndexOf(subItem.Item) : -1;
                var col = columns.FirstOrDefault(kv => kv.Key.Index == index);
                if (r < 0 || col.Key == null) { control.Visible = false; continue; }
                Rectangle row = RowBounds(r);
                Rectangle cell = new Rectangle(col.Value.X, row.Y, col.Value.Width, row.Height);
                // In the first column the control starts after the tree indent and the icon.
                if (index == 0) { int o = TextOffset(subItem.Item); cell.X += o; cell.Width -= o; }
                if (!subItem.ControlUseFullCell)
                    cell.Inflate(-subItem.ControlHorizontalMargin, -subItem.ControlVerticalMargin);
                Size size = control.Size;
                if (subItem.ControlResizeBehavior == ControlResizeBehavior.BothFit) size = cell.Size;
                else if (subItem.ControlResizeBehavior == ControlResizeBehavior.HeightFit) size.Height = cell.Height;
                Point location = cell.Location;
                if (subItem.UseControlContentAlignment)
                {
                    ContentAlignment a = subItem.ControlContentAlignment;
                    if ((a & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) location.X = cell.Right - size.Width;
                    else if ((a & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) location.X = cell.X + (cell.Width - size.Width) / 2;
                    if ((a & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0) location.Y = cell.Y + (cell.Height - size.Height) / 2;
                    else if ((a & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) location.Y = cell.Bottom - size.Height;
                }
                control.Bounds = new Rectangle(location, size);
                // Shown only while the cell overlaps the row area, so controls of scrolled-out
                // rows do not cover the header or border.
                control.Visible = cell.Bottom > area.Y && cell.Y < area.Bottom;
            }
        }

        private static IEnumerable<ClvSubItem> AllHostingSubItems(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                foreach (ClvSubItem subItem in item.SubItems)
                    if (subItem.ItemControl != null) yield return subItem;
                foreach (ClvSubItem subItem in AllHostingSubItems(item.Items)) yield return subItem;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            var columns = ColumnBounds();
            Rectangle area = RowArea;

            // Clipping to the row area keeps rows from painting over the header and border.
            g.SetClip(area);
            for (int i = 0; i < rows.Count; i++)
            {
                Rectangle row = RowBounds(i);
                // Rows are in top-to-bottom order, so painting stops at the first row below the
                // area.
                if (row.Bottom < area.Y) continue;
                if (row.Y > area.Bottom) break;
                PaintRow(g, rows[i], row, columns);
            }
            if (GridLines == GridLines.Both)
                using (Pen pen = new Pen(GridLineColor))
                    foreach (var kv in columns) g.DrawLine(pen, kv.Value.Right - 1, area.Y, kv.Value.Right - 1, area.Bottom);
            PaintDndMarker(g);
            g.ResetClip();

            // The header is painted after the rows, with its own clip.
            if (HeaderStyle != ColumnHeaderStyle.None) PaintHeader(g, columns);
            if (borderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            else if (borderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
            base.OnPaint(e);
        }

        private void PaintRow(Graphics g, ClvItem item, Rectangle row, List<KeyValuePair<ClvColumnHeader, Rectangle>> columns)
        {
            // The selection shows only while focused unless HideSelection is off; without focus it
            // is drawn in gray.
            bool showSelected = item.Selected && (Focused || !HideSelection);
            Color rowBack = item.BackColor.IsEmpty ? BackColor : item.BackColor;
            if (ItemTracking && item == hotItem) rowBack = ItemTrackingColor;
            using (SolidBrush b = new SolidBrush(rowBack)) g.FillRectangle(b, row);

            foreach (var kv in columns)
            {
                ClvColumnHeader column = kv.Key;
                int index = column.Index;
                Rectangle cell = new Rectangle(kv.Value.X, row.Y, kv.Value.Width, row.Height);
                ClvSubItem subItem = index < item.SubItems.Count ? item.SubItems[index] : null;
                // A cell's own back colour wins only when it differs from the row's. The
                // sort-column tint applies only to rows without their own back colour that are not
                // hot-tracked.
                Color back = subItem != null && !subItem.BackColor.IsEmpty && subItem.BackColor != item.BackColor ? subItem.BackColor
                    : sortColumns.Contains(column) && ColumnSortColor.A != 0 && !(ItemTracking && item == hotItem) && item.BackColor.IsEmpty ? ColumnSortColor : Color.Empty;
                if (!back.IsEmpty) using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, cell);

                Rectangle textRect = cell;
                if (index == 0)
                {
                    PaintTree(g, item, cell);
                    Image image = ImageFor(item);
                    int iconX = cell.X + IconOffset(item);
                    textRect = new Rectangle(cell.X + TextOffset(item), cell.Y, Math.Max(0, cell.Right - cell.X - TextOffset(item)), cell.Height);
                    if (showSelected && (FullItemSelect || SelectionContainsIcon))
                        FillSelection(g, SelectionContainsIcon ? Rectangle.FromLTRB(iconX, cell.Y, cell.Right, cell.Bottom) : textRect);
                    else if (showSelected)
                        FillSelection(g, new Rectangle(textRect.X, textRect.Y, Math.Min(textRect.Width, TextRenderer.MeasureText(item.Text, item.Font ?? Font).Width + 4), textRect.Height));
                    if (image != null)
                    {
                        Rectangle ir = new Rectangle(iconX, cell.Y + (cell.Height - IconSize) / 2, IconSize, IconSize);
                        // The disabled image is drawn against the row's back colour.
                        if (item.DrawImageDisabled) ControlPaint.DrawImageDisabled(g, image, ir.X, ir.Y, rowBack);
                        else g.DrawImage(image, ir);
                    }
                }
                else if (showSelected && FullItemSelect)
                    FillSelection(g, cell);

                if (subItem == null) continue;
                if (subItem.HasPaintHandlers)
                {
                    // The state is saved so clip or transform changes made by handlers do not
                    // carry over to the next cell.
                    GraphicsState state = g.Save();
                    g.IntersectClip(cell);
                    subItem.RaisePaintLocation(g, cell);
                    g.Restore(state);
                }
                // Cells hosting a control get no text; cells with paint handlers still get their
                // text drawn over what the handlers drew.
                if (subItem.ItemControl != null || subItem.Text.Length == 0) continue;
                // Selected text uses the highlight text colour in the first cell, and in every
                // cell with FullItemSelect.
                Color fore = showSelected && (index == 0 || FullItemSelect) ? SystemColors.HighlightText
                    : !subItem.ForeColor.IsEmpty ? subItem.ForeColor : !item.ForeColor.IsEmpty ? item.ForeColor : ForeColor;
                textRect.Inflate(-2, 0);
                TextRenderer.DrawText(g, subItem.Text, subItem.Font ?? item.Font ?? Font, textRect, fore, TextFlags(column.ContentAlign, subItem.Multiline));
            }

            if (GridLines != GridLines.None)
                using (Pen pen = new Pen(GridLineColor)) g.DrawLine(pen, row.X, row.Bottom - 1, row.Right, row.Bottom - 1);
        }

        private void FillSelection(Graphics g, Rectangle r)
        {
            using (SolidBrush b = new SolidBrush(Focused ? ItemSelectedColor : SystemColors.ControlDark)) g.FillRectangle(b, r);
        }

        private static TextFormatFlags TextFlags(ContentAlignment align, bool multiline)
        {
            // NoPrefix shows "&" as is; single-line texts that do not fit end in an ellipsis.
            TextFormatFlags f = TextFormatFlags.NoPrefix | (multiline ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Right;
            else if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) f |= TextFormatFlags.HorizontalCenter;
            if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0) f |= TextFormatFlags.Top;
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Bottom;
            else f |= TextFormatFlags.VerticalCenter;
            return f;
        }

        /// <summary>Draws the tree lines and the plus/minus box left of the row's icon.</summary>
        private void PaintTree(Graphics g, ClvItem item, Rectangle cell)
        {
            int mid = cell.Y + cell.Height / 2;
            if (ShowTreeLines)
            {
                using (Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
                {
                    for (ClvItem level = item; level != null; level = level.ParentItem)
                    {
                        // Top-level rows get lines only with ShowRootTreeLines.
                        if (level.Depth == 0 && !ShowRootTreeLines) break;
                        // The same x as the centre of the plus/minus box.
                        int x = cell.X + IconOffset(level) - Indent / 2 - 2;
                        bool more = HasNextShownSibling(level);
                        if (level == item)
                        {
                            // Only the very first top-level row starts its line at the middle, as
                            // nothing is above it.
                            bool first = level.Depth == 0 && level.PreviousItem == null;
                            // The line goes on down only when a later sibling passes the filter;
                            // otherwise it ends at the middle.
                            g.DrawLine(pen, x, first ? mid : cell.Y, x, more ? cell.Bottom : mid);
                            g.DrawLine(pen, x, mid, x + Indent / 2, mid);
                        }
                        else if (more)
                            g.DrawLine(pen, x, cell.Y, x, cell.Bottom);
                    }
                }
            }
            // The cell stands in for both the row and the first cell, as they share the same top
            // and height.
            Rectangle box = ExpanderBounds(item, cell, cell);
            if (box.IsEmpty) return;
            using (SolidBrush b = new SolidBrush(BackColor)) g.FillRectangle(b, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            g.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
            // The vertical stroke turns the minus into a plus for collapsed rows.
            if (!item.Expanded) g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
        }

        private bool HasNextShownSibling(ClvItem item)
        {
            for (ClvItem next = item.NextItem; next != null; next = next.NextItem)
                if (next.filtered) return true;
            return false;
        }

        private void PaintDndMarker(Graphics g)
        {
            int i = DndTarget == null ? -1 : rows.IndexOf(DndTarget);
            if (i < 0 || DndTristate == DndState.None) return;
            Rectangle row = RowBounds(i);
            using (Pen pen = new Pen(SystemColors.HotTrack, 2))
            {
                if (DndTristate == DndState.InsertAbove) g.DrawLine(pen, row.X, row.Y + 1, row.Right, row.Y + 1);
                else if (DndTristate == DndState.InsertBelow) g.DrawLine(pen, row.X, row.Bottom - 1, row.Right, row.Bottom - 1);
                else g.DrawRectangle(pen, row.X + 1, row.Y + 1, row.Width - 3, row.Height - 3);
            }
        }

        private void PaintHeader(Graphics g, List<KeyValuePair<ClvColumnHeader, Rectangle>> columns)
        {
            int b = BorderWidth;
            Rectangle header = new Rectangle(b, b, ClientSize.Width - 2 * b, HeaderBottom - b);
            g.FillRectangle(SystemBrushes.Control, header);
            g.SetClip(header);
            foreach (var kv in columns)
            {
                ClvColumnHeader column = kv.Key;
                Rectangle r = new Rectangle(kv.Value.X, header.Y, kv.Value.Width, header.Height);
                Color back = column == hotColumn && HeaderStyle == ColumnHeaderStyle.Clickable ? ColumnTrackingColor : column.BackColor;
                if (!back.IsEmpty) using (SolidBrush br = new SolidBrush(back)) g.FillRectangle(br, r);
                g.DrawLine(SystemPens.ControlDark, r.Right - 1, r.Y + 2, r.Right - 1, r.Bottom - 3);
                Color fore = column.ForeColor.IsEmpty ? SystemColors.ControlText : column.ForeColor;
                Font font = column.Font ?? Font;
                // The text area leaves 16 pixels for the sort arrow while the column is sorted, 6
                // otherwise.
                Rectangle textRect = new Rectangle(r.X + 3, r.Y, r.Width - (column.SortOrder != SortOrder.None ? 16 : 6), r.Height);
                if (HeaderTextAngle == 0)
                    TextRenderer.DrawText(g, column.Text, font, textRect, fore, TextFlags(column.ContentAlign, false));
                else
                {
                    GraphicsState state = g.Save();
                    // Rotated text starts at the bottom-left corner of the header cell and turns
                    // counter-clockwise by the angle.
                    g.TranslateTransform(r.X + 4, r.Bottom - 4);
                    g.RotateTransform(-HeaderTextAngle);
                    using (SolidBrush br = new SolidBrush(fore)) g.DrawString(column.Text, font, br, 0, -font.Height);
                    g.Restore(state);
                }
                if (column.SortOrder != SortOrder.None)
                {
                    // The arrow is 8 pixels wide and 4 high, 11 pixels from the right edge; it
                    // points up for ascending.
                    int x = r.Right - 11, y = r.Y + r.Height / 2;
                    Point[] arrow = column.SortOrder == SortOrder.Ascending
                        ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                        : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, arrow);
                }
                // The reorder marker is drawn at the left edge of the column the dragged column
                // will go to.
                if (reorderTarget >= 0 && pressedColumn != null && column.DisplayIndex == reorderTarget)
                    using (Pen pen = new Pen(SystemColors.HotTrack, 2)) g.DrawLine(pen, r.X + 1, r.Y, r.X + 1, r.Bottom);
            }
            g.ResetClip();
            g.DrawLine(SystemPens.ControlDark, header.X, header.Bottom - 1, header.Right, header.Bottom - 1);
        }

        #endregion
    }
}
