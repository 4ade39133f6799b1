// Stand-in for SpreadsheetGear's cell ranges and their formats (values, formulas, number formats,
// fonts, fills, borders, alignment, merges, sizes, grouping, protection, validation, comments,
// sorting), written from the program's calls only. A range is a 0-based rectangle on a worksheet;
// every read and write goes to the ClosedXML worksheet underneath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public enum ValueType { Empty, Number, Text, Logical, Error }
    public enum ValueError { Null, DivideByZero, Value, Reference, Name, Number, NotAvailable }
    public enum HAlign { General, Left, Center, Right }
    public enum VAlign { Top, Center, Bottom }
    public enum UnderlineStyle { None, Single }
    public enum BordersIndex { EdgeLeft, EdgeTop, EdgeBottom, EdgeRight }
    public enum LineStyle { None, Continuous }
    public enum BorderWeight { Thin, Medium, Thick }
    public enum SortOrientation { Rows }
    public enum SortOrder { Ascending, Descending }
    public enum SortDataOption { Normal }
    public enum ValidationType { List }
    public enum ValidationAlertStyle { Stop }
    public enum ValidationOperator { Default }
    public enum FormatConditionType { Expression }
    public enum FormatConditionOperator { Between }

    public interface IRange : IEnumerable
    {
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        IRange this[string address] { get; }
        IWorksheet Worksheet { get; }
        int Row { get; }
        int Column { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        long CellCount { get; }
        int AreaCount { get; }
        IAreas Areas { get; }
        string Address { get; }
        IRange Cells { get; }
        IRange Rows { get; }
        IRange Columns { get; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        IRange CurrentRegion { get; }
        object Value { get; set; }
        string Formula { get; set; }
        string Text { get; }
        ValueType ValueType { get; }
        string NumberFormat { get; set; }
        IFont Font { get; }
        IInterior Interior { get; }
        IBorders Borders { get; }
        IStyle Style { get; }
        HAlign HorizontalAlignment { get; set; }
        bool HorizontalAlignmentDefined { get; }
        VAlign VerticalAlignment { get; set; }
        bool WrapText { get; set; }
        int Orientation { get; set; }
        double ColumnWidth { get; set; }
        double RowHeight { get; set; }
        double Height { get; }
        bool Hidden { get; set; }
        bool Locked { get; set; }
        bool ShowDetail { get; set; }
        IValidation Validation { get; }
        IFormatConditions FormatConditions { get; }
        void Merge();
        void Group();
        void AutoFit();
        void Clear();
        void Delete();
        void Insert();
        void Select();
        IComment AddComment(string text);
        void ClearComments();
        void AddHyperlink(string address);
        void Sort(SortOrientation orientation, bool caseSensitive, SortKey[] keys);
    }

    public interface IAreas : IEnumerable { }
    public interface IComment { }
    public interface IStyle { bool WrapText { get; set; } }

    public interface IFont
    {
        string Name { get; set; }
        double Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        UnderlineStyle Underline { get; set; }
        bool Strikethrough { get; set; }
        Color Color { get; set; }
    }

    public interface IInterior { Color Color { get; set; } }

    public interface IBorders : IEnumerable { IBorder this[BordersIndex index] { get; } }

    public interface IBorder
    {
        LineStyle LineStyle { get; set; }
        BorderWeight Weight { get; set; }
        Color Color { get; set; }
    }

    public interface IValidation
    {
        void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2);
    }

    public interface IFormatConditions : IEnumerable
    {
        IFormatCondition Add(FormatConditionType type, FormatConditionOperator conditionOperator, string formula1, string formula2);
    }

    public interface IFormatCondition { IFont Font { get; } }

    /// <summary>A sort key: a column (0-based, from the sorted range's first column) and an order.</summary>
    public class SortKey
    {
        internal readonly int Key;
        internal readonly SortOrder Order;
        public SortKey(int key, SortOrder order, SortDataOption dataOption)
        {
            Key = key;
            Order = order;
        }
    }

    /// <summary>Named colours for cell fills and fonts.</summary>
    public static class Colors
    {
        public static readonly Color Black = Color.Black;
        public static readonly Color LightGray = Color.LightGray;
        public static readonly Color LightSalmon = Color.LightSalmon;
        public static readonly Color LightYellow = Color.LightYellow;
        public static readonly Color Yellow = Color.Yellow;
    }

    internal sealed class Range : IRange, IAreas, IStyle, IInterior, IBorders, IValidation, IFormatConditions, IComment
    {
        internal const int MaxRow = 1048575, MaxColumn = 16383;
        enum Kind { Cells, Rows, Columns }

        internal readonly Worksheet Ws;
        readonly int r1, c1, r2, c2;
        readonly Kind kind;

        internal Range(Worksheet ws, int row1, int column1, int row2, int column2) : this(ws, row1, column1, row2, column2, Kind.Cells) { }

        Range(Worksheet ws, int row1, int column1, int row2, int column2, Kind kind)
        {
            Ws = ws;
            r1 = Math.Min(row1, row2); r2 = Math.Max(row1, row2);
            c1 = Math.Min(column1, column2); c2 = Math.Max(column1, column2);
            this.kind = kind;
        }

        IXLWorksheet S { get { return Ws.Sheet; } }
        internal IXLRange XLRange { get { return S.Range(r1 + 1, c1 + 1, r2 + 1, c2 + 1); } }
        internal IXLCell XLCell { get { return S.Cell(r1 + 1, c1 + 1); } }
        bool WholeRows { get { return c1 == 0 && c2 == MaxColumn; } }
        bool WholeColumns { get { return r1 == 0 && r2 == MaxRow; } }

        /// <summary>The style to write: the sheet's, whole rows', whole columns' or the cells'.</summary>
        internal IXLStyle WriteStyle
        {
            get
            {
                if (WholeRows && WholeColumns) return S.Style;
                if (WholeRows) return S.Rows(r1 + 1, r2 + 1).Style;
                if (WholeColumns) return S.Columns(c1 + 1, c2 + 1).Style;
                return XLRange.Style;
            }
        }

        internal IXLStyle ReadStyle { get { return XLCell.Style; } }

        /// <summary>The written cells only, so whole rows and columns are not walked cell by cell.</summary>
        IEnumerable<IXLCell> UsedCells
        {
            get
            {
                if (WholeRows || WholeColumns) return XLRange.CellsUsed(XLCellsUsedOptions.All);
                return XLRange.Cells();
            }
        }

        public IRange this[int row, int column] { get { return new Range(Ws, r1 + row, c1 + column, r1 + row, c1 + column); } }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(Ws, r1 + row1, c1 + column1, r1 + row2, c1 + column2); }
        }

        static readonly Regex A1 = new Regex(@"^\$?([A-Za-z]*)\$?(\d*)(?::\$?([A-Za-z]*)\$?(\d*))?$");

        /// <summary>An A1 address ("B3", "A1:C4", "1:1", "C:C"), taken from this range's first cell.</summary>
        public IRange this[string address]
        {
            get
            {
                Match m = A1.Match(address.Trim());
                if (!m.Success) throw new ArgumentException("Invalid address: " + address);
                string col1 = m.Groups[1].Value, row1 = m.Groups[2].Value;
                string col2 = m.Groups[3].Success ? m.Groups[3].Value : col1, row2 = m.Groups[4].Success ? m.Groups[4].Value : row1;
                int ra = row1 == "" ? 0 : int.Parse(row1) - 1, rb = row2 == "" ? MaxRow : int.Parse(row2) - 1;
                int ca = col1 == "" ? 0 : XLHelper.GetColumnNumberFromLetter(col1) - 1, cb = col2 == "" ? MaxColumn : XLHelper.GetColumnNumberFromLetter(col2) - 1;
                return new Range(Ws, r1 + ra, c1 + ca, row1 == "" ? rb : r1 + rb, col1 == "" ? cb : c1 + cb);
            }
        }

        public IWorksheet Worksheet { get { return Ws; } }
        public int Row { get { return r1; } }
        public int Column { get { return c1; } }
        public int RowCount { get { return r2 - r1 + 1; } }
        public int ColumnCount { get { return c2 - c1 + 1; } }
        public long CellCount { get { return (long)RowCount * ColumnCount; } }
        /// <summary>
        /// Always 1 in this stub, and the address parser takes no comma lists, unlike
        /// SpreadsheetGear, which counts each area of a multi-area range such as "A1,C3".
        /// </summary>
        public int AreaCount { get { return 1; } }
        public IAreas Areas { get { return this; } }

        public string Address
        {
            get
            {
                string first = "$" + XLHelper.GetColumnLetterFromNumber(c1 + 1) + "$" + (r1 + 1);
                if (r1 == r2 && c1 == c2) return first;
                return first + ":$" + XLHelper.GetColumnLetterFromNumber(c2 + 1) + "$" + (r2 + 1);
            }
        }

        public IRange Cells { get { return new Range(Ws, r1, c1, r2, c2, Kind.Cells); } }
        public IRange Rows { get { return new Range(Ws, r1, c1, r2, c2, Kind.Rows); } }
        public IRange Columns { get { return new Range(Ws, r1, c1, r2, c2, Kind.Columns); } }
        public IRange EntireRow { get { return new Range(Ws, r1, 0, r2, MaxColumn, Kind.Rows); } }
        public IRange EntireColumn { get { return new Range(Ws, 0, c1, MaxRow, c2, Kind.Columns); } }

        /// <summary>Grows the range over every adjoining non-empty cell, as far as the block reaches.</summary>
        public IRange CurrentRegion
        {
            get
            {
                int a = r1, b = c1, c = r2, d = c2;
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    if (a > 0 && RowHasValue(a - 1, b - (b > 0 ? 1 : 0), d + 1)) { a--; grown = true; }
                    if (c < MaxRow && RowHasValue(c + 1, b - (b > 0 ? 1 : 0), d + 1)) { c++; grown = true; }
                    if (b > 0 && ColumnHasValue(b - 1, a - (a > 0 ? 1 : 0), c + 1)) { b--; grown = true; }
                    if (d < MaxColumn && ColumnHasValue(d + 1, a - (a > 0 ? 1 : 0), c + 1)) { d++; grown = true; }
                }
                return new Range(Ws, a, b, c, d);
            }
        }

        bool RowHasValue(int row, int fromColumn, int toColumn)
        {
            for (int col = fromColumn; col <= Math.Min(toColumn, MaxColumn); col++)
                if (!S.Cell(row + 1, col + 1).IsEmpty()) return true;
            return false;
        }

        bool ColumnHasValue(int col, int fromRow, int toRow)
        {
            for (int row = fromRow; row <= Math.Min(toRow, MaxRow); row++)
                if (!S.Cell(row + 1, col + 1).IsEmpty()) return true;
            return false;
        }

        /// <summary>Cells in rows, or whole rows for Rows, or whole columns for Columns.</summary>
        public IEnumerator GetEnumerator()
        {
            List<IRange> items = new List<IRange>();
            if (kind == Kind.Rows)
                for (int r = r1; r <= r2; r++) items.Add(new Range(Ws, r, c1, r, c2));
            else if (kind == Kind.Columns)
                for (int c = c1; c <= c2; c++) items.Add(new Range(Ws, r1, c, r2, c));
            else if (WholeRows || WholeColumns)
                foreach (IXLCell cell in UsedCells) items.Add(new Range(Ws, cell.Address.RowNumber - 1, cell.Address.ColumnNumber - 1, cell.Address.RowNumber - 1, cell.Address.ColumnNumber - 1));
            else
                for (int r = r1; r <= r2; r++)
                    for (int c = c1; c <= c2; c++) items.Add(new Range(Ws, r, c, r, c));
            return items.GetEnumerator();
        }

        // Values: numbers come back as double, text as string, logicals as bool, errors as
        // ValueError and empty cells as null; dates come back as their serial number.
        public object Value
        {
            // Only the first cell is read, even for a many-cell range. SpreadsheetGear instead
            // gives an object[,] holding every cell's value.
            get
            {
                XLCellValue v = XLCell.Value;
                switch (v.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return v.GetBoolean();
                    case XLDataType.Number: return v.GetNumber();
                    case XLDataType.Text: return v.GetText();
                    case XLDataType.DateTime: return v.GetDateTime().ToOADate();
                    case XLDataType.TimeSpan: return v.GetTimeSpan().TotalDays;
                    default: return (ValueError)(int)v.GetError();
                }
            }
            // A two-dimensional array is not spread over the cells here. It is not IConvertible,
            // so its ToString() text is written to every cell. SpreadsheetGear puts each array
            // element in its matching cell.
            set
            {
                XLCellValue v = ToCellValue(value);
                foreach (IXLCell cell in XLRange.Cells()) cell.Value = v;
            }
        }

        static XLCellValue ToCellValue(object value)
        {
            if (value == null || value is DBNull) return Blank.Value;
            if (value is string) return (string)value;
            if (value is bool) return (bool)value;
            if (value is DateTime) return (DateTime)value;
            if (value is TimeSpan) return (TimeSpan)value;
            if (value is ValueError) return (XLError)(int)(ValueError)value;
            if (value is IConvertible && !(value is char) && !(value is Enum))
            {
                try { return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
                catch (FormatException) { }
            }
            return value.ToString();
        }

        /// <summary>"=..." sets a formula; any other text is entered as a value.</summary>
        public string Formula
        {
            get
            {
                IXLCell cell = XLCell;
                if (cell.HasFormula) return "=" + cell.FormulaA1;
                return cell.Value.IsBlank ? "" : cell.Value.ToString();
            }
            set
            {
                foreach (IXLCell cell in XLRange.Cells())
                {
                    if (value != null && value.StartsWith("=")) cell.FormulaA1 = value.Substring(1);
                    else cell.Value = value == null ? Blank.Value : (XLCellValue)value;
                }
            }
        }

        public string Text { get { return XLCell.GetFormattedString(); } }

        public ValueType ValueType
        {
            get
            {
                switch (XLCell.Value.Type)
                {
                    case XLDataType.Blank: return ValueType.Empty;
                    case XLDataType.Boolean: return ValueType.Logical;
                    case XLDataType.Text: return ValueType.Text;
                    case XLDataType.Error: return ValueType.Error;
                    default: return ValueType.Number;
                }
            }
        }

        public string NumberFormat
        {
            get { return ReadStyle.NumberFormat.Format; }
            set { WriteStyle.NumberFormat.Format = value; }
        }

        public IFont Font { get { return new FontRef(this, null); } }
        public IInterior Interior { get { return this; } }
        public IBorders Borders { get { return this; } }
        public IStyle Style { get { return this; } }

        Color IInterior.Color
        {
            get { return ToColor(ReadStyle.Fill.BackgroundColor); }
            set
            {
                if (value.IsEmpty || value.A == 0) WriteStyle.Fill.PatternType = XLFillPatternValues.None;
                else WriteStyle.Fill.BackgroundColor = XLColor.FromArgb(value.ToArgb());
            }
        }

        IBorder IBorders.this[BordersIndex index] { get { return new BorderRef(this, index); } }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public HAlign HorizontalAlignment
        {
            get
            {
                switch (ReadStyle.Alignment.Horizontal)
                {
                    case XLAlignmentHorizontalValues.Left: return HAlign.Left;
                    case XLAlignmentHorizontalValues.Center: return HAlign.Center;
                    case XLAlignmentHorizontalValues.Right: return HAlign.Right;
                    default: return HAlign.General;
                }
            }
            set
            {
                XLAlignmentHorizontalValues h = value == HAlign.Left ? XLAlignmentHorizontalValues.Left
                    : value == HAlign.Center ? XLAlignmentHorizontalValues.Center
                    : value == HAlign.Right ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.General;
                WriteStyle.Alignment.Horizontal = h;
            }
        }

        /// <summary>True when every cell of the range has the same horizontal alignment.</summary>
        public bool HorizontalAlignmentDefined
        {
            get
            {
                XLAlignmentHorizontalValues first = ReadStyle.Alignment.Horizontal;
                return UsedCells.All(c => c.Style.Alignment.Horizontal == first);
            }
        }

        public VAlign VerticalAlignment
        {
            get
            {
                switch (ReadStyle.Alignment.Vertical)
                {
                    case XLAlignmentVerticalValues.Top: return VAlign.Top;
                    case XLAlignmentVerticalValues.Center: return VAlign.Center;
                    default: return VAlign.Bottom;
                }
            }
            set
            {
                WriteStyle.Alignment.Vertical = value == VAlign.Top ? XLAlignmentVerticalValues.Top
                    : value == VAlign.Center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
            }
        }

        public bool WrapText
        {
            get { return ReadStyle.Alignment.WrapText; }
            set { WriteStyle.Alignment.WrapText = value; }
        }

        /// <summary>Text angle in degrees, -90 to 90.</summary>
        public int Orientation
        {
            // This gives back ClosedXML's rotation as stored, so a value set below zero reads back
            // shifted: -45 is written as 135 and read as 135. SpreadsheetGear reads back -45.
            get { return ReadStyle.Alignment.TextRotation; }
            set { WriteStyle.Alignment.TextRotation = value < 0 ? 90 - value : value; }
        }

        /// <summary>Width in characters of the first column; setting it sets every column of the range.</summary>
        public double ColumnWidth
        {
            get { return S.Column(c1 + 1).Width; }
            set { S.Columns(c1 + 1, c2 + 1).Width = value; }
        }

        /// <summary>Height in points of the first row; setting it sets every row of the range.</summary>
        public double RowHeight
        {
            get { return S.Row(r1 + 1).Height; }
            set { S.Rows(r1 + 1, r2 + 1).Height = value; }
        }

        public double Height
        {
            get
            {
                double h = 0;
                for (int r = r1; r <= r2; r++) h += S.Row(r + 1).IsHidden ? 0 : S.Row(r + 1).Height;
                return h;
            }
        }

        /// <summary>Hides or shows the range's whole rows (for row ranges) or whole columns.</summary>
        public bool Hidden
        {
            get { return kind == Kind.Rows || WholeRows ? S.Row(r1 + 1).IsHidden : S.Column(c1 + 1).IsHidden; }
            set
            {
                if (kind == Kind.Rows || (WholeRows && !WholeColumns))
                {
                    if (value) S.Rows(r1 + 1, r2 + 1).Hide(); else S.Rows(r1 + 1, r2 + 1).Unhide();
                }
                else
                {
                    if (value) S.Columns(c1 + 1, c2 + 1).Hide(); else S.Columns(c1 + 1, c2 + 1).Unhide();
                }
            }
        }

        /// <summary>Locked cells can't be edited once the sheet's ProtectContents is on.</summary>
        public bool Locked
        {
            get { return ReadStyle.Protection.Locked; }
            set { WriteStyle.Protection.Locked = value; }
        }

        /// <summary>
        /// Whether the outline group holding this row is shown: the rows around it at its outline
        /// level or deeper. Hiding hides them all; showing shows the rows of this level and leaves
        /// deeper groups as they were.
        /// </summary>
        public bool ShowDetail
        {
            get { return !S.Row(r1 + 1).IsHidden; }
            set
            {
                int level = S.Row(r1 + 1).OutlineLevel;
                if (level == 0) return;
                int first = r1, last = r1;
                while (first > 0 && S.Row(first).OutlineLevel >= level) first--;
                while (last < MaxRow && S.Row(last + 2).OutlineLevel >= level) last++;
                for (int r = first; r <= last; r++)
                {
                    IXLRow row = S.Row(r + 1);
                    if (!value) row.Hide();
                    else if (row.OutlineLevel == level) row.Unhide();
                }
            }
        }

        public IValidation Validation { get { return this; } }
        public IFormatConditions FormatConditions { get { return this; } }

        void IValidation.Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2)
        {
            IXLDataValidation dv = XLRange.CreateDataValidation();
            dv.List(formula1.StartsWith("=") ? formula1.Substring(1) : formula1, true);
            dv.ErrorStyle = XLErrorStyle.Stop;
            dv.ShowErrorMessage = true;
        }

        /// <summary>An expression condition: formula1 (true/false per cell) switches the font given.</summary>
        IFormatCondition IFormatConditions.Add(FormatConditionType type, FormatConditionOperator conditionOperator, string formula1, string formula2)
        {
            IXLConditionalFormat cf = XLRange.AddConditionalFormat();
            IXLStyle style = cf.WhenIsTrue(formula1.StartsWith("=") ? formula1.Substring(1) : formula1);
            return new FormatCondition(new FontRef(this, style));
        }

        sealed class FormatCondition : IFormatCondition
        {
            readonly IFont font;
            internal FormatCondition(IFont font) { this.font = font; }
            public IFont Font { get { return font; } }
        }

        public void Merge() { XLRange.Merge(); }

        /// <summary>Adds one outline level to the range's whole rows (or whole columns).</summary>
        public void Group()
        {
            if (WholeColumns && !WholeRows) S.Columns(c1 + 1, c2 + 1).Group();
            else S.Rows(r1 + 1, r2 + 1).Group();
        }

        /// <summary>Fits the rows' heights (row ranges) or the columns' widths to the range's contents.</summary>
        public void AutoFit()
        {
            bool rows = kind == Kind.Rows || (kind == Kind.Cells && WholeRows && !WholeColumns);
            if (rows) { S.Rows(r1 + 1, Math.Min(r2, LastUsedRow) + 1).AdjustToContents(); return; }
            int last = Math.Min(c2, LastUsedColumn);
            if (last < c1) return;
            if (WholeColumns) S.Columns(c1 + 1, last + 1).AdjustToContents();
            else S.Columns(c1 + 1, last + 1).AdjustToContents(r1 + 1, Math.Min(r2, LastUsedRow) + 1);
        }

        int LastUsedRow { get { IXLRow r = S.LastRowUsed(XLCellsUsedOptions.All); return r == null ? r1 : Math.Max(r1, r.RowNumber() - 1); } }
        int LastUsedColumn { get { IXLColumn c = S.LastColumnUsed(XLCellsUsedOptions.All); return c == null ? c1 : Math.Max(c1, c.ColumnNumber() - 1); } }

        public void Clear()
        {
            if (WholeRows || WholeColumns) foreach (IXLCell c in UsedCells.ToList()) c.Clear();
            else XLRange.Clear();
        }

        /// <summary>Deletes whole rows or columns, or shifts the cells below up.</summary>
        public void Delete()
        {
            if (WholeRows && !WholeColumns) S.Rows(r1 + 1, r2 + 1).Delete();
            else if (WholeColumns && !WholeRows) S.Columns(c1 + 1, c2 + 1).Delete();
            else XLRange.Delete(XLShiftDeletedCells.ShiftCellsUp);
        }

        /// <summary>Inserts whole rows or columns here, or shifts the cells here down.</summary>
        public void Insert()
        {
            if (WholeRows && !WholeColumns) S.Row(r1 + 1).InsertRowsAbove(RowCount);
            else if (WholeColumns && !WholeRows) S.Column(c1 + 1).InsertColumnsBefore(ColumnCount);
            else XLRange.InsertRowsAbove(RowCount);
        }

        public void Select()
        {
            Ws.Owner.Activate(S);
            Ws.WindowInfo.SetSelection(this, this[0, 0], 0);
        }

        public IComment AddComment(string text)
        {
            XLCell.CreateComment().AddText(text);
            return this;
        }

        public void ClearComments()
        {
            foreach (IXLCell c in UsedCells) if (c.HasComment) c.Clear(XLClearOptions.Comments);
        }

        public void AddHyperlink(string address)
        {
            XLCell.SetHyperlink(new XLHyperlink(address));
        }

        /// <summary>Sorts the range's rows by the keys' columns; text compares case-insensitively unless asked.</summary>
        public void Sort(SortOrientation orientation, bool caseSensitive, SortKey[] keys)
        {
            IXLRange r = XLRange;
            r.SortRows.Clear();
            r.SortColumns.Clear();
            foreach (SortKey k in keys)
                r.SortColumns.Add(k.Key + 1, k.Order == SortOrder.Ascending ? XLSortOrder.Ascending : XLSortOrder.Descending, true, !caseSensitive);
            r.Sort();
        }

        internal static Color ToColor(XLColor c)
        {
            if (c == null || !c.HasValue) return Color.Empty;
            try { return c.Color; } catch (Exception) { return Color.Empty; }
        }

        /// <summary>The font of a range, or of a conditional format's style when one is given.</summary>
        sealed class FontRef : IFont
        {
            readonly Range range;
            readonly IXLStyle style;
            internal FontRef(Range range, IXLStyle style) { this.range = range; this.style = style; }
            IXLFont Read { get { return (style ?? range.ReadStyle).Font; } }
            IXLFont Write { get { return (style ?? range.WriteStyle).Font; } }

            public string Name { get { return Read.FontName; } set { Write.FontName = value; } }
            public double Size { get { return Read.FontSize; } set { Write.FontSize = value; } }
            public bool Bold { get { return Read.Bold; } set { Write.Bold = value; } }
            public bool Italic { get { return Read.Italic; } set { Write.Italic = value; } }
            public bool Strikethrough { get { return Read.Strikethrough; } set { Write.Strikethrough = value; } }

            public UnderlineStyle Underline
            {
                get { return Read.Underline == XLFontUnderlineValues.None ? UnderlineStyle.None : UnderlineStyle.Single; }
                set { Write.Underline = value == UnderlineStyle.None ? XLFontUnderlineValues.None : XLFontUnderlineValues.Single; }
            }

            public Color Color { get { return ToColor(Read.FontColor); } set { Write.FontColor = XLColor.FromArgb(value.ToArgb()); } }
        }

        sealed class BorderRef : IBorder
        {
            readonly Range range;
            readonly BordersIndex index;
            internal BorderRef(Range range, BordersIndex index) { this.range = range; this.index = index; }

            IXLBorder Border(IXLStyle s) { return s.Border; }

            XLBorderStyleValues Style(IXLStyle s)
            {
                switch (index)
                {
                    case BordersIndex.EdgeLeft: return s.Border.LeftBorder;
                    case BordersIndex.EdgeTop: return s.Border.TopBorder;
                    case BordersIndex.EdgeRight: return s.Border.RightBorder;
                    default: return s.Border.BottomBorder;
                }
            }

            /// <summary>An edge of a many-cell range is the outside edge of the block.</summary>
            IXLBorder WriteTarget
            {
                get
                {
                    if (range.WholeRows || range.WholeColumns) return range.WriteStyle.Border;
                    IXLRange r = range.XLRange;
                    switch (index)
                    {
                        case BordersIndex.EdgeLeft: return r.FirstColumn().Style.Border;
                        case BordersIndex.EdgeTop: return r.FirstRow().Style.Border;
                        case BordersIndex.EdgeRight: return r.LastColumn().Style.Border;
                        default: return r.LastRow().Style.Border;
                    }
                }
            }

            void Set(XLBorderStyleValues? style, XLColor color)
            {
                IXLBorder b = WriteTarget;
                switch (index)
                {
                    case BordersIndex.EdgeLeft: if (style.HasValue) b.LeftBorder = style.Value; if (color != null) b.LeftBorderColor = color; break;
                    case BordersIndex.EdgeTop: if (style.HasValue) b.TopBorder = style.Value; if (color != null) b.TopBorderColor = color; break;
                    case BordersIndex.EdgeRight: if (style.HasValue) b.RightBorder = style.Value; if (color != null) b.RightBorderColor = color; break;
                    default: if (style.HasValue) b.BottomBorder = style.Value; if (color != null) b.BottomBorderColor = color; break;
                }
            }

            public LineStyle LineStyle
            {
                get { return Style(range.ReadStyle) == XLBorderStyleValues.None ? LineStyle.None : LineStyle.Continuous; }
                set
                {
                    if (value == LineStyle.None) Set(XLBorderStyleValues.None, null);
                    else if (Style(range.ReadStyle) == XLBorderStyleValues.None) Set(XLBorderStyleValues.Thin, null);
                }
            }

            public BorderWeight Weight
            {
                get
                {
                    XLBorderStyleValues s = Style(range.ReadStyle);
                    return s == XLBorderStyleValues.Thick ? BorderWeight.Thick : s == XLBorderStyleValues.Medium ? BorderWeight.Medium : BorderWeight.Thin;
                }
                set
                {
                    Set(value == BorderWeight.Thick ? XLBorderStyleValues.Thick : value == BorderWeight.Medium ? XLBorderStyleValues.Medium : XLBorderStyleValues.Thin, null);
                }
            }

            public Color Color
            {
                get
                {
                    IXLBorder b = Border(range.ReadStyle);
                    XLColor c = index == BordersIndex.EdgeLeft ? b.LeftBorderColor : index == BordersIndex.EdgeTop ? b.TopBorderColor
                        : index == BordersIndex.EdgeRight ? b.RightBorderColor : b.BottomBorderColor;
                    return ToColor(c);
                }
                set { Set(null, XLColor.FromArgb(value.ToArgb())); }
            }
        }
    }
}
