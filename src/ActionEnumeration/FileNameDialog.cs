/*
 * A modal dialog asks for a name and rejects any name that is already in a caller-supplied list or
 * that contains certain characters; a 32-bit FNV-1a string hash sits alongside it. Typing a banned
 * character is blocked, and every text change re-checks the whole text, which shows warning labels
 * and enables or disables OK. OK and Cancel set DialogResult and close.
 */
namespace ActionEnumeration {
    using System;
    public sealed class FileNameDialog : System.Windows.Forms.Form {
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.IContainer components = null;

        public FileNameDialog() {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
        }

        public string EnteredName {
            get {
                return textBox1.Text;
            }

            set {
                textBox1.Text = value;
            }
        }

        public string[] ExistingNames {
            get {
                return existingNames;
            }

            set {
                existingNames = value;
            }
        }

        /// <summary>
        /// Empty by default, so no name counts as taken until a caller sets ExistingNames.
        /// </summary>
        string[] existingNames = new string[0];

        char[] illegalCharacters = "[]'\\*/:?".ToCharArray();

        void textBox1_TextChanged(object sender, System.EventArgs e) {
            // Array.IndexOf uses string equality, so the match is exact and case-sensitive:
            // "Report" does not clash with "report".
            bool exists = (Array.IndexOf(existingNames, EnteredName) >= 0);
            bool hasIllegalCharacters = (EnteredName.LastIndexOfAny(illegalCharacters) >= 0);
            label2.Visible = exists;
            label3.Visible = hasIllegalCharacters;
            button1.Enabled = !exists && !hasIllegalCharacters;
        }

        void button1_Click(object sender, System.EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        void button2_Click(object sender, System.EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            // This only stops typed keys. Pasted or preset text gets past it, which is why
            // TextChanged also checks for these characters.
            if (Array.IndexOf(illegalCharacters, e.KeyChar) >= 0)
                e.Handled = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileNameDialog));
            textBox1 = new System.Windows.Forms.TextBox();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            SuspendLayout();
            resources.ApplyResources(textBox1, StringTable.GetResourceString(469301));
            textBox1.Name = StringTable.GetResourceString(469301);
            textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
            textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox1_KeyPress);
            resources.ApplyResources(button1, StringTable.GetResourceString(3945));
            button1.Name = StringTable.GetResourceString(3945);
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            resources.ApplyResources(button2, StringTable.GetResourceString(3913));
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Name = StringTable.GetResourceString(3913);
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(button2_Click);
            resources.ApplyResources(label2, StringTable.GetResourceString(469316));
            label2.Name = StringTable.GetResourceString(469316);
            resources.ApplyResources(label3, StringTable.GetResourceString(469355));
            label3.Name = StringTable.GetResourceString(469355);
            AcceptButton = button1;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = button2;
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(textBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.GetResourceString(469398);
            ResumeLayout(false);
            PerformLayout();
        }
    }

    internal sealed class Fnv1aHash {
        internal static uint ComputeHash(string text) {
            // A null string hashes to 0, and an empty string returns the offset basis 2166136261.
            uint result = default(uint);
            if (text is object) {
                result = 2166136261U;
                int loopTo = text.Length - 1;
                for (int i = 0; i <= loopTo; i++)
                    result = (uint)((text[i] ^ result) * 16777619UL);
            }

            return result;
        }
    }
}
