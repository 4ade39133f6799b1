/*
 * Defines an audit question whose answers form an ordered list, and maps each answer to a score
 * and a color. Setting OrdinalAnswerValuesList parses the text into OrdinalAnswerValuesArray and
 * records which entry, if any, is the N/A answer. GetPNValueByAnswerValueArrayIndex then turns an
 * answer's position into a value between +1 and -1. GetAnswerColorValue blends that value into a
 * color. Explode replaces a question shared by several activities or controls with one copy per
 * element and moves its answers onto the copies. The static helpers find questions for linking and
 * import, and sort a question's links into controls, activities and hazards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The three strings are passed to TypeDescription, the name that
    /// GetTypeDescription(typeof(Question)) later returns when building error messages for import
    /// lookups.
    /// </summary>
    [TypeDescription("Question", "Questions", "Qdef.")]
    public class Question : Entity, IHasCode, IHasDescription, IHasLongDescription, IHasAttachments
    {
        /// <summary>
        /// Sets the sign of every score from GetPNValueByAnswerValueArrayIndex: NegativeValueFirst
        /// negates the result, so the first answer scores -1 instead of +1.
        /// </summary>
        private AnswerKeyingEnum mAnswerKeying;
        /// <summary>
        /// In the answer list, a line holding only this marker makes the answer before it the N/A
        /// answer, and the marker at the start of a line makes that line's answer the N/A answer.
        /// </summary>
        private const string ANSWER_LIST_PAIRWISE_UNTIL_MARKER = "@";
        private EntityList<Question> mQuestions;
        private EntityList<Attachment> mAttachments;
        private EntityList<DocumentLink> mDocumentLinks;
        /// <summary>
        /// Set only while deserializing older files, and read by Explode to choose how existing
        /// answers are carried over to the split copies.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool mLegacyContextSensitiveQuestionToBeConverted;
        private string mCode = "";
        private string mDescription = "";
        private string mLongDescription = "";
        private string mCriteria = "";
        private bool mMostNegativeValueOnly = false;
        /// <summary>
        /// Raw answer list text as entered; OrdinalAnswerValuesArray is derived from it and rebuilt
        /// only through the OrdinalAnswerValuesList setter.
        /// </summary>
        private string mOrdinalAnswerValues = "";
        private string mWI_JSON = "";
        /// <summary>
        /// The next three fields are reset and recomputed together by PopulateOrdinalValuesList and
        /// must stay in step with mOrdinalAnswerValuesArray.
        /// </summary>
        private bool mHasNAValue = false;
        /// <summary>
        /// True when the N/A marker stood on its own line, false when it prefixed an answer; the
        /// two cases use different formulas for the positive half of the scale.
        /// </summary>
        private bool mNATypeStd = false;
        /// <summary>
        /// Index into mOrdinalAnswerValuesArray of the N/A answer, or -1 when the list has none.
        /// </summary>
        private int mNAValueArrayPosition = -1;
        /// <summary>
        /// Starts empty, so a new question has no answers and every index lookup returns -1.
        /// </summary>
        private string[] mOrdinalAnswerValuesArray = new string[] { };

        /// <summary>
        /// Creates empty child lists for sub-questions, attachments and document links, and
        /// defaults the keying so the first answer scores positive.
        /// </summary>
        public Question(BowTieCaseFile b)
            : base(b)
        {
            mQuestions = new EntityList<Question>(this, false);
            mAttachments = new EntityList<Attachment>(this, false);
            mDocumentLinks = new EntityList<DocumentLink>(this, true);
            mAnswerKeying = AnswerKeyingEnum.PostiveValueFirst;
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get
            {
                return mCode;
            }
            set
            {
                EnsureWritable();
                mCode = value;
            }
        }

        [PropertyDescription("Question", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                EnsureWritable();
                mDescription = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get
            {
                return mLongDescription;
            }
            set
            {
                EnsureWritable();
                mLongDescription = value;
            }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Criteria", PropertyCategory.None)]
        public string Criteria
        {
            get
            {
                return mCriteria;
            }
            set
            {
                EnsureWritable();
                mCriteria = value;
            }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Answer Keying", PropertyCategory.None)]
        public AnswerKeyingEnum AnswerKeying
        {
            get
            {
                return mAnswerKeying;
            }
            set
            {
                EnsureWritable();
                mAnswerKeying = value;
            }
        }

        public enum AnswerKeyingEnum
        {
            PostiveValueFirst,
            NegativeValueFirst
        }

        [PropertyDescription("Most negative answer given will determine overall result", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public bool MostNegativeAnswerOnly
        {
            get
            {
                return mMostNegativeValueOnly;
            }
            set
            {
                EnsureWritable();
                mMostNegativeValueOnly = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Ordinal answer values list", PropertyCategory.None)]
        public string OrdinalAnswerValuesList
        {
            get
            {
                return mOrdinalAnswerValues;
            }
            set
            {
                EnsureWritable();
                // The value must not be null, since Replace is called on it directly. FillOut's
                // record and unit separator characters are replaced by spaces so stored answers
                // cannot contain them. The array is then rebuilt at once so it always matches the
                // stored text.
                mOrdinalAnswerValues = value.Replace(FillOut.RecordSeparator, ' ').Replace(FillOut.UnitSeparator, ' ');
                PopulateOrdinalValuesList();
            }
        }

        [PropertyDescription("Work Instructions", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public string WorkInstructionJson
        {
            get
            {
                return mWI_JSON;
            }
            set
            {
                EnsureWritable();
                mWI_JSON = value;
            }
        }

        /// <summary>
        /// Read-only; returns the display label registered for this property rather than any stored
        /// data.
        /// </summary>
        [PropertyDescription("Work Instruction", PropertyCategory.None)]
        public string WorkInstructionTerminology
        {
            get
            {
                return GetPropertyDescription("WorkInstructionTerminology");
            }
        }

        /// <summary>
        /// Produces one entry per non-blank line. For example, the text "Yes",\r\n No;\n\n@ yields
        /// Yes, No and @, with the marker left in for PopulateOrdinalValuesList to handle.
        /// </summary>
        public static List<string> ParseAnswerList(string list)
        {
            // Quotes, commas and semicolons are removed anywhere in the text, not only at line
            // ends, so the answer "Yes, fully" becomes "Yes fully".
            string modifiedContent = list.Trim().Replace("\"", "").Replace(",", "").Replace(";", "");
            // Only '\n' splits lines; a trailing '\r' from Windows line endings is removed by the
            // per-item Trim below.
            string[] rawAnswers = modifiedContent.Split('\n');            
            List<string> nonEmptyAnswers = new List<string>();

            foreach (var rawAnswer in rawAnswers)
            {
                string item = rawAnswer.Trim();
                if (item != "") nonEmptyAnswers.Add(item);
            }

            return nonEmptyAnswers;
        }

        private void PopulateOrdinalValuesList()
        {
            // Markers are matched against the parsed entries, which never contain blanks, so i
            // counts only real lines. If several lines carry a marker, the last one decides the
            // N/A position and type.
            var rawAnswers = ParseAnswerList(OrdinalAnswerValuesList);            
            mNATypeStd = false;
            mHasNAValue = false;
            mNAValueArrayPosition = -1;

            var nonEmptyAnswers = new List<string>();
            for (int i = 0; i < rawAnswers.Count; i++)
            {
                string item = rawAnswers[i];
                // Worked example: the lines Good, Fair, N/A, @ give i = 3 here, so N/A at position
                // 2 is the N/A answer. The marker line is dropped, leaving the array Good, Fair,
                // N/A.
                if( item == ANSWER_LIST_PAIRWISE_UNTIL_MARKER)
                {
                    // A marker on its own line makes the preceding answer the N/A value
                    mHasNAValue = true;
                    mNATypeStd = true;
                    // A marker on the very first line leaves the position at -1 while still
                    // setting mHasNAValue.
                    mNAValueArrayPosition = i - 1;
                    item = "";
                }
                else if(item.StartsWith(ANSWER_LIST_PAIRWISE_UNTIL_MARKER) == true)
                {
                    // A marker in front of an answer makes that answer the N/A value
                    mHasNAValue = true;
                    mNATypeStd = false;
                    // For example, the lines Good, @N/A, Poor give position 1 and store the answer
                    // as "N/A" with the marker and surrounding spaces removed.
                    mNAValueArrayPosition = i;
                    item = item.Substring(1).Trim();
                }
                if (item != "") nonEmptyAnswers.Add(item);
            }

            // Only the answers are kept, so the marker never shows up in the array or in its index
            // positions.
            mOrdinalAnswerValuesArray = nonEmptyAnswers.ToArray();
        }

        public string[] OrdinalAnswerValuesArray
        {
            get
            {
                return mOrdinalAnswerValuesArray;
            }
        }

        /// <summary>
        /// Gets the index of an item in the ordinal answer values list.
        /// The answer value is matched on its text first, then as a numeric position;
        /// returns -1 if neither matches.
        /// </summary>
        /// <param name="answerValue"></param>
        /// <returns></returns>

        public int IndexOfOrdinalAnswerValue(string answerValue)
        {
            // A question whose IsNullValue is true matches no answer at all.
            if (IsNullValue) return -1;

            var sanitizedAnswerValue = answerValue.Trim();

            //check if text
            for (int i = 0; i < OrdinalAnswerValuesArray.Length; i++)
            {
                // Text matches take precedence: with the answers 1, 2, 3, the value "1" returns
                // index 0 (its text match), not position 1.
                if (String.Compare(OrdinalAnswerValuesArray[i].Trim(), sanitizedAnswerValue, StringComparison.InvariantCultureIgnoreCase) == 0) return i;
            }

            //check if positional value int
            int parsedAnswerIndex;
            // Parses the untrimmed value; int.TryParse with default styles already allows
            // surrounding white space. A null answerValue fails earlier, at the Trim call.
            bool parsableAnswerValue = int.TryParse(answerValue, out parsedAnswerIndex);
            if (parsableAnswerValue && parsedAnswerIndex >= 0 && parsedAnswerIndex < OrdinalAnswerValuesArray.Length) return parsedAnswerIndex;
            return -1;
        }

        /// <summary>
        /// Returns "" when the value matches neither an answer's text nor a valid position, so
        /// callers can show it directly.
        /// </summary>
        public string GetAnswerDisplayText(string answervalue)
        {
            var index = IndexOfOrdinalAnswerValue(answervalue);
            if (index >= 0) return OrdinalAnswerValuesArray[index];
            return "";
        }


        /// <summary>
        /// Returns the answer's score on a scale from +1 (first, positive end) to -1 (negative
        /// end), before the keying sign is applied. An index outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float GetPNValueByAnswerValueArrayIndex(int index)
        {
            if (index < 0) throw new IndexOutOfRangeException();
            if (index >= OrdinalAnswerValuesArray.Length) throw new IndexOutOfRangeException();            
            if (OrdinalAnswerValuesArray.Length == 0) return 0;

            #region Normal (all options positive) comparison

            // Without an N/A answer the scores are spread evenly between the two ends.
            if (mHasNAValue == false)
            {
                // No N/A values...
                if (OrdinalAnswerValuesArray.Length == 1) return 0;  // Only option given so has no meaning

                // Number of steps between the first and the last answer
                int end = OrdinalAnswerValuesArray.Length - 1;

                // End points are +1 and -1;
                float sliceSize = -2f / end;
                // Worked example with five answers: end is 4 and sliceSize is -0.5, so indexes 0
                // to 4 score 1, 0.5, 0, -0.5 and -1.
                float ans = sliceSize * index + 1f;
                if (AnswerKeying == AnswerKeyingEnum.NegativeValueFirst) return -ans;
                else return ans;
            }
            #endregion

            #region N/A handling
            // Else there is an N/A value as the list contains an @ marker

            int end2 = OrdinalAnswerValuesArray.Length - 1;

            // The two N/A modes differ only in the positive half; the negative half uses the same
            // formula in both.
            if (mNATypeStd == false)
            {
                if (index == mNAValueArrayPosition)
                {
                    return 0;
                }
                // Negative half
                else if (index > mNAValueArrayPosition)
                {
                    // The answers after the N/A answer spread down to -1. For Good, Fair, @N/A,
                    // Poor, Bad, the N/A position is 2 and end2 is 4, so Poor scores -1/2 × 1 =
                    // -0.5 and Bad scores -1.
                    float sliceSizestd = -1f / (end2 - mNAValueArrayPosition);
                    int indexOffset = index - mNAValueArrayPosition;
                    float ansstd = sliceSizestd * indexOffset;
                    if (AnswerKeying == AnswerKeyingEnum.NegativeValueFirst) return -ansstd;
                    else return ansstd;
                }
                // Positive half
                else
                {
                    // The answers before the N/A answer run from 1 down toward 0; in the same
                    // example Good scores 1 and Fair scores 1 - 1/2 = 0.5. When the N/A answer
                    // comes first, this branch is never reached, so the division by zero cannot
                    // happen.
                    float sliceSizestdpos = 1 - index * 1f / (mNAValueArrayPosition);
                    if (AnswerKeying == AnswerKeyingEnum.NegativeValueFirst) return -sliceSizestdpos;
                    else return sliceSizestdpos;
                }
            }
            else
            {
                // Negative half
                if(index > mNAValueArrayPosition)
                {
                    // Same descent to -1 as in the prefixed case. Here the N/A position is the
                    // answer before the standalone marker, so the answers after it are scored as
                    // negative.
                    float sliceSizestd = -1f / (end2 - mNAValueArrayPosition);
                    int indexOffset = index - mNAValueArrayPosition;
                    float ansstd = sliceSizestd * indexOffset;
                    if (AnswerKeying == AnswerKeyingEnum.NegativeValueFirst) return -ansstd;
                    else return ansstd;
                }
                // Positive half
                else
                {
                    // The divisor is position + 1, so the N/A answer itself is not 0 here. For
                    // Yes, No, N/A, @ the position is 2, giving 1, 0.67 and 0.33.
                    float sliceSizestdpos = 1 - index * 1f / (mNAValueArrayPosition + 1);
                    if (AnswerKeying == AnswerKeyingEnum.NegativeValueFirst) return -sliceSizestdpos;
                    else return sliceSizestdpos;
                }                
            }
      
            #endregion
        }

        /// <summary>
        /// Makes one copy of this question for each linked Activity or BowTieControl that is in the
        /// case file tree and not on the clipboard. It returns each copy mapped to the element it
        /// will replace this question on; links from other kinds of element get no copy.
        /// </summary>
        private Dictionary<Question, Entity> CreateSplitQuestions()
        {
            var reallocTable = new Dictionary<Question, Entity>();   // New Questions mapped to their allocation
            int i = 0;

            foreach (BackLink bl in this.BackLinks)
            {
                if (bl.IsOnClipboard) continue;
                
                var entity = bl.Parent;
                
                // Links from elements that are no longer in the case file tree are skipped, so
                // deleted or detached elements do not get copies.
                if (!entity.IsPartOfCaseFileTree) continue;
                
                if (entity is Activity || entity is BowTieControl)
                {
                    i++;
                    var newQuestion = new Question(OwningBowTieCaseFile);

                    newQuestion.BeginEdit();
                    newQuestion.CopyEntityPropertiesFrom(this.GetEditableEntityPropertyInfos());
                    newQuestion.UserData.CopyFrom(this.UserData.DeepCopy(true));

                    // i counts only the qualifying elements. A question coded Q7 linked to two
                    // elements yields Q7-1 and Q7-2, and an empty code yields 1 and 2.
                    if (string.IsNullOrEmpty(newQuestion.Code))
                    {
                        newQuestion.Code = i.ToString();
                    }
                    else
                    {
                        newQuestion.Code = this.Code + "-" + i.ToString();
                    }

                    newQuestion.EndEdit();

                    // This method does not change any existing lists; Explode inserts the copies
                    // and moves their answers.
                    reallocTable.Add(newQuestion, entity);
                }
            }

            return reallocTable;
        }
  
        /// <summary>
        /// Splits this question into per-element copies. Each copy becomes a sub-question of this
        /// one, takes this question's place in its element's Questions list and is added to every
        /// live questionnaire that links this question. The original is removed from those
        /// questionnaires. With no qualifying elements the returned table is empty and nothing
        /// changes.
        /// </summary>
        public Dictionary<Question, Entity> Explode()
        {
            var reallocTable = CreateSplitQuestions();

            var backLinks = this.BackLinks;

            IEnumerable<BackLink> liveBackLinks = backLinks.Where(bl => !bl.IsOnClipboard && bl.Parent.IsPartOfCaseFileTree);

            // Collected once before the loop, so every copy is added to the same set of
            // questionnaires.
            List<Questionnaire> questionaires = liveBackLinks.Where(bl => bl.Parent is Questionnaire).Select(bl => bl.Parent).Cast<Questionnaire>().ToList();

            foreach (var q in reallocTable.Keys)
            {
                BeginEdit();
                // Adding the copy as a child gives the original sub-questions, so
                // ShowAggregatedResults becomes true for it unless it still has live answers.
                Questions.Add(q);
    
                EndEdit();

                EntityList<Question> listOne = null;
                var allocValue = reallocTable[q];

                if (allocValue is Activity) listOne = ((Activity)allocValue).Questions;
                else if (allocValue is BowTieControl) listOne = ((BowTieControl)allocValue).Questions;

                if (listOne != null)
                {
                    // Takes the original's current position so the copy appears where the original
                    // was in the element's list.
                    var indexOfOldQuestion = listOne.IndexOf(this);
                    q.BeginEdit();
                    // Prefixes the element's text so the copies can be told apart, as in "Pump A:
                    // Is it inspected?".
                    q.Description = allocValue.Text.Trim() + ": " + q.Description;
                    q.EndEdit();
                    listOne.Insert(indexOfOldQuestion, q);
                    listOne.Remove(this);
                }

                foreach (var questionare in questionaires)
                {
                    questionare.Questions.Add(q);
                    if (IsLegacyContextSensitiveQuestionToBeConverted == false)
                    {
                        // Answers to the old question are copied to the new question
                        // and then removed
                        var affectedAnswers = questionare.GetAllContainedOfType<QuestionAnswer>().Where(qa => qa.Question == this).ToList();

                        // add new QuestionAnswers for the new split Question
                        foreach (var qa in affectedAnswers)
                        {
                            // Each existing answer to the original is duplicated for every copy,
                            // with the same properties and a deep copy of its user data, and added
                            // to the same fill-out as the answer it was copied from.
                            var newQA = new QuestionAnswer(OwningBowTieCaseFile);
                            newQA.BeginEdit();
                            newQA.CopyEntityPropertiesFrom(qa.GetEditableEntityPropertyInfos());
                            newQA.UserData.CopyFrom(qa.UserData.DeepCopy(true));
                            newQA.Question = q;
                            newQA.EndEdit();

                            var parentFillOut = (FillOut)qa.Parent;
                            parentFillOut.BeginEdit();
                            parentFillOut.Answers.Add(newQA);
                            parentFillOut.EndEdit();
                        }

                        // The originals are removed only once the last copy has received its answers.
                        if (q == reallocTable.Keys.Last())
                        foreach (var qa in affectedAnswers)
                        {
                            var parentFillOut = (FillOut)qa.Parent;
                            parentFillOut.BeginEdit();
                            parentFillOut.Answers.Remove(qa);
                            parentFillOut.EndEdit();
                        }
                    }
                    else
                    {
                        // Older files kept a separate answer per linked element for context sensitive questions.
                        // Those answers are moved to the new question of their element

                        foreach (var fillOut in questionare.FillOuts)
                        {
                            // mapping of questionAnswer -> their causing entity
                            var questionAnswerCauseTable = fillOut.legacyLinks;

                            // legacyLinks pairs each answer with the element it was given for, so
                            // only the answers given for this copy's element are carried over.
                            foreach (var questionAnswer in questionAnswerCauseTable.Keys)
                            {
                                // answers to this question given for the element of the new question
                                // are copied to the new question
                                var questionAnswerContext = questionAnswerCauseTable[questionAnswer];
                                // An answer whose value no longer matches any entry or valid
                                // position in the answer list is not copied.
                                if (questionAnswer.Question == this && questionAnswerContext == allocValue && IndexOfOrdinalAnswerValue(questionAnswer.AnswerValue) >= 0)
                                {
                                    var newQA = new QuestionAnswer(OwningBowTieCaseFile);
                                    newQA.BeginEdit();
                                    newQA.CopyEntityPropertiesFrom(questionAnswer.GetEditableEntityPropertyInfos());
                                    newQA.UserData.CopyFrom(questionAnswer.UserData.DeepCopy(true));
                                    newQA.Question = q;
                                    newQA.EndEdit();
                                    fillOut.BeginEdit();
                                    fillOut.Answers.Add(newQA);
                                    fillOut.EndEdit();
                                }
                            }
                        }
                    }

                    questionare.BeginEdit();
                    questionare.Questions.Remove(this);
                    questionare.EndEdit();
                }
            }
            return reallocTable;
        }

        /// <summary>
        /// Maps the answer's score to a color: 0 gives light grey, scores above 0 fade from grey
        /// toward the positive color, and scores below 0 fade from grey toward the negative color.
        /// An index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public Color GetAnswerColorValue(int index, Color fullyPositiveColor, Color fullyNegativeColor)
        {
            if (index < 0) throw new IndexOutOfRangeException();
            if (index >= OrdinalAnswerValuesArray.Length) throw new IndexOutOfRangeException();

            // No colors for yes/no questions
            if (OrdinalAnswerValuesArray.Length <= 1) return Color.Transparent;

            // With a single answer the score is always 0, which is why the check above returns
            // Transparent before this call.
            float thisPN = GetPNValueByAnswerValueArrayIndex(index);
            var notAnswerColor = Color.FromArgb(220, 220, 220);

            // This also catches an N/A answer, which scores exactly 0 in the prefixed-marker mode.
            if (thisPN == 0) return notAnswerColor;
            else if (thisPN < 0) return BlendColors(-1, 0, thisPN, notAnswerColor, fullyNegativeColor);
            else return BlendColors(0, 1, thisPN, fullyPositiveColor, notAnswerColor);
        }

        /// <summary>
        /// Linear blend in which val = min gives minColor and val = max gives maxColor. Any val
        /// outside the range, or min not below max, returns black. The result is always fully
        /// opaque.
        /// </summary>
        private static Color BlendColors(float min, float max, float val, Color maxColor, Color minColor)
        {
            if (min >= max)
                return Color.Black;
            if (val > max)
                return Color.Black;
            if (val < min)
                return Color.Black;

            float span = max - min;
            float delta = val - min;

            // Worked example: a score of -0.5 with min -1 and max 0 gives factor 0.5. Blending
            // grey (220,220,220) toward red (255,0,0) then yields (238,110,110), since Math.Round
            // rounds 237.5 to the even 238.
            float factor = (delta)  / span;
			
			byte r, g, b;
			
			var deltaColor = maxColor.R - minColor.R ;
			// Each channel is computed separately. Because val lies between min and max, the
			// result stays between the two channel values and fits in a byte.
			r =  (byte)Math.Round(minColor.R + (deltaColor * factor));
			
			deltaColor = maxColor.G - minColor.G;
			g = (byte)Math.Round(minColor.G + (deltaColor * factor));
			
			deltaColor = maxColor.B - minColor.B;
            b = (byte)Math.Round(minColor.B + (deltaColor * factor));

            return Color.FromArgb(r, g, b);
        }

        #region Children

        [CollectionType(typeof(Question))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<Question> Questions
        {
            get 
            { 
                return mQuestions; 
            }
        }

        [CollectionType(typeof(Attachment))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<Attachment> Attachments
        {
            get
            {
                return mAttachments;
            }
        }

        [CollectionType(true, typeof(DocumentLink))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<DocumentLink> DocumentLinks
        {
            get
            {
                return mDocumentLinks;
            }
        }
        #endregion

        #region Entity

        /// <summary>
        /// Skipped entirely during undo and redo, so replaying history does not delete answers a
        /// second time.
        /// </summary>
        internal override void OnPropertyChanging(string propertyName, object oldValue, object newValue)
        {
            // The base handler is also skipped during undo and redo, not only the answer check.
            if (CommandManager.Inst.IsCommandManagerUndoing || CommandManager.Inst.IsCommandManagerRedoing) return;            
            if (propertyName == "OrdinalAnswerValuesList")
            {
                ValidateAnswers();
            }
            base.OnPropertyChanging(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Deletes every live QuestionAnswer that refers to this question but whose value no longer
        /// matches the answer list, judged against OrdinalAnswerValuesArray as it stands when this
        /// runs.
        /// </summary>
        private void ValidateAnswers()
        {
            foreach (PropertyBackLink pbl in this.PropertyBackLinks)
            {
                if (pbl.PropertyOwner is QuestionAnswer && !pbl.IsOnClipboard)
                {
                    // Just in case we are being destroyed
                    if (pbl.PropertyOwner.ParentCollection != null)
                    {
                        QuestionAnswer qa = (QuestionAnswer)pbl.PropertyOwner;
                        // Uses the same text-then-position matching as the rest of the class, so
                        // numeric answer values survive as long as their position still exists.
                        var index = this.IndexOfOrdinalAnswerValue(qa.AnswerValue);
                        if (index < 0)
                        {
                            pbl.PropertyOwner.ParentCollection.Remove(pbl.PropertyOwner);
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// Reports an empty code or description, and an answer list too long to store.
        /// </summary>
        public override ValidationError[] Validate()
        {
            const int MAX_LIST_SIZE = 255;
            var errorList = new List<ValidationError>();
            if (mCode == null || mCode.Length == 0) errorList.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            if (mDescription == null || mDescription.Length == 0) errorList.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            int totalCharCount = 0;
            foreach (var item in OrdinalAnswerValuesArray) totalCharCount += item.Length;
            // Counts one extra character per answer on top of the text, so Yes and No count as 3 +
            // 2 + 2 = 7 against the 255 limit.
            totalCharCount += OrdinalAnswerValuesArray.Length;
            if (totalCharCount > MAX_LIST_SIZE) errorList.Add(new ValidationError(this, "OrdinalAnswerValuesList", LocalizedStrings.Question_ListMayNotBeLongerThan255Chars));
            return errorList.ToArray(); ;
        }

        public override string Text
        {
            get
            {
                // Gives "Q1 Is it inspected?" when a code is set, and the description alone
                // otherwise.
                var s = Code == "" ? mDescription : Code + " " + mDescription;
                return s;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
             get
            {
                return ImageIndex.BallPurple;
            }
        }

        #endregion

        #region ListView

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            var list = new AbstractListViewColumn[2];
            list[0] = new AbstractListViewColumn();
            list[0].Text = GetPropertyDescription("Code");
            list[1] = new AbstractListViewColumn();
            list[1].Text = GetPropertyDescription("Description");
            return list;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            var item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
            item.Tag = this;
            return item;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Only controls and activities can use a question; any other entity, or null, returns
        /// false.
        /// </summary>
        internal bool IsUsedBy(Entity e)
        {
            if (e == null) return false;
            if (e is BowTieControl) return IsUsedBy((BowTieControl)e);
            if (e is Activity) return IsUsedBy((Activity)e);
            return false;
        }

        private bool IsUsedBy(Activity activity)
        {
            return activity.Questions.Contains(this);
        }

        /// <summary>
        /// A control counts as using the question when it links the question directly or through
        /// any of its activities.
        /// </summary>
        private bool IsUsedBy(BowTieControl bowtie)
        {
            if (bowtie.Questions.Contains(this)) return true;
            foreach (var a in bowtie.Activities)
            {
                if (IsUsedBy(a)) return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the results of this question are aggregated from its sub-questions
        /// </summary>
        public bool ShowAggregatedResults
        {
            // True only when the question has sub-questions and no live QuestionAnswer refers to
            // it directly, as after Explode has moved all answers to the copies.
            get
            {
                // without sub-questions there is nothing to aggregate
                if (!Questions.Any()) return false;

                // questions that are answered directly do not aggregate
                if(PropertyBackLinks.Any(pbl => !pbl.IsOnClipboard && pbl.PropertyOwner.IsPartOfCaseFileTree && pbl.PropertyOwner is QuestionAnswer)) return false;
                return true;
            }
        }

        public Audit Audit
        {
            get
            {
                Audit audit = GetNearestParent<Audit>();
                return audit;
            }
        }
        #endregion

        #region Serialization

        /// <summary>
        /// The order of writes must match the order of reads in Deserialize. Writing the answer
        /// list text, rather than the array, lets the array be rebuilt on load.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Question");

            base.Serialize(writer);
            // Properties
            writer.WriteValue("Description", Description);
            writer.WriteValue("LongDescription", LongDescription);
            writer.WriteValue("Code", Code);
            writer.WriteValue("OrdinalAnswerValuesList", OrdinalAnswerValuesList);
            writer.WriteValue("AnswerKeying", AnswerKeying.ToString());
            writer.WriteValue("MostNegativeAnswerOnly", MostNegativeAnswerOnly);

            // Work instructions per answer option
            writer.WriteValue("Criteria", Criteria);
            writer.WriteValue("WorkInstructionJson", WorkInstructionJson); 

            // Children
            writer.WriteEntityList(mQuestions, "Questions");
            writer.WriteEntityList(mAttachments, "Attachments");
            writer.WriteNonEmptyList(mDocumentLinks, "DocumentLinks");
            writer.EndElement();
        }

        /// <summary>
        /// Reads in the same order Serialize writes. Properties go through their setters, so the
        /// answer list setter rebuilds OrdinalAnswerValuesArray during load.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Question");

            base.Deserialize(reader);
            Description = reader.ReadStringElement("Description");
            LongDescription = reader.ReadStringElement("LongDescription");
            Code = reader.ReadStringElement("Code");
            OrdinalAnswerValuesList = reader.ReadStringElement("OrdinalAnswerValuesList");
            // A case-sensitive parse; an AnswerKeying name that does not match an enum member
            // throws ArgumentException.
            AnswerKeying = (AnswerKeyingEnum)Enum.Parse(typeof(AnswerKeyingEnum), reader.ReadStringElement("AnswerKeying"), false);
            MostNegativeAnswerOnly = reader.ReadBoolElement("MostNegativeAnswerOnly");

            // Files from before VERSION_11_1 have no Criteria element, so Criteria keeps its empty
            // default.
            if (reader.fileVersion >= FileVersion.VERSION_11_1)
            {
                // Only files between these two versions store the ContextSensitivity element; it
                // is read to keep the reader in position, and only one value sets the conversion
                // flag that Explode later checks.
                if (reader.fileVersion < FileVersion.LongDescriptionAdded)
                {
                    var legacyValue = reader.ReadStringElement("ContextSensitivity");
                    if (!IsNullValue)
                    {
                        if(legacyValue == "SeparateAnswersForEachIndividualLinkedElement")
                        {
                            IsLegacyContextSensitiveQuestionToBeConverted = true;
                        }
                    }
                }
                Criteria = reader.ReadStringElement("Criteria");                
            }

            // WorkInstructionJson, Attachments and DocumentLinks exist only from VERSION_11_3, so
            // older files leave these empty.
            if (reader.fileVersion >= FileVersion.VERSION_11_3) // WI Per answer criteria json
                WorkInstructionJson = reader.ReadStringElement("WorkInstructionJson");            

            // Children
            reader.ReadEntityList(mQuestions, "Questions");
            if (reader.fileVersion >= FileVersion.VERSION_11_3)
            {
                reader.ReadEntityList(mAttachments, "Attachments");
                reader.ReadEntityReferences(mDocumentLinks, "DocumentLinks");
            }

            reader.EndElement();
        }
        #endregion


        /// <summary>
        /// The setter is private, so only deserialization can mark a question for legacy
        /// conversion.
        /// </summary>
        internal bool IsLegacyContextSensitiveQuestionToBeConverted { get => mLegacyContextSensitiveQuestionToBeConverted; private set => mLegacyContextSensitiveQuestionToBeConverted = value; }

        #region Question Linking
        /// <summary>
        /// Builds the list of all audit questions once and caches it in the case file's TypeIndex
        /// under typeof(Question). When parentAudit is given, it returns only the questions whose
        /// nearest parent Audit is that audit. Linking for a Questionnaire requires an audit and
        /// throws without one.
        /// </summary>
        public static ReadOnlyCollection<Entity> GetAllQuestionsForLinking(BowTieCaseFile btf, Type questionLinkCollectionOwnerType, Audit parentAudit)
        {

            if(questionLinkCollectionOwnerType == typeof(Questionnaire) && parentAudit == null)
            {
                throw new ApplicationException("Parent audit can not be null");
            }

            // The cache is used only when the index already holds an entry, so the first call
            // fills it from Audits.AllRecursiveQuestions.
            var questionList = btf.TypeIndex.Retrieve(typeof(Question));

            if (questionList == null)
            {
                questionList = new ReadOnlyCollection<Entity>(btf.Audits.AllRecursiveQuestions);
                btf.TypeIndex.Store(typeof(Question), questionList);

            }
            // The filtered result is a new collection on each call, and the cached list itself is
            // never narrowed.
            if (parentAudit != null) return new ReadOnlyCollection<Entity>(questionList.Where(question => question.GetNearestParent<Audit>() == parentAudit).ToList());

            return questionList;
        }

        /// <summary>
        /// Chooses the lookup from the owner's type: a Questionnaire needs collectionOwner to be an
        /// Audit, or it throws, while any other owner gets the unfiltered list.
        /// </summary>
        public static ReadOnlyCollection<Entity> GetAllQuestionsForLinking(Entity questionLinkCollectionOwner, Entity collectionOwner)
        {
            var questionnaire = (questionLinkCollectionOwner as Questionnaire);
            var bowTieCaseFile = questionLinkCollectionOwner.OwningBowTieCaseFile;           

            if(questionnaire != null)
            {
                var parentAudit = collectionOwner as Audit;
                if (parentAudit == null)
                    throw new ApplicationException("Parent audit can not be null");
                return GetAllQuestionsForLinking(bowTieCaseFile, typeof(Questionnaire), parentAudit);
            }
            else
            {
                return GetAllQuestionsForLinking(bowTieCaseFile, questionLinkCollectionOwner.GetType(), null);
            }

        }

        /// <summary>
        /// Reads the named property by reflection. A missing property or a null value compares as
        /// null, so it matches only a null text.
        /// </summary>
        private static bool HasMatchingPropertyValue(string text, string propertyName, Entity entity, bool ignoreCase)
        {
            object value = entity.GetType().GetProperty(propertyName)?.GetValue(entity, null);
            // The comparison is ordinal, unlike IndexOfOrdinalAnswerValue, which compares answers
            // using the invariant culture.
            return string.Equals(text, value?.ToString(), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Finds the first question, in linking-list order, whose named property equals text, or
        /// returns null. When errors is not null, a "cannot find" message is added for both an
        /// empty text and a missed lookup.
        /// </summary>
        public static Question FindImportEquivalentEntity(string text, string propertyName, BowTieCaseFile dstFile, Type questionLinkorPropertyOwnerType, Audit dstAudit, bool ignoreCase, List<string> errors)
        {
            // An empty text is reported and rejected without searching, so it never matches a
            // question with an empty property.
            if (text == "")
            {
                if (errors != null)
                {
                    string elementType = dstFile.GetTypeDescription(typeof(Question));
                    errors.Add(String.Format(LocalizedStrings.Entity_CannotFind01, elementType.ToLower(), text));
                }
                return null;
            }

            var entitiesInDstFile = GetAllQuestionsForLinking(dstFile, questionLinkorPropertyOwnerType, dstAudit);

            // Candidates come from the same scoped list used for linking, so with dstAudit set,
            // only questions in that audit can match.
            foreach (Question e in entitiesInDstFile)
            {
                if (HasMatchingPropertyValue(text, propertyName, e, ignoreCase)) return e;
            }
            if (errors != null)
            {
                string elementType = dstFile.GetTypeDescription(typeof(Question));
                errors.Add(String.Format(LocalizedStrings.Entity_CannotFind01, elementType.ToLower(), text));
            }
            return null;
        }
        #endregion
        #region Probability Calculation
        /// <summary>
        /// Sorts the live elements linked to the question into controls, activities
        /// (with the controls that use them) and the hazards involved.
        /// </summary>
        /// <param name="q"></param>
        /// <param name="questionControls"></param>
        /// <param name="questionActivities"></param>
        /// <param name="involvedHazards"></param>
        public static void GetQuestionBacklinkCatogorized(Question q, List<BowTieControl> questionControls, Dictionary<Activity, List<BowTieControl>> questionActivities, List<Hazard> involvedHazards)
        {

            // Adds to the caller's collections without clearing them, so results can be gathered
            // across several questions. Links on the clipboard or outside the case file tree are
            // ignored.
            foreach (var questionBacklink in q.BackLinks)
            {
                if (questionBacklink.IsOnClipboard) continue;
                if (!questionBacklink.Parent.IsPartOfCaseFileTree) continue;

                // e.g. activity
                if (questionBacklink.Parent is Activity activity)
                {
                    // An activity is processed only the first time it is seen: its live controls
                    // are gathered once and their hazards added.
                    if (!questionActivities.TryGetValue(activity, out var innerControls))
                    {
                        innerControls = new List<BowTieControl>();
                        questionActivities[activity] = innerControls;

                        // The controls stored for an activity are those that link the activity,
                        // not those linking the question.
                        innerControls.AddRange(activity.BackLinks.Where(bl => !bl.IsOnClipboard && bl.Parent.IsPartOfCaseFileTree && bl.Parent is BowTieControl).Select(bl => bl.Parent as BowTieControl));

                        foreach (var bowTieControl in innerControls)
                        {
                            var bt = bowTieControl.Hazard;

                            if (!involvedHazards.Contains(bt))
                                involvedHazards.Add(bt);
                        }
                    }
                }

                // A control linked straight to the question is recorded once, and its hazard is
                // added only if not already present.
                if (questionBacklink.Parent is BowTieControl control)
                {
                    if (!questionControls.Contains(control))
                        questionControls.Add(control);

                    {
                        var bt = control.Hazard;

                        if (!involvedHazards.Contains(bt))
                            involvedHazards.Add(bt);
                    }
                }
            }
        }
        #endregion
    }
}
