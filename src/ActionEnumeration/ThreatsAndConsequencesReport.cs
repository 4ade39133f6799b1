/*
 * Builds a Word document that lists each bow-tie group's hazards, with their threats and
 * consequences and any document links on each. The two-argument ProcessReport opens the docx
 * helper and lets the three-argument overload write the content, then saves to a generated path
 * and finishes the report. Groups and hazards are walked in container order. WriteEntity writes
 * one threat or consequence together with its link rows.
 */
using System;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Ralnono.XL;
using System.Drawing;

namespace ActionEnumeration
{
	public sealed class ThreatsAndConsequencesReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		#region Private
		private ThreatsAndConsequencesReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

		public ThreatsAndConsequencesReport(BowTieCaseFile caseFile)
			: base(caseFile)
		{
		}



		#region Overridden Methods
		public override string Title { get { return ReportStrings.RptListThreatsAndConsequences_Title; } }
		public override string Category { get { return ReportStrings.Report_Category_Lists; } }
		public override string Description { get { return ""; } }
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP};
			}
		}
		public override string ReportName { get { return StringTable.GetResourceString(412301); } }

		public override void GenerateReport() { ProcessReport(this.CaseContext, this.CaseFileTitle); }

		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
				crit.Required = new Type[] { typeof(BowTieGroupContainer) };
				return crit;
			}
		}

		#endregion
		#endregion

        private void ProcessReport(BowTieCaseFile f, string fileBaseName)
        {
            DocxHelper docxDoc = new DocxHelper();
			docxDoc.OpenDocument(true);
            string filePath = BowTieReportSectionBase.GenerateOutputFileName() + docxDoc.FileExtension;
            ProcessReport(f, fileBaseName, docxDoc);
            docxDoc.SaveDocument(filePath);
            BowTieReportSectionBase.FinishReport(filePath);
        }

        private void ProcessReport(BowTieCaseFile f, string fileBaseName, DocxHelper rptGenerator)
        {
			rptGenerator.CaseFileName = fileBaseName;
            rptGenerator.SubTitle = f.ToTerm(ReportStrings.RptListThreatsAndConsequences_SubTitle);
        
			int index = 0;
			foreach(BowTieGroup g in f.BowTieGroupContainer.BowTieGroups)
			{
				//write heading
				rptGenerator.SetFont(rptGenerator.FontHeader2);
				rptGenerator.Write(g.Text);
				rptGenerator.NewLine();
				foreach (Hazard h in g.Hazards)
				{
					Hazard hz = h;
					rptGenerator.NewLine();
					// Each hazard opens with a single full-width cell (width 100) with borders
					// off, holding the hazard text.
					Cell[] rowHeader = rptGenerator.GetNewCells(new int[] {100 });
					Cell.SetFont(rowHeader, rptGenerator.FontTableColumnHeader);
					Cell.SetBorders(rowHeader,false);
					rowHeader[0].Value = hz.Text;
					rptGenerator.WriteTableRow(rowHeader);
					// Labelled rows use a 5-width blank indent cell and a 95-width label cell,
					// bordered and in italic.
					Cell[] rowValue = rptGenerator.GetNewCells(new int[] { 5, 95  });
					Cell.SetBorders(rowValue, true);
					Cell.SetFont(rowValue, rptGenerator.FontNormalItalic);
					Cell[] rowValue2 = rptGenerator.GetNewCells(new int[] { 5, 10, 85 });
					Cell.SetBorders(rowValue2, true);
					Cell.SetFont(rowValue2, rptGenerator.FontNormalItalic);
					Cell.SetColors(rowValue2, Color.DarkBlue, Color.White);
					// The threats label and rows appear only when the hazard has threats, and the
					// consequences block only when it has consequences. A hazard with neither
					// shows just its header row.
					if (hz.Threats.Any())
					{
						rowValue[0].Value = "";
						rowValue[1].Value = f.GetPluralTypeDescription(typeof(Threat)) + ":";
						rptGenerator.WriteTableRow(rowValue);
						foreach (Threat t in hz.Threats)
						{
							WriteEntity(rptGenerator, t);
						}
					}
					if (hz.Consequences.Count > 0)
					{
						rowValue[0].Value = "";
						rowValue[1].Value = f.GetPluralTypeDescription(typeof(Consequence)) + ":";
						rptGenerator.WriteTableRow(rowValue);
						foreach (Consequence c in hz.Consequences)
						{
							WriteEntity(rptGenerator, c);
						}
					}
				}
				// A page break follows every group except the last: with 3 groups, breaks come
				// after indexes 0 and 1 but not after 2.
				if (index < f.BowTieGroupContainer.BowTieGroups.Count - 1)
				{
					rptGenerator.NewLine();
					rptGenerator.NewPage();
				}
				index++;
			}
        }
		/// <summary>
		/// Expects e to be a Threat or a Consequence; for any other entity both casts yield null
		/// and reading c.Description throws. It writes one three-column row of two blank indent
		/// cells and the text, then one four-column row per document link.
		/// </summary>
		void WriteEntity(Ralnono.OpenXml.Docx.DocxHelper rptGenerator, Entity e)
		{  
			//kick each value in a cell for the hyperlinks to work
			Consequence c = e as Consequence;
			Threat t = e as Threat;
			Cell[] rowValue = rptGenerator.GetNewCells(new int[] { 5,10 , 85 });
			Cell.SetBorders(rowValue, true);
			Cell.SetFont(rowValue, rptGenerator.FontTableColumnData);
			rowValue[0].Value = "";
			rowValue[1].Value = "";
			// The text is prefixed with five spaces, and a non-empty description is joined after
			// the {CR} marker; a null or empty description adds nothing.
			System.Text.StringBuilder msg = new System.Text.StringBuilder("     " + e.Text);
			string ed = t != null ? t.Description : c.Description;
			if (!string.IsNullOrEmpty(ed)) msg.Append("{CR}" + ed);
			rowValue[2].Value = msg.ToString();
			rptGenerator.WriteTableRow(rowValue);
			// The links are materialised once with ToArray, so the Any check and the loop read the
			// same set.
			DocumentLink[] docLinks = t != null ? t.DocumentLinks.ToArray() : c.DocumentLinks.ToArray();
			if (docLinks.Any())
			{
				// Widths 5, 20, 20 and 55: the two blank cells keep the indent bordered, both the
				// name cell and the location cell hyperlink to the location, and the last cell
				// gets a right border. The same cells are overwritten for each link.
				Cell[] rowValue3 = rptGenerator.GetNewCells(new int[] {5,20,20,55});
				rowValue3[0].Value = "";
				rowValue3[0].Borders = true;
				rowValue3[1].Value = "";
				rowValue3[1].Borders = true;
				rowValue3[3].BorderRight = true;
				foreach (DocumentLink dl in docLinks)
				{
					rowValue3[2].Value = dl.Name;
					rowValue3[2].HyperLinkUrl = dl.Location;
					rowValue3[3].Value = dl.Location;
					rowValue3[3].HyperLinkUrl = dl.Location;
					rptGenerator.WriteTableRow(rowValue3);
				}
			}
		}
	}
}
