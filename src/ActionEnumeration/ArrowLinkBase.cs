using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Arrow between the hazard and the innermost node of a bow-tie row. On the causes side
    /// (Mirrored) the arrow points at the hazard, on the consequences side at the node. The line
    /// runs level out of the node and bends half way towards the hazard.
    /// </summary>
    internal class ArrowLinkBase : StyledLink
    {
        private readonly BowTieCaseFile caseFile;
        private DiagramItem hazardNode;
        private DiagramItem targetNode;
        private bool mirrored;

        public ArrowLinkBase(BowTieCaseFile caseFile)
            : base(false)
        {
            this.caseFile = caseFile;
            ApplyDefaultArrows();
        }

        public DiagramItem HazardNode
        {
            get { return hazardNode; }
            set { hazardNode = value; UpdatePorts(); }
        }

        public DiagramItem TargetNode
        {
            get { return targetNode; }
            set { targetNode = value; UpdatePorts(); }
        }

        public bool Mirrored
        {
            get { return mirrored; }
            set
            {
                mirrored = value;
                ApplyDefaultArrows();
                UpdatePorts();
            }
        }

        /// <summary>
        /// The link runs from the hazard to the node; the node end carries the arrow on the
        /// consequences side.
        /// </summary>
        protected bool ArrowAtTarget
        {
            get { return !mirrored; }
        }

        public override Pen Pen
        {
            get { return base.Pen; }
            set { base.Pen = value; }
        }

        protected virtual void ApplyDefaultArrows()
        {
            float arrowSize = 8f + (caseFile != null ? caseFile.DisplayOptions.DiagramLineThickness : 1);
            FromArrow = !ArrowAtTarget;
            FromArrowStyle = GoStrokeArrowheadStyle.Polygon;
            FromArrowLength = arrowSize;
            FromArrowShaftLength = arrowSize;
            FromArrowWidth = arrowSize;
            ToArrow = ArrowAtTarget;
            ToArrowStyle = GoStrokeArrowheadStyle.Polygon;
            ToArrowLength = arrowSize;
            ToArrowShaftLength = arrowSize;
            ToArrowWidth = arrowSize;
        }

        /// <summary>
        /// Keeps the polygon arrowheads; StyledLink flattens its own heads into bars.
        /// </summary>
        protected override void AdjustArrowhead(PointF endPoint, PointF[] poly)
        {
        }

        private void UpdatePorts()
        {
            if (hazardNode == null || targetNode == null) return;
            FromPort = mirrored ? hazardNode.LeftPort : hazardNode.RightPort;
            ToPort = mirrored ? targetNode.RightPort : targetNode.LeftPort;
            CalculateStroke();
        }

        public override void CalculateStroke()
        {
            base.CalculateStroke();
            if (PointsCount >= 2)
            {
                PointF[] points = CopyPointsArray();
                ReroutePoints(points[0], new[] { points[0], points[points.Length - 1] });
            }
        }

        /// <summary>
        /// Sets the route from origin (at the hazard) to the last point (at the node): level out
        /// of the node for half the distance, then straight to the hazard.
        /// </summary>
        protected virtual void ReroutePoints(PointF origin, PointF[] points)
        {
            PointF end = points[points.Length - 1];
            PointF bend = new PointF(origin.X + (end.X - origin.X) / 2f, end.Y);
            SetPoints(new[] { origin, bend, end });
        }

        /// <summary>
        /// The lowest point of the route inside the rectangle, or its top when the route stays
        /// outside.
        /// </summary>
        public float GetBottomInRectangle(RectangleF rectangle)
        {
            float bottom = rectangle.Top;
            PointF[] points = CopyPointsArray();
            for (int i = 0; i + 1 < points.Length; i++)
            {
                PointF a = points[i], b = points[i + 1];
                if (ClipToRectangle(rectangle, ref a, ref b))
                    bottom = Math.Max(bottom, Math.Max(a.Y, b.Y));
            }
            return bottom;
        }

        /// <summary>
        /// True when the route crosses the segment from p1 to p2.
        /// </summary>
        public bool IsSegmentInsideRectangle(PointF p1, PointF p2)
        {
            PointF[] points = CopyPointsArray();
            for (int i = 0; i + 1 < points.Length; i++)
                if (SegmentsIntersect(points[i], points[i + 1], p1, p2)) return true;
            return false;
        }

        private static float Cross(PointF o, PointF a, PointF b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        }

        private static bool OnSegment(PointF a, PointF b, PointF p)
        {
            return Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X) && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);
        }

        private static bool SegmentsIntersect(PointF a, PointF b, PointF c, PointF d)
        {
            float d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && OnSegment(c, d, a)) || (d2 == 0 && OnSegment(c, d, b))
                || (d3 == 0 && OnSegment(a, b, c)) || (d4 == 0 && OnSegment(a, b, d));
        }

        /// <summary>
        /// Cuts the segment a-b to the rectangle (Liang-Barsky); false when none of it is inside.
        /// </summary>
        private static bool ClipToRectangle(RectangleF r, ref PointF a, ref PointF b)
        {
            float t0 = 0, t1 = 1, dx = b.X - a.X, dy = b.Y - a.Y;
            float[] p = { -dx, dx, -dy, dy };
            float[] q = { a.X - r.Left, r.Right - a.X, a.Y - r.Top, r.Bottom - a.Y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0) return false;
                    continue;
                }
                float t = q[i] / p[i];
                if (p[i] < 0) t0 = Math.Max(t0, t);
                else t1 = Math.Min(t1, t);
                if (t0 > t1) return false;
            }
            PointF start = new PointF(a.X + t0 * dx, a.Y + t0 * dy);
            b = new PointF(a.X + t1 * dx, a.Y + t1 * dy);
            a = start;
            return true;
        }
    }
}
