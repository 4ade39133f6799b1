using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Asks the user interface which properties and collections of the copied entity to paste
    /// onto the targets (paste special); Cancel stops the paste.
    /// </summary>
    public class RequestPasteSpecialEvtArgs : EventArgs
    {
        public RequestPasteSpecialEvtArgs(Entity[] targets)
        {
            Targets = targets;
        }

        public Entity[] Targets { get; set; }

        public bool Cancel { get; set; }

        public List<EntityPropertyInfo> PropertiesToBePasted { get; } = new List<EntityPropertyInfo>();

        public List<EntityChildCollectionInfo> CollectionsToBePasted { get; } = new List<EntityChildCollectionInfo>();

        public bool PasteUserDataValues { get; set; }
    }

    /// <summary>
    /// Asks the user interface to add a new entity to the collection, with the given property
    /// values preset; Added is the entity that was added, if any.
    /// </summary>
    public class RequestAddNewEntityEventArgs : EventArgs
    {
        public RequestAddNewEntityEventArgs(IBowTieList collection)
        {
            Collection = collection;
        }

        public IBowTieList Collection { get; private set; }

        public Dictionary<string, object> Defaults { get; } = new Dictionary<string, object>();

        public Entity Added { get; set; }
    }

    /// <summary>
    /// Asks the user interface to edit the selected entities; Cancel means nothing was edited.
    /// </summary>
    public class RequestEditEntitiesEventArgs : EventArgs
    {
        public RequestEditEntitiesEventArgs(List<Entity> selection)
        {
            Selection = selection;
        }

        public List<Entity> Selection { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Asks the user interface to show where an entity (or several) is defined.
    /// </summary>
    public class RequestGoToDefinitionEventArgs : EventArgs
    {
        public RequestGoToDefinitionEventArgs(Entity entity)
            : this(new List<Entity> { entity })
        {
        }

        public RequestGoToDefinitionEventArgs(List<Entity> entities)
        {
            Entities = entities;
        }

        public List<Entity> Entities { get; private set; }

        public bool IsSingleSelection
        {
            get { return Entities.Count == 1; }
        }

        /// <summary>
        /// The first entity of the selection, or null when it is empty.
        /// </summary>
        public Entity Entity
        {
            get { return Entities.Count > 0 ? Entities[0] : null; }
        }
    }

    /// <summary>
    /// Asks the user interface for an overview report of the entities.
    /// </summary>
    public class RequestOverviewReportEventArgs : EventArgs
    {
        public RequestOverviewReportEventArgs(List<Entity> entities)
        {
            Entities = entities;
        }

        public List<Entity> Entities { get; private set; }

        public bool IsSingleSelection
        {
            get { return Entities.Count == 1; }
        }

        public Entity Entity
        {
            get { return Entities.Count > 0 ? Entities[0] : null; }
        }
    }

    /// <summary>
    /// A report asks the user to select the entities of a type to report on; Cancel means the
    /// user declined.
    /// </summary>
    public class IReportRequestSelectionEventArgs : EventArgs
    {
        public Type TypeToSelect { get; set; }

        public bool SelectMultiple { get; set; }

        public List<Entity> Selection { get; set; }

        public bool Cancel { get; set; }
    }
}
