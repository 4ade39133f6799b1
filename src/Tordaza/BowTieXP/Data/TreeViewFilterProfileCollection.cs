using System.Collections;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file's tree view filter profiles, over the list the case file reads them into.
    /// </summary>
    public class TreeViewFilterProfileCollection : IEnumerable<TreeViewFilterProfile>
    {
        private readonly List<TreeViewFilterProfile> profiles;

        /// <summary>
        /// Over the given list, so profiles added to either are in both; without one, over a list
        /// of its own.
        /// </summary>
        public TreeViewFilterProfileCollection(List<TreeViewFilterProfile> profiles = null)
        {
            this.profiles = profiles ?? new List<TreeViewFilterProfile>();
        }

        public int Count
        {
            get { return profiles.Count; }
        }

        public void Add(TreeViewFilterProfile profile)
        {
            profiles.Add(profile);
        }

        public void AddRange(IEnumerable<TreeViewFilterProfile> range)
        {
            profiles.AddRange(range);
        }

        public bool Remove(TreeViewFilterProfile profile)
        {
            return profiles.Remove(profile);
        }

        public void Clear()
        {
            profiles.Clear();
        }

        public TreeViewFilterProfile[] ToArray()
        {
            return profiles.ToArray();
        }

        public IEnumerator<TreeViewFilterProfile> GetEnumerator()
        {
            return profiles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return profiles.GetEnumerator();
        }
    }
}
