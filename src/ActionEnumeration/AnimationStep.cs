using System;

namespace ActionEnumeration
{
    #region Animation Classes
    
    /// <summary>
    /// The base type for implementing and running animations, eased with a cosine curve.
    /// See also AnimationManager.
    /// </summary>
    internal class AnimationStep
    {
        /// <summary>
        /// The total number of animation steps.
        /// </summary>
        public int Duration = 10;
    
        /// <summary>
        /// The current number of steps taken in this animation.
        /// </summary>
        public int Elapsed = 0;

        /// <summary>
        /// Gets the multiplier used in calculating the next intermediate state.
        /// </summary>
        protected float EasedProgress
        {
            get
            {
                double elapsed = Elapsed;
                double duration = Duration;
                // This is a cosine ease-in-out from 0 at Elapsed 0 to 1 at Elapsed equal to
                // Duration, slow at both ends. With Duration 10, Elapsed 5 gives 0.5.
                double angle = elapsed / duration * Math.PI;
                double shifted = angle + Math.PI;
                double cosine = Math.Cos(shifted);
                double raised = cosine + 1;
                double halved = raised / 2;
                float result = (float)halved;
                return result;
            }
        }

        /// <summary>
        /// Gets whether this animation has reached the end.
        /// </summary>
        protected bool IsFinished
        {
            // The manager calls Advance for Elapsed 0 through Duration, so this is true only on
            // the final call.
            get { return (Elapsed == Duration); }
        }

        /// <summary>
        /// Performs a single animation step.
        /// </summary>
        public virtual void Advance()
        {
        }
    }
    #endregion
}
