namespace ActionEnumeration {
    internal sealed partial class UiText {
        /// <summary>
        /// These two return their own key names rather than display text.
        /// </summary>
        internal static string icons8_file_manager { get { return "icons8_file_manager"; } }
        internal static string icons8_aircraft_16 { get { return "icons8_aircraft_16"; } }
        /// <summary>
        /// Carriage return followed by line feed.
        /// </summary>
        internal static string Label_Crlf { get { return "\r\n"; } }
        /// <summary>
        /// Two arguments joined by a dot, then .xml; "a" and "b" give a.b.xml.
        /// </summary>
        internal static string Label_ReportTempDurationMetadataFileFormat { get { return "{0}.{1}.xml"; } }
        /// <summary>
        /// A single space, not an empty string.
        /// </summary>
        internal static string AssociationEditor_Disbale { get { return " "; } }
        internal static string POSTPanelReport_FileIsReadOnly { get { return "The file is read-only."; } }
        /// <summary>
        /// The first argument followed by one space.
        /// </summary>
        internal static string GroupHeaderFormat { get { return "{0} "; } }
        internal static string Recommendations { get { return "Recommendations"; } }
        internal static string Code { get { return "Code"; } }
        internal static string TargetDate { get { return "Target date"; } }
        internal static string ActionParty { get { return "Action party"; } }
        internal static string Priority { get { return "Priority"; } }
        internal static string Category { get { return "Category"; } }
        internal static string ActionsText { get { return "Actions"; } }
        internal static string ActionText { get { return "Action"; } }
        internal static string ActionsCompleted { get { return "Actions completed"; } }
        internal static string ActionCompleted { get { return "Action completed"; } }
    }
}
