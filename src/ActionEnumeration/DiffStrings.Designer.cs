namespace ActionEnumeration {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class DiffStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DiffStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetResourceString(175990), typeof(DiffStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string FormDiff_LeftFile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176061), resourceCulture);
            }
        }
        
        internal static string FormDiff_NOTE_LabelText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176096), resourceCulture);
            }
        }
        
        internal static string FormDiff_RightFile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176143), resourceCulture);
            }
        }
        
        internal static string FormDiff_TooltipTitle {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176180), resourceCulture);
            }
        }
        
        internal static string FormEntityDiff_CaseFileCompare {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176223), resourceCulture);
            }
        }
        
        internal static string FormEntityDiff_ShowingTheDifferencesBetweenTwoCaseFilesOrPartsOfThese {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176284), resourceCulture);
            }
        }
        
        internal static string FormEntityDiffX_CurrentOpenCaseFile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176424), resourceCulture);
            }
        }
        
        internal static string LoadCaseFilesControl_CaseFile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176495), resourceCulture);
            }
        }
        
        internal static string LoadCaseFilesControl_EitherSelectTwoEntireCaseFilesOrTwoObjectsOfTheSame {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176554), resourceCulture);
            }
        }
        
        internal static string LRListViewControl_Added0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176700), resourceCulture);
            }
        }
        
        internal static string LRListviewControl_ClickThisToSelectTheMoveDestinationInTheTreeRight {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176749), resourceCulture);
            }
        }
        
        internal static string LRListviewControl_ClickThisToSelectTheMoveSourceInTheTreeLeft {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(176885), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_Edit {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177008), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_EditAllInGroup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177053), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_EditBoth {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177118), resourceCulture);
            }
        }
        
        internal static string LRListViewControl_Removed0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177171), resourceCulture);
            }
        }
        
        internal static string LRListViewControl_Updated0Into1 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177224), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_View {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177287), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_ViewAllInGroup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177332), resourceCulture);
            }
        }
        
        internal static string Lrlistviewcontrol_ViewBoth {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177397), resourceCulture);
            }
        }
        
        internal static string SoobCompareDisplay_Details {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177450), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_ADD {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177503), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_ATROOTCOLLECTION {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177562), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_DELETE {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177647), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_DELETECHILD {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177712), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_FROMPARENT {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177787), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_IMPLICITUPDATE {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177860), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_INSERT {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(177941), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_INTO {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178006), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_MOVE {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178067), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_NoDifferencesFound {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178128), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_ONPARENT {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178217), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_PseudoScript3 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178286), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_PseudoScriptThatListsAllModifications {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178365), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_PseudoScriptThatListsAllModificationsMakeThis0TheSameAs3 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178492), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_REMOVE {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178658), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_ScriptContainsTooManyModificationsToShow {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178723), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_TO {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178857), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_TOPARENT {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178914), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_UPDATEIDTEXT {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(178983), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_UPDATELINKSOF {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(179060), resourceCulture);
            }
        }
        
        internal static string UpdateScriptViewerControl_UPDATEPROPERTIESOF {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(179139), resourceCulture);
            }
        }
    }
}
