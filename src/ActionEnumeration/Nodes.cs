/*
 * Draws diagram shapes in two ways. HatchedRectangle builds a path with rounded right corners and
 * optionally rounded left ones, then fills it with a hatch brush, diagonal black-and-yellow
 * stripes, or a vertical bell-shaped gradient. That brush is cached until a color, hatch or bounds
 * change clears it. EntityShape starts hidden and unselectable, and joins a layer of its view's
 * document when made visible. After painting itself on screen it draws a highlight frame that
 * follows its position and size. Its static HSV helpers brighten colors for highlighting.
 */
namespace ActionEnumeration {
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using Northwoods.Go;
    using Tordaza.BowTieXP.Data;

    /// <summary>
    /// A filled rectangle with rounded right corners whose left corners are rounded only when IsRounded is set.
    /// It is filled with a hatch, with black and yellow stripes, or with a vertical gradient.
    /// </summary>
    internal class HatchedRectangle : GoRectangle {
        /// <summary>
        /// Sub-hint under which CornerSize changes are recorded, so ChangeValue can tell them apart
        /// from base-class changes on undo and redo.
        /// </summary>
        public const int ResizeHint = 1421;

        private SizeF cornerSize = new SizeF(5, 5);
        public bool IsRounded = true;
        /// <summary>
        /// The value picks the fill in the Brush getter: any value from zero up is a real hatch
        /// style, -100 means painted stripes, and anything else (this default included) means the
        /// gradient.
        /// </summary>
        private HatchStyle hatch = (HatchStyle)(-1);
        protected Color backgroundColor = Color.White;
        protected Color foregroundColor = Color.Gray;
        protected Brush cachedBrush = null;
    
        public HatchedRectangle() {
        }

        /// <summary>The smallest size the rectangle takes, whatever bounds it is given.</summary>
        public SizeF MinimumSize = SizeF.Empty;

        /// <summary>Room the painting may take beyond the bounds (for the shadow and the pen).</summary>
        public SizeF VerticalExtraSpace = SizeF.Empty;

        /// <summary>The fill its owner shows while the rectangle is highlighted; Empty for the plain fill.</summary>
        public Color HighlightColor = Color.Empty;

        /// <summary>
        /// Inflate grows each side by the extra space, so the width gains twice its Width. For
        /// example, (0,0,100,50) with extra space (3,4) becomes (-3,-4,106,58).
        /// </summary>
        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view) {
            rect = base.ExpandPaintBounds(rect, view);
            rect.Inflate(VerticalExtraSpace.Width, VerticalExtraSpace.Height);
            return rect;
        }
    
