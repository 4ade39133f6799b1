using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Org-unit state while the audit filter picks its fill-outs.
    /// </summary>
    internal sealed class QuestionFilterState
    {
        /// <summary>The org units checked in the legend.</summary>
        public OrgUnit[] SelectedOrgUnits { get; set; } = new OrgUnit[0];

        /// <summary>The org units the current hazard is used by.</summary>
        public List<OrgUnit> HazardOrgUnits { get; set; } = new List<OrgUnit>();

        public bool IsInSelectedOrgUnits(FillOut fillOut)
        {
            return SelectedOrgUnits.Contains(fillOut.OrgUnit);
        }

        public bool IsInHazardOrgUnits(FillOut fillOut)
        {
            return HazardOrgUnits.Contains(fillOut.OrgUnit);
        }

        public bool IsOutsideHazardOrgUnits(FillOut fillOut)
        {
            return !IsInHazardOrgUnits(fillOut);
        }
    }
}
