/*
 * Holds the per-case-file settings that control how bow-tie diagrams are drawn. These are scalar
 * choices such as risk-assessment display modes, fonts and clamped shape dimensions, plus two
 * per-entity-type maps: one naming the properties shown as extra text, the other naming the
 * property that drives a shape's colour. Every setter raises Changed only when the stored value
 * really differs, and SetDefaults, CopyValuesFrom and ResetShapeDimensionsToDefaults suspend that
 * event so a whole batch produces at most one notification. Reads of the two maps filter stored
 * entries against the owning case file's licences and user-data keys, so an entry can outlive the
 * conditions that make it visible. WriteToXml and ReadFromXml keep one fixed element sequence,
 * with newer elements read only from files at or above a given FileVersion and map entries
 * rechecked against the entity type's current properties on load.
 */
namespace Tordaza.BowTieXP.Data
{
    using System.Diagnostics;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Reflection;

    using Tordaza.BowTieXP.Notifications;


    /// <summary>
    /// Cloning goes through CopyValuesFrom, and persistence through the WriteToXml/ReadFromXml
    /// overrides of XmlPersistableObject; the nested enums are stored in XML by member name and the
    /// nested FontAndColor struct by its own "fc" element.
    /// </summary>
    public class DiagramDisplayOptions : XmlPersistableObject, ICloneable
    {
        #region Constructor. 

        /// <summary>
        /// The owner is stored before SetDefaults because licence, user-data and display-name
        /// lookups all go through it. No handler can be attached to Changed yet, so the defaults
        /// are applied without raising any event; the fields end at the values SetDefaults assigns,
        /// not at their initialisers (for example VisualBarrierGroupingLongTextFormat is
        /// initialised false but ends up true).
        /// </summary>
        public DiagramDisplayOptions(BowTieCaseFile owningCaseFile)
        {
            this.owningCaseFile = owningCaseFile;

            this.SetDefaults();
        }
        #endregion Constructor.

        #region Properties.

        #region Changed

        /// <summary>
        /// Applies to the compiler-generated backing field of the event so debugger variable
        /// windows do not list it.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event EventHandler Changed;

        /// <summary>
        /// Raises Changed at once or, while a batch is suspended, only records that something
        /// changed so CanResumeChangedEvent can raise one deferred event. Nothing is recorded when
        /// no handler is subscribed, so a handler attached midway through a suspended batch
        /// receives a deferred event only for changes made after it subscribed.
        /// </summary>
        internal void NotifyChanged()
        {
            if (Changed != null)
            {
                if (!suspendChangedEvent)
                {
                    Changed(this, new EventArgs());
                }
                else
                {
                    // Any number of setter calls inside one batch collapse to this single flag;
                    // SetDefaults changing five properties still ends with exactly one Changed
                    // event.
                    suspendChangedEventHadRequest = true;   
                }
            }
        }

        /// <summary>
        /// Suspension is a single flag rather than a counter: calling this while already suspended
        /// leaves the pending flag untouched, and the first CanResumeChangedEvent ends the
        /// suspension for everyone. SetDefaults and CopyValuesFrom pair it with
        /// CanResumeChangedEvent in a finally block so an exception midway still lifts it.
        /// </summary>
        void SuspendChangedEvent()
        {
            if (!suspendChangedEvent)
            {
                suspendChangedEvent = true;
                suspendChangedEventHadRequest = false;
            }
        }

        /// <summary>
        /// The flag is cleared before calling NotifyChanged; otherwise NotifyChanged would just set
        /// the pending flag again and no event would fire. If nothing changed during the batch, no
        /// event is raised at all.
        /// </summary>
        void CanResumeChangedEvent()
        {
            if (suspendChangedEvent)
            {
                suspendChangedEvent = false;
                if (suspendChangedEventHadRequest)
                {
                    this.NotifyChanged();
                }
            }
        }

        #endregion Changed

        /// <summary>
        /// Fixed at construction and never replaced; clones made by Clone share the same case file.
        /// </summary>
        public BowTieCaseFile OwningCaseFile
        {
            get { return this.owningCaseFile; }
        }

