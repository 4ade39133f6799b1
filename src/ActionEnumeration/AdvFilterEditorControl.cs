/*
 * Edits an AdvancedDiagramFilter through a table of CriteriumEditor controls, one per criterium,
 * plus AND/OR radio buttons, a save button and a dropdown that loads or deletes stored presets.
 * Bind must set the case file before the settings, because each new editor is built with the
 * current case file and changing the case file clears all editors. User actions never change the
 * editor table directly: they call methods on Settings, and the settings' Changed event then adds
 * or removes editors through HandleSettingsUpdateChanged. m_criterium2Control is the shared state
 * that keeps editors in step with criteria and routes case-file notifications to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Provides user interface for editing advanced filtering and storing
    /// advanced filtering presets
    /// </summary>
    public sealed partial class AdvFilterEditorControl : UserControl
    {
        /// <summary>
        /// Preset list shown inside the load dropdown; choosing an entry copies that preset into
        /// Settings, and its FilterChanged event starts the delete prompt.
        /// </summary>
        private FilterListPanel m_filterList;
        /// <summary>
        /// AutoSize is off for this host, so HandleFilterListSizeChanged copies the panel's size
        /// onto it by hand.
        /// </summary>
        private ToolStripControlHost m_filterListHost;
        private BowTieCaseFile m_caseFile;
        private AdvancedDiagramFilter m_settings;
        /// <summary>
        /// One editor per criterium; used to skip duplicates, to find the editor to remove, and to
        /// forward case-file notifications to the editors.
        /// </summary>
        private Dictionary<AdvFilterCriterium, CriteriumEditor> m_criterium2Control =
            new Dictionary<AdvFilterCriterium, CriteriumEditor>();


        #region Constructor / Setup
        /// <summary>
        /// Constructs an advanced filtering editor control.
        /// </summary>
        public AdvFilterEditorControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since it reads the add button's location set by
            // the designer code.
            ApplyFeatureFlags();

            ControlTools.CompactDropDownMenu(m_loadDropdown, false);

            // list of stored presets, hosted in the load dropdown
            this.m_filterList = new FilterListPanel();
            this.m_filterList.SelectionChanged += new EventHandler(this.HandleChangeSettings);
            this.m_filterList.FilterChanged += new EventHandler(this.HandleDeleteSelectedPreset);
            this.m_filterListHost = new ToolStripControlHost(this.m_filterList);
            this.m_filterListHost.AutoSize = false;
            this.m_filterList.SizeChanged += new EventHandler(this.HandleFilterListSizeChanged);
            this.m_loadDropdown.DropDownItems.Add(this.m_filterListHost);

            // Renders the icons at the current DPI; AdjustDpi ignores both DPI arguments and
            // always renders at 16 px.
            AdjustDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
            // Fills the preset list and disables the load dropdown when no presets exist.
            LoadFilterSettingsEnabled();
        }

        /// <summary>
        /// Static, so all instances share it; it stays empty until a save succeeds and then becomes
        /// the default name offered in the save dialog.
        /// </summary>
        private static string s_lastSelectedFilterName = "";

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Icons are re-rendered from SVG so they stay sharp after a DPI change.
            AdjustDpi(deviceDpiOld, deviceDpiNew);
        }

        private void AdjustDpi(int oldDpiX, int newDpiX)
        {
            this.m_btnAddCriterion.UpdateOptionalImageFromSvg(16);
            this.m_btnExecute.UpdateOptionalImageFromSvg(16);
            DpiTools.RenderToolStripIcons(m_tools);
        }

        private void ApplyFeatureFlags()
        {
            // With the flag off, the save and add buttons are hidden and the execute button takes
            // the add button's place; IsReadOnly reads the same flag, so new editors also open
            // read-only.
            if (!FeatureFlags.Options.SaveAdvFilteringSettings)
            {
                this.m_saveSettings.Visible = false;
                this.m_btnAddCriterion.Visible = false;
                this.m_btnExecute.Location = this.m_btnAddCriterion.Location;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from both the settings object and the case file so neither keeps this
                // control alive through its event handlers.
                ReleaseSettingsEvents();
                ReleaseEvents();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Case file to which this advanced filter applies
        /// </summary>
        private BowTieCaseFile BowTieCaseFile
        {
            get { return m_caseFile; }
            set
            {
                // A reference comparison, so assigning the same case file keeps the existing
                // editors.
                if (value != m_caseFile)
                {
                    ReleaseEvents();
                    // Editors hold case-file subscriptions, so they are dropped here; new editors
                    // are only built by SyncControlsWithSettings when Settings changes.
                    ReleaseCriteriaControls();

                    // change case file
                    m_caseFile = value;

                    HookEvents();
                }
            }
        }

        /// <summary>
        /// Settings which are edited / viewed
        /// </summary>
        private AdvancedDiagramFilter Settings
        {
            get { return m_settings; }
            set
            {
                if (m_settings != value)
                {
                    // Order: unhook the old settings, drop the editors, assign, rebuild from the
                    // new criteria, and hook last, so Changed events only arrive after the editors
                    // match the settings.
                    ReleaseSettingsEvents();
                    ReleaseCriteriaControls();

                    m_settings = value;

                    SyncControlsWithSettings();
                    HookSettingsEvents();
                }
            }
        }

        /// <summary>
        /// Sets a new case file and new filter settings on the control.
        /// Equivalent to setting both CaseFile and Settings properties.
        /// </summary>
        /// <param name="caseFile">Case file used to evaluate filters</param>
        /// <param name="settings">Filter settings to apply</param>
        public void Bind(BowTieCaseFile caseFile, AdvancedDiagramFilter settings)
        {
            // Case file first, because the Settings setter builds the editors with m_caseFile,
            // while the case-file setter clears any editors already present.
            this.BowTieCaseFile = caseFile;
            this.Settings = settings;
        }

        /// <summary>
        /// Shows or hides the label that indicates that no criteria are defined.
        /// </summary>
        public bool EmptyMessageVisible
        {
            get { return m_labelNoCriteria.Visible; }
            set { m_labelNoCriteria.Visible = value; }
        }
        #endregion

        #region Update Handling
        private void HookSettingsEvents()
        {
            if (m_settings == null)
                return;
            // Changed is the single path through which criteria additions, removals and
            // combine-mode changes reach the UI.
            m_settings.Changed += new EventHandler(HandleSettingsUpdateChanged);
        }

        private void ReleaseSettingsEvents()
        {
            if (m_settings == null)
                return;
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method.
            m_settings.Changed -= new EventHandler(HandleSettingsUpdateChanged);
        }

        private void SyncControlsWithSettings()
        {
            if (this.Settings == null) return;
            // Checking a radio button raises CheckedChanged, which writes the same mode back into
            // Settings.
            SetCriteriumCombineMode(m_settings.CombineMode);

            // add a CriteriaControl for each criterium
            foreach (AdvFilterCriterium crit in this.Settings.Criteria)
            {
                AddCriteriaControl(crit);
            }
        }

        private void HandleSettingsUpdateChanged(object sender, EventArgs e)
        {
            // The cast expects Changed to always send AdvFilterChangedEventArgs; events from a
            // settings object that is no longer bound are ignored.
            AdvFilterChangedEventArgs args = (AdvFilterChangedEventArgs)e;
            if (sender != this.m_settings)
                return;

            // sync settings with control: set combine mode
            if (args.Mode != null)
                SetCriteriumCombineMode(args.Mode.Value);

            // Removals are handled before additions; AddCriteriaControl skips a criterium that
            // already has an editor.
            foreach (AdvFilterCriterium crit in args.RemovedCriteria)
                RemoveCriteriaControl(crit);

            foreach (AdvFilterCriterium crit in args.AddedCriteria)
                AddCriteriaControl(crit);
        }
        #endregion

        #region Sync to UI
        private void SetCriteriumCombineMode(AdvFilterSettings.CriteriumCombineMode mode)
        {
            // Any other mode leaves both radio buttons as they are.
            switch (mode)
            {
                case AdvFilterSettings.CriteriumCombineMode.And:
                    this.m_rbAnd.Checked = true;
                    break;
                case AdvFilterSettings.CriteriumCombineMode.Or:
                    this.m_rbOr.Checked = true;
                    break;
            }
        }

        private void AddCriteriaControl(AdvFilterCriterium crit)
        {
            if (this.Settings == null)
                return;
            // Guards against a criterium reported again after it was already synced.
            if (this.m_criterium2Control.ContainsKey(crit))
                return;
            // IsReadOnly makes the editor read-only when saving presets is switched off.
            CriteriumEditor ctrl = new CriteriumEditor(crit, m_caseFile, IsReadOnly);
            ctrl.Dock = DockStyle.Fill;
            ctrl.FilterChanged += new EventHandler(this.m_control_UpdateChanged);
            m_criterium2Control[crit] = ctrl;
            // Editors appear in the layout in the order they were added.
            this.m_layout.Controls.Add(ctrl);
        }

        /// <summary>
        /// An editor's FilterChanged removes its criterium from Settings; the editor itself goes
        /// later, when Changed lists that criterium in RemovedCriteria.
        /// </summary>
        private void m_control_UpdateChanged(object sender, EventArgs e)
        {
            CriteriumEditor ctrl = sender as CriteriumEditor;
            if (ctrl != null)
            {
                Settings.RemoveCriterium(ctrl.Criterium);
            }
        }

        private void RemoveCriteriaControl(AdvFilterCriterium crit)
        {
            CriteriumEditor ctrl;
            if (m_criterium2Control.TryGetValue(crit, out ctrl))
            {
                // Unhooked before removal so the detached editor stops reacting to the case file
                // and to itself.
                ctrl.ReleaseCaseFileEvents();
                ctrl.FilterChanged -= new EventHandler(m_control_UpdateChanged);
                m_criterium2Control.Remove(crit);
                this.m_layout.Controls.Remove(ctrl);
            }
        }

        private void ReleaseCriteriaControls()
        {
            // I should not need to necessarily do this, but can't hurt
            foreach (CriteriumEditor ctrl in m_criterium2Control.Values)
            {
                ctrl.FilterChanged -= new EventHandler(m_control_UpdateChanged);
                ctrl.ReleaseCaseFileEvents();
                this.m_layout.Controls.Remove(ctrl);
            }
            // Emptying the map lets AddCriteriaControl accept the same criteria again on the next
            // sync.
            this.m_criterium2Control.Clear();
        }
        #endregion

        #region Syntactic sugar
        /// <summary>
        /// Reflects the feature flag for saving advanced filtering settings
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // True whenever saving presets is disabled by the feature flag.
                return !FeatureFlags.Options.SaveAdvFilteringSettings;
            }
        }
        #endregion

        #region Button Handling
        private void HandleAddCriterion(object sender, EventArgs e)
        {
            if (this.Settings == null)
                return;
            // No editor is created here; it appears when Settings reports the new criterium
            // through Changed.
            this.Settings.AddCriterium(new AdvFilterCriterium());
        }

        private void HandleRemoveCriteria(object sender, EventArgs e)
        {
            if (this.Settings == null)
                return;
            // Reset's removals come back through Changed, which removes the matching editors.
            this.Settings.Reset();
        }

        private void HandleSaveSettings(object sender, EventArgs e)
        {
            using (TextInputDialog dlg = new TextInputDialog())
            {
                // The first save offers a localized default name; later saves offer the last name
                // saved successfully.
                if (AdvFilterEditorControl.s_lastSelectedFilterName == "")
                    dlg.InputText = DiagramStrings.AdvFilterEditorControl_NewFilterSettings;
                else
                    dlg.InputText = AdvFilterEditorControl.s_lastSelectedFilterName;

                dlg.Text = DiagramStrings.AdvFilterEditorControl_EnterAName;
                dlg.StartPosition = FormStartPosition.CenterParent;

                string path = "";
                string name = "";

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    name = dlg.InputText;
                    // The file path is derived only from the entered name, so the same name always
                    // maps to the same file.
                    path = AdvancedDiagramFilter.GetSettingsFilePath(dlg.InputText);

                    if (File.Exists(path))
                    {
                        string message = string.Format(DiagramStrings.AdvFilterEditorControl_SettingsAlreadyExistOverwrite, name);
                        DialogResult drResult = MessageBox.Show(this, message, DiagramStrings.AdvFilterEditorControl_Overwrite,
                                                             MessageBoxButtons.YesNoCancel, 
                                                             MessageBoxIcon.Question);
                        // Cancel and No both stop the save; only Yes goes on to overwrite the
                        // existing file.
                        if (drResult == DialogResult.Cancel)
                            return;
                        if (drResult == DialogResult.No)
                            return;
                    }

                    // SaveSettings reports failure by returning false; in that case the name is
                    // not remembered and the list is not reloaded.
                    if (!AdvancedDiagramFilter.SaveSettings(this.Settings, path))
                    {
                        MessageBox.Show(this, DiagramStrings.AdvFilterEditorControl_CouldNotSaveFilterSettings, DiagramStrings.AdvFilterEditorControl_Error,
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Exclamation, 
                                    MessageBoxDefaultButton.Button1);
                        return;
                    }
                    AdvFilterEditorControl.s_lastSelectedFilterName = name;
					// Reloads so the new preset shows in the list and the load dropdown becomes
					// enabled.
					LoadFilterSettingsEnabled();
				}
            }
        }
        #endregion

        #region Control events
        private void LoadFilterSettingsEnabled()
        {
            this.m_filterList.Reload();
            // With no stored presets the dropdown is disabled, so an empty list cannot be opened.
            this.m_loadDropdown.Enabled = this.m_filterList.EntryCount > 0;
        }

        private void HandleFilterListSizeChanged(object sender, EventArgs e)
        {
            // Needed because the host's AutoSize is off, so its size must follow the panel's.
            this.m_filterListHost.Size = this.m_filterListHost.Control.Size;
        }

        private void HandleChangeSettings(object sender, EventArgs e)
        {
            // Closes the dropdown before applying, so it does not stay open over the editor.
            this.m_loadDropdown.DropDown.Close();

            // CopyFrom changes the bound settings in place; the resulting criteria and mode
            // changes come back through Changed.
            if (this.m_filterList.SelectedFilter != null)
                this.Settings.CopyFrom(this.m_filterList.SelectedFilter);
        }

        private void HandleSettingsCriteriumCombineMode(object sender, EventArgs e)
        {
            if (this.Settings == null)
                return;

            // Both radios share this handler, so switching from AND to OR fires it twice (one
            // radio unchecked, the other checked); reading the current state makes both calls
            // write OR.
            if (this.m_rbAnd.Checked)
                this.Settings.CombineMode = AdvFilterSettings.CriteriumCombineMode.And;
            else if (this.m_rbOr.Checked)
                this.Settings.CombineMode = AdvFilterSettings.CriteriumCombineMode.Or;
        }
        #endregion

        #region Case file event watching
        private void HookEvents()
        {
            if (this.BowTieCaseFile == null)
                return;
            // Registration and unregistration of a key are handled by the same method, since
            // either one changes the keys an editor can offer.
            this.BowTieCaseFile.UserDataKeyRegistered +=
                new UserDataKeysModifiedEventHandler(BowTieCaseFile_UserDataKeyRegistered);
            this.BowTieCaseFile.UserDataKeyUnregistered +=
                new UserDataKeysModifiedEventHandler(BowTieCaseFile_UserDataKeyRegistered);
            this.BowTieCaseFile.TypeOrPropertyDescriptionChanged +=
                new EventHandler(BowTieCaseFile_TypeOrPropertyDescriptionChanged);
        }

        private void ReleaseEvents()
        {
            if (this.BowTieCaseFile == null)
                return;
            // Must remove exactly the three subscriptions HookEvents adds, using the same
            // handlers.
            this.BowTieCaseFile.UserDataKeyRegistered -=
                new UserDataKeysModifiedEventHandler(BowTieCaseFile_UserDataKeyRegistered);
            this.BowTieCaseFile.UserDataKeyUnregistered -=
                new UserDataKeysModifiedEventHandler(BowTieCaseFile_UserDataKeyRegistered);
            this.BowTieCaseFile.TypeOrPropertyDescriptionChanged -=
                new EventHandler(BowTieCaseFile_TypeOrPropertyDescriptionChanged);
        }

        private void BowTieCaseFile_UserDataKeyRegistered(
            object sender, UserDataKeysModifiedEventArgs e)
        {
            // The event's type selects which editors have to refresh.
            Type type = e.Type;
            AnnounceUserDataKeyChanged(type);
        }

        private void AnnounceUserDataKeyChanged(Type type)
        {
            // Only editors whose criterium filters on that entity type are told about the key
            // change.
            foreach (AdvFilterCriterium criterium in m_criterium2Control.Keys)
            {
                if (criterium.EntityType == type)
                {
                    m_criterium2Control[criterium].UserDataKeyChanged(type);
                }
            }
        }

        private void BowTieCaseFile_TypeOrPropertyDescriptionChanged(
            object sender, EventArgs e)
        {
            // A description change can affect any type, so every editor gets both refreshes, with
            // the user-data refresh passed its own entity type.
            foreach (AdvFilterCriterium criterium in m_criterium2Control.Keys)
            {
                m_criterium2Control[criterium].TypeOrPropertyDescriptionChanged();
                m_criterium2Control[criterium].UserDataKeyChanged(criterium.EntityType);
            }
        }
        #endregion

        private void HandleDeleteSelectedPreset(object sender, EventArgs e)
        {
            this.m_loadDropdown.DropDown.Close();

            // The name is read before the prompt and is both shown in the message and used for the
            // delete.
            string name = this.m_filterList.SelectedName;

            string msg = String.Format(DiagramStrings.AdvFilterEditorControl_AreYouSureYouWantToDeleteFilterSettings, name);
            string caption = DiagramStrings.AdvFilterEditorControl_DeleteSettings;

            var chkMessageBox = new MessageBoxChk();
            chkMessageBox.Caption = caption;
            chkMessageBox.Text = msg;
            chkMessageBox.Buttons = MessageBoxButtons.YesNo;
            chkMessageBox.DefaultButton = MessageBoxDefaultButton.Button2;
            chkMessageBox.Icon = MessageBoxIcon.Question;
            chkMessageBox.MessageKey = "AdvFilterEditorControl_AreYouSureYouWantToDeleteFilterSettings_ChkBox_Message";
            DialogResult result = chkMessageBox.Show(this);
            // Only Yes deletes; the reload afterwards disables the dropdown when the last preset
            // is gone.
            if (result == DialogResult.Yes)
            {
                AdvancedDiagramFilter.DeleteSettings(name);
                this.LoadFilterSettingsEnabled();
            }
        }
    }
}
