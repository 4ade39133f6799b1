/*
 * Models one system in a bow tie case file: its name, code, colors, links to a job title, category
 * and type, its child systems, parts, document links and objectives, and the rules that decide
 * whether it counts as online. Editable values are stored only after EnsureWritable or
 * AssertSetAllowed is called, and changing a link tells both the old and the new linked entity.
 * CalculateOnlineStatus works from the deepest child systems upward, counting the status of each
 * subsystem and part. It caches the resulting status, amber flag, counts and a TextAndColor
 * summary, which CreateListViewItem and OnlineStatusInfo read later. Serialize and Deserialize
 * handle the values in the same order, and older file versions skip the later fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    // ------------------------------------------------------------------------------
    [TypeDescription("System", "Systems", "Sys.")]
    public class BowTieSystem : Entity, IHasCode, IHasDescription, IHasColors, IHasOnlineCriteria
    {
        // Fields
        private JobTitle                _Responsible;
        private SystemCategory          _Category;
        private SystemType              _Type;
        /// <summary>
        /// Child systems; CalculateOnlineStatus recalculates each of them and then counts its
        /// status together with the parts.
        /// </summary>
        private EntityList<BowTieSystem>_Systems;
        /// <summary>
        /// Parts also feed the online counts; before each part is added,
        /// EnsureSamePullGraphProvider checks it against this system's group.
        /// </summary>
        private EntityList<Part>        _Parts;
        private EntityList<DocumentLink>_DocumentLinks;
        private EntityList<Objective>   _Objectives;
        //
        private string                  _Description = "";
        private string                  _LongDescription = "";
        private string                  _Code      = "";
        private Color                   _Color     = Color.Orange;
        private Color                   _TextColor = Color.Black;
        private Color                   _PatternColor = Color.Yellow;
        /// <summary>
        /// Starts as -1 cast to HatchStyle, which is not one of the named HatchStyle members, and
        /// is kept until a value is set or read from file.
        /// </summary>
        private HatchStyle              _Pattern   = (HatchStyle)(-1);

        // OnlineStatus fields
        private bool _AtLeastOnlineRuleActive = false;
        private bool _AtLeastOnlineIsPercentage = false;
        /// <summary>
        /// Threshold for the at-least-online rule; this class only stores it, and
        /// OnlineCriteriaHelper.CalculateStatus, which receives this object, interprets it together
        /// with the percentage flag.
        /// </summary>
        decimal _AtLeastOnline = 0;
        private bool _NoMoreThanOfflineRuleActive = false;
        private bool _NoMoreThanOfflineIsPercentage = false;
        /// <summary>
        /// Threshold for the no-more-than-offline rule, stored beside its own active and percentage
        /// flags.
        /// </summary>
        decimal _NoMoreThanOffline = 0;
        /// <summary>
        /// Stored for OnlineCriteriaHelper and defaults to And; CalculateOnlineStatus itself only
        /// checks whether either rule flag is set.
        /// </summary>
        private OnlineCriteriaCombiningRuleEnum _OnlineCriteriaCombiningRule = OnlineCriteriaCombiningRuleEnum.And;
        /// <summary>
        /// Defaults to true; when false, CalculateOnlineStatus forces the status to Offline
        /// whatever the child counts are.
        /// </summary>
        private bool _IsAvailable = true;
        private string _NotAvailableMessage = "";
    
        /// <summary>
        /// These cached results are written only by CalculateOnlineStatus through private setters;
        /// DebuggerBrowsable Never hides the raw fields from debugger variable windows, while the
        /// public properties stay visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private OnlineStatus _OnlineStatus;    // Offline, Online or Unknown
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _IsAmber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _SubSystemsOnlineCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _SubSystemsOfflineCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _SubSystemsUnknownCount;
        /// <summary>
        /// A single instance for the object's lifetime; CalculateOnlineStatus changes it in place,
        /// so anyone holding the reference sees the new text and color.
        /// </summary>
        private TextAndColor _OnlineStatusInfo = new TextAndColor();
        // End OnlineStatus fields
        // -------------
        // Constructors
        // -------------
        public BowTieSystem( BowTieCaseFile m_bowTieCaseFile ) : base( m_bowTieCaseFile )
        {
            // Links start at the case file's null-value objects rather than null, so the link
            // setters always have a current object to notify and unsubscribe from.
            _Responsible = m_bowTieCaseFile.JobTitleNullValue;
            _Category = m_bowTieCaseFile.SystemCategoryNullValue;
            _Type = m_bowTieCaseFile.SystemTypeNullValue;
            // The boolean passed to each list is set to true for every list except Systems; what
            // it controls is decided inside EntityList.
            _DocumentLinks = new EntityList<DocumentLink>( this, true );
            _Objectives = new EntityList<Objective>( this, true );
            _Systems = new EntityList<BowTieSystem>( this, false );
            _Parts = new EntityList<Part>( this, true );
            // Hooked before-add rather than after, so the group check runs before a part joins the
            // list.
            _Parts.BeforeItemAdded += new EntityList<Part>.ItemAddedEventHandler( this.EnsureSamePullGraphProvider );
        }
        // ------------------
        // Required BowTieSystem Properties
        // ------------------
        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return _Description; }
            set
            {
                // Every plain value setter calls EnsureWritable before storing, so a refusal there
                // leaves the old value unchanged.
                EnsureWritable();
                _Description = value;
            }
        }
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get { return _LongDescription; }
            set
            {
                EnsureWritable();
                _LongDescription = value;
            }
        }
        // ------------------
        // Optional BowTieSystem Properties
        // ------------------
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return _Code; }
            set
            {
                EnsureWritable();
                _Code = value;
            }
        }
        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return _Color; }
            set
            {
                EnsureWritable();
                // When the new color equals the current one, the assignment is skipped; the same
                // pattern is used for TextColor, PatternColor and Pattern.
                if (value != _Color)
                {
                    _Color = value;
                }
            }
        }
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {
            get { return _TextColor; }
            set
            {
                EnsureWritable();
                if (value != _TextColor)
                {
                    _TextColor = value;
                }
            }
        }
        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {
            get { return _PatternColor; }
            set
            {
                EnsureWritable();
                if (value != _PatternColor)
                {
                    _PatternColor = value;
                }
            }
        }
        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public HatchStyle Pattern
        {
            get { return _Pattern; }
            set
            {
                EnsureWritable();
                if (value != _Pattern)
                {
                    _Pattern = value;
                }
            }
        }
        [PropertyDescription("Responsible", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public JobTitle Responsible
        {
            get { return _Responsible; }
            set
            {
                // The order matters: the assert comes first, an equal value ends the setter, then
                // the value is validated. The outgoing entity gets the before notice and loses
                // this object's handler, and the incoming entity gains the handler and gets the
                // after notice.
                AssertSetAllowed(this.GetType(), value);
                if (value != _Responsible)
                {
                    ValidateNewPropertyValue(value);
                    _Responsible.NotifyBeforePropertyChanged(this, "Responsible");
                    UnsubscribePropertiesChangedHandler(_Responsible);
                    _Responsible = value;
                    SubscribePropertiesChangedHandler(_Responsible);
                    _Responsible.NotifyAfterPropertyChanged(this, "Responsible");
                }
            }
        }
        [PropertyDescription("Category", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public SystemCategory Category
        {
            get { return _Category; }
            set
            {
                // Same sequence as Responsible, with "Category" as the property name passed to
                // both notifications.
                AssertSetAllowed(this.GetType(), value);
                if (value != _Category)
                {
                    ValidateNewPropertyValue(value);
                    _Category.NotifyBeforePropertyChanged(this, "Category");
                    UnsubscribePropertiesChangedHandler(_Category);
                    _Category = value;
                    SubscribePropertiesChangedHandler(_Category);
                    _Category.NotifyAfterPropertyChanged(this, "Category");
                }
            }
        }
        [PropertyDescription("Type", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public SystemType SystemType
        {
            get { return _Type; }
            set
            {
                // Same sequence again; note that the property is named SystemType while the field
                // is _Type, and the notifications use "SystemType".
                AssertSetAllowed(this.GetType(), value);
                if (value != _Type)
                {
                    ValidateNewPropertyValue(value);
                    _Type.NotifyBeforePropertyChanged(this, "SystemType");
                    UnsubscribePropertiesChangedHandler(_Type);
                    _Type = value;
                    SubscribePropertiesChangedHandler(_Type);
                    _Type.NotifyAfterPropertyChanged(this, "SystemType");
                }
            }
        }
        // ------------------
        // to/1
        // ------------------
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType( true, typeof(DocumentLink) )]
        //object is IBowTieList
        public EntityList<DocumentLink> DocumentLinks
        {
            // The collection properties have getters only; callers add and remove items on the
            // returned list, which this object owns from the constructor.
            get { return _DocumentLinks; }
        }


        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType( true, typeof(Objective) )]
        //object is IBowTieList
        public EntityList<Objective> Objectives
        {
            get { return _Objectives; }
        }
        // ------------------
        // to/many
        // ------------------
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BowTieSystem))]
        //object is IBowTieList
        public EntityList<BowTieSystem> Systems
        {
            get { return _Systems; }
        }
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType( true, typeof(Part) )]
        //object is IBowTieList
        public EntityList<Part> Parts
        {
            get { return _Parts; }
        }
        /// <summary>
        /// Runs before each Part is added to Parts and throws to refuse a part whose
        /// BowTieSystemGroup differs from this system's group.
        /// </summary>
        private void EnsureSamePullGraphProvider(object sender2, CollectionModifiedEventArgs e2)
        {
            // A system with no parent has no group to compare with, so any part is accepted.
            if (this.Parent == null)
            {
                // Subsystem has not yet been added to a diagram and thus doesn't belong to a diagram.
                // So we can ignore.
                return;
            }

            // Subsystem has been added to the diagram, thus belongs to a diagram.
            Part p = (Part) e2.Item;
            // The part's group is looked up at add time, so it reflects where that part is
            // attached at that moment.
            BowTieSystemGroup otherPullGraphProvider = p.SystemGroup;

            // Undo and redo can re-add a part while one side is not yet attached to a group, so
            // those cases are let through instead of failing the comparison.
            if (otherPullGraphProvider == null && CommandManager.Inst.IsCommandManagerUndoing)
                return;
            if (SystemGroup == null && CommandManager.Inst.IsCommandManagerRedoing)
                return;

            // Cloning is exempt from the check entirely.
            if (CommandManager.Inst.InCloningOperation)
                return;

            // Reference comparison of the two groups; if both are null they are equal and the part
            // is accepted.
            if (otherPullGraphProvider != SystemGroup)
                throw new System.ApplicationException("Cannot link a Part from a different BowTieSystemGroup");
        }
        // Methods
        public override ValidationError[] Validate()
        {
            // Only the name is checked; an empty array means the system is valid.
            System.Collections.Generic.List<ValidationError> errorList = new System.Collections.Generic.List<ValidationError>();

            // Null and empty names fail, but a name made only of spaces passes.
            if (_Description == null || _Description.Length == 0)
                errorList.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

            return errorList.ToArray();
        }

        public override string Text
        {
            get 
            {
                // The trimmed code decides whether a code is shown, but the untrimmed code is what
                // gets joined; for example, code "S1" with name "Pump" gives "S1 Pump", and code "
                // " gives just "Pump".
                if (this._Code.Trim().Length > 0)
                    return _Code + " " + _Description;
                return _Description; 
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex 
        {
            // Every system shows the same tree icon, whatever its status.
            get { return ImageIndex.BallBlue; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Six columns whose order must match the sub-items that CreateListViewItem adds: code
            // as the item text, then name, online status, category, type and responsible.
            AbstractListViewColumn[] headers = 
                new AbstractListViewColumn[6] { 
                    new AbstractListViewColumn(), 
                    new AbstractListViewColumn(), 
                    new AbstractListViewColumn(), 
                    new AbstractListViewColumn(), 
                    new AbstractListViewColumn(),
                    new AbstractListViewColumn() };

            headers[0].Text = GetPropertyDescription("Code");
            headers[1].Text = GetPropertyDescription("Description");
            headers[2].Text = GetPropertyDescription("OnlineStatusInfo");
            headers[3].Text = GetPropertyDescription("Category");
            headers[4].Text = GetPropertyDescription("SystemType");
            headers[5].Text = GetPropertyDescription("Responsible");
            return headers;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            // The code becomes the item's main text, which is why headers[0] is the code column.
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(this.Description));

            // When no criteria are set, the cell keeps the gray "no criteria set" text chosen just
            // below.
            var noCriteriaSet = (IHasOnlineCriteriaExtensions.NoCriteriaSet(this));

            Color color = Color.Gray;
            string text = LocalizedStrings.BowTieControl_NoCriteriaSet;
            // Uses the cached Status and counts, so the cell reflects the most recent
            // CalculateOnlineStatus call and not the current child states.
            if (!noCriteriaSet)
            {
                // An out-of-service system shows the out-of-service label, followed by ": " and
                // the message when one is set.
                if (!IsAvailable)
                {
                    text = LocalizedStrings.Bowtiesystem_OutOfService;
                    if (!String.IsNullOrEmpty(NotAvailableMessage))
                        text += ": " + NotAvailableMessage;
                }
                else
                    text = String.Format(String.Format("{0} ({1}/{2}/{3})", Status.Text(), SubSystemsOnlineCount, SubSystemsOfflineCount, SubSystemsUnknownCount));
                // The color comes from the cached status in both branches, including the
                // out-of-service one.
                color = this.Status.Color();
                // Amber applies only to an Online status; Offline and Unknown keep their normal
                // color even if IsAmber is set.
                if (this.Status == OnlineStatus.Online)
                {
                    if (IsAmber )
                    {
                        color = this.Status.Amber();
                    }
                }
            }
            var onlineStatusLvsi = new AbstractListViewSubItem(text);
            onlineStatusLvsi.ForeColor = color;
            item.SubItems.Add(onlineStatusLvsi);
            item.SubItems.Add(new AbstractListViewSubItem(this.Category.Description));
            item.SubItems.Add(new AbstractListViewSubItem(this.SystemType.Description));
            item.SubItems.Add(new AbstractListViewSubItem(this.Responsible.Description));
            // Tag holds the system itself so a selected row can be mapped back to its entity.
            item.Tag = this;
            return item;
        }

        // Methods
#region Online criteria
        [PropertyDescription("AtLeastOnlineRuleActive", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public bool AtLeastOnlineRuleActive { get { return _AtLeastOnlineRuleActive; } set { EnsureWritable(); _AtLeastOnlineRuleActive = value; } }

        /// <summary>
        /// Flags and thresholds in this region are plain stored values guarded by EnsureWritable;
        /// nothing is recalculated until CalculateOnlineStatus runs.
        /// </summary>
        [PropertyDescription("AtLeastOnlineIsPercentage", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public bool AtLeastOnlineIsPercentage { get { return _AtLeastOnlineIsPercentage; } set { EnsureWritable(); _AtLeastOnlineIsPercentage = value; } }

        /// <summary>
        /// Kept as a decimal so it can hold either a count or a fraction-based threshold; this
        /// class applies no range check to it.
        /// </summary>
        [PropertyDescription("AtLeastOnline", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public decimal AtLeastOnline { get { return _AtLeastOnline; } set { EnsureWritable(); _AtLeastOnline = value; } }

        [PropertyDescription("NoMoreThanOfflineRuleActive", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public bool NoMoreThanOfflineRuleActive { get { return _NoMoreThanOfflineRuleActive; } set { EnsureWritable(); _NoMoreThanOfflineRuleActive = value; } }

        [PropertyDescription("NoMoreThanOfflineIsPercentage", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public bool NoMoreThanOfflineIsPercentage { get { return _NoMoreThanOfflineIsPercentage; } set { EnsureWritable(); _NoMoreThanOfflineIsPercentage = value; } }

        [PropertyDescription("NoMoreThanOffline", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public decimal NoMoreThanOffline { get { return _NoMoreThanOffline; } set { EnsureWritable(); _NoMoreThanOffline = value; } }

        /// <summary>
        /// Passed to OnlineCriteriaHelper through this object rather than used directly in this
        /// class.
        /// </summary>
        [PropertyDescription("OnlineCriteriaCombiningRule", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = true,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public OnlineCriteriaCombiningRuleEnum OnlineCriteriaCombiningRule
        {
            get { return _OnlineCriteriaCombiningRule; }
            set { EnsureWritable(); _OnlineCriteriaCombiningRule = value; }
        }
        /// <summary>
        /// Unlike the other criteria properties, this one and NotAvailableMessage are not excluded
        /// from extra info.
        /// </summary>
        [PropertyDescription("Available", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = false,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public bool IsAvailable
        {
            get { return _IsAvailable; }
            set { EnsureWritable(); _IsAvailable = value; }
        }

        [PropertyDescription("Out of service message", PropertyCategory.None)]
        [Searchable(
            ExcludeFromExtraInfo = false,
            UseAutoComplete = false,
            UseInSpellCheck = false,
            UseInTextSearch = false)]
        public string NotAvailableMessage
        {
            get { return _NotAvailableMessage; }
            set { EnsureWritable(); _NotAvailableMessage = value; }
        }
        // ------------------
        // Updatable BowTieSystem Properties
        // ------------------
        [PropertyDescription("Online status", PropertyCategory.None)]
        [PropertyInfo(ExcludeFromExtraInfo = true)]
        public OnlineStatus Status { get { return _OnlineStatus; } private set { _OnlineStatus = value; } }

        /// <summary>
        /// True only when the status is Online but at least one counted child is offline or
        /// unknown, as set in CalculateOnlineStatus.
        /// </summary>
        [PropertyDescription("Is Amber", PropertyCategory.None)]
        [PropertyInfo(ExcludeFromExtraInfo = true)]
        public bool IsAmber { get { return _IsAmber; } private set { _IsAmber = value; } }

        [PropertyDescription("# of online sub systems", PropertyCategory.None)]
        [PropertyInfo(ExcludeFromExtraInfo = true)]
        public int SubSystemsOnlineCount { get { return _SubSystemsOnlineCount; } private set { _SubSystemsOnlineCount = value; } }

        [PropertyDescription("# of offline sub systems", PropertyCategory.None)]
        [PropertyInfo(ExcludeFromExtraInfo = true)]
        public int SubSystemsOfflineCount { get { return _SubSystemsOfflineCount; } private set { _SubSystemsOfflineCount = value; } }

        [PropertyDescription("# of unknown sub systems", PropertyCategory.None)]
        [PropertyInfo(ExcludeFromExtraInfo = true)]
        public int SubSystemsUnknownCount { get { return _SubSystemsUnknownCount; } private set { _SubSystemsUnknownCount = value; } }

        /// <summary>
        /// Read-only view of the cached summary; LicenseInfo limits it to the Advanced license, and
        /// it supports coloring but is excluded from filtering.
        /// </summary>
        [PropertyDescription("Online Status Info", PropertyCategory.None)]
        [PropertyInfo(
            LicenseInfo = new BowTieCaseFile.LicenseEnum[] {
                BowTieCaseFile.LicenseEnum.Advanced },
            ExcludeFromFiltering = true,
            SupportsColoring = true)]
        public TextAndColor OnlineStatusInfo { get { return _OnlineStatusInfo; } }

#endregion
        /// <summary>
        /// Recalculates this system and its whole subtree; the recursion ends only if no system can
        /// reach itself through Systems.
        /// </summary>
        public void CalculateOnlineStatus()
        {
            // Children are recalculated first, so their Status is up to date before it is counted
            // below.
            foreach (var system in Systems)
            {
                system.CalculateOnlineStatus();
            }
            // Counts cover direct subsystems and direct parts only; deeper levels are reflected
            // through each subsystem's own status.
            int onlineCount = 0;
            int offLineCount = 0;
            int unknownCount = 0;
            // A status other than the three checked values is not counted at all.
            foreach (BowTieSystem subSystem in Systems)
            {
                if (subSystem.Status == OnlineStatus.Online)
                    onlineCount++;
                else if (subSystem.Status == OnlineStatus.Offline)
                    offLineCount++;
                else if (subSystem.Status == OnlineStatus.Unknown)
                    unknownCount++;
            }
            // Parts share the same three counters as subsystems; for example, two online systems
            // and one offline part give 2/1/0.
            foreach (Part part in Parts)
            {
                if (part.Status == OnlineStatus.Online)
                    onlineCount++;
                else if (part.Status == OnlineStatus.Offline)
                    offLineCount++;
                else if (part.Status == OnlineStatus.Unknown)
                    unknownCount++;

            }
            // The counts are stored even when the system is out of service, so the list view can
            // still show them.
            SubSystemsOnlineCount = onlineCount;
            SubSystemsOfflineCount = offLineCount;
            SubSystemsUnknownCount = unknownCount;
            // Being out of service overrides the criteria: the status is Offline, amber is
            // cleared, and the text is the out-of-service label with any message appended.
            if (!IsAvailable)
            {
                Status = OnlineStatus.Offline;
                IsAmber = false;
                _OnlineStatusInfo.Color = Status.Color();
                _OnlineStatusInfo.Text = LocalizedStrings.Bowtiesystem_OutOfService;
                var longText = LocalizedStrings.Bowtiesystem_OutOfService;
                if (!String.IsNullOrEmpty(NotAvailableMessage)) 
                    longText += ": " + NotAvailableMessage;

                _OnlineStatusInfo.LongText = longText;                
            }
            else
            {
                // Checks the same two flags as AnyRuleActive; with neither set, the status becomes
                // Unknown with the no-criteria color and a "-" text.
                if ( _NoMoreThanOfflineRuleActive || _AtLeastOnlineRuleActive )
                { 
                    // The helper receives this object, so it reads the thresholds, percentage
                    // flags and combining rule from the properties above.
                    Status = OnlineCriteriaHelper.CalculateStatus( this, this.SubSystemsOnlineCount, this.SubSystemsOfflineCount, this.SubSystemsUnknownCount );
                    // For example, counts 4/1/0 with the helper returning Online give IsAmber
                    // true, the color BowTieCaseFile.ColorAmber and the short text "4/1/0".
                    IsAmber = Status == OnlineStatus.Online && ( SubSystemsOfflineCount > 0 || SubSystemsUnknownCount > 0 );
                    _OnlineStatusInfo.Color = IsAmber ? BowTieCaseFile.ColorAmber : Status.Color();
                    // The short text holds only the counts, while the long text puts the status
                    // text in front, such as the status followed by "(4/1/0)".
                    _OnlineStatusInfo.Text = String.Format( "{0}/{1}/{2}", SubSystemsOnlineCount, SubSystemsOfflineCount, SubSystemsUnknownCount );
                    _OnlineStatusInfo.LongText = String.Format( "{0} ({1}/{2}/{3})", Status.Text(), SubSystemsOnlineCount, SubSystemsOfflineCount, SubSystemsUnknownCount);
                }
                else
                {                 
                    // This branch does not change IsAmber.
                    Status = OnlineStatus.Unknown;
                    _OnlineStatusInfo.Color = Status.NoCriteriaSetColor();
                    _OnlineStatusInfo.Text = "-";
                    _OnlineStatusInfo.LongText = LocalizedStrings.BowTieControl_NoCriteriaSet;
                }
            }
        }
        /// <summary>
        /// True when either rule is switched on, whatever its threshold value is.
        /// </summary>
        public bool AnyRuleActive
        {
            get { return _AtLeastOnlineRuleActive || _NoMoreThanOfflineRuleActive; }
        }
        // ---------------
        // Serialization
        // ---------------
        internal override void Serialize( BowTieXmlWriter writer )
        {
            // Elements are written in the order that Deserialize reads them; a new value must be
            // added at the same position on both sides, with a version check on the read side.
            writer.BeginElement( "System" );
            base.Serialize( writer );
            writer.WriteValue( "Description", this.Description );
            writer.WriteValue("LongDescription", this.LongDescription);
            writer.WriteValue( "Code", this.Code );
            writer.WriteValue( "Color", this.Color );
            writer.WriteValue( "TextColor", this.TextColor );
            writer.WriteValue( "PatternColor", this.PatternColor);
            writer.WriteValue( "Pattern", this.Pattern );
            // Child systems are written in full inside this element, while the links and the other
            // lists that follow are written by reference or as lists.
            writer.WriteEntityList( this.Systems, "Systems" );
            writer.WriteLink( "Responsible", this.Responsible );
            writer.WriteLink( "Category", this.Category );
            writer.WriteLink( "SystemType", this.SystemType );
            writer.WriteNonEmptyList( this.DocumentLinks, "DocumentLinks" );
            writer.WriteNonEmptyList( this.Objectives, "Objectives" );
            writer.WriteNonEmptyList( this.Parts, "Parts" );
            // The online criteria come last, after Parts, which matches the read side where both
            // sit under the PositionsAdded check.
            OnlineCriteriaHelper.WriteCriteria( writer, this );

            writer.EndElement();
        }

        internal override void Deserialize( XmlCaseReader reader )
        {
            // Values are assigned through the public setters, so EnsureWritable and the link
            // notifications also run during loading.
            reader.BeginElement( "System" );
            // The base entity data is read before this class's own elements, mirroring Serialize.
            base.Deserialize( reader );
            this.Description = reader.ReadStringElement( "Description" );
            // Files older than each version mark leave the later fields at their constructor
            // defaults, such as an orange color or the case file's null-value links.
            if (reader.fileVersion >= FileVersion.LongDescriptionAdded) 
            {
                this.LongDescription = reader.ReadStringElement("LongDescription");
            }
            // Code, colors, pattern and child systems are read only from files at or after
            // ColorsAdded, and the later version checks are nested inside this block.
            if (reader.fileVersion >= FileVersion.ColorsAdded) 
            {
                this.Code = reader.ReadStringElement( "Code" );
                this.Color = reader.ReadColorElement( "Color" );
                this.TextColor = reader.ReadColorElement( "TextColor" );
                this.PatternColor = reader.ReadColorElement("PatternColor");
                this.Pattern = reader.ReadHatchStyleElement( "Pattern" );
                // Child systems are read as full entities, while DocumentLinks and Parts below are
                // read as entity references and Objectives as a link list.
                reader.ReadEntityList( (IBowTieList)this.Systems, "Systems" );
                // Files before ResponsibleAdded keep the null-value links and leave DocumentLinks
                // and Objectives empty.
                if ( reader.fileVersion >= FileVersion.ResponsibleAdded )
                {
                    this.Responsible = (JobTitle) reader.ReadLinkedEntity("Responsible", typeof(JobTitle));
                    this.Category = (SystemCategory) reader.ReadLinkedEntity("Category", typeof(SystemCategory));
                    this.SystemType = (SystemType) reader.ReadLinkedEntity("SystemType", typeof(SystemType));
                    reader.ReadEntityReferences((IBowTieList)this.DocumentLinks, "DocumentLinks");
                    reader.ReadLinkList((IBowTieList)this.Objectives, "Objectives");
                    
                }
                // Parts and the online criteria exist only from PositionsAdded on, so in older
                // files the rules stay inactive and the system stays available.
                if (reader.fileVersion >= FileVersion.PositionsAdded) 
                {
                    reader.ReadEntityReferences((IBowTieList)this.Parts, "Parts");
                    OnlineCriteriaHelper.ReadCriteria(reader, this);
                }
            }
            reader.EndElement();
        }

        /// <summary>
        /// Worked out again on each access as the nearest BowTieSystemGroup ancestor, and null when
        /// the system has none; EnsureSamePullGraphProvider compares against it.
        /// </summary>
        public BowTieSystemGroup SystemGroup
        {
            get
            {
                return this.GetNearestParent<BowTieSystemGroup>();
            }
        }
    } // BowTieSystem
}
