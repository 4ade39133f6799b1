using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Tool strip combo box that lists the names of the installed font families.
    /// </summary>
    public class FontNameBoxHost : ToolStripComboBox
    {
        public FontNameBoxHost()
        {
            using (InstalledFontCollection fonts = new InstalledFontCollection())
                foreach (FontFamily family in fonts.Families)
                    Items.Add(family.Name);
            AutoCompleteSource = AutoCompleteSource.ListItems;
        }
    }
}
