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
            System.Drawing.PointF offset = ComputeScrollOffset(shape, extent);
            // The offset is recomputed from the current extent on every tick, so each tick covers
            // a fraction of the distance still remaining.
            view.DocPosition = new System.Drawing.PointF
            (
                extent.Location.X + (offset.X * EasedProgress),
                extent.Location.Y + (offset.Y * EasedProgress)
            );
        }
        private Northwoods.Go.GoShape shape;
        private Northwoods.Go.GoView view;

        /// <summary>
        /// Returns how far the view origin must move so the shape's edges come inside the extent,
        /// with zero on an axis that already fits. Example: extent 0 to 100 and shape right edge
        /// 150 give an X offset of 50.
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
