// Stand-in for the hidden string table the designer files call as Ed: it decodes nothing
// and holds no text, and gives the same opaque tokens as ActionEnumeration.StringTable.
namespace BowTieReports
{
    internal static class StringTable
    {
        public static string GetResourceString(int index)
        {
            return ActionEnumeration.StringTable.GetResourceString(index);
        }
    }
}
