using System;
using System.Collections;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Fixed-size list of entity types.
    /// </summary>
    public class EntityTypes : IEnumerable<Type>
    {
        private readonly Type[] types;

        public EntityTypes(int count)
        {
            // All slots start as null until set through the indexer.
            types = new Type[count];
        }

        public Type this[int index]
        {
            get { return types[index]; }
            // An index outside 0..Length-1 throws IndexOutOfRangeException, because the list never
            // grows.
            set { types[index] = value; }
        }

        public int Length
        {
            get { return types.Length; }
        }

        public Type[] AsArray()
        {
            // This returns a shallow copy, so a caller writing to the returned array does not
            // change these slots.
            return (Type[])types.Clone();
        }

        /// <summary>
        /// The type with this full name, or null.
        /// </summary>
        public Type GetTypeByFullName(string fullName)
        {
            // Null slots are skipped. If two slots hold types with the same name, the lower index
            // wins.
            foreach (Type t in types)
                if (t != null && t.FullName == fullName)
                    return t;
            return null;
        }

        /// <summary>
        /// The type with this short name, or null.
        /// </summary>
        public Type GetTypeByName(string name)
        {
            foreach (Type t in types)
                if (t != null && t.Name == name)
                    return t;
            return null;
        }

        public IEnumerator<Type> GetEnumerator()
        {
            // Slots are yielded in index order, and null slots are included.
            return ((IEnumerable<Type>)types).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return types.GetEnumerator();
        }
    }
}
