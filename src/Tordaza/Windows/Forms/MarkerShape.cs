/*
 * Draws a map pin from fixed native outlines, placed so that its bottom tip sits at Location.
 * ToLoc maps each native point by adding an offset, multiplying by Scale × 0.3 and adding
 * Location, and Paint uses it to draw a ring, a translucent white center and the tapered body in
 * Color with anti-aliasing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// This shape fits within in a 62px x 104px sized rectangle.
    /// The base of the marker (where it is anchored to the map) is at bottom-center.
    /// </summary>
    public class MarkerShape
    {
        /// <summary>
        /// Tapered body running from the ring down to the tip, in native units.
        /// </summary>
        private static PointF[] straightShape = {
                                     new PointF(3,48),
                                     new PointF(12,48),
                                     new PointF(20,56),
                                     new PointF(47,57),
                                     new PointF(54,48),
                                     new PointF(62,48),
                                     new PointF(36,103),
                                     new PointF(29,103)
                                   };
        /// <summary>
        /// Small polygon that rounds off the tip below the body.
        /// </summary>
        private static PointF[] bottom = {
                                    new PointF(29,103),
                                    new PointF(30,104),
                                    new PointF(31,105),
                                    new PointF(31,105),
                                    new PointF(32,105),
                                    new PointF(33,105),
                                    new PointF(34,105),
                                    new PointF(35,104),
                                    new PointF(36,103)
                                 };

        /// <summary>
        /// Adjust the size of the entire marker by this factor
        /// </summary>
        public float Scale { get; set; } = 1f;

        /// <summary>
        /// Where the marker should be located, using coordinates of the image
        /// for which this marker applies.
        /// </summary>
        public PointF Location { get; set; } = new Point(0, 0);


        /// <summary>
        /// Fixed factor on top of Scale, so at Scale 1 the 62-unit-wide pin spans about 18.6 target
        /// units.
        /// </summary>
        private readonly float nativeScale = 0.3f;
        /// <summary>
        /// Moves the native tip point (32.5, 105) to the origin, so Location is where the tip
        /// lands.
        /// </summary>
        private PointF nativeOffset = new PointF(-32.5f, -105);

        /// <summary>
        /// The color of the marker 
        /// </summary>
        public Color Color { get; set; } = Color.FromArgb(4, 156, 219);

        private float ToScale(float val)
        {
            return val * Scale * nativeScale;
        }

        private SizeF ToScale(float width, float height)
        {
            return new SizeF(ToScale(width), ToScale(height));
        }

        /// <summary>
        /// Native point to target coordinates, (x + offset) × Scale × 0.3 + Location; at Scale 1,
        /// (62, 48) lands 8.85 right of and 17.1 above Location.
        /// </summary>
        private PointF ToLoc(float x, float y)
        {
            return new PointF(
                ToScale(x + nativeOffset.X) + Location.X,
                ToScale(y + nativeOffset.Y) + Location.Y
            );
        }
        private PointF ToLoc(PointF p)
        {
            return ToLoc(p.X, p.Y);
        }

        private PointF[] ToLoc(PointF[] pts)
        {
            PointF[] points = new PointF[pts.Length];
            for (int i = 0; i < pts.Length; i++)
                points[i] = ToLoc(pts[i]);
            return points;
        }

        public void Paint(Graphics g)
        {

            // Nothing is drawn when Scale fails IsValidFloat or is not positive.
            if (!Scale.IsValidFloat() || Scale <= 0) return;

            using (Brush b = new SolidBrush(Color))
            {
                // The ring width scales with the marker and is 14 native units.
                using (Pen p = new Pen(b, ToScale(14)))
                {
                    using (Brush wb = new SolidBrush(Color.FromArgb(160, 255, 255, 255)))
                    {
                        RectangleF bounds = new RectangleF(
                            ToLoc(6.5f, 7), ToScale(52, 52)
                        );
                        RectangleF bounds2 = new RectangleF(
                            ToLoc(13, 13), ToScale(40, 40)
                        );

                        if (!bounds.IsValidRect()) return;
                        if (!bounds2.IsValidRect()) return;

                        SmoothingMode sm = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.AntiAlias;

                        // The white disc (radius 20) is drawn first, so the ring, whose inner edge
                        // lies at radius 19, covers its rim.
                        g.FillEllipse(wb, bounds2);

                        g.DrawEllipse(p, bounds);

                        g.FillPolygon(b, ToLoc(straightShape));

                        g.FillPolygon(b, ToLoc(bottom));

                        // Restore the caller's smoothing mode so later drawing is unaffected.
                        g.SmoothingMode = sm;
                    }
                }
            }
        }



    }
}
