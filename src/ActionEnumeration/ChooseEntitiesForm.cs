/*
 * A modal dialog for picking one or more BowTieControl entities from a case file, with title and
 * prompt built from the case file's plural name for that type. Setup restores the last selection
 * from EntityCache, and OK replaces that cached set with the current selection. Window settings
 * are loaded on load and saved on close. Both use the same settings key. SetCaseFile must be
 * called before the dialog is shown, so the picker, texts and restored selection are in place.
 */
using System;

namespace ActionEnumeration {
    internal sealed class ChooseEntitiesForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Label selectLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private EntitySelectorControl entityPicker;
        private System.Windows.Forms.Panel buttonPanel;

        /// <summary>
        /// Key shared by the EntityCache selection and the Config window settings; when null or
        /// empty, every restore and save step is skipped.
        /// </summary>
        private string configSettingsId = "FormChooseGroupedEntities"; // CONFIG_SETTINGS_ID

        public Tordaza.BowTieXP.Data.Entity SelectedEntity = null; 

        private System.ComponentModel.IContainer components = null;

        public ChooseEntitiesForm() {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
        }

        public void SetCaseFile(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) {
            InitializeForCaseFile(caseFile);
            // Evaluated after InitializeForCaseFile, so the button reflects any selection just
            // restored from the cache.
            okButton.Enabled=entityPicker.HasSelection;
        }

        private void InitializeForCaseFile(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) {
            entityPicker.SetCaseFile(caseFile);

            string pluralDescription = caseFile.GetPluralTypeDescription(typeof(Tordaza.BowTieXP.Data.BowTieControl));
            this.Text = String.Format(ReportListViewIds.FormChooseGroupedEntities_Select0, pluralDescription);
            selectLabel.Text = String.Format(ReportListViewIds.FormChooseGroupedEntities_SelectOneOrMultiple0ForThisReport, pluralDescription);

            // Runs after the picker has received the case file, so the cached entities can be
            // selected in it.
            RestoreLastSelection();
        }

        private void RestoreLastSelection() {
            if(String.IsNullOrEmpty(configSettingsId)) return;

            Tordaza.BowTieXP.Data.Entity[] lastUsed = EntityCache.Instance.GetEntities(configSettingsId);
            // An empty cache leaves the picker's current selection untouched.
            if (lastUsed.Length > 0) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
                foreach (Tordaza.BowTieXP.Data.Entity entity in lastUsed) entities.Add(entity);

                if (entities.Count > 0) {
                    // Cleared first so the restored set replaces the current selection instead of
                    // adding to it.
                    entityPicker.ClearSelection();
                    entityPicker.SelectEntities(entities);
                }
            }
        }

        private void SaveSelection() {
            if(String.IsNullOrEmpty(configSettingsId)) {
                return;
            }

            // Removed before adding, so an empty selection leaves nothing stored and a new
            // selection replaces the old one rather than merging with it.
            EntityCache.Instance.RemoveEntities(configSettingsId);

            if(entityPicker.HasSelection) {
                foreach (Tordaza.BowTieXP.Data.BowTieControl control in entityPicker.GetSelectedControls()) EntityCache.Instance.AddEntity(configSettingsId,control);
            }
        }

        protected override System.Windows.Forms.CreateParams CreateParams {
            get {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                // ORs extra style and extended-style bits onto those the base Form computes,
                // keeping the existing ones.
                cp.Style |= 0x00040000;
                cp.ExStyle |= 0x00000001;
                return cp;
            }
        }

        public System.Collections.Generic.List<Tordaza.BowTieXP.Data.BowTieControl> GetSelectedControls() {
            return entityPicker.GetSelectedControls();
        }

        private void OkButton_Click(object sender, System.EventArgs e) {
            SaveSelection();
            // Saving happens before the result is set, which closes the modal dialog.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void CancelButton_Click(object sender, System.EventArgs e) {
            // The dialog closes through cancelButton's DialogResult; this only clears
            // SelectedEntity and saves no selection.
            SelectedEntity = null;
        }

        private void EntityPicker_SelectionChanged(object sender, System.EventArgs e) {
            okButton.Enabled=entityPicker.HasSelection;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if(!String.IsNullOrEmpty(configSettingsId)) Tordaza.BowTieXP.Config.Inst.LoadSettings(this, configSettingsId);
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            // Saved on every close, whether the user pressed OK or cancelled.
            if(!String.IsNullOrEmpty(configSettingsId)) Tordaza.BowTieXP.Config.Inst.SaveSettings(this, configSettingsId);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each ApplyResources call reads a control's layout and text from the form's resources
        /// under the given key.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseEntitiesForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.selectLabel = new System.Windows.Forms.Label();
            this.entityPicker = new EntitySelectorControl();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "c8cab90bb358fa5bc35df39d6b5acd3c1");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "c8cab90bb358fa5bc35df39d6b5acd3c1";
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "cbd74785d71f22b67acd8eeb6a902b2e7");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "cbd74785d71f22b67acd8eeb6a902b2e7";
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // selectLabel
            // 
            resources.ApplyResources(this.selectLabel, "c090b247d316fc544a71c25ce7cfdaa40");
            this.selectLabel.Name = "c090b247d316fc544a71c25ce7cfdaa40";
            // 
            // entityPicker
            // 
            resources.ApplyResources(this.entityPicker, "c0972dd9f3459860c1aeb1425871fb85d");
            this.entityPicker.Name = "c0972dd9f3459860c1aeb1425871fb85d";
            this.entityPicker.SelectionChanged += new System.EventHandler(this.EntityPicker_SelectionChanged);
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Controls.Add(this.okButton);
            resources.ApplyResources(this.buttonPanel, "ccfd66be4b17fe752cd3cdba6a95b17b1");
            this.buttonPanel.Name = "ccfd66be4b17fe752cd3cdba6a95b17b1";
            // 
            // FormChooseGroupedEntities
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.entityPicker);
            this.Controls.Add(this.selectLabel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormChooseGroupedEntities";
            this.ShowInTaskbar = false;
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
