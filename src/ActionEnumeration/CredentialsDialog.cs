using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Asks for a user name, password and (optionally) domain for a target such as a host or
    /// proxy. Credentials given with "remember" ticked are held for the target until
    /// StoreCredentials confirms or drops them; confirmed ones fill in the next prompt for that
    /// target during this session.
    /// </summary>
    public sealed class CredentialsDialog : Form
    {
        sealed class Credentials
        {
            public string UserName, Password, Domain;
        }

        static readonly Dictionary<string, Credentials> pending = new Dictionary<string, Credentials>();
        static readonly Dictionary<string, Credentials> stored = new Dictionary<string, Credentials>();

        readonly string target;
        readonly Label messageLabel = new Label();
        readonly TextBox userBox = new TextBox();
        readonly TextBox passwordBox = new TextBox { UseSystemPasswordChar = true };
        readonly TextBox domainBox = new TextBox();
        readonly Label domainLabel = new Label();
        readonly CheckBox rememberBox = new CheckBox();

        /// <summary>
        /// The form prompts open over when ShowPrompt gets no owner.
        /// </summary>
        public static Form OwnerForm { get; set; }

        public CredentialsDialog(string target) : this(target, target, "")
        {
        }

        public CredentialsDialog(string target, string caption, string message)
        {
            this.target = target ?? "";
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 200);
            messageLabel.Text = message;
            messageLabel.SetBounds(12, 10, 336, 36);
            Controls.Add(messageLabel);
            AddRow("User name:", userBox, 52);
            AddRow("Password:", passwordBox, 80);
            domainLabel.Text = "Domain:";
            domainLabel.SetBounds(12, 111, 90, 20);
            domainBox.SetBounds(104, 108, 244, 20);
            Controls.Add(domainLabel);
            Controls.Add(domainBox);
            rememberBox.Text = "Remember my credentials";
            rememberBox.SetBounds(104, 136, 244, 20);
            Controls.Add(rememberBox);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.SetBounds(192, 166, 75, 23);
            cancel.SetBounds(273, 166, 75, 23);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void AddRow(string caption, TextBox box, int top)
        {
            Label label = new Label { Text = caption };
            label.SetBounds(12, top + 3, 90, 20);
            box.SetBounds(104, top, 244, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        public string UserName { get { return userBox.Text; } set { userBox.Text = value; } }

        public string Password { get { return passwordBox.Text; } set { passwordBox.Text = value; } }

        public string Domain { get { return domainBox.Text; } set { domainBox.Text = value; } }

        public bool ShowDomain { get; set; }

        /// <summary>
        /// Shows the "remember" check box.
        /// </summary>
        public bool ShowRememberOption { get; set; }

        /// <summary>
        /// False greys out the "remember" check box.
        /// </summary>
        public bool AllowSave { get; set; } = true;

        /// <summary>
        /// The "remember" choice: set before ShowPrompt as the default, read after it.
        /// </summary>
        public bool RememberCredentials { get; set; }

        /// <summary>
        /// Remembered credentials are held until StoreCredentials is called for the target.
        /// </summary>
        public bool SaveCredentials { get; set; }

        public bool KeepOnTop { get; set; }

        /// <summary>
        /// Read by whoever closes the prompt when the authentication it serves ends.
        /// </summary>
        public bool CloseOnAuthClosed { get; set; }

        public DialogResult ShowPrompt(Form owner)
        {
            Credentials known;
            if (stored.TryGetValue(target, out known))
            {
                UserName = known.UserName;
                Password = known.Password;
                Domain = known.Domain;
            }
            domainLabel.Visible = domainBox.Visible = ShowDomain;
            rememberBox.Visible = ShowRememberOption;
            rememberBox.Enabled = AllowSave;
            rememberBox.Checked = RememberCredentials;
            TopMost = KeepOnTop;
            ActiveControl = UserName.Length == 0 ? userBox : (Control)passwordBox;
            DialogResult result = ShowDialog(owner ?? OwnerForm);
            if (result == DialogResult.OK)
            {
                if (ShowRememberOption)
                    RememberCredentials = rememberBox.Checked && AllowSave;
                if (RememberCredentials && SaveCredentials)
                    pending[target] = new Credentials { UserName = UserName, Password = Password, Domain = Domain };
            }
            return result;
        }

        /// <summary>
        /// Ends an open prompt: with cancel its ShowPrompt returns Cancel, else OK.
        /// </summary>
        public void CloseDialog(bool cancel)
        {
            if (!Visible)
                return;
            DialogResult = cancel ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Keeps (confirm) or drops the credentials last remembered for this dialog's target.
        /// </summary>
        public void StoreCredentials(bool confirm)
        {
            Credentials c;
            if (!pending.TryGetValue(target, out c))
                return;
            pending.Remove(target);
            if (confirm)
                stored[target] = c;
        }
    }
}
