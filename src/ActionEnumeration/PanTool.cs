/*
 * Pans the view by setting DocPosition while the mouse is dragged. DoMouseDown or Start records
 * the press point and the document position at that moment. Each move beyond an 8-pixel radius
 * sets the position from those saved values, so the pan is measured from the press rather than
 * added up move by move. Mouse-up logs an analytics event if the mouse left the radius, then stops
 * the tool.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
	/// <summary>
	/// This tool scrolls the view document while the mouse is dragged.
	/// </summary>
	public sealed class PanTool : GoTool
	{
		private Point mouseDownPoint;
		private PointF startDocPosition;

		public PanTool(GoView view) : base(view)
		{
			Enabled = true;
		}

		public override bool CanStart()
		{
			// The start check uses only this flag and ignores the kind of input.
			return Enabled;
		}

		public override void DoMouseDown()
		{
			mouseDownPoint = LastInput.ViewPoint;
			startDocPosition = View.DocPosition;
			base.DoMouseDown();
		}

		public override void Start()
		{
			mouseDownPoint = LastInput.ViewPoint;
			startDocPosition = View.DocPosition;
			base.Start();
		}

		/// <summary>
		/// True while the mouse stays within 8 pixels of the mouse-down point.
		/// </summary>
		private bool IsWithinClickRadius()
		{
			int dx = LastInput.ViewPoint.X - mouseDownPoint.X;
			int dy = LastInput.ViewPoint.Y - mouseDownPoint.Y;
			// Truncated to int: dx 5 and dy 6 give a square root of about 7.8, which becomes 7, so
			// the point is still inside.
			int distance = (int)Math.Sqrt(dx * dx + dy * dy);
			return distance < 8;
		}

		public bool Enabled { get; set; }

		public override void DoMouseMove()
		{
			if (Enabled && !IsWithinClickRadius())
			{
				PointF offset = new Point(LastInput.ViewPoint.X - mouseDownPoint.X, LastInput.ViewPoint.Y - mouseDownPoint.Y);
				offset.X = offset.X / View.DocScale;
				offset.Y = offset.Y / View.DocScale;
				// Subtracting makes the content follow the mouse: dragging 40 pixels right at
				// scale 2 moves DocPosition 20 units left.
				View.DocPosition = new PointF(startDocPosition.X - offset.X, startDocPosition.Y - offset.Y);
			}
			base.DoMouseMove();
		}

		public override void DoMouseUp()
		{
			base.DoMouseUp();
			if (!IsWithinClickRadius())
				Analytics.Instance.TrackEvent(StringTable.GetResourceString(246273), StringTable.GetResourceString(246264));
			StopTool();
		}
	}
}
