using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using System.Drawing;
using Tordaza.BowTieXP.Data.Incidents.Bscat;

namespace ActionEnumeration 
{
    /// <summary>
    /// Wizard that creates a new incident with a BSCAT diagram
    /// </summary>
    public sealed partial class BscatIncidentWizardForm : Form
    {
        #region Model

        /// <summary>
        /// Key under which the user's choice to skip the wizard is stored
        /// </summary>
        public static readonly string SuppressionKey = StringTable.GetResourceString(9673);

        /// <summary>
        /// Shared by every instance and built once, at the DPI scale of the first form constructed;
        /// later instances reuse it as is.
        /// </summary>
        private static Image s_incidentSplashImage = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Incident _incident;

        private IncidentDiagram _newDiagram = null;
        private BowTieCaseFile _owningCaseFile = null;

        /// <summary>
        /// Incident created
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811", Justification="Used by caller")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1044")]
        public Incident Incident
        {
            get { return _incident; }
            private set { _incident = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor for the wizard
        /// </summary>
        /// <param name="owningCaseFile">BowTieCaseFile to contain the incident</param>
        public BscatIncidentWizardForm(BowTieCaseFile owningCaseFile)
        {
            // Runs before InitializeComponent so that it acts before the designer code builds the
            // controls.
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            // Must follow InitializeComponent, because it assigns images to header controls that
            // the designer code creates.
            SetDpiDependentProperties();

            // Must be set before ApplySplashTextResources, which reads every caption through this
            // case file. A null case file throws there.
            _owningCaseFile = owningCaseFile;

            Incident = null;
            _newDiagram = null;

            // Runs after SetDpiDependentProperties, so the header images shown are the ones set
            // here, not the cached splash image.
            ApplySvgBackgrounds();
            ApplySplashTextResources();
        }

        #endregion Constructors

        #region Event handlers
 
        #region Form Event handlers

        /// <summary>
        /// Only the header images are re-rendered at the new DPI. The static splash image keeps the
        /// scale it was first built at.
        /// </summary>
#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);

            ApplySvgBackgrounds();
        }
#endif

        private void ApplySvgBackgrounds()
        {
            var size = DpiTools.From96Dpi(this, 32);
            var svg = StringTable.GetResourceString(8520);
            header_WizStart.Image = DpiTools.ImageFromSvg(svg, size);
            header_IncidentSetup.Image = DpiTools.ImageFromSvg(svg, size);
            header_EventAndControl.Image = DpiTools.ImageFromSvg(svg, size);
        }

        private void SetDpiDependentProperties()
        {
            const int c_ONE_96_DPI_IMAGE_SIZE_PIXELS = 48;
            // Created lazily on the first construction only. Later forms on a different DPI still
            // get this first-scale image.
            if (null == s_incidentSplashImage)
            {
                int incidentSplashImageSizePixels = this.From96Dpi(c_ONE_96_DPI_IMAGE_SIZE_PIXELS);
                s_incidentSplashImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(8520), incidentSplashImageSizePixels);
            }

            this.header_WizStart.Image = s_incidentSplashImage;
            this.header_EventAndControl.Image = s_incidentSplashImage;
            this.header_IncidentSetup.Image = s_incidentSplashImage;

        }

        private void ApplySplashTextResources()
        {
            this.Text = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_CreateNewIncidentS);
            header_WizStart.Title = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_GenericIncidentSData);
            header_WizStart.Description = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_EnterBscatIncidentSTitleAndTime);
            header_EventAndControl.Title = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_EventSAndControlSData);
            header_EventAndControl.Description = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_EnterTheEventSAndControlSData);
            header_IncidentSetup.Title = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_ControlSFailureData);
            header_IncidentSetup.Description = _owningCaseFile.ToTerm(ReportListViewIds.FormBscatIncidentWizard_EnterTheControlSFailureData);
            // In WinForms, "&" marks the following character of a button text as its keyboard
            // mnemonic.
            wizardControl_BscatWizard.SetDefaultButtonTexts(ReportListViewIds.WizardButton_Help, "< &" + ReportListViewIds.WizardButton_Back, ReportListViewIds.WizardButton_Next + " &>", ReportListViewIds.WizardButton_Finish, ReportListViewIds.WizardButton_Cancel);
        }

        #endregion

        #region Button Event handlers

        /// <summary>
        /// Closes the dialog with No and leaves Incident null. The skip choice is stored under
        /// SuppressionKey only when the checkbox is ticked.
        /// </summary>
        private void button_NoDiagram_Click(object sender, EventArgs e)
        {
            if (checkBox_NeverCreateNewIncidents.Checked)
                DefaultAnswers.Instance[SuppressionKey] = DialogResult.No;
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Incident is null as user hasn't gone through wizard to create one, so disable next button
        /// </summary>
        void IncidentWizardStart_Load(object sender, EventArgs e)
        {
            // Only the TextChanged handler on the description box enables Next again.
            wizardControl_BscatWizard.NextEnabled = false;
        }

        #endregion

        #region Step 2 event handlers

        /// <summary>
        /// User has entered or altered text in textbox, so check if "Next" button needs disabling or enabling
        /// </summary>
        void textBox_Description_TextChanged(object sender, EventArgs e)
        {
            // IsNullOrEmpty treats text made only of spaces as filled in, so that text is enough
            // to enable Next.
            IncidentDescriptionHasBeenModifiedForStep2();
        }

        /// <summary>
        /// Is "Next" button appropriate depending on what the user has entered
        /// </summary>
        void IncidentDescriptionHasBeenModifiedForStep2()
        {
            // Can't start the next step if the user hasn't entered a description
            wizardControl_BscatWizard.NextEnabled = !String.IsNullOrEmpty(textBox_Description.Text);
        }

        #endregion

        #region Step 3 event handlers

        void textBox_Event_TextChanged(object sender, EventArgs e)
        {
            AreControlsFilledInForStep3();
        }

        void textBox_Consequence_TextChanged(object sender, EventArgs e)
        {
            AreControlsFilledInForStep3();
        }

        void textBox_Control_TextChanged(object sender, EventArgs e)
        {
            AreControlsFilledInForStep3();
        }

        /// <summary>
        /// The Next state carries over from the previous page. Re-checking on entry keeps it from
        /// staying enabled when this page's fields are empty.
        /// </summary>
        void wizardPage_BscatData_ShowFromNext(object sender, EventArgs e)
        {
            AreControlsFilledInForStep3();
        }

        void AreControlsFilledInForStep3()
        {
            // All fields are required
            wizardControl_BscatWizard.NextEnabled = !String.IsNullOrEmpty(textBox_Event.Text)
                && !string.IsNullOrEmpty(textBox_Consequence.Text)
                && !string.IsNullOrEmpty(textBox_Control.Text);
        }

        #endregion

        #region Step 4 event handlers
     
        /// <summary>
        /// User has entered or altered text in textbox, so check if "Next" button needs disabling or enabling
        /// </summary>
        void textBox_ControlFailureEdit_TextChanged(object sender, EventArgs e)
        {
            IncidentControlFailureTextHasChanged();
        }

        /// <summary>
        /// User has entered or altered text in textbox, so check if "Next" button needs disabling or enabling
        /// </summary>
        void textBox_ControlFailureReasonEdit_TextChanged(object sender, EventArgs e)
        {
            IncidentControlFailureTextHasChanged();
        }

        /// <summary>
        /// Page is shown, so check if "Next" button needs disabling or enabling
        /// </summary>
        void wizardPage_DataConfirmation_ShowFromNext(object sender, EventArgs e)
        {
            // Re-checks on entry for the same reason as the step 3 page.
            IncidentControlFailureTextHasChanged();
        }

        /// <summary>
        /// Control failure text has changed, so use this to maintain status of next button appropriate to data entered
        /// </summary>
        void IncidentControlFailureTextHasChanged()
        {
            // Both the failure and its reason are required before Next is enabled.
            wizardControl_BscatWizard.NextEnabled = !string.IsNullOrEmpty(textBox_ControlFailure.Text) && !string.IsNullOrEmpty(textBox_ControlFailureReason.Text);
        }

        #endregion

        #region Step 5 event handlers

        /// <summary>
        /// Fires when Next is pressed on the last page. The incident is built before DialogResult
        /// is set, so a caller that sees Yes can read Incident.
        /// </summary>
        private void wizardPage_Bscat_CloseFromNext(object sender, Tordaza.Windows.Forms.Wizard.PageEventArgs e)
        {
            ImportDataIntoCapture();
            DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// Captures data stored in wizard class objects
        /// </summary>
        void ImportDataIntoCapture()
        {
            // Store text and time into Incident object
            Incident = new Incident(_owningCaseFile);
            // The diagram is created and attached to the incident before the transaction opens.
            // Only the later edits fall inside it.
            _newDiagram = new IncidentDiagram(_owningCaseFile);
            _newDiagram.MethodologyType = IncidentDiagram.MethodologyTypes.Bscat;
            Incident.IncidentDiagrams.Add(_newDiagram);

            BowTieCaseFile Bt = Incident.OwningBowTieCaseFile;
            string transactionName = Bt.ToTerm(ReportListViewIds.FormBscatIncidentWizard_AddNewIncidentSDiagramFromWizard);
            // Every change up to EndTransaction is grouped under this localised name in
            // CommandManager.
            CommandManager.Inst.BeginTransaction(transactionName);

            // Description in object
            Incident.Description = textBox_Description.Text;

            // Move date and time into object
            Incident.DateAndTime = dateIndication_DateAndTime.Value;
            // The time zone and format are stored alongside the value so the time can be shown as
            // the user entered it.
            Incident.DateAndTimeTimeZoneId = dateIndication_DateAndTime.TimeZoneId;
            Incident.DateAndTimeFormat = dateIndication_DateAndTime.Format;

            // Put a new name on the incident diagram
            _newDiagram.Name = "BSCAT";

            // Place a consequence in the middle
            BbmEvent incidentEvent = new BbmEvent(Bt);
            // The consequence text becomes the From end of the edge built below.
            incidentEvent.Name = textBox_Consequence.Text;
            incidentEvent.Appearance = BbmEvent.Appearances.Consequence;

            // Start the first indication event
            BbmEvent indicationEvent = new BbmEvent(Bt);
            // The event text becomes the To end of the edge.
            indicationEvent.Name = textBox_Event.Text;
            indicationEvent.Appearance = BbmEvent.Appearances.BscatEvent;

            IncidentControl inc_ctrl = new IncidentControl(Bt);
            inc_ctrl.Name = textBox_Control.Text;
            // The control is marked Failed. It sits on the edge between the two events, not on
            // either event.
            inc_ctrl.Appearance = IncidentControl.Appearances.Failed;

            BbmEdge err = new BbmEdge(Bt);
            err.FromIncidentEvent = incidentEvent;
            err.ToIncidentEvent = indicationEvent;
            err.IncidentControls.Add(inc_ctrl);

            BscatCausation level_2_bscat = new BscatCausation(Bt);
            // Level 1 holds what failed and level 2 holds why. The causation hangs off the failed
            // control.
            level_2_bscat.Level1Description = textBox_ControlFailure.Text;
            level_2_bscat.Level2Description = textBox_ControlFailureReason.Text;
            inc_ctrl.BscatCausations.Add(level_2_bscat);

            // Both edge endpoints are added to the diagram along with the edge, so the edge never
            // refers to an event outside it.
            _newDiagram.BbmEvents.Add(incidentEvent);
            _newDiagram.BbmEvents.Add(indicationEvent);
            _newDiagram.BbmEdges.Add(err);

            // Finish editing the manager entry
            Bt.Incidents.Incidents.Add(Incident);
            CommandManager.Inst.EndTransaction();
        }

        /// <summary>
        /// User clicked cancel - kill off this wizard
        /// </summary>
        void wizardPage_Bscat_CloseFromCancel(object sender, CancelEventArgs e)
        {
            // Incident stays null on cancel, so nothing is added to the case file.
            DialogResult = DialogResult.Cancel;
        }

        #endregion Step 5 event handlers

        #endregion Event handlers

        #region System Generated

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
