using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Copies of entities for the clipboard and drag and drop, also into another entity type
    /// (coercion: what both types have in common is kept).
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>
        /// A null value stands for "no value" and is never linked or copied.
        /// </summary>
        public bool IsFixed
        {
            get { return IsNullValue; }
        }

        /// <summary>
        /// True when the entity fits the list's item type and the list accepts it.
        /// </summary>
        public bool CanBeAddedToBowTieCollection(IBowTieList list)
        {
            return list != null && list.ItemType.IsInstanceOfType(this) && !list.IsReadOnly && !IsFixed && !list.Contains(this);
        }

        /// <summary>
        /// True when an entity of the source type can be turned into an item of the list: a
        /// different, concrete entity type, and both types have a name.
        /// </summary>
        public static bool CanCoerce(Type source, IBowTieList target)
        {
            if (target == null || source == null || target.ItemType == source || target.ItemType.IsAbstract
                || !typeof(Entity).IsAssignableFrom(target.ItemType) || target.IsReadOnly)
                return false;
            GetCodeNameAndDescrPropertyNames(source, out string c1, out string sourceName, out string d1);
            GetCodeNameAndDescrPropertyNames(target.ItemType, out string c2, out string targetName, out string d2);
            return sourceName != null && targetName != null;
        }

        public bool IsCoercibleToCollection(IBowTieList target)
        {
            return CanCoerce(GetType(), target);
        }

        /// <summary>
        /// A deep copy of this entity (properties, user data and owned children, in order), to
        /// be added under the given parent; links between the copied entities point at the copies.
        /// </summary>
        public Entity CreateNewItemOfSameType(Entity parent)
        {
            return CloneEntities(new List<Entity> { this }, null)[0];
        }

        /// <summary>
        /// A copy of this entity of cloneTarget's type, or of the list's item type when
        /// cloneTarget does not fit the list. Of the same type, the copy is deep: properties,
        /// user data and owned children. Of another type, the name, code and description, the
        /// properties both types have and the user data are copied.
        /// </summary>
        public Entity CreateCoercedClone(Entity cloneTarget, IBowTieList targetCollection)
        {
            Type type = cloneTarget.GetType();
            if (targetCollection != null && !targetCollection.ItemType.IsAssignableFrom(type))
                type = targetCollection.ItemType;
            return CloneInto(type, OwningBowTieCaseFile, new Dictionary<Entity, Entity>());
        }

        /// <summary>
        /// Deep copies of the entities (into coercionTarget's type when given); links between
        /// the copied entities point at the copies.
        /// </summary>
        public static Entity[] CloneEntities(List<Entity> entities, Entity coercionTarget)
        {
            Dictionary<Entity, Entity> map = new Dictionary<Entity, Entity>();
            List<Entity> clones = new List<Entity>();
            // A clone keeps its own type where the target holds a list of that type; it takes the
            // target's type only where the target has no such list.
            foreach (Entity e in entities)
                clones.Add(e.CloneInto(coercionTarget == null || coercionTarget.GetNonLinkedChildCollections().Any(l => l.ItemType == e.GetType()) ? e.GetType() : coercionTarget.GetType(), e.OwningBowTieCaseFile, map, false));
            foreach (KeyValuePair<Entity, Entity> pair in map.ToArray())
                pair.Key.CopyInto(pair.Value, map, clones.FirstOrDefault());
            return clones.ToArray();
        }

        private Entity CloneInto(Type type, BowTieCaseFile file, Dictionary<Entity, Entity> map, bool copyNow = true)
        {
            Entity copy = (Entity)Activator.CreateInstance(type, new object[] { file });
            map[this] = copy;
            if (type == GetType())
            {
                foreach (PropertyInfo p in GetNonLinkedChildCollections().Length == 0 ? new PropertyInfo[0] : Notifications.PropertyMetadataCache.GetUnlinkedProperties(type))
                {
                    IBowTieList from = (IBowTieList)p.GetValue(this, null);
                    IBowTieList to = (IBowTieList)p.GetValue(copy, null);
                    foreach (Entity child in from)
                        to.Add(child.CloneInto(child.GetType(), file, map, copyNow));
                }
            }
            if (copyNow)
                CopyInto(copy, map, copy);
            return copy;
        }

        private void CopyInto(Entity copy, Dictionary<Entity, Entity> map, Entity rootdest)
        {
            if (copy.GetType() == GetType())
            {
                ClonePropertiesAndUserData(copy, map, rootdest);
                foreach (PropertyInfo p in Notifications.PropertyMetadataCache.GetLinkedProperties(GetType()))
                {
                    IBowTieList to = (IBowTieList)p.GetValue(copy, null);
                    foreach (Entity linked in (IBowTieList)p.GetValue(this, null))
                    {
                        Entity target = map.TryGetValue(linked, out Entity mapped) ? mapped : linked;
                        if (!to.Contains(target))
                            to.Add(target);
                    }
                }
                return;
            }
            foreach (PropertyInfo p in GetEditableProperties(GetType()))
            {
                PropertyInfo q = copy.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (q == null || !q.CanWrite || q.GetSetMethod() == null || !q.PropertyType.IsAssignableFrom(p.PropertyType))
                    continue;
                object value = p.GetValue(this, null);
                if (value != null)
                    q.SetValue(copy, value, null);
            }
            GetCodeNameAndDescrPropertyNames(GetType(), out string code, out string name, out string description);
            GetCodeNameAndDescrPropertyNames(copy.GetType(), out string toCode, out string toName, out string toDescription);
            CopyText(copy, code, toCode);
            CopyText(copy, name, toName);
            CopyText(copy, description, toDescription);
            copy.UserData.CopyFrom(UserData);
        }

        private void CopyText(Entity copy, string from, string to)
        {
            if (from == null || to == null)
                return;
            PropertyInfo target = copy.GetType().GetProperty(to);
            object value = GetType().GetProperty(from).GetValue(this, null);
            if (target.PropertyType == typeof(string) && target.GetSetMethod() != null)
                target.SetValue(copy, value as string, null);
        }
    }
}
