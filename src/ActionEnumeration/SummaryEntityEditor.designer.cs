namespace ActionEnumeration
{
    internal sealed class SummaryEntityEditor : System.Windows.Forms.UserControl, IEntityEditor
    {

        public SummaryEntityEditor()
        {
            InitializeComponent();
            InitializeEditor();
        }

        //UserControl overrides dispose to clean up the component list.

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory)
                customTextEdit.Select();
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
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            mainTextEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            customTextEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            notesEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.SuspendLayout();
            // 
            // mainTextEdit
            // 
            this.mainTextEdit.Caption = StringTable.GetResourceString(93651);
            this.mainTextEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mainTextEdit.CaptionClickEnabled = false;
            this.mainTextEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.mainTextEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.mainTextEdit.CaptionVisible = true;
            this.mainTextEdit.CaptionWidth = 150;
            this.mainTextEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.mainTextEdit.DisplayOnly = false;
            this.mainTextEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainTextEdit.Location = new System.Drawing.Point(3, 3);
            this.mainTextEdit.MultiLine = false;
            this.mainTextEdit.Name = StringTable.GetResourceString(320043);
            this.mainTextEdit.Padding = new System.Windows.Forms.Padding(2);
            this.mainTextEdit.ReadOnly = false;
            this.mainTextEdit.Size = new System.Drawing.Size(418, 24);
            this.mainTextEdit.TabIndex = 0;
            this.mainTextEdit.Touched = false;
            this.mainTextEdit.Value = null;
            // 
            // customTextEdit
            // 
            this.customTextEdit.Caption = StringTable.GetResourceString(5162);
            this.customTextEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.customTextEdit.CaptionClickEnabled = false;
            this.customTextEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.customTextEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.customTextEdit.CaptionVisible = true;
            this.customTextEdit.CaptionWidth = 150;
            this.customTextEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.customTextEdit.DisplayOnly = false;
            this.customTextEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.customTextEdit.Location = new System.Drawing.Point(3, 27);
            this.customTextEdit.MultiLine = false;
            this.customTextEdit.Name = StringTable.GetResourceString(320060);
            this.customTextEdit.Padding = new System.Windows.Forms.Padding(2);
            this.customTextEdit.ReadOnly = false;
            this.customTextEdit.Size = new System.Drawing.Size(418, 24);
            this.customTextEdit.TabIndex = 1;
            this.customTextEdit.Touched = false;
            this.customTextEdit.Value = null;
            // 
            // notesEdit
            // 
            this.notesEdit.Caption = StringTable.GetResourceString(14444);
            this.notesEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.notesEdit.CaptionClickEnabled = false;
            this.notesEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.notesEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.notesEdit.CaptionVisible = true;
            this.notesEdit.CaptionWidth = 150;
            this.notesEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.notesEdit.DisplayOnly = false;
            this.notesEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.notesEdit.Location = new System.Drawing.Point(3, 51);
            this.notesEdit.MultiLine = true;
            this.notesEdit.Name = StringTable.GetResourceString(320077);
            this.notesEdit.Padding = new System.Windows.Forms.Padding(2);
            this.notesEdit.ReadOnly = false;
            this.notesEdit.Size = new System.Drawing.Size(418, 80);
            this.notesEdit.TabIndex = 2;
            this.notesEdit.Touched = false;
            this.notesEdit.Value = null;
            // 
            // SummaryEntityEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(407, 117);
            this.Controls.Add(this.notesEdit);
            this.Controls.Add(this.customTextEdit);
            this.Controls.Add(this.mainTextEdit);
            this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Name = StringTable.GetResourceString(321586);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(424, 134);
            this.ResumeLayout(false);
        }

        private void InitializeEditor()
        {
            InitializeValidation();
            EditorRegistry.Register(this);
        }

        #region overrides

        public bool IsReadOnly
        {
            get
            {
                return editingFlag;
            }
            set
            {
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

        /// <summary>
        /// Reset any connected objects from the contained object
        /// </summary>
        public void Reset()
        {

        }

        public System.Windows.Forms.TabControl Tabs
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region " standard entity editor "

        private bool editingFlag = false;

        private EditorHelper entityEditorHelper;

        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        #endregion

        #region " any calls to global and local validation "
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// This is the object that tracks GlobalValidation, LocalValidation and Mandatory status on this editor
        /// </summary>
        public ControlCaptionMap BindingManager
        {
            get
            {
                return controlTags;
            }
        }

        #endregion

        #region generated form

        private Tordaza.BowTieXP.Controls.TxtEdit mainTextEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit customTextEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit notesEdit;
        #endregion

        private void InitializeValidation()
        {
            // Required for any global validation in this entity editor.  Call it after the call to initializeComponent
            // Required for local validation in this entity editor.  Call it after the call to initializeComponent.
            controlTags.Add(mainTextEdit, StringTable.GetResourceString(93651));
            controlTags.Add(customTextEdit, StringTable.GetResourceString(5162));
            controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
        }

        public void LoadEntities(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities, Tordaza.BowTieXP.Data.IBowTieList list)
        {
        }
    }
}
