/*
 * Builds a Word document that shows, for each selected hazard, every named risk matrix of the case
 * file with that hazard's assessments marked on it. GenerateReport sets up a DocxHelper.
 * UpdateRiskMatrixReport walks bowtie groups and their hazards in case-file order and filters them
 * by SelectedHazards. UpdateMatrix then writes one table for each matrix that has an assessment.
 * The eight case-file matrices are paired by index with the eight inherent and eight residual
 * assessment strings of each hazard, and the saved file is passed to FinishReport.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System.Globalization;
using System.Linq;
using Ralnono.OpenXml.Docx;

namespace ActionEnumeration
{
    /// <summary>
    /// Implements the risk assessment report that shows the full risk matrices per hazard.
    /// </summary>
	public sealed class RiskAssessmentReport: BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Chains to the public constructor with an empty case file from CreateEmptyCaseFile.
		/// </summary>
		private RiskAssessmentReport(): this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}
		
		public RiskAssessmentReport(BowTieCaseFile caseFile): base(caseFile)
		{
		}
		
		private void InitializeComponent()
		{
			GenerateReport();
		}

        public override string Title { get { return ReportStrings.RptRiskAssessments_Title + StringTable.GetResourceString(395463); } }
		public override string Category { get { return ReportStrings.Report_RiskAssessment; } }
		public override string Description { get { return ""; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(10708); }
        }

		/// <summary>
		/// Hazards to include in the report; when null, UpdateRiskMatrixReport applies no filter to
		/// groups or hazards. A hazard outside this list is skipped even when its group is visited.
		/// </summary>
		public List<Hazard> SelectedHazards { get; set; }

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
            // Builds a new criteria object on each read, with BowTieGroupContainer as its only
            // required type.
            get
            {
                TreeViewFilterTopLevelCrit item = new TreeViewFilterTopLevelCrit();
                item.Required = new Type[] { typeof(BowTieGroupContainer) }; 
                return item;
            }
        }


        /// <summary>
        /// Title, subtitle and the 7-point base font are set before InitializeDocument. The content
        /// is written between initialization and SaveDocument, and FinishReport receives the same
        /// path that was saved.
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

            UpdateRiskMatrixReport(casefile, docx);
            docx.SaveDocument(targetFile);

            BowTieReportSectionBase.FinishReport(targetFile);
        }

        /// <summary>
        /// Visits groups in the order of the case file's container, not the order of the selection,
        /// and writes one section for each hazard that passes the filter.
        /// </summary>
        private void UpdateRiskMatrixReport(BowTieCaseFile casefile, DocxHelper docx)
        {
            TypeDescription bowtieGroupTypeDesc = casefile.GetTypeDescriptionObject(typeof(BowTieGroup));
            TypeDescription topeventTypeDesc = casefile.GetTypeDescriptionObject(typeof(Hazard));

            // Index ii of this array pairs with RiskAssessment(ii+1) and
            // ResidualRiskAssessment(ii+1) below, so the three arrays must keep the same order and
            // length.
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

            // A null group list means every group is visited; otherwise only groups contained in
            // the returned list are.
            var bowTieGroups = BowTieReportSectionBase.GetBowTieGroups(SelectedHazards);
            bool bowTieGroupFirstInstance = true;
            foreach (BowTieGroup bowTieGroup in casefile.BowTieGroupContainer.BowTieGroups)
            {
                if(bowTieGroups != null && !bowTieGroups.Contains(bowTieGroup))
                {
                    continue;
                }

                // Ensures a group's heading is written once, above its first reported hazard; a
                // group whose hazards are all filtered out gets no heading.
                bool bowTieGroupHeaderWritten = false;
                foreach (Hazard topevent in bowTieGroup.Hazards)
                {
                    if (SelectedHazards != null && !SelectedHazards.Contains(topevent))
                    {
                        continue;
                    }
                    
                    // Every reported hazard after the first in the document starts on a new page,
                    // so a group heading lands on the same page as its first hazard.
                    if (bowTieGroupFirstInstance)
                        bowTieGroupFirstInstance = false;
                    else
                        docx.NewPage();

                    if (!bowTieGroupHeaderWritten)
                    {
						docx.SetFont(docx.FontHeader1);
						docx.Write(bowtieGroupTypeDesc.ActiveDescription + StringTable.GetResourceString(35671) + bowTieGroup.Text);
						bowTieGroupHeaderWritten = true;
                    }

					docx.SetFont(docx.FontHeader2);
                    docx.NewLine();
					docx.Write(topeventTypeDesc.ActiveDescription + StringTable.GetResourceString(35671) + topevent.Text);

                    string[] raArray = {
                        topevent.RiskAssessment1,
                        topevent.RiskAssessment2,
                        topevent.RiskAssessment3,
                        topevent.RiskAssessment4,
                        topevent.RiskAssessment5,
                        topevent.RiskAssessment6,
                        topevent.RiskAssessment7,
                        topevent.RiskAssessment8
                    };

                    string[] residualRaArray = {
						topevent.ResidualRiskAssessment1,
						topevent.ResidualRiskAssessment2,
						topevent.ResidualRiskAssessment3,
						topevent.ResidualRiskAssessment4,
						topevent.ResidualRiskAssessment5,
						topevent.ResidualRiskAssessment6,
						topevent.ResidualRiskAssessment7,
						topevent.ResidualRiskAssessment8
					};

                    for (int ii = 0; ii < rmp.Length; ii++)
                    {
                        var rm = rmp[ii];
                        var ra = raArray[ii];
                        var residualra = residualRaArray[ii];
                        // A matrix without a name counts as not defined and is skipped; a defined
                        // matrix is drawn only when this hazard has at least one of its two
                        // assessments for it.
                        if (rm.MatrixName.Length <= 0)
                        {
                            continue;
                        }

                        if (ra.Length <= 0 && residualra.Length <= 0)
                        {
                            continue;
                        }

                        // Each table is followed by a blank line.
                        UpdateMatrix(rm, docx, ra, residualra);
                        docx.NewLine();
                    }
                }
            }
        }

        /// <summary>
        /// Draws one matrix as a table: a row of X label codes, a row with the matrix name and X
        /// label descriptions, then one row per Y label whose cells take their category colors. The
        /// two assessment strings, a column letter followed by a row number, are written into the
        /// cells they address.
        /// </summary>
        private void UpdateMatrix(RiskMatrixData riskMatrix, DocxHelper docx, string ra, string residualRa)
        {
            // upperRa is taken from residualRa and upperResidualRa from ra; the checks further
            // down use the names as they stand.
            string upperRa = residualRa.ToUpper(CultureInfo.InvariantCulture);
            string upperResidualRa = ra.ToUpper(CultureInfo.InvariantCulture);
            // Returns without writing when neither assessment is set.
            if (upperRa.Length <= 0 && upperResidualRa.Length <= 0)
            {
                return;
            }

            // Two extra columns hold the Y label code and description, and two extra rows hold the
            // X label codes and the name and description row.
            int nColumns = riskMatrix.NumberOfXLabels + 2;
            int nRows = riskMatrix.NumberOfYLabels + 2;

            // Integer division: with 5 X labels nColumns is 7, so each column gets 97 / 6 = 16
            // percent; column 0 is then narrowed to 3.
            int percWidth = Convert.ToInt32(97 / (nColumns - 1));

            // The same Cell objects are reused for every row written, so each branch below resets
            // the properties it depends on before WriteTableRow.
            List<Cell> dataRow = new List<Cell>();
            List<Cell> headerRow = new List<Cell>();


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

            int ratingMatrixColumn = 0;
            int ratingMatrixRow = 0;
            int riskMatrixColumn = 0;
            int riskMatrixRow = 0;

            // Parses the string from ra: "c3" becomes "C3", the digits after the first character
            // give row 3, and 'C' - 'A' gives column 2. The loop below compares these with ii - 2
            // and jj - 2, which addresses Matrix[3, 2].
            if (upperResidualRa.Length > 1)
            {
                if (Int32.TryParse(upperResidualRa.Substring(1), out ratingMatrixRow))
                {
                    ratingMatrixColumn = upperResidualRa[0] - 'A';
                }
            }

            // Same parse for the string from residualRa, into riskMatrixColumn and riskMatrixRow.
            if (upperRa.Length > 1)
            {
                if (Int32.TryParse(upperRa.Substring(1), out riskMatrixRow))
                {
                    riskMatrixColumn = upperRa[0] - 'A';
                }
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

							dataRow[jj].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Top;
							dataRow[jj].BackgroundColor = rmCat.Color;
							dataRow[jj].ForegroundColor = rmCat.TextColor;
							dataRow[jj].Font = docx.FontTableColumnHeader;
							dataRow[jj].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;

                            // The cell addressed by ra shows its display code between two resource
                            // strings, and the cell addressed by residualRa shows its code alone.
                            // If both address the same cell, this first branch wins and only the
                            // ra code appears.
                            if (upperResidualRa.Length > 0 && (jj - 2) == ratingMatrixColumn && (ii-2) == ratingMatrixRow )
                            {
                                dataRow[jj].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
                                dataRow[jj].Value = StringTable.GetResourceString(189112) + riskMatrix.GetAssessmentDisplayCode(ra) + StringTable.GetResourceString(153062);
                            }
                            else if(upperRa.Length > 0 && (jj - 2) == riskMatrixColumn && (ii - 2) == riskMatrixRow)
                            {
							    string s = riskMatrix.GetAssessmentDisplayCode(residualRa);
								dataRow[jj].Value = s;
                            }
							else {
								// Cells addressed by neither assessment are cleared, because the
								// shared cell objects still hold values from the previous row.
								dataRow[jj].Value = "";
							}
						}
					}

					docx.WriteTableRow(dataRow);
				}
			}
		}
	}
}
