using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A small dialog asking for one name: a text box, a line that says why the name can't be used, OK and Cancel.
    /// OK is enabled only while the name is valid.
    /// </summary>
    internal abstract class NameDialogBase : Form
    {
        private readonly TextBox nameBox;
        private readonly Label errorLabel;
        private readonly Button okButton;

        protected NameDialogBase(string title, string prompt)
        {
            DpiTools.PatchDpi(this);
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 118);

            Label promptLabel = new Label { Text = prompt, AutoSize = true, Location = new Point(10, 10) };
            nameBox = new TextBox { Location = new Point(10, 30), Width = 340 };
            errorLabel = new Label { AutoSize = true, ForeColor = Color.Firebrick, Location = new Point(10, 56) };
            okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 82) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 82) };
            nameBox.TextChanged += (s, e) => Check();

            Controls.AddRange(new Control[] { promptLabel, nameBox, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        protected string NameText
        {
            get { return nameBox.Text; }
            set { nameBox.Text = value; Check(); }
        }

        /// <summary>
        /// Why the name can't be used, or null when it can.
        /// </summary>
        protected abstract string CheckName(string name);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Check();
            nameBox.SelectAll();
            nameBox.Focus();
        }

        private void Check()
        {
            string error = CheckName(nameBox.Text);
            errorLabel.Text = error ?? string.Empty;
            okButton.Enabled = error == null;
        }
    }

    /// <summary>
    /// Asks for the name of a user data key; names already taken for the entity type are refused while typing.
    /// </summary>
    internal sealed class KeyNameDialog : NameDialogBase
    {
        private readonly HashSet<string> takenNames;

        public KeyNameDialog(IEnumerable<string> takenNames)
            : base("User data key", "Key name:")
        {
            this.takenNames = new HashSet<string>(takenNames ?? Enumerable.Empty<string>());
        }

        public string EnteredName
        {
            get { return NameText.Trim(); }
            set { NameText = value; }
        }

        protected override string CheckName(string name)
        {
            name = name.Trim();
            if (name.Length == 0) return UiText.EditKeyNameDialog_PleaseEnterAValue ?? "Please enter a value.";
            if (takenNames.Contains(name)) return UiText.EditKeyNameDialog_KeyNameIsAlreadyInUseForThisEntityType ?? "The key name is already in use for this entity type.";
            return null;
        }
    }

    /// <summary>
    /// Asks for the name of a report attached to an incident.
    /// </summary>
    internal sealed class ReportNameDialog : NameDialogBase
    {
        private const string ReportExtension = ".pfd";

        public ReportNameDialog()
            : base("Report name", "Name of the report:")
        {
        }

        /// <summary>
        /// The entered name as an attachment file name (with the report extension).
        /// </summary>
        public string AttachmentName
        {
            get { return NameText.Trim() + ReportExtension; }
        }

        public void Initialize(string reportName)
        {
            NameText = reportName;
        }

        /// <summary>
        /// The name, or "Report" when it is empty, made unique among the incident's attachments by a number
        /// in brackets ("Report (2)").
        /// </summary>
        public static string GetUniqueName(Incident incident, string name)
        {
            if (string.IsNullOrEmpty(name)) name = "Report";
            HashSet<string> taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (incident != null)
                foreach (Attachment attachment in incident.Attachments)
                {
                    if (attachment.Description != null) taken.Add(attachment.Description);
                    if (attachment.FileName != null) taken.Add(Path.GetFileNameWithoutExtension(attachment.FileName));
                }
            string unique = name;
            for (int i = 2; taken.Contains(unique); i++)
                unique = string.Format("{0} ({1})", name, i);
            return unique;
        }

        protected override string CheckName(string name)
        {
            name = name.Trim();
            if (name.Length == 0) return UiText.EditKeyNameDialog_PleaseEnterAValue ?? "Please enter a value.";
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return "The name contains characters a file name can't have.";
            return null;
        }
    }
}
