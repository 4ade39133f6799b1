/*
 * Exposes the case file's diagram display options, tree view filter profiles, tooltip items and
 * type descriptions, and builds their starting values and load-time upgrades. Every type and
 * property wording lookup goes through GetTypeDescriptionObject into typeDescriptionStore, which
 * throws ApplicationException for a type with no description. Loading filter profiles reads the
 * saved ones, patches them with org unit and attachment filter items, drops old factory profiles
 * and then inserts a fresh factory default at index 0. Saving skips factory profiles, so only user
 * profiles are written and the default is rebuilt on each load. Tooltip items are saved as they
 * are and pruned of entries without an entity type when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /*===================================================================================*
     *                                                                                   *
     *  CLASS:  BowTieCaseFile                                                           *
     *                                                                                   *
     *===================================================================================*/
    public partial class BowTieCaseFile
	{
		
        #region Properties
        
        
        #region DisplayOptions
        
        /// <summary>
        /// Only this class can replace the options object; callers change its contents.
        /// </summary>
        public DiagramDisplayOptions DisplayOptions
        {
            get { return currentDiagramDisplayOptions; }
            private set { currentDiagramDisplayOptions = value; }
        }
        #endregion
        
        #region DisplayOptionsProfiles
        
        /// <summary>
        /// The live list is returned, so callers can add or remove profiles.
        /// OnDisplayOptionsProfilesChanged is the public way to tell subscribers afterwards.
        /// </summary>
        public List<DiagramDisplayOptionsProfile> DisplayOptionsProfiles
        {
            get { return diagramDisplayOptionsProfiles; }
            private set { diagramDisplayOptionsProfiles = value; }
        }
        #endregion
        
        #region TreeViewFilter
        
        /// <summary>
        /// No setter, so the filter object itself is fixed for the case file.
        /// </summary>
        public TreeViewFilter TreeViewFilter
        {
            get { return treeViewFilter; }
        }
        #endregion
        
        #region TreeViewFilterProfiles
        
        public TreeViewFilterProfileCollection TreeViewFilterProfiles
        {
            get { return treeViewFilterProfileCollection; }
        }
        #endregion
        
        #region TreeViewToolTipItems
        
        public List<TreeViewToolTipItem> TreeViewToolTipItems
        {
            get
            {
                return treeViewToolTipItems;
            }
        }
        #endregion
        
        #region TypeDescriptions
        /// <summary>
        /// Read-only view from typeDescriptionStore. HasTypeDescription scans this view, while the
        /// lookups below use the store's dictionary.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TypeDescription> TypeDescriptions
        {
            get { return typeDescriptionStore.TypeDescriptions; }
        }
        #endregion

        #endregion
		
        #region Methods
        
        #region HandleRiskMatrixChanged
        
        /// <summary>
        /// Relays a risk matrix change. The sender must be a RiskMatrixData, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void HandleRiskMatrixChanged(object sender, EventArgs e)
        {
            OnRiskMatrixDataChanged((RiskMatrixData)sender);
        }
        #endregion

        #region DisplayOptionsProfiles Helper
        /// <summary>
        /// Adds three starting profiles in this order: a default under a localized name with its
        /// initial options, then two named example profiles that customise BowTieControl.
        /// </summary>
        private void CreateDefaultDisplayOptionsProfiles()
        {
            var defaultProfile = new DiagramDisplayOptionsProfile(this);
            defaultProfile.Name = LocalizedStrings.BowTieCaseFile_Default;
            DisplayOptionsProfiles.Add(defaultProfile);

            var secondProfile = new DiagramDisplayOptionsProfile(this);
            secondProfile.Name = "Profile one";
            var options = new List<StylingPropertyInfo>();
            // Of the extra-info properties BowTieControl offers, only Accountable, Activities and
            // Type are kept, each switched to the short format.
            var allExtraInfoProperties = secondProfile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(typeof(BowTieControl));
            for (var i=0;i<allExtraInfoProperties.Count;i++)
            {
                var option = allExtraInfoProperties[i];
                if (option.PropertyName == "Accountable" || option.PropertyName == "Activities" || option.PropertyName == "Type")
                {
                    option.Format = StylingPropertyInfo.FormatEnum.Short;
                    options.Add(option);
                }
            }
            secondProfile.DisplayOptions.SetExtraInformationToDisplay(typeof(BowTieControl),options);

                // Solid colouring is keyed to the first colorizing property named Effectiveness;
                // the loop stops once it is set.
                secondProfile.DisplayOptions.ColorizeExtraInfo = Data.DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid;
                foreach (var option in secondProfile.DisplayOptions.GetAllPossibleColorizingPropertiesForType(typeof(BowTieControl)))
                {
                    if (option.PropertyName == "Effectiveness")
                    {
                        secondProfile.DisplayOptions.SetColorToDisplay(typeof(BowTieControl), option);
                        break;
                    }
                }

            DisplayOptionsProfiles.Add(secondProfile);

            var thirdProfile = new DiagramDisplayOptionsProfile(this);
            thirdProfile.Name = "Profile two";
            // The same options list is cleared and refilled for the third profile, which shows
            // Activities alone in long format.
            options.Clear();
            allExtraInfoProperties = thirdProfile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(typeof(BowTieControl));
            for (var i = 0; i < allExtraInfoProperties.Count; i++)
            {
                var option = allExtraInfoProperties[i];
                if (option.PropertyName == "Activities")
                {
                    option.Format = StylingPropertyInfo.FormatEnum.Long;
                    options.Add(option);
                }

            }
            thirdProfile.DisplayOptions.SetExtraInformationToDisplay(typeof(BowTieControl), options);
            thirdProfile.DisplayOptions.ColorizeExtraInfo = Data.DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid;
            // Same Effectiveness colouring as the second profile; if no property has that name, no
            // colour is set.
            foreach (var option in thirdProfile.DisplayOptions.GetAllPossibleColorizingPropertiesForType(typeof(BowTieControl)))
            {
                if (option.PropertyName == "Effectiveness")
                {
                    thirdProfile.DisplayOptions.SetColorToDisplay(typeof(BowTieControl), option);
                    break;
                }
            }

            DisplayOptionsProfiles.Add(thirdProfile);
        }
        
        /// <summary>
        /// Custom accessors store subscribers in diagramDisplayOptionsChangedHandler, which
        /// OnDisplayOptionsProfilesChanged invokes.
        /// </summary>
        public event EventHandler DisplayOptionsProfilesChanged
        {
            add { diagramDisplayOptionsChangedHandler += value; }
            remove { diagramDisplayOptionsChangedHandler -= value; }
        }
        
        public void OnDisplayOptionsProfilesChanged()
        {
            // Does nothing without subscribers; otherwise raised with this case file as sender and
            // empty event arguments.
            diagramDisplayOptionsChangedHandler?.Invoke(this, new EventArgs());
        }
        #endregion
        
        #region TreeViewFilterProfiles Helper
        internal void SerializeTreeViewFilterProfiles(BowTieXmlWriter serializer)
        {
            // Factory built-in profiles are left out because DeserializeTreeViewFilterProfiles
            // inserts a new one on every load; items that are not TreeViewFilterProfile are
            // skipped as well.
            var listToSerialize = TreeViewFilterProfiles.Where(v => v is TreeViewFilterProfile && ((TreeViewFilterProfile)v).IsFactoryBuiltInDefaultProfile == false).Cast<XmlPersistableObject>().ToList();
            serializer.WritePersistableList(listToSerialize, "TreeViewFilterProfiles");
        }

        internal void DeserializeTreeViewFilterProfiles(XmlCaseReader reader)
        {
            // Files older than V380 contribute no saved profiles, but the removal and default
            // creation below still run for them.
            if (reader.fileVersion >= FileVersion.V380)
            {
                reader.ReadPersistableList(treeViewFilterProfiles, typeof(TreeViewFilterProfile), "TreeViewFilterProfiles");
                // Saved profiles from older file versions lack the org unit and attachment filter
                // items, so each loaded profile gets them.
                if (reader.fileVersion < FileVersion.V360) AddOrgUnitFilterItems();
                if (reader.fileVersion < FileVersion.PositionsAdded) AddAttachmentFilterItems();
            }
            //Remove any old factory built-in profiles that are left
            if (reader.fileVersion < FileVersion.BuiltInFilterProfilesRemoved)
            {
                // ToList takes a snapshot, so profiles can be removed from the collection while
                // iterating.
                foreach (var profile in TreeViewFilterProfiles.Where(p => p.IsFactoryBuiltInDefaultProfile).ToList())
                {
                    TreeViewFilterProfiles.Remove(profile);
                }
            }

            //Ands finally add in the new one
            CreateDefaultFilterProfile();

        }

        private void AddOrgUnitFilterItems()
        {
            foreach (TreeViewFilterProfile profile in treeViewFilterProfiles)
            {
                AddOrgUnitFilterItems(profile);
            }
        }

        /// <summary>
        /// Enables the OrgUnits collection of BowTieGroup. Static, so it serves both loaded
        /// profiles and the new factory default.
        /// </summary>
        private static void AddOrgUnitFilterItems(TreeViewFilterProfile profile)
        {
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(BowTieGroup), "OrgUnits"));
        }


        private void AddAttachmentFilterItems()
        {
            foreach (var profile in treeViewFilterProfiles)
            {
                AddAttachmentFilterItems(profile);
            }
        }

        /// <summary>
        /// Enables the Attachments collection on five types: Audit, BowTieGroup, Incident,
        /// WikiGroup and WikiPage.
        /// </summary>
        private static void AddAttachmentFilterItems(TreeViewFilterProfile profile)
        {
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(Audit), "Attachments"));
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(BowTieGroup), "Attachments"));
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(Tordaza.BowTieXP.Data.Incidents.Incident), "Attachments"));
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(WikiGroup), "Attachments"));
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(WikiPage), "Attachments"));
        }

        /// <summary>
        /// Builds the factory default and inserts it at index 0. DeserializeTreeViewFilterProfiles
        /// calls it after removing old factory profiles, so the new one survives that step. It is
        /// marked as the default filter only when no profile already claims that role, so a loaded
        /// user default keeps it.
        /// </summary>
        private void CreateDefaultFilterProfile()
        {
            var defaultProfile = new TreeViewFilterProfile(LocalizedStrings.Bowtiecasefile_DefaultFiltering, "");
            defaultProfile.IsFactoryBuiltInDefaultProfile = true;
            treeViewFilterProfiles.Insert(0, defaultProfile);

            for (var i = 0; i < AllEntityTypes.Length; i++)
            {
                var t = AllEntityTypes[i];
                // SoobMatrix gets no items in the default filter.
                if (t == typeof(Tordaza.BowTieXP.Data.SoobMatrix)) continue;
                var collections = Entity.GetLinkedChildCollectionInfosForType(t);
                // Every linked child collection of each type gets an item. Among non-linked
                // collections, only those whose items are of type Action do.
                foreach (var childCollectionInfo in collections) defaultProfile.Filter.AddItem(new TreeViewFilterItem(t, childCollectionInfo.PropertyInfo.Name));
                var nonlinkedcollections = Entity.GetNonLinkedChildCollectionInfosForType(t);
                foreach (var childCollectionInfo in nonlinkedcollections) if (childCollectionInfo.CollectionItemType == typeof(Action)) defaultProfile.Filter.AddItem(new TreeViewFilterItem(t, childCollectionInfo.PropertyInfo.Name));
            }
            //Then add other properties
            defaultProfile.Filter.AddItem(new TreeViewFilterItem(typeof(Activity), "Competencies"));
            defaultProfile.Filter.AddItem(new TreeViewFilterItem(typeof(Tordaza.BowTieXP.Data.Incidents.TimelineColumn), "TimelineEvents"));
            AddOrgUnitFilterItems(defaultProfile);
            AddAttachmentFilterItems(defaultProfile);

            ////Mark the correct filter as the default one
            if (TreeViewFilterProfiles.Any(p => p.IsDefaultFilter) == false) defaultProfile.IsDefaultFilter = true;
        }
        #endregion
        
        #region TreeViewToolTipItems Helper
        internal void SerializeTreeViewToolTipItems(BowTieXmlWriter serializer)
        {
            // All tooltip items are written, with no filtering.
            var listToSerialize = TreeViewToolTipItems.Cast<XmlPersistableObject>().ToList();
            serializer.WritePersistableList(listToSerialize, "TreeViewToolTipItems");
        }

        internal void DeserializeTreeViewToolTipItems(XmlCaseReader reader)
        {
            if (reader.fileVersion >= FileVersion.V380)
            {
                // Items are read only for files from V380 onward; older files leave the list
                // unchanged.
                reader.ReadPersistableList(TreeViewToolTipItems, typeof(TreeViewToolTipItem), "TreeViewToolTipItems");
                //Cleanup possible errors;
                var toRemove = new List<TreeViewToolTipItem>();
                // Items whose EntityType is null are gathered first and removed afterwards, since
                // the list cannot change while it is being enumerated.
                foreach (var item in TreeViewToolTipItems) if (item.EntityType == null) toRemove.Add(item);
                foreach (var item in toRemove)
                {
                    TreeViewToolTipItems.Remove(item);
                }
            }
        }
        #endregion
        
        #region GetTypeDescriptionObject
        public TypeDescription GetTypeDescriptionObject(Entity entity)
        {
            return GetTypeDescriptionObject(entity.GetType());
        }
        
        /// <summary>
        /// Dictionary lookup in typeDescriptionStore. An unknown type throws ApplicationException
        /// naming the type, and every description getter below passes that on.
        /// </summary>
        public TypeDescription GetTypeDescriptionObject(Type type)
        {
            TypeDescription typeDescription;
			if (typeDescriptionStore.TypeDescriptionDic.TryGetValue(type, out typeDescription))
				return typeDescription;
			else
				throw new ApplicationException(string.Format("Unable to find requested type description for type {0}", type.ToString()));
        }
        #endregion
        
        #region HasTypeDescription
        /// <summary>
        /// Linear scan over TypeDescriptions instead of the dictionary. It returns false instead of
        /// throwing, so callers can test a type before using the getters.
        /// </summary>
        public bool HasTypeDescription(Type type)
        {
            foreach (var te in TypeDescriptions)
            {
                if (te.Type == type) return true;
            }
            return false; //not found
        }
        #endregion

		#region GetTypeDescription
		
        public string GetTypeDescription(Entity entity)
        {
            return GetTypeDescription(entity.GetType());
        }
        
        public string GetTypeDescription(Type type)
        {
			// Abstract types return their class name without a lookup. The plural and abbreviated
			// variants have no such shortcut, so they throw for an abstract type the store lacks.
			if (type.IsAbstract) return type.Name;
            TypeDescription te = GetTypeDescriptionObject(type);
            return $"{te.ActiveDescription}";
        }
        #endregion
        
        #region GetPluralTypeDescription
        public string GetPluralTypeDescription(Entity entity)
        {
            return GetPluralTypeDescription(entity.GetType());
        }
        
        public string GetPluralTypeDescription(Type type)
        {
			TypeDescription te = GetTypeDescriptionObject(type);
            return $"{te.ActivePluralDescription}";
        }
        #endregion

        #region GetAbbreviatedTypeDescription
        public string GetAbbreviatedTypeDescription(Entity entity)
        {
            return GetAbbreviatedTypeDescription(entity.GetType());
        }
        
        public string GetAbbreviatedTypeDescription(Type type)
        {
            TypeDescription te = GetTypeDescriptionObject(type);
            return $"{te.ActiveAbbreviatedDescription}";
        }
        #endregion
        
        #region GetPropertyDescription
        public string GetPropertyDescription(Entity entity, string propertyName)
        {
            return GetPropertyDescription(entity.GetType(), propertyName);
        }
        
        public string GetPropertyDescription(Type type, string propertyName)
        {
			TypeDescription te = GetTypeDescriptionObject(type);
            // The property lookup belongs to TypeDescription; only the type lookup can throw here.
            return te.GetPropertyDescription(propertyName);
        }
        #endregion
        
        #region GetDisplayFormat
        public string GetDisplayFormat(Entity entity, string propertyName)
        {
            // Delegates to GetFormat with the entity's runtime type.
            return GetFormat(entity.GetType(), propertyName);
        }

        public string GetFormat(Type type, string propertyName)
        {
			TypeDescription te = GetTypeDescriptionObject(type);
			string displayFormat;
			// A missing display format gives an empty string, but a type with no description still
			// throws.
			if (te.TryGetDisplayFormatString(propertyName, out displayFormat))
				return displayFormat;
			else
				return "";
        }
        #endregion
        
        #region GetFormatObject
        public DisplayFormatObject GetFormatObject(Type type, string propertyName)
        {
			TypeDescription te = GetTypeDescriptionObject(type);
			DisplayFormatObject formatObj;
			// A missing format object gives null, but a type with no description still throws.
			if (te.TryGetDisplayFormatObject(propertyName, out formatObj))
				return formatObj;
			else
				return null;
        }
        #endregion
        
        #region GetPropertyDescription
        public string GetPropertyDescription(IBowTieList collection)
        {
            // Searches the owner's child collection infos for the one holding this very instance.
            // Casting both sides to object forces a reference comparison, so a different
            // collection with the same content never matches.
            foreach (var info in collection.Owner.GetChildCollectionInfos())
            {
                if ((object)info.Collection == (object)collection) return info.PropertyDescription.ActiveDescription;
            }
            // Reached when the owner lists no collection that is this instance.
            throw new ApplicationException("Unable to find the given collection in the GetChildCollectionInfos");
        }
        #endregion
        
        #region GetPropertyDescriptionObject
        public PropertyDescription GetPropertyDescriptionObject(Entity entity, string propertyName)
        {
            return GetPropertyDescriptionObject(entity.GetType(), propertyName);
        }
        
        public PropertyDescription GetPropertyDescriptionObject(Type type, string propertyName)
        {
            TypeDescription te = GetTypeDescriptionObject(type);
			return te.GetPropertyDescriptionObject(propertyName);
        }
        #endregion
        
        #region SerializeTypeDescriptions
        internal void SerializeTypeDescriptions(BowTieXmlWriter serializer)
        {
			// All serialization work is done by the store.
			typeDescriptionStore.SerializeTypeDescriptions(serializer);
        }
        #endregion
        
        #region DeserializeTypeDescriptions
        internal void DeserializeTypeDescriptions(XmlCaseReader reader)
        {
			typeDescriptionStore.DeserializeTypeDescriptions(reader);
            // Listeners are notified only after the loaded descriptions are in place in the store.
            OnTypeOrPropertyDescriptionChanged();
        }
        #endregion
        
        #endregion
    }
}
