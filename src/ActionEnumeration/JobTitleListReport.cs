/*
 * Builds a spreadsheet listing every job title in the case file as a code and description row.
 * GenerateReport passes the case context and title to the two-argument ProcessReport. That
 * overload creates the spreadsheet helper and opens it, then hands it to the three-argument
 * overload to write the rows. Afterwards it saves to a generated path and finishes the report, so
 * the writer overload always receives an opened helper.
 */
using System;
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Ralnono.XL;

namespace ActionEnumeration
{
    public sealed class JobTitleListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Private
        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class.
        /// </summary>
        private JobTitleListReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {}

		public JobTitleListReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
			this.Icon = ReportIcons.BowTieLogo;
        }
        
		

		#region Overridden Methods
        public override string Title { get { return ReportStrings.RptListJobTitles_Title; } }
        public override string Category { get { return ReportStrings.Report_Category_Lists; } }
        public override string Description { get { return ""; } }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{ 
			get
			{
				return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.AnyLicense};
			}
		}
        public override string ReportName { get { return StringTable.GetResourceString(412251); } }

        public override void GenerateReport() {ProcessReport(this.CaseContext, this.CaseFileTitle);}

		/// <summary>
		/// A new criteria object is built on each read, requiring only the job title container
		/// type.
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
				crit.Required = new Type[] { typeof(JobTitleContainer) };
				return crit;
			}
		}



		#endregion
        #endregion
        private void ProcessReport(BowTieCaseFile f, string fileBaseName)
        {
			XLHelper xlDoc = new XLHelper();
			// The extension comes from the helper itself, so the generated name matches the
			// spreadsheet format.
			string filePath = BowTieReportSectionBase.GenerateOutputFileName() + xlDoc.FileExtension;
			xlDoc.OpenDocument();
			ProcessReport(f, fileBaseName, xlDoc);
			xlDoc.SaveDocument(filePath);
			BowTieReportSectionBase.FinishReport(filePath);
        }
		private void ProcessReport(BowTieCaseFile f, string fileBaseName, XLHelper rptGenerator)
		{
			rptGenerator.CaseFileName = fileBaseName;
			rptGenerator.SubTitle = f.ToTerm(ReportStrings.RptListJobTitles_SubTitle);
			// Two columns with widths 20 and 80; header and value rows share these widths so their
			// columns line up.
			int[] columnWidths = new int[] { 20, 80 };
			Cell[] rowValues = rptGenerator.GetNewCells(columnWidths);
			Cell[] rowHeaders = rptGenerator.GetNewCells(columnWidths);
			Cell.SetFont(rowValues, rptGenerator.FontTableColumnData);
			Cell.SetFont(rowHeaders, rptGenerator.FontTableColumnHeader);
			TypeDescription allAN = f.GetTypeDescriptionObject(typeof(JobTitle));
			// Header captions come from the case file's type description for job titles rather
			// than from fixed strings.
			rowHeaders[0].Value = allAN.GetPropertyDescription("Code");
			rowHeaders[1].Value = allAN.GetPropertyDescription("Description");
			rptGenerator.WriteTableRow(rowHeaders);
			foreach (JobTitle jt in f.GetAllEntitiesForBinding(typeof(JobTitle)))
			{
				// Entities with IsNullValue set produce no row; the same value cells are
				// overwritten and written again for every remaining job title.
				if (jt.IsNullValue) continue;
				rowValues[0].Value = jt.Code;
				rowValues[1].Value = jt.Description;
				rptGenerator.WriteTableRow(rowValues);
			}
		}
	}
}
