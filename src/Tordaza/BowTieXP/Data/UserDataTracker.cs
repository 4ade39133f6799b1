using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file's type descriptions, one per entity type, with the names and formats the
    /// user customized. Only customized descriptions are stored in the case file.
    /// </summary>
    internal class UserDataTracker
    {
        /// <summary>
        /// One TypeDescription per entity type. The list and the dictionary hold the same objects,
        /// so an edit through either shows in both.
        /// </summary>
        private readonly List<TypeDescription> typeDescriptions = new List<TypeDescription>();
        private readonly Dictionary<Type, TypeDescription> typeDescriptionDic = new Dictionary<Type, TypeDescription>();

        public UserDataTracker(BowTieCaseFile file)
        {
            foreach (Type type in PropertyMetadataCache.AllEntityTypes)
            {
                TypeDescription description = new TypeDescription(file, type);
                typeDescriptions.Add(description);
                // Indexer assignment: a type listed twice would replace its dictionary entry but
                // appear twice in the list.
                typeDescriptionDic[type] = description;
            }
        }

        public ReadOnlyCollection<TypeDescription> TypeDescriptions
        {
            get { return typeDescriptions.AsReadOnly(); }
        }

        public Dictionary<Type, TypeDescription> TypeDescriptionDic
        {
            // The live dictionary itself, not a copy. Callers can change it.
            get { return typeDescriptionDic; }
        }

        public void SerializeTypeDescriptions(BowTieXmlWriter writer)
        {
            // Only customized descriptions are written. Types missing from the file keep their
            // defaults on load.
            List<XmlPersistableObject> customized = typeDescriptions.Where(t => t.HasBeenCustomized).Cast<XmlPersistableObject>().ToList();
            writer.WritePersistableList(customized, "TypeDescriptions");
        }

        /// <summary>
        /// Reads the stored customizations and applies them to the descriptions of this case file.
        /// </summary>
        public void DeserializeTypeDescriptions(XmlCaseReader reader)
        {
            List<TypeDescription> loaded = new List<TypeDescription>();
            reader.ReadPersistableList(loaded, typeof(TypeDescription), "TypeDescriptions");
            foreach (TypeDescription stored in loaded)
            {
                TypeDescription current;
                // Stored entries with no type, or a type not in AllEntityTypes, are skipped
                // without error.
                if (stored.Type == null || !typeDescriptionDic.TryGetValue(stored.Type, out current))
                    continue;
                // Values are copied onto the existing objects, so code already holding a
                // TypeDescription of this file sees the stored names.
                current.ActiveDescription = stored.ActiveDescription;
                current.ActivePluralDescription = stored.ActivePluralDescription;
                current.ActiveAbbreviatedDescription = stored.ActiveAbbreviatedDescription;
                foreach (PropertyDescription p in stored.PropertyDescriptions)
                {
                    PropertyDescription target = current.GetPropertyDescriptionObject(p.PropertyName);
                    // Stored properties this type no longer has are ignored. The same goes for
                    // display formats below.
                    if (target != null)
                        target.UntranslatedActiveDescription = p.UntranslatedActiveDescription;
                }
                foreach (DisplayFormatObject d in stored.DisplayFormats)
                {
                    DisplayFormatObject target;
                    if (current.TryGetDisplayFormatObject(d.PropertyName, out target))
                        target.ActiveFormatstring = d.ActiveFormatstring;
                }
            }
        }
    }
}
