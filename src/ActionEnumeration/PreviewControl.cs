namespace ActionEnumeration
{
    /// <summary>
    /// The texts of the docking buttons (auto hide, close, options, scrolling the tabs, the window
    /// list), set by the main window from its string table before the panels are made.
    /// </summary>
    internal sealed class PreviewControl
    {
        public static string AutoHideText { get; set; }
        public static string CloseText { get; set; }
        public static string OptionsText { get; set; }
        public static string ScrollLeftText { get; set; }
        public static string ScrollRightText { get; set; }
        public static string WindowListText { get; set; }
    }
}
