using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ActionEnumeration
{
    /// <summary>
    /// Gives the main window's menu, tool and status strips the look of the docking theme.
    /// </summary>
    internal sealed class PageState : VisualStudioToolStripExtender
    {
        public enum ToolStripStyle
        {
            /// <summary>The strip takes the theme's renderer.</summary>
            Default,
        }

        public void SetStyle(ToolStrip strip, ToolStripStyle style, ThemeBase theme)
        {
            SetStyle(strip, VsVersion.Vs2015, theme);
        }
    }
}
