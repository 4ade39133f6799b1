using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ActionEnumeration;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Diagram;
using Tordaza.Windows.Forms.Wizard;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class IncidentTests
    {
        [Fact]
        public void IncidentDiagramShowsItsEventsBarrierAndTheLinkBetweenThem()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Incident incident = new Incident(file) { Description = "Leak at flange" };
            file.Incidents.Incidents.Add(incident);
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Analysis", MethodologyType = IncidentDiagram.MethodologyTypes.Bscat };
            incident.IncidentDiagrams.Add(diagram);
            // The events stand two columns apart; the assertion below expects the barrier drawn
            // between them.
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange", TopologicalX = 0 };
            BbmEvent leak = new BbmEvent(file) { Name = "Gas release", TopologicalX = 2 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(leak);
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = leak };
            diagram.BbmEdges.Add(edge);
            IncidentControl inspection = new IncidentControl(file) { Name = "Inspection" };
            edge.IncidentControls.Add(inspection);
            // A bare document, with no view, is enough for the layout tool.
            GoDocument document = ImageGenerator.CreateDocument();
            IncidentLayoutTool layout = new IncidentLayoutTool();

            layout.UpdateModelIncident(document, diagram, null, null);

            // Each shape is looked up by its entity and the collection holding it.
            DiagramItem causeNode = layout.HitTest(cause, diagram.BbmEvents);
            DiagramItem leakNode = layout.HitTest(leak, diagram.BbmEvents);
            DiagramItem barrier = layout.HitTest(inspection, edge.IncidentControls);
            Assert.All(new[] { causeNode, leakNode, barrier }, Assert.NotNull);
            // Each shape's caption is laid out in it, the one left at the origin too.
            Assert.All(new[] { causeNode, leakNode, barrier }, node => Assert.NotNull(node.GetTextAt(node.Center)));
            // The barrier stands between the two events, and a link runs from the cause on.
            Assert.True(causeNode.Location.X < barrier.Location.X && barrier.Location.X < leakNode.Location.X);
            // Every object of every layer, so the links can be found among them.
            GoObject[] objects = document.Layers.SelectMany(layer => layer).ToArray();
            // The port is tested for EntityPort before the cast, since a link may end on another
            // kind of port.
            Assert.Contains(objects.OfType<StyledLink>(), l => l.FromPort is EntityPort && ((EntityPort)l.FromPort).OwningItem == causeNode);
        }

        [Fact]
        public void EventAddedToANewColumnIsDrawnInThatColumnOfItsActorsRow()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Timeline", MethodologyType = IncidentDiagram.MethodologyTypes.Timeline };
            TimelineActor operatorActor = new TimelineActor(file) { Code = "Operator" };
            TimelineActor alarm = new TimelineActor(file) { Code = "Alarm" };
            diagram.TimelineActors.Add(operatorActor);
            diagram.TimelineActors.Add(alarm);
            diagram.TimelineColumns.Add(new TimelineColumn(file) { Description = "08:00" });
            diagram.TimelineColumns.Add(new TimelineColumn(file) { Description = "09:00" });
            GoDocument document = ImageGenerator.CreateDocument();
            ColumnLayout grid = new ColumnLayout();
            grid.Build(document, diagram);

            // A column inserted between the two, and the alarm's event in it.
            TimelineColumn inserted = grid.GetOrCreateColumn(1, true);
            TimelineEvent sounded = new TimelineEvent(file) { Name = "Alarm sounds", TimelineActor = alarm };
            inserted.TimelineEvents.Add(sounded);
            // The document is cleared before the second build so that only the new drawing's
            // shapes are in it.
            document.Clear();
            grid.Build(document, diagram);

            // Three columns after the insert, and one row for each of the two actors.
            Assert.Equal(new System.Drawing.Size(3, 2), grid.GridSize);
            Assert.Same(inserted, diagram.TimelineColumns[1]);
            DiagramItem shape = grid.HitTest(sounded);
            Assert.NotNull(shape);
            // Column 1 is the inserted one, and row 1 the alarm, the second actor added.
            Assert.Equal(new System.Drawing.Point(1, 1), grid.GetCellAt(shape.Center));
            Assert.NotNull(shape.GetTextAt(shape.Center));
            // The centre is rounded to the cell point the grid reports as taken.
            Assert.True(grid.IsCellOccupied(System.Drawing.Point.Round(shape.Center)));
        }

        [Fact]
        public void WizardClassifiesTheFailedBarriersCausesIntoTheNewIncidentsDiagram()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            using (BscatIncidentWizardForm form = new BscatIncidentWizardForm(file))
            {
                GoThroughWizard(form);

                Assert.Equal(DialogResult.Yes, form.DialogResult);
                Incident incident = Assert.Single(file.Incidents.Incidents);
                Assert.Same(form.Incident, incident);
                Assert.Equal("Leak at flange", incident.Description);
                IncidentDiagram diagram = Assert.Single(incident.IncidentDiagrams);
                Assert.Equal(IncidentDiagram.MethodologyTypes.Bscat, diagram.MethodologyType);
                BbmEdge edge = Assert.Single(diagram.BbmEdges);
                // The consequence typed in the wizard is the edge's source, and the event is its
                // target.
                Assert.Equal(new[] { "Fire", "Gas release" }, new[] { edge.FromIncidentEvent.Name, edge.ToIncidentEvent.Name });
                // The diagram holds exactly these two events, source first.
                Assert.Equal(new BaseIncidentEvent[] { edge.FromIncidentEvent, edge.ToIncidentEvent }, diagram.BbmEvents.Cast<BaseIncidentEvent>());
                IncidentControl failed = Assert.Single(edge.IncidentControls);
                Assert.Equal(IncidentControl.Appearances.Failed, failed.Appearance);
                // What failed is the first level of the causation, why it failed the second.
                BscatCausation causation = Assert.Single(failed.BscatCausations);
                Assert.Equal("Corrosion not found", causation.Level1Description);
                Assert.Equal("Interval too long", causation.Level2Description);
                // The causation points back to the diagram, not to the incident.
                Assert.Same(diagram, causation.Incident);
            }
        }

        [Fact]
        public void WizardsEventIsTheDiagramsEventBesideItsConsequence()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            using (BscatIncidentWizardForm form = new BscatIncidentWizardForm(file))
            {
                GoThroughWizard(form);

                BbmEdge edge = form.Incident.IncidentDiagrams[0].BbmEdges[0];
                Assert.Equal(new[] { BbmEvent.Appearances.Consequence, BbmEvent.Appearances.BscatEvent }, new[] { ((BbmEvent)edge.FromIncidentEvent).Appearance, ((BbmEvent)edge.ToIncidentEvent).Appearance });
            }
        }

        /// <summary>The wizard's steps for a gas release after a fire, the inspection between them failed.</summary>
        internal static void GoThroughWizard(BscatIncidentWizardForm form)
        {
            // Shown so the wizard's buttons can be selected; Button.PerformClick does nothing
            // otherwise.
            form.Show();
            Wizard steps = Member<Wizard>(form, "wizardControl_BscatWizard");
            Member<TextBox>(form, "textBox_Description").Text = "Leak at flange";
            // Each Next leaves the page whose boxes were just filled, so the fields must be set
            // before its click.
            steps.btnNext.PerformClick();
            Member<TextBox>(form, "textBox_Event").Text = "Gas release";
            Member<TextBox>(form, "textBox_Consequence").Text = "Fire";
            Member<TextBox>(form, "textBox_Control").Text = "Inspection";
            steps.btnNext.PerformClick();
            Member<TextBox>(form, "textBox_ControlFailure").Text = "Corrosion not found";
            Member<TextBox>(form, "textBox_ControlFailureReason").Text = "Interval too long";
            // The third Next ends the wizard; the tests expect DialogResult.Yes after it.
            steps.btnNext.PerformClick();
        }

        private static T Member<T>(object owner, string name)
        {
            // GetField with NonPublic finds private fields declared on the runtime type only, not
            // on its base classes. An unknown name gives null, and the call then throws a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
