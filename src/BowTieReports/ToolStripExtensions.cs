/*
 * Strips Tag values and one event's handlers from every item under a menu, recursing into nested
 * drop-downs: the public overloads pass an item collection to ClearItems, which clears each child
 * and then recurses back through ClearHandlers.
 */
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace BowTieReports {
    public static class ToolStripExtensions {
        public static void ClearHandlers(this ContextMenuStrip menu) {
            ClearItems(menu.Items);
        }
        public static void ClearHandlers(this ToolStripItem item) {
            ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
            // Only items that expose DropDownItems are descended into; any other item has no
            // children to clear.
            if (dropDownItem!=null) {
                ClearItems(dropDownItem.DropDownItems);
            } else {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem!=null)
                ClearItems(menuItem.DropDownItems);
            }
        }

        private static void ClearItems(ToolStripItemCollection items) {
            foreach (ToolStripItem child in items) {
                child.Tag = null;
                // This static field holds the key that a single event's handlers are stored under.
                FieldInfo eventField = typeof(ToolStripItem).GetField(StringTable.GetResourceString(493476), BindingFlags.Static | BindingFlags.NonPublic);
                object eventKey = eventField.GetValue(child);
                PropertyInfo eventsProperty = child.GetType().GetProperty(StringTable.GetResourceString(493497), BindingFlags.Instance | BindingFlags.NonPublic);
                EventHandlerList handlers = (EventHandlerList)eventsProperty.GetValue(child, null);
                // The list keeps one combined delegate per key, so removing it detaches every
                // handler for that event.
                handlers.RemoveHandler(eventKey, handlers[eventKey]);
                ClearHandlers(child);
            }
        }
    }
}
