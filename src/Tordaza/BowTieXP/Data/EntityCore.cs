using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Base of every model object of a case file: identity (UniqueID, Guid), place in the tree
    /// (Parent, ParentCollection), read-only state, back-links, user data, edit state and the
    /// entry points through which BowTieXmlWriter and XmlCaseReader store and restore it.
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>
        /// Tree icon of an entity.
        /// </summary>
        public enum ImageIndex
        {
            BallPurple,
            BallGreen,
            BallBlue,
            BallRed,
            PlusSignYellow,
            TriangleDownBlue,
            TriangleRightYellow,
            ArrowRightGreen,
            SquareGreen,
            SquareYellow,
            SquareBlue,
            CrossRed,
            Control,
        }

        private readonly BowTieCaseFile owningBowTieCaseFile;
        private int uniqueID;
        private Guid guid;
        private Entity parent;
        private IBowTieList parentCollection;
        private bool isNullValue;
        private readonly List<BackLink> backLinks = new List<BackLink>();
        private readonly List<PropertyBackLink> propertyBackLinks = new List<PropertyBackLink>();
        private readonly UserDataCollection userData;

        private bool inEdit;
        private EntityPropertyInfo[] editStateProperties;
        private Dictionary<string, string> editStateUserData;

        /// <summary>
        /// Read-only state set through ICanSetReadOnly.SetReadOnly; null leaves the decision to
        /// the parent.
        /// </summary>
        protected bool? readOnlyOverride;

        protected Entity(BowTieCaseFile owner)
        {
            owningBowTieCaseFile = owner;
            guid = Guid.NewGuid();
            userData = new UserDataCollection(this);
        }

        #region Identity and place in the tree

        public BowTieCaseFile OwningBowTieCaseFile
        {
            get { return owningBowTieCaseFile; }
        }

        /// <summary>
        /// Number of the entity within one written file; links are written as this number.
        /// </summary>
        public int UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }

        public Guid Guid
        {
            get { return guid; }
        }

        internal void SetGuid(Guid value)
        {
            guid = value;
        }

        /// <summary>
        /// The entity owning the collection this entity is a child of, or null.
        /// </summary>
        public Entity Parent
        {
            get { return parent; }
        }

        public IBowTieList ParentCollection
        {
            get { return parentCollection; }
        }

        internal void SetParent(Entity newParent, IBowTieList newParentCollection)
        {
            parent = newParent;
            parentCollection = newParentCollection;
        }

        /// <summary>
        /// True for the placeholder object a case file holds for "no value" of a lookup type.
        /// </summary>
        public bool IsNullValue
        {
            get { return isNullValue; }
            internal set { isNullValue = value; }
        }

        /// <summary>
        /// Set by XmlCaseReader for entities read from a file.
        /// </summary>
        public bool IsInCaseFile { get; set; }

        /// <summary>
        /// True when the entity hangs, through its parents, under a container of the case file.
        /// </summary>
        public virtual bool IsPartOfCaseFileTree
        {
            get { return parent != null && parent.IsPartOfCaseFileTree; }
        }

        public virtual string Text
        {
            get { return GetType().Name; }
        }

        public override string ToString()
        {
            return Text;
        }

        public object TreeViewTag { get; set; }

        public virtual ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallBlue; }
        }

        public virtual bool AllowAddChildren
        {
            get { return !IsReadOnly; }
        }

        /// <summary>
        /// The collection new children are added to, or null when the entity has none.
        /// </summary>
        public virtual IBowTieList Children
        {
            get
            {
                IBowTieList[] collections = GetNonLinkedChildCollections();
                return collections.Length > 0 ? collections[0] : null;
            }
        }

        public virtual bool LeftToRight
        {
            get { return true; }
        }

        public T GetNearestParent<T>() where T : Entity
        {
            for (Entity p = parent; p != null; p = p.Parent)
                if (p is T found)
                    return found;
            return null;
        }

        public IEnumerable<Entity> GetParentsUntilTrue(Func<Entity, bool> stop, bool includeSelf)
        {
            List<Entity> result = new List<Entity>();
            for (Entity p = includeSelf ? this : parent; p != null; p = p.Parent)
            {
                result.Add(p);
                if (stop(p))
                    break;
            }
            return result;
        }

        public Type GetEntityType()
        {
            return GetType();
        }

        /// <summary>
        /// Every entity of type T owned, at any depth, by this entity's child collections.
        /// </summary>
        public List<T> GetAllContainedOfType<T>() where T : Entity
        {
            List<T> result = new List<T>();
            CollectContained(this, result);
            return result;
        }

        private static void CollectContained<T>(Entity e, List<T> result) where T : Entity
        {
            foreach (IBowTieList list in e.GetNonLinkedChildCollections())
                foreach (Entity child in list)
                {
                    if (child is T t)
                        result.Add(t);
                    CollectContained(child, result);
                }
        }

        /// <summary>
        /// Every entity of type T that this entity, or one it owns, links to.
        /// </summary>
        public List<T> GetAllContainedLinksOfType<T>() where T : Entity
        {
            List<T> result = new List<T>();
            List<Entity> owners = new List<Entity> { this };
            owners.AddRange(GetAllContainedOfType<Entity>());
            foreach (Entity owner in owners)
                foreach (IBowTieList list in owner.GetLinkedChildCollections())
                    foreach (Entity linked in list)
                        if (linked is T t && !result.Contains(t))
                            result.Add(t);
            return result;
        }

        public string GetShortenedText(int maxLength, bool addEllipsis)
        {
            string text = Text ?? "";
            if (text.Length <= maxLength)
                return text;
            return addEllipsis ? text.Substring(0, Math.Max(0, maxLength - 3)) + "..." : text.Substring(0, maxLength);
        }

        public int CompareTo(Entity other)
        {
            if (other == null)
                return 1;
            return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Read-only guard

        /// <summary>
        /// An entity is read-only when it was set so, else when its parent is.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get
            {
                if (readOnlyOverride.HasValue)
                    return readOnlyOverride.Value;
                if (parent != null)
                    return parent.IsReadOnly;
                return false;
            }
        }

        /// <summary>
        /// Called by property setters before a field is assigned: a read-only entity refuses the
        /// change.
        /// </summary>
        internal virtual void EnsureWritable()
        {
            if (IsReadOnly)
                throw new EntityReadOnlyException(string.Format("{0} is read only", GetType().Name));
        }

        /// <summary>
        /// Called by the setter of a linked property before the value is stored: a missing value
        /// is given as the case file's null value, never as null.
        /// </summary>
        protected void AssertSetAllowed(Type ownerType, Entity value)
        {
            if (value == null)
                throw new ArgumentNullException("value", string.Format("A property of {0} cannot be set to null; use the null value", ownerType.Name));
        }

        /// <summary>
        /// A linked value must belong to the same case file as this entity.
        /// </summary>
        protected void ValidateNewPropertyValue(Entity value)
        {
            if (value != null && value.OwningBowTieCaseFile != null && owningBowTieCaseFile != null
                && value.OwningBowTieCaseFile != owningBowTieCaseFile)
                throw new ArgumentException("The value belongs to another case file");
        }

        internal static void ValidateDateTime(DateTime value)
        {
            if (value != DateTime.MinValue && (value.Year < 1753 || value.Year > 9999))
                throw new ArgumentOutOfRangeException("value", "Date out of range");
        }

        public bool HasReadOnlyChildren()
        {
            foreach (Entity child in GetAllContainedOfType<Entity>())
                if (child.IsReadOnly)
                    return true;
            return false;
        }

        #endregion

        #region Back-links

        public BackLink[] BackLinks
        {
            get { return backLinks.ToArray(); }
        }

        public int BackLinkCount
        {
            get { return backLinks.Count; }
        }

        public PropertyBackLink[] PropertyBackLinks
        {
            get { return propertyBackLinks.ToArray(); }
        }

        public int PropertyBackLinkCount
        {
            get { return propertyBackLinks.Count; }
        }

        internal void AddBackLink(Entity linkOwner, IBowTieList collection)
        {
            backLinks.Add(new BackLink(linkOwner, this, collection));
            CaseFileBacklinksChanged(true, linkOwner);
        }

        internal void RemoveBackLink(Entity linkOwner, IBowTieList collection)
        {
            int i = backLinks.FindIndex(b => b.Parent == linkOwner && b.CollectionInParent == collection);
            if (i >= 0)
            {
                backLinks.RemoveAt(i);
                CaseFileBacklinksChanged(false, linkOwner);
            }
        }

        /// <summary>
        /// Called on the old value of a linked property before it is replaced: the property no
        /// longer points at this entity.
        /// </summary>
        internal void NotifyBeforePropertyChanged(Entity propertyOwner, string propertyName)
        {
            int i = propertyBackLinks.FindIndex(b => b.PropertyOwner == propertyOwner && b.PropertyName == propertyName);
            if (i >= 0)
            {
                propertyBackLinks.RemoveAt(i);
                OnPropertyBacklinksChanged();
            }
        }

        /// <summary>
        /// Called on the new value of a linked property after it is stored.
        /// </summary>
        internal void NotifyAfterPropertyChanged(Entity propertyOwner, string propertyName)
        {
            propertyBackLinks.Add(new PropertyBackLink(propertyOwner, propertyName));
            OnPropertyBacklinksChanged();
        }

        private void OnPropertyBacklinksChanged()
        {
            PropertyBacklinksChangedEventArgs e = new PropertyBacklinksChangedEventArgs(this);
            PropertyBacklinksChanged?.Invoke(this, e);
            CaseFilePropertyBacklinksChanged(e);
        }

        /// <summary>
        /// Points every property that holds this entity at the replacement instead.
        /// </summary>
        protected virtual void ReplacePropertyBacklinksWithCore(Entity replacement)
        {
            foreach (PropertyBackLink link in propertyBackLinks.ToArray())
                link.PropertyOwner.SetLinkedProperty(link.PropertyName, replacement);
        }

        #endregion

        #region Events

        public event EventHandler PropertiesChanged;
        public event ChildAddedEventHandler ChildAdded;
        public event ChildDeletedEventHandler ChildDeleted;
        public event EntityDeletedEventHandler Deleted;
        public event CollectionReorderedEventHandler CollectionReordered;
        public event LinkedChildPropertiesChangedEventHandler LinkedChildPropertiesChanged;
        public event PropertyBacklinksChangedEventHandler PropertyBacklinksChanged;

        /// <summary>
        /// Raises PropertiesChanged on this entity and passes the change to the case file.
        /// </summary>
        internal void OnPropertiesChanged()
        {
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
            CaseFileEntityPropertiesChanged();
        }

        internal void OnEntityEdited()
        {
            OnPropertiesChanged();
        }

        internal virtual void OnPropertyChanging(string propertyName, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Listens to the properties of a linked value, so that a change there is reported as
        /// LinkedChildPropertiesChanged of this entity.
        /// </summary>
        protected void SubscribePropertiesChangedHandler(Entity value)
        {
            if (value != null)
                value.PropertiesChanged += LinkedValuePropertiesChanged;
        }

        protected void UnsubscribePropertiesChangedHandler(Entity value)
        {
            if (value != null)
                value.PropertiesChanged -= LinkedValuePropertiesChanged;
        }

        private void LinkedValuePropertiesChanged(object sender, EventArgs e)
        {
            LinkedChildPropertiesChanged?.Invoke(this, new LinkedChildPropertiesChangedEventArgs(this, (Entity)sender));
        }

        internal void RaiseChildAdded(IBowTieList collection, Entity child)
        {
            ChildAdded?.Invoke(this, new ChildAddedEventArgs(collection, child));
        }

        internal void RaiseChildDeleted(IBowTieList collection, Entity child)
        {
            ChildDeleted?.Invoke(this, new ChildDeletedEventArgs(collection, child));
        }

        internal void RaiseDeleted(IBowTieList collection)
        {
            Deleted?.Invoke(this, new EntityDeletedEventArgs(collection, this));
        }

        internal void RaiseCollectionReordered(CollectionReorderedEventArgs e)
        {
            CollectionReordered?.Invoke(this, e);
            CaseFileCollectionReordered(e);
        }

        #endregion

        #region User data

        public UserDataCollection UserData
        {
            get { return userData; }
        }

        #endregion

        #region Edit state

        public bool InEdit
        {
            get { return inEdit; }
        }

        /// <summary>
        /// Takes a snapshot of the editable properties and the user data; CancelEdit returns to
        /// it.
        /// </summary>
        public virtual void BeginEdit()
        {
            if (inEdit)
                return;
            editStateProperties = GetEditableEntityPropertyInfos();
            editStateUserData = userData.GetValues();
            inEdit = true;
        }

        public virtual void EndEdit()
        {
            EndEditWithoutUndo();
        }

        /// <summary>
        /// Ends the edit; when anything changed, PropertiesChanged is raised.
        /// </summary>
        public virtual void EndEditWithoutUndo()
        {
            if (!inEdit)
                return;
            bool changed = HasChanges();
            inEdit = false;
            if (changed)
                OnEntityEdited();
        }

        public virtual void CancelEdit()
        {
            if (!inEdit)
                return;
            inEdit = false;
            ApplyEditState(editStateProperties, editStateUserData);
        }

        /// <summary>
        /// True when a property or user data value differs from the snapshot of BeginEdit.
        /// </summary>
        public bool HasChanges()
        {
            if (!inEdit)
                return false;
            foreach (EntityPropertyInfo p in editStateProperties)
                if (!Equals(p.PropertyValue, p.GetPropertyValue(this)))
                    return true;
            Dictionary<string, string> now = userData.GetValues();
            if (now.Count != editStateUserData.Count)
                return true;
            foreach (KeyValuePair<string, string> kv in now)
                if (!editStateUserData.TryGetValue(kv.Key, out string old) || old != kv.Value)
                    return true;
            return false;
        }

        public void GetEditState(out EntityPropertyInfo[] properties, out Dictionary<string, string> userDataValues)
        {
            properties = editStateProperties ?? GetEditableEntityPropertyInfos();
            userDataValues = editStateUserData ?? userData.GetValues();
        }

        /// <summary>
        /// Sets the properties and the user data back to the given values.
        /// </summary>
        public void ApplyEditState(EntityPropertyInfo[] properties, Dictionary<string, string> userDataValues)
        {
            foreach (EntityPropertyInfo p in properties)
                if (!Equals(p.PropertyValue, p.GetPropertyValue(this)))
                    p.ReflectedProperty.SetValue(this, p.PropertyValue, null);
            if (userDataValues != null)
                userData.SetValues(userDataValues);
        }

        /// <summary>
        /// Compares the given earlier values with the current ones and reports the change once.
        /// </summary>
        public void ApplyPropertyInfos(EntityPropertyInfo[] previous)
        {
            foreach (EntityPropertyInfo p in previous)
                if (!Equals(p.PropertyValue, p.GetPropertyValue(this)))
                {
                    PropertiesChanged?.Invoke(this, EventArgs.Empty);
                    return;
                }
        }

        #endregion

        #region Properties by name

        private PropertyInfo FindProperty(string propertyName)
        {
            PropertyInfo p = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (p == null)
                throw new ArgumentException(string.Format("{0} has no property {1}", GetType().Name, propertyName));
            return p;
        }

        public object GetProperty(string propertyName)
        {
            return FindProperty(propertyName).GetValue(this, null);
        }

        public void SetProperty(string propertyName, object value)
        {
            SetPropertyWithoutUndo(propertyName, value);
        }

        public void SetPropertyWithoutUndo(string propertyName, object value)
        {
            FindProperty(propertyName).SetValue(this, value, null);
            OnPropertiesChanged();
        }

        /// <summary>
        /// Sets this entity's properties to the values of the given infos, through their setters.
        /// </summary>
        public void CopyEntityPropertiesFrom(EntityPropertyInfo[] properties)
        {
            foreach (EntityPropertyInfo p in properties)
            {
                PropertyInfo target = GetType().GetProperty(p.PropertyName, BindingFlags.Instance | BindingFlags.Public);
                if (target != null && target.CanWrite && target.GetSetMethod() != null)
                    target.SetValue(this, p.PropertyValue, null);
            }
        }

        /// <summary>
        /// Sets a linked property while a file is read (the pending links of XmlCaseReader).
        /// </summary>
        internal void SetLinkedProperty(string propertyName, Entity value)
        {
            FindProperty(propertyName).SetValue(this, value, null);
        }

        /// <summary>
        /// The public read/write properties, each with its current value.
        /// </summary>
        public EntityPropertyInfo[] GetEditableEntityPropertyInfos()
        {
            List<EntityPropertyInfo> result = new List<EntityPropertyInfo>();
            foreach (PropertyInfo p in GetEditableProperties(GetType()))
                result.Add(new EntityPropertyInfo(p, p.GetValue(this, null)));
            return result.ToArray();
        }

        /// <summary>
        /// The calculated properties (described, read-only) with their current values.
        /// </summary>
        public EntityPropertyInfo[] GetCalculatedDataPropertyInfos()
        {
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.GetSetMethod() == null && p.GetIndexParameters().Length == 0
                    && p.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true).Length > 0
                    && !typeof(IBowTieList).IsAssignableFrom(p.PropertyType))
                .Select(p => new EntityPropertyInfo(p, p.GetValue(this, null))).ToArray();
        }

        public static EntityPropertyInfo[] GetEditableEntityPropertyInfosForType(Type type)
        {
            return GetEditableProperties(type).Select(p => new EntityPropertyInfo(p)).ToArray();
        }

        private static IEnumerable<PropertyInfo> GetEditableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() != null
                    && p.GetIndexParameters().Length == 0
                    && p.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true).Length > 0);
        }

        #endregion

        #region Child collections

        public static bool IsLinkCollection(IBowTieList list)
        {
            if (list == null || list.Owner == null)
                return false;
            foreach (EntityChildCollectionInfo info in GetChildCollectionInfosForType(list.Owner.GetType()))
                if (info.IsLinkCollection && info.PropertyInfo.GetValue(list.Owner, null) == list)
                    return true;
            return false;
        }

        public static EntityChildCollectionInfo[] GetChildCollectionInfosForType(Type type)
        {
            return CollectionInfosForType(type, PropertyMetadataCache.GetAllLinkProperties);
        }

        public static EntityChildCollectionInfo[] GetLinkedChildCollectionInfosForType(Type type)
        {
            return CollectionInfosForType(type, PropertyMetadataCache.GetLinkedProperties);
        }

        public static EntityChildCollectionInfo[] GetNonLinkedChildCollectionInfosForType(Type type)
        {
            return CollectionInfosForType(type, PropertyMetadataCache.GetUnlinkedProperties);
        }

        private delegate void CollectionPropertyFinder(Type type, out PropertyInfo[] properties, out CollectionTypeAttribute[] attributes);

        private static EntityChildCollectionInfo[] CollectionInfosForType(Type type, CollectionPropertyFinder find)
        {
            find(type, out PropertyInfo[] properties, out CollectionTypeAttribute[] attributes);
            EntityChildCollectionInfo[] result = new EntityChildCollectionInfo[properties.Length];
            for (int i = 0; i < properties.Length; i++)
                result[i] = new EntityChildCollectionInfo(type, properties[i], attributes[i]);
            return result;
        }

        private EntityChildCollectionInfo[] LoadedInfos(EntityChildCollectionInfo[] infos)
        {
            foreach (EntityChildCollectionInfo info in infos)
                info.LoadCollection(this);
            return infos;
        }

        public EntityChildCollectionInfo[] GetChildCollectionInfos()
        {
            return LoadedInfos(GetChildCollectionInfosForType(GetType()));
        }

        public EntityChildCollectionInfo[] GetLinkedChildCollectionInfos()
        {
            return LoadedInfos(GetLinkedChildCollectionInfosForType(GetType()));
        }

        public EntityChildCollectionInfo[] GetNonLinkedChildCollectionInfos()
        {
            return LoadedInfos(GetNonLinkedChildCollectionInfosForType(GetType()));
        }

        private IBowTieList[] CollectionsOf(Func<Type, PropertyInfo[]> properties)
        {
            return properties(GetType()).Select(p => (IBowTieList)p.GetValue(this, null)).Where(l => l != null).ToArray();
        }

        public IBowTieList[] GetChildCollections()
        {
            return CollectionsOf(PropertyMetadataCache.GetAllLinkProperties);
        }

        public IBowTieList[] GetLinkedChildCollections()
        {
            return CollectionsOf(PropertyMetadataCache.GetLinkedProperties);
        }

        public IBowTieList[] GetNonLinkedChildCollections()
        {
            return CollectionsOf(PropertyMetadataCache.GetUnlinkedProperties);
        }

        #endregion

        #region Reading and writing

        /// <summary>
        /// Entry point of BowTieXmlWriter: writes the entity through its own Serialize override.
        /// </summary>
        internal void WriteTo(BowTieXmlWriter writer)
        {
            Serialize(writer);
        }

        /// <summary>
        /// Entry point of XmlCaseReader: reads the entity through its own Deserialize override.
        /// </summary>
        internal void ReadEntity(XmlCaseReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// Writes the fields every entity has: the number links refer to, the Guid and the user
        /// data. Each override calls this first and then writes its own fields.
        /// </summary>
        internal virtual void Serialize(BowTieXmlWriter writer)
        {
            Serialize((IEntityWriter)writer);
        }

        internal virtual void Deserialize(XmlCaseReader reader)
        {
            Deserialize((IEntityReader)reader);
        }

        /// <summary>
        /// The same, for an entity written through IEntityWriter.
        /// </summary>
        internal virtual void Serialize(IEntityWriter writer)
        {
            BowTieXmlWriter w = (BowTieXmlWriter)writer;
            if (uniqueID <= 0)
                uniqueID = w.GetNextId();
            w.WriteValue("ID", uniqueID);
            w.WriteValue("Guid", guid);
            userData.Serialize(w);
        }

        internal virtual void Deserialize(IEntityReader entityReader)
        {
            XmlCaseReader reader = (XmlCaseReader)entityReader;
            reader.MoveToContentElement();
            if (reader.Reader.Name != "ID")
                return;
            uniqueID = reader.ReadOptionalInt("ID");
            if (uniqueID >= 0)
                reader.AddEntity(this);
            reader.MoveToContentElement();
            if (reader.Reader.Name == "Guid")
                guid = reader.ReadGuidElement("Guid");
            reader.MoveToContentElement();
            if (reader.Reader.Name == "UserDataCollection")
                userData.Deserialize(reader);
        }

        /// <summary>
        /// Numbers this entity and every entity it owns for one write, before anything is
        /// written, so that a link can refer to an entity written later in the file.
        /// </summary>
        internal void AssignUniqueIds(BowTieXmlWriter writer)
        {
            uniqueID = writer.GetNextId();
            foreach (IBowTieList list in GetNonLinkedChildCollections())
                foreach (Entity child in list)
                    child.AssignUniqueIds(writer);
        }

        /// <summary>
        /// Called by XmlCaseReader after the entity is read.
        /// </summary>
        internal virtual void AfterRead()
        {
        }

        #endregion

        #region Validation

        public virtual ValidationError[] Validate()
        {
            return new ValidationError[0];
        }

        #endregion

        #region Order in the parent collection

        /// <summary>
        /// Lets a class give its own text for a property value; false leaves the default text.
        /// </summary>
        protected virtual bool TryGetPropertyValueAsStringSpecialized(string propName, object value, ref string valueString)
        {
            return false;
        }

        public virtual bool CanMoveUp
        {
            get { return parentCollection != null && !parentCollection.IsReadOnly && parentCollection.IndexOf(this) > 0; }
        }

        public virtual bool CanMoveDown
        {
            get
            {
                if (parentCollection == null || parentCollection.IsReadOnly)
                    return false;
                int i = parentCollection.IndexOf(this);
                return i >= 0 && i < parentCollection.Count - 1;
            }
        }

        /// <summary>
        /// Swaps the entity with the one before it in its parent collection.
        /// </summary>
        public virtual void MoveUp()
        {
            if (CanMoveUp)
                SwapWithNext(parentCollection, parentCollection.IndexOf(this) - 1);
        }

        public virtual void MoveDown()
        {
            if (CanMoveDown)
                SwapWithNext(parentCollection, parentCollection.IndexOf(this));
        }

        private static void SwapWithNext(IBowTieList list, int index)
        {
            int[] order = Enumerable.Range(0, list.Count).ToArray();
            order[index] = index + 1;
            order[index + 1] = index;
            ReorderWithoutUndo(list, order);
        }

        /// <summary>
        /// Puts the items of the list in a new order: item i of the result is item order[i] of
        /// the list before. The owner and the case file are told of the reorder.
        /// </summary>
        public static void ReorderWithoutUndo(IBowTieList list, int[] order)
        {
            if (!CanReorder(list))
                throw new EntityReadOnlyException();
            if (order.Length != list.Count)
                throw new ArgumentException("The order must name every item once", "order");
            object[] before = new object[list.Count];
            list.CopyTo(before, 0);
            if (!(list is IReorderableList reorderable))
                throw new ArgumentException("The list cannot be reordered", "list");
            reorderable.ApplyOrder(order.Select(i => before[i]).ToArray());
            CollectionReorderedEventArgs e = new CollectionReorderedEventArgs(list, order);
            if (list.Owner != null)
                list.Owner.RaiseCollectionReordered(e);
        }

        public static bool CanReorder(IBowTieList list)
        {
            return list != null && !list.IsReadOnly;
        }

        /// <summary>
        /// True when the order changes anything.
        /// </summary>
        public static bool NeedsReordering(int[] order)
        {
            for (int i = 0; i < order.Length; i++)
                if (order[i] != i)
                    return true;
            return false;
        }

        /// <summary>
        /// The order that makes the list's items stand as in newOrder.
        /// </summary>
        public static int[] DeduceListOrder(IBowTieList list, IEnumerable<Entity> newOrder)
        {
            return newOrder.Select(e => list.IndexOf(e)).ToArray();
        }

        #endregion

        #region Copies

        /// <summary>
        /// Copies the editable property values and the user data to a copy of this entity. A
        /// value that was copied too (map) is replaced by its copy.
        /// </summary>
        protected virtual void ClonePropertiesAndUserData(Entity copy, Dictionary<Entity, Entity> map, Entity rootdest)
        {
            foreach (PropertyInfo p in GetEditableProperties(GetType()))
            {
                object value = p.GetValue(this, null);
                if (value == null)
                    continue;
                if (value is Entity linked && map != null && map.TryGetValue(linked, out Entity mapped))
                    value = mapped;
                p.SetValue(copy, value, null);
            }
            copy.UserData.CopyFrom(UserData);
        }

        /// <summary>
        /// True when dst stands for the same item as this entity in an import: the same type and
        /// the same Guid or text.
        /// </summary>
        protected virtual bool IsImportMatch(Entity dst)
        {
            return dst != null && dst.GetType() == GetType() && (dst.Guid == guid || dst.Text == Text);
        }

        #endregion

        #region Static helpers

        public static DateTime StripTime(DateTime value)
        {
            return new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, value.Kind);
        }

        public static EntityTypes AllEntityTypes
        {
            get { return PropertyMetadataCache.AllEntityTypes; }
        }

        public static bool AreOfSameEntityType(IEnumerable<Entity> entities)
        {
            Type first = null;
            foreach (Entity e in entities)
            {
                if (first == null)
                    first = e.GetType();
                else if (e.GetType() != first)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The editable properties of entities of one type; a property's value is the value all
        /// entities share, or null where they differ.
        /// </summary>
        public static EntityPropertyInfo[] GetCommonEntityPropertyValues(IEnumerable<Entity> entityList)
        {
            List<Entity> entities = entityList == null ? null : entityList.ToList();
            if (entities == null || entities.Count == 0)
                return new EntityPropertyInfo[0];
            EntityPropertyInfo[] infos = entities[0].GetEditableEntityPropertyInfos();
            foreach (EntityPropertyInfo info in infos)
                foreach (Entity e in entities.Skip(1))
                    if (!Equals(info.PropertyValue, info.GetPropertyValue(e)))
                    {
                        info.PropertyValue = null;
                        break;
                    }
            return infos;
        }

        /// <summary>
        /// The user-data values all entities share, by key.
        /// </summary>
        public static Dictionary<string, string> GetCommonEntityUserData(IEnumerable<Entity> entityList)
        {
            List<Entity> entities = entityList == null ? null : entityList.ToList();
            Dictionary<string, string> common = new Dictionary<string, string>();
            if (entities == null || entities.Count == 0)
                return common;
            foreach (KeyValuePair<string, string> kv in entities[0].UserData.GetValues())
                if (entities.All(e => e.UserData[kv.Key] == kv.Value))
                    common.Add(kv.Key, kv.Value);
            return common;
        }

        /// <summary>
        /// The entities every one of the entities links to in the collection property that
        /// collection stands for.
        /// </summary>
        public static List<Entity> GetCommonEntityLinks(IEnumerable<Entity> entityList, IBowTieList collection)
        {
            List<Entity> entities = entityList == null ? null : entityList.ToList();
            List<Entity> common = new List<Entity>();
            if (entities == null || entities.Count == 0 || collection == null || collection.Owner == null)
                return common;
            PropertyInfo property = collection.Owner.GetChildCollectionInfos()
                .Where(i => i.Collection == collection).Select(i => i.PropertyInfo).FirstOrDefault();
            if (property == null)
                return common;
            foreach (Entity linked in collection)
                if (entities.All(e => e.GetType().GetProperty(property.Name) != null
                    && ((IBowTieList)e.GetType().GetProperty(property.Name).GetValue(e, null)).Contains(linked)))
                    common.Add(linked);
            return common;
        }

        /// <summary>
        /// The names of the editable properties (and, with userData, of the user-data keys) whose
        /// values differ between a and b. Linked entities compare by text, as they belong to
        /// different case files.
        /// </summary>
        public static string[] GetPropertyDiffs(Entity a, Entity b, bool userData, BowTieCaseFile file = null)
        {
            List<string> diffs = new List<string>();
            foreach (PropertyInfo p in GetEditableProperties(a.GetType()))
            {
                if (b.GetType().GetProperty(p.Name) == null)
                    continue;
                object va = p.GetValue(a, null);
                object vb = b.GetType().GetProperty(p.Name).GetValue(b, null);
                if (va is Entity ea && vb is Entity eb ? ea.Text != eb.Text : !Equals(va, vb))
                    diffs.Add(p.Name);
            }
            if (userData)
                foreach (string key in a.UserData.UsedKeys.Union(b.UserData.UsedKeys))
                    if (a.UserData[key] != b.UserData[key])
                        diffs.Add(key);
            return diffs.ToArray();
        }

        /// <summary>
        /// Passes every autocomplete property value of this entity (and, recursive, of the
        /// entities it owns) to the callback.
        /// </summary>
        public void TraverseAutoCompleteProperties(bool recursive, PropertyTraversalCallBackDelegate callback)
        {
            foreach (PropertyInfo p in PropertyMetadataCache.GetAutoCompleteProperties(GetType()))
                callback(this, new EntityPropertyInfo(p), p.GetValue(this, null) as string);
            if (recursive)
                foreach (IBowTieList list in GetNonLinkedChildCollections())
                    foreach (Entity child in list)
                        child.TraverseAutoCompleteProperties(true, callback);
        }

        /// <summary>
        /// The register key of an entity whose type has one, else null.
        /// </summary>
        public static string GetGroupRegisterKey(Entity entity)
        {
            IRegisterKeyProvider provider = entity as IRegisterKeyProvider;
            return provider == null ? null : provider.GetRegisterKey();
        }


        /// <summary>
        /// The names of the properties shown as code, name and description of the type (by their
        /// PropertyDescription); null where the type has none.
        /// </summary>
        public static void GetCodeNameAndDescrPropertyNames(Type type, out string codePropertyName, out string namePropertyName, out string descriptionPropertyName)
        {
            codePropertyName = namePropertyName = descriptionPropertyName = null;
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                object[] attributes = p.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true);
                if (attributes.Length != 1)
                    continue;
                switch (((PropertyDescriptionAttribute)attributes[0]).Description)
                {
                    case "Code": codePropertyName = codePropertyName ?? p.Name; break;
                    case "Name": namePropertyName = namePropertyName ?? p.Name; break;
                    case "Description": descriptionPropertyName = descriptionPropertyName ?? p.Name; break;
                }
            }
        }

        public static void GetCodeNameAndDescrProperties(Type type, out EntityPropertyInfo code, out EntityPropertyInfo name, out EntityPropertyInfo description)
        {
            GetCodeNameAndDescrPropertyNames(type, out string c, out string n, out string d);
            code = c == null ? null : new EntityPropertyInfo(type.GetProperty(c));
            name = n == null ? null : new EntityPropertyInfo(type.GetProperty(n));
            description = d == null ? null : new EntityPropertyInfo(type.GetProperty(d));
        }

        public static void GetCodeNameAndDescrPropertyValues(Entity entity, out EntityPropertyInfo code, out EntityPropertyInfo name, out EntityPropertyInfo description)
        {
            GetCodeNameAndDescrProperties(entity.GetType(), out code, out name, out description);
            foreach (EntityPropertyInfo info in new[] { code, name, description })
                if (info != null)
                    info.PropertyValue = info.GetPropertyValue(entity);
        }

        #endregion

        #region Case file notifications

        // The case file's own handlers live in its partial files; these are filled in by
        // Entity.CaseFile.cs.
        partial void CaseFileBacklinksChanged(bool added, Entity linkOwner);
        partial void CaseFileListChanged(IBowTieList list, Entity item, int index, ListChange change);

        internal enum ListChange { Added, Inserted, Removing, Removed }

        internal void CaseFileEntityAdded(IBowTieList list, Entity item)
        {
            CaseFileListChanged(list, item, -1, ListChange.Added);
        }

        internal void CaseFileEntityInserted(IBowTieList list, Entity item, int index)
        {
            CaseFileListChanged(list, item, index, ListChange.Inserted);
        }

        internal void CaseFileEntityRemoving(IBowTieList list, Entity item)
        {
            CaseFileListChanged(list, item, -1, ListChange.Removing);
        }

        internal void CaseFileEntityRemoved(IBowTieList list, Entity item)
        {
            CaseFileListChanged(list, item, -1, ListChange.Removed);
        }
        partial void CaseFilePropertyBacklinksChanged(PropertyBacklinksChangedEventArgs e);
        partial void CaseFileEntityPropertiesChanged();
        partial void CaseFileCollectionReordered(CollectionReorderedEventArgs e);

        #endregion
    }
}
