// Stand-in for the session with the maker's case-file server (check-out, check-in, offline copies of server
// files, item permissions, the server's web pages for an entity). That server cannot be had and is not rebuilt:
// this session never holds a connection or a check-out, and its offline store stays empty. The item permissions
// it caches live in the open case file (CustomizedServerPermissions), as the permissions dialog expects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using BowTieDb;
using BowTieServer.Shared.Cfe;
using Newtonsoft.Json;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.BowTieServer;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public static partial class CurrentSession
    {
        private static readonly ServerUrls entityUrls = new ServerUrls();

        public static ServerUrls EntityUrls { get { return entityUrls; } }

        // The three server pages below need a connection; without one the user is told so.
        public static void ShowFullDocumentationForCurrentLink(Entity entity) { ShowNotConnected(); }
        public static void ShowCaseFileServerValuesDialogBox(Entity entity) { ShowNotConnected(); }
        public static void ShowServerDetails(Entity entity) { ShowNotConnected(); }

        private static void ShowNotConnected()
        {
            MessageBox.Show(StringResources3.BowTieServerExplorerForm_PleaseConnectToABowTieServerDatabase,
                StringResources3.BowTieServerExplorerForm_BowTieServerMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>A repository item picked for opening (check-out spec and repository).</summary>
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(Guid specId, Guid repoId)
            {
                SpecId = specId;
                RepoId = repoId;
            }

            public Guid SpecId { get; private set; }
            public Guid RepoId { get; private set; }
        }

        /// <summary>A server case file kept on this machine for working offline.</summary>
        public class OfflineServerFile
        {
            public OfflineServerFile(string fullPath)
            {
                FullPath = fullPath;
            }

            public string FullPath { get; private set; }
            public string Name { get { return Path.GetFileNameWithoutExtension(FullPath); } }
        }

        /// <summary>The offline store: the offline server files on this machine.</summary>
        public class OfflineFileList : IEnumerable<OfflineServerFile>
        {
            private readonly List<OfflineServerFile> files = new List<OfflineServerFile>();

            public event EntityList<Entity>.ItemAddedEventHandler ItemAdded;
            public event EntityList<Entity>.ItemRemovedEventHandler ItemRemoved;

            public int Count { get { return files.Count; } }

            internal void Add(OfflineServerFile file)
            {
                files.Add(file);
                if (ItemAdded != null) ItemAdded(this, new CollectionModifiedEventArgs(file));
            }

            /// <summary>Drops the entries whose file is gone from disk.</summary>
            internal void RemoveMissing()
            {
                foreach (OfflineServerFile file in files.ToArray())
                {
                    if (File.Exists(file.FullPath)) continue;
                    files.Remove(file);
                    if (ItemRemoved != null) ItemRemoved(this, new CollectionModifiedEventArgs(file));
                }
            }

            public IEnumerator<OfflineServerFile> GetEnumerator() { return files.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return files.GetEnumerator(); }
        }

        /// <summary>What this session holds on the server: no connection and no check-out.</summary>
        public class ServerUrls
        {
            private readonly OfflineFileList locallyStoredFiles = new OfflineFileList();

            /// <summary>Raised when the server asks to open a repository item; with no server it never is.</summary>
            public event EventHandler<ItemSelectedEventArgs> ValidationRequested;
            /// <summary>Raised when the server asks the program to close; with no server it never is.</summary>
            public event CancelEventHandler ClosingRequested;

            public OfflineFileList LocallyStoredFiles { get { return locallyStoredFiles; } }

            public BowTieServerCaseFileExchange ConnectionToServer { get { return null; } }

            public bool AllowServerCheckout { get { return false; } }

            public CheckoutSpec CheckoutSpec { get { return null; } }

            public Guid CheckoutId { get { return Guid.Empty; } }

            public string ProdTitleAndVerStrPart
            {
                get { return LicenseManager2.Instance.GetProductTitle() + " " + Application.ProductVersion; }
            }

            public CheckoutSpec GetCheckoutSpec(BowTieCaseFile caseFile) { return null; }

            /// <summary>Nothing is checked out, so there is nothing to check in.</summary>
            public void CheckIn(Guid checkoutId, Guid itemKey) { }

            /// <summary>No check-out is held, so switching to another server gives nothing up.</summary>
            public void OnServerUrlChanging(object sender, CancelEventArgs e) { }

            public void RefreshOfflineFiles() { locallyStoredFiles.RemoveMissing(); }

            /// <summary>The web page of an entity on the server: none without a server.</summary>
            public string GetControlViewUrl(Entity entity) { return null; }

            /// <summary>Whether the server lets permissions be set on the item: never without a server.</summary>
            public bool HasSetPermissionOnEntity(DbPermission.ItemTypes itemType, Guid itemId) { return false; }

            /// <summary>The item permissions kept in the open case file.</summary>
            public List<DbPermission> CachedPermissions
            {
                get
                {
                    BowTieCaseFile file = Config.Inst.CurrentFile;
                    List<DbPermission> list = null;
                    if (file != null && !string.IsNullOrEmpty(file.CustomizedServerPermissions))
                        list = JsonConvert.DeserializeObject<List<DbPermission>>(file.CustomizedServerPermissions);
                    return list ?? new List<DbPermission>();
                }
                set
                {
                    BowTieCaseFile file = Config.Inst.CurrentFile;
                    if (file != null) file.CustomizedServerPermissions = JsonConvert.SerializeObject(value ?? new List<DbPermission>());
                }
            }
        }
    }
}
