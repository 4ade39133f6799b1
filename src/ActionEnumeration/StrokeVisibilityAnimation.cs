namespace ActionEnumeration
{
    // These classes define different things that can be animated.

    /// <summary>
    /// Sets the Visible property of a GoStroke.
    /// </summary>
    internal sealed class StrokeVisibilityAnimation : AnimationStep
    {
        public bool TargetVisible = false;
    
        public Northwoods.Go.GoStroke Stroke = null;

        /// <summary>
        /// Initializes an AnimationStep that animates the Visible property on
        /// a GoStroke from its current state to a new state.
        /// </summary>
        /// <param name="stroke">The stroke</param>
        /// <param name="visible">The end state.</param>
        public StrokeVisibilityAnimation(Northwoods.Go.GoStroke stroke, bool visible)
        {
            Stroke = stroke;
            TargetVisible = visible;
        }

        /// <summary>
        /// Performs this animation step.
        /// </summary>
        public override void Advance()
        {
            // Visibility changes only on the last tick, when Elapsed equals Duration, and earlier
            // ticks do nothing. A stroke removed from its document before then is left untouched.
            if (IsFinished && Stroke.IsInDocument) Stroke.Visible = TargetVisible;
        }
    }
}
