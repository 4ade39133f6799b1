using System;
using System.IO;
using System.Windows.Forms;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Saves a recovery copy of the open case file at a fixed interval while it has unsaved
    /// changes. The copy goes to the AutoSave folder under the application data folder; the
    /// case file itself is written only by the save commands.
    /// </summary>
    internal sealed class AutoSaveHost
    {
        private static readonly AutoSaveHost instance = new AutoSaveHost();
        public static AutoSaveHost Instance { get { return instance; } }

        private readonly Timer timer = new Timer();

        private AutoSaveHost()
        {
            timer.Tick += OnTick;
        }

        /// <summary>Seconds between saves; 0 or less switches the automatic save off.</summary>
        public int Interval
        {
            get { return timer.Enabled ? timer.Interval / 1000 : 0; }
            set
            {
                timer.Stop();
                if (value <= 0) return;
                timer.Interval = value * 1000;
                timer.Start();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            var file = Config.Inst.CurrentFile;
            if (file == null || CommandManager.Inst.Clean) return;
            try
            {
                string folder = Path.Combine(Config.AppDataFolder, "AutoSave");
                Directory.CreateDirectory(folder);
                string name = string.IsNullOrEmpty(Config.Inst.CurrentFileName) ? "Untitled.bow" : Path.GetFileName(Config.Inst.CurrentFileName);
                file.Serialize(Path.Combine(folder, name), false);
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
            }
        }
    }
}
