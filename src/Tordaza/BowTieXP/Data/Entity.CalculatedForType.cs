using System;
using System.Linq;
using System.Reflection;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public abstract partial class Entity
    {
        /// <summary>
        /// The calculated properties (described, read-only) an entity of the given type has, in the
        /// order GetCalculatedDataPropertyInfos gives them for one entity, without values; a null
        /// property type or name takes any. includeEmpty is kept for the per-entity form's
        /// callers: without an entity there is no value to leave out.
        /// </summary>
        public static EntityPropertyInfo[] GetCalculatedDataPropertyInfos(Type entityType, BowTieCaseFile caseFile, Type propertyType, string propertyName, bool? includeEmpty)
        {
            return entityType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.GetSetMethod() == null && p.GetIndexParameters().Length == 0
                    && p.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true).Length > 0
                    && !typeof(IBowTieList).IsAssignableFrom(p.PropertyType)
                    && (propertyType == null || p.PropertyType == propertyType)
                    && (propertyName == null || p.Name == propertyName))
                .Select(p => new EntityPropertyInfo(p)).ToArray();
        }
    }
}
