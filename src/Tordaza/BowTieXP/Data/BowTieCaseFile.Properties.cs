/*
 * Reads the case file's null value placeholders from an XML case file, exposes the case file's
 * lookup and data containers through getter properties, and manages up to eight risk matrices.
 * ReadNullValues walks the NullValues element in a fixed sequence. It uses the reader's
 * fileVersion to decide which entries are present and which obsolete ones to skip, so the order of
 * calls mirrors the element layout of each supported version. Each RiskMatrix setter swaps its
 * field and moves the MatrixChanged subscription from the old matrix to the new one through the
 * private attach and detach helpers, so HandleRiskMatrixChanged follows whichever matrices are
 * assigned.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
    {
        #region --- Null Values ---

        /// <summary>
        /// reads the null value placeholders of the case file, skipping
        /// elements that older file versions wrote and that are no longer used
        /// </summary>
        internal void ReadNullValues(XmlCaseReader reader)
        {
            // Opens the NullValues element. Every Deserialize and SkipElement call below reads its
            // children in sequence, and the EndElement at the end of the method closes it.
            reader.BeginElement("NullValues");

            // System category and type entries exist only from FileVersion.SystemCategoriesAdded
            // on. For older files these two fields keep the values they had before the call, and
            // every version-gated read below works the same way.
            if (reader.fileVersion >= FileVersion.SystemCategoriesAdded)
            {
                this.currentSystemCategory.Deserialize(reader);
                this.currentSystemType.Deserialize(reader);
            }
            // PositionsAdded also gates the control category and the threat, consequence and
            // escalation factor types further down.
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.currentPlotPlan.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.OrgUnitsAdded)
                this.currentActionCategory.Deserialize(reader);

            // Activity category is read for every file version, with no gate.
            this.currentActivityCategory.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.ActivityTypesAdded)
                this.currentActivityType.Deserialize(reader);

            this.currentBrfCode.Deserialize(reader);
            // The obsolete ControlState entry is skipped for versions up to and including
            // QuestionsAdded. This test uses <=, unlike the < of the Incident skip below, so a
            // file at exactly QuestionsAdded is read as still holding ControlState and PointInTime
            // but not Incident.
            if (reader.fileVersion <= FileVersion.QuestionsAdded)
                reader.SkipElement("ControlState");

            this.currentControlType.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.currentControlCategory.Deserialize(reader);

            this.currentCriticality.Deserialize(reader);
            // Effectiveness keeps its fixed position in the sequence.
            this.currentEffectiveness.Deserialize(reader);
            this.currentHazardCategory.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.HazardBuildPhasesAdded)
                this.currentHazardBuildPhase.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.HazardTypesAdded)
                this.currentHazardType.Deserialize(reader);

            this.currentJobTitle.Deserialize(reader);
            // Incident type, category and tier are read together as a group, and only for
            // IncidentTypesAdded and later.
            if (reader.fileVersion >= FileVersion.IncidentTypesAdded)
            {
                this.currentIncidentType.Deserialize(reader);
                this.currentIncidentCategory.Deserialize(reader);
                this.currentIncidentTier.Deserialize(reader);
            }
            // Strict less-than: the Incident entry is skipped only for files older than
            // QuestionsAdded.
            if (reader.fileVersion < FileVersion.QuestionsAdded)
                reader.SkipElement("Incident");
            // For versions from IncidentTypesAdded up to but not including
            // IncidentControlStateAdded, the incident list held by Incidents is emptied here,
            // partway through the null value read. Files outside that range leave the list as it
            // is.
            if (reader.fileVersion >= FileVersion.IncidentTypesAdded
                && reader.fileVersion < FileVersion.IncidentControlStateAdded)
                this.Incidents.Incidents.Clear();

            this.currentOperationCategory.Deserialize(reader);
            this.currentPriority.Deserialize(reader);
            // Same <= boundary as the ControlState skip, so PointInTime is also skipped at exactly
            // QuestionsAdded.
            if (reader.fileVersion <= FileVersion.QuestionsAdded)
                reader.SkipElement("PointInTime");

            this.currentSoobCategory.Deserialize(reader);
            this.currentTaskFrequency.Deserialize(reader);
            this.currentOperationType.Deserialize(reader);
            // Org unit type and org unit share the OrgUnitsAdded gate with the action category
            // read near the top.
            if (reader.fileVersion >= FileVersion.OrgUnitsAdded)
            {
                this.currentOrgUnitType.Deserialize(reader);
                this.currentOrgUnit.Deserialize(reader);
            }
            // The Activity entry is skipped for files older than ActivityNullValueRemoved. A
            // second Activity skip inside the RcaEventCategoriesAdded block below is gated on
            // LongDescriptionAdded instead.
            if (reader.fileVersion < FileVersion.ActivityNullValueRemoved)
                reader.SkipElement("Activity");

            // Threat, consequence and escalation factor all follow one shape: the category is read
            // for every version and the matching type only from PositionsAdded on.
            this.currentThreatCategory.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.currentThreatType.Deserialize(reader);

            this.currentConsequenceCategory.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.currentConsequenceType.Deserialize(reader);

            this.currentEscalationFactorCategory.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.currentEscalationFactorType.Deserialize(reader);

            this.currentHazard.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.BowTieControlsAdded)
                this.currentBowTieControl.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.RcaEventCategoriesAdded)
                this.currentRcaEventCategory.Deserialize(reader);

            this.currentBaseIncidentEvent.Deserialize(reader);
            // Only versions from IncidentControlStateAdded up to but not including QuestionsAdded
            // carry incident control state inside NullValues. Incidents.ReadControlState consumes
            // it at this exact position, between the base incident event and the timeline entries.
            if (reader.fileVersion >= FileVersion.IncidentControlStateAdded
                && reader.fileVersion < FileVersion.QuestionsAdded)
                this.Incidents.ReadControlState(reader);

            // The four timeline placeholders are read for every version, in this order.
            this.currentTimelineActor.Deserialize(reader);
            this.currentTimelineLocation.Deserialize(reader);
            this.currentTimelineCategory.Deserialize(reader);
            this.currentTimelineConfidenceLevel.Deserialize(reader);
            if (reader.fileVersion >= FileVersion.QuestionsAdded)
                this.currentQuestion.Deserialize(reader);

            // The incident diagram entry arrives with RcaEventCategoriesAdded. Files in that group
            // that are older than LongDescriptionAdded also carry Activity and Control entries
            // after it, and these are skipped in that order.
            if (reader.fileVersion >= FileVersion.RcaEventCategoriesAdded)
            {
                this.currentIncidentDiagram.Deserialize(reader);
                if (reader.fileVersion < FileVersion.LongDescriptionAdded)
                {
                    reader.SkipElement("Activity");
                    reader.SkipElement("Control");
                }
            }
            if (reader.fileVersion >= FileVersion.MaturityLevelsAdded)
                this.currentMaturityLevel.Deserialize(reader);
            // Survey type shares the LongDescriptionAdded gate, the same version from which the
            // Activity and Control skips above stop applying.
            if (reader.fileVersion >= FileVersion.LongDescriptionAdded)
                this.currentSurveyType.Deserialize(reader);

            // Closes NullValues after all child reads. It must stay paired with the BeginElement
            // call at the top.
            reader.EndElement();
        }
        #endregion

        #region --- All Possible Color Fields ---
        /// <summary>
        /// Collects the entity types that can be given a color for their unassigned value. A type
        /// from PropertyMetadataCache.AllEntityTypes is kept only if it is licensed, has a null
        /// value and implements IHasColors. The result keeps the order of AllEntityTypes and is a
        /// new array, which is empty when no type passes.
        /// </summary>
        public System.Type[] GetAllPossibleAssignUnassignedColorTypes()
        {
            List<System.Type> list = new List<System.Type>();

            foreach (System.Type type in PropertyMetadataCache.AllEntityTypes)
            {
                // Unlicensed types are dropped before the other checks run.
                if (!IsLicensedType(type))
                    continue;

                // Types for which HasNullValue is false are dropped.
                if (!HasNullValue(type))
                    continue;

                // IsAssignableFrom also accepts types that get IHasColors through a base class or
                // a derived interface.
                if (typeof(IHasColors).IsAssignableFrom(type))
                    list.Add(type);
            }
            return list.ToArray();
        }
        #endregion

        #region --- Properties ---

        /// <summary>
        /// exposes the data container holding action/mitigation category strings
        /// </summary>
        public ActionCategoryContainer ActionCategories
        {
            // The getter returns the backing field as is, with no lazy creation or null check. The
            // container properties below follow the same pattern.
            get { return this.actionCategories; }
        }

        /// <summary>
        /// exposes the data container holding activity category strings
        /// </summary>
        public ActivityCategoryContainer ActivityCategories
        {
            get { return this.activityCategories; }
        }

        /// <summary>
        /// exposes the data container holding activity type strings
        /// </summary>
        public ActivityTypeContainer ActivityTypes
        {
            get { return this.activityTypes; }
        }

        /// <summary>
        /// exposes the data container holding system category strings
        /// </summary>
        public SystemCategoryContainer SystemCategories
        {
            get { return this.systemCategories; }
        }

        /// <summary>
        /// exposes the data container holding system type strings
        /// </summary>
        public SystemTypeContainer SystemTypes
        {
            get { return this.systemTypes; }
        }

        /// <summary>
        /// exposes the data container holding BRF Codes
        /// </summary>
        public BrfCodeContainer BrfCodes
        {
            get { return this.brfCodes; }
        }

        /// <summary>
        /// exposes the data container holding hazard category strings
        /// </summary>
        public HazardCategoryContainer HazardCategories
        {
            get { return this.hazardCategories; }
        }
        /// <summary>
        /// exposes the data container holding hazard build phase strings
        /// </summary>
        public HazardBuildPhaseContainer HazardBuildPhases
        {
            get { return this.hazardBuildPhases; }
        }

        /// <summary>
        /// exposes the data container holding hazard type strings
        /// </summary>
        public HazardTypeContainer HazardTypes
        {
            get { return this.hazardTypes; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor priorities
        /// </summary>
        public PriorityContainer Priorities
        {
            get { return this.priorities; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor frequencies
        /// </summary>
        public TaskFrequencyContainer TaskFrequencies
        {
            get { return this.taskFrequencies; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor effectiveness
        /// </summary>
        public EffectivenessContainer Effectiveness
        {
            // The Effectiveness property reads the effectivenessRatings field.
            get { return this.effectivenessRatings; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor criticality
        /// </summary>
        public CriticalityContainer Criticalities
        {
            get { return this.criticalities; }
        }

        /// <summary>
        /// exposes the data container holding control type strings
        /// </summary>
        public ControlTypeContainer ControlTypes
        {
            get { return this.controlTypes; }
        }

        /// <summary>
        /// exposes the data container holding control category strings
        /// </summary>
        public ControlCategoryContainer ControlCategories
        {
            get { return this.controlCategories; }
        }

        /// <summary>
        /// exposes the data container holding SOOB category strings
        /// </summary>
        public SoobCategoryContainer SoobCategories
        {
            get { return this.soobCategories; }
        }

        /// <summary>
        /// exposes the data container holding operation category strings
        /// </summary>
        public OperationCategoryContainer OperationCategories
        {
            get { return this.operationCategories; }
        }
        /// <summary>
        /// exposes the data container holding JobTitles
        /// </summary>
        public JobTitleContainer JobTitles
        {
            get { return this.jobTitles; }
        }

        /// <summary>
        /// exposes the data container holding operation type strings
        /// </summary>
        public OperationTypeContainer OperationTypes
        {
            get { return this.operationTypes; }
        }

        /// <summary>
        /// exposes the data container holding PlotPlan strings
        /// </summary>
        public PlotPlanContainer PlotPlans
        {
            get { return this.plotPlans; }
        }


        /// <summary>
        /// exposes the data container holding orgUnitType strings
        /// </summary>
        public OrgUnitTypeContainer OrgUnitTypes
        {
            get { return this.orgUnitTypes; }
        }

        /// <summary>
        /// exposes the data container holding orgUnit strings
        /// </summary>
        public OrgUnitContainer OrgUnits
        {
            // Backed by the OrgUnits2 member, unlike the lower-case fields used by the
            // neighbouring properties.
            get { return this.OrgUnits2; }
        }

        /// <summary>
        /// exposes the data container holding threat category strings
        /// </summary>
        public ThreatCategoryContainer ThreatCategories
        {
            get { return this.threatCategories; }
        }

        /// <summary>
        /// exposes the data container holding threat type strings
        /// </summary>
        public ThreatTypeContainer ThreatTypes
        {
            get { return this.threatTypes; }
        }
        /// <summary>
        /// exposes the data container holding consequence category strings
        /// </summary>
        public ConsequenceCategoryContainer ConsequenceCategories
        {
            get { return this.consequenceCategories; }
        }

        /// <summary>
        /// exposes the data container holding consequence type strings
        /// </summary>
        public ConsequenceTypeContainer ConsequenceTypes
        {
            get { return this.consequenceTypes; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor category strings 
        /// </summary>
        public EscalationFactorCategoryContainer EscalationFactorCategories
        {
            get { return this.escalationFactorCategories; }
        }

        /// <summary>
        /// exposes the data container holding escalation factor strings
        /// </summary>
        public EscalationFactorTypeContainer EscalationFactorTypes
        {
            get { return this.escalationFactorTypes; }
        }



        /// <summary>
        /// exposes the data container holding incident information
        /// including events, barriers, causes, and effects
        /// </summary>
        public IncidentContainer Incidents
        {
            get { return this.incidents; }
        }

        public BscatLevel1CauseContainer BscatLevel1CauseContainer
        {
            // The Bscat, Bfa and Tripod cause containers come in three levels each, exposed as
            // nine separate properties named after their container types.
            get { return this.bscatLevel1Causes; }
        }

        public BscatLevel2CauseContainer BscatLevel2CauseContainer
        {
            get { return this.bscatLevel2Causes; }
        }

        public BscatLevel3CauseContainer BscatLevel3CauseContainer
        {
            get { return this.bscatLevel3Causes; }
        }

        public BfaLevel1CauseContainer BfaLevel1CauseContainer
        {
            get { return this.bfaLevel1Causes; }
        }

        public BfaLevel2CauseContainer BfaLevel2CauseContainer
        {
            get { return this.bfaLevel2Causes; }
        }
        public BfaLevel3CauseContainer BfaLevel3CauseContainer
        {
            get { return this.bfaLevel3Causes; }
        }

        public TripodLevel1CauseContainer TripodLevel1CauseContainer
        {
            get { return this.tripodLevel1Causes; }
        }

        public TripodLevel2CauseContainer TripodLevel2CauseContainer
        {
            get { return this.tripodLevel2Causes; }
        }
        public TripodLevel3CauseContainer TripodLevel3CauseContainer
        {
            get { return this.tripodLevel3Causes; }
        }

     
        public TimelineCategoryContainer TimelineCategoryContainer
        {
            get { return this.timelineCategories; }
        }

        public TimelineConfidenceLevelContainer TimelineConfidenceLevelContainer
        {
            get { return this.timelineConfidenceLevels; }
        }

        public RcaEventCategoryContainer RcaEventCategoryContainer
        {
            get { return this.rcaEventCategories; }
        }

        public IncidentTypeContainer IncidentTypeContainer
        {
            get { return this.incidentTypes; }
        }

        public IncidentCategoryContainer IncidentCategoryContainer
        {
            get { return this.incidentCategories; }
        }

      
        public IncidentTierContainer IncidentTierContainer
        {
            get { return this.incidentTiers; }
        }



        /// <summary>
        /// exposes the data container holding Competency strings
        /// </summary>
        public CompetencyContainer CompetencyContainer
        {
            get { return this.competencies; }
        }
        /// <summary>
        /// exposes the data container holding Operational System Groups
        /// </summary>
        public BowTieSystemGroupContainer SystemGroupContainer
        {
            get { return this.bowTieSystemGroups; }
        }

        public UserSystemContainer UserSystemContainer
        {
            get { return this.userSystems; }
        }

        public ComplianceFrameworkContainer ComplianceFrameworks
        {
            get { return this.complianceFrameworks; }
        }

        public OperationalRiskFactorContainer OperationalRiskFactorContainer
        {
            get { return this.operationalRiskFactors; }
        }

        public OperationContainer OperationContainer
        {
            get { return this.operations; }
        }

        public ManagementSystemContainer ManagementSystemContainer
        {
            get { return this.managementSystems; }
        }

        public DocumentLinkGroupContainer DocumentLinkGroupContainer
        {
            get { return this.documentLinkGroups; }
        }

        public LookupTableContainer LookupTableContainer
        {
            get { return this.lookupTables; }
        }

        public BowTieGroupContainer BowTieGroupContainer
        {
            get { return this.bowTieGroups; }
        }

        public CaseFileContainer CaseFileContainer
        {
            get { return this.caseFiles; }
        }

   
        public OperationsAndRisksContainer OperationsAndRisksContainer
        {
            get { return this.operationsAndRisks; }
        }

        public IncidentLookupContainer BscatLookupContainer
        {
            // Named BscatLookupContainer, but it returns the IncidentLookupContainer held in
            // incidentLookups.
            get { return this.incidentLookups; }
        }

        public SoobMatrixContainer SoobMatrixContainer
        {
            get { return this.soobMatrices; }
        }

        public SurveyTypeContainer SurveyTypes
        {
            get { return this.surveyTypes; }
        }

        public AuditContainer Audits
        {
            get { return this.audits; }
        }

        public WikiGroupContainer WikiGroupContainer
        {
            get { return this.wikiGroups; }
        }



        /// <summary>
        /// exposes the risk matrices used to calculate
        /// values displayed on the form
        /// </summary>
        public RiskMatrixData RiskMatrix1
        {
            get { return this.riskMatrixPrimary; }
            // When value differs from the current field by !=, the setter unsubscribes
            // HandleRiskMatrixChanged from the old matrix, stores the new one, then subscribes to
            // it. DetachMatrixChanged accepts a null old matrix, but AttachMatrixChanged
            // subscribes to value without a null check, so value is expected to be non-null.
            internal set
            {
                // Assigning the same matrix again does nothing, so the handler is not removed and
                // re-added needlessly.
                if( this.riskMatrixPrimary != value )
                {
                    // Detaching first means a replaced matrix no longer raises
                    // HandleRiskMatrixChanged on this case file.
                    this.DetachMatrixChanged( this.riskMatrixPrimary );
                    this.riskMatrixPrimary = value;
                    this.AttachMatrixChanged( this.riskMatrixPrimary );
                }
            }
        }

        public RiskMatrixData RiskMatrix2
        {
            get { return this.riskMatrixSecondary; }
            // Same detach, store and attach sequence as RiskMatrix1, applied to
            // riskMatrixSecondary.
            internal set
            {
                if( this.riskMatrixSecondary != value )
                {
                    this.DetachMatrixChanged( this.riskMatrixSecondary );
                    this.riskMatrixSecondary = value;
                    this.AttachMatrixChanged( this.riskMatrixSecondary );
                }
            }
        }

        public RiskMatrixData RiskMatrix3
        {
            get { return this.riskMatrixTertiary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixTertiary.
            internal set
            {
                if( this.riskMatrixTertiary != value )
                {
                    this.DetachMatrixChanged( this.riskMatrixTertiary );
                    this.riskMatrixTertiary = value;
                    this.AttachMatrixChanged( this.riskMatrixTertiary );
                }
            }
        }

        public RiskMatrixData RiskMatrix4
        {
            get { return this.riskMatrixQuaternary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixQuaternary.
            internal set
            {
                if( this.riskMatrixQuaternary != value )
                {
                    this.DetachMatrixChanged( this.riskMatrixQuaternary );
                    this.riskMatrixQuaternary = value;
                    this.AttachMatrixChanged( this.riskMatrixQuaternary );
                }
            }
        }

        public RiskMatrixData RiskMatrix5
        {
            get { return this.riskMatrixQuinary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixQuinary.
            internal set
            {
                if (this.riskMatrixQuinary != value)
                {
                    this.DetachMatrixChanged(this.riskMatrixQuinary);
                    this.riskMatrixQuinary = value;
                    this.AttachMatrixChanged(this.riskMatrixQuinary);
                }
            }
        }

        public RiskMatrixData RiskMatrix6
        {
            get { return this.riskMatrixSenary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixSenary.
            internal set
            {
                if (this.riskMatrixSenary != value)
                {
                    this.DetachMatrixChanged(this.riskMatrixSenary);
                    this.riskMatrixSenary = value;
                    this.AttachMatrixChanged(this.riskMatrixSenary);
                }
            }
        }
        public RiskMatrixData RiskMatrix7
        {
            get { return this.riskMatrixSeptenary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixSeptenary.
            internal set
            {
                if (this.riskMatrixSeptenary != value)
                {
                    this.DetachMatrixChanged(this.riskMatrixSeptenary);
                    this.riskMatrixSeptenary = value;
                    this.AttachMatrixChanged(this.riskMatrixSeptenary);
                }
            }
        }

        public RiskMatrixData RiskMatrix8
        {
            get { return this.riskMatrixOctonary; }
            // Same sequence as RiskMatrix1, applied to riskMatrixOctonary.
            internal set
            {
                if (this.riskMatrixOctonary != value)
                {
                    this.DetachMatrixChanged(this.riskMatrixOctonary);
                    this.riskMatrixOctonary = value;
                    this.AttachMatrixChanged(this.riskMatrixOctonary);
                }
            }
        }

        /// <summary>
        /// static method to check if the given risk matrix has a name and the coordinates exist in the matrix
        /// </summary>
        public static bool IsValidAssessment(RiskMatrixData d, string coords)
        {
            // The checks run in order: a null or empty coords returns false before d is read at
            // all, then a matrix with no name returns false, and only then does the category
            // lookup run.
            if (string.IsNullOrEmpty(coords))
                return false;
            if (string.IsNullOrEmpty(d.MatrixName))
                return false;
            // Valid only when GetRiskMatrixCategory finds a category for coords. For example, a
            // named matrix asked for coords it does not contain returns null, so the result is
            // false.
            return d.GetRiskMatrixCategory(coords) != null;
        }
        #endregion

        #region --- Private Helper Methods ---

        private void AttachMatrixChanged( RiskMatrixData matrix )
        {
            // Each call adds one subscription, so attaching the same matrix twice would run
            // HandleRiskMatrixChanged twice per change.
            matrix.MatrixChanged +=
                new EventHandler( HandleRiskMatrixChanged );
        }

        private void DetachMatrixChanged( RiskMatrixData matrix )
        {
            // A null matrix is allowed here, so a setter can replace a field that holds no matrix
            // yet.
            if( matrix == null )
                return;
            // Removal works with a new delegate instance because delegates compare equal when
            // their target and method match. The subscription added in AttachMatrixChanged is
            // therefore found and removed.
            matrix.MatrixChanged -=
                new EventHandler( HandleRiskMatrixChanged );
        }
        #endregion
    }
}
