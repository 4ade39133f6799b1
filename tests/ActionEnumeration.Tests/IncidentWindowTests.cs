/*
 * Drives the incident diagram windows: the events view for the barrier-based and RCA
 * methodologies, and the timeline view. Helpers build a current file holding an incident with one
 * diagram, and add events, links and barriers as the test needs. They then hand the diagram to the
 * shared view instance. Tests click context menu items, hover over and drag action handles, or
 * call private handlers through reflection. They check the model's events, edges and source links,
 * and the drawn shapes found through the view's Presenter. Changes made after the view was given
 * its diagram appear only after Redraw runs the view's idle pass.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.UI;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Shares the "Windows" collection, so these tests never run at the same time as the others
    /// that use the same main window and view instances.
    /// </summary>
    [Collection("Windows")]
    public class IncidentWindowTests
    {
        /// <summary>An open file with an incident that has one diagram of the methodology.</summary>
        private static IncidentDiagram OpenDiagram(IncidentDiagram.MethodologyTypes methodology)
        {
            // Sets up the main window first, so the views used below have it.
            StartTests.Window();
            BowTieCaseFile file = new BowTieCaseFile();
            // The file is made current before the licence is set and the incident is added.
            StartTests.MakeCurrent(file);
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Incident incident = new Incident(file) { Description = "Leak at flange" };
            file.Incidents.Incidents.Add(incident);
            // The methodology decides which event and link classes the view expects in the
            // diagram.
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Analysis", MethodologyType = methodology };
            incident.IncidentDiagrams.Add(diagram);
            return diagram;
        }

        /// <summary>
        /// Run once for each of the three methodologies.
        /// </summary>
        [Theory]
        [InlineData(IncidentDiagram.MethodologyTypes.Bscat)]
        [InlineData(IncidentDiagram.MethodologyTypes.Tripod)]
        [InlineData(IncidentDiagram.MethodologyTypes.Rca)]
        public void EventAfterTheSelectedEventIsAddedLinkedToItAndSelected(IncidentDiagram.MethodologyTypes methodology)
        {
            IncidentDiagram diagram = OpenDiagram(methodology);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            BaseIncidentEvent release;
            // Barrier-based diagrams keep their events in BbmEvents and the others in RcaEvents,
            // so the event's class and its list are chosen by the diagram's
            // IsBarrierBasedMethodology.
            if (diagram.IsBarrierBasedMethodology) diagram.BbmEvents.Add((BbmEvent)(release = new BbmEvent(file) { Name = "Gas release" }));
            else diagram.RcaEvents.Add((RcaEvent)(release = new RcaEvent(file) { Name = "Gas release" }));
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;
            // Selects the event and then clicks the add-event-after item, with in-place editing
            // on.
            StartTests.InPlace(() => StartTests.ClickWithSelection(view, () => view.SelectEntity(release), "cmdFormDiagAddEventAfter"));

            // The command selects what it added, so the selection gives the new event.
            Entity added = view.GetCurrentSelectionContext().SelectedEntity.Entity;
            Assert.Equal(2, diagram.BaseIncidentEvents.Count());
            Assert.Contains(added, diagram.BaseIncidentEvents);
            // Exactly one edge runs from the selected event to the new one.
            Assert.Single(diagram.BaseIncidentEdges, edge => edge.FromIncidentEvent == release && edge.ToIncidentEvent == added);
        }

        /// <summary>An open diagram of the methodology with two events joined by a link that carries a barrier.</summary>
        private static IncidentControl OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes methodology)
        {
            IncidentDiagram diagram = OpenDiagram(methodology);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            // Two events. The release is given topological column 3, and the cause keeps the
            // column it is created with.
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange" }, release = new BbmEvent(file) { Name = "Gas release", TopologicalX = 3 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(release);
            // A link from the cause to the release, which carries the barrier.
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = release };
            diagram.BbmEdges.Add(edge);
            IncidentControl inspection = new IncidentControl(file) { Name = "Inspection" };
            edge.IncidentControls.Add(inspection);
            // The view is handed the finished diagram, so it draws it all at once.
            IncidentDiagramEvents.Instance.Diagram = diagram;
            return inspection;
        }

        [Fact]
        public void BarrierAfterTheSelectedBarrierStandsAfterItOnItsEdge()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Bscat);
            // The barrier's parent is the link it was added to.
            BbmEdge edge = (BbmEdge)inspection.Parent;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;

            StartTests.ClickWithSelection(view, () => view.SelectEntity(inspection), "cmdFormDiagAddBarrierAfter");

            // The list held one barrier, and the click adds one.
            Assert.Equal(2, edge.IncidentControls.Count);
            // The original barrier keeps index 0, so the new one stands after it on the link.
            Assert.Same(inspection, edge.IncidentControls[0]);
            // The new barrier at index 1 is also what the view now selects.
            Assert.Same(edge.IncidentControls[1], view.GetCurrentSelectionContext().SelectedEntity.Entity);
        }

        [Fact]
        public void WizardsEventsAreLaidOutWithoutOverlapAndTheBarrierBetweenThem()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            // The wizard form adds its incident to the file. It is disposed after the helper has
            // stepped through it.
            using (BscatIncidentWizardForm form = new BscatIncidentWizardForm(file))
                IncidentTests.GoThroughWizard(form);
            // Single asserts that the wizard made exactly one incident with exactly one diagram.
            IncidentDiagram diagram = file.Incidents.Incidents.Single().IncidentDiagrams.Single();

            IncidentDiagramEvents.Instance.Diagram = diagram;

            BbmEdge edge = diagram.BbmEdges.Single();
            // The presenter maps each entity to the Go object drawn for it.
            IncidentLayoutTool layout = IncidentDiagramEvents.Instance.Presenter;
            GoObject from = layout.FindDisplayItem(edge.FromIncidentEvent), to = layout.FindDisplayItem(edge.ToIncidentEvent);
            GoObject barrier = layout.FindDisplayItem(edge.IncidentControls.Single());
            // Left to right, with no overlap: the source event ends before the barrier starts, and
            // the barrier ends before the target event starts.
            Assert.True(from.Right <= barrier.Left && barrier.Right <= to.Left);
        }

        [Fact]
        public void TimelineOpensWithItsColumnHeadersInView()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Timeline);
            TimelineColumn column = new TimelineColumn(diagram.OwningBowTieCaseFile) { Description = "08:00" };
            diagram.TimelineColumns.Add(column);
            // An actor gives the timeline a row as well as the column.
            diagram.TimelineActors.Add(new TimelineActor(diagram.OwningBowTieCaseFile) { Code = "Operator" });
            TimelineDiagramControl view = TimelineDiagramControl.Instance;

            view.Diagram = diagram;

            // Finds the drawn item for the column header.
            DiagramItem header = view.DiagramView.HitTest(column);
            // DocExtent is the part of the document the view shows, so the whole header lies
            // inside the view.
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
            // The column is selected first, so the handed selection must replace it.
            view.SelectEntity(column);
            // The selection a find or a step back makes, as the window hands it to the timeline
            // (MainForm2.UpdateDiagramSelection, which runs for incident diagrams only with a licence).
            EntitySelectionContext found = new EntitySelectionContext();
            // The context holds the event together with the collection it belongs to.
            found.Add(sounded, column.TimelineEvents);

            view.SelectEntity(found);

            // The event is now the selection.
            Assert.Same(sounded, view.GetCurrentSelectionContext().SelectedEntity.Entity);
            // The column selected before is gone, not kept beside the event.
            Assert.Single(view.GetCurrentSelectionContext().SelectedEntities);
        }

        [Fact]
        public void TimelinesDisplaySettingsButtonOpensTheDisplayOptionsThatApplyToTheFile()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Timeline);
            BowTieCaseFile file = diagram.OwningBowTieCaseFile;
            TimelineDiagramControl view = TimelineDiagramControl.Instance;
            view.Diagram = diagram;

            ((ToolStripButton)ViewWindowTests.Private(view, "cbtnChangeDisplaySettings")).PerformClick();

            // The button opens a modeless dialog, so the test finds it among the open forms.
            // Single also asserts that only one is open.
            DisplayOptionsDialog dialog = Application.OpenForms.OfType<DisplayOptionsDialog>().Single();
            try
            {
                // The check box is reached through two private fields, the dialog's display
                // options control and then its field.
                CheckBox initialOnHazards = (CheckBox)ViewWindowTests.Private(ViewWindowTests.Private(dialog, "diagramDisplayOptionsControl1"), "CheckShowNotes");
                // Toggled from whatever the file held, so the apply must change the file's
                // setting.
                initialOnHazards.Checked = !initialOnHazards.Checked;
                ((Button)ViewWindowTests.Private(dialog, "buttonApply")).PerformClick();
                // The file's Initial flag in the hazard risk assessment display mode follows the
                // check box after the apply.
                Assert.Equal(initialOnHazards.Checked, (file.DisplayOptions.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) != 0);
            }
            finally { dialog.Close(); }
        }

        [Fact]
        public void TripodItemsAreLinkedToWhatTheyAreAddedOnAndDrawnWhereAsked()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Tripod);
            IncidentDiagram diagram = inspection.Incident;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // A point on the empty diagram where the last active failure is asked to be drawn.
            PointF asked = new PointF(1010, 320);
            StartTests.InPlace(() =>
            {
                // An error in a handler reaches the test as the window's error box would show it.
                StartTests.ClickWithSelection(view, () => view.SelectEntity(inspection), "cmdFormDiagAddActiveFailure");
                // Each add selects the item the step before made, so the items form a chain from
                // the barrier to the underlying cause.
                StartTests.ClickWithSelection(view, () => view.SelectEntity(diagram.ActiveFailures.Single()), "cmdFormDiagAddPrecondition");
                StartTests.ClickWithSelection(view, () => view.SelectEntity(diagram.Preconditions.Single()), "cmdFormDiagAddUnderlyingCause");
                // With nothing selected, a right click on the empty diagram, then its add active failure.
                StartTests.ClickWithSelection(view, () =>
                {
                    // Clearing the selection means the last active failure is added with no
                    // source.
                    view.View.Selection.Clear();
                    StartTests.Mouse(view.View, "OnMouseDown", MouseButtons.Right, asked);
                    StartTests.Mouse(view.View, "OnMouseUp", MouseButtons.Right, asked);
                }, "cmdFormDiagAddActiveFailure");
            });

            // First is the failure added on the barrier, which was added before the one made on
            // the empty diagram.
            ActiveFailure failure = diagram.ActiveFailures.First();
            Precondition precondition = diagram.Preconditions.Single();
            LatentFailure latent = diagram.LatentFailures.Single();
            Assert.Same(inspection, failure.SourceIncidentControls.Single());
            Assert.Same(failure, precondition.SourceActiveFailures.Single());
            Assert.Same(precondition, latent.SourcePreconditions.Single());
            // Last is the failure added on the empty diagram, which is linked to no barrier.
            Assert.Empty(diagram.ActiveFailures.Last().SourceIncidentControls);
            IncidentLayoutTool layout = view.Presenter;
            Entity[] column = { inspection, failure, precondition, latent };
            // Each below the shape it was added on.
            for (int i = 1; i < column.Length; i++)
            {
                GoObject above = layout.FindDisplayItem(column[i - 1]), shape = layout.FindDisplayItem(column[i]);
                Assert.True(shape.Left == above.Left && shape.Top >= above.Bottom);
            }
            // The layout is topological: drawn in the grid's cell of the point.
            Assert.True(layout.FindDisplayItem(diagram.ActiveFailures.Last()).Bounds.Contains(asked));
        }

        [Fact]
        public void ABarrierAddedOnTheDiagramLetsTheLayoutChange()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Tripod);
            diagram.BbmEvents.Add(new BbmEvent(diagram.OwningBowTieCaseFile) { Name = "Gas release" });
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;
            // With the diagram itself selected, the add barrier item adds a barrier that stands on
            // no link.
            StartTests.InPlace(() => StartTests.ClickWithSelection(view, () => view.SelectEntity(diagram), "cmdFormDiagAddBarrier"));
            Assert.Single(diagram.IncidentControls);

            // The diagram menu's automatic layout: a layout change, recorded to be undone.
            ((ToolStripItem)typeof(IncidentDiagramEvents).GetField("helpMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).PerformClick();

            // The layout change is the last command recorded.
            Assert.Equal("(Update Node Positions)", CommandManager.Inst.UndoDescription);
        }

        [Fact]
        public void InsertOnEdgeSplitsASelectedLinkThatCarriesABarrier()
        {
            // The link is the barrier's parent.
            BbmEdge edge = (BbmEdge)OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Bscat).Parent;
            IncidentDiagram diagram = edge.Incident;
            // The release is kept from before the insert, because the link's target changes.
            BaseIncidentEvent release = edge.ToIncidentEvent;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;

            // Offered only while the link is selected (a click on a disabled item does nothing).
            StartTests.ClickWithSelection(view, () => view.SelectEntity(edge), "cmdFormDiagInsertOnEdge");

            // The existing link now ends at the inserted event.
            BaseIncidentEvent inserted = edge.ToIncidentEvent;
            // The cause, the release and the inserted event.
            Assert.Equal(3, diagram.BbmEvents.Count);
            Assert.Contains(inserted, diagram.BbmEvents);
            // A new link runs from the inserted event on to the release.
            Assert.Single(diagram.BbmEdges, other => other.FromIncidentEvent == inserted && other.ToIncidentEvent == release);
        }

        /// <summary>True when the view draws a link from the shape of one entity to the shape of the other.</summary>
        private static bool Linked(Entity from, Entity to)
        {
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // Looks up the shapes drawn for both entities.
            DiagramItem a = view.Presenter.FindDisplayItem(from), b = view.Presenter.FindDisplayItem(to);
            // Ports that are not EntityPort give null, so such links never match.
            return view.View.Document.OfType<GoLink>().Any(link => (link.FromPort as EntityPort)?.OwningItem == a && (link.ToPort as EntityPort)?.OwningItem == b);
        }

        [Fact]
        public void ActiveFailureAndUnderlyingCauseAddedOnABarrierAreDrawnLinkedToIt()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Tripod);
            IncidentDiagram diagram = inspection.Incident;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // An underlying cause is offered on a missing barrier.
            inspection.Appearance = IncidentControl.Appearances.Missing;

            StartTests.InPlace(() =>
            {
                // Both items are added on the same barrier, so each must be linked to it.
                StartTests.ClickWithSelection(view, () => view.SelectEntity(inspection), "cmdFormDiagAddActiveFailure");
                StartTests.ClickWithSelection(view, () => view.SelectEntity(inspection), "cmdFormDiagAddUnderlyingCause");
            });

            Assert.True(Linked(inspection, diagram.ActiveFailures.Single()));
            Assert.True(Linked(inspection, diagram.LatentFailures.Single()));
        }

        [Fact]
        public void ALinkDraggedFromATripodBarriersCausationHandleToAnActiveFailureIsDrawn()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Tripod);
            IncidentDiagram diagram = inspection.Incident;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // Placed in a grid cell of its own, so the drag below can end on its shape.
            ActiveFailure failure = new ActiveFailure(diagram.OwningBowTieCaseFile) { Name = "Inspection skipped", TopologicalX = 1, TopologicalY = 2 };
            diagram.ActiveFailures.Add(failure);
            DiagramItem shape = view.Presenter.FindDisplayItem(inspection);
            // The causation handle stands on the barrier's bottom edge and shows while the mouse is near.
            ActionHandle causation = shape.adornments.OfType<ActionHandle>().Single(handle => handle.Bottom > shape.Bottom);
            // Hovering near the bottom edge and then over the handle makes it show, so the drag
            // below can start on it.
            StartTests.Hover(view.View, new PointF(shape.Center.X, shape.Bottom - 5), causation.Center);

            // The drag hands the link tool over from the handle (ObjectDragTool), and goes up on the failure.
            StartTests.Drag(view.View, causation.Center, view.Presenter.FindDisplayItem(failure).Center);
            // The link is drawn only on the view's idle pass, so Redraw runs it before the drawn
            // link is checked.
            Redraw(view);

            // The drop on the failure makes the barrier its source.
            Assert.Same(inspection, failure.SourceIncidentControls.Single());
            Assert.True(Linked(inspection, failure));
        }

        /// <summary>The view's idle pass, which draws what changed in the diagram.</summary>
        private static void Redraw(IncidentDiagramEvents view)
        {
            // Calls the private idle handler with a null sender and empty event arguments.
            typeof(IncidentDiagramEvents).GetMethod("OnIdle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, System.EventArgs.Empty });
        }

        /// <summary>An open RCA diagram with one event.</summary>
        private static RcaEvent OpenRcaDiagramWithAnEvent()
        {
            // An RCA diagram keeps its events in RcaEvents.
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Rca);
            RcaEvent release = new RcaEvent(diagram.OwningBowTieCaseFile) { Name = "Gas release" };
            diagram.RcaEvents.Add(release);
            // The view is given the diagram after the event is added, so the event is drawn.
            IncidentDiagramEvents.Instance.Diagram = diagram;
            return release;
        }

        [Fact]
        public void AnRcaEventsAddButtonShowsWhileTheMouseIsNearAndItsClickAddsAnEventBeforeIt()
        {
            RcaEvent release = OpenRcaDiagramWithAnEvent();
            IncidentDiagram diagram = release.Incident;
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            DiagramItem node = view.Presenter.FindDisplayItem(release);
            // The add button stands on the node's left edge, above the control handle.
            ActionHandle add = node.adornments.OfType<ActionHandle>().Single(handle => handle.Left < node.Left && handle.HandleKind == ActionHandle.HandleKinds.Event);
            // 10 units inside the node's left edge, level with the add handle.
            PointF near = new PointF(node.Left + 10, add.Center.Y);
            StartTests.Hover(view.View, near);
            Assert.True(add.Visible);
            // 300 units below the node is far enough to hide the handle.
            StartTests.Hover(view.View, new PointF(node.Center.X, node.Bottom + 300));
            Assert.False(add.Visible);
            // The click runs with in-place editing on, like the other adds.
            StartTests.InPlace(() =>
            {
                // Hovers near first so the handle is shown, then moves onto it before pressing.
                StartTests.Hover(view.View, near, add.Center);
                StartTests.Mouse(view.View, "OnMouseDown", MouseButtons.Left, add.Center);
                StartTests.Mouse(view.View, "OnMouseUp", MouseButtons.Left, add.Center);
            });

            // The one event plus the one the click added.
            Assert.Equal(2, diagram.RcaEvents.Count);
            // The new event stands before the release, so the only edge runs into the release.
            Assert.Single(diagram.BaseIncidentEdges, edge => edge.ToIncidentEvent == release);
        }

        [Fact]
        public void ALinkDraggedFromAnRcaEventsAddButtonToTheEventItsChainStartsFromIsNotMade()
        {
            RcaEvent release = OpenRcaDiagramWithAnEvent();
            IncidentDiagram diagram = release.Incident;
            RcaEvent ignition = new RcaEvent(diagram.OwningBowTieCaseFile) { Name = "Ignition" }, fire = new RcaEvent(diagram.OwningBowTieCaseFile) { Name = "Fire" };
            diagram.RcaEvents.Add(ignition);
            diagram.RcaEvents.Add(fire);
            // The chain release, ignition, fire.
            foreach (RcaEvent[] ends in new[] { new[] { release, ignition }, new[] { ignition, fire } })
            {
                // The diagram makes the edge class that suits its methodology, and the edge is
                // then filled in and added.
                BaseIncidentEdge edge = diagram.CreateEdge();
                edge.FromIncidentEvent = ends[0];
                edge.ToIncidentEvent = ends[1];
                diagram.Add(edge);
            }
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // The events and edges were added after the view got the diagram, so they are drawn
            // before their handles are looked up.
            Redraw(view);
            DiagramItem node = view.Presenter.FindDisplayItem(fire);
            ActionHandle add = node.adornments.OfType<ActionHandle>().Single(handle => handle.Left < node.Left && handle.HandleKind == ActionHandle.HandleKinds.Event);
            // Shows the fire event's add handle, so the drag below can start on it.
            StartTests.Hover(view.View, new PointF(node.Left + 10, add.Center.Y), add.Center);

            // A link from fire back to the release would close a cycle.
            StartTests.Drag(view.View, add.Center, view.Presenter.FindDisplayItem(release).Center);

            // Still only the two links of the chain, so the dragged link was not made.
            Assert.Equal(2, diagram.BaseIncidentEdges.Count());
        }

        [Fact]
        public void AfterTheDiagramIsDrawnAnewTheMouseLeavesNoHandleOfAShapeNoLongerInIt()
        {
            RcaEvent release = OpenRcaDiagramWithAnEvent();
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // Hovers over the event's shape, which brings up its handles.
            PointF near = view.Presenter.FindDisplayItem(release).Center;
            StartTests.Hover(view.View, near);
            // A change draws the diagram's shapes anew on the view's next idle pass.
            release.Incident.RcaEvents.Add(new RcaEvent(release.OwningBowTieCaseFile) { Name = "Gas leak" });
            // Draws the diagram anew, replacing the shapes the first hover was over.
            Redraw(view);
            // The second hover, at the same point, now falls over the new shapes.
            StartTests.Hover(view.View, near);

            GoDocument document = view.View.Document;
            // Each entity shape left in the document is an adornment of some drawn item, so no
            // handle of a removed shape stays behind.
            Assert.All(document.OfType<EntityShape>(), handle => Assert.Contains(document.OfType<DiagramItem>(), item => item.adornments.Contains(handle)));
        }

        [Fact]
        public void ABarrierAddedOnTheDiagramIsDrawnWhereAskedAndItsShapeSelectsIt()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Tripod);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;
            // A point on the empty diagram where the barrier is asked to be drawn.
            PointF asked = new PointF(760, 470);
            // A right click on the empty diagram, then its add barrier.
            StartTests.InPlace(() => StartTests.ClickWithSelection(view, () =>
            {
                StartTests.Mouse(view.View, "OnMouseDown", MouseButtons.Right, asked);
                StartTests.Mouse(view.View, "OnMouseUp", MouseButtons.Right, asked);
            }, "cmdFormDiagAddBarrier"));

            // Single asserts that exactly one barrier was added.
            IncidentControl barrier = diagram.IncidentControls.Single();
            GoObject shape = view.Presenter.FindDisplayItem(barrier);
            // The layout is topological: drawn in the grid's cell of the point.
            Assert.True(shape.Bounds.Contains(asked));
            // Cleared, so the left click below must select the barrier itself.
            view.View.Selection.Clear();
            StartTests.Mouse(view.View, "OnMouseDown", MouseButtons.Left, shape.Center);
            StartTests.Mouse(view.View, "OnMouseUp", MouseButtons.Left, shape.Center);
            // Clicking on the shape's center selects the barrier it was drawn for.
            Assert.Same(barrier, view.GetCurrentSelectionContext().SelectedEntity.Entity);
        }

        /// <summary>The diagram menu's manual layout.</summary>
        private static void ChooseTheManualLayout(IncidentDiagramEvents view)
        {
            ((ToolStripItem)typeof(IncidentDiagramEvents).GetField("manualLayoutMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).PerformClick();
        }

        [Fact]
        public void TheManualLayoutKeepsEveryShapeWhereItWasDrawn()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Bscat);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // The events and the barrier, all of the shapes drawn for this diagram.
            Entity[] shown = view.Diagram.BbmEvents.Cast<Entity>().Concat(new Entity[] { inspection }).ToArray();
            // Locations read in the automatic layout, before the switch.
            PointF[] drawn = shown.Select(entity => view.Presenter.FindDisplayItem(entity).Location).ToArray();

            ChooseTheManualLayout(view);

            // Compared element by element with the locations after the switch.
            Assert.Equal(drawn, shown.Select(entity => view.Presenter.FindDisplayItem(entity).Location));
        }

        [Fact]
        public void ABarrierDraggedInTheManualLayoutKeepsItsX()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Bscat);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            // Switched to the manual layout first, so the drag moves the barrier.
            ChooseTheManualLayout(view);
            // A drop point 75 units to the right of the barrier's center.
            PointF center = view.Presenter.FindDisplayItem(inspection).Center, drop = new PointF(center.X + 75, center.Y);

            StartTests.Drag(view.View, center, drop);

            // Dropped on the grid's step, and drawn there again by the redraw the drop makes.
            Assert.Equal(325, inspection.PositionX);
            // The redrawn shape stands at the stored X, so the redraw follows the model.
            Assert.Equal(325, view.Presenter.FindDisplayItem(inspection).Left);
        }

        [Fact]
        public void ALinksMiddleShapeDraggedInTheManualLayoutMovesWithItsBarrier()
        {
            IncidentControl inspection = OpenDiagramWithABarrierOnALink(IncidentDiagram.MethodologyTypes.Bscat);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            ChooseTheManualLayout(view);
            // The events, and so the link's middle shape and the barrier, stand on the top row.
            PointF center = view.Presenter.FindDisplayItem(inspection.Parent).Center, drop = new PointF(center.X, center.Y + 75);

            StartTests.Drag(view.View, center, drop);

            // Both stand 75 lower, also after the redraw the drop makes.
            Assert.Equal(75, view.Presenter.FindDisplayItem(inspection.Parent).Top);
            // The barrier moves down with its link's middle shape.
            Assert.Equal(75, view.Presenter.FindDisplayItem(inspection).Top);
        }

        [Fact]
        public void AnEventOverTheGridInTheTopLeftCornerOfTheManualLayoutIsDragged()
        {
            IncidentDiagram diagram = OpenDiagram(IncidentDiagram.MethodologyTypes.Bscat);
            // Where a saved file in the manual layout may place it: over the view's grid background, 100 x 100 at the origin.
            diagram.UseTopologicalLayout = false;
            // The event stands at 10, 10, over the grid background's square.
            BbmEvent release = new BbmEvent(diagram.OwningBowTieCaseFile) { Name = "Gas release", PositionX = 10, PositionY = 10 };
            diagram.BbmEvents.Add(release);
            IncidentDiagramEvents view = IncidentDiagramEvents.Instance;
            view.Diagram = diagram;
            // The grab at 20, 20 lands on the event, and the drop is 200 units lower.
            PointF grab = new PointF(20, 20), drop = new PointF(20, 220);

            StartTests.Drag(view.View, grab, drop);

            // A Y past 100 shows the event moved and not the background. Had the grab missed the
            // event, its Y would still be 10.
            Assert.True(release.PositionY > 100);
        }

        [Fact]
        public void ADiagramRowWithoutADiagramShowsAnEmptyRow()
        {
            using (IncidentDiagramRowControl row = new IncidentDiagramRowControl())
            {
                // Refreshed with no diagram ever set.
                row.RefreshContent();

                // Every child control is left blank.
                Assert.All(row.Controls.Cast<Control>(), control => Assert.Equal("", control.Text));
            }
        }
    }
}
