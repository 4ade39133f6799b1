using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Diagram.Svg;
using Northwoods.Go;

namespace ActionEnumeration
{
    #region TripodPreconditionNode

    /// <summary>
    /// Custom shape used to visually represent a Tripod Precondition
    /// </summary>
    sealed class TripodPreconditionNode : DiagramItem, ISvgShapeFactory
    {
        private readonly IncidentLayoutTool _bowTieDiagramControl;
        protected ActionHandle ConditionMarker;

        public TripodPreconditionNode(GraphableEntity entity, IBowTieList list, IncidentLayoutTool layoutTool)
            : base(entity, list, layoutTool)
        {
            // This keeps the layout tool as an IncidentLayoutTool so the badge click can open its
            // attribute dialog. The base class receives the same object.
            _bowTieDiagramControl = layoutTool;
        }

        protected Precondition PreconditionItem => Entity as Precondition;

        protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.FromArgb(0, 0, 255), (HatchStyle)(-1), Color.White);

        protected override void InitializeShape()
        {
            base.InitializeShape();
            // The 3x3 corner diameter is shared by all three failure-chain shapes, so they keep
            // the same rounded outline.
            BodyFrame.CornerSize = new SizeF(3, 3);
        }

        /// <summary>
        /// Returns the width of the shape either as defined in the diagram
        /// display options, or if there is no entity returns the default width.
        /// </summary>
        internal override float EventWidth => (Entity == null) ? DiagramDisplayOptions.IncidentShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
        protected override int Margin => 5;

        protected override int BottomMargin => 0;

        protected override bool HasVisibleChildren() => false;

