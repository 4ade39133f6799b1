using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Keeps the tool strips of the dockable panels, by the name of the panel that owns them.
    /// Registered strips are fixed in place (no grip), since the dock panels lay them out.
    /// </summary>
    internal sealed class ToolStripRegistry
    {
        private static readonly ToolStripRegistry instance = new ToolStripRegistry();
        private readonly Dictionary<string, List<ToolStrip>> toolStrips = new Dictionary<string, List<ToolStrip>>();

        private ToolStripRegistry()
        {
        }

        public static ToolStripRegistry Instance
        {
            get { return instance; }
        }

        public void RegisterToolStrip(string ownerName, ToolStrip toolStrip)
        {
            List<ToolStrip> list;
            if (!toolStrips.TryGetValue(ownerName, out list)) toolStrips[ownerName] = list = new List<ToolStrip>();
            if (list.Contains(toolStrip)) return;
            list.Add(toolStrip);
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
        }

        /// <summary>
        /// Called after an item was taken off a registered strip; a strip left without items is
        /// hidden.
        /// </summary>
        public void Unregister(ToolStrip toolStrip, ToolStripItem item)
        {
            foreach (List<ToolStrip> list in toolStrips.Values)
            {
                if (!list.Contains(toolStrip)) continue;
                if (toolStrip.Items.Count == 0) toolStrip.Visible = false;
                return;
            }
        }
    }
}
