using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class TextInputDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox descriptionBox;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelPrompt;
        private System.Windows.Forms.Panel panelButtons;
        public bool AllowEmpty = true;
        private System.ComponentModel.IContainer components = null;

        public TextInputDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
        }

        public TextInputDialog(string text, bool allowEmpty = true)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            this.descriptionBox.Text = text;
            this.AllowEmpty = allowEmpty;
            descriptionBox_TextChanged(null, null);
        }

        void TextInputDialog_Load(object sender, EventArgs e)
        {
            this.descriptionBox.Select();
            this.descriptionBox.SelectAll();
        }

        void descriptionBox_TextChanged(object sender, EventArgs e)
        {
            this.buttonOK.Enabled = this.AllowEmpty || !string.IsNullOrWhiteSpace(this.descriptionBox.Text);
        }

        public string InputText
        {
            get { return this.descriptionBox.Text; }
            set { this.descriptionBox.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextInputDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.descriptionBox = new System.Windows.Forms.TextBox();
            this.labelPrompt = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, StringTable.GetResourceString( 4130 ));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = StringTable.GetResourceString( 4130 );
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, StringTable.GetResourceString( 3945 ));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = StringTable.GetResourceString( 3945 );
            // 
            // descriptionBox
            // 
            resources.ApplyResources(this.descriptionBox, StringTable.GetResourceString( 234076 ));
            this.descriptionBox.Name = StringTable.GetResourceString( 234076 );
            this.descriptionBox.TextChanged += new System.EventHandler(this.descriptionBox_TextChanged);
            // 
            // labelPrompt
            // 
            resources.ApplyResources(this.labelPrompt, StringTable.GetResourceString( 1437 ));
            this.labelPrompt.Name = StringTable.GetResourceString( 1437 );
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelButtons, StringTable.GetResourceString( 1495 ));
            this.panelButtons.Name = StringTable.GetResourceString( 1495 );
            // 
            // TextInputDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, StringTable.GetResourceString( 1508 ));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.descriptionBox);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString( 234089 );
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.TextInputDialog_Load);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
