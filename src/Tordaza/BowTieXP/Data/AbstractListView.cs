using System.Collections.Generic;
using System.Drawing;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A list column as an entity describes it in CreateColumnHeaders, free of any list control.
    /// </summary>
    public class AbstractListViewColumn
    {
        /// <summary>How the column's cells compare when the list is sorted by it.</summary>
        public enum Sort
        {
            String,
            Date
        }

        public AbstractListViewColumn() { }

        public AbstractListViewColumn(string text) { Text = text; }

        public string Text { get; set; } = "";
        public Sort SortDataType { get; set; }
    }

    /// <summary>
    /// A list row as an entity describes it in CreateListViewItem: SubItems holds the cells in
    /// column order, the text given to the constructor being the first.
    /// </summary>
    public class AbstractListViewItem
    {
        public AbstractListViewItem() { }

        public AbstractListViewItem(string text) { SubItems.Add(new AbstractListViewSubItem(text)); }

        public List<AbstractListViewSubItem> SubItems { get; } = new List<AbstractListViewSubItem>();
        public object Tag { get; set; }
    }

    /// <summary>
    /// A cell of an AbstractListViewItem.
    /// </summary>
    public class AbstractListViewSubItem
    {
        public AbstractListViewSubItem(string text) { Text = text; }

        public string Text { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
    }
}
