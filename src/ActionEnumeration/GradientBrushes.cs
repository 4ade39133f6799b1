/*
 * Builds vertical linear gradient brushes spanning a given height: one fades from an outer color
 * to an inner band and back, the other runs straight from a start color to an end color.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace ActionEnumeration
{
    static class GradientBrushes
    {
        public static System.Drawing.Drawing2D.LinearGradientBrush CreateGradientBrush(float height, System.Drawing.Color outerColor, System.Drawing.Color innerColor)
        {
            // The 90-degree angle runs the gradient top to bottom, and height is truncated to an
            // int.
            LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(new Point(0, 0), new Size(100, (int)height)), outerColor, innerColor, 90F);

            ColorBlend blend = new ColorBlend(4);
            blend.Colors = new Color[] { outerColor, innerColor, innerColor, outerColor };
            // Inner color holds solid across the middle fifth; for height 50 that is rows 20 to
            // 30.
            blend.Positions = new float[] { 0.0f, .40f, .60f, 1.0f };

            brush.InterpolationColors = blend;
            return brush;
        }

        public static System.Drawing.Drawing2D.LinearGradientBrush CreateTwoColorBrush(float height, System.Drawing.Color startColor, System.Drawing.Color endColor)
        {
            LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(new Point(0, 0), new Size(100, (int)height)), startColor, endColor, 90F);

            ColorBlend blend = new ColorBlend(2);
            blend.Colors = new Color[] { startColor, endColor };
            blend.Positions = new float[] { 0.0f, 1.0f };

            brush.InterpolationColors = blend;

            return brush;
        }
    }
}
