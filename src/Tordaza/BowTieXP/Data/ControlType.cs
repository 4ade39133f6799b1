/*
 * Defines a barrier-type lookup entry for a case file: a code, a name, a longer description, and
 * the colors and hatch pattern used to draw it. Each property setter calls the Entity base's
 * EnsureWritable before it stores a value, and this includes values set while loading. The entry
 * lists itself as Code and Description columns and is checked by Validate. It is written to XML in
 * one layout, and read back in either that layout or an older one, chosen by the file version.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Barrier Type", "Barrier Types", "Br. Tpe.")]
    public class ControlType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        private string code = string.Empty;
        private string description = string.Empty;
        private string longDescription = string.Empty;
        private Color backColor = Color.Black;
        private Color textColor = Color.Black;
        private Color patternColor = Color.White;
        /// <summary>
        /// -1 cast to HatchStyle matches none of the enum's defined members, so a new entry's
        /// pattern differs from every named hatch style until one is assigned or loaded.
        /// </summary>
        private System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

        public ControlType(BowTieCaseFile b) : base(b)
        {
        }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                // EnsureWritable runs before the field is touched, and every setter in this class
                // uses the same order.
                base.EnsureWritable();
                this.code = value;
            }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                base.EnsureWritable();
                this.description = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get
            {
                return longDescription;
            }
            set
            {
                base.EnsureWritable();
                this.longDescription = value;
            }
        }

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get
            {
                return backColor;
            }
            set
            {
                base.EnsureWritable();
                // EnsureWritable runs even when the new color equals the current one; only the
                // store is skipped.
                if (value != backColor)
                {
                    backColor = value;
                }
            }
        }

        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                base.EnsureWritable();
                if (value != textColor)
                {
                    textColor = value;
                }
            }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {
            get { return patternColor; }
            set
            {
                base.EnsureWritable();
                if (value != patternColor)
                {
                    patternColor = value;
                }
            }
        }

        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get { return pattern; }
            set
            {
                base.EnsureWritable();
                if (value != pattern)
                {
                    pattern = value;
                }
            }
        }

        /// <summary>
        /// Collects one error per failed rule rather than stopping at the first. Only the name is
        /// required here, and the code may be left blank. A null or empty name fails, but " " has
        /// Length 1 and passes.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> validationErrors = new List<ValidationError>();
            if (Description == null || Description.Length <= 0)
                validationErrors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return validationErrors.ToArray();
        }

        /// <summary>
        /// The code is trimmed only for the test, and the untrimmed code is what gets joined. Code
        /// "B1" and name "Valve" give "B1 Valve", while Code "  " gives just "Valve".
        /// </summary>
        public override string Text => Code.Trim().Length > 0 ? Code + " " + Description : Description;
        /// <summary>
        /// Column order, code first and then name, must stay in step with the item built by
        /// CreateListViewItem.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[2];
            columnHeaders[0] = new AbstractListViewColumn();
            columnHeaders[0].Text = this.GetPropertyDescription("Code");

            columnHeaders[1] = new AbstractListViewColumn();
            columnHeaders[1].Text = this.GetPropertyDescription("Description");

            return columnHeaders;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.Code);
            item.SubItems.Add(new AbstractListViewSubItem(this.Description));
            // Tag links the row back to this entry, so a selected row can be mapped to its
            // ControlType.
            item.Tag = this;
            return item;
        }

        internal override void Serialize(BowTieXmlWriter f)
        {
            f.BeginElement("ControlType");

            // Base entity data goes first, then the seven fields. The current-layout branch of
            // Deserialize reads the same names in the same order, so a change here needs the
            // matching change there.
            base.Serialize(f);

            f.WriteValue("Description", this.Description);
            f.WriteValue("Code", this.Code);
            f.WriteValue("LongDescription", this.LongDescription);
            f.WriteValue("Color", this.Color);
            f.WriteValue("TextColor", this.TextColor);
            f.WriteValue("PatternColor", this.PatternColor);
            f.WriteValue("Pattern", this.Pattern);

            f.EndElement();
        }

        internal override void Deserialize(XmlCaseReader f)
        {
            f.BeginElement("ControlType");
            // In files older than Version_10 the ID is read here instead of by base.Deserialize.
            // Code and TextColor are never read in this branch, so they keep their defaults of
            // empty and Black.
            if (f.fileVersion < FileVersion.Version_10)
            {
                UniqueID = f.ReadOptionalInt("ID");
                // Only an ID of zero or more registers the entity with the reader through
                // AddEntity; a negative ID skips registration.
                if (UniqueID >= 0)
                    f.AddEntity(this);

                Description = f.ReadStringElement("Description");
                Color = f.ReadColorElement("Color");

                // The pattern fields are read only from Version_81 on, and the long description
                // only from Version_96 on. Earlier files leave these fields at their defaults.
                if (f.fileVersion >= FileVersion.Version_81)
                {
                    PatternColor = f.ReadColorElement("PatternColor");
                    Pattern = (System.Drawing.Drawing2D.HatchStyle)f.ReadEnumElement("Pattern", typeof(System.Drawing.Drawing2D.HatchStyle));
                }

                if (f.fileVersion >= FileVersion.Version_96)
                {
                    LongDescription = f.ReadStringElement("LongDescription");
                }
            }
            else
            {
                base.Deserialize(f);
                Description = f.ReadStringElement("Description");
                Code = f.ReadStringElement("Code");
                LongDescription = f.ReadStringElement("LongDescription");
                Color = f.ReadColorElement("Color");
                TextColor = f.ReadColorElement("TextColor");
                PatternColor = f.ReadColorElement("PatternColor");
                Pattern = f.ReadHatchStyleElement("Pattern");
            }

            f.EndElement();
        }
    } // end ControlType
}
