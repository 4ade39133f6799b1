namespace ActionEnumeration
{
    /// <summary>
    /// Captions and texts of the case overview tabs. The key names give the texts; #Type@m# stands for the term of
    /// that type's plural, #Type@s# for its singular, #Type@p:Property# for the term of that property (the
    /// overviews pass them through ToTerm). {n} marks the n-th argument the caller formats in.
    /// ThreatDescription and ThreatAcceptanceCriteriaMet are also compared with property names, so they are those names.
    /// </summary>
    internal sealed class OverviewStrings
    {
        /// <summary>
        /// #Action@sl# and #Action@ml# put a letter after s and m beyond those in the class
        /// summary. The leading space is part of the text, so trimming it changes what a caller
        /// joins it to.
        /// </summary>
        internal static string ActionsOverview_ActionOpen { get { return " open #Action@sl#"; } }
        internal static string ActionsOverview_ActionsOpen { get { return " open #Action@ml#"; } }
        internal static string ActionsOverview_BelongsTo { get { return "Belongs to"; } }
        /// <summary>
        /// Takes two arguments, set apart by a colon and a space.
        /// </summary>
        internal static string ActivitiesOverview_Main01 { get { return "{0}: {1}"; } }
        internal static string BowTieControlsOverview_BowTieControlSGroupedByBowTieControlPCode { get { return "#BowTieControl@m# grouped by #BowTieControl@p:Code#"; } }
        internal static string BowTieControlsOverview_BowTieControlSGroupedByBowTieControlPName { get { return "#BowTieControl@m# grouped by #BowTieControl@p:Name#"; } }
        internal static string BowTieControlsOverview_BowTieControlSGroupedByTextLabel { get { return "#BowTieControl@m# grouped by text label"; } }
        internal static string BowTieControlsOverview_NrOfTimesOccuringIfGreaterThan1 { get { return "Nr. of times occurring (if > 1)"; } }
        internal static string BowTieControlsOverview_Title { get { return "Controls"; } }
        internal static string BowTieIncidentRelationsOverview_BowTieLinkedElementsInIncidentM { get { return "Bow tie linked elements in #Incident@m#"; } }
        internal static string BscatBowTieRelationsOverview_LinksIfgt1 { get { return "Links (if > 1)"; } }
        internal static string ClassicOverview_ColumnCaption { get { return "Case file"; } }
        internal static string ClassicOverview_Description { get { return "Description"; } }
        internal static string ClassicOverview_Title { get { return "Classic overview"; } }
        internal static string CommonThreatType { get { return "Common threat type"; } }
        internal static string ConsequenceMRegisterLabelsUsed { get { return "#Consequence@m# (register labels used)"; } }
        internal static string DocumentLinksOverview_AssociatedEntities { get { return "Associated entities"; } }
        internal static string EscalationFactorsOverview_EscalationFactorMRegisterLabelsUsed { get { return "#EscalationFactor@m# (register labels used)"; } }
        internal static string IncidentBowTieRelationsOverview_RelatedBowTieControls { get { return "Related bow tie controls"; } }
        internal static string IncidentBowTieRelationsOverview_RelatedEvents { get { return "Related events"; } }
        internal static string IncidentBowTieRelationsOverview_UnrelatedIncidentControlM { get { return "Unrelated #IncidentControl@m#"; } }
        internal static string IncidentBowTieRelationsOverview_UnrelatedIncidentEventM { get { return "Unrelated #IncidentEvent@m#"; } }
        internal static string JobTitleOverview_ActivityCompetenciesAccumulated { get { return "#Activity@s# competencies (accumulated)"; } }
        internal static string JobTitleOverview_ColumnCaption_Remarks { get { return "Remarks"; } }
        internal static string JobTitleOverview_ColumnCaption_Roles { get { return "Roles"; } }
        internal static string JobTitleOverview_Title { get { return "Job titles"; } }
        internal static string LopaClassicOverview_Gap { get { return "Gap"; } }
        internal static string LopaClassicOverview_LopaClassicScenarioOverview { get { return "LOPA classic scenario overview"; } }
        internal static string MajorHazard { get { return "Major hazard"; } }
        internal static string OperationsOverview_Title { get { return "Operations"; } }
        internal static string SystemsOverview_CriteriaIsOnlineWhen { get { return "Criteria (is online when)"; } }
        internal static string SystemsOverview_OnlineStatus { get { return "Online status"; } }
        internal static string TaskFrequency { get { return "Task frequency"; } }
        /// <summary>
        /// Has no spaces because it is compared with a property name and must equal it exactly. It
        /// is not a display caption.
        /// </summary>
        internal static string ThreatAcceptanceCriteriaMet { get { return "AcceptanceCriteriaMet"; } }
        /// <summary>
        /// Same text as ClassicOverview_Description, but only this one is compared with a property
        /// name. Editing one must not be carried over to the other.
        /// </summary>
        internal static string ThreatDescription { get { return "Description"; } }
        internal static string ThreatsOverview_Title { get { return "Threats"; } }
        internal static string ThreatsOverview_Undesiredevent { get { return "Undesired event"; } }
    }
}
