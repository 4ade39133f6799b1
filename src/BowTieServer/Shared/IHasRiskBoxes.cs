/*
 * Contract for items that carry settable inherent and residual RiskBox arrays.
 */
using System.Reflection;

namespace BowTieServer.Shared
{
    [Obfuscation(ApplyToMembers=true, Exclude=true)]
    public interface IHasRiskBoxes
    {
        RiskBox[] InherentRiskBoxes { get; set; }
        RiskBox[] ResidualRiskBoxes { get; set; }
    }
}
