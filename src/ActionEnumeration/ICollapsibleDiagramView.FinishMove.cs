namespace ActionEnumeration
{
    partial interface ICollapsibleDiagramView
    {
        /// <summary>Ends a drag of shapes begun with MoveEntities, when the mouse button is released.</summary>
        void FinishMove();
    }
}
