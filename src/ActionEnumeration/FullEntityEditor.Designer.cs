using Tordaza.BowTieXP.Controls;
using System.Windows.Forms;

namespace ActionEnumeration
{
    partial class FullEntityEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit Dispose call. From a finalizer, with
            // disposing false, only the base cleanup runs.
            if (disposing)
            {
                // Stays null when the designer adds no components, as in this control.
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
        private void InitializeComponent() {
            this.descriptionEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.pathEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.documentCategoryEdit = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.categoryEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.controlEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.SuspendLayout();
            // 
            // descriptionEdit
            // 
            this.descriptionEdit.Caption = "El. paskirtis";
            this.descriptionEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.descriptionEdit.CaptionClickEnabled = false;
            this.descriptionEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.descriptionEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.descriptionEdit.CaptionVisible = true;
            this.descriptionEdit.CaptionWidth = 175;
            this.descriptionEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.descriptionEdit.DisplayOnly = false;
            this.descriptionEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionEdit.Location = new System.Drawing.Point(3, 27);
            this.descriptionEdit.MultiLine = false;
            this.descriptionEdit.Name = "descriptionEdit";
            this.descriptionEdit.Padding = new System.Windows.Forms.Padding(2);
            this.descriptionEdit.ReadOnly = false;
            this.descriptionEdit.Size = new System.Drawing.Size(500, 24);
            this.descriptionEdit.TabIndex = 1;
            this.descriptionEdit.Touched = false;
            this.descriptionEdit.Value = null;
            // 
            // pathEdit
            // 
            this.pathEdit.Caption = "Path";
            this.pathEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pathEdit.CaptionClickEnabled = false;
            this.pathEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.pathEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pathEdit.CaptionVisible = true;
            this.pathEdit.CaptionWidth = 175;
            this.pathEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.pathEdit.DisplayOnly = false;
            this.pathEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.pathEdit.Location = new System.Drawing.Point(3, 3);
            this.pathEdit.MultiLine = false;
            this.pathEdit.Name = "pathEdit";
            this.pathEdit.Padding = new System.Windows.Forms.Padding(2);
            this.pathEdit.ReadOnly = false;
            this.pathEdit.Size = new System.Drawing.Size(500, 24);
            this.pathEdit.TabIndex = 0;
            this.pathEdit.Touched = false;
            this.pathEdit.Value = null;
            // 
            // documentCategoryEdit
            // 
            this.documentCategoryEdit.Button1Enabled = false;
            this.documentCategoryEdit.Button1ImageTag = "tree/tree_clearall.gif";
            this.documentCategoryEdit.Button1ToolTip = "";
            this.documentCategoryEdit.Button1Visible = false;
            this.documentCategoryEdit.Button2Enabled = false;
            this.documentCategoryEdit.Button2ImageTag = "tree/tree_expand.gif";
            this.documentCategoryEdit.Button2ToolTip = "";
            this.documentCategoryEdit.Button2Visible = false;
            this.documentCategoryEdit.Caption = "Kategorija";
            this.documentCategoryEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.documentCategoryEdit.CaptionClickEnabled = false;
            this.documentCategoryEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.documentCategoryEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.documentCategoryEdit.CaptionVisible = true;
            this.documentCategoryEdit.CaptionWidth = 175;
            this.documentCategoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.documentCategoryEdit.DisplayOnly = false;
            this.documentCategoryEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.documentCategoryEdit.DropDownWidth = 150;
            this.documentCategoryEdit.Location = new System.Drawing.Point(3, 51);
            this.documentCategoryEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.documentCategoryEdit.Name = "documentCategoryEdit";
            this.documentCategoryEdit.Padding = new System.Windows.Forms.Padding(2);
            this.documentCategoryEdit.ReadOnly = false;
            this.documentCategoryEdit.Size = new System.Drawing.Size(500, 25);
            this.documentCategoryEdit.TabIndex = 2;
            this.documentCategoryEdit.Touched = false;
            this.documentCategoryEdit.Value = null;
            // 
            // categoryEdit
            // 
            this.categoryEdit.Button1Enabled = true;
            this.categoryEdit.Button1ImageTag = "";
            this.categoryEdit.Button1ToolTip = "";
            this.categoryEdit.Button1Visible = false;
            this.categoryEdit.Button2Enabled = true;
            this.categoryEdit.Button2ImageTag = "";
            this.categoryEdit.Button2ToolTip = "";
            this.categoryEdit.Button2Visible = false;
            this.categoryEdit.Caption = "LIU kategorija";
            this.categoryEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.categoryEdit.CaptionClickEnabled = false;
            this.categoryEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.categoryEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.categoryEdit.CaptionVisible = true;
            this.categoryEdit.CaptionWidth = 175;
            this.categoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.categoryEdit.DisplayOnly = false;
            this.categoryEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.categoryEdit.DrawItemHandler = null;
            this.categoryEdit.DropDownWidth = 288;
            this.categoryEdit.Location = new System.Drawing.Point(3, 76);
            this.categoryEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.categoryEdit.Name = "categoryEdit";
            this.categoryEdit.Padding = new System.Windows.Forms.Padding(2);
            this.categoryEdit.ReadOnly = false;
            this.categoryEdit.Size = new System.Drawing.Size(500, 25);
            this.categoryEdit.TabIndex = 3;
            this.categoryEdit.Touched = false;
            this.categoryEdit.Value = null;
            // 
            // controlEdit
            // 
            this.controlEdit.Button1Enabled = true;
            this.controlEdit.Button1ImageTag = "";
            this.controlEdit.Button1ToolTip = "";
            this.controlEdit.Button1Visible = false;
            this.controlEdit.Button2Enabled = true;
            this.controlEdit.Button2ImageTag = "";
            this.controlEdit.Button2ToolTip = "";
            this.controlEdit.Button2Visible = false;
            this.controlEdit.Caption = "Kontrolė";
            this.controlEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.controlEdit.CaptionClickEnabled = false;
            this.controlEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.controlEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.controlEdit.CaptionVisible = true;
            this.controlEdit.CaptionWidth = 175;
            this.controlEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.controlEdit.DisplayOnly = false;
            this.controlEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.controlEdit.DrawItemHandler = null;
            this.controlEdit.DropDownWidth = 288;
            this.controlEdit.Location = new System.Drawing.Point(3, 101);
            this.controlEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.controlEdit.Name = "controlEdit";
            this.controlEdit.Padding = new System.Windows.Forms.Padding(2);
            this.controlEdit.ReadOnly = false;
            this.controlEdit.Size = new System.Drawing.Size(500, 25);
            this.controlEdit.TabIndex = 4;
            this.controlEdit.Touched = false;
            this.controlEdit.Value = null;

            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 129);
            this.Controls.Add(this.controlEdit);
            this.Controls.Add(this.categoryEdit);
            this.Controls.Add(this.documentCategoryEdit);
            this.Controls.Add(this.descriptionEdit);
            this.Controls.Add(this.pathEdit);
            this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Name = "FullEntityEditor";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(503, 133);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
