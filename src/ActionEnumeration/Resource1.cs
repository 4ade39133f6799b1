namespace ActionEnumeration
{
    /// <summary>
    /// The badge texts of the RCA event shapes.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>
        /// Each property returns a fixed literal, and the key name ends with that same literal, so
        /// a change to one should be matched in the other.
        /// </summary>
        internal static string Diag_RCA_Event_Icon_Text_ResCausalFactor_CF { get { return "CF"; } }
        internal static string Diag_RCA_Event_Icon_Text_ResCausal_RC { get { return "RC"; } }
        internal static string Diag_RCA_Event_Icon_Text_NotCausal_NC { get { return "NC"; } }
        internal static string Diag_RCA_Event_Icon_Text_Stop_S { get { return "S"; } }
        internal static string Diag_RCA_Event_Icon_Text_MoreInfo_WTF { get { return "WTF"; } }
        internal static string Diag_RCA_Event_Icon_Text_Unknown_XX { get { return "XX"; } }
    }
}
