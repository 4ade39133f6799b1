/*
 * Represents one answer to a Question in a case file. It holds the linked question, an answer
 * value and remarks, and replaces separator characters in the text fields with spaces when they
 * are set. The answer value is checked against the question's ordinal answer values in Validate
 * and AnswerValueAsIndex, and display text comes from the question. CloneIntoFillOut copies the
 * answer into another FillOut by matching question text through that questionnaire's question
 * tree. Deserialize reads the older XML layout and raises a static flag when it meets a legacy
 * context-sensitive question.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
   [TypeDescription("Answer", "Answers", "Answ.")]
   public class QuestionAnswer : Entity
   {
      /// <summary>Set while reading: the answer was read from a file of the legacy format.</summary>
      internal bool fileFormatNo;
      /// <summary>
      /// Starts linked to the case file's null question rather than null, so the Question setter's
      /// notifications and Validate's IsNullValue check always have an object to call.
      /// </summary>
      public QuestionAnswer(BowTieCaseFile owningBowTieCaseFile) : base(owningBowTieCaseFile) {
         m_Question = owningBowTieCaseFile.QuestionNullValue;
         m_AnswerValue = "";
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private static bool m_LegacyAuditContextSensitiveAnswersIgnorded;
      internal static bool LegacyAuditContextSensitiveAnswersIgnorded
      {
         get { return m_LegacyAuditContextSensitiveAnswersIgnorded ; }
         set { m_LegacyAuditContextSensitiveAnswersIgnorded = value; }
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private Entity m_LegacyContextEntityToBeConverted;
      internal Entity LegacyContextEntityToBeConverted
      {
         get { return this.m_LegacyContextEntityToBeConverted ; }
         private set { m_LegacyContextEntityToBeConverted = value; }
      }
      #region Question - Reference
      private Question m_Question;
      [Searchable(UseInSpellCheck = false, UseInTextSearch = false, UseAutoComplete = false)]
      [PropertyDescription("Question", PropertyCategory.None)]
      public Question Question
      {
         get { return m_Question; }
         set
         {
            // The check runs even when the value is unchanged, before the reference comparison.
            AssertSetAllowed(this.GetType(), value);
            // Assigning the same instance is a no-op, so no change notifications fire.
            if (!ReferenceEquals(value, m_Question))
            {
               ValidateNewPropertyValue(value);
               // The before-notification goes to the old question and the after-notification to
               // the new one, because m_Question is swapped between the two calls.
               m_Question.NotifyBeforePropertyChanged(this, "Question");
               this.m_Question = value;
               m_Question.NotifyAfterPropertyChanged(this, "Question");
            }
         }
      }
      #endregion
      #region AnswerValue - Property
      string m_AnswerValue = "";
      [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
      [PropertyDescription("Value", PropertyCategory.None)]
      public string AnswerValue
      {
         get { return this.m_AnswerValue; }
         set {
            EnsureWritable();
            // Record and unit separator characters become spaces, so stored text never contains
            // them. A null value throws from Replace after EnsureWritable has run.
            m_AnswerValue = value.Replace(FillOut.RecordSeparator, ' ').Replace(FillOut.UnitSeparator, ' ');
         }
      }
      #endregion
      #region Remarks - Property
      string m_Remarks = "";
      [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
      [PropertyDescription("Remarks", PropertyCategory.None)]
      public string Remarks
      {
         get { return m_Remarks; }
         set {
            EnsureWritable();
            m_Remarks = value.Replace(FillOut.RecordSeparator, ' ').Replace(FillOut.UnitSeparator, ' '); }
      }
      #endregion
      /// <summary>
      /// Returns -1 when there is no question. Otherwise it returns whatever the question reports
      /// for the value; Validate treats a negative result as an invalid answer.
      /// </summary>
      public int AnswerValueAsIndex
      {
         get
         {
            if (this.Question == null)
               return -1;
            return this.Question.IndexOfOrdinalAnswerValue(this.m_AnswerValue);
         }
      }
      /// <summary>
      /// Collects every error instead of stopping at the first. A null question and an empty value
      /// each add one. A non-empty value is also checked against the question's ordinal values.
      /// </summary>
      public override ValidationError[] Validate()
      {
         List<ValidationError> validationErrors = new List<ValidationError>();
         if (m_Question.IsNullValue)
            validationErrors.Add(new ValidationError(this, "Question", LocalizedStrings.Validation_CannotBeEmpty));
         // Only the exact empty string counts as empty. A whitespace-only value goes on to the
         // index check.
         if (this.AnswerValue == "" )
            validationErrors.Add(new ValidationError(this, "AnswerValue", LocalizedStrings.Validation_CannotBeEmpty));
         else
         {
            int index = this.m_Question.IndexOfOrdinalAnswerValue(this.m_AnswerValue);
            if (index < 0)
               validationErrors.Add(new ValidationError(this, "AnswerValue", LocalizedStrings.QuestionAnswer_NotValid));
         }
         return validationErrors.ToArray();
      }
      public override string Text
      {
         get
         {
            // For example, display text "Yes" with question text "Is it open?" gives "Yes: Is it
            // open?". An empty display text gives "-: Is it open?".
            string shownAnswerValue = this.Question.GetAnswerDisplayText(this.m_AnswerValue);
            if (shownAnswerValue == "")
               shownAnswerValue = "-";
            string text = shownAnswerValue  + ": " + this.Question.Text;
            return text;
         }
      }
      public override Entity.ImageIndex TreeViewImageIndex
      {
         get { return Entity.ImageIndex.BallPurple; }
      }
      /// <summary>
      /// The four columns follow the same order as the item and subitems built in
      /// CreateListViewItem, so a change to one needs the same change in the other.
      /// </summary>
      public override AbstractListViewColumn[] CreateColumnHeaders()
      {
         AbstractListViewColumn answer = new AbstractListViewColumn();
         answer.Text = this.GetPropertyDescription("AnswerValue");
         AbstractListViewColumn questionCode = new AbstractListViewColumn();
         questionCode.Text = this.OwningBowTieCaseFile.ToTerm("#QuestionAnswer@p:Question# #Question@p:Code#");
         AbstractListViewColumn questionDescription = new AbstractListViewColumn();
         questionDescription.Text = this.OwningBowTieCaseFile.ToTerm("#QuestionAnswer@p:Question# #Question@p:Description#");
         AbstractListViewColumn questionRemarks = new AbstractListViewColumn();
         questionRemarks.Text = this.OwningBowTieCaseFile.ToTerm("#QuestionAnswer@s# #QuestionAnswer@p:Remarks#");
         return new AbstractListViewColumn[] { answer, questionCode, questionDescription, questionRemarks };
      }
      public override AbstractListViewItem CreateListViewItem()
      {
         AbstractListViewItem abstractListViewItem =
            new AbstractListViewItem(this.Question.GetAnswerDisplayText(this.m_AnswerValue));
         abstractListViewItem.SubItems.Add(new AbstractListViewSubItem(this.Question.Code));
         abstractListViewItem.SubItems.Add(new AbstractListViewSubItem(this.Question.Description));
         abstractListViewItem.SubItems.Add(new AbstractListViewSubItem(this.Remarks));
         // The tag holds the entity so that a list row can be mapped back to its answer.
         abstractListViewItem.Tag = this;
         return abstractListViewItem;
      }
      /// <summary>
      /// Returns true only when a new answer is added. It returns false for a null question, when
      /// no question with the same text exists in the target's nearest Questionnaire, or when the
      /// target already has an answer for that question. In the last case the existing answer is
      /// kept.
      /// </summary>
      public bool CloneIntoFillOut(FillOut fillout)
      {
         if (this.Question.IsNullValue)
            return false;
         Question equalQuestion = FindMatchingQuestion(this.Question, fillout.GetNearestParent<Questionnaire>().Questions);
         if (equalQuestion == null || equalQuestion.IsNullValue)
            return false;
         BowTieCaseFile file = fillout.OwningBowTieCaseFile;
         file.GetNullValue<BowTieControl>();
         file.GetNullValue<Activity>();

         // The copy belongs to the target's case file. Question is set first through its setter,
         // which fires change notifications on the matched question.
         QuestionAnswer newQuestionAnswer = new QuestionAnswer(fillout.OwningBowTieCaseFile)
         {
            Question = equalQuestion,
            AnswerValue = this.AnswerValue, 
            Remarks = this.Remarks
         };
         // Compares by reference against the matched question in the target questionnaire, not
         // against this answer's question.
         bool found =
            fillout.Answers.Any(cqa => ReferenceEquals(cqa.Question, newQuestionAnswer.Question));
         if (found)
            return false;
         else
            fillout.Answers.Add(newQuestionAnswer);
         return true;
      }

      /// <summary>
      /// Looks up the source's Guid, limited to entities of type TEntity. It returns the entity
      /// only when exactly one comes back, and otherwise returns that type's null value. A
      /// null-value source goes straight to the null value.
      /// </summary>
      private static TEntity FindMatchingEntity<TEntity>(TEntity source, BowTieCaseFile caseFile) where TEntity : Entity
      {
         if (!source.IsNullValue)
         {
            // See first if we can find the control based on the guid.
            List<Guid> guids = new List<Guid>() { source.Guid };
            Entity[] searchEntities = BowTieCaseFile.GetEntitiesFromGuids(caseFile, guids, new List<Type>() { typeof(TEntity) });
            if (searchEntities.Length == 1)
               return (TEntity)searchEntities[0];
            else
               return caseFile.GetNullValue<TEntity>();
         }
         else
            return caseFile.GetNullValue<TEntity>();
      }
      
      /// <summary>
      /// Matches on Text, not identity, so a question from another questionnaire can be found. Each
      /// level is searched in full before the search recurses depth-first into each question's
      /// children. For example, if top-level A has a child B with text "X" and top-level C also has
      /// text "X", C is returned. Returns null when nothing matches.
      /// </summary>
      private static Question FindMatchingQuestion(Question questionToCatch, EntityList<Question> questions)
      {
         foreach (Question equalQuestion in questions)
         {
            Question foundQuestion = equalQuestion;
            // First search the list itself, before searching the nested questions.
            if (foundQuestion.Text == questionToCatch.Text)
               return foundQuestion;
         }
         foreach (Question equalQuestion in questions)
         {
            Question foundQuestion = FindMatchingQuestion(questionToCatch, equalQuestion.Questions);
            if (foundQuestion != null && !foundQuestion.IsNullValue)
               return foundQuestion;
         }
         return null;
      }
      /// <summary>
      /// Handles only files older than FirstFootprintVersion; later versions throw. The element is
      /// opened before the base fields are read and closed at the end.
      /// </summary>
      internal override void Deserialize(XmlCaseReader reader)
      {
         if (reader.fileVersion >= FileVersion.FirstFootprintVersion)
            throw new ApplicationException("Wrong read method");
 
         reader.BeginElement("Question");  
         base.Deserialize(reader);

         // Goes through the setters, so EnsureWritable runs and separators are replaced just as
         // they are for edits.
         this.AnswerValue = reader.ReadStringElement("AnswerValue");
         this.Remarks = reader.ReadStringElement("Remarks");

         this.Question = (Question)reader.ReadLinkedEntity("Question", typeof(Question));

         if (reader.fileVersion >= FileVersion.ThirdFootprintVersion)
         {
            if (this.Question.IsLegacyContextSensitiveQuestionToBeConverted)
            {
               LegacyAuditContextSensitiveAnswersIgnorded = true; 
            }
            // Files from ThirdFootprintVersion up to, but not including, LongDescriptionAdded hold
            // two context link elements. Each is opened and closed so that the reader moves past
            // it to the closing element.
            if (reader.fileVersion < FileVersion.LongDescriptionAdded)
            {
               reader.BeginElement("ActivityContext");
               reader.BeginElement("Link");
               int automationNr = reader.ReadIntElement("ID");
               reader.EndElement();
               reader.EndElement();

               reader.BeginElement("BowTieControlContext");
               reader.BeginElement("Link");
               automationNr = reader.ReadIntElement("ID");
               reader.EndElement();
               reader.EndElement();
            }
         }
         reader.EndElement(); // t property or collection
      }


   }
}
