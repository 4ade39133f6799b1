using System;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// A proposal to show a property or linked collection of an entity type in the diagrams,
    /// made after the user linked or filled in something the diagrams do not show yet.
    /// </summary>
    public class SuggestionForUpdatingDisplayOptions
    {
        public StylingPropertyInfo.PropertyKindEnum Kind { get; set; }

        /// <summary>
        /// The entity type whose diagram shapes would show it.
        /// </summary>
        public Type TargetEntityType { get; set; }

        /// <summary>
        /// The item type of the linked collection, or the type of the looked-up entity.
        /// </summary>
        public Type LinkOrPropertyEntityType { get; set; }

        public string PropertyName { get; set; }

        /// <summary>
        /// A suggestion needs a target type and a property name, and for a linked collection or a
        /// lookup also the linked type.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (TargetEntityType == null || string.IsNullOrEmpty(PropertyName))
                    return false;
                if (Kind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection || Kind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
                    return LinkOrPropertyEntityType != null;
                return true;
            }
        }

        public bool IsEquivalent(SuggestionForUpdatingDisplayOptions other)
        {
            return other != null
                && other.Kind == Kind
                && other.TargetEntityType == TargetEntityType
                && other.LinkOrPropertyEntityType == LinkOrPropertyEntityType
                && other.PropertyName == PropertyName;
        }
    }
}
