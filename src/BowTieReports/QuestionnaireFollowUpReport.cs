/*
 * Builds a spreadsheet report that lays questionnaire fill-outs side by side: one header row, then
 * one row per distinct question. Each row has four fixed columns (question, answer count, average
 * negative value and average positive value), followed by an answer column and a value column for
 * each fill-out. GenerateReport opens the workbook, then ExportDataIntoWorkbook gathers the
 * fill-outs and questions, writes the header and data rows in that order, and freezes the top row
 * and the first four columns. The file is then saved and passed to FinishReport. The FillOuts and
 * Questionnaires fields are shared state, and the order and count of FillOuts fix the column
 * layout of every row.
 */
namespace BowTieReports {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using Ralnono.Reporting;

    /// <summary>
    /// Exposes its filter criteria through IHasTreeViewFilterTopLevelCriteria;
    /// TvwFilterTopLevelCrit fills them with a required audit container type.
    /// </summary>
    public sealed class QuestionnaireFollowUpReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {

        /// <summary>
        /// Fill-outs to report on, in column order. If left null, ExportDataIntoWorkbook fills it
        /// with the fill-outs of every questionnaire in the case file's audits, and the filled list
        /// stays set for later runs.
        /// </summary>
        public List<FillOut> FillOuts = null;
        /// <summary>
        /// Questionnaires whose questions become the rows. If it is null while FillOuts is set, it
        /// is derived from the fill-outs.
        /// </summary>
        public List<Questionnaire> Questionnaires = null;

        /// <summary>
        /// Parameterless constructor that chains to the public one with an empty case file.
        /// </summary>
        private QuestionnaireFollowUpReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }

        public QuestionnaireFollowUpReport(BowTieCaseFile caseFile) : base(caseFile) {
            Icon = ReportIcons.QuestionnaireReport;
        }

        public override string Title {
            get {
                return ReportStrings.RptQuestionnaireFillOutsAsFollowUpsWithPNValues_QuestionnaireSResultsAsFollowUpQuantitative;
            }
        }

        public override string Category {
            get {
                return StringTable.GetResourceString(390764);
            }
        }

