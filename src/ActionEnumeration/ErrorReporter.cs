/*
 * Collects a contact and a description through a modal dialog, joins them with fixed resource text
 * and the given report into one request string, and posts that string from a new thread. When an
 * owner form and a callback were supplied, the post's success flag is passed back on the owner's
 * UI thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace ActionEnumeration
{
    internal sealed class ErrorReporter
    {
        string report;
        string requestData;
        Form owner;
        ResultCallback callback;
        Thread workerThread = null;

        /// <summary>
        /// With no owner or callback, SendReport still posts the request but passes its result to
        /// no one.
        /// </summary>
        public ErrorReporter(string report)
        {
            this.report = report;
            this.owner = null;
            this.callback = null;
        }

        public ErrorReporter(string report, Form owner, ResultCallback callback)
        {
            this.report = report;
            this.owner = owner;
            this.callback = callback;
        }

        public delegate void ResultCallback(bool success);

        /// <summary>
        /// Builds requestData in full before starting the worker, so the thread only reads a
        /// finished string. A second call replaces requestData and starts another thread.
        /// </summary>
        public void ShowReportDialog(Form parent)
        {
            using (ReportDetailsDialog dialog = new ReportDetailsDialog())
            {
                DialogResult result = dialog.ShowDialog(parent);
                string description = dialog.Description;
                string contact = dialog.Contact;
                this.requestData = StringTable.GetResourceString(503741);
                this.requestData = this.requestData + contact + StringTable.GetResourceString(5150);
                this.requestData += StringTable.GetResourceString(503802);
                this.requestData = this.requestData + description + StringTable.GetResourceString(5150);
                this.requestData += StringTable.GetResourceString(503881);
                this.requestData += report;
            }
            this.workerThread = new Thread(new ThreadStart(this.SendReport));
            this.workerThread.Start();
        }

        private void SendReport()
        {
            bool success = ServerVerifier.PostAndVerify(this.requestData);
            if (this.owner != null && this.callback != null)
            {
                try
                {
                    // Invoke runs the callback on the thread that owns the form's handle and
                    // blocks this worker until it returns. If the owner's handle is gone, Invoke
                    // throws, and the exception is caught and logged.
                    object invokeResult = this.owner.Invoke(this.callback, new object[1] { success });
                }
                catch (Exception e)
                {
                    ErrorReporter2.Instance.WriteLog(e);
                }
            }
            return;
        }
    } // class
} // namespace
