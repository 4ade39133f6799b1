namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the main window, its panels and dialogs. The key names give the texts; {n} marks the n-th
    /// argument the caller formats in.
    /// </summary>
    internal static class ReportListViewIds
    {
        internal static string AgreeAndNext { get { return "Agree and next"; } }
        internal static string AutoUpdateFailed { get { return "Auto update failed"; } }
        internal static string BTSOfflineStoreDropDown_DeleteFromOfflineStore { get { return "Delete from offline store"; } }
        internal static string BscatDiagram { get { return "Bscat diagram"; } }
        /// <summary>
        /// Same text as FormImportEntities_Close and FormSpelling_Close. Changing one key's text
        /// leaves the others as they are.
        /// </summary>
        internal static string Close { get { return "Close"; } }
        internal static string DataImporter_RecordsInFile { get { return "Records in file"; } }
        internal static string DragAndDrop_ToolTip_AddCreateDocLinks { get { return "Tool tip add create doc links"; } }
        /// <summary>
        /// Same text as ImportExternalFileControl_Error, under a separate key.
        /// </summary>
        internal static string Error { get { return "Error"; } }
        internal static string FormAbout_BuildInfo { get { return "Build info"; } }
        internal static string FormAbout_ClickAMessageForFullLicenseDetailsIfAvailable { get { return "Click a message for full license details if available"; } }
        internal static string FormAbout_ClickHereToClose { get { return "Click here to close"; } }
        internal static string FormAbout_EnabledFeatures { get { return "Enabled features"; } }
        internal static string FormAbout_ReleaseVersion { get { return "Release version"; } }
        internal static string FormAbout_ThirdPartyComponentCredits { get { return "Third party component credits"; } }
        internal static string FormAddOrEditString_AddString { get { return "Add string"; } }
        internal static string FormBscatIncidentWizard_AddNewIncidentSDiagramFromWizard { get { return "Add new incident(s) diagram from wizard"; } }
        internal static string FormBscatIncidentWizard_ControlSFailureData { get { return "Control(s) failure data"; } }
        internal static string FormBscatIncidentWizard_CreateNewIncidentS { get { return "Create new incident(s)"; } }
        internal static string FormBscatIncidentWizard_EnterBscatIncidentSTitleAndTime { get { return "Enter bscat incident(s) title and time"; } }
        internal static string FormBscatIncidentWizard_EnterTheControlSFailureData { get { return "Enter the control(s) failure data"; } }
        internal static string FormBscatIncidentWizard_EnterTheEventSAndControlSData { get { return "Enter the event(s) and control(s) data"; } }
        internal static string FormBscatIncidentWizard_EventSAndControlSData { get { return "Event(s) and control(s) data"; } }
        internal static string FormBscatIncidentWizard_GenericIncidentSData { get { return "Generic incident(s) data"; } }
        /// <summary>
        /// One argument. Texts with {n} are format templates, so a literal brace added to any of
        /// them has to be doubled.
        /// </summary>
        internal static string FormChooseGroupedEntities_Select0 { get { return "Select {0}"; } }
        /// <summary>
        /// One argument, between "multiple" and "for this report".
        /// </summary>
        internal static string FormChooseGroupedEntities_SelectOneOrMultiple0ForThisReport { get { return "Select one or multiple {0} for this report"; } }
        /// <summary>
        /// "Warning" is also the text of FormMain_Warning and
        /// FormUpdateFromExternalDataFile_Warning. Each key is changed on its own.
        /// </summary>
        internal static string FormConnect_Warning { get { return "Warning"; } }
        internal static string FormCreateLocalBowtie_CopyOverBowTieControlSlDataFromGlobals { get { return "Copy over bow tie control sl data from globals"; } }
        /// <summary>
        /// One argument, after "the file".
        /// </summary>
        internal static string FormEditPropertyDescriptions_AnErrorOccurredWhileAccessingTheFile0 { get { return "An error occurred while accessing the file {0}"; } }
        internal static string FormEditPropertyDescriptions_LoadCurrentTerminologyFromExcel { get { return "Load current terminology from excel"; } }
        /// <summary>
        /// Two arguments: {0} before "row", {1} after it. The type description text below has the
        /// same shape.
        /// </summary>
        internal static string FormEditPropertyDescriptions_PropDescNotFoundFor0Row1 { get { return "Prop desc not found for {0} row {1}"; } }
        internal static string FormEditPropertyDescriptions_SaveCurrentTerminologyAsExcel { get { return "Save current terminology as excel"; } }
        internal static string FormEditPropertyDescriptions_SomeErrorsWereEncounteredDuringXL { get { return "Some errors were encountered during XL"; } }
        internal static string FormEditPropertyDescriptions_TypeDescNotFoundFor0Row1 { get { return "Type desc not found for {0} row {1}"; } }
        /// <summary>
        /// One argument. The question has no question mark, like the usage statistics question.
        /// </summary>
        internal static string FormEulaAndSettings_Is0AllowedToPeriodicallyCheckForNewerVersions { get { return "Is {0} allowed to periodically check for newer versions"; } }
        internal static string FormImportEntities_CannotStartImportUiWithoutASourceFile { get { return "Cannot start import ui without a source file"; } }
        internal static string FormImportEntities_CheckThisItem { get { return "Check this item"; } }
        internal static string FormImportEntities_CheckThisItemAndChildren { get { return "Check this item and children"; } }
        /// <summary>
        /// One argument at the end, as in Item {0} below.
        /// </summary>
        internal static string FormImportEntities_Checked0 { get { return "Checked {0}"; } }
        internal static string FormImportEntities_Close { get { return "Close"; } }
        internal static string FormImportEntities_DiagramDisplayOptionsProfiles { get { return "Diagram display options profiles"; } }
        internal static string FormImportEntities_Entity { get { return "Entity"; } }
        internal static string FormImportEntities_Import { get { return "Import"; } }
        internal static string FormImportEntities_Item0 { get { return "Item {0}"; } }
        /// <summary>
        /// The count goes in {0} at the end, with no separator before it.
        /// </summary>
        internal static string FormImportEntities_NumberOfEntitiesToImport0 { get { return "Number of entities to import {0}"; } }
        internal static string FormImportEntities_RiskMatrices { get { return "Risk matrices"; } }
        internal static string FormImportEntities_TheImportHasFinishedPleaseReviewTheResultsBelowNoteThatAfterClosingThisDialogTheImportCanBeUndoneByPressingUndo { get { return "The import has finished please review the results below note that after closing this dialog the import can be undone by pressing undo"; } }
        internal static string FormImportEntities_TreeviewFilterProfiles { get { return "Treeview filter profiles"; } }
        internal static string FormImportEntities_TreeviewTooltips { get { return "Treeview tooltips"; } }
        internal static string FormImportEntities_TypeAndPropertyDescriptions { get { return "Type and property descriptions"; } }
        internal static string FormImportEntities_UncheckThisItem { get { return "Uncheck this item"; } }
        internal static string FormImportEntities_UncheckThisItemAndChildren { get { return "Uncheck this item and children"; } }
        internal static string FormMainDocking_AutoHide { get { return "Auto hide"; } }
        internal static string FormMainDocking_CaseOverview { get { return "Case overview"; } }
        internal static string FormMainDocking_DiagramOverview { get { return "Diagram overview"; } }
        internal static string FormMainDocking_Editor { get { return "Editor"; } }
        internal static string FormMainDocking_FindResults { get { return "Find results"; } }
        internal static string FormMainDocking_IncidentManager { get { return "Incident manager"; } }
        internal static string FormMainDocking_ListView { get { return "List view"; } }
        internal static string FormMainDocking_Options { get { return "Options"; } }
        internal static string FormMainDocking_QualityChecks { get { return "Quality checks"; } }
        internal static string FormMainDocking_RelationshipModel { get { return "Relationship model"; } }
        internal static string FormMainDocking_ScrapBook { get { return "Scrap book"; } }
        internal static string FormMainDocking_ScrollLeft { get { return "Scroll left"; } }
        internal static string FormMainDocking_ScrollRight { get { return "Scroll right"; } }
        internal static string FormMainDocking_SoobMatrix { get { return "Soob matrix"; } }
        internal static string FormMainDocking_SpreadSheet { get { return "Spread sheet"; } }
        internal static string FormMainDocking_TreeView { get { return "Tree view"; } }
        internal static string FormMainDocking_WindowList { get { return "Window list"; } }
        internal static string FormMainMenuHandlers_AddHazardMl { get { return "Add hazard ml"; } }
        internal static string FormMainMenuHandlers_AddHazardSl { get { return "Add hazard sl"; } }
        internal static string FormMainMenuHandlers_LOCAL { get { return "LOCAL"; } }
        internal static string FormMainMenuHandlers_SorryAboutFont { get { return "Sorry about font"; } }
        /// <summary>
        /// One argument, at the start of the text.
        /// </summary>
        internal static string FormMain_0IsUpToDate { get { return "{0} is up to date"; } }
        internal static string FormMain_AddBowTieControlSToTheLeft { get { return "Add bow tie control(s) to the left"; } }
        internal static string FormMain_AddBowTieControlSToTheRight { get { return "Add bow tie control(s) to the right"; } }
        /// <summary>
        /// One argument, between "empty" and "references".
        /// </summary>
        internal static string FormMain_AddEmpty0ReferencesToDiagramFilter { get { return "Add empty {0} references to diagram filter"; } }
        internal static string FormMain_AddLocalImplementationHazardMl { get { return "Add local implementation hazard ml"; } }
        internal static string FormMain_AddLocalImplementationHazardS { get { return "Add local implementation hazard(s)"; } }
        internal static string FormMain_AddToDiagramFilter { get { return "Add to diagram filter"; } }
        internal static string FormMain_AllFiles { get { return "All files"; } }
        internal static string FormMain_AreYouSureYouWantToDeleteThisOfflineServerFile { get { return "Are you sure you want to delete this offline server file"; } }
        internal static string FormMain_AreYouSureYouWantToExit { get { return "Are you sure you want to exit"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string FormMain_AssignLinked0 { get { return "Assign linked {0}"; } }
        internal static string FormMain_CanNotLoadFile { get { return "Can not load file"; } }
        internal static string FormMain_CannotDeleteFileAtThisMoment { get { return "Cannot delete file at this moment"; } }
        internal static string FormMain_CannotSaveToThatLocation { get { return "Cannot save to that location"; } }
        internal static string FormMain_CaseFileIsInUse { get { return "Case file is in use"; } }
        internal static string FormMain_ClearLocationPAcceptanceCriteriaDescription { get { return "Clear location p acceptance criteria description"; } }
        internal static string FormMain_ColorLegend { get { return "Color legend"; } }
        internal static string FormMain_CompareWith { get { return "Compare with"; } }
        internal static string FormMain_ConfirmExit { get { return "Confirm exit"; } }
        internal static string FormMain_DeleteActionS { get { return "Delete action(s)"; } }
        internal static string FormMain_Diagram { get { return "Diagram"; } }
        internal static string FormMain_DownloadingFile { get { return "Downloading file"; } }
        /// <summary>
        /// Two arguments written side by side, separated only by a space. View all {0} {1} in group
        /// has the same shape.
        /// </summary>
        internal static string FormMain_EditAll01InGroup { get { return "Edit all {0} {1} in group"; } }
        internal static string FormMain_EditDelete_Delete { get { return "Edit delete delete"; } }
        internal static string FormMain_EditInPopupEditor { get { return "Edit in popup editor"; } }
        internal static string FormMain_EditNew_AssignLinks { get { return "Edit new assign links"; } }
        internal static string FormMain_EditNew_New { get { return "Edit new new"; } }
        internal static string FormMain_EditPaste_Paste { get { return "Edit paste paste"; } }
        internal static string FormMain_EditRiskMatrix { get { return "Edit risk matrix"; } }
        internal static string FormMain_ErrorLoadingFile { get { return "Error loading file"; } }
        internal static string FormMain_FileVersionIncompatible { get { return "File version incompatible"; } }
        internal static string FormMain_GoToRelated { get { return "Go to related"; } }
        internal static string FormMain_Group0By { get { return "Group {0} by"; } }
        internal static string FormMain_IncidentSDiagram { get { return "Incident(s) diagram"; } }
        internal static string FormMain_IncidentTimeline { get { return "Incident timeline"; } }
        /// <summary>
        /// {0} appears twice, and a single argument fills both places.
        /// </summary>
        internal static string FormMain_ItWasWrittenUsingANewerVersionOf0ToBeAbleToLoadTheSelectedFileYouMustUpgrade0 { get { return "It was written using a newer version of {0} to be able to load the selected file you must upgrade {0}"; } }
        internal static string FormMain_Listview0 { get { return "Listview {0}"; } }
        /// <summary>
        /// Two arguments. Listview {0} above takes one and ListviewNone takes none.
        /// </summary>
        internal static string FormMain_Listview0On1 { get { return "Listview {0} on {1}"; } }
        internal static string FormMain_ListviewNone { get { return "Listview none"; } }
        internal static string FormMain_LoadFailed { get { return "Load failed"; } }
        internal static string FormMain_LoadingFile { get { return "Loading file"; } }
        internal static string FormMain_MajorUpgradeAvailable { get { return "Major upgrade available"; } }
        /// <summary>
        /// One argument, between "Mark" and "for compare".
        /// </summary>
        internal static string FormMain_Mark0ForCompare { get { return "Mark {0} for compare"; } }
        internal static string FormMain_Matrix { get { return "Matrix"; } }
        internal static string FormMain_MinorUpgradeAvailable { get { return "Minor upgrade available"; } }
        internal static string FormMain_NewActionS { get { return "New action(s)"; } }
        internal static string FormMain_NoteMakingChangesToTheCurrentRiskAssessmentMatricesMayInvalidateAssessmentsAlreadyMade { get { return "Note making changes to the current risk assessment matrices may invalidate assessments already made"; } }
        /// <summary>
        /// One argument, between "Paste" and "as link".
        /// </summary>
        internal static string FormMain_Paste0AsLink { get { return "Paste {0} as link"; } }
        internal static string FormMain_PleaseContactYourSystemAdministratorsToGetTheUpgrade { get { return "Please contact your system administrators to get the upgrade"; } }
        internal static string FormMain_PleaseReRunAsAdministratorOrContactYourSystemAdministrators { get { return "Please re run as administrator or contact your system administrators"; } }
        internal static string FormMain_ReadOnlyFile { get { return "Read only file"; } }
        internal static string FormMain_Redo { get { return "Redo"; } }
        internal static string FormMain_SetAllBscatIncidentMToDefaultFont { get { return "Set all bscat incident m to default font"; } }
        internal static string FormMain_SetAllHazardsToDefaultFont { get { return "Set all hazards to default font"; } }
        internal static string FormMain_SetCurrentBScatIncidentSToDefaultFont { get { return "Set current b scat incident(s) to default font"; } }
        internal static string FormMain_SetCurrentHazardToDefaultFont { get { return "Set current hazard to default font"; } }
        /// <summary>
        /// The caller formats the number for {0} itself; for example, 2.5 gives "Success load time
        /// was 2.5 seconds".
        /// </summary>
        internal static string FormMain_SuccessLoadTimeWas0Seconds { get { return "Success load time was {0} seconds"; } }
        /// <summary>
        /// Counterpart of the next text for when the user is not known. It takes no arguments.
        /// </summary>
        internal static string FormMain_TheCaseFileCanNotBeSavedBecauseItIsAlreadyInUseByAnUnknownUserPleaseChooseADifferentFilenameAndOrLocation { get { return "The case file can not be saved because it is already in use by an unknown user please choose a different filename and or location"; } }
        /// <summary>
        /// Two arguments: the user in {0}, the machine in {1}.
        /// </summary>
        internal static string FormMain_TheCaseFileCanNotBeSavedBecauseTheTargetFileIsAlreadyInUseByUser0OnMachine1PleaseChooseADifferentFilenameAndOrLocation { get { return "The case file can not be saved because the target file is already in use by user {0} on machine {1} please choose a different filename and or location"; } }
        internal static string FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChanges { get { return "The case file cannot be opened for write access you might not be able to save your changes"; } }
        internal static string FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChangesItIsCurrentlyBeingEditedByAnUnknownUser { get { return "The case file cannot be opened for write access you might not be able to save your changes it is currently being edited by an unknown user"; } }
        /// <summary>
        /// Same user and machine arguments as the save text. The unknown-user form above it takes
        /// none.
        /// </summary>
        internal static string FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChangesItIsCurrentlyBeingEditedByUser0OnMachine1 { get { return "The case file cannot be opened for write access you might not be able to save your changes it is currently being edited by user {0} on machine {1}"; } }
        internal static string FormMain_TheCaseFileCannotBeSavedToTheChosenLocationPleaseChooseADifferentFilenameAndOrLocation { get { return "The case file cannot be saved to the chosen location please choose a different filename and or location"; } }
        internal static string FormMain_TheCaseTemplateCanNotBeSavedBecauseItIsAlreadyInUseByAnUnknownUserPleaseChooseADifferentFilename { get { return "The case template can not be saved because it is already in use by an unknown user please choose a different filename"; } }
        /// <summary>
        /// Same pair of user and machine arguments, for case templates.
        /// </summary>
        internal static string FormMain_TheCaseTemplateCanNotBeSavedBecauseTheTargetFileIsAlreadyInUseByUser0OnMachine1PleaseChooseADifferentFilename { get { return "The case template can not be saved because the target file is already in use by user {0} on machine {1} please choose a different filename"; } }
        internal static string FormMain_TheCaseTemplateCannotBeSavedToTheChosenLocationPleaseChooseADifferentFilename { get { return "The case template cannot be saved to the chosen location please choose a different filename"; } }
        /// <summary>
        /// One argument. The text stops after "because" and carries no reason of its own.
        /// </summary>
        internal static string FormMain_TheFile0CouldNotBeLoadedBecause { get { return "The file {0} could not be loaded because"; } }
        /// <summary>
        /// Only {1} is used, so formatting needs at least two arguments, and the first is never
        /// shown.
        /// </summary>
        internal static string FormMain_TheFileCouldNotBeLoaded_1 { get { return "The file could not be loaded {1}"; } }
        internal static string FormMain_TheSelectedFileCannotBeLoadedBecause { get { return "The selected file cannot be loaded because"; } }
        /// <summary>
        /// One argument, after "a bug in", in the middle of the sentence.
        /// </summary>
        internal static string FormMain_ToSeeTechnicalDetailsAboutTheErrorClickTheShowDetailsButtonIfYouBelieveThisToBeCausedByABugIn0PleaseClickTheSendBugReportButtonToSendABugReport { get { return "To see technical details about the error click the show details button if you believe this to be caused by a bug in {0} please click the send bug report button to send a bug report"; } }
        internal static string FormMain_ToTheLeft { get { return "To the left"; } }
        internal static string FormMain_ToTheRight { get { return "To the right"; } }
        internal static string FormMain_ToggleVisibility { get { return "Toggle visibility"; } }
        internal static string FormMain_ToggleVisibility_Hidden { get { return "Toggle visibility hidden"; } }
        /// <summary>
        /// One argument, between "mark as" and "CTL click".
        /// </summary>
        internal static string FormMain_ToggleVisibility_MarkAs0CTLClick { get { return "Toggle visibility mark as {0} CTL click"; } }
        internal static string FormMain_ToggleVisibility_Visible { get { return "Toggle visibility visible"; } }
        internal static string FormMain_Undo { get { return "Undo"; } }
        /// <summary>
        /// Same text as FormReportListview_Untitled, under a separate key.
        /// </summary>
        internal static string FormMain_Untitled { get { return "Untitled"; } }
        internal static string FormMain_UpdateDownloadFailed { get { return "Update download failed"; } }
        /// <summary>
        /// Only {1} is used, so at least two arguments must be passed, and the first is not shown.
        /// </summary>
        internal static string FormMain_Version1IsAvailableForDownloadThisUpgradeContainsVarious { get { return "Version {1} is available for download this upgrade contains various"; } }
        /// <summary>
        /// Also only {1}: two arguments at least.
        /// </summary>
        internal static string FormMain_Version1IsAvailableThisMajorUpgradeOffersNewFeatures { get { return "Version {1} is available this major upgrade offers new features"; } }
        internal static string FormMain_ViewAll01InGroup { get { return "View all {0} {1} in group"; } }
        internal static string FormMain_Warning { get { return "Warning"; } }
        internal static string FormMain_WouldYouLikeToDownloadAndInstallItTheDownloadHappens { get { return "Would you like to download and install it the download happens"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string FormMain_XmiEditNew_New0 { get { return "Xmi edit new new {0}"; } }
        internal static string FormMain_YourSelectionCanNotBeEditedInThePopupEditorBecauseThe { get { return "Your selection can not be edited in the popup editor because the"; } }
        internal static string FormMain_buttonSelectionB_BackAlt1 { get { return "Button selection b back alt 1"; } }
        internal static string FormMain_buttonSelectionB_BackTo0Alt1 { get { return "Button selection b back to {0} alt 1"; } }
        internal static string FormMain_buttonTreeSelectionF_ForwardAlt2 { get { return "Button tree selection f forward alt 2"; } }
        internal static string FormMain_buttonTreeSelectionF_ForwardTo0Alt2 { get { return "Button tree selection f forward to {0} alt 2"; } }
        internal static string FormMain_xmiEditChangeOrder_DefaultText { get { return "Xmi edit change order default text"; } }
        internal static string FormMain_xmiEditChangeOrder_TypedText { get { return "Xmi edit change order typed text"; } }
        /// <summary>
        /// One argument. The two remove-link texts below take one each as well.
        /// </summary>
        internal static string FormMain_xmiEditDelete_Delete0 { get { return "Xmi edit delete delete {0}"; } }
        internal static string FormMain_xmiEditDelete_Remove0Link { get { return "Xmi edit delete remove {0} link"; } }
        internal static string FormMain_xmiEditDelete_Remove0LinkPlural { get { return "Xmi edit delete remove {0} link plural"; } }
        internal static string FormMain_xmiEditEditInPlace_Edit { get { return "Xmi edit edit in place edit"; } }
        internal static string FormMain_xmiEditEditInPlace_EditItem { get { return "Xmi edit edit in place edit item"; } }
        internal static string FormMain_xmiEditEditInPopUpEditor_Edit { get { return "Xmi edit edit in pop up editor edit"; } }
        internal static string FormMain_xmiEditEditInPopUpEditor_EditItem { get { return "Xmi edit edit in pop up editor edit item"; } }
        internal static string FormMain_xmiEditEditInPopUpEditor_ViewItem { get { return "Xmi edit edit in pop up editor view item"; } }
        internal static string FormMain_xmiEditEditInPopUpEditor_ViewSingleItem { get { return "Xmi edit edit in pop up editor view single item"; } }
        internal static string FormOptions_DefaultAnswersToMessageBoxes { get { return "Default answers to message boxes"; } }
        internal static string FormOptions_DoNotPasteChildActionMl { get { return "Do not paste child action ml"; } }
        /// <summary>
        /// Two arguments: {0} after "show", {1} after "on".
        /// </summary>
        internal static string FormOptions_DonTAskToShow0On1 { get { return "Don t ask to show {0} on {1}"; } }
        internal static string FormOptions_IfYouHaveAlreadyConnectedToAUnverifiedSSLHostsItWill { get { return "If you have already connected to a unverified SSL hosts it will"; } }
        internal static string FormOptions_NoneConfigured { get { return "None configured"; } }
        internal static string FormOptions_SecurityWarning { get { return "Security warning"; } }
        internal static string FormOptions_SecurityWarningIgnoringSSLCertificateErrorsIsNotRecommended { get { return "Security warning ignoring SSL certificate errors is not recommended"; } }
        internal static string FormOptions_UseShorterExtraInfoFormatForActivityM { get { return "Use shorter extra info format for activity m"; } }
        internal static string FormPasteSpecial_UserData { get { return "User data"; } }
        internal static string FormQuestionnaireContext_ShowBowTieControlSAndActivityMContext { get { return "Show bow tie control(s) and activity m context"; } }
        internal static string FormQuestionnaireContext_ShowQuestionSQuestionPCriteriaField { get { return "Show question(s) question p criteria field"; } }
        internal static string FormReportListView_Deprecated { get { return "Deprecated"; } }
        internal static string FormReportListView_SelectQuestionnaireSForThisReport { get { return "Select questionnaire(s) for this report"; } }
        internal static string FormReportListview_AddAsFavorite { get { return "Add as favorite"; } }
        internal static string FormReportListview_ChooseTheControlTypeForThisReport { get { return "Choose the control type for this report"; } }
        internal static string FormReportListview_ChooseTheHazardForThisReport { get { return "Choose the hazard for this report"; } }
        internal static string FormReportListview_ChooseTheJobTitleForThisReport { get { return "Choose the job title for this report"; } }
        internal static string FormReportListview_ChooseTheLocationForThisReport { get { return "Choose the location for this report"; } }
        internal static string FormReportListview_ChooseTheOperationForThisReport { get { return "Choose the operation for this report"; } }
        internal static string FormReportListview_ClearAllFavorites { get { return "Clear all favorites"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string FormReportListview_ErrorRunningPluginReport0 { get { return "Error running plugin report {0}"; } }
        internal static string FormReportListview_Favorites { get { return "Favorites"; } }
        internal static string FormReportListview_PleaseBeAwareThatThisReportMayContainManyGraphics { get { return "Please be aware that this report may contain many graphics"; } }
        internal static string FormReportListview_RemoveFromFavorites { get { return "Remove from favorites"; } }
        internal static string FormReportListview_Reports { get { return "Reports"; } }
        internal static string FormReportListview_RunReport { get { return "Run report"; } }
        internal static string FormReportListview_SelectALocation { get { return "Select a location"; } }
        internal static string FormReportListview_SelectOneControlType { get { return "Select one control type"; } }
        internal static string FormReportListview_SelectOneHazard { get { return "Select one hazard"; } }
        internal static string FormReportListview_SelectOneJobTitleS { get { return "Select one job title(s)"; } }
        internal static string FormReportListview_SelectOneOperation { get { return "Select one operation"; } }
        internal static string FormReportListview_SelectOneOrMore { get { return "Select one or more"; } }
        internal static string FormReportListview_SelectOneOrMoreJobTitleM { get { return "Select one or more job title m"; } }
        internal static string FormReportListview_SelectOneOrMoreObjectiveMForThisReport { get { return "Select one or more objective m for this report"; } }
        internal static string FormReportListview_SelectOneOreMoreBscatIncidentDiagramM { get { return "Select one ore more bscat incident diagram m"; } }
        internal static string FormReportListview_SelectTheBscatIncidentDiagramMForThisReport { get { return "Select the bscat incident diagram m for this report"; } }
        internal static string FormReportListview_SomeContentInTheReportMayHaveBeenTruncated { get { return "Some content in the report may have been truncated"; } }
        internal static string FormReportListview_Untitled { get { return "Untitled"; } }
        internal static string FormShowIpcClipboardErrors_Errors { get { return "Errors"; } }
        internal static string FormSpelling_Close { get { return "Close"; } }
        internal static string FormUpdateFromExternalDataFile_Code { get { return "Code"; } }
        /// <summary>
        /// One argument. The text ends after "to be".
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_DataFileContains0ValidItemSToBe { get { return "Data file contains {0} valid item(s) to be"; } }
        internal static string FormUpdateFromExternalDataFile_DataValidationWarning { get { return "Data validation warning"; } }
        internal static string FormUpdateFromExternalDataFile_DataValidationWarningsIssued { get { return "Data validation warnings issued"; } }
        internal static string FormUpdateFromExternalDataFile_DataValiditionWarningNoValidData { get { return "Data validition warning no valid data"; } }
        /// <summary>
        /// Same text as OverviewStrings.ClassicOverview_Description, but a separate key.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_Description { get { return "Description"; } }
        /// <summary>
        /// One argument at the end, like the update warnings text below.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_EntityNotFoundWarnings0 { get { return "Entity not found warnings {0}"; } }
        internal static string FormUpdateFromExternalDataFile_EntityUpdateWarnings0 { get { return "Entity update warnings {0}"; } }
        /// <summary>
        /// Two arguments side by side after "update".
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_ErrorDuringUpdate01 { get { return "Error during update {0} {1}"; } }
        internal static string FormUpdateFromExternalDataFile_ExaminingHierarchy { get { return "Examining hierarchy"; } }
        /// <summary>
        /// One argument. The text ends after "rows with".
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_ExternalDataFileContains0RowsWith { get { return "External data file contains {0} rows with"; } }
        internal static string FormUpdateFromExternalDataFile_Id { get { return "Id"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_InputDataValidationWarnings0 { get { return "Input data validation warnings {0}"; } }
        /// <summary>
        /// Uses {1}, {2} and {3} but not {0}, so at least four arguments must be passed.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_Matching1FoundWith2Value3 { get { return "Matching {1} found with {2} value {3}"; } }
        internal static string FormUpdateFromExternalDataFile_None { get { return "None"; } }
        /// <summary>
        /// The count goes in {0} at the end.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_NumberOfEntitiesUpdated0 { get { return "Number of entities updated {0}"; } }
        internal static string FormUpdateFromExternalDataFile_ProcessingItem { get { return "Processing item"; } }
        internal static string FormUpdateFromExternalDataFile_ProcessingRowIndex { get { return "Processing row index"; } }
        internal static string FormUpdateFromExternalDataFile_ReadingFile { get { return "Reading file"; } }
        internal static string FormUpdateFromExternalDataFile_ReadingScrapBookBtsFile { get { return "Reading scrap book bts file"; } }
        /// <summary>
        /// One argument, the worksheet, at the end.
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_ReadingWorksheet0 { get { return "Reading worksheet {0}"; } }
        internal static string FormUpdateFromExternalDataFile_Result { get { return "Result"; } }
        internal static string FormUpdateFromExternalDataFile_UpdateFromExternalData { get { return "Update from external data"; } }
        internal static string FormUpdateFromExternalDataFile_UpdateWarning { get { return "Update warning"; } }
        /// <summary>
        /// Two arguments, side by side before "is read only".
        /// </summary>
        internal static string FormUpdateFromExternalDataFile_UpdateWarning01IsReadOnly { get { return "Update warning {0} {1} is read only"; } }
        internal static string FormUpdateFromExternalDataFile_Updating { get { return "Updating"; } }
        internal static string FormUpdateFromExternalDataFile_UpdatingCurrentCaseFileDataFrom { get { return "Updating current case file data from"; } }
        internal static string FormUpdateFromExternalDataFile_Warning { get { return "Warning"; } }
        internal static string FormUpdateFromExternalDataFile_WarningCodeSpecifiedInFileIsEmpty { get { return "Warning code specified in file is empty"; } }
        internal static string FormUpdateFromExternalDataFile_WarningEntityType0DoesNotHaveA { get { return "Warning entity type {0} does not have a"; } }
        internal static string Formreportlistview_SelectTheDiagramForThisReport { get { return "Select the diagram for this report"; } }
        internal static string General_ActionData { get { return "Action data"; } }
        internal static string ImportExternalFileControl_Error { get { return "Error"; } }
        internal static string ImportExternalFileControl_Finished { get { return "Finished"; } }
        internal static string ImportExternalFileControl_SelectAnExternalDataFileToImport { get { return "Select an external data file to import"; } }
        internal static string ImportExternalFileControl_SorryCouldNotOpenThisXLFile { get { return "Sorry could not open this XL file"; } }
        internal static string ImportExternalFile_DataSeemsToBeWellFormatted { get { return "Data seems to be well formatted"; } }
        internal static string ImportExternalFile_DoneFileDoesNotContainAnyRowsToImport { get { return "Done file does not contain any rows to import"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string ImportExternalFile_ErrorProcessingRecord0 { get { return "Error processing record {0}"; } }
        /// <summary>
        /// One argument, between "column" and "not found".
        /// </summary>
        internal static string ImportExternalFile_FormattingErrorColumn0NotFoundInData { get { return "Formatting error column {0} not found in data"; } }
        internal static string ImportExternalFile_ImportCancelledByUserRequest { get { return "Import cancelled by user request"; } }
        internal static string ImportExternalFile_ImportOfExternal { get { return "Import of external"; } }
        /// <summary>
        /// Three arguments, {0} to {2}, in that order.
        /// </summary>
        internal static string ImportExternalFile_NewCRc0RcAdded1RcSkipped2 { get { return "New c rc {0} rc added {1} rc skipped {2}"; } }
        /// <summary>
        /// One argument, between "Row" and "skipped".
        /// </summary>
        internal static string ImportExternalFile_Row0Skipped { get { return "Row {0} skipped"; } }
        internal static string ImportExternalFile_Starting { get { return "Starting"; } }
        internal static string ImportExternalFile_ThisImportEnds { get { return "This import ends"; } }
        /// <summary>
        /// Two arguments: {0} after "value", {1} before "lookup table".
        /// </summary>
        internal static string ImportExternalFile_WarningCanTFindValue0InThe1LookupTable { get { return "Warning can t find value {0} in the {1} lookup table"; } }
        /// <summary>
        /// Uses {1} and {2} but not {0}, so at least three arguments are needed.
        /// </summary>
        internal static string ImportExternalFile_WarningRecordSkippedDataContainsADuplicateItemWith1Value2 { get { return "Warning record skipped data contains a duplicate item with {1} value {2}"; } }
        internal static string ImportExternalFile_WarningSkippingEmptyRecord { get { return "Warning skipping empty record"; } }
        /// <summary>
        /// One argument at the end.
        /// </summary>
        internal static string ImportExternalFile_YouCanRollbackAnyChangesAlreadyMadeByUndoing0 { get { return "You can rollback any changes already made by undoing {0}"; } }
        internal static string Importexternalfile_DateTimeOffsetParsingError { get { return "Date time offset parsing error"; } }
        internal static string Importexternalfile_DateTimeParsingError { get { return "Date time parsing error"; } }
        /// <summary>
        /// One argument. No question mark, as in the update-check question.
        /// </summary>
        internal static string Is0AllowedToPeriodicallySendAnonymousUsageStatistics { get { return "Is {0} allowed to periodically send anonymous usage statistics"; } }
        internal static string LanguageAutoDetectFriendlyString { get { return "Language auto detect friendly string"; } }
        internal static string MainListView_Info { get { return "Info"; } }
        internal static string MainListView_ParentName { get { return "Parent name"; } }
        internal static string MainListView_ParentType { get { return "Parent type"; } }
        internal static string MainListView_PropertyName { get { return "Property name"; } }
        internal static string SuggestDisplayOptionsContentControl_And { get { return "And"; } }
        /// <summary>
        /// One argument, after "Show".
        /// </summary>
        internal static string SuggestDisplayOptionsContentControl_Show0OnTheDiagram { get { return "Show {0} on the diagram"; } }
        internal static string UndoRedo_LinksAssignment { get { return "Links assignment"; } }
        internal static string UpdateCheckFailed { get { return "Update check failed"; } }
        internal static string UpgradeFailed { get { return "Upgrade failed"; } }
        internal static string WizardButton_Back { get { return "Back"; } }
        internal static string WizardButton_Cancel { get { return "Cancel"; } }
        internal static string WizardButton_Finish { get { return "Finish"; } }
        internal static string WizardButton_Help { get { return "Help"; } }
        internal static string WizardButton_Next { get { return "Next"; } }
    }
}
