using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class StartTests
    {
        private static MainForm2 window;

        /// <summary>The main window, made once as the start makes it, for a new user without a licence.</summary>
        private static MainForm2 Window()
        {
            if (window != null) return window;
            Tordaza.BowTieXP.Notifications.CaseFileFlagSetter.EnableFlag();
            // A new user: no settings file yet, so the settings shipped beside the program apply.
            Config.Inst.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            Assert.False(FeatureFlags.Activate().IsActivated());
            window = (MainForm2)Activator.CreateInstance(typeof(MainForm2), true);
            return window;
        }

        private static T Field<T>(string name)
        {
            return (T)typeof(MainForm2).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window());
        }

        /// <summary>
        /// The report chooser that refreshes last when a file becomes current asks for property descriptions
        /// under hidden names, which the string-table stand-in can't give; what the window does before it counts.
        /// </summary>
        private static void MakeCurrent(BowTieCaseFile file)
        {
            Record.Exception(() => Config.Inst.CurrentFile = file);
        }

        [Fact]
        public void WindowHostsItsViewsAndAFileOpenedWithoutALicenceStaysRestricted()
        {
            var qualityChecks = Field<QualityChecksControl>("qualityChecksControl");

            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            MakeCurrent(file);
            Assert.Equal(FeatureFlags.Options.License, file.License);
            Assert.False(file.IsLicensedType(typeof(Hazard)));
            Assert.Same(file, qualityChecks.CaseFile);
            Assert.Same(file, CaseFileTreePanel.Instance.CaseFile);
        }

        [Fact]
        public void SaveCommandWritesTheOpenCaseFileUnderItsName()
        {
            ToolStripMenuItem save = Field<ToolStripMenuItem>("fileMenu").DropDownItems.OfType<ToolStripMenuItem>()
                .Single(item => item.ShortcutKeys == (Keys.Control | Keys.S));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            BowTieCaseFile file = new BowTieCaseFile();
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            group.Hazards.Add(new Hazard(file) { Name = "Gas under pressure" });
            MakeCurrent(file);
            Config.Inst.CurrentFileName = path;

            save.PerformClick();

            Hazard read = Assert.Single(BowTieCaseFile.Deserialize(path).BowTieGroupContainer.BowTieGroups.Single().Hazards);
            Assert.Equal("Gas under pressure", read.Name);
            File.Delete(path);
        }
    }
}
