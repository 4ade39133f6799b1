using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Diagram.Svg;

namespace ActionEnumeration
{
    /// <summary>
    /// Presenter of an incident diagram: puts a shape in the document for each event, incident
    /// control, causation and Tripod item of the diagram, joins them with links, and answers the
    /// diagram view's questions about them. Shapes stand where their entities' positions say; with
    /// the topological layout on, at the cells of the layout grid. The grid the background draws
    /// has a 25-unit step. ModelLevel limits what is shown: 1 the events, 2 also the incident
    /// controls, 3 (and any other value) also the causations and Tripod items.
    /// </summary>
    internal sealed partial class IncidentLayoutTool
    {
        private const float GridStep = 25f;
        private const float CellWidth = 250f;
        private const float CellHeight = 150f;

        private GoView view;
        private GoDocument document;
        private IncidentDiagram diagram;
        private IDiagramFilter diagramFilter;
        private readonly Dictionary<Entity, DiagramItem> displayItems = new Dictionary<Entity, DiagramItem>();
        private readonly List<GoObject> links = new List<GoObject>();
        private readonly CellGrid layoutGrid = new CellGrid();
        private int modelLevel = 3;
        private int updateSuspendCount = 0;

        /// <summary>Nodes already shifted during one MoveEntities; null outside a move.</summary>
        private List<DiagramItem> movedNodes;

        /// <summary>Set during a move when Shift drags the selected branches along.</summary>
        private bool dragWholeBranches;

        /// <summary>Set by the diagram view that shows this presenter.</summary>
        internal void SetView(GoView goView)
        {
            view = goView;
            document = goView == null ? null : goView.Document;
        }

        #region EntityEditorBase

        public override GoView View { get { return view; } }

        public override IDiagramFilter Filter
        {
            get { return diagramFilter ?? base.Filter; }
        }

        public override DiagramItem HitTest(Entity entity)
        {
            DiagramItem item;
            if (entity != null && displayItems.TryGetValue(entity, out item)) return item;
            return null;
        }

        public override DiagramItem HitTest(Entity entity, IBowTieList list)
        {
            DiagramItem item = HitTest(entity);
            if (item != null && list != null && item.BowTieList != list) return null;
            return item;
        }

        /// <summary>Places every shape where its entity says and reroutes the links.</summary>
        public override void ApplyLayout()
        {
            foreach (KeyValuePair<Entity, DiagramItem> pair in displayItems)
            {
                pair.Value.Location = PlaceOf(pair.Key);
                // An edge node spans the room between its two events.
                BaseIncidentEdge edge = pair.Key as BaseIncidentEdge;
                if (pair.Value is BowTieEdgeNode && edge != null && edge.ToIncidentEvent != null)
                {
                    float width = PlaceOf(edge.ToIncidentEvent).X - pair.Value.Location.X;
                    if (width > 0) pair.Value.SetSize(new SizeF(width, pair.Value.Height));
                }
            }
            foreach (GoObject link in links)
                if (link is GoLink) ((GoLink)link).CalculateStroke();
        }

        /// <summary>True when a diagram that may be changed is shown in a view.</summary>
        public override bool IsCollapsed
        {
            get { return view != null && diagram != null && !diagram.IsReadOnly; }
        }

        /// <summary>True while shapes are being dragged in the view.</summary>
        public override bool HasHandles
        {
            get { return view != null && view.Tool is GoToolDragging; }
        }

        public override void RefreshLayout()
        {
            if (diagram != null) LoadDiagram(diagram);
        }

        public override void ClearSelection()
        {
            if (view != null) view.Selection.Clear();
        }

        /// <summary>
        /// Ends a drag: the shapes the drag moved (marked ShadowSuppressed by MoveEntities) write
        /// where they stand back into their entities, unless the topological layout places them,
        /// and every shape goes where its entity now says.
        /// </summary>
        public override void FinishMove()
        {
            foreach (DiagramItem item in displayItems.Values)
            {
                if (!item.ShadowSuppressed) continue;
                if (diagram != null && !diagram.UseTopologicalLayout) item.UpdateNodeEntityPositions(document);
                item.ShadowSuppressed = false;
            }
            ApplyLayout();
        }

        #endregion

        #region The diagram

        public IncidentDiagram Diagram
        {
            get { return diagram; }
            set
            {
                diagram = value;
                if (value == null) Clear();
            }
        }

