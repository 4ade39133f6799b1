/*
 * Builds a spreadsheet of answer counts for the questionnaires in a case file's audits.
 * GenerateReport passes the case file to GenerateWorkbook, which opens the workbook, decides which
 * questionnaires and fill-outs to report, and hands each selected questionnaire to
 * WriteQuestionnaire in case-file order. WriteQuestionnaire writes a title row and builds one
 * answer profile per question from the selected fill-outs. WriteAnswerProfiles then turns each
 * profile into a row of answer-and-count pairs. The two selection lists are shared instance state:
 * GenerateWorkbook fills them when they are unset, and they stay filled for any later run on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SpreadsheetGear;

using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;

using Tordaza.BowTieXP.Data;

using System.Drawing;
using Color = System.Drawing.Color;

namespace ActionEnumeration
{
    public sealed class QuestionnaireWorkbookReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Constructors
        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class, so an
        /// instance can be built without a case file being passed in.
        /// </summary>
        private QuestionnaireWorkbookReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        private readonly Font _titleFont
            = new Font(new FontFamily(StringTable.GetResourceString(288877)), 12);


        /// <summary>
        /// Only the base class and the report icon are set here; the selection lists stay null
        /// until a caller or GenerateWorkbook fills them.
        /// </summary>
        public QuestionnaireWorkbookReport(BowTieCaseFile c)
            : base(c)
        {
            Icon = ReportIcons.ExcelIcon;
        }

        #endregion Constructors

        #region Private members

        /// <summary>
        /// Questionnaires to report. When both lists are null at generation, this means every
        /// questionnaire in every audit. When only this one is null, it is derived from the
        /// selected fill-outs.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Questionnaire> _selectedQuestionnaires;

        /// <summary>
        /// Fill-outs whose answers are counted. When this is null but questionnaires are set,
        /// WriteQuestionnaire counts every fill-out of each questionnaire.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<FillOut> _selectedFillOuts;

        #endregion Private members

        #region Properties

        public override string Title
        {
            get
            {
                return ReportStrings.RptQuestionnaireResultsExcel_QuestionnaireSResultsInXL;
            }
        }

        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(390764);
            }
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // One array entry that combines three license flags with a bitwise OR, not three
                // separate entries.
                return new BowTieCaseFile.LicenseEnum[]
                {
                   BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit
                };
            }

        }

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(395367);
            }
        }

        /// <summary>
        /// Set before GenerateReport to limit the output. After a run, the list holds whatever
        /// GenerateWorkbook derived, so leaving it on the instance carries that selection into the
        /// next run.
        /// </summary>
        public List<Questionnaire> SelectedQuestionnaires
        {
            get { return _selectedQuestionnaires; }
            set { _selectedQuestionnaires = value; }
        }

        public List<FillOut> SelectedFillOuts
        {
            get { return _selectedFillOuts; }
            set { _selectedFillOuts = value; }
        }
        #endregion Properties

        #region Public Methods
        public override void GenerateReport()
        {

            GenerateWorkbook(CaseContext, CaseFileTitle);

        }
        #endregion Public Methods

        #region Private methods


        #endregion Private methods

        #region ITreeViewFilter Members

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            // Creates a new criteria object on each read, requiring an AuditContainer for this
            // report in the tree view filter.
            get
            {
                TreeViewFilterTopLevelCrit tfc = new TreeViewFilterTopLevelCrit();
                tfc.Required = new Type[] { typeof(AuditContainer) };
                return tfc;
            }
        }

        #endregion ITreeViewFilter Members

        #region GenerateWorkbook
        /// <summary>
        /// Drives the whole workbook: configures the helper, resolves the selection, writes each
        /// selected questionnaire, fits the first column, then saves and finishes the report file.
        /// </summary>
        private void GenerateWorkbook(BowTieCaseFile caseFile, string caseFileTitle)
        {
            XLHelper xlHelper = new XLHelper();

            // The output path is the base-class file name plus the helper's own extension, so the
            // extension always matches the workbook format.
            string filepath = BowTieReportSectionBase.GenerateOutputFileName()
                + xlHelper.FileExtension;

            xlHelper.CaseFileName = caseFileTitle;
            xlHelper.SubTitle = this.Title;
            xlHelper.SetFontBaseProperties(8f);
            xlHelper.UseCellTextWrapping = false;
            xlHelper.UseCellWidthPercentages = false;

            // The document must be open before any Write or WriteTableRow call below.
            xlHelper.OpenDocument(true);

            // With no selection at all, every questionnaire of every audit and every fill-out of
            // those questionnaires is selected.
            if (SelectedQuestionnaires == null && SelectedFillOuts == null)
            {
                SelectedFillOuts = new List<FillOut>();
                SelectedQuestionnaires = new List<Questionnaire>();

                foreach (Audit a in caseFile.Audits.Audits)
                {
                    SelectedQuestionnaires.AddRange(a.Questionnaires);
                    foreach (Questionnaire questionnaire in a.Questionnaires)
                    {
                        foreach (FillOut f in questionnaire.FillOuts)
                        {
                            SelectedFillOuts.Add(f);
                        }
                    }
                }
            }
            else if (SelectedQuestionnaires == null && SelectedFillOuts != null)
            {
                // Only fill-outs were chosen, so the questionnaires come from the fill-outs, and
                // only those questionnaires get sections.
                SelectedQuestionnaires = BowTieReportSectionBase.GetQuestionnairesOfFillOuts(SelectedFillOuts);
            }

            // Output order follows the audits and questionnaires in the case file, not the order
            // of the selection list. A selected questionnaire that sits in no audit is never
            // written.
            foreach (Audit a in caseFile.Audits.Audits)
            {
                foreach (Questionnaire questionnaire in a.Questionnaires)
                {
                    if (SelectedQuestionnaires.Contains(questionnaire) == true)
                    {
                        WriteQuestionnaire(caseFile, xlHelper, questionnaire);
                    }
                }
            }

            // Fitting runs after all rows are written, so the first column's width reflects the
            // longest question text or title.
            IRange firstColumn = xlHelper.GetRange(0, 0, 0, 0).EntireColumn;
            firstColumn.AutoFit();
            // The file is saved before FinishReport receives its path.
            xlHelper.SaveDocument(filepath);
            BowTieReportSectionBase.FinishReport(filepath);

            return;

        }
        #endregion GenerateWorkbook

        #region WriteQuestionnaire
        /// <summary>
        /// Writes one questionnaire section: a heading line, a coloured 20-cell title row, then one
        /// row per question if there are any.
        /// </summary>
        private void WriteQuestionnaire(BowTieCaseFile caseFile, XLHelper writer, Questionnaire questionnaire)
        {
            // Counts use only fill-outs that belong to this questionnaire and are also selected,
            // or all of them when no fill-out selection is set.
            // With none, every count comes from an empty set.
            List<FillOut> selectedFillOuts = new List<FillOut>();

            foreach (FillOut f in questionnaire.FillOuts)
            {
                if (SelectedFillOuts == null || SelectedFillOuts.Contains(f) == true)
                    selectedFillOuts.Add(f);
            }

            // The same heading text goes out twice, once as a header-font line and once as the
            // first cell of the coloured row below.
            writer.SetFont(writer.FontHeader2);
            writer.Write(caseFile.ToTerm(
                StringTable.GetResourceString(390888))
                + (questionnaire.Code + StringTable.GetResourceString(3451) + questionnaire.Description).Trim());

            writer.SetFont(writer.FontNormal);

            // The row has 20 cells, all given the header colour and light yellow; only the first
            // cell carries text.
            Cell[] cells = writer.GetNewCells(20);
            Cell.SetColors(cells, writer.ColorHeader, Color.LightYellow);
            cells[0].AbsoluteXLWidth = 100;
            cells[0].Font = writer.FontHeader2;
            cells[0].ForegroundColor = writer.ColorHeader;
            cells[0].Value = caseFile.ToTerm(
                StringTable.GetResourceString(390888))
                + (questionnaire.Code + StringTable.GetResourceString(3451) + questionnaire.Description).Trim();
            writer.WriteTableRow(cells);

            // The profiles come from Questions, while this list comes from QuestionsAsEnumerable.
            // WriteAnswerProfiles writes only profiles whose question is in this list.
            List<Question> questions = questionnaire.QuestionsAsEnumerable().ToList();
            List<QuestionAnswerProfileData> answerProfiles = new List<QuestionAnswerProfileData>();
            foreach (Question q in questionnaire.Questions)
            {
                answerProfiles.Add(new QuestionAnswerProfileData(selectedFillOuts, q, false));
            }

            // A questionnaire with no questions gets only its title rows and no answer table.
            if (questions.Count > 0)
                WriteAnswerProfiles(writer, caseFile, questionnaire, questions, answerProfiles);

        }
        #endregion WriteQuestionnaire

        #region WriteAnswerProfiles
        /// <summary>
        /// Writes one row per question. The first cell holds the question text, followed by
        /// alternating cells for answer text and count.
        /// </summary>
        private void WriteAnswerProfiles(XLHelper writer, BowTieCaseFile caseFile, Questionnaire questionnaire, List<Question> questions, List<QuestionAnswerProfileData> answerProfiles)
        {
            // The widest answer set fixes the row width for every question, so the answer columns
            // line up across the section.
            int maxanswers = answerProfiles.Select(profile => profile.Question.OrdinalAnswerValuesArray.Length).Max();

            foreach (QuestionAnswerProfileData qapd in answerProfiles)
            {
                if (questions.Contains(qapd.Question) == false)
                    continue;

                string[] answervalues = qapd.Question.OrdinalAnswerValuesArray;

                int firstAnswerColumn = 1;
                // For example, if the longest question has 3 answers, 1 + 3 × 2 = 7 cells: text in
                // cell 0 and pairs in cells 1–2, 3–4 and 5–6. The count is always odd, so column +
                // 1 in the loop below stays in range.
                int columnCount = firstAnswerColumn + (maxanswers * 2);
                Cell[] cells = writer.GetNewCells(columnCount);
                Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
                Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
                Cell.SetBorders(cells, true);
                cells[0].AbsoluteXLWidth = 100;
                cells[0].Value = qapd.Question.Text;
                cells[0].HorizontalAlign = HorizontalAlignment.Left;
                // Each pair is styled as one boxed unit: a grey, left-aligned answer cell with no
                // right border, next to a centred count cell with no left border.
                for (int column = 1; column < cells.Length; column += 2)
                {
                    cells[column].BackgroundColor = Color.FromArgb(245, 245, 245);
                    cells[column].BorderLeftColor = Color.Black;
                    cells[column].VerticalAlign = VerticalAlignment.Top;
                    cells[column].HorizontalAlign = HorizontalAlignment.Left;
                    cells[column].BorderRight = false;
                    cells[column + 1].BorderLeft = false;
                    cells[column + 1].BorderRightColor = Color.Black;
                    cells[column + 1].HorizontalAlign = HorizontalAlignment.Center;
                    cells[column + 1].VerticalAlign = VerticalAlignment.Top;

                }


                // Pair index maps to cells 2·index + 1 (answer text, width 25) and 2·index + 2
                // (count, width 7). A question with fewer answers than maxanswers leaves its
                // trailing pairs styled but empty.
                for (int index = 0; index < qapd.AnswerCounts.Count; index++)
                {
                    int acc = (index) * 2 + firstAnswerColumn;
                    Cell answerCell = cells[acc];
                    answerCell.AbsoluteXLWidth = 25;
                    answerCell.Value = answervalues[index];

                    acc = (index) * 2 + firstAnswerColumn + 1;
                    answerCell = cells[acc];
                    answerCell.AbsoluteXLWidth = 7;
                    answerCell.Value = qapd.AnswerCounts[index];
                }

                writer.WriteTableRow(cells);
            }
        }
        #endregion WriteAnswerProfiles
    }
}
