using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The criteria of an advanced diagram filter and how they combine. Stored with each diagram
    /// display options profile and in the saved filter settings files.
    /// </summary>
    public class AdvFilterSettings : ICloneable
    {
        /// <summary>
        /// And: an entity must match every criterium of its target; Or: any one.
        /// </summary>
        public enum CriteriumCombineMode
        {
            And,
            Or,
        }

        private static Type[] linkableTypes;

        private readonly List<AdvFilterCriterium> criteria = new List<AdvFilterCriterium>();

        public AdvFilterSettings()
        {
            SetDefaults();
        }

        public List<AdvFilterCriterium> Criteria
        {
            get { return criteria; }
        }

        public CriteriumCombineMode CombineMode { get; set; }

        /// <summary>
        /// The diagram filter mode the diagram should use with these settings.
        /// </summary>
        public DiagramFilterMode PreferredDiagramFilterMode { get; set; }

        /// <summary>
        /// The types a diagram shows as linked elements (rows in a shape's extra information)
        /// rather than as shapes: the item types of the linked child collections of the diagram
        /// types.
        /// </summary>
        public static Type[] LinkableTypes
        {
            get
            {
                if (linkableTypes == null)
                {
                    var result = new List<Type>();
                    foreach (Type type in BowTieCaseFile.AllEntityTypes)
                    {
                        if (type == null || !type.IsSubclassOf(typeof(GraphableEntity)))
                            continue;
                        foreach (EntityChildCollectionInfo info in Entity.GetLinkedChildCollectionInfosForType(type))
                        {
                            Type itemType = info.CollectionItemType;
                            if (!itemType.IsSubclassOf(typeof(GraphableEntity)) && !result.Contains(itemType))
                                result.Add(itemType);
                        }
                    }
                    linkableTypes = result.ToArray();
                }
                return linkableTypes;
            }
        }

        /// <summary>
        /// Drops all criteria and goes back to combining with Or.
        /// </summary>
        public void Clear()
        {
            criteria.Clear();
            CombineMode = CriteriumCombineMode.Or;
        }

        public void SetDefaults()
        {
            Clear();
            PreferredDiagramFilterMode = DiagramFilterMode.HideNonSelected;
        }

        /// <summary>
        /// Takes copies of the source's criteria, so the two never share a criterium.
        /// </summary>
        public void CopyValuesFrom(AdvFilterSettings source)
        {
            criteria.Clear();
            foreach (AdvFilterCriterium criterium in source.criteria)
                criteria.Add((AdvFilterCriterium)criterium.Clone());
            CombineMode = source.CombineMode;
            PreferredDiagramFilterMode = source.PreferredDiagramFilterMode;
        }

        public object Clone()
        {
            AdvFilterSettings clone = new AdvFilterSettings();
            clone.CopyValuesFrom(this);
            return clone;
        }

        /// <summary>
        /// Same combine mode and pairwise equivalent criteria in the same order.
        /// </summary>
        public bool IsEquivalent(AdvFilterSettings other)
        {
            if (other == null || other.CombineMode != CombineMode || other.criteria.Count != criteria.Count)
                return false;
            for (int i = 0; i < criteria.Count; i++)
                if (!criteria[i].IsEquivalent(other.criteria[i]))
                    return false;
            return true;
        }

        internal void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("AdvFilterSettings");
            writer.WriteValue("CombineMode", CombineMode.ToString());
            writer.WriteValue("Count", criteria.Count);
            foreach (AdvFilterCriterium criterium in criteria)
                criterium.WriteToXml(writer);
            writer.EndElement();
        }

        internal void ReadFromXml(XmlCaseReader reader)
        {
            criteria.Clear();
            reader.BeginElement("AdvFilterSettings");
            CombineMode = (CriteriumCombineMode)reader.ReadEnumElement("CombineMode", typeof(CriteriumCombineMode));
            int count = reader.ReadIntElement("Count");
            for (int i = 0; i < count; i++)
            {
                AdvFilterCriterium criterium = new AdvFilterCriterium();
                criterium.ReadFromXml(reader);
                criteria.Add(criterium);
            }
            reader.EndElement();
        }
    }
}
