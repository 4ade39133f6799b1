using System.Drawing;
using System.IO;
using System.Linq;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Diagram.Svg;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. These tests change shared singletons
    /// such as the animation manager and the diagram view, so they must stay in this collection.
    /// </summary>
    [Collection("Windows")]
    public class BowTieDiagramTests
    {
        /// <summary>
        /// A hazard with one threat behind two controls and one consequence behind one control.
        /// </summary>
        private static Hazard BuildHazard(BowTieCaseFile file)
        {
            // The group is not added to the file. A caller that needs the hazard to be reachable
            // from the file adds hazard.Parent itself.
            BowTieGroup group = new BowTieGroup(file) { Name = "Site" };
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure", TopEvent = "Loss of containment" };
            group.Hazards.Add(hazard);
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Coating" });
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Wall thickness inspection" });
            Consequence consequence = new Consequence(file) { Name = "Fire" };
            hazard.Consequences.Add(consequence);
            consequence.BowTieControls.Add(new BowTieControl(file) { Name = "Deluge system" });
            return hazard;
        }

        [Fact]
        public void BuilderGivesANodePerThreatConsequenceAndControlInOrder()
        {
            Hazard hazard = BuildHazard(new BowTieCaseFile());

            // With the empty filter stack nothing is filtered out, so every threat, consequence
            // and control is expected to get a node.
            BowTieServer.Shared.HazardNode node = new BowTieDiagramBuilder(hazard).CreateHazardNode(null, FilterStack.EmptyStack);

            Assert.Equal(new[] { "Corrosion" }, node.Threats.Select(t => t.Text));
            // Controls come out in the order they were added to the threat.
            Assert.Equal(new[] { "Coating", "Wall thickness inspection" }, node.Threats[0].BowTieControls.Select(c => c.Text));
            Assert.Equal(new[] { "Fire" }, node.Consequences.Select(c => c.Text));
            Assert.Equal(new[] { "Deluge system" }, node.Consequences[0].BowTieControls.Select(c => c.Text));
        }

        private static DiagramItem OwnerOf(IGoPort port)
        {
            // The cast throws for any other port type, so callers check for EntityPort first.
            return ((EntityPort)port).OwningItem;
        }

        [Fact]
        public void DiagramLinksThreatThroughItsControlsToTheHazardAndOnToTheConsequence()
        {
            Hazard hazard = BuildHazard(new BowTieCaseFile());
            Threat threat = hazard.Threats[0];
            Consequence consequence = hazard.Consequences[0];
            GoDocument document = ImageGenerator.CreateDocument();
            ActionCollector collector = new ActionCollector(document, false);
            // Without animation the nodes are put in place at once, as when an image is made.
            TertiaryAnimationManager.Instance.Enabled = false;

            collector.UpdateModelHazard(hazard, FilterStack.EmptyStack);

            DiagramItem threatNode = collector.HitTest(threat, hazard.Threats);
            DiagramItem coating = collector.HitTest(threat.BowTieControls[0], threat.BowTieControls);
            DiagramItem inspection = collector.HitTest(threat.BowTieControls[1], threat.BowTieControls);
            DiagramItem consequenceNode = collector.HitTest(consequence, hazard.Consequences);
            DiagramItem deluge = collector.HitTest(consequence.BowTieControls[0], consequence.BowTieControls);
            Assert.All(new[] { threatNode, coating, inspection, consequenceNode, deluge }, Assert.NotNull);

            GoObject[] objects = document.Layers.SelectMany(layer => layer).ToArray();
            // Arrow links are checked separately below. Only plain links between two entity ports
            // count as the chain from threat through controls to consequence.
            var links = objects.OfType<StyledLink>().Where(l => !(l is ArrowLinkBase) && l.FromPort is EntityPort && l.ToPort is EntityPort)
                .Select(l => new { From = OwnerOf(l.FromPort), To = OwnerOf(l.ToPort) }).ToList();
            Assert.Contains(links, l => l.From == threatNode && l.To == coating);
            Assert.Contains(links, l => l.From == coating && l.To == inspection);
            // The direction of the consequence-side link is not fixed, so either direction is
            // accepted.
            Assert.Contains(links, l => l.From == consequenceNode && l.To == deluge || l.From == deluge && l.To == consequenceNode);
            ArrowLinkBase[] arrows = objects.OfType<ArrowLinkBase>().ToArray();
            // The arrow on the threat side targets the last control before the hazard and is
            // mirrored. The arrow on the consequence side targets the control next to the hazard
            // and is not mirrored.
            Assert.Contains(arrows, a => a.TargetNode == inspection && a.Mirrored);
            Assert.Contains(arrows, a => a.TargetNode == deluge && !a.Mirrored);
            // Causes lie left of the hazard, consequences right of it.
            Assert.True(threatNode.Location.X < coating.Location.X && coating.Location.X < inspection.Location.X);
            // Left to right: threat, coating, inspection, deluge, consequence.
            Assert.True(inspection.Location.X < deluge.Location.X && deluge.Location.X < consequenceNode.Location.X);
        }

        [Fact]
        public void HazardRendersToAnImageAndToSvg()
        {
            Hazard hazard = BuildHazard(new BowTieCaseFile());
            ImageOptions options = new ImageOptions();
            using (MemoryStream stream = new MemoryStream())
            {
                ImageGenerator.DrawImage(hazard, options, stream);
                // The image is read from the current position, so the stream is rewound after
                // writing.
                stream.Position = 0;
                using (Image image = Image.FromStream(stream))
                    Assert.True(image.Width > 0 && image.Height > 0);
            }

            GoDocument document = ImageGenerator.CreateDocument();
            new ActionCollector(document, false).UpdateModelHazard(hazard, FilterStack.EmptyStack);
            SvgDoc svg = new SvgDoc();
            // Only items bound to an entity become shapes, and each shape carries that entity's
            // text.
            foreach (DiagramItem item in document.Layers.SelectMany(layer => layer).OfType<DiagramItem>().Where(i => i.Entity != null))
            {
                // The hazard is drawn as the top event shape and every other entity as the default
                // shape.
                ISvgShape shape = item.Entity is Hazard ? (ISvgShape)new SvgTopEvent(hazard.OwningBowTieCaseFile) : new SvgDefaultShape(hazard.OwningBowTieCaseFile);
                shape.Location = item.Location;
                shape.Size = item.Size;
                shape.Text = item.Entity.Text;
                svg.Add(shape);
            }
            string xml = svg.GetXmlDoc().OuterXml;
            Assert.Contains("Corrosion", xml);
            Assert.Contains("Deluge system", xml);
        }

        [Fact]
        public void DraggingTheFirstBarrierPastTheSecondPutsItSecondInTheFileAndUndoPutsItBack()
        {
            StartTests.Window();
            // The setting is kept here and restored in the finally block, so later tests see it
            // unchanged.
            bool animated = TertiaryAnimationManager.Instance.Enabled;
            TertiaryAnimationManager.Instance.Enabled = false;
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = BuildHazard(file);
            // BuildHazard leaves the group outside the file, so it is added here before the file
            // is made current.
            file.BowTieGroupContainer.BowTieGroups.Add((BowTieGroup)hazard.Parent);
            StartTests.MakeCurrent(file);
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            var barriers = hazard.Threats[0].BowTieControls;
            try
            {
                BowTieDiagramView.Instance.CurrentHazard = hazard;
                // The window is not shown here, so its focus change suspended editing in the view.
                BowTieDiagramView.Instance.ResumeEditing();
                GoView view = BowTieDiagramView.Instance.View;
                // Single throws unless each barrier has exactly one shape in the view.
                DiagramItem[] shapes = barriers.Select(barrier => view.Document.OfType<DiagramItem>().Single(item => item.Entity == barrier)).ToArray();
                // The drop point is 20 units right of the second barrier's centre on the same row,
                // past it in the direction of the hazard.
                PointF drop = new PointF(shapes[1].Center.X + 20, shapes[1].Center.Y);

                // Down, move and up together form one complete drag from the first barrier to the
                // drop point.
                StartTests.Mouse(view, "OnMouseDown", System.Windows.Forms.MouseButtons.Left, shapes[0].Center);
                StartTests.Mouse(view, "OnMouseMove", System.Windows.Forms.MouseButtons.Left, drop);
                StartTests.Mouse(view, "OnMouseUp", System.Windows.Forms.MouseButtons.Left, drop);

                Assert.Equal(new[] { "Wall thickness inspection", "Coating" }, barriers.Select(barrier => barrier.Name));
                // One undo must revert the whole drag, restoring the order in which the barriers
                // were built.
                Assert.True(Tordaza.BowTieXP.CommandManager.Inst.Undo());
                Assert.Equal(new[] { "Coating", "Wall thickness inspection" }, barriers.Select(barrier => barrier.Name));
            }
            finally
            {
                TertiaryAnimationManager.Instance.Enabled = animated;
            }
        }
    }
}
