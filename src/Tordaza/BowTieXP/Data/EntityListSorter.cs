using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Orders entities as they stand in a reference list; entities not in it come last.
    /// </summary>
    public class EntityListSorter<T> : IComparer<T> where T : Entity
    {
        private readonly Dictionary<T, int> positions = new Dictionary<T, int>();

        public EntityListSorter(IEnumerable<T> order)
        {
            int i = 0;
            foreach (T item in order)
                if (!positions.ContainsKey(item))
                    positions.Add(item, i++);
        }

        public int Compare(T x, T y)
        {
            int px, py;
            if (x == null || !positions.TryGetValue(x, out px))
                px = int.MaxValue;
            if (y == null || !positions.TryGetValue(y, out py))
                py = int.MaxValue;
            return px.CompareTo(py);
        }
    }
}