        public override string Description {
            get {
                return ReportStrings.RptQuestionnaireFillOutsAsFollowUps_ShowFillOutsMNextToEachOtherOpensInExcel;
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                // Returns a single entry whose value combines the three license flags with a
                // bitwise OR, not three separate entries.
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit };
            }
        }

        public override string ReportName {
            get {
                return StringTable.GetResourceString(399621);
            }
        }

        public override void GenerateReport() {
            // Runs the export against the current case context and case file title.
            GenerateReport(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                // Builds a new criteria object on each read, requiring the audit container type.
                TreeViewFilterTopLevelCrit c = new TreeViewFilterTopLevelCrit();
                c.Required = new Type[] { typeof(AuditContainer) };
                return c;
            }
        }

        private void GenerateReport(BowTieCaseFile bowTieCaseFile, string caseFileName) {
            Ralnono.XL.XLHelper xlHelper = new Ralnono.XL.XLHelper();

            xlHelper.OpenDocument();
            xlHelper.SetFontBaseProperties(8);
            // Widths are given as absolute spreadsheet widths, which matches the AbsoluteXLWidth
            // values set on the header cells.
            xlHelper.UseCellWidthPercentages = false;
            xlHelper.CaseFileName = caseFileName;
            // The output name is a generated file name plus the helper's own extension, and the
            // same name goes to SaveDocument and FinishReport.
            string status = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;

            ExportDataIntoWorkbook(bowTieCaseFile, caseFileName, xlHelper);
            
            // Saving comes after the export so that every row is in the file before FinishReport
            // receives its name.
            xlHelper.SaveDocument(status);
            BowTieReportSectionBase.FinishReport(status);
        }

        private void ExportDataIntoWorkbook(BowTieCaseFile bowTieCaseFile, string caseFileName,
                                            Ralnono.XL.XLHelper xlHelper) {
            #region fetch data to be exported
            // With both fields null there is no preset selection, so every audit's questionnaires
            // and their fill-outs are collected in audit, then questionnaire order, which fixes
            // the fill-out column order.
            if (Questionnaires == null && FillOuts == null) {
                if (FillOuts == null) FillOuts = new List<FillOut>();
                Questionnaires = new List<Questionnaire>();

                foreach (Audit audit in bowTieCaseFile.Audits.Audits) {
                    Questionnaires.AddRange(audit.Questionnaires);
                    foreach (Questionnaire questionnaire in audit.Questionnaires) {
                        foreach (FillOut fillout in questionnaire.FillOuts)
                            FillOuts.Add(fillout);
                    }
                }
            } else if (FillOuts != null && Questionnaires == null) {
                // Only fill-outs were preset, so their questionnaires are looked up to find the
                // questions to list.
                Questionnaires = BowTieReportSectionBase.GetQuestionnairesOfFillOuts(FillOuts);
            }
            // Merges the questions of all questionnaires and skips repeats found by Contains, so a
            // question shared by two questionnaires gets one row; rows follow first appearance.
            List<Question> questions = new List<Question>();
            foreach (Questionnaire q in Questionnaires) {
                foreach (Question qq in q.Questions) {
                    if (!questions.Contains(qq))
                        questions.Add(qq);
                }
            }
            #endregion

            #region headers
            // Four fixed columns (question at 50, then count, average negative and average
            // positive at 5 each), then a 15 and 5 pair per fill-out. With three fill-outs this
            // gives ten widths, and fill-out i starts at column 4 + 2i, that is 4, 6 and 8.
            List<Int32> columnWidths = new List<int>() { 50, 5, 5, 5 };
            foreach (FillOut fillout in FillOuts) {
                columnWidths.Add(15);
                columnWidths.Add(5);
            }
            int[] columnWidthsArray = columnWidths.ToArray();

            // The header is written first so the question rows follow it.
            WriteFillOutHeaderRows(bowTieCaseFile, xlHelper, columnWidthsArray);
            #endregion

            foreach (Question question in questions) {
                WriteQuestionDataRows(bowTieCaseFile, xlHelper, question, columnWidthsArray);
            }

            // Freezes the header row and the four summary columns so they stay in view while
            // scrolling through the fill-out columns.
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.ScrollColumn = 0;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.SplitColumns = 4;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

        }

        private void WriteQuestionDataRows(BowTieCaseFile bowTieCaseFile, Ralnono.XL.XLHelper xlHelper,
                                           Question question, int[] columnWidths) {
            // Forwards to WriteQuestionDataCells, which writes exactly one row.
            WriteQuestionDataCells(bowTieCaseFile, xlHelper, question, columnWidths);
        }

        private void WriteQuestionDataCells(BowTieCaseFile bowTieCaseFile, Ralnono.XL.XLHelper xlHelper,
                                            Question question, int[] columnWidths) {
            // Counters for the summary columns: the number of answers found, plus the sums of
            // positive and of non-positive values.
            int answerCount = 0;
            float positiveSum = 0f;
            float negativeSum = 0f;

            Cell[] cells = xlHelper.GetNewCells(columnWidths);
            Cell.SetFont(cells, xlHelper.FontTableColumnData);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetBorders(cells, true);

            // Thicker borders set off the three summary columns, matching the header.
            cells[1].BorderWidth = 4;
            cells[2].BorderWidth = 4;
            cells[3].BorderWidth = 4;

            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].Value = question.Text;
            cells[0].BackgroundColor = Color.LightYellow;

            // Fill-out i maps to the same column pair as in the header: answer text at 4 + 2i and
            // its value at 5 + 2i.
            for (int i = 0; i < FillOuts.Count; ++i) {
                FillOut fillOut = FillOuts[i];
                int columnIndex = (2 * i) + 4;

                // The cell starts empty, so a fill-out with no answer to this question leaves a
                // blank.
                cells[columnIndex].Value = String.Empty;
                // Only the first answer that refers to this question is used.
                QuestionAnswer questionAnswer = fillOut.Answers.FirstOrDefault(m => m.Question == question);
                if (questionAnswer != null) {
                    answerCount++;
                    String answerText = question.GetAnswerDisplayText(questionAnswer.AnswerValue);
                    cells[columnIndex].Value = answerText;
                    // A negative index marks an answer with no ordinal position; it gets its text
                    // but no color or value.
                    int index = question.IndexOfOrdinalAnswerValue(questionAnswer.AnswerValue);
                    // Non-empty remarks are attached to the answer cell as a cell comment.
                    if (questionAnswer.Remarks != "")
                        cells[columnIndex].Comments = questionAnswer.Remarks;
                    if (index >= 0)
                    {
                        // The question supplies the color from the ordinal index and the
                        // configured positive and negative colors, and the value cell gets the
                        // same color so the pair matches.
                        cells[columnIndex].BackgroundColor =
                            question.GetAnswerColorValue(index,
                                                         Config.Inst.QnnPositiveColor,
                                                         Config.Inst.QnnNegativeColor);
                        cells[columnIndex + 1].BackgroundColor = cells[columnIndex].BackgroundColor;

                        float f = question.GetPNValueByAnswerValueArrayIndex(index);

                        cells[columnIndex + 1].Value = Math.Round(f, 2);
                        // A value of zero counts toward the negative sum.
                        if (f > 0f)
                            positiveSum += f;
                        else
                            negativeSum += f;
                    }
                }
            }

            // The averages divide by every answer found, including answers without a value. With
            // values 2 and -1 plus one unvalued answer, the count is 3, the negative average -0.33
            // and the positive average 0.67. With no answers the three summary cells stay empty,
            // which also avoids a division by zero.
            if (answerCount > 0) {
                cells[1].Value = answerCount;
                cells[2].Value = Math.Round((double)(negativeSum / answerCount), 2);
                cells[3].Value = Math.Round((double)(positiveSum / answerCount), 2);
            }
            xlHelper.WriteTableRow(cells);

            // RunningCell.Y - 1 addresses the row just written. Its height is autofitted and then
            // held at a minimum of 30.
            SpreadsheetGear.IRange range = xlHelper.GetRange(xlHelper.RunningCell.Y - 1,
                                                             FillOuts.Count,
                                                             xlHelper.RunningCell.Y - 1,
                                                             FillOuts.Count);
            range.Rows.AutoFit();
            if (range.RowHeight < 30)
                range.RowHeight = 30;
        }

        private void WriteFillOutHeaderRows(BowTieCaseFile bowTieCaseFile, Ralnono.XL.XLHelper xlHelper,
                                            int[] columnWidths) {
            Cell[] cells = xlHelper.GetNewCells(columnWidths);
            // The header cells carry the absolute column widths for the sheet.
            for (int i = 0; i < columnWidths.Length; ++i)
                cells[i].AbsoluteXLWidth = columnWidths[i];
            Cell.SetFont(cells, xlHelper.FontTableColumnHeader);
            Cell.SetColors(cells, xlHelper.ColorHeader, Color.LightYellow);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Cell.SetBorders(cells, true);

            cells[0].HorizontalAlign = HorizontalAlignment.Left;
            cells[0].VerticalAlign = VerticalAlignment.Bottom;
            cells[0].Value = bowTieCaseFile.ToTerm(StringTable.GetResourceString(399716));
            cells[1].Value = StringTable.GetResourceString(380014);
            cells[1].VerticalAlign = VerticalAlignment.Bottom;
            cells[1].BorderWidth = 4;
            cells[2].Value = ReportStrings.RptQuestionnaireFillOutsAsFollowUpsWithPNValues_AvgNeg;
            cells[2].VerticalAlign = VerticalAlignment.Bottom;
            cells[2].BorderWidth = 4;
            // The summary headers take the configured negative and positive colors that also tint
            // the answer cells.
            cells[2].BackgroundColor = Config.Inst.QnnNegativeColor;
            cells[3].Value = ReportStrings.RptQuestionnaireFillOutsAsFollowUpsWithPNValues_AvgPos;
            cells[3].VerticalAlign = VerticalAlignment.Bottom;
            cells[3].BorderWidth = 4;
            cells[3].BackgroundColor = Config.Inst.QnnPositiveColor;

            for (int i = 0; i < FillOuts.Count; ++i) {
                int columnIndex = (2 * i) + 4;
                FillOut fillOut = FillOuts[i];

                String text = fillOut.Text;

                // A fill-out with an org unit gets the unit's description appended after a
                // separator string from the string table.
                if (!fillOut.OrgUnit.IsNullValue) {
                    text += StringTable.GetResourceString(17936) + fillOut.OrgUnit.Description;
                }

                cells[columnIndex].Value = text;
                // The inner borders between the answer and value cells are cleared, since the pair
                // is merged into one header cell below.
                cells[columnIndex].BorderRight = false;
                cells[columnIndex + 1].Value = String.Empty;
                cells[columnIndex].BorderLeft = false;
            }

            xlHelper.WriteTableRow(cells);
            // Row index of the header just written, found by the same RunningCell.Y - 1 rule as
            // for the data rows.
            Int32 headerRow = xlHelper.RunningCell.Y - 1;

            // Merges each fill-out's two header cells, stepping by two from column 4 to the last
            // pair.
            for (int columnIndex = 4; columnIndex < columnWidths.Length; columnIndex += 2) {
                SpreadsheetGear.IRange range = xlHelper.GetRange(headerRow,
                                                                 columnIndex,
                                                                 headerRow,
                                                                 columnIndex + 1);
                xlHelper.Merge(range);
            }

            // Row 0 is taken as the header row here, and its height is held at a minimum of 70.
            SpreadsheetGear.IRange rowHeightRange = xlHelper.GetRange(0, 0, 0, 0);
            if (rowHeightRange.RowHeight < 70)
                rowHeightRange.RowHeight = 70;
        }
    }

}
