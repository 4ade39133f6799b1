/*
 * Builds the SVG group for one incident node: a stroked, rounded rectangle whose fill, inset and
 * corner radius depend on Appearance, a text box inset inside it, and any extra-info boxes stacked
 * below the text. GetSvgElement drives the work, setting group metadata and translation, then
 * calling AddRectangle. AddRectangle updates shapeBorder and rxy, and the text area is computed
 * from shapeBorder afterwards, so AddRectangle must run before that computation. AddRectangle also
 * writes defaulted colors back into Color and GradientColor, so after a render those properties no
 * longer read Empty.
 */
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using Tordaza.BowTieXP.Data;
using BowTieReports;
using System.Linq;
using System;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgIncidentShape : ISvgShape, IHasExtraInfo
    {
        public SvgIncidentShape(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;
        }

        public BowTieCaseFile BowTieCaseFile { get; }
        public PointF Location { get; set; } = new PointF(0, 0);
        public BowTieFont Font { get; set; }
        public string Text { get; set; } = "";
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public SizeF Size { get; set; } = new SizeF(150, 75);
        public Color Color { get; set; } = Color.Empty;
        public Color GradientColor { get; set; } = Color.Empty;
        public Color TextColor { get; set; } = Color.Black;
        public SizeF TextLabelSize { get; set; } = SizeF.Empty;
        public AppearanceEnum Appearance { get; set; } = AppearanceEnum.TripodEvent;
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public string Class = "";
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;

        /// <summary>
        /// GetSvgElement overwrites each item's Location and the width of its Size, keeping only
        /// the height each item already had.
        /// </summary>
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; } = new List<ExtraInfoBox>();

        /// <summary>
        /// Inset of the text area and corner radius of the rectangle; each named appearance in
        /// AddRectangle's switch overwrites both before they are read.
        /// </summary>
        float shapeBorder = 5.0F;
        float rxy = 5.0F;

        public enum AppearanceEnum
        {
            Agent, Object, TripodEvent, TripodEventAgent, TripodEventObject, Threat, Consequence, TopEvent, Potential, TripodActiveFailure, TripodPrecondition, TripodLatentFailure
        }
 
        private SvgElement GetGradient()
        {
            return GetGradient(Color, GradientColor);
        }

        /// <summary>
        /// Three stops, col at 0.2 and 0.8 and colMiddle at 0.5, so colMiddle forms a band between
        /// two bands of col. A fresh Guid id per call keeps two shapes in one document from sharing
        /// or clashing on a gradient definition.
        /// </summary>
        private SvgElement GetGradient(Color col, Color colMiddle)
        {
            var gradient = new SvgGradient();
            gradient.Id = "g_" + Guid.NewGuid().ToString();
            gradient.Stops.Add(new SvgStop() { Color = col.ToSvgRgb(), Offset = 0.2 });
            gradient.Stops.Add(new SvgStop() { Color = colMiddle.ToSvgRgb(), Offset = 0.5 });
            gradient.Stops.Add(new SvgStop() { Color = col.ToSvgRgb(), Offset = 0.8 });
            gradient.SetCoords(0.5, 0.0, 0.5, 1.0);
            return gradient;
        }

        /// <summary>
        /// The colors are fixed red, yellow and red, so the shape's Color property has no effect on
        /// this fill.
        /// </summary>
        private SvgElement GetIncidentShapeTopEventGradient()
        {
            var gradient = new SvgGradient();
            gradient.Id = "incidentShapeTopEventGradient_" + Guid.NewGuid().ToString();
            gradient.Stops.Add(new SvgStop() { Color = Color.Red.ToSvgRgb(), Offset = 0.1 });
            gradient.Stops.Add(new SvgStop() { Color = Color.Yellow.ToSvgRgb(), Offset = 0.5 });
            gradient.Stops.Add(new SvgStop() { Color = Color.Red.ToSvgRgb(), Offset = 0.9 });
            gradient.SetCoords(0.5, 0.0, 0.5, 1.0);
            return gradient;
        }

        /// <summary>
        /// The main rectangle is added to the group first, so the half-width overlays added in some
        /// cases are drawn on top of its right half. Gradients go into g.Defs and are referenced by
        /// url id.
        /// </summary>
        private void AddRectangle(SvgGroup g)
        {
            var addGradient = true;

            var r = new SvgRect();
            r.StrokeStyle.Stroke = "black";
            r.Height = Size.Height;
            r.Width = Size.Width;
            g.Add(r);

            // Empty becomes White and is stored back on the property, not just used locally.
            GradientColor = GradientColor == Color.Empty ? Color.White : GradientColor;

            switch (Appearance)
            {
                case AppearanceEnum.TripodActiveFailure:
                    Color = Color == Color.Empty ? Color.Silver : Color;
                    shapeBorder = 5.0F;
                    rxy = 3.0F;
                    break;
                case AppearanceEnum.TripodPrecondition:
                    Color = Color == Color.Empty ? Color.Blue : Color;
                    shapeBorder = 5.0F;
                    rxy = 3.0F;
                    break;
                case AppearanceEnum.TripodLatentFailure:
                    Color = Color == Color.Empty ? Color.Yellow : Color;
                    shapeBorder = 5.0F;
                    rxy = 3.0F;
                    break;
                case AppearanceEnum.Object:
                    Color = Color == Color.Empty ? Color.Green : Color;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    break;
                case AppearanceEnum.Potential:
                    Color = Color == Color.Empty ? Color.FromArgb(200, 255, 200) : Color;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    break;
                case AppearanceEnum.Agent:
                    // Agent leaves Color untouched and uses the shared hazard pattern fill instead
                    // of a gradient.
                    addGradient = false;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    r.FillStyle.Fill = SvgTopEvent.HazardPattern.Id.ToSvgUrl();
                    break;
                case AppearanceEnum.TripodEvent:
                    addGradient = true;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    Color = Color == Color.Empty ? Color.Red : Color;
                    break;
                case AppearanceEnum.Consequence:
                    addGradient = true;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    Color = Color == Color.Empty ? Color.Red : Color;
                    break;
                case AppearanceEnum.Threat:
                    addGradient = true;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    Color = Color == Color.Empty ? Color.Blue : Color;
                    break;
                case AppearanceEnum.TripodEventAgent:
                    addGradient = true;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    Color = Color == Color.Empty ? Color.Red : Color;

                    // Overlay covering the right half, e.g. Size 150×75 gives X 75, width 75, full
                    // height, with the 5-unit radius just set.
                    var r2 = new SvgRect();
                    r2.Rx = rxy;
                    r2.Ry = rxy;
                    r2.X = Size.Width / 2;
                    r2.Y = 0;
                    r2.Height = Size.Height;
                    r2.Width = Size.Width / 2;
                    r2.FillStyle.Fill = SvgTopEvent.HazardPattern.Id.ToSvgUrl();
                    g.Add(r2);
                    break;
                case AppearanceEnum.TripodEventObject:
                    addGradient = true;
                    shapeBorder = 8.0F;
                    rxy = 5.0F;
                    Color = Color == Color.Empty ? Color.Red : Color;

                    var r3 = new SvgRect();
                    r3.Rx = rxy;
                    r3.Ry = rxy;
                    r3.X = Size.Width / 2;
                    r3.Y = 0;
                    r3.Height = Size.Height;
                    r3.Width = Size.Width / 2;
                    // The green-and-white gradient is added to the defs alongside the main
                    // gradient added after the switch.
                    var gradient = GetGradient(Color.Green, Color.White);
                    g.Defs.Add(gradient);
                    r3.FillStyle.Fill = gradient.Id.ToSvgUrl();
                    g.Add(r3);
                    break;
                case AppearanceEnum.TopEvent:
                    // Color still defaults to Red here but is not used for the fill, which comes
                    // from the fixed top-event gradient.
                    addGradient = false; //diff logic
                    shapeBorder = 8.0F;
                    rxy = 28.0F;
                    Color = Color == Color.Empty ? Color.Red : Color;
                    var rect = GetIncidentShapeTopEventGradient();
                    g.Defs.Add(rect); 
                    r.FillStyle.Fill = rect.Id.ToSvgUrl();
                    break;
            }

            // Every case except Agent and TopEvent reaches this with addGradient true, so the fill
            // uses Color and GradientColor as defaulted above.
            if (addGradient)
            {
                var gradient = GetGradient();
                g.Defs.Add(gradient);
                r.FillStyle.Fill = gradient.Id.ToSvgUrl();
            }

            // Placed after the switch so the radius reflects the rxy chosen for this appearance.
            r.X = 0;
            r.Y = 0;
            r.Rx = this.rxy;
            r.Ry = this.rxy;
        }

        /// <summary>
        /// Returns a group translated to Location, so every child is positioned relative to the
        /// shape's top-left corner.
        /// </summary>
        public SvgElement GetSvgElement()
        {
            var g = new SvgGroup();
            g.CustomData["tooltip"] = Tooltip;
            g.CustomData["data"] = Data;
            g.CustomData["appearance"] = Appearance.ToString();
            g.Class = "st0";
            g.SetCustomArea(Location, Size);

            var displayOptions = BowTieCaseFile.DisplayOptions;

            g.Id = Id;
            g.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";
            AddRectangle(g);

            // Text area is the shape minus shapeBorder on each side; e.g. Size 150×75 with border
            // 8 gives a 134×59 box at (8,8).
            var w = Size.Width - (2 * shapeBorder);
            var h = Size.Height - shapeBorder - shapeBorder;
            float x = shapeBorder;
            float y = shapeBorder;

            // With extra info present and a measured label, the text box shrinks to the label
            // height so the info boxes start right under the text, not under the full shape.
            if (!TextLabelSize.IsEmpty &&
                ExtraInfoItems.Any())
            {
                h = TextLabelSize.Height;
            }

            var svgTextBox = new SvgVcTextBox();
            svgTextBox.Href = Href;
            svgTextBox.HrefShowInNew = HrefShowInNew;
            svgTextBox.SetCoords(x, y, w, h);
            // Null Font and Empty TextColor both fall back to the case file's default font
            // settings.
            svgTextBox.Font = Font == null ? displayOptions.DefaultFont.Font : Font;
            svgTextBox.BackColor = Color.White;
            svgTextBox.TextColor = TextColor == Color.Empty ? displayOptions.DefaultFont.Color : TextColor;
            svgTextBox.Text = Text;
            g.Add(svgTextBox.GetSvgElement());

            // Boxes stack downward from the text's bottom; e.g. y 8, h 20 puts the first box at
            // 28, and a 15-high box moves the next to 43.
            var ychain = y + h;
            foreach (var extraInfoText in ExtraInfoItems)
            {
                var r = new RectangleF(x, ychain, w, extraInfoText.Size.Height);
                extraInfoText.Size = new SizeF(r.Width, extraInfoText.Size.Height);
                extraInfoText.Location = new PointF(x, ychain);
                g.Add(extraInfoText.GetSvgElement());
                ychain += extraInfoText.Size.Height;
            }

            return g;
        }

    }
}
