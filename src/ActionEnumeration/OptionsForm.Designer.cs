namespace ActionEnumeration
{
    partial class OptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.btOk = new System.Windows.Forms.Button();
            this.cbIgnoreHtml = new System.Windows.Forms.CheckBox();
            this.cbIgnoreAllCapsWords = new System.Windows.Forms.CheckBox();
            this.cbIgnoreWordsContainingDigits = new System.Windows.Forms.CheckBox();
            this.udMaxSuggestions = new System.Windows.Forms.NumericUpDown();
            this.cbIgnoreWordsStartingWithDigits = new System.Windows.Forms.CheckBox();
            this.lblMaxSuggestions = new System.Windows.Forms.Label();
            this.cbLoadPluginsOnStartup = new System.Windows.Forms.CheckBox();
            this.cbLoadScrapbook = new System.Windows.Forms.CheckBox();
            this.cbAddSampleDiagramAtFileNew = new System.Windows.Forms.CheckBox();
            this.cbHideUserDataIDKeys = new System.Windows.Forms.CheckBox();
            this.cbDoNotCodeFocusIfNotMandatory = new System.Windows.Forms.CheckBox();
            this.cbIgnoreLicensesInAppData = new System.Windows.Forms.CheckBox();
            this.cbIgnoreLicensesNextToExe = new System.Windows.Forms.CheckBox();
            this.rbCheckForUpdateAndUpdate = new System.Windows.Forms.RadioButton();
            this.rbCheckForUpdateAndAsk = new System.Windows.Forms.RadioButton();
            this.rbDontCheckForUpdate = new System.Windows.Forms.RadioButton();
            this.cbBowTieServerShowAddColumnInCheckOutUI = new System.Windows.Forms.CheckBox();
            this.cbReadMessageOnStartup = new System.Windows.Forms.CheckBox();
            this.lblUICulture = new System.Windows.Forms.Label();
            this.uICultureComboBox = new System.Windows.Forms.ComboBox();
            this.cbCopyGuidOnCtlC = new System.Windows.Forms.CheckBox();
            this.cbExtraInfoWithShortFormat = new System.Windows.Forms.CheckBox();
            this.cbShowDisplayUpdateSuggestions = new System.Windows.Forms.CheckBox();
            this.cbSendAnonUsageStats = new System.Windows.Forms.CheckBox();
            this.cbCheckForUpdates = new System.Windows.Forms.CheckBox();
            this.lblAutoSaveInterval = new System.Windows.Forms.Label();
            this.udAutoSaveInterval = new System.Windows.Forms.NumericUpDown();
            this.cbUseIpcClipboard = new System.Windows.Forms.CheckBox();
            this.groupDefaultAnswers = new System.Windows.Forms.GroupBox();
            this.linkDefaultAnswers = new System.Windows.Forms.Button();
            this.linkClearDefaults = new System.Windows.Forms.Button();
            this.linkReportTemplate = new System.Windows.Forms.Button();
            this.cbTemplateShowWarnings = new System.Windows.Forms.CheckBox();
            this.cbTemplateActive = new System.Windows.Forms.CheckBox();
            this.cbShowWorkbookDesigner = new System.Windows.Forms.CheckBox();
            this.cbShowWorkbookExplorer = new System.Windows.Forms.CheckBox();
            this.cbShowShapeExplorer = new System.Windows.Forms.CheckBox();
            this.cbShowRangeExplorer = new System.Windows.Forms.CheckBox();
            this.pnlMultiQuantifierColors = new System.Windows.Forms.Label();
            this.pnlQuantiferColors = new System.Windows.Forms.Label();
            this.lblQuantifierColors = new System.Windows.Forms.Label();
            this.lblMultiQuantifierColors = new System.Windows.Forms.Label();
            this.ignoreCertificateErrorsToolStripMenuItem = new System.Windows.Forms.CheckBox();
            this.dataGridErrorLogView1 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabStartUp = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pageEditing = new System.Windows.Forms.TabPage();
            this.cbDontCopyChildActionsWhenPasting = new System.Windows.Forms.CheckBox();
            this.cbEdgeItemsFromBowTieIncludesEscalationFactors = new System.Windows.Forms.CheckBox();
            this.cbEditInPlaceQCs = new System.Windows.Forms.CheckBox();
            this.tabDisplay = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbNoDpiZoomPreservation = new System.Windows.Forms.RadioButton();
            this.rbPreserveDpiZoom = new System.Windows.Forms.RadioButton();
            this.cbGrayReadOnlyItems = new System.Windows.Forms.CheckBox();
            this.panelQuantifierColors = new System.Windows.Forms.Panel();
            this.pageSpelling = new System.Windows.Forms.TabPage();
            this.pageReports = new System.Windows.Forms.TabPage();
            this.pageSpreadsheet = new System.Windows.Forms.TabPage();
            this.pageNetwork = new System.Windows.Forms.TabPage();
            this.groupAdvanced = new System.Windows.Forms.GroupBox();
            this.lblAdvanced = new System.Windows.Forms.Label();
            this.cbShowOrangeDiffIndicator = new System.Windows.Forms.CheckBox();
            this.cbEnableVerticalDiagramCompacting = new System.Windows.Forms.CheckBox();
            this.cbUseIE11BrowserComponent = new System.Windows.Forms.CheckBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.pageDiagram = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.templateSettingsControl = new TemplateSettingsControl();
            this.lblReportTemplate = new System.Windows.Forms.Label();
            this.udDiagramZoom = new System.Windows.Forms.NumericUpDown();
            this.lblZoom = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.cbPreferIE11BrowserComponent = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.udMaxSuggestions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAutoSaveInterval)).BeginInit();
            this.groupDefaultAnswers.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabStartUp.SuspendLayout();
            this.pageEditing.SuspendLayout();
            this.tabDisplay.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelQuantifierColors.SuspendLayout();
            this.pageSpelling.SuspendLayout();
            this.pageReports.SuspendLayout();
            this.pageSpreadsheet.SuspendLayout();
            this.pageNetwork.SuspendLayout();
            this.groupAdvanced.SuspendLayout();
            this.pageDiagram.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udDiagramZoom)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOk
            // 
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Name = "btOk";
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // cbIgnoreHtml
            // 
            this.cbIgnoreHtml.Checked = true;
            this.cbIgnoreHtml.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreHtml, "cbIgnoreHtml");
            this.cbIgnoreHtml.Name = "cbIgnoreHtml";
            // 
            // cbIgnoreAllCapsWords
            // 
            this.cbIgnoreAllCapsWords.Checked = true;
            this.cbIgnoreAllCapsWords.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreAllCapsWords, "cbIgnoreAllCapsWords");
            this.cbIgnoreAllCapsWords.Name = "cbIgnoreAllCapsWords";
            // 
            // cbIgnoreWordsContainingDigits
            // 
            this.cbIgnoreWordsContainingDigits.Checked = true;
            this.cbIgnoreWordsContainingDigits.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreWordsContainingDigits, "cbIgnoreWordsContainingDigits");
            this.cbIgnoreWordsContainingDigits.Name = "cbIgnoreWordsContainingDigits";
            // 
            // udMaxSuggestions
            // 
            resources.ApplyResources(this.udMaxSuggestions, "udMaxSuggestions");
            this.udMaxSuggestions.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.udMaxSuggestions.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udMaxSuggestions.Name = "udMaxSuggestions";
            this.udMaxSuggestions.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbIgnoreWordsStartingWithDigits
            // 
            this.cbIgnoreWordsStartingWithDigits.Checked = true;
            this.cbIgnoreWordsStartingWithDigits.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreWordsStartingWithDigits, "cbIgnoreWordsStartingWithDigits");
            this.cbIgnoreWordsStartingWithDigits.Name = "cbIgnoreWordsStartingWithDigits";
            // 
            // lblMaxSuggestions
            // 
            resources.ApplyResources(this.lblMaxSuggestions, "lblMaxSuggestions");
            this.lblMaxSuggestions.Name = "lblMaxSuggestions";
            // 
            // cbLoadPluginsOnStartup
            // 
            resources.ApplyResources(this.cbLoadPluginsOnStartup, "cbLoadPluginsOnStartup");
            this.cbLoadPluginsOnStartup.Name = "cbLoadPluginsOnStartup";
            this.cbLoadPluginsOnStartup.UseVisualStyleBackColor = true;
            // 
            // cbLoadScrapbook
            // 
            resources.ApplyResources(this.cbLoadScrapbook, "cbLoadScrapbook");
            this.cbLoadScrapbook.Name = "cbLoadScrapbook";
            this.cbLoadScrapbook.UseVisualStyleBackColor = true;
            // 
            // cbAddSampleDiagramAtFileNew
            // 
            resources.ApplyResources(this.cbAddSampleDiagramAtFileNew, "cbAddSampleDiagramAtFileNew");
            this.cbAddSampleDiagramAtFileNew.Name = "cbAddSampleDiagramAtFileNew";
            this.cbAddSampleDiagramAtFileNew.UseVisualStyleBackColor = true;
            // 
            // cbHideUserDataIDKeys
            // 
            resources.ApplyResources(this.cbHideUserDataIDKeys, "cbHideUserDataIDKeys");
            this.cbHideUserDataIDKeys.Name = "cbHideUserDataIDKeys";
            this.cbHideUserDataIDKeys.UseVisualStyleBackColor = true;
            // 
            // cbDoNotCodeFocusIfNotMandatory
            // 
            resources.ApplyResources(this.cbDoNotCodeFocusIfNotMandatory, "cbDoNotCodeFocusIfNotMandatory");
            this.cbDoNotCodeFocusIfNotMandatory.Checked = true;
            this.cbDoNotCodeFocusIfNotMandatory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDoNotCodeFocusIfNotMandatory.Name = "cbDoNotCodeFocusIfNotMandatory";
            this.cbDoNotCodeFocusIfNotMandatory.UseVisualStyleBackColor = true;
            // 
            // cbIgnoreLicensesInAppData
            // 
            this.cbIgnoreLicensesInAppData.Checked = true;
            this.cbIgnoreLicensesInAppData.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreLicensesInAppData, "cbIgnoreLicensesInAppData");
            this.cbIgnoreLicensesInAppData.Name = "cbIgnoreLicensesInAppData";
            // 
            // cbIgnoreLicensesNextToExe
            // 
            this.cbIgnoreLicensesNextToExe.Checked = true;
            this.cbIgnoreLicensesNextToExe.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIgnoreLicensesNextToExe, "cbIgnoreLicensesNextToExe");
            this.cbIgnoreLicensesNextToExe.Name = "cbIgnoreLicensesNextToExe";
            // 
            // rbCheckForUpdateAndUpdate
            // 
            resources.ApplyResources(this.rbCheckForUpdateAndUpdate, "rbCheckForUpdateAndUpdate");
            this.rbCheckForUpdateAndUpdate.Name = "rbCheckForUpdateAndUpdate";
            // 
            // rbCheckForUpdateAndAsk
            // 
            resources.ApplyResources(this.rbCheckForUpdateAndAsk, "rbCheckForUpdateAndAsk");
            this.rbCheckForUpdateAndAsk.Checked = true;
            this.rbCheckForUpdateAndAsk.Name = "rbCheckForUpdateAndAsk";
            this.rbCheckForUpdateAndAsk.TabStop = true;
            // 
            // rbDontCheckForUpdate
            // 
            resources.ApplyResources(this.rbDontCheckForUpdate, "rbDontCheckForUpdate");
            this.rbDontCheckForUpdate.Name = "rbDontCheckForUpdate";
            // 
            // cbBowTieServerShowAddColumnInCheckOutUI
            // 
            resources.ApplyResources(this.cbBowTieServerShowAddColumnInCheckOutUI, "cbBowTieServerShowAddColumnInCheckOutUI");
            this.cbBowTieServerShowAddColumnInCheckOutUI.Name = "cbBowTieServerShowAddColumnInCheckOutUI";
            this.cbBowTieServerShowAddColumnInCheckOutUI.UseVisualStyleBackColor = true;
            // 
            // cbReadMessageOnStartup
            // 
            resources.ApplyResources(this.cbReadMessageOnStartup, "cbReadMessageOnStartup");
            this.cbReadMessageOnStartup.Name = "cbReadMessageOnStartup";
            this.cbReadMessageOnStartup.UseVisualStyleBackColor = true;
            // 
            // lblUICulture
            // 
            resources.ApplyResources(this.lblUICulture, "lblUICulture");
            this.lblUICulture.Name = "lblUICulture";
            // 
            // uICultureComboBox
            // 
            this.uICultureComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.uICultureComboBox, "uICultureComboBox");
            this.uICultureComboBox.Name = "uICultureComboBox";
            // 
            // cbCopyGuidOnCtlC
            // 
            this.cbCopyGuidOnCtlC.Checked = true;
            this.cbCopyGuidOnCtlC.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbCopyGuidOnCtlC, "cbCopyGuidOnCtlC");
            this.cbCopyGuidOnCtlC.Name = "cbCopyGuidOnCtlC";
            // 
            // cbExtraInfoWithShortFormat
            // 
            this.cbExtraInfoWithShortFormat.Checked = true;
            this.cbExtraInfoWithShortFormat.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbExtraInfoWithShortFormat, "cbExtraInfoWithShortFormat");
            this.cbExtraInfoWithShortFormat.Name = "cbExtraInfoWithShortFormat";
            // 
            // cbShowDisplayUpdateSuggestions
            // 
            resources.ApplyResources(this.cbShowDisplayUpdateSuggestions, "cbShowDisplayUpdateSuggestions");
            this.cbShowDisplayUpdateSuggestions.Name = "cbShowDisplayUpdateSuggestions";
            // 
            // cbSendAnonUsageStats
            // 
            this.cbSendAnonUsageStats.Checked = true;
            this.cbSendAnonUsageStats.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbSendAnonUsageStats, "cbSendAnonUsageStats");
            this.cbSendAnonUsageStats.Name = "cbSendAnonUsageStats";
            // 
            // cbCheckForUpdates
            // 
            this.cbCheckForUpdates.Checked = true;
            this.cbCheckForUpdates.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbCheckForUpdates, "cbCheckForUpdates");
            this.cbCheckForUpdates.Name = "cbCheckForUpdates";
            // 
            // lblAutoSaveInterval
            // 
            resources.ApplyResources(this.lblAutoSaveInterval, "lblAutoSaveInterval");
            this.lblAutoSaveInterval.Name = "lblAutoSaveInterval";
            // 
            // udAutoSaveInterval
            // 
            this.udAutoSaveInterval.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.udAutoSaveInterval, "udAutoSaveInterval");
            this.udAutoSaveInterval.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.udAutoSaveInterval.Name = "udAutoSaveInterval";
            this.udAutoSaveInterval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // cbUseIpcClipboard
            // 
            this.cbUseIpcClipboard.Checked = true;
            this.cbUseIpcClipboard.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbUseIpcClipboard, "cbUseIpcClipboard");
            this.cbUseIpcClipboard.Name = "cbUseIpcClipboard";
            // 
            // groupDefaultAnswers
            // 
            this.groupDefaultAnswers.Controls.Add(this.linkDefaultAnswers);
            this.groupDefaultAnswers.Controls.Add(this.linkClearDefaults);
            resources.ApplyResources(this.groupDefaultAnswers, "groupDefaultAnswers");
            this.groupDefaultAnswers.Name = "groupDefaultAnswers";
            this.groupDefaultAnswers.TabStop = false;
            // 
            // linkDefaultAnswers
            // 
            resources.ApplyResources(this.linkDefaultAnswers, "linkDefaultAnswers");
            this.linkDefaultAnswers.Name = "linkDefaultAnswers";
            this.linkDefaultAnswers.UseVisualStyleBackColor = true;
            this.linkDefaultAnswers.Click += new System.EventHandler(this.linkDefaultAnswers_LinkClicked);
            // 
            // linkClearDefaults
            // 
            resources.ApplyResources(this.linkClearDefaults, "linkClearDefaults");
            this.linkClearDefaults.Name = "linkClearDefaults";
            this.linkClearDefaults.UseVisualStyleBackColor = true;
            this.linkClearDefaults.Click += new System.EventHandler(this.linkClearDefaults_LinkClicked);
            // 
            // linkReportTemplate
            // 
            resources.ApplyResources(this.linkReportTemplate, "linkReportTemplate");
            this.linkReportTemplate.Name = "linkReportTemplate";
            this.linkReportTemplate.UseVisualStyleBackColor = true;
            this.linkReportTemplate.Click += new System.EventHandler(this.linkTemplate_LinkClicked);
            // 
            // cbTemplateShowWarnings
            // 
            resources.ApplyResources(this.cbTemplateShowWarnings, "cbTemplateShowWarnings");
            this.cbTemplateShowWarnings.Name = "cbTemplateShowWarnings";
            // 
            // cbTemplateActive
            // 
            resources.ApplyResources(this.cbTemplateActive, "cbTemplateActive");
            this.cbTemplateActive.Name = "cbTemplateActive";
            // 
            // cbShowWorkbookDesigner
            // 
            this.cbShowWorkbookDesigner.Checked = true;
            this.cbShowWorkbookDesigner.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbShowWorkbookDesigner, "cbShowWorkbookDesigner");
            this.cbShowWorkbookDesigner.Name = "cbShowWorkbookDesigner";
            // 
            // cbShowWorkbookExplorer
            // 
            this.cbShowWorkbookExplorer.Checked = true;
            this.cbShowWorkbookExplorer.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbShowWorkbookExplorer, "cbShowWorkbookExplorer");
            this.cbShowWorkbookExplorer.Name = "cbShowWorkbookExplorer";
            // 
            // cbShowShapeExplorer
            // 
            this.cbShowShapeExplorer.Checked = true;
            this.cbShowShapeExplorer.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbShowShapeExplorer, "cbShowShapeExplorer");
            this.cbShowShapeExplorer.Name = "cbShowShapeExplorer";
            // 
            // cbShowRangeExplorer
            // 
            this.cbShowRangeExplorer.Checked = true;
            this.cbShowRangeExplorer.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbShowRangeExplorer, "cbShowRangeExplorer");
            this.cbShowRangeExplorer.Name = "cbShowRangeExplorer";
            // 
            // pnlMultiQuantifierColors
            // 
            this.pnlMultiQuantifierColors.BackColor = System.Drawing.Color.Red;
            this.pnlMultiQuantifierColors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMultiQuantifierColors.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pnlMultiQuantifierColors, "pnlMultiQuantifierColors");
            this.pnlMultiQuantifierColors.Name = "pnlMultiQuantifierColors";
            this.pnlMultiQuantifierColors.Click += new System.EventHandler(this.linkMultiQuantifierColors_LinkClicked);
            // 
            // pnlQuantiferColors
            // 
            this.pnlQuantiferColors.BackColor = System.Drawing.Color.Lime;
            this.pnlQuantiferColors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlQuantiferColors.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pnlQuantiferColors, "pnlQuantiferColors");
            this.pnlQuantiferColors.Name = "pnlQuantiferColors";
            this.pnlQuantiferColors.Click += new System.EventHandler(this.linkQuantifierColors_LinkClicked);
            // 
            // lblQuantifierColors
            // 
            resources.ApplyResources(this.lblQuantifierColors, "lblQuantifierColors");
            this.lblQuantifierColors.Name = "lblQuantifierColors";
            // 
            // lblMultiQuantifierColors
            // 
            resources.ApplyResources(this.lblMultiQuantifierColors, "lblMultiQuantifierColors");
            this.lblMultiQuantifierColors.Name = "lblMultiQuantifierColors";
            // 
            // ignoreCertificateErrorsToolStripMenuItem
            // 
            resources.ApplyResources(this.ignoreCertificateErrorsToolStripMenuItem, "ignoreCertificateErrorsToolStripMenuItem");
            this.ignoreCertificateErrorsToolStripMenuItem.Name = "ignoreCertificateErrorsToolStripMenuItem";
            // 
            // dataGridErrorLogView1
            // 
            this.dataGridErrorLogView1.BackColor = System.Drawing.SystemColors.Control;
            this.dataGridErrorLogView1.Tag = null;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabStartUp);
            this.tabControl1.Controls.Add(this.pageEditing);
            this.tabControl1.Controls.Add(this.tabDisplay);
            this.tabControl1.Controls.Add(this.pageSpelling);
            this.tabControl1.Controls.Add(this.pageReports);
            this.tabControl1.Controls.Add(this.pageSpreadsheet);
            this.tabControl1.Controls.Add(this.pageNetwork);
            this.tabControl1.Controls.Add(this.pageDiagram);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabStartUp
            // 
            this.tabStartUp.BackColor = System.Drawing.SystemColors.Control;
            this.tabStartUp.Controls.Add(this.rbCheckForUpdateAndUpdate);
            this.tabStartUp.Controls.Add(this.label7);
            this.tabStartUp.Controls.Add(this.label6);
            this.tabStartUp.Controls.Add(this.rbCheckForUpdateAndAsk);
            this.tabStartUp.Controls.Add(this.rbDontCheckForUpdate);
            this.tabStartUp.Controls.Add(this.cbIgnoreLicensesInAppData);
            this.tabStartUp.Controls.Add(this.cbLoadPluginsOnStartup);
            this.tabStartUp.Controls.Add(this.cbAddSampleDiagramAtFileNew);
            this.tabStartUp.Controls.Add(this.cbCheckForUpdates);
            this.tabStartUp.Controls.Add(this.cbIgnoreLicensesNextToExe);
            this.tabStartUp.Controls.Add(this.cbLoadScrapbook);
            resources.ApplyResources(this.tabStartUp, "tabStartUp");
            this.tabStartUp.Name = "tabStartUp";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pageEditing
            // 
            this.pageEditing.BackColor = System.Drawing.SystemColors.Control;
            this.pageEditing.Controls.Add(this.cbDontCopyChildActionsWhenPasting);
            this.pageEditing.Controls.Add(this.cbEdgeItemsFromBowTieIncludesEscalationFactors);
            this.pageEditing.Controls.Add(this.cbEditInPlaceQCs);
            this.pageEditing.Controls.Add(this.cbHideUserDataIDKeys);
            this.pageEditing.Controls.Add(this.cbDoNotCodeFocusIfNotMandatory);
            this.pageEditing.Controls.Add(this.groupDefaultAnswers);
            this.pageEditing.Controls.Add(this.cbSendAnonUsageStats);
            resources.ApplyResources(this.pageEditing, "pageEditing");
            this.pageEditing.Name = "pageEditing";
            // 
            // cbDontCopyChildActionsWhenPasting
            // 
            resources.ApplyResources(this.cbDontCopyChildActionsWhenPasting, "cbDontCopyChildActionsWhenPasting");
            this.cbDontCopyChildActionsWhenPasting.Name = "cbDontCopyChildActionsWhenPasting";
            this.cbDontCopyChildActionsWhenPasting.UseVisualStyleBackColor = true;
            // 
            // cbEdgeItemsFromBowTieIncludesEscalationFactors
            // 
            resources.ApplyResources(this.cbEdgeItemsFromBowTieIncludesEscalationFactors, "cbEdgeItemsFromBowTieIncludesEscalationFactors");
            this.cbEdgeItemsFromBowTieIncludesEscalationFactors.Checked = true;
            this.cbEdgeItemsFromBowTieIncludesEscalationFactors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEdgeItemsFromBowTieIncludesEscalationFactors.Name = "cbEdgeItemsFromBowTieIncludesEscalationFactors";
            this.cbEdgeItemsFromBowTieIncludesEscalationFactors.UseVisualStyleBackColor = true;
            // 
            // cbEditInPlaceQCs
            // 
            resources.ApplyResources(this.cbEditInPlaceQCs, "cbEditInPlaceQCs");
            this.cbEditInPlaceQCs.Checked = true;
            this.cbEditInPlaceQCs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEditInPlaceQCs.Name = "cbEditInPlaceQCs";
            this.cbEditInPlaceQCs.UseVisualStyleBackColor = true;
            // 
            // tabDisplay
            // 
            this.tabDisplay.BackColor = System.Drawing.SystemColors.Control;
            this.tabDisplay.Controls.Add(this.groupBox1);
            this.tabDisplay.Controls.Add(this.cbGrayReadOnlyItems);
            this.tabDisplay.Controls.Add(this.panelQuantifierColors);
            this.tabDisplay.Controls.Add(this.uICultureComboBox);
            this.tabDisplay.Controls.Add(this.lblUICulture);
            this.tabDisplay.Controls.Add(this.cbExtraInfoWithShortFormat);
            this.tabDisplay.Controls.Add(this.cbShowDisplayUpdateSuggestions);
            this.tabDisplay.Controls.Add(this.cbBowTieServerShowAddColumnInCheckOutUI);
            this.tabDisplay.Controls.Add(this.cbReadMessageOnStartup);
            resources.ApplyResources(this.tabDisplay, "tabDisplay");
            this.tabDisplay.Name = "tabDisplay";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rbNoDpiZoomPreservation);
            this.groupBox1.Controls.Add(this.rbPreserveDpiZoom);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbNoDpiZoomPreservation
            // 
            resources.ApplyResources(this.rbNoDpiZoomPreservation, "rbNoDpiZoomPreservation");
            this.rbNoDpiZoomPreservation.Name = "rbNoDpiZoomPreservation";
            this.rbNoDpiZoomPreservation.UseVisualStyleBackColor = true;
            // 
            // rbPreserveDpiZoom
            // 
            resources.ApplyResources(this.rbPreserveDpiZoom, "rbPreserveDpiZoom");
            this.rbPreserveDpiZoom.Checked = true;
            this.rbPreserveDpiZoom.Name = "rbPreserveDpiZoom";
            this.rbPreserveDpiZoom.TabStop = true;
            this.rbPreserveDpiZoom.UseVisualStyleBackColor = true;
            // 
            // cbGrayReadOnlyItems
            // 
            this.cbGrayReadOnlyItems.Checked = true;
            this.cbGrayReadOnlyItems.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbGrayReadOnlyItems, "cbGrayReadOnlyItems");
            this.cbGrayReadOnlyItems.Name = "cbGrayReadOnlyItems";
            // 
            // panelQuantifierColors
            // 
            this.panelQuantifierColors.Controls.Add(this.lblMultiQuantifierColors);
            this.panelQuantifierColors.Controls.Add(this.pnlMultiQuantifierColors);
            this.panelQuantifierColors.Controls.Add(this.lblQuantifierColors);
            this.panelQuantifierColors.Controls.Add(this.pnlQuantiferColors);
            resources.ApplyResources(this.panelQuantifierColors, "panelQuantifierColors");
            this.panelQuantifierColors.Name = "panelQuantifierColors";
            // 
            // pageSpelling
            // 
            this.pageSpelling.BackColor = System.Drawing.SystemColors.Control;
            this.pageSpelling.Controls.Add(this.udMaxSuggestions);
            this.pageSpelling.Controls.Add(this.cbIgnoreHtml);
            this.pageSpelling.Controls.Add(this.cbIgnoreWordsStartingWithDigits);
            this.pageSpelling.Controls.Add(this.cbIgnoreAllCapsWords);
            this.pageSpelling.Controls.Add(this.lblMaxSuggestions);
            this.pageSpelling.Controls.Add(this.cbIgnoreWordsContainingDigits);
            resources.ApplyResources(this.pageSpelling, "pageSpelling");
            this.pageSpelling.Name = "pageSpelling";
            // 
            // pageReports
            // 
            this.pageReports.BackColor = System.Drawing.SystemColors.Control;
            this.pageReports.Controls.Add(this.linkReportTemplate);
            this.pageReports.Controls.Add(this.cbTemplateActive);
            this.pageReports.Controls.Add(this.cbTemplateShowWarnings);
            resources.ApplyResources(this.pageReports, "pageReports");
            this.pageReports.Name = "pageReports";
            // 
            // pageSpreadsheet
            // 
            this.pageSpreadsheet.BackColor = System.Drawing.SystemColors.Control;
            this.pageSpreadsheet.Controls.Add(this.cbShowWorkbookDesigner);
            this.pageSpreadsheet.Controls.Add(this.cbShowWorkbookExplorer);
            this.pageSpreadsheet.Controls.Add(this.cbShowRangeExplorer);
            this.pageSpreadsheet.Controls.Add(this.cbShowShapeExplorer);
            resources.ApplyResources(this.pageSpreadsheet, "pageSpreadsheet");
            this.pageSpreadsheet.Name = "pageSpreadsheet";
            // 
            // pageNetwork
            // 
            this.pageNetwork.BackColor = System.Drawing.SystemColors.Control;
            this.pageNetwork.Controls.Add(this.cbPreferIE11BrowserComponent);
            this.pageNetwork.Controls.Add(this.groupAdvanced);
            this.pageNetwork.Controls.Add(this.cbUseIE11BrowserComponent);
            this.pageNetwork.Controls.Add(this.lblServer);
            this.pageNetwork.Controls.Add(this.ignoreCertificateErrorsToolStripMenuItem);
            this.pageNetwork.Controls.Add(this.lblAutoSaveInterval);
            this.pageNetwork.Controls.Add(this.udAutoSaveInterval);
            this.pageNetwork.Controls.Add(this.cbCopyGuidOnCtlC);
            this.pageNetwork.Controls.Add(this.cbUseIpcClipboard);
            resources.ApplyResources(this.pageNetwork, "pageNetwork");
            this.pageNetwork.Name = "pageNetwork";
            // 
            // groupAdvanced
            // 
            resources.ApplyResources(this.groupAdvanced, "groupAdvanced");
            this.groupAdvanced.Controls.Add(this.lblAdvanced);
            this.groupAdvanced.Controls.Add(this.cbShowOrangeDiffIndicator);
            this.groupAdvanced.Controls.Add(this.cbEnableVerticalDiagramCompacting);
            this.groupAdvanced.Name = "groupAdvanced";
            this.groupAdvanced.TabStop = false;
            // 
            // lblAdvanced
            // 
            resources.ApplyResources(this.lblAdvanced, "lblAdvanced");
            this.lblAdvanced.Name = "lblAdvanced";
            // 
            // cbShowOrangeDiffIndicator
            // 
            resources.ApplyResources(this.cbShowOrangeDiffIndicator, "cbShowOrangeDiffIndicator");
            this.cbShowOrangeDiffIndicator.Name = "cbShowOrangeDiffIndicator";
            // 
            // cbEnableVerticalDiagramCompacting
            // 
            resources.ApplyResources(this.cbEnableVerticalDiagramCompacting, "cbEnableVerticalDiagramCompacting");
            this.cbEnableVerticalDiagramCompacting.Name = "cbEnableVerticalDiagramCompacting";
            // 
            // cbUseIE11BrowserComponent
            // 
            resources.ApplyResources(this.cbUseIE11BrowserComponent, "cbUseIE11BrowserComponent");
            this.cbUseIE11BrowserComponent.Name = "cbUseIE11BrowserComponent";
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            // 
            // pageDiagram
            // 
            this.pageDiagram.BackColor = System.Drawing.SystemColors.Control;
            this.pageDiagram.Controls.Add(this.panel1);
            this.pageDiagram.Controls.Add(this.udDiagramZoom);
            this.pageDiagram.Controls.Add(this.lblZoom);
            resources.ApplyResources(this.pageDiagram, "pageDiagram");
            this.pageDiagram.Name = "pageDiagram";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.templateSettingsControl);
            this.panel1.Controls.Add(this.lblReportTemplate);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // templateSettingsControl
            // 
            resources.ApplyResources(this.templateSettingsControl, "templateSettingsControl");
            this.templateSettingsControl.Name = "templateSettingsControl";
            // 
            // lblReportTemplate
            // 
            resources.ApplyResources(this.lblReportTemplate, "lblReportTemplate");
            this.lblReportTemplate.Name = "lblReportTemplate";
            // 
            // udDiagramZoom
            // 
            resources.ApplyResources(this.udDiagramZoom, "udDiagramZoom");
            this.udDiagramZoom.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.udDiagramZoom.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udDiagramZoom.Name = "udDiagramZoom";
            this.udDiagramZoom.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblZoom
            // 
            resources.ApplyResources(this.lblZoom, "lblZoom");
            this.lblZoom.Name = "lblZoom";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.btOk);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // cbPreferIE11BrowserComponent
            // 
            resources.ApplyResources(this.cbPreferIE11BrowserComponent, "cbPreferIE11BrowserComponent");
            this.cbPreferIE11BrowserComponent.Name = "cbPreferIE11BrowserComponent";
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.udMaxSuggestions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAutoSaveInterval)).EndInit();
            this.groupDefaultAnswers.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabStartUp.ResumeLayout(false);
            this.pageEditing.ResumeLayout(false);
            this.tabDisplay.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelQuantifierColors.ResumeLayout(false);
            this.pageSpelling.ResumeLayout(false);
            this.pageReports.ResumeLayout(false);
            this.pageSpreadsheet.ResumeLayout(false);
            this.pageNetwork.ResumeLayout(false);
            this.groupAdvanced.ResumeLayout(false);
            this.pageDiagram.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udDiagramZoom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox cbIgnoreHtml;
        private System.Windows.Forms.CheckBox cbIgnoreLicensesNextToExe;
        private System.Windows.Forms.CheckBox cbIgnoreAllCapsWords;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.CheckBox cbIgnoreLicensesInAppData;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.NumericUpDown udMaxSuggestions;
        private System.Windows.Forms.CheckBox cbIgnoreWordsContainingDigits;
        private System.Windows.Forms.Label lblMaxSuggestions;
        private System.Windows.Forms.CheckBox cbIgnoreWordsStartingWithDigits;
        private System.Windows.Forms.RadioButton rbCheckForUpdateAndUpdate;
        private System.Windows.Forms.RadioButton rbCheckForUpdateAndAsk;
        private System.Windows.Forms.RadioButton rbDontCheckForUpdate;
        private System.Windows.Forms.Label lblUICulture;
        private System.Windows.Forms.ComboBox uICultureComboBox;
        private Tordaza.Windows.Forms.ClvColumnHeader dataGridErrorLogView1;
        private System.Windows.Forms.CheckBox cbTemplateActive;
        private System.Windows.Forms.CheckBox cbTemplateShowWarnings;
        private System.Windows.Forms.GroupBox groupDefaultAnswers;
        private System.Windows.Forms.Button linkClearDefaults;
        private System.Windows.Forms.CheckBox cbAddSampleDiagramAtFileNew;
        private System.Windows.Forms.CheckBox cbLoadScrapbook;
        private System.Windows.Forms.CheckBox cbReadMessageOnStartup;
        private System.Windows.Forms.CheckBox cbUseIpcClipboard;
        private System.Windows.Forms.Button linkDefaultAnswers;
        private System.Windows.Forms.Label lblAutoSaveInterval;
        private System.Windows.Forms.NumericUpDown udAutoSaveInterval;
        private System.Windows.Forms.CheckBox cbCheckForUpdates;
        private System.Windows.Forms.CheckBox cbDoNotCodeFocusIfNotMandatory;
        private System.Windows.Forms.CheckBox cbSendAnonUsageStats;
        private System.Windows.Forms.CheckBox cbShowWorkbookDesigner;
        private System.Windows.Forms.CheckBox cbShowWorkbookExplorer;
        private System.Windows.Forms.CheckBox cbShowShapeExplorer;
        private System.Windows.Forms.CheckBox cbShowRangeExplorer;
        private System.Windows.Forms.Label pnlMultiQuantifierColors;
        private System.Windows.Forms.Label pnlQuantiferColors;
        private System.Windows.Forms.Label lblQuantifierColors;
        private System.Windows.Forms.Label lblMultiQuantifierColors;
        private System.Windows.Forms.CheckBox cbShowDisplayUpdateSuggestions;
        private System.Windows.Forms.Button linkReportTemplate;
        private System.Windows.Forms.CheckBox cbExtraInfoWithShortFormat;
        private System.Windows.Forms.CheckBox cbLoadPluginsOnStartup;
        private System.Windows.Forms.CheckBox ignoreCertificateErrorsToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbHideUserDataIDKeys;
        private System.Windows.Forms.CheckBox cbCopyGuidOnCtlC;
        private System.Windows.Forms.CheckBox cbBowTieServerShowAddColumnInCheckOutUI;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage pageSpelling;
        private System.Windows.Forms.TabPage tabStartUp;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage pageEditing;
        private System.Windows.Forms.TabPage tabDisplay;
        private System.Windows.Forms.TabPage pageNetwork;
        private System.Windows.Forms.TabPage pageReports;
        private System.Windows.Forms.TabPage pageSpreadsheet;
        private System.Windows.Forms.Panel panelQuantifierColors;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.CheckBox cbEditInPlaceQCs;
        private System.Windows.Forms.CheckBox cbEdgeItemsFromBowTieIncludesEscalationFactors;
        private System.Windows.Forms.CheckBox cbUseIE11BrowserComponent;
        private System.Windows.Forms.TabPage pageDiagram;
        private System.Windows.Forms.NumericUpDown udDiagramZoom;
        private System.Windows.Forms.Label lblZoom;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblReportTemplate;
        private TemplateSettingsControl templateSettingsControl;
        private System.Windows.Forms.CheckBox cbDontCopyChildActionsWhenPasting;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.CheckBox cbGrayReadOnlyItems;
        private System.Windows.Forms.GroupBox groupAdvanced;
        private System.Windows.Forms.Label lblAdvanced;
        private System.Windows.Forms.CheckBox cbShowOrangeDiffIndicator;
        private System.Windows.Forms.CheckBox cbEnableVerticalDiagramCompacting;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbPreserveDpiZoom;
        private System.Windows.Forms.RadioButton rbNoDpiZoomPreservation;
        private System.Windows.Forms.CheckBox cbPreferIE11BrowserComponent;
    }
}
