using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// Raised on the page that is left with the Next button.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One step of a Wizard. The wizard shows one page at a time and raises these events on it.
    /// </summary>
    public class WizardPage : UserControl
    {
        /// <summary>
        /// Next on a finish page ends the wizard, like Next on the last page.
        /// </summary>
        public bool IsFinishPage { get; set; }

        public string HelpName { get; set; } = "";

        public event PageEventHandler CloseFromNext;
        public event EventHandler ShowFromNext;
        public event EventHandler ShowFromBack;

        internal void OnCloseFromNext(PageEventArgs e)
        {
            CloseFromNext?.Invoke(this, e);
        }

        internal void OnShowFromNext()
        {
            ShowFromNext?.Invoke(this, EventArgs.Empty);
        }

        internal void OnShowFromBack()
        {
            ShowFromBack?.Invoke(this, EventArgs.Empty);
        }
    }
}
