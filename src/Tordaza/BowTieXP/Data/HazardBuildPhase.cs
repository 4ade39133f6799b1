/*
 * Models build phases as lookup entries of a case file, each with a code, a name and colours, and
 * groups them in a container that keeps them in one list. The container's read-only state follows
 * the case file's lookup table container. Each phase runs EnsureWritable before storing any
 * property. It also supplies its own display text, validation and two-column list view row. Both
 * types save themselves as XML elements, with the phases nested under the container's "Entries"
 * list. Their write and read methods visit elements in a fixed order and must stay in step.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{

    [TypeDescription("Build Phase Container", "Build Phase Containers", "Phs. Cont.")]
    public class HazardBuildPhaseContainer : ContainerEntity
    {

        public HazardBuildPhaseContainer(BowTieCaseFile b) : base(b)
        {
            mHazardBuildPhases = new EntityList<HazardBuildPhase>(this, false);
        }


        #region ChildEntityLists
        EntityList<HazardBuildPhase> mHazardBuildPhases = null;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(HazardBuildPhase))]
        public EntityList<HazardBuildPhase> HazardBuildPhases
        {
            get { return mHazardBuildPhases; }
        }
        #endregion

        /// <summary>
        /// Opens a "HazardBuildPhases" element, writes the base entity data, then the phase list
        /// under "Entries".
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("HazardBuildPhases");
            base.Serialize(writer);
            writer.WriteEntityList(this.HazardBuildPhases, "Entries");
            writer.EndElement();
        }

        /// <summary>
        /// Reads in exactly the order Serialize wrote: the element, then the base data, then the
        /// entries into the existing HazardBuildPhases list.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("HazardBuildPhases");
            base.Deserialize(reader);
            reader.ReadEntityList(this.HazardBuildPhases, "Entries");
            reader.EndElement();
        }


        public override bool IsReadOnly
        {
            get
            {
                // Without an owning case file the container is editable. Once it is attached, it
                // is read-only exactly when the case file's lookup table container is.
                if (this.OwningBowTieCaseFile == null) return false;
                else return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }


    /// <summary>
    /// Each setter calls EnsureWritable before the field is touched, so that check runs ahead of
    /// every change.
    /// </summary>
    [TypeDescription("Build Phase", "Build Phases", "Phase")]
    public class HazardBuildPhase : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
    {
        public HazardBuildPhase(BowTieCaseFile b) : base(b)
        {
        }


        /// <summary>
        /// Optional short code. An empty or whitespace-only code is left out of Text. Unlike
        /// HazardType.Code, this one is offered for auto-complete.
        /// </summary>
        string mCode = "";
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInTextSearch = true,UseInSpellCheck = false)]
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
        /// Labelled "Name". This is the only property Validate requires to be non-empty.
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

        /// <summary>
        /// Longer free text that is searched and spell-checked but not offered for auto-complete.
        /// </summary>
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
        /// Colour defaults are a white fill, black text and a white pattern colour.
        /// </summary>
        System.Drawing.Color mColor = System.Drawing.Color.White;
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false,UseInSpellCheck = false)]
        public System.Drawing.Color Color
        {
            get { return mColor; }
            set
            {
                this.EnsureWritable();
                // Assigns only when the value differs. EnsureWritable above still runs, even when
                // the value is unchanged.
                if (value != mColor)
                {
                    mColor = value;
                }
            }
        }

        System.Drawing.Color mTextColor = System.Drawing.Color.Black;
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false,UseInSpellCheck = false)]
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
        /// Starts as -1 cast to HatchStyle, which is not one of the named HatchStyle members.
        /// Deserialize replaces it with the stored value.
        /// </summary>
        System.Drawing.Drawing2D.HatchStyle mPattern = (System.Drawing.Drawing2D.HatchStyle)(-1);
        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInTextSearch = false,UseInSpellCheck = false)]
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
        /// Reports at most one error. A null or empty Description gives a single CannotBeEmpty
        /// error on "Description"; otherwise the array is empty. A whitespace-only name passes.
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
                // Adds the code prefix only when the code holds non-space text, but uses the
                // untrimmed code. Code "P2" with Description "Drilling" gives "P2 Drilling", while
                // Code " " gives just "Drilling".
                return Code.Trim().Length > 0 ? Code + " " + Description : Description;
            }
        }
        /// <summary>
        /// Header order matches CreateListViewItem: column 0 is Code and column 1 is Description,
        /// both labelled from their property descriptions.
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
            // The main text is the code and the sub-item is the name, matching the header columns.
            // Tag keeps a reference back to this phase.
            AbstractListViewItem it = new AbstractListViewItem(Code);
            it.SubItems.Add(new AbstractListViewSubItem(Description));
            it.Tag = this;
            return it;
        }


        /// <summary>
        /// Writes Code before Description, whereas HazardType writes Description first. Deserialize
        /// below reads in this same order.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("HazardBuildPhase");
            base.Serialize(writer);
            writer.WriteValue("Code", Code);
            writer.WriteValue("Description", Description);
            writer.WriteValue("LongDescription", LongDescription);
            writer.WriteValue("Color", Color);
            writer.WriteValue("TextColor", TextColor);
            writer.WriteValue("PatternColor", PatternColor);
            writer.WriteValue("Pattern", Pattern);
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("HazardBuildPhase");
            base.Deserialize(reader);
            // Values go through the property setters, so every assignment also runs
            // EnsureWritable.
            this.Code = reader.ReadStringElement("Code");
            this.Description = reader.ReadStringElement("Description");
            this.LongDescription = reader.ReadStringElement("LongDescription");
            this.Color = reader.ReadColorElement("Color");
            this.TextColor = reader.ReadColorElement("TextColor");
            this.PatternColor = reader.ReadColorElement("PatternColor");
            this.Pattern = reader.ReadHatchStyleElement("Pattern");
            reader.EndElement();
        }
    }
}
