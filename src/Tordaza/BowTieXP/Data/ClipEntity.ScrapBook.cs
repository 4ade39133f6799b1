using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    public partial class ClipEntity
    {
        /// <summary>Gives the clip entity another type; the scrap book sets null for a type it cannot hold.</summary>
        public void SetEntityType(Type type)
        {
            entityType = type;
        }

        /// <summary>
        /// As InstantiateMultiple with a resolver, with one resolver for all the clip entities, so a
        /// new item that several of them refer to is created only once.
        /// </summary>
        public static OrderedDictionary<Entity, IBowTieList> InstantiateMultiple(OrderedDictionary<ClipEntity, IBowTieList> clipEntities, bool autoFixLookups, bool resolveLinks,
            bool autoAddNonExisting, bool copyChildren, bool copyUserData, bool forceOnlyInternalNames, List<string> errors)
        {
            return InstantiateMultiple(clipEntities, autoFixLookups, resolveLinks, autoAddNonExisting, copyChildren, copyUserData, forceOnlyInternalNames, errors, new ClipEntityResolver());
        }
    }
}
