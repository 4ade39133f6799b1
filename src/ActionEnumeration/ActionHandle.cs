using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Small round button on a node: clicking it runs its action (add an item of AddedType,
    /// expand a level, ...; entity and addedType name the node's entity and the item added, for the caller's reading only). Its colour tells the kind of item it works on.
    /// The ends of a link dragged from it (FromEntity, ToEntity) are the caller's to set.
    /// </summary>
    internal sealed class ActionHandle : EntityShape
    {
        internal enum HandleKinds
        {
            Default,
            Event,
            Control,
        }

        private readonly System.Action action;
        private bool autoShow = true;

        internal ActionHandle(ICollapsibleDiagramView view, Entity entity, System.Action action, Type addedType)
            : base(view)
        {
            this.action = action;
        }

        /// <summary>A handle of the view itself, bound to no entity (the timeline's add buttons).</summary>
        internal ActionHandle(ICollapsibleDiagramView view, System.Action action)
            : this(view, null, action, null)
        {
        }

        public HandleKinds HandleKind { get; set; }

        /// <summary>
        /// True for a button shown while hovering over its node; false for a handle that stays
        /// and is dragged.
        /// </summary>
        public bool AutoShow
        {
            get { return autoShow; }
            set
            {
                autoShow = value;
                Movable = !value;
            }
        }

        public override string Label
        {
            get { return ToolTipText; }
        }

        public override void InitializeShape()
        {
            base.InitializeShape();
            Size = new SizeF(12, 12);
            highlightGroup.Remove(highlightFrame);
        }

        private Color KindColor
        {
            get
            {
                switch (HandleKind)
                {
                    case HandleKinds.Event: return Color.FromArgb(0x00, 0x66, 0xFF);
                    case HandleKinds.Control: return Color.FromArgb(0x33, 0x99, 0x33);
                    default: return Color.FromArgb(0x66, 0x66, 0x66);
                }
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            if (view.IsPrinting) return;
            Color color = EntityShape.GetHighlightColor(IsMouseOver, KindColor);
            using (Brush brush = new SolidBrush(color))
            using (Pen pen = new Pen(Color.White))
            {
                ConfigurePen(pen, 1.5f);
                GoShape.DrawEllipse(g, view, null, brush, Position.X, Position.Y, Width, Height);
                float cx = Position.X + Width / 2f, cy = Position.Y + Height / 2f, r = Width / 4f;
                GoShape.DrawLine(g, view, pen, cx - r, cy, cx + r, cy);
                GoShape.DrawLine(g, view, pen, cx, cy - r, cx, cy + r);
            }
        }

        public override string GetCursorName(GoView view)
        {
            return "Hand";
        }

        /// <summary>
        /// Runs the action; the view calls this when the handle is clicked.
        /// </summary>
        public override void OnAppearanceChanged()
        {
            action?.Invoke();
        }

        /// <summary>
        /// Follows the layer of the object the handle belongs to.
        /// </summary>
        internal void HandleLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject changedObject)
        {
            OnLayerChanged(oldLayer, newLayer, changedObject);
        }
    }
}
