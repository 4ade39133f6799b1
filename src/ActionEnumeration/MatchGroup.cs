using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// One matched subtree of a case-file comparison: the entity of the first file (X) at its root, the entity
    /// of the second file (Y) it matches, and every pair of entities matched below them (X to Y).
    /// </summary>
    internal sealed class MatchGroup
    {
        private readonly Dictionary<Entity, Entity> pairs = new Dictionary<Entity, Entity>();

        public Entity RootX { get; set; }

        public Entity RootY { get; set; }

        public Dictionary<Entity, Entity> Pairs
        {
            get { return pairs; }
        }

        public int PairCount
        {
            get { return pairs.Count; }
        }
    }

    /// <summary>
    /// The matched groups of a case-file comparison; looks up an entity's match over all groups.
    /// </summary>
    internal sealed class MatchGroupCollection
    {
        private readonly List<MatchGroup> groups = new List<MatchGroup>();

        public List<MatchGroup> Groups
        {
            get { return groups; }
        }

        public bool ContainsSourceEntity(Entity x)
        {
            return x != null && FindTargetEntity(x) != null;
        }

        public bool ContainsTargetEntity(Entity y)
        {
            return y != null && FindSourceEntity(y) != null;
        }

        /// <summary>
        /// The entity of the second file matched to x, or null.
        /// </summary>
        public Entity FindTargetEntity(Entity x)
        {
            if (x == null) return null;
            foreach (MatchGroup group in groups)
            {
                Entity y;
                if (group.Pairs.TryGetValue(x, out y)) return y;
            }
            return null;
        }

        /// <summary>
        /// The entity of the first file matched to y, or null.
        /// </summary>
        public Entity FindSourceEntity(Entity y)
        {
            if (y == null) return null;
            foreach (MatchGroup group in groups)
                foreach (KeyValuePair<Entity, Entity> pair in group.Pairs)
                    if (ReferenceEquals(pair.Value, y)) return pair.Key;
            return null;
        }
    }

    /// <summary>
    /// The difference between one linked collection of an entity in two case files: the collection's info on
    /// each side, the entities linked only on the second side (added) or only on the first (removed), and the
    /// linked entities of the first side paired to their changed counterparts on the second.
    /// </summary>
    internal sealed class CompareState
    {
        private readonly List<Entity> addedEntities = new List<Entity>();
        private readonly List<Entity> removedEntities = new List<Entity>();
        private readonly Dictionary<Entity, Entity> entityPairs = new Dictionary<Entity, Entity>();

        public EntityChildCollectionInfo ChildInfoOne { get; set; }

        public EntityChildCollectionInfo ChildInfoTwo { get; set; }

        public List<Entity> AddedEntities
        {
            get { return addedEntities; }
        }

        public List<Entity> RemovedEntities
        {
            get { return removedEntities; }
        }

        public Dictionary<Entity, Entity> EntityPairs
        {
            get { return entityPairs; }
        }
    }
}
