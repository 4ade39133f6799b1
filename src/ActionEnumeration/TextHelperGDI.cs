/*
 * Turns a BowTieFont into a family, a size in points and bold and italic flags, and measures
 * strings for text layout. Layout code calls the abstract TextMeasurer through its one
 * MeasureString method. GdiTextMeasurer fulfils that method with a Graphics object passed in at
 * construction. TryGetFontParts reads an attached Windows font directly, or otherwise parses the
 * font string with a regex and rescales its size to points.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using Tordaza.BowTieXP.Data;
using Font = System.Drawing.Font;

namespace ActionEnumeration {
    internal abstract class TextMeasurer {
        public abstract SizeF MeasureString(string cString, BowTieFont cFont);

        /// <summary>
        /// Fallback font: Arial at size 8, with both boolean flags false.
        /// </summary>
        internal static readonly BowTieFont DefaultFont =
            new BowTieFont("Arial", 8f, false, false);

        // precompiled regex matcher for converting GDI font strings to our smaller subset of attributes
        private static readonly Regex FontPattern = new Regex(@"^(.+), (\d+\.?\d*)(px|pt), style=(.*)$");

        // convert GDI font string to objects. Exists to allow us to use GDI+ like Font and FontString strings.
        public static bool TryGetFontParts(BowTieFont font, out string family, out float size, 
                                           out bool bold, out bool italic) {
            // An attached Windows font wins, and the font string is not read; SizeInPoints means
            // the size is already in points.
            if (font.WindowsFont != null) {
                var winFont = font.WindowsFont;
                family = winFont.FontFamily.Name;
                size = winFont.SizeInPoints;
                bold = winFont.Style.HasFlag(System.Drawing.FontStyle.Bold);
                italic = winFont.Style.HasFlag(System.Drawing.FontStyle.Italic);
                return true;
            } else {
                // Without a Windows font the result rests on the font string matching FontPattern;
                // a mismatch returns false.
                return ConvertFontStringToBowTieFont(font.FontString, out family, 
                                                     out size, out bold, out italic);
            }
        }

        // converts a font string, i.e. the formatted Font string into something we can use.
        private static bool ConvertFontStringToBowTieFont(string fontString, out string family, 
                                                          out float size, out bool bold, out bool italic) {
            // Outputs are set first so that on a false return they hold null, 0 and false.
            family = null;
            size = 0;
            bold = italic = false;

            var match = FontPattern.Match(fontString);
            if(!match.Success) return false;

            var groups = match.Groups;
            family = groups[1].Value;
            var sameValue = groups[2].Value;
            var units = groups[3].Value;
            var styles = groups[4].Value;
            // Invariant culture makes "8.25" parse with a dot whatever the thread culture is. The
            // size is then rescaled in place, and an unknown unit fails the whole parse.
            if(!float.TryParse(sameValue, System.Globalization.NumberStyles.Float, 
                               System.Globalization.CultureInfo.InvariantCulture, out size)
                || !ConvertUnitsToPoints(units, ref size)) {
                return false;
            }

            // Style tokens are split on spaces and commas and matched exactly and
            // case-sensitively. "style=B, i" sets both flags; "style=Bold" sets neither.
            var arrStyles = styles.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            bold = Array.IndexOf(arrStyles, "B") >= 0; // B = bold
            italic = Array.IndexOf(arrStyles, "i") >= 0; // i = italics
            return true;
        }

        /// <summary>
        /// Converts through inches and then multiplies by 72 points per inch: 12px becomes 0.125in
        /// and then 9pt, and 25.4mm becomes 1in and then 72pt. An unknown unit returns false and
        /// leaves the value unchanged.
        /// </summary>
        private static bool ConvertUnitsToPoints(string units, ref float sameValue) {
            if(units == "pt") { return true; } // no change
            float valueInInches;
            switch(units) {
                case "pixel":
                case "px":      // 1px == 1/96th of 1in
                    valueInInches = sameValue / 96f;
                    break;
                case "dpi":     // there are 300 dots per inch
                    valueInInches = sameValue / 300f;
                    break;
                case "mm":
                    valueInInches = sameValue / 25.4f;
                    break;
                case "in":
                    valueInInches = sameValue;
                    break;
                default:
                    return false;
            }

            sameValue = valueInInches * 72f; 
            return true;
        }
    }

    internal sealed class GdiTextMeasurer : TextMeasurer {
        private readonly Graphics graphics;

        public GdiTextMeasurer(Graphics g) {
            this.graphics = g;
        }

        public override SizeF MeasureString(string cString, BowTieFont font) {
            
            // Null or empty text gives a zero size without touching Graphics; otherwise only
            // font.WindowsFont is used for measuring.
            return string.IsNullOrEmpty(cString) ? new SizeF(0, 0) 
                 : graphics.MeasureString(cString, font.WindowsFont);
        }
    }
}
