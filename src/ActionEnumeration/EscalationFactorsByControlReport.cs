/*
 * Builds a document report of the escalation factors found under controls of one chosen control
 * type. GenerateReport passes the case context, the selectedControlType field and the case file
 * title to ExportReportOneFileSingleControlType. That method writes a heading and a case line,
 * then hands the listing to the inherited ExportSingleControlTypeEscalationFactors. When that
 * returns zero it writes a no-result line, and finally it saves and finishes the file. Set
 * SelectedControlType before GenerateReport, because it is read only at generation time.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using System;

    public sealed class EscalationFactorsByControlReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Null by default; a null value is replaced by the case file's ControlTypeNullValue when
        /// the report is exported.
        /// </summary>
        private ControlType selectedControlType = null;

        /// <summary>
        /// Chains to the public constructor with a case file built by CreateEmptyCaseFile, so the
        /// base class always receives a case file.
        /// </summary>
        private EscalationFactorsByControlReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public EscalationFactorsByControlReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }

        private void Init()
        {
            // Picks the first control type, which assumes the case file holds at least one, and
            // then generates straight away.
            SelectedControlType = CaseContext.ControlTypes.ControlTypes[0];
            GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptEscalationFactorsWithControlsOfType_Title; }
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
            get { return StringTable.GetResourceString(411699); }
        }

        public override void GenerateReport()
        {
            // Passes the field as it stands; a null selection is handled inside the export method.
            ExportReportOneFileSingleControlType(CaseContext, selectedControlType, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // The tree view filter needs both the bowtie group container and the control type
                // container to be present.
                tvwFilterTopLevelCrit.Required = new Type[] {typeof(BowTieGroupContainer), typeof(ControlTypeContainer)};
                return tvwFilterTopLevelCrit;
            }
        }

        public ControlType SelectedControlType
        {
            get { return selectedControlType; }
            set { selectedControlType = value; }
        }

        private void ExportReportOneFileSingleControlType(BowTieCaseFile caseFile, ControlType controlType, string caseFileTitle)
        {
            // Replacing null here gives the Description read for the subtitle below an object to
            // read from.
            if(controlType == null)
                controlType = caseFile.ControlTypeNullValue;

            TypeDescription tdBowTieControl = caseFile.GetTypeDescriptionObject(typeof (BowTieControl));
            TypeDescription tdEscFact = caseFile.GetTypeDescriptionObject(typeof (EscalationFactor));
            string[] caseFileArr = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle) };
            // The control type's description is formatted into the subtitle, then run through
            // ToTerm; the same string serves as the document SubTitle and the first heading.
            string rptSubTitle = caseFile.ToTerm(string.Format(ReportStrings.Report_EscFactorsWithControlsOfType, controlType.Description));
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // The output name is the generated base name plus the extension the document helper
            // reports.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = rptSubTitle;
            // The base font size is set before InitializeDocument so the initialized document
            // picks it up.
            docx.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(docx, true);
            docx.SetFont(docx.FontHeader1);
            docx.Write(rptSubTitle);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docx.NewLine();
            // Returns how many entries were written for this control type; zero selects the
            // no-result line below.
            int c = ExportSingleControlTypeEscalationFactors(caseFile, controlType, docx, false);
            if (c == 0)
            {
                string nr_None = caseFile.ToTerm(ReportStrings.RptEscalationFactorsOrderedByControlType_NoResultForThisControlType);
                WriteResultLine(ReportStrings.Report_Result, nr_None, 10, docx);
                docx.NewLine();
            }

            // The same file name is used to save and then to finish the report, so the two calls
            // must stay in this order.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }
    }
}
