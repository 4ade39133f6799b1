/*
 * Static drawing helpers: one draws a rectangle's four edges in two pens, the other scales a
 * color's RGB channels by a 0–255 factor.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ActionEnumeration
{
    sealed class BorderPainter
    {
        public static void DrawBorderLines(Graphics graphics, Pen penLeftTop, Rectangle bounds, Pen penRightBottom)
        {
            // The first pen draws the bottom and right edges.
            graphics.DrawLine(penLeftTop, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
            graphics.DrawLine(penLeftTop, bounds.Right, bounds.Bottom, bounds.Right, bounds.Top);

            // The second pen draws the top and left edges, each one pixel short of the corner the
            // first pen already painted.
            graphics.DrawLine(penRightBottom, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
            graphics.DrawLine(penRightBottom, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top);
        }
        public static Color ScaleColor(int d, Color color)
        {
            // Integer math scales each channel by d/255 and keeps alpha, e.g. R=200 with d=128
            // gives 25600/255 = 100; d must stay within 0..255 or FromArgb gets an out-of-range
            // channel.
            int diff = color.R * d / 255;
            int newG = color.G * d / 255;
            int newB = color.B * d / 255;
            return Color.FromArgb(color.A, diff, newG, newB);
        }
    }
}
