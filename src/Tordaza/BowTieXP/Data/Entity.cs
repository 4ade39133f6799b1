using System;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Information relating to why and how a named BowTie entity's Collection property type should appear in 
    /// Mitigations Spreadsheet.
    /// </summary>
    public class EntityChildCollectionInfo
    {
        // this type holds the property info
        private System.Type m_propertyOwnerType;

        // the property in the owner type type that returns an instance of the item containing the child collection below
        private System.Reflection.PropertyInfo m_propertyInfo;

        // attribute describing the child collection
        private Tordaza.BowTieXP.Notifications.CollectionTypeAttribute m_childCollectionAttribute;

        private BowTieCaseFile m_owner = null;
        private TypeDescription m_typeDesc = null;
        private PropertyDescription m_propDesc = null;
        private TypeDescription m_childTypeDesc = null;
        private Entity m_instance = null;
        private IBowTieList m_collection = null;

        internal EntityChildCollectionInfo(System.Type propertyOwnerType, System.Reflection.PropertyInfo propertyInfo, Tordaza.BowTieXP.Notifications.CollectionTypeAttribute childCollectionAttribute)
        {
            Init(propertyOwnerType, propertyInfo, childCollectionAttribute);
        }

        /// <summary>
        /// Declaring/Owning Type of the child property. This is actually set to the first 
        /// known, highest, class that claims Child Collections Attributes via reflection.
        /// </summary>
        public System.Type OwnerType
        {
            get
            {
                return m_propertyOwnerType;
            }
        }

        /// <summary>
        /// PropertyInfo of the BowTie Entity child collection
        /// </summary>
        public System.Reflection.PropertyInfo PropertyInfo
        {
            get
            {
                return m_propertyInfo;
            }
        }

        /// <summary>
        /// Attribute parameters describing the child collection - i.e., whether or not its 'links' - parents items do not own the child, or is it a typical parent-child relationship
        /// </summary>
        Tordaza.BowTieXP.Notifications.CollectionTypeAttribute CollectionAttribute
        {
            get
            {
                return m_childCollectionAttribute;
            }
        }

        /// <summary>
        /// The type of the ChildCollection
        /// </summary>
        public System.Type CollectionItemType
        {
            get
            {
                // Requires the non-null attribute given to the constructor; IsLinkCollection
                // depends on it the same way.
                return CollectionAttribute.ItemType;
            }
        }  

        /// <summary>
        /// Whether or not the child collection implies ownership
        /// </summary>
        public bool IsLinkCollection
        {
            get
            {
                return CollectionAttribute.Links;
            }
        }

        /// <summary>
        /// Owning BowTieCaseFile of the child collection's Main instance.
        /// </summary>
        protected BowTieCaseFile OwningCaseFile
        {
            get
            {
                return m_owner;
            }
        }

        /// <summary>
        /// Type information on the owner Type of the child collection.
        /// </summary>
        public TypeDescription OwnerTypeDescription
        {
            get
            {
                return m_typeDesc;
            }
        }

        /// <summary>
        /// Property information (user description, hidden state, etc.) on the child collection property.
        /// </summary>
        public PropertyDescription PropertyDescription
        {
            get
            {
                return m_propDesc;
            }
        }

        /// <summary>
        /// Type information on the Item Type of the child collection.
        /// </summary>
        public TypeDescription ItemTypeDescription
        {
            get
            {
                return m_childTypeDesc;
            }
        }

        /// <summary>
        /// BowTie entity that contains the child collection.
        /// </summary>
        protected Entity Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// BowTie child entities contained by the Instance
        /// </summary>
        public IBowTieList Collection
        {
            get
            {
                return m_collection;
            }
        }

        private void Init(System.Type propertyOwnerType, System.Reflection.PropertyInfo propertyInfo, Tordaza.BowTieXP.Notifications.CollectionTypeAttribute childCollectionAttribute)
        {
            // The first call with a non-null owner type fixes all three values. Later calls leave
            // them unchanged.
            if (this.m_propertyOwnerType == null)
            {
                this.m_propertyOwnerType = propertyOwnerType;
                this.m_propertyInfo = propertyInfo;
                this.m_childCollectionAttribute = childCollectionAttribute;
            }
        }

        internal void AttachCaseFile(BowTieCaseFile owner)
        {
            // Only the first case file is attached, and later calls are ignored even with another
            // case file. The lookups use OwnerType, PropertyInfo and CollectionItemType, so Init
            // must have run with a non-null attribute.
            if (this.m_owner == null)
            {
                m_owner = owner;
                m_typeDesc = OwningCaseFile.GetTypeDescriptionObject(OwnerType);
                m_propDesc = OwningCaseFile.GetPropertyDescriptionObject(OwnerType, PropertyInfo.Name);
                m_childTypeDesc = OwningCaseFile.GetTypeDescriptionObject(this.CollectionItemType);
            }
        }

        internal void LoadCollection(Entity instance)
        {
            // Only the first instance is loaded. The collection is read once and is not refreshed
            // when this is called again.
            if (this.m_instance == null)
            {
                // The instance must not be null, because reading an instance property through
                // reflection with a null target throws. The property value must be an IBowTieList
                // or null, or the cast throws InvalidCastException.
                m_instance = instance;
                // resolve the child array for this instance
                m_collection = (IBowTieList)this.m_propertyInfo.GetValue(instance, null);
                // A case file attached earlier takes precedence over the instance's own case file.
                if (OwningCaseFile == null) AttachCaseFile(Instance.OwningBowTieCaseFile);
            }
        }
    }

    /// <summary>
    /// Reflective information about a property in an Entity BowTie instance
    /// </summary>
    public class EntityPropertyInfo
    {
        private System.Reflection.PropertyInfo m_propInfo;
        private BowTieCaseFile.LicenseEnum[] m_licenseFlags;
        private System.Type m_type;
        private String m_name;
        private object m_pValue = null;

        internal EntityPropertyInfo(System.Reflection.PropertyInfo srcProp, object dataValue)
        {
            m_propInfo = srcProp;
            m_pValue = dataValue;
            m_name = srcProp.Name;
            m_type = srcProp.PropertyType;
            // License flags are read once at construction, and IsLicensed always uses this stored
            // array.
            m_licenseFlags = Tordaza.BowTieXP.Notifications.PropertyMetadataCache.GetLicenseInfo(srcProp);
        }

        internal EntityPropertyInfo(System.Reflection.PropertyInfo srcProp)
            :this(srcProp, null)
        {

        }

        internal System.Reflection.PropertyInfo ReflectedProperty
        {
            get
            {
                return m_propInfo;
            }
        }

        /// <summary>
        /// Property instance value, if any.
        /// </summary>
        public object PropertyValue
        {
            // Holds the value captured at construction or set later and is not re-read from the
            // entity. GetPropertyValue returns the current value instead.
            get
            {
                return m_pValue;
            }
            internal set
            {
                m_pValue = value;
            }
        }

        /// <summary>
        /// Invokes the property's get method on a BowTie Entity to retrieve the current value of that property
        /// </summary>
        public object GetPropertyValue(Entity et)
        {
            // Reads the live value on every call. The entity must be of a type that has this
            // property, or reflection throws.
            return m_propInfo.GetValue(et);
        }

        /// <summary>
        /// The current Data Property attribute has no LicensedAttribute or the LicensedAttribute permits the caller to get or set 
        /// the value indicated by this property.
        /// </summary>
        public bool IsLicensed(BowTieCaseFile.LicenseEnum flags)
        {
            // A property with no license flags is open to every caller.
            if (m_licenseFlags.Any<BowTieCaseFile.LicenseEnum>() == false) return true;
            foreach (BowTieCaseFile.LicenseEnum flag in m_licenseFlags)
            {
                // A flag matches only when all of its bits are set in flags: a required A|B is met
                // by A|B|C but not by A alone. Any one matching flag is enough, and a zero flag
                // matches every caller.
                if ((flags & flag) == flag) return true;
            }
            return false;
        }

        /// <summary>
        /// Type information on the current property as reported by the Property Type attribute
        /// </summary>
        public System.Type PropertyType
        {
            get
            {
                return m_type;
            }
        }


        /// <summary>
        /// Name of the property as reported by the Property Name attribute.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return m_name;
            }
        }

        public static EntityPropertyInfo Find(EntityPropertyInfo[] props, string propertyName)
        {
            // Linear, case-sensitive ordinal search. The first match wins when names repeat, and
            // null is returned when none match.
            foreach (EntityPropertyInfo p in props)
                if (p.PropertyName == propertyName) return p;
            return null;
        }
    }
}
