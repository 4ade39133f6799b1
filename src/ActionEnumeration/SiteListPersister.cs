using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>Helpers for the drop-down list of known server sites.</summary>
    internal static class SiteListPersister
    {
        /// <summary>Widens the drop-down list so that the longest site address shows in full.</summary>
        public static void AddDropDownWidth(ComboBox combo)
        {
            int width = combo.Width;
            using (Graphics g = combo.CreateGraphics())
            {
                foreach (object item in combo.Items)
                {
                    int itemWidth = (int)Math.Ceiling(g.MeasureString(combo.GetItemText(item), combo.Font).Width) + SystemInformation.VerticalScrollBarWidth;
                    if (itemWidth > width) width = itemWidth;
                }
            }
            combo.DropDownWidth = width;
        }
    }
}
