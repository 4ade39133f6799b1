using System.Drawing;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{
    /// <summary>
    /// A small callout-shaped icon.
    /// </summary>
    internal sealed class TagIcon
    {
        /// <summary>
        /// The outline is laid out on a 14-unit grid, so at 0.65 the icon is 9.1 pixels across.
        /// </summary>
        private readonly float scale = 0.65f;

        /// <summary>
        /// The last point repeats the first, so the outline returns to its start.
        /// </summary>
        private readonly Point[] outline = new[]{
            new Point(0,1),
            new Point(14,1),
            new Point(14,9),
            new Point(8,9),
            new Point(1,14),
            new Point(3,9),
            new Point(0,9),
            new Point(0,1) };
        public TagIcon()
        {
        }

        /// <summary>
        /// Image size in pixels. By default the image should always be square.
        /// </summary>
        public SizeF IconSize
        {
            get { return new SizeF(scale * 14, scale * 14); }
        }

        /// <summary>
        /// Draw the image. Makes no assumptions about prior setup of the graphic context.
        /// </summary>
        /// <param name="graphics">The graphic context.</param>
        /// <param name="position">Image drawing position.</param>
        public void Draw(Graphics graphics, PointF position)
        {
            // The caller's smoothing mode is restored after drawing, so the context is left as it
            // was found.
            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            using (var path = new GraphicsPath())
            using (var pen = new Pen(Color.FromArgb(120, 120, 120), 0.66f))
            using (var brush = new SolidBrush(Color.FromArgb(237, 200, 126)))
            {
                pen.Alignment = PenAlignment.Outset;

                PointF[] points = ScalePoints(outline, scale, position);
                path.StartFigure();
                path.AddLines(points);
                path.CloseFigure();

                graphics.FillPath(brush, path);
                graphics.DrawPath(pen, path);
            }

            graphics.SmoothingMode = previousSmoothingMode;
        }

        protected PointF[] ScalePoints(Point[] source, float scale, PointF offset)
        {
            PointF[] points = new PointF[source.Length];

            for (int i = 0; i < source.Length; i++)
            {
                // For example, the point (14,9) drawn at position (10,20) maps to (19.1, 25.85).
                points[i].X = (source[i].X * scale) + offset.X;
                points[i].Y = (source[i].Y * scale) + offset.Y;
            }

            return points;
        }
    }
}
