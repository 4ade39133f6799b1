namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>How the grid of an incident diagram is drawn.</summary>
    public enum IncidentGridRenderModes
    {
        Dots,
        Lines,
    }

    /// <summary>When the grid of an incident diagram is shown.</summary>
    public enum IncidentGridVisbilityModes
    {
        VisibleWhenDragging,
        Invisible,
    }
}
