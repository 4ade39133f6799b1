using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Modal wait dialog that stays open until the file in parms is released by its editor. The
    /// outcome is reported through parms.HasChanged.
    /// </summary>
    public sealed class FileEditForm : Form
    {
        /// <summary>
        /// Holds the watched path and the last write time captured at construction, which serves as
        /// the baseline for change detection.
        /// </summary>
        public sealed class FileEditInfo
        {
            public FileEditInfo(string filePath, bool createdNew)
            {
                this.FilePath = filePath;
                this.CreatedNew = createdNew;
                this.LastWriteTimeUtc = DateTime.MinValue;
                // For a newly created file the timestamp stays at DateTime.MinValue, so the
                // watcher reads it when it starts.
                if (File.Exists(filePath) && !this.CreatedNew)
                {
                    // only way to get the LastWriteTime to the millisecond
                    this.LastWriteTimeUtc = File.GetLastWriteTimeUtc(filePath);
                }
            }

            public string FilePath { get; set; }
            public bool CreatedNew { get; set; }
            public bool HasChanged { get; set; }
            public DateTime LastWriteTimeUtc { get; set; }
        }

        private FileEditInfo parms;
        private bool processsCompleted;
        private Label label1;
        private PictureBox pictureBox1;
        private Label label2;
        private Label label4;
        private Label label3;
        private System.ComponentModel.IContainer components = null;

        public FileEditForm(FileEditInfo parms)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            this.processsCompleted = false;
            this.InitializeComponent();
            this.parms = parms;
            // The override only runs when the DPI changes, so the image is set once here for the
            // starting DPI.
            this.OnDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            this.OnDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void OnDpiChanged(int oldDpi, int newDpi)
        {
            this.pictureBox1.UpdateOptionalImageFromSvg(32);
        }

        protected override void OnLoad(EventArgs e)
        {
            processsCompleted = false;
            base.OnLoad(e);

            using (var cts = new System.Threading.CancellationTokenSource())
            {
                label4.Text = Path.GetFileName(parms.FilePath);
                var ct = cts.Token;
                var progress = new Progress<string>(ReportStatus);
                // The continuation runs on the UI synchronization context so the handler can touch
                // controls and close the form. Progress<string> is created here on the UI thread,
                // so ReportStatus is also posted back to it.
                System.Threading.Tasks.Task task = System.Threading.Tasks.Task
                    .Run(() => MyLongInitTaskCore(parms, ct, progress))
                    .ContinueWith(MyLongInitTaskFinishedHandler, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        // Potentially called from a background thread
        private bool FileIsLocked(string fileName)
        {
            var name = Path.GetFileName(fileName).ToLower();
            bool holdup = FileIsLocked(new FileInfo(fileName));
            return holdup;
        }

        // Potentially called from a background thread
        private bool FileIsLocked(FileInfo file)
        {
            // From https://stackoverflow.com/questions/1304/how-to-check-for-file-lock/37448119#37448119

            if (!File.Exists(file.FullName))
                return false;

            FileStream stream = null;
            try
            {
                // We expect that the readers of the file will also set "FileShare.Delete", permitting us to obtain an exclusive lock
                // on the file, even while someone else has it open. However, events like virus scanners accessing the file at the
                // same time can cause the below to fail with a SharingViolation. Ignore these.

                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                return true;
            }
            finally
            {
                // Errors while releasing the probe handle are ignored so they don't turn into a
                // locked result.
                try { stream?.Close(); } catch { }
                try { stream?.Dispose(); } catch { }
            }

            // Opening with FileShare.None succeeded, so no other handle was open. The handle is
            // released in the finally block.
            return false;
        }

        public void ReportStatus(string msg)
        {
            System.Console.WriteLine(msg);
            label1.Text = msg;
        }

        // Potentially called from a background thread
        private void MyLongInitTaskCore(FileEditInfo parms, System.Threading.CancellationToken ct, IProgress<string> progress)
        {
            if (!File.Exists(parms.FilePath))
            {
                // there shouldn't really be any way this happens...
                // but if it does, it likely won't hurt to just not read it...
            }
            else
            {
                DateTime beforeLastWriteTimeUtc;
                // DateTime.MinValue marks a timestamp that was never captured.
                if (parms.LastWriteTimeUtc != DateTime.MinValue)
                    beforeLastWriteTimeUtc = parms.LastWriteTimeUtc;
                else
                    beforeLastWriteTimeUtc = File.GetLastWriteTimeUtc(parms.FilePath);

                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                bool opened = false;
                int count = 0;

                progress.Report(ReportStrings.FormFileEditMonitor_WaitingForEditingProcess);

                // First we wait for at least 5 seconds for the file to be opened for write at all.
                // If it's open right when we try to open it, we'll see an immediate throw.
                // If it was just edited we should catch up with that and detect it.  There's a race condition,
                // if it's about to be edited we might catch it first, but after all this was called through a button,
                // so if they haven't already done something to the item  they probably will shortly.

                while (count < 5 && !opened)
                {
                    // The first phase polls up to 5 times, 1 second apart, about 5 seconds in all.
                    // If the file is never seen locked, the second phase is skipped and only the
                    // timestamp is compared.
                    if (FileIsLocked(parms.FilePath))
                        opened = true;
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                        ++count;
                        if (ct.IsCancellationRequested)
                            ct.ThrowIfCancellationRequested();
                        System.Threading.Thread.Sleep(0);
                    }
                }

                System.Threading.Thread.Sleep(0);
                count = 0;
                DateTime afterLastWriteTimeUtc;
                if (opened)
                {
                    // We know the file was opened and then closed within the last few seconds, but we still must wait until
                    // the editor for whatever reason closes the file for the last time, altogether.  We also have to
                    // detect when they open it again right when they save and don't write it right away.

                    while (FileIsLocked(parms.FilePath))
                    {
                        // The second phase polls every 2 seconds while the file stays locked.
                        // Elapsed time includes the first phase, because the stopwatch started
                        // before it.
                        System.Threading.Thread.Sleep(2000);
                        var elapsed = sw.Elapsed;
                        progress.Report(ReportStrings.FormFileEditMonitor_Editing + $" {elapsed}");
                        ++count;
                        if (ct.IsCancellationRequested)
                            ct.ThrowIfCancellationRequested();
                        System.Threading.Thread.Sleep(0);
                    }
                }

                sw.Stop();
                afterLastWriteTimeUtc = File.GetLastWriteTimeUtc(parms.FilePath);
                // A change is detected only by a different last write time. A newly created file
                // always counts as changed.
                if (afterLastWriteTimeUtc != beforeLastWriteTimeUtc || parms.CreatedNew)
                {
                    progress.Report(ReportStrings.FormFileEditMonitor_ReadingFileData);
                    System.Threading.Thread.Sleep(0);
                    parms.HasChanged = true;
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }

        private void FormFileEditMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                // The dialog cannot be closed by the user until the background wait has finished;
                // only Application.Exit bypasses this.
                e.Cancel = this.processsCompleted == false;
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileEditForm));
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = Color.Green;
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Tag = "information";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = SystemColors.Highlight;
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FileEditForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFileEditMonitor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.FormClosing += new FormClosingEventHandler(this.FormFileEditMonitor_FormClosing);
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.ResumeLayout(false);
        }

        private void MyLongInitTaskFinishedHandler(System.Threading.Tasks.Task t)
        {
            if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
            {
                // processsCompleted must be set before Close, otherwise FormClosing cancels the
                // close and the dialog stays open.
                this.processsCompleted = true;
                this.Close();
            }
            else if (t.Status == System.Threading.Tasks.TaskStatus.Faulted)
            {
                var caption = ReportStrings.FormFileEditMonitor_Error;
                var message = ReportStrings.FormFileEditMonitor_YourChangesCouldNotBeSavedInBowTieXP;
                message += "\r\n" + parms.FilePath;
                message += "\r\n" + t.Exception.GetBaseException().Message;
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Set before Close for the same reason as the completion path, so the dialog
                // closes once the error box is dismissed.
                this.processsCompleted = true;
                this.Close();
            }
        }
    }

    public sealed class JobTitleComparer : System.Collections.Generic.IComparer<JobTitle>
    {
        public JobTitleSortKey sortKey = JobTitleSortKey.UseDescription;
        public JobTitleSortKey secondarySortKey = JobTitleSortKey.UseCode;
        public bool descending = false;

        public int Compare(JobTitle x, JobTitle y)
        {
            int result = 0;

            // The exact type must match, so a subclass of JobTitle throws. A null argument fails
            // on GetType before this check.
            if (x.GetType() == typeof(JobTitle) && y.GetType() == typeof(JobTitle))
            {
                if (sortKey == JobTitleSortKey.UseDescription)
                {
                    result = x.Description.CompareTo(y.Description);
                }
                else if (sortKey == JobTitleSortKey.UseCode)
                {
                    result = x.Code.CompareTo(y.Code);
                }

                // A tie is broken by the secondary key only when it is set and differs from the
                // primary. The recursive call runs with sortKey set to that secondary key, so it
                // cannot recurse again, and the primary key is restored afterwards.
                if (result == 0 && secondarySortKey != JobTitleSortKey.NoCompare && secondarySortKey != sortKey)
                {
                    var save_base = sortKey;
                    sortKey = secondarySortKey;
                    result = this.Compare(x, y);
                    sortKey = save_base;
                }

                if (this.descending)
                {
                    if (result != 0)
                    {
                        // meaning we're trying not to alter the order of equals, so we don't do it for zero, for "quieter" sorting
                        if (result == 1)
                            result = -1;
                        else
                            result = 1;
                    }
                }

                return result;
            }
            else
            {
                throw new InvalidOperationException(ReportStrings.ListItemNaturalSorter_Failed);
            }
        }
    }
}
