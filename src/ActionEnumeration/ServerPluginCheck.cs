/*
 * Checks that every plug-in the open server file mandates is loaded for it.
 */
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;

namespace ActionEnumeration
{
    /// <summary>Whether the plug-ins the server mandates for the open server file are all loaded.</summary>
    internal static class ServerPluginCheck
    {
        public static bool IsAvailable(IWin32Window owner)
        {
            BowTieCaseFile file = Config.Inst.CurrentFile;
            // No open file, or one not from the server, is not checked and passes.
            if (file == null || !file.IsBowTieServerFile) return true;
            PluginCatalog catalog = new PluginCatalog();
            var loadedIds = catalog.GetPlugins(file).Where(p => p.IsLoaded).Select(p => p.PluginId).ToList();
            // An empty mandated list gives true.
            return file.ServerMandatedPluginIds.All(id => loadedIds.Contains(id));
        }
    }
}
