/*
 * Declares state for one part of the BowTieCaseFile partial class and has no methods, so it shows
 * no call order. The fields hold one "current" reference per entity type, one container per entity
 * type, eight risk matrix slots, delegate fields for many kinds of notification, the file path,
 * title and license, a per-object read-only map, a free-form extra data dictionary and three
 * readonly settings objects. Reference fields with no initializer start as null, so any of these
 * is null until something assigns it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using Northwoods.Go;
using Newtonsoft.Json;
using SpreadsheetGear;
using Tordaza;
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Lopa;

namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
    {
        /// <summary>
        /// Each of these fields holds at most one instance of its own type. With no initializer it
        /// stays null until assigned, so a reader must allow for null before dereferencing it.
        /// </summary>
        private ActionCategory currentActionCategory;
        private ActivityCategory currentActivityCategory;
        private ActivityType currentActivityType;
        private SystemCategory currentSystemCategory;
        private SystemType currentSystemType;
        private BrfCode currentBrfCode;
        private ControlType currentControlType;
        private ControlCategory currentControlCategory;
        private Criticality currentCriticality;
        private Effectiveness currentEffectiveness;
        private HazardCategory currentHazardCategory;
        private HazardBuildPhase currentHazardBuildPhase;
        private JobTitle currentJobTitle;
        private OperationCategory currentOperationCategory;
        private Priority currentPriority;
        private SoobCategory currentSoobCategory;
        private TaskFrequency currentTaskFrequency;
        private OperationType currentOperationType;
        private OrgUnitType currentOrgUnitType;
        private OrgUnit currentOrgUnit;
        private PlotPlan currentPlotPlan;
        private ThreatCategory currentThreatCategory;
        private ThreatType currentThreatType;
        private ConsequenceCategory currentConsequenceCategory;
        private ConsequenceType currentConsequenceType;
        private EscalationFactorCategory currentEscalationFactorCategory;
        private EscalationFactorType currentEscalationFactorType;
        private HazardType currentHazardType;
        private Hazard currentHazard;
        private BowTieControl currentBowTieControl;
        /// <summary>
        /// The full namespace here names the same types as the short form, since a using directive
        /// for Tordaza.BowTieXP.Data.Incidents is already in scope.
        /// </summary>
        private Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent currentBaseIncidentEvent;
        private Tordaza.BowTieXP.Data.Incidents.TimelineActor currentTimelineActor;
        private Tordaza.BowTieXP.Data.Incidents.TimelineLocation currentTimelineLocation;
        private Tordaza.BowTieXP.Data.Incidents.TimelineCategory currentTimelineCategory;
        private Tordaza.BowTieXP.Data.Incidents.TimelineConfidenceLevel currentTimelineConfidenceLevel;
        private Tordaza.BowTieXP.Data.Incidents.RcaEventCategory currentRcaEventCategory;
        private Tordaza.BowTieXP.Data.Incidents.IncidentType currentIncidentType;
        private Tordaza.BowTieXP.Data.Incidents.IncidentCategory currentIncidentCategory;
        private Tordaza.BowTieXP.Data.Incidents.IncidentTier currentIncidentTier;
        private Tordaza.BowTieXP.Data.Incidents.IncidentDiagram currentIncidentDiagram;
        /// <summary>
        /// The survey-related current selections follow the same pattern as the ones above: one
        /// nullable reference per type.
        /// </summary>
        private SurveyType currentSurveyType;
        private Question currentQuestion;
        private MaturityLevel currentMaturityLevel;
        /// <summary>
        /// Unlike its neighbours, this field is internal, not private, so any code in the same
        /// assembly can read or replace this CaseFileSnapshot.
        /// </summary>
        internal CaseFileSnapshot TypeIndex;
        /// <summary>
        /// Holds one container field per entity type. None is created here, so each stays null
        /// until assigned.
        /// </summary>
        private ActionCategoryContainer actionCategories;
        private ActivityCategoryContainer activityCategories;
        private ActivityTypeContainer activityTypes;
        private SystemCategoryContainer systemCategories;
        private SystemTypeContainer systemTypes;
        private BrfCodeContainer brfCodes;
        private HazardCategoryContainer hazardCategories;
        private HazardBuildPhaseContainer hazardBuildPhases;
        private HazardTypeContainer hazardTypes;
        private PriorityContainer priorities;
        private TaskFrequencyContainer taskFrequencies;
        private EffectivenessContainer effectivenessRatings;
        private CriticalityContainer criticalities;
        private ControlTypeContainer controlTypes;
        private ControlCategoryContainer controlCategories;
        private SoobCategoryContainer soobCategories;
        private OperationCategoryContainer operationCategories;
        private JobTitleContainer jobTitles;
        private OperationTypeContainer operationTypes;
        private PlotPlanContainer plotPlans;
        private OrgUnitTypeContainer orgUnitTypes;
        /// <summary>
        /// Holds the OrgUnitContainer. Its name breaks the lower-camel pattern of the other
        /// containers, so searches by the usual naming will miss it.
        /// </summary>
        private OrgUnitContainer OrgUnits2;
        private ThreatCategoryContainer threatCategories;
        private ThreatTypeContainer threatTypes;
        private ConsequenceCategoryContainer consequenceCategories;
        private ConsequenceTypeContainer consequenceTypes;
        private EscalationFactorCategoryContainer escalationFactorCategories;
        private EscalationFactorTypeContainer escalationFactorTypes;
        private Tordaza.BowTieXP.Data.Incidents.IncidentContainer incidents;
        /// <summary>
        /// Holds the cause containers, grouped into three families (Bscat, Bfa and Tripod) with
        /// three levels each, for nine fields in all. Code that handles one level of one family has
        /// to name that field directly.
        /// </summary>
        private Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel1CauseContainer bscatLevel1Causes;
        private Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel2CauseContainer bscatLevel2Causes;
        private Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel3CauseContainer bscatLevel3Causes;
        private Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel1CauseContainer bfaLevel1Causes;
        private Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel2CauseContainer bfaLevel2Causes;
        private Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel3CauseContainer bfaLevel3Causes;
        private Tordaza.BowTieXP.Data.Incidents.Tripod.TripodLevel1CauseContainer tripodLevel1Causes;
        private Tordaza.BowTieXP.Data.Incidents.Tripod.TripodLevel2CauseContainer tripodLevel2Causes;
        private Tordaza.BowTieXP.Data.Incidents.Tripod.TripodLevel3CauseContainer tripodLevel3Causes;
        private Tordaza.BowTieXP.Data.Incidents.TimelineCategoryContainer timelineCategories;
        private Tordaza.BowTieXP.Data.Incidents.TimelineConfidenceLevelContainer timelineConfidenceLevels;
        private Tordaza.BowTieXP.Data.Incidents.RcaEventCategoryContainer rcaEventCategories;
        private Tordaza.BowTieXP.Data.Incidents.IncidentTypeContainer incidentTypes;
        private Tordaza.BowTieXP.Data.Incidents.IncidentCategoryContainer incidentCategories;
        private Tordaza.BowTieXP.Data.Incidents.IncidentTierContainer incidentTiers;
        private CompetencyContainer competencies;
        private BowTieSystemGroupContainer bowTieSystemGroups;
        private UserSystemContainer userSystems;
        private ComplianceFrameworkContainer complianceFrameworks;
        private OperationalRiskFactorContainer operationalRiskFactors;
        private OperationContainer operations;
        private ManagementSystemContainer managementSystems;
        private DocumentLinkGroupContainer documentLinkGroups;
        private LookupTableContainer lookupTables;
        private BowTieGroupContainer bowTieGroups;
        private CaseFileContainer caseFiles;
        private OperationsAndRisksContainer operationsAndRisks;
        private IncidentLookupContainer incidentLookups;
        private SoobMatrixContainer soobMatrices;
        private SurveyTypeContainer surveyTypes;
        private AuditContainer audits;
        private WikiGroupContainer wikiGroups;
        /// <summary>
        /// Holds eight separate RiskMatrixData slots, named by ordinal from primary to octonary.
        /// They are distinct fields, not an array, so choosing one by number needs an explicit
        /// mapping from 1 to 8 onto these names.
        /// </summary>
        private RiskMatrixData riskMatrixPrimary;
        private RiskMatrixData riskMatrixSecondary;
        private RiskMatrixData riskMatrixTertiary;
        private RiskMatrixData riskMatrixQuaternary;
        private RiskMatrixData riskMatrixQuinary;
        private RiskMatrixData riskMatrixSenary;
        private RiskMatrixData riskMatrixSeptenary;
        private RiskMatrixData riskMatrixOctonary;
        /// <summary>
        /// DebuggerBrowsable with Never hides the field from debugger variable windows. It has no
        /// effect at run time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DiagramDisplayOptions currentDiagramDisplayOptions;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<DiagramDisplayOptionsProfile> diagramDisplayOptionsProfiles;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler diagramDisplayOptionsChangedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TreeViewFilter treeViewFilter;
        /// <summary>
        /// Unlike the filter and the profile collection beside it, this list is neither readonly
        /// nor hidden from the debugger, so the whole list can be replaced after construction.
        /// </summary>
        private List<TreeViewFilterProfile> treeViewFilterProfiles;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TreeViewFilterProfileCollection treeViewFilterProfileCollection;
        private List<TreeViewToolTipItem> treeViewToolTipItems;
        /// <summary>
        /// Typed as a UserDataTracker and left null until assigned, like the other reference
        /// fields.
        /// </summary>
        private UserDataTracker typeDescriptionStore;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeysModifiedEventHandler userDataKeysModifiedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeysDefaultSettingsModifiedEventHandler userDataKeysDefaultsModifiedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeysModifiedEventHandler userDataKeysChangedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeyRenameEventHandler userDataKeyRenamedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeyRenameEventHandler userDataKeyRenameCompletedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserDataKeysReorderedEventHandler userDataKeysReorderedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler treeViewRefreshedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string filePath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string caseFileTitle;
        /// <summary>
        /// Uses the nested BowTieCaseFile.LicenseEnum. As an enum field it defaults to the value 0,
        /// whether or not a named member has that value.
        /// </summary>
        private BowTieCaseFile.LicenseEnum license;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler graphableEntitiesExpandCollapsed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityAddedEventHandler entityAdded;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityInsertedEventHandler entityInserted;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityDeletedEventHandler entityDeleted;
        /// <summary>
        /// Shares the EntityDeletedEventHandler type with entityDeleted, so one handler method can
        /// be attached to either field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityDeletedEventHandler entityRemovedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler entityRegisteredHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BackLinksReplacedEventHandler backLinksReplacedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BackLinksChangedEventHandler backLinksChangedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyBacklinksChangedEventHandler propertyBacklinksChangedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CollectionReorderedEventHandler collectionReorderedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RiskMatrixDataChangedHandler riskMatrixDataChangedHandler;
        /// <summary>
        /// Six plain EventHandler fields cover the load, save, clear, import, export and reload
        /// notifications. Each can be attached and invoked on its own.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataLoadedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataSavedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataClearedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataImportedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataExportedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler dataReloadedHandler;
        /// <summary>
        /// Only this field in the group uses the EntityRegisterRebuiltHandler delegate type. The
        /// others nearby are plain EventHandler fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EntityRegisterRebuiltHandler entityRegisterRebuiltHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler registerChangedHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler validationChangedHandler;
        /// <summary>
        /// Maps each ICanSetReadOnly object to one bool, so an object has at most one entry.
        /// Calling Add twice with the same key throws, while the indexer overwrites the value. Keys
        /// are matched by the implementer's Equals and GetHashCode, or by reference when those are
        /// not overridden.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<ICanSetReadOnly, bool> readOnlyStates;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler readOnlyChangedHandler;
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison and cannot be null.
        /// Values are typed as object and may be null, so a reader must cast and check them.
        /// </summary>
        private Dictionary<string, object> extraData;
        /// <summary>
        /// Readonly and fully qualified, like the other settings objects, so only a constructor can
        /// assign this LopaConfig.
        /// </summary>
        private readonly Tordaza.BowTieXP.Data.Lopa.LopaConfig lopaConfig;
    }
}
