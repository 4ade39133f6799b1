using System.Reflection;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Letting go of an entity that was only a copy on the clipboard: the entities it links to
    /// (in link lists and linked properties) forget it, and it stops listening to them.
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>
        /// Removes the back links that this entity and its owned descendants left on the
        /// entities they link to.
        /// </summary>
        internal void ClearGraphInformation()
        {
            foreach (IBowTieList list in GetLinkedChildCollections())
                foreach (Entity linked in list)
                    linked.RemoveBackLink(this, list);
            foreach (PropertyInfo p in GetLinkedValueProperties())
            {
                Entity value = p.GetValue(this, null) as Entity;
                if (value != null)
                    value.NotifyBeforePropertyChanged(this, p.Name);
            }
            foreach (IBowTieList list in GetNonLinkedChildCollections())
                foreach (Entity child in list)
                    child.ClearGraphInformation();
        }

        /// <summary>
        /// Stops this entity and its owned descendants listening to the properties of the
        /// entities their linked properties hold.
        /// </summary>
        internal void ClearGraphTracking()
        {
            foreach (PropertyInfo p in GetLinkedValueProperties())
                UnsubscribePropertiesChangedHandler(p.GetValue(this, null) as Entity);
            foreach (IBowTieList list in GetNonLinkedChildCollections())
                foreach (Entity child in list)
                    child.ClearGraphTracking();
        }

        private PropertyInfo[] GetLinkedValueProperties()
        {
            return System.Array.FindAll(GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public),
                p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && typeof(Entity).IsAssignableFrom(p.PropertyType));
        }
    }
}
