using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// What the incident panels of the main window showed last for this file.
    /// </summary>
    public partial class BowTieCaseFile
    {
        /// <summary>The incident last shown in the incident manager.</summary>
        public Incident LastIncident { get; set; }

        /// <summary>The incident diagram last shown in the incident diagram view.</summary>
        public IncidentDiagram LastIncidentDiagram { get; set; }

        /// <summary>The timeline last shown in the timeline view.</summary>
        public IncidentDiagram LastTimelineDiagram { get; set; }
    }
}
