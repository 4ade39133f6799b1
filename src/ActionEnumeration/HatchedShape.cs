/*
 * Draws a diagram item whose fill, pattern and pattern colour live in settable properties instead
 * of fixed values. The constructors set a light grey or a given colour, a white pattern colour and
 * the same cast pattern value. DefaultColors rebuilds its result from the current property values
 * on every read, so changes take effect the next time it is read.
 */
using Northwoods.Go;

using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Represents a diagram item drawn with a hatched fill.
    /// </summary>
    sealed class HatchedShape : DiagramItem
    {
        /// <summary>
        /// Initializes a new instance of the HatchedShape class.
        /// </summary>
        /// <param name="text">The text of the new HatchedShape.</param>
        public HatchedShape(string text)
            : base(text)
        {
            // Light grey default fill, with each RGB channel at 218.
            this.Color = Color.FromArgb(218, 218, 218);
            this.PatternColor = Color.White;
            this.Pattern = (HatchStyle)(-1);

        }

        /// <summary>
        /// Same as the text-only constructor, but the caller chooses the fill colour.
        /// </summary>
        public HatchedShape(string text, Color initialColor) : base(text)
        {
            this.Color = initialColor;
            this.PatternColor = Color.White;
            this.Pattern = (HatchStyle)(-1);

        }

        //********************** EXPOSED PROPERTIES **********************//

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Color colorField;
        /// <summary>
        /// Backing fields are hidden from the debugger view, so only the public properties show
        /// there.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Color patternColorField;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private HatchStyle patternField;

        public Color Color
        {
            get { return this.colorField; }
            set { this.colorField = value; }
        }
        public Color PatternColor
        {
            get { return this.patternColorField; }
            set { this.patternColorField = value; }
        }
        public HatchStyle Pattern
        {
            get { return this.patternField; }
            set { this.patternField = value; }
        }

        /// <summary>
        /// A new ColorsAndPattern is built on each access from Color, Pattern and PatternColor, so
        /// no copy is cached.
        /// </summary>
        protected override ColorsAndPattern DefaultColors
        {
            get { return new ColorsAndPattern(Color, Pattern, PatternColor); }
        }
    }
}
