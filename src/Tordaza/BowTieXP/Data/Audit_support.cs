/*
 * Rechecks each of the audit's questionnaires with the rule used when one is added, but does
 * nothing while the case file is deserializing.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
    public partial class Audit 
    {
        internal void ValidateQuestionnaires ()
        {
            if (OwningBowTieCaseFile.IsDeserializing)
                return;
            foreach (Questionnaire questionnaire in Questionnaires)
            {
                MakeSureQuestionnaireRefersToCurrentAudit(questionnaire);
            }
        }
     }
}
