/*
 * Draws a drop marker between timeline columns while selected items are being dragged.
 * HighlightSelection emphasizes each selected DiagramItem, reads the pointer from the layout's
 * view and calls Relayout. Relayout picks the target column and the edge (Before, After or None),
 * then calls RebuildShapes to draw a bracket at that edge. HideIndicator clears the emphasis and
 * the targets. The Visible setter adds the shape to its diagram layer when shown and removes it
 * when hidden. Callers using IDropIndicator read only Placement and call Reset.
 */
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{
	internal sealed class DropIndicator : GoShape, IDropIndicator
	{
		private ColumnLayout layout;
		private TimelineDiagramControl diagram;
		private int targetColumn = -1;
		private int columnWidth = -1;
		private int targetRow = -1;
		private int rowHeight = -1;
		private int indicatorX = -1;
		private int totalHeight = -1;
		private Point pointerLocation = default(Point);
		private TimelineDiagramControl.DropPlacement edge = TimelineDiagramControl.DropPlacement.None;
		private GoGroup shapeGroup;
		private GoRectangle fillRectangle;
		private GoStroke leftStroke;
		private GoStroke rightStroke;
		private GoRectangle backgroundRectangle;
		/// <summary>
		/// The shape starts with zero size. The pen and brush set here are shared by reference:
		/// fillRectangle uses the same translucent brush, and RebuildShapes gives both strokes this
		/// dashed pen.
		/// </summary>
		public DropIndicator(ColumnLayout layout, TimelineDiagramControl diagram) : base()
		{
			this.diagram = diagram;
			this.layout = layout;
			Size = new SizeF(0f, 0f);
			Pen = new Pen(new SolidBrush(Color.Blue), 1.5f);
			Pen.LineJoin = LineJoin.Round;
			Pen.DashStyle = DashStyle.Dash;
			Brush = new SolidBrush(Color.FromArgb(50, Color.RoyalBlue));
			Location = new PointF(100f, 100f);
			shapeGroup = new GoGroup();
			shapeGroup.Selectable = false;
			fillRectangle = new GoRectangle();
			fillRectangle.Pen = null;
			fillRectangle.Brush = Brush;
			leftStroke = new GoStroke();
			rightStroke = new GoStroke();
			backgroundRectangle = new GoRectangle();
			backgroundRectangle.Brush = new SolidBrush(Color.White);
			backgroundRectangle.Pen = null;
		}
		/// <summary>
		/// Only the child group is painted, never this shape's own outline, and nothing is drawn
		/// while the view is printing.
		/// </summary>
		public override void Paint(Graphics g, GoView view)
		{
			if (view.IsPrinting)
				return;
			shapeGroup.Paint(g, view);
		}
		public void HighlightSelection()
		{
			// Edge is reset before the guards, so an early return for a missing diagram or layout,
			// or an empty grid, leaves Placement at None.
			edge = TimelineDiagramControl.DropPlacement.None;
			if (diagram == null)
				return;
			if (layout == null)
				return;
			if (layout.GridSize.Width < 1)
				return;
			// An item is refreshed only when its flag actually changes; HideIndicator clears the
			// same flag.
			foreach (GoObject selected in diagram.View.Selection)
			{
				var item = selected as DiagramItem;
				if (item != null)
				{
					if (!item.Emphasized)
					{
						item.Emphasized = true;
						item.RefreshAll();
					}
				}
			}
			pointerLocation = ((AnchorProvider)(object)layout.View).GetPointerLocation();
			Relayout();
		}
		TimelineDiagramControl.DropPlacement IDropIndicator.Placement { get { return Edge; } }
		void IDropIndicator.Reset() { HideIndicator(); }
		public TimelineDiagramControl.DropPlacement Edge
		{
			get
			{
				return edge;
			}
		}
		/// <summary>
		/// Clamps the pointer to a column. A GetColumnIndexAt result of -1 becomes the first column and -2
		/// becomes the last, so TargetX is never negative after this.
		/// </summary>
		private void Relayout()
		{
			Size region = layout.GridSize;
			int lastColumn = region.Width - 1;
				
			int x = pointerLocation.X;
			targetColumn = layout.GetColumnIndexAt(x);
			if (targetColumn == -1)
				targetColumn = 0;
			else if (targetColumn == -2)
				targetColumn = lastColumn;

			TargetX = targetColumn;
			TargetY = targetRow;
				
			// indicatorX is the column's left edge shifted right by the row header width, so it
			// lines up with the drawn grid.
			indicatorX = (int)(layout.GetColumnLeft(targetColumn) + layout.RowHeaderWidth);
				
			totalHeight = layout.TotalHeight();
				
			columnWidth = (int)layout.GetColumnWidth(targetColumn);
			rowHeight = (int)layout.GetRowHeight(0);
			int left = indicatorX;
			int right = indicatorX + columnWidth;
			edge = TimelineDiagramControl.DropPlacement.None;
			// Only a band of 3 * CellPadding inside each column edge picks a side. For example,
			// with CellPadding 4 and a column spanning 100..180, x < 112 gives Before, x > 168
			// gives After, and anything between leaves None, which draws nothing.
			if (x < left + (3 * layout.CellPadding))
			{
				edge = TimelineDiagramControl.DropPlacement.Before;
			}
			else if (x > right - (3 * layout.CellPadding))
			{
				edge = TimelineDiagramControl.DropPlacement.After;
				// For After, the marker moves to the column's right edge, between this column and
				// the next.
				indicatorX = right;
			}
			// RebuildShapes clears the group first, so with None the indicator becomes visible but
			// draws nothing.
			RebuildShapes();
			Visible = true;
		}
		private void RebuildShapes()
		{
			if (Initializing)
				return;
			shapeGroup.Clear();
			if (edge == TimelineDiagramControl.DropPlacement.Before || edge == TimelineDiagramControl.DropPlacement.After)
			{
				float gapWidth = 15;
				float armWidth = 20;
				float armHeight = 20;
				float top = -layout.ColumnHeaderHeight;
				float height = 11;
				// With a single column, the bracket uses a fixed height of 11 instead of the
				// layout's total height.
				if (layout.GridSize.Width > 1)
					height = layout.TotalHeight();
				
				float width = gapWidth;
				PointF origin = new PointF(indicatorX, -top);
				// Example: with ColumnHeaderHeight 30, TotalHeight 400 and indicatorX 200, the
				// bounds become 55 by 450 at (172.5, -30). The 15-wide rectangles cover x 200..215
				// from y 30 to 430. Each stroke follows one rectangle side with 20-unit arms
				// flaring outward at both ends; the left one runs (180,10), (200,30), (200,430),
				// (180,450).
				Size = new SizeF(width + 2 * armWidth, height + armHeight - top);
				Position = new PointF(indicatorX - .5f * width - armWidth, top);
				Size = new SizeF(width + 2 * armWidth, height + armHeight - top);
				Position = new PointF(indicatorX - .5f * width - armWidth, top);

				backgroundRectangle.Position = origin;
				backgroundRectangle.Size = new SizeF(width, height);
				shapeGroup.Add(backgroundRectangle);
				fillRectangle.Size = backgroundRectangle.Size;
				fillRectangle.Position = backgroundRectangle.Position;
				shapeGroup.Add(fillRectangle);
				
				PointF pt1 = new PointF(origin.X - armWidth, origin.Y - armHeight);
				PointF pt2 = new PointF(origin.X, origin.Y);
				PointF pt3 = new PointF(origin.X, origin.Y + height);
				PointF pt4 = new PointF(pt3.X - armWidth, pt3.Y + armHeight);
				leftStroke.SetPoints(new PointF[] {pt1, pt2, pt3, pt4});
				leftStroke.Pen = Pen;
				leftStroke.Style = GoStrokeStyle.RoundedLine;
				shapeGroup.Add(leftStroke);
				
				PointF pt5 = new PointF(origin.X + width + armWidth, origin.Y - armHeight);
				PointF pt6 = new PointF(origin.X + width, origin.Y);
				PointF pt7 = new PointF(pt6.X, pt6.Y + height);
				PointF pt8 = new PointF(pt7.X + armWidth, pt7.Y + armHeight);
				rightStroke.SetPoints(new PointF[] {pt5, pt6, pt7, pt8});
				rightStroke.Pen = Pen;
				rightStroke.Style = GoStrokeStyle.RoundedLine;
				shapeGroup.Add(rightStroke);
				
				// The group takes the bounds just computed for this shape, so it spans the same
				// area.
				shapeGroup.Size = Size;
				shapeGroup.Position = Position;
			}
		}
		public void HideIndicator()
		{
			TargetX = -1;
			TargetY = -1;
			edge = TimelineDiagramControl.DropPlacement.None;
			foreach (GoObject selected in diagram.View.Selection)
			{
				var item = selected as DiagramItem;
				if (item != null)
				{
					if (item.Emphasized)
					{
						item.Emphasized = false;
						item.RefreshAll();
					}
				}
			}
			Visible = false;
		}
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Layer moves happen only when the value really changes. When shown, the indicator
				// leaves any other layer and joins DropIndicatorLayer, or the view's default layer
				// if that layer is not found. When hidden, it is removed from its layer.
				// base.Visible is still set when there is no diagram or view.
				if (Visible != value)
				{
					if (diagram != null)
					{
						if (diagram.View != null)
						{
							if (value)
							{
								GoLayer layer = diagram.View.Layers.Find(LayerNames.DropIndicatorLayer);
								if (layer == null)
									layer = diagram.View.Layers.Default;
								if (Layer != null && Layer != layer)
									Layer.Remove(this);
								layer.Add(this);
							}
							else
							{
								if (Layer != null)
								{
									Layer.Remove(this);
								}
							}
						}
					}
				}
				base.Visible = value;
			}
		}
		/// <summary>
		/// After Relayout this holds the clamped column index; after HideIndicator it is -1.
		/// TargetY copies targetRow.
		/// </summary>
		public int TargetX { get; private set; }
		public int TargetY { get; private set; }
	}
}
