namespace ActionEnumeration
{
    /// <summary>
    /// Direction of a keyboard move from the selected node to a neighbour.
    /// </summary>
    internal enum NavigationDirection
    {
        Up,
        Down,
        Left,
        Right,
    }
}
