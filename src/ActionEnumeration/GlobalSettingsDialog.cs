using System;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// The report template settings of the program (built-in or custom template, paper size,
    /// diagrams as EMF), edited on a copy that replaces them on OK. OK needs a valid template.
    /// </summary>
    internal sealed class GlobalSettingsDialog : Form
    {
        private readonly ReportSettings edited;
        private readonly TemplateSettingsControl templateSettings = new TemplateSettingsControl { Dock = DockStyle.Fill };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public GlobalSettingsDialog()
        {
            ReportSettings current = Config.Inst.DefaultReportSettings;
            edited = new ReportSettings
            {
                PaperSize = current.PaperSize,
                InsertDiagramsAsEmf = current.InsertDiagramsAsEmf,
                CustomTemplatePath = current.CustomTemplatePath,
                UseDefaultBuiltInTemplate = current.UseDefaultBuiltInTemplate,
            };
            Text = UiText.PanelReport_GlobalSettings;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(460, 240);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(templateSettings);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            templateSettings.LoadSettings(edited);
            // Checked again on each change of the template choice and of its path.
            EventHandler checkTemplate = (s, e) => okButton.Enabled = templateSettings.IsTemplateValid();
            foreach (RadioButton templateChoice in templateSettings.Controls.OfType<RadioButton>()) templateChoice.CheckedChanged += checkTemplate;
            templateSettings.Controls.OfType<TextBox>().Single().TextChanged += checkTemplate;
            okButton.Enabled = templateSettings.IsTemplateValid();
            okButton.Click += OnOkClick;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            ReportSettings current = Config.Inst.DefaultReportSettings;
            current.PaperSize = edited.PaperSize;
            current.InsertDiagramsAsEmf = edited.InsertDiagramsAsEmf;
            current.CustomTemplatePath = edited.CustomTemplatePath;
            current.UseDefaultBuiltInTemplate = edited.UseDefaultBuiltInTemplate;
        }
    }
}
