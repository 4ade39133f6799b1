/*
 * Sets up a single shared Windows Forms view of a bow-tie diagram, created on first read of
 * Instance, that keeps its toolbars and display modes in step with the application settings and
 * the current filter. The private constructor builds the controls, wires the diagram, scales for
 * the current DPI and copies every setting into the controls. It then subscribes to settings and
 * filter change events, which re-run the same sync or filter steps. InitializeDiagram attaches the
 * presenter and animation manager, hides the link, navigation and edit toolbars, and fills the
 * barrier-grouping menu. It also hooks command transactions, clipboard changes and animation
 * completion.
 */
#pragma warning disable IDE1006 // Naming Styles

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.Windows.Forms;

using Northwoods.Go;

namespace ActionEnumeration
{
  public sealed partial class BowTieDiagramView : BaseDiagramForm
  {
    /// <summary>
    /// Backing field for Presenter; assign it only through that property so the base class
    /// DiagramView is updated with it.
    /// </summary>
    private ActionCollector presenter;
    /// <summary>
    /// Backing field for Options; assign it through that property so CurrentAnimationManager stays
    /// the same object.
    /// </summary>
    private TertiaryAnimationManager options;

    private ToolStripButton zoomInButton;
    private ToolStripComboBox zoomComboBox;
    private ToolStripButton zoomOutButton;
    private ToolStripLabel zoomLabel;
    private ToolStripButton showNoneButton;
    private ToolStripButton redoButton;
    private ToolStripButton cutButton;
    private ToolStripButton copyButton;
    private ToolStripButton pasteButton;
    private ToolStripButton deleteButton;
    private ToolStripButton printButton;
    private ToolStripButton exportButton;
    private ToolStripButton refreshButton;
    private ToolStrip editToolStrip;
    private ToolStrip viewToolStrip;
    private ToolStrip linkToolStrip;
    private ToolStripLabel filterLabel;
    private ToolStripComboBox filterComboBox;
    private FlowLayoutPanel legendPanel;
    private ToolStrip filterToolStrip;
    private ToolStrip navigationToolStrip;
    private ImageList iconImages;
    private ToolStripButton fitButton;
    private ToolStripButton overviewButton;
    private ToolStripButton gridButton;
    private ToolStripButton snapButton;
    private ToolStripButton showLegendButton;
    private ToolStripComboBox layoutComboBox;
    private ToolStripButton layoutButton;
    private ToolStripButton alignButton;
    private ToolStripButton distributeButton;
    private ToolStrip arrangeToolStrip;
    private ToolStripLabel arrangeLabel;
    private ToolStripButton alignLeftButton;
    private ToolStripButton alignRightButton;
    private ToolStripButton alignTopButton;
    private ToolStripButton alignBottomButton;
    private ToolStripButton alignCenterButton;
    private ToolStripButton distributeHorizontalButton;
    private ToolStripButton showTextButton;
    private ToolStripButton lockButton;
    private ToolStripDropDownButton barrierGroupingDropDown;
    private ToolStrip barrierToolStrip;
    private ToolStripDropDownButton displayDropDown;
    private ToolStripButton printPreviewButton;
    private ToolStripLabel statusLabel;
    private ToolStripSeparator containerSeparator;
    private ToolStripSeparator editSeparator;
    private ToolStripSeparator exportSeparator;
    private ToolStripSeparator filterEndSeparator;
    private ToolStripSeparator formatSeparator;
    private ToolStripSeparator insertSeparator;
    private ToolStripSeparator legendSeparator;
    private ToolStripSeparator navigationSeparator;
    private ToolStripSeparator noteSeparator;
    private ToolStripSeparator viewSeparator;
    private ToolStripLabel countLabel;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripSeparator toolStripSeparator7;
    private ToolStripSeparator toolStripSeparator8;
    private ToolStripDropDownButton exportDropDown;
    private ToolStripDropDownButton layoutDropDown;
    private ToolStripDropDownButton helpDropDown;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStrip helpToolStrip;
    private ToolStrip exportToolStrip;
    private ToolStripDropDownButton exportPdfDropDown;
    private ToolStripDropDownButton exportImageDropDown;
    private ToolStripDropDownButton barrierGroupingMenu;
    private ToolStripSeparator toolStripSeparator10;
    private ToolStripButton helpButton;
    private ToolStripButton aboutButton;
    private ToolStripButton printSetupButton;
    private ToolStripButton zoomToFitButton;
    private ToolStrip zoomToolStrip;
    private ToolStripDropDownButton settingsDropDown;

