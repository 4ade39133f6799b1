using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The top-level collections a report or check needs in the case file tree: all of Required,
    /// and at least one of AnyOf when AnyOf lists any.
    /// </summary>
    public class TreeViewFilterTopLevelCrit
    {
        public Type[] Required { get; set; } = new Type[0];

        public Type[] AnyOf { get; set; } = new Type[0];

        /// <summary>
        /// True when the filter hides none of the Required collections and, when AnyOf lists any,
        /// leaves at least one of them shown.
        /// </summary>
        public bool IsVisible(TreeViewFilter filter)
        {
            if (Required != null)
                foreach (Type type in Required)
                    if (filter.HideTopLevelCollection(type))
                        return false;
            if (AnyOf == null || AnyOf.Length == 0)
                return true;
            foreach (Type type in AnyOf)
                if (!filter.HideTopLevelCollection(type))
                    return true;
            return false;
        }
    }
}
