/*
 * Tests that drive the main window's menu items for the server connection, display profiles, Excel
 * import, email, plug-ins and report templates, each by clicking the item and checking what it
 * leaves behind. Modal dialogs a click opens are handed to a lambda through StartTests.Answering,
 * which records, fills in or closes each one. Private controls are read by reflection through
 * FormField and TemplateField. Tests that change shared settings, the registry or the current file
 * name put them back in finally blocks, because every test here uses the one window
 * StartTests.Window builds.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.BowTieServer;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;
using Tordaza.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Sharing the "Windows" collection with StartTests makes xUnit run these tests one at a time,
    /// never beside tests that use the same static window.
    /// </summary>
    [Collection("Windows")]
    public class SettingsWindowTests
    {
        /// <summary>
        /// Reads a private instance field of the form's concrete type by name; a wrong name makes
        /// GetField return null and the call throw, and a wrong T throws an InvalidCastException.
        /// </summary>
        private static T FormField<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void ServerConnectTestsTheAddressGivenAndTheServerSaysItIsNotConnected()
        {
            // Builds the main window on first use, so its menu-item fields exist before they are
            // read.
            StartTests.Window();
            // Kept so the finally block can put the address back, since the click leaves the typed
            // address in place, as the last assertion checks.
            string url = BowTieServerCaseFileExchange.Inst.ServerUrl;
            string caption = null;
            try
            {
                var shown = new List<string>();
                // The lambda runs once for each modal dialog in turn: the connect form gets an
                // address typed and accepted, and any dialog after it has its caption recorded and
                // is closed.
                StartTests.Answering(StartTests.Field<ToolStripItem>("serverConnectItem").PerformClick, form =>
                {
                    shown.Add(form.GetType().Name);
                    if (form is ServerConnectForm)
                    {
                        FormField<ComboBox>(form, "m_serverUrlCombo").Text = "https://server.example";
                        ((Button)form.AcceptButton).PerformClick();
                    }
                    else
                    {
                        caption = form.Text;
                        form.Close();
                    }
                });

                // The order shows the message box came only after the connect form was accepted.
                Assert.Equal(new[] { "ServerConnectForm", "MessageBoxForm" }, shown);
                Assert.Equal(StringResources3.BowTieServerExplorerForm_BowTieServerMessage, caption);
                Assert.Equal("https://server.example", BowTieServerCaseFileExchange.Inst.ServerUrl);
            }
            finally
            {
                BowTieServerCaseFileExchange.Inst.LogonProfile.ServerUrl = url;
            }
        }

        [Fact]
        public void ApplyingTheFilesChosenDisplayProfileWidensTheThreatInTheBowTie()
        {
            Hazard hazard = StartTests.OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            // Showing this hazard gives the new threat a diagram item whose width can be measured.
            BowTieDiagramView.Instance.CurrentHazard = hazard;
            DiagramDisplayOptionsProfile profile = file.DisplayOptionsProfiles[1];
            // Doubling makes the profile's width differ from the file's, for example 100 against
            // 200, so the assertion passes only if applying took the profile's value.
            profile.DisplayOptions.BowTieEventWidth = 2 * file.DisplayOptions.BowTieEventWidth;
            profile.LoadAsFileDefault = true;

            StartTests.Field<ToolStripItem>("applyDisplayOptionsItem").PerformClick();

            // Single throws if the threat has no item or several across all layers, so this also
            // checks that it is drawn exactly once.
            DiagramItem shown = BowTieDiagramView.Instance.View.Document.Layers.SelectMany(layer => layer).OfType<DiagramItem>().Single(item => item.Entity == threat);
            Assert.Equal(profile.DisplayOptions.BowTieEventWidth, shown.Width);
        }

        [Fact]
        public void ExcelImportOpensTheImportForm()
        {
            StartTests.OpenFileWithAHazard();

            var shown = new List<string>();
            // Each dialog's type name is recorded and the dialog is closed at once, so the list
            // proves that exactly one dialog opened.
            StartTests.Answering(StartTests.Field<ToolStripItem>("excelImportItem").PerformClick, form => { shown.Add(form.GetType().Name); form.Close(); });

            Assert.Equal(new[] { "ExternalDataImportForm" }, shown);
        }

        [Fact]
        public void TheImportFormStaysOpenWhenClosedWhileItsUpdateRuns()
        {
            StartTests.OpenFileWithAHazard();

            // Starts as true so that the assertion also fails if the answer never runs.
            bool closedMidRun = true;
            StartTests.Answering(StartTests.Field<ToolStripItem>("excelImportItem").PerformClick, form =>
            {
                // The private UpdateInProgress property is set directly to stand for an update
                // that is running.
                PropertyInfo running = form.GetType().GetProperty("UpdateInProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                // Closed from the title bar while an update runs, as its log's DoEvents lets the close through.
                running.SetValue(form, true);
                form.Close();
                // A refused close leaves the form visible, which makes this false.
                closedMidRun = !form.Visible;
                // Clearing the flag lets the second Close succeed, so the modal dialog returns and
                // Answering can finish.
                running.SetValue(form, false);
                form.Close();
            });

            Assert.False(closedMidRun);
        }

        [Fact]
        public void EmailHandsTheMailProgramAMailtoAddressForTheCaseFile()
        {
            // The per-user registry key whose default value is the command run for mailto
            // addresses; the finally block deletes it.
            const string MailKey = @"Software\Classes\mailto\shell\open\command";
            Hazard hazard = StartTests.OpenFileWithAHazard();
            hazard.OwningBowTieCaseFile.AuthorEmail = "author@example.com";
            string fileName = Config.Inst.CurrentFileName;
            // The mail program's command, quoted as the registry names it: a script that writes its arguments to a file.
            string script = Path.GetTempFileName(), written = script + ".args";
            // The single quotes in the sh script are none; with sh given the script path as its
            // first argument, $0 is that path, so the arguments plus a newline land in the .args
            // file.
            File.WriteAllText(script, "echo \"$@\" > \"$0.args\"");
            // %1 is replaced by the mailto address, which becomes the script's argument.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MailKey)) key.SetValue("", "\"/bin/sh\" " + script + " %1");
            // The space, the ampersand and the slashes show the encoding: %20, %26 and %2F, with
            // only the file name in the subject and the full path in the body.
            Config.Inst.CurrentFileName = "/cases/Plant & pipes.btf";
            try
            {
                StartTests.Field<ToolStripItem>("sendLinkItem").PerformClick();

                // The mail command runs in another process, so the test polls for up to ten
                // seconds until the file exists and ends with echo's newline, that is, until it is
                // fully written.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(written) && File.ReadAllText(written).EndsWith("\n"), 10000));
                Assert.Equal("mailto:author@example.com?subject=Plant%20%26%20pipes.btf&body=%2Fcases%2FPlant%20%26%20pipes.btf\n", File.ReadAllText(written));
            }
            finally
            {
                File.Delete(script);
                File.Delete(written);
                Config.Inst.CurrentFileName = fileName;
                Registry.CurrentUser.DeleteSubKeyTree(MailKey);
            }
        }

        [Fact]
        public void APluginsQualityCheckIsListedAndItsToolsEntryRunsOnTheCaseFile()
        {
            BowTieCaseFile file = StartTests.OpenFileWithAHazard().OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            // A plug-in compiled while the test runs, offering one quality check and one Tools
            // entry that sets the company of the file it is given.
            const string source = @"
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;
public class CompanyPlugin : PluginBase
{
    public override void Initialize() { }
    public override bool Enable(BowTieCaseFile file) { return true; }
    public override void Disable() { }
    public override IQualityCheck[] GetQualityChecks() { return new IQualityCheck[] { new NoCompanyCheck() }; }
    public override ToolsMenuEntry[] GetToolsMenuEntries() { return new[] { new ToolsMenuEntry { Name = ""Set company"", Callback = file => file.Company = ""Plant operator"" } }; }
}
public class NoCompanyCheck : IQualityCheck
{
    public string GetCheckDescription(BowTieCaseFile file) { return ""Case file without a company""; }
    public System.Type EntityType { get { return typeof(Entity); } }
    public EntityList<Entity> GetEntities(BowTieCaseFile file) { return new EntityList<Entity>(); }
    public BowTieCaseFile.LicenseEnum License { get { return BowTieCaseFile.LicenseEnum.BowTieXP; } }
    public bool IsValidationQualityCheck { get { return false; } }
}";
            // References System.dll and the assembly that defines PluginBase; a new GUID name
            // keeps the output from clashing with other runs.
            var parameters = new CompilerParameters(new[] { "System.dll", typeof(PluginBase).Assembly.Location }) { OutputAssembly = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll") };
            CompilerResults compiled = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(parameters, source);
            Assert.Empty(compiled.Errors);
            // The plug-in manager loads the assembly for the open file, as it loads those its catalog finds, then tells the window.
            var package = new PluginManager.DllAndPdb(File.ReadAllBytes(parameters.OutputAssembly), null, parameters.OutputAssembly, "Company plug-in", Guid.NewGuid(), "1.0");
            // The private Load method is called with the package and the open file, then the
            // window's handler is told the plug-ins are loaded.
            typeof(PluginManager).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PluginManager.Inst, new object[] { package, file });
            StartTests.Handle("OnPluginsLoaded", PluginManager.Inst, EventArgs.Empty);

            // The quality checks control keeps its list in a private field, so reflection reaches
            // through the window's field to it.
            var checks = (ClvListView)typeof(QualityChecksControl).GetField("checkList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StartTests.Field<QualityChecksControl>("qualityChecksControl"));
            Assert.Single(checks.Items.Cast<ClvItem>(), item => item.Text == "Case file without a company");
            // Single also checks that the plug-in's entry was added only once; clicking it runs
            // the callback on the open file.
            StartTests.Field<ToolStripMenuItem>("toolsMenu").DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == "Set company").PerformClick();
            Assert.Equal("Plant operator", file.Company);
            File.Delete(parameters.OutputAssembly);
        }

        /// <summary>
        /// Reads a private field of the TemplateSettingsControl that the dialog holds in its
        /// templateSettings field.
        /// </summary>
        private static T TemplateField<T>(Form dialog, string name)
        {
            return (T)typeof(TemplateSettingsControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(FormField<TemplateSettingsControl>(dialog, "templateSettings"));
        }

        [Fact]
        public void ReportSettingsChangedInTheirWindowAreFoundAtTheNextStart()
        {
            StartTests.Window();
            // This is the live settings object the dialog edits, which is why the finally block
            // resets each changed value.
            ReportSettings settings = Config.Inst.DefaultReportSettings;
            string template = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            // An empty file is enough for the custom template to exist, unlike the next test,
            // where a missing one keeps OK disabled.
            File.WriteAllText(template, "");
            settings.CustomTemplatePath = template;
            try
            {
                StartTests.Answering(StartTests.Field<ToolStripItem>("reportSettingsItem").PerformClick, dialog =>
                {
                    TemplateField<ComboBox>(dialog, "paperSizeComboBox").SelectedItem = PaperSizeValue.Letter;
                    TemplateField<CheckBox>(dialog, "insertAsEmfCheckBox").Checked = true;
                    TemplateField<RadioButton>(dialog, "customTemplateRadioButton").PerformClick();
                    FormField<Button>(dialog, "okButton").PerformClick();
                });
                // The next start: the settings are saved, then read from their file by new settings.
                Config.Inst.Save();
                // A fresh Config reads the same file the current one just saved to, whose path
                // sits in the private fileName field.
                var restarted = new Config();
                restarted.Load((string)typeof(Config).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Config.Inst));
                ReportSettings kept = restarted.DefaultReportSettings;
                // Comparing all four values as one array shows every mismatch in a single failure.
                Assert.Equal(new object[] { PaperSizeValue.Letter, true, template, false }, new object[] { kept.PaperSize, kept.InsertDiagramsAsEmf, kept.CustomTemplatePath, kept.UseDefaultBuiltInTemplate });
            }
            finally
            {
                // Puts the shared settings back to A4, no EMF, no custom path and the built-in
                // template for the tests that follow.
                settings.PaperSize = PaperSizeValue.A4;
                settings.InsertDiagramsAsEmf = false;
                settings.CustomTemplatePath = "";
                settings.UseDefaultBuiltInTemplate = true;
                File.Delete(template);
            }
        }

        [Fact]
        public void ReportSettingsWithAMissingCustomTemplateCloseOnOkOnceTheBuiltInOneIsChosen()
        {
            StartTests.Window();
            ReportSettings settings = Config.Inst.DefaultReportSettings;
            // The GUID path is never created, so the custom template is missing.
            settings.CustomTemplatePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            // Starting at None means a dialog that never closes with OK fails the first assertion.
            DialogResult result = DialogResult.None;
            try
            {
                StartTests.Answering(StartTests.Field<ToolStripItem>("wordTemplatesItem").PerformClick, dialog =>
                {
                    Button ok = FormField<Button>(dialog, "okButton");
                    TemplateField<RadioButton>(dialog, "customTemplateRadioButton").PerformClick();
                    // With the missing template chosen, OK stays disabled; choosing the built-in
                    // template enables it again.
                    Assert.False(ok.Enabled);
                    TemplateField<RadioButton>(dialog, "defaultTemplateRadioButton").PerformClick();
                    Assert.True(ok.Enabled);
                    ok.PerformClick();
                    // Read inside the answer, right after the click, while the dialog is still in
                    // hand.
                    result = dialog.DialogResult;
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.True(settings.UseDefaultBuiltInTemplate);
            }
            finally
            {
                settings.CustomTemplatePath = "";
                settings.UseDefaultBuiltInTemplate = true;
            }
        }
    }
}
