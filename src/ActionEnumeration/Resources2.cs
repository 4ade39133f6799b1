namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the scrap book (UnplacedItemsPad). The key names give the texts; #Type@m# stands for the term of that
    /// type's plural, #Type@s# for its singular, #Type@p:Property# for the term of that property (the pad passes
    /// them through ToTerm). {n} marks the n-th argument the caller formats in.
    /// </summary>
    internal sealed class Resources2
    {
        /// <summary>
        /// {0} is the one argument the caller formats in. Calling string.Format with no arguments
        /// would throw a FormatException.
        /// </summary>
        internal static string BowTieXPCannotLoadThatFile { get { return "Cannot load that file: {0}"; } }
        internal static string ErrorLoadingFileCaption { get { return "Error loading file"; } }
        internal static string UnplacedItemsPadControl_AddGroup { get { return "Add group"; } }
        internal static string UnplacedItemsPadControl_AreYouSureYouWantToRemoveAllItemsFromTheScrapBook { get { return "Are you sure you want to remove all items from the scrap book?"; } }
        internal static string UnplacedItemsPadControl_AutoFixLookupResolvingErrors { get { return "Auto fix lookup resolving errors"; } }
        internal static string UnplacedItemsPadControl_AutoFixMissingLinksSuchAsActivityMDocumentLinkM { get { return "Auto fix missing links, such as #Activity@ml# and #DocumentLink@ml#"; } }
        /// <summary>
        /// The last marker uses the property form with Appearance. The quoted 'missing' is literal
        /// text, not a marker.
        /// </summary>
        internal static string UnplacedItemsPadControl_CanTHaveActiveFailureMOnAIncidentControlPAppearanceMissingDescription { get { return "Can't have #ActiveFailure@ml# on a #IncidentControl@sl# with #IncidentControl@pl:Appearance# 'missing'"; } }
        internal static string UnplacedItemsPadControl_CanTHaveMixedIncidentSAnalysisMethodologiesAtThisLevel { get { return "Can't have mixed #Incident@sl# analysis methodologies at this level"; } }
        internal static string UnplacedItemsPadControl_Code { get { return "Code"; } }
        /// <summary>
        /// The key and the text differ in wording. Callers refer to the property name, so renaming
        /// the key breaks them even if the text stays the same.
        /// </summary>
        internal static string UnplacedItemsPadControl_ContainsOneOrMoreInvalidChildsOrDescendants { get { return "Contains one or more invalid children or descendants"; } }
        internal static string UnplacedItemsPadControl_Description { get { return "Description"; } }
        internal static string UnplacedItemsPadControl_InvalidPassword { get { return "Invalid password"; } }
        internal static string UnplacedItemsPadControl_ItemDoesNotTheIncidentSAnalysisMethodology { get { return "Item does not match the #Incident@sl# analysis methodology"; } }
        internal static string UnplacedItemsPadControl_Name { get { return "Name"; } }
        internal static string UnplacedItemsPadControl_NewGroup { get { return "New group"; } }
        internal static string UnplacedItemsPadControl_NewItem { get { return "New item"; } }
        internal static string UnplacedItemsPadControl_NewItemDescription { get { return "New item description"; } }
        internal static string UnplacedItemsPadControl_Remove { get { return "Remove"; } }
        /// <summary>
        /// {0} is the only argument. The text already ends with a full stop.
        /// </summary>
        internal static string UnplacedItemsPadControl_NoEquivalent0CanBeFoundInTheCurrentCaseFileToRepresentThisLink { get { return "No equivalent {0} can be found in the current case file to represent this link."; } }
        internal static string UnplacedItemsPadControl_RemoveSelectedItemS { get { return "Remove selected item(s)"; } }
        internal static string UnplacedItemsPadControl_SomeContentInTheReportMayHaveBeenTruncated { get { return "Some content in the report may have been truncated."; } }
        /// <summary>
        /// The key says scratch book while the text says scrap book. Callers go by the key.
        /// </summary>
        internal static string UnplacedItemsPadControl_SorryTheScratchBookDoesNotSupportChildItemsOnLinks { get { return "Sorry, the scrap book does not support child items on links."; } }
        internal static string UnplacedItemsPadControl_SwitchedOff { get { return "Switched off"; } }
        internal static string UnplacedItemsPadControl_SwitchedOn { get { return "Switched on"; } }
        internal static string UnplacedItemsPadControl_ThisItemIsAALevelThatCanTContainAnyChildTypes { get { return "This item is at a level that can't contain any child types"; } }
        /// <summary>
        /// Ends with a colon, so more text is meant to follow it.
        /// </summary>
        internal static string UnplacedItemsPadControl_ThisItemIsAtALevelThatCanOnlyContain { get { return "This item is at a level that can only contain:"; } }
        internal static string UnplacedItemsPadControl_Type { get { return "Type"; } }
        internal static string UnplacedItemsPadControl_UnsupportedFileFormat { get { return "Unsupported file format"; } }
        internal static string UnplacedItemsPadControl_Warning { get { return "Warning"; } }
    }
}
