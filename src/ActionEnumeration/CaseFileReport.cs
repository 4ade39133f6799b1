using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using static Tordaza.BowTieXP.Data.BowTieCaseFile;


namespace ActionEnumeration
{
    public sealed class CaseFileReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Private fields
        List<Hazard> _Hazards;
        #endregion

        #region Private methods
        private CaseFileReport() : this(CreateEmptyCaseFile()) { }
        #endregion

        #region Constructors
        public CaseFileReport(BowTieCaseFile Case) : base(Case) { }
        #endregion

        #region Public properties
        #region Implement IHasTreeViewFilterTopLevelCriteria interface
        public List<Hazard> Hazards { get => _Hazards; set => _Hazards = value; }
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit TvwFilterCrit = new TreeViewFilterTopLevelCrit();
                // The tree view filter requires both the bow-tie group container and the audit
                // container.
                TvwFilterCrit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(AuditContainer) };
                return TvwFilterCrit;
            }
        }
        #endregion

        #region Overrides
        public override string Title => ReportStrings.RptQuestionQuestionsLinkedToHazards_QuestionMLinkedToSpecific;
        public override string Category => StringTable.GetResourceString(390764);
        public override string Description => ReportStrings.RptQuestionQuestionsLinkedToHazards_QuestionMLinkedToSpecific;
        public override LicenseEnum[] RequiredLicenses
        {
            get
            {
                // This is a single array element holding the three values joined by bitwise OR,
                // not three separate elements.
                return new LicenseEnum[] { LicenseEnum.BowTieXP | LicenseEnum.IncidentXP | LicenseEnum.Audit };
            }
        }
        public override string ReportName => StringTable.GetResourceString(403436);
        #endregion
        #endregion

        #region Public methods
        #region Overrides
        public override void GenerateReport() { WriteReport(CaseContext, CaseFileTitle); }

        /// <summary>
        /// Executes the questions linked to hazards report.
        /// </summary>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="CaseFileTitle">The desired title for the case file.</param>
        public void WriteReport(BowTieCaseFile c, string CaseFileTitle)
        {
            // A null or empty selection is replaced by every hazard in the case file. The field
            // keeps that list, so later runs on this instance reuse it instead of the
            // preselection.
            if ((_Hazards == null) || (_Hazards.Count == 0))
                _Hazards = c.BowTieGroupContainer.GetAllContainedOfType<Hazard>().ToList();

            string SubTitle = c.ToTerm(Title);

            DocxHelper Docx = DocxHelperFactory.CreateDocxHelper();
            string TempFileName = GenerateOutputFileName() + Docx.FileExtension;
            Docx.CaseFileName = CaseFileTitle;
            Docx.SubTitle = SubTitle;
            Docx.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(Docx, false);

            bool FirstIteration = true;
            foreach (Hazard h in _Hazards)
            {
                var Questions = GetHazardQuestions(h);
                if (Questions.Count > 0)
                {
                    // A hazard with no linked questions writes nothing and gets no page. Each
                    // written hazard after the first starts on a new page, so the document never
                    // opens with a blank page.
                    if (FirstIteration) FirstIteration = false; else Docx.NewPage();
                    RenderHazardQuestions(Docx, c, Questions, h);
                }
            }

            // The document is saved to the temporary file before ShowReport opens that file.
            Docx.SaveDocument(TempFileName);
            FinishReport(TempFileName);
        }

        /// <summary>
        /// Renders all hazard questions such that question (parent) and 
        /// linked barrier activity (child) relationship is represented.
        /// </summary>
        /// <param name="Docx">A valid, non-null reference to the target DocxHelper object.</param>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="AllQuestionsLinkedToBarriers">A list of all questions linked to barriers.</param>
        /// <param name="Haz">A valid, non-null reference to a Hazard object.</param>
        /// <returns>True if the list of questions is not empty; otherwise, false.</returns>
        bool RenderHazardQuestions(DocxHelper Docx, BowTieCaseFile c, List<HazardQuestionEntry> AllQuestionsLinkedToBarriers, Hazard Haz)
        {
            Docx.SetFont(Docx.FontHeader2);
            Docx.Write(Haz.Text);

            foreach (var AuditInQuestion in c.Audits.Audits)
            {
                // Reset for each audit, so each audit heading is written once, just before that
                // audit's first matching question at any depth. An audit with no matches gets no
                // heading.
                bool HazardQuestionsProcessed = false;
                foreach (var Question in AuditInQuestion.Questions)
                {
                    RenderQuestion(Docx, c, AllQuestionsLinkedToBarriers, AuditInQuestion, Question, ref HazardQuestionsProcessed);
                }
                // Written after every audit, including audits that wrote nothing for this hazard.
                Docx.NewLine();
            }

            return AllQuestionsLinkedToBarriers.Count > 0;
        }

        /// <summary>
        /// Renders a question and any subquestions linked to hazards, if the 
        /// question or any of its subquestions are applicable (i.e., found in 
        /// the incoming list of questions), where the question need not 
        /// be a top-level question in the audit.
        /// </summary>
        /// <param name="Docx">A valid, non-null reference to the target DocxHelper object.</param>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="AllQuestionsLinkedToBarriers">A list of all questions linked to barriers.</param>
        /// <param name="A">A valid, non-null reference to an Audit object.</param>
        /// <param name="Q">A valid, non-null reference to a Question object.</param>
        /// <param name="HazardQuestionsProcessed">True if questions have already been processed; otherwise, false.</param>
        void RenderQuestion(DocxHelper Docx, BowTieCaseFile c, List<HazardQuestionEntry> AllQuestionsLinkedToBarriers, Audit A, Question Q, ref bool HazardQuestionsProcessed)
        {
            // Uses == on Question. At most one entry can match, because AccumulateQuestion keeps a
            // single entry per question.
            HazardQuestionEntry BarrierQuestionToRender = AllQuestionsLinkedToBarriers.Where(e => e.Question == Q).FirstOrDefault();
            if (BarrierQuestionToRender != null)
            {
                if (!HazardQuestionsProcessed)
                {
                    RenderAudit(Docx, c, A);
                    HazardQuestionsProcessed = true;
                }
                RenderQuestion(Docx, c, A, BarrierQuestionToRender);
            }
            // Recurses into subquestions whether or not the parent matched, so a matching
            // subquestion is written even when its parent is not. The order is depth-first, parent
            // before children.
            foreach (var SubQuestion in Q.Questions)
                RenderQuestion(Docx, c, AllQuestionsLinkedToBarriers, A, SubQuestion, ref HazardQuestionsProcessed);
        }

        /// <summary>
        /// Renders a question.
        /// </summary>
        /// <param name="Docx">A valid, non-null reference to the target DocxHelper object.</param>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="A">A valid, non-null reference to a Audit object.</param>
        /// <param name="Q">A valid, non-null reference to a Question object.</param>
        void RenderQuestion(DocxHelper Docx, BowTieCaseFile c, Audit A, HazardQuestionEntry Q)
        {
            Cell[] Cells = Docx.GetNewCells(100);
            Question QuestionText = Q.Question;
            Cells[0].Font = Docx.FontTableColumnHeader;
            Cells[0].Value = QuestionText.Text;
            Cell.SetCellPadding(Cells, 0, 100, 0, 0);
            Docx.WriteTableRow(Cells);

            foreach (var LinkedBarrier in Q.BarrierActivities)
                RenderBarrierActivity(Docx, c, A, Q.Question, LinkedBarrier);
        }

        /// <summary>
        /// Renders a barrier and activity.
        /// </summary>
        /// <param name="Docx">A valid, non-null reference to the target DocxHelper object.</param>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="A">A valid, non-null reference to a Audit object.</param>
        /// <param name="Question">A valid, non-null reference to a Question object.</param>
        /// <param name="Barrier">A valid, non-null reference to a BarrierActivityEntry object.</param>
        void RenderBarrierActivity(DocxHelper Docx, BowTieCaseFile c, Audit A, Question Question, BarrierActivityEntry Barrier)
        {
            // The first cell is left empty and only the second gets text. This indents the barrier
            // line under its question.
            Cell[] Cells = Docx.GetNewCells(5, 95);
            string BarrierAndActivityText = Barrier.BowTieControl.Text;
            // Without an activity the row shows only the barrier text. With one it reads, for
            // barrier "B" and activity "X", "B - " + abbreviated type + ": X ", ending in a space.
            if (Barrier.Activity != null)
                BarrierAndActivityText += " - "
                    + Barrier.Activity.GetAbbreviatedTypeDescription()
                    + ": "
                    + Barrier.Activity.Text
                    + " ";
            Cells[1].Value = BarrierAndActivityText;
            Docx.WriteTableRow(Cells);
        }

        /// <summary>
        /// Renders audit information.
        /// </summary>
        /// <param name="Docx">A valid, non-null reference to the target DocxHelper object.</param>
        /// <param name="c">A valid, non-null reference to a BowTieCaseFile object.</param>
        /// <param name="A">A valid, non-null reference to an Audit object.</param>
        void RenderAudit(DocxHelper Docx, BowTieCaseFile c, Audit A)
        {
            Docx.NewLine();
            Docx.SetFont(Docx.FontHeader3);
            Docx.Write(A.Text);
        }

        /// <summary>
        /// Returns a list of questions linked to barriers. Each question in
        /// the list has one or more barrier-activities linked to it.
        /// </summary>
        /// <param name="Haz">A valid, non-null reference to a Hazard object.</param>
        /// <returns>A collection of questions linked to barriers.</returns>
        List<HazardQuestionEntry> GetHazardQuestions(Hazard Haz)
        {
            List<HazardQuestionEntry> BarrierQuestions = new List<HazardQuestionEntry>();
            // Hazards are collected in the order the controls and questions are found, and that
            // order sets the order of each entry's barrier rows.
            foreach (BowTieControl Control in Haz.GetAllContainedOfType<BowTieControl>())
            {
                foreach (Question ControlQuestion in Control.Questions)
                {
                    AccumulateQuestion(BarrierQuestions, Control, null, ControlQuestion);
                }
                foreach (Activity Act in Control.Activities)
                {
                    foreach (Question ActivityQuestion in Act.Questions)
                        AccumulateQuestion(BarrierQuestions, Control, Act, ActivityQuestion);
                }
            }
            return BarrierQuestions;
        }

        /// <summary>
        /// Accumulates the question into the list of barrier questions. Each
        /// question in the list has one or more barrier-activities linked to 
        /// it.
        /// </summary>
        /// <param name="BarrierQuestions">A valid, non-null reference to a List collection of HazardQuestionEntry objects.</param>
        /// <param name="Control">A valid, non-null reference to a Barrier object.</param>
        /// <param name="Act">An activity.</param>
        /// <param name="QuestionLinkedToControl">A valid, non-null reference to the question linked to the control.</param>
        void AccumulateQuestion(List<HazardQuestionEntry> BarrierQuestions, BowTieControl Control, Activity Act, Question QuestionLinkedToControl)
        {
            // Keeps one entry per question. A question reached through several barriers or
            // activities gathers all of its pairs on that entry, in the order found. Identical
            // pairs are not merged.
            var Q = BarrierQuestions.Where(e => e.Question == QuestionLinkedToControl).FirstOrDefault();
            if (Q == null)
            {
                Q = new HazardQuestionEntry() { Question = QuestionLinkedToControl };
                BarrierQuestions.Add(Q);
            }
            BarrierActivityEntry BarrierActivityPair = new BarrierActivityEntry()
            {
                BowTieControl = Control,
                Activity = Act
            };
            Q.BarrierActivities.Add(BarrierActivityPair);
        }
        #endregion
        #endregion

        #region Nested types
        /// <summary>
        /// Holds one question and every barrier/activity pair through which it is linked to the
        /// hazard. The list is created empty and is only appended to.
        /// </summary>
        private sealed class HazardQuestionEntry
        {
            public Question Question { get; set; }
            public List<BarrierActivityEntry> BarrierActivities { get; } = new List<BarrierActivityEntry>();
        }

        /// <summary>
        /// Activity is null when the question is linked to the barrier itself.
        /// </summary>
        private sealed class BarrierActivityEntry
        {
            public BowTieControl BowTieControl { get; set; }
            public Activity Activity { get; set; }
        }
        #endregion
    }
}
