using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Prompt for a line of text
    /// </summary>
    public sealed class InputDialog : Form
    {
        private System.Windows.Forms.TextBox inputTextBox;
        private System.Windows.Forms.Label promptLabel;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialize Form
        /// </summary>
        public InputDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();

            DialogResult = DialogResult.None;

            AdjustDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// When Dpi Changed
        /// </summary>
        /// <param name="e">Args</param>
#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            AdjustDpi(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        /// <summary>
        /// Adjust Dpi
        /// </summary>
        /// <param name="oldDpi"></param>
        /// <param name="newDpi"></param>
        private void AdjustDpi(int oldDpi, int newDpi)
        {
            Tordaza.Windows.Forms.DpiTools.FixFormIcon(this, 32);
        }

        /// <summary>
        /// The text is returned whichever button closed the dialog, so callers check DialogResult
        /// first.
        /// </summary>
        public string InputText => inputTextBox.Text;

        private void OnOkClick(object sender, EventArgs e)
        {
            // Enter also ends up here through AcceptButton, and Esc reaches Cancel through
            // CancelButton.
            DialogResult = DialogResult.OK;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control's Name comes from the same resource id as its ApplyResources key.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(InputDialog));
            inputTextBox = new System.Windows.Forms.TextBox();
            promptLabel = new System.Windows.Forms.Label();
            buttonPanel = new System.Windows.Forms.Panel();
            cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            buttonPanel.SuspendLayout();
            this.SuspendLayout();

            //
            // inputTextBox
            //
            inputTextBox.AcceptsReturn = true;
            resources.ApplyResources(inputTextBox, StringTable.GetResourceString(167198));
            inputTextBox.Name = StringTable.GetResourceString(167198);

            //
            // promptLabel
            //
            resources.ApplyResources(promptLabel, StringTable.GetResourceString(167211));
            promptLabel.Name = StringTable.GetResourceString(167211);

            //
            // buttonPanel
            //
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            resources.ApplyResources(buttonPanel, StringTable.GetResourceString(160657));
            buttonPanel.Name = StringTable.GetResourceString(160657);

            //
            // cancelButton
            //
            resources.ApplyResources(cancelButton, StringTable.GetResourceString(3913));
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = StringTable.GetResourceString(3913);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(OnCancelClick);

            //
            // okButton
            //
            resources.ApplyResources(okButton, StringTable.GetResourceString(148468));
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = StringTable.GetResourceString(148468);
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(OnOkClick);

            //
            // InputDialog
            //
            this.AcceptButton = okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = cancelButton;
            this.Controls.Add(buttonPanel);
            this.Controls.Add(promptLabel);
            this.Controls.Add(inputTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(167244);
            this.ShowInTaskbar = false;
            this.Tag = StringTable.GetResourceString(38635);
            buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
