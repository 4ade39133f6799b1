/*
 * Draws a hazard as a fixed-width diagram item. The body frame is replaced by a red-to-orange
 * gradient circle with the caption centred inside it, and an arrowed stroke joins the circle to
 * the item's far edge. InitializeShape builds the circle and the stroke. LayoutText then sizes the
 * circle to the item height and places it on the left or the right, as ConnectsToRight says.
 * LayoutPorts pins zero-size ports to the circle, and RefreshAll composes the caption from the
 * owning case file's display options.
 */
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal class HazardShape : DiagramItem
    {
        /// <summary>
        /// Null until InitializeShape creates it, yet ApplyShadow, LayoutText, LayoutPorts and
        /// ApplyColors all dereference it.
        /// </summary>
        private GoEllipse ellipse;
        protected GoStroke connectorStroke;
        public HazardShape(GraphableEntity entity, IBowTieList list, ICollapsibleDiagramView view) : base((Entity)entity, list, view)
        {
        }
        internal override float EventWidth
        {
            get
            {
                return 150f;
            }
        }
        protected override void ApplyShadow()
        {
            base.ApplyShadow();
            ellipse.Shadowed = DropShadowed;
        }
        protected override void InitializeShape()
        {
            base.InitializeShape();
            ellipse = new GoEllipse();
            ellipse.Resizable = false;
            ellipse.Selectable = false;
            // The ellipse takes the body frame's place at index 0, so it is drawn beneath the
            // group's other children.
            ShapeGroup.Remove((GoObject)BodyFrame);
            ShapeGroup.Insert(0, (GoObject)ellipse);
            connectorStroke = new GoStroke();
            ShapeGroup.Add((GoObject)connectorStroke);
            // Only one end carries an arrow: the end beside the circle when the connector is on
            // the left, and the item's right-hand end when it is on the right.
            connectorStroke.FromArrow = !ConnectsToRight;
            connectorStroke.FromArrowLength = 5f;
            connectorStroke.FromArrowShaftLength = 5f;
            connectorStroke.FromArrowWidth = 5f;
            connectorStroke.ToArrow = ConnectsToRight;
            connectorStroke.ToArrowLength = 5f;
            connectorStroke.ToArrowShaftLength = 5f;
            connectorStroke.ToArrowWidth = 5f;
            LayoutText();
        }
        protected virtual bool ConnectsToRight
        {
            get
            {
                return true;
            }
        }
        protected override void LayoutText()
        {
            // The diameter equals the item height. At height 60, a 60×60 circle sits at the left
            // edge, or at Right - 60 when the connector runs left.
            SizeF ellipseSize = new SizeF(this.Height, this.Height);
            PointF ellipsePosition = this.Position;
            if (!ConnectsToRight) ellipsePosition = new PointF(this.Right - ellipseSize.Width, this.Top);
            // Colours are reapplied only when the geometry changes, because the gradient brush
            // depends on the ellipse height.
            if (ellipse.Size != ellipseSize || ellipse.Position != ellipsePosition)
            {
                ellipse.Size = ellipseSize;
                ellipse.Position = ellipsePosition;
                ApplyColors();
            }
            TextBlock.Bounds = ellipse.Bounds;
            // The text shrinks to 70% of the circle (42×42 in a 60 circle) and is then re-centred
            // on it, because changing Size alone would leave it in the top-left corner.
            TextBlock.Size = new SizeF(ellipse.Size.Width * 0.7f, ellipse.Size.Height * 0.7f);
            TextBlock.SetSpotLocation(1, (GoObject)ellipse, 1);
            TextFrame.Bounds = TextBlock.Bounds;
            TextFrame.SetSpotLocation(1, (GoObject)ellipse, 1);
            // The stroke starts 10 units clear of the circle and runs at mid-height to the item
            // edge. For an item 150 wide and 60 high with the circle at the left, it goes from
            // (70,30) to (150,30).
            float arrowGap = 10f;
            connectorStroke.ClearPoints();
            if (ConnectsToRight)
            {
                connectorStroke.SetPoints(new PointF[]
                {
                    new PointF(ellipse.Right + arrowGap, ellipse.Top + ellipse.Height / 2f),
                    new PointF(this.Right, this.Top + this.Height / 2f)
                });
            }
            else
            {
                connectorStroke.SetPoints(new PointF[]
                {
                    new PointF(ellipse.Left - arrowGap, ellipse.Top + ellipse.Height / 2f),
                    new PointF(this.Left, this.Top + this.Height / 2f)
                });
            }
        }
        protected override void LayoutPorts()
        {
            // The ports are zero-size points on the circle's edges and centre, so links attach to
            // the circle rather than to the full 150-wide item.
            GoObject anchor = ellipse;
            TopPort.Size = new SizeF(0f, 0f);
            LeftPort.Size = new SizeF(0f, 0f);
            RightPort.Size = new SizeF(0f, 0f);
            BottomPort.Size = new SizeF(0f, 0f);
            CenterPort.Size = new SizeF(0f, 0f);
            TopPort.Position = new PointF(anchor.Position.X + anchor.Width / 2f, anchor.Position.Y);
            LeftPort.Position = new PointF(anchor.Position.X, anchor.Position.Y + anchor.Height / 2f);
            RightPort.Position = new PointF(anchor.Position.X + anchor.Width, anchor.Position.Y + anchor.Height / 2f);
            BottomPort.Position = new PointF(anchor.Position.X + anchor.Width / 2f, anchor.Position.Y + anchor.Height);
            CenterPort.Position = new PointF(anchor.Position.X + anchor.Width / 2f, anchor.Position.Y + anchor.Height / 2f);
        }
        public override void RefreshAll()
        {
            base.RefreshAll();
            if (Entity == null) return;
            // Entity is cast to Hazard, so this shape expects a Hazard entity.
            Hazard hazard = (Hazard)Entity;
            BowTieCaseFile caseFile = hazard.OwningBowTieCaseFile;
            string caption = "";
            // The caption is the group name plus a separator, then the code plus a separator, each
            // only when its option is ShowOnEventShape, followed by the top event.
            if (caseFile.DisplayOptions.BowTieGroupNameDisplayOption == DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnEventShape)
            {
                // Without a parent the group name is empty, but the separator is still appended.
                string groupName = Entity.Parent != null ? Entity.Parent.Text : "";
                caption = caption + groupName + StringTable.GetResourceString(35671);
            }
            if (caseFile.DisplayOptions.HazardCodeDisplayOption == DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnEventShape) caption = caption + hazard.Code + StringTable.GetResourceString(3451);
            caption += hazard.TopEvent;
            Caption = caption;
        }
        protected override void ApplyColors()
        {
            base.ApplyColors();
            // The gradient is sized from the ellipse height, which is why LayoutText calls this
            // after resizing.
            ellipse.Brush = (Brush)GradientBrushes.CreateGradientBrush(ellipse.Height, this.FixColor(Color.Red), this.FixColor(Color.Orange));
            ellipse.Pen = new Pen(this.FixColor(Color.Red));
        }
        protected override bool HasVisibleChildren()
        {
            return false;
        }
        protected override bool AllowsAdornments
        {
            get
            {
                // Adornments are allowed only when the entity belongs to the case file tree.
                return Entity.IsPartOfCaseFileTree;
            }
        }
        /// <summary>
        /// Left empty, so no extra info is rebuilt and the base implementation is not called.
        /// </summary>
        protected override void RebuildExtraInfo()
        {
        }
        protected override void ApplyCauseText()
        {
        }
    }
}
