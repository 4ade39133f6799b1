using System;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Font properties
    /// From https://www.w3.org/TR/SVG/styling.html
    /// font-family
    /// font-size
    /// font-style
    /// font-weight
    /// letter-spacing
    /// word-spacing
    /// fill
    /// fill-opacity
    /// stroke
    /// stroke-width
    /// </summary>
    public class FontStyle : IStyle
    {
        public string Style { get; set; } = "normal"; // [ "normal" | "italic" | "oblique" ] normal | italic | oblique

        public string Weight { get; set; } = "normal"; // [ normal | bold | bolder | lighter ] normal | bold ...

        public float Size { get; set; } = 10; // [ 'font-size' ] <absolute-size> | <relative-size> | <length> | <percentage> | inherit

        public double LineHeight { get; set; } = 1.25; // [ 'line-height' ] normal | <number> | <length> | <percentage> | inherit

        public string Family { get; set; } = "Arial"; // [ [ <family-name> | <generic-family> ] [, <family-name>| <generic-family> ]* ] | inherit

        public string LetterSpacing { get; set; } = "normal"; // [ 'letter-spacing' ] normal | <length> | inherit

        public string WordSpacing { get; set; } = "normal"; // [ 'word-spacing' ] normal | <length> | inherit

        public string Fill { get; set; } = "black"; // [ 'fill' ] <paint>

        public double FillOpacity { get; set; } = 1; // ['fill-opacity' ]<opacity-value>

        public string Stroke { get; set; } = "null"; // [ 'stroke' ] <paint>

        public double StrokeWidth { get; set; } = 1; // [ 'stroke-width' ] <length-percentage> | <number>

        public FontStyle()
        {
        }

        public string GetStyleString()
        {
            // Numbers are formatted invariantly so a comma-decimal culture cannot break the style,
            // e.g. Size 10.5 stays "10.5".
            return "font-style:" + Style + ";font-weight:" + Weight + ";font-size:" + Size.ToStringInv() + ";line-height:" + LineHeight.ToStringInv() +
              ";font-family:" + Family + ";letter-spacing:" + LetterSpacing + ";word-spacing:" + WordSpacing +
              ";fill:" + Fill + ";fill-opacity:" + FillOpacity.ToStringInv() + ";stroke:" + Stroke + ";stroke-width:" + StrokeWidth.ToStringInv() + ";";
        }

        public BowTieFont GetAsBowTieFont()
        {
            // Any weight other than "normal" counts as bold, even "lighter". Only "italic" counts
            // as italic, so "oblique" maps to upright. Case and surrounding spaces are ignored.
            return new BowTieFont(this.Family, this.Size, !this.Weight.Trim().Equals("normal", StringComparison.OrdinalIgnoreCase), this.Style.Trim().Equals("italic", StringComparison.OrdinalIgnoreCase));
        }

        public void SetFrom(BowTieFont src, System.Drawing.Color color)
        {
            // apply the saved font to this style
            if (src == null) return;

            // If the font parts cannot be read, the style stays unchanged.
            if (!TextMeasurer.TryGetFontParts(src, out var family, out var size, out var isBold, out var isItalic))
            {
                return;
            }

            this.Family = family;
            this.Size = size;

            // Bold and italic are only ever set, never cleared, so a style already bold stays bold
            // for a regular saved font.
            if (isBold) this.Weight = "bold";

            if (isItalic) this.Style = "italic";

            // Pure black, including Color.Empty, keeps the current fill, which defaults to black.
            // Alpha is not considered.
            if (color.R > 0 || color.G > 0 || color.B > 0)
                this.Fill = color.ToSvgRgb();
        }
    }
}
