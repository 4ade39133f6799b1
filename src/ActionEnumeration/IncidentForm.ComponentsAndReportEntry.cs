/*
 * Builds the report-selection dialog and describes each report it can list. `InitializeComponent`
 * creates the controls, applies their resources and wires their events.
 * `ReportEntry.LoadPluginDescriptors` builds one entry per report type, first from the concrete
 * report sections found by reflection and then from the plugin manager's reports. `FilterState`
 * holds the search text together with a lowercased copy of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed partial class IncidentForm : Form
	{
		/// <summary>
		/// The resource keys passed to `ApplyResources` match the `Name` values rather than the
		/// field names, so renaming either one breaks the lookup. Both lists share `iconList` and
		/// the same three handlers, so selecting in either tab refreshes the run button and a
		/// double-click runs the report.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentForm));
			this.allReportsListView = new Tordaza.Windows.Forms.ClvListView();
			this.iconList = new System.Windows.Forms.ImageList(this.components);
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.contentPanel = new System.Windows.Forms.Panel();
			this.detailPanel = new System.Windows.Forms.Panel();
			this.tabs = new System.Windows.Forms.TabControl();
			this.allReportsTab = new System.Windows.Forms.TabPage();
			this.footerPanel = new System.Windows.Forms.Panel();
			this.headerPanel = new System.Windows.Forms.Panel();
			this.logoBox = new System.Windows.Forms.PictureBox();
			this.searchBox = new System.Windows.Forms.TextBox();
			this.helpButton2 = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.deprecatedTab = new System.Windows.Forms.TabPage();
			this.deprecatedList = new Tordaza.Windows.Forms.ClvListView();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenu2 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contentPanel.SuspendLayout();
			this.detailPanel.SuspendLayout();
			this.tabs.SuspendLayout();
			this.allReportsTab.SuspendLayout();
			this.footerPanel.SuspendLayout();
			this.headerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
			this.deprecatedTab.SuspendLayout();
			this.contextMenu2.SuspendLayout();
			this.SuspendLayout();
			// 
			// allReportsListView
			// 
			this.allReportsListView.ColumnSortColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.allReportsListView, "clvList1");
			this.allReportsListView.HeaderHeight = 18;
			this.allReportsListView.Name = "clvList1";
			this.allReportsListView.NonReorderableColumnsFromLeft = 1;
			this.allReportsListView.SelectedImageList = this.iconList;
			this.allReportsListView.SmallImageList = this.iconList;
			this.allReportsListView.VerticalScrollBarValue = 0;
			this.allReportsListView.SelectedItemsChanged += new System.EventHandler(this.UpdateRunButtonState);
			this.allReportsListView.DoubleClick += new System.EventHandler(this.OnRunButtonClick);
			this.allReportsListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnListMouseDown);
			// 
			// iconList
			// 
			this.iconList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.iconList, "imglst");
			this.iconList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "button2");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "button2";
			this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "btnOK");
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Name = "btnOK";
			this.okButton.Click += new System.EventHandler(this.RunSelectedReport);
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "label2");
			this.statusLabel.Name = "label2";
			// 
			// contentPanel
			// 
			resources.ApplyResources(this.contentPanel, "panel1");
			this.contentPanel.Controls.Add(this.detailPanel);
			this.contentPanel.Name = "panel1";
			// 
			// detailPanel
			// 
			this.detailPanel.Controls.Add(this.tabs);
			resources.ApplyResources(this.detailPanel, "panel2");
			this.detailPanel.Name = "panel2";
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.allReportsTab);
			this.tabs.Controls.Add(this.deprecatedTab);
			resources.ApplyResources(this.tabs, "tabControl1");
			this.tabs.ImageList = this.iconList;
			this.tabs.Name = "tabControl1";
			this.tabs.SelectedIndex = 0;
			this.tabs.SelectedIndexChanged += new System.EventHandler(this.UpdateRunButtonState);
			// 
			// allReportsTab
			// 
			this.allReportsTab.Controls.Add(this.footerPanel);
			this.allReportsTab.Controls.Add(this.headerPanel);
			resources.ApplyResources(this.allReportsTab, "tabPage1");
			this.allReportsTab.Name = "tabPage1";
			this.allReportsTab.UseVisualStyleBackColor = true;
			// 
			// footerPanel
			// 
			this.footerPanel.Controls.Add(this.allReportsListView);
			resources.ApplyResources(this.footerPanel, "panel4");
			this.footerPanel.Name = "panel4";
			// 
			// headerPanel
			// 
			this.headerPanel.Controls.Add(this.logoBox);
			this.headerPanel.Controls.Add(this.searchBox);
			this.headerPanel.Controls.Add(this.helpButton2);
			this.headerPanel.Controls.Add(this.helpButton);
			resources.ApplyResources(this.headerPanel, "panel3");
			this.headerPanel.Name = "panel3";
			// 
			// logoBox
			// 
			this.logoBox.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.logoBox, "pictureBoxSearch");
			this.logoBox.Name = "pictureBoxSearch";
			this.logoBox.TabStop = false;
			this.logoBox.Tag = "SearchOnWord";
			// 
			// searchBox
			// 
			resources.ApplyResources(this.searchBox, "textBoxSearch");
			this.searchBox.Name = "textBoxSearch";
			this.searchBox.LocationChanged += new System.EventHandler(this.OnSearchBoxResized);
			this.searchBox.SizeChanged += new System.EventHandler(this.OnSearchBoxVisibleChanged);
			this.searchBox.TextChanged += new System.EventHandler(this.OnSearchBoxTextChanged);
			this.searchBox.Enter += new System.EventHandler(this.OnSearchBoxLeave);
			this.searchBox.Leave += new System.EventHandler(this.OnSearchBoxEnter);
			// 
			// helpButton2
			// 
			resources.ApplyResources(this.helpButton2, "buttonClearSearch");
			this.helpButton2.Name = "buttonClearSearch";
			this.helpButton2.Tag = "ClearSearch";
			this.toolTip.SetToolTip(this.helpButton2, resources.GetString("buttonClearSearch.ToolTip"));
			this.helpButton2.UseVisualStyleBackColor = true;
			this.helpButton2.Click += new System.EventHandler(this.CollapseFirstLevel);
			// 
			// helpButton
			// 
			resources.ApplyResources(this.helpButton, "buttonFilter");
			this.helpButton.Name = "buttonFilter";
			this.helpButton.Tag = "FilterOnTopLevel";
			this.toolTip.SetToolTip(this.helpButton, resources.GetString("buttonFilter.ToolTip"));
			this.helpButton.UseVisualStyleBackColor = true;
			this.helpButton.Click += new System.EventHandler(this.ExpandFirstLevel);
			// 
			// deprecatedTab
			// 
			this.deprecatedTab.Controls.Add(this.deprecatedList);
			resources.ApplyResources(this.deprecatedTab, "tabPage2");
			this.deprecatedTab.Name = "tabPage2";
			this.deprecatedTab.UseVisualStyleBackColor = true;
			// 
			// deprecatedList
			// 
			this.deprecatedList.ColumnSortColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.deprecatedList, "CvlPro");
			this.deprecatedList.HeaderHeight = 18;
			this.deprecatedList.Name = "CvlPro";
			this.deprecatedList.NonReorderableColumnsFromLeft = 1;
			this.deprecatedList.SelectedImageList = this.iconList;
			this.deprecatedList.SmallImageList = this.iconList;
			this.deprecatedList.VerticalScrollBarValue = 0;
			this.deprecatedList.SelectedItemsChanged += new System.EventHandler(this.UpdateRunButtonState);
			this.deprecatedList.DoubleClick += new System.EventHandler(this.OnRunButtonClick);
			this.deprecatedList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnListMouseDown);
			// 
			// contextMenu2
			// 
			this.contextMenu2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItem});
			this.contextMenu2.Name = "contextMenuDeprecatedItem";
			resources.ApplyResources(this.contextMenu2, "contextMenuDeprecatedItem");
			// 
			// contextMenuItem
			// 
			this.contextMenuItem.Name = "removeItioolStripMenuItem";
			resources.ApplyResources(this.contextMenuItem, "removeItioolStripMenuItem");
			// 
			// IncidentForm
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.contentPanel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.statusLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogSelectReport";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
			this.contentPanel.ResumeLayout(false);
			this.detailPanel.ResumeLayout(false);
			this.tabs.ResumeLayout(false);
			this.allReportsTab.ResumeLayout(false);
			this.footerPanel.ResumeLayout(false);
			this.headerPanel.ResumeLayout(false);
			this.headerPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
			this.deprecatedTab.ResumeLayout(false);
			this.contextMenu2.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		internal sealed class ReportEntry
		{
			//===========
			//FIELDS
			//===========
			public string Title;
			public string Category;
			public string Description;
			public bool InList;
			public bool Visible;
			public bool IsDeprecated;
			public Type PluginType;
			/// <summary>
			/// Filled from the section's `Icon` value; plugin entries keep `None`.
			/// </summary>
			public ReportIcons LicenseCheck = ReportIcons.None;
			private readonly bool isVisibleForTvwTpLvlFilter = true;
			//===========
			//CONSTRUCTOR
			//===========
			#region Constructor
			public ReportEntry(string category, string title, string description, bool inList, bool canOpen, bool isDeprecated, Type reportType, bool isVisibileTvwTpLvlFilter, ReportIcons license = ReportIcons.None)
			{
				this.Category = category;
				this.Title = title;
				this.Description = description;
				this.PluginType = reportType;
				this.InList = inList;
				// For reflected sections, `canOpen` is the `IsLicensed` result; for plugins it is
				// always true.
				this.Visible = canOpen;
				this.IsDeprecated = isDeprecated;
				this.isVisibleForTvwTpLvlFilter = isVisibileTvwTpLvlFilter;
				this.LicenseCheck = license;
			}
			#endregion
			//===========
			//PROPERTIES
			//===========
			#region Properties
			public string TitleTerm { get => Config.Inst.CurrentFile.ToTerm(Title); }
			public string CategoryTerm { get => Config.Inst.CurrentFile.ToTerm(Category); }
			public string DescriptionTerm { get => Config.Inst.CurrentFile.ToTerm(Description); }

			public bool IsVisibileForTvwTpLvlFilter { get => isVisibleForTvwTpLvlFilter; }
			#endregion
			//=======================
			//METHODS
			//=======================
			#region Build lst
			public static Dictionary<Type, ReportEntry> LoadPluginDescriptors()
			{
				// REPORTS TITLES FROM REFLECTION
				// ==============================

				Dictionary<Type, ReportEntry> reportTitles = new Dictionary<Type, ReportEntry>();
				// Only concrete subclasses in the base class's own assembly are considered.
				var assembly = System.Reflection.Assembly.GetAssembly(typeof(BowTieReportSectionBase));
				foreach (Type type in assembly.GetTypes())
				{
					if (type.IsSubclassOf(typeof(BowTieReportSectionBase)) && type.IsAbstract == false)
					{
						// Each section needs a public constructor that takes the current case
						// file. One that fails to construct is logged and left out, as a plugin is.
						BowTieReportSectionBase reportInterface;
						try
						{
							reportInterface = (BowTieReportSectionBase)Activator.CreateInstance(type, new object[] { Config.Inst.CurrentFile });
						}
						catch (Exception ex)
						{
							ErrorReporter2.Instance.WriteLog(ex, type.FullName);
							continue;
						}
						if (reportTitles.ContainsKey(type) == false)
						{
							reportTitles.Add(type, new ReportEntry(reportInterface.Category, reportInterface.Title, reportInterface.Description, reportInterface.InList, IsLicensed(Config.Inst.CurrentFile, reportInterface), reportInterface.IsDeprecated, type, IsVisibleInTree(Config.Inst.CurrentFile, reportInterface), reportInterface.Icon));
						}
					}
				}

				// A plugin needs a parameterless constructor. If construction fails, the plugin
				// stays null, so it is logged and left out. Plugin entries are always listed,
				// openable, not deprecated and visible in the tree.
				foreach (Type rep in Tordaza.BowTieXP.Data.Plugins.PluginManager.Inst.Reports)
				{
					if (typeof(IReport).IsAssignableFrom(rep))
					{
						IReport plugin = null;
						try
						{
							plugin = (IReport)Activator.CreateInstance(rep);
						}
						catch (Exception ex)
						{
							var txt = $"Plugin {rep.FullName} C# Interface is out-of-date, please contact the plugin programmer for a new version." +
								" → BowTieXP Version: " + Application.ProductVersion;
							Console.WriteLine(txt);
							ErrorReporter2.Instance.WriteLog(ex, txt);
						}
						if (plugin != null)
						{
							reportTitles.Add(rep, new ReportEntry(plugin.Category, plugin.Title, plugin.Description, true, true, false, rep, true));
						}
					}
				}

				return reportTitles;
			}

			private static bool IsLicensed(BowTieCaseFile file, BowTieReportSectionBase reportInterface)
			{
				// True when the file meets at least one listed license. An empty `MinimumLicense`
				// gives false.
				return reportInterface.MinimumLicense.Any(_ => BowTieCaseFile.IsCheckLicenseEnum(file, _));
			}
			private static bool IsVisibleInTree(BowTieCaseFile file, BowTieReportSectionBase reportInterface)
			{
				// With no file, or a section without top-level tree criteria, the entry counts as
				// visible.
				if (file == null) return true;
				if (reportInterface is IHasTreeViewFilterTopLevelCriteria t) return t.TvwFilterTopLevelCrit.IsVisible(file.TreeViewFilter);
				else return true;
			}
			#endregion
		}
		private sealed partial class FilterState : IClvFilter
		{
			private string pattern = "";
			private string searchText = "";
			/// <summary>
			/// The lowercased copy allows case-insensitive matching, so "Fire" is stored as "fire".
			/// Null and empty input both clear `searchText`, but a null is still kept in `pattern`.
			/// </summary>
			public string FilterText { get => pattern; set { pattern = value; if (String.IsNullOrEmpty(pattern)) searchText = ""; else searchText = pattern.ToLowerInvariant(); } }
		}
	}
}
