/*
 * Builds a Word-style report that lists, for one selected operation, the competencies needed by
 * each responsible job title. It first collects activities from the controls under the operation's
 * hazards and under its loosely linked threats and consequences, using one visited table for all
 * of these calls. It then derives the distinct, non-null job titles from those activities. For
 * each title, in sorted order, it writes a numbered heading followed by either a table of the
 * distinct competencies from that title's activities or an italic notice. Nothing is produced
 * unless an operation has been set before generation.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Ralnono.OpenXml.Docx;
using Cell = Ralnono.Reporting.Cell;
using Tordaza.BowTieXP.Data;
using Chart = System.Windows.Forms.DataVisualization.Charting.Chart;
using Series = System.Windows.Forms.DataVisualization.Charting.Series;

namespace ActionEnumeration {
    public sealed class OperationCompetenciesReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        private OperationCompetenciesReport() : this(CreateEmptyCaseFile()) { }

        public OperationCompetenciesReport(BowTieCaseFile caseFile) : base(caseFile) { }
        //==================================================================================================
        private void GenerateWithDefaults() {
            // Picks the first operation in the case file so the report can run without user input.
            Operation = CaseContext.OperationContainer.Operations[0];
            GenerateReport();
        }
        //==================================================================================================
        public override string Title {
            get {
                return ReportStrings.RptCompetenciesOfAnOperationByResponsible_Title;
            }
        }
        //==================================================================================================
        public override string Category {
            get {
                return StringTable.GetResourceString(408273);
            }
        }
        //==================================================================================================
        public override string Description {
            get {
                return "";
            }
        }
        //==================================================================================================
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced };
            }
        }
        //==================================================================================================
        public override string ReportName {
            get {
                return StringTable.GetResourceString(411044);
            }
        }
        //==================================================================================================
        public override void GenerateReport() {
            // Passes the selected operation along. If that operation is still null, the private
            // method returns without creating a document.
            GenerateReport(CaseContext, CaseFileTitle, selectedOperation);
        }
        //==================================================================================================
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                TreeViewFilterTopLevelCrit tag = new TreeViewFilterTopLevelCrit();
                tag.Required = new Type[] { typeof(BowTieGroupContainer), typeof(OperationsAndRisksContainer), typeof(OperationContainer), typeof(ManagementSystemContainer) };
                return tag;
            }
        }
        //==================================================================================================
        public Tordaza.BowTieXP.Data.Operation Operation {
            get {
                return selectedOperation;
            }
            set {
                selectedOperation = value;
            }
        }
        private Tordaza.BowTieXP.Data.Operation selectedOperation;
        //==================================================================================================
        private void GenerateReport(BowTieCaseFile caseFile, string caseFileTitle, Tordaza.BowTieXP.Data.Operation operation) {
            // Returns early without creating a document and without calling FinishReport.
            if (caseFile == null || operation == null) return;

            // This single table is shared by every AddActivitiesOfControl call below, across the
            // threats, consequences and loosely linked items.
            System.Collections.Hashtable visited = new System.Collections.Hashtable();

            EntityList<Activity> allActivities = new EntityList<Activity>();
            Hazard[] hazards = Tordaza.BowTieXP.Data.Operation.GetHazardsFromOperation(operation);
            // For each hazard, only the controls that are direct children of its threats and
            // consequences are passed on.
            foreach (Hazard hazard in hazards) {
                //=================
                //THREATS
                foreach (Threat threat in hazard.Threats)
                    foreach (BowTieControl control in threat.Children)
                        AddActivitiesOfControl(control, allActivities, visited);
                //=================
                //CONSEQUENCES
                foreach (Consequence consequence in hazard.Consequences)
                    foreach (BowTieControl control in consequence.Children)
                        AddActivitiesOfControl(control, allActivities, visited);
            }

            EntityList<Threat> looseThreats = new EntityList<Threat>();
            EntityList<Consequence> looseConsequences = new EntityList<Consequence>();
            EntityList<Hazard> looseHazards = new EntityList<Hazard>();
            // Fills the three lists passed in. Only the threats and consequences are read
            // afterwards.
            Tordaza.BowTieXP.Data.Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation, looseThreats, looseConsequences, looseHazards);
            foreach (Threat threat in looseThreats)
                foreach (BowTieControl control in threat.Children)
                    AddActivitiesOfControl(control, allActivities, visited);
            foreach (Consequence consequence in looseConsequences)
                foreach (BowTieControl control in consequence.Children)
                    AddActivitiesOfControl(control, allActivities, visited);

            // Sorting here fixes the order of activities when they are later filtered per job
            // title.
            allActivities.Sort();

            EntityList<JobTitle> jobTitles = new EntityList<JobTitle>();

            foreach (Activity activity in allActivities) {
                // Keeps each responsible job title once and skips activities that have no
                // responsible title set.
                if (jobTitles.Contains(activity.Responsible) || activity.Responsible.IsNullValue)
                    continue;
                jobTitles.Add(activity.Responsible);
            }

            caseFile.GetTypeDescriptionObject(typeof(Operation));
            caseFile.GetTypeDescriptionObject(typeof(Activity));
            caseFile.GetTypeDescriptionObject(typeof(Competency));

            string subTitle = caseFile.ToTerm(string.Format(ReportStrings.RptCompetenciesOfAnOperationByResponsible_SubTitle, operation.Text));

            DocxHelper doc = DocxHelperFactory.CreateDocxHelper();
            string fileName = GenerateOutputFileName() + doc.FileExtension;
            doc.CaseFileName = caseFileTitle;
            doc.SubTitle = subTitle;
            DocxHelperFactory.InitializeDocument(doc, true);
            int number = 1;


            //==================
            doc.SetFont(doc.FontHeader1);
            doc.Write(caseFile.ToTerm(StringTable.GetResourceString(411121)) + operation.Text);
            doc.NewLine();
            //==================




            number = 1;

            // Job titles are written in sorted order and numbered from 1, with the counter
            // advanced once per title.
            jobTitles.Sort();
            foreach (JobTitle jobTitle in jobTitles) {
                doc.NewLine();
                doc.SetFont(doc.FontHeader2);
                doc.Write(number.ToString() + StringTable.GetResourceString(395568) + jobTitle.Text);

                int[] columnWidths = new int[] { 5, 95 };

                // One set of row cells is reused for every competency row. Its values are
                // overwritten before each row is written.
                Cell[] rowCells = doc.GetNewCells(columnWidths);
                foreach (Cell cell in rowCells)
                    cell.Borders = true;

                Cell[] headerCells = doc.GetNewCells(columnWidths);
                Cell.SetBorders(headerCells, true);
                Cell.SetFont(headerCells, doc.FontTableColumnHeader);

                headerCells[0].Value = "";
                // The first column stays empty. The second column's header names the operation.
                headerCells[1].Value = caseFile.ToTerm(string.Format(ReportStrings.RptCompetenciesOfAnOperationByResponsible_CompetenciesRequiredForOperation0, operation.Text));

                ArrayList activities = new ArrayList();
                // Selects the collected activities whose responsible title equals this one.
                foreach (Activity i in allActivities)
                    if (i.Responsible == jobTitle)
                        activities.Add(i);

                ArrayList combinedCompetencies = new ArrayList();
                // A competency shared by several of this title's activities is listed once.
                foreach (Activity i in activities) {
                    var competencies = i.Competencies;
                    foreach (Competency competency in competencies) {
                        if (combinedCompetencies.Contains(competency)) continue;
                        combinedCompetencies.Add(competency);
                    }
                }

                // A title whose activities carry no competencies gets an italic notice instead of
                // a table, including the header row.
                if (combinedCompetencies.Count == 0) {
                    doc.NewLine();
                    doc.SetFont(doc.FontNormalItalic);
                    doc.Write(caseFile.ToTerm(ReportStrings.RptCompetenciesOfAnOperationByResponsible_NoAssociatedCompetencies));
                    doc.NewLine();
                } else {
                    // ArrayList.Sort uses the default comparer, so the competencies must be
                    // comparable with one another.
                    combinedCompetencies.Sort();
                    doc.WriteTableRow(headerCells);
                    foreach (Competency competency in combinedCompetencies) {
                        rowCells[0].Value = "";
                        rowCells[1].Value = competency.Description;
                        doc.WriteTableRow(rowCells);
                    }
                    doc.NewLine();
                }

                number++;
            }

            // Saves the document, then hands the file name to the base class to complete the
            // report.
            doc.SaveDocument(fileName);

            FinishReport(fileName);
        }
    }
}
