using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Plugins;
using Tordaza.BowTieXP.Data.UI;
using WeifenLuo.WinFormsUI.Docking;

namespace ActionEnumeration
{
    /// <summary>
    /// The window's commands and helpers its other parts call but that were missing: hosting the
    /// views in their panels, the selection and drag wiring, saving, validating, the layout and
    /// title, the go-to-related menu and the plug-in requests.
    /// </summary>
    public sealed partial class MainForm2
    {
        private QualityChecksControl qualityChecksControl;

        /// <summary>Puts each view into its dock panel and lets the window follow the active panel.</summary>
        private void HostViews()
        {
            treeViewPanel.Content = CaseFileTreePanel.Instance;
            editorPanel.Content = EntityEditorHostControl.Instance;
            detailsPanel.Content = EntityTreePanel.Instance;
            caseOverviewPanel.Content = GraphPanel.Instance;
            findResultsPanel.Content = TreePanel.Instance;
            scrapBookPanel.Content = UnplacedItemsPad.Instance;
            diagramOverviewPanel.Content = OverviewPanel.Instance;
            colorLegendPanel.Content = NotesPanel.Instance;
            relationshipModelPanel.Content = DiagramHost.Instance;
            hazardView.Content = BowTieDiagramView.Instance;
            diagramView.Content = IncidentDiagramEvents.Instance;
            timelineView.Content = TimelineDiagramControl.Instance;
            incidentManagerPanel.Content = DiagramSelectionPanel.Instance;
            soobMatrixPanel.Content = BowTieTreeControl.Instance;
            spreadSheetPanel.Content = SpreadsheetPanel.Instance;
            qualityChecksControl = new QualityChecksControl { Dock = DockStyle.Fill };
            // Set as the panel's content: a panel without content is hidden when the panels sync.
            qualityChecksPanel.Content = qualityChecksControl;
            qualityChecksControl.GoToDefinitionRequested += OnRequestGoToDefinition;
            qualityChecksControl.CaseFile = Config.Inst.CurrentFile;
            foreach (DockablePanel panel in DockItems)
                if (panel.Content is IBowTieDockableControl) panelList.Add((IBowTieDockableControl)panel.Content);
            dockPanel.ActiveContentChanged += OnDockableActivated;
            UpdateEvents.Instance.UpgradeFailed += HandleUpgradeFailed;
            Config.Inst.CurrentFileChanged += OnCurrentFileChanged;
            Config.Inst.CurrentFileChanged += WatchRiskMatrices;
            Application.AddMessageFilter(viewState);
        }

        private BowTieCaseFile riskMatricesFile;

        /// <summary>The risk-matrix menu items follow the names of the open file's matrices.</summary>
        private void WatchRiskMatrices(object sender, EventArgs e)
        {
            foreach (RiskMatrixData matrix in RiskMatrices(riskMatricesFile)) matrix.MatrixChanged -= OnRiskMatrixChanged;
            riskMatricesFile = Config.Inst.CurrentFile;
            foreach (RiskMatrixData matrix in RiskMatrices(riskMatricesFile)) matrix.MatrixChanged += OnRiskMatrixChanged;
            UpdateRiskMatrixLabels();
        }

        private static RiskMatrixData[] RiskMatrices(BowTieCaseFile file)
        {
            if (file == null) return new RiskMatrixData[0];
            return new[] { file.RiskMatrix1, file.RiskMatrix2, file.RiskMatrix3, file.RiskMatrix4, file.RiskMatrix5, file.RiskMatrix6, file.RiskMatrix7, file.RiskMatrix8 };
        }

        /// <summary>Drags out of and drops onto the view go through the shared drag handler.</summary>
        private void AttachDragDrop(Control control)
        {
            control.AllowDrop = true;
            control.DragEnter += DragDropHandler.Instance.OnDragEnter;
            control.DragOver += DragDropHandler.Instance.OnDragOver;
            control.DragDrop += DragDropHandler.Instance.OnDragDrop;
            control.DragLeave += DragDropHandler.Instance.OnDragLeave;
        }