        /// <summary>The layout grid of the diagram's events and edges.</summary>
        public CellGrid LayoutGrid
        {
            get { return layoutGrid; }
        }

        public int ModelLevel
        {
            get { return modelLevel; }
            set { modelLevel = value; }
        }

        /// <summary>Shapes of a deleted diagram may be removed; the diagram must be editable.</summary>
        public bool IsDeletable
        {
            get { return IsCollapsed; }
        }

        public bool IsUpdateSuspended
        {
            get { return updateSuspendCount > 0; }
        }

        public int CountOfBbmEdges
        {
            get { return diagram == null ? 0 : diagram.BbmEdges.Count; }
        }

        /// <summary>Width of the incident control shapes.</summary>
        public float IncidentWidthOfDataNode
        {
            get { return diagram == null ? DiagramDisplayOptions.IncidentShapeWidthDefault : diagram.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth; }
        }

        public void SetUseTopologicalLayout(bool value)
        {
            if (diagram == null || diagram.UseTopologicalLayout == value) return;
            // The manual layout starts from the drawing as it stands.
            if (!value) foreach (DiagramItem item in displayItems.Values) item.UpdateNodeEntityPositions(document);
            diagram.BeginEdit();
            diagram.UseTopologicalLayout = value;
            diagram.EndEdit();
            if (value) TopologicalLayout.ApplyLayout(diagram, layoutGrid);
        }

        public DiagramItem FindDisplayItem(Entity entity)
        {
            return HitTest(entity);
        }

        /// <summary>Builds the diagram's shapes in the document of the view.</summary>
        public void LoadDiagram(IncidentDiagram incidentDiagram)
        {
            if (view == null) return;
            document = view.Document;
            view.Selection.Clear();
            Build(incidentDiagram, null);
        }

        /// <summary>
        /// Builds the diagram's shapes in the given document, with the filter; with an edge, only
        /// that edge and its two events.
        /// </summary>
        public void UpdateModelIncident(GoDocument doc, IncidentDiagram incidentDiagram, IDiagramFilter filter, BaseIncidentEdge edge)
        {
            document = doc;
            diagramFilter = filter;
            Build(incidentDiagram, edge);
        }

        private void Clear()
        {
            foreach (DiagramItem item in displayItems.Values)
                if (item.Layer != null) item.Layer.Remove(item);
            foreach (GoObject link in links)
                if (link.Layer != null) link.Layer.Remove(link);
            displayItems.Clear();
            links.Clear();
        }

        private void Build(IncidentDiagram incidentDiagram, BaseIncidentEdge onlyEdge)
        {
            updateSuspendCount++;
            try
            {
                Clear();
                diagram = incidentDiagram;
                if (diagram == null || document == null) return;
                if (diagram.UseTopologicalLayout) RebuildGrid();

                List<BaseIncidentEvent> events = new List<BaseIncidentEvent>();
                if (onlyEdge != null)
                {
                    events.Add(onlyEdge.FromIncidentEvent);
                    events.Add(onlyEdge.ToIncidentEvent);
                }
                else
                {
                    events.AddRange(diagram.BbmEvents);
                    events.AddRange(diagram.RcaEvents);
                }
                foreach (BaseIncidentEvent incidentEvent in events)
                {
                    if (incidentEvent == null || Filter.IsHidden(incidentEvent)) continue;
                    if (incidentEvent is RcaEvent) Add(new RcaEventNode(incidentEvent, diagram.RcaEvents, this));
                    else Add(new IncidentNode(incidentEvent, diagram.BbmEvents, this));
                }

                foreach (BbmEdge edge in diagram.BbmEdges)
                    if (onlyEdge == null || edge == onlyEdge) AddBbmEdge(edge);
                foreach (RcaEdge edge in diagram.RcaEdges)
                {
                    if (onlyEdge != null && edge != onlyEdge) continue;
                    DiagramItem from = HitTest(edge.FromIncidentEvent), to = HitTest(edge.ToIncidentEvent);
                    if (from == null || to == null || Filter.IsHidden(edge)) continue;
                    RcaEdgeLink link = new RcaEdgeLink(this, edge, diagram.RcaEdges);
                    AddLink(link, from, to);
                }

                // The diagram's barriers on no link stand on their own, where they were added.
                if (modelLevel >= 2 && onlyEdge == null)
                    foreach (IncidentControl control in diagram.IncidentControls)
                        if (!Filter.IsHidden(control)) Add(new IncidentShape(control, diagram.IncidentControls, this));
                if (modelLevel >= 3 && onlyEdge == null) AddTripodItems();
                ApplyLayout();
            }
            finally
            {
                updateSuspendCount--;
            }
        }

