using System.Drawing;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A short and a long text with the colours to show them in (e.g. the online status of a
    /// system).
    /// </summary>
    public class TextAndColor
    {
        public string Text { get; set; } = "";

        public string LongText { get; set; } = "";

        public Color Color { get; set; } = Color.Empty;

        public Color TextColor { get; set; } = Color.Black;
    }
}
