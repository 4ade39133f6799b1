/*
 * Keeps lists of string values already entered for each entity type and property of the current
 * case file, and hands them to editor text boxes as autocomplete suggestions. Setting CaseFile on
 * the shared Instance clears old lists, fills new ones from the case file's tree contents, and
 * hooks its property-change and entity-added events so later values are appended.
 * ApplyAutoComplete attaches the matching list to each single-line bound text box.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections.Generic;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;
using Northwoods.Go;

namespace ActionEnumeration
{
   public sealed class AutoCompleteCache
   {
      /// <summary>
      /// Created on first read of Instance; the private constructor leaves Instance as the only way
      /// to get one.
      /// </summary>
      static AutoCompleteCache instance;
      
      AutoCompleteCache(){}
      
      public static AutoCompleteCache Instance
      {
         get { return instance == null ? instance = new AutoCompleteCache() : instance; }
      }

        /// <summary>
        /// Keys join the entity's full type name, a resource string and the property name;
        /// GetCollection and AddPropertyValue must build them identically or lookups miss.
        /// </summary>
        Dictionary<string, AutoCompleteStringCollection> collections = new Dictionary<string, AutoCompleteStringCollection>();
        BowTieCaseFile caseFile = null; 
        
        public BowTieCaseFile CaseFile
        {
            get { return caseFile; }
            set
            {
                // Reassigning the same case file does nothing, so events are never subscribed
                // twice.
                if (caseFile != value)
                {
                    if (caseFile != null)
                    {
                        caseFile.EntityPropertiesChanged -= OnEntityPropertiesChanged;
                        caseFile.EntityAdded -= OnEntityAdded;
                        // Clearing keeps one case file's values out of another's suggestions.
                        collections.Clear();
                    }

                    caseFile = value;

                    if (caseFile != null)
                    {
                        // Collections are filled before the events are hooked, and the flag is
                        // reset so a false left from a previous file does not carry over.
                        BuildCollections(caseFile);
                        HandleEntityPropertiesChanged = true;
                        caseFile.EntityPropertiesChanged += OnEntityPropertiesChanged;
                        caseFile.EntityAdded += OnEntityAdded;
                    }
                }
                
            }
        }
        

        bool handleEntityPropertiesChanged = true; 
        /// <summary>
        /// When false, only property changes are ignored; entity additions and RefreshEntity still
        /// add values.
        /// </summary>
        public bool HandleEntityPropertiesChanged { get => handleEntityPropertiesChanged; set => handleEntityPropertiesChanged = value; }




         
        internal void ApplyAutoComplete(EditorHelper helper, IEntityEditor editor)
        {
            if (editor == null)
                return;
            if (editor.IsReadOnly)
                return;
            if (helper.CurrentSelectedEntities == null
                || helper.CurrentSelectedEntities.Count == 0)
            {
                return;
            }
            // Only the first selected entity's type is used for lookup.
            string entityName = editor.EntityEditorHelper.CurrentSelectedEntities[0].GetType().ToString();
            foreach (PropertyBinding spec in editor.BindingManager.Bindings)
            {
                System.Windows.Forms.TextBox ctrl = spec.BoundControl as System.Windows.Forms.TextBox; 
                Tordaza.BowTieXP.Controls.TxtEdit editCtrl = spec.BoundControl as Tordaza.BowTieXP.Controls.TxtEdit;

                System.Windows.Forms.TextBox txtCtrl = null;

                // Multi-line controls are skipped; for TxtEdit the inner ValueControl is used only
                // if it is a TextBox.
                if (ctrl != null && !ctrl.Multiline)
                {
                    txtCtrl = ctrl;
                }
                else if (editCtrl != null && !editCtrl.MultiLine)
                {
                    txtCtrl = editCtrl.ValueControl as System.Windows.Forms.TextBox;
                } 

                if (txtCtrl == null)
                {
                    continue;
                } 

                string propertyName = spec.EntityPropertyName;

                System.Windows.Forms.AutoCompleteStringCollection sourceCollection = GetCollection(entityName, propertyName);  

                // With no recorded values the control is left unchanged. The cached collection
                // object itself is assigned, so values added to it later reach the control.
                if (sourceCollection != null)
                {
                    txtCtrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
                    txtCtrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
                    txtCtrl.AutoCompleteCustomSource = sourceCollection;
                }
            }
        }

        private System.Windows.Forms.AutoCompleteStringCollection GetCollection(string entityName, string propertyName)
        {

            string key = entityName + StringTable.GetResourceString(14492) + propertyName;
             
            System.Windows.Forms.AutoCompleteStringCollection collection; 
            // TryGetValue leaves collection null when the key is absent, which callers test for.
            collections.TryGetValue(key, out collection);

            return collection;
        }


        private void BuildCollections(BowTieCaseFile caseFile)
        {
            // Only this initial build passes true to TraverseAutoCompleteProperties; the other
            // callers pass false.
            Entity[] entities = caseFile.GetUiContentsOfCaseFileTreeNode();

            foreach (Entity entity in entities)
                entity.TraverseAutoCompleteProperties(true, AddPropertyValue);
        }

        void AddPropertyValue(Entity entity, EntityPropertyInfo propertyInfo, string value)
        {
            // Null and empty values never create a collection or an entry.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            System.Windows.Forms.AutoCompleteStringCollection collection = GetCollection(entity.GetType().ToString(), propertyInfo.PropertyName);

            if (collection == null)
            { 
                collection = new System.Windows.Forms.AutoCompleteStringCollection();
                string key = entity.GetType().ToString() + StringTable.GetResourceString(14492) + propertyInfo.PropertyName;
                collections.Add(key, collection);
            }

            // No equality check is made, so a value reported again is added again.
            collection.Add(value);
        }

         
        void OnEntityPropertiesChanged(object sender, EventArgs e)
        {
            if (!HandleEntityPropertiesChanged)
            {
                return;
            }

            // The direct cast requires the event's sender to be an Entity.
            Entity entity = (Entity)sender;
            entity.TraverseAutoCompleteProperties(false, AddPropertyValue);
        }

        public void RefreshEntity(Entity entity)
        {
            entity.TraverseAutoCompleteProperties(false, AddPropertyValue);
        }
 
        void OnEntityAdded(object sender, EntityAddedEventArgs e)
        {
            Entity addedEntity = e.AddedEntity;
            AddEntityRecursive(addedEntity);
        }

        /// <summary>
        /// Walks non-linked child collections depth first, so an added subtree contributes all its
        /// values in one pass.
        /// </summary>
        void AddEntityRecursive(Entity entity)
        {
            entity.TraverseAutoCompleteProperties(false, AddPropertyValue);
            EntityChildCollectionInfo[] childInfos = entity.GetNonLinkedChildCollectionInfos();

            foreach (EntityChildCollectionInfo childInfo in childInfos)
                foreach (Entity child in childInfo.Collection)
                    AddEntityRecursive(child);
        }




    }
}
