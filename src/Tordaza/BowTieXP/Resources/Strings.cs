namespace Tordaza.BowTieXP.Resources
{
    /// <summary>
    /// Texts of the actions overview. The key names give the texts; #Type@m# stands for the term of that type's
    /// plural, #Type@s# for its singular, #Type@p:Property# for the term of that property (the overview passes them
    /// through ToTerm). Completed is also passed to GetPropertyDescription, so it is that property's name. {n} marks
    /// the n-th argument the caller formats in.
    /// </summary>
    internal sealed class Strings
    {
        internal static string CollectionView_Action { get { return "#Action@s#"; } }
        internal static string CollectionView_Completed { get { return "Completed"; } }
        internal static string CollectionView_Completed_By { get { return "Completed by"; } }
        internal static string CollectionView_Completion_Comments { get { return "Completion comments"; } }
        internal static string CollectionView_Description { get { return "Description"; } }
        internal static string CollectionView_Due_Date { get { return "Due date"; } }
        internal static string CollectionView_Ext_Ref { get { return "Ext. ref."; } }
        internal static string CollectionView_Group_actions { get { return "{0}"; } }
        internal static string CollectionView_Incident { get { return "#Incident@s#"; } }
        internal static string CollectionView_On { get { return "On"; } }
        internal static string CollectionView_Party { get { return "Party"; } }
        internal static string CollectionView_Priority { get { return "Priority"; } }
        internal static string CollectionView_Responsible_Org_Unit { get { return "Responsible org unit"; } }
        internal static string CollectionView_When { get { return "When"; } }
        internal static string CollectionView_completed_action { get { return " completed #Action@ml#"; } }
        internal static string Completed { get { return "Completed"; } }
        internal static string Consultant { get { return "Consultant"; } }
        internal static string Creator { get { return "Creator"; } }
        internal static string Forms_CollectionView_ActionsOverview { get { return "Actions overview"; } }
        internal static string OpenAction { get { return "Open actions"; } }
    }
}
