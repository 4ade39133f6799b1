namespace ActionEnumeration
{
    public sealed partial class BowTieDiagramView : BaseDiagramForm
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BowTieDiagramView));
            this.zoomInButton = new System.Windows.Forms.ToolStripButton();
            this.zoomComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.iconImages = new System.Windows.Forms.ImageList();
            this.zoomOutButton = new System.Windows.Forms.ToolStripButton();
            this.zoomLabel = new System.Windows.Forms.ToolStripLabel();
            this.showNoneButton = new System.Windows.Forms.ToolStripButton();
            this.redoButton = new System.Windows.Forms.ToolStripButton();
            this.cutButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.printButton = new System.Windows.Forms.ToolStripButton();
            this.pasteButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
            this.editToolStrip = new System.Windows.Forms.ToolStrip();
            this.editSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.copyButton = new System.Windows.Forms.ToolStripButton();
            this.viewToolStrip = new System.Windows.Forms.ToolStrip();
            this.layoutDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.linkToolStrip = new System.Windows.Forms.ToolStrip();
            this.filterLabel = new System.Windows.Forms.ToolStripLabel();
            this.filterComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.barrierGroupingDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.legendPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.filterToolStrip = new System.Windows.Forms.ToolStrip();
            this.printSetupButton = new System.Windows.Forms.ToolStripButton();
            this.fitButton = new System.Windows.Forms.ToolStripButton();
            this.overviewButton = new System.Windows.Forms.ToolStripButton();
            this.alignCenterButton = new System.Windows.Forms.ToolStripButton();
            this.distributeHorizontalButton = new System.Windows.Forms.ToolStripButton();
            this.gridButton = new System.Windows.Forms.ToolStripButton();
            this.zoomToFitButton = new System.Windows.Forms.ToolStripButton();
            this.snapButton = new System.Windows.Forms.ToolStripButton();
            this.insertSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.viewSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.showTextButton = new System.Windows.Forms.ToolStripButton();
            this.legendSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.showLegendButton = new System.Windows.Forms.ToolStripButton();
            this.filterEndSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStrip = new System.Windows.Forms.ToolStrip();
            this.barrierGroupingMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.helpButton = new System.Windows.Forms.ToolStripButton();
            this.aboutButton = new System.Windows.Forms.ToolStripButton();
            this.containerSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.layoutComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.layoutButton = new System.Windows.Forms.ToolStripButton();
            this.alignButton = new System.Windows.Forms.ToolStripButton();
            this.formatSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.lockButton = new System.Windows.Forms.ToolStripButton();
            this.noteSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.distributeButton = new System.Windows.Forms.ToolStripButton();
            this.printPreviewButton = new System.Windows.Forms.ToolStripButton();
            this.exportSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.alignBottomButton = new System.Windows.Forms.ToolStripButton();
            this.alignTopButton = new System.Windows.Forms.ToolStripButton();
            this.arrangeToolStrip = new System.Windows.Forms.ToolStrip();
            this.arrangeLabel = new System.Windows.Forms.ToolStripLabel();
            this.alignLeftButton = new System.Windows.Forms.ToolStripButton();
            this.alignRightButton = new System.Windows.Forms.ToolStripButton();
            this.navigationToolStrip = new System.Windows.Forms.ToolStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripLabel();
            this.exportPdfDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.navigationSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.displayDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.helpDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.barrierToolStrip = new System.Windows.Forms.ToolStrip();
            this.countLabel = new System.Windows.Forms.ToolStripLabel();
            this.exportImageDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.exportToolStrip = new System.Windows.Forms.ToolStrip();
            this.exportDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.zoomToolStrip = new System.Windows.Forms.ToolStrip();
            this.settingsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.editToolStrip.SuspendLayout();
            this.viewToolStrip.SuspendLayout();
            this.linkToolStrip.SuspendLayout();
            this.legendPanel.SuspendLayout();
            this.filterToolStrip.SuspendLayout();
            this.helpToolStrip.SuspendLayout();
            this.arrangeToolStrip.SuspendLayout();
            this.navigationToolStrip.SuspendLayout();
            this.barrierToolStrip.SuspendLayout();
            this.exportToolStrip.SuspendLayout();
            this.zoomToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // zoomInButton
            // 
            resources.ApplyResources(this.zoomInButton, "zoomInButton");
            this.zoomInButton.Name = "zoomInButton";
            this.zoomInButton.Tag = "v4|home_v1|Finish Diagram";
            this.zoomInButton.Click += new System.EventHandler(this.OnRedrawPreservingView);
            // 
            // zoomComboBox
            // 
            this.zoomComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoomComboBox.Name = "zoomComboBox";
            resources.ApplyResources(this.zoomComboBox, "zoomComboBox");
            // 
            // iconImages
            // 
            this.iconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconImages.ImageStream")));
            this.iconImages.TransparentColor = System.Drawing.Color.Transparent;
            this.iconImages.Images.SetKeyName(0, "");
            this.iconImages.Images.SetKeyName(1, "");
            this.iconImages.Images.SetKeyName(2, "");
            this.iconImages.Images.SetKeyName(3, "");
            this.iconImages.Images.SetKeyName(4, "");
            this.iconImages.Images.SetKeyName(5, "");
            this.iconImages.Images.SetKeyName(6, "");
            this.iconImages.Images.SetKeyName(7, "");
            this.iconImages.Images.SetKeyName(8, "");
            this.iconImages.Images.SetKeyName(9, "");
            this.iconImages.Images.SetKeyName(10, "");
            this.iconImages.Images.SetKeyName(11, "");
            this.iconImages.Images.SetKeyName(12, "");
            this.iconImages.Images.SetKeyName(13, "");
            this.iconImages.Images.SetKeyName(14, "");
            this.iconImages.Images.SetKeyName(15, "");
            this.iconImages.Images.SetKeyName(16, "");
            this.iconImages.Images.SetKeyName(17, "");
            this.iconImages.Images.SetKeyName(18, "");
            this.iconImages.Images.SetKeyName(19, "");
            this.iconImages.Images.SetKeyName(20, "");
            this.iconImages.Images.SetKeyName(21, "");
            this.iconImages.Images.SetKeyName(22, "");
            this.iconImages.Images.SetKeyName(23, "");
            this.iconImages.Images.SetKeyName(24, "");
            this.iconImages.Images.SetKeyName(25, "");
            this.iconImages.Images.SetKeyName(26, "");
            this.iconImages.Images.SetKeyName(27, "");
            this.iconImages.Images.SetKeyName(28, "");
            this.iconImages.Images.SetKeyName(29, "");
            this.iconImages.Images.SetKeyName(30, "");
            this.iconImages.Images.SetKeyName(31, "");
            this.iconImages.Images.SetKeyName(32, "");
            this.iconImages.Images.SetKeyName(33, "");
            this.iconImages.Images.SetKeyName(34, "");
            this.iconImages.Images.SetKeyName(35, "");
            this.iconImages.Images.SetKeyName(36, "");
            this.iconImages.Images.SetKeyName(37, "");
            this.iconImages.Images.SetKeyName(38, "");
            this.iconImages.Images.SetKeyName(39, "");
            this.iconImages.Images.SetKeyName(40, "");
            this.iconImages.Images.SetKeyName(41, "");
            this.iconImages.Images.SetKeyName(42, "");
            this.iconImages.Images.SetKeyName(43, "");
            this.iconImages.Images.SetKeyName(44, "");
            this.iconImages.Images.SetKeyName(45, "");
            this.iconImages.Images.SetKeyName(46, "");
            this.iconImages.Images.SetKeyName(47, "");
            this.iconImages.Images.SetKeyName(48, "");
            this.iconImages.Images.SetKeyName(49, "");
            this.iconImages.Images.SetKeyName(50, "");
            this.iconImages.Images.SetKeyName(51, "");
            this.iconImages.Images.SetKeyName(52, "");
            this.iconImages.Images.SetKeyName(53, "");
            this.iconImages.Images.SetKeyName(54, "");
            this.iconImages.Images.SetKeyName(55, "");
            this.iconImages.Images.SetKeyName(56, "");
            this.iconImages.Images.SetKeyName(57, "");
            this.iconImages.Images.SetKeyName(58, "");
            this.iconImages.Images.SetKeyName(59, "");
            this.iconImages.Images.SetKeyName(60, "");
            this.iconImages.Images.SetKeyName(61, "");
            this.iconImages.Images.SetKeyName(62, "");
            this.iconImages.Images.SetKeyName(63, "");
            this.iconImages.Images.SetKeyName(64, "");
            this.iconImages.Images.SetKeyName(65, "");
            this.iconImages.Images.SetKeyName(66, "");
            this.iconImages.Images.SetKeyName(67, "");
            this.iconImages.Images.SetKeyName(68, "");
            this.iconImages.Images.SetKeyName(69, "");
            this.iconImages.Images.SetKeyName(70, "");
            this.iconImages.Images.SetKeyName(71, "");
            this.iconImages.Images.SetKeyName(72, "");
            this.iconImages.Images.SetKeyName(73, "");
            this.iconImages.Images.SetKeyName(74, "");
            this.iconImages.Images.SetKeyName(75, "");
            this.iconImages.Images.SetKeyName(76, "");
            this.iconImages.Images.SetKeyName(77, "");
            this.iconImages.Images.SetKeyName(78, "file_download_v1.png");
            this.iconImages.Images.SetKeyName(79, "assignment_v1.png");
            this.iconImages.Images.SetKeyName(80, "create_new_folder_v1.png");
            this.iconImages.Images.SetKeyName(81, "menu_open_v1.png");
            this.iconImages.Images.SetKeyName(82, "save_v1.png");
            this.iconImages.Images.SetKeyName(83, "reply_v1.png");
            this.iconImages.Images.SetKeyName(84, "repeat_v1.png");
            this.iconImages.Images.SetKeyName(85, "add_v1.png");
            this.iconImages.Images.SetKeyName(86, "star_half_v1.png");
            this.iconImages.Images.SetKeyName(87, "ic_create_new_folder_black_24dp.png");
            // 
            // zoomOutButton
            // 
            resources.ApplyResources(this.zoomOutButton, "zoomOutButton");
            this.zoomOutButton.Name = "zoomOutButton";
            this.zoomOutButton.Tag = "v4|menu_open_v1|Open Diagram";
            this.zoomOutButton.Click += new System.EventHandler(this.OnResetVisibilityClicked);
            // 
            // zoomLabel
            // 
            this.zoomLabel.Name = "zoomLabel";
            resources.ApplyResources(this.zoomLabel, "zoomLabel");
            // 
            // showNoneButton
            // 
            resources.ApplyResources(this.showNoneButton, "showNoneButton");
            this.showNoneButton.Name = "showNoneButton";
            this.showNoneButton.Tag = "v4|assignment_v1|Export to VSDX";
            this.showNoneButton.Click += new System.EventHandler(this.OnShowNoneModeChecked);
            // 
            // redoButton
            // 
            resources.ApplyResources(this.redoButton, "redoButton");
            this.redoButton.Name = "redoButton";
            this.redoButton.Tag = "v4|save_v1|Save Diagram";
            this.redoButton.Click += new System.EventHandler(this.OnShowAllModeChecked);
            // 
            // cutButton
            // 
            this.cutButton.Checked = true;
            this.cutButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cutButton, "cutButton");
            this.cutButton.Name = "cutButton";
            this.cutButton.Tag = "v4|reply_v1|Undo";
            this.cutButton.Click += new System.EventHandler(this.OnShowSelectedModeChecked);
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Tag = "v4|repeat_v1|Redo";
            this.deleteButton.Click += new System.EventHandler(this.ExpandLevel3Click);
            // 
            // printButton
            // 
            resources.ApplyResources(this.printButton, "printButton");
            this.printButton.Name = "printButton";
            this.printButton.Tag = "v4|add_v1|Connect";
            this.printButton.Click += new System.EventHandler(this.ExpandLevel4Click);
            // 
            // pasteButton
            // 
            resources.ApplyResources(this.pasteButton, "pasteButton");
            this.pasteButton.Name = "pasteButton";
            this.pasteButton.Tag = "v4|assignment_v1|Copy Format";
            this.pasteButton.Click += new System.EventHandler(this.ExpandLevel2Click);
            // 
            // exportButton
            // 
            resources.ApplyResources(this.exportButton, "exportButton");
            this.exportButton.Name = "exportButton";
            this.exportButton.Tag = "v4|create_new_folder_v1|Group Diagram Items into Container";
            this.exportButton.Click += new System.EventHandler(this.ExpandLevel5Click);
            // 
            // editToolStrip
            // 
            resources.ApplyResources(this.editToolStrip, "editToolStrip");
            this.editToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.editToolStrip.ImageList = this.iconImages;
            this.editToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.editToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomLabel,
            this.redoButton,
            this.cutButton,
            this.showNoneButton,
            this.editSeparator,
            this.zoomOutButton,
            this.zoomInButton});
            this.editToolStrip.Name = "editToolStrip";
            this.editToolStrip.TabStop = true;
            // 
            // editSeparator
            // 
            this.editSeparator.Name = "editSeparator";
            resources.ApplyResources(this.editSeparator, "editSeparator");
            // 
            // copyButton
            // 
            resources.ApplyResources(this.copyButton, "copyButton");
            this.copyButton.Name = "copyButton";
            this.copyButton.Tag = "v4|save_v1|Save Diagram";
            this.copyButton.Click += new System.EventHandler(this.ExpandLevel1Click);
            // 
            // viewToolStrip
            // 
            resources.ApplyResources(this.viewToolStrip, "viewToolStrip");
            this.viewToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.viewToolStrip.ImageList = this.iconImages;
            this.viewToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.viewToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layoutDropDown});
            this.viewToolStrip.Name = "viewToolStrip";
            this.viewToolStrip.TabStop = true;
            // 
            // layoutDropDown
            // 
            this.layoutDropDown.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.layoutDropDown, "layoutDropDown");
            this.layoutDropDown.Name = "layoutDropDown";
            this.layoutDropDown.Tag = "v4|menu_open_v1|Open Diagram from Recently Used Files";
            // 
            // refreshButton
            // 
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Tag = "v4|add_v1|Create New Diagram";
            this.refreshButton.Click += new System.EventHandler(this.ExpandLevel6Click);
            // 
            // linkToolStrip
            // 
            resources.ApplyResources(this.linkToolStrip, "linkToolStrip");
            this.linkToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.linkToolStrip.ImageList = this.iconImages;
            this.linkToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterLabel,
            this.zoomComboBox,
            this.filterComboBox});
            this.linkToolStrip.Name = "linkToolStrip";
            this.linkToolStrip.TabStop = true;
            // 
            // filterLabel
            // 
            this.filterLabel.Name = "filterLabel";
            resources.ApplyResources(this.filterLabel, "filterLabel");
            // 
            // filterComboBox
            // 
            this.filterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterComboBox.Name = "filterComboBox";
            resources.ApplyResources(this.filterComboBox, "filterComboBox");
            // 
            // barrierGroupingDropDown
            // 
            this.barrierGroupingDropDown.Name = "barrierGroupingDropDown";
            resources.ApplyResources(this.barrierGroupingDropDown, "barrierGroupingDropDown");
            // 
            // legendPanel
            // 
            resources.ApplyResources(this.legendPanel, "legendPanel");
            this.legendPanel.Controls.Add(this.filterToolStrip);
            this.legendPanel.Controls.Add(this.helpToolStrip);
            this.legendPanel.Controls.Add(this.viewToolStrip);
            this.legendPanel.Controls.Add(this.arrangeToolStrip);
            this.legendPanel.Controls.Add(this.editToolStrip);
            this.legendPanel.Controls.Add(this.navigationToolStrip);
            this.legendPanel.Controls.Add(this.barrierToolStrip);
            this.legendPanel.Controls.Add(this.exportToolStrip);
            this.legendPanel.Controls.Add(this.zoomToolStrip);
            this.legendPanel.Controls.Add(this.linkToolStrip);
            this.legendPanel.Name = "legendPanel";
            // 
            // filterToolStrip
            // 
            resources.ApplyResources(this.filterToolStrip, "filterToolStrip");
            this.filterToolStrip.ImageList = this.iconImages;
            this.filterToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.filterToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printSetupButton,
            this.fitButton,
            this.overviewButton,
            this.alignCenterButton,
            this.distributeHorizontalButton,
            this.gridButton,
            this.zoomToFitButton,
            this.snapButton,
            this.insertSeparator,
            this.copyButton,
            this.pasteButton,
            this.deleteButton,
            this.printButton,
            this.exportButton,
            this.refreshButton,
            this.viewSeparator,
            this.showTextButton,
            this.legendSeparator,
            this.showLegendButton,
            this.filterEndSeparator});
            this.filterToolStrip.Name = "filterToolStrip";
            this.filterToolStrip.TabStop = true;
            // 
            // printSetupButton
            // 
            this.printSetupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.printSetupButton, "printSetupButton");
            this.printSetupButton.Name = "printSetupButton";
            this.printSetupButton.Tag = "v4|file_download_v1|Insert Huge Event Tree";
            this.printSetupButton.Click += new System.EventHandler(this.HandleEntitySelected);
            // 
            // fitButton
            // 
            resources.ApplyResources(this.fitButton, "fitButton");
            this.fitButton.Name = "fitButton";
            this.fitButton.Tag = "v4|reply_v1|Undo";
            this.fitButton.Click += new System.EventHandler(this.OnUndoClicked);
            // 
            // overviewButton
            // 
            resources.ApplyResources(this.overviewButton, "overviewButton");
            this.overviewButton.Name = "overviewButton";
            this.overviewButton.Tag = "v4|repeat_v1|Redo";
            this.overviewButton.Click += new System.EventHandler(this.OnRedoClicked);
            // 
            // alignCenterButton
            // 
            resources.ApplyResources(this.alignCenterButton, "alignCenterButton");
            this.alignCenterButton.Name = "alignCenterButton";
            this.alignCenterButton.Tag = "v4|add_v1|Insert New Process Tool";
            this.alignCenterButton.Click += new System.EventHandler(this.OnAddThreatClicked);
            // 
            // distributeHorizontalButton
            // 
            resources.ApplyResources(this.distributeHorizontalButton, "distributeHorizontalButton");
            this.distributeHorizontalButton.Name = "distributeHorizontalButton";
            this.distributeHorizontalButton.Tag = "v4|add_v1|Insert New Safety Function";
            this.distributeHorizontalButton.Click += new System.EventHandler(this.OnAddThreatBarrierClicked);
            // 
            // gridButton
            // 
            resources.ApplyResources(this.gridButton, "gridButton");
            this.gridButton.Name = "gridButton";
            this.gridButton.Tag = "v4|add_v1|Insert New Mitigation Function";
            this.gridButton.Click += new System.EventHandler(this.OnAddConsequenceBarrierClicked);
            // 
            // zoomToFitButton
            // 
            resources.ApplyResources(this.zoomToFitButton, "zoomToFitButton");
            this.zoomToFitButton.Name = "zoomToFitButton";
            this.zoomToFitButton.Tag = "v4|add_v1|Insert New Barrier";
            this.zoomToFitButton.Click += new System.EventHandler(this.OnInsertBarrierClicked);
            // 
            // snapButton
            // 
            resources.ApplyResources(this.snapButton, "snapButton");
            this.snapButton.Name = "snapButton";
            this.snapButton.Tag = "v4|add_v1|Insert New Escalation Factor";
            this.snapButton.Click += new System.EventHandler(this.OnAddEscalationFactorClicked);
            // 
            // insertSeparator
            // 
            this.insertSeparator.Name = "insertSeparator";
            resources.ApplyResources(this.insertSeparator, "insertSeparator");
            // 
            // viewSeparator
            // 
            this.viewSeparator.Name = "viewSeparator";
            resources.ApplyResources(this.viewSeparator, "viewSeparator");
            // 
            // showTextButton
            // 
            this.showTextButton.Checked = true;
            this.showTextButton.CheckOnClick = true;
            this.showTextButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.showTextButton, "showTextButton");
            this.showTextButton.Name = "showTextButton";
            this.showTextButton.Tag = "v4|file_download_v1|Show Diagram Cross Connections";
            this.showTextButton.Click += new System.EventHandler(this.ToggleShowNotes);
            // 
            // legendSeparator
            // 
            this.legendSeparator.Name = "legendSeparator";
            resources.ApplyResources(this.legendSeparator, "legendSeparator");
            // 
            // showLegendButton
            // 
            this.showLegendButton.Checked = true;
            this.showLegendButton.CheckOnClick = true;
            this.showLegendButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.showLegendButton, "showLegendButton");
            this.showLegendButton.Name = "showLegendButton";
            this.showLegendButton.Tag = "v4|home_v1|Show Full Diagram";
            this.showLegendButton.Click += new System.EventHandler(this.ToggleShowLabels);
            // 
            // filterEndSeparator
            // 
            this.filterEndSeparator.Name = "filterEndSeparator";
            resources.ApplyResources(this.filterEndSeparator, "filterEndSeparator");
            // 
            // helpToolStrip
            // 
            resources.ApplyResources(this.helpToolStrip, "helpToolStrip");
            this.helpToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.helpToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.barrierGroupingMenu,
            this.helpButton,
            this.aboutButton,
            this.containerSeparator,
            this.layoutComboBox,
            this.layoutButton,
            this.alignButton,
            this.formatSeparator,
            this.lockButton,
            this.noteSeparator,
            this.distributeButton,
            this.printPreviewButton,
            this.exportSeparator,
            this.alignBottomButton,
            this.alignTopButton});
            this.helpToolStrip.Name = "helpToolStrip";
            this.helpToolStrip.TabStop = true;
            // 
            // barrierGroupingMenu
            // 
            this.barrierGroupingMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.barrierGroupingMenu, "barrierGroupingMenu");
            this.barrierGroupingMenu.Name = "barrierGroupingMenu";
            this.barrierGroupingMenu.Tag = "v4|create_new_folder_v1|Group Diagram Items into Container";
            // 
            // helpButton
            // 
            this.helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Name = "helpButton";
            this.helpButton.Tag = "v4|create_new_folder_v1|Move Into Existing Container";
            this.helpButton.Click += new System.EventHandler(this.HandleRefreshClick);
            // 
            // aboutButton
            // 
            this.aboutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.aboutButton, "aboutButton");
            this.aboutButton.Name = "aboutButton";
            this.aboutButton.Tag = "v4|create_new_folder_v1|Remove Selected Items from Container";
            this.aboutButton.Click += new System.EventHandler(this.HandleSaveClick);
            // 
            // containerSeparator
            // 
            this.containerSeparator.Name = "containerSeparator";
            resources.ApplyResources(this.containerSeparator, "containerSeparator");
            // 
            // layoutComboBox
            // 
            this.layoutComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.layoutComboBox.Name = "layoutComboBox";
            resources.ApplyResources(this.layoutComboBox, "layoutComboBox");
            // 
            // layoutButton
            // 
            resources.ApplyResources(this.layoutButton, "layoutButton");
            this.layoutButton.Name = "layoutButton";
            this.layoutButton.Tag = "v4|assignment_v1|Copy Format";
            this.layoutButton.Click += new System.EventHandler(this.OnOpenSettingsClicked);
            // 
            // alignButton
            // 
            resources.ApplyResources(this.alignButton, "alignButton");
            this.alignButton.Name = "alignButton";
            this.alignButton.Tag = "v4|repeat_v1|Paste Format";
            this.alignButton.Click += new System.EventHandler(this.ShowSettings);
            // 
            // formatSeparator
            // 
            this.formatSeparator.Name = "formatSeparator";
            resources.ApplyResources(this.formatSeparator, "formatSeparator");
            // 
            // lockButton
            // 
            resources.ApplyResources(this.lockButton, "lockButton");
            this.lockButton.Name = "lockButton";
            this.lockButton.Tag = "v4|add_v1|Add Tag Text or Note";
            this.lockButton.Click += new System.EventHandler(this.ResetLayout);
            // 
            // noteSeparator
            // 
            this.noteSeparator.Name = "noteSeparator";
            resources.ApplyResources(this.noteSeparator, "noteSeparator");
            // 
            // distributeButton
            // 
            resources.ApplyResources(this.distributeButton, "distributeButton");
            this.distributeButton.Name = "distributeButton";
            this.distributeButton.Tag = "v4|file_download_v1|Export to PNG";
            this.distributeButton.Click += new System.EventHandler(this.RaiseChanged);
            // 
            // printPreviewButton
            // 
            resources.ApplyResources(this.printPreviewButton, "printPreviewButton");
            this.printPreviewButton.Name = "printPreviewButton";
            this.printPreviewButton.Tag = "v4|file_download_v1|Export to PDF";
            this.printPreviewButton.Click += new System.EventHandler(this.OnPrintPreviewClicked);
            // 
            // exportSeparator
            // 
            this.exportSeparator.Name = "exportSeparator";
            resources.ApplyResources(this.exportSeparator, "exportSeparator");
            // 
            // alignBottomButton
            // 
            resources.ApplyResources(this.alignBottomButton, "alignBottomButton");
            this.alignBottomButton.Name = "alignBottomButton";
            this.alignBottomButton.Tag = "v4|file_download_v1|Export to JPEG";
            this.alignBottomButton.Click += new System.EventHandler(this.OnEditCommandClicked);
            // 
            // alignTopButton
            // 
            resources.ApplyResources(this.alignTopButton, "alignTopButton");
            this.alignTopButton.Name = "alignTopButton";
            this.alignTopButton.Tag = "v4|file_download_v1|Export to SVG";
            this.alignTopButton.Click += new System.EventHandler(this.OnCopyDescriptionClicked);
            // 
            // arrangeToolStrip
            // 
            resources.ApplyResources(this.arrangeToolStrip, "arrangeToolStrip");
            this.arrangeToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.arrangeToolStrip.ImageList = this.iconImages;
            this.arrangeToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.arrangeToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arrangeLabel,
            this.alignLeftButton,
            this.alignRightButton});
            this.arrangeToolStrip.Name = "arrangeToolStrip";
            this.arrangeToolStrip.TabStop = true;
            // 
            // arrangeLabel
            // 
            this.arrangeLabel.Name = "arrangeLabel";
            resources.ApplyResources(this.arrangeLabel, "arrangeLabel");
            // 
            // alignLeftButton
            // 
            this.alignLeftButton.Name = "alignLeftButton";
            resources.ApplyResources(this.alignLeftButton, "alignLeftButton");
            this.alignLeftButton.Click += new System.EventHandler(this.OnResetFiltersClicked);
            // 
            // alignRightButton
            // 
            this.alignRightButton.Name = "alignRightButton";
            resources.ApplyResources(this.alignRightButton, "alignRightButton");
            this.alignRightButton.Click += new System.EventHandler(this.OnExpandAllClicked);
            // 
            // navigationToolStrip
            // 
            resources.ApplyResources(this.navigationToolStrip, "navigationToolStrip");
            this.navigationToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.navigationToolStrip.ImageList = this.iconImages;
            this.navigationToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.exportPdfDropDown,
            this.navigationSeparator,
            this.displayDropDown,
            this.barrierGroupingDropDown,
            this.helpDropDown});
            this.navigationToolStrip.Name = "navigationToolStrip";
            this.navigationToolStrip.TabStop = true;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            resources.ApplyResources(this.statusLabel, "statusLabel");
            // 
            // exportPdfDropDown
            // 
            this.exportPdfDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.exportPdfDropDown, "exportPdfDropDown");
            this.exportPdfDropDown.Name = "exportPdfDropDown";
            // 
            // navigationSeparator
            // 
            this.navigationSeparator.Name = "navigationSeparator";
            resources.ApplyResources(this.navigationSeparator, "navigationSeparator");
            // 
            // displayDropDown
            // 
            this.displayDropDown.Name = "displayDropDown";
            resources.ApplyResources(this.displayDropDown, "displayDropDown");
            // 
            // helpDropDown
            // 
            this.helpDropDown.Name = "helpDropDown";
            resources.ApplyResources(this.helpDropDown, "helpDropDown");
            // 
            // barrierToolStrip
            // 
            resources.ApplyResources(this.barrierToolStrip, "barrierToolStrip");
            this.barrierToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.barrierToolStrip.ImageList = this.iconImages;
            this.barrierToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.barrierToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.countLabel,
            this.exportImageDropDown});
            this.barrierToolStrip.Name = "barrierToolStrip";
            this.barrierToolStrip.TabStop = true;
            // 
            // countLabel
            // 
            this.countLabel.Name = "countLabel";
            resources.ApplyResources(this.countLabel, "countLabel");
            // 
            // exportImageDropDown
            // 
            this.exportImageDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.exportImageDropDown, "exportImageDropDown");
            this.exportImageDropDown.Name = "exportImageDropDown";
            // 
            // exportToolStrip
            // 
            resources.ApplyResources(this.exportToolStrip, "exportToolStrip");
            this.exportToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.exportToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportDropDown});
            this.exportToolStrip.Name = "exportToolStrip";
            // 
            // exportDropDown
            // 
            this.exportDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.exportDropDown, "exportDropDown");
            this.exportDropDown.Name = "exportDropDown";
            // 
            // zoomToolStrip
            // 
            resources.ApplyResources(this.zoomToolStrip, "zoomToolStrip");
            this.zoomToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.zoomToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsDropDown});
            this.zoomToolStrip.Name = "zoomToolStrip";
            // 
            // settingsDropDown
            // 
            this.settingsDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.settingsDropDown, "settingsDropDown");
            this.settingsDropDown.Name = "settingsDropDown";
            // 
            // BowTieDiagramView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.legendPanel);
            this.Name = "BowTieDiagramView";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.legendPanel, 0);
            this.editToolStrip.ResumeLayout(false);
            this.editToolStrip.PerformLayout();
            this.viewToolStrip.ResumeLayout(false);
            this.viewToolStrip.PerformLayout();
            this.linkToolStrip.ResumeLayout(false);
            this.linkToolStrip.PerformLayout();
            this.legendPanel.ResumeLayout(false);
            this.legendPanel.PerformLayout();
            this.filterToolStrip.ResumeLayout(false);
            this.filterToolStrip.PerformLayout();
            this.helpToolStrip.ResumeLayout(false);
            this.helpToolStrip.PerformLayout();
            this.arrangeToolStrip.ResumeLayout(false);
            this.arrangeToolStrip.PerformLayout();
            this.navigationToolStrip.ResumeLayout(false);
            this.navigationToolStrip.PerformLayout();
            this.barrierToolStrip.ResumeLayout(false);
            this.barrierToolStrip.PerformLayout();
            this.exportToolStrip.ResumeLayout(false);
            this.exportToolStrip.PerformLayout();
            this.zoomToolStrip.ResumeLayout(false);
            this.zoomToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
