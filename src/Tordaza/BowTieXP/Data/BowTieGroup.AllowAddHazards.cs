namespace Tordaza.BowTieXP.Data
{
  public partial class BowTieGroup
  {
    /// <summary>
    /// Whether hazards may be added to this group while it is read-only (a server check-out that only allows
    /// adding), as Incident.AllowAddDiagrams does for diagrams.
    /// </summary>
    public bool AllowAddHazards { get; set; }
  }
}
