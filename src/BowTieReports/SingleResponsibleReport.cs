/*
 * Builds a Word document listing the activities assigned to one job title, which is chosen through
 * ResponsibleJobTitle. GenerateReport passes that job title to WriteSingleResponsibleReport. That
 * method sets up a DocxHelper, hands the body to RptGenerateJobAndActivitiesFromHazard, then saves
 * the file and passes its path to FinishReport. The body writes a heading and a case line,
 * collects the matching activities into a list, and emits one header row plus one bordered row per
 * activity.
 */
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;

namespace BowTieReports
{
    /// <summary>
    /// SingleResponsibleReport - A listing of all Activities assigned to a single Responsible
    /// </summary>
    public sealed class SingleResponsibleReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Overrides
        public override string Title { get { return ReportStrings.RptActivitiesBySingleResponsible_Title; } }
        public override string Category { get { return ReportStrings.General_ActivityOrThreatControls; } }
        public override string Description { get { return ""; } }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }
        public override string ReportName { get { return ReportStrings.Report_FileName_ActivitiesBySingleResponsible; } }

        public override void GenerateReport()
        {
            WriteSingleResponsibleReport(CaseContext, ResponsibleJobTitle, CaseFileTitle);
        }

        void StartReport()
        {
            GenerateReport();
        }

        void ReStartReport()
        {
            ResponsibleJobTitle = CaseContext.JobTitleNullValue;
            GenerateReport();
        }
        #endregion

        #region Constructors
        private SingleResponsibleReport() : this(CreateEmptyCaseFile())
        {
        }

        public SingleResponsibleReport(BowTieCaseFile document) : base(document)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backing field for ResponsibleJobTitle; GenerateReport reads it only when it runs, so it
        /// has to be set beforehand.
        /// </summary>
        JobTitle _selectedJobTitle;
        public JobTitle ResponsibleJobTitle
        {
            get { return _selectedJobTitle; }
            set { _selectedJobTitle = value; }
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                // A new criteria object is built on each read, listing the two container types
                // this report requires.
                crit.Required = new Type[] { typeof(ManagementSystemContainer), typeof(JobTitleContainer) };
                return crit;
            }
        }
        #endregion

        #region Methods
        public void WriteSingleResponsibleReport(BowTieCaseFile caseFileEditor, JobTitle jobTitle, string caseFileTitle1)
        {
            string title1 = caseFileEditor.ToTerm(string.Format(ReportStrings.RptActivitiesBySingleResponsible_SubTitle, jobTitle.Description));

            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string uri = GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = caseFileTitle1;
            docx.SubTitle = title1;
            docx.SetFontBaseProperties(7f);
            DocxHelperFactory.InitializeDocument(docx, true);
            RptGenerateJobAndActivitiesFromHazard(caseFileEditor, docx, jobTitle, caseFileTitle1);

            //  Save the word document
            docx.SaveDocument(uri);
            FinishReport(uri);
        }
        /// <summary>
        /// Writes the heading, case line and activity table for one job title into a helper that is
        /// already initialised; it does not save or finish the report.
        /// </summary>
        void RptGenerateJobAndActivitiesFromHazard(BowTieCaseFile caseFileEditor, DocxHelper report, JobTitle jobTitle, string caseFileTitle1)
        {
            TypeDescription activityTypeDescription = caseFileEditor.GetTypeDescriptionObject(typeof(Activity));

            report.SetFont(report.FontHeader1);
            report.Write(caseFileEditor.ToTerm(string.Format(ReportStrings.RptActivitiesBySingleResponsible_Responsible0, jobTitle.Description)));
            report.NewLine();

            report.SetFont(report.FontSubTitle);
            report.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle1));
            report.NewLine();



            // One width array serves both the header cells and the data cells, so their seven
            // columns line up; the widths sum to 100.
            int[] colWidths = { 5, 20, 20, 15, 15, 15, 10 };
            Cell[] cells1 = report.GetNewCells(colWidths);
            // cells2 is created once and reused for every data row, so each row overwrites its
            // values before WriteTableRow.
            Cell[] cells2 = report.GetNewCells(colWidths);
            Cell.SetBorders(cells2, true);
            Cell.SetFont(cells1, report.FontTableColumnHeader);

            cells1[0].Value = activityTypeDescription.ActiveDescription;
            cells1[1].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Code);
            cells1[2].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Description);
            cells1[3].Value = caseFileEditor.ToTerm(ReportStrings.General_Controls);
            cells1[4].Value = caseFileEditor.ToTerm(ReportStrings.SharePoint_Loc);
            cells1[5].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Verification);
            cells1[6].Value = activityTypeDescription.GetPropertyDescription(ReportStrings.General_Frequency);


            List<Activity> activitiesByJobTitle = new List<Activity>();
            // The lookup fills the list in place from the case's management systems; only what it
            // adds becomes table rows.
            RptGetActivitiesfromJobTitlesByManagementSystem(jobTitle, caseFileEditor.ManagementSystemContainer.ManagementSystems, activitiesByJobTitle);
            // When no activities match, neither the header row nor any data row is written,
            // leaving only the heading and case line.
            if (activitiesByJobTitle.Count > 0)
            {
                report.WriteTableRow(cells1);
                foreach (Activity item in activitiesByJobTitle)
                {
                    cells2[0].Value = item.Code;
                    cells2[1].Value = item.Name;
                    cells2[2].Value = item.Description;

                    // Reset before appending, so the previous activity's competencies do not carry
                    // into this row.
                    cells2[3].Value = "";
                    // Each competency is prefixed with the colon string and followed by the list
                    // separator, except the last; two competencies A and B give colon+A,
                    // separator, colon+B.
                    for (int i = 0; i < item.Competencies.Count; i++)
                    {
                        cells2[3].Value += ReportStrings.General_Colon + item.Competencies[i].Text;
                        if (i < item.Competencies.Count - 1) cells2[3].Value += ReportStrings.General_DefaultListSeparator;
                    }

                    // Also reset on each row: it stays an empty string when there are no document
                    // links, and otherwise is replaced by a list of runs.
                    cells2[4].Value = "";

                    // Document links
                    if (item.DocumentLinks.Count > 0)
                    {
                        List<Run> _sp = new List<Run>();
                        cells2[4].Value = _sp;
                        for (int i = 0; i < item.DocumentLinks.Count; i++)
                        {

                            DocumentLink dLink = item.DocumentLinks[i];
                            // Each link becomes its own Run, hyperlinked to the link's Location,
                            // so each entry in the cell is a separate link; the separator text is
                            // appended to every run but the last.
                            Run r1 = new Run();
                            r1.Text = ReportStrings.General_Colon + dLink.Text;
                            if (i < item.DocumentLinks.Count - 1) r1.Text += ReportStrings.General_DefaultListSeparator;
                            r1.HyperLinkUrl = dLink.Location;
                            _sp.Add(r1);

                        }
                    }
                    //	endof document link
                    cells2[5].Value = item.Verification;
                    // A null-valued frequency prints as an empty cell instead of its description.
                    cells2[6].Value = item.Frequency.IsNullValue ? "" : item.Frequency.Description;
                    report.WriteTableRow(cells2);

                }
            }
        }
        #endregion
    }
}
