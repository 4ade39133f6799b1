/*
 * Defines the effectiveness lookup item: code, name, longer description, fill and text colours, a
 * hatch pattern with its colour, and a default PFD shown under the Lopa property category. Setters
 * call EnsureWritable before storing, and Deserialize assigns through them. Serialize writes the
 * base data, then the fields, with LP_DefaultPFD last. Deserialize handles three file shapes.
 * Files before Version_0_3 have an integer ID and a partial field set. Current files have the full
 * set. Only files at or after Version_0_3730_cc3_LP add the PFD value. LP_HelpText is a read-only
 * property that is never saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Diagram;

using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Notifications;

using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    ///  Effectiveness rating of a control
    /// </summary>
    [TypeDescription("Effectiveness", "Effectivenesses", "Eff.")]
    public class Effectiveness : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        private string code = "";
        private string description = "";
        private string longDescription = "";
        private Color color = Color.Black;
        private Color textColor = Color.Black;
        private Color patternColor = Color.White;
        /// <summary>
        /// Starts as -1 cast to HatchStyle rather than any named style, as in Criticality.
        /// </summary>
        private HatchStyle pattern = (HatchStyle)(-1);
        /// <summary>
        /// Stays 0 unless it is set, or loaded from a file at or after Version_0_3730_cc3_LP.
        /// </summary>
        private double lpDefaultPFD = 0;

        public Effectiveness(BowTieCaseFile b) : base(b)
        {
        }


        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return code; }
            set { EnsureWritable(); code = value;  }
        }
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value;  }
        }
        
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string LongDescription
        {
            get { return longDescription; }
            set { EnsureWritable(); longDescription = value;  }
        }
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return color; }
            set { EnsureWritable(); if (value != color) { color = value; } }
        }
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {
            get { return textColor; }
            set { EnsureWritable(); if (value != textColor) { textColor = value; } }
        }
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        public Color PatternColor
        {
            get { return patternColor; }
            set { EnsureWritable(); if (value != patternColor) { patternColor = value; } }
        }
        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public HatchStyle Pattern
        {
            get { return pattern; }
            set { EnsureWritable(); if (value != pattern) { pattern = value; } }
        }


        [PropertyDescription("Default PFD", PropertyCategory.Lopa)]
        [NumberFormat("")]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        public double LP_DefaultPFD
        {
            get { return lpDefaultPFD; }
            // Unlike the colour setters, this one stores without comparing to the old value. It
            // checks no range, so any double, including a negative one, is kept as given.
            set { EnsureWritable(); lpDefaultPFD = value; }
        }

        [PropertyDescription("The #Effectiveness@p:LP_DefaultPFD# is the #BowTieControl@p:LP_CurBarrierPFD# for #BowTieControl@ml# when no specific #BowTieControl@sl# #BowTieControl@p:LP_CurBarrierPFD# has been set", PropertyCategory.None)]
        public string LP_HelpText
        {
            // Has no backing field. It returns the text of its own PropertyDescription attribute,
            // and neither Serialize nor Deserialize touches it.
            get { return GetPropertyDescription("LP_HelpText"); }            
        }


        public override ValidationError[] Validate()
        {
            // Same rule as Criticality: Description then Code, where null or zero length is an
            // error and whitespace passes.
            List<ValidationError> result = new List<ValidationError>();
            if (Description == null || Description.Length == 0)
                result.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0)
                result.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return result.ToArray();
        }

        public override string Text
        {
            // Code "E2" with Description "Good" gives "E2 Good". A blank or all-space Code gives
            // just "Good".
            get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
        }
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Two headers, Code then Description, in the order CreateListViewItem fills the cells.
            AbstractListViewColumn[] result = new AbstractListViewColumn[2];
            result[0] = new AbstractListViewColumn();
            result[0].Text = GetPropertyDescription("Code");
            result[1] = new AbstractListViewColumn();
            result[1].Text = GetPropertyDescription("Description");
            return result;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
            // The row carries the entity, so a selected row leads back to this effectiveness.
            item.Tag = this;
            return item;
        }


        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Effectiveness");

            base.Serialize(writer);
            writer.WriteValue("Description", Description);
            writer.WriteValue("Code", Code);
            writer.WriteValue("LongDescription", LongDescription);

            writer.WriteValue("Color", Color);
            writer.WriteValue("TextColor", TextColor);
            writer.WriteValue("PatternColor", PatternColor);
            writer.WriteValue("Pattern", Pattern);

            // Written after Pattern, and Deserialize reads it in that position only for versions
            // at or after Version_0_3730_cc3_LP.
            writer.WriteValue("LP_DefaultPFD", LP_DefaultPFD);

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Effectiveness");

            if (reader.fileVersion < FileVersion.Version_0_3)
            {
                // Files before Version_0_3 store an integer ID instead of base data. Only an ID of
                // 0 or more registers the entity with the reader.
                UniqueID = reader.ReadOptionalInt("ID");
                if (UniqueID >= 0) reader.AddEntity(this);
                Description = reader.ReadStringElement("Description");
                Code = reader.ReadStringElement("Code");
                // TextColor is never read on this path and keeps Color.Black, and LP_DefaultPFD
                // stays 0.
                Color = reader.ReadColorElement("Color");
                if (reader.fileVersion >= FileVersion.Version_0_4)
                {
                    PatternColor = reader.ReadColorElement("PatternColor");
                    Pattern = (HatchStyle)reader.ReadEnumElement("Pattern", typeof(HatchStyle));
                }
                if (reader.fileVersion >= FileVersion.Version_0_43)
                {
                    LongDescription = reader.ReadStringElement("LongDescription");
                }
            }
            else
            {
                // Current files put the base data first, then the fields in the order Serialize
                // writes them.
                base.Deserialize(reader);
                Description = reader.ReadStringElement("Description");
                Code = reader.ReadStringElement("Code");
                LongDescription = reader.ReadStringElement("LongDescription");
                Color = reader.ReadColorElement("Color");
                TextColor = reader.ReadColorElement("TextColor");
                PatternColor = reader.ReadColorElement("PatternColor");
                Pattern = reader.ReadHatchStyleElement("Pattern");

                // Older current-format files have no PFD element, so the value keeps its default
                // of 0.
                if (reader.fileVersion >= FileVersion.Version_0_3730_cc3_LP)
                {
                    LP_DefaultPFD = reader.ReadDoubleElement("LP_DefaultPFD");
                }
            }

            reader.EndElement();
        }
    }
}
