using DocumentFormat.OpenXml.Wordprocessing;
using Font = System.Drawing.Font;

namespace Ralnono.OpenXml.Docx
{
    /// <summary>
    /// Pairs a report font with the document style text in that font is given.
    /// </summary>
    internal class FontStyleMapEntry
    {
        public FontStyleMapEntry(Font font, Style style)
        {
            Font = font;
            Style = style;
        }

        public Font Font { get; }

        public Style Style { get; }
    }
}
