/*
 * Builds, for one question, a profile of how it was answered across a set of fill-outs, and turns
 * that profile into positive and negative bar-graph values. The constructor fixes the question and
 * the fill-outs and zeroes one counter per ordinal answer value. It then runs
 * CalculateAnswerCounts before CalculatePNProfile, because the second step reads the counts that
 * the first step fills. Counting gathers the matching answers, can keep only the most recent
 * usable one, and groups remarks by their text. The profile step sums the counts into N and
 * derives the bar values and indexes, which IsInRange later tests, while the static factories
 * build one profile per question.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// All properties have private setters and are filled during construction from the fill-outs
    /// and question passed in.
    /// </summary>
    public class QuestionAnswerProfileData : IQuestionAnswerProfileData
    {
        /// <summary>
        /// Sums every answer count into N and remembers the last slot with a non-zero count. When N
        /// is exactly 1, that slot is the only answer given. Example: counts [0, 1, 0] give N = 1
        /// and a single-answer index of 1. N is reset first, so calling this again does not double
        /// it.
        /// </summary>
        internal void CalculatePNProfile()
        {
            N = 0;
            int indexOfOrdinalAnswerGiven = -1;
            for(int i=0;i<AnswerCounts.Count;i++)
            {
                if (AnswerCounts[i] > 0)
                    indexOfOrdinalAnswerGiven = i;

                N += AnswerCounts[i];
            }

            // For any N other than 1, the single-answer index keeps its earlier value, which the
            // constructor sets to -1.
            if (N == 1)
                PnBarGraphIndexOfSingleAnswer = indexOfOrdinalAnswerGiven;

            // Runs last because the bar-graph step takes N as the divisor for averaging.
            FillPnBarGraphData();
        }

        /// <summary>
        /// Fill-outs that gave no countable answer, taken as FillOuts.Count minus N. Example: 5
        /// fill-outs with N = 3 give 2.
        /// </summary>
        public int NotAnswered
        {
            get
            {
                if (FillOuts == null)
                    return 0;
                return (FillOuts.Count - N);
            }
        }

        public bool HasRemarks()
        {
            return Remarks.Count > 0;
        }

        /// <summary>
        /// Returns one list per ordinal answer value, aligned by index with AnswerCounts. Each list
        /// holds the distinct remark texts of answers whose AnswerValueAsIndex equals that index.
        /// Answers without a remark never appear, because Remarks only holds non-empty remarks.
        /// </summary>
        public List<string>[] GetRemarksPerAnswer()
        {
            var ret = new List<List<string>>();

            // create a remark list for each answer
            for (int i = 0; i < this.Question.OrdinalAnswerValuesArray.Length; i++)
            {
                ret.Add(new List<string>());
                // for each remark backlink and accompaning answer
                foreach (var k in Remarks.Keys)
                {
                    // The text shown comes from the first answer in each group, trimmed but with
                    // its original casing, while the dictionary key is lower-cased. Remarks that
                    // differ only by case are therefore listed once, as the first one was written.
                    var remark = Remarks[k][0].Remarks.Trim();
                    foreach(var a in Remarks[k])
                    {
                        if (a.AnswerValueAsIndex == i)
                        {
                            // Without this check, a group with several answers at the same index
                            // would add its text several times.
                            if (!ret[i].Contains(remark))
                                ret[i].Add(remark);
                        }
                    }
                           
                }
                    
            }
            return ret.ToArray();
        }
        
        /// <summary>
        /// Runs the calculation on the current AnswerCounts and N and stores its three outputs in
        /// the PnBarGraph properties.
        /// </summary>
        private void FillPnBarGraphData()
        {
            float positivePart = 0;
            float negativePart = 0;
            int indexWithMostNegativeValue = -1;
            GetPnBarGraphDataInternal(this.AnswerCounts, N, out positivePart, out negativePart, out indexWithMostNegativeValue);
            this.PnBarGraphIndexOfMostNegativeAnswer = indexWithMostNegativeValue;
            this.PnBarGraphPositiveValue = positivePart;
            this.PnBarGraphNegativeValue = negativePart;
        }

        /// <summary>
        /// Every output starts at 0 or -1, so an empty counter list or n == 0 returns positive 0,
        /// negative 0 and index -1.
        /// </summary>
        private void GetPnBarGraphDataInternal(List<int> answerCount, int n, out float positivePart, out float negativePart, out int indexOfMostNegativeAnswerGiven)
        {
            positivePart = 0;
            negativePart = 0;
            indexOfMostNegativeAnswerGiven = -1;

            if (AnswerCounts.Count < 1)
                return;

            if (n == 0)
                return;

            int indexMostNegativeAnswer = -1;

            // Which answer counts as most negative depends on keying. With positive values first,
            // it is the last slot that has a count; otherwise it is the first such slot. Example:
            // counts [2, 0, 1] give index 2 under PostiveValueFirst and index 0 otherwise.
            if (Question.AnswerKeying == Question.AnswerKeyingEnum.PostiveValueFirst)
            {
                // iterate in reverse
                for (int i = answerCount.Count - 1; i >= 0; i--)
                {
                    if (answerCount[i] > 0)
                    {
                        indexMostNegativeAnswer = i;
                        break;
                    }
                }
            }
            else
            {
                // iterate forward
                for (int i = 0; i < answerCount.Count; i++)
                {
                    if (answerCount[i] > 0)
                    {
                        indexMostNegativeAnswer = i;
                        break;
                    }
                }
            }

            indexOfMostNegativeAnswerGiven = indexMostNegativeAnswer;

            // In this mode only the pn value of the most negative answer given is used, not scaled
            // by how often it was given. It goes to the positive part if above zero or to the
            // negative part if below, and a pn of exactly 0 leaves both parts at 0.
            if (Question.MostNegativeAnswerOnly)
            {
                float pn = 0f;
                if (indexMostNegativeAnswer!=-1)
                    pn = Question.GetPNValueByAnswerValueArrayIndex(indexMostNegativeAnswer);
                
                negativePart = 0f;
                positivePart = 0f;
                
                if (pn > 0f)
                {
                    negativePart = 0f;
                    positivePart = pn;
                }
                else if (pn < 0f)
                {
                    positivePart = 0f;
                    negativePart = pn;
                }
            }
            else
            {
                // add up all values * the nr. of answers given for that answer
                // totalize values for positive and negative answers separately
                for (int i = 0; i < answerCount.Count; i++)
                {
                    int ansCount = answerCount[i];
                    // Each slot adds its pn value times its count to the positive or negative
                    // total, chosen by sign. Slots with a value of zero add nothing.
                    float value = Question.GetPNValueByAnswerValueArrayIndex(i) * ansCount;

                    if (value > 0)
                        positivePart += value;
                    else if (value < 0)
                        negativePart += value;
                }

                // if more than one fillout was counted, divide
                // by n to get an "average" range
                if (n > 1)
                {
                    // Example: pn values [1, 0, -1] with counts [2, 1, 1] and n = 4 give totals 2
                    // and -1, which become 0.5 and -0.25.
                    positivePart /= n;
                    negativePart /= n;
                }
            }
        }

        /// <summary>
        /// Passes the negative part before the positive part, matching the parameter order of the
        /// private overload.
        /// </summary>
        public bool IsInRange(float lMin, float rMax)
        {
            return IsInRange(lMin, rMax, this.PnBarGraphNegativeValue, this.PnBarGraphPositiveValue, this.N);
        }

        /// <summary>
        /// With no answers counted, only the exact range -1 to 1 matches. Otherwise each non-zero
        /// part must lie inside the range, bounds included. Example: positive 0.5 and negative
        /// -0.25 fit the range -0.5 to 1, but not 0 to 1, since -0.25 &lt; 0.
        /// </summary>
        private bool IsInRange(float rMin, float rMax, float negativePart, float positivePart, int n)
        {
            if(n==0)
            { 
                if (rMin == -1 && rMax == 1)
                    return true;
                return false;
            }
            if (positivePart != 0)
            {
                if (positivePart > rMax)
                    return false;
                if (positivePart < rMin)
                    return false;
            }
            if (negativePart != 0)
            {
                if (negativePart < rMin)
                    return false;
                if (negativePart > rMax)
                    return false;
            }
            // Answers were counted but neither part is signed. Such a profile matches only a range
            // that holds zero strictly inside it, so the range 0 to 1 rejects it.
            if (n > 0 && negativePart == 0f && positivePart == 0)
            {
                return rMin < 0 && rMax > 0;
            }
            return true;
        }

        /// <summary>
        /// Fills AnswerCounts, QuestionAnswers and Remarks from one of two sources. It uses the
        /// question's property back-links when there are no more of them than answers across all
        /// fill-outs; otherwise it scans every fill-out answer. Example: 3 back-links against 40
        /// fill-out answers take the back-link path.
        /// </summary>
        private void CalculateAnswerCounts()
        {
            IEnumerable<QuestionAnswer> answers;
            int nrOfPropertyBacklinks = this.Question.PropertyBackLinks.Length;
            int answerCountInFillouts = 0;
            foreach (FillOut fillout in this.FillOuts)
                answerCountInFillouts += fillout.Answers.Count;

            // iterate through backlinks of question to the fillouts, then from each answer to the value
            if (nrOfPropertyBacklinks <= answerCountInFillouts)
            {
                // Keeps back-links that are off the clipboard, owned by a QuestionAnswer and
                // parented by one of this profile's fill-outs, and pairs each answer with its
                // fill-out's date. The owner's parent is cast to FillOut, so it must be one.
                var answersAndDates = from PropertyBackLink pbl in this.Question.PropertyBackLinks
                                      where !pbl.IsOnClipboard && pbl.PropertyOwner is QuestionAnswer && FillOuts.Contains((FillOut)pbl.PropertyOwner.Parent)
                                      select (QuestionAnswer: (QuestionAnswer)pbl.PropertyOwner, Date: ((FillOut)pbl.PropertyOwner.Parent).Date);
                answers = answersAndDates.Select(v => v.QuestionAnswer);
                // Narrows the answers to the one from the latest-dated fill-out whose value maps
                // to an ordinal answer, or to none. FirstOrDefault on a value tuple gives a tuple
                // with a null answer when nothing matches, hence the null check.
                if (ShowLastMostRecent)
                {
                    var ans = new List<QuestionAnswer>();
                    var a = answersAndDates.OrderByDescending(v => v.Date).FirstOrDefault(qad => qad.QuestionAnswer.Question.IndexOfOrdinalAnswerValue(qad.QuestionAnswer.AnswerValue) >= 0);
                    if (a.QuestionAnswer != null)
                        ans.Add(a.QuestionAnswer);
                    answers = ans;
                    
                }

            }
            else
            {
                // iterate through fillout, then from each to the answer

                var temp = from FillOut fo in this.FillOuts
                           from QuestionAnswer qa in fo.Answers
                           select qa;

                // Flattens all answers of all fill-outs, keeps those for this question, and pairs
                // each with its parent fill-out's date.
                var answersAndDates = from QuestionAnswer qa in temp
                                      where qa.Question == this.Question
                                     select (QuestionAnswer: qa, Date: ((FillOut)qa.Parent).Date);
                answers = answersAndDates.Select(v => v.QuestionAnswer);
                // Applies the same most-recent narrowing as the back-link path.
                if (ShowLastMostRecent)
                {
                    var ans = new List<QuestionAnswer>();
                    var a = answersAndDates.OrderByDescending(v => v.Date).FirstOrDefault(qad => qad.QuestionAnswer.Question.IndexOfOrdinalAnswerValue(qad.QuestionAnswer.AnswerValue)>=0);
                    if (a.QuestionAnswer != null)
                        ans.Add(a.QuestionAnswer);
                    answers = ans;
                }
            }

            // for each answer given, find the index it represents and increase it's count
            foreach (QuestionAnswer qa in answers)
            {
                // A value that is not one of the question's ordinal values gives index -1. Such an
                // answer is skipped entirely: it is not counted, not listed, and its remark is
                // dropped.
                int index = qa.Question.IndexOfOrdinalAnswerValue(qa.AnswerValue);
                if (index >= 0)
                {
                    this.QuestionAnswers.Add(qa);
                    this.AnswerCounts[index]++;
                    // Remarks are trimmed, and non-empty ones are grouped under a lower-cased key,
                    // so "Late " and "late" share one list.
                    string r = qa.Remarks.Trim();
                    if (r.Length > 0)
                    {
                        r = r.ToLower();
                        if (!Remarks.TryGetValue(r, out List<QuestionAnswer> l))
                        {
                            l = new List<QuestionAnswer>();
                            this.Remarks.Add(r, l);
                        }
                        l.Add(qa);
                    }

                }
            }
        }

        /// <summary>
        /// Returns the distinct questionnaires that own the fill-outs, in first-seen order.
        /// Fill-outs whose parent is not a Questionnaire are skipped.
        /// </summary>
        public Questionnaire[] GetQuestionnairesInvolved()
        {
            var questionnaires = new List<Questionnaire>();
            foreach(var fo in FillOuts)
            {
                if (fo.Parent is Questionnaire q && !questionnaires.Contains(q))
                    questionnaires.Add(q);
            }
            return questionnaires.ToArray();
        }

        #region Constructors and initializers


        /// <summary>
        /// Copies the fill-outs into a new list, so later changes to the passed sequence do not
        /// reach this profile. It then sizes the counters from the question before counting and
        /// profiling.
        /// </summary>
        public QuestionAnswerProfileData(IEnumerable<FillOut> fillouts, Question question, bool showLastMostRecentOnly = false)
        {
            this.Question = question;
            this.FillOuts = new List<FillOut>(fillouts);
            this.ShowLastMostRecent = showLastMostRecentOnly;

            this.AnswerCounts = new List<int>();
            this.QuestionAnswers = new List<QuestionAnswer>();
            this.Remarks = new Dictionary<string, List<QuestionAnswer>>();

            // Holds one zero per entry in OrdinalAnswerValuesArray. Counting increments slots by
            // ordinal index, so this list must exist before CalculateAnswerCounts runs.
            this.AnswerCounts = GetNewAnswerCountList();
            N = 0;
            PnBarGraphPositiveValue = 0f;
            PnBarGraphNegativeValue = 0f;
            PnBarGraphIndexOfMostNegativeAnswer = -1;
            PnBarGraphIndexOfSingleAnswer = -1;

            // Counting must come first, because CalculatePNProfile derives N and the bar values
            // from the counts.
            CalculateAnswerCounts();
            CalculatePNProfile();
        }

        private List<int> GetNewAnswerCountList()
        {
            var ret = new List<int>();
            for (int i = 0; i < this.Question.OrdinalAnswerValuesArray.Length; i++)
                ret.Add(0);

            return ret;
        }

        #endregion
        #region Properties
        
        public Question Question { get; private set; }
        
        public bool ShowLastMostRecent { get; private set; }
       
        public List<FillOut> FillOuts { get; private set; }

        /// <summary>
        /// One count per ordinal answer value, indexed like Question.OrdinalAnswerValuesArray.
        /// </summary>
        public List<int> AnswerCounts { get; private set; }

        /// <summary>
        /// Only answers whose value mapped to an ordinal index, in the order they were counted.
        /// </summary>
        public List<QuestionAnswer> QuestionAnswers { get; private set; }

        /// <summary>
        /// Keyed by trimmed, lower-cased remark text; each value lists the answers that gave that
        /// remark.
        /// </summary>
        public Dictionary<string, List<QuestionAnswer>> Remarks { get; private set; }

        /// <summary>
        /// Sum of AnswerCounts, which is the number of answers counted.
        /// </summary>
        public int N { get; private set; }

        /// <summary>
        /// Zero or above; it is averaged over N when all answers are summed and N &gt; 1.
        /// </summary>
        public float PnBarGraphPositiveValue { get; private set; }

        /// <summary>
        /// Zero or below, averaged the same way as the positive part.
        /// </summary>
        public float PnBarGraphNegativeValue { get; private set; }

        /// <summary>
        /// -1 when no answer was counted.
        /// </summary>
        public int PnBarGraphIndexOfMostNegativeAnswer { get; private set; }

        /// <summary>
        /// -1 unless exactly one answer was counted.
        /// </summary>
        public int PnBarGraphIndexOfSingleAnswer { get; private set; }
        #endregion

        #region static methods

        /// <param name="showLastMostRecentOnly">only relevant if fillouts contains multiple fillouts (ie doesn't affect causal Bayesian network view)</param>
        public static QuestionAnswerProfileData GetAnswerProfile(Question question, IEnumerable<FillOut> fillOuts, bool showLastMostRecentOnly = false)
        {
            // Wraps the single question in a list and returns the only profile built from it.
            var ret = GetAnswerProfileCounts(fillOuts, new List<Question>(new Question[] { question }), showLastMostRecentOnly);
            return ret[0];
        }

        /// <summary>
        /// Gathers profile data for the specified questions and collects pn values for each question and answer.
        /// </summary>
        /// showLastMostRecentOnly only relevant if fillouts contains multiple fillouts (ie doesn't affect causal Bayesian network view)
        public static List<QuestionAnswerProfileData> GetAnswerProfileCounts(IEnumerable<FillOut> fillOuts, IEnumerable<Question> questions, bool showLastMostRecentOnly = false)
        {
            // Builds one profile per question, in question order, over the same fill-outs. Each
            // constructor copies the fill-outs again, so the sequence is enumerated once per
            // question.
            var result = new List<QuestionAnswerProfileData>();

            foreach(Question q in questions)
            {
                var data = new QuestionAnswerProfileData(fillOuts, q, showLastMostRecentOnly);
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Gathers Map data for specified questionnaires and collects pn values for each question and answer.
        /// </summary>
        /// showLastMostRecentOnly only relevant if fillouts contains multiple fillouts (ie doesn't affect causal Bayesian network view)
        public static List<QuestionAnswerProfileData> GetAnswerProfiles(IEnumerable<Questionnaire> questionnaires, bool showLastMostRecent = false)
        {
            List<QuestionAnswerProfileData> result = new List<QuestionAnswerProfileData>();
            IEnumerable<Question> questions = Questionnaire.GetQuestionsFromQuestionnaires(questionnaires);
            // Pairs every question of the questionnaires with all of their fill-outs.
            IEnumerable<FillOut> fillOuts = Questionnaire.GetFillOutsFromQuestionnaires(questionnaires);
            foreach (Question q in questions)
            {
                QuestionAnswerProfileData data = new QuestionAnswerProfileData(fillOuts, q, showLastMostRecent);
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Gathers Map data for specified questionnaires and collects pn values for each question and answer.
        /// </summary>
        /// showLastMostRecentOnly only relevant if fillouts contains multiple fillouts (ie doesn't affect causal Bayesian network view)
        public static List<QuestionAnswerProfileData> GetAnswerProfiles(IEnumerable<Questionnaire> questionnaires, IEnumerable<FillOut> filloutsFilter, bool showLastMostRecent = false)
        {

            List<QuestionAnswerProfileData> result = new List<QuestionAnswerProfileData>();
            // Made into an array because it is used twice: to filter the fill-outs and to collect
            // the questions.
            var q = questionnaires.ToArray();
            var f = FillOut.FilterByQuestionnaires(q, filloutsFilter);

            IEnumerable<Question> questions = Questionnaire.GetQuestionsFromQuestionnaires(q);
            foreach (Question qu in questions)
            {
                QuestionAnswerProfileData data = new QuestionAnswerProfileData(f, qu, showLastMostRecent);
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Profiles only the questions linked, through a back-link that is off the clipboard, to
        /// one of the given controls or activities. Counting uses the given fill-outs filtered to
        /// the questionnaires.
        /// </summary>
        public static QuestionAnswerProfileData[] GetAnswerProfiles(IEnumerable<Questionnaire> questionnaires, IEnumerable<FillOut> fillOuts, System.Collections.Generic.ICollection<BowTieControl> controls, ICollection<Activity> activities, bool showLastMostRecent = false)
        {
            // True when any of the entity's back-links is off the clipboard and has one of the
            // given parents.
            bool HasBackLinkToAny(Entity entity, IEnumerable<Entity> parents)
            {
                return entity.BackLinks.Any(b => !b.IsOnClipboard && parents.Contains(b.Parent));
            }

            IEnumerable<Question> questions = Questionnaire.GetQuestionsFromQuestionnaires(questionnaires)
                .Where(q => HasBackLinkToAny(q, controls.Cast<Entity>())
                || HasBackLinkToAny(q, activities.Cast<Entity>()));

            var applicableFillOuts = FillOut.FilterByQuestionnaires(questionnaires, fillOuts);

            // ToArray builds every profile now, instead of rebuilding them on each enumeration.
            return questions.Select(q => new QuestionAnswerProfileData(applicableFillOuts, q, showLastMostRecent)).ToArray();
        }
        #endregion
    }
}
