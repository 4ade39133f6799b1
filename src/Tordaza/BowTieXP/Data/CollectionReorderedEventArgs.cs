/*
 * Event data pairing a reordered collection with an int array describing its new order, both
 * exposed as public fields.
 */
using System;

namespace Tordaza.BowTieXP.Data
{
    public class CollectionReorderedEventArgs : System.EventArgs
    {
        public CollectionReorderedEventArgs(IBowTieList collection, int[] order)
        {
            Collection = collection;
            Order = order;
        }

        public int[] Order;
        public IBowTieList Collection = null;
    }
}
