namespace Tordaza.BowTieXP.Data
{
    using System;
    using System.Collections.Generic;

    using Tordaza.BowTieXP.Data.Lopa;
    using Tordaza.BowTieXP.Notifications;

    /// <summary>
    /// A consequence of a top event: the right-hand side of a bow tie, with the controls that
    /// mitigate it and a risk assessment per risk matrix (before and after the controls).
    /// </summary>
    [TypeDescription("Consequence", "Consequences", "Csq.")]
    public partial class Consequence : GraphableEntity, IRegisterKeyProvider, IHasCode, IHasRiskAssessments
    {
        /// <summary>
        /// The three links below are set to the case file's null-value objects in the constructor,
        /// so the setters can always notify the old value.
        /// </summary>
        private ConsequenceCategory _category;
        private ConsequenceType     _type;
        private Hazard              _equivalentTopEvent;
        private EntityList<BowTieControl> _children = null;
        private EntityList<Operation> operations = null;

        /// <summary>
        /// Text fields start as empty strings, not null, so Text and GetRegisterKey can call Trim
        /// without a null check on a new consequence.
        /// </summary>
        private string _code                     = "";
        private string _name                     = "";
        private string _description              = "";
        private bool   _acceptancecriteriamet    = false;

        /// <summary>
        /// One assessment string per risk matrix. Index N belongs to
        /// OwningBowTieCaseFile.RiskMatrixN in the HasAny checks.
        /// </summary>
        private string _riskAssessment1 = "";
        private string _riskAssessment2 = "";
        private string _riskAssessment3 = "";
        private string _riskAssessment4 = "";
        private string _riskAssessment5 = "";
        private string _riskAssessment6 = "";
        private string _riskAssessment7 = "";
        private string _riskAssessment8 = "";
        private string _residualRiskAssessment1 = "";
        private string _residualRiskAssessment2 = "";
        private string _residualRiskAssessment3 = "";
        private string _residualRiskAssessment4 = "";
        private string _residualRiskAssessment5 = "";
        private string _residualRiskAssessment6 = "";
        private string _residualRiskAssessment7 = "";
        private string _residualRiskAssessment8 = "";

        /// <summary>
        /// LOPA inputs are saved with the case file. Files without a stored value keep 0.
        /// </summary>
        private double _LP_CurConsequenceConditionalModifier = 0;
        private double _LP_FutConsequenceConditionalModifier = 0;
        private double _LP_ConsequenceAcceptanceCriteria = 0;
        private string _LP_ConsequenceComments = "";
        private double _LP_ConsequenceCategoryBefore = 0;
        private double _LP_ConsequenceCategoryAfter = 0;
        // Results of the last LOPA calculation (LopaUtils.RecalculateHazard); not saved.
        internal double lopaCurFrequency = 0;
        internal double lopaFutFrequency = 0;
        internal double lopaTargetFrequency = 0;
        /// <summary>
        /// Stays null until a LOPA calculation or SetLopaTempData assigns it. GetLopaTempData skips
        /// null results.
        /// </summary>
        internal LopaResult lopaCurResult;
        internal LopaResult lopaFutResult;

