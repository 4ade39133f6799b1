/*
 * Defines an escalation-factor category lookup entry with the same fields, setters, list-view
 * layout and XML element order as the barrier-type entry. It differs in three ways. New categories
 * start with a yellow background. Validate requires both the code and the name. Deserialize reads
 * only the current layout and has no file-version branches. Every setter calls the Entity base's
 * EnsureWritable before it stores a value, so values read during loading pass through that check
 * too.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Escalation Factor Category", "Escalation Factor Categories", "Esc. Fac. Cat.")]
    public class EscalationFactorCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        private string code = string.Empty;
        private string description = string.Empty;
        private string longDescription = string.Empty;
        private Color backColor = Color.Yellow;
        private Color textColor = Color.Black;
        private Color patternColor = Color.White;
        /// <summary>
        /// -1 cast to HatchStyle matches none of the enum's defined members, so the pattern differs
        /// from every named hatch style until one is assigned or loaded.
        /// </summary>
        private System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

        public EscalationFactorCategory(BowTieCaseFile b) : base(b)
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
                // EnsureWritable runs before the field changes, and every setter in this class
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
                // EnsureWritable runs even for an unchanged color; only the store is skipped.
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
        /// Each failed rule adds its own error. With Code "" and Description "" the array holds two
        /// entries, one for each property. Values made only of spaces have a nonzero Length and
        /// pass.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> validationErrors = new List<ValidationError>();
            if (Description == null || Description.Length <= 0)
                validationErrors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length <= 0)
                validationErrors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return validationErrors.ToArray();
        }

        /// <summary>
        /// IsNullOrWhiteSpace also covers a null code. Code null or "  " gives just the name, while
        /// Code "E2" and name "Inspection" give "E2 Inspection".
        /// </summary>
        public override string Text => !string.IsNullOrWhiteSpace(Code) ? Code + " " + Description : Description;
        /// <summary>
        /// Code column first, then name, matching the text and sub-item order in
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
            // Tag links the row back to this category, so a selected row can be mapped to its
            // entry.
            item.Tag = this;
            return item;
        }

        internal override void Serialize(BowTieXmlWriter f)
        {
            f.BeginElement("EscalationFactorCategory");

            // Base entity data first, then the fields in the order Deserialize reads them back;
            // the two methods must change together.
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
            f.BeginElement("EscalationFactorCategory");
            // There is no version check, so every file is read in the current layout, starting
            // with the base entity data.
            base.Deserialize(f);
            Description = f.ReadStringElement("Description");
            Code = f.ReadStringElement("Code");
            LongDescription = f.ReadStringElement("LongDescription");
            Color = f.ReadColorElement("Color");
            TextColor = f.ReadColorElement("TextColor");
            PatternColor = f.ReadColorElement("PatternColor");
            Pattern = f.ReadHatchStyleElement("Pattern");
            f.EndElement();
        }
    }
}
