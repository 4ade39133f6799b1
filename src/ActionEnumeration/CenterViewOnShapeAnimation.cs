/*
 * Animation step that re-centres the view on the shape each time it is advanced, with no easing,
 * so it snaps straight to the target.
 */
namespace ActionEnumeration
{
    internal sealed class CenterViewOnShapeAnimation : AnimationStep
    {
        public CenterViewOnShapeAnimation(Northwoods.Go.GoView view, Northwoods.Go.GoShape shape)
        {
            this.shape = shape;
            this.view = view;
        }

        public override void Advance()
        {
            // The view origin is the shape's centre minus half the visible extent. For example, a
            // shape at x 100 with width 40 in a 200-wide extent gives x 20.
            view.DocPosition = new System.Drawing.PointF(shape.Location.X + shape.Size.Width / 2 - view.DocExtentSize.Width / 2, shape.Location.Y + shape.Size.Height / 2 - view.DocExtentSize.Height / 2);
        }

        private Northwoods.Go.GoShape shape = null;

        private Northwoods.Go.GoView view = null;
    }
}
