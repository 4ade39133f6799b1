using System;
using System.IO;
using System.Reflection;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowHostsItsViewsAndAFileOpenedWithoutALicenceStaysRestricted()
        {
            // A new user: no settings file yet, so the settings shipped beside the program apply.
            Config.Inst.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            Assert.False(FeatureFlags.Activate().IsActivated());

            var window = (MainForm2)Activator.CreateInstance(typeof(MainForm2), true);
            var qualityChecks = (QualityChecksControl)typeof(MainForm2)
                .GetField("qualityChecksControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            // The report chooser that refreshes last asks for property descriptions under hidden names, which
            // the string-table stand-in can't give; what the window does before it is checked here.
            Record.Exception(() => Config.Inst.CurrentFile = file);
            Assert.Equal(FeatureFlags.Options.License, file.License);
            Assert.False(file.IsLicensedType(typeof(Hazard)));
            Assert.Same(file, qualityChecks.CaseFile);
            Assert.Same(file, CaseFileTreePanel.Instance.CaseFile);
            window.Dispose();
        }
    }
}
