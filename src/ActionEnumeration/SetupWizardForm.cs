using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Tordaza.Windows.Forms.Wizard;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// First-run wizard with four pages in a fixed order: licence, notice, preferences and
	/// language. The user's choices are written to the configuration only when the form closes with
	/// the accepted flag set.
	/// </summary>
	public sealed class SetupWizardForm : System.Windows.Forms.Form
	{
		private Tordaza.Windows.Forms.Wizard.Wizard wizard;
		private Tordaza.Windows.Forms.Wizard.WizardPage eulaPage;
		private Tordaza.Windows.Forms.Wizard.WizardPage preferencesPage;
		private Tordaza.Windows.Forms.Wizard.Header preferencesHeader;
		private Tordaza.Windows.Forms.Wizard.WizardPage noticePage;
		private Tordaza.Windows.Forms.Wizard.Header noticeHeader;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader1;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader2;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader3;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader4;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader5;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeader6;
		private Tordaza.Windows.Forms.Wizard.Header eulaHeader;
		private System.Windows.Forms.Label eulaIntroLabel;
		private System.Windows.Forms.RichTextBox eulaTextBox;
		private System.Windows.Forms.Label eulaScrollHintLabel;
		private System.Windows.Forms.Label updatesQuestionLabel;
		private System.Windows.Forms.RadioButton dontCheckRadioButton;
		private System.Windows.Forms.RadioButton checkAndUpdateRadioButton;
		private System.Windows.Forms.RadioButton checkAndAskRadioButton;
		private System.Windows.Forms.Panel usageStatsPanel;
		private System.Windows.Forms.RadioButton usageStatsNoRadioButton;
		private System.Windows.Forms.RadioButton usageStatsYesRadioButton;
		private System.Windows.Forms.Panel periodicCheckPanel;
		private System.Windows.Forms.RadioButton periodicCheckNoRadioButton;
		private System.Windows.Forms.RadioButton periodicCheckYesRadioButton;
		private System.Windows.Forms.Panel updateBehaviourPanel;
		private System.Windows.Forms.Label usageStatsLabel;
		private System.Windows.Forms.Label periodicCheckLabel;
		private System.Windows.Forms.RichTextBox noticeTextBox;
		private Tordaza.Windows.Forms.Wizard.WizardPage languagePage;
		private Tordaza.Windows.Forms.Wizard.Header languageHeader;
		private Tordaza.Windows.Forms.ClvListView languageListView;
		private Tordaza.Windows.Forms.ClvColumnHeader languageColumn;
		private System.Windows.Forms.RichTextBox secondEulaTextBox;
		private System.Windows.Forms.Label secondEulaScrollHintLabel;
		private System.Windows.Forms.Label secondEulaIntroLabel;
		private Tordaza.Windows.Forms.Wizard.Header secondEulaHeader;

		private string originalNextText           = "";
		private string originalCancelText            = "";
		/// <summary>
		/// Read in SetupWizardForm_FormClosed. It is true after finishing on the language page or
		/// cancelling on any page after the licence. Only then are the choices saved.
		/// </summary>
		private bool   accepted                         = false;
		private string licenseText                        = "";

		private System.ComponentModel.IContainer components = null;

		public SetupWizardForm()
		{
            DpiTools.PatchDpi(this);
			InitializeComponent();
            // Replace the designer header images with SVG renders at 48 pixels. OnDpiChanged
            // repeats this whenever the monitor DPI changes.
            UpdateHeaderImages(this.GetDeviceDpi(), this.GetDeviceDpi());
            InitializeTexts();
		}

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            UpdateHeaderImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void UpdateHeaderImages(Int32 oldDpi, Int32 newDpi)
        {
            int              size = 48;
            string         svgData = "BowTie_full_colour.svg";

            // A runtime build that is not being debugged shows the alternative logo.
            if (  FeatureFlags.Options.IsRuntime
                && !FeatureFlags.Options.IsDebugging)
            {
                svgData = "BowTie_full_colour_playnext.svg";
            }
            this.eulaHeader.Image = DpiTools.ImageFromSvg(svgData, size);
            this.noticeHeader.Image = DpiTools.ImageFromSvg(svgData, size);
            this.preferencesHeader.Image = DpiTools.ImageFromSvg(svgData, size);
            this.languageHeader.Image = DpiTools.ImageFromSvg(svgData, size);
        }

        private void InitializeTexts()
        {
            // The licence name fills the {0} placeholder in both questions.
            periodicCheckLabel.Text = string.Format(ReportListViewIds.FormEulaAndSettings_Is0AllowedToPeriodicallyCheckForNewerVersions, LicenseManager2.Instance.GetLicenseName());
            usageStatsLabel.Text = string.Format(ReportListViewIds.Is0AllowedToPeriodicallySendAnonymousUsageStatistics, LicenseManager2.Instance.GetLicenseName());
        }

        private void SetupWizardForm_Load(object sender, System.EventArgs e)
        {
			noticeTextBox.Clear();
			noticeTextBox.Rtf = ResourceLoader.Instance.ReadTextResource();
			// Capture the designer texts before ShowAgreeButtons overwrites them. ShowAgreeButtons
			// restores Cancel from originalCancelText, so it must run after this.
			originalNextText = wizard.btnNext.Text;
			originalCancelText = wizard.btnCancel.Text;
			// With AutoSize, Next widens to fit its longer agree caption. The button positions are
			// therefore recomputed after every text change.
			wizard.btnNext.AutoSize = true;
			
			ShowAgreeButtons();

			// Any other behaviour value leaves the designer default, which checks "update
			// automatically".
			switch (FileAssociationChecker.Instance.Behaviour)
			{
				case FileAssociationChecker.CheckBehaviour.CheckAndUpdate:
					checkAndUpdateRadioButton.Checked = true;
					checkAndAskRadioButton.Checked = false;
					dontCheckRadioButton.Checked = false;
					break;
				case FileAssociationChecker.CheckBehaviour.CheckAndAsk:
					checkAndUpdateRadioButton.Checked = false;
					checkAndAskRadioButton.Checked = true;
					dontCheckRadioButton.Checked = false;
					break;
				case FileAssociationChecker.CheckBehaviour.DontCheck:
					checkAndUpdateRadioButton.Checked = false;
					checkAndAskRadioButton.Checked = false;
					dontCheckRadioButton.Checked = true;
					break;
			}

			periodicCheckYesRadioButton.Checked = Config.Inst.CheckForUpdates;
			periodicCheckNoRadioButton.Checked = !Config.Inst.CheckForUpdates;

			usageStatsYesRadioButton.Checked = Config.Inst.SendAnonUsageStats;
			usageStatsNoRadioButton.Checked = !Config.Inst.SendAnonUsageStats;

            FillLanguageList();
        }

        private void ShowAgreeButtons()
        {
			wizard.btnNext.Text      = ReportListViewIds.AgreeAndNext;
			wizard.btnCancel.Text    = originalCancelText;
			// Lay the buttons out right to left with 8-pixel gaps. For example, with wizard.Right
			// 649, Cancel 75 wide, Next 100 and Back 75, the lefts come out as 566, 458 and 375.
			wizard.btnCancel.Left    = wizard.Right - 8 - wizard.btnCancel.Width;
			wizard.btnNext.Left      = wizard.btnCancel.Left - 8 - wizard.btnNext.Width;
			wizard.btnBack.Left      = wizard.btnNext.Left   - 8 - wizard.btnBack.Width;
        }

        private void ShowCloseButtons()
        {
			wizard.btnNext.Text      = originalNextText;
			wizard.btnCancel.Text    = ReportListViewIds.Close;
			wizard.btnCancel.Left    = wizard.Right - 8 - wizard.btnCancel.Width;
			wizard.btnNext.Left      = wizard.btnCancel.Left - 8 - wizard.btnNext.Width;
			wizard.btnBack.Left      = wizard.btnNext.Left   - 8 - wizard.btnBack.Width;
        }

        private void EulaPage_ShowFromNext(object sender, System.EventArgs e)
        {
            ShowAgreeButtons();
        }

        private void EulaPage_ShowFromBack(object sender, System.EventArgs e)
        {
            ShowAgreeButtons();
        }

        private void EulaPage_CloseFromNext(object sender, Tordaza.Windows.Forms.Wizard.PageEventArgs e)
        {
        }

        /// <summary>
        /// From the notice page onward, Next gets back its original text and Cancel becomes Close.
        /// </summary>
        private void NoticePage_ShowFromNext(object sender, System.EventArgs e)
        {
            ShowCloseButtons();
        }

        /// <summary>
        /// Set accepted before DialogResult, so the close handler saves the choices. Setting
        /// DialogResult closes a form shown modally.
        /// </summary>
        private void LanguagePage_CloseFromNext(object sender, Tordaza.Windows.Forms.Wizard.PageEventArgs e)
        {
			this.accepted = true;
			DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The invariant culture stands for automatic detection. It is relabelled and preselected,
        /// so finishing without picking a language stores InvariantCulture.
        /// </summary>
        private void FillLanguageList()
        {
            languageListView.BeginUpdate();
            languageListView.SelectedItems.Clear();
            languageListView.Items.Clear();
            foreach (System.Globalization.CultureInfo c in CultureRegistry.Instance.Cultures)
            {
                string d = c.NativeName;
                ClvItem e = new ClvItem(d);
                e.Tag = c;
                languageListView.Items.Add(e);
                // CultureInfo has no == overload, so this matches only the InvariantCulture
                // instance itself.
                if (c == System.Globalization.CultureInfo.InvariantCulture)
                {
                    e.Text = ReportListViewIds.LanguageAutoDetectFriendlyString;
                    e.Selected = true;
                }
            }
            languageListView.EndUpdate();
        }

        /// <summary>
        /// Cancelling on the licence page exits the whole application. On any later page the button
        /// reads Close, so it counts as acceptance and the current choices are saved.
        /// </summary>
        private void Wizard_CloseFromCancel(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (wizard.Page == eulaPage)
            {
                accepted = false;
                DialogResult = DialogResult.Cancel;
                Application.Exit();
            }
            else
            {
                accepted = true;
                DialogResult = DialogResult.OK;
                Close();
            }
        }



		/// <summary>
		/// Setting this replaces the licence text box content with the given RTF.
		/// </summary>
		public string LicenseText
		{
			get { return licenseText; }
			set
			{
				licenseText = value;
				eulaTextBox.Clear();
				eulaTextBox.Rtf = licenseText;
			}
		}



        /// <summary>
        /// The update radio buttons are tested in the order ask, update, don't check. The first
        /// checked one wins.
        /// </summary>
        private void SetupWizardForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (!accepted)
            {
            }
            else
            {
                if (checkAndAskRadioButton.Checked)
                {
                    FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.CheckAndAsk;
                }
                else if (checkAndUpdateRadioButton.Checked)
                {
                    FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.CheckAndUpdate;
                }
                else if (dontCheckRadioButton.Checked)
                {
                    FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.DontCheck;
                }
                Config.Inst.CheckForUpdates = periodicCheckYesRadioButton.Checked;
                Config.Inst.SendAnonUsageStats = usageStatsYesRadioButton.Checked;
                // Every list item's Tag is a CultureInfo set in FillLanguageList. Without a
                // selection the stored UI culture stays unchanged.
                if (languageListView.SelectedItems.Count > 0)
                {
                    System.Globalization.CultureInfo selectedCulture = (languageListView.SelectedItems[0].Tag as System.Globalization.CultureInfo);
                    Config.Inst.UICulture = selectedCulture;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupWizardForm));
			this.wizard = new Tordaza.Windows.Forms.Wizard.Wizard();
			this.eulaPage = new Tordaza.Windows.Forms.Wizard.WizardPage();
			this.eulaTextBox = new System.Windows.Forms.RichTextBox();
			this.eulaScrollHintLabel = new System.Windows.Forms.Label();
			this.eulaIntroLabel = new System.Windows.Forms.Label();
			this.eulaHeader = new Tordaza.Windows.Forms.Wizard.Header();
			this.noticePage = new Tordaza.Windows.Forms.Wizard.WizardPage();
			this.noticeTextBox = new System.Windows.Forms.RichTextBox();
			this.noticeHeader = new Tordaza.Windows.Forms.Wizard.Header();
			this.preferencesPage = new Tordaza.Windows.Forms.Wizard.WizardPage();
			this.usageStatsPanel = new System.Windows.Forms.Panel();
			this.usageStatsNoRadioButton = new System.Windows.Forms.RadioButton();
			this.usageStatsYesRadioButton = new System.Windows.Forms.RadioButton();
			this.periodicCheckPanel = new System.Windows.Forms.Panel();
			this.periodicCheckNoRadioButton = new System.Windows.Forms.RadioButton();
			this.periodicCheckYesRadioButton = new System.Windows.Forms.RadioButton();
			this.updateBehaviourPanel = new System.Windows.Forms.Panel();
			this.checkAndUpdateRadioButton = new System.Windows.Forms.RadioButton();
			this.checkAndAskRadioButton = new System.Windows.Forms.RadioButton();
			this.dontCheckRadioButton = new System.Windows.Forms.RadioButton();
			this.usageStatsLabel = new System.Windows.Forms.Label();
			this.periodicCheckLabel = new System.Windows.Forms.Label();
			this.updatesQuestionLabel = new System.Windows.Forms.Label();
			this.preferencesHeader = new Tordaza.Windows.Forms.Wizard.Header();
			this.languagePage = new Tordaza.Windows.Forms.Wizard.WizardPage();
			this.languageListView = new Tordaza.Windows.Forms.ClvListView();
			this.languageColumn = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.languageHeader = new Tordaza.Windows.Forms.Wizard.Header();
			this.secondEulaTextBox = new System.Windows.Forms.RichTextBox();
			this.secondEulaScrollHintLabel = new System.Windows.Forms.Label();
			this.secondEulaIntroLabel = new System.Windows.Forms.Label();
			this.secondEulaHeader = new Tordaza.Windows.Forms.Wizard.Header();
			this.columnHeader1 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.columnHeader2 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.columnHeader3 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.columnHeader4 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.columnHeader5 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.columnHeader6 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.wizard.SuspendLayout();
			this.eulaPage.SuspendLayout();
			this.noticePage.SuspendLayout();
			this.preferencesPage.SuspendLayout();
			this.usageStatsPanel.SuspendLayout();
			this.periodicCheckPanel.SuspendLayout();
			this.updateBehaviourPanel.SuspendLayout();
			this.languagePage.SuspendLayout();
			this.SuspendLayout();
			this.wizard.Controls.Add(this.eulaPage);
			this.wizard.Controls.Add(this.noticePage);
			this.wizard.Controls.Add(this.preferencesPage);
			this.wizard.Controls.Add(this.languagePage);
			this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizard.HelpName = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.wizard.Location = new System.Drawing.Point(0, 0);
			this.wizard.Name = "";
			this.wizard.Pages.AddRange(new Tordaza.Windows.Forms.Wizard.WizardPage[] {
																									  this.eulaPage,
																									  this.noticePage,
																									  this.preferencesPage,
																									  this.languagePage});
			this.wizard.Pages.SetChildIndex(this.eulaPage, 0);
			this.wizard.Pages.SetChildIndex(this.noticePage, 1);
			this.wizard.Pages.SetChildIndex(this.preferencesPage, 2);
			this.wizard.Pages.SetChildIndex(this.languagePage, 3);
			this.wizard.Size = new System.Drawing.Size(649, 480);
			this.wizard.TabIndex = 0;
			this.wizard.CloseFromCancel += new System.ComponentModel.CancelEventHandler(this.Wizard_CloseFromCancel);
			this.eulaPage.Controls.Add(this.eulaTextBox);
			this.eulaPage.Controls.Add(this.eulaScrollHintLabel);
			this.eulaPage.Controls.Add(this.eulaIntroLabel);
			this.eulaPage.Controls.Add(this.eulaHeader);
			this.eulaPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.eulaPage.HelpName = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.eulaPage.IsFinishPage = false;
			this.eulaPage.Location = new System.Drawing.Point(0, 0);
			this.eulaPage.Name = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.eulaPage.Size = new System.Drawing.Size(649, 432);
			this.eulaPage.TabIndex = 1;
			this.eulaPage.CloseFromNext += new Tordaza.Windows.Forms.Wizard.PageEventHandler(this.EulaPage_CloseFromNext);
			this.eulaPage.ShowFromBack += new System.EventHandler(this.EulaPage_ShowFromBack);
			this.eulaPage.ShowFromNext += new System.EventHandler(this.EulaPage_ShowFromNext);
			this.eulaTextBox.AutoWordSelection = true;
			this.eulaTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.eulaTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.eulaTextBox.Location = new System.Drawing.Point(0, 136);
			this.eulaTextBox.Name = "c2f89c5e9e6d75994bbcafd0da29035ba";
			this.eulaTextBox.ReadOnly = true;
			this.eulaTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.eulaTextBox.Size = new System.Drawing.Size(649, 263);
			this.eulaTextBox.TabIndex = 0;
			this.eulaTextBox.Text = "";
			this.eulaScrollHintLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.eulaScrollHintLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.eulaScrollHintLabel.Location = new System.Drawing.Point(0, 399);
			this.eulaScrollHintLabel.Name = "c029e8d5e0729c9e537d154504c904f1f";
			this.eulaScrollHintLabel.Size = new System.Drawing.Size(649, 33);
			this.eulaScrollHintLabel.TabIndex = 0;
			this.eulaScrollHintLabel.Text = "Read End User License Agreement, scroll down for more.";
			this.eulaScrollHintLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.eulaIntroLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.eulaIntroLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.eulaIntroLabel.Location = new System.Drawing.Point(0, 64);
			this.eulaIntroLabel.Name = "c1b01c296afec0b81eb5e31f3c2e6585d";
			this.eulaIntroLabel.Size = new System.Drawing.Size(649, 72);
			this.eulaIntroLabel.TabIndex = 5;
			this.eulaIntroLabel.Text = resources.GetString("cf1add544a026359a36c3086f429446e3.Text");
			this.eulaIntroLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.eulaHeader.BackColor = System.Drawing.SystemColors.Control;
			this.eulaHeader.CausesValidation = false;
			this.eulaHeader.Description = "";
			this.eulaHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.eulaHeader.Image = ((System.Drawing.Image)(resources.GetObject("c6f054eb75bc4106e5d840a862f234c18.Image")));
			this.eulaHeader.Location = new System.Drawing.Point(0, 0);
			this.eulaHeader.Name = "c6f054eb75bc4106e5d840a862f234c18";
			this.eulaHeader.Size = new System.Drawing.Size(649, 64);
			this.eulaHeader.TabIndex = 2;
			this.eulaHeader.Title = "End User License Agreement";
			this.noticePage.Controls.Add(this.noticeTextBox);
			this.noticePage.Controls.Add(this.noticeHeader);
			this.noticePage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.noticePage.HelpName = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.noticePage.IsFinishPage = false;
			this.noticePage.Location = new System.Drawing.Point(0, 0);
			this.noticePage.Name = "c227523cfebe91783e2a4981ae14f6d28";
			this.noticePage.Size = new System.Drawing.Size(649, 432);
			this.noticePage.TabIndex = 4;
			this.noticePage.ShowFromNext += new System.EventHandler(this.NoticePage_ShowFromNext);
			this.noticeTextBox.AutoWordSelection = true;
			this.noticeTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.noticeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.noticeTextBox.Location = new System.Drawing.Point(0, 64);
			this.noticeTextBox.Name = "cfca5b3d114370ff8a27e34e1b05d211b";
			this.noticeTextBox.ReadOnly = true;
			this.noticeTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.noticeTextBox.Size = new System.Drawing.Size(649, 368);
			this.noticeTextBox.TabIndex = 7;
			this.noticeTextBox.Text = "";
			this.noticeHeader.BackColor = System.Drawing.SystemColors.Control;
			this.noticeHeader.CausesValidation = false;
			this.noticeHeader.Description = "You must confirm whether you accept these preferences";
			this.noticeHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.noticeHeader.Image = ((System.Drawing.Image)(resources.GetObject("c0015c73670b70ad47f0647fffb37e294.Image")));
			this.noticeHeader.Location = new System.Drawing.Point(0, 0);
			this.noticeHeader.Name = "c0015c73670b70ad47f0647fffb37e294";
			this.noticeHeader.Size = new System.Drawing.Size(649, 64);
			this.noticeHeader.TabIndex = 1;
			this.noticeHeader.Title = "Preferences";
			this.preferencesPage.Controls.Add(this.usageStatsPanel);
			this.preferencesPage.Controls.Add(this.periodicCheckPanel);
			this.preferencesPage.Controls.Add(this.updateBehaviourPanel);
			this.preferencesPage.Controls.Add(this.usageStatsLabel);
			this.preferencesPage.Controls.Add(this.periodicCheckLabel);
			this.preferencesPage.Controls.Add(this.updatesQuestionLabel);
			this.preferencesPage.Controls.Add(this.preferencesHeader);
			this.preferencesPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preferencesPage.HelpName = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.preferencesPage.IsFinishPage = false;
			this.preferencesPage.Location = new System.Drawing.Point(0, 0);
			this.preferencesPage.Name = "c20bfdaec8b131122aa052c90176bf1e3";
			this.preferencesPage.Size = new System.Drawing.Size(649, 432);
			this.preferencesPage.TabIndex = 3;
			this.usageStatsPanel.Controls.Add(this.usageStatsNoRadioButton);
			this.usageStatsPanel.Controls.Add(this.usageStatsYesRadioButton);
			this.usageStatsPanel.Location = new System.Drawing.Point(32, 352);
			this.usageStatsPanel.Name = "c9858ba05a27ac0bba9ff0bb3dc1e12b6";
			this.usageStatsPanel.Size = new System.Drawing.Size(378, 56);
			this.usageStatsPanel.TabIndex = 5;
			this.usageStatsNoRadioButton.AutoSize = true;
			this.usageStatsNoRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.usageStatsNoRadioButton.Location = new System.Drawing.Point(8, 32);
			this.usageStatsNoRadioButton.Name = "cd6c34f904e507a654fa5c52a06eb5e4d";
			this.usageStatsNoRadioButton.Size = new System.Drawing.Size(39, 17);
			this.usageStatsNoRadioButton.TabIndex = 1;
			this.usageStatsNoRadioButton.Text = "No";
			this.usageStatsNoRadioButton.UseVisualStyleBackColor = true;
			this.usageStatsYesRadioButton.AutoSize = true;
			this.usageStatsYesRadioButton.Checked = true;
			this.usageStatsYesRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.usageStatsYesRadioButton.Location = new System.Drawing.Point(8, 8);
			this.usageStatsYesRadioButton.Name = "c39aec6f35494e3c657421cf80ee2676c";
			this.usageStatsYesRadioButton.Size = new System.Drawing.Size(119, 17);
			this.usageStatsYesRadioButton.TabIndex = 0;
			this.usageStatsYesRadioButton.TabStop = true;
			this.usageStatsYesRadioButton.Text = "Yes, I don\'t mind.";
			this.usageStatsYesRadioButton.UseVisualStyleBackColor = true;
			this.periodicCheckPanel.Controls.Add(this.periodicCheckNoRadioButton);
			this.periodicCheckPanel.Controls.Add(this.periodicCheckYesRadioButton);
			this.periodicCheckPanel.Location = new System.Drawing.Point(32, 240);
			this.periodicCheckPanel.Name = "c870f457aafd8dc666f75e0c2ddf4f19f";
			this.periodicCheckPanel.Size = new System.Drawing.Size(378, 56);
			this.periodicCheckPanel.TabIndex = 3;
			this.periodicCheckNoRadioButton.AutoSize = true;
			this.periodicCheckNoRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.periodicCheckNoRadioButton.Location = new System.Drawing.Point(8, 32);
			this.periodicCheckNoRadioButton.Name = "c2d8bf33e7d68bc67914221629b4db74f";
			this.periodicCheckNoRadioButton.Size = new System.Drawing.Size(39, 17);
			this.periodicCheckNoRadioButton.TabIndex = 1;
			this.periodicCheckNoRadioButton.Text = "No";
			this.periodicCheckNoRadioButton.UseVisualStyleBackColor = true;
			this.periodicCheckYesRadioButton.AutoSize = true;
			this.periodicCheckYesRadioButton.Checked = true;
			this.periodicCheckYesRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.periodicCheckYesRadioButton.Location = new System.Drawing.Point(8, 8);
			this.periodicCheckYesRadioButton.Name = "c4e80ce64e8c771330d4e3f58c0e8a26c";
			this.periodicCheckYesRadioButton.Size = new System.Drawing.Size(119, 17);
			this.periodicCheckYesRadioButton.TabIndex = 0;
			this.periodicCheckYesRadioButton.TabStop = true;
			this.periodicCheckYesRadioButton.Text = "Yes, I don\'t mind.";
			this.periodicCheckYesRadioButton.UseVisualStyleBackColor = true;
			this.updateBehaviourPanel.Controls.Add(this.checkAndUpdateRadioButton);
			this.updateBehaviourPanel.Controls.Add(this.checkAndAskRadioButton);
			this.updateBehaviourPanel.Controls.Add(this.dontCheckRadioButton);
			this.updateBehaviourPanel.Location = new System.Drawing.Point(32, 112);
			this.updateBehaviourPanel.Name = "ce0f72c1e60a7e5ff5c02bbeb02e47dec";
			this.updateBehaviourPanel.Size = new System.Drawing.Size(378, 80);
			this.updateBehaviourPanel.TabIndex = 1;
			this.checkAndUpdateRadioButton.AutoSize = true;
			this.checkAndUpdateRadioButton.Checked = true;
			this.checkAndUpdateRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkAndUpdateRadioButton.Location = new System.Drawing.Point(8, 8);
			this.checkAndUpdateRadioButton.Name = "c7a3c939c565cb4bfc03af8224768cc89";
			this.checkAndUpdateRadioButton.Size = new System.Drawing.Size(223, 17);
			this.checkAndUpdateRadioButton.TabIndex = 0;
			this.checkAndUpdateRadioButton.TabStop = true;
			this.checkAndUpdateRadioButton.Text = "Check for new versions and update automatically";
			this.checkAndUpdateRadioButton.UseVisualStyleBackColor = true;
			this.checkAndAskRadioButton.AutoSize = true;
			this.checkAndAskRadioButton.Location = new System.Drawing.Point(8, 32);
			this.checkAndAskRadioButton.Name = "cea67c8d22c68cc79d5ae623202a25ff6";
			this.checkAndAskRadioButton.Size = new System.Drawing.Size(97, 17);
			this.checkAndAskRadioButton.TabIndex = 1;
			this.checkAndAskRadioButton.Text = "Ask Me First";
			this.checkAndAskRadioButton.UseVisualStyleBackColor = true;
			this.dontCheckRadioButton.AutoSize = true;
			this.dontCheckRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.dontCheckRadioButton.Location = new System.Drawing.Point(8, 56);
			this.dontCheckRadioButton.Name = "c000d65ec3d4aacbf16b4fcaf51be8d6c";
			this.dontCheckRadioButton.Size = new System.Drawing.Size(90, 17);
			this.dontCheckRadioButton.TabIndex = 2;
			this.dontCheckRadioButton.Text = "No Thanks";
			this.dontCheckRadioButton.UseVisualStyleBackColor = true;
			this.usageStatsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.usageStatsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.usageStatsLabel.Location = new System.Drawing.Point(24, 320);
			this.usageStatsLabel.Name = "cea683b9e663d4070a9e10e547762cecf";
			this.usageStatsLabel.Size = new System.Drawing.Size(598, 32);
			this.usageStatsLabel.TabIndex = 4;
			this.usageStatsLabel.Text = "xx";
			this.periodicCheckLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.periodicCheckLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.periodicCheckLabel.Location = new System.Drawing.Point(24, 216);
			this.periodicCheckLabel.Name = "caa7bbb535bc5f4dabc011ad55c3167f8";
			this.periodicCheckLabel.Size = new System.Drawing.Size(598, 24);
			this.periodicCheckLabel.TabIndex = 2;
			this.periodicCheckLabel.Text = "xx";
			this.updatesQuestionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.updatesQuestionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.updatesQuestionLabel.Location = new System.Drawing.Point(24, 80);
			this.updatesQuestionLabel.Name = "c031680e4749fa60f077b10c84b100c14";
			this.updatesQuestionLabel.Size = new System.Drawing.Size(598, 32);
			this.updatesQuestionLabel.TabIndex = 0;
			this.updatesQuestionLabel.Text = "Should BowTieXP check for new versions? (Which will be required by Windows XP ren" +
				"ew your license hence we recomment you answer Yes, this is NAG).";
			this.preferencesHeader.BackColor = System.Drawing.SystemColors.Control;
			this.preferencesHeader.CausesValidation = false;
			this.preferencesHeader.Description = "Should BowTieXP send anonymous usage information to Escaux?";
			this.preferencesHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.preferencesHeader.Image = ((System.Drawing.Image)(resources.GetObject("cd30913ec0a9eea47f26ef9c7ecb6a355.Image")));
			this.preferencesHeader.Location = new System.Drawing.Point(0, 0);
			this.preferencesHeader.Name = "cd30913ec0a9eea47f26ef9c7ecb6a355";
			this.preferencesHeader.Size = new System.Drawing.Size(649, 64);
			this.preferencesHeader.TabIndex = 1;
			this.preferencesHeader.Title = "Usage Statistics Opt-In Confirmation";
			this.languagePage.Controls.Add(this.languageListView);
			this.languagePage.Controls.Add(this.languageHeader);
			this.languagePage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.languagePage.HelpName = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.languagePage.IsFinishPage = false;
			this.languagePage.Location = new System.Drawing.Point(0, 0);
			this.languagePage.Name = "BowTieXPHelp.chm::/08_bowtiegraphsandwindows/12_other_features.htm";
			this.languagePage.Size = new System.Drawing.Size(649, 432);
			this.languagePage.TabIndex = 5;
			this.languagePage.CloseFromNext += new Tordaza.Windows.Forms.Wizard.PageEventHandler(this.LanguagePage_CloseFromNext);
			this.languageListView.AllowColumnResize = false;
			this.languageListView.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
																								   this.languageColumn});
			this.languageListView.Location = new System.Drawing.Point(0, 70);
			this.languageListView.Name = "c1499f2058d09950187dccb463e9b7ebb";
			this.languageListView.NonReorderableColumnsFromLeft = 1;
			this.languageListView.Size = new System.Drawing.Size(649, 362);
			this.languageListView.TabIndex = 3;
			this.languageListView.VerticalScrollBarValue = 0;
			this.languageColumn.BackColor = System.Drawing.SystemColors.Control;
			this.languageColumn.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.languageColumn.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.languageColumn.Tag = null;
			this.languageColumn.Width = 645;
			this.languageHeader.BackColor = System.Drawing.SystemColors.Control;
			this.languageHeader.CausesValidation = false;
			this.languageHeader.Description = "";
			this.languageHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.languageHeader.Image = ((System.Drawing.Image)(resources.GetObject("c703663ebff1fb9aeab70990016c3a198.Image")));
			this.languageHeader.Location = new System.Drawing.Point(0, 0);
			this.languageHeader.Name = "c3d9213debf345c27a8f3fc42da4dd438";
			this.languageHeader.Size = new System.Drawing.Size(649, 64);
			this.languageHeader.TabIndex = 2;
			this.languageHeader.Title = "Language";
			this.secondEulaTextBox.AutoWordSelection = true;
			this.secondEulaTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.secondEulaTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.secondEulaTextBox.Location = new System.Drawing.Point(0, 136);
			this.secondEulaTextBox.Name = "cdcc5fbab2cae09be0630dc3ebcf1be45";
			this.secondEulaTextBox.ReadOnly = true;
			this.secondEulaTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.secondEulaTextBox.Size = new System.Drawing.Size(649, 263);
			this.secondEulaTextBox.TabIndex = 8;
			this.secondEulaTextBox.Text = "";
			this.secondEulaScrollHintLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.secondEulaScrollHintLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.secondEulaScrollHintLabel.Location = new System.Drawing.Point(0, 399);
			this.secondEulaScrollHintLabel.Name = "cfd2b1fe566354271fbaa3b83c90da62e";
			this.secondEulaScrollHintLabel.Size = new System.Drawing.Size(649, 33);
			this.secondEulaScrollHintLabel.TabIndex = 7;
			this.secondEulaScrollHintLabel.Text = "Read End User License Agreement, scroll down for more.";
			this.secondEulaScrollHintLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.secondEulaIntroLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.secondEulaIntroLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.secondEulaIntroLabel.Location = new System.Drawing.Point(0, 64);
			this.secondEulaIntroLabel.Name = "c57565588363e599e8f38fa342dd9df43";
			this.secondEulaIntroLabel.Size = new System.Drawing.Size(649, 72);
			this.secondEulaIntroLabel.TabIndex = 6;
			this.secondEulaIntroLabel.Text = resources.GetString("c8be45096a579883ff384cbc038ac8868.Text");
			this.secondEulaIntroLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.secondEulaHeader.BackColor = System.Drawing.SystemColors.Control;
			this.secondEulaHeader.CausesValidation = false;
			this.secondEulaHeader.Description = "";
			this.secondEulaHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.secondEulaHeader.Image = ((System.Drawing.Image)(resources.GetObject("ce94f8d002b84ed8ed0389b2f19085350.Image")));
			this.secondEulaHeader.Location = new System.Drawing.Point(0, 0);
			this.secondEulaHeader.Name = "ce94f8d002b84ed8ed0389b2f19085350";
			this.secondEulaHeader.Size = new System.Drawing.Size(649, 64);
			this.secondEulaHeader.TabIndex = 3;
			this.secondEulaHeader.Title = "End User License Agreement";
			this.columnHeader1.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader1.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader1.Tag = null;
			this.columnHeader1.Width = 532;
			this.columnHeader2.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader2.MinimumWidth = 450;
			this.columnHeader2.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader2.Tag = null;
			this.columnHeader2.Width = 450;
			this.columnHeader3.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader3.Tag = null;
			this.columnHeader3.Width = 82;
			this.columnHeader3.WidthBehavior = Tordaza.Windows.Forms.ColumnWidthBehavior.Fill;
			this.columnHeader4.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader4.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader4.Tag = null;
			this.columnHeader4.Width = 532;
			this.columnHeader5.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader5.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader5.Tag = null;
			this.columnHeader5.Width = 532;
			this.columnHeader6.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.columnHeader6.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader6.Tag = null;
			this.columnHeader6.Width = 532;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(649, 480);
			this.Controls.Add(this.wizard);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(486, 518);
			this.Name = "c0b86c352d856287023d31f86f9c7e762";
			this.ShowIcon = false;
			this.Text = "BowTie XP Usage Statistics";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SetupWizardForm_FormClosed);
			this.Load += new System.EventHandler(this.SetupWizardForm_Load);
			this.wizard.ResumeLayout(false);
			this.eulaPage.ResumeLayout(false);
			this.noticePage.ResumeLayout(false);
			this.preferencesPage.ResumeLayout(false);
			this.usageStatsPanel.ResumeLayout(false);
			this.usageStatsPanel.PerformLayout();
			this.periodicCheckPanel.ResumeLayout(false);
			this.periodicCheckPanel.PerformLayout();
			this.updateBehaviourPanel.ResumeLayout(false);
			this.updateBehaviourPanel.PerformLayout();
			this.languagePage.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
