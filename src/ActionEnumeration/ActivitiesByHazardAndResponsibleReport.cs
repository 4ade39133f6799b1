/*
 * Builds a Word report that walks each bow-tie group of the case file. For every hazard in a group
 * it writes a heading, the column-title rows and then the activities table from
 * WriteActivitiesTable. GenerateReport is the entry point: it passes the case context and title to
 * WriteReport with detailed set to true. WriteReport creates the document helper, writes the title
 * block, loops over the hazards, saves the file and hands its name to FinishReport. One helper
 * instance carries font state through the whole run, so each Write takes the font from the SetFont
 * call before it.
 */
namespace ActionEnumeration
{
    
    
    public sealed class ActivitiesByHazardAndResponsibleReport : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
    {
        
        /// <summary>
        /// Chains to the case-file constructor with a case from CreateEmptyCaseFile, so both
        /// constructors end in the same base setup.
        /// </summary>
        private ActivitiesByHazardAndResponsibleReport() : 
                this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        
        /// <summary>
        /// Hands the case file to the base section; GenerateReport later reads the case through the
        /// base's CaseContext and CaseFileTitle.
        /// </summary>
        public ActivitiesByHazardAndResponsibleReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : 
                base(caseFile)
        {
        }
        
        private void RunSample()
        {
            this.GenerateReport();
        }
        
        public override string Title
        {
            get
            {
                return ReportStrings.RptActivitiesGroupedByHazAndResponsibleALT_Title;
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
        /// A new one-element array is built on each read, so a caller that edits the returned array
        /// cannot change what the next read returns.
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
                return StringTable.GetResourceString(409872);
            }
        }
        
        /// <summary>
        /// Always asks for the detailed layout: two bordered heading rows per hazard.
        /// </summary>
        public override void GenerateReport()
        {
            this.WriteReport(this.CaseContext, this.CaseFileTitle, true);
        }
        
        /// <summary>
        /// Builds a fresh criteria object on every read. It lists the three containers the report
        /// needs: the bow-tie groups it iterates, plus the job-title and management-system
        /// containers.
        /// </summary>
        public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit criteria = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
                criteria.Required = new System.Type[] {
                        typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer), 
                        typeof(Tordaza.BowTieXP.Data.JobTitleContainer), 
                        typeof(Tordaza.BowTieXP.Data.ManagementSystemContainer)};
                return criteria;
            }
        }
        
        /// <summary>
        /// Writes the whole document in one pass: title block, then for each hazard a heading,
        /// column titles and the activities table, then save. If the case has no groups or no
        /// hazards, the loop body never runs and the saved file holds only the title block.
        /// </summary>
        private void WriteReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseTitle, bool detailed)
        {
            // Type descriptions are fetched once, before the loop, and reused for every hazard's
            // headings and column titles.
            Tordaza.BowTieXP.Data.TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Activity));
            Tordaza.BowTieXP.Data.TypeDescription hazardDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Hazard));
            Tordaza.BowTieXP.Data.TypeDescription competencyDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Competency));
            // ToTerm runs over the subtitle resource. The result is stored in the helper's
            // SubTitle and also written as the first heading.
            string subTitle = caseFile.ToTerm(ReportStrings.RptActivitiesGroupedByHazAndResponsible_SubTitle);
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // The extension comes from the helper instance, so this name can only be built after
            // CreateDocxHelper has run.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            // Case name, subtitle and the 8-point base font are all in place before
            // InitializeDocument runs.
            docx.CaseFileName = caseTitle;
            docx.SubTitle = subTitle;
            docx.SetFontBaseProperties(8F);
            DocxHelperFactory.InitializeDocument(docx, true);
            docx.SetFont(docx.FontHeader1);
            docx.Write(subTitle);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            // Report_CasePrefixWithTitle is used as a composite format string whose only argument
            // is the case title.
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseTitle));
            docx.NewLine();
            // Hazards are visited group by group in container order. Within a group they follow
            // the order of that group's Hazards list.
            foreach (Tordaza.BowTieXP.Data.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Tordaza.BowTieXP.Data.Hazard hazard in group.Hazards)
                {
                    // The level-two font is set inside the loop, not once before it, because the
                    // previous hazard's table and line writes run in between.
                    docx.SetFont(docx.FontHeader2);
                    // The heading joins the hazard type's display name, a fixed resource string
                    // and the hazard's Text, in that order and with nothing added between them.
                    docx.Write((hazardDescription.ActiveDescription + (StringTable.GetResourceString(35671) + hazard.Text)));
                    docx.NewLine();
                    if (detailed)
                    {
                        // The upper row has widths 10 and 90; the lower row has 10, 21, 20, 20, 20
                        // and 9. Both rows sum to 100 and both start with a width-10 column, so
                        // their first columns line up.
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
                        // Borders are set on both heading rows here; the compact branch below sets
                        // only the font.
                        Ralnono.Reporting.Cell.SetBorders(headerCells, true);
                        Ralnono.Reporting.Cell[] detailCells = docx.GetNewCells(detailWidths);
                        Ralnono.Reporting.Cell.SetFont(detailCells, docx.FontTableColumnHeader);
                        Ralnono.Reporting.Cell.SetBorders(detailCells, true);
                        // Most titles come from the activity type's property descriptions, looked
                        // up by resource key. The third lower column goes through ToTerm instead,
                        // and the fourth uses the competency type's plural name.
                        headerCells[0].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
                        headerCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
                        detailCells[0].Value = StringTable.GetResourceString(3451);
                        detailCells[1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
                        detailCells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(184053));
                        detailCells[3].Value = competencyDescription.ActivePluralDescription;
                        detailCells[4].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93660));
                        detailCells[5].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93778));
                        // The upper row is written first, so the two-column row sits above the
                        // six-column row.
                        docx.WriteTableRow(headerCells);
                        docx.WriteTableRow(detailCells);
                    }
                    else
                    {
                        // The compact layout uses a single row with widths 6, 24, 23, 25, 18 and
                        // 6. It holds the two upper-row titles plus four lower-row titles, and
                        // leaves out the competency column and the first lower-row column.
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
                    // The same helper, hazard and detailed flag are passed on, so whatever
                    // WriteActivitiesTable adds comes after these headings and can follow the same
                    // layout choice.
                    WriteActivitiesTable(caseFile, caseTitle, docx, hazard, 
                            detailed);
                    // Two blank lines separate one hazard's block from the next hazard's heading.
                    docx.NewLine();
                    docx.NewLine();
                }
            }
            // FinishReport receives the file name only after SaveDocument has returned.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }
    }
}
