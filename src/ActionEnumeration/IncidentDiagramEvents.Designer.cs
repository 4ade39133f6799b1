using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class IncidentDiagramEvents : BaseDiagramForm
    {
        /// <summary>
        /// Layout stays suspended until all three strips are filled, avoiding repeated relayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentDiagramEvents));
            this.iconImages = new System.Windows.Forms.ImageList(this.components);
            this.flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.menuIconImages = new System.Windows.Forms.ImageList(this.components);
            this.helpButton = new System.Windows.Forms.ToolStripButton();
            this.openButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.copyMenuItem = new System.Windows.Forms.ToolStripButton();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripButton();
            this.printButton = new System.Windows.Forms.ToolStripButton();
            this.sendBackButton = new System.Windows.Forms.ToolStripButton();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.firstSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.fitButton = new System.Windows.Forms.ToolStripButton();
            this.actualSizeButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
            this.secondSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.labelsButton = new System.Windows.Forms.ToolStripButton();
            this.editModeButton = new System.Windows.Forms.ToolStripButton();
            this.viewToolStrip = new System.Windows.Forms.ToolStrip();
            this.fontComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.addNodeButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.fifthSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.zoomOutButton = new System.Windows.Forms.ToolStripButton();
            this.moreDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dotsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparatorTwo = new System.Windows.Forms.ToolStripSeparator();
            this.alignMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualLayoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparatorThree = new System.Windows.Forms.ToolStripSeparator();
            this.showZonesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparatorFour = new System.Windows.Forms.ToolStripSeparator();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sixthSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.gridButton = new System.Windows.Forms.ToolStripButton();
            this.fourthSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.redoButton = new System.Windows.Forms.ToolStripButton();
            this.zoomInButton = new System.Windows.Forms.ToolStripButton();
            this.bringForwardButton = new System.Windows.Forms.ToolStripButton();
            this.zoomButton = new System.Windows.Forms.ToolStripButton();
            this.editToolStrip = new System.Windows.Forms.ToolStrip();
            this.hazardsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.alignButton = new System.Windows.Forms.ToolStripButton();
            this.cutMenuItem = new System.Windows.Forms.ToolStripButton();
            this.thirdSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.nodeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.flowPanel.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.viewToolStrip.SuspendLayout();
            this.editToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // iconImages
            // 
            this.iconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.GetResourceString(257879))));
            this.iconImages.TransparentColor = System.Drawing.Color.Transparent;
            this.iconImages.Images.SetKeyName(0, "");
            this.iconImages.Images.SetKeyName(1, StringTable.GetResourceString(257954));
            this.iconImages.Images.SetKeyName(2, StringTable.GetResourceString(257985));
            this.iconImages.Images.SetKeyName(3, StringTable.GetResourceString(258014));
            this.iconImages.Images.SetKeyName(4, StringTable.GetResourceString(258047));
            // 
            // flowPanel
            // 
            resources.ApplyResources((object)this.flowPanel, StringTable.GetResourceString(249305));
            this.flowPanel.Controls.Add((System.Windows.Forms.Control)this.mainToolStrip);
            this.flowPanel.Controls.Add((System.Windows.Forms.Control)this.viewToolStrip);
            this.flowPanel.Controls.Add((System.Windows.Forms.Control)this.editToolStrip);
            this.flowPanel.Name = StringTable.GetResourceString(249305);
            // 
            // mainToolStrip
            // 
            resources.ApplyResources((object)this.mainToolStrip, StringTable.GetResourceString(249332));
            this.mainToolStrip.ImageList = this.menuIconImages;
            this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpButton,
            this.openButton,
            this.saveButton,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.printButton,
            this.sendBackButton,
            this.undoButton,
            this.firstSeparator,
            this.fitButton,
            this.actualSizeButton,
            this.exportButton,
            this.secondSeparator,
            this.labelsButton,
            this.editModeButton});
            this.mainToolStrip.Name = StringTable.GetResourceString(249332);
            this.mainToolStrip.TabStop = true;
            // 
            // menuIconImages
            // 
            this.menuIconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.GetResourceString(247737))));
            this.menuIconImages.TransparentColor = System.Drawing.Color.Transparent;
            this.menuIconImages.Images.SetKeyName(0, "");
            this.menuIconImages.Images.SetKeyName(1, "");
            this.menuIconImages.Images.SetKeyName(2, "");
            this.menuIconImages.Images.SetKeyName(3, "");
            this.menuIconImages.Images.SetKeyName(4, "");
            this.menuIconImages.Images.SetKeyName(5, "");
            this.menuIconImages.Images.SetKeyName(6, "");
            this.menuIconImages.Images.SetKeyName(7, "");
            this.menuIconImages.Images.SetKeyName(8, "");
            this.menuIconImages.Images.SetKeyName(9, "");
            this.menuIconImages.Images.SetKeyName(10, "");
            this.menuIconImages.Images.SetKeyName(11, "");
            this.menuIconImages.Images.SetKeyName(12, "");
            this.menuIconImages.Images.SetKeyName(13, "");
            this.menuIconImages.Images.SetKeyName(14, "");
            this.menuIconImages.Images.SetKeyName(15, "");
            this.menuIconImages.Images.SetKeyName(16, "");
            this.menuIconImages.Images.SetKeyName(17, "");
            this.menuIconImages.Images.SetKeyName(18, "");
            this.menuIconImages.Images.SetKeyName(19, "");
            this.menuIconImages.Images.SetKeyName(20, "");
            this.menuIconImages.Images.SetKeyName(21, "");
            this.menuIconImages.Images.SetKeyName(22, "");
            this.menuIconImages.Images.SetKeyName(23, "");
            this.menuIconImages.Images.SetKeyName(24, "");
            this.menuIconImages.Images.SetKeyName(25, "");
            this.menuIconImages.Images.SetKeyName(26, "");
            this.menuIconImages.Images.SetKeyName(27, "");
            this.menuIconImages.Images.SetKeyName(28, "");
            this.menuIconImages.Images.SetKeyName(29, "");
            this.menuIconImages.Images.SetKeyName(30, "");
            this.menuIconImages.Images.SetKeyName(31, "");
            this.menuIconImages.Images.SetKeyName(32, "");
            this.menuIconImages.Images.SetKeyName(33, "");
            this.menuIconImages.Images.SetKeyName(34, "");
            this.menuIconImages.Images.SetKeyName(35, "");
            this.menuIconImages.Images.SetKeyName(36, "");
            this.menuIconImages.Images.SetKeyName(37, "");
            this.menuIconImages.Images.SetKeyName(38, "");
            this.menuIconImages.Images.SetKeyName(39, "");
            this.menuIconImages.Images.SetKeyName(40, "");
            this.menuIconImages.Images.SetKeyName(41, "");
            this.menuIconImages.Images.SetKeyName(42, "");
            this.menuIconImages.Images.SetKeyName(43, "");
            this.menuIconImages.Images.SetKeyName(44, "");
            this.menuIconImages.Images.SetKeyName(45, "");
            this.menuIconImages.Images.SetKeyName(46, "");
            this.menuIconImages.Images.SetKeyName(47, "");
            this.menuIconImages.Images.SetKeyName(48, "");
            this.menuIconImages.Images.SetKeyName(49, "");
            this.menuIconImages.Images.SetKeyName(50, "");
            this.menuIconImages.Images.SetKeyName(51, "");
            this.menuIconImages.Images.SetKeyName(52, "");
            this.menuIconImages.Images.SetKeyName(53, "");
            this.menuIconImages.Images.SetKeyName(54, "");
            this.menuIconImages.Images.SetKeyName(55, "");
            this.menuIconImages.Images.SetKeyName(56, "");
            this.menuIconImages.Images.SetKeyName(57, "");
            this.menuIconImages.Images.SetKeyName(58, "");
            this.menuIconImages.Images.SetKeyName(59, "");
            this.menuIconImages.Images.SetKeyName(60, "");
            this.menuIconImages.Images.SetKeyName(61, "");
            this.menuIconImages.Images.SetKeyName(62, "");
            this.menuIconImages.Images.SetKeyName(63, "");
            this.menuIconImages.Images.SetKeyName(64, "");
            this.menuIconImages.Images.SetKeyName(65, "");
            this.menuIconImages.Images.SetKeyName(66, "");
            this.menuIconImages.Images.SetKeyName(67, "");
            this.menuIconImages.Images.SetKeyName(68, "");
            this.menuIconImages.Images.SetKeyName(69, "");
            this.menuIconImages.Images.SetKeyName(70, "");
            this.menuIconImages.Images.SetKeyName(71, "");
            this.menuIconImages.Images.SetKeyName(72, "");
            this.menuIconImages.Images.SetKeyName(73, "");
            this.menuIconImages.Images.SetKeyName(74, "");
            this.menuIconImages.Images.SetKeyName(75, "");
            this.menuIconImages.Images.SetKeyName(76, "");
            this.menuIconImages.Images.SetKeyName(77, "");
            this.menuIconImages.Images.SetKeyName(78, StringTable.GetResourceString(247788));
            this.menuIconImages.Images.SetKeyName(79, StringTable.GetResourceString(247819));
            this.menuIconImages.Images.SetKeyName(80, StringTable.GetResourceString(247850));
            this.menuIconImages.Images.SetKeyName(81, StringTable.GetResourceString(247881));
            this.menuIconImages.Images.SetKeyName(82, StringTable.GetResourceString(247912));
            this.menuIconImages.Images.SetKeyName(83, StringTable.GetResourceString(247943));
            this.menuIconImages.Images.SetKeyName(84, StringTable.GetResourceString(247974));
            this.menuIconImages.Images.SetKeyName(85, StringTable.GetResourceString(247999));
            this.menuIconImages.Images.SetKeyName(86, StringTable.GetResourceString(248026));
            this.menuIconImages.Images.SetKeyName(87, StringTable.GetResourceString(248057));
            // 
            // helpButton
            // 
            this.helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources((object)this.helpButton, StringTable.GetResourceString(249371));
            this.helpButton.Name = StringTable.GetResourceString(249371);
            this.helpButton.Tag = StringTable.GetResourceString(16870);
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // openButton
            // 
            resources.ApplyResources((object)this.openButton, StringTable.GetResourceString(249406));
            this.openButton.Name = StringTable.GetResourceString(249406);
            this.openButton.Tag = StringTable.GetResourceString(249431);
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // saveButton
            // 
            resources.ApplyResources((object)this.saveButton, StringTable.GetResourceString(249458));
            this.saveButton.Name = StringTable.GetResourceString(249458);
            this.saveButton.Tag = StringTable.GetResourceString(249485);
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // copyMenuItem
            // 
            resources.ApplyResources((object)this.copyMenuItem, StringTable.GetResourceString(249510));
            this.copyMenuItem.Name = StringTable.GetResourceString(249510);
            this.copyMenuItem.Tag = StringTable.GetResourceString(249535);
            this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // pasteMenuItem
            // 
            resources.ApplyResources((object)this.pasteMenuItem, StringTable.GetResourceString(249558));
            this.pasteMenuItem.Name = StringTable.GetResourceString(249558);
            this.pasteMenuItem.Tag = StringTable.GetResourceString(249583);
            this.pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // printButton
            // 
            resources.ApplyResources((object)this.printButton, StringTable.GetResourceString(249606));
            this.printButton.Name = StringTable.GetResourceString(249606);
            this.printButton.Tag = StringTable.GetResourceString(249639);
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // sendBackButton
            // 
            resources.ApplyResources((object)this.sendBackButton, StringTable.GetResourceString(249664));
            this.sendBackButton.Name = StringTable.GetResourceString(249664);
            this.sendBackButton.Tag = StringTable.GetResourceString(249691);
            this.sendBackButton.Click += new System.EventHandler(this.sendBackButton_Click);
            // 
            // undoButton
            // 
            resources.ApplyResources((object)this.undoButton, StringTable.GetResourceString(249716));
            this.undoButton.Name = StringTable.GetResourceString(249716);
            this.undoButton.Tag = StringTable.GetResourceString(249743);
            this.undoButton.Click += new System.EventHandler(this.undoButton_Click);
            // 
            // firstSeparator
            // 
            this.firstSeparator.Name = StringTable.GetResourceString(3171);
            resources.ApplyResources((object)this.firstSeparator, StringTable.GetResourceString(3171));
            // 
            // fitButton
            // 
            resources.ApplyResources((object)this.fitButton, StringTable.GetResourceString(248907));
            this.fitButton.Name = StringTable.GetResourceString(248907);
            this.fitButton.Tag = StringTable.GetResourceString(248948);
            this.fitButton.Click += new System.EventHandler(this.fitButton_Click);
            // 
            // actualSizeButton
            // 
            resources.ApplyResources((object)this.actualSizeButton, StringTable.GetResourceString(248673));
            this.actualSizeButton.Name = StringTable.GetResourceString(248673);
            this.actualSizeButton.Tag = StringTable.GetResourceString(248714);
            this.actualSizeButton.Click += new System.EventHandler(this.actualSizeButton_Click);
            // 
            // exportButton
            // 
            resources.ApplyResources((object)this.exportButton, StringTable.GetResourceString(248545));
            this.exportButton.Name = StringTable.GetResourceString(248545);
            this.exportButton.Tag = StringTable.GetResourceString(248586);
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // secondSeparator
            // 
            this.secondSeparator.Name = StringTable.GetResourceString(157042);
            resources.ApplyResources((object)this.secondSeparator, StringTable.GetResourceString(157042));
            // 
            // labelsButton
            // 
            this.labelsButton.Checked = true;
            this.labelsButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources((object)this.labelsButton, StringTable.GetResourceString(249768));
            this.labelsButton.Name = StringTable.GetResourceString(249768);
            this.labelsButton.Tag = StringTable.GetResourceString(249795);
            this.labelsButton.Click += new System.EventHandler(this.labelsButton_Click);
            // 
            // editModeButton
            // 
            this.editModeButton.Checked = true;
            this.editModeButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources((object)this.editModeButton, StringTable.GetResourceString(249826));
            this.editModeButton.Name = StringTable.GetResourceString(249826);
            this.editModeButton.Tag = StringTable.GetResourceString(249863);
            this.editModeButton.Click += new System.EventHandler(this.editModeButton_Click);
            // 
            // viewToolStrip
            // 
            resources.ApplyResources((object)this.viewToolStrip, StringTable.GetResourceString(249886));
            this.viewToolStrip.ImageList = this.menuIconImages;
            this.viewToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.viewToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fontComboBox,
            this.addNodeButton,
            this.deleteButton,
            this.fifthSeparator,
            this.zoomOutButton,
            this.moreDropDown,
            this.sixthSeparator,
            this.gridButton,
            this.fourthSeparator,
            this.redoButton,
            this.zoomInButton,
            this.bringForwardButton,
            this.zoomButton});
            this.viewToolStrip.Name = StringTable.GetResourceString(249886);
            this.viewToolStrip.TabStop = true;
            // 
            // fontComboBox
            // 
            this.fontComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontComboBox.Name = StringTable.GetResourceString(250241);
            resources.ApplyResources((object)this.fontComboBox, StringTable.GetResourceString(250241));
            // 
            // addNodeButton
            // 
            resources.ApplyResources((object)this.addNodeButton, StringTable.GetResourceString(250294));
            this.addNodeButton.Name = StringTable.GetResourceString(250294);
            this.addNodeButton.Tag = StringTable.GetResourceString(250335);
            this.addNodeButton.Click += new System.EventHandler(this.addNodeButton_Click);
            // 
            // deleteButton
            // 
            resources.ApplyResources((object)this.deleteButton, StringTable.GetResourceString(250356));
            this.deleteButton.Name = StringTable.GetResourceString(250356);
            this.deleteButton.Tag = StringTable.GetResourceString(250413);
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // fifthSeparator
            // 
            this.fifthSeparator.Name = StringTable.GetResourceString(156171);
            resources.ApplyResources((object)this.fifthSeparator, StringTable.GetResourceString(156171));
            // 
            // zoomOutButton
            // 
            resources.ApplyResources((object)this.zoomOutButton, StringTable.GetResourceString(250428));
            this.zoomOutButton.Name = StringTable.GetResourceString(250428);
            this.zoomOutButton.Tag = StringTable.GetResourceString(156406);
            this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButton_Click);
            // 
            // moreDropDown
            // 
            this.moreDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moreDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.viewMenuItem,
            this.menuSeparator,
            this.exportMenuItem,
            this.dotsMenuItem,
            this.menuSeparatorTwo,
            this.alignMenuItem,
            this.manualLayoutMenuItem,
            this.menuSeparatorThree,
            this.showZonesMenuItem,
            this.redoMenuItem,
            this.menuSeparatorFour,
            this.helpMenuItem});
            resources.ApplyResources((object)this.moreDropDown, StringTable.GetResourceString(258070));
            this.moreDropDown.Name = StringTable.GetResourceString(258070);
            this.moreDropDown.Tag = StringTable.GetResourceString(258125);
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.Name = StringTable.GetResourceString(258148);
            resources.ApplyResources((object)this.fileMenuItem, StringTable.GetResourceString(258148));
            this.fileMenuItem.Click += new System.EventHandler(this.fileMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.Name = StringTable.GetResourceString(258173);
            resources.ApplyResources((object)this.editMenuItem, StringTable.GetResourceString(258173));
            this.editMenuItem.Click += new System.EventHandler(this.editMenuItem_Click);
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.Name = StringTable.GetResourceString(258214);
            resources.ApplyResources((object)this.viewMenuItem, StringTable.GetResourceString(258214));
            this.viewMenuItem.Click += new System.EventHandler(this.viewMenuItem_Click);
            // 
            // menuSeparator
            // 
            this.menuSeparator.Name = StringTable.GetResourceString(51283);
            resources.ApplyResources((object)this.menuSeparator, StringTable.GetResourceString(51283));
            // 
            // exportMenuItem
            // 
            this.exportMenuItem.Name = StringTable.GetResourceString(258239);
            resources.ApplyResources((object)this.exportMenuItem, StringTable.GetResourceString(258239));
            this.exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
            // 
            // dotsMenuItem
            // 
            this.dotsMenuItem.Name = StringTable.GetResourceString(258276);
            resources.ApplyResources((object)this.dotsMenuItem, StringTable.GetResourceString(258276));
            this.dotsMenuItem.Click += new System.EventHandler(this.SetDotsRenderMode);
            // 
            // menuSeparatorTwo
            // 
            this.menuSeparatorTwo.Name = StringTable.GetResourceString(258311);
            resources.ApplyResources((object)this.menuSeparatorTwo, StringTable.GetResourceString(258311));
            // 
            // alignMenuItem
            // 
            this.alignMenuItem.Name = StringTable.GetResourceString(258348);
            resources.ApplyResources((object)this.alignMenuItem, StringTable.GetResourceString(258348));
            this.alignMenuItem.Click += new System.EventHandler(this.EnableTopologicalLayout);
            // 
            // manualLayoutMenuItem
            // 
            this.manualLayoutMenuItem.Name = StringTable.GetResourceString(258399);
            resources.ApplyResources((object)this.manualLayoutMenuItem, StringTable.GetResourceString(258399));
            this.manualLayoutMenuItem.Click += new System.EventHandler(this.DisableTopologicalLayout);
            // 
            // menuSeparatorThree
            // 
            this.menuSeparatorThree.Name = StringTable.GetResourceString(7720);
            resources.ApplyResources((object)this.menuSeparatorThree, StringTable.GetResourceString(7720));
            // 
            // showZonesMenuItem
            // 
            this.showZonesMenuItem.Name = StringTable.GetResourceString(258436);
            resources.ApplyResources((object)this.showZonesMenuItem, StringTable.GetResourceString(258436));
            this.showZonesMenuItem.Click += new System.EventHandler(this.ToggleZones);
            // 
            // redoMenuItem
            // 
            this.redoMenuItem.Name = StringTable.GetResourceString(258477);
            resources.ApplyResources((object)this.redoMenuItem, StringTable.GetResourceString(258477));
            this.redoMenuItem.Click += new System.EventHandler(this.ToggleConnectorLabels);
            // 
            // menuSeparatorFour
            // 
            this.menuSeparatorFour.Name = StringTable.GetResourceString(258524);
            resources.ApplyResources((object)this.menuSeparatorFour, StringTable.GetResourceString(258524));
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.Name = StringTable.GetResourceString(258563);
            resources.ApplyResources((object)this.helpMenuItem, StringTable.GetResourceString(258563));
            this.helpMenuItem.Click += new System.EventHandler(this.ApplyAutoLayout);
            // 
            // sixthSeparator
            // 
            this.sixthSeparator.Name = StringTable.GetResourceString(157143);
            resources.ApplyResources((object)this.sixthSeparator, StringTable.GetResourceString(157143));
            // 
            // gridButton
            // 
            resources.ApplyResources((object)this.gridButton, StringTable.GetResourceString(258624));
            this.gridButton.Name = StringTable.GetResourceString(258624);
            this.gridButton.Tag = StringTable.GetResourceString(44953);
            this.gridButton.Click += new System.EventHandler(this.gridButton_Click);
            // 
            // fourthSeparator
            // 
            this.fourthSeparator.Name = StringTable.GetResourceString(52339);
            resources.ApplyResources((object)this.fourthSeparator, StringTable.GetResourceString(52339));
            // 
            // redoButton
            // 
            resources.ApplyResources((object)this.redoButton, StringTable.GetResourceString(250576));
            this.redoButton.Name = StringTable.GetResourceString(250576);
            this.redoButton.Tag = StringTable.GetResourceString(44795);
            this.redoButton.Click += new System.EventHandler(this.redoButton_Click);
            // 
            // zoomInButton
            // 
            resources.ApplyResources((object)this.zoomInButton, StringTable.GetResourceString(250633));
            this.zoomInButton.Name = StringTable.GetResourceString(250633);
            this.zoomInButton.Tag = StringTable.GetResourceString(14290);
            this.zoomInButton.Click += new System.EventHandler(this.zoomInButton_Click);
            // 
            // bringForwardButton
            // 
            resources.ApplyResources((object)this.bringForwardButton, StringTable.GetResourceString(258667));
            this.bringForwardButton.Name = StringTable.GetResourceString(258667);
            this.bringForwardButton.Tag = StringTable.GetResourceString(258694);
            this.bringForwardButton.Click += new System.EventHandler(this.ExportSvg);
            // 
            // zoomButton
            // 
            resources.ApplyResources((object)this.zoomButton, StringTable.GetResourceString(258725));
            this.zoomButton.Name = StringTable.GetResourceString(258725);
            this.zoomButton.Tag = StringTable.GetResourceString(47640);
            this.zoomButton.Click += new System.EventHandler(this.zoomButton_Click);
            // 
            // editToolStrip
            // 
            resources.ApplyResources((object)this.editToolStrip, StringTable.GetResourceString(258764));
            this.editToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.editToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hazardsDropDown,
            this.alignButton,
            this.cutMenuItem});
            this.editToolStrip.Name = StringTable.GetResourceString(258764);
            this.editToolStrip.TabStop = true;
            // 
            // hazardsDropDown
            // 
            resources.ApplyResources((object)this.hazardsDropDown, StringTable.GetResourceString(258781));
            this.hazardsDropDown.Name = StringTable.GetResourceString(258781);
            this.hazardsDropDown.DropDownOpening += new System.EventHandler(this.hazardsDropDown_DropDownOpening);
            // 
            // alignButton
            // 
            resources.ApplyResources((object)this.alignButton, StringTable.GetResourceString(258850));
            this.alignButton.Name = StringTable.GetResourceString(258850);
            this.alignButton.Tag = StringTable.GetResourceString(258889);
            this.alignButton.Click += new System.EventHandler(this.alignButton_Click);
            // 
            // cutMenuItem
            // 
            resources.ApplyResources((object)this.cutMenuItem, StringTable.GetResourceString(250545));
            this.cutMenuItem.Name = StringTable.GetResourceString(250545);
            this.cutMenuItem.Tag = StringTable.GetResourceString(43837);
            this.cutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
            // 
            // thirdSeparator
            // 
            this.thirdSeparator.Name = StringTable.GetResourceString(155934);
            resources.ApplyResources((object)this.thirdSeparator, StringTable.GetResourceString(155934));
            // 
            // nodeContextMenu
            // 
            this.nodeContextMenu.Name = StringTable.GetResourceString(52933);
            resources.ApplyResources((object)this.nodeContextMenu, StringTable.GetResourceString(52933));
            // 
            // IncidentDiagramEvents
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add((System.Windows.Forms.Control)this.flowPanel);
            this.Name = StringTable.GetResourceString(258916);
            resources.ApplyResources((object)this, StringTable.GetResourceString(1508));
            this.Controls.SetChildIndex((System.Windows.Forms.Control)this.flowPanel, 0);
            this.flowPanel.ResumeLayout(false);
            this.flowPanel.PerformLayout();
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.viewToolStrip.ResumeLayout(false);
            this.viewToolStrip.PerformLayout();
            this.editToolStrip.ResumeLayout(false);
            this.editToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
