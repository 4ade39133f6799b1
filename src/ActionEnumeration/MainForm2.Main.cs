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
        /// (declining them ends the program), runs the licence check, then runs the main window
        /// with the case file named on the command line, saying over it why the check refused.
        /// </summary>
        /// <summary>The licence check's result; plug-ins ask it for their activation.</summary>
        private static ActivationResult activation;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += (sender, e) => ErrorReporter2.Instance.ReportException(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => ErrorReporter2.Instance.WriteLog(e.ExceptionObject as Exception);

            // The running program is the context in which the case-file API (saving, opening) may be used.
            Tordaza.BowTieXP.Notifications.CaseFileFlagSetter.EnableFlag();
            Config.Inst.Load(Path.Combine(Config.AppDataFolder, SettingsFileName));
            Thread.CurrentThread.CurrentUICulture = Config.Inst.UICulture;
            // Creating the loader gives DpiTools its image callbacks, which every form's icons
            // and headers need.
            ResourceLoader resources = ResourceLoader.Instance;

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
            activation = licence;

            Instance = new MainForm2();
            Instance.CommandLineArgs = args;
            // A refusal or a warning is told over the window, once it is up (it runs restricted
            // after a refusal).
            if (licence.Status != Status.Activated)
                Instance.Shown += (sender, e) => MessageBox.Show(Instance, licence.Reason, Application.ProductName, MessageBoxButtons.OK,
                    licence.IsActivated() ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            Application.Run(Instance);
        }
    }
}
