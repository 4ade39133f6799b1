using System.Linq;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram;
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
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange", TopologicalX = 0 };
            BbmEvent leak = new BbmEvent(file) { Name = "Gas release", TopologicalX = 2 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(leak);
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = leak };
            diagram.BbmEdges.Add(edge);
            IncidentControl inspection = new IncidentControl(file) { Name = "Inspection" };
            edge.IncidentControls.Add(inspection);
            GoDocument document = ImageGenerator.CreateDocument();
            IncidentLayoutTool layout = new IncidentLayoutTool();

            layout.UpdateModelIncident(document, diagram, null, null);

            DiagramItem causeNode = layout.HitTest(cause, diagram.BbmEvents);
            DiagramItem leakNode = layout.HitTest(leak, diagram.BbmEvents);
            DiagramItem barrier = layout.HitTest(inspection, edge.IncidentControls);
            Assert.All(new[] { causeNode, leakNode, barrier }, Assert.NotNull);
            // The barrier stands between the two events, and a link runs from the cause on.
            Assert.True(causeNode.Location.X < barrier.Location.X && barrier.Location.X < leakNode.Location.X);
            GoObject[] objects = document.Layers.SelectMany(layer => layer).ToArray();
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
            document.Clear();
            grid.Build(document, diagram);

            Assert.Equal(new System.Drawing.Size(3, 2), grid.GridSize);
            Assert.Same(inserted, diagram.TimelineColumns[1]);
            DiagramItem shape = grid.HitTest(sounded);
            Assert.NotNull(shape);
            Assert.Equal(new System.Drawing.Point(1, 1), grid.GetCellAt(shape.Center));
            Assert.True(grid.IsCellOccupied(System.Drawing.Point.Round(shape.Center)));
        }
    }
}
