using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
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

            ClvItem groupItem = Find(root, group);
            Assert.Equal(new Entity[] { first, second },
                groupItem.Items.Cast<ClvItem>().Where(i => EntityOf(i) is Hazard).Select(EntityOf));
            ClvItem hazardItem = Find(root, first);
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
                InlineEditHost cell = cells.Single(h => (Point)h.Tag == new Point(1, 1));
                InlineEditHost high = categories.Single(h => (Point)h.Tag == new Point(0, 1));

                cell.Text = "H!";
                high.Selected = true;
                cell.Selected = true;

                Assert.Equal("H!", file.RiskMatrix1.Matrix[1, 1].DisplayCode);
                Assert.Equal(1, file.RiskMatrix1.Matrix[1, 1].CategoryIndex);
                Assert.Equal(Color.Red, cell.BackColor);
                Assert.Equal(0, file.RiskMatrix1.Matrix[0, 1].CategoryIndex);
            }
        }

        private static Entity EntityOf(ClvItem item)
        {
            return item.Tag is CaseFileTreePanel.TreeNodeTag tag ? tag.Entity : null;
        }

        private static ClvItem Find(ClvItem item, Entity entity)
        {
            if (EntityOf(item) == entity) return item;
            foreach (ClvItem child in item.Items)
            {
                ClvItem found = Find(child, entity);
                if (found != null) return found;
            }
            return null;
        }

        private static void Collect(Control control, List<InlineEditHost> hosts)
        {
            foreach (Control child in control.Controls)
            {
                if (child is InlineEditHost host) hosts.Add(host);
                Collect(child, hosts);
            }
        }
    }
}
