using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class GuidDisplayForm : Form
    {
        TextBox guidTextBox;
        Label guidLabel;
        Button okButton;
        Button copyButton;
        ToolTip toolTip;

        IContainer components = null;

        public GuidDisplayForm()
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();
            this.guidTextBox.Text = "";
            UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            UpdateImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        void UpdateImages(int oldDpi, int newDpi)
        {
            // The image is regenerated from SVG at the new DPI rather than scaled from the old
            // bitmap.
            this.copyButton.UpdateOptionalImageFromSvg(16, newDpi);
        }

        public void ShowEntity(Entity entity)
        {
            // Clipboard.SetText rejects an empty string, so nothing is copied before ShowEntity is
            // called.
            this.guidTextBox.Text = entity.Guid.ToString();
        }

        void copyButton_Click(object sender, System.EventArgs e)
        {
            if (guidTextBox.Text != "")
                Clipboard.SetText(guidTextBox.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(GuidDisplayForm));
            this.guidTextBox = new TextBox();
            this.guidLabel = new Label();
            this.okButton = new Button();
            this.copyButton = new Button();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();

            resources.ApplyResources(this.guidTextBox, StringTable.GetResourceString(319992));
            this.guidTextBox.Name = StringTable.GetResourceString(319992);
            this.guidTextBox.ReadOnly = true;

            resources.ApplyResources(this.guidLabel, StringTable.GetResourceString(320007));
            this.guidLabel.Name = StringTable.GetResourceString(320007);

            this.okButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
            this.okButton.Name = StringTable.GetResourceString(3945);
            this.okButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.copyButton, StringTable.GetResourceString(1405));
            this.copyButton.Name = StringTable.GetResourceString(1405);
            this.copyButton.Tag = StringTable.GetResourceString(44753);
            this.toolTip.SetToolTip(this.copyButton, resources.GetString(StringTable.GetResourceString(161109)));
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += copyButton_Click;

            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.okButton;
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.guidLabel);
            this.Controls.Add(this.guidTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = StringTable.GetResourceString(320018);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
