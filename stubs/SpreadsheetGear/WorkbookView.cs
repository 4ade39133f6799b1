// Stand-in for SpreadsheetGear's Windows Forms grid (WorkbookView), its formula bar, its command
// manager and the shape selection, written from the program's calls only. The grid is a plain
// DataGridView over the active worksheet with a strip of sheet tabs: it shows the cells' text and
// fill, edits cell values and formulas (locked cells of a protected sheet can't be edited), and
// copies and pastes text through the clipboard. There are no shapes or charts.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SpreadsheetGear
{
    public enum PasteType { All, AllExceptBorders, Formulas, Values }
    public enum PasteOperation { None }
}

namespace SpreadsheetGear.Shapes
{
    /// <summary>Selected shapes; the stand-in grid has none.</summary>
    public interface IShapeRange { }
}

namespace SpreadsheetGear.Commands
{
    /// <summary>An edit that the command manager runs.</summary>
    public abstract class Command
    {
        /// <summary>Does the edit; false when it could not be done.</summary>
        protected internal abstract bool Execute();
    }

    /// <summary>Runs commands under the view's lock, then redraws the view.</summary>
    public class CommandManager
    {
        readonly SpreadsheetGear.Windows.Forms.WorkbookView view;

        protected internal CommandManager(SpreadsheetGear.Windows.Forms.WorkbookView view) { this.view = view; }

        public bool Execute(Command command)
        {
            bool done;
            view.GetLock();
            try { done = command.Execute(); }
            finally { view.ReleaseLock(); }
            view.RefreshGrid();
            return done;
        }
    }
}

