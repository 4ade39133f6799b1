using System;
using System.Globalization;
using System.IO;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Records errors in the log file of the user's application data folder and shows them to
    /// the user (ErrorReporter2.Dialog.cs).
    /// </summary>
    internal sealed partial class ErrorReporter2
    {
        static readonly object logLock = new object();

        public static ErrorReporter2 Instance { get; } = new ErrorReporter2();

        private ErrorReporter2()
        {
        }

        /// <summary>
        /// Developers get no offer to send error reports.
        /// </summary>
        public static bool IsDeveloper
        {
            get { return Config.RunningUnderDevAccount; }
        }

        /// <summary>
        /// The log file that WriteLog appends to.
        /// </summary>
        public static string LogFileName
        {
            get { return Path.Combine(Config.AppDataFolder, "ErrorLog.txt"); }
        }

        public void WriteLog(Exception ex)
        {
            WriteLog(ex, null);
        }

        /// <summary>
        /// Appends the time, the message (if any) and the exception with its stack to the log.
        /// A log that cannot be written is left alone: the error is then only on the console.
        /// </summary>
        public void WriteLog(Exception ex, string message)
        {
            string entry = string.Format(CultureInfo.InvariantCulture, "{0:u}{1}{2}{3}{1}{1}",
                DateTime.Now, Environment.NewLine,
                string.IsNullOrEmpty(message) ? "" : message + Environment.NewLine,
                ex);
            try
            {
                lock (logLock)
                    File.AppendAllText(LogFileName, entry);
            }
            catch (Exception logError) when (logError is IOException || logError is UnauthorizedAccessException)
            {
                Console.Error.WriteLine(entry);
            }
        }
    }
}
