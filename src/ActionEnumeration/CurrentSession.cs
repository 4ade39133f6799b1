using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The running session (EntityUrls): the offline copies of server case files kept on this
    /// computer, and the requests the session sends to the main window (open a repository
    /// item, close).
    /// </summary>
    internal sealed class CurrentSession
    {
        private static readonly CurrentSession entityUrls = new CurrentSession();
        public static CurrentSession EntityUrls { get { return entityUrls; } }

        private readonly OfflineFileList locallyStoredFiles = new OfflineFileList();

        private CurrentSession()
        {
            RefreshOfflineFiles();
        }

        /// <summary>A repository item was chosen: the window opens it.</summary>
        public event EventHandler<ItemSelectedEventArgs> ValidationRequested;

        /// <summary>The session asks to close: the window asks to save first and may cancel.</summary>
        public event CancelEventHandler ClosingRequested;

        /// <summary>The offline copies of server case files.</summary>
        public OfflineFileList LocallyStoredFiles { get { return locallyStoredFiles; } }

        /// <summary>The product title and version, for window captions.</summary>
        public string ProdTitleAndVerStrPart
        {
            get { return Application.ProductName + " " + Application.ProductVersion; }
        }

        /// <summary>The folder that holds the offline copies.</summary>
        public static string OfflineFolder
        {
            get { return Path.Combine(Config.AppDataFolder, "Offline"); }
        }

        /// <summary>Re-reads the offline folder: files gone are removed, new files added.</summary>
        public void RefreshOfflineFiles()
        {
            var paths = new List<string>();
            if (Directory.Exists(OfflineFolder)) paths.AddRange(Directory.GetFiles(OfflineFolder, "*.btf"));
            foreach (OfflineServerFile file in locallyStoredFiles.ToArray())
                if (!paths.Contains(file.FullPath)) locallyStoredFiles.Remove(file);
            foreach (string path in paths)
                if (!locallyStoredFiles.Contains(path)) locallyStoredFiles.Add(new OfflineServerFile(path));
        }

        /// <summary>The specification and repository of the chosen item.</summary>
        public sealed class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(string specId, string repoId)
            {
                SpecId = specId;
                RepoId = repoId;
            }

            public string SpecId { get; private set; }
            public string RepoId { get; private set; }
        }

        /// <summary>An offline copy of a server case file.</summary>
        public sealed class OfflineServerFile
        {
            public OfflineServerFile(string fullPath)
            {
                FullPath = fullPath;
            }

            public string FullPath { get; private set; }
            public string Name { get { return Path.GetFileNameWithoutExtension(FullPath); } }
        }

        /// <summary>The offline files; additions and removals are announced.</summary>
        public sealed class OfflineFileList : IEnumerable<OfflineServerFile>
        {
            private readonly List<OfflineServerFile> files = new List<OfflineServerFile>();

            public event EventHandler<CollectionModifiedEventArgs> ItemAdded;
            public event EventHandler<CollectionModifiedEventArgs> ItemRemoved;

            public int Count { get { return files.Count; } }

            public OfflineServerFile[] ToArray() { return files.ToArray(); }

            public bool Contains(string fullPath)
            {
                return files.Exists(f => string.Equals(f.FullPath, fullPath, StringComparison.OrdinalIgnoreCase));
            }

            public void Add(OfflineServerFile file)
            {
                files.Add(file);
                if (ItemAdded != null) ItemAdded(this, new CollectionModifiedEventArgs(file));
            }

            public void Remove(OfflineServerFile file)
            {
                if (files.Remove(file) && ItemRemoved != null) ItemRemoved(this, new CollectionModifiedEventArgs(file));
            }

            public IEnumerator<OfflineServerFile> GetEnumerator() { return files.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return files.GetEnumerator(); }
        }
    }
}
