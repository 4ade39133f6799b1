/*
 * Builds a tabbed WinForms panel of text edits for a case file's definition, future control,
 * current controls, assessment and audit fields. The constructor first creates the controls, then
 * maps each edit to a property name in controlTags, then registers the editor with EditorRegistry.
 * LoadEntities only retitles the tabs from the owning case file's terms. IsReadOnly stores its
 * state in editingFlag and passes the whole panel, with EntityEditorHelper, to ControlStateHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;

namespace ActionEnumeration {
    /// <summary>
    /// Editor panel for the BowTie Case File node.
    /// </summary>
    internal sealed class CaseFileEditor : UserControl, IEntityEditor {
        /// <summary>
        /// Passed as it stands to ControlStateHelper by IsReadOnly, so it is null there unless
        /// EntityEditorHelper was assigned first.
        /// </summary>
        private EditorHelper entityEditorHelper;
        private TabPage currentControlsTab;
        private TabPage assessmentTab;
        private Label auditLabel;
        private TabControl tabControl;
        private Label assessmentLabel;
        private Label currentControlLabel;
        private Label futureControlLabel;
        private TabPage auditTab;
        private TabPage definitionTab;
        private TabPage futureControlTab;
        private Tordaza.BowTieXP.Controls.TxtEdit descriptionEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit codeEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit futureControlEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit currentControlEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit assessmentEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit auditEdit;

        /// <summary>
        /// Backs IsReadOnly; starts false while the edits are also created with ReadOnly false.
        /// </summary>
        private bool editingFlag = false;

        /// <summary>
        /// Maps the edit controls to the properties they show.
        /// </summary>
        private ControlCaptionMap
            controlTags = new ControlCaptionMap();


        public CaseFileEditor()
        {
            // Required for Windows Form Designer support.
            InitializeComponent();
			// Must run after InitializeComponent, because Controls_Setup reads the edit fields,
			// which are null until then.
			AccessControlSetup();
        }


		private void AccessControlSetup()
		{
			Controls_Setup();
            // Runs last, once the controls and the map are filled.
            EditorRegistry.Register( this );
        }


		/// <summary>
		/// Determines whether or not the editor's controls are read-only.
		/// </summary>
		public bool IsReadOnly {
            get { return editingFlag; }
            set {
                if ( value )
                {
                    // The flag is set before the helper call, so IsReadOnly already reports the
                    // new state during that call.
                    editingFlag = true;

                    ControlStateHelper.SetReadOnly( this, EntityEditorHelper );
                }
                else {
                    editingFlag = false;

                    ControlStateHelper.ClearReadOnly( this, EntityEditorHelper );
                }
            }
        }

        #region Reset
        /// <summary>
        /// Does nothing; values, captions and read-only state stay as they are.
        /// </summary>
        public void Reset()
        {
        }
        #endregion

        /// <summary>
        /// Gets a reference to the tab control
        /// for the editor.
        /// </summary>
        public TabControl Tabs
        {
            get { return tabControl; }
        }

        /// <summary>
        /// Gets or sets the associated <see cref="EditorHelper"/>
        /// for this editor.
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        /// <summary>
        /// Applies the case file's terms to the tab captions.
        /// </summary>
        /// <param name="caseFile">The case file whose terms are used.</param>
        public void ApplyCaseFileTerms( BowTieCaseFile caseFile )
        {
            // Only the Definition tab gets the bare term; the other four get the term, a space,
            // then UiText.BowTieGroupEditor_AC, e.g. ToTerm("Audit") returning "Audit" gives
            // "Audit " followed by that text.
            definitionTab.Text
                = caseFile.ToTerm("Definition");

            futureControlTab.Text
                = caseFile.ToTerm("Future Control")
                    + " " + UiText.BowTieGroupEditor_AC;

            assessmentTab.Text
                = caseFile.ToTerm("Assessment")
                    + " " + UiText.BowTieGroupEditor_AC;

            currentControlsTab.Text
                = caseFile.ToTerm("Current Controls")
                    + " " + UiText.BowTieGroupEditor_AC;

            auditTab.Text
                = caseFile.ToTerm("Audit")
                    + " " + UiText.BowTieGroupEditor_AC;

        }

        /// <summary>
        /// Gets a reference to the 
        /// <see cref="ControlCaptionMap"/>
        /// object.
        /// </summary>
        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        /// <summary>
        /// Sets up helper relationships between
        /// controls and properties.
        /// </summary>
        private void Controls_Setup()
        {
            // Six entries, one per edit; the keys are property names held as strings, so renaming
            // a property needs the matching string changed here.
            controlTags.Add
                ( codeEdit, "Code" );

            controlTags.Add
                (descriptionEdit, "Description");

            controlTags.Add
                (futureControlEdit, "FutureControl");

            controlTags.Add
                (assessmentEdit, "Assessment");

            controlTags.Add
                (currentControlEdit, "CurrentControl");

            controlTags.Add
                (auditEdit, "Audit");

        }

        public void LoadEntities( List<Entity> entities,
            IBowTieList list )
        {
            // Only the first entity's case file is used; an empty list throws
            // ArgumentOutOfRangeException, and a null owning case file fails inside
            // ApplyCaseFileTerms.
            ApplyCaseFileTerms( entities[0].OwningBowTieCaseFile);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only designer components are disposed here; child controls are left to base.Dispose.
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Tabs are added as Definition, Future Control, Current Controls, Assessment, Audit; each
        /// tab except Definition docks a label at the top and fills the rest with one multi-line
        /// edit.
        /// </summary>
        private void InitializeComponent()
        {
            this.futureControlLabel = new System.Windows.Forms.Label();
            this.assessmentLabel = new System.Windows.Forms.Label();
            this.currentControlLabel = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.definitionTab = new System.Windows.Forms.TabPage();
            this.descriptionEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.codeEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.futureControlTab = new System.Windows.Forms.TabPage();
            this.futureControlEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.currentControlsTab = new System.Windows.Forms.TabPage();
            this.currentControlEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.assessmentTab = new System.Windows.Forms.TabPage();
            this.assessmentEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.auditTab = new System.Windows.Forms.TabPage();
            this.auditEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.auditLabel = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.definitionTab.SuspendLayout();
            this.futureControlTab.SuspendLayout();
            this.currentControlsTab.SuspendLayout();
            this.assessmentTab.SuspendLayout();
            this.auditTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // futureControlLabel
            // 
            this.futureControlLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.futureControlLabel.Location = new System.Drawing.Point(3, 3);
            this.futureControlLabel.Name = "futureControlLabel";
            this.futureControlLabel.Padding = new System.Windows.Forms.Padding(127, 0, 0, 0);
            this.futureControlLabel.Size = new System.Drawing.Size(486, 23);
            this.futureControlLabel.TabIndex = 7;
            this.futureControlLabel.Text = "Control Type";
            this.futureControlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // assessmentLabel
            // 
            this.assessmentLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.assessmentLabel.Location = new System.Drawing.Point(3, 3);
            this.assessmentLabel.Name = "assessmentLabel";
            this.assessmentLabel.Padding = new System.Windows.Forms.Padding(127, 0, 0, 0);
            this.assessmentLabel.Size = new System.Drawing.Size(486, 23);
            this.assessmentLabel.TabIndex = 10;
            this.assessmentLabel.Text = "Assessment";
            this.assessmentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // currentControlLabel
            // 
            this.currentControlLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.currentControlLabel.Location = new System.Drawing.Point(3, 3);
            this.currentControlLabel.Name = "currentControlLabel";
            this.currentControlLabel.Padding = new System.Windows.Forms.Padding(127, 0, 0, 0);
            this.currentControlLabel.Size = new System.Drawing.Size(486, 23);
            this.currentControlLabel.TabIndex = 11;
            this.currentControlLabel.Text = "Control";
            this.currentControlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.definitionTab);
            this.tabControl.Controls.Add(this.futureControlTab);
            this.tabControl.Controls.Add(this.currentControlsTab);
            this.tabControl.Controls.Add(this.assessmentTab);
            this.tabControl.Controls.Add(this.auditTab);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(500, 164);
            this.tabControl.TabIndex = 0;
            // 
            // definitionTab
            // 
            this.definitionTab.Controls.Add(this.descriptionEdit);
            this.definitionTab.Controls.Add(this.codeEdit);
            this.definitionTab.Location = new System.Drawing.Point(4, 22);
            this.definitionTab.Name = "definitionTab";
            this.definitionTab.Padding = new System.Windows.Forms.Padding(3);
            this.definitionTab.Size = new System.Drawing.Size(492, 138);
            this.definitionTab.TabIndex = 0;
            this.definitionTab.Text = "Definition";
            this.definitionTab.UseVisualStyleBackColor = true;
            // 
            // descriptionEdit
            // 
            this.descriptionEdit.Caption = "Description";
            this.descriptionEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.descriptionEdit.CaptionClickEnabled = false;
            this.descriptionEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.descriptionEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.descriptionEdit.CaptionVisible = true;
            this.descriptionEdit.CaptionWidth = 175;
            this.descriptionEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.descriptionEdit.DisplayOnly = false;
            this.descriptionEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionEdit.Location = new System.Drawing.Point(3, 27);
            this.descriptionEdit.MultiLine = true;
            this.descriptionEdit.Name = "descriptionEdit";
            this.descriptionEdit.Padding = new System.Windows.Forms.Padding(2);
            this.descriptionEdit.ReadOnly = false;
            this.descriptionEdit.Size = new System.Drawing.Size(486, 108);
            this.descriptionEdit.TabIndex = 1;
            this.descriptionEdit.Touched = false;
            this.descriptionEdit.Value = null;
            // 
            // codeEdit
            // 
            this.codeEdit.Caption = "Code";
            this.codeEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.codeEdit.CaptionClickEnabled = false;
            this.codeEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.codeEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.codeEdit.CaptionVisible = true;
            this.codeEdit.CaptionWidth = 175;
            this.codeEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.codeEdit.DisplayOnly = false;
            this.codeEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.codeEdit.Location = new System.Drawing.Point(3, 3);
            this.codeEdit.MultiLine = false;
            this.codeEdit.Name = "codeEdit";
            this.codeEdit.Padding = new System.Windows.Forms.Padding(2);
            this.codeEdit.ReadOnly = false;
            this.codeEdit.Size = new System.Drawing.Size(486, 24);
            this.codeEdit.TabIndex = 0;
            this.codeEdit.Touched = false;
            this.codeEdit.Value = null;
            // 
            // futureControlTab
            // 
            this.futureControlTab.Controls.Add(this.futureControlEdit);
            this.futureControlTab.Controls.Add(this.futureControlLabel);
            this.futureControlTab.Location = new System.Drawing.Point(4, 22);
            this.futureControlTab.Name = "futureControlTab";
            this.futureControlTab.Padding = new System.Windows.Forms.Padding(3);
            this.futureControlTab.Size = new System.Drawing.Size(492, 138);
            this.futureControlTab.TabIndex = 1;
            this.futureControlTab.Text = "Future Control";
            this.futureControlTab.UseVisualStyleBackColor = true;
            // 
            // futureControlEdit
            // 
            this.futureControlEdit.Caption = "Code";
            this.futureControlEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.futureControlEdit.CaptionClickEnabled = false;
            this.futureControlEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.futureControlEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.futureControlEdit.CaptionVisible = false;
            this.futureControlEdit.CaptionWidth = 125;
            this.futureControlEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.futureControlEdit.DisplayOnly = false;
            this.futureControlEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.futureControlEdit.Location = new System.Drawing.Point(3, 26);
            this.futureControlEdit.MultiLine = true;
            this.futureControlEdit.Name = "futureControlEdit";
            this.futureControlEdit.Padding = new System.Windows.Forms.Padding(2);
            this.futureControlEdit.ReadOnly = false;
            this.futureControlEdit.Size = new System.Drawing.Size(486, 109);
            this.futureControlEdit.TabIndex = 8;
            this.futureControlEdit.Touched = false;
            this.futureControlEdit.Value = null;
            // 
            // currentControlsTab
            // 
            this.currentControlsTab.Controls.Add(this.currentControlEdit);
            this.currentControlsTab.Controls.Add(this.currentControlLabel);
            this.currentControlsTab.Location = new System.Drawing.Point(4, 22);
            this.currentControlsTab.Name = "currentControlsTab";
            this.currentControlsTab.Padding = new System.Windows.Forms.Padding(3);
            this.currentControlsTab.Size = new System.Drawing.Size(492, 138);
            this.currentControlsTab.TabIndex = 3;
            this.currentControlsTab.Text = "Current Controls";
            this.currentControlsTab.UseVisualStyleBackColor = true;
            // 
            // currentControlEdit
            // 
            this.currentControlEdit.Caption = "Code";
            this.currentControlEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.currentControlEdit.CaptionClickEnabled = false;
            this.currentControlEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.currentControlEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentControlEdit.CaptionVisible = false;
            this.currentControlEdit.CaptionWidth = 125;
            this.currentControlEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.currentControlEdit.DisplayOnly = false;
            this.currentControlEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentControlEdit.Location = new System.Drawing.Point(3, 26);
            this.currentControlEdit.MultiLine = true;
            this.currentControlEdit.Name = "currentControlEdit";
            this.currentControlEdit.Padding = new System.Windows.Forms.Padding(2);
            this.currentControlEdit.ReadOnly = false;
            this.currentControlEdit.Size = new System.Drawing.Size(486, 109);
            this.currentControlEdit.TabIndex = 12;
            this.currentControlEdit.Touched = false;
            this.currentControlEdit.Value = null;
            // 
            // assessmentTab
            // 
            this.assessmentTab.Controls.Add(this.assessmentEdit);
            this.assessmentTab.Controls.Add(this.assessmentLabel);
            this.assessmentTab.Location = new System.Drawing.Point(4, 22);
            this.assessmentTab.Name = "assessmentTab";
            this.assessmentTab.Padding = new System.Windows.Forms.Padding(3);
            this.assessmentTab.Size = new System.Drawing.Size(492, 138);
            this.assessmentTab.TabIndex = 2;
            this.assessmentTab.Text = "Assessment";
            this.assessmentTab.UseVisualStyleBackColor = true;
            // 
            // assessmentEdit
            // 
            this.assessmentEdit.Caption = "";
            this.assessmentEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.assessmentEdit.CaptionClickEnabled = false;
            this.assessmentEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.assessmentEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.assessmentEdit.CaptionVisible = false;
            this.assessmentEdit.CaptionWidth = 125;
            this.assessmentEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.assessmentEdit.DisplayOnly = false;
            this.assessmentEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.assessmentEdit.Location = new System.Drawing.Point(3, 26);
            this.assessmentEdit.MultiLine = true;
            this.assessmentEdit.Name = "assessmentEdit";
            this.assessmentEdit.Padding = new System.Windows.Forms.Padding(2);
            this.assessmentEdit.ReadOnly = false;
            this.assessmentEdit.Size = new System.Drawing.Size(486, 109);
            this.assessmentEdit.TabIndex = 11;
            this.assessmentEdit.Touched = false;
            this.assessmentEdit.Value = null;
            // 
            // auditTab
            // 
            this.auditTab.Controls.Add(this.auditEdit);
            this.auditTab.Controls.Add(this.auditLabel);
            this.auditTab.Location = new System.Drawing.Point(4, 22);
            this.auditTab.Name = "auditTab";
            this.auditTab.Padding = new System.Windows.Forms.Padding(3);
            this.auditTab.Size = new System.Drawing.Size(492, 138);
            this.auditTab.TabIndex = 4;
            this.auditTab.Text = "Audit";
            this.auditTab.UseVisualStyleBackColor = true;
            // 
            // auditEdit
            // 
            this.auditEdit.Caption = "Code";
            this.auditEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.auditEdit.CaptionClickEnabled = false;
            this.auditEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.auditEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.auditEdit.CaptionVisible = false;
            this.auditEdit.CaptionWidth = 125;
            this.auditEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.auditEdit.DisplayOnly = false;
            this.auditEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.auditEdit.Location = new System.Drawing.Point(3, 26);
            this.auditEdit.MultiLine = true;
            this.auditEdit.Name = "auditEdit";
            this.auditEdit.Padding = new System.Windows.Forms.Padding(2);
            this.auditEdit.ReadOnly = false;
            this.auditEdit.Size = new System.Drawing.Size(486, 109);
            this.auditEdit.TabIndex = 10;
            this.auditEdit.Touched = false;
            this.auditEdit.Value = null;
            // 
            // auditLabel
            // 
            this.auditLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.auditLabel.Location = new System.Drawing.Point(3, 3);
            this.auditLabel.Name = "auditLabel";
            this.auditLabel.Padding = new System.Windows.Forms.Padding(127, 0, 0, 0);
            this.auditLabel.Size = new System.Drawing.Size(486, 23);
            this.auditLabel.TabIndex = 9;
            this.auditLabel.Text = "Control Type";
            this.auditLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BowTieCaseFileEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 164);
            this.Controls.Add(this.tabControl);
            this.Name = "BowTieCaseFileEditor";
            this.Size = new System.Drawing.Size(500, 164);
            this.tabControl.ResumeLayout(false);
            this.definitionTab.ResumeLayout(false);
            this.futureControlTab.ResumeLayout(false);
            this.currentControlsTab.ResumeLayout(false);
            this.assessmentTab.ResumeLayout(false);
            this.auditTab.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