        /// <summary>A view's selection changed: the commands and the navigation follow it.</summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Set when the case-file tree regains the focus: the selection it raises again (unchanged) is held.
            if (m_bHoldEntityListSelectionChanged)
            {
                m_bHoldEntityListSelectionChanged = false;
                return;
            }
            UpdateMenuState();
            UpdateNavigationButtons();
            EntitySelectionContext context = sender is IEntitySelector ? ((IEntitySelector)sender).GetCurrentSelectionContext() : new EntitySelectionContext();
            // A selection made in a tree or list brings its hazard or incident diagram forward.
            if (sender is IEntitySelector) UpdateDiagramSelection(context, false);
            Entity single = context.IsSingleSelection ? context.SelectedEntity.Entity : null;
            // A SOOB matrix selected is shown in the SOOB matrix panel.
            if (single is SoobMatrix) BowTieTreeControl.Instance.Matrix = (SoobMatrix)single;
            // An entity selected in the case-file tree is listed with its collection in the list view; a heading, with its contents.
            if (ReferenceEquals(sender, CaseFileTreePanel.Instance) && single != null)
            {
                IBowTieList list = context.SelectedEntity.EntityCollection ?? (single as ContainerEntity)?.ContainedCollection;
                EntityTreePanel.Instance.LoadEntities(list?.Owner, list);
            }
            // The editor panel edits the focused view's selection; the editor itself selects nothing.
            if (ReferenceEquals(sender, dockedControl) && !ReferenceEquals(sender, EntityEditorHostControl.Instance))
                EntityEditorHostControl.Instance.SetEntities(GetSelectedEntities(), CurrentSelection().SelectedEntity?.EntityCollection);
        }

        /// <summary>A SOOB value is edited in the pop-up editor.</summary>
        private void OnSoobValueEditRequest(SoobValue value)
        {
            EditInPopupEditor(new List<Entity> { value });
        }

        /// <summary>No view has the focus: the commands reflect an empty selection.</summary>
        private void BlurDockWindows()
        {
            UpdateMenuState();
        }

        /// <summary>Shows the diagram the open file was last worked on in.</summary>
        private void ShowActiveDiagram(object sender, EventArgs e)
        {
            DockablePanel panel = hazardView;
            if (Config.Inst.CurrentFile != null)
            {
                switch (Config.Inst.CurrentFile.LastUsedDiagram)
                {
                    case BowTieCaseFile.Diagrams.Bscat: panel = diagramView; break;
                    case BowTieCaseFile.Diagrams.Timeline: panel = timelineView; break;
                    case BowTieCaseFile.Diagrams.Incident: panel = incidentManagerPanel; break;
                }
            }
            panel.ShowPanel(true);
        }

        /// <summary>
        /// Opening a repository item, a check-out or a server file needs the case-file server;
        /// without a connection the server says why and nothing is opened.
        /// </summary>
        private bool PublicServerFileOpen(bool interactive, Guid specId, Guid repoId)
        {
            if (!BowTieServerCaseFileExchange.Inst.AssertConnection(this, !interactive)) return false;
            ShowStatusMessage(ReportListViewIds.FormMain_LoadFailed);
            return false;
        }

        private void OpenCheckout(string server, BowTieServer.Shared.Cfe.CheckoutSpec checkoutSpec, bool silent)
        {
            PublicServerFileOpen(!silent, Guid.Empty, Guid.Empty);
        }

        private void OpenFromServer(string server, Guid id, bool silent)
        {
            PublicServerFileOpen(!silent, id, Guid.Empty);
        }

        /// <summary>The attachment's data to read, or null when it holds none.</summary>
        private Stream GetFileData(Attachment attachment)
        {
            return attachment.Data == null ? null : new MemoryStream(attachment.Data);
        }

        /// <summary>The views show the open case file again.</summary>
        private void RefreshViews()
        {
            BowTieCaseFile file = Config.Inst.CurrentFile;
            CaseFileTreePanel.Instance.CaseFile = file;
            DiagramSelectionPanel.Instance.CaseFile = file;
            EntityTreePanel.Instance.CaseFile = file;
            UnplacedItemsPad.Instance.CaseFile = file;
            SpreadsheetPanel.Instance.CaseFile = file;
            // The SOOB matrix shown belongs to the file it was selected in.
            if (BowTieTreeControl.Instance.Matrix != null && BowTieTreeControl.Instance.Matrix.OwningBowTieCaseFile != file) BowTieTreeControl.Instance.Matrix = null;
            // Filled here, once the window has copied the licence onto the file.
            GraphPanel.Instance.FillChoice();
            if (qualityChecksControl != null) qualityChecksControl.CaseFile = file;
            UpdateMenuState();
            UpdateTitle();
        }

        /// <summary>The caption names the program and the open file.</summary>
        private void UpdateTitle()
        {
            string title = CurrentSession.EntityUrls.ProdTitleAndVerStrPart;
            if (Config.Inst.CurrentFile != null)
            {
                string name = string.IsNullOrEmpty(Config.Inst.CurrentFileName) ? ReportListViewIds.FormMain_Untitled : Path.GetFileName(Config.Inst.CurrentFileName);
                title = name + " - " + title;
            }
            Text = title;
        }

