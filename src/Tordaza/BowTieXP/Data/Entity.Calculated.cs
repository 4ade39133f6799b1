using System;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The calculated properties, narrowed the way the diagram and the filters ask for them.
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>
        /// The calculated properties of the given type and name; a null type or name takes any.
        /// With includeEmpty false, properties whose value is null are left out.
        /// </summary>
        public EntityPropertyInfo[] GetCalculatedDataPropertyInfos(Type propertyType, string propertyName, bool? includeEmpty)
        {
            return GetCalculatedDataPropertyInfos()
                .Where(p => (propertyType == null || p.PropertyType == propertyType)
                    && (propertyName == null || p.PropertyName == propertyName)
                    && (includeEmpty != false || p.PropertyValue != null))
                .ToArray();
        }
    }
}
