using System.Linq;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Xunit;

namespace ActionEnumeration.Tests
{
    [Collection("Windows")]
    public class IncidentWindowTests
    {
        /// <summary>An open file with an incident that has one diagram of the methodology.</summary>
        private static IncidentDiagram OpenDiagram(IncidentDiagram.MethodologyTypes methodology)
        {
            StartTests.Window();
            BowTieCaseFile file = new BowTieCaseFile();
            StartTests.MakeCurrent(file);
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Incident incident = new Incident(file) { Description = "Leak at flange" };
            file.Incidents.Incidents.Add(incident);
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Analysis", MethodologyType = methodology };
            incident.IncidentDiagrams.Add(diagram);
            return diagram;
        }

        [Theory]
        [InlineData(IncidentDiagram.MethodologyTypes.Bscat)]
        [InlineData(IncidentDiagram.MethodologyTypes.Tripod)]
        [InlineData(IncidentDiagram.MethodologyTypes.Rca)]
        public void EventAfterTheSelectedEventIsAddedLinkedToItAndSelected(IncidentDiagram.MethodologyTypes methodology)
        {
            IncidentDiagram diagram = OpenDiagram(methodology);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            BaseIncidentEvent release;
            if (diagram.IsBarrierBasedMethodology) diagram.BbmEvents.Add((BbmEvent)(release = new BbmEvent(file) { Name = "Gas release" }));
            else diagram.RcaEvents.Add((RcaEvent)(release = new RcaEvent(file) { Name = "Gas release" }));
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;
            bool inPlace = Config.Inst.UseInPlaceEditing;
            // With in-place editing the event is added at once, without the editor dialog.
            Config.Inst.UseInPlaceEditing = true;
            try
            {
                StartTests.ClickWithSelection(view, () => view.SelectEntity(release), "cmdFormDiagAddEventAfter");
            }
            finally
            {
                Config.Inst.UseInPlaceEditing = inPlace;
            }

            Entity added = view.GetCurrentSelectionContext().SelectedEntity.Entity;
            Assert.Equal(2, diagram.BaseIncidentEvents.Count());
            Assert.Contains(added, diagram.BaseIncidentEvents);
            Assert.Single(diagram.BaseIncidentEdges, edge => edge.FromIncidentEvent == release && edge.ToIncidentEvent == added);
        }

        [Fact]
        public void BarrierAfterTheSelectedBarrierStandsAfterItOnItsEdge()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Bscat);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange" }, release = new BbmEvent(file) { Name = "Gas release", TopologicalX = 3 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(release);
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = release };
            diagram.BbmEdges.Add(edge);
            IncidentControl inspection = new IncidentControl(file) { Name = "Inspection" };
            edge.IncidentControls.Add(inspection);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;

            StartTests.ClickWithSelection(view, () => view.SelectEntity(inspection), "cmdFormDiagAddBarrierAfter");

            Assert.Equal(2, edge.IncidentControls.Count);
            Assert.Same(inspection, edge.IncidentControls[0]);
            Assert.Same(edge.IncidentControls[1], view.GetCurrentSelectionContext().SelectedEntity.Entity);
        }

        [Fact]
        public void WizardsEventsAreLaidOutWithoutOverlapAndTheBarrierBetweenThem()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            using (BscatIncidentWizardForm form = new BscatIncidentWizardForm(file))
                IncidentTests.GoThroughWizard(form);
            IncidentDiagram diagram = file.Incidents.Incidents.Single().IncidentDiagrams.Single();

            IncidentDiagramEvents.Instance.Diagram = diagram;

            BbmEdge edge = diagram.BbmEdges.Single();
            IncidentLayoutTool layout = IncidentDiagramEvents.Instance.Presenter;
            GoObject from = layout.FindDisplayItem(edge.FromIncidentEvent), to = layout.FindDisplayItem(edge.ToIncidentEvent);
            GoObject barrier = layout.FindDisplayItem(edge.IncidentControls.Single());
            Assert.True(from.Right <= barrier.Left && barrier.Right <= to.Left);
        }

        [Fact]
        public void TimelineOpensWithItsColumnHeadersInView()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Timeline);
            TimelineColumn column = new TimelineColumn(diagram.OwningBowTieCaseFile) { Description = "08:00" };
            diagram.TimelineColumns.Add(column);
            diagram.TimelineActors.Add(new TimelineActor(diagram.OwningBowTieCaseFile) { Code = "Operator" });
            TimelineDiagramControl view = TimelineDiagramControl.Instance;

            view.Diagram = diagram;

            DiagramItem header = view.DiagramView.HitTest(column);
            Assert.True(view.View.DocExtent.Contains(header.Bounds));
        }

        [Fact]
        public void TimelineSelectsTheEventTheWindowsFindHandsIt()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Timeline);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            TimelineActor alarm = new TimelineActor(file) { Code = "Alarm" };
            diagram.TimelineActors.Add(alarm);
            TimelineColumn column = new TimelineColumn(file) { Description = "08:00" };
            diagram.TimelineColumns.Add(column);
            TimelineEvent sounded = new TimelineEvent(file) { Name = "Alarm sounds", TimelineActor = alarm };
            column.TimelineEvents.Add(sounded);
            TimelineDiagramControl view = TimelineDiagramControl.Instance;
            view.Diagram = diagram;
            view.SelectEntity(column);
            // The selection a find or a step back makes, as the window hands it to the timeline
            // (MainForm2.UpdateDiagramSelection, which runs for incident diagrams only with a licence).
            EntitySelectionContext found = new EntitySelectionContext();
            found.Add(sounded, column.TimelineEvents);

            view.SelectEntity(found);

            Assert.Same(sounded, view.GetCurrentSelectionContext().SelectedEntity.Entity);
            Assert.Single(view.GetCurrentSelectionContext().SelectedEntities);
        }

        [Fact]
        public void InsertOnEdgeSplitsASelectedLinkThatCarriesABarrier()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Bscat);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange" }, release = new BbmEvent(file) { Name = "Gas release", TopologicalX = 3 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(release);
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = release };
            diagram.BbmEdges.Add(edge);
            edge.IncidentControls.Add(new IncidentControl(file) { Name = "Inspection" });
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;

            // Offered only while the link is selected (a click on a disabled item does nothing).
            StartTests.ClickWithSelection(view, () => view.SelectEntity(edge), "cmdFormDiagInsertOnEdge");

            BaseIncidentEvent inserted = edge.ToIncidentEvent;
            Assert.Equal(3, diagram.BbmEvents.Count);
            Assert.Contains(inserted, diagram.BbmEvents);
            Assert.Single(diagram.BbmEdges, other => other.FromIncidentEvent == inserted && other.ToIncidentEvent == release);
        }
    }
}
