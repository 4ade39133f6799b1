namespace ActionEnumeration
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal sealed class TextDialog : Form
    {
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label captionLabel;

        private System.ComponentModel.IContainer components = null;

        public TextDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            InitializeDialog();
            UpdateText(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            // Base runs first, so the text is reloaded at the new scaling.
            base.OnDpiChanged(e);

            UpdateText(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        void UpdateText(int oldDpi, int newDpi)
        {
            // Replaces the whole document on each call. The resource must be valid RTF, because
            // the Rtf setter throws ArgumentException otherwise.
            richTextBox.Rtf = ResourceLoader.Instance.ReadTextResource();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // These bits are ORed onto the base styles each time the handle is created, on top
                // of the FixedDialog border.
                createParams.Style |= /*WS_THICKFRAME*/0x00040000;
                createParams.ExStyle |= /*WS_EX_DLGMODALFRAME*/0x00000001;
                return createParams;
            }
        }

        void InitializeDialog()
        {
        }

        void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {

        }

        void TextDialog_Load(object sender, EventArgs e)
        {
            richTextBox.Rtf = ResourceLoader.Instance.ReadTextResource();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextDialog));
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.captionLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // richTextBox
            //
            this.richTextBox.AutoWordSelection = true;
            this.richTextBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.richTextBox, StringTable.GetResourceString(89218));
            this.richTextBox.Name = StringTable.GetResourceString(89218);
            this.richTextBox.ReadOnly = true;
            this.richTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.RichTextBox_LinkClicked);
            //
            // captionLabel
            //
            resources.ApplyResources(this.captionLabel, StringTable.GetResourceString(1437));
            this.captionLabel.Name = StringTable.GetResourceString(1437);
            //
            // okButton
            //
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
            this.okButton.Name = StringTable.GetResourceString(3945);
            //
            // TextDialog
            //
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.okButton;
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(89235);
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.TextDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