    private bool isLoaded = false;
    private bool isUpdating = false;
    private bool isDragging = false;
    private Hazard selectedHazard = null;
    private bool isEditing = false;
    private Dictionary<Type, string> typeLabels = new Dictionary<Type, string>();
    private Guid selectedId = Guid.Empty;
    private Hazard hazard = null;
    private bool isSelectionLocked = false;

    /// <summary>
    /// Five legend slots, each a box, an aligned entry and a label; all stay null until something
    /// creates them.
    /// </summary>
    private GoRectangle legendBox1 = null;
    private AlignedTextBlock legendEntry1 = null;
    private GoText legendLabel1 = null;
    private GoRectangle legendBox2 = null;
    private AlignedTextBlock legendEntry2 = null;
    private GoText legendLabel2 = null;
    private GoRectangle legendBox3 = null;
    private AlignedTextBlock legendEntry3 = null;
    private GoText legendLabel3 = null;
    private GoRectangle legendBox4 = null;
    private AlignedTextBlock legendEntry4 = null;
    private GoText legendLabel4 = null;
    private GoRectangle legendBox5 = null;
    private AlignedTextBlock legendEntry5 = null;
    private GoText legendLabel5 = null;

    private readonly FilterModeSelector selectionTracker = new FilterModeSelector();
    private CaseFileWatcher zoomController = new CaseFileWatcher();
    private AdvancedFilterForm filterState = null;
    private readonly TreeSelectorControl propertyBag = new TreeSelectorControl();
    private bool isFiltering = false;
    private bool isRendering = false;

    private CheckBox showLinksCheckBox = new CheckBox();
    private CheckBox showCausesCheckBox = new CheckBox();
    private CheckBox showBarriersCheckBox = new CheckBox();
    private CheckBox showHazardsCheckBox = new CheckBox();
    private CheckBox showConsequencesCheckBox = new CheckBox();
    /// <summary>
    /// These option boxes get their captions from DiagramStrings when constructed, while the five
    /// check boxes above have no text set here.
    /// </summary>
    private CheckBox showLinksOption = new CheckBox { Text = DiagramStrings.BowTieDiagram_ShowLinks };
    private CheckBox showTopLevelLinksOption = new CheckBox { Text = DiagramStrings.BowTieDiagram_ShowTopLevelLinksOnly };
    private CheckBox showCodesOption = new CheckBox { Text = DiagramStrings.BowTieDiagram_ShowCodesOnly };
    private CheckBox showFreeTextOption = new CheckBox { Text = DiagramStrings.BowTieDiagram_ShowFreeText };
    private CheckBox showTripodOption = new CheckBox { Text = DiagramStrings.Bowtiediagramcontrol_ShowTripodCausations };
    private CheckBox expandCheckBox = new CheckBox { Text = DiagramStrings.Bowtiediagramcontrol_OnlyShowBRFSummary };

    /// <summary>
    /// The range filter starts with its selection spanning -1 to 1 and a transparent background so
    /// the host's color shows through.
    /// </summary>
    private readonly RangeFilterPanel rangeSlider = new RangeFilterPanel
    {
      SelectedMinimum = -1f,
      SelectedMaximum = 1f,
      BackColor = Color.Transparent
    };

