using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Combines together all questions, rollup as sums, in this question profile and create aggregated profile for this question.
    /// </summary>
    public class AggregatedQuestionAnswerProfileData : IQuestionAnswerProfileData
    {
        List<IQuestionAnswerProfileData> _profileChildren = new List<IQuestionAnswerProfileData>();

        /// <summary>
        /// Sum symbol character.
        /// </summary>
        public const char Sigma = 'Ʃ';

        /// <summary>
        /// Definition from BowTie question structure
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Entity _question;
        /// <summary>
        /// Keep track of remarks by sheet name.
        /// Remarks are stored with sheet name just in case the same questionnaire template is used in
        /// in more than one case for comparison
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Dictionary<string, List<QuestionAnswer>> _remarks;

        /// <summary>
        /// Keep track of entered answers to question by sheet name.
        /// QuestionAnswers are stored with sheet name just in case the same questionnaire template is used in
        /// in more than one case for comparison
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly List<QuestionAnswer> _answers;

        /// <summary>
        /// Number returned when considering all completed answers for the question.
        /// This number should be &gt;= 0.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _n;

        /// <summary>
        /// Mean score of PnBarGraph when considering all the completed answers for this question.
        /// This acts as a central value indicating where along the way the questionnaire authors are
        /// who entered them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _pnposmean;

        /// <summary>
        /// Mean score of PnBarGraph when considering all the completed answers for this question.
        /// This acts as a central value indicating where along the Down scale the questionnaire authors are
        /// who entered them.
        /// This value should be &lt; 0f and &gt;= -1f
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _pnnegmean;

        /// <summary>
        /// Create an profile in which the QuestionAnswer vlaues are sums of all child profile values
        /// </summary>
        public AggregatedQuestionAnswerProfileData(IEnumerable<FillOut> fillouts, Question question, Dictionary<Question, IQuestionAnswerProfileData> alreadyCalculatedCache = null)
        {
            _question = question;
            _answers = new List<QuestionAnswer>();
            _remarks = new Dictionary<string, List<QuestionAnswer>>();
            // Both constructors zero the totals before rolling up because rollUpAggregates only
            // overwrites them when the children report at least one response. With no responses
            // the profile keeps a count of 0 and both means at 0.
            N = 0;
            PnBarGraphPositiveValue = 0f;
            PnBarGraphNegativeValue = 0f;

            _profileChildren = new List<IQuestionAnswerProfileData>();

            // A question that does not show aggregated results gets no children here, so its
            // profile stays empty with zero counts.
            if (question.ShowAggregatedResults)
            {
                foreach (Question q in Question.Questions)
                {
                    // The cache is passed down the whole recursion, so a question reached through
                    // several parents is profiled once and the same profile object is added to
                    // each parent. Without a cache every occurrence is computed again.
                    if(alreadyCalculatedCache != null && alreadyCalculatedCache.ContainsKey(q))
                    {
                        _profileChildren.Add(alreadyCalculatedCache[q]);
                    }
                    else if(q.ShowAggregatedResults == false)
                    {
                        // Non-aggregated questions get a plain profile. Aggregated ones recurse
                        // with the same cache so their own sub-questions are reused too.
                        QuestionAnswerProfileData qpd = new QuestionAnswerProfileData(fillouts, q, false);
                        _profileChildren.Add(qpd);
                        if(alreadyCalculatedCache != null) alreadyCalculatedCache[q] = qpd;
                    }
                    else
                    {
                        AggregatedQuestionAnswerProfileData qpd = new AggregatedQuestionAnswerProfileData(fillouts, q, alreadyCalculatedCache);
                        _profileChildren.Add(qpd);
                        if(alreadyCalculatedCache != null) alreadyCalculatedCache[q] = qpd;
                    }
                }
            }

            rollUpAggregates();
        }


        /// <summary>
        /// Create an profile in which the QuestionAnswer vlaues are sums of all child profile values
        /// </summary>
        public AggregatedQuestionAnswerProfileData(List<IQuestionAnswerProfileData> data, Entity central)
        {
            _question = central;
            _answers = new List<QuestionAnswer>();
            _remarks = new Dictionary<string, List<QuestionAnswer>>();
            N = 0;
            PnBarGraphPositiveValue = 0f;
            PnBarGraphNegativeValue = 0f;

            _profileChildren = new List<IQuestionAnswerProfileData>();

            // The given profiles are taken as they are and no question structure is walked. The
            // central entity need not be a Question, in which case the Question property returns
            // null.
            _profileChildren.AddRange(data);

            rollUpAggregates();
        }

        /// <summary>
        /// Count-weighted mean of the child means. For example, children with 2 responses at 0.5
        /// and 6 responses at 0.25 give (2*0.5 + 6*0.25) / 8 = 0.3125. Children with a count of 0
        /// add nothing to either sum.
        /// </summary>
        private void rollUpAggregates()
        {
            float sumPos = 0f;
            float sumNeg = 0f;
            int totalNForSums = 0;

            foreach (IQuestionAnswerProfileData qpd in _profileChildren)
            {
                int pN = qpd.N;
                totalNForSums += pN;
                sumPos += pN * qpd.PnBarGraphPositiveValue;
                sumNeg += pN * qpd.PnBarGraphNegativeValue;

                // Answers and remarks are appended in child order without removing duplicates.
                QuestionAnswers.AddRange(qpd.QuestionAnswers);

                foreach (string sheetName in qpd.Remarks.Keys)
                {
                    List<QuestionAnswer> sheetQuestionAnswers;
                    // Remarks from different children under the same sheet name are merged into
                    // one list.
                    if(!Remarks.TryGetValue(sheetName,out sheetQuestionAnswers))
                    {
                        sheetQuestionAnswers = new List<QuestionAnswer>();
                        Remarks[sheetName] = sheetQuestionAnswers;
                    }
                    sheetQuestionAnswers.AddRange(qpd.Remarks[sheetName]);
                }
            }

            // Guards the division. When every child has a count of 0, the zero values set by the
            // constructor stay.
            if (totalNForSums > 0)
            {
                N = totalNForSums;
                PnBarGraphPositiveValue = sumPos/totalNForSums;
                PnBarGraphNegativeValue = sumNeg/totalNForSums;
            }
        }

        /// <summary>
        /// Rolls up all values in sub questions of the entity (question) used to form this aggregate
        /// </summary>
        public IEnumerable<IQuestionAnswerProfileData> ChildProfiles
        {
            get
            {
                return _profileChildren.AsEnumerable<IQuestionAnswerProfileData>();
            }
        }

        /// <summary>
        /// Definition from BowTie question structure
        /// </summary>
        public Entity Entity
        {
            get { return _question; }
        }

        /// <summary>
        /// Definition from BowTie question structure
        /// </summary>
        public Question Question
        {
            get
            {
                return _question as Question;
            }
        }

        /// <summary>
        /// Keep track of remarks by sheet name.
        /// Remarks are stored with sheet name just in case the same questionnaire template is used in
        /// in more than one case for comparison
        /// </summary>
        public Dictionary<string, List<QuestionAnswer>> Remarks
        {
            get { return _remarks; }
        }

        /// <summary>
        /// Keep track of entered answers to question by sheet name.
        /// QuestionAnswers are stored with sheet name just in case the same questionnaire template is used in
        /// in more than one case for comparison
        /// </summary>
        public List<QuestionAnswer> QuestionAnswers
        {
            get { return _answers; }
        }

        /// <summary>
        /// Number returned when considering all completed answers for the question.
        /// This number should be &gt;= 0.
        /// </summary>
        public int N
        {
            get { return _n; }
            private set { _n = value; }
        }

        /// <summary>
        /// Mean score of PnBarGraph when considering all the completed answers for this question.
        /// This acts as a central value indicating where along the way the questionnaire authors are
        /// who entered them.
        /// </summary>
        public float PnBarGraphPositiveValue
        {
            get { return _pnposmean; }
            private set { _pnposmean = value; }
        }

        /// <summary>
        /// Mean score of PnBarGraph when considering all the completed answers for this question.
        /// This acts as a central value indicating where along the Down scale the questionnaire authors are
        /// who entered them.
        /// This value should be &lt; 0f and &gt;= -1f
        /// </summary>
        public float PnBarGraphNegativeValue
        {
            get { return _pnnegmean; }
            private set { _pnnegmean = value; }
        }

        public bool HasRemarks()
        {
            // True as soon as any sheet key exists, even if that sheet's remark list is empty.
            return Remarks.Keys.Any();
        }

        public bool IsInRange(float lMin, float rMax)
        {
            return IsInRange(lMin, rMax, PnBarGraphNegativeValue, PnBarGraphPositiveValue, N);
        }
            
        private bool IsInRange(float cl, float cr, float nv, float pv, int n)
        {
            // With no responses, only the full range from -1 to 1 counts as a match, by exact
            // float comparison.
            if (n == 0)
            {
                if (cl == -1f && cr == 1f) return true;
                return false;
            }
            else
            {
                // The tolerance is exactly zero, so these are exact float comparisons. A mean of 0
                // is treated as absent and is not checked against the range.
                const float ZERO_EPSILON = 0.0f;
                if (pv != ZERO_EPSILON)
                {
                    // Each non-zero mean must lie within [cl, cr]. For example, pv 0.4 and nv -0.2
                    // fit [-0.5, 0.5] but not [0, 0.5].
                    if (pv > cr) return false;
                    if (pv < cl) return false;
                }
                if (nv != ZERO_EPSILON)
                {
                    if (nv < cl) return false;
                    if (nv > cr) return false;
                }

                // With responses but both means at zero, the range has to strictly straddle zero:
                // (-0.5, 0.5) matches, while [0, 0.5] does not.
                if (n > 0 && nv == ZERO_EPSILON && pv == ZERO_EPSILON)
                {
                    return cl < ZERO_EPSILON && cr > ZERO_EPSILON;
                }

                return true;
            }
        }

        /// <summary>
        /// Return answer profiles of the non-aggregated questions of the questionnaires that are reachable
        /// from the entity linked questions.
        /// </summary>
        /// <param name="entityLinkedQuestions">BowTie Entities that are hierarchically (parent - child) linked to question structure</param>
        public static QuestionAnswerProfileData[] GetAnswerProfilesDescend(IEnumerable<Questionnaire> questionnaires, IEnumerable<FillOut> fillOuts, IEnumerable<Question> entityLinkedQuestions)
        {
            // Only questions of the given questionnaires are collected. The set also drops
            // duplicates reached through several linked questions.
            HashSet<Question> hashQuestionnaireQuestions = new HashSet<Question>(Questionnaire.GetQuestionsFromQuestionnaires(questionnaires));
            HashSet<Question> hashQuestionsRequired = new HashSet<Question>();
            foreach (Question q in entityLinkedQuestions)
            {
                RecurseParentLinkHierarchy(q, hashQuestionnaireQuestions, hashQuestionsRequired);
            }

            // Fill-outs are narrowed to the given questionnaires before profiling.
            FillOut[] fillouts = FillOut.FilterByQuestionnaires(questionnaires, fillOuts);
            List<QuestionAnswerProfileData> aggregateList = new List<QuestionAnswerProfileData>();
            foreach (Question q in hashQuestionsRequired)
            {
                // Aggregated questions are only traversed for their sub-questions and get no
                // profile of their own.
                if (!q.ShowAggregatedResults)
                {
                    QuestionAnswerProfileData qpd = new QuestionAnswerProfileData(fillouts, q, false);
                    aggregateList.Add(qpd);
                }
            }

            // The array follows the HashSet's enumeration order, which need not match the order of
            // entityLinkedQuestions.
            return aggregateList.ToArray<QuestionAnswerProfileData>();
        }

        private static void RecurseParentLinkHierarchy(Question ques, HashSet<Question> hashQuestionnaireQuestions, HashSet<Question> hashQuestionsRequired)
        {
            if (ques == null) return;
            // An empty questionnaire set can never match, so the walk stops straight away.
            if (hashQuestionnaireQuestions.Count == 0) return;

            if (hashQuestionnaireQuestions.Contains(ques))
            {
                hashQuestionsRequired.Add(ques);
            }

            // keep going, we may want to roll up this question anyway
            if (ques.ShowAggregatedResults)
            {
                // Only aggregated questions are descended into. The children of a non-aggregated
                // question are never visited.
                foreach (Question q in ques.Questions)
                {
                    RecurseParentLinkHierarchy(q, hashQuestionnaireQuestions, hashQuestionsRequired);
                }
            }
        }

    }

}
