/*
 * Defines a barrier category lookup item: a code, a name, a longer description, display colors and
 * a hatch pattern, each kept in a private field behind a setter that first calls EnsureWritable.
 * Validate reports an empty name or code, and Text and the two list view methods present the item.
 * Serialize and Deserialize move every field through a ControlCategory XML element in one fixed
 * order, which both methods must keep in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Barrier Category", "Barrier Categories", "Br. Cat.")]
    public class ControlCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// Text fields start as empty strings, so Text and Validate see an empty value rather than
        /// null on a new category.
        /// </summary>
        string code = @"";
        string description = @"";
        string longDescription = @"";
        Color color = Color.Black, textColor = Color.Black, patternColor = Color.White;
        /// <summary>
        /// The pattern starts as -1 cast to HatchStyle, a value outside the enum's named members,
        /// and keeps it until a setter or Deserialize replaces it.
        /// </summary>
        HatchStyle pattern = (HatchStyle)(-1);

        public ControlCategory(BowTieCaseFile b) : base(b) { }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return code; }
            set { EnsureWritable(); code = value; }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value; }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string LongDescription
        {
            get { return longDescription; }
            set { EnsureWritable(); longDescription = value; }
        }

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return color; }
            // EnsureWritable runs before the comparison, so even assigning the current color goes
            // through the writability check.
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
            set { EnsureWritable(); if (!(value == pattern)) { pattern = value; } }
        }

        public override ValidationError[] Validate()
        {
            var a = new List<ValidationError>();
            // Both checks treat null and empty alike, but a name made only of spaces passes. Each
            // failure adds one error, name before code, so a category with neither gets two
            // errors.
            if (this.Description == null || this.Description.Length == 0)
                a.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (this.Code == null || this.Code.Length == 0)
                a.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return a.ToArray();
        }

        public override string Text
        {
            // A code that is blank after trimming is left out: Code "B1" with Description "Valve"
            // gives "B1 Valve", while Code "  " gives just "Valve". The untrimmed code is the one
            // used in the joined text.
            get { return Code.Trim().Length > 0 ? (Code + " " + Description) : Description; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Two columns, code then name, matching the text and the single subitem that
            // CreateListViewItem builds.
            var a = new AbstractListViewColumn[2];
            a[0] = new AbstractListViewColumn();
            a[0].Text = GetPropertyDescription("Code");
            a[1] = new AbstractListViewColumn();
            a[1].Text = GetPropertyDescription("Description");
            return a;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            var a = new AbstractListViewItem(Code);
            a.SubItems.Add(new AbstractListViewSubItem(Description));
            // Tag points back at this category, so a selected list row can be mapped to its
            // entity.
            a.Tag = this;
            return a;
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("ControlCategory");
            // Base-class data is written inside the ControlCategory element ahead of the fields,
            // and Deserialize reads it back at the same point.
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
            reader.BeginElement("ControlCategory");
            base.Deserialize(reader);
            // Values are assigned through the property setters, so EnsureWritable runs for each
            // one while loading. The read order must match the write order in Serialize.
            Description = reader.ReadStringElement("Description");
            Code = reader.ReadStringElement("Code");
            LongDescription = reader.ReadStringElement("LongDescription");
            Color = reader.ReadColorElement("Color");
            TextColor = reader.ReadColorElement("TextColor");
            PatternColor = reader.ReadColorElement("PatternColor");
            Pattern = reader.ReadHatchStyleElement("Pattern");
            reader.EndElement();
        }
    }
}
