using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A calculated value shown as a short or long text on a coloured background.
    /// </summary>
    public class TextAndColor : IHasColors
    {
        public string Text { get; set; } = "";

        public string LongText { get; set; } = "";

        public Color Color { get; set; } = Color.White;

        public Color TextColor { get; set; } = Color.Black;

        public Color PatternColor { get; set; } = Color.White;

        public HatchStyle Pattern { get; set; } = (HatchStyle)(-1);

        public override string ToString()
        {
            return Text;
        }
    }
}
