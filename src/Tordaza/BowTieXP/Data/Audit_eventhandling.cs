using System;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
    public partial class Audit
    {
        /// <summary>
        /// Check a newly added questionnaire against this audit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Audit_ChildAdded(object sender, ChildAddedEventArgs e)
        {
            // Only questionnaires are checked. Other added children are ignored here.
            Questionnaire questionnaire = e.AddedEntity as Questionnaire;

            if (questionnaire != null)
            {
                MakeSureQuestionnaireRefersToCurrentAudit(questionnaire);
            }
        }

        /// <summary>
        /// Make sure this questionnaire refers back to the current
        /// audit.
        /// </summary>
        /// <param name="questionnaire"></param>
        private void MakeSureQuestionnaireRefersToCurrentAudit
            (Questionnaire questionnaire)
        {
            // Every question must have this audit as its nearest Audit parent. The first one that
            // does not throws, and no answers are validated.
            foreach (Question question in questionnaire.Questions)
            {
                Audit catchAudit = question.GetNearestParent<Audit>();
                if (catchAudit != this)
                    throw new ApplicationException
                        ("Cannot add a questionnaire containing questions from other audits");
            }

            // Answer validation is skipped while the case file is deserializing. The parent check
            // above always runs.
            if (!OwningBowTieCaseFile.IsDeserializing)
            {
                foreach (FillOut filledOut in questionnaire.FillOuts)
                {
                    filledOut.ValidateAnswers();
                }
            }
        }
    }
}
