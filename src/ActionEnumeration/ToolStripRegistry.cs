using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Keeps the tool strips of the main window and its views, by the name of the view that owns
    /// them, together with the items the licence has taken off them.
    /// </summary>
    internal sealed class ToolStripRegistry
    {
        public static readonly ToolStripRegistry Instance = new ToolStripRegistry();

        private readonly Dictionary<string, List<ToolStrip>> toolStrips = new Dictionary<string, List<ToolStrip>>();
        private readonly Dictionary<ToolStrip, List<ToolStripItem>> unregistered = new Dictionary<ToolStrip, List<ToolStripItem>>();

        private ToolStripRegistry()
        {
        }

        /// <summary>Records a view's tool strip under the view's name; a strip is recorded once.</summary>
        public void RegisterToolStrip(string ownerName, ToolStrip toolStrip)
        {
            List<ToolStrip> strips;
            if (!toolStrips.TryGetValue(ownerName ?? "", out strips))
                toolStrips[ownerName ?? ""] = strips = new List<ToolStrip>();
            if (!strips.Contains(toolStrip)) strips.Add(toolStrip);
        }

        /// <summary>Records that an item was taken off its tool strip for good.</summary>
        public void Unregister(ToolStrip toolStrip, ToolStripItem item)
        {
            List<ToolStripItem> items;
            if (!unregistered.TryGetValue(toolStrip, out items))
                unregistered[toolStrip] = items = new List<ToolStripItem>();
            if (!items.Contains(item)) items.Add(item);
        }
    }
}
