using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Turns the column and row descriptors entities give (CreateColumnHeaders, CreateListViewItem)
    /// into ClvListView columns and rows.
    /// </summary>
    internal static class ListItemHelper
    {
        public static ClvColumnHeader[] ToColumnHeaders(AbstractListViewColumn[] columns)
        {
            ClvColumnHeader[] headers = new ClvColumnHeader[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                headers[i] = new ClvColumnHeader(columns[i].Text, 100);
                headers[i].SortDataType = columns[i].SortDataType == AbstractListViewColumn.Sort.Date ? SortDataType.Date : SortDataType.String;
            }
            return headers;
        }

        public static ClvItem ToClvItem(AbstractListViewItem listViewItem)
        {
            ClvItem item = new ClvItem();
            item.SubItems.Clear();
            foreach (AbstractListViewSubItem cell in listViewItem.SubItems)
                item.SubItems.Add(new ClvSubItem(cell.Text) { ForeColor = cell.ForeColor, BackColor = cell.BackColor });
            if (item.SubItems.Count == 0) item.SubItems.Add("");
            item.Tag = listViewItem.Tag;
            return item;
        }

        /// <summary>The entity's columns and a last, hidden one for the name of the relationship a row is shown under.</summary>
        public static ClvColumnHeader[] AddInvisibleRelationshipNameColumn(AbstractListViewColumn[] columns)
        {
            ClvColumnHeader[] headers = ToColumnHeaders(columns);
            System.Array.Resize(ref headers, headers.Length + 1);
            headers[headers.Length - 1] = new ClvColumnHeader("", 0) { Visible = false };
            return headers;
        }

        /// <summary>The entity's row with an empty last cell for the hidden relationship name column.</summary>
        public static ClvItem AddInvisibleRelationshipNameItem(AbstractListViewItem listViewItem)
        {
            ClvItem item = ToClvItem(listViewItem);
            item.SubItems.Add("");
            return item;
        }

        /// <summary>The entity's row with the cells that say no value is assigned left empty.</summary>
        public static ClvItem NoValueAssignedToEmptyString(AbstractListViewItem listViewItem)
        {
            ClvItem item = ToClvItem(listViewItem);
            ClvListView.ReplaceText(item, UiText.NoValueAssigned, "");
            return item;
        }
    }
}
