/*
 * Models two parts of an incident timeline: a column that pairs a date and time with a free-text
 * description, display colors and an owned list of events, and an actor with a code, name, long
 * description and colors. Each property setter calls EnsureWritable before changing its field, and
 * both types build list-view headers and rows whose order must stay matched. Serialize and
 * Deserialize write and read XML elements in the same fixed order, with Deserialize branching on
 * the file version to accept older layouts. An event added to a column has its links validated,
 * and an actor checks that it shares a parent with the column holding a given event. Files from
 * version four up to before version ten keep actors in one shared list, which LoadActors places in
 * a static field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// A point on the incident timeline that owns its events; a DateAndTime equal to
    /// DateTimeOffset.MinValue means the column has no date.
    /// </summary>
    [TypeDescription( "Timeline Column", "Timeline Columns", "Column")]
    public class TimelineColumn : GraphableEntity, IHasColors, IHasDescription
    {
        /// <summary>
        /// Created with this column as owner; every event added to it afterwards is passed to
        /// timelineEvents_ItemAdded.
        /// </summary>
        EntityList<TimelineEvent> timelineEvents;

        string description = "";
        /// <summary>
        /// MinValue means "no date": FormattedDateTime returns an empty string for it, and
        /// CanEditInPlace treats the column as undated.
        /// </summary>
        DateTimeOffset dateAndTime = DateTimeOffset.MinValue;
        /// <summary>
        /// Stored and serialized with the date, but FormattedDateTime does not use it.
        /// </summary>
        string dateAndTimeTimeZoneId = "";
        /// <summary>
        /// Empty means FormattedDateTime uses the culture's general "G" pattern.
        /// </summary>
        string dateTimeFormat = "";
        
        Color color = Color.White;
        Color textColor = Color.Black;
        Color patternColor = Color.White;
        /// <summary>
        /// Starts as -1 cast to HatchStyle, a value outside the enumeration's named members, and is
        /// serialized as is.
        /// </summary>
        System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

        /// <summary>
        /// The handler is attached here, so events added to the list from now on get their links
        /// validated.
        /// </summary>
        public TimelineColumn( BowTieCaseFile b ):base(b)
        {
            timelineEvents = new EntityList<TimelineEvent>(this, false);
            timelineEvents.ItemAdded += new EntityList<TimelineEvent>.ItemAddedEventHandler(timelineEvents_ItemAdded);
        }

        #region Properties

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineEvent))]
        public EntityList<TimelineEvent> TimelineEvents
        {
            get
            {
                return timelineEvents;
            }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Qualitative Date Time", PropertyCategory.None)]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                // Every setter in this class calls EnsureWritable before it changes its field.
                EnsureWritable();
                this.description = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Date and Time", PropertyCategory.None)]
        public DateTimeOffset DateAndTime
        {
            get
            {
                return this.dateAndTime;
            }
            set
            {
                EnsureWritable();
                this.dateAndTime = value;
            }
        }

        [PropertyDescription("Time Zone ID", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public string DateAndTimeTimeZoneId
        {
            get
            {
                return this.dateAndTimeTimeZoneId;
            }
            set
            {
                EnsureWritable();
                this.dateAndTimeTimeZoneId = value;
            }
        }
        
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Date and Time Format", PropertyCategory.None)]
        public string DateAndTimeFormat
        {
            get
            {
                return this.dateTimeFormat;
            }
            set
            {
                EnsureWritable();
                this.dateTimeFormat = value;
            }
        }

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                EnsureWritable();
                if (value != this.color)
                {
                    this.color = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Text Color", PropertyCategory.None)]
        public Color TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.textColor)
                {
                    this.textColor = value;
                }
            }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {
            get
            {
                return this.patternColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.patternColor)
                {
                    this.patternColor = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                EnsureWritable();
                if (value != this.pattern)
                {
                    this.pattern = value;
                }
            }
        }


        #endregion Properties

        /// <summary>
        /// A column has no required fields, so the returned array is always empty.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();

            // nothing to do here really

            return list.ToArray();
        }


        /// <summary>
        /// Runs once for each event added to TimelineEvents and validates that event's links.
        /// </summary>
        void timelineEvents_ItemAdded(object sender, CollectionModifiedEventArgs e)
        {
            TimelineEvent timelineEvent = (TimelineEvent)e.Item;
            timelineEvent.ValidateLinks();
        }

        /// <summary>
        /// Re-validates the links of every owned event, but only while the column is in the case
        /// file tree and has a parent; otherwise it returns without touching any event.
        /// </summary>
        internal void RefreshTimelineEvents()
        {
            if (!IsPartOfCaseFileTree)
                return;

            if (Parent == null)
                return;

            foreach (TimelineEvent timelineEvent in this.TimelineEvents)
            {
                timelineEvent.ValidateLinks();
            }
        }

        

        public override string Text
        {
            get
            {
                // Trim drops the joining space when either part is empty; an undated column with
                // Description "Fire" gives "Fire", not " Fire".
                return (FormattedDateTime + " " + Description).Trim();
            }
        }

        public string FormattedDateTime
        {
            get
            {
                // Stays empty when the date is unset (MinValue).
                string ret = "";
                if (this.DateAndTime != DateTimeOffset.MinValue )
                {
                    string format = "G";

                    // A stored custom format replaces "G"; for example "HH:mm" shows only the hour
                    // and minute.
                    if (this.DateAndTimeFormat != "")
                        format = DateAndTimeFormat;

                    // A stored pattern that DateTimeOffset.ToString rejects throws
                    // FormatException; the catch retries with "G", so a bad pattern falls back to
                    // the general format instead of propagating.
                    try
                    {
                        ret = this.DateAndTime.ToString(format, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                    }
                    catch (FormatException)
                    {
                        ret = this.DateAndTime.ToString("G", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                        
                    }
                }
                return ret;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The two headers line up with the two subitems built by CreateListViewItem; only the
            // date header sorts as a date.
            AbstractListViewColumn[] columns = new AbstractListViewColumn[2];

            columns[0] = new AbstractListViewColumn();
            columns[0].Text = GetPropertyDescription("DateAndTime");

            columns[0].SortDataType = AbstractListViewColumn.Sort.Date;

            columns[1] = new AbstractListViewColumn();
            columns[1].Text = GetPropertyDescription("Description");

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            // The item itself has no text, and its subitems hold the formatted date and
            // Description in header order; Tag points the row back to this column.
            AbstractListViewItem item = new AbstractListViewItem();
            item.SubItems.Add(new AbstractListViewSubItem(this.FormattedDateTime));
            item.SubItems.Add(new AbstractListViewSubItem(this.Description));
            item.Tag = this;
            return item;
        }

        public override bool LeftToRight
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the owned event list itself, not a copy, so changes made through Children reach
        /// the column.
        /// </summary>
        public override IBowTieList Children
        {
            get
            {
                return this.timelineEvents;
            }
        }

        /// <summary>
        /// True when there is a description or no date at all; a column with a date but an empty
        /// description returns false.
        /// </summary>
        public bool CanEditInPlace()
        {
            return this.Description != "" ||
                this.DateAndTime == DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Element order must match Deserialize: base data, the properties, then events, Actions
        /// and DocumentLinks, with DocumentLinks written through WriteNonEmptyList.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("TimelineColumn");
            base.Serialize(writer);
            
            // Properties
            writer.WriteValue("Description", Description);
            writer.WriteValue("DateAndTime", DateAndTime);
            writer.WriteValue("DateAndTimeTimeZoneId", DateAndTimeTimeZoneId);
            writer.WriteValue("DateTimeFormat", DateAndTimeFormat);

            writer.WriteValue("Color", Color);
            writer.WriteValue("TextColor", TextColor);
            writer.WriteValue("PatternColor", PatternColor);
            writer.WriteValue("Pattern", Pattern);

            // Save the Collections
            writer.WriteEntityList(timelineEvents, "TimelineEvents");
            writer.WriteEntityList(Actions, "Actions");
            writer.WriteNonEmptyList(DocumentLinks, "DocumentLinks");

            writer.EndElement();
        }

        /// <summary>
        /// Reads the elements in the order Serialize writes them, assigning through the setters so
        /// each value passes EnsureWritable.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("TimelineColumn");
            base.Deserialize(reader);
            
            //Properties
            Description = reader.ReadStringElement("Description");

            // From twelve_beta on, the date carries an offset and a time zone id is stored; for
            // older files only a plain DateTime is read, and DateAndTimeTimeZoneId is not read.
            if (reader.fileVersion >= FileVersion.twelve_beta)
            {
                this.DateAndTime = reader.ReadDateTimeOffsetElement("DateAndTime");
                this.DateAndTimeTimeZoneId = reader.ReadStringElement("DateAndTimeTimeZoneId");
            }
            else
            {
                DateTime oldFormatDateAndTime = reader.ReadDateTimeElement("DateAndTime");
                // The ticks are kept and given a zero offset whatever the DateTime's Kind, so a
                // stored 14:30 becomes 14:30 +00:00.
                this.DateAndTime = new DateTimeOffset( oldFormatDateAndTime.Ticks, TimeSpan.Zero );
            }
            
            DateAndTimeFormat = reader.ReadStringElement("DateTimeFormat");

            Color = reader.ReadColorElement("Color");
            TextColor = reader.ReadColorElement("TextColor");
            PatternColor = reader.ReadColorElement("PatternColor");
            Pattern = reader.ReadHatchStyleElement("Pattern");

            // Collections
            reader.ReadEntityList(timelineEvents, "TimelineEvents");
            reader.ReadEntityList(Actions, "Actions");
            reader.ReadEntityReferences(DocumentLinks, "DocumentLinks");

            reader.EndElement();
        }

        /// <summary>
        /// Compares only DateAndTime and Description, ignoring colors, format, time zone id and
        /// events. DateTimeOffset.Equals compares UTC instants, so one moment written with two
        /// different offsets counts as equal.
        /// </summary>
        public bool IsEquivalent( TimelineColumn other )
        {
            if (other == null)
                return false;

            return this.DateAndTime.Equals(other.DateAndTime) && this.Description == other.Description;
        }

        /// <summary>
        /// Null when the column has no parent or its parent is not an IncidentDiagram.
        /// </summary>
        public IncidentDiagram Incident
        {
            get
            {
                return this.Parent as IncidentDiagram;
            }
        }
    }

    /// <summary>
    /// A participant in incident timelines that lists and Text show as code and name, and that must
    /// share a parent with the column of any event checked through ValidateActorIncident.
    /// </summary>
    [TypeDescription( "Timeline Actor", "Timeline Actors", "Actor.")]
    public class TimelineActor : GraphableEntity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        string code = "";
        string description = "";
        string longDescription = "";

        // Colors
        Color color = Color.White;
        Color textColor = Color.Black;
        Color patternColor = Color.White;
        System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

        /// <summary>
        /// Shared by all actors; LoadActors replaces it on each call, and it stays null until
        /// LoadActors first runs.
        /// </summary>
        static EntityList<TimelineActor> entries;

        public TimelineActor(BowTieCaseFile b)
            : base(b)
        {
            // The defaults are set through the setters, so EnsureWritable already runs during
            // construction.
            InitializeDefaults();
        }

        internal void InitializeDefaults()
        {
            // The fill and pattern colors get the same RGB value, and TextColor keeps its black
            // default.
            this.Color = Color.FromArgb(255, 253, 242);
            this.PatternColor = Color.FromArgb(255, 253, 242);
        }

        #region Properties

        [PropertyDescription( "Code", PropertyCategory.None )]
        [Searchable(UseAutoComplete=true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                EnsureWritable();
                code = value;
            }
        }

        [Searchable( UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true )]
        [PropertyDescription( "Name", PropertyCategory.None )]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                EnsureWritable();
                description = value;
            }
        }

        [Searchable(UseAutoComplete=false, UseInSpellCheck=true, UseInTextSearch=true)]
        [PropertyDescription( "Description", PropertyCategory.None )]
        public string LongDescription
        {
            get
            {
                return longDescription;
            }
            set
            {
                EnsureWritable();
                longDescription = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Color", PropertyCategory.None)]
        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                EnsureWritable();
                if (value != this.color)
                {
                    this.color = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Text Color", PropertyCategory.None)]
        public Color TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.textColor)
                {
                    this.textColor = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        public Color PatternColor
        {
            get
            {
                return this.patternColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.patternColor)
                {
                    this.patternColor = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                EnsureWritable();
                if (value != this.pattern)
                {
                    this.pattern = value;
                }
            }
        }


        #endregion Properties

        /// <summary>
        /// A null or empty Description is the only error reported; Code may be empty.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();

            // Description must be present
            if (Description == null || Description.Length == 0)
                list.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

            return list.ToArray();
        }

        public override string Text
        {
            get
            {
                // A blank Code counts as missing: Code "A1" with Description "Pilot" gives "A1
                // Pilot", while Code "  " gives just "Pilot". A non-blank Code is printed
                // untrimmed.
                return this.Code.Trim().Length > 0 ?
                    this.Code + " " + this.Description :
                    this.Description; 
            }
        }

        /// <summary>
        /// Returns without a check for a null event, for the null actor, for an actor that is
        /// detached or has no parent, and for an event outside a TimelineColumn or whose column has
        /// no parent. Only when all of these are present does it compare parents and throw on a
        /// mismatch.
        /// </summary>
        internal void ValidateActorIncident( TimelineEvent timelineEvent )
        {
            if (timelineEvent == null)
                return;
            
            if (IsNullValue) // Don't do this on the null timeline actor
                return;

            
            if (!IsPartOfCaseFileTree)
                return;

            if (Parent == null)
                return;

            TimelineColumn col = timelineEvent.Parent as TimelineColumn;
            if (col == null)
                return;
          
            if (col.Parent == null)
            {
                return;
            }

            // The actor and the event's column must share one parent.
            if (Parent != col.Parent)
                throw new System.ApplicationException("TimelineActor not part of parent Incident Actors");
        }

        /// <summary>
        /// Header order matches CreateListViewItem, where Code is the item text and Description the
        /// single subitem.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[2];

            columns[0] = new AbstractListViewColumn();
            columns[0].Text = GetPropertyDescription("Code");

            columns[1] = new AbstractListViewColumn();
            columns[1].Text = GetPropertyDescription("Description");

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.Code);
            item.SubItems.Add(new AbstractListViewSubItem(this.Description));
            item.Tag = this;
            return item;
        }

        /// <summary>
        /// Writes Description before Code; Deserialize reads them in the same order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("TimelineActor");

            base.Serialize(writer);

            // Properties
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("LongDescription", this.LongDescription);

            // Color
            writer.WriteValue("Color", this.Color);
            writer.WriteValue("TextColor", this.TextColor);
            writer.WriteValue("PatternColor", this.PatternColor);
            writer.WriteValue("Pattern", this.Pattern);

            // Save the Collections
            writer.WriteEntityList(Actions, "Actions");
            writer.WriteNonEmptyList(DocumentLinks, "DocumentLinks");

            writer.EndElement();
        }

        /// <summary>
        /// Before fourteen_alpha2 the header is read by hand: an optional ID, then user data only
        /// from nine_sp1 on. Newer files use base.Deserialize. Actions and DocumentLinks are read
        /// only from fourteen_alpha2 files onward.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("TimelineActor");

            if (reader.fileVersion < FileVersion.fourteen_alpha2)
            {
                this.UniqueID = reader.ReadOptionalInt("ID");

                // Only a non-negative id is registered with the reader.
                if (this.UniqueID >= 0)
                    reader.AddEntity(this);

                if (reader.fileVersion >= FileVersion.nine_sp1)
                    this.UserData.Deserialize(reader);
            }
            else
            {
                base.Deserialize(reader);
            }
            
            // Properties
            Description = reader.ReadStringElement("Description");
            Code = reader.ReadStringElement("Code");
            LongDescription = reader.ReadStringElement("LongDescription");

            Color = reader.ReadColorElement("Color");
            TextColor = reader.ReadColorElement("TextColor");
            PatternColor = reader.ReadColorElement("PatternColor");
            Pattern = reader.ReadHatchStyleElement("Pattern");

            // Load the Collections
            if (reader.fileVersion >= FileVersion.fourteen_alpha2)
            {
                reader.ReadEntityList(Actions, "Actions");
                reader.ReadEntityReferences(DocumentLinks, "DocumentLinks");
            }

            reader.EndElement();
        }

        internal static EntityList<TimelineActor> AllActors
        {
            get
            {
                return entries;
            }
        }

        /// <summary>
        /// Always replaces the static list with a new empty one, and fills it only for files from
        /// version four up to, but not including, ten, where actors sit in one shared
        /// TimelineActors element whose ID and user data are skipped. For any other version
        /// AllActors stays empty.
        /// </summary>
        internal static void LoadActors(XmlCaseReader reader)
        {
            entries = new EntityList<TimelineActor>();

            if (reader.fileVersion >= FileVersion.four &&
                reader.fileVersion < FileVersion.ten)
            {
                //Load in the old TimelineActors list - as a shared list
                reader.BeginElement("TimelineActors");
                reader.SkipElement("ID");
                reader.SkipElement("UserDataCollection");

                reader.ReadEntityList(entries, "Entries");
                reader.EndElement();
            }
        }

        /// <summary>
        /// Throws NotImplementedException on every call, so nothing may query layout direction on
        /// an actor.
        /// </summary>
        public override bool LeftToRight
        {
            get
            {
                throw new NotImplementedException("LeftToRight should never be called on an TimelineActor");
            }
        }

        /// <summary>
        /// Returns a new empty list on every call, so an actor has no children and changes to the
        /// result are not kept.
        /// </summary>
        public override IBowTieList Children
        {
            get
            {
                return new EntityList<Entity>();
            }
        }
    }
}
