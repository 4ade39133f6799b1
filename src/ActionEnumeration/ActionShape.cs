using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// An action on the bow tie. Subclasses choose its colours and whether it shows its active
    /// state, drawn as a thick frame in the secondary colour.
    /// </summary>
    internal class ActionShape : DiagramItem
    {
        public ActionShape(GraphableEntity entity, IBowTieList list, ICollapsibleDiagramView diagramView)
            : base(entity, list, diagramView)
        {
        }

        protected virtual bool ShowsActiveState
        {
            get { return false; }
        }

        protected virtual Color PrimaryColor
        {
            get { return Color.FromArgb(204, 229, 255); }
        }

        protected virtual Color SecondaryColor
        {
            get { return Color.White; }
        }

        protected override ColorsAndPattern DefaultColors
        {
            get { return new ColorsAndPattern(PrimaryColor, (HatchStyle)(-1), SecondaryColor); }
        }

        protected override void ApplyColors()
        {
            base.ApplyColors();
            if (ShowsActiveState)
                BodyFrame.Pen = new Pen(EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(SecondaryColor)), 3f);
        }
    }
}
