/*
 * Dialog for changing the header and footer font and color of a BowTieCaseFile. Initialize creates
 * a ChangeHeaderAndFooterCommand whose old and new values both start as the case file's current
 * ones. The change button overwrites only the new values from a system font dialog and refreshes
 * the preview label. OK writes whichever values differ into the case file and registers the
 * command with CommandManager, while Cancel closes without touching the case file.
 */
using System;
using Tordaza.BowTieXP;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class FontPickerDialog : System.Windows.Forms.Form
    {
		#region Member Variables
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Button changeFontButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label fontPreviewLabel;
		private System.Windows.Forms.Button cancelButton;
		private Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
		private Tordaza.BowTieXP.ChangeHeaderAndFooterCommand command = null;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors and Destructors
        public FontPickerDialog(BowTieCaseFile caseFileToEdit)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            Initialize(caseFileToEdit);
        }
		#endregion

		#region Methods
        private void Initialize(BowTieCaseFile caseFileToEdit)
        {
            caseFile = caseFileToEdit;
            // Old and new values start equal, so if the user never confirms a font dialog,
            // OnOkClick finds nothing changed and records no command.
            command = new Tordaza.BowTieXP.ChangeHeaderAndFooterCommand(caseFileToEdit, caseFileToEdit.HeaderAndFooterColor, caseFileToEdit.HeaderAndFooterColor, caseFileToEdit.HeaderAndFooterFont, caseFileToEdit.HeaderAndFooterFont);

            fontPreviewLabel.Text = FormatFontDescription((Font)command.OldFont);
            fontPreviewLabel.Font = (Font)command.OldFont;
        }

        private string FormatFontDescription(Font font)
        {
            {
                // The resource string is a format that receives the font name, its size in points
                // and its style as arguments 0, 1 and 2.
                return string.Format(StringTable.GetResourceString(55310), font.Name, font.SizeInPoints, font.Style);
            }
        }

        private System.Windows.Forms.FontDialog CreateFontDialog(Font initialFont, Color initialColor)
        {
            // Offers color and effects choices without Apply or Help buttons, and accepts only
            // existing, non-simulated fonts.
            System.Windows.Forms.FontDialog fontDlg = new System.Windows.Forms.FontDialog();

            fontDlg.Font = initialFont;
            fontDlg.Color = initialColor;
            fontDlg.AllowScriptChange = true;
            fontDlg.AllowSimulations = false;
            fontDlg.AllowVectorFonts = true;
            fontDlg.AllowVerticalFonts = false;
            fontDlg.FontMustExist = true;
            fontDlg.FixedPitchOnly = false;
            fontDlg.ScriptsOnly = true;
            fontDlg.ShowApply = false;
            fontDlg.ShowColor = true;
            fontDlg.ShowEffects = true;
            fontDlg.ShowHelp = false;

            return fontDlg;
        }

        /// <summary>
        /// Changes the current font.
        /// </summary>
        private void OnChangeFontClick(object sender, System.EventArgs e)
        {
            // The dialog opens on a clone of the command's old font and old color, so picking
            // again starts from the case file's original values rather than the previous pick.
            Font font = (Font)command.OldFont.WindowsFont.Clone();
            Color color = command.OldFontColor;

            using (System.Windows.Forms.FontDialog fontDlg = CreateFontDialog(font, color))
            {
                System.Windows.Forms.DialogResult result;

                result = fontDlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // The new font and color are stored before the preview is built, so they
                    // remain in the command even if the preview update below fails.
                    command.NewFont = (Tordaza.BowTieXP.Data.BowTieFont)fontDlg.Font;
                    command.NewFontColor = fontDlg.Color;

                    try
                    {
                        Font wf = command.NewFont.WindowsFont;
                        // The preview label gets a fresh Font built from the family, size and
                        // style of the chosen font.
                        Font f = new Font(wf.FontFamily, wf.Size, wf.Style);

                        fontPreviewLabel.Text = FormatFontDescription(wf);
                        fontPreviewLabel.Font = f;
                    }
                    catch (System.Exception ex)
                    {
                        // A failed preview is logged and shown as a warning, and the dialog stays
                        // open.
                        ErrorReporter2.Instance.WriteLog(ex);
                        string caption = ReportListViewIds.Error;
                        string message = ReportListViewIds.FormMainMenuHandlers_SorryAboutFont;

                        MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            bool changed = false;

            // Color and font are compared separately, so only the value that actually differs is
            // written into the case file.
            if (command.OldFontColor != command.NewFontColor)
            {
                caseFile.HeaderAndFooterColor = command.NewFontColor;
                changed = true;
            }

            if (command.OldFont.Equals(command.NewFont) == false)
            {
                caseFile.HeaderAndFooterFont = command.NewFont;
                changed = true;
            }

            // An OK with no edit adds no entry to CommandManager.
            if (changed)
                CommandManager.Inst.AddCommand(command);
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, System.EventArgs e)
        {
            // The command is dropped and the case file is left as it was.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
		#endregion

		#region Designer Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent never creates components, so it stays null there and this
                // check skips disposing it.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontPickerDialog));
            this.changeFontButton = new System.Windows.Forms.Button();
            this.fontPreviewLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // changeFontButton
            // 
            resources.ApplyResources(this.changeFontButton, StringTable.GetResourceString(55343));
            this.changeFontButton.Name = StringTable.GetResourceString(55343);
            this.changeFontButton.Click += new System.EventHandler(this.OnChangeFontClick);
            // 
            // fontPreviewLabel
            // 
            this.fontPreviewLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.fontPreviewLabel, StringTable.GetResourceString(55358));
            this.fontPreviewLabel.Name = StringTable.GetResourceString(55358);
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, StringTable.GetResourceString(5380));
            this.titleLabel.Name = StringTable.GetResourceString(5380);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
            this.okButton.Name = StringTable.GetResourceString(3945);
            this.okButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, StringTable.GetResourceString(3913));
            this.cancelButton.Name = StringTable.GetResourceString(3913);
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // FontPickerDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.fontPreviewLabel);
            this.Controls.Add(this.changeFontButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = StringTable.GetResourceString(55373);
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
		#endregion
    }
}
