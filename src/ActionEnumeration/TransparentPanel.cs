using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>A panel that can take a transparent background, to lie over other controls.</summary>
    internal sealed class TransparentPanel : Panel
    {
        public TransparentPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }
}
