namespace ActionEnumeration.Properties
{
    /// <summary>
    /// Texts of the program's resources. The key names give the texts.
    /// </summary>
    internal static partial class Resources
    {
        internal static string Str51 { get { return "Str51"; } }
        internal static string Str52 { get { return "Str52"; } }
        internal static string Str309 { get { return "Str309"; } }
        internal static string Str389 { get { return "Str389"; } }
        internal static string Str540 { get { return "Str540"; } }
        internal static string Str9843 { get { return "Str9843"; } }
        internal static string BowTieListViewSettingsSection { get { return "BowTieListViewSettings"; } }
        internal static string Hazard_Title { get { return "Hazard"; } }
        internal static string Statusbar_Add { get { return "Add "; } }
    }
}
