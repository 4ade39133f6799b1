namespace ActionEnumeration
{
    #region Command - specific animation Singletons
    /// <summary>
    /// Reports whether any of the shared animation managers still has animations running.
    /// </summary>
    internal sealed class AnimationState
    {
        public AnimationState()
        {
        }

        public static bool HasActiveAnimations
        {
            // Reading each Instance creates that manager, with its timer, if it does not exist
            // yet.
            get { return (PrimaryAnimationManager.Instance.HasPendingSteps
                         || TertiaryAnimationManager.Instance.HasPendingSteps
                         || SecondaryAnimationManager.Instance.HasPendingSteps); }
        }
    } 
    #endregion
}