        /// <summary>
        /// Undo and redo of a corner change go through the CornerSize setter, so the path is
        /// rebuilt as well. Every other sub-hint is left to the base class.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo) {
            if (e.SubHint == HatchedRectangle.ResizeHint) this.CornerSize = e.GetSize(undo);
            else base.ChangeValue(e, undo);
        }
    
        public virtual SizeF CornerSize {
            get { return cornerSize; }
            set {
                SizeF old = cornerSize;
                // Negative sizes and unchanged values are ignored, so they record no undoable
                // change.
                if (old != value && value.Width >= 0 && value.Height >= 0) {
                    cornerSize = value;
                    ResetPath();
                    // The old and new sizes are wrapped as rectangles to fit the change record;
                    // ChangeValue reads them back with GetSize.
                    Changed(HatchedRectangle.ResizeHint, 0, null, GoObject.MakeRect(old), 0, null, GoObject.MakeRect(value));
                }
            }
        }
    
        /// <summary>
        /// The order matters: shadow first, then stripes, then DrawPath. For stripes the brush is
        /// transparent, so DrawPath adds only the pen outline over them. The path is rebuilt for
        /// each paint and disposed afterwards.
        /// </summary>
        public override void Paint(Graphics g, GoView view) {
            GraphicsPath path = BuildPath(0, 0);
            if (this.Shadowed) {
                PaintShadow(g, view, path);
            }
            Brush brush = Brush;
            if (hatch == (HatchStyle)(-100)) {
                PaintStripes(g, path);
            }
            DrawPath(g, view, Pen, brush, path);
            path.Dispose();
        }
    
        /// <summary>
        /// The offset is applied to the graphics, the same path is filled with no pen, and the
        /// offset is then undone. Without that last step the following drawing would also be
        /// shifted.
        /// </summary>
        private void PaintShadow(Graphics g, GoView view, GraphicsPath path) {
            SizeF offset = this.GetShadowOffset(view);
            g.TranslateTransform(offset.Width, offset.Height);
            Brush brush = this.GetShadowBrush(view);
            GoShape.DrawPath(g, view, null, brush, path);
            g.TranslateTransform(-offset.Width, -offset.Height);
        }

        /// <summary>
        /// Stripes are drawn in a square rotated by -45 degrees, whose corner sits half a height
        /// left of and below the top-left point. The square's side is (H+W)/√2, which puts the
        /// rectangle's corners on the rotated square's edges. For W=100 and H=40 the side is 98 and
        /// 7 stripe slots are needed. Black stripes go at 0, 30, 60 and 90 and yellow at 15 to 105,
        /// and the overflow is clipped. Orange fills any gap left by the rounding.
        /// </summary>
        private void PaintStripes(Graphics g, GraphicsPath path) {
            double SQRT2 = System.Math.Sqrt(.5);
            g.IntersectClip(new Region(path));
            int stripeWidth = 15;     // width of the black and yellow stripes
            int size = (int)(.5 / SQRT2 * (this.Height + this.Width));
            int stripeCount = (int)System.Math.Ceiling(1.0 * size / stripeWidth);
            int x = (int)(this.Position.X - .5 * this.Height);
            int y = (int)(this.Position.Y + .5 * this.Height);
            g.TranslateTransform(x, y);
            g.RotateTransform(-45);
            g.FillRectangle(Brushes.Orange, new Rectangle(0, 0, size, size));
            for (int i = 0; i < stripeCount; i += 2) {
                g.FillRectangle(Brushes.Black, new Rectangle(i * stripeWidth, 0, stripeWidth, size));
                g.FillRectangle(Brushes.Yellow, new Rectangle((i + 1) * stripeWidth, 0, stripeWidth, size));
            }
            // Transforms are undone in reverse order. ResetClip then leaves no clip at all rather
            // than the one in force before.
            g.RotateTransform(45);
            g.TranslateTransform(-x, -y);
            g.ResetClip();
        }
    
        public override GraphicsPath MakePath() {
            return BuildPath(0, 0);
        }
    
        /// <summary>
        /// Builds a winding path from the current Bounds and CornerSize. The caller owns the
        /// returned path and must dispose it.
        /// </summary>
        public GraphicsPath BuildPath(float offsetX, float offsetY) {
            GraphicsPath p = new GraphicsPath(FillMode.Winding);
            BuildPath(p, 0, 0, this.Bounds, this.CornerSize);
            return p;
        }
    
        /// <summary>
        /// The corner is first clamped to half the rectangle: a 5x5 corner on an 8x40 rectangle
        /// becomes 4x5, giving arc diameters of 8x10. The figure is traced clockwise from the
        /// top-right arc. Lines of zero length are skipped.
        /// </summary>
        private void BuildPath(GraphicsPath path, float offsetX, float offsetY, RectangleF rect, SizeF corner) {
            if (corner.Width > rect.Width / 2) corner.Width = rect.Width / 2;
            if (corner.Height > rect.Height / 2) corner.Height = rect.Height / 2;
            float dia_width = corner.Width * 2;
            float dia_height = corner.Height * 2;
            // Corners too small to draw an arc give a plain rectangle.
            if (dia_width < 0.01f || dia_height < 0.01f) {
                path.AddRectangle(rect);
            } else {
                rect.X += offsetX;
                rect.Y += offsetY;
                float left = rect.X;
                float top = rect.Y;
                float lc = left + dia_width;       // start of left horizontal line
                float tc = top + dia_height;       // end of top vertical line
                float right = left + rect.Width - dia_width;
                float bottom = top + rect.Height - dia_height;
                float rc = left + rect.Width;
                float bc = top + rect.Height;    // ends of bottom horizontal line and right vertical line
                // An arc starting at 270 degrees and sweeping 90 is the top-right corner, going
                // from the top edge down to the right edge.
                path.AddArc(right, top, dia_width, dia_height, 270, 90);
                if (tc < bottom)
                    path.AddLine(rc, tc, rc, bottom);
                path.AddArc(right, bottom, dia_width, dia_height, 0.0F, 90.0F);
                if (this.IsRounded)
                {
                    if (lc < right)
                        path.AddLine(right, bc, lc, bc);
                }
                else
                {
                    // Without rounding, the bottom edge runs all the way to the square bottom-left
                    // corner.
                    if (left < right)
                        path.AddLine(right, bc, left, bc);
                }
                if (this.IsRounded) path.AddArc(left, bottom, dia_width, dia_height, 90, 90);
                if (this.IsRounded)
                {
                    if (tc < bottom)
                        path.AddLine(left, bottom, left, tc);
                }
                else
                {
                    // The left edge then climbs from the bottom-left corner to the square top-left
                    // corner.
                    if (top < bc)
                        path.AddLine(left, bc, left, top);
                }
                if (this.IsRounded)
                {
                    path.AddArc(left, top, dia_width, dia_height, 180, 90);
                }
            }
            // Closing the figure adds the top edge, from wherever the left side ended back to the
            // start of the top-right arc.
            path.CloseAllFigures();
        }
    
        /// <summary>
        /// Only the setter is overridden. Sizes are raised to MinimumSize: with a minimum of
        /// (20,10), a 5x30 request becomes 20x30. The brush is dropped because the gradient
        /// endpoints depend on position and height.
        /// </summary>
        public override RectangleF Bounds {
            set {
                if (value.Width < MinimumSize.Width) value.Width = MinimumSize.Width;
                if (value.Height < MinimumSize.Height) value.Height = MinimumSize.Height;
                base.Bounds = value;
                ResetBrush();
            }
        }

        /// <summary>
        /// Unlike the color setters, this clears the brush even when the value is unchanged.
        /// </summary>
        public HatchStyle Hatch {
            get { return hatch; }
            set { hatch = value; ResetBrush(); }
        }

        public Color FillColor {
            get { return backgroundColor; }
            set { Color old = backgroundColor; if (old != value) { backgroundColor = value; ResetBrush(); } }
        }

        public Color HatchColor {
            get { return foregroundColor; }
            set { Color old = foregroundColor; if (old != value) { foregroundColor = value; ResetBrush(); } }
        }

        private void ResetBrush() { cachedBrush = null; }
    
        public override Brush Brush {
            get {
                if (cachedBrush == null) {
                    Color bg = this.FillColor;
                    Color fg = this.HatchColor;
                    if (hatch >= 0) {
                        HatchBrush brush = new HatchBrush(hatch, foregroundColor, backgroundColor);
                        cachedBrush = brush;
                    } else if (hatch == (HatchStyle)(-100)) {
                        // the actual painting is done in this.Paint
                        cachedBrush = Brushes.Transparent;
                    } else {
                        // CreateGradientBrush stores the brush itself. With zero height its start
                        // and end points match, no brush is made, the getter returns null, and it
                        // tries again on the next call.
                        CreateGradientBrush(bg, fg);
                    }
                }
                return cachedBrush;
            }
            // An assigned brush stays in use until a color, hatch or bounds change clears the cache.
            set { cachedBrush = value; }
        }
    
        /// <summary>
        /// A bell shape with focus 0.5 and scale 1 puts the end color at the middle and the start
        /// color at both ends. For Y=10 and Height=40, the fill is FillColor at y 10 and 50 and
        /// HatchColor at y 30.
        /// </summary>
        protected virtual void CreateGradientBrush(Color startColor, Color endColor) {
            PointF s, p; 
            GetGradientPoints(out s, out p);
            float c, w; 
            GetGradientSigma(out c, out w);
            if (s.X != p.X || s.Y != p.Y) {
                cachedBrush = new LinearGradientBrush(s, p, startColor, endColor);
                ((LinearGradientBrush)cachedBrush).SetSigmaBellShape(c, w);
            }
        }
    
        /// <summary>
        /// Both points share x=0, so the gradient varies only vertically; subclasses may override
        /// this.
        /// </summary>
        protected virtual void GetGradientPoints(out PointF start, out PointF end) {
            start = new PointF(0, this.Position.Y);
            end = new PointF(0, this.Position.Y + this.Height);
        }
    
        protected virtual void GetGradientSigma(out float focus, out float scale) {
            focus = .5f;   // blend peaks halfway
            scale = 1;    // full blend
        }
    }

    /// <summary>
    /// Base class for diagram shapes that stand for entities.
    /// </summary>
    internal abstract class EntityShape : GoShape, IEntityHolder {
        /// <summary>
        /// Used only to find the document to join when the shape becomes visible.
        /// </summary>
        private ICollapsibleDiagramView diagramView;
        public Entity FromEntity = null;
        public Entity ToEntity = null;
        public bool IsPinned = false;
        private bool isInteractive = true;
        private bool isMouseOver = false;
        private string toolTipText = "";
        /// <summary>
        /// The highlight group is never added to a document; Paint draws it by hand.
        /// </summary>
        protected GoGroup highlightGroup;
        protected GoRoundedRectangle highlightFrame;
        public abstract string Label { get; }
    
        /// <summary>
        /// InitializeShape is virtual and runs here, before any derived constructor body, so
        /// overrides must not rely on fields set by derived constructors.
        /// </summary>
        internal EntityShape(ICollapsibleDiagramView view) {
            this.Visible = false;
            this.Selectable = false;
            diagramView = view;
            Pen = System.Drawing.Pens.Transparent;
            InitializeShape();
        }

        public bool HasEntity() { return FromEntity != null || this.ToEntity != null; }

        public virtual bool IsInteractive {
            get { return isInteractive; }
            set { isInteractive = value; }
        }

        public virtual bool AllowsLinking {
            get { return true; }
        }

        /// <summary>
        /// Turning the shape on again while it has no layer still re-runs the setter, which
        /// reattaches it. Turning it off removes it from its layer.
        /// </summary>
        public override bool Visible {
            get { return base.Visible; }
            set {
                if (base.Visible != value || (value && this.Layer == null)) {
                    base.Visible = value;
                    this.Remove();
                    if (value && diagramView != null &&
                        diagramView.View != null &&
                        diagramView.View.Document != null) {
                        this.AttachToDocument(diagramView.View.Document);
                    }
                }
            }
        }

        public virtual void InitializeShape() {
            this.Size = new SizeF(10, 10);
            this.Editable = false;
            this.Resizable = false;
            this.ResizesRealtime = true;
            highlightGroup = new GoGroup();
            highlightGroup.Selectable = false;
            highlightFrame = new GoRoundedRectangle();
            highlightFrame.Corner = new SizeF(2, 2);
            highlightGroup.Add(highlightFrame);
        }

        /// <summary>
        /// Brightness is scaled by 1.2, raised by 0.25 and capped at 1, while hue and saturation
        /// are kept. For (181,226,250) brightness 0.98 becomes 1.43, which is capped to 1.
        /// </summary>
        public static Color GetHighlightColor(bool highlighted, Color color) {
            if (!highlighted) return color;
            double hue, sat, bri;
            ToHsv(color, out hue, out sat, out bri);
            bri = bri * 1.2 + .25;
            if (bri > 1) bri = 1;
            return FromHsv(hue, sat, bri);
        }

        /// <summary>
        /// Saturation is 1 - min/max, with 0 for black. Brightness is max/255. Color.GetHue
        /// supplies the hue, which HSV shares.
        /// </summary>
        public static void ToHsv(Color color, out double hue, out double saturation, out double brightness) {
            // extract red,green,blue values and determine hue, saturation, brightness
            int max = System.Math.Max(color.R, System.Math.Max(color.G, color.B));
            int min = System.Math.Min(color.R, System.Math.Min(color.G, color.B));

            // determine hue
            hue = color.GetHue();

            // determine saturation
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);

            // determine brightness
            brightness = max / 255d;
        }

        public static Color FromHsv(double hue, double saturation, double brightness) {
            // The hue picks one of six 60-degree sectors, and the modulo sends 360 back to sector
            // 0. For hue 200.9, saturation 0.276 and brightness 1, this gives sector 3 and f≈0.35,
            // so the result is about (185, 230, 255).
            int j = System.Convert.ToInt32(System.Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - System.Math.Floor(hue / 60);

            brightness = brightness * 255;
            int v = System.Convert.ToInt32(brightness);
            int p = System.Convert.ToInt32(brightness * (1 - saturation));
            int q = System.Convert.ToInt32(brightness * (1 - (f * saturation)));
            int t = System.Convert.ToInt32(brightness * (1 - ((1 - f) * saturation)));

            // The result is always opaque; any alpha in the input color is lost.
            if (j == 0) return Color.FromArgb(255, v, t, p);
            else if (j == 1) return Color.FromArgb(255, q, v, p);
            else if (j == 2) return Color.FromArgb(255, p, v, t);
            else if (j == 3) return Color.FromArgb(255, p, q, v);
            else if (j == 4) return Color.FromArgb(255, t, p, v);
            else return Color.FromArgb(255, v, p, q);
        }

        /// <summary>
        /// Subclasses override this to choose their layer; AttachToDocument falls back to the
        /// default layer if the key is not found.
        /// </summary>
        protected virtual LayerKey DefaultLayerKey {
            get { return LayerNames.Default; }
        }

        // when this node changes, automatically add or remove it from the appropriate diagram

        internal void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject obj) {
            // A hidden shape is removed even when given a new layer.
            if (newLayer == null) this.Remove();
            else {
                if (this.Visible)
                    this.AttachToDocument(newLayer.Document);
                else this.Remove();
            }
        }

        /// <summary>
        /// Does nothing for a null document or when the shape is already on the target layer. It
        /// leaves its old layer before joining the new one.
        /// </summary>
        internal void AttachToDocument(GoDocument document) {
            if (document == null) return;
            GoLayer layer = document.Layers.Find(DefaultLayerKey);
            if (layer == null) layer = document.Layers.Default;
            if (this.Layer == layer) return;
            if (this.Layer != null) {
                this.Layer.Remove(this);
            }
            layer.Add(this);
        }

        /// <summary>
        /// UpdateHighlight runs on each paint so the frame follows moves and resizes. The frame is
        /// drawn over the shape and is skipped when printing.
        /// </summary>
        public override void Paint(Graphics g, GoView view) {
            base.Paint(g, view);
            UpdateHighlight();
            if (!view.IsPrinting) {
                highlightGroup.Paint(g, view);
            }
        }

        protected virtual void UpdateHighlight() {
            // While Initializing, the frame is left as it is.
            if (this.Initializing) return;
            highlightFrame.Position = this.Position;
            highlightFrame.Size = this.Size;
            Color outlineColor = EntityShape.GetHighlightColor(isMouseOver, Color.FromArgb(255, 181, 226, 250));
            Color normalColor = Color.FromArgb(255, 58, 214, 253);
            highlightFrame.Pen = new Pen(normalColor);
        }

        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view) {
            // Mouse-over is true only when the pointer enters this shape itself; moving to any
            // other object clears it.
            IsMouseOver = (to == this);
            return base.OnEnterLeave(from, to, view);
        }

        internal bool IsMouseOver {
            get { return isMouseOver; }
            set {
                if (value != isMouseOver) {
                    isMouseOver = value;
                    // Views are repainted only on a real change, so the highlight redraws once per
                    // enter or leave.
                    this.InvalidateViews();
                }
            }
        }

        /// <summary>
        /// These read the live keyboard state when called, not the state stored with an input
        /// event.
        /// </summary>
        protected bool IsShiftDown { get { return (Control.ModifierKeys & Keys.Shift) != 0; } }
        protected bool IsControlDown { get { return (Control.ModifierKeys & Keys.Control) != 0; } }
        protected bool IsAltDown { get { return (Control.ModifierKeys & Keys.Alt) != 0; } }

        public string ToolTipText {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        public override string GetToolTip(GoView view) {
            // An empty text falls back to the base tooltip.
            if (this.ToolTipText != "") return this.ToolTipText;
            else return base.GetToolTip(view);
        }

        protected virtual void ConfigurePen(Pen pen, float width) {
            pen.Width = width;
            pen.LineJoin = LineJoin.Round;
            pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
        }

        /// <summary>
        /// Returns a new array and leaves the input unchanged. For example, (2,3) with scale 4 and
        /// offset (10,20) becomes (18,32).
        /// </summary>
        protected PointF[] TransformPoints(PointF[] points, float scale, PointF offset) {
            PointF[] r = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++) {
                r[i].X = points[i].X * scale + offset.X;
                r[i].Y = points[i].Y * scale + offset.Y;
            }
            return r;
        }

        /// <summary>
        /// Hook with no effect here; subclasses override it to react to a click.
        /// </summary>
        public virtual void OnAppearanceChanged() { }

        /// <summary>
        /// A click on the shape (a node's button) runs it and goes no further: the shape is not
        /// selectable, so the view's click event never carries it.
        /// </summary>
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view) {
            OnAppearanceChanged();
            // Returning true marks the click as handled.
            return true;
        }
    }
}
