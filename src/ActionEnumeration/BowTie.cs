using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Action = System.Action;

namespace ActionEnumeration
{
    // Utility class that watches for changes in CaseFile collections that individual editors 
    // have an interest in. The editors inform us of their reload actions by calling 
    // SetChangeHandlers(). If anything in a collection of interest changes, we call the 
    // corresponding action to update their display.
    public sealed class CaseFileWatcher : IDisposable
    {
        private Action ReloadIncidents;
        private Action ReloadDocuments;
        private Action ReloadAuditTrails;
        private bool ReloadIncidentsPending;
        private bool ReloadDocumentsPending;
        private bool ReloadAuditTrailsPending;
        private bool InTransaction = false;
        private BowTieCaseFile CaseFile = null;

        // List of the types that affect org units. 
        private Type[] OrgUnitTypes = new Type[2]
        {
            typeof(OrgUnit),
            typeof(BowTieGroup)
        };

        // List of the types that affect incidents
        private Type[] IncidentTypes = new Type[4]
        {
            typeof(Incident),
            typeof(IncidentDiagram),
            typeof(OrgUnit),
            typeof(BowTieGroup)
        };

        // List of the types that affect documents
        private Type[] DocumentTypes = new Type[5]
        {
            typeof(Audit),
            typeof(Questionnaire),
            typeof(FillOut),
            typeof(OrgUnit),
            typeof(BowTieGroup),
        };

        /// <summary>
        /// The current file is taken at construction time because CurrentFileChanged only reports
        /// later switches.
        /// </summary>
        public CaseFileWatcher()
        {
            SetCaseFile(Config.Inst.CurrentFile);
            Config.Inst.CurrentFileChanged += Inst_CurrentFileChanged;
            // Transaction events are hooked for the watcher's whole lifetime, independent of which
            // case file is current.
            HookTransactions();
        }

        private void Inst_CurrentFileChanged(object sender, EventArgs e)
        {
            SetCaseFile(Config.Inst.CurrentFile);
        }

        public void SetCaseFile(BowTieCaseFile file)
        {
            // The reference check keeps the same file from being hooked twice, which would make
            // every change call each action twice.
            if (!ReferenceEquals(file, CaseFile))
            {
                // Unhooking the old file first means it no longer triggers reloads once another
                // file is current. A null file on either side is skipped by the subscribe and
                // unsubscribe methods.
                UnsubscribeFromCaseFile(CaseFile);
                CaseFile = file;
                SubscribeToCaseFile(CaseFile);
            }
        }

        // Call this function to hook up the actions we should call if an
        // interesting collection changes.
        public void SetChangeHandlers(Action reloadIncidents,
                              Action reloadDocuments,
                              Action reloadAuditTrails)
        {
            ReloadIncidents = reloadIncidents;
            ReloadDocuments = reloadDocuments;
            ReloadAuditTrails = reloadAuditTrails;
        }

        // Called internally to hook the CaseFile you pass in (typically, the file that was just loaded)
        protected void SubscribeToCaseFile(BowTieCaseFile caseFile)
        {
            if (caseFile == null)
                return;
            // Hook up to the individual collections of interest
            caseFile.OrgUnitNullValue.PropertiesChanged +=
                       new EventHandler(OrgUnitDataChanged);
            // Additions, deletions, edits and reorders all go through OnEntityItemChanged, so the
            // type lists are the only filter.
            caseFile.EntityAdded += new EntityAddedEventHandler(CaseFile_EntityAdded);
            caseFile.EntityDeleted += new EntityDeletedEventHandler(CaseFile_EntityDeleted);
            caseFile.EntityPropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
            caseFile.CollectionReordered += new CollectionReorderedEventHandler(CaseFile_CollectionReordered);
        }

        // Called internally to unhook a previously hooked CaseFile (typically, when there's another
        // CaseFile being loaded)
        protected void UnsubscribeFromCaseFile(BowTieCaseFile caseFile)
        {
            if (caseFile == null)
                return;
            // Unhook from the individual collections of interest
            caseFile.OrgUnitNullValue.PropertiesChanged -=
                       new EventHandler(OrgUnitDataChanged);
            // Removing a newly created delegate works because delegates compare equal when they
            // share target and method.
            caseFile.EntityAdded -= new EntityAddedEventHandler(CaseFile_EntityAdded);
            caseFile.EntityDeleted -= new EntityDeletedEventHandler(CaseFile_EntityDeleted);
            caseFile.EntityPropertiesChanged -= new EventHandler(OnEntityPropertiesChanged);
            caseFile.CollectionReordered -= new CollectionReorderedEventHandler(CaseFile_CollectionReordered);
        }

