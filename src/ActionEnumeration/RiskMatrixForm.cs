#region using...
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

#endregion

namespace ActionEnumeration
{
    public sealed class RiskMatrixForm : Form
    {
        private BowTieCaseFile currentCaseFile;

        private int cellWidth;
        private int cellHeight;
        private int categoryWidth;
        private int categoryHeight;

        private Label matrixNameLabel;
        private Panel matrixPanel;
        private ToolStripMenuItem deleteCategoryMenuItem;
        private ToolStripMenuItem editCategoryMenuItem;
        private Label nameLabel;
        private ToolStripMenuItem deleteYLabelMenuItem;
        private ToolStripMenuItem editXLabelMenuItem;
        private ToolStripMenuItem insertXLabelAfterMenuItem;
        private Button okButton;
        private ToolStripMenuItem addCategoryMenuItem;
        private Panel yLabelPanel;
        private ContextMenuStrip categoryMenu;
        private TextBox nameTextBox;
        private ToolStripMenuItem insertYLabelBeforeMenuItem;
        private ContextMenuStrip xLabelMenu;
        private ContextMenuStrip yLabelMenu;
        private ToolStripMenuItem deleteXLabelMenuItem;
        private ToolStripMenuItem categoryTextColorMenuItem;
        private ToolStripMenuItem categoryColorMenuItem;
        private Panel categoryPanel;
        private ToolStripMenuItem insertXLabelBeforeMenuItem;
        private ToolStripMenuItem insertYLabelAfterMenuItem;
        private Panel xLabelPanel;
        private Button cancelButton;
        private Panel cellPanel;
        private ContextMenuStrip cellMenu;
        private ToolStripMenuItem editYLabelMenuItem;
        private ToolStripMenuItem spareMenuItem;
        private GroupBox editGroupBox;
        private Label infoLabel;
        private Label exampleCodesLabel;
        private Label noteLabel;
        private CheckBox swapXYCheckBox;
        private ComboBox matrixComboBox;
        private Button copyFromButton;
        private Label copyFromLabel;
        private ToolStripMenuItem editCellCodeMenuItem;
        private Label matrixHintLabel;
        private Label categoryHintLabel;
        private Label categoriesLabel;
        private Panel buttonPanel;

        /// <summary>
        /// This is the GDI raster operation that copies source pixels unchanged.
        /// </summary>
        private const int SRCCOPY = 0xCC0020;

        private readonly bool showCellCodes = true;
        private int selectedX = -1;
        private int selectedY = -1;
        private InlineEditHost selectedCell = null;
        private InlineEditHost selectedCategory = null;
        private InlineEditHost activeCategory = null;
        private bool isEditable = false;
        private InlineEditHost activeCell = null;
        private IContainer components = null;

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            SetDpiVariables();
        }
#endif
        private void SetDpiVariables()
        {
            // Sizes are given at 96 dpi and scaled to the current DPI. For example, 85 at 144 dpi
            // is 85 × 144 / 96 = 127.5 before rounding.
            this.cellWidth = DpiTools.From96Dpi(this, 85);
            this.cellHeight = DpiTools.From96Dpi(this, 55);
            this.categoryWidth = DpiTools.From96Dpi(this, 85);
            this.categoryHeight = DpiTools.From96Dpi(this, 64);
            categoryHintLabel.Font = new Font(this.Font, FontStyle.Italic);
            matrixHintLabel.Font = new Font(this.Font, FontStyle.Italic);
            noteLabel.Font = new Font(this.Font, FontStyle.Italic);
            categoriesLabel.Font = new Font(this.Font, FontStyle.Bold);
            matrixNameLabel.Font = new Font(this.Font.FontFamily, DpiControlExtensions.From96Dpi(this, 10f), FontStyle.Bold);
            exampleCodesLabel.Font = new Font(this.Font, FontStyle.Bold);
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Layout runs again once the form is on screen, because control visibility and sizes
            // are settled only then.
            UpdateLayout();
        }

