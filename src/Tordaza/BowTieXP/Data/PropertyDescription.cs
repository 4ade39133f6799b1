/*
 * Holds the description text for one property of a data type in a case file, with a default text
 * and an optional user override; a null override means "use the default". TypeDescription creates
 * these from property attributes and asks them for display text and for whether they need saving.
 * ActiveDescription fills the item-type placeholders from the case file's type descriptions and
 * passes the result through the case file's ToTerm. Only the property name and the override are
 * written to or read from XML.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Provides the description of a property of an object type in a case file
    /// </summary>
    public class PropertyDescription : XmlPersistableObject
    {
        /// <summary>
        /// Construct a propertydescription
        /// </summary>
        public PropertyDescription()
        {
        }

        /// <summary>
        /// Construct a description for a property of non-collection type
        /// </summary>
        internal PropertyDescription(BowTieCaseFile file, string propertyName, string description, PropertyCategory category)
        {
            mFile = file;
            mPropertyName = propertyName;
            mDescription = description;
            this.category = category;
        }

        /// <summary>
        /// Construct a description for a property of collection type
        /// </summary>
        internal PropertyDescription(BowTieCaseFile file, string propertyName, string description, Type collectionItemType)
        {
            mFile = file;
            mPropertyName = propertyName;
            mDescription = description;
            // The collection variant always uses PropertyCategory.None; TypeDescription picks it
            // when a CollectionTypeAttribute is present, so that property's attribute category is
            // not kept.
            this.mCollectionItemType = collectionItemType;
            this.category = PropertyCategory.None;
        }

        /// <summary>
        /// There is no setter, so only the constructors assign the category; the parameterless
        /// constructor leaves it at None.
        /// </summary>
        PropertyCategory category = PropertyCategory.None;

        /// <summary>
        ///  Properties lists may be structured by category.
        /// </summary>
        public PropertyCategory Category
        {
            get { return this.category; }
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public string PropertyName
        {
            get
            {
                return mPropertyName;
            }
        }

        /// <summary>
        /// Original Description
        /// </summary>
        public string Description
        {
            get
            {
                return mDescription;
            }
        }

        /// <summary>
        /// Type of collection item
        /// </summary>
        public Type CollectionItemType
        {
            get
            {
                return mCollectionItemType;
            }
        }

        /// <summary>
        /// This is the only way to set the item type after construction; ReadFromXml does not
        /// restore it.
        /// </summary>
        internal void SetCollectionItemType(Type type)
        {
            this.mCollectionItemType = type;
        }

        /// <summary>
        /// Flag indicating that the description differs from the default
        /// </summary>
        public bool HasBeenCustomized
        {
            get
            {
                // The setters store null whenever the new text equals the default, so this is true
                // only while a differing custom text is held.
                return (mCustomDescription != null);
            }
        }

        /// <summary>
        /// Property description
        /// </summary>
        public string UntranslatedActiveDescription
        {
            get
            {
                // No placeholder substitution and no ToTerm call here, unlike ActiveDescription.
                return (mCustomDescription != null) ? mCustomDescription : mDescription;
            }
            set
            {
                // Assigning text equal to the default clears the override (HasBeenCustomized
                // becomes false), and assigning null also clears it; any other new text becomes
                // the override.
                if (value != mCustomDescription)
                {
                    if (value == mDescription)
                        this.mCustomDescription = null;
                    else
                        mCustomDescription = value;
                }
            }
        }

        /// <summary>
        /// Translated description
        /// </summary>
        public string ActiveDescription
        {
            get
            {
                string description;
                // For example, with no override and default "#ItemType@m# linked", where the case
                // file's plural description of CollectionItemType is "Threats", the text becomes
                // "Threats linked" before ToTerm.
                description = (mCustomDescription != null) ? mCustomDescription : mDescription;
                // @m is filled from the plural description, @s from the type description and @a
                // from the abbreviated description. Each IndexOf check skips the Replace and the
                // case-file lookup when that placeholder is absent.
                if (description.IndexOf(_itemTypeM) >= 0)
                    description = description.Replace(_itemTypeM, this.mFile.GetPluralTypeDescription(this.CollectionItemType));
                if (description.IndexOf(_itemTypeS) >= 0)
                    description = description.Replace(_itemTypeS, this.mFile.GetTypeDescription(this.CollectionItemType));
                if (description.IndexOf(_itemTypeA) >= 0)
                    description = description.Replace(_itemTypeA, this.mFile.GetAbbreviatedTypeDescription(this.CollectionItemType));
                return mFile.ToTerm(description);
            }
            set
            {
                // Follows the same rule as UntranslatedActiveDescription and compares against the
                // untranslated default, not against the text the getter returns.
                if (value != mCustomDescription)
                {
                    if (value == mDescription)
                        this.mCustomDescription = null;
                    else
                        mCustomDescription = value;
                }
            }
        }

        /// <summary>
        /// The default text is not persisted; when there is no override, the CustomDescription
        /// value written is null.
        /// </summary>
        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("PropertyDescription");
            writer.WriteValue("PropertyName", mPropertyName);
            writer.WriteValue("CustomDescription",mCustomDescription);
            writer.EndElement(); 
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("PropertyDescription");
            // mFile must be set on load because ActiveDescription calls into the case file.
            this.mFile = reader.caseFile;
            mPropertyName = reader.ReadStringElement("PropertyName");
            // mDescription is not read here, so on this path it stays null.
            mCustomDescription = reader.ReadStringElement("CustomDescription");

            reader.EndElement();
        }

        private BowTieCaseFile mFile;
        private string mPropertyName;
        private string mDescription;
        private Type mCollectionItemType;
        private string mCustomDescription;

        /// <summary>
        /// Placeholder tokens that the ActiveDescription getter replaces with the item type's
        /// plural, singular and abbreviated descriptions.
        /// </summary>
        private const string _itemTypeM = "#ItemType@m#";
        private const string _itemTypeS = "#ItemType@s#";
        private const string _itemTypeA = "#ItemType@a#";
   }
}
