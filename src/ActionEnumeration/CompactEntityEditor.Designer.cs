using Tordaza.BowTieXP.Controls;
using System.Windows.Forms;

namespace ActionEnumeration
{
    partial class CompactEntityEditor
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
        private void InitializeComponent()
        {
            this.commentEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.descriptionEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.SuspendLayout();

            // 
            // commentEdit
            // 
            this.commentEdit.Caption = "Descr";
            this.commentEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.commentEdit.CaptionClickEnabled = false;
            this.commentEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.commentEdit.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commentEdit.CaptionVisible = true;
            this.commentEdit.CaptionWidth = 175;
            this.commentEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.commentEdit.DisplayOnly = false;
            this.commentEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commentEdit.Location = new System.Drawing.Point(3, 27);
            this.commentEdit.MultiLine = true;
            this.commentEdit.Name = "commentEdit";
            this.commentEdit.Padding = new System.Windows.Forms.Padding(2);
            this.commentEdit.ReadOnly = false;
            this.commentEdit.Size = new System.Drawing.Size(448, 77);
            this.commentEdit.TabIndex = 1;
            this.commentEdit.Touched = false;
            this.commentEdit.Value = null;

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
            this.descriptionEdit.Location = new System.Drawing.Point(3, 3);
            this.descriptionEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.descriptionEdit.MultiLine = false;
            this.descriptionEdit.Name = "descriptionEdit";
            this.descriptionEdit.Padding = new System.Windows.Forms.Padding(2);
            this.descriptionEdit.ReadOnly = false;
            this.descriptionEdit.Size = new System.Drawing.Size(448, 24);
            this.descriptionEdit.TabIndex = 0;
            this.descriptionEdit.Touched = false;
            this.descriptionEdit.Value = null;

            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(448, 87);
            this.Controls.Add(this.commentEdit);
            this.Controls.Add(this.descriptionEdit);
            this.Name = "CompactEntityEditor";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(451, 107);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
