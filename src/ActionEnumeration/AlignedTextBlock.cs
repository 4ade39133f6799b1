/*
 * Draws GoText content itself instead of leaving it to the base. On screen it draws with a copy of
 * the font resized by DpiTools.FromToDpi from 96 to the graphics DPI. It can paint BackgroundBrush
 * behind the text and rounds the view transform before drawing. The text format comes from
 * ApplyStringFormat. MultilineMode chooses between centering in both directions and the horizontal
 * alignment mapped from Alignment with the text at the top.
 */
using Tordaza.Windows.Forms;
using Northwoods.Go;
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Reflection;


namespace ActionEnumeration {
    internal class AlignedTextBlock : GoText {
        private Brush backgroundBrush;
        private bool multilineMode = true;
        /// <summary>
        /// Sets fixed-size, borderless, transparent, unselectable, wrapping text; Alignment 1 is
        /// one of the values ApplyStringFormat maps to horizontal centering.
        /// </summary>
        public AlignedTextBlock() {
            base.AutoResizes = false;
            base.Bordered = false;
            base.TransparentBackground = true;
            base.BackgroundColor = Color.White;
            this.Selectable = false;
            base.Multiline = true;
            base.Alignment = 1;
            base.StringTrimming = StringTrimming.EllipsisCharacter;
            base.Wrapping = true;
            base.Clipping = false;
        }
        public bool MultilineMode {
            get {
                // Any newline in Text makes this report false whatever was set, so text with
                // explicit line breaks always uses the Alignment-based horizontal setting and top
                // line alignment.
                if ( this.Text.IndexOf( '\n' ) >= 0 ) return false;
                return this.multilineMode;
            }
            set {
                this.multilineMode = value;
                this.InvalidateViews();
            }
        }
        public Brush BackgroundBrush {
            get {
                return this.backgroundBrush;
            }
            set {
                this.backgroundBrush = value;
            }
        }
        /// <summary>
        /// The temporary rectangle has no pen, so only the BackgroundBrush fill over Bounds is
        /// painted.
        /// </summary>
        private void PaintBackgroundBrush( Graphics graphics, GoView view ) {
            GoRectangle rectangle = new GoRectangle();
            rectangle.Location = this.Bounds.Location;
            rectangle.Size = this.Bounds.Size;
            rectangle.Brush = this.BackgroundBrush;
            rectangle.Pen = (Pen)null;
            rectangle.Paint( graphics, view );
        }
        public override void Paint( Graphics g, GoView view ) {
            // The text is drawn here with a scaled copy of the font, so the block's own font keeps
            // its design size.
            Font paintFont = this.Font;
            // Printing keeps the design-size font unchanged.
            if ( !view.IsPrinting) {
                float scaledSize = DpiTools.FromToDpi( (int)g.DpiX, 96, this.Font.Size );
                Font scaledFont = new Font( this.Font.FontFamily, scaledSize, this.Font.Style );
                paintFont = scaledFont;
            }
            StringFormat format = this.ApplyStringFormat();
            // BackgroundBrush is only painted for a transparent block; an opaque block is filled
            // with BackgroundColor after the transform is replaced instead.
            if ( this.BackgroundBrush != null && this.TransparentBackground ) this.PaintBackgroundBrush( g, view );
            // The saved state lets the replaced transform be undone after drawing.
            GraphicsState state = g.Save();
            float[] elements = g.Transform.Elements;
            // Each of the six matrix elements is rounded to five decimals, e.g. a scale of
            // 0.99999997 becomes 1, and the rounded values form the transform used for the fill
            // and text.
            for ( int i = 0; i < elements.Length; i++ ) elements[i] = (float)System.Math.Round( (double)elements[i], 5 );
            g.Transform = new Matrix( elements[0], elements[1], elements[2], elements[3], elements[4], elements[5] );
            if ( !this.TransparentBackground ) using ( Brush background = new SolidBrush( this.BackgroundColor ) ) g.FillRectangle( background, this.Bounds );
            using ( Brush textBrush = new SolidBrush( this.TextColor ) ) g.DrawString( this.Text, paintFont, textBrush, this.Bounds, format );
            g.Restore( state );
        }
        /// <summary>
        /// Builds the format the text is drawn with, in place of the one the base would use.
        /// </summary>
        protected StringFormat ApplyStringFormat() {
            StringFormat format = new StringFormat();
            int alignment = this.Alignment;
            StringAlignment horizontal = StringAlignment.Near;
            int[] centerAlignments = new int[] {
                1,
                32,
                128
            };

            int[] farAlignments = new int[] {
                4,
                64,
                8
            };

            // Alignment 1, 32 or 128 gives Center, 4, 64 or 8 gives Far, any other value stays
            // Near; e.g. 64 yields Far.
            if ( Array.IndexOf( centerAlignments, alignment ) >= 0 ) horizontal = StringAlignment.Center;
            else if ( Array.IndexOf( farAlignments, alignment ) >= 0 ) horizontal = StringAlignment.Far;
            // In multiline mode the horizontal result above is not used.
            if ( this.MultilineMode ) {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
            }
            else {
                format.Alignment = horizontal;
                format.LineAlignment = StringAlignment.Near;
            }
            // Flags are reset so only MeasureTrailingSpaces is set; without NoWrap the text wraps
            // within Bounds, and ellipsis trimming applies whatever the StringTrimming property
            // holds.
            format.FormatFlags = (StringFormatFlags)0;
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return format;
        }
    }
}
