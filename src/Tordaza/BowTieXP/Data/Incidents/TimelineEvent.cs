/*
 * Models one event on an incident timeline: a name and description plus links to an actor, a
 * location, a category and a confidence level, each kept pointing at an object rather than null.
 * The constructor points every link at the case file's null-value object, and each link setter
 * validates the new target, sends a before-change notice to the old target, moves the
 * property-changed subscription across, then sends an after-change notice to the new target. Actor
 * and location links are checked against the event's incident both when set and through
 * ValidateLinks. Serialize and Deserialize write and read one XML element in a fixed field order,
 * with legacy date fields read only from older files.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// TimelineEvents are part of a Timeline.
    /// </summary>
    [TypeDescription("Timeline Event", "Timeline Events", "Storyb.Evt.")]
    public class TimelineEvent : GraphableEntity
    {
        // Fields for storing data
        private TimelineActor fTimelineActor = null; // must not be null
        private TimelineLocation fTimelineLocation = null; // must not be null
        private TimelineCategory fTimelineCategory = null; // must not be null
        private TimelineConfidenceLevel fTimelineConfidenceLevel = null; // must not be null
        private string fName = "";
        private string fDescription = "";

        // Fields for upconverting older versions
        internal DateTime dateAndTime = DateTime.MinValue;
        internal string dateTimeFormat = "";
        internal string qualitativeDateAndTime = ""; // An extra fragment that was sometimes used on Dates


        public TimelineEvent(BowTieCaseFile p_CaseFile)
            : base(p_CaseFile)
        {
            // Starting every link at a null-value object lets the setters call
            // NotifyBeforePropertyChanged on the old target without a null check.
            fTimelineActor = p_CaseFile.TimelineActorNullValue;
            fTimelineLocation = p_CaseFile.TimelineLocationNullValue;
            fTimelineCategory = p_CaseFile.TimelineCategoryNullValue;
            fTimelineConfidenceLevel = p_CaseFile.TimelineConfidenceLevelNullValue;
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return fName; }
            set
            {
                EnsureWritable();
                fName = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return fDescription; }
            set
            {
                EnsureWritable();
                fDescription = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Actor", PropertyCategory.None)]
        public TimelineActor TimelineActor
        {
            get { return fTimelineActor; }
            set
            {
                // Runs before the equality test, so it is applied even when the same actor is
                // assigned again.
                base.AssertSetAllowed(typeof(TimelineEvent), value);
                if (fTimelineActor != value)
                {
                    ValidateNewPropertyValue(value);
                    // Checked before any notification or assignment, so if the actor rejects this
                    // event the field and subscriptions stay unchanged.
                    value.ValidateActorIncident(this);
                    // The before notice goes to the outgoing actor and the after notice to the
                    // incoming one, and only the current actor is subscribed between them.
                    fTimelineActor.NotifyBeforePropertyChanged(this, "TimelineActor");
                    UnsubscribePropertiesChangedHandler(fTimelineActor);
                    fTimelineActor = value;
                    SubscribePropertiesChangedHandler(fTimelineActor);
                    fTimelineActor.NotifyAfterPropertyChanged(this, "TimelineActor");
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Location", PropertyCategory.None)]
        public TimelineLocation TimelineLocation
        {
            get { return fTimelineLocation; }
            set
            {
                base.AssertSetAllowed(typeof(TimelineEvent), value);
                if (fTimelineLocation != value)
                {
                    ValidateNewPropertyValue(value);
                    // TimelineLocation.ValidateEvent throws when a real location belongs to a
                    // different parent than the event's column, which stops the assignment before
                    // anything changes.
                    value.ValidateEvent(this);
                    fTimelineLocation.NotifyBeforePropertyChanged(this, "TimelineLocation");
                    UnsubscribePropertiesChangedHandler(fTimelineLocation);
                    fTimelineLocation = value;
                    SubscribePropertiesChangedHandler(fTimelineLocation);
                    fTimelineLocation.NotifyAfterPropertyChanged(this, "TimelineLocation");
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Category", PropertyCategory.None)]
        public TimelineCategory TimelineCategory
        {
            get { return fTimelineCategory; }
            set
            {
                base.AssertSetAllowed(typeof(TimelineEvent), value);
                if (fTimelineCategory != value)
                {
                    // Unlike actor and location, category has no cross-check against the event;
                    // only the shared validation runs.
                    ValidateNewPropertyValue(value);
                    fTimelineCategory.NotifyBeforePropertyChanged(this, "TimelineCategory");
                    UnsubscribePropertiesChangedHandler(fTimelineCategory);
                    fTimelineCategory = value;
                    SubscribePropertiesChangedHandler(fTimelineCategory);
                    fTimelineCategory.NotifyAfterPropertyChanged(this, "TimelineCategory");
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Confidence Level", PropertyCategory.None)]
        public TimelineConfidenceLevel TimelineConfidenceLevel
        {
            get { return fTimelineConfidenceLevel; }
            set
            {
                base.AssertSetAllowed(typeof(TimelineEvent), value);
                if (fTimelineConfidenceLevel != value)
                {
                    // As with category, no incident cross-check is made for the confidence level.
                    ValidateNewPropertyValue(value);
                    fTimelineConfidenceLevel.NotifyBeforePropertyChanged(this, "TimelineConfidenceLevel");
                    UnsubscribePropertiesChangedHandler(fTimelineConfidenceLevel);
                    fTimelineConfidenceLevel = value;
                    SubscribePropertiesChangedHandler(fTimelineConfidenceLevel);
                    fTimelineConfidenceLevel.NotifyAfterPropertyChanged(this, "TimelineConfidenceLevel");
                }
            }
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();

            // Only null or zero length fails, so a name of one space (Length 1) passes; at most
            // one error is returned.
            if (fName == null || fName.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));

            return errors.ToArray();
        } // Validate()


        /// <summary>
        /// Rechecks both links against the event's current placement, for example once the event
        /// sits in a column; does nothing while the event is outside the case file tree or has no
        /// parent.
        /// </summary>
        internal void ValidateLinks()
        {
            if (!IsPartOfCaseFileTree) return;

            if (Parent == null) return;

            // Either call may throw, leaving the links as they are for the caller to handle.
            fTimelineLocation.ValidateEvent(this);
            fTimelineActor.ValidateActorIncident(this);
        }

        public IncidentDiagram Incident
        {
            get
            {
                // The incident is reached only through a TimelineColumn parent; any other parent,
                // or none, gives null.
                TimelineColumn col = Parent as TimelineColumn;
                if (col != null)
                    return col.Incident;
                else
                    return null;
            }
        } // Incident

        /// <summary>
        /// Implementation of the abstract property from Entity and GraphableEntity.
        /// </summary>
        public override string Text
        {
            get
            {
                return fName;
            }
        }

        /// <summary>
        /// Gets an index which identifies this Entity in the TreeView.
        /// 
        /// Overridden in subclasses to return an index of  a specific image
        /// </summary>
        public override Entity.ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.BallPurple;
            }
        }

        /// <summary>
        /// Column order must match CreateListViewItem: the first column holds the item text (Name)
        /// and the second its first sub-item (Description).
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[2];

            columns[0] = new AbstractListViewColumn();
            columns[0].Text = GetPropertyDescription("Name");

            columns[1] = new AbstractListViewColumn();
            columns[1].Text = GetPropertyDescription("Description");

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Name);

            item.SubItems.Add(new AbstractListViewSubItem(Description));
            // Tag carries the event itself so a selected row can be mapped back to it.
            item.Tag = this;

            return item;
        } // CreateListViewItem()

        public override bool LeftToRight
        {
            get
            {
                // Always throws, so callers must not ask a timeline event for direction.
                throw new ArgumentException("LeftToRight should never be called on a TimelineEvent");
            }
        }

        public override IBowTieList Children
        {
            // A new empty list on each call: an event exposes no children here.
            get { return new EntityList<Entity>(); }
        }

        /// <summary>
        /// Element order here must match Deserialize exactly, since the reader consumes elements in
        /// sequence.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter p_XmlWriter)
        {
            p_XmlWriter.BeginElement("TimelineEvent");
            base.Serialize(p_XmlWriter);

            p_XmlWriter.WriteValue("Name", this.Name);
            p_XmlWriter.WriteValue("Description", this.Description);
            p_XmlWriter.WriteLink("TimelineActor", this.TimelineActor);
            p_XmlWriter.WriteLink("TimelineLocation", this.TimelineLocation);
            p_XmlWriter.WriteLink("TimelineCategory", this.TimelineCategory);
            p_XmlWriter.WriteLink("TimelineConfidenceLevel", this.TimelineConfidenceLevel);
            // Defaults are written as null or Color.Empty rather than the current value.
            p_XmlWriter.WriteValue("ExtraInfoFont", IsDefaultExtraInfoFont ? null : this.ExtraInfoFont);
            p_XmlWriter.WriteValue("ExtraInfoFontColor", IsDefaultExtraInfoFontColor ? System.Drawing.Color.Empty : this.ExtraInfoFontColor);
            // Actions are written as full entities, while document links are read back with
            // ReadEntityReferences.
            p_XmlWriter.WriteEntityList(this.Actions, "Actions");
            p_XmlWriter.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");

            p_XmlWriter.EndElement();
        } // Serialize()

        /// <summary>
        /// Values are assigned through the property setters, so write checks, link validation and
        /// change notifications all run while loading.
        /// </summary>
        internal override void Deserialize(XmlCaseReader p_XmlReader)
        {
            p_XmlReader.BeginElement("TimelineEvent");
            base.Deserialize(p_XmlReader);

            Name = p_XmlReader.ReadStringElement("Name");
            Description = p_XmlReader.ReadStringElement("Description");

            // Files below VERSION_12 hold the date fields between Description and the links; newer
            // files have none and nothing is read. DateTimeFormat exists only from VERSION_9_9_16,
            // so a VERSION_9_9_16 file reads three date elements and an older one two.
            if (p_XmlReader.fileVersion < FileVersion.VERSION_12)
            {
                dateAndTime = p_XmlReader.ReadDateTimeElement("DateAndTime");

                if (p_XmlReader.fileVersion >= FileVersion.VERSION_9_9_16)
                    dateTimeFormat = p_XmlReader.ReadStringElement("DateTimeFormat");

                qualitativeDateAndTime = p_XmlReader.ReadStringElement("QualitativeDateAndTime");
            }

            // The reader is given the expected type for each link and the result is cast back; a
            // link of another type would fail at the cast.
            TimelineActor = (TimelineActor)p_XmlReader.ReadLinkedEntity("TimelineActor", typeof(TimelineActor));
            TimelineLocation = (TimelineLocation)p_XmlReader.ReadLinkedEntity("TimelineLocation", typeof(TimelineLocation));
            TimelineCategory = (TimelineCategory)p_XmlReader.ReadLinkedEntity("TimelineCategory", typeof(TimelineCategory));
            TimelineConfidenceLevel = (TimelineConfidenceLevel)p_XmlReader.ReadLinkedEntity("TimelineConfidenceLevel", typeof(TimelineConfidenceLevel));
            ExtraInfoFont = p_XmlReader.ReadFontElement("ExtraInfoFont");
            ExtraInfoFontColor = p_XmlReader.ReadColorElement("ExtraInfoFontColor");
            p_XmlReader.ReadEntityList(this.Actions, "Actions");
            p_XmlReader.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");

            p_XmlReader.EndElement();
        } // Deserialize()


    } // TimelineEvent
}
