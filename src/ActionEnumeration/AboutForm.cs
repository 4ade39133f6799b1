/*
 * Shows a borderless about box for the current file. The constructor builds the controls, then
 * sets an information icon and a logo scaled to fit the picture box. On load, the company, author,
 * e-mail and summary are copied from the current file's settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza;

namespace ActionEnumeration
{
    sealed class AboutForm : Form
    {
        Label _label1;
        Label _label2;
        TextBox _caseFileSummeryTextBox;
        Label _lblCompany;
        Button _okButton;
        LinkLabel _lblEmail;
        Label _label3;
        Label _lblAuthor;
        Label _label;
        Panel _panel;
        PictureBox _pictureBox;
        PictureBox _pbIcon;
        IContainer components = null;

        public AboutForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            // Runs after InitializeComponent because it sizes and moves controls that exist only
            // once that method has created them.
            UpdateIcons();
        }

        void UpdateIcons()
        {
            try
            {
                using (Icon icon = SystemIcons.Information)
                    _pbIcon.Image = icon.ToBitmap();

                Image splashImage = LicenseManager2.Instance.LoadLogo();
                // Skipping missing or zero-sized logos avoids dividing by a zero height below.
                if (splashImage != null && splashImage.Width > 0 && splashImage.Height > 0)
                {
                    _pictureBox.Image = splashImage;
                    // Keeps the aspect ratio at the box's fixed height: a 300x100 logo in a box 50
                    // pixels high gives a width of 150, and Ceiling rounds any fractional width
                    // up.
                    double w = splashImage.Width * ((Convert.ToDouble(_pictureBox.Height)) / splashImage.Height);
                    _pictureBox.Width = Convert.ToInt32(Math.Ceiling(w));

                    // align the image with the right edge of the panel
                    Point p = new Point(_pictureBox.Location.X, _pictureBox.Location.Y);
                    // With a panel 400 wide and a box 150 wide, X becomes 245, which leaves a
                    // 5-pixel margin.
                    p.X = _panel.Width - _pictureBox.Width - 5;
                    _pictureBox.Location = p;
                }
            }
            catch (System.ArgumentException ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
            }
        }

        #region Event handlers

        void _okButton_Click(Object sender, EventArgs e)
        {
            Close();
        }

        void DlgIntro_Load(Object sender, EventArgs e)
        {
            // get the information for the about box
            _lblCompany.Text = Tordaza.BowTieXP.Config.Inst.CurrentFile.Company;
            _lblAuthor.Text = Tordaza.BowTieXP.Config.Inst.CurrentFile.Author;
            _lblEmail.Text = Tordaza.BowTieXP.Config.Inst.CurrentFile.AuthorEmail;
            _caseFileSummeryTextBox.Text = Tordaza.BowTieXP.Config.Inst.CurrentFile.CaseFileSummary; ;
            _okButton.Select();
        }

        void _linkLbl_Click(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the site through MainForm2.LaunchWebSite rather than using the e-mail text
            // shown in the link.
            MainForm2.LaunchWebSite();
        }
        #endregion Event handlers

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this._panel = new Panel();
            this._pbIcon = new PictureBox();
            this._pictureBox = new PictureBox();
            this._okButton = new Button();
            this._lblEmail = new LinkLabel();
            this._caseFileSummeryTextBox = new TextBox();
            this._lblCompany = new Label();
            this._lblAuthor = new Label();
            this._label1 = new Label();
            this._label2 = new Label();
            this._label3 = new Label();
            this._label = new Label();
            this._panel.SuspendLayout();
            ((ISupportInitialize)this._pbIcon).BeginInit();
            ((ISupportInitialize)this._pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.BackColor = Color.AliceBlue;
            this._panel.Controls.Add(this._pbIcon);
            this._panel.Controls.Add(this._pictureBox);
            this._panel.Controls.Add(this._okButton);
            this._panel.Controls.Add(this._lblEmail);
            this._panel.Controls.Add(this._caseFileSummeryTextBox);
            this._panel.Controls.Add(this._lblCompany);
            this._panel.Controls.Add(this._lblAuthor);
            this._panel.Controls.Add(this._label1);
            this._panel.Controls.Add(this._label2);
            this._panel.Controls.Add(this._label3);
            this._panel.Controls.Add(this._label);
            resources.ApplyResources(this._panel, StringTable.GetResourceString(1495));
            this._panel.Name = StringTable.GetResourceString(1495);
            // 
            // _pbIcon
            // 
            resources.ApplyResources(this._pbIcon, StringTable.GetResourceString(90571));
            this._pbIcon.Name = StringTable.GetResourceString(90571);
            this._pbIcon.TabStop = false;
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, StringTable.GetResourceString(90586));
            this._pictureBox.Name = StringTable.GetResourceString(90586);
            this._pictureBox.TabStop = false;
            // 
            // _okButton
            // 
            this._okButton.BackColor = Color.Transparent;
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, StringTable.GetResourceString(3945));
            this._okButton.Name = StringTable.GetResourceString(3945);
            this._okButton.UseVisualStyleBackColor = false;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _lblEmail
            // 
            this._lblEmail.BackColor = Color.AliceBlue;
            resources.ApplyResources(this._lblEmail, StringTable.GetResourceString(90605));
            this._lblEmail.ForeColor = Color.DarkBlue;
            this._lblEmail.LinkColor = Color.FromArgb(192, 64, 0);
            this._lblEmail.Name = StringTable.GetResourceString(90605);
            this._lblEmail.LinkClicked += new LinkLabelLinkClickedEventHandler(this._linkLbl_Click);
            // 
            // _caseFileSummeryTextBox
            // 
            this._caseFileSummeryTextBox.BackColor = Color.AliceBlue;
            this._caseFileSummeryTextBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this._caseFileSummeryTextBox, StringTable.GetResourceString(90622));
            this._caseFileSummeryTextBox.ForeColor = Color.DarkBlue;
            this._caseFileSummeryTextBox.Name = StringTable.GetResourceString(90622);
            this._caseFileSummeryTextBox.ReadOnly = true;
            // 
            // _lblCompany
            // 
            this._lblCompany.BackColor = Color.AliceBlue;
            resources.ApplyResources(this._lblCompany, StringTable.GetResourceString(90643));
            this._lblCompany.ForeColor = Color.DarkBlue;
            this._lblCompany.Name = StringTable.GetResourceString(90643);
            // 
            // _lblAuthor
            // 
            this._lblAuthor.BackColor = Color.AliceBlue;
            resources.ApplyResources(this._lblAuthor, StringTable.GetResourceString(90664));
            this._lblAuthor.ForeColor = Color.DarkBlue;
            this._lblAuthor.Name = StringTable.GetResourceString(90664);
            // 
            // _label1
            // 
            this._label1.BackColor = Color.Transparent;
            resources.ApplyResources(this._label1, StringTable.GetResourceString(83826));
            this._label1.Name = StringTable.GetResourceString(83826);
            // 
            // _label2
            // 
            this._label2.BackColor = Color.Transparent;
            resources.ApplyResources(this._label2, StringTable.GetResourceString(13583));
            this._label2.Name = StringTable.GetResourceString(13583);
            // 
            // _label3
            // 
            this._label3.BackColor = Color.Transparent;
            resources.ApplyResources(this._label3, StringTable.GetResourceString(5380));
            this._label3.Name = StringTable.GetResourceString(5380);
            // 
            // _label
            // 
            this._label.BackColor = Color.Transparent;
            resources.ApplyResources(this._label, StringTable.GetResourceString(1437));
            this._label.Name = StringTable.GetResourceString(1437);
            // 
            // AboutForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.ActiveCaption;
            this.CancelButton = this._okButton;
            this.Controls.Add(this._panel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = StringTable.GetResourceString(90683);
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.DlgIntro_Load);
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            ((ISupportInitialize)this._pbIcon).EndInit();
            ((ISupportInitialize)this._pictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }
}
