namespace ActionEnumeration
{
    /// <summary>
    /// A marker on the timeline diagram that shows where a dragged item would land: the column (and row) it
    /// points at and whether the drop goes before, after or inside it.
    /// </summary>
    internal interface IDropIndicator
    {
        TimelineDiagramControl.DropPlacement Placement { get; }
        int TargetX { get; }
        int TargetY { get; }
        /// <summary>Hides the marker and clears its target.</summary>
        void Reset();
    }
}
