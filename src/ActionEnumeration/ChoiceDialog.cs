/*
 * Runs a modal dialog that asks the user to pick one of two options and enter a numeric limit. A
 * caller presets SelectFirstOption and Limit, shows the dialog, and reads both back once
 * DialogResult is OK. The OK and Cancel handlers set DialogResult and close the form.
 */
using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed class ChoiceDialog : Form 
	{
        public ChoiceDialog()
        {
            // This runs before InitializeComponent, so it acts on the form before any child
            // control has been created.
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }


        public bool SelectFirstOption
        {
            get
            {
                return firstOptionRadioButton.Checked;
            }
            set
            {
                firstOptionRadioButton.Checked = value;
                // Both buttons are set explicitly, so a false value checks the second option
                // instead of leaving neither option checked.
                secondOptionRadioButton.Checked = !value;
            }
        }

        public int Limit
        {
            get
            {
                decimal val = limitUpDown.Value;
                // Math.Round on a decimal rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
                return (int)Math.Round(val);
            }
            set
            {
                // A value outside the up-down's Minimum and Maximum makes NumericUpDown throw
                // ArgumentOutOfRangeException.
                limitUpDown.Value = value;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
            global::System.ComponentModel.ComponentResourceManager a = new global::System.ComponentModel.ComponentResourceManager(typeof(ChoiceDialog));
            okButton = new global::System.Windows.Forms.Button();
            cancelButton = new global::System.Windows.Forms.Button();
            firstOptionRadioButton = new global::System.Windows.Forms.RadioButton();
            secondOptionRadioButton = new global::System.Windows.Forms.RadioButton();
            limitUpDown = new global::System.Windows.Forms.NumericUpDown();
            label1 = new global::System.Windows.Forms.Label();
            label2 = new global::System.Windows.Forms.Label();
            ((global::System.ComponentModel.ISupportInitialize)(limitUpDown)).BeginInit();
            SuspendLayout();
            a.ApplyResources(okButton, "c8134a24afc3c7612ae443985632982b8");
            okButton.Name = "c8134a24afc3c7612ae443985632982b8";
            okButton.Click += new global::System.EventHandler(okButton_Click);
            a.ApplyResources(cancelButton, "cd4e42571b9c608a54e7186e49bdfd16a");
            cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cd4e42571b9c608a54e7186e49bdfd16a";
            cancelButton.Click += new global::System.EventHandler(cancelButton_Click);
            a.ApplyResources(firstOptionRadioButton, "c7af94600dce6368856c4a0fa6bf0a56a");
            firstOptionRadioButton.Checked = true;
            firstOptionRadioButton.Name = "c7af94600dce6368856c4a0fa6bf0a56a";
            firstOptionRadioButton.TabStop = true;
            firstOptionRadioButton.UseVisualStyleBackColor = true;
            a.ApplyResources(secondOptionRadioButton, "c2cd360f2f55c9befb0b4829f978e1132");
            secondOptionRadioButton.Name = "c2cd360f2f55c9befb0b4829f978e1132";
            secondOptionRadioButton.UseVisualStyleBackColor = true;
            a.ApplyResources(limitUpDown, "ccf9d340474d86a6779e6708b31fb3ae8");
            limitUpDown.Name = "ccf9d340474d86a6779e6708b31fb3ae8";
            limitUpDown.Value = new decimal(new int[] { 6, 0, 0, 0});
            a.ApplyResources(label1, "c3d3dda499e95c64e9aec43315185ce43");
            label1.Name = "c3d3dda499e95c64e9aec43315185ce43";
            a.ApplyResources(label2, "cf3503ba1f2049f0482db8323b6a0a48f");
            label2.Name = "cf3503ba1f2049f0482db8323b6a0a48f";
            AcceptButton = okButton;
            a.ApplyResources(this, "$this");
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(limitUpDown);
            Controls.Add(secondOptionRadioButton);
            Controls.Add(firstOptionRadioButton);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "cac834e6579da6f3296987a8b9e2ae02d";
            ((global::System.ComponentModel.ISupportInitialize)(limitUpDown)).EndInit();
            ResumeLayout(false);
        }
		#endregion

        private Button okButton; 
        private Button cancelButton;
        private RadioButton firstOptionRadioButton;
        private RadioButton secondOptionRadioButton;
        private NumericUpDown limitUpDown; 
        private Label label1; 
        private Label label2;
        private System.ComponentModel.IContainer components = null;  
    }
}
