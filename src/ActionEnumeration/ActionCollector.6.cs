using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView
    {
        /// <summary>The incident diagrams in which the barrier is linked (clipboard links left out).</summary>
        private static IEnumerable<IncidentDiagram> GetLinkingDiagrams(BowTieControl control)
        {
            return control.BackLinks
                .Where(backLink => !backLink.IsOnClipboard && backLink.Parent != null)
                .Select(backLink => backLink.Parent.GetNearestParent<IncidentDiagram>())
                .Where(diagram => diagram != null);
        }

        /// <summary>A barrier no incident diagram links to is laid out the bow tie's own way.</summary>
        private static bool IsDefaultMethodology(BowTieControl control)
        {
            return !GetLinkingDiagrams(control).Any();
        }

        /// <summary>Whether an incident diagram of the methodology links to the barrier.</summary>
        private static bool HasMethodology(BowTieControl control, IncidentDiagram.MethodologyTypes methodology)
        {
            return GetLinkingDiagrams(control).Any(diagram => diagram.MethodologyType == methodology);
        }
    }
}
