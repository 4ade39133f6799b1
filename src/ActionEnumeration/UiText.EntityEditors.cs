namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the entity editors that the resource class lacks. The key names give the texts; the
    /// IncidentEventEditor_ keys bind editor controls, so they are the names of the properties edited.
    /// </summary>
    internal sealed partial class UiText
    {
        internal static string IncidentEventEditor_Caption { get { return "Name"; } }
        internal static string IncidentEventEditor_Description { get { return "Description"; } }
        internal static string IncidentLevelResults_Shared_Consequence { get { return "Consequence"; } }
        internal static string IncidentLevelResults_Shared_Event { get { return "Event"; } }
        internal static string IncidentLevelResults_Shared_EventHazard { get { return "Event (hazard)"; } }
        internal static string IncidentLevelResults_Shared_EventTarget { get { return "Event (target)"; } }
        internal static string IncidentLevelResults_Shared_Hazard { get { return "Hazard"; } }
        internal static string IncidentLevelResults_Shared_Potential { get { return "Potential"; } }
        internal static string IncidentLevelResults_Shared_Target { get { return "Target"; } }
        internal static string IncidentLevelResults_Shared_Threat { get { return "Threat"; } }
        internal static string PerformancesEditControl { get { return "Performances"; } }
        internal static string PerformancesEditControl_GrowingStackImmenent { get { return "Internal error: no case file or no value for a changed row"; } }
    }
}
