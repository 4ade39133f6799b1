/*
 * Models an escalation factor in a bow-tie case file: a code, name, description, acceptance flag
 * and category and type lookups, plus an owned list of bow-tie controls that serve as its graph
 * children. Each control added to that list is told about the hazard above this factor. Text
 * combines Code and Name, and its lowercased, trimmed form is the register key; the register and
 * group-member methods query the case file's child index by key. Serialize and Deserialize handle
 * elements in matching order, and Deserialize gates each element on the file version so older
 * files still load.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Escalation Factor", "Escalation Factors", "Esc.")]
    public class EscalationFactor : GraphableEntity, IRegisterKeyProvider, IHasCode
    {
        /// <summary>
        /// Category and Type start at the case file's null-value entities rather than null, because
        /// their setters call notification methods on the old value before replacing it.
        /// </summary>
        public EscalationFactor(BowTieCaseFile b)
            : base(b)
        {
            mBowTieControls = new EntityList<BowTieControl>(this, false);
            mBowTieControls.ItemAdded += new EntityList<BowTieControl>.ItemAddedEventHandler(mBowTieControls_ItemAdded);

            this.mCategory = b.EscalationFactorCategoryNullValue;
            this.mType = b.EscalationFactorTypeNullValue;
        }
        /// <summary>
        /// Only runs the update when this factor already sits under a hazard; a control added to a
        /// detached factor is not updated here.
        /// </summary>
        private void mBowTieControls_ItemAdded(object sender, CollectionModifiedEventArgs args)
        {
            Hazard hzd = this.Hazard;
            if (hzd != null) ((BowTieControl)args.Item).UpdateGlobalControlForHazard(hzd);
        }

        private string mCode = "";
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return this.mCode; }
            set
            {
                this.EnsureWritable();
                this.mCode = value;
            }
        }
        private string mName = "";
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Name
        {
            get { return this.mName; }
            set
            {
                this.EnsureWritable();
                this.mName = value;
            }
        }
        string mDescription = "";
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string Description
        {
            get { return this.mDescription; }
            set
            {
                this.EnsureWritable();
                this.mDescription = value;
            }
        }
        bool mAcceptanceCriteriaMet = false;
        [PropertyDescription("Acceptance criteria have been met", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public bool AcceptanceCriteriaMet
        {
            get { return this.mAcceptanceCriteriaMet; }
            set
            {
                this.EnsureWritable();
                this.mAcceptanceCriteriaMet = value;
            }
        }
        EscalationFactorCategory mCategory;
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Category", PropertyCategory.None)]
        public EscalationFactorCategory Category
        {
            get { return this.mCategory; }
            set
            {
                // The allowance check runs before the equality test, so it applies even when the
                // value is unchanged; a repeated assignment of the current value then does nothing
                // further.
                AssertSetAllowed(this.GetType(), value);
                if (value != this.mCategory)
                {
                    // The order matters: validate first, notify through the old category, move the
                    // change subscription from old to new, then notify through the new one, so
                    // each category sees the change while it is still linked to this factor.
                    this.ValidateNewPropertyValue(value);
                    this.mCategory.NotifyBeforePropertyChanged(this, "Category");
                    this.UnsubscribePropertiesChangedHandler(this.mCategory);
                    this.mCategory = value;
                    this.SubscribePropertiesChangedHandler(this.mCategory);
                    this.mCategory.NotifyAfterPropertyChanged(this, "Category");
                }
            }
        }
        EscalationFactorType mType;
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Type", PropertyCategory.None)]
        public EscalationFactorType Type
        {
            get { return this.mType; }
            set
            {
                // Same sequence as the Category setter: check, skip if unchanged, validate, notify
                // via the old type, swap the subscription, notify via the new type.
                AssertSetAllowed(this.GetType(), value);
                if (value != this.mType)
                {
                    this.ValidateNewPropertyValue(value);
                    this.mType.NotifyBeforePropertyChanged(this, "Type");
                    this.UnsubscribePropertiesChangedHandler(this.mType);
                    this.mType = value;
                    this.SubscribePropertiesChangedHandler(this.mType);
                    this.mType.NotifyAfterPropertyChanged(this, "Type");
                }
            }
        }
        EntityList<BowTieControl> mBowTieControls;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BowTieControl))]
        public EntityList<BowTieControl> BowTieControls { get { return mBowTieControls; } }

        /// <summary>
        /// The controls list is the only child collection, so the child count reflects controls
        /// alone.
        /// </summary>
        public override IBowTieList Children
        {
            get { return this.mBowTieControls; }
        }

        public Hazard Hazard
        {
            get
            {
                // Walks up the parent chain and returns the first ancestor whose runtime type is
                // exactly Hazard; a subclass of Hazard would not match, and null is returned when
                // no such ancestor exists.
                Entity ancestor = this.Parent;
                while (ancestor != null)
                {
                    Type type = ancestor.GetType();
                    if (type == typeof(Hazard))
                    {
                        return (Hazard)ancestor;
                    }
                    ancestor = ancestor.Parent;
                }
                return null;
            }
        }
        public override ValidationError[] Validate()
        {
            List<ValidationError> errorList = new List<ValidationError>();

            // Only Name is checked; a name of spaces passes, and an empty Code or Description
            // produces no error.
            if (mName == null || mName.Length == 0)
                errorList.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));

            return errorList.ToArray();
        }
        public override string Text
        {
            get
            {
                // Code is trimmed only for the test, not in the result: Code "EF1", Name "Gas
                // leak" gives "EF1 Gas leak"; Code "  " gives just "Gas leak"; Code " EF1" gives "
                // EF1 Gas leak".
                return this.Code.Trim().Length > 0 ? this.Code + " " + this.Name : this.Name;
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.SquareYellow; }
        }
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]
            {
				new AbstractListViewColumn() { Text = this.GetPropertyDescription("Name") },
				new AbstractListViewColumn() { Text = this.GetPropertyDescription("AcceptanceCriteriaMet") },
            };
        }
        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.Name);
            item.SubItems.Add(new AbstractListViewSubItem(this.AcceptanceCriteriaMet ? LocalizedStrings.Yes : LocalizedStrings.No));
            item.Tag = this;
            return item;
        }
        public override bool LeftToRight
        {
            get
            {
                // The factor takes the drawing direction of its parent; with no parent, or a
                // parent that is not graphable, it defaults to false.
                GraphableEntity parent = this.Parent as GraphableEntity;
                if (parent != null) return parent.LeftToRight;
                return false;
            }

        }

        /// <summary>
        /// Merges the job titles of all controls in control order, keeping the first occurrence of
        /// each and dropping repeats found through Contains.
        /// </summary>
        public EntityList<JobTitle> GetOperationalInvolvedJobTitles()
        {
            EntityList<JobTitle> list = new EntityList<JobTitle>();
            foreach (BowTieControl bowTieControl in this.BowTieControls)
            {
                EntityList<JobTitle> titles = bowTieControl.GetOperationalInvolvedJobTitles();
                foreach (JobTitle title in titles)
                {
                    JobTitle jt = title;
                    if (!list.Contains(jt))
                        list.Add(jt);
                }
            }
            return list;
        }
        public static void GetEscalationFactorRegister(BowTieCaseFile caseFile, List<string> out_keys, Dictionary<string,List<EscalationFactor>> out_keysAndEscFacts)
        {
            // Both outputs are cleared before the null check, so a null case file leaves the
            // caller with empty collections rather than stale data.
            out_keys.Clear();
            out_keysAndEscFacts.Clear();
            if (caseFile == null) 
                return;
            Dictionary<string, List<Entity>> escFactskeyAndMembers = caseFile.ChildIndex.GetKeyIndex(typeof(EscalationFactor));
            foreach (string key in escFactskeyAndMembers.Keys)
			{
                List<EscalationFactor> list = new List<EscalationFactor>();
                // Each indexed entity is cast to EscalationFactor as it is copied, so the key
                // index must hold only escalation factors for this type.
                foreach (EscalationFactor escFact in escFactskeyAndMembers[key])
			    {
                    list.Add(escFact);
			    }
                out_keysAndEscFacts.Add(key, list);
                out_keys.Add(key);
            }
            // Only the key list is sorted, by the default string comparison; the dictionary keeps
            // its own order, so callers should iterate out_keys and look entries up.
            out_keys.Sort();
        }

        public string GetRegisterKey()
        {
            // Because Text includes Code, two factors with the same name but different codes get
            // different keys: Code "EF1", Name "Gas Leak" gives "ef1 gas leak", while an empty
            // Code gives "gas leak". The lowercasing uses the current culture.
            return this.Text.ToLower().Trim();
        }

        public Entity[] GetGroupMembers()
        {
            // A factor not yet attached to a case file tree has no group and gets an empty array.
            if (!this.IsPartOfCaseFileTree)
                return new Entity[0];
            return this.OwningBowTieCaseFile.ChildIndex.GetSameKeyEntities(this);
        }
        public List<EscalationFactor> GetEscalationFactorGroupMembers()
        {
            Entity[] entities = this.GetGroupMembers();
            List<EscalationFactor> escalationFactors = new List<EscalationFactor>();
            // Each entity is cast as it is read, so this relies on the index returning only
            // escalation factors for this factor's key.
            foreach (EscalationFactor escFact in entities)
            {
                escalationFactors.Add(escFact);
            }
            return escalationFactors;
        }
        internal override void Serialize(BowTieXmlWriter writer)
        {
            // The element order written here (Code, Name, Description, AcceptanceCriteriaMet,
            // Category, Type, Actions, DocumentLinks, Controls) is the order Deserialize reads for
            // current files; changing one needs the same change in the other.
            writer.BeginElement("EscalationFactor");
            base.Serialize(writer);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("Name", this.Name);
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("AcceptanceCriteriaMet", this.AcceptanceCriteriaMet);
            writer.WriteLink("Category", this.Category);
            writer.WriteLink("Type", this.Type);

            writer.WriteEntityList(this.Actions, "Actions");
            writer.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
            writer.WriteEntityList(this.BowTieControls, "Controls");
            writer.EndElement();
        }
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("EscalationFactor");
            base.Deserialize(reader);

            // Files older than the code feature have no Code element, so Code keeps its empty
            // default.
            if (reader.fileVersion >= FileVersion.AddCodeToEscFactVersion)
            {
                this.Code = reader.ReadStringElement("Code");
            }
            // Older files held the factor's name in a Description element; for them the name is
            // taken from it and Description stays empty.
            if (reader.fileVersion < FileVersion.RemoveDescriptionAndSplitIntoNameDescription)
            {
                this.Name = reader.ReadStringElement("Description");
            }
            else
            {
                this.Name = reader.ReadStringElement("Name");
                this.Description = reader.ReadStringElement("Description");
            }
            this.AcceptanceCriteriaMet = reader.ReadBoolElement("AcceptanceCriteriaMet");
            // Files before these lookups keep the null-value category and type set in the
            // constructor.
            if (reader.fileVersion >= FileVersion.AddCategoriesWithLookupsVersion)
                this.Category = (EscalationFactorCategory)reader.ReadLinkedEntity("Category", typeof(EscalationFactorCategory));
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.Type = (EscalationFactorType)reader.ReadLinkedEntity("Type", typeof(EscalationFactorType));
            // Files within this version range contain an ActivityLookup element that is no longer
            // used; it must be skipped so the readers below start at the right element.
            if (reader.fileVersion >= FileVersion.AddCategoriesWithLookupsVersion &&
                reader.fileVersion < FileVersion.SoftwareVersion0601)
            {
                reader.SkipElement("ActivityLookup");
            }
            if (reader.fileVersion >= FileVersion.AddOwnerVersion)
                reader.ReadEntityList(this.Actions, "Actions");
            if (reader.fileVersion >= FileVersion.RemoveDescriptionAndSplitIntoNameDescription)
                reader.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
            reader.ReadEntityList(this.BowTieControls, "Controls");
            reader.EndElement();
            // A factor without controls is never left collapsed, since it has nothing to hide.
            if (this.Children.Count == 0) this.Collapsed = false;
        }
    }
}
