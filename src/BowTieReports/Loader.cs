namespace BowTieReports
{
    /// <summary>
    /// Texts of the report sections. The key names give the texts: a key ending in M marks
    /// where the caller puts its term, and {0} the argument the caller formats in.
    /// </summary>
    internal static class Loader
    {
        internal static class Messages
        {
            internal static string AngleLeftM { get { return "<"; } }
            internal static string AngleLeftMAngleRightM { get { return "<{0}>"; } }
            internal static string AngleRightM { get { return ">"; } }
            internal static string Barrier { get { return "Barrier"; } }
            internal static string BowTiePathwaySafeguards { get { return "Pathway safeguards"; } }
            internal static string BowTiePreventionBarriers { get { return "Prevention barriers"; } }
            internal static string Cent { get { return "\u00a2"; } }
            internal static string Colon { get { return ":"; } }
            internal static string Comma { get { return ", "; } }
            internal static string Consequence { get { return "Consequence"; } }
            internal static string ForwardSlash { get { return " / "; } }
            internal static string Report_BarrierComments { get { return "Barrier comments"; } }
            internal static string Report_ConsequenceBlockM { get { return "Consequences"; } }
            internal static string Report_LeftThreatBlockM { get { return "Threats"; } }
            internal static string Report_ThreatEscalationControls { get { return "Threat escalation controls"; } }
            internal static string Space { get { return " "; } }
            internal static string Threat { get { return "Threat"; } }
        }
    }
}
