/*
 * Defines an incident category entity holding a code, a name, a longer description, and display
 * colors plus a hatch pattern. Each value is set through a property whose setter calls
 * EnsureWritable before storing. Validate requires a non-empty Code and Description, and Text
 * joins them for display. The list-view helpers produce matching Code and Description columns and
 * rows. Serialize and Deserialize write and read an "IncidentCategory" element: the base Entity
 * handles its part first, then the seven values follow under fixed names, and loading assigns them
 * through the same setters.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;
using System.Drawing;

namespace Tordaza.BowTieXP.Data.Incidents
{
    [TypeDescription("Incident Category", "Incident Categories", "Cat.")]
    public class IncidentCategory : Entity, ISerializableEntity, IHasCode, IHasDescription, IHasLongDescription, 
        IHasColors
    {
        #region Variables
        // Variables for Code
        private string _Code = "";
        // Variables for Description
        private string _Description = "";
        // Variables for LongDescription
        private string _LongDescription = "";
        // Variables for Color
        private System.Drawing.Color _Color = System.Drawing.Color.White;
        private System.Drawing.Color _TextColor = System.Drawing.Color.Black;
        private System.Drawing.Color _PatternColor = System.Drawing.Color.White;
        /// <summary>
        /// The default casts -1, which is not one of the named HatchStyle members, so a new
        /// category starts outside the named hatch styles until Pattern is set or loaded.
        /// </summary>
        private System.Drawing.Drawing2D.HatchStyle _Pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);
        #endregion

        public IncidentCategory(BowTieCaseFile b)
            : base(b) 
        {}


        /// <summary>
        /// Empty by default; Validate reports it when null or empty, and Text puts it in front of
        /// the name only when it has non-whitespace content.
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                EnsureWritable();
                _Code = value;
            }
        }

        /// <summary>
        /// Shown to users under the label Name and, unlike Code, included in spell check; Validate
        /// requires it to be non-empty.
        /// </summary>
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                EnsureWritable();
                _Description = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string LongDescription
        {
            get
            {
                return _LongDescription;
            }
            set
            {
                EnsureWritable();
                _LongDescription = value;
            }
        }

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color Color
        {
            get
            {
                return _Color;
            }
            set
            {
                EnsureWritable();
                // The field is stored only when the new value differs; System.Drawing.Color
                // equality also compares name and known-color state, so Color.White and an
                // ARGB-built white count as different here.
                if (value != _Color)
                {
                    _Color = value;
                }
            }
        }

        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color TextColor
        {
            get
            {
                return _TextColor;
            }
            set
            {
                EnsureWritable();
                if (value != _TextColor)
                {
                    _TextColor = value;
                }
            }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Color PatternColor
        {
            get
            {
                return _PatternColor;
            }
            set
            {
                EnsureWritable();
                if (value != _PatternColor)
                {
                    _PatternColor = value;
                }
            }
        }

        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get
            {
                return _Pattern;
            }
            set
            {
                EnsureWritable();
                if (value != _Pattern)
                {
                    _Pattern = value;
                }
            }
        }

        /// <summary>
        /// Checks Description before Code and adds an error for each one that is null or empty. A
        /// category missing both yields two errors in that order, and a complete one yields an
        /// empty array.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> l = new List<ValidationError>();
            if (Description == null || Description.Length == 0) 
                l.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0) l.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return l.ToArray();
        }

        // Override the base implementations of text etc.
        public override string Text
        {
            // This NEVER needs to be sent across, so do not mark it as browsable
            get 
            {
                // Only the trimmed length decides the format; the untrimmed Code goes into the
                // result. Code "C1" with Description "Fire" gives "C1 Fire", while Code "  " gives
                // just "Fire".
                return (Code.Trim().Length > 0 ? Code + " " + Description : Description);
            }            
        }

        /// <summary>
        /// Header texts come from the property descriptions, so they read Code and Name. The order
        /// must match CreateListViewItem, which puts Code in the first cell and Description in the
        /// sub-item.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] l = new AbstractListViewColumn[2];

            l[0] = new AbstractListViewColumn();
            l[0].Text = GetPropertyDescription("Code");

            l[1] = new AbstractListViewColumn();
            l[1].Text = GetPropertyDescription("Description");

            return l;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem Item = new AbstractListViewItem(Code);
            Item.SubItems.Add(new AbstractListViewSubItem(Description));
            // Tag holds the category itself so a selected row can be mapped back to its entity.
            Item.Tag = this;
            return Item;
        }

        #region Save and loading routines
        /// <summary>
        /// Base entity data is written inside the IncidentCategory element before the category's
        /// own values; Deserialize reads the same names in the same order.
        /// </summary>
        internal override void Serialize(IEntityWriter writer)
        {
            writer.BeginElement("IncidentCategory");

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

        internal override void Deserialize(IEntityReader reader)
        {
            reader.BeginElement("IncidentCategory");

            base.Deserialize(reader);

            // Loading assigns through the public setters, so each value passes through
            // EnsureWritable instead of being stored straight into the fields.
            this.Description = reader.ReadStringElement("Description");
            this.Code = reader.ReadStringElement("Code");
            this.LongDescription = reader.ReadStringElement("LongDescription");
            this.Color = reader.ReadColorElement("Color");
            this.TextColor = reader.ReadColorElement("TextColor");
            this.PatternColor = reader.ReadColorElement("PatternColor");
            this.Pattern = reader.ReadHatchStyleElement("Pattern");

            reader.EndElement();
        }
        #endregion
    }
}
