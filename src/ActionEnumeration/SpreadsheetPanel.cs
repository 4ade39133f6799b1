/*
 * Hosts a spreadsheet editor as a single shared user control, with its toolbars, menus and a
 * workbook view plus formula bar that are built lazily. The private constructor builds the
 * controls, restores five explorer visibility flags from the application config and hooks the
 * config's serialize event, so the same five keys are read at start-up and written back before
 * each save. CreateSpreadsheetControl builds the workbook view and formula bar at most once, and
 * only while the chart explorer flag is on. Developer mode, which is off at start-up, locks cells
 * through the shared sheet writer and can strip the toolbars down to a fixed set of items. A
 * selection event with lock-free subscription lets other code follow selection changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Tordaza.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration {
	public sealed partial class SpreadsheetPanel : System.Windows.Forms.UserControl, IDisposable, IBowTieDockableControl {
		private System.EventHandler selectionChangedHandler;
		
		/// <summary>
		/// Subscribing swaps in a combined delegate with a compare-and-exchange loop, so handlers
		/// can be added from several threads without a lock or lost updates.
		/// </summary>
		public event System.EventHandler SelectionChanged {
			add {
				System.EventHandler handler = selectionChangedHandler;
				System.EventHandler assumedValue;
				
				// If another thread replaced the field between the read and the swap,
				// CompareExchange returns that newer delegate, which differs from assumedValue,
				// and the loop retries the combine against it.
				do {
					assumedValue = handler;
					System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(assumedValue, value);
					handler = System.Threading.Interlocked.CompareExchange(ref selectionChangedHandler, value2, assumedValue);
				} while((object)handler != (object)assumedValue);
			}
			// Mirrors add: Delegate.Remove drops the last matching entry of the handler and leaves
			// the list unchanged if the handler is not subscribed; the loop retries on a
			// concurrent change.
			remove {
				System.EventHandler handler = selectionChangedHandler;
				System.EventHandler assumedValue;
				do {
					assumedValue = handler;
					System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(assumedValue, value);
					handler = System.Threading.Interlocked.CompareExchange(ref selectionChangedHandler, value2, assumedValue);
				} while((object)handler != (object)assumedValue);
			}
		}
		
		/// <summary>
		/// Raises SelectionChanged with empty arguments unless suppression is on; with no
		/// subscribers the field is null and nothing is called.
		/// </summary>
		public void OnSelectionChanged() {
			if (suppressSelectionChanged)
				return;
			
			if (selectionChangedHandler != null)
				selectionChangedHandler(this, new System.EventArgs());
		}
		
		/// <summary>
		/// While true, OnSelectionChanged returns at once and subscribers receive nothing.
		/// </summary>
		private bool suppressSelectionChanged = false;
		
		/// <summary>
		/// Single shared panel, created on first read of Instance; the constructor is private, so
		/// Instance is the only way to get one.
		/// </summary>
		private static SpreadsheetPanel instance;
		
		private SpreadsheetGear.Commands.CommandManager commandManager;
		
		internal System.Collections.Generic.List<SpreadsheetGear.IWorksheet> worksheets;
		
		private System.Collections.Generic.List<SpreadsheetGear.IWorksheet> selectedWorksheets;
		
		private System.Collections.Generic.List<SpreadsheetGear.IWorksheet> hiddenWorksheets;
		
		private System.Collections.Generic.List<SpreadsheetGear.IWorksheet> chartWorksheets;
		
		private static long instanceCounter;
		
		private System.Windows.Forms.Panel contentPanel;
		private System.Windows.Forms.ToolStripContainer toolStripContainer;
		private System.Windows.Forms.ToolStrip mainToolStrip;
		private System.Windows.Forms.ToolStripButton newButton;
		private System.Windows.Forms.ToolStripButton saveButton;
		private System.Windows.Forms.ToolStripSeparator separator1;
		private System.Windows.Forms.ToolStripButton printButton;
		private System.Windows.Forms.ToolStripButton exportButton;
		private System.Windows.Forms.ToolStripSplitButton splitMenuButton1;
		private System.Windows.Forms.ToolStripButton undoButton;
		private System.Windows.Forms.ToolStripSeparator separator2;
		private System.Windows.Forms.ToolStripSplitButton splitMenuButton2;
		private System.Windows.Forms.ToolStripButton zoomInButton;
		private System.Windows.Forms.ToolStripButton zoomOutButton;
		private System.Windows.Forms.ToolStripSeparator separator3;
		private System.Windows.Forms.ToolStripButton refreshButton;
		private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
		private System.Windows.Forms.ToolStripSeparator separator4;
		private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
		private System.Windows.Forms.ToolStrip secondaryToolStrip;
		private FontNameBoxHost fontNameHost;
		private System.Windows.Forms.ToolStripComboBox fontSizeBox;
		private System.Windows.Forms.ToolStripSeparator separator5;
		private System.Windows.Forms.ToolStripButton formatButton1;
		private System.Windows.Forms.ToolStripButton formatButton2;
		private System.Windows.Forms.ToolStripButton formatButton3;
		private System.Windows.Forms.ToolStripSeparator separator6;
		private System.Windows.Forms.ToolStripButton formatButton4;
		private System.Windows.Forms.ToolStripButton formatButton5;
		private System.Windows.Forms.ToolStripButton formatButton6;
		private System.Windows.Forms.ToolStripSeparator separator7;
		private System.Windows.Forms.ToolStripButton formatButton7;
		private System.Windows.Forms.ToolStripButton formatButton8;
		private System.Windows.Forms.ToolStripButton formatButton9;
		private System.Windows.Forms.ToolStripButton formatButton10;
		private System.Windows.Forms.ToolStripButton formatButton11;
		private System.Windows.Forms.ToolStripSeparator separator8;
		private System.Windows.Forms.ToolStripButton formatButton12;
		private System.Windows.Forms.ToolStripButton formatButton13;
		private System.Windows.Forms.ToolStripSeparator separator9;
		private System.Windows.Forms.ToolStripDropDownButton colorDropDownButton;
		private ColorToolStripButton fontSelector;
		private ColorToolStripButton borderSelector;
		private System.Windows.Forms.ToolStripComboBox fontSizeComboBox;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem8;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem9;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem10;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem11;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem12;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem13;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem14;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem15;
		private System.Windows.Forms.ToolStripMenuItem cellMenuItem16;
		private System.Windows.Forms.ToolStrip fileToolStrip;
		private System.Windows.Forms.ToolStripButton fileNewButton;
		private System.Windows.Forms.ToolStripButton fileOpenButton;
		private System.Windows.Forms.ToolStripButton fileSaveButton;
		private SheetEventSource changeNotifier;
		private System.Windows.Forms.ToolStripButton filePrintButton;
		private System.Windows.Forms.ToolStrip editToolStrip;
		private System.Windows.Forms.ToolStripButton editButton1;
		private System.Windows.Forms.ToolStripButton editButton2;
		private System.Windows.Forms.ToolStripButton editButton3;
		private System.Windows.Forms.ToolStripButton editButton4;
		private System.Windows.Forms.ToolStripButton editButton5;
		private System.Windows.Forms.ToolStripButton devButton0;
		private ColorToolStripButton rangeSelector;
		private System.Windows.Forms.ToolStripSeparator editSeparator;
		private System.Windows.Forms.ToolStripButton viewButton1;
		private System.Windows.Forms.ToolStripButton viewButton2;
		private System.Windows.Forms.ToolStripButton devButton1;
		private System.Windows.Forms.ToolStripButton devButton2;
		private System.Windows.Forms.ToolStripButton devButton3;
		private System.Windows.Forms.ToolStripButton escalationToolButton;
		private System.Windows.Forms.ToolStripSeparator viewSeparator;
		private System.Windows.Forms.ToolStripLabel statusLabel;
		
		/// <summary>
		/// True if this sheet is open.
		/// </summary>
		public bool IsOpen {
			// Setter does work only when the value actually changes; becoming open also clears
			// openPending, while closing leaves it as it is.
			get {
				return this.isOpen;
			}
			set {
				if (this.isOpen != value) {
					this.isOpen = value;
					
					if (this.isOpen) {
						if (this.openPending)
							this.openPending = false;
					}
				}
			}
		}

		/// <summary>
		/// Starts as true, so a fresh panel reports itself open before any caller sets IsOpen.
		/// </summary>
		private bool isOpen = true;
		private bool openPending = false;
		private bool developerModeEnabled = false;
		
		private bool isSpreadsheetCreated = false;
		private WorkbookView workbookView = null;
		private SpreadsheetGear.Windows.Forms.FormulaBar formulaBar = null;
		private Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
		private bool isCollecting = false;
		private int activeIndex = 0;
		
		private List<PendingChange> pendingChanges = new List<PendingChange>();
		
		private int changeCount = 0;
		
		private long elapsedTicks = 0;
		
		private System.Windows.Forms.SaveFileDialog saveDialog;
		
		private System.Windows.Forms.OpenFileDialog openDialog;
		
		private bool layoutDone = false;
		
		private bool autoFit = true;
		
		private bool showGridlines = true;
		
		private bool showFormulaBar = true;
		
		private bool showToolbar = true;
		
		private bool ignoreDpi = false;
		
		private bool rescaleRequested = false;
		
		private string currentFontName = StringTable.GetResourceString(91739);
		
		private bool suppressFontSizeEvents = false;
		
		/// <summary>
		/// Default size in points, paired with the resource-based default font name above.
		/// </summary>
		private double currentFontSize = 11.0;
		
		private SelectionKind selectionKind = SelectionKind.None;
		
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Initialiser constructor.
		/// </summary>
		private SpreadsheetPanel() {
			// Controls must exist first, because the steps below set toolbar button visibility and
			// the config-driven visibility properties.
			this.InitializeComponent();
			this.LoadConfig();
			// Keeps the explorer visibility flags in the saved config; OnBeforeSerialize writes
			// them under the same keys that LoadConfig read them from.
			Tordaza.BowTieXP.Config.BeforeSerialize += new System.EventHandler(this.OnBeforeSerialize);
			
			this.RefreshControlStates(null);
			
			// The four developer buttons are shown only under the developer account flag,
			// independent of the DeveloperMode property set below.
			devButton0.Visible = Tordaza.BowTieXP.Config.RunningUnderDevAccount;
			devButton1.Visible = Tordaza.BowTieXP.Config.RunningUnderDevAccount;
			devButton2.Visible = Tordaza.BowTieXP.Config.RunningUnderDevAccount;
			devButton3.Visible = Tordaza.BowTieXP.Config.RunningUnderDevAccount;
			
			// Assigning false runs the setter, which unlocks cells on the shared sheet writer and
			// leaves the toolbars untouched.
			this.DeveloperMode = false;
			
			this.RegisterToolStrips();
			// Both arguments are the current device DPI, so icons are drawn once for the starting
			// scale; later DPI changes come through RescaleConstantsForDpi.
			this.RenderIcons(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
		
		/// <summary>
		/// Lazy creation: the first read runs the whole constructor, including config loading and
		/// event hooking.
		/// </summary>
		public static SpreadsheetPanel Instance {
			get {
				if (SpreadsheetPanel.instance == null)
					SpreadsheetPanel.instance = new SpreadsheetPanel();
				
				return SpreadsheetPanel.instance;
			}
		}

		#region Dpi Scaling
		/// <summary>
		/// Calls the base rescale first, then redraws the toolbar icons for the new DPI.
		/// </summary>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			RenderIcons(deviceDpiOld, deviceDpiNew);
		}
		
		/// <summary>
		/// The DPI arguments are not used; the file, main and edit strips are re-rendered from
		/// their current state, while the secondary strip is not passed in.
		/// </summary>
		private void RenderIcons(int deviceDpiOld, int deviceDpiNew) {
			DpiTools.RenderToolStripIcons(this.editToolStrip);
			DpiTools.RenderToolStripIcons(this.mainToolStrip);
			DpiTools.RenderToolStripIcons(this.fileToolStrip);
		}
		#endregion

		#region Config Save/Restore
		/// <summary>
		/// Each flag is stored as an XML boolean string (true or false) so that
		/// XmlConvert.ToBoolean in LoadConfig can parse it back.
		/// </summary>
		private void OnBeforeSerialize(object _, EventArgs __) {
			Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(458847)] = XmlConvert.ToString(ChartExplorerVisible);
			Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(458884)] = XmlConvert.ToString(RangeExplorerVisible);
			Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(458965)] = XmlConvert.ToString(ShapeExplorerVisible);
			Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(459054)] = XmlConvert.ToString(WorkbookDesignerVisible);
			Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(459131)] = XmlConvert.ToString(WorkbookExplorerVisible);
		}

		/// <summary>
		/// Each key falls back to a resource default when absent; the chart explorer uses a
		/// different default resource from the other four. XmlConvert.ToBoolean accepts true,
		/// false, 1 or 0 and throws FormatException on anything else.
		/// </summary>
		private void LoadConfig() {
			ChartExplorerVisible = XmlConvert.ToBoolean(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(458847), StringTable.GetResourceString(198872)));
			RangeExplorerVisible = XmlConvert.ToBoolean(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(458884), StringTable.GetResourceString(174236)));
			ShapeExplorerVisible = XmlConvert.ToBoolean(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(458965), StringTable.GetResourceString(174236)));
			WorkbookDesignerVisible = XmlConvert.ToBoolean(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(459054), StringTable.GetResourceString(174236)));
			WorkbookExplorerVisible = XmlConvert.ToBoolean(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(459131), StringTable.GetResourceString(174236)));
		}
		
		/// <summary>
		/// Cell locking on the shared writer always follows this flag, while the toolbar pruning
		/// happens only when turning the mode on with the chart explorer visible.
		/// </summary>
		private bool DeveloperMode {
			get {
				return developerModeEnabled;
			}
			set {
				// Turning the mode off unlocks cells again, but toolbar items removed by an
				// earlier switch-on are not put back.
				developerModeEnabled = value;
				BowTieSheetWriter.Instance.CellsLocked = value;
				
				if (developerModeEnabled && ChartExplorerVisible)
					ConfigureDeveloperToolbars();
			}
		}

		/// <summary>
		/// Removes every toolbar item that is not in the kept list from all four strips and gives
		/// the workbook view an empty context menu, so right-click offers no commands.
		/// </summary>
		private void ConfigureDeveloperToolbars() {
			// only these items stay on the toolbars
			var kept_items = new ToolStripItem[] { fileNewButton, fileSaveButton, newButton, saveButton, exportButton, fontSizeComboBox, changeNotifier };
			// The same kept list is passed to every strip; an item is only found in the strip that
			// actually holds it, so each strip keeps just its own matches.
			DisableOtherItems(fileToolStrip, kept_items);
			DisableOtherItems(mainToolStrip, kept_items);
			DisableOtherItems(secondaryToolStrip, kept_items);
			DisableOtherItems(editToolStrip, kept_items);
			
			workbookView.ContextMenu = new ContextMenu();
		}

		/// <summary>
		/// Disables and removes every item of the strip that is not in kept_items, using reference
		/// identity through Array.IndexOf. If nothing is left, the strip itself is removed from its
		/// parent.
		/// </summary>
		private void DisableOtherItems(ToolStrip tool_strip, ToolStripItem[] kept_items) {
			var other_items = new List<ToolStripItem>();
			// Candidates are gathered first, because removing from tool_strip.Items while
			// enumerating it would break the enumeration.
			foreach (ToolStripItem item in tool_strip.Items) {
				if (Array.IndexOf(kept_items, item) < 0)
					other_items.Add(item);
			}
			
			foreach (var item in other_items)
				item.Enabled = false;
			
			foreach (var item in other_items)
				tool_strip.Items.Remove(item);
			
			// For example, a strip holding only items not in the list ends up with zero items and
			// is taken off its container.
			if (tool_strip.Items.Count == 0)
				tool_strip.Parent.Controls.Remove(tool_strip);
		}
		#endregion

		#region Workbook Load/Unload

		/// <summary>
		/// Builds the workbook view and formula bar into the content panel. It does nothing once
		/// built, and also does nothing while the chart explorer flag is off, in which case a later
		/// call can still build them.
		/// </summary>
		private void CreateSpreadsheetControl() {
			if (isSpreadsheetCreated)
				return;
			
			if (!ChartExplorerVisible)
				return;
			
			Console.WriteLine(StringTable.GetResourceString(459188));
			this.workbookView = new WorkbookView();
			//
			// this.workbookView
			//
			this.workbookView.AllowChartExplorer = false;
			// All built-in explorers and the designer are disallowed on the view itself, whatever
			// the panel's own visibility flags say.
			this.workbookView.AllowRangeExplorer = false;
			this.workbookView.AllowShapeExplorer = false;
			this.workbookView.AllowWorkbookDesigner = false;
			this.workbookView.AllowWorkbookExplorer = false;
			this.workbookView.Name = StringTable.GetResourceString(459295);
			// Error, shape, tab, range-selection and range-change events from the view are all
			// routed to this panel's handlers.
			this.workbookView.ShowError += new SpreadsheetGear.Windows.Forms.ShowErrorEventHandler(this.OnShowError);
			this.workbookView.ShapeSelectionChanged += new SpreadsheetGear.Windows.Forms.ShapeSelectionChangedEventHandler(this.OnShapeSelectionChanged);
			this.workbookView.ActiveTabChanged += new SpreadsheetGear.Windows.Forms.ActiveTabChangedEventHandler(this.OnActiveTabChanged);
			this.workbookView.RangeSelectionChanged += new SpreadsheetGear.Windows.Forms.RangeSelectionChangedEventHandler(this.OnRangeSelectionChanged);
			this.workbookView.RangeChanged += new SpreadsheetGear.Windows.Forms.RangeChangedEventHandler(this.OnRangeChanged);

			// The fill control is added before the top-docked formula bar. WinForms docks the last
			// added control first, so the bar takes the top strip and the view fills the rest.
			this.workbookView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentPanel.Controls.Add(this.workbookView);
			//
			// this.formulaBar
			//
			this.formulaBar = new SpreadsheetGear.Windows.Forms.FormulaBar();
			this.formulaBar.Name = StringTable.GetResourceString(459320);
			// Keeps the formula bar out of the tab order.
			this.formulaBar.TabStop = false;

			this.formulaBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.contentPanel.Controls.Add(this.formulaBar);
			
			// The flag is set before InitializeSpreadsheet, so a call back into this method during
			// initialisation returns early and does not build a second control.
			isSpreadsheetCreated = true;
			InitializeSpreadsheet();
		}

		/// <summary>
		/// Creates a new workbook set using the invariant culture, so number and formula parsing in
		/// it does not follow the user's regional settings, and makes it the view's active set.
		/// </summary>
		private void CreateWorkbookSet() {
			IWorkbookSet workbook_set = SpreadsheetGear.Factory.GetWorkbookSet(CultureInfo.InvariantCulture);
			workbookView.ActiveWorkbookSet = workbook_set;
		}

		#endregion

		#region Layout

		/// <summary>
		/// Places the strips once the control loads: the file and edit strips share the first row
		/// with 3-pixel gaps, and the main and secondary strips sit on rows 25 and 50 pixels down.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			fileToolStrip.Location = new System.Drawing.Point(3, 0);
			// For example, a file strip 120 pixels wide puts the edit strip at x = 3 + 120 + 3 =
			// 126.
			editToolStrip.Location = new System.Drawing.Point(3 + fileToolStrip.Width + 3, 0);
			mainToolStrip.Location = new System.Drawing.Point(3, 25);
			secondaryToolStrip.Location = new System.Drawing.Point(3, 50);
		}

		#endregion
	}
}
