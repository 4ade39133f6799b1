/*
 * Builds the form's entire interface in one method: a menu bar with seven top-level menus and
 * nested drop-downs, a 24-item toolbar, two colored label panels, a preview control and a
 * five-item status strip. Most clickable items are subscribed to handler methods of the form.
 * InitializeComponents constructs every item first, suspends layout on each container, configures
 * and parents the items menu by menu, and resumes layout only at the end, so the form lays out
 * once. Text, images, sizes and placement are pulled from the form's resources by key rather than
 * written here. Several handlers serve both a menu entry and a toolbar button.
 */
using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class MainForm2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must finish before any code reads the menu, toolbar or status fields, because each field
		/// is null until its constructor call below runs. A second call would build a fresh set of
		/// items and add the new placeholder, preview control and status strip to the form next to
		/// the first ones, because nothing here clears Controls.
		/// </summary>
		private void InitializeComponents()
		{
			// Holds components that are not child controls. The context menu strip is created with
			// this container as its owner, so disposing the container also disposes that menu.
			this.components = new System.ComponentModel.Container();
			// Reads the resources compiled for MainForm2 for the current UI culture, falling back
			// to the neutral resources when a culture has no value. Each ApplyResources call below
			// uses reflection to copy every entry stored as key.PropertyName onto the given
			// object. A property set earlier in this method is therefore overwritten if the
			// resources also hold it, while one set afterwards wins.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
			// Every item is constructed before any is configured or parented, so each AddRange
			// further down receives live objects. Moving a constructor below the AddRange that
			// names its field would put a null entry into that array.
			this.menuStrip = new MenuStrip();
			this.fileMenu = new ToolStripMenuItem();
			this.newFileMenuItem = new ToolStripMenuItem();
			this.fileSeparator1 = new ToolStripSeparator();
			this.openRecentMenuItem = new ToolStripMenuItem();
			this.openMenuItem = new ToolStripMenuItem();
			this.openAsTemplateMenuItem = new ToolStripMenuItem();
			this.fileSeparator2 = new ToolStripSeparator();
			this.saveMenuItem = new ToolStripMenuItem();
			this.saveAsMenuItem = new ToolStripMenuItem();
			this.saveToMenuItem = new ToolStripMenuItem();
			this.saveViewToSnapshotMenuItem = new ToolStripMenuItem();
			this.fileSeparator3 = new ToolStripSeparator();
			this.importMenuItem = new ToolStripMenuItem();
			this.exportToExcelMenuItem = new ToolStripMenuItem();
			this.exportAsPdfMenuItem = new ToolStripMenuItem();
			this.compressFilesMenuItem = new ToolStripMenuItem();
			this.fileSeparator4 = new ToolStripSeparator();
			this.viewEmailsMenuItem = new ToolStripMenuItem();
			this.forwardEmailMenuItem = new ToolStripMenuItem();
			this.debugMenuItem = new ToolStripMenuItem();
			this.fileSeparator5 = new ToolStripSeparator();
			this.settingsMenuItem = new ToolStripMenuItem();
			this.refreshDockableMenuItem = new ToolStripMenuItem();
			this.activateDockableMenuItem = new ToolStripMenuItem();
			this.resetDockableMenuItem = new ToolStripMenuItem();
			this.fileSeparator6 = new ToolStripSeparator();
			this.greenLimitsTableMenuItem = new ToolStripMenuItem();
			this.greenLimitsMenuItem2 = new ToolStripMenuItem();
			this.fileSeparator7 = new ToolStripSeparator();
			this.exitMenuItem = new ToolStripMenuItem();
			this.editTopMenu = new ToolStripMenuItem();
			this.copyAndPasteMenuItem = new ToolStripMenuItem();
			this.copyInsertToLastRowMenuItem = new ToolStripMenuItem();
			this.copyFirstRowToFilterMenuItem = new ToolStripMenuItem();
			this.pasteFilterToStep2MenuItem = new ToolStripMenuItem();
			this.pasteFilterToStep3MenuItem = new ToolStripMenuItem();
			this.copyRequestToClipboardMenuItem = new ToolStripMenuItem();
			this.copyRequestParameterStep3MenuItem = new ToolStripMenuItem();
			this.copyRequestParameterAllStepsMenuItem = new ToolStripMenuItem();
			this.copyRequestParameterToFilterMenuItem = new ToolStripMenuItem();
			this.editSeparator1 = new ToolStripSeparator();
			this.columnWidthMenuItem = new ToolStripMenuItem();
			this.originalMenuItem = new ToolStripMenuItem();
			this.thickBorderBottomMenuItem = new ToolStripMenuItem();
			this.thickBorderLeftMenuItem = new ToolStripMenuItem();
			this.thickBorderRightMenuItem = new ToolStripMenuItem();
			this.thickBorderTopMenuItem = new ToolStripMenuItem();
			this.cellsMenuItem = new ToolStripMenuItem();
			this.fitValuesMenuItem = new ToolStripMenuItem();
			this.replaceAllOccurrencesMenuItem = new ToolStripMenuItem();
			this.flashFillMenuItem = new ToolStripMenuItem();
			this.editSeparator2 = new ToolStripSeparator();
			this.tableMenuItem = new ToolStripMenuItem();
			this.sortMultipleMenuItem = new ToolStripMenuItem();
			this.unselectLockedRowsMenuItem = new ToolStripMenuItem();
			this.unselectEmptyRowsMenuItem = new ToolStripMenuItem();
			this.selectEmptyCellsMenuItem = new ToolStripMenuItem();
			this.removeBarsMenuItem = new ToolStripMenuItem();
			this.removeSelectedBarsMenuItem = new ToolStripMenuItem();
			this.freezePaneMenuItem = new ToolStripMenuItem();
			this.unfreezePaneMenuItem = new ToolStripMenuItem();
			this.increaseInfoColumnsMenuItem = new ToolStripMenuItem();
			this.decreaseInfoColumnsMenuItem = new ToolStripMenuItem();
			this.increaseLastColumnMenuItem = new ToolStripMenuItem();
			this.increaseAllColumnsMenuItem = new ToolStripMenuItem();
			this.editSeparator3 = new ToolStripSeparator();
			this.showNext10ColumnsMenuItem = new ToolStripMenuItem();
			this.collapseRight10ColumnsMenuItem = new ToolStripMenuItem();
			this.editSeparator4 = new ToolStripSeparator();
			this.guidedTourMenuItem = new ToolStripMenuItem();
			this.violationCubeMenuItem = new ToolStripMenuItem();
			this.unitTestingMenuItem = new ToolStripMenuItem();
			this.miscellaneousMenuItem = new ToolStripMenuItem();
			// CommandItem is a type of this program. Its instances go into the same ToolStripItem
			// arrays and expose Name, Tag and Click like the standard entries, so it must derive
			// from ToolStripItem. Nine fields in this method use it, all of them inside the third
			// top-level menu.
			this.openToStep1MenuItem = new CommandItem();
			this.openToStep2MenuItem = new CommandItem();
			this.miscSeparator1 = new ToolStripSeparator();
			this.goToRelatedItem = new ToolStripMenuItem();
			this.miscSeparator2 = new ToolStripSeparator();
			this.editInPlaceItem = new ToolStripMenuItem();
			this.editInPopUpItem = new ToolStripMenuItem();
			this.editAllInGroupItem = new ToolStripMenuItem();
			this.miscSeparator3 = new ToolStripSeparator();
			this.newItem = new CommandItem();
			this.uploadFromServerMenuItem = new ToolStripMenuItem();
			this.consolidateUploadsMenuItem = new ToolStripMenuItem();
			this.variant50MenuItem = new ToolStripMenuItem();
			this.variant50ExtendedMenuItem = new ToolStripMenuItem();
			this.variant111MenuItem = new ToolStripMenuItem();
			this.variant111ExtendedMenuItem = new ToolStripMenuItem();
			this.variant311MenuItem = new ToolStripMenuItem();
			this.variant311ExtendedMenuItem = new ToolStripMenuItem();
			this.variant501MenuItem = new ToolStripMenuItem();
			this.variant501ExtendedMenuItem = new ToolStripMenuItem();
			this.variant502MenuItem = new ToolStripMenuItem();
			this.variant502ExtendedMenuItem = new ToolStripMenuItem();
			this.variant502MultipleMenuItem = new ToolStripMenuItem();
			this.variant502ExtendedMultipleMenuItem = new ToolStripMenuItem();
			this.variant503FutureReviewsMenuItem = new ToolStripMenuItem();
			this.variant503MenuItem = new ToolStripMenuItem();
			this.variant503ExtendedMenuItem = new ToolStripMenuItem();
			this.variant504MenuItem = new ToolStripMenuItem();
			this.variant505MenuItem = new ToolStripMenuItem();
			this.variant502TraditionalMenuItem = new ToolStripMenuItem();
			this.variant506MenuItem = new ToolStripMenuItem();
			this.deleteItem = new CommandItem();
			this.uploadActionItemsCostMenuItem = new ToolStripMenuItem();
			this.changeOrderItem = new ToolStripMenuItem();
			this.groupByMenuItem = new ToolStripMenuItem();
			this.miscSeparator4 = new ToolStripSeparator();
			this.imagesMenuItem = new ToolStripMenuItem();
			this.pptMenuItem = new ToolStripMenuItem();
			this.insertExcelChartMenuItem = new ToolStripMenuItem();
			this.downloadGraphMenuItem = new ToolStripMenuItem();
			this.miscSeparator5 = new ToolStripSeparator();
			this.variant507MenuItem = new ToolStripMenuItem();
			this.variant507FactsMenuItem = new ToolStripMenuItem();
			this.variant507Facts0MenuItem = new ToolStripMenuItem();
			this.miscSeparator6 = new ToolStripSeparator();
			this.saveAsImageMenuItem = new ToolStripMenuItem();
			this.miscSeparator7 = new ToolStripSeparator();
			this.importStep2MenuItem = new CommandItem();
			this.importSupplierMenuItem = new CommandItem();
			this.importFilesMenuItem = new CommandItem();
			this.importFilesMenuItem2 = new CommandItem();
			this.importFilesMenuItem3 = new CommandItem();
			this.addLocalHazardMenuItem = new ToolStripMenuItem();
			this.miscSeparator8 = new ToolStripSeparator();
			this.convertShortNumberMenuItem = new ToolStripMenuItem();
			this.convertShortNumberMenuItem2 = new ToolStripMenuItem();
			this.miscSeparator9 = new ToolStripSeparator();
			this.generateReportMenuItem = new ToolStripMenuItem();
			this.miscSeparator10 = new ToolStripSeparator();
			this.delete5RowsMenuItem = new ToolStripMenuItem();
			this.insert5RowsMenuItem = new ToolStripMenuItem();
			this.miscSeparator11 = new ToolStripSeparator();
			this.temporaryMenuItem = new ToolStripMenuItem();
			this.miscSeparator12 = new ToolStripSeparator();
			this.addFilterMenuItem = new ToolStripMenuItem();
			this.miscSeparator13 = new ToolStripSeparator();
			this.searchAndReplaceMenuItem = new ToolStripMenuItem();
			this.searchAndReplaceAllMenuItem = new ToolStripMenuItem();
			this.searchAndReplaceSelectionMenuItem = new ToolStripMenuItem();
			this.startDragMenuItem = new ToolStripMenuItem();
			this.toFormat16MenuItem = new ToolStripMenuItem();
			this.toFormat8MenuItem = new ToolStripMenuItem();
			this.toFormat5MenuItem = new ToolStripMenuItem();
			this.renameWorksheetsMenuItem = new ToolStripMenuItem();
			this.copyColumnValuesMenu = new ToolStripMenuItem();
			this.copyOToQ1MenuItem = new ToolStripMenuItem();
			this.copyOToQ2MenuItem = new ToolStripMenuItem();
			this.copyOToQ3MenuItem = new ToolStripMenuItem();
			this.copyOToQ4MenuItem = new ToolStripMenuItem();
			this.copyOToQ5MenuItem = new ToolStripMenuItem();
			this.copyOToQ6MenuItem = new ToolStripMenuItem();
			this.copyOToQ7MenuItem = new ToolStripMenuItem();
			this.copySeparator1 = new ToolStripSeparator();
			this.copyOToQ1SummaryMenuItem = new ToolStripMenuItem();
			this.copyOToQ2SummaryMenuItem = new ToolStripMenuItem();
			this.copySeparator2 = new ToolStripSeparator();
			this.copyAndConvertMenuItem = new ToolStripMenuItem();
			this.pasteValueToStep3MenuItem = new ToolStripMenuItem();
			this.convertSeparator1 = new ToolStripSeparator();
			this.pasteGrayScaleToStep3MenuItem = new ToolStripMenuItem();
			this.pasteSpecialMenuItem = new ToolStripMenuItem();
			this.convertSeparator2 = new ToolStripSeparator();
			this.pasteValueToStep2MenuItem = new ToolStripMenuItem();
			this.pasteValuesToFilterMenuItem = new ToolStripMenuItem();
			this.convertSeparator3 = new ToolStripSeparator();
			this.pasteValuesToFilterGreyMenuItem = new ToolStripMenuItem();
			this.copySeparator3 = new ToolStripSeparator();
			this.insertScriptMenuItem = new ToolStripMenuItem();
			this.copySeparator4 = new ToolStripSeparator();
			this.downloadTestFileMenuItem = new ToolStripMenuItem();
			this.copySeparator5 = new ToolStripSeparator();
			this.createCalibrationTableMenuItem = new ToolStripMenuItem();
			this.variant510CalibrationMenuItem = new ToolStripMenuItem();
			this.variant510CalibrationExtendedMenuItem = new ToolStripMenuItem();
			this.miscellaneousMenu = new ToolStripMenuItem();
			this.settingsMenu = new ToolStripMenuItem();
			this.noRoundingMenuItem = new ToolStripMenuItem();
			this.roundOneMoreMenuItem = new ToolStripMenuItem();
			this.roundInsideMenuItem = new ToolStripMenuItem();
			this.additionalRoundingMenuItem = new ToolStripMenuItem();
			this.additionalRounding2MenuItem = new ToolStripMenuItem();
			this.disableGreenLimitsMenuItem = new ToolStripMenuItem();
			this.disableExperimentalMenuItem = new ToolStripMenuItem();
			this.useEffectScoreMenuItem = new ToolStripMenuItem();
			this.deactivatePortfolioCodeMenuItem = new ToolStripMenuItem();
			this.useLatestLoggerExcelMenuItem = new ToolStripMenuItem();
			this.useLatestLoggerUploadMenuItem = new ToolStripMenuItem();
			this.noUniqueColorMenuItem = new ToolStripMenuItem();
			this.noWarningsMenuItem = new ToolStripMenuItem();
			this.useUserValues1MenuItem = new ToolStripMenuItem();
			this.useUserValues2MenuItem = new ToolStripMenuItem();
			this.settingsSeparator1 = new ToolStripSeparator();
			this.useDatabaseMenuItem = new ToolStripMenuItem();
			this.useRawMeasurementsMenuItem = new ToolStripMenuItem();
			this.settingsSeparator2 = new ToolStripSeparator();
			this.additionalFunctionality1MenuItem = new ToolStripMenuItem();
			this.additionalFunctionality2MenuItem = new ToolStripMenuItem();
			this.backupSeparator = new ToolStripSeparator();
			this.backMenuItem = new ToolStripMenuItem();
			this.forwardMenuItem = new ToolStripMenuItem();
			this.miscellaneousSeparator = new ToolStripSeparator();
			this.superscriptMenuItem = new ToolStripMenuItem();
			this.editMenu = new ToolStripMenuItem();
			this.consoleLogMenuItem = new ToolStripMenuItem();
			this.clearAutosaveTimingsMenuItem = new ToolStripMenuItem();
			this.showBackgroundImageMenuItem = new ToolStripMenuItem();
			this.toolsMenuItem = new ToolStripMenuItem();
			this.toolsSeparator1 = new ToolStripSeparator();
			this.showAbandonedFilesMenuItem = new ToolStripMenuItem();
			this.toolsSeparator2 = new ToolStripSeparator();
			this.autosaveMenuItem = new ToolStripMenuItem();
			this.useGermanLanguageMenuItem = new ToolStripMenuItem();
			this.autosave1MenuItem = new ToolStripMenuItem();
			this.autosave2MenuItem = new ToolStripMenuItem();
			this.autosaveSeparator1 = new ToolStripSeparator();
			this.autosaveLoadMenuItem = new ToolStripMenuItem();
			this.clearAutosaveMenuItem = new ToolStripMenuItem();
			this.autosaveSeparator2 = new ToolStripSeparator();
			this.obsoleteMenuItem = new ToolStripMenuItem();
			this.manualSaveMenuItem = new ToolStripMenuItem();
			this.toolsSeparator3 = new ToolStripSeparator();
			this.noGraphUpdateMenuItem = new ToolStripMenuItem();
			this.toolsSeparator4 = new ToolStripSeparator();
			this.useSmartCeMenuItem = new ToolStripMenuItem();
			this.categorizationMenu = new ToolStripMenuItem();
			this.classifyGraySamplesMenuItem = new ToolStripMenuItem();
			this.classifyOnlyGreySamplesMenuItem = new ToolStripMenuItem();
			this.prepareTextMenuItem = new ToolStripMenuItem();
			this.mostLenientMenuItem = new ToolStripMenuItem();
			this.categorizationSeparator1 = new ToolStripSeparator();
			this.lenientMenuItem = new ToolStripMenuItem();
			this.categorizationSeparator2 = new ToolStripSeparator();
			this.strictMenuItem = new ToolStripMenuItem();
			this.mostStrictMenuItem = new ToolStripMenuItem();
			this.categorizationSeparator3 = new ToolStripSeparator();
			this.scoreMenuItem = new ToolStripMenuItem();
			this.rnd1MenuItem = new ToolStripMenuItem();
			this.scoreSeparator1 = new ToolStripSeparator();
			this.vrnd1MenuItem = new ToolStripMenuItem();
			this.scoreSeparator2 = new ToolStripSeparator();
			this.isvbRnd1MenuItem = new ToolStripMenuItem();
			this.scoreSeparator3 = new ToolStripSeparator();
			this.sortOnlyRnd1MenuItem = new ToolStripMenuItem();
			this.tInclSortRnd1MenuItem = new ToolStripMenuItem();
			this.scoreSeparator4 = new ToolStripSeparator();
			this.rnd1MenuItem2 = new ToolStripMenuItem();
			this.scoreSeparator5 = new ToolStripSeparator();
			this.isvbRnd0MenuItem = new ToolStripMenuItem();
			this.tWithoutSortRnd0MenuItem = new ToolStripMenuItem();
			this.scoreSeparator6 = new ToolStripSeparator();
			this.tInclSortRnd0MenuItem = new ToolStripMenuItem();
			this.rnd0MenuItem = new ToolStripMenuItem();
			this.scoreMappingRnd0MenuItem = new ToolStripMenuItem();
			this.scoreSeparator7 = new ToolStripSeparator();
			this.rescaleScoreMenuItem = new ToolStripMenuItem();
			this.categorizationSeparator4 = new ToolStripSeparator();
			this.apgMenuItem = new ToolStripMenuItem();
			this.varianceMonitoringMenuItem = new ToolStripMenuItem();
			this.categorizationSeparator5 = new ToolStripSeparator();
			this.extraCategorizationMenuItem = new ToolStripMenuItem();
			this.statsBridgeMenuItem = new ToolStripMenuItem();
			// The toolbar is constructed here but is parented to the spreadsheet placeholder
			// panel, not to the form. The menu bar and the two colored panels are parented the
			// same way.
			this.mainToolStrip = new ToolStrip();
			this.offlineStoreButton = new ToolStripSplitButton();
			this.newFileButton = new ToolStripButton();
			this.openButton = new ToolStripButton();
			this.saveButton = new ToolStripButton();
			this.toolButton1 = new ToolStripButton();
			this.focusButton = new ToolStripButton();
			this.undoButton = new ToolStripButton();
			this.redoButton = new ToolStripButton();
			this.backButton = new ToolStripSplitButton();
			this.forwardButton = new ToolStripSplitButton();
			this.importSupplierButton = new ToolStripButton();
			this.importFilesButton = new ToolStripButton();
			this.toolButton16 = new ToolStripButton();
			this.toolButton21 = new ToolStripButton();
			this.toolButton22 = new ToolStripButton();
			this.splitButton3 = new ToolStripSplitButton();
			this.splitButton5 = new ToolStripSplitButton();
			// A ToolStripTextBox hosts a real TextBox inside the toolbar. Unlike the buttons
			// around it, it can take keyboard focus and raise key events.
			this.searchTextBox = new ToolStripTextBox();
			this.toolbarSeparator = new ToolStripSeparator();
			this.noRoundingButton = new ToolStripButton();
			this.findFormulaInSheetButton = new ToolStripButton();
			this.toolButton3 = new ToolStripButton();
			this.toolButton24 = new ToolStripButton();
			this.findFormulaInWorkbookButton = new ToolStripButton();
			// Despite its name, this panel is a working container: it receives the green and
			// yellow panels, the toolbar and the menu bar. Whatever size, docking or anchoring it
			// has comes from the spreadsheetControlPlaceholder resource key.
			this.spreadsheetPlaceholder = new Panel();
			this.greenPanel = new Panel();
			this.greenLabel = new Label();
			this.yellowPanel = new Panel();
			this.yellowLabel = new Label();
			// PreviewControl is a type of this program that must implement ISupportInitialize. The
			// BeginInit and EndInit casts around its setup would otherwise throw
			// InvalidCastException at run time.
			this.previewControl = new PreviewControl();
			this.statusStrip = new StatusStrip();
			this.statusLabel = new ToolStripStatusLabel();
			this.selectionStatusLabel = new ToolStripStatusLabel();
			this.springStatusLabel = new ToolStripStatusLabel();
			this.updateStatusLabel = new ToolStripStatusLabel();
			this.progressBar = new ToolStripProgressBar();
			// Passing the container makes this context menu a component owned by it. Its lifetime
			// is therefore tied to the form's component container, not to any Controls collection.
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			// Layout is suspended on each container before children are added or sized, so the
			// many AddRange and ApplyResources calls below only queue layout requests instead of
			// each triggering a pass. SuspendLayout calls nest, so every one here needs its
			// ResumeLayout at the end of the method, or that container stays frozen and never
			// repositions its children.
			this.menuStrip.SuspendLayout();
			this.mainToolStrip.SuspendLayout();
			this.spreadsheetPlaceholder.SuspendLayout();
			this.greenPanel.SuspendLayout();
			this.yellowPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.previewControl)).BeginInit();
			// The BeginInit call just above puts the preview control into batch initialization,
			// deferring its reaction to property changes until the matching EndInit near the end
			// of this method. Both calls must stay paired and must bracket its property
			// assignments.
			this.statusStrip.SuspendLayout();
			// Suspending the form as well covers the three Controls.Add calls made on it at the
			// very end, so adding the preview control, placeholder and status strip causes no
			// separate layout passes.
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip.Items.AddRange(new ToolStripItem[] {
				this.fileMenu,
				this.editTopMenu,
				this.miscellaneousMenuItem,
				this.copyColumnValuesMenu,
				this.miscellaneousMenu,
				this.editMenu,
				this.categorizationMenu});
			// The menu bar's resource key and Name are both menuStrip1. Controls.Find and any
			// other lookup by Name must use this string, not the field name menuStrip.
			resources.ApplyResources(this.menuStrip, "menuStrip1");
			this.menuStrip.Name = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.newFileMenuItem,
				this.fileSeparator1,
				this.openRecentMenuItem,
				this.openMenuItem,
				this.openAsTemplateMenuItem,
				this.fileSeparator2,
				this.saveMenuItem,
				this.saveAsMenuItem,
				this.saveToMenuItem,
				this.saveViewToSnapshotMenuItem,
				this.fileSeparator3,
				this.importMenuItem,
				this.exportToExcelMenuItem,
				this.exportAsPdfMenuItem,
				this.compressFilesMenuItem,
				this.fileSeparator4,
				this.viewEmailsMenuItem,
				this.forwardEmailMenuItem,
				this.debugMenuItem,
				this.fileSeparator5,
				this.settingsMenuItem,
				this.refreshDockableMenuItem,
				this.activateDockableMenuItem,
				this.resetDockableMenuItem,
				this.fileSeparator6,
				this.greenLimitsTableMenuItem,
				this.greenLimitsMenuItem2,
				this.fileSeparator7,
				this.exitMenuItem});
			// Name and resource key are FileMenu here, capitalized unlike most keys in this
			// method. ResourceManager matches keys case-sensitively by default, so the stored
			// entries must use exactly this spelling.
			this.fileMenu.Name = "FileMenu";
			resources.ApplyResources(this.fileMenu, "FileMenu");
			// DropDownOpening fires every time the File menu is about to show, before its
			// twenty-nine items appear. OnFileMenuOpening can therefore adjust those items, and
			// the change is visible in the same opening.
			this.fileMenu.DropDownOpening += new EventHandler(this.OnFileMenuOpening);
			// 
			// newFileToolStripMenuItem
			// 
			this.newFileMenuItem.Name = "newFileToolStripMenuItem";
			// ApplyResources finds values by the key string passed to it, not by the Name
			// property. The varying order of Name and ApplyResources across this method therefore
			// has no effect. What matters is that key and Name stay identical, as they do item by
			// item here.
			resources.ApplyResources(this.newFileMenuItem, "newFileToolStripMenuItem");
			// This menu entry uses OnNewFileClick, while the toolbar's newFileButton uses a
			// different method, OnNewFileButtonClick. Changing new-file behavior means checking
			// both.
			this.newFileMenuItem.Click += new EventHandler(this.OnNewFileClick);
			// 
			// toolStripMenuItem9
			// 
			this.fileSeparator1.Name = "toolStripMenuItem9";
			// Separators only draw a divider, and none is subscribed to any event in this method.
			// Only a separator's position in its parent's AddRange array matters.
			resources.ApplyResources(this.fileSeparator1, "toolStripMenuItem9");
			// 
			// fileOpenRecentToolStripMenuItem
			// 
			resources.ApplyResources(this.openRecentMenuItem, "fileOpenRecentToolStripMenuItem");
			this.openRecentMenuItem.Name = "fileOpenRecentToolStripMenuItem";
			this.openRecentMenuItem.Tag = "";
			this.openRecentMenuItem.Click += new EventHandler(this.OnOpenRecentClick);
			// 
			// openToolStripMenuItem
			// 
			resources.ApplyResources(this.openMenuItem, "openToolStripMenuItem");
			this.openMenuItem.Name = "openToolStripMenuItem";
			// Windows Forms itself ignores Tag; it only carries a value for code of the program to
			// read. The same bracketed one-letter pattern appears on nine items: openMenuItem,
			// saveMenuItem, exitMenuItem, the three entries tagged [V],
			// createCalibrationTableMenuItem, settingsMenu and useDatabaseMenuItem.
			this.openMenuItem.Tag = "[O]";
			// OnOpenClick is shared with toolButton1 on the toolbar, while the toolbar's
			// openButton uses OnOpenButtonClick. A change to OnOpenClick therefore affects this
			// entry and toolButton1 together.
			this.openMenuItem.Click += new EventHandler(this.OnOpenClick);
			// 
			// openAsTemplateToolStripMenuItem
			// 
			this.openAsTemplateMenuItem.Name = "openAsTemplateToolStripMenuItem";
			resources.ApplyResources(this.openAsTemplateMenuItem, "openAsTemplateToolStripMenuItem");
			// Opening as a template has its own handler, separate from OnOpenClick and from
			// OnOpenRecentClick on the entry above.
			this.openAsTemplateMenuItem.Click += new EventHandler(this.OnOpenAsTemplateClick);
			// 
			// toolStripMenuItem7
			// 
			this.fileSeparator2.Name = "toolStripMenuItem7";
			resources.ApplyResources(this.fileSeparator2, "toolStripMenuItem7");
			// 
			// fileSaveStripMenuItem
			// 
			resources.ApplyResources(this.saveMenuItem, "fileSaveStripMenuItem");
			this.saveMenuItem.Name = "fileSaveStripMenuItem";
			this.saveMenuItem.Tag = "[S]";
			// OnSaveClick also handles ButtonClick of offlineStoreButton, the first toolbar item,
			// whereas saveButton on the toolbar has its own OnSaveButtonClick. The sender argument
			// is the only way the shared handler can tell which item fired.
			this.saveMenuItem.Click += new EventHandler(this.OnSaveClick);
			// 
			// fileSaveAsStripMenuItem
			// 
			resources.ApplyResources(this.saveAsMenuItem, "fileSaveAsStripMenuItem");
			this.saveAsMenuItem.Name = "fileSaveAsStripMenuItem";
			this.saveAsMenuItem.Tag = "";
			this.saveAsMenuItem.Click += new EventHandler(this.OnSaveAsClick);
			// 
			// savexVxtoToolStripMenuItem
			// 
			resources.ApplyResources(this.saveToMenuItem, "savexVxtoToolStripMenuItem");
			this.saveToMenuItem.Name = "savexVxtoToolStripMenuItem";
			this.saveToMenuItem.Tag = "";
			// Save As, Save To and the snapshot entry each run a handler separate from
			// OnSaveClick. A change to how files are written may need to be repeated in more than
			// one of them.
			this.saveToMenuItem.Click += new EventHandler(this.OnSaveToClick);
			// 
			// saveViewToSnapshotToolStripMenuItem
			// 
			resources.ApplyResources(this.saveViewToSnapshotMenuItem, "saveViewToSnapshotToolStripMenuItem");
			this.saveViewToSnapshotMenuItem.Name = "saveViewToSnapshotToolStripMenuItem";
			this.saveViewToSnapshotMenuItem.Tag = "";
			this.saveViewToSnapshotMenuItem.Click += new EventHandler(this.OnSaveViewToSnapshotClick);
			// 
			// toolStripMenuItem4
			// 
			this.fileSeparator3.Name = "toolStripMenuItem4";
			resources.ApplyResources(this.fileSeparator3, "toolStripMenuItem4");
			// 
			// importToolStripMenuItem
			// 
			this.importMenuItem.Name = "importToolStripMenuItem";
			resources.ApplyResources(this.importMenuItem, "importToolStripMenuItem");
			// OnImportClick serves only this entry. The supplier and file import entries in the
			// third menu, and their toolbar buttons, run other handlers.
			this.importMenuItem.Click += new EventHandler(this.OnImportClick);
			// 
			// exportToExcelToolStripMenuItem
			// 
			this.exportToExcelMenuItem.Name = "exportToExcelToolStripMenuItem";
			resources.ApplyResources(this.exportToExcelMenuItem, "exportToExcelToolStripMenuItem");
			// Clicking this entry runs OnOpenFileClick. Here and throughout this method, the
			// subscribed method decides what an entry does, not the field name or the menu text.
			// Behavior changes must be traced through the handler named on each Click line.
			this.exportToExcelMenuItem.Click += new EventHandler(this.OnOpenFileClick);
			// 
			// exportAsPDFToolStripMenuItem
			// 
			resources.ApplyResources(this.exportAsPdfMenuItem, "exportAsPDFToolStripMenuItem");
			this.exportAsPdfMenuItem.Name = "exportAsPDFToolStripMenuItem";
			this.exportAsPdfMenuItem.Tag = "";
			// The PDF export entry and the compress entry after it each run a dedicated handler
			// that no other item in this method uses.
			this.exportAsPdfMenuItem.Click += new EventHandler(this.OnExportAsPdfClick);
			// 
			// compressdecompressFilesToolStripMenuItem
			// 
			resources.ApplyResources(this.compressFilesMenuItem, "compressdecompressFilesToolStripMenuItem");
			this.compressFilesMenuItem.Name = "compressdecompressFilesToolStripMenuItem";
			this.compressFilesMenuItem.Tag = "";
			this.compressFilesMenuItem.Click += new EventHandler(this.OnCompressFilesClick);
			// 
			// toolStripMenuItem6
			// 
			this.fileSeparator4.Name = "toolStripMenuItem6";
			resources.ApplyResources(this.fileSeparator4, "toolStripMenuItem6");
			// 
			// viewEmailsAndNamesToolStripMenuItem
			// 
			resources.ApplyResources(this.viewEmailsMenuItem, "viewEmailsAndNamesToolStripMenuItem");
			this.viewEmailsMenuItem.Name = "viewEmailsAndNamesToolStripMenuItem";
			this.viewEmailsMenuItem.Tag = "";
			// OnFocusButtonClick serves both this entry and focusButton on the toolbar. The two
			// always do the same thing unless the handler inspects sender.
			this.viewEmailsMenuItem.Click += new EventHandler(this.OnFocusButtonClick);
			// 
			// forwardEmailToolStripMenuItem
			// 
			resources.ApplyResources(this.forwardEmailMenuItem, "forwardEmailToolStripMenuItem");
			this.forwardEmailMenuItem.Name = "forwardEmailToolStripMenuItem";
			this.forwardEmailMenuItem.Tag = "";
			this.forwardEmailMenuItem.Click += new EventHandler(this.OnRunPrimaryAction);
			// 
			// debugToolStripMenuItem
			// 
			this.debugMenuItem.Name = "debugToolStripMenuItem";
			resources.ApplyResources(this.debugMenuItem, "debugToolStripMenuItem");
			this.debugMenuItem.Tag = "";
			// OnValidateClick is subscribed by this entry alone, so it runs only from the File
			// menu.
			this.debugMenuItem.Click += new EventHandler(this.OnValidateClick);
			// 
			// toolStripMenuItem1
			// 
			this.fileSeparator5.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.fileSeparator5, "toolStripMenuItem1");
			// 
			// toolStripMenuItem2
			// 
			resources.ApplyResources(this.settingsMenuItem, "toolStripMenuItem2");
			this.settingsMenuItem.Name = "toolStripMenuItem2";
			this.settingsMenuItem.Tag = "";
			// ShowSettingsDialog and ShowSettingsDialog2 are distinct methods. The second is bound
			// to showNext10ColumnsMenuItem in the Edit menu, so the two entries need not open the
			// same dialog.
			this.settingsMenuItem.Click += new EventHandler(this.ShowSettingsDialog);
			// 
			// toolStripMenuItem1_insert_scan_once_done
			// 
			this.refreshDockableMenuItem.Name = "toolStripMenuItem1_insert_scan_once_done";
			resources.ApplyResources(this.refreshDockableMenuItem, "toolStripMenuItem1_insert_scan_once_done");
			this.refreshDockableMenuItem.Tag = "";
			// These three entries bind to RefreshDockableControl, ActivateDockableControl and
			// ResetDockableControl. Any method wrapped in new EventHandler must have the signature
			// (object sender, EventArgs e), whether or not its name starts with On.
			this.refreshDockableMenuItem.Click += new EventHandler(this.RefreshDockableControl);
			// 
			// toolStripMenuItem11
			// 
			resources.ApplyResources(this.activateDockableMenuItem, "toolStripMenuItem11");
			this.activateDockableMenuItem.Name = "toolStripMenuItem11";
			this.activateDockableMenuItem.Tag = "";
			this.activateDockableMenuItem.Click += new EventHandler(this.ActivateDockableControl);
			// 
			// toolStripMenuItem1_habWn1_visualize_repeat
			// 
			resources.ApplyResources(this.resetDockableMenuItem, "toolStripMenuItem1_habWn1_visualize_repeat");
			this.resetDockableMenuItem.Name = "toolStripMenuItem1_habWn1_visualize_repeat";
			this.resetDockableMenuItem.Tag = "";
			this.resetDockableMenuItem.Click += new EventHandler(this.ResetDockableControl);
			// 
			// toolStripSeparator7
			// 
			this.fileSeparator6.Name = "toolStripSeparator7";
			resources.ApplyResources(this.fileSeparator6, "toolStripSeparator7");
			// 
			// toolStripMenuItem4_chang5_Green_Limits_Table
			// 
			resources.ApplyResources(this.greenLimitsTableMenuItem, "toolStripMenuItem4_chang5_Green_Limits_Table");
			this.greenLimitsTableMenuItem.Name = "toolStripMenuItem4_chang5_Green_Limits_Table";
			// OnAboutClick is bound here, while increaseAllColumnsMenuItem in the Edit menu binds
			// a different method, ShowAboutDialog. The two are separate handlers and may diverge.
			this.greenLimitsTableMenuItem.Click += new EventHandler(this.OnAboutClick);
			// 
			// toolStripMenuItem4_chang5_Green_Limits_mike2
			// 
			resources.ApplyResources(this.greenLimitsMenuItem2, "toolStripMenuItem4_chang5_Green_Limits_mike2");
			this.greenLimitsMenuItem2.Name = "toolStripMenuItem4_chang5_Green_Limits_mike2";
			// 
			// toolStripMenuItem3
			// 
			this.fileSeparator7.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.fileSeparator7, "toolStripMenuItem3");
			// 
			// exitToolStripMenuItem
			// 
			resources.ApplyResources(this.exitMenuItem, "exitToolStripMenuItem");
			this.exitMenuItem.Name = "exitToolStripMenuItem";
			// If OnExitClick closes the form, that close still raises Closing, which is subscribed
			// to HandleFormClosing at the end of this method.
			this.exitMenuItem.Tag = "[W]";
			this.exitMenuItem.Click += new EventHandler(this.OnExitClick);
			// 
			// editToolStripMenuItem
			// 
			this.editTopMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.copyAndPasteMenuItem,
				this.editSeparator1,
				this.columnWidthMenuItem,
				this.cellsMenuItem,
				this.editSeparator2,
				this.tableMenuItem,
				this.increaseLastColumnMenuItem,
				this.increaseAllColumnsMenuItem,
				this.editSeparator3,
				this.showNext10ColumnsMenuItem,
				this.collapseRight10ColumnsMenuItem,
				this.editSeparator4,
				this.guidedTourMenuItem,
				this.violationCubeMenuItem,
				this.unitTestingMenuItem});
			// The field editTopMenu holds the menu named EditMenu, while the field called editMenu
			// holds the menu named miscellaneousTools further down. Searching by field name and
			// searching by Name therefore lead to different menus.
			this.editTopMenu.Name = "EditMenu";
			resources.ApplyResources(this.editTopMenu, "EditMenu");
			// 
			// copyAndPasteToolStripMenuItem
			// 
			this.copyAndPasteMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.copyInsertToLastRowMenuItem,
				this.copyFirstRowToFilterMenuItem,
				this.pasteFilterToStep2MenuItem,
				this.pasteFilterToStep3MenuItem,
				this.copyRequestToClipboardMenuItem,
				this.copyRequestParameterStep3MenuItem,
				this.copyRequestParameterAllStepsMenuItem,
				this.copyRequestParameterToFilterMenuItem});
			// The copy-and-paste parent has no Click subscription of its own; opening it only
			// shows its eight entries.
			this.copyAndPasteMenuItem.Name = "copyAndPasteToolStripMenuItem";
			resources.ApplyResources(this.copyAndPasteMenuItem, "copyAndPasteToolStripMenuItem");
			// 
			// copyInsertToLastRowToolStripMenuItem
			// 
			this.copyInsertToLastRowMenuItem.Name = "copyInsertToLastRowToolStripMenuItem";
			resources.ApplyResources(this.copyInsertToLastRowMenuItem, "copyInsertToLastRowToolStripMenuItem");
			// The eight entries of this submenu bind, in listed order, to RiskMatrix1Click through
			// RiskMatrix8Click, one handler each. Reordering the AddRange above changes only where
			// an entry appears, not which handler it runs.
			this.copyInsertToLastRowMenuItem.Click += new EventHandler(this.RiskMatrix1Click);
			// 
			// copyFirstRowtoFilterToolStripMenuItem
			// 
			this.copyFirstRowToFilterMenuItem.Name = "copyFirstRowtoFilterToolStripMenuItem";
			resources.ApplyResources(this.copyFirstRowToFilterMenuItem, "copyFirstRowtoFilterToolStripMenuItem");
			this.copyFirstRowToFilterMenuItem.Click += new EventHandler(this.RiskMatrix2Click);
			// 
			// pasteFilterToStep2ToolStripMenuItem
			// 
			this.pasteFilterToStep2MenuItem.Name = "pasteFilterToStep2ToolStripMenuItem";
			resources.ApplyResources(this.pasteFilterToStep2MenuItem, "pasteFilterToStep2ToolStripMenuItem");
			this.pasteFilterToStep2MenuItem.Click += new EventHandler(this.RiskMatrix3Click);
			// 
			// pasteFilterToStep3orLaterToolStripMenuItem
			// 
			this.pasteFilterToStep3MenuItem.Name = "pasteFilterToStep3orLaterToolStripMenuItem";
			resources.ApplyResources(this.pasteFilterToStep3MenuItem, "pasteFilterToStep3orLaterToolStripMenuItem");
			this.pasteFilterToStep3MenuItem.Click += new EventHandler(this.RiskMatrix4Click);
			// 
			// copyRequestToClipboardToolStripMenuItem
			// 
			this.copyRequestToClipboardMenuItem.Name = "copyRequestToClipboardToolStripMenuItem";
			resources.ApplyResources(this.copyRequestToClipboardMenuItem, "copyRequestToClipboardToolStripMenuItem");
			this.copyRequestToClipboardMenuItem.Click += new EventHandler(this.RiskMatrix5Click);
			// 
			// copyRequestParameterToRespectiveRowStep3orLaterToolStripMenuItem
			// 
			this.copyRequestParameterStep3MenuItem.Name = "copyRequestParameterToRespectiveRowStep3orLaterToolStripMenuItem";
			resources.ApplyResources(this.copyRequestParameterStep3MenuItem, "copyRequestParameterToRespectiveRowStep3orLaterToolStripMenuItem");
			this.copyRequestParameterStep3MenuItem.Click += new EventHandler(this.RiskMatrix6Click);
			// 
			// copyRequestParameterToRespectiveRowAllStepsToolStripMenuItem
			// 
			this.copyRequestParameterAllStepsMenuItem.Name = "copyRequestParameterToRespectiveRowAllStepsToolStripMenuItem";
			resources.ApplyResources(this.copyRequestParameterAllStepsMenuItem, "copyRequestParameterToRespectiveRowAllStepsToolStripMenuItem");
			this.copyRequestParameterAllStepsMenuItem.Click += new EventHandler(this.RiskMatrix7Click);
			// 
			// copyRequestParameterToFiltertToolStripMenuItem
			// 
			this.copyRequestParameterToFilterMenuItem.Name = "copyRequestParameterToFiltertToolStripMenuItem";
			resources.ApplyResources(this.copyRequestParameterToFilterMenuItem, "copyRequestParameterToFiltertToolStripMenuItem");
			this.copyRequestParameterToFilterMenuItem.Click += new EventHandler(this.RiskMatrix8Click);
			// 
			// toolStripMenuItem10__
			// 
			this.editSeparator1.Name = "toolStripMenuItem10__";
			resources.ApplyResources(this.editSeparator1, "toolStripMenuItem10__");
			// 
			// increaseColumnWidthToolStripMenuItem
			// 
			this.columnWidthMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.originalMenuItem,
				this.thickBorderBottomMenuItem,
				this.thickBorderLeftMenuItem,
				this.thickBorderRightMenuItem,
				this.thickBorderTopMenuItem});
			// The column-width submenu holds the original-width entry and the four thick-border
			// entries, each with its own handler.
			this.columnWidthMenuItem.Name = "increaseColumnWidthToolStripMenuItem";
			resources.ApplyResources(this.columnWidthMenuItem, "increaseColumnWidthToolStripMenuItem");
			// 
			// originalToolStripMenuItem
			// 
			this.originalMenuItem.Name = "originalToolStripMenuItem";
			resources.ApplyResources(this.originalMenuItem, "originalToolStripMenuItem");
			this.originalMenuItem.Click += new EventHandler(this.OnOriginalWidthClick);
			// 
			// thickBorderOnBottomToolStripMenuItem
			// 
			this.thickBorderBottomMenuItem.Name = "thickBorderOnBottomToolStripMenuItem";
			resources.ApplyResources(this.thickBorderBottomMenuItem, "thickBorderOnBottomToolStripMenuItem");
			// The four border entries use four separate handlers: bottom, left, right and top. A
			// change common to all borders has to be made in each of them.
			this.thickBorderBottomMenuItem.Click += new EventHandler(this.OnThickBorderBottomClick);
			// 
			// thickBorderOnLeftToolStripMenuItem
			// 
			this.thickBorderLeftMenuItem.Name = "thickBorderOnLeftToolStripMenuItem";
			resources.ApplyResources(this.thickBorderLeftMenuItem, "thickBorderOnLeftToolStripMenuItem");
			this.thickBorderLeftMenuItem.Click += new EventHandler(this.OnThickBorderLeftClick);
			// 
			// thickBorderOnRightToolStripMenuItem
			// 
			this.thickBorderRightMenuItem.Name = "thickBorderOnRightToolStripMenuItem";
			resources.ApplyResources(this.thickBorderRightMenuItem, "thickBorderOnRightToolStripMenuItem");
			this.thickBorderRightMenuItem.Click += new EventHandler(this.OnThickBorderRightClick);
			// 
			// thickBorderOnTopToolStripMenuItem
			// 
			this.thickBorderTopMenuItem.Name = "thickBorderOnTopToolStripMenuItem";
			resources.ApplyResources(this.thickBorderTopMenuItem, "thickBorderOnTopToolStripMenuItem");
			this.thickBorderTopMenuItem.Click += new EventHandler(this.OnThickBorderTopClick);
			// 
			// toolStripMenuItem8_cells
			// 
			this.cellsMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.fitValuesMenuItem,
				this.replaceAllOccurrencesMenuItem,
				this.flashFillMenuItem});
			// The cells submenu has three entries, each bound to its own handler.
			this.cellsMenuItem.Name = "toolStripMenuItem8_cells";
			resources.ApplyResources(this.cellsMenuItem, "toolStripMenuItem8_cells");
			// 
			// toolStripMenuItem2_fitvalues
			// 
			this.fitValuesMenuItem.Name = "toolStripMenuItem2_fitvalues";
			resources.ApplyResources(this.fitValuesMenuItem, "toolStripMenuItem2_fitvalues");
			// OnFitValuesClick is used only here; neither of its two siblings shares it.
			this.fitValuesMenuItem.Click += new EventHandler(this.OnFitValuesClick);
			// 
			// replaceAllOccurrencesOfAtxAttoolStripMenuItem
			// 
			this.replaceAllOccurrencesMenuItem.Name = "replaceAllOccurrencesOfAtxAttoolStripMenuItem";
			resources.ApplyResources(this.replaceAllOccurrencesMenuItem, "replaceAllOccurrencesOfAtxAttoolStripMenuItem");
			this.replaceAllOccurrencesMenuItem.Click += new EventHandler(this.OnReplaceAllOccurrencesClick);
			// 
			// flashFillToolStripMenuItem
			// 
			this.flashFillMenuItem.Name = "flashFillToolStripMenuItem";
			resources.ApplyResources(this.flashFillMenuItem, "flashFillToolStripMenuItem");
			this.flashFillMenuItem.Click += new EventHandler(this.OnFlashFillClick);
			// 
			// toolStripMenuItem3__
			// 
			this.editSeparator2.Name = "toolStripMenuItem3__";
			resources.ApplyResources(this.editSeparator2, "toolStripMenuItem3__");
			// 
			// tableToolStripMenuItem
			// 
			this.tableMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.sortMultipleMenuItem,
				this.unselectLockedRowsMenuItem,
				this.unselectEmptyRowsMenuItem,
				this.selectEmptyCellsMenuItem,
				this.removeBarsMenuItem,
				this.removeSelectedBarsMenuItem,
				this.freezePaneMenuItem,
				this.unfreezePaneMenuItem,
				this.increaseInfoColumnsMenuItem,
				this.decreaseInfoColumnsMenuItem});
			// The table submenu holds ten entries, each subscribed to its own handler.
			this.tableMenuItem.Name = "tableToolStripMenuItem";
			resources.ApplyResources(this.tableMenuItem, "tableToolStripMenuItem");
			// 
			// sortMultipleToolStripMenuItem
			// 
			this.sortMultipleMenuItem.Name = "sortMultipleToolStripMenuItem";
			resources.ApplyResources(this.sortMultipleMenuItem, "sortMultipleToolStripMenuItem");
			this.sortMultipleMenuItem.Click += new EventHandler(this.OnSortMultipleClick);
			// 
			// unselectLockedRowsToolStripMenuItem
			// 
			this.unselectLockedRowsMenuItem.Name = "unselectLockedRowsToolStripMenuItem";
			resources.ApplyResources(this.unselectLockedRowsMenuItem, "unselectLockedRowsToolStripMenuItem");
			this.unselectLockedRowsMenuItem.Click += new EventHandler(this.OnUnselectLockedRowsClick);
			// 
			// unselectEmptyRowsToolStripMenuItem
			// 
			this.unselectEmptyRowsMenuItem.Name = "unselectEmptyRowsToolStripMenuItem";
			resources.ApplyResources(this.unselectEmptyRowsMenuItem, "unselectEmptyRowsToolStripMenuItem");
			this.unselectEmptyRowsMenuItem.Click += new EventHandler(this.OnUnselectEmptyRowsClick);
			// 
			// selectEmptyCellsToolStripMenuItem
			// 
			this.selectEmptyCellsMenuItem.Name = "selectEmptyCellsToolStripMenuItem";
			resources.ApplyResources(this.selectEmptyCellsMenuItem, "selectEmptyCellsToolStripMenuItem");
			this.selectEmptyCellsMenuItem.Click += new EventHandler(this.OnSelectEmptyCellsClick);
			// 
			// removeBarsToolStripMenuItem
			// 
			this.removeBarsMenuItem.Name = "removeBarsToolStripMenuItem";
			resources.ApplyResources(this.removeBarsMenuItem, "removeBarsToolStripMenuItem");
			this.removeBarsMenuItem.Click += new EventHandler(this.OnRemoveBarsClick);
			// 
			// removeSelectedBarsToolStripMenuItem
			// 
			this.removeSelectedBarsMenuItem.Name = "removeSelectedBarsToolStripMenuItem";
			resources.ApplyResources(this.removeSelectedBarsMenuItem, "removeSelectedBarsToolStripMenuItem");
			this.removeSelectedBarsMenuItem.Click += new EventHandler(this.OnRemoveSelectedBarsClick);
			// 
			// freezePaneToolStripMenuItem
			// 
			this.freezePaneMenuItem.Name = "freezePaneToolStripMenuItem";
			resources.ApplyResources(this.freezePaneMenuItem, "freezePaneToolStripMenuItem");
			// Freeze and unfreeze are separate handlers, as are increasing and decreasing the
			// information columns below. Each pair keeps no shared code path in this method.
			this.freezePaneMenuItem.Click += new EventHandler(this.OnFreezePaneClick);
			// 
			// unfreezePaneToolStripMenuItem
			// 
			this.unfreezePaneMenuItem.Name = "unfreezePaneToolStripMenuItem";
			resources.ApplyResources(this.unfreezePaneMenuItem, "unfreezePaneToolStripMenuItem");
			this.unfreezePaneMenuItem.Click += new EventHandler(this.OnUnfreezePaneClick);
			// 
			// increaseAdditionalInformationColumnsToolStripMenuItem
			// 
			this.increaseInfoColumnsMenuItem.Name = "increaseAdditionalInformationColumnsToolStripMenuItem";
			resources.ApplyResources(this.increaseInfoColumnsMenuItem, "increaseAdditionalInformationColumnsToolStripMenuItem");
			this.increaseInfoColumnsMenuItem.Click += new EventHandler(this.OnIncreaseInfoColumnsClick);
			// 
			// decreaseAdditionalInformationColumnsToolStripMenuItem
			// 
			this.decreaseInfoColumnsMenuItem.Name = "decreaseAdditionalInformationColumnsToolStripMenuItem";
			resources.ApplyResources(this.decreaseInfoColumnsMenuItem, "decreaseAdditionalInformationColumnsToolStripMenuItem");
			this.decreaseInfoColumnsMenuItem.Click += new EventHandler(this.OnDecreaseInfoColumnsClick);
			// 
			// increaseLastColumnToolStripMenuItem
			// 
			resources.ApplyResources(this.increaseLastColumnMenuItem, "increaseLastColumnToolStripMenuItem");
			this.increaseLastColumnMenuItem.Name = "increaseLastColumnToolStripMenuItem";
			// 
			// increaseAllColumnsToolStripMenuItem
			// 
			resources.ApplyResources(this.increaseAllColumnsMenuItem, "increaseAllColumnsToolStripMenuItem");
			this.increaseAllColumnsMenuItem.Name = "increaseAllColumnsToolStripMenuItem";
			this.increaseAllColumnsMenuItem.Click += new EventHandler(this.ShowAboutDialog);
			// 
			// toolStripMenuItem13
			// 
			this.editSeparator3.Name = "toolStripMenuItem13";
			resources.ApplyResources(this.editSeparator3, "toolStripMenuItem13");
			// 
			// showNext10ColumnsToolStripMenuItem
			// 
			this.showNext10ColumnsMenuItem.Name = "showNext10ColumnsToolStripMenuItem";
			resources.ApplyResources(this.showNext10ColumnsMenuItem, "showNext10ColumnsToolStripMenuItem");
			this.showNext10ColumnsMenuItem.Click += new EventHandler(this.ShowSettingsDialog2);
			// 
			// collapseRight10ColumnsToolStripMenuItem
			// 
			this.collapseRight10ColumnsMenuItem.Name = "collapseRight10ColumnsToolStripMenuItem";
			resources.ApplyResources(this.collapseRight10ColumnsMenuItem, "collapseRight10ColumnsToolStripMenuItem");
			// ShowDialogAndRefresh on this entry and ShowSettingsDialog2 on the previous one are
			// both distinct from the File menu's ShowSettingsDialog.
			this.collapseRight10ColumnsMenuItem.Click += new EventHandler(this.ShowDialogAndRefresh);
			// 
			// toolStripMenuItem5___________________
			// 
			this.editSeparator4.Name = "toolStripMenuItem5___________________";
			resources.ApplyResources(this.editSeparator4, "toolStripMenuItem5___________________");
			// 
			// helpGuidedTourToolStripMenuItem
			// 
			resources.ApplyResources(this.guidedTourMenuItem, "helpGuidedTourToolStripMenuItem");
			this.guidedTourMenuItem.Name = "helpGuidedTourToolStripMenuItem";
			this.guidedTourMenuItem.Click += new EventHandler(this.ShowReportSettings);
			// 
			// violationCubeToolStripMenuItem
			// 
			this.violationCubeMenuItem.Name = "violationCubeToolStripMenuItem";
			resources.ApplyResources(this.violationCubeMenuItem, "violationCubeToolStripMenuItem");
			// The last three Edit entries run ShowReportSettings, ShowToolTipsDialog and
			// OnUnitTestingClick, none of which any other item here shares.
			this.violationCubeMenuItem.Click += new EventHandler(this.ShowToolTipsDialog);
			// 
			// unittestingToolStripMenuItem
			// 
			this.unitTestingMenuItem.Name = "unittestingToolStripMenuItem";
			resources.ApplyResources(this.unitTestingMenuItem, "unittestingToolStripMenuItem");
			this.unitTestingMenuItem.Click += new EventHandler(this.OnUnitTestingClick);
			// 
			// miscellaneousToolStripMenuItem
			// 
			this.miscellaneousMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.openToStep1MenuItem,
				this.openToStep2MenuItem,
				this.miscSeparator1,
				this.goToRelatedItem,
				this.miscSeparator2,
				this.editInPlaceItem,
				this.editInPopUpItem,
				this.editAllInGroupItem,
				this.miscSeparator3,
				this.newItem,
				this.uploadFromServerMenuItem,
				this.consolidateUploadsMenuItem,
				this.deleteItem,
				this.uploadActionItemsCostMenuItem,
				this.changeOrderItem,
				this.groupByMenuItem,
				this.miscSeparator4,
				this.imagesMenuItem,
				this.miscSeparator5,
				this.variant507MenuItem,
				this.miscSeparator6,
				this.saveAsImageMenuItem,
				this.miscSeparator7,
				this.importStep2MenuItem,
				this.importSupplierMenuItem,
				this.importFilesMenuItem,
				this.importFilesMenuItem2,
				this.importFilesMenuItem3,
				this.addLocalHazardMenuItem,
				this.miscSeparator8,
				this.convertShortNumberMenuItem,
				this.convertShortNumberMenuItem2,
				this.miscSeparator9,
				this.generateReportMenuItem,
				this.miscSeparator10,
				this.delete5RowsMenuItem,
				this.insert5RowsMenuItem,
				this.miscSeparator11,
				this.temporaryMenuItem,
				this.miscSeparator12,
				this.addFilterMenuItem,
				this.miscSeparator13,
				this.searchAndReplaceMenuItem,
				this.renameWorksheetsMenuItem});
			// This menu holds 44 entries, 13 of them separators. Nine of its entries are
			// CommandItem instances rather than standard menu items, and several share handlers
			// with toolbar buttons.
			this.miscellaneousMenuItem.Name = "miscellaneousToolStripMenuItem";
			resources.ApplyResources(this.miscellaneousMenuItem, "miscellaneousToolStripMenuItem");
			// 
			// openToStep1ToolStripMenuItem
			// 
			resources.ApplyResources(this.openToStep1MenuItem, "openToStep1ToolStripMenuItem");
			this.openToStep1MenuItem.Name = "openToStep1ToolStripMenuItem";
			this.openToStep1MenuItem.Tag = "";
			// OnUndoClick here and OnRedoClick on the next entry are the same methods that the
			// toolbar's undoButton and redoButton use. These menu entries and those buttons always
			// act alike.
			this.openToStep1MenuItem.Click += new EventHandler(this.OnUndoClick);
			// 
			// openToStep2ToolStripMenuItem
			// 
			resources.ApplyResources(this.openToStep2MenuItem, "openToStep2ToolStripMenuItem");
			this.openToStep2MenuItem.Name = "openToStep2ToolStripMenuItem";
			this.openToStep2MenuItem.Tag = "";
			this.openToStep2MenuItem.Click += new EventHandler(this.OnRedoClick);
			// 
			// toolStripMenuItem5
			// 
			this.miscSeparator1.Name = "toolStripMenuItem5";
			resources.ApplyResources(this.miscSeparator1, "toolStripMenuItem5");
			// 
			// exportCubeToNewExcelFileToolStripMenuItem
			// 
			resources.ApplyResources(this.goToRelatedItem, "exportCubeToNewExcelFileToolStripMenuItem");
			this.goToRelatedItem.Name = "exportCubeToNewExcelFileToolStripMenuItem";
			this.goToRelatedItem.Tag = "";
			// 
			// toolStripMenuItem15
			// 
			this.miscSeparator2.Name = "toolStripMenuItem15";
			resources.ApplyResources(this.miscSeparator2, "toolStripMenuItem15");
			// 
			// fullRecalculationToolStripMenuItem
			// 
			resources.ApplyResources(this.editInPlaceItem, "fullRecalculationToolStripMenuItem");
			this.editInPlaceItem.Name = "fullRecalculationToolStripMenuItem";
			// The three entries in this group share Tag [V] but each subscribes a different
			// handler: OnViewModeChanged, OnEditSelectedEntity and OnShowEntityList. Code that
			// finds entries by Tag gets all three and must tell them apart by reference or by
			// Name.
			this.editInPlaceItem.Tag = "[V]";
			this.editInPlaceItem.Click += new EventHandler(this.OnViewModeChanged);
			// 
			// fullRecalculationToolStripMenuItem1
			// 
			resources.ApplyResources(this.editInPopUpItem, "fullRecalculationToolStripMenuItem1");
			this.editInPopUpItem.Name = "fullRecalculationToolStripMenuItem1";
			this.editInPopUpItem.Tag = "[V]";
			this.editInPopUpItem.Click += new EventHandler(this.OnEditSelectedEntity);
			// 
			// fullRecalculationToolStripMenuItem2
			// 
			resources.ApplyResources(this.editAllInGroupItem, "fullRecalculationToolStripMenuItem2");
			this.editAllInGroupItem.Name = "fullRecalculationToolStripMenuItem2";
			this.editAllInGroupItem.Tag = "[V]";
			this.editAllInGroupItem.Click += new EventHandler(this.OnShowEntityList);
			// 
			// toolStripMenuItem43
			// 
			this.miscSeparator3.Name = "toolStripMenuItem43";
			resources.ApplyResources(this.miscSeparator3, "toolStripMenuItem43");
			// 
			// UploadToSharePointCommitReportsToolStripMenuItem
			// 
			resources.ApplyResources(this.newItem, "UploadToSharePointCommitReportsToolStripMenuItem");
			this.newItem.Name = "UploadToSharePointCommitReportsToolStripMenuItem";
			this.newItem.Tag = "";
			// newItem is a CommandItem like the two step entries at the top of this menu; its
			// click runs OnShowEntityDiagram.
			this.newItem.Click += new EventHandler(this.OnShowEntityDiagram);
			// 
			// uploadToSharePointFromZimLabPanelServerToolStripMenuItem
			// 
			resources.ApplyResources(this.uploadFromServerMenuItem, "uploadToSharePointFromZimLabPanelServerToolStripMenuItem");
			this.uploadFromServerMenuItem.Name = "uploadToSharePointFromZimLabPanelServerToolStripMenuItem";
			this.uploadFromServerMenuItem.Tag = "";
			// OnAddAction is bound only to this entry. The entry that follows exists just to open
			// the variant submenu.
			this.uploadFromServerMenuItem.Click += new EventHandler(this.OnAddAction);
			// 
			// consolidateUploadsToolStripMenuItem
			// 
			this.consolidateUploadsMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.variant50MenuItem,
				this.variant50ExtendedMenuItem,
				this.variant111MenuItem,
				this.variant111ExtendedMenuItem,
				this.variant311MenuItem,
				this.variant311ExtendedMenuItem,
				this.variant501MenuItem,
				this.variant501ExtendedMenuItem,
				this.variant502MenuItem,
				this.variant502ExtendedMenuItem,
				this.variant502MultipleMenuItem,
				this.variant502ExtendedMultipleMenuItem,
				this.variant503FutureReviewsMenuItem,
				this.variant503MenuItem,
				this.variant503ExtendedMenuItem,
				this.variant504MenuItem,
				this.variant505MenuItem,
				this.variant502TraditionalMenuItem,
				this.variant506MenuItem});
			resources.ApplyResources(this.consolidateUploadsMenuItem, "consolidateUploadsToolStripMenuItem");
			this.consolidateUploadsMenuItem.Name = "consolidateUploadsToolStripMenuItem";
			// This entry only opens a submenu of nineteen variant entries and has no Click
			// subscription of its own. Each variant runs its own handler, so no single method
			// covers them all.
			this.consolidateUploadsMenuItem.Tag = "";
			// 
			// variant50
			// 
			resources.ApplyResources(this.variant50MenuItem, "variant50");
			this.variant50MenuItem.Name = "variant50";
			this.variant50MenuItem.Tag = "";
			// Variants come in plain and extended pairs with separate handlers, for example
			// OnVariant50Click and OnVariant50ExtendedClick. Adding a variant means constructing
			// its item at the top of the method, listing it in the AddRange above, and subscribing
			// a handler here.
			this.variant50MenuItem.Click += new EventHandler(this.OnVariant50Click);
			// 
			// variant50ExtendedColumns
			// 
			resources.ApplyResources(this.variant50ExtendedMenuItem, "variant50ExtendedColumns");
			this.variant50ExtendedMenuItem.Name = "variant50ExtendedColumns";
			this.variant50ExtendedMenuItem.Tag = "";
			this.variant50ExtendedMenuItem.Click += new EventHandler(this.OnVariant50ExtendedClick);
			// 
			// variant111
			// 
			resources.ApplyResources(this.variant111MenuItem, "variant111");
			this.variant111MenuItem.Name = "variant111";
			this.variant111MenuItem.Tag = "";
			this.variant111MenuItem.Click += new EventHandler(this.OnVariant111Click);
			// 
			// variant111ExtendedColumns
			// 
			resources.ApplyResources(this.variant111ExtendedMenuItem, "variant111ExtendedColumns");
			this.variant111ExtendedMenuItem.Name = "variant111ExtendedColumns";
			this.variant111ExtendedMenuItem.Tag = "";
			this.variant111ExtendedMenuItem.Click += new EventHandler(this.OnVariant111ExtendedClick);
			// 
			// variant311
			// 
			resources.ApplyResources(this.variant311MenuItem, "variant311");
			this.variant311MenuItem.Name = "variant311";
			this.variant311MenuItem.Tag = "";
			this.variant311MenuItem.Click += new EventHandler(this.OnVariant311Click);
			// 
			// variant311ExtendedColumns
			// 
			resources.ApplyResources(this.variant311ExtendedMenuItem, "variant311ExtendedColumns");
			this.variant311ExtendedMenuItem.Name = "variant311ExtendedColumns";
			this.variant311ExtendedMenuItem.Tag = "";
			this.variant311ExtendedMenuItem.Click += new EventHandler(this.OnVariant311ExtendedClick);
			// 
			// variant501
			// 
			resources.ApplyResources(this.variant501MenuItem, "variant501");
			this.variant501MenuItem.Name = "variant501";
			this.variant501MenuItem.Tag = "";
			this.variant501MenuItem.Click += new EventHandler(this.OnVariant501Click);
			// 
			// variant501ExtendedColumns
			// 
			resources.ApplyResources(this.variant501ExtendedMenuItem, "variant501ExtendedColumns");
			this.variant501ExtendedMenuItem.Name = "variant501ExtendedColumns";
			this.variant501ExtendedMenuItem.Tag = "";
			this.variant501ExtendedMenuItem.Click += new EventHandler(this.OnVariant501ExtendedClick);
			// 
			// variant502
			// 
			resources.ApplyResources(this.variant502MenuItem, "variant502");
			this.variant502MenuItem.Name = "variant502";
			this.variant502MenuItem.Tag = "";
			this.variant502MenuItem.Click += new EventHandler(this.OnVariant502Click);
			// 
			// variant502ExtendedColumns
			// 
			resources.ApplyResources(this.variant502ExtendedMenuItem, "variant502ExtendedColumns");
			this.variant502ExtendedMenuItem.Name = "variant502ExtendedColumns";
			this.variant502ExtendedMenuItem.Tag = "";
			this.variant502ExtendedMenuItem.Click += new EventHandler(this.OnVariant502ExtendedClick);
			// 
			// variant502Multiple
			// 
			resources.ApplyResources(this.variant502MultipleMenuItem, "variant502Multiple");
			this.variant502MultipleMenuItem.Name = "variant502Multiple";
			this.variant502MultipleMenuItem.Tag = "";
			// Variant 502 has five entries in this submenu, each with its own handler: plain,
			// extended, the two multiple forms here, and a traditional-table entry near the end of
			// the list.
			this.variant502MultipleMenuItem.Click += new EventHandler(this.OnVariant502MultipleClick);
			// 
			// variant502ExtendedColumnsMultiple
			// 
			resources.ApplyResources(this.variant502ExtendedMultipleMenuItem, "variant502ExtendedColumnsMultiple");
			this.variant502ExtendedMultipleMenuItem.Name = "variant502ExtendedColumnsMultiple";
			this.variant502ExtendedMultipleMenuItem.Tag = "";
			this.variant502ExtendedMultipleMenuItem.Click += new EventHandler(this.OnVariant502ExtendedMultipleClick);
			// 
			// variant503ForFutureReviews
			// 
			resources.ApplyResources(this.variant503FutureReviewsMenuItem, "variant503ForFutureReviews");
			this.variant503FutureReviewsMenuItem.Name = "variant503ForFutureReviews";
			this.variant503FutureReviewsMenuItem.Tag = "";
			this.variant503FutureReviewsMenuItem.Click += new EventHandler(this.OnVariant503FutureReviewsClick);
			// 
			// variant503
			// 
			resources.ApplyResources(this.variant503MenuItem, "variant503");
			this.variant503MenuItem.Name = "variant503";
			this.variant503MenuItem.Tag = "";
			this.variant503MenuItem.Click += new EventHandler(this.OnVariant503Click);
			// 
			// variant503ExtendedColumns
			// 
			resources.ApplyResources(this.variant503ExtendedMenuItem, "variant503ExtendedColumns");
			this.variant503ExtendedMenuItem.Name = "variant503ExtendedColumns";
			this.variant503ExtendedMenuItem.Tag = "";
			this.variant503ExtendedMenuItem.Click += new EventHandler(this.OnVariant503ExtendedClick);
			// 
			// variant504
			// 
			resources.ApplyResources(this.variant504MenuItem, "variant504");
			this.variant504MenuItem.Name = "variant504";
			this.variant504MenuItem.Tag = "";
			this.variant504MenuItem.Click += new EventHandler(this.OnVariant504Click);
			// 
			// variant505
			// 
			resources.ApplyResources(this.variant505MenuItem, "variant505");
			this.variant505MenuItem.Name = "variant505";
			this.variant505MenuItem.Tag = "";
			this.variant505MenuItem.Click += new EventHandler(this.OnVariant505Click);
			// 
			// variant502TraditionalTable
			// 
			resources.ApplyResources(this.variant502TraditionalMenuItem, "variant502TraditionalTable");
			this.variant502TraditionalMenuItem.Name = "variant502TraditionalTable";
			this.variant502TraditionalMenuItem.Tag = "";
			this.variant502TraditionalMenuItem.Click += new EventHandler(this.OnVariant502TraditionalClick);
			// 
			// variant506
			// 
			resources.ApplyResources(this.variant506MenuItem, "variant506");
			this.variant506MenuItem.Name = "variant506";
			this.variant506MenuItem.Tag = "";
			this.variant506MenuItem.Click += new EventHandler(this.OnVariant506Click);
			// 
			// downloadSharePointActionItemsCostToolStripMenuItem
			// 
			resources.ApplyResources(this.deleteItem, "downloadSharePointActionItemsCostToolStripMenuItem");
			this.deleteItem.Name = "downloadSharePointActionItemsCostToolStripMenuItem";
			this.deleteItem.Tag = "";
			// deleteItem is a CommandItem. Its Click runs OnDeleteClick, whose effect is set by
			// that handler alone.
			this.deleteItem.Click += new EventHandler(this.OnDeleteClick);
			// 
			// uploadToSharePointActionItemsCostToolStripMenuItem
			// 
			resources.ApplyResources(this.uploadActionItemsCostMenuItem, "uploadToSharePointActionItemsCostToolStripMenuItem");
			this.uploadActionItemsCostMenuItem.Name = "uploadToSharePointActionItemsCostToolStripMenuItem";
			this.uploadActionItemsCostMenuItem.Tag = "";
			// OnUploadActionItemsCostClick is subscribed only by this entry.
			this.uploadActionItemsCostMenuItem.Click += new EventHandler(this.OnUploadActionItemsCostClick);
			// 
			// insertGreenEScoreToolStripMenuItem
			// 
			resources.ApplyResources(this.changeOrderItem, "insertGreenEScoreToolStripMenuItem");
			this.changeOrderItem.Name = "insertGreenEScoreToolStripMenuItem";
			this.changeOrderItem.Tag = "";
			this.changeOrderItem.Click += new EventHandler(this.OnChangeOrderClick);
			// 
			// ShowGreenLimitsTablearrayFromAutoImportFeauture
			// 
			resources.ApplyResources(this.groupByMenuItem, "ShowGreenLimitsTablearrayFromAutoImportFeauture");
			this.groupByMenuItem.Name = "ShowGreenLimitsTablearrayFromAutoImportFeauture";
			this.groupByMenuItem.Tag = "";
			this.groupByMenuItem.Click += new EventHandler(this.OnGroupByClick);
			// 
			// toolStripMenuItem54_DataImportFeauture_para_job_file_and_attachments
			// 
			this.miscSeparator4.Name = "toolStripMenuItem54_DataImportFeauture_para_job_file_and_attachments";
			resources.ApplyResources(this.miscSeparator4, "toolStripMenuItem54_DataImportFeauture_para_job_file_and_attachments");
			// 
			// imagesGraphsDiagramsToolStripMenuItem
			// 
			this.imagesMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.pptMenuItem,
				this.insertExcelChartMenuItem,
				this.downloadGraphMenuItem});
			resources.ApplyResources(this.imagesMenuItem, "imagesGraphsDiagramsToolStripMenuItem");
			this.imagesMenuItem.Name = "imagesGraphsDiagramsToolStripMenuItem";
			// The images parent has no Click subscription; its three entries each run their own
			// handler.
			this.imagesMenuItem.Tag = "";
			// 
			// toolStripMenuItem2_PPT
			// 
			this.pptMenuItem.Name = "toolStripMenuItem2_PPT";
			resources.ApplyResources(this.pptMenuItem, "toolStripMenuItem2_PPT");
			this.pptMenuItem.Click += new EventHandler(this.OnExportPptClick);
			// 
			// insertExcelChart
			// 
			this.insertExcelChartMenuItem.Name = "insertExcelChart";
			resources.ApplyResources(this.insertExcelChartMenuItem, "insertExcelChart");
			this.insertExcelChartMenuItem.Click += new EventHandler(this.OnInsertExcelChartClick);
			// 
			// downloadCurrentActiveGraphAsPictureToolStripMenuItem
			// 
			this.downloadGraphMenuItem.Name = "downloadCurrentActiveGraphAsPictureToolStripMenuItem";
			resources.ApplyResources(this.downloadGraphMenuItem, "downloadCurrentActiveGraphAsPictureToolStripMenuItem");
			this.downloadGraphMenuItem.Click += new EventHandler(this.OnDownloadGraphClick);
			// 
			// toolStripMenuItem68
			// 
			this.miscSeparator5.Name = "toolStripMenuItem68";
			resources.ApplyResources(this.miscSeparator5, "toolStripMenuItem68");
			// 
			// variant507ExpFacts
			// 
			this.variant507MenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.variant507FactsMenuItem,
				this.variant507Facts0MenuItem});
			this.variant507MenuItem.Name = "variant507ExpFacts";
			// Variant 507 has a submenu of two entries. OnVariant507FactsClick and
			// OnVariant507Facts0Click are separate methods.
			resources.ApplyResources(this.variant507MenuItem, "variant507ExpFacts");
			// 
			// variant507expfacts
			// 
			this.variant507FactsMenuItem.Name = "variant507expfacts";
			resources.ApplyResources(this.variant507FactsMenuItem, "variant507expfacts");
			this.variant507FactsMenuItem.Click += new EventHandler(this.OnVariant507FactsClick);
			// 
			// variant507expfacts0
			// 
			this.variant507Facts0MenuItem.Name = "variant507expfacts0";
			resources.ApplyResources(this.variant507Facts0MenuItem, "variant507expfacts0");
			this.variant507Facts0MenuItem.Click += new EventHandler(this.OnVariant507Facts0Click);
			// 
			// toolStripMenuItem70
			// 
			resources.ApplyResources(this.miscSeparator6, "toolStripMenuItem70");
			this.miscSeparator6.Name = "toolStripMenuItem70";
			// 
			// saveAsPNGSVGXAML1ToolStripMenuItem
			// 
			resources.ApplyResources(this.saveAsImageMenuItem, "saveAsPNGSVGXAML1ToolStripMenuItem");
			this.saveAsImageMenuItem.Name = "saveAsPNGSVGXAML1ToolStripMenuItem";
			this.saveAsImageMenuItem.Tag = "";
			this.saveAsImageMenuItem.Click += new EventHandler(this.OnSaveAsImageClick);
			// 
			// toolStripMenuItem49
			// 
			this.miscSeparator7.Name = "toolStripMenuItem49";
			resources.ApplyResources(this.miscSeparator7, "toolStripMenuItem49");
			// 
			// toolStripMenuItem__37473
			// 
			resources.ApplyResources(this.importStep2MenuItem, "toolStripMenuItem__37473");
			this.importStep2MenuItem.Name = "toolStripMenuItem__37473";
			// This and the next four import entries are CommandItem instances carrying long fixed
			// Tag strings. Only code that reads Tag can make use of them; nothing in this method
			// does.
			this.importStep2MenuItem.Tag = "__doac_3360OLD_DoNotUse_OR_MRCA_2803_2606__FNG_135_373w_Import_de_files_from_step2_folder";
			this.importStep2MenuItem.Click += new EventHandler(this.OnImportStep2Click);
			// 
			// toolStripMenuItem__293838
			// 
			resources.ApplyResources(this.importSupplierMenuItem, "toolStripMenuItem__293838");
			this.importSupplierMenuItem.Name = "toolStripMenuItem__293838";
			this.importSupplierMenuItem.Tag = "__doac_3360OLD_DoNotUse_OR_MRCA_2803_2606__Import_de_files_from_supplier_folder";
			// OnImportSupplierClick also serves importSupplierButton on the toolbar, and
			// OnImportFilesClick on the next entry also serves importFilesButton. The second and
			// third import-files entries have handlers of their own.
			this.importSupplierMenuItem.Click += new EventHandler(this.OnImportSupplierClick);
			// 
			// toolStripMenuItem___473
			// 
			resources.ApplyResources(this.importFilesMenuItem, "toolStripMenuItem___473");
			this.importFilesMenuItem.Name = "toolStripMenuItem___473";
			// importFilesMenuItem, importFilesMenuItem2 and variant510CalibrationMenuItem carry
			// one identical Tag. A lookup by that Tag value would match all three.
			this.importFilesMenuItem.Tag = "__doac_3360OLD_DoNotUse_OR_MRCA_2803_2606__FNG_135_373w_Import_de_files_from_CA06969_um";
			this.importFilesMenuItem.Click += new EventHandler(this.OnImportFilesClick);
			// 
			// toolStripMenuItem372
			// 
			resources.ApplyResources(this.importFilesMenuItem2, "toolStripMenuItem372");
			this.importFilesMenuItem2.Name = "toolStripMenuItem372";
			this.importFilesMenuItem2.Tag = "__doac_3360OLD_DoNotUse_OR_MRCA_2803_2606__FNG_135_373w_Import_de_files_from_CA06969_um";
			this.importFilesMenuItem2.Click += new EventHandler(this.OnImportFiles2Click);
			// 
			// tbd
			// 
			resources.ApplyResources(this.importFilesMenuItem3, "tbd");
			this.importFilesMenuItem3.Name = "tbd";
			// The two literals joined with + form a single constant string, with no space or
			// separator inserted at the join.
			this.importFilesMenuItem3.Tag = "004_wn1_bearbeiten_bitte_Copy_De_Files_wn1_maerz_2804ABC_____bearbeiten__Import_de" +
				"_files_from_CA06969_um";
			this.importFilesMenuItem3.Click += new EventHandler(this.OnImportFiles3Click);
			// 
			// toolStripMenuItem212256
			// 
			this.addLocalHazardMenuItem.Name = "toolStripMenuItem212256";
			resources.ApplyResources(this.addLocalHazardMenuItem, "toolStripMenuItem212256");
			this.addLocalHazardMenuItem.Tag = "";
			// addLocalHazardMenuItem is a standard ToolStripMenuItem, unlike the five CommandItem
			// import entries just above it.
			this.addLocalHazardMenuItem.Click += new EventHandler(this.OnAddLocalHazardClick);
			// 
			// toolStripMenuItem16
			// 
			this.miscSeparator8.Name = "toolStripMenuItem16";
			resources.ApplyResources(this.miscSeparator8, "toolStripMenuItem16");
			// 
			// toolStripMenuItem16_convert_xcel_cell_value_from_or_to_short_number
			// 
			this.convertShortNumberMenuItem.Name = "toolStripMenuItem16_convert_xcel_cell_value_from_or_to_short_number";
			resources.ApplyResources(this.convertShortNumberMenuItem, "toolStripMenuItem16_convert_xcel_cell_value_from_or_to_short_number");
			// The two convert entries bind OnConvertShortNumberClick and
			// OnConvertShortNumber2Click, which are separate methods.
			this.convertShortNumberMenuItem.Click += new EventHandler(this.OnConvertShortNumberClick);
			// 
			// toolStripMenuItem16A
			// 
			this.convertShortNumberMenuItem2.Name = "toolStripMenuItem16A";
			resources.ApplyResources(this.convertShortNumberMenuItem2, "toolStripMenuItem16A");
			this.convertShortNumberMenuItem2.Click += new EventHandler(this.OnConvertShortNumber2Click);
			// 
			// toolStripMenuItem19
			// 
			this.miscSeparator9.Name = "toolStripMenuItem19";
			resources.ApplyResources(this.miscSeparator9, "toolStripMenuItem19");
			// 
			// centerwithColumnsPopulatedWITH_Values_FROM_Axis_FOR_all_other_All_Rows__except_Row1__3_4toolStripMenuItem
			// 
			resources.ApplyResources(this.generateReportMenuItem, "centerwithColumnsPopulatedWITH_Values_FROM_Axis_FOR_all_other_All_Rows__except_Row1__3_4toolStripMenuItem");
			this.generateReportMenuItem.Name = "centerwithColumnsPopulatedWITH_Values_FROM_Axis_FOR_all_other_All_Rows__except_Row1__3_4toolStripMenuItem";
			this.generateReportMenuItem.Tag = "";
			this.generateReportMenuItem.Click += new EventHandler(this.GenerateSelectedReport);
			// 
			// toolStripMenuItem37
			// 
			this.miscSeparator10.Name = "toolStripMenuItem37";
			resources.ApplyResources(this.miscSeparator10, "toolStripMenuItem37");
			// 
			// delete5XRowsToolStripMenuItem
			// 
			this.delete5RowsMenuItem.Name = "delete5XRowsToolStripMenuItem";
			resources.ApplyResources(this.delete5RowsMenuItem, "delete5XRowsToolStripMenuItem");
			this.delete5RowsMenuItem.Tag = "";
			this.delete5RowsMenuItem.Click += new EventHandler(this.UpdateSelectedBackLinks);
			// 
			// insert5XRowsToolStripMenuItem
			// 
			resources.ApplyResources(this.insert5RowsMenuItem, "insert5XRowsToolStripMenuItem");
			this.insert5RowsMenuItem.Name = "insert5XRowsToolStripMenuItem";
			this.insert5RowsMenuItem.Tag = "";
			// UpdateSelectedBackLinks on the entry above and OnFindBackLinksClick here are
			// different handlers, each used by one entry only.
			this.insert5RowsMenuItem.Click += new EventHandler(this.OnFindBackLinksClick);
			// 
			// toolStripMenuItem45_MIKE4_repaircalculations
			// 
			this.miscSeparator11.Name = "toolStripMenuItem45_MIKE4_repaircalculations";
			resources.ApplyResources(this.miscSeparator11, "toolStripMenuItem45_MIKE4_repaircalculations");
			// 
			// toolStripMenuItem78_MIKE5_temporarily
			// 
			resources.ApplyResources(this.temporaryMenuItem, "toolStripMenuItem78_MIKE5_temporarily");
			this.temporaryMenuItem.Name = "toolStripMenuItem78_MIKE5_temporarily";
			// 
			// Separate_on_BU_column_due_north_in_step1_and_generate_one_report_for_each_bu
			// 
			resources.ApplyResources(this.miscSeparator12, "Separate_on_BU_column_due_north_in_step1_and_generate_one_report_for_each_bu");
			// miscSeparator12 is a ToolStripSeparator, so however its resource key reads, it draws
			// only a divider line and carries no text. Resources under this key can set only
			// properties that a separator has.
			this.miscSeparator12.Name = "Separate_on_BU_column_due_north_in_step1_and_generate_one_report_for_each_bu";
			// 
			// collectSoftwareComponentsFromBlocksDueSouthForEmailInjectionToolStripMenuItem
			// 
			resources.ApplyResources(this.addFilterMenuItem, "collectSoftwareComponentsFromBlocksDueSouthForEmailInjectionToolStripMenuItem");
			this.addFilterMenuItem.Name = "collectSoftwareComponentsFromBlocksDueSouthForEmailInjectionToolStripMenuItem";
			this.addFilterMenuItem.Tag = "";
			this.addFilterMenuItem.Click += new EventHandler(this.AddFilterForSelectedEntity);
			// 
			// toolStripMenuItem88888888_2
			// 
			this.miscSeparator13.Name = "toolStripMenuItem88888888_2";
			resources.ApplyResources(this.miscSeparator13, "toolStripMenuItem88888888_2");
			// 
			// searchAndReplaceToolStripMenuItem
			// 
			this.searchAndReplaceMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.searchAndReplaceAllMenuItem,
				this.searchAndReplaceSelectionMenuItem,
				this.startDragMenuItem,
				this.toFormat16MenuItem,
				this.toFormat8MenuItem,
				this.toFormat5MenuItem});
			// The search-and-replace submenu groups six entries, three of them toFormat entries,
			// each with its own handler. The parent entry itself has no Click subscription.
			this.searchAndReplaceMenuItem.Name = "searchAndReplaceToolStripMenuItem";
			resources.ApplyResources(this.searchAndReplaceMenuItem, "searchAndReplaceToolStripMenuItem");
			// 
			// searchAndReplaceAllVariantsToolStripMenuItem
			// 
			resources.ApplyResources(this.searchAndReplaceAllMenuItem, "searchAndReplaceAllVariantsToolStripMenuItem");
			this.searchAndReplaceAllMenuItem.Name = "searchAndReplaceAllVariantsToolStripMenuItem";
			// Replacing in all variants and replacing in the selected region are separate
			// handlers, so scope is decided by which entry is clicked, not by a parameter.
			this.searchAndReplaceAllMenuItem.Click += new EventHandler(this.OnSearchAndReplaceAllClick);
			// 
			// searchAndReplaceInSelectedRegionToolStripMenuItem
			// 
			resources.ApplyResources(this.searchAndReplaceSelectionMenuItem, "searchAndReplaceInSelectedRegionToolStripMenuItem");
			this.searchAndReplaceSelectionMenuItem.Name = "searchAndReplaceInSelectedRegionToolStripMenuItem";
			this.searchAndReplaceSelectionMenuItem.Click += new EventHandler(this.OnSearchAndReplaceSelectionClick);
			// 
			// startToDragInExcelToolStripMenuItem
			// 
			resources.ApplyResources(this.startDragMenuItem, "startToDragInExcelToolStripMenuItem");
			this.startDragMenuItem.Name = "startToDragInExcelToolStripMenuItem";
			this.startDragMenuItem.Click += new EventHandler(this.OnStartDragClick);
			// 
			// toFormat16ToolStripMenuItem
			// 
			resources.ApplyResources(this.toFormat16MenuItem, "toFormat16ToolStripMenuItem");
			this.toFormat16MenuItem.Name = "toFormat16ToolStripMenuItem";
			this.toFormat16MenuItem.Click += new EventHandler(this.OnToFormat16Click);
			// 
			// toFormat8ToolStripMenuItem
			// 
			resources.ApplyResources(this.toFormat8MenuItem, "toFormat8ToolStripMenuItem");
			this.toFormat8MenuItem.Name = "toFormat8ToolStripMenuItem";
			this.toFormat8MenuItem.Click += new EventHandler(this.OnToFormat8Click);
			// 
			// toFormat5ToolStripMenuItem
			// 
			resources.ApplyResources(this.toFormat5MenuItem, "toFormat5ToolStripMenuItem");
			this.toFormat5MenuItem.Name = "toFormat5ToolStripMenuItem";
			this.toFormat5MenuItem.Click += new EventHandler(this.OnToFormat5Click);
			// 
			// rename_all_lon_worksheets
			// 
			resources.ApplyResources(this.renameWorksheetsMenuItem, "rename_all_lon_worksheets");
			this.renameWorksheetsMenuItem.Name = "rename_all_lon_worksheets";
			// renameWorksheetsMenuItem is the last of the third menu's 44 entries and follows the
			// search-and-replace submenu directly.
			this.renameWorksheetsMenuItem.Click += new EventHandler(this.OnRenameWorksheetsClick);
			// 
			// copyOColumnValuesToRChecked_onlyToolStripMenuItem
			// 
			this.copyColumnValuesMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.copyOToQ1MenuItem,
				this.copyOToQ2MenuItem,
				this.copyOToQ3MenuItem,
				this.copyOToQ4MenuItem,
				this.copyOToQ5MenuItem,
				this.copyOToQ6MenuItem,
				this.copyOToQ7MenuItem,
				this.copySeparator1,
				this.copyOToQ1SummaryMenuItem,
				this.copyOToQ2SummaryMenuItem,
				this.copySeparator2,
				this.copyAndConvertMenuItem,
				this.copySeparator3,
				this.insertScriptMenuItem,
				this.copySeparator4,
				this.downloadTestFileMenuItem,
				this.copySeparator5,
				this.createCalibrationTableMenuItem,
				this.variant510CalibrationMenuItem,
				this.variant510CalibrationExtendedMenuItem});
			// This fourth top-level menu holds twenty entries, including five separators. Its
			// seven numbered copy entries and two summary entries each have their own handler.
			this.copyColumnValuesMenu.Name = "copyOColumnValuesToRChecked_onlyToolStripMenuItem";
			resources.ApplyResources(this.copyColumnValuesMenu, "copyOColumnValuesToRChecked_onlyToolStripMenuItem");
			// 
			// toolStripMenuItem_copyOToQ_1
			// 
			resources.ApplyResources(this.copyOToQ1MenuItem, "toolStripMenuItem_copyOToQ_1");
			this.copyOToQ1MenuItem.Name = "toolStripMenuItem_copyOToQ_1";
			this.copyOToQ1MenuItem.Tag = "";
			// The seven copy entries bind, in order, to OnCopyOToQ1Click through OnCopyOToQ7Click.
			// The digit in each field, resource key and handler name matches, which keeps them
			// easy to pair when one is added.
			this.copyOToQ1MenuItem.Click += new EventHandler(this.OnCopyOToQ1Click);
			// 
			// toolStripMenuItem_copyOToQ_2
			// 
			resources.ApplyResources(this.copyOToQ2MenuItem, "toolStripMenuItem_copyOToQ_2");
			this.copyOToQ2MenuItem.Name = "toolStripMenuItem_copyOToQ_2";
			this.copyOToQ2MenuItem.Tag = "";
			this.copyOToQ2MenuItem.Click += new EventHandler(this.OnCopyOToQ2Click);
			// 
			// toolStripMenuItem_copyOToQ_3
			// 
			this.copyOToQ3MenuItem.Name = "toolStripMenuItem_copyOToQ_3";
			resources.ApplyResources(this.copyOToQ3MenuItem, "toolStripMenuItem_copyOToQ_3");
			this.copyOToQ3MenuItem.Tag = "";
			this.copyOToQ3MenuItem.Click += new EventHandler(this.OnCopyOToQ3Click);
			// 
			// toolStripMenuItem_copyOToQ_4
			// 
			resources.ApplyResources(this.copyOToQ4MenuItem, "toolStripMenuItem_copyOToQ_4");
			this.copyOToQ4MenuItem.Name = "toolStripMenuItem_copyOToQ_4";
			this.copyOToQ4MenuItem.Tag = "";
			this.copyOToQ4MenuItem.Click += new EventHandler(this.OnCopyOToQ4Click);
			// 
			// toolStripMenuItem_copyOToQ_5
			// 
			this.copyOToQ5MenuItem.Name = "toolStripMenuItem_copyOToQ_5";
			resources.ApplyResources(this.copyOToQ5MenuItem, "toolStripMenuItem_copyOToQ_5");
			this.copyOToQ5MenuItem.Tag = "";
			this.copyOToQ5MenuItem.Click += new EventHandler(this.OnCopyOToQ5Click);
			// 
			// toolStripMenuItem_copyOToQ_6
			// 
			resources.ApplyResources(this.copyOToQ6MenuItem, "toolStripMenuItem_copyOToQ_6");
			this.copyOToQ6MenuItem.Name = "toolStripMenuItem_copyOToQ_6";
			this.copyOToQ6MenuItem.Tag = "";
			this.copyOToQ6MenuItem.Click += new EventHandler(this.OnCopyOToQ6Click);
			// 
			// toolStripMenuItem_copyOToQ_7
			// 
			resources.ApplyResources(this.copyOToQ7MenuItem, "toolStripMenuItem_copyOToQ_7");
			this.copyOToQ7MenuItem.Name = "toolStripMenuItem_copyOToQ_7";
			this.copyOToQ7MenuItem.Tag = "";
			this.copyOToQ7MenuItem.Click += new EventHandler(this.OnCopyOToQ7Click);
			// 
			// toolStripSeparator
			// 
			this.copySeparator1.Name = "toolStripSeparator";
			// This separator's Name and key are the bare word toolStripSeparator; ApplyResources
			// treats it as an ordinary key like any other.
			resources.ApplyResources(this.copySeparator1, "toolStripSeparator");
			// 
			// toolStripMenuItem_copyOToQ_1__summary
			// 
			this.copyOToQ1SummaryMenuItem.Name = "toolStripMenuItem_copyOToQ_1__summary";
			resources.ApplyResources(this.copyOToQ1SummaryMenuItem, "toolStripMenuItem_copyOToQ_1__summary");
			// The two summary entries run OnCopyOToQ1SummaryClick and OnCopyOToQ2SummaryClick,
			// which are distinct from the numbered copy handlers above.
			this.copyOToQ1SummaryMenuItem.Click += new EventHandler(this.OnCopyOToQ1SummaryClick);
			// 
			// toolStripMenuItem_copyOToQ_2__summary
			// 
			this.copyOToQ2SummaryMenuItem.Name = "toolStripMenuItem_copyOToQ_2__summary";
			resources.ApplyResources(this.copyOToQ2SummaryMenuItem, "toolStripMenuItem_copyOToQ_2__summary");
			this.copyOToQ2SummaryMenuItem.Click += new EventHandler(this.OnCopyOToQ2SummaryClick);
			// 
			// toolStripSeparator1
			// 
			this.copySeparator2.Name = "toolStripSeparator1";
			resources.ApplyResources(this.copySeparator2, "toolStripSeparator1");
			// 
			// copyAndConvertToolStripMenuItem
			// 
			this.copyAndConvertMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.pasteValueToStep3MenuItem,
				this.convertSeparator1,
				this.pasteGrayScaleToStep3MenuItem,
				this.pasteSpecialMenuItem,
				this.convertSeparator2,
				this.pasteValueToStep2MenuItem,
				this.pasteValuesToFilterMenuItem,
				this.convertSeparator3,
				this.pasteValuesToFilterGreyMenuItem});
			// The copy-and-convert submenu holds six paste entries, split by three separators;
			// each paste entry has its own handler.
			this.copyAndConvertMenuItem.Name = "copyAndConvertToolStripMenuItem";
			resources.ApplyResources(this.copyAndConvertMenuItem, "copyAndConvertToolStripMenuItem");
			this.copyAndConvertMenuItem.Tag = "";
			// 
			// pasteValueToStep3ToolStripMenuItem
			// 
			this.pasteValueToStep3MenuItem.Name = "pasteValueToStep3ToolStripMenuItem";
			resources.ApplyResources(this.pasteValueToStep3MenuItem, "pasteValueToStep3ToolStripMenuItem");
			this.pasteValueToStep3MenuItem.Click += new EventHandler(this.OnPasteValueToStep3Click);
			// 
			// separator
			// 
			this.convertSeparator1.Name = "separator";
			// Name and key are just separator here. Resource names must be unique within the file,
			// so no other item may use this key.
			resources.ApplyResources(this.convertSeparator1, "separator");
			// 
			// pasteGrayScaleToStep3ToolStripMenuItem
			// 
			resources.ApplyResources(this.pasteGrayScaleToStep3MenuItem, "pasteGrayScaleToStep3ToolStripMenuItem");
			this.pasteGrayScaleToStep3MenuItem.Name = "pasteGrayScaleToStep3ToolStripMenuItem";
			this.pasteGrayScaleToStep3MenuItem.Click += new EventHandler(this.OnPasteGrayScaleToStep3Click);
			// 
			// toolStripMenuItem1__
			// 
			resources.ApplyResources(this.pasteSpecialMenuItem, "toolStripMenuItem1__");
			this.pasteSpecialMenuItem.Name = "toolStripMenuItem1__";
			this.pasteSpecialMenuItem.Click += new EventHandler(this.OnPasteSpecialClick);
			// 
			// toolStripMenuItem2__
			// 
			this.convertSeparator2.Name = "toolStripMenuItem2__";
			resources.ApplyResources(this.convertSeparator2, "toolStripMenuItem2__");
			// 
			// pasteValueToStep2ToolStripMenuItem
			// 
			this.pasteValueToStep2MenuItem.Name = "pasteValueToStep2ToolStripMenuItem";
			resources.ApplyResources(this.pasteValueToStep2MenuItem, "pasteValueToStep2ToolStripMenuItem");
			// Pasting values to step 2 and to step 3 use separate handlers, as do the grey-scale
			// forms of the step 3 and filter pastes.
			this.pasteValueToStep2MenuItem.Click += new EventHandler(this.OnPasteValueToStep2Click);
			// 
			// pasteValuesToFilterToolStripMenuItem
			// 
			resources.ApplyResources(this.pasteValuesToFilterMenuItem, "pasteValuesToFilterToolStripMenuItem");
			this.pasteValuesToFilterMenuItem.Name = "pasteValuesToFilterToolStripMenuItem";
			this.pasteValuesToFilterMenuItem.Click += new EventHandler(this.OnPasteValuesToFilterClick);
			// 
			// toolStripMenuItem3_
			// 
			this.convertSeparator3.Name = "toolStripMenuItem3_";
			resources.ApplyResources(this.convertSeparator3, "toolStripMenuItem3_");
			// 
			// pasteValuesToFilterAsGreyScaleToolStripMenuItem
			// 
			resources.ApplyResources(this.pasteValuesToFilterGreyMenuItem, "pasteValuesToFilterAsGreyScaleToolStripMenuItem");
			this.pasteValuesToFilterGreyMenuItem.Name = "pasteValuesToFilterAsGreyScaleToolStripMenuItem";
			this.pasteValuesToFilterGreyMenuItem.Click += new EventHandler(this.OnPasteValuesToFilterGreyClick);
			// 
			// tooltip44444_
			// 
			this.copySeparator3.Name = "tooltip44444_";
			resources.ApplyResources(this.copySeparator3, "tooltip44444_");
			// 
			// insertPythonScriptToInsertFileIntoeStep3orLaterToolStripMenuItem
			// 
			this.insertScriptMenuItem.Name = "insertPythonScriptToInsertFileIntoeStep3orLaterToolStripMenuItem";
			resources.ApplyResources(this.insertScriptMenuItem, "insertPythonScriptToInsertFileIntoeStep3orLaterToolStripMenuItem");
			this.insertScriptMenuItem.Click += new EventHandler(this.OnInsertScriptClick);
			// 
			// toolStripMenuItem6_
			// 
			this.copySeparator4.Name = "toolStripMenuItem6_";
			resources.ApplyResources(this.copySeparator4, "toolStripMenuItem6_");
			// 
			// downloadTestFileForPythonImportScriptToolStripMenuItem
			// 
			resources.ApplyResources(this.downloadTestFileMenuItem, "downloadTestFileForPythonImportScriptToolStripMenuItem");
			this.downloadTestFileMenuItem.Name = "downloadTestFileForPythonImportScriptToolStripMenuItem";
			this.downloadTestFileMenuItem.Click += new EventHandler(this.OnDownloadTestFileClick);
			// 
			// toolStripMenuItem10_
			// 
			this.copySeparator5.Name = "toolStripMenuItem10_";
			resources.ApplyResources(this.copySeparator5, "toolStripMenuItem10_");
			// 
			// createNewCalibrationTableForWn3_faster_and_better_than_the_ProD1_compStat_ToolToolStripMenuItem
			// 
			resources.ApplyResources(this.createCalibrationTableMenuItem, "createNewCalibrationTableForWn3_faster_and_better_than_the_ProD1_compStat_ToolToolStripMenuItem");
			this.createCalibrationTableMenuItem.Name = "createNewCalibrationTableForWn3_faster_and_better_than_the_ProD1_compStat_ToolToolStripMenuItem";
			this.createCalibrationTableMenuItem.Tag = "[R]";
			// Tag [R] marks this calibration-table entry. The two variant 510 calibration entries
			// after it carry different Tags, one of them empty.
			this.createCalibrationTableMenuItem.Click += new EventHandler(this.OnCreateCalibrationTableClick);
			// 
			// variant510CalibrationTable
			// 
			this.variant510CalibrationMenuItem.Name = "variant510CalibrationTable";
			resources.ApplyResources(this.variant510CalibrationMenuItem, "variant510CalibrationTable");
			this.variant510CalibrationMenuItem.Tag = "__doac_3360OLD_DoNotUse_OR_MRCA_2803_2606__FNG_135_373w_Import_de_files_from_CA06969_um";
			this.variant510CalibrationMenuItem.Click += new EventHandler(this.OnVariant510CalibrationClick);
			// 
			// variant510CalibrationTableExtendedColumns
			// 
			this.variant510CalibrationExtendedMenuItem.Name = "variant510CalibrationTableExtendedColumns";
			resources.ApplyResources(this.variant510CalibrationExtendedMenuItem, "variant510CalibrationTableExtendedColumns");
			this.variant510CalibrationExtendedMenuItem.Tag = "";
			// The extended variant 510 calibration entry runs its own handler, apart from the
			// plain one above it.
			this.variant510CalibrationExtendedMenuItem.Click += new EventHandler(this.OnVariant510CalibrationExtendedClick);
			// 
			// miscellaneous
			// 
			this.miscellaneousMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.settingsMenu,
				this.backupSeparator,
				this.backMenuItem,
				this.forwardMenuItem,
				this.miscellaneousSeparator,
				this.superscriptMenuItem});
			// The field miscellaneousMenu holds the menu named miscellaneous, fifth on the menu
			// bar, while miscellaneousMenuItem is the third. They are different menus.
			this.miscellaneousMenu.Name = "miscellaneous";
			resources.ApplyResources(this.miscellaneousMenu, "miscellaneous");
			// 
			// settingsMenu
			// 
			this.settingsMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.noRoundingMenuItem,
				this.roundOneMoreMenuItem,
				this.roundInsideMenuItem,
				this.additionalRoundingMenuItem,
				this.additionalRounding2MenuItem,
				this.disableGreenLimitsMenuItem,
				this.disableExperimentalMenuItem,
				this.useEffectScoreMenuItem,
				this.deactivatePortfolioCodeMenuItem,
				this.useLatestLoggerExcelMenuItem,
				this.useLatestLoggerUploadMenuItem,
				this.noUniqueColorMenuItem,
				this.noWarningsMenuItem,
				this.useUserValues1MenuItem,
				this.useUserValues2MenuItem,
				this.settingsSeparator1,
				this.useDatabaseMenuItem,
				this.useRawMeasurementsMenuItem,
				this.settingsSeparator2,
				this.additionalFunctionality1MenuItem,
				this.additionalFunctionality2MenuItem});
			this.settingsMenu.Name = "settingsMenu";
			resources.ApplyResources(this.settingsMenu, "settingsMenu");
			// Tag [Z] is set on this parent entry, which holds twenty-one items, two of them
			// separators. Several entries inside carry short-word Tags instead of bracketed
			// letters.
			this.settingsMenu.Tag = "[Z]";
			// 
			// donotuserounding
			// 
			resources.ApplyResources(this.noRoundingMenuItem, "donotuserounding");
			this.noRoundingMenuItem.Name = "donotuserounding";
			// Tags none, round1, round2 and round3 appear on the rounding entries. round1 is used
			// by both roundOneMoreMenuItem and additionalRoundingMenuItem, so code matching
			// entries by Tag cannot tell those two apart without another check.
			this.noRoundingMenuItem.Tag = "none";
			// OnNoRoundingClick also serves noRoundingButton on the toolbar; clicking either one
			// runs the same code.
			this.noRoundingMenuItem.Click += new EventHandler(this.OnNoRoundingClick);
			// 
			// roundonemoreinexcel1
			// 
			resources.ApplyResources(this.roundOneMoreMenuItem, "roundonemoreinexcel1");
			this.roundOneMoreMenuItem.Name = "roundonemoreinexcel1";
			this.roundOneMoreMenuItem.Tag = "round1";
			this.roundOneMoreMenuItem.Click += new EventHandler(this.OnRoundOneMoreClick);
			// 
			// roundinsideProDBut
			// 
			resources.ApplyResources(this.roundInsideMenuItem, "roundinsideProDBut");
			this.roundInsideMenuItem.Name = "roundinsideProDBut";
			this.roundInsideMenuItem.Tag = "round2";
			this.roundInsideMenuItem.Click += new EventHandler(this.OnRoundInsideClick);
			// 
			// useAdditionalRoundingForWn2AllVariants
			// 
			resources.ApplyResources(this.additionalRoundingMenuItem, "useAdditionalRoundingForWn2AllVariants");
			this.additionalRoundingMenuItem.Name = "useAdditionalRoundingForWn2AllVariants";
			this.additionalRoundingMenuItem.Tag = "round1";
			this.additionalRoundingMenuItem.Click += new EventHandler(this.OnAdditionalRoundingClick);
			// 
			// UseAdditionalRoundingProDB_2_for_wn2
			// 
			resources.ApplyResources(this.additionalRounding2MenuItem, "UseAdditionalRoundingProDB_2_for_wn2");
			this.additionalRounding2MenuItem.Name = "UseAdditionalRoundingProDB_2_for_wn2";
			this.additionalRounding2MenuItem.Tag = "round3";
			// OnAdditionalRounding2Click is also bound to findFormulaInSheetButton on the toolbar.
			this.additionalRounding2MenuItem.Click += new EventHandler(this.OnAdditionalRounding2Click);
			// 
			// disableGreenLimitsInMonthlyScorecard
			// 
			resources.ApplyResources(this.disableGreenLimitsMenuItem, "disableGreenLimitsInMonthlyScorecard");
			this.disableGreenLimitsMenuItem.Name = "disableGreenLimitsInMonthlyScorecard";
			// OnDisableGreenLimitsClick is shared with toolButton24 on the toolbar.
			this.disableGreenLimitsMenuItem.Click += new EventHandler(this.OnDisableGreenLimitsClick);
			// 
			// disableExperimentalFunctions
			// 
			resources.ApplyResources(this.disableExperimentalMenuItem, "disableExperimentalFunctions");
			this.disableExperimentalMenuItem.Name = "disableExperimentalFunctions";
			this.disableExperimentalMenuItem.Click += new EventHandler(this.OnDisableExperimentalClick);
			// 
			// useEEffectScore
			// 
			resources.ApplyResources(this.useEffectScoreMenuItem, "useEEffectScore");
			this.useEffectScoreMenuItem.Name = "useEEffectScore";
			this.useEffectScoreMenuItem.Tag = "yellow";
			// OnUseEffectScoreClick is shared with findFormulaInWorkbookButton on the toolbar.
			this.useEffectScoreMenuItem.Click += new EventHandler(this.OnUseEffectScoreClick);
			// 
			// deactivateCodeForDCPortfolios
			// 
			resources.ApplyResources(this.deactivatePortfolioCodeMenuItem, "deactivateCodeForDCPortfolios");
			this.deactivatePortfolioCodeMenuItem.Name = "deactivateCodeForDCPortfolios";
			// Tag chang1 appears twice in this method: here and on forwardMenuItem in the same
			// top-level menu. The Tag alone does not identify one entry.
			this.deactivatePortfolioCodeMenuItem.Tag = "chang1";
			this.deactivatePortfolioCodeMenuItem.Click += new EventHandler(this.OnDeactivatePortfolioCodeClick);
			// 
			// useLatestDEloggerExcel
			// 
			resources.ApplyResources(this.useLatestLoggerExcelMenuItem, "useLatestDEloggerExcel");
			this.useLatestLoggerExcelMenuItem.Name = "useLatestDEloggerExcel";
			this.useLatestLoggerExcelMenuItem.Click += new EventHandler(this.OnUseLatestLoggerExcelClick);
			// 
			// useLatestDEloggerUpload
			// 
			resources.ApplyResources(this.useLatestLoggerUploadMenuItem, "useLatestDEloggerUpload");
			this.useLatestLoggerUploadMenuItem.Name = "useLatestDEloggerUpload";
			// OnUseLatestLoggerUploadClick is shared with toolButton3 on the toolbar, while the
			// sibling entry just above uses a different handler.
			this.useLatestLoggerUploadMenuItem.Click += new EventHandler(this.OnUseLatestLoggerUploadClick);
			// 
			// doNotUseUniqueColorForEachCost
			// 
			resources.ApplyResources(this.noUniqueColorMenuItem, "doNotUseUniqueColorForEachCost");
			this.noUniqueColorMenuItem.Name = "doNotUseUniqueColorForEachCost";
			this.noUniqueColorMenuItem.Tag = "_nolongerusedseehorizontalcosting";
			this.noUniqueColorMenuItem.Click += new EventHandler(this.OnNoUniqueColorClick);
			// 
			// doNotDisplayWarningMessages
			// 
			resources.ApplyResources(this.noWarningsMenuItem, "doNotDisplayWarningMessages");
			this.noWarningsMenuItem.Name = "doNotDisplayWarningMessages";
			this.noWarningsMenuItem.Tag = "_twice";
			this.noWarningsMenuItem.Click += new EventHandler(this.OnNoWarningsClick);
			// 
			// useWindrunner1fromUserInsteadOfDB
			// 
			resources.ApplyResources(this.useUserValues1MenuItem, "useWindrunner1fromUserInsteadOfDB");
			this.useUserValues1MenuItem.Name = "useWindrunner1fromUserInsteadOfDB";
			// The two user-values entries run separate handlers, so each can be changed without
			// touching the other.
			this.useUserValues1MenuItem.Click += new EventHandler(this.OnUseUserValues1Click);
			// 
			// useWindrunner2fromUserInsteadOfDB
			// 
			resources.ApplyResources(this.useUserValues2MenuItem, "useWindrunner2fromUserInsteadOfDB");
			this.useUserValues2MenuItem.Name = "useWindrunner2fromUserInsteadOfDB";
			this.useUserValues2MenuItem.Click += new EventHandler(this.OnUseUserValues2Click);
			// 
			// toolStripMenuItem71
			// 
			this.settingsSeparator1.Name = "toolStripMenuItem71";
			resources.ApplyResources(this.settingsSeparator1, "toolStripMenuItem71");
			// 
			// useZimLabDatabase
			// 
			resources.ApplyResources(this.useDatabaseMenuItem, "useZimLabDatabase");
			this.useDatabaseMenuItem.Name = "useZimLabDatabase";
			this.useDatabaseMenuItem.Tag = "[D]";
			this.useDatabaseMenuItem.Click += new EventHandler(this.OnUseDatabaseClick);
			// 
			// useraw_ADQSCGlucoseMeasurements_from_ZimLab_Database
			// 
			resources.ApplyResources(this.useRawMeasurementsMenuItem, "useraw_ADQSCGlucoseMeasurements_from_ZimLab_Database");
			this.useRawMeasurementsMenuItem.Name = "useraw_ADQSCGlucoseMeasurements_from_ZimLab_Database";
			this.useRawMeasurementsMenuItem.Tag = "";
			// OnUseRawMeasurementsClick and OnUseDatabaseClick on the entry above are separate
			// methods, though both entries sit in the same separator group.
			this.useRawMeasurementsMenuItem.Click += new EventHandler(this.OnUseRawMeasurementsClick);
			// 
			// toolStripMenuItem98
			// 
			this.settingsSeparator2.Name = "toolStripMenuItem98";
			resources.ApplyResources(this.settingsSeparator2, "toolStripMenuItem98");
			// 
			// additionalFunctionalityChannel1_ProD3toCompStatMIKE
			// 
			resources.ApplyResources(this.additionalFunctionality1MenuItem, "additionalFunctionalityChannel1_ProD3toCompStatMIKE");
			this.additionalFunctionality1MenuItem.Name = "additionalFunctionalityChannel1_ProD3toCompStatMIKE";
			// The two additional-functionality entries close the settings submenu, each with its
			// own handler.
			this.additionalFunctionality1MenuItem.Click += new EventHandler(this.OnAdditionalFunctionality1Click);
			// 
			// additionalFunctionalityChannel1_TestDrive
			// 
			resources.ApplyResources(this.additionalFunctionality2MenuItem, "additionalFunctionalityChannel1_TestDrive");
			this.additionalFunctionality2MenuItem.Name = "additionalFunctionalityChannel1_TestDrive";
			this.additionalFunctionality2MenuItem.Click += new EventHandler(this.OnAdditionalFunctionality2Click);
			// 
			// backupAndRestoreChannelToolStripMenuItem
			// 
			this.backupSeparator.Name = "backupAndRestoreChannelToolStripMenuItem";
			resources.ApplyResources(this.backupSeparator, "backupAndRestoreChannelToolStripMenuItem");
			// 
			// copyAllWorkbookContentsIntoATemporaryFileToolStripMenuItem
			// 
			resources.ApplyResources(this.backMenuItem, "copyAllWorkbookContentsIntoATemporaryFileToolStripMenuItem");
			this.backMenuItem.Name = "copyAllWorkbookContentsIntoATemporaryFileToolStripMenuItem";
			this.backMenuItem.Tag = "";
			// backMenuItem and forwardMenuItem run OnBackMenuClick and OnForwardMenuClick. These
			// are different methods from OnBackButtonClick and OnForwardButtonClick, which the
			// toolbar's back and forward split buttons use.
			this.backMenuItem.Click += new EventHandler(this.OnBackMenuClick);
			// 
			// readWorkbookContentsFromTemporaryFileToolStripMenuItem
			// 
			resources.ApplyResources(this.forwardMenuItem, "readWorkbookContentsFromTemporaryFileToolStripMenuItem");
			this.forwardMenuItem.Name = "readWorkbookContentsFromTemporaryFileToolStripMenuItem";
			this.forwardMenuItem.Tag = "chang1";
			this.forwardMenuItem.Click += new EventHandler(this.OnForwardMenuClick);
			// 
			// toolStripMenuItem9_unexpectedserror
			// 
			this.miscellaneousSeparator.Name = "toolStripMenuItem9_unexpectedserror";
			resources.ApplyResources(this.miscellaneousSeparator, "toolStripMenuItem9_unexpectedserror");
			// 
			// setFontOfRanges_1stColumns_columns_to_SuperScriptToolStripMenuItem
			// 
			this.superscriptMenuItem.Name = "setFontOfRanges_1stColumns_columns_to_SuperScriptToolStripMenuItem";
			resources.ApplyResources(this.superscriptMenuItem, "setFontOfRanges_1stColumns_columns_to_SuperScriptToolStripMenuItem");
			// The superscript entry is the last item of the fifth menu and runs OnSuperscriptClick
			// only.
			this.superscriptMenuItem.Click += new EventHandler(this.OnSuperscriptClick);
			// 
			// miscellaneousTools
			// 
			this.editMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.consoleLogMenuItem,
				this.clearAutosaveTimingsMenuItem,
				this.showBackgroundImageMenuItem,
				this.toolsMenuItem,
				this.toolsSeparator1,
				this.showAbandonedFilesMenuItem,
				this.toolsSeparator2,
				this.autosaveMenuItem,
				this.toolsSeparator3,
				this.noGraphUpdateMenuItem,
				this.toolsSeparator4,
				this.useSmartCeMenuItem});
			// Named miscellaneousTools, this sixth menu is held by the field editMenu. Like the
			// File menu, it has a DropDownOpening subscription.
			this.editMenu.Name = "miscellaneousTools";
			resources.ApplyResources(this.editMenu, "miscellaneousTools");
			// OnEditMenuOpening runs each time this menu is about to open, before its twelve
			// entries are shown.
			this.editMenu.DropDownOpening += new EventHandler(this.OnEditMenuOpening);
			// 
			// consoleLogToolStripMenuItem
			// 
			this.consoleLogMenuItem.Name = "consoleLogToolStripMenuItem";
			resources.ApplyResources(this.consoleLogMenuItem, "consoleLogToolStripMenuItem");
			this.consoleLogMenuItem.Tag = "";
			this.consoleLogMenuItem.Click += new EventHandler(this.OnConsoleLogClick);
			// 
			// clearAutosaveTimingsToolStripMenuItem
			// 
			this.clearAutosaveTimingsMenuItem.Name = "clearAutosaveTimingsToolStripMenuItem";
			resources.ApplyResources(this.clearAutosaveTimingsMenuItem, "clearAutosaveTimingsToolStripMenuItem");
			// Three nearby items have similar names. This entry runs OnClearAutosaveTimingsClick.
			// clearAutosaveMenuItem inside the autosave submenu, Name clearAutosaveTimings, runs
			// OnClearAutosaveClick. The autosave submenu itself is named
			// clearAutosaveTimingsToolStripMenuItem1.
			this.clearAutosaveTimingsMenuItem.Click += new EventHandler(this.OnClearAutosaveTimingsClick);
			// 
			// showBackgroundImagestep_mapToolStripMenuItem
			// 
			this.showBackgroundImageMenuItem.Name = "showBackgroundImagestep_mapToolStripMenuItem";
			resources.ApplyResources(this.showBackgroundImageMenuItem, "showBackgroundImagestep_mapToolStripMenuItem");
			this.showBackgroundImageMenuItem.Click += new EventHandler(this.OnShowBackgroundImageClick);
			// 
			// toolStripMenuItem
			// 
			this.toolsMenuItem.Name = "toolStripMenuItem";
			resources.ApplyResources(this.toolsMenuItem, "toolStripMenuItem");
			this.toolsMenuItem.Click += new EventHandler(this.OnToolsClick);
			// 
			// toolStripMenuItem_separator__6765
			// 
			this.toolsSeparator1.Name = "toolStripMenuItem_separator__6765";
			resources.ApplyResources(this.toolsSeparator1, "toolStripMenuItem_separator__6765");
			// 
			// showAbandonedFilesFromLocalServerAlllToolStripMenuItem
			// 
			resources.ApplyResources(this.showAbandonedFilesMenuItem, "showAbandonedFilesFromLocalServerAlllToolStripMenuItem");
			this.showAbandonedFilesMenuItem.Name = "showAbandonedFilesFromLocalServerAlllToolStripMenuItem";
			this.showAbandonedFilesMenuItem.Tag = "";
			// OnShowAbandonedFilesClick is used by this entry alone, which sits between two
			// separators.
			this.showAbandonedFilesMenuItem.Click += new EventHandler(this.OnShowAbandonedFilesClick);
			// 
			// toolstrip_sep_5951
			// 
			this.toolsSeparator2.Name = "toolstrip_sep_5951";
			resources.ApplyResources(this.toolsSeparator2, "toolstrip_sep_5951");
			// 
			// clearAutosaveTimingsToolStripMenuItem1
			// 
			this.autosaveMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.useGermanLanguageMenuItem,
				this.autosave1MenuItem,
				this.autosave2MenuItem,
				this.autosaveSeparator1,
				this.autosaveLoadMenuItem,
				this.clearAutosaveMenuItem,
				this.autosaveSeparator2,
				this.obsoleteMenuItem});
			this.autosaveMenuItem.Name = "clearAutosaveTimingsToolStripMenuItem1";
			resources.ApplyResources(this.autosaveMenuItem, "clearAutosaveTimingsToolStripMenuItem1");
			// OnAutosaveMenuOpening runs each time this submenu opens, so the handler sees all
			// eight children, including the nested obsoleteMenuItem submenu, just before display.
			this.autosaveMenuItem.DropDownOpening += new EventHandler(this.OnAutosaveMenuOpening);
			// 
			// useGermanLanguage
			// 
			resources.ApplyResources(this.useGermanLanguageMenuItem, "useGermanLanguage");
			this.useGermanLanguageMenuItem.Name = "useGermanLanguage";
			// useGermanLanguageMenuItem sits inside the autosave submenu, ahead of the two
			// autosave entries, and runs OnUseGermanLanguageClick.
			this.useGermanLanguageMenuItem.Click += new EventHandler(this.OnUseGermanLanguageClick);
			// 
			// Autosave1
			// 
			resources.ApplyResources(this.autosave1MenuItem, "Autosave1");
			this.autosave1MenuItem.Name = "Autosave1";
			// Autosave1 and Autosave2 are separate entries with separate handlers.
			this.autosave1MenuItem.Click += new EventHandler(this.OnAutosave1Click);
			// 
			// Autosave2
			// 
			resources.ApplyResources(this.autosave2MenuItem, "Autosave2");
			this.autosave2MenuItem.Name = "Autosave2";
			this.autosave2MenuItem.Click += new EventHandler(this.OnAutosave2Click);
			// 
			// toolStripSeparator_timings
			// 
			this.autosaveSeparator1.Name = "toolStripSeparator_timings";
			resources.ApplyResources(this.autosaveSeparator1, "toolStripSeparator_timings");
			// 
			// AutosaveLoad
			// 
			resources.ApplyResources(this.autosaveLoadMenuItem, "AutosaveLoad");
			this.autosaveLoadMenuItem.Name = "AutosaveLoad";
			// Loading autosaves and clearing them are separate handlers.
			this.autosaveLoadMenuItem.Click += new EventHandler(this.OnAutosaveLoadClick);
			// 
			// clearAutosaveTimings
			// 
			resources.ApplyResources(this.clearAutosaveMenuItem, "clearAutosaveTimings");
			this.clearAutosaveMenuItem.Name = "clearAutosaveTimings";
			this.clearAutosaveMenuItem.Click += new EventHandler(this.OnClearAutosaveClick);
			// 
			// toolStripSeparator2
			// 
			this.autosaveSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.autosaveSeparator2, "toolStripSeparator2");
			// 
			// obsoleted
			// 
			this.obsoleteMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.manualSaveMenuItem});
			this.obsoleteMenuItem.Name = "obsoleted";
			// This nested submenu contains one entry only, manualSaveMenuItem, whose handler is
			// OnManualSaveClick.
			resources.ApplyResources(this.obsoleteMenuItem, "obsoleted");
			// 
			// ManualSave2
			// 
			this.manualSaveMenuItem.Name = "ManualSave2";
			resources.ApplyResources(this.manualSaveMenuItem, "ManualSave2");
			this.manualSaveMenuItem.Click += new EventHandler(this.OnManualSaveClick);
			// 
			// toolStripSeparator_refresh_options
			// 
			this.toolsSeparator3.Name = "toolStripSeparator_refresh_options";
			resources.ApplyResources(this.toolsSeparator3, "toolStripSeparator_refresh_options");
			// 
			// doNotUpdatePowerBIGraphStep3ToolStripMenuItem
			// 
			this.noGraphUpdateMenuItem.Name = "doNotUpdatePowerBIGraphStep3ToolStripMenuItem";
			resources.ApplyResources(this.noGraphUpdateMenuItem, "doNotUpdatePowerBIGraphStep3ToolStripMenuItem");
			this.noGraphUpdateMenuItem.Click += new EventHandler(this.OnNoGraphUpdateClick);
			// 
			// toolstrip_sep_58761
			// 
			this.toolsSeparator4.Name = "toolstrip_sep_58761";
			resources.ApplyResources(this.toolsSeparator4, "toolstrip_sep_58761");
			// 
			// useSmartCE
			// 
			resources.ApplyResources(this.useSmartCeMenuItem, "useSmartCE");
			this.useSmartCeMenuItem.Name = "useSmartCE";
			this.useSmartCeMenuItem.Click += new EventHandler(this.OnUseSmartCeClick);
			// 
			// toolStripMenuItem1_categorizationSystem
			// 
			this.categorizationMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.classifyGraySamplesMenuItem,
				this.classifyOnlyGreySamplesMenuItem,
				this.prepareTextMenuItem,
				this.mostLenientMenuItem,
				this.categorizationSeparator1,
				this.lenientMenuItem,
				this.categorizationSeparator2,
				this.strictMenuItem,
				this.mostStrictMenuItem,
				this.categorizationSeparator3,
				this.scoreMenuItem,
				this.categorizationSeparator4,
				this.apgMenuItem,
				this.varianceMonitoringMenuItem,
				this.categorizationSeparator5,
				this.extraCategorizationMenuItem,
				this.statsBridgeMenuItem});
			// The seventh and last top-level menu holds seventeen entries, five of them
			// separators, and it nests the score submenu.
			this.categorizationMenu.Name = "toolStripMenuItem1_categorizationSystem";
			resources.ApplyResources(this.categorizationMenu, "toolStripMenuItem1_categorizationSystem");
			// 
			// classifyBasedOnGraySamples
			// 
			resources.ApplyResources(this.classifyGraySamplesMenuItem, "classifyBasedOnGraySamples");
			this.classifyGraySamplesMenuItem.Name = "classifyBasedOnGraySamples";
			this.classifyGraySamplesMenuItem.Tag = "";
			// Classifying on gray samples and on only grey samples run separate handlers.
			this.classifyGraySamplesMenuItem.Click += new EventHandler(this.OnClassifyGraySamplesClick);
			// 
			// classifyBasedOnOnlyGreySamples
			// 
			resources.ApplyResources(this.classifyOnlyGreySamplesMenuItem, "classifyBasedOnOnlyGreySamples");
			this.classifyOnlyGreySamplesMenuItem.Name = "classifyBasedOnOnlyGreySamples";
			this.classifyOnlyGreySamplesMenuItem.Tag = "";
			this.classifyOnlyGreySamplesMenuItem.Click += new EventHandler(this.OnClassifyOnlyGreySamplesClick);
			// 
			// prepareText
			// 
			resources.ApplyResources(this.prepareTextMenuItem, "prepareText");
			this.prepareTextMenuItem.Name = "prepareText";
			this.prepareTextMenuItem.Tag = "";
			this.prepareTextMenuItem.Click += new EventHandler(this.OnPrepareTextClick);
			// 
			// setMostLenientCategorizationGreen
			// 
			resources.ApplyResources(this.mostLenientMenuItem, "setMostLenientCategorizationGreen");
			this.mostLenientMenuItem.Name = "setMostLenientCategorizationGreen";
			this.mostLenientMenuItem.Tag = "chang4";
			// Of the four categorization-level entries, only this most lenient one carries a Tag,
			// chang4. The lenient, strict and most strict entries get no Tag here, and all four
			// have separate handlers.
			this.mostLenientMenuItem.Click += new EventHandler(this.OnMostLenientClick);
			// 
			// toolStripSeparator5
			// 
			this.categorizationSeparator1.Name = "toolStripSeparator5";
			resources.ApplyResources(this.categorizationSeparator1, "toolStripSeparator5");
			// 
			// setLenientCategorizationGreen
			// 
			resources.ApplyResources(this.lenientMenuItem, "setLenientCategorizationGreen");
			this.lenientMenuItem.Name = "setLenientCategorizationGreen";
			this.lenientMenuItem.Click += new EventHandler(this.OnLenientClick);
			// 
			// toolStripSeparator6
			// 
			this.categorizationSeparator2.Name = "toolStripSeparator6";
			resources.ApplyResources(this.categorizationSeparator2, "toolStripSeparator6");
			// 
			// setStrictCategorizationGreen
			// 
			resources.ApplyResources(this.strictMenuItem, "setStrictCategorizationGreen");
			this.strictMenuItem.Name = "setStrictCategorizationGreen";
			this.strictMenuItem.Click += new EventHandler(this.OnStrictClick);
			// 
			// setMostStrictCategorizationGreen
			// 
			resources.ApplyResources(this.mostStrictMenuItem, "setMostStrictCategorizationGreen");
			this.mostStrictMenuItem.Name = "setMostStrictCategorizationGreen";
			this.mostStrictMenuItem.Click += new EventHandler(this.OnMostStrictClick);
			// 
			// toolStripSeparator4
			// 
			this.categorizationSeparator3.Name = "toolStripSeparator4";
			resources.ApplyResources(this.categorizationSeparator3, "toolStripSeparator4");
			// 
			// E_ScoreToolStripMenuItem
			// 
			this.scoreMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.rnd1MenuItem,
				this.scoreSeparator1,
				this.vrnd1MenuItem,
				this.scoreSeparator2,
				this.isvbRnd1MenuItem,
				this.scoreSeparator3,
				this.sortOnlyRnd1MenuItem,
				this.tInclSortRnd1MenuItem,
				this.scoreSeparator4,
				this.rnd1MenuItem2,
				this.scoreSeparator5,
				this.isvbRnd0MenuItem,
				this.tWithoutSortRnd0MenuItem,
				this.scoreSeparator6,
				this.tInclSortRnd0MenuItem,
				this.rnd0MenuItem,
				this.scoreMappingRnd0MenuItem,
				this.scoreSeparator7,
				this.rescaleScoreMenuItem});
			// The score submenu lists nineteen items, seven of them separators; its twelve entries
			// each run their own handler.
			this.scoreMenuItem.Name = "E_ScoreToolStripMenuItem";
			resources.ApplyResources(this.scoreMenuItem, "E_ScoreToolStripMenuItem");
			// 
			// RND1ToolStripMenuItem
			// 
			this.rnd1MenuItem.Name = "RND1ToolStripMenuItem";
			resources.ApplyResources(this.rnd1MenuItem, "RND1ToolStripMenuItem");
			this.rnd1MenuItem.Click += new EventHandler(this.OnRnd1Click);
			// 
			// toolStripSeparator3
			// 
			this.scoreSeparator1.Name = "toolStripSeparator3";
			resources.ApplyResources(this.scoreSeparator1, "toolStripSeparator3");
			// 
			// VRND1ToolStripMenuItem
			// 
			this.vrnd1MenuItem.Name = "VRND1ToolStripMenuItem";
			resources.ApplyResources(this.vrnd1MenuItem, "VRND1ToolStripMenuItem");
			this.vrnd1MenuItem.Click += new EventHandler(this.OnVrnd1Click);
			// 
			// toolStripSeparator10
			// 
			this.scoreSeparator2.Name = "toolStripSeparator10";
			resources.ApplyResources(this.scoreSeparator2, "toolStripSeparator10");
			// 
			// I_then_S_then_V_then_B__RND1ToolStripMenuItem
			// 
			this.isvbRnd1MenuItem.Name = "I_then_S_then_V_then_B__RND1ToolStripMenuItem";
			resources.ApplyResources(this.isvbRnd1MenuItem, "I_then_S_then_V_then_B__RND1ToolStripMenuItem");
			this.isvbRnd1MenuItem.Click += new EventHandler(this.OnIsvbRnd1Click);
			// 
			// T_WITHOUT_SORTONLY__RND1ToolStripMenuItem
			// 
			resources.ApplyResources(this.scoreSeparator3, "T_WITHOUT_SORTONLY__RND1ToolStripMenuItem");
			// This separator carries a key that reads like a menu entry, and the menu entry after
			// it carries one that reads like a separator. Each object still gets only the resource
			// values stored under its own key, so edits to the resource file must follow these
			// keys, not the field names.
			this.scoreSeparator3.Name = "T_WITHOUT_SORTONLY__RND1ToolStripMenuItem";
			// 
			// toolStripSeparator11
			// 
			this.sortOnlyRnd1MenuItem.Name = "toolStripSeparator11";
			resources.ApplyResources(this.sortOnlyRnd1MenuItem, "toolStripSeparator11");
			this.sortOnlyRnd1MenuItem.Click += new EventHandler(this.OnSortOnlyRnd1Click);
			// 
			// T_incl_SORT___RND1ToolStripMenuItem
			// 
			this.tInclSortRnd1MenuItem.Name = "T_incl_SORT___RND1ToolStripMenuItem";
			resources.ApplyResources(this.tInclSortRnd1MenuItem, "T_incl_SORT___RND1ToolStripMenuItem");
			this.tInclSortRnd1MenuItem.Click += new EventHandler(this.OnTInclSortRnd1Click);
			// 
			// toolStripSeparator12
			// 
			this.scoreSeparator4.Name = "toolStripSeparator12";
			resources.ApplyResources(this.scoreSeparator4, "toolStripSeparator12");
			// 
			// RND1ToolStripMenuItem2
			// 
			this.rnd1MenuItem2.Name = "RND1ToolStripMenuItem2";
			resources.ApplyResources(this.rnd1MenuItem2, "RND1ToolStripMenuItem2");
			// OnRnd1SecondClick is a separate method from OnRnd1Click, which is bound to the first
			// entry of this submenu, although the two entries have similar keys.
			this.rnd1MenuItem2.Click += new EventHandler(this.OnRnd1SecondClick);
			// 
			// toolStripSeparator13
			// 
			this.scoreSeparator5.Name = "toolStripSeparator13";
			resources.ApplyResources(this.scoreSeparator5, "toolStripSeparator13");
			// 
			// I_then_S_then_V_then_B_RND0ToolStripMenuItem
			// 
			this.isvbRnd0MenuItem.Name = "I_then_S_then_V_then_B_RND0ToolStripMenuItem";
			resources.ApplyResources(this.isvbRnd0MenuItem, "I_then_S_then_V_then_B_RND0ToolStripMenuItem");
			this.isvbRnd0MenuItem.Click += new EventHandler(this.OnIsvbRnd0Click);
			// 
			// T_WITHOUT_SORTONLY_RND0ToolStripMenuItem
			// 
			this.tWithoutSortRnd0MenuItem.Name = "T_WITHOUT_SORTONLY_RND0ToolStripMenuItem";
			resources.ApplyResources(this.tWithoutSortRnd0MenuItem, "T_WITHOUT_SORTONLY_RND0ToolStripMenuItem");
			// The round-0 entries each have their own handler, separate from the round-1 ones
			// above.
			this.tWithoutSortRnd0MenuItem.Click += new EventHandler(this.OnTWithoutSortRnd0Click);
			// 
			// toolStripSeparator__3205
			// 
			this.scoreSeparator6.Name = "toolStripSeparator__3205";
			resources.ApplyResources(this.scoreSeparator6, "toolStripSeparator__3205");
			// 
			// T_incl_SORTONLY_RND0ToolStripMenuItem
			// 
			this.tInclSortRnd0MenuItem.Name = "T_incl_SORTONLY_RND0ToolStripMenuItem";
			resources.ApplyResources(this.tInclSortRnd0MenuItem, "T_incl_SORTONLY_RND0ToolStripMenuItem");
			this.tInclSortRnd0MenuItem.Click += new EventHandler(this.OnTInclSortRnd0Click);
			// 
			// RND0ToolStripMenuItem
			// 
			this.rnd0MenuItem.Name = "RND0ToolStripMenuItem";
			resources.ApplyResources(this.rnd0MenuItem, "RND0ToolStripMenuItem");
			this.rnd0MenuItem.Click += new EventHandler(this.OnRnd0Click);
			// 
			// setScoreMappingSoftwareRND0ToolStripMenuItem
			// 
			this.scoreMappingRnd0MenuItem.Name = "setScoreMappingSoftwareRND0ToolStripMenuItem";
			resources.ApplyResources(this.scoreMappingRnd0MenuItem, "setScoreMappingSoftwareRND0ToolStripMenuItem");
			this.scoreMappingRnd0MenuItem.Click += new EventHandler(this.OnScoreMappingRnd0Click);
			// 
			// toolStripSeparator14
			// 
			this.scoreSeparator7.Name = "toolStripSeparator14";
			resources.ApplyResources(this.scoreSeparator7, "toolStripSeparator14");
			// 
			// from_1000_to_500_100ToolStripMenuItem
			// 
			this.rescaleScoreMenuItem.Name = "from_1000_to_500_100ToolStripMenuItem";
			resources.ApplyResources(this.rescaleScoreMenuItem, "from_1000_to_500_100ToolStripMenuItem");
			// OnRescaleScoreClick belongs to the last score entry, after the final separator.
			this.rescaleScoreMenuItem.Click += new EventHandler(this.OnRescaleScoreClick);
			// 
			// toolStripMenuItem5_
			// 
			this.categorizationSeparator4.Name = "toolStripMenuItem5_";
			resources.ApplyResources(this.categorizationSeparator4, "toolStripMenuItem5_");
			// 
			// APGToolStripMenuItem
			// 
			this.apgMenuItem.Name = "APGToolStripMenuItem";
			resources.ApplyResources(this.apgMenuItem, "APGToolStripMenuItem");
			this.apgMenuItem.Click += new EventHandler(this.OnApgClick);
			// 
			// toolStripMenuItem56_variancemonitoring_and_temporary_function
			// 
			resources.ApplyResources(this.varianceMonitoringMenuItem, "toolStripMenuItem56_variancemonitoring_and_temporary_function");
			this.varianceMonitoringMenuItem.Name = "toolStripMenuItem56_variancemonitoring_and_temporary_function";
			this.varianceMonitoringMenuItem.Tag = "";
			// APG and variance monitoring run separate handlers, in one separator group.
			this.varianceMonitoringMenuItem.Click += new EventHandler(this.OnVarianceMonitoringClick);
			// 
			// toolStripSeparator2__
			// 
			this.categorizationSeparator5.Name = "toolStripSeparator2__";
			resources.ApplyResources(this.categorizationSeparator5, "toolStripSeparator2__");
			// 
			// toolStripSeparator6__
			// 
			resources.ApplyResources(this.extraCategorizationMenuItem, "toolStripSeparator6__");
			this.extraCategorizationMenuItem.Name = "toolStripSeparator6__";
			this.extraCategorizationMenuItem.Tag = "";
			// extraCategorizationMenuItem is a menu entry despite its separator-like key, and it
			// has a Click handler.
			this.extraCategorizationMenuItem.Click += new EventHandler(this.OnExtraCategorizationClick);
			// 
			// TeststatsBridgeTim
			// 
			this.statsBridgeMenuItem.Name = "TeststatsBridgeTim";
			resources.ApplyResources(this.statsBridgeMenuItem, "TeststatsBridgeTim");
			this.statsBridgeMenuItem.Click += new EventHandler(this.OnStatsBridgeClick);
			// 
			// toolStrip1
			// 
			this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
				this.offlineStoreButton,
				this.newFileButton,
				this.openButton,
				this.saveButton,
				this.toolButton1,
				this.focusButton,
				this.undoButton,
				this.redoButton,
				this.backButton,
				this.forwardButton,
				this.importSupplierButton,
				this.importFilesButton,
				this.toolButton16,
				this.toolButton21,
				this.toolButton22,
				this.splitButton3,
				this.splitButton5,
				this.searchTextBox,
				this.toolbarSeparator,
				this.noRoundingButton,
				this.findFormulaInSheetButton,
				this.toolButton3,
				this.toolButton24,
				this.findFormulaInWorkbookButton});
			// The toolbar holds twenty-four items in this order. Items whose Alignment is Right
			// are laid out from the right edge instead of following the others.
			resources.ApplyResources(this.mainToolStrip, "toolStrip1");
			this.mainToolStrip.Name = "toolStrip1";
			// ToolStrip defaults to TabStop false; setting it true lets the Tab key move focus
			// into the toolbar.
			this.mainToolStrip.TabStop = true;
			// 
			// toolStripSplitButton1
			// 
			this.offlineStoreButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.offlineStoreButton, "toolStripSplitButton1");
			this.offlineStoreButton.Name = "toolStripSplitButton1";
			this.offlineStoreButton.Tag = "";
			// Only ButtonClick is subscribed. It fires for the button part of a split button, not
			// the arrow, so pressing the arrow opens the drop-down without calling OnSaveClick.
			this.offlineStoreButton.ButtonClick += new EventHandler(this.OnSaveClick);
			// 
			// cmdNewFile
			// 
			this.newFileButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.newFileButton, "cmdNewFile");
			this.newFileButton.Name = "cmdNewFile";
			this.newFileButton.Tag = "";
			// newFileButton, openButton and saveButton each use their own Button-suffixed handler,
			// distinct from the File menu's OnNewFileClick, OnOpenClick and OnSaveClick.
			this.newFileButton.Click += new EventHandler(this.OnNewFileButtonClick);
			// 
			// toolStripOpen
			// 
			this.openButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.openButton, "toolStripOpen");
			this.openButton.Name = "toolStripOpen";
			this.openButton.Tag = "";
			this.openButton.Click += new EventHandler(this.OnOpenButtonClick);
			// 
			// toolStripSave
			// 
			this.saveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.saveButton, "toolStripSave");
			this.saveButton.Name = "toolStripSave";
			this.saveButton.Tag = "";
			this.saveButton.Click += new EventHandler(this.OnSaveButtonClick);
			// 
			// toolStripButton1
			// 
			this.toolButton1.DoubleClickEnabled = true;
			resources.ApplyResources(this.toolButton1, "toolStripButton1");
			this.toolButton1.Name = "toolStripButton1";
			this.toolButton1.Tag = "";
			this.toolButton1.Click += new EventHandler(this.OnOpenClick);
			// 
			// toolStripButton5
			// 
			this.focusButton.DoubleClickEnabled = true;
			resources.ApplyResources(this.focusButton, "toolStripButton5");
			this.focusButton.Name = "toolStripButton5";
			this.focusButton.Tag = "";
			this.focusButton.Click += new EventHandler(this.OnFocusButtonClick);
			// 
			// toolStripButton23
			// 
			resources.ApplyResources(this.undoButton, "toolStripButton23");
			this.undoButton.Name = "toolStripButton23";
			this.undoButton.Tag = "";
			this.undoButton.Click += new EventHandler(this.OnUndoClick);
			// 
			// toolStripButton25
			// 
			resources.ApplyResources(this.redoButton, "toolStripButton25");
			this.redoButton.Name = "toolStripButton25";
			this.redoButton.Tag = "";
			this.redoButton.Click += new EventHandler(this.OnRedoClick);
			// 
			// toolStripSplitButton2
			// 
			this.backButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.backButton, "toolStripSplitButton2");
			this.backButton.Name = "toolStripSplitButton2";
			this.backButton.Tag = "";
			// Each of the back and forward split buttons subscribes two events. ButtonClick covers
			// the main part. DropDownOpening fires each time the arrow opens the drop-down, so its
			// handler can change the items right before they show.
			this.backButton.ButtonClick += new EventHandler(this.OnBackButtonClick);
			this.backButton.DropDownOpening += new EventHandler(this.OnBackButtonDropDownOpening);
			// 
			// toolStripSplitButton4
			// 
			this.forwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.forwardButton, "toolStripSplitButton4");
			this.forwardButton.Name = "toolStripSplitButton4";
			this.forwardButton.Tag = "";
			this.forwardButton.ButtonClick += new EventHandler(this.OnForwardButtonClick);
			this.forwardButton.DropDownOpening += new EventHandler(this.OnForwardButtonDropDownOpening);
			// 
			// toolStripButton6
			// 
			resources.ApplyResources(this.importSupplierButton, "toolStripButton6");
			this.importSupplierButton.Name = "toolStripButton6";
			this.importSupplierButton.Tag = "";
			this.importSupplierButton.Click += new EventHandler(this.OnImportSupplierClick);
			// 
			// toolStripButton7
			// 
			resources.ApplyResources(this.importFilesButton, "toolStripButton7");
			this.importFilesButton.Name = "toolStripButton7";
			this.importFilesButton.Tag = "";
			this.importFilesButton.Click += new EventHandler(this.OnImportFilesClick);
			// 
			// toolStripButton16
			// 
			resources.ApplyResources(this.toolButton16, "toolStripButton16");
			this.toolButton16.Name = "toolStripButton16";
			this.toolButton16.Tag = "";
			// toolButton16 and toolButton21 subscribe the same OnToolButtonClick. The handler
			// receives the pressed button as sender and must inspect it to act differently for
			// each.
			this.toolButton16.Click += new EventHandler(this.OnToolButtonClick);
			// 
			// toolStripButton21
			// 
			resources.ApplyResources(this.toolButton21, "toolStripButton21");
			this.toolButton21.Name = "toolStripButton21";
			this.toolButton21.Tag = "";
			this.toolButton21.Click += new EventHandler(this.OnToolButtonClick);
			// 
			// toolStripButton22
			// 
			resources.ApplyResources(this.toolButton22, "toolStripButton22");
			this.toolButton22.Name = "toolStripButton22";
			this.toolButton22.Tag = "";
			// toolButton22 has its own handler, OnToolButton22Click, unlike the two buttons before
			// it, which share one.
			this.toolButton22.Click += new EventHandler(this.OnToolButton22Click);
			// 
			// toolStripSplitButton3
			// 
			resources.ApplyResources(this.splitButton3, "toolStripSplitButton3");
			this.splitButton3.Name = "toolStripSplitButton3";
			this.splitButton3.Tag = "";
			// splitButton3 and splitButton5 subscribe only ButtonClick, so their arrow parts are
			// tied to no handler in this method.
			this.splitButton3.ButtonClick += new EventHandler(this.OnSplitButton3Click);
			// 
			// toolStripSplitButton5
			// 
			this.splitButton5.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(this.splitButton5, "toolStripSplitButton5");
			this.splitButton5.Name = "toolStripSplitButton5";
			this.splitButton5.Tag = "";
			this.splitButton5.ButtonClick += new EventHandler(this.OnSplitButton5Click);
			// 
			// toolStripTextBox1
			// 
			this.searchTextBox.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(this.searchTextBox, "toolStripTextBox1");
			this.searchTextBox.Name = "toolStripTextBox1";
			// KeyDown fires on each key press while the box has focus, before the text changes, so
			// OnSearchTextBoxKeyDown sees the text as it was. TextChanged fires after every
			// change, including changes made by setting Text from code.
			this.searchTextBox.KeyDown += new KeyEventHandler(this.OnSearchTextBoxKeyDown);
			this.searchTextBox.TextChanged += new EventHandler(this.OnSearchTextBoxTextChanged);
			// 
			// toolStripSeparator15
			// 
			this.toolbarSeparator.Name = "toolStripSeparator15";
			// This separator divides the right-aligned search area from the five buttons that
			// follow it in the collection.
			resources.ApplyResources(this.toolbarSeparator, "toolStripSeparator15");
			// 
			// cmdButton5
			// 
			this.noRoundingButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.noRoundingButton, "cmdButton5");
			this.noRoundingButton.Name = "cmdButton5";
			this.noRoundingButton.Tag = "";
			// Five toolbar buttons from here on reuse settings-menu handlers. This one runs
			// OnNoRoundingClick, and the next four run the handlers of the additional-rounding-2,
			// latest-logger-upload, disable-green-limits and effect-score entries. What each
			// button does is set by those handlers, whatever the button names suggest.
			this.noRoundingButton.Click += new EventHandler(this.OnNoRoundingClick);
			// 
			// cmdFindFormulaInSheet
			// 
			resources.ApplyResources(this.findFormulaInSheetButton, "cmdFindFormulaInSheet");
			this.findFormulaInSheetButton.Name = "cmdFindFormulaInSheet";
			this.findFormulaInSheetButton.Tag = "";
			this.findFormulaInSheetButton.Click += new EventHandler(this.OnAdditionalRounding2Click);
			// 
			// toolStripButton3
			// 
			this.toolButton3.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolButton3, "toolStripButton3");
			this.toolButton3.Name = "toolStripButton3";
			this.toolButton3.Tag = "";
			this.toolButton3.Click += new EventHandler(this.OnUseLatestLoggerUploadClick);
			// 
			// toolStripButton24
			// 
			this.toolButton24.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolButton24, "toolStripButton24");
			this.toolButton24.Name = "toolStripButton24";
			this.toolButton24.Tag = "";
			this.toolButton24.Click += new EventHandler(this.OnDisableGreenLimitsClick);
			// 
			// cmdFindFormulaInWorkbook
			// 
			this.findFormulaInWorkbookButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.findFormulaInWorkbookButton, "cmdFindFormulaInWorkbook");
			this.findFormulaInWorkbookButton.Name = "cmdFindFormulaInWorkbook";
			this.findFormulaInWorkbookButton.Tag = "";
			this.findFormulaInWorkbookButton.Click += new EventHandler(this.OnUseEffectScoreClick);
			// 
			// spreadsheetControlPlaceholder
			// 
			this.spreadsheetPlaceholder.Controls.Add(this.greenPanel);
			this.spreadsheetPlaceholder.Controls.Add(this.yellowPanel);
			this.spreadsheetPlaceholder.Controls.Add(this.mainToolStrip);
			this.spreadsheetPlaceholder.Controls.Add(this.menuStrip);
			resources.ApplyResources(this.spreadsheetPlaceholder, "spreadsheetControlPlaceholder");
			this.spreadsheetPlaceholder.Name = "spreadsheetControlPlaceholder";
			// 
			// panel1
			// 
			this.greenPanel.Controls.Add(this.greenLabel);
			resources.ApplyResources(this.greenPanel, "panel1");
			this.greenPanel.Name = "panel1";
			// 
			// label3
			// 
			this.greenLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			// FixedSingle draws a one-pixel border around the label; the yellow label gets the
			// same border.
			this.greenLabel.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(this.greenLabel, "label3");
			this.greenLabel.Name = "label3";
			// 
			// panel5
			// 
			this.yellowPanel.Controls.Add(this.yellowLabel);
			resources.ApplyResources(this.yellowPanel, "panel5");
			this.yellowPanel.Name = "panel5";
			// 
			// label2
			// 
			this.yellowLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.yellowLabel.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(this.yellowLabel, "label2");
			this.yellowLabel.Name = "label2";
			// 
			// previewControl
			//
			resources.ApplyResources(this.previewControl, "c7112b302662e962ab1991b278b065bb3");
			this.previewControl.Name = "c7112b302662e962ab1991b278b065bb3";
			this.previewControl.Document = null;
			// 
			// statusStrip
			//
			resources.ApplyResources(this.statusStrip, "c1ae2cb7d8f89f3030f4969cd152702df");
			// The status strip lists five items in display order; the spring label in the middle
			// absorbs the spare width.
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
				this.statusLabel,
				this.selectionStatusLabel,
				this.springStatusLabel,
				this.updateStatusLabel,
				this.progressBar});
			this.statusStrip.Name = "c1ae2cb7d8f89f3030f4969cd152702df";
			// ManagerRenderMode draws the strip with ToolStripManager.Renderer, the renderer
			// shared across the application. Changing that renderer anywhere restyles this strip
			// too.
			this.statusStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
			// 
			// toolStripStatusLabel1
			// 
			this.statusLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
			// Maroon, text-only display sets this label apart from the other status items.
			this.statusLabel.ForeColor = System.Drawing.Color.Maroon;
			this.statusLabel.Name = "toolStripStatusLabel1";
			resources.ApplyResources(this.statusLabel, "toolStripStatusLabel1");
			this.statusLabel.Click += new EventHandler(this.OnStatusLabelClick);
			// 
			// m_StatusSelection
			// 
			this.selectionStatusLabel.Name = "m_StatusSelection";
			// selectionStatusLabel gets its values only from resources; no event is subscribed to
			// it here.
			resources.ApplyResources(this.selectionStatusLabel, "m_StatusSelection");
			// 
			// cl_ter
			// 
			this.springStatusLabel.Name = "cl_ter";
			resources.ApplyResources(this.springStatusLabel, "cl_ter");
			// Spring makes this label take all the width the other four items leave free. That
			// pushes updateStatusLabel and the progress bar to the right end, and the label needs
			// no text for this.
			this.springStatusLabel.Spring = true;
			// 
			// updateStatusLabel
			// 
			this.updateStatusLabel.Name = "c5f2fff43e39a60b7333eb782340cec3f";
			resources.ApplyResources(this.updateStatusLabel, "c5f2fff43e39a60b7333eb782340cec3f");
			// updateStatusLabel runs HandleStatusLabelClick, a different method from
			// OnStatusLabelClick on the first status label.
			this.updateStatusLabel.Click += new EventHandler(this.HandleStatusLabelClick);
			// 
			// progressBar
			// 
			this.progressBar.Name = "c55b70745a141bd4d0c8c8f321debf4ff";
			// Minimum, Maximum and Value are not set in this method, so they keep the
			// ToolStripProgressBar defaults of 0, 100 and 0 unless the resources hold them.
			resources.ApplyResources(this.progressBar, "c55b70745a141bd4d0c8c8f321debf4ff");
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip1");
			// Opening takes a CancelEventHandler, so OnContextMenuOpening can set Cancel to keep
			// the menu from showing. The strip gets no items in this method.
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			// 
			// MainForm2
			// 
			this.AllowDrop = true;
			// $this is the resource key reserved for the form itself; its stored values, such as
			// text, size or icon, are applied from it.
			resources.ApplyResources(this, "$this");
			// Dpi mode scales the form and its children by the ratio of the screen's DPI to the
			// AutoScaleDimensions they were laid out for. It is set after the $this resources,
			// which can hold those dimensions.
			this.AutoScaleMode = AutoScaleMode.Dpi;
			// The preview control is added first and the status strip last. With docking, the
			// status strip is placed first along its edge, and the preview control last, taking
			// whatever space remains if it fills.
			this.Controls.Add(this.previewControl);
			this.Controls.Add(this.spreadsheetPlaceholder);
			this.Controls.Add(this.statusStrip);
			// MainMenuStrip tells the form which strip handles Alt and menu-key activation, even
			// though that strip sits inside the placeholder panel rather than directly on the
			// form.
			this.MainMenuStrip = this.menuStrip;
			// The form's Name is Form1 even though the class is MainForm2, so lookups by name,
			// such as Application.OpenForms indexed by string, must use Form1.
			this.Name = "Form1";
			// The form's Tag is a long fixed string for code of the program to read; nothing in
			// this method uses it.
			this.Tag = "__comp_schwanke_sand_statistical_tools_3____10282010__UserId_1_Locale_enUS_________liloma_405_DEbwgh_btnStart_S1_S1_SPlitter_MIKE_kjb_SpreadsheetGear";
			// Closing passes a CancelEventArgs, so HandleFormClosing can set Cancel to keep the
			// form open. It fires before the form closes, whether the close comes from the close
			// box or from code calling Close.
			this.Closing += new System.ComponentModel.CancelEventHandler(this.HandleFormClosing);
			// Shown fires once, the first time the form is displayed, after layout has run.
			// OnFormShown therefore sees the final sizes of the panels and strips.
			this.Shown += new EventHandler(this.OnFormShown);
			// SizeChanged fires on every size change, including minimize and maximize, so
			// HandleResize may run many times during one drag of the window edge.
			this.SizeChanged += new EventHandler(this.HandleResize);
			// Each container is resumed with ResumeLayout(false), which lifts the suspension
			// without acting on the layout requests queued meanwhile. PerformLayout then forces
			// one full pass, replacing the many passes the suspended changes would otherwise have
			// caused.
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.mainToolStrip.ResumeLayout(false);
			this.mainToolStrip.PerformLayout();
			this.spreadsheetPlaceholder.ResumeLayout(false);
			this.spreadsheetPlaceholder.PerformLayout();
			// The two colored panels are resumed without a following PerformLayout, so their
			// labels are positioned by the next layout pass that reaches them rather than at once.
			this.greenPanel.ResumeLayout(false);
			this.yellowPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.previewControl)).EndInit();
			// EndInit on the preview control, just above, closes its batch initialization now that
			// all its properties are set. The status strip is then resumed like the other strips.
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			// The form is resumed after all its children, so its own layout pass works with
			// children whose sizes are already settled.
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
