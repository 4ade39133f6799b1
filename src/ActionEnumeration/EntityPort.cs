using Northwoods.Go;

namespace ActionEnumeration
{
    /// <summary>
    /// A port of a diagram node that knows the node it belongs to.
    /// </summary>
    internal sealed class EntityPort : GoPort
    {
        private readonly DiagramItem owningItem;

        internal EntityPort(DiagramItem owningItem)
        {
            this.owningItem = owningItem;
        }

        public DiagramItem OwningItem
        {
            get { return owningItem; }
        }
    }
}
