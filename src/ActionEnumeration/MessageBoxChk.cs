using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A message box with a "Do not show this message again" check box. Ticked, the answer is
    /// stored under MessageKey in DefaultAnswers (for the buttons in ButtonsForPersistance) and
    /// later Show calls return it without showing the message.
    /// </summary>
    public sealed class MessageBoxChk
    {
        /// <summary>
        /// Bit i stands for the i-th button in ResultsOf order. For example, with YesNoCancel, No
        /// is index 1, which is Button2 (value 2).
        /// </summary>
        [Flags]
        public enum ButtonEnum
        {
            Button1 = 1,
            Button2 = 2,
            Button3 = 4
        }

        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public MessageBoxButtons Buttons { get; set; } = MessageBoxButtons.OK;
        public MessageBoxDefaultButton DefaultButton { get; set; } = MessageBoxDefaultButton.Button1;
        public MessageBoxIcon Icon { get; set; } = MessageBoxIcon.None;
        public string MessageKey { get; set; }

        /// <summary>
        /// The buttons whose answer may be stored; all by default.
        /// </summary>
        public ButtonEnum ButtonsForPersistance { get; set; } = ButtonEnum.Button1 | ButtonEnum.Button2 | ButtonEnum.Button3;

        public static DialogResult Show(string messageKey, IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return new MessageBoxChk { MessageKey = messageKey, Text = text, Caption = caption, Buttons = buttons }.Show(owner);
        }

        public DialogResult Show(IWin32Window owner)
        {
            DialogResult answer;
            // A stored answer is used only when MessageKey is set. An empty key always shows the
            // message.
            if (!string.IsNullOrEmpty(MessageKey) && DefaultAnswers.Instance.TryGetAnswer(MessageKey, out answer))
                return answer;
            DialogResult[] results = ResultsOf(Buttons);
            using (Form form = new Form())
            {
                form.Text = Caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
                Icon icon = IconOf(Icon);
                if (icon != null)
                    layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(0, 0, 12, 0) }, 0, 0);
                // MaximumSize with width 420 and height 0 wraps the text at 420 pixels and lets it
                // grow downward.
                layout.Controls.Add(new Label { Text = Text, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(0, 8, 0, 12) }, 1, 0);
                // With no MessageKey there is nowhere to store the answer, so the check box is
                // hidden.
                CheckBox dontShow = new CheckBox { Text = "Do not show this message again", AutoSize = true, Visible = !string.IsNullOrEmpty(MessageKey) };
                layout.Controls.Add(dontShow, 1, 1);
                FlowLayoutPanel buttonRow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, Margin = new Padding(0, 12, 0, 0) };
                Button[] buttons = new Button[results.Length];
                // Buttons are added last first into a right-to-left row, so they read left to
                // right in ResultsOf order, such as Yes No Cancel.
                for (int i = results.Length - 1; i >= 0; i--)
                {
                    buttons[i] = new Button { Text = TextOf(results[i]), DialogResult = results[i] };
                    buttonRow.Controls.Add(buttons[i]);
                }
                layout.Controls.Add(buttonRow, 0, 2);
                layout.SetColumnSpan(buttonRow, 2);
                form.Controls.Add(layout);
                // The default is clamped to the buttons present. For example, Button3 on OKCancel
                // gives min(1, 2) = 1, which is Cancel.
                int defaultIndex = Math.Min(results.Length - 1, DefaultButton == MessageBoxDefaultButton.Button3 ? 2 : DefaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0);
                form.AcceptButton = buttons[defaultIndex];
                form.ActiveControl = buttons[defaultIndex];
                // Escape gives Cancel where there is one, else the only button's answer.
                int cancel = Array.IndexOf(results, DialogResult.Cancel);
                if (cancel >= 0 || results.Length == 1)
                    form.CancelButton = buttons[cancel >= 0 ? cancel : 0];
                answer = form.ShowDialog(owner);
                // An answer that matches no button gives index -1 and is never stored. One example
                // is closing a YesNo box with the close box, which returns Cancel.
                int index = Array.IndexOf(results, answer);
                // The check box is read inside the using block, before the form is disposed.
                if (dontShow.Checked && index >= 0 && (ButtonsForPersistance & (ButtonEnum)(1 << index)) != 0)
                    DefaultAnswers.Instance[MessageKey] = answer;
            }
            return answer;
        }

        static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }

        static string TextOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK: return "OK";
                case DialogResult.Cancel: return "Cancel";
                case DialogResult.Abort: return "&Abort";
                case DialogResult.Retry: return "&Retry";
                case DialogResult.Ignore: return "&Ignore";
                case DialogResult.Yes: return "&Yes";
                // The default case covers No, the only result ResultsOf produces that has no case
                // above.
                default: return "&No";
            }
        }

        /// <summary>
        /// Hand, Stop, Exclamation and Asterisk share values with Error, Error, Warning and
        /// Information, so they get the same icons. Any other value shows no picture.
        /// </summary>
        static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                default: return null;
            }
        }
    }
}
