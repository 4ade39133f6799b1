/*
 * Draws a small round expand/collapse button for either a barrier group or a stretchable node and
 * forwards activation to that owner's context. One constructor sets the barrier group and the
 * other the control node. That choice decides both the glyph and the third argument passed to
 * ToggleExpanded.
 */
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
    internal sealed class ToggleButtonShape : EntityShape
    {
        private BarrierGroupShape fBarrierGroup;
        private StretchableNode fControlNode;
        private string fToolTip = "";

        internal ToggleButtonShape(BarrierGroupShape barrierGroup)
            : base(barrierGroup.DiagramView)
        {
            fBarrierGroup = barrierGroup;
        }

        internal ToggleButtonShape(StretchableNode controlNode)
            : base(controlNode.DiagramView)
        {
            fControlNode = controlNode;
        }

        public override void InitializeShape()
        {
            base.InitializeShape();
            // The size is set after base initialisation. With 12 by 12, the horizontal bar runs
            // from X+3 to X+9 at Y+6.
            Size = new System.Drawing.Size(12, 12);
            highlightGroup.Remove(highlightFrame);
        }

        public override void Paint(Graphics graphics, GoView view)
        {
            base.Paint(graphics, view);
            if (!view.IsPrinting)
            {
                GoShape.DrawEllipse(graphics, view, Pens.Black, Brushes.White, Position.X, Position.Y, Size.Width, Size.Height);
                float middleY = Position.Y + Size.Height / 2f;
                GoShape.DrawLine(graphics, view, Pens.Black, Position.X + Size.Width / 4f, middleY, Position.X + Size.Width * 3f / 4f, middleY);
                // A vertical bar turns the minus into a plus, only for barrier-group buttons; node
                // buttons always show a minus.
                if (fBarrierGroup != null)
                {
                    float middleX = Position.X + Size.Width / 2f;
                    GoShape.DrawLine(graphics, view, Pens.Black, middleX, Position.Y + Size.Height / 4f, middleX, Position.Y + Size.Height * 3f / 4f);
                }
            }
        }

        public override string GetToolTip(GoView view)
        {
            return fToolTip;
        }

        public override void OnAppearanceChanged()
        {
            // Each constructor sets exactly one owner field, and this branch picks the one that is
            // set. The third argument is false for a barrier group and true for a node.
            if (fBarrierGroup != null)
                fBarrierGroup.Context.ToggleExpanded(fBarrierGroup.BowTieList, fBarrierGroup.Content, false, false);
            else
                fControlNode.Context.ToggleExpanded(fControlNode.BowTieList, fControlNode.Content, true, false);
        }

        public override string Label
        {
            get
            {
                return StringTable.GetResourceString(245791);
            }
        }
    }
}
