/*
 * Builds a Word document that shows, for each hazard in the case file, its bow-tie diagram
 * followed by tables of questionnaire results. WriteReport takes the first active AuditFilter from
 * the current filter, copies its fill-outs and builds two lookups: questionnaire to fill-outs, and
 * question to questionnaires. It then walks every bow-tie group's hazards, limited to
 * SelectedHazards when that list is set. For each hazard, WriteHazard draws the diagram, and
 * WriteEntityTable writes one block per threat or consequence, with FillQuestionCells filling the
 * answer columns. The fill-outs, the two lookups, reportedQuestions and isFirstHazard are instance
 * state that stays set across the calls of one report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace BowTieReports
{
    public sealed class BowTieDiagramReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Parameterless constructor that passes an empty case file from the base class to the
        /// public constructor.
        /// </summary>
        private BowTieDiagramReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        
        /// <summary>
        /// Cleared and refilled from the audit filter's fill-outs on each WriteReport; answer
        /// profiles for activity questions are built from it.
        /// </summary>
        private readonly List<FillOut> fillOuts = new List<FillOut>();
        /// <summary>
        /// Stays null until an audit filter is found; GetFillOutCount reads it to count the
        /// fill-outs of each questionnaire.
        /// </summary>
        private Dictionary<Questionnaire, List<FillOut>> fillOutsByQuestionnaire = null;
        /// <summary>
        /// Maps each question to the questionnaires that have fill-outs and contain it, with no
        /// questionnaire listed twice. Only questions present here are shown for activities, so it
        /// also works as the visibility test.
        /// </summary>
        private Dictionary<Question, List<Questionnaire>> questionnairesByQuestion = null;

        /// <summary>
        /// Collects every activity question that gets a row, each added once.
        /// </summary>
        private readonly List<Question> reportedQuestions = new List<Question>();
        
        /// <summary>
        /// The first hazard that is written starts on the current page; every later hazard first
        /// calls NewPage.
        /// </summary>
        private bool isFirstHazard = true;
        /// <summary>
        /// Percent widths for the four data columns: item text, question text, answer profile and
        /// remarks. They sum to 100.
        /// </summary>
        private readonly int[] columnWidths = { 25, 25, 20, 30 };
        
        /// <summary>
        /// Passed to the answer bar as its font for the no-data case.
        /// </summary>
        private readonly Font noDataFont = new Font("Segoe UI", 18);

        public BowTieDiagramReport(Tordaza.BowTieXP.Data.BowTieCaseFile
            caseFile) : base(caseFile)
        {
            InList = true;
        }

        public override string Title
        {
            get { return ReportStrings.RptQuestionnaireBowTieRelationsFullDiagram_SurveyResultsShown; }
        }

        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(154904);
            }
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// One array element whose value is the three license flags combined with bitwise OR.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new []
                {
                    BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit
                };
            }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(394767); }
        }

        /// <summary>
        /// When null, every hazard is reported; otherwise hazards not in the list are skipped.
        /// </summary>
        public List<Tordaza.BowTieXP.Data.Hazard> SelectedHazards { get; set; }

        public override void GenerateReport()
        {
            CreateReport(this.CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Builds a new criteria object on each get, requiring the bow-tie group container and
        /// audit container types.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var ret = new TreeViewFilterTopLevelCrit();
                ret.Required = new[]
                                   {
                                       typeof(BowTieGroupContainer), typeof(AuditContainer)
                                   };
                return ret;
            }
        }

        private void CreateReport(BowTieCaseFile caseFile, string title)
        {
            WriteReport(caseFile, title);
        }

        private void WriteReport(BowTieCaseFile caseFile, string title)
        {
            caseFile.GetTypeDescriptionObject(typeof (Hazard));
            var subtitle = Title;
            // A blank or whitespace-only case file title is replaced by the untitled text; the
            // subtitle is always the report Title.
            if (title.Trim().Length == 0) title = ReportStrings.Report_Untitled;
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            docx.SetFontBaseProperties(8);
            docx.CaseFileName = title;
            docx.SubTitle = subtitle;
            // Called after the font size, title and subtitle are set on the helper.
            DocxHelperFactory.InitializeDocument(docx, true);
            
            var filter = FilterRegistry.Instance.CurrentFilter;
            // Takes the first AuditFilter among the active filters, or null when there is none.
            var audit = filter.ActiveFilters.Where(c => c is AuditFilter).Select(c => (AuditFilter)c).FirstOrDefault();

            fillOuts.Clear();
            // Without an audit filter, no hazard is written and the document is saved with only
            // its initial content.
            if (audit != null)
            {
                this.fillOuts.AddRange(audit.FillOuts);
                this.fillOutsByQuestionnaire = BowTieReportSectionBase.GroupFillOutsByQuestionnaire(this.fillOuts);
                this.questionnairesByQuestion = new Dictionary<Question, List<Questionnaire>>();
                // Example: if questionnaires A and B both contain question Q, Q maps to [A, B]. A
                // question repeated inside A still lists A once.
                foreach (var qnn in this.fillOutsByQuestionnaire.Keys)
                    foreach (var question in qnn.Questions)
                    {
                        if (!this.questionnairesByQuestion.ContainsKey(question)) this.questionnairesByQuestion.Add(question, new List<Questionnaire>());
                        if (!this.questionnairesByQuestion[question].Contains(qnn)) this.questionnairesByQuestion[question].Add(qnn);
                    }

                foreach (var bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
                {
                    foreach (var hazard in bowTieGroup.Hazards)
                    {
                        // A hazard is written only when SelectedHazards is null or contains it.
                        if (this.SelectedHazards != null && !this.SelectedHazards.Contains(hazard)) continue;
                        this.WriteHazard(caseFile, docx, hazard, filter);
                    }
                }
            }

            docx.SaveDocument(fileName);
            // The file is saved first, and then handed to the base class under the same name.
            BowTieReportSectionBase.FinishReport(fileName);
        }

        private void WriteHazard(BowTieCaseFile caseFile, DocxHelper docx, Hazard
            hazard, FilterStack filterStack)
        {
            // These are deferred LINQ queries. HasVisibleControls is evaluated again each time
            // they are enumerated by Any or foreach.
            var threats = hazard.Threats.Where(threat => HasVisibleControls(threat, filterStack));
            var consequences = hazard.Consequences.Where(consequence => HasVisibleControls(consequence, filterStack));
            // A hazard with no visible controls on any threat or consequence adds nothing, not
            // even a page break, and leaves isFirstHazard unchanged.
            if (!threats.Any() && !consequences.Any()) return;

            if (this.isFirstHazard) this.isFirstHazard = false;
            else docx.NewPage();

            // The italic line above the heading is the name of the nearest enclosing BowTieGroup.
            var group = hazard.GetNearestParent<BowTieGroup>();

            docx.SetFont(docx.FontNormalItalic);
            docx.Write(group.Name);
            docx.NewLine();

            docx.SetFont(docx.FontHeader3);
            // The heading joins code, name and top event with two resource-string separators.
            docx.Write(hazard.Code + StringTable.GetResourceString(3451) + hazard.Name + StringTable.GetResourceString(33685) + hazard.TopEvent);
            docx.NewLine();
            docx.SetFont(docx.FontNormal);
            docx.NewLine();

            // The diagram comes first. The tables then start on a fresh page with one shared
            // header row, followed by all threat blocks and then all consequence blocks.
            this.InsertDiagramImage(docx, caseFile, hazard, filterStack);
            if (threats.Any() || consequences.Any())
            {
                docx.NewPage();
                docx.NewLine();
                this.WriteTableHeader(docx, caseFile);
                foreach (var threat in threats)
                {
                    this.WriteEntityTable(docx, caseFile, filterStack, hazard, threat);
                }
                foreach (var consequence in consequences)
                {
                    this.WriteEntityTable(docx, caseFile, filterStack, hazard, consequence);
                }
            }
        }

        /// <summary>
        /// Writes the bordered header row using the column widths. Each label is a resource string
        /// passed through the case file's ToTerm.
        /// </summary>
        private void WriteTableHeader(DocxHelper docx, BowTieCaseFile
            caseFile)
        {
            var cells = docx.GetNewCells(this.columnWidths);
            Cell.SetCellPadding(cells, 50);
            Cell.SetFont(cells, docx.FontTableColumnHeader);
            Cell.SetBorders(cells, true);

            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(394852));
            cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(322182));
            cells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(394917));
            cells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(338707));
            
            docx.WriteTableRow(cells);
        }

        /// <summary>
        /// Writes one block for a threat or consequence: a full-width title row, then rows for its
        /// visible controls and then for its visible activities. Controls under escalation factors
        /// are included.
        /// </summary>
        private void WriteEntityTable(DocxHelper docx, BowTieCaseFile
            caseFile, FilterStack filterStack, Hazard
            hazard, Entity entity)
        {
            // The audit filter is looked up again here from the filter stack that was passed in.
            var filter = filterStack.ActiveFilters.Where(c => c is AuditFilter).Select(c => (AuditFilter)c).FirstOrDefault();

            var visibleControls = new List<BowTieControl>();
            var visibleActivities = new List<Activity>();
            var visibleQuestionnaires = new List<Questionnaire>();

            // Fills both lists recursively through escalation factors. Activities are added
            // without duplicates.
            this.CollectVisibleControlsAndActivities(entity, filterStack, visibleControls, visibleActivities);
            this.SortActivities(caseFile, visibleActivities);
            var mapActivityControls = new Dictionary<Activity, List<BowTieControl>>();
            foreach(var activity in visibleActivities)
            {
                if (!mapActivityControls.ContainsKey(activity))
                {
                    mapActivityControls[activity] = new List<BowTieControl>();
                }
                foreach(var control in visibleControls)
                {
                    if (control.Activities.Contains(activity)) mapActivityControls[activity].Add(control);
                }
            }
            
            // A single full-width title row whose text is in the first cell.
            var cells = docx.GetNewCells(100);
            cells = docx.GetNewCells(100);
            Cell.SetFont(cells, docx.FontTableColumnHeader);
            Cell.SetBorders(cells, true);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            Cell.SetCellPadding(cells, 100);
            var color = Color.Blue;
            // Threat titles use blue and consequence titles use red, each paired with white.
            if (entity is Consequence) color = Color.Red;
            Cell.SetColors(cells, Color.White, color);

            cells[0].Value = entity.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + entity.Text;
            docx.WriteTableRow(cells);

            var colWidth = this.columnWidths;
            // One cells array is reused for every row that follows. WriteTableRow writes its
            // current values, so columns 1 to 3 are blanked before each row to avoid carrying over
            // text from the previous one.
            cells = docx.GetNewCells(colWidth);
            Cell.SetCellPadding(cells, 50);
            Cell.SetBorders(cells, true);
            Cell.SetFont(cells, docx.FontTableColumnData);

            // Control rows come only from the audit filter's profile data. There is one row per
            // profile key, and the control text repeats on each. With no filter, a control writes
            // no row.
            foreach(var control in visibleControls)
            {
                var visibleQns = new List<Question>();
                foreach(var qn in control.Questions) if (this.questionnairesByQuestion.ContainsKey(qn)) visibleQns.Add(qn);

                cells[0].Value = control.Text;

                OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> profileData = null;
                if (filter != null)
                {
                    profileData = filter.GetProfileDataForControls(new List<BowTieControl> { control });
                }
                if (profileData != null)
                {
                    foreach(var profile in profileData.Keys)
                    {
                        cells[1].Value = "";
                        cells[2].Value = "";
                        cells[3].Value = "";

                        var qn = profile.Question;
                        this.FillQuestionCells(cells, qn, filterStack, profile);
                        
                        docx.WriteTableRow(cells);
                    }
                }
                
            }
            // An activity with no question in questionnairesByQuestion writes no row at all.
            foreach(var activity in visibleActivities)
            {
                cells[0].Value = activity.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + activity.Text;

                cells[1].Value = "";
                cells[2].Value = "";
                cells[3].Value = "";

                var visibleQns = new List<Question>();

                foreach(var qn in activity.Questions) if (this.questionnairesByQuestion.ContainsKey(qn)) visibleQns.Add(qn);

                this.SortQuestions(caseFile, visibleQns);

                for (int i = 0; i < visibleQns.Count; i++)
                {
                    cells[1].Value = "";
                    cells[2].Value = "";
                    cells[3].Value = "";
                    
                    var qn = visibleQns[i];
                    // With several questions, the rows look merged: only the first shows the
                    // activity text, the first has the top border and the last has the bottom
                    // border. Example with 3 questions: row 0 has text and top border, row 1 is
                    // blank with neither border, row 2 is blank with bottom border.
                    if (visibleQns.Count > 1)
                    {
                        cells[0].BorderBottom = i == visibleQns.Count - 1;
                        cells[0].BorderTop = i == 0;
                        if (i > 0 ) cells[0].Value = "";
                    }
                    else cells[0].BorderBottom = true;

                    if (!this.reportedQuestions.Contains(qn)) this.reportedQuestions.Add(qn);
                    // The profile is built from every fill-out cached from the audit filter, not
                    // only those of one questionnaire.
                    var profile = QuestionAnswerProfileData.GetAnswerProfile(qn, this.fillOuts, false);

                    if (filter != null)
                    {
                        float minValue,maxValue;
                        filter.GetRangeFilter(out minValue, out maxValue);
                        // When the profile lies outside the filter's range, the row is still
                        // written, but with empty question columns.
                        if (profile.IsInRange(minValue, maxValue))
                        {
                            this.FillQuestionCells(cells, qn, filterStack, profile);
                        }
                    }
                    else
                    {
                        this.FillQuestionCells(cells, qn, filterStack, profile);
                    }
                    docx.WriteTableRow(cells);
                }
            }
        }

        /// <summary>
        /// Renders the hazard's filtered diagram, with height capped at 1600, into a memory stream
        /// and inserts it at 96 DPI. The stream is disposed once the insert returns.
        /// </summary>
        private void InsertDiagramImage(DocxHelper docx, BowTieCaseFile
            caseFile, Hazard hazard, FilterStack
            filterStack)
        {

            var options = BowTieReportSectionBase.CreateImageOptions(true);
            options.MaxHeight = 1600;

            using (var ms = new System.IO.MemoryStream())
            {
                ImageGenerator.DrawImage(hazard, options, ms, filterStack);
                // RenderedWidth and RenderedHeight are read from options after DrawImage has run.
                docx.InsertImage(ms, options.ImageFormat, options.RenderedWidth, options.RenderedHeight, 96, 96);
            }
        }

        /// <summary>
        /// True when any BowTieControl contained in the entity, at any depth, is not hidden by the
        /// filter stack.
        /// </summary>
        private static bool HasVisibleControls(Entity entity, FilterStack
            filterStack)
        {
            return entity.GetAllContainedOfType<BowTieControl>().Any(control => !filterStack.IsHidden(control));
        }

        /// <summary>
        /// Draws a 350 by 28 bar, 24 high, using the configured positive and negative questionnaire
        /// colors.
        /// </summary>
        private System.Drawing.Image CreateAnswerProfileImage(IQuestionAnswerProfileData
            profileData)
        {
            var barChart = new AnswerProfileBar(Tordaza.BowTieXP.Config.Inst.QnnPositiveColor, Tordaza.BowTieXP.Config.Inst.QnnNegativeColor);
            barChart.SetProfileData(profileData);
            barChart.BarHeight = 24;
            barChart.FontNoData = this.noDataFont;
            return barChart.RenderToImage(new RectangleF(new PointF(0, 0), new SizeF(350, 28)));
        }

        /// <summary>
        /// Sets column 1 to the question text and column 2 to the answer runs: the bar image with a
        /// line break, then counts. Column 3 gets one run per remark key.
        /// </summary>
        private void FillQuestionCells(Cell[] cells, Question question, FilterStack filterStack, IQuestionAnswerProfileData profileData)
        {
            cells[1].Value = question.Text;

            var results = new List<Run>();
            var barImage = CreateAnswerProfileImage(profileData);
            if (barImage != null)
            {
                var run = new Run();
                run.Image = barImage;
                results.Add(run);

                var line = new Run();
                line.Text = Environment.NewLine;
                results.Add(line);
            }
            // For a plain profile there is one run per answer value with a count above zero, plus
            // a not-answered run. For an aggregated profile there is a single run with the total
            // number of answers.
            if (profileData is QuestionAnswerProfileData)
            {
                int answerCount = 0;
                for (int i = 0; i < question.OrdinalAnswerValuesArray.Length; i++)
                {
                    var ordinalAnswerValue = question.OrdinalAnswerValuesArray[i];
                    // AnswerCounts is indexed in step with the question's
                    // OrdinalAnswerValuesArray.
                    var numberOfAnswers = ((QuestionAnswerProfileData)profileData).AnswerCounts[i];
                    if (numberOfAnswers <= 0) continue;

                    answerCount += numberOfAnswers;
                    
                    var run = new Run();
                    run.Text = String.Format(StringTable.GetResourceString(290940), ordinalAnswerValue,numberOfAnswers);
                    results.Add(run);
                }
                
                // Example: two questionnaires containing the question with 5 and 3 fill-outs give
                // 8. With 6 answers counted, the text shows 2 not answered. Results of zero or
                // below add no run.
                int notAnswered = GetFillOutCount(question) - answerCount;
                if (notAnswered > 0)
                {
                    var notAnsweredRun = new Run();
                    notAnsweredRun.Text = String.Format(ReportStrings.ReportQuestionnaires_NotAnswered + "{0}", notAnswered);
                    results.Add(notAnsweredRun);
                }
            }
            else if (profileData is AggregatedQuestionAnswerProfileData)
            {
                var aggProfile = (AggregatedQuestionAnswerProfileData)profileData;
                if (aggProfile.QuestionAnswers.Any())
                {
                    var countOfAnswers = aggProfile.QuestionAnswers.Count();
                    var sumRun = new Run();
                    sumRun.Text = String.Format(StringTable.GetResourceString(394971), 'Ʃ'.ToString(), countOfAnswers);
                    results.Add(sumRun);
                }
            }
            
            // Removes trailing whitespace such as the newline left after the bar image when no
            // count run follows it.
            this.TrimLastRun(results);
            
            cells[2].Value = results;

            var remarks = new List<Run>();
            var textRemarks = new Dictionary<string, List<QuestionAnswer>>();
            // Without remarks the dictionary stays empty, so column 3 is an empty run list. Each
            // key contributes the trimmed remark of its first answer.
            if (profileData.HasRemarks()) textRemarks = profileData.Remarks;
            foreach (string key in textRemarks.Keys)
            {
                var run = new Run();
                run.Text = StringTable.GetResourceString(387048) + profileData.Remarks[key][0].Remarks.Trim() + Environment.NewLine;
                remarks.Add(run);
            }
            cells[3].Value = remarks;
        }

        /// <summary>
        /// Does nothing for a null or empty list. Only the last run's text is trimmed at its end; a
        /// run without text, such as an image run, is left as is.
        /// </summary>
        private void TrimLastRun(List<Run> runs)
        {
            if (runs == null) return;
            if (!runs.Any()) return;
            var lastRun = runs.Last();
            if (!String.IsNullOrEmpty(lastRun.Text))lastRun.Text = lastRun.Text.TrimEnd();
        }

        /// <summary>
        /// Hidden controls are not added, but the activities and escalation factors of a hidden
        /// control are still visited. Hidden activities are skipped, and an activity seen under
        /// several controls is added once.
        /// </summary>
        private void CollectVisibleControlsAndActivities(Entity entity, FilterStack filterStack,
            List<BowTieControl> visibleControls, List<Activity> visibleActivities)
        {
            IBowTieList controls = null;

            if (entity is Threat) controls = ((Threat)entity).BowTieControls;
            else if (entity is Consequence) controls = ((Consequence)entity).BowTieControls;
            else if (entity is EscalationFactor) controls = ((EscalationFactor)entity).BowTieControls;

            foreach (BowTieControl control in controls)
            {
                if (!filterStack.IsHidden(control)) visibleControls.Add(control);
                foreach (var activity in control.Activities)
                {
                    if (filterStack.IsHidden(activity)) continue;
                    if (!visibleActivities.Contains(activity)) visibleActivities.Add(activity);
                }
                foreach (var ef in control.EscalationFactors)
                {
                    CollectVisibleControlsAndActivities(ef, filterStack, visibleControls, visibleActivities);
                }
            }
        }

        /// <summary>
        /// Copies the activities into an Entity list so the EntityListSorter, built over every
        /// linkable activity in the case file, can order them. The list passed in is then refilled
        /// in the sorted order.
        /// </summary>
        private void SortActivities(BowTieCaseFile caseFile, List<Activity> activities)
        {
            var all = caseFile.GetAllEntitiesForLinking(typeof (Activity));

            var sorter = new EntityListSorter<Entity>(all);
            var list = new List<Entity> { };
            foreach (Activity item in activities) list.Add(item);
            list.Sort(sorter);

            activities.Clear();
            foreach (var item in list)
            {
                var e = (Activity)item;
                activities.Add(e);
            }
        }

        /// <summary>
        /// Same approach as SortActivities, using every linkable question in the case file as the
        /// sorter's reference list.
        /// </summary>
        private void SortQuestions(BowTieCaseFile caseFile, List<Question> questions)
        {
            var all = caseFile.GetAllEntitiesForLinking(typeof (Question));

            var sorter = new EntityListSorter<Entity>(all);
            var list = new List<Entity> { };
            foreach (Question item in questions) list.Add(item);
            list.Sort(sorter);

            questions.Clear();
            foreach (var item in list)
            {
                var q = (Question)item;
                questions.Add(q);
            }
        }
        
        /// <summary>
        /// Sums the fill-outs of every questionnaire containing the question. Returns 0 for a
        /// question not in the lookup.
        /// </summary>
        private int GetFillOutCount(Question question)
        {
            int answerCount = 0;
            if (!questionnairesByQuestion.ContainsKey(question)) return answerCount;
            
            foreach(var qnn in questionnairesByQuestion[question])
            {
                if (fillOutsByQuestionnaire.ContainsKey(qnn))
                {
                    answerCount += fillOutsByQuestionnaire[qnn].Count;
                }
            }
            return answerCount;
        }
    }
}
