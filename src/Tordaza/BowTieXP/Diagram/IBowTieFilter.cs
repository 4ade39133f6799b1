using System;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// A diagram filter that can be put on a FilterStack: it names itself, says which kinds of
    /// entity it leaves to the other filters, and tells when its settings change.
    /// </summary>
    public interface IBowTieFilter : IDiagramFilter
    {
        /// <summary>
        /// True when the filter does not judge actions.
        /// </summary>
        bool IgnoreActions { get; }

        /// <summary>
        /// True when the filter judges incident causations through their incident control.
        /// </summary>
        bool IgnoreIncidentCausations { get; }

        string FilterName { get; }

        /// <summary>
        /// True when the diagram should warn that this filter hides entities.
        /// </summary>
        bool ShowWarning { get; }

        event EventHandler Changed;
    }
}
