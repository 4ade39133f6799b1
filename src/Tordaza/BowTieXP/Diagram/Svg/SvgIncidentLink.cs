/*
 * Draws a labelled connector line as an SVG group: a path through Points with optional arrowheads,
 * dashing and rounding, plus an optional text label. The label either follows the path itself or
 * sits at a fixed point. Unlike the box shapes it needs no case file, and its font falls back to
 * TextMeasurer.DefaultFont.
 */
using System;
using System.Web;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgIncidentLink : ISvgShape
    {
        public SizeF Size { get; set; } = SizeF.Empty;
        public PointF Location { get; set; } = PointF.Empty;
        public string Id { get; set; } = "";
        public string Text { get; set; } = "";
        public BowTieFont Font { get; set; } = TextMeasurer.DefaultFont;
        public Color Color { get; set; } = Color.DarkBlue;
        public double StrokeWidth { get; set; } = 2;
        public Color TextColor { get; set; } = Color.Black;
        /// <summary>
        /// Path points are given in the group's local coordinates, because the group is translated
        /// by Location.
        /// </summary>
        public PointF[] Points { get; set; } = { };
        public double ArrowScale { get; set; } = 0.5;
        public bool ArrowStart { get; set; } = false;
        public bool ArrowEnd { get; set; } = false;
        public bool Dashed { get; set; } = false;
        public int Rounding { get; set; } = 0;
        public PointF TextLocation { get; set; } = PointF.Empty;
        public SvgIncidentLink()
        {
        }
   

        public SvgElement GetSvgElement()
        {
            var root = new SvgGroup() {
                Id = Id,
                Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")"
            };
            
            var path = new SvgPath();
            // A unique path id is created each call, so a label can refer to this exact path
            // through TextPathId.
            var pad = "IL" + Guid.NewGuid();

            path.ArrowEnd = this.ArrowEnd;
            path.ArrowStart = this.ArrowStart;
            path.ArrowScale = this.ArrowScale;

            path.StrokeStyle.Stroke = Color.ToSvgRgb();
            path.StrokeStyle.StrokeWidth = StrokeWidth;
            path.Rounding = Rounding;
            if (Dashed)
                path.StrokeStyle.Dashed = true;
            path.Id = pad;
            
            path.Points.AddRange(Points);
            root.Add(path);
            
            // No text element is emitted for null or empty Text.
            if (!string.IsNullOrEmpty(Text)) {
                var text = new SvgText();

                var color = TextColor;
                var font = Font ?? TextMeasurer.DefaultFont;
                    
                text.Font.SetFrom(font, color);
                
                // PointF.Empty is (0,0), so a label placed exactly at the origin is treated as
                // unset and follows the path instead.
                if (TextLocation == PointF.Empty) {
                    
                    // Lifts the label above the line by the stroke width plus 2; the default
                    // stroke of 2 gives y = -4. Middle anchoring together with the text path is
                    // meant to centre it along the line.
                    text.Y = StrokeWidth * (-1) - 2;
                    text.TextPathId = pad;
                    text.Anchor = SvgText.TextAnchorEnum.Middle;
                }
                else {
                    text.X = TextLocation.X;
                    text.Y = TextLocation.Y;
                    text.Anchor = SvgText.TextAnchorEnum.Middle;
                }
            
                text.Text = Text;
                root.Add(text);
            }
            return root;
        }

    }

}
