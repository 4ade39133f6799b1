/*
 * Decides which rows of the item list pass a text filter, and afterwards opens the parents of the
 * rows that pass. Belongs hands each row to MatchesItem, which checks the row's own cells, then
 * its descendants, then (for tagged rows) its parent's cells. ExpandFilteredParents is a separate
 * pass over rows already marked as filtered.
 */
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed partial class IncidentForm : Form
    {
        #region Filter

        private sealed partial class FilterState : IClvFilter
        {
            public bool Belongs(ClvItem item)
            {
                if (item == null) return false;
                if (MatchesItem(item)) return true;
                return false;
            }
            private bool MatchesItem(ClvItem subNode)
            {
                if (subNode == null) return false;
                // With no filter text, every non-null row matches.
                if (string.IsNullOrEmpty(FilterText)) return true;

                // ננסה קודם כל למצוא את המחרוזת בנתוני הצומת
                for (int i = 0; i < subNode.SubItems.Count; i++)
                {
                    // Each cell is lowercased before it is searched for searchText, so a cell
                    // reading "Error" matches the search "err" if searchText is lowercase.
                    string value = subNode.SubItems[i].Text.ToLowerInvariant();
                    int foundIndex = value.IndexOf(searchText);
                    if (foundIndex >= 0)
                    {
                        return true;
                    }
                }

                // אם מחרוזת החיפוש לא נמצאה בצומת, ננסה למצוא אותה בצאצאים שלו
                foreach (var item in subNode.Items)
                {
                    // A row also matches when any descendant matches, so a parent stays visible
                    // when only a child holds the text.
                    var isBelongs = MatchesItem(item);
                    if (isBelongs)
                    {
                        return true;
                    }
                }

                // Only tagged rows that have a parent can match through it, and only through their
                // direct parent's cells, not those of higher ancestors.
                if (subNode.Tag != null)
                    if (subNode.ParentItem != null)
                    {
                        ClvItem parentItem = subNode.ParentItem;
                        for (int i = 0; i < parentItem.SubItems.Count; i++)
                        {
                            string value = parentItem.SubItems[i].Text.ToLowerInvariant();
                            int foundIndex = value.IndexOf(searchText);
                            if (foundIndex >= 0)
                            {
                                return true;
                            }
                        }
                    }
                return false;
            }
            public void ExpandFilteredParents(ClvItemCollection cc)
            {
                // Without filter text no row is expanded.
                if (string.IsNullOrEmpty(FilterText))
                {
                    return;
                }
                foreach (ClvItem item in cc)
                {
                    // Recursion continues only beneath items that are filtered.
                    if (item.IsFiltered)
                    {
                        // The parent is opened so the matching row shows; the walk goes no deeper
                        // under a row that is not filtered.
                        if (item.ParentItem != null)
                            item.ParentItem.Expanded = true;
                        ExpandFilteredParents(item.Items);
                    }
                }
            }

        }

        #endregion

        private enum FilterOption
        {
            Option0 = 0,
            Option1 = 1,
            Option2 = 2,
            Option3 = 3,
            Option4 = 4,
            Option5 = 5,
            Option6 = 6,
            Option7 = 7,
        }
    }
}
