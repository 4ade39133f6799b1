/*
 * Builds a Word report for one chosen hazard. The caller sets SelectedHazard, then GenerateReport
 * passes that hazard, the case context and the title to WriteHazardReport in detailed mode.
 * WriteHazardReport writes a title block naming the hazard, a hazard heading, two rows of column
 * titles and the activities table from WriteActivitiesTable. It then saves the file and calls
 * FinishReport. If no hazard is set, the method returns at once and no file is made.
 */
namespace ActionEnumeration
{
    
    
    public sealed class ActivitiesByResponsibleHazardAltReport : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
    {
        
        /// <summary>
        /// Stays null until SelectedHazard is set. GenerateReport reads this field directly.
        /// </summary>
        private Tordaza.BowTieXP.Data.Hazard selectedHazard;
        
        /// <summary>
        /// Chains to the case-file constructor with a case from CreateEmptyCaseFile, so both
        /// constructors end in the same base setup.
        /// </summary>
        private ActivitiesByResponsibleHazardAltReport() : 
                this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        
        public ActivitiesByResponsibleHazardAltReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : 
                base(caseFile)
        {
        }
        
        private void RunSample()
        {
            this.SelectedHazard = this.CaseContext.BowTieGroupContainer.BowTieGroups[0].Hazards[2];
            this.GenerateReport();
        }
        
        public override string Title
        {
            get
            {
                return ReportStrings.RptActivitiesGroupedByResponsibleSpecificHazALT_Title;
            }
        }
        
        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(184316);
            }
        }
        
        public override string Description
        {
            get
            {
                return "";
            }
        }
        
        /// <summary>
        /// A new one-element array is built on each read, so callers cannot change what later reads
        /// return.
        /// </summary>
        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] {
                        Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP};
            }
        }
        
        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(409700);
            }
        }
        
        /// <summary>
        /// A plain pass-through with no checks. It must be set before GenerateReport, or the report
        /// writes nothing.
        /// </summary>
        public Tordaza.BowTieXP.Data.Hazard SelectedHazard
        {
            get
            {
                return this.selectedHazard;
            }
            set
            {
                this.selectedHazard = value;
            }
        }
        
        /// <summary>
        /// Uses the detailed layout for the selected hazard.
        /// </summary>
        public override void GenerateReport()
        {
            this.WriteHazardReport(this.CaseContext, this.CaseFileTitle, this.selectedHazard, 
                    true);
        }
        
        /// <summary>
        /// Builds a fresh criteria object on each read. It names the bow-tie group,
        /// management-system and job-title containers as required.
        /// </summary>
        public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit criteria = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
                criteria.Required = new System.Type[] {
                        typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer), 
                        typeof(Tordaza.BowTieXP.Data.ManagementSystemContainer), 
                        typeof(Tordaza.BowTieXP.Data.JobTitleContainer)};
                return criteria;
            }
        }
        
        /// <summary>
        /// Public, so a caller can give the case, title, hazard and layout directly without going
        /// through SelectedHazard.
        /// </summary>
        public void WriteHazardReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseTitle, Tordaza.BowTieXP.Data.Hazard hazard, bool detailed)
        {
            // A null hazard ends the call before any helper is created, so neither SaveDocument
            // nor FinishReport runs.
            if ((hazard == null))
            {
                return;
            }
            Tordaza.BowTieXP.Data.TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Activity));
            Tordaza.BowTieXP.Data.TypeDescription hazardDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Hazard));
            Tordaza.BowTieXP.Data.TypeDescription competencyDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Competency));
            // The subtitle resource is filled with the hazard's Name, and ToTerm then runs over
            // the whole result, inserted name included. The hazard heading further down uses Text
            // instead.
            string subTitle = caseFile.ToTerm(string.Format(ReportStrings.RptActivitiesGroupedByResponsibleSpecificHaz_SubTitle, hazard.Name));
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            docx.SetFontBaseProperties(8F);
            // The extension comes from the helper instance, so this name can only be built after
            // CreateDocxHelper.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            // The case name and subtitle are assigned before InitializeDocument runs.
            docx.CaseFileName = caseTitle;
            docx.SubTitle = subTitle;
            DocxHelperFactory.InitializeDocument(docx, true);
            docx.SetFont(docx.FontHeader1);
            docx.Write(subTitle);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseTitle));
            docx.NewLine();
            docx.SetFont(docx.FontHeader2);
            // The heading joins the hazard type's display name, a fixed resource string and the
            // hazard's Text, in that order.
            docx.Write((hazardDescription.ActiveDescription + (StringTable.GetResourceString(35671) + hazard.Text)));
            docx.NewLine();
            if (detailed)
            {
                // Widths are 10 and 90 for the upper row and 10, 21, 20, 20, 20 and 9 for the
                // lower row; both sum to 100. Only the font is set on these cells, not borders.
                int[] headerWidths = new int[] {
                        10,
                        90};
                int[] detailWidths = new int[] {
                        10,
                        21,
                        20,
                        20,
                        20,
                        9};
                Ralnono.Reporting.Cell[] headerCells = docx.GetNewCells(headerWidths);
                Ralnono.Reporting.Cell.SetFont(headerCells, docx.FontTableColumnHeader);
                Ralnono.Reporting.Cell[] detailCells = docx.GetNewCells(detailWidths);
                Ralnono.Reporting.Cell.SetFont(detailCells, docx.FontTableColumnHeader);
                // The upper row holds two activity property titles. The lower row holds six, with
                // the competency type's plural name in its fourth column.
                headerCells[0].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
                headerCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
                detailCells[0].Value = StringTable.GetResourceString(3451);
                detailCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
                detailCells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(184053));
                detailCells[3].Value = competencyDescription.ActivePluralDescription;
                detailCells[4].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93660));
                detailCells[5].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93778));
                // The upper row is written first, so it sits above the six-column row.
                docx.WriteTableRow(headerCells);
                docx.WriteTableRow(detailCells);
            }
            else
            {
                // The compact layout is a single row with widths 6, 24, 23, 25, 18 and 6. It drops
                // the competency column and the first lower-row column.
                int[] columnWidths = new int[] {
                        6,
                        24,
                        23,
                        25,
                        18,
                        6};
                Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
                Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
                cells[0].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
                cells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
                cells[2].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
                cells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(184053));
                cells[4].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93660));
                cells[5].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93778));
                docx.WriteTableRow(cells);
            }
            docx.NewLine();
            // The same helper, hazard and flag are passed on, so whatever WriteActivitiesTable
            // adds follows these headings.
            WriteActivitiesTable(caseFile, caseTitle, docx, hazard, 
                    detailed);
            docx.NewLine();
            // FinishReport receives the name only after SaveDocument has returned.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }
    }
}
