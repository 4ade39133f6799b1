using System;
using System.Collections.Generic;

using Tordaza.BowTieXP.Data;

using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
    /// <summary>
    /// Orders actions by their text. Null sorts before any action.
    /// </summary>
    internal sealed class ActionComparer : IComparer<Action>
    {
        public int Compare(Action x, Action y)
        {
            if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            return string.Compare(x.Text, y.Text, StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// Orders actions by their action party, then by their text.
    /// </summary>
    internal sealed class ActionPartyComparer : IComparer<Action>
    {
        public int Compare(Action x, Action y)
        {
            if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            int num = string.Compare(x.ActionParty == null ? "" : x.ActionParty.Text, y.ActionParty == null ? "" : y.ActionParty.Text, StringComparison.CurrentCulture);
            return num != 0 ? num : string.Compare(x.Text, y.Text, StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// Orders actions by the place of their action party in JobTitleOrder, then by their text. A
    /// party not in the list comes after those that are.
    /// </summary>
    internal sealed class ActionJobTitleComparer : IComparer<Action>
    {
        public List<JobTitle> JobTitleOrder { get; set; } = new List<JobTitle>();

        public int Compare(Action x, Action y)
        {
            if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            int num = Position(x.ActionParty).CompareTo(Position(y.ActionParty));
            return num != 0 ? num : string.Compare(x.Text, y.Text, StringComparison.CurrentCulture);
        }

        private int Position(JobTitle jobTitle)
        {
            int index = JobTitleOrder.IndexOf(jobTitle);
            return index < 0 ? int.MaxValue : index;
        }
    }
}