        /// <summary>
        /// Every edge gets its edge node (the shape that selects it), spanning the room between the
        /// events; an edge without controls (or with the controls not shown) is linked through it, else
        /// its controls stand between the events, each with its causations below it.
        /// </summary>
        private void AddBbmEdge(BbmEdge edge)
        {
            DiagramItem from = HitTest(edge.FromIncidentEvent), to = HitTest(edge.ToIncidentEvent);
            if (from == null || to == null || Filter.IsHidden(edge)) return;
            List<DiagramItem> chain = new List<DiagramItem> { from };
            BowTieEdgeNode node = new BowTieEdgeNode(edge, diagram.BbmEdges, this);
            Add(node);
            if (modelLevel >= 2 && edge.IncidentControls.Count > 0)
            {
                foreach (IncidentControl control in edge.IncidentControls)
                {
                    if (Filter.IsHidden(control)) continue;
                    IncidentShape shape = new IncidentShape(control, edge.IncidentControls, this);
                    Add(shape);
                    chain.Add(shape);
                    if (modelLevel < 3) continue;
                    foreach (BscatCausation causation in control.BscatCausations)
                        if (!Filter.IsHidden(causation)) Add(new BscatCausationShape(causation, this));
                    if (control.BfaCausations.Count > 0)
                        AddUnregistered(new CausationListShape(control, edge.IncidentControls, this));
                }
            }
            else
            {
                chain.Add(node);
            }
            chain.Add(to);
            for (int i = 0; i + 1 < chain.Count; i++)
            {
                StyledLink link = new StyledLink();
                AddLink(link, chain[i], chain[i + 1]);
            }
        }

        private void AddTripodItems()
        {
            foreach (ActiveFailure failure in diagram.ActiveFailures)
                if (!Filter.IsHidden(failure)) Add(new TripodActiveFailureNode(failure, diagram.ActiveFailures, this));
            foreach (Precondition precondition in diagram.Preconditions)
                if (!Filter.IsHidden(precondition)) Add(new TripodPreconditionNode(precondition, diagram.Preconditions, this));
            foreach (LatentFailure failure in diagram.LatentFailures)
                if (!Filter.IsHidden(failure)) Add(new TripodLatentFailureNode(failure, diagram.LatentFailures, this));
            foreach (ActiveFailure failure in diagram.ActiveFailures)
                foreach (Precondition precondition in failure.GetLinkedPreconditions())
                    JoinIfShown(failure, precondition);
            foreach (Precondition precondition in diagram.Preconditions)
                foreach (LatentFailure failure in precondition.GetLinkedLatentFailures())
                    JoinIfShown(precondition, failure);
            foreach (ActiveFailure failure in diagram.ActiveFailures)
                foreach (IncidentControl control in failure.SourceIncidentControls)
                    JoinIfShown(control, failure);
            foreach (LatentFailure failure in diagram.LatentFailures)
                foreach (IncidentControl control in failure.SourceIncidentControls)
                    JoinIfShown(control, failure);
        }

        private void JoinIfShown(Entity a, Entity b)
        {
            DiagramItem from = HitTest(a), to = HitTest(b);
            if (from != null && to != null) AddLink(new StyledLink(), from, to);
        }

        private void Add(DiagramItem item)
        {
            displayItems[item.Entity] = item;
            item.RefreshAll();
            item.AttachToDocument(document);
        }

        /// <summary>
        /// A shape that stands for a list of its entity (the BFA causations of a control), below
        /// the entity's place: drawn, but the entity's own shape stays the one HitTest finds.
        /// </summary>
        private void AddUnregistered(DiagramItem item)
        {
            links.Add(item);
            item.AttachToDocument(document);
            PointF owner = PlaceOf(item.Entity);
            item.Location = new PointF(owner.X, owner.Y + CellHeight / 2);
        }

        private void AddLink(GoLink link, DiagramItem from, DiagramItem to)
        {
            link.FromPort = from.RightPort ?? from.CenterPort;
            link.ToPort = to.LeftPort ?? to.CenterPort;
            links.Add(link);
            GoLayer layer = document.Layers.Find(LayerNames.IncidentLinks) ?? document.Layers.Default;
            layer.Add(link);
        }

