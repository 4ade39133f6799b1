using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms.Wizard
{
    /// <summary>
    /// Shows its Pages one at a time above a row of Help, Back, Next and Cancel buttons. Next on
    /// the last page (or on a finish page) only raises CloseFromNext: the form that hosts the
    /// wizard closes itself from that handler, as it does from CloseFromCancel.
    /// </summary>
    public class Wizard : UserControl
    {
        /// <summary>
        /// The pages in the order they are shown. Adding a page also adds it to the wizard's
        /// controls.
        /// </summary>
        public sealed class PageCollection
        {
            readonly Wizard owner;
            readonly List<WizardPage> pages = new List<WizardPage>();

            internal PageCollection(Wizard owner)
            {
                this.owner = owner;
            }

            public int Count => pages.Count;

            public WizardPage this[int index] => pages[index];

            public int IndexOf(WizardPage page) => pages.IndexOf(page);

            public void Add(WizardPage page)
            {
                if (pages.Contains(page))
                    return;
                pages.Add(page);
                if (!owner.Controls.Contains(page))
                    owner.Controls.Add(page);
                owner.UpdatePageVisibility();
            }

            public void AddRange(WizardPage[] range)
            {
                foreach (WizardPage page in range)
                    Add(page);
            }

            /// <summary>
            /// Moves the page to the given position in the page order.
            /// </summary>
            public void SetChildIndex(WizardPage page, int index)
            {
                if (!pages.Remove(page))
                    throw new ArgumentException("The page is not in this wizard.", nameof(page));
                pages.Insert(Math.Max(0, Math.Min(index, pages.Count)), page);
                owner.UpdatePageVisibility();
            }
        }

        public Button btnHelp;
        public Button btnBack;
        public Button btnNext;
        public Button btnCancel;
        Panel buttonPanel;

        string nextText;
        string finishText;

        WizardPage page;

        public Wizard()
        {
            Pages = new PageCollection(this);
            buttonPanel = new Panel();
            btnHelp = new Button();
            btnBack = new Button();
            btnNext = new Button();
            btnCancel = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // The right-anchored buttons are placed for this width and follow the right edge.
            buttonPanel.Size = new Size(500, 48);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Paint += (sender, e) =>
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, buttonPanel.Width, 0);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, buttonPanel.Width, 1);
            };
            InitButton(btnHelp, "&Help", AnchorStyles.Bottom | AnchorStyles.Left, 8);
            InitButton(btnBack, "< &Back", AnchorStyles.Bottom | AnchorStyles.Right, 251);
            InitButton(btnNext, "&Next >", AnchorStyles.Bottom | AnchorStyles.Right, 334);
            InitButton(btnCancel, "Cancel", AnchorStyles.Bottom | AnchorStyles.Right, 417);
            btnHelp.Click += OnHelpClick;
            btnBack.Click += OnBackClick;
            btnNext.Click += OnNextClick;
            btnCancel.Click += OnCancelClick;
            Size = new Size(500, 360);
            Controls.Add(buttonPanel);
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        void InitButton(Button button, string text, AnchorStyles anchor, int left)
        {
            button.Text = text;
            button.Size = new Size(75, 23);
            button.Location = new Point(left, 14);
            button.Anchor = anchor;
            button.UseVisualStyleBackColor = true;
            buttonPanel.Controls.Add(button);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PageCollection Pages { get; }

        /// <summary>
        /// The page on show, or null before the wizard is first shown.
        /// </summary>
        public WizardPage Page => page;

        public bool NextEnabled
        {
            get { return btnNext.Enabled; }
            set { btnNext.Enabled = value; }
        }

        /// <summary>
        /// The help topic the Help button opens when the page on show names none.
        /// </summary>
        public string HelpName { get; set; } = "";

        /// <summary>
        /// After this call Next reads the finish text on the last page or on a finish page.
        /// </summary>
        public void SetDefaultButtonTexts(string help, string back, string next, string finish, string cancel)
        {
            btnHelp.Text = help;
            btnBack.Text = back;
            btnCancel.Text = cancel;
            nextText = next;
            finishText = finish;
            UpdateButtons();
        }

        public event CancelEventHandler CloseFromCancel;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Docking runs from the back of the z-order, so the button row has to stay behind the
            // pages for a page docked to fill to get only the space above it.
            if (e.Control is WizardPage && buttonPanel != null)
                buttonPanel.SendToBack();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (page == null && Pages.Count > 0)
                ActivatePage(Pages[0]);
        }

        bool IsLastPage => page != null && (page.IsFinishPage || Pages.IndexOf(page) == Pages.Count - 1);

        void ActivatePage(WizardPage newPage)
        {
            page = newPage;
            UpdatePageVisibility();
            UpdateButtons();
        }

        internal void UpdatePageVisibility()
        {
            for (int i = 0; i < Pages.Count; i++)
                Pages[i].Visible = Pages[i] == page || (page == null && i == 0);
        }

        void UpdateButtons()
        {
            btnBack.Enabled = page != null && Pages.IndexOf(page) > 0;
            if (finishText != null)
                btnNext.Text = IsLastPage ? finishText : nextText;
        }

        void OnNextClick(object sender, EventArgs e)
        {
            if (page == null)
                return;
            bool last = IsLastPage;
            page.OnCloseFromNext(new PageEventArgs());
            if (last || IsDisposed)
                return;
            ActivatePage(Pages[Pages.IndexOf(page) + 1]);
            page.OnShowFromNext();
        }

        void OnBackClick(object sender, EventArgs e)
        {
            int index = page == null ? -1 : Pages.IndexOf(page);
            if (index <= 0)
                return;
            ActivatePage(Pages[index - 1]);
            page.OnShowFromBack();
        }

        void OnCancelClick(object sender, EventArgs e)
        {
            CloseFromCancel?.Invoke(this, new CancelEventArgs());
        }

        void OnHelpClick(object sender, EventArgs e)
        {
            string topic = page != null && !string.IsNullOrEmpty(page.HelpName) ? page.HelpName : HelpName;
            if (string.IsNullOrEmpty(topic))
                return;
            // A topic reads "file.chm::/path/page.htm": the part before "::" is the help file.
            int split = topic.IndexOf("::", StringComparison.Ordinal);
            if (split < 0)
                Help.ShowHelp(this, topic);
            else
                Help.ShowHelp(this, topic.Substring(0, split), HelpNavigator.Topic, topic.Substring(split + 3));
        }
    }
}
