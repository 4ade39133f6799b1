/*
 * Draws an incident control as a node in a bow-tie style diagram and exports it to SVG. The node
 * is built from three hatched placeholder segments and two dotted borders, and only some of them
 * are shown, depending on the control's appearance. A caption frame sits below them, followed by
 * optional extra-info rows. Five action handles are placed around the node; clicking one asks the
 * incident layout tool to insert a BBM event, another incident control or a causation before or
 * after this control. The base diagram item calls the overrides here, and `InitializeShape` must
 * create the parts before `ApplyColors`, `ApplyShadow` and `LayoutText` touch them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Data = Tordaza.BowTieXP.Data;
using Diagram = Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    /// <summary>
    /// Diagram node for an incident control. It also implements `ISvgShapeFactory`, so it can build
    /// its own SVG counterpart for export.
    /// </summary>
    internal sealed class IncidentShape : DiagramItem,
    ISvgShapeFactory
    {
        #region Components.

        /// <summary>
        /// Full-height solid segment for the normal and unreliable appearances. It is sized in
        /// every layout branch, even when hidden, so its height always sets where the caption
        /// starts.
        /// </summary>
        protected HatchedRectangle TopPlaceholder;

        /// <summary>
        /// Hatched segment for the top third of the failed appearance.
        /// </summary>
        protected HatchedRectangle MiddlePlaceholder;

        /// <summary>
        /// Hatched segment for the bottom third, shown in both the failed and the inadequate
        /// appearances.
        /// </summary>
        protected HatchedRectangle BottomPlaceholder;

        /// <summary>
        /// Dotted outline for the top third of the inadequate appearance. It has no fill.
        /// </summary>
        protected GoRoundedRectangle InadequateBorder;

        /// <summary>
        /// Dotted full-height outline for the missing appearance. It has no fill.
        /// </summary>
        protected GoRoundedRectangle MissingBorder;

        #endregion  // Components.

        #region Menu-handler related fields and properties.

        /// <summary>
        /// The same tool passed to the base constructor, kept under its concrete type so the click
        /// handlers can call its insertion methods.
        /// </summary>
        private readonly IncidentLayoutTool incidentLayoutTool;

        /// <summary>
        /// Pair of left-side handles: one inserts a BBM event and the other an incident control
        /// before this one.
        /// </summary>
        protected ActionHandle LeftBbmHandle;
        protected ActionHandle RightBbmHandle;
        /// <summary>
        /// Pair of right-side handles for inserting after this control. They are only shown on the
        /// last item in the list.
        /// </summary>
        protected ActionHandle LeftIncidentHandle;
        protected ActionHandle RightIncidentHandle;
        /// <summary>
        /// Bottom-center handle that adds the single causation allowed for this methodology.
        /// </summary>
        protected ActionHandle CausationHandle;

        #endregion  // Menu-handler related fields and properties.

        /// <summary>Default constructor.</summary>
        public IncidentShape(Data.GraphableEntity graphableEntity,
            Data.IBowTieList bowTieList, IncidentLayoutTool layoutTool)
            : base(graphableEntity, bowTieList, layoutTool)
        {
            incidentLayoutTool = layoutTool;
        }

        #region IncidentControl specific.

        /// <summary>The IncidentControl to which this diagram node is mapped.</summary>
        protected Data.Incidents.IncidentControl Incident
        {
            // Null when the entity is missing or is not an IncidentControl, and callers that
            // dereference it assume it is set.
            get { return Entity as Data.Incidents.IncidentControl; }
        }

        #endregion  // IncidentControl specific.

        #region Color.

        /// <summary>
        /// Gets the color used to draw the border and the background of this element.
        /// </summary>
        /// <returns>The colors and pattern.</returns>
        public override Data.ColorsAndPattern GetColors()
        {
            // Without an incident, the empty color set gets the wash-out adjustment first and the
            // emphasis adjustment applied to that result.
            if (Incident == null)
                return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(Data.ColorsAndPattern.Empty));
            Incident.OwningBowTieCaseFile.DisplayOptions.GetColorToDisplay(
                typeof(Data.Incidents.IncidentControl));
            // For a real incident, the colors come from the base implementation.
            return base.GetColors();
        }

        /// <summary>Black on white, without a hatch pattern.</summary>
        protected override Data.ColorsAndPattern DefaultColors =>
            new Data.ColorsAndPattern(Color.Black, (HatchStyle)(-1), Color.White);

        #endregion  // Color.

        #region Height.

        /// <summary>Gets or sets the height of this incident panel.</summary>
        /// <value>The height of the panel inner.</value>
        public int ShapeHeight
        {
            get { return shapeHeight; }
            set
            {
                // Views are invalidated after storing the value, so the next layout uses the new
                // height.
                shapeHeight = value;
                InvalidateViews();
            }
        }
        /// <summary>
        /// Default of 50. The handles placed at Y + 25 in LayoutAdornments line up with the
        /// mid-height side ports only at this height.
        /// </summary>
        private int shapeHeight = 50;

        #endregion  // Height.

        #region Line thickness.

        /// <summary>
        /// Falls back to the diagram-wide default when no entity is attached; otherwise it reads
        /// the owning case file's display options.
        /// </summary>
        private int LineThickness =>
            Entity == null
                ? Data.DiagramDisplayOptions.DiagramLineThicknessDefault
                : Entity.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness;

        #endregion  // Line thickness.

        #region Width.

        /// <summary>
        /// Width of the whole node. It uses the same fallback as the line thickness: the default
        /// constant with no entity, otherwise the case file's incident shape width.
        /// </summary>
        internal override float EventWidth =>
            Entity == null
                ? Data.DiagramDisplayOptions.IncidentShapeWidthDefault
                : Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
        #endregion

        #region Initialization.

        /// <summary>Override: Create components and add them to this group.</summary>
        protected override void CreateAdornments()
        {
            // The base adornments are created first, and the five handles are then appended to the
            // same adornments list.
            base.CreateAdornments();

            LeftBbmHandle = new ActionHandle(
                DiagramView, Entity, OnLeftBbmHandleClicked,
                typeof(Data.Incidents.BbmEvent));
            RightBbmHandle = new ActionHandle(
                DiagramView, Entity, OnRightBbmHandleClicked,
                typeof(Data.Incidents.BbmEvent));
            LeftIncidentHandle = new ActionHandle(
                DiagramView, Entity, OnLeftIncidentHandleClicked,
                typeof(Data.Incidents.IncidentControl));
            RightIncidentHandle = new ActionHandle(
                DiagramView, Entity, OnRightIncidentHandleClicked,
                typeof(Data.Incidents.IncidentControl));
            // The handle's target type depends on the methodology. GetCausationType throws for an
            // unknown methodology, so creating the adornments fails for such a diagram.
            CausationHandle = new ActionHandle(
                DiagramView, Entity, OnCausationHandleClicked,
                GetCausationType());

            // Only for Tripod is the handle's ToEntity set to this incident. BFA and BSCAT leave
            // it as constructed.
            if (Incident.Incident.MethodologyType ==
                Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod)
                CausationHandle.ToEntity =
                    Incident;

            adornments.Add(LeftBbmHandle);
            adornments.Add(RightBbmHandle);
            adornments.Add(LeftIncidentHandle);
            adornments.Add(RightIncidentHandle);
            adornments.Add(CausationHandle);
        }

        /// <summary>
        /// Override: Position the handles.
        /// </summary>
        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();

            // Reposition continuation markers.
            var posInList = BowTieList.IndexOf(Entity);
            var lastIndex = BowTieList.Count - 1;
            var hasPrevious = posInList > 0;
            var hasNext = posInList < lastIndex;
            // A control with a predecessor gets its left handles straddling the left edge at X - 8
            // and X + 8. The first control gets them inside the node at X + 9 and X + 25.
            if (hasPrevious)
            {
                LeftBbmHandle.Location = new PointF(
                    Location.X - 8 - LeftBbmHandle.Width / 2,
                    Location.Y + 25 - LeftBbmHandle.Height / 2);
                LeftIncidentHandle.Location = new PointF(
                    Location.X + 8 - LeftBbmHandle.Width / 2,
                    Location.Y + 25 - LeftBbmHandle.Height / 2);
            }
            else
            {
                LeftBbmHandle.Location = new PointF(
                    Location.X + 9 - LeftBbmHandle.Width / 2,
                    Location.Y + 25 - LeftBbmHandle.Height / 2);
                LeftIncidentHandle.Location = new PointF(
                    Location.X + 25 - LeftBbmHandle.Width / 2,
                    Location.Y + 25 - LeftBbmHandle.Height / 2);
            }
            // Right handles sit inside the right edge, with the incident handle 25 in and the BBM
            // handle 9 in. This mirrors the first-item left layout.
            RightIncidentHandle.Location = new PointF(
                Location.X + Width - 25 - RightBbmHandle.Width / 2,
                Location.Y + 25 - RightBbmHandle.Height / 2);
            RightBbmHandle.Location = new PointF(
                Location.X + Width - 9 - RightBbmHandle.Width / 2,
                Location.Y + 25 - RightBbmHandle.Height / 2);
            // Centered horizontally and straddling the bottom edge, because half the handle's
            // height is subtracted from the bottom Y.
            CausationHandle.Location = new PointF(
                Location.X + Width / 2 - CausationHandle.Width / 2,
                Location.Y + Height - CausationHandle.Height / 2);
        }

        /// <summary>
        /// Adjust the visibility of the add handles.
        /// </summary>
        protected override void UpdateAdornmentVisibility()
        {
            var posInList = BowTieList.IndexOf(Entity);
            var lastIndex = BowTieList.Count - 1;
            var hasPrevious = posInList > 0;
            var hasNext = posInList < lastIndex;

            // Visibility of each pair is decided together through IsNearProbePoint. The base
            // update runs after these flags are set.
            LeftBbmHandle.Visible = IsNearProbePoint(
                    LeftBbmHandle,
                LeftIncidentHandle);
            // Both left handles get the same result, because IsNearProbePoint is given the pair.
            LeftIncidentHandle.Visible = IsNearProbePoint(
                LeftBbmHandle, LeftIncidentHandle);

            // Right handles need both proximity and no following item, so they appear only on the
            // last control in the list.
            RightBbmHandle.Visible = !hasNext && IsNearProbePoint(
                    RightBbmHandle,
                RightIncidentHandle);
            RightIncidentHandle.Visible = !hasNext && IsNearProbePoint(
                RightBbmHandle, RightIncidentHandle);

            // Only allow adding a causation when none has been added yet.
            CausationHandle.Visible =
                IsNearProbePoint(CausationHandle) &&
                ((Data.Incidents.IncidentControl)Entity).BscatCausations.Count == 0 &&
                ((Data.Incidents.IncidentControl)Entity).BfaCausations.Count == 0;

            base.UpdateAdornmentVisibility();
        }

        #endregion  // Initialization.

        #region Event handlers.

        #region LeftBbmHandle

        private void OnLeftBbmHandleClicked()
        {
            // The direct cast throws if the entity is a different type. The same applies to the
            // other click handlers.
            incidentLayoutTool.AddBbmEventBefore(
                (Data.Incidents.IncidentControl)Entity);
        }

        #endregion  // LeftBbmHandle

        #region RightBbmHandle

        private void OnRightBbmHandleClicked()
        {
            incidentLayoutTool.AddBbmEventAfter(
                (Data.Incidents.IncidentControl)Entity);
        }

        #endregion  // RightBbmHandle

        #region LeftIncidentHandle

        private void OnLeftIncidentHandleClicked()
        {
            incidentLayoutTool.AddIncidentControlBefore(
                (Data.Incidents.IncidentControl)Entity);
        }

        #endregion  // LeftIncidentHandle

        #region RightIncidentHandle

        private void OnRightIncidentHandleClicked()
        {
            incidentLayoutTool.AddIncidentControlAfter(
                (Data.Incidents.IncidentControl)Entity);
        }

        #endregion  // RightIncidentHandle

        #region CausationHandle

        private void OnCausationHandleClicked()
        {
            var f = incidentLayoutTool;
            // This dispatch must stay in step with GetCausationType. Otherwise the handle would
            // advertise one causation type while the click adds another.
            switch (Incident.Incident.MethodologyType)
            {
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Bfa:
                    f.AddBfaCausation(Incident);
                    break;
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat:
                    f.AddBscatCausation(Incident);
                    break;
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod:
                    // In Tripod, a missing barrier gets a latent failure and any other barrier
                    // gets an active failure.
                    if (Incident.IsMissingBarrier)
                        f.AddLatentFailure(Incident);
                    else
                        f.AddActiveFailure(Incident);
                    break;
                default:
                    // Methodologies other than the three handled here are rejected with a
                    // localized message.
                    throw new InvalidOperationException(StringTable.GetResourceString(291420));
            }
        }

        private Type GetCausationType()
        {
            switch (Incident.Incident.MethodologyType)
            {
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Bfa:
                    return typeof(Data.Incidents.Bfa.BfaCausation);
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat:
                    return typeof(Data.Incidents.Bscat.BscatCausation);
                case Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod:
                    // Same missing-barrier test as in OnCausationHandleClicked, so the handle type
                    // matches what a click inserts.
                    if (Incident.IsMissingBarrier)
                        return typeof(Data.Incidents.Tripod.LatentFailure);
                    return typeof(Data.Incidents.Tripod.ActiveFailure);
                default:
                    throw new InvalidOperationException(StringTable.GetResourceString(291420));
            }
        }

        #endregion  // CausationHandle

        #endregion  // Event handlers.

        #region Data management/interaction.

        /// <summary>
        /// Override: Apply the shadow setting to the components of this shape.
        /// </summary>
        protected override void ApplyShadow()
        {
            base.ApplyShadow();

            // The caption frame and the three placeholders follow the shadow setting. The two
            // dotted borders are left unshadowed, as set in InitializeShape.
            TextFrame.Shadowed = DropShadowed;
            TopPlaceholder.Shadowed = DropShadowed;
            MiddlePlaceholder.Shadowed = DropShadowed;
            BottomPlaceholder.Shadowed = DropShadowed;

            foreach (var i in ExtraInfoItems)
                i.Shadowed = DropShadowed;
        }

        #endregion  // Data management/interaction.

        #region Draw/Layout.

        /// <summary>Initialization after creating this object.</summary>
        protected override void InitializeShape()
        {
            base.InitializeShape();

            // The inherited body frame is taken out, so the placeholders and borders below form
            // the node's visible body.
            ShapeGroup.Remove(BodyFrame);

            TextFrame.Shadowed = DropShadowed;

            // For missing barriers.
            TopPlaceholder = new HatchedRectangle();
            TopPlaceholder.Resizable = false;
            TopPlaceholder.CornerSize = new SizeF(1, 1);
            TopPlaceholder.Selectable = false;
            // Inserted at index 1, after whatever was first in the group.
            ShapeGroup.Insert(1, TopPlaceholder);

            MiddlePlaceholder = new HatchedRectangle();
            MiddlePlaceholder.Resizable = false;
            MiddlePlaceholder.CornerSize = new SizeF(1, 1);
            MiddlePlaceholder.Selectable = false;
            // Each later Insert(0, …) pushes the earlier ones back. The resulting order is
            // MissingBorder, InadequateBorder, BottomPlaceholder, MiddlePlaceholder, then the
            // original first child and TopPlaceholder. GoGroup paints children in list order, so
            // the borders are painted first.
            ShapeGroup.Insert(0, MiddlePlaceholder);

            BottomPlaceholder = new HatchedRectangle();
            BottomPlaceholder.Resizable = false;
            BottomPlaceholder.CornerSize = new SizeF(1, 1);
            BottomPlaceholder.Selectable = false;
            ShapeGroup.Insert(0, BottomPlaceholder);

            // For inadequate barriers.
            InadequateBorder = new GoRoundedRectangle();
            InadequateBorder.Resizable = false;
            InadequateBorder.Corner = new SizeF(1, 1);
            InadequateBorder.Selectable = false;
            // Borders never cast a shadow. ApplyShadow leaves them out.
            InadequateBorder.Shadowed = false;
            ShapeGroup.Insert(0, InadequateBorder);

            MissingBorder = new GoRoundedRectangle();
            MissingBorder.Resizable = false;
            MissingBorder.Corner = new SizeF(1, 1);
            MissingBorder.Selectable = false;
            MissingBorder.Shadowed = false;
            ShapeGroup.Insert(0, MissingBorder);
        }

        /// <summary>Override: Rebuild the extra info and apply the shadow setting to it.</summary>
        protected override void RebuildExtraInfo()
        {
            base.RebuildExtraInfo();

            // Rebuilt rows are new objects, so they must be given the current shadow setting again
            // here.
            foreach (var i in ExtraInfoItems)
                i.Shadowed = DropShadowed;
        }

        /// <summary>Override: Apply the display colors to the placeholders and borders.</summary>
        protected override void ApplyColors()
        {
            base.ApplyColors();

            // All three placeholders get the same fill, hatch color and pattern from GetColors,
            // plus a black outline passed through FixColor.
            var displayColor = GetColors();

            TopPlaceholder.FillColor = displayColor.Color;
            TopPlaceholder.HatchColor = displayColor.PatternColor;
            TopPlaceholder.Pen = new Pen(FixColor(Color.Black));
            TopPlaceholder.Hatch = displayColor.Pattern;

            MiddlePlaceholder.FillColor = displayColor.Color;
            MiddlePlaceholder.HatchColor = displayColor.PatternColor;
            MiddlePlaceholder.Pen = new Pen(FixColor(Color.Black));
            MiddlePlaceholder.Hatch = displayColor.Pattern;

            BottomPlaceholder.FillColor = displayColor.Color;
            BottomPlaceholder.HatchColor = displayColor.PatternColor;
            BottomPlaceholder.Pen = new Pen(FixColor(Color.Black));
            BottomPlaceholder.Hatch = displayColor.Pattern;

            // One dotted 1-pixel pen is shared by both borders. With a null brush, only their
            // outlines are drawn.
            var pen = new Pen(FixColor(Color.Black), 1)
            {
                DashStyle = DashStyle.Dot
            };

            InadequateBorder.Pen = pen;
            InadequateBorder.Brush = null;

            MissingBorder.Pen = pen;
            MissingBorder.Brush = null;
        }

        #endregion

        #region IDynamicControlResizer

        /// <summary>
        /// Minimum caption height reported to the base sizing logic.
        /// </summary>
        protected override int MinTextHeight => 50;

        #endregion

        #region Handle position/sizes.

        protected override void LayoutText()
        {
            // Default bar width in pixels. Only the unreliable appearance narrows it to 8.
            var shapeWidth = 20;
            if (Incident != null &&
                Incident.Appearance ==
                Data.Incidents.IncidentControl.Appearances.Failed)
            {
                // Failed: hatched top and bottom thirds with a gap between them. With ShapeHeight
                // 50, the middle piece is 16 high at Y, and the bottom piece is 16 high at Y + 33,
                // using integer 100 / 3.
                TopPlaceholder.Visible = false;
                MiddlePlaceholder.Visible = true;
                BottomPlaceholder.Visible = true;
                InadequateBorder.Visible = false;
                MissingBorder.Visible = false;

                // Native failure shape.
                TopPlaceholder.Size = new SizeF(shapeWidth, ShapeHeight);
                MiddlePlaceholder.Size =
                    new SizeF(shapeWidth, ShapeHeight / 3);
                BottomPlaceholder.Size =
                    new SizeF(shapeWidth, ShapeHeight / 3);
                // Centering uses TopPlaceholder.Width, set just above to 20. For a node 100 wide
                // this gives X + 40.
                MiddlePlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);
                BottomPlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y + ShapeHeight * 2 / 3);
            }
            else if (Incident != null &&
                     Incident.Appearance ==
                     Data.Incidents.IncidentControl.Appearances.Missing)
            {
                // Missing: only the dotted full-height outline is shown.
                TopPlaceholder.Visible = false;
                MiddlePlaceholder.Visible = false;
                BottomPlaceholder.Visible = false;
                InadequateBorder.Visible = false;
                MissingBorder.Visible = true;

                // Native missing barrier shape.
                MissingBorder.Size =
                    new SizeF(shapeWidth, ShapeHeight);
                // This position reads TopPlaceholder.Width before TopPlaceholder is resized a few
                // lines later, so it uses whatever width the previous layout left.
                MissingBorder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);

                TopPlaceholder.Size =
                    new SizeF(shapeWidth, ShapeHeight);
                TopPlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);
            }
            else if (Incident != null &&
                     Incident.Appearance ==
                     Data.Incidents.IncidentControl.Appearances.Unreliable)
            {
                // Small width shape.
                shapeWidth = 8;

                TopPlaceholder.Visible = true;
                MiddlePlaceholder.Visible = false;
                BottomPlaceholder.Visible = false;
                InadequateBorder.Visible = false;
                MissingBorder.Visible = false;

                TopPlaceholder.Size = new SizeF(shapeWidth, ShapeHeight);
                TopPlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);
            }
            else if (Incident != null &&
                     Incident.Appearance ==
                     Data.Incidents.IncidentControl.Appearances.Inadequate)
            {
                // Inadequate: a dotted outline for the top third and a hatched bottom third.
                TopPlaceholder.Visible = false;
                MiddlePlaceholder.Visible = false;
                BottomPlaceholder.Visible = true;
                InadequateBorder.Visible = true;
                MissingBorder.Visible = false;

                // Native inadequate shape.
                TopPlaceholder.Size = new SizeF(shapeWidth, ShapeHeight);
                InadequateBorder.Size =
                    new SizeF(shapeWidth, ShapeHeight / 3);
                BottomPlaceholder.Size =
                    new SizeF(shapeWidth, ShapeHeight / 3);

                InadequateBorder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);
                BottomPlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y + ShapeHeight * 2 / 3);
            }
            else
            {
                // Any other appearance, or no incident, shows one solid 20-wide bar of full
                // height.
                TopPlaceholder.Visible = true;
                MiddlePlaceholder.Visible = false;
                BottomPlaceholder.Visible = false;
                InadequateBorder.Visible = false;
                MissingBorder.Visible = false;

                TopPlaceholder.Size = new SizeF(shapeWidth, ShapeHeight);
                TopPlaceholder.Position =
                    new PointF(
                        Position.X + Width / 2 - TopPlaceholder.Width / 2,
                        Position.Y);

            }

            // Extents.
            var lineThickness = 1;
            var labelWidth = (int)Width - 2 * lineThickness;
            var labelHeight =
                MeasureTextHeight(TextBlock.Text,
                    TextBlock.Font, labelWidth);
            // The frame adds 5 above and 5 below plus a pixel on each side of the label. A
            // 30-pixel label gives a 42-high frame and a 35-high block starting 6 below the frame
            // top.
            TextFrame.Size = new SizeF(Width, labelHeight + 5 + 5 + 2 * lineThickness);
            TextBlock.Size = new SizeF(labelWidth, labelHeight + 5);

            // Position.
            TextFrame.Position =
                new PointF(
                    Position.X,
                    Position.Y + TopPlaceholder.Height);
            TextBlock.Position =
                new PointF(
                    Position.X + lineThickness,
                    Position.Y + TopPlaceholder.Height + 5 + lineThickness);
            // Wrapping is set to the block width, so the text wraps at the width it was measured
            // with.
            TextBlock.WrappingWidth = TextBlock.Width;

            // Hide this list if does not have children.
            ExtraInfoGroup.Visible = ShowsExtraInfo;

            // Extra info.
            var extraInfoPosition = new PointF(
                Position.X,
                TextFrame.Position.Y + TextFrame.Size.Height);
            float extraInfoHeight = 0;
            if (ShowsExtraInfo)
            {
                // Each row's RowHeight is read after its Layout call, so it reflects the layout
                // just done.
                for (var i = 0; i < ExtraInfoItems.Count; i++)
                {
                    var extraInfoItem = ExtraInfoItems[i];
                    // Items are stacked downward from the bottom of the caption frame. Each one
                    // starts below the previous item's RowHeight, and the heights add up to
                    // extraInfoHeight.
                    if (i > 0)
                        extraInfoPosition = new PointF(extraInfoPosition.X,
                            extraInfoPosition.Y + ExtraInfoItems[i - 1].RowHeight);
                    extraInfoItem.Layout(
                        MeasureGraphics,
                        Width,
                        extraInfoPosition);
                    extraInfoHeight += extraInfoItem.RowHeight;
                }
            }
            else
            {
                // When extra info is hidden, each row is emptied, and extraInfoHeight stays 0.
                for (var i = 0; i < ExtraInfoItems.Count; i++)
                    ExtraInfoItems[i].Empty();
            }

            // Size.
            var newSize = new SizeF(
                Width,
                TopPlaceholder.Height
                + TextFrame.Size.Height
                + extraInfoHeight
                + (HasVisibleChildren() ? 10 : 0));
            Size = newSize;
        }

        protected override void LayoutPorts()
        {
            // Spot for the border.
            TopPort.SetSpotLocation(GoObject.TopCenter, this, GoObject.TopCenter);

            // The bottom port is a zero-size point at the bottom center of the node when extra
            // info is shown. Otherwise it sits just under the text block.
            if (ShowsExtraInfo)
            {
                BottomPort.Size = new SizeF(0, 0);
                BottomPort.Position =
                    new PointF(Position.X + Width / 2, Position.Y + Size.Height);
            }
            else
            {
                BottomPort.Size = new SizeF(0, 0);
                BottomPort.Position =
                    new PointF(Position.X + Width / 2, TextBlock.Position.Y +
                                                       TextBlock.Size.Height);
            }

            LeftPort.Size = new SizeF(0, 0);
            // Left and right ports sit at the bar's mid-height, 25 for the default ShapeHeight of
            // 50.
            LeftPort.Position =
                new PointF(Position.X, Position.Y + TopPlaceholder.Height / 2);

            RightPort.Size = new SizeF(0, 0);
            RightPort.Position =
                new PointF(Position.X + Size.Width, Position.Y + TopPlaceholder.Height / 2);

            CenterPort.Size = new SizeF(0, 0);
            // The center port uses the full node height, which includes the caption and extra
            // rows.
            CenterPort.Position = new PointF(
                Position.X + Width / 2,
                Position.Y + Height / 2);
        }

        #endregion  // Handle position/sizes.

        #region  Collapsible Node

        protected override RectangleF CollapseHandleBounds()
        {
            // No handle at all without an entity. No handle either when the view suppresses
            // collapse handles and the node is expanded.
            if (GraphableEntity == null)
                return RectangleF.Empty;
            if (DiagramView != null && DiagramView.DontDrawCollapseHandles &&
                !GraphableEntity.Collapsed)
                return RectangleF.Empty;

            // With extra info, the handle sits inside the node's bottom edge. Otherwise it starts
            // just under the text block, at the same height as the bottom port.
            if (ShowsExtraInfo)
                return new RectangleF(
                    Position.X + Size.Width / 2 - 5,
                    Position.Y + Size.Height - CollapseHandleSize.Height,
                    CollapseHandleSize.Width,
                    CollapseHandleSize.Height);

            return new RectangleF(
                Position.X + Size.Width / 2 - 5,
                TextBlock.Position.Y + TextBlock.Size.Height,
                CollapseHandleSize.Width,
                CollapseHandleSize.Height);
        }

        protected override bool HasVisibleChildren()
        {
            // Reports no visible children, so LayoutText never adds the 10-pixel child spacing.
            return false;
        }

        #endregion  // Collapsible Node.

        #region Exporting

        /// <summary>Convert this object to an Svg shape.</summary>
        /// <param name="bowTieCaseFile">The BowTieCaseFile that is the source of this data.</param>
        /// <returns>An object implementing IShape.</returns>
        public Diagram.Svg.ISvgShape CreateShape(Data.BowTieCaseFile bowTieCaseFile)
        {
            // Builds the SVG counterpart from the node's current layout, so it reflects the last
            // LayoutText and ApplyColors.
            var shape = new IncidentControlShape(bowTieCaseFile);

            // Position.
            const float labelOffset = 5.5f;
            shape.Location = Location;
            shape.Size = new SizeF(Width, Height + labelOffset);

            // Labels.
            shape.Text = Caption;

            // Colors.
            shape.BarrierColor = TopPlaceholder.FillColor;
            shape.BarrierGradientColor = TopPlaceholder.HatchColor;
            shape.Font = (Data.BowTieFont)TextFont;
            shape.TextColor = TextColor;

            // Size.
            shape.TextLabelSize = new SizeF(
                Size.Width,
                TextBlock.Size.Height + labelOffset);

            // Data-management.
            var incidentControl = Entity as Data.Incidents.IncidentControl;
            // Appearance and Id are copied only when the entity is an IncidentControl. Otherwise
            // the shape keeps its own defaults.
            if (incidentControl != null)
            {
                shape.Appearance = incidentControl.Appearance;
                shape.Id = incidentControl.Guid.ToString();
            }

            // Extra Info.
            CopyExtraInfoRows(bowTieCaseFile, this, shape);

            return shape;
        }

        #endregion  // Exporting.
    }
}
