/*
 * Builds a Word document that lists activities hazard by hazard across the bowtie groups of the
 * case file. GenerateReport calls CreateReport with the case context and title. CreateReport sets
 * up a DocxHelper and writes a title block. For each hazard it then writes a heading, a column
 * header row and the rows from WriteActivitiesTable, and at the end it saves the file and hands
 * the path to FinishReport. The IncludeTable flag chooses between a two-row header and a single
 * six-column header.
 */
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using System;

namespace BowTieReports
{
    /// <summary>
    /// GroupedByHazardReport - A complete listing of all Activities, grouped by their Hazards, and listed with their Responsible
    /// </summary>
    public sealed class GroupedByHazardReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Overrides
        public override string Title { get { return ReportStrings.RptActivitiesGroupedByHazAndResponsible_Title; } }
        public override string Category { get { return ReportStrings.General_ActivityOrThreatControls; } }
        public override string Description { get { return ""; } }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }
        public override string ReportName { get { return ReportStrings.Report_FileName_ActivitiesGroupedByHazardAndResponsible; } }

        public override void GenerateReport()
        {
            // Passes false for IncludeTable, so this path writes the single six-column header row.
            CreateReport(CaseContext, CaseFileTitle, false);
        }

        void StartReport()
        {
            GenerateReport();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The parameterless constructor chains to an empty case file, so the instance has a
        /// document even when none is supplied.
        /// </summary>
        private GroupedByHazardReport() : this(CreateEmptyCaseFile())
        {
        }

        public GroupedByHazardReport(BowTieCaseFile document) : base(document)
        {
        }
        #endregion

        #region Properties
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every read, so changes a caller makes to the
                // returned Required array do not carry into later reads.
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(JobTitleContainer), typeof(ManagementSystemContainer) };
                return crit;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the whole document in one pass. For each hazard the header rows are written just
        /// before WriteActivitiesTable, so they sit directly above that hazard's rows, and the file
        /// is saved only after every group has been processed.
        /// </summary>
        void CreateReport(BowTieCaseFile caseFileEditor, string caseFileTitle1, bool IncludeTable)
        {
            // The type descriptions supply the displayed names for Activity and Hazard, which are
            // used in the hazard headings and column captions in place of fixed text.
            TypeDescription activityTypeDescription = caseFileEditor.GetTypeDescriptionObject(typeof(Activity));
            TypeDescription hazardTypeDescription = caseFileEditor.GetTypeDescriptionObject(typeof(Hazard));

            string title = caseFileEditor.ToTerm(ReportStrings.RptActivitiesGroupedByHazAndResponsible_SubTitle);

            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            docx.SetFontBaseProperties(8f);
            // The output path is the generated base name plus the helper's own extension, so the
            // saved file and the path passed to FinishReport are the same.
            string uri = GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = caseFileTitle1;
            docx.SubTitle = title;
            DocxHelperFactory.InitializeDocument(docx, true);

            docx.SetFont(docx.FontHeader1);
            docx.Write(title);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle1));
            docx.NewLine();

            // Hazards are visited group by group in container order; a case file with no groups or
            // no hazards produces only the title block.
            foreach (BowTieGroup group in caseFileEditor.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    docx.SetFont(docx.FontHeader2);
                    docx.Write(hazardTypeDescription.ActiveDescription + ReportStrings.General_Colon + hazard.Text);
                    docx.NewLine();

                    if (IncludeTable)
                    {
                        // Two header rows: widths 10+90 for code and description, above widths
                        // 10+21+40+20+9 for the control details, each set summing to 100.
                        int[] colWidths = { 10, 90 };
                        Cell[] cells1 = docx.GetNewCells(colWidths);
                        Cell.SetFont(cells1, docx.FontTableColumnHeader);
                        Cell.SetBorders(cells1, true);


                        int[] colWidths1 = { 10, 21, 40, 20, 9 };
                        Cell[] cells2 = docx.GetNewCells(colWidths1);
                        Cell.SetFont(cells2, docx.FontTableColumnHeader);
                        Cell.SetBorders(cells2, true);


                        cells1[0].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Code);
                        cells1[1].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Description);

                        cells2[0].Value = ReportStrings.General_Control;
                        cells2[1].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Responsible);
                        cells2[2].Value = caseFileEditor.ToTerm(ReportStrings.SharePoint_Loc);
                        cells2[3].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Verification);
                        cells2[4].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Frequency);

                        docx.WriteTableRow(cells1);
                        docx.WriteTableRow(cells2);
                    }
                    else
                    {


                        // Six columns in one header row; unlike the two-row variant, these cells
                        // get no borders.
                        int[] colWidths2 = { 6, 24, 23, 25, 18, 6 };
                        Cell[] cells3 = docx.GetNewCells(colWidths2);
                        Cell.SetFont(cells3, docx.FontTableColumnHeader);


                        cells3[0].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Code);
                        cells3[1].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Description);
                        cells3[2].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Responsible);
                        cells3[3].Value = caseFileEditor.ToTerm(ReportStrings.SharePoint_Loc);
                        cells3[4].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Verification);
                        cells3[5].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Frequency);

                        docx.WriteTableRow(cells3);

                    }


                    docx.NewLine();

                    // Receives the same hazard and IncludeTable flag that chose the header layout
                    // above.
                    WriteActivitiesTable(caseFileEditor, caseFileTitle1, docx, hazard, IncludeTable);

                    // Two blank lines separate this hazard's table from the next hazard heading.
                    docx.NewLine();
                    docx.NewLine();

                }
            }

            //  Save the word document
            docx.SaveDocument(uri);
            // Called after SaveDocument, so the path it receives points to the written file.
            FinishReport(uri);
        }
        #endregion

    }
}
