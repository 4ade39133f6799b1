using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// An incident element linked to first-level causes, with free text for when none is linked.
    /// </summary>
    public interface IHasLevel1CauseLinks
    {
        IEnumerable<Level1Cause> Level1Causes { get; }
        string FreeLevel1Text { get; }
    }

    /// <summary>
    /// An incident element linked to second-level causes, with free text for when none is linked.
    /// </summary>
    public interface IHasLevel2CauseLinks
    {
        IEnumerable<Level2Cause> Level2Causes { get; }
        string FreeLevel2Text { get; }
    }

    /// <summary>
    /// An incident element linked to third-level causes, with free text for when none is linked.
    /// </summary>
    public interface IHasLevel3CauseLinks
    {
        IEnumerable<Level3Cause> Level3Causes { get; }
        string FreeLevel3Text { get; }
    }
}
