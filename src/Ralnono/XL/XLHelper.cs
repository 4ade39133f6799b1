using Ralnono.Reporting;
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Ralnono.XL
{
    /// <summary>
    /// Writes report tables to an .xlsx workbook, the spreadsheet counterpart of DocxHelper: rows of
    /// Ralnono.Reporting.Cell go to the active sheet at RunningCell (X = column, Y = row, 0-based),
    /// which then moves to the start of the next row.
    /// </summary>
    public class XLHelper : IDisposable
    {
        public enum XLReportFormatEnum { OpenXMLWorkbook }

        /// <summary>Excel's limit on the text of one cell or comment; longer text is cut off.</summary>
        const int MaxCellTextLength = 32767;
        /// <summary>Twips per unit of Excel column width.</summary>
        const double TwipsPerCharacter = 105;

        public static bool ContentTruncatedFlag { get; set; } = false;

        public XLReportFormatEnum XLReportFormat { get; set; } = XLReportFormatEnum.OpenXMLWorkbook;
        public string FileExtension { get => ".xlsx"; }

        public string CaseFileName = string.Empty;
        public string SubTitle = string.Empty;

        public string FontFamily = "Arial";
        public Font FontHeader1 = null;
        public Font FontHeader2 = null;
        public Font FontHeader2a = null;
        public Font FontHeader5 = null;
        public Font FontNormal = null;
        public Font FontNormalItalic = null;
        public Font FontNormalBold = null;
        public Font FontTableColumnData = null;
        public Font FontTableColumnHeader = null;
        public Color ColorHeader = Color.FromArgb(79, 129, 189);

        public int MarginLeft = 1000;
        public int MarginRight = 1000;

        /// <summary>Cell widths are percentages of the printable page width, else widths in characters.</summary>
        public bool UseCellWidthPercentages { get; set; } = false;
        /// <summary>Off: no cell wraps its text; on: each cell's XLWrapText decides.</summary>
        public bool UseCellTextWrapping { get; set; } = true;
        /// <summary>Every column width written is multiplied by this.</summary>
        public double NudgeCellWidthFactor { get; set; } = 1.0;
        public bool CommentsClippedDuringExport { get; private set; } = false;

        public IWorkbook Workbook { get; private set; }
        public Point RunningCell { get; set; } = new Point(0, 0);

        bool _landscape = false;
        Font _runningFont = null;
        readonly Stack<int> _groupStarts = new Stack<int>();
        /// <summary>Columns of the active sheet whose width a row has set already.</summary>
        readonly HashSet<int> _sizedColumns = new HashSet<int>();

        public XLHelper()
        {
            SetFontBaseProperties(7.0f);
        }

        /// <summary>Makes the report fonts from a base size in points: headings are bold and larger.</summary>
        public void SetFontBaseProperties(float baseSize)
        {
            if (baseSize <= 0) baseSize = 12f;
            string family = string.IsNullOrEmpty(FontFamily) ? "Arial" : FontFamily;
            FontNormal = new Font(family, baseSize);
            FontNormalItalic = new Font(family, baseSize, FontStyle.Italic);
            FontNormalBold = new Font(family, baseSize, FontStyle.Bold);
            FontTableColumnData = new Font(family, baseSize);
            FontTableColumnHeader = new Font(family, baseSize, FontStyle.Bold);
            FontHeader1 = new Font(family, baseSize + 8, FontStyle.Bold);
            FontHeader2 = new Font(family, baseSize + 6, FontStyle.Bold);
            FontHeader2a = new Font(family, baseSize + 4, FontStyle.Bold);
            FontHeader5 = new Font(family, baseSize + 1, FontStyle.Bold);
            _runningFont = null;
        }

        public IWorkbook OpenDocument() { return OpenDocument(false); }

        /// <summary>Starts a new workbook with one sheet, portrait unless landscape is true.</summary>
        public IWorkbook OpenDocument(bool? landscape)
        {
            _landscape = landscape == true;
            Workbook = Factory.GetWorkbook();
            StartSheet();
            return Workbook;
        }

        public void SaveDocument(string fileName)
        {
            Workbook.SaveAs(fileName);
        }

        public void Dispose()
        {
            if (Workbook != null) Workbook.Close();
            Workbook = null;
        }

        /// <summary>Page setup of the active sheet, and the writing position back at its top.</summary>
        void StartSheet()
        {
            IPageSetup page = Workbook.ActiveWorksheet.PageSetup;
            page.Landscape = _landscape;
            page.LeftMargin = MarginLeft / 1440.0;
            page.RightMargin = MarginRight / 1440.0;
            page.LeftHeader = CaseFileName;
            page.RightHeader = SubTitle;
            RunningCell = new Point(0, 0);
            _sizedColumns.Clear();
            _groupStarts.Clear();
        }

        /// <summary>Adds a sheet after the active one and continues writing at its top.</summary>
        public void NextSheet()
        {
            Workbook.Worksheets.Add();
            StartSheet();
        }

        /// <summary>A new page of a spreadsheet report is a new sheet.</summary>
        public void NewPage() { NextSheet(); }

        /// <summary>A page break above the row to be written next.</summary>
        public void InsertHPageBreak()
        {
            Workbook.ActiveWorksheet.PageSetup.AddHorizontalPageBreak(RunningCell.Y);
        }

        public void NewLine()
        {
            RunningCell = new Point(0, RunningCell.Y + 1);
        }

        public void Lf() { NewLine(); }

        /// <summary>Back to the first cell of the active sheet, which is selected and scrolled to.</summary>
        public void MoveToTop()
        {
            RunningCell = new Point(0, 0);
            IWorksheet sheet = Workbook.ActiveWorksheet;
            sheet.WindowInfo.ScrollRow = 0;
            sheet.WindowInfo.ScrollColumn = 0;
            sheet.Cells[0, 0].Select();
        }

        /// <summary>The font Write uses; null goes back to FontNormal.</summary>
        public void SetFont(Font font) { _runningFont = font; }

        /// <summary>Writes text in the running cell and moves one cell to the right.</summary>
        public void Write(string text)
        {
            IRange cell = RunningCellAsRange;
            bool truncated = false;
            cell.Value = Clip(text, ref truncated);
            if (truncated) ContentTruncatedFlag = true;
            SetFontOf(cell, _runningFont ?? FontNormal);
            RunningCell = new Point(RunningCell.X + 1, RunningCell.Y);
        }

        public IRange RunningCellAsRange { get { return Workbook.ActiveWorksheet.Cells[RunningCell.Y, RunningCell.X]; } }

        public IRange GetRange(int row1, int column1, int row2, int column2)
        {
            return Workbook.ActiveWorksheet.Cells[row1, column1, row2, column2];
        }

        public void Merge(IRange range) { range.Merge(); }

        public Cell[] GetNewCells(int count) { return Cell.GetNewCells(count); }
        public Cell[] GetNewCells(IEnumerable<int> widths) { return Cell.GetNewCells(widths); }

        /// <summary>One cell per column, bound to its name, width and alignment; hidden columns give hidden cells.</summary>
        public Cell[] GetNewCells(IEnumerable<CellColumn> columns)
        {
            List<Cell> cells = new List<Cell>();
            foreach (CellColumn column in columns)
            {
                Cell cell = new Cell();
                cell.ColumnName = column.ColumnName;
                cell.WidthPerc = column.Width;
                cell.HorizontalAlign = column.HorizontalAlign;
                cell.VerticalAlign = column.VerticalAlign;
                cell.Visible = column.Visible;
                cells.Add(cell);
            }
            return cells.ToArray();
        }

        /// <summary>
        /// Writes the visible cells from RunningCell.X on the running row, then moves to the start of
        /// the next row. A column's width is set by the first row that reaches it on the sheet, or by
        /// any cell with an AbsoluteXLWidth of 0 or more.
        /// </summary>
        public void WriteTableRow(IList<Cell> cells)
        {
            int row = RunningCell.Y;
            int column = RunningCell.X;
            foreach (Cell cell in cells.Where(c => c.Visible))
            {
                IRange range = Workbook.ActiveWorksheet.Cells[row, column];
                WriteCell(range, cell);
                SetColumnWidth(range, column, cell);
                column++;
            }
            RunningCell = new Point(0, row + 1);
        }

        void SetColumnWidth(IRange range, int column, Cell cell)
        {
            double width;
            if (cell.AbsoluteXLWidth >= 0) width = cell.AbsoluteXLWidth;
            else if (_sizedColumns.Contains(column)) return;
            else if (UseCellWidthPercentages) width = PageWidthInCharacters * cell.WidthPerc / 100.0;
            else width = cell.WidthPerc;
            _sizedColumns.Add(column);
            range.ColumnWidth = Math.Max(0, width * NudgeCellWidthFactor);
        }

        /// <summary>The printable width of an A4 page between the side margins, in characters.</summary>
        double PageWidthInCharacters
        {
            get
            {
                Size page = _landscape ? new Size(16838, 11906) : new Size(11906, 16838);
                return (page.Width - MarginLeft - MarginRight) / TwipsPerCharacter;
            }
        }

        void WriteCell(IRange range, Cell cell)
        {
            object value = cell.Value;
            if (value != null && value != DBNull.Value)
            {
                bool truncated = false;
                if (value is string) value = Clip((string)value, ref truncated);
                else if (cell.FormatString != "" && cell.XLNumberFormat == "") value = Clip(cell.GetValueAsString(), ref truncated);
                if (truncated) ContentTruncatedFlag = true;
            }
            range.Value = value;
            if (cell.XLNumberFormat != "") range.NumberFormat = cell.XLNumberFormat;
            else if (value is DateTime) range.NumberFormat = "yyyy-mm-dd hh:mm";

            if (cell.Font != null) SetFontOf(range, cell.Font);
            if (!cell.ForegroundColor.IsEmpty) range.Font.Color = cell.ForegroundColor;
            if (!cell.BackgroundColor.IsEmpty && cell.BackgroundColor.A != 0) range.Interior.Color = cell.BackgroundColor;

            range.HorizontalAlignment = cell.HorizontalAlign == HorizontalAlignment.Center ? HAlign.Center
                : cell.HorizontalAlign == HorizontalAlignment.Right ? HAlign.Right : HAlign.Left;
            range.VerticalAlignment = cell.VerticalAlign == VerticalAlignment.Middle ? VAlign.Center
                : cell.VerticalAlign == VerticalAlignment.Bottom ? VAlign.Bottom : VAlign.Top;
            range.WrapText = UseCellTextWrapping && cell.XLWrapText;
            // -1 reads upwards and +1 downwards; other values are degrees.
            if (cell.TextAngle != 0) range.Orientation = cell.TextAngle == -1 ? 90 : cell.TextAngle == 1 ? -90 : cell.TextAngle;

            SetBorder(range, BordersIndex.EdgeLeft, cell.BorderLeft, cell.BorderLeftWidth, cell.BorderLeftColor);
            SetBorder(range, BordersIndex.EdgeTop, cell.BorderTop, cell.BorderTopWidth, cell.BorderTopColor);
            SetBorder(range, BordersIndex.EdgeRight, cell.BorderRight, cell.BorderRightWidth, cell.BorderRightColor);
            SetBorder(range, BordersIndex.EdgeBottom, cell.BorderBottom, cell.BorderBottomWidth, cell.BorderBottomColor);

            if (!string.IsNullOrEmpty(cell.Comments))
            {
                bool clipped = false;
                range.ClearComments();
                range.AddComment(Clip(cell.Comments, ref clipped));
                if (clipped) CommentsClippedDuringExport = true;
            }
            if (!string.IsNullOrEmpty(cell.HyperLinkUrl)) range.AddHyperlink(cell.HyperLinkUrl);
        }

        /// <summary>Border widths are in half points, as in DocxHelper: up to 1 pt is thin, up to 2 pt medium.</summary>
        static void SetBorder(IRange range, BordersIndex index, bool on, int width, Color color)
        {
            if (!on || width <= 0) return;
            IBorder border = range.Borders[index];
            border.LineStyle = LineStyle.Continuous;
            border.Weight = width <= 2 ? BorderWeight.Thin : width <= 4 ? BorderWeight.Medium : BorderWeight.Thick;
            if (!color.IsEmpty) border.Color = color;
        }

        void SetFontOf(IRange range, Font font)
        {
            IFont f = range.Font;
            f.Name = string.IsNullOrEmpty(FontFamily) ? font.Name : FontFamily;
            f.Size = font.SizeInPoints;
            f.Bold = font.Bold;
            f.Italic = font.Italic;
            f.Underline = font.Underline ? UnderlineStyle.Single : UnderlineStyle.None;
            f.Strikethrough = font.Strikeout;
        }

        static string Clip(string text, ref bool clipped)
        {
            if (text == null || text.Length <= MaxCellTextLength) return text;
            clipped = true;
            return text.Substring(0, MaxCellTextLength);
        }

        /// <summary>Rows written from here to the matching EndGroup become one outline level.</summary>
        public void BeginGroup()
        {
            _groupStarts.Push(RunningCell.Y);
        }

        /// <summary>Groups the rows written since the matching BeginGroup, shown when expanded, else hidden.</summary>
        public void EndGroup(bool expanded)
        {
            if (_groupStarts.Count == 0) return;
            int start = _groupStarts.Pop();
            int end = RunningCell.Y - 1;
            if (end < start) return;
            IRange rows = Workbook.ActiveWorksheet.Cells[start, 0, end, 0].EntireRow;
            rows.Group();
            if (!expanded) rows.Hidden = true;
        }

        /// <summary>Drops groups begun and not ended.</summary>
        public void ClearGroupingStack()
        {
            _groupStarts.Clear();
        }

        /// <summary>A name Excel accepts for a sheet: at most 31 characters, none of : \ / ? * [ ].</summary>
        public string GetValidSheetName(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in name ?? "")
                if (":\\/?*[]".IndexOf(c) < 0) sb.Append(c);
            string valid = sb.ToString().Trim().Trim('\'');
            if (valid.Length > 31) valid = valid.Substring(0, 31);
            return valid == "" ? "Sheet" : valid;
        }

        /// <summary>A name Excel accepts for a named range: letters, digits, '_' and '.', not starting with a digit.</summary>
        public string GetValidNamedRangeName(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in name ?? "")
                sb.Append(char.IsLetterOrDigit(c) || c == '_' || c == '.' ? c : '_');
            if (sb.Length == 0 || !(char.IsLetter(sb[0]) || sb[0] == '_')) sb.Insert(0, '_');
            return sb.ToString();
        }

        public IRange GetNamedRange(string name)
        {
            return Workbook.GetNamedRange(name);
        }

        /// <summary>Writes the rows as a block from the 0-based column and row, and names the block.</summary>
        public void AddNamedRange(int column, int row, string name, List<Cell[]> rows)
        {
            int width = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                Cell[] cells = rows[i].Where(c => c.Visible).ToArray();
                for (int j = 0; j < cells.Length; j++)
                    WriteCell(Workbook.ActiveWorksheet.Cells[row + i, column + j], cells[j]);
                width = Math.Max(width, cells.Length);
            }
            if (rows.Count == 0 || width == 0) return;
            Workbook.AddNamedRange(name, GetRange(row, column, row + rows.Count - 1, column + width - 1));
        }

        /// <summary>The letters of a 1-based column number: 1 is "A", 27 is "AA".</summary>
        public string GetExcelColumnName(int columnNumber)
        {
            string name = "";
            while (columnNumber > 0)
            {
                int m = (columnNumber - 1) % 26;
                name = (char)('A' + m) + name;
                columnNumber = (columnNumber - m) / 26;
            }
            return name;
        }

        /// <summary>The colour itself, or the default for an empty or transparent colour.</summary>
        public Color ToXLColor(Color color, Color defaultColor)
        {
            return color.IsEmpty || color.A == 0 ? defaultColor : color;
        }
    }
}
