using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// The entities selected in a view, each with the collection it was selected in (a link
    /// collection when a link was selected), and what the selection allows.
    /// </summary>
    public partial class EntitySelectionContext
    {
        private readonly List<SelectedEntity> selected = new List<SelectedEntity>();

        public void Add(Entity entity)
        {
            Add(entity, entity.ParentCollection);
        }

        public void Add(Entity entity, IBowTieList collection)
        {
            selected.Add(new SelectedEntity(entity, collection));
        }

        public SelectedEntity[] SelectedEntities
        {
            get { return selected.ToArray(); }
        }

        /// <summary>
        /// The first selected item, or null for an empty selection.
        /// </summary>
        public SelectedEntity SelectedEntity
        {
            get { return selected.FirstOrDefault(); }
        }

        private IEnumerable<Entity> Entities
        {
            get { return selected.Select(s => s.Entity); }
        }

        public bool IsEmptySelection
        {
            get { return selected.Count == 0; }
        }

        public bool IsSingleSelection
        {
            get { return selected.Count == 1; }
        }

        public bool IsMultipleSelection
        {
            get { return selected.Count > 1; }
        }

        public bool AreOfSameType
        {
            get { return Entities.Select(e => e.GetType()).Distinct().Count() == 1; }
        }

        public bool AreAllFromSameCollection
        {
            get { return selected.Select(s => s.EntityCollection).Distinct().Count() == 1; }
        }

        public bool AreAllLinks
        {
            get { return selected.All(s => s.IsLink); }
        }

        public bool AreAllNotLinks
        {
            get { return selected.All(s => !s.IsLink); }
        }

        public bool AreAllGraphableEntitiesSelected
        {
            get { return Entities.All(e => e is GraphableEntity); }
        }

        public bool AreAllGraphableEntitiesSelectedAndNoActions
        {
            get { return AreAllGraphableEntitiesSelected && !Entities.Any(e => e is Action); }
        }

        /// <summary>
        /// True when a selected item cannot be deleted: a container, a null value, or an entity in
        /// no list.
        /// </summary>
        public bool ContainsNonDeletableTypes
        {
            get { return Entities.Any(e => e is ContainerEntity || e.IsNullValue || e.ParentCollection == null); }
        }

        public bool ContainsReadonlyItems()
        {
            return selected.Any(s => s.Entity.IsReadOnly || (s.EntityCollection != null && s.EntityCollection.IsReadOnly));
        }

        public bool HasReadOnlyChildren()
        {
            return Entities.Any(e => e.HasReadOnlyChildren());
        }

        public bool ContainsQuestionAnswers()
        {
            return Entities.Any(e => e is QuestionAnswer);
        }

        /// <summary>
        /// Each selected entity once, in selection order.
        /// </summary>
        public List<Entity> GetAllUniqueEntities()
        {
            return Entities.Distinct().ToList();
        }

        /// <summary>
        /// The selected entities that may be edited: not read-only, and links only when
        /// editLinkedEntities.
        /// </summary>
        public List<Entity> GetValidListForEditing(bool editLinkedEntities)
        {
            return selected.Where(s => (editLinkedEntities || !s.IsLink) && !s.Entity.IsReadOnly)
                .Select(s => s.Entity).Distinct().ToList();
        }

        public bool CanAllPasteSpecial()
        {
            return !IsEmptySelection && EntityClipboard.Inst.CanPasteSpecial(GetAllUniqueEntities());
        }

        public bool CanAllPasteSpecialRepeat()
        {
            return !IsEmptySelection && EntityClipboard.Inst.CanPasteSpecialRepeat(GetAllUniqueEntities());
        }
    }
}
