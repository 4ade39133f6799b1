using System;

namespace ActionEnumeration
{
    /// <summary>
    /// The program's update check and upgrade. No update source is reachable from this build:
    /// a check reports nothing, and an upgrade that is started fails with the reason.
    /// </summary>
    internal sealed class UpdateEvents
    {
        private static readonly UpdateEvents instance = new UpdateEvents();
        public static UpdateEvents Instance { get { return instance; } }

        public delegate void UpdateAvailableEventHandler(object sender, UpdateAvailableEventArgs e);
        public delegate void UpdateErrorEventHandler(object sender, UpdateErrorEventArgs e);

        public event UpdateErrorEventHandler UpgradeFailed;

        private UpdateEvents() { }

        /// <summary>Downloads and installs the upgrade that was found.</summary>
        public void StartUpdate()
        {
            if (UpgradeFailed != null)
                UpgradeFailed(this, new UpdateErrorEventArgs(new InvalidOperationException(ReportListViewIds.FormMain_UpdateDownloadFailed)));
        }

        /// <summary>An upgrade is available: a patch of this version or a new major version.</summary>
        public sealed class UpdateAvailableEventArgs : EventArgs
        {
            public string PatchVersion { get; set; }
            public string MajorVersion { get; set; }
            public bool AllUsersInstall { get; set; }
            public bool HasAdministration { get; set; }
            public bool HasWriteAccess { get; set; }
        }

        /// <summary>The check or the upgrade failed with this error.</summary>
        public sealed class UpdateErrorEventArgs : EventArgs
        {
            public UpdateErrorEventArgs(Exception error)
            {
                Error = error;
            }

            public Exception Error { get; private set; }
        }
    }
}
