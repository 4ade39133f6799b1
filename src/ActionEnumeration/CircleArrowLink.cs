using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{
	/// <summary>Arrowheads for arcs.</summary>
	internal sealed class CircleArrowLink : GoStroke
	{
		/// <summary>Create link arrow</summary>
		public CircleArrowLink() : base() 
		{ 
			Resizable = false;
			Selectable = false;
			base.FromArrow = true;
			base.ToArrow = true;
			base.FromArrowStyle = GoStrokeArrowheadStyle.Circle;
			base.ToArrowStyle = GoStrokeArrowheadStyle.Circle;
			base.FromArrowWidth = 1;
			base.ToArrowWidth = 1;
			base.FromArrowShaftLength = 1;
			base.ToArrowShaftLength = 1;
		}

		/// <summary>Always return null</summary>
		/// <param name="p">Location of the pick</param>
		/// <param name="selectableOnly">Pick selectable objects only</param>
		public override GoObject Pick(PointF p, bool selectableOnly)
		{
			// Never pickable, so clicks on the connector fall through to whatever lies beneath it.
			return null;
		}

		/// <summary>Calculate the link arrow</summary>
		/// <param name="anchor">Arrowhead anchor</param>
		/// <param name="endPoint">Location of end point</param>
		/// <param name="atEnd">Is at end point</param>
		/// <param name="poly">Polygon to receive vertices</param>
		public override void CalculateArrowhead(PointF anchor, PointF endPoint, bool atEnd, PointF[] poly)
		{
			base.CalculateArrowhead(anchor, endPoint, atEnd, poly);
			// Flattens the arrowhead base to a horizontal segment of shaft length centred on the
			// end; with shaft length 1, poly[0] and poly[2] sit 0.5 left and right of it.
			SizeF s = new SizeF(this.ToArrowShaftLength / 2, 0.0f);
			poly[0] = endPoint - s;
			poly[2] = endPoint + s;
		}
	}
}
