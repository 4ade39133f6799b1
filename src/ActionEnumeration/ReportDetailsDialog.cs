using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Asks the user, before an error report goes out, what they were doing and how they can be
    /// reached.
    /// </summary>
    internal sealed class ReportDetailsDialog : Form
    {
        private Label descriptionLabel;
        private TextBox descriptionTextBox;
        private Label contactLabel;
        private TextBox contactTextBox;
        private Button sendButton;
        private Button cancelButton;

        public ReportDetailsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// What the user was doing when the error happened.
        /// </summary>
        public string Description
        {
            // Nothing stops Send when this is empty.
            get { return descriptionTextBox.Text; }
        }

        /// <summary>
        /// How the user can be reached (may be empty).
        /// </summary>
        public string Contact
        {
            get { return contactTextBox.Text; }
        }

        /// <summary>
        /// Positions are pixels at 96 DPI, scaled to the screen by AutoScaleMode.Dpi. The
        /// description box stretches with the form, while the contact field and buttons keep to the
        /// bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.descriptionLabel = new Label();
            this.descriptionTextBox = new TextBox();
            this.contactLabel = new Label();
            this.contactTextBox = new TextBox();
            this.sendButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new Point(12, 12);
            this.descriptionLabel.Text = "What were you doing when the error happened?";
            this.descriptionTextBox.Location = new Point(12, 32);
            this.descriptionTextBox.Size = new Size(400, 120);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.ScrollBars = ScrollBars.Vertical;
            this.descriptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.contactLabel.AutoSize = true;
            this.contactLabel.Location = new Point(12, 162);
            this.contactLabel.Text = "E-mail address (optional):";
            this.contactLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.contactTextBox.Location = new Point(12, 182);
            this.contactTextBox.Size = new Size(400, 20);
            this.contactTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sendButton.Location = new Point(256, 214);
            this.sendButton.Size = new Size(75, 23);
            this.sendButton.Text = "Send";
            this.sendButton.DialogResult = DialogResult.OK;
            this.sendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Location = new Point(337, 214);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.AcceptButton = this.sendButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.ClientSize = new Size(424, 249);
            this.Controls.AddRange(new Control[] { this.descriptionLabel, this.descriptionTextBox, this.contactLabel, this.contactTextBox, this.sendButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Error report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
