namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the quality checks. The key names give the texts: an M after a type name in a key stands for the
    /// term of that type's plural (#Type@m#), S for its singular (#Type@s#), P before a property name for the
    /// term of that property (#Type@p:Property#); the checks pass them through ToTerm. {n} marks the n-th
    /// argument the caller formats in.
    /// </summary>
    internal sealed class CheckMessages
    {
        /// <summary>
        /// Callers format two arguments into this text. For example, "risk assessments" and
        /// "implementations" give "risk assessments without implementations".
        /// </summary>
        internal static string FormMain_Without1 { get { return "{0} without {1}"; } }
        internal static string Checks_RiskAssessments { get { return "risk assessments"; } }
        internal static string ChecksBowTie_Implementations { get { return "implementations"; } }
        internal static string ChecksBowTie_LocalBowTieControlM { get { return "Local #BowTieControl@m#"; } }
        internal static string QualityChecks_OperatorActions { get { return "operator actions"; } }
        internal static string QualityChecks_LopaAllBarriersWithoutValidPFD { get { return "LOPA: all barriers without a valid PFD"; } }

        internal static string FindAllActions_Description { get { return "All #Action@ml#"; } }
        internal static string FindAllUncompletedActions_Description { get { return "All uncompleted #Action@ml#"; } }

        /// <summary>
        /// The P form names a property of the type, here Accountable. The property name after the
        /// colon must match the name used for that type's property term.
        /// </summary>
        internal static string CheckForControlsWithoutAccountable_Description { get { return "#BowTieControl@m# without #BowTieControl@pl:Accountable#"; } }
        internal static string CheckForControlsWithoutActivities_Description { get { return "#BowTieControl@m# without #Activity@ml#"; } }
        internal static string BowTieControlsWithoutAssociatedDocumentLinks { get { return "#BowTieControl@m# without associated document links"; } }
        internal static string CheckForEscalationFactorWithoutControls_Description { get { return "#EscalationFactor@m# without #BowTieControl@ml#"; } }
        internal static string CheckForThreatWithoutControls_Description { get { return "#Threat@m# without #BowTieControl@ml#"; } }
        internal static string CheckForConsequenceWithoutControls_Description { get { return "#Consequence@m# without #BowTieControl@ml#"; } }
        internal static string CheckForHazardsWithoutAccountableParty_Description { get { return "#Hazard@m# without #Hazard@pl:Accountable#"; } }
        internal static string CheckForActivitiesWithoutResponsibleParty_Description { get { return "#Activity@m# without responsible party"; } }
        internal static string ActivitiesWithoutAssociatedDocumentLinks { get { return "#Activity@m# without associated document links"; } }
        internal static string ActivitiesWithoutAssociatedBowTieControls { get { return "#Activity@m# without associated #BowTieControl@ml#"; } }

        /// <summary>
        /// These four texts differ only in the type marker at the start.
        /// </summary>
        internal static string CheckForControlAcceptanceCriteriaNotMet_Description { get { return "#BowTieControl@m# whose acceptance criteria are not met"; } }
        internal static string CheckForThreatAcceptanceCriteriaNotMet_Description { get { return "#Threat@m# whose acceptance criteria are not met"; } }
        internal static string CheckForConsequenceAcceptanceCriteriaNotMet_Description { get { return "#Consequence@m# whose acceptance criteria are not met"; } }
        internal static string CheckForEscalationFactorAcceptanceCriteriaNotMet_Description { get { return "#EscalationFactor@m# whose acceptance criteria are not met"; } }

        internal static string Checks_BowTieSystemMWithOnlineCriteriaSet { get { return "#BowTieSystem@m# with online criteria set"; } }
        internal static string Checks_BowTieSystemMThatDoNotHaveAnyOnlineCriteriaSet { get { return "#BowTieSystem@m# that do not have any online criteria set"; } }
        internal static string Checks_BowTieSystemMWithOfflineOrAmberStatus { get { return "#BowTieSystem@m# with offline or amber status"; } }

        internal static string QualityChecks_QuestionMNotPartOfAQuestionnaireS { get { return "#Question@m# not part of a #Questionnaire@sl#"; } }
        internal static string QualityChecks_QuestionMNotLinkedToAnyBowTieControlMOrActivityM { get { return "#Question@m# not linked to any #BowTieControl@ml# or #Activity@ml#"; } }
        internal static string Checks_ObjectiveMWithoutAnyAssociatedBowTieControlMAndActivity { get { return "#Objective@m# without any associated #BowTieControl@ml# and #Activity@ml#"; } }

        /// <summary>
        /// The parenthesis is part of the shown text and tells the reader that timelines are not
        /// counted for this check.
        /// </summary>
        internal static string Checks_IncidentMWithoutAtLeastOneFinalCausalDiagramIgnoresTimelines { get { return "#Incident@m# without at least one final causal diagram (timelines are ignored)"; } }
        internal static string CheckForBscatControlsWithoutBowtieLinks_Description { get { return "#IncidentControl@m# without bow-tie links"; } }
        internal static string CheckForBscatEventsWithoutBowtieLinks_Description { get { return "#BbmEvent@m# without bow-tie links"; } }
        internal static string CheckForRcaEndNodesWithRegularAppearance_Description { get { return "#RcaEvent@m# ending a branch with the regular appearance"; } }
        internal static string QualityChecks_IncidentControlMWithoutIncidentControlPDocumentLinks { get { return "#IncidentControl@m# without #IncidentControl@pl:DocumentLinks#"; } }
        /// <summary>
        /// The key stops at "HasNot" while the text goes on to "has not been set". Keys are not
        /// always the whole text, so renaming a key is not needed when the wording changes.
        /// </summary>
        internal static string QualityChecks_TimelineEventMWhereTimelineEventPTimelineActorHasNot { get { return "#TimelineEvent@m# where #TimelineEvent@pl:TimelineActor# has not been set"; } }
        internal static string QualityChecks_TimelineEventMWhereTimelineEventPDocumentLinksIsEmpty { get { return "#TimelineEvent@m# where #TimelineEvent@pl:DocumentLinks# is empty"; } }
        internal static string QualityChecks_TimelineColumnMWhereTimelineColumnPDateAndTimeHasNot { get { return "#TimelineColumn@m# where #TimelineColumn@pl:DateAndTime# has not been set"; } }
    }
}
