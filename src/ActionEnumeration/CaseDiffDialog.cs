using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// Single tool window shared through Instance; a user close only hides it, so the comparison
	/// state and subscriptions survive between uses.
	/// </summary>
	public sealed class CaseDiffDialog : Form
	{
		#region Event related
		public event CaseFileSelectedEventHandler CaseFileSelected;

		public delegate void CaseFileSelectedEventHandler(object sender, CaseFileSelectedEventArgs e);

		public sealed class CaseFileSelectedEventArgs : EventArgs
		{
			BowTieCaseFile m_BowTieCaseFile;
			string m_FilePath;

			public BowTieCaseFile BowTieCaseFile
			{
				get { return m_BowTieCaseFile; }
				set { m_BowTieCaseFile = value; }
			}

			public string FilePath
			{
				get { return m_FilePath; }
				set { m_FilePath = value; }
			}
		}

		internal void RaiseCaseFileSelected(object sender, CaseFileSelectedEventArgs e)
			{
				if(CaseFileSelected != null)
					CaseFileSelected(sender, e);
			}
		#endregion

		#region Constructor
		private CaseDiffDialog()
		{
			DpiTools.PatchDpi(this);

			InitializeComponent();

			Config.Inst.CurrentFileChanged += new EventHandler(Config_CurrentFileChanged);
			CurrentCaseFile = Config.Inst.CurrentFile;

			// Window state resume loads
			LoadWindowState();
			entityDiffView.SelectedIndexChanged += new EventHandler(OnSelectedTab);

			// Start in None so refresh, swap and tab changes do nothing until a comparison has
			// run.
			SetupForSelectOtherEntityMode(DiffTarget.None);

			OnDpiChanged_UpdateOptionalImages(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
		#endregion

		#region Singleton specific
		/// <summary>
		/// Each change kind has a foreground colour and a lighter background of the same hue.
		/// </summary>
		public static readonly Color ErrorColor = Color.Red;
		public static readonly Color ErrorBackColor = Color.FromArgb(255, 235, 235);
		public static readonly Color ModifiedColor = Color.Magenta;
		public static readonly Color ModifiedBackColor = Color.FromArgb(255, 220, 255);
		public static readonly Color AddedColor = Color.DarkGreen;
		public static readonly Color AddedBackColor = Color.FromArgb(235, 255, 235);
		public static readonly Color MovedColor = Color.Blue;
		public static readonly Color MovedBackColor = Color.FromArgb(235, 235, 255);
		private static CaseDiffDialog m_Inst = null;
		/// <summary>
		/// Lazily created on first access; the private constructor makes this the only way to get
		/// the window.
		/// </summary>
		public static CaseDiffDialog Instance
		{
			get
			{
				if(m_Inst == null)
					m_Inst = new CaseDiffDialog();
				return m_Inst;
			}
		}
		#endregion

		#region Form overrides
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			this.OnDpiChanged_UpdateOptionalImages(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		/// <summary>
		/// Images are rebuilt at 16 px for the new DPI and may change the button width, so the
		/// button is recentred afterwards.
		/// </summary>
		private void OnDpiChanged_UpdateOptionalImages(int oldDpi, int newDpi)
		{
			btnRefresh.UpdateOptionalImageFromSvg(16);
			btnDiffs.UpdateOptionalImageFromSvg(16);

			Resize_CenterDiffsButton();
		}

		private const int WS_SIZEBOX = 0x40000;
		private const int WS_EX_DLGMODALFRAME = 0x1;

		/// <summary>
		/// Adds a sizing border and a dialog frame on top of the FixedDialog border style, so the
		/// dialog can still be resized.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style |= WS_SIZEBOX;
				cp.ExStyle |= WS_EX_DLGMODALFRAME;
				return cp;

			}
		}

		/// <summary>
		/// Restores the saved tab state now and writes it back whenever the configuration is about
		/// to be saved.
		/// </summary>
		private void LoadWindowState()
		{
			BeforeSerialize();
			Config.BeforeSerialize += new EventHandler(Config_BeforeSerialize);
		}

		private void Config_BeforeSerialize(object sender, EventArgs e)
		{
			// The key must match the one read when the window state is restored.
			Config.Inst.XmlFragmentDictionary["RelatedEntitiesForm_DisplayDataDiffTabIsActive"] = XmlConvert.ToString(entityDiffView.DisplayDownloadTabIsActive);
		}

		private void BeforeSerialize()
		{
			// A missing key defaults to "true". A stored value that XmlConvert cannot parse
			// throws.
			entityDiffView.DisplayDownloadTabIsActive = XmlConvert.ToBoolean(Config.Inst.GetValue("RelatedEntitiesForm_DisplayDataDiffTabIsActive", "true"));
		}

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
				Config.Inst.LoadSettings(this, "RelatedEntitiesForm");
			}

			/// <summary>
			/// Runs only when a close is not cancelled, so a hidden window does not save its
			/// settings.
			/// </summary>
			protected override void OnClosed(EventArgs e)
			{
				base.OnClosed(e);
				Config.Inst.SaveSettings(this, "RelatedEntitiesForm");
			}

			/// <summary>
			/// Cancelling user closes keeps the singleton reusable; other close reasons such as
			/// application exit still close the form.
			/// </summary>
			private void RelatedEntitiesForm_FormClosing(object sender, FormClosingEventArgs e)
			{
				if(e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
				{
				e.Cancel = true;
					Hide();
				}
			}
		#endregion

		#region Properties
		private Entity m_OriginatingEntity = null;
		public Entity SelectedEntity
		{
			get
			{
				return m_OriginatingEntity;
			}

			// Moves the Deleted subscription to the new entity, so only the current one is watched
			// and its deletion clears the selection.
			set
			{
				if(value != m_OriginatingEntity)
				{
				if(m_OriginatingEntity != null)
					m_OriginatingEntity.Deleted -= new EntityDeletedEventHandler(m_OriginatingEntity_Deleted);

				m_OriginatingEntity = value;

				if(m_OriginatingEntity != null)
					m_OriginatingEntity.Deleted += new EntityDeletedEventHandler(m_OriginatingEntity_Deleted);
			}
		}
		}

		private void m_OriginatingEntity_Deleted(object sender, EntityDeletedEventArgs e)
		{
			SelectedEntity = null;
		}

		/// <summary>
		/// False for null or for the selected entity itself. Runtime types must match exactly, so a
		/// subclass does not count.
		/// </summary>
		public bool IsSameKindAsSelected(Entity thatEntity)
		{
			if(SelectedEntity == null || thatEntity == null)
				return false;
			else if(thatEntity == SelectedEntity)
				return false;
			else
				return thatEntity.GetType() == SelectedEntity.GetType();
		}

		private BowTieCaseFile m_CurrentFile = null;
		public BowTieCaseFile CurrentCaseFile
		{
			get
			{
				return m_CurrentFile;
			}

			set
			{
				// Clears the selection before switching so no entity from the previous file stays
				// selected.
				if(m_CurrentFile != value)
				{
					SelectedEntity = null;
					m_CurrentFile = value;
					entityDiffView.CurrentFile = m_CurrentFile;
				}
			}
		}
			#endregion

		#region Select Entities of the same type
		private enum DiffTarget
		{
			None,
			CaseFile,
			Entity,
		}

		private DiffTarget m_SelectOtherEntityMode = DiffTarget.None;
		private Entity m_OriginatingEntity1;
		private Entity m_OriginatingEntity2;
		private BowTieCaseFile m_OriginalBowTieCaseFileDiff1;
		private BowTieCaseFile m_OriginalBowTieCaseFileDiff2;
		private string m_RibbonAndDocPaneTitle1;
		private string m_RibbonAndDocPaneTitle2;

		/// <summary>
		/// Clears the operands of the previous mode so refresh and swap cannot reuse stale ones.
		/// </summary>
		private void SetupForSelectOtherEntityMode(DiffTarget mode)
		{
			m_SelectOtherEntityMode = mode;
			m_OriginatingEntity1 = null;
			m_OriginatingEntity2 = null;
			m_OriginalBowTieCaseFileDiff1 = null;
			m_OriginalBowTieCaseFileDiff2 = null;
			m_RibbonAndDocPaneTitle1 = "";
			m_RibbonAndDocPaneTitle2 = "";
		}

		/// <summary>
		/// Both entities must be non-null; they are dereferenced without a check. The open case
		/// file is preferred as the differ's context and entity1's file is used only when none is
		/// open.
		/// </summary>
		public void CompareEntities(Entity originatingEntity1, string displayTitle1, Entity originatingEntity2, string displayTitle2)
		{
			SetupForSelectOtherEntityMode(DiffTarget.Entity);
			Cursor saveCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			BowTieCaseFile owningBowTieCaseFile;
			if(CurrentCaseFile != null)
				owningBowTieCaseFile = CurrentCaseFile;
			else
				owningBowTieCaseFile = originatingEntity1.OwningBowTieCaseFile;

			if(originatingEntity1.OwningBowTieCaseFile == CurrentCaseFile ||
				originatingEntity2.OwningBowTieCaseFile == CurrentCaseFile)
				owningBowTieCaseFile = CurrentCaseFile;

			m_RibbonAndDocPaneTitle1 = displayTitle1;
			m_RibbonAndDocPaneTitle2 = displayTitle2;
			m_OriginatingEntity1 = originatingEntity1;
			m_OriginatingEntity2 = originatingEntity2;

			if(originatingEntity1.OwningBowTieCaseFile != null)
				lblOpenCaseFile.Text = originatingEntity1.OwningBowTieCaseFile.ToTerm(DiffStrings.FormDiff_NOTE_LabelText);
			else if (m_CurrentFile != null)
				lblOpenCaseFile.Text = m_CurrentFile.ToTerm(DiffStrings.FormDiff_NOTE_LabelText);

			CaseFileDiffer differ = new CaseFileDiffer(owningBowTieCaseFile);
			// User-data diffs are listed only while that tab is active.
			differ.ListUserDataDiffs = entityDiffView.DisplayDownloadTabIsActive;
			differ.CompareEntities(originatingEntity1, originatingEntity2);
			entityDiffView.LoadEntitiesRelatedTo(originatingEntity1, displayTitle1, originatingEntity2, displayTitle2, differ.Matches, differ.Changes);
			scriptViewerControl.SetSource(originatingEntity1, displayTitle1, originatingEntity2, displayTitle2, differ.Changes, owningBowTieCaseFile);

			Cursor.Current = saveCursor;
		}
		#endregion

		#region File Diff
		/// <summary>
		/// Stores the operands and titles so refresh and swap can repeat this comparison.
		/// </summary>
		public void CompareCaseFiles(BowTieCaseFile bowTieCaseFile1, string displayTitle1, BowTieCaseFile bowTieCaseFile2, string displayTitle2)
		{
			SetupForSelectOtherEntityMode(DiffTarget.CaseFile);

			Cursor saveCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			BowTieCaseFile owningBowTieCaseFile;
			if(CurrentCaseFile != null)
				owningBowTieCaseFile = CurrentCaseFile;
			else
				owningBowTieCaseFile = bowTieCaseFile1;

			m_OriginalBowTieCaseFileDiff1 = bowTieCaseFile1;
			m_OriginalBowTieCaseFileDiff2 = bowTieCaseFile2;
			m_RibbonAndDocPaneTitle1 = displayTitle1;
			m_RibbonAndDocPaneTitle2 = displayTitle2;

			CaseFileDiffer differ = new CaseFileDiffer(owningBowTieCaseFile);
			differ.ListUserDataDiffs = entityDiffView.DisplayDownloadTabIsActive;
			differ.CompareEntities(bowTieCaseFile1, bowTieCaseFile2);
			entityDiffView.LoadDiffFiles(m_OriginalBowTieCaseFileDiff1, m_RibbonAndDocPaneTitle1, m_OriginalBowTieCaseFileDiff2, m_RibbonAndDocPaneTitle2, differ.Matches, differ.Changes);
			scriptViewerControl.SetSource(bowTieCaseFile1, m_RibbonAndDocPaneTitle1, bowTieCaseFile2, m_RibbonAndDocPaneTitle2, differ.Changes, owningBowTieCaseFile);

			Cursor.Current = saveCursor;
		}
		#endregion

		#region EventHandlers
		/// <summary>
		/// Close() goes through FormClosing as a user close, so the window is hidden rather than
		/// destroyed.
		/// </summary>
		private void OnNavigate(object sender, EventArgs e)
			{
				Close();
			}

			private void OnResize(object sender, EventArgs e)
			{
			Resize_CenterDiffsButton();
			}

			private void RelatedEntitiesForm_VisibleChanged(object sender, EventArgs e)
			{
				if(panelTitleBar.Visible)
					Resize_CenterDiffsButton();
			}

			private void Resize_CenterDiffsButton()

			{

			if(panelTitleBar.Visible)
				return;

			int ipad = this.From96Dpi(12);
			// Pin to the left when the panel minus padding is narrower than the button, so Left
			// never goes negative.
			if(panelTitleBar.Width - ipad < btnDiffs.Width)
			{       // Align left if space no available
				btnDiffs.Left = 0;
			}

			else
			{
				// Divide remaining space equally left and right to get center.
				int remaining = (panelTitleBar.Width - btnDiffs.Width - ipad);
				// Example: panel 300, button 80, ipad 12 gives remaining 208 and Left 104.
				int center = remaining / 2;
				btnDiffs.Left = center;
			}
		}

			/// <summary>
			/// Builds a new differ from the stored operands, so edits made since the last run are
			/// included. Does nothing while the mode is None.
			/// </summary>
			private void OnRefresh(object sender, EventArgs e)
			{
				if(m_SelectOtherEntityMode == DiffTarget.Entity)
					CompareEntities(m_OriginatingEntity1, m_RibbonAndDocPaneTitle1, m_OriginatingEntity2, m_RibbonAndDocPaneTitle2);
				else if(m_SelectOtherEntityMode == DiffTarget.CaseFile)
					CompareCaseFiles(m_OriginalBowTieCaseFileDiff1, m_RibbonAndDocPaneTitle1, m_OriginalBowTieCaseFileDiff2, m_RibbonAndDocPaneTitle2);
			}

			/// <summary>
			/// Reruns with the sides exchanged; the compare methods store their arguments, so each
			/// click flips the direction again.
			/// </summary>
			private void OnShowDiff(object sender, EventArgs e)
			{
				if(m_SelectOtherEntityMode == DiffTarget.Entity)
					CompareEntities(m_OriginatingEntity2, m_RibbonAndDocPaneTitle2, m_OriginatingEntity1, m_RibbonAndDocPaneTitle1);
				else if(m_SelectOtherEntityMode == DiffTarget.CaseFile)
					CompareCaseFiles(m_OriginalBowTieCaseFileDiff2, m_RibbonAndDocPaneTitle2, m_OriginalBowTieCaseFileDiff1, m_RibbonAndDocPaneTitle1);
			}

			/// <summary>
			/// The differ reads the tab state, so a tab change needs a fresh comparison.
			/// </summary>
			private void OnSelectedTab(object sender, EventArgs e)
			{
				switch(m_SelectOtherEntityMode)
				{
					case DiffTarget.Entity:
						CompareEntities(m_OriginatingEntity1, m_RibbonAndDocPaneTitle1, m_OriginatingEntity2, m_RibbonAndDocPaneTitle2);
						break;
					case DiffTarget.CaseFile:
						CompareCaseFiles(m_OriginalBowTieCaseFileDiff1, m_RibbonAndDocPaneTitle1, m_OriginalBowTieCaseFileDiff2, m_RibbonAndDocPaneTitle2);
						break;
				}
			}

			private void Config_CurrentFileChanged(object sender, EventArgs e)
			{
				CurrentCaseFile = Config.Inst.CurrentFile;
			}
		#endregion

		/// <summary>
		/// The currently open file gets a fixed label instead of its file name.
		/// </summary>
		public static string GetCaseFileDisplayName(BowTieCaseFile bowTieCaseFile, BowTieCaseFile bowTieCaseFileCurrentlyOpen)
		{
			if(bowTieCaseFile == null)
				return "";
			else if(bowTieCaseFile == bowTieCaseFileCurrentlyOpen)
				return DiffStrings.FormEntityDiffX_CurrentOpenCaseFile;
			else return GetCaseFileFileName(bowTieCaseFile);
		}

		/// <summary>
		/// Prefers the remote name, then the last known path. Null, an empty name or an invalid
		/// path yields "".
		/// </summary>
		public static string GetCaseFileFileName(BowTieCaseFile bowTieCaseFile)
		{
			if(bowTieCaseFile == null)
				return "";

			try
			{
				string fileName = Path.GetFileName(bowTieCaseFile.RemoteName);

				if(!String.IsNullOrEmpty(fileName))
					return fileName;

				fileName = Path.GetFileName(bowTieCaseFile.LastKnownPath);

				if(!String.IsNullOrEmpty(fileName))
					return fileName;
			}
			catch(ArgumentException)
			{
			}
			return "";
		}		

		#region Designer
		private Panel panelTitleBar;
		private TabControl tabControl;
		private TabPage tabPageDifferences;
		private EntityDiffView entityDiffView;
		private TabPage tabPageScript;
		private ScriptViewerControl scriptViewerControl;
		private Button btnDiffs;
		private ToolTip toolTip;
		private Label lblOpenCaseFile;
		private Button btnClose;
		private Button btnRefresh;
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CaseDiffDialog));
			this.panelTitleBar = new Panel();
			this.btnRefresh = new Button();
			this.btnClose = new Button();
			this.lblOpenCaseFile = new Label();
			this.btnDiffs = new Button();
			this.tabControl = new TabControl();
			this.tabPageDifferences = new TabPage();
			this.entityDiffView = new EntityDiffView();
			this.tabPageScript = new TabPage();
			this.scriptViewerControl = new ScriptViewerControl();
			this.toolTip = new ToolTip(this.components);
			this.panelTitleBar.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageDifferences.SuspendLayout();
			this.tabPageScript.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTitleBar
			// 
			this.panelTitleBar.BackColor = SystemColors.Control;
			this.panelTitleBar.Controls.Add(this.btnRefresh);
			this.panelTitleBar.Controls.Add(this.btnClose);
			this.panelTitleBar.Controls.Add(this.lblOpenCaseFile);
			this.panelTitleBar.Controls.Add(this.btnDiffs);
			this.panelTitleBar.Controls.Add(this.tabControl);
			resources.ApplyResources(this.panelTitleBar, "panelTitleBar");
			this.panelTitleBar.Name = "panelTitleBar";
			this.panelTitleBar.VisibleChanged += new EventHandler(this.RelatedEntitiesForm_VisibleChanged);
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Cursor = Cursors.Default;
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Tag = "Refresh";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new EventHandler(this.OnRefresh);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.OnNavigate);
			// 
			// lblOpenCaseFile
			// 
			resources.ApplyResources(this.lblOpenCaseFile, "lblOpenCaseFile");
			this.lblOpenCaseFile.BackColor = SystemColors.Control;
			this.lblOpenCaseFile.Name = "lblOpenCaseFile";
			// 
			// btnDiffs
			// 
			this.btnDiffs.Cursor = Cursors.Default;
			resources.ApplyResources(this.btnDiffs, "btnDiffs");
			this.btnDiffs.Name = "btnDiffs";
			this.btnDiffs.Tag = "SwapDiffs";
			this.toolTip.SetToolTip(this.btnDiffs, resources.GetString("btnDiffs.ToolTip"));
			this.btnDiffs.Click += new EventHandler(this.OnShowDiff);
			// 
			// tabControl
			// 
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.Add(this.tabPageDifferences);
			this.tabControl.Controls.Add(this.tabPageScript);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabPageDifferences
			// 
			this.tabPageDifferences.Controls.Add(this.entityDiffView);
			resources.ApplyResources(this.tabPageDifferences, "tabPageDifferences");
			this.tabPageDifferences.Name = "tabPageDifferences";
			this.tabPageDifferences.UseVisualStyleBackColor = true;
			// 
			// entityDiffView
			// 
			resources.ApplyResources(this.entityDiffView, "entityDiffView");
			this.entityDiffView.CurrentFile = null;
			this.entityDiffView.DisplayDownloadTabIsActive = true;
			this.entityDiffView.Name = "entityDiffView";
			this.entityDiffView.Tag = "";
			// 
			// tabPageScript
			// 
			this.tabPageScript.Controls.Add(this.scriptViewerControl);
			resources.ApplyResources(this.tabPageScript, "tabPageScript");
			this.tabPageScript.Name = "tabPageScript";
			this.tabPageScript.UseVisualStyleBackColor = true;
			// 
			// scriptViewerControl
			// 
			this.scriptViewerControl.BackColor = SystemColors.Window;
			this.scriptViewerControl.BorderStyle = BorderStyle.Fixed3D;
			this.scriptViewerControl.CaseFile = null;
			resources.ApplyResources(this.scriptViewerControl, "scriptViewerControl");
			this.scriptViewerControl.ShowChildDeletions = false;
			this.scriptViewerControl.Name = "scriptViewerControl";
			// 
			// CaseDiffDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.panelTitleBar);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.Name = "RelatedEntitiesForm";
			this.FormClosing += new FormClosingEventHandler(this.RelatedEntitiesForm_FormClosing);
			this.Resize += new EventHandler(this.OnResize);
			this.panelTitleBar.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageDifferences.ResumeLayout(false);
			this.tabPageScript.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
