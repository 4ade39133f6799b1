using System;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Form where we view and change the configuration of the application
    /// </summary>
    internal sealed partial class OptionsForm : Form
    {
        public OptionsForm()
        {
            // Called before InitializeComponent, so it applies before any control is created.
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();
            // Must follow InitializeComponent because it fills controls that only exist after it.
            InitializeData();
            HandleDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
            // Set after loading, so the box still shows and saves the stored value while disabled
            // in a remote session.
            cbReadMessageOnStartup.Enabled = !SystemInformation.TerminalServerSession;

            templateSettingsControl.TemplateChanged += new EventHandler(templateSettingsControl_TemplateChanged);
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            HandleDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void HandleDpiChanged(int oldDpi, int newDpi)
        {
        }

        void templateSettingsControl_TemplateChanged(object sender, EventArgs e)
        {
            // A report is generated on every template change made in the embedded control.
            DocxReport report = new DocxReport();
            report.Generate();
        }

        private void InitializeData()
        {
            LoadSettings();
            // With no file open, a new case file is created only to translate the two option
            // labels into its terminology.
            BowTieCaseFile caseFile = Config.Inst.CurrentFile;
            if (caseFile == null)
                caseFile = BowTieCaseFile.CreateNewCaseFile();

            cbExtraInfoWithShortFormat.Text = caseFile.ToTerm(ReportListViewIds.FormOptions_UseShorterExtraInfoFormatForActivityM);
            cbDontCopyChildActionsWhenPasting.Text = caseFile.ToTerm(ReportListViewIds.FormOptions_DoNotPasteChildActionMl);
        }

        /// <summary>
        /// To handling clicking on the Ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btOk_Click(object sender, EventArgs e)
        {
            // Settings are written before closing. Cancel closes without saving, leaving config as
            // it was.
            SaveSettings();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Populate the fields, from the config
        /// </summary>
        private void LoadSettings()
        {
            // Detached while the fields are filled, so setting the certificate box from config
            // does not raise the security prompt. Detaching first also keeps a second load from
            // subscribing the handler twice.
            DetachEvents();

            cbIgnoreWordsStartingWithDigits.Checked = SpellingSettingsHost.Instance.Spelling.IgnoreWordsStartingWithDigits;
            cbIgnoreWordsContainingDigits.Checked = SpellingSettingsHost.Instance.Spelling.IgnoreWordsContainingDigits;
            cbIgnoreAllCapsWords.Checked = SpellingSettingsHost.Instance.Spelling.IgnoreAllCapsWords;
            cbIgnoreHtml.Checked = SpellingSettingsHost.Instance.Spelling.IgnoreHtml;

            udMaxSuggestions.Value = Convert.ToDecimal(SpellingSettingsHost.Instance.Spelling.MaxSuggestions);

            // Setting Value outside Minimum..Maximum throws ArgumentOutOfRangeException, so the
            // stored zoom is clamped first. With the designer range 1..4, a stored 6 shows as 4.
            decimal zoom = Convert.ToDecimal(ApplicationSettings.Instance.DiagramZoomModification);
            if (zoom < udDiagramZoom.Minimum)
                zoom = udDiagramZoom.Minimum;
            if (zoom > udDiagramZoom.Maximum)
                zoom = udDiagramZoom.Maximum;
            udDiagramZoom.Value = zoom;

            // AutoSaveInterval is held in seconds and the control shows minutes. The integer
            // division drops any remainder, so 630 seconds shows as 10, then is clamped into the
            // control's range.
            decimal autoSave = Convert.ToDecimal(Config.Inst.AutoSaveInterval / 60);
            if (autoSave < udAutoSaveInterval.Minimum)
                autoSave = udAutoSaveInterval.Minimum;
            if (autoSave > udAutoSaveInterval.Maximum)
                autoSave = udAutoSaveInterval.Maximum;
            udAutoSaveInterval.Value = autoSave;

            cbIgnoreLicensesNextToExe.Checked = Config.Inst.IgnoreLicensesNextToExe;
            cbIgnoreLicensesInAppData.Checked = Config.Inst.IgnoreLicensesInCommonAppData;
            templateSettingsControl.LoadSettings(Config.Inst.DefaultReportSettings);
            cbUseIpcClipboard.Visible = FeatureFlags.Options.IpcClipboardAvailable;
            // Checked only when the feature is available. A true config value stays unchecked
            // while the box is hidden.
            cbUseIpcClipboard.Checked = Config.Inst.UseIpcClipboard && FeatureFlags.Options.IpcClipboardAvailable;
            cbCopyGuidOnCtlC.Checked = Config.Inst.CopyEntityGuidsToWindowsClipBoardWithCTLC;

            // A behaviour outside these three cases leaves the designer default, check and ask,
            // selected.
            switch (FileAssociationChecker.Instance.Behaviour)
            {
                case FileAssociationChecker.CheckBehaviour.CheckAndAsk:
                    rbCheckForUpdateAndAsk.Checked = true;
                    break;

                case FileAssociationChecker.CheckBehaviour.CheckAndUpdate:
                    rbCheckForUpdateAndUpdate.Checked = true;
                    break;

                case FileAssociationChecker.CheckBehaviour.DontCheck:
                    rbDontCheckForUpdate.Checked = true;
                    break;
            }

            // Cleared first so loading again does not duplicate the culture entries.
            uICultureComboBox.Items.Clear();

            foreach (var culture in CultureRegistry.Instance.Cultures)
            {
                var r = new CultureItem(culture);
                uICultureComboBox.Items.Add(r);
            }

            // now to select current culture
            int idx = Array.IndexOf(CultureRegistry.Instance.Cultures, Config.Inst.UICulture);
            if (idx >= 0)
                uICultureComboBox.SelectedIndex = idx;
            else
                uICultureComboBox.SelectedIndex = Array.IndexOf(CultureRegistry.Instance.Cultures, System.Globalization.CultureInfo.InvariantCulture);

            LoadTemplateSettings();
            pageSpreadsheet.Visible = FeatureFlags.Options.SpreadsheetEnabled;

            cbShowRangeExplorer.Checked = SpreadsheetPanel.Instance.RangeExplorerVisible;
            cbShowShapeExplorer.Checked = SpreadsheetPanel.Instance.ShapeExplorerVisible;
            cbShowWorkbookDesigner.Checked = SpreadsheetPanel.Instance.WorkbookDesignerVisible;
            cbShowWorkbookExplorer.Checked = SpreadsheetPanel.Instance.WorkbookExplorerVisible;

            // When the mode is off the box is hidden and disabled, but it still loads and saves
            // the stored value.
            cbAddSampleDiagramAtFileNew.Visible = FeatureFlags.Options.DiagramEditorMode;
            cbAddSampleDiagramAtFileNew.Enabled = FeatureFlags.Options.DiagramEditorMode;
            cbAddSampleDiagramAtFileNew.Checked = Config.Inst.AddSampleDiagramAtFileNew;

            cbLoadScrapbook.Visible = FeatureFlags.Options.EditMode;
            cbLoadScrapbook.Enabled = FeatureFlags.Options.EditMode;
            cbLoadScrapbook.Checked = Config.Inst.LoadScrapbookOnStartup;

            cbReadMessageOnStartup.Checked = ApplicationSettings.Instance.ReadMessageOnStartup;
            cbCheckForUpdates.Checked = Config.Inst.CheckForUpdates;
            cbSendAnonUsageStats.Checked = Config.Inst.SendAnonUsageStats;
            cbDoNotCodeFocusIfNotMandatory.Checked = Config.Inst.DoNotCodeFocusIfNotMandatory;
            cbShowDisplayUpdateSuggestions.Checked = Config.Inst.ShowDisplayUpdateSuggestions;

            panelQuantifierColors.Visible = FeatureFlags.Options.LicenseEditorMode;
            pnlQuantiferColors.BackColor = Config.Inst.QnnPositiveColor;
            pnlMultiQuantifierColors.BackColor = Config.Inst.QnnNegativeColor;

            // The box means short format, so it is the inverse of LongExtraInfoFormat, here and
            // when saving.
            cbExtraInfoWithShortFormat.Checked = !ApplicationSettings.Instance.LongExtraInfoFormat;
            cbLoadPluginsOnStartup.Checked = Config.Inst.LoadPluginsOnStartup;
            ignoreCertificateErrorsToolStripMenuItem.Checked = Config.Inst.BowTieServer_IgnoreCertificateErrors;
            cbUseIE11BrowserComponent.Checked = Config.Inst.BowTieServer_UseCompatPostBuffering;
            cbPreferIE11BrowserComponent.Checked = Config.Inst.PreferIE11BrowserComponent;

            cbBowTieServerShowAddColumnInCheckOutUI.Checked = Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI;

            cbHideUserDataIDKeys.Checked = Config.Inst.HideUserDataIDKeys;
            cbEditInPlaceQCs.Checked = Config.Inst.UseInPlaceEditing;
            cbEdgeItemsFromBowTieIncludesEscalationFactors.Checked = Config.Inst.EdgeFromBowTieIncludesEscalationFactors;

            cbDontCopyChildActionsWhenPasting.Checked = Config.Inst.FilterOutChildActionsWhilePasting;
            cbGrayReadOnlyItems.Checked = Config.Inst.GrayReadOnlyTreeviewItems;
            cbShowOrangeDiffIndicator.Checked = Config.Inst.ShowOrangeMultiEditDiffIncdicators;
            // A level other than None or System leaves both buttons unchecked, and saving then
            // stores System.
            rbNoDpiZoomPreservation.Checked = Config.Inst.DpiScalingLevel == Tordaza.Windows.Forms.DpiTools.DpiScalingLevel.None;
            rbPreserveDpiZoom.Checked = Config.Inst.DpiScalingLevel == Tordaza.Windows.Forms.DpiTools.DpiScalingLevel.System;
            cbEnableVerticalDiagramCompacting.Checked = Config.Inst.EnableVerticalDiagramCompacting;
            // Reattached only after every field holds its config value, so from here on only user
            // changes reach the handler.
            AttachEvents();
        }

        /// <summary>
        /// Sets the up-down control to the value, kept within its range
        /// </summary>
        /// <param name="updown"></param>
        /// <param name="value"></param>
        private static void SetNumericUpDownToConfig(NumericUpDown updown, float value)
        {
            // The cast truncates toward zero, so 2.7 becomes 2 before being clamped into the
            // control's range.
            int v = (int)value;
            if (v < updown.Minimum)
                updown.Value = updown.Minimum;
            else if (v > updown.Maximum)
                updown.Value = updown.Maximum;
            else
                updown.Value = v;
        }

        /// <summary>
        /// Write the settings back to the configuration
        /// </summary>
        private void SaveSettings()
        {
            Config.Inst.SpellingIgnoreWordsStartingWithDigits = cbIgnoreWordsStartingWithDigits.Checked;
            Config.Inst.SpellingIgnoreWordsContainingDigits = cbIgnoreWordsContainingDigits.Checked;
            Config.Inst.SpellingIgnoreAllCapsWords = cbIgnoreAllCapsWords.Checked;
            Config.Inst.SpellingIgnoreHtml = cbIgnoreHtml.Checked;
            Config.Inst.SpellingMaxSuggestions = Convert.ToInt32(udMaxSuggestions.Value);

            // Copied from config into the running spelling settings so the change applies without
            // a restart. Config must be written first.
            SpellingSettingsHost.Instance.Spelling.IgnoreWordsStartingWithDigits = Config.Inst.SpellingIgnoreWordsStartingWithDigits;
            SpellingSettingsHost.Instance.Spelling.IgnoreWordsContainingDigits = Config.Inst.SpellingIgnoreWordsContainingDigits;
            SpellingSettingsHost.Instance.Spelling.IgnoreAllCapsWords = Config.Inst.SpellingIgnoreAllCapsWords;
            SpellingSettingsHost.Instance.Spelling.IgnoreHtml = Config.Inst.SpellingIgnoreHtml;
            SpellingSettingsHost.Instance.Spelling.MaxSuggestions = Config.Inst.SpellingMaxSuggestions;

            ApplicationSettings.Instance.DiagramZoomModification = Convert.ToSingle(udDiagramZoom.Value);

            // Converts the minutes back to seconds, so 15 is stored as 900. A remainder dropped on
            // load is not restored.
            Config.Inst.AutoSaveInterval = (int)udAutoSaveInterval.Value * 60;
            // The timer gets the same value in seconds.
            AutoSaveHost.Instance.Interval = Config.Inst.AutoSaveInterval;

            Config.Inst.IgnoreLicensesNextToExe = cbIgnoreLicensesNextToExe.Checked;
            Config.Inst.IgnoreLicensesInCommonAppData = cbIgnoreLicensesInAppData.Checked;

            // When the feature is unavailable the hidden box is unchecked, so saving writes false.
            Config.Inst.UseIpcClipboard = cbUseIpcClipboard.Checked;
            // The IPC clipboard is switched on at once only when it is both chosen and available.
            // Nothing here switches it off.
            if (Config.Inst.UseIpcClipboard && FeatureFlags.Options.IpcClipboardAvailable)
                EntityClipboard.Inst.UseIpcClipboard(MainForm2.Instance);
            Config.Inst.CopyEntityGuidsToWindowsClipBoardWithCTLC = cbCopyGuidOnCtlC.Checked;

            // If no radio button is checked, the stored behaviour is left unchanged.
            if (rbCheckForUpdateAndAsk.Checked)
                FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.CheckAndAsk;
            else if (rbCheckForUpdateAndUpdate.Checked)
                FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.CheckAndUpdate;
            else if (rbDontCheckForUpdate.Checked)
                FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.DontCheck;

            // Relies on the combo items matching the order of Cultures. With no selection the
            // invariant culture is stored.
            if (uICultureComboBox.SelectedIndex >= 0)
                Config.Inst.UICulture = CultureRegistry.Instance.Cultures[uICultureComboBox.SelectedIndex];
            else
                Config.Inst.UICulture = System.Globalization.CultureInfo.InvariantCulture;

            SaveTemplateSettings();

            SpreadsheetPanel.Instance.RangeExplorerVisible = cbShowRangeExplorer.Checked;
            SpreadsheetPanel.Instance.ShapeExplorerVisible = cbShowShapeExplorer.Checked;
            SpreadsheetPanel.Instance.WorkbookDesignerVisible = cbShowWorkbookDesigner.Checked;
            SpreadsheetPanel.Instance.WorkbookExplorerVisible = cbShowWorkbookExplorer.Checked;

            Config.Inst.AddSampleDiagramAtFileNew = cbAddSampleDiagramAtFileNew.Checked;
            Config.Inst.LoadScrapbookOnStartup = cbLoadScrapbook.Checked;
            ApplicationSettings.Instance.ReadMessageOnStartup = cbReadMessageOnStartup.Checked;
            Config.Inst.CheckForUpdates = cbCheckForUpdates.Checked;
            Config.Inst.SendAnonUsageStats = cbSendAnonUsageStats.Checked;
            Config.Inst.DoNotCodeFocusIfNotMandatory = cbDoNotCodeFocusIfNotMandatory.Checked;
            Config.Inst.ShowDisplayUpdateSuggestions = cbShowDisplayUpdateSuggestions.Checked;
            // Applies the choice to the running adapter as well as to config.
            DisplayOptionsAutoAdapter.Inst.Enabled = Config.Inst.ShowDisplayUpdateSuggestions;

            Config.Inst.QnnPositiveColor = pnlQuantiferColors.BackColor;
            Config.Inst.QnnNegativeColor = pnlMultiQuantifierColors.BackColor;

            ApplicationSettings.Instance.LongExtraInfoFormat = !cbExtraInfoWithShortFormat.Checked;

            Config.Inst.LoadPluginsOnStartup = cbLoadPluginsOnStartup.Checked;

            Config.Inst.BowTieServer_IgnoreCertificateErrors = ignoreCertificateErrorsToolStripMenuItem.Checked;
            Config.Inst.BowTieServer_UseCompatPostBuffering = cbUseIE11BrowserComponent.Checked;
            Config.Inst.PreferIE11BrowserComponent = cbPreferIE11BrowserComponent.Checked;

            Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI = cbBowTieServerShowAddColumnInCheckOutUI.Checked;

            Config.Inst.HideUserDataIDKeys = cbHideUserDataIDKeys.Checked;
            Config.Inst.UseInPlaceEditing = cbEditInPlaceQCs.Checked;
            Config.Inst.EdgeFromBowTieIncludesEscalationFactors = cbEdgeItemsFromBowTieIncludesEscalationFactors.Checked;

            Config.Inst.FilterOutChildActionsWhilePasting = cbDontCopyChildActionsWhenPasting.Checked;
            // Pushed to the clipboard object so later pastes use the new choice straight away.
            EntityClipboard.Inst.FilterOutChildActionsWhilePasting = Config.Inst.FilterOutChildActionsWhilePasting;
            Config.Inst.GrayReadOnlyTreeviewItems = cbGrayReadOnlyItems.Checked;
            Config.Inst.ShowOrangeMultiEditDiffIncdicators = cbShowOrangeDiffIndicator.Checked;
            Config.Inst.EnableVerticalDiagramCompacting = cbEnableVerticalDiagramCompacting.Checked;

            // Any state except "no preservation" is stored as System.
            if (rbNoDpiZoomPreservation.Checked)
                Config.Inst.DpiScalingLevel = Tordaza.Windows.Forms.DpiTools.DpiScalingLevel.None;
            else
                Config.Inst.DpiScalingLevel = Tordaza.Windows.Forms.DpiTools.DpiScalingLevel.System;
        }

        private void LoadTemplateSettings()
        {
            cbTemplateActive.Checked = TemplateSettings.Instance.IsActive;
            cbTemplateShowWarnings.Checked = TemplateSettings.Instance.ShowWarnings;
        }

        private void SaveTemplateSettings()
        {
            TemplateSettings.Instance.IsActive = cbTemplateActive.Checked;
            TemplateSettings.Instance.ShowWarnings = cbTemplateShowWarnings.Checked;
        }

        private void linkTemplate_LinkClicked(object sender, EventArgs e)
        {
            using (InfoDialog f = new InfoDialog())
            {
                DialogResult dr = f.ShowDialog();
            }
        }

        private void linkClearDefaults_LinkClicked(object sender, EventArgs e)
        {
            // Takes effect at once, without OK. The update radio buttons are not refreshed, so
            // confirming the dialog later writes their selection over this reset.
            FileAssociationChecker.Instance.Behaviour = FileAssociationChecker.CheckBehaviour.CheckAndAsk;
            DefaultAnswers.Instance.Reset();
            DisplaySuggestions.SuggestionActions.Clear();
        }

        private void linkDefaultAnswers_LinkClicked(object sender, EventArgs e)
        {
            // Lists each stored default answer as key and value, then each suggestion the user
            // asked not to be shown again.
            string text = ReportListViewIds.FormOptions_DefaultAnswersToMessageBoxes + Environment.NewLine;
            string[] selections = DefaultAnswers.Instance.Keys;
            if (selections.Length > 0)
            {
                foreach (var item in selections)
                    text += string.Format(" --- [{0} = {1}]{2}", item, DefaultAnswers.Instance[item].ToString(), Environment.NewLine);
            }

            bool anySuggestions = false;
            foreach (SuggestionForUpdatingDisplayOptions suggestion in DisplaySuggestions.SuggestionActions.Suggestions)
            {
                anySuggestions = true;
                var caseFile = Config.Inst.CurrentFile ?? BowTieCaseFile.CreateNewCaseFile();
                string propertyName = caseFile.GetPropertyDescription(suggestion.TargetEntityType, suggestion.PropertyName);
                string entityName = caseFile.GetPluralTypeDescription(suggestion.TargetEntityType);

                text += string.Format(ReportListViewIds.FormOptions_DonTAskToShow0On1 + " " + Environment.NewLine,
                    propertyName, entityName);
            }

            // The "none configured" text is added only when there are neither stored answers nor
            // suggestions.
            if (selections.Length == 0 && !anySuggestions)
                text += ReportListViewIds.FormOptions_NoneConfigured;

            MessageBox.Show(this, text);
        }

        private void linkQuantifierColors_LinkClicked(object sender, EventArgs e)
        {
            // The colour dialog always opens at white, not at the panel's current colour. Cancel
            // leaves the panel unchanged, and the colour reaches config only when OK is pressed.
            Color textColor = Color.FromArgb(255, 255, 255);
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.Color = textColor;
                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textColor = colorDialog.Color;
                    pnlQuantiferColors.BackColor = textColor;
                }
            }
        }

        private void linkMultiQuantifierColors_LinkClicked(object sender, EventArgs e)
        {
            Color textColor = Color.FromArgb(255, 255, 255);
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.Color = textColor;
                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textColor = colorDialog.Color;
                    pnlMultiQuantifierColors.BackColor = textColor;
                }
            }
        }

        private void AttachEvents()
        {
            ignoreCertificateErrorsToolStripMenuItem.CheckedChanged += new EventHandler(ignoreCertificateErrorsToolStripMenuItem_CheckedChanged);
        }

        private void DetachEvents()
        {
            ignoreCertificateErrorsToolStripMenuItem.CheckedChanged -= new EventHandler(ignoreCertificateErrorsToolStripMenuItem_CheckedChanged);
        }

        private void ignoreCertificateErrorsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            string caption = ReportListViewIds.FormOptions_SecurityWarning;
            if (ignoreCertificateErrorsToolStripMenuItem.Checked)
            {
                string text = ReportListViewIds.FormOptions_SecurityWarningIgnoringSSLCertificateErrorsIsNotRecommended;
                // The second button, No, is the default, so pressing Enter declines ignoring
                // certificate errors.
                var result = MessageBox.Show(this, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                {
                    // Unchecking here raises CheckedChanged again. That pass takes the else branch
                    // and shows the information message as well.
                    ignoreCertificateErrorsToolStripMenuItem.Checked = false;
                }
            }
            else
            {
                string text = ReportListViewIds.FormOptions_IfYouHaveAlreadyConnectedToAUnverifiedSSLHostsItWill;
                MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Wraps a culture so the combo box displays the text from ToString while the index maps
        /// back to Cultures.
        /// </summary>
        private sealed class CultureItem
        {
            private string text;
            private System.Globalization.CultureInfo culture;

            public CultureItem(System.Globalization.CultureInfo culture)
            {
                this.culture = culture;
                text = culture.NativeName;
                // Only the invariant culture instance itself is shown with the auto-detect text.
                // Every other culture shows its native name.
                if (ReferenceEquals(this.culture, System.Globalization.CultureInfo.InvariantCulture))
                    text = ReportListViewIds.LanguageAutoDetectFriendlyString;
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
