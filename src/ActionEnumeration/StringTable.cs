// Stand-in for the program's hidden string table. It decodes nothing and holds no text:
// each number gives a stable opaque token made from that number, so equal numbers give
// equal strings and different numbers different ones.
using System.Globalization;

namespace ActionEnumeration
{
    internal static class StringTable
    {
        public static string GetResourceString(int index)
        {
            return "s" + index.ToString("x", CultureInfo.InvariantCulture);
        }
    }
}
