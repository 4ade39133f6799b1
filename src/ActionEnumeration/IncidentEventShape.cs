/*
 * Draws an incident event or timeline event as a movable box in a column layout diagram by
 * overriding the base diagram item's layout sizes, colours and hover behaviour. The default colour
 * depends on the entity's type. ApplyColors then derives a darker body fill and a still darker
 * text background from the frame colour the base class has just applied. Hover checks use the
 * column layout kept at construction, so the mouse counts as inside only when it is within the
 * bounds and not over the diagram headers.
 */
#region

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;
using Point = System.Drawing.Point;

#endregion

#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace ActionEnumeration
{
    /// <summary>
    ///     Shape that represents an incident event or timeline event in the timeline diagram.
    /// </summary>
    internal sealed class IncidentEventShape : DiagramItem
    {
        /// <summary>
        /// Kept as a ColumnLayout, not just the base's diagram type, so UpdateHoverState can ask
        /// whether the mouse is over the headers.
        /// </summary>
        private readonly ColumnLayout _diagram;

        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="usedEntity">The entity to use.</param>
        /// <param name="bowTieList">The list this figure will reside in.</param>
        /// <param name="diagramForThisFigure">The diagram.</param>
        public IncidentEventShape(GraphableEntity usedEntity, IBowTieList bowTieList, ColumnLayout diagramForThisFigure) : base(usedEntity, bowTieList, diagramForThisFigure)
        {
            _diagram = diagramForThisFigure;
            Movable = true;
        }

        #endregion Constructors

        #region Figure Layout Properties

        protected override int BottomMargin => 0;

        protected override int LeftInset => 1;

        protected override int MinTextHeight => 35;

        protected override int Margin => 0;

        /// <summary>
        /// With no entity the default width is used; otherwise the width comes from the owning case
        /// file's display options, so all shapes of one case file share it.
        /// </summary>
        internal override float EventWidth => Entity == null ? DiagramDisplayOptions.TimelineShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.TimelineShapeWidth;

        protected override int TextPadding => 1;

        protected override int TextPaddingY => 1;

        /// <summary>
        /// Always reports no shadow, and the setter ignores the value, so a shadow can never be
        /// switched on.
        /// </summary>
        internal override bool DropShadowed
        {
            get => false;
            set
            {
            }
        }

        protected override ColorsAndPattern DefaultColors
        {
            get
            {
                // BaseIncidentEvent is tested first, so an entity that matched both types would be
                // dark blue.
                if (Entity is BaseIncidentEvent) return new ColorsAndPattern(Color.DarkBlue);
                if (Entity is TimelineEvent) return new ColorsAndPattern(Color.FromArgb(66, 157, 232));
                return new ColorsAndPattern(Color.Pink);
            }
        }

        protected override bool HasCollapseHandle => false;

        #endregion Figure Layout Properties

        #region Inherited Methods & Properties

        protected override void InitializeShape()
        {
            // Create GO objects to compose this figure
            base.InitializeShape();

            // Runs after base.InitializeShape so these values replace whatever the base set up.
            BodyFrame.VerticalExtraSpace = new SizeF(1, 1);
            HandlePadding = new System.Drawing.Size(8, 8);
            Width = 150;
        }

        protected override void ApplyColors()
        {
            base.ApplyColors();

            // Depends on base.ApplyColors having run first, since the frame fill it set is the
            // starting colour: fill is one step darker than the fixed frame colour, and the text
            // background is darker again by 13.
            Color frameColor = BodyFrame.FillColor;
            Color fillColor = DarkerColor(FixColor(frameColor));
            Color textBackgroundColor = DiagramItem.DarkerColor(fillColor, 13);
            Brush fillBrush = new SolidBrush(fillColor);
            Brush textBackgroundBrush = new SolidBrush(textBackgroundColor);

            BodyFrame.Brush = fillBrush;
            BodyFrame.HighlightColor = BodyFrame.FillColor;
            TextBlock.BackgroundBrush = textBackgroundBrush;
            // With no pen or brush on the text frame, only the body fill and the text block's own
            // background show.
            TextFrame.Pen = null;
            TextFrame.Brush = null;
            TextBlock.Bordered = false;
            BodyFrame.Pen = new Pen(Color.Gray, 0.4f);

            foreach (ExtraInfoItem2 item in ExtraInfoItems)
            {
                item.BorderPen = (Pen)BodyFrame.Pen.Clone();
                item.BorderPen = null;
            }
        }

        protected override void UpdateHoverState(PointF mousePoint)
        {
            RectangleF bounds = Bounds;
            bool isMouseInsideFigure = false;

            // A null diagram, or a mouse over the headers, leaves the handle hidden even inside
            // the bounds.
            if (bounds.Contains(mousePoint))
            {
                ColumnLayout diagram = _diagram;
                if (diagram != null && !diagram.IsMouseInsideHeaders) isMouseInsideFigure = true;
            }

            CollapseHandleVisible = isMouseInsideFigure;
        }

        #endregion Inherited Methods & Properties
    }
}
