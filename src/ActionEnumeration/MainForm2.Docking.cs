using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class MainForm2 : Form
	{
		private DockablePanel[] DockItems = new DockablePanel[0];
		private PanelState panelState = PanelState.Hidden;
		private bool suppressWindowStateSave = false;
		private bool isRestoringLayout = false;
		private bool isClosing = false;
		private bool isUpdatingMenus = false;
		private Tordaza.BowTieXP.Data.DiagramDisplayOptions displayOptions = null;
		private Tordaza.BowTieXP.Data.UI.IBowTieDockableControl dockedControl = null; 
		private Tordaza.BowTieXP.Data.UI.IBowTieDockableControl dockableControl = null;
		private HostDialog hostDialog = null;
		private SuggestionPanel suggestionPanel = null;
		private ProgressOverlay progressOverlay = null;
		private System.Windows.Forms.ImageList imageList = null;
		private System.Collections.Generic.List<Tordaza.BowTieXP.Data.UI.IBowTieDockableControl> panelList = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.UI.IBowTieDockableControl>();		
		private bool autoLayout = true;
		private readonly ShortcutMessageFilter viewState = new ShortcutMessageFilter();
		private System.Collections.Generic.List<BaseDiagramForm> dockItemList = new System.Collections.Generic.List<BaseDiagramForm>();
		private System.Windows.Forms.Keys shortcutKeys = Keys.None;
		private SaveChangesPromptForm.PromptAction currentMode = SaveChangesPromptForm.PromptAction.Cancel;

		private MainForm2()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			
			InitializeComponents();
			

			var restored = WindowPlacementStore.Instance.RestoreWindowPosition(this, StringTable.GetResourceString(35405));
			InitializeMenus();  
			CreateDockItems(); 			
            LicenseManager2.Instance.ConfigureForm(this);

            DragOver += new DragEventHandler(OnFormDragOver);
            DragDrop += new DragEventHandler(OnFormDragDrop);

			// The startup layout can only be restored after CreateDockItems has built the panels
			// it refers to.
			RestoreStartupLayout(); 
			// Passing the same DPI as both old and new gives an initial pass at the current screen
			// DPI.
			UpdateDpiResources(this.GetDeviceDpi(), this.GetDeviceDpi());

			BowTieReportSectionBase.DialogOwner = this;
        }

		private static readonly string LayoutFileName = StringTable.GetResourceString(53003);
		private static readonly string DefaultLayoutFileName = StringTable.GetResourceString(53040);
		private static readonly string BackupLayoutFileName = StringTable.GetResourceString(53077);
		private static readonly string SettingsFileName = StringTable.GetResourceString(53118);

		private void CreateDockItems()
		{   
			ConfigureTheme();        
            ConfigureDockingOptions();        
            scrapBookPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16589), Text = ReportListViewIds.FormMainDocking_ScrapBook, Tag = StringTable.GetResourceString(16608)};
			diagramOverviewPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16647), Text = ReportListViewIds.FormMainDocking_DiagramOverview, Tag = StringTable.GetResourceString(16678)};
			findResultsPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16711), Text = ReportListViewIds.FormMainDocking_FindResults, Tag = StringTable.GetResourceString(4027)};
			qualityChecksPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16734), Text = ReportListViewIds.FormMainDocking_QualityChecks, Tag = StringTable.GetResourceString(14179)};
			colorLegendPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16761), Text = ReportListViewIds.FormMain_ColorLegend, Tag = StringTable.GetResourceString(16784)};
			treeViewPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16815), Text = ReportListViewIds.FormMainDocking_TreeView, Tag = StringTable.GetResourceString(16832)};
			editorPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16857), Text = ReportListViewIds.FormMainDocking_Editor, Tag = StringTable.GetResourceString(16870)};
			detailsPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16887), Text = ReportListViewIds.FormMainDocking_ListView, Tag = StringTable.GetResourceString(16904)};
			caseOverviewPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16929), Text = ReportListViewIds.FormMainDocking_CaseOverview, Tag = StringTable.GetResourceString(16954)};
			relationshipModelPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(16995), Text = ReportListViewIds.FormMainDocking_RelationshipModel, Tag = StringTable.GetResourceString(17030)};
			// The two diagram views cannot float, so they always stay inside the dock panel.
			hazardView = new DockablePanel() {PersistId = StringTable.GetResourceString(17053), Text = ReportListViewIds.FormMain_Diagram, AllowFloating = false, Tag = StringTable.GetResourceString(17068)};
			diagramView = new DockablePanel() {PersistId = StringTable.GetResourceString(17091), Text = ReportListViewIds.BscatDiagram, AllowFloating = false, Tag = StringTable.GetResourceString(8610)};
			timelineView = new DockablePanel() {PersistId = StringTable.GetResourceString(17122), Text = ReportListViewIds.FormMain_IncidentTimeline, AllowFloating = true, Tag = StringTable.GetResourceString(17139)};
			incidentManagerPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(17162), Text = ReportListViewIds.FormMainDocking_IncidentManager, Tag = StringTable.GetResourceString(17193)};
			soobMatrixPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(17232), Text = ReportListViewIds.FormMainDocking_SoobMatrix, Tag = StringTable.GetResourceString(17265)};
			spreadSheetPanel = new DockablePanel() {PersistId = StringTable.GetResourceString(17294), Text = ReportListViewIds.FormMainDocking_SpreadSheet, Tag = StringTable.GetResourceString(17317)};

			// Every panel must be in this array. ApplyIconDpi and both layout paths iterate only
			// this array, so a panel left out keeps a stale DockPaneName and is never re-attached
			// after a restore.
			DockItems = new DockablePanel[] {
				scrapBookPanel,				
				diagramOverviewPanel,				
				findResultsPanel,
				qualityChecksPanel,								
				colorLegendPanel,
				treeViewPanel,				
				editorPanel,				
				detailsPanel,				
				caseOverviewPanel,				
				relationshipModelPanel,				
				hazardView,				
				diagramView,				
				timelineView,				
				incidentManagerPanel,				
				soobMatrixPanel,							
				spreadSheetPanel,
			};
			HostViews();
		
			// Layout is suspended while all sixteen panels are docked, and ResumeLayout(true) then
			// runs the pending layout once.
			SuspendLayout();
			ApplyDockLayout();
			
			ResumeLayout(true);
		}

		private void ApplyIconDpi()
		{
			foreach (DockablePanel toolWindow in DockItems)
			{
				// Icons are fitted to a 16-pixel size.
				Tordaza.Windows.Forms.DpiTools.FixFormIcon(toolWindow, 16);
			}
		}

		private void ConfigureTheme()
		{
			dockTheme = new DockTheme();
			dockTheme.Measures.DockPadding = 1;
			// The status bar and main window reuse the inactive caption background so they match
			// the tool windows.
			var docBackground = dockTheme.ColorPalette.ToolWindowCaptionInactive.Background;
            dockTheme.ColorPalette.MainWindowStatusBarDefault.Background = docBackground;
            dockTheme.ColorPalette.MainWindowActive.Background = docBackground;
            
            // This tool strip only supplies the default BackColor and is disposed straight away.
            // All palette colours are changed before ApplyPalette is called.
            using (var strip = new System.Windows.Forms.ToolStrip())
            {
                var innerBackground = strip.BackColor;
                dockTheme.ColorPalette.TabSelectedActive.Background = innerBackground;
                dockTheme.ColorPalette.TabButtonSelectedInactiveHovered.Background = innerBackground;
                dockTheme.ColorPalette.ToolWindowCaptionActive.Background = innerBackground;
                dockTheme.ColorPalette.ToolWindowCaptionActive.Grip = innerBackground;
                dockTheme.ApplyPalette();
            }
            
            pageState = new PageState();
			// The theme is set before any panel is shown, which is why CreateDockItems runs
			// ConfigureTheme before creating the panels.
			dockPanel.Theme = dockTheme;
			pageState.SetStyle(mainMenu, PageState.ToolStripStyle.Default, dockTheme);
			pageState.SetStyle(mainToolStrip, PageState.ToolStripStyle.Default, dockTheme);
			pageState.SetStyle(statusStrip, PageState.ToolStripStyle.Default, dockTheme);
		}
        
		private void ConfigureDockingOptions()
		{
			PreviewControl.AutoHideText = ReportListViewIds.FormMainDocking_AutoHide;
			PreviewControl.CloseText = ReportListViewIds.FormSpelling_Close;
			PreviewControl.OptionsText = ReportListViewIds.FormMainDocking_Options;
			PreviewControl.ScrollLeftText = ReportListViewIds.FormMainDocking_ScrollLeft;
			PreviewControl.ScrollRightText = ReportListViewIds.FormMainDocking_ScrollRight;
			PreviewControl.WindowListText = ReportListViewIds.FormMainDocking_WindowList;
			// Documents are hosted as docking windows inside dockPanel.
			dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
			dockPanel.ShowDocumentIcon = true;
		}
		private System.Windows.Forms.Timer statusTimer = null;
		public string[] CommandLineArgs = null;
		private bool isLoaded = false;
		private System.Windows.Forms.Timer blinkTimer = null;
		private int dockWidthBase = 125;
		private int dockPaddingBase = 6;
		private PanelState startupState = PanelState.Hidden;

		/// <summary>
		/// Sets the form back to normal display
		/// </summary>
		public void ApplyDockLayout()
		{
			// Clears every panel's DockPaneName before the default arrangement is built.
			foreach (var c in DockItems) c.DockPaneName = null;
			treeViewPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
			colorLegendPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockLeft);
			// treeViewPanel must already be shown, or its Pane does not exist yet. The editor takes
			// 0.3 of the tree pane's space, split off at the bottom.
			editorPanel.ShowDocked(treeViewPanel.Pane, WeifenLuo.WinFormsUI.Docking.DockAlignment.Bottom, 0.3);
			// Passing null adds the list view to the editor's pane instead of opening a new one,
			// so editorPanel has to be shown first.
			detailsPanel.ShowDocked(editorPanel.Pane, null);
			caseOverviewPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			relationshipModelPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			hazardView.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			timelineView.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			incidentManagerPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			diagramView.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			soobMatrixPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			spreadSheetPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Document);
			findResultsPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
			scrapBookPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
			qualityChecksPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
			diagramOverviewPanel.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
		}

		private void WriteTextFile(string path, string text)
		{
			// File.Create overwrites any existing file. Encoding.Default is the system ANSI code
			// page.
			using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter((System.IO.File.Create(path)), System.Text.Encoding.Default))
			{
				streamWriter.Write(text);
				streamWriter.Close();
			}
		}

		private string ReadLayoutText()
		{
			string text;
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				dockPanel.SaveAsXml(memoryStream, System.Text.Encoding.Default);
				// SaveAsXml leaves the stream positioned at its end, so it is rewound before
				// reading back.
				memoryStream.Position = 0L;
				using (System.IO.StreamReader streamReader = new System.IO.StreamReader(memoryStream))
				{
					text = streamReader.ReadToEnd();
				}
			}
			return text;
		}

		//----------------------------
		// Persisted dock layout
		//----------------------------
		private void RestoreLayout(string text)
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(memoryStream))
				{
					streamWriter.Write(text); 
					streamWriter.Flush();
					// The writer buffers, so it is flushed first, and the stream is rewound so
					// loading starts at the first byte. Restoring happens inside the writer's
					// using block because disposing the writer also closes the memory stream.
					memoryStream.Position = 0L;
					RestoreLayout(memoryStream);
				}
			}
		}

		private void RestoreLayout(System.IO.Stream stream)
		{
			// DockPaneName is cleared here too, exactly as in ApplyDockLayout, before the saved
			// XML is loaded.
			foreach (var c in DockItems) c.DockPaneName = null;
			dockPanel.LoadFromXml(stream, new WeifenLuo.WinFormsUI.Docking.DeserializeDockContent(FindNodeByPersistId)); 
			// Panels the filter picks (ones left without a parent once the XML is loaded) are
			// attached as Hidden, so they stay in the dock panel and can be shown again later.
			foreach (var content in DockItems.Where(item => item.Parent == null)) content.ShowDocked(dockPanel, WeifenLuo.WinFormsUI.Docking.DockState.Hidden); 
		}

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			ApplyDpiScaling(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif
 
		private void ApplyDpiScaling(int oldDpi, int newDpi)
		{
			// Until floatingPanel exists, a DPI change is ignored completely, including
			// UpdateDpiResources.
			if (floatingPanel == null) return;
			System.Console.WriteLine(string.Format(StringTable.GetResourceString(17352), oldDpi, newDpi));
			ApplyDpi(newDpi);
			// 200x300 is the size at 96 DPI. With proportional scaling it becomes 300x450 at 144
			// DPI.
			floatingPanel.Size = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, new System.Drawing.Size(200, 300));
			UpdateDpiResources(oldDpi, newDpi);
		}
        

		/// <summary>
		/// The timer is created disabled, with a 750 ms interval.
		/// </summary>
		private readonly System.Windows.Forms.Timer refreshTimer2 = new System.Windows.Forms.Timer { Interval = 750, Enabled = false };
		private System.Windows.Forms.Control activeControl = null;
		private bool isActivated = false;
		private System.Drawing.Image iconImage = null;
		private bool layoutDirty = false;
		private bool closeRequested = false;
		private bool isMinimizing = false;
		private int baseDpi = 96;
		private System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripMenuItem, System.Windows.Forms.ToolStripMenuItem> menuItemPairs = new System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripMenuItem, System.Windows.Forms.ToolStripMenuItem>();
		private string lastLayoutText = "";
		private System.ComponentModel.IContainer components = null;
		private readonly TransparentPanel dragOverlay = new TransparentPanel { BackColor = System.Drawing.Color.Transparent };

	    private static int openCount = 0;
	    private static MainForm2 Instance2 = null;
	    public static readonly bool IsDebugBuild = false;
	}
}
