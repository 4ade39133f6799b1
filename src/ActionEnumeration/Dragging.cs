/*
 * Two GoDiagram dragging tools. DragToolBase lets dragging be switched off: with DragEnabled false
 * it refuses to start and ignores every mouse event. With it on, it starts only if the view allows
 * moving, copying or dragging out, the input is not the context button, the mouse has passed the
 * drag size, and the object under the press can move or copy. ObjectDragTool records what the
 * press hit: a DiagramItem, an EntityShape with an entity, or a segment of an orthogonal
 * RcaEdgeLink. Mouse moves then move entities, hand off to the add-edge tool, or drag that
 * segment, and mouse-up finishes the move, snaps the segment and reports analytics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
	/// <summary>
	/// Dragging tool that can be switched off.
	/// </summary>
	public class DragToolBase : GoToolDragging
	{
		private bool dragEnabled = true;

		public DragToolBase(GoView view) : base(view)
		{
			// Selection handles stay visible while dragging.
			HidesSelectionHandles = false;
		}

		public override bool CanStart()
		{
			if (DragEnabled)
				return CanDragObjects();
			return false;
		}

		protected virtual bool CanDragObjects()
		{
			if (!View.CanMoveObjects() && !View.CanCopyObjects() && !View.AllowDragOut)
				return false;
			if (LastInput.IsContextButton)
				return false;
			if (!IsBeyondDragSize())
				return false;
			// Picks at the first input point, so the test uses where the press happened, not where
			// the mouse is now.
			GoObject picked = View.PickObject(true, false, FirstInput.DocPoint, false);
			return picked != null && (picked.CanMove() || picked.CanCopy());
		}

		public bool DragEnabled
		{
			get { return dragEnabled; }
			set { dragEnabled = value; }
		}

		/// <summary>
		/// When disabled, the base drag handling never runs for any of the three mouse events.
		/// </summary>
		public override void DoMouseDown()
		{
			if (DragEnabled)
				base.DoMouseDown();
		}

		public override void DoMouseMove()
		{
			if (DragEnabled)
				base.DoMouseMove();
		}

		public override void DoMouseUp()
		{
			if (DragEnabled)
				base.DoMouseUp();
		}
	}

	/// <summary>
	/// This tool moves diagram items, starts drawing a link from an entity shape,
	/// or drags a segment of an orthogonal link.
	/// </summary>
	public sealed class ObjectDragTool : DragToolBase
	{
		private BaseDiagramForm form;
		private Point mouseDownPoint;
		private Point lastViewPoint;
		private DiagramItem draggedItem;
		private EntityShape edgeSourceShape;
		private RcaEdgeLink draggedLink;
		/// <summary>
		/// Set by the first move past the drag size, so later small moves still count as dragging;
		/// cleared in DoMouseUp.
		/// </summary>
		private bool hasMoved = false;

		internal ObjectDragTool(GoView view, BaseDiagramForm form) : base(view)
		{
			this.form = form;
		}

		/// <summary>
		/// Clears the picked targets so the next gesture picks again; hasMoved and the stored
		/// points are left as they are.
		/// </summary>
		public override void Stop()
		{
			base.Stop();
			draggedItem = null;
			edgeSourceShape = null;
			draggedLink = null;
		}

		public void ResetState()
		{
			CurrentObject = null;
			Stop();
		}

		public override void Start()
		{
			// DoMouseDown does the picking, so activating the tool this way also records the
			// targets.
			DoMouseDown();
		}

		public override bool CanStart()
		{
			// Both points are stored before the base check; DoMouseDown picks at mouseDownPoint
			// and DoMouseMove measures offsets from lastViewPoint.
			mouseDownPoint = FirstInput.ViewPoint;
			lastViewPoint = FirstInput.ViewPoint;
			return base.CanStart();
		}

		public override void DoMouseDown()
		{
			if (DragEnabled)
			{
				PointF docPoint = View.ConvertViewToDoc(mouseDownPoint);
				// One pick can fill several fields, and DoMouseMove checks them in the order item,
				// shape, link, so the first one set wins.
				GoObject picked = View.PickObject(true, true, docPoint, false);
				draggedItem = picked as DiagramItem;
				EntityShape shape = picked as EntityShape;
				if (shape != null && shape.HasEntity())
					edgeSourceShape = shape;
				RcaEdgeLink link = picked as RcaEdgeLink;
				bool onSegment = link != null && link.Orthogonal
					&& (link.IsOnVerticalSegment(docPoint) || link.IsOnHorizontalSegment(docPoint));
				if (onSegment)
					draggedLink = link;
				base.DoMouseDown();
			}
		}

		private bool IsClickNotDrag()
		{
			if (hasMoved)
				return false;
			return !IsBeyondDragSize();
		}

		public override void DoMouseMove()
		{
			// Moves still inside the drag size before any real move are treated as part of a click
			// and ignored.
			if (DragEnabled && !IsClickNotDrag())
			{
				hasMoved = true;
				// The view-pixel change since the last handled move, divided by DocScale to give
				// document units: 20 pixels at scale 2 gives 10.
				PointF offset = new Point(LastInput.ViewPoint.X - lastViewPoint.X, LastInput.ViewPoint.Y - lastViewPoint.Y);
				offset.X /= View.DocScale;
				offset.Y = offset.Y / View.DocScale;
				if (draggedItem != null)
				{
					if (form.DiagramView != null)
					{
						// Dragging an unselected item replaces the selection with that item, which
						// is added only if it belongs to the view's document.
						if (!View.Selection.Contains(draggedItem))
						{
							View.Selection.Clear();
							if (draggedItem.Document == View.Document)
								View.Selection.Add(draggedItem);
						}
						List<DiagramItem> items = new List<DiagramItem>();
						// The dragged item goes first, then other selected items that have an
						// entity; if the dragged item has no entity, nothing moves.
						if (draggedItem.Entity != null)
						{
							items.Add(draggedItem);
							foreach (GoObject obj in View.Selection)
							{
								DiagramItem item = obj as DiagramItem;
								if (item != null && item != draggedItem && item.Entity != null)
									items.Add(item);
							}
							form.DiagramView.MoveEntities(items, offset);
						}
					}
					else
					{
						// Without a diagram view, each selected object is shifted directly by the
						// offset.
						foreach (GoObject obj in View.Selection)
							obj.Position = new PointF(obj.Position.X + offset.X, obj.Position.Y + offset.Y);
					}
				}
				else if (edgeSourceShape != null)
				{
					// Dragging an entity shape hands the gesture to the add-edge tool with the
					// shape's entities and pin state, then stops this tool.
					IncidentDiagramEvents.Instance.AddEdgeTool.TargetEntity = edgeSourceShape.ToEntity;
					IncidentDiagramEvents.Instance.AddEdgeTool.SourceEntity = edgeSourceShape.FromEntity;
					IncidentDiagramEvents.Instance.AddEdgeTool.IsPinned = edgeSourceShape.IsPinned;
					IncidentDiagramEvents.Instance.View.Tool = IncidentDiagramEvents.Instance.AddEdgeTool;
					StopTool();
				}
				else if (draggedLink != null)
				{
					// The segment follows the absolute document point, not the offset.
					draggedLink.DragSegment(LastInput.DocPoint);
				}
				// Updated only on handled moves, so each offset is measured from the previous one.
				lastViewPoint = LastInput.ViewPoint;
				base.DoMouseMove();
			}
		}

		public override void DoMouseUp()
		{
			if (DragEnabled)
			{
				// Cleared first, so the check below depends only on the drag size.
				hasMoved = false;
				if (form.DiagramView != null)
					form.DiagramView.FinishMove();
				edgeSourceShape = null;
				if (draggedLink != null)
				{
					// Snapping happens before the reference is cleared.
					draggedLink.SnapMidSegment();
					draggedLink = null;
				}
				if (!IsClickNotDrag())
				{
					DiagramItem item = CurrentObject as DiagramItem;
					if (item != null && item.Entity != null)
						Analytics.Instance.TrackEvent(StringTable.GetResourceString(246243), StringTable.GetResourceString(246264) + item.Entity.GetType().Name);
				}
			}
			// Runs even when dragging is disabled.
			StopTool();
			base.DoMouseUp();
		}
	}
}
