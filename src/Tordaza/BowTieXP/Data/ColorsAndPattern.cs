using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The fill of an entity: a colour, and a hatch pattern drawn in a second colour. Pattern -1
    /// means no pattern.
    /// </summary>
    public class ColorsAndPattern
    {
        private const HatchStyle NoPattern = (HatchStyle)(-1);

        public ColorsAndPattern(Color color)
            : this(color, NoPattern, Color.White)
        {
        }

        public ColorsAndPattern(Color color, HatchStyle pattern, Color patternColor)
        {
            Color = color;
            Pattern = pattern;
            PatternColor = patternColor;
        }

        public Color Color { get; set; }

        public HatchStyle Pattern { get; set; }

        public Color PatternColor { get; set; }

        /// <summary>
        /// No fill: an empty colour without pattern.
        /// </summary>
        public static ColorsAndPattern Empty
        {
            get { return new ColorsAndPattern(Color.Empty); }
        }

        public static ColorsAndPattern GetFromIHasColors(IHasColors colors)
        {
            return new ColorsAndPattern(colors.Color, colors.Pattern, colors.PatternColor);
        }

        /// <summary>
        /// The fill of an entity that has colours; Empty for any other.
        /// </summary>
        public static ColorsAndPattern GetFromEntity(Entity entity)
        {
            IHasColors colors = entity as IHasColors;
            return colors == null ? Empty : GetFromIHasColors(colors);
        }

        /// <summary>
        /// Gives an entity that has colours this fill; others are left as they are.
        /// </summary>
        public void SetEntityColors(Entity entity)
        {
            IHasColors colors = entity as IHasColors;
            if (colors == null)
                return;
            colors.Color = Color;
            colors.Pattern = Pattern;
            colors.PatternColor = PatternColor;
        }
    }
}
