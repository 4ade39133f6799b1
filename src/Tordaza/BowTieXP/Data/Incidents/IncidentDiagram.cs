using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// One analysis diagram of an incident (XmlCaseReader.diagram holds the one being read).
    /// </summary>
    [TypeDescription("Incident Diagram", "Incident Diagrams", "Inc. diag.")]
    public partial class IncidentDiagram : Entity
    {
        public IncidentDiagram(BowTieCaseFile owner)
            : base(owner)
        {
        }
    }
}
