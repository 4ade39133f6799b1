/*
 * Builds a Word-format report of the risk assessments of consequences, grouped by hazard group and
 * then by hazard. GenerateReport calls WriteReport, which prepares a DocxHelper, has
 * WriteEventSections write the body, then saves the file and passes its name to FinishReport.
 * WriteEventSections walks groups, then hazards, then consequences. For each hazard it writes one
 * table of consequence and matrix rows with coloured assessment and residual cells, then one
 * heading per row with the full matrix drawn by WriteRiskMatrix. SelectedHazards must be set
 * before GenerateReport to limit the output; when it is null, every hazard is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;
using Interfaces = Tordaza.BowTieXP.Data;
using Ralnono;

namespace ActionEnumeration {
    /// <summary>
    /// Report listing the risk assessments of the consequences per hazard.
    /// </summary>
    public sealed class RiskAssessmentReport3: BowTieReportSectionBase,
        Interfaces.IHasTreeViewFilterTopLevelCriteria {

        /// <summary>
        /// of all the possible hazards, the user can select a subset for 
        /// reporting/export. Value=null means report on all hazards. 
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        List<Interfaces.Hazard> selectedHazards;

        /// <summary>
        /// Binds the report to the case file returned by CreateEmptyCaseFile.
        /// </summary>
        private RiskAssessmentReport3()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="caseFile">case file.</param>
        public RiskAssessmentReport3(Interfaces.BowTieCaseFile caseFile)
            : base(caseFile) {}

        /// <summary>
        /// Creates the report.
        /// </summary>
        void CreateReport() {
            // Only forwards to GenerateReport, so this method and the public override produce the
            // same document.
            GenerateReport();
        }

        /// <summary>
        /// Gets the report title.
        /// </summary>
        /// <value>Report title.</value>
        public override string Title { get { return
            ReportStrings.RptRiskAssessments_Title + StringTable.GetResourceString(412653); } }

        /// <summary>
        /// Places the report under the risk-assessment category string from ReportStrings.
        /// </summary>
        public override string Category { 
            get { return ReportStrings.Report_RiskAssessment; } }

        /// <summary>
        /// Gets the default sub title.
        /// </summary>
        /// <value>Default sub title.</value>
        public override string Description { get { return ""; } }

        /// <summary>
        /// Gets the licences the report is available for.
        /// </summary>
        /// <value>Report licences.</value>
        public override Interfaces.BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            // Builds a new one-element array on every get, so callers may change the result
            // without affecting later calls.
            get {
                return new Interfaces.BowTieCaseFile.LicenseEnum[] {
                    Interfaces.BowTieCaseFile.LicenseEnum.BowTieXP
                };
            }
        }

        /// <summary>
        /// The name comes from the resource table, unlike Title, which joins a report string with a
        /// resource string.
        /// </summary>
        public override string ReportName { get { return StringTable.GetResourceString(10708); } }

        /// <summary>
        /// of all the possible hazards, the user can select a subset for 
        /// reporting/export. Value=null means report on all hazards. 
        /// </summary>
        public List<Interfaces.Hazard> SelectedHazards { get { return selectedHazards; } set { selectedHazards = value; } }

        /// <summary>
        /// Creates the report.
        /// </summary>
        public override void GenerateReport() {
            // Create the report:
            WriteReport(CaseContext, CaseFileTitle); 
        }

        /// <summary>
        /// Gets the tree view filter to use when 
        /// the report requires selection of top 
        /// level tree nodes.
        /// </summary>
        /// <value>The filter.</value>
        public Interfaces.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            // Builds a new filter on each get, so changes made by a caller to the returned object
            // are not kept.
            get {
                //Must have at least one hazard group with one or 
                //more hazards:
                Interfaces.TreeViewFilterTopLevelCrit filter = new Interfaces.TreeViewFilterTopLevelCrit();
                // The group container is the only type set as required; no other criteria are
                // placed on the filter.
                filter.Required = new Type[] {typeof(Interfaces.BowTieGroupContainer)};
                return filter;
            }
        }

        #region Private methods

        /// <summary>
        /// Called to lay out a CaseFile report.
        /// </summary>
        /// <param name="caseFile">Data to layout in the report.</param>
        /// <param name="caseFileTitle">Title of the CaseFile.</param>
        private void WriteReport(Interfaces.BowTieCaseFile caseFile,
            string caseFileTitle) {

            // The helper comes from the factory and is owned by this method until the document is
            // saved.
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // Appending the helper's own extension keeps the file name in line with the format the
            // helper writes.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = ReportStrings.RptRiskAssessments_SubTitle;
            // A base font size of 7 is set before initialisation, so the document's default fonts
            // start from that size.
            docx.SetFontBaseProperties(7f);
            // Title, subtitle and fonts are assigned first; the body is written only after this
            // initialisation with false.
            DocxHelperFactory.InitializeDocument(docx, false);

            // All content is written before SaveDocument, so nothing can be added after the file
            // is on disk.
            WriteEventSections(caseFile, docx);
            docx.SaveDocument(fileName);
            // FinishReport receives the same name that was just saved, so the saved file is the
            // one handed on.
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// Called to layout the event sections of the report:
        /// <ul>
        /// <li>One section per hazard group (heading contains the hazard group name). A group section
        /// has the following subsections:
        /// <ul>
        /// <li>One subsection per hazard (heading contains the hazard name). It starts with a table 
        /// of one row per consequence and risk matrix, holding the assessment and the residual 
        /// assessment.</li>
        /// <ul>
        /// <li>After the table, one subsubsection per consequence and risk matrix (heading contains 
        /// the consequence name) showing the risk matrix with the assessments marked.</li>
        /// </ul>
        /// </ul>
        /// </ul>
        /// </summary>
        /// <param name="caseFile">Case file data.</param>
        /// <param name="docx">Report layout helper.</param>
        void WriteEventSections(Interfaces.BowTieCaseFile caseFile, 
            Ralnono.OpenXml.Docx.DocxHelper docx) {

            // The active descriptions of these types become heading prefixes for groups and
            // hazards, and the first column header of each hazard table.
            Interfaces.TypeDescription groupDescription = caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.BowTieGroup));
            Interfaces.TypeDescription hazardDescription = caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.Hazard));
            caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.Threat));
            Interfaces.TypeDescription consequenceDescription = caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.Consequence));
            caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.EscalationFactor));
            caseFile.GetTypeDescriptionObject(
                typeof(Interfaces.BowTieControl));

            // Slot i holds RiskMatrix(i+1) and lines up with RiskAssessment(i+1) and
            // ResidualRiskAssessment(i+1) of every consequence; the loops below rely on this order
            // and on a count of eight.
            Interfaces.RiskMatrixData[] matrices = new Interfaces.RiskMatrixData[] {
                caseFile.RiskMatrix1,
                caseFile.RiskMatrix2,
                caseFile.RiskMatrix3,
                caseFile.RiskMatrix4,
                caseFile.RiskMatrix5,
                caseFile.RiskMatrix6,
                caseFile.RiskMatrix7,
                caseFile.RiskMatrix8
            };

            // When SelectedHazards is null, a null here lets every group through; otherwise only
            // the listed groups are written.
            List<Interfaces.BowTieGroup> selectedGroups = 
                BowTieReportSectionBase.GetBowTieGroups(SelectedHazards);

            // Iterate through all the hazard groups:
            bool firstGroup = true; //First group?
            // Groups are written in container order.
            foreach (Interfaces.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups) {
                
                // Is this group required?
                if (selectedGroups != null && !selectedGroups.Contains(group)) {
                    ;
                } else {
                    
                    // A page break goes before every written group except the first, so the
                    // document does not open with an empty page.
                    if (firstGroup) firstGroup = false;
                    else docx.NewPage();

                    // Title of the page (bow tie group/hazard category):
                    docx.SetFont(docx.FontHeader1);
                    // The heading joins the group type's description, a resource string and the
                    // group text.
                    docx.Write(groupDescription.ActiveDescription
                            + StringTable.GetResourceString(35671) + group.Text);

                    // The hazards:
                    foreach (Interfaces.Hazard hazard in group.Hazards) {

                        // This repeats the hazard-level filter, because a selected group can still
                        // hold hazards that were not chosen.
                        if (SelectedHazards != null && !SelectedHazards.Contains(hazard)) continue;
                        docx.SetFont(docx.FontHeader2);
                        docx.NewLine();
                        docx.Write(hazardDescription.ActiveDescription
                             + StringTable.GetResourceString(35671) + hazard.Text);

                        // Write a four-column table per hazard
                        const int matNameColWidthPct = 35;
                        // The four widths add up to 100 (35 + 15 + 25 + 25), so the table spans
                        // the full width.
                        const int assessColWidthPct = 15;
                        const int consColWidthPct = 25;
                        const int threatColWidthPct = 25;
                        int[] columnWidths = new int[] {matNameColWidthPct, assessColWidthPct, 
                            consColWidthPct, threatColWidthPct };
                        // Header cells use the column-header font, while the data cells keep the
                        // helper's default. The data cells are built once and reused for every row
                        // of this hazard.
                        Ralnono.Reporting.Cell[] headerCells = docx.GetNewCells(columnWidths, 
                            docx.FontTableColumnHeader);
                        Ralnono.Reporting.Cell[] dataCells = docx.GetNewCells(columnWidths);
                        Ralnono.Reporting.Cell.SetVerticalAlign(dataCells, Ralnono.Reporting.VerticalAlignment.Middle);

                        // Headers come from the consequence type description, a report string, and
                        // two resource strings mapped through the case file's terms.
                        headerCells[0].Value = consequenceDescription.ActiveDescription;
                        headerCells[1].Value = ReportStrings.RptRiskAssessments_Assessment;
                        headerCells[2].Value = caseFile.ToTerm(
                            StringTable.GetResourceString(409475));
                        headerCells[3].Value = caseFile.ToTerm(
                            StringTable.GetResourceString(409572));
                        Ralnono.Reporting.Cell.SetBorders(headerCells, true);
                        Ralnono.Reporting.Cell.SetBorders(dataCells, true);
                        // The header row is written once per hazard, even when no data rows follow
                        // it.
                        docx.WriteTableRow(headerCells);

                        // The consequences of the hazard:
                        foreach (Interfaces.Consequence consequence in hazard.Consequences) {

                            // user supplied assessments:
                            string[] assessments = new string[] { 
                                consequence.RiskAssessment1, 
                                consequence.RiskAssessment2, 
                                consequence.RiskAssessment3, 
                                consequence.RiskAssessment4, 
                                consequence.RiskAssessment5,
                                consequence.RiskAssessment6,
                                consequence.RiskAssessment7,
                                consequence.RiskAssessment8};

                            // Both arrays are parallel to matrices, so index i always refers to
                            // the same matrix for a consequence.
                            string[] residualAssessments = new string[] { 
                                consequence.ResidualRiskAssessment1, 
                                consequence.ResidualRiskAssessment2, 
                                consequence.ResidualRiskAssessment3, 
                                consequence.ResidualRiskAssessment4, 
                                consequence.ResidualRiskAssessment5,
                                consequence.ResidualRiskAssessment6,
                                consequence.ResidualRiskAssessment7,
                                consequence.ResidualRiskAssessment8};

                            // Write one row per matrix
                            for (int matrixIndex = 0; matrixIndex < 8; matrixIndex++) {
                                // Matrices with an empty name are skipped, and so are matrices
                                // where this consequence has neither an assessment nor a residual
                                // assessment.
                                if (matrices[matrixIndex].MatrixName.Length == 0) continue;
                                if (assessments[matrixIndex].Length == 0 &&
                                    residualAssessments[matrixIndex].Length == 0) continue;

                                // Set the value of the cell
                                dataCells[0].Value = "";
                                // Because the cells are reused, every value and colour is reset
                                // first. Otherwise an empty assessment would show the previous
                                // row's text and colour.
                                dataCells[1].Value = "";
                                dataCells[2].Value = "";
                                dataCells[2].BackgroundColor = System.Drawing.Color.White;
                                dataCells[2].ForegroundColor = System.Drawing.Color.Black;
                                dataCells[3].Value = "";
                                dataCells[3].BackgroundColor = System.Drawing.Color.White;
                                dataCells[3].ForegroundColor = System.Drawing.Color.Black;

                                Interfaces.RiskMatrixData matrix = matrices[matrixIndex];

                                // The code is upper-cased only for the description and colour
                                // lookup; the display code is built from the text as entered. For
                                // example, "b3" is looked up as "B3", while
                                // GetAssessmentDisplayCode receives "b3".
                                if (assessments[matrixIndex].Length > 0) {
                                    string code = assessments[matrixIndex].ToUpper();
                                    System.Drawing.Color backColor = System.Drawing.Color.White;
                                    System.Drawing.Color foreColor = System.Drawing.Color.Black;
                                    string description = matrix.GetRiskAssessmentDescription(code);
                                    matrix.GetRiskAssessmentColors(code,
                                        out backColor, out foreColor);
                                    // The colours come from the matrix for this code and are
                                    // filled in through out parameters, so any starting values are
                                    // replaced.
                                    dataCells[2].BackgroundColor = backColor;
                                    dataCells[2].ForegroundColor = foreColor;
                                    dataCells[2].Value = matrix.GetAssessmentDisplayCode(assessments[matrixIndex]) +
                                        StringTable.GetResourceString(35671) + description;
                                }

                                // This is the same lookup for the residual assessment, written to
                                // the fourth column, so either column can stay blank on its own.
                                if (residualAssessments[matrixIndex].Length > 0) {
                                    string code = residualAssessments[matrixIndex].ToUpper();
                                    System.Drawing.Color backColor = System.Drawing.Color.White;
                                    System.Drawing.Color foreColor = System.Drawing.Color.Black;
                                    string description = matrix.GetRiskAssessmentDescription(code);
                                    matrix.GetRiskAssessmentColors(code,
                                        out backColor, out foreColor);
                                    dataCells[3].BackgroundColor = backColor;
                                    dataCells[3].ForegroundColor = foreColor;
                                    dataCells[3].Value = matrix.GetAssessmentDisplayCode(residualAssessments[matrixIndex]) +
                                        StringTable.GetResourceString(35671) + description;
                                }

                                // consequence name and matrix name:
                                dataCells[0].Value = consequence.Name;
                                // The consequence and matrix names are filled last, and then the
                                // row is written with whatever assessment cells were set above.
                                dataCells[1].Value = matrix.MatrixName;                                
                                
                                // write the row
                                docx.WriteTableRow(dataCells);
                            }
                        }

                        // A blank line separates the table from the matrix subsections that follow
                        // it.
                        docx.NewLine();

                        // Write a subsection for each consequence event
                        foreach (Interfaces.Consequence consequence in hazard.Consequences) {

                            // user supplied assessments:
                            string[] assessments = new string[] { 
                            consequence.RiskAssessment1, 
                            consequence.RiskAssessment2, 
                            consequence.RiskAssessment3, 
                            consequence.RiskAssessment4, 
                            consequence.RiskAssessment5,
                            consequence.RiskAssessment6,
                            consequence.RiskAssessment7,
                            consequence.RiskAssessment8};

                            string[] residualAssessments = new string[] { 
                            consequence.ResidualRiskAssessment1, 
                            consequence.ResidualRiskAssessment2, 
                            consequence.ResidualRiskAssessment3, 
                            consequence.ResidualRiskAssessment4, 
                            consequence.ResidualRiskAssessment5,
                            consequence.ResidualRiskAssessment6,
                            consequence.ResidualRiskAssessment7,
                            consequence.ResidualRiskAssessment8};

                            // Write a sub-subsection for each matrix:
                            for (int matrixIndex = 0; matrixIndex < 8; matrixIndex++) {
                                // This uses the same skip rule as the table, so each table row has
                                // exactly one matrix subsection below it.
                                if (matrices[matrixIndex].MatrixName.Length == 0) continue;
                                if (assessments[matrixIndex].Length == 0 &&
                                    residualAssessments[matrixIndex].Length == 0) continue;
                                
                                // Each subsection is a level-3 heading with the consequence name,
                                // followed by the full matrix with both assessments marked.
                                docx.NewLine();
                                docx.SetFont(docx.FontHeader3);
                                docx.Write(consequence.Name);
                                WriteRiskMatrix(matrices[matrixIndex], docx, 
                                    assessments[matrixIndex], 
                                    residualAssessments[matrixIndex]);
                                docx.NewLine();
                            }
                        }

                        // A page break follows each hazard that is not the group's last one. This
                        // loop only runs when the group has hazards, so Count - 1 is a valid
                        // index.
                        if (hazard != group.Hazards[group.Hazards.Count - 1]) {
                            docx.NewPage();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called to write a consequence event's assessment as a risk matrix (tabular report).
        /// </summary>
        /// <param name="matrix">Risk matrix.</param>
        /// <param name="docx">Report layout helper.</param>
        /// <param name="assessment">User assessment.</param>
        /// <param name="residualAssessment">Residual assessment.</param>
        private void WriteRiskMatrix(Interfaces.RiskMatrixData matrix,
            Ralnono.OpenXml.Docx.DocxHelper docx,
            string assessment, string residualAssessment)  {            
            
            // The invariant culture keeps letter conversion independent of the current culture, so
            // a code such as "c2" always becomes "C2".
            string residualCode = residualAssessment.ToUpper(CultureInfo.InvariantCulture);
            string assessmentCode = assessment.ToUpper(CultureInfo.InvariantCulture);
            // Nothing is written when both codes are empty; the caller has already skipped that
            // case.
            if (assessmentCode.Length > 0 || residualCode.Length > 0) {
                // There are two leading columns (Y code and Y description) plus one per X label,
                // and two header rows plus one per Y label. With 5 X labels: 7 columns, and each
                // width is 97 / 6 = 16. The first column is later set to 3, giving 3 + 6 × 16 =
                // 99.
                int columnCount = matrix.NumberOfXLabels + 2;
                int rowCount = matrix.NumberOfYLabels + 2;
                int columnWidth = 97 / (columnCount - 1);

                // section 1: write the defn of the matrix (column titles as row, and then rows comprising row titles and categories):
                List<Ralnono.Reporting.Cell> dataCells = new List<Ralnono.Reporting.Cell>();
                // Each column gets one data cell and one header cell. These cells are reused for
                // every row, so each row must overwrite the values it needs.
                List<Ralnono.Reporting.Cell> headerCells = new List<Ralnono.Reporting.Cell>();
                for (int column = 0; column < columnCount; column++) {
                    Ralnono.Reporting.Cell cell = new Ralnono.Reporting.Cell();
                    cell.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                    cell.WidthPerc = columnWidth;
                    cell.Borders = true;
                    cell.Font = docx.FontTableColumnData;
                    dataCells.Add(cell);

                    cell = new Ralnono.Reporting.Cell();
                    cell.WidthPerc = columnWidth;
                    cell.Borders = true;
                    cell.Font = docx.FontTableColumnHeader;
                    cell.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                    headerCells.Add(cell);
                }
                // The first column is narrowed to 3 and given resource-string values; the first
                // two header cells have no borders.
                dataCells[0].Font = docx.FontTableColumnHeader;
                dataCells[0].WidthPerc = 3;
                dataCells[0].Value = StringTable.GetResourceString(3451);
                dataCells[1].Value = StringTable.GetResourceString(3451);
                dataCells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Left;
                headerCells[0].WidthPerc = 3;
                headerCells[0].Borders = false;
                headerCells[0].Value = StringTable.GetResourceString(3451);
                headerCells[1].Value = StringTable.GetResourceString(3451);
                headerCells[1].Borders = false;
                for (int column = 2; column < columnCount; column++) {
                    headerCells[column].Value = matrix.XLabels[column - 2];
                }

                // section 2: the risk matrix
                int assessmentColumn = 0;
                int assessmentRow = 0;

                int residualColumn = 0;
                int residualRow = 0;

                // A code is read as a column letter followed by a row number. For "C2", the column
                // is 'C' - 'A' = 2 and the row is 2, both counted from zero over the X and Y
                // labels. If the tail is not a number, TryParse leaves the row at 0 and the column
                // stays 0; a one-character code also leaves both at 0.
                if (assessmentCode.Length > 1) {
                    if (int.TryParse(assessmentCode.Substring(1), out assessmentRow)) {
                        assessmentColumn = assessmentCode[0] - 'A';
                    }
                }
                // The residual code is parsed the same way into its own row and column.
                if (residualCode.Length > 1) {
                    if (int.TryParse(residualCode.Substring(1), out residualRow)) {
                        residualColumn = residualCode[0] - 'A';
                    }
                }                

                for (int row = 0; row < rowCount; row++) {
                    // Row 0 holds the X label codes, row 1 holds the matrix name and X label
                    // descriptions, and each later row holds one Y label with its matrix cells.
                    if (row == 0) {
                        headerCells[0].Value = StringTable.GetResourceString(3451);
                        headerCells[0].Value = StringTable.GetResourceString(37430);
                        headerCells[0].Borders = false;
                        headerCells[1].Borders = false;
                        for (int column = 2; column < columnCount; column++) {
                            string labelCode = matrix.GetXLabelCode(column - 2);
                            headerCells[column].Value = labelCode;
                        }
                        // The header row is written once, after the label codes have replaced any
                        // earlier header values.
                        docx.WriteTableRow(headerCells);
                    } else if (row == 1) {
                        // In the second row, the two leading cells lose their borders, and the
                        // matrix name is shown in header font in the description column.
                        dataCells[0].Borders = false;
                        dataCells[1].Borders = false;
                        dataCells[1].Font = docx.FontTableColumnHeader;
                        dataCells[1].Value = matrix.MatrixName;
                        for (int column = 2; column < columnCount; column++) {
                            dataCells[column].Font = docx.FontTableColumnData;
                            dataCells[column].Value = matrix.XLabels[column - 2].Description;
                        }
                        // This row shows the X label descriptions in data font under their codes.
                        docx.WriteTableRow(dataCells);
                    } else {
                        dataCells[1].Font = docx.FontTableColumnData;
                        // Borders and data font are restored for the body rows, because row 1
                        // turned them off on the same reused cells.
                        dataCells[0].Borders = true;
                        dataCells[1].Borders = true;
                        dataCells[1].Value = "";
                        for (int column = 0; column < columnCount; column++) {
                            if (column == 0) {
                                // Body row r shows Y label r - 2, so the first Y label appears in
                                // table row 2.
                                dataCells[0].Value = matrix.GetYLabelCode(row - 2);
                            } else if (column == 1) {
                                dataCells[1].Value = matrix.YLabels[row - 2].Description;
                            } else {
                                // Each cell is coloured from the matrix category that its position
                                // refers to, using both background and text colour.
                                int categoryIndex = matrix.Matrix[row - 2, column - 2].CategoryIndex;
                                Interfaces.RiskMatrixCategory category = matrix.Categories[categoryIndex];
                                dataCells[column].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Top;
                                dataCells[column].BackgroundColor = category.Color;
                                dataCells[column].ForegroundColor = category.TextColor;
                                dataCells[column].Font = docx.FontTableColumnHeader;
                                dataCells[column].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
                                // The assessment is wrapped in two resource strings around its
                                // display code, while the residual shows only its display code. If
                                // both codes point to the same cell, only the assessment is shown,
                                // because it is tested first.
                                if (assessmentCode.Length > 0 && column - 2 == assessmentColumn && row - 2 == assessmentRow) {
                                    dataCells[column].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
                                    dataCells[column].Value = StringTable.GetResourceString(189112) + 
                                        matrix.GetAssessmentDisplayCode(assessment) + StringTable.GetResourceString(153062);
                                } else if (residualCode.Length > 0 && column - 2 == residualColumn && row - 2 == residualRow) {
                                    dataCells[column].Value = matrix.GetAssessmentDisplayCode(residualAssessment);
                                } else {
                                    // Cells holding neither assessment are cleared, because the
                                    // cells still carry values from the previous row.
                                    dataCells[column].Value = "";
                                }                                
                            }
                        }
                        // One table row is written per Y label, after all of its columns have been
                        // filled.
                        docx.WriteTableRow(dataCells);
                    }
                }
            }     
        }
        #endregion
    }    
}
