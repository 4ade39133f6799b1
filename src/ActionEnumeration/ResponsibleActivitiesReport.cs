/*
 * Builds a Word document that lists, for each responsible job title, the activities of the case
 * file's management systems in a bordered table, followed by a last section for activities with no
 * responsible. GenerateReport calls ExportTo2, which rescales the visible column widths and writes
 * the title block. It then picks the job titles, gathers each title's activities through the
 * recursive AddActivityActivities overloads, and writes a header row plus one row per activity
 * before saving the file and passing it to FinishReport. The column layout lives in two templates
 * that ColumnTemplate joins, and SelectedJobTitles, when set, limits which titles are reported.
 */
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable CS1591,CS1573,CS0419,CS1570

namespace ActionEnumeration
{
    public sealed partial class ResponsibleActivitiesReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria, IColumnSource
    {
        /// <summary>
        /// Parameterless constructor, which chains to the public one with the case file returned by
        /// CreateEmptyCaseFile.
        /// </summary>
        private ResponsibleActivitiesReport () : this(CreateEmptyCaseFile()) { }

        /// <summary>
        /// Leading columns, which the row code in ExportTo2 fills by position (cells[0] and
        /// cells[1]), so they must stay first and in this order.
        /// </summary>
        private List<CellColumn> _columnTemplate1 = new List<CellColumn>()
        {
            new CellColumn {ColumnName = nameof(Activity.Code), Width = 10, Title = "Activity Code"},
            new CellColumn {ColumnName = nameof(Activity.Name), Width = 20, Title = "Activity Name"}
        };

        /// <summary>
        /// Remaining columns, which are filled by name; their ColumnName values come from nameof,
        /// so they match the names the row code passes to Find.
        /// </summary>
        private List<CellColumn> _columnTemplate2 = new List<CellColumn>()
        {
            new CellColumn {ColumnName = nameof(Activity.Description), Width = 20, Title = "Activity Description"},
            new CellColumn {ColumnName = nameof(Activity.Competencies), Width = 15, Title = "Performer Competency"},
            new CellColumn {ColumnName = nameof(Activity.DocumentLinks), Width = 15, Title = "Supporting Documentation"},
            new CellColumn {ColumnName = nameof(Activity.Verification), Width = 15, Title = "Verification"},
            new CellColumn {ColumnName = nameof(Activity.Frequency), Width = 10, Title = "Frequency", HorizontalAlign = HorizontalAlignment.Center},
            new CellColumn {ColumnName = nameof(Activity.Category), Width = 10, Title = "Category", HorizontalAlign = HorizontalAlignment.Center}
        };


