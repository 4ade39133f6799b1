using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A barrier on a bow-tie line. All barriers of a row are stretched to the height of the
    /// row's tallest node. A barrier shown out of its opened barrier group has a toggle that folds
    /// the group up again.
    /// </summary>
    internal sealed class StretchableNode : DiagramItem
    {
        private readonly ActionCollector context;
        private ToggleButtonShape groupToggle;
        private float stretchedHeight;
        private bool shownOutOfGroup;

        /// <summary>The barrier grouping key of the barrier, or null.</summary>
        internal object Content;

        public StretchableNode(GraphableEntity entity, object content, IBowTieList list, ActionCollector context)
            : base(entity, list, context)
        {
            this.context = context;
            Content = content;
        }

        internal ActionCollector Context
        {
            get { return context; }
        }

        internal override float EventWidth
        {
            get
            {
                if (Entity == null) return DiagramDisplayOptions.BarrierWidthDefault;
                return Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth;
            }
        }

        /// <summary>
        /// Sets the grouping key, and whether the barrier is shown out of its opened group.
        /// </summary>
        public void SetControlContent(object content, bool expanded)
        {
            Content = content;
            shownOutOfGroup = expanded && content != null;
            UpdateAdornmentVisibility();
        }

        /// <summary>
        /// Makes the node at least the given height; its text stays at the top.
        /// </summary>
        public void StretchToHeight(float height)
        {
            stretchedHeight = height;
            Relayout();
        }

        protected override void CreateAdornments()
        {
            base.CreateAdornments();
            groupToggle = new ToggleButtonShape(this);
            groupToggle.IsInteractive = false;
            adornments.Add(groupToggle);
        }

        protected override void LayoutText()
        {
            base.LayoutText();
            if (stretchedHeight > Height)
            {
                Size = new SizeF(Width, stretchedHeight);
                BodyFrame.Size = new SizeF(BodyFrame.Size.Width, stretchedHeight);
            }
        }

        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();
            if (groupToggle != null)
                groupToggle.Location = new PointF(Position.X + Width / 2 + 10, Position.Y);
        }

        protected override void UpdateAdornmentVisibility()
        {
            if (groupToggle != null)
                groupToggle.Visible = shownOutOfGroup && CollapseHandleVisible;
            base.UpdateAdornmentVisibility();
        }
    }
}
