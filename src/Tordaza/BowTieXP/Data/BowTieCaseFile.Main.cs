using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.Lopa;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file's construction (containers and null values), its header, licence,
    /// user-data key registry and the notifications its entities send it.
    /// </summary>
    public partial class BowTieCaseFile
    {
        /// <summary>
        /// A new, empty case file: every container, the null value of every lookup type, the
        /// risk matrices, display options and filter profiles.
        /// </summary>
        public BowTieCaseFile()
        {
            TypeIndex = new CaseFileSnapshot();
            typeDescriptionStore = new UserDataTracker(this);
            userDataKeysByType = new Dictionary<Type, List<UserDataDefinition>>();
            readOnlyStates = new Dictionary<ICanSetReadOnly, bool>();
            extraData = new Dictionary<string, object>();
            ChildIndex.Rebuilt += HandleEntityRegisterRebuilt;

            actionCategories = new ActionCategoryContainer(this);
            activityCategories = new ActivityCategoryContainer(this);
            activityTypes = new ActivityTypeContainer(this);
            systemCategories = new SystemCategoryContainer(this);
            systemTypes = new SystemTypeContainer(this);
            brfCodes = new BrfCodeContainer(this);
            hazardCategories = new HazardCategoryContainer(this);
            hazardBuildPhases = new HazardBuildPhaseContainer(this);
            hazardTypes = new HazardTypeContainer(this);
            priorities = new PriorityContainer(this);
            taskFrequencies = new TaskFrequencyContainer(this);
            effectivenessRatings = new EffectivenessContainer(this);
            criticalities = new CriticalityContainer(this);
            controlTypes = new ControlTypeContainer(this);
            controlCategories = new ControlCategoryContainer(this);
            soobCategories = new SoobCategoryContainer(this);
            operationCategories = new OperationCategoryContainer(this);
            jobTitles = new JobTitleContainer(this);
            operationTypes = new OperationTypeContainer(this);
            plotPlans = new PlotPlanContainer(this);
            orgUnitTypes = new OrgUnitTypeContainer(this);
            OrgUnits2 = new OrgUnitContainer(this);
            threatCategories = new ThreatCategoryContainer(this);
            threatTypes = new ThreatTypeContainer(this);
            consequenceCategories = new ConsequenceCategoryContainer(this);
            consequenceTypes = new ConsequenceTypeContainer(this);
            escalationFactorCategories = new EscalationFactorCategoryContainer(this);
            escalationFactorTypes = new EscalationFactorTypeContainer(this);
            incidents = new IncidentContainer(this);
            bscatLevel1Causes = new BscatLevel1CauseContainer(this);
            bscatLevel2Causes = new BscatLevel2CauseContainer(this);
            bscatLevel3Causes = new BscatLevel3CauseContainer(this);
            bfaLevel1Causes = new BfaLevel1CauseContainer(this);
            bfaLevel2Causes = new BfaLevel2CauseContainer(this);
            bfaLevel3Causes = new BfaLevel3CauseContainer(this);
            tripodLevel1Causes = new TripodLevel1CauseContainer(this);
            tripodLevel2Causes = new TripodLevel2CauseContainer(this);
            tripodLevel3Causes = new TripodLevel3CauseContainer(this);
            timelineCategories = new TimelineCategoryContainer(this);
            timelineConfidenceLevels = new TimelineConfidenceLevelContainer(this);
            rcaEventCategories = new RcaEventCategoryContainer(this);
            incidentTypes = new IncidentTypeContainer(this);
            incidentCategories = new IncidentCategoryContainer(this);
            incidentTiers = new IncidentTierContainer(this);
            competencies = new CompetencyContainer(this);
            bowTieSystemGroups = new BowTieSystemGroupContainer(this);
            userSystems = new UserSystemContainer(this);
            complianceFrameworks = new ComplianceFrameworkContainer(this);
            operationalRiskFactors = new OperationalRiskFactorContainer(this);
            operations = new OperationContainer(this);
            managementSystems = new ManagementSystemContainer(this);
            documentLinkGroups = new DocumentLinkGroupContainer(this);
            lookupTables = new LookupTableContainer(this);
            bowTieGroups = new BowTieGroupContainer(this);
            caseFiles = new CaseFileContainer(this);
            operationsAndRisks = new OperationsAndRisksContainer(this);
            incidentLookups = new IncidentLookupContainer(this);
            soobMatrices = new SoobMatrixContainer(this);
            surveyTypes = new SurveyTypeContainer(this);
            audits = new AuditContainer(this);
            wikiGroups = new WikiGroupContainer(this);

            currentActionCategory = NullValue(new ActionCategory(this));
            currentActivityCategory = NullValue(new ActivityCategory(this));
            currentActivityType = NullValue(new ActivityType(this));
            currentSystemCategory = NullValue(new SystemCategory(this));
            currentSystemType = NullValue(new SystemType(this));
            currentBrfCode = NullValue(new BrfCode(this));
            currentControlType = NullValue(new ControlType(this));
            currentControlCategory = NullValue(new ControlCategory(this));
            currentCriticality = NullValue(new Criticality(this));
            currentEffectiveness = NullValue(new Effectiveness(this));
            currentHazardCategory = NullValue(new HazardCategory(this));
            currentHazardBuildPhase = NullValue(new HazardBuildPhase(this));
            currentJobTitle = NullValue(new JobTitle(this));
            currentOperationCategory = NullValue(new OperationCategory(this));
            currentPriority = NullValue(new Priority(this));
            currentSoobCategory = NullValue(new SoobCategory(this));
            currentTaskFrequency = NullValue(new TaskFrequency(this));
            currentOperationType = NullValue(new OperationType(this));
            currentOrgUnitType = NullValue(new OrgUnitType(this));
            currentOrgUnit = NullValue(new OrgUnit(this));
            currentPlotPlan = NullValue(new PlotPlan(this));
            currentThreatCategory = NullValue(new ThreatCategory(this));
            currentThreatType = NullValue(new ThreatType(this));
            currentConsequenceCategory = NullValue(new ConsequenceCategory(this));
            currentConsequenceType = NullValue(new ConsequenceType(this));
            currentEscalationFactorCategory = NullValue(new EscalationFactorCategory(this));
            currentEscalationFactorType = NullValue(new EscalationFactorType(this));
            currentHazardType = NullValue(new HazardType(this));
            currentHazard = NullValue(new Hazard(this));
            currentBowTieControl = NullValue(new BowTieControl(this));
            currentBaseIncidentEvent = NullValue(new BbmEvent(this));
            currentTimelineActor = NullValue(new TimelineActor(this));
            currentTimelineLocation = NullValue(new TimelineLocation(this));
            currentTimelineCategory = NullValue(new TimelineCategory(this));
            currentTimelineConfidenceLevel = NullValue(new TimelineConfidenceLevel(this));
            currentRcaEventCategory = NullValue(new RcaEventCategory(this));
            currentIncidentType = NullValue(new IncidentType(this));
            currentIncidentCategory = NullValue(new IncidentCategory(this));
            currentIncidentTier = NullValue(new IncidentTier(this));
            currentIncidentDiagram = NullValue(new IncidentDiagram(this));
            currentSurveyType = NullValue(new SurveyType(this));
            currentQuestion = NullValue(new Question(this));
            currentMaturityLevel = NullValue(new MaturityLevel(this));

            RiskMatrix1 = new RiskMatrixData();
            RiskMatrix2 = new RiskMatrixData();
            RiskMatrix3 = new RiskMatrixData();
            RiskMatrix4 = new RiskMatrixData();
            RiskMatrix5 = new RiskMatrixData();
            RiskMatrix6 = new RiskMatrixData();
            RiskMatrix7 = new RiskMatrixData();
            RiskMatrix8 = new RiskMatrixData();

            currentDiagramDisplayOptions = new DiagramDisplayOptions(this);
            diagramDisplayOptionsProfiles = new List<DiagramDisplayOptionsProfile>();
            CreateDefaultDisplayOptionsProfiles();
            treeViewFilter = new TreeViewFilter();
            treeViewFilterProfiles = new List<TreeViewFilterProfile>();
            treeViewFilterProfileCollection = new TreeViewFilterProfileCollection();
            CreateDefaultFilterProfile();
            treeViewToolTipItems = new List<TreeViewToolTipItem>();
            lopaConfig = new LopaConfig(this);
        }

        private T NullValue<T>(T entity) where T : Entity
        {
            entity.IsNullValue = true;
            return entity;
        }

        /// <summary>
        /// A user-data key definition as the case file stores it.
        /// </summary>
        public partial class UserDataDefinition
        {
            internal void WriteToXml(BowTieXmlWriter writer)
            {
                writer.BeginElement("UserDataDefinition");
                writer.WriteValue("KeyName", keyName);
                writer.WriteValue("DisplayName", displayName);
                writer.WriteValue("DefaultValue", DefaultValue);
                writer.WriteValue("HideFromUI", HideFromUI);
                writer.EndElement();
            }

            internal bool ReadFromXml(XmlCaseReader reader)
            {
                reader.BeginElement("UserDataDefinition");
                keyName = reader.ReadStringElement("KeyName");
                displayName = reader.ReadStringElement("DisplayName");
                DefaultValue = reader.ReadStringElement("DefaultValue");
                HideFromUI = reader.ReadBoolElement("HideFromUI");
                reader.EndElement();
                return !string.IsNullOrEmpty(keyName);
            }
        }

        private EntityRegister childIndex;

        /// <summary>
        /// Index of the case file's entities by Guid and by register key.
        /// </summary>
        internal EntityRegister ChildIndex
        {
            get
            {
                if (childIndex == null)
                    childIndex = new EntityRegister();
                return childIndex;
            }
        }

        private readonly Dictionary<Type, Entity> missingLookups = new Dictionary<Type, Entity>();

        /// <summary>
        /// Per lookup type, the placeholder that stands for a lookup value the file refers to but
        /// does not hold.
        /// </summary>
        public Dictionary<Type, Entity> MissingLookups
        {
            get { return missingLookups; }
        }

        public static EntityTypes AllEntityTypes
        {
            get { return PropertyMetadataCache.AllEntityTypes; }
        }

        #region Null values

        /// <summary>
        /// The lookup types that have a null value, in the order of the fields that hold them.
        /// </summary>
        internal static readonly Type[] AllNullValueTypes = new Type[]
        {
            typeof(ActionCategory), typeof(ActivityCategory), typeof(ActivityType), typeof(SystemCategory), typeof(SystemType),
            typeof(BrfCode), typeof(ControlType), typeof(ControlCategory), typeof(Criticality), typeof(Effectiveness),
            typeof(HazardCategory), typeof(HazardBuildPhase), typeof(JobTitle), typeof(OperationCategory), typeof(Priority),
            typeof(SoobCategory), typeof(TaskFrequency), typeof(OperationType), typeof(OrgUnitType), typeof(OrgUnit),
            typeof(PlotPlan), typeof(ThreatCategory), typeof(ThreatType), typeof(ConsequenceCategory), typeof(ConsequenceType),
            typeof(EscalationFactorCategory), typeof(EscalationFactorType), typeof(HazardType), typeof(Hazard), typeof(BowTieControl),
            typeof(BaseIncidentEvent), typeof(TimelineActor), typeof(TimelineLocation), typeof(TimelineCategory),
            typeof(TimelineConfidenceLevel), typeof(RcaEventCategory), typeof(IncidentType), typeof(IncidentCategory),
            typeof(IncidentTier), typeof(IncidentDiagram), typeof(SurveyType), typeof(Question), typeof(MaturityLevel),
        };

        public static bool HasNullValue(Type type)
        {
            return AllNullValueTypes.Any(t => t.IsAssignableFrom(type));
        }

        /// <summary>
        /// The null value of the type (or of the lookup type it derives from), or null when the
        /// type has none.
        /// </summary>
        public Entity GetNullValueForType(Type type)
        {
            Entity[] all = new Entity[]
            {
                currentActionCategory, currentActivityCategory, currentActivityType, currentSystemCategory, currentSystemType,
                currentBrfCode, currentControlType, currentControlCategory, currentCriticality, currentEffectiveness,
                currentHazardCategory, currentHazardBuildPhase, currentJobTitle, currentOperationCategory, currentPriority,
                currentSoobCategory, currentTaskFrequency, currentOperationType, currentOrgUnitType, currentOrgUnit,
                currentPlotPlan, currentThreatCategory, currentThreatType, currentConsequenceCategory, currentConsequenceType,
                currentEscalationFactorCategory, currentEscalationFactorType, currentHazardType, currentHazard, currentBowTieControl,
                currentBaseIncidentEvent, currentTimelineActor, currentTimelineLocation, currentTimelineCategory,
                currentTimelineConfidenceLevel, currentRcaEventCategory, currentIncidentType, currentIncidentCategory,
                currentIncidentTier, currentIncidentDiagram, currentSurveyType, currentQuestion, currentMaturityLevel,
            };
            for (int i = 0; i < AllNullValueTypes.Length; i++)
                if (AllNullValueTypes[i].IsAssignableFrom(type))
                    return all[i];
            return null;
        }

        public T GetNullValue<T>() where T : Entity
        {
            return GetNullValueForType(typeof(T)) as T;
        }

        public ActionCategory ActionCategoryNullValue { get { return currentActionCategory; } }
        public ActivityCategory ActivityCategoryNullValue { get { return currentActivityCategory; } }
        public ActivityType ActivityTypeNullValue { get { return currentActivityType; } }
        public SystemCategory SystemCategoryNullValue { get { return currentSystemCategory; } }
        public SystemType SystemTypeNullValue { get { return currentSystemType; } }
        public BrfCode BrfCodeNullValue { get { return currentBrfCode; } }
        public ControlType ControlTypeNullValue { get { return currentControlType; } }
        public ControlCategory ControlCategoryNullValue { get { return currentControlCategory; } }
        public Criticality CriticalityNullValue { get { return currentCriticality; } }
        public Effectiveness EffectivenessNullValue { get { return currentEffectiveness; } }
        public HazardCategory HazardCategoryNullValue { get { return currentHazardCategory; } }
        public HazardBuildPhase HazardBuildPhaseNullValue { get { return currentHazardBuildPhase; } }
        public JobTitle JobTitleNullValue { get { return currentJobTitle; } }
        public OperationCategory OperationCategoryNullValue { get { return currentOperationCategory; } }
        public Priority PriorityNullValue { get { return currentPriority; } }
        public SoobCategory SoobCategoryNullValue { get { return currentSoobCategory; } }
        public TaskFrequency TaskFrequencyNullValue { get { return currentTaskFrequency; } }
        public OperationType OperationTypeNullValue { get { return currentOperationType; } }
        public OrgUnitType OrgUnitTypeNullValue { get { return currentOrgUnitType; } }
        public OrgUnit OrgUnitNullValue { get { return currentOrgUnit; } }
        public PlotPlan PlotPlanNullValue { get { return currentPlotPlan; } }
        public ThreatCategory ThreatCategoryNullValue { get { return currentThreatCategory; } }
        public ThreatType ThreatTypeNullValue { get { return currentThreatType; } }
        public ConsequenceCategory ConsequenceCategoryNullValue { get { return currentConsequenceCategory; } }
        public ConsequenceType ConsequenceTypeNullValue { get { return currentConsequenceType; } }
        public EscalationFactorCategory EscalationFactorCategoryNullValue { get { return currentEscalationFactorCategory; } }
        public EscalationFactorType EscalationFactorTypeNullValue { get { return currentEscalationFactorType; } }
        public HazardType HazardTypeNullValue { get { return currentHazardType; } }
        public Hazard HazardNullValue { get { return currentHazard; } }
        public BowTieControl BowTieControlNullValue { get { return currentBowTieControl; } }
        public BaseIncidentEvent IncidentEventNullValue { get { return currentBaseIncidentEvent; } }
        public TimelineActor TimelineActorNullValue { get { return currentTimelineActor; } }
        public TimelineLocation TimelineLocationNullValue { get { return currentTimelineLocation; } }
        public TimelineCategory TimelineCategoryNullValue { get { return currentTimelineCategory; } }
        public TimelineConfidenceLevel TimelineConfidenceLevelNullValue { get { return currentTimelineConfidenceLevel; } }
        public RcaEventCategory RcaEventCategoryNullValue { get { return currentRcaEventCategory; } }
        public IncidentType IncidentTypeNullValue { get { return currentIncidentType; } }
        public IncidentCategory IncidentCategoryNullValue { get { return currentIncidentCategory; } }
        public IncidentTier IncidentTierNullValue { get { return currentIncidentTier; } }
        public IncidentDiagram IncidentDiagramNullValue { get { return currentIncidentDiagram; } }
        public SurveyType SurveyTypeNullValue { get { return currentSurveyType; } }
        public Question QuestionNullValue { get { return currentQuestion; } }
        public MaturityLevel MaturityNullValue { get { return currentMaturityLevel; } }

        #endregion

        #region Licence

        /// <summary>
        /// True when the licence covers the entity type: incident types need IncidentXP (and the
        /// methodology's own feature), audit types Audit, LOPA types Lopa, all others BowTieXP.
        /// </summary>
        public bool IsLicensedType(Type type)
        {
            return IsCheckLicenseEnum(this, GetLicenseForType(type));
        }

        private static LicenseEnum GetLicenseForType(Type type)
        {
            string ns = type.Namespace ?? "";
            if (ns.EndsWith(".Bscat"))
                return LicenseEnum.IncidentXP | LicenseEnum.Bscat;
            if (ns.EndsWith(".Bfa"))
                return LicenseEnum.IncidentXP | LicenseEnum.Bfa;
            if (ns.EndsWith(".Tripod"))
                return LicenseEnum.IncidentXP | LicenseEnum.Tripod;
            if (ns.EndsWith(".Incidents"))
                return type.Name.StartsWith("Rca") ? LicenseEnum.IncidentXP | LicenseEnum.Rca : LicenseEnum.IncidentXP;
            if (ns.EndsWith(".Lopa"))
                return LicenseEnum.BowTieXP | LicenseEnum.Lopa;
            if (typeof(Audit).IsAssignableFrom(type) || typeof(Questionnaire).IsAssignableFrom(type) || typeof(Question).IsAssignableFrom(type)
                || typeof(QuestionAnswer).IsAssignableFrom(type) || typeof(FillOut).IsAssignableFrom(type) || typeof(AuditContainer).IsAssignableFrom(type))
                return LicenseEnum.AnyLicense | LicenseEnum.Audit;
            return LicenseEnum.BowTieXP;
        }

        #endregion

        #region Header and settings

        private RegisterKeyModeEnum actionRegisterKeyMode = RegisterKeyModeEnum.Text;
        private RegisterKeyModeEnum bowTieControlRegisterKeyMode = RegisterKeyModeEnum.Text;
        private Version fileFormatVersion = FileVersion.Current2;
        private string serverMandatedPluginIds = "";
        internal string lastKnownPath = "";
        private int graphableSuspendCount;
        private bool keepTermCase;
        private bool skipUserDataKeyExistChecks;

        private static readonly Regex termPattern = new Regex(@"#[A-Za-z_][A-Za-z0-9_]*@(?:pl?:[A-Za-z_][A-Za-z0-9_]*|[msa]l?)#");

        public string Author { get; set; } = "";
        public string AuthorEmail { get; set; } = "";
        public string Company { get; set; } = "";
        public string CaseFileSummary { get; set; } = "";
        public bool ShowCaseFileMetaDataOnOpening { get; set; }
        public BowTieFont HeaderAndFooterFont { get; set; } = new BowTieFont("Arial", 8f, false, false);
        public Color HeaderAndFooterColor { get; set; } = Color.Black;

        public string LastKnownPath
        {
            get { return lastKnownPath; }
        }

        public string RemoteLocation { get; set; } = "";
        public string RemoteName { get; set; } = "";

        /// <summary>
        /// The server the file was checked out from; empty for a local file.
        /// </summary>
        public string Server { get; set; } = "";
        public string ServerCheckOutSpec { get; set; } = "";
        public string CustomizedServerPermissions { get; set; } = "";
        public bool SavedWithOfflineChanges { get; set; }

        public bool IsBowTieServerFile
        {
            get { return !string.IsNullOrEmpty(Server); }
        }

        /// <summary>
        /// True for a server file whose project has not been stored on the server yet.
        /// </summary>
        public bool IsProjectNew
        {
            get { return IsBowTieServerFile && string.IsNullOrEmpty(ServerCheckOutSpec); }
        }

        public List<string> ServerMandatedPluginIds
        {
            get { return serverMandatedPluginIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
        }

        /// <summary>
        /// Attachment file extensions allowed; null allows every extension not denied.
        /// </summary>
        public string[] FileExtensionWhiteList { get; set; }

        public bool AllowAddAudits { get; internal set; }
        public bool AllowAddComplianceFrameworks { get; internal set; }
        public bool AllowAddDocumentLinkGroups { get; internal set; }
        public bool AllowAddIncidents { get; internal set; }
        public bool AllowAddManagementSystems { get; internal set; }
        public bool AllowAddWikiGroups { get; internal set; }
        public bool AllowAddBowTieGroups { get; internal set; }

        public static readonly Color ColorOnline = Color.Green;
        public static readonly Color ColorOffline = Color.Red;
        public static readonly Color ColorAmber = Color.Orange;
        public static readonly Color ColorNoOnlineCriteriaSet = Color.Gray;

        public LopaConfig LopaConfig
        {
            get { return lopaConfig; }
        }

        /// <summary>
        /// The spreadsheet's own content, kept as text in the file.
        /// </summary>
        public string SerializedSpreadsheet { get; set; } = "";
        public bool AddEscalationFactorsAndControlsToSpreadsheet { get; set; }

        /// <summary>
        /// Asks the spreadsheet view to store its content in SerializedSpreadsheet before a save.
        /// </summary>
        public event EventHandler SpreadsheetSerializationRequest;

        private void OnSpreadsheetSerializationRequest()
        {
            SpreadsheetSerializationRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads what WriteToXml writes before the containers: the format version, the register
        /// key modes and the file's meta data.
        /// </summary>
        private void ReadCaseFileHeader(XmlCaseReader reader)
        {
            fileFormatVersion = new Version(reader.ReadStringElement("FileFormatVersion"));
            reader.fileVersion = fileFormatVersion;
            actionRegisterKeyMode = (RegisterKeyModeEnum)Enum.Parse(typeof(RegisterKeyModeEnum), reader.ReadStringElement("ActionRegisterKey"));
            bowTieControlRegisterKeyMode = (RegisterKeyModeEnum)Enum.Parse(typeof(RegisterKeyModeEnum), reader.ReadStringElement("BowTieControlRegisterKey"));
            Author = reader.ReadStringElement("Author");
            AuthorEmail = reader.ReadStringElement("AuthorEmail");
            Company = reader.ReadStringElement("Company");
            CaseFileSummary = reader.ReadStringElement("CaseFileSummary");
            ShowCaseFileMetaDataOnOpening = reader.ReadBoolElement("ShowCaseFileMetaDataOnOpening");
            HeaderAndFooterFont = reader.ReadFontElement("HeaderAndFooterFont");
            HeaderAndFooterColor = reader.ReadColorElement("HeaderAndFooterColor");
        }

        /// <summary>
        /// Reads the settings WriteToXml writes between the header and the lookup containers.
        /// </summary>
        private void ReadCaseFileSettings(XmlCaseReader reader)
        {
            ReadNullValues(reader);
            ReadContainersFromXml(reader);
            ReadUserDataKeys(reader);
            SerializedSpreadsheet = reader.ReadStringElement("SerializedSpreadsheet");
            AddEscalationFactorsAndControlsToSpreadsheet = reader.ReadBoolElement("AddEscalationFactorsAndControlsToSpreadsheet");
            ReadNonSpreadsheetData(reader);
        }

        /// <summary>
        /// Numbers every null value, container and contained entity before the file is written.
        /// </summary>
        internal void AssignUniqueIds(BowTieXmlWriter writer)
        {
            foreach (Type type in AllNullValueTypes)
                GetNullValueForType(type).AssignUniqueIds(writer);
            foreach (Entity container in GetTopLevelCollections().Concat(new Entity[] { caseFiles, lookupTables, operationsAndRisks, incidentLookups }))
                container.AssignUniqueIds(writer);
        }

        /// <summary>
        /// Writes the null values first, so that links to them can be read; ReadNullValues reads
        /// them in this order.
        /// </summary>
        internal void WriteNullValues(BowTieXmlWriter writer)
        {
            writer.BeginElement("NullValues");
            Entity[] inReadOrder = new Entity[]
            {
                currentSystemCategory, currentSystemType, currentPlotPlan, currentActionCategory, currentActivityCategory,
                currentActivityType, currentBrfCode, currentControlType, currentControlCategory, currentCriticality,
                currentEffectiveness, currentHazardCategory, currentHazardBuildPhase, currentHazardType, currentJobTitle,
                currentIncidentType, currentIncidentCategory, currentIncidentTier, currentOperationCategory, currentPriority,
                currentSoobCategory, currentTaskFrequency, currentOperationType, currentOrgUnitType, currentOrgUnit,
                currentThreatCategory, currentThreatType, currentConsequenceCategory, currentConsequenceType,
                currentEscalationFactorCategory, currentEscalationFactorType, currentHazard, currentBowTieControl,
                currentRcaEventCategory, currentBaseIncidentEvent, currentTimelineActor, currentTimelineLocation,
                currentTimelineCategory, currentTimelineConfidenceLevel, currentQuestion, currentIncidentDiagram,
                currentMaturityLevel, currentSurveyType,
            };
            foreach (Entity nullValue in inReadOrder)
                nullValue.WriteTo(writer);
            writer.EndElement();
        }

        /// <summary>
        /// The grouping containers of the case file tree, which hold no list of their own in the
        /// file.
        /// </summary>
        private void WriteContainersToXml(BowTieXmlWriter writer)
        {
            AssignUniqueIds(writer);
            WriteNullValues(writer);
            writer.BeginElement("Containers");
            caseFiles.Serialize(writer);
            lookupTables.Serialize(writer);
            operationsAndRisks.Serialize(writer);
            incidentLookups.Serialize(writer);
            writer.EndElement();
        }

        private void ReadContainersFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("Containers");
            caseFiles.Deserialize(reader);
            lookupTables.Deserialize(reader);
            operationsAndRisks.Deserialize(reader);
            incidentLookups.Deserialize(reader);
            reader.EndElement();
        }

        /// <summary>
        /// Values other parts of the program keep with the case file (extraData), as text.
        /// </summary>
        private void WriteNonSpreadsheetData(BowTieXmlWriter writer)
        {
            writer.BeginElement("NonSpreadsheetData");
            writer.WriteDictionary(extraData.ToDictionary(kv => kv.Key, kv => Convert.ToString(kv.Value)));
            writer.EndElement();
        }

        private void ReadNonSpreadsheetData(XmlCaseReader reader)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            reader.BeginElement("NonSpreadsheetData");
            reader.ReadDictionary(values);
            reader.EndElement();
            extraData.Clear();
            foreach (KeyValuePair<string, string> kv in values)
                extraData[kv.Key] = kv.Value;
        }

        /// <summary>
        /// Reads a case file written by WriteToXml.
        /// </summary>
        internal void DeserializeCaseFile(XmlCaseReader reader)
        {
            ReadContainers(reader);
        }

        #endregion

        #region Entity notifications

        public event EventHandler IsReadOnlyChanged
        {
            add { readOnlyChangedHandler += value; }
            remove { readOnlyChangedHandler -= value; }
        }

        /// <summary>
        /// An entity of the case file changed its read-only state.
        /// </summary>
        internal void OnReadOnlyChanged(object sender, EventArgs e)
        {
            readOnlyChangedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// True when every top-level container is read-only, as for a file opened read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return GetTopLevelCollections().All(c => c.IsReadOnly); }
        }

        /// <summary>
        /// After a list of an older file was read: its entries join the case file's index.
        /// </summary>
        internal void RebindEntityList(IBowTieList list, XmlCaseReader reader)
        {
            foreach (Entity entity in list)
                ChildIndex.Register(entity);
        }

        /// <summary>
        /// The top-level containers of the case file tree.
        /// </summary>
        public List<Entity> GetTopLevelCollections()
        {
            return new List<Entity>
            {
                actionCategories, activityCategories, activityTypes, systemCategories, systemTypes, brfCodes,
                hazardCategories, hazardBuildPhases, hazardTypes, priorities, taskFrequencies, effectivenessRatings,
                criticalities, controlTypes, controlCategories, soobCategories, operationCategories, jobTitles,
                operationTypes, plotPlans, orgUnitTypes, OrgUnits2, threatCategories, threatTypes, consequenceCategories,
                consequenceTypes, escalationFactorCategories, escalationFactorTypes, incidents, bscatLevel1Causes,
                bscatLevel2Causes, bscatLevel3Causes, bfaLevel1Causes, bfaLevel2Causes, bfaLevel3Causes,
                tripodLevel1Causes, tripodLevel2Causes, tripodLevel3Causes, timelineCategories, timelineConfidenceLevels,
                rcaEventCategories, incidentTypes, incidentCategories, incidentTiers, competencies, bowTieSystemGroups,
                userSystems, complianceFrameworks, operationalRiskFactors, operations, managementSystems,
                documentLinkGroups, bowTieGroups, soobMatrices, surveyTypes, audits, wikiGroups,
            };
        }

        /// <summary>
        /// Every entity of the type in the case file tree.
        /// </summary>
        public Entity[] GetAllEntitiesForLinking(Type type)
        {
            List<Entity> result = new List<Entity>();
            foreach (Entity container in GetTopLevelCollections())
                result.AddRange(container.GetAllContainedOfType<Entity>().Where(e => type.IsInstanceOfType(e)));
            return result.ToArray();
        }

        /// <summary>
        /// The values a property of the type can take: its null value first, then every entity of
        /// the type in the case file tree.
        /// </summary>
        public Entity[] GetAllEntitiesForBinding(Type type)
        {
            List<Entity> result = new List<Entity>();
            Entity nullValue = GetNullValueForType(type);
            if (nullValue != null)
                result.Add(nullValue);
            result.AddRange(GetAllEntitiesForLinking(type));
            return result.ToArray();
        }

        public EntityChildCollectionInfo[] GetChildCollectionInfosForType(Type type)
        {
            return Attached(Entity.GetChildCollectionInfosForType(type));
        }

        public EntityChildCollectionInfo[] GetLinkedChildCollectionInfosForType(Type type)
        {
            return Attached(Entity.GetLinkedChildCollectionInfosForType(type));
        }

        public EntityChildCollectionInfo[] GetNonLinkedChildCollectionInfosForType(Type type)
        {
            return Attached(Entity.GetNonLinkedChildCollectionInfosForType(type));
        }

        private EntityChildCollectionInfo[] Attached(EntityChildCollectionInfo[] infos)
        {
            foreach (EntityChildCollectionInfo info in infos)
                info.AttachCaseFile(this);
            return infos;
        }

        #endregion

        #region User data keys

        private Dictionary<Type, List<UserDataDefinition>> userDataKeysByType;

        /// <summary>
        /// Key names compare without trailing blanks and without regard to case.
        /// </summary>
        private static bool KeyNamesEqual(string a, string b)
        {
            return string.Equals(a?.TrimEnd(), b?.TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks that no type holds a key twice; skipped while a file is read or written.
        /// </summary>
        private void AssertKeyExists()
        {
            if (skipUserDataKeyExistChecks)
                return;
            foreach (List<UserDataDefinition> defs in userDataKeysByType.Values)
                Debug.Assert(defs.Select(d => d.KeyName.TrimEnd().ToLowerInvariant()).Distinct().Count() == defs.Count, "user data key registered twice");
        }

        public event UserDataKeysModifiedEventHandler UserDataKeyRegistered
        {
            add { userDataKeysModifiedHandler += value; }
            remove { userDataKeysModifiedHandler -= value; }
        }

        public event UserDataKeysModifiedEventHandler UserDataKeyUnregistered
        {
            add { userDataKeysChangedHandler += value; }
            remove { userDataKeysChangedHandler -= value; }
        }

        public event UserDataKeyRenameEventHandler UserDataKeyRenamed
        {
            add { userDataKeyRenamedHandler += value; }
            remove { userDataKeyRenamedHandler -= value; }
        }

        public event UserDataKeysReorderedEventHandler UserDataKeysReordered
        {
            add { userDataKeysReorderedHandler += value; }
            remove { userDataKeysReorderedHandler -= value; }
        }

        public event UserDataKeysDefaultSettingsModifiedEventHandler UserDataKeyDefaultSettingsChanged
        {
            add { userDataKeysDefaultsModifiedHandler += value; }
            remove { userDataKeysDefaultsModifiedHandler -= value; }
        }

        /// <summary>
        /// Adds the definition with undo: the registration is a command.
        /// </summary>
        private int InternalAddUserDataDefinition(UserDataDefinition def, int index)
        {
            int added = RegisterUserDataKey(def, index);
            CommandManager.Inst.AddCommand(new RegisterUserDataKeyCommand(this, def, added));
            return added;
        }

        /// <summary>
        /// Adds a definition read from a file, without undo.
        /// </summary>
        public int AddUserDataKey(UserDataDefinition def, int index)
        {
            return RegisterUserDataKey(def, index);
        }

        /// <summary>
        /// Puts the definition in its type's key list at index (at the end for -1) and returns
        /// where it went.
        /// </summary>
        public int RegisterUserDataKey(UserDataDefinition def, int index)
        {
            if (UserDataKeyExists(def.Type, def.KeyName))
                throw new ArgumentException(string.Format("User data key '{0}' already exists for type '{1}'", def.KeyName, def.Type.Name));
            List<UserDataDefinition> defs;
            if (!userDataKeysByType.TryGetValue(def.Type, out defs))
            {
                defs = new List<UserDataDefinition>();
                userDataKeysByType.Add(def.Type, defs);
            }
            if (index < 0 || index > defs.Count)
                index = defs.Count;
            defs.Insert(index, def);
            userDataKeysModifiedHandler?.Invoke(this, new UserDataKeysModifiedEventArgs(def.Type, def.KeyName, index));
            return index;
        }

        public void UnregisterUserDataKey(UserDataDefinition def)
        {
            List<UserDataDefinition> defs;
            if (!userDataKeysByType.TryGetValue(def.Type, out defs))
                return;
            int index = defs.IndexOf(def);
            if (index < 0)
                return;
            defs.RemoveAt(index);
            userDataKeysChangedHandler?.Invoke(this, new UserDataKeysModifiedEventArgs(def.Type, def.KeyName, index));
        }

        /// <summary>
        /// Removes the key of the type, with undo. The values entities hold stay, so undo brings
        /// them back.
        /// </summary>
        public void RemoveUserDataKey(Type type, string keyName)
        {
            UserDataDefinition def = GetUserDataDefinitions(type).FirstOrDefault(d => KeyNamesEqual(d.KeyName, keyName));
            if (def == null)
                return;
            int index = GetUserDataKeyIndex(keyName, type);
            UnregisterUserDataKey(def);
            CommandManager.Inst.AddCommand(new UnregisterUserDataKeyCommand(this, def, index));
        }

        /// <summary>
        /// Renames the key of the type, and the values every entity of the type holds under it.
        /// </summary>
        public void RenameUserDataKey(string oldName, string newName, Type type)
        {
            UserDataDefinition def = GetUserDataDefinitions(type).FirstOrDefault(d => KeyNamesEqual(d.KeyName, oldName));
            if (def == null)
                throw new ApplicationException("UserDataKeyName '" + oldName + "' does not exist for type '" + type.Name + "'");
            def.KeyName = newName;
            foreach (Entity container in GetTopLevelCollections())
                foreach (Entity e in container.GetAllContainedOfType<Entity>())
                    if (e.GetType() == type)
                        e.UserData.RenameKey(oldName, newName);
            userDataKeyRenamedHandler?.Invoke(this, new UserDataKeyRenameEventArgs(type, oldName, newName));
        }

        /// <summary>
        /// Sets the default value and the name shown of a key.
        /// </summary>
        public void SetUserDataKeySettings(Type type, string keyName, string defaultValue, string displayName)
        {
            UserDataDefinition def = GetUserDataDefinitions(type).FirstOrDefault(d => KeyNamesEqual(d.KeyName, keyName));
            if (def == null)
                throw new ApplicationException("UserDataKeyName '" + keyName + "' does not exist for type '" + type.Name + "'");
            def.DefaultValue = defaultValue ?? "";
            def.DisplayName = displayName;
            userDataKeysDefaultsModifiedHandler?.Invoke(this, new UserDataKeysDefaultSettingsModifiedEventArgs(type, keyName, def.DefaultValue, def.DisplayName));
        }

        private void OnUserDataKeyOrderChanged(Type type, List<string> oldOrder, List<string> newOrder)
        {
            int[] order = newOrder.Select(k => oldOrder.IndexOf(k)).ToArray();
            userDataKeysReorderedHandler?.Invoke(this, new UserDataKeysReorderedEventArgs(type, order));
        }

        #endregion
    }
}