    private readonly TreeSelectorControl fillOutTree = new TreeSelectorControl();
    private bool isInitialized = false;
    protected bool hasQuestionMatch = false;
    /// <summary>
    /// The date picker starts at the widest range DateTime allows, from MinValue to MaxValue.
    /// </summary>
    private readonly DateRangePicker dateRange = new DateRangePicker(DateTime.MinValue, DateTime.MaxValue);
    private readonly TreeSelectorControl connectorStyle = new TreeSelectorControl();
    private DisplayOptionsDialog session = null;
    private SoobMatrix matrix = null;
    private Operation currentOperation = null;
    private IContainer components = null;

    /// <summary>
    /// Holds the one form built by Instance; it stays null until the first read of that property.
    /// </summary>
    private static BowTieDiagramView instance = null;

    /// <summary>
    /// The four shape types this view treats as item views.
    /// </summary>
    private static readonly Type[] itemViewTypes = new Type[]
    {
      typeof(BasicNodeShape),
      typeof(ConsequenceNode2),
      typeof(HazardEndShape),
      typeof(HazardShape)
    };

    /// <summary>
    /// Fixed spacing and height values; the two derived ones work out to 2 × 150 = 300 and 5 × 40 =
    /// 200.
    /// </summary>
    private static readonly float smallSpacing = 15f;
    private static readonly float mediumSpacing = 150f;
    private static readonly float rowHeight = 40f;
    private static readonly float doubleMediumSpacing = 2f * mediumSpacing;
    private static readonly float fiveRowHeights = 5f * rowHeight;

    /// <summary>
    /// Private, so Instance is the only way to create the form.
    /// </summary>
    private BowTieDiagramView()
    {
      // Must run first: InitializeDiagram and ApplyDpiScaling use controls such as layoutDropDown
      // and legendPanel that this creates.
      InitializeComponent();
      InitializeDiagram();
      // No rescale is in progress, so the old and new DPI are the same current value.
      ApplyDpiScaling(this.GetDeviceDpi(), this.GetDeviceDpi());
      // Must follow InitializeDiagram, because it sets Options.Enabled and Options is only
      // assigned there.
      SyncControlsFromOptions();
      // Both sources are shared singletons, so from here on their events reach this form.
      ApplicationSettings.Instance.SettingsChanged += new EventHandler(OnDataChanged);
      FilterRegistry.Instance.CurrentFilter.Changed += new EventHandler(OnCurrentFilterChanged);
    }

    /// <summary>
    /// The context menu strip that will appear when controls or links are right-clicked/
    /// </summary>
    public ContextMenuStrip EntityContextMenuStrip { get; set; }

    /// <summary>
    /// Any change to the application settings re-copies all of them into the controls.
    /// </summary>
    private void OnDataChanged(
    object sender,
    EventArgs e)
    {
      SyncControlsFromOptions();
    }

    /// <summary>
    /// Copies settings one way, from ApplicationSettings into the buttons, check boxes and diagram
    /// mode properties; nothing here writes back to the settings.
    /// </summary>
    private void SyncControlsFromOptions()
    {
      showLegendButton.Checked = ApplicationSettings.Instance.ShowLegend;
      showTextButton.Checked = ApplicationSettings.Instance.ShowText;

      // Options is enabled or disabled with the ShowText setting, the same flag that drives
      // showTextButton.
      Options.Enabled
        = ApplicationSettings.Instance.ShowText;

      DiagramStyle =
        ApplicationSettings.Instance.DiagramStyle;
      ConnectorMode =
        ApplicationSettings.Instance.ConnectorMode;
      LabelMode =
        ApplicationSettings.Instance.LabelMode;
      BarrierMode =
        ApplicationSettings.Instance.BarrierMode;
      
      showBarriersCheckBox.Checked =
        ApplicationSettings.Instance.ShowBarriers;
      showConsequencesCheckBox.Checked =
        ApplicationSettings.Instance.ShowConsequences;
      showHazardsCheckBox.Checked =
        ApplicationSettings.Instance.ShowHazards;

      showCodesOption.Checked =
        ApplicationSettings.Instance.ShowCodesOnly;
      showFreeTextOption.Checked =
        ApplicationSettings.Instance.ShowFreeText;
      showLinksOption.Checked =
        ApplicationSettings.Instance.ShowLinks;
      showTopLevelLinksOption.Checked =
        ApplicationSettings.Instance.ShowTopLevelLinksOnly;

      showLinksCheckBox.Checked =
        ApplicationSettings.Instance.ShowLinkedItems;
      showCausesCheckBox.Checked =
        ApplicationSettings.Instance.ShowCauses;

      showTripodOption.Checked =
        ApplicationSettings.Instance.ShowTripodCausations;

      expandCheckBox.Checked =
        ApplicationSettings.Instance.OnlyShowBrfSummary;

      // Called last, after every value has been copied, so the drop-downs and theme are refreshed
      // from the new settings.
      UpdateDisplayDropDown();
      UpdateSettingsDropDown();
      ApplyToolStripTheme();
    }

