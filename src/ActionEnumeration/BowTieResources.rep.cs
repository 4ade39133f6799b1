namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the bow-tie screens and reports. The key names give the texts.
    /// </summary>
    internal static partial class BowTieResources
    {
        /// <summary>
        /// Goes between the codes of the elements on a control's path.
        /// </summary>
        internal static string BowTieManagementRiskControlMultiple { get { return " / "; } }
    }
}
