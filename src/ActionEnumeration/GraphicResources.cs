namespace ActionEnumeration
{
    /// <summary>
    /// Names of the SVG images the panels render through DpiTools.ImageFromSvg.
    /// </summary>
    internal static class GraphicResources
    {
        internal static string bullet_blue_16xLG_color { get { return "bullet_blue_16xLG_color"; } }
        internal static string bullet_green_16xLG_color { get { return "bullet_green_16xLG_color"; } }
    }
}
