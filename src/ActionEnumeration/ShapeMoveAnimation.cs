/*
 * Animation step that moves a diagram item from one point to another along the cosine-eased curve,
 * once per tick.
 */
namespace ActionEnumeration
{
    internal sealed class ShapeMoveAnimation : AnimationStep
    {
        public DiagramItem Shape = null;
        public System.Drawing.PointF From = System.Drawing.PointF.Empty;
        public System.Drawing.PointF To = System.Drawing.PointF.Empty;

        public ShapeMoveAnimation(DiagramItem shape,
                                                 System.Drawing.PointF from,
                                                 System.Drawing.PointF to)
        {
            Shape = shape;
            From = from;
            To = to;
        }

        public override void Advance()
        {
            float x = To.X;
            float y = To.Y;
            // Eased progress runs from 0 to 1 across the steps. When Elapsed equals Duration, the
            // exact target is used instead, so rounding cannot leave the item short.
            if (!IsFinished)
            {
                x = ((To.X - From.X) * EasedProgress)
                    + From.X;

                y = ((To.Y - From.Y) * EasedProgress)
                    + From.Y;
            }
            // Items no longer in the document are skipped, though their step still runs until it
            // finishes.
            if (Shape.IsInDocument) Shape.Location
                = new System.Drawing.PointF(x, y);
        }
    }
}
