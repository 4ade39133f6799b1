using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Showing an error to the user: logged first, then shown in the exception dialog, from
    /// which the user may send a report and go on.
    /// </summary>
    internal sealed partial class ErrorReporter2
    {
        /// <summary>
        /// An error nobody expected (an unhandled exception, a failed drag and drop).
        /// </summary>
        public void ReportException(Exception ex)
        {
            ShowReport(ex, ex.Message, Application.ProductName);
        }

        public void ShowReport(Exception ex, string message, string title)
        {
            WriteLog(ex, message);
            using (var dialog = new ExceptionDialog(message + Environment.NewLine + Environment.NewLine + ex, true))
            {
                dialog.Text = title;
                dialog.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
