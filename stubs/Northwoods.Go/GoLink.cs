// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// Strokes with arrowheads, ports, and links between ports that are re-routed when a port moves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    public enum GoStrokeStyle { Line, Bezier, RoundedLine }

    public enum GoStrokeArrowheadStyle { Polygon, Circle }

    public enum GoPortStyle { None }

    /// <summary>A line through a list of points, drawn straight, as Bezier curves or with rounded corners.</summary>
    public class GoStroke : GoShape
    {
        private readonly List<PointF> points = new List<PointF>();
        private GoStrokeStyle style = GoStrokeStyle.Line;
        private bool toArrow, fromArrow, highlightWhenSelected;
        private float toLength = 8, toWidth = 8, toShaft = 8, fromLength = 8, fromWidth = 8, fromShaft = 8;
        private GoStrokeArrowheadStyle toStyle, fromStyle;

        public GoStroke()
        {
            Brush = null;
        }

        public virtual int AddPoint(PointF p)
        {
            points.Add(p);
            PointsChanged();
            return points.Count - 1;
        }

        public int AddPoint(float x, float y)
        {
            return AddPoint(new PointF(x, y));
        }

        public virtual void SetPoint(int i, PointF p)
        {
            points[i] = p;
            PointsChanged();
        }

        public virtual PointF GetPoint(int i)
        {
            return points[i];
        }

        public virtual void SetPoints(PointF[] p)
        {
            points.Clear();
            if (p != null) points.AddRange(p);
            PointsChanged();
        }

        public virtual void ClearPoints()
        {
            points.Clear();
            PointsChanged();
        }

        public virtual int PointsCount { get { return points.Count; } }

        public virtual PointF[] CopyPointsArray()
        {
            return points.ToArray();
        }

        private void PointsChanged()
        {
            ResetPath();
            if (points.Count > 0) SetBoundsInternal(PointsBounds(points));
            InvalidateViews();
        }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            for (int i = 0; i < points.Count; i++) points[i] = MapPoint(points[i], old, now);
            base.OnBoundsChanged(old, now);
        }

        public virtual GoStrokeStyle Style { get { return style; } set { style = value; ResetPath(); InvalidateViews(); } }
        public virtual bool ToArrow { get { return toArrow; } set { toArrow = value; InvalidateViews(); } }
        public virtual bool FromArrow { get { return fromArrow; } set { fromArrow = value; InvalidateViews(); } }
        public virtual float ToArrowLength { get { return toLength; } set { toLength = value; InvalidateViews(); } }
        public virtual float ToArrowWidth { get { return toWidth; } set { toWidth = value; InvalidateViews(); } }
        public virtual float ToArrowShaftLength { get { return toShaft; } set { toShaft = value; InvalidateViews(); } }
        public virtual float FromArrowLength { get { return fromLength; } set { fromLength = value; InvalidateViews(); } }
        public virtual float FromArrowWidth { get { return fromWidth; } set { fromWidth = value; InvalidateViews(); } }
        public virtual float FromArrowShaftLength { get { return fromShaft; } set { fromShaft = value; InvalidateViews(); } }
        public virtual GoStrokeArrowheadStyle ToArrowStyle { get { return toStyle; } set { toStyle = value; InvalidateViews(); } }
        public virtual GoStrokeArrowheadStyle FromArrowStyle { get { return fromStyle; } set { fromStyle = value; InvalidateViews(); } }
        public virtual bool HighlightWhenSelected { get { return highlightWhenSelected; } set { highlightWhenSelected = value; InvalidateViews(); } }

        private static PointF Direction(PointF from, PointF to)
        {
            float dx = to.X - from.X, dy = to.Y - from.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            return len > 0 ? new PointF(dx / len, dy / len) : new PointF(1, 0);
        }

        /// <summary>
        /// Fills poly with the arrowhead at endPoint, pointing away from anchor: poly[0] and poly[2] are the
        /// corners of its base, poly[1] the tip (endPoint) and poly[3] the point where the shaft ends.
        /// </summary>
        public virtual void CalculateArrowhead(PointF anchor, PointF endPoint, bool atEnd, PointF[] poly)
        {
            float length = atEnd ? ToArrowLength : FromArrowLength;
            float width = atEnd ? ToArrowWidth : FromArrowWidth;
            float shaft = atEnd ? ToArrowShaftLength : FromArrowShaftLength;
            PointF d = Direction(anchor, endPoint);
            PointF n = new PointF(-d.Y, d.X);
            PointF b = new PointF(endPoint.X - d.X * length, endPoint.Y - d.Y * length);
            poly[0] = new PointF(b.X + n.X * width / 2, b.Y + n.Y * width / 2);
            poly[1] = endPoint;
            poly[2] = new PointF(b.X - n.X * width / 2, b.Y - n.Y * width / 2);
            poly[3] = new PointF(endPoint.X - d.X * shaft, endPoint.Y - d.Y * shaft);
        }

        private static PointF Anchor(PointF[] pts, int end, int step)
        {
            for (int i = end + step; i >= 0 && i < pts.Length; i += step)
                if (pts[i] != pts[end]) return pts[i];
            return new PointF(pts[end].X - step, pts[end].Y);
        }

        private GraphicsPath StrokePath(PointF[] pts)
        {
            GraphicsPath p = new GraphicsPath();
            if (style == GoStrokeStyle.Bezier && pts.Length >= 4 && (pts.Length - 1) % 3 == 0)
                p.AddBeziers(pts);
            else if (style == GoStrokeStyle.RoundedLine && pts.Length > 2)
            {
                // Each inner corner is replaced by a curve that starts and ends up to 10 units away from it.
                PointF cur = pts[0];
                for (int i = 1; i < pts.Length - 1; i++)
                {
                    PointF a = pts[i - 1], c = pts[i], e = pts[i + 1];
                    float r = Math.Min(10, Math.Min(Dist(a, c), Dist(c, e)) / 2);
                    PointF d1 = Direction(c, a), d2 = Direction(c, e);
                    PointF s = new PointF(c.X + d1.X * r, c.Y + d1.Y * r), t = new PointF(c.X + d2.X * r, c.Y + d2.Y * r);
                    p.AddLine(cur, s);
                    p.AddBezier(s, c, c, t);
                    cur = t;
                }
                p.AddLine(cur, pts[pts.Length - 1]);
            }
            else
                p.AddLines(pts);
            return p;
        }

        private static float Dist(PointF a, PointF b)
        {
            float dx = a.X - b.X, dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public override void Paint(Graphics g, GoView view)
        {
            int n = points.Count;
            if (n < 2 || Pen == null) return;
            PointF[] pts = points.ToArray();
            PointF[] toPoly = null, fromPoly = null;
            if (ToArrow)
            {
                toPoly = new PointF[4];
                CalculateArrowhead(Anchor(pts, n - 1, -1), pts[n - 1], true, toPoly);
                pts[n - 1] = toPoly[3];
            }
            if (FromArrow)
            {
                fromPoly = new PointF[4];
                CalculateArrowhead(Anchor(pts, 0, 1), pts[0], false, fromPoly);
                pts[0] = fromPoly[3];
            }
            using (GraphicsPath path = StrokePath(pts))
            {
                if (Shadowed)
                {
                    SizeF off = GetShadowOffset(view);
                    GraphicsState st = g.Save();
                    g.TranslateTransform(off.Width, off.Height);
                    g.DrawPath(GetShadowPen(view, Pen.Width), path);
                    g.Restore(st);
                }
                if (HighlightWhenSelected && view != null && view.Selection.Contains(this))
                    using (Pen hp = new Pen(Color.FromArgb(128, Color.DodgerBlue), Pen.Width + 4)) g.DrawPath(hp, path);
                g.DrawPath(Pen, path);
            }
            if (toPoly != null) PaintArrowhead(g, view, toPoly, ToArrowStyle, ToArrowLength);
            if (fromPoly != null) PaintArrowhead(g, view, fromPoly, FromArrowStyle, FromArrowLength);
        }

        private void PaintArrowhead(Graphics g, GoView view, PointF[] poly, GoStrokeArrowheadStyle s, float length)
        {
            using (Pen outline = new Pen(Pen.Color, 1))
            using (Brush fill = new SolidBrush(Pen.Color))
            {
                if (s == GoStrokeArrowheadStyle.Circle)
                {
                    // A dot of half the arrow length whose edge touches the tip.
                    float r = Math.Max(length, 2) / 4;
                    PointF d = Direction(poly[3], poly[1]);
                    if (poly[3] == poly[1]) d = new PointF(1, 0);
                    PointF c = new PointF(poly[1].X - d.X * r, poly[1].Y - d.Y * r);
                    DrawEllipse(g, view, outline, Brush ?? fill, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
                else
                    DrawPolygon(g, view, outline, Brush ?? fill, poly);
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            float tol = Math.Max(PenWidth, 1) / 2 + 3;
            for (int i = 0; i + 1 < points.Count; i++)
                if (SegmentDistance(p, points[i], points[i + 1]) <= tol) return true;
            return false;
        }

        private static float SegmentDistance(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float len2 = dx * dx + dy * dy;
            float t = len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2)) : 0;
            return Dist(p, new PointF(a.X + t * dx, a.Y + t * dy));
        }
    }

    /// <summary>Enumerates the links that arrive at (SourceLinks) or leave from (DestinationLinks) a port.</summary>
    public struct GoPortFilteredLinkEnumerator : IEnumerator<IGoLink>
    {
        private readonly IGoLink[] links;
        private int index;

        internal GoPortFilteredLinkEnumerator(IGoLink[] links)
        {
            this.links = links;
            index = -1;
        }

        public IGoLink Current { get { return links[index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++index < links.Length; }
        public void Reset() { index = -1; }
        public void Dispose() { }
        public GoPortFilteredLinkEnumerator GetEnumerator() { return this; }
    }

    /// <summary>A connection point of a node; links attached to it are re-routed when it moves.</summary>
    public class GoPort : GoShape, IGoPort
    {
        private readonly List<GoLink> links = new List<GoLink>();

        public GoPort()
        {
            Size = new SizeF(6, 6);
        }

        GoObject IGoGraphPart.GoObject { get { return this; } }

        public virtual GoPortStyle Style { get; set; }
        public virtual int FromSpot { get; set; }
        public virtual int ToSpot { get; set; }
        public virtual bool IsValidFrom { get; set; } = true;
        public virtual bool IsValidTo { get; set; } = true;

        /// <summary>Links whose ToPort is this port.</summary>
        public GoPortFilteredLinkEnumerator SourceLinks
        {
            get { return new GoPortFilteredLinkEnumerator(links.FindAll(l => l.ToPort == this).ToArray()); }
        }

        /// <summary>Links whose FromPort is this port.</summary>
        public GoPortFilteredLinkEnumerator DestinationLinks
        {
            get { return new GoPortFilteredLinkEnumerator(links.FindAll(l => l.FromPort == this).ToArray()); }
        }

        internal void AddLink(GoLink l) { if (!links.Contains(l)) links.Add(l); }
        internal void RemoveLink(GoLink l) { links.Remove(l); }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            base.OnBoundsChanged(old, now);
            foreach (GoLink l in links.ToArray()) l.CalculateStroke();
        }

        public override void Paint(Graphics g, GoView view)
        {
            // The only port style the program uses is None: ports are not drawn.
        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            return Style == GoPortStyle.None ? null : base.Pick(p, selectableOnly);
        }
    }

    /// <summary>A stroke between two ports, routed straight, as a curve or orthogonally.</summary>
    public class GoLink : GoStroke, IGoLink
    {
        private IGoPort fromPort, toPort;
        private bool orthogonal;
        private const float Stub = 10;

        GoObject IGoGraphPart.GoObject { get { return this; } }

        public IGoPort FromPort
        {
            get { return fromPort; }
            set { if (fromPort != value) { IGoPort old = fromPort; fromPort = value; Detach(old); Attach(value); CalculateStroke(); } }
        }

        public IGoPort ToPort
        {
            get { return toPort; }
            set { if (toPort != value) { IGoPort old = toPort; toPort = value; Detach(old); Attach(value); CalculateStroke(); } }
        }

        private void Attach(IGoPort p)
        {
            GoPort gp = p as GoPort;
            if (gp != null) gp.AddLink(this);
        }

        private void Detach(IGoPort p)
        {
            GoPort gp = p as GoPort;
            if (gp != null && p != fromPort && p != toPort) gp.RemoveLink(this);
        }

        protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            base.OnLayerChanged(oldlayer, newlayer, mainObj);
            // A link taken out of its document stops following its ports; put back, it follows them again.
            GoPort f = fromPort as GoPort, t = toPort as GoPort;
            if (newlayer == null)
            {
                if (f != null) f.RemoveLink(this);
                if (t != null) t.RemoveLink(this);
            }
            else
            {
                if (f != null) f.AddLink(this);
                if (t != null) t.AddLink(this);
                CalculateStroke();
            }
        }

        public virtual bool Orthogonal
        {
            get { return orthogonal; }
            set { orthogonal = value; InvalidateViews(); }
        }

        private static PointF SpotDirection(int spot)
        {
            switch (spot)
            {
                case MiddleLeft: return new PointF(-1, 0);
                case MiddleRight: return new PointF(1, 0);
                case MiddleTop: return new PointF(0, -1);
                case MiddleBottom: return new PointF(0, 1);
                case TopLeft: return new PointF(-1, -1);
                case TopRight: return new PointF(1, -1);
                case BottomRight: return new PointF(1, 1);
                case BottomLeft: return new PointF(-1, 1);
                default: return PointF.Empty;
            }
        }

        /// <summary>Where a link meets a port: its spot, or else the edge of its bounds facing the other end.</summary>
        private static PointF EndPoint(GoObject port, int spot, PointF other)
        {
            RectangleF b = port.Bounds;
            if (spot != NoSpot && spot != Middle) return SpotPoint(b, spot);
            PointF c = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
            if (spot == Middle || b.Width <= 0 || b.Height <= 0) return c;
            float dx = other.X - c.X, dy = other.Y - c.Y;
            if (dx == 0 && dy == 0) return c;
            float sx = dx != 0 ? b.Width / 2 / Math.Abs(dx) : float.MaxValue;
            float sy = dy != 0 ? b.Height / 2 / Math.Abs(dy) : float.MaxValue;
            float s = Math.Min(1, Math.Min(sx, sy));
            return new PointF(c.X + dx * s, c.Y + dy * s);
        }

        /// <summary>Recomputes the points from the two ports.</summary>
        public virtual void CalculateStroke()
        {
            GoObject f = fromPort != null ? fromPort.GoObject : null;
            GoObject t = toPort != null ? toPort.GoObject : null;
            if (f == null || t == null) return;
            int fs = f is GoPort ? ((GoPort)f).FromSpot : NoSpot;
            int ts = t is GoPort ? ((GoPort)t).ToSpot : NoSpot;
            PointF p0 = EndPoint(f, fs, t.Center);
            PointF p5 = EndPoint(t, ts, f.Center);
            PointF fd = SpotDirection(fs), td = SpotDirection(ts);

            if (Orthogonal)
            {
                PointF p1 = new PointF(p0.X + fd.X * Stub, p0.Y + fd.Y * Stub);
                PointF p4 = new PointF(p5.X + td.X * Stub, p5.Y + td.Y * Stub);
                bool vertical;
                if (fd.X != 0 && fd.Y == 0) vertical = true;
                else if (fd.Y != 0 && fd.X == 0) vertical = false;
                else if (td.X != 0 && td.Y == 0) vertical = true;
                else if (td.Y != 0 && td.X == 0) vertical = false;
                else vertical = Math.Abs(p4.X - p1.X) >= Math.Abs(p4.Y - p1.Y);
                PointF p2, p3;
                if (vertical)
                {
                    float x = GetMidOrthoPosition(p1.X, p4.X, true);
                    p2 = new PointF(x, p1.Y);
                    p3 = new PointF(x, p4.Y);
                }
                else
                {
                    float y = GetMidOrthoPosition(p1.Y, p4.Y, false);
                    p2 = new PointF(p1.X, y);
                    p3 = new PointF(p4.X, y);
                }
                SetPoints(new[] { p0, p1, p2, p3, p4, p5 });
            }
            else if (Style == GoStrokeStyle.Bezier)
            {
                float d = (float)Math.Sqrt((p5.X - p0.X) * (p5.X - p0.X) + (p5.Y - p0.Y) * (p5.Y - p0.Y)) / 3;
                PointF c1 = fd.IsEmpty ? new PointF(p0.X + (p5.X - p0.X) / 3, p0.Y + (p5.Y - p0.Y) / 3) : new PointF(p0.X + fd.X * d, p0.Y + fd.Y * d);
                PointF c2 = td.IsEmpty ? new PointF(p5.X - (p5.X - p0.X) / 3, p5.Y - (p5.Y - p0.Y) / 3) : new PointF(p5.X + td.X * d, p5.Y + td.Y * d);
                SetPoints(new[] { p0, c1, c2, p5 });
            }
            else
                SetPoints(new[] { p0, p5 });
        }

        /// <summary>Where the middle segment of an orthogonal route lies: an X when vertical, else a Y.</summary>
        protected virtual float GetMidOrthoPosition(float fromPosition, float toPosition, bool vertical)
        {
            return fromPosition + (toPosition - fromPosition) / 2;
        }
    }

    /// <summary>A link drawn as a group: the stroke between the ports plus a label near its To end.</summary>
    public class GoLabeledLink : GoGroup, IGoLink
    {
        private sealed class LabeledStroke : GoLink
        {
            internal GoLabeledLink Owner;

            public override void CalculateStroke()
            {
                base.CalculateStroke();
                if (Owner != null) Owner.PlaceLabel();
            }
        }

        private readonly LabeledStroke link = new LabeledStroke();
        private GoObject toLabel;

        public GoLabeledLink()
        {
            link.Owner = this;
            Add(link);
        }

        GoObject IGoGraphPart.GoObject { get { return this; } }

        public IGoPort FromPort { get { return link.FromPort; } set { link.FromPort = value; } }
        public IGoPort ToPort { get { return link.ToPort; } set { link.ToPort = value; } }
        public virtual Pen Pen { get { return link.Pen; } set { link.Pen = value; } }
        public virtual GoStrokeStyle Style { get { return link.Style; } set { link.Style = value; link.CalculateStroke(); } }

        public virtual GoObject ToLabel
        {
            get { return toLabel; }
            set
            {
                if (toLabel != null) Remove(toLabel);
                toLabel = value;
                if (value != null) { Add(value); PlaceLabel(); }
            }
        }

        private void PlaceLabel()
        {
            int n = link.PointsCount;
            if (toLabel == null || n < 2) return;
            PointF end = link.GetPoint(n - 1), prev = link.GetPoint(n - 2);
            float dx = prev.X - end.X, dy = prev.Y - end.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len > 0) { dx /= len; dy /= len; }
            float back = Math.Max(toLabel.Width, toLabel.Height) / 2 + 4;
            toLabel.SetSpotLocation(Middle, new PointF(end.X + dx * back, end.Y + dy * back));
        }
    }
}