        /// <summary>The file goes to the top of the file menu's recent files, once.</summary>
        private void AddToRecentFiles(string path)
        {
            foreach (ToolStripItem item in fileMenu.DropDownItems)
            {
                if (path.Equals(item.Tag as string, StringComparison.OrdinalIgnoreCase))
                {
                    fileMenu.DropDownItems.Remove(item);
                    break;
                }
            }
            var recent = new ToolStripMenuItem(Path.GetFileName(path)) { Tag = path, ToolTipText = path };
            recent.Click += OnRecentFileClick;
            fileMenu.DropDownItems.Add(recent);
        }

        /// <summary>The dock layout, the window and the settings are kept for the next start.</summary>
        private void SaveApplicationState()
        {
            SaveLayout();
            Config.Inst.Save();
        }

        private void SaveLayout()
        {
            lastLayoutText = ReadLayoutText();
            WriteTextFile(Path.Combine(Config.AppDataFolder, LayoutFileName), lastLayoutText);
        }

        /// <summary>Saves the open case file under its name; a file without one is saved as.</summary>
        private void ExportHtml()
        {
            if (Config.Inst.CurrentFile == null) return;
            if (string.IsNullOrEmpty(Config.Inst.CurrentFileName))
                SaveToBowtieFile();
            else
                SaveTo(Config.Inst.CurrentFileName);
        }

