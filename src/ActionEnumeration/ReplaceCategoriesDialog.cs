/*
 * A dialog that replaces one category with another across a chosen operation column of a
 * SoobMatrix, limited to the element kinds the user ticks. Setting Matrix translates the labels,
 * refills the combo boxes from the matrix and its owning case file, and enables only the
 * checkboxes that the matrix mode allows. After that, every combo or checkbox change goes through
 * OnParameters_Changed into Validate, which enables OK only when all inputs pass. OK asks for
 * confirmation when the new category is the null-value one, then builds a copy-mode flag set and
 * calls ReplaceColumnCategories.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
#endregion

namespace ActionEnumeration
{
    public sealed class ReplaceCategoriesDialog : System.Windows.Forms.Form
	{
		#region member variables
		/// <summary>
		/// Derived from the matrix in the Matrix setter and null whenever the matrix is null; the
		/// category properties index into its category list.
		/// </summary>
		BowTieCaseFile m_BowTieCaseFile = null;
        SoobMatrix m_SoobMatrix = null;
		private System.Windows.Forms.Button m_Cancel;
		private System.Windows.Forms.ComboBox m_SourceOperation;
		private System.Windows.Forms.ComboBox m_ReplaceSoobCategory;
		private System.Windows.Forms.GroupBox m_ReplaceChecksGroup;
		private System.Windows.Forms.ComboBox m_SourceSoobCategory;
		private System.Windows.Forms.ErrorProvider m_ErrorProvider;
		private System.Windows.Forms.CheckBox m_OperationsCheckBox;
		private System.Windows.Forms.CheckBox m_ORFsCheckBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label7;
        private Button m_OkayButton;
		private System.Windows.Forms.GroupBox m_TargetGroup;
		private System.Windows.Forms.GroupBox m_OperationsGroup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox m_BowTieCheckBox;
        /// <summary>
        /// Gate for OnParameters_Changed. It is false until a matrix has been applied, so selection
        /// changes fired while the combos are being refilled do not run Validate against
        /// half-filled controls.
        /// </summary>
        private bool m_FinsihedContructing = false;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region constructor & destructor
		public ReplaceCategoriesDialog()
		{
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			InitializeComponent();
        }
        #endregion

        #region Matrix
        public SoobMatrix Matrix
		{
			get{return m_SoobMatrix;}
			set
			{
                // Cleared first because ResetControls below changes SelectedIndex, which raises
                // SelectedIndexChanged into OnParameters_Changed.
                m_FinsihedContructing = false;
				m_SoobMatrix = value;
				// A null matrix leaves the case file null too, so the combos stay empty and
				// Validate returns false.
				m_BowTieCaseFile = m_SoobMatrix != null ? m_SoobMatrix.OwningBowTieCaseFile : null;
				
				//I18N
				TranslateForm();

				ResetControls();

				// Each checkbox is disabled first and re-enabled only if its flag bit is set in
				// MatrixMode. For example, a mode holding only OpsVsORF leaves just the ORFs
				// checkbox enabled.
				m_BowTieCheckBox.Enabled = false;
				m_ORFsCheckBox.Enabled = false;
				m_OperationsCheckBox.Enabled = false;

				if (m_SoobMatrix != null)
				{
					if ((m_SoobMatrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsOperations) == SoobMatrix.MatrixModeEnum.OpsVsOperations)
						m_OperationsCheckBox.Enabled = true;

					if ((m_SoobMatrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsBowTie) == SoobMatrix.MatrixModeEnum.OpsVsBowTie)
						m_BowTieCheckBox.Enabled = true;

					if ((m_SoobMatrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsORF) == SoobMatrix.MatrixModeEnum.OpsVsORF)
						m_ORFsCheckBox.Enabled = true;
				}
                m_FinsihedContructing = true;
				// Runs once with the gate open, so the OK button's enabled state matches the
				// freshly filled controls.
				OnParameters_Changed(null, null);
			}
		}//set
		#endregion

		#region TranslateForm
		/// <summary>
		/// Rewrites each caption through the case file's ToTerm, using the control's current text
		/// as input; nothing changes when there is no matrix or owning case file.
		/// </summary>
		void TranslateForm()
		{
			if (m_SoobMatrix != null)
			{
				if (m_SoobMatrix.OwningBowTieCaseFile != null)
				{
					BowTieCaseFile bowtie = m_SoobMatrix.OwningBowTieCaseFile;
					
					this.Text = bowtie.ToTerm(this.Text);
					label2.Text = bowtie.ToTerm(label2.Text);
					label5.Text = bowtie.ToTerm(label5.Text);
					m_TargetGroup.Text = bowtie.ToTerm(m_TargetGroup.Text);
					label1.Text = bowtie.ToTerm(label1.Text);
					label7.Text = bowtie.ToTerm(label7.Text);
					m_ReplaceChecksGroup.Text = bowtie.ToTerm(m_ReplaceChecksGroup.Text);
					m_BowTieCheckBox.Text = bowtie.ToTerm(m_BowTieCheckBox.Text);
					m_ORFsCheckBox.Text = bowtie.ToTerm(m_ORFsCheckBox.Text);
					m_OperationsCheckBox.Text = bowtie.ToTerm(m_OperationsCheckBox.Text);	
				}
			}
		}//TranslateForm
        #endregion

        #region GetSoobCategoriesFromParsedMatricies
        /// <summary>
        /// Returns the first collection filled by DetermineOperationCollections, sorted by
        /// Operation's default ordering and wrapped for display. The list is empty when the matrix
        /// or the case file is null.
        /// </summary>
        List<OperationItem> GetSoobCategoriesFromParsedMatricies()
		{
			List<OperationItem> results = new List<OperationItem>();
			if (m_SoobMatrix != null && m_BowTieCaseFile != null)
				{
					List<Operation> OperationsinOps_and_OpVsORF = new List<Operation>();
                    List<Operation> OperationsinOpVsOp = new List<Operation>();
					m_SoobMatrix.DetermineOperationCollections(OperationsinOps_and_OpVsORF, OperationsinOpVsOp);
                    OperationsinOps_and_OpVsORF.Sort();
					foreach(Operation SoobOp in OperationsinOps_and_OpVsORF)
					{
						OperationItem item = new OperationItem(SoobOp);
						results.Add(item);
					}
				}
            return results;
        }
        #endregion

        #region UpdateList
        /// <summary>
        /// Each category combo gets one entry per SoobCategory, in the case file's list order. That
        /// parallel order is what lets OldCategory and NewCategory turn a SelectedIndex straight
        /// back into a category. Both combos end up on index 0, so old and new start out equal and
        /// Validate fails until one is changed.
        /// </summary>
        void ResetControls()
		{
			m_SourceOperation.Items.Clear();
			m_SourceSoobCategory.Items.Clear();
			m_ReplaceSoobCategory.Items.Clear();

			if (m_SoobMatrix != null && m_BowTieCaseFile != null)
            {
                List<OperationItem> pairs = GetSoobCategoriesFromParsedMatricies();
				foreach (OperationItem soob_pair in pairs)
				{
					m_SourceOperation.Items.Add(soob_pair);
				}

				foreach (SoobCategory soob in m_BowTieCaseFile.SoobCategories.SoobCategories) 
				{
					// The null-value category is listed by its Description, every other category
					// by its Text.
					if (soob.IsNullValue)
					{
						m_SourceSoobCategory.Items.Add(soob.Description);
						m_ReplaceSoobCategory.Items.Add(soob.Description);
					}
					else
					{
						m_SourceSoobCategory.Items.Add(soob.Text);
						m_ReplaceSoobCategory.Items.Add(soob.Text);
					}
				}
				if (m_SourceSoobCategory.Items.Count > 0)
					m_SourceSoobCategory.SelectedIndex = 0;

				if (m_ReplaceSoobCategory.Items.Count > 0)
					m_ReplaceSoobCategory.SelectedIndex = 0;
			}
		}
        #endregion

        #region ClearErrors
        /// <summary>
        /// An empty string removes the error icon from a control in ErrorProvider.
        /// </summary>
        void ClearErrors()
		{
			m_ErrorProvider.SetError(m_SourceOperation, "");
			m_ErrorProvider.SetError(m_SourceSoobCategory, "");
			m_ErrorProvider.SetError(m_ReplaceSoobCategory, "");
			m_ErrorProvider.SetError(m_BowTieCheckBox, "");
			m_ErrorProvider.SetError(m_ORFsCheckBox, "");
			m_ErrorProvider.SetError(m_OperationsCheckBox, "");
		}
		#endregion

		#region SelectedOperation
		public Operation SelectedOperation
		{
			// Unwraps the OperationItem shown in the combo; returns null when nothing is selected.
			get
			{
                Operation c = null;
                if (m_SourceOperation.SelectedItem != null)
                {
                    OperationItem oa = (OperationItem)m_SourceOperation.SelectedItem;
			        c = oa.Operation;
                }
                return c;
			}//get
			set
			{
				// Clears the selection first, then matches by reference. A value not in the list
				// leaves no operation selected.
				m_SourceOperation.SelectedIndex = -1;
				if (value != null)
				{
					foreach(OperationItem o in m_SourceOperation.Items)
					{
						if (o.Operation == value)
						{
							m_SourceOperation.SelectedItem = o;
							break;
						}
					}//foreach
				}
			}//set
		}//SelectedOperation
		#endregion

		#region OldCategory
		public SoobCategory OldCategory
		{
			// Maps the combo index onto the case file's category list, which relies on
			// ResetControls having filled the combo in that same order.
			get
			{
				if (m_BowTieCaseFile == null)
					return null;
				else
				{
					SoobCategory c = null;
					if (m_SourceSoobCategory.SelectedIndex >= 0)
						c = m_BowTieCaseFile.SoobCategories.SoobCategories[m_SourceSoobCategory.SelectedIndex];

					return c;
				}
			}//get
			set
			{
				// IndexOf yields -1 for a category not in the list, and -1 leaves the combo with
				// no selection.
				m_SourceSoobCategory.SelectedIndex = -1;
				if (value != null && m_BowTieCaseFile != null)
				{
					int i = m_BowTieCaseFile.SoobCategories.SoobCategories.IndexOf(value);
					m_SourceSoobCategory.SelectedIndex = i;
				}
			}//set
		}//OldCategory
		#endregion

		#region NewCategory
		public SoobCategory NewCategory
		{
			// Same index mapping as OldCategory, applied to the replacement combo.
			get
			{
				if (m_BowTieCaseFile == null)
					return null;
				else
				{
					SoobCategory c = null;
					if (m_ReplaceSoobCategory.SelectedIndex >= 0)
						c = m_BowTieCaseFile.SoobCategories.SoobCategories[m_ReplaceSoobCategory.SelectedIndex];

					return c;
				}
			}//get
			set
			{
				m_ReplaceSoobCategory.SelectedIndex = -1;
				if (value != null && m_BowTieCaseFile != null)
				{
					int i = m_BowTieCaseFile.SoobCategories.SoobCategories.IndexOf(value);
					m_ReplaceSoobCategory.SelectedIndex = i;
				}
			}//set
		}//NewCategory
		#endregion

		#region Validate
		/// <summary>
		/// Checks every rule instead of stopping at the first failure, so all offending controls
		/// show their error icon at once.
		/// </summary>
		bool Validate()
		{
			ClearErrors();
			bool is_ok = true;

			if (m_BowTieCaseFile == null || m_SoobMatrix == null)
				return false;

			string msg;
			// At least one target kind must be ticked; the message goes on all three checkboxes.
			if (!(m_ORFsCheckBox.Checked || m_OperationsCheckBox.Checked || m_BowTieCheckBox.Checked))
			{
				is_ok = false;
                msg = LocalizedStrings.FormCopyColumnValuesDialog_PleaseCheckAtLeastOneOfTheseCheckboxes;
				m_ErrorProvider.SetIconAlignment(m_OperationsCheckBox, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_OperationsCheckBox, msg);

				m_ErrorProvider.SetIconAlignment(m_BowTieCheckBox, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_BowTieCheckBox, msg);

				m_ErrorProvider.SetIconAlignment(m_ORFsCheckBox, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_ORFsCheckBox, msg);
			}

			if (SelectedOperation == null)
			{
				is_ok = false;
                msg = m_BowTieCaseFile.ToTerm(LocalizedStrings.FormCopyColumnValuesDialog_PleaseSelectASourceOperationColumn);
                m_ErrorProvider.SetIconAlignment(m_SourceOperation, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_SourceOperation, msg);
			}

			// This is a reference comparison. It fails when both combos point at the same
			// category, and also when neither has a selection, since both properties are then
			// null.
			if (NewCategory == OldCategory)
			{
				is_ok = false;
                msg = m_BowTieCaseFile.ToTerm(LocalizedStrings.FormCopyColumnValuesDialog_TheSoobCategoryToBeChangedCanNotBeTheSameAsTheNewSoobCategory);
                m_ErrorProvider.SetIconAlignment(m_SourceSoobCategory, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_SourceSoobCategory, msg);

				m_ErrorProvider.SetIconAlignment(m_ReplaceSoobCategory, ErrorIconAlignment.MiddleLeft);
				m_ErrorProvider.SetError(m_ReplaceSoobCategory, msg);
			}
			return is_ok;
		}//Validate
		#endregion

		#region OnCancel_Click
		void OnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}//OnCancel_Click
        #endregion

        #region OnOK_Click
        /// <summary>
        /// Relies on the OK button having been enabled by Validate and does not validate again.
        /// </summary>
        void OnOK_Click(object sender, EventArgs e)
		{
			if (m_SoobMatrix != null)
			{
                bool isOkay = true;
				// Replacing with the null-value category first needs a Yes in ReplaceCategory; on
				// No the dialog stays open and nothing changes.
				if ( NewCategory.IsNullValue)
					isOkay = ReplaceCategory();

                if (isOkay)
                {
                    this.Cursor = Cursors.WaitCursor;

                    // Builds the flag set from the ticked boxes. For example, BowTie plus
                    // Operations gives BowTieElements | Operations.
                    SoobMatrix.SoobValuesCopyModeEnum copyMode = SoobMatrix.SoobValuesCopyModeEnum.None;

                    if (m_BowTieCheckBox.Checked)
                        copyMode |= SoobMatrix.SoobValuesCopyModeEnum.BowTieElements;

                    if (m_ORFsCheckBox.Checked)
                        copyMode |= SoobMatrix.SoobValuesCopyModeEnum.OperationRiskFactors;

                    if (m_OperationsCheckBox.Checked)
                        copyMode |= SoobMatrix.SoobValuesCopyModeEnum.Operations;

                    m_SoobMatrix.ReplaceColumnCategories(this.SelectedOperation, this.OldCategory, this.NewCategory, copyMode);

                    this.Cursor = Cursors.Default;
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
			}//if
		}//OnOK_Click
		#endregion

		#region OnParameters_Changed
		/// <summary>
		/// Shared handler for every combo and checkbox change; it does nothing until the Matrix
		/// setter has opened the gate.
		/// </summary>
		void OnParameters_Changed(object sender, EventArgs e)
		{
			if (m_FinsihedContructing)
			{
                m_OkayButton.Enabled = Validate();
			}
		}//OnParameters_Changed
		#endregion

		#region ConfirmSoobRemovalDialog
		/// <summary>
		/// Builds the warning text from localized strings and one string-table resource, passes
		/// both message and caption through ToTerm, and returns true only for Yes.
		/// </summary>
		private bool ReplaceCategory()
		{
			string message = "";
			message = LocalizedStrings.FormReplaceCategoriesDialog_RemovingTheSoobCategoryPropertyValueFromACellWillAlsoClearAllOtherCellProperties + "\n\n" +
				 StringTable.GetResourceString(450291) + "   " + LocalizedStrings.FormReplaceCategoriesDialog_CellDescriptions + "\n\n";
            message += LocalizedStrings.FormReplaceCategoriesDialog_DoYouWantToContinue;

			string caption = LocalizedStrings.FormReplaceCategoriesDialog_RemovingSoobCategoryPropertyValues;

			DialogResult result = MessageBox.Show(this,
				m_BowTieCaseFile.ToTerm(message), m_BowTieCaseFile.ToTerm(caption),
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1);
			if (result == DialogResult.Yes)
				return true;
			else
				return false;
		}//ConfirmSoobRemovalDialog
		#endregion


		#region dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceCategoriesDialog));
            this.label5 = new System.Windows.Forms.Label();
            this.m_OperationsGroup = new System.Windows.Forms.GroupBox();
            this.m_SourceOperation = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ReplaceChecksGroup = new System.Windows.Forms.GroupBox();
            this.m_OperationsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_ORFsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_BowTieCheckBox = new System.Windows.Forms.CheckBox();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OkayButton = new System.Windows.Forms.Button();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_TargetGroup = new System.Windows.Forms.GroupBox();
            this.m_ReplaceSoobCategory = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_SourceSoobCategory = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_OperationsGroup.SuspendLayout();
            this.m_ReplaceChecksGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_TargetGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // gBox2
            // 
            this.m_OperationsGroup.Controls.Add(this.m_SourceOperation);
            this.m_OperationsGroup.Controls.Add(this.label2);
            resources.ApplyResources(this.m_OperationsGroup, "gBox2");
            this.m_OperationsGroup.Name = "gBox2";
            this.m_OperationsGroup.TabStop = false;
            // 
            // m_SourceOperation
            // 
            this.m_SourceOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_SourceOperation, "m_SourceOperation");
            this.m_SourceOperation.Name = "m_SourceOperation";
            this.m_SourceOperation.SelectedIndexChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_ReplaceChecksGroup
            // 
            this.m_ReplaceChecksGroup.Controls.Add(this.m_OperationsCheckBox);
            this.m_ReplaceChecksGroup.Controls.Add(this.m_ORFsCheckBox);
            this.m_ReplaceChecksGroup.Controls.Add(this.m_BowTieCheckBox);
            resources.ApplyResources(this.m_ReplaceChecksGroup, "m_ReplaceChecksGroup");
            this.m_ReplaceChecksGroup.Name = "m_ReplaceChecksGroup";
            this.m_ReplaceChecksGroup.TabStop = false;
            // 
            // m_OperationsCheckBox
            // 
            this.m_OperationsCheckBox.Checked = true;
            this.m_OperationsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.m_OperationsCheckBox, "m_OperationsCheckBox");
            this.m_OperationsCheckBox.Name = "m_OperationsCheckBox";
            this.m_OperationsCheckBox.CheckedChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // m_ORFsCheckBox
            // 
            resources.ApplyResources(this.m_ORFsCheckBox, "m_ORFsCheckBox");
            this.m_ORFsCheckBox.Name = "m_ORFsCheckBox";
            this.m_ORFsCheckBox.CheckedChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // m_BowTieCheckBox
            // 
            resources.ApplyResources(this.m_BowTieCheckBox, "m_BowTieCheckBox");
            this.m_BowTieCheckBox.Name = "m_BowTieCheckBox";
            this.m_BowTieCheckBox.CheckedChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // m_Cancel
            // 
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_Cancel, "m_Cancel");
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Click += new System.EventHandler(this.OnCancel_Click);
            // 
            // m_OkayButton
            // 
            resources.ApplyResources(this.m_OkayButton, "m_OkayButton");
            this.m_OkayButton.Name = "m_OkayButton";
            this.m_OkayButton.Click += new System.EventHandler(this.OnOK_Click);
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_TargetGroup
            // 
            this.m_TargetGroup.Controls.Add(this.m_ReplaceSoobCategory);
            this.m_TargetGroup.Controls.Add(this.label7);
            this.m_TargetGroup.Controls.Add(this.m_SourceSoobCategory);
            this.m_TargetGroup.Controls.Add(this.label1);
            resources.ApplyResources(this.m_TargetGroup, "m_TargetGroup");
            this.m_TargetGroup.Name = "m_TargetGroup";
            this.m_TargetGroup.TabStop = false;
            // 
            // m_ReplaceSoobCategory
            // 
            this.m_ReplaceSoobCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_ReplaceSoobCategory, "m_ReplaceSoobCategory");
            this.m_ReplaceSoobCategory.Name = "m_ReplaceSoobCategory";
            this.m_ReplaceSoobCategory.SelectedIndexChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_SourceSoobCategory
            // 
            this.m_SourceSoobCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_SourceSoobCategory, "m_SourceSoobCategory");
            this.m_SourceSoobCategory.Name = "m_SourceSoobCategory";
            this.m_SourceSoobCategory.SelectedIndexChanged += new System.EventHandler(this.OnParameters_Changed);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // FormReplaceCategoriesDialog
            // 
            this.AcceptButton = this.m_OkayButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_Cancel;
            this.Controls.Add(this.m_TargetGroup);
            this.Controls.Add(this.m_OkayButton);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_ReplaceChecksGroup);
            this.Controls.Add(this.m_OperationsGroup);
            this.Controls.Add(this.label5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormReplaceCategoriesDialog";
            this.m_OperationsGroup.ResumeLayout(false);
            this.m_ReplaceChecksGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_TargetGroup.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Wraps an Operation for the source combo; ComboBox displays items through ToString, which
        /// returns the operation's Text.
        /// </summary>
        sealed class OperationItem
        {
            public Operation Operation { get; private set; }
            public OperationItem(Operation operation)
            {
                Operation = operation;
            }
            public override string ToString()
            {
                return Operation.Text;
            }
        }
    }
}