    /// <summary>
    /// On a filter change it reports the filter status, updates the back color for filters, then
    /// applies the filters, in that order.
    /// </summary>
    private void OnCurrentFilterChanged
    (
      object sender,
      EventArgs e
    )
    {
      ReportFilterStatus();
      UpdateBackColorForFilters();
      ApplyFilters();
    }

    public static BowTieDiagramView Instance
    {
      get
      {
        // The first read constructs the form; every later read returns that same object.
        if (instance == null)
          instance = new BowTieDiagramView();
        return instance;
      }
    }

    /// <summary>
    /// Allows us to control how the DPI changes are handled.
    /// </summary>
    /// <param name="deviceDpiOld"></param>
    /// <param name="deviceDpiNew"></param>
    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
      // The base class rescales first, then this view's own DPI-dependent sizes are recomputed for
      // the new DPI.
      base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
      ApplyDpiScaling(deviceDpiOld, deviceDpiNew);
    }

    /// <summary>
    /// Recomputes the pixel-based constants which affect layout dependent
    /// upon the value of <see cref="this.GetDeviceDpi()"/>.
    /// </summary>
    /// <param name="deviceDpiOld">Iff rescaling this is the old value of <see cref="this.GetDeviceDpi()"/> otherwise the same as <paramref name="deviceDpiNew"/>.</param>
    /// <param name="deviceDpiNew">The new value of <see cref="this.GetDeviceDpi()"/>.</param>
    private void ApplyDpiScaling(int deviceDpiOld, int deviceDpiNew)
    {
      // Re-renders the legend panel's tool-strip icons for the current DPI.
      DpiTools.RenderToolStripIcons(legendPanel);

      // Only items that host a control are resized, to 150 × 24 at 96 DPI converted by From96Dpi;
      // plain menu items fail the as-cast and are skipped.
      foreach (object item in layoutDropDown.DropDownItems)
      {
        ToolStripControlHost host = item as ToolStripControlHost;
        if (host != null)
          host.Size = this.From96Dpi(new Size(150, 24));
      }
    }

    /// <summary>
    /// With no presenter attached the diagram is never editable.
    /// </summary>
    internal bool IsEditable
    {
      get
      {
        if (Presenter == null)
          return false;
        else
          return Presenter.IsEditable;
      }
    }

    /// <summary>
    /// Unlike IsEditable, the default with no presenter is true, so items stay selectable.
    /// </summary>
    internal bool IsSelectable
    {
      get
      {
        if (Presenter == null)
          return true;
        else
          return Presenter.IsSelectable;
      }
    }

    /// <summary>
    /// The setter also hands the same object to DiagramView, so the base class and this form share
    /// one presenter.
    /// </summary>
    private ActionCollector Presenter
    {
      get
      {
        return presenter;
      }
      set
      {
        presenter = value;
        DiagramView = value;
      }
    }

    /// <summary>
    /// The setter also sets CurrentAnimationManager to the same object.
    /// </summary>
    private TertiaryAnimationManager Options
    {
      get
      {
        return options;
      }
      set
      {
        options = value;
        CurrentAnimationManager = value;
      }
    }

