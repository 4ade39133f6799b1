/*
 * Zooms with the context button when the press lands on empty background, with no Alt, Control or
 * Shift held. A release within 8 pixels of the press counts as a click and is passed to the view's
 * context-menu tool if it has one. A release farther away logs an analytics event and ends the
 * zoom through the base tool.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
	/// <summary>
	/// Zooms with the right mouse button on the background; a right click
	/// without dragging is handed to the context menu tool.
	/// </summary>
	public sealed class RightClickZoomTool : GoToolZooming
	{
		private Point mouseDownPoint;

		public RightClickZoomTool(GoView view) : base(view)
		{
		}

		public override bool CanStart()
		{
			GoInputEventArgs input = LastInput;
			if (input.Alt || input.Control || input.Shift)
				return false;
			if (!input.IsContextButton)
				return false;
			// Starts only when nothing is picked at the press point.
			return View.PickObject(true, false, FirstInput.DocPoint, true) == null;
		}

		public override void DoMouseDown()
		{
			mouseDownPoint = LastInput.ViewPoint;
			base.DoMouseDown();
		}

		public override void Start()
		{
			mouseDownPoint = LastInput.ViewPoint;
			base.Start();
		}

		private bool IsWithinClickRadius()
		{
			int dx = LastInput.ViewPoint.X - mouseDownPoint.X;
			int dy = LastInput.ViewPoint.Y - mouseDownPoint.Y;
			int distance = (int)Math.Sqrt(dx * dx + dy * dy);
			return distance < 8;
		}

		public override void DoMouseUp()
		{
			if (IsWithinClickRadius())
			{
				// If the view has no context tool, a click falls through to the normal zoom
				// finish.
				GoToolContext contextTool = View.FindMouseTool(typeof(GoToolContext)) as GoToolContext;
				if (contextTool != null)
				{
					View.Tool = contextTool;
					contextTool.DoMouseUp();
					// Returning skips base.DoMouseUp and StopTool, because the context tool now
					// owns the gesture.
					return;
				}
			}
			else
			{
				Analytics.Instance.TrackEvent(StringTable.GetResourceString(246294), StringTable.GetResourceString(246309));
			}
			base.DoMouseUp();
			StopTool();
		}
	}
}
