/*
 * Builds a protected workbook with one worksheet per hazard and scenario. Each sheet is a fixed
 * ten-column form filled from the scenario's calculated frequencies, its barriers and the case
 * file's four risk matrices. GenerateReport chooses the scenarios, opens an XLHelper document and
 * calls WriteScenarioSheet for each one. WriteScenarioSheet resets the shared address fields and
 * runs the section writers in a fixed order. Each writer builds rows of cells, merging and
 * unlocking ranges on XLHelper.RunningCell.Y before WriteTableRow writes that row, and records
 * cell addresses that later writers splice into formulas. ProtectSheet runs last: it hides the
 * helper column and protects every cell left locked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Lopa;
using Ralnono.XL;
using Ralnono.Reporting;

namespace ActionEnumeration
{
    /// <summary>
    /// The per-sheet address fields are instance state that is cleared and refilled for each sheet,
    /// so one GenerateReport run relies on writing its sheets strictly one after another on the
    /// same instance.
    /// </summary>
    public sealed class LopaExcelReport : BowTieReportSectionBase
    {
        /// <summary>
        /// Sets the base class's static RunningTest flag and then runs the full report; nothing in
        /// this class clears the flag again.
        /// </summary>
        private void RunTest()
        {
            BowTieReportSectionBase.RunningTest = true;
            GenerateReport();
        }

        #region Constructors

        /// <summary>
        /// Static, so it is created once for the type, before any instance's font fields are built
        /// from it. The family name comes from the same resource entry that GenerateReport assigns
        /// to xl.FontFamily, so cell fonts and the workbook's base font share one family.
        /// </summary>
        private static FontFamily ReportFontFamily = new FontFamily(StringTable.GetResourceString(14418));
        /// <summary>
        /// Wraps the given case file through the base constructor and assigns the report icon.
        /// </summary>
        public LopaExcelReport(BowTieCaseFile caseFile)
            :
            base(caseFile)
        {
            this.Icon = ReportIcons.LopaReport;
        }
        /// <summary>
        /// Passes an empty case file from CreateEmptyCaseFile to the public constructor, so the
        /// icon is still assigned.
        /// </summary>
        private LopaExcelReport()
            :
            this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {

        }

        #endregion


        #region abstract implementations

        /// <summary>
        /// Optional preset of hazards and their scenarios. When it is non-null, GenerateReport uses
        /// it instead of collecting every scenario itself. Sheets are still ordered by walking
        /// BowTieGroups and their Hazards, so a hazard in this dictionary that is not reached that
        /// way gets no sheet, and a reached hazard missing from it is skipped.
        /// </summary>
        public OrderedDictionary<Hazard, List<ClassicScenario>> HazardScenarios = null;

        /// <summary>
        /// Matches the four indexes MatrixAssessment accepts and the four assessment columns, 2 to
        /// 5, that WriteScenarioSection fills.
        /// </summary>
        private const int RiskMatrixCount = 4;

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(443552);
            }
        }

        /// <summary>
        /// Returns a single entry holding both license flags combined with a bitwise OR, rather
        /// than one entry per flag.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa };
            }
        }

        public override string Category
        {
            get
            {
                return ReportStrings.RptBowTieMethodOverall_LOPA;
            }
        }

        public override string Description
        {
            get
            {
                return ReportStrings.RptRasSheet_LOPARiskassessmentSummarySheetOpensInXL;
            }
        }

        /// <summary>
        /// Returns the same text as Description; GenerateReport also passes it to
        /// XLHelper.SubTitle.
        /// </summary>
        public override string Title
        {
            get
            {
                return ReportStrings.RptRasSheet_LOPARiskassessmentSummarySheetOpensInXL;
            }
        }

        /// <summary>
        /// Loads the three criteria colors from the case's LopaConfig, chooses the scenario set and
        /// writes one sheet per scenario. It then selects the first sheet, saves to a temporary
        /// file and hands the path to FinishReport.
        /// </summary>
        public override void GenerateReport()
        {
            criteriaMetColor = CaseContext.LopaConfig.CriteriaMetColor;
            criteriaNotMetColor = CaseContext.LopaConfig.CriteriaNotMetColor;
            unknownColor = CaseContext.LopaConfig.UnKnownColor;

            OrderedDictionary<Hazard, List<ClassicScenario>> scenarios;
            // A preset dictionary is used as it is; it is neither copied nor filtered.
            if (HazardScenarios != null)
                scenarios = HazardScenarios;
            else
            {
                // Without a preset, each hazard from AllRecursiveHazards gets an entry listing all
                // scenarios returned by ClassicScenario.Get for it, materialised with ToList.
                scenarios = new OrderedDictionary<Hazard, List<ClassicScenario>>();
                foreach (Hazard hazard in CaseContext.BowTieGroupContainer.AllRecursiveHazards)
                    scenarios.Add(hazard, ClassicScenario.Get(hazard).ToList());
            }

            XLHelper xl = new XLHelper();
            // The name is a temporary base name plus the helper's own FileExtension, so the
            // extension always matches the format XLHelper saves in.
            string fileName = Tordaza.BowTieXP.Data.UI.TempFiles.GetTempFilenameWithoutExtension() + xl.FileExtension;
            // Base font size, font family, titles and margins are set on the helper before
            // OpenDocument. Cell text wrapping is switched on after the document is open.
            xl.SetFontBaseProperties(8f);
            xl.FontFamily = StringTable.GetResourceString(14418);
            xl.CaseFileName = CaseFileTitle;
            xl.SubTitle = Title;
            xl.MarginLeft = 500;
            xl.MarginRight = 500;
            xl.OpenDocument(false);
            xl.UseCellTextWrapping = true;

            // Sheet order follows the group container's groups and their Hazards, not the
            // dictionary's order. A hazard with no dictionary entry is skipped by the continue
            // below.
            foreach (BowTieGroup group in CaseContext.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    if (!scenarios.Keys.Contains(hazard))
                        continue;
                    // Every scenario gets its own sheet. NextSheet after each one moves the helper
                    // on, so the next WriteScenarioSheet, which resets RunningCell to the
                    // top-left, starts on a fresh worksheet.
                    foreach (ClassicScenario scenario in scenarios[hazard])
                    {
                        WriteScenarioSheet(xl, CaseContext, hazard, scenario);
                        xl.NextSheet();
                    }
                }
            }

            // Selecting the first sheet before saving makes it the active sheet when the saved
            // file is opened.
            xl.Workbook.Sheets[0].Select();
            xl.SaveDocument(fileName);
            // FinishReport receives the path of the saved temporary file.
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// Defaults only: GenerateReport overwrites these three from LopaConfig at the start of
        /// every run.
        /// </summary>
        Color criteriaMetColor = Color.Green;
        Color criteriaNotMetColor = Color.Red;
        Color unknownColor = Color.Gray;
        Color headerRed = Color.Red;
        Color darkRed = Color.DarkRed;
        /// <summary>
        /// Text color for values taken from the case file and for cells the user is expected to
        /// fill in. FormatCommentCell and most data cells use it.
        /// </summary>
        Color inputColor = Color.Blue; 
        /// <summary>
        /// Fill colors given as RGB byte triples. greenFill backs the matrix names and computed
        /// frequency cells, sectionGray the section title rows, headerGray the table headers,
        /// yellowFill the header block in columns 0 and 1, and lightBlueFill the sub-heading rows.
        /// </summary>
        Color greenFill = Color.FromArgb(0x92, 0xd0, 0x50);
        Color sectionGray = Color.FromArgb(0xbf, 0xbf, 0xbf);
        Color headerGray = Color.FromArgb(0xd9, 0xd9, 0xd9);
        Color yellowFill = Color.FromArgb(0xff, 0xff, 0x00);
        Color lightBlueFill = Color.FromArgb(0xE5, 0xF3, 0xFF);

        /// <summary>
        /// Fonts built once per instance from ReportFontFamily and assigned to cells by the section
        /// writers. The name gives size and style, e.g. bold12 is 12 point bold; the FontFamily
        /// constructor used here measures size in points.
        /// </summary>
        Font regular10 = new Font(ReportFontFamily, 10, FontStyle.Regular);
        Font regular11 = new Font(ReportFontFamily, 11, FontStyle.Regular);

        Font regular12 = new Font(ReportFontFamily, 12, FontStyle.Regular);
        Font regular14 = new Font(ReportFontFamily, 14, FontStyle.Regular);
        Font regular16 = new Font(ReportFontFamily, 16, FontStyle.Regular);

        Font bold10 = new Font(ReportFontFamily, 10, FontStyle.Bold);
        Font bold12 = new Font(ReportFontFamily, 12, FontStyle.Bold);
        Font bold14 = new Font(ReportFontFamily, 14, FontStyle.Bold);
        Font bold16 = new Font(ReportFontFamily, 16, FontStyle.Bold);

        Font italic11 = new Font(ReportFontFamily, 11, FontStyle.Italic);

        Font boldItalic14 = new Font(ReportFontFamily, 14, FontStyle.Italic | FontStyle.Bold);
        Font boldItalic16 = new Font(ReportFontFamily, 16, FontStyle.Italic | FontStyle.Bold);
        /// <summary>
        /// Used only for the report title in the second header row, merged across columns 2 to 6.
        /// </summary>
        Font titleFont = new Font(ReportFontFamily, 26, FontStyle.Underline | FontStyle.Italic | FontStyle.Bold);

        /// <summary>
        /// Ten widths, so every row built with GetNewCells has ten cells, and all section writers
        /// address cells 0 through 9. Column 9 is the narrow last column that FormatCommentCell
        /// styles on most rows.
        /// </summary>
        int[] columnWidths = new int[] { 22, 43, 22, 22, 22, 22, 33, 22, 28, 15 };

        /// <summary>
        /// A1-style address of the editable target value cell. WriteScenarioSection records it and
        /// the helper-cell formula in WriteBarriers reads it; it is empty until recorded on the
        /// current sheet.
        /// </summary>
        string targetValueAddress = "";

        /// <summary>
        /// Address of the editable threat barrier count cell, recorded in WriteBarriers. It is read
        /// by the total-count formula and by the helper-cell formula.
        /// </summary>
        string threatBarrierCountAddress = "";

        /// <summary>
        /// Address of the editable consequence barrier count cell, recorded in WriteBarriers and
        /// read by the same two formulas as the threat count.
        /// </summary>
        string consequenceBarrierCountAddress = "";

        /// <summary>
        /// Address of the total barrier count cell in the last barrier row. The count formula is
        /// written into that cell, and the helper-cell formula reads it.
        /// </summary>
        string totalBarrierCountAddress = "";

        /// <summary>
        /// Address of the cell holding CsqCurFreq in the last barrier row; both conclusion formulas
        /// compare it with the tolerable and criticality cells.
        /// </summary>
        string mitigatedFrequencyAddress = "";

        /// <summary>
        /// Address of the cell holding CsqCrit in the assessment row of the scenario section; it is
        /// read by both conclusion formulas.
        /// </summary>
        string criticalityAddress = "";

        /// <summary>
        /// Address of the editable tolerable frequency cell (starting at 1e-6), read by both
        /// conclusion formulas. conclusionAddress below names the header cell of the conclusion
        /// block, which the decision-row formula reads.
        /// </summary>
        string tolerableFrequencyAddress = "";
        string conclusionAddress = "";
        /// <summary>
        /// Cell address read from the resource table. GetNamedRange uses it as a range address, it
        /// is spliced into several formulas, and ProtectSheet hides its whole column. Unlike the
        /// other address fields, it is not reset per sheet.
        /// </summary>
        string helperCellAddress = StringTable.GetResourceString(447703);
        /// <summary>
        /// One consequence's assessment against one of the four risk matrices. It is resolved to a
        /// category and a grid position when the matrix recognises the stored value.
        /// </summary>
        private sealed class MatrixAssessment
        {
            /// <summary>
            /// matrixIndex 0 to 3 selects RiskMatrix1..4 of the consequence's owning case file
            /// together with the matching RiskAssessment1..4 of the consequence. Any other index
            /// throws ApplicationException.
            /// </summary>
            public MatrixAssessment(ClassicScenario scenario, int matrixIndex)
            {
                switch (matrixIndex)
                {
                    case 0:
                        Ram = scenario.Consequence.OwningBowTieCaseFile.RiskMatrix1;
                        Value = scenario.Consequence.RiskAssessment1;
                        break;
                    case 1:
                        Ram = scenario.Consequence.OwningBowTieCaseFile.RiskMatrix2;
                        Value = scenario.Consequence.RiskAssessment2;
                        break;
                    case 2:
                        Ram = scenario.Consequence.OwningBowTieCaseFile.RiskMatrix3;
                        Value = scenario.Consequence.RiskAssessment3;
                        break;
                    case 3:
                        Ram = scenario.Consequence.OwningBowTieCaseFile.RiskMatrix4;
                        Value = scenario.Consequence.RiskAssessment4;
                        break;
                    default:
                        throw new ApplicationException(StringTable.GetResourceString(447708));
                }
                // A null or empty assessment stops here. DisplayCode stays null, Category stays
                // null and X and Y stay -1, so HasCategory is false and the writers leave the cell
                // blank.
                if (string.IsNullOrEmpty(Value))
                    return;
                // The raw value is kept as DisplayCode in case the matrix cannot resolve it;
                // HasCategory is then false, and the section writers still show nothing for this
                // matrix.
                DisplayCode = Value;
                var categoryIndex = 0;
                var x = 0;
                var y = 0;
                // On success, the category index selects the category object from Ram.Categories
                // and the matrix supplies the display code. X and Y are the grid position used by
                // AssessmentComparer's tie-break.
                if (Ram.TryGetAssessmentCharacteristics(Value, out categoryIndex, out x
                    , out y))
                {
                    CatIndex = categoryIndex;
                    Category = Ram.Categories[CatIndex];
                    X = x;
                    Y = y;
                    DisplayCode = Ram.GetAssessmentDisplayCode(Value);
                }
            }
            /// <summary>
            /// True only when the value resolved through TryGetAssessmentCharacteristics. Writers
            /// test it before reading Category, and AssessmentComparer ranks on it before anything
            /// else.
            /// </summary>
            public bool HasCategory
            {
                get
                {
                    return Category != null;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private RiskMatrixData ram = null; // risk matrix for this score
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string value = "";
            /// <summary>
            /// X and Y keep -1 unless the value resolves, so an unresolved assessment always
            /// reports -1 for both.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int x = -1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int y = -1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private RiskMatrixCategory category = null; // risk matrix category for this score
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int categoryIndex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string displayCode;
            /// <summary>
            /// Every property has a private setter, so an assessment cannot change once the
            /// constructor has returned.
            /// </summary>
            public RiskMatrixData Ram
            {
                get => ram;
                private set => ram = value;
            }
            public string Value
            {
                get => this.value;
                private set => this.value = value;
            }
            public int X
            {
                get => x;
                private set => x = value;
            }
            public int Y
            {
                get => y;
                private set => y = value;
            }
            public RiskMatrixCategory Category
            {
                get => category;
                private set => category = value;
            }
            public int CatIndex
            {
                get => categoryIndex;
                private set => categoryIndex = value;
            }
            public string DisplayCode
            {
                get => displayCode;
                private set => displayCode = value;
            }
        }

        /// <summary>
        /// Sorts assessments so the one GetWorstAssessment returns comes first. Categorised entries
        /// come before uncategorised ones, then higher CatIndex comes first, then the larger X
        /// times Y comes first.
        /// </summary>
        private sealed class AssessmentComparer : IComparer<MatrixAssessment>
        {
            public int Compare(MatrixAssessment x, MatrixAssessment y)
            {
                if (x == null && y == null)
                    return 0;
                // A null argument ranks before any non-null one. The lists built in
                // WriteScenarioSheet never contain nulls.
                if (x != null && y == null)
                    return 1;
                if (x == null && y != null)
                    return -1;
                // Two uncategorised assessments compare equal. One categorised and one
                // uncategorised always put the categorised one first, whatever their grid values.
                if (!x.HasCategory && !y.HasCategory)
                    return 0;
                if (x.HasCategory && !y.HasCategory)
                    return -1;
                if (!x.HasCategory && y.HasCategory)
                    return 1;
                // The arguments are swapped so the larger CatIndex sorts first. For example,
                // x.CatIndex 3 and y.CatIndex 1 give 1.CompareTo(3) = -1, which puts x ahead.
                int result = y.CatIndex.CompareTo(x.CatIndex);
                if (result != 0)
                    return result;
                // Tie-break on the product of the grid coordinates, again larger first. x at (3,
                // 4) gives 12 and y at (2, 2) gives 4, so 4.CompareTo(12) = -1 and x comes first.
                // Equal products compare equal.
                return (y.Y * y.X).CompareTo(x.X * x.Y);
            }
        }

        /// <summary>
        /// Joins the MatrixName of each assessment that has a category, in list order, with the
        /// separator resource placed only between names. Categories on matrices 1 and 3 give name1,
        /// separator, name3; no categorised assessment yields an empty string.
        /// </summary>
        private string GetMatrixNames(List<MatrixAssessment> assessments)
        {
            StringBuilder names = new StringBuilder();
            foreach (var assessment in assessments)
            {
                if (assessment.HasCategory)
                {
                    if (names.Length > 0)
                        names.Append(StringTable.GetResourceString(6152));
                    names.Append(assessment.Ram.MatrixName);
                }
            }
            return names.ToString();
        }
        /// <summary>
        /// Copies the list before sorting so the caller's order, which ties index i to matrix i+1
        /// and column i+2, stays intact. An empty list throws ApplicationException. When no entry
        /// has a category all compare equal, and because List.Sort is unstable the result may be
        /// any of them, with HasCategory false.
        /// </summary>
        private LopaExcelReport.MatrixAssessment GetWorstAssessment(List<LopaExcelReport.MatrixAssessment> assessments)
        {
            if (assessments.Count == 0)
                throw new ApplicationException(StringTable.GetResourceString(443634));
            var sorted = new List<LopaExcelReport.MatrixAssessment>();
            sorted.AddRange(assessments);
            var comparer = new AssessmentComparer();
            sorted.Sort(comparer);
            return sorted[0];
        }
        /// <summary>
        /// Writes zero or negative values as a fixed resource text instead of a number. Positive
        /// values stay numeric, and those below 0.01 or above 10 get ScientificFormat: 0.0005 shows
        /// in scientific form, while 0.5 and 10 keep the default. A formula reading a cell written
        /// as text sees that text, not a number.
        /// </summary>
        private void SetFrequencyValue(Ralnono.Reporting.Cell cell, double value)
        {
            if (value <= 0)
                cell.Value = StringTable.GetResourceString(443651);
            else
            {
                cell.Value = value;
                if (value < 0.01 || value > 10)
                    cell.XLNumberFormat = ScientificFormat;
            }
        }

        /// <summary>
        /// These formats and the validation list source are read from the resource table on every
        /// access; nothing is cached.
        /// </summary>
        static string DateFormat { get { return StringTable.GetResourceString(443585); } }
        static string ScientificFormat { get { return StringTable.GetResourceString(443610); } }
        static string ValidationListSource { get { return StringTable.GetResourceString(443627); } }

        /// <summary>
        /// Adds a list-type validation with the Stop alert style, so entries outside the list given
        /// by listSource are rejected in the finished sheet. The second formula is left empty.
        /// </summary>
        private void AddListValidation(SpreadsheetGear.IRange range, string listSource)
        {
            range.Validation.Add(SpreadsheetGear.ValidationType.List
                , SpreadsheetGear.ValidationAlertStyle.Stop, SpreadsheetGear.ValidationOperator.Default,
                                listSource, "");
        }

        /// <summary>
        /// Builds an A1-style address on the row being built. The 0-based column becomes a 1-based
        /// column name and RunningCell.Y becomes a 1-based row number: column 7 with Y = 9 gives
        /// GetExcelColumnName(8) followed by 10. Call it before WriteTableRow to capture the row
        /// about to be written.
        /// </summary>
        private string GetCellAddress(XLHelper xl, int column)
        {
            return xl.GetExcelColumnName(column + 1) +
                   (xl.RunningCell.Y + 1).ToString();
        }
        /// <summary>
        /// Looks the address up on the active worksheet, so it only reaches the sheet being built
        /// while that sheet is active.
        /// </summary>
        private SpreadsheetGear.IRange GetNamedRange(XLHelper xl, string address)
        {
            SpreadsheetGear.IRange range = xl.Workbook.ActiveWorksheet.Range[address];
            return range;
        }
        /// <summary>
        /// Adds an expression-type condition whose formula is resource text wrapped around
        /// condition and the range's own top-left address. The 0-based Row and Column are shifted
        /// by one, as in GetCellAddress. Only formatCell's bold flag and text color are copied into
        /// the condition, with Black passed alongside to ToXLColor; its background and font size
        /// are not applied.
        /// </summary>
        private void AddConditionalFormat(XLHelper xl, SpreadsheetGear.IRange range, string condition
            , Ralnono.Reporting.Cell formatCell)
        {
            string cellAddress = xl.GetExcelColumnName(range.Column + 1) +
                     (range.Row + 1).ToString();
            string formula = StringTable.GetResourceString(443666) + condition + StringTable.GetResourceString(443703) + cellAddress + StringTable.GetResourceString(443710);
            SpreadsheetGear.IFormatCondition formatCondition = range.FormatConditions.Add(SpreadsheetGear.FormatConditionType.Expression, SpreadsheetGear.FormatConditionOperator.Between, formula, (string)null);
            formatCondition.Font.Bold = (formatCell.Font.Style & FontStyle.Bold) == FontStyle.Bold;
            formatCondition.Font.Color = xl.ToXLColor(formatCell.ForegroundColor, System.Drawing.Color.Black);
        }

        /// <summary>
        /// Styles cell 9 of a row: top-left aligned, input colored and regular10. Most callers also
        /// unlock that column with UnlockCell(xl, 9, cells).
        /// </summary>
        void FormatCommentCell(Ralnono.Reporting.Cell[] cells)
        {
            cells[9].VerticalAlign = VerticalAlignment.Top;
            cells[9].HorizontalAlign = HorizontalAlignment.Left;
            cells[9].ForegroundColor = inputColor;
            cells[9].Font = regular10;
        }
        

        /// <summary>
        /// Sets one color on all four borders of every cell, both through the library's
        /// SetBorderColor and by assigning each side. Border widths and on/off flags are left to
        /// the caller.
        /// </summary>
        void SetBorderColors(Ralnono.Reporting.Cell[] cells, Color color)
        {
            Ralnono.Reporting.Cell.SetBorderColor(cells, color);
            foreach (var cell in cells)
            {
                cell.BorderBottomColor = color;
                cell.BorderLeftColor = color;
                cell.BorderRightColor = color;
                cell.BorderTopColor = color;
            }
        }
        /// <summary>
        /// Gives the first cell a black left border and the last cell a black right border, both
        /// width 4. The writers call it on almost every row, so the form is framed by a continuous
        /// thick edge from the first header row to the last approval row.
        /// </summary>
        private void SetOuterBorders(Ralnono.Reporting.Cell[] cells)
        {
            cells[0].BorderLeftColor = Color.Black;
            cells[0].BorderLeft = true;
            cells[0].BorderLeftWidth = 4;

            cells[cells.Length - 1].BorderRightColor = Color.Black;
            cells[cells.Length - 1].BorderRight = true;
            cells[cells.Length - 1].BorderRightWidth = 4;
        }
        /// <summary>
        /// Uses a one-cell range to reach its EntireRow and sets that row's height, which
        /// SpreadsheetGear measures in points.
        /// </summary>
        void SetRowHeight(XLHelper xl, int row, int height)
        {
            SpreadsheetGear.IRange range = xl.GetRange(row, 0, row, 0);
            range.EntireRow.RowHeight = (double)height;
        }
        /// <summary>
        /// Sizes the row at RunningCell.Y, i.e. the row being built, so it has to be called before
        /// WriteTableRow for that row.
        /// </summary>
        void SetRowHeight(XLHelper xl, int height)
        {
            SetRowHeight(xl, xl.RunningCell.Y, height);
        }
        /// <summary>
        /// Clears Locked on one cell of the current row, so the cell stays editable after
        /// ProtectSheet sets ProtectContents. When cells is given, that Cell also gets a pale green
        /// background marking it as editable; a later BackgroundColor assignment on the same Cell
        /// replaces the tint. Calling it without cells changes only the lock.
        /// </summary>
        private void UnlockCell(XLHelper xl, int column, Ralnono.Reporting.Cell[] cells = null)
        {
            SpreadsheetGear.IRange range = GetRowRange(xl, column, column);
            range.Locked = false;
            if (cells != null)
                cells[column].BackgroundColor = Color.FromArgb(245, 255, 245);
        }
        /// <summary>
        /// Merges a column span of the row at RunningCell.Y on the worksheet itself. This is why
        /// writers can merge a row before WriteTableRow fills its cells.
        /// </summary>
        private void MergeCells(XLHelper xl, int firstColumn, int lastColumn)
        {
            SpreadsheetGear.IRange range = GetRowRange(xl, firstColumn, lastColumn);
            
            xl.Merge(range);
        }
        /// <summary>
        /// Range over the given columns of the row being built; callers use it for merges,
        /// unlocking and validation.
        /// </summary>
        SpreadsheetGear.IRange GetRowRange(XLHelper xl, int firstColumn, int lastColumn)
        {
            return GetRowRange(xl, xl.RunningCell.Y, firstColumn, lastColumn);
        }
        private SpreadsheetGear.IRange GetRowRange(XLHelper xl,
            int row, int firstColumn, int lastColumn)
        {
            SpreadsheetGear.IRange range = xl.GetRange(row, firstColumn, row, lastColumn);
            return range;
        }
        /// <summary>
        /// Writes one complete sheet for one scenario, starting from its top-left cell.
        /// </summary>
        private void WriteScenarioSheet(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario)
        {
            // Every recorded address is cleared so no formula on this sheet picks up a cell from
            // the previous one. Row positions differ between sheets: the initiating-event rows are
            // skipped without a threat, and the number of barrier rows follows the control counts.
            targetValueAddress = "";
            threatBarrierCountAddress = "";
            consequenceBarrierCountAddress = "";
            totalBarrierCountAddress = "";
            mitigatedFrequencyAddress = "";
            criticalityAddress = "";
            tolerableFrequencyAddress = "";
            conclusionAddress = "";

            // Index i holds matrix i+1. WriteScenarioSection relies on this to place
            // assessments[0..3] in columns 2 to 5 under the matrix names of the row above.
            var assessments = new List<LopaExcelReport.MatrixAssessment>();
            assessments.Add(new LopaExcelReport.MatrixAssessment(scenario, 0));
            assessments.Add(new LopaExcelReport.MatrixAssessment(scenario, 1));
            assessments.Add(new LopaExcelReport.MatrixAssessment(scenario, 2));
            assessments.Add(new LopaExcelReport.MatrixAssessment(scenario, 3));

            // Runs before any row is written; the writers then read CsqCrit, ThtCurInit,
            // ThtCurEnFac, BarrOnThtCurTot, BarrOnCsqCurTot, CsqCurCondmod and CsqCurFreq from the
            // scenario.
            scenario.Calculate();
            // The writers treat RunningCell.Y as the row being built and, after WriteTableRow, Y -
            // 1 as the row just written.
            xl.RunningCell = new Point(0, 0);

            // The order is fixed because later writers use addresses recorded earlier.
            // WriteScenarioSection records the target, criticality and tolerable cells;
            // WriteLayersSection records the counts, the total and the mitigated frequency;
            // WriteConclusion reads them all. ProtectSheet must come last, after every UnlockCell.
            WriteHeader(xl, caseFile, hazard, scenario, assessments);
            WriteScenarioSection(xl, caseFile, hazard, scenario, assessments);
            WriteScenarioDescription(xl, caseFile, hazard, scenario, assessments);
            WriteLayersSection(xl, caseFile, hazard, scenario, assessments);
            WriteConclusion(xl, caseFile, hazard, scenario, assessments);
            WriteActions(xl, caseFile, hazard, scenario, assessments);
            WriteApproval(xl, caseFile, hazard, scenario, assessments);
            ProtectSheet(xl, caseFile, hazard, scenario, assessments);
        }
        /// <summary>
        /// Writes four header rows. The first is a title line with an editable merged field in
        /// columns 8 and 9; the second is a 34-point row with the report title across columns 2 to
        /// 6. The third holds today's date and the editable case file name, and the last is an
        /// 8-point spacer. Columns 0 and 1 are yellow in the last three rows.
        /// </summary>
        private void WriteHeader(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
             , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetColors(cells, Color.White, headerRed);
            Ralnono.Reporting.Cell.SetFont(cells, boldItalic14);
            cells[0].Value = StringTable.GetResourceString(443715);
            cells[7].HorizontalAlign = HorizontalAlignment.Right;
            cells[7].Value = StringTable.GetResourceString(443734);
            cells[8].Font = regular12;
            cells[8].HorizontalAlign = HorizontalAlignment.Left;
            cells[8].ForegroundColor = inputColor;
            cells[8].Value = "";
            // Merging and unlocking act on the worksheet row at RunningCell.Y, so they are issued
            // before WriteTableRow writes this row. Unlocking without cells leaves this field
            // without the green tint.
            MergeCells(xl, 8, 9);
            
            UnlockCell(xl, 8);

            
            SetOuterBorders(cells);
            // Top borders of width 4 start the frame that SetOuterBorders continues down both
            // sides.
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4, Color.Black);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Bottom);
            Ralnono.Reporting.Cell.SetColors(cells, Color.White, headerRed);
            cells[0].BackgroundColor = yellowFill;
            cells[0].ForegroundColor = Color.Black;
            cells[0].Font = italic11;
            cells[0].Value = StringTable.GetResourceString(195573);
            MergeCells(xl, 0, 1);
            
            cells[2].Font = titleFont;
            cells[2].Value = StringTable.GetResourceString(443749);
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            MergeCells(xl, 2, 6);
            SetRowHeight(xl, 34);
            SetOuterBorders(cells);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Bottom);
            Ralnono.Reporting.Cell.SetColors(cells, Color.White, headerRed);
            cells[0].BackgroundColor = yellowFill;
            cells[0].ForegroundColor = Color.Black;
            cells[0].Font = italic11;
            // The date is the moment the report runs, shown through DateFormat, in the merged
            // yellow block of columns 0 and 1.
            cells[0].Value = System.DateTime.Now;
            cells[0].FormatString = DateFormat;
            MergeCells(xl, 0, 1);
            
            cells[2].Font = boldItalic16;
            cells[2].Value = StringTable.GetResourceString(443808);
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            MergeCells(xl, 2, 6);
            cells[7].Font = boldItalic14;
            cells[7].HorizontalAlign = HorizontalAlignment.Right;
            cells[7].Value = StringTable.GetResourceString(443835);
            cells[8].Font = regular12;
            cells[8].ForegroundColor = inputColor;
            // Column 8 starts with the CaseFileName set in GenerateReport but is unlocked, so the
            // user can overwrite it.
            cells[8].Value = xl.CaseFileName;
            cells[8].HorizontalAlign = HorizontalAlignment.Left;
            MergeCells(xl, 8, 9);
            UnlockCell(xl, 8);
            SetOuterBorders(cells);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Bottom);
            Ralnono.Reporting.Cell.SetColors(cells, Color.White, headerRed);
            cells[0].BackgroundColor = yellowFill;
            cells[1].BackgroundColor = yellowFill;
            SetOuterBorders(cells);
            
            
            // Explicit-row overload on the current row, giving an 8-point spacer under the header.
            SetRowHeight(xl, xl.RunningCell.Y, 8);
            xl.WriteTableRow(cells);
        }
        /// <summary>
        /// Writes the scenario section. After a full-width title come a row with the group and
        /// three editable fields, the hazard row, and a row with the target value and the matrix
        /// names. Then come a row of per-matrix assessments with the criticality frequency, and a
        /// row with the top category's description and the tolerable frequency.
        /// </summary>
        private void WriteScenarioSection(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
             , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 4);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, sectionGray);
            SetOuterBorders(cells);
            // Merging columns 0 to 9 makes the section title span the whole form.
            MergeCells(xl, 0, 9);
            cells[0].Font = bold14;
            cells[0].Value = StringTable.GetResourceString(443854);
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(443899)).ToUpper();
            cells[0].BorderRight = false;
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 3;
            cells[1].ForegroundColor = inputColor;
            // Assumes the hazard's Parent is a BowTieGroup; the cast throws InvalidCastException
            // for any other parent type.
            cells[1].Value = ((BowTieGroup)hazard.Parent).Text;
            cells[2].Value = StringTable.GetResourceString(443932);
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].ForegroundColor = inputColor;
            
            cells[3].Value = "";
            // Column 3 is an editable blank whose entries are restricted to the
            // ValidationListSource list by the validation added next.
            UnlockCell(xl, 3, cells);
            var range = GetRowRange(xl, 3, 3);
            AddListValidation(range, ValidationListSource);
            cells[4].Value = StringTable.GetResourceString(443959);
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            cells[5].ForegroundColor = inputColor;
            
            cells[5].Value = "";
            cells[5].BorderRight = true;
            cells[5].BorderRightWidth = 1;
            UnlockCell(xl, 5, cells);
            cells[6].Value = StringTable.GetResourceString(443990);
            cells[7].ForegroundColor = inputColor;
            
            cells[7].Value = "";
            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            cells[8].BorderRightColor = Color.Black;
            // Columns 7 and 8 form one editable field; the right border on cell 8 keeps the merged
            // block's right edge visible.
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 7, cells);           
            FormatCommentCell(cells);
            UnlockCell(xl, 9, cells);
            SetOuterBorders(cells);
            SetRowHeight(xl, 40);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(326053)).ToUpper();
            cells[0].BorderRight = false;
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].BorderLeft = false;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 3;
            cells[1].ForegroundColor = inputColor;
            // Hazard code and name joined by a separator resource; Trim strips whitespace left at
            // either end of the joined text.
            cells[1].Value = (hazard.Code + StringTable.GetResourceString(3451) + hazard.Name).Trim();
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(444001);
            cells[5].BorderRightColor = Color.Black;
            cells[5].BorderRight = true;
            cells[5].BorderRightWidth = 1;
            MergeCells(xl, 2, 5);
            cells[6].HorizontalAlign = HorizontalAlignment.Center;
            cells[6].Value = StringTable.GetResourceString(444050);
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 6, 8);
            SetOuterBorders(cells);
            SetRowHeight(xl, 80);
            FormatCommentCell(cells);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            cells[0].Value = StringTable.GetResourceString(444101);
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].ForegroundColor = inputColor;
            cells[1].BorderRight = true;
            cells[1].BorderRightColor = Color.Black;
            cells[1].BorderRightWidth = 2;
            cells[1].Value = "";
            UnlockCell(xl, 1, cells);


            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].BackgroundColor = greenFill;
            cells[2].BorderRight = true;
            cells[2].BorderRightColor = Color.Black;
            cells[2].BorderBottomColor = Color.Gray;
            cells[2].BorderRightWidth = 1;
            // The four matrix names in columns 2 to 5 line up with assessments[0..3] in the next
            // row.
            cells[2].Value = caseFile.RiskMatrix1.MatrixName;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].BackgroundColor = greenFill;
            cells[3].BorderRight = true;
            cells[3].BorderRightColor = Color.Black;
            cells[3].BorderBottomColor = Color.Gray;
            cells[3].BorderRightWidth = 1;
            cells[3].Value = caseFile.RiskMatrix2.MatrixName;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].BackgroundColor = greenFill;
            cells[4].BorderRight = true;
            cells[4].BorderRightColor = Color.Black;
            cells[4].BorderBottomColor = Color.Gray;
            cells[4].BorderRightWidth = 1;
            cells[4].Value = caseFile.RiskMatrix3.MatrixName;
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            cells[5].BackgroundColor = greenFill;
            cells[5].BorderRight = true;
            cells[5].BorderRightColor = Color.Black;
            cells[5].BorderBottomColor = Color.Gray;
            cells[5].BorderRightWidth = 1;
            cells[5].Value = caseFile.RiskMatrix4.MatrixName;
            cells[6].HorizontalAlign = HorizontalAlignment.Left;
            cells[6].Value = StringTable.GetResourceString(444130);

            cells[7].Font = bold14;
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            cells[7].ForegroundColor = inputColor;
            // The starting target value is shown in a resource number format and can be edited;
            // the helper-cell formula in WriteBarriers reads it through targetValueAddress.
            cells[7].Value = 5;
            cells[7].XLNumberFormat = StringTable.GetResourceString(54506);
            UnlockCell(xl, 7, cells);

            // Captured before MergeCells(xl, 7, 8), so the address names the merged block's
            // top-left cell, which holds the value.
            targetValueAddress = GetCellAddress(xl, 7);

            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            cells[9].Value = "";
            SetOuterBorders(cells);
            SetRowHeight(xl, 40);

            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            cells[0].Value = StringTable.GetResourceString(444195);
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].ForegroundColor = inputColor;
            cells[1].BorderRight = true;
            cells[1].BorderRightColor = Color.Black;
            cells[1].BorderRightWidth = 2;
            cells[1].Value = "";
            UnlockCell(xl, 1, cells);

            // Each of columns 2 to 5 shows its matrix's display code in the category's text and
            // fill colors. Without a category the cell keeps the input color and gets no value.
            var assessment = assessments[0];

            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Font = bold12;
            cells[2].BorderRight = true;
            cells[2].BorderRightColor = Color.Black;
            cells[2].BorderRightWidth = 1;
            cells[2].ForegroundColor = inputColor;
            if (assessment.HasCategory)
            {
                cells[2].ForegroundColor = assessment.Category.TextColor;
                cells[2].BackgroundColor = assessment.Category.Color;
                cells[2].Value = assessment.DisplayCode;
            }
            assessment = assessments[1];
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].Font = bold12;
            cells[3].BorderRight = true;
            cells[3].BorderRightColor = Color.Black;
            cells[3].BorderRightWidth = 1;
            cells[3].ForegroundColor = inputColor;
            if (assessment.HasCategory)
            {
                cells[3].ForegroundColor = assessment.Category.TextColor;
                cells[3].BackgroundColor = assessment.Category.Color;
                cells[3].Value = assessment.DisplayCode;
            }
            assessment = assessments[2];
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Font = bold12;
            cells[4].BorderRight = true;
            cells[4].BorderRightColor = Color.Black;
            cells[4].BorderRightWidth = 1;
            cells[4].ForegroundColor = inputColor;
            if (assessment.HasCategory)
            {
                cells[4].ForegroundColor = assessment.Category.TextColor;
                cells[4].BackgroundColor = assessment.Category.Color;
                cells[4].Value = assessment.DisplayCode;
            }
            assessment = assessments[3];
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            cells[5].Font = bold12;
            cells[5].BorderRight = true;
            cells[5].BorderRightColor = Color.Black;
            cells[5].BorderRightWidth = 1;
            cells[5].ForegroundColor = inputColor;
            if (assessment.HasCategory)
            {
                cells[5].ForegroundColor = assessment.Category.TextColor;
                cells[5].BackgroundColor = assessment.Category.Color;
                cells[5].Value = assessment.DisplayCode;
            }
            cells[6].HorizontalAlign = HorizontalAlignment.Left;
            // The label lists only the matrices that actually have a category, through
            // GetMatrixNames.
            cells[6].Value = string.Format(StringTable.GetResourceString(444220)
                    , GetMatrixNames(assessments));
            cells[7].Font = bold14;
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            cells[7].ForegroundColor = inputColor;
            // If CsqCrit is zero or negative the cell holds SetFrequencyValue's text, and the
            // conclusion formulas that read criticalityAddress then see text.
            SetFrequencyValue(cells[7], scenario.CsqCrit);
            criticalityAddress = GetCellAddress(xl, 7);
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            cells[9].Value = "";
            SetOuterBorders(cells);
            SetRowHeight(xl, 60);


            xl.WriteTableRow(cells);


            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            SetOuterBorders(cells);
            cells[0].Value = StringTable.GetResourceString(444299);
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].ForegroundColor = inputColor;
            cells[1].BorderRight = true;
            cells[1].BorderRightColor = Color.Black;
            cells[1].BorderRightWidth = 2;
            cells[1].Value = "";
            UnlockCell(xl, 1, cells);

            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Font = bold14;
            cells[2].ForegroundColor = Color.Black;
            cells[2].BorderRight = true;
            cells[2].BorderRightColor = Color.Black;
            cells[2].BorderRightWidth = 2;
            UnlockCell(xl, 2, cells);
            // The description of the category ranked first by AssessmentComparer spans columns 2
            // to 5. With no categorised assessment the block stays empty but editable.
            var worst = GetWorstAssessment(assessments);
            
            if (worst.HasCategory)
            {
                string description = worst.Category.Description;
                cells[2].Value = description;
            }
            cells[2].Borders = true;
            cells[5].Borders = true;
            MergeCells(xl, 2, 5);
            cells[5].BorderRight = true;
            cells[5].BorderRightColor = Color.Black;
            cells[5].BorderRightWidth = 1;
            cells[6].HorizontalAlign = HorizontalAlignment.Left;
            cells[6].Value = StringTable.GetResourceString(444372);
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            // The starting tolerable frequency is 1e-6 in scientific format. The cell is editable,
            // and the conclusion formulas read it through tolerableFrequencyAddress.
            cells[7].Value = 0.000001; 
            cells[7].XLNumberFormat = ScientificFormat;

            cells[7].ForegroundColor = inputColor;

            tolerableFrequencyAddress = GetCellAddress(xl, 7);

            UnlockCell(xl, 7, cells);            
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            cells[9].Value = "";
            SetRowHeight(xl, 60);


            xl.WriteTableRow(cells);
        }

        /// <summary>
        /// Writes the scenario description section: a title row, then three rows whose label in
        /// columns 0 and 1 is merged vertically. They hold the threat text; the threat, top event
        /// and consequence names; and the threat's initial frequency with two editable fields.
        /// </summary>
        private void WriteScenarioDescription(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 4);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, sectionGray);
            SetOuterBorders(cells);
            MergeCells(xl, 0, 9);
            cells[0].Font = bold14;
            cells[0].Value = StringTable.GetResourceString(444417);
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);





            // Captured before the three rows are written, covering rows Y to Y+2 in columns 0 and
            // 1. It is merged only after the third row, so the label written into the first row
            // spans all three.
            SpreadsheetGear.IRange mergeRange = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y + 2, 1);


            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetBorderColors(cells, Color.Black);
            SetOuterBorders(cells);
            cells[0].Font = bold12;
            cells[0].Value = StringTable.GetResourceString(444454);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[2].Font = regular12;
            cells[2].ForegroundColor = inputColor;
            cells[2].VerticalAlign = VerticalAlignment.Top;
            // Empty without a threat; otherwise the threat text and description joined by a
            // separator resource and trimmed.
            cells[2].Value = scenario.Threat == null ? "" : (scenario.Threat.Text + StringTable.GetResourceString(5159) + scenario.Threat.Description).Trim();
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            UnlockCell(xl, 2, cells);
            MergeCells(xl, 2, 8);
            FormatCommentCell(cells);
            UnlockCell(xl, 9, cells);

            SetRowHeight(xl, 90);

            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            SetOuterBorders(cells);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(444515);
            cells[3].BorderRight = true;
            cells[3].BorderRightWidth = 1;
            cells[3].BorderRightColor = Color.Black;
            cells[3].Font = regular11;
            cells[3].ForegroundColor = inputColor;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            // Threat, top event and consequence names each sit in their own editable cell, seeded
            // from the case file.
            cells[3].Value = scenario.Threat == null ? "" : scenario.Threat.Text;
            UnlockCell(xl, 3, cells);
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Value = StringTable.GetResourceString(444530);
            cells[5].BorderRight = true;
            cells[5].BorderRightWidth = 1;
            cells[5].BorderRightColor = Color.Black;
            cells[5].ForegroundColor = inputColor;
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            cells[5].Value = hazard.TopEvent;
            UnlockCell(xl, 5, cells);
            cells[6].HorizontalAlign = HorizontalAlignment.Center;
            cells[6].Value = StringTable.GetResourceString(444551);
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            cells[7].Value = scenario.Consequence.Text;
            cells[7].ForegroundColor = inputColor;
            UnlockCell(xl, 7, cells);
            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 60);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.DarkGray);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            SetOuterBorders(cells);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(444576);
            cells[3].BorderRight = true;
            cells[3].BorderRightWidth = 1;
            cells[3].BorderRightColor = Color.Black;
            cells[3].Font = regular11;
            cells[3].ForegroundColor = inputColor;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            // Shows the threat's initial frequency; zero or less appears as SetFrequencyValue's
            // text.
            SetFrequencyValue(cells[3], scenario.ThtCurInit);
            cells[3].Font = regular11;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Value = StringTable.GetResourceString(444623);
            cells[5].BorderRight = true;
            cells[5].BorderRightWidth = 1;
            cells[5].BorderRightColor = Color.Black;
            cells[5].ForegroundColor = inputColor;
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            UnlockCell(xl, 5, cells);
            cells[6].HorizontalAlign = HorizontalAlignment.Center;
            cells[6].Value = StringTable.GetResourceString(444664);
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            cells[7].ForegroundColor = inputColor;

            // Column 7 gets the same list validation as the group row and is left blank for the
            // user to choose.
            SpreadsheetGear.IRange range = GetRowRange(xl, 7, 7);
            AddListValidation(range, ValidationListSource);
            UnlockCell(xl, 7, cells);

            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            UnlockCell(xl, 9, cells);
            SetRowHeight(xl, 60);
            xl.WriteTableRow(cells);
            // Merges the label block captured above now that all three of its rows exist.
            xl.Merge(mergeRange);
        }

        /// <summary>
        /// Writes the column headings of the protection layers table. The initiating-event block
        /// follows only when the scenario has a threat; the barrier block is always written and
        /// records the count and frequency addresses.
        /// </summary>
        private void WriteLayersSection(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
          , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].Value = StringTable.GetResourceString(444719);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].Value = StringTable.GetResourceString(444768);
            cells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(391796)).ToUpper();
            cells[4].Value = StringTable.GetResourceString(444795);
            cells[5].Value = StringTable.GetResourceString(444840);
            MergeCells(xl, 5, 6);
            cells[7].Value = StringTable.GetResourceString(444895);
            MergeCells(xl, 7, 8);

            SetRowHeight(xl, 50);
            xl.WriteTableRow(cells);
            if (scenario.Threat != null)
                WriteInitiatingEvent(xl, caseFile, hazard, scenario, assessments);
            WriteBarriers(xl, caseFile, hazard, scenario);
        }

        /// <summary>
        /// Writes a sub-heading and three rows: initial frequency with the threat's comments,
        /// enabling factor, and their product. It is only called when scenario.Threat is non-null,
        /// which the LP_ThreatComments read relies on.
        /// </summary>
        private void WriteInitiatingEvent(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, lightBlueFill);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            cells[0].Value = StringTable.GetResourceString(444910);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[1].BorderRight = false;
            cells[2].BorderLeft = false;
            MergeCells(xl, 0, 1);
            MergeCells(xl, 2, 8);
            cells[8].BorderRight = false;
            cells[9].BorderLeft = false;
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Gray);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(444973);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].ForegroundColor = inputColor;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(2201);
            cells[2].BorderRightColor = Color.Black;
            cells[3].ForegroundColor = inputColor;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].BorderRightColor = Color.Black;
            cells[3].Value = StringTable.GetResourceString(2201);
            cells[4].ForegroundColor = inputColor;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].BorderRightColor = Color.Black;
            cells[4].Font = bold12;
            // Bold frequency cell in column 4, the column the layers table uses for every
            // frequency and PFD value.
            SetFrequencyValue(cells[4], scenario.ThtCurInit);
            cells[5].ForegroundColor = inputColor;
            cells[5].BorderRightColor = Color.Black;
            cells[5].BorderRightWidth = 1;
            cells[5].BorderRight = true;
            cells[5].Value = scenario.Threat.LP_ThreatComments;
            UnlockCell(xl, 5, cells);
            cells[6].BorderRightColor = Color.Black;
            cells[7].BorderLeftColor = Color.Black;
            cells[7].ForegroundColor = inputColor;
            cells[7].Value = "";
            UnlockCell(xl, 7, cells);
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 25);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Gray);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445020);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].ForegroundColor = inputColor;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(2201);
            cells[2].BorderRightColor = Color.Black;
            cells[3].ForegroundColor = inputColor;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].BorderRightColor = Color.Black;
            cells[3].Value = StringTable.GetResourceString(2201);
            cells[4].ForegroundColor = inputColor;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].BorderRightColor = Color.Black;
            cells[4].Font = bold12;

            SetFrequencyValue(cells[4], scenario.ThtCurEnFac);
            cells[5].ForegroundColor = inputColor;
            UnlockCell(xl, 5, cells);
            cells[6].BorderRightColor = Color.Black;
            // Merges columns 5 and 6 of the previous row and this row into one block, so the
            // threat comments written one row up fill both rows. Y - 1 is the row just written and
            // Y the row being built.
            SpreadsheetGear.IRange mergeRange = xl.GetRange(xl.RunningCell.Y - 1, 5
                , xl.RunningCell.Y, 6);
            xl.Merge(mergeRange);
            cells[7].ForegroundColor = inputColor;
            cells[7].Value = "";
            UnlockCell(xl, 7, cells);
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 25);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            SetBorderColors(cells, Color.Gray);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 2, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445071);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].ForegroundColor = inputColor;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = StringTable.GetResourceString(2201);
            cells[2].BorderRightColor = Color.Black;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].BorderRightColor = Color.Black;
            cells[3].ForegroundColor = inputColor;
            cells[3].Value = StringTable.GetResourceString(2201);
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].BorderRightColor = Color.Black;
            cells[4].Font = bold12;
            cells[4].BackgroundColor = greenFill;

            // Product of the initial frequency and the enabling factor. 0.1 × 0.5 = 0.05 keeps the
            // default format, while 0.01 × 0.1 = 0.001 gets scientific format. If either is zero
            // the product is zero and SetFrequencyValue writes its text.
            double enablingFrequency = scenario.ThtCurInit * scenario.ThtCurEnFac;
            SetFrequencyValue(cells[4], enablingFrequency);
            cells[5].ForegroundColor = inputColor;
            UnlockCell(xl, 5, cells);
            cells[6].ForegroundColor = inputColor;
            cells[6].BorderRightColor = Color.Black;
            MergeCells(xl, 5, 6);

            cells[7].ForegroundColor = inputColor;
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 7, cells);

            // Unlocked without passing cells, so column 9 on this row gets no green tint, unlike
            // column 9 on the rows above.
            UnlockCell(xl, 9);
            FormatCommentCell(cells);
            SetRowHeight(xl, 25);
            xl.WriteTableRow(cells);
        }
        /// <summary>
        /// Writes the threat barrier list and its total row, the consequence barrier list and its
        /// total row, a conditional-modifier row and the final mitigated-frequency row. It then
        /// sets three formulas that tie the count cells to the hidden helper cell. Barrier rows are
        /// numbered from 1 separately in each list.
        /// </summary>
        private void WriteBarriers(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            )
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, lightBlueFill);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 2);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445110);
            cells[1].BorderRight = false;
            cells[2].BorderLeft = false;
            MergeCells(xl, 0, 1);
            MergeCells(xl, 2, 8);
            cells[8].BorderRight = false;
            cells[9].BorderLeft = false;

            SetRowHeight(xl, 30);

            xl.WriteTableRow(cells);

            // Threat barriers are listed only when a threat exists. The total row below is written
            // either way, so threatBarrierCountAddress is always recorded.
            if (scenario.Threat != null)
            {
                for (var i = 0; i < scenario.Threat.BowTieControls.Count; i++)
                    WriteBarrierRow(xl, caseFile, hazard
                    , scenario, scenario.Threat.BowTieControls[i], i);
            }



            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445151);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            // The count starts at 0 and is editable; the total-count and helper formulas read it.
            cells[3].Value = 0;
            cells[3].ForegroundColor = inputColor;
            cells[3].Font = bold12;
            UnlockCell(xl, 3, cells);
            threatBarrierCountAddress = GetCellAddress(xl, 3);
            cells[4].Font = bold12;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].BackgroundColor = greenFill;
            // Combined value for the threat barriers, taken from the scenario's calculation and
            // shown on green fill.
            SetFrequencyValue(cells[4], scenario.BarrOnThtCurTot);
            cells[5].ForegroundColor = inputColor;
            cells[6].BorderRightColor = Color.Black;
            UnlockCell(xl, 5, cells);
            MergeCells(xl, 5, 6);
            cells[7].ForegroundColor = inputColor;
            cells[8].BorderRightColor = Color.Black;
            UnlockCell(xl, 7, cells);
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, lightBlueFill);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 2);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445170);
            cells[1].BorderRight = false;
            cells[2].BorderLeft = false;
            MergeCells(xl, 0, 1);
            MergeCells(xl, 2, 8);
            cells[8].BorderRight = false;
            cells[9].BorderLeft = false;
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            // Consequence is read without a null check, here and in the other writers, so every
            // scenario passed in must have one.
            for (var i = 0; i < scenario.Consequence.BowTieControls.Count; i++)
                WriteBarrierRow(xl, caseFile, hazard
                , scenario, scenario.Consequence.BowTieControls[i], i);


            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445213);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].Value = 0;

            // Recorded on the row being built, before WriteTableRow, so it points at this row's
            // column 3.
            consequenceBarrierCountAddress = GetCellAddress(xl, 3);

            cells[3].ForegroundColor = inputColor;
            cells[3].Font = bold12;
            UnlockCell(xl, 3, cells);
            cells[4].Font = bold12;
            cells[4].BackgroundColor = greenFill; 
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            SetFrequencyValue(cells[4], scenario.BarrOnCsqCurTot);
            cells[5].ForegroundColor = inputColor;
            UnlockCell(xl, 5, cells);
            cells[6].BorderRightColor = Color.Black;
            MergeCells(xl, 5, 6);
            cells[7].ForegroundColor = inputColor;
            UnlockCell(xl, 7, cells);
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            FormatCommentCell(cells);
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 2, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445232);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].ForegroundColor = inputColor;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Value = "";
            cells[3].Font = bold12;
            cells[3].ForegroundColor = inputColor;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].Value = StringTable.GetResourceString(2201);
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].ForegroundColor = inputColor;
            cells[4].Font = bold12;
            // Conditional-modifier value from the scenario; it is written as a frequency, so zero
            // shows as text.
            SetFrequencyValue(cells[4], scenario.CsqCurCondmod);
            UnlockCell(xl, 5, cells);
            cells[5].ForegroundColor = inputColor;
            cells[6].BorderRightColor = Color.Black;
            MergeCells(xl, 5, 6);
            cells[7].ForegroundColor = inputColor;
            cells[8].BorderRightColor = Color.Black;
            UnlockCell(xl, 7, cells);
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 30);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 2, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(445295);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].BorderRightColor = Color.DarkGray;
            UnlockCell(xl, 2, cells);
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].Font = bold16;
            // Left empty; the count formula is written into this cell once the row exists.
            cells[3].Value = null;
            totalBarrierCountAddress = GetCellAddress(xl, 3);
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Font = bold16;
            cells[4].ForegroundColor = Color.Red;
            // CsqCurFreq is shown in red, and its address feeds both conclusion formulas.
            SetFrequencyValue(cells[4], scenario.CsqCurFreq);
            mitigatedFrequencyAddress = GetCellAddress(xl, 4);
            cells[5].ForegroundColor = inputColor;
            cells[5].Font = regular12;
            cells[6].BorderRightColor = Color.Black;
            MergeCells(xl, 5, 6);
            UnlockCell(xl, 5, cells);
            cells[7].ForegroundColor = inputColor;
            cells[7].Font = regular12;
            cells[8].BorderRightColor = Color.Black;
            UnlockCell(xl, 7, cells);
            MergeCells(xl, 7, 8);

            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 50);
            xl.WriteTableRow(cells);

            // After WriteTableRow the last row is Y - 1. Its column 3 receives a formula combining
            // the threat and consequence count cells.
            SpreadsheetGear.IRange range = xl.GetRange(xl.RunningCell.Y - 1, 3
                , xl.RunningCell.Y - 1, 3);
            string countFormula = StringTable.GetResourceString(159814) + threatBarrierCountAddress + StringTable.GetResourceString(404033) + consequenceBarrierCountAddress;
            range.Formula = countFormula;

            // Built from the total count, target value and both count addresses, so it must be
            // written after all four are recorded. The helper cell sits at the fixed
            // helperCellAddress on the active sheet.
            SpreadsheetGear.IRange helperRange = GetNamedRange(xl, helperCellAddress);
            helperRange.Formula = StringTable.GetResourceString(445386) + totalBarrierCountAddress + StringTable.GetResourceString(187330) + targetValueAddress + StringTable.GetResourceString(445395) + threatBarrierCountAddress + StringTable.GetResourceString(157720) + consequenceBarrierCountAddress + StringTable.GetResourceString(445434);
            // Column 2 of the last row gets a formula reading the helper cell. It was unlocked
            // before the row was written, and setting Formula replaces its contents.
            range = xl.GetRange(xl.RunningCell.Y - 1, 2, xl.RunningCell.Y - 1, 2);

            range.Formula = StringTable.GetResourceString(445386) + helperCellAddress + StringTable.GetResourceString(445485);
        }

        /// <summary>
        /// Writes one barrier row. The label prefix depends on whether the control's parent is a
        /// Consequence; the row then holds the control text and the effectiveness text, blank when
        /// unset. It also holds the PFD from LopaUtils.BarrierPfd and the control's comments. index
        /// is 0-based and shown plus one, so each list starts at 1.
        /// </summary>
        private void WriteBarrierRow(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , BowTieControl control, int index)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            string prefix = StringTable.GetResourceString(445631);
            if (control.Parent is Consequence)
                prefix = StringTable.GetResourceString(445636);
            string label = prefix + StringTable.GetResourceString(3451) + (index+1).ToString();
            cells[0].Value = label;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].ForegroundColor = inputColor;
            cells[2].BorderRightColor = Color.Black;
            cells[2].Value = control.Text;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].ForegroundColor = inputColor;
            cells[3].BorderRightColor = Color.Black;
            cells[3].Value = control.Effectiveness.IsNullValue ? "" : control.Effectiveness.Text;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].ForegroundColor = inputColor;
            cells[4].BorderRightColor = Color.Black;
            // The PFD goes through SetFrequencyValue, so a zero or negative PFD appears as text
            // and values under 0.01 use scientific format.
            var pfd = LopaUtils.BarrierPfd(control);
            SetFrequencyValue(cells[4], pfd);
            cells[5].ForegroundColor = inputColor;
            cells[5].BorderRightColor = Color.Black;
            cells[5].Value = control.LP_Comments;
            UnlockCell(xl, 5, cells);
            cells[6].BorderRightColor = Color.Black;
            MergeCells(xl, 5, 6);
            cells[7].ForegroundColor = inputColor;
            cells[7].BorderRightColor = Color.Black;
            cells[7].Value = "";
            UnlockCell(xl, 7, cells);
            cells[8].BorderRightColor = Color.Black;
            MergeCells(xl, 7, 8);
            UnlockCell(xl, 9, cells);
            FormatCommentCell(cells);
            SetRowHeight(xl, 35);
            xl.WriteTableRow(cells);
        }

        /// <summary>
        /// Writes the conclusion block. It has a header whose column 2 holds a formula over the
        /// mitigated, tolerable and criticality frequencies, a large free-text row, and a decision
        /// row with a list-validated choice. Formulas and conditional formats are attached after
        /// each row is written and refer back through the recorded addresses.
        /// </summary>
        private void WriteConclusion(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {

            SpreadsheetGear.IRange range = null;
   
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].Font = bold12;
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Value = StringTable.GetResourceString(445641);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].Font = bold16;
            cells[2].ForegroundColor = Color.Black;
            // conditionCell is never written to the sheet. It only carries the bold flag and text
            // color that AddConditionalFormat copies into both conditional formats in this
            // section; its background is not applied.
            Ralnono.Reporting.Cell conditionCell = new Ralnono.Reporting.Cell();
            conditionCell.Font = bold16;
            conditionCell.ForegroundColor = headerRed;
            conditionCell.BackgroundColor = headerGray;
            SpreadsheetGear.IRange range0 = GetRowRange(xl, 2, 2);
            AddConditionalFormat(xl, range0, StringTable.GetResourceString(445684), conditionCell);
            // Recorded before merging columns 2 to 4, so it names the top-left cell that receives
            // the formula below.
            conclusionAddress = GetCellAddress(xl, 2);
            
            cells[4].BorderRight = true;
            cells[4].BorderRightColor = Color.Black;
            cells[4].BorderRightWidth = 1;
            MergeCells(xl, 2, 4);
            cells[5].BorderLeft = false;
            cells[5].Font = bold12;
            cells[5].HorizontalAlign = HorizontalAlignment.Left;
            cells[5].Value = StringTable.GetResourceString(445701) + GetMatrixNames(assessments);
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 5, 8);
            SetRowHeight(xl, 50);
            xl.WriteTableRow(cells);

            // The formula goes into the header row just written (Y - 1). It combines the helper
            // cell with comparisons of the mitigated frequency against the tolerable and
            // criticality cells, replacing any value in that cell.
            range = xl.GetRange(xl.RunningCell.Y - 1, 2
                , xl.RunningCell.Y - 1, 2);
            string formula = StringTable.GetResourceString(445386) + (helperCellAddress) + StringTable.GetResourceString(445710) + mitigatedFrequencyAddress + StringTable.GetResourceString(445753) + tolerableFrequencyAddress + StringTable.GetResourceString(445758) + mitigatedFrequencyAddress + StringTable.GetResourceString(187333) + tolerableFrequencyAddress + StringTable.GetResourceString(6152) + mitigatedFrequencyAddress + StringTable.GetResourceString(445753) + criticalityAddress + StringTable.GetResourceString(445795) + mitigatedFrequencyAddress + StringTable.GetResourceString(187333) + criticalityAddress + StringTable.GetResourceString(445834);
            range.Formula = formula;

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Font = regular14;
            cells[0].Value = StringTable.GetResourceString(445909);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].VerticalAlign = VerticalAlignment.Top;
            cells[2].Font = regular12;
            cells[2].ForegroundColor = inputColor;
            cells[2].Value = "";
            UnlockCell(xl, 2, cells);            
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 2, 8);
            FormatCommentCell(cells);
            SetRowHeight(xl, 100);
            xl.WriteTableRow(cells);

            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Font = regular14;
            cells[0].Value = StringTable.GetResourceString(445956);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].BorderRight = true;
            cells[2].BorderRightColor = Color.DarkGray;
            cells[2].BorderRightWidth = 1;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            cells[2].Font = bold16;
            cells[2].ForegroundColor = System.Drawing.Color.Black;
            UnlockCell(xl, 2, cells);


            // This cell, column 2 of the decision row, receives the conclusion formula after the
            // row is written; the column 6 and 7 formulas read it.
            string decisionAddress = GetCellAddress(xl, 2);
            cells[3].BorderRight = true;
            cells[3].BorderRightColor = Color.DarkGray;
            cells[3].BorderRightWidth = 1;
            cells[3].HorizontalAlign = HorizontalAlignment.Left;
            cells[3].Font = regular12;
            cells[3].Value = StringTable.GetResourceString(446001) + GetMatrixNames(assessments);
            UnlockCell(xl, 3, cells);
            cells[4].BorderRight = false;
            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Font = regular11;
            cells[4].Value = StringTable.GetResourceString(446010);
            
            cells[5].BorderRight = true;
            cells[5].BorderRightColor = Color.DarkGray;
            cells[5].BorderRightWidth = 1;
            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            cells[5].ForegroundColor = inputColor;
            cells[5].Font = regular16;
            cells[5].Value = "";
            UnlockCell(xl, 5, cells);
            // Column 5 is the user's choice, restricted to the list from its own resource source,
            // separate from ValidationListSource.
            var choiceRange = GetRowRange(xl, 5, 5);
            AddListValidation(choiceRange, StringTable.GetResourceString(446220));
            
            xl.Merge(choiceRange);

            string choiceAddress = GetCellAddress(xl, 5);
            cells[6].BorderRight = true;
            cells[6].BorderRightColor = Color.DarkGray;
            cells[6].BorderRightWidth = 1;
            cells[6].HorizontalAlign = HorizontalAlignment.Left;
            cells[6].Font = regular12;
            UnlockCell(xl, 6, cells);

            cells[7].BorderRight = true;
            cells[7].BorderRightColor = Color.DarkGray;
            cells[7].BorderRightWidth = 1;
            cells[7].HorizontalAlign = HorizontalAlignment.Left;
            cells[7].Font = regular12;
            cells[7].Value = StringTable.GetResourceString(446233);
            UnlockCell(xl, 7, cells);
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            MergeCells(xl, 7, 8);            
            cells[9].Font = regular10;
            SetRowHeight(xl, 100);
            xl.WriteTableRow(cells);

            // The decision row just written; every formula and format below targets it.
            int row = xl.RunningCell.Y - 1;

            // Conclusion formula for column 2 of the decision row, built from the header's
            // conclusion cell and the three frequency addresses. The same conditionCell styling is
            // applied to it under a second condition.
            string conclusionFormula = StringTable.GetResourceString(445386) + conclusionAddress + StringTable.GetResourceString(446320) + conclusionAddress + StringTable.GetResourceString(446379) + mitigatedFrequencyAddress + StringTable.GetResourceString(446456) + criticalityAddress + StringTable.GetResourceString(6152) + mitigatedFrequencyAddress + StringTable.GetResourceString(446465) + criticalityAddress + StringTable.GetResourceString(446476) + criticalityAddress + StringTable.GetResourceString(2201) + tolerableFrequencyAddress + StringTable.GetResourceString(446485);
            SpreadsheetGear.IRange conclusionRange = xl.GetRange(row, 2, row, 2);
            conclusionRange.Formula = conclusionFormula;
            AddConditionalFormat(xl, conclusionRange, StringTable.GetResourceString(446540)
                , conditionCell);

            // Columns 6 and 7 get formulas driven by the decision cell and the choice in column 5.
            // Setting Formula replaces the label written into column 7 and any value in column 6.
            string column6Formula = StringTable.GetResourceString(445386) + decisionAddress + StringTable.GetResourceString(446549) + choiceAddress + StringTable.GetResourceString(446572) + decisionAddress + StringTable.GetResourceString(446697) + decisionAddress + StringTable.GetResourceString(446762);
            SpreadsheetGear.IRange range2 = xl.GetRange(row, 6, row, 6);
            range2.Formula = column6Formula;
            string column7Formula = StringTable.GetResourceString(445386) + decisionAddress + StringTable.GetResourceString(446549) + choiceAddress + StringTable.GetResourceString(446849) + decisionAddress + StringTable.GetResourceString(447059) + decisionAddress + StringTable.GetResourceString(447176);
            SpreadsheetGear.IRange range3 = xl.GetRange(row, 7, row, 7);
            range3.Formula = column7Formula;
        }

        /// <summary>
        /// Writes a header, five numbered editable rows and a final labelled row. Each has a merged
        /// free-text block in columns 2 to 6 and editable fields in columns 7 and 8.
        /// </summary>
        private void WriteActions(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Value = StringTable.GetResourceString(447318);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 1);
            cells[2].HorizontalAlign = HorizontalAlignment.Left;
            cells[2].Value = StringTable.GetResourceString(447401);
            cells[6].BorderRight = true;
            cells[6].BorderRightColor = Color.DarkGray;
            cells[6].BorderRightWidth = 1;
            MergeCells(xl, 2, 6);
            cells[7].BorderRight = true;
            cells[7].BorderRightColor = Color.DarkGray;
            cells[7].BorderRightWidth = 1;
            cells[7].Value = StringTable.GetResourceString(447551);
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            cells[8].Value = StringTable.GetResourceString(447560);
            SetRowHeight(xl, 50);
            xl.WriteTableRow(cells);
            // i runs from 1 to 5 and is written as the row number in column 0, which is unlocked
            // so the number can be changed.
            for (var i = 1; i < 6; i++)
            {
                cells = xl.GetNewCells(columnWidths);
                UnlockCell(xl, 9, cells);
                SetBorderColors(cells, Color.DarkGray);
                Ralnono.Reporting.Cell.SetBordersBottom(cells, true);
                SetOuterBorders(cells);
                Ralnono.Reporting.Cell.SetFont(cells, regular12);
                Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
                Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
                cells[0].Value = i;
                UnlockCell(xl, 0, cells);
                cells[1].BorderRight = true;
                cells[1].BorderRightWidth = 2;
                cells[1].BorderRightColor = Color.Black;
                cells[1].Value = "";
                MergeCells(xl, 0, 1);
                UnlockCell(xl, 1, cells);
                cells[2].ForegroundColor = inputColor;
                UnlockCell(xl, 2, cells);
                cells[6].BorderRight = true;
                cells[6].BorderRightColor = Color.DarkGray;
                cells[6].BorderRightWidth = 1;
                MergeCells(xl, 2, 6);
                cells[7].BorderRight = true;
                cells[7].BorderRightColor = Color.DarkGray;
                cells[7].BorderRightWidth = 1;
                cells[7].HorizontalAlign = HorizontalAlignment.Center;
                cells[7].ForegroundColor = inputColor;
                cells[7].Value = "";
                UnlockCell(xl, 7, cells);
                cells[8].BorderRight = true;
                cells[8].BorderRightColor = Color.Black;
                cells[8].BorderRightWidth = 1;
                cells[8].HorizontalAlign = HorizontalAlignment.Center;
                cells[8].ForegroundColor = inputColor;
                cells[8].Value = "";
                UnlockCell(xl, 8, cells);
                cells[9].Font = regular10;
                SetRowHeight(xl, 26);
                xl.WriteTableRow(cells);
            }
            // Closing row of the actions table, starting with a thin black top border and then the
            // same editable layout as the numbered rows.
            cells = xl.GetNewCells(columnWidths);
            UnlockCell(xl, 9, cells);
            SetBorderColors(cells, Color.DarkGray);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 1, Color.Black);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, true);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            cells[0].Value = StringTable.GetResourceString(447603);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[1].Value = "";
            MergeCells(xl, 0, 1);
            cells[2].ForegroundColor = inputColor;
            UnlockCell(xl, 2, cells);
            cells[6].BorderRight = true;
            cells[6].BorderRightColor = Color.DarkGray;
            cells[6].BorderRightWidth = 1;
            MergeCells(xl, 2, 6);
            cells[7].BorderRight = true;
            cells[7].BorderRightColor = Color.DarkGray;
            cells[7].BorderRightWidth = 1;
            cells[7].HorizontalAlign = HorizontalAlignment.Center;
            cells[7].ForegroundColor = inputColor;
            cells[7].Value = "";
            UnlockCell(xl, 7, cells);
            cells[8].BorderRight = true;
            cells[8].BorderRightColor = Color.Black;
            cells[8].BorderRightWidth = 1;
            cells[8].HorizontalAlign = HorizontalAlignment.Center;
            cells[8].ForegroundColor = inputColor;
            cells[8].Value = "";
            UnlockCell(xl, 8, cells);
            cells[9].Font = regular10;
            SetRowHeight(xl, 26);
            xl.WriteTableRow(cells);
        }
        /// <summary>
        /// Writes a full-width header, five numbered editable rows and two closing rows. Each
        /// closing row has a label, an editable column 1, the merged block of columns 2 to 7 and an
        /// editable column 9. The second prefills column 9 with the current date and closes the
        /// frame with a thick bottom border.
        /// </summary>
        private void WriteApproval(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            Ralnono.Reporting.Cell[] cells
                = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 4, Color.Black);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, bold12);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Value = StringTable.GetResourceString(447638);
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            MergeCells(xl, 0, 9);
            SetRowHeight(xl, 25);
            xl.WriteTableRow(cells);
            // Same numbered-row layout as in WriteActions, except that cell 8 gets a dark gray
            // right border instead of black.
            for (var i = 1; i < 6; i++)
            {
                cells = xl.GetNewCells(columnWidths);
                UnlockCell(xl, 9, cells);
                SetBorderColors(cells, Color.DarkGray);
                Ralnono.Reporting.Cell.SetBordersBottom(cells, true);
                SetOuterBorders(cells);
                Ralnono.Reporting.Cell.SetFont(cells, regular12);
                Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
                Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
                cells[0].Value = i;
                UnlockCell(xl, 0, cells);
                cells[1].BorderRight = true;
                cells[1].BorderRightWidth = 2;
                cells[1].BorderRightColor = Color.Black;
                cells[1].Value = "";
                MergeCells(xl, 0, 1);
                cells[2].ForegroundColor = inputColor;
                UnlockCell(xl, 2, cells);
                cells[6].BorderRight = true;
                cells[6].BorderRightColor = Color.DarkGray;
                cells[6].BorderRightWidth = 1;
                MergeCells(xl, 2, 6);
                cells[7].BorderRight = true;
                cells[7].BorderRightColor = Color.DarkGray;
                cells[7].BorderRightWidth = 1;
                cells[7].HorizontalAlign = HorizontalAlignment.Center;
                cells[7].ForegroundColor = inputColor;
                cells[7].Value = "";
                UnlockCell(xl, 7, cells);
                cells[8].BorderRight = true;
                cells[8].BorderRightColor = Color.DarkGray;
                cells[8].BorderRightWidth = 1;
                cells[8].HorizontalAlign = HorizontalAlignment.Center;
                cells[8].ForegroundColor = inputColor;
                cells[8].Value = "";
                UnlockCell(xl, 8, cells);
                cells[9].Font = regular10;
                SetRowHeight(xl, 26);
                xl.WriteTableRow(cells);
            }
            // row 1
            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 4);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular10);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].BorderRight = true;
            cells[0].BorderRightWidth = 1;
            cells[0].BorderRightColor = Color.Black;
            cells[0].Value = StringTable.GetResourceString(447651);
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[1].ForegroundColor = inputColor;
            cells[1].Value = "";
            UnlockCell(xl, 1, cells);
            cells[7].BorderRightColor = Color.Black;
            cells[7].BorderRight = true;
            cells[7].BorderRightWidth = 1;
            UnlockCell(xl, 2, cells);
            MergeCells(xl, 2, 7);
            cells[8].HorizontalAlign = HorizontalAlignment.Center;
            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            cells[8].BorderRightColor = Color.Black;
            cells[8].Value = StringTable.GetResourceString(447662);
            cells[9].HorizontalAlign = HorizontalAlignment.Center;
            cells[9].ForegroundColor = inputColor;
            cells[9].Font = bold10;
            cells[9].Value = "";
            cells[9].Font = regular10;
            UnlockCell(xl, 9, cells);
            xl.WriteTableRow(cells);

            // row 2
            cells = xl.GetNewCells(columnWidths);
            SetBorderColors(cells, Color.Black);
            Ralnono.Reporting.Cell.SetBordersTop(cells, 1);
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 1);
            SetOuterBorders(cells);
            Ralnono.Reporting.Cell.SetFont(cells, regular10);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Ralnono.Reporting.Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            Ralnono.Reporting.Cell.SetColors(cells, Color.Black, headerGray);
            cells[0].BorderRight = true;
            cells[0].BorderRightWidth = 1;
            cells[0].BorderRightColor = Color.Black;
            cells[0].Value = StringTable.GetResourceString(447681);
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].BorderRight = true;
            cells[1].BorderRightWidth = 2;
            cells[1].BorderRightColor = Color.Black;
            cells[1].ForegroundColor = inputColor;
            cells[1].Value = "";
            UnlockCell(xl, 1, cells);
            cells[7].BorderRightColor = Color.Black;
            cells[7].BorderRight = true;
            cells[7].BorderRightWidth = 1;
            MergeCells(xl, 2, 7);
            UnlockCell(xl, 2, cells);
            cells[8].HorizontalAlign = HorizontalAlignment.Center;
            cells[8].BorderRight = true;
            cells[8].BorderRightWidth = 1;
            cells[8].BorderRightColor = Color.Black;
            cells[8].Value = StringTable.GetResourceString(447692);
            cells[9].HorizontalAlign = HorizontalAlignment.Center;
            cells[9].ForegroundColor = inputColor;
            cells[9].Font = bold10;
            cells[9].Value = System.DateTime.Now;
            cells[9].FormatString = DateFormat;
            // Applied after the other borders, so the last row's bottom edge is the width-4 black
            // line that ends the form.
            Ralnono.Reporting.Cell.SetBordersBottom(cells, 4, Color.Black);
            UnlockCell(xl, 9, cells);
            xl.WriteTableRow(cells);
        }

        /// <summary>
        /// Hides the entire column holding the helper cell and turns on content protection for the
        /// active worksheet. Cells not passed through UnlockCell become read-only, while formulas
        /// in the hidden column keep feeding the visible cells. It must run after every writer on
        /// the sheet.
        /// </summary>
        private void ProtectSheet(XLHelper xl, BowTieCaseFile caseFile, Hazard hazard, ClassicScenario scenario
            , List<LopaExcelReport.MatrixAssessment> assessments)
        {
            SpreadsheetGear.IRange helperRange = GetNamedRange(xl, helperCellAddress);
            helperRange.EntireColumn.Hidden = true;
            xl.Workbook.ActiveWorksheet.ProtectContents = true;
        }
        #endregion
    }
}
