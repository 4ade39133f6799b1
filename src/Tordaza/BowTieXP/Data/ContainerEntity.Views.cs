using System;

namespace Tordaza.BowTieXP.Data
{
    public abstract partial class ContainerEntity
    {
        /// <summary>The type of the items the container holds, or null when it holds none.</summary>
        public Type ContainedItemType
        {
            get
            {
                IBowTieList list = ContainedCollection;
                return list == null ? null : list.ItemType;
            }
        }
    }
}
