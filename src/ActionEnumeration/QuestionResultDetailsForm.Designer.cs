using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class QuestionResultDetailsForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public QuestionResultDetailsForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();
            RestoreSettings();

            this.checkDetailsBarsListView.RequestGoToDefinition += CheckDetailsBarsListView_RequestGoToDefinition;
        }

        private void CheckDetailsBarsListView_RequestGoToDefinition(object sender, Data.RequestGoToDefinitionEventArgs e)
        {
            OnRequestGoToDefinition(sender, e);
        }
        /// <summary>
        /// Configures this form before use
        /// </summary>
        /// <param name="qap">The QAP (question answer profile) to show the details of</param>
        /// <param name="affectsExposureContributors">The threats that have direct contextual mappings
        /// with the subject of the question answer profile</param>
        public void LoadQuestionAnswerDetails(Data.QuestionAnswerProfileData qap, List<Data.Entity> affectsExposureContributors)
        {
            // We know here that the CurrentFile must be loaded, it is being displayed on screen after all, so fix the title
            if (Config.Inst.CurrentFile != null)
                Text = Config.Inst.CurrentFile.ToTerm(LocalizedStrings2.QuestionResultDetailsForm_QuestionAnswerDetails);

            checkDetailsBarsListView.Configure(qap, affectsExposureContributors);
            checkDetailsBarsListView.Populate();
        }


        private void RestoreSettings()
        {
            Config.Inst.LoadSettings(this, Name);
        }

        private void StoreSettings()
        {
            Config.Inst.SaveSettings(this, Name);
        }

        private void QuestionResultDetailsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            StoreSettings();
        }


        #region RequestGoToDefinition event
        // https://learn.microsoft.com/en-gb/dotnet/standard/events/
        public event Data.RequestGoToDefinitionEventHandler GoToDefinitionRequested = null;

        private void OnRequestGoToDefinition(object sender, Data.RequestGoToDefinitionEventArgs e)
        {
            GoToDefinitionRequested?.Invoke(this, e);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionResultDetailsForm));
            this.okButton = new System.Windows.Forms.Button();
            this.topMessageLabel = new System.Windows.Forms.LinkLabel();
            this.checkDetailsBarsListView = new DetailsListView();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // topMessageLabel
            // 
            resources.ApplyResources(this.topMessageLabel, "topMessageLabel");
            this.topMessageLabel.Name = "topMessageLabel";
            // 
            // checkDetailsBarsListView
            // 
            resources.ApplyResources(this.checkDetailsBarsListView, "checkDetailsBarsListView");
            this.checkDetailsBarsListView.ColumnCheckOnlyAffectsExposure = null;
            this.checkDetailsBarsListView.Name = "checkDetailsBarsListView";
            // 
            // QuestionResultDetailsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.okButton;
            this.Controls.Add(this.topMessageLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.checkDetailsBarsListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "QuestionResultDetailsForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuestionResultDetailsForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.LinkLabel topMessageLabel;
        private DetailsListView checkDetailsBarsListView;
    }
}
