/*
 * Draws a symbol of a red-to-dark-red gradient circle with a white polygon and a small white
 * circle over it, placed at an origin and scaled. All shapes are given in design units, where the
 * circle is 140 across, and mapped by the Transform overloads as point times scale plus offset.
 * DrawSymbol builds fresh pens and brushes through CreatePens on each call and disposes them
 * before returning, so the pen and brush fields hold usable objects only during that call.
 */
using System.Drawing;

namespace ActionEnumeration {
    internal sealed class SymbolPainter {
        System.Drawing.Color outlineColor;
        System.Drawing.Color borderColor;

        public SymbolPainter() {}

        System.Drawing.Pen outlinePen;
        System.Drawing.Pen borderPen;
        System.Drawing.Brush whiteBrush;
        System.Drawing.Brush gradientBrush;

        private void CreatePens(bool printing) {
            outlineColor = System.Drawing.Color.Black;
            borderColor = System.Drawing.Color.FromArgb(172, 168, 153);

            if (printing) {
                outlinePen = new System.Drawing.Pen(outlineColor);
                whiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                borderPen = new System.Drawing.Pen(borderColor);
            }
            else {
                outlinePen = new System.Drawing.Pen(outlineColor);
                whiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                borderPen = new System.Drawing.Pen(borderColor);
            }
            // Pen widths stay at 0.2 whatever scale DrawSymbol is given, so outlines do not grow
            // with the symbol.
            outlinePen.Width = 0.2f;
            borderPen.Width = 0.2f;
            borderPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            outlinePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        }

        /// <summary>
        /// With scale 0.1 and origin (10,20) the circle is drawn at (10,20) with diameter 14, the
        /// polygon starts at (15.9,21.3) and is 2.8 wide by 7 tall, and the small circle sits at
        /// (15.9,29.3) with diameter 2.5.
        /// </summary>
        public void DrawSymbol(System.Drawing.Graphics graphics, Northwoods.Go.GoView view, bool printing, PointF origin, float scale) {
            CreatePens(printing);
            PointF b = Transform(new PointF(0f, 0f), scale, origin);
            float f = 140f * scale;
            // The gradient brush depends on the scaled size, so it is made here per call instead
            // of in CreatePens.
            gradientBrush = GradientBrushes.CreateTwoColorBrush(f, Color.Red, Color.DarkRed);
            Northwoods.Go.GoShape.DrawEllipse(graphics, view, borderPen, gradientBrush, b.X, b.Y, f, f);
            // The polygon's design offset of (59,13) from the circle's corner is scaled before
            // use, so its position inside the circle holds at any scale.
            float d = 59f * scale;
            float e = 13f * scale;
            b = new PointF(origin.X + d, origin.Y + e);
            PointF[] k = Transform(exclamationPoints, scale, b);
            Northwoods.Go.GoShape.DrawPolygon(graphics, view, borderPen, whiteBrush, k);
            // The small circle starts 80 design units below the polygon's own origin, below the
            // polygon's lowest point at 70.
            PointF p = Transform(new PointF(0f, 80f), scale, b);
            f = 25f * scale;
            Northwoods.Go.GoShape.DrawEllipse(graphics, view, borderPen, whiteBrush, p.X, p.Y, f, f);
            gradientBrush.Dispose();
            outlinePen.Dispose();
            borderPen.Dispose();
            whiteBrush.Dispose();
        }

        /// <summary>
        /// Design-unit outline spanning x 0 to 28 and y 0 to 70, with the first point repeated at
        /// the end to close it.
        /// </summary>
        System.Drawing.PointF[] exclamationPoints = new PointF[]{
            new PointF(8f,0),
            new PointF(20f,0),
            new PointF(23f,1),
            new PointF(25f,2),
            new PointF(27f,4),
            new PointF(28f,6),
            new PointF(28f,15),
            new PointF(16f,63),
            new PointF(14f,70),
            new PointF(12f,70),
            new PointF(10f,63),
            new PointF(0,16),
            new PointF(0,6),
            new PointF(1,4),
            new PointF(3,2),
            new PointF(5,1),
            new PointF(8,0)
        };

        /// <summary>
        /// Returns a new array, leaving the shared point array unchanged between calls.
        /// </summary>
        private PointF[] Transform(PointF[] points, float scale, PointF offset) {
            PointF[] result = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++) result[i] = Transform(points[i], scale, offset);
            return result;
        }

        private PointF Transform(PointF point, float scale, PointF offset) {
            PointF result;
            result = new PointF() {
                X = point.X * scale + offset.X,
                Y = point.Y * scale + offset.Y
            };
            return result;
        }

    }
}
