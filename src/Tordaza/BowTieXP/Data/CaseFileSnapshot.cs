using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Per-type cache of entity lists the case file builds on demand (BowTieCaseFile.TypeIndex).
    /// A change to entities of a type drops that type's entry.
    /// </summary>
    internal class CaseFileSnapshot
    {
        private readonly Dictionary<Type, ReadOnlyCollection<Entity>> entries = new Dictionary<Type, ReadOnlyCollection<Entity>>();

        public void Store(Type type, ReadOnlyCollection<Entity> list)
        {
            entries[type] = list;
        }

        /// <summary>
        /// The stored list, or null when there is none.
        /// </summary>
        public ReadOnlyCollection<Entity> Retrieve(Type type)
        {
            ReadOnlyCollection<Entity> list;
            return entries.TryGetValue(type, out list) ? list : null;
        }

        /// <summary>
        /// An entity of the type was removed or reordered: the stored list no longer holds.
        /// </summary>
        public void ContextCheck(Type type)
        {
            entries.Remove(type);
        }

        /// <summary>
        /// An entity of the type was added: the stored list no longer holds.
        /// </summary>
        public void AssumeEntityReferenceEntryForType(Type type)
        {
            entries.Remove(type);
        }
    }
}
