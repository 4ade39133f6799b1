using System;
using System.Collections.Generic;
using System.Linq;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Shows the answers of the chosen fill-outs on the controls' questions, and with a narrowed
    /// range hides the controls none of whose answer profiles lies in that range.
    /// </summary>
    public partial class AuditFilter : IBowTieFilter
    {
        private FillOut[] fillOuts = new FillOut[0];
        private float rangeMinimum = -1f;
        private float rangeMaximum = 1f;

        public event EventHandler Changed;

        public IEnumerable<FillOut> FillOuts
        {
            get { return fillOuts; }
        }

        /// <summary>
        /// Sets the fill-outs whose answers count.
        /// </summary>
        public void SetEntityContext(IEnumerable<FillOut> context)
        {
            fillOuts = context.ToArray();
            OnChanged();
        }

        /// <summary>
        /// Sets the range, from -1 (all negative) to 1 (all positive), an answer profile must lie
        /// in.
        /// </summary>
        public void SetRangeFilter(float minimum, float maximum)
        {
            if (rangeMinimum == minimum && rangeMaximum == maximum)
                return;
            rangeMinimum = minimum;
            rangeMaximum = maximum;
            OnChanged();
        }

        private bool IsRangeNarrowed
        {
            get { return rangeMinimum > -1f || rangeMaximum < 1f; }
        }

        /// <summary>
        /// The answer profile of each question of the controls that lies in the range, with the
        /// controls that ask it, in question order. Empty without fill-outs.
        /// </summary>
        public OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> GetProfileDataForControls(List<BowTieControl> controls)
        {
            var result = new OrderedDictionary<IQuestionAnswerProfileData, List<Entity>>();
            if (fillOuts.Length == 0)
                return result;
            foreach (Question question in BowTieControl.GetAllQuestions(controls))
            {
                QuestionAnswerProfileData profile = QuestionAnswerProfileData.GetAnswerProfile(question, fillOuts);
                if (!profile.IsInRange(rangeMinimum, rangeMaximum))
                    continue;
                result[profile] = controls.Where(c => c.Questions.Contains(question)).Cast<Entity>().ToList();
            }
            return result;
        }

        public bool IsHidden(Entity e)
        {
            if (!IsRangeNarrowed || !(e is BowTieControl control))
                return false;
            return GetProfileDataForControls(new List<BowTieControl> { control }).Count == 0;
        }

        public bool IgnoreActions
        {
            get { return true; }
        }

        public bool IgnoreIncidentCausations
        {
            get { return true; }
        }

        public string FilterName
        {
            get { return DiagramStrings.DiagramFilter_AuditFilter; }
        }

        public bool ShowWarning
        {
            get { return IsRangeNarrowed; }
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
