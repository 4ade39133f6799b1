/*
 * Defines a criticality lookup item for a case file: a code, a name, a longer description, a fill
 * colour, a text colour, and a hatch pattern with its own colour. Every setter calls
 * EnsureWritable before it stores, so edits go through that check, including the assignments
 * Deserialize makes while loading. Serialize writes the base entity data and then seven fields in
 * a fixed order. Deserialize reads them back in that order for current files. For files older than
 * FileVersion.MinimumVersionGuidID it reads only an integer ID, optional user data, the name and
 * the code. Validate, Text and the two list-view methods are all built on Code and Description.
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
    /// Criticality rating lookup item
    /// </summary>
    [TypeDescription("Criticality", "Criticalities", "Crit.")]
    public class Criticality : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        private string code = "";
        private string description = "";
        private string longDescription = "";
        private Color color = Color.Black;
        private Color textColor = Color.Black;
        private Color patternColor = Color.White;
        /// <summary>
        /// Starts as -1 cast to HatchStyle, which is not one of the enum's named styles, so a new
        /// item has no named pattern until one is set or loaded.
        /// </summary>
        private HatchStyle pattern = (HatchStyle)(-1);

        public Criticality(BowTieCaseFile b) : base(b)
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
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Color", PropertyCategory.None)]
        public Color Color
        {
            get { return color; }
            // Stores only when the value differs, but EnsureWritable still runs first even when
            // the value is unchanged.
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

        public override ValidationError[] Validate()
        {
            // Gives one error per empty field, checking Description before Code, so an item with
            // both empty gets two errors. Null counts as empty, but a whitespace-only value such
            // as " " passes.
            List<ValidationError> result = new List<ValidationError>();
            if (Description == null || Description.Length == 0)
                result.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0)
                result.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return result.ToArray();
        }

        public override string Text
        {
            // Code "C1" with Description "High" gives "C1 High". A Code of "" or "  " trims to
            // length 0, so only "High" is returned. The joined text uses the untrimmed Code.
            get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
        }
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Two headers, Code then Description, to match the two cells CreateListViewItem fills
            // in that order.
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
            // The row carries the criticality itself, so code working with a selected row can get
            // back to the entity.
            item.Tag = this;
            return item;
        }


        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Criticality");

            // The field order here must match the current-file branch of Deserialize, which reads
            // the same names in the same sequence after the base data.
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

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Criticality");

            if (reader.fileVersion < FileVersion.MinimumVersionGuidID)
            {
                // Older files carry an optional integer ID instead of base data. Only an ID of 0
                // or more registers this entity with the reader.
                UniqueID = reader.ReadOptionalInt("ID");
                if (UniqueID >= 0) reader.AddEntity(this);
                if (reader.fileVersion >= FileVersion.VersionWithUserData)
                    UserData.Deserialize(reader);
                // Old files hold only the name and the code, so LongDescription, the three colours
                // and Pattern keep their field defaults.
                Description = reader.ReadStringElement("Description");
                Code = reader.ReadStringElement("Code");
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
            }

            reader.EndElement();
        }
    }
}
