/*
 * A typed entity list that wraps an inner List<T>. Every addition goes through Insert and every
 * removal through RemoveAt, including the indexer setter, Add, AddRange, Clear, Remove and the
 * IList members, so they all share one set of checks and notifications. Insert attaches the item
 * to the owner, as parent or as back-link target. RemoveAt detaches it. Both fire the list's own
 * events first, then the owner's, then the case file's. Sort, Clone and ApplyOrder change or copy
 * the inner list directly, outside that path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A list whose items can be put in a new order without removing and adding them.
    /// </summary>
    internal interface IReorderableList
    {
        /// <summary>
        /// Puts the items into the given order in one step, as a reorder rather than as a series of
        /// removals and additions.
        /// </summary>
        void ApplyOrder(object[] ordered);
    }

    /// <summary>
    /// Typed list of entities owned by an entity. In a child collection the owner becomes each
    /// item's Parent; in a link collection (CollectionType with links) the item gets a back-link to
    /// the owner instead. Adding and removing check the owner's read-only state, raise the
    /// Before/After events, the owner's ChildAdded/ChildDeleted and the case file's notifications.
    /// </summary>
    public class EntityList<T> : IBowTieList, IList<T>, IReorderableList where T : Entity
    {
        public delegate void ItemAddedEventHandler(object sender, CollectionModifiedEventArgs e);
        public delegate void ItemRemovedEventHandler(object sender, CollectionModifiedEventArgs e);

        public event ItemAddedEventHandler BeforeItemAdded;
        public event ItemAddedEventHandler ItemAdded;
        public event ItemRemovedEventHandler BeforeItemRemoved;
        public event ItemRemovedEventHandler ItemRemoved;

        private readonly List<T> items = new List<T>();
        private readonly Entity owner;
        private readonly bool allowDuplicateNames;
        /// <summary>
        /// Null until IsLinks first asks Entity.IsLinkCollection; after that the cached answer is
        /// used.
        /// </summary>
        private bool? isLinkCollection;

        /// <summary>
        /// A list with no owner skips parent, back-link, owner and case-file calls, and is never
        /// read-only; Clone builds this kind.
        /// </summary>
        public EntityList()
        {
        }

        public EntityList(Entity owner, bool allowDuplicateNames)
        {
            this.owner = owner;
            this.allowDuplicateNames = allowDuplicateNames;
        }

        public Type ItemType
        {
            get { return typeof(T); }
        }

        public Entity Owner
        {
            get { return owner; }
        }

        public object TreeViewTag { get; set; }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// A list is read-only when its owner is.
        /// </summary>
        public bool IsReadOnly
        {
            get { return owner != null && owner.IsReadOnly; }
        }

        /// <summary>
        /// A read-only owner refuses additions and removals, except while its case file is being
        /// read.
        /// </summary>
        private bool OwnerRefusesChanges
        {
            get
            {
                // Unlike IsReadOnly, this lets a case file that is being read fill the lists of
                // read-only owners; a read-only owner whose case file is deserializing gives
                // false, so Insert and RemoveAt proceed.
                return owner != null && owner.IsReadOnly
                    && !(owner.OwningBowTieCaseFile != null && owner.OwningBowTieCaseFile.IsDeserializing);
            }
        }

        private bool IsLinks
        {
            get
            {
                if (!isLinkCollection.HasValue)
                    isLinkCollection = owner != null && Entity.IsLinkCollection(this);
                return isLinkCollection.Value;
            }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                // A remove followed by an insert, so the old item is detached and the new one
                // attached with all events. Setting the last index of a 3-item list removes at 2,
                // then inserts at 2 == Count, which counts as an append.
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public void Add(T item)
        {
            Insert(items.Count, item);
        }

        public void AddRange(IEnumerable<T> range)
        {
            // The range is copied first, so enumerating it survives handlers changing the source,
            // or the source being this list.
            foreach (T item in range.ToArray())
                Add(item);
        }

        public void Insert(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            if (OwnerRefusesChanges)
                throw new EntityReadOnlyException();
            // Decided before inserting. With Count 3, index 3 is reported to the case file as an
            // addition; index 1 is reported as an insertion at 1.
            bool append = index == items.Count;

            // Fires before any check of index; an out-of-range index then throws from items.Insert
            // after this event has already been raised.
            BeforeItemAdded?.Invoke(this, new CollectionModifiedEventArgs(item));
            items.Insert(index, item);
            if (owner != null)
            {
                // A link collection leaves the item's parent alone and only records the owner as
                // linking to it.
                if (IsLinks)
                    item.AddBackLink(owner, this);
                else
                    item.SetParent(owner, this);
            }
            ItemAdded?.Invoke(this, new CollectionModifiedEventArgs(item));
            if (owner != null)
            {
                owner.RaiseChildAdded(this, item);
                if (append)
                    owner.CaseFileEntityAdded(this, item);
                else
                    owner.CaseFileEntityInserted(this, item, index);
            }
        }

        public bool Remove(T item)
        {
            // Only the first equal occurrence is removed; a missing item raises no events and
            // returns false.
            int index = items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if (OwnerRefusesChanges)
                throw new EntityReadOnlyException();
            // An invalid index throws here, after the read-only check and before any event.
            T item = items[index];

            BeforeItemRemoved?.Invoke(this, new CollectionModifiedEventArgs(item));
            // Called while the item is still in the list.
            if (owner != null)
                owner.CaseFileEntityRemoving(this, item);
            items.RemoveAt(index);
            ItemRemoved?.Invoke(this, new CollectionModifiedEventArgs(item));
            if (owner != null)
            {
                owner.RaiseChildDeleted(this, item);
                // The removed entity still knows its place here, so the case file can tell
                // whether it was part of the tree.
                owner.CaseFileEntityRemoved(this, item);
                if (IsLinks)
                    item.RemoveBackLink(owner, this);
                else
                {
                    // RaiseDeleted comes only for child collections.
                    item.RaiseDeleted(this);
                    // If a handler has already moved the item to another collection, its new
                    // parent is kept.
                    if (item.ParentCollection == this)
                        item.SetParent(null, null);
                }
            }
        }

        public void Clear()
        {
            // Back to front so the remaining indices stay valid; each item gets the full removal
            // sequence.
            for (int i = items.Count - 1; i >= 0; i--)
                RemoveAt(i);
        }

        /// <summary>
        /// Sorts by Text; a reorder notification goes to the owner.
        /// </summary>
        public void Sort()
        {
            // Uses the entities' own CompareTo; like the other overloads, it only reorders the
            // inner list.
            Sort((a, b) => a.CompareTo(b));
        }

        public void Sort(Comparison<T> comparison)
        {
            items.Sort(comparison);
        }

        public void Sort(IComparer<T> comparer)
        {
            items.Sort(comparer);
        }

        /// <summary>
        /// A detached copy holding the same items; the items keep their place in this list.
        /// </summary>
        public object Clone()
        {
            // The copy has no owner, so changes made through it never touch the items' parent or
            // links.
            EntityList<T> copy = new EntityList<T>();
            copy.items.AddRange(items);
            return copy;
        }

        void IReorderableList.ApplyOrder(object[] ordered)
        {
            // No read-only check or events; the result is exactly the contents of ordered, each
            // cast to T, and a wrong type throws during AddRange.
            items.Clear();
            items.AddRange(ordered.Cast<T>());
        }

        #region IList

        object IList.this[int index]
        {
            get { return items[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            // Add always appends, so the new item sits at Count - 1.
            return items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            // Non-T values give false instead of throwing, whereas Insert and the setter cast and
            // can throw InvalidCastException.
            return value is T t && items.Contains(t);
        }

        int IList.IndexOf(object value)
        {
            return value is T t ? items.IndexOf(t) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            if (value is T t)
                Remove(t);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        #endregion
    }
}
