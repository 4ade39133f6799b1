namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the display options dialog that the resource class lacks. The key names give the texts.
    /// </summary>
    internal sealed partial class DiagramStrings
    {
        internal static string ColonChar { get { return ": "; } }
    }
}