        /// <summary>
        /// As with every setter in this class, assigning the current value stores nothing and
        /// raises no Changed event, so CopyValuesFrom and ReadFromXml can assign every option
        /// without triggering a notification for each unchanged value.
        /// </summary>
        public ActionColorStyleEnum ActionColorStyle
        {
            get { return _actionColorStyle; }
            set
            {
                if (value != _actionColorStyle)
                {
                    _actionColorStyle = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Backed by _showARBTasksState and persisted under the element name ShowActivitiesState.
        /// </summary>
        public ShowActivitiesStateEnum ShowActivitiesState
        {
            get { return _showARBTasksState; }
            set
            {
                if (value != _showARBTasksState)
                {
                    _showARBTasksState = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// RiskAssessmentsDisplayModeEnum is a Flags enum, so besides Off, Initial and Residual
        /// this can hold Initial | Residual, the value 3.
        /// </summary>
        public RiskAssessmentsDisplayModeEnum RiskAssessmentsOnConsequencesDisplayMode
        {
            get { return _RAOnConDisplayMode; }
            set
            {
                if (value != _RAOnConDisplayMode)
                {
                    _RAOnConDisplayMode = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// Its initialiser leaves it false, but SetDefaults sets it to true.
        /// </summary>
        bool _showEmptyRiskAssessmentsOnCons;
        public bool ShowEmptyRiskAssessmentsOnCons
        {
            get { return _showEmptyRiskAssessmentsOnCons; }
            set
            {
                if (value != _showEmptyRiskAssessmentsOnCons)
                {
                    _showEmptyRiskAssessmentsOnCons = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// Uses the same Flags enum as the consequence setting, but SetDefaults starts this one at
        /// Off while consequences start at Residual.
        /// </summary>
        public RiskAssessmentsDisplayModeEnum RiskAssessmentsOnHazardDisplayMode
        {
            get { return _RAOnHazDisplayMode; }
            set
            {
                if (value != _RAOnHazDisplayMode)
                {
                    _RAOnHazDisplayMode = value;
                    this.NotifyChanged();
                }
            }
        }//Off = 0, Initial = 1, Residual = 2
        bool _showEmptyRiskAssessmentsOnHaz;
        public bool ShowEmptyRiskAssessmentsOnHaz
        {
            get { return _showEmptyRiskAssessmentsOnHaz; }
            set
            {
                if (value != _showEmptyRiskAssessmentsOnHaz)
                {
                    _showEmptyRiskAssessmentsOnHaz = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// Backed by _showHazardRiskAssessmentOnTopEvent and persisted under the property's own
        /// name.
        /// </summary>
        public bool ShowHazardRiskAssessmentsOnTopEvent
        {
            get { return _showHazardRiskAssessmentOnTopEvent; }
            set
            {
                if (value != _showHazardRiskAssessmentOnTopEvent)
                {
                    _showHazardRiskAssessmentOnTopEvent = value;
                    this.NotifyChanged();
                }
            }
        }

        public ShowActionStateEnum ShowActionState
        {
            get { return _showActionState; }
            set
            {
                if (value != _showActionState)
                {
                    _showActionState = value;
                    this.NotifyChanged();
                }
            }
        }
        public HazardCodeDisplayOptionEnum HazardCodeDisplayOption
        {
            get { return _hazardCodeDisplayOption; }
            set
            {
                if (value != _hazardCodeDisplayOption)
                {
                    _hazardCodeDisplayOption = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// The type is LocationNameDisplayOptionEnum and the XML element is
        /// LocationNameDisplayOption, so the property name can change without touching the file
        /// format as long as WriteToXml and ReadFromXml keep that element name.
        /// </summary>
        public LocationNameDisplayOptionEnum BowTieGroupNameDisplayOption
        {
            get { return _BowTieGroupNameDisplayOption; }
            set
            {
                if (value != _BowTieGroupNameDisplayOption)
                {
                    _BowTieGroupNameDisplayOption = value;
                    this.NotifyChanged();
                }
            }
        }
        public ShapeSizingModeEnum ShapeSizingMode
        {
            get { return _shapeSizingMode; }
            set
            {
                if (value != _shapeSizingMode)
                {
                    _shapeSizingMode = value;
                    this.NotifyChanged();
                }
            }
        }
        public BowTieAlignmentEnum BowTieAlignment
        {
            get { return _BowTieAlignment; }
            set
            {
                if (value != _BowTieAlignment)
                {
                    _BowTieAlignment = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// The initialiser is overwritten by SetDefaults; WriteToXml writes this field directly,
        /// which is the same value the property returns.
        /// </summary>
        bool _compactDiagram = false;
        public bool CompactDiagram
        {
            get { return _compactDiagram; }
            set
            {
                if (value != _compactDiagram)
                {
                    _compactDiagram = value;
                    this.NotifyChanged();
                }
            }
        }
        public BscatCausationDescriptionDisplayModeEnum BscatCausationDescriptionDisplayMode
        {
            get { return _BscatCausationDescriptionDisplayMode; }
            set
            {
                if (value != _BscatCausationDescriptionDisplayMode)
                {
                    _BscatCausationDescriptionDisplayMode = value;
                    this.NotifyChanged();
                }
            }
        }
        /// <summary>
        /// Not clamped, unlike the shape dimensions below: SetDefaults sets 100, and ReadFromXml
        /// stores whatever integer the file holds.
        /// </summary>
        int _ColorLegendScale;
        public int ColorLegendScale
        {
            get { return _ColorLegendScale; }
            set
            {
                if (value != _ColorLegendScale)
                {
                    _ColorLegendScale = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Not clamped either; SetDefaults applies DiagramLineThicknessDefault, which is 2.
        /// </summary>
        int _diagramLineThickness;
        public static readonly int DiagramLineThicknessDefault = 2;
        public int DiagramLineThickness
        {
            get { return _diagramLineThickness; }
            set
            {
                if (value != _diagramLineThickness)
                {
                    _diagramLineThickness = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// ReadFromXml reads this only for files at or above FileVersion.LongDescriptionAdded;
        /// older files keep the value it already had, true after SetDefaults.
        /// </summary>
        bool _drawBowTieEdgesAsBeziers = true;
        public bool DrawBowTieEdgesAsBeziers
        {
            get { return _drawBowTieEdgesAsBeziers; }
            set
            {
                if (value != _drawBowTieEdgesAsBeziers)
                {
                    _drawBowTieEdgesAsBeziers = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// FontAndColor is a struct, so the getter hands out a copy and changing that copy does
        /// nothing here; build a new FontAndColor and assign it, and the setter compares it with
        /// FontAndColor's != before notifying.
        /// </summary>
        FontAndColor _DefaultFont;

        public FontAndColor DefaultFont
        {
            get { return _DefaultFont; }
            set
            {
                if (value != _DefaultFont)
                {
                    _DefaultFont = value;
                    this.NotifyChanged();
                }
            }
        }

        FontAndColor _DefaultExtraInfoFont;
        public FontAndColor DefaultExtraInfoFont
        {
            get { return _DefaultExtraInfoFont; }
            set
            {
                if (value != _DefaultExtraInfoFont)
                {
                    _DefaultExtraInfoFont = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// ReadFromXml reads this and the backlinked flag only from files at or above
        /// FileVersion.EquivalentItemsAdded.
        /// </summary>
        bool showDirectEquivalentItems = false;
        public bool ShowDirectEquivalentItems
        {
            get { return showDirectEquivalentItems; }
            set
            {
                if (showDirectEquivalentItems != value)
                {
                    showDirectEquivalentItems = value;
                    this.NotifyChanged();
                }
            }
        }

        bool showBacklinkedEquivalentItems = false;
        public bool ShowBacklinkedEquivalentItems
        {
            get { return showBacklinkedEquivalentItems; }
            set
            {
                if (showBacklinkedEquivalentItems != value)
                {
                    showBacklinkedEquivalentItems = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// The initialiser can use BarrierWidthDefault even though it is declared on the next line,
        /// because static fields are initialised before any instance is built.
        /// </summary>
        int barrierWidth = BarrierWidthDefault;
        public static readonly int BarrierWidthDefault = 150;
        /// <summary>
        /// The setter clamps before comparing. Assigning 20 stores 50 and assigning 600 stores 500,
        /// while assigning 700 when 500 is already stored raises no Changed event. Values read from
        /// XML pass through here too, so out-of-range numbers in a file are clamped the same way.
        /// </summary>
        public int BarrierWidth
        {
            get { return barrierWidth; }
            set
            {
                if (value < 50) value = 50;
                if (value > 500) value = 500;
                if (barrierWidth != value)
                {
                    barrierWidth = value;
                    this.NotifyChanged();
                }
            }
        }


        int bowTieEventWidth = BowTieEventWidthDefault;
        public static readonly int BowTieEventWidthDefault = 150;
        /// <summary>
        /// Clamped to 50..500 like BarrierWidth, with the same default of 150.
        /// </summary>
        public int BowTieEventWidth
        {
            get { return bowTieEventWidth; }
            set
            {
                if (value < 50) value = 50;
                if (value > 500) value = 500;
                if (bowTieEventWidth != value)
                {
                    bowTieEventWidth = value;
                    this.NotifyChanged();
                }
            }
        }


        int topEventDiameter = TopEventDiameterDefault;
        public static readonly int TopEventDiameterDefault = 150;
        /// <summary>
        /// Clamped to 50..500; the default diameter is 150.
        /// </summary>
        public int TopEventDiameter
        {
            get { return topEventDiameter; }
            set
            {
                if (value < 50) value = 50;
                if (value > 500) value = 500;
                if (topEventDiameter != value)
                {
                    topEventDiameter = value;
                    this.NotifyChanged();
                }
            }
        }

        int topEventToHazardDistance = TopEventToHazardDistanceDefault;
        public static readonly int TopEventToHazardDistanceDefault = 50;
        /// <summary>
        /// The lower bound is 10 rather than 50: assigning 5 stores 10 and assigning 800 stores
        /// 500.
        /// </summary>
        public int TopEventToHazardDistance
        {
            get { return topEventToHazardDistance; }
            set
            {
                if (value < 10) value = 10;
                if (value > 500) value = 500;
                if (topEventToHazardDistance != value)
                {
                    topEventToHazardDistance = value;
                    this.NotifyChanged();
                }
            }
        }

        int topEventToShapeDistance = TopEventToShapeDistanceDefault;
        public static readonly int TopEventToShapeDistanceDefault = 100;
        /// <summary>
        /// The only dimension whose upper bound is 1000: 1200 becomes 1000 and 0 becomes 10.
        /// </summary>
        public int TopEventToShapeDistance
        {
            get { return topEventToShapeDistance; }
            set
            {
                if (value < 10) value = 10;
                if (value > 1000) value = 1000;
                if (topEventToShapeDistance != value)
                {
                    topEventToShapeDistance = value;
                    this.NotifyChanged();
                }
            }
        }

        int horizShapeSpacing = HorizShapeSpacingDefault;
        public static readonly int HorizShapeSpacingDefault = 10;
        /// <summary>
        /// Clamped to 2..50, so 0 becomes 2 and 60 becomes 50.
        /// </summary>
        public int HorizShapeSpacing
        {
            get { return horizShapeSpacing; }
            set
            {
                if (value < 2) value = 2;
                if (value > 50) value = 50;
                if (horizShapeSpacing != value)
                {
                    horizShapeSpacing = value;
                    this.NotifyChanged();
                }
            }
        }

        int verticalShapeSpacing = VerticalShapeSpacingDefault;
        public static readonly int VerticalShapeSpacingDefault = 10;
        /// <summary>
        /// Uses the same 2..50 range and default of 10 as HorizShapeSpacing.
        /// </summary>
        public int VerticalShapeSpacing
        {
            get { return verticalShapeSpacing; }
            set
            {
                if (value < 2) value = 2;
                if (value > 50) value = 50;
                if (verticalShapeSpacing != value)
                {
                    verticalShapeSpacing = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Grouped with the shape dimensions: ResetShapeDimensionsToDefaults resets it, and
        /// ReadFromXml reads it inside the ShapeDimensionsAdded block.
        /// </summary>
        bool _addDropShadows = AddDropShadowsDefault;
        public static readonly bool AddDropShadowsDefault = false;
        public bool AddDropShadows
        {
            get { return _addDropShadows; }
            set
            {
                if (_addDropShadows != value)
                {
                    _addDropShadows = value;
                    this.NotifyChanged();
                }
            }
        }

        int incidentShapeWidth = IncidentShapeWidthDefault;
        public static readonly int IncidentShapeWidthDefault = 150;
        /// <summary>
        /// Clamped to 50..500 with a default of 150.
        /// </summary>
        public int IncidentShapeWidth
        {
            get { return incidentShapeWidth; }
            set
            {
                if (value < 50) value = 50;
                if (value > 500) value = 500;
                if (incidentShapeWidth != value)
                {
                    incidentShapeWidth = value;
                    this.NotifyChanged();
                }
            }
        }

        int timelineShapeWidth = TimelineShapeWidthDefault;
        public static readonly int TimelineShapeWidthDefault = 150;
        /// <summary>
        /// Clamped to 50..500 with a default of 150, like the incident shape width.
        /// </summary>
        public int TimelineShapeWidth
        {
            get { return timelineShapeWidth; }
            set
            {
                if (value < 50) value = 50;
                if (value > 500) value = 500;
                if (timelineShapeWidth != value)
                {
                    timelineShapeWidth = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Reassigns the sizes, spacings and AddDropShadows to their static defaults while events
        /// are suspended. A reset that moves several values therefore raises one Changed event, and
        /// a reset where all of them already match raises none. Fonts, modes and the per-type maps
        /// are not touched.
        /// </summary>
        public void ResetShapeDimensionsToDefaults()
        {
            this.SuspendChangedEvent();

            BarrierWidth = BarrierWidthDefault;
            BowTieEventWidth = BowTieEventWidthDefault;
            TopEventDiameter = TopEventDiameterDefault;
            TopEventToHazardDistance = TopEventToHazardDistanceDefault;
            TopEventToShapeDistance = TopEventToShapeDistanceDefault;
            HorizShapeSpacing = HorizShapeSpacingDefault;
            VerticalShapeSpacing = VerticalShapeSpacingDefault;
            IncidentShapeWidth = IncidentShapeWidthDefault;
            TimelineShapeWidth = TimelineShapeWidthDefault;
            AddDropShadows = AddDropShadowsDefault;

            this.CanResumeChangedEvent();
        }

        /// <summary>
        /// ReadFromXml reads this only for files at or above
        /// FileVersion.VisualBarrierGroupingAdded, together with the grouping settings.
        /// </summary>
        private bool _hideBarrierExtraInfoUnderEF = HideBarrierExtraInfoUnderEFDefault;
        public static readonly bool HideBarrierExtraInfoUnderEFDefault = false;
        public bool HideBarrierExtraInfoUnderEF
        {
            get { return _hideBarrierExtraInfoUnderEF; }
            set
            {
                if (_hideBarrierExtraInfoUnderEF != value)
                {
                    _hideBarrierExtraInfoUnderEF = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Accepts 1..10, so 0 becomes 1 and 15 becomes 10; the default of 6 comes both from this
        /// initialiser and from SetDefaults.
        /// </summary>
        int _wshOutAmount = DiagramDisplayOptions.WashOutAmountDefault;
        public static readonly int WashOutAmountDefault = 6;
        public int WashOutAmount
        {
            get { return _wshOutAmount; }
            set
            {
                if (value < 1) value = 1;
                if (value > 10) value = 10;
                if (value != _wshOutAmount)
                {
                    _wshOutAmount = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Without an initialiser this holds the enum's zero member, Off, until SetDefaults assigns
        /// Off explicitly.
        /// </summary>
        VisualBarrierGroupingMode _VisualBarrierGrouping;
        public VisualBarrierGroupingMode VisualBarrierGrouping
        {
            get { return _VisualBarrierGrouping; }
            set
            {
                if (value != _VisualBarrierGrouping)
                {
                    _VisualBarrierGrouping = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Initialised false here, but SetDefaults sets this and the other grouping flags below to
        /// true.
        /// </summary>
        bool _visualBarrierGroupingLongTextFormat = false;
        public bool VisualBarrierGroupingLongTextFormat
        {
            get { return _visualBarrierGroupingLongTextFormat; }
            set
            {
                if (value != _visualBarrierGroupingLongTextFormat)
                {
                    _visualBarrierGroupingLongTextFormat = value;
                    this.NotifyChanged();
                }
            }
        }

        bool _VisualBarrierGroupingColorizeMainShape = false;
        public bool VisualBarrierGroupingColorizeMainShape
        {
            get { return _VisualBarrierGroupingColorizeMainShape; }
            set
            {
                if (value != _VisualBarrierGroupingColorizeMainShape)
                {
                    _VisualBarrierGroupingColorizeMainShape = value;
                    this.NotifyChanged();
                }
            }
        }

        bool _visualBarrierGroupingShowControlCount = false;
        public bool VisualBarrierGroupingShowControlCount
        {
            get { return _visualBarrierGroupingShowControlCount; }
            set
            {
                if (value != _visualBarrierGroupingShowControlCount)
                {
                    _visualBarrierGroupingShowControlCount = value;
                    this.NotifyChanged();
                }
            }
        }

        bool _visualBarrierGroupingShowAggregateExtraInfo = false;
        public bool VisualBarrierGroupingShowAggregateExtraInfo
        {
            get { return _visualBarrierGroupingShowAggregateExtraInfo; }
            set
            {
                if (value != _visualBarrierGroupingShowAggregateExtraInfo)
                {
                    _visualBarrierGroupingShowAggregateExtraInfo = value;
                    this.NotifyChanged();
                }
            }
        }

        bool _VisualBarrierGroupingColorizeMemberBackground = false;
        public bool VisualBarrierGroupingColorizeMemberBackground
        {
            get { return _VisualBarrierGroupingColorizeMemberBackground; }
            set
            {
                if (value != _VisualBarrierGroupingColorizeMemberBackground)
                {
                    _VisualBarrierGroupingColorizeMemberBackground = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Clamped to 1..10 like WashOutAmount, with a default of 6.
        /// </summary>
        int _VisualBarrierGroupingBackgroundTransparency = VisualBarrierGroupingBackgroundTransparencyDefault;
        public static readonly int VisualBarrierGroupingBackgroundTransparencyDefault = 6;
        public int VisualBarrierGroupingBackgroundTransparency
        {
            get { return _VisualBarrierGroupingBackgroundTransparency; }
            set
            {
                if (value < 1) value = 1;
                if (value > 10) value = 10;
                if (value != _VisualBarrierGroupingBackgroundTransparency)
                {
                    _VisualBarrierGroupingBackgroundTransparency = value;
                    this.NotifyChanged();
                }
            }
        }

        #endregion Properties.

        #region Methods.

        #region Extra visible information handling

        /// <summary>
        /// Public entry point for the core method. The list passed in is copied and never stored,
        /// so the caller may reuse or clear it afterwards.
        /// </summary>
        public void SetExtraInformationToDisplay(Type graphableEntityType, List<StylingPropertyInfo> names)
        {
            this.SetExtraInformationToDisplayCore(graphableEntityType, names);
        }

        /// <summary>
        /// Passing null or an empty list removes the type's entry. Only a non-empty list requires
        /// the type to be a strict subclass of GraphableEntity, so GraphableEntity itself is
        /// rejected. Changed is raised only when the stored list really differs, and items are
        /// compared by position: replacing [A, B] with [B, A] gives equal counts but a difference
        /// at index 0, so the list is rewritten and Changed is raised.
        /// </summary>
        public void SetExtraInformationToDisplayCore(Type graphableEntityType, List<StylingPropertyInfo> names)
        {
            bool changed = false;

            // A null type is rejected with ArgumentException before the dictionary is touched.
            if (graphableEntityType == null)
                throw new ArgumentException("Can not have null as dictionary key!");

            if (names == null || names.Count == 0)
            {
                if (extraInfoForEntity.ContainsKey(graphableEntityType))
                {
                    changed = true;
                    extraInfoForEntity.Remove(graphableEntityType);
                }
            }
            else
            {
                if (!graphableEntityType.IsSubclassOf(typeof(GraphableEntity)))
                    throw new ArgumentException("Only graphable entities can show extra information");

                if (!extraInfoForEntity.ContainsKey(graphableEntityType))
                {
                    changed = true;
                    // A fresh list receives the items, so later changes to the caller's list do
                    // not leak into the stored options.
                    List<StylingPropertyInfo> newList = new List<StylingPropertyInfo>();
                    foreach (StylingPropertyInfo each in names)
                        newList.Add(each);
                    extraInfoForEntity.Add(graphableEntityType, newList);
                }
                else
                {
                    // Items are compared with StylingPropertyInfo's != operator, and only when the
                    // counts already match.
                    List<StylingPropertyInfo> oldList = extraInfoForEntity[graphableEntityType];
                    if (oldList.Count != names.Count)
                        changed = true;

                    if (!changed)
                    {
                        for (int i = 0; i < oldList.Count; i++)
                        {
                            if (oldList[i] != names[i])
                            {
                                changed = true;
                                break;
                            }
                        }
                    }

                    if (changed)
                    {
                        // The list is cleared and refilled in place rather than replaced, so the
                        // same list object stays under the key.
                        oldList.Clear();
                        foreach (StylingPropertyInfo each in names)
                            oldList.Add(each);
                    }
                }
            }

            if (changed)
                this.NotifyChanged();
        }

        /// <summary>
        /// Builds a fresh, filtered array on each call and leaves the stored list unchanged. None,
        /// Simple, Calculated and Custom entries always pass. PropertyLookUp and
        /// LinkedChildCollection entries pass when licensedOnly is false or their item type is
        /// licensed, and UserDataKey entries pass only while the case file still defines that key
        /// for this entity type. A type with no entry gives an empty array, not null.
        /// </summary>
        public StylingPropertyInfo[] GetExtraInformationToDisplay(Type graphableEntityType, bool licensedOnly = true)
        {
            if (!extraInfoForEntity.ContainsKey(graphableEntityType))
                return new StylingPropertyInfo[] { };

            List<StylingPropertyInfo> li = new List<StylingPropertyInfo>();

            foreach (StylingPropertyInfo spi in extraInfoForEntity[graphableEntityType])
            {
                switch (spi.PropertyKind)
                {
                    case StylingPropertyInfo.PropertyKindEnum.None:
                    case StylingPropertyInfo.PropertyKindEnum.Simple:
                    case StylingPropertyInfo.PropertyKindEnum.Calculated:
                    case StylingPropertyInfo.PropertyKindEnum.Custom:
                        li.Add(spi);
                        break;

                    case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                    case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                        if (!licensedOnly || owningCaseFile.IsLicensedType(spi.PropertyItemType))
                            li.Add(spi);
                        break;

                    case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                        if (owningCaseFile.GetUserDataKeyIndex(spi.PropertyName, graphableEntityType) >= 0)
                            li.Add(spi);
                        break;

                    default:
                        // A kind not handled above aborts the whole call rather than being
                        // skipped.
                        throw new ApplicationException("Unknown PropertyKindEnum");
                }
            }

            return li.ToArray();
        }

        /// <summary>
        /// Maps only those entity types that still have something to show. On top of
        /// GetExtraInformationToDisplay's filtering, any entry with a non-null PropertyItemType
        /// must be licensed whatever its kind; UserDataKey entries, built with a null item type,
        /// pass this step. A type whose entries are all filtered away is left out of the map.
        /// </summary>
        public Dictionary<Type, StylingPropertyInfo[]> GetAllExtraInfoToDisplay()
        {
            Dictionary<Type, StylingPropertyInfo[]> result = new Dictionary<Type, StylingPropertyInfo[]>();

            foreach (Type key in extraInfoForEntity.Keys)
            {
                StylingPropertyInfo[] infos = this.GetExtraInformationToDisplay(key, true);
                if (infos.Length != 0)
                {
                    List<StylingPropertyInfo> filtered = new List<StylingPropertyInfo>();
                    foreach (StylingPropertyInfo each in infos)
                    {
                        if ((each.PropertyItemType != null) &&
                            !owningCaseFile.IsLicensedType(each.PropertyItemType))
                        {
                            continue;
                        }
                        filtered.Add(each);
                    }
                    if (filtered.Count > 0)
                        result.Add(key, filtered.ToArray());
                }
            }

            return result;
        }

        #endregion Extra visible information handling

        #region Colorization handling

        /// <summary>
        /// Like the other enums here it is persisted by member name, so renaming a member stops
        /// Enum.Parse from reading files that hold the old name.
        /// </summary>
        public enum ColorizeExtraInfoModeEnum
        {
            /// <summary>
            /// Just draw text without colored background or flag box
            /// </summary>
            Off,

            /// <summary>
            /// Draw colored background or flag box
            /// </summary>
            Solid,

            /// <summary>
            /// Draw colored background or flag box with Outlook-like gradient
            /// </summary>
            Gradients
        }

        ColorizeExtraInfoModeEnum _colorizeExtraInfo;

        public ColorizeExtraInfoModeEnum ColorizeExtraInfo
        {
            get { return _colorizeExtraInfo; }
            set
            {
                if (value != _colorizeExtraInfo)
                {
                    _colorizeExtraInfo = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// SetDefaults chooses FlagBox, and files older than
        /// FileVersion.ExtraInfoColorLocationAdded leave that value in place when read.
        /// </summary>
        public enum ExtraInfoColorLocationEnum
        {
            FullyFill,

            /// <summary>
            /// Show color only in flagbox
            /// </summary>
            FlagBox
        }
        ExtraInfoColorLocationEnum _extraInfoColorLocation;

        public ExtraInfoColorLocationEnum ExtraInfoColorLocation
        {
            get { return _extraInfoColorLocation; }
            set
            {
                if (value != _extraInfoColorLocation)
                {
                    _extraInfoColorLocation = value;
                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// StylingPropertyInfo.Empty serves as the "no colouring" value; passing it removes the
        /// type's colouring.
        /// </summary>
        public void SetColorToDisplay(Type graphableEntityType, StylingPropertyInfo colorInfo)
        {
            SetColorToDisplayCore(graphableEntityType, colorInfo);
        }

        /// <summary>
        /// Empty removes the type's entry. Any other value is stored only for a strict
        /// GraphableEntity subclass or for exactly BowTieSystem. Assigning a value equal to the
        /// stored one under StylingPropertyInfo's != operator raises nothing.
        /// </summary>
        private void SetColorToDisplayCore(Type graphableEntityType, StylingPropertyInfo colorInfo)
        {
            bool changed = false;

            if (graphableEntityType == null)
                throw new ArgumentException("Can not have null as dictionary key!");

            if (colorInfo == StylingPropertyInfo.Empty)
            {
                if (colorInfoForEntity.ContainsKey(graphableEntityType))
                {
                    changed = true;
                    colorInfoForEntity.Remove(graphableEntityType);
                }
            }
            else
            {
                if ((graphableEntityType != typeof(BowTieSystem)) && !graphableEntityType.IsSubclassOf(typeof(GraphableEntity)))
                    throw new ArgumentException("Only graphable entities and systems canbe colorized");

                if (!colorInfoForEntity.ContainsKey(graphableEntityType))
                {
                    changed = true;
                    colorInfoForEntity.Add(graphableEntityType, colorInfo);
                }
                else
                {
                    StylingPropertyInfo oldColorInfo = colorInfoForEntity[graphableEntityType];
                    if (oldColorInfo != colorInfo)
                    {
                        changed = true;
                        colorInfoForEntity[graphableEntityType] = colorInfo;
                    }
                }
            }

            if (changed)
                this.NotifyChanged();
        }

        /// <summary>
        /// Types with no entry give Empty. A stored entry that fails IsPropertyKindValid is also
        /// reported as Empty but stays in the map, so it takes effect again once, for example, its
        /// user-data key is defined again or its item type becomes licensed.
        /// </summary>
        public StylingPropertyInfo GetColorToDisplay(Type graphableEntityType)
        {
            if (!colorInfoForEntity.ContainsKey(graphableEntityType))
            {
                return StylingPropertyInfo.Empty;
            }
            else
            {
                StylingPropertyInfo result = colorInfoForEntity[graphableEntityType];

                if (IsPropertyKindValid(graphableEntityType, result))
                    return result;
                else
                    return StylingPropertyInfo.Empty;
            }
        }

        /// <summary>
        /// Unlike GetColorToDisplay this leaves out entries that do not currently apply instead of
        /// mapping them to Empty, so callers that iterate the result see only live colourings.
        /// </summary>
        public Dictionary<Type, StylingPropertyInfo> GetAllColorsToDisplay()
        {
            Dictionary<Type, StylingPropertyInfo> result = new Dictionary<Type, StylingPropertyInfo>();

            foreach (Type key in colorInfoForEntity.Keys)
            {
                StylingPropertyInfo info = colorInfoForEntity[key];
                if ((info != StylingPropertyInfo.Empty) &&
                    IsPropertyKindValid(key, info))
                {
                    result.Add(key, info);
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether a stored colouring currently applies. None never applies, and Simple
        /// applies only for the incident control's Appearances type. Calculated and Custom always
        /// apply, lookups and linked collections only with a licensed item type, and user-data keys
        /// only while the key exists for this entity type. Any other kind throws
        /// ApplicationException.
        /// </summary>
        bool IsPropertyKindValid(Type graphableEntityType, StylingPropertyInfo pInfo)
        {
            switch (pInfo.PropertyKind)
            {
                case StylingPropertyInfo.PropertyKindEnum.None:
                    return false;

                case StylingPropertyInfo.PropertyKindEnum.Simple:
                    if (pInfo.PropertyItemType == typeof(Incidents.IncidentControl.Appearances))
                        return true;
                    return false;

                case StylingPropertyInfo.PropertyKindEnum.Calculated:
                case StylingPropertyInfo.PropertyKindEnum.Custom:
                    return true;

                case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                    if (owningCaseFile.IsLicensedType(pInfo.PropertyItemType))
                        return true;
                    return false;

                case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                    if (owningCaseFile.GetUserDataKeyIndex(pInfo.PropertyName, graphableEntityType) >= 0)
                        return true;
                    return false;

                default:
                    throw new ApplicationException("Unknown PropertyKindEnum");
            }
        }

        #endregion Colorization handling

        // This one is used only to get the things to draw... The actual node may include a type
        // that is not being drawn... For example, BowTieControl when alos Incident showing and 
        // the BowTieControl is displayed as an InidentControl
        public bool IsColoring(Type entityType)
        {
            // Matches either a coloured entity type itself or the item type that type's colouring
            // refers to. If some type is coloured through a PropertyLookUp whose item type is T,
            // IsColoring(T) is also true.
            Dictionary<Type, StylingPropertyInfo> dc = this.GetAllColorsToDisplay();

            foreach (Type tp in dc.Keys)
            {
                if (tp == entityType)
                    return true;
                if (dc[tp].PropertyItemType == entityType)
                    return true;
            }

            return false;
        }

        // This one is used only to get the things to draw... The actual node may include a type
        // that is not being drawn... For example, BowTieControl when alos Incident showing and 
        // the BowTieControl is displayed as an InidentControl
        public bool IsShowing(Type entityType)
        {
            // Applies the same matching to the licence-filtered extra-info map. It returns true
            // for a type that has visible extra info, or for any type named as the item type of a
            // visible entry, such as the child type of a LinkedChildCollection.
            Dictionary<Type, StylingPropertyInfo[]> dc = this.GetAllExtraInfoToDisplay();

            foreach (Type tp in dc.Keys)
            {
                if (tp == entityType)
                    return true;
                foreach (StylingPropertyInfo spi in dc[tp])
                    if (spi.PropertyItemType == entityType)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the item type of the parent's effective colouring, as GetColorToDisplay returns
        /// it, with the related type.
        /// </summary>
        public bool IsColoring(Type parentEntityType, Type relatedentityType)
        {
            if (this.GetColorToDisplay(parentEntityType).PropertyItemType == relatedentityType)
                return true;
            return false;
        }
        /// <summary>
        /// Gives the same answer as IsShowing, worked out from the same licence-filtered map.
        /// </summary>
        public bool IsShowingAsExtraInfo(Type entityType)
        {
            Dictionary<Type, StylingPropertyInfo[]> dc = this.GetAllExtraInfoToDisplay();

            foreach (Type tp in dc.Keys)
            {
                if (tp == entityType)
                    return true;
                foreach (StylingPropertyInfo spi in dc[tp])
                    if (spi.PropertyItemType == entityType)
                        return true;
            }

            return false;
        }
        /// <summary>
        /// Looks only at the parent's own list, filtered with licensedOnly at its default of true,
        /// so a parent entry whose lookup type is unlicensed is not reported.
        /// </summary>
        public bool IsShowingAsExtraInfo(Type parentEntityType, Type relatedchildEntityType)
        {
            StylingPropertyInfo[] items = this.GetExtraInformationToDisplay(parentEntityType);
            foreach (StylingPropertyInfo spi in items)
                if ( spi.PropertyItemType == relatedchildEntityType)
                    return true;

            return false;
        }

        /// <summary>
        /// Empties both per-type maps and reassigns the scalar options while events are suspended.
        /// Keys are first copied to a list because the setters remove entries, and removing from a
        /// Dictionary while enumerating its Keys throws. The finally block lifts the suspension
        /// even if a setter throws, so a partial reset still raises its pending event.
        /// </summary>
        public void SetDefaults()
        {
            try
            {
                this.SuspendChangedEvent();

                List<Type> keys = new List<Type>();

                foreach (Type tp in this.extraInfoForEntity.Keys)
                    keys.Add(tp);

                // Passing null removes each entry; while events are suspended each removal only
                // sets the pending flag.
                foreach (Type tp in keys)
                    this.SetExtraInformationToDisplay(tp, null);

                keys = new List<Type>();

                foreach (Type tp in this.colorInfoForEntity.Keys)
                    keys.Add(tp);

                foreach (Type tp in keys)
                    this.SetColorToDisplay(tp, StylingPropertyInfo.Empty);

                ActionColorStyle = ActionColorStyleEnum.Default;
                ShowActivitiesState = ShowActivitiesStateEnum.None;
                RiskAssessmentsOnConsequencesDisplayMode = RiskAssessmentsDisplayModeEnum.Residual;
                ShowEmptyRiskAssessmentsOnCons = true;
                RiskAssessmentsOnHazardDisplayMode = RiskAssessmentsDisplayModeEnum.Off;
                ShowEmptyRiskAssessmentsOnHaz = true;
                ShowHazardRiskAssessmentsOnTopEvent = false;
                ShowActionState = ShowActionStateEnum.None;
                HazardCodeDisplayOption = HazardCodeDisplayOptionEnum.ShowOnHazardShape;
                BowTieGroupNameDisplayOption = LocationNameDisplayOptionEnum.Hide;
                ShapeSizingMode = ShapeSizingModeEnum.Dynamic;
                CompactDiagram = false;
                this.BowTieAlignment = BowTieAlignmentEnum.Default;
                ColorLegendScale = 100;
                // Fonts are compared by FontString and colour channels, so reapplying an equal
                // Verdana font to an unchanged option raises nothing.
                DefaultFont = new FontAndColor(new BowTieFont("Verdana", 8f, true, false), Color.Black);
                DefaultExtraInfoFont = new FontAndColor(new BowTieFont("Verdana", 8f, true, false), Color.Blue);
                ColorizeExtraInfo = ColorizeExtraInfoModeEnum.Solid;
                DiagramLineThickness = DiagramLineThicknessDefault;
                DrawBowTieEdgesAsBeziers = true;
                ExtraInfoColorLocation = ExtraInfoColorLocationEnum.FlagBox;
                BscatCausationDescriptionDisplayMode = BscatCausationDescriptionDisplayModeEnum.Below;
                ShowDirectEquivalentItems = false;
                ShowBacklinkedEquivalentItems = false;
                BarrierWidth = BarrierWidthDefault;
                BowTieEventWidth = BowTieEventWidthDefault;
                TopEventDiameter = TopEventDiameterDefault;
                TopEventToHazardDistance = TopEventToHazardDistanceDefault;
                TopEventToShapeDistance = TopEventToShapeDistanceDefault;
                HorizShapeSpacing = HorizShapeSpacingDefault;
                VerticalShapeSpacing = VerticalShapeSpacingDefault;
                IncidentShapeWidth = IncidentShapeWidthDefault;
                TimelineShapeWidth = TimelineShapeWidthDefault;
                AddDropShadows = AddDropShadowsDefault;
                WashOutAmount = WashOutAmountDefault;
                HideBarrierExtraInfoUnderEF = HideBarrierExtraInfoUnderEFDefault;
                VisualBarrierGrouping = VisualBarrierGroupingMode.Off;
                // These grouping sub-options default to true even though their field initialisers
                // are false; only the grouping mode itself starts at Off.
                VisualBarrierGroupingLongTextFormat = true;
                VisualBarrierGroupingColorizeMainShape = true;
                VisualBarrierGroupingShowControlCount = true;
                VisualBarrierGroupingColorizeMemberBackground = true;
                VisualBarrierGroupingShowAggregateExtraInfo = true;
                VisualBarrierGroupingBackgroundTransparency = VisualBarrierGroupingBackgroundTransparencyDefault;
            }
            finally
            {
                this.CanResumeChangedEvent();
            }
        }

        /// <summary>
        /// Compares option values, not identity: null gives false and the same instance gives true,
        /// and otherwise the scalar options are compared one by one. The extra-info maps are
        /// compared raw and by position, including entries that licensing currently hides. The
        /// colour maps are compared after GetAllColorsToDisplay filtering, so a colouring that does
        /// not currently apply is ignored rather than counted as a difference.
        /// </summary>
        public bool IsEquivalent(DiagramDisplayOptions ddo)
        {
            if (ddo == null)
                return false;
            if (object.ReferenceEquals(ddo, this))
                return true;

            if (this.ActionColorStyle != ddo.ActionColorStyle)
                return false;
            if (this.ShowActivitiesState != ddo.ShowActivitiesState)
                return false;
            if (this.RiskAssessmentsOnConsequencesDisplayMode != ddo.RiskAssessmentsOnConsequencesDisplayMode)
                return false;
            if (this.ShowEmptyRiskAssessmentsOnCons != ddo.ShowEmptyRiskAssessmentsOnCons)
                return false;
            if (this.RiskAssessmentsOnHazardDisplayMode != ddo.RiskAssessmentsOnHazardDisplayMode)
                return false;
            if (this.ShowEmptyRiskAssessmentsOnHaz != ddo.ShowEmptyRiskAssessmentsOnHaz)
                return false;
            if (this.ShowHazardRiskAssessmentsOnTopEvent != ddo.ShowHazardRiskAssessmentsOnTopEvent)
                return false;
            if (this.ShowActionState != ddo.ShowActionState)
                return false;
            if (this.HazardCodeDisplayOption != ddo.HazardCodeDisplayOption)
                return false;
            if (this.BowTieGroupNameDisplayOption != ddo.BowTieGroupNameDisplayOption)
                return false;
            if (this.ShapeSizingMode != ddo.ShapeSizingMode)
                return false;

            if (this.BowTieAlignment != ddo.BowTieAlignment)
                return false;
            if (this.CompactDiagram != ddo.CompactDiagram)
                return false;
            if (this.ColorLegendScale != ddo.ColorLegendScale)
                return false;

            if (this.DefaultFont != ddo.DefaultFont)
                return false;
            if (this.DefaultExtraInfoFont != ddo.DefaultExtraInfoFont)
                return false;

            if (this.ColorizeExtraInfo != ddo.ColorizeExtraInfo)
                return false;

            if (this.DiagramLineThickness != ddo.DiagramLineThickness)
                return false;
            
            if (this.DrawBowTieEdgesAsBeziers != ddo.DrawBowTieEdgesAsBeziers)
                return false;
            
            if (this.ExtraInfoColorLocation != ddo.ExtraInfoColorLocation)
                return false;

            if (this.BscatCausationDescriptionDisplayMode != ddo.BscatCausationDescriptionDisplayMode)
                return false;

            if (this.ShowDirectEquivalentItems != ddo.ShowDirectEquivalentItems)
                return false;

            if (this.ShowBacklinkedEquivalentItems != ddo.ShowBacklinkedEquivalentItems)
                return false;

            if (this.BarrierWidth != ddo.BarrierWidth)
                return false;
            if (this.BowTieEventWidth != ddo.BowTieEventWidth)
                return false;
            if (this.TopEventDiameter != ddo.TopEventDiameter)
                return false;
            if (this.TopEventToHazardDistance != ddo.TopEventToHazardDistance)
                return false;
            if (this.TopEventToShapeDistance != ddo.TopEventToShapeDistance)
                return false;
            if (this.HorizShapeSpacing != ddo.HorizShapeSpacing)
                return false;
            if (this.VerticalShapeSpacing != ddo.VerticalShapeSpacing)
                return false;
            if (this.IncidentShapeWidth != ddo.IncidentShapeWidth)
                return false;
            if (this.TimelineShapeWidth != ddo.TimelineShapeWidth)
                return false;
            if (this.AddDropShadows != ddo.AddDropShadows)
                return false;
            if (this.WashOutAmount != ddo.WashOutAmount)
                return false;
            if (this.HideBarrierExtraInfoUnderEF != ddo.HideBarrierExtraInfoUnderEF)
                return false;

            if (this.VisualBarrierGrouping != ddo.VisualBarrierGrouping)
                return false;
            if (this.VisualBarrierGroupingLongTextFormat != ddo.VisualBarrierGroupingLongTextFormat)
                return false;
            if (this.VisualBarrierGroupingColorizeMainShape != ddo.VisualBarrierGroupingColorizeMainShape)
                return false;
            if (this.VisualBarrierGroupingShowControlCount != ddo.VisualBarrierGroupingShowControlCount)
                return false;
            if (this.VisualBarrierGroupingColorizeMemberBackground != ddo.VisualBarrierGroupingColorizeMemberBackground)
                return false;
            if (this.VisualBarrierGroupingShowAggregateExtraInfo != ddo.VisualBarrierGroupingShowAggregateExtraInfo)
                return false;
            if (this.VisualBarrierGroupingBackgroundTransparency != ddo.VisualBarrierGroupingBackgroundTransparency)
                return false;
            

            // Equal counts together with every key of this map being found in the other means the
            // two key sets are identical.
            if (ddo.extraInfoForEntity.Count != this.extraInfoForEntity.Count)
                return false;

            // Lists are compared in order with StylingPropertyInfo's != operator, so the same
            // items in a different order make the options non-equivalent.
            foreach (Type tp in this.extraInfoForEntity.Keys)
            {
                if (!ddo.extraInfoForEntity.ContainsKey(tp))
                    return false;
                List<StylingPropertyInfo> li = extraInfoForEntity[tp];
                List<StylingPropertyInfo> mu = ddo.extraInfoForEntity[tp];
                if (li.Count != mu.Count)
                    return false;
                for (int i = 0; i < li.Count; i++)
                {
                    if (li[i] != mu[i])
                        return false;
                }
            }

            Dictionary<Type, StylingPropertyInfo> ddoColorInfoForEntity = ddo.GetAllColorsToDisplay();
            // From here on this local shadows the field of the same name, so the loop below reads
            // the filtered copy rather than the raw map.
            Dictionary<Type, StylingPropertyInfo> colorInfoForEntity = this.GetAllColorsToDisplay();
            if (ddoColorInfoForEntity.Count != colorInfoForEntity.Count)
                return false;

            foreach (Type tp in colorInfoForEntity.Keys)
            {
                if (!ddoColorInfoForEntity.ContainsKey(tp))
                    return false;
                if (colorInfoForEntity[tp] != ddoColorInfoForEntity[tp])
                    return false;
            }

            return true;
        }
         
        /// <summary>
        /// Makes this instance hold the template's values. It first clears its own maps, then
        /// copies the template's raw map entries, including ones that do not currently apply, and
        /// then the scalar options, all through the normal setters with events suspended. At most
        /// one Changed event fires at the end. A null template throws as soon as its maps are read.
        /// </summary>
        public void CopyValuesFrom(DiagramDisplayOptions template)
        {
            try
            {
                this.SuspendChangedEvent();

                List<Type> keys = new List<Type>();

                foreach (Type tp in this.extraInfoForEntity.Keys)
                    keys.Add(tp);

                // Keys were copied to a list first because each call removes an entry from the
                // dictionary being listed.
                foreach (Type tp in keys)           
                    this.SetExtraInformationToDisplay(tp, null);

                foreach (Type tp in template.extraInfoForEntity.Keys)
                {
                    // The template's list is copied so the two instances never share a list
                    // object; SetExtraInformationToDisplay copies it once more.
                    List<StylingPropertyInfo> newItems = new List<StylingPropertyInfo>();
                    foreach (StylingPropertyInfo each in template.extraInfoForEntity[tp])
                        newItems.Add(each);
                    SetExtraInformationToDisplay(tp, newItems);
                }

                keys = new List<Type>();

                foreach (Type tp in this.colorInfoForEntity.Keys)
                    keys.Add(tp);

                foreach (Type tp in keys)
                    this.SetColorToDisplay(tp, StylingPropertyInfo.Empty);

                // Template entries are never Empty, because SetColorToDisplayCore removes a key
                // instead of storing Empty, so each entry is added here.
                foreach (Type tp in template.colorInfoForEntity.Keys)
                    this.SetColorToDisplay(tp, template.colorInfoForEntity[tp]);

                ActionColorStyle = template.ActionColorStyle;
                ShowActivitiesState = template.ShowActivitiesState;
                RiskAssessmentsOnConsequencesDisplayMode = template.RiskAssessmentsOnConsequencesDisplayMode;
                ShowEmptyRiskAssessmentsOnCons = template.ShowEmptyRiskAssessmentsOnCons;
                RiskAssessmentsOnHazardDisplayMode = template.RiskAssessmentsOnHazardDisplayMode;
                ShowEmptyRiskAssessmentsOnHaz = template.ShowEmptyRiskAssessmentsOnHaz;
                ShowHazardRiskAssessmentsOnTopEvent = template.ShowHazardRiskAssessmentsOnTopEvent;
                ShowActionState = template.ShowActionState;
                HazardCodeDisplayOption = template.HazardCodeDisplayOption;
                BowTieGroupNameDisplayOption = template.BowTieGroupNameDisplayOption;
                ShapeSizingMode = template.ShapeSizingMode;
                CompactDiagram = template.CompactDiagram;
                this.BowTieAlignment = template.BowTieAlignment;
                ColorLegendScale = template.ColorLegendScale;
                // The FontAndColor value is copied, but the BowTieFont reference inside it is then
                // shared by both instances.
                DefaultFont = template.DefaultFont;
                DefaultExtraInfoFont = template.DefaultExtraInfoFont;
                ColorizeExtraInfo = template.ColorizeExtraInfo;
                DiagramLineThickness = template.DiagramLineThickness;
                DrawBowTieEdgesAsBeziers = template.DrawBowTieEdgesAsBeziers;
                ExtraInfoColorLocation = template.ExtraInfoColorLocation;
                BscatCausationDescriptionDisplayMode = template.BscatCausationDescriptionDisplayMode;
                ShowDirectEquivalentItems = template.ShowDirectEquivalentItems;
                ShowBacklinkedEquivalentItems = template.ShowBacklinkedEquivalentItems;
                BarrierWidth = template.BarrierWidth;
                BowTieEventWidth = template.BowTieEventWidth;
                TopEventDiameter = template.TopEventDiameter;
                TopEventToHazardDistance = template.TopEventToHazardDistance;
                TopEventToShapeDistance = template.TopEventToShapeDistance;
                HorizShapeSpacing = template.HorizShapeSpacing;
                VerticalShapeSpacing = template.VerticalShapeSpacing;
                IncidentShapeWidth = template.IncidentShapeWidth;
                TimelineShapeWidth = template.TimelineShapeWidth;
                AddDropShadows = template.AddDropShadows;
                WashOutAmount = template.WashOutAmount;
                HideBarrierExtraInfoUnderEF = template.HideBarrierExtraInfoUnderEF;
                VisualBarrierGrouping = template.VisualBarrierGrouping;
                VisualBarrierGroupingLongTextFormat = template.VisualBarrierGroupingLongTextFormat;
                VisualBarrierGroupingColorizeMainShape = template.VisualBarrierGroupingColorizeMainShape;
                VisualBarrierGroupingShowControlCount = template.VisualBarrierGroupingShowControlCount;
                VisualBarrierGroupingColorizeMemberBackground = template.VisualBarrierGroupingColorizeMemberBackground;
                VisualBarrierGroupingShowAggregateExtraInfo = template.VisualBarrierGroupingShowAggregateExtraInfo;
                VisualBarrierGroupingBackgroundTransparency = template.VisualBarrierGroupingBackgroundTransparency;
            }
            finally
            {
                this.CanResumeChangedEvent();
            }
        }

        #region Read/Write To XML Support
        /// <summary>
        /// Writes the extra-info and colour maps first and then the scalars in a fixed order that
        /// ReadFromXml follows element by element. Adding a value means writing it here and reading
        /// it at the same position there, behind a FileVersion check so older files still load.
        /// Enum values are written by member name through ToString.
        /// </summary>
        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("DiagramDisplayOptions");

            WriteToXmlExtraInfo(writer);
            WriteToXmlColorization(writer);

            writer.WriteValue("ActionColorStyle", this.ActionColorStyle.ToString());
            writer.WriteValue("ShowActivitiesState", this.ShowActivitiesState.ToString());
            writer.WriteValue("RiskAssessmentsOnConsequencesDisplayMode", this.RiskAssessmentsOnConsequencesDisplayMode.ToString());
            writer.WriteValue("ShowEmptyRiskAssessmentsOnCons", this.ShowEmptyRiskAssessmentsOnCons);
            writer.WriteValue("RiskAssessmentsOnHazardDisplayMode", this.RiskAssessmentsOnHazardDisplayMode.ToString());
            writer.WriteValue("ShowEmptyRiskAssessmentsOnHaz", this.ShowEmptyRiskAssessmentsOnHaz);
            writer.WriteValue("ShowHazardRiskAssessmentsOnTopEvent", this.ShowHazardRiskAssessmentsOnTopEvent);
            writer.WriteValue("ShowActionState", this.ShowActionState.ToString());
            
            writer.WriteValue("HazardCodeDisplayOption", this.HazardCodeDisplayOption.ToString());
            // The element name for BowTieGroupNameDisplayOption is LocationNameDisplayOption, and
            // ReadFromXml reads it under that name.
            writer.WriteValue("LocationNameDisplayOption", this.BowTieGroupNameDisplayOption.ToString());
            writer.WriteValue("ShapeSizingMode", this.ShapeSizingMode.ToString());

            writer.WriteValue("CompactDiagram", _compactDiagram);

            writer.WriteValue("BowTieAlignment", this.BowTieAlignment.ToString());
            writer.WriteValue("ColorLegendScale", this.ColorLegendScale);

            writer.WriteValue("ColorizeExtraInfo", this.ColorizeExtraInfo.ToString());

            writer.WriteValue("DiagramLineThickness", this.DiagramLineThickness);

            writer.WriteValue("BscatCausationDescriptionDisplayMode", this.BscatCausationDescriptionDisplayMode.ToString());

            writer.WriteValue("ShowDirectEquivalentItems", this.ShowDirectEquivalentItems);
            writer.WriteValue("ShowBacklinkedEquivalentItems", this.ShowBacklinkedEquivalentItems);
            
            // Each font is written inside its own "fc" element by FontAndColor.SaveToXml, between
            // the equivalent-item flags and ExtraInfoColorLocation.
            this.DefaultFont.SaveToXml(writer);
            this.DefaultExtraInfoFont.SaveToXml(writer);
            
            writer.WriteValue("ExtraInfoColorLocation", this.ExtraInfoColorLocation.ToString());

            writer.WriteValue("BarrierWidth", this.BarrierWidth);
            writer.WriteValue("BowTieEventWidth", this.BowTieEventWidth);
            writer.WriteValue("TopEventDiameter", this.TopEventDiameter);
            writer.WriteValue("TopEventToHazardDistance", this.TopEventToHazardDistance);
            writer.WriteValue("TopEventToShapeDistance", this.TopEventToShapeDistance);
            writer.WriteValue("HorizShapeSpacing", this.HorizShapeSpacing);
            writer.WriteValue("VerticalShapeSpacing", this.VerticalShapeSpacing);
            writer.WriteValue("IncidentShapeWidth", this.IncidentShapeWidth);
            writer.WriteValue("TimelineShapeWidth", this.TimelineShapeWidth);
            writer.WriteValue("AddDropShadows", this.AddDropShadows);
            writer.WriteValue("WashOutAmount", this.WashOutAmount);
            writer.WriteValue("HideBarrierExtraInfoUnderEF", this.HideBarrierExtraInfoUnderEF);
            writer.WriteValue("VisualBarrierGrouping", this.VisualBarrierGrouping.ToString());
            writer.WriteValue("VisualBarrierGroupingLongTextFormat", this.VisualBarrierGroupingLongTextFormat);
            writer.WriteValue("VisualBarrierGroupingColorizeMainShape", this.VisualBarrierGroupingColorizeMainShape);
            writer.WriteValue("VisualBarrierGroupingShowControlCount", this.VisualBarrierGroupingShowControlCount);
            writer.WriteValue("VisualBarrierGroupingColorizeMemberBackground", this.VisualBarrierGroupingColorizeMemberBackground);
            writer.WriteValue("VisualBarrierGroupingShowAggregateExtraInfo", this.VisualBarrierGroupingShowAggregateExtraInfo);
            writer.WriteValue("VisualBarrierGroupingBackgroundTransparency", this.VisualBarrierGroupingBackgroundTransparency);

            // Written last, matching its position as the last version-gated read in ReadFromXml.
            writer.WriteValue("DrawBowTieEdgesAsBeziers", this.DrawBowTieEdgesAsBeziers);

            writer.EndElement();
        }

        /// <summary>
        /// Restores the values written by WriteToXml through the property setters, so dimensions
        /// are clamped again and, because events are not suspended here, Changed can fire once for
        /// each value that changes. Values gated by reader.fileVersion are read only from files at
        /// or above that version; for older files those properties keep whatever they held before
        /// the call. Enum.Parse is called case-sensitively and throws ArgumentException for an
        /// unknown member name, which aborts the read.
        /// </summary>
        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("DiagramDisplayOptions");

            // The maps are read before the scalars because WriteToXml writes them first.
            ReadFromXmlExtraInfo(reader);
            ReadFromXmlColorization(reader);

            this.ActionColorStyle = (ActionColorStyleEnum)Enum.Parse(typeof(ActionColorStyleEnum), reader.ReadStringElement("ActionColorStyle"), false);
            this.ShowActivitiesState = (ShowActivitiesStateEnum)Enum.Parse(typeof(ShowActivitiesStateEnum), reader.ReadStringElement("ShowActivitiesState"), false);
            // A Flags value such as Initial | Residual is written by ToString as "Initial,
            // Residual", and Enum.Parse reads that text back to 3.
            this.RiskAssessmentsOnConsequencesDisplayMode = (RiskAssessmentsDisplayModeEnum)Enum.Parse(typeof(RiskAssessmentsDisplayModeEnum), reader.ReadStringElement("RiskAssessmentsOnConsequencesDisplayMode"), false);
            this.ShowEmptyRiskAssessmentsOnCons = reader.ReadBoolElement("ShowEmptyRiskAssessmentsOnCons");
            this.RiskAssessmentsOnHazardDisplayMode = (RiskAssessmentsDisplayModeEnum)Enum.Parse(typeof(RiskAssessmentsDisplayModeEnum), reader.ReadStringElement("RiskAssessmentsOnHazardDisplayMode"), false);
            this.ShowEmptyRiskAssessmentsOnHaz = reader.ReadBoolElement("ShowEmptyRiskAssessmentsOnHaz");
            this.ShowHazardRiskAssessmentsOnTopEvent = reader.ReadBoolElement("ShowHazardRiskAssessmentsOnTopEvent");
            this.ShowActionState = (ShowActionStateEnum)Enum.Parse(typeof(ShowActionStateEnum), reader.ReadStringElement("ShowActionState"), false);

            this.HazardCodeDisplayOption = (HazardCodeDisplayOptionEnum)Enum.Parse(typeof(HazardCodeDisplayOptionEnum), reader.ReadStringElement("HazardCodeDisplayOption"), false);
            this.BowTieGroupNameDisplayOption = (LocationNameDisplayOptionEnum)Enum.Parse(typeof(LocationNameDisplayOptionEnum), reader.ReadStringElement("LocationNameDisplayOption"), false);
            this.ShapeSizingMode = (ShapeSizingModeEnum)Enum.Parse(typeof(ShapeSizingModeEnum), reader.ReadStringElement("ShapeSizingMode"), false);

            this.CompactDiagram = reader.ReadBoolElement("CompactDiagram");

            this.BowTieAlignment = (BowTieAlignmentEnum)Enum.Parse(typeof(BowTieAlignmentEnum), reader.ReadStringElement("BowTieAlignment"), false);
            this.ColorLegendScale = reader.ReadIntElement("ColorLegendScale");

            this.ColorizeExtraInfo = (ColorizeExtraInfoModeEnum)Enum.Parse(typeof(ColorizeExtraInfoModeEnum), reader.ReadStringElement("ColorizeExtraInfo"), false);

            this.DiagramLineThickness = reader.ReadIntElement("DiagramLineThickness");

            // For files older than FileVersion.BscatCausationDescriptionAdded nothing is read for
            // this value, so it keeps its previous value, which is Below after SetDefaults.
            if (reader.fileVersion >= FileVersion.BscatCausationDescriptionAdded)
                this.BscatCausationDescriptionDisplayMode = (BscatCausationDescriptionDisplayModeEnum)Enum.Parse(typeof(BscatCausationDescriptionDisplayModeEnum), reader.ReadStringElement("BscatCausationDescriptionDisplayMode"), false);

            if (reader.fileVersion >= FileVersion.EquivalentItemsAdded)
            {
                this.ShowDirectEquivalentItems = reader.ReadBoolElement("ShowDirectEquivalentItems");
                this.ShowBacklinkedEquivalentItems = reader.ReadBoolElement("ShowBacklinkedEquivalentItems");
            }

            // The font is loaded into a local and then assigned, because DefaultFont returns a
            // copy of the struct; loading through the property would fill a temporary copy and
            // throw it away.
            FontAndColor defaultFont = new FontAndColor();
            defaultFont.LoadFromXml(reader);
            this.DefaultFont = defaultFont;

            FontAndColor defaultExtraInfoFont = new FontAndColor();
            defaultExtraInfoFont.LoadFromXml(reader);
            this.DefaultExtraInfoFont = defaultExtraInfoFont;

            if (reader.fileVersion >= FileVersion.ExtraInfoColorLocationAdded)
                this.ExtraInfoColorLocation = (ExtraInfoColorLocationEnum)Enum.Parse(typeof(ExtraInfoColorLocationEnum), reader.ReadStringElement("ExtraInfoColorLocation"), false);

            // The shape dimensions, AddDropShadows and WashOutAmount are read together, and only
            // from files at or above FileVersion.ShapeDimensionsAdded.
            if (reader.fileVersion >= FileVersion.ShapeDimensionsAdded)
            {
                this.BarrierWidth = reader.ReadIntElement("BarrierWidth");
                this.BowTieEventWidth = reader.ReadIntElement("BowTieEventWidth");
                this.TopEventDiameter = reader.ReadIntElement("TopEventDiameter");
                this.TopEventToHazardDistance = reader.ReadIntElement("TopEventToHazardDistance");
                this.TopEventToShapeDistance = reader.ReadIntElement("TopEventToShapeDistance");
                this.HorizShapeSpacing = reader.ReadIntElement("HorizShapeSpacing");
                this.VerticalShapeSpacing = reader.ReadIntElement("VerticalShapeSpacing");
                this.IncidentShapeWidth = reader.ReadIntElement("IncidentShapeWidth");
                this.TimelineShapeWidth = reader.ReadIntElement("TimelineShapeWidth");
                this.AddDropShadows = reader.ReadBoolElement("AddDropShadows");
                this.WashOutAmount = reader.ReadIntElement("WashOutAmount");
            }

            // The grouping settings and HideBarrierExtraInfoUnderEF are read as one block in the
            // same order WriteToXml writes them.
            if (reader.fileVersion >= FileVersion.VisualBarrierGroupingAdded)
            {
                this.HideBarrierExtraInfoUnderEF = reader.ReadBoolElement("HideBarrierExtraInfoUnderEF");
                this.VisualBarrierGrouping = (VisualBarrierGroupingMode)Enum.Parse(typeof(VisualBarrierGroupingMode), reader.ReadStringElement("VisualBarrierGrouping"), false);
                this.VisualBarrierGroupingLongTextFormat = reader.ReadBoolElement("VisualBarrierGroupingLongTextFormat");
                this.VisualBarrierGroupingColorizeMainShape = reader.ReadBoolElement("VisualBarrierGroupingColorizeMainShape");
                this.VisualBarrierGroupingShowControlCount = reader.ReadBoolElement("VisualBarrierGroupingShowControlCount");
                this.VisualBarrierGroupingColorizeMemberBackground = reader.ReadBoolElement("VisualBarrierGroupingColorizeMemberBackground");
                this.VisualBarrierGroupingShowAggregateExtraInfo = reader.ReadBoolElement("VisualBarrierGroupingShowAggregateExtraInfo");
                this.VisualBarrierGroupingBackgroundTransparency = reader.ReadIntElement("VisualBarrierGroupingBackgroundTransparency");
            }

            // DrawBowTieEdgesAsBeziers is gated by FileVersion.LongDescriptionAdded.
            if (reader.fileVersion >= FileVersion.LongDescriptionAdded)
            {
                this.DrawBowTieEdgesAsBeziers = reader.ReadBoolElement("DrawBowTieEdgesAsBeziers");
            }

            reader.EndElement();
        }

        /// <summary>
        /// Writes a count and then one entry per type, but only for colourings that currently apply
        /// (GetColorToDisplay is not Empty), so stored entries that do not apply are left out of
        /// the file. Each type is written by its short Name, which ReadFromXmlColorization resolves
        /// back through PropertyMetadataCache.GetEntityType.
        /// </summary>
        private void WriteToXmlColorization(BowTieXmlWriter writer)
        {
            writer.BeginElement("Colorization");

            Dictionary<Type, StylingPropertyInfo> keysAndValues = new Dictionary<Type, StylingPropertyInfo>();

            foreach (Type key in this.colorInfoForEntity.Keys)
            {
                StylingPropertyInfo pinfo = this.GetColorToDisplay(key);
                if (pinfo != StylingPropertyInfo.Empty)
                {
                    keysAndValues.Add(key, pinfo);
                }
            }

            // The count comes from the filtered map so that it matches the number of entry
            // elements written below.
            int linkCount = keysAndValues.Count;

            writer.WriteValue("count", linkCount);

            foreach (Type type in keysAndValues.Keys)
            {
                writer.BeginElement("entry");
                writer.WriteValue("type", type.Name);

                keysAndValues[type].WriteToXml(writer);

                writer.EndElement();
            }

            writer.EndElement();
        }

        /// <summary>
        /// Reads count entries and consumes each one in full even when it is discarded, so the
        /// reader stays positioned at the next entry. An entry is kept only if its type name
        /// resolves and it was valid as read. PropertyLookUp and Calculated entries must also still
        /// match a property of that type by name and property type; other kinds are kept as read.
        /// Kept entries go through SetColorToDisplay and may raise Changed.
        /// </summary>
        private void ReadFromXmlColorization(XmlCaseReader reader)
        {
            reader.BeginElement("Colorization");

            int linkCount = reader.ReadIntElement("count");
            for (int i = 0; i < linkCount; ++i)
            {
                reader.BeginElement("entry");

                string typeName = reader.ReadStringElement("type");
                StylingPropertyInfo pinfo = new StylingPropertyInfo();
                pinfo.ReadFromXml(reader);

                Type type = PropertyMetadataCache.GetEntityType(typeName);
                if (type != null && pinfo.IsValid)
                {
                    //### we need to check if the referred properties are available
                    if (pinfo.IsValid && pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
                    {
                        // The entry counts as invalid until a searchable property with the same
                        // name and type is found, so a lookup whose property was renamed or
                        // retyped is dropped without a message.
                        pinfo.IsValid = false;
                        PropertyInfo[] infos = PropertyMetadataCache.GetSearchableProperties(type);
                        foreach (PropertyInfo info in infos)
                        {
                            if (info.Name == pinfo.PropertyName &&
                                info.PropertyType == pinfo.PropertyItemType)
                            {
                                pinfo.IsValid = true;
                                break;
                            }
                        }
                    }
                    if (pinfo.IsValid && pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Calculated)
                    {
                        // Calculated properties are checked against the licence-filtered list, so
                        // a colouring whose licence the case file lacks is not restored.
                        pinfo.IsValid = false;
                        PropertyInfo[] infos = GetAllAttributeAndCalculatedPropertiesForItemsUsedInXMLFile(type);
                        foreach (PropertyInfo info in infos)
                        {
                            if (info.Name == pinfo.PropertyName &&
                                info.PropertyType == pinfo.PropertyItemType)
                            {
                                pinfo.IsValid = true;
                                break;
                            }
                        }
                    }

                    // SetColorToDisplay still checks the type and throws for a resolved type that
                    // is neither a GraphableEntity subclass nor BowTieSystem.
                    if (pinfo.IsValid)
                        this.SetColorToDisplay(type, pinfo);
                }
                else
                {
                    // Reached only when the type name does not resolve or the entry was already
                    // invalid as read, and written only in debug builds; entries rejected by the
                    // property checks above are dropped without this message.
                    Debug.WriteLine("Skipping DDO read " + typeName +"."+pinfo.PropertyName+" - not valid");
                }
                reader.EndElement();
            }

            reader.EndElement();
        }

        /// <summary>
        /// Unlike the colourisation, entries are collected with licensedOnly false, so lookups and
        /// linked collections with an unlicensed item type are still saved; only UserDataKey
        /// entries whose key is gone are left out. Types whose filtered list is empty are not
        /// written.
        /// </summary>
        private void WriteToXmlExtraInfo(BowTieXmlWriter writer)
        {
            Dictionary<Type, StylingPropertyInfo[]> keysAndValues = new Dictionary<Type, StylingPropertyInfo[]>();

            foreach (Type key in this.extraInfoForEntity.Keys)
            {
                StylingPropertyInfo[] pinfos
                    = this.GetExtraInformationToDisplay(key, false);
                if (pinfos.Length != 0)
                {
                    keysAndValues.Add(key, pinfos);
                }
            }

            // The entries are collected before the element is opened, so the outer count written
            // next equals the number of entry elements.
            writer.BeginElement("ExtraInfo");

            int linkCount = keysAndValues.Count;

            writer.WriteValue("count", linkCount);

            foreach (Type type in keysAndValues.Keys)
            {
                writer.BeginElement("entry");
                writer.WriteValue("type", type.Name);

                // Each entry carries its own inner count, which ReadFromXmlExtraInfo uses to know
                // how many property infos to consume.
                int count = keysAndValues[type].Length;

                writer.WriteValue("count", count);

                foreach (StylingPropertyInfo pinfo in keysAndValues[type])
                    pinfo.WriteToXml(writer);

                writer.EndElement();
            }

            writer.EndElement();
        }

        /// <summary>
        /// Reads each entry's property infos even when its type name no longer resolves, so the
        /// stream stays aligned. Simple and PropertyLookUp entries must match a searchable property
        /// by name and type, and Calculated ones a licensed attribute or calculated property.
        /// LinkedChildCollection ones must match a linked property by name and collection item
        /// type. Custom and UserDataKey entries are kept as read.
        /// </summary>
        private void ReadFromXmlExtraInfo(XmlCaseReader reader)
        {
            reader.BeginElement("ExtraInfo");

            int linkCount = reader.ReadIntElement("count");
            for (int i = 0; i < linkCount; ++i)
            {
                reader.BeginElement("entry");

                string typeName = reader.ReadStringElement("type");
                List<StylingPropertyInfo> pinfos = new List<StylingPropertyInfo>();

                int pinfoCount = reader.ReadIntElement("count");

                Type type = PropertyMetadataCache.GetEntityType(typeName);
                // When the type does not resolve these arrays stay empty, so every checked kind
                // fails and is dropped while the loop still consumes its data.
                PropertyInfo[] infos = new PropertyInfo[] { };
                PropertyInfo[] infos2 = new PropertyInfo[] { };
                PropertyInfo[] pilink = new PropertyInfo[] { };
                CollectionTypeAttribute[] oneToManyAttributeInfos = new CollectionTypeAttribute[] { };
                if (type != null)
                {
                    infos = PropertyMetadataCache.GetSearchableProperties(type);
                    infos2 = GetAllAttributeAndCalculatedPropertiesForItemsUsedInXMLFile(type);

                    // pilink and oneToManyAttributeInfos are parallel arrays: the attribute at
                    // index k describes the collection property at index k.
                    PropertyMetadataCache.GetLinkedProperties(type, out pilink, out oneToManyAttributeInfos);
                }

                for (int j = 0; j < pinfoCount; j++)
                {
                    StylingPropertyInfo pinfo = new StylingPropertyInfo();
                    pinfo.ReadFromXml(reader);
                    //### we need to check if the referred properties are available
                    if (pinfo.IsValid &&
                        (pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Simple ||
                        pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp))
                    {
                        pinfo.IsValid = false;
                        foreach (PropertyInfo info in infos)
                        {
                            if (info.Name == pinfo.PropertyName &&
                                info.PropertyType == pinfo.PropertyItemType)
                            {
                                pinfo.IsValid = true;
                                break;
                            }
                        }
                    }
                    // This is an if/else-if pair. A Calculated entry is checked against infos2 and
                    // a LinkedChildCollection entry against the linked properties, while Simple or
                    // PropertyLookUp entries that passed the first check fall through both
                    // unchanged.
                    if (pinfo.IsValid &&
                        pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Calculated)
                    {
                        pinfo.IsValid = false;
                        foreach (PropertyInfo info in infos2)
                        {
                            if (info.Name == pinfo.PropertyName &&
                                info.PropertyType == pinfo.PropertyItemType)
                            {
                                pinfo.IsValid = true;
                                break;
                            }
                        }
                    }
                    else if (pinfo.IsValid &&
                        pinfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                    {
                        pinfo.IsValid = false;
                        for (int k = 0; k < pilink.Length; k++)
                        {
                            PropertyInfo info = pilink[k];
                            CollectionTypeAttribute oc = oneToManyAttributeInfos[k];
                            if (info.Name == pinfo.PropertyName &&
                                oc.ItemType == pinfo.PropertyItemType)
                            {
                                pinfo.IsValid = true;
                                break;
                            }
                        }
                    }
                    if (pinfo.IsValid)
                        pinfos.Add(pinfo);
                }

                // Set even when every info was rejected, in which case the empty list removes any
                // entry the type already had; unresolved types are skipped.
                if (type != null)
                    this.SetExtraInformationToDisplay(type, pinfos);

                reader.EndElement();
            }

            reader.EndElement();
        }

        /// <summary>
        /// Lists the properties carrying a PropertyInfoAttribute in
        /// PropertyMetadataCache.GetLicenseAttributes that the current licence allows. A property
        /// with no licence enums is always included, and one with enums only when
        /// IsCheckLicenseEnum accepts at least one of them for the owning case file.
        /// ExcludeFromExtraInfo and SupportsColoring are not consulted, so this checks that a saved
        /// property exists rather than whether it may be offered.
        /// </summary>
        private PropertyInfo[] GetAllAttributeAndCalculatedPropertiesForItemsUsedInXMLFile(Type type)
        {
            List<PropertyInfo> li = new List<PropertyInfo>();

            OrderedDictionary<PropertyInfo, Attribute> dc = PropertyMetadataCache.GetLicenseAttributes(type);

            foreach (PropertyInfo pi in dc.Keys)
            {
                // The cast expects every attribute in this dictionary to be a
                // PropertyInfoAttribute.
                PropertyInfoAttribute attr = (PropertyInfoAttribute)dc[pi];
                if (attr.LicenseInfo.Any())
                {
                    if (!attr.LicenseInfo.Any(licenseEnum => BowTieCaseFile.IsCheckLicenseEnum(OwningCaseFile, licenseEnum)))
                        continue;
                }
                li.Add(pi);
            }

            return li.ToArray();
        }

        #endregion Read/Write To XML Support

        #region ICloneable Members

        /// <summary>
        /// The copy is built for the same case file, so it starts from SetDefaults and then takes
        /// this instance's values; it has its own Changed event, so no handlers are carried over.
        /// </summary>
        public object Clone()
        {
            DiagramDisplayOptions dup = new DiagramDisplayOptions(owningCaseFile);
            dup.CopyValuesFrom(this);
            return dup;
        }

        #endregion ICloneable Members

        /// <summary>
        /// Compares only the A, R, G and B channels. System.Drawing.Color's own equality also
        /// compares whether a colour is named, so Color.Red and Color.FromArgb(255, 255, 0, 0)
        /// differ under == but are equal here.
        /// </summary>
        private static bool ColorsEqual(Color left, Color right)
        {
            if (left.R != right.R)
                return false;
            if (left.G != right.G)
                return false;
            if (left.B != right.B)
                return false;
            if (left.A != right.A)
                return false;
            return true;
        }

        #region Available properties

        /// <summary>
        /// Strict subclasses of GraphableEntity among all entity types the metadata cache knows,
        /// keeping only licensed ones; GraphableEntity itself is never included.
        /// </summary>
        public Type[] GetAllLicensedGraphableTypes()
        {
            List<Type> result = new List<Type>();

            foreach (Type tp in PropertyMetadataCache.AllEntityTypes)
            {
                if (tp.IsSubclassOf(typeof(GraphableEntity)) && owningCaseFile.IsLicensedType(tp))
                    result.Add(tp);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Builds the list of extra-info choices for a type in this order: searchable properties
        /// (entity-valued ones as PropertyLookUp, supported scalar types as Simple), licensed
        /// calculated properties, a Custom Performances entry for BowTieControl, linked child
        /// collections, then one UserDataKey entry per user-data definition. At each stage
        /// properties marked ExcludeFromExtraInfo, or needing a licence the case file lacks, are
        /// skipped.
        /// </summary>
        public List<StylingPropertyInfo> GetAllPossibleExtraInfoPropertiesForType(Type type)
        {
            List<StylingPropertyInfo> li = new List<StylingPropertyInfo>();

            string codePropertyName, namePropertyName, descriptionPropertyName;
            Entity.GetCodeNameAndDescrPropertyNames(type, out codePropertyName, out namePropertyName, out descriptionPropertyName);

            OrderedDictionary<PropertyInfo, Attribute> searchable = PropertyMetadataCache.GetSearchableAttributes(type);
            foreach (PropertyInfo pi in searchable.Keys)
            {
                SearchableAttribute attr = (SearchableAttribute)searchable[pi];
                if (attr.ExcludeFromExtraInfo)
                    continue;

                if (attr.LicenseInfo.Length != 0 &&
                    !attr.LicenseInfo.Any(licenseEnum => BowTieCaseFile.IsCheckLicenseEnum(owningCaseFile, licenseEnum)))
                    continue;

                // For hazards the choices depend on whether the case file has a Server value: with
                // one, the three sign-off properties are hidden; without one, UnplacedBarriers is
                // hidden.
                if (type == typeof(Hazard))
                {
                    if (!string.IsNullOrEmpty(owningCaseFile.Server))
                    {
                        if (pi.Name == "SignOffAuthorized" || pi.Name == "SignOffDate" || pi.Name == "SignOffComment")
                            continue;
                    }
                    else
                    {
                        if (pi.Name == "UnplacedBarriers")
                            continue;
                    }
                }

                // A searchable property whose type derives from Entity but is unlicensed falls
                // through to the simple-type test and is offered only if its type appears in
                // SupportedSimpleTypes.
                if (pi.PropertyType.IsSubclassOf(typeof(Entity)) && owningCaseFile.IsLicensedType(pi.PropertyType))
                    li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.PropertyLookUp, pi.PropertyType, StylingPropertyInfo.FormatEnum.None));
                else if (Array.IndexOf(StylingPropertyInfo.SupportedSimpleTypes, pi.PropertyType) >= 0)
                    li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.Simple, pi.PropertyType, StylingPropertyInfo.FormatEnum.None));
            }

            OrderedDictionary<PropertyInfo, Attribute> calculated = PropertyMetadataCache.GetLicenseAttributes(type);
            foreach (PropertyInfo pi in calculated.Keys)
            {
                PropertyInfoAttribute attr = (PropertyInfoAttribute)calculated[pi];
                if (attr.ExcludeFromExtraInfo)
                    continue;

                if (attr.LicenseInfo.Length != 0 &&
                    !attr.LicenseInfo.Any(licenseEnum => BowTieCaseFile.IsCheckLicenseEnum(owningCaseFile, licenseEnum)))
                    continue;

                // Calculated entries are offered here without the SupportsColoring test, which
                // only the colouring list applies.
                li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.Calculated, pi.PropertyType, StylingPropertyInfo.FormatEnum.None));
            }

            if (type == typeof(BowTieControl))
            {
                li.Add(new StylingPropertyInfo("Performances", StylingPropertyInfo.PropertyKindEnum.Custom, typeof(string), StylingPropertyInfo.FormatEnum.None));
            }

            PropertyInfo[] pilink;
            CollectionTypeAttribute[] collectionAttributes;
            PropertyMetadataCache.GetLinkedProperties(type, out pilink, out collectionAttributes);
            for (int i = 0; i < pilink.Length; i++)
            {
                PropertyInfo pi = pilink[i];
                CollectionTypeAttribute oc = collectionAttributes[i];
                if (oc.ExcludeFromExtraInfo)
                    continue;

                // A collection whose item type is the owning type itself is not offered, nor is
                // one whose item type is unlicensed.
                if (oc.ItemType != type && owningCaseFile.IsLicensedType(oc.ItemType))
                    li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection, oc.ItemType, StylingPropertyInfo.FormatEnum.None));
            }

            BowTieCaseFile.UserDataDefinition[] definitions = owningCaseFile.GetUserDataDefinitions(type);
            foreach (BowTieCaseFile.UserDataDefinition each in definitions)
            {
                // User-data entries carry a null PropertyItemType, which is why the licence filter
                // in GetAllExtraInfoToDisplay lets them through.
                li.Add(new StylingPropertyInfo(each.KeyName, StylingPropertyInfo.PropertyKindEnum.UserDataKey, null, StylingPropertyInfo.FormatEnum.None));
            }

            return li;
        }

        /// <summary>
        /// Lists the colouring choices for a type, starting with Empty so "no colouring" is always
        /// the first option. Lookups must be licensed and implement IHasColors, and calculated
        /// properties must be marked SupportsColoring. BowTieControl also gets a SoobCategory
        /// lookup when that type is licensed, and IncidentControl gets Appearance, the one Simple
        /// choice IsPropertyKindValid accepts. Every user-data key is added at the end.
        /// </summary>
        public List<StylingPropertyInfo> GetAllPossibleColorizingPropertiesForType(Type graphableType)
        {
            List<StylingPropertyInfo> li = new List<StylingPropertyInfo>();
            li.Add(StylingPropertyInfo.Empty);

            OrderedDictionary<PropertyInfo, Attribute> searchable = PropertyMetadataCache.GetSearchableAttributes(graphableType);
            foreach (PropertyInfo pi in searchable.Keys)
            {
                SearchableAttribute attr = (SearchableAttribute)searchable[pi];
                if (attr.ExcludeFromExtraInfo)
                    continue;

                if (attr.LicenseInfo.Length != 0 &&
                    !attr.LicenseInfo.Any(licenseEnum => BowTieCaseFile.IsCheckLicenseEnum(owningCaseFile, licenseEnum)))
                    continue;

                // Only lookup properties whose type is licensed and can supply colours through
                // IHasColors are offered; searchable scalar properties never become colouring
                // choices here.
                if (owningCaseFile.IsLicensedType(pi.PropertyType) && typeof(IHasColors).IsAssignableFrom(pi.PropertyType))
                    li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.PropertyLookUp, pi.PropertyType, StylingPropertyInfo.FormatEnum.None));
            }

            OrderedDictionary<PropertyInfo, Attribute> calculated = PropertyMetadataCache.GetLicenseAttributes(graphableType);
            foreach (PropertyInfo pi in calculated.Keys)
            {
                PropertyInfoAttribute attr = (PropertyInfoAttribute)calculated[pi];
                if (attr.ExcludeFromExtraInfo)
                    continue;

                if (!attr.SupportsColoring)
                    continue;

                if (attr.LicenseInfo.Length != 0 &&
                    !attr.LicenseInfo.Any(licenseEnum => BowTieCaseFile.IsCheckLicenseEnum(owningCaseFile, licenseEnum)))
                    continue;

                li.Add(new StylingPropertyInfo(pi.Name, StylingPropertyInfo.PropertyKindEnum.Calculated, pi.PropertyType, StylingPropertyInfo.FormatEnum.None));
            }

            // The entry is named after the SoobCategory type itself rather than after a property
            // found by reflection.
            if (graphableType == typeof(BowTieControl) && OwningCaseFile.IsLicensedType(typeof(SoobCategory)))
                li.Add(new StylingPropertyInfo(typeof(SoobCategory).Name, StylingPropertyInfo.PropertyKindEnum.PropertyLookUp, typeof(SoobCategory), StylingPropertyInfo.FormatEnum.None));

            if (graphableType == typeof(Incidents.IncidentControl))
                li.Add(new StylingPropertyInfo("Appearance", StylingPropertyInfo.PropertyKindEnum.Simple, typeof(Incidents.IncidentControl.Appearances), StylingPropertyInfo.FormatEnum.None));

            BowTieCaseFile.UserDataDefinition[] definitions = owningCaseFile.GetUserDataDefinitions(graphableType);
            foreach (BowTieCaseFile.UserDataDefinition each in definitions)
            {
                string keyName = each.KeyName;
                li.Add(new StylingPropertyInfo(keyName, StylingPropertyInfo.PropertyKindEnum.UserDataKey, null, StylingPropertyInfo.FormatEnum.None));
            }

            return li;
        }

        /// <summary>
        /// Returns entity types that implement IHasColors, optionally only the licensed ones, in
        /// the order PropertyMetadataCache.AllEntityTypes yields them.
        /// </summary>
        public List<Type> GetAllColorizedLookupTableEntryTypes(bool onlyLicensedTypes)
        {
            List<Type> result = new List<Type>();

            foreach (Type tp in PropertyMetadataCache.AllEntityTypes)
            {
                if (onlyLicensedTypes && !owningCaseFile.IsLicensedType(tp))
                    continue;

                if (typeof(IHasColors).IsAssignableFrom(tp))
                    result.Add(tp);
            }

            return result;
        }

        /// <summary>
        /// Returns the label for a property and passes back through cat the category that
        /// TryGetPropertyDescription reports. cat stays 0 for collection and user-data kinds and
        /// when no description is found, and in that case the raw property name is used as the
        /// label. PropertyKindEnum.None reaches the default case and throws.
        /// </summary>
        public string GetPropertyDisplayName(Type entityType, StylingPropertyInfo pInfo, out int cat)
        {
            cat = 0;
            string result;

            switch (pInfo.PropertyKind)
            {
                case StylingPropertyInfo.PropertyKindEnum.Simple:
                case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                case StylingPropertyInfo.PropertyKindEnum.Calculated:
                case StylingPropertyInfo.PropertyKindEnum.Custom:
                    {
                        TypeDescription typeDescription = OwningCaseFile.GetTypeDescriptionObject(entityType);
                        string propertyDescription;
                        if (typeDescription.TryGetPropertyDescription(pInfo.PropertyName, out propertyDescription, out cat))
                            result = propertyDescription;
                        else
                            result = pInfo.PropertyName;
                    }
                    break;

                case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                    result = OwningCaseFile.GetPluralTypeDescription(pInfo.PropertyItemType);
                    break;

                case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                    result = OwningCaseFile.GetUserDataDisplayNameFor(entityType, pInfo.PropertyName);
                    break;

                default:
                    throw new ApplicationException(string.Format("PropertyKind {0} not supported", pInfo.PropertyKind));
            }

            return result;
        }

        /// <summary>
        /// Reads the value a StylingPropertyInfo refers to from one entity: reflected kinds by name
        /// through Entity.GetProperty, user-data keys through the entity's UserData indexer; None
        /// throws ApplicationException.
        /// </summary>
        public object GetPropertyValue(Entity et, StylingPropertyInfo pInfo)
        {
            switch (pInfo.PropertyKind)
            {
                case StylingPropertyInfo.PropertyKindEnum.Simple:
                case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                case StylingPropertyInfo.PropertyKindEnum.Calculated:
                case StylingPropertyInfo.PropertyKindEnum.Custom:
                    return et.GetProperty(pInfo.PropertyName);

                case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                    return et.UserData[pInfo.PropertyName];

                default:
                    throw new ApplicationException(string.Format("PropertyKind {0} not supported", pInfo.PropertyKind));
            }
        }

        #endregion Available properties

        #endregion Methods.

        /// <summary>
        /// Each member is a distinct bit, so Initial and Residual can be combined, and Off (0) is
        /// the empty combination.
        /// </summary>
        [Flags]
        public enum RiskAssessmentsDisplayModeEnum
        {
            Off = 0,
            Initial = 1,
            Residual = 2
        }

        /// <summary>
        /// Persisted by member name, so reordering members leaves saved files readable, but
        /// renaming one makes Enum.Parse fail on files that hold the old name.
        /// </summary>
        public enum ActionColorStyleEnum
        {
            Default,
            Priority,
            Category,
            Overdue,
            Completeness
        }


        public enum ShowActivitiesStateEnum
        {
            None,
            All
        }

        /// <summary>
        /// Set once by the constructor; every licence, user-data and display-name lookup in this
        /// class goes through it.
        /// </summary>
        private BowTieCaseFile owningCaseFile;

        public enum ShowActionStateEnum
        {
            None,
            Uncompleted,
            Overdue,
            All
        }

        public enum HazardCodeDisplayOptionEnum
        {
            Hide,
            ShowOnHazardShape,
            ShowOnEventShape
        }

        public enum LocationNameDisplayOptionEnum
        {
            Hide,
            ShowOnHazardShape,
            ShowOnEventShape 
        }

        public enum ShapeSizingModeEnum
        {
            Dynamic,
            Fixed,
            FixedNoExtraInfo
        }

        public enum BscatCausationDescriptionDisplayModeEnum
        {
            Off,
            Above,
            Below,
            HideCategories
        }

        public enum BowTieAlignmentEnum
        {
            Default,

            /// <summary>
            /// All threats and cons are aligned; if there is one threat but 3 cons, 
            /// ther will be 3 threat lines going into the event
            /// </summary>
            JustifyThreatsAndConsequences
        }

        public enum VisualBarrierGroupingMode
        {
            Off,
            Code,
            Name,
            Family,
            Category,
            Type,
            Effectiveness,
            Accountable,
            BrfCode,
            Criticality
        }

        /// <summary>
        /// Without initialisers both modes hold the enum's zero member, Off, until SetDefaults
        /// assigns Residual to consequences and Off to hazards.
        /// </summary>
        DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum _RAOnConDisplayMode;
        DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum _RAOnHazDisplayMode;
        bool _showHazardRiskAssessmentOnTopEvent = false;

        DiagramDisplayOptions.ActionColorStyleEnum _actionColorStyle = ActionColorStyleEnum.Default;
        /// <summary>
        /// Backs ShowActivitiesState.
        /// </summary>
        DiagramDisplayOptions.ShowActivitiesStateEnum _showARBTasksState;
        DiagramDisplayOptions.ShowActionStateEnum _showActionState;
        DiagramDisplayOptions.HazardCodeDisplayOptionEnum _hazardCodeDisplayOption;
        DiagramDisplayOptions.LocationNameDisplayOptionEnum _BowTieGroupNameDisplayOption;
        DiagramDisplayOptions.ShapeSizingModeEnum _shapeSizingMode;

        BscatCausationDescriptionDisplayModeEnum _BscatCausationDescriptionDisplayMode;

        BowTieAlignmentEnum _BowTieAlignment = BowTieAlignmentEnum.Default;

        /// <summary>
        /// Together with suspendChangedEventHadRequest, this holds the batch state shared by
        /// SuspendChangedEvent, NotifyChanged and CanResumeChangedEvent.
        /// </summary>
        private bool suspendChangedEvent = false;

        private bool suspendChangedEventHadRequest = false;

        #region Private Fields.

        /// <summary>
        /// For each entity type, the ordered list of properties chosen as extra-info text. Entries
        /// change only through SetExtraInformationToDisplayCore, which never stores an empty list;
        /// readers filter entries by licence and user-data keys rather than deleting ones that stop
        /// applying.
        /// </summary>
        private Dictionary<Type, List<StylingPropertyInfo>> extraInfoForEntity =
            new Dictionary<Type, List<StylingPropertyInfo>>();

        /// <summary>
        /// For each graphable entity type or BowTieSystem, the property that drives the shape's
        /// colour. Empty is never stored, and an entry that stops applying stays here and is
        /// filtered out by GetColorToDisplay and GetAllColorsToDisplay.
        /// </summary>
        private Dictionary<Type, StylingPropertyInfo> colorInfoForEntity =
            new Dictionary<Type, StylingPropertyInfo>();
        #endregion Private Fields.

        /// <summary>
        /// A font and colour pair compared by colour channels and font string; as a struct, reading
        /// it from a property always yields a copy.
        /// </summary>
        public struct FontAndColor
        {
            /// <summary>
            /// Built in the static constructor with a null font and Color.Empty.
            /// </summary>
            public static readonly FontAndColor Empty;

            static FontAndColor()
            {
                Empty = new FontAndColor
                {
                    Font = null,
                    Color = Color.Empty
                };
            }

            public FontAndColor(BowTieFont font, Color color)
            {
                this.font = font;
                this.color = color;
            }
            public Color Color
            {
                get { return color; }
                set { color = value; }
            }

            public BowTieFont Font
            {
                get { return font; }
                set { font = value; }
            }

            private Color color;

            private BowTieFont font;

            /// <summary>
            /// Requires the exact FontAndColor type, then compares colours with ColorsEqual and
            /// fonts by FontString using ordinal string comparison. Two null fonts count as equal,
            /// while one null and one non-null font count as unequal; font objects are never
            /// compared by reference.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                if (obj.GetType() != typeof(FontAndColor))
                    return false;
                FontAndColor ft = (FontAndColor)obj;
                if (!ColorsEqual(ft.Color, Color))
                    return false;
                if (ft.Font == null && this.font != null)
                    return false;
                if (ft.Font != null && this.font == null)
                    return false;
                if (ft.Font != null && this.font != null)
                {
                    if (!string.Equals(ft.Font.FontString, this.Font.FontString))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Both operators go through Equals, so == and != follow the same colour-channel and
            /// font-string rules that IsEquivalent and the font setters rely on.
            /// </summary>
            public static bool operator ==(FontAndColor left, FontAndColor right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(FontAndColor left, FontAndColor right)
            {
                return !(left == right);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Writes an "fc" element holding Font and then Color; LoadFromXml reads the same two
            /// in the same order.
            /// </summary>
            internal void SaveToXml(BowTieXmlWriter writer)
            {
                writer.BeginElement("fc");

                writer.WriteValue("Font", this.Font);
                writer.WriteValue("Color", this.Color);

                writer.EndElement();
            }

            /// <summary>
            /// Changes this struct value in place, so it must be called on a variable, as
            /// ReadFromXml does, and not on a value returned from a property.
            /// </summary>
            internal void LoadFromXml(XmlCaseReader reader)
            {
                reader.BeginElement("fc");

                this.Font = reader.ReadFontElement("Font");
                this.Color = reader.ReadColorElement("Color");

                reader.EndElement();
            }
        }
    }
}
