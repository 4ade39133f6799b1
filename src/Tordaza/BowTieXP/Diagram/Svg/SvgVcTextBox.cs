/*
 * Builds a text box as a group translated to Location, holding a black-stroked rectangle filled
 * with BackColor and an SvgText on top. The text is fitted into the rectangle minus TextMargin on
 * every side. When Size is empty, it is placed at the top left without a layout area.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System.Drawing;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgVcTextBox : ISvgShape
    {
        public SizeF Size { get; set; } = new SizeF(100, 100);
        public PointF Location { get; set; } = new PointF(0, 0);
        public string Id { get; set; } = "";
        public string Text { get; set; } = "";
        public Data.BowTieFont Font { get; set; } = TextMeasurer.DefaultFont;
        public Color BackColor { get; set; } = Color.White;
        public Color TextColor { get; set; } = Color.Black;
        public int TextMargin { get; set; } = 0;
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;
        public bool AlignmentCenter { get; set; } = true;

        public SvgVcTextBox() { }

        //-----------------------------------
        public void SetCoords(float x, float y, float w, float h)
        {
            this.Size = new SizeF(w, h);
            this.Location = new PointF(x, y);
        }

        //-----------------------------------
        public SvgElement GetSvgElement()
        {
            float h = this.Size.Height;
            float w = this.Size.Width;          

            SvgGroup gp = new SvgGroup
            {
                Id = this.Id ,
                Transform = "translate(" + this.Location.X.ToStringInv() + "," +
                this.Location.Y.ToStringInv() + ")",
            };

            SvgRect rc = new SvgRect
            {
                Width = w,
                Height = h,
                X = 0,
                Y = 0,
            };

            rc.StrokeStyle.Stroke = "black";
            var clr = this.BackColor;
            rc.FillStyle.Fill = clr.ToSvgRgb();

            gp.Add(rc);

            float marginLeft = this.TextMargin;
            float marginTop = this.TextMargin;

            SvgText txt = new SvgText();
            // A null Font falls back to the default so the text always has a font to copy from.
            var fnt = this.Font == null ? TextMeasurer.DefaultFont : this.Font;
            txt.Font.SetFrom(fnt, this.TextColor);
            bool addText = true;
            // SizeF.IsEmpty is true only when both width and height are zero.
            if (!this.Size.IsEmpty)
            {
                // Margins come off both sides; for example, 100 by 100 with TextMargin 5 leaves 90
                // by 90, with the text origin at (6, 5).
                SizeF layoutSize = new SizeF(w - 2 * marginLeft, h - 2 * marginTop);
                // If the margins use up the box in either dimension, such as TextMargin 50 on
                // width 100, no text element is added and only the rectangle remains.
                if (layoutSize.Height > 0 && layoutSize.Width > 0)
                {
                    txt.LayoutSize = layoutSize;
                    txt.X = marginLeft + 1;
                    txt.Y = marginTop;
                    txt.VerticallyCenter = true;
                    if (AlignmentCenter) txt.Anchor = SvgText.TextAnchorEnum.Middle; else txt.Anchor = SvgText.TextAnchorEnum.Start;
                }
                else
                    addText = false;
            }
            else
            {
                // Without a size, the text starts at x 0 and one line height down, so the first
                // baseline sits below the box's top edge.
                txt.X = 0;
                txt.Y = txt.Font.LineHeight;
            }

            txt.Text = this.Text;
            txt.Href = this.Href;
            txt.HrefShowInNew = this.HrefShowInNew;
            if (addText) gp.Add(txt);

            return gp;
        }

    }   
}