        // An item's property(s) have changed
        protected void OnEntityPropertiesChanged(object sender, EventArgs e)
        {
            if (sender == null) return;
            // The sender is the changed entity, so its runtime type decides which editors reload.
            Type entityType = sender.GetType();
            // Pass on the type of the changed entity
            OnEntityItemChanged(entityType);
        }

        // An item has been deleted
        void CaseFile_EntityDeleted(object sender, EntityDeletedEventArgs e)
        {
            // Events without an entity are ignored rather than reported with an unknown type.
            if (e?.DeletedEntity == null) return;
            Type entityType = e.DeletedEntity.GetType();
            // Pass on the type of the entity being deleted
            OnEntityItemChanged(entityType);
        }

        // An item has been added
        private void CaseFile_EntityAdded(object sender, EntityAddedEventArgs e)
        {
            if (e?.AddedEntity == null) return;
            Type entityType = e.AddedEntity.GetType();
            // Pass on the type of the entity being added
            OnEntityItemChanged(entityType);
        }

        // A collection has been reordered
        void CaseFile_CollectionReordered(object sender, CollectionReorderedEventArgs e)
        {
            // Reorders of link collections are ignored. For other collections the declared item
            // type is used, since a reorder carries no single entity.
            if (Entity.IsLinkCollection(e.Collection)) return;
            Type entityType = e.Collection.ItemType;
            OnEntityItemChanged(entityType);
        }

        // The organizational data list of organization names or levels has changed
        private void OrgUnitDataChanged(object sender, EventArgs e)
        {
            // A change to the org-unit null value is reported as an OrgUnit change, so it reaches
            // all three editors.
            OnEntityItemChanged(typeof(OrgUnit));
        }

        // Someone has indicated a possible change to one of the types. Check to see if it's something we're interested
        // in updating an editor over. Start the editor update unless we're in a transaction, in which case buffer the editor updates.
        private void OnEntityItemChanged(Type entityType)
        {
            // Matching is by exact runtime type, so a subclass of a listed type is not recognised.
            // OrgUnit and BowTieGroup are in all three lists, so a change to either triggers all
            // three reload actions.
            bool affectsOrgUnits = Array.IndexOf<Type>(OrgUnitTypes, entityType) >= 0;
            bool affectsIncidents = Array.IndexOf<Type>(IncidentTypes, entityType) >= 0;
            bool affectsDocuments = Array.IndexOf<Type>(DocumentTypes, entityType) >= 0;
            // Inside a transaction only flags are set, so any number of changes in one batch
            // collapses into at most one call per action when the transaction ends.
            if (InTransaction)
            {
                // Record the change but don't do any UI updating
                if (affectsIncidents)
                    ReloadIncidentsPending = true;
                if (affectsDocuments)
                    ReloadDocumentsPending = true;
                if (affectsOrgUnits)
                    ReloadAuditTrailsPending = true;
                return;
            }
            // Not in a transaction; update all interested editors
            if (affectsIncidents)
                ReloadIncidents?.Invoke();
            if (affectsDocuments)
                ReloadDocuments?.Invoke();
            if (affectsOrgUnits)
                ReloadAuditTrails?.Invoke();
        }

        // We may have been buffering editor reloads while modifying multiple items in the file. Do them now.
        private void DoPendingEditorUpdates()
        {
            if (ReloadIncidentsPending)
            {
                // The flag is cleared before the call, so it is already cleared even if the action
                // throws, and a change raised during the call is not lost to a later reset.
                ReloadIncidentsPending = false;
                ReloadIncidents?.Invoke();
            }
            if (ReloadDocumentsPending)
            {
                ReloadDocumentsPending = false;
                ReloadDocuments?.Invoke();
            }
            if (ReloadAuditTrailsPending)
            {
                ReloadAuditTrailsPending = false;
                ReloadAuditTrails?.Invoke();
            }
        }

        // Subscribe and unsubscribe to the transaction start/end
        private void HookTransactions()
        {
            CommandManager.Inst.TransactionBegun += new EventHandler(CommandManager_TransactionBegun);
            CommandManager.Inst.TransactionEnded += new EventHandler(CommandManager_TransactionEnded);
        }

        private void UnhookTransactions()
        {
            CommandManager.Inst.TransactionBegun -= new EventHandler(CommandManager_TransactionBegun);
            CommandManager.Inst.TransactionEnded -= new EventHandler(CommandManager_TransactionEnded);
        }

