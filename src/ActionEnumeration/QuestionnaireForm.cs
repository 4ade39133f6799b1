/*
 * Runs a dialog with two checkboxes and a bow-tie view of the hazards taken from questionnaires or
 * fill-outs. When criteria are shown, the user can select hazards in that view. Assigning
 * Questionnaires or FillOuts rebuilds the view. Static fields keep the checkbox states and the
 * last hazard selection, so a later instance opens the way the previous one was left. The
 * handleEvents flag keeps the CheckedChanged handlers from firing while the code sets the
 * checkboxes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class QuestionnaireForm : Form
    {
        public QuestionnaireForm()
        {
            InitializeComponent();
            ApplyTerms();
            // Restoring the saved states with the handlers muted stops them from writing those
            // same values back to the statics. UpdateControlStates then runs once, because the
            // muted handlers skipped it.
            handleEvents = false;
            ShowCriteria = lastShowCriteria;
            ShowQuestions = lastShowQuestions;
            handleEvents = true;
            UpdateControlStates();
        }

        /// <summary>
        /// These are static, so every instance shares them for the life of the process.
        /// </summary>
        private static bool lastShowQuestions = false;
        private static bool lastShowCriteria = false;
        /// <summary>
        /// This list is only written when SelectedHazards is read, and UpdateView reads it to
        /// restore the selection.
        /// </summary>
        private static List<Guid> lastSelectedHazardGuids = new List<Guid>();
        private bool handleEvents = true;

        public List<Questionnaire> Questionnaires
        {
            get
            {
                return questionnaires;
            }
            set
            {
                questionnaires = value;
                // Every assignment rebuilds the view, even when the same list is assigned again.
                UpdateView();
            }
        }

        private void UpdateView()
        {
            // A non-empty FillOuts list takes precedence: it overwrites any list assigned through
            // Questionnaires with the questionnaires derived from the fill-outs.
            if(FillOuts != null && FillOuts.Any())
                questionnaires = Questionnaire.GetQuestionnairesFromFillOuts(FillOuts).ToList();

            // With no questionnaires, the view is left exactly as it was.
            if(questionnaires != null && questionnaires.Any())
            {
                List<Hazard> hazards = new List<Hazard>();
                List<BowTieControl> bowTieControls = new List<BowTieControl>();
                // This fills the two lists passed in, instead of returning new lists.
                Questionnaire.GetHazardsAndControlsFromQuestionnaires(questionnaires, hazards, bowTieControls);
                List<Entity> selectedEntities = new List<Entity>();

                // Only hazards whose Guid was recorded on an earlier read of SelectedHazards are
                // reselected.
                if(lastSelectedHazardGuids.Any())
                { 
                    foreach (Hazard hazard in hazards)
                        if(lastSelectedHazardGuids.Contains(hazard.Guid))
                            selectedEntities.Add(hazard);
                }
                
                bowTieView.AddButtons<BowTieGroup>(hazards.ToArray());
                
                // The existing selection is cleared only when at least one remembered hazard is
                // present; otherwise the view keeps its current selection.
                if(selectedEntities.Any())
                {
                    bowTieView.ClearSelection();
                    bowTieView.SelectEntities(selectedEntities);
                }
            }
        }

        public List<FillOut> FillOuts
        {
            get
            {
                return fillOuts;
            }
            set
            {
                fillOuts = value;
                UpdateView();
            }
        }

        private void ApplyTerms()
        {
            BowTieCaseFile caseFile = Config.Inst.CurrentFile;
            // Falling back to the empty case file lets the term lookups work when no file is open.
            if (caseFile == null)
                caseFile = Config.Inst.EmptyCaseFile;

            showCriteriaCheckBox.Text = caseFile.ToTerm(ReportListViewIds.FormQuestionnaireContext_ShowBowTieControlSAndActivityMContext);
            showQuestionsCheckBox.Text = caseFile.ToTerm(ReportListViewIds.FormQuestionnaireContext_ShowQuestionSQuestionPCriteriaField);
        }

        private void showQuestionsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Changes made while handleEvents is false are not saved to the statics.
            if (!handleEvents)
                return;

            lastShowQuestions = showQuestionsCheckBox.Checked;
            UpdateControlStates();
        }

        private void showCriteriaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!handleEvents)
                return;

            lastShowCriteria = showCriteriaCheckBox.Checked;
            UpdateControlStates();
        }

        public bool ShowQuestions
        {
            get
            {
                return showQuestionsCheckBox.Checked;
            }
            set
            {
                if (value != showQuestionsCheckBox.Checked)
                {
                    // The previous flag is restored instead of being forced to true, so a call
                    // made while events are already muted, as in the constructor, leaves them
                    // muted.
                    bool b = handleEvents;
                    handleEvents = false;
                    showQuestionsCheckBox.Checked = value;
                    handleEvents = b;
                }
            }
        }

        public bool ShowCriteria
        {
            get
            {
                return showCriteriaCheckBox.Checked;
            }
            set
            {
                if (value != showCriteriaCheckBox.Checked)
                {
                    bool b = handleEvents;
                    handleEvents = false;
                    showCriteriaCheckBox.Checked = value;
                    // The handler is muted at this point, so the control states are refreshed
                    // here. This setter never updates lastShowCriteria.
                    UpdateControlStates();
                    handleEvents = b;
                }
            }
        }

        public IEnumerable<Hazard> SelectedHazards
        {
            get
            {
                // When criteria are hidden, this returns an empty array and leaves the remembered
                // selection untouched.
                if (!ShowCriteria)
                    return new Hazard[] { };

                List<Hazard> hazards= bowTieView.Selected<Hazard>();
                // Reading this property replaces the remembered selection that the next UpdateView
                // will restore.
                lastSelectedHazardGuids = hazards.Select(hazard => hazard.Guid).ToList();
                return hazards;
            }
        }

        private void UpdateControlStates()
        {
            // Only ShowCriteria drives these two controls; ShowQuestions changes nothing here.
            criteriaGroupBox.Enabled = ShowCriteria;
            bowTieView.Visible = ShowCriteria;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager a = new global::System.ComponentModel.ComponentResourceManager(typeof(QuestionnaireForm));
            buttonPanel = new global::System.Windows.Forms.Panel();
            cancelButton = new global::System.Windows.Forms.Button();
            okButton = new global::System.Windows.Forms.Button();
            showQuestionsCheckBox = new global::System.Windows.Forms.CheckBox();
            showCriteriaCheckBox = new global::System.Windows.Forms.CheckBox();
            criteriaGroupBox = new global::System.Windows.Forms.GroupBox();
            bowTieView = new global::ActionEnumeration.BowTieView();
            buttonPanel.SuspendLayout();
            criteriaGroupBox.SuspendLayout();
            SuspendLayout();
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            a.ApplyResources(buttonPanel, "cf7b6cc67bcb5cbdb5a160c33938df57b");
            buttonPanel.Name = "cf7b6cc67bcb5cbdb5a160c33938df57b";
            a.ApplyResources(cancelButton, "c124062ad28acf1df519da186cf49f99a");
            cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "c124062ad28acf1df519da186cf49f99a";
            a.ApplyResources(okButton, "c8134a24afc3c7612ae443985632982b8");
            okButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            okButton.Name = "c8134a24afc3c7612ae443985632982b8";
            a.ApplyResources(showQuestionsCheckBox, "c3d8e747b09a22d784cbc70d66375af0f");
            showQuestionsCheckBox.Name = "c3d8e747b09a22d784cbc70d66375af0f";
            showQuestionsCheckBox.UseVisualStyleBackColor = true;
            showQuestionsCheckBox.CheckedChanged += new global::System.EventHandler(showQuestionsCheckBox_CheckedChanged);
            a.ApplyResources(showCriteriaCheckBox, "cb9e04bf8a6a722f129e251d924f13e7e");
            showCriteriaCheckBox.Name = "cb9e04bf8a6a722f129e251d924f13e7e";
            showCriteriaCheckBox.UseVisualStyleBackColor = true;
            showCriteriaCheckBox.CheckedChanged += new global::System.EventHandler(showCriteriaCheckBox_CheckedChanged);
            criteriaGroupBox.Controls.Add(bowTieView);
            a.ApplyResources(criteriaGroupBox, "cae67a44d0007fa4abde025bc041164e4");
            criteriaGroupBox.Name = "cae67a44d0007fa4abde025bc041164e4";
            criteriaGroupBox.TabStop = false;
            a.ApplyResources(bowTieView, "c99f27d7a077ee6af197fb9e3e723c0bf");
            bowTieView.Name = "c99f27d7a077ee6af197fb9e3e723c0bf";
            AcceptButton = okButton;
            a.ApplyResources(this, "$this");
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            Controls.Add(criteriaGroupBox);
            Controls.Add(showCriteriaCheckBox);
            Controls.Add(showQuestionsCheckBox);
            Controls.Add(buttonPanel);
            FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "c9aa4f1e0a23c3e0e97628bd5edb287e0";
            ShowIcon = false;
            ShowInTaskbar = false;
            buttonPanel.ResumeLayout(false);
            criteriaGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }

        private global::System.Windows.Forms.Panel buttonPanel;
        private global::System.Windows.Forms.Button cancelButton;
        private global::System.Windows.Forms.Button okButton;
        private global::System.Windows.Forms.CheckBox showQuestionsCheckBox;
        private global::System.Windows.Forms.CheckBox showCriteriaCheckBox;
        private global::System.Windows.Forms.GroupBox criteriaGroupBox;
        private global::ActionEnumeration.BowTieView bowTieView;
        private global::System.Collections.Generic.List<global::Tordaza.BowTieXP.Data.Questionnaire> questionnaires = null;
        private global::System.Collections.Generic.List<global::Tordaza.BowTieXP.Data.FillOut> fillOuts = null;
        private global::System.ComponentModel.IContainer components = null;
    }
}
