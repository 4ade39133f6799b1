/*
 * Connects the main form to events raised by the application's single-instance panels, diagram
 * views, editors, clipboard, command manager, session and plugin manager, so that user actions
 * anywhere in the UI reach handlers on this form. WireEvents only subscribes and never
 * unsubscribes, and several groups of subscriptions depend on FeatureFlags.Options values read at
 * the moment it runs. Many sources share one handler, such as HandleEditEntities,
 * OnSelectionChanged or OnRequestGoToDefinition, so the form reacts the same way whichever panel
 * raised the event. OpenCurrentFile is the one handler defined here; it writes the current file
 * when the diagram selection panel's context changes.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;
using Tordaza.BowTieXP.Data.UI;
using System;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static reference to a form of this class; only code inside the class can assign it,
        /// while any code can read it.
        /// </summary>
        public static MainForm2 Instance { get; private set; }
        /// <summary>
        /// Each += adds a delegate without checking for an earlier one, so calling this method
        /// twice would make every handler run twice per event; it also reads each panel's Instance,
        /// so those singletons must exist before it runs.
        /// </summary>
        private void WireEvents()
        {
            // Undo and redo menus are refreshed whenever the command stacks change, and clipboard
            // changes trigger a refresh routed through RefreshOnUiThread.
            CommandManager.Inst.StacksChanged += UpdateUndoRedoMenus;
            EntityClipboard.Inst.ClipboardChanged += RefreshOnUiThread;

            CaseFileTreePanel.Instance.RequestEditEntities += HandleEditEntities;
            EntityTreePanel.Instance.RequestEditEntities += HandleEditEntities;
            BowTieDiagramView.Instance.RequestEditEntities += HandleEditEntities;
            BowTieDiagramView.Instance.RequestGoToDefinition += OnRequestGoToDefinition;
            TreePanel.Instance.RequestEditEntities += HandleEditEntities;
            GraphPanel.Instance.RequestEditEntities += HandleEditEntities;
            TablePanel.Instance.RequestEditEntities += HandleEditEntities;
            // Incident and timeline controls feed the shared edit handler only when the runtime
            // flag is set at wiring time; a flag changed later does not add or remove these
            // subscriptions.
            if (FeatureFlags.Options.IsRuntime)
            {
                IncidentDiagramEvents.Instance.RequestEditEntities += HandleEditEntities;
                TimelineDiagramControl.Instance.RequestEditEntities += HandleEditEntities;
            }
            GraphPanel.Instance.RequestGoToDefinition += OnRequestGoToDefinition;
            GraphPanel.Instance.RequestOverviewReport += OnRequestOverviewReport;
            TablePanel.Instance.RequestGoToDefinition += OnRequestGoToDefinition;
            BowTieTreeControl.Instance.RequestGoToDefinition += OnRequestGoToDefinition;
            EntityEditorForm.RequestGoToDefinition += OnRequestGoToDefinition;
            // Every panel's SelectionChanged goes to the same OnSelectionChanged handler, so
            // selection in any view updates the form through one path.
            CaseFileTreePanel.Instance.SelectionChanged += OnSelectionChanged;
            GraphPanel.Instance.SelectionChanged += OnSelectionChanged;
            DpiAnchor.Instance.SelectionChanged += OnSelectionChanged;
            EntityEditorHostControl.Instance.SelectionChanged += OnSelectionChanged;
            TreePanel.Instance.SelectionChanged += OnSelectionChanged;
            OverviewPanel.Instance.SelectionChanged += OnSelectionChanged;
            BowTieDiagramView.Instance.SelectionChanged += OnSelectionChanged;
            DiagramHost.ReportMethods.SelectionChanged += OnSelectionChanged;
            EntityTreePanel.Instance.SelectionChanged += OnSelectionChanged;
            TablePanel.Instance.SelectionChanged += OnSelectionChanged;
            if (FeatureFlags.Options.IsRuntime)
            {
                IncidentDiagramEvents.Instance.SelectionChanged += OnSelectionChanged;
                TimelineDiagramControl.Instance.SelectionChanged += OnSelectionChanged;
            }
            // Tree control, spreadsheet and unplaced-items selection are each wired only when
            // their own feature flag is on.
            if (FeatureFlags.Options.ShowTreeControl) BowTieTreeControl.Instance.SelectionChanged += OnSelectionChanged;
            if (FeatureFlags.Options.SpreadsheetEnabled) SpreadsheetPanel.Instance.SelectionChanged += OnSelectionChanged;
            if (FeatureFlags.Options.ShowUnplacedItems) UnplacedItemsPad.Instance.SelectionChanged += OnSelectionChanged;
            // The diagram view's SelectionChanged now has two handlers; with the default event
            // implementation they run in subscription order, so OnSelectionChanged runs before
            // UpdateDiagramState.
            BowTieDiagramView.Instance.SelectionChanged += UpdateDiagramState;
            if (FeatureFlags.Options.IsRuntime)
            {
                IncidentDiagramEvents.Instance.IncidentDiagramChanged += UpdateBscatMenuState;
                TimelineDiagramControl.Instance.DiagramChanged += UpdateTimelineMenuState;
                DiagramSelectionPanel.Instance.SelectionChanged += OnSelectionChanged;
                DiagramSelectionPanel.Instance.AddNewEntityRequested += HandleAddNewEntity;
                DiagramSelectionPanel.Instance.EditEntitiesRequested += HandleEditEntities;
                // EditEntitiesAltRequested is routed to the delete handler rather than to the edit
                // handler.
                DiagramSelectionPanel.Instance.EditEntitiesAltRequested += HandleDeleteEntities;
                DiagramSelectionPanel.Instance.GoToDefinitionRequested += OnRequestGoToDefinition;
                DiagramSelectionPanel.Instance.EntitySelectorRequested += HandleFileDialogRequest;
                // A context change in the diagram selection panel triggers OpenCurrentFile,
                // defined below.
                DiagramSelectionPanel.Instance.ContextChanged += OpenCurrentFile;
                DiagramSelectionPanel.Instance.ReportRequested += HandleNewFileRequest;
                DiagramSelectionPanel.Instance.ReportLoad += HandleMetaDataRequest;
                DiagramSelectionPanel.Instance.ActionsReportRequested += HandleReportActions;
            }
            SpellingSettingsHost.Instance.DictionaryFileChanged += OnDictionaryFileChanged;
            EntityEditorHostControl.Instance.StateChanged += UpdateStatusLabel;
            EntityTreePanel.Instance.EntityListChanged += UpdateListViewStatus;
            CaseFileTreePanel.Instance.ListChanged += OnListViewExport;
            BowTieTreeControl.Instance.SelectionChanged2 += OnTreeSelectionChanged;
            DiagramHost.ReportMethods.EntitySelected += OnEntitySelected;
            DiagramHost.ReportMethods.FocusDiagramRequested += OnFocusDiagramRequested;
            CaseDiffDialog.Instance.CaseFileSelected += OpenCaseFile;
            EntityClipboard.Inst.RequestPasteSpecial += HandlePasteSpecial;
            UnplacedItemsPad.Instance.ItemStateRequested += HandleOpenDialogMode;
            UnplacedItemsPad.Instance.ListChanged += HandleReportRequest;
            BowTieDiagramView.Instance.Changed += HandleRefresh;
            ScrollPanel.Instance.ScrollPositionChanged += OnScrollPositionChanged;
            EntityEditor2.Instance.EntityRemoved += NavigateToEntity;
            EntityEditor2.Instance.EntityChanged += EditEntityProperties;
            EntityEditor2.Instance.SelectionChanged += ProcessSelection;
            // AttachDragDrop is applied to the six always-present views; the incident and timeline
            // controls receive it later, and only under the runtime flag.
            AttachDragDrop(CaseFileTreePanel.Instance);
            AttachDragDrop(EntityTreePanel.Instance);
            AttachDragDrop(TreePanel.Instance);
            AttachDragDrop(GraphPanel.Instance);
            AttachDragDrop(TablePanel.Instance);
            AttachDragDrop(BowTieDiagramView.Instance);
            // Item drags from the diagram view go straight to the shared DragDropHandler singleton
            // rather than to a handler on this form.
            BowTieDiagramView.Instance.ItemDrag += DragDropHandler.Instance.OnItemDrag;
            BowTieDiagramView.Instance.EditModeEntered += OnEditModeEntered;
            BowTieDiagramView.Instance.EditModeExited += OnEditModeExited;
            // Edit-mode events of the incident and timeline controls are subscribed here without
            // the runtime check used for their other events; the timeline uses EditingStarted and
            // EditingEnded but shares the same two handlers.
            IncidentDiagramEvents.Instance.EditModeEntered += OnEditModeEntered;
            IncidentDiagramEvents.Instance.EditModeExited += OnEditModeExited;
            TimelineDiagramControl.Instance.EditingStarted += OnEditModeEntered;
            TimelineDiagramControl.Instance.EditingEnded += OnEditModeExited;
            if (FeatureFlags.Options.IsRuntime)
            {
                AttachDragDrop(IncidentDiagramEvents.Instance);
                IncidentDiagramEvents.Instance.ItemDrag += DragDropHandler.Instance.OnItemDrag;
                AttachDragDrop(TimelineDiagramControl.Instance);
                TimelineDiagramControl.Instance.ItemDrag += DragDropHandler.Instance.OnItemDrag;
                TimelineDiagramControl.Instance.CloseRequested += OnTimelineCloseRequested;
            }
            // The unplaced-items pad gets its drag events wired one by one to DragDropHandler
            // instead of going through AttachDragDrop.
            UnplacedItemsPad.Instance.ItemDrag += DragDropHandler.Instance.OnItemDrag;
            UnplacedItemsPad.Instance.DragDrop += DragDropHandler.Instance.OnDragDrop;
            UnplacedItemsPad.Instance.DragEnter += DragDropHandler.Instance.OnDragEnter;
            UnplacedItemsPad.Instance.DragLeave += DragDropHandler.Instance.OnDragLeave;
            UnplacedItemsPad.Instance.DragOver += DragDropHandler.Instance.OnDragOver;
            BowTieReportSectionBase.StatusMessage += OnStatusMessage;
            IncidentForm.Instance.Changed += OnIncidentFormChanged;
            // Report logging is switched on once during wiring when the flag is set; nothing here
            // switches it off.
            if (FeatureFlags.Options.EnableReportLogging) BowTieReportSectionBase.LoggingEnabled = true;
            Config.Inst.SetStatusBarRequest += OnSetStatusBarRequest;
            // The three command-manager events mark the start of a transaction, the point just
            // before it ends, and its end, each with its own handler.
            CommandManager.Inst.TransactionBegun += OnTransactionBegun;
            CommandManager.Inst.BeforeTransactionEnded += OnBeforeTransactionEnded;
            CommandManager.Inst.TransactionEnded += OnTransactionEnded;
            DisplayOptionsAutoAdapter.Inst.SuggestionsAvailable += OnSuggestionsAvailable;
            DisplayOptionsAutoAdapter.Inst.SuggestShowActions += OnSuggestShowActions;
            SpreadsheetPanel.Instance.ValuesChanged += OnSpreadsheetValuesChanged;
            BowTieDiagramView.Instance.DisplayChanged += OnDiagramDisplayChanged;
            // Requests coming from EntityActionService reuse the same edit and entity-selector
            // handlers that the panels use.
            EntityActionService.EntityActionRequested += HandleEditEntities;
            EntityActionService.EntitySelectorRequested += HandleFileDialogRequest;
            EntityActionService.FillOutReportRequested += ShowFillOutReport;
            BowTieDiagramView.Instance.ViewLayoutChanged += OnDiagramLayoutChanged;
            CurrentSession.EntityUrls.ValidationRequested += ValidateSpecAndRepo;
            CurrentSession.EntityUrls.ClosingRequested += ConfirmClosing;
            // Additions to and removals from the locally stored files collection share one
            // handler, so it reacts the same way to either change.
            CurrentSession.EntityUrls.LocallyStoredFiles.ItemAdded += OnCollectionModified;
            CurrentSession.EntityUrls.LocallyStoredFiles.ItemRemoved += OnCollectionModified;
            // Plugin requests for navigation, editing, quality checks, audit images, exception
            // saving and activation checks are all answered by this form; installation changes
            // reuse the configuration-change handler.
            PluginManager.Inst.RequestGotoDefinition += OnPluginGotoDefinition;
            PluginManager.Inst.RequestEditEntity += OnPluginEditEntity;
            PluginManager.Inst.RequestShowQualityCheck += OnPluginShowQualityCheck;
            PluginManager.Inst.RequestCreateAuditImage += OnPluginCreateAuditImage;
            PluginManager.Inst.SaveExceptionRequest += OnPluginSaveException;
            PluginManager.Inst.ActivationCheckRequest += OnPluginActivationCheck;
            PluginManager.Inst.InstallationChanged += HandleConfigChanged;
        }
        private void OpenCurrentFile(object sender, EventArgs e)
        {
            // Nothing is written when no file is current; otherwise a new IncidentDiagramWriter is
            // built for the current file and executed on every context change.
            if (Config.Inst.CurrentFile != null) new IncidentDiagramWriter(Config.Inst.CurrentFile).Execute();
        }
    }
}
