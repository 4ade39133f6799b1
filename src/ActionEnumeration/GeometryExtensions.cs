using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{
    /// <summary>
    /// This class defines extensions methods of .NET framework types in order to simplify code.
    /// </summary>
    public static class GeometryExtensions
    {
        /// <summary>
        /// This shared 1x1 bitmap only gives MeasureText a Graphics to measure with; nothing is
        /// drawn on it.
        /// </summary>
        private static readonly Bitmap PrivateSizeMeasureBitmap = new Bitmap(1, 1);

        #region Type conversions: Int32, Size, Point, Rectangle

        /// <summary>
        /// Convert this float value to Int32.
        /// </summary>
        /// <param name="floatValue">Float value to be converted to Int32.</param>
        /// <returns>Float value converted to Int32.</returns>
        public static Int32 RoundToInt(this float floatValue)
        {
            // Convert.ToInt32 rounds halves to even, so 2.5f gives 2 and 3.5f gives 4. NaN, or a
            // value beyond the Int32 range, throws OverflowException.
            return Convert.ToInt32(floatValue);
        }

        /// <summary>
        /// Convert specified SizeF to Size structure.
        /// </summary>
        /// <param name="sizeF">Specified floating point size to be converted.</param>
        /// <returns>Size structure with values from specified SizeF struct casted to Int32.</returns>
        public static Size ToRoundedSize(this SizeF sizeF) { return new Size(sizeF.Width.RoundToInt(), sizeF.Height.RoundToInt()); }

       /// <summary>
       /// Multiply specified size by specified floating point scale factor.
       /// </summary>
       /// <param name="size">Size to be multiplied.</param>
       /// <param name="scale">Scale factor.</param>
       /// <returns>Scaled size.</returns>
        public static Size Scale(this Size size, float scale) { return new Size((size.Width * scale).RoundToInt(), (size.Height * scale).RoundToInt()); }
        /// <summary>
        /// Unlike the Size overload, this keeps fractions and does no rounding.
        /// </summary>
        public static SizeF Scale(this SizeF size, float scale) { return new SizeF((size.Width * scale), (size.Height * scale)); }

        /// <summary>
        /// Convert specified point to Point structure.
        /// </summary>
        /// <param name="pointF">Specified floating point coordinates to be converted.</param>
        /// <returns>Point structure with values from specified PoingF struct casted to Int32.</returns>
        public static Point ToPoint(this PointF pointF) { return new Point(pointF.X.RoundToInt(), pointF.Y.RoundToInt()); }
        public static PointF ToPointF(this Point point) { return new PointF(point.X, point.Y); }

        /// <summary>
        /// Convert specified rectangle to Rectangle struct.
        /// </summary>
        /// <param name="rectF">Rectangle to be converted.</param>
        /// <returns>Rectangle structure with values from specified RectangleF struct casted to Int32.</returns>
        public static Rectangle ToRectangle(this RectangleF rectF) { return new Rectangle(rectF.Location.ToPoint(), rectF.Size.ToSize()); }

        #endregion

        #region 2D mesures, converters and mappings

        public static Size MeasureText(this string text, Font font, float maximumWidht = -1)
        {
            Size size = new Size(0, 0);
            // Null or empty text yields 0 by 0 without creating a Graphics.
            if (text != null && text.Length > 0)
            {
                SizeF sizeF;
                using (Graphics graphics = Graphics.FromImage(PrivateSizeMeasureBitmap))
                {
                    // Pixel units make the returned Size come out in pixels whatever the bitmap's
                    // default unit is.
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    // The default width of -1 rounds to -1 and is passed as the layout width. A
                    // positive width wraps the text to that many pixels.
                    sizeF = graphics.MeasureString(text, font, maximumWidht.RoundToInt(), StringFormat.GenericDefault);
                }
                // Fractional pixel sizes are rounded half to even, the same as RoundToInt.
                size.Width = Convert.ToInt32(sizeF.Width);
                size.Height = Convert.ToInt32(sizeF.Height);
            }
            return size;
        }

        /// <summary>
        /// Returns a specified point scaled by specified zoom.
        /// </summary>
        /// <param name="point">Point to be scaled.</param>
        /// <param name="zoom">Zoom factor.</param>
        /// <returns>Point scaled by specified zoom.</returns>
        public static PointF Scale(this PointF point, float zoom) { return new PointF(point.X * zoom, point.Y * zoom); }

        /// <summary>
        /// Returns a specified point array scaled by specified zoom.
        /// </summary>
        /// <param name="points">Points to be scaled.</param>
        /// <param name="zoom">Zoom factor.</param>
        /// <returns>Points array scaled by specified zoom.</returns>
        public static PointF[] Scale(this PointF[] points, float zoom)
        {
            // A new array is returned and the input is left unchanged. A null array throws
            // NullReferenceException.
            PointF[] returns = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++) returns[i] = Scale(points[i], zoom);
            return returns;
        }

        /// <summary>
        /// Returns a specified point scaled by specified zoom.
        /// </summary>
        /// <param name="point">Point to be scaled.</param>
        /// <param name="zoom">Zoom factor.</param>
        /// <returns>Point scaled by specified zoom.</returns>
        public static Point Scale(this Point point, float zoom) { return new Point((point.X * zoom).RoundToInt(), (point.Y * zoom).RoundToInt()); }

        /// <summary>
        /// Returns a specified scaled point array.
        /// </summary>
        /// <param name="points">Points to be scaled.</param>
        /// <param name="zoom">Zooming factor.</param>
        /// <returns>Scaled array of points.</returns>
        public static Point[] Scale(this Point[] points, float zoom)
        {
            Point[] returns = new Point[points.Length];
            for (int i = 0; i < points.Length; i++) returns[i] = Scale(points[i], zoom);
            return returns;
        }

        /// <summary>
        /// Add two Points resulting in a new composed point.
        /// </summary>
        /// <param name="origin">Origin point.</param>
        /// <param name="point">Point to be added.</param>
        /// <returns>New point resulting from addition of two given points.</returns>
        public static PointF Offset(this PointF origin, PointF point) { return new PointF(origin.X + point.X, origin.Y + point.Y); }
        /// <summary>
        /// Add each specific point of PointF array with given offset.
        /// </summary>
        /// <param name="points">PointF array.</param>
        /// <param name="offset">Offset instance.</param>
        /// <returns>Array composed by resulting points.</returns>
        public static PointF[] Offset(this PointF[] points, PointF offset)
        {
            // Each point is moved by the same amount; for example, (1,2) offset by (10,20) gives
            // (11,22).
            PointF[] resultingBoundaries = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++) resultingBoundaries[i] = Offset(points[i], offset);
            return resultingBoundaries;
        }
        /// <summary>
        /// Add each specific point of PointF array with given offset.
        /// </summary>
        /// <param name="points">PointF array.</param>
        /// <param name="offset">Offset instance.</param>
        /// <returns>Array composed by resulting points.</returns>
        public static PointF[] Offset(this PointF[] points, Point offset)
        {
            return Offset(points, offset.ToPointF());
        }

        public static GraphicsPath RoundedRectanglePath(this RectangleF rectangle, float arcSize)
        {
            // The caller owns the returned path and must dispose it.
            GraphicsPath graphicsPath = new GraphicsPath();

            PointF at = rectangle.Location;
            SizeF size = rectangle.Size;

            // arcSize is the diameter of each corner arc, so the corner radius is arcSize / 2. The
            // arcs run clockwise from the top-left corner, and AddArc joins them with the straight
            // sides.
            graphicsPath.AddArc(at.X, at.Y, arcSize, arcSize, 180, 90);
            graphicsPath.AddArc(at.X + size.Width - arcSize, at.Y, arcSize, arcSize, 270, 90);
            graphicsPath.AddArc(at.X + size.Width - arcSize, at.Y + size.Height - arcSize, arcSize, arcSize, 0, 90);
            graphicsPath.AddArc(at.X, at.Y + size.Height - arcSize, arcSize, arcSize, 90, 90);
            // CloseFigure adds the left side, from the last arc back to the first.
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        #endregion
    }
}
