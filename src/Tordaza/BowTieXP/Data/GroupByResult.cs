using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Items grouped by a list of groupings: the first grouping makes the top groups, each next
    /// one the groups inside them; the last level holds the items.
    /// </summary>
    public class GroupByResult<T>
    {
        private readonly List<GroupByCollection<T>> groups;

        public GroupByResult(List<T> items, IGroupByParms<T>[] parms)
        {
            groups = GroupByCollection<T>.Build(items, parms, 0);
        }

        public List<GroupByCollection<T>> Groups
        {
            get { return groups; }
        }
    }

    /// <summary>
    /// One group: its key and display text, and either the groups of the next grouping or, at
    /// the last level, the items.
    /// </summary>
    public class GroupByCollection<T>
    {
        public string DisplayKey { get; private set; }
        public object Key { get; private set; }
        public object Tag { get; set; }
        public List<T> Leafs { get; private set; }
        public List<GroupByCollection<T>> Groups { get; private set; }

        public bool IsLeaf
        {
            get { return Groups == null; }
        }

        internal static List<GroupByCollection<T>> Build(List<T> items, IGroupByParms<T>[] parms, int level)
        {
            IGroupByParms<T> parm = parms[level];
            List<GroupByCollection<T>> result = new List<GroupByCollection<T>>();
            foreach (T item in items)
            {
                parm.GetData(item, out string displayKey, out object key);
                GroupByCollection<T> group = result.FirstOrDefault(g => Equals(g.Key, key));
                if (group == null)
                {
                    group = new GroupByCollection<T> { DisplayKey = displayKey, Key = key, Leafs = new List<T>() };
                    result.Add(group);
                }
                group.Leafs.Add(item);
            }
            result.Sort((a, b) => parm.Sorter(a.Key, b.Key));
            if (level + 1 < parms.Length)
                foreach (GroupByCollection<T> group in result)
                    group.Groups = Build(group.Leafs, parms, level + 1);
            return result;
        }
    }
}
