using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Decides which entities a diagram leaves out.
    /// </summary>
    public interface IDiagramFilter
    {
        bool IsHidden(Entity e);
    }
}
