/*
 * Builds a Word report of filled-out audit questionnaires: for each selected fill-out it writes a
 * small details table and then a table of questions with their answers, a colour swatch and
 * remarks. GenerateReport calls CreateCaseReport, which walks the case file's audits and hands
 * each matching questionnaire to WriteQuestionnaire, then WriteFillOut, then WriteQuestionHeader
 * and WriteExcerptTree, which emits WriteQuestionRow or WriteEntityRow per tree node.
 * SelectedFillOuts, ShowCriteriaField, ShowBowTieContext and Hazards are plain settable state read
 * during generation, so they must be assigned before GenerateReport is called. When
 * SelectedFillOuts is still null at that point, every fill-out of every audit is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
    public sealed class CaseFileDocxReport2:
        BowTieReportSectionBase,
        IHasTreeViewFilterTopLevelCriteria {

        #region Private members
        /// <summary>
        /// Chains to the public constructor with an empty case file, so an instance can be created
        /// without a loaded case file.
        /// </summary>
        private CaseFileDocxReport2() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
        #endregion

        public CaseFileDocxReport2( BowTieCaseFile caseFile) : base(caseFile) {
        }

        #region Properties

        public override string Title {
            get { return ReportStrings.RptQuestionnaireFilledOutFillOuts_IndividualFillOutM; }
        }

        public override string Category {
            get { return StringTable.GetResourceString(390764); }
        }

        public override string Description {
            get { return ""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            // The single array element is one flag value built by combining three licence flags
            // with a bitwise OR.
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit }; }
        }

        public override string ReportName {
            get { return StringTable.GetResourceString(406332); }
        }

        /// <summary>
        /// Null means nothing was chosen, and CreateCaseReport then fills it with all fill-outs. An
        /// empty list is different: it produces the no-data message instead of any fill-outs.
        /// </summary>
        public List<FillOut> SelectedFillOuts {
            get { return selectedFillOuts; }
            set { selectedFillOuts = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<FillOut> selectedFillOuts;

        /// <summary>
        /// When true, each question row also shows the question's criteria text, but only for
        /// questions whose criteria are not empty.
        /// </summary>
        public bool ShowCriteriaField {
            get { return showCriteriaField; }
            set { showCriteriaField = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool showCriteriaField = false;

        /// <summary>
        /// Filter for the bow-tie context. Controls are listed only when their Hazard is in this
        /// list, and a null or empty list suppresses all control lines, leaving only activity
        /// lines.
        /// </summary>
        public List<Hazard> Hazards {
            get { return hazards; }
            set { hazards = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Hazard> hazards = new List<Hazard>();

        /// <summary>
        /// When true, each question row gets the text built by GetBowTieContext appended, unless
        /// that text is empty.
        /// </summary>
        public bool ShowBowTieContext {
            get { return showBowTieContext; }
            set { showBowTieContext = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool showBowTieContext = false;

        #endregion

        public override void GenerateReport() {
            CreateCaseReport(CaseContext, CaseFileTitle);
        }

        #region IHasTreeViewFilterTopLevelCriteria 
        // Selektion bei Berichtsauswahl
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                // A new criteria object is built on every read; it requires an AuditContainer to
                // be present in the tree view filter.
                TreeViewFilterTopLevelCrit criteria = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
                criteria.Required = new Type[] {
                    typeof(AuditContainer)
                };
                return criteria;
            }
        }
        #endregion

        #region Create Case Report

        private void CreateCaseReport(BowTieCaseFile caseFile, string caseFileTitle) {

            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();

            // The file name gets the helper's own extension, so the saved document and the name
            // passed to FinishReport match whatever format the helper produces.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            // Assign the document data
            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = caseFile.ToTerm(Title);
            // Base font size is set before InitializeDocument, which comes before any Write call,
            // so the fonts used below are presumably derived from it.
            docx.SetFontBaseProperties(9);
            DocxHelperFactory.InitializeDocument(docx, true);

            // Report header
            docx.SetFont(docx.FontHeader1);
            docx.Write(docx.SubTitle);
            docx.NewLine();

            // Incident - case
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docx.NewLine();


            docx.SetFont(docx.FontNormal);

            // prevent a NRE if interface was not used
            if (SelectedFillOuts == null) {
                // This replaces the null with a new list that the rest of the report, including
                // WriteQuestionnaire, reads through the property.
                SelectAllFillOuts(caseFile);
            }
            // no fillouts were selected
            if (SelectedFillOuts.Count == 0) {
                docx.SetFont(docx.FontNormal);
                docx.NewLine();
                docx.Write(NoDataMessage);
                docx.NewLine();
            }
            else {
                // Questions are iterated in case-file order (audit order, then questionnaire
                // order) and filtered by this set, so output order follows the case file rather
                // than the order of the selection.
                List<Questionnaire> selectedQuestionnaires = BowTieReportSectionBase.GetQuestionnairesOfFillOuts(SelectedFillOuts);
                // Stays false only until the first questionnaire is written, so the first fill-out
                // starts right after the report header and every later one starts on a new page.
                bool addPageBreak=false;

                List<Questionnaire> allQuestionnaires = new List<Questionnaire>();
                foreach (Audit audit in caseFile.Audits.Audits) {
                    allQuestionnaires.AddRange( audit.Questionnaires );
                }

                foreach (Questionnaire questionnaire in allQuestionnaires) {
                    if (selectedQuestionnaires.Contains(questionnaire)) {
                        WriteQuestionnaire(caseFile, docx, questionnaire, addPageBreak);
                        addPageBreak=true;
                    }
                }
            }

            // save the document
            docx.SaveDocument(fileName);

            // display the document
            BowTieReportSectionBase.FinishReport(fileName);
        }

        private void SelectAllFillOuts(BowTieCaseFile caseFile) {
            SelectedFillOuts = new List<FillOut>();
            foreach (Audit audit in caseFile.Audits.Audits) {
                foreach (Questionnaire questionnaire in audit.Questionnaires) {
                    SelectedFillOuts.AddRange(questionnaire.FillOuts);
                }
            }
        }

        private void WriteQuestionnaire(BowTieCaseFile caseFile, DocxHelper docx, Questionnaire questionnaire, bool addPageBreak) {
            // Flattened once per questionnaire and shared by all its fill-outs. It is used both to
            // decide which tree nodes get answer rows and to build the excerpt tree.
            List<Question> questions = questionnaire.QuestionsAsEnumerable().ToList();

            // Walking questionnaire.FillOuts keeps the questionnaire's own order for the selected
            // fill-outs. The selection list only decides membership.
            List<FillOut> fillOutsSorted = new List<FillOut>();
            foreach (FillOut fillOut in questionnaire.FillOuts) {
                if (SelectedFillOuts.Contains(fillOut)) {
                    fillOutsSorted.Add(fillOut);
                }
            }

            foreach (FillOut fillOut in fillOutsSorted) {
                WriteFillOut(caseFile, docx, questionnaire, fillOut, questions, addPageBreak);
                // Forcing true after the first fill-out puts every further fill-out of the same
                // questionnaire on its own page, whatever value was passed in.
                addPageBreak = true;
            }
        }

        private void WriteFillOut(BowTieCaseFile caseFile, DocxHelper docx, Questionnaire questionnaire, FillOut fillOut, List<Question> questions, bool addPageBreak) {

            if (addPageBreak) docx.NewPage();

            // Subtitle and filled out data
            string caseTitle = questionnaire.Text + StringTable.GetResourceString(33685) + fillOut.Description;
            docx.SetFont(docx.FontHeader3);
            docx.Write(caseTitle);

            // Table data
            int[] widths = { 18, 82 };
            Cell[] cells = docx.GetNewCells(widths);
            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(406393));
            cells[0].Font = docx.FontTableColumnHeader;
            string dateText = "";
            // DateTime.MinValue is treated as "no date", giving an empty cell instead of a printed
            // date of 01/01/0001.
            if (fillOut.Date != DateTime.MinValue) dateText = fillOut.Date.ToShortDateString();

            cells[1].Value = dateText;
            docx.WriteTableRow(cells);

            cells = docx.GetNewCells(widths);
            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(406430));
            cells[0].Font = docx.FontTableColumnHeader;
            cells[1].Value = fillOut.Description;
            docx.WriteTableRow(cells);

            // The long-description row is written only when the text is non-empty; the date and
            // description rows are always written.
            if (fillOut.LongDescription != "") {
                cells = docx.GetNewCells(widths);
                cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(406457));
                cells[0].Font = docx.FontTableColumnHeader;
                cells[1].Value = fillOut.LongDescription;
                docx.WriteTableRow(cells);
            }

            // The organisational-unit row is skipped when the fill-out's OrgUnit is a null value
            // object.
            if (!fillOut.OrgUnit.IsNullValue) {
                cells = docx.GetNewCells(widths);
                cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(406516));
                cells[0].Font = docx.FontTableColumnHeader;
                cells[1].Value = fillOut.OrgUnit.Description;
                docx.WriteTableRow(cells);
            }

            // add space after table
            docx.NewLine();

            // Printable question list
            if (questionnaire.Questions.Count == 0) {
                docx.SetFont(docx.FontNormal);
                docx.Write(NoDataMessage);
                docx.NewLine();
            }
            else {
                List<Entity> entities = questions.Cast<Entity>().ToList();
                // Question table columns: question text 40%, answer 20%, a 2% colour swatch, and
                // remarks 38%. The header row and every answer row must use this same four-element
                // array so the columns line up.
                widths = new int[] { 40, 20, 2, 38 };
                if (entities.Count > 0) {
                    // Add header if required
                    WriteQuestionHeader(docx, caseFile, widths);

                    // Add questions
                    List<EntityUtility.EntityItem> excerptTree = EntityUtility.Inst.BuildExcerptTree(entities);
                    WriteExcerptTree(docx, caseFile, questionnaire, fillOut, questions, excerptTree, widths);
                }
            }
        }

        private void WriteQuestionHeader(DocxHelper docx, BowTieCaseFile caseFile, int[] widths) {
            // columns: question, answer, remarks
            Cell[] cells = docx.GetNewCells(widths);
            Cell.SetFont(cells, docx.FontTableColumnHeader);
            Cell.SetBorders(cells, true);

            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(322182));
            cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(403728));
            // Removing the border between the answer and swatch columns makes the two look like
            // one cell, with the swatch acting as a coloured edge of the answer. WriteQuestionRow
            // does the same.
            cells[1].BorderRight = false;
            cells[2].Value = "";
            cells[2].BorderLeft=false;
            cells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(338707));

            SetCellPadding(cells);

            docx.WriteTableRow(cells);
        }

        private void WriteExcerptTree(DocxHelper docx, BowTieCaseFile caseFile, Questionnaire questionnaire, FillOut fillOut, List<Question> questions, List<EntityUtility.EntityItem> items, int[] widths) {

            // Depth-first and pre-order: each node's row is written before the rows of its
            // children, so parents appear above the questions they contain.
            foreach (EntityUtility.EntityItem item in items) {
                Entity entity = item.Tag;
                Question question = entity as Question;
                if (question != null) {
                    // Questions in this list get an answer row. Any other Question in the tree
                    // gets a shaded label row. Non-question entities get a shaded label row too,
                    // and their children are still walked.
                    if (questions.Contains(question)) {
                        WriteQuestionRow(docx, caseFile, questionnaire, fillOut, question, null, widths);
                    }
                    else {
                        WriteEntityRow(docx, caseFile, question);
                    }
                }
                else {
                    WriteEntityRow(docx, caseFile, entity);
                }

                WriteExcerptTree(docx, caseFile, questionnaire, fillOut, questions, item.Items, widths);
            }
        }

        private void WriteEntityRow(DocxHelper docx, BowTieCaseFile caseFile, Entity entity) {
            // A single 100% cell spans the whole table width, giving a full-width label row
            // between the four-column answer rows.
            int[] widths = { 100 };
            Cell[] cells = docx.GetNewCells(widths);

            SetCellPadding(cells);

            System.Drawing.Font font = docx.FontTableColumnHeader;

            // Default styling is grey text on a light grey (240,240,240) background. The Hazard
            // check runs after the BowTieGroup check, so it decides the colours if an entity
            // matched both.
            System.Drawing.Color tfc = System.Drawing.Color.Gray;
            System.Drawing.Color bgc = System.Drawing.Color.FromArgb(240, 240, 240);

            if (entity is BowTieGroup) {
                tfc = System.Drawing.Color.Black;
                bgc = System.Drawing.Color.LightYellow;
            }

            if (entity is Hazard) {
                tfc = System.Drawing.Color.White;
                bgc = System.Drawing.Color.Orange;
            }

            Cell.SetColors(cells, tfc, bgc);
            Cell.SetBorders(cells, true);
            Cell.SetFont(cells, font);

            // The label is the abbreviated type description, a separator resource string, and the
            // entity text.
            cells[0].Value = entity.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + entity.Text;

            docx.WriteTableRow(cells);
        }

        /// <summary>
        /// The parentEntity parameter is not read in this method; callers pass null.
        /// </summary>
        private void WriteQuestionRow(DocxHelper docx, BowTieCaseFile caseFile, Questionnaire questionnaire, FillOut fillOut, Question question, Entity parentEntity, int[] widths) {

            Cell[] cells;
            
            cells = docx.GetNewCells(widths);
            SetCellPadding(cells);

            Cell.SetFont(cells, docx.FontTableColumnData);
            Cell.SetBorders(cells, true);
            SetCellPadding(cells);

            // Together with the white default background set below, these border settings make
            // column 2 a swatch that is joined to the answer column.
            cells[1].BorderRight = false;
            cells[2].BorderLeft = false;

            // question
            string questionText = question.Text;
            if (question.LongDescription != "") {
                // Long description and criteria are appended to the question text with the same
                // separator resource string, in that order, so the first cell can hold up to three
                // parts.
                questionText = questionText + StringTable.GetResourceString(17936) + question.LongDescription;
            }

            if (ShowCriteriaField && question.Criteria != "") {
                questionText = questionText + StringTable.GetResourceString(17936) + caseFile.ToTerm(StringTable.GetResourceString(403534)) + question.Criteria;
            }

            // Add the context information
            if (ShowBowTieContext) {
                string context = GetBowTieContext(question);
                if (context != "") {
                    // The context is wrapped in the same separator string on both sides, which
                    // sets it apart from the question text.
                    questionText = questionText + StringTable.GetResourceString(5159) + context + StringTable.GetResourceString(5159);
                }
            }

            cells[0].Value = questionText;
            cells[1].Value = "";
            // The swatch is white unless an ordinal answer is found below. With no answer at all,
            // the answer and remarks cells stay empty and the swatch stays white.
            cells[2].BackgroundColor = System.Drawing.Color.White;
            cells[3].Value = "";
            QuestionAnswer answer = FindAnswer(fillOut, question);
            if (answer != null) {
                cells[1].Value = question.GetAnswerDisplayText(answer.AnswerValue);

                // A negative index means the stored value is not one of the question's ordinal
                // answers. The answer text is still shown, but no colour is applied.
                int answerIndex = question.IndexOfOrdinalAnswerValue(answer.AnswerValue);
                if (answerIndex >= 0) {
                    System.Drawing.Color positiveColor = Tordaza.BowTieXP.Config.Inst.QnnPositiveColor;
                    System.Drawing.Color negativeColor = Tordaza.BowTieXP.Config.Inst.QnnNegativeColor;
                    // The colour comes from the question, given the answer's position and the
                    // configured positive and negative colours.
                    System.Drawing.Color co = question.GetAnswerColorValue(answerIndex, positiveColor, negativeColor);
                    cells[2].BackgroundColor = co;
                }

                cells[3].Value = answer.Remarks;
            }
            docx.WriteTableRow(cells);
        }

        private void SetCellPadding(Cell[] cells) {
            // 50 is passed for all four padding sides of every cell.
            Cell.SetCellPadding(cells, 50, 50, 50, 50);
        }

        private string GetBowTieContext(Question question) {
            StringBuilder context = new StringBuilder("");

            List<BowTieControl> bowTieControlsList = new List<BowTieControl>();
            Dictionary<Activity, List<BowTieControl>> activityControlDict = new Dictionary<Activity, List<BowTieControl>>();
            
            List<Hazard>hazardsList=new List<Hazard>();
            // Fills the three lists from the question's backlinks, split into bow-tie controls,
            // controls grouped by activity, and hazards.
            Question.GetQuestionBacklinkCatogorized(question,bowTieControlsList,activityControlDict,hazardsList);
            
            // handledControls stops a control listed here from being listed again under an
            // activity. reminder removes duplicate lines by their text, so two controls with
            // identical descriptions print once.
            List<BowTieControl> handledControls = new List<BowTieControl>();
            List<string> reminder = new List<string>();

            // show the hazards
            if (Hazards?.Any() == true) {
                foreach (BowTieControl control in bowTieControlsList) {
                    if (Hazards.Contains(control.Hazard)) {
                        string controlDescription = GetControlDescription(control);
                        handledControls.Add(control);
                        // Even when the text is a duplicate, the control is still marked as
                        // handled above, so GetActivityContext will not print it again either.
                        if (!reminder.Contains(controlDescription)) {
                            reminder.Add(controlDescription);
                            context.Append(StringTable.GetResourceString(5159));
                            context.Append(controlDescription);
                        }
                    }
                }
            }

            // Every linked activity gets a line, even when the hazard filter is empty. For
            // example, a control C on hazard H in Hazards that is also linked under activity A
            // appears once in the top list, and A's line shows only A's own description.
            foreach (Activity activity in activityControlDict.Keys) {
                context.Append(StringTable.GetResourceString(5159));
                string activityContext = GetActivityContext(activity, activityControlDict[activity], handledControls, reminder);
                context.Append(activityContext);
            }
            return context.ToString();
        }

        private string GetActivityContext(Activity activity, List<BowTieControl> controls, List<BowTieControl> handledControls, List<string> reminder) {
            // Starts with the activity's type description and text. Control entries are appended
            // to this same string, each with its own prefix resource string, rather than getting
            // separate lines.
            string result = activity.GetTypeDescription() + StringTable.GetResourceString(35671) + activity.Text;
            if (Hazards?.Any() == true) {
                foreach (BowTieControl control in controls) {
                    if (Hazards.Contains(control.Hazard) && !handledControls.Contains(control)) {
                        string controlText = StringTable.GetResourceString(373086) + control.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + control.Text;
                        if (!reminder.Contains(controlText)) {
                            reminder.Add(controlText);
                            result += controlText;
                        }
                        // Marked as handled even when its text was a duplicate, so a control
                        // shared by two activities is printed at most once across all of them.
                        handledControls.Add(control);
                    }
                }
            }
            return result;
        }

        private string GetControlDescription(BowTieControl control) {
            // Unlike activity control entries, this uses the full type description and the same
            // separator as the activity line.
            string result = control.GetTypeDescription() + StringTable.GetResourceString(35671) + control.Text;
            return result;
        }

        #endregion
    }
}
