/*
 * Exposes a static pass-through that resolves an entity's display text and color for a key by
 * delegating to the shared SpreadsheetPanel instance.
 */
using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class StyleBridge
    {
        public StyleBridge()
        {
        }

        public static void ResolveEntityStyle(Entity entity, string key, out string text, out Color color)
        {
            SpreadsheetPanel.Instance.ResolveCellValue(entity, key, out text, out color);
        }
    }
}
