/*
 * Builds a Word document that gives, for each audit question in the case file, the question's
 * text, description, criteria and ordinal answer scale, followed by the questionnaires, controls
 * and activities that link back to it. SaveReport collects the questions on first use, walking
 * every audit's question tree depth-first, unless a list was already assigned through Questions.
 * Setup then groups the linking entities by question into three dictionaries, skipping links on
 * the clipboard or outside the chosen case file tree. AddQuestion writes one section per question
 * from those dictionaries, and a new page is started between sections. Each linked list is sorted
 * in place before its table is written.
 */
using Ralnono;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace BowTieReports
{
    public sealed partial class BowTieCaseFileReport3 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Questions in report order; filled by PreRun only when still null at SaveReport,
        /// otherwise whatever was assigned through Questions is used as given.
        /// </summary>
        List<Question> _questions;
        /// <summary>
        /// A single column width, copied into a new array for the one-column activities table.
        /// </summary>
        private readonly int[] _widths2 = new int[] { 100 };

        /// <summary>
        /// Chains to the public constructor with an empty case file from CreateEmptyCaseFile, so
        /// the instance always has case data.
        /// </summary>
        private BowTieCaseFileReport3() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public BowTieCaseFileReport3(BowTieCaseFile data) : base(data)
        {
        }

        public override string Title { get { return ReportStrings.RptQuestionOverview_QuestionSOverview; } }

        public override string Category { get { return StringTable.GetResourceString(390764); } }

        public override string Description { get { return ""; } }

        /// <summary>
        /// The array holds one element, the three license flags combined with bitwise OR, not three
        /// separate entries.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit }; } }

        public override string ReportName { get { return StringTable.GetResourceString(403501); } }


        /// <summary>
        /// Assigning a list here before GenerateReport skips the automatic collection in PreRun;
        /// assigning null makes the next SaveReport collect the questions again.
        /// </summary>
        public List<Question> Questions { get => _questions; set => _questions = value; }

        /// <summary>
        /// Reports on the base class's CaseContext under its CaseFileTitle.
        /// </summary>
        public override void GenerateReport()
        {
            SaveReport(CaseContext, CaseFileTitle);
        }

        #region IHasTreeViewFilterTopLevelCriteria Members

        /// <summary>
        /// Hides the base member with new; each read builds a fresh criteria object whose only
        /// required type is AuditContainer.
        /// </summary>
        public new TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new System.Type[] { typeof(global::Tordaza.BowTieXP.Data.AuditContainer) };           // for Rel tree to show
                return crit;
            }
        }

        #endregion

        /// <summary>
        /// Collects the questions if needed, indexes their back links, writes every question
        /// section into a new document, then saves it and hands the file to FinishReport.
        /// </summary>
        public void SaveReport(BowTieCaseFile caseFile, string caseFileTitle)
        {
            // Once collected, the list is kept on the instance, so a later call reuses it and does
            // not pick up questions added to the audits afterwards.
            if (_questions == null) PreRun(caseFile);

            string termSubTitle = caseFile.ToTerm(this.Title);
            

            // indexed by question
            Dictionary<Question, List<BowTieControl>> controlsByQuestion = new Dictionary<Question, List<BowTieControl>>();
            Dictionary<Question, List<Activity>> activitiesByQuestion = new Dictionary<Question, List<Activity>>();
            Dictionary<Question, List<Questionnaire>> questionnairesByQuestion = new Dictionary<Question, List<Questionnaire>>();
            // A question gets a dictionary key only when it has at least one link of that kind;
            // AddQuestion treats a missing key as an empty list.
            Setup(caseFile, controlsByQuestion, activitiesByQuestion, questionnairesByQuestion);
            DocxHelper doc = DocxHelperFactory.CreateDocxHelper();
            // The name comes from the shared generator plus the extension reported by this
            // document helper.
            string outputDocFileName = BowTieReportSectionBase.GenerateOutputFileName() + doc.FileExtension;
            doc.CaseFileName = caseFileTitle;
            doc.SubTitle = termSubTitle;
            doc.SetFontBaseProperties(9.0F);

            // Called after the case file name, subtitle and base font size are set on the helper.
            DocxHelperFactory.InitializeDocument(doc, true);

            foreach (Question question in _questions)
            {
                AddQuestion(caseFile, doc, question, caseFileTitle, controlsByQuestion, activitiesByQuestion, questionnairesByQuestion);
                // Compared by reference against the last list entry, so no new page follows the
                // final section; with an empty list the loop does not run and a document with no
                // question sections is saved.
                if (question != _questions[_questions.Count - 1])
                    doc.NewPage();
            }

            doc.SaveDocument(outputDocFileName);
            // Runs only after SaveDocument has written the file.
            BowTieReportSectionBase.FinishReport(outputDocFileName);
        }

        /// <summary>
        /// get all questions by Audits and subquestions
        /// </summary>
        /// <param name="caseFile"></param>
        private void PreRun(BowTieCaseFile caseFile)
        {
            // Starts from a new list so the traversal below fills it from scratch.
            _questions = new List<Question>();
            GetAllAuditsQuestions(caseFile.Audits.Audits);
        }

        /// <summary>
        /// get all questions by Audits and subquestions
        /// </summary>
        /// <param name="audits"></param>
        private void GetAllAuditsQuestions(EntityList<Audit> audits)
        {
            // Audits are visited in their list order, so questions of the first audit come first
            // in the report.
            foreach (Audit audit in audits)
            {
                GetQuestions(audit.Questions);
            }
        }

        /// <summary>
        /// get all questions and subquestions
        /// </summary>
        /// <param name="questions"></param>
        private void GetQuestions(EntityList<Question> questions)
        {
            foreach (Question question in questions)
            {
                // Pre-order traversal: each question is added before its subquestions, so Q1 with
                // subquestions Q1a and Q1b followed by Q2 gives Q1, Q1a, Q1b, Q2.
                Question aQuestion = question;
                _questions.Add(aQuestion);
                GetQuestions(aQuestion.Questions);
            }
        }

        /// <summary>
        /// Each back link's Parent is the entity that references the question; the parent is filed
        /// under the question in the dictionary matching its type, and the three type tests are
        /// independent rather than exclusive.
        /// </summary>
        private void Setup(BowTieCaseFile caseFile, Dictionary<Question, List<BowTieControl>> controlsByQuestion, Dictionary<Question, List<Activity>> activitiesByQuestion, Dictionary<Question, List<Questionnaire>> questionnairesByQuestion)
        {
            foreach (Question question in _questions)
            {
                foreach (BackLink bl in question.BackLinks)
                {
                    // Links held on the clipboard are left out of every list.
                    if (bl.IsOnClipboard)
                        continue;

                    if (!bl.Parent.IsPartOfCaseFileTree)
                        continue;           // not chosen in tree

                    if (bl.Parent is Activity)
                    {
                        // Lists are created on the first hit, which keeps keys only for questions
                        // that have at least one match.
                        if (!activitiesByQuestion.ContainsKey(question))
                            activitiesByQuestion[question] = new List<Activity>();

                        activitiesByQuestion[question].Add((Tordaza.BowTieXP.Data.Activity)bl.Parent);
                    }

                    if (bl.Parent is BowTieControl)
                    {
                        if (!controlsByQuestion.ContainsKey(question))
                            controlsByQuestion[question] = new List<BowTieControl>();

                        controlsByQuestion[question].Add((Tordaza.BowTieXP.Data.BowTieControl)bl.Parent);
                    }

                    if (bl.Parent is Questionnaire)
                    {
                        if (!questionnairesByQuestion.ContainsKey(question))
                            questionnairesByQuestion[question] = new List<Questionnaire>();

                        questionnairesByQuestion[question].Add((Questionnaire)bl.Parent);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the heading, then the optional description and criteria, the ordinal answer
        /// scale, and the questionnaires, controls and activities sections in that order.
        /// </summary>
        private void AddQuestion(BowTieCaseFile caseFile, DocxHelper doc, Question question, string caseFileTitle, Dictionary<Question, List<BowTieControl>> controlsByQuestion, Dictionary<Question, List<Activity>> activitiesByQuestion, Dictionary<Question, List<Questionnaire>> questionnairesByQuestion)
        {
            doc.SetFont(doc.FontHeader2);
            doc.Write(question.Text);
            doc.SetFont(doc.FontNormal);
            // The description and criteria lines are only written when they are not empty strings.
            if (question.LongDescription != "")
            {
                doc.NewLine();
                doc.Write(question.LongDescription);
            }

            if (question.Criteria != "")
            {
                doc.NewLine();
                // The criteria text is preceded by a resource label run through ToTerm.
                doc.Write(caseFile.ToTerm(StringTable.GetResourceString(403534)) + question.Criteria);
            }

            AddOrdinalAnswers(doc, caseFile, question);

            List<BowTieControl> ctrls = new List<BowTieControl>();
            // When present, ctrls is the list stored in the dictionary itself, so the controls
            // added below and the later in-place sort change that stored entry.
            if (controlsByQuestion.ContainsKey(question)) ctrls = controlsByQuestion[question];

            List<Activity> acts = new List<Activity>();
            if (activitiesByQuestion.ContainsKey(question)) acts = activitiesByQuestion[question];

            // find backlinked controls via acts
            foreach (Activity act in acts)
            {
                // Adds controls that reach the question indirectly through a linked activity; for
                // a question linked to control C1 and activity A1, with A1 back-linked from C1 and
                // C2, ctrls becomes C1, C2, since Contains stops C1 from being added twice.
                foreach (BackLink bl in act.BackLinks)
                {
                    if (bl.IsOnClipboard)
                        continue;

                    if (!bl.Parent.IsPartOfCaseFileTree)
                        continue;           // not chosen in tree

                    if (bl.Parent is BowTieControl)
                    {
                        BowTieControl ctrl = (BowTieControl)bl.Parent;
                        if (!ctrls.Contains(ctrl)) ctrls.Add(ctrl);
                    }
                }
            }

            List<Questionnaire> questionnaires = new List<Questionnaire>();
            if (questionnairesByQuestion.ContainsKey(question)) questionnaires = questionnairesByQuestion[question];

            // The questionnaires section is written before the controls and activities sections.
            AddQuestionnaires(caseFile, doc, question, questionnaires, ctrls, acts);

            AddControls(caseFile, doc, question, ctrls, acts);

            AddActivities(caseFile, doc, question, acts);

        }

        /// <summary>
        /// Returns without writing anything when the question has no ordinal answers; otherwise
        /// writes a label and a three-column row per answer holding the answer text, its formatted
        /// P/N value and a color swatch.
        /// </summary>
        private void AddOrdinalAnswers(DocxHelper doc, BowTieCaseFile caseFile, Question question)
        {
            string[] ordinalAnswers = question.OrdinalAnswerValuesArray;
            if(ordinalAnswers.Length < 1)
            {
                return;
            }
            doc.NewLine();
            doc.SetFont(doc.FontNormalItalic);
            doc.Write(caseFile.ToTerm(StringTable.GetResourceString(403581)));
            int[] widths = new int[] { 30, 5, 1 };
            for(int ix = 0;ix < ordinalAnswers.Length;++ix)
            {
                Cell[] cells = doc.GetNewCells(widths);
                cells[0].Font = doc.FontTableColumnHeader;
                Cell.SetBorders(cells, true);
                cells[0].Value = ordinalAnswers[ix];
                cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                cells[1].VerticalAlign = VerticalAlignment.Middle;
                // The same index ix selects the answer text, its P/N value and its color, so the
                // three values in a row describe the same answer.
                cells[1].Value = String.Format(StringTable.GetResourceString(403654), question.GetPNValueByAnswerValueArrayIndex(ix));
                // The swatch color is derived from the configured positive and negative
                // questionnaire colors for this answer index.
                cells[2].BackgroundColor = question.GetAnswerColorValue(ix, Config.Inst.QnnPositiveColor, Config.Inst.QnnNegativeColor);
                doc.WriteTableRow(cells);
            }
            doc.NewLine();
        }

        /// <summary>
        /// Writes the controls heading, or a no-data line and returns early when the list is empty;
        /// otherwise sorts the list and writes a yellow header row and one row per control showing
        /// the control, its hazard, its threat or consequence, and its activities.
        /// </summary>
        private void AddControls(BowTieCaseFile caseFile, DocxHelper doc, Question question, List<BowTieControl> ctrls, List<Activity> actsOfCtrls)
        {
            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(caseFile.ToTerm(StringTable.GetResourceString(9843)));

            if (ctrls.Count == 0)
            {
                doc.NewLine();
                doc.SetFont(doc.FontNormalItalic);
                doc.Write(ReportStrings.Report_NoDataAvailable);
                return;
            }

            SortQuestionControls(caseFile, ctrls);

            int[] widths = new int[] { 25, 25, 25, 25 };

            Cell[] cellHs = doc.GetNewCells(widths);
            Cell.SetFont(cellHs, doc.FontTableColumnHeader);
            Cell.SetVerticalAlign(cellHs, VerticalAlignment.Bottom);
            Cell.SetColors(cellHs, Color.Black, Color.LightYellow);
            Cell.SetBorders(cellHs, true);
            cellHs[0].Value = caseFile.ToTerm(StringTable.GetResourceString(5628));
            cellHs[1].Value = caseFile.ToTerm(StringTable.GetResourceString(183680));
            cellHs[2].Value = caseFile.ToTerm(StringTable.GetResourceString(403671));
            cellHs[3].Value = caseFile.ToTerm(StringTable.GetResourceString(184316));
            SetCellsPadding(cellHs);
            doc.WriteTableRow(cellHs);

            foreach (BowTieControl ctrl in ctrls)
            {
                Cell[] cells = doc.GetNewCells(widths);
                Cell.SetBorders(cells, true);
                SetCellsPadding(cells);
                cells[0].Value = ctrl.Text;
                cells[1].Value = ctrl.Hazard.Text;
                // Joins the threat or consequence's abbreviated type description and its text with
                // a resource separator string.
                cells[2].Value = ctrl.ConsequenceOrThreat.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + ctrl.ConsequenceOrThreat.Text;
                StringBuilder sb = new StringBuilder();
                foreach (Activity act in ctrl.Activities)
                {
                    // Only activities also linked to this question are listed; a control with
                    // activities A1 and A2, where the question links only A2, shows just A2.
                    if (!actsOfCtrls.Contains(act)) continue;         // control is linked, but activity is not

                    // Each activity gets a prefix, and the separator goes only between entries,
                    // never before the first one.
                    if (sb.Length > 0) sb.Append(StringTable.GetResourceString(5159));
                    sb.Append(StringTable.GetResourceString(387048) + act.Text);
                }
                cells[3].Value = sb.ToString();
                doc.WriteTableRow(cells);
            }
            doc.NewLine();
        }

        /// <summary>
        /// Copies the controls into an Entity list because the sorter is typed on Entity, sorts it
        /// with a sorter built from the case file's full set of linkable controls, then writes the
        /// result back into the caller's list.
        /// </summary>
        private void SortQuestionControls(BowTieCaseFile caseFile, List<BowTieControl> targetCollection)
        {
            //make sure targetCollection is sorted

            List<Entity> targetCollectionSorted = new List<Tordaza.BowTieXP.Data.Entity>();

            foreach (BowTieControl ctrl in targetCollection)
                targetCollectionSorted.Add(ctrl);

            EntityListSorter<Entity> sorter = new EntityListSorter<Tordaza.BowTieXP.Data.Entity>(caseFile.GetAllEntitiesForLinking(typeof(Tordaza.BowTieXP.Data.BowTieControl)));

            targetCollectionSorted.Sort(sorter);

            // Clearing and refilling keeps the same list instance, so the caller and the
            // dictionary entry both see the new order.
            targetCollection.Clear();

            foreach (BowTieControl ctrl in targetCollectionSorted)
                targetCollection.Add(ctrl);
        }
        /// <summary>
        /// Follows the same pattern as AddControls with a single column: a heading, a no-data line
        /// when empty, or a sorted table with one activity text per row.
        /// </summary>
        private void AddActivities(BowTieCaseFile caseFile, DocxHelper doc, Question question, List<Activity> acts)
        {
            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(caseFile.ToTerm(StringTable.GetResourceString(184316)));
            
            if (acts.Count == 0)
            {
                doc.NewLine();
                doc.SetFont(doc.FontNormalItalic);
                doc.Write(ReportStrings.Report_NoDataAvailable);
                return;
            }

            // Sorting happens in place, so the caller's acts list keeps this order afterwards.
            SortActivities(caseFile, acts);

            int[] widths = new int[] { _widths2[0] };  

            Cell[] cellHs = doc.GetNewCells(widths);
            Cell.SetFont(cellHs, doc.FontTableColumnHeader);
            Cell.SetVerticalAlign(cellHs, VerticalAlignment.Bottom);
            Cell.SetColors(cellHs, Color.Black, Color.LightYellow);
            Cell.SetBorders(cellHs, true);
            cellHs[0].Value = caseFile.ToTerm(StringTable.GetResourceString(184316));
            SetCellsPadding(cellHs);
            doc.WriteTableRow(cellHs);

            foreach (Activity act in acts)
            {
                Cell[] cells = doc.GetNewCells(widths);
                Cell.SetBorders(cells, true);
                SetCellsPadding(cells);
                cells[0].Value = act.Text;
                doc.WriteTableRow(cells);
            }
            doc.NewLine();
        }

        /// <summary>
        /// Same copy, sort and refill approach as SortQuestionControls, with a sorter built from
        /// the case file's linkable activities; the refill loop variable is named ctrl but holds
        /// activities.
        /// </summary>
        private void SortActivities(BowTieCaseFile caseFile, List<Activity> targetCollection)
        {
            //make sure targetCollection is sorted

            List<Entity> targetCollectionSorted = new List<Tordaza.BowTieXP.Data.Entity>();

            foreach (Activity act in targetCollection)
                targetCollectionSorted.Add(act);

            EntityListSorter<Entity> sorter = new EntityListSorter<Tordaza.BowTieXP.Data.Entity>(caseFile.GetAllEntitiesForLinking(typeof(Tordaza.BowTieXP.Data.Activity)));

            targetCollectionSorted.Sort(sorter);

            targetCollection.Clear();

            foreach (Activity ctrl in targetCollectionSorted)
                targetCollection.Add(ctrl);
        }
        /// <summary>
        /// Writes the questionnaires heading, or a no-data line and returns early when the list is
        /// empty; otherwise sorts the list and writes a six-column header followed by the rows each
        /// questionnaire produces.
        /// </summary>
        private void AddQuestionnaires(BowTieCaseFile caseFile, DocxHelper doc, Question question, List<Questionnaire> questionnaires, List<BowTieControl> ctrls, List<Activity> acts)
        {
            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(caseFile.ToTerm(StringTable.GetResourceString(246414)));

            if (questionnaires.Count == 0)
            {
                doc.NewLine();
                doc.SetFont(doc.FontNormalItalic);
                doc.Write(ReportStrings.Report_NoDataAvailable);
                return;
            }

            // Sorts in place, which also reorders the list stored in the caller's dictionary.
            SortQuestionnaires(caseFile, questionnaires);

            int[] widthsMain = new int[] { 25, 30, 15, 25, 4, 1 };
            Cell[] cellHs = doc.GetNewCells(widthsMain);
            Cell.SetFont(cellHs, doc.FontTableColumnHeader);
            Cell.SetVerticalAlign(cellHs, VerticalAlignment.Bottom);
            Cell.SetColors(cellHs, Color.Black, Color.LightYellow);
            Cell.SetBorders(cellHs, true);
            cellHs[0].Value = caseFile.ToTerm(StringTable.GetResourceString(338649));
            cellHs[1].Value = caseFile.ToTerm(StringTable.GetResourceString(338684));
            cellHs[2].Value = caseFile.ToTerm(StringTable.GetResourceString(380017));
            cellHs[3].Value = caseFile.ToTerm(StringTable.GetResourceString(403728));
            // Columns 3 to 5 drop their shared inner borders so the answer, the P/N value and the
            // color swatch read as one grouped column.
            cellHs[3].BorderRight = false;
            cellHs[4].BorderLeft = false;
            cellHs[4].BorderRight = false;
            cellHs[5].BorderLeft = false;
            SetCellsPadding(cellHs);
            doc.WriteTableRow(cellHs);

            foreach (Questionnaire questionnaire in questionnaires)
            {
                AddQuestionnaire(caseFile, doc, question, questionnaire, widthsMain);
            }
            doc.NewLine();
        }

        /// <summary>
        /// The sorter's reference list holds every questionnaire of every audit in audit order;
        /// because it is typed on Questionnaire, the target is sorted directly without the copy
        /// used for controls and activities.
        /// </summary>
        private void SortQuestionnaires(BowTieCaseFile caseFile, List<Questionnaire> targetCollection)
        {
            //make sure targetCollection is sorted

            List<Questionnaire> readSoredList = new List<Questionnaire>();

            foreach (Audit audit in caseFile.Audits.Audits)
            {
                foreach (Questionnaire questionnaire in audit.Questionnaires)
                {
                    readSoredList.Add(questionnaire);
                }
            }
            EntityListSorter<Questionnaire> sorter = new EntityListSorter<Tordaza.BowTieXP.Data.Questionnaire>(readSoredList);

            targetCollection.Sort(sorter);
        }
        /// <summary>
        /// Writes a single row holding only the questionnaire name in dark blue when it has no
        /// fill-outs; otherwise writes one row per fill-out with its text, organisational unit,
        /// this question's answer and remarks, P/N value and answer color.
        /// </summary>
        private void AddQuestionnaire(BowTieCaseFile caseFile, DocxHelper doc, Question question, Questionnaire questionnaire, int[] widthsMain)
        {
            bool hasFillOuts = questionnaire.FillOuts.Count > 0;

            if (!hasFillOuts)
            {
                Cell[] cells = doc.GetNewCells(widthsMain);
                Cell.SetVerticalAlign(cells, VerticalAlignment.Top );
                Cell.SetColors(cells, Color.Black, Color.White);
                Cell.SetBorders(cells, true);
                cells[0].ForegroundColor = Color.DarkBlue;
                cells[0].Value = questionnaire.Text;
                cells[3].BorderRight = false;
                cells[4].BorderLeft = false;
                cells[4].BorderRight = false;
                cells[5].BorderLeft = false;
                SetCellsPadding(cells);
                doc.WriteTableRow(cells);
            }
            else
            {
                bool firstRow = true;
                for (int rowNr = 0; rowNr < questionnaire.FillOuts.Count; rowNr++)
                {
                    FillOut fillOut = questionnaire.FillOuts[rowNr];
                    string answer = "";
                    string remarks = "";
                    Color ansClr = Color.White;
                    float pnValue = float.NaN;
                    int ordinalAnswerIndex = -1;
                    // Uses the first answer for this question; when its value is not one of the
                    // ordinal answers, the loop breaks with the defaults kept, giving a blank
                    // answer and remarks, white color and no P/N value.
                    foreach (QuestionAnswer qa in fillOut.Answers)
                    {
                        if (qa.Question == question)
                        {
                            ordinalAnswerIndex = question.IndexOfOrdinalAnswerValue(qa.AnswerValue);
                            if (ordinalAnswerIndex < 0)
                                break;
                            remarks = qa.Remarks;
                            answer = question.GetAnswerDisplayText(qa.AnswerValue);
                            ansClr = GetAnswerColorValue(question, qa.AnswerValue, Color.White);
                            pnValue = question.GetPNValueByAnswerValueArrayIndex(ordinalAnswerIndex);
                            break;
                        }
                    }
                    Cell[] cells = doc.GetNewCells(widthsMain);
                    cells[3].BorderRight = false;
                    cells[4].BorderLeft = false;
                    cells[4].BorderRight = false;
                    cells[5].BorderLeft = false;
                    Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
                    Cell.SetColors(cells, Color.Black, Color.White);
                    Cell.SetBorders(cells, true);
                    cells[3].BorderRight = false;
                    // The first column loses its top border, and its bottom border on every row
                    // except the last, so the questionnaire name reads as one block; with three
                    // fill-outs the name appears in row 1 and only row 3 keeps a bottom border.
                    cells[0].BorderTop = false;
                    cells[0].ForegroundColor = Color.Black;
                    if(rowNr < questionnaire.FillOuts.Count - 1)
                    {
                        cells[0].BorderBottom = false;
                    }
                    cells[0].Value = "";
                    // The questionnaire name is written only on the first fill-out row; later rows
                    // leave that cell empty.
                    if (firstRow)
                    {
                        cells[0].Value = questionnaire.Text;
                        firstRow = false;
                    }
                    string fillOutText = fillOut.Text;
                    cells[1].Value = fillOutText;
                    // An organisational unit flagged IsNullValue gives an empty cell rather than
                    // its description.
                    cells[2].Value = (fillOut.OrgUnit.IsNullValue) ? "" : fillOut.OrgUnit.Description;
                    string answerText = answer;
                    // Remarks are appended after a resource separator only when non-empty, so an
                    // answer without remarks shows no trailing separator.
                    if (remarks != "") answerText = answerText + StringTable.GetResourceString(5159) + remarks;
                    cells[3].Value = answerText;
                    cells[4].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                    // The P/N number is written only when a matching ordinal answer was found, so
                    // the NaN default never reaches the cell.
                    if (ordinalAnswerIndex >= 0)
                    {
                        cells[4].Value = GetPNNumberAsString(pnValue);
                    }
                    cells[5].BackgroundColor = ansClr;
                    SetCellsPadding(cells);
                    doc.WriteTableRow(cells);
                }
            }
        }

        /// <summary>
        /// Every table in the report shares these four padding values, so all rows are spaced
        /// alike.
        /// </summary>
        private void SetCellsPadding(Cell[] cells)
        {
            Cell.SetCellPadding(cells, 50, 40, 40, 100);
        }

        /// <summary>
        /// Uses the same format resource as the ordinal answer table, so P/N values look the same
        /// in both places.
        /// </summary>
        private string GetPNNumberAsString(float pn)
        {
            return string.Format(StringTable.GetResourceString(403654), pn);
        }

        /// <summary>
        /// Returns distinctColor when the answer is not among the question's ordinal values;
        /// otherwise returns the color derived for that answer's index from the configured positive
        /// and negative colors.
        /// </summary>
        private Color GetAnswerColorValue(Question question, string answer, Color distinctColor)
        {
            int ansIndex = question.IndexOfOrdinalAnswerValue(answer);
            if (ansIndex >= 0)
            {
                Color positiveBaseColor = Config.Inst.QnnPositiveColor;
                Color negtiveBaseColor = Config.Inst.QnnNegativeColor;

                Color clr = question.GetAnswerColorValue(ansIndex, positiveBaseColor, negtiveBaseColor);

                return clr;
            }
            else
                return distinctColor;
        }
    }
}
