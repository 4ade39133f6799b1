/*
 * Caches reflection metadata for entity types so that reflection for a key runs on the first
 * request and later requests reuse the stored result. It stores public instance properties and
 * their custom attributes, plus filtered views built from them: searchable and license-attributed
 * properties, text-search, spell-check and auto-complete flags, number formats, and collection
 * properties split by their Links flag. It also maps entity type names to Type objects by scanning
 * the assembly that defines Entity, with a fixed set of aliases. The public and internal getters
 * lock on the class's Type object and fill a static cache on a miss. The private helpers take no
 * lock of their own and share publicPropertiesCache and attributesCache, so they run under
 * whichever getter called them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    internal class PropertyMetadataCache
    {
        /// <summary>
        /// Built once by AllEntityTypes from the non-abstract entries of entityTypesByName; null
        /// until that getter first runs.
        /// </summary>
        private static EntityTypes allEntityTypes;

        /// <summary>
        /// All state is static, so instances carry no data and every caller shares the same caches.
        /// </summary>
        public PropertyMetadataCache() { }
        /// <summary>
        /// Base cache: each of the filtering helpers starts from this array, so every derived view
        /// lists properties in the same order.
        /// </summary>
        private static Dictionary<Type, PropertyInfo[]> publicPropertiesCache = new Dictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Keyed per PropertyInfo rather than per type, so a property reached from several derived
        /// lookups is read through reflection only once.
        /// </summary>
        private static Dictionary<PropertyInfo, object[]> attributesCache = new Dictionary<PropertyInfo, object[]>();

        /// <summary>
        /// A value may be null when a property has neither SearchableAttribute nor
        /// PropertyInfoAttribute; TryGetValue still reports the key as found, so that null is
        /// returned again without recomputing.
        /// </summary>
        private static Dictionary<PropertyInfo, BowTieCaseFile.LicenseEnum[]> licenseInfoCache =
            new Dictionary<PropertyInfo, BowTieCaseFile.LicenseEnum[]>();
       
        /// <summary>
        /// Filled only by LoadEntityTypes; an empty dictionary is taken to mean not loaded yet.
        /// </summary>
        private static Dictionary<string, Type> entityTypesByName = new Dictionary<string, Type>();

        /// <summary>
        /// Maps each type to its properties that carry exactly SearchableAttribute, paired with
        /// that attribute.
        /// </summary>
        private static Dictionary<Type, OrderedDictionary<PropertyInfo, Attribute>> searchableAttributesCache =
            new Dictionary<Type, OrderedDictionary<PropertyInfo, Attribute>>();

        /// <summary>
        /// Same shape as searchableAttributesCache, but for PropertyInfoAttribute.
        /// </summary>
        private static Dictionary<Type, OrderedDictionary<PropertyInfo, Attribute>> licenseAttributesCache =
            new Dictionary<Type, OrderedDictionary<PropertyInfo, Attribute>>();

        /// <summary>
        /// Each of these three caches holds the result of GetSearchFlagProperties with exactly one
        /// flag requested.
        /// </summary>
        private static Dictionary<Type, PropertyInfo[]> textSearchCache = new Dictionary<Type, PropertyInfo[]>();

        private static Dictionary<Type, PropertyInfo[]> spellCheckCache = new Dictionary<Type, PropertyInfo[]>();

        private static Dictionary<Type, PropertyInfo[]> autoCompleteCache = new Dictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Stores property and format together in one array so that GetDisplayFormatProperties can
        /// split them into two arrays that stay index-aligned.
        /// </summary>
        private static Dictionary<Type, PropertyDisplayFormat[]> displayFormatCache =
            new Dictionary<Type, PropertyDisplayFormat[]>();

        /// <summary>
        /// Written together with allLinkAttributesCache; index i of one array belongs with index i
        /// of the other.
        /// </summary>
        private static Dictionary<Type, PropertyInfo[]> allLinkPropertiesCache = new Dictionary<Type, PropertyInfo[]>();
       
        private static Dictionary<Type, CollectionTypeAttribute[]> allLinkAttributesCache =
            new Dictionary<Type, CollectionTypeAttribute[]>();

        /// <summary>
        /// Linked and unlinked caches hold the two disjoint halves of the all-link result, again as
        /// index-aligned pairs.
        /// </summary>
        private static Dictionary<Type, PropertyInfo[]> linkedPropertiesCache = new Dictionary<Type, PropertyInfo[]>();

        private static Dictionary<Type, CollectionTypeAttribute[]> linkedAttributesCache =
            new Dictionary<Type, CollectionTypeAttribute[]>();

        private static Dictionary<Type, PropertyInfo[]> unlinkedPropertiesCache = new Dictionary<Type, PropertyInfo[]>();

        private static Dictionary<Type, CollectionTypeAttribute[]> unlinkedAttributesCache =
            new Dictionary<Type, CollectionTypeAttribute[]>();

        /// <summary>
        /// Callers must already hold the class lock, because this reads and writes the shared
        /// dictionary without locking.
        /// </summary>
        private static PropertyInfo[] GetPublicProperties(Type type)
        {
            PropertyInfo[] properties;
            if (!publicPropertiesCache.TryGetValue(type, out properties))
            {
                properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                publicPropertiesCache[type] = properties;
            }

            return properties;
        }

        /// <summary>
        /// Returns the license list of a property, taken from its SearchableAttribute if it has
        /// one, otherwise from its PropertyInfoAttribute, otherwise null.
        /// </summary>
        internal static BowTieCaseFile.LicenseEnum[] GetLicenseInfo(PropertyInfo property)
        {
            BowTieCaseFile.LicenseEnum[] licenses;
            object[] array;
            lock (typeof(PropertyMetadataCache))
            {
                if (!licenseInfoCache.TryGetValue(property, out licenses))
                {
                    array = GetCachedAttributes(property);
                    // SearchableAttribute wins: a property carrying both attributes reports only
                    // the searchable licenses.
                    SearchableAttribute searchableAttribute = (SearchableAttribute)array.FirstOrDefault(attribute => attribute is SearchableAttribute);
                    if (searchableAttribute != null)
                    {
                        // ToArray copies the list, so the cached array does not share storage with
                        // the attribute's LicenseInfo.
                        licenses = searchableAttribute.LicenseInfo.ToArray();
                    }
                    else
                    {
                        PropertyInfoAttribute propertyInfoAttribute = (PropertyInfoAttribute)array.FirstOrDefault(attribute => attribute is PropertyInfoAttribute);
                        if (propertyInfoAttribute != null)
                        {
                            licenses = propertyInfoAttribute.LicenseInfo.ToArray();
                        }
                    }
                    // Stored even when null, so properties without either attribute are cached as
                    // well.
                    licenseInfoCache[property] = licenses;
                }

                return licenses;
            }
        }

        /// <summary>
        /// Runs without its own lock; every caller in this class reaches it from inside a locked
        /// getter.
        /// </summary>
        private static object[] GetCachedAttributes(PropertyInfo property)
        {
            object[] attributes;
            if (!attributesCache.TryGetValue(property, out attributes))
            {
                attributes = property.GetCustomAttributes(true);
                attributesCache[property] = attributes;
            }

            return attributes;
        }

        /// <summary>
        /// Picks, per public property, the first attribute whose runtime type equals attributeType
        /// exactly; an attribute of a derived type does not match. Properties without a match are
        /// left out, and entries are added in the order of GetPublicProperties.
        /// </summary>
        private static OrderedDictionary<PropertyInfo, Attribute> GetAttributeMap(Type type, Type attributeType)
        {
            PropertyInfo[] properties = GetPublicProperties(type);
            OrderedDictionary<PropertyInfo, Attribute> list = new OrderedDictionary<PropertyInfo, Attribute>();
            foreach (PropertyInfo property in properties)
            {
                object[] array = GetCachedAttributes(property);
                foreach (object o in array)
                {
                    if (o.GetType() == attributeType)
                    {
                        list.Add(property, (Attribute) o);
                        // Stops after the first match, so each property is added at most once and
                        // Add is not called twice with the same key.
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The three flags are alternatives: a property qualifies when any requested flag is set on
        /// its SearchableAttribute. Example: with only autoComplete true, an attribute with
        /// UseInSpellCheck true and UseAutoComplete false does not qualify.
        /// </summary>
        private static PropertyInfo[] GetSearchFlagProperties(Type type, bool autoComplete, bool spellCheck, bool textSearch)
        {
            PropertyInfo[] properties = GetPublicProperties(type);
            List<PropertyInfo> list = new List<PropertyInfo>();
            foreach (PropertyInfo property in properties)
            {
                object[] array = GetCachedAttributes(property);
                for (int j = 0; j < array.Length; j++)
                {
                    if (array[j] is SearchableAttribute searchable && ((autoComplete && searchable.UseAutoComplete) ||
                         (spellCheck && searchable.UseInSpellCheck) || (textSearch && searchable.UseInTextSearch)))
                    {
                        // There is no break here, so the property is added once for each
                        // SearchableAttribute on it that matches.
                        list.Add(property);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns properties and their CollectionTypeAttribute in two arrays of equal length. With
        /// both include flags true every CollectionTypeAttribute qualifies; with one true the
        /// result is only the linked or only the unlinked attributes.
        /// </summary>
        private static PropertyInfo[] GetCollectionProperties(Type type, bool includeLinked, bool includeUnlinked, out CollectionTypeAttribute[] collectionAttributes)
        {
            PropertyInfo[] array = GetPublicProperties(type);
            List<PropertyInfo> list = new List<PropertyInfo>();
            List<CollectionTypeAttribute> list2 = new List<CollectionTypeAttribute>();
            foreach (PropertyInfo property in array)
            {
                object[] array2 = GetCachedAttributes(property);
                for (int j = 0; j < array2.Length; j++)
                {
                    if (array2[j] is CollectionTypeAttribute collectionAttribute)
                    {
                        // Links decides the group: true goes with includeLinked, false with
                        // includeUnlinked, so one attribute never counts for both.
                        if (includeLinked && collectionAttribute.Links)
                        {
                            list.Add(property);
                            list2.Add(collectionAttribute);

                        }
                        else if (includeUnlinked && !collectionAttribute.Links)
                        {
                            list.Add(property);
                            list2.Add(collectionAttribute);
                        }
                    }
                }
            }
            collectionAttributes = list2.ToArray();
            return list.ToArray();
        }

        /// <summary>
        /// A property with several NumberFormatAttributes yields one entry per attribute, so it can
        /// appear more than once in the result.
        /// </summary>
        private static PropertyDisplayFormat[] CollectDisplayFormats(Type type)
        {
            PropertyInfo[] array = GetPublicProperties(type);
            List<PropertyDisplayFormat> list = new List<PropertyDisplayFormat>();
            foreach (PropertyInfo property in array)
            {
                object[] array2 = GetCachedAttributes(property);
                foreach (object obj in array2)
                {
                    if (obj is NumberFormatAttribute numberFormat)
                    {
                       list.Add(new PropertyDisplayFormat(property, numberFormat));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Resolves a type name to an entity Type: null for null or empty input, then the loaded
        /// entity dictionary, then fixed aliases, and otherwise null.
        /// </summary>
        public static Type GetEntityType(string typeName)
        {
            if (typeName == null)
            {
                return null;
            }

            if (typeName == "")
            {
                return null;
            }

            // Loads lazily on first use; this path takes no lock of its own before the check,
            // while LoadEntityTypes locks while it fills the dictionary.
            if (entityTypesByName.Count == 0)
            {
                LoadEntityTypes();
            }

            // The three cause names skip the dictionary, so they always resolve to the Bscat cause
            // types below even if an Entity subclass has the same simple name.
            if (entityTypesByName.ContainsKey(typeName) && typeName != "Level1Cause" && 
                typeName != "Level2Cause" && typeName != "Level3Cause")
            {
                return entityTypesByName[typeName];
            }

                
            // The aliases from here on apply only to names that did not resolve through the
            // dictionary, for example "Control" resolves to BowTieControl.
            if (typeName == "Control")
            {
                return typeof(BowTieControl);
            }
            if (typeName == "System")
            {
                return typeof(BowTieSystem);
            }
            if (typeName == "ActiveFailure")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure);
            }

            if (typeName == "Precondition")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition);
            }

            if (typeName == "LatentFailure")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure);
            }

            if (typeName == "BscatIncident")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Incident);
            }

            if (typeName == "BscatEdge")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.BbmEdge);
            }

            if (typeName == "BscatEvent")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.BbmEvent);
            }

            if (typeName == "BscatControl")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.IncidentControl);
            }

            if (typeName == "Level1Cause")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel1Cause);
            }

            if (typeName == "Level2Cause")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel2Cause);
            }

            if (typeName == "Level3Cause")
            {
                return typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel3Cause);
            }

            return null;
        }

        /// <summary>
        /// Scans only the assembly that defines Entity and keys types by simple name, without
        /// namespace.
        /// </summary>
        private static void LoadEntityTypes()
        {
            lock (typeof(PropertyMetadataCache))
            {
                Assembly assembly = typeof(Tordaza.BowTieXP.Data.Entity).Assembly;
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    // IsSubclassOf matches direct and indirect subclasses but not Entity itself,
                    // and includes abstract types, which AllEntityTypes filters out later.
                    if (type.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.Entity)))
                    {
                        // Dictionary.Add throws on a duplicate key, so two Entity subclasses with
                        // the same simple name in this assembly make loading fail.
                        entityTypesByName.Add(type.Name, type);
                    }
                }
            }
        }

        public static PropertyInfo[] GetSearchableProperties(Type type)
        {
            // Keys are taken from the cached map on each call, so callers get a new array every
            // time.
            return GetSearchableAttributes(type).Keys.ToArray();
        }

        /// <summary>
        /// Returns the cached map itself, not a copy, so callers share it with the cache.
        /// </summary>
        public static OrderedDictionary<PropertyInfo, Attribute> GetSearchableAttributes(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!searchableAttributesCache.TryGetValue(type, out OrderedDictionary<PropertyInfo, Attribute> attributes))
                {
                    attributes = GetAttributeMap
                        (
                            type,
                            typeof(SearchableAttribute)
                        );
                    searchableAttributesCache[type] = attributes;
                }

                return attributes;
            }
        }

        public static PropertyInfo[] GetLicenseProperties(Type type)
        {
            return GetLicenseAttributes(type).Keys.ToArray();
        }

        public static OrderedDictionary<PropertyInfo, Attribute> GetLicenseAttributes(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!licenseAttributesCache.TryGetValue(type, out OrderedDictionary<PropertyInfo, Attribute> attributes))
                {
                    attributes = GetAttributeMap
                        (
                            type,
                            typeof(PropertyInfoAttribute)
                        );
                    licenseAttributesCache[type] = attributes;
                }

                return attributes;
            }
        }

        
        /// <summary>
        /// Wraps GetSearchFlagProperties with only the text-search flag set and caches the array
        /// per type.
        /// </summary>
        public static PropertyInfo[] GetTextSearchProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!textSearchCache.TryGetValue(type, out PropertyInfo[] properties))
                {
                    properties = GetSearchFlagProperties
                        (
                            type,
                            false,
                            false,
                            true
                        );
                    textSearchCache[type] = properties;
                }

                return properties;
            }
            
        }

        public static PropertyInfo[] GetSpellCheckProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!spellCheckCache.TryGetValue(type, out PropertyInfo[] properties))
                {
                    properties = GetSearchFlagProperties
                        (
                            type,
                            false,
                            true,
                            false
                        );
                    spellCheckCache[type] = properties;
                }

                return properties;
            }
        }

        public static PropertyInfo[] GetAutoCompleteProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!autoCompleteCache.TryGetValue(type, out PropertyInfo[] properties))
                {
                    properties = GetSearchFlagProperties
                        (
                            type,
                            true,
                            false,
                            false
                        );
                    autoCompleteCache[type] = properties;
                }

                return properties;
            }
        }

        /// <summary>
        /// Both out arrays are rebuilt from the cached pairs on every call, so they are new arrays
        /// each time and index i of displayFormats is the format of result[i].
        /// </summary>
        internal static PropertyInfo[] GetDisplayFormatProperties(Type type,
            out NumberFormatAttribute[] displayFormats)
        {
            lock (typeof(PropertyMetadataCache))
            {
                // Assigned up front because an out parameter must be set before the method
                // returns.
                displayFormats = null;
                if (!displayFormatCache.TryGetValue(type, out PropertyDisplayFormat[] array))
                {
                    array = CollectDisplayFormats(type);
                    displayFormatCache[type] = array;
                }

                PropertyInfo[] result = array
                    .Select(entry => entry.PropertyInfo)
                    .ToArray<PropertyInfo>();

                displayFormats = array
                    .Select(entry => entry.DisplayFormat)
                    .ToArray<NumberFormatAttribute>();

                return result;
            }
        }

        /// <summary>
        /// Returns early only when both caches hold the type; otherwise both arrays are rebuilt and
        /// both caches overwritten, keeping the pair aligned.
        /// </summary>
        public static void GetAllLinkProperties(Type type,
            out PropertyInfo[] properties,
            out CollectionTypeAttribute[] attributes)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (allLinkPropertiesCache.TryGetValue(type, out properties) && allLinkAttributesCache.TryGetValue(type, out attributes))
                {
                    return;
                }

                properties = GetCollectionProperties(type, true, true, out attributes);
                allLinkPropertiesCache[type] = properties;
                allLinkAttributesCache[type] = attributes;
            }
        }

        /// <summary>
        /// The nested call locks the same object again; Monitor locks are reentrant on the owning
        /// thread, so this does not block.
        /// </summary>
        public static PropertyInfo[] GetAllLinkProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                GetAllLinkProperties(type, out PropertyInfo[] properties, out var _);
                return properties;
            }
        }

        public static void GetLinkedProperties(Type type,
            out PropertyInfo[] properties,
            out CollectionTypeAttribute[] attributes)
        {
            lock (typeof(PropertyMetadataCache))
            {
                // Only the properties cache is checked; the attributes entry is read by indexer,
                // relying on both being written together in the branch below.
                if (!linkedPropertiesCache.TryGetValue(type, out properties))
                {
                    properties = GetCollectionProperties(type, true, false, out attributes);
                    linkedPropertiesCache[type] = properties;
                    linkedAttributesCache[type] = attributes;
                }
                else
                {
                    attributes = linkedAttributesCache[type];
                }
            }
        }


        public static PropertyInfo[] GetLinkedProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                GetLinkedProperties(type,
                    out PropertyInfo[] properties, out var _);
                return properties;
            }
        }

        public static void GetUnlinkedProperties(Type type,
            out PropertyInfo[] properties,
            out CollectionTypeAttribute[] attributes)
        {
            lock (typeof(PropertyMetadataCache))
            {
                if (!unlinkedPropertiesCache.TryGetValue(type, out properties))
                {
                    properties = GetCollectionProperties
                        (type, false, true, out attributes);
                    unlinkedPropertiesCache[type] = properties;
                    unlinkedAttributesCache[type] = attributes;
                }
                else
                {
                    attributes = unlinkedAttributesCache[type];
                }
            }
        }

        public static PropertyInfo[] GetUnlinkedProperties(Type type)
        {
            lock (typeof(PropertyMetadataCache))
            {
                GetUnlinkedProperties(type,
                    out PropertyInfo[] properties, out var _);
                return properties;
            }
        }

        /// <summary>
        /// Built once under the lock and then returned as the same object on every call; its order
        /// follows the enumeration order of entityTypesByName.
        /// </summary>
        public static EntityTypes AllEntityTypes
        {
            get
            {
                lock (typeof(PropertyMetadataCache))
                {
                    if (allEntityTypes == null)
                    {
                        if (entityTypesByName.Count == 0)
                        {
                            LoadEntityTypes();
                        }

                        List<Type> list = new List<Type>();
                        using (Dictionary<string, Type>.Enumerator enumerator = entityTypesByName.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                KeyValuePair<string, Type> current = enumerator.Current;
                                // Abstract types are left out, so the result holds only entity
                                // types that can be instantiated.
                                if (!current.Value.IsAbstract)
                                {
                                    list.Add(current.Value);
                                }
                            }
                        }

                        // Sized to the filtered count and filled by index, so every slot up to
                        // Count is assigned.
                        allEntityTypes = new EntityTypes(list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            allEntityTypes[i] = list[i];
                        }
                    }
                   
                    return allEntityTypes;
                }
            }
        }

        /// <summary>
        /// Immutable pair of a property and one of its NumberFormatAttributes, kept together in
        /// displayFormatCache so the split arrays stay aligned.
        /// </summary>
        private class PropertyDisplayFormat
        {
            /// <summary>
            /// Hidden from the debugger view because the same values are shown through the
            /// PropertyInfo and DisplayFormat properties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PropertyInfo property;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly NumberFormatAttribute displayFormat;

            public PropertyDisplayFormat(PropertyInfo property,
                NumberFormatAttribute displayFormat)
            {
                this.property = property;
                this.displayFormat = displayFormat;
            }

            public PropertyInfo PropertyInfo => property;

            public NumberFormatAttribute DisplayFormat => displayFormat;
        }
    }
}
