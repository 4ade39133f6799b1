using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    //
    // Node showing a list of causations; the event button is shown only on
    // editable, wide enough shapes while the collapse handle is visible.
    //
    internal sealed class CausationListShape : BowTieEdgeNode
    {
        // constructor
        public CausationListShape(Entity entity, IBowTieList list, IncidentLayoutTool layoutTool)
            : base(entity, list, layoutTool)
        {
        }

        protected override int RightInset
        {
            get { return 25; }
        }

        protected override void UpdateAdornmentVisibility()
        {
            base.UpdateAdornmentVisibility();

            // This node never shows the incident button; only the event button can appear.
            IncidentButton.Visible = false;

            bool editable = Entity != null && !Entity.IsReadOnly;
            ActionHandle button = BbmEventButton;
            // The event button shows only when the entity is editable, the collapse handle is
            // visible and the node is wider than 40.
            button.Visible = editable && CollapseHandleVisible && this.Width > 40f;
        }

        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();

            // place the event button just left of the center
            float x = CenterPoint.X - 20.5f;
            // For example, a centre of (100,50) puts the button at (79.5,42).
            float y = CenterPoint.Y - 8f;
            BbmEventButton.Location = new PointF(x, y);
        }
    }
}
