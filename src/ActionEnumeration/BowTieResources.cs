namespace ActionEnumeration
{
    /// <summary>
    /// General texts of the job title overview and the display options. The key names give the texts; the keys
    /// that name a property (Hazard_Accountable, Activity_Responsible, General_SignOffAuthorized ...) are passed to
    /// GetPropertyDescription, so they are that property's name. {n} marks the n-th argument the caller formats in.
    /// </summary>
    internal sealed class BowTieResources
    {
        internal static string Action_ActionParty { get { return "ActionParty"; } }
        internal static string Activity_Responsible { get { return "Responsible"; } }
        internal static string Activity_SignOffBuildComplete { get { return "SignOffBuildComplete"; } }
        internal static string Checked { get { return "Checked"; } }
        internal static string FilesUsingThis { get { return "Files using this"; } }
        internal static string General_Comma { get { return ", "; } }
        internal static string General_Hyphen { get { return "-"; } }
        internal static string General_PropertyIsSet { get { return "{0} {1}: {2}"; } }
        internal static string General_PropertyIsSetTo { get { return "{0} is set to {1}"; } }
        internal static string General_SignOffAuthorized { get { return "SignOffAuthorized"; } }
        internal static string General_SignOffDate { get { return "SignOffDate"; } }
        internal static string General_Space { get { return " "; } }
        internal static string Hazard_Accountable { get { return "Accountable"; } }
        internal static string JobTitleOverview_ActionCompleted { get { return "#Action@s# completed"; } }
        internal static string JobTitleOverview_ActionDueDateFormat { get { return "#Action@s# due date: {0:d}"; } }
        internal static string JobTitleOverview_ActionPriorityFormat { get { return ", #Action@p:Priority#: {0}"; } }
        internal static string NewProfileName { get { return "New profile name"; } }
        internal static string System_Responsible { get { return "Responsible"; } }
        internal static string UnknownCase { get { return "Unknown case"; } }
    }
}
