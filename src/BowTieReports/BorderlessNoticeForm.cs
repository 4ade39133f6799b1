using System.Windows.Forms;

namespace BowTieReports
{
    /// <summary>
    /// The small window without border, title or taskbar entry that CachedDownloader shows over its
    /// owner while a download runs, with the wait cursor; the downloader closes it when done.
    /// </summary>
    internal sealed class BorderlessNoticeForm : Form
    {
        public BorderlessNoticeForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ControlBox = false;
            UseWaitCursor = true;
        }
    }
}
