using System.CodeDom.Compiler;
using System.Resources;

namespace ActionEnumeration
{
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class ReportStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ReportStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetResourceString(412711), typeof(ReportStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ComplianceSection_Compliance {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(412782), resourceCulture);
            }
        }

        internal static string ComplianceSection_LinkedBowTieControlMlActivityMl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(412839), resourceCulture);
            }
        }

        internal static string FormFileEditMonitor_Editing {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(412938), resourceCulture);
            }
        }

        internal static string FormFileEditMonitor_Error {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(412993), resourceCulture);
            }
        }

        internal static string FormFileEditMonitor_ReadingFileData {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413044), resourceCulture);
            }
        }

        internal static string FormFileEditMonitor_WaitingForEditingProcess {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413115), resourceCulture);
            }
        }

        internal static string FormFileEditMonitor_YourChangesCouldNotBeSavedInBowTieXP {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413204), resourceCulture);
            }
        }

        internal static string IntroSection_Introduction {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413317), resourceCulture);
            }
        }

        internal static string IntroSection_RevisionInformation {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413368), resourceCulture);
            }
        }

        internal static string NoRiskAssessmentsMade {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413433), resourceCulture);
            }
        }

        internal static string Report_AcceptanceCriteria {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413476), resourceCulture);
            }
        }

        internal static string Report_AdditionalBowTieControlMAddHere {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413527), resourceCulture);
            }
        }

        internal static string Report_CasePrefixWithTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413604), resourceCulture);
            }
        }

        internal static string Report_Category_IADCHSECaseGuidelines {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413657), resourceCulture);
            }
        }

        internal static string Report_Category_Lists {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413732), resourceCulture);
            }
        }

        internal static string Report_Category_Other {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413775), resourceCulture);
            }
        }

        internal static string Report_Category_Soob {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413818), resourceCulture);
            }
        }

        internal static string Report_Count {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413859), resourceCulture);
            }
        }

        internal static string Report_DescriptionComments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413884), resourceCulture);
            }
        }

        internal static string Report_EscFactorsWithControlsOfType {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(413937), resourceCulture);
            }
        }

        internal static string Report_No {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414008), resourceCulture);
            }
        }

        internal static string Report_NoConsequenceM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414027), resourceCulture);
            }
        }

        internal static string Report_NoDataAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414070), resourceCulture);
            }
        }

        internal static string Report_NoThreatM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414115), resourceCulture);
            }
        }

        internal static string Report_Path {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414148), resourceCulture);
            }
        }

        internal static string Report_Remote {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414171), resourceCulture);
            }
        }

        internal static string Report_Result {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414198), resourceCulture);
            }
        }

        internal static string Report_RiskAssessment {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414225), resourceCulture);
            }
        }

        internal static string Report_RiskAssessmentMatrixDefinitions {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414268), resourceCulture);
            }
        }

        internal static string Report_Unknown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414345), resourceCulture);
            }
        }

        internal static string Report_Untitled {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414374), resourceCulture);
            }
        }

        internal static string Report_Yes {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414405), resourceCulture);
            }
        }

        internal static string ReportQuestionnaires_NotAnswered {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414426), resourceCulture);
            }
        }

        internal static string RptActionByPriorityThenByParty_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414491), resourceCulture);
            }
        }

        internal static string RptActionsAll_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414564), resourceCulture);
            }
        }

        internal static string RptActionsAllXL_ActionMInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414603), resourceCulture);
            }
        }

        internal static string RptActionsAllXL_AFlatListOfActionMOpensInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414658), resourceCulture);
            }
        }

        internal static string RptActionsByActionParty_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414745), resourceCulture);
            }
        }

        internal static string RptActionsByActionParty_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414810), resourceCulture);
            }
        }

        internal static string RptActionsByPriorityThenByParty_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414869), resourceCulture);
            }
        }

        internal static string RptActionsInBowTieContext_ActionMInBowTieContext {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(414950), resourceCulture);
            }
        }

        internal static string RptActionsInBowTieContext_ActionMInBowTieContextCondensedVersion {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415047), resourceCulture);
            }
        }

        internal static string RptActionsInBowTieContext_ActionMInBowTieContextOpensInXLNoEmpty {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415177), resourceCulture);
            }
        }

        internal static string RptActionsInBowTieContext_ActionMInBowTieContextWithEmptyFill {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415307), resourceCulture);
            }
        }

        internal static string RptActionsInBowTieContext_StartDate {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415430), resourceCulture);
            }
        }

        internal static string RptActionsOfASpecificParty_actionPartyNotAssigned {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415501), resourceCulture);
            }
        }

        internal static string RptActionsOfASpecificParty_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415600), resourceCulture);
            }
        }

        internal static string RptActionsOfASpecificParty_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415671), resourceCulture);
            }
        }

        internal static string RptActiontOfHazards_ActionMOfASelectionOfHazardM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415736), resourceCulture);
            }
        }

        internal static string RptActivities_AllActivitySpecifications {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415833), resourceCulture);
            }
        }

        internal static string RptActivitiesAll_SubActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415912), resourceCulture);
            }
        }

        internal static string RptActivitiesAll_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(415973), resourceCulture);
            }
        }

        internal static string RptActivitiesAll_TopLevelSpecs {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416018), resourceCulture);
            }
        }

        internal static string RptActivitiesAllGroupedByResponsible_All_TitlePostFix {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416079), resourceCulture);
            }
        }

        internal static string RptActivitiesAllGroupedByResponsible_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416186), resourceCulture);
            }
        }

        internal static string RptActivitiesAllGroupedByResponsible_UnasignedActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416271), resourceCulture);
            }
        }

        internal static string RptActivitiesBySingleResponsible_Responsible0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416384), resourceCulture);
            }
        }

        internal static string RptActivitiesBySingleResponsible_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416475), resourceCulture);
            }
        }

        internal static string RptActivitiesBySingleResponsible_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416558), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByHazAndResponsible_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416635), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByHazAndResponsible_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416732), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByHazAndResponsibleALT_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416823), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByResponsibleSpecificHaz_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(416920), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByResponsibleSpecificHaz_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417027), resourceCulture);
            }
        }

        internal static string RptActivitiesGroupedByResponsibleSpecificHazALT_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417128), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalList_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417235), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalList_RedNotLinkedToAnyBowTieControl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417350), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalList_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417504), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalList_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417613), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalListFiltered_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417716), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsHierarchicalListFiltered_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417848), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsTreeOrder_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(417967), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsTreeOrder_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418068), resourceCulture);
            }
        }

        internal static string RptActivitiesLinkedToControlsTreeOrder_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418163), resourceCulture);
            }
        }

        internal static string RptActivitiesOfAnOperationByResponsible_Activity0IsLinkedToTheseControls {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418252), resourceCulture);
            }
        }

        internal static string RptActivitiesOfAnOperationByResponsible_NoAssociatedActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418398), resourceCulture);
            }
        }

        internal static string RptActivitiesOfAnOperationByResponsible_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418523), resourceCulture);
            }
        }

        internal static string RptActivitiesOfAnOperationByResponsible_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418620), resourceCulture);
            }
        }

        internal static string RptActivitiesOfAnOperationByResponsibleXL_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418711), resourceCulture);
            }
        }

        internal static string RptActivitiesResponsibleOverview_NoAssociatedActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418806), resourceCulture);
            }
        }

        internal static string RptActivitiesResponsibleOverview_NoAssociatedHazards {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(418917), resourceCulture);
            }
        }

        internal static string RptActivitiesResponsibleOverview_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419022), resourceCulture);
            }
        }

        internal static string RptActivitiesResponsibleOverview_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419105), resourceCulture);
            }
        }

        internal static string RptActivitiesUsageReferenceByHazard_ActivityMUsageReferencesBy {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419182), resourceCulture);
            }
        }

        internal static string RptActivityListWithControlContext_GeneratesAndExcelSheetThatContainsAFlatListOfAllActivity {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419307), resourceCulture);
            }
        }

        internal static string RptActivityListWithControlContext_ListOfActivityMWithBowTieControlSContext {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419489), resourceCulture);
            }
        }

        internal static string RptBowTieChaning_BowTieChaining {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419639), resourceCulture);
            }
        }

        internal static string RptBowTieFromTemplate_BowTieReportFromTemplate {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419702), resourceCulture);
            }
        }

        internal static string RptBowTieFromTemplate_MultipleValues {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419795), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_BowTieMethodOverall {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419868), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_BowTieMethodOverallReportOpensInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(419953), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ConditionalModifier {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420068), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ConsequenceSFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420153), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ConsequenceSTargetFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420242), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_Current {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420343), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_EnablingFactor {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420404), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_Future {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420479), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_GAP {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420538), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_HazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420591), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_HazardPTopEventToConsequenceM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420668), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_InitialFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420773), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_LOPA {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420852), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_NO {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420907), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_PFD {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(420958), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_PFDForAllIPLs {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421011), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ProactiveBowTieControlSIPL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421084), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ReactiveBowTieControlSIPL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421183), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_TargetMet {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421280), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_ThreatMToHazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421345), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_TopEventFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421440), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_TotalHazardPTopEventFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421521), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_TotalHazardPTopEventTargetFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421626), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_WarningPleaseNoteThatThisReportMightTake {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421743), resourceCulture);
            }
        }

        internal static string RptBowTieMethodOverall_YES {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421870), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_ConsequenceSFrequencies {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(421923), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_ConsequenceSFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422020), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_ConsequenceSTargetFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422113), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422218), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_FutEnablingFactor {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422291), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_FutInitFreq {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422376), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_HazardPTopEventFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422449), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_InitFreq {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422548), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_LayersOfProtection {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422615), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_LOPAScenarioOverviewAndSegmentsBowTie {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422702), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_MultipleThreatMLeadingToHazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422827), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_OverviewScenario {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(422957), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_PFDForAllBowTieControlM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423040), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_ResidualRisk {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423137), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_Scenario {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423212), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_SingleThreatMLeadingToHazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423279), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_TopEventFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423404), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_TotalHazardPTopEventFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423489), resourceCulture);
            }
        }

        internal static string RptBowTieMethodSegmented_TotalHazardPTopEventTargetFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423598), resourceCulture);
            }
        }

        internal static string RptBRFCharts_AllControlsGroupedByBrfCode {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423719), resourceCulture);
            }
        }

        internal static string RptBRFCharts_BrfCodeCharts {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423800), resourceCulture);
            }
        }

        internal static string RptBRFCharts_ControlTable {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423853), resourceCulture);
            }
        }

        internal static string RptBRFCharts_CountChart {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423904), resourceCulture);
            }
        }

        internal static string RptBRFCharts_PieChart {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423951), resourceCulture);
            }
        }

        internal static string RptBRFCharts_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(423994), resourceCulture);
            }
        }

        internal static string RptBSCATAllControls_Causes {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424031), resourceCulture);
            }
        }

        internal static string RptBSCATAllControls_CommentsAboutPerformance {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424084), resourceCulture);
            }
        }

        internal static string RptBSCATAllControls_PerformanceRCCategories {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424173), resourceCulture);
            }
        }

        internal static string RptBscatAllTimeLineEvents_ReportBscatIncidentSTimelineEventMOpensInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424260), resourceCulture);
            }
        }

        internal static string RptBscatBowTieControls_BowTieControlMLinkedToBscatIncidentM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424400), resourceCulture);
            }
        }

        internal static string RptCaseFileDiffs_NoDifferencesFound {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424519), resourceCulture);
            }
        }

        internal static string RptClassic_AdditionalRiskReductionFactor {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424590), resourceCulture);
            }
        }

        internal static string RptClassic_BowTieControlSSide {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424671), resourceCulture);
            }
        }

        internal static string RptClassic_ConditionalModifier {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424730), resourceCulture);
            }
        }

        internal static string RptClassic_FutureEnablingFactor {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424791), resourceCulture);
            }
        }

        internal static string RptClassic_FutureInitFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424854), resourceCulture);
            }
        }

        internal static string RptClassic_InitiatingFrequency {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424915), resourceCulture);
            }
        }

        internal static string RptClassic_LOPAClassicScenarioAnalysis {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(424976), resourceCulture);
            }
        }

        internal static string RptClassic_LOPAClassicScenarioAnalysisPerHazardS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425053), resourceCulture);
            }
        }

        internal static string RptClassic_Proactive {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425150), resourceCulture);
            }
        }

        internal static string RptClassic_Reactive {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425191), resourceCulture);
            }
        }

        internal static string RptClassicSummaryWithActions_ClassicLOPAScenariosWithRelatedOpen {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425230), resourceCulture);
            }
        }

        internal static string RptClassicSummaryWithActions_LOPAClassicSummaryWithRelatedOpen {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425360), resourceCulture);
            }
        }

        internal static string RptColorLegend_ColorLegends {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425485), resourceCulture);
            }
        }

        internal static string RptColorLegendAndDescription_LookupReferences {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425540), resourceCulture);
            }
        }

        internal static string RptCompetenciesOfAnOperationByResponsible_CompetenciesRequiredForOperation0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425631), resourceCulture);
            }
        }

        internal static string RptCompetenciesOfAnOperationByResponsible_NoAssociatedCompetencies {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425783), resourceCulture);
            }
        }

        internal static string RptCompetenciesOfAnOperationByResponsible_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(425917), resourceCulture);
            }
        }

        internal static string RptCompetenciesOfAnOperationByResponsible_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426018), resourceCulture);
            }
        }

        internal static string RptContentsOfCaseFileOverview_CaseOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426113), resourceCulture);
            }
        }

        internal static string RptContentsOfCaseFileOverview_RiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426198), resourceCulture);
            }
        }

        internal static string RptContentsOfCaseFileOverview_ThreatsAndConsequences {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426289), resourceCulture);
            }
        }

        internal static string RptContentsOfCaseFileOverview_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426394), resourceCulture);
            }
        }

        internal static string RptControlRCACategoryCounts_BowTieControlSCountPerRcaEventCategory {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426465), resourceCulture);
            }
        }

        internal static string RptControlRCAFailureStateCounts_BowTieControlSCountPerRcaEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426599), resourceCulture);
            }
        }

        internal static string RptControlRCAFailureStateCounts_HitCount {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426724), resourceCulture);
            }
        }

        internal static string RptControlRCAFailureStateCounts_IncidentSIncidentControlPAppearance {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426805), resourceCulture);
            }
        }

        internal static string RptControlRegister_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(426941), resourceCulture);
            }
        }

        internal static string RptControlRegister_NrOfTimesOccurring {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427002), resourceCulture);
            }
        }

        internal static string RptControlRegister_ParentThreatOrConsequence {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427077), resourceCulture);
            }
        }

        internal static string RptControlRegister_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427166), resourceCulture);
            }
        }

        internal static string RptControlRegisterFlatCustCols_FlatBowTieControlSRegister {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427215), resourceCulture);
            }
        }

        internal static string RptControlRegisterFlatCustomizableCols_Child {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427330), resourceCulture);
            }
        }

        internal static string RptControlRegisterFlatCustomizableCols_FlatBowTieControlSRegister {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427419), resourceCulture);
            }
        }

        internal static string RptControlRegisterFlatCustomizableCols_Parent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427551), resourceCulture);
            }
        }

        internal static string RptControlRegisterWithActivities_BowTieControlMRegisterWithActivityM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427642), resourceCulture);
            }
        }

        internal static string RptControlRegisterWithActivitiesSystemsAndDocs_BowTieControlSElementsActivityMBowTieSystemMAndDocumentLink {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427780), resourceCulture);
            }
        }

        internal static string RptControlRegisterWithActivitiesSystemsAndDocs_RegisterWithActivityMDocumentLinkMAndBowTieSystemM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(427994), resourceCulture);
            }
        }

        internal static string RptControlSheet_BowTieControlMInGroup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428190), resourceCulture);
            }
        }

        internal static string RptControlSheet_BowTieControlSOverviewReport {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428265), resourceCulture);
            }
        }

        internal static string RptControlSheet_NoAssociatedItems {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428354), resourceCulture);
            }
        }

        internal static string RptControlSheet_ShowsDetailedInformationAboutOneOrMoreBowTieControl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428421), resourceCulture);
            }
        }

        internal static string RptControlsResponsibleOverview_0IsTheResponsiblePartyOfTheFollowingControls {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428557), resourceCulture);
            }
        }

        internal static string RptControlsResponsibleOverview_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428709), resourceCulture);
            }
        }

        internal static string RptControlsResponsibleOverview_NoAssociatedControlsOrActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428794), resourceCulture);
            }
        }

        internal static string RptControlsResponsibleOverview_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428921), resourceCulture);
            }
        }

        internal static string RptControlsResponsibleOverviewSpecificHaz_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(428994), resourceCulture);
            }
        }

        internal static string RptControlTypeCount_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429089), resourceCulture);
            }
        }

        internal static string RptControlTypeCount_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429146), resourceCulture);
            }
        }

        internal static string RptDocumentLinks_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429197), resourceCulture);
            }
        }

        internal static string RptDocumentLinks_DocumentLinkReport {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429254), resourceCulture);
            }
        }

        internal static string RptDocumentLinks_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429325), resourceCulture);
            }
        }

        internal static string Rptdocumentlinkslistwithcontrolcontext_GeneratesAnExcelSheetThat {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429370), resourceCulture);
            }
        }

        internal static string Rptdocumentlinkslistwithcontrolcontext_ListOfDocumentLinkMWith {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429500), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsOrderedByControlType_NoResultForThisControlType {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429625), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsOrderedByControlType_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429761), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsOrderedByControlType_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429860), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsWithControlsOfType_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(429953), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsWithoutControls_AllEscFactSeemtoHaveCtls {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430042), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsWithoutControls_NoResults {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430163), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsWithoutControls_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430254), resourceCulture);
            }
        }

        internal static string RptEscalationFactorsWithoutControls_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430343), resourceCulture);
            }
        }

        internal static string RptHazardCentricSheet_AListOfAllHazardMAlsoProvidingBowTieControlMAndActivity {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430426), resourceCulture);
            }
        }

        internal static string RptHazardCentricSheet_ControlsByHazardSSummarySheets {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430582), resourceCulture);
            }
        }

        internal static string RptHazardComplete_DetailedHazardSReportWithOptionalReportSections {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430687), resourceCulture);
            }
        }

        internal static string RptHazardDiagrams_BowTieDiagrams {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430819), resourceCulture);
            }
        }

        internal static string RptHazardRegisterComplete_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430884), resourceCulture);
            }
        }

        internal static string RptHazardRegisterComplete_RiskRank {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(430959), resourceCulture);
            }
        }

        internal static string RptHazardRegisterComplete_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431028), resourceCulture);
            }
        }

        internal static string RptHazardRegisterFlatCustomizableCols_FlatHazardSListWithCustomizable {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431091), resourceCulture);
            }
        }

        internal static string RptHazardRegisterNew_HazardSRegister {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431231), resourceCulture);
            }
        }

        internal static string RptHazardRegisterNew_Register {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431304), resourceCulture);
            }
        }

        internal static string RptHazardRegisterTraditional_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431363), resourceCulture);
            }
        }

        internal static string RptHazardRegisterTraditional_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431444), resourceCulture);
            }
        }

        internal static string RptHazardRegisterWithoutActivities_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431513), resourceCulture);
            }
        }

        internal static string RptHazardRegisterWithoutActivities_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431606), resourceCulture);
            }
        }

        internal static string RptHazardsAll_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431687), resourceCulture);
            }
        }

        internal static string RptHazardsAllWorksheet_ListOfThreatMAndConsequenceM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431726), resourceCulture);
            }
        }

        internal static string RptHazardsAllWorksheet_ReportOfAllHazardMWorkSheet {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431829), resourceCulture);
            }
        }

        internal static string RptHazardsCutOutDiagrams_CutOutDiagrams {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(431930), resourceCulture);
            }
        }

        internal static string RptHazardsCutOutDiagrams_ReportWithSeparateDiagramsForThreatS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432009), resourceCulture);
            }
        }

        internal static string RptHazardsShortList_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432132), resourceCulture);
            }
        }

        internal static string RptHazardsShortList_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432189), resourceCulture);
            }
        }

        internal static string RptHazardsSpecificHazard_SingleHazard0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432240), resourceCulture);
            }
        }

        internal static string RptHazardsSpecificHazardXL_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432317), resourceCulture);
            }
        }

        internal static string RptHazardsSpecificHazardXL_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432394), resourceCulture);
            }
        }

        internal static string RptIncidentCommonCauses_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432459), resourceCulture);
            }
        }

        internal static string RptIncidentEdgeBreakdown_Descr_ReportOnAllControlM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432530), resourceCulture);
            }
        }

        internal static string RptIncidentEdgeBreakdown_From {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432631), resourceCulture);
            }
        }

        internal static string RptIncidentEdgeBreakdown_ReportOnAllControlM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432690), resourceCulture);
            }
        }

        internal static string RptIncidentEdgeBreakdown_To {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432779), resourceCulture);
            }
        }

        internal static string RptIncidentFromTemplate_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432834), resourceCulture);
            }
        }

        internal static string RptIncidentRcaCategoryChart_RcaEventCategorySProfile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432893), resourceCulture);
            }
        }

        internal static string RptIncidentTimeLine_IncidentSTimelineEventMGrid {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(432998), resourceCulture);
            }
        }

        internal static string RptIncidentTimelineBreakDown_GraphicalTimelineBreakDown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433093), resourceCulture);
            }
        }

        internal static string RptIncidentTripodBRFCharts_BrfCodeSProfile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433204), resourceCulture);
            }
        }

        internal static string RptIncidentTripodOverview_Element {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433289), resourceCulture);
            }
        }

        internal static string RptIncidentTripodOverview_TripodOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433356), resourceCulture);
            }
        }

        internal static string RptIncidentTripodOverview_Type {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433437), resourceCulture);
            }
        }

        internal static string RptIncidentTripodTriosBreakdown_TripodBreakDown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433498), resourceCulture);
            }
        }

        internal static string RptJobTitleCountsPerHazard_JobTitleSCountPerHazardS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433593), resourceCulture);
            }
        }

        internal static string RptJobTitleOverviewJobTitleSOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433696), resourceCulture);
            }
        }

        internal static string RptListActivities_AFlatListOfAllActivitiesOpensInExcel {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433769), resourceCulture);
            }
        }

        internal static string RptListActivities_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433878), resourceCulture);
            }
        }

        internal static string RptListBfaLists_BFALists {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433931), resourceCulture);
            }
        }

        internal static string RptListBscatLists_BSCATLists {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(433980), resourceCulture);
            }
        }

        internal static string RptListCompetences_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434037), resourceCulture);
            }
        }

        internal static string RptListCompetences_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434098), resourceCulture);
            }
        }

        internal static string RptListControls_AFlatListOfAllBowTieControlMOpensInExcel {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434153), resourceCulture);
            }
        }

        internal static string RptListJobTitles_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434266), resourceCulture);
            }
        }

        internal static string RptListJobTitles_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434317), resourceCulture);
            }
        }

        internal static string RptListSystems_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434362), resourceCulture);
            }
        }

        internal static string RptListSystems_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434409), resourceCulture);
            }
        }

        internal static string RptListThreatsAndConsequences_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434450), resourceCulture);
            }
        }

        internal static string RptListThreatsAndConsequences_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434527), resourceCulture);
            }
        }

        internal static string RptListTripodLists_TripodCategoryLists {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434598), resourceCulture);
            }
        }

        internal static string RptMatrixOrderedConsequences_RiskCategory {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434675), resourceCulture);
            }
        }

        internal static string RptMatrixOrderedConsequences_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434758), resourceCulture);
            }
        }

        internal static string RptMatrixOrderedConsequences_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434833), resourceCulture);
            }
        }

        internal static string RptOperationsOverview_ListOfAllOperations {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434902), resourceCulture);
            }
        }

        internal static string RptOperationsOverview_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(434985), resourceCulture);
            }
        }

        internal static string RptOperationsOverview_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435046), resourceCulture);
            }
        }

        internal static string RptQuestionnaireBowTieRelations_QuestionMNotAssociatedWithSpecific {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435101), resourceCulture);
            }
        }

        internal static string RptQuestionnaireBowTieRelationsFullDiagram_SurveyResultsShown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435235), resourceCulture);
            }
        }

        internal static string RptQuestionnaireCreateFillOutXL_EmptyQuestionnaireMFillOutMForm {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435358), resourceCulture);
            }
        }

        internal static string RptQuestionnaireCreateFillOutXL_FilledOutBy {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435485), resourceCulture);
            }
        }

        internal static string RptQuestionnaireCreateFillOutXL_SignOff {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435572), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFilledOutFillOuts_GenericQuestionM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435651), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFilledOutFillOuts_IndividualFillOutM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435752), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFillOutsAsFollowUps_ShowFillOutsMNextToEachOtherOpensInExcel {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(435857), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFillOutsAsFollowUpsWithPNValues_AvgNeg {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436011), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFillOutsAsFollowUpsWithPNValues_AvgPos {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436120), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFillOutsAsFollowUpsWithPNValues_QuestionnaireSResultsAsFollowUpQuantitative {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436229), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFilloutsOutOfOrgUnitContext_FillOutMThatApply {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436413), resourceCulture);
            }
        }

        internal static string RptQuestionnaireFillOutXL_DescriptionX {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436536), resourceCulture);
            }
        }

        internal static string Rptquestionnaireresults_QuestionSDetailsSection {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436613), resourceCulture);
            }
        }

        internal static string RptQuestionnaireResultsExcel_QuestionnaireSResultsInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436708), resourceCulture);
            }
        }

        internal static string RptQuestionnaires_Overview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436817), resourceCulture);
            }
        }

        internal static string RptQuestionnaires_QuestionnaireSResults {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436870), resourceCulture);
            }
        }

        internal static string RptQuestionniareBowTieRelations_IncludedLocationMAndHazardM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(436949), resourceCulture);
            }
        }

        internal static string RptQuestionniareBowTieRelations_IncludedQuestionnaireM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437068), resourceCulture);
            }
        }

        internal static string RptQuestionniareBowTieRelations_QuestionnaireSResultsShownOnBowTieControlM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437177), resourceCulture);
            }
        }

        internal static string RptQuestionniareBowTieRelations_ReportShowingQuestionnaireSResultsOnBowTieBowTieControl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437327), resourceCulture);
            }
        }

        internal static string RptQuestionOverview_QuestionSOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437503), resourceCulture);
            }
        }

        internal static string RptQuestionQuestionsLinkedToHazards_QuestionMLinkedToSpecific {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437578), resourceCulture);
            }
        }

        internal static string RptRasSheet_LOPARiskassessmentSummarySheetOpensInXL {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437701), resourceCulture);
            }
        }

        internal static string RptRegisterDataExport_BowTieRegisterReportForDataExport {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437804), resourceCulture);
            }
        }

        internal static string RptRegisterDataExport_IsOnThreatSSide {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437915), resourceCulture);
            }
        }

        internal static string RptRegisterDataExport_PrimaryBowTieControlS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(437990), resourceCulture);
            }
        }

        internal static string RptRiskAssessments_Assessment {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438077), resourceCulture);
            }
        }

        internal static string RptRiskAssessments_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438136), resourceCulture);
            }
        }

        internal static string RptRiskAssessments_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438191), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregated_AggregatedRiskassessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438240), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregated_AggregationOfConsequenceSRiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438349), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregated_AggregationOfHazardPTopEventAsWellAsConsequenceSRisk {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438489), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregated_AggregationOfHazardPTopEventRiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438653), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregated_ReportThatAggregatesAllConsequenceSAndHazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438799), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregatedConsequences_AggregatedConsequenceSRiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(438965), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregatedConsequences_ReportThatAggregatesAllConsequenceSRiskAssessmentsOf {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439123), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregatedTopEvents_AggregatedHazardPTopEventRiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439311), resourceCulture);
            }
        }

        internal static string RptRiskAssessmentsAggregatedTopEvents_ReportThatAggregatesAllHazardPTopEventRiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439469), resourceCulture);
            }
        }

        internal static string RptSoobDiffs_EncounteredDifferences {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439653), resourceCulture);
            }
        }

        internal static string RptSoobDiffs_LeftMatrix0FromCaseFile1 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439724), resourceCulture);
            }
        }

        internal static string RptSoobDiffs_RightMatrix0FromCaseFile1 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439799), resourceCulture);
            }
        }

        internal static string RptSoobDiffs_SubTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439876), resourceCulture);
            }
        }

        internal static string RptSoobDiffs_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439919), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_ColorLegend {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(439956), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_Details {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440007), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_ExportingMatrixPercentDone {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440050), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_ExportLimitationsEncountered {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440131), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_NoteSomeCellCommentsInTheResultingSpreadSheetHadToBeClippedToTheMaximumCellCommentLength {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440216), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_Ready {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440422), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_SelectedOperation {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440461), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_SoobMatrixDetails {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440524), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_Title {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440587), resourceCulture);
            }
        }

        internal static string RptSoobMatrix_XLSheetName_Values {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440626), resourceCulture);
            }
        }

        internal static string RptSystemListWithControlContext_ListOfBowTieSystemMWithBowTieControl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440691), resourceCulture);
            }
        }

        internal static string RptSystemsLinkedToControlsHierarchicalList_BowTieSystemMLinked {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440829), resourceCulture);
            }
        }

        internal static string RptSystemsLinkedToControlsTreeOrder_BowTieSystemMLinkedToBowTieControlMOrderedByBowTieSystemSLookupTableOrder {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(440954), resourceCulture);
            }
        }

        internal static string SignOffSection_Completed {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441174), resourceCulture);
            }
        }

        internal static string SignOffSection_CompletedReviews {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441223), resourceCulture);
            }
        }

        internal static string SignOffSection_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441286), resourceCulture);
            }
        }

        internal static string SignOffSection_Owner {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441339), resourceCulture);
            }
        }

        internal static string SignOffSection_Participants {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441380), resourceCulture);
            }
        }

        internal static string SignOffSection_Remarks {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441435), resourceCulture);
            }
        }

        internal static string SignOffSection_SignOff {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441480), resourceCulture);
            }
        }

        internal static string SignOffSection_SignOffInformationForHazardS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441525), resourceCulture);
            }
        }

        internal static string SignOffSection_Supervisor {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441612), resourceCulture);
            }
        }

        internal static string TemplateReport_ErrorOpeningTemplate {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(441663), resourceCulture);
            }
        }
    }
}
