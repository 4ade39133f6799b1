namespace ActionEnumeration
{
    sealed partial class MatrixDefinitionPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        private global::Tordaza.BowTieXP.Controls.TxtEdit edName;
        private global::Tordaza.BowTieXP.Controls.ListEdit listMatrixType;
        private global::Tordaza.BowTieXP.Controls.TxtEdit edComments;
        private global::Tordaza.BowTieXP.Controls.TxtEdit ListOwnerType;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.edName = new global::Tordaza.BowTieXP.Controls.TxtEdit();
            this.ListOwnerType = new global::Tordaza.BowTieXP.Controls.TxtEdit();
            this.edComments = new global::Tordaza.BowTieXP.Controls.TxtEdit();
            this.listMatrixType = new global::Tordaza.BowTieXP.Controls.ListEdit();
            this.SuspendLayout();
            
            this.edName.Caption = StringTable.GetResourceString(93651);
            this.edName.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.edName.CaptionClickEnabled = false;
            this.edName.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.edName.CaptionFont = new global::System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.edName.CaptionVisible = true;
            this.edName.CaptionWidth = 175;
            this.edName.CaptionWidthMode = global::Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.edName.DisplayOnly = false;
            this.edName.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.edName.Location = new global::System.Drawing.Point(3, 3);
            this.edName.MinimumSize = new global::System.Drawing.Size(0, 24);
            this.edName.MultiLine = false;
            this.edName.Name = StringTable.GetResourceString(320043);
            this.edName.Padding = new global::System.Windows.Forms.Padding(2);
            this.edName.ReadOnly = false;
            this.edName.Size = new global::System.Drawing.Size(413, 24);
            this.edName.TabIndex = 14;
            this.edName.Touched = false;
            this.edName.Value = null;

            
            // 
            // ListOwnerType
            // 
            this.ListOwnerType.Caption = StringTable.GetResourceString(5162);
            this.ListOwnerType.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.ListOwnerType.CaptionClickEnabled = false;
            this.ListOwnerType.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.ListOwnerType.CaptionFont = new global::System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListOwnerType.CaptionVisible = true;
            this.ListOwnerType.CaptionWidth = 175;
            this.ListOwnerType.CaptionWidthMode = global::Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.ListOwnerType.DisplayOnly = false;
            this.ListOwnerType.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.ListOwnerType.Location = new global::System.Drawing.Point(3, 27);
            this.ListOwnerType.MinimumSize = new global::System.Drawing.Size(0, 24);
            this.ListOwnerType.MultiLine = false;
            this.ListOwnerType.Name = StringTable.GetResourceString(320060);
            this.ListOwnerType.Padding = new global::System.Windows.Forms.Padding(2);
            this.ListOwnerType.ReadOnly = false;
            this.ListOwnerType.Size = new global::System.Drawing.Size(413, 24);
            this.ListOwnerType.TabIndex = 40;
            this.ListOwnerType.Touched = false;
            this.ListOwnerType.Value = null;

            this.edComments.Caption = StringTable.GetResourceString(14444);
            this.edComments.CaptionAlign = global::System.Drawing.ContentAlignment.TopLeft;
            this.edComments.CaptionClickEnabled = false;
            this.edComments.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.edComments.CaptionFont = new global::System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.edComments.CaptionVisible = true;
            this.edComments.CaptionWidth = 175;
            this.edComments.CaptionWidthMode = global::Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.edComments.DisplayOnly = false;
            this.edComments.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.edComments.Location = new global::System.Drawing.Point(3, 51);
            this.edComments.MultiLine = true;
            this.edComments.Name = StringTable.GetResourceString(320077);
            this.edComments.Padding = new global::System.Windows.Forms.Padding(2);
            this.edComments.ReadOnly = false;
            this.edComments.Size = new global::System.Drawing.Size(413, 81);
            this.edComments.TabIndex = 41;
            this.edComments.Touched = false;
            this.edComments.Value = null;
            
            this.listMatrixType.Caption = StringTable.GetResourceString(345272);
            this.listMatrixType.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.listMatrixType.CaptionClickEnabled = false;
            this.listMatrixType.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.listMatrixType.CaptionFont = new global::System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listMatrixType.CaptionVisible = false;
            this.listMatrixType.CaptionWidth = 175;
            this.listMatrixType.CaptionWidthMode = global::Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.listMatrixType.DisplayOnly = false;
            this.listMatrixType.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.listMatrixType.Location = new global::System.Drawing.Point(3, 132);
            this.listMatrixType.MinimumSize = new global::System.Drawing.Size(0, 79);
            this.listMatrixType.Name = StringTable.GetResourceString(345281);
            this.listMatrixType.Padding = new global::System.Windows.Forms.Padding(2);
            this.listMatrixType.ReadOnly = false;
            this.listMatrixType.Size = new global::System.Drawing.Size(413, 79);
            this.listMatrixType.TabIndex = 42;
            this.listMatrixType.Touched = false;
            this.listMatrixType.Value = null;

            // 
            // MatrixDefinitionPanel
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new global::System.Drawing.Size(402, 267);
            this.Controls.Add(this.listMatrixType);
            this.Controls.Add(this.edComments);
            this.Controls.Add(this.ListOwnerType);
            this.Controls.Add(this.edName);
            this.Name = StringTable.GetResourceString(345300);
            this.Padding = new global::System.Windows.Forms.Padding(3);
            this.Size = new global::System.Drawing.Size(419, 267);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
