using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The main window's status bar as seen from a drag: the handler sets the message for the
    /// current drop target, shows it while a drop is possible and clears it when none is.
    /// </summary>
    internal sealed class StatusBarHost
    {
        public static readonly StatusBarHost Instance = new StatusBarHost();

        private StatusBarHost()
        {
        }

        /// <summary>The status bar label the message goes to; the main window sets it.</summary>
        internal ToolStripStatusLabel Label { get; set; }

        /// <summary>The message for the current drop target, shown by ShowToolTip.</summary>
        public string ToolTipMessage { get; set; }

        public void ShowToolTip()
        {
            if (Label != null) Label.Text = ToolTipMessage ?? "";
        }

        public void ClearToolTip()
        {
            ToolTipMessage = "";
            if (Label != null) Label.Text = "";
        }
    }
}
