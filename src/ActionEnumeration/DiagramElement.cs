namespace ActionEnumeration
{
    /// <summary>
    /// Common base of the diagram item interfaces (IBoundedDiagramItem, IDockHost).
    /// </summary>
    public interface IDiagramItemBase
    {
    }

    /// <summary>
    /// An element an IDiagramVisitor visits.
    /// </summary>
    public abstract class DiagramElement
    {
    }
}
