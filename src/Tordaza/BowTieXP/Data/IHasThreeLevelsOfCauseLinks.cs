using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A causation linked to causes on all three levels.
    /// </summary>
    public interface IHasThreeLevelsOfCauseLinks : IHasLevel1CauseLinks, IHasLevel2CauseLinks, IHasLevel3CauseLinks
    {
    }
}
