using System;

using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// The incident diagram tests the report chooser narrows its diagram lists with, made once.
    /// </summary>
    internal sealed class DelegateCache
    {
        /// <summary>
        /// The one shared instance, so each test is one delegate object for the whole program.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        private DelegateCache()
        {
        }

        public readonly Func<IncidentDiagram, bool> IsBarrierBased = d => d.IsBarrierBasedMethodology;

        public readonly Func<IncidentDiagram, bool> IsCompleted = d => d.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed;

        /// <summary>
        /// True only when both IsBarrierBased and IsCompleted hold.
        /// </summary>
        public readonly Func<IncidentDiagram, bool> IsBarrierBasedAndCompleted =
            d => d.IsBarrierBasedMethodology && d.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed;

        public readonly Func<IncidentDiagram, bool> IsTripodMethodology = d => d.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod;

        /// <summary>
        /// Both Rca and TopSetRca count as the RCA methodology.
        /// </summary>
        public readonly Func<IncidentDiagram, bool> IsRcaMethodology =
            d => d.MethodologyType == IncidentDiagram.MethodologyTypes.Rca || d.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca;

        public readonly Func<IncidentDiagram, bool> IsTimelineMethodology = d => d.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline;
    }
}
