/*
 * Exports document links as an indented spreadsheet outline, placing each link's text in the
 * column that matches its nesting level, followed by fixed columns for location, description, code
 * and name. GenerateReport passes SelectedLink to the private overload. When no link is selected,
 * the links of every group are reported; otherwise only the selected link and its descendants are.
 * The deepest nesting level is measured first because it decides where the fixed columns start,
 * and WriteTableHeader and GenerateReportItem must both use that same maxLevel. GenerateReportItem
 * recurses into child links inside outline groups, after which the fixed columns are auto-fitted
 * and the file is saved.
 */
using System;
using System.Drawing;

using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.XL;
using System.Windows.Forms;
using SpreadsheetGear;

namespace ActionEnumeration
{
	/// <summary>
	/// Document link report
	/// </summary>
	public sealed class DocumentLinkReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Number of fixed data columns written per row: location, description, code and name.
		/// </summary>
		private const int ColumnCount = 4;
		/// <summary>
		/// Gap in columns between the last nesting column and the first data column. With maxLevel
		/// 2, each row has 11 cells and the data occupy columns 7 to 10.
		/// </summary>
		private const int ColumnOffset = 5;

		#region Constructor
        /// <summary>
        /// Chains to the public constructor with an empty case file.
        /// </summary>
        private DocumentLinkReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
            this.Icon = ReportIcons.XpIcon16;
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="document"></param>
		public DocumentLinkReport(BowTieCaseFile document)
			:base(document)
		{
            this.Icon = ReportIcons.XpIcon16;
		}
		#endregion

        private void SelectTreeView()
        {
            this.GenerateReport();
        }

