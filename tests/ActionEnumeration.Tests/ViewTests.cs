/*
 * Tests that build small case files in code, hand them to single views, and check what the views
 * show or write back. The views covered are the case file tree, the risk matrix editor, the plot
 * plan location picker and panel, and the incident relations overview. The helpers at the end read
 * the views' item trees and controls. EntityOf takes the entity from a tree item's tag, and Find
 * searches those trees depth-first. Collect gathers the inline edit hosts of a form, and Raise
 * calls a control's protected event methods by reflection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class ViewTests
    {
        [Fact]
        public void CaseFileTreeShowsHazardsThreatsAndConsequencesInOrder()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            Hazard first = new Hazard(file) { Name = "Gas under pressure" };
            Hazard second = new Hazard(file) { Name = "Working at height" };
            group.Hazards.Add(first);
            group.Hazards.Add(second);
            first.Threats.Add(new Threat(file) { Name = "Corrosion" });
            first.Threats.Add(new Threat(file) { Name = "Overpressure" });
            first.Consequences.Add(new Consequence(file) { Name = "Fire" });
            first.Consequences.Add(new Consequence(file) { Name = "Explosion" });

            ClvItem root = CaseFileTreePanel.BuildCaseFileTree(file, false);

            // If no item carries the group, Find returns null and the next line throws
            // NullReferenceException on Items.
            ClvItem groupItem = Find(root, group);
            // Only hazard children are compared, so other kinds of child item under the group are
            // ignored. The hazards must come out in the order they were added.
            Assert.Equal(new Entity[] { first, second },
                groupItem.Items.Cast<ClvItem>().Where(i => EntityOf(i) is Hazard).Select(EntityOf));
            ClvItem hazardItem = Find(root, first);
            // A hazard's item lists its threats before its consequences, each kind in the order it
            // was added.
            Assert.Equal(new[] { "Corrosion", "Overpressure", "Fire", "Explosion" },
                hazardItem.Items.Cast<ClvItem>().Where(i => EntityOf(i) is Threat || EntityOf(i) is Consequence).Select(i => i.Text));
        }

        [Fact]
        public void EditingACellsTextAndColourChangesTheCaseFilesMatrix()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            RiskMatrixData matrix = new RiskMatrixData();
            matrix.XLabels.Add(new RiskMatrixData.CoordinateLabel("Rare"));
            matrix.XLabels.Add(new RiskMatrixData.CoordinateLabel("Likely"));
            matrix.YLabels.Add(new RiskMatrixData.CoordinateLabel("Minor"));
            matrix.YLabels.Add(new RiskMatrixData.CoordinateLabel("Major"));
            matrix.Categories.Add(new RiskMatrixCategory { Color = Color.Green, Description = "Low" });
            matrix.Categories.Add(new RiskMatrixCategory { Color = Color.Red, Description = "High" });
            // Every cell starts in category 0 ("Low", green), so any later change of category
            // comes from the edits below.
            matrix.Matrix = new RiskMatrixData.Cell[2, 2]
            {
                { new RiskMatrixData.Cell(0), new RiskMatrixData.Cell(0) },
                { new RiskMatrixData.Cell(0), new RiskMatrixData.Cell(0) },
            };
            file.RiskMatrix1 = matrix;

            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentCaseFile = file;
                form.CurrentMatrix = file.RiskMatrix1;
                form.IsEditable = true;
                List<InlineEditHost> hosts = new List<InlineEditHost>();
                Collect(form, hosts);
                // The cells sit in one panel (2 x 2), the categories in another (one each).
                List<InlineEditHost> cells = hosts.GroupBy(h => h.Parent).Single(g => g.Count() == 4).ToList();
                List<InlineEditHost> categories = hosts.GroupBy(h => h.Parent).Single(g => g.Count() == 2).ToList();
                // Each host's Tag is cast to Point, so a host with any other tag makes this throw.
                // The cell at (1, 1) is the one checked against Matrix[1, 1].
                InlineEditHost cell = cells.Single(h => (Point)h.Tag == new Point(1, 1));
                // The category host at (0, 1) is the second category, "High", at index 1.
                InlineEditHost high = categories.Single(h => (Point)h.Tag == new Point(0, 1));

                cell.Text = "H!";
                // The category is selected before the cell. The assertions expect the cell to take
                // category 1 and red as its back colour.
                high.Selected = true;
                cell.Selected = true;

                Assert.Equal("H!", file.RiskMatrix1.Matrix[1, 1].DisplayCode);
                Assert.Equal(1, file.RiskMatrix1.Matrix[1, 1].CategoryIndex);
                Assert.Equal(Color.Red, cell.BackColor);
                // Cell [0, 1] was not selected, so it keeps category 0. This shows the edit
                // reached only one cell.
                Assert.Equal(0, file.RiskMatrix1.Matrix[0, 1].CategoryIndex);
            }
        }

        [Fact]
        public void APlotPlanLocationPickedAtAPixelMapsToThePositionAndBack()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            PlotPlan plan = new PlotPlan(file);
            file.PlotPlans.PlotPlans.Add(plan);
            using (Bitmap image = new Bitmap(400, 200))
            using (System.IO.MemoryStream png = new System.IO.MemoryStream())
            {
                // A blank 400 x 200 PNG becomes the plan image; those two sizes are the divisors
                // in the scale below.
                image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                plan.ImageBytes = png.ToArray();
            }
            OrgUnit unit = new OrgUnit(file) { PlotPlan = plan };

            using (PlotPlanLocationDialog dialog = new PlotPlanLocationDialog(unit, plan))
            {
                // Showing the dialog gives the picker its laid-out size, which the click position
                // and the scale depend on.
                dialog.Show();
                MapLocationPickerControl picker = dialog.Controls.OfType<MapLocationPickerControl>().Single();
                // The whole plan is fitted into the picker and centred, so a click 40 px right of and
                // 20 px below the picker's centre lands 40 / scale and 20 / scale from the plan's centre.
                float scale = System.Math.Min(picker.Width / 400f, picker.Height / 200f);
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, picker.Width / 2 + 40, picker.Height / 2 + 20, 0);
                // A press followed by a release at the same point makes the click. Raise reaches
                // the protected handlers.
                Raise(picker, "OnMouseDown", click);
                Raise(picker, "OnMouseUp", click);
                dialog.AcceptButton.PerformClick();

                // Worked example: a picker of 400 x 200 gives scale 1. A click at (240, 120) then
                // expects PickedX 240 and PickedY 120, compared to one decimal place.
                Assert.Equal(200 + (click.X - picker.Width / 2f) / scale, dialog.PickedX, 1);
                Assert.Equal(100 + (click.Y - picker.Height / 2f) / scale, dialog.PickedY, 1);
                // The picked values are stored on the unit, because ShowPlotPlan reads the
                // location from the unit and not from the dialog.
                unit.PPL_X = dialog.PickedX;
                unit.PPL_Y = dialog.PickedY;
                unit.PPL_S = dialog.PickedScale;
                dialog.Close();
            }

            // Shown again, the plan zooms around the stored location: it sits at the panel's centre.
            using (ImageLocationPanel panel = new ImageLocationPanel { Size = new Size(300, 200) })
            {
                panel.ShowPlotPlan(unit);
                MapLocationPickerControl shown = panel.Controls.OfType<MapLocationPickerControl>().Single();
                // The stored location, mapped through the shown scale and offset, must fall on the
                // picker's centre to within 0 decimal places.
                Assert.Equal(shown.Width / 2f, unit.PPL_X * shown.CurrentScale() + shown.CurrentTX(), 0);
                Assert.Equal(shown.Height / 2f, unit.PPL_Y * shown.CurrentScale() + shown.CurrentTY(), 0);
                Assert.NotNull(shown.GetCurrentImage());
            }
        }

        [Fact]
        public void AnIncidentControlLinkedToABarrierLeavesTheIncidentRelationsOverviewsUnrelatedControls()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            file.License = BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Bscat;
            IncidentDiagram diagram = file.Incidents.Incidents[0].IncidentDiagrams[0];
            // A second edge with one barrier beside the first; the diagram is completed.
            BbmEdge edge = diagram.BbmEdges[0];
            // The second edge joins the same two events as the first one does.
            diagram.BbmEdges.Add(new BbmEdge(file) { FromIncidentEvent = edge.FromIncidentEvent, ToIncidentEvent = edge.ToIncidentEvent });
            diagram.BbmEdges[1].IncidentControls.Add(new IncidentControl(file) { Name = "Gas alarm" });
            // One barrier is taken per edge, the first control of each. This relies on the first
            // edge already holding a control, or index 0 throws.
            IncidentControl[] barriers = diagram.BbmEdges.Select(each => each.IncidentControls[0]).ToArray();
            diagram.DiagramStatus = IncidentDiagram.DiagramStatuses.Completed;

            using (BowTieIncidentRelationsOverview overview = new BowTieIncidentRelationsOverview())
            {
                overview.CaseFile = file;
                // The barrier rows listed under the diagram's rows of the sections.
                System.Func<object[]> listed = () => overview.ListView.Items.Cast<ClvItem>().SelectMany(section => section.Items.Cast<ClvItem>())
                    .Where(row => row.Tag == diagram).SelectMany(row => row.Items.Cast<ClvItem>()).Select(row => row.Tag).OfType<IncidentControl>().ToArray();
                // listed is a function, so each call reads the overview's current items.
                Assert.Equal(barriers, listed());

                barriers[1].EquivalentBowTieControls.Add(new BowTieControl(file) { Name = "Coating" });

                // After barrier 1 is linked to a bow-tie control, the overview is expected to drop
                // it and keep only barrier 0.
                Assert.Equal(new[] { barriers[0] }, listed());
            }
        }

        private static void Raise(object control, string method, System.EventArgs e)
        {
            // The handler is matched by name and by the exact runtime type of e. If nothing
            // matches, GetMethod returns null and Invoke throws.
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Public, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static Entity EntityOf(ClvItem item)
        {
            // Items whose tag is not a TreeNodeTag, such as headings, give null.
            return item.Tag is CaseFileTreePanel.TreeNodeTag tag ? tag.Entity : null;
        }

        private static ClvItem Find(ClvItem item, Entity entity)
        {
            // The search is pre-order, so the first match in item order wins. With a null entity,
            // the first item with no entity tag would match.
            if (EntityOf(item) == entity) return item;
            foreach (ClvItem child in item.Items)
            {
                ClvItem found = Find(child, entity);
                if (found != null) return found;
            }
            // Null means no item in this subtree carries the entity.
            return null;
        }

        private static void Collect(Control control, List<InlineEditHost> hosts)
        {
            foreach (Control child in control.Controls)
            {
                if (child is InlineEditHost host) hosts.Add(host);
                // The search goes on into every child, hosts included, so hosts nested at any
                // depth are collected in control order.
                Collect(child, hosts);
            }
        }
    }
}
