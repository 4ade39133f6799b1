namespace ActionEnumeration
{
    /// <summary>
    /// Report texts that the resources of ReportStrings do not hold. The key names give the texts.
    /// </summary>
    internal sealed partial class ReportStrings
    {
        /// <summary>
        /// Each property returns a fixed literal, so the text never follows the current UI culture
        /// and needs no resource lookup. C# interns string literals, so every read returns the same
        /// string instance. Several keys carry the same text: Code, C_Code, General_Code and
        /// RptControlRegister_Code all give "Code". Changing one of them leaves the others as they
        /// are, so a wording change meant for every report has to be made under each key.
        /// </summary>
        internal static string BowTieMethodSegmented_Description { get { return "Description"; } }
        internal static string BowTieRegister_PreventionBarrier { get { return "Prevention barrier"; } }
        internal static string C_Code { get { return "Code"; } }
        internal static string Category { get { return "Category"; } }
        internal static string Code { get { return "Code"; } }
        /// <summary>
        /// The trailing space belongs to the separator. "Category" + ": " + "Fire" gives "Category:
        /// Fire"; without the space the value would sit right against the colon. General_Colon
        /// holds the same text under its own key.
        /// </summary>
        internal static string ColonSeparator { get { return ": "; } }
        /// <summary>
        /// Spaces sit on both sides, so "Hazard" + " - " + "Top event" gives "Hazard - Top event".
        /// Report_IncidentDiagramSeparator holds the same text under its own key.
        /// </summary>
        internal static string DashSeparator { get { return " - "; } }
        internal static string Description { get { return "Description"; } }
        internal static string Diagram { get { return "Diagram"; } }
        internal static string Field_Date { get { return "Date"; } }
        internal static string Frequency { get { return "Frequency"; } }
        internal static string General_Category { get { return "Category"; } }
        internal static string General_Colon { get { return ": "; } }
        internal static string General_Criticality { get { return "Criticality"; } }
        /// <summary>
        /// Joining "A", "B" and "C" with this value gives "A, B, C". The space after the comma is
        /// part of the separator, not something the items carry.
        /// </summary>
        internal static string General_DefaultListSeparator { get { return ", "; } }
        internal static string HazardLinkedDocuments { get { return "Hazard linked documents"; } }
        internal static string Hazard_Parent { get { return "Parent"; } }
        internal static string ListItemNaturalSorter_Failed { get { return "Failed"; } }
        internal static string Name { get { return "Name"; } }
        internal static string PropDoc_Name { get { return "Name"; } }
        internal static string References { get { return "References"; } }
        internal static string Report_FileName_ActivitiesBySingleResponsible { get { return "Activities by single responsible"; } }
        internal static string Report_FileName_ActivitiesGroupedByHazardAndResponsible { get { return "Activities grouped by hazard and responsible"; } }
        internal static string Report_FileName_RiskAssessConsQues { get { return "Risk assess cons ques"; } }
        internal static string Report_FromIncidentDiagram { get { return "From incident diagram"; } }
        internal static string Report_IncidentDiagramSeparator { get { return " - "; } }
        internal static string Responsible { get { return "Responsible"; } }
        internal static string RiskAssessment { get { return "Risk assessment"; } }
        internal static string RiskAssessmentWard_ControlDescription { get { return "Control description"; } }
        /// <summary>
        /// These three keys return bare punctuation and a single space, not words. Any spacing
        /// around a risk code comes only from them: " " + "(" + "R1" + ")" gives " (R1)". Widening
        /// or trimming one of them changes every place that builds a code this way.
        /// </summary>
        internal static string RiskCodeClosing { get { return ")"; } }
        internal static string RiskCodeFormattedText { get { return "("; } }
        internal static string RiskCodeSpacer { get { return " "; } }
        internal static string RptActionsInBowTieContext_BarrierAccountability { get { return "Barrier accountability"; } }
        internal static string RptActionsInBowTieContext_BarrierCategory { get { return "Barrier category"; } }
        internal static string RptActionsInBowTieContext_BarrierFamily { get { return "Barrier family"; } }
        internal static string RptActionsInBowTieContext_BarrierFunction { get { return "Barrier function"; } }
        internal static string RptActionsInBowTieContext_BarrierResponsibility { get { return "Barrier responsibility"; } }
        internal static string RptActionsInBowTieContext_BarrierType { get { return "Barrier type"; } }
        internal static string RptActionsInBowTieContext_Completed { get { return "Completed"; } }
        internal static string RptActionsInBowTieContext_Priority { get { return "Priority"; } }
        internal static string RptActionsInContextOfTheBowTieAssignedToSC { get { return "Actions in context of the bow tie assigned to"; } }
        internal static string RptBowTieMethodSegmented_Consequence { get { return "Consequence"; } }
        internal static string RptBowTieMethodSegmented_Description3 { get { return "Description 3"; } }
        internal static string RptBowTieMethodSegmented_Objectives { get { return "Objectives"; } }
        internal static string RptBowTieMethodSegmented_Threat { get { return "Threat"; } }
        internal static string RptBowTie_Hazard { get { return "Hazard"; } }
        /// <summary>
        /// The trailing space is kept on purpose so that appended text stays apart. "Incidents " +
        /// "12" gives "Incidents 12", and trimming it would give "Incidents12".
        /// RptRailHazardActions_hToToolTipAppend has no trailing space, so anything appended to it
        /// gets no gap unless the caller adds one.
        /// </summary>
        internal static string RptBrfCodesProfileOfSelectedIncidents_hToToolTipAppend { get { return "Incidents "; } }
        internal static string RptCatXTabsDefault { get { return "Cat x tabs default"; } }
        internal static string RptClassic_BowTieControl { get { return "Bow tie control"; } }
        internal static string RptClassic_ControlType { get { return "Control type"; } }
        internal static string RptClassic_No { get { return "No"; } }
        internal static string RptClassic_Scenario { get { return "Scenario"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Accountability { get { return "Accountability"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Actions { get { return "Actions"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ActivityCategory { get { return "Activity category"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ActivityFrequency { get { return "Activity frequency"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ActivityName { get { return "Activity name"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ActivityResponsible { get { return "Activity responsible"; } }
        internal static string RptControlRegisterFlatCustomizableCols_BarrierEscalationFactor { get { return "Barrier escalation factor"; } }
        internal static string RptControlRegisterFlatCustomizableCols_BowTie { get { return "Bow tie"; } }
        internal static string RptControlRegisterFlatCustomizableCols_BowtieReturnFreq { get { return "Bow tie return freq"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Category { get { return "Category"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ControlDescription { get { return "Control description"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ControlType { get { return "Control type"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Critical { get { return "Critical"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Document { get { return "Document"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Effectiveness { get { return "Effectiveness"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Family { get { return "Family"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Frequency { get { return "Frequency"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Hazard { get { return "Hazard"; } }
        internal static string RptControlRegisterFlatCustomizableCols_HazardCategory { get { return "Hazard category"; } }
        internal static string RptControlRegisterFlatCustomizableCols_HazardDescription { get { return "Hazard description"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Link { get { return "Link"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Met { get { return "Met"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ParentCategory { get { return "Parent category"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ParentDescription { get { return "Parent description"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ParentType { get { return "Parent type"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Qty { get { return "Qty"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ShortName { get { return "Short name"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Systems { get { return "Systems"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ThreatCategory { get { return "Threat category"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ThreatDescription { get { return "Threat description"; } }
        internal static string RptControlRegisterFlatCustomizableCols_ThreatType { get { return "Threat type"; } }
        internal static string RptControlRegisterFlatCustomizableCols_TopEvent { get { return "Top event"; } }
        internal static string RptControlRegisterFlatCustomizableCols_UserSystems { get { return "User systems"; } }
        internal static string RptControlRegisterFlatCustomizableCols_Verification { get { return "Verification"; } }
        internal static string RptControlRegister_Accountable { get { return "Accountable"; } }
        internal static string RptControlRegister_BRTF { get { return "BRTF"; } }
        internal static string RptControlRegister_BRTFVerification { get { return "BRTF verification"; } }
        internal static string RptControlRegister_Category { get { return "Category"; } }
        internal static string RptControlRegister_Code { get { return "Code"; } }
        internal static string RptControlRegister_Criticality { get { return "Criticality"; } }
        internal static string RptControlRegister_Effectiveness { get { return "Effectiveness"; } }
        internal static string RptControlRegister_Family { get { return "Family"; } }
        internal static string RptControlRegister_Name { get { return "Name"; } }
        internal static string RptControlRegister_ParentHazard { get { return "Parent hazard"; } }
        internal static string RptControlRegister_TAControl { get { return "TA control"; } }
        internal static string RptControlRegister_TopEvent { get { return "Top event"; } }
        internal static string RptControlRegister_Type { get { return "Type"; } }
        internal static string RptHazardAction_ReportDescriptionMinSelectedHazardsInSelectedBarriersMax { get { return "Selected hazards in selected barriers"; } }
        internal static string RptMedium { get { return "Medium"; } }
        internal static string RptOperationsOverview_ConsequencesUsingOperation { get { return "Consequences using operation"; } }
        internal static string RptOperationsOverview_Hazards { get { return "Hazards"; } }
        internal static string RptOperationsOverview_ThreatsUsingOperation { get { return "Threats using operation"; } }
        internal static string RptPackage_Other { get { return "Other"; } }
        internal static string RptRailHazardActions_hToToolTipAppend { get { return "Hazards"; } }
        internal static string RptSystemModel_Function { get { return "Function"; } }
        internal static string RptTripodBRFNoOfIncidentsWithEachBRFCode_BRFCodeSProfile { get { return "BRF code(s) profile"; } }
        internal static string TabHeading_Operations { get { return "Operations"; } }
        internal static string Term_BowTieGroup { get { return "Bow tie group"; } }
        internal static string Term_Hazard { get { return "Hazard"; } }
        internal static string Verification { get { return "Verification"; } }
        /// <summary>
        /// These General_ keys repeat texts already given above. General_Code, General_Frequency,
        /// General_Responsible and General_Verification match Code, Frequency, Responsible and
        /// Verification. Each is still read on its own, so both entries must be kept in step by
        /// hand.
        /// </summary>
        internal static string General_ActivityOrThreatControls { get { return "Activity or threat controls"; } }
        internal static string General_Code { get { return "Code"; } }
        internal static string General_Control { get { return "Control"; } }
        internal static string General_Controls { get { return "Controls"; } }
        internal static string General_Description { get { return "Description"; } }
        internal static string General_Frequency { get { return "Frequency"; } }
        internal static string General_Responsible { get { return "Responsible"; } }
        internal static string General_Verification { get { return "Verification"; } }
        internal static string SharePoint_Loc { get { return "Location"; } }
        internal static string Concern { get { return "Concern"; } }
        internal static string Hazard { get { return "Hazard"; } }
        internal static string XTabs_Category { get { return "Category"; } }
        internal static string RptOperationsOverview_WebPageTitle { get { return "Operations overview"; } }
        /// <summary>
        /// Returns a zero-length string rather than null, so callers can concatenate it or read its
        /// Length without a null check.
        /// </summary>
        internal static string EmptyString { get { return ""; } }
        internal static string RptOperationsOverview_MenuReportTypeDescription { get { return "Operations overview report"; } }
        internal static string Word_Scenarios { get { return "Scenarios"; } }
        internal static string ScrapBook_CaseFile { get { return "Case file"; } }
    }
}
