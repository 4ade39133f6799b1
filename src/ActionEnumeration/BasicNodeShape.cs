/*
 * Paints its body frame with a blue fill, a white hatch colour and a black outline, each passed
 * through FixColor. It reports no visible children and always allows adornments.
 */
namespace ActionEnumeration
{
    internal sealed class BasicNodeShape : DiagramItem
    {
        public BasicNodeShape(Tordaza.BowTieXP.Data.GraphableEntity entity, Tordaza.BowTieXP.Data.IBowTieList list, ICollapsibleDiagramView view) : base((Tordaza.BowTieXP.Data.Entity)entity, list, view)
        {
        }
        protected override void ApplyColors()
        {
            // The base colours are applied first, so the frame settings below override whatever
            // the base class set.
            base.ApplyColors();
            BodyFrame.FillColor = this.FixColor(System.Drawing.Color.Blue);
            BodyFrame.HatchColor = this.FixColor(System.Drawing.Color.White);
            BodyFrame.Pen = new System.Drawing.Pen(this.FixColor(this.FixColor(System.Drawing.Color.Black)));
            BodyFrame.Hatch = (System.Drawing.Drawing2D.HatchStyle)(-1);
        }
        protected override bool HasVisibleChildren()
        {
            return false;
        }
        protected override bool AllowsAdornments
        {
            get
            {
                return true;
            }
        }
    }
}
