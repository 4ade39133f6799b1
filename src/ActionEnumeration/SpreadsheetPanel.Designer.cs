#pragma warning disable 1591

namespace ActionEnumeration
{
    
    public sealed partial class SpreadsheetPanel {
        
        /// <summary>
        /// Layout stays suspended until all four strips are filled, then resumes once.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpreadsheetPanel));
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.editToolStrip = new System.Windows.Forms.ToolStrip();
            this.editButton1 = new System.Windows.Forms.ToolStripButton();
            this.editButton2 = new System.Windows.Forms.ToolStripButton();
            this.editButton3 = new System.Windows.Forms.ToolStripButton();
            this.editButton4 = new System.Windows.Forms.ToolStripButton();
            this.editButton5 = new System.Windows.Forms.ToolStripButton();
            this.secondaryToolStrip = new System.Windows.Forms.ToolStrip();
            this.fontNameHost = new FontNameBoxHost();
            this.fontSizeBox = new System.Windows.Forms.ToolStripComboBox();
            this.separator5 = new System.Windows.Forms.ToolStripSeparator();
            this.formatButton1 = new System.Windows.Forms.ToolStripButton();
            this.formatButton2 = new System.Windows.Forms.ToolStripButton();
            this.formatButton3 = new System.Windows.Forms.ToolStripButton();
            this.separator6 = new System.Windows.Forms.ToolStripSeparator();
            this.formatButton4 = new System.Windows.Forms.ToolStripButton();
            this.formatButton5 = new System.Windows.Forms.ToolStripButton();
            this.formatButton6 = new System.Windows.Forms.ToolStripButton();
            this.separator7 = new System.Windows.Forms.ToolStripSeparator();
            this.formatButton7 = new System.Windows.Forms.ToolStripButton();
            this.formatButton8 = new System.Windows.Forms.ToolStripButton();
            this.formatButton9 = new System.Windows.Forms.ToolStripButton();
            this.formatButton10 = new System.Windows.Forms.ToolStripButton();
            this.formatButton11 = new System.Windows.Forms.ToolStripButton();
            this.separator8 = new System.Windows.Forms.ToolStripSeparator();
            this.formatButton12 = new System.Windows.Forms.ToolStripButton();
            this.formatButton13 = new System.Windows.Forms.ToolStripButton();
            this.separator9 = new System.Windows.Forms.ToolStripSeparator();
            this.colorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.cellMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.fontSelector = new ColorToolStripButton();
            this.borderSelector = new ColorToolStripButton();
            this.rangeSelector = new ColorToolStripButton();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.newButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.printButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
            this.splitMenuButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator4 = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.splitMenuButton2 = new System.Windows.Forms.ToolStripSplitButton();
            this.cellMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.cellMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInButton = new System.Windows.Forms.ToolStripButton();
            this.zoomOutButton = new System.Windows.Forms.ToolStripButton();
            this.separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.fontSizeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.statusLabel = new System.Windows.Forms.ToolStripLabel();
            this.changeNotifier = new SheetEventSource();
            this.devButton1 = new System.Windows.Forms.ToolStripButton();
            this.devButton2 = new System.Windows.Forms.ToolStripButton();
            this.devButton3 = new System.Windows.Forms.ToolStripButton();
            this.filePrintButton = new System.Windows.Forms.ToolStripButton();
            this.fileToolStrip = new System.Windows.Forms.ToolStrip();
            this.viewButton2 = new System.Windows.Forms.ToolStripButton();
            this.viewButton1 = new System.Windows.Forms.ToolStripButton();
            this.editSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.fileNewButton = new System.Windows.Forms.ToolStripButton();
            this.fileSaveButton = new System.Windows.Forms.ToolStripButton();
            this.fileOpenButton = new System.Windows.Forms.ToolStripButton();
            this.devButton0 = new System.Windows.Forms.ToolStripButton();
            this.viewSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.escalationToolButton = new System.Windows.Forms.ToolStripButton();
            this.cellMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.editToolStrip.SuspendLayout();
            this.secondaryToolStrip.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.fileToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer.ContentPanel
            // 
            resources.ApplyResources(this.toolStripContainer.ContentPanel, StringTable.GetResourceString(461537));
            this.toolStripContainer.ContentPanel.Controls.Add(this.contentPanel);
            resources.ApplyResources(this.toolStripContainer, StringTable.GetResourceString(461600));
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Name = StringTable.GetResourceString(461600);
            this.toolStripContainer.RightToolStripPanelVisible = false;
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.secondaryToolStrip);
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.mainToolStrip);
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.editToolStrip);
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.fileToolStrip);
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, StringTable.GetResourceString(461637));
            this.contentPanel.Name = StringTable.GetResourceString(461637);
            // 
            // editToolStrip
            // 
            resources.ApplyResources(this.editToolStrip, StringTable.GetResourceString(461660));
            this.editToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editButton1,
            this.editButton2,
            this.editButton3,
            this.editButton4,
            this.editButton5});
            this.editToolStrip.Name = StringTable.GetResourceString(461660);
            // 
            // editButton1
            // 
            this.editButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editButton1, StringTable.GetResourceString(461713));
            this.editButton1.Name = StringTable.GetResourceString(461713);
            this.editButton1.Click += new System.EventHandler(this.OnAddSheetClicked);
            // 
            // editButton2
            // 
            this.editButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editButton2, StringTable.GetResourceString(461760));
            this.editButton2.Name = StringTable.GetResourceString(461760);
            this.editButton2.Click += new System.EventHandler(this.OnDeleteSheetClicked);
            // 
            // editButton3
            // 
            this.editButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editButton3, StringTable.GetResourceString(461813));
            this.editButton3.Name = StringTable.GetResourceString(461813);
            this.editButton3.Click += new System.EventHandler(this.OnRenameSheetClicked);
            // 
            // editButton4
            // 
            this.editButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editButton4, StringTable.GetResourceString(461866));
            this.editButton4.Name = StringTable.GetResourceString(461866);
            this.editButton4.Click += new System.EventHandler(this.OnMoveSheetLeftClicked);
            // 
            // editButton5
            // 
            this.editButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editButton5, StringTable.GetResourceString(461923));
            this.editButton5.Name = StringTable.GetResourceString(461923);
            this.editButton5.Click += new System.EventHandler(this.OnMoveSheetRightClicked);
            // 
            // secondaryToolStrip
            // 
            resources.ApplyResources(this.secondaryToolStrip, StringTable.GetResourceString(461982));
            this.secondaryToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fontNameHost,
            this.fontSizeBox,
            this.separator5,
            this.formatButton1,
            this.formatButton2,
            this.formatButton3,
            this.separator6,
            this.formatButton4,
            this.formatButton5,
            this.formatButton6,
            this.separator7,
            this.formatButton7,
            this.formatButton8,
            this.formatButton9,
            this.formatButton10,
            this.formatButton11,
            this.separator8,
            this.formatButton12,
            this.formatButton13,
            this.separator9,
            this.colorDropDownButton,
            this.fontSelector,
            this.borderSelector,
            this.rangeSelector});
            this.secondaryToolStrip.Name = StringTable.GetResourceString(461982);
            // 
            // fontNameHost
            // 
            this.fontNameHost.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.fontNameHost.Name = StringTable.GetResourceString(462021);
            resources.ApplyResources(this.fontNameHost, StringTable.GetResourceString(462021));
            this.fontNameHost.SelectedIndexChanged += new System.EventHandler(this.OnPageZoomSelectionChanged);
            this.fontNameHost.Leave += new System.EventHandler(this.OnFontNameTextChanged);
            this.fontNameHost.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFontNameKeyDown);
            this.fontNameHost.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPageZoomKeyPress);
            // 
            // fontSizeBox
            // 
            resources.ApplyResources(this.fontSizeBox, StringTable.GetResourceString(462064));
            this.fontSizeBox.DropDownWidth = 40;
            this.fontSizeBox.Items.AddRange(new object[] {
            resources.GetString(StringTable.GetResourceString(462115)),
            resources.GetString(StringTable.GetResourceString(462178)),
            resources.GetString(StringTable.GetResourceString(462243)),
            resources.GetString(StringTable.GetResourceString(462308)),
            resources.GetString(StringTable.GetResourceString(462373)),
            resources.GetString(StringTable.GetResourceString(462438)),
            resources.GetString(StringTable.GetResourceString(462503)),
            resources.GetString(StringTable.GetResourceString(462568)),
            resources.GetString(StringTable.GetResourceString(462633)),
            resources.GetString(StringTable.GetResourceString(462698)),
            resources.GetString(StringTable.GetResourceString(462763)),
            resources.GetString(StringTable.GetResourceString(462830)),
            resources.GetString(StringTable.GetResourceString(462897)),
            resources.GetString(StringTable.GetResourceString(462964)),
            resources.GetString(StringTable.GetResourceString(463031)),
            resources.GetString(StringTable.GetResourceString(463098))});
            this.fontSizeBox.Name = StringTable.GetResourceString(462064);
            this.fontSizeBox.SelectedIndexChanged += new System.EventHandler(this.OnFontSizeSelectionChanged);
            this.fontSizeBox.Leave += new System.EventHandler(this.OnFontSizeValidated);
            this.fontSizeBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFontSizeKeyDown);
            this.fontSizeBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFontSizeKeyPress);
            // 
            // separator5
            // 
            this.separator5.Name = StringTable.GetResourceString(157042);
            resources.ApplyResources(this.separator5, StringTable.GetResourceString(157042));
            // 
            // formatButton1
            // 
            this.formatButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton1, StringTable.GetResourceString(463165));
            this.formatButton1.Name = StringTable.GetResourceString(463165);
            this.formatButton1.Click += new System.EventHandler(this.OnBoldClick);
            // 
            // formatButton2
            // 
            this.formatButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton2, StringTable.GetResourceString(463204));
            this.formatButton2.Name = StringTable.GetResourceString(463204);
            this.formatButton2.Click += new System.EventHandler(this.OnItalicClick);
            // 
            // formatButton3
            // 
            this.formatButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton3, StringTable.GetResourceString(463247));
            this.formatButton3.Name = StringTable.GetResourceString(463247);
            this.formatButton3.Click += new System.EventHandler(this.OnUnderlineClick);
            // 
            // separator6
            // 
            this.separator6.Name = StringTable.GetResourceString(155934);
            resources.ApplyResources(this.separator6, StringTable.GetResourceString(155934));
            // 
            // formatButton4
            // 
            this.formatButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton4, StringTable.GetResourceString(463296));
            this.formatButton4.Name = StringTable.GetResourceString(463296);
            this.formatButton4.Click += new System.EventHandler(this.OnAlignLeftClick);
            // 
            // formatButton5
            // 
            this.formatButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton5, StringTable.GetResourceString(463345));
            this.formatButton5.Name = StringTable.GetResourceString(463345);
            this.formatButton5.Click += new System.EventHandler(this.OnAlignCenterClick);
            // 
            // formatButton6
            // 
            this.formatButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton6, StringTable.GetResourceString(463398));
            this.formatButton6.Name = StringTable.GetResourceString(463398);
            this.formatButton6.Click += new System.EventHandler(this.OnAlignRightClick);
            // 
            // separator7
            // 
            this.separator7.Name = StringTable.GetResourceString(156171);
            resources.ApplyResources(this.separator7, StringTable.GetResourceString(156171));
            // 
            // formatButton7
            // 
            this.formatButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton7, StringTable.GetResourceString(463449));
            this.formatButton7.Name = StringTable.GetResourceString(463449);
            // 
            // formatButton8
            // 
            this.formatButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton8, StringTable.GetResourceString(463484));
            this.formatButton8.Name = StringTable.GetResourceString(463484);
            // 
            // formatButton9
            // 
            this.formatButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton9, StringTable.GetResourceString(463519));
            this.formatButton9.Name = StringTable.GetResourceString(463519);
            // 
            // formatButton10
            // 
            this.formatButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton10, StringTable.GetResourceString(463554));
            this.formatButton10.Name = StringTable.GetResourceString(463554);
            // 
            // formatButton11
            // 
            this.formatButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton11, StringTable.GetResourceString(463589));
            this.formatButton11.Name = StringTable.GetResourceString(463589);
            // 
            // separator8
            // 
            this.separator8.Name = StringTable.GetResourceString(157143);
            resources.ApplyResources(this.separator8, StringTable.GetResourceString(157143));
            // 
            // formatButton12
            // 
            this.formatButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton12, StringTable.GetResourceString(463624));
            this.formatButton12.Name = StringTable.GetResourceString(463624);
            // 
            // formatButton13
            // 
            this.formatButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.formatButton13, StringTable.GetResourceString(463659));
            this.formatButton13.Name = StringTable.GetResourceString(463659);
            // 
            // separator9
            // 
            this.separator9.Name = StringTable.GetResourceString(248868);
            resources.ApplyResources(this.separator9, StringTable.GetResourceString(248868));
            // 
            // colorDropDownButton
            // 
            this.colorDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.colorDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cellMenuItem6,
            this.cellMenuItem7,
            this.cellMenuItem8,
            this.cellMenuItem15,
            this.cellMenuItem9,
            this.cellMenuItem16,
            this.cellMenuItem10,
            this.cellMenuItem11,
            this.cellMenuItem12,
            this.cellMenuItem13});
            resources.ApplyResources(this.colorDropDownButton, StringTable.GetResourceString(463694));
            this.colorDropDownButton.Name = StringTable.GetResourceString(463694);
            // 
            // cellMenuItem6
            // 
            resources.ApplyResources(this.cellMenuItem6, StringTable.GetResourceString(463755));
            this.cellMenuItem6.Name = StringTable.GetResourceString(463755);
            this.cellMenuItem6.Click += new System.EventHandler(this.OnNumberFormatPreset1Click);
            // 
            // cellMenuItem7
            // 
            resources.ApplyResources(this.cellMenuItem7, StringTable.GetResourceString(463814));
            this.cellMenuItem7.Name = StringTable.GetResourceString(463814);
            this.cellMenuItem7.Click += new System.EventHandler(this.OnNumberFormatPreset2Click);
            // 
            // cellMenuItem8
            // 
            resources.ApplyResources(this.cellMenuItem8, StringTable.GetResourceString(463875));
            this.cellMenuItem8.Name = StringTable.GetResourceString(463875);
            this.cellMenuItem8.Click += new System.EventHandler(this.OnNumberFormatPreset3Click);
            // 
            // cellMenuItem15
            // 
            resources.ApplyResources(this.cellMenuItem15, StringTable.GetResourceString(463946));
            this.cellMenuItem15.Name = StringTable.GetResourceString(463946);
            this.cellMenuItem15.Click += new System.EventHandler(this.OnNumberFormatPreset4Click);
            // 
            // cellMenuItem9
            // 
            resources.ApplyResources(this.cellMenuItem9, StringTable.GetResourceString(464003));
            this.cellMenuItem9.Name = StringTable.GetResourceString(464003);
            this.cellMenuItem9.Click += new System.EventHandler(this.OnNumberFormatPreset5Click);
            // 
            // cellMenuItem16
            // 
            resources.ApplyResources(this.cellMenuItem16, StringTable.GetResourceString(464062));
            this.cellMenuItem16.Name = StringTable.GetResourceString(464062);
            this.cellMenuItem16.Click += new System.EventHandler(this.OnNumberFormatPreset6Click);
            // 
            // cellMenuItem10
            // 
            resources.ApplyResources(this.cellMenuItem10, StringTable.GetResourceString(464117));
            this.cellMenuItem10.Name = StringTable.GetResourceString(464117);
            this.cellMenuItem10.Click += new System.EventHandler(this.OnNumberFormatPreset7Click);
            // 
            // cellMenuItem11
            // 
            resources.ApplyResources(this.cellMenuItem11, StringTable.GetResourceString(464190));
            this.cellMenuItem11.Name = StringTable.GetResourceString(464190);
            this.cellMenuItem11.Click += new System.EventHandler(this.OnNumberFormatPreset8Click);
            // 
            // cellMenuItem12
            // 
            resources.ApplyResources(this.cellMenuItem12, StringTable.GetResourceString(464245));
            this.cellMenuItem12.Name = StringTable.GetResourceString(464245);
            this.cellMenuItem12.Click += new System.EventHandler(this.OnNumberFormatPreset9Click);
            // 
            // cellMenuItem13
            // 
            resources.ApplyResources(this.cellMenuItem13, StringTable.GetResourceString(464308));
            this.cellMenuItem13.Name = StringTable.GetResourceString(464308);
            this.cellMenuItem13.Click += new System.EventHandler(this.OnNumberFormatPreset10Click);
            // 
            // fontSelector
            // 
            this.fontSelector.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.fontSelector, StringTable.GetResourceString(464381));
            this.fontSelector.Name = StringTable.GetResourceString(464381);
            this.fontSelector.SelectedColor = System.Drawing.Color.Transparent;
            this.fontSelector.ColorSelected += new System.EventHandler(this.OnCellFormatClick);
            // 
            // borderSelector
            // 
            this.borderSelector.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.borderSelector, StringTable.GetResourceString(464454));
            this.borderSelector.Name = StringTable.GetResourceString(464454);
            this.borderSelector.SelectedColor = System.Drawing.Color.Transparent;
            this.borderSelector.ColorSelected += new System.EventHandler(this.OnCellStyleClick);
            // 
            // rangeSelector
            // 
            this.rangeSelector.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.rangeSelector, StringTable.GetResourceString(464527));
            this.rangeSelector.Name = StringTable.GetResourceString(464527);
            this.rangeSelector.SelectedColor = System.Drawing.Color.Transparent;
            this.rangeSelector.ColorSelected += new System.EventHandler(this.OnCellBorderClick);
            // 
            // mainToolStrip
            // 
            resources.ApplyResources(this.mainToolStrip, StringTable.GetResourceString(464586));
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newButton,
            this.saveButton,
            this.separator1,
            this.printButton,
            this.exportButton,
            this.splitMenuButton1,
            this.undoButton,
            this.separator2,
            this.splitMenuButton2,
            this.zoomInButton,
            this.zoomOutButton,
            this.separator3,
            this.refreshButton,
            this.fontSizeComboBox,
            this.statusLabel,
            this.changeNotifier,
            this.devButton1,
            this.devButton2,
            this.devButton3,
            this.filePrintButton});
            this.mainToolStrip.Name = StringTable.GetResourceString(464586);
            // 
            // newButton
            // 
            this.newButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.newButton, StringTable.GetResourceString(464621));
            this.newButton.Name = StringTable.GetResourceString(464621);
            this.newButton.Click += new System.EventHandler(this.OnPrintClicked);
            // 
            // saveButton
            // 
            this.saveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.saveButton, StringTable.GetResourceString(464662));
            this.saveButton.Name = StringTable.GetResourceString(464662);
            this.saveButton.Click += new System.EventHandler(this.OnPrintPreviewClicked);
            // 
            // separator1
            // 
            this.separator1.Name = StringTable.GetResourceString(3171);
            resources.ApplyResources(this.separator1, StringTable.GetResourceString(3171));
            // 
            // printButton
            // 
            this.printButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.printButton, StringTable.GetResourceString(464717));
            this.printButton.Name = StringTable.GetResourceString(464717);
            this.printButton.Click += new System.EventHandler(this.OnCutClicked);
            // 
            // exportButton
            // 
            this.exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.exportButton, StringTable.GetResourceString(464754));
            this.exportButton.Name = StringTable.GetResourceString(464754);
            this.exportButton.Click += new System.EventHandler(this.OnCopyClicked);
            // 
            // splitMenuButton1
            // 
            this.splitMenuButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.splitMenuButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.viewMenuItem,
            this.helpMenuItem,
            this.separator4,
            this.exitMenuItem});
            resources.ApplyResources(this.splitMenuButton1, StringTable.GetResourceString(464793));
            this.splitMenuButton1.Name = StringTable.GetResourceString(464793);
            this.splitMenuButton1.ButtonClick += new System.EventHandler(this.OnPasteClicked);
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.Name = StringTable.GetResourceString(464844);
            resources.ApplyResources(this.fileMenuItem, StringTable.GetResourceString(464844));
            this.fileMenuItem.Click += new System.EventHandler(this.OnPasteFormulasClicked);
            // 
            // editMenuItem
            // 
            this.editMenuItem.Name = StringTable.GetResourceString(464905);
            resources.ApplyResources(this.editMenuItem, StringTable.GetResourceString(464905));
            this.editMenuItem.Click += new System.EventHandler(this.OnPasteValuesClicked);
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.Name = StringTable.GetResourceString(464962);
            resources.ApplyResources(this.viewMenuItem, StringTable.GetResourceString(464962));
            this.viewMenuItem.Click += new System.EventHandler(this.OnPasteAllExceptBordersClicked);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.Name = StringTable.GetResourceString(465025);
            resources.ApplyResources(this.helpMenuItem, StringTable.GetResourceString(465025));
            this.helpMenuItem.Click += new System.EventHandler(this.OnPasteAllClicked);
            // 
            // separator4
            // 
            this.separator4.Name = StringTable.GetResourceString(465088);
            resources.ApplyResources(this.separator4, StringTable.GetResourceString(465088));
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = StringTable.GetResourceString(465125);
            resources.ApplyResources(this.exitMenuItem, StringTable.GetResourceString(465125));
            this.exitMenuItem.Click += new System.EventHandler(this.ReservedHandlerOne);
            // 
            // undoButton
            // 
            this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.undoButton, StringTable.GetResourceString(465184));
            this.undoButton.Name = StringTable.GetResourceString(465184);
            this.undoButton.Click += new System.EventHandler(this.ReservedHandlerTwo);
            // 
            // separator2
            // 
            this.separator2.Name = StringTable.GetResourceString(52339);
            resources.ApplyResources(this.separator2, StringTable.GetResourceString(52339));
            // 
            // splitMenuButton2
            // 
            this.splitMenuButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.splitMenuButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cellMenuItem1,
            this.cellMenuItem2,
            this.cellMenuItem3,
            this.cellMenuItem4,
            this.cellMenuItem5});
            resources.ApplyResources(this.splitMenuButton2, StringTable.GetResourceString(465241));
            this.splitMenuButton2.Name = StringTable.GetResourceString(465241);
            this.splitMenuButton2.ButtonClick += new System.EventHandler(this.ReservedHandlerThree);
            // 
            // cellMenuItem1
            // 
            this.cellMenuItem1.Name = StringTable.GetResourceString(465296);
            resources.ApplyResources(this.cellMenuItem1, StringTable.GetResourceString(465296));
            this.cellMenuItem1.Click += new System.EventHandler(this.ReservedHandlerFour);
            // 
            // cellMenuItem2
            // 
            this.cellMenuItem2.Name = StringTable.GetResourceString(465351);
            resources.ApplyResources(this.cellMenuItem2, StringTable.GetResourceString(465351));
            this.cellMenuItem2.Click += new System.EventHandler(this.ReservedHandlerFive);
            // 
            // cellMenuItem3
            // 
            this.cellMenuItem3.Name = StringTable.GetResourceString(465414);
            resources.ApplyResources(this.cellMenuItem3, StringTable.GetResourceString(465414));
            this.cellMenuItem3.Click += new System.EventHandler(this.ReservedHandlerSix);
            // 
            // cellMenuItem4
            // 
            this.cellMenuItem4.Name = StringTable.GetResourceString(465473);
            resources.ApplyResources(this.cellMenuItem4, StringTable.GetResourceString(465473));
            this.cellMenuItem4.Click += new System.EventHandler(this.ReservedHandlerSeven);
            // 
            // cellMenuItem5
            // 
            this.cellMenuItem5.Name = StringTable.GetResourceString(465528);
            resources.ApplyResources(this.cellMenuItem5, StringTable.GetResourceString(465528));
            this.cellMenuItem5.Click += new System.EventHandler(this.ReservedHandlerEight);
            // 
            // zoomInButton
            // 
            this.zoomInButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.zoomInButton, StringTable.GetResourceString(465583));
            this.zoomInButton.Name = StringTable.GetResourceString(465583);
            this.zoomInButton.Click += new System.EventHandler(this.OnSortAscendingClicked);
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.zoomOutButton, StringTable.GetResourceString(465640));
            this.zoomOutButton.Name = StringTable.GetResourceString(465640);
            this.zoomOutButton.Click += new System.EventHandler(this.OnSortDescendingClicked);
            // 
            // separator3
            // 
            this.separator3.Name = StringTable.GetResourceString(155775);
            resources.ApplyResources(this.separator3, StringTable.GetResourceString(155775));
            // 
            // refreshButton
            // 
            this.refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.refreshButton, StringTable.GetResourceString(465699));
            this.refreshButton.Name = StringTable.GetResourceString(465699);
            this.refreshButton.Click += new System.EventHandler(this.ReservedHandlerNine);
            // 
            // fontSizeComboBox
            // 
            resources.ApplyResources(this.fontSizeComboBox, StringTable.GetResourceString(465752));
            this.fontSizeComboBox.DropDownWidth = 56;
            this.fontSizeComboBox.Items.AddRange(new object[] {
            resources.GetString(StringTable.GetResourceString(465795)),
            resources.GetString(StringTable.GetResourceString(465850)),
            resources.GetString(StringTable.GetResourceString(465907)),
            resources.GetString(StringTable.GetResourceString(465964)),
            resources.GetString(StringTable.GetResourceString(466021))});
            this.fontSizeComboBox.Name = StringTable.GetResourceString(465752);
            this.fontSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnZoomSelectionChanged);
            this.fontSizeComboBox.Leave += new System.EventHandler(this.OnZoomComboLeave);
            this.fontSizeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnZoomKeyDown);
            this.fontSizeComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnZoomKeyPress);
            // 
            // statusLabel
            // 
            this.statusLabel.Name = StringTable.GetResourceString(182445);
            resources.ApplyResources(this.statusLabel, StringTable.GetResourceString(182445));
            // 
            // changeNotifier
            // 
            this.changeNotifier.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.changeNotifier, StringTable.GetResourceString(466078));
            this.changeNotifier.Name = StringTable.GetResourceString(466078);
            // 
            // devButton1
            // 
            this.devButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.devButton1, StringTable.GetResourceString(466139));
            this.devButton1.Name = StringTable.GetResourceString(466139);
            this.devButton1.Click += new System.EventHandler(this.OnCalculateClick);
            // 
            // devButton2
            // 
            this.devButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.devButton2, StringTable.GetResourceString(466184));
            this.devButton2.Name = StringTable.GetResourceString(466184);
            this.devButton2.Click += new System.EventHandler(this.OnCalculateFullClick);
            // 
            // devButton3
            // 
            this.devButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.devButton3, StringTable.GetResourceString(466229));
            this.devButton3.Name = StringTable.GetResourceString(466229);
            this.devButton3.Click += new System.EventHandler(this.OnCalculateFullRebuildClick);
            // 
            // filePrintButton
            // 
            this.filePrintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.filePrintButton, StringTable.GetResourceString(466274));
            this.filePrintButton.Name = StringTable.GetResourceString(466274);
            this.filePrintButton.Click += new System.EventHandler(this.OnFilePrintButtonClick);
            // 
            // fileToolStrip
            // 
            resources.ApplyResources(this.fileToolStrip, StringTable.GetResourceString(466319));
            this.fileToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewButton2,
            this.viewButton1,
            this.editSeparator,
            this.fileNewButton,
            this.fileSaveButton,
            this.fileOpenButton,
            this.devButton0,
            this.viewSeparator,
            this.escalationToolButton});
            this.fileToolStrip.Name = StringTable.GetResourceString(466319);
            // 
            // viewButton2
            // 
            resources.ApplyResources(this.viewButton2, StringTable.GetResourceString(466362));
            this.viewButton2.Name = StringTable.GetResourceString(466362);
            this.viewButton2.Click += new System.EventHandler(this.OnViewButton2Click);
            // 
            // viewButton1
            // 
            resources.ApplyResources(this.viewButton1, StringTable.GetResourceString(466427));
            this.viewButton1.Name = StringTable.GetResourceString(466427);
            this.viewButton1.Click += new System.EventHandler(this.OnViewButton1Click);
            // 
            // editSeparator
            // 
            this.editSeparator.Name = StringTable.GetResourceString(279633);
            resources.ApplyResources(this.editSeparator, StringTable.GetResourceString(279633));
            // 
            // fileNewButton
            // 
            this.fileNewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.fileNewButton, StringTable.GetResourceString(466494));
            this.fileNewButton.Name = StringTable.GetResourceString(466494);
            this.fileNewButton.Click += new System.EventHandler(this.OnFileNewButtonClick);
            // 
            // fileSaveButton
            // 
            this.fileSaveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.fileSaveButton, StringTable.GetResourceString(466549));
            this.fileSaveButton.Name = StringTable.GetResourceString(466549);
            this.fileSaveButton.Click += new System.EventHandler(this.OnFileSaveButtonClick);
            // 
            // fileOpenButton
            // 
            this.fileOpenButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.fileOpenButton, StringTable.GetResourceString(466618));
            this.fileOpenButton.Name = StringTable.GetResourceString(466618);
            this.fileOpenButton.Click += new System.EventHandler(this.OnFileOpenButtonClick);
            // 
            // devButton0
            // 
            this.devButton0.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.devButton0, StringTable.GetResourceString(466673));
            this.devButton0.Name = StringTable.GetResourceString(466673);
            this.devButton0.Click += new System.EventHandler(this.OnDevButton0Click);
            // 
            // viewSeparator
            // 
            this.viewSeparator.Name = StringTable.GetResourceString(250931);
            resources.ApplyResources(this.viewSeparator, StringTable.GetResourceString(250931));
            // 
            // escalationToolButton
            // 
            this.escalationToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.escalationToolButton, StringTable.GetResourceString(466744));
            this.escalationToolButton.Name = StringTable.GetResourceString(466744);
            this.escalationToolButton.Click += new System.EventHandler(this.PromptAddEscalationFactor);
            // 
            // cellMenuItem14
            // 
            this.cellMenuItem14.Name = StringTable.GetResourceString(466827);
            resources.ApplyResources(this.cellMenuItem14, StringTable.GetResourceString(466827));
            // 
            // SpreadsheetPanel
            // 
            this.Controls.Add(this.toolStripContainer);
            this.Name = StringTable.GetResourceString(466868);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.editToolStrip.ResumeLayout(false);
            this.editToolStrip.PerformLayout();
            this.secondaryToolStrip.ResumeLayout(false);
            this.secondaryToolStrip.PerformLayout();
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.fileToolStrip.ResumeLayout(false);
            this.fileToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