        public RiskMatrixForm()
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();
            MyInitializeComponent();
            SetDpiVariables();
        }

        public static void Launch()
        {
            DpiTools.RunAsDpiAware(() =>
            {
                BowTieCaseFile caseFile = BowTieCaseFile.CreateNewCaseFile();
                // CurrentCaseFile is set before CurrentMatrix so the copy-from list sees the case
                // file on the first rebuild. IsEditable then triggers a rebuild with editing
                // enabled.
                return new RiskMatrixForm
                {
                    CurrentCaseFile = caseFile,
                    CurrentMatrix = caseFile.RiskMatrix1,
                    IsEditable = true
                };
            });
        }

        private bool isReadOnly = false;
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }

        private void MyInitializeComponent()
        {
            matrixHintLabel.Visible = false;
            categoryHintLabel.Visible = false;

            BackColor = Color.FromArgb(220, 220, 220);
            CurrentMatrix = new RiskMatrixData();
            HookSwapDisplayEvents();
        }
        protected override void OnLoad(EventArgs e)
        {
            // Settings are loaded and saved under the same key as the form's Name.
            Tordaza.BowTieXP.Config.Inst.LoadSettings(this, "RiskAssessment***");
            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Tordaza.BowTieXP.Config.Inst.SaveSettings(this, "RiskAssessment***");
        }

        private RiskMatrixData currentMatrix = null;

        /// <summary>
        /// Sets or gets the matrix being edited. Note, always work on a clone of the original (to allow user to cancel).
        /// </summary>
        public RiskMatrixData CurrentMatrix
        {
            get { return currentMatrix; }
            // Edits are applied directly to the object passed in. originalMatrix is only the
            // snapshot that OnFormClosing compares against before changes are discarded. A null
            // value is replaced by an empty matrix.
            set
            {
                selectedCategory = null;
                selectedCell = null;
                selectedCategory = null;

                if (value != null) currentMatrix = value;
                else currentMatrix = new RiskMatrixData();

                originalMatrix = currentMatrix.Clone();

                // Setting the matrix rebuilds all grid controls. Setting it before CurrentCaseFile
                // or IsEditable means the grid is built again when those change.
                UpdateDisplay();
            }
        }

        private RiskMatrixData originalMatrix = null;

        public BowTieCaseFile CurrentCaseFile
        {
            get { return currentCaseFile; }
            set { currentCaseFile = value; }
        }

        /// <summary>
        /// Only null slots get a new Cell(0). Cells copied from the old array keep their objects.
        /// </summary>
        private void FillEmptyCells(RiskMatrixData.Cell[,] cells)
        {
            // Create the new matrix with empty cells where necessary.
            for (int i = 0; i < cells.GetLength(0); i++)
            {
                for (int j = 0; j < cells.GetLength(1); j++)
                {
                    if (cells[i, j] == null) cells[i, j] = new RiskMatrixData.Cell(0);
                }
            }

        }
        /// <summary>
        /// Removes a row in the matrix.
        /// </summary>
        /// <param name="index">Index in the matrix to delete this row (zero base).</param>
        private void RemoveRow(int index)
        {
            // The new array is one row shorter. Source row i + 1 is used from the deleted index
            // on, which skips that row. Every slot is copied from an existing cell, so nothing
            // needs filling.
            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0) - 1, CurrentMatrix.Matrix.GetLength(1)];
            for (int i = 0; i < cells.GetLength(0); i++)
            {
                // The new array holds the same Cell objects as the old one, not copies.
                for (int j = 0; j < cells.GetLength(1); j++) cells[i, j] = CurrentMatrix.Matrix[i < index ? i : i + 1, j];
            }
            CurrentMatrix.Matrix = cells;
        }

        private void AddRow()
        {
            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0) + 1, CurrentMatrix.Matrix.GetLength(1)];
            // Create the new matrix with empty cells where necessary.
            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++) cells[i, j] = CurrentMatrix.Matrix[i, j];
            }
            FillEmptyCells(cells);
            CurrentMatrix.Matrix = cells;
        }

        private void InsertRow(int index)
        {
            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0) + 1, CurrentMatrix.Matrix.GetLength(1)];
            // Create the new matrix with empty cells where necessary.
            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                // Rows at or after the insertion index move down one. The row at index stays null
                // until FillEmptyCells creates it. An index equal to the row count appends at the
                // end.
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++) cells[i < index ? i : i + 1, j] = CurrentMatrix.Matrix[i, j];
            }
            FillEmptyCells(cells);
            CurrentMatrix.Matrix = cells;
        }
        private void RemoveColumn(int index)
        {
            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0), CurrentMatrix.Matrix.GetLength(1) - 1];
            for (int i = 0; i < cells.GetLength(0); i++)
            {
                for (int j = 0; j < cells.GetLength(1); j++)
                {
                    cells[i, j] = CurrentMatrix.Matrix[i, j >= index ? j + 1 : j];
                }
            }
            CurrentMatrix.Matrix = cells;
        }
        private void AddColumn()
        {

            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0), CurrentMatrix.Matrix.GetLength(1) + 1];
            // Create the new matrix with empty cells where necessary.
            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++) cells[i, j] = CurrentMatrix.Matrix[i, j];
            }
            FillEmptyCells(cells);
            CurrentMatrix.Matrix = cells;
        }
        private void InsertColumn(int index)
        {

            RiskMatrixData.Cell[,] cells = new RiskMatrixData.Cell[CurrentMatrix.Matrix.GetLength(0), CurrentMatrix.Matrix.GetLength(1) + 1];
            // Create the new matrix with empty cells where necessary.
            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++)
                {
                    // Columns at or after the insertion index move right one. The column at index
                    // is left null for FillEmptyCells.
                    cells[i, j >= index ? j + 1 : j] = CurrentMatrix.Matrix[i, j];
                }
            }
            FillEmptyCells(cells);
            CurrentMatrix.Matrix = cells;
        }
        /// <summary>
        /// Cells in the deleted category are reassigned, and every index above it is moved down by
        /// one so it still names the same category. For example, deleting 2 from categories 0..3
        /// sends cells on 2 to 0 and cells on 3 to 2.
        /// </summary>
        private void RemapCategoriesAfterDelete(int index)
        {
            int newIdx = 0;
            // When category 0 is deleted, its cells go to 1 first. The decrement below then lowers
            // them to 0, which is the old category 1.
            if (index == 0) newIdx = 1;

            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++)
                {
                    // Fix category matrix.
                    if (CurrentMatrix.Matrix[i, j].CategoryIndex == index) CurrentMatrix.Matrix[i, j].CategoryIndex = newIdx;
                    // This must run after the reassignment above and in the same pass, or cells
                    // moved to 1 when deleting 0 would keep an index one too high.
                    if (CurrentMatrix.Matrix[i, j].CategoryIndex > index) CurrentMatrix.Matrix[i, j].CategoryIndex--;

                }
            }

        }
        /// <summary>
        /// Every cell index at or after the insertion point moves up by one, so existing cells keep
        /// their category. Inserting at 1 turns 1 into 2 and 2 into 3, and leaves 0 alone.
        /// </summary>
        private void ShiftCategoriesAfterInsert(int index)
        {

            for (int i = 0; i < CurrentMatrix.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < CurrentMatrix.Matrix.GetLength(1); j++)
                {
                    // Fix category matrix.
                    if (CurrentMatrix.Matrix[i, j].CategoryIndex >= index) CurrentMatrix.Matrix[i, j].CategoryIndex++;
                }
            }

        }

        private void DeleteYLabel(int index)
        {
            // At least one row is always kept. The display builds the grid from the labels, and an
            // empty axis would leave no cells.
            if (CurrentMatrix.YLabels.Count == 1) return; // can't have less than 1 level!
            CurrentMatrix.YLabels.RemoveAt(index);
            RemoveRow(index);
            UpdateDisplay();
        }
        private void DeleteXLabel(int index)
        {
            if (CurrentMatrix.XLabels.Count == 1) return; // can't have less than 1 level!
            CurrentMatrix.XLabels.RemoveAt(index);
            RemoveColumn(index);
            UpdateDisplay();
        }
        private void DeleteCategory(int index)
        {
            // At least one category must remain, because every cell's CategoryIndex has to point
            // at an existing category.
            if (CurrentMatrix.Categories.Count == 1) return; // can't have less than 1 level!
            CurrentMatrix.Categories.RemoveAt(index);
            RemapCategoriesAfterDelete(index);
            UpdateDisplay();
        }

        private void AddYLabel(string description)
        {
            CurrentMatrix.YLabels.Add(new RiskMatrixData.CoordinateLabel(description));
            AddRow();
            UpdateDisplay();

        }
        private void AddXLabel(string description)
        {
            CurrentMatrix.XLabels.Add(new RiskMatrixData.CoordinateLabel(description));
            AddColumn();
            UpdateDisplay();

        }
        private void AddCategory(string description, Color color)
        {
            var category = new RiskMatrixCategory();
            category.Description = description;
            category.Color = color;
            CurrentMatrix.Categories.Add(category);
            UpdateDisplay();

        }

        private void InsertYLabel(int index, string description)
        {
            CurrentMatrix.YLabels.Insert(index, new RiskMatrixData.CoordinateLabel(description));
            InsertRow(index);
            UpdateDisplay();

        }
        private void InsertXLabel(int index, string description)
        {
            CurrentMatrix.XLabels.Insert(index, new RiskMatrixData.CoordinateLabel(description));
            InsertColumn(index);
            UpdateDisplay();

        }
        private void InsertCategory(int index, string description, Color color)
        {
            var category = new RiskMatrixCategory();
            category.Description = description;
            category.Color = color;
            CurrentMatrix.Categories.Insert(index, category);
            ShiftCategoriesAfterInsert(index);
            UpdateDisplay();

        }

        private void UpdateCellCodes()
        {
            foreach (Control control in cellPanel.Controls)
            {
                var cell = control as InlineEditHost;
                if (cell != null)
                {
                    var location = (Point)control.Tag;
                    var code = CurrentMatrix.GetAssessmentDisplayCode(location.X, location.Y);
                    // showCellCodes is a readonly true, so the code text is always shown. The
                    // caption is always set.
                    if (IsEditable || showCellCodes)
                        cell.Text = code;
                    else cell.Text = "";

                    cell.Caption = code;
                }
            }
        }

        private InlineEditHost CreateCellControl(int x, int y, string text, string caption, Color backColor)
        {
            return CreateCellControl(x, y, text, caption, backColor, SystemColors.ControlText);
        }
        private InlineEditHost CreateCellControl(int x, int y, string text, string caption, Color backColor, Color foreColor)
        {
            InlineEditHost QuickText = new InlineEditHost();
            QuickText.BackColor = backColor;
            QuickText.ForeColor = foreColor;
            QuickText.Size = new Size(cellWidth, cellHeight);
            // The pixel position follows from the grid position. Tag keeps (x, y), which the
            // selection, text and code handlers all read back.
            QuickText.Location = new Point(x * cellWidth, y * cellHeight);
            QuickText.Tag = new Point(x, y);
            QuickText.Text = text;
            QuickText.Caption = caption;
            QuickText.SelectionChanged += cell_SelectionChanged;
            QuickText.LinkedRiskMatrix = CurrentMatrix;
            QuickText.EnableEditing = IsEditable;
            if (IsEditable)
            {
                QuickText.ItemActivated += cell_Activated;
                QuickText.RightClickMenu = cellMenu;
                QuickText.TextChanged += cell_TextChanged;
            }

            return QuickText;
        }
        private InlineEditHost CreateCategoryControl(int x, int y, string text, Color backColor)
        {
            return CreateCategoryControl(x, y, text, backColor, SystemColors.ControlText);
        }
        private InlineEditHost CreateCategoryControl(int x, int y, string text, Color backColor, Color foreColor)
        {
            InlineEditHost category = new InlineEditHost();
            category.BackColor = backColor;
            category.ForeColor = foreColor;
            category.Size = new Size(cellWidth, categoryHeight);
            category.Location = new Point(x * categoryWidth, y * categoryHeight);
            category.Tag = new Point(x, y);
            category.Text = text;
            category.Caption = text;
            category.Editable = false;
            category.IsAssessmentGrid = false;
            category.SelectionChanged += category_SelectionChanged;
            category.ItemActivated += category_Activated;
            category.TextChanged += category_TextChanged;
            category.Editable = false;
            category.EnableEditing = IsEditable;
            category.RightClickMenu = categoryMenu;
            return category;
        }
        private InlineEditLabel CreateYLabelControl(int y, RiskMatrixData.CoordinateLabel coordinateLabel)
        {
            var label = new InlineEditLabel();
            label.Horizontal = false;
            label.Size = new Size(yLabelPanel.Size.Width, cellHeight);
            label.Location = new Point(0, y * cellHeight);
            label.Text = coordinateLabel.Description;
            label.LabelText = y.ToString();
            label.Value = coordinateLabel.Code;
            label.ShowMenuOnRightClick = IsEditable;
            label.TextCommitted += yLabel_TextCommitted;
            label.RightClickMenu = yLabelMenu;
            return label;
        }
        private InlineEditLabel CreateXLabelControl(int x, RiskMatrixData.CoordinateLabel coordinateLabel)
        {
            var label = new InlineEditLabel();
            label.Size = new Size(cellWidth, xLabelPanel.Size.Height);
            label.Location = new Point(x * cellWidth, 0);
            label.Text = coordinateLabel.Description;
            // Columns are lettered from 'A' for x = 0, and rows are numbered from 0. Together they
            // form the cell captions and the codes SelectedCellCode accepts, such as "C1".
            label.LabelText = ((char)(65 + x)).ToString();
            label.Value = coordinateLabel.Code;
            label.ShowMenuOnRightClick = IsEditable;
            label.TextCommitted += xLabel_TextCommitted;
            label.RightClickMenu = xLabelMenu;
            return label;
        }

        private void DetachHandlers()
        {
            foreach (Control control in cellPanel.Controls)
            {
                if (control is InlineEditHost)
                {
                    var gridControl = control as InlineEditHost;
                    gridControl.SelectionChanged -= cell_SelectionChanged;
                    // This mirrors CreateCellControl, which attaches these two handlers only when
                    // editing is enabled.
                    if (IsEditable)
                    {
                        gridControl.ItemActivated -= cell_Activated;
                        gridControl.TextChanged -= cell_TextChanged;
                    }
                }
            }
            foreach (Control control in yLabelPanel.Controls)
            {
                if (control is InlineEditLabel) ((InlineEditLabel)control).TextCommitted -= yLabel_TextCommitted;
            }

            foreach (Control control in xLabelPanel.Controls)
            {
                if (control is InlineEditLabel) ((InlineEditLabel)control).TextCommitted -= xLabel_TextCommitted;
            }

            foreach (Control control in categoryPanel.Controls)
            {
                if (control is InlineEditHost)
                {
                    var category = control as InlineEditHost;
                    category.SelectionChanged -= category_SelectionChanged;
                    category.ItemActivated -= category_Activated;
                    category.TextChanged -= category_TextChanged;
                }
            }
        }
        /// <summary>
        /// Updates the current display.
        /// </summary>
        private void UpdateDisplay()
        {
            selectedCategory = null;
            activeCell = null;

            // Handlers come off the old controls before they are removed and disposed.
            DetachHandlers();
            FillMatrixComboBox();

            ClearAndDispose(cellPanel.Controls);
            ClearAndDispose(yLabelPanel.Controls);
            ClearAndDispose(xLabelPanel.Controls);
            ClearAndDispose(categoryPanel.Controls);

            if (CurrentMatrix == null) return;
            if (!IsEditable)
            {
                editGroupBox.Visible = false;
            }
            else
            {
                editGroupBox.BackColor = BackColor;
                editGroupBox.Visible = true;
            }
            for (int i = 0; i < CurrentMatrix.NumberOfYLabels; i++)
            {
                var yLabel = CreateYLabelControl(i, CurrentMatrix.YLabels[i]);
                yLabelPanel.Controls.Add(yLabel);
            }

            for (int i = 0; i < CurrentMatrix.NumberOfXLabels; i++)
            {
                var xLabel = CreateXLabelControl(i, CurrentMatrix.XLabels[i]);
                xLabelPanel.Controls.Add(xLabel);
                for (int j = 0; j < CurrentMatrix.NumberOfYLabels; j++)
                {
                    // Matrix is indexed [row, column], which is [y, x]. Each CategoryIndex must be
                    // a valid index into Categories, or this lookup throws.
                    var categoryIndex = CurrentMatrix.Matrix[j, i].CategoryIndex;
                    var cat = CurrentMatrix.Categories[categoryIndex];
                    InlineEditHost cell = CreateCellControl(i, j, "", ((char)(65 + i)).ToString() + j.ToString(), cat.Color, cat.TextColor);
                    cell.AllowSelect = !IsReadOnly;
                    cellPanel.Controls.Add(cell);
                }
                nameTextBox.Text = CurrentMatrix.MatrixName;
                matrixNameLabel.Text = CurrentMatrix.MatrixName;
            }
            for (int i = 0; i < CurrentMatrix.NumberOfCategories; i++)
            {
                var category = CurrentMatrix.Categories[i];
                var control =
                    CreateCategoryControl(0, i, category.Description, category.Color,
                        category.TextColor);
                control.AllowSelect = !IsReadOnly;
                categoryPanel.Controls.Add(control);

                if (IsEditable)
                {
                    control.Editable = true;
                }
            }

            UpdateCellCodes();

            if (IsEditable)
            {
                // CheckedChanged is unhooked while Checked is set from the matrix. Otherwise the
                // handler would write the value back and call UpdateDisplay again from inside
                // UpdateDisplay.
                SwapDisplayEvents();
                swapXYCheckBox.Checked = CurrentMatrix.SwapXYAssessmentDisplayCode;
                HookSwapDisplayEvents();
                if (swapXYCheckBox.Checked) swapXYCheckBox.Text = "Swap X and Y for Code Display (Y before X now)";
                else swapXYCheckBox.Text = "Swap X and Y for Code Display (X before Y now)";

                UpdateExampleCodes();
            }

            UpdateLayout();
        }
        private static void ClearAndDispose(Control.ControlCollection controls)
        {
            var removed = new Control[controls.Count];
            controls.CopyTo(removed, 0);
            controls.Clear();
            foreach (var control in removed) control.Dispose();
        }
        private void UpdateLayout()
        {

            if (!matrixPanel.Visible)
                matrixPanel.Top = matrixNameLabel.Height + matrixNameLabel.Location.Y + DpiControlExtensions.From96Dpi(this, 3);
            else
                matrixPanel.Top = editGroupBox.Height + editGroupBox.Location.Y + DpiControlExtensions.From96Dpi(this, 3);

            cellPanel.Size = new Size(CurrentMatrix.NumberOfXLabels * cellWidth,
                CurrentMatrix.NumberOfYLabels * cellHeight);

            yLabelPanel.Size = new Size(yLabelPanel.Size.Width,
                CurrentMatrix.NumberOfYLabels * cellHeight);

            xLabelPanel.Size = new Size(CurrentMatrix.NumberOfXLabels * cellWidth,
                xLabelPanel.Size.Height);

            int x = cellPanel.Location.X + cellPanel.Size.Width
                + DpiControlExtensions.From96Dpi(this, 16);
            categoryPanel.Location = new Point(x, categoryPanel.Location.Y);
            categoriesLabel.Location = new Point(x, categoriesLabel.Location.Y);
            categoryHintLabel.Location = new Point(x - DpiControlExtensions.From96Dpi(this, 10), categoryHintLabel.Location.Y);

            // A scroll bar width is reserved only when the categories overflow. For example, 5
            // categories × 64 = 320 pixels against a 300-pixel panel adds the vertical scroll bar
            // width.
            bool vert = CurrentMatrix.NumberOfCategories * categoryHeight > categoryPanel.Height;
            categoryPanel.Width = categoryWidth + DpiControlExtensions.From96Dpi(this, 4) + (vert ? SystemInformation.VerticalScrollBarWidth : 0);

            matrixPanel.Size = new Size(cellPanel.Location.X +
    cellPanel.Size.Width
    + DpiControlExtensions.From96Dpi(this, 24)
    + categoryPanel.Width
    + DpiControlExtensions.From96Dpi(this, 8),
                cellPanel.Location.Y +
                cellPanel.Size.Height);

            this.Size = new Size(
                matrixPanel.Location.X +
                matrixPanel.Size.Width + DpiControlExtensions.From96Dpi(this, 16),
                matrixPanel.Location.Y +
                matrixPanel.Size.Height +
                2 * SystemInformation.FixedFrameBorderSize.Height +
                SystemInformation.CaptionHeight + DpiControlExtensions.From96Dpi(this, 48));

            // The group box spans the form with equal left and right margins.
            editGroupBox.Width = Width - editGroupBox.Left * 2;
        }

        private void CopyMatrixToClipboard()
        {
            using (var captureGraphics = this.matrixPanel.CreateGraphics())
            {
                using (var bitmap = new Bitmap(this.matrixPanel.ClientRectangle.Width, this.matrixPanel.ClientRectangle.Height, captureGraphics))
                using (Graphics memoryGraphics = Graphics.FromImage(bitmap))
                {
                    // The pixels are copied from the panel's screen device context, so the bitmap
                    // shows the panel as currently drawn.
                    IntPtr dc1 = captureGraphics.GetHdc();
                    IntPtr dc2 = memoryGraphics.GetHdc();

                    BitBlt(dc2, 0, 0, this.matrixPanel.ClientRectangle.Width, this.matrixPanel.ClientRectangle.Height, dc1, 0, 0, SRCCOPY);
                    // Both HDCs must be released before either Graphics is used or disposed.
                    captureGraphics.ReleaseHdc(dc1);
                    memoryGraphics.ReleaseHdc(dc2);
                    // Passing true copies the image onto the clipboard now, so disposing the
                    // bitmap afterwards leaves the clipboard intact.
                    Clipboard.SetDataObject(bitmap, true);
                }
            }
        }

        private void copyToClipboard_Click(object sender, EventArgs e)
        {
            CopyMatrixToClipboard();
        }
        private int[] customColors = new int[0];
        public int[] CustomColors
        {
            get { return customColors; }
            set { customColors = value; }
        }

        private void editCategoryMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(447914));
            activeCategory.BeginEdit();
        }

        private void editXLabelMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(447947));
            InlineEditLabel.activeControl.BeginEdit();
        }

        private void editYLabelMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(447968));
            InlineEditLabel.activeControl.BeginEdit();
        }

        private void insertYLabelBeforeMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(447989));
            this.Focus();
            InsertYLabel(yLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl), StringTable.GetResourceString(448024));
        }

        private void insertYLabelAfterMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448031));
            this.Focus();
            // Inserting after the last label gives an index equal to the count, which appends.
            InsertYLabel(yLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl) + 1, StringTable.GetResourceString(448024));
        }

        private void deleteYLabelMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448066));
            this.Focus();
            DeleteYLabel(yLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl));
        }

        private void insertXLabelBeforeMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448091));
            this.Focus();
            InsertXLabel(xLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl), StringTable.GetResourceString(448024));
        }

        private void insertXLabelAfterMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448124));
            this.Focus();
            InsertXLabel(xLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl) + 1, StringTable.GetResourceString(448024));
        }

        private void deleteXLabelMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448159));
            this.Focus();
            DeleteXLabel(xLabelPanel.Controls.IndexOf(InlineEditLabel.activeControl));
        }

        private void addCategoryMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448184));
            AddCategory(StringTable.GetResourceString(448024), Color.Green);
        }

        private void deleteCategoryMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448207));
            int index = categoryPanel.Controls.IndexOf(activeCategory);
            DeleteCategory(index);
        }

        private void categoryColorMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448236));
            int index = categoryPanel.Controls.IndexOf(activeCategory);
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.CustomColors = CustomColors;
                dialog.FullOpen = true;
                dialog.AllowFullOpen = true;
                dialog.AnyColor = true;
                dialog.SolidColorOnly = true;
                // index comes from the last activated category control, so the menu must be opened
                // on a category.
                dialog.Color = CurrentMatrix.Categories[index].Color;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    CurrentMatrix.Categories[index].Color = dialog.Color;
                    UpdateDisplay();
                }
                // The custom swatches are read back even when the dialog is cancelled, so they
                // carry over to the next colour dialog on this form.
                CustomColors = dialog.CustomColors;
            }
        }

        private void categoryTextColorMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448275));
            int index = categoryPanel.Controls.IndexOf(activeCategory);
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.CustomColors = CustomColors;
                dialog.FullOpen = true;
                dialog.AllowFullOpen = true;
                dialog.AnyColor = true;
                dialog.SolidColorOnly = true;
                dialog.Color = CurrentMatrix.Categories[index].TextColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    CurrentMatrix.Categories[index].TextColor = dialog.Color;
                    UpdateDisplay();
                }
                CustomColors = dialog.CustomColors;
            }
        }

        private void cell_SelectionChanged(object sender, EventArgs e)
        {
            InlineEditHost gridControl = sender as InlineEditHost;
            if (gridControl.Selected)
            {
                var location = (Point)gridControl.Tag;
                var idx = CurrentMatrix.Matrix[location.Y, location.X].CategoryIndex;

                selectedX = location.X;
                selectedY = location.Y;
                selectedCell = gridControl;
                foreach (Control control in categoryPanel.Controls)
                {
                    var category = (InlineEditHost)control;
                    category.Editable = IsEditable;
                }
                // In view mode, selecting a cell highlights the category it belongs to.
                if (!IsEditable)
                {
                    ((InlineEditHost)categoryPanel.Controls[idx]).Selected = true;
                }
                else
                {
                    if (selectedCategory != null)
                    {
                        // Category controls are added in Categories order, so the control's
                        // position in categoryPanel is the category index. Selecting a cell while
                        // a category is selected paints that cell with the category.
                        int ctlIdx = categoryPanel.Controls.IndexOf(selectedCategory);
                        if (ctlIdx >= 0)
                        {
                            gridControl.BackColor = CurrentMatrix.Categories[ctlIdx].Color;
                            gridControl.ForeColor = CurrentMatrix.Categories[ctlIdx].TextColor;
                            CurrentMatrix.Matrix[selectedY, selectedX].CategoryIndex = ctlIdx;
                        }
                    }
                }
            }
            else
            {
                // Deselection clears state only in view mode. In edit mode, the last painted cell
                // stays as the current selection.
                if (!IsEditable)
                {
                    selectedX = -1;
                    selectedY = -1;
                    selectedCell = null;

                    foreach (var category in categoryPanel.Controls)
                    {
                        var ctl = (InlineEditHost)category;
                        ctl.Selected = false;
                        ctl.Editable = false;
                    }
                }
            }
        }

        private void category_SelectionChanged(object sender, EventArgs e)
        {
            InlineEditHost catControl = sender as InlineEditHost;
            if (catControl.Selected)
            {
                selectedCategory = catControl;
            }
            else
            {
                selectedCategory = null;
            }
        }

        private void category_Activated(object sender, EventArgs e)
        {
            InlineEditHost catControl = (InlineEditHost)sender;
            activeCategory = catControl;
        }


        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                // The early return avoids a full rebuild when the value does not change.
                if (isEditable == value) return; // No change

                isEditable = value;

                // These loops cast every child. The label panels must hold only InlineEditLabel,
                // and categoryPanel only InlineEditHost, or the foreach throws.
                foreach (InlineEditLabel control in xLabelPanel.Controls)
                {
                    control.ShowMenuOnRightClick = IsEditable;
                }

                foreach (InlineEditLabel control in yLabelPanel.Controls)
                {
                    control.ShowMenuOnRightClick = IsEditable;
                }

                foreach (InlineEditHost control in categoryPanel.Controls)
                {
                    control.Editable = IsEditable;
                    control.EnableEditing = IsEditable;
                }

                if (IsEditable)
                {
                    cancelButton.Visible = true;
                    editGroupBox.Visible = true;
                    matrixNameLabel.Visible = false;

                    // With no AcceptButton, Enter pressed during inline editing does not press OK.
                    AcceptButton = null;
                    matrixHintLabel.Visible = true;
                    categoryHintLabel.Visible = true;
                }
                else
                {
                    cancelButton.Visible = true;
                    CancelButton = cancelButton;
                    AcceptButton = okButton;
                    matrixHintLabel.Visible = false;
                    categoryHintLabel.Visible = false;

                    editGroupBox.Visible = false;
                    matrixNameLabel.Visible = true;
                }
                UpdateDisplay();
            }
        }



        private void category_TextChanged(object sender, EventArgs e)
        {
            var control = categoryPanel.Controls.IndexOf((Control)sender);
            if (control >= 0 && control < CurrentMatrix.Categories.Count) CurrentMatrix.Categories[control].Description = ((InlineEditHost)sender).Text;
        }

        private void yLabel_TextCommitted(object sender, EventArgs e)
        {
            var idx = yLabelPanel.Controls.IndexOf((Control)sender);
            if (idx >= 0 && idx < CurrentMatrix.YLabels.Count)
            {
                CurrentMatrix.YLabels[idx].Description = ((InlineEditLabel)sender).Text;
                CurrentMatrix.YLabels[idx].Code = ((InlineEditLabel)sender).Value;
                UpdateCellCodes();
                UpdateExampleCodes();
            }
        }

        private void xLabel_TextCommitted(object sender, EventArgs e)
        {
            var idx = xLabelPanel.Controls.IndexOf((Control)sender);
            if (idx >= 0 && idx < CurrentMatrix.XLabels.Count)
            {
                CurrentMatrix.XLabels[idx].Description = ((InlineEditLabel)sender).Text;
                CurrentMatrix.XLabels[idx].Code = ((InlineEditLabel)sender).Value;
                UpdateCellCodes();
                UpdateExampleCodes();
            }
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            CurrentMatrix.MatrixName = nameTextBox.Text;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The button's own DialogResult is Cancel, and it is applied before Click runs. OK is
            // therefore set here explicitly, or the closing prompt would treat the dialog as
            // cancelled.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt appears only when editing, when the result is not OK, and when the matrix
            // differs from the snapshot taken when it was assigned.
            if (DialogResult != DialogResult.OK && IsEditable && currentMatrix.IsDifferent(originalMatrix))
            {
                string message = MessageStrings.FormRiskAssessment_AreYouSureYouCanToCancelAndLoseYourChanges;
                string caption = MessageStrings.FormRiskAssessment_AreYouSure;

                var answer = MessageBox.Show(
                    this,
                    message,
                    caption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (answer != DialogResult.OK) e.Cancel = true;
            }
            base.OnFormClosing(e);
        }


        public string SelectedCellCode
        {
            get
            {
                string code = "";

                if (selectedCell != null) code = ((char)(65 + selectedX)).ToString() + selectedY.ToString();

                return code;
            }
            set
            {
                try
                {
                    if (value.Length == 0)
                    {
                        if (selectedCell != null) selectedCell.Selected = false;
                    }
                    else
                    {
                        // should be in the format e.g. A1. Now, for A we want zero, for B 1...Z 25
                        string s = value.ToUpper();
                        // The code is a column letter followed by a zero-based row number,
                        // matching the axis labels. For example, "b2" is upper-cased to "B2",
                        // which gives x = 1 and y = 2. Cells were added to cellPanel with x in the
                        // outer loop and y in the inner loop, so the control index is x *
                        // NumberOfYLabels + y. With 3 Y labels, that is 1 * 3 + 2 = 5. A bad
                        // letter, a non-numeric row or an index out of range throws, and the catch
                        // below turns that into a plain deselect.
                        int x = s[0] - 65;
                        int y = Int32.Parse(s.Substring(1));
                        ((InlineEditHost)cellPanel.Controls[x * CurrentMatrix.NumberOfYLabels + y]).Selected = true;
                    }
                }
                catch
                {
                    // Any malformed or out-of-range code ends here and clears the current
                    // selection instead of propagating.
                    if (selectedCell != null)
                        selectedCell.Selected = false;
                }
            }
        }

        private void HookSwapDisplayEvents()
        {
            swapXYCheckBox.CheckedChanged += swapXYCheckBox_CheckedChanged;
        }

        private void SwapDisplayEvents()
        {
            swapXYCheckBox.CheckedChanged -= swapXYCheckBox_CheckedChanged;
        }

        private void swapXYCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentMatrix != null)
            {
                CurrentMatrix.SwapXYAssessmentDisplayCode = swapXYCheckBox.Checked;
                UpdateDisplay();
            }
        }

        private void UpdateExampleCodes()
        {
            if (CurrentMatrix == null) return;
            if (!IsEditable) return;
            StringBuilder sb = new StringBuilder("");
            if (CurrentMatrix.SwapXYAssessmentDisplayCode)
                sb.Append("Note, when displaying assessment codes, Y axis comes first!\n");
            else
                sb.Append("Note as this case file has a risk matrix configured without X and Y swapped, when displaying the codes here, we assume the customer wants to see X then Y.\n");

            // With at least one label on each axis, the note is replaced by up to four sample
            // codes from the top-left 2×2 cells, X outer. A 3×3 matrix samples (0,0), (0,1), (1,0)
            // and (1,1).
            if (CurrentMatrix.NumberOfYLabels >= 1 && CurrentMatrix.NumberOfXLabels >= 1)
            {
                sb = new StringBuilder("");
                var xSize = CurrentMatrix.NumberOfXLabels;
                if (xSize > 2) xSize = 2;
                var ySize = CurrentMatrix.NumberOfYLabels;
                if (ySize > 2) ySize = 2;

                for (int x = 0; x < xSize; x++)
                {
                    for (int y = 0; y < ySize; y++)
                    {
                        var code = CurrentMatrix.GetAssessmentDisplayCode(x, y);
                        if (code != "")
                        {
                            sb.Append(code);
                            sb.Append(", ");
                        }
                    }
                }
                // The trailing ", " is replaced by a full stop. When no code was added, the
                // builder stays empty.
                if (sb.Length > 2)
                {
                    sb.Length = sb.Length - 2;
                    sb.Append(".");
                }
            }
            exampleCodesLabel.Text = sb.ToString();
        }

        private void FillMatrixComboBox()
        {
            // The previous choice is remembered by matrix reference and reselected after the list
            // is rebuilt. If it is gone, the first entry is used.
            MatrixListItem rmTakeMe = matrixComboBox.SelectedItem as MatrixListItem;
            matrixComboBox.Items.Clear();

            bool f = false;
            // Copying from another matrix needs edit mode, a case file and a current matrix.
            // Otherwise the controls are hidden.
            if ((!IsEditable) || (CurrentCaseFile == null) || (CurrentMatrix == null)) f = true;
            if (f)
            {
                matrixComboBox.Enabled = false;
                matrixComboBox.Visible = false;
                copyFromButton.Enabled = false;
                copyFromButton.Visible = false;
                copyFromLabel.Visible = false;
            }
            else
            {
                matrixComboBox.Enabled = true;
                matrixComboBox.Visible = true;
                copyFromButton.Enabled = true;
                copyFromButton.Visible = true;
                copyFromLabel.Visible = true;

                // The eight case-file matrices are listed, except the one being edited, compared
                // by reference.
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix1)
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix1));
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix2)
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix2));
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix3)
                {
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix3));
                }
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix4)
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix4));
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix5)
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix5));
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix6)
                {
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix6));
                }
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix7)
                {
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix7));
                }
                if (CurrentMatrix != CurrentCaseFile.RiskMatrix8)
                {
                    matrixComboBox.Items.Add(new MatrixListItem(CurrentCaseFile.RiskMatrix8));
                }

                if (rmTakeMe != null)
                {
                    foreach (MatrixListItem i in matrixComboBox.Items)
                    {
                        if (i.MatchesMatrix(rmTakeMe))
                        {
                            matrixComboBox.SelectedItem = i;
                            break;
                        }
                    }
                }
                if (matrixComboBox.SelectedItem == null && matrixComboBox.Items.Count > 0)
                    matrixComboBox.SelectedIndex = 0;
            }
        }

        private void copyFromButton_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448376));
            MatrixListItem item = matrixComboBox.SelectedItem as MatrixListItem;
            if (item != null && CurrentMatrix != null)
            {
                if (CurrentMatrix == item.Data)
                {
                    // Cant be bothered (at this time) in working how to replace a current risk matrix.
                }
                else
                {
                    // The definition is overwritten in place. The change can still be undone with
                    // Cancel, because the closing check compares against the snapshot.
                    CurrentMatrix.CopyDefinitionFrom(item.Data);
                    UpdateDisplay();
                }
            }
        }

        private void editCellCodeMenuItem_Click(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(447871), StringTable.GetResourceString(448415));
            if (!IsEditable) return;
            if (activeCell == null) return;
            // activeCell is cleared on every rebuild. This check also confirms the control is
            // still in the current grid before editing starts.
            if (cellPanel.Controls.IndexOf(activeCell) >= 0)
            {
                activeCell.BeginEdit();
            }
        }

        private void cell_Activated(object sender, EventArgs e)
        {
            activeCell = sender as InlineEditHost;
        }

        private void cell_TextChanged(object sender, EventArgs e)
        {
            if (!IsEditable) return;

            if (sender == null) return;
            InlineEditHost gridControl = sender as InlineEditHost;
            if (gridControl != null && gridControl.Tag != null)
            {
                Point location = (Point)gridControl.Tag;
                // Matrix dimensions are [rows, columns], so Y is checked against dimension 0 and X
                // against dimension 1.
                if (location.Y >= 0 && location.Y < CurrentMatrix.Matrix.GetLength(0) && location.X >= 0 && location.X < CurrentMatrix.Matrix.GetLength(1))
                {
                    if (gridControl.Text.Trim() == "")
                    {
                        // Setting Text here would raise TextChanged again, so the handler is
                        // detached around the reset. A blank entry restores the computed code and
                        // removes the override.
                        gridControl.TextChanged -= cell_TextChanged;
                        gridControl.Text = CurrentMatrix.GetAssessmentDisplayCode(location.X, location.Y, false);
                        gridControl.Caption = gridControl.Text;
                        CurrentMatrix.Matrix[location.Y, location.X].DisplayCode = "";
                        gridControl.TextChanged += cell_TextChanged;
                    }
                    else
                    {
                        gridControl.Caption = gridControl.Text;
                        string defaultCode = CurrentMatrix.GetAssessmentDisplayCode(location.X, location.Y, false);
                        // Only a code that differs from the computed default is stored. Typing the
                        // default back clears the override, so the cell follows later label
                        // changes.
                        if (String.Compare(defaultCode, gridControl.Text) != 0)
                        {
                            CurrentMatrix.Matrix[location.Y, location.X].DisplayCode = gridControl.Text;
                        }
                        else
                            CurrentMatrix.Matrix[location.Y, location.X].DisplayCode = "";
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RiskMatrixForm));
            matrixPanel = new Panel();
            categoryHintLabel = new Label();
            matrixHintLabel = new Label();
            categoriesLabel = new Label();
            yLabelPanel = new Panel();
            xLabelPanel = new Panel();
            cellPanel = new Panel();
            categoryPanel = new Panel();
            categoryMenu = new ContextMenuStrip(components);
            editCategoryMenuItem = new ToolStripMenuItem();
            addCategoryMenuItem = new ToolStripMenuItem();
            deleteCategoryMenuItem = new ToolStripMenuItem();
            categoryColorMenuItem = new ToolStripMenuItem();
            categoryTextColorMenuItem = new ToolStripMenuItem();
            yLabelMenu = new ContextMenuStrip(components);
            editYLabelMenuItem = new ToolStripMenuItem();
            insertYLabelBeforeMenuItem = new ToolStripMenuItem();
            insertYLabelAfterMenuItem = new ToolStripMenuItem();
            deleteYLabelMenuItem = new ToolStripMenuItem();
            xLabelMenu = new ContextMenuStrip(components);
            editXLabelMenuItem = new ToolStripMenuItem();
            insertXLabelBeforeMenuItem = new ToolStripMenuItem();
            insertXLabelAfterMenuItem = new ToolStripMenuItem();
            deleteXLabelMenuItem = new ToolStripMenuItem();
            cellMenu = new ContextMenuStrip(components);
            editCellCodeMenuItem = new ToolStripMenuItem();
            spareMenuItem = new ToolStripMenuItem();
            okButton = new Button();
            cancelButton = new Button();
            nameTextBox = new TextBox();
            nameLabel = new Label();
            matrixNameLabel = new Label();
            editGroupBox = new GroupBox();
            exampleCodesLabel = new Label();
            noteLabel = new Label();
            swapXYCheckBox = new CheckBox();
            infoLabel = new Label();
            matrixComboBox = new ComboBox();
            copyFromButton = new Button();
            copyFromLabel = new Label();
            buttonPanel = new Panel();
            matrixPanel.SuspendLayout();
            categoryMenu.SuspendLayout();
            yLabelMenu.SuspendLayout();
            xLabelMenu.SuspendLayout();
            cellMenu.SuspendLayout();
            editGroupBox.SuspendLayout();
            buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // matrixPanel
            // 
            matrixPanel.Controls.Add(categoryHintLabel);
            matrixPanel.Controls.Add(matrixHintLabel);
            matrixPanel.Controls.Add(categoriesLabel);
            matrixPanel.Controls.Add(yLabelPanel);
            matrixPanel.Controls.Add(xLabelPanel);
            matrixPanel.Controls.Add(cellPanel);
            matrixPanel.Controls.Add(categoryPanel);
            resources.ApplyResources(matrixPanel, StringTable.GetResourceString(448454));
            matrixPanel.Name = StringTable.GetResourceString(448454);
            // 
            // categoryHintLabel
            // 
            resources.ApplyResources(categoryHintLabel, StringTable.GetResourceString(448467));
            categoryHintLabel.ForeColor = Color.FromArgb(0, 0, 192);
            categoryHintLabel.Name = StringTable.GetResourceString(448467);
            // 
            // matrixHintLabel
            // 
            resources.ApplyResources(matrixHintLabel, StringTable.GetResourceString(448492));
            matrixHintLabel.ForeColor = Color.FromArgb(0, 0, 192);
            matrixHintLabel.Name = StringTable.GetResourceString(448492);
            // 
            // categoriesLabel
            // 
            resources.ApplyResources(categoriesLabel, StringTable.GetResourceString(448507));
            categoriesLabel.Name = StringTable.GetResourceString(448507);
            // 
            // yLabelPanel
            // 
            resources.ApplyResources(yLabelPanel, StringTable.GetResourceString(448534));
            yLabelPanel.Name = StringTable.GetResourceString(448534);
            // 
            // xLabelPanel
            // 
            resources.ApplyResources(xLabelPanel, StringTable.GetResourceString(448555));
            xLabelPanel.Name = StringTable.GetResourceString(448555);
            // 
            // cellPanel
            // 
            cellPanel.BackColor = Color.White;
            resources.ApplyResources(cellPanel, StringTable.GetResourceString(448576));
            cellPanel.Name = StringTable.GetResourceString(448576);
            // 
            // categoryPanel
            // 
            resources.ApplyResources(categoryPanel, StringTable.GetResourceString(448593));
            categoryPanel.BorderStyle = BorderStyle.Fixed3D;
            categoryPanel.Name = StringTable.GetResourceString(448593);
            // 
            // categoryMenu
            // 
            categoryMenu.Items.AddRange(new ToolStripItem[] { editCategoryMenuItem, addCategoryMenuItem, deleteCategoryMenuItem, categoryColorMenuItem, categoryTextColorMenuItem });
            categoryMenu.Name = StringTable.GetResourceString(448620);
            resources.ApplyResources(categoryMenu, StringTable.GetResourceString(448620));
            // 
            // editCategoryMenuItem
            // 
            editCategoryMenuItem.Name = StringTable.GetResourceString(448663);
            resources.ApplyResources(editCategoryMenuItem, StringTable.GetResourceString(448663));
            editCategoryMenuItem.Click += editCategoryMenuItem_Click;
            // 
            // addCategoryMenuItem
            // 
            addCategoryMenuItem.Name = StringTable.GetResourceString(448702);
            resources.ApplyResources(addCategoryMenuItem, StringTable.GetResourceString(448702));
            addCategoryMenuItem.Click += addCategoryMenuItem_Click;
            // 
            // deleteCategoryMenuItem
            // 
            deleteCategoryMenuItem.Name = StringTable.GetResourceString(448731);
            resources.ApplyResources(deleteCategoryMenuItem, StringTable.GetResourceString(448731));
            deleteCategoryMenuItem.Click += deleteCategoryMenuItem_Click;
            // 
            // categoryColorMenuItem
            // 
            categoryColorMenuItem.Name = StringTable.GetResourceString(448760);
            resources.ApplyResources(categoryColorMenuItem, StringTable.GetResourceString(448760));
            categoryColorMenuItem.Click += categoryColorMenuItem_Click;
            // 
            // categoryTextColorMenuItem
            // 
            categoryTextColorMenuItem.Name = StringTable.GetResourceString(448805);
            resources.ApplyResources(categoryTextColorMenuItem, StringTable.GetResourceString(448805));
            categoryTextColorMenuItem.Click += categoryTextColorMenuItem_Click;
            // 
            // yLabelMenu
            // 
            yLabelMenu.Items.AddRange(new ToolStripItem[] { editYLabelMenuItem, insertYLabelBeforeMenuItem, insertYLabelAfterMenuItem, deleteYLabelMenuItem });
            yLabelMenu.Name = StringTable.GetResourceString(448856);
            resources.ApplyResources(yLabelMenu, StringTable.GetResourceString(448856));
            // 
            // editYLabelMenuItem
            // 
            editYLabelMenuItem.Name = StringTable.GetResourceString(448893);
            resources.ApplyResources(editYLabelMenuItem, StringTable.GetResourceString(448893));
            editYLabelMenuItem.Click += editYLabelMenuItem_Click;
            // 
            // insertYLabelBeforeMenuItem
            // 
            insertYLabelBeforeMenuItem.Name = StringTable.GetResourceString(448920);
            resources.ApplyResources(insertYLabelBeforeMenuItem, StringTable.GetResourceString(448920));
            insertYLabelBeforeMenuItem.Click += insertYLabelBeforeMenuItem_Click;
            // 
            // insertYLabelAfterMenuItem
            // 
            insertYLabelAfterMenuItem.Name = StringTable.GetResourceString(448961);
            resources.ApplyResources(insertYLabelAfterMenuItem, StringTable.GetResourceString(448961));
            insertYLabelAfterMenuItem.Click += insertYLabelAfterMenuItem_Click;
            // 
            // deleteYLabelMenuItem
            // 
            deleteYLabelMenuItem.Name = StringTable.GetResourceString(449002);
            resources.ApplyResources(deleteYLabelMenuItem, StringTable.GetResourceString(449002));
            deleteYLabelMenuItem.Click += deleteYLabelMenuItem_Click;
            // 
            // xLabelMenu
            // 
            xLabelMenu.Items.AddRange(new ToolStripItem[] { editXLabelMenuItem, insertXLabelBeforeMenuItem, insertXLabelAfterMenuItem, deleteXLabelMenuItem });
            xLabelMenu.Name = StringTable.GetResourceString(449027);
            resources.ApplyResources(xLabelMenu, StringTable.GetResourceString(449027));
            // 
            // editXLabelMenuItem
            // 
            editXLabelMenuItem.Name = StringTable.GetResourceString(449064);
            resources.ApplyResources(editXLabelMenuItem, StringTable.GetResourceString(449064));
            editXLabelMenuItem.Click += editXLabelMenuItem_Click;
            // 
            // insertXLabelBeforeMenuItem
            // 
            insertXLabelBeforeMenuItem.Name = StringTable.GetResourceString(449091);
            resources.ApplyResources(insertXLabelBeforeMenuItem, StringTable.GetResourceString(449091));
            insertXLabelBeforeMenuItem.Click += insertXLabelBeforeMenuItem_Click;
            // 
            // insertXLabelAfterMenuItem
            // 
            insertXLabelAfterMenuItem.Name = StringTable.GetResourceString(449130);
            resources.ApplyResources(insertXLabelAfterMenuItem, StringTable.GetResourceString(449130));
            insertXLabelAfterMenuItem.Click += insertXLabelAfterMenuItem_Click;
            // 
            // deleteXLabelMenuItem
            // 
            deleteXLabelMenuItem.Name = StringTable.GetResourceString(449171);
            resources.ApplyResources(deleteXLabelMenuItem, StringTable.GetResourceString(449171));
            deleteXLabelMenuItem.Click += deleteXLabelMenuItem_Click;
            // 
            // cellMenu
            // 
            cellMenu.Items.AddRange(new ToolStripItem[] { editCellCodeMenuItem });
            cellMenu.Name = StringTable.GetResourceString(449196);
            resources.ApplyResources(cellMenu, StringTable.GetResourceString(449196));
            // 
            // editCellCodeMenuItem
            // 
            editCellCodeMenuItem.Name = StringTable.GetResourceString(449227);
            resources.ApplyResources(editCellCodeMenuItem, StringTable.GetResourceString(449227));
            editCellCodeMenuItem.Click += editCellCodeMenuItem_Click;
            // 
            // spareMenuItem
            // 
            spareMenuItem.Name = StringTable.GetResourceString(449286);
            resources.ApplyResources(spareMenuItem, StringTable.GetResourceString(449286));
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, StringTable.GetResourceString(3945));
            okButton.DialogResult = DialogResult.Cancel;
            okButton.Name = StringTable.GetResourceString(3945);
            okButton.Click += okButton_Click;
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, StringTable.GetResourceString(3913));
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = StringTable.GetResourceString(3913);
            cancelButton.Click += cancelButton_Click;
            // 
            // nameTextBox
            // 
            resources.ApplyResources(nameTextBox, StringTable.GetResourceString(449317));
            nameTextBox.Name = StringTable.GetResourceString(449317);
            nameTextBox.TextChanged += nameTextBox_TextChanged;
            // 
            // nameLabel
            // 
            resources.ApplyResources(nameLabel, StringTable.GetResourceString(449342));
            nameLabel.Name = StringTable.GetResourceString(449342);
            // 
            // matrixNameLabel
            // 
            resources.ApplyResources(matrixNameLabel, StringTable.GetResourceString(449377));
            matrixNameLabel.Name = StringTable.GetResourceString(449377);
            // 
            // editGroupBox
            // 
            editGroupBox.BackColor = SystemColors.Control;
            editGroupBox.Controls.Add(exampleCodesLabel);
            editGroupBox.Controls.Add(noteLabel);
            editGroupBox.Controls.Add(swapXYCheckBox);
            editGroupBox.Controls.Add(infoLabel);
            editGroupBox.Controls.Add(nameTextBox);
            editGroupBox.Controls.Add(nameLabel);
            resources.ApplyResources(editGroupBox, StringTable.GetResourceString(449402));
            editGroupBox.Name = StringTable.GetResourceString(449402);
            editGroupBox.TabStop = false;
            // 
            // exampleCodesLabel
            // 
            resources.ApplyResources(exampleCodesLabel, StringTable.GetResourceString(449441));
            exampleCodesLabel.Name = StringTable.GetResourceString(449441);
            // 
            // noteLabel
            // 
            resources.ApplyResources(noteLabel, StringTable.GetResourceString(449484));
            noteLabel.Name = StringTable.GetResourceString(449484);
            // 
            // swapXYCheckBox
            // 
            resources.ApplyResources(swapXYCheckBox, StringTable.GetResourceString(449513));
            swapXYCheckBox.Name = StringTable.GetResourceString(449513);
            swapXYCheckBox.UseVisualStyleBackColor = true;
            // 
            // infoLabel
            // 
            resources.ApplyResources(infoLabel, StringTable.GetResourceString(449550));
            infoLabel.Name = StringTable.GetResourceString(449550);
            // 
            // matrixComboBox
            // 
            resources.ApplyResources(matrixComboBox, StringTable.GetResourceString(449597));
            matrixComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            matrixComboBox.FormattingEnabled = true;
            matrixComboBox.Name = StringTable.GetResourceString(449597);
            // 
            // copyFromButton
            // 
            resources.ApplyResources(copyFromButton, StringTable.GetResourceString(288420));
            copyFromButton.Name = StringTable.GetResourceString(288420);
            copyFromButton.UseVisualStyleBackColor = true;
            copyFromButton.Click += copyFromButton_Click;
            // 
            // copyFromLabel
            // 
            resources.ApplyResources(copyFromLabel, StringTable.GetResourceString(449622));
            copyFromLabel.Name = StringTable.GetResourceString(449622);
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(copyFromLabel);
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(matrixComboBox);
            buttonPanel.Controls.Add(copyFromButton);
            resources.ApplyResources(buttonPanel, StringTable.GetResourceString(1495));
            buttonPanel.Name = StringTable.GetResourceString(1495);
            // 
            // RiskMatrixForm
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            CancelButton = cancelButton;
            this.Controls.Add(editGroupBox);
            this.Controls.Add(matrixPanel);
            this.Controls.Add(matrixNameLabel);
            this.Controls.Add(buttonPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "RiskAssessment***";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            matrixPanel.ResumeLayout(false);
            categoryMenu.ResumeLayout(false);
            yLabelMenu.ResumeLayout(false);
            xLabelMenu.ResumeLayout(false);
            cellMenu.ResumeLayout(false);
            editGroupBox.ResumeLayout(false);
            editGroupBox.PerformLayout();
            buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private sealed class MatrixListItem
        {
            public MatrixListItem(RiskMatrixData data)
            {
                Data = data;
            }

            public RiskMatrixData Data { get; private set; }

            public override string ToString()
            {
                // This text is what the combo box shows.
                return Data.MatrixName;
            }

            public bool MatchesMatrix(MatrixListItem other)
            {
                if (other == null) return false;
                // Matches compare by matrix reference, not by name.
                return Data == other.Data;
            }
        }

        [DllImport("gdi32.dll")]
        static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSource, int xSource, int ySource, int rasterOperation);
    }
}
