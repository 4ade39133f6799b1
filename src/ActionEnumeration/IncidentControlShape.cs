/*
 * Builds the SVG for one incident control: a small vertical bar, a text label under it, and any
 * extra-info boxes stacked below that. The Appearance value picks the bar. Effective, Missing and
 * Unreliable get one full bar, and Inadequate and Failed get two short end pieces with a gap
 * between them. Filled bars use a top-to-bottom gradient that is defined inside the same group.
 * The case file's DisplayOptions give the font and text colour when none are set. All children use
 * coordinates relative to the shape's top-left corner, because the group is translated to
 * Location.
 */
using System.Drawing;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram.Svg;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace ActionEnumeration
{
	/// <summary>
	/// This class represents a shape that is used for incidents in the
	/// context diagrams.
	/// </summary>
	public sealed class IncidentControlShape : ISvgShape, IHasExtraInfo
	{
		#region fields

		/// <summary>
		/// Case file whose DisplayOptions give the default font and colour for the label; it is
		/// also exposed as BowTieCaseFile.
		/// </summary>
		private readonly BowTieCaseFile _dm;

		#endregion
		#region constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public IncidentControlShape(BowTieCaseFile cf)
		{
			_dm = cf;
		}

		#endregion
		#region properties

        public string Id
        {
            get => _id;
            set => _id = value;
        }
        public PointF Location
        {
            get => _location;
            set => _location = value;
        }
        public SizeF Size
        {
            get => _size;
            set => _size = value;
        }
        public string Text
        {
            get => _text;
            set => _text = value;
        }
        public BowTieFont Font
        {
            get => _font;
            set => _font = value;
        }
        public Color TextColor
        {
            get => _textColor;
            set => _textColor = value;
        }
        public SizeF TextLabelSize
        {
            get => _textLabelSize;
            set => _textLabelSize = value;
        }
        public Color BarrierColor
        {
            get => _barrierColor;
            set => _barrierColor = value;
        }
        public Color BarrierGradientColor
        {
            get => _barrierGradientColor;
            set => _barrierGradientColor = value;
        }
        public string Tooltip
        {
            get => _tooltip;
            set => _tooltip = value;
        }
        public string Data
        {
            get => _data;
            set => _data = value;
        }
        public BowTieCaseFile BowTieCaseFile => _dm;
        /// <summary>
        /// Boxes drawn under the label; GetSvgElement overwrites each box's Location and width
        /// every time it runs.
        /// </summary>
        public List<ExtraInfoBox> ExtraInfoItems { get; private set; } = new List<ExtraInfoBox>();

        /// <summary>
        /// Chooses how many bar pieces are drawn and whether each is gradient-filled or grey and
        /// dashed.
        /// </summary>
        public IncidentControl.Appearances Appearance
        {
            get => _appearance;
            set => _appearance = value;
        }
        
        #endregion
        #region fields

        private string _id = "";
        private PointF _location = new PointF(0, 0);
        private string _text = "";
        private SizeF _size = SizeF.Empty;

        private string _data = "";
        private BowTieFont _font = null;
        private Color _textColor = Color.Empty;
        private SizeF _textLabelSize = SizeF.Empty;
        private Color _barrierColor = Color.Black;
        private Color _barrierGradientColor = Color.White;
        private string _tooltip = "";

        /// <summary>
        /// Bar size in group coordinates; the height is also the y at which the label starts.
        /// </summary>
        private float flatShapeWidth = 20;
        private float flatShapeHeight = 50;
        private IncidentControl.Appearances _appearance = IncidentControl.Appearances.Effective;

        #endregion
        #region methods

        /// <summary>
        /// Get the SVG elements that represent this shape.
        /// </summary>
        /// <returns>Element that represents this shape.</returns>
        public SvgElement GetSvgElement()
		{
			// Tooltip, data and item type travel as custom data on the group, with class "item",
			// so they stay with the shape's element.
			SvgGroup g = new SvgGroup();
			g.CustomData["tooltip"] = Tooltip;
			g.CustomData["data"] = Data;
			g.CustomData["item-type"] = "barrier";
			g.Class = "item";

			g.SetCustomArea(Location, Size);
			
			// The gradient goes into the group's own Defs, so the bar fills below can refer to it
			// by id.
			SvgElement gradient = GetGradientSvgElement();
			g.Defs.Add(gradient);

			var options = BowTieCaseFile.DisplayOptions;

			g.Id = Id;
			// Moves the whole group to Location, so every child below is placed relative to (0,0).
			g.Transform = "translate(" + Location.X.ToStringInv() + " " + Location.Y.ToStringInv() + ")";

			float y = 0;

			const int rxy = 1;

			// Unreliable narrows the bar from 20 to 8 by writing to the field itself.
			if (Appearance == IncidentControl.Appearances.Unreliable)
			{
				flatShapeWidth = 8;
			}

			// Centres the bar horizontally: width 150 gives (150 - 20) / 2 = 65, or 71 for an
			// 8-wide Unreliable bar.
			float shapeX = (Size.Width - flatShapeWidth) / 2;

            // Draw first part of incident
            // If incident is unreliable, the whole incident will be drawn
            if ((Appearance == IncidentControl.Appearances.Effective || Appearance == IncidentControl.Appearances.Missing) || Appearance == IncidentControl.Appearances.Unreliable)
			{
				var flatShape = new SvgRect
				{
					Rx = rxy,
					Ry = rxy,
					X = shapeX,
					Y = 0,
					Width = flatShapeWidth,
					Height = flatShapeHeight
				};

                // Effective and Unreliable use the gradient; Missing gets a grey, dashed outline
                // instead.
                if (Appearance == IncidentControl.Appearances.Effective || Appearance == IncidentControl.Appearances.Unreliable)
				{
					flatShape.FillStyle.Fill = gradient.Id.ToSvgUrl();
				}
				else if (Appearance == IncidentControl.Appearances.Missing)
				{
                    flatShape.FillStyle.Fill = "#cccccc";
                    flatShape.StrokeStyle.Dashed = true;
				}

				g.Add(flatShape);
			}
			else if (Appearance == IncidentControl.Appearances.Inadequate || Appearance == IncidentControl.Appearances.Failed)
            {
                // Splits the bar into thirds: 50 / 3 ≈ 16.67, so the bottom piece starts at about
                // 33.33 and the middle third is left empty.
                var partHeight = flatShapeHeight / 3;

                var flatShapePart1 = new SvgRect
                {
                    Rx = rxy,
                    Ry = rxy,
                    X = shapeX,
                    Y = 0,
                    Width = flatShapeWidth,
                    Height = partHeight
                };

                g.Add(flatShapePart1);

                var flatShapePart2 = new SvgRect
                {
                    Rx = rxy,
                    Ry = rxy,
                    X = shapeX,
                    Y = flatShapeHeight - partHeight,
                    Width = flatShapeWidth,
                    Height = partHeight
                };
                flatShapePart2.FillStyle.Fill = gradient.Id.ToSvgUrl();

                g.Add(flatShapePart2);

				// Failed fills both pieces with the gradient; Inadequate makes the top piece grey
				// and dashed, like Missing.
				if (Appearance == IncidentControl.Appearances.Failed)
				{
                    flatShapePart1.FillStyle.Fill = gradient.Id.ToSvgUrl();
                }
				else
                {
                    flatShapePart1.FillStyle.Fill = "#cccccc";
                    flatShapePart1.StrokeStyle.Dashed = true;
                }
            }

			// The label sits right under the bar's full height, whether or not a bar was drawn.
			y += flatShapeHeight;

			var textbox = new SvgVcTextBox();
			textbox.Size = TextLabelSize;
			// A null Font falls back to the default font from DisplayOptions. An empty TextColor
			// takes that font's colour and is written back to the property, so later calls keep
			// it.
			var fc = options.DefaultFont;
			var font = Font;
			if (font == null)
				font = options.DefaultFont.Font;
			if (TextColor == Color.Empty)
				TextColor = fc.Color;
			textbox.Font = font;
			textbox.TextColor = TextColor;
			textbox.Location = new PointF(0, y);
			textbox.Text = Text;

			g.Add(textbox.GetSvgElement());
			// Moves y down by the label height; for example, a 30-high label puts the first extra
			// box at 80.
			y += textbox.Size.Height;

			// Each box is stretched to the shape's width, keeps its own height and is stacked with
			// no gap.
			foreach (var item in ExtraInfoItems)
			{
				var itemloc = new PointF(0, y);
				var height = item.Size.Height;
				item.Size = new SizeF(Size.Width, item.Size.Height);
				item.Location = itemloc;
				g.Add(item.GetSvgElement());
				y += item.Size.Height;
			}

			return g;
		}
		/// <summary>
		/// Gets the SVG Linear Gradient for the Incident shape.
		/// </summary>
		SvgElement GetGradientSvgElement()
		{
			var gradient = new SvgGradient();
			// A new Guid for each call gives every gradient its own id, so several shapes in one
			// SVG never point at the same definition.
			gradient.Id = "g_i" + System.Guid.NewGuid().ToString();
			// The barrier colour sits at both ends and the gradient colour at the middle, so the
			// bar is lighter across its centre.
			gradient.Stops.Add(new SvgStop { Color = BarrierColor.ToSvgRgb(), Offset = 0 });
			gradient.Stops.Add(new SvgStop { Color = BarrierGradientColor.ToSvgRgb(), Offset = .5 });
			gradient.Stops.Add(new SvgStop { Color = BarrierColor.ToSvgRgb(), Offset = 1 });

			// Runs the gradient from the top centre to the bottom centre, so the colour changes
			// along the bar's height.
			gradient.SetCoords(0.5, 0, 0.5, 1);

			return gradient;
		}

		#endregion
	}
}
