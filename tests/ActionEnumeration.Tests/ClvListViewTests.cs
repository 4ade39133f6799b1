using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Fills a ClvListView the way the actions overview does (InitializeColumns / CreateActionItems /
    /// its first-populate sort): an open and a completed root with action rows under them.
    /// </summary>
    public class ClvListViewTests
    {
        /// <summary>
        /// A test filter. Text must be set before SetFilter is called, because Belongs reads it for
        /// every row.
        /// </summary>
        private sealed class TextFilter : IClvFilter
        {
            public string Text;
            // Like IncidentForm's filter: a row passes when one of its cells or one of its descendants matches.
            public bool Belongs(ClvItem item) =>
                item.SubItems.Any(s => s.Text.Contains(Text)) || item.Items.Any(Belongs);
        }

        /// <summary>
        /// The open root is expanded and the completed root collapsed, so five rows show at first:
        /// the open root, its three actions and the completed root.
        /// </summary>
        private static ClvListView Fill(out ClvItem open, out ClvItem completed)
        {
            var clvMain = new ClvListView();
            clvMain.ShowTreeLines = true;
            clvMain.ShowRootTreeLines = true;
            clvMain.UseRecursiveSortForColumnClicks = true;
            clvMain.Columns.Add("", 275).SortDataType = SortDataType.String;
            clvMain.Columns.Add("", 10, ContentAlignment.MiddleLeft).SortDataType = SortDataType.Date;
            clvMain.Columns.Add("", 10, ContentAlignment.MiddleLeft).SortDataType = SortDataType.String;
            clvMain.Columns.Add("", 10, ContentAlignment.MiddleLeft).SortDataType = SortDataType.Integer;
            // All adds fall between BeginUpdate and EndUpdate, and the two calls must stay paired.
            clvMain.BeginUpdate();
            open = new ClvItem("Open actions");
            clvMain.Items.Add(open);
            open.Expanded = true;
            completed = new ClvItem("Completed actions");
            clvMain.Items.Add(completed);
            completed.Expanded = false;
            // The priorities "2" and "10" would swap places if compared as text. The two
            // priority-2 rows have different dates, so the second sort key decides their order.
            foreach (var row in new[] { new[] { "Replace pump seal", "2024-03-01", "Maintenance", "2" },
                                        new[] { "Inspect valve", "2024-05-10", "Operations", "10" },
                                        new[] { "Train operators", "2024-01-15", "HR", "2" } })
            {
                var item = new ClvItem(row[0]);
                // Sub-items go in column order, so row[i] lands in column i and column 3 holds the
                // priority.
                for (int i = 1; i < row.Length; i++) item.SubItems.Add(row[i]);
                open.Items.Add(item);
            }
            completed.Items.Add(new ClvItem("Calibrate pump gauge"));
            clvMain.EndUpdate();
            return clvMain;
        }

        /// <summary>
        /// This walks from the first root that passes the filter along NextVisibleItem, so the
        /// result reflects both filtering and collapsing. The result is empty when no root passes.
        /// </summary>
        private static List<string> ShownRows(ClvListView list)
        {
            var shown = new List<string>();
            for (var item = list.Items.FirstOrDefault(i => i.IsFiltered); item != null; item = item.NextVisibleItem)
                shown.Add(item.Text);
            return shown;
        }

        [Fact]
        public void MultiColumnSortOrdersChildRowsByEachKeyInTurn()
        {
            var list = Fill(out var open, out _);
            // The overview's default sort: priority ascending, then due date descending.
            list.Sort(3, System.Windows.Forms.SortOrder.Ascending, true);
            // With false, column 1 is added after column 3 as a second key instead of replacing
            // it, as SortColumns shows.
            list.Sort(1, System.Windows.Forms.SortOrder.Descending, false);

            Assert.Equal(new[] { list.Columns[3], list.Columns[1] }, list.SortColumns);
            // Priority compares as a number (2 before 10); the two priority-2 rows by date, latest first.
            Assert.Equal(new[] { "Replace pump seal", "Train operators", "Inspect valve" }, open.Items.Select(i => i.Text));
        }

        [Fact]
        public void FilterAndCollapseDecideWhichRowsAreShown()
        {
            var list = Fill(out var open, out var completed);
            Assert.Equal(new[] { "Open actions", "Replace pump seal", "Inspect valve", "Train operators", "Completed actions" }, ShownRows(list));

            list.SetFilter(new TextFilter { Text = "pump" });
            // Completed actions passes because a child matches. That child stays hidden while its
            // root is collapsed.
            Assert.Equal(new[] { "Open actions", "Replace pump seal", "Completed actions" }, ShownRows(list));
            completed.Expanded = true;
            Assert.Equal(new[] { "Open actions", "Replace pump seal", "Completed actions", "Calibrate pump gauge" }, ShownRows(list));

            // A handler of ItemCollapsing can keep a row open (as GroupingPanel does).
            list.ItemCollapsing += (s, e) => e.Cancel = e.Item == open;
            // The handler cancels the collapse of the open root, so its matching child stays
            // shown.
            open.CollapseRecursive();
            completed.Expanded = false;
            Assert.True(open.Expanded);
            Assert.Equal(new[] { "Open actions", "Replace pump seal", "Completed actions" }, ShownRows(list));

            list.SetFilter(null);
            // With no filter, five rows show again because the completed root is collapsed once
            // more.
            Assert.Equal(5, ShownRows(list).Count);
        }
    }
}
