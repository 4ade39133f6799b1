/*
 * A single, lazily created window that shows an incident diagram, with toolbars whose toggle
 * states mirror the shared application settings. The private constructor builds the designer
 * controls, then the diagram machinery (layout presenter, animation manager, grid background, link
 * tool and event hooks), then renders toolbar icons and copies the settings onto the toggles. When
 * a case file is attached, its font, display-option, user-data-key and entity events are routed to
 * diagram refreshes or to rebuilding the hazards menu, and detaching removes the same handlers.
 * Changing the edit mode applies it first and then raises an enter or exit event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	public sealed partial class IncidentDiagramEvents : BaseDiagramForm
	{
		#region Events
		public event EventHandler EditModeEntered;
		/// <summary>
		/// The null-conditional invoke makes raising with no subscribers do nothing;
		/// RaiseEditModeExited below works the same way.
		/// </summary>
		public void RaiseEditModeEntered()
		{
			EditModeEntered?.Invoke(this, new EventArgs());
		}
		public event EventHandler EditModeExited;
		public void RaiseEditModeExited()
		{
			EditModeExited?.Invoke(this, new EventArgs());
		}
		#endregion Events

		private IncidentLayoutTool presenter;
		private PrimaryAnimationManager settings;

		private ImageList iconImages;
		private FlowLayoutPanel flowPanel;
		private ToolStrip mainToolStrip;
		private ToolStripButton openButton;
		private ToolStripButton saveButton;
		private ToolStripButton printButton;
		private ToolStripButton undoButton;
		private ToolStripButton redoButton;
		private ToolStripButton zoomInButton;
		private ToolStripButton zoomOutButton;
		private ToolStrip editToolStrip;
		private ToolStripButton editModeButton;
		private ToolStripButton addNodeButton;
		private ToolStripButton deleteButton;
		private ToolStripComboBox fontComboBox;
		private ToolStripButton alignButton;
		private ToolStripDropDownButton hazardsDropDown;
		private ContextMenuStrip nodeContextMenu;
		private ToolStripButton cutMenuItem;
		private ToolStripButton copyMenuItem;
		private ToolStripButton pasteMenuItem;
		private ToolStripButton labelsButton;
		private ToolStripButton gridButton;
		private ImageList menuIconImages;
		private ToolStripButton zoomButton;
		private ToolStrip viewToolStrip;
		private ToolStripButton fitButton;
		private ToolStripButton actualSizeButton;
		private ToolStripButton exportButton;
		private ToolStripSeparator firstSeparator;
		private ToolStripSeparator secondSeparator;
		private ToolStripSeparator thirdSeparator;
		private ToolStripSeparator fourthSeparator;
		private ToolStripSeparator fifthSeparator;
		private ToolStripSeparator sixthSeparator;
		private ToolStripDropDownButton moreDropDown;
		private ToolStripMenuItem fileMenuItem;
		private ToolStripMenuItem editMenuItem;
		private ToolStripMenuItem viewMenuItem;
		private ToolStripSeparator menuSeparator;
		private ToolStripMenuItem exportMenuItem;
		private ToolStripMenuItem dotsMenuItem;
		private ToolStripSeparator menuSeparatorTwo;
		private ToolStripMenuItem alignMenuItem;
		private ToolStripMenuItem manualLayoutMenuItem;
		private ToolStripSeparator menuSeparatorThree;
		private ToolStripMenuItem helpMenuItem;
		private ToolStripButton helpButton;
		private ToolStripMenuItem showZonesMenuItem;
		private ToolStripMenuItem redoMenuItem;
		private ToolStripSeparator menuSeparatorFour;
		private ToolStripButton sendBackButton;
		private ToolStripButton bringForwardButton;

		private IncidentGridBackground backgroundGrid = null;
		private bool editMode = false;
		private bool hadSelectedCutEntities = false;
		private bool hazardChangePending = false;
		private bool isDirty = false;
		private PointF lastMousePosition = new PointF(0f, 0f);
		private bool isLoading = false;
		private IncidentDiagram currentIncident = null;
		private Image[] toolIcons = null;
		private IContainer components = null;

		#region Constructor
		/// <summary>
		/// The order matters: SyncCheckedState reads Settings, which InitializeDiagram assigns, so
		/// calling it earlier would dereference a null animation manager.
		/// </summary>
		private IncidentDiagramEvents()
		{
			InitializeComponent();
			InitializeDiagram();
			RenderToolStripIcons(this.GetDeviceDpi(), this.GetDeviceDpi());
			SyncCheckedState();
			// Any later settings change re-runs SyncCheckedState, so the toggles track the shared
			// settings while the form exists.
			ApplicationSettings.Instance.SettingsChanged += OnSettingsChanged;
		}
		#endregion Constructor

		internal bool IsEditable
		{
			get
			{
				if (Presenter == null) return false;
				return Presenter.IsCollapsed;
			}
		}

		internal bool IsDeletable
		{
			get
			{
				if (Presenter == null) return false;
				return Presenter.IsDeletable;
			}
		}

		internal IncidentLayoutTool Presenter
		{
			get => presenter;
			// Besides storing the presenter, the setter hands it to the base form as DiagramView
			// and gives it this form's View; a null value skips the SetView call.
			private set
			{
				presenter = value;
				DiagramView = value;
				value?.SetView(View);
			}
		}

		private PrimaryAnimationManager Settings
		{
			get => settings;
			// Mirrors the manager into the base form's CurrentAnimationManager so both refer to
			// the same instance.
			set
			{
				settings = value;
				CurrentAnimationManager = value;
			}
		}

		internal bool EditMode
		{
			get => editMode;
			// Only a real change does anything: setting true twice runs ApplyEditMode and raises
			// EditModeEntered once. The mode is applied before the event, so handlers see the new
			// state.
			set
			{
				if (value != editMode)
				{
					editMode = value;
					ApplyEditMode();
					if (value == true) RaiseEditModeEntered();
					else RaiseEditModeExited();
				}
			}
		}

		#region RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

			RenderToolStripIcons(deviceDpiOld, deviceDpiNew);
		}

		private void RenderToolStripIcons(int deviceDpiOld, int deviceDpiNew)
		{
			Tordaza.Windows.Forms.DpiTools.RenderToolStripIcons(flowPanel);
		}
		#endregion RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)

		private void OnSettingsChanged(object sender, EventArgs e)
		{
			SyncCheckedState();
		}

		/// <summary>
		/// Copies the current settings onto the toggles and grid options; the labels setting also
		/// switches the animation manager on or off.
		/// </summary>
		private void SyncCheckedState()
		{
			editModeButton.Checked = ApplicationSettings.Instance.EditModeEnabled;
			labelsButton.Checked = ApplicationSettings.Instance.ShowLabels;
			Settings.Enabled = ApplicationSettings.Instance.ShowLabels;
			ShowGrid = ApplicationSettings.Instance.ShowGrid;
			SnapToGrid = ApplicationSettings.Instance.SnapToGrid;
			GridSize = ApplicationSettings.Instance.GridSize;
			ShowZones = ApplicationSettings.Instance.ShowZones;
			RegisterToolStrips();
		}

		private void RegisterToolStrips()
		{
			// The toolbar array is rebuilt and registered under the form's Name on every settings
			// sync, not just once.
			ToolStrips = new ToolStrip[] { viewToolStrip, mainToolStrip, editToolStrip };
			foreach (ToolStrip toolStrip in ToolStrips) ToolStripRegistry.Instance.RegisterToolStrip(Name, toolStrip);
		}

		#region Singleton Code
		private static IncidentDiagramEvents instance;
		public static IncidentDiagramEvents Instance
		{
			get
			{
				// The instance is created on first access, which runs the full constructor at that
				// point.
				if (instance == null) { instance = new IncidentDiagramEvents(); }
				return instance;
			}
		}
		#endregion Singleton Code

		public ContextMenuStrip EntityContextMenuStrip { get; set; }

		internal IncidentLinkTool AddEdgeTool { get; set; }

		/// <summary>
		/// Presenter has to be set before the grid is built, because the grid takes it, and the
		/// grid has to exist before UpdateDragBehavior sets its Visible flag.
		/// </summary>
		private void InitializeDiagram()
		{
			View.BringToFront();
			SetNoneCheckState();

			Presenter = new IncidentLayoutTool();
			Settings = PrimaryAnimationManager.Instance;

			backgroundGrid = new IncidentGridBackground(Presenter);

			View.BackgroundLayer.Add(backgroundGrid);
			AddEdgeTool = new IncidentLinkTool(View);

			View.SelectionMoved += OnSelectionMoved;

			UpdateDragBehavior();
			// Turning off single selection on the default mouse tool lets several objects be
			// selected and moved together.
			Northwoods.Go.GoToolContext vDefaultTool = (Northwoods.Go.GoToolContext)View.FindMouseTool(typeof(Northwoods.Go.GoToolContext));
			vDefaultTool.SingleSelection = false;
			EntityClipboard.Inst.ClipboardChanged += OnClipboardChanged;
			UpdateHazardsMenu();
			UpdateManageProfilesHint();
		}

		/// <summary>
		/// Moving, realtime dragging and the background grid are switched together, so the grid
		/// only shows when IsEditable is true.
		/// </summary>
		private void UpdateDragBehavior()
		{
			if (IsEditable)
			{
				View.AllowMove = true;
				View.DragRoutesRealtime = true;
				View.DragsRealtime = true;
				backgroundGrid.Visible = true;
				return;
			}
			View.AllowMove = false;
			View.DragRoutesRealtime = false;
			View.DragsRealtime = false;
			backgroundGrid.Visible = false;
		}

		/// <summary>
		/// Ignores clipboard changes until an incident with data is shown.
		/// </summary>
		private void OnClipboardChanged(object sender, EventArgs e)
		{
			if (currentIncident == null) return;
			if (currentIncident.Incident == null) return;
			Incident MyIncident = currentIncident.Incident;
			bool NewIncidentHasCutEntities = false;
			// Stops at the first cut graphable entity whose nearest parent is this incident.
			foreach (Tordaza.BowTieXP.Data.SelectedEntity ClippedEntity in EntityClipboard.Inst.CutEntities)
			{
				if (ClippedEntity.Entity is GraphableEntity && ClippedEntity.Entity.GetNearestParent<Incident>() == MyIncident)
				{
					NewIncidentHasCutEntities = true;
					break;
				}
			}
			// Refreshes when cut entities of this incident either appear or disappear. For
			// example, a previous true and a current false still redraws so the cut marks go away,
			// and then false is stored, so a following false/false change skips the refresh.
			if (hadSelectedCutEntities | NewIncidentHasCutEntities)
			{
				RefreshDiagram();
			}
			hadSelectedCutEntities = NewIncidentHasCutEntities;
		}

		/// <summary>
		/// After a move, each selected item writes its position back to its entities, and then the
		/// presenter reloads from the diagram before the view is redrawn.
		/// </summary>
		private void OnSelectionMoved(object sender, EventArgs e)
		{
			if (HasDiagram && IsEditable)
			{
				EditMode = false;
				foreach (Northwoods.Go.GoObject MyGoObject in Selection)
				{
					// Every selected object must be a DiagramItem; any other GoObject in the
					// selection makes this cast throw InvalidCastException.
					DiagramItem MyDiagramItem = (DiagramItem)MyGoObject;
					MyDiagramItem.UpdateNodeEntityPositions(View.Document);
				}
				Presenter.LoadDiagram(Diagram);
				Instance.RefreshDiagram();
			}
		}

		/// <summary>
		/// Clears the hazard menu items and any pending link before dropping the diagram, and then
		/// rebuilds the hazards menu for the empty state.
		/// </summary>
		protected override void ResetView()
		{
			hazardsDropDown?.DropDownItems?.Clear();
			AddEdgeTool.ClearLink();
			Diagram = null;
			Presenter.ApplyLayout();
			Presenter.Diagram = null;
			UpdateHazardsMenu();
		}

		protected override void OnFileOpened()
		{
			UpdateToolTips();
			UpdateHazardsMenu();
		}

		protected override void OnFileReloaded()
		{
			// The base reload handling runs first, and then the tooltips and hazards menu are
			// refreshed like after an open.
			base.OnFileReloaded();
			UpdateToolTips();
			UpdateHazardsMenu();
		}

		public override bool HasDiagram
		{
			get
			{
				return Diagram != null;
			}
		}

		/// <summary>
		/// Every handler added here is removed in UnsubscribeFromCaseFile, so switching case files
		/// leaves no handlers attached to the old one.
		/// </summary>
		protected override void SubscribeToCaseFile(BowTieCaseFile vNewCaseFile)
		{
			base.SubscribeToCaseFile(vNewCaseFile);
			vNewCaseFile.TypeOrPropertyDescriptionChanged += HandleRefreshRequested;
			vNewCaseFile.DefaultFontChanged += OnFontChanged;
			vNewCaseFile.DefaultFontColorChanged += OnFontChanged;
			vNewCaseFile.DefaultExtraInfoFontChanged += OnFontChanged;
			vNewCaseFile.DefaultExtraInfoFontColorChanged += OnFontChanged;
			vNewCaseFile.DisplayOptions.Changed += OnDisplayOptionsChanged;
			vNewCaseFile.UserDataKeyRegistered += OnUserDataKeysChanged;
			vNewCaseFile.UserDataKeyRenamed += OnUserDataKeysChanged;
			vNewCaseFile.UserDataKeysReordered += OnUserDataKeysChanged;
			vNewCaseFile.UserDataKeyUnregistered += OnUserDataKeysChanged;
			vNewCaseFile.UserDataKeyDefaultSettingsChanged += OnUserDataKeysChanged;
			vNewCaseFile.EntityAdded += OnEntityAdded;
			vNewCaseFile.EntityDeleted += OnEntityDeleted;
		}

		private void OnEntityAdded(object sender, EntityAddedEventArgs e)
		{
			// While a migrated file is loading, an added entity only sets the pending flag;
			// otherwise the menu is rebuilt only when the entity is a Hazard.
			if (IsLoadingMigratedFile)
			{
				hazardChangePending = true;
			}
			else if (e.AddedEntity is Hazard) UpdateHazardsMenu();
		}

		private void OnEntityDeleted(object sender, EntityDeletedEventArgs e)
		{
			// Uses the same rule for deletions: during a migrated load it only sets the flag, and
			// afterwards it rebuilds the menu only for a deleted Hazard.
			if (IsLoadingMigratedFile)
			{
				hazardChangePending = true;
			}
			else if (e.DeletedEntity is Hazard) UpdateHazardsMenu();
		}

		protected override void UnsubscribeFromCaseFile(BowTieCaseFile vOldCaseFile)
		{
			base.UnsubscribeFromCaseFile(vOldCaseFile);
			vOldCaseFile.TypeOrPropertyDescriptionChanged -= HandleRefreshRequested;
			vOldCaseFile.DefaultFontChanged -= OnFontChanged;
			vOldCaseFile.DefaultFontColorChanged -= OnFontChanged;
			vOldCaseFile.DefaultExtraInfoFontChanged -= OnFontChanged;
			vOldCaseFile.DefaultExtraInfoFontColorChanged -= OnFontChanged;
			vOldCaseFile.DisplayOptions.Changed -= OnDisplayOptionsChanged;
			vOldCaseFile.UserDataKeyRegistered -= OnUserDataKeysChanged;
			vOldCaseFile.UserDataKeyRenamed -= OnUserDataKeysChanged;
			vOldCaseFile.UserDataKeysReordered -= OnUserDataKeysChanged;
			vOldCaseFile.UserDataKeyUnregistered -= OnUserDataKeysChanged;
			vOldCaseFile.UserDataKeyDefaultSettingsChanged -= OnUserDataKeysChanged;
			vOldCaseFile.EntityAdded -= OnEntityAdded;
			vOldCaseFile.EntityDeleted -= OnEntityDeleted;
		}

		private void OnFontChanged(object sender, EventArgs e)
		{
			RefreshDiagram();
		}

		private void OnDisplayOptionsChanged(object sender, EventArgs e)
		{
			// Clears the selection before redrawing under the new display options.
			DiagramView.ClearSelection();
			RefreshDiagram();
		}

		private void OnUserDataKeysChanged(object sender, EventArgs e)
		{
			RefreshDiagram();
		}
	}
}
