/*
 * Models a threat in a bow-tie case file: a named cause with a category, type, frequency and
 * optional equivalent top event, the controls placed under it, the operations it affects, and a
 * set of LOPA inputs and results. The linked-entity properties swap the referenced object through
 * a fixed sequence: before-notify, unsubscribe, assign, subscribe, after-notify. The plain
 * properties only check writability. LOPA values are split into user-entered initial frequencies
 * and enabling factors, and calculated frequencies that other code stores in internal fields.
 * Threats are grouped into a register by a lowercase key built from code and name, and are written
 * to and read from XML with file-version checks.
 */
namespace Tordaza.BowTieXP.Data
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Windows.Forms;

    using Tordaza.BowTieXP.Data.Lopa;
    using Tordaza.BowTieXP.Notifications;

    [TypeDescription("Threat", "Threats", "Tht.")]
    public class Threat : GraphableEntity, IRegisterKeyProvider, IHasCode
    {
        /// <summary>
        /// Linked lookup entities. The constructor starts them at the case file's null-value
        /// objects rather than null, which the setters rely on when they notify through the old
        /// value.
        /// </summary>
        private ThreatCategory	_category;
        private ThreatType		_type;
        private TaskFrequency	_frequency;
        private Hazard			_equivalentTopEvent;
        /// <summary>
        /// Controls placed under this threat. The same list serves as the tree's Children, and its
        /// before-add event ties each new control to the parent hazard.
        /// </summary>
        private EntityList<BowTieControl> _children = null;

        /// <summary>
        /// Text fields start as empty strings, so Text and Validate work on a freshly constructed
        /// threat.
        /// </summary>
        private string _code                     = "";
        private string _name                     = "";
        private string _description              = "";
        private bool   _acceptancecriteriamet    = false;
        private EntityList<Operation> operations = null;

        private bool _LP_ExcludeFromLopaCalc      = false;
        private double _LP_CurThreatIniFrequency     = 0;
        private double _LP_CurThreatEnablingFactor   = 0;
        /// <summary>
        /// Calculated current frequency, zero until a LOPA run stores a result here. It is internal
        /// so code elsewhere in the assembly can write it while the public property stays
        /// read-only.
        /// </summary>
        internal double lopaCurFrequencyValue        = 0;
        private double _LP_FutThreatIniFrequency     = 0;
        private double _LP_FutThreatEnablingFactor   = 0;
        /// <summary>
        /// Calculated future frequency, handled the same way as the current one.
        /// </summary>
        internal double lopaFutFrequencyValue        = 0;
        private string _LP_ThreatComments            = "";

        public Threat(BowTieCaseFile w)
            : base(w)
        {
			// The handler is attached at construction, so every control added afterwards passes
			// through BowTieControls_BeforeItemAdded, including those read during Deserialize.
			_children = new EntityList<BowTieControl>(this, false);
			_children.BeforeItemAdded += BowTieControls_BeforeItemAdded;
            operations = new EntityList<Operation>(this, true);

            // Null-value objects instead of null keep Category, Type, Frequency and
            // EquivalentTopEvent dereferenceable. The setters, the list view and
            // LP_TaskFrequencyDefault can therefore call members on them without checks.
            _category = w.ThreatCategoryNullValue;
			_type = w.ThreatTypeNullValue;
			_frequency = w.TaskFrequencyNullValue;
			_equivalentTopEvent = w.HazardNullValue;
		}

        #region PropertiesToCodeGenerator 5
        
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Code
        {
            get { return _code;  }
            // Plain text properties only check writability and raise no change notification,
            // unlike the linked-entity properties below.
            set { EnsureWritable();
                    _code = value; }
        }
        /// <summary>
        /// Name of the threat.
        /// </summary>
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name        
        {
            get { return _name;  }
            set { EnsureWritable();
                    _name = value; }
        }
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
		public string Description 
		{
			get { return _description;  }
			set { EnsureWritable();
					_description = value; }
		}
        /// <summary>
        /// True iff the threat status is acceptable.
        /// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Acceptance criteria have been met", PropertyCategory.None)]
		public bool AcceptanceCriteriaMet 
		{
			get { return _acceptancecriteriamet;  }
			set { EnsureWritable();
					_acceptancecriteriamet = value; }
		}
        /// <summary>
        /// Category of this threat.
        /// </summary>
		[PropertyDescription("Category", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public ThreatCategory Category
		{
			get {return _category;}
			set { 
                    // The permission check runs before the equality test, so even re-setting the
                    // current value must be allowed for this type.
                    AssertSetAllowed(GetType(), value);
			
                    // Setting the same object again does nothing: no validation and no
                    // notifications.
                    if (value != _category)
                    {
                        ValidateNewPropertyValue(value);
						// The before-notification goes through the old category and the
						// after-notification through the new one. The change subscription moves in
						// between, so this threat listens to exactly one category at a time.
						_category.NotifyBeforePropertyChanged(this, "Category");
                        UnsubscribePropertiesChangedHandler(_category);
                        _category = value;
                        SubscribePropertiesChangedHandler(_category);
						_category.NotifyAfterPropertyChanged(this, "Category");
                    }
                }
		}
        /// <summary>
        /// Type of this threat.
        /// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Type", PropertyCategory.None)]
		public ThreatType Type
		{
			get { return _type; }
			set {
					// Same checked swap as Category; the notifications carry the property name
					// "Type".
					AssertSetAllowed(GetType(), value);
			
                    if (value != _type)
                    {
                        ValidateNewPropertyValue(value);
                        _type.NotifyBeforePropertyChanged(this, "Type");
                        UnsubscribePropertiesChangedHandler(_type);
                        _type = value;
                        SubscribePropertiesChangedHandler(_type);
                        _type.NotifyAfterPropertyChanged(this, "Type");
                    }
                }
		}
        /// <summary>
        /// Category of this threat by frequency information.
        /// </summary>
		[PropertyDescription("Frequency", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public TaskFrequency Frequency
		{
			get { return _frequency;	}
			set {   
					// Same checked swap as Category. Clearing the frequency means assigning the
					// case file's null-value object, never null.
					AssertSetAllowed(GetType(), value);
			
                    if (value != _frequency)
                    {
                        ValidateNewPropertyValue(value);
                        _frequency.NotifyBeforePropertyChanged(this, "Frequency");
                        UnsubscribePropertiesChangedHandler(_frequency);
                        _frequency = value;
                        SubscribePropertiesChangedHandler(_frequency);
                        _frequency.NotifyAfterPropertyChanged(this, "Frequency");
                    }
                }
		}

		[PropertyDescription("Equivalent Top Event", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Hazard EquivalentTopEvent
		{
			get { return _equivalentTopEvent; }
			set {   
					// Same checked swap as Category, with the hazard's null-value object standing
					// for no equivalent top event.
					AssertSetAllowed(GetType(), value);
			
                    if (value != _equivalentTopEvent)
                    {
                        ValidateNewPropertyValue(value);
                        _equivalentTopEvent.NotifyBeforePropertyChanged(this, "EquivalentTopEvent");
                        UnsubscribePropertiesChangedHandler(_equivalentTopEvent);
                        _equivalentTopEvent = value;
                        SubscribePropertiesChangedHandler(_equivalentTopEvent);
                        _equivalentTopEvent.NotifyAfterPropertyChanged(this, "EquivalentTopEvent");
                    }
                }
		}
        /// <summary>
        /// List of controls that are related to this threat.
        /// </summary>
        [CollectionType(typeof(BowTieControl))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<BowTieControl> BowTieControls
        {
          get { return _children;  }
        }

        /// <summary>
        /// Exposes the same list as BowTieControls, so tree code and the empty check at the end of
        /// Deserialize see the controls.
        /// </summary>
        public override IBowTieList Children
        {
          get { return _children; }
        }
        /// <summary>
        /// List of operations for which this threat is relevant.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Operation))]
        public EntityList<Operation> Operations { get { return this.operations; } }
        #region Properties

        /// <summary>
        /// True iff this threat is excluded from LOPA calculations.
        /// </summary>
        [PropertyDescription("Exclude from LOPA", PropertyCategory.Lopa)]
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public bool LP_ExcludeFromLopaCalc
        {
            get
            {
                return _LP_ExcludeFromLopaCalc;
            }
            set
            {
                EnsureWritable();
                _LP_ExcludeFromLopaCalc = value;
            }
        }
        /// <summary>
        /// Current frequency of the threat.
        /// </summary>
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Initial frequency", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        public double LP_CurThreatIniFrequency
        {
            get
            {
                return _LP_CurThreatIniFrequency;
            }
            set
            {
                EnsureWritable();
                _LP_CurThreatIniFrequency = value;
            }
        }

        /// <summary>
        /// Current enabling facto of the threat (Np).
        /// </summary>
        [NumberFormat("")]
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Enabling factor", PropertyCategory.Lopa)]
        public double LP_CurThreatEnablingFactor
        {
            get
            {
                return _LP_CurThreatEnablingFactor;
            }
            set
            {
                EnsureWritable();
                _LP_CurThreatEnablingFactor = value;
            }
        }

        /// <summary>
        /// Effective current frequency of the mitigated threat.
        /// </summary>
        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Current top event frequency", PropertyCategory.Lopa)]
        public double LP_CurThreatFrequency
        {
            get
            {
                // Returns value that was calculated the last time LOPA was performed
                return lopaCurFrequencyValue;
            }
        }
        /// <summary>
        /// Future frequency of the threat.
        /// </summary>
        [NumberFormat("0.####E+0")]
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Future initial frequency", PropertyCategory.Lopa)]
        public double LP_FutThreatIniFrequency
        {
            get
            {
                return _LP_FutThreatIniFrequency;
            }
            set
            {
                EnsureWritable();
                _LP_FutThreatIniFrequency = value;
            }
        }
        /// <summary>
        /// Future enabling factor of the threat (Np).
        /// </summary>
        [NumberFormat("")]
        [PropertyDescription("Future enabling factor", PropertyCategory.Lopa)]
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public double LP_FutThreatEnablingFactor
        {
            get
            {
                return _LP_FutThreatEnablingFactor;
            }
            set
            {
                EnsureWritable();
                _LP_FutThreatEnablingFactor = value;
            }
        }

        /// <summary>
        /// Effective future frequency of the mitigated threat.
        /// </summary>
        [NumberFormat("0.####E+0")]
        [PropertyDescription("Future top event frequency", PropertyCategory.Lopa)]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        public double LP_FutThreatFrequency
        {
            get
            {
                // Returns value that was calculated the last time LOPA was performed
                return lopaFutFrequencyValue;
            }
        }
        /// <summary>
        /// Comments concerning LOPA calculation.
        /// </summary>
        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Lopa comments", PropertyCategory.Lopa)]
        public string LP_ThreatComments
        {
            get
            {
                return _LP_ThreatComments;
            }
            set
            {
                EnsureWritable();
                _LP_ThreatComments = value;
            }
        }

        [PropertyDescription("Initiating event frequencies are the frequencies of the #Threat@sl#, without taking #BowTieControl@ml# / IPLs into account.", PropertyCategory.Lopa)]
        public string LP_HelpText
        {
            get
            {
                // Returns the text of this property's own PropertyDescription attribute, so the
                // help text is maintained in the attribute above.
                return GetPropertyDescription("LP_HelpText");
            }
        }

        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Default #TaskFrequency@s# value", PropertyCategory.Lopa)]
        public double LP_TaskFrequencyDefault
        {
            get
            {
                // Relies on Frequency never being null. With no frequency chosen, it reads the
                // default from the null-value object.
                return Frequency.LP_DefaultFrequencyValue;
            }
        }

        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [NumberFormat("0.####E+0")]
        [PropertyDescription("Effective Ini. freq.", PropertyCategory.Lopa)]
        public double LP_EffCurInitFreq
        {
            get
            {
                // Recomputed by LopaUtils on every read rather than stored, unlike
                // LP_CurThreatFrequency.
                return LopaUtils.ThreatInitialFrequency(this);
            }
        }

        [PropertyDescription("Effective Future Ini. freq.", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        public double LP_EffFutInitFreq
        {
            get
            {
                return LopaUtils.ThreatFutureInitialFrequency(this);
            }
        }
        #endregion // Properties

        #endregion

        /// <summary>
        /// Runs before each control joins the list. When the threat already has a parent, that
        /// parent is treated as a Hazard and passed to the control; a detached threat skips this
        /// step.
        /// </summary>
        private void BowTieControls_BeforeItemAdded(object sender, CollectionModifiedEventArgs e)
		{
			if ( this.Parent != null )
				((BowTieControl)e.Item).UpdateGlobalControlForHazard((Hazard)this.Parent);
		}
        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();
            // Only a null or empty name is reported; code and the other fields are not checked,
            // and a valid threat yields an empty array.
            if (_name == null || _name.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }
        public override string Text
        {
            // The code check trims, but the output keeps the code as stored. Code "T1" with name
            // "Fire" gives "T1 Fire", while a code of only spaces gives just "Fire".
            get { return this.Code.Trim().Length > 0 ? this.Code + " " + this.Name : this.Name; }
        }
        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.SquareBlue; }
        }
        
        #region List View Support
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
			// Four headers, matching the item text plus the three sub-items that
			// CreateListViewItem adds in the same order.
			AbstractListViewColumn[] headers = new AbstractListViewColumn[4];
			
			headers[0] = new AbstractListViewColumn();
			headers[0].Text = this.GetPropertyDescription("Name");

			headers[1] = new AbstractListViewColumn();
			headers[1].Text = this.GetPropertyDescription("Category");

			headers[2] = new AbstractListViewColumn();
			headers[2].Text = this.GetPropertyDescription("AcceptanceCriteriaMet");
            
			headers[3] = new AbstractListViewColumn();
			headers[3].Text = this.GetPropertyDescription("Frequency");

            return headers;
        }

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewSubItem subItem;
			AbstractListViewItem item = new AbstractListViewItem(this.Name);
            
			subItem = new AbstractListViewSubItem(this.Category.Description);
			item.SubItems.Add(subItem);
			// Colors apply only to the category cell and are taken from the category itself.
			subItem.BackColor = this.Category.Color;
			subItem.ForeColor = this.Category.TextColor;

            item.SubItems.Add( new AbstractListViewSubItem(this.AcceptanceCriteriaMet ? LocalizedStrings.Yes : LocalizedStrings.No) );
			// An unset frequency, held as the null-value object, shows as an empty cell rather
			// than that object's text.
			item.SubItems.Add( new AbstractListViewSubItem(this.Frequency.IsNullValue ? "" : this.Frequency.Text) );
            
			// Tag points back to this threat so a selected row can be mapped to its entity.
			item.Tag = this;
			return item;
		}

        #endregion // List View Support

        protected override bool TryGetPropertyValueAsStringSpecialized(string propName, object value, ref string valueString)
        {
            // Only double values of properties in the Lopa category are formatted here. Returning
            // false leaves every other value to the base formatting.
            if ((value != null) && (value.GetType() == typeof(double)))
            {
                PropertyCategory cat;
                this.GetPropertyDescription(propName, out cat);
                if (cat == PropertyCategory.Lopa)
                {
                    // These two names are the calculated results; every other Lopa double counts
                    // as manually entered. For example, LP_CurThreatIniFrequency gives bManual
                    // true and bStrict false. LP_FutThreatFrequency with strict validation on
                    // gives bManual false and bStrict true.
                    string[] arr = new string[] { "LP_CurThreatFrequency", "LP_FutThreatFrequency" };
                    bool bManual = (Array.IndexOf(arr, propName) < 0);
                    bool bStrict = ((OwningBowTieCaseFile.LopaConfig.StrictValidation) && (Array.IndexOf(arr, propName) >= 0));
                    // The format string is looked up through the case file by this type and the
                    // property name.
                    string fmt = OwningBowTieCaseFile.GetFormat(this.GetType(), propName);
                    valueString = LopaUtils.PropStr(value, fmt, bStrict, bManual, true);
                    return true;
                }
            }
            return false;
        }

        public override bool LeftToRight
        {
            get { return true; }
        }

        /// <summary>
        /// This method is used to display a "Threat Regiter"
        /// </summary>
        public static void GetThreatRegister(BowTieCaseFile caseFile, List<string> out_keys, Dictionary<string, List<Threat>> out_keysAndValues)
        {
            // Both outputs are cleared first, so a null case file still leaves them empty rather
            // than holding earlier results.
            out_keys.Clear();
            out_keysAndValues.Clear();
            
            if (caseFile == null) return;

            // The index groups threats under their register key, and each group is copied into a
            // typed list.
            Dictionary<string, List<Entity>> allByKey = caseFile.ChildIndex.GetKeyIndex(typeof(Threat));

            foreach (string key in allByKey.Keys)
            {
                List<Threat> allThreats = new List<Threat>();
                foreach (Entity e in allByKey[key])
                    allThreats.Add((Threat)e);

                out_keysAndValues.Add(key, allThreats);
                out_keys.Add(key);
            }
            // Only the key list is sorted, using the default string comparison; dictionary order
            // is not defined. Callers iterate out_keys and look each group up in the dictionary.
            out_keys.Sort();
        }
       
        /// <summary>
        /// Find the register key for this threat
        /// </summary>
        public string GetRegisterKey()
        {
            // Trimmed and lowercased text, so "T1 Fire " and "t1 fire" share a key and land in the
            // same register group.
            return Text.Trim().ToLower();
        }
        /// <summary>
        /// Find other threats with the same register key.
        /// </summary>
        public Entity[] GetGroupMembers()
        {
            // A threat not yet attached to the case file tree has no index to search, so it gets
            // an empty array.
            if(!IsPartOfCaseFileTree)
                return new Entity[] { };
            return this.OwningBowTieCaseFile.ChildIndex.GetSameKeyEntities(this);
        }

        /// <summary>
        /// Find other threats with the same register key.
        /// </summary>
        public List<Threat> GetThreatGroupMembers()
        {
            // Casts every member, relying on the index returning only threats for a threat's key.
            Entity[] e = this.GetGroupMembers();
            List<Threat> t = new List<Threat>();
            foreach (Entity m in e)
                t.Add((Threat)m);

            return t;
        }

        /// <summary>
        /// This function returns a list of job titles that should be involved in all relevant
        /// activities concerning this threat.
        /// </summary>
        public EntityList<JobTitle> GetOperationalInvolvedJobTitles()
        {
            // Merges the job titles of all controls, keeping each title once in the order first
            // met, with a linear Contains check per title.
            EntityList<JobTitle> elist = new EntityList<JobTitle>();

            foreach (BowTieControl ctrl in this.BowTieControls)
            {
                EntityList<JobTitle> l = ctrl.GetOperationalInvolvedJobTitles();
                foreach (JobTitle j in l)
                {
                    if (!elist.Contains(j))
                        elist.Add(j);
                }
            }

            return elist;
        }

        #region Serialization
        #region PropertiesToCodeGenerator_Serialization 3
		
		internal override void Serialize(BowTieXmlWriter p_params)
		{
			// The element names written here are the ones Deserialize reads back, so names and
			// order should be changed in both methods together.
			p_params.BeginElement("Threat");
			
			base.Serialize(p_params);
            p_params.WriteValue("Code", Code);
			p_params.WriteValue("Name", Name);
			p_params.WriteValue("Description", Description);
			p_params.WriteLink("Category", Category);
			p_params.WriteValue("AcceptanceCriteriaMet", AcceptanceCriteriaMet);
			p_params.WriteLink("Frequency", Frequency);
			p_params.WriteLink("EquivalentTopEvent", EquivalentTopEvent);
			p_params.WriteLink("Type", Type);
            // Actions and Controls are written as entity lists, while DocumentLinks and Operations
            // are written only when not empty. The calculated LOPA frequencies are not saved, only
            // their inputs.
            p_params.WriteEntityList(Actions, "Actions");
            p_params.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
            p_params.WriteNonEmptyList(this.Operations, "Operations");
            p_params.WriteEntityList(BowTieControls, "Controls");
            p_params.WriteValue("LP_ExcludeFromLopaCalc", LP_ExcludeFromLopaCalc);
            p_params.WriteValue("LP_CurThreatIniFrequency", LP_CurThreatIniFrequency);
            p_params.WriteValue("LP_CurThreatEnablingFactor", LP_CurThreatEnablingFactor);
            p_params.WriteValue("LP_FutThreatIniFrequency", LP_FutThreatIniFrequency);
            p_params.WriteValue("LP_FutThreatEnablingFactor", LP_FutThreatEnablingFactor);
            p_params.WriteValue("LP_ThreatComments", LP_ThreatComments);
			p_params.EndElement();
		}

        internal override void Deserialize(XmlCaseReader v)
        {
            v.BeginElement("Threat");
            base.Deserialize(v);

            #region client code naming backwards compatibility
            // Each field is read only from file versions that contain it. For older files the
            // property keeps its constructor default, such as the null-value category or zero LOPA
            // inputs.
            if (v.fileVersion >= FileVersion.Version80715)
            {
                this.Code = v.ReadStringElement("Code");
            }
            // Files older than Version80718 stored the threat name under the Description element,
            // so it is read into Name and Description stays empty.
            if (v.fileVersion < FileVersion.Version80718)
            {
                this.Name = v.ReadStringElement("Description");
            }
            else
            {
                this.Name = v.ReadStringElement("Name");
                this.Description = v.ReadStringElement("Description");
            }
            #endregion

            if (v.fileVersion >= FileVersion.Version80712)
                this.Category = (ThreatCategory)v.ReadLinkedEntity("Category", typeof(ThreatCategory));
            this.AcceptanceCriteriaMet = v.ReadBoolElement("AcceptanceCriteriaMet");

            if (v.fileVersion >= FileVersion.Version90015)
                this.Frequency = (TaskFrequency)v.ReadLinkedEntity("Frequency", typeof(TaskFrequency));

            if (v.fileVersion >= FileVersion.Version90023)
                v.ReadLink("EquivalentTopEvent", typeof(Hazard), "EquivalentTopEvent", this);

            if (v.fileVersion >= FileVersion.PositionsAdded)
                this.Type = (ThreatType)v.ReadLinkedEntity("Type", typeof(ThreatType));

			v.ReadEntityList(Actions, "Actions");

			if (v.fileVersion >= FileVersion.Version80718)
				v.ReadEntityReferences(DocumentLinks, "DocumentLinks");

            if (v.fileVersion >= FileVersion.Version61)
                v.ReadEntityReferences(this.Operations, "Operations");
            // Controls are read after the constructor attached its handler, so each one also goes
            // through BowTieControls_BeforeItemAdded.
            v.ReadEntityList(BowTieControls, "Controls");

            // The LOPA inputs exist only from Version9029 on; earlier files leave them at zero,
            // with exclusion off and empty comments.
            if (v.fileVersion >= FileVersion.Version9029)
            {
                this.LP_ExcludeFromLopaCalc = v.ReadBoolElement("LP_ExcludeFromLopaCalc");
                this.LP_CurThreatIniFrequency = v.ReadDoubleElement("LP_CurThreatIniFrequency");
                this.LP_CurThreatEnablingFactor = v.ReadDoubleElement("LP_CurThreatEnablingFactor");

                this.LP_FutThreatIniFrequency = v.ReadDoubleElement("LP_FutThreatIniFrequency");
                this.LP_FutThreatEnablingFactor = v.ReadDoubleElement("LP_FutThreatEnablingFactor");

                this.LP_ThreatComments = v.ReadStringElement("LP_ThreatComments");
            }

            v.EndElement();

			// A threat with no controls is not left collapsed after loading.
			if(Children.Count == 0)
				Collapsed = false;
        }

		#endregion // PropertiesToCodeGenerator_Serialization 3

        #endregion // Serialization
    }
}
