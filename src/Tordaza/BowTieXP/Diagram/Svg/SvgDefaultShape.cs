/*
 * Renders a rectangular diagram box: an outlined rectangle filled with a vertical gradient, a text
 * area, and any ExtraInfoBox items stacked one after another below the text. GetSvgElement does
 * the whole layout from Size, the margin constants and TextLabelSize, and it writes new sizes and
 * locations back into the ExtraInfoItems it contains. Font and text colour fall back to the case
 * file's default font when they are unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgDefaultShape: ISvgShape, IHasExtraInfo
    {
        public PointF Location { get; set; } = new PointF(0f, 0f);
        public string Text { get; set; } = "";

        public string Id { get; set; } = Guid.NewGuid().ToString();
        public SizeF Size { get; set; } = new SizeF(150, 75);

        /// <summary>
        /// Margins around the text area: 5 on each side, 5 above, and 25 reserved below.
        /// </summary>
        private const float HZMar = 5;
        private const float VTTopMar = 5;
        private const float VTBotMar = 25;
        public Color Color { get; set; } = Color.FromArgb(218, 218, 218);
        public Color TextColor { get; set; } = Color.Black;
        public SizeF TextLabelSize { get; set; } = SizeF.Empty;
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public string BType { get; set; } = "";
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; }= new List<ExtraInfoBox>();
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;

        public BowTieCaseFile BowTieCaseFile { get; }
        public BowTieFont Font { get; set; }

        public SvgDefaultShape(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;
                
        }

       
        /// <summary>
        /// Builds a new gradient each call, so the element's id is unique and the fill of one box
        /// never resolves to another box's gradient. The fill uses Color at 0.2, white at 0.4 and
        /// Color at 0.6, along a line from (0.5,0) to (0.5,1).
        /// </summary>
        private SvgElement GetGradient()
        {
            var gradient = new SvgGradient();
            gradient.Id = "hazard" + Guid.NewGuid();
            gradient.Stops.Add(new SvgStop { Color = Color.ToSvgRgb(), Offset = 0.2 });
            gradient.Stops.Add(new SvgStop { Color = "white", Offset = 0.4 });
            gradient.Stops.Add(new SvgStop { Color = Color.ToSvgRgb(), Offset = 0.6 });
            gradient.SetCoords(0.5, 0, 0.5, 1);
            return gradient;
        }

        public SvgElement GetSvgElement()
        {
            var group = new SvgGroup();

            group.CustomData["tooltip"] = Tooltip;
            group.CustomData["data"] = this.Data;
            group.CustomData["btype"] = BType;
            group.Class = "Box";

            group.SetCustomArea(Location, Size);
            var gradSvg = GetGradient();
            // The gradient goes into this group's own Defs, so the url fill set on the rectangle
            // has a definition to point to.
            group.Defs.Add(gradSvg);

            var diagramDisplayOptions = this.BowTieCaseFile.DisplayOptions;

            group.Id = this.Id;
            group.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";


            var rect = new SvgRect();

            rect.StrokeStyle.Stroke = "black";
            rect.Height = Size.Height;
            rect.Width = Size.Width;

            rect.FillStyle.Fill = gradSvg.Id.ToSvgUrl();
    

            rect.Rx = HZMar;
            rect.Rx = HZMar;

            group.Add(rect);

           // Default text area, for the default 150x75 size: width 150-10=140, height 75-25-5=45,
           // starting at (5,5).
           var textBoxWidth = Size.Width - 2 * HZMar;
           var textBoxHeight = Size.Height - VTBotMar - VTTopMar;
           var textBoxStartPointHZ = HZMar;
           var textBoxStartPointVT = VTTopMar;



            // TextLabelSize replaces the text area size only when it is set and at least one
            // extra-info item exists; the start point stays at (5,5).
            if (!TextLabelSize.IsEmpty && ExtraInfoItems.Any())
            {
                textBoxWidth = TextLabelSize.Width;
                textBoxHeight = TextLabelSize.Height;
            }
            
            var textbox = new SvgVcTextBox();
            
    
            textbox.Href = Href;
            textbox.HrefShowInNew = HrefShowInNew;
            
            textbox.SetCoords(textBoxStartPointHZ, textBoxStartPointVT, textBoxWidth, textBoxHeight);
                
            textbox.Font = Font ?? diagramDisplayOptions.DefaultFont.Font;
            textbox.BackColor = Color.White;
            textbox.TextColor = TextColor == Color.Empty ? diagramDisplayOptions.DefaultFont.Color : TextColor;
            textbox.Text = Text;

            group.Add(textbox.GetSvgElement());

            // Extra-info boxes begin where the text area ends; with the defaults that is 5+45=50.
            float currentY = textBoxStartPointVT + textBoxHeight;
            
            // Each item is stretched to the full shape width and keeps its own height. Its top is
            // the running y, which then grows by that height, so the boxes stack with no gap.
            // Example: two 35-high items land at y=50 and y=85. These writes change the caller's
            // item objects.
            foreach (var item in ExtraInfoItems)
            {
                var location = new PointF(0, currentY);
                item.Size = new SizeF(Size.Width, item.Size.Height); 
                item.Location = location;
                group.Add(item.GetSvgElement());
                currentY += item.Size.Height;
            }
            
            return group;
        }

    }

}
