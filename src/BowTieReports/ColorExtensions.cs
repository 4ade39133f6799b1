/*
 * Extension that lightens or darkens a color by a signed factor and keeps its alpha unchanged.
 */
using System.Drawing;

namespace BowTieReports
{
    public static class ColorExtensions
    {
        public static Color AdjustBrightness(this Color color, float lighterFactor)
        {
            var red = (float)color.R;
            var green = (float)color.G;
            var blue = (float)color.B;

            // A negative factor darkens by scaling each channel: -0.25 becomes 0.75, so red 200
            // becomes 150.
            if (lighterFactor < 0)
            {
                lighterFactor = 1 + lighterFactor; // convert to positive value
                red *= lighterFactor;
                green *= lighterFactor;
                blue *= lighterFactor;
            }
            else
            {
                // A positive factor moves each channel toward 255: red 100 at 0.5 gives 177.5,
                // truncated to 177.
                red = (255 - red) * lighterFactor + red;
                green = (255 - green) * lighterFactor + green;
                blue = (255 - blue) * lighterFactor + blue;
            }

            return Color.FromArgb((int)color.A, (int)red, (int)green, (int)blue);
        }
    }
}
