/*
 * Models a named, coded location that timeline events link to, with display colours and a hatch
 * pattern. String and colour setters call EnsureWritable before storing, and Validate requires
 * both Code and Description. ValidateEvent is what TimelineEvent calls to reject a location whose
 * parent differs from the parent of the event's column. Serialize and Deserialize write and read
 * one XML element in matching order, and the static DeserializeLocations reads a separate list of
 * locations that only some older file versions contain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    [TypeDescription("Timeline Location", "Timeline Locations", "Loc.")]
    public class TimelineLocation : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// Static, so it is shared by every case file in the process; it stays null until
        /// DeserializeLocations first runs and is replaced on each call.
        /// </summary>
        private static EntityList<TimelineLocation> fAll = null;

        // Fields for storing data
        private string fCode = "";
        private string fName = "";
        private string fLongDescription = "";
        private Color fColor = Color.White;
        private Color fTextColor = Color.Black;
        private Color fPatternColor = Color.White;
        private HatchStyle fPattern = (HatchStyle)(-1); // no pattern

        public TimelineLocation(BowTieCaseFile p_CaseFile)
            : base(p_CaseFile)
        {
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return fCode; }
            set
            {
                EnsureWritable();
                fCode = value;
            }
        }

        /// <summary>
        /// The Description of this entity
        /// </summary>
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            // The Description property is backed by fName and shown as "Name", while
            // LongDescription is shown as "Description"; XML element names follow the property
            // names.
            get { return fName; }
            set
            {
                EnsureWritable();
                fName = value;
            }
        }

        /// <summary>
        /// The LongDescription of this entity
        /// </summary>
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get { return fLongDescription; }
            set
            {
                EnsureWritable();
                fLongDescription = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Color", PropertyCategory.None)]
        public Color Color
        {
            get { return fColor; }
            set
            {
                // EnsureWritable runs even when the new colour equals the current one; only the
                // assignment is skipped.
                EnsureWritable();
                if (value != fColor)
                {
                    fColor = value;
                }
            }
        } // Color

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Text Color", PropertyCategory.None)]
        public Color TextColor
        {
            get { return fTextColor; }
            set
            {
                EnsureWritable();
                if (value != fTextColor)
                {
                    fTextColor = value;
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        public Color PatternColor
        {
            get { return fPatternColor; }
            set
            {
                EnsureWritable();
                if (value != fPatternColor)
                {
                    fPatternColor = value;
                }
            }
        }


        /// <summary>
        /// The pattern to be used use when filling this entity
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public HatchStyle Pattern
        {
            get { return fPattern; }
            set
            {
                EnsureWritable();
                if (value != fPattern)
                {
                    fPattern = value;
                }
            }
        } // Pattern

        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();

            // Both checks run independently, so a location with neither code nor description
            // yields two errors.
            if (Description == null || Description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

            if (Code == null || Code.Length == 0)
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));

            return errors.ToArray();
        } // Validate()

        /// <summary>
        /// Implementation of the abstract property from Entity and GraphableEntity.
        /// </summary>
        public override string Text
        {
            get
            {
                // Code "A1" with Description "Yard" gives "A1 Yard"; Code "  " trims to length 0
                // and gives just "Yard". The untrimmed code is used when included, so " A1" gives
                // " A1 Yard".
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }

        internal void ValidateEvent(TimelineEvent p_Event)
        {
            if (p_Event == null) return;
            // The null-value location and any location outside the tree or without a parent are
            // accepted for any event.
            if (IsNullValue) return;
            if (!IsPartOfCaseFileTree) return;
            if (Parent == null) return;

            // Events not yet placed in a column, or whose column has no parent, are accepted as
            // well; only a fully placed event is compared.
            if (!(p_Event.Parent is TimelineColumn)) return;
            TimelineColumn column = (TimelineColumn)p_Event.Parent;

            if (column.Parent == null) return;
            // The location's parent must be the same object as the column's parent; a mismatch
            // throws instead of returning an error.
            if (Parent != column.Parent) throw new ApplicationException("TimelineLocation not part of parent Incident locations");
        } // ValidateEvent

        /// <summary>
        /// Column order must match CreateListViewItem: Code is the item text and Description the
        /// first sub-item.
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
            AbstractListViewItem item = new AbstractListViewItem(Code);

            item.SubItems.Add(new AbstractListViewSubItem(Description));
            item.Tag = this;

            return item;
        } // CreateListViewItem()


        internal override void Serialize(BowTieXmlWriter p_XmlWriter)
        {
            p_XmlWriter.BeginElement("TimelineLocation");
            base.Serialize(p_XmlWriter);

            // Element order must match Deserialize, which reads Description, Code,
            // LongDescription, the three colours and Pattern in this same sequence.
            p_XmlWriter.WriteValue("Description", Description);
            p_XmlWriter.WriteValue("Code", Code);
            p_XmlWriter.WriteValue("LongDescription", LongDescription);
            p_XmlWriter.WriteValue("Color", this.Color);
            p_XmlWriter.WriteValue("TextColor", this.TextColor);
            p_XmlWriter.WriteValue("PatternColor", this.PatternColor);
            p_XmlWriter.WriteValue("Pattern", this.Pattern);
            p_XmlWriter.EndElement();
        } // Serialize()

        internal override void Deserialize(XmlCaseReader p_XmlReader)
        {
            p_XmlReader.BeginElement("TimelineLocation");
            base.Deserialize(p_XmlReader);
            // Assigned through the setters, so EnsureWritable runs for each value read.
            Description = p_XmlReader.ReadStringElement("Description");
            Code = p_XmlReader.ReadStringElement("Code");
            LongDescription = p_XmlReader.ReadStringElement("LongDescription");
            Color = p_XmlReader.ReadColorElement("Color");
            TextColor = p_XmlReader.ReadColorElement("TextColor");
            PatternColor = p_XmlReader.ReadColorElement("PatternColor");
            Pattern = p_XmlReader.ReadHatchStyleElement("Pattern");
            p_XmlReader.EndElement();
        } // Deserialize()


        internal static EntityList<TimelineLocation> AllLocations
        {
            get { return fAll; }
        }

        internal static void DeserializeLocations(XmlCaseReader p_XmlReader)
        {
            // A fresh empty list is created on every call, so files outside the version range
            // leave AllLocations empty rather than null or holding a previous file's entries.
            fAll = new EntityList<TimelineLocation>();

            // Only files from VERSION_TIMELINE_LOCATIONS up to, but not including, VERSION_9_9_16
            // carry this separate locations block.
            if (p_XmlReader.fileVersion >= FileVersion.VERSION_TIMELINE_LOCATIONS && p_XmlReader.fileVersion < FileVersion.VERSION_9_9_16)
            {
                p_XmlReader.BeginElement("TimelineLocations");

                // ID and UserDataCollection are skipped so the reader is positioned at Entries;
                // they must come in this order in the file.
                p_XmlReader.SkipElement("ID");
                p_XmlReader.SkipElement("UserDataCollection");

                p_XmlReader.ReadEntityList(fAll, "Entries");
                p_XmlReader.EndElement();
            }

        } // DeserializeLocations()

    } // TimelineLocation
}
