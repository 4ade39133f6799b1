namespace Tordaza.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>How the cells of a column compare when sorting.</summary>
    public enum SortDataType
    {
        None,
        String,
        Integer,
        Date,
        /// <summary>Uses the column's CustomSortComparer.</summary>
        Custom
    }

    /// <summary>How a control hosted in a cell is sized to the cell.</summary>
    public enum ControlResizeBehavior
    {
        None,
        BothFit,
        HeightFit
    }

    public enum ColumnWidthBehavior
    {
        Normal,
        /// <summary>The column takes the width left over by the other columns.</summary>
        Fill
    }

    /// <summary>
    /// A column of a ClvListView.
    /// </summary>
    [ToolboxItem(false)]
    public class ClvColumnHeader : Component
    {
        private string text = "";
        private int width = 60;
        private bool visible = true;

        public ClvColumnHeader() { }

        /// <summary>
        /// Text is never null: this constructor and the Text setter both turn null into "".
        /// </summary>
        public ClvColumnHeader(string text) { this.text = text ?? ""; }

        /// <summary>
        /// Widths passed here are not clamped to MinimumWidth or MaximumWidth; only the Width
        /// setter clamps.
        /// </summary>
        public ClvColumnHeader(string text, int width) : this(text) { this.width = width; }

        internal ClvListView ListView { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set
            {
                // The minimum is applied first and the maximum after it, so a maximum below the
                // minimum wins: with a minimum of 50 and a maximum of 40, setting 10 gives 40.
                // Changing MinimumWidth or MaximumWidth later does not re-clamp the current width.
                width = Math.Max(MinimumWidth, value);
                if (MaximumWidth > 0) width = Math.Min(MaximumWidth, width);
                Changed();
            }
        }

        public int MinimumWidth { get; set; }
        /// <summary>Largest width; 0 for none.</summary>
        public int MaximumWidth { get; set; }
        public object Tag { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public SortDataType SortDataType { get; set; } = SortDataType.String;
        /// <summary>Order applied when the column is first clicked.</summary>
        public SortOrder DefaultSortOrder { get; set; } = SortOrder.Ascending;
        /// <summary>Current order while the column is among the list's SortColumns.</summary>
        [Browsable(false)]
        public SortOrder SortOrder { get; set; } = SortOrder.None;
        [Browsable(false)]
        public IComparer<ClvSubItem> CustomSortComparer { get; set; }
        public ColumnWidthBehavior WidthBehavior { get; set; }
        public string ToolTip { get; set; }
        public ContentAlignment ContentAlign { get; set; } = ContentAlignment.MiddleLeft;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        internal int Index
        {
            // The position in Columns, not the displayed position; -1 while the column is in no
            // list.
            get { return ListView == null ? -1 : ListView.Columns.IndexOf(this); }
        }

        /// <summary>Position in the displayed order of the columns.</summary>
        [Browsable(false)]
        public int DisplayIndex
        {
            get { return ListView == null ? -1 : ListView.DisplayedColumns.IndexOf(this); }
            // Has no effect while the column is in no list.
            set { ListView?.MoveColumn(this, value); }
        }

        /// <summary>The header cell in client coordinates.</summary>
        [Browsable(false)]
        public Rectangle ColumnHeaderRectangle
        {
            get { return ListView == null ? Rectangle.Empty : ListView.GetHeaderRectangle(this); }
        }

        /// <summary>Sets the width to the widest cell text; with includeHeader the header text counts too.</summary>
        public void AutoSizeWidth(bool includeHeader)
        {
            if (ListView != null) Width = ListView.MeasureColumn(this, includeHeader);
        }

        private void Changed()
        {
            // Every change to a column rebuilds the rows of its list, not only its header.
            ListView?.OnItemsChanged(true);
        }
    }

    /// <summary>
    /// Keeps each column's ListView in step with membership, and has the list update its display
    /// order and sort columns after every change.
    /// </summary>
    public class ClvColumnHeaderCollection : Collection<ClvColumnHeader>
    {
        private readonly ClvListView listView;

        internal ClvColumnHeaderCollection(ClvListView listView) { this.listView = listView; }

        public ClvColumnHeader Add(string text, int width)
        {
            return Add(text, width, ContentAlignment.MiddleLeft);
        }

        public ClvColumnHeader Add(string text, int width, ContentAlignment contentAlign)
        {
            ClvColumnHeader column = new ClvColumnHeader(text, width) { ContentAlign = contentAlign };
            Add(column);
            return column;
        }

        public void AddRange(ClvColumnHeader[] columns)
        {
            // Each Add rebuilds the list's rows once.
            foreach (ClvColumnHeader column in columns) Add(column);
        }

        protected override void InsertItem(int index, ClvColumnHeader column)
        {
            // The column is inserted before OnColumnsChanged runs, so the list finds it in Columns
            // and appends it to the display order.
            base.InsertItem(index, column);
            column.ListView = listView;
            listView.OnColumnsChanged();
        }

        protected override void SetItem(int index, ClvColumnHeader column)
        {
            // The old column is detached first, so it no longer refers to this list.
            this[index].ListView = null;
            base.SetItem(index, column);
            column.ListView = listView;
            listView.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].ListView = null;
            base.RemoveItem(index);
            listView.OnColumnsChanged();
        }

        protected override void ClearItems()
        {
            // All columns are detached before the clear, and the list then drops them from its
            // display order and sort columns.
            foreach (ClvColumnHeader column in this) column.ListView = null;
            base.ClearItems();
            listView.OnColumnsChanged();
        }
    }
}
