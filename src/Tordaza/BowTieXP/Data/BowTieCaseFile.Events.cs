// ReSharper disable once CheckNamespace
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Tordaza.BowTieXP.Data.BowTieCaseFile;
namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
    {                
        /// <summary>
        /// Removes the contextEntity from the child index and processes its children recursively.
        /// </summary>
        /// <param name="contextEntity"></param>
        private void DeleteChildren(Entity contextEntity)
        {
            TypeIndex.ContextCheck(contextEntity.GetType());
            ChildIndex.Unregister(contextEntity);
            // Only non-linked child collections are followed, so entities that are merely linked
            // from this one stay in the index.
            foreach (EntityChildCollectionInfo entityChildCollectionInfo in contextEntity.GetNonLinkedChildCollectionInfos())
            {
                foreach (Entity child in entityChildCollectionInfo.Collection)
                {
                    DeleteChildren(child);
                }
            }
        }

        public event EntityDeletedEventHandler BeforeEntityDeletion;

        // Raises the BeforeEntityDeletion event.
        private void OnEntityDeleted(Object sender, EntityDeletedEventArgs e)
        {
            if (BeforeEntityDeletion != null)
                BeforeEntityDeletion(sender, e);
        }
        internal void OnEntityDeleted(IBowTieList sender, Entity entity)
        {
            // For a link collection only the link goes away, so the owner decides whether the tree
            // is affected; otherwise the deleted entity does. Deletions outside the case file tree
            // raise nothing.
            if (Entity.IsLinkCollection(sender))
            { if (!sender.Owner.IsPartOfCaseFileTree) return; }
            else
            { if (!entity.IsPartOfCaseFileTree) return; }
            OnEntityDeleted(this, new EntityDeletedEventArgs(sender, entity));
        }

        /// <summary>
        /// An event handling delegate that is invoked when the properties are changed.
        /// </summary>
        public event EventHandler EntityPropertiesChanged;

        // Raises the EntityPropertiesChanged event.
        internal void OnEntityPropertiesChanged(Object sender, EventArgs e)
        {
            // Changes to entities outside the case file tree reach neither the listeners nor the
            // index.
            if (!((Entity)sender).IsPartOfCaseFileTree)
                return;
            if (EntityPropertiesChanged != null)
                EntityPropertiesChanged(sender, e);
            // Reindexing runs after the listeners and only for entities already indexed, so a
            // property change never adds an entity to the index.
            if(ChildIndex.IsIndexed((Entity)sender))
                ChildIndex.Reindex((Entity)sender);
        }

        public event BackLinksReplacedEventHandler EntityBackLinksReplaced;

        internal void OnEntityBackLinksReplaced(Object sender, BackLinksReplacedEventArgs e)
        {
            if (!((Entity)sender).IsPartOfCaseFileTree)
                return;
            if (EntityBackLinksReplaced != null)
                EntityBackLinksReplaced(sender, e);
        }
        
        public event BackLinksChangedEventHandler BacklinksChanged;

        internal void OnBacklinksChanged(bool itemWasInserted, Entity changeOwner, Entity change)
        {
            // The sender of the event is the owner of the changed link, not the case file.
            OnBacklinksChanged(changeOwner, new BackLinksChangedEventArgs(itemWasInserted, changeOwner, change));
        }

        private void OnBacklinksChanged(Object sender, BackLinksChangedEventArgs e)
        {
            if (BacklinksChanged != null)
                BacklinksChanged(sender, e);
        }

        public event PropertyBacklinksChangedEventHandler PropertyBacklinksChanged;

        internal void OnPropertyBacklinksChanged(Object sender, PropertyBacklinksChangedEventArgs e)
        {
            if (PropertyBacklinksChanged != null)
                PropertyBacklinksChanged(sender, e);
        }
        
        /// <summary>
        /// An event handling delegate that is invoked when two entities in
        /// a collection are reordered.
        /// </summary>
        public event CollectionReorderedEventHandler CollectionReordered;

        internal void OnCollectionReordered(object sender, CollectionReorderedEventArgs e)
        {
            TypeIndex.ContextCheck(e.Collection.ItemType);
            if (CollectionReordered != null)
                CollectionReordered(sender, e);
        }
        
        public event RiskMatrixDataChangedHandler RiskMatrixDataChanged;

        private void OnRiskMatrixDataChanged(RiskMatrixData data)
        {
            if (RiskMatrixDataChanged != null)
            {
                RiskMatrixDataChangedEventArgs e = new RiskMatrixDataChangedEventArgs(data);
                RiskMatrixDataChanged(this, e);
            }                
        }

        public event EventHandler DefaultFontChanged;

        internal void OnDefaultFontChanged()
        {
            if (DefaultFontChanged != null)
                DefaultFontChanged(this, new EventArgs());
        }
        
        public event EventHandler DefaultFontColorChanged;

        internal void OnDefaultFontColorChanged()
        {
            if (DefaultFontColorChanged != null)
                DefaultFontColorChanged(this, new EventArgs());
        }
        
        public event EventHandler DefaultExtraInfoFontChanged;

        internal void OnDefaultExtraInfoFontChanged()
        {
            if (DefaultExtraInfoFontChanged != null)
                DefaultExtraInfoFontChanged(this, new EventArgs());
        }
        
        public event EventHandler DefaultExtraInfoFontColorChanged;

        internal void OnDefaultExtraInfoFontColorChanged()
        {
            if (DefaultExtraInfoFontColorChanged != null)
                DefaultExtraInfoFontColorChanged(this, new EventArgs());
        }

        public event EventHandler TypeOrPropertyDescriptionChanged;
        
        public void OnTypeOrPropertyDescriptionChanged()
        {
            if (TypeOrPropertyDescriptionChanged != null)
                TypeOrPropertyDescriptionChanged(this, new EventArgs());
        }

        public event EventHandler FilterProfilesChanged;

        public void OnFilterProfilesChanged()
        {
            if (FilterProfilesChanged != null)
                FilterProfilesChanged(this, new EventArgs());
        }

        public static bool ActivateApi(string code)
        {
            return true;
        }

        internal static void EnsurePluginContext()
        {
            // Guard for API members that only work inside the running application; it throws
            // ActivationException when isPluginContext is not set.
            if (!isPluginContext)
                throw new ActivationException("The internal bowtie.exe API can only be used while bowtie.exe is running, i.e. in a plugin context.");
        }

        public static Entity[] GetEntitiesFromGuids(BowTieCaseFile bc, List<Guid> entityGuids, List<Type> entityTypesToReturn)
        {
            return bc.ChildIndex.GetEntities(entityGuids, entityTypesToReturn);
        }

        public static Entity[] GetEntitiesFromGuids(BowTieCaseFile bc, IEnumerable<Guid> entityGuids)
        {
            return bc.ChildIndex.GetEntities(entityGuids, null);
        }

        public static Entity GetEntityFromGuid(BowTieCaseFile bc, Guid guid)
        {
            // FirstOrDefault gives null when GetEntities returns no entity for the Guid.
            return bc.ChildIndex.GetEntities(new[] { guid }, null).FirstOrDefault();
        }
        public static bool IsCheckLicenseEnum(BowTieCaseFile context, LicenseEnum value)
        {
            // Without a case file no licence is held.
            if (context == null)
                return false;

            LicenseEnum tested = context.license;
            bool samisLicense = (tested & LicenseEnum.BowTieXP) == LicenseEnum.BowTieXP;
            bool incidentLicense = (tested & LicenseEnum.IncidentXP) == LicenseEnum.IncidentXP;

            // AnyLicense asks for either product. Otherwise every product bit in value must be
            // held: a licence with only BowTieXP, asked for IncidentXP, returns false here.
            if ((value & LicenseEnum.AnyLicense) == LicenseEnum.AnyLicense)
            {
                if (!samisLicense && !incidentLicense)
                    return false;
            }
            else
            {
                if ((value & LicenseEnum.BowTieXP) == LicenseEnum.BowTieXP)
                {
                    if (!samisLicense)
                        return false;
                }

                if ((value & LicenseEnum.IncidentXP) == LicenseEnum.IncidentXP)
                {
                    if (!incidentLicense)
                        return false;
                }
            }

            // Checked after both branches, so a value asking for both products needs both even
            // when AnyLicense is also set.
            if ((value & LicenseEnum.BowTieXPAndIncidentXP) == LicenseEnum.BowTieXPAndIncidentXP)
            {
                if (!(samisLicense && incidentLicense))
                    return false;
            }
            // Whatever the products, every feature bit asked for under AllFeaturesMask must be
            // held; a value with no feature bits passes this step.
            LicenseEnum tested2 = context.license & LicenseEnum.AllFeaturesMask;
            LicenseEnum value2 = value & LicenseEnum.AllFeaturesMask;
            if ((tested2 & value2) == value2)
                return true;
            else
                return false;
        }
        
        
        private void HandleEntityRegisterRebuilt(object sender, EntityRegisterRebuiltEventArgs e)
        {
            // Forwards the register's Rebuilt event with the case file as sender.
            OnEntityRegisterRebuilt(e);
        }        
        public event EntityRegisterRebuiltHandler EntityRegisterRebuilt;

        private void OnEntityRegisterRebuilt(EntityRegisterRebuiltEventArgs e)
        {
            if (EntityRegisterRebuilt != null)
                EntityRegisterRebuilt(this, e);
        }



        private void RegisterEntityType(Type loadType)
        {
            // Only types that provide register keys are rebuilt; other types leave the register
            // untouched.
            if (typeof(IRegisterKeyProvider).IsAssignableFrom(loadType))
                ChildIndex.RebuildEntities(loadType);
        }

        public RegisterKeyModeEnum ActionRegisterKeyMode
        {
            get
            {
                return actionRegisterKeyMode;
            }
            set
            {
                // A changed mode rebuilds the Action entries so their keys follow the new mode;
                // assigning the current mode does nothing.
                if (value != actionRegisterKeyMode)
                {
                    actionRegisterKeyMode = value;
                    RegisterEntityType(typeof(Action));
                }
            }
        }

        public RegisterKeyModeEnum BowTieControlRegisterKeyMode
        {
            get
            {
                return bowTieControlRegisterKeyMode;
            }
            set
            {
                if (value != bowTieControlRegisterKeyMode)
                {
                    bowTieControlRegisterKeyMode = value;
                    RegisterEntityType(typeof(BowTieControl));
                }
            }
        }

        /// <summary>
        /// An event that is raised when the online status data is recalculated.
        /// </summary>
        public event EventHandler OnlineStatusDataRecalculated;

        private void RaiseOnlineStatusDataRecalculated()
        {
            if (OnlineStatusDataRecalculated != null)
            {
                OnlineStatusDataRecalculated(this, new EventArgs());
            }
        
        }
    }
}
