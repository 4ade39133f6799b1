/*
 * Represents one activity node in a case file. It holds text fields, sign-off data, links to
 * shared lookup entries (frequency, category, type and two job titles) and lists of child
 * activities, competencies, questions and objectives. Plain fields are guarded by EnsureWritable.
 * Lookup links use a setter sequence that validates the new value and moves change notification
 * and subscription from the old entry to the new one. Serialize writes one Activity element in a
 * fixed order and Deserialize reads it back in the same order, branching on file version to read
 * older layouts and fold their legacy lists into comma-joined user data. It also supplies
 * list-view columns and rows, validation of the required code and name, reordering within a
 * containing list, and a helper that gathers questions across activities.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Every setter first calls EnsureWritable or AssertSetAllowed, and Deserialize assigns loaded
    /// values through these same setters, so the guards also run during loading.
    /// </summary>
    [TypeDescription("Activity", "Activities", "Act.")]
    public class Activity : GraphableEntity, IHasCode, IHasDescription
    {

        /// <summary>
        /// Constructs a node to represent an activity in the operational management process.
        /// </summary>
        public Activity(BowTieCaseFile otherModel)
            : base(otherModel)
        {
            // The child-activity list is created with false while the other three lists get true,
            // matching the three CollectionType attributes below that pass true; what the flag
            // means is decided by EntityList.
            activities = new EntityList<Activity>(this, false);
            competencies = new EntityList<Competency>(this, true);
            questions = new EntityList<Question>(this, true);
            objectives = new EntityList<Objective>(this, true);
            // Lookup links start from the case file's own null-value entries. The setters below
            // call methods on the previous value and CreateListViewItem reads its Description, so
            // these fields must hold an entry before either runs.
            frequency = otherModel.TaskFrequencyNullValue;
            category = otherModel.ActivityCategoryNullValue;
            type = otherModel.ActivityTypeNullValue;
            responsible = otherModel.JobTitleNullValue;
            signOffAuthorized = otherModel.JobTitleNullValue;
        }

        #region Properties

        // Properties are public, map directly to attributes of the node,
        // and represent all domain-specific data this class stores.

        string code = "";

        /// <summary>
        /// The code for this task.
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseInTextSearch = true, UseAutoComplete = true, UseInSpellCheck = true)]
        public string Code
        {
            get { return this.code; }
            set
            {
                // Each plain setter checks writability and then stores the value as given; null
                // and empty strings are not rejected here, only reported later by Validate.
                this.EnsureWritable();
                this.code = value;
            }
        }

        /// <summary>
        /// Explicit interface member: code reaching an activity through IHasDescription reads and
        /// writes Name, not the Description property below, so the "description" seen depends on
        /// how the activity is accessed.
        /// </summary>
        string IHasDescription.Description
        {
            get { return this.Name; }
            set
            {
                this.EnsureWritable();
                this.Name = value;
            }
        }

        string name = "";

        /// <summary>
        /// The decription of this task.
        /// </summary>
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseInTextSearch = true, UseAutoComplete = true, UseInSpellCheck = true)]
        public string Name
        {
            get { return this.name; }
            set
            {
                this.EnsureWritable();
                this.name = value;
            }
        }

        string description = "";

        /// <summary>
        /// Description of this activity
        /// </summary>
        [Searchable(UseInTextSearch = true, UseAutoComplete = true, UseInSpellCheck = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string Description
        {
            get { return this.description; }
            set
            {
                this.EnsureWritable();
                this.description = value;
            }
        }

        string signOffComment = "";

        /// <summary>
        /// Sign-off comment
        /// </summary>
        [Searchable(UseInTextSearch = true, UseAutoComplete = true, UseInSpellCheck = true)]
        [PropertyDescription("Sign off comment", PropertyCategory.None)]
        public string SignOffComment
        {
            get { return this.signOffComment; }
            set
            {
                this.EnsureWritable();
                this.signOffComment = value;
            }
        }

        bool signOffBuildComplete = false;

        /// <summary>
        /// Build complete
        /// </summary>
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        [PropertyDescription("Build complete", PropertyCategory.None)]
        public bool SignOffBuildComplete
        {
            get { return this.signOffBuildComplete; }
            set
            {
                this.EnsureWritable();
                this.signOffBuildComplete = value;
            }
        }

        /// <summary>
        /// Starts at DateTime's default value, which is never passed through the setter's
        /// validation.
        /// </summary>
        DateTime signOffDate = new DateTime();

        /// <summary>
        /// Date
        /// </summary>
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        [PropertyDescription("Sign off date", PropertyCategory.None)]
        public DateTime SignOffDate
        {
            get { return this.signOffDate; }
            set
            {
                this.EnsureWritable();
                // Validation runs before anything is stored, so a rejected value leaves the old
                // date in place. What is kept is StripTime's result for the input, not the input
                // itself.
                Entity.ValidateDateTime(value);
                this.signOffDate = Entity.StripTime(value);
            }
        }

        string verification = "";

        /// <summary>
        /// Verification
        /// </summary>
        [PropertyDescription("Verification", PropertyCategory.None)]
        [Searchable(UseInTextSearch = true, UseAutoComplete = true, UseInSpellCheck = true)]
        public string Verification
        {
            get { return this.verification; }
            set
            {
                this.EnsureWritable();
                this.verification = value;
            }
        }

        TaskFrequency frequency;

        /// <summary>
        /// The ideal for how often a task is intended to be executed.
        /// </summary>
        [PropertyDescription("Frequency", PropertyCategory.None)]
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        public TaskFrequency Frequency
        {
            get { return this.frequency; }
            set
            {
                // Same sequence for all five lookup setters. AssertSetAllowed runs even when the
                // value is unchanged, so reassigning the same entry is still checked but raises no
                // notifications. For a different entry, the value is validated, the old entry is
                // told a change is coming and loses this activity's subscription, then the new
                // entry is stored, subscribed and told the change happened.
                this.AssertSetAllowed(this.GetType(), value);
                if (value != this.frequency)
                {
                    this.ValidateNewPropertyValue(value);
                    // The before-notice goes to the outgoing entry and the after-notice to the
                    // incoming one, because the field is reassigned between the two calls.
                    this.frequency.NotifyBeforePropertyChanged(this, "Frequency");
                    // Unsubscribing must come before the assignment, because afterwards the field
                    // no longer refers to the old entry and its handler could not be removed.
                    this.UnsubscribePropertiesChangedHandler(this.frequency);
                    this.frequency = value;
                    this.SubscribePropertiesChangedHandler(this.frequency);
                    this.frequency.NotifyAfterPropertyChanged(this, "Frequency");
                }
            }
        }

        ActivityCategory category;

        /// <summary>
        /// The category to which this activity belongs.
        /// </summary>
        [PropertyDescription("Category", PropertyCategory.None)]
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        public ActivityCategory Category
        {
            get { return this.category; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != this.category)
                {
                    this.ValidateNewPropertyValue(value);
                    this.category.NotifyBeforePropertyChanged(this, "Category");
                    this.UnsubscribePropertiesChangedHandler(this.category);
                    this.category = value;
                    this.SubscribePropertiesChangedHandler(this.category);
                    this.category.NotifyAfterPropertyChanged(this, "Category");
                }
            }
        }

        ActivityType type;

        /// <summary>
        /// The type to which this activity belongs.
        /// </summary>
        [PropertyDescription("Type", PropertyCategory.None)]
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        public ActivityType Type
        {
            get { return this.type; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != this.type)
                {
                    this.ValidateNewPropertyValue(value);
                    this.type.NotifyBeforePropertyChanged(this, "Type");
                    this.UnsubscribePropertiesChangedHandler(this.type);
                    this.type = value;
                    this.SubscribePropertiesChangedHandler(this.type);
                    this.type.NotifyAfterPropertyChanged(this, "Type");
                }
            }
        }

        JobTitle responsible;

        /// <summary>
        /// The role responsible for this activity.
        /// </summary>
        [PropertyDescription("Responsible", PropertyCategory.None)]
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        public JobTitle Responsible
        {
            get { return this.responsible; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != this.responsible)
                {
                    this.ValidateNewPropertyValue(value);
                    this.responsible.NotifyBeforePropertyChanged(this, "Responsible");
                    this.UnsubscribePropertiesChangedHandler(this.responsible);
                    this.responsible = value;
                    this.SubscribePropertiesChangedHandler(this.responsible);
                    this.responsible.NotifyAfterPropertyChanged(this, "Responsible");
                }
            }
        }

        JobTitle signOffAuthorized;

        /// <summary>
        /// Sign off authorized by.
        /// </summary>
        [PropertyDescription("Sign off authorized by", PropertyCategory.None)]
        [Searchable(UseInTextSearch = false, UseAutoComplete = false, UseInSpellCheck = false)]
        public JobTitle SignOffAuthorized
        {
            get { return this.signOffAuthorized; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != this.signOffAuthorized)
                {
                    this.ValidateNewPropertyValue(value);
                    this.signOffAuthorized.NotifyBeforePropertyChanged(this, "SignOffAuthorized");
                    this.UnsubscribePropertiesChangedHandler(this.signOffAuthorized);
                    this.signOffAuthorized = value;
                    this.SubscribePropertiesChangedHandler(this.signOffAuthorized);
                    this.signOffAuthorized.NotifyAfterPropertyChanged(this, "SignOffAuthorized");
                }
            }
        }

        EntityList<Activity> activities;

        /// <summary>
        /// The decomposition of this activity into more atomic activities.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Activity))]
        public EntityList<Activity> Activities
        {
            // Read-only: the list object is fixed at construction, so callers change its contents
            // rather than replace it; the same holds for the three lists below.
            get { return this.activities; }
        }

        EntityList<Competency> competencies;

        /// <summary>
        /// Competencies required to perform this activity.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Competency))]
        public EntityList<Competency> Competencies
        {
            get { return this.competencies; }
        }

        EntityList<Question> questions;

        /// <summary>
        /// Questions postulated to verify the ongoing validity of this activity.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Question))]
        public EntityList<Question> Questions
        {
            get { return this.questions; }
        }

        EntityList<Objective> objectives;

        /// <summary>
        /// Management system (objectives)
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Objective))]
        public EntityList<Objective> Objectives
        {
            get { return this.objectives; }
        }

        #endregion Properties

        #region Position in model overrides

        /// <summary>
        /// Returns an empty collection because this object doesn't have children
        /// similar to a top-event that has a gate as its child, and the
        /// gate has events as its children.
        /// </summary>
        public override IBowTieList Children
        {
            // A new empty list is built on each read, so adding to it changes nothing on the
            // activity.
            get { return new EntityList<Entity>(); }
        }

        #endregion 

        #region Overrides to Entity

        public override ValidationError[] Validate()
        {
            // Collects one error per empty required field. An activity with both Code and Name
            // empty gives two errors, and a valid one gives an empty array, not null.
            List<ValidationError> errors = new List<ValidationError>();
            // Null is tested as well because the setters accept null.
            if (code == null || code.Length == 0)
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            if (name == null || name.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        #endregion

        #region Public methods

        public override string Text
        {
            get
            {
                // Code and name are joined by one space: code "A1" and name "Inspect" give "A1
                // Inspect", and with both empty the text is a single space.
                return this.code + " " + this.name;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.BallGreen;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Six headers whose order must match the item text and subitems built in
            // CreateListViewItem: Code, Name, Category, Type, Frequency, Responsible.
            AbstractListViewColumn[] columns = new AbstractListViewColumn[6];
            columns[0] = new AbstractListViewColumn();
            columns[0].Text = this.GetPropertyDescription("Code");
            columns[1] = new AbstractListViewColumn();
            columns[1].Text = this.GetPropertyDescription("Name");
            columns[2] = new AbstractListViewColumn();
            columns[2].Text = this.GetPropertyDescription("Category");
            columns[3] = new AbstractListViewColumn();
            columns[3].Text = this.GetPropertyDescription("Type");
            columns[4] = new AbstractListViewColumn();
            columns[4].Text = this.GetPropertyDescription("Frequency");
            columns[5] = new AbstractListViewColumn();
            columns[5].Text = this.GetPropertyDescription("Responsible");
            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            // The item text is Code, and five subitems follow in header order. Each lookup link's
            // Description is read, so none of the four links may be null here.
            AbstractListViewItem item = new AbstractListViewItem(this.Code);
            item.SubItems.Add(new AbstractListViewSubItem(this.Name));
            item.SubItems.Add(new AbstractListViewSubItem(this.Category.Description));
            item.SubItems.Add(new AbstractListViewSubItem(this.Type.Description));
            item.SubItems.Add(new AbstractListViewSubItem(this.Frequency.Description));
            item.SubItems.Add(new AbstractListViewSubItem(this.Responsible.Description));
            // Tag holds the activity so list-view code can get from a row back to its entity.
            item.Tag = this;
            return item;
        }

        public bool CanMoveUp(IBowTieList collection)
        {
            if (collection == null)
                return false;
            else if (collection.Count <= 1)
                return false;
            // CanMoveUp is true only when this activity is in the list and not at its last index;
            // in a list of three, indexes 0 and 1 qualify and 2 does not. Null, empty and
            // single-item lists, and lists without this activity, give false.
            int i = collection.IndexOf(this);
            if (i < 0)
                return false;
            // "Up" here means toward the higher index, which is the direction of MoveUp's swap
            // with index + 1.
            return i < collection.Count - 1;
        }

        public void MoveUp(IBowTieList collection)
        {
            if (this.CanMoveUp(collection))
            {
                IBowTieList list = collection;
                int index = list.IndexOf(this);
                // Builds the identity order and swaps this slot with the next one. With four items
                // and this activity at index 1, newOrder becomes [0, 2, 1, 3] before
                // Entity.Reorder applies it.
                int[] newOrder = new int[list.Count];
                for (int i = 0; i < list.Count; i++)
                    newOrder[i] = i;
                newOrder[index] = newOrder[index + 1];
                newOrder[index + 1] = index;
                Entity.Reorder(list, newOrder);
            }
        }

        public bool CanMoveDown(IBowTieList collection)
        {
            if (collection == null)
                return false;
            else if (collection.Count <= 1)
                return false;
            int i = collection.IndexOf(this);
            // IndexOf gives -1 when the activity is absent, which fails this test just as index 0
            // does, so an activity that is missing or already first cannot move down.
            return i > 0;
        }

        public void MoveDown(IBowTieList collection)
        {
            if (this.CanMoveDown(collection))
            {
                IBowTieList list = collection;
                int index = list.IndexOf(this);
                int[] newOrder = new int[list.Count];
                for (int i = 0; i < list.Count; i++)
                    newOrder[i] = i;
                // Swaps with the previous slot: with four items and this activity at index 2,
                // newOrder becomes [0, 2, 1, 3].
                newOrder[index] = newOrder[index - 1];
                newOrder[index - 1] = index;
                Entity.Reorder(list, newOrder);
            }
        }

        public override bool LeftToRight
        {
            get { return true; }
        }

        #endregion

        #region Xml serialization


        internal override void Serialize(BowTieXmlWriter saver)
        {
            // Elements are written in exactly the order Deserialize reads them, so a change to the
            // order on one side must be made on the other too. Lookup entries are written as links
            // rather than as nested content.
            saver.BeginElement("Activity");
            // The base content sits after the Activity start tag and before Code; Deserialize
            // mirrors this by calling base.Deserialize before it reads Code.
            base.Serialize(saver);

            saver.WriteValue("Code", this.Code);
            saver.WriteValue("Name", this.Name);
            saver.WriteValue("Description", this.Description);
            saver.WriteValue("Verification", this.Verification);
            saver.WriteValue("SignOffBuildComplete", this.SignOffBuildComplete);
            saver.WriteValue("SignOffComment", this.SignOffComment);
            saver.WriteValue("SignOffDate", this.SignOffDate);
            saver.WriteLink("SignOffAuthorized", this.SignOffAuthorized);
            saver.WriteLink("Frequency", this.Frequency);
            saver.WriteLink("Category", this.Category);
            saver.WriteLink("Type", this.Type);
            saver.WriteLink("Responsible", this.Responsible);
            saver.WriteEntityList(this.Actions, "Actions");
            saver.WriteEntityList(this.Activities, "Activities");
            saver.WriteNonEmptyList(this.Competencies, "Competencies");
            saver.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
            saver.WriteNonEmptyList(this.Questions, "Questions");
            saver.WriteNonEmptyList(this.Objectives, "Objectives");

            saver.EndElement(); // Activity
        }


        internal override void Deserialize(XmlCaseReader loader)
        {
            loader.BeginElement("Activity");

            // Files older than the ID schema carry only an optional ID here instead of the base
            // content. The activity is registered with the loader only when that ID is
            // non-negative.
            if (loader.fileVersion < FileVersion.IntroducedIDAndUserDataSchema)
            {
                this.UniqueID = loader.ReadOptionalInt("ID");
                if (this.UniqueID >= 0)
                    loader.AddEntity(this);
            }
            else
            {
                base.Deserialize(loader);
            }

            // Values go through the public setters, so the writability guards and lookup
            // notifications also fire while loading.
            this.Code = loader.ReadStringElement("Code");
            this.Name = loader.ReadStringElement("Name");
            this.Description = loader.ReadStringElement("Description");
            this.Verification = loader.ReadStringElement("Verification");
            this.SignOffBuildComplete = loader.ReadBoolElement("SignOffBuildComplete");
            this.SignOffComment = loader.ReadStringElement("SignOffComment");
            this.SignOffDate = loader.ReadDateTimeElement("SignOffDate");
            this.SignOffAuthorized = (JobTitle)loader.ReadLinkedEntity("SignOffAuthorized", typeof(JobTitle));
            this.Frequency = (TaskFrequency)loader.ReadLinkedEntity("Frequency", typeof(TaskFrequency));
            this.Category = (ActivityCategory)loader.ReadLinkedEntity("Category", typeof(ActivityCategory));

            // Older files have no Type element, and the activity then keeps the null-value type
            // entry set by the constructor.
            if (loader.fileVersion >= FileVersion.IntroducedCategories)
                this.Type = (ActivityType)loader.ReadLinkedEntity("Type", typeof(ActivityType));

            this.Responsible = (JobTitle)loader.ReadLinkedEntity("Responsible", typeof(JobTitle));

            loader.ReadEntityList(this.Actions, "Actions");
            // Files up to RemovedBarriersAndCsfsFromActivities store three legacy lists between
            // Actions and Activities. They must be read here, in this order, to keep the reader
            // aligned, and their texts become user data values.
            if (loader.fileVersion <= FileVersion.RemovedBarriersAndCsfsFromActivities) {
                this.LoadBarriers(loader);
                this.LoadPerformanceIndicators(loader);
                this.LoadManagementActions(loader);
            }
            loader.ReadEntityList(this.Activities, "Activities");
            if (loader.fileVersion <= FileVersion.RemovedBarriersAndCsfsFromActivities) {
                // Legacy Inputs and Outputs references both end up in DocumentLinks.
                loader.ReadEntityReferences(this.DocumentLinks, "Inputs");
                loader.ReadEntityReferences(this.DocumentLinks, "Outputs");
            }
            loader.ReadEntityReferences(this.Competencies, "Competencies");
            // Only files from ObsoletedActivityCompetencyTable through
            // RemovedBarriersAndCsfsFromActivities, inclusive at both ends, contain the legacy
            // Equipment element.
            if (loader.fileVersion >= FileVersion.ObsoletedActivityCompetencyTable && loader.fileVersion <= FileVersion.RemovedBarriersAndCsfsFromActivities)
            {
                this.LoadRequiredCompetencies(loader);
            }

            // Each later list is read only from the file version that introduced it; for older
            // files the list stays as the constructor left it.
            if (loader.fileVersion >= FileVersion.IntroducedActivityDocumentLinks)
            {
                loader.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
            }

            if (loader.fileVersion >= FileVersion.IntroducedCompetencyAssessmentMethods)
            {
                loader.ReadLinkList(this.Questions, "Questions");
            }

            if (loader.fileVersion >= FileVersion.IntroducedTraceableBowTieData)
            {
                loader.ReadEntityReferences(this.Objectives, "Objectives");
            }

            loader.EndElement();
        }

        internal static Activity CreateFromReader(XmlCaseReader loader)
        {
            // load part of the activity from an activity library file
            Activity newActivity = new Activity(loader.CaseFile);
            // A library activity receives only ID, user data, Description and Code; Name and all
            // other fields keep their defaults.
            return newActivity.LoadFromActivityLibrary(loader);
        }

        private Activity LoadFromActivityLibrary(XmlCaseReader loader)
        {
            // The three nested elements are closed in reverse order below, leaving the reader just
            // past the library entry.
            loader.BeginElement("ActivityCategories");
            loader.BeginElement("Entries");
            loader.BeginElement("ActivityLookup");

            this.UniqueID = loader.ReadOptionalInt("ID");
            if (this.UniqueID >= 0)
                loader.AddEntity(this);

            if (loader.fileVersion >= FileVersion.IntroducedUserLookupValues)
                    this.UserData.Deserialize(loader);

            this.Description = loader.ReadStringElement("Description");
            this.Code = loader.ReadStringElement("Code");

            loader.EndElement(); // ActivityLookup
            loader.EndElement(); // Entires
            loader.EndElement(); // Activity Categories

            return this;
        }

        /// <summary>
        /// Load objectives. This method was previously known as LoadBarriers.
        /// </summary>
        private void LoadBarriers(XmlCaseReader loader)
        {
            // Legacy barrier items are kept as one user data value under the key "Objectives",
            // built from each item's Description.
            this.LoadUserCollection(loader, "Objectives", "Objective", "Objectives",
                delegate(XmlCaseReader loader1) { return loader1.ReadStringElement("Description"); });
        }
        private void LoadPerformanceIndicators(XmlCaseReader loader)
        {
            // a performance indicator is no longer typed t Activity, instead it is typed to Objective
            this.LoadUserCollection(loader, "PerformanceIndicators", "PerformanceIndicator", "Performance Indicators",
                delegate(XmlCaseReader loader1) {

                    // Only the indicator text is kept. The criteria and the five
                    // measurement-source elements are read and discarded so the reader moves past
                    // them.
                    string name = loader1.ReadStringElement("Indicator");
                    loader1.ReadStringElement("Criteria");
                    loader1.ReadStringElement("MeasurementSource1");
                    loader1.ReadStringElement("MeasurementSource2");
                    loader1.ReadStringElement("MeasurementSource3");
                    loader1.ReadStringElement("MeasurementSource4");
                    loader1.ReadStringElement("MeasurementSource5");
                    return name;
                });
        }
        private void LoadManagementActions(XmlCaseReader loader)
        {
            //making management actions a typed list, since it's been a comma-delimited list (nonsensical) for a long time
            this.LoadUserCollection(loader, "ManagementActions", "ManagementAction", "Management Actions",
                delegate(XmlCaseReader loader1)
                {
                    string name = loader1.ReadStringElement("Description");
                    // Effectiveness is skipped, so only the description text is stored.
                    loader1.SkipElement("Effectiveness");
                    return name;
                });
        }

        private void LoadRequiredCompetencies(XmlCaseReader loader)
        {
            // References are read into a temporary list, and only their Description texts are
            // kept, joined into user data under "Operational Risk Factors". If there are no
            // references, no key is added.
            EntityList<OperationalRiskFactor> relatedData = new EntityList<OperationalRiskFactor>();
            loader.ReadEntityReferences(relatedData, "Equipment");
            List<string> ids = new List<string>();
            foreach (OperationalRiskFactor item in relatedData)
                ids.Add(item.Description);
            if (relatedData.Count > 0)
                this.AddUserData("Operational Risk Factors", ids);
        }



        /// <summary>
        /// Reads the text of one legacy item. The reader is positioned inside the item element and
        /// must be left before the item's end tag, which the caller reads.
        /// </summary>
        private delegate string ItemTextSelector(XmlCaseReader reader);

        private void LoadUserCollection(XmlCaseReader loader, string elementName, string itemElementName, string key, ItemTextSelector loadUserTable)
        {
            // element might be missing from the template, if it is empty
            List<string> installedActivitiesIDs = new List<string>();

            // The legacy container may be missing. If the current element has a different name,
            // nothing is read and no user data is added.
            loader.MoveToContentElement();
            if (loader.Reader.Name == elementName)
            {
                // The Count attribute sets how many items the loop reads, so items are read by
                // number rather than by looking for the container's end tag.
                int count = System.Xml.XmlConvert.ToInt32(loader.Reader.GetAttribute("Count"));
                // Moves the reader from the attribute back to the element node before the element
                // is opened.
                loader.Reader.MoveToElement();
                loader.BeginElement(elementName);

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // load an occurrence
                        loader.BeginElement(itemElementName);
                        // The item's ID is read and discarded; the item does not become an entity
                        // of its own.
                        loader.ReadOptionalInt("ID");

                        // The item's user data is deserialized into this activity's own UserData.
                        if (loader.fileVersion >= FileVersion.IntroducedUserLookupValues)
                            this.UserData.Deserialize(loader);

                        string value = loadUserTable(loader);
                        installedActivitiesIDs.Add(value);
                        loader.Reader.ReadEndElement();
                    }

                    loader.Reader.ReadEndElement(); // after Items
                    // All item texts are stored together as one comma-joined value under the given
                    // key.
                    this.AddUserData(key, installedActivitiesIDs);
                }
            }
        }

        private void AddUserData(string key, List<string> installedActivitiesIDs) {
            // Joins the texts with ", " and no trailing separator: ["A", "B", "C"] gives "A, B,
            // C", and an empty list gives an empty string.
            string value = "";
            for (int i = 0; i < installedActivitiesIDs.Count; i++)
                value += installedActivitiesIDs[i] + ((i < installedActivitiesIDs.Count - 1) ? ", " : "");

            // establish a new key
            this.BeginEdit();
            // The key is registered on the case file for the Activity type only when it is
            // missing, so repeated calls reuse it. A later call with the same key replaces the
            // earlier value. The change is wrapped in BeginEdit and EndEdit.
            string[] test = this.OwningBowTieCaseFile.GetUserDataKeys(typeof(Activity));
            if (Array.IndexOf<string>(test, key) < 0)
                this.OwningBowTieCaseFile.AddUserDataKey(typeof(Activity), key, "", false, "");

            this.UserData[key] = value;
            this.EndEdit();
        }

        #endregion

        #region Queries

        /// <summary>
        /// Flattens the direct Questions of each given activity in list order. Child activities are
        /// not searched, and a question shared by two activities appears twice.
        /// </summary>
        public static List<Question> GetAllQuestions(List<Activity> activities) {
            List<Question> result = new List<Question>();
            foreach (Activity activity in activities) {

                foreach (Question question in activity.Questions) {
                    result.Add(question);
                }
            }
            return result;
        }

        #endregion
    }
}
