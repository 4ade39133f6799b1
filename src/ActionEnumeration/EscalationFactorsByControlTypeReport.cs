/*
 * Builds one document that lists escalation factors for every control type in the case file, one
 * section per type. GenerateReport hands the case context and title to
 * ExportReportOneFileAllControlTypes, which writes a heading and a case line. It then loops over
 * all ControlType entities, letting the inherited ExportSingleControlTypeEscalationFactors write
 * each section. A no-result line follows any type whose count is zero, and the document is saved
 * and finished at the end. The report keeps no selection state of its own.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using System;

    public sealed class EscalationFactorsByControlTypeReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Chains to the public constructor with an empty case file from CreateEmptyCaseFile.
        /// </summary>
        private EscalationFactorsByControlTypeReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public EscalationFactorsByControlTypeReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }

        private void Init()
        {
            // Generates straight away; no control type has to be chosen because every type is
            // covered.
            GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptEscalationFactorsOrderedByControlType_Title; }
        }

        public override string Category
        {
            get { return StringTable.GetResourceString(382020); }
        }

        public override string Description
        {
            get { return @""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(411628); }
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // The tree view filter requires the bowtie group and control type containers.
                tvwFilterTopLevelCrit.Required = new Type[] {typeof(BowTieGroupContainer), typeof(ControlTypeContainer)};
                return tvwFilterTopLevelCrit;
            }
        }

        public override void GenerateReport()
        {
            ExportReportOneFileAllControlTypes(CaseContext, CaseFileTitle);
        }

        private void ExportReportOneFileAllControlTypes(BowTieCaseFile caseFile, string caseFileTitle)
        {
            TypeDescription tdEscFact = caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));
            TypeDescription tdBTControl = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            string[] caseFileArr = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle) };
            string rptSubTitle = caseFile.ToTerm(ReportStrings.RptEscalationFactorsOrderedByControlType_SubTitle);
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // The base font is set before InitializeDocument is called below, matching the
            // single-type report.
            docx.SetFontBaseProperties(9f);
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = rptSubTitle;
            DocxHelperFactory.InitializeDocument(docx, true);
            docx.SetFont(docx.FontHeader1);
            docx.Write(rptSubTitle);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docx.NewLine();
            // A second blank line separates the header block from the first control type section.
            docx.NewLine();

            // If the case file has no control types the loop does not run, and the document holds
            // only the header.
            Entity[] controlTypes = caseFile.GetAllEntitiesForBinding(typeof(ControlType));
            for (int i = 0; i < controlTypes.Length; i++)
            {
                // The cast relies on the lookup for typeof(ControlType) returning only ControlType
                // entities.
                ControlType ct = (ControlType)controlTypes[i];
                // The same helper as the single-type report is used, but with true as the last
                // argument; the returned count drives the no-result line.
                int c = ExportSingleControlTypeEscalationFactors(caseFile, ct, docx, true);
                if (c == 0)
                {
                    string nr_None = caseFile.ToTerm(ReportStrings.RptEscalationFactorsOrderedByControlType_NoResultForThisControlType);
                    WriteResultLine(ReportStrings.Report_Result, nr_None, 10, docx);
                    docx.NewLine();
                }
                // A blank line follows every section, whether or not it had results.
                docx.NewLine();
            }

            // The file is saved first, and then FinishReport is called with the same name.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }
    }
}