        /// <summary>
        /// The grid holds the diagram's events and connected edges at their cells. Events that
        /// share a cell (made with no place, as the wizard makes them) get the automatic layout.
        /// </summary>
        private void RebuildGrid()
        {
            layoutGrid.Reset();
            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
            {
                if (!GridPlacer.IsEventSlotFree(layoutGrid, incidentEvent))
                {
                    TopologicalLayout.ApplyLayout(diagram, layoutGrid, false);
                    return;
                }
                GridPlacer.AddEvent(layoutGrid, incidentEvent);
            }
            foreach (BaseIncidentEdge edge in diagram.BaseIncidentEdges)
                if (edge.IsFullyConnected) GridPlacer.AddEdge(layoutGrid, edge);
        }

        #endregion

        #region Geometry

        private float ShapeWidth
        {
            get { return IncidentWidthOfDataNode; }
        }

        /// <summary>Where the entity's shape stands in the document.</summary>
        private PointF PlaceOf(Entity entity)
        {
            GraphableEntity graphable = entity as GraphableEntity;
            if (graphable == null) return PointF.Empty;
            if (diagram == null || !diagram.UseTopologicalLayout)
            {
                // An edge node starts right of its source event, on the event's row, until a place of its own is written.
                BbmEdge bbmEdge = entity as BbmEdge;
                if (bbmEdge != null && bbmEdge.FromIncidentEvent != null && bbmEdge.PositionX == 0 && bbmEdge.PositionY == 0)
                    return new PointF(bbmEdge.FromIncidentEvent.PositionX + ShapeWidth, bbmEdge.FromIncidentEvent.PositionY);
                return new PointF(graphable.PositionX, graphable.PositionY);
            }

            IncidentControl control = entity as IncidentControl;
            if (control != null && control.Parent is BbmEdge)
            {
                BaseIncidentEdge edge = (BaseIncidentEdge)control.Parent;
                int index = ((BbmEdge)edge).IncidentControls.IndexOf(control);
                return new PointF((edge.FromIncidentEvent.TopologicalX + 1 + index) * CellWidth, edge.TopologicalY * CellHeight);
            }
            if (entity is BbmEdge)
            {
                BaseIncidentEdge edge = (BaseIncidentEdge)entity;
                return new PointF((edge.FromIncidentEvent.TopologicalX + 1) * CellWidth, edge.TopologicalY * CellHeight);
            }
            if (entity is BscatCausation || entity is BfaCausation)
            {
                PointF owner = PlaceOf(entity.Parent);
                return new PointF(owner.X, owner.Y + CellHeight / 2 + GridStep * entity.ParentCollection.IndexOf(entity));
            }
            return new PointF(graphable.TopologicalX * CellWidth, graphable.TopologicalY * CellHeight);
        }

        public int FindXIndexForGridding(float x)
        {
            return (int)Math.Floor(x / GridStep);
        }

        public int FindYIndexForGridding(float y)
        {
            return (int)Math.Floor(y / GridStep);
        }

        public float FindIthXPositionGivenIndex(int index)
        {
            return index * GridStep;
        }

        public float FindIthYPositionGivenIndex(int index)
        {
            return index * GridStep;
        }

        #endregion

        #region Adding from the shapes' handles

        private IncidentDiagramEvents Host
        {
            get { return IncidentDiagramEvents.Instance; }
        }

        private void Show(Entity added)
        {
            if (added == null) return;
            Host.RefreshDiagram();
            Host.SelectEntity(added);
            if (Config.Inst.UseInPlaceEditing && added is GraphableEntity)
                Host.BeginInPlaceEdit((GraphableEntity)added, true);
        }

        /// <summary>A new event before the control's edge: the edge is split at the control.</summary>
        public void AddBbmEventBefore(IncidentControl control)
        {
            SplitEdgeAt(control, true);
        }

        public void AddBbmEventAfter(IncidentControl control)
        {
            SplitEdgeAt(control, false);
        }

