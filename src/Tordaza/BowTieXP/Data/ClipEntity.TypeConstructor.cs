using System;

namespace Tordaza.BowTieXP.Data
{
    public partial class ClipEntity
    {
        /// <summary>
        /// An empty clip entity of the type (a new scrap book item); null for an item without a type.
        /// </summary>
        public ClipEntity(Type entityType)
            : this(entityType, null)
        {
        }
    }
}
