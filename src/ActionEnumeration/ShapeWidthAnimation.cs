namespace ActionEnumeration
{
    /// <summary>
    /// Sets the Width property of a diagram item.
    /// </summary>
    internal sealed class ShapeWidthAnimation : AnimationStep
    {
        private DiagramItem shape = null;

        public float FromWidth = 0;

        public float ToWidth = 0;

        /// <summary>
        /// Initializes an AnimationStep that animates the Width property on
        /// a diagram item from its current state to a new state.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="fromWidth">The start width.</param>
        /// <param name="toWidth">The end width.</param>
        public ShapeWidthAnimation(DiagramItem shape,
                                                 float fromWidth,
                                                 float toWidth)
        {
            this.shape = shape;
            FromWidth = fromWidth;
            ToWidth = toWidth;
        }

        /// <summary>
        /// Performs this animation step.
        /// </summary>
        public override void Advance()
        {
            // The last tick uses the eased value, which is 1 when Elapsed equals Duration, so the
            // width ends at ToWidth up to rounding. Example: 20 to 60 at halfway gives 40.
            float width = ((ToWidth - FromWidth) * EasedProgress)
                    + FromWidth;
            // Items removed from their document are skipped, but the step still runs to its end.
            if (shape.IsInDocument)
            {
                shape.Width = width;
                shape.Relayout();
            }
        }
    }
}
