/*
 * Extension methods for looking up spreadsheet cells or columns by column name, and for testing
 * whether a sequence of runs holds any content. Each lookup trims only the requested name and
 * returns the first match. Matching ignores case by default. A name that is blank after trimming
 * matches nothing.
 */
using Ralnono.Reporting;
using System.Collections.Generic;

namespace Ralnono.XL
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the zero-based position of the first match or -1; e.g. columns "A", "B", "b"
        /// searched with "b " and ignoreCase give 1.
        /// </summary>
        public static int IndexOf(this IEnumerable<Cell> cells, string columnName, bool ignoreCase = true)
        {
            columnName = columnName.Trim();
            // An empty trimmed name skips the scan and falls through to -1.
            if (columnName != "")
            {
                int index = 0;
                foreach (Cell cell in cells)
                {
                    if (string.Compare(cell.ColumnName, columnName, ignoreCase) == 0) return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same matching and -1 result as the cell overload, applied to column definitions.
        /// </summary>
        public static int IndexOf(this IEnumerable<CellColumn> cols, string columnName, bool ignoreCase = true)
        {
            columnName = columnName.Trim();
            if (columnName != "")
            {
                int index = 0;
                foreach (CellColumn col in cols)
                {
                    if (string.Compare(col.ColumnName, columnName, ignoreCase) == 0) return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same matching as IndexOf, but it returns the cell itself or null.
        /// </summary>
        public static Cell Find(this IEnumerable<Cell> cells, string columnName, bool ignoreCase = true)
        {
            columnName = columnName.Trim();
            if (columnName != "")
            {
                foreach (Cell cell in cells)
                {
                    if (string.Compare(cell.ColumnName, columnName, ignoreCase) == 0) return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// True for null, for an empty sequence, or when no run has an image, a hyperlink URL or
        /// text; the first run with any of these returns false.
        /// </summary>
        public static bool IsNullOrEmpty(this IEnumerable<Run> runs)
        {
            if (runs == null) return true;

            foreach (Run run in runs)
            {
                if (run.Image != null) return false;
                if (!string.IsNullOrEmpty(run.HyperLinkUrl)) return false;
                if (!string.IsNullOrEmpty(run.Text)) return false;
            }
            return true;
        }
    }
}
