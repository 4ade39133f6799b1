/*
 * Produces the CSS fill declarations for an SVG style attribute. The literal string "null" in Fill
 * means no fill, and it is also the default.
 */
using System.Globalization;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Fill properties
    /// From https://www.w3.org/TR/SVG/styling.html
    /// fill
    /// fill-opacity
    /// </summary>
    public class FillStyle : IStyle
    {
        public string Fill { get; set; } = "null";
        public double FillOpacity { get; set; } = 1;
        public FillStyle()
        {
        }

        public string GetStyleString()
        {
            if (Fill == "null")
                return "fill:none;";

            // Opacity 0.5 prints as 0.5 under any system culture, giving for example
            // fill:red;fill-opacity:0.5;.
            return "fill:" + Fill + ";fill-opacity:" + FillOpacity.ToString(CultureInfo.InvariantCulture) + ";";
        }
    }
}
