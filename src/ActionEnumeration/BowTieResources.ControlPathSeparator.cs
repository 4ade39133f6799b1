namespace ActionEnumeration
{
    internal static partial class BowTieResources
    {
        // The separator between the path entries of a control that occurs more than once (as in the report base).
        internal static string BowTieManagementRiskControlMultiple { get { return " / "; } }
    }
}
