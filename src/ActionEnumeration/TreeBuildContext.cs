using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Org-unit state while the fill-out tree of the side legend is built.
    /// </summary>
    internal sealed class TreeBuildContext
    {
        /// <summary>The org units the side legend covers.</summary>
        public List<OrgUnit> OrgUnitsForSideLegend { get; set; } = new List<OrgUnit>();

        /// <summary>The checked org units; empty when all are checked.</summary>
        public List<OrgUnit> VisibleOrgUnits { get; set; } = new List<OrgUnit>();

        public bool MatchesOrgUnits(FillOut fillOut)
        {
            return OrgUnitsForSideLegend.Contains(fillOut.OrgUnit);
        }

        public bool IsHighlighted(FillOut fillOut)
        {
            return VisibleOrgUnits.Contains(fillOut.OrgUnit);
        }
    }
}
