// Stand-in for the SpreadsheetGear workbook model (workbook sets, workbooks, sheets, window settings),
// written from the program's calls only. The workbook itself is a ClosedXML XLWorkbook; indexes are
// 0-based here as the callers use them, and 1-based in ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public enum SheetVisibility { Visible, Hidden, VeryHidden }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
        void Add(object customFunction);
        void Calculate();
        void CalculateFull();
        void CalculateFullRebuild();
    }

    public interface IWorkbooks : IEnumerable
    {
        IWorkbook Add();
        void Close();
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        ISheets Sheets { get; }
        IWorksheet ActiveWorksheet { get; }
        ISheet ActiveSheet { get; }
        IRange GetNamedRange(string name);
        IRange AddNamedRange(string name, IRange range);
        void SaveAs(string fileName);
        void Close();
    }

    public interface ISheets : IEnumerable
    {
        ISheet this[int index] { get; }
        ISheet this[string name] { get; }
    }

    public interface IWorksheets : IEnumerable
    {
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        IWorksheet Add();
    }

    public interface ISheet
    {
        string Name { get; set; }
        SheetVisibility Visible { get; set; }
        bool ProtectContents { get; set; }
        void Delete();
        void Select();
        ISheet MoveAfter(ISheet sheet);
        ISheet MoveBefore(ISheet sheet);
        ISheet CopyAfter(ISheet sheet);
        ISheet CopyBefore(ISheet sheet);
    }

    public interface IWorksheet : ISheet
    {
        IRange Cells { get; }
        IRange Range { get; }
        IRange UsedRange { get; }
        IWorksheetWindowInfo WindowInfo { get; }
        IPageSetup PageSetup { get; }
    }

    /// <summary>Print settings of a sheet: orientation, side margins (inches), header texts, page breaks.</summary>
    public interface IPageSetup
    {
        bool Landscape { get; set; }
        double LeftMargin { get; set; }
        double RightMargin { get; set; }
        string LeftHeader { get; set; }
        string RightHeader { get; set; }
        void AddHorizontalPageBreak(int row);
    }

    public interface IWorksheetWindowInfo
    {
        int ScrollRow { get; set; }
        int ScrollColumn { get; set; }
        int SplitRows { get; set; }
        int SplitColumns { get; set; }
        bool FreezePanes { get; set; }
        int Zoom { get; set; }
        void SetSelection(IRange selection, IRange activeCell, int activeCellIndex);
    }

    /// <summary>Creates workbook sets and workbooks, empty or read from an .xlsx file.</summary>
    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet() { return new WorkbookSet(CultureInfo.CurrentCulture); }
        public static IWorkbookSet GetWorkbookSet(CultureInfo culture) { return new WorkbookSet(culture); }
        public static IWorkbook GetWorkbook() { return new WorkbookSet(CultureInfo.CurrentCulture).Add(); }
        /// <summary>
        /// ClosedXML opens only Open XML workbooks such as .xlsx and .xlsm. SpreadsheetGear also
        /// reads .xls and text files, which throw here.
        /// </summary>
        public static IWorkbook GetWorkbook(string fileName)
        {
            WorkbookSet set = new WorkbookSet(CultureInfo.CurrentCulture);
            Workbook book = new Workbook(set, new XLWorkbook(fileName));
            set.List.Add(book);
            return book;
        }
    }

    internal sealed class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        internal readonly List<Workbook> List = new List<Workbook>();
        internal readonly List<object> CustomFunctions = new List<object>();
        internal readonly CultureInfo Culture;

        internal WorkbookSet(CultureInfo culture) { Culture = culture; }

        public IWorkbooks Workbooks { get { return this; } }

        /// <summary>Kept with the set; the ClosedXML engine calls no outside functions.</summary>
        public void Add(object customFunction) { CustomFunctions.Add(customFunction); }

        /// <summary>
        /// All three calculate methods recalculate every formula of every workbook in the set. In
        /// SpreadsheetGear, Calculate recalculates only formulas that need it, and only
        /// CalculateFullRebuild also rebuilds the dependency trees.
        /// </summary>
        public void Calculate() { foreach (Workbook b in List) b.Book.RecalculateAllFormulas(); }
        public void CalculateFull() { Calculate(); }
        public void CalculateFullRebuild() { Calculate(); }

        /// <summary>Adds a new workbook with one empty sheet.</summary>
        public IWorkbook Add()
        {
            XLWorkbook xl = new XLWorkbook();
            xl.AddWorksheet("Sheet1");
            Workbook book = new Workbook(this, xl);
            List.Add(book);
            return book;
        }

        public void Close()
        {
            foreach (Workbook b in List.ToArray()) b.Close();
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets, ISheets
    {
        internal readonly WorkbookSet Set;
        internal readonly XLWorkbook Book;
        readonly Dictionary<IXLWorksheet, Worksheet> sheets = new Dictionary<IXLWorksheet, Worksheet>();
        IXLWorksheet active;

        internal Workbook(WorkbookSet set, XLWorkbook book)
        {
            Set = set;
            Book = book;
            active = book.Worksheets.FirstOrDefault(s => s.TabActive) ?? book.Worksheets.FirstOrDefault();
        }

        internal Worksheet Wrap(IXLWorksheet ws)
        {
            if (ws == null) return null;
            Worksheet w;
            if (!sheets.TryGetValue(ws, out w)) sheets[ws] = w = new Worksheet(this, ws);
            return w;
        }

        internal void Activate(IXLWorksheet ws)
        {
            foreach (IXLWorksheet s in Book.Worksheets) { s.TabActive = false; s.TabSelected = false; }
            ws.TabActive = true;
            ws.TabSelected = true;
            active = ws;
        }

        internal void Forget(IXLWorksheet ws)
        {
            sheets.Remove(ws);
            if (active == ws) active = Book.Worksheets.FirstOrDefault();
        }

        public IWorksheets Worksheets { get { return this; } }
        public ISheets Sheets { get { return this; } }
        public IWorksheet ActiveWorksheet { get { return Wrap(active); } }
        public ISheet ActiveSheet { get { return ActiveWorksheet; } }

        public IWorksheet this[int index] { get { return Wrap(Book.Worksheet(index + 1)); } }
        public IWorksheet this[string name]
        {
            get
            {
                IXLWorksheet ws;
                return Book.TryGetWorksheet(name, out ws) ? Wrap(ws) : null;
            }
        }
        ISheet ISheets.this[int index] { get { return this[index]; } }
        ISheet ISheets.this[string name] { get { return this[name]; } }

        /// <summary>Adds a sheet after the active one and makes it active.</summary>
        public IWorksheet Add()
        {
            int n = Book.Worksheets.Count + 1;
            while (Book.Worksheets.Contains("Sheet" + n)) n++;
            int position = active == null ? Book.Worksheets.Count + 1 : active.Position + 1;
            IXLWorksheet ws = Book.Worksheets.Add("Sheet" + n, position);
            Activate(ws);
            return Wrap(ws);
        }

        public IEnumerator GetEnumerator()
        {
            return Book.Worksheets.Select(s => (IWorksheet)Wrap(s)).ToList().GetEnumerator();
        }

        public IRange GetNamedRange(string name)
        {
            IXLDefinedName dn;
            if (!Book.DefinedNames.TryGetValue(name, out dn)) return null;
            IXLRange r = dn.Ranges.FirstOrDefault();
            return r == null ? null : Wrap(r.Worksheet).Cells[r.RangeAddress.FirstAddress.RowNumber - 1, r.RangeAddress.FirstAddress.ColumnNumber - 1,
                r.RangeAddress.LastAddress.RowNumber - 1, r.RangeAddress.LastAddress.ColumnNumber - 1];
        }

        public IRange AddNamedRange(string name, IRange range)
        {
            Range r = (Range)range;
            Book.DefinedNames.Add(name, r.XLRange);
            return range;
        }

        public void SaveAs(string fileName) { Book.SaveAs(fileName); }

        public void Close()
        {
            Set.List.Remove(this);
            Book.Dispose();
        }
    }

    internal sealed class Worksheet : IWorksheet
    {
        internal readonly Workbook Owner;
        internal readonly IXLWorksheet Sheet;
        readonly WindowInfo window;

        internal Worksheet(Workbook owner, IXLWorksheet sheet)
        {
            Owner = owner;
            Sheet = sheet;
            window = new WindowInfo(this);
        }

        public string Name { get { return Sheet.Name; } set { Sheet.Name = value; } }

        public SheetVisibility Visible
        {
            get { return (SheetVisibility)(int)Sheet.Visibility; }
            set { Sheet.Visibility = (XLWorksheetVisibility)(int)value; }
        }

        public bool ProtectContents
        {
            get { return Sheet.IsProtected; }
            set
            {
                if (value == Sheet.IsProtected) return;
                if (value) Sheet.Protect(); else Sheet.Unprotect();
            }
        }

        public void Delete()
        {
            Owner.Forget(Sheet);
            Sheet.Delete();
        }

        public void Select() { Owner.Activate(Sheet); }

        public ISheet MoveAfter(ISheet sheet)
        {
            Worksheet other = (Worksheet)sheet;
            Sheet.Position = other.Sheet.Position + (Sheet.Position < other.Sheet.Position ? 0 : 1);
            return this;
        }

        public ISheet MoveBefore(ISheet sheet)
        {
            Worksheet other = (Worksheet)sheet;
            Sheet.Position = other.Sheet.Position - (Sheet.Position < other.Sheet.Position ? 1 : 0);
            return this;
        }

        /// <summary>Puts a copy of this sheet (of any workbook) after or before the sheet given, in that sheet's workbook.</summary>
        public ISheet CopyAfter(ISheet sheet) { return CopyTo((Worksheet)sheet, 1); }
        public ISheet CopyBefore(ISheet sheet) { return CopyTo((Worksheet)sheet, 0); }

        ISheet CopyTo(Worksheet other, int offset)
        {
            XLWorkbook book = other.Owner.Book;
            string name = Name;
            for (int n = 2; book.Worksheets.Contains(name); n++) name = Name + " (" + n + ")";
            return other.Owner.Wrap(Sheet.CopyTo(book, name, other.Sheet.Position + offset));
        }

        public IRange Cells { get { return new Range(this, 0, 0, SpreadsheetGear.Range.MaxRow, SpreadsheetGear.Range.MaxColumn); } }
        public IRange Range { get { return Cells; } }

        /// <summary>From the first to the last cell with a value or a format; a blank sheet gives A1.</summary>
        public IRange UsedRange
        {
            get
            {
                IXLRange used = Sheet.RangeUsed(XLCellsUsedOptions.All);
                if (used == null) return new Range(this, 0, 0, 0, 0);
                return new Range(this, used.RangeAddress.FirstAddress.RowNumber - 1, used.RangeAddress.FirstAddress.ColumnNumber - 1,
                    used.RangeAddress.LastAddress.RowNumber - 1, used.RangeAddress.LastAddress.ColumnNumber - 1);
            }
        }

        public IWorksheetWindowInfo WindowInfo { get { return window; } }
        public IPageSetup PageSetup { get { return new PageSetupRef(Sheet.PageSetup); } }

        sealed class PageSetupRef : IPageSetup
        {
            readonly IXLPageSetup ps;
            internal PageSetupRef(IXLPageSetup ps) { this.ps = ps; }
            public bool Landscape
            {
                get { return ps.PageOrientation == XLPageOrientation.Landscape; }
                set { ps.PageOrientation = value ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; }
            }
            public double LeftMargin { get { return ps.Margins.Left; } set { ps.Margins.Left = value; } }
            public double RightMargin { get { return ps.Margins.Right; } set { ps.Margins.Right = value; } }
            public string LeftHeader
            {
                get { return ps.Header.Left.GetText(XLHFOccurrence.AllPages); }
                set { ps.Header.Left.Clear(); ps.Header.Left.AddText(value ?? ""); }
            }
            public string RightHeader
            {
                get { return ps.Header.Right.GetText(XLHFOccurrence.AllPages); }
                set { ps.Header.Right.Clear(); ps.Header.Right.AddText(value ?? ""); }
            }
            /// <summary>A page break above the 0-based row.</summary>
            public void AddHorizontalPageBreak(int row) { if (row > 0) ps.AddHorizontalPageBreak(row); }
        }

        internal Range Selection = null;
        internal Range ActiveCell = null;
    }

    /// <summary>
    /// The sheet's view settings. SplitRows/SplitColumns with FreezePanes freeze that many rows and
    /// columns; ScrollRow/ScrollColumn give the first cell shown.
    /// </summary>
    internal sealed class WindowInfo : IWorksheetWindowInfo
    {
        readonly Worksheet ws;
        int splitRows, splitColumns;
        bool freeze;

        internal WindowInfo(Worksheet ws) { this.ws = ws; }

        public int ScrollRow
        {
            get { return Math.Max(ws.Sheet.SheetView.TopLeftCellAddress.RowNumber - 1, 0); }
            set { ws.Sheet.SheetView.TopLeftCellAddress = ws.Sheet.Cell(value + 1, ScrollColumn + 1).Address; }
        }

        public int ScrollColumn
        {
            get { return Math.Max(ws.Sheet.SheetView.TopLeftCellAddress.ColumnNumber - 1, 0); }
            set { ws.Sheet.SheetView.TopLeftCellAddress = ws.Sheet.Cell(ScrollRow + 1, value + 1).Address; }
        }

        public int SplitRows { get { return splitRows; } set { splitRows = value; Apply(); } }
        public int SplitColumns { get { return splitColumns; } set { splitColumns = value; Apply(); } }
        public bool FreezePanes { get { return freeze; } set { freeze = value; Apply(); } }

        public int Zoom { get { return ws.Sheet.SheetView.ZoomScale; } set { ws.Sheet.SheetView.ZoomScale = value; } }

        void Apply()
        {
            if (freeze) ws.Sheet.SheetView.Freeze(splitRows, splitColumns);
            else ws.Sheet.SheetView.Freeze(0, 0);
        }

        public void SetSelection(IRange selection, IRange activeCell, int activeCellIndex)
        {
            ws.Selection = (Range)selection;
            ws.ActiveCell = (Range)activeCell;
            ws.Sheet.SelectedRanges.RemoveAll();
            ws.Sheet.SelectedRanges.Add(((Range)selection).XLRange);
            ((Range)activeCell).XLCell.SetActive();
        }
    }
}
