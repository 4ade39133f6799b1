using System;
using System.Drawing;
using System.Globalization;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A font as the case file stores it: family, size in points, bold and italic, written as its
    /// FontString "family;size;bold;italic". Converts to and from System.Drawing.Font.
    /// </summary>
    public partial class BowTieFont
    {
        /// <summary>
        /// Fields are readonly, so a BowTieFont never changes after construction.
        /// </summary>
        private readonly string family;
        private readonly float size;
        private readonly bool bold;
        private readonly bool italic;
        private Font windowsFont;

        public BowTieFont(string family, float size, bool bold, bool italic)
        {
            this.family = family;
            this.size = size;
            this.bold = bold;
            this.italic = italic;
        }

        /// <summary>
        /// Reads a FontString as FontString writes it.
        /// </summary>
        public BowTieFont(string fontString)
        {
            string[] parts = fontString.Split(';');
            if (parts.Length != 4)
                throw new FormatException("Not a font string: " + fontString);
            family = parts[0];
            // Invariant culture on both read and write keeps the decimal point a dot, e.g. 9.75,
            // whatever the machine's locale.
            size = float.Parse(parts[1], CultureInfo.InvariantCulture);
            bold = bool.Parse(parts[2]);
            italic = bool.Parse(parts[3]);
        }

        public string FontString
        {
            get
            {
                // E.g. Arial, 9.75 pt, bold: "Arial;9.75;True;False".
                return string.Join(";", family, size.ToString(CultureInfo.InvariantCulture), bold.ToString(), italic.ToString());
            }
        }

        public Font WindowsFont
        {
            get
            {
                // Built on first use and then reused. The fields never change, so the cached Font
                // always matches them.
                if (windowsFont == null)
                {
                    FontStyle style = FontStyle.Regular;
                    if (bold)
                        style |= FontStyle.Bold;
                    if (italic)
                        style |= FontStyle.Italic;
                    windowsFont = new Font(family, size, style, GraphicsUnit.Point);
                }
                return windowsFont;
            }
        }

        public static implicit operator Font(BowTieFont font)
        {
            return font == null ? null : font.WindowsFont;
        }

        public static implicit operator BowTieFont(Font font)
        {
            // SizeInPoints rather than Size, since the Font may use another unit; WindowsFont
            // rebuilds it in points.
            return font == null ? null : new BowTieFont(font.FontFamily.Name, font.SizeInPoints, font.Bold, font.Italic);
        }
    }
}
