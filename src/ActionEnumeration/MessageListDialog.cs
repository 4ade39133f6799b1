using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Shows the messages an operation collected (one per line) together, after it finished.
    /// </summary>
    internal sealed class MessageListDialog : Form
    {
        private readonly ListBox messageList;

        public MessageListDialog()
        {
            Text = Application.ProductName;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 260);

            // IntegralHeight is off so the list fills the docked area exactly instead of snapping
            // to whole rows. The horizontal scrollbar lets long messages be read in full.
            messageList = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The list goes in before the button. The button therefore docks to the bottom first,
            // and the filled list takes only the space left.
            Controls.Add(messageList);
            Controls.Add(okButton);
            AcceptButton = okButton;
            // Escape also closes through the OK button.
            CancelButton = okButton;
        }

        public string[] Messages
        {
            get
            {
                // Returns a new array, so changing it leaves the list as it is.
                string[] messages = new string[messageList.Items.Count];
                messageList.Items.CopyTo(messages, 0);
                return messages;
            }
            set
            {
                messageList.Items.Clear();
                // A null array leaves the list empty.
                if (value != null) messageList.Items.AddRange(value);
            }
        }
    }
}
