/*
 * Keeps the descriptive texts for one data type in a case file: singular, plural and abbreviated
 * names, per-property descriptions and per-property number display formats. When it is built for a
 * type, reflection over TypeDescriptionAttribute, PropertyDescriptionAttribute,
 * CollectionTypeAttribute and the cached NumberFormatAttribute data fills the defaults. Each text
 * may be overridden, and a null override means the default applies. Saving writes only the
 * overrides. Loading reads the type name (renaming older lookup-table names), resolves the Type
 * and feeds the stored overrides back through the same setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Provides descriptions for various object types in a case file
    /// </summary>
    public class TypeDescription : XmlPersistableObject
    {
        /// <summary>
        /// Used when loading from XML: it starts with empty lists, and mType and mFile stay unset
        /// until ReadFromXml assigns them.
        /// </summary>
        public TypeDescription()
        {
            mPropertyDescriptions = new List<PropertyDescription>();
            mDisplayFormats = new List<DisplayFormatObject>();
        }

        internal TypeDescription(BowTieCaseFile file, Type type)
        {
            mType = type;
            // mFile must be assigned before the Read* calls, because every PropertyDescription and
            // DisplayFormatObject they create receives it.
            this.mFile = file;
            mPropertyDescriptions = new List<PropertyDescription>();
            mDisplayFormats = new List<DisplayFormatObject>();


            // The type attribute is read first; a type without one throws before any property or
            // format entry is built.
            ReadTypeDescriptionAttributes(type);
            ReadPropertyDescriptionAttributes(type);
            ReadDisplayFormatAttributes(type);
        }

        private void ReadTypeDescriptionAttributes(Type type)
        {
            // Inherit is true, so an attribute on a base class counts. Exactly one is required,
            // and none causes an InvalidOperationException.
            object[] attributes = type.GetCustomAttributes(typeof(TypeDescriptionAttribute), true);
            if (attributes == null || attributes.Length != 1)
                throw new InvalidOperationException(String.Format("Type {0} does not have a type description attribute.", type.ToString()));
            mDescription = ((TypeDescriptionAttribute)attributes[0]).Description;
            mPluralDescription = ((TypeDescriptionAttribute)attributes[0]).PluralDescription;
            mAbbreviatedDescription = ((TypeDescriptionAttribute)attributes[0]).AbbreviatedDescription;
        }

        private void ReadPropertyDescriptionAttributes(Type type)
        {
            // Only public instance properties are scanned. A property without exactly one
            // PropertyDescriptionAttribute gets no entry, so GetPropertyDescription later throws
            // for its name.
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
            {
                object[] attributes = property.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true);
                if (attributes != null && attributes.Length == 1) // if it has a description
                {
                    object[] collectionItemTypeAttributes = property.GetCustomAttributes(typeof(CollectionTypeAttribute), true);
                    PropertyDescriptionAttribute descriptionAttribute = (PropertyDescriptionAttribute)attributes[0];

                    // With exactly one CollectionTypeAttribute the collection constructor is used,
                    // with that attribute's ItemType and category None. Otherwise the description
                    // attribute's category is used and the item type stays null.
                    if (collectionItemTypeAttributes != null && collectionItemTypeAttributes.Length == 1)
                    {
                        PropertyDescription d = new PropertyDescription(mFile, property.Name,
                         descriptionAttribute.Description, ((CollectionTypeAttribute)collectionItemTypeAttributes[0]).ItemType);
                        mPropertyDescriptions.Add(d);
                    }
                    else
                    {
                        PropertyDescription d = new PropertyDescription(mFile, property.Name,
                         descriptionAttribute.Description, descriptionAttribute.Category);
                        mPropertyDescriptions.Add(d);
                    }
                }
            }
        }

        private void ReadDisplayFormatAttributes(Type type)
        {
            PropertyInfo[] properties;
            NumberFormatAttribute[] displayFormatTypes;
            // The properties come back with the NumberFormatAttribute array as an out parameter,
            // matched by index, so entry i of one pairs with entry i of the other. A null or empty
            // result adds no formats.
            properties = PropertyMetadataCache.GetDisplayFormatProperties(type, out displayFormatTypes);

            if (properties != null && properties.Length != 0)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    PropertyInfo property = properties[i];
                    NumberFormatAttribute attribs = displayFormatTypes[i];
                    DisplayFormatObject displayFormatObject = new DisplayFormatObject(
                        mFile, property.Name, attribs.FormatString);
                    mDisplayFormats.Add(displayFormatObject);
                }
            }
        }

        public Type Type
        {
            get
            {
                return mType;
            }
        }

        /// <summary>
        /// Original description
        /// </summary>
        public string OrigDescription
        {
            get
            {
                return mDescription;
            }
        }

        /// <summary>
        /// A null value means the singular description is not customized; the same convention holds
        /// for the plural and abbreviated fields.
        /// </summary>
        private string mCustomDescription = null;

        /// <summary>
        /// Active description (might have been customized)
        /// </summary>
        public string ActiveDescription
        {
            get
            {
                return (mCustomDescription != null) ? mCustomDescription : mDescription;
            }
            set
            {
                // A null, empty or whitespace-only value clears the override, and so does text
                // equal to the original; any other value is stored untrimmed. For example,
                // assigning "  " stores null, so the getter returns mDescription.
                if (value != null && value.Trim().Length > 0)
                {
                    if (value == mDescription)
                        this.mCustomDescription = null;
                    else
                        mCustomDescription = value;
                }
                else
                {
                    mCustomDescription = null;
                }
            }
        }

        /// <summary>
        /// Original plural description
        /// </summary>
        public string OrigPluralDescription
        {
            get
            {
                return mPluralDescription;
            }
        }

        private string mCustomPluralDescription = null;

        /// <summary>
        /// Active (possibly customized) plural description
        /// </summary>
        public string ActivePluralDescription
        {
            get
            {
                return (mCustomPluralDescription != null) ? mCustomPluralDescription : mPluralDescription;
            }
            set
            {
                // Same rules as ActiveDescription, applied to the plural texts.
                if (value != null && value.Trim().Length > 0)
                {
                    if (value == mPluralDescription)
                        this.mCustomPluralDescription = null;
                    else
                        mCustomPluralDescription = value;
                }
                else
                {
                    mCustomPluralDescription = null;
                }
            }
        }

        /// <summary>
        /// Abbreviated Description
        /// </summary>
        public string OrigAbbreviatedDescription
        {
            get
            {
                return mAbbreviatedDescription;
            }
        }

        string mCustomAbbreviatedDescription = null;

        /// <summary>
        /// Active (possibly customized) abbreviated description
        /// </summary>
        public string ActiveAbbreviatedDescription
        {
            get
            {
                return (mCustomAbbreviatedDescription != null) ? mCustomAbbreviatedDescription : mAbbreviatedDescription;
            }
            set
            {
                // Same rules as ActiveDescription, applied to the abbreviated texts.
                if (value != null && value.Trim().Length > 0)
                {
                    if (value == mAbbreviatedDescription)
                        this.mCustomAbbreviatedDescription = null;
                    else
                        mCustomAbbreviatedDescription = value;
                }
                else
                {
                    mCustomAbbreviatedDescription = null;
                }
            }
        }

        public ReadOnlyCollection<DisplayFormatObject> DisplayFormats
        {
            // AsReadOnly wraps the current list instance; ReadFromXml replaces the list, so a
            // wrapper obtained before loading still shows the old entries.
            get { return mDisplayFormats.AsReadOnly(); }
        }

        public bool TryGetDisplayFormatObject(string propertyName, out DisplayFormatObject format)
        {
            // This is a linear search that returns the first entry whose name matches exactly
            // (case-sensitive); format stays null when nothing matches.
            format = null;
            foreach (DisplayFormatObject o in DisplayFormats)
                if (o.PropertyName == propertyName)
                {
                    format = o;
                    return true;
                }

            return false;
        }

        public bool TryGetDisplayFormatString(string propertyName, out string formatString)
        {
            // formatString is "" when no format exists, so callers must use the return value to
            // tell "not found" from an empty format.
            formatString = "";
            DisplayFormatObject format;
            if (TryGetDisplayFormatObject(propertyName, out format))
            {
                formatString = format.ActiveFormatstring;
                return true;
            }
            else
                return false;
        }

        public ReadOnlyCollection<PropertyDescription> PropertyDescriptions
        {
            get { return mPropertyDescriptions.AsReadOnly(); }
        }

        /// <summary>
        /// Flag indicating that one of the unique descriptions differs from the default
        /// </summary>
        public bool HasBeenCustomized
        {
            // Any custom type text, customized property description or customized display format
            // makes this true. WriteToXml applies the same per-entry test to decide what to save.
            get
            {
                // First check if we've got any customized descriptions for
                // the type
                if (mCustomDescription != null ||
                    mCustomPluralDescription != null ||
                    mCustomAbbreviatedDescription != null)
                    return true;

                // Next check property descriptions
                foreach (PropertyDescription d in PropertyDescriptions)
                    if (d.HasBeenCustomized)
                        return true;

                // Next check display formats
                foreach (DisplayFormatObject d in DisplayFormats)
                    if (d.HasBeenCustomized)
                        return true;

                return false;
            }
        }

        public string GetPropertyDescription(string propertyName)
        {
            // For an unknown name, GetPropertyDescriptionObject throws an ApplicationException;
            // TryGetPropertyDescription avoids that.
            PropertyDescription propDescription = GetPropertyDescriptionObject(propertyName);
            return propDescription.ActiveDescription;
        }

        public PropertyDescription GetPropertyDescriptionObject(string propertyName)
        {
            foreach (PropertyDescription p in PropertyDescriptions)
                if (p.PropertyName == propertyName)
                    return p;

            string s = String.Format("Unable to find requested property description for property {0} on type {1}", propertyName, mType.ToString());
            throw new ApplicationException(s);
        }

        public bool TryGetPropertyDescription(string propertyName, out string propertyDescription)
        {
            int c;
            return TryGetPropertyDescription(propertyName, out propertyDescription, out c);
        }

        /// <summary>
        /// On a match, category is the PropertyCategory value cast to int; with no match the
        /// outputs are "" and 0, and the method returns false.
        /// </summary>
        public bool TryGetPropertyDescription(string propertyName, out string propertyDescription, out int category)
        {
            propertyDescription = "";
            category = 0;
            foreach (PropertyDescription p in PropertyDescriptions)
                if (p.PropertyName == propertyName)
                {
                    propertyDescription = p.ActiveDescription;
                    category = (int)p.Category;
                    return true;
                }
            return false;
        }

        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("TypeDescription");

            // Each type is stored with its fully qualifed type name. Strip off the
            // 'Tordaza.BowTieXP.Data.' part as we know that all types are declare in that namespace.

            string v = mType.ToString();
            // For example, "Tordaza.BowTieXP.Data.PriorityContainer" is written as
            // "PriorityContainer", and ReadFromXml prepends the same prefix. A type in any other
            // namespace throws.
            if (!v.StartsWith(kBowtieNameSpace))
                throw new ApplicationException(String.Format("Unknown namespace for object type {0}", v));
            string baseDataType = v.Substring(kBowtieNameSpace.Length);
            writer.WriteValue("Type", baseDataType);
            writer.WriteValue("customDescription", mCustomDescription);
            writer.WriteValue("customPluralDescription", mCustomPluralDescription);
            writer.WriteValue("customAbbreviatedDescription", mCustomAbbreviatedDescription);
            
            // Uncustomized property descriptions and display formats are left out of the file;
            // only the overrides are saved.
            List<PropertyDescription> propertyDescriptionsToWrite = new List<PropertyDescription>();
            foreach (PropertyDescription p in PropertyDescriptions)
                if (p.HasBeenCustomized)
                    propertyDescriptionsToWrite.Add(p);
            // The entries are cast to the base type because WritePersistableList takes a
            // List<XmlPersistableObject>.
            List<XmlPersistableObject> writeableObjects = propertyDescriptionsToWrite.Cast<XmlPersistableObject>().ToList();
            writer.WritePersistableList(writeableObjects, "PropertyDescriptions");

            // Write out display formats
            List<DisplayFormatObject> displayFormatObjectsToWrite = new List<DisplayFormatObject>();
            foreach (DisplayFormatObject d in mDisplayFormats)
                if (d.HasBeenCustomized)
                    displayFormatObjectsToWrite.Add(d);
            List<XmlPersistableObject> writeableFormatObject = displayFormatObjectsToWrite.Cast<XmlPersistableObject>().ToList();
            writer.WritePersistableList(writeableFormatObject, "DisplayFormats");

            writer.EndElement(); 
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("TypeDescription");
            // Elements are read in the order WriteToXml writes them: Type, the three custom
            // strings, PropertyDescriptions, then DisplayFormats.
            string type = reader.ReadStringElement("Type");

            // Old names are renamed before the namespace prefix is added, so that
            // GetTypeByFullName receives the current full name.
            string baseDataType = FixNonGenericContainerTypeName(reader,type);
            string fullDataType = kBowtieNameSpace + baseDataType;
            this.mFile = reader.caseFile;
            mType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(fullDataType);

            // only add a custom type description if the file version is >=V8
            // (We ignore custom typedescriptions in older files)
            if (reader.fileVersion >= FileVersion.V8)
            {
                // The values go through the setters, so null or blank stored values become no
                // override. On this path the original texts are never loaded and stay null, so any
                // non-blank stored value is kept as an override.
                ActiveDescription = reader.ReadStringElement("customDescription");
                ActivePluralDescription = reader.ReadStringElement("customPluralDescription");
                ActiveAbbreviatedDescription = reader.ReadStringElement("customAbbreviatedDescription");
            }

            // The list is replaced and holds only the entries stored in the file, not one entry
            // per described property.
            mPropertyDescriptions = new List<PropertyDescription>();
            reader.ReadPersistableList(mPropertyDescriptions, typeof(PropertyDescription), "PropertyDescriptions");

            // Use if condition to maintain compatibility with older files
            mDisplayFormats = new List<DisplayFormatObject>();
            // Files older than V9 have no DisplayFormats element read, so the list stays empty.
            if (reader.fileVersion >= FileVersion.V9)
                reader.ReadPersistableList(mDisplayFormats, typeof(DisplayFormatObject), "DisplayFormats");

            reader.EndElement();
        }

        private string FixNonGenericContainerTypeName(XmlCaseReader reader, string baseDataType)
        {
            // Lookup table types were replaced with non-generic container types.
            // Simply fixup the typename on load for older files
            if (reader.fileVersion >= FileVersion.V11_1_6 )
                return baseDataType;

            // For an older file, "PriorityLookupTable" becomes "PriorityContainer"; names not
            // listed are returned as given.
            switch (baseDataType)
            {
                case "ActivityCategoryLookupTable":
                    return "ActivityCategoryContainer";
                case "BrfCodeLookupTable":
                    return "BrfCodeContainer";
                case "ControlStateLookupTable":
                    return "ControlStateContainer";
                case "ControlTypeLookupTable":
                    return "ControlTypeContainer";
                case "EffectivenessLookupTable":
                    return "EffectivenessContainer";
                case "EscalationFactorCategoryLookupTable":
                    return "EscalationFactorCategoryContainer";
                case "ConsequenceCategoryLookupTable":
                    return "ConsequenceCategoryContainer";
                case "HazardCategoryLookupTable":
                    return "HazardCategoryContainer";
                case "IncidentLookupTable":
                    return "IncidentContainer";
                case "JobTitleLookupTable":
                    return "JobTitleContainer";
                case "OperationCategoryLookupTable":
                    return "OperationCategoryContainer";
                case "OperationTypeLookupTable":
                    return "OperationTypeContainer";
                case "CriticalityLookupTable":
                    return "CriticalityContainer";
                case "SoobCategoryLookupTable":
                    return "SoobCategoryContainer";
                case "PointInTimeLookupTable":
                    return "PointInTimeContainer";
                case "PriorityLookupTable":
                    return "PriorityContainer";
                case "TaskFrequencyLookupTable":
                    return "TaskFrequencyContainer";
                case "ThreatCategoryLookupTable":
                    return "ThreatCategoryContainer";
            }
            return baseDataType;
        }

        private List<PropertyDescription> mPropertyDescriptions;
        private List<DisplayFormatObject> mDisplayFormats;

        private Type mType;
        private BowTieCaseFile mFile;
        private string mDescription;
        private string mPluralDescription;
        private string mAbbreviatedDescription;
        /// <summary>
        /// The trailing dot matters: Substring in WriteToXml removes it along with the namespace,
        /// and ReadFromXml puts it back when joining.
        /// </summary>
        private const string kBowtieNameSpace = "Tordaza.BowTieXP.Data.";
    }
}
