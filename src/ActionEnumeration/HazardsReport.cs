/*
 * Writes a Word document with one section per hazard. It walks each bow tie group's hazards in
 * container order and skips any hazard not in SelectedHazards when that list is set.
 * GenerateReport passes the case context and title through BuildReport to BuildReportDocx. That
 * method creates the document through DocxHelperFactory and, for each hazard, writes a case
 * heading, the hazard itself, its threats and its consequences with the base class writers. It
 * then saves the file and hands the file name to FinishReport; sections after the first start on a
 * new page.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using Ralnono.Reporting;
    using OxCol = Ralnono.OpenXml.Docx;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class HazardsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        private HazardsReport() : this(CreateEmptyCaseFile()) { }

        public HazardsReport(BowTieCaseFile pCaseFile) : base(pCaseFile) { }

        private void _OnInitializeComplete()
        {
            GenerateReport();
        }
        public override string Title { get { return ReportStrings.RptHazardsAll_Title; } }
        public override string Description { get { return ""; } }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }
        public override string ReportName { get { return StringTable.GetResourceString(412137); } }

        public override string Category  {  get {  return StringTable.GetResourceString(259198);  }  }

        /// <summary>Gets or sets the selected hazards.</summary>
        /// <value>The selected hazards.</value>
        public List<Hazard> SelectedHazards { get; set; }

        /// <summary>Builds the report.</summary>
        public override void GenerateReport()
        {
            BuildReport(CaseContext, CaseFileTitle);
        }

        #region Interface members

        /// <summary>Gets the tvw filter top level crit.</summary>
        /// <value>The tvw filter top level crit.</value>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var criteria = new TreeViewFilterTopLevelCrit();
                // Requires a BowTieGroupContainer in the tree view selection; a new criteria
                // object is built on every read.
                criteria.Required = new Type[] { typeof(BowTieGroupContainer) };
                return criteria;
            }
        }
        #endregion

        #region BuildReportDocx

        /// <summary>Builds the report.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        /// <param name="pCaseFileName">Name of the p case file.</param>
        private void BuildReport(
                BowTieCaseFile pCaseFile,
                string pCaseFileName)
        {
            BuildReportDocx(pCaseFile, pCaseFileName);
        }

        /// <summary>Builds the report document.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        /// <param name="pCaseFileName">Name of the p case file.</param>
        private void BuildReportDocx(
                BowTieCaseFile pCaseFile,
                string pCaseFileName)
        {
            var hazardType = pCaseFile.GetTypeDescriptionObject(typeof(Hazard));
            // The Hazard type's plural description becomes the document subtitle.
            var subTitle = hazardType.ActivePluralDescription;

            // A title of only spaces, such as "   ", trims to length 0 and is replaced by
            // Report_Untitled, so the case heading is never blank.
            if (pCaseFileName.Trim().Length == 0) pCaseFileName = ReportStrings.Report_Untitled;

            var doc = DocxHelperFactory.CreateDocxHelper();
            var fileName = GenerateOutputFileName() + doc.FileExtension;

            doc.SetFontBaseProperties(9f);
            doc.CaseFileName = pCaseFileName;
            doc.SubTitle = subTitle;
            // CaseFileName and SubTitle are assigned before InitializeDocument is called on the
            // helper.
            DocxHelperFactory.InitializeDocument(doc, true);

            // Lets a page break go between sections only, so the first hazard does not start on an
            // empty page.
            var firstHazard = true;

            foreach (var bowTieGroup in pCaseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    // A null SelectedHazards means no filtering; otherwise List.Contains decides
                    // by equality, so an empty list excludes every hazard.
                    if (SelectedHazards != null &&
                        !SelectedHazards.Contains(hazard))
                        continue;

                    if (firstHazard)
                        firstHazard = false;
                    else
                        doc.NewPage();

                    doc.SetFont(doc.FontSubTitle);
                    // Each hazard section opens with the case title line in the subtitle font.
                    doc.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileName));

                    WriteHazard(pCaseFile, doc, hazard, true);
                    WriteThreats(pCaseFile, doc, hazard, false, false);
                    WriteConsequences(pCaseFile, doc, hazard, false, false);
                }
            }
            // The document is saved before FinishReport receives the same file name.
            doc.SaveDocument(fileName);

            FinishReport(fileName);
        }
        #endregion
    }
}
