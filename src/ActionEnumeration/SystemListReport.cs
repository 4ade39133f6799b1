/*
 * Builds a spreadsheet of systems, written one system group at a time. The two-argument
 * ProcessReport sets the helper's case name, subtitle, font size, wrapping and width mode, and
 * only then opens it with OpenDocument(true). The three-argument overload then writes the lists,
 * and the file is saved to a generated path and finished.
 */
using System;
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Ralnono.XL;

namespace ActionEnumeration
{
	public sealed class SystemListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		#region Private
		private SystemListReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

		public SystemListReport(BowTieCaseFile caseFile)
			: base(caseFile)
		{
			this.Icon = ReportIcons.BowTieLogo;
		}



		#region Overridden Methods
		public override string Title { get { return ReportStrings.RptListSystems_Title; } }
		public override string Category { get { return ReportStrings.Report_Category_Lists; } }
		public override string Description { get { return ""; } }
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				// Unlike the job title list, which accepts any license, this report requires the
				// BowTieXP license.
				return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP};
			}
		}
		public override string ReportName { get { return StringTable.GetResourceString(412278); } }

		public override void GenerateReport() { ProcessReport(this.CaseContext, this.CaseFileTitle); }

		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
				crit.Required = new Type[] { typeof(BowTieSystemGroupContainer) };
				return crit;
			}
		}



		#endregion
		#endregion
		private void ProcessReport(BowTieCaseFile f, string fileBaseName)
		{
			XLHelper xlDoc = new XLHelper();
			string filePath = BowTieReportSectionBase.GenerateOutputFileName() + xlDoc.FileExtension;
			xlDoc.CaseFileName = fileBaseName;
			xlDoc.SubTitle = f.ToTerm(ReportStrings.RptListSystems_SubTitle);
			// Base font size 8, no cell text wrapping and no percentage cell widths, all applied
			// before the document is opened.
			xlDoc.SetFontBaseProperties(8);
			xlDoc.UseCellTextWrapping = false;
			xlDoc.UseCellWidthPercentages = false;
			xlDoc.OpenDocument(true);
			ProcessReport(f, fileBaseName, xlDoc);
			xlDoc.SaveDocument(filePath);
			BowTieReportSectionBase.FinishReport(filePath);
		}

		private void ProcessReport(BowTieCaseFile f, string fileBaseName, XLHelper rptGenerator)
		{
			SheetWriter lf = new SheetWriter();
			// WriteList runs once per system group in container order, always on the same helper,
			// so every group's systems go into one document; a container with no groups makes no
			// WriteList calls.
			foreach (BowTieSystemGroup bowTieSystemGroup in f.SystemGroupContainer.SystemGroups)
			{
				lf.WriteList(rptGenerator, bowTieSystemGroup.Systems);
			}
		}
	}
}
