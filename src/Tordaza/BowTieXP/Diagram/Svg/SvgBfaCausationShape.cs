/*
 * Builds a causation shape as up to three tiers of info boxes stacked top to bottom, joined by
 * short vertical arrows. Tier two is drawn only when R2ShouldShow is true. Tier three needs both
 * R2ShouldShow and R3ShouldShow. ExtraInfoItems always come last. Each box is resized to the
 * shape's width and moved into place, so the box objects carry this layout after every call.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgBfaCausationShape : ISvgShape, IHasExtraInfo
    {
        public System.Drawing.PointF Location { get; set; } = new System.Drawing.PointF(0, 0);
        public string Text { get; set; } = "";
        public BowTieFont Font
        {
            get;
            set;
        } = TextMeasurer.DefaultFont;
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public System.Drawing.Color TextColor { get; set; } = System.Drawing.Color.Black;

        public System.Drawing.SizeF Size { get; set; } = new System.Drawing.SizeF(150, 75);

        public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        /// <summary>
        /// Tiers of boxes, drawn in order L1, L2, L3 with an arrow before each of the later two.
        /// </summary>
        public List<ExtraInfoBox> ItemsL1 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ItemsL2 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ItemsL3 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; } = new List<ExtraInfoBox>();

        public bool R2ShouldShow { get; set;
        } = true;
        public bool R3ShouldShow { get; set;
        } = true;

        /// <summary>
        /// Vertical space between two tiers; it is taken up by the connecting arrow.
        /// </summary>
        private float arrowLengthMargin = 15f;

        public SvgBfaCausationShape(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;
        }

        public BowTieCaseFile BowTieCaseFile { get; }

        public SvgElement GetSvgElement()
        {
            // Scale applied to the arrow markers on the connecting lines.
            double arrowScale = 0.5d;

            var g = new SvgGroup();
            g.CustomData["tooltip"] = Tooltip;
            g.CustomData["data"] = Data;
            g.CustomData["item-type"] = "causation";
            g.Class = "item";

            g.SetCustomArea(Location, Size);

            var options = BowTieCaseFile.DisplayOptions;

            g.Id = Id;
            g.Transform = "translate(" + Location.X.ToStringInv() + " " + Location.Y.ToStringInv() + ")";

            float width = Size.Width;
            float height = Size.Height;

            float x = 0;
            float y = 0;

            // Tier-one boxes start at the top-left corner; their heights add up in y, and each
            // width is forced to Size.Width.
            foreach (var item in ItemsL1)
            {
                var itemloc = new System.Drawing.PointF(x, y);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                y += item.Size.Height;
            }

            // When this is false, neither tier two nor tier three is drawn, whatever R3ShouldShow
            // says, and the extra boxes follow tier one directly.
            if (R2ShouldShow)
            {
                var line = new SvgLine();
                line.ArrowScale = arrowScale;
                // Vertical arrow at the horizontal centre: width 150 after boxes 20 and 30 high
                // runs from (75,50) to (75,65), and tier two starts at 65.
                line.SetCoords(Size.Width / 2, y, Size.Width / 2, y + arrowLengthMargin);
                // The marker sits at the start point, which is the upper end at the bottom of the
                // tier above.
                line.ArrowStart = true;
                g.Add(line);

                y += arrowLengthMargin;

                foreach (var item in ItemsL2)
                {
                    var itemloc = new System.Drawing.PointF(x, y);
                    var theight = item.Size.Height;
                    item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                    item.Location = itemloc;
                    g.Add(item.GetSvgElement());
                    y += item.Size.Height;
                }

                // Tier three also gets its connecting arrow only when R3ShouldShow is true.
                if (R3ShouldShow)
                {
                    line = new SvgLine();
                    line.ArrowScale = arrowScale;
                    line.SetCoords(Size.Width / 2, y, Size.Width / 2, y + arrowLengthMargin);
                    line.ArrowStart = true;
                    g.Add(line);

                    y += arrowLengthMargin;
                    foreach (var item in ItemsL3)
                    {
                        var itemloc = new System.Drawing.PointF(x, y);
                        var theight = item.Size.Height;
                        item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                        item.Location = itemloc;
                        g.Add(item.GetSvgElement());
                        y += item.Size.Height;
                    }
                }
            }

            // Extra boxes follow whatever tiers were drawn. Size.Height limits nothing, so a tall
            // stack can reach below the shape's set area.
            foreach (var item in ExtraInfoItems)
            {
                var itemloc = new System.Drawing.PointF(x, y);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                y += item.Size.Height;
            }

            return g;
        }
    }
}
