namespace ActionEnumeration
{
    /// <summary>
    /// Message and command texts of the data layer (Tordaza.BowTieXP). The key names give the texts; {n} marks the
    /// n-th argument the caller formats in.
    /// </summary>
    internal sealed partial class LocalizedStrings
    {
        /// <summary>
        /// Callers pass these texts through string.Format. A placeholder {n} needs at least n+1
        /// arguments, or Format throws FormatException. A literal brace in a text must be doubled
        /// ({{ or }}) to survive formatting. Extra arguments are ignored.
        /// </summary>
        internal static string BowTieCaseFile_Default { get { return "Default"; } }
        internal static string BowTieCaseFile_FileContentNotRecognizedAreYouSureThisIsABowTieXP { get { return "File content not recognized. Are you sure this is a case file?"; } }
        internal static string BowTieCaseFile_FileHeaderNotRecognizedAreYouSureThisIsABowTieXP { get { return "File header not recognized. Are you sure this is a case file?"; } }
        internal static string BowTieControl_NoCriteriaSet { get { return "No criteria set"; } }
        internal static string Bowtiecasefile_DefaultFiltering { get { return "Default filtering"; } }
        internal static string Bowtiesystem_OutOfService { get { return "Out of service"; } }
        internal static string CannotOpenTheDocument { get { return "Cannot open the document"; } }
        internal static string ClipEntity_Code { get { return "Code"; } }
        internal static string ClipEntity_Description { get { return "Description"; } }
        internal static string ClipEntity_Name { get { return "Name"; } }
        internal static string Clipboard_Paste { get { return "Paste"; } }
        internal static string Clipboard_PasteSpecial { get { return "Paste special"; } }
        internal static string Command_ChangeDisplayOptions { get { return "Change display options"; } }
        internal static string Command_EditDisplayOptionsProfiles { get { return "Edit display options profiles"; } }
        /// <summary>
        /// Takes one argument. For example, "Hazard" gives "Reorder user data keys on Hazard".
        /// </summary>
        internal static string Command_ReorderUserDataKeysOn0 { get { return "Reorder user data keys on {0}"; } }
        internal static string Commands_Add { get { return "Add"; } }
        internal static string Commands_CaseFilePropertiesChanged { get { return "Case file properties changed"; } }
        /// <summary>
        /// Takes one argument, the key being registered.
        /// </summary>
        internal static string Commands_CaseFileRegisterUserDataKey0 { get { return "Case file register user data key {0}"; } }
        /// <summary>
        /// Takes one argument, the key being unregistered.
        /// </summary>
        internal static string Commands_CaseFileUnregisterUserDataKey0 { get { return "Case file unregister user data key {0}"; } }
        internal static string Commands_ChangeRegisterKeyMode { get { return "Change register key mode"; } }
        internal static string Commands_ChangeServerItemPermissions { get { return "Change server item permissions"; } }
        internal static string Commands_Delete { get { return "Delete"; } }
        /// <summary>
        /// These four texts end in "for" and have no placeholder, so formatting them with an
        /// argument leaves them unchanged.
        /// </summary>
        internal static string Commands_DiagramExtraInfoColorChangedFor { get { return "Diagram extra info color changed for"; } }
        internal static string Commands_DiagramExtraInfoFontChangeFor { get { return "Diagram extra info font change for"; } }
        internal static string Commands_DiagramTextColorChangedFor { get { return "Diagram text color changed for"; } }
        internal static string Commands_DiagramTextFontChangeFor { get { return "Diagram text font change for"; } }
        internal static string Commands_Edit { get { return "Edit"; } }
        internal static string Commands_EditFormatSpecifierString { get { return "Edit format specifier string"; } }
        internal static string Commands_EditLopaSettings { get { return "Edit lopa settings"; } }
        internal static string Commands_EditPropertyAndOrTypeDescriptions { get { return "Edit property and or type descriptions"; } }
        internal static string Commands_EditPropertyDescription { get { return "Edit property description"; } }
        internal static string Commands_EditRiskMatrix { get { return "Edit risk matrix"; } }
        internal static string Commands_EditTreeViewFilterProfiles { get { return "Edit tree view filter profiles"; } }
        internal static string Commands_EditTreeViewToolTipItems { get { return "Edit tree view tool tip items"; } }
        internal static string Commands_EditTypeDescription { get { return "Edit type description"; } }
        internal static string Commands_HeaderAndFooterSettingsChanged { get { return "Header and footer settings changed"; } }
        internal static string Commands_Move { get { return "Move"; } }
        internal static string Commands_RenameUserDataKey { get { return "Rename user data key"; } }
        internal static string Commands_Reorder { get { return "Reorder"; } }
        internal static string Commands_ReplaceBowTieControlSWithBbmEventS { get { return "Replace bow tie control(s) with bbm event(s)"; } }
        internal static string Commands_SetUserDataKeySettings { get { return "Set user data key settings"; } }
        internal static string EntityClipBoard_Items { get { return "Items"; } }
        internal static string EntityClipBoard_Link { get { return "Link"; } }
        internal static string EntityClipBoard_Links { get { return "Links"; } }
        /// <summary>
        /// Takes one argument, placed between "Move" and "link".
        /// </summary>
        internal static string EntityMover_Move0Link { get { return "Move {0} link"; } }
        internal static string EntityMover_MoveItem { get { return "Move item"; } }
        internal static string EntityMover_MoveItems { get { return "Move items"; } }
        internal static string EntityToolTips_NoneAssigned { get { return "None assigned"; } }
        internal static string EntityUtility_Glo { get { return "Glo"; } }
        internal static string EntityUtility_Loc { get { return "Loc"; } }
        /// <summary>
        /// Takes two arguments. For example, ("Hazard", "H1") gives "Cannot find Hazard H1".
        /// </summary>
        internal static string Entity_CannotFind01 { get { return "Cannot find {0} {1}"; } }
        internal static string ErrorOpeningDocument { get { return "Error opening document"; } }
        internal static string FillOut_Completed { get { return "Completed"; } }
        internal static string GroupBy_Month { get { return "Month"; } }
        internal static string GroupBy_Quarter { get { return "Quarter"; } }
        internal static string GroupBy_Year { get { return "Year"; } }
        internal static string Hazard_All { get { return "All"; } }
        internal static string Hazard_CreateLocalHazardS { get { return "Create local hazard(s)"; } }
        /// <summary>
        /// Takes one argument. For example, "owner" gives "No owner assigned".
        /// </summary>
        internal static string IncidentGroupingcs_No0Assigned { get { return "No {0} assigned"; } }
        internal static string IncidentGroupingcs_NoDateAssigned { get { return "No date assigned"; } }
        internal static string LopaDisplayProfileName1 { get { return "Lopa display profile name {1}"; } }
        internal static string LopaDisplayProfileName2 { get { return "Lopa display profile name {2}"; } }
        /// <summary>
        /// This text is the same as Unknown further down, but the two are separate keys, so
        /// changing one leaves the other as it is.
        /// </summary>
        internal static string LopaKeyConfig_Unknown { get { return "Unknown"; } }
        internal static string MultiEditHelper_MultipleValues { get { return "Multiple values"; } }
        internal static string No { get { return "No"; } }
        internal static string Performance_DuplicatesDetected { get { return "Duplicates detected"; } }
        internal static string Performance_NotInBowTieGroupSDomain { get { return "Not in bow tie group(s) domain"; } }
        internal static string PlotPlan_ImageIsTooLargeMax2Mb { get { return "Image is too large max {2} mb"; } }
        internal static string QuestionAnswer_NotValid { get { return "Not valid"; } }
        internal static string Question_ListMayNotBeLongerThan255Chars { get { return "List may not be longer than {2} {5} {5} chars"; } }
        /// <summary>
        /// Takes two arguments, joined by "and".
        /// </summary>
        internal static string SoobCategory_And1CanNotBeBothEmpty { get { return "{0} and {1} can not be both empty"; } }
        internal static string SoobMatrixComparer_Associated { get { return "Associated"; } }
        internal static string SoobMatrixComparer_Changed { get { return "Changed"; } }
        internal static string SoobMatrixComparer_ChangedInOrder { get { return "Changed in order"; } }
        /// <summary>
        /// Takes three arguments. For example, ("Name", "A", "B") gives "Name changed: left A,
        /// right B".
        /// </summary>
        internal static string SoobMatrixComparer_ChangedLeft1Right2 { get { return "{0} changed: left {1}, right {2}"; } }
        /// <summary>
        /// Takes one argument, the column.
        /// </summary>
        internal static string SoobMatrixComparer_Column0 { get { return "Column {0}"; } }
        /// <summary>
        /// The argument is put between single quotes verbatim. An apostrophe inside it is not
        /// escaped.
        /// </summary>
        internal static string SoobMatrixComparer_DifferencesInDefinedSoobCategoryM { get { return "Differences in defined soob category '{0}'"; } }
        internal static string SoobMatrixComparer_DifferencesInMatrixLinkedOperationM { get { return "Differences in matrix linked operation '{0}'"; } }
        /// <summary>
        /// Takes two arguments, the operation and the hazard, each quoted.
        /// </summary>
        internal static string SoobMatrixComparer_DifferencesInMatrixOperationMAssociatedHazardM { get { return "Differences in matrix operation '{0}' associated hazard '{1}'"; } }
        /// <summary>
        /// Takes three arguments: the operation, the threat and the consequence.
        /// </summary>
        internal static string SoobMatrixComparer_DifferencesInMatrixOperationMAssociatedThreatMOrConsequenceM { get { return "Differences in matrix operation '{0}' associated threat '{1}' or consequence '{2}'"; } }
        internal static string SoobMatrixComparer_DifferencesInOperationMLinkedEntities { get { return "Differences in operation '{0}' linked entities"; } }
        internal static string SoobMatrixComparer_DifferencesInSoobValueM { get { return "Differences in soob value '{0}'"; } }
        internal static string SoobMatrixComparer_Left { get { return "Left"; } }
        internal static string SoobMatrixComparer_Linked { get { return "Linked"; } }
        internal static string SoobMatrixComparer_MissingInLeft { get { return "Missing in left"; } }
        internal static string SoobMatrixComparer_MissingInRight { get { return "Missing in right"; } }
        internal static string SoobMatrixComparer_NoChanges { get { return "No changes"; } }
        internal static string SoobMatrixComparer_Right { get { return "Right"; } }
        /// <summary>
        /// Takes one argument, the row.
        /// </summary>
        internal static string SoobMatrixComparer_Row0 { get { return "Row {0}"; } }
        internal static string SoobValue_MayNotContainText { get { return "May not contain text"; } }
        internal static string Unknown { get { return "Unknown"; } }
        internal static string Validation_CannotBeEmpty { get { return "Cannot be empty"; } }
        internal static string Yes { get { return "Yes"; } }
    }
}
