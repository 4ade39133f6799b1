/*
 * Draws a hazard as a fixed-size circle that replaces the inherited body frame, with its caption
 * centred inside and optional risk assessment rows stacked below. InitializeShape swaps the
 * ellipse into the shape group. LayoutText keeps the ellipse at the configured top-event diameter
 * and reapplies colours whenever its size or position changes. Two action handles beside the
 * circle add a threat or a consequence through the entity editor. Collapse handles on the circle's
 * left and right edges are drawn in PaintCollapseHandle and hit-tested in Pick and OnSingleClick,
 * and they fold or unfold the threat and consequence sides.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Northwoods.Go;
    using Tordaza.BowTieXP.Data;
    using System.Linq;
    using Tordaza.BowTieXP;
    
    ///
    /// A GoEllipse for a hazard.  Self layout for risk assessments
    ///
    internal sealed class HazardNode3 : RiskAssessmentNodeBase
    {
        #region Child parts
        /// <summary>
        /// Created in InitializeShape and inserted at index 0 of the shape group, so every later
        /// layout, colour and port calculation measures against it.
        /// </summary>
        private GoEllipse ellipse;
        /// <summary>
        /// Both handles exist only after CreateAdornments has run; LayoutAdornments and
        /// UpdateAdornmentVisibility return early when Entity is null.
        /// </summary>
        protected ActionHandle ThreatHandle;
        protected ActionHandle ConsequenceHandle;
        #endregion
        
        #region Constructors
        
        public HazardNode3(string text)
            : base(text)
        {
        }
        
        public HazardNode3(Tordaza.BowTieXP.Data.GraphableEntity entity,
                       Tordaza.BowTieXP.Data.IBowTieList bowTieList,
                       ActionCollector collector)
            : base(
                entity,
                bowTieList,
                collector)
        {
        }
        #endregion
        
        #region Properties

        ///
        /// What we need, with all the type-conversions done automatically
        ///
        protected Hazard BoundHazard {
            // The direct cast throws InvalidCastException if the bound entity is not a Hazard, and
            // yields null when Entity is null.
            get { return (Hazard) this.Entity; }
        }

        protected override void CreateAdornments() {
            base.CreateAdornments();
            // Each handle is given its callback and the entity type it creates, and is added to
            // the shared adornments list so that the base class manages it with the other
            // adornments.
            ThreatHandle = new ActionHandle(this.DiagramView, this.Entity, new System.Action(this.OnAddThreat), typeof(Tordaza.BowTieXP.Data.Threat));
            ConsequenceHandle = new ActionHandle(this.DiagramView, this.Entity, new System.Action(this.OnAddConsequence), typeof(Tordaza.BowTieXP.Data.Consequence));
            adornments.Add(ThreatHandle);
            adornments.Add(ConsequenceHandle);
        }

        protected override void LayoutAdornments() {
            if (this.Entity == null) {
                return;
            }
            base.LayoutAdornments();
            var shape = ellipse;
            // Each handle is centred 30 units outside the node and vertically on the ellipse. For
            // example, with Location.X 100, Width 80 and handle width 10, the threat handle's X is
            // 100-30-5=65 and the consequence handle's X is 100+80+30-5=205.
            ThreatHandle.Location = new PointF(Location.X - 30 - ThreatHandle.Width / 2, shape.Location.Y + shape.Height / 2 - ThreatHandle.Height / 2);
            ConsequenceHandle.Location = new PointF(Location.X + this.Width + 30 - ConsequenceHandle.Width / 2, shape.Location.Y + shape.Height / 2 - ConsequenceHandle.Height / 2);
        }

        protected override void UpdateAdornmentVisibility() {
            if (this.Entity == null) {
                return;
            }
            // Each handle appears only while the probe point is near it, so the node is not
            // cluttered when the pointer is elsewhere.
            ThreatHandle.Visible = IsNearProbePoint(ThreatHandle);
            ConsequenceHandle.Visible = IsNearProbePoint(ConsequenceHandle);
            base.UpdateAdornmentVisibility();
        }
        
        private void OnAddThreat() {
            // The threat may be edited in place instead of through a dialog, depending on
            // configuration. Its parents are expanded so that the new threat is visible before it
            // is selected.
            Tordaza.BowTieXP.Data.GraphableEntity threat = (Tordaza.BowTieXP.Data.GraphableEntity) EntityEditor2.Instance.AddThreat(this.BoundHazard, Config.Inst.UseInPlaceEditing);
            if (threat != null) {
                threat.ExpandParents();
            }
            BowTieDiagramView.Instance.SelectEntity(threat);
            if (Config.Inst.UseInPlaceEditing) {
                BowTieDiagramView.Instance.BeginInPlaceEditing(threat, true);
            }
        }
        
        private void OnAddConsequence() {
            // This mirrors OnAddThreat on the consequence side of the hazard.
            Tordaza.BowTieXP.Data.GraphableEntity consequence = (Tordaza.BowTieXP.Data.GraphableEntity) EntityEditor2.Instance.AddConsequence(this.BoundHazard, Config.Inst.UseInPlaceEditing);
            if (consequence != null) {
                consequence.ExpandParents();
            }
            BowTieDiagramView.Instance.SelectEntity(consequence);
            if (Config.Inst.UseInPlaceEditing) {
                BowTieDiagramView.Instance.BeginInPlaceEditing(consequence, true);
            }
        }
        
        
        internal override System.Single EventWidth {
            get {
                if ((this.Entity == null)) {
                    // With no bound entity, the static default diameter is used because there are
                    // no case-file options to read.
                    return DiagramDisplayOptions.TopEventDiameterDefault;
                }
                return this.Entity.OwningBowTieCaseFile.DisplayOptions.TopEventDiameter;
            }
        }
        
        protected override void ApplyShadow() {
            base.ApplyShadow();
            var shape = ellipse;
            // The shadow goes on the ellipse because the body frame has been removed from the
            // shape group.
            shape.Shadowed = this.DropShadowed;
        }
        #endregion
        
        #region Methods
        protected override void InitializeShape() {
            base.InitializeShape();
            Size = this.NodeSize;
            this.ellipse = new GoEllipse();
            ellipse.Resizable = false;
            ellipse.Selectable = false;
            // The ellipse takes the body frame's place at index 0, so it is drawn beneath the text
            // and assessment parts.
            this.ShapeGroup.Remove(BodyFrame);
            this.ShapeGroup.Insert(0, ellipse);
            // Text is laid out at once so that the ellipse receives its size, position and colours
            // before first display.
            this.LayoutText();
        }

        protected override bool ShowInitialAssessments {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                // Both the top-event switch and the Initial flag of the hazard mode must be set;
                // if either is off, the initial row is hidden.
                return (options.ShowHazardRiskAssessmentsOnTopEvent && ((options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial));
            }
        }
       
        protected override bool ShowResidualAssessments {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return (options.ShowHazardRiskAssessmentsOnTopEvent && ((options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual));
            }
        }
        
        protected override bool AlwaysShowLabels {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return options.ShowEmptyRiskAssessmentsOnHaz;
            }
        }
        
        protected override void ApplyColors() {
            base.ApplyColors();
            Color mainColor = this.FixColor(Color.Red);
            Color accentColor = this.FixColor(Color.Orange);
            var shape = ellipse;
            // The gradient spans the ellipse height, which is why LayoutText reapplies colours
            // whenever the ellipse is resized.
            shape.Brush = (Brush)GradientBrushes.CreateGradientBrush(this.ellipse.Height, mainColor, accentColor);
            shape.Pen = new System.Drawing.Pen(mainColor);
        }

        protected override void ApplyLayout() {
            // Height grows for the assessment rows shown under the circle. With a 60-unit
            // diameter, the node is 116 tall with both rows, 98 with one and 60 with none.
            if (this.ShowInitialAssessments && this.ShowResidualAssessments) {
                Height = ellipse.Height + 36 + 20;
            } else if (this.ShowInitialAssessments || this.ShowResidualAssessments) {
                Height = ellipse.Height + 1 + 17 + 20;
            } else {
                Height = ellipse.Height;
            }
            base.ApplyLayout();
        }

        protected System.Drawing.SizeF NodeSize { 
            get {
                float diameter = DiagramDisplayOptions.TopEventDiameterDefault;
                // The diameter is read from the case file whenever an entity is bound, so the
                // circle is always square at the configured top-event size.
                if (Entity != null) diameter = Entity.OwningBowTieCaseFile.DisplayOptions.TopEventDiameter;
                return new SizeF(diameter, diameter);
            }
        }

        protected override void LayoutText() {
            // Size and position are reset, and colours are rebuilt, only when they have actually
            // changed, which avoids creating a new brush on every layout pass.
            if (this.ellipse.Size != this.NodeSize || this.ellipse.Position != Position) {
                this.ellipse.Size = this.NodeSize;
                this.ellipse.Position = Position;
                ApplyColors();
            }
            var shape = TextBlock;
            shape.Bounds = this.ellipse.Bounds;
            // The text block is 70% of the ellipse in each direction and centred on it; for
            // example, a 60-unit circle gives a 42 by 42 text area.
            shape.Size = new SizeF(this.ellipse.Size.Width * 0.7f, this.ellipse.Size.Height * 0.7f);
            shape.SetSpotLocation(GoObject.Middle, this.ellipse, GoObject.Middle);
            var frame = TextFrame;
            frame.Bounds = TextBlock.Bounds;
            frame.SetSpotLocation(GoObject.Middle, this.ellipse, GoObject.Middle);
        }
        
        protected override void LayoutPorts() {
            var shape = this.ellipse;
            // The ports are zero-sized points on the ellipse's top, left, right and bottom edges
            // and at its centre, so links attach to the circle itself rather than to the taller
            // node.
            TopPort.Size = new SizeF(0, 0);
            LeftPort.Size = new SizeF(0, 0);
            RightPort.Size = new SizeF(0, 0);
            BottomPort.Size = new SizeF(0, 0);
            CenterPort.Size = new SizeF(0, 0);
            TopPort.Position = new PointF(shape.Position.X + (shape.Width / 2), shape.Position.Y);
            LeftPort.Position = new PointF(shape.Position.X, shape.Position.Y + (shape.Height / 2));
            RightPort.Position = new PointF(shape.Position.X + shape.Width, shape.Position.Y + (shape.Height / 2));
            BottomPort.Position = new PointF(shape.Position.X + (shape.Width / 2), shape.Position.Y + shape.Height);
            CenterPort.Position = new PointF(shape.Position.X + (shape.Width / 2), (shape.Position.Y + (shape.Height / 2)));
        }

        /// <summary>
        /// Each of these four helpers returns false when no entity is bound, so painting and
        /// hit-testing need no null checks of their own.
        /// </summary>
        protected bool IsLeftCollapsed() { 
                if (Entity == null) return false;
                return BoundHazard.LeftCollapsed;
        }
        protected bool HasThreats() {
                if (Entity == null) return false;
                return BoundHazard.Threats.Count != 0;
        }
        protected bool IsRightCollapsed() {
                if (Entity == null) return false;
                return BoundHazard.RightCollapsed;
        }
        protected bool HasConsequences() {
                if (Entity == null) return false;
                return BoundHazard.Consequences.Count != 0;
        }
        protected RectangleF LeftHandleBounds() {
            // With collapse handles suppressed by the view, the empty rectangle is returned only
            // while the left side is expanded. A collapsed side always keeps its handle so it can
            // be reopened.
            if (DiagramView != null && DiagramView.DontDrawCollapseHandles && !BoundHazard.LeftCollapsed) {
                return Rectangle.Empty;
            }
            var shape = ellipse;
            // The handle is centred on the leftmost point of the ellipse.
            return new RectangleF(shape.Position.X - (CollapseHandleSize.Width * 0.5f), shape.Position.Y + shape.Height / 2 - CollapseHandleSize.Height / 2, CollapseHandleSize.Width, CollapseHandleSize.Height);
        }
        protected RectangleF RightHandleBounds() {
            if (DiagramView != null && DiagramView.DontDrawCollapseHandles && !BoundHazard.RightCollapsed) {
                return Rectangle.Empty;
            }
            var shape = ellipse;
            // The handle is placed on the rightmost point of the ellipse, at the same height as
            // the left handle.
            return new RectangleF(shape.Position.X + shape.Size.Width - CollapseHandleSize.Height * 0.5f, shape.Position.Y + shape.Height / 2 - CollapseHandleSize.Height / 2, CollapseHandleSize.Width, CollapseHandleSize.Height);
        }
        protected override void PaintCollapseHandle(System.Drawing.Graphics g, GoView view) {
                if (this.DiagramView == null) return;
                // A side gets a handle only when it has children; for example, a hazard with
                // threats but no consequences shows only the left handle.
                if (HasThreats()) PaintCollapseHandle(g, view, LeftHandleBounds(), IsLeftCollapsed());
                if (HasConsequences()) PaintCollapseHandle(g, view, RightHandleBounds(), IsRightCollapsed());
            }
        private void PaintCollapseHandle(System.Drawing.Graphics g, GoView view, System.Drawing.RectangleF rect, bool collapsed) {
            if (g == null || view == null) return;
            if (this.DiagramView == null) return; // paranoia, in case the view is not set
            // While the view ignores collapsed state, no handles are painted at all.
            if (DiagramView.IgnoreEntityCollapsedState) { return; }
            // This catches the empty rectangle from LeftHandleBounds or RightHandleBounds when the
            // handle is suppressed.
            if (rect == RectangleF.Empty) return; // handle not drawn
            // Draw outer circle
            GoShape.DrawEllipse(g, view, Pens.Black, Brushes.White, rect.X, rect.Y, rect.Width, rect.Height);
            // Draw horizontal line
            float y = rect.Y + rect.Height / 2;
            // The horizontal bar spans the middle half of the circle, from one quarter to three
            // quarters of its width, and makes a minus sign.
            GoShape.DrawLine(g, view, Pens.Black, rect.X + rect.Width / 4, y, rect.X + rect.Width * 3 / 4, y);
            // Draw vertical line
            if (collapsed) {
                 // A collapsed side adds a vertical bar, turning the minus into a plus.
                 float x = rect.X + rect.Width / 2;
                GoShape.DrawLine(g, view, Pens.Black, x, rect.Y + rect.Height / 4, x, rect.Y + rect.Height * 3 / 4);
            }
        }

        
        public override GoObject Pick(PointF p, bool selectableOnly) {
            // A point on a visible collapse handle returns this node even though it lies on the
            // circle's edge, so the click reaches OnSingleClick. When selectableOnly is set, the
            // node must also be selectable and viewable.
            if (HasThreats() && LeftHandleBounds().Contains(p) && (! selectableOnly || (this.CanSelect() && this.CanView()))) {
                return this;
            }
            if (HasConsequences() && RightHandleBounds().Contains(p) && (! selectableOnly || (this.CanSelect() && this.CanView()))) {
                return this;
            }
            return base.Pick(p, selectableOnly);
        }
        
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view) {
            if (HasThreats() && LeftHandleBounds().Contains(evt.DocPoint)) {
                // Shift makes an expand recursive; it does not change collapsing.
                ToggleLeftCollapse(evt.Shift);
                return true;
            }
            if (HasConsequences() && RightHandleBounds().Contains(evt.DocPoint)) {
                ToggleRightCollapse(evt.Shift);
                return true;
            }
            return base.OnSingleClick(evt, view);
        }
        protected void ToggleLeftCollapse(bool recursive) {
            // An expand is recursive only when Shift is held, while a collapse is always
            // recursive.
            if (IsLeftCollapsed()) {
                if (recursive) {
                    BoundHazard.ExpandLeftRecursive();
                } else {
                    BoundHazard.ExpandLeft();
                }
            } else {
                BoundHazard.CollapseLeftRecursive();
            }
        }

        /// <summary>
        /// This mirrors ToggleLeftCollapse for the consequence side.
        /// </summary>
        protected void ToggleRightCollapse(bool recursive) {
            if (IsRightCollapsed()) {
                if (recursive) {
                    BoundHazard.ExpandRightRecursive();
                } else {
                    BoundHazard.ExpandRight();
                }
            } else {
                BoundHazard.CollapseRightRecursive();
            }
        }

        protected override bool ShowsExtraInfo { get { return false; } }

        public override void RefreshAll() {
            base.RefreshAll();
            if (this.Entity == null) {
                // temporarily null during undo/redo changes
                return;
            }
            Hazard hazard = this.BoundHazard;
            BowTieCaseFile caseFile = hazard.OwningBowTieCaseFile;
            string text = "";
            // The caption is built as the optional parent text plus a separator, then the optional
            // hazard code plus a separator, then the top event. For example, with parent "Site",
            // code "H1" and top event "Loss", it reads Site, separator, H1, separator, Loss.
            if (caseFile.DisplayOptions.BowTieGroupNameDisplayOption == DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnEventShape) {
                string path = this.Entity.Parent != null ? this.Entity.Parent.Text : "";
                // An empty parent text adds nothing, so no separator is left leading the caption.
                if (path != "") text += path + StringTable.GetResourceString(35671);
            }
            if (caseFile.DisplayOptions.HazardCodeDisplayOption == DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnEventShape) {
                if (hazard.Code != "") {
                    text += hazard.Code + StringTable.GetResourceString(3451);
                }
            }
            text += hazard.TopEvent;
            this.Caption = text;
        }

        public override System.String GetTooltipText(System.Drawing.PointF point) {
            // The same resource string is returned whatever the point is.
            return StringTable.GetResourceString(160640);
        }
        #endregion
    }
    
}