namespace SpreadsheetGear.Windows.Forms
{
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(IRange range) { Range = range; }
        public IRange Range { get; private set; }
    }

    public class RangeSelectionChangedEventArgs : EventArgs
    {
        public RangeSelectionChangedEventArgs(IRange rangeSelection) { RangeSelection = rangeSelection; }
        public IRange RangeSelection { get; private set; }
    }

    public class ActiveTabChangedEventArgs : EventArgs
    {
        public ActiveTabChangedEventArgs(ISheet sheet) { Sheet = sheet; }
        public ISheet Sheet { get; private set; }
    }

    public class ShowErrorEventArgs : EventArgs
    {
        public ShowErrorEventArgs(string message) { Message = message; }
        public string Message { get; private set; }
    }

    public class ShapeSelectionChangedEventArgs : EventArgs { }
    public class CalculateEventArgs : EventArgs { }

    public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
    public delegate void RangeSelectionChangedEventHandler(object sender, RangeSelectionChangedEventArgs e);
    public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);
    public delegate void ShowErrorEventHandler(object sender, ShowErrorEventArgs e);
    public delegate void ShapeSelectionChangedEventHandler(object sender, ShapeSelectionChangedEventArgs e);
    public delegate void CalculateEventHandler(object sender, CalculateEventArgs e);

    /// <summary>The grid: the active sheet's cells above a strip of sheet tabs.</summary>
    public class WorkbookView : UserControl
    {
        readonly DataGridView grid = new DataGridView();
        readonly TabControl tabs = new TabControl();
        readonly SpreadsheetGear.Commands.CommandManager commandManager;
        IWorkbookSet workbookSet;
        bool updating;

        public WorkbookView()
        {
            commandManager = new SpreadsheetGear.Commands.CommandManager(this);
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowHeadersWidth = 50;
            grid.CellValueNeeded += OnCellValueNeeded;
            grid.CellValuePushed += OnCellValuePushed;
            grid.CellBeginEdit += OnCellBeginEdit;
            grid.CellFormatting += OnCellFormatting;
            grid.SelectionChanged += OnGridSelectionChanged;
            grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), grid.Font, e.RowBounds.Location + new Size(4, 4), grid.RowHeadersDefaultCellStyle.ForeColor);
            tabs.Dock = DockStyle.Bottom;
            tabs.Height = 24;
            tabs.Alignment = TabAlignment.Bottom;
            tabs.SelectedIndexChanged += OnTabChanged;
            Controls.Add(grid);
            Controls.Add(tabs);
        }

        public event ShowErrorEventHandler ShowError;
        /// <summary>The grid holds no shapes, so the shape selection never changes.</summary>
        public event ShapeSelectionChangedEventHandler ShapeSelectionChanged { add { } remove { } }
        public event RangeSelectionChangedEventHandler RangeSelectionChanged;
        public event RangeChangedEventHandler RangeChanged;
        public event CalculateEventHandler Calculate;
        public event ActiveTabChangedEventHandler ActiveTabChanged;

        /// <summary>
        /// These switches are only stored: no explorer or designer ever opens, and calculation
        /// never runs in the background. In SpreadsheetGear they turn those features of the view on
        /// and off.
        /// </summary>
        public bool AllowChartExplorer { get; set; }
        public bool AllowRangeExplorer { get; set; }
        public bool AllowShapeExplorer { get; set; }
        public bool AllowWorkbookDesigner { get; set; }
        public bool AllowWorkbookExplorer { get; set; }
        public bool BackgroundCalculation { get; set; }

        public SpreadsheetGear.Commands.CommandManager ActiveCommandManager { get { return commandManager; } }
        public SpreadsheetGear.Shapes.IShapeRange ShapeSelection { get { return null; } }

        /// <summary>The view's workbook set; setting it shows its first workbook.</summary>
        public IWorkbookSet ActiveWorkbookSet
        {
            get { return workbookSet; }
            set
            {
                workbookSet = value;
                RefreshGrid();
            }
        }

        /// <summary>The workbook shown: the workbook set's first.</summary>
        public IWorkbook ActiveWorkbook
        {
            get { return workbookSet == null ? null : workbookSet.Workbooks.Cast<IWorkbook>().FirstOrDefault(); }
        }

        public IWorksheet ActiveWorksheet { get { return ActiveWorkbook == null ? null : ActiveWorkbook.ActiveWorksheet; } }
        public IWorksheetWindowInfo ActiveWorksheetWindowInfo { get { return ActiveWorksheet == null ? null : ActiveWorksheet.WindowInfo; } }

        /// <summary>The cell with the focus (A1 on a sheet with no selection yet).</summary>
        public IRange ActiveCell
        {
            get
            {
                Worksheet ws = (Worksheet)ActiveWorksheet;
                if (ws == null) return null;
                return ws.ActiveCell ?? ws.Cells[0, 0];
            }
        }

        /// <summary>The selected block of cells (the active cell when nothing more is selected).</summary>
        public IRange RangeSelection
        {
            get
            {
                Worksheet ws = (Worksheet)ActiveWorksheet;
                if (ws == null) return null;
                return ws.Selection ?? ActiveCell;
            }
        }

        /// <summary>Serializes access to the workbook set between threads (the view is the lock, so a
        /// workbook set given while it is held is released with it). When the outermost lock is
        /// released on the view's own thread, the grid is reloaded to show what was changed under it.</summary>
        public void GetLock() { Monitor.Enter(this); lockDepth++; }
        public void ReleaseLock()
        {
            bool outermost = --lockDepth == 0;
            Monitor.Exit(this);
            if (outermost && IsHandleCreated && !InvokeRequired) RefreshGrid();
        }
        int lockDepth;

        /// <summary>Commits the cell being edited; false when the edit could not be committed.</summary>
        public bool EndEdit()
        {
            if (!grid.IsCurrentCellInEditMode) return true;
            return grid.EndEdit();
        }

        public void Copy()
        {
            IRange sel = RangeSelection;
            if (sel == null) return;
            StringBuilder text = new StringBuilder();
            for (int r = 0; r < sel.RowCount; r++)
            {
                for (int c = 0; c < sel.ColumnCount; c++)
                {
                    if (c > 0) text.Append('\t');
                    text.Append(sel[r, c].Text);
                }
                text.Append("\r\n");
            }
            Clipboard.SetText(text.ToString());
        }

        public void Cut()
        {
            if (!CanEdit(RangeSelection)) return;
            Copy();
            IRange sel = RangeSelection;
            GetLock();
            try { sel.Clear(); }
            finally { ReleaseLock(); }
            OnRangeChanged(sel);
        }

        public void Paste() { PasteSpecial(PasteType.All, PasteOperation.None, false, false); }

        /// <summary>Pastes clipboard text (tab-separated rows) at the active cell, or its transposition.</summary>
        public void PasteSpecial(PasteType pasteType, PasteOperation operation, bool skipBlanks, bool transpose)
        {
            if (!Clipboard.ContainsText() || ActiveCell == null) return;
            string[] lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            IRange start = ActiveCell;
            int rows = 0, cols = 0;
            GetLock();
            try
            {
                for (int r = 0; r < lines.Length; r++)
                {
                    string[] values = lines[r].Split('\t');
                    for (int c = 0; c < values.Length; c++)
                    {
                        if (skipBlanks && values[c] == "") continue;
                        IRange cell = transpose ? start[c, r] : start[r, c];
                        if (!CanEdit(cell)) continue;
                        if (pasteType == PasteType.Values) cell.Value = ParseValue(values[c]);
                        else cell.Formula = values[c];
                    }
                    cols = Math.Max(cols, values.Length);
                    rows++;
                }
            }
            finally { ReleaseLock(); }
            OnRangeChanged(transpose ? start[0, 0, cols - 1, rows - 1] : start[0, 0, rows - 1, cols - 1]);
        }

        static object ParseValue(string text)
        {
            double d;
            if (double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out d)) return d;
            return text;
        }

        /// <summary>Prints the active sheet's used cells as a plain table, with or without the print dialog.</summary>
        public void Print(bool showDialog)
        {
            using (PrintDocument doc = CreatePrintDocument())
            using (PrintDialog dialog = new PrintDialog { Document = doc })
            {
                if (!showDialog || dialog.ShowDialog(this) == DialogResult.OK) doc.Print();
            }
        }

        public void PrintPreview()
        {
            using (PrintDocument doc = CreatePrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = doc })
                dialog.ShowDialog(this);
        }

        /// <summary>
        /// The sheet's page setup (orientation, margins, headers and page breaks) is not applied to
        /// this printout, unlike SpreadsheetGear, which prints by it.
        /// </summary>
        PrintDocument CreatePrintDocument()
        {
            PrintDocument doc = new PrintDocument();
            IWorksheet ws = ActiveWorksheet;
            int next = 0;
            doc.BeginPrint += (s, e) => next = 0;
            doc.PrintPage += (s, e) =>
            {
                IRange used = ws.UsedRange;
                float y = e.MarginBounds.Top, h = Font.GetHeight(e.Graphics) + 4;
                float w = e.MarginBounds.Width / (float)Math.Max(1, used.ColumnCount);
                while (next < used.RowCount && y + h <= e.MarginBounds.Bottom)
                {
                    for (int c = 0; c < used.ColumnCount; c++)
                    {
                        RectangleF box = new RectangleF(e.MarginBounds.Left + c * w, y, w, h);
                        e.Graphics.DrawRectangle(Pens.LightGray, box.X, box.Y, box.Width, box.Height);
                        e.Graphics.DrawString(used[next, c].Text, Font, Brushes.Black, box);
                    }
                    y += h;
                    next++;
                }
                e.HasMorePages = next < used.RowCount;
            };
            return doc;
        }

        /// <summary>Reloads the tabs and the grid from the workbook (after outside changes).</summary>
        internal void RefreshGrid()
        {
            updating = true;
            try
            {
                tabs.TabPages.Clear();
                IWorkbook book = ActiveWorkbook;
                if (book == null) { grid.RowCount = 0; grid.ColumnCount = 0; return; }
                foreach (IWorksheet ws in book.Worksheets)
                    if (ws.Visible == SheetVisibility.Visible) tabs.TabPages.Add(new TabPage(ws.Name) { Tag = ws });
                IWorksheet active = book.ActiveWorksheet;
                foreach (TabPage page in tabs.TabPages)
                    if (((IWorksheet)page.Tag).Name == active.Name) tabs.SelectedTab = page;
                IRange used = active.UsedRange;
                int columns = Math.Max(26, used.Column + used.ColumnCount + 5);
                if (grid.ColumnCount != columns)
                {
                    grid.Columns.Clear();
                    for (int c = 0; c < columns; c++)
                        grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = ClosedXML.Excel.XLHelper.GetColumnLetterFromNumber(c + 1), SortMode = DataGridViewColumnSortMode.NotSortable });
                }
                for (int c = 0; c < columns; c++)
                    grid.Columns[c].Width = Math.Max(20, (int)(active.Cells[0, c].ColumnWidth * 7 + 5));
                grid.RowCount = Math.Max(100, used.Row + used.RowCount + 20);
                grid.Invalidate();
            }
            finally { updating = false; }
        }

        bool CanEdit(IRange range)
        {
            IWorksheet ws = ActiveWorksheet;
            return range != null && !(ws.ProtectContents && range.Locked);
        }

        void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            IWorksheet ws = ActiveWorksheet;
            if (ws != null) e.Value = ws.Cells[e.RowIndex, e.ColumnIndex].Text;
        }

        void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            IRange cell = ActiveWorksheet.Cells[e.RowIndex, e.ColumnIndex];
            if (!CanEdit(cell)) { e.Cancel = true; return; }
            grid.CurrentCell.Value = cell.Formula;
        }

        void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            IRange cell = ActiveWorksheet.Cells[e.RowIndex, e.ColumnIndex];
            string text = e.Value == null ? "" : e.Value.ToString();
            GetLock();
            try
            {
                if (text.StartsWith("=")) cell.Formula = text;
                else cell.Value = ParseValue(text);
            }
            catch (Exception ex)
            {
                ShowErrorEventHandler handler = ShowError;
                if (handler != null) handler(this, new ShowErrorEventArgs(ex.Message));
                else MessageBox.Show(this, ex.Message);
                return;
            }
            finally { ReleaseLock(); }
            OnRangeChanged(cell);
        }

        internal void OnRangeChanged(IRange range)
        {
            RangeChangedEventHandler changed = RangeChanged;
            if (changed != null) changed(this, new RangeChangedEventArgs(range));
            CalculateEventHandler calculate = Calculate;
            if (calculate != null) calculate(this, new CalculateEventArgs());
            grid.Invalidate();
        }

        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            IWorksheet ws = ActiveWorksheet;
            if (ws == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            IRange cell = ws.Cells[e.RowIndex, e.ColumnIndex];
            Color back = cell.Interior.Color;
            if (!back.IsEmpty && back.A != 0) e.CellStyle.BackColor = back;
            Color fore = cell.Font.Color;
            if (!fore.IsEmpty) e.CellStyle.ForeColor = fore;
            if (cell.Font.Bold) e.CellStyle.Font = new Font(grid.Font, FontStyle.Bold);
            HAlign h = cell.HorizontalAlignment;
            if (h == HAlign.Center) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            else if (h == HAlign.Right || (h == HAlign.General && cell.ValueType == SpreadsheetGear.ValueType.Number)) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        void OnGridSelectionChanged(object sender, EventArgs e)
        {
            Worksheet ws = (Worksheet)ActiveWorksheet;
            if (updating || ws == null || grid.CurrentCell == null) return;
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = -1, c2 = -1;
            foreach (DataGridViewCell c in grid.SelectedCells)
            {
                r1 = Math.Min(r1, c.RowIndex); r2 = Math.Max(r2, c.RowIndex);
                c1 = Math.Min(c1, c.ColumnIndex); c2 = Math.Max(c2, c.ColumnIndex);
            }
            IRange active = ws.Cells[grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex];
            IRange selection = r2 < 0 ? active : ws.Cells[r1, c1, r2, c2];
            ws.WindowInfo.SetSelection(selection, active, 0);
            RangeSelectionChangedEventHandler handler = RangeSelectionChanged;
            if (handler != null) handler(this, new RangeSelectionChangedEventArgs(selection));
        }

        void OnTabChanged(object sender, EventArgs e)
        {
            if (updating || tabs.SelectedTab == null) return;
            IWorksheet ws = (IWorksheet)tabs.SelectedTab.Tag;
            ws.Select();
            RefreshGrid();
            ActiveTabChangedEventHandler handler = ActiveTabChanged;
            if (handler != null) handler(this, new ActiveTabChangedEventArgs(ws));
        }
    }

    /// <summary>Shows the active cell's address and formula of the WorkbookView beside it, and enters an edited formula.</summary>
    public class FormulaBar : UserControl
    {
        readonly Label address = new Label();
        readonly TextBox formula = new TextBox();
        WorkbookView view;

        public FormulaBar()
        {
            Height = 24;
            address.Dock = DockStyle.Left;
            address.Width = 70;
            address.TextAlign = ContentAlignment.MiddleLeft;
            formula.Dock = DockStyle.Fill;
            formula.KeyDown += OnKeyDown;
            Controls.Add(formula);
            Controls.Add(address);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (view != null) { view.RangeSelectionChanged -= OnViewChanged; view.RangeChanged -= OnViewRangeChanged; }
            view = Parent == null ? null : Parent.Controls.OfType<WorkbookView>().FirstOrDefault();
            if (view != null) { view.RangeSelectionChanged += OnViewChanged; view.RangeChanged += OnViewRangeChanged; }
        }

        void OnViewChanged(object sender, RangeSelectionChangedEventArgs e) { ShowActiveCell(); }
        void OnViewRangeChanged(object sender, RangeChangedEventArgs e) { ShowActiveCell(); }

        void ShowActiveCell()
        {
            IRange cell = view == null ? null : view.ActiveCell;
            address.Text = cell == null ? "" : cell.Address.Replace("$", "");
            formula.Text = cell == null ? "" : cell.Formula;
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || view == null || view.ActiveCell == null) return;
            IRange cell = view.ActiveCell;
            IWorksheet ws = view.ActiveWorksheet;
            if (ws.ProtectContents && cell.Locked) return;
            view.GetLock();
            try { cell.Formula = formula.Text; }
            finally { view.ReleaseLock(); }
            view.OnRangeChanged(cell);
            e.Handled = true;
        }
    }
}
