/*
 * Builds a Word document of questionnaire results for a case file's audits. GenerateReport hands
 * off to WriteReport, which settles which questionnaires and fill-outs count and writes the title
 * block. It then walks the audits and calls WriteQuestionnaire for each selected questionnaire.
 * Each section has a fill-out table, an overview table with one answer-profile bar per question,
 * and a detail table per question with its remarks. The two selection lists are shared state:
 * WriteReport may fill them in, and later runs reuse whatever they then hold. GetColumnWidths
 * computes one width array per question, and the header and count rows of that question's table
 * both use it.
 */
using Ralnono;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace BowTieReports
{
    public sealed class QuestionnaireResultsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Questionnaires to report on. Null means no explicit choice, and WriteReport then derives
        /// it from the fill-outs or from every audit.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Questionnaire> selectedQuestionnaires;

		/// <summary>
		/// Fill-outs whose answers feed the counts. Null is read by WriteQuestionnaire as "every
		/// fill-out of the questionnaire".
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Collections.Generic.List<Tordaza.BowTieXP.Data.FillOut> selectedFillOuts;
        private QuestionnaireResultsReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        public QuestionnaireResultsReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }
        /// <summary>
        /// One 18-point font per report instance, handed to every profile bar that
        /// CreateProfileImage builds.
        /// </summary>
        private readonly System.Drawing.Font noDataFont = new System.Drawing.Font(new System.Drawing.FontFamily(StringTable.GetResourceString(288877)), 18f);
        private void Regenerate()
        {
            GenerateReport();
        }
        public override string Title
        {
            get
            {
                return ReportStrings.RptQuestionnaires_QuestionnaireSResults;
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
        /// <summary>
        /// The array holds one element, the bitwise OR of three flags, rather than three separate
        /// entries.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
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
                return StringTable.GetResourceString(403822);
            }
        }
        public List<Tordaza.BowTieXP.Data.Questionnaire> SelectedQuestionnaires
        {
            get
            {
                return selectedQuestionnaires;
            }
            set
            {
                selectedQuestionnaires = value;
            }
        }
        public List<Tordaza.BowTieXP.Data.FillOut> SelectedFillOuts
        {
            get
            {
                return selectedFillOuts;
            }
            set
            {
                selectedFillOuts = value;
            }
        }
		public override void GenerateReport()
		{
			WriteReport(CaseContext, CaseFileTitle);
		}
		/// <summary>
		/// Builds a fresh criteria object on each read, requiring the AuditContainer type.
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit{get{TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
                               criteria.Required = new System.Type[]{typeof(AuditContainer)};
                               return criteria;}}
		private void WriteReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseFileTitle)
		{
			Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			// The output name comes from the base helper, with the DOCX helper's own extension
			// appended.
			string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
			docx.CaseFileName = caseFileTitle;
			docx.SubTitle = (caseFile.ToTerm(this.Title));
			docx.SetFontBaseProperties(9f);
			DocxHelperFactory.InitializeDocument(docx, true);
			docx.SetFont(docx.FontHeader1);
			docx.Write(docx.SubTitle);
			docx.NewLine();
			docx.SetFont(docx.FontSubTitle);
			docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
			docx.NewLine();
			// With no selection at all, everything is selected: every questionnaire of every audit
			// plus all of their fill-outs. Both lists stay set afterwards, so a second
			// GenerateReport reuses this result.
			if (this.SelectedQuestionnaires == null && this.SelectedFillOuts == null)
			{
				this.SelectedFillOuts = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.FillOut>();
				this.SelectedQuestionnaires = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Questionnaire>();
				foreach (var audit in caseFile.Audits.Audits)
				{
					this.SelectedQuestionnaires.AddRange(audit.Questionnaires);
					foreach (var questionnaire in audit.Questionnaires)
					{
						foreach (var fillOut in questionnaire.FillOuts)
							this.SelectedFillOuts.Add(fillOut);
					}
				}
			}
			else
			{
				// With only fill-outs chosen, the questionnaires are derived from them, so the
				// loop below never sees a null questionnaire list. If questionnaires are chosen
				// and fill-outs are null, the fill-outs stay null and each questionnaire counts
				// all of its own.
				if (this.SelectedQuestionnaires == null && this.SelectedFillOuts != null)
				{
					this.SelectedQuestionnaires = BowTieReportSectionBase.GetQuestionnairesOfFillOuts(this.SelectedFillOuts);
				}
			}
			// The first written questionnaire follows the title on the same page, and every later
			// one starts a new page. The flag flips only when something is actually written, so
			// unselected questionnaires never cause an empty page.
			bool newPage = false;
			// Output follows the audit and questionnaire order of the case file, not the order of
			// the selection list. A selected questionnaire that sits in no audit is never written.
			foreach (var audit in caseFile.Audits.Audits)
			{
				foreach (var questionnaire in audit.Questionnaires)
				{
					if (this.SelectedQuestionnaires.Contains(questionnaire))
					{
						WriteQuestionnaire(caseFile, docx, questionnaire, newPage);
						newPage = true;
					}
				}
			}
			// The document is saved before FinishReport is handed the same file name.
			docx.SaveDocument(fileName);
			BowTieReportSectionBase.FinishReport(fileName);
		}
		private void WriteQuestionnaire(Tordaza.BowTieXP.Data.BowTieCaseFile   caseFile, Ralnono.OpenXml.Docx.DocxHelper     docx, Tordaza.BowTieXP.Data.Questionnaire questionnaire, bool newPage)
		{
			if (newPage)
			{
				docx.NewPage();
			}
			// Only fill-outs that are both selected and belong to this questionnaire feed the
			// counts, kept in the questionnaire's own order. With only questionnaires given, all
			// of this questionnaire's fill-outs do.
			System.Collections.Generic.List<Tordaza.BowTieXP.Data.FillOut> fillOuts = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.FillOut>();
			foreach (var fillOut in questionnaire.FillOuts)
			{
				if (this.SelectedFillOuts == null || this.SelectedFillOuts.Contains(fillOut))
				{
					fillOuts.Add(fillOut);
				}
			}
			docx.SetFont(docx.FontHeader1);
			// Trim applies only to the code, separator and description joined together, not to the
			// translated label in front of them.
			docx.Write((caseFile.ToTerm(StringTable.GetResourceString(390888)) + (questionnaire.Code + StringTable.GetResourceString(3451) + questionnaire.Description).Trim()));
			docx.SetFont(docx.FontNormal);
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]
			{100});
			// The type line appears only when a type is set, and the long description only when it
			// is not an empty string.
			if (!questionnaire.Type.IsNullValue)
			{
				docx.NewLine();
				docx.Write(questionnaire.Type.Description);
			}
			if (questionnaire.LongDescription != "")
			{
				docx.NewLine();
				docx.Write(questionnaire.LongDescription);
			}
			WriteFillOuts(caseFile, docx, fillOuts);
			// This list holds the printable questions, while the profiles below are built from
			// every entry of Questions. The overview and details later skip any profile whose
			// question is missing here.
			List<Tordaza.BowTieXP.Data.Question> questions = questionnaire.QuestionsAsEnumerable().ToList();
			System.Collections.Generic.List<Tordaza.BowTieXP.Data.QuestionAnswerProfileData> profiles = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.QuestionAnswerProfileData>();
			foreach (var question in questionnaire.Questions)
			{
				// Each profile is computed over the filtered fill-outs from above, so N and the
				// answer counts reflect only the selected fill-outs.
				profiles.Add(new Tordaza.BowTieXP.Data.QuestionAnswerProfileData(fillOuts, question, false));
			}
			docx.NewLine();
			docx.SetFont(docx.FontHeader2);
			docx.Write(ReportStrings.RptQuestionnaires_Overview);
			// The overview heading is always written, but the table only when there are at least
			// two printable questions. With one question, the details section is what shows it.
			if (questions.Count > 1)
				WriteQuestionOverview(docx, caseFile, questionnaire, questions, profiles, false);
			WriteQuestionDetails(docx, caseFile, questionnaire, profiles);
		}
		private void WriteQuestionOverview(Ralnono.OpenXml.Docx.DocxHelper     docx, Tordaza.BowTieXP.Data.BowTieCaseFile   caseFile, Tordaza.BowTieXP.Data.Questionnaire questionnaire, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Question> questions, System.Collections.Generic.List<Tordaza.BowTieXP.Data.QuestionAnswerProfileData> profiles, bool   writeBanner)
		{
			if (writeBanner)
				WriteBannerRow(docx, caseFile, caseFile.ToTerm(ReportStrings.RptQuestionnaireFilledOutFillOuts_GenericQuestionM));
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]
			{70, 10, 20});
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			Ralnono.Reporting.Cell.SetCellPadding(cells, 40);
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.LightYellow);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
			cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
			cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.White);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnData);
			// One row per printable question, in the order of the profiles, which is the order of
			// Questions.
			foreach (var profile in profiles)
			{
				//XP-5679 - Unprintable questions showing in reports.
				if (!(questions.Contains(profile.Question)))
					continue;
				cells[0].Value = profile.Question.Text;
				cells[1].Value = "";
				// The count cell stays blank when a question has no responses. Otherwise it shows
				// a prefix followed by N, e.g. N = 12 gives the prefix then "12".
				if (profile.N > 0)
					cells[1].Value = (StringTable.GetResourceString(380096) + profile.N.ToString());
				cells[2].Value = CreateProfileImage(profile, null);
				cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
				cells[1].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Top;
				docx.WriteTableRow(cells);
			}
			docx.NewLine();
		}
		/// <summary>
		/// Each call builds a new bar with the configured positive and negative colours, a 24-unit
		/// bar height and the shared no-data font. It renders the bar into a 500 by 28 image that
		/// becomes the cell value.
		/// </summary>
		private System.Drawing.Image CreateProfileImage(Tordaza.BowTieXP.Data.QuestionAnswerProfileData profile, Tordaza.BowTieXP.Data.Entity entity)
		{
			AnswerProfileBar bar = new AnswerProfileBar(Tordaza.BowTieXP.Config.Inst.QnnPositiveColor, Tordaza.BowTieXP.Config.Inst.QnnNegativeColor);
			bar.BarHeight = 24;
			bar.FontNoData = noDataFont;
			bar.SetProfileData(profile);
			return bar.RenderToImage(new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(500f, 28f)));
		}
		/// <summary>
		/// Writes one full-width row in white text on green using the column-header font.
		/// </summary>
		private void WriteBannerRow(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string   text)
		{
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]
			{100});
			Ralnono.Reporting.Cell.SetColors(cells, Color.White, Color.Green);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
			cells[0].Value = text;
			docx.WriteTableRow(cells);
		}
		private void WriteFillOuts(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Ralnono.OpenXml.Docx.DocxHelper docx, System.Collections.Generic.List<Tordaza.BowTieXP.Data.FillOut> fillOuts)
		{
			docx.SetFont(docx.FontHeader2);
			docx.NewLine();
			// The heading text is formatted with the fill-out count and a word chosen by that
			// count: one resource for exactly 1, another for 0 or more than 1.
			string heading = caseFile.ToTerm(string.Format(StringTable.GetResourceString(403863), fillOuts.Count, (fillOuts.Count == 1 ? StringTable.GetResourceString(290184) : StringTable.GetResourceString(290181))));
			docx.Write(heading);
			// Four columns summing to 100: date, description, long description and org unit. An
			// empty list still produces this header row.
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]
			{15, 35, 35, 15});
			Ralnono.Reporting.Cell.SetCellPadding(cells, 40);
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.LightYellow);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			cells[0].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
			cells[0].Value = (caseFile.ToTerm(StringTable.GetResourceString(403898)));
			cells[1].Value = (caseFile.ToTerm(StringTable.GetResourceString(403931)));
			cells[2].Value = (caseFile.ToTerm(StringTable.GetResourceString(403978)));
			cells[3].Value = (caseFile.ToTerm(StringTable.GetResourceString(380017)));
			docx.WriteTableRow(cells);
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.White);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontNormal);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			foreach (var fillOut in fillOuts)
			{
				string   date = "";
				// DateTime.MinValue is treated as "no date" and leaves the cell blank instead of
				// printing the minimum date.
				if (fillOut.Date != System.DateTime.MinValue)
				{
					date = fillOut.Date.ToShortDateString();
				}
				cells[0].Value = (date);
				cells[1].Value = (fillOut.Description);
				cells[2].Value = (fillOut.LongDescription);
				// The org unit cell stays blank when no unit is set, and its description is shown
				// otherwise.
				cells[3].Value = (fillOut.OrgUnit.IsNullValue ? "" : fillOut.OrgUnit.Description);
				docx.WriteTableRow(cells);
			}
			docx.NewLine();
		}
		private void WriteQuestionDetails(Ralnono.OpenXml.Docx.DocxHelper     docx, Tordaza.BowTieXP.Data.BowTieCaseFile   caseFile, Tordaza.BowTieXP.Data.Questionnaire questionnaire, System.Collections.Generic.List<Tordaza.BowTieXP.Data.QuestionAnswerProfileData> profiles)
		{
			// With no profiles, nothing is written, not even the section heading.
			if (profiles.Count == 0)
				return;
			docx.SetFont(docx.FontHeader2);
			docx.NewLine();
			docx.Write(caseFile.ToTerm(ReportStrings.Rptquestionnaireresults_QuestionSDetailsSection) + StringTable.GetResourceString(33685) + caseFile.ToTerm(StringTable.GetResourceString(338649)) + StringTable.GetResourceString(3451) + questionnaire.Text);
			List<Tordaza.BowTieXP.Data.Question> questions = questionnaire.QuestionsAsEnumerable().ToList();
			foreach (var profile in profiles)
			{
				Tordaza.BowTieXP.Data.Question question = profile.Question;
				// With an empty printable list no question qualifies. The heading above has then
				// already been written, with no tables under it.
				if (questions.Count > 0 ? questions.Contains(question) : false)
				{
					WriteQuestionDetail(docx, caseFile, questionnaire, profile);
				}
			}
		}
		private void WriteQuestionDetail(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Questionnaire questionnaire, Tordaza.BowTieXP.Data.QuestionAnswerProfileData profile)
		{
			Tordaza.BowTieXP.Data.Question question = profile.Question;
			string[] answerValues = question.OrdinalAnswerValuesArray;
			int answerCount = answerValues.Length;
			// Questions without ordinal answers get no table, and neither do questions whose
			// answer count leaves no usable width (GetColumnWidths returns null).
			if (answerCount == 0)
				return;
			int[] columnWidths = GetColumnWidths(question);
			if (columnWidths == null) return;
			// Both header rows are written before the count row, and WriteAnswerCountRow itself
			// appends the remarks. A blank line then closes the question.
			WriteAnswerHeaderRows(docx, caseFile, question, columnWidths);
			WriteAnswerCountRow(docx, caseFile, profile, columnWidths);
			docx.NewLine();
		}
		private int[] GetColumnWidths(Tordaza.BowTieXP.Data.Question question)
		{
			string[] answerValues = question.OrdinalAnswerValuesArray;
			int answerCount = answerValues.Length;
			if (answerCount == 0)
				return null;
			int negativeWidth = 4;
			int positiveWidth = 4;
			int countWidth = 4;
			int minQuestionWidth = 33;
			// Layout is question text, one column per answer, then three 4-wide statistic columns.
			// The widths always add up to 100 when an array is returned.
			int columnCount = 4 + answerCount;
			int[] widths = new int[columnCount];
			widths[columnCount - 1] = countWidth;
			widths[columnCount - 2] = negativeWidth;
			widths[columnCount - 3] = positiveWidth;
			int statsWidth = negativeWidth + countWidth + positiveWidth;
			// 100 - 33 - 12 leaves 55 for all answer columns together.
			int availableWidth = 100 - minQuestionWidth - statsWidth;
			int answerWidth = 9;
			int answersWidth = answerWidth * answerCount;
			// Each answer column starts 9 wide and shrinks by one until all of them fit into 55.
			// For 5 answers, 9 * 5 = 45 fits at once. For 7 answers the steps are 63, then 56,
			// then 49, so each answer column is 7 wide. The loop always ends, because at width 0
			// the total is 0.
			while (answersWidth > availableWidth)
			{
				answerWidth--;
				answersWidth = answerWidth * answerCount;
			}
			// A width under 3 is rejected, so at most 18 answers fit (3 * 18 = 54). For 19 answers
			// the loop stops at 2 * 19 = 38 and the method returns null.
			if (answerWidth < 3)
				return null;
			// The question column takes whatever remains and is at least 33 wide. For 7 answers it
			// is 100 - 12 - 49 = 39.
			int questionWidth = 100 - statsWidth - answersWidth;
			widths[0] = questionWidth;
			for (int i = 0; i < answerCount; i++)
				widths[i + 1] = answerWidth;
			return widths;
		}
		private void WriteAnswerHeaderRows(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Question question, int[] columnWidths)
		{
			string[] answerValues = question.OrdinalAnswerValuesArray;
			int answerCount = answerValues.Length;
			// The first, borderless row carries the question text and one cell per answer. Each
			// answer cell gets the answer's colour from the configured positive and negative
			// colours and its formatted PN value. The statistic cells stay empty.
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
			cells[0].Font = docx.FontTableColumnHeader;
			cells[0].Value = question.Text;
			Ralnono.Reporting.Cell.SetBorders(cells, false);
			for (int i = 0; i < answerCount; i++)
			{
				cells[i + 1].Font = docx.FontSmall;
				cells[i + 1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
				cells[i + 1].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
				cells[i + 1].BackgroundColor = question.GetAnswerColorValue(i, Tordaza.BowTieXP.Config.Inst.QnnPositiveColor, Tordaza.BowTieXP.Config.Inst.QnnNegativeColor);
				cells[i + 1].Value = string.Format(StringTable.GetResourceString(338634), question.GetPNValueByAnswerValueArrayIndex(i));
			}
			docx.WriteTableRow(cells);
			// The second row is bordered and light yellow. It holds the answer labels and a label
			// for each of the last three columns, with the question cell left blank.
			cells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			Ralnono.Reporting.Cell.SetCellPadding(cells, 40);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontSmallBold);
			Ralnono.Reporting.Cell.SetHorizontalAlign(cells, Ralnono.Reporting.HorizontalAlignment.Center);
			Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Middle);
			for (int i = 0; i < answerCount; i++)
			{
				cells[i + 1].Value = answerValues[i];
			}
			cells[columnWidths.Length - 1].Value = (StringTable.GetResourceString(380014));
			cells[columnWidths.Length - 2].Value = (StringTable.GetResourceString(404033));
			cells[columnWidths.Length - 3].Value = (StringTable.GetResourceString(2201));
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.LightYellow);
			docx.WriteTableRow(cells);
		}
		private void WriteAnswerCountRow(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.QuestionAnswerProfileData profile, int[] columnWidths)
		{
			string[] answerValues = profile.Question.OrdinalAnswerValuesArray;
			// The cells line up with the header rows because they use the same width array. The
			// response count goes in the last column, the positive value second to last, the
			// negative value third to last, and answer i in column i + 1.
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetCellPadding(cells, 40);
			Ralnono.Reporting.Cell.SetHorizontalAlign(cells, Ralnono.Reporting.HorizontalAlignment.Center);
			Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Middle);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontSmall);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			cells[0].Font = docx.FontNormal;
			cells[0].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Left;
			string label = "";
			int responseCount = profile.N;
			float   positiveValue = profile.PnBarGraphPositiveValue;
			float   negativeValue = profile.PnBarGraphNegativeValue;
			// With no responses the row is written with every cell blank. Zero positive or
			// negative values and zero answer counts also stay blank rather than showing 0.
			if (responseCount > 0)
			{
				cells[columnWidths.Length - 1].Value = (responseCount);
				if (!(positiveValue == 0))
					cells[columnWidths.Length - 2].Value = string.Format(StringTable.GetResourceString(338634), positiveValue);
				if (!(negativeValue == 0))
					cells[columnWidths.Length - 3].Value = string.Format(StringTable.GetResourceString(338634), negativeValue);
				for (int i = 0; i < answerValues.Length; i++)
				{
					int answerTotal = profile.AnswerCounts[i];
					if (answerTotal > 0)
						cells[i + 1].Value = (profile.AnswerCounts[i]);
				}
			}
			// The label is never set above, so the question column of this row is always blank.
			cells[0].Value = label;
			docx.WriteTableRow(cells);
			// Remarks for the question follow directly below its count row.
			WriteRemarks(docx, caseFile, profile);
		}
		private void WriteRemarks(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.QuestionAnswerProfileData profile)
		{
			// Nothing is written for a null profile or one without remarks, so no label row or
			// trailing blank line appears in those cases.
			if (profile == null)
				return;
			if (!profile.HasRemarks())
				return;
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]
			{100});
			cells[0].Font = docx.FontNormalItalic;
			cells[0].Value = (caseFile.ToTerm(StringTable.GetResourceString(404036)));
			docx.WriteTableRow(cells);
			// The remarks are grouped by answer position, and the loop reads one group for each
			// ordinal answer value. Answers with an empty group get no row.
			System.Collections.Generic.List<string>[] remarksPerAnswer = profile.GetRemarksPerAnswer();
			for (int i = 0; i < profile.Question.OrdinalAnswerValuesArray.Length; i++)
			{
				System.Collections.Generic.List<string> remarks = remarksPerAnswer[i];
				string   answerValue = profile.Question.OrdinalAnswerValuesArray[i];
				if (remarks.Count > 0)
				{
					Ralnono.Reporting.Cell[] remarkCells = docx.GetNewCells(new int[]
					{15, 85});
					Ralnono.Reporting.Cell.SetBorders(remarkCells, true);
					remarkCells[0].Value = (answerValue);
					System.Text.StringBuilder remarkText = new System.Text.StringBuilder("");
					// The remarks are joined into one cell, each with a fixed prefix and separated
					// from the one before by a separator resource. The separator is added only
					// from the second remark on.
					foreach (var remark in remarks)
					{
						if (remarkText.Length > 0)
							remarkText.Append(StringTable.GetResourceString(5159));
						remarkText.Append(StringTable.GetResourceString(387048) + remark);
					}
					remarkCells[1].Value = (remarkText.ToString());
					docx.WriteTableRow(remarkCells);
				}
			}
			docx.NewLine();
		}
	}}
