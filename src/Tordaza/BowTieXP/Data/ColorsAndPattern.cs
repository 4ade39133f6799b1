using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The fill of a shape: a colour, and a hatch pattern drawn in the pattern colour. A negative
    /// pattern means no hatch. Two instances with the same values are equal.
    /// </summary>
    public class ColorsAndPattern
    {
        private const HatchStyle NoHatch = (HatchStyle)(-1);

        public ColorsAndPattern(Color color, HatchStyle pattern, Color patternColor)
        {
            Color = color;
            Pattern = pattern;
            PatternColor = patternColor;
        }

        /// <summary>
        /// A plain fill without hatch.
        /// </summary>
        public ColorsAndPattern(Color color)
            : this(color, NoHatch, Color.White)
        {
        }

        /// <summary>
        /// Plain white.
        /// </summary>
        public static ColorsAndPattern Empty
        {
            get { return new ColorsAndPattern(Color.White); }
        }

        public Color Color { get; set; }

        public HatchStyle Pattern { get; set; }

        public Color PatternColor { get; set; }

        /// <summary>
        /// The colours of an entity that has colours, else Empty.
        /// </summary>
        public static ColorsAndPattern GetFromEntity(Entity entity)
        {
            IHasColors hasColors = entity as IHasColors;
            return hasColors == null ? Empty : GetFromIHasColors(hasColors);
        }

        public static ColorsAndPattern GetFromIHasColors(IHasColors hasColors)
        {
            return new ColorsAndPattern(hasColors.Color, hasColors.Pattern, hasColors.PatternColor);
        }

        /// <summary>
        /// Gives an entity that has colours these colours; other entities are left as they are.
        /// </summary>
        public void SetEntityColors(Entity entity)
        {
            IHasColors hasColors = entity as IHasColors;
            if (hasColors == null)
                return;
            hasColors.Color = Color;
            hasColors.Pattern = Pattern;
            hasColors.PatternColor = PatternColor;
        }

        public override bool Equals(object obj)
        {
            ColorsAndPattern other = obj as ColorsAndPattern;
            return other != null && other.Color == Color && other.Pattern == Pattern && other.PatternColor == PatternColor;
        }

        public override int GetHashCode()
        {
            return Color.GetHashCode() ^ (int)Pattern ^ PatternColor.GetHashCode();
        }

        public static bool operator ==(ColorsAndPattern left, ColorsAndPattern right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ColorsAndPattern left, ColorsAndPattern right)
        {
            return !(left == right);
        }
    }
}
