/*
 * Holds the action category lookup list of a case file: a container entity with an EntityList of
 * ActionCategory items, and the item type itself with a code, a name, a long description, fill and
 * text colors, a pattern color and a hatch pattern. Every item setter runs EnsureWritable before
 * it stores a value. The container reports itself read-only whenever the case file's lookup table
 * container does. Both types write themselves as nested XML elements and read back the same
 * element names through their public setters, so loading passes the same writability check as
 * editing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    // 
    // ACTION CATEGORY CONTAINER
    //
    [TypeDescription("Action Category Container", "Action Category Containers", "Action cat. cont.")]
    public class ActionCategoryContainer : ContainerEntity
    {
        /// <summary>
        /// Created once in the constructor with this container as owner; the ActionCategories
        /// property has no setter, so callers and Deserialize fill this same instance.
        /// </summary>
        private EntityList<ActionCategory> m_actionCategories;

        public ActionCategoryContainer(Data.BowTieCaseFile b) :
            base(b)
        {
            // List
            m_actionCategories = new EntityList<ActionCategory>(this, false);
        }

        [CollectionType(typeof(ActionCategory))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<ActionCategory> ActionCategories
        {
            get { return m_actionCategories; }
        }

        #region Serialization

        /// <summary>
        /// Base entity data is written first, then every category under an "Entries" element, all
        /// inside one "ActionCategories" element; Deserialize must keep this nesting and order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter xmlSaver)
        {
            xmlSaver.BeginElement("ActionCategories");
            base.Serialize(xmlSaver);
            xmlSaver.WriteEntityList(ActionCategories, "Entries");
            xmlSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            // Categories are read into the existing list rather than a new one, because
            // ActionCategories only has a getter.
            reader.BeginElement("ActionCategories");
            base.Deserialize(reader);
            reader.ReadEntityList(ActionCategories, "Entries");
            reader.EndElement();
        }
        #endregion

        /// <summary>
        /// With no owning case file the container is editable; with one, it takes the lookup table
        /// container's read-only flag, so locking the lookup tables locks this list as well.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (OwningBowTieCaseFile == null)
                    return false;
                else
                    return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }

    }

    // 
    // ACTION CATEGORY
    //
    [TypeDescription("Action Category", "Action Categories", "Cat.")]
    public class ActionCategory : Data.Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// Code starts empty rather than null because Text calls Code.Trim(), which would throw on
        /// null; a new category shows an empty Text and fails Validate on both Code and
        /// Description.
        /// </summary>
        private string m_code = "";
        private string m_description = "";
        private string m_longDescription = "";

        private Color m_color = Color.Yellow;
        private Color m_colorText = Color.Black;
        private Color m_PatternColor = Color.White;
        /// <summary>
        /// The default pattern is the enum cast of -1, which is not one of HatchStyle's named
        /// members.
        /// </summary>
        private HatchStyle m_pattern = (HatchStyle)(-1);

        public ActionCategory(Data.BowTieCaseFile b) : base(b) { }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return m_code; }
            set
            {
                // EnsureWritable runs before the assignment, so if it throws, the old code stays;
                // every setter in this class keeps that order.
                EnsureWritable();

                m_code = value;
            }
        }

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

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return m_color; }
            set
            {
                EnsureWritable();

                // An equal color is not stored again, but the writability check comes first, so
                // even assigning the current color goes through EnsureWritable.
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
            get { return m_colorText; }
            set
            {
                EnsureWritable();

                if (value != m_colorText)
                {
                    m_colorText = value;
                }
            }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {
            get { return m_PatternColor; }
            set
            {
                EnsureWritable();

                if (value != m_PatternColor)
                {
                    m_PatternColor = value;
                }
            }
        }

        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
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
        /// Adds one error per empty required field, Description before Code, so a category missing
        /// both yields two errors and a complete one yields an empty array. Colors, pattern and
        /// LongDescription are never checked, and a code of only spaces passes because its length
        /// is tested untrimmed.
        /// </summary>
        public override ValidationError[] Validate()
        {
            System.Collections.Generic.List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();

            if (Description == null || Description.Length == 0) errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0) errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));

            return errors.ToArray();
        }

        #region Methods overriden

        public override string Text
        {
            get
            {
                // The trimmed code only decides whether to prefix: Code "A1" with Description
                // "Train staff" gives "A1 Train staff", while Code "  " gives just "Train staff".
                // The code is joined untrimmed.
                if (Code.Trim().Length > 0)
                    return Code + " " + Description;
                else
                    return Description;
            }

        }
        /// <summary>
        /// The two headings come from the property descriptions, in the order CreateListViewItem
        /// fills the cells: code, then name.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[2];

            columns[0] = new AbstractListViewColumn();
            columns[0].Text = GetPropertyDescription("Code");

            columns[1] = new AbstractListViewColumn();
            columns[1].Text = GetPropertyDescription("Description");

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
            // Tag holds the category itself so a selected row leads back to its entity.
            item.Tag = this;

            return item;
        }

        #endregion

        #region Serialization
        /// <summary>
        /// Base data first, then the seven properties as named values inside one "ActionCategory"
        /// element; Deserialize reads the same names in this order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter xmlSaver)
        {
            xmlSaver.BeginElement("ActionCategory");
            base.Serialize(xmlSaver);

            xmlSaver.WriteValue("Code", Code);
            xmlSaver.WriteValue("Description", Description);

            xmlSaver.WriteValue("LongDescription", LongDescription);

            xmlSaver.WriteValue("Color", Color);
            xmlSaver.WriteValue("TextColor", TextColor);
            xmlSaver.WriteValue("PatternColor", PatternColor);
            xmlSaver.WriteValue("Pattern", Pattern);

            xmlSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ActionCategory");
            base.Deserialize(reader);

            // Values go through the public setters, so each passes EnsureWritable during loading.
            Code = reader.ReadStringElement("Code");
            Description = reader.ReadStringElement("Description");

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
