namespace ActionEnumeration
{
    /// <summary>
    /// Texts and property names of the overviews and the display options. The key names give the texts; {n} marks
    /// the n-th argument the caller formats in. The *_Accountable/_Responsible/SignOff*/ActionParty keys are the
    /// names of the entity properties they stand for.
    /// </summary>
    internal static partial class BowTieResources
    {
        internal static string Action_ActionParty { get { return "ActionParty"; } }
        internal static string Activity_Responsible { get { return "Responsible"; } }
        internal static string Activity_SignOffBuildComplete { get { return "SignOffBuildComplete"; } }
        internal static string Checked { get { return "Yes"; } }
        internal static string FilesUsingThis { get { return "Files using this"; } }
        internal static string General_Comma { get { return ", "; } }
        internal static string General_Hyphen { get { return "-"; } }
        internal static string General_PropertyIsSet { get { return "{0}: {1} is set to {2}"; } }
        internal static string General_PropertyIsSetTo { get { return "{0} is set to {1}"; } }
        internal static string General_SignOffAuthorized { get { return "SignOffAuthorized"; } }
        internal static string General_SignOffDate { get { return "SignOffDate"; } }
        internal static string General_Space { get { return " "; } }
        internal static string Hazard_Accountable { get { return "Accountable"; } }
        internal static string JobTitleOverview_ActionCompleted { get { return "Action completed"; } }
        internal static string JobTitleOverview_ActionDueDateFormat { get { return "Due date: {0:d}"; } }
        internal static string JobTitleOverview_ActionPriorityFormat { get { return ", priority: {0}"; } }
        internal static string NewProfileName { get { return "New profile name"; } }
        internal static string System_Responsible { get { return "Responsible"; } }
        internal static string UnknownCase { get { return "Unknown case"; } }
    }
}
