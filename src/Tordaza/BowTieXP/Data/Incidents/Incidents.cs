using Tordaza.BowTieXP.Notifications;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// A category for entries in a timeline.
    /// </summary>
    [TypeDescription("Timeline Category", "Timeline Categories", "Cat.")]
    public class TimelineCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {			
        /// <summary>
        /// This class mirrors TimelineConfidenceLevel member for member, including defaults,
        /// validation and XML layout. Only the XML element name differs.
        /// </summary>
        private string m_code = "";
        private string m_description = "";
        private string m_longDescription = "";
        private Color m_color = System.Drawing.Color.White;
        private Color m_textColor = System.Drawing.Color.Black;
        private Color m_patternColor = System.Drawing.Color.White;
        /// <summary>
        /// -1 is not one of the HatchStyle members, which start at 0. Code that reads Pattern must
        /// handle this default separately from real hatch styles.
        /// </summary>
        private System.Drawing.Drawing2D.HatchStyle m_pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="anOwningBowTieCaseFile">The CaseFile this entity belongs to</param>
        public TimelineCategory(BowTieCaseFile anOwningBowTieCaseFile) : base(anOwningBowTieCaseFile)
        {
        }



        /// <summary>
        /// Returns the code assigned to this entity.
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
		{
			get {return m_code;}
			set 
			{
				// The check runs before the field changes, so if it throws, the old value stays.
				// LoadFrom assigns through these setters, so loading passes through the same
				// check.
				EnsureWritable();
				m_code = value;
			}
		} 
 


        /// <summary>
        /// The Description of the item
        /// </summary>
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
		{
			get {return m_description;}
			set 
			{
                EnsureWritable();
				m_description = value;
			}
		} 
        



        /// <summary>
        /// The long description
        /// </summary>
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
		{
			get {return m_longDescription;}
			set
			{
				EnsureWritable();
				m_longDescription = value;
			}
		}
        



        /// <summary>
        /// The color of the item.
        /// </summary>
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public System.Drawing.Color Color
		{
			get {return m_color;}
			set 
			{
				EnsureWritable();
				// Color equality also compares the colour's name and kind, not only its ARGB
				// value. A named White and FromArgb(255, 255, 255, 255) count as different, so the
				// assignment still happens.
				if (value != m_color)
				{
					m_color = value;
				}
			}
		}
        


        /// <summary>
        /// The color of the Text of the item.
        /// </summary>
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color TextColor
		{
			get {return m_textColor;}
			set 
			{
				EnsureWritable();
				if (value != m_textColor)
				{
					m_textColor = value;
				}
			}
		}



        /// <summary>
        /// The color of the background pattern color of the item.
        /// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Pattern color", PropertyCategory.None)]
        public System.Drawing.Color PatternColor
		{
			get {return m_patternColor;}
			set 
			{
				EnsureWritable();
				if (value != m_patternColor)
				{
					m_patternColor = value;
				}
			}
		}
        


        /// <summary>
        /// The background pattern of the item (solid, hatching).
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
		{
			get {return m_pattern;}
			set 
			{
				EnsureWritable();
				if (value != m_pattern)
				{
					m_pattern = value;
				}
			}
		}
        

        /// <summary>
        /// Checks that the name and the code are filled in.
        /// </summary>
        /// <returns>The validation errors found</returns>
		public override ValidationError[] Validate()
		{
			List<ValidationError> res = new List<ValidationError>();
			// Only null or zero-length values fail, so whitespace passes. The Description error
			// comes before the Code error. When both are filled in, an empty array is returned
			// rather than null.
			if (Description == null || Description.Length == 0) res.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			if (Code == null || Code.Length == 0) res.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			return res.ToArray();
		}



        /// <summary>
        /// Override for the text
        /// </summary>
        public override string Text
		{
			get
			{
				// Code must not be null here because Trim is called on it. Code "A1" with
				// Description "Fire" gives "A1 Fire". Code "  " gives just "Fire", even though
				// Validate accepts a whitespace-only code.
				return Code.Trim().Length > 0 ? Code + " " + Description : Description;
			}
		}



        /// <summary>
        /// Creates the column headers
        /// </summary>
        /// <returns>A collection of columns</returns>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]
            {                
                new AbstractListViewColumn() { Text = GetPropertyDescription("Code") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }
            };
        }



        /// <summary>
        /// Creates an item for use in list views
        /// </summary>
        /// <returns>A ListViewItem representing the item</returns>
		public override AbstractListViewItem CreateListViewItem()
		{
            // The item text and sub-item must follow the order of CreateColumnHeaders, which is
            // Code first and then Description. Tag lets a selected row be mapped back to this
            // entity.
            AbstractListViewItem item = new AbstractListViewItem(Code);
			item.SubItems.Add(new AbstractListViewSubItem(Description));
			item.Tag = this;	
			return item;
		}



        /// <summary>
        /// Saves the category to XML
        /// </summary>
        internal override void Serialize(BowTieXmlWriter w)
		{
			w.BeginElement("TimelineCategory");

			// Base data is written after BeginElement, so it sits inside the TimelineCategory
			// element. LoadFrom reads it at the same point.
			base.Serialize(w);
			// The write order here must match the read order in LoadFrom: Description, Code,
			// LongDescription, the three colours, then Pattern.
			w.WriteValue("Description", Description);
            w.WriteValue("Code", Code);
            w.WriteValue("LongDescription", LongDescription);
			w.WriteValue("Color", Color);
			w.WriteValue("TextColor", TextColor);
			w.WriteValue("PatternColor", PatternColor);
			w.WriteValue("Pattern", Pattern);
		
			w.EndElement();
		
		}



        /// <summary>
        /// Reads the category from XML
        /// </summary>
        internal override void Deserialize(XmlCaseReader r)
		{
			r.BeginElement("TimelineCategory");
			
			base.Deserialize(r);
			// Values are read in the order SaveTo writes them. Any field added to one method needs
			// the same position in the other.
			Description = r.ReadStringElement("Description");
            Code = r.ReadStringElement("Code");
            LongDescription = r.ReadStringElement("LongDescription");
			Color = r.ReadColorElement("Color");
			TextColor = r.ReadColorElement("TextColor");
			PatternColor = r.ReadColorElement("PatternColor");
			Pattern = r.ReadHatchStyleElement("Pattern");

			r.EndElement();

        }

    }


 



    /// <summary>
    /// Holds the timeline confidence levels defined in the case file.
    /// </summary>
    [TypeDescription("Timeline Confidence Levels", "Timeline Confidence Level Containers","Conf. Lvl. cont.")]
    public class TimelineConfidenceLevelContainer : ContainerEntity
    {
        private EntityList<TimelineConfidenceLevel> m_timelineConfidenceLevels;



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="anOwningBowTieCaseFile">The CaseFile this entity belongs to</param>
        public TimelineConfidenceLevelContainer(BowTieCaseFile anOwningBowTieCaseFile) : base(anOwningBowTieCaseFile)
        {
            m_timelineConfidenceLevels = new EntityList<TimelineConfidenceLevel>(this, false);
        }



        /// <summary>
        /// A list of the confidence levels
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineConfidenceLevel))]
        public EntityList<TimelineConfidenceLevel> TimelineConfidenceLevels { get { return m_timelineConfidenceLevels; } }



        /// <summary>
        /// Saves to XML
        /// </summary>
        /// <param name="w">The writer to save to</param>
        internal override void Serialize(BowTieXmlWriter w)
        {
            w.BeginElement("TimelineConfidenceLevels");
            
            base.Serialize(w);
            // The list element name "Entries" must match the name used in LoadFrom, or the levels
            // are not read back.
            w.WriteEntityList(TimelineConfidenceLevels, "Entries"); 
            
            w.EndElement();
        }



        /// <summary>
        /// Reads from XML
        /// </summary>
        /// <param name="r">The reader to read from</param>
        internal override void Deserialize(XmlCaseReader r)
        {
            r.BeginElement("TimelineConfidenceLevels");

            base.Deserialize(r);
            // Entries are read into the existing list owned by this container, which the
            // constructor creates.
            r.ReadEntityList(TimelineConfidenceLevels, "Entries");

            r.EndElement();
        }



        /// <summary>
        /// The container is read-only when the lookup table container of the case file is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                // A container with no case file is never read-only, so it can still be filled.
                if(OwningBowTieCaseFile == null)
                    return false;
                // Read-only state is not stored here. It always follows the case file's lookup
                // table container.
                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }



    /// <summary>
    /// Represents a confidence level for entries in a timeline.
    /// </summary>
    [TypeDescription("Timeline Confidence Level", "Timeline Confidence Levels", "Conf. Lvl.")]
    public class TimelineConfidenceLevel : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// This class mirrors TimelineCategory member for member. Only the element name
        /// "TimelineConfidenceLevel" differs.
        /// </summary>
        private string m_code = "";
        private string m_description = "";
        private string m_longDescription = "";
        private Color m_color = System.Drawing.Color.White;
        private Color m_textColor = System.Drawing.Color.Black;
        private Color m_patternColor = System.Drawing.Color.White;
        /// <summary>
        /// Same default as TimelineCategory: -1 is outside the HatchStyle members, so readers of
        /// Pattern must handle it on its own.
        /// </summary>
        private System.Drawing.Drawing2D.HatchStyle m_pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="anOwningBowTieCaseFile">The CaseFile this entity belongs to</param>
        public TimelineConfidenceLevel(BowTieCaseFile anOwningBowTieCaseFile) : base(anOwningBowTieCaseFile)
        {
        }



        /// <summary>
        /// Returns the code assigned to this entity.
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return m_code; }
            set
            {
                EnsureWritable();
                m_code = value;
            }
        }



        /// <summary>
        /// The Description of the item
        /// </summary>
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return m_description; }
            set
            {
                EnsureWritable();
                m_description = value;
            }
        }




        /// <summary>
        /// The long description
        /// </summary>
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get { return m_longDescription; }
            set
            {
                EnsureWritable();
                m_longDescription = value;
            }
        }




        /// <summary>
        /// The color of the item.
        /// </summary>
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color Color
        {
            get { return m_color; }
            set
            {
                EnsureWritable();
                if (value != m_color)
                {
                    m_color = value;
                }
            }
        }



        /// <summary>
        /// The color of the Text of the item.
        /// </summary>
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color TextColor
        {
            get { return m_textColor; }
            set
            {
                EnsureWritable();
                if (value != m_textColor)
                {
                    m_textColor = value;
                }
            }
        }



        /// <summary>
        /// The color of the background pattern color of the item.
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        public System.Drawing.Color PatternColor
        {
            get { return m_patternColor; }
            set
            {
                EnsureWritable();
                if (value != m_patternColor)
                {
                    m_patternColor = value;
                }
            }
        }



        /// <summary>
        /// The background pattern of the item (solid, hatching).
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get { return m_pattern; }
            set
            {
                EnsureWritable();
                if (value != m_pattern)
                {
                    m_pattern = value;
                }
            }
        }


        /// <summary>
        /// Checks that the name and the code are filled in.
        /// </summary>
        /// <returns>The validation errors found</returns>
        public override ValidationError[] Validate()
        {
            List<ValidationError> res = new List<ValidationError>();
            if (Description == null || Description.Length == 0) res.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0) res.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return res.ToArray();
        }



        /// <summary>
        /// Override for the text
        /// </summary>
        public override string Text
        {
            get
            {
                // Same rule as TimelineCategory.Text: a blank or whitespace-only code yields just
                // the Description, and a null code throws.
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }



        /// <summary>
        /// Creates the column headers
        /// </summary>
        /// <returns>A collection of columns</returns>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]
            {                
                new AbstractListViewColumn() { Text = GetPropertyDescription("Code") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }
            };
        }



        /// <summary>
        /// Creates an item for use in list views
        /// </summary>
        /// <returns>A ListViewItem representing the item</returns>
        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
            item.Tag = this;
            return item;
        }



        /// <summary>
        /// Saves the confidence level to XML
        /// </summary>
        internal override void Serialize(BowTieXmlWriter w)
        {
            w.BeginElement("TimelineConfidenceLevel");

            // Base data goes inside the TimelineConfidenceLevel element, and LoadFrom reads it
            // back at the same point.
            base.Serialize(w);
            w.WriteValue("Description", Description);
            w.WriteValue("Code", Code);
            w.WriteValue("LongDescription", LongDescription);
            w.WriteValue("Color", Color);
            w.WriteValue("TextColor", TextColor);
            w.WriteValue("PatternColor", PatternColor);
            w.WriteValue("Pattern", Pattern);

            w.EndElement();

        }



        /// <summary>
        /// Reads the confidence level from XML
        /// </summary>
        internal override void Deserialize(XmlCaseReader r)
        {
            r.BeginElement("TimelineConfidenceLevel");

            base.Deserialize(r);
            // The read order must stay in step with SaveTo; the fields are read in the sequence
            // they were written.
            Description = r.ReadStringElement("Description");
            Code = r.ReadStringElement("Code");
            LongDescription = r.ReadStringElement("LongDescription");
            Color = r.ReadColorElement("Color");
            TextColor = r.ReadColorElement("TextColor");
            PatternColor = r.ReadColorElement("PatternColor");
            Pattern = r.ReadHatchStyleElement("Pattern");

            r.EndElement();

        }

    }
}
