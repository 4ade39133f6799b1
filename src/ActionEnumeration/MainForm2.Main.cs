using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.SoftwareActivation;
using Tordaza.SoftwareActivation.BowTie;

namespace ActionEnumeration
{
    /// <summary>
    /// The start: settings, first run, licence check, then the main window.
    /// </summary>
    public sealed partial class MainForm2
    {
        /// <summary>
        /// Reads the settings, shows the first-run wizard until the licence terms are accepted
        /// (declining them ends the program), runs the licence check and says why when it
        /// refuses, then runs the main window with the case file named on the command line.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += (sender, e) => ErrorReporter2.Instance.ReportException(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => ErrorReporter2.Instance.WriteLog(e.ExceptionObject as Exception);

            Config.Inst.Load(Path.Combine(Config.AppDataFolder, SettingsFileName));
            Thread.CurrentThread.CurrentUICulture = Config.Inst.UICulture;

            if (!Config.Inst.LicenseTermsAccepted)
            {
                using (var wizard = new SetupWizardForm())
                {
                    if (wizard.ShowDialog() != DialogResult.OK) return;
                }
                Config.Inst.LicenseTermsAccepted = true;
                Config.Inst.Save();
            }

            ActivationResult licence = FeatureFlags.Activate();
            if (licence.Status != Status.Activated)
                MessageBox.Show(licence.Reason, Application.ProductName, MessageBoxButtons.OK,
                    licence.IsActivated() ? MessageBoxIcon.Information : MessageBoxIcon.Warning);

            Instance = new MainForm2();
            Instance.CommandLineArgs = args;
            Application.Run(Instance);
        }
    }
}
