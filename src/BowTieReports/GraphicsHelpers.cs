/*
 * Shared GDI+ drawing helpers: a filled and bordered rectangle whose brush and pen switch when
 * selected, text measurement rounded up to whole pixels, and a closed path with its right-hand
 * corners cut off. The brushes and pens are static fields created once, so every call shares the
 * same instances. OverlayBrush is public for callers to use directly.
 */
using System;
using System.Drawing;

namespace BowTieReports {
    internal sealed class GraphicsHelpers {
        private static Brush cellBrush = new SolidBrush(Color.FromArgb(248, 248, 248));
        /// <summary>
        /// Inset alignment draws the stroke inside the rectangle's bounds rather than centered on
        /// its edge.
        /// </summary>
        private static Pen cellPen = new Pen(Color.FromArgb(240, 240, 240)) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset };
        private static Pen cellSelectedPen = new Pen(Color.LightGray) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset };
        private static Brush cellSelectedBrush = new SolidBrush(Color.LightGray);
        /// <summary>
        /// Alpha 240 of 255 gives a nearly opaque white.
        /// </summary>
        public static Brush OverlayBrush = new SolidBrush(Color.FromArgb(240, 255, 255, 255));

        /// <summary>
        /// Draw row/column heading, with or without border
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="r">Rectangle</param>
        /// <param name="selected">To draw heading with or without selected pen/brush</param>
        public static void DrawSelectableRectangle(Graphics g, Rectangle r, bool selected = false) {
            Brush brush = cellBrush;
            Pen pen = cellPen;
            if (selected) {
                brush = cellSelectedBrush;
                pen = cellSelectedPen;
            }
            // The fill comes before the border so the border is painted on top of it.
            g.FillRectangle(brush, r);
            g.DrawRectangle(pen, r);
        }

        public static Size MeasureTextSize(Graphics g, string text, Font font) {
            // for measuring text size
            Size size = new Size(0, 0);
            // Null or empty text returns 0 by 0 without calling MeasureString.
            if (text != null && text.Length > 0) {
                SizeF sizef = g.MeasureString(text, font);
                // Ceiling rounds fractional sizes up, so a width of 12.2 becomes 13 rather than a
                // smaller value that could clip the text.
                size.Width = Convert.ToInt32(Math.Ceiling(sizef.Width));
                size.Height = Convert.ToInt32(Math.Ceiling(sizef.Height));
            }


            return size;
        }

        public static Size MeasureTextSize(Graphics g, string text, Font font, int maxWidth, StringFormat format) {
            // for measuring text size
            Size size = new Size(0, 0);
            if (text != null && text.Length > 0) {
                // The maxWidth limit makes the text wrap, so the height grows with the number of
                // lines.
                SizeF sizef = g.MeasureString(text, font, maxWidth, format);
                size.Width = Convert.ToInt32(Math.Ceiling(sizef.Width));
                size.Height = Convert.ToInt32(Math.Ceiling(sizef.Height));
            }


            return size;
        }

        public static Size MeasureTextSize(Graphics g, string text, Font font, int maxWidth) {
            // Delegates with a default StringFormat.
            return MeasureTextSize(g, text, font, maxWidth, new StringFormat());
        }

        /// <summary>
        /// Create rectangle path with cut-off right-hand corners
        /// </summary>
        /// <param name="r">Rectangle</param>
        /// <param name="radius">Size of the cut-off corners</param>
        /// <returns></returns>
        public static System.Drawing.Drawing2D.GraphicsPath CreateChamferedRectPath(RectangleF r, int radius) {
            
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            // When the width does not exceed the radius, a plain rectangle is added, with
            // coordinates rounded to whole pixels by Rectangle.Round.
            if (r.Width <= radius) {
                path.AddRectangle(System.Drawing.Rectangle.Round(r));
            } else {
                path.AddLine(r.X, r.Y + r.Height, r.X, r.Y); // Line - west side, rising
                path.AddLine(r.X, r.Y, r.X + r.Width - radius, r.Y); // Line - roof, going east
                // For r = (0,0,100,40) and radius 10, the roof ends at (90,0) and this cut reaches
                // (100,10). The east side then runs to (100,30), the next cut goes to (90,40), and
                // the bottom returns to (0,40).
                path.AddLine(r.X + r.Width - radius, r.Y, r.X + r.Width, r.Y + radius); // Line - north-east corner cut
                path.AddLine(r.X + r.Width, r.Y + radius, r.X + r.Width, r.Y + r.Height - radius); // Line, east side, descending
                path.AddLine(r.X + r.Width, r.Y + r.Height - radius, r.X + r.Width - radius, r.Y + r.Height); // Line - south-east corner cut
                path.AddLine(r.X + r.Width - radius, r.Y + r.Height, r.X, r.Y + r.Height);                                    
            }

            // CloseFigure joins the last point back to the first so the path forms a closed shape
            // for filling.
            path.CloseFigure();
            return path;
                                                             
        }


    }
}
