/*
 * Shows the scenarios of a case file in a list control inside a modal dialog. After LoadCaseFile
 * passes the file to the list, the OK button is enabled only while the list reports a checked
 * item. Clicking OK captures the checked ids and closes the dialog, and GetHazardScenarios then
 * returns the checked scenarios grouped by hazard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class CaseFileDialog : Form
    {
        private BowTieCaseFile caseFile;
        private Label promptLabel;
        private Button cancelButton;
        private Button okButton;
        private ScenarioListControl scenarioList;
        private System.ComponentModel.IContainer components = null;
        public CaseFileDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is filled first, so the OK state reflects the checks the loaded file starts
        /// with.
        /// </summary>
        public void LoadCaseFile(BowTieCaseFile caseFile)
        {
            ApplyCaseFile(caseFile);
            okButton.Enabled = scenarioList.AnyChecked;
        }
        private void ApplyCaseFile(BowTieCaseFile caseFile)
        {
            this.caseFile = caseFile;
            scenarioList.SetCaseFile(caseFile);
        }
        private void CaptureCheckedIds()
        {
            scenarioList.CaptureCheckedIds();
        }

        /// <summary>
        /// The result is read from the list control's current state.
        /// </summary>
        internal OrderedDictionary<Hazard, List<Tordaza.BowTieXP.Data.Lopa.ClassicScenario>> GetHazardScenarios()
        {
            return scenarioList.GetCheckedScenarios();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The ids are captured before DialogResult is set, because setting it closes the modal
            // dialog.
            CaptureCheckedIds();
            DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This re-checks the list on every selection change, so OK stays disabled while nothing is
        /// checked.
        /// </summary>
        private void scenarioList_SelectionChanged(object sender, EventArgs e)
        {
            okButton.Enabled = scenarioList.AnyChecked;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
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
        /// Each control's text and layout come from the form's resources under its key.
        /// AcceptButton and CancelButton make Enter and Escape act as OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseFileDialog));
            cancelButton = new Button();
            okButton = new Button();
            promptLabel = new Label();
            scenarioList = new ScenarioListControl();
            SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cc2ef2b3bb119194475e9b8e8882b490c");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cc2ef2b3bb119194475e9b8e8882b490c";
            cancelButton.Click += new EventHandler(cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "cfa8fbdd2263c637c23eeb3c11013e192");
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "cfa8fbdd2263c637c23eeb3c11013e192";
            okButton.Click += new EventHandler(okButton_Click);
            // 
            // promptLabel
            // 
            resources.ApplyResources(promptLabel, "ce45e66d46921c3ef036392df558b9ccb");
            promptLabel.Name = "ce45e66d46921c3ef036392df558b9ccb";
            // 
            // scenarioList
            // 
            resources.ApplyResources(scenarioList, "c2c38ee288bb632bd948077d115d2251c");
            scenarioList.Name = "c2c38ee288bb632bd948077d115d2251c";
            scenarioList.SelectionChanged += new System.EventHandler(scenarioList_SelectionChanged);
            // 
            // CaseFileDialog
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            Controls.Add(scenarioList);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(promptLabel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TopEventsMatrixForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
    }
}