        // A set of changes is starting
        void CommandManager_TransactionBegun(object sender, EventArgs e)
        {
            InTransaction = true;
        }

        // A set of changes has ended
        void CommandManager_TransactionEnded(object sender, EventArgs e)
        {
            // Pending reloads run right after the flag is cleared, so changes raised by the reload
            // actions themselves are handled immediately.
            InTransaction = false;
            DoPendingEditorUpdates();
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        protected void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                ReloadDocuments = null;
                ReloadIncidents = null;
                ReloadAuditTrails = null;
                // Config.Inst and CommandManager.Inst hold references to this watcher through
                // their events. Dropping those subscriptions here lets a disposed watcher be
                // collected, and it stops calling editors that are gone.
                Config.Inst.CurrentFileChanged -= Inst_CurrentFileChanged;
                UnsubscribeFromCaseFile(CaseFile);
                UnhookTransactions();
                CaseFile = null;
            }
        }
    }

    // Represents an item in a TreeView.
    // Generic parameter: data type for the associated Tag
    public sealed class TreeNode2<tValTagItemType> : ITreeNode
    {
        // Private fields and corresponding properties:

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Guid id;
        // Globally unique identifier for this tree entry

        public Guid Id
        {
            get => id;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly tValTagItemType tagItem;
        // Data associated with this tree entry

        private tValTagItemType TagItem
        {
            get => tagItem;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly List<TreeNode2<tValTagItemType>> children;
        /// The children of this tree entry

        public List<TreeNode2<tValTagItemType>> Children
        {
            get => children;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ITreeNode parent;
        // The parent of this tree entry

        public ITreeNode Parent
        {
            get => parent;
            internal set => parent = value;
        }

        // The children of this tree entry, as seen through ITreeNode
        IEnumerable<ITreeNode> ITreeNode.Children
        {
            // Returns a new array each time, so callers iterating it are unaffected by later
            // changes to Children.
            get => Children?.Cast<ITreeNode>().ToArray();
        }

        // An alias for TagItem exposed through ITreeNode
        public object Tag
        {
            get => TagItem;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string text;
        /// Text that appears in this TreeView entry

        public string Text
        {
            get => text;
            set => text = value;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool initiallyExpanded;
        /// Whether this node is initially expanded

        public bool InitiallyExpanded
        {
            get => initiallyExpanded;
            set => initiallyExpanded = value;
        }

        // Constructor

        public TreeNode2(
            tValTagItemType t,
            Guid id,
            string text)
        {
            tagItem = t;
            this.id = id;
            Text = text;
            // Children always starts as an empty list, so callers may add to it without a null
            // check.
            children = new List<TreeNode2<tValTagItemType>>();
        }

        // Create a hierarchy of TreeItems for the items in ItemList. 
        // Items for which IdFunc returns Guid.Empty are left out.
        // TextFunc returns the text to be displayed for each item.
        // ParentIdFunc returns Guid.Empty or null for the root

        public static List<TreeNode2<T0>> BuildTreeByParentGuid<T0>(
            IEnumerable<T0> ItemList,
            Func<T0, string> TextFunc,
            Func<T0, Guid> IdFunc,
            Func<T0, Nullable<Guid>> ParentIdFunc)
        {
            // Ids must be unique apart from Guid.Empty, because Dictionary.Add throws
            // ArgumentException on a second non-empty id.
            var collection = new Dictionary<Guid, TreeNode2<T0>>();

            foreach (var t in ItemList)
            {
                Guid id = IdFunc(t);
                // The root of the tree (or subtree) has an ID of Guid.Empty
                // so exclude it from the dictionary (if we did add it to the
                // dictionary, we'll get an exception thrown when we try to 
                // add the entry with Guid.Empty). Note that two entries could
                // legitimately have duplicate guids that both map to Guid.Empty,
                // but that's OK; it's legitimate for that guid to be ignored in 
                // creating the tree
                if (id.Equals(Guid.Empty))
                    continue;
                string text = TextFunc(t);
                var item = new TreeNode2<T0>(t, id, text);
                // The first pass only collects nodes, so an item may come before or after its
                // parent in ItemList.
                collection.Add(id, item);
            }

            // Now add the items at each level to their parent node.
            // We have to establish the parent links in a separate
            // pass; otherwise, if we considered the child before the
            // parent was added the collection, we could not create the 
            // parent-child link.

            foreach (var item in collection.Values)
            {
                // A null parent id, Guid.Empty, or an id not present in the list all leave Parent
                // null, so that item becomes a root. For example, A (parent null), B (parent A)
                // and C (parent of an id not in the list) give roots A and C, with B under A.
                Nullable<Guid> parentId = ParentIdFunc(item.TagItem);
                if (parentId.HasValue)
                {
                    Guid id = parentId.Value;
                    TreeNode2<T0> parent;
                    // Items whose own id is Guid.Empty never reach this pass, so a child that
                    // points at one of them ends up as a root.
                    if (collection.TryGetValue(id, out parent))
                    {
                        // Found the parent
                        item.Parent = parent;
                        parent.Children.Add(item);
                    }
                }
            }

            // The roots of the TreeItem hierarchy we created are the
            // TreeItems that haven't been assigned a parent. Return those.

            return collection.Values.Where(item => item.Parent == null).ToList();
        }

        // For each item in ItemList that is an entity, plus all its descendants 
        // within the ItemList, create a TreeItem. To use this function, the entities 
        // you have should be assembled already such that all the child entities are 
        // within their parent, grandparent, or whatever within the same collection--these 
        // first-level  entities should have been returned in calls to 
        // Entity.EnumerateHierarchy() when you generate the list.
        //
        // TextFunc can be null or can return text to override the entity's default description
        //

        public static List<TreeNode2<Entity>> BuildEntityTree(
            IEnumerable<EntityUtility.EntityItem> ItemList,
            Func<Entity, string> TextFunc = null)
        {
            // This will be our returned list of TreeItems.
            var treeItems = new List<TreeNode2<Entity>>();

            foreach (EntityUtility.EntityItem item in ItemList)
            {
                Entity entity = item.Tag;
                // An entity with Guid.Empty is skipped together with its nested Items, so its
                // whole subtree is left out.
                Guid id = entity.Guid;

                // The root of the tree (or subtree) has an ID of Guid.Empty
                // so ignore it. Note that two entries could legitimately have 
                // duplicate guids that both map to Guid.Empty, but that's OK; it's 
                // legitimate for that guid to be ignored in creating the tree
                if (id.Equals(Guid.Empty))
                    continue;

                // Default the entity text to the description from the entity:
                string text;
                if (TextFunc == null)
                {
                    EntityPropertyInfo codeName;
                    EntityPropertyInfo description;
                    EntityPropertyInfo fullText;
                    // Only the description property is used here. Code name and full text are
                    // fetched because the call returns all three.
                    Entity.GetCodeNameAndDescrProperties(entity.GetType(), out codeName, out description, out fullText);
                    // Fall back to the entity's own text when there is no description property
                    if (description != null)
                        text = (string)description.GetPropertyValue(entity);
                    else
                        text = entity.Text;
                }
                else
                    // Override the entity text:
                    text = TextFunc(entity);

                var newItem = new TreeNode2<Entity>(entity, id, text);
                treeItems.Add(newItem);

                // Recurse and process this entity's children (which start as EntityItems) if it has any:
                if (item.Items != null && item.Items.Any())
                {
                    // Children are built with the same TextFunc, so an override applies at every
                    // depth. The child nodes are added to Children, but their Parent stays null.
                    List<TreeNode2<Entity>> childTreeItems = TreeNode2<Entity>.BuildEntityTree(item.Items, TextFunc);
                    // Copy the child nodes over from the recursion:
                    newItem.Children.AddRange(childTreeItems);
                }
            }

            return treeItems;
        }

        // Create and return a list of treeitems, one for each item in ItemList, where
        // ChildrenFunc returns the children of each item. We recurse into the children
        // to construct the treeitem hierarchy. TextFunc is required and is used to get
        // the text to be displayed by each treeitem.

        public static List<TreeNode2<T0>> BuildNestedTree<T0>(
            IEnumerable<T0> ItemList,
            Func<T0, string> TextFunc,
            Func<T0, IEnumerable<T0>> ChildrenFunc)
                where T0 : Entity
        {
            var entityItems = new List<TreeNode2<T0>>();

            foreach (var item in ItemList)
            {
                var entity = item as T0;
                // Unlike the other builders, this one keeps items whose Guid is Guid.Empty. A null
                // item throws when Guid is read.
                var newItem = new TreeNode2<T0>(entity, entity.Guid, TextFunc(entity));
                entityItems.Add(newItem);
                // Recurse and process this item's children
                List<TreeNode2<T0>> childItems = TreeNode2<T0>.BuildNestedTree<T0>(ChildrenFunc(entity), TextFunc, ChildrenFunc);
                // Copy child items to the new item we've created for the parent
                newItem.Children.AddRange(childItems);
            }
            return entityItems;
        }
    }
}
