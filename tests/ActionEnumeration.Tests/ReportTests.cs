using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Tordaza.BowTieXP.Data;
using BowTieReports;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Runs reports on small case files and reads back what each one writes.
    /// </summary>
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

            // Only the last status message is kept; with logging on, the test expects it to be the
            // path of the written file.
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
                // The event is static, so the handler is removed even when the report throws;
                // otherwise later reports would keep writing into this test's variable.
                BowTieReportSectionBase.StatusMessage -= onStatus;
            }

            // If no message came, written stays null and File.Exists returns false, so the test
            // fails here rather than throwing.
            Assert.True(File.Exists(written));
            using (WordprocessingDocument document = WordprocessingDocument.Open(written, false))
            {
                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Gas under pressure", text);
                Assert.Contains("Working at height", text);
            }
            File.Delete(written);
        }

        [Fact]
        public void RegisterReportsWriteSpreadsheetsNamingTheSample()
        {
            // The names checked below come from the sample this builds.
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            JobTitle operatorTitle = new JobTitle(file) { Description = "Operator" };
            file.JobTitles.JobTitles.Add(operatorTitle);
            // Gives the job-title report an accountable title to list.
            file.BowTieGroupContainer.BowTieGroups[0].Hazards[0].Threats[0].BowTieControls[0].Accountable = operatorTitle;
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            AddQuestionnaire(audit, "Is the flange inspected").FillOuts.Add(new FillOut(file) { Description = "March" });

            // Each sets the sheet's scroll position, which had no top-left cell yet.
            Assert.Contains("Wall thickness inspection", ReportWindowTests.ReadReport(new FlatControlRegisterReport(file).GenerateReport));
            Assert.Contains("Gas under pressure", ReportWindowTests.ReadReport(new FlatHazardRegisterReport(file).GenerateReport));
            Assert.Contains("Operator", ReportWindowTests.ReadReport(new HazardJobTitleReport(file).GenerateReport));
            Assert.Contains("Wall thickness inspection", ReportWindowTests.ReadReport(new HazardRegisterReport(file).GenerateReport));
            Assert.Contains("Is the flange inspected", ReportWindowTests.ReadReport(new QuestionnaireFollowUpReport(file).GenerateReport));
            Assert.Contains("Inspection", ReportWindowTests.ReadReport(new RcaCategoryCountReport(file).GenerateReport));
        }

        [Fact]
        public void ControlRegisterThatAppliesTheDiagramFilterListsTheControlsWhileNoFilterIsActive()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();

            string text = ReportWindowTests.ReadReport(new FlatControlRegisterReport(file) { ApplyCurrentDiagramFilter = true }.GenerateReport);

            Assert.Contains("Wall thickness inspection", text);
        }

        [Fact]
        public void RiskMatrixReportListsTheConsequencesAssessedOnANamedMatrix()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            // A consequence with no risk assessment; the report must leave it out.
            file.BowTieGroupContainer.BowTieGroups[0].Hazards[0].Consequences.Add(new Consequence(file) { Name = "Noise" });

            string text = ReportWindowTests.ReadReport(new RiskMatrixReport(file).GenerateReport);

            Assert.Contains("Safety", text);
            Assert.Contains("Fire", text);
            Assert.DoesNotContain("Noise", text);
        }

        [Fact]
        public void HazardReportWritesTheChosenHazardWithItsOwnTexts()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();

            string text = ReportWindowTests.ReadReport(new HazardReport(file) { SelectedHazard = file.BowTieGroupContainer.BowTieGroups[0].Hazards[0] }.GenerateReport);

            Assert.Contains("Gas under pressure", text);
            Assert.Contains("Corrosion", text);
        }

        [Fact]
        public void ControlRegisterAndTheAddedPropertiesAreSavedAndReadBack()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            Hazard hazard = file.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
            hazard.Threats[0].BowTieControls[0].DetailedType = "Mechanical integrity";
            // Values below one check that the doubles are read back exactly, since Assert.Equal
            // compares them without tolerance.
            hazard.Consequences[0].LP_ConsequenceCategoryBefore = 0.001;
            hazard.Consequences[0].LP_ConsequenceCategoryAfter = 0.0001;
            file.DocumentLinkGroupContainer.DocumentLinkGroups[0].DocumentLinks[0].WikiCode = "IP-1";
            // The register heads a column with the detailed type's description.
            Assert.Contains("Wall thickness inspection", ReportWindowTests.ReadReport(new ControlRegisterReport(file).GenerateReport));

            // A unique temporary name, removed right after reading so a failing assert leaves no
            // file behind.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            file.Serialize(path);
            BowTieCaseFile read = BowTieCaseFile.Deserialize(path);
            File.Delete(path);

            Hazard readHazard = read.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
            Assert.Equal("Mechanical integrity", readHazard.Threats[0].BowTieControls[0].DetailedType);
            Assert.Equal(new[] { 0.001, 0.0001 }, new[] { readHazard.Consequences[0].LP_ConsequenceCategoryBefore, readHazard.Consequences[0].LP_ConsequenceCategoryAfter });
            Assert.Equal("IP-1", read.DocumentLinkGroupContainer.DocumentLinkGroups[0].DocumentLinks[0].WikiCode);
        }

        [Fact]
        public void QuestionsLinkedToHazardsReportListsTheQuestionOfABarriersActivity()
        {
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            Question asked = new Question(file) { Description = "Are readings logged" };
            audit.Questions.Add(asked);
            ManagementSystem system = new ManagementSystem(file);
            file.ManagementSystemContainer.ManagementSystems.Add(system);
            Activity logging = new Activity(file) { Name = "Log readings" };
            system.Activities.Add(logging);
            logging.Questions.Add(asked);
            // The question reaches the control only through the activity: the audit holds it, the
            // activity lists it, and the control lists the activity.
            file.BowTieGroupContainer.BowTieGroups[0].Hazards[0].Threats[0].BowTieControls[0].Activities.Add(logging);

            string text = ReportWindowTests.ReadReport(new CaseFileReport(file).GenerateReport);

            Assert.Contains("Are readings logged", text);
        }

        /// <summary>A questionnaire of the audit asking the one question, which the audit holds too.</summary>
        internal static Questionnaire AddQuestionnaire(Audit audit, string question)
        {
            Question asked = new Question(audit.OwningBowTieCaseFile) { Description = question };
            audit.Questions.Add(asked);
            Questionnaire questionnaire = new Questionnaire(audit.OwningBowTieCaseFile) { Description = "Monthly round" };
            audit.Questionnaires.Add(questionnaire);
            // The same Question object, not a copy, sits in both the audit's list and the
            // questionnaire's.
            questionnaire.Questions.Add(asked);
            return questionnaire;
        }
    }
}
