/*
 * Hosts one shared panel that shows either a case view of incidents or an editor for one incident,
 * along with the event types and helpers around it. Setting CaseFile hides both children and moves
 * the file-change subscriptions to the new file. It then opens the editor on the only incident, or
 * shows the case view. SetIncident and ResetPanelState drive the same switch through
 * PropertyEditorsState, and IsOpen decides whether the shown child is enabled. Command
 * transactions suspend both children until the transaction ends. Static helpers read diagram
 * choices from MRU path parameters, pick diagrams, build temp paths and select list items, and the
 * Raise methods pass report, action and entity requests to subscribers of the singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using TextBox = System.Windows.Forms.TextBox;
using Label = System.Windows.Forms.Label;

namespace ActionEnumeration
{
    /// <summary>
    /// Reached only through Instance, since the constructor is private. The first access builds the
    /// child controls and subscribes to the command manager's transaction events.
    /// </summary>
    public sealed class DiagramSelectionPanel : UserControl, IBowTieDockableControl, IEntitySelector, IDragDropControl
    {
        #region " Report Load Event "

        /// <summary>
        /// Carries what a report load needs. TimeLineGuids starts as an empty list rather than
        /// null, and Direction defaults to Read.
        /// </summary>
        public sealed class ReportLoadEventArgs : EventArgs
        {
            string _FilePath = "";
            Attachment _Attachment = null;
            Guid _DiagramGuid = Guid.Empty;
            List<Guid> _TimeLineGuids = new List<Guid>();
            bool _RestoreDiagramCutUps = false;
            bool _HasMetaData = false;
            ReportDirection _Direction = ReportDirection.Read;


            public string FilePath
            {
                get { return _FilePath; }
                set { _FilePath = value; }
            }

            public Attachment Attachment
            {
                get { return _Attachment; }
                set { _Attachment = value; }
            }

            public Guid DiagramGuid
            {
                get { return _DiagramGuid; }
                set { _DiagramGuid = value; }
            }

            public List<Guid> TimeLineGuids
            {
                get { return _TimeLineGuids; }
                set { _TimeLineGuids = value; }
            }

            public bool RestoreDiagramCutUps
            {
                get { return _RestoreDiagramCutUps; }
                set { _RestoreDiagramCutUps = value; }
            }

            public bool HasMetaData
            {
                get { return _HasMetaData; }
                set { _HasMetaData = value; }
            }

            public enum ReportDirection
            {
                Read,
                Import
            }

            public ReportDirection Direction
            {
                get { return _Direction; }
                set { _Direction = value; }
            }

        }

        public delegate void ReportLoadEventHandler(object sender, ReportLoadEventArgs args);

        #endregion

        #region " Report Request State"

        public delegate void ReportRequestEventHandler(object sender, ReportRequestEventArgs args);
        /// <summary>
        /// The constructor reads backup and template settings from the panel's configuration, so
        /// creating one goes through Instance and builds the panel if it does not exist yet. Later
        /// configuration changes do not alter an instance that already exists.
        /// </summary>
        public sealed class ReportRequestEventArgs
        {
            string _path = "";
            IncidentDiagram _diagram = null;
            Incident _Incident = null;
            bool _CreateNew = false;
            bool _start_file = false;
            /// <summary>
            /// Readonly with no setter on Timelines, so callers fill this list in place instead of
            /// replacing it.
            /// </summary>
            readonly List<IncidentDiagram> _Timelines = new List<IncidentDiagram>();
            /// <summary>
            /// Fixed at construction; CreateBackups has no setter.
            /// </summary>
            readonly bool _createBackups;
            string _customReportTemplatePath = "";
            bool _restoreCutups = false;
            bool _ShowBlockingFormFileEditMonitor = false;
            Exception _result = null;

            public ReportRequestEventArgs()
            {
                this._createBackups = DiagramSelectionPanel.Instance.CreateBackupsBeforeUpdating;
                this._customReportTemplatePath = "";
                // The custom path is taken only when the default template is switched off;
                // otherwise the path stays empty. For example, with the default-template setting
                // stored as "NO" and a stored path, that path becomes ReportTemplatePath.
                if (!DiagramSelectionPanel.Instance.DefaultReportEnabled)
                {
                    this._customReportTemplatePath = DiagramSelectionPanel.Instance.CustomReportTemplatePath;
                }
            }

            public bool ShowBlockingFormFileEditMonitor
            {
                get { return _ShowBlockingFormFileEditMonitor; }
                set { _ShowBlockingFormFileEditMonitor = value; }
            }


            public string Path
            {
                get { return _path; }
                set { _path = value; }
            }

            public IncidentDiagram Diagram
            {
                get { return _diagram; }
                set { _diagram = value; }
            }

            public Incident Incident
            {
                get { return _Incident; }
                set { _Incident = value; }
            }

            public bool CreateNew
            {
                get { return _CreateNew; }
                set { _CreateNew = value; }
            }

            public bool CreateBackups
            {
                get { return this._createBackups; }
            }

            public bool RestoreCutups
            {
                get { return _restoreCutups; }
                set { _restoreCutups = value; }
            }

            /// <summary>
            /// Starts from configuration, but unlike CreateBackups it can be overwritten for each
            /// request.
            /// </summary>
            public string ReportTemplatePath
            {
                get { return _customReportTemplatePath; }
                set
                {
                    _customReportTemplatePath = value;
                }
            }

            public bool StartFile
            {
                get { return _start_file; }
                set { _start_file = value; }
            }

            public List<IncidentDiagram> Timelines
            {
                get { return _Timelines; }
            }

            public Exception Result
            {
                get { return _result; }
                set { _result = value; }
            }
        }

        #endregion

        #region " Actions Report "

        public sealed class ActionsReportEventArgs : EventArgs
        {
            /// <summary>
            /// Stays null until a list is assigned through ActionsForReport.
            /// </summary>
            private List<Tordaza.BowTieXP.Data.Action> _ActionsForReport;
            public ActionsReportEventArgs()
            {
            }

            public List<Tordaza.BowTieXP.Data.Action> ActionsForReport
            {
                get { return _ActionsForReport; }
                set { _ActionsForReport = value; }
            }
        }

        public delegate void ActionsReportEventHandler(object sender, ActionsReportEventArgs args);

        #endregion

        /// <summary>
        /// Which child fills the panel: neither, the case view (Primary), or the incident editor
        /// (Secondary).
        /// </summary>
        private enum PanelState
        {
            Hidden = 0,
            Primary = 1,
            Secondary = 2
        }

        /// <summary>
        /// Keys for configuration values and for MRU path entry parameters; DiagramGuid and
        /// TimelineGuids are the keys the Find methods look up in PathEntry.Parms.
        /// </summary>
        internal const string IncidentManagerDefaultReport = "IncidentManagerDefaultReport";

        internal const string DiagramGuid = "DiagramGuid";

        internal const string TimelineGuids = "TimelineGuids";

        internal const string Incidentmanager_useDefaultReportingTemplate = "Incidentmanager_useDefaultReportingTemplate";

        internal const string Incidentmanager_custom_report_template_path = "Incidentmanager_custom_report_template_path";

        internal const string Incidentmanager_CreateBackupsBeforeUpdating = "Incidentmanager_CreateBackupsBeforeUpdating";

        internal const string RestoreCutUps = "RestoreCutUps";

        /// <summary>
        /// The two children; PropertyEditorsState decides which one is visible and fills the panel.
        /// </summary>
        private BowTieCaseView                 _IncidentManagerCtrl;
        private IncidentPanelControl           _incidentEditor;
        /// <summary>
        /// A 1x1 bitmap and its Graphics give MeasureText a drawing surface that does not depend on
        /// the panel being painted.
        /// </summary>
        private Bitmap                         _DummyBitmapToCalcSizes = null;
        private Graphics                       _DummGCForMeasurCalcSizes = null;
        /// <summary>
        /// Changed only through PropertyEditorsState, which also updates both children.
        /// </summary>
        private PanelState                     _State               = PanelState.Primary;
        private BowTieCaseFile                 _bowTieCaseFile      = null;
        /// <summary>
        /// Never null: every assignment either builds a new context or replaces null with an empty
        /// one.
        /// </summary>
        private EntitySelectionContext         _SelectedContext     = new EntitySelectionContext();
        /// <summary>
        /// Whether the panel is open; it gates Enabled on the visible child and whether RefreshView
        /// does anything.
        /// </summary>
        private bool                           _IsOpen              = false;
        /// <summary>
        /// Filled lazily by GetTimeZoneName on its first non-empty zone code.
        /// </summary>
        private IEnumerable<TimeZoneInfo>      _SystemTimeZones = null;
        private IContainer                     components = null;

        public static Color AccentColor = Color.FromArgb(79, 129, 189);
        /// <summary>
        /// Backing field for the lazily created singleton.
        /// </summary>
        private static DiagramSelectionPanel _inst = null;

        public static Color MouseOverRowBackColor { get; set; } = Color.FromArgb(229, 242, 255);

        /// <summary>
        /// Forwards DPI changes to RescaleConstants, which the constructor also calls once with the
        /// same old and new DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.RescaleConstants(deviceDpiOld, deviceDpiNew);
        }
        private void RescaleConstants(int oldDpi, int newDpi)
        {
        }

        private DiagramSelectionPanel()
        {
            // The children must exist before the transaction handlers or InitializeUI touch them.
            this.InitializeComponent();

            // Subscriptions on the global command manager. Dispose removes them so the manager
            // stops calling into a disposed panel.
            CommandManager.Inst.TransactionBegun   += new EventHandler(this.CommandManager_TransactionBegun);
            CommandManager.Inst.TransactionEnded   += new EventHandler(this.CommandManager_TransactionEnded);

            this.InitializeUI();

            this.RescaleConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        private void InitializeUI()
        {
            this.BackColor = SystemColors.Window;
            this._incidentEditor.Visible      = false;
            this._IncidentManagerCtrl.Dock    = DockStyle.Fill;
            this._incidentEditor.Visible      = false;
            this._incidentEditor.Dock         = DockStyle.Fill;

            // Created here and released in Dispose.
            this._DummyBitmapToCalcSizes = new Bitmap(1, 1);
            this._DummGCForMeasurCalcSizes = Graphics.FromImage(this._DummyBitmapToCalcSizes);
        }

        protected override void Dispose(bool disposing)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            CommandManager.Inst.TransactionBegun   -= new EventHandler(this.CommandManager_TransactionBegun);
            CommandManager.Inst.TransactionEnded   -= new EventHandler(this.CommandManager_TransactionEnded);

            // These GDI objects are released whether or not disposing is true; only the designer
            // container depends on that flag.
            if (this._DummyBitmapToCalcSizes != null)
            {
                this._DummyBitmapToCalcSizes.Dispose();
                this._DummyBitmapToCalcSizes = null;
            }
            if (this._DummGCForMeasurCalcSizes != null)
            {
                this._DummGCForMeasurCalcSizes.Dispose();
                this._DummGCForMeasurCalcSizes = null;
            }
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns to the case view; the editor's current incident is not cleared, only hidden.
        /// </summary>
        public void ResetPanelState()
        {
            this.PropertyEditorsState = PanelState.Primary;
        }

        private PanelState PropertyEditorsState
        {
            get
            {
                return this._State;
            }

            set
            {
                // The field is stored before the switch, so later IsOpen changes act on the new
                // state.
                this._State = value;

                switch (this._State)
                {
                    // Both children are hidden and disabled. IsOpen changes made in this state
                    // touch neither child, and the next switch applies the stored value.
                    case PanelState.Hidden:
                        {
                            this._incidentEditor.Visible        = false;
                            this._incidentEditor.Enabled        = false;
                            this._IncidentManagerCtrl.Visible   = false;
                            this._IncidentManagerCtrl.Enabled   = false;
                        }
                        break;

                    case PanelState.Primary:
                        {
                            this._incidentEditor.Visible        = false;
                            this._incidentEditor.Enabled        = false;
                            this._IncidentManagerCtrl.Dock      = DockStyle.Fill;
                            this._IncidentManagerCtrl.Visible   = true;
                            // Enabled only while the panel is open; the IsOpen setter keeps this
                            // in sync afterwards.
                            this._IncidentManagerCtrl.Enabled   = this._IsOpen;
                        }

                        break;

                    case PanelState.Secondary:
                        {
                            this._IncidentManagerCtrl.Visible   = false;
                            this._IncidentManagerCtrl.Enabled   = false;
                            this._incidentEditor.Dock           = DockStyle.Fill;
                            this._incidentEditor.Visible        = true;
                            this._incidentEditor.Enabled        = this._IsOpen;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Suspension is a plain flag, not a count: any TransactionEnded resumes both children,
        /// even if another transaction began in between.
        /// </summary>
        private void CommandManager_TransactionEnded(object sender, EventArgs e)
        {
            this._IncidentManagerCtrl.IsSuspended = false;
            this._incidentEditor.IsSuspended = false;
        }

        private void CommandManager_TransactionBegun(object sender, EventArgs e)
        {
            this._IncidentManagerCtrl.IsSuspended = true;
            this._incidentEditor.IsSuspended = true;
        }

        /// <summary>
        /// Lazily creates the single panel on first read; ReportRequestEventArgs and
        /// RelayReportLoad also reach the panel through here.
        /// </summary>
        public static DiagramSelectionPanel Instance
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new DiagramSelectionPanel();
                }
                return _inst;
            }
        }

        /// <summary>
        /// A change of file runs in a fixed order: hide both children, detach handlers from the old
        /// file, clear the incident, swap the file, hand it to both children, attach handlers to
        /// the new file, then choose the view. Setting the same file again does nothing.
        /// </summary>
        public BowTieCaseFile CaseFile
        {
            get
            {
                return this._bowTieCaseFile;
            }
            set
            {
                if (this._bowTieCaseFile != value)
                {
                    this.PropertyEditorsState = PanelState.Hidden;

                    // Unwiring before the field changes is what removes the handlers from the old
                    // file rather than the new one.
                    this.UnwireBowTieEvents();
                    // Clears LastIncident on the configuration's current file and clears the
                    // editor's selection. This briefly switches to Primary before the final choice
                    // below.
                    this.SetIncident(null, IncidentPanelControl.PanelMode.Mode0);

                    this._bowTieCaseFile = value;

                    this._IncidentManagerCtrl.CaseFile = this._bowTieCaseFile;
                    this._incidentEditor.CaseFile = this._bowTieCaseFile;
                    this.WireUpBowTieEvents();

                    // With exactly one incident the editor opens on it (Secondary). With zero
                    // incidents, several incidents or no file, the case view is shown; for
                    // example, a file with 3 incidents lands on the case view.
                    if (this._bowTieCaseFile != null && this._bowTieCaseFile.Incidents.Incidents.Count == 1)
                    {
                        this.SetIncident(this._bowTieCaseFile.Incidents.Incidents[0], IncidentPanelControl.PanelMode.Mode0);
                    }
                    else
                    {
                        this.PropertyEditorsState = PanelState.Primary;
                    }
                }
            }
        }

        private void WireUpBowTieEvents()
        {
            // A null file has nothing to subscribe to; UnwireBowTieEvents makes the same check.
            if (this._bowTieCaseFile == null) return;

            this._bowTieCaseFile.TypeOrPropertyDescriptionChanged += this._bow_file_TypePropertyDescriptionChanged;
            this._bowTieCaseFile.IsReadOnlyChanged                += this._bow_file_IsReadOnlyChanged;
        }

        private void UnwireBowTieEvents()
        {
            if (this._bowTieCaseFile == null)
            {
                return;
            }
            this._bowTieCaseFile.TypeOrPropertyDescriptionChanged -= this._bow_file_TypePropertyDescriptionChanged;
            this._bowTieCaseFile.IsReadOnlyChanged                -= this._bow_file_IsReadOnlyChanged;
        }

        private void _bow_file_IsReadOnlyChanged(object sender, EventArgs e)
        {
            this.RefreshView();
        }

        private void _bow_file_TypePropertyDescriptionChanged(object sender, EventArgs e)
        {
            this.RefreshView();
        }

        /// <summary>
        /// Both file-change handlers end here. The refresh is skipped while the panel is closed or
        /// disabled, so changes made meanwhile appear only on a later refresh.
        /// </summary>
        private void RefreshView()
        {
            if (this._IsOpen && this.Enabled)
            {
                this._IncidentManagerCtrl.RefreshIncidentTiles();
                this._incidentEditor.RefreshView();
            }
        }

        /// <summary>
        /// Null is replaced by an empty context, so GetCurrentSelectionContext never returns null.
        /// </summary>
        internal void SetSelectionContext(EntitySelectionContext selectionContext)
        {
            if (selectionContext == null )
                this._SelectedContext = new EntitySelectionContext();
            else
                this._SelectedContext = selectionContext;
        }

        public EntitySelectionContext GetCurrentSelectionContext()
        {
            return this._SelectedContext;
        }

        public bool IsOpen
        {
            get
            {
                return this._IsOpen;
            }
            set
            {
                // Setting the same value is ignored. Only the child shown by the current state is
                // enabled or disabled; in Hidden neither changes.
                if (this._IsOpen == value)
                {
                }
                else
                {
                    this._IsOpen = value;
                    if (this._State == PanelState.Primary)
                    {
                        this._IncidentManagerCtrl.Enabled = this._IsOpen;
                    }
                    else if (this._State == PanelState.Secondary)
                    {
                        this._incidentEditor.Enabled = this._IsOpen;
                    }
                }
            }
        }

        #region " SelectedEntityChanged Event "

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Subscribers are told first and see the current context. Afterwards a single selected
        /// IncidentDiagram is dropped, so a diagram chosen through SelectDiagram is reported once
        /// and does not stay the current selection.
        /// </summary>
        public void OnSelectionChanged()
        {
            if (this.SelectionChanged != null) this.SelectionChanged(this, new EventArgs());

            if (this._SelectedContext.IsSingleSelection && this._SelectedContext.SelectedEntity.Entity is IncidentDiagram)
            {
                this._SelectedContext = new EntitySelectionContext();
            }
        }

        #endregion

        #region " IDragDropControl Members "

        /// <summary>
        /// The panel accepts no drops and starts no drags: both flags are false, the default effect
        /// is None, and the drop target is always an empty context.
        /// </summary>
        public bool AcceptScrapBookDrop
        {
            get
            {
                return false;
            }
        }

        public bool CanDragOut
        {
            get
            {
                return false;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public DragDropEffects DefaultEffects
        {
            get
            {
                return DragDropEffects.None;
            }
        }

        public event ItemDragEventHandler ItemDrag;

        public EntitySelectionContext GetDropTarget(Type[] draggedTypes, DragEventArgs e)
        {
            return new EntitySelectionContext();
        }

        public void OnDraggingOver(Type[] types)
        {
        }

        #endregion

        #region " Request Events "

        public event RequestAddNewEntityEventHandler AddNewEntityRequested;

        /// <summary>
        /// Request events pass the arguments through unchanged, with the panel as sender; with no
        /// subscribers nothing happens.
        /// </summary>
        internal void RaiseAddNewEntityRequest(RequestAddNewEntityEventArgs args)
        {
            this.AddNewEntityRequested?.Invoke(this, args);
        }

        public event RequestEditEntitiesEventHandler EditEntitiesRequested;
        internal void RaiseEditEntitiesRequest(RequestEditEntitiesEventArgs args)
        {
            this.EditEntitiesRequested?.Invoke(this, args);
        }

        public event RequestEditEntitiesEventHandler EditEntitiesAltRequested;
        internal void RaiseEditEntitiesAltRequest(RequestEditEntitiesEventArgs args)
        {
            this.EditEntitiesAltRequested?.Invoke(this, args);
        }

        public event RequestGoToDefinitionEventHandler GoToDefinitionRequested;
        internal void RaiseGoToDefinitionRequest(RequestGoToDefinitionEventArgs args)
        {
            this.GoToDefinitionRequested?.Invoke(this, args);
        }

        public event ConnectionManager.EntitySelectorRequestHandler EntitySelectorRequested;
        internal void RaiseEntitySelectorRequest(ConnectionManager.EntitySelectorRequestEventArgs args)
        {
            this.EntitySelectorRequested?.Invoke(this, args);
        }

        #endregion

        #region " Launch Code"

        /// <summary>
        /// Replaces any earlier selection with just this diagram and announces it;
        /// OnSelectionChanged then clears it again.
        /// </summary>
        internal void SelectDiagram(IncidentDiagram diagram)
        {
            this._SelectedContext = new EntitySelectionContext();
            this._SelectedContext.Add(diagram);
            this.OnSelectionChanged();
        }

        /// <summary>
        /// A null incident returns to the case view and clears the editor; any other incident is
        /// shown in the editor, which becomes the visible child. Either way, the configuration's
        /// current file, when there is one, records the choice in LastIncident.
        /// </summary>
        public void SetIncident(Incident incident, IncidentPanelControl.PanelMode change_type = IncidentPanelControl.PanelMode.Mode0)
        {
            if (incident == null)
            {
                if (Config.Inst.CurrentFile != null) Config.Inst.CurrentFile.LastIncident = null;

                this.PropertyEditorsState = PanelState.Primary;
                this._incidentEditor.ClearSelection();
            }
            else
            {
                if (Config.Inst.CurrentFile != null) Config.Inst.CurrentFile.LastIncident = incident;
                IncidentPanelControl.PanelMode type = change_type;
                // Selecting the incident already in the editor again keeps the editor's current
                // mode and ignores change_type; a different incident uses change_type.
                if (this._incidentEditor.SelectedIncident == incident) type = this._incidentEditor.CurrentMode;

                this._incidentEditor.SelectIncident(incident, type);
                this.PropertyEditorsState = PanelState.Secondary;
            }

        }

        /// <summary>
        /// Only TextBox and Label controls receive text; any other control is left untouched.
        /// </summary>
        internal void FormatValueForControl(Control c, object value)
        {
            // An entity shows its description value, or else its name value. If neither is set,
            // the entity object itself falls through to ToString below. A null-value entity shows
            // as empty text.
            Entity entity = value as Entity;
            if (entity != null)
            {
                if (entity.IsNullValue) value = "";
                else
                {
                    EntityPropertyInfo info_code_col, info_descr_col, info_name_property;
                    Entity.GetCodeNameAndDescrPropertyValues(entity, out info_code_col, out info_descr_col, out info_name_property);

                    if (info_descr_col != null && info_descr_col.PropertyValue != null)
                        value = info_descr_col.PropertyValue;
                    else if (info_name_property != null && info_name_property.PropertyValue != null)
                        value = info_name_property.PropertyValue;
                }
            }

            // Null and the minimum DateTime or DateTimeOffset count as no value and show as empty
            // text.
            if (value == null)
            {
                value = "";
            }
            else if (value is DateTime && (DateTime)value == DateTime.MinValue) value = "";
            else if (value is DateTimeOffset && (DateTimeOffset)value == DateTimeOffset.MinValue) value = "";

            TextBox tb = c as TextBox;
            if (tb != null)
            {
                String text = value == null ? "" : value.ToString();
                // Only single-line text boxes get UiText.Label_Crlf replaced by tabs. Labels get the
                // text unchanged.
                if (!tb.Multiline) text = text.Replace(UiText.Label_Crlf, "\t");
                tb.Text = text;
            }
            else
            {
                Label l = c as Label;
                if (l != null)
                {
                    String text = value == null ? "" : value.ToString();
                    l.Text = text;
                }
            }
        }

        /// <summary>
        /// An empty code, or an ID not found among the system time zones, gives an empty string.
        /// The system list is fetched on the first non-empty code and reused after that.
        /// </summary>
        internal string GetTimeZoneName(string timeZoneCode, DateTime datetime)
        {
            if (!String.IsNullOrEmpty(timeZoneCode))
            {
                if (this._SystemTimeZones == null) this._SystemTimeZones = TimeZoneInfo.GetSystemTimeZones();

                TimeZoneInfo defaultTimeZone = this._SystemTimeZones.FirstOrDefault(x => x.Id == timeZoneCode);
                if (defaultTimeZone != null)
                {
                    return DateTimeUtils.GetTimeZoneName(defaultTimeZone, datetime);
                }
                else
                {
                    return "";
                }
            }
            else return "";
        }

        /// <summary>
        /// Null or empty text measures as 0x0 without calling GDI+. Otherwise the size, wrapped at
        /// max_label_size width, is rounded up, so 40.2 by 15.6 becomes 41 by 16.
        /// </summary>
        internal Size MeasureText(String text, Font font, int max_label_size)
        {
            StringFormat format = new StringFormat();
            Size result = new Size(0, 0);
            if (text != null && text.Length > 0)
            {
                SizeF size = this._DummGCForMeasurCalcSizes.MeasureString(text, font, max_label_size, format);
                result.Width = Convert.ToInt32(Math.Ceiling(size.Width));
                result.Height = Convert.ToInt32(Math.Ceiling(size.Height));
            }
            return result;
        }

        /// <summary>
        /// Same rounding as above but with no width limit, so text wraps only at its own line
        /// breaks.
        /// </summary>
        internal Size MeasureText(String text, Font font)
        {
            StringFormat format = new StringFormat();
            Size result = new Size(0, 0);
            if (text != null && text.Length > 0)
            {
                SizeF size = this._DummGCForMeasurCalcSizes.MeasureString(text, font);
                result.Width = Convert.ToInt32(Math.Ceiling(size.Width));
                result.Height = Convert.ToInt32(Math.Ceiling(size.Height));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Failures from the shell call are shown to the user in an error box and are not rethrown.
        /// </summary>
        internal void OpenFileWithFallback(String FilePath)
        {
            try
            {
                ShellHelper.ShellExecuteWithFallBackToOpenWith(FilePath);
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(this, ex.Message, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Walks the whole item tree depth first and marks items whose Tag is a T contained in the
        /// list. Items are only selected, never deselected. An empty criteria list returns at once
        /// without touching any item.
        /// </summary>
        internal static void SelectMatchingItems<T>(ClvItemCollection clvItems, IList<T> list_selected_criterias)
        {
            if (list_selected_criterias.Count > 0)
            {
                foreach (ClvItem clvItem in clvItems)
                {
                    if (clvItem.Tag is T)
                    {
                        T entity = (T)clvItem.Tag;
                        if (entity != null)
                        {
                            if (list_selected_criterias.Contains(entity))
                            {
                                clvItem.Selected = true;
                            }
                        }
                    }
                    SelectMatchingItems(clvItem.Items, list_selected_criterias);
                }
            }
        }

        /// <summary>
        /// Collects the Tags of selected items that are non-null T values, in the order
        /// SelectedItems gives them; items with other tags are skipped.
        /// </summary>
        internal static List<T> GetSelectedItems<T>(ClvListView aclv)
        {
            List<T> result = new List<T>();
            foreach (ClvItem clvItem in aclv.SelectedItems)
            {
                if (clvItem.Tag is T)
                {
                    T entity = (T)clvItem.Tag;
                    if (entity != null)
                    {
                        result.Add(entity);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds empty subitems until there is one per column; extra subitems are never removed.
        /// </summary>
        internal static void EnsureSubItemCount(ClvListView aclv, ClvItem item)
        {
            while (item.SubItems.Count < aclv.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
        }


        /// <summary>
        /// These settings default to YES when absent. Any other stored text, including "yes" in
        /// lower case, reads as false, because string == is ordinal and case-sensitive.
        /// </summary>
        public bool DefaultReportEnabled
        {
            get { return Config.Inst.GetValue(Incidentmanager_useDefaultReportingTemplate, "YES") == "YES"; }
        }

        /// <summary>
        /// Empty when not configured.
        /// </summary>
        public string CustomReportTemplatePath
        {
            get { return Config.Inst.GetValue(Incidentmanager_custom_report_template_path, ""); }
        }

        public bool CreateBackupsBeforeUpdating
        {
            get { return Config.Inst.GetValue(Incidentmanager_CreateBackupsBeforeUpdating, "YES") == "YES"; }
        }

        public event EventHandler ContextChanged;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot leave it null.
        /// </summary>
        public void RaiseContextChanged()
        {
            EventHandler handler = this.ContextChanged;
            if (handler != null) handler(this, new EventArgs());
        }

        public event ReportLoadEventHandler ReportLoad;
        internal void RaiseReportLoad(ReportLoadEventArgs args)
        {
            this.ReportLoad?.Invoke(this, args);
        }

        /// <summary>
        /// Static entry point that routes through the singleton, creating the panel if it does not
        /// exist yet.
        /// </summary>
        internal static void RelayReportLoad(ReportLoadEventArgs args)
        {
            DiagramSelectionPanel.Instance.RaiseReportLoad(args);
        }

        public event ReportRequestEventHandler ReportRequested;
        internal void RaiseReportRequested(ReportRequestEventArgs args)
        {
            this.ReportRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Skips timeline diagrams and those whose methodology is unlicensed. Among the rest, the
        /// first Completed diagram wins, else the first in order; the result is null when none
        /// remain.
        /// </summary>
        internal static IncidentDiagram FindFirstLicensedDiagram(Incident incident)
        {
            var diagrams = from p in incident.IncidentDiagrams where p.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline && p.IsMethodologyLicensed select p;
            // For example, remaining diagrams [draft X, completed Y] give Y, and [draft X, draft
            // Z] give X.
            IncidentDiagram diagram = diagrams.Where(p => p.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed).FirstOrDefault();
            if (diagram == null) diagram = diagrams.FirstOrDefault();
            return diagram;
        }

        /// <summary>
        /// Returns null when the DiagramGuid parameter is missing, cannot be parsed as a GUID (the
        /// exception is swallowed), or matches no diagram.
        /// </summary>
        static internal IncidentDiagram FindDiagramByGuid(IEnumerable<IncidentDiagram> IncidentDiagrams, MruTracker.PathEntry command_args)
        {
            IncidentDiagram diagram = null;
            if (command_args.Parms.ContainsKey(DiagramGuid))
            {
                string guid_string = command_args.Parms[DiagramGuid];
                try
                {
                    var diagram_guid = new Guid(guid_string);
                    diagram = IncidentDiagrams.Where(x => x.Guid == diagram_guid).FirstOrDefault();
                }
                catch { }
            }
            return diagram;
        }

        /// <summary>
        /// TimelineGuids holds GUIDs separated by ';'. Entries that do not parse, including empty
        /// ones from a trailing ';', are skipped, as are GUIDs that match nothing. Repeats are kept
        /// once, in first-seen order, so "A;B;A" gives [A, B]. Without the parameter, every diagram
        /// passed in is returned with no filtering by type.
        /// </summary>
        static internal List<IncidentDiagram> FindDiagramsByGuids(IEnumerable<IncidentDiagram> IncidentDiagrams, MruTracker.PathEntry command_args)
        {
            var result = new List<IncidentDiagram>();
            if (command_args.Parms.ContainsKey(TimelineGuids))
            {
                string[] timelines_guid_string = command_args.Parms[TimelineGuids].Split(';');
                foreach (var tmline_guid_str in timelines_guid_string)
                {
                    try
                    {
                        Guid tmline_guid = new Guid(tmline_guid_str);
                        var found = IncidentDiagrams.Where(x => x.Guid == tmline_guid).FirstOrDefault();
                        if (found != null && !result.Contains(found))
                            result.Add(found);
                    }
                    catch { }
                }
            }
            else
            {
                foreach (var timeline in IncidentDiagrams)
                {
                    result.Add(timeline);
                }
            }

            return result;

        }

        public event ActionsReportEventHandler ActionsReportRequested;
        internal void RaiseActionsReport(ActionsReportEventArgs args)
        {
            this.ActionsReportRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Each character listed by Path.GetInvalidFileNameChars becomes '_'; on Windows, "Q1:
        /// plan?" becomes "Q1_ plan_".
        /// </summary>
        static internal string SanitizeFileName(string to_sanitise)
        {
            string result = to_sanitise;
            foreach (var c in Path.GetInvalidFileNameChars()) result = result.Replace(c, '_');
            return result;
        }

        /// <summary>
        /// Returns immediately while the delete runs on the thread pool. Any failure, such as a
        /// locked file, is dropped, so the caller never learns whether the file was removed.
        /// </summary>
        static internal void DeleteFileInBackground(string file)
        {
            Task.Run(() =>
            {
                try
                {
                    File.Delete(file);
                }
                catch { }
            });
        }

        /// <summary>
        /// The name is sanitized before formatting and passed to the format together with a freshly
        /// generated GUID; the result is placed in the application's temp folder.
        /// </summary>
        static internal string CreateTempFilePath(string file)
        {
            var filename = SanitizeFileName(file);
            return Path.Combine(TempFiles.GetApplicationTempFolder(), String.Format(UiText.Label_ReportTempDurationMetadataFileFormat, filename, Guid.NewGuid()));
        }

        /// <summary>
        /// Creates both children and adds them to Controls. InitializeUI and PropertyEditorsState
        /// later dock each one to fill the panel, so visibility alone decides which one the user
        /// sees.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiagramSelectionPanel));
            this._IncidentManagerCtrl = new BowTieCaseView();
            this._incidentEditor = new IncidentPanelControl();
            this.SuspendLayout();
            //
            // _IncidentManagerCtrl
            //
            this._IncidentManagerCtrl.BackColor = SystemColors.Window;
            this._IncidentManagerCtrl.CaseFile = null;
            this._IncidentManagerCtrl.IsSuspended = false;
            resources.ApplyResources(this._IncidentManagerCtrl, StringTable.GetResourceString(323350));
            this._IncidentManagerCtrl.Name = StringTable.GetResourceString(323350);
            //
            // _incidentEditor
            //
            this._incidentEditor.CaseFile = null;
            this._incidentEditor.IsSuspended = false;
            resources.ApplyResources(this._incidentEditor, StringTable.GetResourceString(323365));
            this._incidentEditor.CurrentMode = IncidentPanelControl.PanelMode.Mode0;
            this._incidentEditor.Name = StringTable.GetResourceString(323365);
            //
            // DiagramSelectionPanel
            //
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Moccasin;
            this.Controls.Add(this._incidentEditor);
            this.Controls.Add(this._IncidentManagerCtrl);
            this.Name = StringTable.GetResourceString(323380);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.ResumeLayout(false);
        }
    }
}
