/*
 * Renders the central event of a bow-tie as a circle filled with a shared gradient, with a centred
 * square text area. GetSvgElement takes the circle's size from Size.Width alone. The gradient and
 * a striped hazard pattern are static, built lazily on first access, so every instance refers to
 * the same element ids. The text font and colour fall back to the case file's default font when
 * they are unset.
 */
using System;
using System.Web;
using Tordaza.BowTieXP.Data;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgTopEvent : ISvgShape
    {
        public PointF Location { get; set; } = new PointF(0f, 0f);
        public string Text { get; set; } = "";
        public string Id { get; set; } = Guid.NewGuid().ToString();
        
        public BowTieFont Font { get; set; } = null;
        public Color TextColor { get; set; } = Color.Black;
        
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;


        public SizeF Size { get; set; } = new SizeF(150, 150);
        
        public BowTieCaseFile BowTieCaseFile { get; }

        public SvgTopEvent(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;

        }

        
        /// <summary>
        /// Caches shared by every instance and created once per process; each keeps the GUID-based
        /// id it was given when first built.
        /// </summary>
        private static SvgElement _topEventGradient;
        private static SvgElement _hazardPattern;


        /// <summary>
        /// Only the width counts; Size.Height is ignored when laying out the circle and the text.
        /// </summary>
        public float Diameter => Size.Width;

        /// <summary>
        /// Vertical black-white-white-black gradient, built on first access and returned unchanged
        /// after that.
        /// </summary>
        public static SvgElement TopEventGradient
        {
            get
            {
                if (_topEventGradient == null) {

                    var gradient = new SvgGradient();
                    gradient.Id = "hazard" + Guid.NewGuid().ToString();
                    gradient.Stops.Add(new SvgStop { Color = "black", Offset = 0.0 });
                    gradient.Stops.Add(new SvgStop { Color = "white", Offset = 0.4 });
                    gradient.Stops.Add(new SvgStop { Color = "white", Offset = 0.6 });
                    gradient.Stops.Add(new SvgStop { Color = "black", Offset = 1.0 });
                    gradient.SetCoords(0.5, 0, 0.5, 1);
                
                    _topEventGradient = gradient;
                }

                return _topEventGradient;
            }
        }
        /// <summary>
        /// Pattern tile 26 wide and 13 high: a black rectangle with a yellow line at x=13 whose
        /// 13-wide stroke covers x 6.5 to 19.5. The tile is rotated 45 degrees, which gives
        /// diagonal stripes.
        /// </summary>
        public static SvgElement HazardPattern
        {
            get
            {
                if (_hazardPattern == null) {

                    const int hazardStripeWidth = 13;
                    const int hazardWidth = 2 * hazardStripeWidth;

                    var pattern = new SvgPattern();
                    var patternBackground = new SvgRect();

                    patternBackground.FillStyle.Fill = "black";
                    patternBackground.StrokeStyle.Stroke = "black";
                    patternBackground.Height = hazardStripeWidth;
                    patternBackground.Width = hazardWidth;
                    patternBackground.X = 0;
                    patternBackground.Y = 0;
                    pattern.Add(patternBackground);

                    var patternStripe = new SvgLine { X1 = hazardStripeWidth, Y1 = 0, X2 = hazardStripeWidth, Y2 = hazardStripeWidth };
                    patternStripe.StrokeStyle.Stroke = "yellow";
                    patternStripe.StrokeStyle.StrokeWidth = hazardStripeWidth;
                    pattern.Add(patternStripe);

                    pattern.Width = hazardWidth;
                    pattern.Height = hazardStripeWidth;
                    pattern.PatternTransform = "rotate(45)";
                    pattern.Id = "hazard" + Guid.NewGuid().ToString();
                    
                    _hazardPattern = pattern;

                }

                return _hazardPattern;
            }
        }
    

        public SvgElement GetSvgElement()
        {
            var group = new SvgGroup();
            var diagramDisplayOptions = BowTieCaseFile.DisplayOptions;
            group.Id = Id;
            
            
            group.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";
            group.CustomData["tooltip"] = Tooltip;
            group.CustomData["data"] = Data;
            group.CustomData["btype"] = "TopEvent";
            group.Class = "Box";

            group.SetCustomArea(Location, Size);

            // Centre and radii are all Diameter/2, so the circle fills the box from (0,0) to
            // (Diameter,Diameter) in local coordinates.
            var circle = new SvgEllipse();

            circle.Rx = Diameter / 2;
            circle.Ry = Diameter / 2;
            circle.Cx = Diameter / 2;
            circle.Cy = Diameter / 2;
            
            circle.StrokeStyle.Stroke = "rgb(64, 64, 64)";

            // Only the shared gradient's id is referenced; this method does not add the gradient
            // element to the group's Defs.
            circle.FillStyle.Fill = TopEventGradient.Id.ToSvgUrl();
            
            group.Add(circle);


            // Text area is 70% of the diameter and centred. Example: diameter 150 gives width 105
            // and offset 22.5 on each side.
            var textWidth = Diameter * 0.7f;
            var halfOffset = 0.5f * (Diameter - textWidth);

            
            var textbox = new SvgVcTextBox();
            
            textbox.Href = Href;
            textbox.HrefShowInNew = HrefShowInNew;
            
            textbox.SetCoords(halfOffset, halfOffset, textWidth, textWidth);
            textbox.Font = this.Font ?? diagramDisplayOptions.DefaultFont.Font;
            textbox.BackColor = Color.White;
            textbox.TextColor = TextColor == Color.Empty ? diagramDisplayOptions.DefaultFont.Color : TextColor;
            textbox.Text = Text;

            group.Add(textbox.GetSvgElement());

            return group;
        }
        
    }

}
