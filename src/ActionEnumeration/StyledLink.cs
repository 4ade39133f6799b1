/*
 * Defines a diagram link with a fixed grey pen that cannot be selected or resized and is ignored
 * by hit-testing unless Pickable is set. Faded links draw an arrowhead at the from end only; other
 * links draw small circles at both ends, which are reshaped into a short bar across each end
 * point. When AutoRoute is off, CalculateStroke picks a straight line for aligned ports and
 * otherwise replaces the Bezier curve with control points that leave each port along an axis.
 * AddToLayer puts the link into its named layer, or into the document's default layer if that
 * layer is absent.
 */
using Northwoods.Go;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace ActionEnumeration
{
	class StyledLink : GoLink
	{
		bool fromFaded = false;
		protected bool pickable = false;
		/// <summary>
		/// Backs AutoRoute; while true, CalculateStroke keeps whatever stroke style is already set.
		/// </summary>
		bool initialised = true;

		public static Color LinkColor = Color.FromArgb(110, 110, 110);
		/// <summary>
		/// Static, so it applies to every link: when false, AutoRoute cannot be switched off.
		/// </summary>
		public static bool AllowManualRouting = true;

		public bool Pickable
		{
			get { return pickable; }
			set { pickable = value; }
		}

		public bool AutoRoute
		{
			get { return initialised; }
			set
			{
				if (value != initialised)
				{
					// A request to turn routing off while manual routing is disallowed leaves it
					// on; turning it off otherwise switches to Bezier and recalculates the stroke
					// at once.
					if (!AllowManualRouting)
						initialised = true;
					else
					{
						initialised = value;
						if (!initialised)
						{
							this.Style = GoStrokeStyle.Bezier;
							CalculateStroke();
						}
					}
				}
			}
		}

		public StyledLink(bool Faded = false)
		{
			fromFaded = Faded;
			this.Resizable = false;
			this.Selectable = false;
			this.Pen = new System.Drawing.Pen(LinkColor, 1);

			if (fromFaded)
			{
				this.FromArrow = true;
				this.FromArrowLength = 5;
				this.FromArrowShaftLength = 5;
				this.FromArrowWidth = 5;
				this.ToArrow = false;
			}
			else
			{
				this.FromArrow = true;
				this.FromArrowStyle = GoStrokeArrowheadStyle.Circle;
				this.FromArrowWidth = 1;
				this.FromArrowShaftLength = 1;
				this.ToArrow = true;
				this.ToArrowStyle = GoStrokeArrowheadStyle.Circle;
				this.ToArrowWidth = 1;
				this.ToArrowShaftLength = 1;
			}
		}

		public override GoObject Pick(PointF p, bool selectableOnly)
		{
			if (pickable)
				return base.Pick(p, selectableOnly);

			// Returning null makes the link invisible to clicks and hover.
			return null;
		}

		public override void CalculateArrowhead(PointF anchor, PointF endPoint, bool atEnd, PointF[] poly)
		{
			base.CalculateArrowhead(anchor, endPoint, atEnd, poly);
			// Only the circle ends of non-faded links are reshaped.
			if (!fromFaded)
				AdjustArrowhead(endPoint, poly);
		}

		protected virtual void AdjustArrowhead(PointF endPoint, PointF[] poly)
		{
			// Replaces poly[0] and poly[2] with points half the shaft length either side of the
			// end point on the x axis; a shaft length of 1 and end (50,20) give (49.5,20) and
			// (50.5,20).
			SizeF change = new SizeF(this.ToArrowShaftLength / 2, 0);
			poly[0] = endPoint - change;
			poly[2] = endPoint + change;
		}

		protected virtual LayerKey LayerName
		{
			get { return LayerNames.Standard; }
		}

		internal void AddToLayer(GoDocument target)
		{
			// Falls back to the default layer when the named layer is not in the document.
			GoLayer outer = target.Layers.Find(LayerName);
			if (outer == null)
				outer = target.Layers.Default;
			outer.Add(this);
		}

		public override void CalculateStroke()
		{
			// ArrowLinkBase links skip the style choice and slash conversion and use the plain
			// base calculation.
			if (this is ArrowLinkBase)
			{
				base.CalculateStroke();
				return;
			}

			// The style must be chosen before the base computes the points, because a Bezier
			// result is then overwritten by ConvertBezier_to_Slash.
			this.Style = What_is_Stroke_Style(); // Set current style
			base.CalculateStroke();// Now calculate stoke style
			if (this.Style == GoStrokeStyle.Bezier)
				ConvertBezier_to_Slash();
		}

		private GoStrokeStyle What_is_Stroke_Style()
		{
			if (AutoRoute) return this.Style; // Current style

			if (FromPort == null) return GoStrokeStyle.Line;
			if (ToPort == null) return GoStrokeStyle.Line;
			if (FromPort.GoObject == null) return GoStrokeStyle.Line;
			if (ToPort.GoObject == null) return GoStrokeStyle.Line;

			PointF p0 = FromPort.GoObject.Location;
			PointF p1 = ToPort.GoObject.Location;
			// Flooring treats ports in the same whole-unit row or column as aligned; Y values 10.2
			// and 10.9 both floor to 10, so the link becomes a straight line.
			int iCoordsFromY = (int)Math.Floor(p0.Y);
			int iCoordsToY = (int)Math.Floor(p1.Y);
			int iCoordsFromX = (int)Math.Floor(p0.X);
			int iCoordsToX = (int)Math.Floor(p1.X);

			if (iCoordsFromY == iCoordsToY || iCoordsFromX == iCoordsToX) // Straight Horizontal or Vertical line
			{
				return GoStrokeStyle.Line; // Make it a Straight Line
			}
			return GoStrokeStyle.Bezier; // Bezier curve will do
		}

		private void ConvertBezier_to_Slash()
		{
			if (FromPort == null) return;
			if (ToPort == null) return;
			if (FromPort.GoObject == null) return;
			if (ToPort.GoObject == null) return;

			PointF p0 = FromPort.GoObject.Location;
			PointF handle1 = new PointF(0, 0);
			PointF handle2 = new PointF(0, 0);
			PointF p1 = ToPort.GoObject.Location;
			float iCoordsFromY = p0.Y;
			float iCoordsToY = p1.Y;
			float iCoordsFromX = p0.X;
			float iCoordsToX = p1.X;
			float itoff;
			float ifoff;
			// Handle offsets are half the vertical and half the horizontal distance between the
			// ports.
			itoff = Math.Abs((iCoordsFromY - iCoordsToY) / 2);
			ifoff = Math.Abs((iCoordsFromX - iCoordsToX) / 2);

			// Example: from (0,100) to (60,0) is from below and from the left, so itoff 50 and
			// ifoff 30 give handle2 (60,50) and handle1 (30,100).
			if (iCoordsFromY > iCoordsToY) // From below To
			{
				handle2.X = iCoordsToX;
				handle2.Y = iCoordsToY + itoff;
				if (iCoordsFromX > iCoordsToX) // From right To
				{
					handle1.X = iCoordsFromX - ifoff;
					handle1.Y = iCoordsFromY;
				}
				else // From Left To
				{
					handle1.X = iCoordsFromX + ifoff;
					handle1.Y = iCoordsFromY;
				}
			}
			else // From above To
			{
				handle1.X = iCoordsFromX;
				handle1.Y = iCoordsFromY + itoff;
				if (iCoordsFromX > iCoordsToX) // From right To
				{
					handle2.X = iCoordsToX + ifoff;
					handle2.Y = iCoordsToY;
				}
				else // From Left To
				{
					handle2.X = iCoordsToX - ifoff;
					handle2.Y = iCoordsToY;

				}
			}

			// Rebuilds the stroke as the four-point Bezier layout: start, first handle, second
			// handle, end.
			this.ClearPoints();
			this.AddPoint(p0);
			this.AddPoint(handle1);
			int intHandle2;
			intHandle2 = this.AddPoint(handle2);
			this.AddPoint(p1);
		}
	}
}
