using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Marker in the corner of a node whose entity has actions. Its tooltip lists them; clicking
    /// it selects them.
    /// </summary>
    internal sealed class ActionAdornment : EntityShape
    {
        /// <summary>
        /// Hover lightens this fill through GetHighlightColor instead of drawing a frame.
        /// </summary>
        private static readonly Color markerColor = Color.FromArgb(0x33, 0x99, 0x33);

        internal ActionAdornment(ICollapsibleDiagramView view, Entity entity)
            : base(view)
        {
            Entity = entity;
        }

        public Entity Entity
        {
            get { return FromEntity; }
            set { FromEntity = value; }
        }

        /// <summary>
        /// Null when the entity is not a GraphableEntity; HasActions treats that the same as an
        /// empty list.
        /// </summary>
        private EntityList<Action> Actions
        {
            get
            {
                GraphableEntity graphable = Entity as GraphableEntity;
                return graphable != null ? graphable.Actions : null;
            }
        }

        private bool HasActions
        {
            get { return Actions != null && Actions.Count > 0; }
        }

        public override string Label
        {
            // The label is the tooltip text: one action name per line, or empty when there are no
            // actions.
            get { return ToolTipText; }
        }

        public override void InitializeShape()
        {
            base.InitializeShape();
            // Hover is shown by the lighter fill in Paint, so the frame is taken out of the
            // highlight group.
            highlightGroup.Remove(highlightFrame);
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            // Printed output, and entities without actions, get only the base shape and no marker.
            if (view.IsPrinting || !HasActions) return;
            using (Brush brush = new SolidBrush(IsMouseOver ? EntityShape.GetHighlightColor(true, markerColor) : markerColor))
            using (Pen pen = new Pen(Color.White))
            {
                ConfigurePen(pen, 1.5f);
                GoShape.DrawEllipse(g, view, null, brush, Position.X, Position.Y, Width, Height);
                // Check-mark points are given relative to the marker's corner and placed at
                // Position.
                GoShape.DrawLines(g, view, pen, TransformPoints(new[] { new PointF(2.5f, 5f), new PointF(4.5f, 7f), new PointF(7.5f, 3f) }, 1f, Position));
            }
        }

        public override string GetToolTip(GoView view)
        {
            if (!HasActions) return "";
            List<string> names = new List<string>();
            foreach (Action action in Actions) names.Add(action.Text);
            return string.Join("\n", names.ToArray());
        }

        public override void OnAppearanceChanged()
        {
            if (!HasActions) return;
            // Passes a copy, so the receiver's list does not follow later changes to Actions.
            EntityEditor2.Instance.RaiseSelectionChanged(new List<Entity>(Actions));
        }
    }
}
