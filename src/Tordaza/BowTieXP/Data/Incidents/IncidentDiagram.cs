using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// One analysis diagram of an incident (XmlCaseReader.diagram holds the one being read). Its
    /// methodology decides which of its lists are used: events, connectors and barriers for the
    /// barrier-based methods (BSCAT, BFA, Tripod, with the Tripod failure nodes), RCA events and
    /// connectors for the root-cause methods, and columns, actors and locations for a timeline.
    /// </summary>
    [TypeDescription("Incident Diagram", "Incident Diagrams", "Inc. diag.")]
    public partial class IncidentDiagram : Entity
    {
        public enum MethodologyTypes
        {
            Tripod,
            Bscat,
            Bfa,
            Timeline,
            TopSetRca,
            Rca,
        }

        public enum DiagramStatuses
        {
            WorkingDraft,
            Draft,
            Completed,
        }

        private string name = "";
        private string description = "";
        private MethodologyTypes methodologyType = MethodologyTypes.Bscat;
        private DiagramStatuses diagramStatus = DiagramStatuses.WorkingDraft;
        private bool useTopologicalLayout = true;
        private bool showZones;
        private bool showConnectorLabels;

        private readonly EntityList<BbmEvent> bbmEvents;
        private readonly EntityList<BbmEdge> bbmEdges;
        private readonly EntityList<IncidentControl> incidentControls;
        private readonly EntityList<RcaEvent> rcaEvents;
        private readonly EntityList<RcaEdge> rcaEdges;
        private readonly EntityList<TimelineColumn> timelineColumns;
        private readonly EntityList<TimelineActor> timelineActors;
        private readonly EntityList<TimelineLocation> timelineLocations;
        private readonly EntityList<ActiveFailure> activeFailures;
        private readonly EntityList<Precondition> preconditions;
        private readonly EntityList<LatentFailure> latentFailures;

        /// <summary>
        /// Raised by SwimlaneChanged when the layout of the diagram changed, unless events are
        /// suppressed.
        /// </summary>
        public event EventHandler LayoutChanged;

        public IncidentDiagram(BowTieCaseFile owner)
            : base(owner)
        {
            bbmEvents = new EntityList<BbmEvent>(this, true);
            bbmEdges = new EntityList<BbmEdge>(this, true);
            incidentControls = new EntityList<IncidentControl>(this, true);
            rcaEvents = new EntityList<RcaEvent>(this, true);
            rcaEdges = new EntityList<RcaEdge>(this, true);
            timelineColumns = new EntityList<TimelineColumn>(this, true);
            timelineActors = new EntityList<TimelineActor>(this, true);
            timelineLocations = new EntityList<TimelineLocation>(this, true);
            activeFailures = new EntityList<ActiveFailure>(this, true);
            preconditions = new EntityList<Precondition>(this, true);
            latentFailures = new EntityList<LatentFailure>(this, true);
        }

        #region Properties

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return name; }
            set { EnsureWritable(); name = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value; }
        }

        [PropertyDescription("Methodology", PropertyCategory.None)]
        public MethodologyTypes MethodologyType
        {
            get { return methodologyType; }
            set { EnsureWritable(); methodologyType = value; }
        }

        [PropertyDescription("Status", PropertyCategory.None)]
        public DiagramStatuses DiagramStatus
        {
            get { return diagramStatus; }
            set { EnsureWritable(); diagramStatus = value; }
        }

        [PropertyDescription("Final", PropertyCategory.None)]
        public string CompletedStatusDescription
        {
            get { return GetPropertyDescription("CompletedStatusDescription"); }
        }

        [PropertyDescription("Working draft", PropertyCategory.None)]
        public string WorkingDraftStatusDescription
        {
            get { return GetPropertyDescription("WorkingDraftStatusDescription"); }
        }

        /// <summary>
        /// True: events are placed on a grid of columns and rows (TopologicalX/Y); false: at free
        /// positions (PositionX/Y).
        /// </summary>
        public bool UseTopologicalLayout
        {
            get { return useTopologicalLayout; }
            set { useTopologicalLayout = value; }
        }

        public bool ShowZones
        {
            get { return showZones; }
            set { showZones = value; }
        }

        public bool ShowConnectorLabels
        {
            get { return showConnectorLabels; }
            set { showConnectorLabels = value; }
        }

        /// <summary>
        /// While set (e.g. during a load), LayoutChanged is not raised.
        /// </summary>
        public bool SuppressEvents { get; set; }

        /// <summary>
        /// The incident the diagram belongs to, or null.
        /// </summary>
        public Incident Incident
        {
            get { return Parent as Incident; }
        }

        public bool IsBarrierBasedMethodology
        {
            get
            {
                return methodologyType == MethodologyTypes.Bscat || methodologyType == MethodologyTypes.Bfa
                    || methodologyType == MethodologyTypes.Tripod;
            }
        }

        /// <summary>
        /// True when the case file's licence covers the diagram's methodology.
        /// </summary>
        public bool IsMethodologyLicensed
        {
            get { return BowTieCaseFile.IsCheckLicenseEnum(OwningBowTieCaseFile, GetMethodologyLicense(methodologyType)); }
        }

        private static BowTieCaseFile.LicenseEnum GetMethodologyLicense(MethodologyTypes type)
        {
            switch (type)
            {
                case MethodologyTypes.Tripod: return BowTieCaseFile.LicenseEnum.Tripod;
                case MethodologyTypes.Bscat: return BowTieCaseFile.LicenseEnum.Bscat;
                case MethodologyTypes.Bfa: return BowTieCaseFile.LicenseEnum.Bfa;
                case MethodologyTypes.TopSetRca: return BowTieCaseFile.LicenseEnum.TopSetRca;
                case MethodologyTypes.Rca: return BowTieCaseFile.LicenseEnum.Rca;
                default: return BowTieCaseFile.LicenseEnum.IncidentXP;
            }
        }

        public string FriendlyMethodologyType
        {
            get { return GetMethodologyText(methodologyType); }
        }

        /// <summary>
        /// The name of a methodology as shown to the user.
        /// </summary>
        public static string GetMethodologyText(MethodologyTypes type)
        {
            switch (type)
            {
                case MethodologyTypes.Tripod: return "Tripod Beta";
                case MethodologyTypes.Bscat: return "BSCAT";
                case MethodologyTypes.Bfa: return "BFA";
                case MethodologyTypes.Timeline: return "Timeline";
                case MethodologyTypes.TopSetRca: return "TOP-SET RCA";
                default: return "RCA";
            }
        }

        #endregion

        #region Lists

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BbmEvent))]
        public EntityList<BbmEvent> BbmEvents { get { return bbmEvents; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BbmEdge))]
        public EntityList<BbmEdge> BbmEdges { get { return bbmEdges; } }

        /// <summary>
        /// Barriers of the diagram that are not (yet) placed on a connector.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(IncidentControl))]
        public EntityList<IncidentControl> IncidentControls { get { return incidentControls; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(RcaEvent))]
        public EntityList<RcaEvent> RcaEvents { get { return rcaEvents; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(RcaEdge))]
        public EntityList<RcaEdge> RcaEdges { get { return rcaEdges; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineColumn))]
        public EntityList<TimelineColumn> TimelineColumns { get { return timelineColumns; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineActor))]
        public EntityList<TimelineActor> TimelineActors { get { return timelineActors; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineLocation))]
        public EntityList<TimelineLocation> TimelineLocations { get { return timelineLocations; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ActiveFailure))]
        public EntityList<ActiveFailure> ActiveFailures { get { return activeFailures; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Precondition))]
        public EntityList<Precondition> Preconditions { get { return preconditions; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(LatentFailure))]
        public EntityList<LatentFailure> LatentFailures { get { return latentFailures; } }

        /// <summary>
        /// All events of the diagram, barrier-based ones first.
        /// </summary>
        public IEnumerable<BaseIncidentEvent> BaseIncidentEvents
        {
            get { return bbmEvents.Cast<BaseIncidentEvent>().Concat(rcaEvents.Cast<BaseIncidentEvent>()); }
        }

        /// <summary>
        /// All connectors of the diagram, barrier-based ones first.
        /// </summary>
        public IEnumerable<BaseIncidentEdge> BaseIncidentEdges
        {
            get { return bbmEdges.Cast<BaseIncidentEdge>().Concat(rcaEdges.Cast<BaseIncidentEdge>()); }
        }

        /// <summary>
        /// The connectors whose both ends are set.
        /// </summary>
        public IEnumerable<BaseIncidentEdge> FullyConnectedEdges
        {
            get { return BaseIncidentEdges.Where(e => e.IsFullyConnected); }
        }

        /// <summary>
        /// Adds an event to the list of its kind.
        /// </summary>
        public void Add(BaseIncidentEvent incidentEvent)
        {
            if (incidentEvent is BbmEvent)
                bbmEvents.Add((BbmEvent)incidentEvent);
            else
                rcaEvents.Add((RcaEvent)incidentEvent);
        }

        /// <summary>
        /// Adds a connector to the list of its kind.
        /// </summary>
        public void Add(BaseIncidentEdge incidentEdge)
        {
            if (incidentEdge is BbmEdge)
                bbmEdges.Add((BbmEdge)incidentEdge);
            else
                rcaEdges.Add((RcaEdge)incidentEdge);
        }

        /// <summary>
        /// Every entity the diagram owns, at any depth.
        /// </summary>
        public List<Entity> GatherChildren()
        {
            return GetAllContainedOfType<Entity>();
        }

        /// <summary>
        /// True when the diagram holds nothing yet (its methodology may still be chosen).
        /// </summary>
        public bool IsEmptyDiagram()
        {
            return bbmEvents.Count == 0 && bbmEdges.Count == 0 && incidentControls.Count == 0
                && rcaEvents.Count == 0 && rcaEdges.Count == 0
                && timelineColumns.Count == 0 && timelineActors.Count == 0 && timelineLocations.Count == 0
                && activeFailures.Count == 0 && preconditions.Count == 0 && latentFailures.Count == 0;
        }

        /// <summary>
        /// Whether items of the given type belong on a diagram of the given methodology. Bow tie
        /// items are accepted by the barrier-based methods, which turn them into events.
        /// </summary>
        public static bool IsChildTypeSupportedForCurrentMethodology(MethodologyTypes methodology, Type childType)
        {
            List<Type> supported = new List<Type>();
            switch (methodology)
            {
                case MethodologyTypes.Bscat:
                case MethodologyTypes.Bfa:
                case MethodologyTypes.Tripod:
                    supported.AddRange(new Type[] { typeof(BbmEvent), typeof(BbmEdge), typeof(IncidentControl),
                        typeof(Hazard), typeof(Threat), typeof(Consequence), typeof(EscalationFactor), typeof(BowTieControl) });
                    if (methodology == MethodologyTypes.Bscat)
                        supported.Add(typeof(BscatCausation));
                    else if (methodology == MethodologyTypes.Bfa)
                        supported.Add(typeof(BfaCausation));
                    else
                        supported.AddRange(new Type[] { typeof(ActiveFailure), typeof(Precondition), typeof(LatentFailure) });
                    break;
                case MethodologyTypes.Timeline:
                    supported.AddRange(new Type[] { typeof(TimelineColumn), typeof(TimelineActor), typeof(TimelineLocation), typeof(TimelineEvent) });
                    break;
                default:
                    supported.AddRange(new Type[] { typeof(RcaEvent), typeof(RcaEdge) });
                    break;
            }
            return supported.Any(t => t.IsAssignableFrom(childType));
        }

        #endregion

        #region Layout

        /// <summary>
        /// Tells the views that lanes or positions changed.
        /// </summary>
        public void SwimlaneChanged()
        {
            if (!SuppressEvents && LayoutChanged != null)
                LayoutChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes empty columns in a topological layout: every event, and the connectors and
        /// failures placed by column, move left as far as no event of an earlier column is
        /// passed, so no column between two used ones stays empty.
        /// </summary>
        public void ApplyMinimumDistancePossibleOverSwimlanes()
        {
            List<int> usedColumns = BaseIncidentEvents.Select(e => e.TopologicalX)
                .Concat(activeFailures.Select(e => e.TopologicalX))
                .Concat(preconditions.Select(e => e.TopologicalX))
                .Concat(latentFailures.Select(e => e.TopologicalX))
                .Distinct().OrderBy(x => x).ToList();
            foreach (GraphableEntity node in BaseIncidentEvents.Cast<GraphableEntity>().Concat(activeFailures).Concat(preconditions).Concat(latentFailures))
                node.TopologicalX = usedColumns.IndexOf(node.TopologicalX);
            SwimlaneChanged();
        }

        /// <summary>
        /// Builds timeline columns from the events of an older file that kept the time on each
        /// event: one column per distinct time (in time order), holding the events with that time.
        /// The events are moved out of the given list into their columns.
        /// </summary>
        public static List<TimelineColumn> CreateTimelineColumnsFromEvents(BowTieCaseFile caseFile, EntityList<TimelineEvent> timelineEvents)
        {
            List<TimelineColumn> columns = new List<TimelineColumn>();
            List<TimelineEvent> events = timelineEvents.ToList();
            foreach (var group in events.GroupBy(e => new { e.dateAndTime, e.qualitativeDateAndTime }).OrderBy(g => g.Key.dateAndTime))
            {
                TimelineColumn column = new TimelineColumn(caseFile);
                TimelineEvent first = group.First();
                column.DateAndTime = first.dateAndTime == DateTime.MinValue
                    ? DateTimeOffset.MinValue : new DateTimeOffset(first.dateAndTime.Ticks, TimeSpan.Zero);
                column.DateAndTimeFormat = first.dateTimeFormat;
                column.Description = first.qualitativeDateAndTime;
                foreach (TimelineEvent timelineEvent in group)
                {
                    timelineEvents.Remove(timelineEvent);
                    column.TimelineEvents.Add(timelineEvent);
                }
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Numbers the timeline categories (barrier categories of older files) that the diagram's
        /// events use, in column order: each category without a code gets the next number.
        /// </summary>
        public static void UpdateNumberingFromBarrierCategories(IncidentDiagram diagram)
        {
            int number = 1;
            foreach (TimelineCategory category in UsedTimelineCategories(diagram))
            {
                if (string.IsNullOrEmpty(category.Code))
                    category.Code = number.ToString();
                number++;
            }
        }

        /// <summary>
        /// Gives the case file's timeline categories that the diagram does not use the numbers
        /// after those of the used ones, where they have no code yet.
        /// </summary>
        public static void AddUnusedBarrierCategoriesToBarrierNumbering(IncidentDiagram diagram)
        {
            List<TimelineCategory> used = UsedTimelineCategories(diagram);
            int number = used.Count + 1;
            foreach (TimelineCategory category in diagram.OwningBowTieCaseFile.TimelineCategoryContainer.TimelineCategories)
            {
                if (used.Contains(category))
                    continue;
                if (string.IsNullOrEmpty(category.Code))
                    category.Code = number.ToString();
                number++;
            }
        }

        private static List<TimelineCategory> UsedTimelineCategories(IncidentDiagram diagram)
        {
            List<TimelineCategory> used = new List<TimelineCategory>();
            foreach (TimelineColumn column in diagram.TimelineColumns)
                foreach (TimelineEvent timelineEvent in column.TimelineEvents)
                    if (!timelineEvent.TimelineCategory.IsNullValue && !used.Contains(timelineEvent.TimelineCategory))
                        used.Add(timelineEvent.TimelineCategory);
            return used;
        }

        #endregion

        #region Analysis

        /// <summary>
        /// Per risk matrix (row), the highest risk assessment of the bow tie consequences the
        /// diagram's events stand for: [category index, x, y], -1 where there is none.
        /// </summary>
        public int[,] GetRiskAssessmentClassification()
        {
            List<IHasRiskAssessments> consequences = new List<IHasRiskAssessments>();
            foreach (BbmEvent bbmEvent in bbmEvents)
                foreach (Consequence consequence in bbmEvent.EquivalentConsequences)
                    if (!consequences.Contains(consequence))
                        consequences.Add(consequence);
            int[,] maxAssessments;
            int[,] maxResidualAssessments;
            OwningBowTieCaseFile.GetMaxRiskAssessments(consequences, out maxAssessments, out maxResidualAssessments);
            return maxAssessments;
        }

        /// <summary>
        /// For the Tripod diagrams among the given ones: per basic risk factor, the latent
        /// failures that cite it.
        /// </summary>
        public static Dictionary<BrfCode, List<Entity>> GetTripodBrfProfileCounts(List<IncidentDiagram> diagrams)
        {
            Dictionary<BrfCode, List<Entity>> profile = new Dictionary<BrfCode, List<Entity>>();
            foreach (IncidentDiagram diagram in diagrams)
            {
                if (diagram.MethodologyType != MethodologyTypes.Tripod)
                    continue;
                foreach (LatentFailure latentFailure in diagram.LatentFailures)
                {
                    if (latentFailure.BrfCode.IsNullValue)
                        continue;
                    List<Entity> list;
                    if (!profile.TryGetValue(latentFailure.BrfCode, out list))
                        profile[latentFailure.BrfCode] = list = new List<Entity>();
                    list.Add(latentFailure);
                }
            }
            return profile;
        }

        #endregion

        #region Entity

        public override string Text
        {
            get { return Name; }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.TriangleRightYellow; }
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();
            if (name == null || name.Length == 0)
                list.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return list.ToArray();
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]{
                new AbstractListViewColumn() { Text = GetPropertyDescription("Name") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("MethodologyType") }};
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem listViewItem = new AbstractListViewItem(Name);
            listViewItem.SubItems.Add(new AbstractListViewSubItem(FriendlyMethodologyType));
            listViewItem.Tag = this;
            return listViewItem;
        }

        /// <summary>
        /// Element order here must match Deserialize. Actors and locations come before the columns
        /// whose events link to them, and events before the connectors and Tripod nodes.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter w)
        {
            w.BeginElement("IncidentDiagram");
            base.Serialize(w);
            w.WriteValue("Name", Name);
            w.WriteValue("Description", Description);
            w.WriteValue("MethodologyType", MethodologyType.ToString());
            w.WriteValue("DiagramStatus", DiagramStatus.ToString());
            w.WriteValue("UseTopologicalLayout", UseTopologicalLayout);
            w.WriteValue("ShowZones", ShowZones);
            w.WriteValue("ShowConnectorLabels", ShowConnectorLabels);
            w.WriteEntityList(TimelineActors, "TimelineActors");
            w.WriteEntityList(TimelineLocations, "TimelineLocations");
            w.WriteEntityList(TimelineColumns, "TimelineColumns");
            w.WriteEntityList(BbmEvents, "BbmEvents");
            w.WriteEntityList(RcaEvents, "RcaEvents");
            w.WriteEntityList(BbmEdges, "BbmEdges");
            w.WriteEntityList(RcaEdges, "RcaEdges");
            w.WriteEntityList(IncidentControls, "IncidentControls");
            w.WriteEntityList(ActiveFailures, "ActiveFailures");
            w.WriteEntityList(Preconditions, "Preconditions");
            w.WriteEntityList(LatentFailures, "LatentFailures");
            w.EndElement();
        }

        internal override void Deserialize(XmlCaseReader r)
        {
            IncidentDiagram outer = r.diagram;
            r.diagram = this;
            r.BeginElement("IncidentDiagram");
            base.Deserialize(r);
            Name = r.ReadStringElement("Name");
            Description = r.ReadStringElement("Description");
            MethodologyType = (MethodologyTypes)Enum.Parse(typeof(MethodologyTypes), r.ReadStringElement("MethodologyType"));
            DiagramStatus = (DiagramStatuses)Enum.Parse(typeof(DiagramStatuses), r.ReadStringElement("DiagramStatus"));
            UseTopologicalLayout = r.ReadBoolElement("UseTopologicalLayout");
            ShowZones = r.ReadBoolElement("ShowZones");
            ShowConnectorLabels = r.ReadBoolElement("ShowConnectorLabels");
            r.ReadEntityList(TimelineActors, "TimelineActors");
            r.ReadEntityList(TimelineLocations, "TimelineLocations");
            r.ReadEntityList(TimelineColumns, "TimelineColumns");
            r.ReadEntityList(BbmEvents, "BbmEvents");
            r.ReadEntityList(RcaEvents, "RcaEvents");
            r.ReadEntityList(BbmEdges, "BbmEdges");
            r.ReadEntityList(RcaEdges, "RcaEdges");
            r.ReadEntityList(IncidentControls, "IncidentControls");
            r.ReadEntityList(ActiveFailures, "ActiveFailures");
            r.ReadEntityList(Preconditions, "Preconditions");
            r.ReadEntityList(LatentFailures, "LatentFailures");
            r.EndElement();
            r.diagram = outer;
        }

        #endregion
    }
}
