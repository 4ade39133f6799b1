namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// A control the main window shows in one of its dock panels.
    /// </summary>
    public interface IBowTieDockableControl
    {
        /// <summary>
        /// Whether the dock panel holding the control is shown.
        /// </summary>
        bool IsOpen { get; set; }

        /// <summary>
        /// Called when the control gets the focus, so it can pass its selection on.
        /// </summary>
        void OnSelectionChanged();
    }
}
