namespace ActionEnumeration
{
    /// <summary>
    /// Fixed texts of the entity selector: the brackets around the "none" choice, and the names under which its
    /// view state (column widths, sort) is stored.
    /// </summary>
    internal static class TextConstants
    {
        internal static string All { get { return "All"; } }
        internal static string NoItemsOfThePro { get { return "EntitySelector"; } }
        internal static string NoText { get { return "("; } }
        internal static string NoText_2 { get { return ")"; } }
    }
}
