/*
 * Builds one SVG group for a small labelled box that sits under a diagram shape and carries
 * tooltip, data, parent id and type values as custom data on the group. Styling that is left unset
 * falls back to the case file's default extra-info font and colour when GetSvgElement runs. Set
 * BackColor and FlagBox decide whether the colour fills the whole text box or only a narrow strip
 * at the left edge. SvgDefaultShape overwrites Location and the Size width of each box before
 * calling GetSvgElement.
 */
using System;
using System.Web;
using Tordaza.BowTieXP.Data;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace ActionEnumeration
{
    public sealed class ExtraInfoBox: ISvgShape
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        
        public PointF Location { get; set; } = new PointF(0f, 0f);
        public SizeF Size { get; set; } = new SizeF(150, 35);
        public string Text { get; set; } = "";
        public BowTieFont Font { get; set; } = null;
        public Color TextColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.White;

        public bool AlignmentCenter { get; set; } = true;
        
        public bool FlagBox { get; set; } = false;

        /// <summary>
        /// Only read in GetSvgElement, for its display options; a null case file makes
        /// GetSvgElement throw.
        /// </summary>
        public BowTieCaseFile BowTieCaseFile { get; }
        
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public string ParentId { get; set; } = "";

        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;

        public string BType { get; set; } = "";
        
        public float MinimumHeight { get; set; } = 16;

        public ExtraInfoBox(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;
            
        }
        /// <summary>
        /// Returns a group translated to Location, so the child shapes are placed at coordinates
        /// relative to the box's top-left corner.
        /// </summary>
        public SvgElement GetSvgElement()
        {
            var diagramDisplayOptions = BowTieCaseFile.DisplayOptions;

            var group = new SvgGroup();
            group.Id = Id;

            group.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";
            group.CustomData["tooltip"] = Tooltip;
            group.CustomData["data"] = Data;
            group.CustomData["parentId"] = ParentId;
            group.CustomData["btype"] = BType;
            group.Class = "ExtraInfoTextBox";

            var textBox = new SvgVcTextBox();

            textBox.Href = Href;
            textBox.HrefShowInNew = HrefShowInNew;

            var defaultFont = diagramDisplayOptions.DefaultExtraInfoFont;

            // Color.Empty and a null Font both mean "not set", and the default extra-info font
            // supplies the value.
            textBox.TextColor = (this.TextColor == Color.Empty) ? defaultFont.Color : this.TextColor;

            textBox.Font = (this.Font == null) ? defaultFont.Font : this.Font;
            // White is kept in the flag case; only the non-flag branch below replaces it with
            // BackColor.
            textBox.BackColor = Color.White;

            textBox.Size = Size;
            textBox.Text = Text;
            textBox.AlignmentCenter = AlignmentCenter;

            
            // Flag mode: a 15-wide rectangle in BackColor at the left, and the text box moved
            // right and narrowed by 15. Example: Size 150x35 gives a 15x35 flag and a 135x35 text
            // box at x=15.
            if (FlagBox)
            {
                const float flagWidth = 15;
                
                var textBoxWidth = Size.Width - flagWidth;
                
                var flagRect = new SvgRect
                {
                    FillStyle = { Fill = BackColor.ToSvgRgb() },
                    Height = Size.Height,
                    Width = flagWidth
                };
                group.Add(flagRect);
                
                textBox.Size = new SizeF(textBoxWidth, Size.Height);
                textBox.Location = new PointF(flagWidth, 0);

            }
            else
            {
                
                textBox.BackColor = BackColor;

            }

            // The flag rectangle, when present, is added before the text box, so the text is drawn
            // over it.
            group.Add(textBox.GetSvgElement());

            return group;
        }
    }

}
