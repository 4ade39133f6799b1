// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// Shapes painted with System.Drawing: rectangle, rounded rectangle, ellipse, polygon, triangle, image, text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    /// <summary>An object drawn with a pen and a brush along a path.</summary>
    public abstract class GoShape : GoObject
    {
        private Pen pen = new Pen(Color.Black, 1);
        private Brush brush;
        private GraphicsPath path;

        public virtual Pen Pen
        {
            get { return pen; }
            set { pen = value; ResetPath(); InvalidateViews(); }
        }

        public virtual Brush Brush
        {
            get { return brush; }
            set { brush = value; InvalidateViews(); }
        }

        public float PenWidth
        {
            get { return Pen != null ? Pen.Width : 0; }
        }

        public virtual GraphicsPath MakePath()
        {
            GraphicsPath p = new GraphicsPath();
            p.AddRectangle(Bounds);
            return p;
        }

        internal GraphicsPath GetPath()
        {
            if (path == null) path = MakePath();
            return path;
        }

        public void ResetPath()
        {
            if (path != null) { path.Dispose(); path = null; }
        }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            ResetPath();
            base.OnBoundsChanged(old, now);
        }

        public override void Paint(Graphics g, GoView view)
        {
            GraphicsPath p = GetPath();
            if (Shadowed) PaintShadowPath(g, view, p);
            DrawPath(g, view, Pen, Brush, p);
        }

        internal void PaintShadowPath(Graphics g, GoView view, GraphicsPath p)
        {
            SizeF off = GetShadowOffset(view);
            GraphicsState st = g.Save();
            g.TranslateTransform(off.Width, off.Height);
            if (Brush != null) g.FillPath(GetShadowBrush(view), p);
            else if (Pen != null) g.DrawPath(GetShadowPen(view, Pen.Width), p);
            g.Restore(st);
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            float w = PenWidth / 2;
            b.Inflate(w, w);
            return b.Contains(p);
        }

        // ---- drawing helpers (a null pen or brush draws nothing of that part) ----
        public static void DrawLine(Graphics g, GoView view, Pen pen, float ax, float ay, float bx, float by)
        {
            if (pen != null) g.DrawLine(pen, ax, ay, bx, by);
        }

        public static void DrawLines(Graphics g, GoView view, Pen pen, PointF[] points)
        {
            if (pen != null && points != null && points.Length > 1) g.DrawLines(pen, points);
        }

        public static void DrawRectangle(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h)
        {
            if (brush != null) g.FillRectangle(brush, x, y, w, h);
            if (pen != null) g.DrawRectangle(pen, x, y, w, h);
        }

        public static void DrawEllipse(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h)
        {
            if (brush != null) g.FillEllipse(brush, x, y, w, h);
            if (pen != null) g.DrawEllipse(pen, x, y, w, h);
        }

        public static void DrawPolygon(Graphics g, GoView view, Pen pen, Brush brush, PointF[] points)
        {
            if (points == null || points.Length < 2) return;
            if (brush != null) g.FillPolygon(brush, points);
            if (pen != null) g.DrawPolygon(pen, points);
        }

        public static void DrawPath(Graphics g, GoView view, Pen pen, Brush brush, GraphicsPath path)
        {
            if (path == null) return;
            if (brush != null) g.FillPath(brush, path);
            if (pen != null) g.DrawPath(pen, path);
        }

        /// <summary>Maps points from one rectangle onto another (moving and scaling).</summary>
        internal static PointF MapPoint(PointF p, RectangleF from, RectangleF to)
        {
            float sx = from.Width != 0 ? to.Width / from.Width : 1;
            float sy = from.Height != 0 ? to.Height / from.Height : 1;
            return new PointF(to.X + (p.X - from.X) * sx, to.Y + (p.Y - from.Y) * sy);
        }

        internal static RectangleF PointsBounds(IList<PointF> pts)
        {
            if (pts.Count == 0) return RectangleF.Empty;
            float x0 = pts[0].X, y0 = pts[0].Y, x1 = x0, y1 = y0;
            foreach (PointF p in pts)
            {
                x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y);
                x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
            }
            return new RectangleF(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public class GoRectangle : GoShape
    {
        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                if (Brush != null) DrawRectangle(g, view, null, GetShadowBrush(view), b.X + off.Width, b.Y + off.Height, b.Width, b.Height);
                else if (Pen != null) DrawRectangle(g, view, GetShadowPen(view, Pen.Width), null, b.X + off.Width, b.Y + off.Height, b.Width, b.Height);
            }
            DrawRectangle(g, view, Pen, Brush, b.X, b.Y, b.Width, b.Height);
        }
    }

    public class GoRoundedRectangle : GoRectangle
    {
        private SizeF corner = new SizeF(10, 10);

        public SizeF Corner
        {
            get { return corner; }
            set { corner = value; ResetPath(); InvalidateViews(); }
        }

        public override GraphicsPath MakePath()
        {
            RectangleF b = Bounds;
            float cw = Math.Min(corner.Width * 2, b.Width), ch = Math.Min(corner.Height * 2, b.Height);
            GraphicsPath p = new GraphicsPath();
            if (cw <= 0 || ch <= 0) { p.AddRectangle(b); return p; }
            p.AddArc(b.X, b.Y, cw, ch, 180, 90);
            p.AddArc(b.Right - cw, b.Y, cw, ch, 270, 90);
            p.AddArc(b.Right - cw, b.Bottom - ch, cw, ch, 0, 90);
            p.AddArc(b.X, b.Bottom - ch, cw, ch, 90, 90);
            p.CloseFigure();
            return p;
        }

        public override void Paint(Graphics g, GoView view)
        {
            GraphicsPath p = GetPath();
            if (Shadowed) PaintShadowPath(g, view, p);
            DrawPath(g, view, Pen, Brush, p);
        }
    }

    public class GoEllipse : GoShape
    {
        public override GraphicsPath MakePath()
        {
            GraphicsPath p = new GraphicsPath();
            p.AddEllipse(Bounds);
            return p;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            if (Shadowed && Brush != null)
            {
                SizeF off = GetShadowOffset(view);
                DrawEllipse(g, view, null, GetShadowBrush(view), b.X + off.Width, b.Y + off.Height, b.Width, b.Height);
            }
            DrawEllipse(g, view, Pen, Brush, b.X, b.Y, b.Width, b.Height);
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            float rx = b.Width / 2 + PenWidth / 2, ry = b.Height / 2 + PenWidth / 2;
            if (rx <= 0 || ry <= 0) return false;
            float dx = (p.X - (b.X + b.Width / 2)) / rx, dy = (p.Y - (b.Y + b.Height / 2)) / ry;
            return dx * dx + dy * dy <= 1;
        }
    }

    /// <summary>A closed shape through a list of points; its bounds follow the points.</summary>
    public class GoPolygon : GoShape
    {
        private readonly List<PointF> points = new List<PointF>();

        public void AddPoint(PointF p)
        {
            points.Add(p);
            PointsChanged();
        }

        public void AddPoint(float x, float y)
        {
            AddPoint(new PointF(x, y));
        }

        public void SetPoints(PointF[] p)
        {
            points.Clear();
            if (p != null) points.AddRange(p);
            PointsChanged();
        }

        public void ClearPoints()
        {
            points.Clear();
            PointsChanged();
        }

        private void PointsChanged()
        {
            ResetPath();
            SetBoundsInternal(PointsBounds(points));
            InvalidateViews();
        }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            for (int i = 0; i < points.Count; i++) points[i] = MapPoint(points[i], old, now);
            base.OnBoundsChanged(old, now);
        }

        public override GraphicsPath MakePath()
        {
            GraphicsPath p = new GraphicsPath();
            if (points.Count > 1) p.AddPolygon(points.ToArray());
            return p;
        }

        public override bool ContainsPoint(PointF p)
        {
            return base.ContainsPoint(p) && (points.Count < 3 || GetPath().IsVisible(p));
        }
    }

    public class GoTriangle : GoShape
    {
        private PointF a, b, c;

        public PointF A { get { return a; } set { a = value; PointsChanged(); } }
        public PointF B { get { return b; } set { b = value; PointsChanged(); } }
        public PointF C { get { return c; } set { c = value; PointsChanged(); } }

        private void PointsChanged()
        {
            ResetPath();
            SetBoundsInternal(PointsBounds(new[] { a, b, c }));
            InvalidateViews();
        }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            a = MapPoint(a, old, now);
            b = MapPoint(b, old, now);
            c = MapPoint(c, old, now);
            base.OnBoundsChanged(old, now);
        }

        public override GraphicsPath MakePath()
        {
            GraphicsPath p = new GraphicsPath();
            p.AddPolygon(new[] { a, b, c });
            return p;
        }

        public override bool ContainsPoint(PointF p)
        {
            return base.ContainsPoint(p) && GetPath().IsVisible(p);
        }
    }

    public class GoImage : GoObject
    {
        private Image image;

        public virtual Image Image
        {
            get { return image; }
            set { image = value; InvalidateViews(); }
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (image == null) return;
            RectangleF r = Bounds;
            g.DrawImage(image, r);
        }
    }

    /// <summary>A block of text with font, colours, optional background and border, alignment and wrapping.</summary>
    public class GoText : GoObject
    {
        private static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
        private string text = "";
        private Font font = new Font(FontFamily.GenericSansSerif, 10);
        private StringFormat stringFormat;
        private Color textColor = Color.Black, backgroundColor = Color.White;
        private bool transparentBackground = true, bordered, multiline, wrapping, autoResizes = true, clipping;
        private float wrappingWidth = 150;
        private int alignment = TopLeft;
        private StringTrimming trimming = StringTrimming.None;

        public GoText()
        {
            Resize();
        }

        public virtual string Text
        {
            get { return text; }
            set { text = value ?? ""; Resize(); }
        }

        public virtual Color TextColor { get { return textColor; } set { textColor = value; InvalidateViews(); } }
        public virtual Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; InvalidateViews(); } }
        public virtual bool TransparentBackground { get { return transparentBackground; } set { transparentBackground = value; InvalidateViews(); } }
        public virtual bool Bordered { get { return bordered; } set { bordered = value; InvalidateViews(); } }
        public virtual bool Clipping { get { return clipping; } set { clipping = value; InvalidateViews(); } }
        public virtual StringTrimming StringTrimming { get { return trimming; } set { trimming = value; stringFormat = null; InvalidateViews(); } }
        public virtual bool Multiline { get { return multiline; } set { multiline = value; stringFormat = null; Resize(); } }
        public virtual bool Wrapping { get { return wrapping; } set { wrapping = value; stringFormat = null; Resize(); } }
        public virtual float WrappingWidth { get { return wrappingWidth; } set { wrappingWidth = value; Resize(); } }
        public virtual bool AutoResizes { get { return autoResizes; } set { autoResizes = value; Resize(); } }

        /// <summary>The spot of the text that stays put when it resizes; it also sets the horizontal alignment.</summary>
        public virtual int Alignment
        {
            get { return alignment; }
            set { alignment = value; stringFormat = null; InvalidateViews(); }
        }

        public virtual Font Font
        {
            get { return font; }
            set { if (value != null) { font = value; Resize(); } }
        }

        public virtual float FontSize
        {
            get { return font.Size; }
            set { if (value > 0) Font = new Font(font.FontFamily, value, font.Style); }
        }

        private StringFormat Format
        {
            get
            {
                if (stringFormat != null) return stringFormat;
                StringFormat f = new StringFormat();
                switch (alignment)
                {
                    case Middle: case MiddleTop: case MiddleBottom: f.Alignment = StringAlignment.Center; break;
                    case TopRight: case MiddleRight: case BottomRight: f.Alignment = StringAlignment.Far; break;
                    default: f.Alignment = StringAlignment.Near; break;
                }
                f.Trimming = trimming;
                if (!wrapping) f.FormatFlags |= StringFormatFlags.NoWrap;
                stringFormat = f;
                return f;
            }
        }

        private string ShownText
        {
            get { return multiline ? text : text.Replace("\r", "").Replace('\n', ' '); }
        }

        /// <summary>With AutoResizes, sizes the block to its text, keeping the alignment spot in place.</summary>
        private void Resize()
        {
            if (autoResizes)
            {
                SizeF s;
                lock (measure)
                    s = wrapping && wrappingWidth > 0
                        ? measure.MeasureString(ShownText, font, new SizeF(wrappingWidth, float.MaxValue), Format)
                        : measure.MeasureString(ShownText.Length == 0 ? " " : ShownText, font, PointF.Empty, Format);
                RectangleF b = Bounds;
                PointF anchor = SpotPoint(b, alignment);
                RectangleF nb = new RectangleF(0, 0, (float)Math.Ceiling(s.Width), (float)Math.Ceiling(s.Height));
                PointF na = SpotPoint(nb, alignment);
                Bounds = new RectangleF(anchor.X - na.X, anchor.Y - na.Y, nb.Width, nb.Height);
            }
            InvalidateViews();
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            if (!transparentBackground)
                using (Brush bg = new SolidBrush(backgroundColor)) g.FillRectangle(bg, b);
            if (bordered)
                using (Pen p = new Pen(textColor)) g.DrawRectangle(p, b.X, b.Y, b.Width, b.Height);
            GraphicsState st = null;
            if (clipping) { st = g.Save(); g.IntersectClip(b); }
            using (Brush tb = new SolidBrush(textColor))
            {
                // Without wrapping the text runs past the bounds unless clipped, so it is laid out in a wide box.
                RectangleF layout = b;
                if (!wrapping && !clipping && Format.Alignment == StringAlignment.Near) layout.Width = Math.Max(b.Width, 100000);
                g.DrawString(ShownText, font, tb, layout, Format);
            }
            if (st != null) g.Restore(st);
        }
    }
}
