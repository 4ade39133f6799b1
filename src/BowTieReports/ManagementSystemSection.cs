/*
 * Writes the management-system section of a hazard report. It gathers the activities linked
 * anywhere within the hazard, then visits every management system in the case file. For each
 * system that owns at least one of those activities, it writes a title, a bold header row and one
 * row per such activity. Rows follow the system's nested activity tree and list code, name with
 * description, category, frequency, responsible party, and the hazard's controls that link to the
 * activity. When the hazard has no linked activities, nothing is written, not even the page break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;

namespace BowTieReports
{
    internal sealed class ManagementSystemSection : ReportSection
    {
        /// <summary>
        /// The same six widths are used for the header and the activity rows, so the header columns
        /// line up with the data.
        /// </summary>
        private int[] widths = new int[]{ 10, 25, 10, 10, 15, 30 };
        public ManagementSystemSection()
        {
            this.Text = StringTable.GetResourceString(184316);
        }
        
        public override void WriteSection(DocxHelper doc, BowTieCaseFile bcf, Hazard haz)
        {
            List<Activity> activities = haz.GetAllContainedLinksOfType<Activity>().ToList();

            if (!activities.Any())
                return;

            doc.NewPage(true);
            doc.SetFont(doc.FontHeader2);
            doc.Write(bcf.ToTerm(StringTable.GetResourceString(184316)));
            doc.SetFont(doc.FontNormal);
            
            // Every management system is passed on; RenderManagementSystem skips those holding
            // none of the hazard's activities.
            foreach (var ms in bcf.ManagementSystemContainer.ManagementSystems)
            {
                RenderManagementSystem(doc, bcf, haz, ms, activities);
            }
        }
        private void RenderManagementSystem(DocxHelper doc, BowTieCaseFile bcf, Hazard haz, ManagementSystem ms
            , List<Activity> hazardActivities)
        {
            // Casting to object forces a reference comparison, so an activity belongs here only if
            // its nearest ManagementSystem ancestor is this exact instance.
            var msActivities = hazardActivities.Where(ha => (object)ha.GetNearestParent<ManagementSystem>() == (object)ms).ToList();
            if (!msActivities.Any())
                return;

            
            // Only these controls, the ones inside this hazard, may appear in the last column of
            // each activity row.
            List<BowTieControl> controls = haz.GetAllContainedOfType<BowTieControl>().ToList();


            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(ms.Text);
            RenderManagementSystemHeader(doc, bcf, ms);
            // The full activity tree sets the row order, while the filtered list decides which
            // activities get a row.
            RenderActivityLines(doc, bcf, ms.Activities, controls, msActivities);
            doc.NewLine();
        }
        private void RenderManagementSystemHeader(DocxHelper doc, BowTieCaseFile bcf, ManagementSystem ms)
        {
            Cell[] cells = doc.GetNewCells(widths);
            
            Cell.SetFont(cells, doc.FontNormalBold);
            Cell.SetBorders(cells, true);
            
            cells[0].Value = bcf.ToTerm(StringTable.GetResourceString(442162));
            cells[1].Value = ReportStrings.RptSoobMatrix_Details;
            cells[2].Value = bcf.ToTerm(StringTable.GetResourceString(184179));
            cells[3].Value = bcf.ToTerm(StringTable.GetResourceString(184271));
            cells[4].Value = bcf.ToTerm(StringTable.GetResourceString(184222));
            cells[5].Value = bcf.ToTerm(StringTable.GetResourceString(9843));

            doc.WriteTableRow(cells);
            doc.SetAsHeaderRow(true);
        }
        private void RenderActivityLines(DocxHelper doc, BowTieCaseFile bcf, EntityList<Activity> activities,  List<BowTieControl> controls, List<Activity> msActivities)
        {
            foreach (Activity act in activities)
            {
                // Only the hazard's activities get a row, but the recursion below runs for every
                // activity, so a matching child under a non-matching parent is still listed; rows
                // appear depth-first, each parent before its children.
                if (msActivities.Contains(act))
                {
                    Cell[] cells = doc.GetNewCells(widths);
                    Cell.SetBorders(cells, true);

                    cells[0].Value = act.Code;
                    StringBuilder sb = new StringBuilder("");

                    sb.Append(act.Name);
                    // The description goes on a new line inside the same cell as the name.
                    if (!string.IsNullOrEmpty(act.Description))
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append(act.Description);
                    }

                    cells[1].Value = sb.ToString();
                    cells[2].Value = act.Category.IsNullValue ? "" : act.Category.Description;
                    cells[3].Value = act.Frequency.IsNullValue ? "" : act.Frequency.Description;
                    cells[4].Value = act.Responsible.IsNullValue ? "" : act.Responsible.Description;

                    List<string> cids = new List<string>();
                    
                    // Backlinks on the clipboard are ignored, and only parents that are controls
                    // of this hazard count.
                    var bcs = act.BackLinks.Where(x => !x.IsOnClipboard && x.Parent is BowTieControl
                            && controls.Contains((BowTieControl)x.Parent)).Select(bl => bl.Parent as BowTieControl).ToArray();
                    StringBuilder sb2 = new StringBuilder("");
                    foreach (var bc in bcs)
                    {
                        var key = bc.GetRegisterKey();
                        // Controls are deduplicated by register key: backlinks from controls with
                        // keys K1, K2, K1 give just the first two control texts, joined as "text1,
                        // text2".
                        if (!cids.Contains(key))
                        {
                            cids.Add(key);
                            if (sb2.Length > 0)
                                sb2.Append(", ");
                            sb2.Append(bc.Text);
                        }
                    }
                    cells[5].Value = sb2.ToString();

                    doc.WriteTableRow(cells);
                }

                // Recurses into child activities with the same filter, whether or not this
                // activity was written.
                RenderActivityLines(doc, bcf, act.Activities, controls, msActivities);
            }
        }
    }
}
