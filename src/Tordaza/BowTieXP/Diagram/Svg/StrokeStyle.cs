/*
 * Builds the CSS stroke declarations for an SVG style attribute. The literal "null" means no
 * stroke, and Dashed chooses between a fixed dash pattern and none.
 */
using System.Globalization;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Stroke properties
    /// From https://www.w3.org/TR/SVG/styling.html
    /// stroke
    /// stroke-opacity
    /// stroke-width
    /// </summary>
    public class StrokeStyle : IStyle
    {
        public double StrokeOpacity { get; set; } = 1;
        public string Stroke { get; set; } = "black";
        public double StrokeWidth { get; set; } = 1;
        public bool Dashed { get; set; } = false;

        public StrokeStyle()
        {
        }

        public string GetStyleString()
        {
            // The sentinel returns early, so width, opacity and dash settings are all dropped.
            if (Stroke == "null")
                return "stroke:none;";

            // The defaults give
            // stroke:black;stroke-width:1;stroke-opacity:1;stroke-dasharray:none;.
            var ret = "stroke:" + Stroke + ";stroke-width:" + StrokeWidth.ToString(CultureInfo.InvariantCulture)
              + ";stroke-opacity:" + StrokeOpacity.ToString(CultureInfo.InvariantCulture) + ";";
            // Writing none explicitly keeps a solid line even when an enclosing element sets an
            // inherited dash pattern.
            if (Dashed)
                ret += "stroke-dasharray:9,2;";
            else
                ret += "stroke-dasharray:none;";

            return ret;
        }
    }
}
