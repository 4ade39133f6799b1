/*
 * Holds the organizational unit type lookup list of a case file: a container entity with an
 * EntityList of OrgUnitType items, and the item type with a code, a name, a long description,
 * colors and a hatch pattern. Item setters call EnsureWritable before storing. The container
 * counts as read-only whenever the case file's lookup table container does. Saving nests each type
 * inside the container's XML element, and loading reads the same names back through the setters
 * into the existing list.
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
    // ORG UNIT TYPE CONTAINER
    //

    [TypeDescription("Organizational Unit Type Container", "Organizational Unit Type Containers", "O.U.T. cont.")]
    public class OrgUnitTypeContainer : ContainerEntity
    {
        /// <summary>
        /// Owned by this container from construction; OrgUnitTypes only exposes it, so additions
        /// and Deserialize act on this instance.
        /// </summary>
        private EntityList<Data.OrgUnitType> m_orgunittypes;

        public OrgUnitTypeContainer(Data.BowTieCaseFile b) :
            base(b)
        {
            // List
            m_orgunittypes = new EntityList<Data.OrgUnitType>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Data.OrgUnitType))]
        public EntityList<Data.OrgUnitType> OrgUnitTypes
        {
            get { return m_orgunittypes; }
        }

        #region Serialization

        /// <summary>
        /// Writes base entity data, then all types under "Entries", wrapped in one "OrgUnitTypes"
        /// element; Deserialize expects the same nesting and order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter xmlSaver)
        {
            xmlSaver.BeginElement("OrgUnitTypes");
            base.Serialize(xmlSaver);
            xmlSaver.WriteEntityList(OrgUnitTypes, "Entries");
            xmlSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            // Reads entries into the existing list, since the OrgUnitTypes property has no setter.
            reader.BeginElement("OrgUnitTypes");
            base.Deserialize(reader);
            reader.ReadEntityList(OrgUnitTypes, "Entries");
            reader.EndElement();
        }
        #endregion

        /// <summary>
        /// Editable when there is no owning case file; otherwise it follows the lookup table
        /// container's read-only flag, so this list locks together with the other lookup tables.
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
    // ORG UNIT TYPE
    //
    [TypeDescription("Organizational Unit Type", "Organizational Unit Types", "OU Type")]
    public class OrgUnitType : Data.Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        /// <summary>
        /// Strings default to empty, not null, because Text calls Code.Trim(); a new type therefore
        /// shows an empty Text and fails Validate on both Code and Description.
        /// </summary>
        private string m_code = "";
        private string m_description = "";
        private string m_longDescription = "";
        /// <summary>
        /// The fill defaults to white; text black and pattern color white.
        /// </summary>
        private Color m_color = Color.White;
        private Color m_colorText = Color.Black;
        private Color m_PatternColor = Color.White;
        /// <summary>
        /// The default pattern is the enum cast of -1, which is not one of HatchStyle's named
        /// members.
        /// </summary>
        private HatchStyle m_pattern = (HatchStyle)(-1);

        public OrgUnitType(Data.BowTieCaseFile b) : base(b) { }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return m_code; }
            set
            {
                // The writability check precedes the store, so a throw leaves the previous code in
                // place; all setters here follow this order.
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

                // An equal color is skipped, but only after EnsureWritable, so assigning the
                // current value still passes the writability check.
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
        /// Description is checked before Code; a type missing both yields two errors, a complete
        /// one an empty array. Whitespace-only values pass because length is tested untrimmed, and
        /// colors and pattern are not checked.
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
                // Example: Code "OU2" with Description "Operations" gives "OU2 Operations"; a
                // blank or all-space code gives "Operations". The code is joined as stored,
                // untrimmed.
                if (Code.Trim().Length > 0)
                    return Code + " " + Description;
                else
                    return Description;
            }
        }
        /// <summary>
        /// Heading order matches CreateListViewItem: code first, name as the second column.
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
            // Tag keeps the entity itself, letting a selected row be resolved back to this type.
            item.Tag = this;

            return item;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Base data first, then seven named values inside one "OrgUnitType" element, in the order
        /// Deserialize reads them.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter xmlSaver)
        {
            xmlSaver.BeginElement("OrgUnitType");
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
            reader.BeginElement("OrgUnitType");
            base.Deserialize(reader);

            // Assigned through the setters, so loading is subject to EnsureWritable like editing.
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
