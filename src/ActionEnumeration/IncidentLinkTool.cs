using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;

namespace ActionEnumeration
{
    /// <summary>
    /// Links incident events, incident controls, active failures, preconditions and
    /// latent failures in an incident diagram.
    /// While the tool is running, the program will show a line from the start of the new
    /// path to the mouse's current position. The tool ends when the user clicks or releases
    /// the left button and adds the new link at that point.
    /// </summary>
    sealed class IncidentLinkTool : GoTool
    {
        public IncidentLinkTool(GoView view) : base(view)
        {
        }
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isActive;
        /// <summary>
        /// Records which end the drag started from; a new event edge takes its PositionY from that
        /// end.
        /// </summary>
        private bool drawingFromEntity = false;
        private Tordaza.BowTieXP.Data.Entity fromEntity = null;
        private Tordaza.BowTieXP.Data.Entity toEntity = null;
        private bool flipOrientation = false;
        private StyledLink workingLink = null;

        public Tordaza.BowTieXP.Data.Entity SourceEntity
        {
            get
            {
                return fromEntity;
            }
            set
            {
                // Only an end set while the other is still null decides the direction. Stop clears
                // Source first, then Target, so the flag is always false after Stop.
                if (TargetEntity == null)
                    drawingFromEntity = true;
                fromEntity = value;
            }
        }
        public Tordaza.BowTieXP.Data.Entity TargetEntity
        {
            get
            {
                return toEntity;
            }
            set
            {
                // Setting Target while Source is null marks the drag as starting from the target
                // end.
                if (SourceEntity == null)
                    drawingFromEntity = false;
                toEntity = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether new links are created with the
        /// alternative orientation.
        /// </summary>
        public bool FlipOrientation
        {
            get { return flipOrientation; }
            set { flipOrientation = value; }
        }
        
        /// <summary>The end a drag handle starts the link from (its SourceEntity).</summary>
        public Tordaza.BowTieXP.Data.Entity FromEntity
        {
            get { return SourceEntity; }
            set { SourceEntity = value; }
        }

        /// <summary>The end a drag handle starts the link to (its TargetEntity).</summary>
        public Tordaza.BowTieXP.Data.Entity ToEntity
        {
            get { return TargetEntity; }
            set { TargetEntity = value; }
        }

        /// <summary>A pinned handle (top or bottom of an RCA event) draws the link the other way round.</summary>
        public bool IsPinned
        {
            get { return FlipOrientation; }
            set { FlipOrientation = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IncidentLinkTool" /> is active.
        /// </summary>
        /// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            get { return isActive; }
            private set { isActive = value; }
        }
               
        /// <summary>
        /// Stops the tool and sets the current object to null.
        /// </summary>
        /// <remarks>
        /// See Also: <seealso cref="GoTool.CurrentObject"/> and <seealso cref="SourceEntity"/>.
        /// </remarks>
        public void ClearLink()
        {
            Stop();
            this.CurrentObject = null;
        }

        /// <summary>
        /// Starts drawing a link from the source or target entity.
        /// </summary>
        public override void Start()
        {
            // Start needs no preview and at most one fixed end. With neither end set it returns
            // and leaves the tool inactive.
            if (workingLink != null) throw new ArgumentException();
            if ((this.SourceEntity != null) && (this.TargetEntity != null)) throw new ArgumentException();
            if ((this.SourceEntity != null) || (this.TargetEntity != null))
            {
                // The tool becomes active only when the fixed entity has a view in the diagram to
                // draw from.
                if (CreateLink())
                {
                    IsActive = true;
                }
            }
        }

        /// <summary>Removes the temporary link and resets the tool.</summary>
        public override void Stop()
        {
            if (workingLink != null)
            {
                workingLink.Remove();
                workingLink = null;
            }
            SourceEntity = null;
            TargetEntity = null;
            IsActive = false;
        }

        private bool CreateLink()
        {
            if (workingLink == null)
            {
                DiagramItem fromObject = null;
                // The source end wins when set; otherwise the preview is drawn from the target
                // entity.
                if( SourceEntity != null)
                    fromObject = IncidentDiagramEvents.Instance.Presenter.FindDisplayItem( SourceEntity);
                else if( TargetEntity != null)
                    fromObject = IncidentDiagramEvents.Instance.Presenter.FindDisplayItem(TargetEntity);
                else
                    throw new ArgumentException();

                // An entity with no view on the diagram gives no preview, and Start leaves
                // IsActive false.
                if (fromObject == null)
                    return false;

                workingLink = new StyledLink(false);
                SetWorkingLinkPen(System.Drawing.Color.Gray);
                // The preview ends on fresh ports that copy the spot and bounds of the node's
                // port, so the node's own port is never used as a link end.
                GoPort fromPort = new GoPort();
                fromPort.Style = GoPortStyle.None;
                GoPort fromInitPort = GetPotentialFromPort(fromObject);
                fromPort.FromSpot = fromInitPort.FromSpot;
                fromPort.Bounds = fromInitPort.Bounds;
                workingLink.FromPort = fromPort;
                GoPort toPort = new GoPort();
                fromPort.Style = GoPortStyle.None;
                // A 1x1 port at the mouse point acts as the moving end of the preview.
                toPort.Size = new SizeF(1, 1);
                toPort.Position = LastInput.DocPoint;
                toPort.ToSpot = GoObject.MiddleTop;
                workingLink.ToPort = toPort;
                // The preview is only drawn once it is added to the view's document, and Stop
                // removes it again.
                workingLink.AddToLayer(View.Document);
            }
            return true;
        }

        private void SetWorkingLinkPen(Color color)
        {
            // Uses the last loaded case file's line thickness, or the default when no case file is
            // loaded.
            float thick = DiagramDisplayOptions.DiagramLineThicknessDefault;
            if (IncidentDiagramEvents.Instance.CaseFile != null)
                thick = IncidentDiagramEvents.Instance.CaseFile.DisplayOptions.DiagramLineThickness;
            // Before CreateLink and after Stop there is no preview, and this call does nothing.
            if( workingLink != null)
                workingLink.Pen = new Pen(color, thick);
        }

        /// <summary>
        /// Incident shapes start links from the bottom, active failure and precondition nodes from
        /// the left, and all other items from the centre.
        /// </summary>
        private GoPort GetPotentialFromPort(DiagramItem item)
        {
            if (item is IncidentShape)
                return item.BottomPort;
            if (item is TripodActiveFailureNode)
                return item.LeftPort;
            if (item is TripodPreconditionNode)
                return item.LeftPort;
            else
                return item.CenterPort;
        }

        /// <summary>
        /// Failure and precondition nodes take incoming links on the right, and all other items at
        /// the centre.
        /// </summary>
        private GoPort GetPotentialToPort(DiagramItem item)
        {
            if (item is TripodActiveFailureNode)
                return item.RightPort;
            if (item is TripodPreconditionNode)
                return item.RightPort;
            if (item is TripodLatentFailureNode)
                return item.RightPort;
            else
                return item.CenterPort;
        }

        /// <summary>Connects the link at the clicked object and stops the tool.</summary>
        public override void DoMouseDown()
        {
            // Any button state other than the left button alone ends the tool without linking.
            if (LastInput.Buttons != System.Windows.Forms.MouseButtons.Left)
            {
                StopTool();
                return;
            }
            ConnectLink();
            StopTool();
        }

        public override void DoMouseUp()
        {
            // Mouse up links and ends the tool whatever the button.
            ConnectLink();
            StopTool();
        }

        /// <summary>Moves the second point of the temporary link to where the mouse is.</summary>
        public override void DoMouseMove()
        {
            // Gray means there is no preview end to move.
            if (workingLink == null || workingLink.ToPort == null || !(workingLink.ToPort.GoObject is GoPort))
            {
                SetWorkingLinkPen(System.Drawing.Color.Gray);
                return;
            }
            GoPort toPort = (GoPort)workingLink.ToPort.GoObject;
            toPort.Position = LastInput.DocPoint;

            // pick the object at the document point
            DiagramItem item = this.View.PickObject( true, false, LastInput.DocPoint, true) as DiagramItem;
            // Gray means there is no entity under the cursor.
            if (item == null || item.Entity == null)
            {
                SetWorkingLinkPen(System.Drawing.Color.Gray);
                return;
            }

            // False only checks the link and changes nothing, so the checks can run on every mouse
            // move. Red means the link is not allowed.
            if( !IsValidConnection( item.Entity, false ))
            {
                SetWorkingLinkPen(System.Drawing.Color.Red);
                return;
            }

            SetWorkingLinkPen(System.Drawing.Color.Green);
            // On a valid target, the preview end snaps to the target's incoming port instead of
            // following the cursor.
            GoPort toInitPort = GetPotentialToPort(item);
            if (toInitPort != null)
            {
                toPort.Position = toInitPort.Position;
                toPort.ToSpot = toInitPort.ToSpot;
            }
            SetWorkingLinkPen(System.Drawing.Color.Green);
        }

        private void ConnectLink()
        {
            // Clicking empty space or an item without an entity does nothing.
            DiagramItem item = this.View.PickObject(true, false, LastInput.DocPoint, true) as DiagramItem;
            if (item == null || item.Entity == null)
                return;
            // With no fixed end yet, the clicked entity becomes the source.
            if (SourceEntity == null && TargetEntity == null)
            {
                SourceEntity = item.Entity;
                CreateLink();
            }
            else if( IsValidConnection( item.Entity, true ))
            {
            }
            else return;
        }

        /// <summary>
        /// Determines whether [is valid connection to incident object] 
        /// between a temporary SourceEntity/TargetEntity and the actual object.
        /// </summary>
        /// <param name="iObject">The incident object.</param>
        /// <param name="applyChanges">if set to true, apply changes.</param>
        /// <returns><c>true</c> if the connection is valid; otherwise, <c>false</c>.</returns>
        private bool IsValidConnection(Tordaza.BowTieXP.Data.Entity iObject, bool applyChanges)
        {
            // Events go through the edge and cycle check, and failures and preconditions through
            // the link lists. Anything else, an incident control included, is refused as the
            // clicked end, so a control link must start at the control.
            if( iObject is BaseIncidentEvent )
                return IsValidConnection( (iObject as BaseIncidentEvent), applyChanges);
            else if (iObject is ActiveFailure || iObject is Precondition || iObject is LatentFailure)
                return IsValidOppositeConnection( iObject, applyChanges );
            return false;
        }

        /// <summary>
        /// Determines whether [is valid connection to incident event] 
        /// between a temporary SourceEntity/TargetEntity and the actual event.
        /// </summary>
        /// <param name="iEvent">The incident event.</param>
        /// <param name="applyChanges">if set to true, apply changes.</param>
        /// <returns><c>true</c> if the new edge creates no cycle; otherwise, <c>false</c>.</returns>
        private bool IsValidConnection(BaseIncidentEvent iEvent, Boolean applyChanges)
        {
            // A fixed end that is not an event casts to null and is replaced by the clicked event.
            // If that end is a control, both ends become the same event and the link is refused.
            BaseIncidentEvent fromIncidentEvent = (SourceEntity as BaseIncidentEvent);
            BaseIncidentEvent toIncidentEvent = (TargetEntity as BaseIncidentEvent);
            if (fromIncidentEvent == null) fromIncidentEvent = iEvent;
            if (toIncidentEvent == null) toIncidentEvent = iEvent;

            // Refuses a link from an event to itself.
            if (fromIncidentEvent == toIncidentEvent) return false;

            // check for an existing edge between the events
            IncidentDiagram id = IncidentDiagramEvents.Instance.Diagram;
            // An edge already joining the two events, in either direction, refuses the link.
            foreach (BaseIncidentEdge e in id.BaseIncidentEdges)
            {
                if (((e.FromIncidentEvent == fromIncidentEvent) && (e.ToIncidentEvent == toIncidentEvent)) ||
                    ((e.FromIncidentEvent == toIncidentEvent) && (e.ToIncidentEvent == fromIncidentEvent)))
                {
                    return false;
                }
            }

            // A real edge is needed so that HasCycles can test the graph with it in place.
            BaseIncidentEdge workingEdge = iEvent.Incident.CreateEdge();
            workingEdge.FromIncidentEvent = fromIncidentEvent;
            workingEdge.ToIncidentEvent = toIncidentEvent;

            // now tell if this will create a cycle
            bool cycle = IncidentDiagramEvents.Instance.Diagram.HasCycles(workingEdge);

            // In preview mode, or when the edge closes a cycle, both ends are reset to the case
            // file's null event.
            if (!applyChanges || cycle)
            {
                // clear as if it never happened
                workingEdge.FromIncidentEvent = id.OwningBowTieCaseFile.IncidentEventNullValue;
                workingEdge.ToIncidentEvent = id.OwningBowTieCaseFile.IncidentEventNullValue;
            }
            else
            {
                // Position and orientation are set only when the diagram is laid out by hand, not
                // topologically.
                if (id.UseTopologicalLayout == false)
                {
                    workingEdge.BeginEdit();
                    // Takes the Y of the end the drag started from. For example, a drag from an
                    // event at Y 120 puts the edge at 120.
                    workingEdge.PositionY = drawingFromEntity ? fromIncidentEvent.PositionY : toIncidentEvent.PositionY;
                    if (workingEdge is RcaEdge)
                    {
                        (workingEdge as RcaEdge).Orientation = flipOrientation ? RcaEdgeOrientation.BottomToBottom
                                : RcaEdgeOrientation.LeftToRight;
                    }
                    workingEdge.EndEdit();
                }
                id.Add(workingEdge);
            }
            // True means the new edge leaves the diagram free of cycles.
            return !cycle;
        }

        /// <summary>
        /// Determines whether [is valid connection to incident object] 
        /// between a temporary SourceEntity/TargetEntity and the actual object, in
        /// either direction.
        /// </summary>
        /// <param name="iSourceObject">The incident object. It can be ActiveFailure, Precondition or LatentFailure.</param>
        /// <param name="applyChanges">if set to true, apply changes.</param>
        /// <returns><c>true</c> if its a new link; otherwise, <c>false</c>.</returns>
        private bool IsValidOppositeConnection(Tordaza.BowTieXP.Data.Entity iSourceObject, Boolean applyChanges)
        {
            Tordaza.BowTieXP.Data.Entity fromIncidentObject = SourceEntity;
            Tordaza.BowTieXP.Data.Entity toIncidentObject = TargetEntity;
            
            // The unset end is filled with the clicked object, so the pairs below can match in
            // either drag direction.
            if (fromIncidentObject == null)
                fromIncidentObject = iSourceObject;
            if (toIncidentObject == null)
                toIncidentObject = iSourceObject;

            // Allowed pairs are control to active failure, control to latent failure, active
            // failure to precondition, and precondition to latent failure. Each is refused when
            // the link already exists.
            if (fromIncidentObject is IncidentControl && toIncidentObject is ActiveFailure)
                if (!((ActiveFailure)toIncidentObject).SourceIncidentControls.Contains((IncidentControl)fromIncidentObject))
                {
                    PerformOppositeLink(applyChanges, fromIncidentObject, toIncidentObject);
                    return true;
                }
            if (toIncidentObject is IncidentControl && fromIncidentObject is ActiveFailure)
                if (!((ActiveFailure)fromIncidentObject).SourceIncidentControls.Contains((IncidentControl)toIncidentObject))
                {
                    // The mirrored cases swap the arguments, so PerformOppositeLink always
                    // receives the upstream object first.
                    PerformOppositeLink(applyChanges, toIncidentObject, fromIncidentObject);
                    return true;
                }
            if (fromIncidentObject is IncidentControl && toIncidentObject is LatentFailure)
                if (!((LatentFailure)toIncidentObject).SourceIncidentControls.Contains((IncidentControl)fromIncidentObject))
                {
                    PerformOppositeLink(applyChanges, fromIncidentObject, toIncidentObject);
                    return true;
                }
            if (toIncidentObject is IncidentControl && fromIncidentObject is LatentFailure)
                if (!((LatentFailure)fromIncidentObject).SourceIncidentControls.Contains((IncidentControl)toIncidentObject))
                {
                    PerformOppositeLink(applyChanges, toIncidentObject, fromIncidentObject);
                    return true;
                }
            if (fromIncidentObject is ActiveFailure && toIncidentObject is Precondition)
                if (!((Precondition)toIncidentObject).SourceActiveFailures.Contains((ActiveFailure)fromIncidentObject))
                {
                    PerformOppositeLink(applyChanges, fromIncidentObject, toIncidentObject);
                    return true;
                }
            if (toIncidentObject is ActiveFailure && fromIncidentObject is Precondition)
                if (!((Precondition)fromIncidentObject).SourceActiveFailures.Contains((ActiveFailure)toIncidentObject))
                {
                    PerformOppositeLink(applyChanges, toIncidentObject, fromIncidentObject);
                    return true;
                }
            if (fromIncidentObject is Precondition && toIncidentObject is LatentFailure)
                if (!((LatentFailure)toIncidentObject).SourcePreconditions.Contains((Precondition)fromIncidentObject))
                {
                    PerformOppositeLink(applyChanges, fromIncidentObject, toIncidentObject);
                    return true;
                }
            if (toIncidentObject is Precondition && fromIncidentObject is LatentFailure)
                if (!((LatentFailure)fromIncidentObject).SourcePreconditions.Contains((Precondition)toIncidentObject))
                {
                    PerformOppositeLink(applyChanges, toIncidentObject, fromIncidentObject);
                    return true;
                }
            // Any other pair, the same object at both ends included, is not a valid link.
            return false;
        }

        /// <summary>
        /// Performs the connection from <paramref name="fromIncidentObject"/> to
        /// <paramref name="toIncidentObject"/>.
        /// </summary>
        /// <param name="applyChanges">if set to true, applies the changes.</param>
        /// <param name="fromIncidentObject">The source object.</param>
        /// <param name="toIncidentObject">The target object.</param>
        private void PerformOppositeLink(bool applyChanges, Tordaza.BowTieXP.Data.Entity fromIncidentObject, Tordaza.BowTieXP.Data.Entity toIncidentObject)
        {
            // In preview mode nothing changes.
            if (applyChanges)
            {
                // The link is stored in the downstream object's source list. The callers pass only
                // these four pairs.
                if (fromIncidentObject is IncidentControl && toIncidentObject is ActiveFailure)
                    ((ActiveFailure)toIncidentObject).SourceIncidentControls.Add((IncidentControl)fromIncidentObject);
                else if (fromIncidentObject is IncidentControl && toIncidentObject is LatentFailure)
                    ((LatentFailure)toIncidentObject).SourceIncidentControls.Add((IncidentControl)fromIncidentObject);
                else if (fromIncidentObject is ActiveFailure && toIncidentObject is Precondition)
                    ((Precondition)toIncidentObject).SourceActiveFailures.Add((ActiveFailure)fromIncidentObject);
                else if (fromIncidentObject is Precondition && toIncidentObject is LatentFailure)
                    ((LatentFailure)toIncidentObject).SourcePreconditions.Add((Precondition)fromIncidentObject);
                else throw new System.ApplicationException(StringTable.GetResourceString(246186));
            }
        }
    }
}