        public override string Title { get { return ReportStrings.RptDocumentLinks_Title; } }
        public override string Category { get { return ReportStrings.Report_Category_Lists; } }
        public override string Description { get { return ReportStrings.RptDocumentLinks_Description; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.AnyLicense };
            }
        }

        public override string ReportName
        {
            get { return "7_Lists_Reports"; }
        }

		/// <summary>
		/// Builds the report for the current document and the selected link.
		/// </summary>
		public override void GenerateReport()
		{
			this.GenerateReport(this.CaseContext, this.CaseFileTitle, this.SelectedLink);
		}

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit rval = new TreeViewFilterTopLevelCrit();
                rval.Required = new Type[] { typeof(BowTieGroupContainer), typeof(DocumentLinkGroupContainer) };
                return rval;
            }
        }

		/// <summary>
		/// Null means every document link group is reported; otherwise only this link's subtree is
		/// reported.
		/// </summary>
		public DocumentLink SelectedLink { get; set; } = null;

		protected int GetMaxDepth(EntityList<DocumentLink> dls){ return GetMaxDepth(dls, 0); }
		/// <summary>
		/// Returns the deepest level reached below lvl. An empty list returns lvl, one link without
		/// children returns lvl + 1, and a link whose single child has no children returns lvl + 2.
		/// </summary>
		private int GetMaxDepth(EntityList<DocumentLink> dls, int lvl)
		{
			int rval = lvl;
			foreach (DocumentLink dl in dls)
			{
				int l = GetMaxDepth(dl.DocumentLinks, lvl + 1);
				if (l > rval) { rval = l; }
			}
			return rval;
		}

		private void WriteTableHeader(BowTieCaseFile doc, XLHelper xl, int maxLevel)
		{
			TypeDescription dl = doc.GetTypeDescriptionObject(typeof(DocumentLink));

			// The header row has maxLevel + ColumnCount + ColumnOffset cells, the same width as
			// every data row, so the headers line up with the values.
			Cell[] cells = xl.GetNewCells(maxLevel + ColumnCount + ColumnOffset);
			
			Cell.SetFont(cells, xl.FontTableColumnHeader);

            // Nesting columns before maxLevel stay unstyled; from maxLevel on, cells get borders
            // and dark blue text.
            for (int i = maxLevel; i < maxLevel + ColumnCount + ColumnOffset; i++)
            {
                cells[i].Borders = true;
                cells[i].ForegroundColor = Color.DarkBlue;
            }

            cells[maxLevel + ColumnOffset].Value = dl.GetPropertyDescription("Location");
            cells[maxLevel + ColumnOffset + 1].Value = dl.GetPropertyDescription("Description");
            cells[maxLevel + ColumnOffset + 2].Value = dl.GetPropertyDescription("WikiCode");
            cells[maxLevel + ColumnOffset + 3].Value = dl.GetPropertyDescription("Name");

			xl.WriteTableRow(cells);
		}

		/// <summary>
		/// Writes the document link table and opens it.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="caseFileTitle"></param>
		/// <param name="documentLink"></param>
		private void GenerateReport(BowTieCaseFile doc, string caseFileTitle, DocumentLink documentLink)
		{
			TypeDescription td = doc.GetTypeDescriptionObject(typeof(DocumentLink));
			XLHelper xl = new XLHelper();
			string filename = BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension;

			xl.CaseFileName = caseFileTitle;
            xl.SubTitle = doc.ToTerm(ReportStrings.RptDocumentLinks_DocumentLinkReport);
			xl.SetFontBaseProperties(8f);
			xl.UseCellTextWrapping = false;

			xl.OpenDocument(true);

            int maxLevel = 0;
            // With no selected link, the depth is the largest across all groups, so one header
            // fits the rows of every group.
            if (documentLink == null)
            {
                maxLevel = 0;
                foreach (DocumentLinkGroup dlg in doc.DocumentLinkGroupContainer.DocumentLinkGroups)
                {
                    int l = GetMaxDepth(dlg.DocumentLinks, link => link.DocumentLinks);
                    if (l > maxLevel) { maxLevel = l; }
                }
                WriteTableHeader(doc, xl, maxLevel);

                foreach (DocumentLinkGroup dlg in doc.DocumentLinkGroupContainer.DocumentLinkGroups)
                {
                    foreach (DocumentLink dl in dlg.DocumentLinks)
                    {
                        GenerateReportItem(doc, xl, dl, 0, maxLevel);
                        // An extra line follows each top-level link's block.
                        xl.NewLine();
                    }
                }
            }
            else
            {
                // The selected link itself occupies level 0, so its subtree depth is raised by
                // one. A selected link without children gives maxLevel 1.
                maxLevel = this.GetMaxDepth(documentLink.DocumentLinks) + 1;
                this.WriteTableHeader(doc, xl, maxLevel);
                this.GenerateReportItem(doc, xl, documentLink, 0, maxLevel);
            }
            // Only the four data columns are auto-fitted; the nesting columns keep the widths set
            // on their cells.
            int firstDataColumn = maxLevel + ColumnOffset;
			for(int column = firstDataColumn; column < maxLevel + ColumnCount + ColumnOffset; column++)
		    {
				xl.Workbook.ActiveWorksheet.Cells[0, column].EntireColumn.AutoFit();
		    }

			xl.SaveDocument(filename);
			FinishReport(filename);
		}

        private void GenerateReportItem(BowTieCaseFile doc, XLHelper xl, DocumentLink dl, int level, int maxLevel)
        {
			Cell[] cells = xl.GetNewCells(maxLevel + ColumnCount + ColumnOffset);

			// Columns to the left of the link's level become narrow indent cells, so deeper links
			// shift right. A link at level 2 gets two 2% cells before its text.
			for (int i = 0; i < level; i++) { cells[i].WidthPerc = 2; }
			for (int i = level; i < maxLevel + ColumnCount + ColumnOffset; i++) { cells[i].WidthPerc = 15; }
			Cell.SetBorders(cells, true);

            // Top-level links use the header font and nested links use the normal font.
            if (level > 0)
                cells[level].Font = xl.FontNormal;
			else
			    cells[level].Font = xl.FontTableColumnHeader;
			
			cells[level].Value = dl.Text;

			Color color = Color.Black;
			cells[level].ForegroundColor = color;

            // Cells from maxLevel + 1 to the end of the row get dark blue text.
            for (int i = maxLevel + 1; i < maxLevel + ColumnCount + ColumnOffset; i++)
            {
                cells[i].ForegroundColor = Color.DarkBlue;
            }

            cells[maxLevel + ColumnOffset].Value = dl.Location;
            // The location is both shown as the cell text and set as the cell's hyperlink target.
            cells[maxLevel + ColumnOffset].HyperLinkUrl = dl.Location;

            cells[maxLevel + ColumnOffset + 1].Value = dl.Description;
            cells[maxLevel + ColumnOffset + 2].Value = dl.Code;
            cells[maxLevel + ColumnOffset + 3].Value = dl.Name;

			xl.WriteTableRow(cells);


			// Children are written between BeginGroup and EndGroup so that each subtree forms an
			// outline group. The recursion stops at links that have no children.
			xl.BeginGroup();
			foreach (DocumentLink childDL in dl.DocumentLinks)
			{
				GenerateReportItem(doc, xl, childDL, level + 1, maxLevel);
			}
			xl.EndGroup(true);
        }
	}
}
