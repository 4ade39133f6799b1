/*
 * Shows one IncidentDiagram as a grid built by a ColumnLayout, with timeline columns across,
 * actors down and timeline events in the cells, and keeps it in step with edits made anywhere in
 * the case file. A single lazily created instance is used; its constructor builds the grid,
 * animator, three drop indicators and three add handles before any toolbar or settings code reads
 * them. Assigning Diagram subscribes to the diagram, its columns, events and actions, and almost
 * every change ends in RequestRefresh, which either rebuilds at once through UpdateDiagram or sets
 * _refreshPending until OnActivatedRefresh replays it. Mouse moves and drags pick one active drop
 * indicator, and OnSelectionMoved and GetDragTargetPosition read it to decide where a moved or
 * dropped item goes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;

using Northwoods.Go;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Data.Incidents;

using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Shows an incident diagram as a timeline grid of columns, actors and timeline events
    /// </summary>
    public sealed partial class TimelineDiagramControl : BaseDiagramForm
    {
        /// <summary>
        /// Layout that fills the document, answers hit tests and gives cell geometry; assign it
        /// only through Grid so the base class's DiagramView stays the same object.
        /// </summary>
        private ColumnLayout _grid;
        /// <summary>
        /// Set only through Animator, which also hands the same manager to the base class as
        /// CurrentAnimationManager.
        /// </summary>
        private SecondaryAnimationManager _animator;
        /// <summary>
        /// Drop indicator for timeline events, whose placement says inside, before or after the
        /// target cell.
        /// </summary>
        private InsertionMarker _eventMarker;
        /// <summary>
        /// Drop indicator used while timeline actor rows are dragged.
        /// </summary>
        private TimelineIndicator _actorIndicator;
        /// <summary>
        /// Drop indicator used while timeline columns are dragged.
        /// </summary>
        private DropIndicator _columnIndicator;
        /// <summary>
        /// The one instance, created on the first read of Instance and kept for the life of the
        /// program.
        /// </summary>
        private static TimelineDiagramControl _instance;
        /// <summary>
        /// Menu supplied from outside; while it is null, ShowEntityContextMenu shows nothing.
        /// </summary>
        private ContextMenuStrip _entityContextMenuStrip;

        /// <summary>
        /// While true, mouse moves show drop indicators instead of add handles, and ProcessCmdKey
        /// swallows every key except Escape.
        /// </summary>
        private bool _isEditing = false;
        /// <summary>
        /// Exposed through EntityNodes; in this class it is only cleared, in ResetDiagram.
        /// </summary>
        private List<DiagramItem> _entityNodes = null;
        /// <summary>
        /// Result of the previous clipboard check, so OnClipboardChanged can rebuild both when
        /// graphable entities enter the cut set and when they leave it.
        /// </summary>
        private bool _hadCutGraphableEntities = false;
        /// <summary>
        /// Which of the three indicators drives the current drag, or null; GetDragTargetPosition
        /// and OnSelectionMoved read its placement and target cell.
        /// </summary>
        private IDropIndicator _activeDropIndicator = null;
        /// <summary>
        /// Set while the base class ignores diagram changes, so OnActivatedRefresh can re-enable
        /// the toolbar later.
        /// </summary>
        private bool _toolbarUpdatePending = false;
        /// <summary>
        /// Set by RequestRefresh while changes are ignored; OnActivatedRefresh turns it into one
        /// rebuild.
        /// </summary>
        private bool _refreshPending = false;
        /// <summary>
        /// True between OnSelectionSuspended and OnSelectionResumed; selection events arriving then
        /// are dropped.
        /// </summary>
        private bool _selectionSuspended = false;

        /// <summary>
        /// Backing field for Diagram; change it through the property so event subscriptions follow
        /// the diagram.
        /// </summary>
        private IncidentDiagram _incidentDiagram = null;

        /// <summary>
        /// The entity types this control tracks; every test uses Array.IndexOf on the exact runtime
        /// type, so a subclass of one of these types does not match.
        /// </summary>
        private Type[] _dragAcceptedTypes = { typeof(TimelineActor), typeof(TimelineEvent), typeof(TimelineColumn), typeof(Tordaza.BowTieXP.Data.Action) };

        /// <summary>
        /// Hovered cell as X = column index and Y = actor row index, negative when the mouse is off
        /// the grid; also the cell the add-event handle creates into.
        /// </summary>
        private Point _selectedActorAndColumnPositionForProperties = Point.Empty;
        /// <summary>
        /// Each add handle is built with the method it calls, and is positioned and shown by
        /// OnViewMouseMove.
        /// </summary>
        private ActionHandle _addEventHandle = null;

        /// <summary>
        /// Insert index shared by the column handle and the actor handle; OnViewMouseMove sets it
        /// to a column index or a row index depending on which header the mouse is in.
        /// </summary>
        private int _addNewColumnIndex = -1;

        private ActionHandle _addColumnHandle = null;
        private ActionHandle _addActorHandle = null;

        ///<summary > Constructor, all normal stuff in InitializeComponent </summary>
        private TimelineDiagramControl()
        {

            // Creates the toolbar items that every later step writes to.
            InitializeComponent();
            // Must run before ApplySettingsToToolbar, which writes Animator.Enabled and would fail
            // while the animator is still null.
            HookupHandlers();
            ApplySettingsToToolbar();
            // Both DPI arguments are the current device DPI, so icons are rendered once for the
            // starting scale.
            RescaleToolStripIcons(this.GetDeviceDpi(), this.GetDeviceDpi());
            // Registers under this.Name, which InitializeComponent has just set.
            RegisterToolStrip();

            // Any settings change re-applies toolbar state; the subscription lasts as long as the
            // single instance.
            ApplicationSettings.Instance.SettingsChanged += delegate(object sender, EventArgs args) { ApplySettingsToToolbar(); };
        }

        /// <summary>
        /// Keeps the local field and the base class's DiagramView pointing at the same layout.
        /// </summary>
        private ColumnLayout Grid
        {
            get
            {
                return _grid;
            }
            set
            {
                _grid = value;
                DiagramView = value;
            }
        }

        /// <summary>
        /// Keeps the local field and the base class's CurrentAnimationManager pointing at the same
        /// manager.
        /// </summary>
        private SecondaryAnimationManager Animator
        {
            get
            {
                return _animator;
            }
            set
            {
                _animator = value;
                CurrentAnimationManager = value;
            }
        }

        /// <summary>
        /// Lazily creates the single instance on first access; later reads return the same object.
        /// </summary>
        public static TimelineDiagramControl Instance
        {
            get
            {
                if (_instance == null) _instance = new TimelineDiagramControl();
                return _instance;
            }
        }

        /// <summary>
        /// This control never shows the base class's navigator.
        /// </summary>
        public override bool ShowsNavigator
        {
            get { return false; }
        }

        /// <summary>
        /// True with no grid or a read-only grid; it gates view permissions, drop markers, the add
        /// handles and the column lookup.
        /// </summary>
        internal bool IsUpdateSuspended
        {
            get
            {
                if (Grid == null) return true;
                else return Grid.IsReadOnly;
            }
        }

        /// <summary>
        /// Events fire only on a real change; switching off hides all three indicators before
        /// EditingEnded is raised.
        /// </summary>
        internal bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (value != _isEditing)
                {
                    _isEditing = value;
                    if (!_isEditing)
                    {
                        _eventMarker.Visible = false;
                        _actorIndicator.Visible = false;
                        _columnIndicator.Visible = false;
                    }
                    if (_isEditing) OnEditingStarted(); else OnEditingEnded();
                }
                // These run on every assignment, even of an unchanged value, so visible indicators
                // are redrawn while editing continues.
                if (_isEditing && _eventMarker.Visible) _eventMarker.InvalidateViews();
                if (_isEditing && _actorIndicator.Visible) _actorIndicator.InvalidateViews();
                if (_isEditing && _columnIndicator.Visible) _columnIndicator.InvalidateViews();
            }
        }

        /// <summary>
        /// Read and written from outside; this class only clears the list when the diagram is
        /// reset.
        /// </summary>
        internal List<DiagramItem> EntityNodes
        {
            get { return _entityNodes; }
            set { _entityNodes = value; }
        }

        /// <summary>
        /// Raised by OnEditingStarted when IsEditing turns true.
        /// </summary>
        public event EventHandler EditingStarted;

        /// <summary>
        /// Fires with a fresh EventArgs and does nothing when no handler is attached.
        /// </summary>
        public void OnEditingStarted()
        {
            if (EditingStarted != null) EditingStarted(this, new EventArgs());
        }

        /// <summary>
        /// Raised by OnEditingEnded after the indicators have been hidden.
        /// </summary>
        public event EventHandler EditingEnded;

        public void OnEditingEnded()
        {
            if (EditingEnded != null) EditingEnded(this, new EventArgs());
        }

        /// <summary>
        /// Plain accessor; the menu is shown at the mouse position by ShowEntityContextMenu.
        /// </summary>
        public ContextMenuStrip EntityContextMenuStrip
        {
            get { return _entityContextMenuStrip; }
            set { _entityContextMenuStrip = value; }
        }

        /// <summary>
        /// Forwards to the animator; ApplySettingsToToolbar overwrites it from the stored setting
        /// whenever settings change.
        /// </summary>
        public bool AnimationsEnabled
        {
            get { return Animator.Enabled; }
            set { Animator.Enabled = value; }
        }

        #region setup
        /// <summary>
        /// The grid is created first because every indicator and handle is constructed with it; the
        /// animator is the shared SecondaryAnimationManager instance.
        /// </summary>
        private void HookupHandlers()
        {
            View.BringToFront();
            Grid = new ColumnLayout();
            Animator = SecondaryAnimationManager.Instance;

            _eventMarker = new InsertionMarker(Grid, this);
            _eventMarker.Visible = false;
            _actorIndicator = new TimelineIndicator(Grid, this);
            _actorIndicator.Visible = false;
            _columnIndicator = new DropIndicator(Grid, this);
            _columnIndicator.Visible = false;

            // View property changes re-pin frozen headers; resizes rebuild the diagram.
            View.PropertyChanged += new PropertyChangedEventHandler(OnViewPropertyChanged);
            this.SizeChanged += new EventHandler(OnSizeChanged);

            _addEventHandle = new ActionHandle(Grid, AddTimelineEventAtHoverCell);
            _addActorHandle = new ActionHandle(Grid, AddTimelineActorAtInsertIndex);
            _addColumnHandle = new ActionHandle(Grid, AddTimelineColumnAtInsertIndex);

            // The selection-moved handler applies a drag move; the mouse-move handler places
            // indicators and add handles.
            View.SelectionMoved += new EventHandler(OnSelectionMoved);
            View.MouseMove += new MouseEventHandler(OnViewMouseMove);
            // Runs once the grid exists, because IsUpdateSuspended reads it.
            UpdateViewPermissions();

            // The cast assumes the view has a GoToolContext; its SingleSelection flag is switched
            // off.
            GoToolContext contextTool = (GoToolContext)View.FindMouseTool(typeof(GoToolContext));
            contextTool.SingleSelection = false;

            EntityClipboard.Inst.ClipboardChanged += new EventHandler(OnClipboardChanged);
            // No diagram is set yet, so this leaves every diagram-dependent button disabled.
            EnableToolStrip();
        }

        /// <summary>
        /// Registered under the control's name so the toolbar can be found from elsewhere.
        /// </summary>
        private void RegisterToolStrip()
        {
            ToolStripRegistry.Instance.RegisterToolStrip(this.Name, cToolStrip1);
        }

        /// <summary>
        /// Base rescaling runs first, then the toolbar icons are re-rendered.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            RescaleToolStripIcons(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// The DPI arguments are not used; every toolbar icon in the flow panel is re-rendered.
        /// </summary>
        private void RescaleToolStripIcons(int deviceDpiOld, int deviceDpiNew)
        {
            DpiTools.RenderToolStripIcons(cFlowLayoutPanel1);
        }

        /// <summary>
        /// Copies stored settings into the four toggle buttons, the animator and the base class's
        /// render, scroll, zoom and grid behaviour.
        /// </summary>
        private void ApplySettingsToToolbar()
        {
            cbtnTooltips.Checked = ApplicationSettings.Instance.ShowTooltips;
            cbtnTimelineActorSShowAllOrJustInUse.Checked = ApplicationSettings.Instance.ShowAllTimelineActors;
            cbtnShowAnimations.Checked = ApplicationSettings.Instance.AnimationsEnabled;
            cbtnFreezeHeaders.Checked = ApplicationSettings.Instance.FreezeHeaders;
            Animator.Enabled = ApplicationSettings.Instance.AnimationsEnabled;
            RenderQuality = ApplicationSettings.Instance.RenderQuality;
            ScrollBehavior = ApplicationSettings.Instance.ScrollBehavior;
            ZoomBehavior = ApplicationSettings.Instance.ZoomBehavior;
            GridBehavior = ApplicationSettings.Instance.GridBehavior;
        }

        /// <summary>
        /// Moving and live dragging are allowed only while the grid is writable; a read-only or
        /// missing grid turns all three off.
        /// </summary>
        private void UpdateViewPermissions()
        {
            if (!IsUpdateSuspended)
            {
                View.AllowMove = true;
                View.DragRoutesRealtime = true;
                View.DragsRealtime = true;
            }
            else
            {
                View.AllowMove = false;
                View.DragRoutesRealtime = false;
                View.DragsRealtime = false;
            }
        }
        #endregion

        /// <summary>
        /// A resize rebuilds, and FitToContent then recomputes the document size.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Acts only with frozen headers and when the property name equals one of two resource
        /// strings.
        /// </summary>
        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Grid == null) return;

            if (ApplicationSettings.Instance.FreezeHeaders &&
                (e.PropertyName == StringTable.GetResourceString(244495) || e.PropertyName == StringTable.GetResourceString(244512)))
            {
                // Hidden because their positions were computed for the previous scroll position.
                if (_addEventHandle != null) _addEventHandle.Visible = false;
                if (_addActorHandle != null) _addActorHandle.Visible = false;
                if (_addColumnHandle != null) _addColumnHandle.Visible = false;

                // Pins column headers to the top and row headers to the left of what is visible,
                // in one batched view update.
                View.BeginUpdate();
                Grid.PositionColumnHeaders(View.Document, false, View.DocPosition.Y);
                Grid.PositionRowHeaders(View.Document, false, View.DocPosition.X);
                View.EndUpdate();
            }
        }

        /// <summary>
        /// Example: cutting a node sets the flag and rebuilds; a later clipboard change with no cut
        /// graphable entities still rebuilds, because the previous flag was true, and then stores
        /// false. Changes with none before and none after do nothing.
        /// </summary>
        private void OnClipboardChanged(object sender, EventArgs e)
        {
            bool hasCutGraphableEntities = false;
            foreach (SelectedEntity cutEntity in EntityClipboard.Inst.CutEntities)
            {
                if (cutEntity.Entity is GraphableEntity)
                    hasCutGraphableEntities = true;
            }

            if (_hadCutGraphableEntities || hasCutGraphableEntities)
                RequestRefresh();
            _hadCutGraphableEntities = hasCutGraphableEntities;
        }

        /// <summary>
        /// Ignored while the grid is read-only; otherwise ends editing, reattaches entity-layer
        /// items to the document and applies the move at the indicator's target.
        /// </summary>
        private void OnSelectionMoved(object sender, EventArgs e)
        {
            if (IsUpdateSuspended) return;

            // The setter hides the indicators but leaves _activeDropIndicator set, so its
            // placement and target are still read below.
            IsEditing = false;
            foreach (DiagramItem item in EntityLayer)
                item.AttachToDocument(View.Document);

            if (_activeDropIndicator != null)
            {
                DropPlacement placement = _activeDropIndicator.Placement;
                int targetX = _activeDropIndicator.TargetX;
                int targetY = _activeDropIndicator.TargetY;
                // With placement None, nothing is moved and the diagram is only rebuilt.
                if (placement != DropPlacement.None)
                    Grid.MoveSelection(placement, targetX, targetY);
            }
            // Cleared before the rebuild so a later move does not reuse a stale target.
            _activeDropIndicator = null;
            RequestRefresh();
        }

        #region Drag & Drop
        /// <summary>
        /// Works out where the current drag would drop: column and row index, and whether a new cell is inserted
        /// </summary>
        public void GetDragTargetPosition(out int column, out int row, out bool insertNew)
        {
            // These defaults mean no drop target: no active indicator, or placement None.
            column = -1;
            row = -1;
            insertNew = false;

            if (_activeDropIndicator == null) return;
            if (_activeDropIndicator.Placement == DropPlacement.None) return;

            column = _activeDropIndicator.TargetX;
            row = _activeDropIndicator.TargetY;

            // Events: Inside drops into the existing cell; Before inserts a new column at the
            // target; After inserts it one to the right. Example: target column 3 with After gives
            // column 4 and insertNew true.
            if (_activeDropIndicator == _eventMarker)
            {
                if (_activeDropIndicator.Placement == DropPlacement.Inside)
                {
                    insertNew = false;
                }
                else if (_activeDropIndicator.Placement == DropPlacement.After)
                {
                    insertNew = true;
                    column = column + 1;
                }
                else if (_activeDropIndicator.Placement == DropPlacement.Before)
                {
                    insertNew = true;
                }
            }
            else if (_activeDropIndicator == _columnIndicator)
            {
                // Columns always insert; After shifts the index by one, so target column 2 with
                // After gives 3.
                insertNew = true;
                if (_activeDropIndicator.Placement == DropPlacement.After) column = column + 1;
            }
            else if (_activeDropIndicator == _actorIndicator)
            {
                // Actors always insert; After moves down one row, clamped to the actor count.
                // Example: 5 actors, target row 5 with After gives 6, clamped to 5, which appends
                // at the end.
                insertNew = true;
                if (_activeDropIndicator.Placement == DropPlacement.After) row = row + 1;
                if (row > _incidentDiagram.TimelineActors.Count)
                    row = _incidentDiagram.TimelineActors.Count;
            }
        }

        /// <summary>
        /// Shows the drop marker that fits the dragged type
        /// </summary>
        public void ShowDropMarkers(Type type)
        {
            // Does nothing while read-only; otherwise only the indicator for the dragged type
            // becomes active and the others are hidden.
            if (IsUpdateSuspended) return;

            bool isColumn = false;
            bool isActor = false;
            bool isEvent = false;
            _activeDropIndicator = null;

            // An Action or any other type matches none of the three, so every indicator is hidden
            // and none is active.
            if (type == typeof(TimelineActor)) isActor = true;
            else if (type == typeof(TimelineColumn)) isColumn = true;
            else if (type == typeof(TimelineEvent)) isEvent = true;

            if (isColumn)
            {
                // Matching shapes are collected first and removed afterwards, because removing
                // inside the foreach would change the selection while it is being enumerated.
                List<GoObject> columnShapes = new List<GoObject>();
                foreach (GoObject selectedObject in View.Selection)
                {
                    if (selectedObject is TimelineColumnShape) columnShapes.Add(selectedObject);
                }
                foreach (GoObject columnShape in columnShapes)
                    View.Selection.Remove(columnShape);

                // Becomes the indicator that GetDragTargetPosition and OnSelectionMoved read.
                _activeDropIndicator = _columnIndicator;
                _columnIndicator.HighlightSelection();
            }
            else _columnIndicator.HideIndicator();

            if (isActor)
            {
                List<GoObject> actorShapes = new List<GoObject>();
                foreach (GoObject selectedObject in View.Selection)
                {
                    if (selectedObject is TimelineActorShape) actorShapes.Add(selectedObject);
                }
                foreach (GoObject actorShape in actorShapes)
                    View.Selection.Remove(actorShape);

                // Actor drags use the row indicator, which is updated from the current selection.
                _activeDropIndicator = _actorIndicator;
                _actorIndicator.UpdateFromSelection();
            }
            else _actorIndicator.Hide();

            if (isEvent)
            {
                // Event drags use the insertion marker, which captures the pointer.
                _eventMarker.CapturePointer();
                _activeDropIndicator = _eventMarker;
            }
            else _eventMarker.Reset();
        }
        #endregion

        /// <summary>
        /// Clearing Diagram first unsubscribes from the old diagram and empties the document before
        /// the grid is detached.
        /// </summary>
        protected override void ResetDiagram()
        {
            Diagram = null;
            Grid.ApplyLayout();
            Grid.Diagram = null;
            _eventMarker?.Reset();
            _actorIndicator?.Hide();
            _columnIndicator?.HideIndicator();
            // Reset again through the active reference, which may be any of the three indicators.
            _activeDropIndicator?.Reset();
            EntityNodes?.Clear();
            EnableToolStrip();
        }

        /// <summary>
        /// Refreshes tooltips and enabled states before the control is shown.
        /// </summary>
        protected override void OnBeforeShow()
        {
            UpdateToolbarFromConfig();
            EnableToolStrip();
        }

        /// <summary>
        /// After a reload the tooltips may use new terms, so both are refreshed.
        /// </summary>
        protected override void OnFileReloaded()
        {
            base.OnFileReloaded();
            UpdateToolbarFromConfig();
            EnableToolStrip();
        }

        /// <summary>
        /// A diagram with no timeline columns counts as empty, even if it has actors; UpdateDiagram
        /// then just clears the document.
        /// </summary>
        public override bool HasContent
        {
            get
            {
                if (Diagram == null)
                    return false;
                else if (_incidentDiagram.TimelineColumns.Count == 0)
                    return false;
                else return true;
            }
        }

        #region more events to update the diagram

        /// <summary>
        /// Override from base class - to update the diagram realtime from any edits done elsewhere
        /// </summary>
        /// <param name="entityTree">case file that gets attached</param>
        protected override void AttachCaseFile(BowTieCaseFile entityTree)
        {
            // Case-file changes to fonts, display options, user data keys and entities all lead to
            // a rebuild or a toolbar update.
            base.AttachCaseFile(entityTree);

            entityTree.TypeOrPropertyDescriptionChanged += new EventHandler(OnTypeOrPropertyDescriptionChanged);

            // Font and font-colour changes share one handler that rebuilds.
            entityTree.DefaultFontChanged += new EventHandler(OnDefaultFontChanged);
            entityTree.DefaultFontColorChanged += new EventHandler(OnDefaultFontChanged);

            entityTree.DefaultExtraInfoFontChanged += new EventHandler(OnDefaultFontChanged);
            entityTree.DefaultExtraInfoFontColorChanged += new EventHandler(OnDefaultFontChanged);

            entityTree.DisplayOptions.Changed += new EventHandler(OnDisplayOptionsChanged);

            // Every kind of user-data-key change rebuilds, since these can change what the nodes
            // display.
            entityTree.UserDataKeyRegistered += new UserDataKeysModifiedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyRenamed += new UserDataKeyRenameEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeysReordered += new UserDataKeysReorderedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyUnregistered += new UserDataKeysModifiedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyDefaultSettingsChanged += new UserDataKeysDefaultSettingsModifiedEventHandler(OnUserDataKeysChanged);

            // Additions and deletions of case-file entities drive the toolbar handlers below.
            entityTree.EntityAdded += new EntityAddedEventHandler(OnRelatedItemAddedorDeleted);
            entityTree.EntityDeleted += new EntityDeletedEventHandler(OnRelatedItemAddedorDeleted);
        }

        /// <summary>
        /// Here for when a new hazard is added to the file - to allow the toolbar to be updated correctly
        /// </summary>
        void OnRelatedItemAddedorDeleted(object sender, EntityAddedEventArgs e)
        {
            // While changes are ignored, any added entity only flags a toolbar update; otherwise
            // only an added Hazard re-enables the toolbar.
            if (IgnoreDiagramChangedEvents)
            {
                _toolbarUpdatePending = true;
            }
            else
            {
                if (e.AddedEntity is Hazard)
                {
                    EnableToolStrip();
                }
            }
        }

        /// <summary>
        /// Same rule for deletions: flagged while changes are ignored, otherwise only a deleted
        /// Hazard updates the toolbar.
        /// </summary>
        void OnRelatedItemAddedorDeleted(object sender, EntityDeletedEventArgs e)
        {
            if (IgnoreDiagramChangedEvents)
            {
                _toolbarUpdatePending = true;
            }
            else
            {
                if (e.DeletedEntity is Hazard)
                {
                    EnableToolStrip();
                }
            }
        }

        /// <summary>
        /// Removal with a newly built delegate works because delegates with the same target and
        /// method compare equal.
        /// </summary>
        protected override void DetachCaseFile(BowTieCaseFile entityTree)
        {
            base.DetachCaseFile(entityTree);

            entityTree.DefaultFontChanged -= new EventHandler(OnDefaultFontChanged);
            entityTree.DefaultFontColorChanged -= new EventHandler(OnDefaultFontChanged);

            entityTree.DefaultExtraInfoFontChanged -= new EventHandler(OnDefaultFontChanged);
            entityTree.DefaultExtraInfoFontColorChanged -= new EventHandler(OnDefaultFontChanged);

            entityTree.DisplayOptions.Changed -= new EventHandler(OnDisplayOptionsChanged);

            entityTree.UserDataKeyRegistered -= new UserDataKeysModifiedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyRenamed -= new UserDataKeyRenameEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeysReordered -= new UserDataKeysReorderedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyUnregistered -= new UserDataKeysModifiedEventHandler(OnUserDataKeysChanged);
            entityTree.UserDataKeyDefaultSettingsChanged -= new UserDataKeysDefaultSettingsModifiedEventHandler(OnUserDataKeysChanged);

            entityTree.EntityAdded -= new EntityAddedEventHandler(OnRelatedItemAddedorDeleted);
            entityTree.EntityDeleted -= new EntityDeletedEventHandler(OnRelatedItemAddedorDeleted);
        }

        /// <summary>
        /// Any default font or colour change rebuilds the diagram.
        /// </summary>
        void OnDefaultFontChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// The selection is cleared before the rebuild, so no selection is carried over into it.
        /// </summary>
        void OnDisplayOptionsChanged(object sender, EventArgs e)
        {
            DiagramView.ClearSelection();
            RequestRefresh();
        }

        void OnUserDataKeysChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Each flag is cleared before acting on it, so a refresh that is deferred again sets it
        /// anew instead of being lost.
        /// </summary>
        protected override void OnActivatedRefresh(object sender, EventArgs e)
        {
            base.OnActivatedRefresh(sender, e);

            if (_refreshPending)
            {
                _refreshPending = false;
                RequestRefresh();
            }

            if (_toolbarUpdatePending)
            {
                _toolbarUpdatePending = false;
                EnableToolStrip();
            }
        }

        /// <summary>
        /// Type names may appear in tooltips, so they are rebuilt.
        /// </summary>
        void OnTypeOrPropertyDescriptionChanged(object sender, EventArgs e)
        {
            UpdateToolbarFromConfig();
        }

        #endregion

        #region overrides

        /// <summary>
        /// Without an open file the tooltips are left unchanged; ToTerm passes texts through the
        /// file's terms.
        /// </summary>
        private void UpdateToolbarFromConfig()
        {
            // exit if no file
            if (ActiveBowTieCaseFile == null) return;

            cbtnAddAction.ToolTipText = ActiveBowTieCaseFile.ToTerm(StringTable.GetResourceString(252978));
            cbtnShowAnimations.ToolTipText = DiagramStrings.BscatDiagram_EnableAnimations;
            cbtnTooltips.ToolTipText = DiagramStrings.BscatDiagram_ShowTooltips;
            cbtnCopy.ToolTipText = DiagramStrings.BscatDiagram_CopyDiagramToClipboard;
            cbtnSave.ToolTipText = DiagramStrings.BscatDiagram_SaveDiagramAs + StringTable.GetResourceString(9720);
            ccboDisplayProfiles.ToolTipText = DiagramStrings.BscatDiagram_ChooseADisplayProfile;
            cbtnChangeDisplaySettings.ToolTipText = DiagramStrings.BscatDiagram_ChangeDisplaySettings;
            cbtnManageProfiles.ToolTipText = DiagramStrings.BscatDiagram_ManageProfiles;
            cbtnRefresh.ToolTipText = DiagramStrings.BscatDiagram_Refresh;
            cbtnZoomIn.ToolTipText = DiagramStrings.BscatDiagram_ZoomIn;
            cbtnZoomOut.ToolTipText = DiagramStrings.BscatDiagram_ZoomOut;
            // This button carries the zoom-to-fit text, matching its click handler.
            cbtnZoomTo150.ToolTipText = DiagramStrings.BscatDiagram_ZoomToFit;
            cbtnEditDetails.ToolTipText = DiagramStrings.IncidentDiagramControl_EditDetails;
            cbtnZoomTo50.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo50;
            cbtnZoomTo75.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo75;
            cbtnZoomTo125.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo125;
            cbtnZoomTo100.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo100;


            cbtnImportTimelineEventsFromExcel.ToolTipText = ActiveBowTieCaseFile.ToTerm(DiagramStrings.TimelineDiagramControl_ImportTimelineEventSListFromExcel);
            cbtnTimelineActorSShowAllOrJustInUse.ToolTipText = ActiveBowTieCaseFile.ToTerm(DiagramStrings.BscatDiagram_ShowAllTimelineActorMOrOnlyThoseInUse);
            // Overwrites the tooltip set just above with one that also states the current mode.
            UpdateShowAllTimelineActorsToolTip();

            // Add-handle tooltips use the file's own description of each type.
            _addEventHandle.ToolTipText = string.Format(DiagramStrings.Diagram_AddNew0, ActiveBowTieCaseFile.GetTypeDescription(typeof(TimelineEvent)));
            _addActorHandle.ToolTipText = string.Format(DiagramStrings.Diagram_AddNew0, ActiveBowTieCaseFile.GetTypeDescription(typeof(TimelineActor)));
            _addColumnHandle.ToolTipText = string.Format(DiagramStrings.Diagram_AddNew0, ActiveBowTieCaseFile.GetTypeDescription(typeof(TimelineColumn)));
        }

        /// <summary>
        /// Only hides the button when the flag is off; nothing here shows it again.
        /// </summary>
        public void UpdateManageProfilesButton()
        {
            if (!FeatureFlags.Options.AllowProfileManagement)
            {
                HideToolStripItem(cbtnManageProfiles);
            }
        }

        /// <summary>
        /// Toolbar refresh is skipped while SuspendToolbarUpdates is set; the base handler and the
        /// SelectionChanged event always run.
        /// </summary>
        public override void OnSelectionChanged()
        {
            if (!SuspendToolbarUpdates)
            {
                EnableToolStrip();
            }
            base.OnSelectionChanged();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only DiagramItems whose entity exists, is not a null value and belongs to the case file
        /// tree are included; other selected objects are skipped, and an empty selection gives an
        /// empty context.
        /// </summary>
        public override EntitySelectionContext GetCurrentSelectionContext()
        {
            EntitySelectionContext selectionContext = new EntitySelectionContext();
            foreach (GoObject selectedObject in View.Selection)
            {
                if (selectedObject is DiagramItem)
                {
                    DiagramItem item = (DiagramItem)selectedObject;
                    Entity entity = item.Entity;
                    if (entity != null && !entity.IsNullValue && entity.IsPartOfCaseFileTree)
                    {
                        selectionContext.Add(entity, entity.ParentCollection);
                    }
                }
            }
            return selectionContext;
        }

        #endregion

        #region ContextMenuStrip

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void OnObjectDoubleClicked(object sender, GoObjectEventArgs e)
        {
            base.OnObjectDoubleClicked(sender, e);
        }

        protected override void OnObjectClicked(object sender, GoObjectEventArgs e)
        {
            //use the current selection context, which may have been computed from the selected context menu item
            EntitySelectionContext selectedEntityContextCollection = GetCurrentSelectionContext();

            // Without braces, the else pairs with the inner if, so an empty selection does nothing
            // at all.
            if (!selectedEntityContextCollection.IsEmptySelection)
                if (Config.Inst.UseInPlaceEditing && ShouldEditInPlace(e.GoObject, e.DocPoint, selectedEntityContextCollection))
                {
                    // In-place editing uses the single SelectedEntity, cast to GraphableEntity.
                    DisplayPopupEditorAtDocPosition(e.GoObject, e.DocPoint, (GraphableEntity)selectedEntityContextCollection.SelectedEntity.Entity, false);
                }
                else
                {
                    // Otherwise each selected entity is passed once, duplicates removed, to the
                    // editor.
                    List<Entity> handledItemsToEdit = new List<Entity>();

                    foreach (SelectedEntity selectedEntity in selectedEntityContextCollection.SelectedEntities)
                        if (!handledItemsToEdit.Contains(selectedEntity.Entity))
                            handledItemsToEdit.Add(selectedEntity.Entity);

                    EditGraphableEntities(handledItemsToEdit);
                }
        }

        /// <summary>
        /// The entity menu opens after the base handler has run.
        /// </summary>
        protected override void OnObjectContextRequested(object sender, GoObjectEventArgs e)
        {
            base.OnObjectContextRequested(sender, e);
            ShowEntityContextMenu();
        }

        /// <summary>
        /// Only the Apps key opens the entity menu here.
        /// </summary>
        protected override void OnKeyDownShowMenu(object sender, KeyEventArgs e)
        {
            base.OnKeyDownShowMenu(sender, e);
            if (e.KeyCode == Keys.Apps) ShowEntityContextMenu();
        }

        /// <summary>
        /// Opens at the current mouse position in view coordinates, even when triggered from the
        /// keyboard.
        /// </summary>
        private void ShowEntityContextMenu()
        {
            if (EntityContextMenuStrip != null)
            {
                Point location = View.PointToClient(Control.MousePosition);
                EntityContextMenuStrip.Show(View, location);
            }
        }

        #endregion

        /// <summary>
        /// The message stays empty unless data is shown and the grid reports columns out of order;
        /// the status message is set on every call, in red.
        /// </summary>
        private void ShowDiagramOverviewTextIfNeeded()
        {
            string message = "";
            if (ShowingData && Grid.OutOfOrderColumns.Count > 0)
            {
                message = ActiveBowTieCaseFile.ToTerm(DiagramStrings.TimelineDiagram_OneOrMoreTimelineColumnMAreNotInChronologicalOrder);
            }
            ShowStatusMessage(StringTable.GetResourceString(279302), message, Color.Red);
        }

        #region selection

        /// <summary>
        /// From here until the resume, selection change events are dropped.
        /// </summary>
        protected override void OnSelectionSuspended(object sender, EventArgs e)
        {
            _selectionSuspended = true;
        }

        /// <summary>
        /// One update catches up with every change dropped while suspended.
        /// </summary>
        protected override void OnSelectionResumed(object sender, EventArgs e)
        {
            _selectionSuspended = false;
            OnSelectionChanged();
        }

        /// <summary>
        /// While selection is suspended, changes are ignored; OnSelectionResumed catches up with one
        /// update.
        /// </summary>
        protected override void OnGoSelectionChanging(object sender, GoSelectionEventArgs e)
        {
            if (_selectionSuspended) return;
            OnSelectionChanged();
        }

        /// <summary>
        /// Handled the same way as OnGoSelectionChanging.
        /// </summary>
        protected override void OnGoSelectionChanged(object sender, GoSelectionEventArgs e)
        {
            if (_selectionSuspended) return;
            OnSelectionChanged();
        }

        /// <summary>
        /// While editing or dragging, command keys other than Escape are swallowed by returning
        /// true; Escape still reaches the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.Escape) != Keys.Escape)
            {
                if (IsEditing) return true;
                if (IsIndraggingOperation) return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Ends editing, which hides the indicators, and rebuilds to drop any partial drag state.
        /// </summary>
        protected override void OnDragCancelled()
        {
            IsEditing = false;
            RequestRefresh();
        }

        #endregion

        #region Incident Diagram references
        /// <summary>
        /// Gets or sets the incident diagram shown in this control
        /// </summary>
        public IncidentDiagram Diagram
        {
            get
            {
                return _incidentDiagram;
            }
            // Assigning the current diagram again does nothing.
            set
            {
                if (_incidentDiagram != value)
                {
                    OnDiagramChanging();

                    if (_incidentDiagram != null)
                    {
                        // Unsubscribing before the field changes means the old diagram's events
                        // never reach the new state.
                        UnregisterForIncidentDiagramEvents(_incidentDiagram);
                    }
                    _incidentDiagram = value;
                    if (_incidentDiagram != null)
                    {
                        RegisterForIncidentDiagramEvents(_incidentDiagram);
                        // Builds first, since FitToContent sets the document's top left, which the
                        // next line scrolls to.
                        UpdateDiagram();
                        // The view opens at the document's top left, where the column headers stand.
                        View.DocPosition = View.Document.TopLeft;
                    }
                    else
                    {
                        ClearDiagramData();
                        System.Console.WriteLine(StringTable.GetResourceString(279319));
                    }

                    // Runs for both a new diagram and null, then records the diagram as the file's
                    // last timeline diagram and updates the profile combo.
                    UpdateViewPermissions();
                    if (Config.Inst.CurrentFile != null) Config.Inst.CurrentFile.LastTimelineDiagram = value;
                    UpdateProfileComboFromDiagram();
                    OnDiagramChanged();
                }
            }
        }

        /// <summary>
        /// Generic child handlers go on the diagram first, then per-entity handlers on each tracked
        /// child, then diagram-specific handlers, then column handlers for existing columns.
        /// </summary>
        private void RegisterForIncidentDiagramEvents(IncidentDiagram incidentDiagram)
        {
            incidentDiagram.PropertiesChanged += new EventHandler(OnIncidentDiagramPropertiesChanged);
            incidentDiagram.Deleted += new EntityDeletedEventHandler(OnIncidentDiagramDeleted);

            incidentDiagram.CollectionReordered += new CollectionReorderedEventHandler(OnEntityCollectionReordered);
            incidentDiagram.ChildAdded += new ChildAddedEventHandler(OnEntityChildAdded);
            incidentDiagram.ChildDeleted += new ChildDeletedEventHandler(OnEntityChildDeleted);

            // Only non-linked child collections whose item type is tracked are walked;
            // OnIncidentChildEntityAdded recurses into actions and column events.
            foreach (EntityChildCollectionInfo childCollectionInfo in incidentDiagram.GetNonLinkedChildCollectionInfos())
            {
                if (Array.IndexOf(_dragAcceptedTypes, childCollectionInfo.CollectionItemType) >= 0)
                {
                    foreach (Entity entity in childCollectionInfo.Collection)
                    {
                        OnIncidentChildEntityAdded(entity, childCollectionInfo.Collection);
                    }
                }
            }

            // Together with the handlers added above, one child addition reaches both handlers,
            // and each may request a refresh.
            incidentDiagram.ChildAdded += new ChildAddedEventHandler(OnIncidentDiagramChildAdded);
            incidentDiagram.ChildDeleted += new ChildDeletedEventHandler(OnIncidentDiagramChildDeleted);

            incidentDiagram.CollectionReordered += new CollectionReorderedEventHandler(OnColumnTimelineColumnOrderChanged);   

            //  register for events from any TimelineColumns already created
            foreach (TimelineColumn column in incidentDiagram.TimelineColumns)
                RegisterForColumnEvents(column);
        }

        /// <summary>
        /// Removes the same handlers in the same order as RegisterForIncidentDiagramEvents.
        /// </summary>
        private void UnregisterForIncidentDiagramEvents(IncidentDiagram incidentDiagram)
        {
            incidentDiagram.PropertiesChanged -= new EventHandler(OnIncidentDiagramPropertiesChanged);
            incidentDiagram.Deleted -= new EntityDeletedEventHandler(OnIncidentDiagramDeleted);

            incidentDiagram.CollectionReordered -= new CollectionReorderedEventHandler(OnEntityCollectionReordered);
            incidentDiagram.ChildAdded -= new ChildAddedEventHandler(OnEntityChildAdded);
            incidentDiagram.ChildDeleted -= new ChildDeletedEventHandler(OnEntityChildDeleted);

            foreach (EntityChildCollectionInfo childCollectionInfo in incidentDiagram.GetNonLinkedChildCollectionInfos())
            {
                if (Array.IndexOf(_dragAcceptedTypes, childCollectionInfo.CollectionItemType) >= 0)
                {
                    foreach (Entity entity in childCollectionInfo.Collection)
                    {
                        OnIncidentChildEntityRemoved(entity, childCollectionInfo.Collection);
                    }
                }
            }

            incidentDiagram.ChildAdded -= new ChildAddedEventHandler(OnIncidentDiagramChildAdded);
            incidentDiagram.ChildDeleted -= new ChildDeletedEventHandler(OnIncidentDiagramChildDeleted);

            incidentDiagram.CollectionReordered -= new CollectionReorderedEventHandler(OnColumnTimelineColumnOrderChanged);

            //  remove from any TimelineColumns already created
            foreach (TimelineColumn column in incidentDiagram.TimelineColumns)
                UnregisterForColumnEvents(column);
        }

        /// <summary>
        /// Column-level handlers, then handlers for each action and timeline event in the column.
        /// </summary>
        private void RegisterForColumnEvents(TimelineColumn column)
        {
            column.PropertiesChanged += new EventHandler(OnColumnPropertiesChanged);
            column.LinkedChildPropertiesChanged += new LinkedChildPropertiesChangedEventHandler(OnColumnLinkedChildPropertiesChanged);
            column.ChildAdded += new ChildAddedEventHandler(OnColumnChildAdded);
            column.ChildDeleted += new ChildDeletedEventHandler(OnColumnChildRemoved);
            column.FontChanged += new EventHandler(OnFontChanged);
            column.CollapsedChanged += new EventHandler(OnColumnCollapsedChanged);

            foreach (Tordaza.BowTieXP.Data.Action action in column.Actions)
            {
                RegisterForActionEvents(action);
            }

            foreach (TimelineEvent timelineEvent in column.TimelineEvents)
            {
                RegisterForTimelineEventEvents(timelineEvent);
            }
        }

        /// <summary>
        /// Mirrors RegisterForColumnEvents.
        /// </summary>
        private void UnregisterForColumnEvents(TimelineColumn column)
        {
            column.PropertiesChanged -= new EventHandler(OnColumnPropertiesChanged);
            column.LinkedChildPropertiesChanged -= new LinkedChildPropertiesChangedEventHandler(OnColumnLinkedChildPropertiesChanged);
            column.ChildAdded -= new ChildAddedEventHandler(OnColumnChildAdded);
            column.ChildDeleted -= new ChildDeletedEventHandler(OnColumnChildRemoved);
            column.FontChanged -= new EventHandler(OnFontChanged);
            column.CollapsedChanged -= new EventHandler(OnColumnCollapsedChanged);

            foreach (Tordaza.BowTieXP.Data.Action action in column.Actions)
            {
                UnregisterForActionEvents(action);
            }

            foreach (TimelineEvent timelineEvent in column.TimelineEvents)
            {
                UnregisterForTimelineEventEvents(timelineEvent);
            }
        }

        /// <summary>
        /// Event-level handlers, plus a property handler on each of its actions.
        /// </summary>
        private void RegisterForTimelineEventEvents(TimelineEvent timelineEvent)
        {
            timelineEvent.PropertiesChanged += new EventHandler(OnTimelineEventPropertiesChanged);
            timelineEvent.LinkedChildPropertiesChanged += new LinkedChildPropertiesChangedEventHandler(OnTimelineEventLinkedChildPropertiesChanged);
            timelineEvent.ChildAdded += new ChildAddedEventHandler(OnTimelineEventChildAdded);
            timelineEvent.ChildDeleted += new ChildDeletedEventHandler(OnTimelineEventChildDeleted);

            timelineEvent.FontChanged += new EventHandler(OnFontChanged);

            foreach (Tordaza.BowTieXP.Data.Action action in timelineEvent.Actions)
            {
                RegisterForActionEvents(action);
            }
        }

        /// <summary>
        /// Mirrors RegisterForTimelineEventEvents.
        /// </summary>
        private void UnregisterForTimelineEventEvents(TimelineEvent timelineEvent)
        {
            timelineEvent.PropertiesChanged -= new EventHandler(OnTimelineEventPropertiesChanged);
            timelineEvent.LinkedChildPropertiesChanged -= new LinkedChildPropertiesChangedEventHandler(OnTimelineEventLinkedChildPropertiesChanged);
            timelineEvent.ChildAdded -= new ChildAddedEventHandler(OnTimelineEventChildAdded);
            timelineEvent.ChildDeleted -= new ChildDeletedEventHandler(OnTimelineEventChildDeleted);

            timelineEvent.FontChanged -= new EventHandler(OnFontChanged);

            foreach (Tordaza.BowTieXP.Data.Action action in timelineEvent.Actions)
            {
                UnregisterForActionEvents(action);
            }
        }

        /// <summary>
        /// Actions are watched only for property changes.
        /// </summary>
        private void RegisterForActionEvents(Tordaza.BowTieXP.Data.Action action)
        {
            action.PropertiesChanged += new EventHandler(OnActionPropertiesChanged);
        }

        private void UnregisterForActionEvents(Tordaza.BowTieXP.Data.Action action)
        {
            action.PropertiesChanged -= new EventHandler(OnActionPropertiesChanged);
        }

        private void OnIncidentDiagramPropertiesChanged(object sender, EventArgs e)
        {
            OnDiagramChanged();
        }

        /// <summary>
        /// Deleting the shown diagram clears the control through the Diagram setter.
        /// </summary>
        private void OnIncidentDiagramDeleted(object sender, EntityDeletedEventArgs e)
        {
            Diagram = null;
        }

        /// <summary>
        /// Only reorders of tracked item types rebuild.
        /// </summary>
        private void OnEntityCollectionReordered(object sender, CollectionReorderedEventArgs e)
        {
            if (Array.IndexOf(_dragAcceptedTypes, e.Collection.ItemType) >= 0)
                RequestRefresh();

        }

        /// <summary>
        /// Tracked entities in ordinary collections get subscribed and trigger a rebuild; link
        /// collections go to OnLinkCollectionAdded, which decides whether the owner node must
        /// redraw.
        /// </summary>
        private void OnEntityChildAdded(object sender, ChildAddedEventArgs e)
        {
            if (!Entity.IsLinkCollection(e.Collection))
            {
                if (Array.IndexOf(_dragAcceptedTypes, e.AddedEntity.GetType()) >= 0)
                {
                    OnIncidentChildEntityAdded(e.AddedEntity, e.Collection);
                    RequestRefresh();
                }
            }
            else
            {
                OnLinkCollectionAdded(e.Collection);
            }
        }

        /// <summary>
        /// The link-collection path calls the same method as additions, because it only checks how
        /// the owner displays that collection.
        /// </summary>
        private void OnEntityChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (!Entity.IsLinkCollection(e.Collection))
            {
                if (Array.IndexOf(_dragAcceptedTypes, e.DeletedEntity.GetType()) >= 0)
                {
                    OnIncidentChildEntityRemoved(e.DeletedEntity, e.Collection);
                    RequestRefresh();
                }
            }
            else
            {
                OnLinkCollectionAdded(e.Collection);
            }
        }

        /// <summary>
        /// Picks the first linked collection of the owner whose item type equals the changed
        /// entity's exact type.
        /// </summary>
        void OnLinkedChildPropertiesChanged(object sender, LinkedChildPropertiesChangedEventArgs e)
        {
            Type entityType = e.ChangedEntity.GetType();
            foreach (EntityChildCollectionInfo info in e.LinksOwner.GetLinkedChildCollectionInfos())
            {
                if (info.CollectionItemType == entityType)
                {
                    OnLinkCollectionAdded(info.Collection);
                    break;
                }
            }
        }

        /// <summary>
        /// Acts only when display options show this item type as extra info on the owner's type;
        /// then the owner's node is refreshed and a rebuild requested.
        /// </summary>
        private void OnLinkCollectionAdded(IBowTieList collection)
        {
            bool needToUpdateDiagram = false;

            DiagramDisplayOptions displayOptions = collection.Owner.OwningBowTieCaseFile.DisplayOptions;
            needToUpdateDiagram |= displayOptions.IsShowingAsExtraInfo(collection.Owner.GetType(), collection.ItemType);

            if (needToUpdateDiagram)
            {
                DiagramItem item = Grid.HitTest(collection.Owner);
                if (item != null)
                {
                    item.RefreshAll();
                    // Goes through Instance, which is the single instance of this control.
                    Instance.RequestRefresh();
                }
            }
        }

        /// <summary>
        /// Recursive: a graphable non-Action entity also subscribes its actions, and a column also
        /// subscribes its events, each of which again subscribes its actions. Example: a column
        /// with 2 events holding 1 action each subscribes the column, its own actions, 2 events and
        /// 2 actions.
        /// </summary>
        private void OnIncidentChildEntityAdded(Entity addedEntity, IBowTieList collection)
        {
            if (!Entity.IsLinkCollection(collection))
            {
                if (Array.IndexOf(_dragAcceptedTypes, addedEntity.GetType()) >= 0)
                {
                    addedEntity.Deleted += new EntityDeletedEventHandler(OnIncidentChildEntityDeleted);
                    addedEntity.PropertiesChanged += new EventHandler(OnIncidentChildEntityPropertiesChanged);
                    addedEntity.ChildAdded += new ChildAddedEventHandler(OnEntityChildAdded);
                    addedEntity.ChildDeleted += new ChildDeletedEventHandler(OnEntityChildDeleted);
                    addedEntity.LinkedChildPropertiesChanged += new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);

                    if (addedEntity is GraphableEntity && !(addedEntity is Tordaza.BowTieXP.Data.Action))
                    {
                        var graphableentity = addedEntity as GraphableEntity;
                        foreach (Tordaza.BowTieXP.Data.Action action in graphableentity.Actions)
                        {
                            OnIncidentChildEntityAdded(action, graphableentity.Actions);
                        }
                    }

                    if (addedEntity is TimelineColumn)
                    {
                        var timeline = (TimelineColumn)addedEntity;

                        foreach (TimelineEvent timelineEvent in timeline.TimelineEvents)
                        {
                            var linkedTimelineEvent = timelineEvent;
                            OnIncidentChildEntityAdded(linkedTimelineEvent, timeline.TimelineEvents);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors OnIncidentChildEntityAdded, removing the same handlers down the same tree.
        /// </summary>
        private void OnIncidentChildEntityRemoved(Entity removedEntity, IBowTieList collection)
        {
            if (!Entity.IsLinkCollection(collection))
            {
                if (Array.IndexOf(_dragAcceptedTypes, removedEntity.GetType()) >= 0)
                {
                    removedEntity.Deleted -= new EntityDeletedEventHandler(OnIncidentChildEntityDeleted);
                    removedEntity.PropertiesChanged -= new EventHandler(OnIncidentChildEntityPropertiesChanged);
                    removedEntity.ChildAdded -= new ChildAddedEventHandler(OnEntityChildAdded);
                    removedEntity.ChildDeleted -= new ChildDeletedEventHandler(OnEntityChildDeleted);
                    removedEntity.LinkedChildPropertiesChanged -= new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);

                    if (removedEntity is GraphableEntity && !(removedEntity is Tordaza.BowTieXP.Data.Action))
                    {
                        var graphableentity = removedEntity as GraphableEntity;
                        foreach (Tordaza.BowTieXP.Data.Action action in graphableentity.Actions)
                        {
                            OnIncidentChildEntityRemoved(action, graphableentity.Actions);
                        }
                    }

                    if (removedEntity is TimelineColumn)
                    {
                        var timeline = (TimelineColumn)removedEntity;
                        foreach (TimelineEvent timelineEvent in timeline.TimelineEvents)
                        {
                                OnIncidentChildEntityRemoved(timelineEvent, timeline.TimelineEvents);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The sender's node is refreshed and the diagram rebuilt; a column with no node still
        /// rebuilds, while any other sender without a node is ignored.
        /// </summary>
        void OnIncidentChildEntityPropertiesChanged(object sender, EventArgs e)
        {
            DiagramItem item = Grid.HitTest((Entity)sender);
            if (item != null)
            {
                item.RefreshAll();
                RequestRefresh();
            }
            else if (sender is TimelineColumn)
                RequestRefresh();
        }
        /// <summary>
        /// Any deletion of a tracked child rebuilds.
        /// </summary>
        void OnIncidentChildEntityDeleted(object sender, EntityDeletedEventArgs e)
        {
            RequestRefresh();
        }

        void OnColumnCollapsedChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Only reorders of timeline events rebuild here; other tracked types are handled by
        /// OnEntityCollectionReordered.
        /// </summary>
        void OnColumnTimelineColumnOrderChanged(object sender, CollectionReorderedEventArgs e)
        {
            if (e.Collection.ItemType == typeof(TimelineEvent))
            {
                RequestRefresh();
            }
        }

        /// <summary>
        /// A new column also needs column-level handlers; new actors and locations only rebuild.
        /// </summary>
        void OnIncidentDiagramChildAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is TimelineColumn)
            {
                RegisterForColumnEvents((TimelineColumn)e.AddedEntity);
                RequestRefresh();
            }
            else if (e.AddedEntity is TimelineActor)
            {
                RequestRefresh();
            }
            else if (e.AddedEntity is TimelineLocation)
            {
                RequestRefresh();
            }
        }

        /// <summary>
        /// A deleted timeline event loses its handlers; actors and locations only rebuild.
        /// </summary>
        void OnIncidentDiagramChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is TimelineEvent)
            {
                UnregisterForTimelineEventEvents((TimelineEvent)e.DeletedEntity);
                RequestRefresh();
            }
            else if (e.DeletedEntity is TimelineActor)
            {
                RequestRefresh();
            }
            else if (e.DeletedEntity is TimelineLocation)
            {
                RequestRefresh();
            }
        }

        private void OnTimelineEventPropertiesChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        private void OnColumnPropertiesChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// The two checks are independent; each deleted action or event loses its handlers and
        /// rebuilds.
        /// </summary>
        private void OnColumnChildRemoved(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is Tordaza.BowTieXP.Data.Action)
            {
                UnregisterForActionEvents((Tordaza.BowTieXP.Data.Action)e.DeletedEntity);
                RequestRefresh();
            }
            if (e.DeletedEntity is TimelineEvent)
            {
                UnregisterForTimelineEventEvents((TimelineEvent)e.DeletedEntity);
                RequestRefresh();
            }
        }

        /// <summary>
        /// Only deleted actions matter below a timeline event.
        /// </summary>
        private void OnTimelineEventChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is Tordaza.BowTieXP.Data.Action)
            {
                UnregisterForActionEvents((Tordaza.BowTieXP.Data.Action)e.DeletedEntity);
                RequestRefresh();
            }
        }

        /// <summary>
        /// New actions under an event get a property handler and a rebuild.
        /// </summary>
        private void OnTimelineEventChildAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is Tordaza.BowTieXP.Data.Action)
            {
                RegisterForActionEvents((Tordaza.BowTieXP.Data.Action)e.AddedEntity);
                RequestRefresh();
            }
        }

        /// <summary>
        /// A column can gain actions or events; each gets its handlers and a rebuild.
        /// </summary>
        private void OnColumnChildAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is Tordaza.BowTieXP.Data.Action)
            {
                RegisterForActionEvents((Tordaza.BowTieXP.Data.Action)e.AddedEntity);
                RequestRefresh();
            }
            if (e.AddedEntity is TimelineEvent)
            {
                RegisterForTimelineEventEvents((TimelineEvent)e.AddedEntity);
                RequestRefresh();
            }
        }

        private void OnTimelineEventLinkedChildPropertiesChanged(object sender, LinkedChildPropertiesChangedEventArgs e)
        {
            RequestRefresh();
        }

        private void OnColumnLinkedChildPropertiesChanged(object sender, LinkedChildPropertiesChangedEventArgs e)
        {
            RequestRefresh();
        }

        private void OnFontChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        private void OnActionPropertiesChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }

        public event DiagramChangedEventHandler DiagramChanged;

        /// <summary>
        /// The arguments carry the current Diagram, which is null after the diagram has been
        /// cleared.
        /// </summary>
        public void OnDiagramChanged()
        {
            DiagramChangedEventArgs args = new DiagramChangedEventArgs(Diagram);
            if (DiagramChanged != null) DiagramChanged(this, args);
        }

        #endregion

        #region graphable diagram

        /// <summary>
        /// Same test as HasContent, plus a check that the grid exists.
        /// </summary>
        private bool ShowingData
        {
            get
            {
                if (Grid == null)
                    return false;
                else if (_incidentDiagram == null)
                    return false;
                else if (_incidentDiagram.TimelineColumns.Count == 0)
                    return false;
                else return true;
            }
        }

        /// <summary>
        /// Rebuilds the diagram now, or once updates are allowed again
        /// </summary>
        public void RequestRefresh()
        {
            if (IgnoreDiagramChangedEvents)
            {
                _refreshPending = true;
            }
            else UpdateDiagram();
        }

        /// <summary>
        /// Empties the document, updates the status message and profile combo, then raises a
        /// selection change so the toolbar follows.
        /// </summary>
        private void ClearDiagramData()
        {
            OnDiagramChanging();
            View.BeginUpdate();
            View.Document.Clear();
            ShowDiagramOverviewTextIfNeeded();
            View.Invalidate();
            View.EndUpdate();
            UpdateProfileComboFromDiagram();
            OnSelectionChanged();
        }

        private void UpdateDiagram()
        {
            // Without content the grid is reset and the document cleared, with no changing or
            // selection notifications.
            if (!HasContent)
            {
                Grid.Reset();
                View.Document.Clear();
                return;
            }

            OnDiagramChanging();
            View.Document.BeginUpdateViews();

            // Selected entities are noted before the document is cleared, since their shapes are
            // thrown away; each item's parent collection is stored on it first.
            List<Entity> selectedEntities = new List<Entity>();
            foreach (GoObject selectedObject in View.Selection)
            {
                DiagramItem item = selectedObject as DiagramItem;
                if (item != null && item.Entity != null)
                {
                    item.BowTieList = item.Entity.ParentCollection;
                    selectedEntities.Add(item.Entity);
                }
            }

            // The indicator cache is cleared only while the action state is shown.
            if (ActiveBowTieCaseFile.DisplayOptions.ShowActionState != 0)
                EditGroupIndicator.ClearCache();

            View.Document.Clear();

            // All indicators and handles are hidden, because they refer to shapes of the old
            // document.
            _columnIndicator.HideIndicator();
            _actorIndicator.Hide();
            _eventMarker.Reset();
            if (_addEventHandle != null) _addEventHandle.Visible = false;
            if (_addActorHandle != null) _addActorHandle.Visible = false;
            if (_addColumnHandle != null) _addColumnHandle.Visible = false;

            // The grid rebuilds every shape from the diagram.
            Grid.Build(View.Document, _incidentDiagram);
                
            View.Selection.Clear();

            GoCollection selection = new GoCollection();
            // Selection is restored by entity; entities that no longer have a node in the document
            // are dropped.
            for (int i = 0; i < selectedEntities.Count; i++)
            {
                DiagramItem item = Grid.HitTest(selectedEntities[i]);
                if (item != null && item.IsInDocument)
                    selection.Add(item);
            }
            if (selection.Count > 0)
                View.Selection.AddRange(selection);

            ShowDiagramOverviewTextIfNeeded();

            FitToContent();
            UpdateProfileComboFromDiagram();

            // When animations are off the views are invalidated explicitly after the batched
            // update.
            View.Document.EndUpdateViews();
            if (!AnimationsEnabled)
                View.Document.InvalidateViews();
            // Lets the toolbar follow the restored selection.
            OnSelectionChanged();
        }

        /// <summary>
        /// The document starts at the smaller of 0 and the content's top left and gets a 50-unit
        /// margin right and below. Example: bounds Left -20, Top 10, Width 500, Height 300 give top
        /// left (-20, 0) and size 550 by 360.
        /// </summary>
        internal override void FitToContent()
        {
            HideHandlesAndMarkers();
            System.Drawing.RectangleF rectangle = View.Document.ComputeBounds();

            float rightWidthStart = 50;
            float bottomHeightStart = 50;
            float left = rectangle.Left < 0 ? rectangle.Left : 0;
            float top = rectangle.Top < 0 ? rectangle.Top : 0;
            float width = rectangle.Left < 0 ? rectangle.Width : (rectangle.Right);
            float height = rectangle.Top < 0 ? rectangle.Height : (rectangle.Bottom);

            View.Document.TopLeft = new PointF(left, top);
            View.Document.Size = new SizeF(width + rightWidthStart, height + bottomHeightStart);
            // The view position is clamped so it never sits above or left of the new top left.
            PointF newDocumentPosition = View.DocPosition;
            if (newDocumentPosition.X < left) newDocumentPosition.X = left;
            if (newDocumentPosition.Y < top) newDocumentPosition.Y = top;
            View.DocPosition = newDocumentPosition;
  
            UpdateStatusMessageLocation();
        }

        /// <summary>
        /// Animations are switched off for this scroll so it happens at once; the previous setting
        /// is restored afterwards.
        /// </summary>
        internal override void ScrollIntoView(DiagramItem item)
        {
            if (item != null)
            {
                bool animationsEnabled = Animator.Enabled;
                Animator.Enabled = false;
                Animator.AnimateScrollToShape(View, item);
                Animator.Enabled = animationsEnabled;
            }
        }
        #endregion

        #region add handles

        /// <summary>
        /// Shows the add handles for events, columns and actors depending on where the mouse is
        /// </summary>
        private void OnViewMouseMove(object sender, MouseEventArgs e)
        {
            if (ActiveBowTieCaseFile == null) return;
            if (_incidentDiagram == null) { return; }

            // Hover highlights are cleared on every move.
            Grid.ClearHoverHighlights();

            bool showIndicator = false;
            EntitySelectionContext selectionContext = null;

            // Indicators need editing on a writable grid and a non-empty selection of one type.
            if (IsEditing && !IsUpdateSuspended)
            {
                if (_actorIndicator != null && _columnIndicator != null)
                {
                    selectionContext = GetCurrentSelectionContext();
                    if (selectionContext != null && !selectionContext.IsEmptySelection && selectionContext.AreOfSameType)
                        showIndicator = true;
                }
            }

            // Reset on every move and chosen by the type of the first selected entity.
            _activeDropIndicator = null;

            if (!showIndicator)
            {
                _eventMarker.Reset();
                _actorIndicator.Hide();
                _columnIndicator.HideIndicator();
            }
            else
            {
                Type elementType = selectionContext.SelectedEntities[0].Entity.GetType();
                if (elementType == typeof(TimelineEvent))
                {
                    _eventMarker.CapturePointer();
                    _activeDropIndicator = _eventMarker;
                }
                if (elementType == typeof(TimelineActor))
                {
                    _actorIndicator.UpdateFromSelection();
                    _activeDropIndicator = _actorIndicator;
                }
                if (elementType == typeof(TimelineColumn))
                {
                    _columnIndicator.HighlightSelection();
                    _activeDropIndicator = _columnIndicator;
                }
            }

            // Handles are hidden during read-only mode, running animations, editing, or with no
            // content.
            bool hideHandles = IsUpdateSuspended || AnimationState.HasActiveAnimations || IsEditing || !HasContent;
            if (hideHandles)
            {
                HideAddEventHandle();
                HideAddColumnHandle();
                HideAddActorHandle();
            }
            else if (!Grid.IsMouseInsideHeaders)
            {
                HideAddColumnHandle();
                HideAddActorHandle();

                Point cell = Grid.GetCellAt(View.LastInput.DocPoint);
                if (cell != _selectedActorAndColumnPositionForProperties)
                {
                    _selectedActorAndColumnPositionForProperties = cell;
                    if (cell.X < 0 || cell.Y < 0) HideAddEventHandle(); else ShowAddEventHandle();
                }
            }
            else
            {
                HideAddEventHandle();

                PointF mousePoint = View.GetMouseDocPoint();
                int columnIndex = Grid.GetColumnIndexAt(mousePoint.X);
                int rowIndex = Grid.GetRowIndexAt(mousePoint.Y);

                if (Grid.IsMouseInsideColumnHeaders)
                {
                    HideAddActorHandle();
                    // Index -1 is treated as the first column and -2 as the last.
                    if (columnIndex == -1) columnIndex = 0;
                    if (columnIndex == -2) columnIndex = Grid.GridSize.Width - 1;

                    // Column positions are offset by the row header width.
                    float columnLeft = Grid.GetColumnLeft(columnIndex) + Grid.RowHeaderWidth;
                    float columnWidth = Grid.GetColumnWidth(columnIndex);
                    float headerHeight = Grid.ColumnHeaderHeight;

                    // Only the outer quarters count. Example: left 100, width 200 gives near-left
                    // below 150 and near-right above 250; between them the handle is hidden.
                    bool nearLeft = mousePoint.X < columnLeft + 0.25 * columnWidth;
                    bool nearRight = mousePoint.X > columnLeft + 0.75 * columnWidth;
                    if (!nearLeft && !nearRight)
                    {
                        HideAddColumnHandle();
                        return;
                    }

                    _addNewColumnIndex = columnIndex;
                    // Near the right edge the new column goes after this one.
                    if (nearRight) _addNewColumnIndex++;

                    float handleX = 0f;
                    // Centred on the column edge and vertically centred in the header, measured
                    // from the current view top where the header is drawn.
                    float handleY = View.DocPosition.Y + 0.5f * headerHeight - 0.5f * _addColumnHandle.Height;
                    if (nearLeft) handleX = columnLeft - 0.5f * _addColumnHandle.Width;
                    else handleX = columnLeft + columnWidth - 0.5f * _addColumnHandle.Width;
                    _addColumnHandle.Location = new PointF(handleX, handleY);
                    ShowAddColumnHandle();
                }
                else if (Grid.IsMouseInsideRowHeaders)
                {
                    HideAddColumnHandle();
                    // Index -1 is treated as the first row and -2 as the last.
                    if (rowIndex == -1) rowIndex = 0;
                    if (rowIndex == -2) rowIndex = Grid.GridSize.Height - 1;

                    float rowTop = Grid.GetRowTop(rowIndex);
                    float rowHeight = Grid.GetRowHeight(rowIndex);

                    // Example: row top 40 and height 80 give near-top below 60 and near-bottom
                    // above 100.
                    bool nearTop = mousePoint.Y < rowTop + 0.25 * rowHeight;
                    bool nearBottom = mousePoint.Y > rowTop + 0.75 * rowHeight;
                    if (!nearTop && !nearBottom)
                    {
                        HideAddActorHandle();
                        return;
                    }
                    // In the last row the bottom quarter behaves like the top quarter, giving the
                    // same handle position and insert index.
                    if (!nearTop && rowIndex == Grid.GridSize.Height - 1)
                    {
                        nearTop = true;
                    }

                    // The row insert index goes into the shared field read by
                    // AddTimelineActorAtInsertIndex.
                    _addNewColumnIndex = rowIndex;
                    if (!nearTop) _addNewColumnIndex++;

                    // The handle follows the visible left edge, but never goes left of 0.
                    float viewLeft = View.DocPosition.X;
                    if (viewLeft < 0f) viewLeft = 0f;
                    float handleX = viewLeft + (0.5f * Grid.RowHeaderWidth - _addActorHandle.Width);
                    float handleY = 0f;
                    // Near the top the handle is centred in the gap above the row; otherwise it
                    // sits at the row's bottom edge.
                    if (nearTop) handleY = rowTop - 0.5f * Grid.RowGap - 0.5f * _addActorHandle.Height;
                    else handleY = rowTop + rowHeight - 0.5f * _addActorHandle.Height - 1.5f;
                    _addActorHandle.Location = new PointF(handleX, handleY);
                    ShowAddActorHandle();
                }
            }
        }

        private void HideAddEventHandle()
        {
            if (_addEventHandle != null) _addEventHandle.Visible = false;
        }

        /// <summary>
        /// The cell is shrunk by one on each side; occupied or collapsed cells get no handle.
        /// </summary>
        private void ShowAddEventHandle()
        {
            if (IsUpdateSuspended) return;

            Rectangle cellBounds = Grid.GetCellBounds(_selectedActorAndColumnPositionForProperties);
            cellBounds.Inflate(-1, -1);
            if (Grid.IsCellOccupied(cellBounds.Location)) return;
            if (Grid.IsCellCollapsed(cellBounds.Location)) return;

            _addEventHandle.Location = new PointF(cellBounds.Left, cellBounds.Top);
            _addEventHandle.Visible = true;
        }

        /// <summary>
        /// Uses the last hovered cell; a null result from the editor means nothing was added.
        /// </summary>
        internal void AddTimelineEventAtHoverCell()
        {
            if (_incidentDiagram == null) return;
            if (_incidentDiagram.IsReadOnly) return;

            TimelineColumn timelineColumn = Grid.GetColumn(_selectedActorAndColumnPositionForProperties.X);
            TimelineActor timelineActor = Grid.GetActor(_selectedActorAndColumnPositionForProperties.Y);
            GraphableEntity newEvent = (GraphableEntity)EntityEditor2.Instance.AddTimelineEvent(timelineColumn, timelineActor, Config.Inst.UseInPlaceEditing);
            if (newEvent != null)
            {
                SelectEntity(newEvent);
                if (Config.Inst.UseInPlaceEditing) BeginInPlaceEditing(newEvent, true);
            }
        }

        private void ShowAddColumnHandle()
        {
            if (IsUpdateSuspended) return;
            _addColumnHandle.Visible = true;
        }

        private void HideAddColumnHandle()
        {
            if (_addColumnHandle != null) _addColumnHandle.Visible = false;
        }

        /// <summary>
        /// Inserts at the index set by the last mouse move over the column headers.
        /// </summary>
        private void AddTimelineColumnAtInsertIndex()
        {
            if (_incidentDiagram == null) return;
            if (_incidentDiagram.IsReadOnly) return;

            bool isExistingColumn;
            GraphableEntity newColumn = (GraphableEntity)EntityEditor2.Instance.AddTimelineColumn(_incidentDiagram, _addNewColumnIndex, Config.Inst.UseInPlaceEditing, out isExistingColumn);
            if (newColumn != null)
            {
                SelectEntity(newColumn);
                TimelineColumn timelineColumn = (TimelineColumn)newColumn;
                bool canEditInPlace = timelineColumn.CanEditInPlace();
                // In-place editing starts only for a newly created column that allows it, not when
                // the editor returned an existing one.
                if (Config.Inst.UseInPlaceEditing && canEditInPlace && !isExistingColumn)
                    BeginInPlaceEditing(newColumn, true);
            }
        }

        private void ShowAddActorHandle()
        {
            if (IsUpdateSuspended) return;
            _addActorHandle.Visible = true;
        }

        /// <summary>
        /// Inserts at the row index set by the last mouse move over the row headers.
        /// </summary>
        private void AddTimelineActorAtInsertIndex()
        {
            if (_incidentDiagram == null) return;
            if (_incidentDiagram.IsReadOnly) return;

            GraphableEntity newActor = (GraphableEntity)EntityEditor2.Instance.AddTimelineActor(_incidentDiagram, _addNewColumnIndex, Config.Inst.UseInPlaceEditing);
            if (newActor != null)
            {
                // Switches to showing all actors so the new, still unused actor is visible.
                SetShowAllTimelineActors(true);
                SelectEntity(newActor);
                if (Config.Inst.UseInPlaceEditing) BeginInPlaceEditing(newActor, true);
            }
        }

        private void HideAddActorHandle()
        {
            if (_addActorHandle != null) _addActorHandle.Visible = false;
        }

        #endregion

        #region toolbar

        private void cbtnZoomIn_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void cbtnZoomOut_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        private void cbtnZoomTo50_Click(object sender, EventArgs e)
        {
            ZoomTo50();
        }

        private void cbtnZoomTo75_Click(object sender, EventArgs e)
        {
            ZoomTo75();
        }

        private void cbtnZoomTo125_Click(object sender, EventArgs e)
        {
            ZoomTo125();
        }

        /// <summary>
        /// After zooming, scrolls to the first selected diagram item only.
        /// </summary>
        private void cbtnZoomTo100_Click(object sender, EventArgs e)
        {
            ZoomTo100();
            foreach (GoObject selectedObject in View.Selection)
            {
                if (selectedObject is DiagramItem)
                {
                    ScrollIntoView((DiagramItem)selectedObject);
                    break;
                }
            }
        }

        /// <summary>
        /// Zooms to fit, matching the tooltip set in UpdateToolbarFromConfig.
        /// </summary>
        private void cbtnZoomTo150_Click(object sender, EventArgs e)
        {
            ZoomToFit();
        }

        private void cbtnCopy_Click(object sender, EventArgs e)
        {
            CopyDiagram();
        }

        /// <summary>
        /// Headers are moved for the export with animations off, then put back at the view position
        /// when frozen or at 0 otherwise; the finally restores the animation setting even if export
        /// throws.
        /// </summary>
        public override void ExportDiagram(string title)
        {
            if (!HasContent) return;

            bool animationsEnabled = Animator.Enabled;
            try
            {
                Animator.Enabled = false;
                Grid.PositionColumnHeaders(View.Document, false, -1e10f);
                Grid.PositionRowHeaders(View.Document, false, 0f);

                base.ExportDiagram(title);

                float headerY = 0f;
                if (ApplicationSettings.Instance.FreezeHeaders) headerY = View.DocPosition.Y;
                Grid.PositionColumnHeaders(View.Document, false, headerY);
                float headerX = 0f;
                if (ApplicationSettings.Instance.FreezeHeaders) headerX = View.DocPosition.X;
                Grid.PositionRowHeaders(View.Document, false, headerX);
            }
            finally
            {
                Animator.Enabled = animationsEnabled;
            }
        }

        /// <summary>
        /// Same header handling as ExportDiagram, around the base copy.
        /// </summary>
        public override void CopyDiagram()
        {
            if (!HasContent) return;

            bool animationsEnabled = Animator.Enabled;
            try
            {
                Animator.Enabled = false;
                Grid.PositionColumnHeaders(View.Document, false, -1e10f);
                Grid.PositionRowHeaders(View.Document, false, 0f);

                base.CopyDiagram();

                float headerY = 0f;
                if (ApplicationSettings.Instance.FreezeHeaders) headerY = View.DocPosition.Y;
                Grid.PositionColumnHeaders(View.Document, false, headerY);
                float headerX = 0f;
                if (ApplicationSettings.Instance.FreezeHeaders) headerX = View.DocPosition.X;
                Grid.PositionRowHeaders(View.Document, false, headerX);
            }
            finally
            {
                Animator.Enabled = animationsEnabled;
            }
        }

        /// <summary>
        /// The title combines the diagram's type description and text with resource strings between
        /// them.
        /// </summary>
        private void cbtnSave_Click(object sender, EventArgs e)
        {
            string title = Diagram.GetTypeDescription() + StringTable.GetResourceString(3451) + Diagram.Text + StringTable.GetResourceString(244792);
            ExportDiagram(title);
        }

        /// <summary>
        /// Opens the editor on the diagram itself.
        /// </summary>
        private void cbtnEditDetails_Click(object sender, EventArgs e)
        {
            EditGraphableEntities(new List<Entity>() { _incidentDiagram });
        }

        /// <summary>
        /// Re-applies the layout before the rebuild.
        /// </summary>
        private void cbtnRefresh_Click(object sender, EventArgs e)
        {
            Grid.ApplyLayout();
            RequestRefresh();
        }

        private void cbtnClose_Click(object sender, EventArgs e)
        {
            OnCloseRequested();
        }

        /// <summary>
        /// Raised by OnCloseRequested when the close button is clicked.
        /// </summary>
        public event EventHandler CloseRequested;

        private void OnCloseRequested()
        {
            if (CloseRequested != null) CloseRequested(this, new EventArgs());
        }

        public void SyncTimelineEvents(List<TimelineEvent> newTimelineEvents)
        {
            if (_incidentDiagram == null)
            {
                return;
            }
            if (Grid == null)
            {
                return;
            }
        }

        #endregion

        #region Drag & Drop
        /// <summary>
        /// Here we are monitoring when the user is over an element we know can accept the drag operation
        /// and can check if the dragged types we are over are ones we want to show an action for.
        /// </summary>
        public override EntitySelectionContext GetDropTarget(Type[] draggedTypes, System.Windows.Forms.DragEventArgs e)
        {
            if (Diagram == null)
                return null;

            if (draggedTypes.Length != 1)
                return null; //mixed dragging

            //see if there's anything underneath
            Entity entityUnderMouse = GetEntityUnderMouse(e);

            if (entityUnderMouse != null && !(entityUnderMouse.IsNullValue))
            {
                EntitySelectionContext entityContextCollection = new EntitySelectionContext();
                entityContextCollection.Add(entityUnderMouse);
                return entityContextCollection;
            }
            else
            {
                Type draggedType = draggedTypes[0];
                // Events go to the column under the mouse, or to the last column when the index is
                // negative. Example: 4 columns and a negative index give column 3; no columns
                // gives null.
                if (draggedType == typeof(TimelineEvent))
                {
                    if (Grid != null)
                    {
                        PointF dragPosition = View.GetMouseDocPoint();
                    
                        if (Diagram.TimelineColumns.Count > 0)                        
                        {
                            int columnIndex = Grid.GetColumnIndexAt(dragPosition.X);

                            TimelineColumn timelineColumn = Diagram.TimelineColumns[Diagram.TimelineColumns.Count - 1];
                            if (columnIndex >= 0)
                                timelineColumn = Diagram.TimelineColumns[columnIndex];

                            EntitySelectionContext entityContextCollection = new EntitySelectionContext();
                            entityContextCollection.Add(timelineColumn);
                            return entityContextCollection;
                        }
                    }
                }
                else if (draggedType == typeof(TimelineColumn) || draggedType == typeof(TimelineActor))
                {
                    // Columns and actors drop onto the diagram itself; any other type gets null.
                    EntitySelectionContext entityContextCollection = new EntitySelectionContext();
                    entityContextCollection.Add(Diagram);
                    return entityContextCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// Only the first dragged type picks the marker.
        /// </summary>
        public override void OnDraggingOver(Type[] types)
        {
            base.OnDraggingOver(types);
            if(types != null)
                ShowDropMarkers(types[0]);
        }

        /// <summary>
        /// Gets the column at the given index, creating it when needed; -1 for a new one on the right
        /// </summary>
        public TimelineColumn GetColumnAt(int addNewColumnIndex)
        {
            if (IsUpdateSuspended) return null;

            if (_incidentDiagram == null)
                return null;

            int index = addNewColumnIndex;
            if (addNewColumnIndex < 0) { index = _incidentDiagram.TimelineColumns.Count; }

            return Grid.GetOrCreateColumn(index, true);
        }

        #endregion

        #region settings

        /// <summary>
        /// Toggles the stored setting and sets the button from it.
        /// </summary>
        private void cbtnShowAnimations_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.AnimationsEnabled = !ApplicationSettings.Instance.AnimationsEnabled;
            cbtnShowAnimations.Checked = ApplicationSettings.Instance.AnimationsEnabled;
        }

        /// <summary>
        /// Asks for the opposite of the button's current state.
        /// </summary>
        private void cbtnTimelineActorSShowAllOrJustInUse_Click(object sender, EventArgs e)
        {
            SetShowAllTimelineActors(!cbtnTimelineActorSShowAllOrJustInUse.Checked);
        }

        /// <summary>
        /// The comparison runs before the button changes; setting and tooltip are always updated,
        /// but the grid is reset and rebuilt only on a real change.
        /// </summary>
        private void SetShowAllTimelineActors(bool showAll)
        {
            bool changed = cbtnTimelineActorSShowAllOrJustInUse.Checked != showAll;
            cbtnTimelineActorSShowAllOrJustInUse.Checked = showAll;
            ApplicationSettings.Instance.ShowAllTimelineActors = showAll;
            UpdateShowAllTimelineActorsToolTip();
            if (changed)
            {
                Grid.Reset();
                UpdateDiagram();
            }
        }

        /// <summary>
        /// Appends the current mode to the terminology-adjusted tooltip text.
        /// </summary>
        private void UpdateShowAllTimelineActorsToolTip()
        {
            BowTieCaseFile currentFile = ActiveBowTieCaseFile;
            if (currentFile == null) return;

            string toolTip = currentFile.ToTerm(DiagramStrings.BscatDiagram_ShowAllTimelineActorMOrOnlyThoseInUse);
            string currentState = "";
            if (cbtnTimelineActorSShowAllOrJustInUse.Checked)
            {
                currentState = DiagramStrings.TimelineDiagram_CurrentlyShowingAll;
            }
            else
            {
                currentState = DiagramStrings.TimelineDiagram_CurrentlyShowingOnlyThoseInUse;
            }
            cbtnTimelineActorSShowAllOrJustInUse.ToolTipText = toolTip + StringTable.GetResourceString(35671) + currentState;
        }

        /// <summary>
        /// Toggles frozen headers and rebuilds so headers are placed for the new mode.
        /// </summary>
        private void cbtnFreezeHeaders_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.FreezeHeaders = !ApplicationSettings.Instance.FreezeHeaders;
            cbtnFreezeHeaders.Checked = ApplicationSettings.Instance.FreezeHeaders;
            RequestRefresh();
        }

        /// <summary>
        /// Gives the base class this toolbar's profile combo.
        /// </summary>
        protected override ToolStripComboBox ProfileComboBox
        {
            get { return ccboDisplayProfiles; }
        }

        private void cbtnTooltips_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.ShowTooltips = !ApplicationSettings.Instance.ShowTooltips;
            cbtnTooltips.Checked = ApplicationSettings.Instance.ShowTooltips;
        }

        private void cbtnManageProfiles_Click(object sender, EventArgs e)
        {
            ManageProfiles(this);
        }

        private void cbtnChangeDisplaySettings_Click(object sender, EventArgs e)
        {
            BowTieDiagramView.Instance.Refresh();
        }

        #endregion

        /// <summary>
        /// Ensures we don't crash or jiggle if not connected to a file yet
        /// </summary>
        private void EnableToolStrip()
        {
            EntitySelectionContext selection = GetCurrentSelectionContext();
            bool enable = Diagram != null;

            ccboDisplayProfiles.Enabled = enable;
            cbtnChangeDisplaySettings.Enabled = enable;
            cbtnManageProfiles.Enabled = enable;
            cbtnZoomTo50.Enabled = enable;
            cbtnZoomTo75.Enabled = enable;
            cbtnZoomTo125.Enabled = enable;
            cbtnZoomTo100.Enabled = enable;
            cbtnZoomIn.Enabled = enable;
            cbtnZoomOut.Enabled = enable;
            cbtnZoomTo150.Enabled = enable;
            cbtnRefresh.Enabled = enable;
            cbtnCopy.Enabled = enable;
            cbtnSave.Enabled = enable;
            cbtnClose.Enabled = enable;
            cbtnImportTimelineEventsFromExcel.Enabled = enable && !Diagram.IsReadOnly;

            // Enabled only for one selected graphable, non-Action, writable entity.
            cbtnAddAction.Enabled = (selection.IsSingleSelection && selection.SelectedEntity.Entity is GraphableEntity && !(selection.SelectedEntity.Entity is Tordaza.BowTieXP.Data.Action) && !selection.SelectedEntity.Entity.IsReadOnly);
            cbtnEditDetails.Enabled = enable;
        }

        /// <summary>
        /// Relies on the button being enabled only for a single graphable selection.
        /// </summary>
        void cbtnAddAction_Click(object sender, EventArgs e)
        {
            Entity selectedEntity = GetCurrentSelectionContext().SelectedEntity.Entity;
            EntityEditor2.Instance.AddNewEntity(((GraphableEntity)selectedEntity).Actions, null);
        }

        /// <summary>
        /// Imports into the shown diagram, passing a new empty list.
        /// </summary>
        void cbtnImportTimelineEventsFromExcel_Click(object sender, EventArgs e)
        {
            if (_incidentDiagram == null)
            { return; }

            List<string> all = new List<string>();

            EntityActionService.ImportTimelineEventsFromExcel(_incidentDiagram, all);
        }

        /// <summary>
        /// Carries the diagram raised by OnDiagramChanged, null when cleared.
        /// </summary>
        public sealed class DiagramChangedEventArgs : EventArgs
        {
            public IncidentDiagram Diagram = null;

            public DiagramChangedEventArgs()
            {
            }

            public DiagramChangedEventArgs(IncidentDiagram diagram)
            {
                Diagram = diagram;
            }
        }

        /// <summary>
        /// None means no valid target; Inside applies only to the event marker.
        /// </summary>
        public enum DropPlacement
        {
            None = 0,
            Inside = 1,
            Before = 2,
            After = 3,
        }

        /// <summary>
        /// Signature of DiagramChanged handlers.
        /// </summary>
        public delegate void DiagramChangedEventHandler(object sender, DiagramChangedEventArgs e);
    }
}
