/*
 * Shows and edits up to eight rows of initial and residual risk assessment codes for a group of
 * Consequence or Hazard entities, with row N tied to risk matrix N of their case file. SetEntities
 * stores the entities and case file, lays out only the rows whose matrix has a name, sets captions
 * and calls LoadFromEntities to fill the rows from the entities' shared values. Each value sits in
 * a read-only text box, and assigning one of the sixteen assessment properties recolours the rows,
 * rewrites code labels and tooltips, and raises AssessmentChanged unless a load is running.
 * Selector buttons and code labels open a modal matrix picker, and Clear All empties every field
 * after confirmation.
 */
namespace ActionEnumeration
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    /// <summary>
    /// The control writes nothing back to the entities; it only signals edits through
    /// AssessmentChanged, and a subscriber can read the sixteen assessment properties and their
    /// Touched flags to see what changed. The Touched flags separate values assigned since the last
    /// load from values that came from the entities. That split drives both the change test in each
    /// setter and whether UpdateCodes may blank a code label.
    /// </summary>
    public sealed class RiskAssessmentsControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing delegate for AssessmentChanged. It is changed only through the compare-and-swap
        /// accessors and invoked by OnAssessmentChanged. The attribute keeps this field and the
        /// flags below out of debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler assessmentChanged;
        /// <summary>
        /// Touched flags, one per assessment field. A setter that writes its value sets its flag,
        /// Clear All sets all sixteen, and LoadFromEntities resets all sixteen to false once
        /// loading ends. A false flag means that nothing has been assigned to that field since the
        /// last load.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment1Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment2Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment3Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment4Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment5Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment6Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment7Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool riskAssessment8Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment1Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment2Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment3Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment4Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment5Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment6Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment7Touched;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool residualRiskAssessment8Touched;
        /// <summary>
        /// Designer controls for eight rows. Each row has a matrix name label, an initial and a
        /// residual selector button, read-only text boxes that hold the raw initial and residual
        /// values, and code labels that show the display code. The code labels sit at nearly the
        /// same position as their text boxes and are added to Controls before them, which puts the
        /// labels in front. Row N always works against caseFile.RiskMatrixN.
        /// </summary>
        private Button selectRisk6Button;
        private Button selectResidualRisk6Button;
        private Button selectRisk5Button;
        private Label initialHeaderLabel;
        private Label risk1CodeLabel;
        private Button selectRisk4Button;
        private Label residualHeaderLabel;
        private Button selectResidualRisk5Button;
        private Label risk5CodeLabel;
        private Button selectRisk3Button;
        private Label risk4CodeLabel;
        private Button selectRisk2Button;
        private Button selectRisk1Button;
        private Label matrix6Label;
        private Button selectResidualRisk4Button;
        private Label risk3CodeLabel;
        private Button selectResidualRisk3Button;
        private Label matrix5Label;
        private Button selectResidualRisk2Button;
        private Label residualRisk6CodeLabel;
        private Button selectResidualRisk1Button;
        private Label matrix4Label;
        private Label matrix3Label;
        private TextBox residualRisk6TextBox;
        private Label risk2CodeLabel;
        private Label matrix2Label;
        private Label matrix1Label;
        private TextBox risk5TextBox;
        private Label risk6CodeLabel;
        private TextBox risk4TextBox;
        private TextBox risk3TextBox;
        private Label residualRisk5CodeLabel;
        private TextBox risk2TextBox;
        private Label residualRisk2CodeLabel;
        private TextBox risk1TextBox;
        private TextBox risk6TextBox;
        private Label residualRisk3CodeLabel;
        private Label residualRisk4CodeLabel;
        private Label residualRisk1CodeLabel;
        private TextBox residualRisk1TextBox;
        private TextBox residualRisk2TextBox;
        private TextBox residualRisk3TextBox;
        private TextBox residualRisk4TextBox;
        private TextBox residualRisk5TextBox;
        private Button clearAllButton;
        private ToolTip toolTip;
        private Button selectRisk7Button;
        private Button selectResidualRisk7Button;
        private Label matrix7Label;
        private Label residualRisk7CodeLabel;
        private TextBox residualRisk7TextBox;
        private Label risk7CodeLabel;
        private TextBox risk7TextBox;
        private Button selectRisk8Button;
        private Button selectResidualRisk8Button;
        private Label matrix8Label;
        private Label residualRisk8CodeLabel;
        private TextBox residualRisk8TextBox;
        private Label risk8CodeLabel;
        private TextBox risk8TextBox;
        /// <summary>
        /// When false, OnAssessmentChanged returns without raising the event and the setters skip
        /// the empty-value clause of their change test. LoadFromEntities and Clear All switch it
        /// off while they write several fields and switch it back on at the end.
        /// </summary>
        private bool notifyChanges = true;
        /// <summary>
        /// Written only by SetReadOnly. LayoutRow reads it to enable the selector buttons, and the
        /// code label click handlers check it before opening the picker.
        /// </summary>
        private bool readOnly = false;
        /// <summary>
        /// Entities being edited, all of one type, with a first element that is a Consequence or
        /// Hazard. It is null until SetEntities and again after ClearEntities. While it is null,
        /// OnAssessmentChanged raises nothing and RefreshDisplay only clears the controls.
        /// </summary>
        private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities = null;
        /// <summary>
        /// Case file that owns the first entity, and the source of the eight risk matrices and the
        /// custom colours. It is set and cleared together with entities. While it is null,
        /// GetMatrixAvailability reports no rows.
        /// </summary>
        private Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the designer controls, then sizes the selector button images for the current
        /// device DPI. It passes the current DPI as both the old and the new value, since there is
        /// no earlier value at construction.
        /// </summary>
        public RiskAssessmentsControl()
        {
            this.InitializeComponent();
            this.UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// Windows Forms calls this when the control must rescale for a different DPI. After the
        /// base class rescales its constants, the selector button images are rebuilt for the new
        /// DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Updates the image of each of the sixteen selector buttons through the DPI helper, using
        /// a base size of 16 and the new DPI; oldDpi is not read. A selector button added to the
        /// layout needs its own call here, or its image is not updated when the DPI changes.
        /// </summary>
        private void UpdateDpiImages(int oldDpi, int newDpi)
        {
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk1Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk2Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk3Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk4Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk5Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk6Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk7Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectResidualRisk8Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk1Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk2Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk3Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk4Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk5Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk6Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk7Button, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(this.selectRisk8Button, 16, newDpi);
        }

        /// <summary>
        /// Custom accessors change the backing delegate with a compare-and-swap loop instead of
        /// taking a lock, so concurrent subscriptions do not overwrite each other.
        /// </summary>
        public event EventHandler AssessmentChanged
        {
            add
            {
                System.EventHandler current = assessmentChanged;
                System.EventHandler original;

                // Each pass reads the current list and builds the combined delegate. It publishes
                // the result only if assessmentChanged still holds the list that was read.
                // CompareExchange returns the value it found there, so a mismatch means another
                // thread changed the list in between, and the loop retries from that newer list.
                do
                {
                    original = current;
                    System.EventHandler combined = (EventHandler)
                        System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref assessmentChanged, combined, original);
                }
                while (current != original);
            }

            remove
            {
                System.EventHandler current = assessmentChanged;
                System.EventHandler original;

                // Same retry loop as add, but with Delegate.Remove. Removing a handler that was
                // never added gives back the same list, so the exchange succeeds and the loop ends
                // after one pass.
                do
                {
                    original = current;
                    System.EventHandler combined = (EventHandler)
                        System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.
                        CompareExchange(ref assessmentChanged, combined, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Raises AssessmentChanged with empty arguments, but only while notifyChanges is on and
        /// entities are set. Writes during a load and edits on a control that has no entities
        /// therefore raise nothing.
        /// </summary>
        private void OnAssessmentChanged()
        {
            if (!this.notifyChanges)
                return;
            if (this.entities == null)
                return;
            if (this.assessmentChanged != null)
                this.assessmentChanged(this, new EventArgs());
        }

        /// <summary>
        /// Stores the read-only state, then makes each selector visible and enabled only when
        /// editing is allowed and the row's matrix has a name; Clear All follows the read-only
        /// state alone. Before SetEntities, caseFile is null, so every selector is hidden whatever
        /// the argument. LayoutRow, run by SetEntities, shows the selectors of available rows and
        /// merely disables them when read-only, so the final visibility depends on which of the two
        /// ran last.
        /// </summary>
        internal void SetReadOnly(bool readOnly)
        {
            if (readOnly == true)
                this.readOnly = true;
            else
                this.readOnly = false;

            bool enable;

            enable = ! this.readOnly;
            bool has1,
                 has2,
                 has3,
                 has4,
                 has5,
                 has6,
                 has7,
                 has8;

            // Availability comes from the stored case file, so rows hidden by ArrangeRows also
            // keep hidden selectors here. For example, with readOnly false and only matrix 3
            // named, only selectRisk3Button and selectResidualRisk3Button end up shown and
            // enabled.
            this.GetMatrixAvailability(this.caseFile, out has1, out has2, out has3, out has4, out has5, out has6, out has7, out has8);
            this.selectRisk1Button.Visible = enable & has1;
            this.selectRisk1Button.Enabled = enable & has1;
            this.selectRisk2Button.Visible = enable & has2;
            this.selectRisk2Button.Enabled = enable & has2;
            this.selectRisk3Button.Visible = enable & has3;
            this.selectRisk3Button.Enabled = enable & has3;
            this.selectRisk4Button.Visible = enable & has4;
            this.selectRisk4Button.Enabled = enable & has4;
            this.selectRisk5Button.Visible = enable & has5;
            this.selectRisk5Button.Enabled = enable & has5;
            this.selectRisk6Button.Visible = enable & has6;
            this.selectRisk6Button.Enabled = enable & has6;
            this.selectRisk7Button.Visible = enable & has7;
            this.selectRisk7Button.Enabled = enable & has7;
            this.selectRisk8Button.Visible = enable & has8;
            this.selectRisk8Button.Enabled = enable & has8;
            this.selectResidualRisk1Button.Visible = enable & has1;
            this.selectResidualRisk1Button.Enabled = enable & has1;
            this.selectResidualRisk2Button.Visible = enable & has2;
            this.selectResidualRisk2Button.Enabled = enable & has2;
            this.selectResidualRisk3Button.Visible = enable & has3;
            this.selectResidualRisk3Button.Enabled = enable & has3;
            this.selectResidualRisk4Button.Visible = enable & has4;
            this.selectResidualRisk4Button.Enabled = enable & has4;
            this.selectResidualRisk5Button.Visible = enable & has5;
            this.selectResidualRisk5Button.Enabled = enable & has5;
            this.selectResidualRisk6Button.Visible = enable & has6;
            this.selectResidualRisk6Button.Enabled = enable & has6;
            this.selectResidualRisk7Button.Visible = enable & has7;
            this.selectResidualRisk7Button.Enabled = enable & has7;
            this.selectResidualRisk8Button.Visible = enable & has8;
            this.selectResidualRisk8Button.Enabled = enable & has8;

            // Clear All ignores which matrices exist and depends only on the read-only state.
            this.clearAllButton.Visible = enable;
            this.clearAllButton.Enabled = enable;

        }

        /// <summary>
        /// Initial assessment value for row 1, kept in risk1TextBox.Text, which is the only copy
        /// the control holds. The setter is the path that marks the field touched, refreshes the
        /// display and raises AssessmentChanged. Both the picker handler and LoadFromEntities
        /// assign values through it.
        /// </summary>
        public string RiskAssessment1
        {
            get
            {
                return this.risk1TextBox.Text;
            }
            set
            {
                // Writes when the text differs, or when notifications are on, the field is
                // untouched and the new value is null or empty. Example: two entities disagree on
                // this value, so the load leaves the text empty and puts the multiple-values
                // marker in the label. Assigning an empty value later still counts as an edit: the
                // field becomes touched, UpdateCodes overwrites the marker, and the event fires
                // even though the text was already empty.
                if (this.risk1TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment1Touched && System.String.IsNullOrEmpty(value)))
                {
                    // TextBox.Text stores null as an empty string, so the getter does not return
                    // null.
                    this.risk1TextBox.Text = value;
                    // Set before RefreshDisplay because UpdateCodes blanks a label for an empty
                    // code only when the field is touched.
                    this.RiskAssessment1Touched = true;
                    this.RefreshDisplay();
                    // The refresh runs before the event, so handlers see colours, codes and
                    // tooltips that already match the new value.
                    this.OnAssessmentChanged();
                }
            }
        }
        /// <summary>
        /// Rows 2 to 8 repeat the row 1 pattern with their own text box and flag. RefreshDisplay
        /// pairs each row with the matrix of the same number.
        /// </summary>
        public string RiskAssessment2
        {
            get
            {
                return this.risk2TextBox.Text;
            }
            set
            {
                if (this.risk2TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment2Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk2TextBox.Text = value;
                    this.RiskAssessment2Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment3
        {
            get
            {
                return this.risk3TextBox.Text;
            }
            set
            {
                if (this.risk3TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment3Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk3TextBox.Text = value;
                    this.RiskAssessment3Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment4
        {
            get
            {
                return this.risk4TextBox.Text;
            }
            set
            {
                if (this.risk4TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment4Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk4TextBox.Text = value;
                    this.RiskAssessment4Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment5
        {
            get
            {
                return this.risk5TextBox.Text;
            }
            set
            {
                if (this.risk5TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment5Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk5TextBox.Text = value;
                    this.RiskAssessment5Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment6
        {
            get
            {
                return this.risk6TextBox.Text;
            }
            set
            {
                if (this.risk6TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment6Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk6TextBox.Text = value;
                    this.RiskAssessment6Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment7
        {
            get
            {
                return this.risk7TextBox.Text;
            }
            set
            {
                if (this.risk7TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment7Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk7TextBox.Text = value;
                    this.RiskAssessment7Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string RiskAssessment8
        {
            get
            {
                return this.risk8TextBox.Text;
            }
            set
            {
                if (this.risk8TextBox.Text != value ||
                    (this.notifyChanges && ! this.RiskAssessment8Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.risk8TextBox.Text = value;
                    this.RiskAssessment8Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        /// <summary>
        /// Residual counterparts use the same setter rule. The residual value of row N is coloured
        /// and coded against RiskMatrixN, like the initial one, but its label shows the bare code
        /// without the brackets used for initial codes.
        /// </summary>
        public string ResidualRiskAssessment1
        {
            get
            {
                return this.residualRisk1TextBox.Text;
            }
            set
            {
                if (this.residualRisk1TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment1Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk1TextBox.Text = value;
                    this.ResidualRiskAssessment1Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment2
        {
            get
            {
                return this.residualRisk2TextBox.Text;
            }
            set
            {
                if (this.residualRisk2TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment2Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk2TextBox.Text = value;
                    this.ResidualRiskAssessment2Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment3
        {
            get
            {
                return this.residualRisk3TextBox.Text;
            }
            set
            {
                if (this.residualRisk3TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment3Touched && System.String.IsNullOrEmpty(value)))
                {

                    this.residualRisk3TextBox.Text = value;
                    this.ResidualRiskAssessment3Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment4
        {
            get
            {
                return this.residualRisk4TextBox.Text;
            }
            set
            {
                if (this.residualRisk4TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment4Touched && System.String.IsNullOrEmpty(value)))
                {

                    this.residualRisk4TextBox.Text = value;
                    this.ResidualRiskAssessment4Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment5
        {
            get
            {
                return this.residualRisk5TextBox.Text;
            }
            set
            {
                if (this.residualRisk5TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment5Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk5TextBox.Text = value;
                    this.ResidualRiskAssessment5Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment6
        {
            get
            {
                return this.residualRisk6TextBox.Text;
            }
            set
            {
                if (this.residualRisk6TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment6Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk6TextBox.Text = value;
                    this.ResidualRiskAssessment6Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment7
        {
            get
            {
                return this.residualRisk7TextBox.Text;
            }
            set
            {
                if (this.residualRisk7TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment7Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk7TextBox.Text = value;
                    this.ResidualRiskAssessment7Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        public string ResidualRiskAssessment8
        {
            get
            {
                return this.residualRisk8TextBox.Text;
            }
            set
            {
                if (this.residualRisk8TextBox.Text != value ||
                    (this.notifyChanges && ! this.ResidualRiskAssessment8Touched && System.String.IsNullOrEmpty(value)))
                {
                    this.residualRisk8TextBox.Text = value;
                    this.ResidualRiskAssessment8Touched = true;
                    this.RefreshDisplay();
                    this.OnAssessmentChanged();
                }
            }
        }
        /// <summary>
        /// Readable from outside and writable only inside the class. Only the setters, Clear All
        /// and LoadFromEntities change these flags.
        /// </summary>
        public bool RiskAssessment1Touched
        {
            get => riskAssessment1Touched;
            private set => riskAssessment1Touched = value;
        }
        public bool RiskAssessment2Touched
        {
            get => riskAssessment2Touched;
            private set => riskAssessment2Touched = value;
        }
        public bool RiskAssessment3Touched
        {
            get => riskAssessment3Touched;
            private set => riskAssessment3Touched = value;
        }
        public bool RiskAssessment4Touched
        {
            get => riskAssessment4Touched;
            private set => riskAssessment4Touched = value;
        }
        public bool RiskAssessment5Touched
        {
            get => riskAssessment5Touched;
            private set => riskAssessment5Touched = value;
        }
        public bool RiskAssessment6Touched
        {
            get => riskAssessment6Touched;
            private set => riskAssessment6Touched = value;
        }
        public bool RiskAssessment7Touched
        {
            get => riskAssessment7Touched;
            private set => riskAssessment7Touched = value;
        }
        public bool RiskAssessment8Touched
        {
            get => riskAssessment8Touched;
            private set => riskAssessment8Touched = value;
        }
        public bool ResidualRiskAssessment1Touched
        {
            get => residualRiskAssessment1Touched;
            private set => residualRiskAssessment1Touched = value;
        }
        public bool ResidualRiskAssessment2Touched
        {
            get => residualRiskAssessment2Touched;
            private set => residualRiskAssessment2Touched = value;
        }
        public bool ResidualRiskAssessment3Touched
        {
            get => residualRiskAssessment3Touched;
            private set => residualRiskAssessment3Touched = value;
        }
        public bool ResidualRiskAssessment4Touched
        {
            get => residualRiskAssessment4Touched;
            private set => residualRiskAssessment4Touched = value;
        }
        public bool ResidualRiskAssessment5Touched
        {
            get => residualRiskAssessment5Touched;
            private set => residualRiskAssessment5Touched = value;
        }
        public bool ResidualRiskAssessment6Touched
        {
            get => residualRiskAssessment6Touched;
            private set => residualRiskAssessment6Touched = value;
        }
        public bool ResidualRiskAssessment7Touched
        {
            get => residualRiskAssessment7Touched;
            private set => residualRiskAssessment7Touched = value;
        }
        public bool ResidualRiskAssessment8Touched
        {
            get => residualRiskAssessment8Touched;
            private set => residualRiskAssessment8Touched = value;
        }

        /// <summary>
        /// Binds the control to a new group of entities. The list must have a first element, since
        /// it is indexed directly, and that element must be a Consequence or Hazard, or an
        /// exception is thrown. Both checks run before anything is stored, so a failed call keeps
        /// the previous entities, case file and layout. The list is kept by reference, not copied.
        /// </summary>
        public void SetEntities(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities, Tordaza.BowTieXP.Data.IBowTieList list)
        {
            if (!Tordaza.BowTieXP.Data.Entity.AreOfSameEntityType(entities))
                throw new System.ArgumentException("Entities not all of same type.");

            if (entities[0] is Tordaza.BowTieXP.Data.Consequence ||
                entities[0] is Tordaza.BowTieXP.Data.Hazard)
            {
                this.entities = entities;
                // Matrices, captions, colours and custom colours all come from the first entity's
                // case file; the case files of the other entities are not consulted.
                this.caseFile = entities[0].OwningBowTieCaseFile;
            }
            else
            {
                throw new System.ApplicationException("Invalid RiskAssessments type: ");
            }

            // Rows are laid out and captions set before LoadFromEntities. The load's setters
            // refresh colours and codes from caseFile, which is assigned just above.
            this.ArrangeRows(entities[0]);
            this.SetCaptions(entities[0]);
            this.LoadFromEntities();
        }

        /// <summary>
        /// Stacks the visible rows from the top without gaps and moves Clear All below the last
        /// one. LayoutRow advances y only for visible rows. A hidden row is therefore placed at the
        /// same height as the row after it, but stays invisible.
        /// </summary>
        private void ArrangeRows(Tordaza.BowTieXP.Data.Entity entity)
        {
            bool has1,
                has2,
                has3,
                has4,
                has5,
                has6,
                has7,
                has8;

            this.GetMatrixAvailability(entity.OwningBowTieCaseFile, out has1, out has2, out has3, out has4, out has5, out has6, out has7, out has8);
            // Row spacing is the current gap between the first two matrix labels. With the
            // designer positions, 40 and 61, y starts at 40 and rowHeight is 21 before any DPI
            // scaling. If only matrices 1, 2 and 4 are named, those rows land at 40, 61 and 82,
            // rows 3 and 5 to 8 add nothing, and Clear All moves to 103 instead of its designer
            // 208.
            int y = this.matrix1Label.Location.Y,
                rowHeight = this.matrix2Label.Location.Y - this.matrix1Label.Location.Y;

            y += this.LayoutRow(has1, y, rowHeight, this.matrix1Label, this.selectRisk1Button, this.risk1TextBox, this.residualRisk1TextBox, this.selectResidualRisk1Button, this.residualRisk1CodeLabel, this.risk1CodeLabel);
            y += this.LayoutRow(has2, y, rowHeight, this.matrix2Label, this.selectRisk2Button, this.risk2TextBox, this.residualRisk2TextBox, this.selectResidualRisk2Button, this.residualRisk2CodeLabel, this.risk2CodeLabel);
            y += this.LayoutRow(has3, y, rowHeight, this.matrix3Label, this.selectRisk3Button, this.risk3TextBox, this.residualRisk3TextBox, this.selectResidualRisk3Button, this.residualRisk3CodeLabel, this.risk3CodeLabel);
            y += this.LayoutRow(has4, y, rowHeight, this.matrix4Label, this.selectRisk4Button, this.risk4TextBox, this.residualRisk4TextBox, this.selectResidualRisk4Button, this.residualRisk4CodeLabel, this.risk4CodeLabel);
            y += this.LayoutRow(has5, y, rowHeight, this.matrix5Label, this.selectRisk5Button, this.risk5TextBox, this.residualRisk5TextBox, this.selectResidualRisk5Button, this.residualRisk5CodeLabel, this.risk5CodeLabel);
            y += this.LayoutRow(has6, y, rowHeight, this.matrix6Label, this.selectRisk6Button, this.risk6TextBox, this.residualRisk6TextBox, this.selectResidualRisk6Button, this.residualRisk6CodeLabel, this.risk6CodeLabel);
            y += this.LayoutRow(has7, y, rowHeight, this.matrix7Label, this.selectRisk7Button, this.risk7TextBox, this.residualRisk7TextBox, this.selectResidualRisk7Button, this.residualRisk7CodeLabel, this.risk7CodeLabel);
            y += this.LayoutRow(has8, y, rowHeight, this.matrix8Label, this.selectRisk8Button, this.risk8TextBox, this.residualRisk8TextBox, this.selectResidualRisk8Button, this.residualRisk8CodeLabel, this.risk8CodeLabel);

            // Only the vertical position of Clear All changes; its X stays where the designer or
            // scaling put it.
            this.clearAllButton.Location = new System.Drawing.Point(this.clearAllButton.Location.X, y);
        }

        /// <summary>
        /// Reports, for each of the eight matrices, whether its name has at least one character. A
        /// null case file gives false for all eight. ArrangeRows and SetReadOnly both use this
        /// test, so they treat the same rows as available.
        /// </summary>
        private void GetMatrixAvailability(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, out bool matrix1, out bool matrix2, out bool matrix3, out bool matrix4, out bool matrix5, out bool matrix6, out bool matrix7, out bool matrix8)
        {
            matrix1 = caseFile != null ? caseFile.RiskMatrix1.MatrixName.Length > 0 : false;
            matrix2 = caseFile != null ? caseFile.RiskMatrix2.MatrixName.Length > 0 : false;
            matrix3 = caseFile != null ? caseFile.RiskMatrix3.MatrixName.Length > 0 : false;
            matrix4 = caseFile != null ? caseFile.RiskMatrix4.MatrixName.Length > 0 : false;
            matrix5 = caseFile != null ? caseFile.RiskMatrix5.MatrixName.Length > 0 : false;
            matrix6 = caseFile != null ? caseFile.RiskMatrix6.MatrixName.Length > 0 : false;
            matrix7 = caseFile != null ? caseFile.RiskMatrix7.MatrixName.Length > 0 : false;
            matrix8 = caseFile != null ? caseFile.RiskMatrix8.MatrixName.Length > 0 : false;
        }

        /// <summary>
        /// Moves the seven controls of one row to height y, keeping each control's X, and shows or
        /// hides them together. It enables the two selector buttons only when the row is visible
        /// and the control is not read-only. It returns the amount to add to y: rowHeight for a
        /// visible row and 0 for a hidden one. Code labels are not disabled here; their click
        /// handlers check readOnly themselves.
        /// </summary>
        private int LayoutRow(bool visible, int y, int rowHeight, System.Windows.Forms.Control nameLabel, System.Windows.Forms.Control initialButton, System.Windows.Forms.Control initialTextBox, System.Windows.Forms.Control residualTextBox, System.Windows.Forms.Control residualButton, System.Windows.Forms.Control residualCodeLabel, System.Windows.Forms.Control initialCodeLabel)
        {
            nameLabel.Visible = visible;
            nameLabel.Location = new System.Drawing.Point(nameLabel.Location.X, y);

            initialButton.Visible = visible;
            initialButton.Enabled = !this.readOnly & visible;
            initialButton.Location = new System.Drawing.Point(initialButton.Location.X, y);

            initialTextBox.Visible = visible;
            initialTextBox.Location = new System.Drawing.Point(initialTextBox.Location.X, y);
            residualTextBox.Visible = visible;
            residualTextBox.Location = new System.Drawing.Point(residualTextBox.Location.X, y);
            residualButton.Visible = visible;
            residualButton.Enabled = !this.readOnly & visible;
            residualButton.Location = new System.Drawing.Point(residualButton.Location.X, y);
            residualCodeLabel.Visible = visible;
            residualCodeLabel.Location = new System.Drawing.Point(residualCodeLabel.Location.X, y);
            initialCodeLabel.Visible = visible;
            initialCodeLabel.Location = new System.Drawing.Point(initialCodeLabel.Location.X, y);

            if (visible)
                return rowHeight;
            else
                return 0;
        }

        /// <summary>
        /// Replaces the designer's placeholder texts. The column headers come from the entity's
        /// descriptions of its Initial and Residual properties, so they can differ between entity
        /// types. Each row label takes its matrix's name, and the Clear All caption comes from
        /// UiText.
        /// </summary>
        private void SetCaptions(Tordaza.BowTieXP.Data.Entity entity)
        {
            this.initialHeaderLabel.Text = entity.GetPropertyDescription(Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Initial);
            this.residualHeaderLabel.Text = entity.GetPropertyDescription(Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Residual);
            this.matrix1Label.Text = entity.OwningBowTieCaseFile.RiskMatrix1.MatrixName;
            this.matrix2Label.Text = entity.OwningBowTieCaseFile.RiskMatrix2.MatrixName;
            this.matrix3Label.Text = entity.OwningBowTieCaseFile.RiskMatrix3.MatrixName;
            this.matrix4Label.Text = entity.OwningBowTieCaseFile.RiskMatrix4.MatrixName;
            this.matrix5Label.Text = entity.OwningBowTieCaseFile.RiskMatrix5.MatrixName;
            this.matrix6Label.Text = entity.OwningBowTieCaseFile.RiskMatrix6.MatrixName;
            this.matrix7Label.Text = entity.OwningBowTieCaseFile.RiskMatrix7.MatrixName;
            this.matrix8Label.Text = entity.OwningBowTieCaseFile.RiskMatrix8.MatrixName;
            this.clearAllButton.Text = UiText.RiskAssessmentsControl_ClearAll;
        }

        /// <summary>
        /// Fills all sixteen fields from the entities with notifications off, then marks every
        /// field untouched and turns notifications back on. When a property is absent from the
        /// common values, Find returns null; the field is then set empty and its code label shows
        /// the multiple-values marker. Without entities, the method only clears the controls.
        /// </summary>
        public void LoadFromEntities()
        {
            // Switched off first, so the setters below raise no events and skip the empty-value
            // clause of their change test. A field whose text already equals the loaded value is
            // then not rewritten at all.
            this.notifyChanges = false;
            if (this.entities != null)
            {
                // Built once per load; a resource text X yields <X>. It goes into code labels
                // only, never into the text boxes, so the raw value of such a field stays empty.
                string multipleValues = "<" + UiText.RiskAssessmentsControl_MultipleValues + ">";

                Tordaza.BowTieXP.Data.EntityPropertyInfo[] commonValues = Tordaza.BowTieXP.Data.Entity.GetCommonEntityPropertyValues(this.entities);
                Tordaza.BowTieXP.Data.EntityPropertyInfo info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment1);

                // A shared value is applied through the property so that colours, codes and
                // tooltips update. The cast requires PropertyValue to be a string or null.
                this.RiskAssessment1 = (info != null) ? (string)info.PropertyValue : "";
                // Written after the assignment because the setter's refresh rewrites code labels.
                if (info == null)
                    this.risk1CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment2);
                this.RiskAssessment2 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk2CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment3);
                this.RiskAssessment3 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk3CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment4);
                this.RiskAssessment4 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk4CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment5);
                this.RiskAssessment5 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk5CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment6);
                this.RiskAssessment6 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk6CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment7);
                this.RiskAssessment7 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk7CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Assessment8);
                this.RiskAssessment8 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.risk8CodeLabel.Text = multipleValues;

                // Residual values are read the same way, from the ResidualAssessment properties.
                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment1);
                this.ResidualRiskAssessment1 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk1CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment2);
                this.ResidualRiskAssessment2 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk2CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment3);
                this.ResidualRiskAssessment3 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk3CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment4);
                this.ResidualRiskAssessment4 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk4CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment5);
                this.ResidualRiskAssessment5 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk5CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment6);
                this.ResidualRiskAssessment6 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk6CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment7);
                this.ResidualRiskAssessment7 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk7CodeLabel.Text = multipleValues;

                info = Tordaza.BowTieXP.Data.EntityPropertyInfo.Find(commonValues, Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.ResidualAssessment8);
                this.ResidualRiskAssessment8 = (info != null) ? (string)info.PropertyValue : "";
                if (info == null)
                    this.residualRisk8CodeLabel.Text = multipleValues;
            }
            else
            {
                // With no entities, the controls are cleared directly and no setter runs.
                this.ClearControls();
            }

            // The flags are reset only after all the loads above, because each setter marks the
            // field it wrote. A freshly loaded control thus reports no field as touched.
            this.RiskAssessment1Touched = false;
            this.RiskAssessment2Touched = false;
            this.RiskAssessment3Touched = false;
            this.RiskAssessment4Touched = false;
            this.RiskAssessment5Touched = false;
            this.RiskAssessment6Touched = false;
            this.RiskAssessment7Touched = false;
            this.RiskAssessment8Touched = false;
            this.ResidualRiskAssessment1Touched = false;
            this.ResidualRiskAssessment2Touched = false;
            this.ResidualRiskAssessment3Touched = false;
            this.ResidualRiskAssessment4Touched = false;
            this.ResidualRiskAssessment5Touched = false;
            this.ResidualRiskAssessment6Touched = false;
            this.ResidualRiskAssessment7Touched = false;
            this.ResidualRiskAssessment8Touched = false;
            // Turned back on last, so notifications resume only after every field and flag is
            // settled.
            this.notifyChanges = true;
        }

        /// <summary>
        /// Detaches the control from its entities and case file and blanks every text box and code
        /// label. Layout, captions, selector visibility and the Touched flags are left as they are,
        /// and no event is raised.
        /// </summary>
        public void ClearEntities()
        {
            this.entities = null;
            this.caseFile = null;
            this.ClearControls();
        }

        /// <summary>
        /// Resets all sixteen text boxes and all sixteen code labels, hidden rows included. It
        /// writes each control directly, so no setter, flag or event is involved.
        /// </summary>
        private void ClearControls()
        {
            this.ClearControl(this.risk1TextBox);
            this.ClearControl(this.residualRisk1TextBox);
            this.ClearControl(this.risk2TextBox);
            this.ClearControl(this.residualRisk2TextBox);
            this.ClearControl(this.risk3TextBox);
            this.ClearControl(this.residualRisk3TextBox);
            this.ClearControl(this.risk4TextBox);
            this.ClearControl(this.residualRisk4TextBox);
            this.ClearControl(this.risk5TextBox);
            this.ClearControl(this.residualRisk5TextBox);
            this.ClearControl(this.risk6TextBox);
            this.ClearControl(this.residualRisk6TextBox);
            this.ClearControl(this.risk7TextBox);
            this.ClearControl(this.residualRisk7TextBox);
            this.ClearControl(this.risk8TextBox);
            this.ClearControl(this.residualRisk8TextBox);
            this.ClearControl(this.risk1CodeLabel);
            this.ClearControl(this.residualRisk1CodeLabel);
            this.ClearControl(this.risk2CodeLabel);
            this.ClearControl(this.residualRisk2CodeLabel);
            this.ClearControl(this.risk3CodeLabel);
            this.ClearControl(this.residualRisk3CodeLabel);
            this.ClearControl(this.risk4CodeLabel);
            this.ClearControl(this.residualRisk4CodeLabel);
            this.ClearControl(this.risk5CodeLabel);
            this.ClearControl(this.residualRisk5CodeLabel);
            this.ClearControl(this.risk6CodeLabel);
            this.ClearControl(this.residualRisk6CodeLabel);
            this.ClearControl(this.risk7CodeLabel);
            this.ClearControl(this.residualRisk7CodeLabel);
            this.ClearControl(this.risk8CodeLabel);
            this.ClearControl(this.residualRisk8CodeLabel);
        }

        /// <summary>
        /// Empties the text and sets BackColor to Color.Empty, so the control returns to its
        /// inherited or default background. It also restores the system text colour and blanks the
        /// control's tooltip.
        /// </summary>
        private void ClearControl(System.Windows.Forms.Control control)
        {
            control.Text = "";
            control.BackColor = System.Drawing.Color.Empty;
            control.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolTip.SetToolTip(control, "");
        }

        /// <summary>
        /// Recomputes colours, code labels and tooltips of every row from the current values,
        /// whichever field changed. Without entities it clears all controls instead. That also
        /// empties a value just assigned through a setter, so a value set before SetEntities does
        /// not stay.
        /// </summary>
        private void RefreshDisplay()
        {
            if (this.entities == null)
                this.ClearControls();
            else {
                this.UpdateColors();
                this.UpdateCodes();
                this.UpdateToolTips();
            }
        }

        /// <summary>
        /// Asks each row's matrix for the back and fore colours of the row's initial value, then of
        /// its residual value. Both colours are applied to the field's text box and code label.
        /// Initial and residual values of row N both use RiskMatrixN. The method returns early
        /// without entities, which is also when caseFile is null.
        /// </summary>
        private void UpdateColors()
        {
            if (this.entities == null)
                return;
            Color backColor, foreColor;

            this.caseFile.RiskMatrix1.GetRiskAssessmentColors(this.RiskAssessment1, out backColor, out foreColor);

            this.risk1TextBox.BackColor = backColor;
            this.risk1TextBox.ForeColor = foreColor;
            this.risk1CodeLabel.BackColor = backColor;
            this.risk1CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix2.GetRiskAssessmentColors(this.RiskAssessment2, out backColor, out foreColor);

            this.risk2TextBox.BackColor = backColor;
            this.risk2TextBox.ForeColor = foreColor;
            this.risk2CodeLabel.BackColor = backColor;
            this.risk2CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix3.GetRiskAssessmentColors(this.RiskAssessment3, out backColor, out foreColor);

            this.risk3TextBox.BackColor = backColor;
            this.risk3TextBox.ForeColor = foreColor;
            this.risk3CodeLabel.BackColor = backColor;
            this.risk3CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix4.GetRiskAssessmentColors(this.RiskAssessment4, out backColor, out foreColor);

            this.risk4TextBox.BackColor = backColor;
            this.risk4TextBox.ForeColor = foreColor;
            this.risk4CodeLabel.BackColor = backColor;
            this.risk4CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix5.GetRiskAssessmentColors(this.RiskAssessment5, out backColor, out foreColor);

            this.risk5TextBox.BackColor = backColor;
            this.risk5TextBox.ForeColor = foreColor;
            this.risk5CodeLabel.BackColor = backColor;
            this.risk5CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix6.GetRiskAssessmentColors(this.RiskAssessment6, out backColor, out foreColor);

            this.risk6TextBox.BackColor = backColor;
            this.risk6TextBox.ForeColor = foreColor;
            this.risk6CodeLabel.BackColor = backColor;
            this.risk6CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix7.GetRiskAssessmentColors(this.RiskAssessment7, out backColor, out foreColor);

            this.risk7TextBox.BackColor = backColor;
            this.risk7TextBox.ForeColor = foreColor;
            this.risk7CodeLabel.BackColor = backColor;
            this.risk7CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix8.GetRiskAssessmentColors(this.RiskAssessment8, out backColor, out foreColor);

            this.risk8TextBox.BackColor = backColor;
            this.risk8TextBox.ForeColor = foreColor;
            this.risk8CodeLabel.BackColor = backColor;
            this.risk8CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix1.GetRiskAssessmentColors(this.ResidualRiskAssessment1, out backColor, out foreColor);

            this.residualRisk1TextBox.BackColor = backColor;
            this.residualRisk1TextBox.ForeColor = foreColor;
            this.residualRisk1CodeLabel.BackColor = backColor;
            this.residualRisk1CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix2.GetRiskAssessmentColors(this.ResidualRiskAssessment2, out backColor, out foreColor);

            this.residualRisk2TextBox.BackColor = backColor;
            this.residualRisk2TextBox.ForeColor = foreColor;
            this.residualRisk2CodeLabel.BackColor = backColor;
            this.residualRisk2CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix3.GetRiskAssessmentColors(this.ResidualRiskAssessment3, out backColor, out foreColor);

            this.residualRisk3TextBox.BackColor = backColor;
            this.residualRisk3TextBox.ForeColor = foreColor;
            this.residualRisk3CodeLabel.BackColor = backColor;
            this.residualRisk3CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix4.GetRiskAssessmentColors(this.ResidualRiskAssessment4, out backColor, out foreColor);

            this.residualRisk4TextBox.BackColor = backColor;
            this.residualRisk4TextBox.ForeColor = foreColor;
            this.residualRisk4CodeLabel.BackColor = backColor;
            this.residualRisk4CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix5.GetRiskAssessmentColors(this.ResidualRiskAssessment5, out backColor, out foreColor);

            this.residualRisk5TextBox.BackColor = backColor;
            this.residualRisk5TextBox.ForeColor = foreColor;
            this.residualRisk5CodeLabel.BackColor = backColor;
            this.residualRisk5CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix6.GetRiskAssessmentColors(this.ResidualRiskAssessment6, out backColor, out foreColor);

            this.residualRisk6TextBox.BackColor = backColor;
            this.residualRisk6TextBox.ForeColor = foreColor;
            this.residualRisk6CodeLabel.BackColor = backColor;
            this.residualRisk6CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix7.GetRiskAssessmentColors(this.ResidualRiskAssessment7, out backColor, out foreColor);

            this.residualRisk7TextBox.BackColor = backColor;
            this.residualRisk7TextBox.ForeColor = foreColor;
            this.residualRisk7CodeLabel.BackColor = backColor;
            this.residualRisk7CodeLabel.ForeColor = foreColor;
            this.caseFile.RiskMatrix8.GetRiskAssessmentColors(this.ResidualRiskAssessment8, out backColor, out foreColor);

            this.residualRisk8TextBox.BackColor = backColor;
            this.residualRisk8TextBox.ForeColor = foreColor;
            this.residualRisk8CodeLabel.BackColor = backColor;
            this.residualRisk8CodeLabel.ForeColor = foreColor;
        }

        /// <summary>
        /// Writes the display code of each field into its code label. A label is rewritten when the
        /// code is non-empty, or when it is empty and the field is touched. An untouched field with
        /// an empty code keeps its label text as it is, such as the multiple-values marker set by
        /// LoadFromEntities.
        /// </summary>
        private void UpdateCodes()
        {
            string code = "";

            if (this.entities == null)
                return;
            // Initial codes are wrapped, so a code X shows as [X^]. An empty code is written as an
            // empty string without brackets.
            code = this.caseFile.RiskMatrix1.GetAssessmentDisplayCode(this.RiskAssessment1);
            // When the second clause is reached, code is already known to be empty, so the test
            // amounts to: code non-empty, or field touched.
            if (code != "" || (code == "" && this.RiskAssessment1Touched))
                this.risk1CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix2.GetAssessmentDisplayCode(this.RiskAssessment2);
            if (code != "" || (code == "" && this.RiskAssessment2Touched))
                this.risk2CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix3.GetAssessmentDisplayCode(this.RiskAssessment3);
            if (code != "" || (code == "" && this.RiskAssessment3Touched))
                this.risk3CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix4.GetAssessmentDisplayCode(this.RiskAssessment4);
            if (code != "" || (code == "" && this.RiskAssessment4Touched))
                this.risk4CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix5.GetAssessmentDisplayCode(this.RiskAssessment5);
            if (code != "" || (code == "" && this.RiskAssessment5Touched))
                this.risk5CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix6.GetAssessmentDisplayCode(this.RiskAssessment6);
            if (code != "" || (code == "" && this.RiskAssessment6Touched))
                this.risk6CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix7.GetAssessmentDisplayCode(this.RiskAssessment7);
            if (code != "" || (code == "" && this.RiskAssessment7Touched))
                this.risk7CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            code = this.caseFile.RiskMatrix8.GetAssessmentDisplayCode(this.RiskAssessment8);
            if (code != "" || (code == "" && this.RiskAssessment8Touched))
                this.risk8CodeLabel.Text = (code == "") ? code : "[" + code + "^]";

            // Residual labels follow the same rule but receive the code without brackets.
            code = this.caseFile.RiskMatrix1.GetAssessmentDisplayCode(this.ResidualRiskAssessment1);
            if (code != "" || (code == "" && this.ResidualRiskAssessment1Touched))
                this.residualRisk1CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix2.GetAssessmentDisplayCode(this.ResidualRiskAssessment2);
            if (code != "" || (code == "" && this.ResidualRiskAssessment2Touched))
                this.residualRisk2CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix3.GetAssessmentDisplayCode(this.ResidualRiskAssessment3);
            if (code != "" || (code == "" && this.ResidualRiskAssessment3Touched))
                this.residualRisk3CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix4.GetAssessmentDisplayCode(this.ResidualRiskAssessment4);
            if (code != "" || (code == "" && this.ResidualRiskAssessment4Touched))
                this.residualRisk4CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix5.GetAssessmentDisplayCode(this.ResidualRiskAssessment5);
            if (code != "" || (code == "" && this.ResidualRiskAssessment5Touched))
                this.residualRisk5CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix6.GetAssessmentDisplayCode(this.ResidualRiskAssessment6);
            if (code != "" || (code == "" && this.ResidualRiskAssessment6Touched))
                this.residualRisk6CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix7.GetAssessmentDisplayCode(this.ResidualRiskAssessment7);
            if (code != "" || (code == "" && this.ResidualRiskAssessment7Touched))
                this.residualRisk7CodeLabel.Text = code;

            code = this.caseFile.RiskMatrix8.GetAssessmentDisplayCode(this.ResidualRiskAssessment8);
            if (code != "" || (code == "" && this.ResidualRiskAssessment8Touched))
                this.residualRisk8CodeLabel.Text = code;
        }

        /// <summary>
        /// Attaches to each code label the matrix's description of that field's value. The labels
        /// are the controls in front and the ones the user clicks. Without entities nothing
        /// changes, and ClearControls is what blanks the tooltips.
        /// </summary>
        private void UpdateToolTips()
        {
            if (this.entities != null)
            {
                this.toolTip.SetToolTip(this.risk1CodeLabel, this.caseFile.RiskMatrix1.GetRiskAssessmentDescription(this.RiskAssessment1));
                this.toolTip.SetToolTip(this.risk2CodeLabel, this.caseFile.RiskMatrix2.GetRiskAssessmentDescription(this.RiskAssessment2));
                this.toolTip.SetToolTip(this.risk3CodeLabel, this.caseFile.RiskMatrix3.GetRiskAssessmentDescription(this.RiskAssessment3));
                this.toolTip.SetToolTip(this.risk4CodeLabel, this.caseFile.RiskMatrix4.GetRiskAssessmentDescription(this.RiskAssessment4));
                this.toolTip.SetToolTip(this.risk5CodeLabel, this.caseFile.RiskMatrix5.GetRiskAssessmentDescription(this.RiskAssessment5));
                this.toolTip.SetToolTip(this.risk6CodeLabel, this.caseFile.RiskMatrix6.GetRiskAssessmentDescription(this.RiskAssessment6));
                this.toolTip.SetToolTip(this.risk7CodeLabel, this.caseFile.RiskMatrix7.GetRiskAssessmentDescription(this.RiskAssessment7));
                this.toolTip.SetToolTip(this.risk8CodeLabel, this.caseFile.RiskMatrix8.GetRiskAssessmentDescription(this.RiskAssessment8));

                this.toolTip.SetToolTip(this.residualRisk1CodeLabel, this.caseFile.RiskMatrix1.GetRiskAssessmentDescription(this.ResidualRiskAssessment1));
                this.toolTip.SetToolTip(this.residualRisk2CodeLabel, this.caseFile.RiskMatrix2.GetRiskAssessmentDescription(this.ResidualRiskAssessment2));
                this.toolTip.SetToolTip(this.residualRisk3CodeLabel, this.caseFile.RiskMatrix3.GetRiskAssessmentDescription(this.ResidualRiskAssessment3));
                this.toolTip.SetToolTip(this.residualRisk4CodeLabel, this.caseFile.RiskMatrix4.GetRiskAssessmentDescription(this.ResidualRiskAssessment4));
                this.toolTip.SetToolTip(this.residualRisk5CodeLabel, this.caseFile.RiskMatrix5.GetRiskAssessmentDescription(this.ResidualRiskAssessment5));
                this.toolTip.SetToolTip(this.residualRisk6CodeLabel, this.caseFile.RiskMatrix6.GetRiskAssessmentDescription(this.ResidualRiskAssessment6));
                this.toolTip.SetToolTip(this.residualRisk7CodeLabel, this.caseFile.RiskMatrix7.GetRiskAssessmentDescription(this.ResidualRiskAssessment7));
                this.toolTip.SetToolTip(this.residualRisk8CodeLabel, this.caseFile.RiskMatrix8.GetRiskAssessmentDescription(this.ResidualRiskAssessment8));
            }
        }

        /// <summary>
        /// Asks for OK/Cancel confirmation, then empties all sixteen fields and raises
        /// AssessmentChanged once. Notifications are switched off and every field is marked touched
        /// first. A handler reading the Touched flags therefore sees all sixteen as edited, with
        /// empty text as their new value. ClearControls writes the controls directly, so no
        /// per-field setter or event runs.
        /// </summary>
        private void ClearAllButton_Click(object sender, System.EventArgs e)
        {
            if (this.entities == null)
                return;
            // The message takes the Initial description as argument {0} and the Residual
            // description as argument {1}, in that order.
            string message = System.String.Format(UiText.ClearAll0And1RiskAssessments,
                this.entities[0].GetPropertyDescription(
                    Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Initial),
                this.entities[0].GetPropertyDescription(
                    Tordaza.BowTieXP.Data.VulnerableSystemDataProperties.Residual));

            System.Windows.Forms.DialogResult result =
                System.Windows.Forms.MessageBox.Show(message,
                    UiText.RiskAssessmentsControl_Confirmation,
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
            // Any result other than OK leaves every field and flag unchanged, including closing
            // the box, which gives Cancel.
            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            this.notifyChanges = false;

            // Rows whose matrix is hidden are marked too, since ClearControls also blanks them.
            this.RiskAssessment1Touched = true;
            this.RiskAssessment2Touched = true;
            this.RiskAssessment3Touched = true;
            this.RiskAssessment4Touched = true;
            this.RiskAssessment5Touched = true;
            this.RiskAssessment6Touched = true;
            this.RiskAssessment7Touched = true;
            this.RiskAssessment8Touched = true;
            this.ResidualRiskAssessment1Touched = true;
            this.ResidualRiskAssessment2Touched = true;
            this.ResidualRiskAssessment3Touched = true;
            this.ResidualRiskAssessment4Touched = true;
            this.ResidualRiskAssessment5Touched = true;
            this.ResidualRiskAssessment6Touched = true;
            this.ResidualRiskAssessment7Touched = true;
            this.ResidualRiskAssessment8Touched = true;

            this.ClearControls();

            // Notifications are back on just before the single event. The earlier entities check
            // guarantees that OnAssessmentChanged passes its guards.
            this.notifyChanges = true;
            this.OnAssessmentChanged();
        }

        /// <summary>
        /// Opens the matrix picker modally, owned by this control, preset with matrix 1, the
        /// current initial value of row 1 and the case file's custom colours. On OK the picked code
        /// goes through the RiskAssessment1 setter, which refreshes the display and raises the
        /// event when the code differs. Cancel leaves the value alone.
        /// </summary>
        private void SelectRisk1Button_Click(object sender, System.EventArgs e)
        {
            // The using block disposes the form only after the picked code and the colours have
            // been read back from it.
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix1;
                form.SelectedCellCode = this.RiskAssessment1;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment1 = form.SelectedCellCode;
                    // The setter has already refreshed if it wrote. This call also refreshes when
                    // OK returns an unchanged code.
                    this.RefreshDisplay();
                }

                // Custom colours are copied back to the case file whatever the dialog result.
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        /// <summary>
        /// The handlers for rows 2 to 8 repeat this pattern with their own matrix and property.
        /// </summary>
        private void SelectRisk2Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix2;
                form.SelectedCellCode = this.RiskAssessment2;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment2 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk3Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix3;
                form.SelectedCellCode = this.RiskAssessment3;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment3 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk4Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix4;
                form.SelectedCellCode = this.RiskAssessment4;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment4 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk5Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix5;
                form.SelectedCellCode = this.RiskAssessment5;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment5 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk6Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix6;
                form.SelectedCellCode = this.RiskAssessment6;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment6 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk7Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix7;
                form.SelectedCellCode = this.RiskAssessment7;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment7 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectRisk8Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix8;
                form.SelectedCellCode = this.RiskAssessment8;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.RiskAssessment8 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        /// <summary>
        /// Residual selectors preset the picker with the row's residual value but open the same
        /// matrix as the row's initial selector, here RiskMatrix1.
        /// </summary>
        private void SelectResidualRisk1Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix1;
                form.SelectedCellCode = this.ResidualRiskAssessment1;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment1 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk2Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix2;
                form.SelectedCellCode = this.ResidualRiskAssessment2;
                form.CustomColors = this.caseFile.CustomColors;

                var result = form.ShowDialog(this);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment2 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk3Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix3;
                form.SelectedCellCode = this.ResidualRiskAssessment3;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment3 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk4Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix4;
                form.SelectedCellCode = this.ResidualRiskAssessment4;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment4 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk5Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix5;
                form.SelectedCellCode = this.ResidualRiskAssessment5;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment5 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk6Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix6;
                form.SelectedCellCode = this.ResidualRiskAssessment6;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment6 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk7Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix7;
                form.SelectedCellCode = this.ResidualRiskAssessment7;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment7 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }
        private void SelectResidualRisk8Button_Click(object sender, System.EventArgs e)
        {
            using (RiskMatrixForm form = new RiskMatrixForm())
            {
                form.CurrentMatrix = this.caseFile.RiskMatrix8;
                form.SelectedCellCode = this.ResidualRiskAssessment8;
                form.CustomColors = this.caseFile.CustomColors;

                System.Windows.Forms.DialogResult dr = form.ShowDialog(this);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    this.ResidualRiskAssessment8 = form.SelectedCellCode;
                    this.RefreshDisplay();
                }
                this.caseFile.CustomColors = form.CustomColors;
            }
        }

        /// <summary>
        /// SetReadOnly does not disable code labels, so the click handler checks readOnly itself
        /// before opening the same picker as the row's selector button. Labels of hidden rows are
        /// invisible and receive no clicks.
        /// </summary>
        private void Risk1CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk1Button_Click(sender, e);
        }
        private void Risk2CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk2Button_Click(sender, e);
        }
        private void Risk3CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk3Button_Click(sender, e);
        }
        private void Risk4CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk4Button_Click(sender, e);
        }
        private void Risk5CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk5Button_Click(sender, e);
        }
        private void Risk6CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk6Button_Click(sender, e);
        }
        private void Risk7CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk7Button_Click(sender, e);
        }
        private void Risk8CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectRisk8Button_Click(sender, e);
        }
        /// <summary>
        /// Residual code labels forward to the residual selectors under the same read-only check.
        /// </summary>
        private void ResidualRisk1CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk1Button_Click(sender, e);
        }
        private void ResidualRisk2CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk2Button_Click(sender, e);
        }
        private void ResidualRisk3CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk3Button_Click(sender, e);
        }
        private void ResidualRisk4CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk4Button_Click(sender, e);
        }
        private void ResidualRisk5CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk5Button_Click(sender, e);
        }
        private void ResidualRisk6CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk6Button_Click(sender, e);
        }
        private void ResidualRisk7CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk7Button_Click(sender, e);
        }
        private void ResidualRisk8CodeLabel_Click(object sender, EventArgs e)
        {
            if (!this.readOnly)
                this.SelectResidualRisk8Button_Click(sender, e);
        }
        /// <summary>
        /// When called from Dispose rather than a finalizer, disposes the designer container, which
        /// owns the tooltip. The base class then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates every control and places the eight rows 21 pixels apart, starting at y 40. It
        /// sets the placeholder captions that SetCaptions replaces and wires each selector button
        /// and code label to its click handler. The text boxes are read-only, so values change only
        /// through the pickers, Clear All and the properties. Controls added earlier sit in front,
        /// which keeps each code label above its text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RiskAssessmentsControl));
            this.selectRisk6Button = new System.Windows.Forms.Button();
            this.selectResidualRisk6Button = new System.Windows.Forms.Button();
            this.selectRisk5Button = new System.Windows.Forms.Button();
            this.initialHeaderLabel = new System.Windows.Forms.Label();
            this.risk1CodeLabel = new System.Windows.Forms.Label();
            this.selectRisk4Button = new System.Windows.Forms.Button();
            this.residualHeaderLabel = new System.Windows.Forms.Label();
            this.selectResidualRisk5Button = new System.Windows.Forms.Button();
            this.risk5CodeLabel = new System.Windows.Forms.Label();
            this.selectRisk3Button = new System.Windows.Forms.Button();
            this.risk4CodeLabel = new System.Windows.Forms.Label();
            this.selectRisk2Button = new System.Windows.Forms.Button();
            this.selectRisk1Button = new System.Windows.Forms.Button();
            this.matrix6Label = new System.Windows.Forms.Label();
            this.selectResidualRisk4Button = new System.Windows.Forms.Button();
            this.risk3CodeLabel = new System.Windows.Forms.Label();
            this.selectResidualRisk3Button = new System.Windows.Forms.Button();
            this.matrix5Label = new System.Windows.Forms.Label();
            this.selectResidualRisk2Button = new System.Windows.Forms.Button();
            this.residualRisk6CodeLabel = new System.Windows.Forms.Label();
            this.selectResidualRisk1Button = new System.Windows.Forms.Button();
            this.matrix4Label = new System.Windows.Forms.Label();
            this.matrix3Label = new System.Windows.Forms.Label();
            this.residualRisk6TextBox = new System.Windows.Forms.TextBox();
            this.risk2CodeLabel = new System.Windows.Forms.Label();
            this.matrix2Label = new System.Windows.Forms.Label();
            this.matrix1Label = new System.Windows.Forms.Label();
            this.risk5TextBox = new System.Windows.Forms.TextBox();
            this.risk6CodeLabel = new System.Windows.Forms.Label();
            this.risk4TextBox = new System.Windows.Forms.TextBox();
            this.risk3TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk5CodeLabel = new System.Windows.Forms.Label();
            this.risk2TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk2CodeLabel = new System.Windows.Forms.Label();
            this.risk1TextBox = new System.Windows.Forms.TextBox();
            this.risk6TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk3CodeLabel = new System.Windows.Forms.Label();
            this.residualRisk4CodeLabel = new System.Windows.Forms.Label();
            this.residualRisk1CodeLabel = new System.Windows.Forms.Label();
            this.residualRisk1TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk2TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk3TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk4TextBox = new System.Windows.Forms.TextBox();
            this.residualRisk5TextBox = new System.Windows.Forms.TextBox();
            this.clearAllButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.selectRisk7Button = new System.Windows.Forms.Button();
            this.selectResidualRisk7Button = new System.Windows.Forms.Button();
            this.matrix7Label = new System.Windows.Forms.Label();
            this.residualRisk7CodeLabel = new System.Windows.Forms.Label();
            this.residualRisk7TextBox = new System.Windows.Forms.TextBox();
            this.risk7CodeLabel = new System.Windows.Forms.Label();
            this.risk7TextBox = new System.Windows.Forms.TextBox();
            this.selectRisk8Button = new System.Windows.Forms.Button();
            this.selectResidualRisk8Button = new System.Windows.Forms.Button();
            this.matrix8Label = new System.Windows.Forms.Label();
            this.residualRisk8CodeLabel = new System.Windows.Forms.Label();
            this.residualRisk8TextBox = new System.Windows.Forms.TextBox();
            this.risk8CodeLabel = new System.Windows.Forms.Label();
            this.risk8TextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // selectRisk6Button
            // 
            this.selectRisk6Button.FlatAppearance.BorderSize = 0;
            this.selectRisk6Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk6Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk6Button.Image")));
            this.selectRisk6Button.Location = new System.Drawing.Point(215, 147);
            this.selectRisk6Button.Name = "selectRisk6Button";
            this.selectRisk6Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk6Button.TabIndex = 112;
            this.selectRisk6Button.Tag = "try_fix_controls";
            this.selectRisk6Button.Click += new System.EventHandler(this.SelectRisk6Button_Click);
            // 
            // selectResidualRisk6Button
            // 
            this.selectResidualRisk6Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk6Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk6Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk6Button.Image")));
            this.selectResidualRisk6Button.Location = new System.Drawing.Point(465, 147);
            this.selectResidualRisk6Button.Name = "selectResidualRisk6Button";
            this.selectResidualRisk6Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk6Button.TabIndex = 115;
            this.selectResidualRisk6Button.Tag = "try_fix_controls";
            this.selectResidualRisk6Button.Click += new System.EventHandler(this.SelectResidualRisk6Button_Click);
            // 
            // selectRisk5Button
            // 
            this.selectRisk5Button.FlatAppearance.BorderSize = 0;
            this.selectRisk5Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk5Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk5Button.Image")));
            this.selectRisk5Button.Location = new System.Drawing.Point(215, 126);
            this.selectRisk5Button.Name = "selectRisk5Button";
            this.selectRisk5Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk5Button.TabIndex = 106;
            this.selectRisk5Button.Tag = "try_fix_controls";
            this.selectRisk5Button.Click += new System.EventHandler(this.SelectRisk5Button_Click);
            // 
            // initialHeaderLabel
            // 
            this.initialHeaderLabel.Location = new System.Drawing.Point(239, 0);
            this.initialHeaderLabel.Name = "initialHeaderLabel";
            this.initialHeaderLabel.Size = new System.Drawing.Size(110, 38);
            this.initialHeaderLabel.TabIndex = 81;
            this.initialHeaderLabel.Text = "Risk At Causal Factor";
            this.initialHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // risk1CodeLabel
            // 
            this.risk1CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk1CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk1CodeLabel.Location = new System.Drawing.Point(236, 41);
            this.risk1CodeLabel.Name = "risk1CodeLabel";
            this.risk1CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk1CodeLabel.TabIndex = 85;
            this.risk1CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk1CodeLabel.Click += new System.EventHandler(this.Risk1CodeLabel_Click);
            // 
            // selectRisk4Button
            // 
            this.selectRisk4Button.FlatAppearance.BorderSize = 0;
            this.selectRisk4Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk4Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk4Button.Image")));
            this.selectRisk4Button.Location = new System.Drawing.Point(215, 105);
            this.selectRisk4Button.Name = "selectRisk4Button";
            this.selectRisk4Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk4Button.TabIndex = 101;
            this.selectRisk4Button.Tag = "try_fix_controls";
            this.selectRisk4Button.Click += new System.EventHandler(this.SelectRisk4Button_Click);
            // 
            // residualHeaderLabel
            // 
            this.residualHeaderLabel.Location = new System.Drawing.Point(357, 0);
            this.residualHeaderLabel.Name = "residualHeaderLabel";
            this.residualHeaderLabel.Size = new System.Drawing.Size(112, 38);
            this.residualHeaderLabel.TabIndex = 82;
            this.residualHeaderLabel.Text = "Risk After Mitigation";
            this.residualHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectResidualRisk5Button
            // 
            this.selectResidualRisk5Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk5Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk5Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk5Button.Image")));
            this.selectResidualRisk5Button.Location = new System.Drawing.Point(465, 126);
            this.selectResidualRisk5Button.Name = "selectResidualRisk5Button";
            this.selectResidualRisk5Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk5Button.TabIndex = 109;
            this.selectResidualRisk5Button.Tag = "try_fix_controls";
            this.selectResidualRisk5Button.Click += new System.EventHandler(this.SelectResidualRisk5Button_Click);
            // 
            // risk5CodeLabel
            // 
            this.risk5CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk5CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk5CodeLabel.Location = new System.Drawing.Point(236, 125);
            this.risk5CodeLabel.Name = "risk5CodeLabel";
            this.risk5CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk5CodeLabel.TabIndex = 107;
            this.risk5CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk5CodeLabel.Click += new System.EventHandler(this.Risk5CodeLabel_Click);
            // 
            // selectRisk3Button
            // 
            this.selectRisk3Button.FlatAppearance.BorderSize = 0;
            this.selectRisk3Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk3Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk3Button.Image")));
            this.selectRisk3Button.Location = new System.Drawing.Point(215, 84);
            this.selectRisk3Button.Name = "selectRisk3Button";
            this.selectRisk3Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk3Button.TabIndex = 96;
            this.selectRisk3Button.Tag = "try_fix_controls";
            this.selectRisk3Button.Click += new System.EventHandler(this.SelectRisk3Button_Click);
            // 
            // risk4CodeLabel
            // 
            this.risk4CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk4CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk4CodeLabel.Location = new System.Drawing.Point(236, 104);
            this.risk4CodeLabel.Name = "risk4CodeLabel";
            this.risk4CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk4CodeLabel.TabIndex = 102;
            this.risk4CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk4CodeLabel.Click += new System.EventHandler(this.Risk4CodeLabel_Click);
            // 
            // selectRisk2Button
            // 
            this.selectRisk2Button.FlatAppearance.BorderSize = 0;
            this.selectRisk2Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk2Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk2Button.Image")));
            this.selectRisk2Button.Location = new System.Drawing.Point(215, 63);
            this.selectRisk2Button.Name = "selectRisk2Button";
            this.selectRisk2Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk2Button.TabIndex = 91;
            this.selectRisk2Button.Tag = "try_fix_controls";
            this.selectRisk2Button.Click += new System.EventHandler(this.SelectRisk2Button_Click);
            // 
            // selectRisk1Button
            // 
            this.selectRisk1Button.FlatAppearance.BorderSize = 0;
            this.selectRisk1Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk1Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk1Button.Image")));
            this.selectRisk1Button.Location = new System.Drawing.Point(215, 42);
            this.selectRisk1Button.Name = "selectRisk1Button";
            this.selectRisk1Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk1Button.TabIndex = 84;
            this.selectRisk1Button.Tag = "try_fix_controls";
            this.selectRisk1Button.Click += new System.EventHandler(this.SelectRisk1Button_Click);
            // 
            // matrix6Label
            // 
            this.matrix6Label.Location = new System.Drawing.Point(8, 145);
            this.matrix6Label.Name = "matrix6Label";
            this.matrix6Label.Size = new System.Drawing.Size(200, 21);
            this.matrix6Label.TabIndex = 110;
            this.matrix6Label.Text = "Open or Maintained Push or Pull Device";
            this.matrix6Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // selectResidualRisk4Button
            // 
            this.selectResidualRisk4Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk4Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk4Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk4Button.Image")));
            this.selectResidualRisk4Button.Location = new System.Drawing.Point(465, 105);
            this.selectResidualRisk4Button.Name = "selectResidualRisk4Button";
            this.selectResidualRisk4Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk4Button.TabIndex = 104;
            this.selectResidualRisk4Button.Tag = "try_fix_controls";
            this.selectResidualRisk4Button.Click += new System.EventHandler(this.SelectResidualRisk4Button_Click);
            // 
            // risk3CodeLabel
            // 
            this.risk3CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk3CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk3CodeLabel.Location = new System.Drawing.Point(236, 83);
            this.risk3CodeLabel.Name = "risk3CodeLabel";
            this.risk3CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk3CodeLabel.TabIndex = 97;
            this.risk3CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk3CodeLabel.Click += new System.EventHandler(this.Risk3CodeLabel_Click);
            // 
            // selectResidualRisk3Button
            // 
            this.selectResidualRisk3Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk3Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk3Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk3Button.Image")));
            this.selectResidualRisk3Button.Location = new System.Drawing.Point(465, 84);
            this.selectResidualRisk3Button.Name = "selectResidualRisk3Button";
            this.selectResidualRisk3Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk3Button.TabIndex = 99;
            this.selectResidualRisk3Button.Tag = "try_fix_controls";
            this.selectResidualRisk3Button.Click += new System.EventHandler(this.SelectResidualRisk3Button_Click);
            // 
            // matrix5Label
            // 
            this.matrix5Label.Location = new System.Drawing.Point(8, 124);
            this.matrix5Label.Name = "matrix5Label";
            this.matrix5Label.Size = new System.Drawing.Size(200, 21);
            this.matrix5Label.TabIndex = 105;
            this.matrix5Label.Text = "Controlled and Stored Energy and Materials";
            this.matrix5Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // selectResidualRisk2Button
            // 
            this.selectResidualRisk2Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk2Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk2Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk2Button.Image")));
            this.selectResidualRisk2Button.Location = new System.Drawing.Point(465, 63);
            this.selectResidualRisk2Button.Name = "selectResidualRisk2Button";
            this.selectResidualRisk2Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk2Button.TabIndex = 94;
            this.selectResidualRisk2Button.Tag = "try_fix_controls";
            this.selectResidualRisk2Button.Click += new System.EventHandler(this.SelectResidualRisk2Button_Click);
            // 
            // residualRisk6CodeLabel
            // 
            this.residualRisk6CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk6CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk6CodeLabel.Location = new System.Drawing.Point(353, 146);
            this.residualRisk6CodeLabel.Name = "residualRisk6CodeLabel";
            this.residualRisk6CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk6CodeLabel.TabIndex = 114;
            this.residualRisk6CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk6CodeLabel.Click += new System.EventHandler(this.ResidualRisk6CodeLabel_Click);
            // 
            // selectResidualRisk1Button
            // 
            this.selectResidualRisk1Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk1Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk1Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk1Button.Image")));
            this.selectResidualRisk1Button.Location = new System.Drawing.Point(465, 42);
            this.selectResidualRisk1Button.Name = "selectResidualRisk1Button";
            this.selectResidualRisk1Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk1Button.TabIndex = 88;
            this.selectResidualRisk1Button.Tag = "try_fix_controls";
            this.selectResidualRisk1Button.Click += new System.EventHandler(this.SelectResidualRisk1Button_Click);
            // 
            // matrix4Label
            // 
            this.matrix4Label.Location = new System.Drawing.Point(8, 103);
            this.matrix4Label.Name = "matrix4Label";
            this.matrix4Label.Size = new System.Drawing.Size(200, 21);
            this.matrix4Label.TabIndex = 100;
            this.matrix4Label.Text = "Functional Failure";
            this.matrix4Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // matrix3Label
            // 
            this.matrix3Label.Location = new System.Drawing.Point(8, 82);
            this.matrix3Label.Name = "matrix3Label";
            this.matrix3Label.Size = new System.Drawing.Size(200, 21);
            this.matrix3Label.TabIndex = 95;
            this.matrix3Label.Text = "Abnormal -- Write Exposure";
            this.matrix3Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // residualRisk6TextBox
            // 
            this.residualRisk6TextBox.Location = new System.Drawing.Point(353, 146);
            this.residualRisk6TextBox.Name = "residualRisk6TextBox";
            this.residualRisk6TextBox.ReadOnly = true;
            this.residualRisk6TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk6TextBox.TabIndex = 116;
            this.residualRisk6TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk2CodeLabel
            // 
            this.risk2CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk2CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk2CodeLabel.Location = new System.Drawing.Point(236, 62);
            this.risk2CodeLabel.Name = "risk2CodeLabel";
            this.risk2CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk2CodeLabel.TabIndex = 92;
            this.risk2CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk2CodeLabel.Click += new System.EventHandler(this.Risk2CodeLabel_Click);
            // 
            // matrix2Label
            // 
            this.matrix2Label.Location = new System.Drawing.Point(8, 61);
            this.matrix2Label.Name = "matrix2Label";
            this.matrix2Label.Size = new System.Drawing.Size(200, 21);
            this.matrix2Label.TabIndex = 89;
            this.matrix2Label.Text = "Energized Fluid/Gas Release";
            this.matrix2Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // matrix1Label
            // 
            this.matrix1Label.Location = new System.Drawing.Point(8, 40);
            this.matrix1Label.Name = "matrix1Label";
            this.matrix1Label.Size = new System.Drawing.Size(200, 21);
            this.matrix1Label.TabIndex = 83;
            this.matrix1Label.Text = "Unwanted Kinetic Energy Flow";
            this.matrix1Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // risk5TextBox
            // 
            this.risk5TextBox.Location = new System.Drawing.Point(238, 125);
            this.risk5TextBox.Name = "risk5TextBox";
            this.risk5TextBox.ReadOnly = true;
            this.risk5TextBox.Size = new System.Drawing.Size(100, 20);
            this.risk5TextBox.TabIndex = 121;
            this.risk5TextBox.TabStop = false;
            this.risk5TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk6CodeLabel
            // 
            this.risk6CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk6CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk6CodeLabel.Location = new System.Drawing.Point(236, 146);
            this.risk6CodeLabel.Name = "risk6CodeLabel";
            this.risk6CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk6CodeLabel.TabIndex = 113;
            this.risk6CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk6CodeLabel.Click += new System.EventHandler(this.Risk6CodeLabel_Click);
            // 
            // risk4TextBox
            // 
            this.risk4TextBox.Location = new System.Drawing.Point(238, 104);
            this.risk4TextBox.Name = "risk4TextBox";
            this.risk4TextBox.ReadOnly = true;
            this.risk4TextBox.Size = new System.Drawing.Size(100, 20);
            this.risk4TextBox.TabIndex = 120;
            this.risk4TextBox.TabStop = false;
            this.risk4TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk3TextBox
            // 
            this.risk3TextBox.Location = new System.Drawing.Point(238, 83);
            this.risk3TextBox.Name = "risk3TextBox";
            this.risk3TextBox.ReadOnly = true;
            this.risk3TextBox.Size = new System.Drawing.Size(100, 20);
            this.risk3TextBox.TabIndex = 119;
            this.risk3TextBox.TabStop = false;
            this.risk3TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk5CodeLabel
            // 
            this.residualRisk5CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk5CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk5CodeLabel.Location = new System.Drawing.Point(353, 125);
            this.residualRisk5CodeLabel.Name = "residualRisk5CodeLabel";
            this.residualRisk5CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk5CodeLabel.TabIndex = 108;
            this.residualRisk5CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk5CodeLabel.Click += new System.EventHandler(this.ResidualRisk5CodeLabel_Click);
            // 
            // risk2TextBox
            // 
            this.risk2TextBox.Location = new System.Drawing.Point(238, 62);
            this.risk2TextBox.Name = "risk2TextBox";
            this.risk2TextBox.ReadOnly = true;
            this.risk2TextBox.Size = new System.Drawing.Size(100, 20);
            this.risk2TextBox.TabIndex = 118;
            this.risk2TextBox.TabStop = false;
            this.risk2TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk2CodeLabel
            // 
            this.residualRisk2CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk2CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk2CodeLabel.Location = new System.Drawing.Point(353, 62);
            this.residualRisk2CodeLabel.Name = "residualRisk2CodeLabel";
            this.residualRisk2CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk2CodeLabel.TabIndex = 93;
            this.residualRisk2CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk2CodeLabel.Click += new System.EventHandler(this.ResidualRisk2CodeLabel_Click);
            // 
            // risk1TextBox
            // 
            this.risk1TextBox.Location = new System.Drawing.Point(238, 41);
            this.risk1TextBox.Name = "risk1TextBox";
            this.risk1TextBox.ReadOnly = true;
            this.risk1TextBox.Size = new System.Drawing.Size(100, 20);
            this.risk1TextBox.TabIndex = 90;
            this.risk1TextBox.TabStop = false;
            this.risk1TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk6TextBox
            // 
            this.risk6TextBox.Location = new System.Drawing.Point(238, 146);
            this.risk6TextBox.Name = "risk6TextBox";
            this.risk6TextBox.ReadOnly = true;
            this.risk6TextBox.Size = new System.Drawing.Size(90, 20);
            this.risk6TextBox.TabIndex = 117;
            this.risk6TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk3CodeLabel
            // 
            this.residualRisk3CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk3CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk3CodeLabel.Location = new System.Drawing.Point(353, 83);
            this.residualRisk3CodeLabel.Name = "residualRisk3CodeLabel";
            this.residualRisk3CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk3CodeLabel.TabIndex = 98;
            this.residualRisk3CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk3CodeLabel.Click += new System.EventHandler(this.ResidualRisk3CodeLabel_Click);
            // 
            // residualRisk4CodeLabel
            // 
            this.residualRisk4CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk4CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk4CodeLabel.Location = new System.Drawing.Point(353, 104);
            this.residualRisk4CodeLabel.Name = "residualRisk4CodeLabel";
            this.residualRisk4CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk4CodeLabel.TabIndex = 103;
            this.residualRisk4CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk4CodeLabel.Click += new System.EventHandler(this.ResidualRisk4CodeLabel_Click);
            // 
            // residualRisk1CodeLabel
            // 
            this.residualRisk1CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk1CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk1CodeLabel.Location = new System.Drawing.Point(353, 41);
            this.residualRisk1CodeLabel.Name = "residualRisk1CodeLabel";
            this.residualRisk1CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk1CodeLabel.TabIndex = 86;
            this.residualRisk1CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk1CodeLabel.Click += new System.EventHandler(this.ResidualRisk1CodeLabel_Click);
            // 
            // residualRisk1TextBox
            // 
            this.residualRisk1TextBox.Location = new System.Drawing.Point(353, 41);
            this.residualRisk1TextBox.Name = "residualRisk1TextBox";
            this.residualRisk1TextBox.ReadOnly = true;
            this.residualRisk1TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk1TextBox.TabIndex = 87;
            this.residualRisk1TextBox.TabStop = false;
            this.residualRisk1TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk2TextBox
            // 
            this.residualRisk2TextBox.Location = new System.Drawing.Point(353, 62);
            this.residualRisk2TextBox.Name = "residualRisk2TextBox";
            this.residualRisk2TextBox.ReadOnly = true;
            this.residualRisk2TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk2TextBox.TabIndex = 122;
            this.residualRisk2TextBox.TabStop = false;
            this.residualRisk2TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk3TextBox
            // 
            this.residualRisk3TextBox.Location = new System.Drawing.Point(353, 83);
            this.residualRisk3TextBox.Name = "residualRisk3TextBox";
            this.residualRisk3TextBox.ReadOnly = true;
            this.residualRisk3TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk3TextBox.TabIndex = 123;
            this.residualRisk3TextBox.TabStop = false;
            this.residualRisk3TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk4TextBox
            // 
            this.residualRisk4TextBox.Location = new System.Drawing.Point(353, 104);
            this.residualRisk4TextBox.Name = "residualRisk4TextBox";
            this.residualRisk4TextBox.ReadOnly = true;
            this.residualRisk4TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk4TextBox.TabIndex = 124;
            this.residualRisk4TextBox.TabStop = false;
            this.residualRisk4TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // residualRisk5TextBox
            // 
            this.residualRisk5TextBox.Location = new System.Drawing.Point(353, 125);
            this.residualRisk5TextBox.Name = "residualRisk5TextBox";
            this.residualRisk5TextBox.ReadOnly = true;
            this.residualRisk5TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk5TextBox.TabIndex = 111;
            this.residualRisk5TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // clearAllButton
            // 
            this.clearAllButton.Location = new System.Drawing.Point(8, 208);
            this.clearAllButton.Name = "clearAllButton";
            this.clearAllButton.Size = new System.Drawing.Size(111, 24);
            this.clearAllButton.TabIndex = 125;
            this.clearAllButton.Text = "Clear All Risk\'s";
            this.clearAllButton.UseVisualStyleBackColor = true;
            this.clearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 100;
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 100;
            this.toolTip.IsBalloon = true;
            this.toolTip.ReshowDelay = 20;
            // 
            // selectRisk7Button
            // 
            this.selectRisk7Button.FlatAppearance.BorderSize = 0;
            this.selectRisk7Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk7Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk7Button.Image")));
            this.selectRisk7Button.Location = new System.Drawing.Point(215, 168);
            this.selectRisk7Button.Name = "selectRisk7Button";
            this.selectRisk7Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk7Button.TabIndex = 127;
            this.selectRisk7Button.Tag = "try_fix_controls";
            this.selectRisk7Button.Click += new System.EventHandler(this.SelectRisk7Button_Click);
            // 
            // selectResidualRisk7Button
            // 
            this.selectResidualRisk7Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk7Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk7Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk7Button.Image")));
            this.selectResidualRisk7Button.Location = new System.Drawing.Point(465, 168);
            this.selectResidualRisk7Button.Name = "selectResidualRisk7Button";
            this.selectResidualRisk7Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk7Button.TabIndex = 130;
            this.selectResidualRisk7Button.Tag = "try_fix_controls";
            this.selectResidualRisk7Button.Click += new System.EventHandler(this.SelectResidualRisk7Button_Click);
            // 
            // matrix7Label
            // 
            this.matrix7Label.Location = new System.Drawing.Point(8, 166);
            this.matrix7Label.Name = "matrix7Label";
            this.matrix7Label.Size = new System.Drawing.Size(200, 21);
            this.matrix7Label.TabIndex = 126;
            this.matrix7Label.Text = "Invalid Process Output Flow";
            this.matrix7Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // residualRisk7CodeLabel
            // 
            this.residualRisk7CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk7CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk7CodeLabel.Location = new System.Drawing.Point(353, 167);
            this.residualRisk7CodeLabel.Name = "residualRisk7CodeLabel";
            this.residualRisk7CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk7CodeLabel.TabIndex = 129;
            this.residualRisk7CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk7CodeLabel.Click += new System.EventHandler(this.ResidualRisk7CodeLabel_Click);
            // 
            // residualRisk7TextBox
            // 
            this.residualRisk7TextBox.Location = new System.Drawing.Point(353, 167);
            this.residualRisk7TextBox.Name = "residualRisk7TextBox";
            this.residualRisk7TextBox.ReadOnly = true;
            this.residualRisk7TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk7TextBox.TabIndex = 131;
            this.residualRisk7TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk7CodeLabel
            // 
            this.risk7CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk7CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk7CodeLabel.Location = new System.Drawing.Point(236, 167);
            this.risk7CodeLabel.Name = "risk7CodeLabel";
            this.risk7CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk7CodeLabel.TabIndex = 128;
            this.risk7CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk7CodeLabel.Click += new System.EventHandler(this.Risk7CodeLabel_Click);
            // 
            // risk7TextBox
            // 
            this.risk7TextBox.Location = new System.Drawing.Point(238, 167);
            this.risk7TextBox.Name = "risk7TextBox";
            this.risk7TextBox.ReadOnly = true;
            this.risk7TextBox.Size = new System.Drawing.Size(90, 20);
            this.risk7TextBox.TabIndex = 132;
            this.risk7TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // selectRisk8Button
            // 
            this.selectRisk8Button.FlatAppearance.BorderSize = 0;
            this.selectRisk8Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectRisk8Button.Image = ((System.Drawing.Image)(resources.GetObject("selectRisk8Button.Image")));
            this.selectRisk8Button.Location = new System.Drawing.Point(215, 189);
            this.selectRisk8Button.Name = "selectRisk8Button";
            this.selectRisk8Button.Size = new System.Drawing.Size(18, 18);
            this.selectRisk8Button.TabIndex = 134;
            this.selectRisk8Button.Tag = "try_fix_controls";
            this.selectRisk8Button.Click += new System.EventHandler(this.SelectRisk8Button_Click);
            // 
            // selectResidualRisk8Button
            // 
            this.selectResidualRisk8Button.FlatAppearance.BorderSize = 0;
            this.selectResidualRisk8Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectResidualRisk8Button.Image = ((System.Drawing.Image)(resources.GetObject("selectResidualRisk8Button.Image")));
            this.selectResidualRisk8Button.Location = new System.Drawing.Point(465, 189);
            this.selectResidualRisk8Button.Name = "selectResidualRisk8Button";
            this.selectResidualRisk8Button.Size = new System.Drawing.Size(18, 18);
            this.selectResidualRisk8Button.TabIndex = 137;
            this.selectResidualRisk8Button.Tag = "try_fix_controls";
            this.selectResidualRisk8Button.Click += new System.EventHandler(this.SelectResidualRisk8Button_Click);
            // 
            // matrix8Label
            // 
            this.matrix8Label.Location = new System.Drawing.Point(8, 187);
            this.matrix8Label.Name = "matrix8Label";
            this.matrix8Label.Size = new System.Drawing.Size(200, 21);
            this.matrix8Label.TabIndex = 133;
            this.matrix8Label.Text = "Suspended Load Drop";
            this.matrix8Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // residualRisk8CodeLabel
            // 
            this.residualRisk8CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.residualRisk8CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.residualRisk8CodeLabel.Location = new System.Drawing.Point(353, 188);
            this.residualRisk8CodeLabel.Name = "residualRisk8CodeLabel";
            this.residualRisk8CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.residualRisk8CodeLabel.TabIndex = 136;
            this.residualRisk8CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.residualRisk8CodeLabel.Click += new System.EventHandler(this.ResidualRisk8CodeLabel_Click);
            // 
            // residualRisk8TextBox
            // 
            this.residualRisk8TextBox.Location = new System.Drawing.Point(353, 188);
            this.residualRisk8TextBox.Name = "residualRisk8TextBox";
            this.residualRisk8TextBox.ReadOnly = true;
            this.residualRisk8TextBox.Size = new System.Drawing.Size(111, 20);
            this.residualRisk8TextBox.TabIndex = 138;
            this.residualRisk8TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // risk8CodeLabel
            // 
            this.risk8CodeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.risk8CodeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.risk8CodeLabel.Location = new System.Drawing.Point(236, 188);
            this.risk8CodeLabel.Name = "risk8CodeLabel";
            this.risk8CodeLabel.Size = new System.Drawing.Size(111, 20);
            this.risk8CodeLabel.TabIndex = 135;
            this.risk8CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.risk8CodeLabel.Click += new System.EventHandler(this.Risk8CodeLabel_Click);
            // 
            // risk8TextBox
            // 
            this.risk8TextBox.Location = new System.Drawing.Point(238, 188);
            this.risk8TextBox.Name = "risk8TextBox";
            this.risk8TextBox.ReadOnly = true;
            this.risk8TextBox.Size = new System.Drawing.Size(90, 20);
            this.risk8TextBox.TabIndex = 139;
            this.risk8TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // RiskAssessmentsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.selectRisk8Button);
            this.Controls.Add(this.selectResidualRisk8Button);
            this.Controls.Add(this.matrix8Label);
            this.Controls.Add(this.residualRisk8CodeLabel);
            this.Controls.Add(this.residualRisk8TextBox);
            this.Controls.Add(this.risk8CodeLabel);
            this.Controls.Add(this.risk8TextBox);
            this.Controls.Add(this.selectRisk7Button);
            this.Controls.Add(this.selectResidualRisk7Button);
            this.Controls.Add(this.matrix7Label);
            this.Controls.Add(this.residualRisk7CodeLabel);
            this.Controls.Add(this.residualRisk7TextBox);
            this.Controls.Add(this.risk7CodeLabel);
            this.Controls.Add(this.risk7TextBox);
            this.Controls.Add(this.clearAllButton);
            this.Controls.Add(this.selectRisk6Button);
            this.Controls.Add(this.selectResidualRisk6Button);
            this.Controls.Add(this.selectRisk5Button);
            this.Controls.Add(this.initialHeaderLabel);
            this.Controls.Add(this.risk1CodeLabel);
            this.Controls.Add(this.selectRisk4Button);
            this.Controls.Add(this.residualHeaderLabel);
            this.Controls.Add(this.selectResidualRisk5Button);
            this.Controls.Add(this.risk5CodeLabel);
            this.Controls.Add(this.selectRisk3Button);
            this.Controls.Add(this.risk4CodeLabel);
            this.Controls.Add(this.selectRisk2Button);
            this.Controls.Add(this.selectRisk1Button);
            this.Controls.Add(this.matrix6Label);
            this.Controls.Add(this.selectResidualRisk4Button);
            this.Controls.Add(this.risk3CodeLabel);
            this.Controls.Add(this.selectResidualRisk3Button);
            this.Controls.Add(this.matrix5Label);
            this.Controls.Add(this.selectResidualRisk2Button);
            this.Controls.Add(this.residualRisk6CodeLabel);
            this.Controls.Add(this.selectResidualRisk1Button);
            this.Controls.Add(this.matrix4Label);
            this.Controls.Add(this.matrix3Label);
            this.Controls.Add(this.residualRisk6TextBox);
            this.Controls.Add(this.risk2CodeLabel);
            this.Controls.Add(this.matrix2Label);
            this.Controls.Add(this.matrix1Label);
            this.Controls.Add(this.risk5TextBox);
            this.Controls.Add(this.risk6CodeLabel);
            this.Controls.Add(this.risk4TextBox);
            this.Controls.Add(this.risk3TextBox);
            this.Controls.Add(this.residualRisk5CodeLabel);
            this.Controls.Add(this.risk2TextBox);
            this.Controls.Add(this.residualRisk2CodeLabel);
            this.Controls.Add(this.risk1TextBox);
            this.Controls.Add(this.risk6TextBox);
            this.Controls.Add(this.residualRisk3CodeLabel);
            this.Controls.Add(this.residualRisk4CodeLabel);
            this.Controls.Add(this.residualRisk1CodeLabel);
            this.Controls.Add(this.residualRisk1TextBox);
            this.Controls.Add(this.residualRisk2TextBox);
            this.Controls.Add(this.residualRisk3TextBox);
            this.Controls.Add(this.residualRisk4TextBox);
            this.Controls.Add(this.residualRisk5TextBox);
            this.Name = "RiskAssessmentsControl";
            this.Size = new System.Drawing.Size(485, 237);
            this.Tag = "try_fix_controls";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
