using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Data.Plugins
{
    /// <summary>
    /// Loads the plug-ins for the open case file (the ones PluginCatalog finds in the plug-in folders the
    /// settings name) each time the current file changes: each PluginBase class of a plug-in assembly is
    /// created, initialized and enabled for the file, and its editor pages, reports, quality checks and Tools
    /// menu entries are offered to the program. A plug-in that fails to load is recorded in PluginLoadingErrors.
    /// Nothing is loaded when the settings say not to load plug-ins at start-up.
    /// </summary>
    public sealed class PluginManager
    {
        private static PluginManager inst;

        public static PluginManager Inst
        {
            get { return inst ?? (inst = new PluginManager()); }
        }

        // Requests a plug-in makes of the program; the main window answers them.
        public event EventHandler<EntityRequestEventArgs> RequestGotoDefinition;
        public event EventHandler<EntityRequestEventArgs> RequestEditEntity;
        public event EventHandler<QualityCheckRequestEventArgs> RequestShowQualityCheck;
        public event EventHandler<EntityRequestEventArgs> RequestCreateAuditImage;
        public event EventHandler<ExceptionRequestEventArgs> SaveExceptionRequest;
        public event EventHandler<ActivationCheckRequestEventArgs> ActivationCheckRequest;
        /// <summary>Raised after the set of loaded plug-ins changed.</summary>
        public event EventHandler InstallationChanged;

        private readonly Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
        private readonly Dictionary<DllAndPdb, Exception> loadingErrors = new Dictionary<DllAndPdb, Exception>();
        private readonly List<PluginBase> plugins = new List<PluginBase>();
        private readonly HashSet<string> loadedIds = new HashSet<string>();

        private PluginManager()
        {
            // The setting is read once, as the program starts: without it no plug-in is loaded.
            if (!Config.Inst.LoadPluginsOnStartup) return;
            Config.Inst.CurrentFileChanged += delegate { Reload(Config.Inst.CurrentFile); };
            Reload(Config.Inst.CurrentFile);
        }

        public IEnumerable<KeyValuePair<DllAndPdb, Exception>> PluginLoadingErrors { get { return loadingErrors; } }

        public IEnumerable<CustomEditorPage> CustomEditorPages
        {
            get { return plugins.SelectMany(p => p.GetCustomEditorPages() ?? new CustomEditorPage[0]); }
        }

        public IEnumerable<Type> Reports
        {
            get { return plugins.SelectMany(p => p.GetReports() ?? new Type[0]); }
        }

        public IEnumerable<ToolsMenuEntry> ToolsMenuEntries
        {
            get { return plugins.SelectMany(p => p.GetToolsMenuEntries() ?? new ToolsMenuEntry[0]); }
        }

        public IQualityCheck[] GetQualityChecks()
        {
            return plugins.SelectMany(p => p.GetQualityChecks() ?? new IQualityCheck[0]).ToArray();
        }

        public string MakePluginId(Guid assemblyGuid, string assemblyVersion)
        {
            return assemblyGuid.ToString() + "_" + assemblyVersion;
        }

        public bool IsLoaded(Guid assemblyGuid, string assemblyVersion)
        {
            return loadedIds.Contains(MakePluginId(assemblyGuid, assemblyVersion));
        }

        /// <summary>The name a plug-in is listed under: its title without surrounding blanks.</summary>
        public string MakeFriendlyName(string name)
        {
            return name == null ? null : name.Trim();
        }

        private void Reload(BowTieCaseFile file)
        {
            foreach (PluginBase plugin in plugins) plugin.Disable();
            plugins.Clear();
            loadedIds.Clear();
            loadingErrors.Clear();
            if (file != null)
            {
                PluginCatalog catalog = new PluginCatalog();
                foreach (PluginPackageInfo info in catalog.GetPlugins(file))
                    Load(catalog.GetDllAndPdb(info), file);
            }
            if (InstallationChanged != null) InstallationChanged(this, EventArgs.Empty);
        }

        private void Load(DllAndPdb package, BowTieCaseFile file)
        {
            string id = MakePluginId(package.Guid, package.Version);
            try
            {
                Assembly assembly;
                if (!assemblies.TryGetValue(id, out assembly))
                {
                    assembly = package.Pdb.Length > 0 ? Assembly.Load(package.Dll, package.Pdb) : Assembly.Load(package.Dll);
                    assemblies[id] = assembly;
                }
                foreach (Type type in assembly.GetTypes().Where(t => typeof(PluginBase).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    PluginBase plugin = (PluginBase)Activator.CreateInstance(type);
                    plugin.Initialize();
                    // A plug-in may refuse the file (not the right type for it).
                    if (plugin.Enable(file)) plugins.Add(plugin);
                }
                loadedIds.Add(id);
            }
            catch (Exception ex)
            {
                loadingErrors[package] = ex;
            }
        }

        /// <summary>A plug-in assembly and its debug symbols as read from its package.</summary>
        public sealed class DllAndPdb
        {
            public DllAndPdb(byte[] dll, byte[] pdb, string filePath, string title, Guid guid, string version)
            {
                Dll = dll;
                Pdb = pdb ?? new byte[0];
                FilePath = filePath;
                Title = title;
                Guid = guid;
                Version = version;
            }

            public byte[] Dll { get; private set; }
            public byte[] Pdb { get; private set; }
            public string FilePath { get; private set; }
            public string Title { get; private set; }
            public Guid Guid { get; private set; }
            public string Version { get; private set; }
        }

        public class EntityRequestEventArgs : EventArgs
        {
            public EntityRequestEventArgs(Entity entity) { Entity = entity; }
            public Entity Entity { get; private set; }
        }

        public class QualityCheckRequestEventArgs : EventArgs
        {
            public QualityCheckRequestEventArgs(IQualityCheck check) { Check = check; }
            public IQualityCheck Check { get; private set; }
        }

        public class ExceptionRequestEventArgs : EventArgs
        {
            public ExceptionRequestEventArgs(Exception exception) { Exception = exception; }
            public Exception Exception { get; private set; }
        }

        /// <summary>A plug-in asks whether its activation id is licensed; the answer goes in IsActivated.</summary>
        public class ActivationCheckRequestEventArgs : EventArgs
        {
            public ActivationCheckRequestEventArgs(uint activationPluginId) { ActivationPluginId = activationPluginId; }
            public uint ActivationPluginId { get; private set; }
            public bool IsActivated { get; set; }
        }
    }
}
