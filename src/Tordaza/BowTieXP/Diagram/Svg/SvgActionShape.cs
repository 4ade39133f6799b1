/*
 * Turns one action's position, size, colors, text and link settings into an SvgGroup. The group is
 * translated to Location and holds a parallelogram outline, drawn at a 73 by 53 base size and
 * scaled to Size. It also holds a centered text block laid out over the same area. The case file's
 * display options supply the font and text color when Font or TextColor are unset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using Image = System.Drawing.Image;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Group with an action shape and its text.
    /// </summary>
    public class SvgActionShape : ISvgShape
    {
        SizeF _size = SizeF.Empty;

        public PointF Location { get; set; } = new PointF(0, 0);
        public string Text { get; set; } = "";
        public Color Color { get; set; } = Color.Empty;
        public Color TextColor { get; set; } = Color.Black;
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;

        /// <summary>
        /// The case file is kept so GetSvgElement can read its display options when it builds the
        /// text.
        /// </summary>
        public SvgActionShape(BowTieCaseFile bowTieCaseFile)
        {
            this.BowTieCaseFile = bowTieCaseFile;
        }

        public BowTieCaseFile BowTieCaseFile { get; }

        public SizeF Size
        {
            get {
                // An empty 0 by 0 size falls back to 73 by 53, the path's native size, so the
                // default scale is 1.
                if (_size.IsEmpty)
                    return new SizeF(73, 53);

                return _size;
            }
            set {
                _size = value;
            }
        }

        public BowTieFont Font
        {
            get;
            set;
        }

        public SvgElement GetSvgElement()
        {
            var g = new SvgGroup();
            g.CustomData["Tooltip"] = this.Tooltip;
            g.CustomData["Data"] = this.Data;
            g.CustomData["DataType"] = "action";
            g.Class = "action";

            g.SetCustomArea(this.Location, this.Size);

            var displayOptions = BowTieCaseFile.DisplayOptions;

            g.Id = Id;
            g.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";

            // Shape background
            var color = this.Color == Color.Empty ? Color.Yellow : this.Color;

            var scaleX = 1f;
            var scaleY = 1f;
            // A size of 146 by 53 gives scale(2,1), which stretches the path, and its stroke,
            // horizontally only.
            scaleX = this.Size.Width / 73f;
            scaleY = this.Size.Height / 53f;

            string xml = "<path d='M 8,0 L 73,0 L 65,53 L 0,53 Z' fill='" + color.ToSvgRgb() + "' stroke='black'";
            xml += "/>";

            var box = new SvgRaw();
            box.Transform = "scale(" + scaleX.ToStringInv() + "," + scaleY.ToStringInv() + ")";
            box.InnerXml = xml;
            g.Add(box);

            // Text
            var defaultFontAndColor = displayOptions.DefaultFont;
            var font = Font == null ? defaultFontAndColor.Font : Font;
            // TextColor defaults to black, so the display-options color is used only when a caller
            // sets Color.Empty.
            var textColor = TextColor == Color.Empty ? defaultFontAndColor.Color : TextColor;

            var text = new SvgText();
            text.X = 0;
            text.Y = 0; // bottom of text baseline
            text.Text = Text;
            // Wrapping means we need to specifiy a size.
            // Allow centering and shrink text to fit
            text.Anchor = SvgText.TextAnchorEnum.Middle;
            // SetFrom changes the fill only when the color has a nonzero channel, so pure black
            // leaves the FontStyle default fill.
            text.Font.SetFrom(font, textColor);
            text.Href = Href;
            text.HrefShowInNew = HrefShowInNew;
            text.VerticallyCenter = true;
            text.LayoutSize = Size;
            g.Add(text);

            return g;
        }
    }
}
