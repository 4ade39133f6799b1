/*
 * Models one barrier in a bow-tie case file: plain text and LOPA fields, links to lookup entities,
 * owned child lists, and XML reading and writing. Every lookup link starts at the case file's
 * null-value object. Each lookup setter runs the same sequence: the old linked entity gets a
 * before-notification, the properties-changed subscription moves to the new entity, and the new
 * entity gets an after-notification. Performances are validated when added and removed when they
 * lose their OrgUnit or Effectiveness. Global-barrier links are kept consistent with the hazard's
 * global hazard, and incompatible links are cleared recursively when escalation factors are
 * attached. Serialize and Deserialize must keep the same element order, because Deserialize reads
 * sequentially and gates each element on the file version.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using Northwoods.Go;
using Newtonsoft.Json;

using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Lopa;

namespace Tordaza.BowTieXP.Data {
    /// <summary>
    /// All lookup-link fields below start out holding the case file's null-value objects rather
    /// than null, so getters and readers such as CreateListViewItem call members on them without
    /// null checks.
    /// </summary>
    [TypeDescription("Barrier", "Barriers", "Br.")]
    public class BowTieControl : GraphableEntity, IRegisterKeyProvider, IHasCode {
        private JobTitle accountable_;
        private Effectiveness effectiveness_;
        private ControlType type_;
        private ControlCategory category_;
        private BrfCode brfCode_;
        private Criticality criticality_;
        private Hazard equivalentTopEvent_;
        /// <summary>
        /// When the case file's BowTieControlNullValue is null, this field points at this instance
        /// itself, so it never starts out null.
        /// </summary>
        private BowTieControl globalBowTieControl_;
        private EntityList<EscalationFactor> escalationFactors_;
        private EntityList<Activity> activities_;
        private EntityList<Performance> performances_;
        private EntityList<BowTieSystem> systems_;
        private EntityList<Objective> objectives_;
        private EntityList<UserSystem> userSystems_;
        private EntityList<Question> questions_;
        private EntityList<WikiPage> wikipages_;
        private string code_ = "";
        private string name_ = "";
        private string description_ = "";
        private string verification_ = "";
        private string family_ = "";
        private bool acceptanceCriteriaMet_ = false;
        private double lp_CurBarrierPFD_ = 0d;
        private double lp_FutBarrierPFD_ = 0d;
        private string lp_Comments_ = "";
        /// <summary>
        /// Set only while MoveUp or MoveDown runs a mirrored base move; while it is set, both
        /// CanMoveUp and CanMoveDown return true.
        /// </summary>
        private bool inSpecialMoveOperation_ = false;

        /// <summary>
        /// Creates the owned lists, points every lookup link at the case file's null value, and
        /// wires three handlers. BeforeItemAdded on escalation factors re-checks the global links
        /// of an incoming subtree. ItemAdded and ItemRemoved on performances attach and detach the
        /// per-performance PropertiesChanged handler.
        /// </summary>
        public BowTieControl(BowTieCaseFile b)
            : base(b) {
            escalationFactors_ = new EntityList<EscalationFactor>(this, false);
            systems_ = new EntityList<BowTieSystem>(this, true);
            activities_ = new EntityList<Activity>(this, true);
            objectives_ = new EntityList<Objective>(this, true);
            userSystems_ = new EntityList<UserSystem>(this, true);
            questions_ = new EntityList<Question>(this, true);
            wikipages_ = new EntityList<WikiPage>(this, true);
            performances_ = new EntityList<Performance>(this, false);

            accountable_ = b.JobTitleNullValue;
            brfCode_ = b.BrfCodeNullValue;
            effectiveness_ = b.EffectivenessNullValue;
            type_ = b.ControlTypeNullValue;
            category_ = b.ControlCategoryNullValue;
            criticality_ = b.CriticalityNullValue;
            equivalentTopEvent_ = b.HazardNullValue;
            globalBowTieControl_ = b.BowTieControlNullValue ?? this;

            // Subscribed through the property, which returns the same list object as
            // escalationFactors_.
            this.EscalationFactors.BeforeItemAdded += this.EscalationFactors_BeforeItemAdded;

            performances_.ItemAdded += this.Performances_ItemAdded;
            performances_.ItemRemoved += this.Performances_ItemRemoved;
        }

        /// <summary>
        /// Only escalation factors are exposed as children; activities, systems, performances and
        /// the other lists are not part of this view.
        /// </summary>
        public override IBowTieList Children {
            get { return escalationFactors_; }
        }
        #region GlobalBowTieControl Property

        [PropertyDescription("Global barrier", PropertyCategory.None)]
        [Searchable(UseAutoComplete=false,UseInSpellCheck=false,UseInTextSearch=false)]
        public BowTieControl GlobalBowTieControl {
          get { return globalBowTieControl_; }
          set {
            AssertSetAllowed(GetType(), value);
            if (value != this.globalBowTieControl_) {
              ValidateNewPropertyValue(value);
              // Can throw ApplicationException; because it runs before the field changes, a
              // rejected value leaves the existing link and its subscription untouched.
              OnGlobalBowTieControl_BeforeSet(value);
              this.globalBowTieControl_.NotifyBeforePropertyChanged(this, "GlobalBowTieControl");
              UnsubscribePropertiesChangedHandler(this.globalBowTieControl_);
              this.globalBowTieControl_ = value;
              SubscribePropertiesChangedHandler(this.globalBowTieControl_);
              this.globalBowTieControl_.NotifyAfterPropertyChanged(this, "GlobalBowTieControl");
            }
          }
        }
        #endregion // End GlobalBowTieControl Property

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Code {
            get { return code_; }
            set { EnsureWritable(); code_ = value; }
        }

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Name {
            get { return name_; }
            set { EnsureWritable(); this.name_ = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description {
            get { return description_; }
            set { EnsureWritable();  this.description_ = value; }
        }

        [PropertyDescription("Verification", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Verification {
            get { return verification_; }
            set { EnsureWritable(); this.verification_ = value; }
        }

        [PropertyDescription("Family", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Family {
            get { return family_; }
            set { EnsureWritable(); this.family_ = value; }
        }

        private string detailedType_ = "";
        [PropertyDescription("Detailed type", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string DetailedType {
            get { return detailedType_; }
            set { EnsureWritable(); this.detailedType_ = value; }
        }



        [PropertyDescription("Acceptance criteria have been met", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public bool AcceptanceCriteriaMet {
          get { return acceptanceCriteriaMet_; }
          set { EnsureWritable(); this.acceptanceCriteriaMet_ = value; }
        }

        private string owner_ = "";
        [PropertyDescription("Owner", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Owner {
            get { return owner_; }
            set { EnsureWritable(); this.owner_ = value; }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Accountable", PropertyCategory.None)]
        public JobTitle Accountable {
            get { return accountable_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.accountable_) {
                    ValidateNewPropertyValue(value);
                    this.accountable_.NotifyBeforePropertyChanged(this, "Accountable");
                    UnsubscribePropertiesChangedHandler(this.accountable_);
                    this.accountable_ = value;
                    SubscribePropertiesChangedHandler(this.accountable_);
                    this.accountable_.NotifyAfterPropertyChanged(this, "Accountable");
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Effectiveness", PropertyCategory.None)]
        public Effectiveness Effectiveness {
            get { return effectiveness_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.effectiveness_) {
                    ValidateNewPropertyValue(value);
                    this.effectiveness_.NotifyBeforePropertyChanged(this, "Effectiveness");
                    UnsubscribePropertiesChangedHandler(this.effectiveness_);
                    this.effectiveness_ = value;
                    SubscribePropertiesChangedHandler(this.effectiveness_);
                    this.effectiveness_.NotifyAfterPropertyChanged(this, "Effectiveness");
                }
            }
        }

        [Searchable(UseAutoComplete=false,UseInSpellCheck=false,UseInTextSearch=false)]
        [PropertyDescription("Barrier type", PropertyCategory.None)]
        public ControlType Type {
            get { return type_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.type_) {
                    ValidateNewPropertyValue(value);
                    this.type_.NotifyBeforePropertyChanged(this, "Type");
                    UnsubscribePropertiesChangedHandler(this.type_);
                    this.type_ = value;
                    SubscribePropertiesChangedHandler(this.type_);
                    this.type_.NotifyAfterPropertyChanged(this, "Type");
                }
            }
        }

        [PropertyDescription("Barrier Category", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public ControlCategory Category {
            get { return category_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.category_) {
                    ValidateNewPropertyValue(value);
                    this.category_.NotifyBeforePropertyChanged(this, "Category");
                    UnsubscribePropertiesChangedHandler(this.category_);
                    this.category_ = value;
                    SubscribePropertiesChangedHandler(this.category_);
                    this.category_.NotifyAfterPropertyChanged(this, "Category");
                }
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Brf code", PropertyCategory.None)]
        public BrfCode BrfCode {
            get { return brfCode_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (this.brfCode_ != value) {
                    ValidateNewPropertyValue(value);
                    this.brfCode_.NotifyBeforePropertyChanged(this, "BrfCode");
                    UnsubscribePropertiesChangedHandler(this.brfCode_);
                    this.brfCode_ = value;
                    SubscribePropertiesChangedHandler(this.brfCode_);
                    this.brfCode_.NotifyAfterPropertyChanged(this, "BrfCode");
                }
            }
        }

        [PropertyDescription("Criticality", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Criticality Criticality {
            get { return criticality_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.criticality_) {
                    ValidateNewPropertyValue(value);
                    this.criticality_.NotifyBeforePropertyChanged(this, "Criticality");
                    UnsubscribePropertiesChangedHandler(this.criticality_);
                    this.criticality_ = value;
                    SubscribePropertiesChangedHandler(this.criticality_);
                    this.criticality_.NotifyAfterPropertyChanged(this, "Criticality");
                }
            }
        }

        [PropertyDescription("Equivalent Top Event", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Hazard EquivalentTopEvent {
            get { return equivalentTopEvent_; }
            set {
                AssertSetAllowed(GetType(), value);
                if (value != this.equivalentTopEvent_) {
                    ValidateNewPropertyValue(value);
                    this.equivalentTopEvent_.NotifyBeforePropertyChanged(this, "EquivalentTopEvent");
                    UnsubscribePropertiesChangedHandler(this.equivalentTopEvent_);
                    this.equivalentTopEvent_ = value;
                    SubscribePropertiesChangedHandler(this.equivalentTopEvent_);
                    this.equivalentTopEvent_.NotifyAfterPropertyChanged(this, "EquivalentTopEvent");
                }
            }
        }

        [CollectionType(typeof(EscalationFactor))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<EscalationFactor> EscalationFactors {
            get { return escalationFactors_; }
        }

        [CollectionType(true, typeof(Activity))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<Activity> Activities {
            get { return activities_; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Performance))]
        public EntityList<Performance> Performances {
            get { return performances_; }
        }
 
        [CollectionType(true, typeof(BowTieSystem))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<BowTieSystem> Systems {
            get { return systems_; }
        }
 
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Objective))]
        public EntityList<Objective> Objectives { get { return objectives_; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(UserSystem))]
        public EntityList<UserSystem> UserSystems {
            get { return userSystems_; }
        }
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Question))]
        public EntityList<Question> Questions {
            get { return questions_; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(WikiPage))]
        public EntityList<WikiPage> WikiPages {
            get { return wikipages_; }
        }

        [NumberFormat("")]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false,
        		               LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        [PropertyDescription("Current PFD", PropertyCategory.Lopa)]
        public double LP_CurBarrierPFD {
        	get { return lp_CurBarrierPFD_; }
        	set { EnsureWritable(); this.lp_CurBarrierPFD_ = value; }
        }


        [PropertyDescription("Future PFD", PropertyCategory.Lopa)]
        [NumberFormat("")]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false,
        		                 LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        public double LP_FutBarrierPFD {
        	get { return lp_FutBarrierPFD_; }
        	set { EnsureWritable(); this.lp_FutBarrierPFD_ = value; }
        }

        [PropertyDescription("Lopa comments", PropertyCategory.Lopa)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true,
        		                 LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
        public string LP_Comments {
        	get { return lp_Comments_; }
        	set { EnsureWritable(); this.lp_Comments_ = value; }
        }

        [PropertyDescription("The PFD value is the Probability of Failure on Demand of the #BowTieControl@s#. For safety instrumented systems it is equivalent to the SIL level.", PropertyCategory.Lopa)]
        public string LP_HelpText {
        	// Returns the text of its own PropertyDescription attribute, so the help wording is
        	// edited in the attribute above, not here.
        	get { return GetPropertyDescription("LP_HelpText");}
        }

        [NumberFormat("")]
        [PropertyDescription("Default PFD for #Effectiveness@s#", PropertyCategory.Lopa)]
        [PropertyInfo(ExcludeFromExtraInfo = true, LicenseInfo = new BowTieCaseFile.LicenseEnum[]{BowTieCaseFile.LicenseEnum.Lopa})] //virtual prop
        public double LP_EffectivenessDefaultPFD {
        	// Reads straight through the Effectiveness link; with the null-value effectiveness
        	// this returns whatever that null object reports.
        	get { return Effectiveness.LP_DefaultPFD; }
        }

        [NumberFormat("")]
        [PropertyDescription("Effective current PFD", PropertyCategory.Lopa)]
        [PropertyInfo(ExcludeFromExtraInfo=false,LicenseInfo = new BowTieCaseFile.LicenseEnum[]{BowTieCaseFile.LicenseEnum.Lopa})] //virtual prop
        public double LP_EffCurPFD {
        	// Computed by LopaUtils.BarrierPfd on every read and never stored; Serialize writes
        	// only the raw LP_ fields.
        	get { return LopaUtils.BarrierPfd(this); }
        }

        [NumberFormat("")]
        [PropertyDescription("Effective future PFD", PropertyCategory.Lopa)]
        [PropertyInfo(ExcludeFromExtraInfo=false,LicenseInfo = new BowTieCaseFile.LicenseEnum[]{BowTieCaseFile.LicenseEnum.Lopa})] //virtual prop
        public double LP_EffFutPFD {
          get { return LopaUtils.BarrierFuturePfd(this); }
        }

        /// <summary>
        /// The lookup is symmetric: a matrix entry matches whether this barrier sits on the X or
        /// the Y axis and the operation on the other, and the first matching entry wins. A null
        /// matrix, a null operation or no match all yield the case file's null-value category.
        /// </summary>
        public SoobCategory GetApplicableSoobCategory(SoobMatrix m, Operation o) {
          if (m==null) return OwningBowTieCaseFile.SoobCategoryNullValue;
          if (o==null) return OwningBowTieCaseFile.SoobCategoryNullValue;

          foreach (SoobValue v in m.SoobValues) {
            if (v.X == this && v.Y == o) return v.Category;
            if (v.Y == this && v.X == o) return v.Category;
          }

          return OwningBowTieCaseFile.SoobCategoryNullValue;
        }

        #region GetAllQuestions (method)
        /// <summary>
        /// Merges the questions held directly by each barrier with those held by its activities,
        /// dropping duplicates with a linear Contains check and keeping first-seen order. Example:
        /// barrier A holds Q1, and its activity holds Q1 and Q2, giving [Q1, Q2].
        /// </summary>
        public static List<Question> GetAllQuestions(List<BowTieControl> bowTieControls) {
          List<Question> allAvailableQuestions = new List<Question>();
          foreach (BowTieControl bowTieControl in bowTieControls) {
            foreach (Question question in bowTieControl.Questions)
              if (!allAvailableQuestions.Contains(question))
                allAvailableQuestions.Add(question);
            foreach (Activity activity in bowTieControl.Activities)
              foreach (Question question in activity.Questions)
                if (!allAvailableQuestions.Contains(question))
                  allAvailableQuestions.Add(question);
          }
          return allAvailableQuestions;
        }
        #endregion

        /// <summary>
        /// Runs after a performance is added. Validation is skipped during undo, redo, cloning of
        /// an empty performance, and while the barrier is detached. Otherwise a null-value OrgUnit
        /// or any context validation error raises ApplicationException.
        /// </summary>
        private void Performances_ItemAdded(object sender, CollectionModifiedEventArgs e) {
          Performance p = (Performance)e.Item;
          // Subscribes before any early return, so every added performance is watched, including
          // ones added by undo, redo or cloning.
          p.PropertiesChanged += this.Performance_PropertiesChanged;
          if (CommandManager.Inst.IsCommandManagerUndoing || CommandManager.Inst.IsCommandManagerRedoing) return; //Performanc validator won't allow isnullvalues for orgunit or eff as it is undone or redone
          // While cloning, a performance whose OrgUnit and Effectiveness are both still null
          // values is accepted without checks.
          if (p.OrgUnit.IsNullValue && p.Effectiveness.IsNullValue && CommandManager.Inst.InCloningOperation) return;
          if (!IsPartOfCaseFileTree) return;
          if (p.OrgUnit.IsNullValue) throw new ApplicationException("Can't add Performance with NullValue Orgunit.");
          // The nearest BowTieGroup ancestor is the context for ValidateContext; only the first
          // error returned is reported.
          BowTieGroup g = GetNearestParent<BowTieGroup>();
          ValidationError[] errors = Performance.ValidateContext(p, g, performances_);
          if (errors.Length != 0) throw new ApplicationException(errors[0].ErrorMessage);
        }

        private void Performances_ItemRemoved(object sender, CollectionModifiedEventArgs e) {
          ((Performance)e.Item).PropertiesChanged -= this.Performance_PropertiesChanged;
        }


        /// <summary>
        /// Removes a performance from this barrier once its OrgUnit or its Effectiveness has become
        /// a null value. Nothing happens while the list is read-only or the barrier is outside the
        /// case file tree.
        /// </summary>
        private void Performance_PropertiesChanged(object sender, EventArgs e) {
          if (Performances.IsReadOnly) return;
          if (!IsPartOfCaseFileTree) return;
          Performance p = (Performance)sender;
          bool invalid = false;
          if (p.OrgUnit.IsNullValue) invalid = true;
          if (p.Effectiveness.IsNullValue) invalid = true;
          if (invalid) { //performance was stripped of it's orgunit -> get rid of it
            Performances.Remove(p);
          }
        }
        /// <summary>
        /// Walks up Parent to the first ancestor whose exact runtime type is Hazard; a subclass of
        /// Hazard would not match. Returns null when no such ancestor exists, for example on a
        /// detached barrier.
        /// </summary>
        public Hazard Hazard {
            get {
                Entity current = Parent;
                while (current != null && current.GetType() != typeof(Tordaza.BowTieXP.Data.Hazard))
                    current = current.Parent;
                return (Hazard)current;
            }
        }

        /// <summary>
        /// Walks the chain of collection owners, not Parent, starting at the owner of this
        /// barrier's collection. It stops at the first entity whose exact type is Consequence or
        /// Threat, and returns null if the chain ends first.
        /// </summary>
        public Entity ConsequenceOrThreat {
            get {
                if (ParentCollection == null) return null;
                Entity e = ParentCollection.Owner;
                while (e != null && (e.GetType() != typeof(Consequence) && e.GetType() != typeof(Threat)))
                  if (e.ParentCollection == null) e = null;
                  else e = e.ParentCollection.Owner;
                return e;
            }
        }

        /// <summary>
        /// Walks the same owner chain as ConsequenceOrThreat. Each time it passes an escalation
        /// factor, it records the barrier owning that factor, so the last one recorded is the
        /// outermost barrier. Example: Threat, barrier A, factor F1, barrier B, factor F2, then
        /// this barrier; passing F2 records B, passing F1 records A, and the walk stops at Threat
        /// returning A. A barrier sitting directly on a threat or consequence gets null.
        /// </summary>
        public BowTieControl TopLevelControl {
            get {
                if (ParentCollection == null) return null;
                Entity e = ParentCollection.Owner;
                BowTieControl a = null;
                while (e != null && (e.GetType() != typeof(Consequence) && e.GetType() != typeof(Threat))) {
                  if (e.ParentCollection == null) e = null;
                  else {
                      if (e.GetType() == typeof(EscalationFactor))
                          if (e.ParentCollection.Owner != null) a = (BowTieControl)e.ParentCollection.Owner;
                      e = e.ParentCollection.Owner;
                  }
                }
                return a;
            }
        }

        #region IRegisterKeyProvider Members


        /// <summary>
        /// The case file's key mode selects Code, Name or Text, and the result is trimmed and
        /// lowercased. Example: Code " B-01 " becomes "b-01", so barriers differing only in case or
        /// outer spaces share a key. Any mode other than CodeOnly or NameOnly falls through to
        /// Text.
        /// </summary>
        public string GetRegisterKey() {
          if (OwningBowTieCaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.CodeOnly) return Code.Trim().ToLower();
          else if (OwningBowTieCaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.NameOnly) return Name.Trim().ToLower();
          else return Text.Trim().ToLower();
        }

        #endregion

        /// <summary>
        /// Returns the entities that ChildIndex files under the same register key as this barrier,
        /// or an empty array while the barrier is detached.
        /// </summary>
        public Entity[] GetGroupMembers() {
            if (!IsPartOfCaseFileTree) return new Entity[0];
            return OwningBowTieCaseFile.ChildIndex.GetSameKeyEntities(this);
        }

        public List<BowTieControl> GetBowtieControlGroupMembers() {
            Entity[] all = GetGroupMembers();
            List<BowTieControl> bowtiecontrols = new List<BowTieControl>();
            // The cast throws InvalidCastException if the index returns any entity that is not a
            // BowTieControl.
            foreach (Entity e in all) bowtiecontrols.Add((BowTieControl)e);
            return bowtiecontrols;
        }
        #region GetOperationalInvolvedJobTitles (method)
        /// <summary>
        /// Accountable is always added first, even when it is the null-value job title, without a
        /// duplicate check. Activity responsibles and the job titles gathered recursively from each
        /// escalation factor are then added only if not already present.
        /// </summary>
        public EntityList<JobTitle> GetOperationalInvolvedJobTitles() {
          EntityList<JobTitle> jobTitles = new EntityList<JobTitle>();
          JobTitle jt = Accountable;
          jobTitles.Add(jt);
          foreach (Activity activity in Activities) {
            jt = activity.Responsible;
            if (!jobTitles.Contains(jt)) jobTitles.Add(jt);
          }
          foreach (EscalationFactor ef in EscalationFactors) {
            EntityList<JobTitle> jobtitles2 = ef.GetOperationalInvolvedJobTitles();
            foreach (JobTitle jobtitle in jobtitles2) {
              if (!jobTitles.Contains(jobtitle))
                jobTitles.Add(jobtitle);
            }
          }
          return jobTitles;
        }
        #endregion

        #region GetBowTieControlRegister (method)
        /// <summary>
        /// Both output collections are cleared first, so a null case file leaves them empty rather
        /// than stale. Each register key maps to its barriers, and out_keys is sorted with the
        /// default string comparer. The dictionary's own order carries no meaning.
        /// </summary>
        public static void GetBowTieControlRegister(BowTieCaseFile caseFile, List<string> out_keys, Dictionary<string, List<BowTieControl>> out_keysAndControls) {
          out_keys.Clear();
          out_keysAndControls.Clear();
          if (caseFile == null) return;

          Dictionary<string, List<Entity>> bowTieControlRegister = caseFile.ChildIndex.GetKeyIndex(typeof(BowTieControl));

          foreach (string key in bowTieControlRegister.Keys) {
            List<BowTieControl> bowTieControls = new List<BowTieControl>();
            foreach (Entity e in bowTieControlRegister[key]) bowTieControls.Add((BowTieControl)e);

            out_keysAndControls.Add(key, bowTieControls);
            out_keys.Add(key);
          }
          out_keys.Sort();
        }
        #endregion

        #region Validate (method)
        /// <summary>
        /// The only rule is that the name is non-empty. Only the length is tested, so a name of
        /// spaces such as "  " passes.
        /// </summary>
        public override ValidationError[] Validate() {
          List<ValidationError> errors = new List<ValidationError>();
          if (name_ == null || name_.Length == 0) errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
          return errors.ToArray();
        }
        #endregion


        /// <summary>
        /// Shows code, a space, then the name when the code has any non-whitespace character; the
        /// untrimmed code is used. Example: Code "B1" and Name "Alarm" give "B1 Alarm". Code " "
        /// gives just "Alarm", which is what files read before FileVersion.EmptyCode produce.
        /// </summary>
        public override string Text {
            get {
                if (code_.Trim().Length > 0) return code_ + " " + name_;
                else return name_;
            }
        }

        public override ImageIndex TreeViewImageIndex { get { return ImageIndex.Control; } }

        #region CreateColumnHeaders (method)
        /// <summary>
        /// Eight headers whose order must match CreateListViewItem: Code is the item text and the
        /// other seven are its sub-items, in the same sequence.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders() {
          AbstractListViewColumn[] l;
          l = new AbstractListViewColumn[8];

          l[0] = new AbstractListViewColumn();
          l[0].Text = GetPropertyDescription("Code");

          l[1] = new AbstractListViewColumn();
          l[1].Text = GetPropertyDescription("Name");

          l[2] = new AbstractListViewColumn();
          l[2].Text = GetPropertyDescription("Description");

          l[3] = new AbstractListViewColumn();
          l[3].Text = GetPropertyDescription("Accountable");

          l[4] = new AbstractListViewColumn();
          l[4].Text = GetPropertyDescription("AcceptanceCriteriaMet");

          l[5] = new AbstractListViewColumn();
          l[5].Text = GetPropertyDescription("Type");

          l[6] = new AbstractListViewColumn();
          l[6].Text = GetPropertyDescription("Effectiveness");

          l[7] = new AbstractListViewColumn();
          l[7].Text = GetPropertyDescription("Criticality");          

          return l;
        }
        #endregion

        #region CreateListViewItem (method)
        public override AbstractListViewItem CreateListViewItem() {
          AbstractListViewItem l = new AbstractListViewItem(Code);

          l.SubItems.Add(new AbstractListViewSubItem(Name));
          l.SubItems.Add(new AbstractListViewSubItem(Description));
          // A null-value Accountable is shown as an empty cell. Type, Effectiveness and
          // Criticality instead show their null value's Description.
          l.SubItems.Add(new AbstractListViewSubItem(Accountable.IsNullValue ? "" : Accountable.Description));
          l.SubItems.Add(new AbstractListViewSubItem(AcceptanceCriteriaMet ? LocalizedStrings.Yes : LocalizedStrings.No));
          l.SubItems.Add(new AbstractListViewSubItem(Type.Description));
          l.SubItems.Add(new AbstractListViewSubItem(Effectiveness.Description));
          l.SubItems.Add(new AbstractListViewSubItem(Criticality.Description));

          l.Tag = this;
          return l;
        }
        #endregion

        #region MoveUp (method)
        /// <summary>
        /// When the parent is an escalation factor and the layout is not left to right, up and down
        /// are swapped, so "up" asks the base whether it can move down.
        /// </summary>
        public override bool CanMoveUp {
          get {
            if (inSpecialMoveOperation_) return true;
            if ((Parent != null) && !LeftToRight && Parent is EscalationFactor)
              return base.CanMoveDown;
            else
              return base.CanMoveUp;
          }
        }

        /// <summary>
        /// Mirrors CanMoveUp: in the swapped layout a move up is carried out as a base move down.
        /// The flag is held during the base call so that checks made through the overridden
        /// Can-properties do not swap the direction a second time.
        /// </summary>
        public override void MoveUp() {
          if ((Parent != null) && !LeftToRight && Parent is EscalationFactor) {
            inSpecialMoveOperation_ = true;
            base.MoveDown();
            inSpecialMoveOperation_ = false;
          } else
            base.MoveUp();
        }
        #endregion

        #region MoveDown (method)
        public override bool CanMoveDown {
          get {
            if (inSpecialMoveOperation_) return true;
            if ((Parent != null) && !LeftToRight && Parent is EscalationFactor)
              return base.CanMoveUp;
            else
              return base.CanMoveDown;
          }
        }

        /// <summary>
        /// Counterpart of MoveUp: in the swapped layout a move down is carried out as a base move
        /// up, with the same flag held during the call.
        /// </summary>
        public override void MoveDown() {
          if ((Parent != null) && !LeftToRight && Parent is EscalationFactor) {
            inSpecialMoveOperation_ = true;
            base.MoveUp();
            inSpecialMoveOperation_ = false;
          } else
            base.MoveDown();
        }
        #endregion

        /// <summary>
        /// Takes the direction from a GraphableEntity parent and reports false when the parent is
        /// missing or of another type.
        /// </summary>
        public override bool LeftToRight {
          get {
            GraphableEntity g = Parent as GraphableEntity;
            if (g != null) return g.LeftToRight; else return false;
          }
        }

        /// <summary>
        /// Only double values of properties in the Lopa category get special text.
        /// LopaUtils.PropStr formats them using the case file's per-property format, with commas
        /// and without exponent notation. Every other value returns false and leaves valueString as
        /// it was, so the caller formats it another way.
        /// </summary>
        protected override bool TryGetPropertyValueAsStringSpecialized(string propName, object value, ref string valueString) {
          if (value != null && value is double) {
            PropertyCategory cat;
            GetPropertyDescription(propName, out cat);
            if (cat == PropertyCategory.Lopa) {
              bool useCommas = true;
              bool useEponential = false;
              string useFormat = OwningBowTieCaseFile.GetFormat(this.GetType(), propName);
              valueString = LopaUtils.PropStr(value, useFormat, useEponential, useCommas, true);
              return true;
            }
          }

          return false;
        }
        #region Serialize (method)
        /// <summary>
        /// Writes a "Control" element whose child order must stay in step with Deserialize. Fonts
        /// are written only when they differ from the default, and Deserialize looks at the next
        /// element's name before reading them. The current PFD is stored under the name
        /// "LP_CurrBarrierPFD", which the reader expects too.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter cw) {
          cw.BeginElement("Control");
          base.Serialize(cw);
          cw.WriteValue("Code", Code);
          cw.WriteValue("Name", Name);
          cw.WriteValue("Description", Description);
          cw.WriteValue("Verification", Verification);
          cw.WriteValue("Family", Family);
          cw.WriteValue("DetailedType", DetailedType);

          cw.WriteValue("AcceptanceCriteriaMet", AcceptanceCriteriaMet);
          cw.WriteValue("Owner", Owner);

          cw.WriteLink("Effectiveness", Effectiveness);
          cw.WriteLink("Type", Type);
          cw.WriteLink("Accountable", Accountable);
          cw.WriteLink("BrfCode", BrfCode);
          cw.WriteLink("Criticality", Criticality);
          cw.WriteLink("EquivalentTopEvent", EquivalentTopEvent);
          cw.WriteLink("GlobalBowTieControl", GlobalBowTieControl);
          if (!IsDefaultExtraInfoFont) cw.WriteValue("ExtraInfoFont", ExtraInfoFont);
          if (!IsDefaultExtraInfoFontColor) cw.WriteValue("ExtraInfoFontColor", ExtraInfoFontColor);

          cw.WriteLink("Category", Category);

          cw.WriteEntityList(Actions, "Actions");
          cw.WriteNonEmptyList(Systems, "Systems");
          cw.WriteNonEmptyList(Activities, "Activities");

          cw.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
          cw.WriteEntityList(EscalationFactors, "EscalationFactors");
          cw.WriteNonEmptyList(Questions, "Questions");
          cw.WriteNonEmptyList(UserSystems, "UserSystems");
          cw.WriteNonEmptyList(Objectives, "Objectives");
          cw.WriteNonEmptyList(WikiPages, "WikiPages");
          cw.WriteEntityList(Performances, "Performances");
          cw.WriteValue("LP_CurrBarrierPFD", LP_CurBarrierPFD);
          cw.WriteValue("LP_FutBarrierPFD", LP_FutBarrierPFD);
          cw.WriteValue("LP_Comments", LP_Comments);
          cw.EndElement();
        }
        #endregion

        #region Deserialize (method)
        /// <summary>
        /// Reads the elements in the order Serialize writes them, skipping each one the file
        /// version predates. Values are assigned through the public setters, so EnsureWritable,
        /// validation and link notifications all run while loading.
        /// </summary>
        internal override void Deserialize(XmlCaseReader cr) {
          cr.BeginElement("Control");
          base.Deserialize(cr);

          // Files older than EmptyCode get a code of a single space, which Text trims away so only
          // the name shows.
          if (cr.fileVersion >= FileVersion.EmptyCode) Code = cr.ReadStringElement("Code");
          else Code = " ";

          // Before GlobalBowTie the "Description" element held the barrier's name, so it is moved
          // into Name and Description starts empty.
          if (cr.fileVersion >= FileVersion.GlobalBowTie) {
            Name = cr.ReadStringElement("Name");
            Description = cr.ReadStringElement("Description");
          }
          else {
            Name = cr.ReadStringElement("Description");
            Description = "";
          }

          if (cr.fileVersion >= FileVersion.WorksheetBinding1) Verification = cr.ReadStringElement("Verification");
          if (cr.fileVersion >= FileVersion.PositionsAdded) Family = cr.ReadStringElement("Family");
          if (cr.fileVersion >= FileVersion.ReportFieldsAdded) DetailedType = cr.ReadStringElement("DetailedType");

          // The Justification element exists only in these two exact versions; it is read only to
          // move the reader past it.
          if (cr.fileVersion == FileVersion.PositionsAdded || cr.fileVersion == FileVersion.PerformanceBrfControl) {
            cr.ReadStringElement("Justification");
            //compliance not used anymore
          }

          if (cr.fileVersion >= FileVersion.EmptyCode) AcceptanceCriteriaMet = cr.ReadBoolElement("AcceptanceCriteriaMet");
          if (cr.fileVersion >= FileVersion.SetsAreNowLists) Owner = cr.ReadStringElement("Owner");

          this.Effectiveness = (Effectiveness)cr.ReadLinkedEntity("Effectiveness", typeof(Effectiveness));
          Type = (ControlType)cr.ReadLinkedEntity("Type", typeof(ControlType));
          Accountable = (JobTitle)cr.ReadLinkedEntity("Accountable", typeof(JobTitle));
          if (cr.fileVersion >= FileVersion.BrfCodeAdded) this.BrfCode = (BrfCode)cr.ReadLinkedEntity("BrfCode", typeof(BrfCode));
          if (cr.fileVersion >= FileVersion.ControlTraitsRemoved) this.Criticality = (Criticality)cr.ReadLinkedEntity("Criticality", typeof(Criticality));
          // Unlike the links above, these two are not assigned here: ReadLink receives the
          // property name and this barrier as its owner.
          if (cr.fileVersion >= FileVersion.RootCauseCategory) cr.ReadLink("EquivalentTopEvent", typeof(Hazard), "EquivalentTopEvent", this);
          if (cr.fileVersion >= FileVersion.LopaVersion) cr.ReadLink("GlobalBowTieControl", typeof(BowTieControl), "GlobalBowTieControl", this);
          // The font elements are optional; MoveToContentElement positions the reader so the next
          // element's name can be checked first. Older files use the "Activities" names, newer
          // ones the "ExtraInfo" names.
          if (cr.fileVersion < FileVersion.ExtraInfoBindableNamesChanged) {
            cr.MoveToContentElement();
            if (cr.Reader.Name == "ActivitiesFont") ExtraInfoFont = cr.ReadFontElement("ActivitiesFont");
            cr.MoveToContentElement();
            if (cr.Reader.Name == "ActivitiesFontColor") ExtraInfoFontColor = cr.ReadColorElement("ActivitiesFontColor");
            
          } else {
            cr.MoveToContentElement();
            if (cr.Reader.Name == "ExtraInfoFont") ExtraInfoFont = cr.ReadFontElement("ExtraInfoFont");
            cr.MoveToContentElement();
            if (cr.Reader.Name == "ExtraInfoFontColor") ExtraInfoFontColor = cr.ReadColorElement("ExtraInfoFontColor");
          }

          if (cr.fileVersion >= FileVersion.PositionsAdded) {
            Category = (ControlCategory)cr.ReadLinkedEntity("Category", typeof(ControlCategory));
          }

          if (cr.fileVersion >= FileVersion.QuestionsArePartOfControl) cr.ReadEntityList(Actions, "Actions");
          cr.ReadEntityReferences(Systems, "Systems");
          cr.ReadEntityReferences(Activities, "Activities");

          if (cr.fileVersion >= FileVersion.ExtraInfoBindableNamesChanged) cr.ReadEntityReferences(DocumentLinks, "DocumentLinks");
          cr.ReadEntityList(EscalationFactors, "EscalationFactors");
          if (cr.fileVersion >= FileVersion.ActiveFailuresRemoved) {
            // An ActiveFailures element is skipped rather than read.
            cr.SkipElement("ActiveFailures");
          }

          if (cr.fileVersion >= FileVersion.PerformanceList) {
            cr.ReadLinkList(Questions, "Questions");
            cr.ReadEntityReferences(UserSystems, "UserSystems");
          }

          if (cr.fileVersion >= FileVersion.ControlBrfData) {
            cr.ReadEntityReferences(Objectives, "Objectives");
          }

          if (cr.fileVersion >= FileVersion.PositionsAdded) {
            cr.ReadEntityReferences(WikiPages, "WikiPages");
            // Performances are read into a temporary list, and only those with both an OrgUnit and
            // an Effectiveness are added. Incomplete ones are dropped instead of reaching
            // Performances_ItemAdded, which would throw for a null-value OrgUnit.
            EntityList<Performance> tmp = new EntityList<Performance>();
            cr.ReadEntityList(tmp, "Performances");

            foreach (Performance pf in tmp) {
              if (pf.OrgUnit.IsNullValue || pf.Effectiveness.IsNullValue) continue;
              Performances.Add(pf);
            }
            // Files older than LongDescriptionAdded carry these availability-rule values; they are
            // read and discarded so the reader reaches the LOPA elements.
            if (cr.fileVersion < FileVersion.LongDescriptionAdded) {
              cr.ReadBoolElement("AtLeastOnlineRuleActive");
              cr.ReadBoolElement("AtLeastOnlineIsPercentage");
              cr.ReadDecimalElement("AtLeastOnline");
              cr.ReadBoolElement("NoMoreThanOfflineRuleActive");
              cr.ReadBoolElement("NoMoreThanOfflineIsPercentage");
              cr.ReadDecimalElement("NoMoreThanOffline");
              cr.ReadStringElement("CombiningRule");
              if (cr.fileVersion >= FileVersion.ControlBrfData) {
                cr.ReadBoolElement("IsAvailable");
              }
            }
          }

          if (cr.fileVersion >= FileVersion.LopaVersion) {
            LP_CurBarrierPFD = cr.ReadDoubleElement("LP_CurrBarrierPFD");
            LP_FutBarrierPFD = cr.ReadDoubleElement("LP_FutBarrierPFD");
            LP_Comments = cr.ReadStringElement("LP_Comments");
          }
          cr.EndElement();
        }
        #endregion



        #region OnSetGlobalBowTieControl_ (method)
        /// <summary>
        /// Checks a proposed global barrier before the field changes. Undo, redo, missing lookups
        /// and the null value pass unchecked, and choosing this barrier itself throws. For a
        /// barrier inside a hazard, that hazard must have a global hazard, and it must be the same
        /// hazard that contains the proposed barrier.
        /// </summary>
        private void OnGlobalBowTieControl_BeforeSet(BowTieControl globalControl) {
          if (CommandManager.Inst.IsCommandManagerUndoing) return;
          if (CommandManager.Inst.IsCommandManagerRedoing) return;
          if (globalControl.IsMissingLookup) return; //there will be no relations here anyway
          if (globalControl.IsNullValue) return;//no checks needed here then
          if (globalControl == this) throw new ApplicationException("Can't set global control to itself");
          Hazard h_local = Hazard;
          if (h_local == null) return; //not in tree, so no checks needed

          if (h_local.GlobalHazard.IsNullValue) throw new ApplicationException("Global hazard not set");
          if (h_local.GlobalHazard != globalControl.Hazard) throw new ApplicationException("Global control's hazard does not match");
        }
        #endregion



        #region EscalationFactors_BeforeItemAdded (method)
        /// <summary>
        /// Before an escalation factor joins this barrier, every barrier on that factor is checked
        /// against this barrier's hazard, and incompatible global links are cleared. A barrier with
        /// no Hazard ancestor leaves the incoming factor unchanged.
        /// </summary>
        private void EscalationFactors_BeforeItemAdded(object sender, CollectionModifiedEventArgs e) {
          Hazard h = Hazard;
          if (h == null) return;
          EscalationFactor ef = (EscalationFactor)e.Item;
          foreach (BowTieControl b in ef.BowTieControls)
            b.UpdateGlobalControlForHazard(h);
        }
        #endregion
        /// <summary>
        /// Clears the global link when the hazard has no global hazard, or when the linked barrier
        /// belongs to a different hazard, then repeats the check down through nested escalation
        /// factors. Cloning, undo, redo and selection moves skip the whole walk, nested barriers
        /// included.
        /// </summary>
        internal void UpdateGlobalControlForHazard(Hazard h) {
          if (CommandManager.Inst.InCloningOperation) return;
          if (CommandManager.Inst.IsCommandManagerRedoing) return;
          if (CommandManager.Inst.IsCommandManagerUndoing) return;
          if (SelectionMover.Instance.InMoveOperation) return;
          if (!GlobalBowTieControl.IsNullValue && (h.GlobalHazard.IsNullValue || h.GlobalHazard != GlobalBowTieControl.Hazard)) {
            BeginEdit();
            // Assigning the null value passes OnGlobalBowTieControl_BeforeSet, which returns early
            // for null values, so this clearing cannot throw from that check.
            GlobalBowTieControl = OwningBowTieCaseFile.BowTieControlNullValue; //nullvalue = no globalcontrol
            EndEdit();
          }
          foreach (EscalationFactor ef in EscalationFactors)
            foreach (BowTieControl bc in ef.BowTieControls)
              bc.UpdateGlobalControlForHazard(h);
        }

        #region GetGlobalControlOptionsForBinding
        /// <summary>
        /// A detached barrier has no Hazard, so null is passed on and the result is an empty array.
        /// </summary>
        public BowTieControl[] GetGlobalControlOptionsForBinding() {
          Hazard h_global = (Hazard != null ? Hazard.GlobalHazard : null);
          return GetGlobalControlOptions(h_global);
        }
        #endregion

        #region GetGlobalControlOptions
        /// <summary>
        /// Returns an empty array when there is no global hazard or it is the null value. A global
        /// hazard that is a missing lookup yields only the current link. Otherwise the null value
        /// comes first, followed by every barrier contained in the global hazard, unless the global
        /// hazard is this barrier's own hazard.
        /// </summary>
        internal BowTieControl[] GetGlobalControlOptions(Hazard h_global) {
          //Should only return barriers
          BowTieCaseFile bowtie = OwningBowTieCaseFile;
          List<BowTieControl> compatible = new List<BowTieControl>();
          if (h_global != null && !h_global.IsNullValue) {
            if (!h_global.IsMissingLookup) {
              compatible.Add(bowtie.BowTieControlNullValue);
              if (h_global != null && !h_global.IsNullValue && h_global != Hazard) {
                compatible.AddRange(h_global.GetAllContainedOfType<BowTieControl>());
              }
            }
            else {
              compatible.Add(GlobalBowTieControl);
            }

          }

          return compatible.ToArray();
        }

        /// <summary>
        /// The first control is the template, and fewer than two controls never differ. Any count
        /// mismatch returns true. With equal counts, each template performance needs at least one
        /// equivalent in every other control, checked only from the template side. Example: the
        /// template holds P1 and P2, another holds P1' and P3 with P1' equivalent to P1; P2 finds
        /// no match, giving true.
        /// </summary>
        public static bool HaveDiffsInPerformanceData(IEnumerable<BowTieControl> ctls) {
          if (ctls == null) return false;
          int count_ = ctls.Count();
          if (count_ <= 1) return false;
          BowTieControl template_ = ctls.First();

          IEnumerable<Performance> templatePerformances = template_.Performances.Cast<Performance>();
          int templatePCount_ = templatePerformances.Count();

          //count doesn't match -> no agreement
          foreach (BowTieControl a in ctls) {
            if (a == template_) continue;
            if (a.Performances.Count != templatePCount_) return true;
          }

          if (templatePCount_ > 0) { //count matches test existance of peformance
            foreach (BowTieControl a in ctls) {
              if (a == template_) continue;
              foreach (var p in templatePerformances) { //for each in template test if there is at least one equivalent in comparee
                bool equiv = a.Performances.Where(x => Performance.AreEquivalent(p, x)).Any();
                if (!equiv) return true;
              }
            }
          }
          return false;
        }

        /// <summary>
        /// True when at least one other barrier uses this one as its global barrier; a null
        /// enumeration counts as false.
        /// </summary>
        public bool HasLocalBowTieControl {
          get {
                return this.LocalImplementations?.Any()??false;
            }
        }

        /// <summary>
        /// Lazily filters back-links to owners that are barriers referring here through
        /// GlobalBowTieControl, ignoring clipboard copies; the query runs again on every
        /// enumeration.
        /// </summary>
        public IEnumerable<BowTieControl> LocalImplementations {
          get {
             return PropertyBackLinks.Where(x => !x.IsOnClipboard && x.PropertyOwner is BowTieControl && x.PropertyName == "GlobalBowTieControl")
                                     .Select(x => (BowTieControl)x.PropertyOwner);
          }
        }
        #endregion
    }
}
