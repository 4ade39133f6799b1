/*
 * Builds a causation shape as a pink, rounded, black-outlined rectangle the size of Size. Inside
 * it, four lists of info boxes are stacked straight down with no arrows or visibility flags. The
 * content sits in from the edges by a fixed border. Each box is resized to the inner width and
 * moved into place, changing the box objects on every call.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgBscatCausationShape : ISvgShape, IHasExtraInfo
	{
		public System.Drawing.PointF Location { get; set; } = new System.Drawing.PointF(0,0);
		public string Id { get; set; } = Guid.NewGuid().ToString();
		public System.Drawing.SizeF Size { get; set; } = new System.Drawing.SizeF(150, 75);
        public BowTieFont Font { get; set; } = TextMeasurer.DefaultFont;
        public string Text { get; set; } = "";
		public System.Drawing.Color TextColor { get; set; } = System.Drawing.Color.Black;
		public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Pink;
		public string Tooltip { get; set; } = "";
        public string Data { get; set; } = "";
        public List<ExtraInfoBox> ItemsL1 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ItemsL2 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ItemsL3 { get; private set; } = new List<ExtraInfoBox>();
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; } = new List<ExtraInfoBox>();
       
        /// <summary>
        /// Inset between the rectangle's edge and its content, and the corner radius of the
        /// rectangle.
        /// </summary>
        private float shapeBorder = 5f;
        private float rxy = 5f;

        public SvgBscatCausationShape(BowTieCaseFile bowTieCaseFile)
        {
            BowTieCaseFile = bowTieCaseFile;
        }

        public BowTieCaseFile BowTieCaseFile { get; }

        /// <summary>
        /// Draws the background rectangle over the whole Size. It is added to the group before any
        /// box, so it is painted underneath them.
        /// </summary>
        private void AddRectangle(SvgGroup g)
        {         
             var r = new SvgRect();
             r.StrokeStyle.Stroke = "#000000";
             r.Height = Size.Height;
             r.Width = Size.Width;
             g.Add(r);

             Color = System.Drawing.Color.Pink;
             r.FillStyle.Fill = Color.ToSvgRgb();

             r.Rx = shapeBorder;
             r.Rx = shapeBorder;

             r.Rx = rxy;
             r.Ry = rxy;
        }

		public SvgElement GetSvgElement()
		{
            var g = new SvgGroup();
            g.CustomData["tooltip"] = Tooltip;
            g.CustomData["data"] = Data;
            g.CustomData["item-type"] = "causation";
            g.Class = "item";

            g.SetCustomArea(Location, Size);

            var options = BowTieCaseFile.DisplayOptions;

            g.Id = Id;
            g.Transform = "translate(" + Location.X.ToStringInv() + " " + Location.Y.ToStringInv() + ")";

            AddRectangle(g);
            
            // Inner width of the content: with width 150 and a border of 5, boxes are 140 wide and
            // start at x = 5.
            float width = Size.Width - (2 * shapeBorder);
            float height = Size.Height - shapeBorder - shapeBorder;

            float x = shapeBorder;
            float y = shapeBorder;

            // Running top edge for the next box, starting inside the top border.
            float currentY = y;

            // The levels follow one another with no gap or connector, so an empty list takes no
            // space.
            foreach (var item in ItemsL1)
            {
                var itemloc = new System.Drawing.PointF(x, currentY);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                currentY += item.Size.Height;
            }

            foreach (var item in ItemsL2)
            {
                var itemloc = new System.Drawing.PointF(x, currentY);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                currentY += item.Size.Height;
            }

            foreach (var item in ItemsL3)
            {
                var itemloc = new System.Drawing.PointF(x, currentY);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                currentY += item.Size.Height;
            }

            // Extra boxes come last. The rectangle keeps Size.Height, so content taller than 65
            // with a 75 height runs past its bottom edge.
            foreach (var item in ExtraInfoItems)
            {
                var itemloc = new System.Drawing.PointF(x, currentY);
                var theight = item.Size.Height;
                item.Size = new System.Drawing.SizeF(width, item.Size.Height);
                item.Location = itemloc;
                g.Add(item.GetSvgElement());
                currentY += item.Size.Height;
            }

            return g;
        }
	}
}
