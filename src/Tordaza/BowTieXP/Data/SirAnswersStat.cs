/*
 * Groups answers to SIR questions across a set of items that carry them, then renders those groups
 * either as text or as a two-level list view. GetSirAnswStats is the shared step: it builds one
 * SirAnswerStat per distinct question text, in first-seen order, and each maps an answer text to
 * the distinct items that gave it. The text builder and the list-view filler both consume that
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Data.Incidents;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using System.Drawing;

namespace Tordaza.BowTieXP.Data
{
    public class SirAnswerStat
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _questionText;
        /// <summary>
        /// Maps answer text to the distinct items that gave it; the list's length is shown as the
        /// answer count in the list view.
        /// </summary>
        public Dictionary<string,List<IHasSirAnswers>> Answers;

        public SirAnswerStat()
        {
            Answers = new Dictionary<string, List<IHasSirAnswers>>();
            this.QuestionText = "";
        }

        public string QuestionText 
        {
            get => _questionText;
            set => _questionText = value;
        }
    }

    public static class SirUtil
    {

        public static string GetLevel1CauseDescriptionWithSirAnswers(IHasSirAnswers causation, string level1Desc)
        {
            // Items without any answers get their description back unchanged.
            if (causation.SirQuestionAnswers.Count == 0)
            {
                return level1Desc;
            }

            StringBuilder strF = new StringBuilder();
            strF.AppendLine(level1Desc);
            // Only one item is passed in, so the answer keys alone are listed and no counts are
            // needed.
            SirAnswerStat[] stats = GetSirAnswStats((new List<IHasSirAnswers>() { causation }));
            foreach (SirAnswerStat stat in stats)
            {
                strF.AppendLine();
                strF.AppendLine(stat.QuestionText);
                strF.AppendLine();
                foreach (string answ in stat.Answers.Keys)
                {
                    strF.AppendLine("·"+answ);
                }
            }
            // Trim removes the trailing line break left by the final AppendLine.
            return strF.ToString().Trim();
        }

        public static SirAnswerStat[] GetSirAnswStats(IEnumerable<IHasSirAnswers> causations)
        {

            List<SirAnswerStat> answStats = new List<SirAnswerStat>();
            foreach (IHasSirAnswers causation in causations)
            {

                foreach (var questionAnsw in causation.SirQuestionAnswers)
                {

                    string questionTxt = questionAnsw.QuestionText;
                    // Questions are matched by exact, case-sensitive text; for example, two items
                    // both answering "Q1" with "Yes" share one stat whose "Yes" entry holds both
                    // items.
                    SirAnswerStat answStat = answStats.Where(x => x.QuestionText == questionTxt ).FirstOrDefault();
                    if (answStat == null)
                    {
                        answStat = new SirAnswerStat() { QuestionText = questionTxt };
                        answStats.Add(answStat);
                    }

                    var answs = questionAnsw.Answer;
                    if (!answStat.Answers.ContainsKey(answs)) answStat.Answers[answs] = new List<IHasSirAnswers>();

                    // Prevents one item from being counted twice when it repeats the same answer
                    // to the same question.
                    if (!answStat.Answers[answs].Contains(causation))
                    {
                        answStat.Answers[answs].Add(causation);
                    }
                    
                    
                   
                }
            }

            return answStats.ToArray();

        }


        public static void FillAnswersListView(ClvListView clv,Label lbl , List<Entity> ets)
        {


            // Every entity in ets must implement IHasSirAnswers, or Cast throws while it is being
            // enumerated.
            SirAnswerStat[] answStats = GetSirAnswStats(ets.Cast<IHasSirAnswers>());

            clv.Items.Clear();

            // The label and the list are hidden together when none of the entities has any
            // answers.
            bool visible = answStats.Length > 0;
            lbl.Visible = visible;
            clv.Visible = visible;
            if (!visible) return;

          
            
            clv.BackColor = Color.LightYellow;
            clv.BeginUpdate();

            string tit = "";
            // The count header is only shown when several entities are combined, matching the
            // counts written below.
            if (ets.Count > 1) tit = "Count";
            clv.Columns[1].Text = tit;
            
            foreach (SirAnswerStat answStat in answStats) 
            {
  
            
                string stratQuestionTxt = answStat.QuestionText;
                ClvItem clvI = new ClvItem(stratQuestionTxt);
                clvI.Expanded = true;
                // Padding the sub-items ensures that SubItems[1] exists before an answer's count
                // is written into it.
                AddSubItems(clv, clvI);

                Font font = new Font(clvI.Font ,FontStyle.Bold);
                clvI.Font = font;
                clvI.SetItemRowColors(Color.RoyalBlue, Color.Transparent);
                foreach (string answ in answStat.Answers.Keys)
                {
                    ClvItem clvI2 = new ClvItem(answ);
                    AddSubItems(clv, clvI2);
                    // For example, three entities answering "No" show 3, while a single answer
                    // leaves the count cell blank.
                    int stratCount = answStat.Answers[answ].Count;
                    if (stratCount > 1)
                    {
                        clvI2.SubItems[1].Text = stratCount.ToString();
                    }

                    clvI.Items.Add(clvI2);

                }

                clv.Items.Add(clvI);

            }
            clv.EndUpdate();

            if (answStats.Length > 0) clv.Columns[0].AutoSizeWidth(true);



        }

        private static void AddSubItems(ClvListView clv, ClvItem item)
        {
            while (item.SubItems.Count < clv.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
        }


    }
}
