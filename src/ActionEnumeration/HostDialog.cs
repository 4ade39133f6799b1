using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>A borderless window that hosts a panel (such as the suggestion panel) over the main window.</summary>
    internal sealed class HostDialog : Form
    {
    }
}
