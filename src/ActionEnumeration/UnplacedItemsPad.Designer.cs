namespace ActionEnumeration {
    using System.ComponentModel;
    using System.Windows.Forms;
    using Tordaza.Windows.Forms;

    public sealed partial class UnplacedItemsPad : System.Windows.Forms.UserControl, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl {

private void InitializeComponent() {
this.components = new System.ComponentModel.Container();
System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnplacedItemsPad));
this.itemList = new Tordaza.Windows.Forms.ClvListView();
this.itemContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
this.clearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
this.firstSeparator = new System.Windows.Forms.ToolStripSeparator();
this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
this.fixMenuItem = new System.Windows.Forms.ToolStripMenuItem();
this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
this.mainToolStrip = new System.Windows.Forms.ToolStrip();
this.helpButton = new System.Windows.Forms.ToolStripButton();
this.autoPlaceButton = new System.Windows.Forms.ToolStripButton();
this.ignoreButton = new System.Windows.Forms.ToolStripButton();
this.sixthSeparator = new System.Windows.Forms.ToolStripSeparator();
this.applyFixButton = new System.Windows.Forms.ToolStripButton();
this.autoFixResolveButton = new System.Windows.Forms.ToolStripButton();
this.autoFixLinksButton = new System.Windows.Forms.ToolStripButton();
this.seventhSeparator = new System.Windows.Forms.ToolStripSeparator();
this.addButton = new System.Windows.Forms.ToolStripButton();
this.secondSeparator = new System.Windows.Forms.ToolStripSeparator();
this.editButton = new System.Windows.Forms.ToolStripButton();
this.thirdSeparator = new System.Windows.Forms.ToolStripSeparator();
this.printButton = new System.Windows.Forms.ToolStripButton();
this.exportButton = new System.Windows.Forms.ToolStripButton();
this.copyButton = new System.Windows.Forms.ToolStripButton();
this.fourthSeparator = new System.Windows.Forms.ToolStripSeparator();
this.zoomComboBox = new System.Windows.Forms.ToolStripComboBox();
this.undoButton = new System.Windows.Forms.ToolStripButton();
this.eighthSeparator = new System.Windows.Forms.ToolStripSeparator();
this.deleteButton = new System.Windows.Forms.ToolStripButton();
this.ninthSeparator = new System.Windows.Forms.ToolStripSeparator();
this.pasteButton = new System.Windows.Forms.ToolStripButton();
this.fifthSeparator = new System.Windows.Forms.ToolStripSeparator();
this.templateButton = new System.Windows.Forms.ToolStripButton();
this.searchBox = new PadSearchBox();
this.itemContextMenu.SuspendLayout();
this.mainToolStrip.SuspendLayout();
this.SuspendLayout();
// 
// itemList
// 
this.itemList.AllowDrop = true;
this.itemList.AllowMultiColumnSort = true;
this.itemList.AllowMultiSelect = true;
this.itemList.DefaultItemHeight = 40;
resources.ApplyResources(this.itemList, "TreeListView");
this.itemList.HideSelection = false;
this.itemList.ItemContextMenuStrip = this.itemContextMenu;
this.itemList.Name = "TreeListView";
this.itemList.NonReorderableColumnsFromLeft = 1;
this.itemList.ShowPlusMinus = true;
this.itemList.ShowRootTreeLines = true;
this.itemList.ShowTreeLines = true;
this.itemList.UseDndTristate = true;
this.itemList.VerticalScrollBarValue = 0;
this.itemList.SelectedItemsChanged += new System.EventHandler(this.HandleSelectionChanged);
this.itemList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.RelayItemDrag);
this.itemList.DragDrop += new System.Windows.Forms.DragEventHandler(this.RelayDragDrop);
this.itemList.DragEnter += new System.Windows.Forms.DragEventHandler(this.RelayDragEnter);
this.itemList.DragOver += new System.Windows.Forms.DragEventHandler(this.RelayDragOver);
this.itemList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
this.itemList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HandleMouseDown);
// 
// itemContextMenu
// 
this.itemContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
this.clearMenuItem,
this.firstSeparator,
this.viewMenuItem,
this.fixMenuItem,
this.toolsMenuItem});
this.itemContextMenu.Name = "functionEditorBaseContextMenu";
resources.ApplyResources(this.itemContextMenu, "functionEditorBaseContextMenu");
this.itemContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
// 
// clearMenuItem
// 
this.clearMenuItem.Name = "menuItemNew";
resources.ApplyResources(this.clearMenuItem, "menuItemNew");
this.clearMenuItem.Click += new System.EventHandler(this.OnClearAllClick);
// 
// firstSeparator
// 
this.firstSeparator.Name = "toolStripSeparator5";
resources.ApplyResources(this.firstSeparator, "toolStripSeparator5");
// 
// viewMenuItem
// 
resources.ApplyResources(this.viewMenuItem, "menuItemShowReferences");
this.viewMenuItem.Name = "menuItemShowReferences";
this.viewMenuItem.Tag = "hide menu item";
this.viewMenuItem.Click += new System.EventHandler(this.OnViewMenuItemClick);
// 
// fixMenuItem
// 
this.fixMenuItem.Name = "menuItemSelectReferences";
resources.ApplyResources(this.fixMenuItem, "menuItemSelectReferences");
this.fixMenuItem.Click += new System.EventHandler(this.OnEditTypesClick);
// 
// toolsMenuItem
// 
this.toolsMenuItem.Name = "menuItemEvaluationOrder";
resources.ApplyResources(this.toolsMenuItem, "menuItemEvaluationOrder");
this.toolsMenuItem.Click += new System.EventHandler(this.OnToolsMenuItemClick);
// 
// mainToolStrip
// 
this.mainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
this.helpButton,
this.autoPlaceButton,
this.ignoreButton,
this.sixthSeparator,
this.applyFixButton,
this.autoFixResolveButton,
this.autoFixLinksButton,
this.seventhSeparator,
this.addButton,
this.secondSeparator,
this.editButton,
this.thirdSeparator,
this.printButton,
this.exportButton,
this.copyButton,
this.fourthSeparator,
this.zoomComboBox,
this.undoButton,
this.eighthSeparator,
this.deleteButton,
this.ninthSeparator,
this.pasteButton,
this.fifthSeparator,
this.templateButton});
this.mainToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
resources.ApplyResources(this.mainToolStrip, "functionEditorBaseToolStrip");
this.mainToolStrip.Name = "functionEditorBaseToolStrip";
// 
// helpButton
// 
this.helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
this.helpButton.DoubleClickEnabled = true;
resources.ApplyResources(this.helpButton, "menuItemNew1");
this.helpButton.Name = "menuItemNew1";
this.helpButton.Tag = "New";
this.helpButton.Click += new System.EventHandler(this.OnOpenFilesClick);
// 
// autoPlaceButton
// 
this.autoPlaceButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
this.autoPlaceButton.DoubleClickEnabled = true;
resources.ApplyResources(this.autoPlaceButton, "menuItemCopy1");
this.autoPlaceButton.Name = "menuItemCopy1";
this.autoPlaceButton.Tag = "Copy";
this.autoPlaceButton.Click += new System.EventHandler(this.OnOpenFileClick);
// 
// ignoreButton
// 
this.ignoreButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.ignoreButton, "menuItemRemove1");
this.ignoreButton.Name = "menuItemRemove1";
this.ignoreButton.Tag = "Remove";
this.ignoreButton.Click += new System.EventHandler(this.OnExportClick);
// 
// sixthSeparator
// 
this.sixthSeparator.Name = "toolStripSeparator2";
resources.ApplyResources(this.sixthSeparator, "toolStripSeparator2");
// 
// applyFixButton
// 
this.applyFixButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.applyFixButton, "menuItemMoveDiagramUp");
this.applyFixButton.Name = "menuItemMoveDiagramUp";
this.applyFixButton.Tag = "Move up";
this.applyFixButton.Click += new System.EventHandler(this.OnApplyFixClick);
// 
// autoFixResolveButton
// 
resources.ApplyResources(this.autoFixResolveButton, "menuItemMoveDiagramDown");
this.autoFixResolveButton.Name = "menuItemMoveDiagramDown";
this.autoFixResolveButton.Tag = "Move down";
this.autoFixResolveButton.Click += new System.EventHandler(this.ToggleAutoFixLookupResolvingErrors);
// 
// autoFixLinksButton
// 
resources.ApplyResources(this.autoFixLinksButton, "toolStripButton1");
this.autoFixLinksButton.Name = "toolStripButton1";
this.autoFixLinksButton.Tag = "Move away";
this.autoFixLinksButton.Click += new System.EventHandler(this.ToggleAutoFixMissingLinks);
// 
// seventhSeparator
// 
this.seventhSeparator.Name = "toolStripSeparator12";
resources.ApplyResources(this.seventhSeparator, "toolStripSeparator12");
// 
// addButton
// 
this.addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.addButton, "rColorButton");
this.addButton.Name = "rColorButton";
this.addButton.Tag = "Set color";
this.addButton.Click += new System.EventHandler(this.OnAddGroupClicked);
// 
// secondSeparator
// 
this.secondSeparator.Name = "toolStripSeparator11";
resources.ApplyResources(this.secondSeparator, "toolStripSeparator11");
// 
// editButton
// 
this.editButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.editButton, "toolStripButton4");
this.editButton.Name = "toolStripButton4";
this.editButton.Tag = "Expand all";
this.editButton.Click += new System.EventHandler(this.OnAddNewItemClick);
// 
// thirdSeparator
// 
this.thirdSeparator.Name = "toolStripSeparator6";
resources.ApplyResources(this.thirdSeparator, "toolStripSeparator6");
// 
// printButton
// 
this.printButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.printButton, "btnPrint");
this.printButton.Name = "btnPrint";
this.printButton.Tag = "Print";
this.printButton.Click += new System.EventHandler(this.OnPrintClick);
// 
// exportButton
// 
this.exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.exportButton, "btnImage");
this.exportButton.Name = "btnImage";
this.exportButton.Tag = "Copy to clipboard";
this.exportButton.Click += new System.EventHandler(this.OnExportClick);
// 
// copyButton
// 
this.copyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.copyButton, "functionEditorBaseCopyToClipboardAs");
this.copyButton.Name = "functionEditorBaseCopyToClipboardAs";
this.copyButton.Tag = "Copy all to clipboard";
this.copyButton.Click += new System.EventHandler(this.OnCopyButtonClick);
// 
// fourthSeparator
// 
this.fourthSeparator.Name = "toolStripSeparator4";
resources.ApplyResources(this.fourthSeparator, "toolStripSeparator4");
// 
// zoomComboBox
// 
this.zoomComboBox.Name = "zoomComboBox";
resources.ApplyResources(this.zoomComboBox, "zoomComboBox");
this.zoomComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnZoomComboBoxKeyDown);
// 
// undoButton
// 
this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.undoButton, "menuItemImportRFTA");
this.undoButton.Name = "menuItemImportRFTA";
this.undoButton.Tag = "Transfer";
this.undoButton.Click += new System.EventHandler(this.OnUndoButtonClick);
// 
// eighthSeparator
// 
this.eighthSeparator.Name = "toolStripSeparator8";
resources.ApplyResources(this.eighthSeparator, "toolStripSeparator8");
// 
// deleteButton
// 
this.deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.deleteButton, "menuItemImportFMEA");
this.deleteButton.Name = "menuItemImportFMEA";
this.deleteButton.Tag = "Transfer with FMEA";
this.deleteButton.Click += new System.EventHandler(this.OnRemoveSelectedClick);
// 
// ninthSeparator
// 
this.ninthSeparator.Name = "toolStripSeparator7";
resources.ApplyResources(this.ninthSeparator, "toolStripSeparator7");
// 
// pasteButton
// 
this.pasteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.pasteButton, "menuItemViewTable");
this.pasteButton.Name = "menuItemViewTable";
this.pasteButton.Tag = "View table";
this.pasteButton.Click += new System.EventHandler(this.OnClearAllClick);
// 
// fifthSeparator
// 
this.fifthSeparator.Name = "toolStripSeparator1";
resources.ApplyResources(this.fifthSeparator, "toolStripSeparator1");
// 
// templateButton
// 
this.templateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(this.templateButton, "toolStripButton7");
this.templateButton.Name = "toolStripButton7";
this.templateButton.Tag = "Edit external analytical task";
this.templateButton.Click += new System.EventHandler(this.OnTemplateButtonClick);
// 
// searchBox
// 
resources.ApplyResources(this.searchBox, "rectangleEditor1");
this.searchBox.Name = "rectangleEditor1";
// 
// UnplacedItemsPad
// 
this.Controls.Add(this.itemList);
this.Controls.Add(this.mainToolStrip);
this.Controls.Add(this.searchBox);
this.Name = "FunctionEditor";
resources.ApplyResources(this, "$this");
this.Leave += new System.EventHandler(this.OnCommitEditRequested);
this.itemContextMenu.ResumeLayout(false);
this.mainToolStrip.ResumeLayout(false);
this.mainToolStrip.PerformLayout();
this.ResumeLayout(false);
this.PerformLayout();
}
    }
}
