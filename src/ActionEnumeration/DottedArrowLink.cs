/*
 * A link drawn with a dotted pen and one polygon arrowhead measuring 15 in length, shaft length
 * and width. ArrowAtTarget puts the arrowhead at the To end when true and at the From end when
 * false.
 */
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace ActionEnumeration {
    internal sealed class DottedArrowLink : ArrowLinkBase {
        public DottedArrowLink( BowTieCaseFile caseFile ) : base( caseFile ) {
            this.ApplyDefaultArrows();
        }
        public override Pen Pen {
            get {
                return base.Pen;
            }
            set {
                // The assigned pen is cloned before its dash style changes, so the caller's pen
                // keeps its own style.
                value = (Pen)value.Clone();
                value.DashStyle = DashStyle.Dot;
                base.Pen = value;
            }
        }
        protected override void ApplyDefaultArrows() {
            float arrowSize = 15f;
            // Exactly one end gets an arrowhead, since FromArrow and ToArrow are set from opposite
            // values of ArrowAtTarget.
            this.FromArrow = !ArrowAtTarget;
            this.FromArrowStyle = GoStrokeArrowheadStyle.Polygon;
            this.FromArrowLength = arrowSize;
            this.FromArrowShaftLength = arrowSize;
            this.FromArrowWidth = arrowSize;
            this.ToArrow = ArrowAtTarget;
            this.ToArrowStyle = GoStrokeArrowheadStyle.Polygon;
            this.ToArrowLength = arrowSize;
            this.ToArrowShaftLength = arrowSize;
            this.ToArrowWidth = arrowSize;
        }
        /// <summary>
        /// The override does nothing with origin or points.
        /// </summary>
        protected override void ReroutePoints( PointF origin, PointF[] points ) {
        }
    }
}
