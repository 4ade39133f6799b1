using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Empty adornment that keeps the corner of a node free, so the adornments after it start
    /// one place further in.
    /// </summary>
    internal sealed class LeadingPlaceholder : EntityShape
    {
        internal LeadingPlaceholder(ICollapsibleDiagramView view, Entity entity)
            : base(view)
        {
            FromEntity = entity;
        }

        public override string Label
        {
            get { return ""; }
        }

        public override void Paint(System.Drawing.Graphics g, GoView view)
        {
        }

        public override GoObject Pick(System.Drawing.PointF p, bool selectableOnly)
        {
            return null;
        }
    }
}
