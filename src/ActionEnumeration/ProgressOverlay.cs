using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>The layer shown over the main window while a long task runs.</summary>
    internal sealed class ProgressOverlay : Control
    {
    }
}
