using System.Drawing;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// Checks that geometry can be drawn: finite numbers, and sizes above zero.
    /// </summary>
    public static class DrawingValidity
    {
        public static bool IsValidFloat(this float value) => !float.IsNaN(value) && !float.IsInfinity(value);

        public static bool IsValidSize(this SizeF size) => size.Width.IsValidFloat() && size.Height.IsValidFloat() && size.Width > 0 && size.Height > 0;

        public static bool IsValidRect(this RectangleF rect) => rect.X.IsValidFloat() && rect.Y.IsValidFloat() && rect.Size.IsValidSize();
    }
}
