namespace ActionEnumeration
{
    internal partial class EscalationFactorEditor
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer components are released only when disposing explicitly; the base call always
        /// runs.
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EscalationFactorEditor));
            this.btnViewCriteria = new System.Windows.Forms.Button();
            this.txtExpectedFatalities = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtConsequenceTooBad = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.categoryEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.cboSuccessLikelihood = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.chkRequiresConsequenceTables = new Tordaza.BowTieXP.Controls.BoolEdit();
            this.txtAcceptableFatalities = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.SuspendLayout();
            //
            // btnViewCriteria
            //
            this.btnViewCriteria.Anchor = System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left;
            this.btnViewCriteria.Image = (System.Drawing.Image)(resources.GetObject(StringTable.GetResourceString(330071)));
            this.btnViewCriteria.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnViewCriteria.Location = new System.Drawing.Point(180, 214);
            this.btnViewCriteria.Name = StringTable.GetResourceString(330114);
            this.btnViewCriteria.Size = new System.Drawing.Size(188, 24);
            this.btnViewCriteria.TabIndex = 6;
            this.btnViewCriteria.Tag = StringTable.GetResourceString(16954);
            this.btnViewCriteria.Text = StringTable.GetResourceString(330145);
            this.btnViewCriteria.Click += new System.EventHandler(this.btnViewCriteria_Click);
            //
            // txtExpectedFatalities
            //
            this.txtExpectedFatalities.Caption = StringTable.GetResourceString(5162);
            this.txtExpectedFatalities.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtExpectedFatalities.CaptionClickEnabled = false;
            this.txtExpectedFatalities.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtExpectedFatalities.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtExpectedFatalities.CaptionVisible = true;
            this.txtExpectedFatalities.CaptionWidth = 175;
            this.txtExpectedFatalities.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtExpectedFatalities.DisplayOnly = false;
            this.txtExpectedFatalities.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtExpectedFatalities.Location = new System.Drawing.Point(3, 27);
            this.txtExpectedFatalities.MultiLine = false;
            this.txtExpectedFatalities.Name = StringTable.GetResourceString(320060);
            this.txtExpectedFatalities.Padding = new System.Windows.Forms.Padding(2);
            this.txtExpectedFatalities.ReadOnly = false;
            this.txtExpectedFatalities.Size = new System.Drawing.Size(473, 24);
            this.txtExpectedFatalities.TabIndex = 1;
            this.txtExpectedFatalities.Touched = false;
            this.txtExpectedFatalities.Value = null;
            //
            // txtConsequenceTooBad
            //
            this.txtConsequenceTooBad.Caption = StringTable.GetResourceString(14444);
            this.txtConsequenceTooBad.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtConsequenceTooBad.CaptionClickEnabled = false;
            this.txtConsequenceTooBad.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtConsequenceTooBad.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtConsequenceTooBad.CaptionVisible = true;
            this.txtConsequenceTooBad.CaptionWidth = 175;
            this.txtConsequenceTooBad.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtConsequenceTooBad.DisplayOnly = false;
            this.txtConsequenceTooBad.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtConsequenceTooBad.Location = new System.Drawing.Point(3, 51);
            this.txtConsequenceTooBad.MultiLine = true;
            this.txtConsequenceTooBad.Name = StringTable.GetResourceString(320077);
            this.txtConsequenceTooBad.Padding = new System.Windows.Forms.Padding(2);
            this.txtConsequenceTooBad.ReadOnly = false;
            this.txtConsequenceTooBad.Size = new System.Drawing.Size(473, 91);
            this.txtConsequenceTooBad.TabIndex = 2;
            this.txtConsequenceTooBad.Touched = false;
            this.txtConsequenceTooBad.Value = null;
            //
            // categoryEdit
            //
            this.categoryEdit.Button1Enabled = true;
            this.categoryEdit.Button1Image = null;
            this.categoryEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.categoryEdit.Button1ImageTag = "";
            this.categoryEdit.Button1ToolTip = "";
            this.categoryEdit.Button1Visible = false;
            this.categoryEdit.Button2Enabled = true;
            this.categoryEdit.Button2Image = null;
            this.categoryEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.categoryEdit.Button2ImageTag = "";
            this.categoryEdit.Button2ToolTip = "";
            this.categoryEdit.Button2Visible = false;
            this.categoryEdit.Caption = StringTable.GetResourceString(21996);
            this.categoryEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.categoryEdit.CaptionClickEnabled = false;
            this.categoryEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.categoryEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.categoryEdit.CaptionVisible = true;
            this.categoryEdit.CaptionWidth = 175;
            this.categoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.categoryEdit.DisplayOnly = false;
            this.categoryEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.categoryEdit.DrawItemHandler = null;
            this.categoryEdit.DropDownWidth = 276;
            this.categoryEdit.Location = new System.Drawing.Point(3, 142);
            this.categoryEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.categoryEdit.Name = StringTable.GetResourceString(329205);
            this.categoryEdit.Padding = new System.Windows.Forms.Padding(2);
            this.categoryEdit.ReadOnly = false;
            this.categoryEdit.Size = new System.Drawing.Size(473, 25);
            this.categoryEdit.TabIndex = 3;
            this.categoryEdit.Touched = false;
            this.categoryEdit.Value = null;
            //
            // cboSuccessLikelihood
            //
            this.cboSuccessLikelihood.Button1Enabled = true;
            this.cboSuccessLikelihood.Button1Image = null;
            this.cboSuccessLikelihood.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cboSuccessLikelihood.Button1ImageTag = "";
            this.cboSuccessLikelihood.Button1ToolTip = "";
            this.cboSuccessLikelihood.Button1Visible = false;
            this.cboSuccessLikelihood.Button2Enabled = true;
            this.cboSuccessLikelihood.Button2Image = null;
            this.cboSuccessLikelihood.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cboSuccessLikelihood.Button2ImageTag = "";
            this.cboSuccessLikelihood.Button2ToolTip = "";
            this.cboSuccessLikelihood.Button2Visible = false;
            this.cboSuccessLikelihood.Caption = StringTable.GetResourceString(21987);
            this.cboSuccessLikelihood.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboSuccessLikelihood.CaptionClickEnabled = false;
            this.cboSuccessLikelihood.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.cboSuccessLikelihood.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboSuccessLikelihood.CaptionVisible = true;
            this.cboSuccessLikelihood.CaptionWidth = 175;
            this.cboSuccessLikelihood.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.cboSuccessLikelihood.DisplayOnly = false;
            this.cboSuccessLikelihood.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboSuccessLikelihood.DrawItemHandler = null;
            this.cboSuccessLikelihood.DropDownWidth = 270;
            this.cboSuccessLikelihood.Location = new System.Drawing.Point(3, 167);
            this.cboSuccessLikelihood.MinimumSize = new System.Drawing.Size(0, 25);
            this.cboSuccessLikelihood.Name = StringTable.GetResourceString(325522);
            this.cboSuccessLikelihood.Padding = new System.Windows.Forms.Padding(2);
            this.cboSuccessLikelihood.ReadOnly = false;
            this.cboSuccessLikelihood.Size = new System.Drawing.Size(473, 25);
            this.cboSuccessLikelihood.TabIndex = 4;
            this.cboSuccessLikelihood.Touched = false;
            this.cboSuccessLikelihood.Value = null;
            //
            // chkRequiresConsequenceTables
            //
            this.chkRequiresConsequenceTables.Caption = StringTable.GetResourceString(329433);
            this.chkRequiresConsequenceTables.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkRequiresConsequenceTables.CaptionClickEnabled = false;
            this.chkRequiresConsequenceTables.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.chkRequiresConsequenceTables.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkRequiresConsequenceTables.CaptionVisible = false;
            this.chkRequiresConsequenceTables.CaptionWidth = 175;
            this.chkRequiresConsequenceTables.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.chkRequiresConsequenceTables.DisplayOnly = false;
            this.chkRequiresConsequenceTables.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkRequiresConsequenceTables.Location = new System.Drawing.Point(3, 192);
            this.chkRequiresConsequenceTables.Name = StringTable.GetResourceString(341394);
            this.chkRequiresConsequenceTables.Padding = new System.Windows.Forms.Padding(2);
            this.chkRequiresConsequenceTables.ReadOnly = false;
            this.chkRequiresConsequenceTables.Size = new System.Drawing.Size(473, 21);
            this.chkRequiresConsequenceTables.TabIndex = 5;
            this.chkRequiresConsequenceTables.Touched = false;
            this.chkRequiresConsequenceTables.Value = null;
            //
            // txtAcceptableFatalities
            //
            this.txtAcceptableFatalities.Caption = StringTable.GetResourceString(93651);
            this.txtAcceptableFatalities.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAcceptableFatalities.CaptionClickEnabled = false;
            this.txtAcceptableFatalities.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtAcceptableFatalities.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAcceptableFatalities.CaptionVisible = true;
            this.txtAcceptableFatalities.CaptionWidth = 175;
            this.txtAcceptableFatalities.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtAcceptableFatalities.DisplayOnly = false;
            this.txtAcceptableFatalities.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtAcceptableFatalities.Location = new System.Drawing.Point(3, 3);
            this.txtAcceptableFatalities.MultiLine = false;
            this.txtAcceptableFatalities.Name = StringTable.GetResourceString(320043);
            this.txtAcceptableFatalities.Padding = new System.Windows.Forms.Padding(2);
            this.txtAcceptableFatalities.ReadOnly = false;
            this.txtAcceptableFatalities.Size = new System.Drawing.Size(473, 24);
            this.txtAcceptableFatalities.TabIndex = 0;
            this.txtAcceptableFatalities.Touched = false;
            this.txtAcceptableFatalities.Value = null;
            //
            // EscalationFactorEditor
            //
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(446, 229);
            this.Controls.Add(this.chkRequiresConsequenceTables);
            this.Controls.Add(this.cboSuccessLikelihood);
            this.Controls.Add(this.categoryEdit);
            this.Controls.Add(this.txtConsequenceTooBad);
            this.Controls.Add(this.txtExpectedFatalities);
            this.Controls.Add(this.txtAcceptableFatalities);
            this.Controls.Add(this.btnViewCriteria);
            this.Name = StringTable.GetResourceString(341435);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(479, 245);
            this.ResumeLayout(false);
        }
    }
}
