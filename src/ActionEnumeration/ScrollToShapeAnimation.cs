/*
 * Animation step that scrolls a view just far enough to bring a shape into sight, easing from the
 * first observed position. The static offset calculation is also used by the manager when it
 * applies the scroll instantly.
 */
namespace ActionEnumeration
{
    internal sealed class ScrollToShapeAnimation : AnimationStep
    {
        public ScrollToShapeAnimation(Northwoods.Go.GoView view, Northwoods.Go.GoShape shape)
        {
            this.shape = shape;
            this.view = view;
        }

        public override void Advance()
        {
            System.Drawing.RectangleF extent = view.DocExtent;
            System.Drawing.PointF location = shape.Location;
            // On the first tick, the start position and the total offset are captured once. Later
            // ticks therefore ease along a fixed path, even though each earlier tick has already
            // moved the extent.
            if (!started)
            {
                startPosition = extent.Location;
                startOffset = ComputeScrollOffset(shape, extent);
                started = true;
            }
            System.Drawing.PointF offset = startOffset;
            // The offset is measured once from the starting extent, so each tick places the view
            // at the eased fraction of the whole distance.
            view.DocPosition = new System.Drawing.PointF
            (
                startPosition.X + (offset.X * EasedProgress),
                startPosition.Y + (offset.Y * EasedProgress)
            );
        }
        private Northwoods.Go.GoShape shape;
        private Northwoods.Go.GoView view;
        /// <summary>
        /// Stays false until the first Advance, which is what makes the snapshot taken there happen
        /// only once.
        /// </summary>
        private bool started;
        private System.Drawing.PointF startPosition;
        private System.Drawing.PointF startOffset;

        /// <summary>
        /// Returns how far the extent must move, and is zero on an axis where the shape already
        /// fits. For example, if the extent spans 0 to 200 and the shape spans 180 to 240, it is
        /// past the right edge, so x goes from 0 to 40. If the shape overhangs both sides of an
        /// axis, both adjustments are added together.
        /// </summary>
        public static System.Drawing.PointF ComputeScrollOffset(Northwoods.Go.GoShape shape, System.Drawing.RectangleF extent)
        {
            System.Drawing.RectangleF bounds = shape.Bounds;
            bool pastLeft = (bounds.Left < extent.Left);
            bool pastRight = (bounds.Right > extent.Right);
            bool pastTop = (bounds.Top < extent.Top);
            bool pastBottom = (bounds.Bottom > extent.Bottom);
            float x = extent.X;
            float y = extent.Y;
            if (pastLeft) x += (shape.Left - extent.Left);
            if (pastRight) x -= (extent.Right - shape.Right);
            if (pastTop) y += (shape.Top - extent.Top);
            if (pastBottom) y -= (extent.Bottom - shape.Bottom);
            return new System.Drawing.PointF(x - extent.Location.X, y - extent.Location.Y);
        }
    }
}
