using System.Collections.Generic;

using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// A report on the incident diagrams the user picks in the report chooser.
    /// </summary>
    public interface IReportLinkage
    {
        List<IncidentDiagram> SelectedIncidentDiagrams { get; set; }
    }
}
