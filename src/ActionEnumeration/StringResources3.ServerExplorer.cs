namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the server explorer (CheckoutForm) missing from the resource class. The key names give the texts.
    /// </summary>
    internal sealed partial class StringResources3
    {
        /// <summary>
        /// Static members of a partial class join those declared under the same class name
        /// elsewhere. A name declared twice fails to compile.
        /// </summary>
        internal static string BowTieServer_DefaultShortTitle { get { return "Organisation units"; } }
        internal static string BowTieServer_RelatedIncident { get { return "Related incident"; } }
        /// <summary>
        /// Plain literals with no term markers or format arguments, unlike the scrap book texts.
        /// </summary>
        internal static string BowTieServer_Intended_Purposes_BowTieXPMajorRiskAnalysis { get { return "Major risk analysis"; } }
        internal static string BowTieServer_Intended_Purposes_BowTieXPTemplatedIncidentReporting { get { return "Templated incident reporting"; } }
        internal static string BowTieServer_Intended_Purposes_Audits { get { return "Audits"; } }
        internal static string BowTieServerExplorerForm_Coowners { get { return "Co-owners"; } }
        internal static string BowTieServerExplorerForm_DocumentLinks { get { return "Document links"; } }
        internal static string BowTieServerExplorerForm_EquipmentLists { get { return "Equipment lists"; } }
        internal static string BowTieServerExplorerForm_RiskAndSafetyManagementSystems { get { return "Risk and safety management systems"; } }
    }
}
