/*
 * Holds one consequence category lookup entry: a code, a name, a longer description, fill, text
 * and pattern colors, a hatch pattern and an acceptable-frequency criterion. Every setter calls
 * EnsureWritable before storing, and Deserialize assigns through those setters, so loading a file
 * passes the same check as editing. Serialize and Deserialize handle the base Entity data first
 * and then the fields, in one fixed order, inside a ConsequenceCategory element. The criterion is
 * read only from files at or after the Lopa file version. Validate, Text and the list-view methods
 * give the rest of the program the code and the name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Lopa;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Consequence Category", "Consequence Categories", "Cns. Cat.")]
    public class ConsequenceCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// The three text fields start as empty strings rather than null, so Text can trim Code on
        /// a new instance, while Validate still reports the empty Code and name.
        /// </summary>
        private String m_code = "";
        private string m_description = "";
        private string m_longDescription = "";
        private Color m_color = Color.Red;
        private Color m_textColor = Color.Black;
        private Color m_patternColor = Color.White;
        private HatchStyle m_pattern = (HatchStyle)(-1);
        /// <summary>
        /// Keeps this initial 0.0 when a file older than V_9_0_0_Lopa is loaded, because
        /// Deserialize skips reading it for those versions.
        /// </summary>
        private double m_criteria = 0.0;

        public ConsequenceCategory(BowTieCaseFile b)
            : base(b)
        { }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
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
            set {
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
                // EnsureWritable runs before the equality test, so assigning the current color
                // still goes through the writability check; only the store itself is skipped for
                // an unchanged value.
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
        /// The PropertyCategory.Lopa tag below is what TryGetPropertyValueAsStringSpecialized
        /// checks before it formats this double through LopaUtils.
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Acceptable category frequency", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        public double LP_ConsequenceCategoryCriteria
        {
            get { return m_criteria; }
            set 
            {
                EnsureWritable();
                m_criteria = value; 
            }
        }

        [PropertyDescription("The #ConsequenceCategory@pl:LP_ConsequenceCategoryCriteria# is the default frequency for all #Consequence@ml# in this category", PropertyCategory.None)]
        public string LP_HelpText
        {
            // Read-only text taken from the description registered for this property, so changing
            // the help text means changing its PropertyDescription attribute.
            get { return GetPropertyDescription("LP_HelpText"); }
        }
        /// <summary>
        /// Description and Code are checked independently: an entry missing both gives two errors,
        /// a complete entry gives an empty array, and a value of only spaces has nonzero length and
        /// passes.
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
                // Example: Code "C1" and Description "Fatal" give "C1 Fatal"; Code "   " trims to
                // length 0 and gives "Fatal". The untrimmed Code is what gets joined, so " C1"
                // yields " C1 Fatal".
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }

        /// <summary>
        /// Produces a custom string only for double values whose property is in the Lopa category,
        /// which in this class is LP_ConsequenceCategoryCriteria.
        /// </summary>
        override protected Boolean TryGetPropertyValueAsStringSpecialized(string propName, object value, ref string valueString)
        {
            if (value != null && value is double)
            {
                PropertyCategory pc;
                GetPropertyDescription(propName, out pc);
                if (pc == PropertyCategory.Lopa)
                {
                    // The format string is looked up on the owning case file by this type and the
                    // property name, then handed to LopaUtils.PropStr with the value.
                    string format = OwningBowTieCaseFile.GetFormat(this.GetType(), propName);
                    valueString = LopaUtils.PropStr(value, format, false, true, true);
                    return true;
                }
            }
            // Returning false reports that no special string was produced; non-double values and
            // doubles outside the Lopa category end here.
            return false;
        }

        /// <summary>
        /// Builds exactly two headers, Code then Description, with captions taken from each
        /// property's registered description.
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

        override public AbstractListViewItem CreateListViewItem()
        {
            // The item's cells follow the header order from CreateColumnHeaders, Code first and
            // Description second; Tag points back to this entity so a selected row can be mapped
            // to its category.
            AbstractListViewItem li = new AbstractListViewItem(Code);
            li.SubItems.Add(new AbstractListViewSubItem(Description));
            li.Tag = this;
            return li;
        }

        #region Public Xml Serialization Methods
        /// <summary>
        /// Writes the base data and then each field as a named value; Deserialize reads them back
        /// in this same order, so the two lists need to change together.
        /// </summary>
        override internal void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("ConsequenceCategory");
            base.Serialize(writer);

            writer.WriteValue("Description", Description);
            writer.WriteValue("Code", Code);
            writer.WriteValue("LongDescription", LongDescription);
            writer.WriteValue("Color", Color);
            writer.WriteValue("TextColor", TextColor);
            writer.WriteValue("PatternColor", PatternColor);
            writer.WriteValue("Pattern", Pattern);
            writer.WriteValue("LP_ConsequenceCategoryCriteria", LP_ConsequenceCategoryCriteria);

            writer.EndElement();
        }

        override internal void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ConsequenceCategory");
            // Base data is read before the fields, matching the order Serialize writes them.
            base.Deserialize(reader);
            Description = reader.ReadStringElement("Description");
            Code = reader.ReadStringElement("Code");
            LongDescription = reader.ReadStringElement("LongDescription");
            Color = reader.ReadColorElement("Color");
            TextColor = reader.ReadColorElement("TextColor");
            PatternColor = reader.ReadColorElement("PatternColor");
            Pattern = reader.ReadHatchStyleElement("Pattern");
            // Files older than V_9_0_0_Lopa carry no criterion value, so the read is skipped and
            // the field keeps its current value.
            if (reader.fileVersion >= FileVersion.V_9_0_0_Lopa)
            {
                LP_ConsequenceCategoryCriteria = reader.ReadDoubleElement("LP_ConsequenceCategoryCriteria");
            }
            reader.EndElement();
        }
        #endregion
       

        

    }
}
