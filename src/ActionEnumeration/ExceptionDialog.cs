namespace ActionEnumeration {
    internal sealed class ExceptionDialog : System.Windows.Forms.Form {
        private System.Drawing.Size collapsedSize;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.Label continueLabel;
        private System.Windows.Forms.Button detailsButton;
        private System.Windows.Forms.PictureBox errorPictureBox;
        private System.Windows.Forms.Label reportLabel;
        private System.Windows.Forms.TextBox detailsTextBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.PictureBox infoPictureBox;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Button abortButton;
        private System.Windows.Forms.CheckBox sendReportCheckBox;
        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.Panel mainPanel;
        private bool canContinue = true;
        private bool reportHandled = false;
        private System.ComponentModel.IContainer components = null;
        public ExceptionDialog(string message, bool canContinue) {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            SetUp(message, canContinue);
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        public static void RunDpiAwareDialog() {
            Tordaza.Windows.Forms.DpiTools.RunAsDpiAware(() => new ExceptionDialog(StringTable.GetResourceString(501841), true));
        }
        /// <summary>
        /// Re-renders the icons at the new DPI.
        /// </summary>
#if !MONO
        protected override void OnDpiChanged(System.Windows.Forms.DpiChangedEventArgs e) {
            base.OnDpiChanged(e);
            UpdateDpiImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif
        private void UpdateDpiImages(int oldDpi, int newDpi) {
            Tordaza.Windows.Forms.DpiTools.FixFormIcon(this, 32);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(errorPictureBox, 28);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(infoPictureBox, 28);
        }
        private void SetUp(string message, bool canContinue) {
            // Developers start with reporting switched off.
            if (ErrorReporter2.IsDeveloper) sendReportCheckBox.Checked = false;
            detailsTextBox.Text = message;
            this.canContinue = canContinue;
            detailsPanel.Visible = false;
            // The details panel starts hidden, so the form loses its height to start collapsed.
            this.Height = this.Height - detailsPanel.Height;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            if (this.canContinue) {
                CancelButton = abortButton;
                AcceptButton = continueButton;
                continueButton.Enabled = true;
                continueButton.Text = ErrorMessages.FormHandleException_Continue;
            } else {
                CancelButton = abortButton;
                // When continuing is not possible, Enter and Escape both abort.
                AcceptButton = abortButton;
                continueButton.Enabled = false;
                continueButton.Text = ErrorMessages.FormHandleException_CanNotContinue;
            }
        }
        private void ContinueButton_Click(object sender, System.EventArgs e) {
            HandleReport(true);
            DialogResult = System.Windows.Forms.DialogResult.Ignore;
            Close();
        }
        /// <summary>
        /// Runs once per dialog: the button handlers call Close(), which raises Closing and calls
        /// this again, so reportHandled stops a second report.
        /// </summary>
        private void HandleReport(bool continuing) {
            if (sendReportCheckBox.Checked && !reportHandled) {
                // The report dialog appears only when continuing is allowed and chosen; aborting,
                // or closing a dialog that cannot continue, shows the prompt instead.
                if (canContinue & continuing) {
                    ErrorReporter reporter = new ErrorReporter(detailsTextBox.Text);
                    reporter.ShowReportDialog(this);
                } else {
                    using (PromptForm prompt = new PromptForm(detailsTextBox.Text)) {
                        System.Windows.Forms.DialogResult result = prompt.ShowDialog(this);
                    }
                }
                reportHandled = true;
            }
        }
        private void AbortButton_Click(object sender, System.EventArgs e) {
            HandleReport(false);
            DialogResult = System.Windows.Forms.DialogResult.Abort;
            Close();
        }
        private void DetailsButton_Click(object sender, System.EventArgs e) {
            if (!detailsPanel.Visible) {
                // Saved so that collapsing restores the exact size, including any resize the user
                // made while the details were shown.
                collapsedSize = Size;
                detailsPanel.Visible = true;
                // 200 pixels at 96 DPI, scaled to the current DPI; for example 400 at 192 DPI.
                int extraHeight = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 200);
                this.Height += extraHeight;
                // Raises the minimum so the user cannot resize the form small enough to hide the
                // details box.
                MinimumSize = new System.Drawing.Size(MinimumSize.Width, MinimumSize.Height + extraHeight);
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                detailsButton.Text = ErrorMessages.FormHandleError_HideDetails;
            } else {
                detailsPanel.Visible = false;
                int extraHeight = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 200);
                // Cleared before the collapsed size is restored, or the raised minimum would block
                // shrinking.
                MinimumSize = System.Drawing.Size.Empty;
                Size = collapsedSize;
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                detailsButton.Text = ErrorMessages.FormHandleError_ShowDetails;
            }
            // Puts focus back on the default button after the details button took it.
            if (canContinue) {
                continueButton.Focus();
            } else abortButton.Focus();
        }
        /// <summary>
        /// Closing through the title bar also ends here, and counts as continuing.
        /// </summary>
        private void ExceptionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            HandleReport(true);
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDialog));
            titleLabel = new System.Windows.Forms.Label();
            messageLabel = new System.Windows.Forms.Label();
            continueLabel = new System.Windows.Forms.Label();
            continueButton = new System.Windows.Forms.Button();
            abortButton = new System.Windows.Forms.Button();
            detailsButton = new System.Windows.Forms.Button();
            hintLabel = new System.Windows.Forms.Label();
            detailsTextBox = new System.Windows.Forms.TextBox();
            reportLabel = new System.Windows.Forms.Label();
            errorPictureBox = new System.Windows.Forms.PictureBox();
            infoPictureBox = new System.Windows.Forms.PictureBox();
            sendReportCheckBox = new System.Windows.Forms.CheckBox();
            detailsPanel = new System.Windows.Forms.Panel();
            mainPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)errorPictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)infoPictureBox).BeginInit();
            detailsPanel.SuspendLayout();
            mainPanel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(titleLabel, StringTable.GetResourceString(1437));
            titleLabel.Name = StringTable.GetResourceString(1437);
            resources.ApplyResources(messageLabel, StringTable.GetResourceString(5380));
            messageLabel.Name = StringTable.GetResourceString(5380);
            resources.ApplyResources(continueLabel, StringTable.GetResourceString(13583));
            continueLabel.Name = StringTable.GetResourceString(13583);
            continueButton.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            resources.ApplyResources(continueButton, StringTable.GetResourceString(501741));
            continueButton.Name = StringTable.GetResourceString(501741);
            continueButton.Click += new System.EventHandler(ContinueButton_Click);
            abortButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
            resources.ApplyResources(abortButton, StringTable.GetResourceString(501764));
            abortButton.Name = StringTable.GetResourceString(501764);
            abortButton.Click += new System.EventHandler(AbortButton_Click);
            resources.ApplyResources(detailsButton, StringTable.GetResourceString(372529));
            detailsButton.Name = StringTable.GetResourceString(372529);
            detailsButton.Click += new System.EventHandler(DetailsButton_Click);
            resources.ApplyResources(hintLabel, StringTable.GetResourceString(83826));
            hintLabel.Name = StringTable.GetResourceString(83826);
            resources.ApplyResources(detailsTextBox, StringTable.GetResourceString(501140));
            detailsTextBox.Name = StringTable.GetResourceString(501140);
            detailsTextBox.ReadOnly = true;
            resources.ApplyResources(reportLabel, StringTable.GetResourceString(84863));
            reportLabel.Name = StringTable.GetResourceString(84863);
            resources.ApplyResources(errorPictureBox, StringTable.GetResourceString(6456));
            errorPictureBox.Name = StringTable.GetResourceString(6456);
            errorPictureBox.TabStop = false;
            errorPictureBox.Tag = StringTable.GetResourceString(85978);
            resources.ApplyResources(infoPictureBox, StringTable.GetResourceString(85634));
            infoPictureBox.Name = StringTable.GetResourceString(85634);
            infoPictureBox.TabStop = false;
            infoPictureBox.Tag = StringTable.GetResourceString(85978);
            sendReportCheckBox.Checked = true;
            sendReportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(sendReportCheckBox, StringTable.GetResourceString(501779));
            sendReportCheckBox.Name = StringTable.GetResourceString(501779);
            detailsPanel.Controls.Add(detailsTextBox);
            resources.ApplyResources(detailsPanel, StringTable.GetResourceString(84120));
            detailsPanel.Name = StringTable.GetResourceString(84120);
            mainPanel.Controls.Add(abortButton);
            mainPanel.Controls.Add(detailsButton);
            mainPanel.Controls.Add(continueButton);
            mainPanel.Controls.Add(sendReportCheckBox);
            mainPanel.Controls.Add(errorPictureBox);
            mainPanel.Controls.Add(continueLabel);
            mainPanel.Controls.Add(hintLabel);
            mainPanel.Controls.Add(infoPictureBox);
            mainPanel.Controls.Add(messageLabel);
            mainPanel.Controls.Add(titleLabel);
            mainPanel.Controls.Add(reportLabel);
            resources.ApplyResources(mainPanel, StringTable.GetResourceString(4068));
            mainPanel.Name = StringTable.GetResourceString(4068);
            AcceptButton = continueButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = continueButton;
            this.Controls.Add(detailsPanel);
            this.Controls.Add(mainPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = StringTable.GetResourceString(501802);
            this.Tag = StringTable.GetResourceString(85978);
            Closing += new System.ComponentModel.CancelEventHandler(ExceptionDialog_Closing);
            ((System.ComponentModel.ISupportInitialize)errorPictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)infoPictureBox).EndInit();
            detailsPanel.ResumeLayout(false);
            detailsPanel.PerformLayout();
            mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
