/*
 * Shows a modal dialog in which the user picks one or more entities from a BowTieView list and
 * remembers the picks per entity type. Setup must be called before the form is shown: it stores
 * the case file and records which optional interfaces the passed report section implements. It
 * then shows only the matching links and filter checkbox, fills the list, and derives a config
 * section name from the first fixed entity. That name keys both the entity cache, which is read
 * during setup and rewritten on OK, and the form settings loaded in OnLoad and saved in OnClosed.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    internal sealed class ChooseGroupedEntitiesForm : Form
    {
        private IColumnSource m_treeView_BowTies = null;
        private IBowTieReport m_treeView_Data = null;
        private IReportExport m_treeView_PerformanceData = null;
        private BowTieCaseFile m_bowTieCaseFile = null;
        private string m_configSection = "";

        public Entity SelectedEntity = null;

        /// <summary>
        /// Static, so the diagram-filter choice carries over to every later instance of this form
        /// in the process; the constructor copies it into the checkbox.
        /// </summary>
        private static bool m_bUseDiagramFilterGlobal;

        private Label label_selectMultiple;
        private Button button_cancel;
        private Button button_OK;
        private BowTieView list;
        private LinkLabel link_control;
        private LinkLabel link_treatments;
        private CheckBox checkBox_useDiagramFilter;
        private Panel panel_buttons;

        private System.ComponentModel.IContainer components = null;

        public ChooseGroupedEntitiesForm()
        {            
            
            DpiTools.PatchDpi(this);
            this.InitializeComponent();

            // Runs with event handling suppressed: no report section is attached yet, and the
            // change handler dereferences m_treeView_PerformanceData.
            this.ApplyCurrentDiagramFilterToGUI();
        }

        /// <summary>
        /// Each cast yields null when toSelect lacks that interface, and SetupCore then hides the
        /// matching control. For example, a section implementing only IBowTieReport shows just
        /// link_treatments. The fields are set before delegating because SetupCore reads them.
        /// </summary>
        public void Setup<T>(BowTieCaseFile a_bowtieCaseFile, Entity[] a_fixedEntities, BowTieReportSectionBase toSelect) 
            where T : Entity
        {
            m_treeView_BowTies = toSelect as IColumnSource;
            if (m_treeView_BowTies != null) EntityEditorDialog.RegisterColumnSource(m_treeView_BowTies);

            m_treeView_Data = toSelect as IBowTieReport;
            m_treeView_PerformanceData = toSelect as IReportExport;

            this.Setup<T>(a_bowtieCaseFile, a_fixedEntities);
        }

        public void Setup<T>(BowTieCaseFile a_bowtieCaseFile, Entity[] a_fixedEntities) where T : Entity
        {
            this.SetupCore<T>(a_bowtieCaseFile, a_fixedEntities);

            button_OK.Enabled = list.EnableOkButton;
        }

        private void SetupCore<T>(BowTieCaseFile a_bowtieCaseFile, Entity[] a_fixedEntities) where T : Entity
        {
            m_bowTieCaseFile = a_bowtieCaseFile;

            link_control.Visible = m_treeView_BowTies != null;
            link_control.Enabled = m_treeView_BowTies != null;

            link_treatments.Visible = m_treeView_Data != null;
            link_treatments.Enabled = m_treeView_Data != null;

            // The checkbox appears only when the section can export and some filter is active; its
            // current value, taken from the static field, is then pushed to the section at once.
            bool controlsOn = m_treeView_PerformanceData != null && FilterRegistry.Instance.HasActiveFilters;
            checkBox_useDiagramFilter.Enabled = controlsOn;
            checkBox_useDiagramFilter.Visible = controlsOn;

            if (controlsOn)
            {
                m_treeView_PerformanceData.ApplyCurrentDiagramFilter = checkBox_useDiagramFilter.Checked;
            }

            list.AddButtons<T>(a_fixedEntities);
            // With an empty array m_configSection stays empty, so the title and label keep their
            // designer text and the cache and saved settings are left untouched.
            if (a_fixedEntities.Length > 0)
            {
                // The runtime type name of the first entity, not T, names the config section, so
                // every dialog for that entity type shares one cached selection and one set of
                // window settings.
                string configName = a_fixedEntities[0].GetType().Name;
                string entityType = a_bowtieCaseFile.ToTerm(string.Format(StringTable.GetResourceString(8255), configName));
                this.Text = string.Format(ReportListViewIds.FormChooseGroupedEntities_Select0, entityType);

                label_selectMultiple.Text = string.Format(ReportListViewIds.FormChooseGroupedEntities_SelectOneOrMultiple0ForThisReport, entityType);

                m_configSection = configName;
                LoadCurrentEntities();
            }
        }

        /// <summary>
        /// Restores the previous selection for this section from EntityCache, clearing the list's
        /// selection first; nothing changes when the section is unset or the cache holds no
        /// entries.
        /// </summary>
        void LoadCurrentEntities()
        {
            if (string.IsNullOrEmpty(m_configSection))
            {
                return;
            }

            Entity[] currentEntities = EntityCache.Instance.GetEntities(m_configSection);

            if (currentEntities.Length == 0)
            {
                return;
            }
            List<Entity> entities = new List<Entity>();
            foreach (Entity entity in currentEntities) entities.Add(entity);

            if (entities.Count > 0)
            {
                list.ClearSelection();
                list.SelectEntities(entities);
            }
        }

        /// <summary>
        /// Replaces the cached selection for this section: the old entries are removed first, and
        /// the currently selected ones are added only while the list allows OK.
        /// </summary>
        void SaveCurrentEntities()
        {
            if (string.IsNullOrEmpty(m_configSection))
            {
                return;
            }

            EntityCache.Instance.RemoveEntities(m_configSection);
            if (list.EnableOkButton)
            {
                foreach (Entity entity in list.Selected<Entity>())
                {
                    EntityCache.Instance.AddEntity(m_configSection, entity);
                }
            }
        }

        /// <summary>
        /// Adds the sizing-frame style and the dialog-frame extended style on top of the
        /// FixedDialog border set in InitializeComponent.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= 0x40000; // Turn on WS_THICKFRAME 
                cp.ExStyle |= 0x1; // WS_EX_DLGMODALFRAME  
                return cp;
            }
        }

        /// <summary>
        /// Returns every entity of type T in the list, selected or not, while GetEntities returns
        /// only the selected ones.
        /// </summary>
        public List<T> GetAllEntities<T>() where T : Entity
        {
            return list.Layer<T>();
        }

        public List<T> GetEntities<T>() where T : Entity
        {
            return list.Selected<T>();
        }

        void button_OK_Click(object sender, EventArgs e)
        {
            SaveCurrentEntities();

            this.DialogResult = DialogResult.OK;
        }

        void button_cancel_Click(object sender, EventArgs e)
        {
            SelectedEntity = null;
        }

        /// <summary>
        /// Wired to list.SelectionChanged, so the OK button follows whether the list accepts the
        /// current selection.
        /// </summary>
        void button_new_Click(object sender, EventArgs e)
        {
            button_OK.Enabled = list.EnableOkButton;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Reads m_configSection, so Setup has to run before the form is shown for saved
            // settings to be applied.
            if (string.IsNullOrEmpty(m_configSection) == false) Config.Inst.LoadSettings(this, m_configSection);
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (string.IsNullOrEmpty(m_configSection) == false) Config.Inst.SaveSettings(this, m_configSection);
        }

        void link_control_Click(object sender, EventArgs e)
        {
            if (m_treeView_BowTies == null) return;

            using (EntityEditorDialog form = new EntityEditorDialog(m_bowTieCaseFile, m_treeView_BowTies))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.UpdateBowTies();
                }
            }
        }

        void link_treatments_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_treeView_Data == null) return;


            // Yes turns on DetailedLayout of the attached report, and No turns it off.
            DialogResult drp = MessageBox.Show(StringTable.GetResourceString(8270), StringTable.GetResourceString(8323), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (drp == DialogResult.Yes)
            {
                this.m_treeView_Data.DetailedLayout = true;
            }
            else if (drp == DialogResult.No)
            {
                this.m_treeView_Data.DetailedLayout = false;
            }
            else
            {
                // Cancel leaves DetailedLayout as it was.
                return;
            }
        }

        void checkBox_useDiagramFilter_CheckedChanged(object sender, EventArgs e)
        {
            // False only while ApplyCurrentDiagramFilterToGUI sets the checkbox from code.
            if (!m_bHandleEvents)
            {
                return;
            }

            m_bUseDiagramFilterGlobal = checkBox_useDiagramFilter.Checked;
            m_treeView_PerformanceData.ApplyCurrentDiagramFilter = m_bUseDiagramFilterGlobal;
        }

        bool m_bHandleEvents = true;

        void ApplyCurrentDiagramFilterToGUI()
        {
            // Saves and restores the old flag instead of forcing it to true, so a nested call
            // leaves handling disabled until the outer call ends.
            bool bHandleEventsOLD = m_bHandleEvents;
            m_bHandleEvents = false;

            checkBox_useDiagramFilter.Checked = m_bUseDiagramFilterGlobal;

            m_bHandleEvents = bHandleEventsOLD;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, taking each control's name and resource key from StringTable, and
        /// routes list.SelectionChanged to button_new_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseGroupedEntitiesForm));
            this.button_cancel = new Button();
            this.button_OK = new Button();
            this.label_selectMultiple = new Label();
            this.link_control = new LinkLabel();
            this.list = new BowTieView();
            this.link_treatments = new LinkLabel();
            this.checkBox_useDiagramFilter = new CheckBox();
            this.panel_buttons = new Panel();
            this.panel_buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, StringTable.GetResourceString(4130));
            this.button_cancel.DialogResult = DialogResult.Cancel;
            this.button_cancel.Name = StringTable.GetResourceString(4130);
            this.button_cancel.Click += new EventHandler(this.button_cancel_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, StringTable.GetResourceString(3945));
            this.button_OK.DialogResult = DialogResult.OK;
            this.button_OK.Name = StringTable.GetResourceString(3945);
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            // 
            // label_selectMultiple
            // 
            resources.ApplyResources(this.label_selectMultiple, StringTable.GetResourceString(4149));
            this.label_selectMultiple.Name = StringTable.GetResourceString(4149);
            // 
            // link_control
            // 
            resources.ApplyResources(this.link_control, StringTable.GetResourceString(8358));
            this.link_control.LinkColor = Color.SteelBlue;
            this.link_control.Name = StringTable.GetResourceString(8358);
            this.link_control.TabStop = true;
            this.link_control.Click += new EventHandler(this.link_control_Click);
            // 
            // list
            // 
            resources.ApplyResources(this.list, StringTable.GetResourceString(4534));
            this.list.Name = StringTable.GetResourceString(4534);
            this.list.SelectionChanged += new EventHandler(this.button_new_Click);
            // 
            // link_treatments
            // 
            resources.ApplyResources(this.link_treatments, StringTable.GetResourceString(8397));
            this.link_treatments.LinkColor = Color.SteelBlue;
            this.link_treatments.Name = StringTable.GetResourceString(8397);
            this.link_treatments.TabStop = true;
            this.link_treatments.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_treatments_Click);
            // 
            // checkBox_useDiagramFilter
            // 
            this.checkBox_useDiagramFilter.ForeColor = Color.SteelBlue;
            resources.ApplyResources(this.checkBox_useDiagramFilter, StringTable.GetResourceString(8440));
            this.checkBox_useDiagramFilter.Name = StringTable.GetResourceString(8440);
            this.checkBox_useDiagramFilter.UseVisualStyleBackColor = true;
            this.checkBox_useDiagramFilter.CheckedChanged += new EventHandler(this.checkBox_useDiagramFilter_CheckedChanged);
            // 
            // panel_buttons
            // 
            this.panel_buttons.Controls.Add(this.checkBox_useDiagramFilter);
            this.panel_buttons.Controls.Add(this.button_cancel);
            this.panel_buttons.Controls.Add(this.button_OK);
            resources.ApplyResources(this.panel_buttons, StringTable.GetResourceString(1495));
            this.panel_buttons.Name = StringTable.GetResourceString(1495);
            // 
            // ChooseGroupedEntitiesForm
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.button_cancel;
            this.Controls.Add(this.list);
            this.Controls.Add(this.label_selectMultiple);
            this.Controls.Add(this.link_treatments);
            this.Controls.Add(this.link_control);
            this.Controls.Add(this.panel_buttons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(8469);
            this.ShowInTaskbar = false;
            this.panel_buttons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
