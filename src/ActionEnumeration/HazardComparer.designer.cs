using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
    internal sealed class HazardComparer : IComparer<Entity> {
        public int Compare(Entity x, Entity y) {
            Hazard first = x as Hazard;
            Hazard second = y as Hazard;
            if (first == null && second == null) return 0;
            if (first == null) return -1;
            if (second == null) return 1;
            if (ReferenceEquals(first, second)) return 0;
            if (first.IsNullValue && !second.IsNullValue) return -1;
            if (!first.IsNullValue && second.IsNullValue) return 1;

            BowTieGroup firstGroup = first.Parent as BowTieGroup;
            BowTieGroup secondGroup = second.Parent as BowTieGroup;
            int result = 0;
            if (firstGroup == null && secondGroup != null) result = -1;
            else if (firstGroup != null && secondGroup == null) result = 1;
            else if (firstGroup != null && !ReferenceEquals(firstGroup, secondGroup)) result = firstGroup.Text.CompareTo(secondGroup.Text);
            return result != 0 ? result : first.Text.CompareTo(second.Text);
        }
    }
}
