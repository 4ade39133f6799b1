/*
 * Serves localized text for the diagram screens through one ResourceManager that every string
 * property shares and that is created on first use. Each read-only property gets its resource key
 * at call time by passing a fixed integer to StringTable.GetResourceString. It then asks the
 * shared manager for that key in the culture held by Culture. Every access repeats the whole
 * lookup, and no text is kept at this level. The ResourceManager getter must build its instance
 * before any string can be resolved, and it does this when first read. Both fields are static, so
 * setting Culture changes every later lookup in the process.
 */
namespace ActionEnumeration {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class DiagramStrings {
        
        /// <summary>
        /// Stays null until the ResourceManager getter is first read, then holds the one shared
        /// manager for the rest of the process. Every string property reads through it, so
        /// whichever property is read first triggers its creation.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is assigned. While it is null, GetString uses the calling thread's
        /// CurrentUICulture, so two threads with different UI cultures can receive different text
        /// from the same property.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Builds an object with no state of its own. Every lookup member is static, so callers
        /// reach the strings through the type name and never need an instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DiagramStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Returns the cached manager, building it only when the field is still null. Every
            // later call skips construction and returns the same reference.
            get {
                // ReferenceEquals compares the reference with null directly, without going through
                // any equality operator the type might define.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is not a literal; it comes from StringTable at index 259219.
                    // ResourceManager combines that base name with this class's assembly to find
                    // the embedded neutral resources and any satellite assemblies for other
                    // cultures. Construction succeeds even if the base name matches nothing. In
                    // that case the failure appears later, as MissingManifestResourceException
                    // from the first GetString call.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetResourceString(259219), typeof(DiagramStrings).Assembly);
                    // The field is set only after the constructor has returned, so resourceMan
                    // never refers to a manager that is still being built.
                    resourceMan = temp;
                }
                // Every string property below reaches this return on each access, so after the
                // first call the cost of a lookup is only the StringTable call plus GetString.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns whatever the setter last stored, or null if nothing was ever assigned. Null
            // here means each lookup follows the current UI culture of the calling thread.
            get {
                // The value is read straight from the static field, so a culture set on one thread
                // is reported to every thread.
                return resourceCulture;
            }
            // Assigning a culture redirects every later property read on all threads. For example,
            // setting fr-FR makes each lookup try fr-FR first, then fr, then the neutral
            // resources.
            set {
                // Nothing is validated, and assigning null restores the behaviour that follows
                // each thread's CurrentUICulture. Strings that callers already hold keep the
                // language they were read in.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Like every string property in this class, this getter resolves its key through
        /// StringTable on each access and then asks the shared manager for that key. A change to
        /// Culture therefore takes effect on the next read.
        /// </summary>
        internal static string Above {
            get {
                // If the resolved key has no entry anywhere along the fallback chain, GetString
                // returns null instead of throwing, and the caller receives null instead of text.
                return ResourceManager.GetString(StringTable.GetResourceString(259290), resourceCulture);
            }
        }
        
        /// <summary>
        /// Index 259301 belongs to this property alone. Renaming the property leaves the lookup
        /// unchanged, but editing the number makes the property use whatever key StringTable
        /// returns for the new index.
        /// </summary>
        internal static string ActivityHazardsModel_Description {
            get {
                // If no other property has been read yet, reading ResourceManager here creates the
                // shared manager as a side effect.
                return ResourceManager.GetString(StringTable.GetResourceString(259301), resourceCulture);
            }
        }
        
        /// <summary>
        /// The indices are not evenly spaced. The previous property uses 259301 and this one uses
        /// 259366, a step of 65, while the next step is 89. A new entry's index therefore cannot be
        /// found by counting and must be written out exactly.
        /// </summary>
        internal static string ActivityWithChildrenHazardsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259366), resourceCulture);
            }
        }
        
        /// <summary>
        /// Prefixes such as AdvancedFilter_ only group the names for readers. Each property in a
        /// group still makes its own lookup with its own index.
        /// </summary>
        internal static string AdvancedFilter_FilterDiagramShapes {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259455), resourceCulture);
            }
        }
        
        /// <summary>
        /// Two reads of this property return equal text only if Culture and the loaded resources
        /// have not changed between them.
        /// </summary>
        internal static string AdvancedFilter_FilterLinkedElements {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259524), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each read produces a fresh lookup result. A caller that stores the string keeps the
        /// language chosen at that moment, even if Culture changes later.
        /// </summary>
        internal static string AdvancedFilter_FilterName {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259595), resourceCulture);
            }
        }
        
        /// <summary>
        /// When resourceCulture is null, the lookup uses the CurrentUICulture of whichever thread
        /// is reading. A background thread with a different UI culture can therefore receive other
        /// text for this same property.
        /// </summary>
        internal static string AdvFilterCriteriumEditorControl_PleaseSelectAValue {
            get {
                // Passing resourceCulture explicitly, even when it is null, is what lets the
                // Culture property override the thread culture for this and every other lookup.
                return ResourceManager.GetString(StringTable.GetResourceString(259646), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter takes no arguments and formats nothing. If the message needs values such as a
        /// filter name, the caller must combine them with the returned text.
        /// </summary>
        internal static string AdvFilterEditorControl_AreYouSureYouWantToDeleteFilterSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259747), resourceCulture);
            }
        }
        
        /// <summary>
        /// If the neutral resources cannot be found at all, GetString throws
        /// MissingManifestResourceException here instead of returning null.
        /// </summary>
        internal static string AdvFilterEditorControl_CouldNotSaveFilterSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259872), resourceCulture);
            }
        }
        
        /// <summary>
        /// Index 259971 follows 259872 from the previous property. Properties are laid out in
        /// ascending index order, with a single exception further down at Error.
        /// </summary>
        internal static string AdvFilterEditorControl_DeleteSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(259971), resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned text is used exactly as stored for the resolved culture; no trimming or
        /// substitution happens between GetString and the caller.
        /// </summary>
        internal static string AdvFilterEditorControl_EnterAName {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260046), resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and the plain Error property further down look up different indices, so
        /// each can be translated or left out independently of the other.
        /// </summary>
        internal static string AdvFilterEditorControl_Error {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260113), resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every property here, a missing translation for the requested culture falls back
        /// to a parent culture before GetString gives up, so a partly translated satellite still
        /// yields text.
        /// </summary>
        internal static string AdvFilterEditorControl_NewFilterSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260170), resourceCulture);
            }
        }
        
        /// <summary>
        /// Overwrite and the confirmation text below it are read separately. If Culture changes
        /// between the two reads, a dialog built from both can show them in different languages.
        /// </summary>
        internal static string AdvFilterEditorControl_Overwrite {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260251), resourceCulture);
            }
        }
        
        /// <summary>
        /// Index 260316 resolves the key for this confirmation. The text's wording lives entirely
        /// in the resources, so changing the message needs no change here.
        /// </summary>
        internal static string AdvFilterEditorControl_SettingsAlreadyExistOverwrite {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260316), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each BaseDiagramControl_ entry depends on the shared manager. If none of the earlier
        /// properties has been read, the first of these pays the cost of constructing it.
        /// </summary>
        internal static string BaseDiagramControl_CouldNotCreateImage {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260421), resourceCulture);
            }
        }
        
        /// <summary>
        /// The text comes from the resources of the resolved culture, so a language without its own
        /// entry shows the neutral wording instead.
        /// </summary>
        internal static string BaseDiagramControl_CouldNotExportToVisio {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260498), resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property during error handling calls GetString again. If the resources
        /// themselves cannot be loaded, that call can throw MissingManifestResourceException from
        /// inside the handler.
        /// </summary>
        internal static string BaseDiagramControl_ErrorSettingClipboardData {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260579), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 260668; like its neighbours, it depends only on StringTable and GetString and
        /// does not touch any image or file.
        /// </summary>
        internal static string BaseDiagramControl_ErrorWritingImage {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260668), resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name is long, but it plays no part in the lookup; only index 260741, and
        /// the key StringTable returns for it, decide the text.
        /// </summary>
        internal static string BaseDiagramControl_NoteBowTieXPUsesAVisio2002StencilInternally {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260741), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 260866. A wording change to this message is made in the resource files and
        /// needs no code change here.
        /// </summary>
        internal static string BaseDiagramControl_SorryYourImageCouldNotBeCreatedTryToUseThe {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260866), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and the previous one use neighbouring indices, 260866 and 260989, yet they
        /// are separate lookups; one can resolve while the other returns null.
        /// </summary>
        internal static string BaseDiagramControl_TheImageCouldNotBeWrittenItMightBeOpenedIn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(260989), resourceCulture);
            }
        }
        
        /// <summary>
        /// Below and Above are looked up independently. Reading one neither loads nor checks the
        /// other, and a Culture change between the two reads can return them in different
        /// languages.
        /// </summary>
        internal static string Below {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261112), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each BowTieCustomGoView_ entry resolves its own key. None of them caches the result, so
        /// repeated printing errors repeat the lookup each time.
        /// </summary>
        internal static string BowTieCustomGoView_CannotPrintPreviewThisDocument {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261123), resourceCulture);
            }
        }
        
        internal static string BowTieCustomGoView_CannotPrintThisDocument {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261222), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 261307; as everywhere in this class, the returned text can be null if no
        /// culture in the fallback chain defines the key.
        /// </summary>
        internal static string BowTieCustomGoView_CannotSetUpPrintPageProperties {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261307), resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the text through the same shared manager. If Culture was never set, the result
        /// follows the UI culture of the thread raising the dialog.
        /// </summary>
        internal static string BowTieCustomGoView_PageSetupError {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261406), resourceCulture);
            }
        }
        
        internal static string BowTieCustomGoView_PreviewError {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261473), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 261536, the last of this printing group; the group has no shared state beyond
        /// resourceMan and resourceCulture.
        /// </summary>
        internal static string BowTieCustomGoView_PrintingError {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261536), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 261601. Adding a sibling entry to this group means adding both a resource
        /// entry and a property with its own StringTable index.
        /// </summary>
        internal static string BowTieDiagram_AddNewBowTieDiagram {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261601), resourceCulture);
            }
        }
        
        internal static string BowTieDiagram_RelatedSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261668), resourceCulture);
            }
        }
        
        /// <summary>
        /// The BowTieDiagram_ option labels are read one by one. A menu built from all six of them
        /// makes six calls to GetString.
        /// </summary>
        internal static string BowTieDiagram_ShowCodesOnly {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261727), resourceCulture);
            }
        }
        
        internal static string BowTieDiagram_ShowFreeText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261782), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 261835; the returned text is passed back exactly as stored in the resources,
        /// whatever its content.
        /// </summary>
        internal static string BowTieDiagram_ShowIncidentSCount {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261835), resourceCulture);
            }
        }
        
        internal static string BowTieDiagram_ShowLinks {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261900), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 261947 for this last BowTieDiagram_ label; reading the labels in any order
        /// gives the same results under a fixed Culture.
        /// </summary>
        internal static string BowTieDiagram_ShowTopLevelLinksOnly {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(261947), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 262018 and the same two-step lookup; its result is independent of the
        /// neighbouring toolbar entries.
        /// </summary>
        internal static string BowTieDiagramControl_BowTieControlSGroupingIsOn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262018), resourceCulture);
            }
        }
        
        /// <summary>
        /// The _ToolbarButtonText suffix is part of the C# name only. The resource key still comes
        /// solely from StringTable.
        /// </summary>
        internal static string BowTieDiagramControl_CollapseAllBarrierGroups_ToolbarButtonText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262113), resourceCulture);
            }
        }
        
        /// <summary>
        /// The collapse and expand labels on either side use indices 262113 and 262240. Swapping
        /// those numbers would swap the texts the two buttons show.
        /// </summary>
        internal static string BowTieDiagramControl_ExpandAllBarrierGroups_ToolbarButtonText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262240), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_GeneralSettingsShowCountsIncidentControl {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262363), resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and its longer neighbour start with the same name but use different
        /// indices, 262486 and 262565. Neither reads text from the other.
        /// </summary>
        internal static string BowTieDiagramControl_HideUnrelatedPaths {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262486), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_HideUnrelatedPathsAndGrayOutNonselectedItems {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262565), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 262697. As for every entry, GetString compares key names case-sensitively
        /// unless the manager's IgnoreCase is set elsewhere.
        /// </summary>
        internal static string BowTieDiagramControl_IncludeDraftIncidentDiagramM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262697), resourceCulture);
            }
        }
        
        /// <summary>
        /// Some prefixes here are written Bowtiediagramcontrol_ and others BowTieDiagramControl_.
        /// The casing affects only the C# identifiers, and the lookup works the same way.
        /// </summary>
        internal static string Bowtiediagramcontrol_OnlyShowBRFSummary {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262796), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_ProfileHasAppliedDifferentFilterSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262875), resourceCulture);
            }
        }
        
        /// <summary>
        /// The ShowEverything entries and the ShowOnly entries below it make separate lookups. A
        /// selector built from all of them reads Culture once per entry, not once per list.
        /// </summary>
        internal static string BowTieDiagramControl_ShowEverything {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(262998), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_ShowEverythingButGrayOutNonselectedItems {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263069), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 263192; the percentage values themselves are not involved, since this getter
        /// returns only the stored text.
        /// </summary>
        internal static string BowTieDiagramControl_ShowFailurePercentages {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263192), resourceCulture);
            }
        }
        
        internal static string Bowtiediagramcontrol_ShowItemStateCount {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263279), resourceCulture);
            }
        }
        
        internal static string Bowtiediagramcontrol_ShowLinkedItemCount {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263358), resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry uses index 263439 and the next uses 263556. The two option texts are resolved
        /// independently, each with its own fallback.
        /// </summary>
        internal static string BowTieDiagramControl_ShowOnlyDirectlyAndIndirectlySelected {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263439), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_ShowOnlyDirectlySelectedItemsAndGrayOutIndirectlySelected {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263556), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 263714, the largest step in this group. That step has no effect on how the
        /// lookup runs.
        /// </summary>
        internal static string Bowtiediagramcontrol_ShowTripodCausations {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263714), resourceCulture);
            }
        }
        
        internal static string BowTieDiagramControl_VisualBarrierGrouping_ToolbarButtonText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263797), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 263918 and returns the stored warning text as is, or null if no culture along
        /// the chain defines the key.
        /// </summary>
        internal static string BowTieDiagramControl_WarningAuditsOuConstrained {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(263918), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264013; like every entry, it needs resourceMan only, and never needs
        /// resourceCulture to be set.
        /// </summary>
        internal static string BowTieGoControl_UsedOn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264013), resourceCulture);
            }
        }
        
        /// <summary>
        /// No and Yes form a pair, but each is read separately. Code that shows both should read
        /// them under the same Culture so the pair stays in one language.
        /// </summary>
        internal static string BowTieModelPlacer_No {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264058), resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the text for index 264099. Yes and No share nothing but the manager, so one can
        /// fall back to neutral text while the other is translated.
        /// </summary>
        internal static string BowTieModelPlacer_Yes {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264099), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264142 and the usual lookup; the drag-and-drop behaviour itself lives outside
        /// this getter.
        /// </summary>
        internal static string BowTieRendererDragReorder_DragAndDropEditingOfBowTie {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264142), resourceCulture);
            }
        }
        
        /// <summary>
        /// The BscatDiagram_ entries from here to ZoomToFit all use indices between 264247 and
        /// 265271 and share no state except the manager and the culture.
        /// </summary>
        internal static string BscatDiagram_AddBscatEventSFromBowtie {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264247), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_AddNewBscatDiagram {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264322), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264385. A later Culture change alters the text of this entry the next time it
        /// is read, but not a copy already shown.
        /// </summary>
        internal static string BscatDiagram_ChangeDisplaySettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264385), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_ChooseADisplayProfile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264454), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264523. The clipboard is not touched here; the getter only produces the text.
        /// </summary>
        internal static string BscatDiagram_CopyDiagramToClipboard {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264523), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_EnableAnimations {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264594), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264653 and returns the text for the resolved culture, falling back to the
        /// neutral text when no translation exists.
        /// </summary>
        internal static string BscatDiagram_ManageProfiles {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264653), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_PerformAutoLayout {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264708), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264769, which is 41 below the next entry's 264810; the gaps carry no meaning
        /// for the lookup.
        /// </summary>
        internal static string BscatDiagram_Refresh {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264769), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_SaveDiagramAs {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264810), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 264863. This lookup does not depend on how many timeline items exist; it only
        /// returns stored text.
        /// </summary>
        internal static string BscatDiagram_ShowAllTimelineActorMOrOnlyThoseInUse {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264863), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_ShowTooltips {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(264964), resourceCulture);
            }
        }
        
        /// <summary>
        /// The seven zoom entries from ZoomIn through ZoomToFit each make one lookup, so a menu
        /// built from all of them calls GetString seven times.
        /// </summary>
        internal static string BscatDiagram_ZoomIn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265015), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_ZoomOut {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265054), resourceCulture);
            }
        }
        
        /// <summary>
        /// ZoomTo100 uses index 265095. The numbers in the zoom names are part of the identifiers
        /// only; nothing here computes a zoom factor.
        /// </summary>
        internal static string BscatDiagram_ZoomTo100 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265095), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_ZoomTo125 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265140), resourceCulture);
            }
        }
        
        /// <summary>
        /// ZoomTo50 comes after ZoomTo125 in the listing, and its index is larger as well, because
        /// indices follow the listing order, not the zoom value.
        /// </summary>
        internal static string BscatDiagram_ZoomTo50 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265185), resourceCulture);
            }
        }
        
        internal static string BscatDiagram_ZoomTo75 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265228), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 265271, the last of the zoom group; a new zoom level would need its own
        /// resource entry and index.
        /// </summary>
        internal static string BscatDiagram_ZoomToFit {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265271), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 265316 and the shared manager; the layout is not triggered here.
        /// </summary>
        internal static string BscatRenderer_AutomaticLayout {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265316), resourceCulture);
            }
        }
        
        /// <summary>
        /// The _Description and _Name entries for this model use separate indices, 265375 and
        /// 265474. A missing translation for one does not affect the other, because fallback
        /// happens per key.
        /// </summary>
        internal static string CaseFileActivitiesAndHazardsFullModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265375), resourceCulture);
            }
        }
        
        /// <summary>
        /// The name entry uses index 265474 and makes its own lookup, so the name and its
        /// description can come from different cultures if Culture changes between the two reads.
        /// </summary>
        internal static string CaseFileActivitiesAndHazardsFullModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265474), resourceCulture);
            }
        }
        
        /// <summary>
        /// The reduced-model description uses index 265559; it is distinct from the full-model
        /// description even though the names differ by one word.
        /// </summary>
        internal static string CaseFileActivitiesAndHazardsReducedModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265559), resourceCulture);
            }
        }
        
        internal static string CaseFileActivitiesAndHazardsReducedModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265664), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 265755. As with all entries, the key text itself never appears in this file;
        /// only the index is written here.
        /// </summary>
        internal static string CaseFileInterrelatedBowTiesModel_BowTieChaining {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265755), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 265850. The step from the previous entry is 95, confirming again that indices
        /// cannot be derived from position.
        /// </summary>
        internal static string CaseFileInterrelatedBowTiesModel_DiagramShowingTheInterrelatedBowties {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265850), resourceCulture);
            }
        }
        
        /// <summary>
        /// The operations-and-hazards pair below mirrors the activities pair above in naming, but
        /// every index differs, so the texts are resolved separately.
        /// </summary>
        internal static string CaseFileOperationsAndHazardsFullModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(265990), resourceCulture);
            }
        }
        
        internal static string CaseFileOperationsAndHazardsFullModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266089), resourceCulture);
            }
        }
        
        internal static string CaseFileOperationsAndHazardsReducedModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266174), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 266279, the last of the case-file model entries; each of them resolves
        /// independently of the others.
        /// </summary>
        internal static string CaseFileOperationsAndHazardsReducedModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266279), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 266370. The returned text is never compared with anything in this class;
        /// callers decide how to use it.
        /// </summary>
        internal static string ChooseEntityControl_None {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266370), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter formats nothing and returns the text exactly as stored for the resolved
        /// culture.
        /// </summary>
        internal static string ColorLegendControl_ColorLegendOf0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266419), resourceCulture);
            }
        }
        
        internal static string ConsequenceOperationsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266486), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 266563; like ColorLegendControl_ColorLegendOf0, it passes no arguments to
        /// GetString and does no formatting.
        /// </summary>
        internal static string Diagram_AddNew0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266563), resourceCulture);
            }
        }
        
        /// <summary>
        /// The DiagramDisplayOptionsControl_ group runs from index 266594 to 268605 and shares only
        /// the manager and the culture.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_AlignThreatMAndConsequenceM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266594), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_BowTieControlSGrouping {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266707), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 266810 and returns text only; the width value itself lives elsewhere.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_BowTieControlSWidth {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266810), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_CatAboveText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266907), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_CatBelowText {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(266990), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 267073. Reading this label alone does not touch the neighbouring category
        /// labels, which use 266907 and 266990.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_CategoriesOnly {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267073), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_DrawBowtieEdgesAsBezierCurves {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267160), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 267277. A longer translation in a satellite resource changes only the
        /// returned string, not how the value is looked up.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_HazardPTopEventDiameter {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267277), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_HazardPTopEventToShapeDistance {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267382), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_HazardSToHazardPTopEventDistance {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267501), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 267624, whose step from the previous entry is 123, the same step seen several
        /// times above; equal steps still mean separate keys.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_HideExtraInfoOnEscalationFactorA {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267624), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_IncidentSDiagrams {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267747), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_IncidentSDiagramShapeWidth {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267840), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 267951 through the same StringTable and GetString path as every other
        /// property.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_L {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(267951), resourceCulture);
            }
        }
        
        /// <summary>
        /// LongFormat and ShortFormat, at 268012 and 268227, are separate lookups; a caller showing
        /// both reads Culture twice.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_LongFormat {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268012), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_Property {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268091), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_S {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268166), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_ShortFormat {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268227), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 268308; if this message is read while another thread is changing Culture, the
        /// text may come out in either culture.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_SorryCanTSelectThisFont {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268308), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_TextOnly {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268413), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 268488, and the next entry uses 268605; both option labels resolve separately
        /// with their own fallback.
        /// </summary>
        internal static string DiagramDisplayOptionsControl_VisualBarrierSGroupingOptions {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268488), resourceCulture);
            }
        }
        
        internal static string DiagramDisplayOptionsControl_VisuallyGroupBowTieControlMBy {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268605), resourceCulture);
            }
        }
        
        /// <summary>
        /// The DiagramFilter_ names use indices 268722 to 268913. A filter list built from them
        /// reads each name anew every time it is shown.
        /// </summary>
        internal static string DiagramFilter_AuditFilter {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268722), resourceCulture);
            }
        }
        
        internal static string DiagramFilter_DescendantFilter {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268773), resourceCulture);
            }
        }
        
        internal static string DiagramFilter_IncidentFilter_FilterName {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268834), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 268913, which is the last value before the one out-of-sequence index that
        /// Error uses.
        /// </summary>
        internal static string DiagramFilter_SelectiveVisibilityFilter_FilterName {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(268913), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error uses index 95188, far below the ascending run of its neighbours, so its position
        /// cannot guide where the next index should fall. The lookup itself works exactly like
        /// every other property.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(95188), resourceCulture);
            }
        }
        
        /// <summary>
        /// The ascending run resumes here at 269014, the first index after 268913 used before
        /// Error.
        /// </summary>
        internal static string ExpandToShowAll {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269014), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 269045; no arguments are passed to GetString, so the text comes back exactly
        /// as stored.
        /// </summary>
        internal static string ExtraInfoItem_GoTo01 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269045), resourceCulture);
            }
        }
        
        /// <summary>
        /// The FormDiagramDisplaySwitchboard_ entries run from 269086 to 270345; each one is an
        /// independent lookup with its own fallback chain.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_ActionSShapes {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269086), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_ActivityMOnDiagram {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269173), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_All {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269270), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_CausationSDescriptions {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269337), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 269442. Default here is only part of the property name; the getter chooses no
        /// default value of any kind.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_Default {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269442), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_Dynamic {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269517), resourceCulture);
            }
        }
        
        /// <summary>
        /// Fixed and FixedNoExtraInfo use 269592 and 269663; a selector offering both reads them
        /// one after the other through the same manager.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_Fixed {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269592), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_FixedNoExtraInfo {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269663), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_Hide {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269756), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 269825. Like every entry, it returns null rather than an empty string when
        /// the key is not defined.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_Off {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269825), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_RiskAssessments {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269892), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_ShowOnHazardPTopEvent {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(269983), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_ShowOnHazardS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270086), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 270173; the lookup does not depend on whether any assessments exist.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_ShowUnassessed {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270173), resourceCulture);
            }
        }
        
        internal static string FormDiagramDisplaySwitchboard_Uncompleted {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270262), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 270345, the last switchboard entry; after it come the filter and main-form
        /// entries.
        /// </summary>
        internal static string FormDiagramDisplaySwitchboard_VerticalDiagramCompacting {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270345), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 270456 and the shared manager; the filter settings themselves are not read
        /// here.
        /// </summary>
        internal static string FormEditAdvancedFilter_DisplayProfileFilterSettings {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270456), resourceCulture);
            }
        }
        
        /// <summary>
        /// The four relationship-diagram navigation entries use indices from 270559 to 270842 and
        /// resolve independently, so back and forward labels can fall back separately.
        /// </summary>
        internal static string FormMain_buttonRelationShipDiagramB_BackTo0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270559), resourceCulture);
            }
        }
        
        internal static string FormMain_buttonRelationShipDiagramB_DiagramBack {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270646), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 270741, 95 above the DiagramBack entry at 270646; these are separate keys
        /// despite their similar roles.
        /// </summary>
        internal static string FormMain_buttonRelationShipDiagramF_DiagramForward {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270741), resourceCulture);
            }
        }
        
        internal static string FormMain_buttonRelationShipDiagramF_ForwardTo0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270842), resourceCulture);
            }
        }
        
        internal static string FormMain_Colors {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270935), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 270966. The file extension is not checked here; the getter only supplies the
        /// message text.
        /// </summary>
        internal static string FormMain_TheFileExtensionTypeWasNotRecognized {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(270966), resourceCulture);
            }
        }
        
        internal static string FormMain_UnknownFileTypeSelected {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271057), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 271122, and like its two neighbours it returns a message without taking the
        /// file name or extension as input.
        /// </summary>
        internal static string FormMain_UnknownGraphicsFileExtensionNotSaved {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271122), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 271213 and passes no arguments, so the text is returned exactly as the
        /// resources hold it.
        /// </summary>
        internal static string FormQuickSetInfoAndColors_Set0Display {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271213), resourceCulture);
            }
        }
        
        /// <summary>
        /// The GoDiagramBowTieModelView_ entries run from 271288 to 272806; their long names do not
        /// slow the lookup, since only the index is used.
        /// </summary>
        internal static string GoDiagramBowTieModelView_ExpandToShowTheHazardAndTopEventOnly {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271288), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_HazardTopEventThreatsAndConsequences {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271411), resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry has the longest name in the class, yet its lookup is identical to the others:
        /// one StringTable call for index 271534, then one GetString call.
        /// </summary>
        internal static string GoDiagramBowTieModelView_HazardTopEventThreatsConsequenceControlsEscalationFactorsAndControls {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271534), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_HazardTopEventThreatsConsequencesAndBowTieControls {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271722), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_HazardTopEventThreatsConsequencesControlsAndEscalationFactors {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(271874), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 272048; the filter state is not read here, only the label text.
        /// </summary>
        internal static string GoDiagramBowTieModelView_IncidentFilterX {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272048), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_IsOn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272129), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 272188. A caller that shows this message every time a redraw finds nothing
        /// performs a fresh lookup on each redraw.
        /// </summary>
        internal static string GoDiagramBowTieModelView_NothingToDraw {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272188), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 272265. The three colour-message entries that follow resolve separately, so
        /// each can be translated independently.
        /// </summary>
        internal static string GoDiagramBowTieModelView_SoobCategoryBowTieControlColorsNoSoobMatrixAndNoOperationChosen {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272265), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_SoobCategoryControlColorsNoOperationChosen {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272443), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_SoobCategoryControlColorsNoSoobMatrixChosen {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272579), resourceCulture);
            }
        }
        
        /// <summary>
        /// SoobCategoryDisplay and its _Toolbar variant use 272717 and 272806, two keys with
        /// separate fallback.
        /// </summary>
        internal static string GoDiagramBowTieModelView_SoobCategoryDisplay {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272717), resourceCulture);
            }
        }
        
        internal static string GoDiagramBowTieModelView_SoobCategoryDisplayToolbar {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272806), resourceCulture);
            }
        }
        
        /// <summary>
        /// The GoDiagramRelationshipModelView_ entries use indices from 272909 to 273223 and share
        /// nothing beyond the manager and the culture.
        /// </summary>
        internal static string GoDiagramRelationshipModelView_CaseFile {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272909), resourceCulture);
            }
        }
        
        internal static string GoDiagramRelationshipModelView_ContextMenu_SoobMatrixOperationRelationships {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(272988), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 273140; the navigation itself happens elsewhere, and the getter only returns
        /// the menu text.
        /// </summary>
        internal static string GoDiagramRelationshipModelView_GoToBowTie {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273140), resourceCulture);
            }
        }
        
        internal static string GoDiagramRelationshipModelView_HazardsIncludingChildActivities {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273223), resourceCulture);
            }
        }
        
        /// <summary>
        /// EditInPopup and ViewInPopup use 273348 and 273405, so swapping the two indices would
        /// swap the texts.
        /// </summary>
        internal static string GoToolButtonEdit_EditInPopup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273348), resourceCulture);
            }
        }
        
        internal static string GoToolButtonEdit_ViewInPopup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273405), resourceCulture);
            }
        }
        
        /// <summary>
        /// The GoToolButtonEditGroupMembers_ entries run from 273462 to 273909; each returns its
        /// stored text with no arguments.
        /// </summary>
        internal static string GoToolButtonEditGroupMembers_Edit01InGroup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273462), resourceCulture);
            }
        }
        
        internal static string GoToolButtonEditGroupMembers_LinkItemDiff {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273547), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 273630. Any item count belongs to the caller; the getter computes nothing.
        /// </summary>
        internal static string GoToolButtonEditGroupMembers_ListTruncated0ItemsTotalInGroup {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273630), resourceCulture);
            }
        }
        
        internal static string GoToolButtonEditGroupMembers_OccursOn {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273751), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Diff entries, LinkItemDiff, PropertyDiff and UserDataDiff, use 273547, 273826
        /// and 273909; each is looked up only when its own property is read.
        /// </summary>
        internal static string GoToolButtonEditGroupMembers_PropertyDiff {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273826), resourceCulture);
            }
        }
        
        internal static string GoToolButtonEditGroupMembers_UserDataDiff {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273909), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 273992, and the next entry uses 274119; both describe one model, but they
        /// resolve separately.
        /// </summary>
        internal static string HasOnlineStatusCriteriaModel_DiagramShowingOnlineStatusOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(273992), resourceCulture);
            }
        }
        
        internal static string HasOnlineStatusCriteriaModel_OnlineStatusOverview {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274119), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Hazard model entries from 274218 to 274464 each make one lookup; a list of model
        /// descriptions calls GetString once per model.
        /// </summary>
        internal static string HazardActivitiesModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274218), resourceCulture);
            }
        }
        
        internal static string HazardBrfCodesModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274285), resourceCulture);
            }
        }
        
        internal static string HazardJobTitlesModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274348), resourceCulture);
            }
        }
        
        /// <summary>
        /// HazardJobTitlesModel_Name uses 274413 and its description uses 274348. The name entry
        /// has a larger index than the description here, the reverse of the CaseFile pairs.
        /// </summary>
        internal static string HazardJobTitlesModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274413), resourceCulture);
            }
        }
        
        internal static string HazardOperationsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274464), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 274531; the level number is not applied to the text here.
        /// </summary>
        internal static string IncidentDiagram_ExpandLevel0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274531), resourceCulture);
            }
        }
        
        internal static string IncidentDiagram_ShowAll {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274588), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two ShowOnly incident entries use 274635 and 274712; their names overlap, but their
        /// keys are separate.
        /// </summary>
        internal static string IncidentDiagram_ShowOnlyIncidentEventM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274635), resourceCulture);
            }
        }
        
        internal static string IncidentDiagram_ShowOnlyIncidentEventMAndIncidentControlM {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274712), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two warning entries use 274827 and 274936. Showing both makes two independent
        /// lookups under whatever Culture is current at each read.
        /// </summary>
        internal static string IncidentDiagram_WarningCausationsArePresentButNotShown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274827), resourceCulture);
            }
        }
        
        internal static string IncidentDiagram_WarningIncidentControlsArePresentButNotShown {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(274936), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 275057 and the usual two-step lookup; the details editor is not opened here.
        /// </summary>
        internal static string IncidentDiagramControl_EditDetails {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275057), resourceCulture);
            }
        }
        
        internal static string IncidentRenderer_MouseDrag {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275126), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 275179; as with other names ending in 0, the getter passes no format
        /// arguments.
        /// </summary>
        internal static string IncidentRenderer_New0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275179), resourceCulture);
            }
        }
        
        /// <summary>
        /// The JobTitle model entries run from 275222 to 275679 and resolve per property, with no
        /// grouping in the code.
        /// </summary>
        internal static string JobTitleActivitiesModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275222), resourceCulture);
            }
        }
        
        internal static string JobTitleControlsActivitiesOperationsHazardsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275293), resourceCulture);
            }
        }
        
        /// <summary>
        /// The name entry uses 275414 and its description uses 275293; changing either index
        /// affects only that one property.
        /// </summary>
        internal static string JobTitleControlsActivitiesOperationsHazardsModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275414), resourceCulture);
            }
        }
        
        internal static string JobTitleControlsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275521), resourceCulture);
            }
        }
        
        internal static string JobTitleHazardsAndOperationsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275588), resourceCulture);
            }
        }
        
        internal static string JobTitleOperationsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275679), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Operation model entries run from 275750 to 276274; each description and name pair
        /// uses distinct indices.
        /// </summary>
        internal static string OperationHazardsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275750), resourceCulture);
            }
        }
        
        internal static string OperationHazardsThreatsAndConsequencesModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275817), resourceCulture);
            }
        }
        
        internal static string OperationHazardsThreatsAndConsequencesModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(275928), resourceCulture);
            }
        }
        
        /// <summary>
        /// ForceDirected and Simple descriptions use 276025 and 276122; the layout choice itself is
        /// made elsewhere, not by these getters.
        /// </summary>
        internal static string OperationJobTitlesModelForceDirected_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276025), resourceCulture);
            }
        }
        
        internal static string OperationJobTitlesModelSimple_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276122), resourceCulture);
            }
        }
        
        internal static string OperationJobTitlesModelSimple_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276205), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276274; this model has a Name entry but no Description entry among the
        /// properties here.
        /// </summary>
        internal static string OperationSoobMatrixModel_Name {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276274), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276333, the filter name text; the performance data is not consulted.
        /// </summary>
        internal static string PerformanceFilter_FilterName {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276333), resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit0 and View0 use 276390 and 276502 and return text only; neither getter takes the
        /// element being edited or viewed.
        /// </summary>
        internal static string Relationdiagram_Edit0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276390), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276433; no SVG document is examined here, and the text comes back whether or
        /// not any document exists.
        /// </summary>
        internal static string RelationDiagram_SvgDocumentIsEmpty {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276433), resourceCulture);
            }
        }
        
        internal static string Relationdiagram_View0 {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276502), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276545 and returns the label text for the resolved culture.
        /// </summary>
        internal static string SetDisplayInfoAndColorControl_Color {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276545), resourceCulture);
            }
        }
        
        /// <summary>
        /// ShowBackLinkedEquivalentTopEvents and ShowDirectEquivalentTopEvents use 276616 and
        /// 276683; neither reads any top events.
        /// </summary>
        internal static string ShowBackLinkedEquivalentTopEvents {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276616), resourceCulture);
            }
        }
        
        internal static string ShowDirectEquivalentTopEvents {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276683), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276742, the last of the model descriptions in this class.
        /// </summary>
        internal static string ThreatOperationsModel_Description {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276742), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two TimelineDiagram_ status entries, at 276809 and 276880, are separate lookups; a
        /// status bar that switches between them reads the chosen one again each time.
        /// </summary>
        internal static string TimelineDiagram_CurrentlyShowingAll {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276809), resourceCulture);
            }
        }
        
        internal static string TimelineDiagram_CurrentlyShowingOnlyThoseInUse {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276880), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 276973. Chronological order is not checked here; the getter only returns the
        /// warning text.
        /// </summary>
        internal static string TimelineDiagram_OneOrMoreTimelineColumnMAreNotInChronologicalOrder {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(276973), resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses index 277107; no Excel file is opened by this getter, which only returns the label.
        /// </summary>
        internal static string TimelineDiagramControl_ImportTimelineEventSListFromExcel {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(277107), resourceCulture);
            }
        }
        
        internal static string TimelineRenderer_DragAndDropEditingOfTimeline {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(277220), resourceCulture);
            }
        }
        
        /// <summary>
        /// The ascending run ends at 277311. A property added after it follows the same pattern:
        /// one StringTable index, then one GetString call that passes resourceCulture.
        /// </summary>
        internal static string TimelineRenderer_NewTimelineColumnS {
            get {
                return ResourceManager.GetString(StringTable.GetResourceString(277311), resourceCulture);
            }
        }
    }
}
