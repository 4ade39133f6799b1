/*
 * Models hazard types as lookup entries with a code, a name and colours, kept in one list by a
 * container that belongs to a case file. The container's read-only state follows the case file's
 * lookup table container. It writes its entries as an "Entries" list inside a "HazardTypes"
 * element. Each hazard type runs EnsureWritable before any property change. It builds its display
 * text from code and name, checks that its name is filled in, and fills a two-column list view
 * row. The write and read methods of both types must keep the same element order.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{


    [TypeDescription("Hazard Type Container", "Hazard Type Container", "Haz. Tpe. cont.")]
    public class HazardTypeContainer : ContainerEntity
    {
        #region ChildEntityLists
        /// <summary>
        /// Null only until the constructor runs, which creates the list with this container as its
        /// owner.
        /// </summary>
        EntityList<HazardType> mHazardTypes = null;

        [CollectionType(typeof(HazardType))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<HazardType> HazardTypes
        {
            get { return mHazardTypes; }
        }
        #endregion


        public HazardTypeContainer(BowTieCaseFile b) : base(b)
        {
            mHazardTypes = new EntityList<HazardType>(this, false);
        }


        /// <summary>
        /// Base entity data is written between the element start and the entries, and Deserialize
        /// reads them back in that order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("HazardTypes");
            base.Serialize(writer);
            writer.WriteEntityList(this.HazardTypes, "Entries");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("HazardTypes");
            base.Deserialize(reader);
            reader.ReadEntityList(this.HazardTypes, "Entries");
            reader.EndElement();
        }


        public override bool IsReadOnly
        {
            get
            {
                // An unattached container is editable. An attached one shares the read-only state
                // of the lookup table container.
                if (this.OwningBowTieCaseFile == null) return false;
                else return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }


    /// <summary>
    /// A lookup entry whose members mirror HazardBuildPhase, except for three things: the red
    /// default fill, a code that is not offered for auto-complete, and Description being written
    /// before Code.
    /// </summary>
    [TypeDescription("Hazard Type", "Hazard Types", "Haz. Tpe.")]
    public class HazardType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        public HazardType(BowTieCaseFile b) : base(b)
        {
        }


        /// <summary>
        /// Left out of auto-complete but still searched as text. Text skips an empty or
        /// whitespace-only code.
        /// </summary>
        string mCode = "";
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = true,UseInSpellCheck = false)]
        public string Code
        {
            get { return mCode; }
            set
            {
                this.EnsureWritable();
                mCode = value;
            }
        }

        /// <summary>
        /// Labelled "Name" and required by Validate.
        /// </summary>
        string mDescription = "";
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInTextSearch = true, UseInSpellCheck = true)]
        public string Description
        {
            get { return mDescription; }
            set
            {
                this.EnsureWritable();
                mDescription = value;
            }
        }

        string mLongDescription = "";
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = true, UseInSpellCheck = true)]
        public string LongDescription
        {
            get { return mLongDescription; }
            set
            {
                this.EnsureWritable();
                mLongDescription = value;
            }
        }

        /// <summary>
        /// Defaults to a red fill with black text and a white pattern colour.
        /// </summary>
        System.Drawing.Color mColor = System.Drawing.Color.Red;
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false,UseInSpellCheck = false)]
        public System.Drawing.Color Color
        {
            get { return mColor; }
            set
            {
                this.EnsureWritable();
                // The comparison only skips an identical assignment, because EnsureWritable has
                // already run.
                if (value != mColor)
                {
                    mColor = value;
                }
            }
        }

        System.Drawing.Color mTextColor = System.Drawing.Color.Black;
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false, UseInSpellCheck = false)]
        public System.Drawing.Color TextColor
        {
            get { return mTextColor; }
            set
            {
                this.EnsureWritable();
                if (value != mTextColor)
                {
                    mTextColor = value;
                }
            }
        }

        System.Drawing.Color mPatternColor = System.Drawing.Color.White;
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false, UseInSpellCheck = false)]
        public System.Drawing.Color PatternColor
        {
            get { return mPatternColor; }
            set
            {
                this.EnsureWritable();
                if (value != mPatternColor)
                {
                    mPatternColor = value;
                }
            }
        }

        /// <summary>
        /// Initialised to -1 cast to HatchStyle, outside the named HatchStyle values, until a value
        /// is set or read from the file.
        /// </summary>
        System.Drawing.Drawing2D.HatchStyle mPattern = (System.Drawing.Drawing2D.HatchStyle)(-1);
        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false, UseInSpellCheck = false)]
        public System.Drawing.Drawing2D.HatchStyle Pattern
        {
            get { return mPattern; }
            set
            {
                this.EnsureWritable();
                if (value != mPattern)
                {
                    mPattern = value;
                }
            }
        }


        /// <summary>
        /// Only Description is checked. Null or "" yields one CannotBeEmpty error; any other text,
        /// even spaces, yields an empty array.
        /// </summary>
        public override ValidationError[] Validate()
        {
            System.Collections.Generic.List<ValidationError> list = new System.Collections.Generic.List<ValidationError>();
            if (Description == null || Description.Length == 0) list.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return list.ToArray();
        }
        public override string Text
        {
            get
            {
                // Code "H1" with Description "Fire" gives "H1 Fire", and an empty or blank code
                // gives only "Fire". The code part is not trimmed.
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }
        /// <summary>
        /// Two headers, Code then Description, in the same order as the cells from
        /// CreateListViewItem.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] r = new AbstractListViewColumn[2];
            r[0] = new AbstractListViewColumn();
            r[0].Text = GetPropertyDescription("Code");
            r[1] = new AbstractListViewColumn();
            r[1].Text = GetPropertyDescription("Description");
            return r;
        }
        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem it = new AbstractListViewItem(Code);
            it.SubItems.Add(new AbstractListViewSubItem(Description));
            // Tag lets the list view row lead back to this hazard type.
            it.Tag = this;
            return it;
        }


        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Description is written before Code here, and Deserialize expects that order, so both
            // sides must be reordered together.
            writer.BeginElement("HazardType");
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
            reader.BeginElement("HazardType");
            base.Deserialize(reader);
            // Each value is assigned through its property, so EnsureWritable runs for every field
            // that is read.
            this.Description = reader.ReadStringElement("Description");
            this.Code = reader.ReadStringElement("Code");
            this.LongDescription = reader.ReadStringElement("LongDescription");
            this.Color = reader.ReadColorElement("Color");
            this.TextColor = reader.ReadColorElement("TextColor");
            this.PatternColor = reader.ReadColorElement("PatternColor");
            this.Pattern = reader.ReadHatchStyleElement("Pattern");
            reader.EndElement();
        }
    }
}
