namespace ActionEnumeration
{
    /// <summary>
    /// The names of the part properties the online status editor binds and labels, which the resource class lacks.
    /// </summary>
    internal sealed partial class ResourceStrings
    {
        internal static string RiskAssessments_LargeYachtCodeColumn { get { return "Code"; } }
        internal static string RiskAssessments_LastModifiedColumn { get { return "OnlineLastModified"; } }
        internal static string RiskAssessments_OnlineStatusColumn { get { return "Status"; } }
        internal static string RiskAssessments_VesselNameColumn { get { return "Description"; } }
    }
}
