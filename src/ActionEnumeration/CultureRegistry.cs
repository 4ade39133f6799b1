/*
 * Keeps one shared, sorted list of cultures and serves it as arrays, as a name list, or by exact
 * name lookup. The single instance is built eagerly by the static field, so the list is filled and
 * sorted before any caller can read it, and it is never changed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace ActionEnumeration
{
    public sealed class CultureRegistry
    {
        /// <summary>
        /// Holds the invariant culture first, then the cultures named by the string table, in the
        /// order the comparer gives.
        /// </summary>
        private List<CultureInfo> cultures = new List<CultureInfo>();
        private CultureRegistry()
        {
            cultures.Add(CultureInfo.InvariantCulture);
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237397)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237402)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237407)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237412)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237423)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237428)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237433)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237444)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237455)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237460)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237473)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237478)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237483)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237488)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237499)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237510)));
            cultures.Add(new CultureInfo(StringTable.GetResourceString(237521)));
            // Sorting runs after every culture is added, so the invariant culture lands at index 0
            // whatever order the adds use.
            cultures.Sort(new CultureComparer());
        }
        static CultureRegistry instance = new CultureRegistry();
        public static CultureRegistry Instance
        {
            get
            {
                return instance;
            }
        }
        public CultureInfo[] Cultures
        {
            get
            {
                // A new array is built on each call, so callers cannot add to or reorder the
                // shared list; the CultureInfo objects themselves are shared.
                return cultures.ToArray();
            }
        }
        /// <summary>
        /// This is a linear scan that matches Name exactly, including case, and returns the first
        /// hit. An unknown name gives null rather than an exception.
        /// </summary>
        public CultureInfo GetCulture(string name)
        {
            foreach (CultureInfo culture in cultures)
                if (culture.Name == name)
                    return culture;
            return null;
        }
        public string[] CultureNames
        {
            get
            {
                List<string> names = new List<string>();
                // Reads through Cultures, so the names come out in the same sorted order as the
                // cultures.
                foreach (CultureInfo culture in Cultures)
                    names.Add(culture.Name);
                return names.ToArray();
            }
        }
        sealed class CultureComparer : IComparer<CultureInfo>
        {
            /// <summary>
            /// Nulls sort first, then the invariant culture, then the rest by Name. For example,
            /// comparing the invariant culture with any other culture returns -1.
            /// </summary>
            public int Compare(CultureInfo x, CultureInfo y)
            {
                if (x == null && y == null) return 0;
                else if (x != null && y == null) return 1;
                else if (x == null && y != null) return -1;
                else if (object.ReferenceEquals(x, y)) return 0;
                else if (object.ReferenceEquals(x, CultureInfo.InvariantCulture)) return -1;
                else if (object.ReferenceEquals(y, CultureInfo.InvariantCulture)) return 1;
                else return x.Name.CompareTo(y.Name);
            }
        }
    }
}
