namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// How an RCA edge is drawn between its events. Saved by member name.
    /// </summary>
    public enum RcaEdgeOrientation
    {
        Horizontal,
        Vertical,
        LeftToRight,
        BottomToBottom,
    }
}
