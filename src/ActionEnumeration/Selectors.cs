using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Projections used in queries over audits.
    /// </summary>
    internal static class Selectors
    {
        internal static class Projections
        {
            public static IEnumerable<Questionnaire> GetQuestionnaires(Audit audit)
            {
                // Returns the audit's collection as it is, unfiltered. A null audit throws
                // NullReferenceException.
                return audit.Questionnaires;
            }

            public static IEnumerable<FillOut> GetFillOuts(Questionnaire questionnaire)
            {
                return questionnaire.FillOuts;
            }

            public static string GetEntityName(Entity entity)
            {
                return entity.Text;
            }

            public static Guid GetFillOutId(FillOut fillOut)
            {
                return fillOut.Guid;
            }

            public static IEnumerable<Question> GetQuestions(FillOut fillOut)
            {
                // Yields one question per answer, so a question answered twice in a fill-out
                // appears twice. Nothing removes duplicates.
                return fillOut.Answers.Select(answer => answer.Question);
            }
        }
    }
}
