namespace Tordaza.BowTieXP.Controls
{
    partial class DropDownTreeEdit
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbValue = new Tordaza.Windows.Forms.ComboTreeBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cbValue
            // 
            this.cbValue.DroppedDown = false;
            this.cbValue.Location = new System.Drawing.Point(184, 6);
            this.cbValue.Name = "cbValue";
            this.cbValue.SelectedNode = null;
            this.cbValue.Size = new System.Drawing.Size(119, 21);
            this.cbValue.TabIndex = 0;
            this.cbValue.SelectedNodeChanged += new System.EventHandler(this.CbValue_SelectedNodeChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(309, 4);
            this.button1.MaximumSize = new System.Drawing.Size(25, 23);
            this.button1.MinimumSize = new System.Drawing.Size(25, 23);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(25, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(340, 4);
            this.button2.MaximumSize = new System.Drawing.Size(25, 23);
            this.button2.MinimumSize = new System.Drawing.Size(25, 23);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(25, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // DropDownTreeEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cbValue);
            this.Name = "DropDownTreeEdit";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(372, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Tordaza.Windows.Forms.ComboTreeBox cbValue;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