        protected override void CreateAdornments()
        {
            base.CreateAdornments();
            // The badge is bound to this entity. Adding it to the adornments lets the layout and
            // visibility overrides below position and show it.
            ConditionMarker = new ActionHandle(DiagramView, Entity, HandleAttributeBadgeClick, typeof(LatentFailure));
            ConditionMarker.FromEntity = Entity;
            adornments.Add(ConditionMarker);
        }

        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();
            // Without an entity the badge is not repositioned and keeps its last location.
            if (Entity == null)
                return;
            // This centres the badge on the left edge, 25 units below the top. For example,
            // Location (100,40), LeftInset 4 and a 16x16 badge give (100-4-8, 40+25-8) = (88,57).
            ConditionMarker.Location = new PointF(Location.X - LeftInset - ConditionMarker.Width / 2, Location.Y + 25 - (ConditionMarker.Height / 2));
        }

        protected override void UpdateAdornmentVisibility()
        {
            // The badge shows only when the pointer is near it. This is set before the base
            // visibility pass runs.
            ConditionMarker.Visible = IsNearProbePoint(ConditionMarker);
            base.UpdateAdornmentVisibility();
        }

        private void HandleAttributeBadgeClick()
        {
            // This is a direct cast, so Entity must be a Precondition here or an
            // InvalidCastException is thrown.
            _bowTieDiagramControl.ShowThreatAttributeDialog((Precondition)Entity);
        }

        public override string GetTooltipText(PointF viewPt)
        {
            return ResourceText.GetString("PreconditionIdentifierDefinition");
        }

        /// <summary>
        /// Returns a Svg version of this shape.
        /// </summary>
        public ISvgShape CreateShape(BowTieCaseFile bowTieCaseFile)
        {
            // Id stays null when there is no entity. The label box spans the full shape width at
            // the text block's height.
            SvgIncidentShape svgShape = new SvgIncidentShape(bowTieCaseFile)
            {
                Location = Location,
                Size = Size,
                Text = Caption,
                Color = BodyFrame.FillColor,
                GradientColor = BodyFrame.HatchColor,
                Font = (BowTieFont)TextFont,
                TextColor = TextColor,
                TextLabelSize = new SizeF(Size.Width, TextBlock.Size.Height),
                Appearance = SvgIncidentShape.AppearanceEnum.TripodPrecondition,
                Id = Entity?.Guid.ToString()
            };

            // Extra info rows are added after the shape's own properties are set.
            CopyExtraInfoRows(bowTieCaseFile, this, svgShape);

            return svgShape;
        }
    }

    #endregion

    #region TripodLatentFailureNode

    /// <summary>
    /// Custom shape used to visually represent a Tripod Latent Failure
    /// </summary>
    sealed class TripodLatentFailureNode : DiagramItem, ISvgShapeFactory
    {
        /// <summary>
        /// This shape takes a plain view and adds no badge, so it needs no layout tool.
        /// </summary>
        public TripodLatentFailureNode(GraphableEntity entity, IBowTieList list, ICollapsibleDiagramView view)
            : base(entity, list, view)
        {
        }

        protected LatentFailure LatentFailureItem => Entity as LatentFailure;

        protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.FromArgb(255, 255, 0), (HatchStyle)(-1), Color.White);

        protected override void InitializeShape()
        {
            base.InitializeShape();
            BodyFrame.CornerSize = new SizeF(3, 3);
        }

        /// <summary>
        /// Returns the width of the shape either as defined in the diagram
        /// display options, or if there is no entity returns the default width.
        /// </summary>
        internal override float EventWidth => (Entity == null) ? DiagramDisplayOptions.IncidentShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
        protected override int Margin => 5;

        protected override int BottomMargin => 0;

        protected override bool HasVisibleChildren() => false;

        public override string GetTooltipText(PointF viewPt)
        {
            return ResourceText.GetString("PreconditionIdentifierDefinition");
        }

        /// <summary>
        /// Returns a Svg version of this shape.
        /// </summary>
        public ISvgShape CreateShape(BowTieCaseFile bowTieCaseFile)
        {
            SvgIncidentShape svgShape = new SvgIncidentShape(bowTieCaseFile)
            {
                Location = Location,
                Size = Size,
                Text = Caption,
                Color = BodyFrame.FillColor,
                GradientColor = BodyFrame.HatchColor,
                Font = (BowTieFont)TextFont,
                TextColor = TextColor,
                TextLabelSize = new SizeF(Size.Width, TextBlock.Size.Height),
                Appearance = SvgIncidentShape.AppearanceEnum.TripodLatentFailure,
                Id = Entity?.Guid.ToString()
            };

            CopyExtraInfoRows(bowTieCaseFile, this, svgShape);

            return svgShape;
        }
    }

    #endregion

    #region TripodActiveFailureNode

    /// <summary>
    /// Custom shape used to visually represent a Tripod Active Failure
    /// </summary>
    sealed class TripodActiveFailureNode : DiagramItem, ISvgShapeFactory
    {
        private readonly IncidentLayoutTool _bowTieDiagramControl;
        protected ActionHandle ConditionMarker;

        public TripodActiveFailureNode(GraphableEntity entity, IBowTieList list, IncidentLayoutTool layoutTool)
            : base(entity, list, layoutTool)
        {
            _bowTieDiagramControl = layoutTool;
        }

        protected ActiveFailure ActiveFailureItem => Entity as ActiveFailure;

        protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.DarkGray, (HatchStyle)(-1), Color.White);

        protected override void InitializeShape()
        {
            base.InitializeShape();
            BodyFrame.CornerSize = new SizeF(3, 3);
        }

        /// <summary>
        /// Returns the width of the shape either as defined in the diagram
        /// display options, or if there is no entity returns the default width.
        /// </summary>
        internal override float EventWidth => (Entity == null) ? DiagramDisplayOptions.IncidentShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
        protected override int Margin => 5;

        protected override int BottomMargin => 0;

        protected override bool HasVisibleChildren() => false;

        protected override void CreateAdornments()
        {
            base.CreateAdornments();
            // As for the precondition badge, this binds the badge to this entity and registers it
            // with the adornments.
            ConditionMarker = new ActionHandle(DiagramView, Entity, HandleAttributeBadgeClick, typeof(Precondition));
            ConditionMarker.FromEntity = Entity;
            adornments.Add(ConditionMarker);
        }

        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();
            if (Entity == null)
                return;
            // This uses the same placement as the precondition badge: centred on the left edge, 25
            // units below the top.
            ConditionMarker.Location = new PointF(Location.X - LeftInset - ConditionMarker.Width / 2, Location.Y + 25 - (ConditionMarker.Height / 2));
        }

        protected override void UpdateAdornmentVisibility()
        {
            ConditionMarker.Visible = IsNearProbePoint(ConditionMarker);
            base.UpdateAdornmentVisibility();
        }

        private void HandleAttributeBadgeClick()
        {
            // This is a direct cast, so Entity must be an ActiveFailure here or an
            // InvalidCastException is thrown.
            _bowTieDiagramControl.ShowPreconditionAttributeDialog((ActiveFailure)Entity);
        }

        public override string GetTooltipText(PointF viewPt)
        {
            return ResourceText.GetString("PreconditionIdentifierDefinition");
        }

        /// <summary>
        /// Returns a Svg version of this shape.
        /// </summary>
        public ISvgShape CreateShape(BowTieCaseFile bowTieCaseFile)
        {
            SvgIncidentShape svgShape = new SvgIncidentShape(bowTieCaseFile)
            {
                Location = Location,
                Size = Size,
                Text = Caption,
                Color = BodyFrame.FillColor,
                GradientColor = BodyFrame.HatchColor,
                Font = (BowTieFont)TextFont,
                TextColor = TextColor,
                TextLabelSize = new SizeF(Size.Width, TextBlock.Size.Height),
                Appearance = SvgIncidentShape.AppearanceEnum.TripodActiveFailure,
                Id = Entity?.Guid.ToString()
            };

            CopyExtraInfoRows(bowTieCaseFile, this, svgShape);

            return svgShape;
        }
    }

    #endregion

    #region GoRoundedRectangle

    /// <summary>
    /// This is a rounded rectangle whose shadow outline is drawn with a transparent pen.
    /// </summary>
    sealed class ShadowRoundedRectangle : GoRoundedRectangle
    {

        // Although this method is supplied and used internally, doesn't appear to be implemented properly 
        // and we need to make it transparent on other shapes, so sending shadow to virtually nothing
        public override Pen GetShadowPen(GoView view, float width)
        {
            // A new transparent pen is returned on each call, so the shadow outline leaves no
            // visible mark.
            return new Pen(Color.Transparent);
        }

        /// <summary>
        /// Draw the shadow shape.
        /// </summary>
        /// <param name="g">
        /// The <see cref="System.Drawing.Graphics"/> to draw into.
        /// </param>
        /// <param name="view">
        /// The <see cref="GoView"/> this object is displayed in.
        /// </param>
        /// <param name="path">
        /// The <see cref="System.Drawing.Drawing2D.GraphicsPath"/> needed
        /// to draw the shadow.
        /// </param>
        private new void DrawShadow(
            Graphics g,
            GoView view,
            GraphicsPath path)
        {
            SizeF shadowOffset = GetShadowOffset(view);
            // This shifts the drawing origin by the shadow offset so the path is filled offset
            // from the shape.
            g.TranslateTransform(shadowOffset.Width, shadowOffset.Height);
            Brush shadowBrush = GetShadowBrush(view);
            // With a null pen only the fill brush is applied, so the shadow has no outline.
            DrawPath(g, view, null, shadowBrush, path);
            // This undoes the shift so that later drawing on the same Graphics is not offset.
            g.TranslateTransform(-shadowOffset.Width, -shadowOffset.Height);
        }
    }

    #endregion

}
