using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The answers the user chose to give by default to messages, by message key. A message with
    /// a stored answer is not shown again; Reset brings all of them back.
    /// </summary>
    public sealed class DefaultAnswers
    {
        readonly Dictionary<string, DialogResult> answers = new Dictionary<string, DialogResult>();

        public static DefaultAnswers Instance { get; } = new DefaultAnswers();

        DefaultAnswers()
        {
        }

        public DialogResult this[string key]
        {
            get { return answers[key]; }
            set { answers[key] = value; }
        }

        public string[] Keys => answers.Keys.ToArray();

        public bool TryGetAnswer(string key, out DialogResult answer) => answers.TryGetValue(key, out answer);

        public void Reset()
        {
            answers.Clear();
        }
    }
}
