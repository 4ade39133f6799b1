namespace ActionEnumeration
{
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// The trace helper.
    /// </summary>
    internal sealed class TraceLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceLog"/> class.
        /// </summary>
        private TraceLog()
        {
        }

        /// <summary>
        /// The trace switch.
        /// </summary>
        public static TraceSwitch LogSwitch =
            new TraceSwitch(Assembly.GetAssembly(typeof(TraceLog)).GetName().Name,
            StringTable.GetResourceString(454924));

        /// <summary>
        /// Traces the specified message, using the specified format string and inserted attributes when error tracing is enabled.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void LogError(string format,
            params object[] args)
        {
            // string.Format runs only when the switch passes, and it throws FormatException if the
            // format needs more arguments than it was given.
            if (LogSwitch.TraceError)
                Trace.WriteLine(string.Format(format, args),
                    GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message when error tracing is enabled.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogError(string message)
        {
            // A single string binds to this overload, so braces in the message are written as is.
            if (LogSwitch.TraceError)
                Trace.WriteLine(message, GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message, using the specified format string and inserted attributes when info tracing is enabled.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void LogInfo(string format,
            params object[] args)
        {
            // TraceSwitch levels are cumulative, so Info is also on when the level is Verbose.
            if (LogSwitch.TraceInfo)
                Trace.WriteLine(string.Format(format, args),
                    GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message when info tracing is enabled.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogInfo(string message)
        {
            if (LogSwitch.TraceInfo)
                Trace.WriteLine(message, GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message, using the specified format string and inserted attributes when warning tracing is enabled.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void LogWarning(string format,
            params object[] args)
        {
            if (LogSwitch.TraceWarning)
                Trace.WriteLine(string.Format(format, args),
                    GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Outputs a warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogWarning(string message)
        {
            if (LogSwitch.TraceWarning)
                Trace.WriteLine(message, GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message, using the specified format string and inserted attributes when verbose tracing is enabled.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void LogVerbose(string format,
            params object[] args)
        {
            if (LogSwitch.TraceVerbose)
                Trace.WriteLine(string.Format(format, args),
                    GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Traces the specified message when verbose tracing is enabled.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogVerbose(string message)
        {
            // Verbose output appears only at the highest switch level.
            if (LogSwitch.TraceVerbose)
                Trace.WriteLine(message, GetCallSite(new StackTrace(1)));
        }

        /// <summary>
        /// Gets the call site of a particular frame in the stack.
        /// </summary>
        /// <param name="stack">The stack.</param>
        /// <returns>A string containing the call site of a particluar frame in the stack.</returns>
        private static string GetCallSite(StackTrace stack)
        {
            // The trace passed in skips the logging method's own frame, so frame 0 is the caller,
            // and its type and method become the category.
            StackFrame frame = stack.GetFrame(0);
            string type = frame.GetMethod().DeclaringType.ToString();
            string method = frame.GetMethod().Name;

            // The category layout comes from the string table and must accept two arguments: the
            // type and then the method.
            return string.Format(StringTable.GetResourceString(454909), type, method);
        }
    }
}
