/*
 * Holds one threat category lookup entry: a code, a name, a longer description, fill, text and
 * pattern colors and a hatch pattern. Each setter calls EnsureWritable before storing, and
 * Deserialize assigns through those setters, so loading passes the same check as editing.
 * Serialize and Deserialize write and read the base Entity data and then the fields, in one fixed
 * order, inside a ThreatCategory element. Validate requires both code and name, and Text and the
 * list-view methods present the code next to the name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;
using Northwoods.Go;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Threat Category", "Threat Categories", "Tht. Cat.")]
    public class ThreatCategory: Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// Text fields start empty rather than null, so Text can trim Code on a new instance;
        /// Validate still reports an empty Code or name.
        /// </summary>
        private String m_code="";
        private string m_description = "";
        private string m_longDescription = "";
        /// <summary>
        /// A new threat category starts blue, with black text and a white pattern color, until a
        /// file or the user sets other values.
        /// </summary>
        private Color m_color = Color.Blue;
        private Color m_textColor = Color.Black;
        private Color m_patternColor = Color.White;
        private HatchStyle m_pattern = (HatchStyle)(-1);
    

        public ThreatCategory(BowTieCaseFile b)
            : base(b)
        { }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public String Code
        {
            get { return m_code; }
            set 
            { 
                EnsureWritable();
                m_code = value; 
            }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            get { return m_description; }
            set 
            {
                EnsureWritable();
                m_description = value;
            }
        }


        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string LongDescription
        {
            get { return m_longDescription; }
            set 
            { 
                EnsureWritable();
                m_longDescription = value; 
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Color", PropertyCategory.None)]
        public Color Color
        {
            get { return m_color; }
            set 
            { 
                // The writability check comes before the comparison, so it runs even when the same
                // color is assigned again; only the store is skipped in that case.
                EnsureWritable();
                if (value != m_color)
                {
                    m_color = value; 
                }
            }
        }

        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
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

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        public Color PatternColor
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

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern", PropertyCategory.None)]
        public HatchStyle Pattern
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
        /// Each of the two checks adds its own error, so both can be reported at once; an all-space
        /// string has nonzero length and is accepted.
        /// </summary>
        override public ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();
            if (Description == null || Description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

            if (Code == null || Code.Length == 0)
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
           
            return errors.ToArray();
        }

        override public string Text
        {
            get
            {
                // Example: Code "T2" with Description "Corrosion" gives "T2 Corrosion"; a blank or
                // spaces-only Code gives just "Corrosion". The joined Code is not trimmed.
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }


        /// <summary>
        /// Returns two headers, Code then Description, whose captions come from the properties'
        /// registered descriptions.
        /// </summary>
        override public AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] colHeadings = new AbstractListViewColumn[2];
            colHeadings[0] = new AbstractListViewColumn();
            colHeadings[0].Text = GetPropertyDescription("Code");
            colHeadings[1] = new AbstractListViewColumn();
            colHeadings[1].Text = GetPropertyDescription("Description");
            return colHeadings;
        }

        /// <summary>
        /// Cells follow the header order from CreateColumnHeaders, and Tag holds this entity so a
        /// chosen row leads back to its category.
        /// </summary>
        override public AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem li = new AbstractListViewItem(Code);
            li.SubItems.Add(new AbstractListViewSubItem(Description));
            li.Tag = this;
            return li;
        }


        #region Public Xml Serialization Methods
        /// <summary>
        /// Writes base data, then each field by name, in the order Deserialize reads them back.
        /// </summary>
        override internal void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("ThreatCategory");
            base.Serialize(writer);

            writer.WriteValue("Description", Description);
            writer.WriteValue("Code", Code);
            writer.WriteValue("LongDescription", LongDescription);
            writer.WriteValue("Color", Color);
            writer.WriteValue("TextColor", TextColor);
            writer.WriteValue("PatternColor", PatternColor);
            writer.WriteValue("Pattern", Pattern);
            
            writer.EndElement();
        }

        /// <summary>
        /// Base data is read first, then the fields in the order Serialize writes them; unlike
        /// consequence categories, there is no version-dependent field here.
        /// </summary>
        override internal void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ThreatCategory");
            base.Deserialize(reader);
            Description = reader.ReadStringElement("Description");
            Code = reader.ReadStringElement("Code");
            LongDescription = reader.ReadStringElement("LongDescription");
            Color = reader.ReadColorElement("Color");
            TextColor = reader.ReadColorElement("TextColor");
            PatternColor = reader.ReadColorElement("PatternColor");
            Pattern = reader.ReadHatchStyleElement("Pattern");
            reader.EndElement();
        }
        #endregion
       

        

    }
}
