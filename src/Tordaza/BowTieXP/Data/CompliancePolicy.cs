/*
 * Models a compliance framework and the maturity levels that belong to it as editable,
 * serializable entities. A framework holds name, code and long description text plus lists of
 * maturity levels, objectives, document links and wiki pages. Every setter calls EnsureWritable
 * first, so values read from XML pass through the same writability check as edits. Serialize and
 * Deserialize walk the fields in one fixed order and must stay matched. Maturity levels add
 * display colors and a hatch pattern, find their framework through the collection that holds them,
 * and are offered for binding behind the case file's maturity null value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Compliance Framework", "Compliance Frameworks", "Comp. Frmw.")]
    public class ComplianceFramework : Entity, IHasCode, IHasDescription, IHasLongDescription, ICanSetReadOnly
    {
        public ComplianceFramework(BowTieCaseFile caseFile) : base(caseFile)
        {

            // The second constructor argument differs: false for objectives and maturity levels,
            // true for wiki pages and document links. The two groups are also written and read
            // through different methods in Serialize and Deserialize.
            objectives = new EntityList<Objective>(this, false);
            maturityLevels = new EntityList<MaturityLevel>(this, false);
            wikiPages = new EntityList<WikiPage>(this, true);
            documentLinks = new EntityList<DocumentLink>(this, true);
        }
        string description = "";
        /// <summary>
        /// Labelled "Name" through its PropertyDescription even though the member is Description;
        /// the longer text is LongDescription, which carries the "Description" label.
        /// </summary>
        [PropertyDescription("Name", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                // The field is assigned only after EnsureWritable returns, so the writability
                // check always comes before the change.
                EnsureWritable();
                description = value;
            }
        }
        string code = "";
        [PropertyDescription("Code", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                EnsureWritable();
                code = value;
            }
        }
        string longDescription = "";

        [PropertyDescription("Description", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get
            {
                return longDescription;
            }

            set
            {
                EnsureWritable();
                longDescription = value;
            }
        }


        EntityList<MaturityLevel> maturityLevels;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(typeof(MaturityLevel))]
        public EntityList<MaturityLevel> MaturityLevels
        {
            get
            {
                return maturityLevels;
            }
        }

        EntityList<Objective> objectives;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(typeof(Objective))]
        public EntityList<Objective> Objectives
        {
            get
            {
                return objectives;
            }
        }

        EntityList<DocumentLink> documentLinks;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(true, typeof(DocumentLink))]
        public EntityList<DocumentLink> DocumentLinks
        {
            get
            {
                return documentLinks;
            }
        }

        EntityList<WikiPage> wikiPages;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(true, typeof(WikiPage))]
        public EntityList<WikiPage> WikiPages
        {
            get
            {
                return wikiPages;
            }
        }

        /// <summary>
        /// Only Description is checked: null or empty yields one CannotBeEmpty error, and an empty
        /// Code is accepted.
        /// </summary>
        public override ValidationError[] Validate()
        {
            System.Collections.Generic.List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();
            if (this.description == null || this.description.Length == 0) errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }


        public override string Text
        {
            get
            {
                // Code is prefixed only when it has non-whitespace content; for example, code "A1"
                // with description "Safety" gives "A1 Safety", while code "  " gives just
                // "Safety".
                if (code.Trim().Length > 0)
                    return code + " " + description;
                else
                    return description;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.BallPurple; }
        }

        /// <summary>
        /// Column order must match CreateListViewItem: column 0 is Code and column 1 is
        /// Description, with headers taken from the property descriptions.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[2];
            columns[0] = new AbstractListViewColumn();
            columns[0].Text = this.GetPropertyDescription("Code");
            columns[1] = new AbstractListViewColumn();
            columns[1].Text = this.GetPropertyDescription("Description");
            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.Code);
            item.SubItems.Add(new AbstractListViewSubItem(this.Description));
            // Tag carries the entity itself, so a row can be mapped back to its framework.
            item.Tag = this;
            return item;
        }

        /// <summary>
        /// Written under the element name Objective, which Deserialize also expects, so the two
        /// must change together. Fields follow a fixed order, and document links and wiki pages go
        /// through WriteNonEmptyList rather than WriteEntityList.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Objective");
            base.Serialize(writer);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("LongDescription", this.LongDescription);
            writer.WriteEntityList(this.MaturityLevels, "MaturityLevels");
            writer.WriteEntityList(this.Objectives, "Objectives");
            writer.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
            writer.WriteNonEmptyList(this.WikiPages, "WikiPages");
            writer.EndElement();

        }

        /// <summary>
        /// Reads in exactly the order Serialize writes. Text values go through the public setters,
        /// and document links and wiki pages are read with ReadEntityReferences instead of
        /// ReadEntityList.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Objective");
            base.Deserialize(reader);

            this.Code = reader.ReadStringElement("Code");
            this.Description = reader.ReadStringElement("Description");
            this.LongDescription = reader.ReadStringElement("LongDescription");
            reader.ReadEntityList(this.MaturityLevels, "MaturityLevels");
            reader.ReadEntityList(this.Objectives, "Objectives");
            reader.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
            reader.ReadEntityReferences(this.WikiPages, "WikiPages");
            reader.EndElement();

        }

        /// <summary>
        /// Stores the value and notifies the case file only when the three-state override actually
        /// changes between null, true and false.
        /// </summary>
        public void SetReadOnly(bool? value)
        {
            if (value != this.readOnlyOverride)
            {
                this.readOnlyOverride = value;
                OwningBowTieCaseFile.OnReadOnlyChanged(this, new System.EventArgs());
            }
        }


        /// <summary>
        /// Puts the case file's MaturityNullValue first, so index 0 always stands for no level. A
        /// framework with three levels yields four entries; one with none yields only the null
        /// entry.
        /// </summary>
        public MaturityLevel[] GetMaturityLevelsForBinding()
        {
            System.Collections.Generic.List<MaturityLevel> levels = new System.Collections.Generic.List<MaturityLevel>();
            levels.Add(OwningBowTieCaseFile.MaturityNullValue);
            levels.AddRange(MaturityLevels);
            return levels.ToArray();
        }

    }


    /// <summary>
    /// One step of a framework's maturity scale, carrying display colors and a hatch pattern
    /// alongside its texts.
    /// </summary>
    [TypeDescription("Maturity Level", "Maturity Levels", "Objt. Mat.")]
    public class MaturityLevel : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        public MaturityLevel(BowTieCaseFile caseFile) : base(caseFile)
        {

        }
        string code = "";
        [PropertyDescription("Code", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                EnsureWritable();
                code = value;
            }
        }
        string description = "";
        [PropertyDescription("Name", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                EnsureWritable();
                description = value;
            }
        }
        string longDescription = "";

        [PropertyDescription("Description", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get
            {
                return longDescription;
            }

            set
            {
                EnsureWritable();
                longDescription = value;
            }
        }
        /// <summary>
        /// The defaults are black fill and black text with a white pattern color.
        /// </summary>
        Color color = Color.Black;
        [PropertyDescription("Color", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {

            get
            {
                return this.color;
            }
            set
            {
                EnsureWritable();
                // The comparison comes after EnsureWritable, so even assigning the current color
                // runs the writability check.
                if (value != color)
                {
                    color = value;
                }
            }
        }

        Color textColor = Color.Black;
        [PropertyDescription("Text Color", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {

            get
            {
                return this.textColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.textColor)
                {
                    this.textColor = value;
                }
            }
        }

        Color patternColor = Color.White;
        [PropertyDescription("Pattern color", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {

            get
            {
                return this.patternColor;
            }
            set
            {
                EnsureWritable();
                if (value != this.patternColor)
                {
                    this.patternColor = value;
                }
            }
        }



        /// <summary>
        /// Starts as -1 cast to HatchStyle, a value outside the enum's named members; it is written
        /// and read back like any other pattern.
        /// </summary>
        HatchStyle pattern = (HatchStyle)(-1);
        [PropertyDescription("Pattern", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public HatchStyle Pattern
        {

            get
            {
                return this.pattern;
            }
            set
            {
                EnsureWritable();
                if(value != this.pattern)
                {
                    this.pattern = value;
                }
            }
        }

        /// <summary>
        /// Only Description is required; Code, the colors and the pattern are not validated.
        /// </summary>
        public override ValidationError[] Validate()
        {
            System.Collections.Generic.List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();
            if (this.Description == null || this.Description.Length == 0) errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }


        /// <summary>
        /// Unlike the framework's text, a level's display text is Description alone, without the
        /// code.
        /// </summary>
        public override string Text
        {
            get
            {
                return Description;
            }
        }


        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[1];
            columns[0] = new AbstractListViewColumn();
            columns[0].Text = this.GetPropertyDescription("Description");
            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Description);
            item.Tag = this;
            return item;
        }

        /// <summary>
        /// Description is written before Code here, unlike in the framework. Deserialize reads in
        /// the same order, so both methods must change together.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("MaturityLevel");
            base.Serialize(writer);
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("LongDescription", this.LongDescription);
            writer.WriteValue("Color", this.Color);
            writer.WriteValue("TextColor", this.TextColor);
            writer.WriteValue("PatternColor", this.PatternColor);
            writer.WriteValue("Pattern", this.Pattern);            
            writer.EndElement();

        }

        /// <summary>
        /// Colors and pattern come from dedicated reader methods, and every value passes through
        /// its setter and that setter's EnsureWritable call.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("MaturityLevel");
            base.Deserialize(reader);

            this.Description = reader.ReadStringElement("Description");
            this.Code = reader.ReadStringElement("Code");
            this.LongDescription = reader.ReadStringElement("LongDescription");
            this.Color = reader.ReadColorElement("Color");
            this.TextColor = reader.ReadColorElement("TextColor");            
            this.PatternColor = reader.ReadColorElement("PatternColor");
            this.Pattern = reader.ReadHatchStyleElement("Pattern");
            reader.EndElement();

        }


        /// <summary>
        /// Returns null when IsNullValue is set, when the level sits in no collection, or when the
        /// collection's owner is not a ComplianceFramework; otherwise it returns the owner of its
        /// parent collection.
        /// </summary>
        public ComplianceFramework Framework
        {
            get
            {
                if (IsNullValue) return null;
                if (ParentCollection != null && ParentCollection.Owner != null)
                    return ParentCollection.Owner as ComplianceFramework;
                return null;
            }
        }
    }

}
