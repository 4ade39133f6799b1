/*
 * Builds a spreadsheet hazard register from a BowTie case file: groups hold hazards, each hazard
 * lists its threats and consequences, and each of those lists its controls with their escalation
 * factors. SaveWorkbook first walks the case file into a private tree of GroupNode, HazardNode2,
 * EntityNode, ControlNode and EscalationNode objects, and while doing so records which fixed
 * control columns ever hold a value. It then fixes the column widths, made of nine fixed columns
 * plus the custom columns from SetupColumns, and writes each group and each hazard on its own
 * page, with each threat or consequence as a titled block of control rows. Finally write_Footer
 * hides the fixed columns that stayed empty, and the file is saved and passed to FinishReport. All
 * write_ helpers share one XLHelper whose RunningCell.Y marks the next row to write, so a row's
 * merge range is taken before that row is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using SpreadsheetGear;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
    /// <summary>
    /// Report section that exposes its custom columns through Columns (IColumnSource) and asks the
    /// tree view filter for a BowTieGroupContainer through TvwFilterTopLevelCrit.
    /// </summary>
    public sealed class HazardRegisterReport4 : BowTieReportSectionBase, IColumnSource, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// When null, every group in the case file and every hazard in it is reported. When set,
        /// the groups come from GetBowTieGroups and buildHazardThreatControls also drops any hazard
        /// not in this list.
        /// </summary>
        public List<Hazard> SelectedHazards { get; set; }

        #region Columns

        /// <summary>
        /// Custom columns placed after the nine fixed ones: one per licensed linked child
        /// collection type, then the criticality column last. In a cell row, custom column i sits
        /// at index 9 + i.
        /// </summary>
        CellColumn[] columns;
        List<EntityChildCollectionInfo> cts;
        /// <summary>
        /// Minimum height, in points, for every control row written by write_BowTieControl.
        /// </summary>
        const int FORTYFIVEPOINTS = 45;
        CellColumn criticalityColumn = null;
        /// <summary>
        /// Stays empty until SaveWorkbook fills it. BreakPage, GetColsPlusRange and the group,
        /// hazard and risk rows size their cells and merge ranges from it, so they only work after
        /// that point.
        /// </summary>
        int[] colWidths = new int[0];
        /// <summary>
        /// Widths of the nine fixed columns: 0 control or escalation factor, 1 control under an
        /// escalation factor, 2 criticality, 3 type, 4 effectiveness, 5 category, 6 family, 7
        /// accountable, 8 verification.
        /// </summary>
        readonly int[] baseColWidths = new int[] { 19, 23, 9, 16, 9, 9, 9, 13, 50 };
        /// <summary>
        /// Grey fill shared by the control column headers and the risk assessment header cells.
        /// </summary>
        readonly Color headerBackColor = Color.FromArgb(220, 220, 220);

        public ReadOnlyCollection<CellColumn> Columns
        {
            // Wraps the live array, so callers see the same CellColumn objects the report writes
            // with, including their Visible flags.
            get { return Array.AsReadOnly(columns); }
        }

        void SetupColumns()
        {
            //get entity child collections so we can add those columns as well
            List<CellColumn> cs = new List<CellColumn>();
            // Gets the child collections that can be linked to a control. Each licensed one
            // becomes a custom column.
            var coll = Entity.GetLinkedChildCollectionInfosForType(typeof(BowTieControl));
            cts = new List<EntityChildCollectionInfo>();
            foreach (EntityChildCollectionInfo c in coll)
            {
                // Unlicensed collection types get no column and are not kept in cts.
                if (CaseContext.IsLicensedType(c.CollectionItemType))
                {
                    cts.Add(c);
                    // ColumnName is the item type's Name, which write_BowTieControl uses to find
                    // the cell and write_LinkedEntityChildControlColumn uses to find the matching
                    // collection on each control.
                    cs.Add(new CellColumn { ColumnName = c.CollectionItemType.Name, Title = CaseContext.GetPluralTypeDescription(c.CollectionItemType), Width = 40, HorizontalAlign = HorizontalAlignment.Left });
                }
            }

            // This column is told apart from the others by reference (c1 != criticalityColumn), not by
            // name. It is filled from the control's uncompleted actions.
            criticalityColumn = new CellColumn { ColumnName = "Criticality", Title = CaseContext.ToTerm("Criticality"), Width = 80, HorizontalAlign = HorizontalAlignment.Left };
            cs.Add(criticalityColumn);

            // The criticality column is always last, after the collection columns in the order
            // GetLinkedChildCollectionInfosForType returned them.
            columns = cs.ToArray();
        }
        #endregion


        /// <summary>
        /// Set by ControlColVisible while buildHazardThreatControls walks the case file, and read
        /// by write_Footer to decide which fixed columns 2 to 8 to hide.
        /// </summary>
        bool crissHasAtLeastOneValue = false;
        bool typeHasAtLeastOneValue = false;
        bool effectHasAtLeastOneValue = false;
        bool catHasAtLeastOneValue = false;
        bool famHasAtLeastOneValue = false;
        bool acctHasAtLeastOneValue = false;
        bool verHasAtLeastOneValue = false;

        #region Constructor

        /// <summary>
        /// Parameterless constructor that goes through the public one with an empty case file, so
        /// the icon and columns are still set up.
        /// </summary>
        private HazardRegisterReport4() : this(CreateEmptyCaseFile())
        {
        }

        public HazardRegisterReport4(BowTieCaseFile caseFile) : base(caseFile)
        {
            Icon = ReportIcons.table;
            // Columns must exist before the report is generated, because SaveWorkbook and every
            // row writer size their cells from columns.
            SetupColumns();
        }
        #endregion

        #region Overrides

        public override string Title
        {
            get { return ReportStrings.RptHazardRegisterTraditional_Title; }
        }

        public override string Category
        {
            get { return "Hazards"; }
        }

        public override string Description
        {
            get { return ReportStrings.RptHazardRegisterTraditional_Description; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return "Hazard Register Traditional"; }
        }

        /// <summary>
        /// All output comes from SaveWorkbook on the current case context, with the case file title
        /// as the sheet's case name.
        /// </summary>
        public override void GenerateReport()
        {
            SaveWorkbook(CaseContext, CaseFileTitle);
        }

        void BreakPage(XLHelper xl)
        {
            // A separator row: borderless cells across every column, merged into one. Callers
            // write it before inserting a horizontal page break, and write_ThreatOrConquence uses
            // it alone as a gap before each block.
            Cell[] breakCells = xl.GetNewCells(colWidths);
            Cell.SetBorders(breakCells, false);
            Cell.SetColors(breakCells, Color.Black, Color.White);
            IRange breakR = GetColsPlusRange(xl, xl.RunningCell.Y);
            xl.WriteTableRow(breakCells);
            xl.Merge(breakR);
        }

        void SaveWorkbook(BowTieCaseFile c, string caseName)
        {
            // A null case file produces no file and no FinishReport call.
            if (c == null) return;
            XLHelper xl = new XLHelper();
            // The output name gets the extension of the XLHelper's format.
            string fileName = GenerateOutputFileName() + xl.FileExtension;
            xl.SetFontBaseProperties(8);
            xl.CaseFileName = caseName;
            xl.SubTitle = Title;
            xl.MarginLeft = 500;
            xl.MarginRight = 500;

            IWorkbook workBook = xl.OpenDocument(true);
            // Set after OpenDocument and before any row is written, so every cell width is read as
            // a percentage and text wraps in all rows.
            xl.UseCellWidthPercentages = true;
            xl.UseCellTextWrapping = true;

            IList<BowTieGroup> agroups = c.BowTieGroupContainer.BowTieGroups;
            if (SelectedHazards != null) agroups = GetBowTieGroups(SelectedHazards);
            // Building the tree comes before any writing because it also sets the column
            // visibility flags that write_Footer reads at the end.
            List<GroupNode> myHazards = buildHazardThreatControls(agroups);


            List<int> widths = new List<int>();
            widths.AddRange(baseColWidths);
            //for the custom columns setup widths
            foreach (CellColumn cc in columns)
            {
                widths.Add(cc.Width);
            }
            // colWidths is the nine fixed widths followed by each custom column's Width. With two
            // licensed collection types it holds 9 + 2 + 1 = 12 entries, so full-width merges end
            // at column 11.
            colWidths = widths.ToArray();


            //groups - new page each group
            //hazards - new page each hazard
            //Threats 
            //Controls
            //Consequences 
            //Controls
            bool first = false;
            foreach (GroupNode g in myHazards)
            {
                // The first group is written straight away. Each later group first gets a
                // separator row and a page break.
                if (!first) first = true;
                else { BreakPage(xl); xl.InsertHPageBreak(); }
                write_Group(c, xl, g);
            }


            // Hides empty fixed columns only once all rows exist, since hiding works on whole
            // worksheet columns.
            write_Footer(c, xl);

            xl.SaveDocument(fileName);
            FinishReport(fileName);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            // The report needs a BowTieGroupContainer selected at the top level of the tree view
            // filter.
            get { return new TreeViewFilterTopLevelCrit { Required = new Type[] { typeof(BowTieGroupContainer) } }; }
        }

        void write_Group(BowTieCaseFile c, XLHelper xl, GroupNode group)
        {
            //Group Heading
            bool first = false;
            // Heading row for the group, in the largest header font, with the group's type
            // description and text in column 0.
            Cell[] r = xl.GetNewCells(colWidths);
            Cell.SetBorders(r, true);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetFont(r, xl.FontHeader1);
            // The full-width range is taken before WriteTableRow because writing moves
            // RunningCell.Y on to the next row.
            r[0].Value = group.BowTieGroup.GetTypeDescription() + ": " + group.BowTieGroup.Text;
            IRange rng = GetColsPlusRange(xl, xl.RunningCell.Y);
            xl.WriteTableRow(r);
            xl.Merge(rng);
            // The height is set on the merged range after writing, so it applies to the heading
            // row.
            rng.RowHeight = 25;

            //Hazards
            foreach (HazardNode2 h in group.HazardNodes)
            {
                // Same page rule as groups: no break before the first hazard, then a separator row
                // and a page break before each later one.
                if (!first) first = true;
                else { BreakPage(xl); xl.InsertHPageBreak(); }
                write_Hazard(c, xl, h);
            }
        }

        //column headings for the control rows
        void write_ColumnHeaders(BowTieCaseFile c, XLHelper xl)
        {
            List<Cell> r = new List<Cell>();
            // Covers columns 0 and 1 of the row about to be written. The header in column 0 spans
            // both, which is why r[1] gets no title.
            IRange rng = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, 1);
            r.AddRange(xl.GetNewCells(baseColWidths));
            // Resource ids are looked up and passed through ToTerm so the case file's own terms
            // replace the default wording.
            r[0].Value = c.ToTerm(StringTable.GetResourceString(396343));
            r[2].Value = c.ToTerm(StringTable.GetResourceString(408835));
            r[3].Value = c.ToTerm(StringTable.GetResourceString(185096));
            r[4].Value = c.ToTerm(StringTable.GetResourceString(398412));
            r[5].Value = c.ToTerm(StringTable.GetResourceString(408866));
            r[6].Value = c.ToTerm(StringTable.GetResourceString(185473));
            r[7].Value = c.ToTerm(StringTable.GetResourceString(185263));
            r[8].Value = c.ToTerm(StringTable.GetResourceString(405742));

            // One header cell per custom column, titled from the column's Title through ToTerm.
            // Hidden columns still get a cell, so every row keeps the same width.
            Cell[] custom = xl.GetNewCells(columns);
            for (int i = 0; i < custom.Length; i++)
            {
                custom[i].Value = CaseContext.ToTerm(columns[i].Title);
            }
            r.AddRange(custom);

            Cell.SetColors(r, Color.Black, headerBackColor);
            Cell.SetBorders(r, true);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(r, HorizontalAlignment.Center);
            Cell.SetFont(r, xl.FontTableColumnHeader);
            xl.WriteTableRow(r);
            xl.Merge(rng);
        }

        void write_Hazard(BowTieCaseFile c, XLHelper xl, HazardNode2 hazard)
        {
            Cell[] r = xl.GetNewCells(colWidths);
            Cell.SetBorders(r, true);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetFont(r, xl.FontHeader2);

            //hazard
            IRange rng = GetColsPlusRange(xl, xl.RunningCell.Y, 1);
            // Label in column 0 and value in column 1, then columns 1 to the end are merged, so
            // the value spans the rest of the row.
            r[0].Value = hazard.Hazard.GetTypeDescription();
            r[1].Value = (hazard.Hazard.Code + ": " + hazard.Hazard.Name).Trim();
            r[1].Font = xl.FontHeader2a;
            xl.WriteTableRow(r);
            xl.Merge(rng);
            // Each hazard line is kept at 18 points.
            rng.RowHeight = 18;//18 instead of 20

            //topevent
            rng = GetColsPlusRange(xl, xl.RunningCell.Y, 1);
            // The same cell array is reused for the top event row. The label comes from the
            // hazard's property description for TopEvent.
            r[0].Value = hazard.Hazard.GetPropertyDescription("TopEvent");
            r[1].Value = hazard.Hazard.TopEvent;
            r[1].Font = xl.FontHeader2a;
            xl.WriteTableRow(r);
            xl.Merge(rng);
            rng.RowHeight = 18;//18 instead of 20

            // Hazard-level risk rows come before its threats. Nothing is written if the hazard has
            // no risk assessed.
            write_RiskAssessments(c, xl, hazard.Hazard);

            //write threats
            foreach (EntityNode threat in hazard.ThreatNodes)
            {
                // Threats are written before consequences, each as its own block beginning with a
                // separator row.
                write_ThreatOrConquence(c, xl, threat);
            }

            //write consequences
            foreach (EntityNode cons in hazard.ConsequenceNodes)
            {
                write_ThreatOrConquence(c, xl, cons);
            }
        }


        /// <summary>
        /// Writes a coloured title bar for a threat or consequence. The caption is merged across
        /// the nine fixed columns and the category text goes in the cell just after them.
        /// </summary>
        void write_HazardThreatOrConsequencTopTitle(BowTieCaseFile c, XLHelper xl, Entity threatOrConsequence)
        {
            List<int> widths = new List<int>();
            widths.AddRange(baseColWidths);
            int tableColWidthCount = widths.Count;

            // Only visible custom columns count here, so this row's width list can differ from
            // colWidths.
            List<CellColumn> custCols = columns.Where(cl => cl.Visible).ToList();

            int[] cols;
            if (custCols.Count == 0)
            {
                // With no visible custom columns, one extra 40-wide cell is added so there is
                // still a cell at index 9 for the category.
                widths.Add(40); //just so it looks like it starts at smthg.
                cols = widths.ToArray();
            }
            else
            {
                // Width percentages are taken from new cells made for the visible custom columns,
                // so they match what GetNewCells gives the other rows.
                List<int> idxs = xl.GetNewCells(custCols).Select(cell => cell.WidthPerc).ToList();
                widths.AddRange(idxs);
                cols = widths.ToArray();
            }

            Color fore = Color.White;
            Color back = Color.Blue;
            string cat = "";
            // Consequences get white on red and threats white on blue. Any entity that is not a
            // Consequence is cast to Threat.
            if (threatOrConsequence is Consequence)
            {
                fore = Color.White;
                back = Color.Red;
                cat = ((Consequence)threatOrConsequence).Category.Text;
            }
            else
            {
                cat = ((Threat)threatOrConsequence).Category.Text;
            }

            Cell[] r = xl.GetNewCells(widths.ToArray());
            // Merge runs from column 0 to 8 (tableColWidthCount - 1), leaving index 9 separate for
            // the category.
            IRange rng = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, tableColWidthCount - 1);
            Cell.SetFont(r, xl.FontHeader2a);
            Cell.SetColors(r, fore, back);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetBorders(r, true);
            r[0].Value = threatOrConsequence.Text; //caption
            r[0].BorderRight = false;
            // tableColWidthCount is 9, so the category lands in the first cell after the fixed
            // columns.
            r[tableColWidthCount].Value = cat;
            xl.WriteTableRow(r);
            xl.Merge(rng);
            rng.RowHeight = 18;//18 instead of 20
        }

        /// <summary>
        /// Writes the threat or consequence description as one merged full-width row, 64 points
        /// tall, with borders in the same blue or red as its title bar.
        /// </summary>
        void write_HazardThreatOrConsequencDescription(BowTieCaseFile c, XLHelper xl, Entity threatOrConsequence)
        {
            string desc = "";
            Color bCol = Color.Empty;
            if (threatOrConsequence is Consequence)
            {
                desc = ((Consequence)threatOrConsequence).Description;
                bCol = Color.Red;
            }
            else
            {
                desc = ((Threat)threatOrConsequence).Description;
                bCol = Color.Blue;
            }

            // An empty description writes no row at all.
            if (desc == "") return;


            Color fore = Color.Black;
            Color back = Color.White;
            Cell[] r = xl.GetNewCells(colWidths);
            IRange rng = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, colWidths.Length - 1);
            Cell.SetFont(r, xl.FontTableColumnData);
            Cell.SetColors(r, fore, back);
            Cell.SetVerticalAlign(r, VerticalAlignment.Top);
            Cell.SetBorders(r, true);
            Cell.SetBorderColor(r, bCol);
            r[0].Value = desc;
            xl.WriteTableRow(r);
            xl.Merge(rng);
            // Fixed height, with top alignment, so long text wraps inside the merged row and is
            // not autofit.
            rng.RowHeight = 64;
        }

        //write all the controls for a threat or consequence
        void write_ThreatOrConquence(BowTieCaseFile c, XLHelper xl, EntityNode threatOrConsequence)
        {
            // Order of a block: separator, title bar, optional description, risk rows for
            // consequences only, column headers, then one row per control followed by its
            // escalation factor rows.
            BreakPage(xl);
            write_HazardThreatOrConsequencTopTitle(c, xl, threatOrConsequence.ThreatOrConsequence);
            write_HazardThreatOrConsequencDescription(c, xl, threatOrConsequence.ThreatOrConsequence);
            // Threats have no risk rows here. Only a Consequence gets the overload that reads its
            // eight risk assessments.
            if (threatOrConsequence.ThreatOrConsequence is Consequence)
            {
                write_RiskAssessments(c, xl, threatOrConsequence.ThreatOrConsequence as Consequence);
            }
            write_ColumnHeaders(c, xl);

            // Fixed column 3, the control type, is centred in both control rows and escalation
            // factor rows.
            int vFIdx = 3;
            foreach (ControlNode controlRow in threatOrConsequence.ControlNodes)
            {
                List<Cell> r = new List<Cell>();
                // Each control gets new cells: nine fixed ones then one per custom column,
                // matching the header row made by write_ColumnHeaders.
                r.AddRange(xl.GetNewCells(baseColWidths));
                r.AddRange(xl.GetNewCells(columns));
                Cell.SetFont(r, xl.FontTableColumnData);
                Cell.SetBorders(r, true);
                Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
                Cell.SetColors(r, Color.Black, Color.White);
                r[vFIdx].HorizontalAlign = HorizontalAlignment.Center;
                // Grouped mode puts the control text in column 0 and merges it with column 1.
                write_BowTieControl(c, xl, controlRow.BowTieControl, r.ToArray(), true);

                //write escalation factors
                foreach (EscalationNode e in controlRow.EscalationNodes)
                {
                    // Each escalation factor gets its own fresh cell array. write_EscalationFactor
                    // reuses that one array for every control under the factor.
                    List<Cell> er = new List<Cell>();
                    er.AddRange(xl.GetNewCells(baseColWidths));
                    er.AddRange(xl.GetNewCells(columns));
                    Cell.SetFont(er, xl.FontTableColumnData);
                    Cell.SetBorders(er, true);
                    Cell.SetVerticalAlign(er, VerticalAlignment.Middle);
                    Cell.SetColors(er, Color.Black, Color.White);
                    er[vFIdx].HorizontalAlign = HorizontalAlignment.Center;
                    // Nested escalation factors were flattened into this list by
                    // build_escalationFactors, so they are written one after another at the same
                    // level.
                    write_EscalationFactor(c, xl, e, er.ToArray());
                }
            }
        }

        /// <summary>
        /// Writes the risk header and up to eight matrix rows for a consequence, pairing each
        /// case-file matrix with the initial and residual assessment of the same number.
        /// </summary>
        void write_RiskAssessments(BowTieCaseFile c, XLHelper xl, Consequence consequence)
        {
            // When no risk is assessed, neither the header nor any matrix row is written.
            if (!consequence.HasAnyRisksAssessed) return;
            write_RiskAssessmentHeader(c, xl, consequence.InitialRiskAssessmentDescription, consequence.ResidualRiskAssessmentDescription);
            // Rows are skipped one by one inside write_RiskMatrixRow, so only matrices with a name
            // and at least one value appear.
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix1, consequence.RiskAssessment1, consequence.ResidualRiskAssessment1);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix2, consequence.RiskAssessment2, consequence.ResidualRiskAssessment2);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix3, consequence.RiskAssessment3, consequence.ResidualRiskAssessment3);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix4, consequence.RiskAssessment4, consequence.ResidualRiskAssessment4);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix5, consequence.RiskAssessment5, consequence.ResidualRiskAssessment5);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix6, consequence.RiskAssessment6, consequence.ResidualRiskAssessment6);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix7, consequence.RiskAssessment7, consequence.ResidualRiskAssessment7);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix8, consequence.RiskAssessment8, consequence.ResidualRiskAssessment8);
        }

        /// <summary>
        /// Same layout as the consequence overload, but reads the hazard's assessments and
        /// descriptions.
        /// </summary>
        void write_RiskAssessments(BowTieCaseFile c, XLHelper xl, Hazard hazard)
        {
            if (!hazard.HasAnyRisksAssessed) return;
            write_RiskAssessmentHeader(c, xl, hazard.InitialRiskAssessmentDescription, hazard.ResidualRiskAssessmentDescription);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix1, hazard.RiskAssessment1, hazard.ResidualRiskAssessment1);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix2, hazard.RiskAssessment2, hazard.ResidualRiskAssessment2);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix3, hazard.RiskAssessment3, hazard.ResidualRiskAssessment3);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix4, hazard.RiskAssessment4, hazard.ResidualRiskAssessment4);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix5, hazard.RiskAssessment5, hazard.ResidualRiskAssessment5);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix6, hazard.RiskAssessment6, hazard.ResidualRiskAssessment6);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix7, hazard.RiskAssessment7, hazard.ResidualRiskAssessment7);
            write_RiskMatrixRow(xl, colWidths, c.RiskMatrix8, hazard.RiskAssessment8, hazard.ResidualRiskAssessment8);
        }

        /// <summary>
        /// One row per risk matrix: initial result in column 0, residual in column 1, and the
        /// matrix name merged from column 2 to the last column.
        /// </summary>
        void write_RiskMatrixRow(XLHelper xl, int[] widths, RiskMatrixData matrix, string initial, string residual)
        {
            // A matrix without a name is treated as unused. A matrix with neither an initial nor a
            // residual value is skipped as well.
            if (matrix.MatrixName == "") return;
            if (initial == "" && residual == "") return;

            Cell[] r = xl.GetNewCells(widths);
            Cell.SetFont(r, xl.FontTableColumnHeader);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetColors(r, Color.Black, Color.White);
            r[0].Borders = true;
            // FormatRiskCell gets the assessment value and a flag, true for the initial cell and
            // false for the residual one.
            FormatRiskCell(r[0], matrix, initial, true);
            r[1].Borders = true;
            FormatRiskCell(r[1], matrix, residual, false);
            r[2].Value = matrix.MatrixName;
            Cell.SetFont(r, xl.FontTableColumnHeader);
            // Only columns 2 onward are merged, so the two result cells stay separate.
            IRange rng = GetColsPlusRange(xl, xl.RunningCell.Y, 2);
            xl.WriteTableRow(r);
            xl.Merge(rng);
        }

        /// <summary>
        /// Header over the risk rows: the initial and residual descriptions in grey, bordered,
        /// centred cells in columns 0 and 1.
        /// </summary>
        void write_RiskAssessmentHeader(BowTieCaseFile c, XLHelper xl, string initial, string residual)
        {
            Cell[] r = xl.GetNewCells(colWidths);
            Cell.SetFont(r, xl.FontTableColumnHeader);
            Cell.SetVerticalAlign(r, VerticalAlignment.Middle);
            Cell.SetColors(r, Color.Black, Color.White);

            r[0].BackgroundColor = headerBackColor;
            r[0].Borders = true;
            r[0].HorizontalAlign = HorizontalAlignment.Center;
            r[0].Value = initial;

            r[1].BackgroundColor = headerBackColor;
            r[1].Borders = true;
            r[1].HorizontalAlign = HorizontalAlignment.Center;
            r[1].Value = residual;

            // The rest of the row stays blank and unmerged, with no borders set.
            xl.WriteTableRow(r);
        }

        //write an escalation factor with the controls on it
        void write_EscalationFactor(BowTieCaseFile c, XLHelper xl, EscalationNode esc, Cell[] cells)
        {
            // Records the first row so that column 0 can be merged down over all rows this factor
            // produces.
            int startRow = xl.RunningCell.Y;
            cells[0].ForegroundColor = Color.Orange;
            cells[0].Font = xl.FontTableColumnHeader;
            cells[0].Value = esc.EscalationFactor.Text;
            // Clears columns 1 to 5 in case earlier use left text in them. Each control written
            // below then fills its own columns.
            cells[1].Value = "";
            cells[2].Value = "";
            cells[3].Value = "";
            cells[4].Value = "";
            cells[5].Value = "";

            // One row per control, all written from the same cell array. The factor's text stays
            // in column 0 of each row and the control goes in column 1.
            if (esc.EscalationFactor.BowTieControls.Count > 0)
            {
                foreach (BowTieControl control in esc.EscalationFactor.BowTieControls)
                {
                    write_BowTieControl(c, xl, control, cells, false);
                }
                // WriteTableRow advances RunningCell.Y, so the last written row is Y - 1. For
                // example, starting at row 20 with two controls writes rows 20 and 21 and merges
                // column 0 over 20 to 21.
                IRange rng = xl.GetRange(startRow, 0, xl.RunningCell.Y - 1, 0);
                xl.Merge(rng);
            }
            else
            {
                // With no controls, a single row shows just the factor name.
                xl.WriteTableRow(cells);
                IRange rng = xl.GetRange(startRow, 0, startRow, 0);
                xl.Merge(rng);
            }
        }

        //write single row
        void write_BowTieControl(BowTieCaseFile c, XLHelper xl, BowTieControl control, Cell[] cells, bool GROUPED)
        {
            // Fills and writes one control row. Grouped rows carry the control in column 0, merged
            // with column 1. Other rows leave column 0 to the escalation factor and put the
            // control in column 1.
            IRange bx = null;
            IRange rc;
            // The full-width range of the row about to be written is taken first, because writing
            // moves RunningCell.Y on.
            rc = GetColsPlusRange(xl, xl.RunningCell.Y);

            if (GROUPED)
            {
                bx = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, 1);
                string s1 = control.Text;
                // The text is the control's Text, with " - " and the Description added when that
                // is not empty.
                if (control.Description != "") s1 = s1 + " - " + control.Description;
                cells[0].Value = s1;
                cells[1].Value = "";
            }
            else
            {
                string s1 = control.Text;
                if (control.Description != "") s1 = s1 + " - " + control.Description;
                cells[1].Value = s1;
            }

            var back1 = Color.Black;
            var back2 = Color.White;

            // Column 2 shows the criticality. It keeps black on white unless a criticality is set,
            // in which case its own text and fill colours are used.
            cells[2].Value = control.Criticality.Description;
            cells[2].HorizontalAlign = HorizontalAlignment.Center;
            if (!control.Criticality.IsNullValue)
            {
                back1 = control.Criticality.TextColor;
                back2 = control.Criticality.Color;
            }

            cells[2].ForegroundColor = back1;
            cells[2].BackgroundColor = back2;

            cells[3].Value = control.Type.Text;

            cells[4].HorizontalAlign = HorizontalAlignment.Center;
            cells[4].Value = control.Effectiveness.Description;

            cells[5].HorizontalAlign = HorizontalAlignment.Center;
            // A null category shows as blank. The other fixed columns show the value as it comes.
            cells[5].Value = control.Category.IsNullValue ? "" : control.Category.Description;

            cells[6].HorizontalAlign = HorizontalAlignment.Center;
            cells[6].Value = control.Family;

            cells[7].Value = control.Accountable.Description;

            cells[8].HorizontalAlign = HorizontalAlignment.Left;
            cells[8].Value = control.Verification;


            //custom columns
            foreach (CellColumn c1 in columns)
            {
                // Custom columns the user has hidden are left as they are.
                if (c1.Visible == false)
                {
                    continue;
                }
                else //real columns
                {
                    string fn = c1.ColumnName;
                    // The target cell is found by the column's name. If there is no such cell, the
                    // column is skipped.
                    Cell ccStr = cells.Find(fn, true);

                    if (ccStr == null) continue;

                    // The criticality column is recognised by reference and filled from actions.
                    // Every other custom column is filled from the linked collection whose item
                    // type name matches.
                    if (c1 != criticalityColumn)
                    {
                        write_LinkedEntityChildControlColumn(c, xl, control, fn, ccStr);
                    }
                    else
                    {
                        write_LinkedEntityActionControlColumn(c, xl, control, ccStr);
                    }
                }
            }


            // After the row is written, grouped rows merge columns 0 and 1 and the others are
            // autofit. Then any row shorter than FORTYFIVEPOINTS is raised to 45 points.
            xl.WriteTableRow(cells);
            if (GROUPED)
            {
                xl.Merge(bx);
                IRange rc2 = rc[0, 0, 0, 1];
                double h = rc2.Height;
                // rc[0, 0, 0, 1] is the first two cells of the row. Once their height passes 31
                // points the merged text is top aligned.
                if (h > 31) rc2.VerticalAlignment = VAlign.Top;
            }
            else
            {
                rc.EntireRow.AutoFit();
            }

            //arbitary height
            if (rc.RowHeight < FORTYFIVEPOINTS) rc.RowHeight = FORTYFIVEPOINTS;
        }

        /// <summary>
        /// Lists the control's actions that are not completed, one bullet per line. Each line is "•
        /// Text", with " - Description" added when the description is not empty.
        /// </summary>
        void write_LinkedEntityActionControlColumn(BowTieCaseFile c, XLHelper xl, BowTieControl control, Cell cell)
        {
            StringBuilder bf = new StringBuilder("");
            var acts = control.Actions.Where(act => !act.Completed);
            Action[] ccc = acts.ToArray();
            for (int i = 0; i < ccc.Length; i++)
            {
                Action e = ccc[i];
                string s1 = string.Format("{0} {1}", '•', e.Text);
                if (!string.IsNullOrEmpty(e.Description)) s1 = s1 + " - " + e.Description;
                bf.Append(s1);
                // No newline after the last item. For example, actions A (description "x") and B
                // give "• A - x", a line break, then "• B". With no open actions the cell is an
                // empty string.
                if (i < ccc.Length - 1) bf.Append(Environment.NewLine);
            }
            cell.Value = bf.ToString();
        }
        /// <summary>
        /// Fills a custom column from the control's linked child collection whose item type Name
        /// equals the column name. If there is no match, the cell is left unchanged.
        /// </summary>
        void write_LinkedEntityChildControlColumn(BowTieCaseFile c, XLHelper xl, BowTieControl control, string name, Cell cell)
        {
            object[] o;

            EntityChildCollectionInfo ecc = control.GetLinkedChildCollectionInfos().FirstOrDefault(ear => ear.CollectionItemType.Name == name);
            if (ecc == null) return;

            StringBuilder bf = new StringBuilder("");
            // Document links are a special case: they include links on the control's direct
            // escalation factors, and the location is added after " - " when it is not empty.
            if (ecc.CollectionItemType == typeof(DocumentLink))
            {
                o = GetDocumentLinks(control);
                for (int i = 0; i < o.Length; i++)
                {
                    DocumentLink e = (DocumentLink)o[i];
                    string s1 = e.Text;
                    if (e.Location != "") s1 = s1 + " - " + e.Location;
                    bf.Append("• " + s1);
                    if (i < o.Length - 1) bf.Append(Environment.NewLine);
                }
            }
            else
            {
                // Any other collection gives one "• Text" line per item, in collection order, with
                // no newline after the last.
                int j = ecc.Collection.Count;
                for (int i = 0; i < j; i++)
                {
                    Entity e = (Entity)ecc.Collection[i];
                    StringBuilder sb = bf.Append("• " + e.Text);
                    if (i < j - 1) bf.Append(Environment.NewLine);
                }
            }

            cell.Value = bf.ToString();
        }

        /// <summary>
        /// Range over the given row from startCell to the last column in colWidths. The default
        /// start is column 0, so it covers the full width.
        /// </summary>
        IRange GetColsPlusRange(XLHelper xl, int yCell)
        {
            return GetColsPlusRange(xl, yCell, 0);
        }
        IRange GetColsPlusRange(XLHelper xl, int yCell, int startCell)
        {
            return xl.GetRange(yCell, startCell, yCell, colWidths.Length - 1);
        }

        /// <summary>
        /// Called for every control found while the tree is built, including controls under
        /// escalation factors. Each flag is set once a control has a value for that column, and no
        /// call clears it.
        /// </summary>
        void ControlColVisible(BowTieControl control)
        {
            if (!control.Criticality.IsNullValue && !crissHasAtLeastOneValue) crissHasAtLeastOneValue = true;
            if (!control.Type.IsNullValue && !typeHasAtLeastOneValue) typeHasAtLeastOneValue = true;
            if (!control.Effectiveness.IsNullValue && !effectHasAtLeastOneValue) effectHasAtLeastOneValue = true;
            if (!control.Category.IsNullValue && !catHasAtLeastOneValue) catHasAtLeastOneValue = true;
            if (!string.IsNullOrEmpty(control.Family) && !famHasAtLeastOneValue) famHasAtLeastOneValue = true;
            if (!control.Accountable.IsNullValue || acctHasAtLeastOneValue) acctHasAtLeastOneValue = true;
            if (!string.IsNullOrEmpty(control.Verification) || verHasAtLeastOneValue) verHasAtLeastOneValue = true;
        }

        /// <summary>
        /// Hides each fixed column from 2 to 8 that no collected control ever filled. Columns 0 and
        /// 1 and the custom columns are never hidden here.
        /// </summary>
        void write_Footer(BowTieCaseFile c, XLHelper xl)
        {
            //if crit hast at least one value then keep column
            if (!crissHasAtLeastOneValue) hideCols(xl, 2);
            if (!typeHasAtLeastOneValue) hideCols(xl, 3);
            if (!effectHasAtLeastOneValue) hideCols(xl, 4);
            if (!catHasAtLeastOneValue) hideCols(xl, 5);
            if (!famHasAtLeastOneValue) hideCols(xl, 6);
            if (!acctHasAtLeastOneValue) hideCols(xl, 7);
            if (!verHasAtLeastOneValue) hideCols(xl, 8);
        }

        /// <summary>
        /// Hides the whole worksheet column at the given index on the active sheet. Any exception
        /// is caught and ignored, which leaves the column visible.
        /// </summary>
        void hideCols(XLHelper xl, int col)
        {
            try
            {
                IWorkbook workBook = xl.Workbook;

                IWorksheet workSheet = workBook.ActiveWorksheet;

                IRange range = workSheet.Range[0, col, 0, col];

                range.EntireColumn.Hidden = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Tree node for one hazard, with a node for each of its threats and consequences in
        /// case-file order.
        /// </summary>
        private sealed class HazardNode2
        {
            Hazard hazard;

            public Hazard Hazard
            {
                get { return hazard; }
                set { hazard = value; }
            }

            /// <summary>
            /// Each EntityNode holds a Threat or a Consequence, and write_Hazard writes all threats
            /// before all consequences.
            /// </summary>
            public List<EntityNode> ThreatNodes = new List<EntityNode>();
            public List<EntityNode> ConsequenceNodes = new List<EntityNode>();
        }

        /// <summary>
        /// Tree node for one threat or consequence and the controls attached to it.
        /// </summary>
        private sealed class EntityNode
        {
            Entity threatOrConsequence;

            public Entity ThreatOrConsequence
            {
                get { return threatOrConsequence; }
                set { threatOrConsequence = value; }
            }

            /// <summary>
            /// Controls in the order the threat or consequence lists them.
            /// </summary>
            public List<ControlNode> ControlNodes = new List<ControlNode>();
        }

        /// <summary>
        /// Tree node for one control and the escalation factors that appear under it.
        /// </summary>
        private sealed class ControlNode
        {
            BowTieControl bowTieControl;

            public BowTieControl BowTieControl
            {
                get { return bowTieControl; }
                set { bowTieControl = value; }
            }

            /// <summary>
            /// A flat list: escalation factors nested under the controls of escalation factors are
            /// added here as well, each right after its parent.
            /// </summary>
            public List<EscalationNode> EscalationNodes = new List<EscalationNode>();
        }

        /// <summary>
        /// Tree node holding one escalation factor. Its controls are read straight from the factor
        /// when writing.
        /// </summary>
        private sealed class EscalationNode
        {
            EscalationFactor escalationFactor;

            public EscalationFactor EscalationFactor
            {
                get { return escalationFactor; }
                set { escalationFactor = value; }
            }
        }

        /// <summary>
        /// Copies the case file structure into GroupNode trees in case-file order, filters hazards
        /// by SelectedHazards and updates the column visibility flags for every control it meets.
        /// </summary>
        private List<GroupNode> buildHazardThreatControls(IList<BowTieGroup> groups)
        {
            List<GroupNode> gs = new List<GroupNode>();

            foreach (BowTieGroup g in groups)
            {
                GroupNode gg = new GroupNode();
                gg.BowTieGroup = g;
                // A group is added even if every one of its hazards is filtered out, so its
                // heading row is still written.
                gs.Add(gg);

                foreach (Hazard h in g.Hazards)
                {
                    // The empty branch skips a hazard that is not in SelectedHazards. A null list
                    // keeps every hazard.
                    if (SelectedHazards != null && !SelectedHazards.Contains(h))
                    {
                    }
                    else
                    {
                        HazardNode2 hh = new HazardNode2();
                        hh.Hazard = h;
                        gg.HazardNodes.Add(hh);

                        foreach (Threat t in h.Threats)
                        {
                            EntityNode gt = new EntityNode();
                            gt.ThreatOrConsequence = t;
                            hh.ThreatNodes.Add(gt);

                            foreach (BowTieControl c in t.BowTieControls)
                            {
                                // The visibility flags are updated before each control is stored,
                                // for threat controls as well as consequence controls.
                                ControlColVisible(c);

                                ControlNode rr = new ControlNode();
                                rr.BowTieControl = c;
                                gt.ControlNodes.Add(rr);

                                // Escalation factors of this control, and those nested beneath
                                // them, all go into this control's one list.
                                build_escalationFactors(c.EscalationFactors, rr.EscalationNodes);
                            }
                        }

                        foreach (Consequence c in h.Consequences)
                        {
                            EntityNode gc = new EntityNode();
                            gc.ThreatOrConsequence = c;
                            hh.ConsequenceNodes.Add(gc);

                            foreach (BowTieControl ctrl in c.BowTieControls)
                            {
                                ControlColVisible(ctrl);

                                ControlNode rr = new ControlNode();
                                rr.BowTieControl = ctrl;
                                gc.ControlNodes.Add(rr);

                                build_escalationFactors(ctrl.EscalationFactors, rr.EscalationNodes);
                            }
                        }
                    }
                }
            }
            return gs;
        }

        /// <summary>
        /// Adds each escalation factor to owner, then recurses into the escalation factors of that
        /// factor's controls. A tree two levels deep therefore comes out as the parent factor
        /// followed by its nested factors in one list.
        /// </summary>
        private void build_escalationFactors(EntityList<EscalationFactor> escs, List<EscalationNode> owner)
        {
            foreach (EscalationFactor e in escs)
            {
                EscalationNode ge = new EscalationNode() { EscalationFactor = e };
                owner.Add(ge);

                foreach (BowTieControl c in e.BowTieControls)
                {
                    // Controls under escalation factors also count towards hiding the fixed
                    // columns.
                    ControlColVisible(c);
                    build_escalationFactors(c.EscalationFactors, owner);
                }
            }
        }

        /// <summary>
        /// Top tree node: a BowTie group and its hazards that passed the filter.
        /// </summary>
        private sealed class GroupNode
        {
            BowTieGroup bowTieGroup;

            public BowTieGroup BowTieGroup
            {
                get { return bowTieGroup; }
                set { bowTieGroup = value; }
            }
            public List<HazardNode2> HazardNodes = new List<HazardNode2>();
        }

        /// <summary>
        /// Collects the document links shown for a control: all of the control's own links first,
        /// then links from its direct escalation factors.
        /// </summary>
        public DocumentLink[] GetDocumentLinks(BowTieControl control)
        {
            List<DocumentLink> dls = new List<DocumentLink>();
            IEnumerator ie = control.DocumentLinks.GetEnumerator();
            // The control's own links are added without a duplicate check.
            while (ie.MoveNext())
            {
                DocumentLink dl = (DocumentLink)ie.Current;
                dls.Add(dl);
            }

            // Only the control's direct escalation factors are searched here, not factors nested
            // below them.
            ie = control.EscalationFactors.GetEnumerator();
            while (ie.MoveNext())
            {
                EscalationFactor esc = (EscalationFactor)ie.Current;
                IEnumerator ie2 = esc.DocumentLinks.GetEnumerator();
                while (ie2.MoveNext())
                {
                    DocumentLink dl = (DocumentLink)ie2.Current;
                    // A link already in the list is not added twice, so a document linked both to
                    // the control and to one of its factors appears once.
                    if (!dls.Contains(dl))
                    {
                        dls.Add(dl);
                    }
                }
            }
            // The order is the control's links, then each factor's new links in factor order.
            return dls.ToArray();
        }
        #endregion

    }
}
