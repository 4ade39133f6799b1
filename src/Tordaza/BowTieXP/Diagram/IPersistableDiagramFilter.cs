namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Marks a diagram filter whose state can be kept as a string and restored later
    /// (AdvancedDiagramFilter: GetCurrentSettings, TryRestoreSettings).
    /// </summary>
    public interface IPersistableDiagramFilter
    {
    }
}
