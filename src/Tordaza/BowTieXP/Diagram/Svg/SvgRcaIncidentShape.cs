/*
 * Builds the SVG group for a root-cause-analysis incident node: a stroked, rounded rectangle with
 * a vertical-stop gradient, a text box, stacked extra-info boxes, and an optional status badge
 * chosen by Appearance. The rectangle and text area stop rcaRightExtraMargin short of the full
 * width, leaving a strip on the right where GetCircle or GetTriangle places the badge.
 * GetSvgElement does the layout in order: metadata and translation, then AddRectangle, then text,
 * extra info, and the badge last so it draws over the rest. AddRectangle stores defaulted colors
 * back into Color and GradientColor.
 */
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using BowTieReports;
using System.Linq;
using System;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgRcaIncidentShape : ISvgShape, IHasExtraInfo
    {
        public SvgRcaIncidentShape(BowTieCaseFile bowTieCaseFile)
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
        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances Appearance { get; set; } = Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.Regular;
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;

        /// <summary>
        /// GetSvgElement overwrites each item's Location and the width of its Size, keeping each
        /// item's own height.
        /// </summary>
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; } = new List<ExtraInfoBox>();

        float shapeBorder = 4.0F;
        float rxy = 9.0F;

        /// <summary>
        /// Width reserved on the right for the badge; e.g. Size 150 wide gives a 125-wide rectangle
        /// and a 117-wide text box with the 4-unit border.
        /// </summary>
        private const int rcaRightExtraMargin = 25;

        private SvgElement GetGradient()
        {
            // The middle stop is always white here, independent of GradientColor.
            return GetGradient(Color, Color.White);
        }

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
        /// addGradient is never set false in this method, so the fill is always the Color-based
        /// gradient.
        /// </summary>
        private void AddRectangle(SvgGroup g)
        {
            var addGradient = true;

            var rectSize = new SizeF(Size.Width - rcaRightExtraMargin, Size.Height);
            var r = new SvgRect();
            r.StrokeStyle.Stroke = "black";
            r.Height = rectSize.Height;
            r.Width = rectSize.Width;
            g.Add(r);

            // Empty Color becomes DarkBlue and is kept on the property for later renders.
            Color = Color == Color.Empty ? Color.DarkBlue : Color;
            GradientColor = GradientColor == Color.Empty ? Color.White : GradientColor;

            if (addGradient)
            {
                var gradient = GetGradient();
                g.Defs.Add(gradient);
                r.FillStyle.Fill = gradient.Id.ToSvgUrl();
            }

            r.X = 0;
            r.Y = 0;
            r.Rx = this.rxy;
            r.Ry = this.rxy;
        }

        /// <summary>
        /// Badge is a 24-unit circle whose group starts at Size.Width − 23; with width 150 it spans
        /// 127 to 151, just right of the 125-wide rectangle. The text offsets shift the letter
        /// inside the circle.
        /// </summary>
        private SvgElement GetCircle(Color col, string text, double txtOffX = 0, double txtOffY = 0)
        {
            var g = new SvgGroup();

            var size = 24;
            var x = Size.Width - size + 1;
            var y = 0f;
            g.Transform = "translate(" + x.ToStringInv() + "," + y.ToStringInv() + ")";
            var el = new SvgEllipse();
            var rx = size / 2.0;
            el.Rx = rx;
            el.Ry = rx;
            el.Cx = rx;
            el.Cy = rx;
            el.FillStyle.Fill = col.ToSvgRgb();
            el.StrokeStyle.Stroke = "black";
            g.Add(el);
            var t = new SvgText();
            // Word breaking is turned off for the circle's letter; GetTriangle leaves that setting
            // alone.
            t.WordBreak = false;
            t.X = txtOffX + 1;
            t.Y = txtOffY;
            t.LayoutSize = new SizeF(size, size);
            t.VerticallyCenter = false;
            t.Font.Fill = "white";
            t.Font.Family = "arial";
            t.Font.Weight = "bold";
            t.Font.Size = 10;
            t.Text = text;
            g.Add(t);
            return g;
        }

        /// <summary>
        /// Same placement as GetCircle, but draws a closed triangle path with apex (13,0) and base
        /// from (1,24) to (25,24), and uses an 11-point label instead of 10.
        /// </summary>
        private SvgElement GetTriangle(Color col, string text, double txtOffX = 0, double txtOffY = 0)
        {
            var g = new SvgGroup();

            var size = 24;
            var x = Size.Width - size + 1;
            var y = 0f;
            g.Transform = "translate(" + x.ToStringInv() + "," + y.ToStringInv() + ")";

            var pathData = new SvgPath();
            PointF[] points = { new PointF(13, 0), new PointF(25, 24), new PointF(1, 24), new PointF(13, 0) };
            pathData.Points.AddRange(points);
            pathData.FillStyle.Fill = col.ToSvgRgb();
            pathData.StrokeStyle.Stroke = "black";
            g.Add(pathData);

            var t = new SvgText();
            t.X = txtOffX + 1;
            t.Y = txtOffY;
            t.LayoutSize = new SizeF(size, size);
            t.VerticallyCenter = false;
            t.Font.Fill = "white";
            t.Font.Family = "arial";
            t.Font.Weight = "bold";
            t.Font.Size = 11;
            t.Text = text;
            g.Add(t);
            return g;
        }

        public SvgElement GetSvgElement()
        {
            var g = new SvgGroup();
            g.CustomData["tooltip"] = Tooltip;
            g.CustomData["data"] = Data;
            // Metadata records the fixed word "Incident" rather than the Appearance value.
            g.CustomData["appearance"] = "Incident";
            g.Class = "st0";
            g.SetCustomArea(Location, Size);

            var displayOptions = BowTieCaseFile.DisplayOptions;

            g.Id = Id;
            g.Transform = "translate(" + Location.X.ToStringInv() + "," + Location.Y.ToStringInv() + ")";
            AddRectangle(g);

            // Text area subtracts the border on both sides and the badge margin; Size 150×75 gives
            // a 117×67 box at (4,4).
            var w = Size.Width - (2 * shapeBorder) - rcaRightExtraMargin;
            var h = Size.Height - (2 * shapeBorder);
            float x = shapeBorder;
            float y = shapeBorder;

            // With extra info and a measured label, the text box takes the label's height so the
            // info boxes follow directly below it.
            if (!TextLabelSize.IsEmpty &&
                ExtraInfoItems.Any())
            {
                h = TextLabelSize.Height;
            }

            var svgTextBox = new SvgVcTextBox();
            svgTextBox.Href = Href;
            svgTextBox.HrefShowInNew = HrefShowInNew;
            svgTextBox.SetCoords(x, y, w, h);
            svgTextBox.Font = Font == null ? displayOptions.DefaultFont.Font : Font;
            svgTextBox.BackColor = Color.White;
            svgTextBox.TextColor = TextColor == Color.Empty ? displayOptions.DefaultFont.Color : TextColor;
            svgTextBox.Text = Text;
            g.Add(svgTextBox.GetSvgElement());

            // Extra-info boxes are stacked from the bottom of the text, each moving the next down
            // by its own height.
            var ychain = y + h;
            foreach (var extraInfoText in ExtraInfoItems)
            {
                var r = new RectangleF(x, ychain, w, extraInfoText.Size.Height);
                extraInfoText.Size = new SizeF(r.Width, extraInfoText.Size.Height);
                extraInfoText.Location = new PointF(x, ychain);
                g.Add(extraInfoText.GetSvgElement());
                ychain += extraInfoText.Size.Height;
            }

            // Five appearances get a badge; Regular and any other value get none. Only Stop uses a
            // larger horizontal text offset (6.5), and NotCause is the only green circle.
            if (Appearance == Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.RootCause)
            {
                var rootCauseSvg = GetCircle(Color.Red, "R", 2.5, 3);
                g.Add(rootCauseSvg);
            }
            else if (Appearance == Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.Stop)
            {
                var stopSvg = GetCircle(Color.Red, "S", 6.5, 3);
                g.Add(stopSvg);
            }
            else if (Appearance == Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.ContribCause)
            {
                var contribCausesSvg = GetCircle(Color.Red, "C", 2.5, 3);
                g.Add(contribCausesSvg);
            }
            else if (Appearance == Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.NotCause)
            {
                var notCausedSvg = GetCircle(Color.Green, "N", 2.5, 3);
                g.Add(notCausedSvg);
            }
            else if (Appearance == Tordaza.BowTieXP.Data.Incidents.RcaEvent.Appearances.MoreInfoNeeded)
            {
                var insufficientDataSvg = GetTriangle(Color.Red, "?", 7.4, 6);
                g.Add(insufficientDataSvg);
            }

            return g;
        }

    }
}
