using System;
using System.Drawing;
using System.Windows.Forms;

using Ralnono;
using Ralnono.Reporting;
using Ralnono.OpenXml;
using Ralnono.OpenXml.Docx;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;


namespace ActionEnumeration
{
	/// <summary>
	/// Implements the Overview contents report for bow ties Docx
	/// </summary>
	public sealed class CaseFileOverviewReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Uses the case file that is active when the report is created.
		/// </summary>
		private CaseFileOverviewReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{

		}

		/// <summary>
		/// Constructor with specific detail 
		/// </summary>
		/// <param name="caseFile">Target caseFile</param>
		public CaseFileOverviewReport(BowTieCaseFile caseFile) : base(caseFile)
		{

		}

		#region Abstract methods and properties from BowTieDocumentTemplate
		private void RunReport()
		{
			this.GenerateReport();
		}

		/// <summary>
		/// Gets an identifying string for a specific PrintDocument class, eg "Event and CAF Form". This string 
		/// is then displayed and can be used by users when the print manager is consulted to learn about available
		/// documents
		/// </summary>
		public override string Title
		{
			get { return ReportStrings.RptContentsOfCaseFileOverview_Title; }
		} //Title

		/// <summary>
		/// Specifies the category of a specific <i>BowTieDocumentTemplate</i>
		/// </summary>
		public override string Category { get { return ReportStrings.Report_Category_Other; } } //Category

		/// <summary>
		/// Gets the string describing the File Name of the report
		/// </summary>
		public override string Description { get { return ""; } }

