namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// One analysis diagram of an incident (XmlCaseReader.diagram holds the one being read).
    /// </summary>
    public partial class IncidentDiagram : Entity
    {
        public IncidentDiagram(BowTieCaseFile owner)
            : base(owner)
        {
        }
    }
}
