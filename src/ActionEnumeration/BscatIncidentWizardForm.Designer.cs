using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    partial class BscatIncidentWizardForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Page order comes from SetChildIndex: 0 is description and time, 1 is event, consequence
        /// and control, 2 is control failure. The handlers wired here drive the Next button state
        /// and build the incident.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BscatIncidentWizardForm));
            this.clvColumnHeader_TextHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.wizardControl_BscatWizard = new Tordaza.Windows.Forms.Wizard.Wizard();
            this.wizardPage_GenericIncidentData = new Tordaza.Windows.Forms.Wizard.WizardPage();
            this.button_NoDiagram = new System.Windows.Forms.Button();
            this.checkBox_NeverCreateNewIncidents = new System.Windows.Forms.CheckBox();
            this.label_IncidentTime = new System.Windows.Forms.Label();
            this.dateIndication_DateAndTime = new DateTimeOffsetPicker();
            this.textBox_Description = new System.Windows.Forms.TextBox();
            this.label_Description = new System.Windows.Forms.Label();
            this.header_WizStart = new Tordaza.Windows.Forms.Wizard.Header();
            this.wizardPage_BscatData = new Tordaza.Windows.Forms.Wizard.WizardPage();
            this.textBox_Consequence = new System.Windows.Forms.TextBox();
            this.label_Title = new System.Windows.Forms.Label();
            this.label_EventControlDescription = new System.Windows.Forms.Label();
            this.label_IndicationConsequenceHelp = new System.Windows.Forms.Label();
            this.textBox_Control = new System.Windows.Forms.TextBox();
            this.label_BscatIndication = new System.Windows.Forms.Label();
            this.textBox_Event = new System.Windows.Forms.TextBox();
            this.label_BscatEvent = new System.Windows.Forms.Label();
            this.label_BscatControl = new System.Windows.Forms.Label();
            this.header_EventAndControl = new Tordaza.Windows.Forms.Wizard.Header();
            this.wizardPage_DataConfirmation = new Tordaza.Windows.Forms.Wizard.WizardPage();
            this.label_DataConformationTitle = new System.Windows.Forms.Label();
            this.label_DataConformationInstructions = new System.Windows.Forms.Label();
            this.header_IncidentSetup = new Tordaza.Windows.Forms.Wizard.Header();
            this.textBox_ControlFailureReason = new System.Windows.Forms.TextBox();
            this.label_DetailTitle = new System.Windows.Forms.Label();
            this.textBox_ControlFailure = new System.Windows.Forms.TextBox();
            this.label_BscatControlFailureReason = new System.Windows.Forms.Label();
            this.wizardControl_BscatWizard.SuspendLayout();
            this.wizardPage_GenericIncidentData.SuspendLayout();
            this.wizardPage_BscatData.SuspendLayout();
            this.wizardPage_DataConfirmation.SuspendLayout();
            this.SuspendLayout();
            // 
            // clvColumnHeader_TextHeader
            // 
            this.clvColumnHeader_TextHeader.BackColor = System.Drawing.SystemColors.Control;
            this.clvColumnHeader_TextHeader.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clvColumnHeader_TextHeader.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this.clvColumnHeader_TextHeader.Tag = null;
            this.clvColumnHeader_TextHeader.Width = 645;
            // 
            // wizardControl_BscatWizard
            // 
            this.wizardControl_BscatWizard.Controls.Add(this.wizardPage_DataConfirmation);
            this.wizardControl_BscatWizard.Controls.Add(this.wizardPage_BscatData);
            this.wizardControl_BscatWizard.Controls.Add(this.wizardPage_GenericIncidentData);
            resources.ApplyResources(this.wizardControl_BscatWizard, "wizardControl_BscatWizard");
            this.wizardControl_BscatWizard.HelpName = "";
            this.wizardControl_BscatWizard.Name = "wizardControl_BscatWizard";
            this.wizardControl_BscatWizard.Pages.AddRange(new Tordaza.Windows.Forms.Wizard.WizardPage[] {
            this.wizardPage_GenericIncidentData,
            this.wizardPage_BscatData,
            this.wizardPage_DataConfirmation});
            this.wizardControl_BscatWizard.Pages.SetChildIndex(this.wizardPage_GenericIncidentData, 0);
            this.wizardControl_BscatWizard.Pages.SetChildIndex(this.wizardPage_BscatData, 1);
            this.wizardControl_BscatWizard.Pages.SetChildIndex(this.wizardPage_DataConfirmation, 2);
            this.wizardControl_BscatWizard.Tag = "NoDiagram";
            this.wizardControl_BscatWizard.CloseFromCancel += new System.ComponentModel.CancelEventHandler(this.wizardPage_Bscat_CloseFromCancel);
            // 
            // wizardPage_GenericIncidentData
            // 
            this.wizardPage_GenericIncidentData.Controls.Add(this.button_NoDiagram);
            this.wizardPage_GenericIncidentData.Controls.Add(this.checkBox_NeverCreateNewIncidents);
            this.wizardPage_GenericIncidentData.Controls.Add(this.label_IncidentTime);
            this.wizardPage_GenericIncidentData.Controls.Add(this.dateIndication_DateAndTime);
            this.wizardPage_GenericIncidentData.Controls.Add(this.textBox_Description);
            this.wizardPage_GenericIncidentData.Controls.Add(this.label_Description);
            this.wizardPage_GenericIncidentData.Controls.Add(this.header_WizStart);
            resources.ApplyResources(this.wizardPage_GenericIncidentData, "wizardPage_GenericIncidentData");
            this.wizardPage_GenericIncidentData.HelpName = "wizardPage_GenericIncidentData";
            this.wizardPage_GenericIncidentData.IsFinishPage = false;
            this.wizardPage_GenericIncidentData.Name = "wizardPage_GenericIncidentData";
            // 
            // button_NoDiagram
            // 
            resources.ApplyResources(this.button_NoDiagram, "button_NoDiagram");
            this.button_NoDiagram.Name = "button_NoDiagram";
            this.button_NoDiagram.UseVisualStyleBackColor = true;
            this.button_NoDiagram.Click += new System.EventHandler(this.button_NoDiagram_Click);
            // 
            // checkBox_NeverCreateNewIncidents
            // 
            resources.ApplyResources(this.checkBox_NeverCreateNewIncidents, "checkBox_NeverCreateNewIncidents");
            this.checkBox_NeverCreateNewIncidents.Name = "checkBox_NeverCreateNewIncidents";
            this.checkBox_NeverCreateNewIncidents.UseVisualStyleBackColor = true;
            // 
            // label_IncidentTime
            // 
            resources.ApplyResources(this.label_IncidentTime, "label_IncidentTime");
            this.label_IncidentTime.Name = "label_IncidentTime";
            // 
            // dateIndication_DateAndTime
            // 
            this.dateIndication_DateAndTime.Format = "";
            resources.ApplyResources(this.dateIndication_DateAndTime, "dateIndication_DateAndTime");
            this.dateIndication_DateAndTime.TimeZoneId = "";
            this.dateIndication_DateAndTime.Value = System.DateTimeOffset.MinValue;
            this.dateIndication_DateAndTime.Name = "dateIndication_DateAndTime";
            // 
            // textBox_Description
            // 
            resources.ApplyResources(this.textBox_Description, "textBox_Description");
            this.textBox_Description.Name = "textBox_Description";
            this.textBox_Description.TextChanged += new System.EventHandler(this.textBox_Description_TextChanged);
            // 
            // label_Description
            // 
            resources.ApplyResources(this.label_Description, "label_Description");
            this.label_Description.Name = "label_Description";
            // 
            // header_WizStart
            // 
            this.header_WizStart.BackColor = System.Drawing.SystemColors.Control;
            this.header_WizStart.CausesValidation = false;
            resources.ApplyResources(this.header_WizStart, "header_WizStart");
            this.header_WizStart.Image = ((System.Drawing.Image)(resources.GetObject("header_WizStart.Image")));
            this.header_WizStart.Name = "header_WizStart";
            this.header_WizStart.Tag = "";
            // 
            // wizardPage_BscatData
            // 
            this.wizardPage_BscatData.Controls.Add(this.textBox_Consequence);
            this.wizardPage_BscatData.Controls.Add(this.label_Title);
            this.wizardPage_BscatData.Controls.Add(this.label_EventControlDescription);
            this.wizardPage_BscatData.Controls.Add(this.label_IndicationConsequenceHelp);
            this.wizardPage_BscatData.Controls.Add(this.textBox_Control);
            this.wizardPage_BscatData.Controls.Add(this.label_BscatIndication);
            this.wizardPage_BscatData.Controls.Add(this.textBox_Event);
            this.wizardPage_BscatData.Controls.Add(this.label_BscatEvent);
            this.wizardPage_BscatData.Controls.Add(this.label_BscatControl);
            this.wizardPage_BscatData.Controls.Add(this.header_EventAndControl);
            resources.ApplyResources(this.wizardPage_BscatData, "wizardPage_BscatData");
            this.wizardPage_BscatData.HelpName = "wizardPage_BscatData";
            this.wizardPage_BscatData.IsFinishPage = false;
            this.wizardPage_BscatData.Name = "wizardPage_BscatData";
            this.wizardPage_BscatData.ShowFromNext += new System.EventHandler(this.wizardPage_BscatData_ShowFromNext);
            // 
            // textBox_Consequence
            // 
            resources.ApplyResources(this.textBox_Consequence, "textBox_Consequence");
            this.textBox_Consequence.Name = "textBox_Consequence";
            this.textBox_Consequence.TextChanged += new System.EventHandler(this.textBox_Consequence_TextChanged);
            // 
            // label_Title
            // 
            resources.ApplyResources(this.label_Title, "label_Title");
            this.label_Title.Name = "label_Title";
            // 
            // label_EventControlDescription
            // 
            resources.ApplyResources(this.label_EventControlDescription, "label_EventControlDescription");
            this.label_EventControlDescription.Name = "label_EventControlDescription";
            // 
            // label_IndicationConsequenceHelp
            // 
            resources.ApplyResources(this.label_IndicationConsequenceHelp, "label_IndicationConsequenceHelp");
            this.label_IndicationConsequenceHelp.Name = "label_IndicationConsequenceHelp";
            // 
            // textBox_Control
            // 
            resources.ApplyResources(this.textBox_Control, "textBox_Control");
            this.textBox_Control.Name = "textBox_Control";
            this.textBox_Control.TextChanged += new System.EventHandler(this.textBox_Control_TextChanged);
            // 
            // label_BscatIndication
            // 
            resources.ApplyResources(this.label_BscatIndication, "label_BscatIndication");
            this.label_BscatIndication.Name = "label_BscatIndication";
            // 
            // textBox_Event
            // 
            resources.ApplyResources(this.textBox_Event, "textBox_Event");
            this.textBox_Event.Name = "textBox_Event";
            this.textBox_Event.TextChanged += new System.EventHandler(this.textBox_Event_TextChanged);
            // 
            // label_BscatEvent
            // 
            resources.ApplyResources(this.label_BscatEvent, "label_BscatEvent");
            this.label_BscatEvent.Name = "label_BscatEvent";
            // 
            // label_BscatControl
            // 
            resources.ApplyResources(this.label_BscatControl, "label_BscatControl");
            this.label_BscatControl.Name = "label_BscatControl";
            // 
            // header_EventAndControl
            // 
            this.header_EventAndControl.BackColor = System.Drawing.SystemColors.Control;
            this.header_EventAndControl.CausesValidation = false;
            resources.ApplyResources(this.header_EventAndControl, "header_EventAndControl");
            this.header_EventAndControl.Image = ((System.Drawing.Image)(resources.GetObject("header_EventAndControl.Image")));
            this.header_EventAndControl.Name = "header_EventAndControl";
            this.header_EventAndControl.Tag = "NoDiagram";
            // 
            // wizardPage_DataConfirmation
            // 
            this.wizardPage_DataConfirmation.Controls.Add(this.label_DataConformationTitle);
            this.wizardPage_DataConfirmation.Controls.Add(this.label_DataConformationInstructions);
            this.wizardPage_DataConfirmation.Controls.Add(this.header_IncidentSetup);
            this.wizardPage_DataConfirmation.Controls.Add(this.textBox_ControlFailureReason);
            this.wizardPage_DataConfirmation.Controls.Add(this.label_DetailTitle);
            this.wizardPage_DataConfirmation.Controls.Add(this.textBox_ControlFailure);
            this.wizardPage_DataConfirmation.Controls.Add(this.label_BscatControlFailureReason);
            resources.ApplyResources(this.wizardPage_DataConfirmation, "wizardPage_DataConfirmation");
            this.wizardPage_DataConfirmation.HelpName = "wizardPage_DataConfirmation";
            this.wizardPage_DataConfirmation.IsFinishPage = false;
            this.wizardPage_DataConfirmation.Name = "wizardPage_DataConfirmation";
            this.wizardPage_DataConfirmation.CloseFromNext += new Tordaza.Windows.Forms.Wizard.PageEventHandler(this.wizardPage_Bscat_CloseFromNext);
            this.wizardPage_DataConfirmation.ShowFromNext += new System.EventHandler(this.wizardPage_DataConfirmation_ShowFromNext);
            // 
            // label_DataConformationTitle
            // 
            resources.ApplyResources(this.label_DataConformationTitle, "label_DataConformationTitle");
            this.label_DataConformationTitle.Name = "label_DataConformationTitle";
            // 
            // label_DataConformationInstructions
            // 
            resources.ApplyResources(this.label_DataConformationInstructions, "label_DataConformationInstructions");
            this.label_DataConformationInstructions.Name = "label_DataConformationInstructions";
            // 
            // header_IncidentSetup
            // 
            this.header_IncidentSetup.BackColor = System.Drawing.SystemColors.Control;
            this.header_IncidentSetup.CausesValidation = false;
            resources.ApplyResources(this.header_IncidentSetup, "header_IncidentSetup");
            this.header_IncidentSetup.Image = ((System.Drawing.Image)(resources.GetObject("header_IncidentSetup.Image")));
            this.header_IncidentSetup.Name = "header_IncidentSetup";
            this.header_IncidentSetup.Tag = "NoDiagram";
            // 
            // textBox_ControlFailureReason
            // 
            resources.ApplyResources(this.textBox_ControlFailureReason, "textBox_ControlFailureReason");
            this.textBox_ControlFailureReason.Name = "textBox_ControlFailureReason";
            this.textBox_ControlFailureReason.TextChanged += new System.EventHandler(this.textBox_ControlFailureReasonEdit_TextChanged);
            // 
            // label_DetailTitle
            // 
            resources.ApplyResources(this.label_DetailTitle, "label_DetailTitle");
            this.label_DetailTitle.Name = "label_DetailTitle";
            // 
            // textBox_ControlFailure
            // 
            resources.ApplyResources(this.textBox_ControlFailure, "textBox_ControlFailure");
            this.textBox_ControlFailure.Name = "textBox_ControlFailure";
            this.textBox_ControlFailure.TextChanged += new System.EventHandler(this.textBox_ControlFailureEdit_TextChanged);
            // 
            // label_BscatControlFailureReason
            // 
            resources.ApplyResources(this.label_BscatControlFailureReason, "label_BscatControlFailureReason");
            this.label_BscatControlFailureReason.Name = "label_BscatControlFailureReason";
            // 
            // BscatIncidentWizardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.wizardControl_BscatWizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "BscatIncidentWizardForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Tag = "NoDiagram";
            this.Load += new System.EventHandler(this.IncidentWizardStart_Load);
            this.wizardControl_BscatWizard.ResumeLayout(false);
            this.wizardPage_GenericIncidentData.ResumeLayout(false);
            this.wizardPage_GenericIncidentData.PerformLayout();
            this.wizardPage_BscatData.ResumeLayout(false);
            this.wizardPage_BscatData.PerformLayout();
            this.wizardPage_DataConfirmation.ResumeLayout(false);
            this.wizardPage_DataConfirmation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Control definitions

        ClvColumnHeader clvColumnHeader_TextHeader;
        /// <summary>
        /// The CloseFromNext handler on the DataConfirmation page, the third step, creates the
        /// incident.
        /// </summary>
        private Tordaza.Windows.Forms.Wizard.Wizard wizardControl_BscatWizard;
        private Tordaza.Windows.Forms.Wizard.WizardPage wizardPage_GenericIncidentData;
        private Tordaza.Windows.Forms.Wizard.WizardPage wizardPage_DataConfirmation;
        private Tordaza.Windows.Forms.Wizard.WizardPage wizardPage_BscatData;

        private Tordaza.Windows.Forms.Wizard.Header header_IncidentSetup;
        private System.Windows.Forms.Label label_Description;
        /// <summary>
        /// Supplies Value, TimeZoneId and Format, which are copied into the incident together.
        /// </summary>
        private DateTimeOffsetPicker dateIndication_DateAndTime;
        private System.Windows.Forms.TextBox textBox_Description;
        private System.Windows.Forms.Label label_IncidentTime;
        private Tordaza.Windows.Forms.Wizard.Header header_WizStart;
        private System.Windows.Forms.Label label_Title;
        private System.Windows.Forms.Label label_EventControlDescription;
        private System.Windows.Forms.Label label_IndicationConsequenceHelp;
        private System.Windows.Forms.TextBox textBox_Control;
        private System.Windows.Forms.Label label_BscatIndication;
        private System.Windows.Forms.TextBox textBox_Event;
        private System.Windows.Forms.Label label_BscatEvent;
        private System.Windows.Forms.Label label_BscatControl;
        private Tordaza.Windows.Forms.Wizard.Header header_EventAndControl;
        private System.Windows.Forms.TextBox textBox_Consequence;
        private System.Windows.Forms.Label label_DataConformationTitle;
        private System.Windows.Forms.Label label_DataConformationInstructions;
        private System.Windows.Forms.CheckBox checkBox_NeverCreateNewIncidents;
        private System.Windows.Forms.Button button_NoDiagram;
        private System.Windows.Forms.Label label_BscatControlFailureReason;
        private System.Windows.Forms.TextBox textBox_ControlFailureReason;
        private System.Windows.Forms.Label label_DetailTitle;
        private System.Windows.Forms.TextBox textBox_ControlFailure;

        #endregion
    }
}