        /// <summary>
        /// The control's edge is split by a new event: the controls before the split stay on the
        /// first edge, the others move to the new second edge.
        /// </summary>
        private void SplitEdgeAt(IncidentControl control, bool before)
        {
            BbmEdge edge = control.Parent as BbmEdge;
            if (edge == null || edge.IsReadOnly) return;
            IncidentDiagram incidentDiagram = edge.Incident;
            int index = edge.IncidentControls.IndexOf(control) + (before ? 0 : 1);
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add);
            BbmEvent newEvent;
            try
            {
                newEvent = new BbmEvent(incidentDiagram.OwningBowTieCaseFile);
                newEvent.PositionX = control.PositionX + (before ? -ShapeWidth : ShapeWidth);
                newEvent.PositionY = edge.FromIncidentEvent.PositionY;
                incidentDiagram.BbmEvents.Add(newEvent);
                BbmEdge second = new BbmEdge(incidentDiagram.OwningBowTieCaseFile);
                second.FromIncidentEvent = newEvent;
                second.ToIncidentEvent = edge.ToIncidentEvent;
                incidentDiagram.BbmEdges.Add(second);
                while (edge.IncidentControls.Count > index)
                {
                    IncidentControl moved = edge.IncidentControls[index];
                    edge.IncidentControls.Remove(moved);
                    second.IncidentControls.Add(moved);
                }
                edge.ToIncidentEvent = newEvent;
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            Show(newEvent);
        }

        public void AddIncidentControlBefore(IncidentControl control)
        {
            InsertIncidentControl(control, 0);
        }

        public void AddIncidentControlAfter(IncidentControl control)
        {
            InsertIncidentControl(control, 1);
        }

        private void InsertIncidentControl(IncidentControl control, int offset)
        {
            BbmEdge edge = control.Parent as BbmEdge;
            if (edge == null || edge.IsReadOnly) return;
            IncidentControl newControl = new IncidentControl(edge.OwningBowTieCaseFile);
            newControl.PositionX = control.PositionX + (offset == 0 ? -ShapeWidth : ShapeWidth);
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + newControl.GetTypeDescription());
            try
            {
                edge.IncidentControls.Insert(edge.IncidentControls.IndexOf(control) + offset, newControl);
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            Show(newControl);
        }

        /// <summary>The first incident control of an edge that has none.</summary>
        public void AddIncidentWithControls(BbmEdge edge)
        {
            if (edge == null || edge.IsReadOnly) return;
            IncidentControl newControl = new IncidentControl(edge.OwningBowTieCaseFile);
            newControl.PositionX = (edge.FromIncidentEvent.PositionX + edge.ToIncidentEvent.PositionX) / 2;
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + newControl.GetTypeDescription());
            try
            {
                edge.IncidentControls.Add(newControl);
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            Show(newControl);
        }

        /// <summary>A new event halfway an edge without controls: the edge is split by it.</summary>
        public void AddConsequenceEventWithoutControls(BbmEdge edge)
        {
            if (edge == null || edge.IsReadOnly) return;
            IncidentDiagram incidentDiagram = edge.Incident;
            BbmEvent newEvent = new BbmEvent(incidentDiagram.OwningBowTieCaseFile);
            newEvent.PositionX = (edge.FromIncidentEvent.PositionX + edge.ToIncidentEvent.PositionX) / 2;
            newEvent.PositionY = edge.FromIncidentEvent.PositionY;
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + newEvent.GetTypeDescription());
            try
            {
                incidentDiagram.BbmEvents.Add(newEvent);
                BbmEdge second = new BbmEdge(incidentDiagram.OwningBowTieCaseFile);
                second.FromIncidentEvent = newEvent;
                second.ToIncidentEvent = edge.ToIncidentEvent;
                incidentDiagram.BbmEdges.Add(second);
                edge.ToIncidentEvent = newEvent;
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            Show(newEvent);
        }

        /// <summary>A new RCA event halfway the edge, or before the given event when one is given.</summary>
        public void AddConsequenceEventWithoutControls(RcaEdge edge, BaseIncidentEvent target)
        {
            if (edge == null || edge.IsReadOnly) return;
            Show(EntityEditor2.Instance.AddPrecedingEvent(target ?? edge.ToIncidentEvent, Config.Inst.UseInPlaceEditing));
        }

        public void AddBscatCausation(IncidentControl control)
        {
            Show(EntityEditor2.Instance.AddNewEntity(control.BscatCausations, null, Config.Inst.UseInPlaceEditing));
        }

