namespace Tordaza.BowTieXP.Properties
{
    /// <summary>
    /// The program's resource texts. The key names give the texts; the xlbl_ keys are the names of the entity
    /// properties they stand for, the svg keys the names of the SVG images (drawn by DpiTools.ImageFromSvg).
    /// </summary>
    internal class Resources
    {
        internal static string BowTieListViewSettingsSection { get { return "BowTieListView"; } }
        internal static string ExceptionAssertNull { get { return "Value must not be null"; } }
        internal static string Hazard_Title { get { return "Hazard"; } }
        internal static string Statusbar_Add { get { return "Add "; } }
        internal static string TermHazard { get { return "Hazard"; } }
        internal static string TermParent { get { return "Parent"; } }
        internal static string TermTopEvent { get { return "Top event"; } }
        // Named by a hash: the texts follow from their one use (a section title and its heading, a separator
        // after a label).
        internal static string _05bda2d09c3e49afae26d43bddfb0c30 { get { return "Unplaced barriers"; } }
        internal static string _5c6de66a1f0f41c7a2dbbfc74c1602be { get { return "Unplaced barriers"; } }
        internal static string _60bb5609f16b47ea9ec34da03aa57ed8 { get { return ": "; } }
        internal static string _term_escalation_factor { get { return "Escalation factor"; } }
        internal static string _term_supporting_documents { get { return "Supporting documents"; } }
        internal static string _xlbl_EffectivenesRating { get { return "Effectiveness"; } }
        internal static string _xlbl_Verification { get { return "Verification"; } }
        internal static string _xlbl_code { get { return "Code"; } }
        internal static string _xlbl_name { get { return "Name"; } }
        internal static string item_delete { get { return "item_delete"; } }
        internal static string item_select { get { return "item_select"; } }
        internal static string @lock { get { return "lock"; } }
        internal static string plus { get { return "plus"; } }
        internal static string term_consequences { get { return "Consequences"; } }
        internal static string term_description { get { return "Description"; } }
        internal static string term_threat { get { return "Threats"; } }
        internal static string xLbl_BowTieX_Accountable { get { return "Accountable"; } }
        internal static string xlbl_BowTieX_Category { get { return "Category"; } }
        internal static string xlbl_EventSecurity_ControlType { get { return "ControlType"; } }
        internal static string xlbl_EventSecurity_Criticality { get { return "Criticality"; } }
    }
}

namespace ActionEnumeration.Properties
{
    /// <summary>
    /// The same resource texts, under the name the ActionEnumeration files use (Properties.Resources).
    /// </summary>
    internal sealed partial class Resources : Tordaza.BowTieXP.Properties.Resources
    {
    }
}

namespace ActionEnumeration
{
    /// <summary>
    /// The same resource texts, for the ActionEnumeration files that name the class without its namespace.
    /// </summary>
    internal sealed partial class Resources : Tordaza.BowTieXP.Properties.Resources
    {
    }
}
