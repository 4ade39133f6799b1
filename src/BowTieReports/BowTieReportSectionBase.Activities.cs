using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace BowTieReports
{
    /// <summary>
    /// The activity helpers of the reports that list activities by hazard or by responsible.
    /// </summary>
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// The activities of the hazard's barriers (and of the controls on their escalation
        /// factors), ordered by responsible, then code, as rows under the header rows the caller
        /// wrote. Compact: code, description, responsible, locations (document links), verification,
        /// frequency. Detailed: code and description, then a second row with the controls,
        /// responsible, locations, competencies, verification and frequency.
        /// </summary>
        protected static void WriteActivitiesTable(BowTieCaseFile caseFile, string caseTitle, DocxHelper docx, Hazard hazard, bool detailed)
        {
            EntityList<Activity> activities = new EntityList<Activity>();
            Hashtable activityControls = new Hashtable();
            foreach (Threat threat in hazard.Threats)
                foreach (BowTieControl control in threat.BowTieControls) AddActivitiesOfControl(control, activities, activityControls);
            foreach (Consequence consequence in hazard.Consequences)
                foreach (BowTieControl control in consequence.BowTieControls) AddActivitiesOfControl(control, activities, activityControls);

            List<Activity> ordered = activities.Cast<Activity>()
                .OrderBy(a => a.Responsible == null || a.Responsible.IsNullValue ? "" : a.Responsible.Description)
                .ThenBy(a => a.Code ?? "")
                .ToList();
            foreach (Activity activity in ordered)
            {
                string responsible = activity.Responsible == null || activity.Responsible.IsNullValue ? "" : activity.Responsible.Description;
                string frequency = activity.Frequency == null || activity.Frequency.IsNullValue ? "" : activity.Frequency.Description;
                if (detailed)
                {
                    Cell[] headerCells = docx.GetNewCells(new int[] { 10, 90 });
                    Cell.SetFont(headerCells, docx.FontTableColumnData);
                    Cell.SetBorders(headerCells, true);
                    headerCells[0].Value = activity.Code;
                    headerCells[1].Value = activity.Description;
                    docx.WriteTableRow(headerCells);

                    Cell[] detailCells = docx.GetNewCells(new int[] { 10, 21, 20, 20, 20, 9 });
                    Cell.SetFont(detailCells, docx.FontTableColumnData);
                    Cell.SetBorders(detailCells, true);
                    ArrayList controls = (ArrayList)activityControls[activity];
                    detailCells[0].Value = string.Join(", ", controls.Cast<BowTieControl>().Select(c => c.ToString()));
                    detailCells[1].Value = responsible;
                    detailCells[2].Value = GetDocumentLinkRuns(activity);
                    detailCells[3].Value = string.Join(", ", activity.Competencies.Cast<Competency>().Select(c => c.Text));
                    detailCells[4].Value = activity.Verification;
                    detailCells[5].Value = frequency;
                    docx.WriteTableRow(detailCells);
                }
                else
                {
                    Cell[] cells = docx.GetNewCells(new int[] { 6, 24, 23, 25, 18, 6 });
                    Cell.SetFont(cells, docx.FontTableColumnData);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = activity.Code;
                    cells[1].Value = activity.Description;
                    cells[2].Value = responsible;
                    cells[3].Value = GetDocumentLinkRuns(activity);
                    cells[4].Value = activity.Verification;
                    cells[5].Value = frequency;
                    docx.WriteTableRow(cells);
                }
            }
        }

        /// <summary>
        /// The activity's document links, each a run linked to its location.
        /// </summary>
        private static List<Run> GetDocumentLinkRuns(Activity activity)
        {
            List<Run> runs = new List<Run>();
            foreach (DocumentLink link in activity.DocumentLinks)
            {
                Run run = new Run();
                run.Text = runs.Count > 0 ? ", " + link.Text : link.Text;
                run.HyperLinkUrl = link.Location;
                runs.Add(run);
            }
            return runs;
        }

        /// <summary>
        /// Adds to the list the activities, in the management systems and below their
        /// activities, whose responsible is the job title; each once.
        /// </summary>
        protected static void RptGetActivitiesfromJobTitlesByManagementSystem(JobTitle jobTitle, EntityList<ManagementSystem> managementSystems, List<Activity> activities)
        {
            foreach (ManagementSystem managementSystem in managementSystems)
                AddActivitiesOfJobTitle(jobTitle, managementSystem.Activities, activities);
        }

        private static void AddActivitiesOfJobTitle(JobTitle jobTitle, EntityList<Activity> source, List<Activity> activities)
        {
            foreach (Activity activity in source)
            {
                if (activity.Responsible == jobTitle && !activities.Contains(activity)) activities.Add(activity);
                AddActivitiesOfJobTitle(jobTitle, activity.Activities, activities);
            }
        }

        /// <summary>
        /// The bow-tie elements from the hazard down to the control (its threat or consequence,
        /// escalation factors and controls on the way), the control last.
        /// </summary>
        protected GraphableEntity[] GetCausesAndDamagesFromControl(BowTieControl control)
        {
            return GetBackLinkEntities(control).OfType<GraphableEntity>().ToArray();
        }
    }
}
