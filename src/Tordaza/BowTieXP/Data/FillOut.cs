/*
 * Models one filled-in questionnaire: a dated, named record that holds QuestionAnswer entries for
 * the questions of its parent Questionnaire and reports how many of them carry a valid answer. The
 * constructor wires handlers to the answer list, so every added answer is checked against the
 * parent's questions and watched for losing its question, which removes it again. Writes go
 * through EnsureWritable, which a private flag bypasses while such a removal runs. Serialization
 * writes scalar fields as elements and packs all answers into one separator-delimited string, and
 * deserialization branches on the reader's file version to read both that and older layouts.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Notifications;
using System.Data;
using System.ComponentModel;

namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// An entity owned by a BowTieCaseFile whose Parent, when set, is cast to Questionnaire by the
	/// completeness, validation and cleanup code below.
	/// </summary>
	[TypeDescription( "Fill Out", "Fill Outs", "F.O." )]
    public class FillOut : Entity, IHasDescription, IHasLongDescription
    {
        #region Entity Properties

        [ PropertyDescription( "Date", PropertyCategory.None ),
         Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false )]
        public DateTime Date
        {
            get { return date; }
            set
            {
                // Throws unless the entity is writable, except while an answer removal has set the
                // manipulation flag.
                EnsureWritable();
                Entity.ValidateDateTime( value );
                // Only the calendar day is kept, so two dates from the same day compare equal.
                date = StripTime( value );
            }
        }

        [PropertyDescription( "Name", PropertyCategory.None ),
         Searchable( UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true )]
        public string Description
        {
            get { return description; }
            set
            {
                EnsureWritable();
                description = value;
            }
        }

        [PropertyDescription( "Description", PropertyCategory.None ),
         Searchable( UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true )]
        public string LongDescription
        {
            get { return longDescription; }
            set
            {
                EnsureWritable();
                longDescription = value;
            }
        }

         [PropertyDescription( "Last Modified", PropertyCategory.None ),
          Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false )]
        public DateTime LastModified
        {
            get { return lastModified; }
            set
            {
                EnsureWritable();
                Entity.ValidateDateTime( value );
                lastModified = value;
            }
        }

        [PropertyDescription( "For Organizational Unit", PropertyCategory.None ),
         Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false )]
        public OrgUnit OrgUnit
        {
            get { return orgUnit; }
            set
            {
                AssertSetAllowed( GetType(), value );

                // Returning early on the same value avoids firing change notifications and
                // re-subscribing when nothing changes.
                if ( value == orgUnit ) return;

                ValidateNewPropertyValue( value );
                // The order matters: notify on the old unit, move the change subscription from the
                // old unit to the new one, then notify on the new unit, so each side sees the
                // change.
                orgUnit.NotifyBeforePropertyChanged( this, "OrgUnit" );
                UnsubscribePropertiesChangedHandler( this.OrgUnit );
                orgUnit = value;
                SubscribePropertiesChangedHandler( this.OrgUnit );
                orgUnit.NotifyAfterPropertyChanged( this, "OrgUnit" );
            }
        }

        [ PropertyDescription( "#ItemType@m#", PropertyCategory.None ),
          CollectionType( typeof( QuestionAnswer ) ) ]
        public EntityList<QuestionAnswer> Answers
        {
            get
            {
                // Answers are added and removed through this list directly; its ItemAdded and
                // ItemRemoved handlers do the checks and subscriptions.
                return answers;
            }
        }
        #endregion

        public FillOut( BowTieCaseFile ownerBowTie )
            :
                base( ownerBowTie )
        {
            DateTime today = DateTime.Now;
            // Starts on today's day at midnight, matching the time-stripped form the Date setter
            // stores.
            date = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0,DateTimeKind.Utc);
            description = "";
            lastModified = DateTime.UtcNow;
            // Uses the case file's null-value org unit instead of null, so code reading OrgUnit
            // can test IsNullValue without a null check.
            orgUnit = ownerBowTie.OrgUnitNullValue;
            // The answer list is owned by this fill out; the handlers below are attached here so
            // they run for every later add or remove.
            this.answers = new EntityList<QuestionAnswer>( this, false );
            answers.ItemAdded += AddAnswerToFillOutHandler;
            answers.ItemRemoved += RemoveAnswerFromFillOutHandler;
        }

        #region Entity Methods and Property Overrides

        public override ValidationError[] Validate()
        {
            List<ValidationError> result = new List<ValidationError>();
            // Only the date is checked; an empty name or missing answers produce no validation
            // error.
            if ( date == DateTime.MinValue )
                result.Add( new ValidationError( this, "Date", LocalizedStrings.Validation_CannotBeEmpty ) );

            return result.ToArray();
        }

        public override string Text {
            get
            {
                string datePart = Date.ToShortDateString();
                string orgUnitPart = ( this.OrgUnit.IsNullValue ? "" : this.OrgUnit.Description + " " );
                // Parts are joined with spaces and trimmed, so with a null-value org unit and
                // empty name the text is just the short date, e.g. "3/14/2024".
                string result = ( datePart + " " + orgUnitPart + Description ).Trim();
                return result;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.SquareGreen; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The six columns are in the same order as the sub-items built in CreateListViewItem;
            // changing one needs the same change in the other.
            AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[6];

            columnHeaders[0] = new AbstractListViewColumn();
            columnHeaders[0].Text = GetPropertyDescription( "Date" );
            columnHeaders[0].SortDataType = AbstractListViewColumn.Sort.Date;

            columnHeaders[1] = new AbstractListViewColumn();
            columnHeaders[1].Text = GetPropertyDescription( "Description" );

            columnHeaders[2] = new AbstractListViewColumn();
            columnHeaders[2].Text = GetPropertyDescription( "OrgUnit" );

            columnHeaders[3] = new AbstractListViewColumn();
            columnHeaders[3].Text = GetPropertyDescription( "LastModified" );
            columnHeaders[3].SortDataType = AbstractListViewColumn.Sort.Date;

            columnHeaders[4] = new AbstractListViewColumn();
            columnHeaders[4].Text = LocalizedStrings.FillOut_Completed + "%";

            columnHeaders[5] = new AbstractListViewColumn();
            columnHeaders[5].Text = LocalizedStrings.FillOut_Completed;

            return columnHeaders;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            int answered, from; double completeness;
            GetCompleteness( out answered, out from, out completeness );
            string textAnsweredQuestions = "";
            // With no questions the count text stays empty rather than showing "(0/0)".
            if ( from > 0 ) textAnsweredQuestions = string.Format( "({0}/{1})", answered, from );

            AbstractListViewItem item = new AbstractListViewItem( Date.ToShortDateString() );
            item.SubItems.Add( new AbstractListViewSubItem( Description ) );
            item.SubItems.Add( new AbstractListViewSubItem( this.OrgUnit.IsNullValue ? "" : this.OrgUnit.Description ) );
            item.SubItems.Add( new AbstractListViewSubItem( LastModified.ToString() ) );
            // Completeness is a fraction; e.g. 3 of 4 answered gives 0.75, shown as "75%" here and
            // "(3/4)" in the next column.
            item.SubItems.Add( new AbstractListViewSubItem( $"{completeness:0%}" ) );
            item.SubItems.Add( new AbstractListViewSubItem( textAnsweredQuestions ) );
            item.Tag = this;
            return item;
        }

        /// <summary>
        /// Counts the parent questionnaire's questions as the total, and as filled in only answers
        /// whose question belongs to that questionnaire and whose value is one of the question's
        /// ordinal answer values.
        /// </summary>
        public void GetCompletness( out int filledIn, out int from )
        {
            // Without a parent the empty list makes both counts zero.
            IBowTieList questions = new EntityList<Question>(); // empty list
            if (Parent != null) questions = ((Questionnaire) Parent).Questions;

            from = 0;
            foreach (Question q in questions) from++;

            filledIn = 0;
            foreach ( QuestionAnswer qa in answers )
            {
                // Answers to questions no longer in the questionnaire are not counted, so filledIn
                // never exceeds from.
                if ( questions.Contains( qa.Question ) )
                {
                    if ( qa.Question.IndexOfOrdinalAnswerValue( qa.AnswerValue ) >= 0 )
                        filledIn++;
                }
            }
        }

        public double Completeness
        {
            get
            {
                GetCompleteness( out int filledIn, out int from, out double completeness );
                return completeness;
            }
        }

        /// <summary>
        /// Wraps GetCompletness and adds the ratio; it stays 0 when there are no questions,
        /// avoiding a division by zero.
        /// </summary>
        void GetCompleteness( out int filledIn, out int from, out double completeness )
        {
            filledIn = 0;
            from = 0;
            completeness = 0;

            GetCompletness( out filledIn, out from );

            if (from > 0) {
                completeness = ((double)filledIn) * 1.0 / from;
            }
        }

        /// <summary>
        /// While an answer is being removed by PropertiesChangedHandler, the read-only check is
        /// skipped so that removal succeeds even on a read-only fill out.
        /// </summary>
        internal override void EnsureWritable()
        {
            if ( _IsAnswerManipulation ) return;
            base.EnsureWritable();
        }
        public override bool IsReadOnly
        {
            get
            {
                // Kept in step with EnsureWritable so code that tests IsReadOnly also allows the
                // temporary answer removal.
                if ( _IsAnswerManipulation ) return false; // override read-only temporarily!
                else return base.IsReadOnly;
            }
        }
        #endregion

        #region FileImportable & FileExportable
        internal override void Serialize( BowTieXmlWriter createElement )
        {
            createElement.BeginElement( "FillOut" );

            // The base entity data is written first inside the FillOut element, matching the order
            // Deserialize reads it back.
            base.Serialize( createElement );

            createElement.WriteValue( "Date", Date );
            createElement.WriteValue( "Description", Description );
            createElement.WriteValue( "LongDescription", LongDescription );
            createElement.WriteValue( "LastModified", LastModified );
            createElement.WriteLink( "OrgUnit", this.OrgUnit );

            // Answers are written last, after the org unit link, which is where the newer-format
            // reader expects them.
            Write_Answers_XmlElements( createElement );

            createElement.EndElement();
        }

        private void Write_Answers_XmlElements( BowTieXmlWriter createElement )
        {
            // Answers with a null or empty value are dropped, and the Count attribute reflects
            // only the answers actually written.
            QuestionAnswer[] answersToWrite = Answers.Where(c => !string.IsNullOrEmpty(c.AnswerValue)).ToArray();
            
            createElement.Writer.WriteStartElement( "Answers" );
            createElement.Writer.WriteAttributeString( "Count", XmlConvert.ToString( answersToWrite.Length ) );

            if (answersToWrite.Length   >  0) {

              StringBuilder textAnswerCollection = new StringBuilder();

              foreach (QuestionAnswer qa in answersToWrite) {
                    // Each answer becomes guid, value, remarks and question id joined by the unit
                    // separator and ended by the record separator; a null-value question writes an
                    // empty id, which the reader turns back into the null question.
                    textAnswerCollection.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}", qa.Guid.ToString(),
                      UnitSeparator, qa.AnswerValue,
                      UnitSeparator, qa.Remarks,
                      UnitSeparator, (!qa.Question.IsNullValue) ? qa.Question.UniqueID.ToString() : "",
                      RecordSeparator);
                }

                createElement.WriteValue("Answers", textAnswerCollection.ToString());
            }
            
            createElement.Writer.WriteEndElement();
        }

        internal override void Deserialize( XmlCaseReader readElement )
        {
            readElement.BeginElement( "FillOut" );

            // Fields are assigned through the property setters, so the time of day is stripped
            // from Date and writability is enforced while loading.
            base.Deserialize( readElement );

            Date = readElement.ReadDateTimeElement( "Date" );
            Description = readElement.ReadStringElement( "Description" );
            // Files older than LongDescriptionAdded have no LongDescription element, so it keeps
            // its empty default.
            if (readElement.fileVersion >= FileVersion.LongDescriptionAdded)
                LongDescription = readElement.ReadStringElement( "LongDescription" );
            LastModified = readElement.ReadDateTimeElement( "LastModified" );

            //Only user details from previous Release
            if (readElement.fileVersion >= FileVersion.V_6_1_0_0
                && readElement.fileVersion < FileVersion.V_9_0_0_0)
            {
              // Files in this version range carry user elements that this class no longer stores;
              // they are skipped so the reader lands on the next element.
              readElement.SkipElement("OwningUser");
              readElement.SkipElement("AssignedUser");
            } 

            if (readElement.fileVersion >= FileVersion.V_11_0_0_0)
                this.OrgUnit = (OrgUnit) readElement.ReadLinkedEntity( "OrgUnit", typeof( OrgUnit ) );

            // From V_11_0_0_0 on, answers come packed in one string; older files hold them as a
            // list of answer entities.
            if (readElement.fileVersion >= FileVersion.V_11_0_0_0)
            {
               Read_Answers_XmlElements_Version11(readElement);
            }
            else
            {
              EntityList<QuestionAnswer> _Answers = new EntityList<QuestionAnswer>();
              readElement.ReadEntityList( _Answers, "Answers" );

              foreach ( QuestionAnswer qa in _Answers ) {

                // Answers to questions flagged for legacy conversion are left out of the list.
                if (qa.Question.IsLegacyContextSensitiveQuestionToBeConverted) {
                  continue;
                }              

                Answers.Add( qa );
              }
            }

            readElement.EndElement();
        }

        private void Read_Answers_XmlElements_Version11(XmlCaseReader readElement)
        {
            readElement.MoveToContentElement();
            if (readElement.Reader.Name == "Answers")
            {
                // Count is read from the attribute before moving back to the element, since
                // ReadStartElement must start from the element node.
                int count = XmlConvert.ToInt32(readElement.Reader.GetAttribute("Count"));
                readElement.Reader.MoveToElement();
                readElement.Reader.ReadStartElement("Answers");
                if (count > 0)
                {
                    string list = readElement.ReadStringElement("Answers");
                    // Because every record ends with a separator, the split yields count plus one
                    // items, the last empty; the loop reads only the first count.
                    string[] items = list.Split(RecordSeparator);

                    for (int i = 0; i < count; i++)
                    {
                        // Each answer is created in the owning case file and tagged with whether
                        // the reader is on the legacy format.
                        QuestionAnswer qa = new QuestionAnswer(OwningBowTieCaseFile)
                        {
                            fileFormatNo = readElement.IsLegacyFormat
                        };

                        string[] answerprops = items[i].Split(UnitSeparator);

                        Activity owningActivity = null;
                        BowTieControl owningControl = null;
                        if (readElement.fileVersion >= FileVersion.V_17_0_0)
                        {
                            // From V_17_0_0 on, each record starts with the answer's guid, so
                            // every other field sits one position later than in older records.
                            qa.SetGuid(new Guid(answerprops[0]));

                            qa.AnswerValue = answerprops[1];
                            qa.Remarks = answerprops[2];
                            // The question id is the written UniqueID, resolved through the
                            // reader's entity lookup; an empty id maps to the case file's null
                            // question.
                            qa.Question = (Question)(answerprops[3].Length == 0 ? OwningBowTieCaseFile.QuestionNullValue : readElement.GetEntity(int.Parse(answerprops[3])));
                            if (readElement.fileVersion < FileVersion.LongDescriptionAdded)
                            {
                                // The extra activity and control ids are only read for files older
                                // than LongDescriptionAdded.
                                owningActivity = (Activity)(answerprops[4].Length == 0 ? null : readElement.GetEntity(int.Parse(answerprops[4])));
                                owningControl = (BowTieControl)(answerprops[5].Length == 0 ? null : readElement.GetEntity(int.Parse(answerprops[5])));
                            }
                        }
                        else //older ones have no guid at begining
                        {
                            qa.AnswerValue = answerprops[0];
                            qa.Remarks = answerprops[1];
                            qa.Question = (Question)(answerprops[2].Length == 0 ? OwningBowTieCaseFile.QuestionNullValue : readElement.GetEntity(int.Parse(answerprops[2])));
                            if (readElement.fileVersion < FileVersion.LongDescriptionAdded)
                            {
                                owningActivity = (Activity)(answerprops[3].Length == 0 ? null : readElement.GetEntity(int.Parse(answerprops[3])));
                                owningControl = (BowTieControl)(answerprops[4].Length == 0 ? null : readElement.GetEntity(int.Parse(answerprops[4])));
                            }
                        }

                        if (!qa.Question.IsLegacyContextSensitiveQuestionToBeConverted)
                        {
                            Answers.Add(qa);
                        }
                        else
                        {
                            // Answers to legacy questions are not added; instead the activity or
                            // control they were linked to is kept in legacyLinks, keyed by the
                            // answer.
                            if (owningActivity != null) legacyLinks.Add(qa, owningActivity); 
                            if (owningControl != null) legacyLinks.Add(qa, owningControl); 
                        }


                    }
                    readElement.Reader.ReadEndElement();
                }
            }
        }
        #endregion

        /// <summary>
        /// Backing fields for the properties above; the empty defaults for the two strings match
        /// what Text and serialization expect.
        /// </summary>
        private string description = "";
        private string longDescription = "";
        private DateTime date;
        private DateTime lastModified;
        private OrgUnit orgUnit;
        private EntityList<QuestionAnswer> answers;
        /// <summary>
        /// Set only around the answer removal in PropertiesChangedHandler, where it lets
        /// EnsureWritable and IsReadOnly allow that removal.
        /// </summary>
        private bool _IsAnswerManipulation = false;

        /// <summary>
        /// Separate answer records in the packed Answers string; the unit separator below splits
        /// the fields inside one record.
        /// </summary>
        internal static readonly char RecordSeparator = '\u001E';
        internal static readonly char UnitSeparator = '\u001F';
        /// <summary>
        /// Filled only while reading newer-format files, for answers to legacy context-sensitive
        /// questions that were not added to Answers.
        /// </summary>
        internal Dictionary<QuestionAnswer, Entity> legacyLinks = new Dictionary<QuestionAnswer, Entity>();

        void AddAnswerToFillOutHandler( object parent, CollectionModifiedEventArgs e )
        {
            // During undo or redo the checks and the subscription are skipped, so restored answers
            // are taken as they are.
            if ( CommandManager.Inst.IsCommandManagerUndoing || CommandManager.Inst.IsCommandManagerRedoing )
                return;

            QuestionAnswer qa = (QuestionAnswer) e.Item;

            if ( !IsPartOfCaseFileTree ) return;
            // A fill out without a parent accepts an answer with no question silently; with a
            // parent the next line rejects it.
            if ( this.Parent == null && qa.Question.IsNullValue ) return;

            if ( qa.Question.IsNullValue ) throw new ApplicationException( "Null question cannot be answered." );

            if ( !( (Questionnaire) Parent ).Questions.Contains( qa.Question ) ) throw new ApplicationException( "Question not part of questionnaire." );

            // A negative index means the value is not one of the question's allowed answers.
            if ( qa.AnswerValueAsIndex < 0 )
            {
                throw new ApplicationException( "Attempt to add answer with invalid answer value" );
            }

            // Each question may be answered at most once per fill out; the new answer itself is
            // already in the list and is excluded from the comparison.
            foreach ( QuestionAnswer f in this.Answers )
                if ( ( f != qa ) && ( f.Question == qa.Question ) ) throw new ApplicationException( "Question already answered in this fill out." );

            // The subscription is removed again in RemoveAnswerFromFillOutHandler when the answer
            // leaves the list.
            qa.PropertiesChanged += new EventHandler( PropertiesChangedHandler );
        }

        void PropertiesChangedHandler( object parent, EventArgs e )
        {
            QuestionAnswer qa = ( QuestionAnswer ) parent;

            bool owningFilloutModified = false;
            // An answer whose question became the null value no longer belongs here and is
            // removed.
            if ( qa.Question.IsNullValue ) owningFilloutModified = true;

            if ( owningFilloutModified )
            {
                // The flag lifts the read-only check for the removal only and is reset right after
                // it.
                _IsAnswerManipulation = true;
                Answers.Remove( qa );
                _IsAnswerManipulation = false;
            }
        }

        void RemoveAnswerFromFillOutHandler( object parent, CollectionModifiedEventArgs e )
        {
            ( ( QuestionAnswer ) e.Item ).PropertiesChanged -= PropertiesChangedHandler;
        }

        /// <summary>
        /// Throws on the first answer whose question is not in the parent questionnaire, then on
        /// any question answered twice; it does nothing outside the case file tree or during undo
        /// or redo.
        /// </summary>
        internal void ValidateAnswers()
        {
            if ( !IsPartOfCaseFileTree ) return;
            if ( CommandManager.Inst.IsCommandManagerUndoing || CommandManager.Inst.IsCommandManagerRedoing ) return;

            Questionnaire owningQuestionnaire = ( Questionnaire ) this.Parent;

            foreach ( QuestionAnswer qa in this.Answers )
            {
                string remark = FillOut.CheckQuestionAnswerOkWithQuestion( qa, owningQuestionnaire );
                if ( remark != null ) throw new ApplicationException( remark );
            }

            this.CheckFillOutForDuplicateAnswers();
        }

        /// <summary>
        /// For each question of the parent questionnaire, a second answer pointing to it throws,
        /// with the fill out, questionnaire and answer texts in the message.
        /// </summary>
        void CheckFillOutForDuplicateAnswers()
        {
            Questionnaire questionnaire = ( Questionnaire ) this.Parent;
            foreach ( Question question in questionnaire.Questions )
            {
                bool alreadyFound = false;
                foreach ( QuestionAnswer qa in this.Answers )
                {
                    if ( qa.Question == question )
                    {
                        if ( !alreadyFound ) alreadyFound = true; else throw new ApplicationException( $"Fillout has duplicate answers: '{this.Text}' ('{questionnaire.Text}') - '{qa.Text}' " );
                    }
                }
            }
        }
        #region restoreAfterUndo_deletedQA
        static string CheckQuestionAnswerOkWithQuestion( QuestionAnswer qa, Questionnaire fromQuestionnaire )
        {
            // A null questionnaire passes every answer, so a fill out without a parent has nothing
            // reported here.
            if ( fromQuestionnaire != null && !fromQuestionnaire.Questions.Contains( qa.Question ) )
                return "Fillout contains answers to questions not linked to the parent questionnaire";
            return null;
        }

        /// <summary>
        /// Unlike ValidateAnswers, this removes answers to questions outside the parent
        /// questionnaire, logging them to the console, before checking for duplicates; it does
        /// nothing when the fill out is read-only.
        /// </summary>
        internal void CleanupInvalidAnswers()
        {
            if ( this.IsReadOnly ) return;

            Questionnaire owningQuestionnaire = ( Questionnaire ) this.Parent;

            var qas = new List<QuestionAnswer>();
            bool warningMessagePosted = false;
            foreach ( QuestionAnswer qa in this.Answers )
            {
                // Skips an answer already collected, so each answer is logged and removed only
                // once.
                if ( qas.Contains( qa ) ) continue;

                string remark = FillOut.CheckQuestionAnswerOkWithQuestion( qa, owningQuestionnaire );
                if ( remark != null )
                {
                    if ( !warningMessagePosted )
                    {
                        Console.WriteLine( "FillOut '{0}' on Survey '{1}' need to cleanup invalid Answers", this.Text, owningQuestionnaire.Text );
                        warningMessagePosted = true;
                    }
                    Console.WriteLine( $"{remark} : {qa.Text} " );
                    qas.Add( qa );
                }
            }
            // Removal happens after the loop so the answer list is not modified during its own
            // enumeration.
            foreach ( QuestionAnswer qa in qas ) this.Answers.Remove( qa );

            // Duplicates are still reported by throwing, not removed.
            CheckFillOutForDuplicateAnswers();
        }
        #endregion restoreAfterUndo_deletedQA

        /// <summary>
        /// Keeps only the fill outs that belong to one of the given questionnaires, in the order
        /// they appear in fillOutsToOrder.
        /// </summary>
        internal static FillOut[] FilterByQuestionnaires( IEnumerable<Questionnaire> libraryQuestionnaires, IEnumerable<FillOut> fillOutsToOrder )
        {
            // A hash set of the library's fill outs makes each membership test in the filter fast
            // regardless of how many fill outs there are.
            var libraryFillOuts = new HashSet<FillOut>( libraryQuestionnaires.SelectMany( lq => lq.FillOuts ) );
            return fillOutsToOrder.Where( fo => libraryFillOuts.Contains( fo ) ).ToArray();
        }
    }
}
