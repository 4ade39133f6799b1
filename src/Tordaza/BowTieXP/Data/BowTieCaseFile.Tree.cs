using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file tree as the views show it: its top-level collections, the nodes under the
    /// case file and its lookup groups, and the entity types of each methodology.
    /// </summary>
    public partial class BowTieCaseFile
    {
        /// <summary>
        /// The diagram kinds a case file was last shown in.
        /// </summary>
        public enum Diagrams
        {
            BowTie,
            Bscat,
            Timeline,
            Incident,
        }

        /// <summary>
        /// Name of the hazard property that holds the top event.
        /// </summary>
        public const string TOP_EVENT = "TopEvent";

        /// <summary>
        /// The custom colours of the colour dialog, kept with the case file.
        /// </summary>
        public int[] CustomColors { get; set; } = new int[0];

        public bool HasBowTieServerCheckout
        {
            get { return IsBowTieServerFile && !string.IsNullOrEmpty(ServerCheckOutSpec); }
        }

        /// <summary>
        /// A new, empty case file.
        /// </summary>
        public static BowTieCaseFile CreateNewCaseFile()
        {
            return new BowTieCaseFile();
        }

        #region Entity types by methodology

        private static Type[] EntityTypesWhere(Func<Type, bool> predicate)
        {
            return PropertyMetadataCache.AllEntityTypes.Where(predicate).ToArray();
        }

        private static bool IsIncidentType(Type t)
        {
            return (t.Namespace ?? "").StartsWith("Tordaza.BowTieXP.Data.Incidents");
        }

        private static readonly Type[] questionnaireFrameworkTypes = new Type[]
        {
            typeof(Audit), typeof(AuditContainer), typeof(Questionnaire), typeof(Question), typeof(QuestionAnswer),
            typeof(FillOut), typeof(MaturityLevel), typeof(SurveyType), typeof(SurveyTypeContainer),
        };

        public static Type[] AllIncidentXPTypes
        {
            get { return EntityTypesWhere(IsIncidentType); }
        }

        public static Type[] AllBscatIncidentTypes
        {
            get { return EntityTypesWhere(t => t.Namespace == "Tordaza.BowTieXP.Data.Incidents.Bscat"); }
        }

        public static Type[] AllBfaIncidentTypes
        {
            get { return EntityTypesWhere(t => t.Namespace == "Tordaza.BowTieXP.Data.Incidents.Bfa"); }
        }

        public static Type[] AllTripodIncidentTypes
        {
            get { return EntityTypesWhere(t => t.Namespace == "Tordaza.BowTieXP.Data.Incidents.Tripod"); }
        }

        public static Type[] AllRcaIncidentTypes
        {
            get { return EntityTypesWhere(t => IsIncidentType(t) && t.Name.StartsWith("Rca")); }
        }

        public static Type[] AllTimelineTypes
        {
            get { return EntityTypesWhere(t => IsIncidentType(t) && t.Name.StartsWith("Timeline")); }
        }

        public static Type[] AllQuestionaireFrameworkTypes
        {
            get { return (Type[])questionnaireFrameworkTypes.Clone(); }
        }

        /// <summary>
        /// The bow-tie types: all entity types that belong to neither the incident model nor the
        /// questionnaire framework.
        /// </summary>
        public static Type[] AllBowTieTypes
        {
            get { return EntityTypesWhere(t => !IsIncidentType(t) && !questionnaireFrameworkTypes.Contains(t)); }
        }

        #endregion

        #region Top-level collections

        private static Type[] topLevelContainerTypes;

        /// <summary>
        /// The container types the case file holds, from its container properties.
        /// </summary>
        private static Type[] TopLevelContainerTypes
        {
            get
            {
                if (topLevelContainerTypes == null)
                    topLevelContainerTypes = typeof(BowTieCaseFile).GetProperties()
                        .Select(p => p.PropertyType)
                        .Where(t => typeof(ContainerEntity).IsAssignableFrom(t))
                        .Distinct().ToArray();
                return topLevelContainerTypes;
            }
        }

        /// <summary>
        /// True when a container of the case file holds the items of the type directly.
        /// </summary>
        public static bool HasTopLevelCollection(Type type)
        {
            return TopLevelContainerTypes.Any(c => Entity.GetNonLinkedChildCollectionInfosForType(c).Any(i => i.CollectionItemType == type));
        }

        /// <summary>
        /// True when some entity type links to entities of the type.
        /// </summary>
        public static bool IsLinkable(Type type)
        {
            return PropertyMetadataCache.AllEntityTypes.Any(t => Entity.GetLinkedChildCollectionInfosForType(t).Any(i => i.CollectionItemType == type));
        }

        public Type[] AllLinkableTopLevelCollectionTypes
        {
            get
            {
                return GetTopLevelCollections()
                    .SelectMany(c => c.GetNonLinkedChildCollections())
                    .Select(l => l.ItemType)
                    .Where(IsLinkable)
                    .Distinct().ToArray();
            }
        }

        /// <summary>
        /// The container list that holds the items of the type directly, or null.
        /// </summary>
        public IBowTieList GetTopLevelCollectionForType(Type type)
        {
            foreach (Entity container in GetTopLevelCollections())
                foreach (IBowTieList list in container.GetNonLinkedChildCollections())
                    if (list.ItemType == type)
                        return list;
            return null;
        }

        /// <summary>
        /// Finds a writable list for items of the type one level below a container (in a group,
        /// such as a management system holding activities). With create, a new group is added to
        /// the container when none is writable.
        /// </summary>
        public bool TryFindOrCreateDefaultTopLevelGroup(Type type, bool create, out IBowTieList list, out bool created)
        {
            created = false;
            foreach (Entity container in GetTopLevelCollections())
                foreach (IBowTieList groups in container.GetNonLinkedChildCollections())
                    foreach (Entity group in groups)
                        foreach (IBowTieList candidate in group.GetNonLinkedChildCollections())
                            if (candidate.ItemType == type && !candidate.IsReadOnly)
                            {
                                list = candidate;
                                return true;
                            }
            if (create)
                foreach (Entity container in GetTopLevelCollections())
                    foreach (IBowTieList groups in container.GetNonLinkedChildCollections())
                    {
                        if (groups.IsReadOnly || groups.ItemType.IsAbstract
                            || !Entity.GetNonLinkedChildCollectionInfosForType(groups.ItemType).Any(i => i.CollectionItemType == type))
                            continue;
                        Entity group = (Entity)Activator.CreateInstance(groups.ItemType, new object[] { this });
                        groups.Add(group);
                        created = true;
                        list = group.GetNonLinkedChildCollections().First(l => l.ItemType == type);
                        return true;
                    }
            list = null;
            return false;
        }

        public bool CanFindOrCreateWritableTopLevelGroup(Type type)
        {
            if (TryFindOrCreateDefaultTopLevelGroup(type, false, out IBowTieList list, out bool created))
                return true;
            return GetTopLevelCollections().SelectMany(c => c.GetNonLinkedChildCollections())
                .Any(groups => !groups.IsReadOnly && !groups.ItemType.IsAbstract
                    && Entity.GetNonLinkedChildCollectionInfosForType(groups.ItemType).Any(i => i.CollectionItemType == type));
        }

        #endregion

        #region Tree nodes

        /// <summary>
        /// The nodes shown under the case file: the model's containers and the three lookup
        /// groups.
        /// </summary>
        public Entity[] GetUiContentsOfCaseFileTreeNode()
        {
            return new Entity[]
            {
                bowTieGroups, incidents, audits, complianceFrameworks, managementSystems, bowTieSystemGroups, userSystems,
                documentLinkGroups, wikiGroups, operationsAndRisks, lookupTables, incidentLookups,
            };
        }

        /// <summary>
        /// The lookup tables of the bow-tie model.
        /// </summary>
        public Entity[] GetUiContentsOfLookupTableTreeNode()
        {
            return new Entity[]
            {
                actionCategories, activityCategories, activityTypes, systemCategories, systemTypes, brfCodes,
                hazardCategories, hazardBuildPhases, hazardTypes, priorities, taskFrequencies, effectivenessRatings,
                criticalities, controlTypes, controlCategories, jobTitles, plotPlans, orgUnitTypes, OrgUnits2,
                threatCategories, threatTypes, consequenceCategories, consequenceTypes, escalationFactorCategories,
                escalationFactorTypes, competencies, surveyTypes,
            };
        }

        /// <summary>
        /// The lookup tables of the incident model.
        /// </summary>
        public Entity[] GetUiContentsOfIncidentLookupTreeNode()
        {
            return new Entity[]
            {
                bscatLevel1Causes, bscatLevel2Causes, bscatLevel3Causes, bfaLevel1Causes, bfaLevel2Causes, bfaLevel3Causes,
                tripodLevel1Causes, tripodLevel2Causes, tripodLevel3Causes, rcaEventCategories, timelineCategories,
                timelineConfidenceLevels, incidentTypes, incidentCategories, incidentTiers,
            };
        }

        /// <summary>
        /// Operations and their risk factors, categories, types and SIMOPS matrices.
        /// </summary>
        public Entity[] GetUiContentsOfOpsAndRisksTreeNode()
        {
            return new Entity[]
            {
                operations, operationalRiskFactors, operationCategories, operationTypes, soobCategories, soobMatrices,
            };
        }

        #endregion
    }
}
