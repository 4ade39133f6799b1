/*
 * A single dockable pane that shows and edits the entities currently selected, either in a
 * property panel or in a user-data grid, with extra tabs for questionnaire results and
 * attachments. A selection arrives through SetEntities. If the pane is closed, the selection is
 * parked and then applied when IsOpen becomes true. OnEntityOrEntitiesChanged_Helper rebuilds the
 * editors: it unhooks the old selection, commits any dirty edit, loads the new entities and hooks
 * their change and delete events. Editor changes put the entities into edit mode, validate them
 * and set IsDirty, which drives the OK and Cancel buttons. CommitEdits wraps EndEdit in a
 * command-manager transaction, and Cancel reloads the selection. Refreshes that arrive during any
 * transaction are deferred until OnTransactionEnded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;
using ICustomEditorControl = Tordaza.BowTieXP.Data.Plugins.ICustomEditorControl;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private, so every caller shares
    /// one pane and its pending, dirty and transaction state.
    /// </summary>
    public sealed class EntityEditorHostControl : UserControl, IBowTieDockableControl
    {
        /// <summary>
        /// Filled on the first read of Instance and never reset in this class.
        /// </summary>
        private static EntityEditorHostControl s_Inst;

        #region Events

        public event EventHandler SelectionChanged;

        public void OnSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, new EventArgs());
        }

        public event EventHandler StateChanged;

        public void RaiseStateChanged()
        {
            if (StateChanged != null) StateChanged(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Open/closed state of the pane. Nothing happens unless the value actually changes.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _IsOpen;
            }
            set
            {
                if (_IsOpen != value)
                {
                    _IsOpen = value;
                    // Opening the pane replays the selection parked by SetEntities. The pending
                    // fields are then cleared so a later reopen does not apply a stale selection.
                    if (_IsOpen && _SwitchPendingForRibbon)
                    {
                        _SwitchPendingForRibbon = false;
                        // The selection arrived while the pane was closed
                        SetEntities(_EntitysPendingForRibbon,
                                    _EntitysListPendingForRibbon);
                        _EntitysPendingForRibbon = null;
                        _EntitysListPendingForRibbon = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the pane caption from the live editor selection when open, or from the parked
        /// selection when closed. One entity gives the editor prefix plus its type description, and
        /// a Hazard uses a term looked up on its case file. Three entities give the prefix plus "3
        /// " plus the plural description of the first entity's type. A null or empty list leaves
        /// the "none" text.
        /// </summary>
        public string EditorTitle
        {
            get
            {
                string result = UiText.EntityEditorHostControl_EditorNone;
                List<Entity> entities;
                if (IsOpen)
                    entities = _Editor.CurrentSelectedEntities;
                else
                    entities = _EntitysPendingForRibbon;
                if (entities != null)
                {
                    if (entities.Count == 1)
                    {
                        string type = entities[0].GetTypeDescription();
                        if (entities[0] is Hazard) type = entities[0].OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(327341));
                        result = UiText.EntityEditorHostControl_Editor + type;
                    }
                    else if (entities.Count > 1)
                    {
                        result = UiText.EntityEditorHostControl_Editor + entities.Count.ToString() + " " + entities[0].GetPluralTypeDescription();
                    }
                }
                return result;
            }
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            RescaleControlsForDpi(deviceDpiOld, deviceDpiNew);
        }

        private void RescaleControlsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
        }

        #region Constructor
        /// <summary>
        /// The constructor calls the rescale helper with the same DPI as both old and new value, so
        /// the child controls start from the current DPI.
        /// </summary>
        private EntityEditorHostControl()
        {
            InitializeComponent();
            AddControls();
            RescaleControlsForDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        #endregion

        /// <summary>
        /// Creates the pane lazily on first access. Later reads return that same object.
        /// </summary>
        public static EntityEditorHostControl Instance
        {
            get
            {
                if (s_Inst == null)
                    s_Inst = new EntityEditorHostControl();
                return s_Inst;
            }
        }

        /// <summary>
        /// Main-menu shortcuts get the first chance at a key. Only unhandled keys reach the normal
        /// processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Tordaza.BowTieXP.Config.Inst.ProcessCmdKeyForMainMenu(this, ref msg, keyData))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Readonly
        public bool IsReadOnly
        {
            get
            {
                return _ReadOnly;
            }
        }

        /// <summary>
        /// Pushes one read-only flag to the property editor, the grid and, when it has been
        /// created, the attachments editor, so all three agree.
        /// </summary>
        private void SetReadOnly(bool readOnly)
        {
            _ReadOnly = readOnly;
            this._Editor.IsReadOnly = readOnly;
            this._GridEditor.IsReadOnly = readOnly;
            if (this._AttachmentsEditor != null) this._AttachmentsEditor.ReadOnly = readOnly;
        }
        #endregion

        /// <summary>
        /// Creates the property editor and the grid and subscribes to the command manager's
        /// end-edit and transaction events. These subscriptions are made once, because the pane is
        /// a singleton. The pane starts writable.
        /// </summary>
        private void AddControls()
        {
            this.SuspendLayout();
    
            this._Editor = new EditorHelper(this._PnlEditor, null, false);
            this._Editor.ValueChanged += new EventHandler(this.OnEditorChanged);

            this._GridEditor = new UserDataCollectionEditor();
            this._GridEditor.Dock = DockStyle.Fill;
            DpiControlExtensions.SetAutoScaleProps(this._GridEditor);
            this._TpgGrid.Controls.Add(this._GridEditor);
            _GridEditor.EditorChanged += new System.EventHandler(this.OnEditorValueChanged);
            Tordaza.BowTieXP.CommandManager.Inst.EndEditsRequest += new EventHandler(this.OnEndEditRequest);
            Tordaza.BowTieXP.CommandManager.Inst.TransactionBegun += new EventHandler(this.OnTransactionBegun);
            Tordaza.BowTieXP.CommandManager.Inst.TransactionEnded += new EventHandler(this.OnTransactionEnded);
            SetReadOnly(false);
    
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reverses OnTransactionBegun and replays a refresh that was deferred while the
        /// transaction ran. _TransactionBegun must be cleared first, otherwise the private
        /// RefreshEntities would defer the refresh again instead of reloading.
        /// </summary>
        private void OnTransactionEnded(object sender, EventArgs e)
        {
            ResumeLayout(true);
            _TransactionBegun = false;
            if (_RefreshPluginAtEnd)
            {
                RefreshEntities(_EntitysForRefreshPluginAtEnd,
                                _EntityListForRefreshPluginAtEnd);
                _EntitysForRefreshPluginAtEnd = null;
                _EntityListForRefreshPluginAtEnd = null;
            }
        }

        /// <summary>
        /// Layout is suspended for the whole transaction so repeated editor updates do not relayout
        /// the pane each time.
        /// </summary>
        private void OnTransactionBegun(object sender, EventArgs e)
        {
            _TransactionBegun = true;
            this.SuspendLayout();
        }

        /// <summary>
        /// Skipped while CommitEdits runs, so a request raised inside that commit does not trigger
        /// OK or Cancel a second time.
        /// </summary>
        private void OnEndEditRequest(object sender, EventArgs e)
        {
            if (_EditWasUnderway) return;
            UpdateEntityEditInProgress();
        }

        /// <summary>
        /// Finishes a grid edit, then commits when OK is enabled, meaning dirty with no validation
        /// messages. When only Cancel is enabled, the edit is dirty but invalid, so it is
        /// discarded. With neither enabled, only the grid edit is ended.
        /// </summary>
        private void UpdateEntityEditInProgress()
        {
            _GridEditor.EndEdit();
            if (_BtnOk.Enabled) OnBtnOkClick(_BtnOk, EventArgs.Empty);
            else if (_BtnCancel.Enabled) OnBtnCancelClick(_BtnCancel, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// When a property panel is shown, Tab cycles through the controls starting from the tab
        /// control and wraps around at the ends.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            if (_Editor.CurrentEditorPanel != null)
                return this.SelectNextControl(_TabControlEditorType, forward, true, true, false);
            else
                return base.ProcessTabKey(forward);

        }
        
        /// <summary>
        /// Reloads the current selection, dropping unsaved edits. During a transaction it only
        /// records the selection and sets _RefreshPluginAtEnd, so OnTransactionEnded does the
        /// reload. The saved selection is overwritten only when a selection exists.
        /// </summary>
        public void RefreshEntities()
        {
            List<Entity> entitys = _Editor.CurrentSelectedEntities;
            IBowTieList spreadsheetList = _Editor.List;
            if (entitys != null)
            {
                _EntitysForRefreshPluginAtEnd = entitys;
                _EntityListForRefreshPluginAtEnd = spreadsheetList;
            }
            if (_TransactionBegun)
            {
                _RefreshPluginAtEnd = true;
            }
            else
            {
                _RefreshPluginAtEnd = false;
                RefreshEntities(entitys, spreadsheetList);
            }
        }

        /// <summary>
        /// First discards pending edits. Then it loads a null selection so the helper sees a change
        /// and clears the editors, and then loads the entities again, which forces a full rebuild
        /// even for the same list.
        /// </summary>
        private void RefreshEntities(List<Entity> entitys, IBowTieList spreadsheetList)
        {
            UpdateAttachmentsInEdit();
            OnEntityOrEntitiesChanged_Helper(null, null);
            if (entitys != null)
            {
                if (_TransactionBegun)
                {
                    _RefreshPluginAtEnd = true;
                }
                else
                {
                    _RefreshPluginAtEnd = false;
                    OnEntityOrEntitiesChanged_Helper(entitys, spreadsheetList);
                }
            }
        }

        /// <summary>
        /// Despite its name, discards the pending edit: it clears dirty state and validation
        /// messages, removes the tab error icon and cancels the edit on every selected entity. Does
        /// nothing when not dirty.
        /// </summary>
        private void UpdateAttachmentsInEdit()
        {
            if (!IsDirty) return;
            IsDirty = false;
            _Editor.ClearValidationMessages(_ValidationMessages);
            _TpgEditor.ImageIndex = -1;
            foreach (Entity entity in _Editor.CurrentSelectedEntities)
                entity.CancelEdit();
        }

        /// <summary>
        /// Writes a dirty edit back as one undoable transaction. The tag is the edit prefix plus
        /// the type description, or for three entities the prefix plus "3" plus the plural
        /// description. _EditWasUnderway stays set until the transaction has ended.
        /// </summary>
        public void CommitEdits()
        {
            if (!IsDirty) return;
            IsDirty = false;
            _EditWasUnderway = true;
            string tag = UiText.EntityEditorHostControl_Transaction_Edit +
                         " " + _Editor.CaseFile.GetTypeDescription(_Editor.CurrentEntityType);
            if (_Editor.CurrentSelectedEntities.Count > 1)
            {
                tag = UiText.EntityEditorHostControl_Transaction_Edit +
                      " " + _Editor.CurrentSelectedEntities.Count.ToString() +
                      " " + _Editor.CaseFile.GetPluralTypeDescription(_Editor.CurrentEntityType);
            }
            Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(tag);
            // Grid overrides are saved before EndEdit, so they fall inside the same transaction as
            // the property changes.
            if (_GridEditor.HasOverriddenValues) _GridEditor.SaveEntityValues();
            // Property-change handling in the autocomplete cache is off during the EndEdit loop.
            // The cache is refreshed once afterwards, for the first entity only.
            AutoCompleteCache.Instance.HandleEntityPropertiesChanged = false;
            foreach (Entity entity in _Editor.CurrentSelectedEntities)
                entity.EndEdit();
            AutoCompleteCache.Instance.HandleEntityPropertiesChanged = true;
            _Editor.ApplyChanges();

            Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();
            if (_Editor.CurrentSelectedEntities?.Any() ?? false)
                AutoCompleteCache.Instance.RefreshEntity(_Editor.CurrentSelectedEntities[0]);
            _EditWasUnderway = false;
        }

        /// <summary>
        /// Compares two selections as sets of members, ignoring order, with null equal only to
        /// null. Counts must match, and then each item of the first list must appear in the second.
        /// For example [a,b] equals [b,a], and [a,a] also counts as equal to [a,b].
        /// </summary>
        private bool EntityListsAreEqual(List<Entity> list1, List<Entity> list2)
        {
            if (list1 == null && list2 == null) return true;
            else if (list1 != null && list2 == null) return false;
            else if (list1 == null && list2 != null) return false;
            else if (list1.Count != list2.Count) return false;
            else
            {
                foreach (Entity entity in list1)
                    if (!list2.Contains(entity))
                        return false;
                return true;
            }
        }
        

        /// <summary>
        /// Central rebuild for a new selection. A null or empty list clears the pane. The rest of
        /// the code reaches it through SetEntities, RefreshEntities and ClearEditors.
        /// </summary>
        private void OnEntityOrEntitiesChanged_Helper(List<Entity> entitys, IBowTieList spreadsheetList)
        {
            bool saveAsRO = false;
            _Editor.HasOtherChanges = false;
            if (entitys != null && entitys.Count > 0)
            {
                List<ICustomEditorControl> oleControls = new List<ICustomEditorControl>();
                List<ICustomEditorControl> gridControls = new List<ICustomEditorControl>();
                List<ICustomEditorControl> panelControls = new List<ICustomEditorControl>();
                // If custom editors forbid editing, or supply any OLE-style control, the selection
                // is replaced by null below, so the built-in editors show nothing for it.
                if (CustomEditorHelper.ShouldPreventEdit(entitys, spreadsheetList))
                {
                    saveAsRO = true;
                }
                else
                {
                    CustomEditorHelper.CollectEditorControls(entitys, spreadsheetList, oleControls, gridControls, panelControls);
                    if (oleControls.Count > 0) saveAsRO = true;
                }
            }
            if (saveAsRO)
            {
                entitys = null;
                spreadsheetList = null;
            }
            // One read-only entity makes the whole multi-selection read-only. This is decided
            // before the equality check, so it also applies when the selection is unchanged.
            if (entitys != null)
            {
                bool readOnly = false;
                foreach (Entity entity in entitys)
                {
                    if (entity.IsReadOnly)
                    {
                        readOnly = true;
                        break;
                    }
                }
                SetReadOnly(readOnly);
            }

            // An unchanged selection stops here, which keeps the loaded editors and their
            // in-progress values.
            if (EntityListsAreEqual(entitys, _Editor.CurrentSelectedEntities))
                return;
            // This flag makes OnEditorValueChanged ignore the change events fired while editors
            // are cleared and loaded.
            _EntityListIsPopulating = true;
            _HeaderLabel.ClearCurrentGroup();
            if (_Editor.CurrentSelectedEntities != null)
            {
                // Pending validation messages mean the edit is invalid, so it is discarded before
                // the old selection is unhooked. A still-dirty valid edit is committed instead.
                if (_ValidationMessages.Count > 0) UpdateAttachmentsInEdit();
                foreach (Entity entity in _Editor.CurrentSelectedEntities)
                {
                    entity.PropertiesChanged -= new EventHandler(OnPropertiesChanged);
                    entity.Deleted -= new EntityDeletedEventHandler(OnEntityDeleted);
                    _Editor.CaseFile.TypeOrPropertyDescriptionChanged -= new EventHandler(OnEntityClassCriteriaChanged);
                }
                if (IsDirty) CommitEdits();
            }
            if (_Editor.CurrentEditorPanel != null) _Editor.DetachChangeHandlers(new EventHandler(OnEditorValueChanged));
            bool hideEditorPanel;
            // The old panel is hidden when the new selection is empty or of a different type than
            // the panel was built for. A panel of the same type stays visible and is reused.
            if (_Editor.CurrentSelectedEntities != null && _Editor.CurrentEditorPanel != null)
            {
                if (entitys != null && entitys.Count > 0)
                    hideEditorPanel = _Editor.CurrentEntityType != entitys[0].GetType();
                else
                    hideEditorPanel = true;
            }
            else
                hideEditorPanel = false;
            if (hideEditorPanel)
            {
                _Editor.CurrentEditorPanel.Visible = false;
            }
            _Editor.Clear();
            _GridEditor.ClearEntities();
            if (_AttachmentsEditor != null) _AttachmentsEditor.ClearEditor();
            _HeaderLabel.SetTooltipText("");

            if (entitys != null && entitys.Count > 0)
            {
                _Editor.LoadEntities(entitys, spreadsheetList);
                // Handlers and the grid are wired only when the editor found a panel for the
                // entity type. Otherwise the tabs stay empty.
                if (_Editor.CurrentEditor != null)
                {
                    _GridEditor.LoadEntities(entitys, spreadsheetList);
                    foreach (Entity entity in entitys)
                    {
                        entity.PropertiesChanged += new EventHandler(OnPropertiesChanged);
                        entity.Deleted += new EntityDeletedEventHandler(OnEntityDeleted);
                    }
                    // Case-file description changes trigger a refresh, so the labels follow
                    // renamed types or properties.
                    _Editor.CaseFile.TypeOrPropertyDescriptionChanged += new EventHandler(OnEntityClassCriteriaChanged);
                    _Editor.AttachChangeHandlers(_Editor.CurrentEditorPanel, new EventHandler(OnEditorValueChanged));
                    _Editor.CurrentEditorPanel.Visible = true;
                    _HeaderLabel.SetTooltipText(UiText.EditEntityForm_ViewSelectionDetails + StringTable.GetResourceString(9720));
                    UpdateQuestionnaireResults(entitys, spreadsheetList);
                }
            }
            UpdateAttachmentControls(entitys, spreadsheetList);
            if (entitys == null || entitys.Count == 0) _HeaderLabel.Text = "";
            else if (entitys.Count == 1)
            {
                // The header is only filled while the control is visible. A zero-entity selection
                // always clears its text.
                if (this.Visible)
                {
                    _HeaderLabel.SetCurrentEntity(entitys[0]);
                    _HeaderLabel.RefreshStatus();
                }
            }
            else
            {
                if (this.Visible)
                {
                    _HeaderLabel.ShowSelectionStatus(entitys);
                }
            }
            // Both buttons start disabled for a freshly loaded selection, and only IsDirty enables
            // them later. They are shown only when writable, a panel exists and the selection is
            // non-empty.
            _BtnOk.Enabled = false;
            _BtnCancel.Enabled = false;
            if (!_ReadOnly)
            {
                bool enableBeforeVisible = _Editor.CurrentEditorPanel != null && (entitys != null
                                           && entitys.Count > 0);
                _BtnOk.Visible = enableBeforeVisible;
                _BtnCancel.Visible = enableBeforeVisible;
                _PnlTop.Visible = enableBeforeVisible;
            }
            else
            {
                _PnlTop.Visible = false;
                _BtnOk.Visible = false;
                _BtnCancel.Visible = false;
            }
            // Population is over, so editor changes count as user edits again. StateChanged tells
            // listeners the caption or state may have changed.
            _EntityListIsPopulating = false;
            RaiseStateChanged();
        }

        /// <summary>
        /// Shows the questionnaire results tab only when questionnaires are licensed, the first
        /// entity is a control, activity or objective, and the tree filter does not hide the audit
        /// container collection. Otherwise the tab is removed.
        /// </summary>
        private void UpdateQuestionnaireResults(List<Entity> entitys, IBowTieList spreadsheetList)
        {
            bool showResults = true;
            bool hideResults;
            if (entitys != null && entitys.Count != 0
                && entitys[0].OwningBowTieCaseFile.IsLicensedType(typeof(Questionnaire)))
            {
                hideResults = !(entitys[0] is BowTieControl) && !(entitys[0] is Activity) && !(entitys[0] is Objective);
            }
            else
                hideResults = true;
            if (hideResults)
            {
                showResults = false;
            }
            BowTieCaseFile caseFile = entitys[0].OwningBowTieCaseFile;
            if (showResults && caseFile.TreeViewFilter.HideTopLevelCollection(typeof(AuditContainer))) showResults = false;
            if (!showResults)
            {
                if (_TpgQuestionnaireResults != null
                    && _TabControlEditorType.TabPages.Contains(_TpgQuestionnaireResults))
                    _TabControlEditorType.TabPages.Remove(_TpgQuestionnaireResults);
            }
            else
            {
                // The tab and its view are created on first need and reused, so removing the tab
                // does not lose them.
                if (_TpgQuestionnaireResults == null)
                {
                    _TpgQuestionnaireResults = new TabPage();
                    _QuestionnaireResultsView = new QuestionnaireResultsViewControl();
                    DpiControlExtensions.SetAutoScaleProps(_QuestionnaireResultsView);
                    _TpgQuestionnaireResults.Text = UiText.Editor_QAResults;
                    _TpgQuestionnaireResults.Controls.Add(_QuestionnaireResultsView);
                    _QuestionnaireResultsView.Dock = DockStyle.Fill;
                }
                if (!_TabControlEditorType.TabPages.Contains(_TpgQuestionnaireResults))
                    _TabControlEditorType.TabPages.Add(_TpgQuestionnaireResults);
                // The casts assume every selected entity has the type of the first one, and a
                // mixed selection would throw here.
                if (entitys[0] is BowTieControl)
                {
                    List<BowTieControl> controls = new List<BowTieControl>();
                    foreach (Entity entity in entitys)
                        controls.Add((BowTieControl)entity);
                    _QuestionnaireResultsView.SetSelection(controls);
                }
                else if (entitys[0] is Activity)
                {
                    List<Activity> activities = new List<Activity>();
                    foreach (Entity entity in entitys)
                        activities.Add((Activity)entity);
                    _QuestionnaireResultsView.SetSelection(activities);
                }
                else if (entitys[0] is Objective)
                {
                    List<Objective> objectives = new List<Objective>();
                    foreach (Entity entity in entitys)
                        objectives.Add((Objective)entity);
                    _QuestionnaireResultsView.SetSelection(objectives);
                }
            }
        }

        /// <summary>
        /// Attachments are offered only for a single selected entity that has attachments, when the
        /// attachment type is licensed. Any other selection clears the editor and removes the tab.
        /// </summary>
        private void UpdateAttachmentControls(List<Entity> entitys, IBowTieList spreadsheetList)
        {
            bool hideAttachments;
            if (entitys != null
                && entitys.Count == 1
                && entitys[0] is IHasAttachments)
                hideAttachments = !entitys[0].OwningBowTieCaseFile.IsLicensedType(typeof(Attachment));
            else
                hideAttachments = true;
            if (hideAttachments)
            {
                if (_TpgAttachments != null
                    && _TabControlEditorType.TabPages.Contains(_TpgAttachments))
                {
                    _AttachmentsEditor.ClearEditor();
                    _TabControlEditorType.TabPages.Remove(_TpgAttachments);
                }
            }
            else
            {
                // Built lazily like the results tab. The tab caption comes from the current file's
                // plural description of the attachment type.
                if (_TpgAttachments == null)
                {
                    _TpgAttachments = new TabPage();
                    _AttachmentsEditor = new AttachmentCollectionEditorControl();
                    DpiControlExtensions.SetAutoScaleProps(_AttachmentsEditor);
                    _TpgAttachments.Text = Tordaza.BowTieXP.Config.Inst.CurrentFile.GetPluralTypeDescription(typeof(Attachment));
                    _TpgAttachments.Controls.Add(_AttachmentsEditor);
                    _AttachmentsEditor.Dock = DockStyle.Fill;
                }
                if (!_TabControlEditorType.TabPages.Contains(_TpgAttachments))
                    _TabControlEditorType.TabPages.Add(_TpgAttachments);
                IHasAttachments selectedObjectWithAttachments = entitys[0] as IHasAttachments;
                _AttachmentsEditor.BindEntities(entitys, selectedObjectWithAttachments.Attachments);
            }
        }

        /// <summary>
        /// Public entry point for a new selection. The list and the spreadsheet list are remembered
        /// for deletion handling. When the pane is closed, the selection is parked and the editors
        /// are cleared. When it is open, an empty list is treated the same as null.
        /// </summary>
        public void SetEntities(List<Entity> entitys, IBowTieList spreadsheetList)
        {
            this.SuspendLayout();
            _CurrentEntityList = spreadsheetList;
            _CurrentEntitys = entitys;
            if (!IsOpen)
            {
                _SwitchPendingForRibbon = true;
                _EntitysPendingForRibbon = entitys;
                _EntitysListPendingForRibbon = spreadsheetList;
                OnEntityOrEntitiesChanged_Helper(null, null);
                RaiseStateChanged();
                this.ResumeLayout(true);
            }
            else
            {
                if (entitys != null && entitys.Count == 0)
                {
                    OnEntityOrEntitiesChanged_Helper(null, null);
                }
                else
                    OnEntityOrEntitiesChanged_Helper(entitys, spreadsheetList);
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Fully resets the pane. It clears the editors, disposes the lazily built results and
        /// attachment tabs so they are rebuilt on next use, and drops every stored selection,
        /// parked or deferred.
        /// </summary>
        public void ClearEditors()
        {
            OnEntityOrEntitiesChanged_Helper(null, null);
            _Editor.Clear();
            _GridEditor.ClearEntities();

            if (_TpgQuestionnaireResults != null
                && !_TabControlEditorType.TabPages.Contains(_TpgQuestionnaireResults))
                _TabControlEditorType.TabPages.Remove(_TpgQuestionnaireResults);
            _QuestionnaireResultsView?.Parent?.Controls.Remove(_QuestionnaireResultsView);
            _QuestionnaireResultsView?.Dispose();
            _QuestionnaireResultsView = null;
            _TpgQuestionnaireResults?.Dispose();
            _TpgQuestionnaireResults = null;
            if (_TpgAttachments != null
                && _TabControlEditorType.TabPages.Contains(_TpgAttachments))
                _TabControlEditorType.TabPages.Remove(_TpgAttachments);
            _AttachmentsEditor?.Parent?.Controls.Remove(_AttachmentsEditor);
            _AttachmentsEditor?.Dispose();
            _AttachmentsEditor = null;
            _TpgAttachments?.Dispose();
            _TpgAttachments = null;

            _EntitysPendingForRibbon = null;
            _EntitysListPendingForRibbon = null;

            _CurrentEntitys = null;
            _CurrentEntityList = null;
            _ValidationMessages.Clear();
            _EntitysForRefreshPluginAtEnd = null;
            _EntityListForRefreshPluginAtEnd = null;
        }

        /// <summary>
        /// Cancel does not undo changes field by field. It reloads the selection, which discards
        /// the pending edit.
        /// </summary>
        private void OnBtnCancelClick(object sender, EventArgs e)
        {
            RefreshEntities();
        }

        private void OnBtnOkClick(object sender, EventArgs e)
        {
            CommitEdits();
        }

        /// <summary>
        /// Any change to a selected entity's properties reloads the pane, so the editors show the
        /// stored values.
        /// </summary>
        private void OnPropertiesChanged(object sender, EventArgs e)
        {
            RefreshEntities();
        }

        /// <summary>
        /// Link-collection deletions are ignored. A dirty edit is discarded and the pane emptied.
        /// Otherwise the deleted entity is removed from the remembered list and the remainder is
        /// reapplied, and a list left empty becomes null, which clears the pane.
        /// </summary>
        private void OnEntityDeleted(object sender, EntityDeletedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (IsDirty)
            {
                UpdateAttachmentsInEdit();
                SetEntities(null, null);
            }
            else
            {
                if (_CurrentEntitys != null)
                {
                    if (_CurrentEntitys.Contains(e.DeletedEntity))
                    {
                        _CurrentEntitys.Remove(e.DeletedEntity);
                    }
                    if (_CurrentEntitys.Count == 0)
                    {
                        _CurrentEntitys = null;
                        _CurrentEntityList = null;
                    }
                }
                else
                    _CurrentEntityList = null;
                SetEntities(_CurrentEntitys, _CurrentEntityList);
            }
        }

        private void OnEntityClassCriteriaChanged(object sender, EventArgs e)
        {
            RefreshEntities();
        }

        /// <summary>
        /// Counts as unsaved both a dirty property edit and a grid cell still being edited.
        /// </summary>
        public bool HasUnsavedChanges => IsDirty || _GridEditor.IsEditing;

        /// <summary>
        /// Dirty state drives the buttons. OK needs dirty and no validation messages, Cancel needs
        /// only dirty, and grid editing is disabled while the property editor is dirty. With one
        /// entity selected, the header status is refreshed as well.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _IsDirty;
            }
            private set
            {
                _IsDirty = value;
                _BtnOk.Enabled = _IsDirty && _ValidationMessages.Count == 0;
                _BtnCancel.Enabled = _IsDirty;
                _GridEditor.EditingEnabled = !_IsDirty;
                if (_Editor.CurrentSelectedEntities.Count == 1) _HeaderLabel.RefreshStatus();
            }
        }

        private void OnEditorChanged(object sender, EventArgs e)
        {
            OnEditorValueChanged(sender, e);
        }

        /// <summary>
        /// Runs on each editor change. It puts the selected entities into edit mode, copies the
        /// editor values into them, validates them, and shows the merged errors. Errors also set
        /// the first image on the editor tab. The pane is dirty if any entity has changes, the grid
        /// has overrides, or the editor reports other changes.
        /// </summary>
        private void OnEditorValueChanged(object sender, EventArgs e)
        {
            if (_EntityListIsPopulating) return;
            if (_Editor.CurrentSelectedEntities == null) return;
            if (_Editor.CurrentSelectedEntities.Count == 0) return;
            if (_Editor.CurrentEditor.IsReadOnly) return;
            foreach (Entity entity in _Editor.CurrentSelectedEntities)
            {
                if (!entity.InEdit) entity.BeginEdit();
            }
            SaveEditorValues(sender);
            List<ValidationError[]> errorLists = new List<ValidationError[]>();
            foreach (Entity entity in _Editor.CurrentSelectedEntities)
            {
                ValidationError[] errors;
                // Entities validate themselves; no check of theirs takes the list they are in.
                errors = entity.Validate();
                errorLists.Add(errors);
            }
            ValidationError[] mergedErrors = ValidationError.Merge(errorLists);
            _Editor.ClearValidationMessages(_ValidationMessages);
            _TpgEditor.ImageIndex = -1;
            _Editor.ShowValidationMessages(_ValidationMessages, _Editor.CurrentEditor, mergedErrors);
            if (_ValidationMessages.Count > 0)
            {
                _TpgEditor.ImageIndex = 0;
            }
            bool hasChanges = false;
            foreach (Entity entity in _Editor.CurrentSelectedEntities)
            {
                if (entity.HasChanges() || _GridEditor.HasOverriddenValues)
                {
                    hasChanges = true;
                    break;
                }
            }
            if (_Editor.HasOtherChanges) hasChanges = true;
            IsDirty = hasChanges;
        }

        private void SaveEditorValues(object sender)
        {
            _Editor.SaveEditorValues(sender, new EventArgs());
        }

        /// <summary>
        /// Keeps focus on the previously active child when the pane is reselected. Base selection
        /// runs only when no child is active.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (this.ActiveControl == null) base.Select(directed, forward);
        }

        /// <summary>
        /// Ignored while the pane is closed. Switches to the property tab or the user-data tab and
        /// selects the given text range there. In the property tab, this happens only when a panel
        /// is loaded.
        /// </summary>
        public void NavigateToProperty(string propertyName, int selectionStart, int selectionLength, bool inUserData)
        {
            if (!_IsOpen) return;
            if (!inUserData)
            {
                _TabControlEditorType.SelectedTab = _TpgEditor;
                if (_Editor.CurrentEditorPanel != null) _Editor.SelectValueText(propertyName, selectionStart, selectionLength);
            }
            else
            {
                _TabControlEditorType.SelectedTab = _TpgGrid;
                _GridEditor.SelectValueText(propertyName, selectionStart, selectionLength);
            }
        }

        /// <summary>
        /// Leaving the pane commits a valid edit or discards an invalid one, through the same path
        /// as an end-edit request.
        /// </summary>
        private void EntityEditorHostControl_Leave(object sender, EventArgs e)
        {
            UpdateEntityEditInProgress();
        }

        /// <summary>
        /// Stretches the header up to three pixels short of the OK button, never below zero. With
        /// OK at 300 and the header at 10, the width is 287.
        /// </summary>
        private void EntityEditorHostControl_SizeChanged(object sender, EventArgs e)
        {
            int width = _BtnOk.Left - _HeaderLabel.Left - 3;
            if (width < 0) width = 0;
            _HeaderLabel.Width = width;
        }

        /// <summary>
        /// Clicking the header status opens the shared tree form modally for the current selection.
        /// Nothing happens when the selection is empty.
        /// </summary>
        private void OnHeaderStatusChanged(object sender, EventArgs e)
        {
            if (_Editor != null && _Editor.CurrentSelectedEntities != null && _Editor.CurrentSelectedEntities.Count > 0)
            {
                EntityTreeForm.Instance.ShowEntities(_Editor.CurrentSelectedEntities.ToArray());
                EntityTreeForm.Instance.ShowDialog(this);
            }
        }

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

        /// <summary>
        /// Designer-style layout: the OK, Cancel and header row sits above a tab control holding
        /// the property and grid pages. Names and resource keys come from the string table.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EntityEditorHostControl));
            this._BtnOk = new Button();
            this._PnlEditor = new Panel();
            this._BtnCancel = new Button();
            this._PnlTop = new Panel();
            this._HeaderLabel = new GroupStatusBar();
            this._TabControlEditorType = new TabControl();
            this._TpgEditor = new TabPage();
            this._TpgGrid = new TabPage();
            this._PnlTop.SuspendLayout();
            this._TabControlEditorType.SuspendLayout();
            this._TpgEditor.SuspendLayout();
            this.SuspendLayout();
            // 
            // _BtnOk
            // 
            resources.ApplyResources(this._BtnOk, StringTable.GetResourceString(327652));
            this._BtnOk.DialogResult = DialogResult.OK;
            this._BtnOk.Name = StringTable.GetResourceString(327652);
            this._BtnOk.Click += new EventHandler(this.OnBtnOkClick);
            // 
            // _PnlEditor
            // 
            resources.ApplyResources(this._PnlEditor, StringTable.GetResourceString(327988));
            this._PnlEditor.BorderStyle = BorderStyle.Fixed3D;
            this._PnlEditor.Name = StringTable.GetResourceString(327988);
            // 
            // _BtnCancel
            // 
            resources.ApplyResources(this._BtnCancel, StringTable.GetResourceString(3913));
            this._BtnCancel.Name = StringTable.GetResourceString(3913);
            this._BtnCancel.Click += new EventHandler(this.OnBtnCancelClick);
            // 
            // _PnlTop
            // 
            this._PnlTop.Controls.Add(this._HeaderLabel);
            this._PnlTop.Controls.Add(this._BtnCancel);
            this._PnlTop.Controls.Add(this._BtnOk);
            resources.ApplyResources(this._PnlTop, StringTable.GetResourceString(1495));
            this._PnlTop.Name = StringTable.GetResourceString(1495);
            // 
            // _HeaderLabel
            // 
            resources.ApplyResources(this._HeaderLabel, StringTable.GetResourceString(348551));
            this._HeaderLabel.Name = StringTable.GetResourceString(348551);
            this._HeaderLabel.TabStop = false;
            this._HeaderLabel.TextAlignment = ContentAlignment.MiddleLeft;
            this._HeaderLabel.StatusChanged += new EventHandler(this.OnHeaderStatusChanged);
            // 
            // _TabControlEditorType
            // 
            this._TabControlEditorType.Controls.Add(this._TpgEditor);
            this._TabControlEditorType.Controls.Add(this._TpgGrid);
            resources.ApplyResources(this._TabControlEditorType, StringTable.GetResourceString(327940));
            this._TabControlEditorType.Name = StringTable.GetResourceString(327940);
            this._TabControlEditorType.SelectedIndex = 0;
            // 
            // _TpgEditor
            // 
            this._TpgEditor.Controls.Add(this._PnlEditor);
            resources.ApplyResources(this._TpgEditor, StringTable.GetResourceString(327961));
            this._TpgEditor.Name = StringTable.GetResourceString(327961);
            this._TpgEditor.UseVisualStyleBackColor = true;
            // 
            // _TpgGrid
            // 
            resources.ApplyResources(this._TpgGrid, StringTable.GetResourceString(328027));
            this._TpgGrid.Name = StringTable.GetResourceString(328027);
            this._TpgGrid.UseVisualStyleBackColor = true;
            // 
            // EntityEditorHostControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._TabControlEditorType);
            this.Controls.Add(this._PnlTop);
            this.Name = StringTable.GetResourceString(348590);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.SizeChanged += new EventHandler(this.EntityEditorHostControl_SizeChanged);
            this.Leave += new EventHandler(this.EntityEditorHostControl_Leave);
            this._PnlTop.ResumeLayout(false);
            this._TabControlEditorType.ResumeLayout(false);
            this._TpgEditor.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Panel _PnlEditor;
        private Panel _PnlTop;
        private Button _BtnOk;
        private Button _BtnCancel;
        private TabControl _TabControlEditorType;
        private TabPage _TpgEditor;
        private TabPage _TpgGrid;
        private GroupStatusBar _HeaderLabel;

        // Set while a new selection is waiting for the pane to open
        private bool _SwitchPendingForRibbon = false;
        /// <summary>
        /// Starts open, so SetEntities loads directly until IsOpen is set false.
        /// </summary>
        private bool _IsOpen = true;
        private bool _ReadOnly = false;

        private EditorHelper _Editor = null;
        private UserDataCollectionEditor _GridEditor = null;

        /// <summary>
        /// True between the command manager's begin and end of a transaction. While it is set,
        /// refreshes are deferred.
        /// </summary>
        private bool _TransactionBegun = false;
        // True while edits are being committed
        private bool _EditWasUnderway = false;
        /// <summary>
        /// Set when a refresh was deferred. OnTransactionEnded then reloads the two fields below.
        /// </summary>
        private bool _RefreshPluginAtEnd = false;
        private List<Entity> _EntitysForRefreshPluginAtEnd = null;
        private IBowTieList _EntityListForRefreshPluginAtEnd = null;

        private TabPage _TpgQuestionnaireResults = null;
        private QuestionnaireResultsViewControl _QuestionnaireResultsView = null;
        private TabPage _TpgAttachments = null;
        private AttachmentCollectionEditorControl _AttachmentsEditor = null;

        /// <summary>
        /// Selection received while the pane was closed, applied when IsOpen becomes true.
        /// </summary>
        private List<Entity> _EntitysPendingForRibbon = null;
        private IBowTieList _EntitysListPendingForRibbon = null;
        /// <summary>
        /// Last selection passed to SetEntities. OnEntityDeleted edits it and reapplies it.
        /// </summary>
        private IBowTieList _CurrentEntityList = null;
        private List<Entity> _CurrentEntitys = null;

        // Set while the editors are being rebuilt for a new selection
        private bool _EntityListIsPopulating = false;
        private bool _IsDirty = false;
        /// <summary>
        /// Validation messages currently shown. A non-empty list blocks OK, and the helper discards
        /// edits when messages remain.
        /// </summary>
        private List<EditorHelper.ValidationMessage> _ValidationMessages = new List<EditorHelper.ValidationMessage>();
        private IContainer components = null;
    }
}
