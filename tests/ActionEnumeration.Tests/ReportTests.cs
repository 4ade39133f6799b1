using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Tordaza.BowTieXP.Data;
using BowTieReports;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class ReportTests
    {
        [Fact]
        public void HazardListReportWritesAWordFileNamingEachHazard()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            group.Hazards.Add(new Hazard(file) { Name = "Gas under pressure", TopEvent = "Loss of containment" });
            group.Hazards.Add(new Hazard(file) { Name = "Working at height", TopEvent = "Fall" });

            string written = null;
            System.EventHandler<BowTieReportSectionBase.StatusMessageEventArgs> onStatus = (s, e) => written = e.Message;
            BowTieReportSectionBase.RunningTest = true;
            BowTieReportSectionBase.LoggingEnabled = true;
            BowTieReportSectionBase.StatusMessage += onStatus;
            try
            {
                new HazardsShortListReport(file).GenerateReport();
            }
            finally
            {
                BowTieReportSectionBase.StatusMessage -= onStatus;
            }

            Assert.True(File.Exists(written));
            using (WordprocessingDocument document = WordprocessingDocument.Open(written, false))
            {
                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Gas under pressure", text);
                Assert.Contains("Working at height", text);
            }
            File.Delete(written);
        }
    }
}
