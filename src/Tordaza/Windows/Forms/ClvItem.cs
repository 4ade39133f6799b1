namespace Tordaza.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A row of a ClvListView. Its first sub-item holds the row text; its Items are child rows.
    /// </summary>
    public class ClvItem
    {
        private bool expanded;
        private bool selected;
        private int height = -1;
        private Font font;
        /// <summary>
        /// True by default, so a row not yet in a list counts as passing the filter; attaching it
        /// to a list sets it from the list's filter.
        /// </summary>
        internal bool filtered = true;

        public ClvItem() : this("") { }

        public ClvItem(string text) : this(text, -1) { }

        public ClvItem(string text, int imageIndex)
        {
            // The sub-items come first because the first sub-item is added here, and Text always
            // reads SubItems[0].
            SubItems = new ClvSubItemCollection(this);
            // The child collection has no list of its own; it reaches the list through this row.
            Items = new ClvItemCollection(null, this);
            SubItems.Add(text);
            ImageIndex = imageIndex;
            SelectedImageIndex = -1;
        }

        public ClvSubItemCollection SubItems { get; }
        /// <summary>The child rows.</summary>
        public ClvItemCollection Items { get; }
        public ClvItem ParentItem { get; internal set; }
        internal ClvItemCollection Owner { get; set; }
        public object Tag { get; set; }
        public int ImageIndex { get; set; }
        /// <summary>Image shown while selected; -1 uses ImageIndex.</summary>
        public int SelectedImageIndex { get; set; }
        public bool DrawImageDisabled { get; set; }
        /// <summary>The row's font; the list's font (or the default font) unless set.</summary>
        public Font Font
        {
            // Never null: falls back to the list's font, then to the default control font.
            get { return font ?? ListView?.Font ?? Control.DefaultFont; }
            set { font = value; Changed(false); }
        }

        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        /// <summary>The data object the row stands for.</summary>
        public object DataObject { get; set; }

        /// <summary>The list the row is shown in, through its top-level ancestor.</summary>
        public ClvListView ListView
        {
            // Only a top-level row's Owner knows the list; child rows reach it through their
            // parents, so a detached subtree has no list.
            get { return ParentItem != null ? ParentItem.ListView : Owner?.ListView; }
        }

        public string Text
        {
            get { return SubItems[0].Text; }
            set { SubItems[0].Text = value; }
        }

        /// <summary>Row height in pixels; the list's DefaultItemHeight unless set.</summary>
        public int Height
        {
            // 18 pixels outside a list. Setting a negative height goes back to the default.
            get { return height >= 0 ? height : (ListView != null ? ListView.DefaultItemHeight : 18); }
            set { height = value; Changed(true); }
        }

        public int Depth
        {
            get { return ParentItem == null ? 0 : ParentItem.Depth + 1; }
        }

        /// <summary>True when the row passes the list's filter (always true without a filter).</summary>
        public bool IsFiltered
        {
            get { return filtered; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value) return;
                ClvListView lv = ListView;
                // Only collapsing can be cancelled, through ItemCollapsing. Outside a list the
                // change happens without events.
                if (lv != null && !lv.OnExpandedChanging(this, value)) return;
                expanded = value;
                // The rows are rebuilt before ItemExpanded or ItemCollapsed is raised, so handlers
                // see the new layout.
                Changed(true);
                lv?.OnExpandedChanged(this);
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                ClvListView lv = ListView;
                if (lv != null)
                {
                    // Inside a list the flag is set only through SelectedItems, so the flag and
                    // the collection never disagree. A row selected outside a list joins
                    // SelectedItems when it is attached.
                    if (value) lv.SelectedItems.Add(this); else lv.SelectedItems.Remove(this);
                }
                else
                    selected = value;
            }
        }

        /// <summary>
        /// Only the selection collection calls this; setting the flag anywhere else would leave the
        /// flag and SelectedItems out of step.
        /// </summary>
        internal void SetSelectedFlag(bool value) { selected = value; }

        public bool Focused
        {
            get { return ListView != null && ListView.FocusedItem == this; }
            set { if (ListView != null) ListView.FocusedItem = value ? this : null; }
        }

        /// <summary>True when the mouse is over this row's icon.</summary>
        public bool IsMouseOnIcon
        {
            get { return ListView != null && ListView.IsMouseOnIcon(this); }
        }

        public void SetItemRowColors(Color foreColor, Color backColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            foreach (ClvSubItem subItem in SubItems)
            {
                subItem.ForeColor = foreColor;
                subItem.BackColor = backColor;
            }
            // Redraws once after all cells have changed.
            Changed(false);
        }

        public void Expand() { Expanded = true; }

        /// <summary>
        /// Each row raises its own expand event. A cancelled collapse in CollapseRecursive stops
        /// only that row, after its children have already collapsed.
        /// </summary>
        public void ExpandRecursive()
        {
            Expanded = true;
            foreach (ClvItem item in Items) item.ExpandRecursive();
        }

        public void CollapseRecursive()
        {
            foreach (ClvItem item in Items) item.CollapseRecursive();
            Expanded = false;
        }

        private ClvItemCollection Siblings
        {
            get { return ParentItem != null ? ParentItem.Items : Owner; }
        }

        public ClvItem PreviousItem
        {
            get
            {
                ClvItemCollection s = Siblings;
                int i = s == null ? -1 : s.IndexOf(this);
                // Null for the first row and for a row in no collection.
                return i > 0 ? s[i - 1] : null;
            }
        }

        public ClvItem NextItem
        {
            get
            {
                ClvItemCollection s = Siblings;
                int i = s == null ? -1 : s.IndexOf(this);
                return i >= 0 && i < s.Count - 1 ? s[i + 1] : null;
            }
        }

        /// <summary>The row shown above this one in the list, or null.</summary>
        public ClvItem PreviousVisibleItem
        {
            // Null when the row is not among the shown rows (filtered out, or under a collapsed
            // parent).
            get { return ListView?.GetVisibleNeighbour(this, -1); }
        }

        /// <summary>The row shown below this one in the list, or null.</summary>
        public ClvItem NextVisibleItem
        {
            get { return ListView?.GetVisibleNeighbour(this, 1); }
        }

        public void Refresh() { Changed(false); }

        internal void Changed(bool layout)
        {
            ListView?.OnItemsChanged(layout);
        }

        public override string ToString() { return Text; }
    }

    /// <summary>
    /// Rows of a list, or child rows of an item.
    /// </summary>
    public class ClvItemCollection : Collection<ClvItem>
    {
        private readonly ClvListView listView;
        private readonly ClvItem parent;

        internal ClvItemCollection(ClvListView listView, ClvItem parent)
        {
            this.listView = listView;
            this.parent = parent;
        }

        internal ClvListView ListView
        {
            get { return listView ?? parent?.ListView; }
        }

        public void AddRange(IEnumerable<ClvItem> items)
        {
            ClvListView lv = ListView;
            // Adding inside BeginUpdate and EndUpdate rebuilds the rows once, at the end.
            lv?.BeginUpdate();
            foreach (ClvItem item in items) Add(item);
            lv?.EndUpdate();
        }

        /// <summary>Sorts the rows, and with recursive their child rows too.</summary>
        public void Sort(IComparer<ClvItem> comparer, bool recursive)
        {
            ClvListView lv = ListView;
            lv?.BeginUpdate();
            // A stable sort keeps equal rows in their current order.
            List<ClvItem> sorted = new List<ClvItem>(System.Linq.Enumerable.OrderBy(Items, i => i, comparer));
            // Items here is the wrapped list, so clearing and refilling it skips InsertItem and
            // ClearItems. Rows keep their Owner, selection and hosted controls, and no attach or
            // detach happens. Without a list no rebuild follows.
            Items.Clear();
            foreach (ClvItem item in sorted) Items.Add(item);
            if (recursive)
                foreach (ClvItem item in sorted) item.Items.Sort(comparer, true);
            lv?.EndUpdate();
        }

        protected override void InsertItem(int index, ClvItem item)
        {
            // A row already in a collection is removed from it first, so a row always has one
            // owner; that removal raises the detach side effects in the old list.
            if (item.Owner != null) item.Owner.Remove(item);
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, ClvItem item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            ClvItem item = this[index];
            // The list is looked up once and handed to Detach, which needs it to undo the row's
            // selection, focus and hosted controls.
            ClvListView lv = ListView;
            base.RemoveItem(index);
            Detach(item, lv);
        }

        protected override void ClearItems()
        {
            ClvListView lv = ListView;
            // The rows are copied before the clear, which leaves the collection empty. Detaching
            // them inside an update rebuilds the list only once.
            List<ClvItem> old = new List<ClvItem>(Items);
            base.ClearItems();
            lv?.BeginUpdate();
            foreach (ClvItem item in old) Detach(item, lv);
            lv?.EndUpdate();
        }

        private void Attach(ClvItem item)
        {
            // Owner and ParentItem are set before the list is looked up, since a child collection
            // finds its list through its parent row.
            item.Owner = this;
            item.ParentItem = parent;
            ClvListView lv = ListView;
            if (lv != null)
            {
                // Applies the filter to the row and its descendants, adds their hosted controls
                // and takes already selected rows into SelectedItems.
                lv.OnItemAttached(item);
                lv.OnItemsChanged(true);
            }
        }

        private void Detach(ClvItem item, ClvListView lv = null)
        {
            lv = lv ?? ListView;
            // Owner and ParentItem are cleared before OnItemDetached, so the row already has no
            // ListView while it is being removed from the selection.
            item.Owner = null;
            item.ParentItem = null;
            if (lv != null)
            {
                lv.OnItemDetached(item);
                lv.OnItemsChanged(true);
            }
        }
    }

    /// <summary>
    /// A cell of a ClvItem. It can host a control (ItemControl) or be drawn by its PaintLocation handlers.
    /// </summary>
    public class ClvSubItem
    {
        public delegate void PaintLocationEventHandler(object sender, PaintLocationEventArgs e);

        public sealed class PaintLocationEventArgs : EventArgs
        {
            public PaintLocationEventArgs(Graphics graphics, Rectangle paintRectangle)
            {
                Graphics = graphics;
                PaintRectangle = paintRectangle;
            }

            public Graphics Graphics { get; }
            public Rectangle PaintRectangle { get; }
        }

        private string text = "";
        private Control itemControl;

        public ClvSubItem() { }

        public ClvSubItem(string text) { Text = text; }

        public ClvSubItem(Control itemControl) { ItemControl = itemControl; }

        public event PaintLocationEventHandler PaintLocation;

        public ClvItem Item { get; internal set; }
        public object Tag { get; set; }
        private Font font;
        /// <summary>The cell's font; its row's font unless set.</summary>
        public Font Font { get { return font ?? Item?.Font; } set { font = value; } }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public bool Multiline { get; set; }
        public ControlResizeBehavior ControlResizeBehavior { get; set; }
        public bool ControlUseFullCell { get; set; } = true;
        public int ControlHorizontalMargin { get; set; }
        public int ControlVerticalMargin { get; set; }
        public ContentAlignment ControlContentAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public bool UseControlContentAlignment { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; Refresh(); }
        }

        /// <summary>A control shown in the cell; setting it adds it to the list, null removes it.</summary>
        public Control ItemControl
        {
            get { return itemControl; }
            set
            {
                // Controls are added to or removed from the list only while the cell's row is in a
                // list; otherwise that happens when the row or cell is attached.
                ClvListView lv = Item?.ListView;
                if (itemControl != null && lv != null) lv.Controls.Remove(itemControl);
                itemControl = value;
                if (itemControl != null && lv != null) lv.Controls.Add(itemControl);
                lv?.OnItemsChanged(false);
            }
        }

        internal bool HasPaintHandlers { get { return PaintLocation != null; } }

        internal void RaisePaintLocation(Graphics g, Rectangle rect)
        {
            // Raised while painting the row, with the clip narrowed to the cell; the graphics
            // state is restored afterwards.
            PaintLocation?.Invoke(this, new PaintLocationEventArgs(g, rect));
        }

        public void Refresh() { Item?.Changed(false); }

        public override string ToString() { return Text; }
    }

    public class ClvSubItemCollection : Collection<ClvSubItem>
    {
        private readonly ClvItem item;

        internal ClvSubItemCollection(ClvItem item) { this.item = item; }

        public ClvSubItem Add(string text)
        {
            ClvSubItem subItem = new ClvSubItem(text);
            Add(subItem);
            return subItem;
        }

        protected override void InsertItem(int index, ClvSubItem subItem)
        {
            base.InsertItem(index, subItem);
            Attach(subItem);
        }

        protected override void SetItem(int index, ClvSubItem subItem)
        {
            base.SetItem(index, subItem);
            Attach(subItem);
        }

        private void Attach(ClvSubItem subItem)
        {
            subItem.Item = item;
            // The control is added only when it is not already a child of the list.
            if (subItem.ItemControl != null && item.ListView != null && subItem.ItemControl.Parent != item.ListView)
                item.ListView.Controls.Add(subItem.ItemControl);
            item.Changed(false);
        }
    }
}
