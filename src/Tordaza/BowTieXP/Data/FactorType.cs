/*
 * Defines the escalation factor type lookup item and the container that holds the case file's list
 * of them. The container writes its list as Entries inside an EscalationFactorTypes element, after
 * the base data. It reports read-only exactly when its owning case file's lookup table container
 * does, and writable when it has no case file. Each item stores a code, name, long description,
 * colors and a hatch pattern behind setters that call EnsureWritable first. Items move through an
 * EscalationFactorType element in a fixed order shared by Serialize and Deserialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Escalation Factor Type Container", "Escalation Factor Type Container", "Ef. Tpe. cont.")]
    public class EscalationFactorTypeContainer : ContainerEntity
    {
        /// <summary>
        /// Created once in the constructor and exposed only through a getter, so callers change the
        /// list's contents, never the list itself.
        /// </summary>
        EntityList<EscalationFactorType> escalationFactorTypes;

        public EscalationFactorTypeContainer(BowTieCaseFile b) : base(b)
        {
            escalationFactorTypes = new EntityList<EscalationFactorType>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(EscalationFactorType))]
        public EntityList<EscalationFactorType> EscalationFactorTypes
        {
            get { return escalationFactorTypes; }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("EscalationFactorTypes");
            base.Serialize(writer);
            writer.WriteEntityList(this.EscalationFactorTypes, "Entries");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("EscalationFactorTypes");
            base.Deserialize(reader);
            // Reads Entries back into the list created in the constructor, after the base data,
            // matching Serialize's order.
            reader.ReadEntityList(this.EscalationFactorTypes, "Entries");
            reader.EndElement();
        }

        public override bool IsReadOnly
        {
            get
            {
                if (base.OwningBowTieCaseFile == null) return false;
                else return base.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }

    [TypeDescription("Escalation Factor Type", "Escalation Factor Types", "Ef. Tpe.")]
    public class EscalationFactorType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        string code = @"";
        string description = @"";
        string longDescription = @"";
        /// <summary>
        /// Default fill is yellow with black text, unlike the black default used by barrier
        /// categories.
        /// </summary>
        Color color = Color.Yellow, textColor = Color.Black, patternColor = Color.White;
        /// <summary>
        /// The pattern starts as -1 cast to HatchStyle, which is not one of the enum's named
        /// members, until a setter or Deserialize replaces it.
        /// </summary>
        HatchStyle pattern = (HatchStyle)(-1);

        public EscalationFactorType(BowTieCaseFile b) : base(b) { }

        /// <summary>
        /// Code takes part in text search but not autocomplete, while the name below is also
        /// offered for autocomplete.
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return code; }
            set { EnsureWritable(); code = value; }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get { return longDescription; }
            set { EnsureWritable(); longDescription = value; }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Color", PropertyCategory.None)]
        public Color Color
        {
            get { return color; }
            // The writability check comes before the equality test, so it runs even when the new
            // color equals the stored one.
            set { EnsureWritable(); if (value != color) { color = value; } }
        }

        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {
            get { return textColor; }
            set { EnsureWritable(); if (value != textColor) { textColor = value; } }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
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
            // Only the name is required: an empty code is valid here, and a name made only of
            // spaces passes because just null and zero length are checked.
            if (this.Description == null || this.Description.Length == 0)
                a.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return a.ToArray();
        }

        public override string Text
        {
            // With Code "EF2" and Description "Corrosion" this gives "EF2 Corrosion"; an empty or
            // all-space code gives just "Corrosion".
            get { return Code.Trim().Length > 0 ? (Code + " " + Description) : Description; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Headers are code then name, in step with the item and subitem that
            // CreateListViewItem fills.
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
            // Tag carries the entity, so a list row leads back to this factor type.
            a.Tag = this;
            return a;
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("EscalationFactorType");
            // Base-class data goes first inside the element; Deserialize reads it at the same
            // position.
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
            reader.BeginElement("EscalationFactorType");
            base.Deserialize(reader);
            // Assigning through the setters makes EnsureWritable run for every field during
            // loading, and the element order must match Serialize field for field.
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
