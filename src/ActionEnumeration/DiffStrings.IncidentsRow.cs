namespace ActionEnumeration {
    internal sealed partial class DiffStrings {
        /// <summary>The caption of a case file's incidents row (passed through ToTerm).</summary>
        internal static string IncidentS { get { return "#Incident@m#"; } }
    }
}
