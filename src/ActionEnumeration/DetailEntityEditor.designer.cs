namespace ActionEnumeration
{
    internal sealed class DetailEntityEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        public DetailEntityEditor()
        {
            InitializeComponent();
            InitializeEditor();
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
            detailsEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            notesEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            mainTextEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.SuspendLayout();
            // 
            // detailsEdit
            // 
            this.detailsEdit.Caption = StringTable.GetResourceString(321633);
            this.detailsEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.detailsEdit.CaptionClickEnabled = false;
            this.detailsEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.detailsEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.detailsEdit.CaptionVisible = true;
            this.detailsEdit.CaptionWidth = 175;
            this.detailsEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.detailsEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsEdit.Location = new System.Drawing.Point(0, 48);
            this.detailsEdit.MultiLine = true;
            this.detailsEdit.Name = StringTable.GetResourceString(321666);
            this.detailsEdit.Padding = new System.Windows.Forms.Padding(2);
            this.detailsEdit.ReadOnly = false;
            this.detailsEdit.Size = new System.Drawing.Size(500, 252);
            this.detailsEdit.TabIndex = 8;
            this.detailsEdit.Touched = false;
            this.detailsEdit.Value = null;
            // 
            // notesEdit
            // 
            this.notesEdit.Caption = StringTable.GetResourceString(14444);
            this.notesEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.notesEdit.CaptionClickEnabled = false;
            this.notesEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.notesEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.notesEdit.CaptionVisible = true;
            this.notesEdit.CaptionWidth = 175;
            this.notesEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.notesEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.notesEdit.Location = new System.Drawing.Point(0, 0);
            this.notesEdit.MultiLine = false;
            this.notesEdit.Name = StringTable.GetResourceString(321711);
            this.notesEdit.Padding = new System.Windows.Forms.Padding(2);
            this.notesEdit.ReadOnly = false;
            this.notesEdit.Size = new System.Drawing.Size(500, 24);
            this.notesEdit.TabIndex = 9;
            this.notesEdit.Touched = false;
            this.notesEdit.Value = null;
            // 
            // mainTextEdit
            // 
            this.mainTextEdit.Caption = StringTable.GetResourceString(93651);
            this.mainTextEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mainTextEdit.CaptionClickEnabled = false;
            this.mainTextEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.mainTextEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.mainTextEdit.CaptionVisible = true;
            this.mainTextEdit.CaptionWidth = 175;
            this.mainTextEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.mainTextEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainTextEdit.Location = new System.Drawing.Point(0, 24);
            this.mainTextEdit.MultiLine = false;
            this.mainTextEdit.Name = StringTable.GetResourceString(321748);
            this.mainTextEdit.Padding = new System.Windows.Forms.Padding(2);
            this.mainTextEdit.ReadOnly = false;
            this.mainTextEdit.Size = new System.Drawing.Size(500, 24);
            this.mainTextEdit.TabIndex = 10;
            this.mainTextEdit.Touched = false;
            this.mainTextEdit.Value = null;
            // 
            // DetailEntityEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 132);
            this.Controls.Add(this.detailsEdit);
            this.Controls.Add(this.notesEdit);
            this.Controls.Add(this.mainTextEdit);
            this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Name = StringTable.GetResourceString(321771);
            this.Size = new System.Drawing.Size(500, 300);
            this.ResumeLayout(false);
        }

        private void InitializeEditor()
        {
            InitializeValidation();
            EditorRegistry.Register(this);
        }

        #region overrides

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory)
                notesEdit.Select();
        }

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

        private System.ComponentModel.IContainer components = null;
        private Tordaza.BowTieXP.Controls.TxtEdit detailsEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit notesEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit mainTextEdit;
        #endregion

        private void InitializeValidation()
        {
            // Required for any global validation in this entity editor.
            // Required for local validation in this entity editor and is an extension of the
            // original generated file.
            controlTags.Add(mainTextEdit, StringTable.GetResourceString(93651));
            controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
            controlTags.Add(detailsEdit, StringTable.GetResourceString(94005));
        }

        public void LoadEntities(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities, Tordaza.BowTieXP.Data.IBowTieList list)
        {
        }
    }
}
