using System;

namespace ActionEnumeration
{
    /// <summary>
    /// The requests the views send to the main window for a file dialog or a report on entities
    /// they cannot show themselves.
    /// </summary>
    public static class ConnectionManager
    {
        /// <summary>Which file dialog is asked for.</summary>
        public enum DialogMode
        {
            Open,
            Save,
        }

        public delegate void EntitySelectorRequestHandler(object sender, EntitySelectorRequestEventArgs e);

        /// <summary>
        /// A file dialog request: the mode and the proposed path go in; the chosen path (and, for
        /// several files, all chosen paths) come back.
        /// </summary>
        public sealed class EntitySelectorRequestEventArgs : EventArgs
        {
            public EntitySelectorRequestEventArgs(DialogMode dialogMode, string filePath)
            {
                DialogMode = dialogMode;
                FilePath = filePath;
                FileNames = new string[0];
            }

            public DialogMode DialogMode { get; private set; }
            public bool MultipleFiles { get; set; }
            public string FilePath { get; set; }
            public string[] FileNames { get; set; }
        }

        /// <summary>A report on the given objects; ReportType picks which report.</summary>
        public sealed class ReportRequest : EventArgs
        {
            public ReportRequest(object[] objects, int reportType)
            {
                Objects = objects;
                ReportType = reportType;
            }

            public object[] Objects { get; private set; }
            public int ReportType { get; private set; }
        }
    }
}
