// Stand-in for the maker's case-file server client (the exchange with the server that holds checked-out case
// files, users, groups and permissions). That server cannot be had and is not rebuilt: this stand-in is never
// connected, finds nothing and adds no items. It keeps the server address and the list of known sites in the
// settings, so the dialogs that edit them work; every call that would reach the server answers "not connected".
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BowTieDb;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.BowTieServer
{
    public sealed class BowTieServerCaseFileExchange
    {
        private const string ServerUrlKey = "BowTieServer_ServerUrl";
        private const string KnownSitesKey = "BowTieServer_KnownSites";

        private static BowTieServerCaseFileExchange inst;

        /// <summary>The entity types on which item permissions can be set (the ones ItemPermissionsForm handles).</summary>
        public static readonly Type[] ValidTypesForSettingPermissions = {
            typeof(Audit), typeof(BowTieGroup), typeof(Incident), typeof(WikiGroup),
            typeof(ComplianceFramework), typeof(DocumentLinkGroup), typeof(ManagementSystem) };

        public static BowTieServerCaseFileExchange Inst
        {
            get { return inst ?? (inst = new BowTieServerCaseFileExchange()); }
        }

        private readonly LogonProfile logonProfile = new LogonProfile();
        private readonly List<string> knownSites = new List<string>();

        private BowTieServerCaseFileExchange()
        {
            logonProfile.ServerUrl = Config.Inst.GetValue(ServerUrlKey, "");
            foreach (string site in Config.Inst.GetValue(KnownSitesKey, "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                knownSites.Add(site);
            // The address and the site list are written back when the settings are saved.
            Config.BeforeSerialize += delegate {
                Config.Inst.SetValue(ServerUrlKey, logonProfile.ServerUrl ?? "");
                Config.Inst.SetValue(KnownSitesKey, string.Join("\n", knownSites));
            };
        }

        public LogonProfile LogonProfile { get { return logonProfile; } }

        public string ServerUrl { get { return logonProfile.ServerUrl; } }

        public List<string> KnownSites { get { return knownSites; } }

        public void RememberSite(string site)
        {
            if (string.IsNullOrEmpty(site)) return;
            if (!knownSites.Exists(s => string.Equals(s, site, StringComparison.OrdinalIgnoreCase)))
                knownSites.Add(site);
        }

        /// <summary>Throws when the text is not an absolute http or https address.</summary>
        public void TestUrlFormat(string url)
        {
            Uri uri = new Uri(url.Trim(), UriKind.Absolute);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new UriFormatException(url);
        }

        /// <summary>No server is ever reached; unless silent, the user is told that nothing could be loaded from it.</summary>
        public bool AssertConnection(IWin32Window owner, bool silent)
        {
            if (!silent)
                MessageBox.Show(owner, string.Format(StringResources3.BowTieServerExplorerForm_CouldNotLoadDataFrom, ServerUrl),
                    StringResources3.BowTieServerExplorerForm_BowTieServerMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        public CompatibilityResult IsCompatible(IWin32Window owner)
        {
            return new CompatibilityResult(false, StringResources3.BowTieServerCaseFileExchange_CompatibilityDetailsNotAvailable);
        }

        public Dictionary<string, string> GetDbInfo(IWin32Window owner) { return null; }

        public global::BowTieServer.Shared.Cfe.SelectableItemList GetSelectableItemsList(IWin32Window owner) { return null; }

        public List<WeakLinkMatrixRow> GetWeakLinkMatrixInfo(IWin32Window owner) { return new List<WeakLinkMatrixRow>(); }

        public UserInfo[] GetAllUsers(IWin32Window owner, bool includeDisabled) { return new UserInfo[0]; }

        public GroupInfo[] GetAllGroups(IWin32Window owner, bool includeDisabled) { return new GroupInfo[0]; }

        public List<DbPermission> GetItemDefaultPermissions(IWin32Window owner, DbPermission.ItemTypes itemType, Guid itemId) { return new List<DbPermission>(); }

        public string GetEndPointResult(IWin32Window owner, Uri endPoint, Version requiredVersion) { return null; }

        public bool TryGetReportTemplateLocalPath(string reportCode, out string path)
        {
            path = null;
            return false;
        }

        // Adding an item on the server: nothing is added, so the empty id tells the caller so.
        public Guid AddRemoteAudit(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteBowTieGroup(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteIncident(IWin32Window owner, string name, DateTime eventDate) { return Guid.Empty; }
        public Guid AddRemoteHazard(IWin32Window owner, Guid bowTieGroupId, string name, string description) { return Guid.Empty; }
        public Guid AddRemoteIncidentDiagram(IWin32Window owner, Guid incidentId, string name, IncidentDiagram.MethodologyTypes methodology) { return Guid.Empty; }
        public Guid AddRemoteWikiGroup(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteComplianceFrameWork(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteManagementSystem(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteSystemGroup(IWin32Window owner, string name) { return Guid.Empty; }
        public Guid AddRemoteDocumentLinkGroup(IWin32Window owner, string name) { return Guid.Empty; }

        public sealed class CompatibilityResult
        {
            private readonly bool compatible;
            private readonly string reason;

            public CompatibilityResult(bool compatible, string reason)
            {
                this.compatible = compatible;
                this.reason = reason;
            }

            public bool AreCompatible() { return compatible; }
            public string GetShortReason() { return reason; }
            public string GetReason() { return reason; }
        }
    }

    /// <summary>Who is logged on to the server: with no server, nobody ever is.</summary>
    public sealed class LogonProfile
    {
        public event EventHandler LogonSucceeded;

        public string ServerUrl { get; set; }
        public string DeviceName { get; private set; }

        public void SetDeviceName() { DeviceName = Environment.MachineName; }

        public bool IsLoggedOn { get { return false; } }
        public bool IsLogonSuccess { get { return false; } }
        public bool IsAdministrator { get { return false; } }
        public bool AutoRefresh { get { return false; } }
        public string SiteUnderFocus { get { return ServerUrl; } }

        public UserInfo User { get { return UserInfo.Empty; } }
        public UserInfo LogonUser { get { return null; } }
        public UserInfo Account { get { return null; } }
        public string DisplayName { get { return ""; } }
        public string UserDisplayName { get { return ""; } }
        public RepoPermissions Permissions { get { return RepoPermissions.Empty; } }

        /// <summary>There is no server to log on to, so no dialog opens and LogonSucceeded is never raised.</summary>
        public void ShowLogonDialog() { }
    }
}