		/// <summary>
		/// Gets the licenses under which the service is available, Free or Pro.  Returning just the <i>LicenseEnum.Pro</i> 
		/// would mark the service as only available to Pro users
		/// </summary>
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
		} //AvailableInLicensedVersions

		public override string ReportName
		{
			get { return StringTable.GetResourceString(411183); }
		}

		public override void GenerateReport()
		{
			this.WriteOverview(this.CaseContext, this.CaseFileTitle);
		} //print() ------------
		#endregion

		#region Implementation of IHasTreeViewFilterCriteria
		/// <summary>
		/// Gets the TvwFilterTopLevelCrit of this print option, requiring a bow tie group container
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{ 
				TreeViewFilterTopLevelCrit Criteria = new TreeViewFilterTopLevelCrit();
				// The report needs the filter criteria to include a bow tie group container. A new
				// criteria object is built on each get.
				Criteria.Required = new System.Type[] {typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer)};
				return Criteria;
			}
		}
        #endregion

        #region Private methods

		/// <summary>
		/// Output all of the BowTies in the specified CaseFile
		/// </summary>
		/// <param name="caseFile">CaseFile targeted for report</param>
		/// <param name="caseFileName">Name of the CaseFile</param>
		private void WriteOverview(BowTieCaseFile caseFile, string caseFileName)
		{
			//Set up a Docx Report
			TypeDescription hazardTypeDescription = caseFile.GetTypeDescriptionObject(typeof(Hazard));
			TypeDescription bowtieTypeDescription = caseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
			TypeDescription consequenceTypeDescription = caseFile.GetTypeDescriptionObject(typeof(Consequence));
			TypeDescription threatTypeDescription    = caseFile.GetTypeDescriptionObject(typeof(Threat));

			// The same text is used as the document subtitle and as the first heading.
			string reportTitle = ReportStrings.RptContentsOfCaseFileOverview_CaseOverview;
			DocxHelper doc = DocxHelperFactory.CreateDocxHelper();
			string fileName = BowTieReportSectionBase.GenerateOutputFileName() + doc.FileExtension;
			// The base font size is set before the document is opened.
			doc.SetFontBaseProperties(8);

			doc.CaseFileName = caseFileName;
			doc.SubTitle = reportTitle;

			//Open the document
			DocxHelperFactory.InitializeDocument(doc, true);

			//Write the report title only
			doc.SetFont(doc.FontHeader1);
			doc.Write(reportTitle);
			doc.NewLine();

			//Subtitle
			doc.SetFont(doc.FontSubTitle);
			doc.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileName));

			//Now loop through the bowties
			for (int i = 0; i < caseFile.BowTieGroupContainer.BowTieGroups.Count; i++)
			{
				BowTieGroup bg = caseFile.BowTieGroupContainer.BowTieGroups[i];

				// The first diagram follows the subtitle on a new line, and every later one starts
				// on a new page.
				if (i > 0)
				{
					doc.NewPage();
				} 
				else
				{
					doc.NewLine();
				} //if-else

				//Headings
				doc.SetFont(doc.FontHeader2);
				// The heading is formatted from resource 13852 with the diagram's type description
				// and its text.
				doc.Write(string.Format(StringTable.GetResourceString(13852), bg.GetTypeDescription(), bg.Text));

				//Create the table header
				int[] widths = new int[] {17, 18, 35, 30};
				// The widths 17, 18, 35 and 30 add up to 100. Every hazard row reuses the same
				// array, so its columns line up with the header.
				Cell[] headerCells = doc.GetNewCells(widths);
				Cell.SetFont(headerCells, doc.FontTableColumnHeader);
				Cell.SetBorders(headerCells, false);
				Cell.SetBorderColor(headerCells, System.Drawing.Color.Black);
				headerCells[0].Value = hazardTypeDescription.ActiveDescription;
				headerCells[1].Value = hazardTypeDescription.GetPropertyDescription(StringTable.GetResourceString(160640));
				headerCells[2].Value = caseFile.ToTerm(ReportStrings.RptContentsOfCaseFileOverview_ThreatsAndConsequences);
				headerCells[3].Value = ReportStrings.RptContentsOfCaseFileOverview_RiskAssessments;
				doc.WriteTableRow(headerCells);
				doc.SetAsHeaderRow(true);
            
				//Output hazards and threats and consequences
				for (int j = 0; j < bg.Hazards.Count; j++)
				{
					// A hazard with no threats and no consequences writes no row, so its code,
					// name and top event do not appear in the table.
					Hazard haz = bg.Hazards[j];
					Cell[] hazCells = doc.GetNewCells(widths);
					Cell.SetBorders(hazCells, true);
					Cell.SetBorderColor(hazCells, System.Drawing.Color.Black);
					// Every hazard row starts with the top-of-block style. The threat and
					// consequence steps below may replace it.
					this.SetTopBlockBorders(hazCells);
				
					//Output data
					hazCells[0].Value = (haz.Code + StringTable.GetResourceString(3451) + haz.Name).Trim();
					hazCells[1].Value = haz.TopEvent;

					//Iterate through sub events
					int l = haz.Threats.Count + haz.Consequences.Count;
					// l is the hazard's threat count plus its consequence count, and m counts how
					// many of those have been handled. All threats share one row, but each threat
					// still adds 1 to m. For example, 2 threats and 2 consequences give l = 4. The
					// threat row leaves m at 2, the first consequence row (m = 3) gets middle
					// borders and the second (m = 4) gets bottom borders.
					int m = 0;

					// Threats
					if(haz.Threats.Count > 0)
					{
						// All threats of the hazard go into one cell. Each is formatted with
						// resource 184588 and followed by resource 5159.
						string t = "";
						for(int j1  = 0; j1 < haz.Threats.Count; j1++)
						{
							m++;
							Threat threat = haz.Threats[j1];
							t += string.Format(StringTable.GetResourceString(184588),
								threat.GetAbbreviatedTypeDescription(), 
								threat.Text) + StringTable.GetResourceString(5159);
						}

						// Style
						if (haz.Consequences.Count > 0)
							this.SetTopBlockBorders(hazCells);
						else
							this.SetBottomBlockBorders(hazCells);

						// The threat and risk cells of the threat row get all four borders on top
						// of the block style. The next block-border call resets every cell, so
						// consequence rows do not keep these borders.
						hazCells[2].Borders = true;
						hazCells[3].Borders = true;
						hazCells[2].Value = t;
						doc.WriteTableRow(hazCells);
						// Hazard name and top event are blanked once the first row of the block is
						// written, so they show only once per hazard. Cell 3 is not blanked here.
						this.ClearCells(hazCells, 0, 2);
					}

					// Consequences
					for (int k = 0; k < haz.Consequences.Count; k++)
					{
						//Output consequence data
						m++;
						Consequence conseq = haz.Consequences[k];
						// Each consequence gets its own row. Cells 2 and 3 are overwritten for
						// every consequence, so nothing carries over from the previous row.
						hazCells[2].Value = string.Format(StringTable.GetResourceString(184588),
							conseq.GetAbbreviatedTypeDescription(),
							conseq.Text);
						// Build up risk assessments into risk assessment column
						hazCells[3].Value = "";
						string ra = "";

						// Risk Matrix 1
						if(caseFile.RiskMatrix1.MatrixName.Length > 0 && conseq.RiskAssessment1.Trim().Length > 0)
						{
							// A matrix adds text only when it has a name and the consequence's
							// assessment for it is not blank. The initial assessment gets resource
							// 189112 before its display code and 153062 after its description; the
							// residual one just below gets neither. Text is appended for matrices
							// 1 to 8 in order, the initial assessment before the residual one.
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix1.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix1.GetAssessmentDisplayCode(conseq.RiskAssessment1),
							caseFile.RiskMatrix1.GetRiskAssessmentDescription(conseq.RiskAssessment1) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix1.MatrixName.Length > 0 && conseq.ResidualRiskAssessment1.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•', 
							caseFile.RiskMatrix1.MatrixName, 
							caseFile.RiskMatrix1.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment1),
							caseFile.RiskMatrix1.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment1));
						}

						// Risk Matrix 2
						if(caseFile.RiskMatrix2.MatrixName.Length > 0 && conseq.RiskAssessment2.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix2.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix2.GetAssessmentDisplayCode(conseq.RiskAssessment2),
							caseFile.RiskMatrix2.GetRiskAssessmentDescription(conseq.RiskAssessment2) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix2.MatrixName.Length > 0 && conseq.ResidualRiskAssessment2.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix2.MatrixName, 
							caseFile.RiskMatrix2.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment2),
							caseFile.RiskMatrix2.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment2));
						}

						// Risk Matrix 3
						if(caseFile.RiskMatrix3.MatrixName.Length > 0 && conseq.RiskAssessment3.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236),
							'•', 
							caseFile.RiskMatrix3.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix3.GetAssessmentDisplayCode(conseq.RiskAssessment3),
							caseFile.RiskMatrix3.GetRiskAssessmentDescription(conseq.RiskAssessment3) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix3.MatrixName.Length > 0 && conseq.ResidualRiskAssessment3.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236),
							'•',
							caseFile.RiskMatrix3.MatrixName, 
							caseFile.RiskMatrix3.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment3),
							caseFile.RiskMatrix3.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment3));
						}

						// Risk Matrix 4
						if(caseFile.RiskMatrix4.MatrixName.Length > 0 && conseq.RiskAssessment4.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix4.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix4.GetAssessmentDisplayCode(conseq.RiskAssessment4),
							caseFile.RiskMatrix4.GetRiskAssessmentDescription(conseq.RiskAssessment4) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix4.MatrixName.Length > 0 && conseq.ResidualRiskAssessment4.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix4.MatrixName, 
							caseFile.RiskMatrix4.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment4),
							caseFile.RiskMatrix4.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment4));
						}

						// Risk Matrix 5
						if(caseFile.RiskMatrix5.MatrixName.Length > 0 && conseq.RiskAssessment5.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix5.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix5.GetAssessmentDisplayCode(conseq.RiskAssessment5),
							caseFile.RiskMatrix5.GetRiskAssessmentDescription(conseq.RiskAssessment5) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix5.MatrixName.Length > 0 && conseq.ResidualRiskAssessment5.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix5.MatrixName, 
							caseFile.RiskMatrix5.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment5),
							caseFile.RiskMatrix5.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment5));
						}

						// Risk Matrix 6
						if(caseFile.RiskMatrix6.MatrixName.Length > 0 && conseq.RiskAssessment6.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix6.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix6.GetAssessmentDisplayCode(conseq.RiskAssessment6),
							caseFile.RiskMatrix6.GetRiskAssessmentDescription(conseq.RiskAssessment6) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix6.MatrixName.Length > 0 && conseq.ResidualRiskAssessment6.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•',
							caseFile.RiskMatrix6.MatrixName, 
							caseFile.RiskMatrix6.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment6),
							caseFile.RiskMatrix6.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment6));
						}

						// Risk Matrix 7
						if(caseFile.RiskMatrix7.MatrixName.Length > 0 && conseq.RiskAssessment7.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•', 
							caseFile.RiskMatrix7.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix7.GetAssessmentDisplayCode(conseq.RiskAssessment7),
							caseFile.RiskMatrix7.GetRiskAssessmentDescription(conseq.RiskAssessment7) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix7.MatrixName.Length > 0 && conseq.ResidualRiskAssessment7.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•', 
							caseFile.RiskMatrix7.MatrixName, 
							caseFile.RiskMatrix7.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment7),
							caseFile.RiskMatrix7.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment7));
						}

						// Risk Matrix 8
						if(caseFile.RiskMatrix8.MatrixName.Length > 0 && conseq.RiskAssessment8.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•', 
							caseFile.RiskMatrix8.MatrixName, 
							StringTable.GetResourceString(189112) + caseFile.RiskMatrix8.GetAssessmentDisplayCode(conseq.RiskAssessment8),
							caseFile.RiskMatrix8.GetRiskAssessmentDescription(conseq.RiskAssessment8) + StringTable.GetResourceString(153062));

						}
						if(caseFile.RiskMatrix8.MatrixName.Length > 0 && conseq.ResidualRiskAssessment8.Trim().Length > 0)
						{
							ra += string.Format(StringTable.GetResourceString(411236), 
							'•', 
							caseFile.RiskMatrix8.MatrixName, 
							caseFile.RiskMatrix8.GetAssessmentDisplayCode(conseq.ResidualRiskAssessment8),
							caseFile.RiskMatrix8.GetRiskAssessmentDescription(conseq.ResidualRiskAssessment8));
						}


						// ra stays empty when no matrix added text, which leaves the cell blank.
						hazCells[3].Value = ra;

						// If no risk assessment data was added, add nothing to the cell - including the bullet
						if (ra == "")
						{
							hazCells[3].Value = "";
						}

						// Style
						if( m == 1 )
							this.SetTopBlockBorders(hazCells);
						// With no threats and exactly one consequence, m equals both 1 and l. The
						// bottom style then runs after the top style and replaces it.
						if(m > 1 && m < l)
							this.SetMiddleBlockBorders(hazCells);
						else if(m == l) // Last sub event, so cap off border
							this.SetBottomBlockBorders(hazCells);

						//End of it all...
						doc.WriteTableRow(hazCells);
						this.ClearCells(hazCells, 0, 2);
					}
				}
			}

			//All done: save the report...
			doc.SaveDocument(fileName);
			// The document is saved under a temporary name and then opened.
			BowTieReportSectionBase.FinishReport(fileName);
		}

		/// <summary>
		/// Blank a set of cells
		/// </summary>
		/// <param name="cells">Cells to be blanked</param>
		/// <param name="begin">Index of the first cell to blank</param>
		/// <param name="nCells">Number of cells to blank</param>
		private void ClearCells(Cell[] cells, int begin, int nCells)
		{
			//Blank out the cells in the range, stopping at the end of the array
			for (int i = begin; i < begin + nCells; i++)
			{
				// Indices past the end of the array are not written. A zero or negative count
				// writes nothing.
				if (i <= cells.Length - 1)
				{
					cells[i].Value = "";
				}
				else
				{
					return;
				}
			}
		}

		/// <summary>
		/// Setting borders for the first table cell in a bowtie block.
		/// </summary>
		/// <param name="cells">Cells to be modified</param>
		private void SetTopBlockBorders(Cell[] cells)
		{
			// Set borders
			foreach (Cell cell in cells)
			{
				// Clearing Borders first removes every side, so only the sides set below remain.
				// The middle and bottom helpers follow the same pattern.
				cell.Borders = false;
				cell.BorderTop = true;
				cell.BorderLeft = true;
				cell.BorderRight = true;
			}
		}

		/// <summary>
		/// Setting borders for a middle table cell in a bowtie block.
		/// </summary>
		/// <param name="cells">Cells to be modified</param>
		private void SetMiddleBlockBorders(Cell[] cells)
		{
			// Set borders
			foreach (Cell cell in cells)
			{
				// Middle rows get only side borders, with no top or bottom edge inside the hazard
				// block.
				cell.Borders = false;
				cell.BorderLeft = true;
				cell.BorderRight = true;
			}
		}

		/// <summary>
		/// Setting borders for the last table cell in a bowtie block.
		/// </summary>
		/// <param name="cells">Cells to be modified</param>
		private void SetBottomBlockBorders(Cell[] cells)
		{
			// Set borders
			foreach (Cell cell in cells)
			{
				cell.Borders = false;
				cell.BorderBottom = true;
				cell.BorderLeft = true;
				cell.BorderRight = true;
			}
		}
		#endregion
	}
}