        private List<CellColumn> _columnTemplate;
        /// <summary>
        /// Built on first read from the two templates in order, and it holds the same CellColumn
        /// objects, so the width scaling in ExportTo2 also changes the entries of both templates.
        /// </summary>
        private List<CellColumn> ColumnTemplate
        {
            get
            {
                if (_columnTemplate == null)
                {
                    _columnTemplate = new List<CellColumn>();
                    _columnTemplate.AddRange(_columnTemplate1);
                    _columnTemplate.AddRange(_columnTemplate2);
                }
                return _columnTemplate;
            }
        }
        /// <summary>
        /// Exposes only the second template, without the code and name columns, and each read
        /// returns a new read-only wrapper over that list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<CellColumn> Columns
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<CellColumn>(_columnTemplate2); }
        }





        public ResponsibleActivitiesReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {

        }

        private void Export2()
        {
            this.GenerateReport();
        }


        public override string Title
        {
            get { return ReportStrings.RptActivitiesAllGroupedByResponsible_Title; }
        }
        public override string Category
        {
            get { return ReportStrings.XTabs_Category; }
        }
        public override string Description
        {
            get { return ""; }
        }
        /// <summary>
        /// Only the BowTieXP license is listed as required.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }
        public override string ReportName
        {
            get { return ReportStrings.RptCatXTabsDefault; }
        }
        /// <summary>
        /// Report entry point, which runs the export against the current case context and its
        /// title.
        /// </summary>
        public override void GenerateReport()
        {
            this.ExportTo2(CaseContext, CaseFileTitle);
        }


        private void ExportTo2(BowTieCaseFile caseFile, string caseFileName)
        {
            caseFile.GetTypeDescriptionObject(typeof(Activity));

            // Scale the widths of the visible columns to a total of 100
            var currentColumnTemplate = ColumnTemplate.Where(x => x.Visible);
            // Any guards the division against a template with no visible columns, and Sum is taken
            // once, before any width changes. Example with the default widths summing to 115: step
            // is about 0.87, so 20 becomes 17, 15 becomes 13 and 10 becomes 8. Truncation leaves
            // the total at 97 rather than exactly 100.
            if (currentColumnTemplate.Any())
            {
                var step = 100.0 / currentColumnTemplate.Sum(x => x.Width);
                foreach (var column in currentColumnTemplate)
                    column.Width = (int)(Math.Truncate(column.Width * step));
            }

            // Setup title header
            var title = caseFile.ToTerm(ReportStrings.RptActivitiesAllGroupedByResponsible_Title);
            // The composed text serves both as the document subtitle and as the first heading
            // written below.
            title += " - " + ReportStrings.RptActivitiesAllGroupedByResponsible_All_TitlePostFix + " (0)";

            // Create document
            var d = DocxHelperFactory.CreateDocxHelper();
            // The extension comes from the helper, so the file name matches the format the helper
            // writes.
            var filename = GenerateOutputFileName() + d.FileExtension;

            d.CaseFileName = caseFileName;
            d.SubTitle = title;
            d.SetFontBaseProperties(7f);
            DocxHelperFactory.InitializeDocument(d);
            d.SetFont(d.FontHeader1);
            d.Write(title);
            d.NewLine();
            d.SetFont(d.FontHeader2);
            d.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileName));


            //// Columns to use

            var columns = MakeColumns(caseFile, d, ColumnTemplate);

            // Header cells are built once and written again at the top of every job title table.
            // Here they lose their borders, get black text on a transparent background and are
            // left aligned. Frequency and Category are then centred again by column name.
            Cell.SetBorders(columns, false);
            Cell.SetColors(columns, System.Drawing.Color.Black, System.Drawing.Color.Transparent);
            Cell.SetHorizontalAlign(columns, HorizontalAlignment.Left);
            columns.Find("Frequency").HorizontalAlign = HorizontalAlignment.Center;
            columns.Find("Category").HorizontalAlign = HorizontalAlignment.Center;


            // Now find the unique set of job titles representing all assigned roles
            IList<JobTitle> jobTitleResponsibles = new List<JobTitle>();

            // With no selection, every JobTitle entity is used except the null-value entity, so
            // that it is not added twice below. Otherwise the selection is copied, so the append
            // below leaves SelectedJobTitles unchanged.
            if (this.SelectedJobTitles == null || !this.SelectedJobTitles.Any())
            {
                foreach (Entity entity in caseFile.GetAllEntitiesForBinding(typeof(JobTitle)))
                {
                    if (entity.IsNullValue)
                        continue;

                    JobTitle jbEntity = (JobTitle)entity;
                    jobTitleResponsibles.Add(jbEntity);
                }
            }
            else
            {
                // Use the pre-selected items
                jobTitleResponsibles = new List<JobTitle>(this.SelectedJobTitles);
            }

            // The null-value job title is appended last, so activities without a responsible form
            // the final section of the document.
            jobTitleResponsibles.Add((JobTitle)caseFile.GetNullValueForType(typeof(JobTitle)));

            // Write a separate table for each responsible.
            foreach (var jobTitle in jobTitleResponsibles)
            {
                List<Activity> activities = new List<Activity>();
                // Display items assigned to a Job Title 
                AddActivityActivities(jobTitle, caseFile.ManagementSystemContainer.ManagementSystems, activities);

                // A job title with no matching activities gets no heading and no table.
                if (activities.Count > 0)
                {
                    d.NewLine();
                    d.NewLine();
                    // The null-value title gets the unassigned-activities heading in the case
                    // file's terms, and any other title is headed by its description.
                    if (jobTitle.IsNullValue)
                    {
                        d.SetFont(d.FontHeader3);
                        d.Write(caseFile.ToTerm(ReportStrings.RptActivitiesAllGroupedByResponsible_UnasignedActivities));
                        d.SetFont(d.FontNormal);
                    }
                    else
                    {
                        d.SetFont(d.FontHeader3);
                        d.Write(jobTitle.Description);
                        d.SetFont(d.FontNormal);
                    }
                    d.WriteTableRow(columns);
                
                    
                    foreach (Activity activity in activities)
                    {
                        // Each row gets fresh cells in ColumnTemplate order, with borders on,
                        // unlike the header row.
                        var cells = d.GetNewCells(ColumnTemplate);
                        Cell.SetBorders(cells, true);
                        cells[0].Value = activity.Code;
                        cells[1].Value = activity.Name;
                        cells.Find(nameof(activity.Description)).Value = activity.Description;

                        var cCompetencies = cells.Find(nameof(activity.Competencies));
                        cCompetencies.Value = "";
                        // Competencies become bullet lines joined by CRLF with no trailing break;
                        // for example, two competencies A and B give "• A\r\nB" with a bullet
                        // before each, that is "• A", CRLF, "• B".
                        for (int i = 0; i < activity.Competencies.Count; i++)
                        {
                            cCompetencies.Value = cCompetencies.Value + "• " + activity.Competencies[i].Text;
                            if (i < activity.Competencies.Count - 1) cCompetencies.Value = cCompetencies.Value + "\r\n" ;
                        }
                        
                        var cDocumentLinks = cells.Find(nameof(activity.DocumentLinks));
                        cDocumentLinks.Value = "";
                        // Links are written as a list of runs: one hyperlinked bullet run per
                        // link, with a separate CRLF run between links and none after the last.
                        // With no links, the cell keeps the empty string.
                        if (activity.DocumentLinks.Count > 0)
                        {
                            List<Ralnono.Reporting.Run> lst = new List<Ralnono.Reporting.Run>();
                            cDocumentLinks.Value = lst;
                            for (int i = 0; i < activity.DocumentLinks.Count; i++)
                            {
                                Tordaza.BowTieXP.Data.DocumentLink t = activity.DocumentLinks[i];
                                Ralnono.Reporting.Run run = new Ralnono.Reporting.Run();
                                run.Text = "• " + t.Text ;
                                run.HyperLinkUrl = t.Location;
                                lst.Add(run);
                                if (i < activity.DocumentLinks.Count - 1) 
                                {
                                    Ralnono.Reporting.Run run2 = new Ralnono.Reporting.Run();
                                    run2.Text = "\r\n";
                                    lst.Add(run2);
                                }
                            }
                        }

                        cells.Find(nameof(activity.Verification)).Value = activity.Verification;

                        var cFrequency = cells.Find(nameof(activity.Frequency));
                        cFrequency.Value = "";
                        // A null-value frequency leaves the cell empty.
                        if (!activity.Frequency.IsNullValue)
                        {
                            cFrequency.Value = activity.Frequency.Description;
                        }

                        var cCategory = cells.Find(nameof(activity.Category));
                        cCategory.Value = "";
                        // A null-value category leaves the cell empty, while a set category also
                        // colours the cell with the category's own background and text colours.
                        if (!activity.Category.IsNullValue)
                        {
                            cCategory.Value = activity.Category.Description;
                            cCategory.BackgroundColor = activity.Category.Color;
                            cCategory.ForegroundColor = activity.Category.TextColor;
                        }
                        
                        d.WriteTableRow(cells);
                    }
                }
            }

            // The document is saved only after every job title has been written, and FinishReport
            // then receives the same file name.
            d.SaveDocument(filename);

            FinishReport(filename);

        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var ret = new TreeViewFilterTopLevelCrit();
                // A new criteria object is created on each read, requiring management system and
                // job title containers in the tree view filter.
                ret.Required = new Type[] { typeof(ManagementSystemContainer), typeof(JobTitleContainer) };
                return ret;
            }
        }

        public List<JobTitle> SelectedJobTitles { get; set; }

        /// <summary>
        /// The header cells of the activity table, one per column of the template, titled in the
        /// case file's terms.
        /// </summary>
        private static Cell[] MakeColumns(BowTieCaseFile caseFile, DocxHelper d, List<CellColumn> columnTemplate)
        {
            // Titles are taken by index, so the cells must come back in template order, and each
            // title passes through ToTerm.
            Cell[] cells = d.GetNewCells(columnTemplate);
            Cell.SetFont(cells, d.FontTableColumnHeader);
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].Value = caseFile.ToTerm(columnTemplate[i].Title);
            }
            return cells;
        }

        /// <summary>
        /// Adds the activities of the management systems, at every depth, whose responsible is the
        /// job title.
        /// </summary>
        private static void AddActivityActivities(JobTitle jobTitle, IEnumerable<ManagementSystem> managementSystems, List<Activity> activities)
        {
            // Each management system's top-level activities go to the overload below, which
            // appends into the same shared list.
            foreach (ManagementSystem managementSystem in managementSystems)
            {
                AddActivityActivities(jobTitle, managementSystem.Activities, activities);
            }
        }

        /// <summary>
        /// Depth-first walk: each activity is compared with the job title using == and then its
        /// child activities are searched. As a result, a matching parent comes before its matching
        /// descendants, and the children of non-matching parents are still searched.
        /// </summary>
        private static void AddActivityActivities(JobTitle jobTitle, IEnumerable<Activity> candidates, List<Activity> activities)
        {
            foreach (Activity activity in candidates)
            {
                if (activity.Responsible == jobTitle) activities.Add(activity);
                AddActivityActivities(jobTitle, activity.Activities, activities);
            }
        }
    }

}
