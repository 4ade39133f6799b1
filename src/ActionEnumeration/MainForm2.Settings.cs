using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.BowTieServer;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;

namespace ActionEnumeration
{
    /// <summary>
    /// The Settings, File and tool-strip items joined to the workers the tree holds for them, and the
    /// loaded plug-ins' quality checks and Tools menu entries.
    /// </summary>
    public sealed partial class MainForm2
    {
        private readonly List<ToolStripItem> pluginToolItems = new List<ToolStripItem>();

        private void JoinSettingsCommands()
        {
            applyDisplayOptionsItem.Click += OnApplyDisplayOptionsClick;
            // The Office documents' settings (paper size, diagrams as EMF) and their Word template.
            officeSettingsItem.Click += OnReportSettingsClick;
            wordTemplatesItem.Click += OnReportSettingsClick;
            excelImportItem.Click += (sender, e) => { using (var form = new ExternalDataImportForm()) form.ShowDialog(this); };
            serverConnectItem.Click += OnServerConnectClick;
            serverDisconnectItem.Click += (sender, e) => DisconnectFromServer();
            accountSettingsItem.Click += (sender, e) => BowTieServerCaseFileExchange.Inst.LogonProfile.ShowLogonDialog();
            // The server files kept on this machine, listed in the offline-store drop-down.
            localStoreItem.Click += (sender, e) => offlineStoreButton.ShowDropDown();
            localStoreButton.Click += (sender, e) => offlineStoreButton.ShowDropDown();
            sendLinkItem.Click += OnSendLinkClick;
            emailButton.Click += OnSendLinkClick;
            PluginManager.Inst.InstallationChanged += OnPluginsLoaded;
        }

        /// <summary>
        /// The display-options profile chosen for the file (to load by default) becomes the file's display options,
        /// as a profile is set in the display-options dialog, and the bow tie is drawn with them.
        /// </summary>
        private void OnApplyDisplayOptionsClick(object sender, EventArgs e)
        {
            DiagramDisplayOptionsProfile profile = Config.Inst.CurrentFile?.DisplayOptionsProfiles.FirstOrDefault(p => p.LoadAsFileDefault);
            if (profile == null) return;
            Config.Inst.CurrentFile.DisplayOptions.CopyValuesFrom(profile.DisplayOptions);
            BowTieDiagramView.Instance.RebuildDiagram();
        }

        private void OnReportSettingsClick(object sender, EventArgs e)
        {
            using (var dialog = new GlobalSettingsDialog()) dialog.ShowDialog(this);
        }

        /// <summary>The server's address is asked for and the connection tested, as the server explorer's change-server link does.</summary>
        private void OnServerConnectClick(object sender, EventArgs e)
        {
            using (var form = new ServerConnectForm())
                if (form.ShowDialog(this) == DialogResult.OK) form.TestConnection(this);
        }

        /// <summary>A mail to the file's author naming the file and its location, composed in the mail program.</summary>
        private void OnSendLinkClick(object sender, EventArgs e)
        {
            if (Config.Inst.CurrentFile == null) return;
            MailtoLauncher.Instance.ComposeMail(Config.Inst.CurrentFile.AuthorEmail, "", "", Path.GetFileName(Config.Inst.CurrentFileName), Config.Inst.CurrentFileName);
        }

        /// <summary>
        /// The plug-ins loaded for the file that became current: their quality checks are listed in the panel and
        /// their entries close the Tools menu, in place of those of the plug-ins loaded before.
        /// </summary>
        private void OnPluginsLoaded(object sender, EventArgs e)
        {
            qualityChecksControl.ClearPluginChecks();
            qualityChecksControl.AddPluginChecks(PluginManager.Inst.GetQualityChecks());
            foreach (ToolStripItem item in pluginToolItems) toolsMenu.DropDownItems.Remove(item);
            pluginToolItems.Clear();
            foreach (ToolsMenuEntry entry in PluginManager.Inst.ToolsMenuEntries)
                pluginToolItems.Add(new ToolStripMenuItem(entry.Name, null, (s, a) => entry.Callback(Config.Inst.CurrentFile)));
            toolsMenu.DropDownItems.AddRange(pluginToolItems.ToArray());
        }
    }
}
