/*
 * Dialog for choosing a date/time format string. It lists preset patterns from the current UI
 * culture and the invariant culture, each shown as the given date rendered in that pattern, plus a
 * final Custom entry that unlocks a free-text box. The constructor binds the choices, then selects
 * the one matching the incoming format, or falls back to Custom with the format copied into the
 * text box. Picking a preset copies its pattern into the text box, and every text change updates
 * the format field and the read-only preview. Callers read the result through CustomFormat once
 * the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class DateTimeFormatForm : Form
    {
        private DateTimeOffset date;
        private const string GeneralFormat = "G";
        /// <summary>
        /// Current pattern. It follows the text box on every edit, and holds "d" when the incoming
        /// format was empty.
        /// </summary>
        private string format;

        private Button okButton;
        private Button cancelButton;
        private Label previewLabel;
        private TextBox previewTextBox;
        private Label formatLabel;
        private TextBox formatTextBox;
        private ComboBox formatComboBox;
        private Label formatListLabel;
        private Label descriptionLabel;
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        public DateTimeFormatForm(DateTimeOffset date, string format)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();

            // The date is set before InitializeChoices because each choice reads it through
            // GetDate when it is rendered.
            this.date = date;

            InitializeChoices();

            // An empty format is turned into "d" so that it can match the "d" preset; CustomFormat
            // turns it back into empty.
            if (format == "")
                format = "d";
            this.format = format;

            SelectCurrentFormat();
        }

        public string CustomFormat
        {
            get
            {
                // Reverses the constructor's mapping, so passing in "" and accepting without
                // changes gives "" back.
                if (format == "d")
                    return "";
                return format;
            }
        }
        
        private void InitializeChoices()
        {
            FormatChoice[] a = FormatChoice.CreateChoices(new Func<DateTimeOffset>(GetDate));

            formatComboBox.DataBindings.Clear();
            // ArrayList.Adapter wraps the array as an IList for binding, so the combo box items
            // are the FormatChoice objects themselves.
            formatComboBox.DataSource = System.Collections.ArrayList.Adapter(a);
            formatComboBox.DisplayMember = "cdda741ba8a8814857d53ca8a2c9e4f07";
        }
        
        private void SelectCurrentFormat()
        {
            // The first match wins, so when a culture pattern and an invariant pattern are equal,
            // the earlier entry is selected.
            foreach (FormatChoice c in formatComboBox.Items)
            {
                if (format == c.Format)
                {
                    formatComboBox.SelectedItem = c;
                    return;
                }
            }

            // The format is kept in a local before the selection changes, because selection events
            // can reach FormatTextBox_TextChanged, which rewrites the format field.
            string customFormat = format;
            // No preset matched, so the last item is selected: the empty-pattern Custom entry from
            // CreateChoices. Selecting it leaves the text box alone, and the saved format is then
            // written into the box.
            formatComboBox.SelectedItem = formatComboBox.Items[formatComboBox.Items.Count - 1];
            formatTextBox.Text = customFormat;
        }
        
        private void FormatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the Custom entry, whose pattern is empty, makes the text box editable; every
            // preset locks it.
            formatTextBox.Enabled = formatComboBox.SelectedItem != null && formatComboBox.SelectedItem is FormatChoice && ((FormatChoice)formatComboBox.SelectedItem).Format == "";
            // A preset copies its pattern into the text box, which raises TextChanged and so
            // updates both format and the preview.
            if (formatComboBox.SelectedItem != null && formatComboBox.SelectedItem is FormatChoice && ((FormatChoice)formatComboBox.SelectedItem).Format != "")
                formatTextBox.Text = ((FormatChoice)formatComboBox.SelectedItem).Format;

            formatLabel.Text = formatTextBox.Enabled ? StringResources4.SelectDateTimeFormatForm_CustomFormat : StringResources4.SelectDateTimeFormatForm_FormatSpecifier;
        }

        private void FormatTextBox_TextChanged(object sender, EventArgs e)
        {
            // The field takes the text as typed, whether or not the pattern is valid.
            format = formatTextBox.Text;
            try
            {
                // ToString throws for patterns it cannot parse; the catch clears the preview so
                // the exception does not escape the event handler.
                previewTextBox.Text = date.ToString(format);
            }
            catch
            {
                previewTextBox.Text = "";
            }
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
        /// Builds the controls and wires TextChanged and SelectedIndexChanged. AcceptButton and
        /// CancelButton map Enter and Escape to the OK and Cancel buttons, whose DialogResult
        /// values close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeFormatForm));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.previewLabel = new System.Windows.Forms.Label();
            this.previewTextBox = new System.Windows.Forms.TextBox();
            this.formatLabel = new System.Windows.Forms.Label();
            this.formatTextBox = new System.Windows.Forms.TextBox();
            this.formatComboBox = new System.Windows.Forms.ComboBox();
            this.formatListLabel = new System.Windows.Forms.Label();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "decccf0d7beafb8b11831f09bf536886c");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "decccf0d7beafb8b11831f09bf536886c";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "c48a2a1d6dfde10182f078ee117c11d09");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "c48a2a1d6dfde10182f078ee117c11d09";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // previewLabel
            // 
            resources.ApplyResources(this.previewLabel, "c561207d8ae8e1797d90c02ecf676f7c3");
            this.previewLabel.Name = "c561207d8ae8e1797d90c02ecf676f7c3";
            // 
            // previewTextBox
            // 
            resources.ApplyResources(this.previewTextBox, "cb8fa71f795455f9be0e7f1184421d772");
            this.previewTextBox.Name = "cb8fa71f795455f9be0e7f1184421d772";
            this.previewTextBox.ReadOnly = true;
            // 
            // formatLabel
            // 
            resources.ApplyResources(this.formatLabel, "ccc17556c27b907c8e2ab37860a16937f");
            this.formatLabel.Name = "ccc17556c27b907c8e2ab37860a16937f";
            // 
            // formatTextBox
            // 
            resources.ApplyResources(this.formatTextBox, "c584a07b8b5b4eb5726ad5735fdcc1ccf");
            this.formatTextBox.Name = "c584a07b8b5b4eb5726ad5735fdcc1ccf";
            this.toolTip.SetToolTip(this.formatTextBox, resources.GetString("c584a07b8b5b4eb5726ad5735fdcc1ccf.ToolTip"));
            this.formatTextBox.TextChanged += new System.EventHandler(this.FormatTextBox_TextChanged);
            // 
            // formatComboBox
            // 
            this.formatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.formatComboBox, "c215e8fb764f5a9e453d1558df2cbff30");
            this.formatComboBox.Name = "c215e8fb764f5a9e453d1558df2cbff30";
            this.formatComboBox.SelectedIndexChanged += new System.EventHandler(this.FormatComboBox_SelectedIndexChanged);
            // 
            // formatListLabel
            // 
            resources.ApplyResources(this.formatListLabel, "c6296dab7d7befd46eca8abc8bf087738");
            this.formatListLabel.Name = "c6296dab7d7befd46eca8abc8bf087738";
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "crlfaf2392a0e14272a763e34a2d3ec21f");
            this.descriptionLabel.Name = "crlfaf2392a0e14272a763e34a2d3ec21f";
            // 
            // DateTimeFormatForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.previewLabel);
            this.Controls.Add(this.previewTextBox);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.formatTextBox);
            this.Controls.Add(this.formatComboBox);
            this.Controls.Add(this.formatListLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "c53e9db142978b125aadd276f9bcab178";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        /// <summary>
        /// Handed to every FormatChoice as a delegate, so each item reads the form's date field
        /// every time it renders.
        /// </summary>
        private DateTimeOffset GetDate()
        {
            return date;
        }
        
        /// <summary>
        /// One combo box entry: a pattern plus a delegate that fetches the date to render it with.
        /// </summary>
        private sealed class FormatChoice
        {
            private Func<DateTimeOffset> dateProvider;
            /// <summary>
            /// The only constructor always overwrites this initial value.
            /// </summary>
            private string format = "d";

            public FormatChoice(Func<DateTimeOffset> dateProvider, string format)
            {
                this.dateProvider = dateProvider;
                this.format = format;
            }
            
            public string Format
            {
                get
                {
                    return format;
                }
            }

            /// <summary>
            /// Renders the entry as "Custom" for the empty pattern; otherwise it shows the current
            /// date in that pattern, so a pattern of "yyyy-MM" shows the date's year and month.
            /// </summary>
            public override string ToString()
            {
                if (format == "")
                    return "Custom";
                return dateProvider().ToString(format);
            }

            /// <summary>
            /// Builds 21 entries: current UI culture patterns, invariant culture patterns, the
            /// literal "d" and "D" specifiers, and, last, the empty Custom entry.
            /// SelectCurrentFormat depends on the Custom entry being last.
            /// </summary>
            public static FormatChoice[] CreateChoices(Func<DateTimeOffset> dateProvider)
            {
                return new FormatChoice[]
                {
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.LongDatePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.LongTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.MonthDayPattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.YearMonthPattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.RFC1123Pattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.SortableDateTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.UniversalSortableDateTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.LongDatePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.LongTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.MonthDayPattern),
                    new FormatChoice(dateProvider, "d"),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.YearMonthPattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.FullDateTimePattern),
                    new FormatChoice(dateProvider, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.FullDateTimePattern),
                    new FormatChoice(dateProvider, "D"),
                    new FormatChoice(dateProvider, "")
                };
            }
        }
    }
}
