/*
 * Models an audit as a named entity that owns three child lists (questions, questionnaires and
 * attachments) and a set of intended-purpose flags. The constructor subscribes to ChildAdded, so
 * every questionnaire added later is checked against this audit. Each setter calls EnsureWritable
 * before it assigns. Serialize writes the fields in a fixed order, and Deserialize reads them back
 * in that same order, using file-version checks to fill defaults for older files. AllQuestions
 * flattens the nested question tree, and AllRecursiveFillOuts gathers the fill-outs of the audit's
 * questionnaires.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
 	/// <summary>
 	/// A container for questions that need to be answered when auditing
 	/// </summary>
	[TypeDescription("Audit","Audits","Aud.")]
    public partial class Audit : Entity, IHasDescription, ICanSetReadOnly, IHasAttachments
	{
 
        /// <summary>
        /// All is the two real flags combined: Auditing | SIRBarrierQuestions = 1 | 2 = 3.
        /// </summary>
        [Flags]
        public enum IntendedPurposes {
            None        = 0,
            Auditing    = 1,
            SIRBarrierQuestions = 2,
            All         = 3
        }

        [PropertyDescription("Normal #Audit@s#")]
        public string IntendedPurposeNormalDescription {
            get {
                // The lookup key is this property's own name, so the string must match the
                // property name exactly.
                return GetPropertyDescription("IntendedPurposeNormalDescription");
            }
        }

        [PropertyDescription("SIR #Incident@s# #Question@m#")]
        public string IntendedPurposeSIRBarrierQuestionsDescription {
            get {
                return GetPropertyDescription(
                    "IntendedPurposeSIRBarrierQuestionsDescription");
            }
        }

	    public Audit(BowTieCaseFile owner) : 
            base(owner)
	    {
            mcQuestions = new EntityList<Question>(this, false);
            mcQuestionnaires = new EntityList<Questionnaire>(this, false);

            mcAttachments = new EntityList<Attachment>(this, false);

            // Each questionnaire added after construction goes through Audit_ChildAdded, which
            // throws if any of its questions belongs to a different audit.
            ChildAdded += new ChildAddedEventHandler(
                Audit_ChildAdded);
	    }

        #region Core properties

   		private string mName = "";
		[PropertyDescription("Name")]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Name
		{
			get { return mName; }
			// EnsureWritable runs before the assignment, so any check it makes happens before
			// mName changes.
			set { EnsureWritable(); mName = value; }
		}

		private string mDescription = "";
        [PropertyDescription("Description")]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description
		{
			get { return mDescription; }
            set { EnsureWritable(); mDescription = value; }
		}

        private EntityList<Question> mcQuestions;
        /// <summary>
        /// Questions of this audit
        /// </summary>
        [PropertyDescription("#ItemType@m#")]
        [CollectionType(typeof(Question))]
        public EntityList<Question> Questions
        {
            get
            {
                return mcQuestions;
            }
        }

        private EntityList<Questionnaire> mcQuestionnaires;
        /// <summary>
        /// Questionnaires to be answered
        /// </summary>
        [PropertyDescription("#ItemType@m#")]
        [CollectionType(typeof(Questionnaire))]
        public EntityList<Questionnaire> Questionnaires
        {
            get
            {
                return mcQuestionnaires;
            }
        }

        private readonly EntityList<Attachment> mcAttachments;
        [PropertyDescription("#ItemType@m#")]
        [CollectionType(typeof(Attachment))]
        public EntityList<Attachment> Attachments
        {
            get
            {
                return mcAttachments;
            }
        }

		/// <summary>
		/// New audits start as Auditing, while files older than IntendedPurposeAdded load as All.
		/// </summary>
		private IntendedPurposes mIntendedPurpose = IntendedPurposes.Auditing;
        [PropertyDescription("Intended purpose")]
        [Searchable]
		public IntendedPurposes IntendedPurpose
		{
			get { return mIntendedPurpose; }
            set { EnsureWritable(); mIntendedPurpose = value; }
		}

        #endregion Core properties

        #region Support for filled out

        /// <summary>
        /// Pre-order depth-first walk: a parent goes into the list before its children. For
        /// example, Q1 with children Q1a and Q1b, followed by Q2, gives [Q1, Q1a, Q1b, Q2].
        /// </summary>
        private void AddChildQuestions (EntityList<Question> questions, 
            List<Question> q)
        {
            foreach (Question childQuestion in questions)
            {
                q.Add(childQuestion);
                AddChildQuestions(childQuestion.Questions, q);
            }
        }

        /// <summary>
        /// Only fill-outs of the questionnaires directly in Questionnaires are gathered. Every get
        /// builds a new array, which is empty when there are no questionnaires.
        /// </summary>
        public FillOut[] AllRecursiveFillOuts
        {
            get
            {
                List<FillOut> fillOuts = new List<FillOut>();

                foreach (Questionnaire questionnaire in Questionnaires)
                {
                    foreach (FillOut fillOut in questionnaire.FillOuts)
                    {
                        fillOuts.Add(fillOut);
                    }
                }

                return fillOuts.ToArray();
            }
        }

        #endregion Support for filled out

        public override ValidationError[] Validate()
		{
			List<ValidationError> result = new List<ValidationError>();
            
            // Null and "" are both rejected, but a name made only of spaces passes.
            if (mName == null || mName.Length == 0)
                result.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));

            // Only None is reported, so any nonzero value passes, including integers outside the
            // defined flags.
            if (mIntendedPurpose == IntendedPurposes.None)
                result.Add(new ValidationError(this, "IntendedPurpose",
                    LocalizedStrings.Validation_CannotBeEmpty));

			return result.ToArray();
		}

		public override string Text
		{
			// Returns the raw name, so an audit with an empty name has empty text.
			get {return mName;}
		}

        #region Rendering support

		public override ImageIndex TreeViewImageIndex
		{
			get { return ImageIndex.PlusSignYellow;}
		}

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
			// The two headers line up with CreateListViewItem: column 0 is the item's main text
			// (Name) and column 1 is its single subitem (Description). Keep the order in both
			// methods aligned.
			AbstractListViewColumn[] columnHeaders = {
				new AbstractListViewColumn(),
				new AbstractListViewColumn()
				};
			columnHeaders[0].Text = GetPropertyDescription("Name");
			columnHeaders[1].Text = GetPropertyDescription("Description");
			return columnHeaders;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
			AbstractListViewItem lvi = new AbstractListViewItem(Name);
			lvi.SubItems.Add(new AbstractListViewSubItem(Description));

			// The tag links the row back to this audit.
			lvi.Tag = this;
			return lvi;
        }

		#endregion Rendering support

        #region Serialization code
		/// <summary>
		/// The order of these writes must match the reads in Deserialize exactly, because the
		/// reader moves through elements in sequence.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter xml)
		{
			xml.BeginElement("Audit");

			base.Serialize(xml);
			xml.WriteValue("Name", Name);
			xml.WriteValue("Description", Description);
            xml.WriteEntityList(Questions, "Questions");
            xml.WriteEntityList(Questionnaires, "Questionnaires");
            xml.WriteEntityList(Attachments, "Attachments");
            // Stored as its integer value. For example, All is written as 3.
            xml.WriteValue("IntendedPurpose", (int)IntendedPurpose);

			xml.EndElement();
		}

        internal override void Deserialize (XmlCaseReader reader)
		{
			reader.BeginElement("Audit");
            base.Deserialize(reader);
            // Assigning through the setters means EnsureWritable runs while loading as well.
            Name = reader.ReadStringElement("Name");
            Description = reader.ReadStringElement("Description");
            reader.ReadEntityList(Questions, "Questions");
            reader.ReadEntityList(Questionnaires, "Questionnaires");
            // Files older than PositionsAdded have no Attachments element, so the list stays as it
            // was.
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                reader.ReadEntityList(Attachments, "Attachments");

            if (reader.fileVersion >= FileVersion.IntendedPurposeAdded) {
                // The integer is cast without a range check. For example, 2 becomes
                // SIRBarrierQuestions.
                IntendedPurpose = (IntendedPurposes) reader.ReadIntElement("IntendedPurpose");
            }
            else {
                // Files written before purposes existed get All (3), so they count for both
                // auditing and SIR barrier questions.
                IntendedPurpose = IntendedPurposes.All;
            }

            reader.EndElement();                    
		}

        /// <summary>
        /// Reads a QuestionContainer element and then a QuestionnaireContainer element. The ID,
        /// guid and user data of each container are consumed without being stored, and the lists
        /// inside are appended to this audit's own lists.
        /// </summary>
        internal void SerializeContainers
            (XmlCaseReader reader)
        {
            reader.BeginElement("QuestionContainer");
            CloneMakeNewIDAndGuid(reader);
            reader.ReadEntityList(Questions, "Questions");
            reader.EndElement();

            reader.BeginElement("QuestionnaireContainer");
            CloneMakeNewIDAndGuid(reader);
            reader.ReadEntityList(Questionnaires, "Questionnaires");
            reader.EndElement();
        }

        /// <summary>
        /// Consumes, in order, the header elements that precede a container's list, so the reader
        /// sits on the list element when this returns.
        /// </summary>
        private void CloneMakeNewIDAndGuid(XmlCaseReader reader)
        {
            // forcibly read a new ID
            reader.ReadOptionalInt("ID");

            // forcibly read a new guid.
            if (reader.fileVersion >= FileVersion.GuidsAdded)
            {
                reader.ReadGuidElement("Guid");
            }

            // The container's user data is passed over rather than copied into this audit.
            if (reader.fileVersion >= FileVersion.UserDataAdded)
                reader.SkipElement("UserDataCollection");
        }
        #endregion Serialization code

        #region SetReadOnly

        public void SetReadOnly(bool? value)
        {
            // Three states are possible: null, true or false. The event is raised only on a real
            // change, so null→true raises it and true→true does not.
            if (value != readOnlyOverride)
            {
                readOnlyOverride = value;
                OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
            }
        }

        #endregion SetReadOnly

        /// <summary>
        /// The composition of sub questions
        /// </summary>
        internal List<Question> AllQuestions
        {
            get
            {
                List<Question> result = new List<Question>();
                // A new list is built on every get, so changing the result has no effect on the
                // audit.
                AddChildQuestions(Questions, result);
                return result;
            }
        }
    }
}