        /// <summary>Saves the open case file under a name the user chooses.</summary>
        private void SaveToBowtieFile()
        {
            if (Config.Inst.CurrentFile == null) return;
            string path = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.CaseFile, Config.Inst.CurrentFileName);
            if (path == null) return;
            // A file another user has open is not written over.
            if (File.Exists(LockFile.LockFileNameFor(path)) && (Config.Inst.CurrentLockFile == null || Config.Inst.CurrentLockFile.Filename != path))
            {
                ShowSaveCaseFileError(new LockFile(path));
                return;
            }
            if (SaveTo(path))
            {
                Config.Inst.CurrentFileName = path;
                AddToRecentFiles(path);
                UpdateTitle();
            }
        }

        private bool SaveTo(string path)
        {
            try
            {
                Config.Inst.CurrentFile.Serialize(path);
                CommandManager.Inst.Clean = true;
                return true;
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
                ShowSaveCaseFileError(null);
                return false;
            }
        }

        /// <summary>A server file's changes are kept in its local copy.</summary>
        private void AttemptLocalSave()
        {
            if (string.IsNullOrEmpty(Config.Inst.CurrentFileName)) return;
            try
            {
                Config.Inst.CurrentFile.Serialize(Config.Inst.CurrentFileName);
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
            }
        }

        /// <summary>
        /// Runs the validation checks on the open file and lists them in the quality-checks
        /// panel; true when none of them finds an entity.
        /// </summary>
        private bool ValidateCurrentFile()
        {
            BowTieCaseFile file = Config.Inst.CurrentFile;
            if (file == null) return true;
            bool valid = QualityChecksControl.GetOfferedChecks(file, PluginManager.Inst.GetQualityChecks())
                .Where(check => check.IsValidationQualityCheck)
                .All(check => check.GetEntities(file).Count == 0);
            qualityChecksControl.CaseFile = file;
            qualityChecksPanel.ShowPanel(true);
            return valid;
        }

        /// <summary>A file another user has open is opened all the same, with a warning that saving may fail.</summary>
        private void VerifyNetwork(string path)
        {
            var lockFile = new LockFile(path);
            Config.Inst.CurrentLockFile = lockFile;
            if (File.Exists(LockFile.LockFileNameFor(path))) ShowOpenLockWarning(lockFile);
        }

        /// <summary>After a file is opened its tree is shown.</summary>
        private void ShowHomePageControls()
        {
            treeViewPanel.ShowPanel(true);
            RefreshViews();
        }

        /// <summary>A name that is no readable local file may still be a URL to download.</summary>
        private void tryOtherFileLoadMechanisms(string path)
        {
            if (!File.Exists(path)) OpenFile(path);
        }

        /// <summary>The entities selected in the view that has the focus.</summary>
        private List<Entity> GetSelectedEntities()
        {
            return CurrentSelection().SelectedEntities.Select(s => s.Entity).ToList();
        }

        private EntitySelectionContext CurrentSelection()
        {
            SelectionKind kind;
            EntitySelectionContext context;
            GetSelectionState(out kind, out context);
            return context;
        }

        /// <summary>Change order: the selected entity's collection is reordered in the reorder dialog.</summary>
        private void OnChangeOrderClick(object sender, EventArgs e)
        {
            IBowTieList list = CurrentSelection().SelectedEntity.EntityCollection;
            using (var dialog = new ReorderDialog(list))
                if (dialog.ShowDialog(this) == DialogResult.OK) Entity.Reorder(list, dialog.NewEntitySequence);
        }

        /// <summary>The members of the selected entity's group, for "edit all in group".</summary>
        private List<Entity> GetEditAllList(SelectionKind kind, EntitySelectionContext context)
        {
            if (!context.IsSingleSelection) return new List<Entity>();
            return Entity.GetGroupMembers(context.SelectedEntity.Entity).ToList();
        }

        /// <summary>
        /// Every context command, in the sub-menus too, starts disabled and hidden; UpdateMenuState
        /// shows the ones that apply. The clipboard and visibility commands, of which it sets only
        /// whether they are enabled, stay shown.
        /// </summary>
        private void ResetMenuItems()
        {
            ResetMenuItems(entityContextMenu.Items, new ToolStripItem[] { cmdFormDiagEditCut, cmdFormDiagEditCopy, cmdFormDiagPaste, cmdFormDiagToggleVisibility });
        }

        private static void ResetMenuItems(ToolStripItemCollection items, ToolStripItem[] alwaysShown)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                item.Enabled = false;
                item.Visible = alwaysShown.Contains(item);
                ResetMenuItems(item.DropDownItems, alwaysShown);
            }
        }

        /// <summary>The plug-in items for the selected entity are built anew each time.</summary>
        private void rescanCaseFileSpecificMenu()
        {
            ceMenu_CaseFileSpecific.DropDownItems.Clear();
        }

        /// <summary>"Go to related" lists the entities that refer to the selected one.</summary>
        private void FillGoToRelatedMenu(EntitySelectionContext context)
        {
            RebuildGoToRelatedMenu();
            if (!context.IsSingleSelection) return;
            var related = context.SelectedEntity.Entity.BackLinks.Where(bl => !bl.IsOnClipboard).Select(bl => bl.Parent)
                .Concat(context.SelectedEntity.Entity.PropertyBackLinks.Where(pbl => !pbl.IsOnClipboard).Select(pbl => pbl.PropertyOwner))
                .Where(entity => entity != null).Distinct();
            foreach (Entity entity in related)
            {
                var item = new ToolStripMenuItem(entity.ToString()) { Tag = entity };
                item.Click += _GotoRelated_OnClick;
                goToRelatedItem.DropDownItems.Add(item);
            }
            goToRelatedItem.Enabled = goToRelatedItem.DropDownItems.Count > 0;
        }

        private void _GotoRelated_OnClick(object sender, EventArgs e)
        {
            Entity entity = ((ToolStripItem)sender).Tag as Entity;
            if (entity != null) CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(entity, true);
        }

        /// <summary>The diagram views share one tab group in the document area.</summary>
        private void SetAndFixTabGroup()
        {
            if (hazardView.DockState != DockState.Document) return;
            foreach (DockablePanel panel in new[] { diagramView, timelineView })
                if (panel.DockState == DockState.Document && panel.Pane != hazardView.Pane) panel.ShowDocked(hazardView.Pane, null);
        }

        private static bool IsContainerType(TreeViewFilterItem item)
        {
            return typeof(ContainerEntity).IsAssignableFrom(item.EntityType);
        }

        /// <summary>The copy and paste buttons follow the open file.</summary>
        private void UpdateToolbarButtons()
        {
            toolCopy.Enabled = Config.Inst.CurrentFile != null;
            toolPaste.Enabled = Config.Inst.CurrentFile != null;
        }

        /// <summary>The mouse's back and forward buttons walk the navigation lists.</summary>
        internal bool HandleXButtonMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != WmXButtonUp) return false;
            // The high word of wParam says which extra button: 1 is back, 2 is forward.
            int button = (int)(((long)wParam >> 16) & 0xFFFF);
            if (button == 1) AppCore.Instance.GoBack();
            else if (button == 2) AppCore.Instance.GoForward();
            else return false;
            UpdateNavigationButtons();
            return true;
        }

        /// <summary>The editor panel became active: the commands follow its selection.</summary>
        private void UpdateActiveEditor()
        {
            SetActiveDockable(EntityEditorHostControl.Instance);
        }

        /// <summary>The closed panel's view no longer counts as the last diagram.</summary>
        private void DetachDockedControl()
        {
            if (ReferenceEquals(dockableControl, dockedControl)) dockableControl = null;
        }

        /// <summary>The status bar tells whether a filter hides part of the tree.</summary>
        private void UpdateStatusDisplay()
        {
            UpdateFilterStatus(this, EventArgs.Empty);
        }

        /// <summary>While a diagram text is edited in place, the commands follow the editing state.</summary>
        private void OnEditModeEntered(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnEditModeExited(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        /// <summary>The menus are not rebuilt for each change inside a command transaction.</summary>
        private void OnTransactionBegun(object sender, EventArgs e)
        {
            _bSuspendMenuUpdate = true;
        }

        private void OnBeforeTransactionEnded(object sender, EventArgs e)
        {
            _bSuspendMenuUpdate = false;
        }

        private void OnTimelineCloseRequested(object sender, EventArgs e)
        {
            timelineView.HideContent();
        }

        private void OnIncidentFormChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnSetStatusBarRequest(object sender, string text)
        {
            ShowStatusMessage(text);
        }

        private void OnTransactionEnded(object sender, EventArgs e)
        {
            if (_bMenuUpdatePending) UpdateMenuState();
        }

        /// <summary>The display-option suggestions are offered in a call-out over the window.</summary>
        private void OnSuggestionsAvailable(object sender, EventArgs e)
        {
            if (!Config.Inst.ShowDisplayUpdateSuggestions || Config.Inst.CurrentFile == null) return;
            var panel = new SuggestionPanel();
            panel.SetSuggestions(DisplayOptionsAutoAdapter.Inst.GetSuggestionsForUpdatingDisplay().ToList());
            ShowSuggestion(panel);
        }

        private void OnSuggestShowActions(object sender, EventArgs e)
        {
            if (!Config.Inst.ShowDisplayUpdateSuggestions || Config.Inst.CurrentFile == null) return;
            var panel = new SuggestionPanel();
            panel.SetCaseFile(Config.Inst.CurrentFile);
            ShowSuggestion(panel);
        }

        private void ShowSuggestion(SuggestionPanel panel)
        {
            using (var host = new HostDialog())
            {
                host.ClientSize = panel.Size;
                panel.Dock = DockStyle.Fill;
                host.Controls.Add(panel);
                host.ShowDialog(this);
            }
        }

        private void OnSpreadsheetValuesChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnDiagramDisplayChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnDiagramLayoutChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnScrollPositionChanged(object sender, EventArgs e)
        {
            findResultsPanel.ShowPanel(false);
        }

        private void OnTreeSelectionChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }

        private void OnPluginGotoDefinition(object sender, PluginManager.EntityRequestEventArgs e)
        {
            OnRequestGoToDefinition(sender, new RequestGoToDefinitionEventArgs(e.Entity));
        }

        private void OnPluginEditEntity(object sender, PluginManager.EntityRequestEventArgs e)
        {
            EditInPopupEditor(new List<Entity> { e.Entity });
        }

        private void OnPluginShowQualityCheck(object sender, PluginManager.QualityCheckRequestEventArgs e)
        {
            qualityChecksPanel.ShowPanel(true);
            qualityChecksControl.ShowQualityCheck(e.Check);
        }

        /// <summary>A plug-in asks for the entity's picture: the entity is shown in its diagram.</summary>
        private void OnPluginCreateAuditImage(object sender, PluginManager.EntityRequestEventArgs e)
        {
            AppCore.Instance.BringEntityToViewAndSelect(e.Entity);
            ShowActiveDiagram(sender, e);
        }

        private void OnPluginSaveException(object sender, PluginManager.ExceptionRequestEventArgs e)
        {
            ErrorReporter2.Instance.WriteLog(e.Exception);
        }

        /// <summary>
        /// A plug-in that needs an activation of its own stays off: the program reads no plug-in
        /// activation keys, and nothing passes the check without one.
        /// </summary>
        private void OnPluginActivationCheck(object sender, PluginManager.ActivationCheckRequestEventArgs e)
        {
            e.IsActivated = false;
        }

        /// <summary>
        /// The case-file commands the window's code names but that had no menu item: new, open,
        /// save, save as, import, exit; the case-file and program settings, about; the diagram
        /// layout commands. The window's closing and resizing go through their handlers.
        /// </summary>
        private void JoinCommands()
        {
            ToolStripItem[] caseFileCommands =
            {
                Command("&New", Keys.Control | Keys.N, OnNewFileClick),
                Command("&Open...", Keys.Control | Keys.O, OnOpenClick),
                Command("&Save", Keys.Control | Keys.S, OnFocusButtonClick),
                Command("Save &as...", Keys.None, OnRunPrimaryAction),
                Command("&Import from case file...", Keys.None, OnOpenFileClick),
                new ToolStripSeparator(),
            };
            for (int i = 0; i < caseFileCommands.Length; i++) fileMenu.DropDownItems.Insert(i, caseFileCommands[i]);
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add(Command("E&xit", Keys.None, OnExitClick));
            settingsMenu.DropDownItems.AddRange(new ToolStripItem[]
            {
                Command("&Terms...", Keys.None, ShowAboutDialog),
                Command("&Null values...", Keys.None, ShowSettingsDialog2),
                Command("&Colours...", Keys.None, ShowDialogAndRefresh),
                Command("Tool-&tips...", Keys.None, ShowToolTipsDialog),
                Command("Tree-view &filter profiles...", Keys.None, ShowReportSettings),
                new ToolStripSeparator(),
                Command("&Options...", Keys.None, ShowSettingsDialog),
            });
            diagramMenu.DropDownItems.AddRange(new ToolStripItem[]
            {
                Command("Refresh layout", Keys.None, RefreshDockableControl),
                Command("Reload layout", Keys.None, ActivateDockableControl),
                Command("Rebuild layout", Keys.None, ResetDockableControl),
                Command("Show diagram", Keys.None, ShowActiveDiagram),
            });
            helpMenu.DropDownItems.Add(Command("&About...", Keys.None, OnAboutClick));
            // The case file's display options, edited as the diagram views edit them.
            displayOptionsItem.Click += OnDisplayOptionsClick;
            displayOptionsButton.Click += OnDisplayOptionsClick;
            // Back and forward go through the window's history of shown entities (AppCore).
            backMenuItem.Click += (sender, e) => AppCore.Instance.GoBack();
            backButton.ButtonClick += (sender, e) => AppCore.Instance.GoBack();
            forwardMenuItem.Click += (sender, e) => AppCore.Instance.GoForward();
            forwardButton.ButtonClick += (sender, e) => AppCore.Instance.GoForward();
            reportsMenuItem.DropDownItems.Add(Command("Report on the selection", Keys.None, GenerateSelectedReport));
            // The edit commands act on the selection of the view that has the focus, as UpdateMenuState enables them.
            deleteItem.Click += (sender, e) => EntityEditor2.Instance.DeleteSelectedEntities(CurrentSelection());
            changeOrderItem.Click += OnChangeOrderClick;
            lockItem.Click += (sender, e) => { foreach (ICanSetReadOnly entity in GetSelectedEntities().OfType<ICanSetReadOnly>()) entity.SetReadOnly(true); };
            unlockItem.Click += (sender, e) => { foreach (ICanSetReadOnly entity in GetSelectedEntities().OfType<ICanSetReadOnly>()) entity.SetReadOnly(null); };
            moveUpItem.Click += (sender, e) => GetSelectedEntities().ForEach(entity => entity.MoveUp());
            moveDownItem.Click += (sender, e) => GetSelectedEntities().ForEach(entity => entity.MoveDown());
            propertiesItem.Click += OnEditSelectedEntity;
            m_CmdDeleteHazard.Click += (sender, e) => HandleDeleteEntities(sender, new RequestEditEntitiesEventArgs(new List<Entity> { BowTieDiagramView.Instance.CurrentHazard }));
            m_CmdDeleteDiagramItem.Click += (sender, e) => HandleDeleteEntities(sender, new RequestEditEntitiesEventArgs(new List<Entity> { IncidentDiagramEvents.Instance.HasDiagram ? IncidentDiagramEvents.Instance.Diagram : TimelineDiagramControl.Instance.Diagram }));
            toolCopy.Click += OnCopyClick;
            toolPaste.Click += OnPasteClick;
            // The exit command asks and saves itself before it ends the program.
            FormClosing += (sender, e) => { if (e.CloseReason != CloseReason.ApplicationExitCall) HandleFormClosing(sender, e); };
            Resize += HandleResize;
            JoinDiagramCommands();
            // The Diagram and View menu items the menu texts name that have a worker of their own.
            addHazardInAllBowTieControlsToolStripMenuItem.Click += OnAddLocalHazardClick;
            toolStripMenuItem_Actions_NewAction.Click += OnAddAction;
            toolStripMenuItem_ColorLegend.Click += (sender, e) => colorLegendPanel.ShowPanel(true);
            menuItem_unwantedIncidentDiagram.Click += (sender, e) => diagramView.ShowPanel(true);
            // The items named after a panel show it.
            relationshipModelItem.Click += (sender, e) => relationshipModelPanel.ShowPanel(true);
            relationshipModelButton.Click += (sender, e) => relationshipModelPanel.ShowPanel(true);
            scrapBookMenuItem.Click += (sender, e) => scrapBookPanel.ShowPanel(true);
            spreadsheetMenuItem.Click += (sender, e) => spreadSheetPanel.ShowPanel(true);
            qualityChecksMenuItem.Click += (sender, e) => qualityChecksPanel.ShowPanel(true);
            qualityChecksButton.Click += (sender, e) => qualityChecksPanel.ShowPanel(true);
            JoinSettingsCommands();
            JoinDiagramMenuCommands();
            JoinReportsCommands();
            JoinEditorsCommands();
            JoinNavigationCommands();
        }

        /// <summary>
        /// The diagram context commands UpdateMenuState enables, each on the focused view's
        /// selection through the worker the diagrams' own handles use.
        /// </summary>
        private void JoinDiagramCommands()
        {
            cmdFormDiagAddChild.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddChild((GraphableEntity)SelectedEntity(), Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddThreat.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddThreat((Hazard)SelectedEntity(), Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddConsequence.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddConsequence((Hazard)SelectedEntity(), Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddLeft.Click += (sender, e) => AddBarrierBeside(false);
            cmdFormDiagAddRight.Click += (sender, e) => AddBarrierBeside(true);
            cmdFormDiagAddEscalationFactor.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddNewEntity(((BowTieControl)SelectedEntity()).EscalationFactors, null, Config.Inst.UseInPlaceEditing));
            IncidentDiagramEvents incidentView = IncidentDiagramEvents.Instance;
            cmdFormDiagAddEvent.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddIncidentEvent(incidentView.Diagram, incidentView.LastMouseDocPoint.X, incidentView.LastMouseDocPoint.Y, Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddEventBefore.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddPrecedingEvent(SelectedEntity(), Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddEventAfter.Click += (sender, e) => ShowAdded(EntityEditor2.Instance.AddFollowingEvent(SelectedEntity(), Config.Inst.UseInPlaceEditing));
            cmdFormDiagAddBarrier.Click += (sender, e) => incidentView.Presenter.AddTripodItem(incidentView.Diagram.IncidentControls);
            cmdFormDiagAddBarrierBefore.Click += (sender, e) => incidentView.Presenter.AddIncidentControlBefore((IncidentControl)SelectedEntity());
            cmdFormDiagAddBarrierAfter.Click += (sender, e) => incidentView.Presenter.AddIncidentControlAfter((IncidentControl)SelectedEntity());
            cmdFormDiagInsertOnEdge.Click += (sender, e) => incidentView.Presenter.AddConsequenceEventWithoutControls((BbmEdge)SelectedEntity());
            // A failed barrier, an active failure or a precondition gets its Tripod item beside it, linked to it; the diagram adds an unlinked one.
            cmdFormDiagAddActiveFailure.Click += (sender, e) =>
            {
                if (SelectedEntity() is IncidentControl) incidentView.Presenter.AddActiveFailure((IncidentControl)SelectedEntity());
                else incidentView.Presenter.AddTripodItem(incidentView.Diagram.ActiveFailures);
            };
            cmdFormDiagAddPrecondition.Click += (sender, e) =>
            {
                if (SelectedEntity() is Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure) incidentView.Presenter.AddPrecondition((Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure)SelectedEntity());
                else incidentView.Presenter.AddTripodItem(incidentView.Diagram.Preconditions);
            };
            cmdFormDiagAddUnderlyingCause.Click += (sender, e) =>
            {
                if (SelectedEntity() is IncidentControl) incidentView.Presenter.AddLatentFailure((IncidentControl)SelectedEntity());
                else if (SelectedEntity() is Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition) incidentView.Presenter.AddLatentFailure((Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition)SelectedEntity());
                else incidentView.Presenter.AddTripodItem(incidentView.Diagram.LatentFailures);
            };
            cmdFormDiagAddBscatAnalysis.Click += (sender, e) => incidentView.Presenter.AddBscatCausation((IncidentControl)SelectedEntity());
            cmdFormDiagAddBfaAnalysis.Click += (sender, e) => incidentView.Presenter.AddBfaCausation((IncidentControl)SelectedEntity());
            cmdFormDiagAddTimelineItem.Click += (sender, e) => TimelineDiagramControl.Instance.AddTimelineEventAtHoverCell();
            cmdFormDiagNormal_Expand.Click += (sender, e) => SelectedGraphables().ForEach(entity => entity.Expand());
            cmdFormDiagNormal_ExpandNextLevel.Click += (sender, e) => SelectedGraphables().ForEach(ExpandNextLevel);
            cmdFormDiagNormal_Collapse.Click += (sender, e) => SelectedGraphables().ForEach(entity => entity.Collapsed = true);
            cmdFormDiagNormal_ExpandAll.Click += (sender, e) => SelectedGraphables().ForEach(entity => entity.ExpandRecursive());
            cmdFormDiagToggleVisibility.Click += OnToggleVisibilityClick;
            toolToggleVisibility.Click += OnToggleVisibilityClick;
            cmdFormDiagResetVisibility.Click += (sender, e) => BowTieDiagramView.Instance.ResetVisibility();
            cmdFormDiagFind.Click += (sender, e) => OnRequestGoToDefinition(sender, new RequestGoToDefinitionEventArgs(SelectedEntity()));
            cmdFormDiagEditCut.Click += (sender, e) => EntityClipboard.Inst.Cut(CurrentSelection());
            cmdFormDiagEditCopy.Click += OnCopyClick;
            cmdFormDiagPaste.Click += OnPasteClick;
            cmdFormDiagPasteSpecial.Click += (sender, e) => EntityClipboard.Inst.PasteSpecial(GetSelectedEntities());
            cmdFormDiagPasteSpecialRepeat.Click += (sender, e) => EntityClipboard.Inst.PasteSpecialRepeat(GetSelectedEntities());
            cmdFormDiagMarkForCompare.Click += (sender, e) => CaseDiffDialog.Instance.SelectedEntity = SelectedEntity();
            ceMenuNetCompare.Click += (sender, e) =>
            {
                Entity marked = CaseDiffDialog.Instance.SelectedEntity, selected = SelectedEntity();
                CaseDiffDialog.Instance.CompareEntities(marked, marked.Text, selected, selected.Text);
                CaseDiffDialog.Instance.Show(this);
            };
        }

        private void OnCopyClick(object sender, EventArgs e)
        {
            EntityClipboard.Inst.Copy(CurrentSelection().GetAllUniqueEntities());
        }

        private void OnPasteClick(object sender, EventArgs e)
        {
            EntityClipboard.Inst.Paste(SelectedEntity(), null);
        }

        private Entity SelectedEntity()
        {
            return CurrentSelection().SelectedEntity.Entity;
        }

        private List<GraphableEntity> SelectedGraphables()
        {
            return GetSelectedEntities().OfType<GraphableEntity>().ToList();
        }

        /// <summary>
        /// A barrier to the left or right of the selection: beside a selected barrier in its
        /// path, or as a new barrier of a threat, consequence or escalation factor.
        /// </summary>
        private void AddBarrierBeside(bool right)
        {
            Entity selected = SelectedEntity();
            BowTieControl control = selected as BowTieControl;
            if (control == null)
                ShowAdded(EntityEditor2.Instance.AddChild((GraphableEntity)selected, Config.Inst.UseInPlaceEditing));
            else if (right == control.LeftToRight)
                ShowAdded(EntityEditor2.Instance.InsertBowTieControlAfter(control, Config.Inst.UseInPlaceEditing));
            else
                ShowAdded(EntityEditor2.Instance.InsertBowTieControlBefore(control, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>An added entity is shown in the diagram that has the focus, as the diagram shows what it adds itself.</summary>
        private void ShowAdded(Entity added)
        {
            (dockedControl as BaseDiagramForm)?.ShowNewEntity(added);
        }

        /// <summary>Opens the first still-collapsed level below the entity.</summary>
        private static void ExpandNextLevel(GraphableEntity entity)
        {
            if (entity.Collapsed) entity.Expand();
            else foreach (GraphableEntity child in entity.Children.OfType<GraphableEntity>()) ExpandNextLevel(child);
        }

        private void OnToggleVisibilityClick(object sender, EventArgs e)
        {
            foreach (GraphableEntity entity in SelectedGraphables()) entity.SelectiveVisibility = !entity.SelectiveVisibility;
            BowTieDiagramView.Instance.RefreshLayout();
        }

        private static ToolStripMenuItem Command(string text, Keys keys, EventHandler handler)
        {
            var item = new ToolStripMenuItem(text) { ShortcutKeys = keys };
            item.Click += handler;
            return item;
        }

        private void OnDisplayOptionsClick(object sender, EventArgs e)
        {
            if (Config.Inst.CurrentFile == null) return;
            using (DisplayOptionsForm form = new DisplayOptionsForm(Config.Inst.CurrentFile))
                form.ShowDialog(this);
        }

        /// <summary>A new, empty case file becomes the open one, once the open one is saved or discarded.</summary>
        private void OnNewFileClick(object sender, EventArgs e)
        {
            if (!FileAsk(PromptReason.CreateNewFile, false)) return;
            Config.Inst.CurrentFileName = null;
            // A fresh file each time: Config.Inst.EmptyCaseFile keeps one instance, edits and all.
            Config.Inst.CurrentFile = new BowTieCaseFile();
            CommandManager.Inst.Clear();
        }

        /// <summary>Opens a case file chosen in the file dialog, as a recent file is opened.</summary>
        private void OnOpenClick(object sender, EventArgs e)
        {
            string path = FileDialogHelper.Instance.ShowOpenDialog(this, FileDialogHelper.FileDialogKind.CaseFile);
            if (path == null) return;
            OnRecentFileClick(new ToolStripMenuItem { Tag = path }, e);
            if (path == Config.Inst.CurrentFileName) AddToRecentFiles(path);
        }

        /// <summary>Opens the product's web site.</summary>
        internal static void LaunchWebSite()
        {
            ShellHelper.ShellExecuteWithFallBackToOpenWith(LicenseManager2.Instance.GetProductTitle());
        }
    }
}
