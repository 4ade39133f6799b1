/*
 * Tests that drive the main window's report menu items and report chooser, run each report to a
 * Word or Excel file, read that file back as flat text and assert on the text. OpenSample makes
 * the sample case file current, and each test then adds its own data to it. ReadReport learns the
 * written path from the report status messages, runs the click, and turns the file into text.
 * RunFromChooser selects a report's row in the chooser and clicks OK inside ReadReport. The tests
 * share static report flags, Config.Inst entries, IncidentForm.Instance and the view's filters, so
 * several of them reset these in finally blocks or after the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.Windows.Forms;
using BowTieReports;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time. These tests share the main window, its
    /// open forms and static report state, so they must not overlap.
    /// </summary>
    [Collection("Windows")]
    public class ReportWindowTests
    {
        /// <summary>The sample case file made current and licensed again (see StartTests.MakeCurrent).</summary>
        private static BowTieCaseFile OpenSample()
        {
            StartTests.Window();
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            StartTests.MakeCurrent(file);
            // Set after MakeCurrent, so this is the licence the tests start from. Tests that need
            // other modules overwrite it after OpenSample returns.
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            return file;
        }

        /// <summary>Runs the report and gives the text of the file it writes (left in place, not opened), a Word file's links as "|link " and their text, then its pictures as their content types after it.</summary>
        internal static string ReadReport(System.Action run)
        {
            string written = null;
            EventHandler<BowTieReportSectionBase.StatusMessageEventArgs> onStatus = (sender, e) => written = e.Message;
            // These static flags are set but never cleared here, so they stay set for every later
            // report run in the process.
            BowTieReportSectionBase.RunningTest = true;
            BowTieReportSectionBase.LoggingEnabled = true;
            BowTieReportSectionBase.StatusMessage += onStatus;
            // A message box the run shows (a report's error) is closed, so a failing run ends without its file.
            try
            {
                // Answering runs the click and hands each form that appears to the callback. Only
                // forms whose type name contains "MessageBox" are closed; other forms are left
                // alone.
                StartTests.Answering(run, form => { if (form.GetType().Name.Contains("MessageBox")) form.Close(); });
            }
            finally
            {
                // Unsubscribed even when the run throws, so this handler can't overwrite the path
                // variable during a later test's report.
                BowTieReportSectionBase.StatusMessage -= onStatus;
            }
            Assert.True(File.Exists(written));
            string text;
            // The extension picks the reader: ".xlsx" goes through ClosedXML, and any other file
            // is opened as a Word package.
            if (written.EndsWith(".xlsx"))
                using (XLWorkbook book = new XLWorkbook(written)) text = string.Join("|", book.Worksheets.SelectMany(sheet => sheet.CellsUsed()).Select(cell => cell.GetString()));
            else
                using (WordprocessingDocument document = WordprocessingDocument.Open(written, false)) text = document.MainDocumentPart.Document.Body.InnerText + string.Concat(document.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Hyperlink>().Select(link => "|link " + link.InnerText)) + string.Concat(document.MainDocumentPart.ImageParts.Select(part => "|" + part.ContentType));
            // Deleted only after a successful read. If opening or reading throws, the file stays
            // on disk.
            File.Delete(written);
            return text;
        }

        /// <summary>
        /// Flattens the item tree depth-first, with each parent before its children. For A with
        /// children B and C, where B has child D, the order is A, B, D, C.
        /// </summary>
        private static IEnumerable<ClvItem> AllItems(IEnumerable<ClvItem> items)
        {
            return items.SelectMany(item => new[] { item }.Concat(AllItems(item.Items)));
        }

        [Fact]
        public void ReportWizardShowsTheChooserOverTheWindowListingTheReportTypesItCanBuild()
        {
            OpenSample();
            // Built anew for the licence set after the file became current.
            IncidentForm.Instance.RefreshView();

            // Opens the chooser from the main window's "reportWizardItem" menu item.
            StartTests.Field<ToolStripMenuItem>("reportWizardItem").PerformClick();

            // Single() also asserts that exactly one IncidentForm is open after the click.
            IncidentForm chooser = Application.OpenForms.OfType<IncidentForm>().Single();
            try
            {
                Assert.True(chooser.Visible);
                Assert.Same(StartTests.Window(), chooser.Owner);
                // The chooser's list view is private and is read through reflection. Rows whose
                // Tag isn't a Type, such as group rows, are dropped by OfType<Type>.
                var list = (ClvListView)typeof(IncidentForm).GetField("allReportsListView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chooser);
                Type[] listed = AllItems(list.Items).Select(item => item.Tag).OfType<Type>().ToArray();
                Assert.Contains(typeof(HazardsShortListReport), listed);
                Assert.Contains(typeof(RiskMatrixReport), listed);
                // A report type that can't be built (it asks for a hidden property name) is left out.
                Assert.DoesNotContain(typeof(IncidentDiagramReport), listed);
            }
            finally
            {
                chooser.Close();
            }
            Assert.False(chooser.Visible);
        }

        [Fact]
        public void ActionsExportWritesAWordFileNamingTheActions()
        {
            BowTieCaseFile file = OpenSample();
            // Relies on the sample having a first group, hazard, threat and control. The new
            // action hangs off that control.
            file.BowTieGroupContainer.BowTieGroups[0].Hazards[0].Threats[0].BowTieControls[0].Actions.Add(new Tordaza.BowTieXP.Data.Action(file) { Name = "Replace flange" });

            // The menu item's PerformClick is passed as a method group and becomes the run
            // delegate of ReadReport.
            string text = ReadReport(StartTests.Field<ToolStripMenuItem>("actionsExportItem").PerformClick);

            Assert.Contains("Replace flange", text);
        }

        [Fact]
        public void DocumentsExportWritesASpreadsheetNamingTheDocumentLinks()
        {
            OpenSample();

            string text = ReadReport(StartTests.Field<ToolStripMenuItem>("documentsExportItem").PerformClick);

            // The expected text comes from the sample case file's own document links; this test
            // adds none.
            Assert.Contains("Inspection procedure", text);
        }

        [Fact]
        public void ActivitiesReportLinksOnlyTheReferencesThatHaveALocation()
        {
            BowTieCaseFile file = OpenSample();
            // Only permit has a Location, so it is the only reference the report should turn into
            // a hyperlink.
            DocumentLink permit = new DocumentLink(file) { Name = "Permit to work", Location = "https://intranet/permit.pdf" }, map = new DocumentLink(file) { Name = "Site map" };
            file.DocumentLinkGroupContainer.DocumentLinkGroups[0].DocumentLinks.AddRange(new[] { permit, map });
            ManagementSystem system = new ManagementSystem(file);
            file.ManagementSystemContainer.ManagementSystems.Add(system);
            Activity inspect = new Activity(file) { Name = "Inspect flanges" };
            system.Activities.Add(inspect);
            // A reference with a location, then one without.
            inspect.DocumentLinks.AddRange(new[] { permit, map });

            // The empty answer leaves any form shown during the run untouched. This report is
            // expected to ask for no picker.
            string text = RunFromChooser(typeof(ActivitiesReport), picker => { });

            // Linked references appear with the "|link " prefix that ReadReport adds for
            // hyperlinks.
            Assert.Contains("|link Permit to work", text);
            Assert.Contains("Site map", text);
            Assert.DoesNotContain("|link Site map", text);
        }

        [Fact]
        public void ReportTemplatesFillsTheIncidentReportTemplateWithTheFilesIncident()
        {
            BowTieCaseFile file = OpenSample();
            Incident incident = file.Incidents.Incidents[0];
            IncidentDiagram timeline = new IncidentDiagram(file) { Name = "Timeline", MethodologyType = IncidentDiagram.MethodologyTypes.Timeline };
            incident.IncidentDiagrams.Add(timeline);
            TimelineActor operatorActor = new TimelineActor(file) { Code = "Operator", Description = "Control room operator" };
            timeline.TimelineActors.Add(operatorActor);
            TimelineColumn column = new TimelineColumn(file) { Description = "08:00" };
            timeline.TimelineColumns.Add(column);
            column.TimelineEvents.Add(new TimelineEvent(file) { Name = "Alarm sounds", TimelineActor = operatorActor });

            // The default settings: the incident manager's default report and the report settings' built-in template.
            string text = ReadReport(StartTests.Field<ToolStripMenuItem>("reportTemplatesItem").PerformClick);

            // Shows that the built-in template writes the timeline actor and the event of the
            // file's first incident.
            Assert.Contains("Control room operator", text);
            Assert.Contains("Alarm sounds", text);
        }

        [Fact]
        public void ReportTemplatesWriteOnTheIncidentManagersCustomTemplateWhenItsDefaultReportIsOff()
        {
            OpenSample();

            // The tag is kept unchanged, so only the template source differs from the default run.
            string text = ReadIncidentReportOnCustomTemplate("IncidentXPTimeline");

            Assert.StartsWith("Custom template", text);
        }

        [Fact]
        public void ATimelineControlThatHidesTheDetailsWritesTheTimelineWithoutItsEvents()
        {
            BowTieCaseFile file = OpenSample();
            IncidentDiagram timeline = new IncidentDiagram(file) { Name = "Shift log", MethodologyType = IncidentDiagram.MethodologyTypes.Timeline };
            file.Incidents.Incidents[0].IncidentDiagrams.Add(timeline);
            TimelineColumn column = new TimelineColumn(file) { Description = "08:00" };
            timeline.TimelineColumns.Add(column);
            column.TimelineEvents.Add(new TimelineEvent(file) { Name = "Alarm sounds" });

            // Appending ";HideDetails" to the timeline control's tag is the only change from the
            // previous test.
            string text = ReadIncidentReportOnCustomTemplate("IncidentXPTimeline;HideDetails");

            Assert.Contains("Shift log", text);
            // The diagram's name is still written, but its event is not.
            Assert.DoesNotContain("Alarm sounds", text);
        }

        /// <summary>Runs the incident report on a custom template of the incident manager (its default report off): the built-in one after "Custom template", its timeline control tagged timelineTag.</summary>
        private static string ReadIncidentReportOnCustomTemplate(string timelineTag)
        {
            // A new GUID-named temp copy, so the template in the program folder is never edited
            // and runs don't share a file.
            string template = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            File.Copy(Path.Combine(Config.ExeFolder, IncidentDiagramWriter.DefaultReportCode), template);
            // Opened for editing. Disposing the document at the end of the using block saves the
            // prepended paragraph and the new tag before the report reads the file.
            using (WordprocessingDocument document = WordprocessingDocument.Open(template, true))
            {
                document.MainDocumentPart.Document.Body.PrependChild(new W.Paragraph(new W.Run(new W.Text("Custom template"))));
                // Single() throws unless exactly one content control is tagged exactly
                // "IncidentXPTimeline".
                document.MainDocumentPart.Document.Body.Descendants<W.Tag>().Single(t => t.Val == "IncidentXPTimeline").Val = timelineTag;
            }
            Config.Inst.SetValue(DiagramSelectionPanel.Incidentmanager_useDefaultReportingTemplate, "NO");
            Config.Inst.SetValue(DiagramSelectionPanel.Incidentmanager_custom_report_template_path, template);
            try
            {
                return ReadReport(StartTests.Field<ToolStripMenuItem>("reportTemplatesItem").PerformClick);
            }
            finally
            {
                // The entries are removed rather than set back, which returns these settings to
                // their unset state for later tests.
                Config.Inst.XmlFragmentDictionary.Remove(DiagramSelectionPanel.Incidentmanager_useDefaultReportingTemplate);
                Config.Inst.XmlFragmentDictionary.Remove(DiagramSelectionPanel.Incidentmanager_custom_report_template_path);
                File.Delete(template);
            }
        }

        /// <summary>Runs the report from the chooser (its row, then OK), the picker it shows answered, and gives the text of its file.</summary>
        private static string RunFromChooser(Type report, Action<Form> answerPicker)
        {
            // Built anew for the licence set after the file became current.
            IncidentForm.Instance.RefreshView();
            StartTests.Field<ToolStripMenuItem>("reportWizardItem").PerformClick();
            // The chooser shown by the click is the shared IncidentForm.Instance.
            IncidentForm chooser = IncidentForm.Instance;
            try
            {
                var list = (ClvListView)typeof(IncidentForm).GetField("allReportsListView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chooser);
                // Single() requires the report type on exactly one row. Selecting that row is what
                // OK acts on.
                AllItems(list.Items).Single(item => Equals(item.Tag, report)).Selected = true;
                // The OK click runs inside ReadReport, so the written file is captured. Each form
                // shown during the click is passed to answerPicker.
                return ReadReport(() => StartTests.Answering(((Button)chooser.AcceptButton).PerformClick, answerPicker));
            }
            finally
            {
                // Closed even if the run or the row lookup fails, so the next RunFromChooser
                // starts from a closed chooser.
                chooser.Close();
            }
        }

        [Fact]
        public void BowTieReportLeavesASitesCellBlankForAnEscalationControlThatHasNoPerformanceThere()
        {
            BowTieCaseFile file = OpenSample();
            BowTieGroup group = file.BowTieGroupContainer.BowTieGroups[0];
            OrgUnit site = new OrgUnit(file) { Description = "North site" };
            file.OrgUnits.OrgUnits.Add(site);
            // The site is added to both the file and the group, so it becomes one of the group's
            // sites.
            group.OrgUnits.Add(site);
            Effectiveness rating = new Effectiveness(file) { Description = "Fully effective" };
            file.Effectiveness.Effectivenesses.Add(rating);
            EscalationFactor factor = group.Hazards[0].Threats[0].BowTieControls[0].EscalationFactors[0];
            // Only the first control of the escalation factor gets a rating, "Fully effective" at
            // North site.
            factor.BowTieControls[0].Performances.Add(new Performance(file) { OrgUnit = site, Effectiveness = rating });
            // A second control against the escalation factor, rated nowhere.
            factor.BowTieControls.Add(new BowTieControl(file) { Name = "Overtime approval" });

            // In the picker the hazard is selected, then OK.
            string text = RunFromChooser(typeof(BowTieReportForm), form =>
            {
                // The picker holds a single BowTieView. Selecting the hazard there chooses what
                // the report covers.
                form.Controls.OfType<BowTieView>().Single().SelectEntities(new[] { group.Hazards[0] });
                ((Button)form.AcceptButton).PerformClick();
            });

            Assert.Contains("Overtime approval", text);
            // Exactly one cell reads "Fully effective". The rating-less second control's site cell
            // stays blank instead of repeating the first control's value.
            Assert.Single(text.Split('|'), cell => cell == "Fully effective");
        }

        [Fact]
        public void RcaAndTripodIncidentReportsWriteTheirDiagramsChartsAsPictures()
        {
            BowTieCaseFile file = OpenSample();
            // The licence is a flags value: RCA and Tripod are combined with IncidentXP, and the
            // BowTieXP licence from OpenSample is replaced.
            file.License = BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Rca | BowTieCaseFile.LicenseEnum.Tripod;
            Incident incident = file.Incidents.Incidents[0];
            IncidentDiagram rca = new IncidentDiagram(file) { Name = "Root causes", MethodologyType = IncidentDiagram.MethodologyTypes.Rca, DiagramStatus = IncidentDiagram.DiagramStatuses.Completed };
            incident.IncidentDiagrams.Add(rca);
            RcaEventCategory equipment = new RcaEventCategory(file) { Code = "EQ" };
            file.RcaEventCategoryContainer.RcaEventCategories.Add(equipment);
            rca.RcaEvents.Add(new RcaEvent(file) { Name = "Flange corroded", RcaEventCategory = equipment });
            IncidentDiagram tripod = new IncidentDiagram(file) { Name = "Latent failures", MethodologyType = IncidentDiagram.MethodologyTypes.Tripod };
            incident.IncidentDiagrams.Add(tripod);
            BrfCode maintenance = new BrfCode(file) { Code = "MM" };
            file.BrfCodes.BrfCodes.Add(maintenance);
            tripod.LatentFailures.Add(new LatentFailure(file) { Name = "No inspection plan", BrfCode = maintenance });

            // In each report's picker its diagram is selected, then OK; the report charts the diagram's codes.
            foreach (IncidentDiagram diagram in new[] { rca, tripod })
            {
                // The same loop body serves both diagrams; the report type is chosen by which
                // diagram is being run.
                string text = RunFromChooser(diagram == rca ? typeof(RcaReport) : typeof(TripodIncidentReport), form =>
                {
                    form.Controls.OfType<BowTieView>().Single().SelectEntities(new[] { diagram });
                    ((Button)form.AcceptButton).PerformClick();
                });
                // The report's heading joins the sample's "Leak at flange" text and the diagram's
                // name with " - ".
                Assert.Contains("Leak at flange - " + diagram.Name, text);
                // Image parts come last in ReadReport's text, so a PNG at the end shows the chart
                // was written as a picture.
                Assert.EndsWith("|image/png", text);
            }
        }

        [Fact]
        public void QuestionnaireResultsAndFollowUpRunThroughTheirPickerWriteTheQuestionsOfTheCheckedFillOuts()
        {
            BowTieCaseFile file = OpenSample();
            // The licence the questionnaire reports ask for.
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit;
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            // Two questionnaires, each with a yes/no question and a fill-out that answers it.
            foreach (string text in new[] { "Is the flange inspected", "Is the deluge tested" })
            {
                Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, text);
                // The ordinal answer values are given one per line, so "Yes" and "No" are the two
                // choices.
                questionnaire.Questions[0].OrdinalAnswerValuesList = "Yes\nNo";
                FillOut fillOut = new FillOut(file) { Description = "March" };
                questionnaire.FillOuts.Add(fillOut);
                fillOut.Answers.Add(new QuestionAnswer(file) { Question = questionnaire.Questions[0], AnswerValue = "Yes" });
            }

            foreach (Type report in new[] { typeof(QuestionnaireResultsReport), typeof(QuestionnaireFollowUpReport) })
            {
                // In its picker both fill-outs are checked, then OK once the checks enable it.
                string written = RunFromChooser(report, picker =>
                {
                    // The picker's fill-out list is the single CheckedListBox inside its single
                    // BowTieView.
                    CheckedListBox fillOuts = picker.Controls.OfType<BowTieView>().Single().Controls.OfType<CheckedListBox>().Single();
                    for (int i = 0; i < fillOuts.Items.Count; i++) fillOuts.SetItemChecked(i, true);
                    // The click is posted with BeginInvoke instead of being made at once. It then
                    // runs after the check changes have been handled and the OK button has been
                    // enabled.
                    picker.BeginInvoke((MethodInvoker)((Button)picker.AcceptButton).PerformClick);
                });
                // Both questionnaires' questions must appear, because both fill-outs were checked.
                Assert.Contains("Is the flange inspected", written);
                Assert.Contains("Is the deluge tested", written);
            }
        }

        [Fact]
        public void BowTieDiagramReportWithSurveyResultsDrawsTheHazardWhileFillOutsAreCheckedInTheBowTieView()
        {
            BowTieCaseFile file = OpenSample();
            file.License = BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Audit;
            Hazard hazard = file.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, "Is the flange inspected");
            // Linking the question to the hazard's first barrier ties the survey results to the
            // hazard being drawn.
            hazard.Threats[0].BowTieControls[0].Questions.Add(questionnaire.Questions[0]);
            FillOut[] fillOuts = { new FillOut(file) { Description = "March" }, new FillOut(file) { Description = "April" } };
            foreach (FillOut fillOut in fillOuts) questionnaire.FillOuts.Add(fillOut);
            // The two fill-outs are checked in the bow-tie view.
            TreeSelectorControl list = ViewWindowTests.CheckFillOutsInTheBowTieView(hazard, fillOuts.Select(fillOut => fillOut.Guid).ToArray());

            // The hazard picker is answered with the hazard checked, then OK.
            string text = RunFromChooser(typeof(BowTieDiagramReport), form =>
            {
                form.Controls.OfType<BowTieView>().Single().SelectEntities(new[] { hazard });
                ((Button)form.AcceptButton).PerformClick();
            });

            Assert.Contains("Gas under pressure", text);
            // Matches any image content type, since only the presence of a drawn picture is
            // checked.
            Assert.Contains("|image/", text);
            list.SetCheckedIds(new Guid[0], true);
            Assert.DoesNotContain(FilterRegistry.Instance.AuditFilter, FilterRegistry.Instance.CurrentFilter.ActiveFilters);
        }

        [Fact]
        public void BowTieDiagramReportWithARangeSetInTheBowTieViewFillsOnlyTheActivityQuestionsInsideIt()
        {
            BowTieCaseFile file = OpenSample();
            file.License = BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Audit;
            Hazard hazard = file.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
            BowTieControl inspection = hazard.Threats[0].BowTieControls[0];
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, "Is the wall measured");
            inspection.Questions.Add(questionnaire.Questions[0]);
            ManagementSystem system = new ManagementSystem(file);
            file.ManagementSystemContainer.ManagementSystems.Add(system);
            Activity permit = new Activity(file) { Name = "Issue permit" };
            system.Activities.Add(permit);
            // The barrier also carries the activity, so the activity's questions belong to the
            // hazard's report.
            inspection.Activities.Add(permit);
            foreach (string asked in new[] { "Is the permit signed", "Is the gas tested" })
            {
                Question question = new Question(file) { Description = asked };
                audit.Questions.Add(question);
                questionnaire.Questions.Add(question);
                // Each question is added to the audit, the questionnaire and the activity, so it
                // is both answerable and listed under "Issue permit".
                permit.Questions.Add(question);
            }
            // One fill-out answers Yes (+1) to all but the gas test, which it answers No (-1).
            FillOut march = new FillOut(file) { Description = "March" };
            questionnaire.FillOuts.Add(march);
            foreach (Question question in questionnaire.Questions)
            {
                question.OrdinalAnswerValuesList = "Yes\nNo";
                march.Answers.Add(new QuestionAnswer(file) { Question = question, AnswerValue = question.Description == "Is the gas tested" ? "No" : "Yes" });
            }
            TreeSelectorControl list = ViewWindowTests.CheckFillOutsInTheBowTieView(hazard, new[] { march.Guid });
            // The view's range slider is narrowed to the positive half, 0 to 1.
            var range = (RangeFilterPanel)ViewWindowTests.Private(BowTieDiagramView.Instance, "rangeSlider");
            // The range becomes [0, 1]. A "Yes" answer (+1) stays inside it, while the gas test's
            // "No" (-1) falls outside.
            range.SelectedMinimum = 0f;

            string text = RunFromChooser(typeof(BowTieDiagramReport), form =>
            {
                form.Controls.OfType<BowTieView>().Single().SelectEntities(new[] { hazard });
                ((Button)form.AcceptButton).PerformClick();
            });

            // Restored before the assertions, so a failing assertion still leaves the range and
            // the checks as other tests expect them.
            range.SelectedMinimum = -1f;
            list.SetCheckedIds(new Guid[0], true);
            // The activity's rows follow its name (the barrier's rows before it list its activity's questions too).
            Assert.Contains("Is the permit signed", text.Substring(text.IndexOf("Issue permit")));
            // Checked against the whole text: the gas-test question must be absent everywhere,
            // including the barrier's rows.
            Assert.DoesNotContain("Is the gas tested", text);
        }

        [Fact]
        public void BowTieMethodOverallRowsWithoutBarriersShowNoValuesOfTheRowBefore()
        {
            BowTieCaseFile file = OpenSample();
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa;
            Hazard hazard = file.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
            // Threats and a consequence without barriers, before and after the sample's ones with a barrier.
            hazard.Threats.Insert(0, new Threat(file) { Name = "Overpressure" });
            hazard.Threats.Add(new Threat(file) { Name = "Erosion" });
            hazard.Consequences.Add(new Consequence(file) { Name = "Explosion" });

            // It asks for no picker: every hazard is written.
            string[] cells = RunFromChooser(typeof(BowTieMethodOverallReport), form => form.Close()).Split('|');

            // Each barrier name appears in exactly one cell, so the barrier-less rows don't copy
            // the barrier from the row before them.
            Assert.Single(cells, cell => cell == "Wall thickness inspection");
            Assert.Single(cells, cell => cell == "Deluge system");
            // The top event heads the threat table once and the consequence table once.
            Assert.Equal(2, cells.Count(cell => cell == "Loss of containment"));
        }
    }
}
