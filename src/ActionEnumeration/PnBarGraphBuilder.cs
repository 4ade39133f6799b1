/*
 * Turns audit fill-outs into bar-graph rows for a single control. The constructor loads the
 * fill-outs into an AuditFilter. BuildBarData sets that filter's range, asks it for profile data
 * for the control and maps each profile key to a WebPnBarData. Single-question profiles and
 * aggregated profiles are mapped by separate builders. Keys of any other type produce no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using BowTieServer.Shared;

namespace ActionEnumeration {
    internal sealed class PnBarGraphBuilder {
        /// <summary>
        /// Holds the fill-outs as entity context; BuildBarData sets its range filter again on every
        /// call before querying it.
        /// </summary>
        private readonly AuditFilter barGraphDataHelper;
        public PnBarGraphBuilder(BowTieCaseFile caseFile, IEnumerable<FillOut> fillOuts) {
            if (fillOuts == null) return;
            barGraphDataHelper = new AuditFilter();
            barGraphDataHelper.SetEntityContext(fillOuts);
        }
        /// <summary>
        /// Returns one row per mappable profile key, in the order the dataset's Keys enumerate
        /// them; the range defaults to -1 through 1.
        /// </summary>
        public WebPnBarData[] BuildBarData(BowTieControl control, float rangeStart = -1f, float rangeEnd = 1f) {
            List<WebPnBarData> list = new List<WebPnBarData>();
            // The range is applied first because the next call reads from this same helper.
            barGraphDataHelper.SetRangeFilter(rangeStart, rangeEnd);
            // The control is wrapped in a one-element list, so the dataset holds profiles for this
            // control only.
            OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> overallDataset = barGraphDataHelper.GetProfileDataForControls(new List<BowTieControl> { control });
            foreach (IQuestionAnswerProfileData key in overallDataset.Keys) {
                WebPnBarData barGraphData = null;
                QuestionAnswerProfileData q = key as QuestionAnswerProfileData;
                if (q != null) {
                    barGraphData = BuildFromProfile(q);
                } else {
                    AggregatedQuestionAnswerProfileData aggQ = key as AggregatedQuestionAnswerProfileData;
                    if (aggQ != null) {
                        barGraphData = BuildFromAggregatedProfile(aggQ);
                    }
                }
                // A key that is neither profile type leaves the row null, so it is skipped rather
                // than added.
                if (barGraphData != null) list.Add(barGraphData);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Maps a single-question profile; when n is 0 it sets NoData and keeps both values at 0
        /// and the answer text empty.
        /// </summary>
        private WebPnBarData BuildFromProfile(QuestionAnswerProfileData profile) {
            float pos0ve = 0;
            float negve = 0;
            int answter0Selected = profile.PnBarGraphIndexOfSingleAnswer;
            int n = profile.N;
            bool noAnswerSelected = n == 0;
            string answerText = "";
            if (!noAnswerSelected) {
                // With exactly one answer, the profile's index picks that answer's text from the
                // question's ordinal values; with more, only the count is shown, e.g. n = 4 gives
                // "n = 4".
                if (n == 1) answerText = profile.Question.OrdinalAnswerValuesArray[answter0Selected];
                else answerText = "n = " + n;
                pos0ve = profile.PnBarGraphPositiveValue;
                negve = profile.PnBarGraphNegativeValue;
            }
            // The question code becomes the row's left-hand label.
            string code = profile.Question.Code;
            WebPnBarData webbarData = new WebPnBarData {
                QuestionId = profile.Question.Guid,
                NoData = noAnswerSelected,
                PositiveValue = pos0ve,
                NegativeValue = negve,
                LeftText = code,
                QuestionText = profile.Question.Text,
                AnswerText = answerText,
                SampleSize = n
            };
            return webbarData;
        }

        /// <summary>
        /// Like BuildFromProfile, but it never shows a single answer's text, reports whether
        /// remarks exist and always sets IsSigma.
        /// </summary>
        private WebPnBarData BuildFromAggregatedProfile(AggregatedQuestionAnswerProfileData profile) {
            float pos0ve = 0;
            float negve = 0;
            bool hasRemarks = false;
            int n = profile.N;
            bool noAnswerSelected = n == 0;
            string answerText = "";
            if (!noAnswerSelected) {
                pos0ve = profile.PnBarGraphPositiveValue;
                negve = profile.PnBarGraphNegativeValue;
                // HasRemarks is true only when the profile has data and its Remarks has at least
                // one key.
                hasRemarks = profile.Remarks.Keys.Count > 0;
                answerText = "n = " + n;
            }
            string code = profile.Question.Code;
            WebPnBarData webbarData = new WebPnBarData {
                QuestionId = profile.Question.Guid,
                NoData = noAnswerSelected,
                PositiveValue = pos0ve,
                NegativeValue = negve,
                LeftText = code,
                QuestionText = profile.Question.Text,
                AnswerText = answerText,
                HasRemarks = hasRemarks,
                SampleSize = n,
                IsSigma = true
            };
            return webbarData;
        }

    }
}
