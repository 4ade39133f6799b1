/*
 * Models a wiki page entity with a code, a name, a free-text description, a list of attachments
 * and a list of child wiki pages, so pages form a tree. Setters check writability before storing,
 * and Validate requires only code and name. Saving writes the text fields, then attachments, then
 * child pages inside the page's own XML element. Loading reads them back in that order through the
 * same setters and into the existing lists.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Wiki Page", "Wiki Pages", "Wiki pg.")]
    public class WikiPage : Data.Entity, Data.IHasCode, Data.IHasDescription, Data.IHasAttachments
    {
        #region Members

        /// <summary>
        /// Both lists are created in the constructor with this page as owner and exposed only
        /// through getters, so they are always filled in place, Deserialize included.
        /// </summary>
        private readonly EntityList<Attachment> m_attachments;
        private EntityList<WikiPage> m_wikiChildren;

        // PROPERTIES
        private string m_code = "";
        /// <summary>
        /// Name is what Text and the list view show beside the code; Description is saved but
        /// neither shown in the list nor validated.
        /// </summary>
        private string m_name = "";
        private string m_description = "";

        #endregion

        #region Constructor

        public WikiPage(Data.BowTieCaseFile btf) : base(btf)
        {
            // Lists
            m_attachments = new EntityList<Attachment>(this, false);
            m_wikiChildren = new EntityList<WikiPage>(this, false);
        }

        #endregion

        #region Properties

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Code
        {
            get { return m_code; }
            set
            {
                // The check comes before the store, so a throw leaves the old code; Name and
                // Description keep the same order.
                EnsureWritable();

                m_code = value;
            }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return m_name; }
            set
            {
                EnsureWritable();

                m_name = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return m_description; }
            set
            {
                EnsureWritable();

                m_description = value;
            }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Data.Attachment))]
        public EntityList<Data.Attachment> Attachments
        {
            get { return m_attachments; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Data.WikiPage))]
        public EntityList<Data.WikiPage> WikiPages
        {
            get { return m_wikiChildren; }
        }

        #endregion

        #region Methods overriden

        #region UI

        /// <summary>
        /// Returns the code followed by the name, or only the name when the code is blank
        /// </summary>
        public override string Text
        {
            get
            {
                // Example: Code "W1" and Name "Intro" give "W1 Intro"; Code "  " gives "Intro".
                // Code must not be null here, since Trim is called on it.
                if (Code.Trim().Length > 0)
                    return Code + " " + Name;
                else
                    return Name;
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                // Every wiki page gets the same tree icon, whatever its content or children.
                return ImageIndex.BallGreen;
            }
        }

        #endregion

        #region Integrity

        /// <summary>
        /// Validates this instance
        /// </summary>
        /// <returns>List of validation errors found, 0 length array if no errors</returns>
        public override ValidationError[] Validate()
        {
            System.Collections.Generic.List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();

            // Code is checked before Name, so a blank page reports two errors in that order;
            // whitespace-only values pass because length is tested untrimmed.
            if (Code == null || Code.Length == 0) errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            if (Name == null || Name.Length == 0) errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));

            return errors.ToArray();
        }

        #endregion

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Headings follow the cell order of CreateListViewItem: code, then name.
            return new AbstractListViewColumn[] { 
                new AbstractListViewColumn(){Text=GetPropertyDescription("Code")}, 
                new AbstractListViewColumn(){Text=GetPropertyDescription("Name")}};
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Name));
            // Tag points back at the page so a selected row maps to its entity.
            item.Tag = this;

            return item;
        }

        #endregion

        #region Serialization

        internal override void Serialize(BowTieXmlWriter xmlSaver)
        {
            xmlSaver.BeginElement("WikiPage");
            base.Serialize(xmlSaver);

            xmlSaver.WriteValue("Code", Code);
            xmlSaver.WriteValue("Name", Name);
            xmlSaver.WriteValue("Description", Description);

            // Child pages are written after the attachments and inside this page's element, so
            // each page's children sit within its own XML element.
            xmlSaver.WriteEntityList(Attachments, "Attachments");
            xmlSaver.WriteEntityList(WikiPages, "WikiPages");

            xmlSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("WikiPage");
            base.Deserialize(reader);

            Code = reader.ReadStringElement("Code");
            Name = reader.ReadStringElement("Name");
            Description = reader.ReadStringElement("Description");

            // Both lists are read into the existing instances, in the order Serialize wrote them.
            reader.ReadEntityList(Attachments, "Attachments");
            reader.ReadEntityList(WikiPages, "WikiPages");

            reader.EndElement();
        }
        #endregion
    }
}
