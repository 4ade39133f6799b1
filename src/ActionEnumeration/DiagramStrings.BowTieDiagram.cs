namespace ActionEnumeration
{
    /// <summary>
    /// Diagram texts the resources lack. The key names give the texts; {n} marks the n-th argument the caller
    /// formats in.
    /// </summary>
    internal sealed partial class DiagramStrings
    {
        internal static string AdvFilterCriterion_CompareValueType { get { return "Values of type {0} cannot be compared"; } }
        /// <summary>
        /// Two arguments: {0} before the colon, {1} after it.
        /// </summary>
        internal static string BowTieGoNode_UsedOn { get { return "Used on {0}: {1}"; } }
        internal static string BowTieGoNode_UsedOnEventDiagram { get { return "event diagram"; } }
        internal static string BowTieGoNode_UsedOnEventDiagrams { get { return "event diagrams"; } }
        /// <summary>
        /// No text of its own: {0} and {1} with one space between.
        /// </summary>
        internal static string BowTieGoNode_UsedOnEventDiagramCount { get { return "{0} {1}"; } }
        /// <summary>
        /// Two arguments, a space between them, then the fixed words.
        /// </summary>
        internal static string BowTieGoNode_UsedOnLinkedToTheIVO { get { return "{0} {1} linked to the incident"; } }
        internal static string BowTieGoControl_Threat { get { return "threat"; } }
        internal static string BowTieGoControl_Threats { get { return "threats"; } }
        internal static string BowTieGoControl_Incident { get { return "incident"; } }
        internal static string BowTieGoControl_Incidents { get { return "incidents"; } }
        /// <summary>
        /// The leading and trailing spaces are part of the text, so callers add none.
        /// </summary>
        internal static string Operation_Short { get { return " Op. "; } }
        internal static string ThreatPanel_TableFormat_MyThreats_Row { get { return "Threat"; } }
        internal static string BowTieDiagramView_UserDataShown { get { return "The diagram shows user data (colours, texts or filter values)"; } }
    }
}
