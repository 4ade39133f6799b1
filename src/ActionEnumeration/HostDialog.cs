using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>A borderless window that hosts a panel (such as the suggestion panel) over the main window.</summary>
    internal sealed class HostDialog : Form
    {
        /// <summary>The window that showed the call-out draws itself again with what the hosted panel applied.</summary>
        public void ReapplyProvider()
        {
            if (Owner != null) Owner.Refresh();
        }
    }
}
