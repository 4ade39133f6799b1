using System;
using System.Collections;
using System.Collections.Generic;

using Tordaza.Windows.Forms;
using Ralnono.Reporting;

namespace BowTieReports
{
    /// <summary>
    /// The helpers of the reports that export a list view as it is shown: its visible columns,
    /// its rows, their colours and fonts.
    /// </summary>
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// The spreadsheet width, in characters, of a list view column of the given pixel width.
        /// </summary>
        private static int ToCharacterWidth(int pixels)
        {
            return Math.Max(1, pixels / 7);
        }

        /// <summary>
        /// The visible columns of the list view, in their order, as ClvColumnHeader.
        /// </summary>
        protected static ArrayList GetArrayListOfFilteredColumns(ClvListView listView)
        {
            ArrayList columns = new ArrayList();
            foreach (ClvColumnHeader column in listView.Columns)
                if (column.Visible) columns.Add(column);
            return columns;
        }

        /// <summary>
        /// One header cell per visible column, with the columns' widths in characters; the visible
        /// columns are added to filteredColumns, in the same order.
        /// </summary>
        protected static Cell[] GetCellArrayForColumnHeaders(ClvListView listView, out int[] widths, ArrayList filteredColumns)
        {
            filteredColumns.AddRange(GetArrayListOfFilteredColumns(listView));
            Cell[] cells = Cell.GetNewCells(filteredColumns.Count);
            widths = new int[filteredColumns.Count];
            for (int i = 0; i < filteredColumns.Count; i++)
            {
                ClvColumnHeader column = (ClvColumnHeader)filteredColumns[i];
                widths[i] = ToCharacterWidth(column.Width);
                cells[i].WidthPerc = widths[i];
                cells[i].Value = column.Text;
                cells[i].Header = true;
            }
            return cells;
        }

        /// <summary>
        /// The header row of a list view export: one cell per visible column (their indexes are
        /// returned in visibleColumns, their headers added to lookups), after the case file
        /// column when asked.
        /// </summary>
        protected Cell[] CreateHeaderCells(ClvListView listView, out int[] visibleColumns, ArrayList lookups, bool addCaseFileLevelCells)
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                if (!listView.Columns[i].Visible) continue;
                indexes.Add(i);
                lookups.Add(listView.Columns[i]);
            }
            visibleColumns = indexes.ToArray();
            int offset = addCaseFileLevelCells ? 1 : 0;
            Cell[] cells = Cell.GetNewCells(visibleColumns.Length + offset);
            if (addCaseFileLevelCells)
            {
                cells[0].Value = ReportStrings.ScrapBook_CaseFile;
                cells[0].WidthPerc = 30;
            }
            for (int i = 0; i < visibleColumns.Length; i++)
            {
                ClvColumnHeader column = listView.Columns[visibleColumns[i]];
                cells[i + offset].Value = column.Text;
                cells[i + offset].WidthPerc = ToCharacterWidth(column.Width);
            }
            foreach (Cell cell in cells)
            {
                cell.Header = true;
                cell.Borders = true;
            }
            return cells;
        }

        /// <summary>
        /// One row of a list view export: the item's texts in the visible columns, with the item's
        /// font and colours, after the case file's name when asked.
        /// </summary>
        protected Cell[] CreateItemCells(ClvItem item, ClvListView listView, int[] columnIndices, ArrayList lookups, bool addCaseFileLevelCells)
        {
            int offset = addCaseFileLevelCells ? 1 : 0;
            Cell[] cells = Cell.GetNewCells(columnIndices.Length + offset);
            if (addCaseFileLevelCells) cells[0].Value = CaseFileTitle;
            for (int i = 0; i < columnIndices.Length; i++)
            {
                int index = columnIndices[i];
                Cell cell = cells[i + offset];
                ClvSubItem subItem = index < item.SubItems.Count ? item.SubItems[index] : null;
                cell.Value = subItem == null ? "" : subItem.Text;
                cell.WidthPerc = ToCharacterWidth(((ClvColumnHeader)lookups[i]).Width);
                cell.SetContentAlignment(((ClvColumnHeader)lookups[i]).ContentAlign);
                if (item.Font != null) cell.Font = item.Font;
                System.Drawing.Color back = subItem == null || subItem.BackColor.IsEmpty ? item.BackColor : subItem.BackColor;
                if (!back.IsEmpty) cell.BackgroundColor = back;
                System.Drawing.Color fore = subItem == null || subItem.ForeColor.IsEmpty ? item.ForeColor : subItem.ForeColor;
                if (!fore.IsEmpty) cell.ForegroundColor = fore;
                cell.Borders = listView.GridLines != GridLines.None;
            }
            return cells;
        }
    }
}
