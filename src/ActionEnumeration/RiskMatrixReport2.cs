/*
 * Builds a Word document that lays out the definition of each named risk matrix of the case file,
 * without any hazard data. GenerateReport prepares a DocxHelper, and UpdateRiskMatrixDefintions
 * passes each of the eight matrices in order to UpdateMatrix. The document is then saved under a
 * generated name and handed to FinishReport. Each table has a row of X label codes, a row with the
 * matrix name and X label descriptions, and one row per Y label whose cells show the category
 * colors and that cell's display code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using Ralnono.OpenXml.Docx;

namespace ActionEnumeration
{
    /// <summary>
    /// Implements the Risk Matrix Definitions report.
    /// </summary>
	public sealed class RiskMatrixReport2: BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Chains to the public constructor with an empty case file from CreateEmptyCaseFile.
		/// </summary>
		private RiskMatrixReport2(): this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}
		
		public RiskMatrixReport2(BowTieCaseFile caseFile): base(caseFile)
		{
		}
		
		private void InitializeComponent()
		{
			GenerateReport();
		}

        public override string Title { get { return ReportStrings.Report_RiskAssessmentMatrixDefinitions; } }
		public override string Category { get { return ReportStrings.Report_RiskAssessment; } }
		public override string Description { get { return ""; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(395418); }
        }

        /// <summary>
        /// Runs the report on the base class's CaseContext and CaseFileTitle.
        /// </summary>
        public override void GenerateReport()
        {
            GenerateReport(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Gets the top level criteria for the tree view.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            // Builds a new criteria object on each read and sets no Required types on it.
            get
            {
                TreeViewFilterTopLevelCrit item = new TreeViewFilterTopLevelCrit();
                return item;
            }
        }

        /// <summary>
        /// Title, subtitle and the 7-point base font are set before InitializeDocument. The content
        /// goes between initialization and SaveDocument, and FinishReport receives the saved path.
        /// </summary>
        private void GenerateReport(BowTieCaseFile casefile, string reportTitle)
        {
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string targetFile = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            docx.CaseFileName = reportTitle;
            docx.SubTitle = ReportStrings.RptRiskAssessments_SubTitle;
            docx.SetFontBaseProperties(7.0f);

            DocxHelperFactory.InitializeDocument(docx, false);
            docx.NewLine();

            UpdateRiskMatrixDefintions(casefile, docx);
            docx.SaveDocument(targetFile);

            BowTieReportSectionBase.FinishReport(targetFile);
        }


        /// <summary>
        /// The array fixes the order of the tables as matrix 1 through 8.
        /// </summary>
        private void UpdateRiskMatrixDefintions(BowTieCaseFile casefile, DocxHelper docx)
        {
            RiskMatrixData[] rmp = {
                casefile.RiskMatrix1,
                casefile.RiskMatrix2,
                casefile.RiskMatrix3,
                casefile.RiskMatrix4,
                casefile.RiskMatrix5,
                casefile.RiskMatrix6,
                casefile.RiskMatrix7,
                casefile.RiskMatrix8
            };

            // A blank line follows each of the eight entries, including matrices that UpdateMatrix
            // skips for having no name.
            foreach (RiskMatrixData rmData in rmp)
            {
                UpdateMatrix(rmData, docx);
                docx.NewLine();
            }
        }

        private void UpdateMatrix(RiskMatrixData riskMatrix, DocxHelper docx)
        {
            // An unnamed matrix counts as not defined and yields no table.
            if (String.IsNullOrEmpty(riskMatrix.MatrixName))
            {
                return;
            }

            // Two extra columns hold the Y label code and description, and two extra rows hold the
            // X label codes and the name and description row.
            int nColumns = riskMatrix.NumberOfXLabels + 2;
            int nRows = riskMatrix.NumberOfYLabels + 2;

            // Integer division: with 4 X labels nColumns is 6, so each column gets 97 / 5 = 19
            // percent before column 0 is narrowed to 3.
            int percWidth = Convert.ToInt32(97 / (nColumns - 1));

            List<Cell> dataRow = new List<Cell>();
            List<Cell> headerRow = new List<Cell>();

            // Two rows of cells are built once and reused for every table row, so each branch
            // below resets the properties it depends on before WriteTableRow.
            for (int jj = 0; jj < nColumns; jj++)
            {
                var c = new Cell();
                c.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                c.WidthPerc = percWidth;
                c.Borders = true;
                c.Font = docx.FontTableColumnData;
                dataRow.Add(c);

                c = new Cell();
                c.WidthPerc = percWidth;
                c.Borders = true;
                c.Font = docx.FontTableColumnHeader;
                c.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                headerRow.Add(c);
            }
            dataRow[0].Font = docx.FontTableColumnHeader;
            dataRow[0].WidthPerc = 3;
            dataRow[0].Value = StringTable.GetResourceString(3451);
            dataRow[1].Value = StringTable.GetResourceString(3451);
            dataRow[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Left;

            headerRow[0].WidthPerc = 3;
            headerRow[0].Borders = false;
            headerRow[0].Value = StringTable.GetResourceString(3451);
            headerRow[1].Value = StringTable.GetResourceString(3451);
            headerRow[1].Borders = false;

            for (int jj = 2; jj < nColumns; jj++)
            {
                headerRow[jj].Value = riskMatrix.XLabels[jj - 2];
            }

            // Row 0 holds the X label codes, row 1 the matrix name and X label descriptions, and
            // each later row ii maps to Y label ii - 2.
            for (int ii = 0; ii < nRows; ii++)
            {
                if (ii == 0)
                {
                    headerRow[0].Value = StringTable.GetResourceString(3451);
                    headerRow[0].Value = StringTable.GetResourceString(37430);
                    headerRow[0].Borders = false;
                    headerRow[1].Borders = false;

                    for (int jj = 2; jj < nColumns; jj++)
                    {
                        string lbCode = riskMatrix.GetXLabelCode(jj - 2);
                        headerRow[jj].Value = lbCode;
                    }

                    docx.WriteTableRow(headerRow);
                }
                else if (ii == 1)
                {
                    // Row 1 removes the borders of the two leading cells and shows the matrix name
                    // in the description column.
                    dataRow[0].Borders = false;
                    dataRow[1].Borders = false;
                    dataRow[1].Font = docx.FontTableColumnHeader;
                    dataRow[1].Value = riskMatrix.MatrixName;
                    for (int jj = 2; jj < nColumns; jj++)
                    {
                        dataRow[jj].Font = docx.FontTableColumnData;
                        dataRow[jj].Value = riskMatrix.XLabels[jj - 2].Description;
                    }

                    docx.WriteTableRow(dataRow);
                }
                else
                {
                    // Body rows restore the borders and data font that row 1 changed on the shared
                    // cells.
                    dataRow[1].Font = docx.FontTableColumnData;
                    dataRow[0].Borders = true;
                    dataRow[1].Borders = true;
                    dataRow[1].Value = "";
                    for (int jj = 0; jj < nColumns; jj++)
                    {
                        if (jj == 0)
                        {
                            dataRow[0].Value = riskMatrix.GetYLabelCode(ii - 2);
                        }
                        else if (jj == 1)
                        {
                            dataRow[1].Value = riskMatrix.YLabels[ii - 2].Description;
                        }
                        else
                        {
                            // The cell's category index selects its background and text colors
                            // from the matrix categories.
                            int categoryIndex = riskMatrix.Matrix[ii - 2, jj - 2].CategoryIndex;

                            RiskMatrixCategory rmCat = riskMatrix.Categories[categoryIndex];

                            // The display code is requested by column, then row, both zero-based
                            // within the matrix body; jj = 3 and ii = 4 ask for (1, 2).
                            string s = riskMatrix.GetAssessmentDisplayCode(jj - 2, ii - 2);
                            dataRow[jj].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Top;
                            dataRow[jj].BackgroundColor = rmCat.Color;
                            dataRow[jj].ForegroundColor = rmCat.TextColor;
                            dataRow[jj].Font = docx.FontTableColumnHeader;
                            dataRow[jj].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
                            dataRow[jj].Value = s;
                        }
                    }

                    docx.WriteTableRow(dataRow);
                }
            }
        }
    }
}
