/*
 * A Windows Forms panel for editing incident diagrams, with a name field, a status list and a
 * methodology list. The constructor builds the controls, maps each one to a caption, installs the
 * callbacks that fill the two lists and registers the panel with EditorRegistry. Both the
 * read-only switch and the status callback read the helper assigned through EntityEditorHelper, so
 * it must be set before either runs. LoadEntities decides whether the methodology list can be
 * used, based on the selection and the read-only state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal sealed class IncidentDiagramEditor : UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private TxtEdit txtName;
        private ListEdit lstStatus;
        private ListEdit lstMethodology;
        /// <summary>
        /// Backs IsReadOnly; true means the panel is read-only.
        /// </summary>
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        private System.ComponentModel.IContainer components = null;

        public IncidentDiagramEditor()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitializeControlTags uses txtName,
            // lstStatus and lstMethodology, which are null until the designer code creates them.
            InitializeEditor();
        }

        private void InitializeEditor()
        {
            InitializeControlTags();
            EditorRegistry.Register(this);
        }

        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                // Besides storing the flag, ControlStateHelper applies or clears the read-only
                // state on this panel's controls, using the current helper.
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
        }

        public TabControl Tabs
        {
            get { return null; }
        }

        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        private void InitializeControlTags()
        {
            // These captions are what BindingManager exposes for each edit control.
            controlTags.Add(txtName, StringTable.GetResourceString(5162));
            controlTags.Add(lstMethodology, StringTable.GetResourceString(333912));
            controlTags.Add(lstStatus, StringTable.GetResourceString(333943));
            // The two lists get their items from these callbacks. Each callback ignores its
            // arguments and fills its own field directly.
            lstStatus.CustomFillAction = new Action<BowTieCaseFile, ListEdit>(FillStatuses);
            lstMethodology.CustomFillAction = new Action<BowTieCaseFile, ListEdit>(FillMethodologies);
        }

        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
            // The first entity stands for the whole selection. An empty list throws, and so does a
            // first entity that is not an IncidentDiagram.
            IncidentDiagram diagram = (IncidentDiagram)entities[0];
            LoadDiagram(diagram, diagram.OwningBowTieCaseFile);
            // Two selected diagrams, a null list, a diagram inside the case file tree or a
            // non-empty diagram each give false.
            bool canChooseMethodology = entities.Count == 1 && list != null && !diagram.IsPartOfCaseFileTree && diagram.IsEmptyDiagram();
            // Uses the read-only state current at load time, so setting IsReadOnly afterwards does
            // not re-enable this list.
            lstMethodology.Enabled = canChooseMethodology && !IsReadOnly;
        }

        private void LoadDiagram(IncidentDiagram diagram, BowTieCaseFile caseFile)
        {
        }

        private void FillMethodologies(BowTieCaseFile caseFile, ListEdit listEdit)
        {
            // Options appear in the order of the checks below, and each one only when its option
            // flag is on. With no flag on, the list is filled with no items.
            List<(object, string)> items = new List<(object, string)>();
            if (FeatureFlags.Options.IsRuntime)
                items.Add((IncidentDiagram.MethodologyTypes.Timeline, UiText.IncidentDiagramEditor_Timeline));
            if (FeatureFlags.Options.BscatEnabled)
                items.Add((IncidentDiagram.MethodologyTypes.Bscat, StringTable.GetResourceString(333970)));
            if (FeatureFlags.Options.TripodEnabled)
                items.Add((IncidentDiagram.MethodologyTypes.Tripod, StringTable.GetResourceString(333989)));
            if (FeatureFlags.Options.BfaEnabled)
                items.Add((IncidentDiagram.MethodologyTypes.Bfa, StringTable.GetResourceString(195598)));
            if (FeatureFlags.Options.RcaEnabled)
                items.Add((IncidentDiagram.MethodologyTypes.Rca, StringTable.GetResourceString(195612)));
            if (FeatureFlags.Options.IsTopSetRca)
                items.Add((IncidentDiagram.MethodologyTypes.TopSetRca, StringTable.GetResourceString(195772)));
            lstMethodology.Fill(items, false);
        }

        private void FillStatuses(BowTieCaseFile caseFile, ListEdit listEdit)
        {
            // Only the first selected entity is used. If it is missing or not an IncidentDiagram,
            // the status list is left as it was.
            IncidentDiagram diagram = EntityEditorHelper.CurrentSelectedEntities.FirstOrDefault() as IncidentDiagram;
            if (diagram != null)
            {
                (object, string)[] statuses = new (object, string)[]
                {
                    (IncidentDiagram.DiagramStatuses.WorkingDraft, diagram.WorkingDraftStatusDescription),
                    (IncidentDiagram.DiagramStatuses.Completed, diagram.CompletedStatusDescription)
                };
                lstStatus.Fill(statuses, false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control docks to the top, and txtName is added last so that it docks topmost,
        /// followed by status and then methodology.
        /// </summary>
        private void InitializeComponent()
        {
            txtName = new TxtEdit();
            lstStatus = new ListEdit();
            lstMethodology = new ListEdit();
            SuspendLayout();
            // 
            // txtName
            // 
            txtName.Caption = StringTable.GetResourceString(5162);
            txtName.CaptionAlign = ContentAlignment.MiddleLeft;
            txtName.CaptionClickEnabled = false;
            txtName.CaptionColor = SystemColors.ControlText;
            txtName.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtName.CaptionVisible = true;
            txtName.CaptionWidth = 125;
            txtName.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            txtName.DisplayOnly = false;
            txtName.Dock = DockStyle.Top;
            txtName.Location = new Point(5, 5);
            txtName.MultiLine = false;
            txtName.Name = StringTable.GetResourceString(320060);
            txtName.Padding = new Padding(2);
            txtName.ReadOnly = false;
            txtName.Size = new Size(407, 24);
            txtName.TabIndex = 0;
            txtName.Touched = false;
            txtName.Value = null;
            // 
            // lstStatus
            // 
            lstStatus.Caption = StringTable.GetResourceString(334012);
            lstStatus.CaptionAlign = ContentAlignment.MiddleLeft;
            lstStatus.CaptionClickEnabled = false;
            lstStatus.CaptionColor = SystemColors.ControlText;
            lstStatus.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lstStatus.CaptionVisible = false;
            lstStatus.CaptionWidth = 125;
            lstStatus.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            lstStatus.DisplayOnly = false;
            lstStatus.Dock = DockStyle.Top;
            lstStatus.Location = new Point(5, 29);
            lstStatus.MinimumSize = new Size(0, 79);
            lstStatus.Name = StringTable.GetResourceString(334041);
            lstStatus.Padding = new Padding(2);
            lstStatus.ReadOnly = false;
            lstStatus.Size = new Size(407, 79);
            lstStatus.TabIndex = 1;
            lstStatus.Touched = false;
            lstStatus.Value = null;
            // 
            // lstMethodology
            // 
            lstMethodology.Caption = StringTable.GetResourceString(334078);
            lstMethodology.CaptionAlign = ContentAlignment.MiddleLeft;
            lstMethodology.CaptionClickEnabled = false;
            lstMethodology.CaptionColor = SystemColors.ControlText;
            lstMethodology.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lstMethodology.CaptionVisible = false;
            lstMethodology.CaptionWidth = 125;
            lstMethodology.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            lstMethodology.DisplayOnly = false;
            lstMethodology.Dock = DockStyle.Top;
            lstMethodology.Location = new Point(5, 108);
            lstMethodology.MinimumSize = new Size(0, 79);
            lstMethodology.Name = StringTable.GetResourceString(334101);
            lstMethodology.Padding = new Padding(2);
            lstMethodology.ReadOnly = false;
            lstMethodology.Size = new Size(407, 79);
            lstMethodology.TabIndex = 2;
            lstMethodology.Touched = false;
            lstMethodology.Value = null;
            // 
            // IncidentDiagramEditor
            // 
            AutoScroll = true;
            AutoScrollMinSize = new Size(395, 311);
            Controls.Add(lstMethodology);
            Controls.Add(lstStatus);
            Controls.Add(txtName);
            Name = StringTable.GetResourceString(334134);
            Padding = new Padding(5);
            Size = new Size(417, 328);
            ResumeLayout(false);
        }
    }
}
