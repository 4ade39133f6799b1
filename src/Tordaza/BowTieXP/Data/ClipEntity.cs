using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// One property value of a clip entity. Simple values are kept as invariant text; a lookup
    /// (an entity-valued property) is kept as the text of the entity it pointed at, and found
    /// again by that text when the clip entity is placed in a case file.
    /// </summary>
    public class ClipProperty
    {
        public ClipProperty(string propertyName, object value, bool isLookup)
        {
            PropertyName = propertyName;
            Value = value;
            IsLookup = isLookup;
        }

        public string PropertyName { get; private set; }

        public object Value { get; private set; }

        public bool IsLookup { get; private set; }
    }

    /// <summary>
    /// A case-file independent snapshot of an entity (for the scrap book, the clipboard between
    /// program instances and imports): its type, property values, user data, owned children and
    /// the entities it links to. It can be written to and read from XML, and placed into any
    /// case file, where links and lookups are found again by Guid or text.
    /// </summary>
    public partial class ClipEntity
    {
        private Type entityType;
        private readonly List<ClipProperty> properties = new List<ClipProperty>();
        private readonly Dictionary<string, string> userData = new Dictionary<string, string>();
        private readonly ClipEntityCollection children;
        private readonly ClipEntityCollection links;
        private Guid originGuid = Guid.Empty;

        public ClipEntity()
        {
            children = new ClipEntityCollection(this);
            links = new ClipEntityCollection(this);
        }

        /// <summary>
        /// A clip entity of the type with the given property texts (e.g. from an import).
        /// </summary>
        public ClipEntity(Type entityType, Dictionary<string, string> propertyValues)
            : this()
        {
            this.entityType = entityType;
            if (propertyValues != null)
                foreach (KeyValuePair<string, string> pair in propertyValues)
                    properties.Add(new ClipProperty(pair.Key, pair.Value, IsLookupProperty(entityType, pair.Key)));
        }

        /// <summary>
        /// A snapshot of the entity; with deep, its owned children are taken along as well.
        /// </summary>
        public ClipEntity(Entity entity, bool deep)
            : this()
        {
            entityType = entity.GetType();
            originGuid = entity.Guid;
            foreach (EntityPropertyInfo info in entity.GetEditableEntityPropertyInfos())
            {
                object value = info.PropertyValue;
                if (value is Entity)
                {
                    Entity lookup = (Entity)value;
                    if (!lookup.IsNullValue)
                        properties.Add(new ClipProperty(info.PropertyName, lookup.Text, true));
                }
                else if (value != null && CanConvert(info.PropertyType))
                    properties.Add(new ClipProperty(info.PropertyName, ToInvariantString(info.PropertyType, value), false));
            }
            foreach (KeyValuePair<string, string> pair in entity.UserData.GetKeyValueDictionary(true))
                userData[pair.Key] = pair.Value;
            foreach (EntityChildCollectionInfo info in entity.GetLinkedChildCollectionInfos())
                foreach (Entity linked in info.Collection)
                    links.Add(new ClipEntity(linked, false));
            if (deep)
                foreach (EntityChildCollectionInfo info in entity.GetNonLinkedChildCollectionInfos())
                    foreach (Entity child in info.Collection)
                        children.Add(new ClipEntity(child, true));
            // The scrap book's own texts start as the entity's code, name and description.
            string code, name, description;
            GetInternalCodeNameAndDescriptionValues(out code, out name, out description);
            ScrapBookCode = code;
            ScrapBookName = name;
            ScrapBookDescription = description;
        }

        #region Properties

        public Type EntityType
        {
            get { return entityType; }
        }

        public List<ClipProperty> Properties
        {
            get { return properties; }
        }

        public ClipEntityCollection Children
        {
            get { return children; }
        }

        public ClipEntityCollection Links
        {
            get { return links; }
        }

        /// <summary>
        /// The Guid of the entity the snapshot was taken of (or given by an import); empty when
        /// unknown.
        /// </summary>
        public Guid OriginGuid
        {
            get { return originGuid; }
        }

        public void SetOriginGuid(Guid guid)
        {
            originGuid = guid;
        }

        /// <summary>
        /// The row of the import the clip entity came from.
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// When set, the scrap book's own code, name and description are shown and used instead
        /// of those in the properties.
        /// </summary>
        public bool IsUsingScrapBookProps { get; set; }

        public string ScrapBookCode { get; set; } = "";

        public string ScrapBookName { get; set; } = "";

        public string ScrapBookDescription { get; set; } = "";

        /// <summary>
        /// Whether the scrap book shows the children of this item.
        /// </summary>
        public bool IsExpanded { get; set; }

        #endregion

        #region Types

        /// <summary>
        /// True for concrete entity types that can stand on their own in a list (not containers).
        /// </summary>
        public static bool IsValidClipEntityType(Type type)
        {
            return type != null && typeof(Entity).IsAssignableFrom(type) && !type.IsAbstract
                && !typeof(ContainerEntity).IsAssignableFrom(type)
                && type.GetConstructor(new Type[] { typeof(BowTieCaseFile) }) != null;
        }

        public static bool IsAllowedClipEntityType(Type type, BowTieCaseFile btf)
        {
            return IsValidClipEntityType(type) && btf.IsLicensedType(type);
        }

        public static bool IsAllowedClipEntityType(Entity entity, BowTieCaseFile btf)
        {
            return entity != null && !entity.IsNullValue && IsAllowedClipEntityType(entity.GetType(), btf);
        }

        /// <summary>
        /// The entity type whose singular, plural or abbreviated description in the case file is
        /// the given text (any case); null when none is.
        /// </summary>
        public static Type GetEntityTypeFromDescr(string description, BowTieCaseFile btf)
        {
            if (string.IsNullOrEmpty(description))
                return null;
            string wanted = description.Trim();
            foreach (Type type in BowTieCaseFile.AllEntityTypes)
            {
                if (!IsValidClipEntityType(type))
                    continue;
                if (string.Equals(btf.GetTypeDescription(type), wanted, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(btf.GetPluralTypeDescription(type), wanted, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(btf.GetAbbreviatedTypeDescription(type), wanted, StringComparison.OrdinalIgnoreCase))
                    return type;
            }
            return null;
        }

        private static bool IsLookupProperty(Type type, string propertyName)
        {
            if (type == null)
                return false;
            System.Reflection.PropertyInfo p = type.GetProperty(propertyName);
            return p != null && typeof(Entity).IsAssignableFrom(p.PropertyType);
        }

        private static bool CanConvert(Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        private static string ToInvariantString(Type type, object value)
        {
            // An enum value the enum does not name (HatchStyle -1) is kept as its number, which reads back.
            return value is Enum ? value.ToString() : TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
        }

        #endregion

        #region Texts

        /// <summary>
        /// The value of a property as text; "" when the clip entity has none.
        /// </summary>
        private string GetPropertyText(string propertyName)
        {
            if (propertyName == null)
                return "";
            ClipProperty property = properties.FirstOrDefault(p => p.PropertyName == propertyName);
            return property == null || property.Value == null ? "" : property.Value.ToString();
        }

        /// <summary>
        /// The code, name and description: the scrap book's own when it uses them, else those of
        /// the properties the entity type names so.
        /// </summary>
        public void GetCodeNameAndDescriptionValues(BowTieCaseFile btf, out string code, out string name, out string description)
        {
            if (IsUsingScrapBookProps)
            {
                code = ScrapBookCode ?? "";
                name = ScrapBookName ?? "";
                description = ScrapBookDescription ?? "";
                return;
            }
            GetInternalCodeNameAndDescriptionValues(out code, out name, out description);
        }

        private void GetInternalCodeNameAndDescriptionValues(out string code, out string name, out string description)
        {
            string codeProperty = null, nameProperty = null, descriptionProperty = null;
            if (entityType != null)
                Entity.GetCodeNameAndDescrPropertyNames(entityType, out codeProperty, out nameProperty, out descriptionProperty);
            code = GetPropertyText(codeProperty);
            name = GetPropertyText(nameProperty);
            description = GetPropertyText(descriptionProperty);
        }

        /// <summary>
        /// The text the entity would show: code and name, or the name alone without a code.
        /// </summary>
        public string GetEntityText(BowTieCaseFile btf)
        {
            string code, name, description;
            GetCodeNameAndDescriptionValues(btf, out code, out name, out description);
            if (name == "")
                name = description;
            return code.Trim().Length > 0 ? code + " " + name : name;
        }

        private string GetInternalEntityText()
        {
            string code, name, description;
            GetInternalCodeNameAndDescriptionValues(out code, out name, out description);
            if (name == "")
                name = description;
            return code.Trim().Length > 0 ? code + " " + name : name;
        }

        #endregion

        #region Copies and comparison

        /// <summary>
        /// A copy of the type, properties, user data and scrap book fields, without children and
        /// links.
        /// </summary>
        public ClipEntity ShallowClone()
        {
            ClipEntity clone = new ClipEntity();
            clone.entityType = entityType;
            clone.properties.AddRange(properties);
            foreach (KeyValuePair<string, string> pair in userData)
                clone.userData[pair.Key] = pair.Value;
            clone.originGuid = originGuid;
            clone.RowIndex = RowIndex;
            clone.IsUsingScrapBookProps = IsUsingScrapBookProps;
            clone.ScrapBookCode = ScrapBookCode;
            clone.ScrapBookName = ScrapBookName;
            clone.ScrapBookDescription = ScrapBookDescription;
            clone.IsExpanded = IsExpanded;
            return clone;
        }

        /// <summary>
        /// True when both hold the same type, values, user data, scrap book fields and
        /// equivalent children and links in the same order.
        /// </summary>
        public bool IsEquivalent(ClipEntity other)
        {
            if (other == null || other.entityType != entityType || other.originGuid != originGuid)
                return false;
            if (other.IsUsingScrapBookProps != IsUsingScrapBookProps || other.ScrapBookCode != ScrapBookCode
                || other.ScrapBookName != ScrapBookName || other.ScrapBookDescription != ScrapBookDescription)
                return false;
            if (other.properties.Count != properties.Count || other.userData.Count != userData.Count)
                return false;
            for (int i = 0; i < properties.Count; i++)
                if (other.properties[i].PropertyName != properties[i].PropertyName
                    || !Equals(other.properties[i].Value, properties[i].Value))
                    return false;
            foreach (KeyValuePair<string, string> pair in userData)
            {
                string value;
                if (!other.userData.TryGetValue(pair.Key, out value) || value != pair.Value)
                    return false;
            }
            return other.children.IsEquivalent(children) && other.links.IsEquivalent(links);
        }

        #endregion

        #region Placing in a case file

        /// <summary>
        /// Sets the target's properties from the clip entity's values. Lookups are found by text
        /// in the target's case file (with autoFixLookups, a missing one is created); values that
        /// cannot be set are reported in fails.
        /// </summary>
        public void CopyPropertiesTo(Entity target, bool autoFixLookups, List<string> fails)
        {
            CopyPropertiesTo(target, autoFixLookups, false, fails);
        }

        private void CopyPropertiesTo(Entity target, bool autoFixLookups, bool forceOnlyInternalNames, List<string> fails)
        {
            Type type = target.GetType();
            foreach (ClipProperty property in properties)
            {
                System.Reflection.PropertyInfo p = type.GetProperty(property.PropertyName);
                if (p == null || !p.CanWrite || p.GetSetMethod() == null || property.Value == null)
                    continue;
                try
                {
                    if (typeof(Entity).IsAssignableFrom(p.PropertyType))
                    {
                        Entity lookup = FindLookup(target.OwningBowTieCaseFile, p.PropertyType, property.Value.ToString(), autoFixLookups, fails);
                        if (lookup != null)
                            p.SetValue(target, lookup, null);
                    }
                    else if (CanConvert(p.PropertyType))
                        p.SetValue(target, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(property.Value.ToString()), null);
                }
                catch (Exception ex)
                {
                    fails.Add(string.Format("{0}: {1}", property.PropertyName, ex.Message));
                }
            }
            if (IsUsingScrapBookProps && !forceOnlyInternalNames)
            {
                string codeProperty, nameProperty, descriptionProperty;
                Entity.GetCodeNameAndDescrPropertyNames(type, out codeProperty, out nameProperty, out descriptionProperty);
                SetText(target, codeProperty, ScrapBookCode);
                SetText(target, nameProperty, ScrapBookName);
                SetText(target, descriptionProperty, ScrapBookDescription);
            }
            foreach (KeyValuePair<string, string> pair in userData)
                if (target.OwningBowTieCaseFile.UserDataKeyExists(type, pair.Key))
                    target.UserData[pair.Key] = pair.Value;
        }

        private static void SetText(Entity target, string propertyName, string value)
        {
            if (propertyName != null && !string.IsNullOrEmpty(value))
                target.SetPropertyWithoutUndo(propertyName, value);
        }

        /// <summary>
        /// The lookup of the type with the given text in the case file; with autoFix a missing
        /// one is added to the lookup's list. Empty text gives the type's null value.
        /// </summary>
        private static Entity FindLookup(BowTieCaseFile btf, Type type, string text, bool autoFix, List<string> fails)
        {
            if (string.IsNullOrEmpty(text))
                return btf.GetNullValueForType(type);
            Entity found = btf.GetAllEntitiesForLinking(type).FirstOrDefault(e => e.Text == text);
            if (found != null)
                return found;
            IBowTieList list = btf.GetTopLevelCollectionForType(type);
            if (autoFix && list != null && IsValidClipEntityType(type))
            {
                ClipEntity stand = new ClipEntity(type, null);
                Entity created = stand.CreateEntity(btf);
                string codeProperty, nameProperty, descriptionProperty;
                Entity.GetCodeNameAndDescrPropertyNames(type, out codeProperty, out nameProperty, out descriptionProperty);
                SetText(created, nameProperty ?? descriptionProperty, text);
                list.Add(created);
                return created;
            }
            fails.Add(string.Format("{0} '{1}' not found", btf.GetTypeDescription(type), text));
            return null;
        }

        private Entity CreateEntity(BowTieCaseFile btf)
        {
            return (Entity)Activator.CreateInstance(entityType, new object[] { btf });
        }

        /// <summary>
        /// Finds the entity the clip entity stands for in the case file: first by its origin
        /// Guid (when byGuid), then by type and text among the entities that can be linked to.
        /// With autoAddNonExisting a missing one is created in its top-level list. Null (with a
        /// message in fails) when it is not found and not created.
        /// </summary>
        public Entity ResolveInCaseFile(BowTieCaseFile btf, bool byGuid, bool autoAddNonExisting, bool autoFixLookups, Entity context, List<string> fails)
        {
            if (entityType == null)
            {
                fails.Add("unknown entity type");
                return null;
            }
            if (byGuid && originGuid != Guid.Empty)
            {
                Entity byId = BowTieCaseFile.GetEntityFromGuid(btf, originGuid);
                if (byId != null && entityType.IsInstanceOfType(byId) && !byId.IsNullValue)
                    return byId;
            }
            string text = GetInternalEntityText();
            Entity found = btf.GetAllEntitiesForLinking(entityType).FirstOrDefault(e => !e.IsNullValue && e.GetType() == entityType && e.Text == text);
            if (found != null)
                return found;
            if (autoAddNonExisting)
            {
                IBowTieList list = btf.GetTopLevelCollectionForType(entityType);
                if (list != null)
                {
                    Entity created = Instantiate(btf, autoFixLookups, true, false, fails, null);
                    list.Add(created);
                    return created;
                }
            }
            fails.Add(string.Format("{0} '{1}' not found", btf.GetTypeDescription(entityType), text));
            return null;
        }

        /// <summary>
        /// A new entity of the clip entity's type in the case file, with its values, user data
        /// and (deep) its owned children; links are resolved in the case file when resolveLinks.
        /// The entity is not added anywhere.
        /// </summary>
        private Entity Instantiate(BowTieCaseFile btf, bool autoFixLookups, bool resolveLinks, bool forceOnlyInternalNames, List<string> fails, ClipEntityResolver resolver)
        {
            Entity entity = CreateEntity(btf);
            CopyPropertiesTo(entity, autoFixLookups, forceOnlyInternalNames, fails);
            AddChildrenAndLinks(entity, autoFixLookups, resolveLinks, false, forceOnlyInternalNames, fails, resolver);
            return entity;
        }

        private void AddChildrenAndLinks(Entity entity, bool autoFixLookups, bool resolveLinks, bool autoAddNonExisting, bool forceOnlyInternalNames, List<string> fails, ClipEntityResolver resolver)
        {
            BowTieCaseFile btf = entity.OwningBowTieCaseFile;
            List<ClipEntity> ordered = children.ToList();
            ordered.Sort(new ClipEntityChildTypeSorter(entityType, children.ToList()));
            foreach (ClipEntity child in ordered)
            {
                EntityChildCollectionInfo info = entity.GetNonLinkedChildCollectionInfos().FirstOrDefault(i => i.CollectionItemType.IsAssignableFrom(child.EntityType));
                if (info == null)
                {
                    fails.Add(string.Format("{0} cannot hold {1}", btf.GetTypeDescription(entityType), btf.GetPluralTypeDescription(child.EntityType)));
                    continue;
                }
                info.Collection.Add(child.Instantiate(btf, autoFixLookups, resolveLinks, forceOnlyInternalNames, fails, resolver));
            }
            if (!resolveLinks)
                return;
            foreach (ClipEntity link in links)
            {
                EntityChildCollectionInfo info = entity.GetLinkedChildCollectionInfos().FirstOrDefault(i => i.CollectionItemType.IsAssignableFrom(link.EntityType));
                if (info == null)
                    continue;
                Entity linked = resolver != null
                    ? resolver.Resolve(link, btf, link.EntityType, true, autoAddNonExisting, autoFixLookups, entity, null, fails)
                    : link.ResolveInCaseFile(btf, true, autoAddNonExisting, autoFixLookups, entity, fails);
                if (linked != null && !info.Collection.Contains(linked))
                    info.Collection.Add(linked);
            }
        }

        /// <summary>
        /// A new entity of the collection's item type made from the clip entity: values the two
        /// types share are copied (so a threat can become a consequence), and owned children whose
        /// type the new entity can hold. The entity is not added to the collection.
        /// </summary>
        public Entity CoerceInstantiate(IBowTieList collection, List<string> fails, bool autoFixLookups, bool autoAddNonExisting)
        {
            BowTieCaseFile btf = collection.Owner.OwningBowTieCaseFile;
            Entity entity = (Entity)Activator.CreateInstance(collection.ItemType, new object[] { btf });
            CopyPropertiesTo(entity, autoFixLookups, false, fails);
            string codeProperty, nameProperty, descriptionProperty;
            Entity.GetCodeNameAndDescrPropertyNames(collection.ItemType, out codeProperty, out nameProperty, out descriptionProperty);
            string code, name, description;
            GetCodeNameAndDescriptionValues(btf, out code, out name, out description);
            SetText(entity, codeProperty, code);
            SetText(entity, nameProperty, name);
            SetText(entity, descriptionProperty, description);
            AddChildrenAndLinks(entity, autoFixLookups, true, autoAddNonExisting, false, fails, null);
            return entity;
        }

        /// <summary>
        /// Creates the entities for the clip entities, each mapped to the list it is meant for
        /// (in the same order). The entities are not added to their lists: the caller adds them.
        /// Messages for values, links and lookups that could not be placed are added to errors.
        /// </summary>
        public static OrderedDictionary<Entity, IBowTieList> InstantiateMultiple(OrderedDictionary<ClipEntity, IBowTieList> clipEntities, bool autoFixLookups, bool resolveLinks,
            bool autoAddNonExisting, bool copyChildren, bool copyUserData, bool forceOnlyInternalNames, List<string> errors, ClipEntityResolver resolver)
        {
            OrderedDictionary<Entity, IBowTieList> result = new OrderedDictionary<Entity, IBowTieList>();
            foreach (ClipEntity clipEntity in clipEntities.OrderedKeys)
            {
                IBowTieList list = clipEntities[clipEntity];
                BowTieCaseFile btf = list.Owner.OwningBowTieCaseFile;
                List<string> fails = new List<string>();
                ClipEntity source = clipEntity;
                if (!copyChildren || !copyUserData)
                {
                    source = clipEntity.ShallowClone();
                    if (copyChildren)
                        foreach (ClipEntity child in clipEntity.children)
                            source.children.Add(child);
                    foreach (ClipEntity link in clipEntity.links)
                        source.links.Add(link);
                    if (!copyUserData)
                        source.userData.Clear();
                }
                Entity entity = source.CreateEntity(btf);
                source.CopyPropertiesTo(entity, autoFixLookups, forceOnlyInternalNames, fails);
                source.AddChildrenAndLinks(entity, autoFixLookups, resolveLinks, autoAddNonExisting, forceOnlyInternalNames, fails, resolver);
                foreach (string fail in fails)
                    if (!errors.Contains(fail))
                        errors.Add(fail);
                result.Add(entity, list);
            }
            return result;
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the clip entity; ReadFromXml reads the same elements in the same order.
        /// </summary>
        public static void WriteToXml(XmlWriter writer, ClipEntity clipEntity)
        {
            writer.WriteStartElement("ClipEntity");
            writer.WriteElementString("EntityType", clipEntity.entityType == null ? "" : clipEntity.entityType.FullName);
            writer.WriteElementString("OriginGuid", XmlConvert.ToString(clipEntity.originGuid));
            writer.WriteElementString("RowIndex", XmlConvert.ToString(clipEntity.RowIndex));
            writer.WriteElementString("IsUsingScrapBookProps", XmlConvert.ToString(clipEntity.IsUsingScrapBookProps));
            writer.WriteElementString("ScrapBookCode", clipEntity.ScrapBookCode ?? "");
            writer.WriteElementString("ScrapBookName", clipEntity.ScrapBookName ?? "");
            writer.WriteElementString("ScrapBookDescription", clipEntity.ScrapBookDescription ?? "");
            writer.WriteElementString("IsExpanded", XmlConvert.ToString(clipEntity.IsExpanded));
            writer.WriteStartElement("Properties");
            writer.WriteAttributeString("Count", XmlConvert.ToString(clipEntity.properties.Count));
            foreach (ClipProperty property in clipEntity.properties)
            {
                writer.WriteStartElement("Property");
                writer.WriteElementString("Name", property.PropertyName);
                writer.WriteElementString("Value", property.Value == null ? "" : property.Value.ToString());
                writer.WriteElementString("IsLookup", XmlConvert.ToString(property.IsLookup));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("UserData");
            writer.WriteAttributeString("Count", XmlConvert.ToString(clipEntity.userData.Count));
            foreach (KeyValuePair<string, string> pair in clipEntity.userData)
            {
                writer.WriteStartElement("Value");
                writer.WriteElementString("Key", pair.Key);
                writer.WriteElementString("Text", pair.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Children");
            clipEntity.children.WriteToXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Links");
            clipEntity.links.WriteToXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public static ClipEntity ReadFromXml(XmlReader reader, Version readingVersion)
        {
            ClipEntity clipEntity = new ClipEntity();
            reader.ReadStartElement("ClipEntity");
            string typeName = reader.ReadElementString("EntityType");
            clipEntity.entityType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(typeName);
            clipEntity.originGuid = XmlConvert.ToGuid(reader.ReadElementString("OriginGuid"));
            clipEntity.RowIndex = XmlConvert.ToInt32(reader.ReadElementString("RowIndex"));
            clipEntity.IsUsingScrapBookProps = XmlConvert.ToBoolean(reader.ReadElementString("IsUsingScrapBookProps"));
            clipEntity.ScrapBookCode = reader.ReadElementString("ScrapBookCode");
            clipEntity.ScrapBookName = reader.ReadElementString("ScrapBookName");
            clipEntity.ScrapBookDescription = reader.ReadElementString("ScrapBookDescription");
            clipEntity.IsExpanded = XmlConvert.ToBoolean(reader.ReadElementString("IsExpanded"));
            int count = ReadCount(reader, "Properties");
            for (int i = 0; i < count; i++)
            {
                reader.ReadStartElement("Property");
                string name = reader.ReadElementString("Name");
                string value = reader.ReadElementString("Value");
                bool isLookup = XmlConvert.ToBoolean(reader.ReadElementString("IsLookup"));
                reader.ReadEndElement();
                clipEntity.properties.Add(new ClipProperty(name, value, isLookup));
            }
            if (count > 0)
                reader.ReadEndElement();
            count = ReadCount(reader, "UserData");
            for (int i = 0; i < count; i++)
            {
                reader.ReadStartElement("Value");
                string key = reader.ReadElementString("Key");
                clipEntity.userData[key] = reader.ReadElementString("Text");
                reader.ReadEndElement();
            }
            if (count > 0)
                reader.ReadEndElement();
            ReadNested(reader, "Children", clipEntity.children, readingVersion);
            ReadNested(reader, "Links", clipEntity.links, readingVersion);
            reader.ReadEndElement();
            return clipEntity;
        }

        /// <summary>
        /// Reads the Count of a list element and enters it; an empty list element is consumed
        /// whole (the caller reads the end element only for a non-empty one).
        /// </summary>
        private static int ReadCount(XmlReader reader, string element)
        {
            reader.MoveToContent();
            int count = XmlConvert.ToInt32(reader.GetAttribute("Count"));
            reader.ReadStartElement(element);
            return count;
        }

        private static void ReadNested(XmlReader reader, string element, ClipEntityCollection collection, Version readingVersion)
        {
            reader.MoveToContent();
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement(element);
            if (empty)
                return;
            collection.ReadFromXml(reader, readingVersion);
            reader.ReadEndElement();
        }

        #endregion
    }

    /// <summary>
    /// An ordered list of clip entities owned by one clip entity (its children or links, or the
    /// entities of a scrap book group).
    /// </summary>
    public class ClipEntityCollection : IEnumerable<ClipEntity>
    {
        private readonly ClipEntity owner;
        private readonly List<ClipEntity> items = new List<ClipEntity>();

        public ClipEntityCollection(ClipEntity owner)
        {
            this.owner = owner;
        }

        public ClipEntity Owner
        {
            get { return owner; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ClipEntity this[int index]
        {
            get { return items[index]; }
        }

        public void Add(ClipEntity item)
        {
            items.Add(item);
        }

        public bool Remove(ClipEntity item)
        {
            return items.Remove(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<ClipEntity> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        internal bool IsEquivalent(ClipEntityCollection other)
        {
            if (other.items.Count != items.Count)
                return false;
            for (int i = 0; i < items.Count; i++)
                if (!items[i].IsEquivalent(other.items[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Writes the count and the entities; ReadFromXml reads them back into this collection.
        /// </summary>
        public void WriteToXml(XmlWriter writer)
        {
            writer.WriteElementString("Count", XmlConvert.ToString(items.Count));
            foreach (ClipEntity item in items)
                ClipEntity.WriteToXml(writer, item);
        }

        public void ReadFromXml(XmlReader reader, Version readingVersion)
        {
            int count = XmlConvert.ToInt32(reader.ReadElementString("Count"));
            for (int i = 0; i < count; i++)
                items.Add(ClipEntity.ReadFromXml(reader, readingVersion));
        }
    }

    /// <summary>
    /// Resolves clip entities in a case file for one drop: a clip entity that was resolved (or
    /// created) once gives the same entity again, so two references to a new item create it only
    /// once.
    /// </summary>
    public class ClipEntityResolver
    {
        private readonly Dictionary<ClipEntity, Entity> resolved = new Dictionary<ClipEntity, Entity>();

        public Entity Resolve(ClipEntity clipEntity, BowTieCaseFile btf, Type entityType, bool byGuid, bool autoAddNonExisting, bool autoFixLookups,
            Entity context, EntityPropertyInfo property, List<string> fails)
        {
            Entity entity;
            if (resolved.TryGetValue(clipEntity, out entity) && entity.OwningBowTieCaseFile == btf)
                return entity;
            entity = clipEntity.ResolveInCaseFile(btf, byGuid, autoAddNonExisting, autoFixLookups, context, fails);
            if (entity != null && entityType != null && !entityType.IsInstanceOfType(entity))
            {
                fails.Add(string.Format("{0} is not a {1}", entity.Text, btf.GetTypeDescription(entityType)));
                return null;
            }
            if (entity != null)
                resolved[clipEntity] = entity;
            return entity;
        }
    }
}
