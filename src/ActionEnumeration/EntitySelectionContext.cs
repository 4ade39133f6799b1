using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// One selected entity, with the collection it was selected in (null when the view shows
    /// entities from several collections at once).
    /// </summary>
    public sealed class SelectedEntity
    {
        public SelectedEntity(Entity entity, IBowTieList entityCollection)
        {
            Entity = entity;
            EntityCollection = entityCollection;
        }

        public Entity Entity { get; private set; }

        public IBowTieList EntityCollection { get; private set; }

        /// <summary>The collection the entity was selected in, the context for adding to or dropping on it.</summary>
        public IBowTieList EntityChildCollectionContext { get { return EntityCollection; } }

        /// <summary>True when the entity was selected as a link in a link collection.</summary>
        public bool IsLink { get { return EntityCollection != null && Entity.IsLinkCollection(EntityCollection); } }
    }

    /// <summary>
    /// The entities selected in a view, in selection order; the window's commands are enabled from it.
    /// </summary>
    public sealed class EntitySelectionContext
    {
        private readonly List<SelectedEntity> selected = new List<SelectedEntity>();

        public void Add(Entity entity)
        {
            Add(entity, null);
        }

        public void Add(Entity entity, IBowTieList entityCollection)
        {
            selected.Add(new SelectedEntity(entity, entityCollection));
        }

        public SelectedEntity[] SelectedEntities { get { return selected.ToArray(); } }

        /// <summary>The first selected entity; null with an empty selection.</summary>
        public SelectedEntity SelectedEntity { get { return selected.Count > 0 ? selected[0] : null; } }

        public bool IsEmptySelection { get { return selected.Count == 0; } }

        public bool IsSingleSelection { get { return selected.Count == 1; } }

        public bool IsMultipleSelection { get { return selected.Count > 1; } }

        /// <summary>True when every selected entity is of one type (and something is selected).</summary>
        public bool AreOfSameType
        {
            get { return selected.Count > 0 && selected.All(s => s.Entity.GetType() == selected[0].Entity.GetType()); }
        }

        /// <summary>True when every selected entity comes from one collection.</summary>
        public bool AreAllFromSameCollection
        {
            get { return selected.Count > 0 && selected.All(s => ReferenceEquals(s.EntityCollection, selected[0].EntityCollection)); }
        }

        public bool ContainsReadonlyItems()
        {
            return selected.Any(s => s.Entity.IsReadOnly);
        }
    }
}
