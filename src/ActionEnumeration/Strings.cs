/*
 * Supplies fixed display texts and key names as constant properties, with GetString turning a few
 * named keys into text and falling back to the key itself.
 */
namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the diagrams and their reports. The key names give the texts; the property-name keys give the
    /// names of the properties they stand for.
    /// </summary>
    internal static class Strings
    {
        internal static string Bullet { get { return "\u2022"; } }
        internal static string Concern { get { return "Concern"; } }
        internal static string Hazard { get { return "Hazard"; } }
        internal static string EntityBrowser_AssureTypeColors { get { return " colors"; } }
        /// <summary>
        /// These four return the name of the property they stand for, written as one word with no
        /// spaces, rather than display text.
        /// </summary>
        internal static string InitialLikelihood { get { return "InitialLikelihood"; } }
        internal static string ResidualLikelihood { get { return "ResidualLikelihood"; } }
        internal static string DefaultLikelihoodExpression { get { return "DefaultLikelihoodExpression"; } }
        internal static string DefaultBowTieLikelihoodExpression { get { return "DefaultBowTieLikelihoodExpression"; } }
        internal static string Ic_info_32x32 { get { return "ic_info_32x32"; } }
        internal static string Ic_questionmark_32x32 { get { return "ic_questionmark_32x32"; } }

        /// <summary>The text of a key given by name.</summary>
        internal static string GetString(string key)
        {
            // Only the two listed keys map to other text; any other key comes back unchanged, and
            // a null key falls to default and returns null.
            switch (key)
            {
                case "PreconditionIdentifierDefinition": return "Precondition identifier definition";
                case "Diagram.Hazard_Deleted.InvalidSender": return "The deleted item is not a hazard";
                default: return key;
            }
        }

        internal static class MyStringResources
        {
            /// <summary>
            /// Returns an empty string, not null.
            /// </summary>
            internal static string EmptyString { get { return ""; } }
            internal static string RptOperationsOverview_MenuReportTypeDescription { get { return "Operations overview report"; } }
            internal static string RptOperationsOverview_WebPageTitle { get { return "Operations overview"; } }
        }
    }
}
