namespace ActionEnumeration
{
    /// <summary>
    /// Message box texts of the risk matrix editor. The key names give the texts.
    /// </summary>
    internal sealed class MessageStrings
    {
        internal static string FormRiskAssessment_AreYouSure { get { return "Are you sure?"; } }
        internal static string FormRiskAssessment_AreYouSureYouCanToCancelAndLoseYourChanges { get { return "Are you sure you want to cancel and lose your changes?"; } }
    }
}
