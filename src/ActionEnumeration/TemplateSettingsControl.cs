/*
 * Edits a ReportSettings object in place. LoadSettings stores the object, and UpdateControls
 * copies its values into the radio buttons, path box, paper-size list and EMF check box; the event
 * handlers write user changes straight back to it. A handleEvents flag is cleared during that
 * copy, so the change handlers ignore the events the copy itself raises. While no settings object
 * is loaded, the whole control stays disabled, which keeps the handlers that dereference the
 * settings from running. TemplateChanged is raised only from the link label.
 */
namespace ActionEnumeration {
    using System;
    using System.IO;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    public sealed partial class TemplateSettingsControl : UserControl {
        public TemplateSettingsControl()
        {
            this.InitializeComponent();

            // Fills the list before the first UpdateControls call; with no settings loaded yet,
            // that call only disables the control.
            this.FillPaperSizes();

            // DPI Runtime Resize
            this.ResizeForDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        public event EventHandler TemplateChanged;

        private void OnTemplateChanged()
        {
            TemplateChanged?.Invoke(this, new EventArgs());
        }

        #region DPI Runtime Resize
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// DPI Runtime Resize for dynamic controls.
        /// </summary>
        private void ResizeForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            UpdateControls();

            // The height is set while ReadOnly is briefly false, and ReadOnly is restored
            // afterwards so the box stays non-editable.
            this.templatePathTextBox.ReadOnly = false;
            this.templatePathTextBox.Height = this.From96Dpi(24);
            this.templatePathTextBox.ReadOnly = true;
        }
        #endregion DPI Runtime Resize

        /// <summary>
        /// When false, the change handlers return at once; UpdateControls clears it while it sets
        /// control values.
        /// </summary>
        private Boolean handleEvents = true;
        private void FillPaperSizes()
        {
            // Clear drops the two designer string items, so the list holds only PaperSizeValue
            // values, which the SelectedItem assignment and the type check in the combo handler
            // depend on.
            this.paperSizeComboBox.Items.Clear();
            foreach (var f in Enum.GetValues(typeof(PaperSizeValue)))
            {
                this.paperSizeComboBox.Items.Add(f);
            }
        }

        private ReportSettings settings = null;
        public void LoadSettings(ReportSettings settings)
        {
            this.settings = settings;

            this.UpdateControls();
        }

        private void UpdateControls()
        {
            if (this.settings == null)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = true;
                // Without this, setting the radio buttons here would re-enter
                // templateRadioButton_CheckedChanged, which calls UpdateControls again.
                this.handleEvents = false;

                this.templatePathTextBox.Text = this.settings.CustomTemplatePath;

                // With the built-in template, the path box is greyed and the paper size is
                // editable; with a custom template it is the other way round.
                if (this.settings.UseDefaultBuiltInTemplate)
                {
                    this.defaultTemplateRadioButton.Checked = true;
                    this.customTemplateRadioButton.Checked = false;
                    this.templatePathTextBox.Enabled = false;
                    this.templatePathTextBox.BackColor = SystemColors.Control;
                    this.browseButton.Enabled = true;

                    this.paperSizeComboBox.Enabled = true;
                }
                else
                {
                    this.defaultTemplateRadioButton.Checked = false;
                    this.customTemplateRadioButton.Checked = true;
                    this.templatePathTextBox.Enabled = true;
                    this.templatePathTextBox.BackColor = Color.LightYellow;
                    this.browseButton.Enabled = true;

                    this.paperSizeComboBox.Enabled = false;
                }

                this.paperSizeComboBox.SelectedItem = this.settings.PaperSize;

                this.insertAsEmfCheckBox.Checked = this.settings.InsertDiagramsAsEmf;

                this.UpdatePathStyle();

                this.handleEvents = true;
            }
        }

        private void UpdatePathStyle()
        {
            var path = this.templatePathTextBox.Text;
            var color = SystemColors.ControlText;
            var d = false;
            // The path gets link styling only when the custom template is selected and the file
            // exists, so an empty or missing path shows as plain text.
            if (File.Exists(path) && this.customTemplateRadioButton.Checked)
            {
                d = true;
                color = Color.Blue;
            }
            this.templatePathTextBox.ForeColor = color;
            if (d)
            {
                this.templatePathTextBox.Font = new Font(this.templatePathTextBox.Font, FontStyle.Underline);
                this.templatePathTextBox.Cursor = Cursors.Hand;
            }
            else
            {
                this.templatePathTextBox.Font = new Font(this.templatePathTextBox.Font, FontStyle.Regular);
                this.templatePathTextBox.Cursor = Cursors.Default;
            }
        }

        public Boolean IsTemplateValid()
        {
            // The built-in template always counts as valid; a custom one is valid only if its file
            // exists.
            if (this.customTemplateRadioButton.Checked)
            {
                var a = this.templatePathTextBox.Text;
                if (!File.Exists(a))
                    return false;
            }
            return true;
        }

        #region user action
        private void browseButton_Click(object sender, EventArgs e)
        {
            var files = FileDialogHelper.Instance.ShowOpenDialogMultiple(this,
                FileDialogHelper.FileDialogKind.Miscellaneous
                );


            // Cancelling leaves the settings unchanged; if several files are chosen, only the
            // first is used.
            if (files != null && files.Length > 0)
            {
                this.settings.CustomTemplatePath = files[0];
                this.UpdateControls();
            }
        }

        private void templateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.handleEvents) return;

            // Reads the default button's state rather than the sender's, so events from either
            // radio button store the same value.
            this.settings.UseDefaultBuiltInTemplate = this.defaultTemplateRadioButton.Checked;
            this.UpdateControls();
        }

        private void templateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OnTemplateChanged();
        }

        private void templatePathTextBox_Click(object sender, EventArgs e)
        {
            try
            {
                // Does nothing when the file is missing; shell errors are shown in a message box
                // instead of propagating.
                if (File.Exists(this.settings.CustomTemplatePath))
                {
                    ShellHelper.ShellExecuteWithFallBackToOpenWith(this.settings.CustomTemplatePath);

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.Message,
                        "Browse template path",
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

            }
        }

        private void paperSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.handleEvents) return;
            if (this.paperSizeComboBox.SelectedItem is PaperSizeValue)
                this.settings.PaperSize = (PaperSizeValue)this.paperSizeComboBox.SelectedItem;
        }

        private void insertAsEmfCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.handleEvents)
                return;

            this.settings.InsertDiagramsAsEmf = this.insertAsEmfCheckBox.Checked;
        }
        #endregion user action
    }
}
