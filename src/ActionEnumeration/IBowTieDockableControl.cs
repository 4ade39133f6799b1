namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// A view hosted in one of the main window's dock panels. The window tells it whether its panel
    /// is open and asks it to raise its selection when it gets the focus.
    /// </summary>
    public interface IBowTieDockableControl
    {
        bool IsOpen { get; set; }
        void OnSelectionChanged();
    }

    /// <summary>A view whose selected entities the main window's commands act on.</summary>
    public interface IEntitySelector
    {
        EntitySelectionContext GetCurrentSelectionContext();
    }

    /// <summary>
    /// A view that entities can be dragged out of and dropped on; DragDropHandler runs the drag
    /// through these members.
    /// </summary>
    public interface IDragDropControl
    {
        System.Windows.Forms.Control Control { get; }
        bool AcceptScrapBookDrop { get; }
        System.Windows.Forms.DragDropEffects DefaultEffects { get; }
        EntitySelectionContext GetCurrentSelectionContext();
        EntitySelectionContext GetDropTarget(System.Type[] draggedTypes, System.Windows.Forms.DragEventArgs e);
        void OnDraggingOver(System.Type[] types);
    }
}