        public void AddBfaCausation(IncidentControl control)
        {
            Show(EntityEditor2.Instance.AddNewEntity(control.BfaCausations, null, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>A new Tripod active failure for a failed barrier, linked to it.</summary>
        public void AddActiveFailure(IncidentControl control)
        {
            ActiveFailure item = (ActiveFailure)AddTripodItem(control.Incident.ActiveFailures, control);
            if (item != null) item.SourceIncidentControls.Add(control);
            Show(item);
        }

        /// <summary>A new Tripod latent failure for a missing barrier, linked to it.</summary>
        public void AddLatentFailure(IncidentControl control)
        {
            LatentFailure item = (LatentFailure)AddTripodItem(control.Incident.LatentFailures, control);
            if (item != null) item.SourceIncidentControls.Add(control);
            Show(item);
        }

        /// <summary>A new Tripod precondition for an active failure, linked to it.</summary>
        public void AddPrecondition(ActiveFailure activeFailure)
        {
            Precondition item = (Precondition)AddTripodItem(diagram.Preconditions, activeFailure);
            if (item != null) item.SourceActiveFailures.Add(activeFailure);
            Show(item);
        }

        /// <summary>A new Tripod latent failure (underlying cause) for a precondition, linked to it.</summary>
        public void AddLatentFailure(Precondition precondition)
        {
            LatentFailure item = (LatentFailure)AddTripodItem(diagram.LatentFailures, precondition);
            if (item != null) item.SourcePreconditions.Add(precondition);
            Show(item);
        }

        /// <summary>A new Tripod item (or barrier) of the diagram, linked to nothing.</summary>
        public void AddTripodItem(IBowTieList list)
        {
            Show(AddTripodItem(list, null));
        }

        /// <summary>
        /// A new item in the list, a row below the shape of the item it is for, or with none where the
        /// view was last clicked (as a new event); with the topological layout, in the cell there.
        /// </summary>
        private GraphableEntity AddTripodItem(IBowTieList list, Entity source)
        {
            PointF at = source == null ? Host.LastMouseDocPoint : PlaceOf(source);
            if (source != null) at.Y += CellHeight;
            Dictionary<string, object> place = new Dictionary<string, object> { { "PositionX", at.X }, { "PositionY", at.Y },
                { "TopologicalX", (int)Math.Floor(at.X / CellWidth) }, { "TopologicalY", (int)Math.Floor(at.Y / CellHeight) } };
            // A barrier's y is its link's (it has none to set): off a link it keeps its cell and x.
            if (list == diagram.IncidentControls) place.Remove("PositionY");
            return (GraphableEntity)EntityEditor2.Instance.AddNewEntity(list, place, Config.Inst.UseInPlaceEditing);
        }

        public void ShowThreatAttributeDialog(Precondition precondition)
        {
            Host.SelectEntity(precondition);
            EntityEditorForm.ShowEditor(EntityEditor2.Instance.OwnerForm, precondition, precondition.ParentCollection);
        }

        public void ShowPreconditionAttributeDialog(ActiveFailure activeFailure)
        {
            Host.SelectEntity(activeFailure);
            EntityEditorForm.ShowEditor(EntityEditor2.Instance.OwnerForm, activeFailure, activeFailure.ParentCollection);
        }

        /// <summary>Moves a causation (or another item below a control) to a grid point.</summary>
        public void MoveBowTieCause(Entity cause, PointF location)
        {
            GraphableEntity graphable = cause as GraphableEntity;
            if (graphable == null || graphable.IsReadOnly) return;
            graphable.BeginEdit();
            graphable.PositionX = location.X;
            graphable.PositionY = location.Y;
            graphable.EndEdit();
            DiagramItem item = HitTest(cause);
            if (item != null) item.Location = location;
        }

        #endregion

        #region Levels and the RCA chain

        public bool CanExpandWholeLevelParent(BaseIncidentEvent incidentEvent)
        {
            return incidentEvent.IncomingEdges.Length > 0 && modelLevel < 3;
        }

        public bool CanExpandWholeLevelSibling(BaseIncidentEvent incidentEvent)
        {
            return !incidentEvent.IsReadOnly;
        }

        public void ExpandWholeLevelParent(BaseIncidentEvent incidentEvent)
        {
            if (modelLevel < 3) modelLevel++;
            Host.RefreshDiagram();
        }

        public void ExpandWholeLevelChildren(BaseIncidentEvent incidentEvent)
        {
            modelLevel = 3;
            Host.RefreshDiagram();
        }

        public void HideBelow(BaseIncidentEvent incidentEvent)
        {
            modelLevel = 1;
            Host.RefreshDiagram();
        }

        /// <summary>A new RCA event that leads to this one.</summary>
        public void BeforeChainRcaCeiveReceived(BaseIncidentEvent incidentEvent)
        {
            Show(EntityEditor2.Instance.AddPrecedingEvent(incidentEvent, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>A new RCA event that follows this one.</summary>
        public void AfterChainRcaCeiveReceived(BaseIncidentEvent incidentEvent)
        {
            Show(EntityEditor2.Instance.AddFollowingEvent(incidentEvent, Config.Inst.UseInPlaceEditing));
        }

        #endregion

        #region Moving (MoveEntities' steps)

        /// <summary>Before a move the shapes' handles are taken away, so they do not lag behind.</summary>
        private void ClearShadowSuppressed(List<DiagramItem> items)
        {
            foreach (DiagramItem item in items)
                item.ShadowSuppressed = false;
        }

        /// <summary>The event's shape and the shapes it carries (its edges' controls), placed at the new location.</summary>
        private List<DiagramItem> GetTopologicalEventTree(BaseIncidentEvent incidentEvent, DiagramItem node, PointF location)
        {
            List<DiagramItem> nodes = new List<DiagramItem> { node };
            foreach (BaseIncidentEdge edge in incidentEvent.OutgoingEdges)
            {
                AddShown(nodes, edge);
                AddCarriedShapes(nodes, edge);
            }
            return nodes;
        }

        /// <summary>
        /// The event's shape and what moves with it: its outgoing edges' controls, and with
        /// Shift (when no event is dragged) the whole branch after it.
        /// </summary>
        private List<DiagramItem> GetEventTree(BaseIncidentEvent incidentEvent, DiagramItem node, PointF offset, bool drawingBowTie)
        {
            List<DiagramItem> nodes = new List<DiagramItem> { node };
            foreach (BaseIncidentEdge edge in incidentEvent.OutgoingEdges)
            {
                AddShown(nodes, edge);
                AddCarriedShapes(nodes, edge);
                if (dragWholeBranches && !drawingBowTie)
                {
                    DiagramItem next = HitTest(edge.ToIncidentEvent);
                    if (next != null && !nodes.Contains(next))
                        nodes.AddRange(GetEventTree(edge.ToIncidentEvent, next, offset, drawingBowTie).FindAll(n => !nodes.Contains(n)));
                }
            }
            return nodes;
        }

        /// <summary>Drops duplicates from a tree.</summary>
        private void RemoveDuplicates(List<DiagramItem> treeNodes)
        {
            List<DiagramItem> distinct = new List<DiagramItem>();
            foreach (DiagramItem n in treeNodes)
                if (!distinct.Contains(n)) distinct.Add(n);
            treeNodes.Clear();
            treeNodes.AddRange(distinct);
        }

        /// <summary>The shapes of the edges that enter or leave the tree, for rerouting at the end.</summary>
        private void CollectAttachedEdgeNodes(DiagramItem n, List<DiagramItem> items, List<DiagramItem> treeNodes, List<DiagramItem> leftAttached, List<DiagramItem> rightAttached)
        {
            BaseIncidentEvent incidentEvent = n.Entity as BaseIncidentEvent;
            if (incidentEvent == null) return;
            foreach (BaseIncidentEdge edge in incidentEvent.IncomingEdges)
            {
                DiagramItem node = HitTest(edge);
                if (node != null && !treeNodes.Contains(node) && !items.Contains(node) && !leftAttached.Contains(node)) leftAttached.Add(node);
            }
            foreach (BaseIncidentEdge edge in incidentEvent.OutgoingEdges)
            {
                DiagramItem node = HitTest(edge);
                if (node != null && !treeNodes.Contains(node) && !items.Contains(node) && !rightAttached.Contains(node)) rightAttached.Add(node);
            }
        }

        /// <summary>The tree's root comes first.</summary>
        private void MoveRootToFront(List<DiagramItem> treeNodes, DiagramItem root)
        {
            treeNodes.Remove(root);
            treeNodes.Insert(0, root);
        }

        /// <summary>Selected shapes that a tree carries are not moved again on their own.</summary>
        private void DeselectTreeNodes(List<DiagramItem> treeNodes, List<DiagramItem> items)
        {
            foreach (DiagramItem n in treeNodes)
                if (items.Contains(n) && View != null) View.Selection.Remove(n);
        }

        /// <summary>The shapes an edge carries: its controls with their causations (a dragged edge node is moved as the dragged item).</summary>
        private void AddCarriedShapes(List<DiagramItem> nodes, BaseIncidentEdge edge)
        {
            BbmEdge bbmEdge = edge as BbmEdge;
            if (bbmEdge == null) return;
            foreach (IncidentControl control in bbmEdge.IncidentControls)
            {
                AddShown(nodes, control);
                AddCarriedShapes(nodes, null, null, control);
            }
        }

        /// <summary>The shapes of a control's causations (a dragged control's own shape is moved as the dragged item).</summary>
        private void AddCarriedShapes(List<DiagramItem> nodes, List<DiagramItem> dummies, List<DiagramItem> items, IncidentControl control)
        {
            foreach (BscatCausation causation in control.BscatCausations) AddShown(nodes, causation);
            foreach (BfaCausation causation in control.BfaCausations) AddShown(nodes, causation);
        }

        /// <summary>The preconditions linked to an active failure move with it.</summary>
        private void AddLinkedTripodShapes(List<DiagramItem> nodes, ActiveFailure activeFailure)
        {
            foreach (Precondition precondition in activeFailure.GetLinkedPreconditions()) AddShown(nodes, precondition);
        }

        /// <summary>The latent failures linked to a precondition move with it.</summary>
        private void AddLinkedTripodShapes(List<DiagramItem> nodes, Precondition precondition)
        {
            foreach (LatentFailure failure in precondition.GetLinkedLatentFailures()) AddShown(nodes, failure);
        }

        /// <summary>The actions drawn with an entity move with it.</summary>
        private void AddActionShapes(List<DiagramItem> nodes, GraphableEntity entity)
        {
            foreach (Tordaza.BowTieXP.Data.Action action in entity.Actions) AddShown(nodes, action);
        }

        private void AddShown(List<DiagramItem> nodes, Entity entity)
        {
            DiagramItem item = HitTest(entity);
            if (item != null && !nodes.Contains(item)) nodes.Add(item);
        }

        /// <summary>
        /// The move of one shape: snapped to the grid while the grid is shown, and written back to
        /// its entity.
        /// </summary>
        private PointF SnapOffsetAndWritePosition(PointF offset, DiagramItem n, Entity entity)
        {
            PointF moved = offset;
            if (ApplicationSettings.Instance.ShowGrid)
            {
                float x = (float)Math.Round((n.Location.X + offset.X) / GridStep) * GridStep;
                float y = (float)Math.Round((n.Location.Y + offset.Y) / GridStep) * GridStep;
                moved = new PointF(x - n.Location.X, y - n.Location.Y);
            }
            GraphableEntity graphable = entity as GraphableEntity;
            if (graphable != null && !graphable.IsReadOnly)
                DiagramItem.WritePosition(graphable, new PointF(n.Location.X + moved.X, n.Location.Y + moved.Y));
            return moved;
        }

        /// <summary>Recomputes the links that end at the shape.</summary>
        private void RerouteLinks(DiagramItem n, List<DiagramItem> placedNodes)
        {
            foreach (GoObject obj in links)
            {
                GoLink link = obj as GoLink;
                if (link == null) continue;
                EntityPort from = link.FromPort as EntityPort;
                EntityPort to = link.ToPort as EntityPort;
                if ((from != null && from.OwningItem == n) || (to != null && to.OwningItem == n))
                    link.CalculateStroke();
            }
        }

        #endregion

        #region SVG

        /// <summary>The shapes of the document as an SVG drawing of the document's size.</summary>
        public XmlDocument ToXml()
        {
            if (document == null || diagram == null) return null;
            RectangleF bounds = document.ComputeBounds();
            SvgDoc svg = new SvgDoc();
            svg.Width = bounds.Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
            svg.Height = bounds.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
            svg.ViewBox = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3}", bounds.X, bounds.Y, bounds.Width, bounds.Height);
            foreach (DiagramItem item in displayItems.Values)
                if (item is ISvgShapeFactory) svg.Add(((ISvgShapeFactory)item).CreateShape(diagram.OwningBowTieCaseFile));
            foreach (GoObject link in links)
                if (link is ISvgShapeFactory) svg.Add(((ISvgShapeFactory)link).CreateShape(diagram.OwningBowTieCaseFile));
            return svg.GetXmlDoc();
        }

        #endregion
    }
}