    /// <summary>
    /// Order matters: the presenter needs View.Document, handlers are attached before the menu
    /// state is computed, and the state updates run last once every event is wired.
    /// </summary>
    private void InitializeDiagram()
    {
      // Starts with the selective visibility filter alone (its mode starts on) before any
      // presenter or handler exists.
      HoldSelectiveVisibilityFilter();
      // Brings the diagram view to the front of the form's child controls.
      View.BringToFront();

      Presenter
        = new ActionCollector(View.Document, true);
      // Subscribes to presenter state changes right after creation, before any other setup can
      // raise them.
      Presenter.StateChanged += new EventHandler(OnPresenterStateChanged);
      // Uses the shared TertiaryAnimationManager instance rather than a new one per view.
      Options
        = TertiaryAnimationManager.Instance;
      SetupDocumentAppearance();   // Setup visual attributes of document.
      View.SelectionMoved +=
        new EventHandler(OnSelectionMoved);
      SetupTrees();

      // Note that while it is accurate to say that the complete bow-tie view is always
      // "visible", not showing the tool-strips is one step on the path to being in a state where it 
      // does not show them until you click in a control on the diagram.
      linkToolStrip.Visible = false;
      linkToolStrip.Enabled = false;
      navigationToolStrip.Visible = false;
      navigationToolStrip.Enabled = false;
      editToolStrip.Visible = false;
      editToolStrip.Enabled = false;
      BuildBarrierGroupingMenu();
      // Command transactions report their begin and end to this view.
      CommandManager.Inst.TransactionBegun += new EventHandler(OnTransactionBegun);
      CommandManager.Inst.TransactionEnded += new EventHandler(OnTransactionEnded);

      // The direct cast and the next line rely on the view already having a GoToolContext mouse
      // tool registered.
      GoToolContext contextTool
        = (GoToolContext)View.FindMouseTool(typeof(GoToolContext));
      // Turns off the context tool's single-selection mode, so a right-click is not limited to
      // selecting one object.
      contextTool.SingleSelection = false;

      // Clipboard changes notify this view.
      EntityClipboard.Inst.ClipboardChanged += new EventHandler(OnClipboardChanged);
      // When the animation manager reports all animations completed, the view handles it as a
      // document change.
      Options.AllCompleted += new EventHandler(HandleDocumentChanged);
      UpdateMenuState();
      UpdateFontToolStrips(); // Update font tool-strips
      UpdateRightToLeftToolStrips(); // Update RTL tool-strips
      UpdateSearchGridPlacement(); // Evaluate search grid placement
    }

    /// <summary>
    /// Clears the menu first, so calling this again rebuilds the menu instead of adding duplicate
    /// entries.
    /// </summary>
    private void BuildBarrierGroupingMenu()
    {
      barrierGroupingMenu.DropDownItems.Clear();
      Array groupingModes
        = Enum.GetValues(typeof(DiagramDisplayOptions.VisualBarrierGroupingMode));

      foreach (DiagramDisplayOptions.VisualBarrierGroupingMode mode
        in groupingModes)
      {
        // One radio button per enum value; Tag carries the mode for the change handler, the
        // minimum width is 150 with no minimum height, and only Off starts checked.
        RadioButton radioButton = new RadioButton
        {
          BackColor = Color.Transparent,
          Tag = mode,
          MinimumSize = new Size(150, 0),
          Margin = Padding.Empty,
          Checked = (mode == DiagramDisplayOptions.VisualBarrierGroupingMode.Off)
        };

        // Every radio button shares the same CheckedChanged handler, which can tell the buttons
        // apart by their Tag.
        radioButton.CheckedChanged += new EventHandler(OnBarrierGroupingCheckedChanged);

        // Each radio button is wrapped in a ToolStripControlHost so it can sit in the drop-down's
        // item list.
        ToolStripControlHost host
          = new ToolStripControlHost(radioButton)
          {
            Margin = Padding.Empty
          };

        barrierGroupingMenu.DropDownItems.Add(host);
      }

      // Compacts the drop-down only after all mode entries have been added.
      ControlTools.CompactDropDownMenu(barrierGroupingMenu, false);
    }
  }
}
#pragma warning restore IDE1006 // Naming Styles
