using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Carries the item added to or removed from an EntityList.
    /// </summary>
    public class CollectionModifiedEventArgs : EventArgs
    {
        private readonly object item;

        public CollectionModifiedEventArgs(object item)
        {
            this.item = item;
        }

        public object Item
        {
            get { return item; }
        }
    }
}
