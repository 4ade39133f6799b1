namespace ActionEnumeration.Properties
{
    // Numbered keys (the bow-tie report form's title, category and column headings): the key names are the texts.
    internal sealed partial class Resources
    {
        internal static string Str51 { get { return "Str51"; } }
        internal static string Str52 { get { return "Str52"; } }
        internal static string Str309 { get { return "Str309"; } }
        internal static string Str389 { get { return "Str389"; } }
        internal static string Str540 { get { return "Str540"; } }
        internal static string Str9843 { get { return "Str9843"; } }
    }
}
