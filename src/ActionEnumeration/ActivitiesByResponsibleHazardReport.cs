/*
 * Builds a Word report for one chosen hazard using the compact layout. The caller sets
 * SelectedHazard, and GenerateReport passes it with the case context and title to the private
 * WriteHazardReport with detailed set to false. WriteHazardReport writes a title block naming the
 * hazard, a heading, a column-title row and the activities table from WriteActivitiesTable, then
 * saves and finishes the file. If no hazard is set, nothing is written and no file is made.
 */
namespace ActionEnumeration {
    
    
    public sealed class ActivitiesByResponsibleHazardReport : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria {
        
        /// <summary>
        /// Stays null until SelectedHazard is set. GenerateReport reads this field directly.
        /// </summary>
        private Tordaza.BowTieXP.Data.Hazard selectedHazard;
        
        /// <summary>
        /// Chains to the case-file constructor with a case from CreateEmptyCaseFile, so both
        /// constructors end in the same base setup.
        /// </summary>
        private ActivitiesByResponsibleHazardReport() : 
                this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }
        
        public ActivitiesByResponsibleHazardReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : 
                base(caseFile) {
        }
        
        private void RunSample() {
            this.SelectedHazard = this.CaseContext.BowTieGroupContainer.BowTieGroups[0].Hazards[2];
            this.GenerateReport();
        }
        
        public override string Title {
            get {
                return ReportStrings.RptActivitiesGroupedByResponsibleSpecificHaz_Title;
            }
        }
        
        public override string Category {
            get {
                return StringTable.GetResourceString(184316);
            }
        }
        
        public override string Description {
            get {
                return "";
            }
        }
        
        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] {
                        Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP};
            }
        }
        
        public override string ReportName {
            get {
                return StringTable.GetResourceString(409789);
            }
        }
        
        /// <summary>
        /// A pass-through with no checks. It must be set before GenerateReport runs, or the report
        /// writes nothing.
        /// </summary>
        public Tordaza.BowTieXP.Data.Hazard SelectedHazard {
            get {
                return this.selectedHazard;
            }
            set {
                this.selectedHazard = value;
            }
        }
        
        /// <summary>
        /// Passes false, so the single compact heading row is used.
        /// </summary>
        public override void GenerateReport() {
            this.WriteHazardReport(this.CaseContext, this.CaseFileTitle, this.selectedHazard, false);
        }
        
        /// <summary>
        /// Builds a fresh criteria object on each read, naming the three containers the case file
        /// must offer.
        /// </summary>
        public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit criteria = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
                criteria.Required = new System.Type[] {
                        typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer), 
                        typeof(Tordaza.BowTieXP.Data.ManagementSystemContainer), 
                        typeof(Tordaza.BowTieXP.Data.JobTitleContainer)};
                return criteria;
            }
        }
        
        /// <summary>
        /// A null hazard returns before the helper is created, so no file is saved or finished.
        /// </summary>
        private void WriteHazardReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseTitle, Tordaza.BowTieXP.Data.Hazard hazard, bool detailed) {
            if ((hazard == null)) {
                return;
            }
            Tordaza.BowTieXP.Data.TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Activity));
            Tordaza.BowTieXP.Data.TypeDescription hazardDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Hazard));
            // The hazard's Name is inserted into the subtitle resource, and ToTerm then runs over
            // the whole string. The heading below uses Text.
            string subTitle = caseFile.ToTerm(string.Format(ReportStrings.RptActivitiesGroupedByResponsibleSpecificHaz_SubTitle, hazard.Name));
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            docx.SetFontBaseProperties(8F);
            // The extension is read from the helper instance, which must already exist.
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
            // hazard's Text.
            docx.Write((hazardDescription.ActiveDescription + (StringTable.GetResourceString(35671) + hazard.Text)));
            docx.NewLine();
            // Widths are 10 and 90 for the upper row and 10, 21, 20, 20, 20 and 9 for the lower
            // row. The fourth lower column takes a ToTerm resource string rather than a type
            // description, so no competency description is fetched here.
            if (detailed) {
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
                headerCells[0].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
                headerCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
                detailCells[0].Value = StringTable.GetResourceString(3451);
                detailCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
                detailCells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(184053));
                detailCells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(408273));
                detailCells[4].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93660));
                detailCells[5].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93778));
                // The upper row is written before the lower row.
                docx.WriteTableRow(headerCells);
                docx.WriteTableRow(detailCells);
            }
            else {
                // The single row uses widths 6, 24, 23, 25, 18 and 6. It holds the two upper-row
                // titles and four lower-row titles, with no borders.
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
            // The same helper, hazard and flag are passed on, so what WriteActivitiesTable adds
            // follows these headings.
            WriteActivitiesTable(caseFile, caseTitle, docx, hazard, detailed);
            docx.NewLine();
            // FinishReport receives the name only after SaveDocument has returned.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }
    }
}
