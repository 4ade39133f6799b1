namespace ActionEnumeration
{
    /// <summary>
    /// A marker on the timeline diagram that shows where a dragged item would land: the column it
    /// points at and whether the drop goes before, after or inside it.
    /// </summary>
    internal interface IDropIndicator
    {
        TimelineDiagramControl.DropPlacement Placement { get; }
        int TargetX { get; }
    }
}