        public Consequence(BowTieCaseFile w)
            : base(w)
        {
            // Every control added to this list first runs BowTieControls_BeforeItemAdded.
            _children = new EntityList<BowTieControl>(this, false);
            _children.BeforeItemAdded += BowTieControls_BeforeItemAdded;
            // Unlike the control list, operations are serialized as references (see
            // Serialize/Deserialize), not as owned entities.
            operations = new EntityList<Operation>(this, true);

            // Links start at the case file's null-value objects, never null.
            _category = w.ConsequenceCategoryNullValue;
            _type = w.ConsequenceTypeNullValue;
            _equivalentTopEvent = w.HazardNullValue;
        }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Code
        {
            get { return _code; }
            // The writable check runs before the field changes. The same pattern guards every
            // plain setter in this class.
            set { EnsureWritable();
                    _code = value; }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return _name; }
            set { EnsureWritable();
                    _name = value; }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string Description
        {
            get { return _description; }
            set { EnsureWritable();
                    _description = value; }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Acceptance criteria have been met", PropertyCategory.None)]
        public bool AcceptanceCriteriaMet
        {
            get { return _acceptancecriteriamet; }
            set { EnsureWritable();
                    _acceptancecriteriamet = value; }
        }

        [PropertyDescription("Category", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public ConsequenceCategory Category
        {
            get { return _category; }
            set {
                    // The steps run in this order: permission check, equality check, validation,
                    // before-notice on the old value, handler moved from old to new, then
                    // after-notice on the new value. Reordering them sends a notice to the wrong
                    // object or leaves the handler on the old one.
                    AssertSetAllowed(GetType(), value);

                    // Setting the current value again sends no notifications and skips validation.
                    if (value != _category)
                    {
                        ValidateNewPropertyValue(value);
                        _category.NotifyBeforePropertyChanged(this, "Category");
                        UnsubscribePropertiesChangedHandler(_category);
                        _category = value;
                        SubscribePropertiesChangedHandler(_category);
                        _category.NotifyAfterPropertyChanged(this, "Category");
                    }
                }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Type", PropertyCategory.None)]
        public ConsequenceType Type
        {
            get { return _type; }
            set {
                    // Same sequence as Category.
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

        [PropertyDescription("Equivalent Top Event", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Hazard EquivalentTopEvent
        {
            get { return _equivalentTopEvent; }
            set {
                    // Same sequence as Category. Deserialize does not set this property directly.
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

        [CollectionType(typeof(BowTieControl))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<BowTieControl> BowTieControls
        {
          get { return _children; }
        }

        public override IBowTieList Children
        {
          // Same list object as BowTieControls, so the tree children are exactly the controls.
          get { return _children; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Operation))]
        public EntityList<Operation> Operations { get { return this.operations; } }

        #region Risk assessments

        [PropertyDescription("Inherent")]
        public string InitialRiskAssessmentDescription
        {
            // Text comes from this property's own PropertyDescription attribute ("Inherent").
            get { return GetPropertyDescription("InitialRiskAssessmentDescription"); }
        }

        [PropertyDescription("Residual")]
        public string ResidualRiskAssessmentDescription
        {
            get { return GetPropertyDescription("ResidualRiskAssessmentDescription"); }
        }

        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 1")]
        public string RiskAssessment1
        {
            get { return _riskAssessment1; }
            set { EnsureWritable();
                    _riskAssessment1 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 2")]
        public string RiskAssessment2
        {
            get { return _riskAssessment2; }
            set { EnsureWritable();
                    _riskAssessment2 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 3")]
        public string RiskAssessment3
        {
            get { return _riskAssessment3; }
            set { EnsureWritable();
                    _riskAssessment3 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 4")]
        public string RiskAssessment4
        {
            get { return _riskAssessment4; }
            set { EnsureWritable();
                    _riskAssessment4 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 5")]
        public string RiskAssessment5
        {
            get { return _riskAssessment5; }
            set { EnsureWritable();
                    _riskAssessment5 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 6")]
        public string RiskAssessment6
        {
            get { return _riskAssessment6; }
            set { EnsureWritable();
                    _riskAssessment6 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 7")]
        public string RiskAssessment7
        {
            get { return _riskAssessment7; }
            set { EnsureWritable();
                    _riskAssessment7 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Risk Assessment for Matrix 8")]
        public string RiskAssessment8
        {
            get { return _riskAssessment8; }
            set { EnsureWritable();
                    _riskAssessment8 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 1")]
        public string ResidualRiskAssessment1
        {
            get { return _residualRiskAssessment1; }
            set { EnsureWritable();
                    _residualRiskAssessment1 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 2")]
        public string ResidualRiskAssessment2
        {
            get { return _residualRiskAssessment2; }
            set { EnsureWritable();
                    _residualRiskAssessment2 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 3")]
        public string ResidualRiskAssessment3
        {
            get { return _residualRiskAssessment3; }
            set { EnsureWritable();
                    _residualRiskAssessment3 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 4")]
        public string ResidualRiskAssessment4
        {
            get { return _residualRiskAssessment4; }
            set { EnsureWritable();
                    _residualRiskAssessment4 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 5")]
        public string ResidualRiskAssessment5
        {
            get { return _residualRiskAssessment5; }
            set { EnsureWritable();
                    _residualRiskAssessment5 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 6")]
        public string ResidualRiskAssessment6
        {
            get { return _residualRiskAssessment6; }
            set { EnsureWritable();
                    _residualRiskAssessment6 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 7")]
        public string ResidualRiskAssessment7
        {
            get { return _residualRiskAssessment7; }
            set { EnsureWritable();
                    _residualRiskAssessment7 = value; }
        }
        [Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("Residual Risk Assessment for Matrix 8")]
        public string ResidualRiskAssessment8
        {
            get { return _residualRiskAssessment8; }
            set { EnsureWritable();
                    _residualRiskAssessment8 = value; }
        }

        /// <summary>
        /// True when the consequence has a valid (initial) risk assessment on any matrix in use.
        /// </summary>
        public bool HasAnyRisksAssessed
        {
            get
            {
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix1, RiskAssessment1)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix2, RiskAssessment2)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix3, RiskAssessment3)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix4, RiskAssessment4)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix5, RiskAssessment5)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix6, RiskAssessment6)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix7, RiskAssessment7)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix8, RiskAssessment8)) return true;
                return false;
            }
        }

        #endregion

        #region LOPA

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Conditional modifier", PropertyCategory.Lopa)]
        [NumberFormat("")]
        public double LP_CurConsequenceConditionalModifier
        {
            get { return _LP_CurConsequenceConditionalModifier; }
            set { EnsureWritable();
                    _LP_CurConsequenceConditionalModifier = value; }
        }

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Future conditional modifier", PropertyCategory.Lopa)]
        [NumberFormat("")]
        public double LP_FutConsequenceConditionalModifier
        {
            get { return _LP_FutConsequenceConditionalModifier; }
            set { EnsureWritable();
                    _LP_FutConsequenceConditionalModifier = value; }
        }

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Acceptance criteria", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        public double LP_ConsequenceAcceptanceCriteria
        {
            get { return _LP_ConsequenceAcceptanceCriteria; }
            set { EnsureWritable();
                    _LP_ConsequenceAcceptanceCriteria = value; }
        }

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Lopa comments", PropertyCategory.Lopa)]
        public string LP_ConsequenceComments
        {
            get { return _LP_ConsequenceComments; }
            set { EnsureWritable();
                    _LP_ConsequenceComments = value; }
        }

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Consequence category before", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        public double LP_ConsequenceCategoryBefore
        {
            get { return _LP_ConsequenceCategoryBefore; }
            set { EnsureWritable();
                    _LP_ConsequenceCategoryBefore = value; }
        }

        [Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Consequence category after", PropertyCategory.Lopa)]
        [NumberFormat("0.####E+0")]
        public double LP_ConsequenceCategoryAfter
        {
            get { return _LP_ConsequenceCategoryAfter; }
            set { EnsureWritable();
                    _LP_ConsequenceCategoryAfter = value; }
        }

        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Current consequence frequency", PropertyCategory.Lopa)]
        public double LP_CurConsequenceFrequency
        {
            // Read-only. It shows the last LOPA result, is not saved, and is 0 until a calculation
            // runs.
            get { return lopaCurFrequency; }
        }

        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Future consequence frequency", PropertyCategory.Lopa)]
        public double LP_FutConsequenceFrequency
        {
            get { return lopaFutFrequency; }
        }

        /// <summary>
        /// The acceptance criteria the last LOPA calculation used (the consequence's own, else its
        /// category's).
        /// </summary>
        [NumberFormat("0.####E+0")]
        [PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Effective acceptance criteria", PropertyCategory.Lopa)]
        public double LP_ConsequenceCriteriaOverall
        {
            get { return lopaTargetFrequency; }
        }

        /// <summary>
        /// Bundles LOPA inputs and last results so they can be restored later with SetLopaTempData.
        /// Comments and category before/after are not included. A null result is not copied, so the
        /// data object keeps its own default for that field.
        /// </summary>
        internal LopaUtils.ConsequenceLopaTempData GetLopaTempData()
        {
            LopaUtils.ConsequenceLopaTempData data = new LopaUtils.ConsequenceLopaTempData(OwningBowTieCaseFile.LopaConfig);
            data._LP_ConsequenceAcceptanceCriteria = _LP_ConsequenceAcceptanceCriteria;
            data._LP_ConsequenceCriteriaOverall = lopaTargetFrequency;
            data._LP_CurConsequenceConditionalModifier = _LP_CurConsequenceConditionalModifier;
            data._LP_FutConsequenceConditionalModifier = _LP_FutConsequenceConditionalModifier;
            data._LP_CurConsequenceFrequency = lopaCurFrequency;
            data._LP_FutConsequenceFrequency = lopaFutFrequency;
            if (lopaCurResult != null) data._LP_CurConsequenceAcceptanceCriteriaMet = lopaCurResult;
            if (lopaFutResult != null) data._LP_FutConsequenceAcceptanceCriteriaMet = lopaFutResult;
            return data;
        }

        /// <summary>
        /// Writes the fields directly, so no writable check runs. Result fields are copied as
        /// given, null included.
        /// </summary>
        internal void SetLopaTempData(LopaUtils.ConsequenceLopaTempData data)
        {
            _LP_ConsequenceAcceptanceCriteria = data._LP_ConsequenceAcceptanceCriteria;
            lopaTargetFrequency = data._LP_ConsequenceCriteriaOverall;
            _LP_CurConsequenceConditionalModifier = data._LP_CurConsequenceConditionalModifier;
            _LP_FutConsequenceConditionalModifier = data._LP_FutConsequenceConditionalModifier;
            lopaCurFrequency = data._LP_CurConsequenceFrequency;
            lopaFutFrequency = data._LP_FutConsequenceFrequency;
            lopaCurResult = data._LP_CurConsequenceAcceptanceCriteriaMet;
            lopaFutResult = data._LP_FutConsequenceAcceptanceCriteriaMet;
        }

        #endregion

        /// <summary>
        /// Runs before the control joins the list. Without a parent the update is skipped. A parent
        /// is cast to Hazard, so any other parent type throws InvalidCastException here.
        /// </summary>
        private void BowTieControls_BeforeItemAdded(object sender, CollectionModifiedEventArgs e)
        {
            if ( this.Parent != null )
                ((BowTieControl)e.Item).UpdateGlobalControlForHazard((Hazard)this.Parent);
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();
            // Only the name is checked. Null or empty gives one error, while a whitespace-only
            // name passes because only Length is tested.
            if (_name == null || _name.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        public override string Text
        {
            // The code is prefixed only when it has non-whitespace text. Example: Code "C1", Name
            // "Fire" gives "C1 Fire"; Code "  " gives "Fire". The untrimmed code is used, so " C1"
            // gives " C1 Fire".
            get { return this.Code.Trim().Length > 0 ? this.Code + " " + this.Name : this.Name; }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.SquareYellow; }
        }

        /// <summary>
        /// Consequences lie right of the top event, so their controls run right to left.
        /// </summary>
        public override bool LeftToRight
        {
            get { return false; }
        }

        #region List View Support

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Three headers: name, category, acceptance. Their order must match the cells
            // CreateListViewItem adds.
            AbstractListViewColumn[] headers = new AbstractListViewColumn[3];
            headers[0] = new AbstractListViewColumn();
            headers[0].Text = this.GetPropertyDescription("Name");
            headers[1] = new AbstractListViewColumn();
            headers[1].Text = this.GetPropertyDescription("Category");
            headers[2] = new AbstractListViewColumn();
            headers[2].Text = this.GetPropertyDescription("AcceptanceCriteriaMet");
            return headers;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewSubItem subItem;
            AbstractListViewItem item = new AbstractListViewItem(this.Name);

            // The category cell takes its background and text colours from the category.
            subItem = new AbstractListViewSubItem(this.Category.Description);
            item.SubItems.Add(subItem);
            subItem.BackColor = this.Category.Color;
            subItem.ForeColor = this.Category.TextColor;

            item.SubItems.Add( new AbstractListViewSubItem(this.AcceptanceCriteriaMet ? LocalizedStrings.Yes : LocalizedStrings.No) );

            // Tag links the row back to this consequence.
            item.Tag = this;
            return item;
        }

        #endregion

        #region Register

        /// <summary>
        /// Groups the case file's consequences by register key; the keys come out sorted.
        /// </summary>
        public static void GetConsequenceRegister(BowTieCaseFile caseFile, List<string> out_keys, Dictionary<string, List<Consequence>> out_keysAndValues)
        {
            // Both outputs are cleared first, so a null case file yields empty results rather than
            // stale ones.
            out_keys.Clear();
            out_keysAndValues.Clear();

            if (caseFile == null) return;

            Dictionary<string, List<Entity>> allByKey = caseFile.ChildIndex.GetKeyIndex(typeof(Consequence));

            foreach (string key in allByKey.Keys)
            {
                List<Consequence> all = new List<Consequence>();
                foreach (Entity e in allByKey[key])
                    all.Add((Consequence)e);

                // Keys come from a dictionary, so they are unique and Add does not throw for a
                // duplicate.
                out_keysAndValues.Add(key, all);
                out_keys.Add(key);
            }
            // Dictionary key order is unspecified, so the list is sorted. List<string>.Sort uses
            // the default comparer, which is culture-sensitive.
            out_keys.Sort();
        }

        public string GetRegisterKey()
        {
            // The key ignores surrounding spaces and case. Example: Text " C1 Fire " gives "c1
            // fire", the same key as "C1 FIRE". ToLower uses the current culture.
            return Text.Trim().ToLower();
        }

        public EntityList<JobTitle> GetOperationalInvolvedJobTitles()
        {
            // Union over all controls in control order. Contains drops any job title already
            // collected, so each appears once, at its first occurrence.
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

        #endregion

        #region Serialization

        /// <summary>
        /// Element order here must match Deserialize.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter p_params)
        {
            p_params.BeginElement("Consequence");

            // Base fields come first, then this class's fields. Deserialize reads in the same
            // order.
            base.Serialize(p_params);
            p_params.WriteValue("Code", Code);
            p_params.WriteValue("Name", Name);
            p_params.WriteValue("Description", Description);
            p_params.WriteLink("Category", Category);
            p_params.WriteValue("AcceptanceCriteriaMet", AcceptanceCriteriaMet);
            // EquivalentTopEvent sits between AcceptanceCriteriaMet and Type. Moving it here
            // requires the same move in Deserialize.
            p_params.WriteLink("EquivalentTopEvent", EquivalentTopEvent);
            p_params.WriteLink("Type", Type);
            p_params.WriteValue("RiskAssessment1", RiskAssessment1);
            p_params.WriteValue("RiskAssessment2", RiskAssessment2);
            p_params.WriteValue("RiskAssessment3", RiskAssessment3);
            p_params.WriteValue("RiskAssessment4", RiskAssessment4);
            p_params.WriteValue("RiskAssessment5", RiskAssessment5);
            p_params.WriteValue("RiskAssessment6", RiskAssessment6);
            p_params.WriteValue("RiskAssessment7", RiskAssessment7);
            p_params.WriteValue("RiskAssessment8", RiskAssessment8);
            p_params.WriteValue("ResidualRiskAssessment1", ResidualRiskAssessment1);
            p_params.WriteValue("ResidualRiskAssessment2", ResidualRiskAssessment2);
            p_params.WriteValue("ResidualRiskAssessment3", ResidualRiskAssessment3);
            p_params.WriteValue("ResidualRiskAssessment4", ResidualRiskAssessment4);
            p_params.WriteValue("ResidualRiskAssessment5", ResidualRiskAssessment5);
            p_params.WriteValue("ResidualRiskAssessment6", ResidualRiskAssessment6);
            p_params.WriteValue("ResidualRiskAssessment7", ResidualRiskAssessment7);
            p_params.WriteValue("ResidualRiskAssessment8", ResidualRiskAssessment8);
            p_params.WriteEntityList(Actions, "Actions");
            // Document links and operations are read back with ReadEntityReferences, so they are
            // references to entities owned elsewhere, unlike Actions and Controls.
            p_params.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
            p_params.WriteNonEmptyList(this.Operations, "Operations");
            p_params.WriteEntityList(BowTieControls, "Controls");
            // LOPA values come last. The final two must stay after LP_ConsequenceComments, because
            // older files stop before them.
            p_params.WriteValue("LP_CurConsequenceConditionalModifier", LP_CurConsequenceConditionalModifier);
            p_params.WriteValue("LP_FutConsequenceConditionalModifier", LP_FutConsequenceConditionalModifier);
            p_params.WriteValue("LP_ConsequenceAcceptanceCriteria", LP_ConsequenceAcceptanceCriteria);
            p_params.WriteValue("LP_ConsequenceComments", LP_ConsequenceComments);
            p_params.WriteValue("LP_ConsequenceCategoryBefore", LP_ConsequenceCategoryBefore);
            p_params.WriteValue("LP_ConsequenceCategoryAfter", LP_ConsequenceCategoryAfter);
            p_params.EndElement();
        }

        internal override void Deserialize(XmlCaseReader v)
        {
            v.BeginElement("Consequence");
            base.Deserialize(v);

            // Loading goes through the public setters, so the writable check and the link-setter
            // notifications also run during load.
            this.Code = v.ReadStringElement("Code");
            this.Name = v.ReadStringElement("Name");
            this.Description = v.ReadStringElement("Description");
            this.Category = (ConsequenceCategory)v.ReadLinkedEntity("Category", typeof(ConsequenceCategory));
            this.AcceptanceCriteriaMet = v.ReadBoolElement("AcceptanceCriteriaMet");
            // Unlike Category and Type, this link is handed to the reader with the property name
            // and this object instead of being assigned here.
            v.ReadLink("EquivalentTopEvent", typeof(Hazard), "EquivalentTopEvent", this);
            this.Type = (ConsequenceType)v.ReadLinkedEntity("Type", typeof(ConsequenceType));
            this.RiskAssessment1 = v.ReadStringElement("RiskAssessment1");
            this.RiskAssessment2 = v.ReadStringElement("RiskAssessment2");
            this.RiskAssessment3 = v.ReadStringElement("RiskAssessment3");
            this.RiskAssessment4 = v.ReadStringElement("RiskAssessment4");
            this.RiskAssessment5 = v.ReadStringElement("RiskAssessment5");
            this.RiskAssessment6 = v.ReadStringElement("RiskAssessment6");
            this.RiskAssessment7 = v.ReadStringElement("RiskAssessment7");
            this.RiskAssessment8 = v.ReadStringElement("RiskAssessment8");
            this.ResidualRiskAssessment1 = v.ReadStringElement("ResidualRiskAssessment1");
            this.ResidualRiskAssessment2 = v.ReadStringElement("ResidualRiskAssessment2");
            this.ResidualRiskAssessment3 = v.ReadStringElement("ResidualRiskAssessment3");
            this.ResidualRiskAssessment4 = v.ReadStringElement("ResidualRiskAssessment4");
            this.ResidualRiskAssessment5 = v.ReadStringElement("ResidualRiskAssessment5");
            this.ResidualRiskAssessment6 = v.ReadStringElement("ResidualRiskAssessment6");
            this.ResidualRiskAssessment7 = v.ReadStringElement("ResidualRiskAssessment7");
            this.ResidualRiskAssessment8 = v.ReadStringElement("ResidualRiskAssessment8");
            v.ReadEntityList(Actions, "Actions");
            v.ReadEntityReferences(DocumentLinks, "DocumentLinks");
            v.ReadEntityReferences(this.Operations, "Operations");
            v.ReadEntityList(BowTieControls, "Controls");
            this.LP_CurConsequenceConditionalModifier = v.ReadDoubleElement("LP_CurConsequenceConditionalModifier");
            this.LP_FutConsequenceConditionalModifier = v.ReadDoubleElement("LP_FutConsequenceConditionalModifier");
            this.LP_ConsequenceAcceptanceCriteria = v.ReadDoubleElement("LP_ConsequenceAcceptanceCriteria");
            this.LP_ConsequenceComments = v.ReadStringElement("LP_ConsequenceComments");
            // Files older than ReportFieldsAdded lack these two elements. The values then keep
            // their defaults of 0.
            if (v.fileVersion >= FileVersion.ReportFieldsAdded)
            {
                this.LP_ConsequenceCategoryBefore = v.ReadDoubleElement("LP_ConsequenceCategoryBefore");
                this.LP_ConsequenceCategoryAfter = v.ReadDoubleElement("LP_ConsequenceCategoryAfter");
            }

            v.EndElement();

            // A consequence loaded without controls is always left expanded, whatever the base
            // data set Collapsed to.
            if(Children.Count == 0)
                Collapsed = false;
        }

        #endregion
    }
}
