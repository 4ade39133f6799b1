namespace Tordaza.BowTieXP.Controls
{
    partial class DateTimeOffsetEdit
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
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.locDateTimePicker1 = new ActionEnumeration.DateTimeOffsetPicker();
            this.SuspendLayout();
            // 
            // locDateTimePicker1
            // 
            this.locDateTimePicker1.Location = new System.Drawing.Point(154, 5);
            this.locDateTimePicker1.Name = "locDateTimePicker1";
            this.locDateTimePicker1.Size = new System.Drawing.Size(200, 20);
            this.locDateTimePicker1.TabIndex = 1;
            this.locDateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
            // 
            // DateTimeOffsetEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.locDateTimePicker1);
            this.Name = "DateTimeOffsetEdit";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(372, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ActionEnumeration.DateTimeOffsetPicker locDateTimePicker1;
    }
}
