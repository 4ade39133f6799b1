/*
 * Builds and keeps up to date a tree of a case file's entities, and lets the user pick the filter
 * profile that decides what the tree shows. Static builders turn a case file into nested ClvItem
 * items: one section each for the lookup table, Bscat lookup and operations-and-risks containers,
 * then the remaining top-level entities, each expanded through its child collections. Picking a
 * profile in the combo copies that profile's filter into the case file's TreeViewFilter. A handler
 * on the profile's filter keeps copying later edits until another profile is chosen. Insert and
 * delete events change the live tree one item at a time, finding parent items through the
 * TreeViewTag objects kept on collections and entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
    public sealed partial class CaseFileTreePanel : UserControl, IBowTieDockableControl, IDragDropControl, IEntitySelector {
        /// <summary>
        /// Each of the three sections is added only if its container type is licensed, and only
        /// licensed entities go into it. Entities that belong to a section are always left out of
        /// the root, even when that section is unlicensed and not added, so they then appear
        /// nowhere in the tree.
        /// </summary>
        public static ClvItem BuildCaseFileTree(BowTieCaseFile caseFile, bool includeLinks) {
            var root = new ClvItem(caseFile.CaseFileContainer.Text);
            root.ImageIndex = (int) caseFile.CaseFileContainer.TreeViewImageIndex;
            root.SelectedImageIndex = root.ImageIndex;
            root.Tag = new TreeNodeTag(null, caseFile.CaseFileContainer, false);
            // All four content arrays are read once here. The three section arrays are used twice:
            // to fill their sections and, below, to keep their entities out of the root.
            var caseFileContents = caseFile.GetUiContentsOfCaseFileTreeNode();
            var lookupTableContents = caseFile.GetUiContentsOfLookupTableTreeNode();
            var incidentLookupContents = caseFile.GetUiContentsOfIncidentLookupTreeNode();
            var opsAndRisksContents = caseFile.GetUiContentsOfOpsAndRisksTreeNode();
            // The item is created even when the container is unlicensed, but it is only attached
            // to the root when licensed.
            var lookupTableItem = new ClvItem(caseFile.LookupTableContainer.Text);
            if (caseFile.LookupTableContainer.IsLicensedType) {
                lookupTableItem.ImageIndex = (int) caseFile.LookupTableContainer.TreeViewImageIndex;
                lookupTableItem.SelectedImageIndex = lookupTableItem.ImageIndex;
                lookupTableItem.Tag = new TreeNodeTag(null, caseFile.LookupTableContainer, false);
                foreach (var lookupEntity in lookupTableContents)
                    if (lookupEntity.IsLicensedType) {
                        // Passing a null collection sends BuildEntityItem down its definition
                        // branch, because the link branch needs a non-null collection.
                        var lookupEntityItem = BuildEntityItem(caseFile, includeLinks, null, lookupEntity);
                        lookupTableItem.Items.Add(lookupEntityItem);
                    }
                root.Items.Add(lookupTableItem);
            }
            var bscatLookupItem = new ClvItem(caseFile.BscatLookupContainer.Text);
            if (caseFile.BscatLookupContainer.IsLicensedType) {
                bscatLookupItem.ImageIndex = (int) caseFile.BscatLookupContainer.TreeViewImageIndex;
                bscatLookupItem.SelectedImageIndex = bscatLookupItem.ImageIndex;
                bscatLookupItem.Tag = new TreeNodeTag(null, caseFile.BscatLookupContainer, false);
                foreach (var incidentLookupEntity in incidentLookupContents)
                    if (incidentLookupEntity.IsLicensedType) {
                        var incidentLookupItem = BuildEntityItem(caseFile, includeLinks, null, incidentLookupEntity);
                        bscatLookupItem.Items.Add(incidentLookupItem);
                    }
                root.Items.Add(bscatLookupItem);
            }
            var opsAndRisksItem = new ClvItem(caseFile.OperationsAndRisksContainer.Text);
            if (caseFile.OperationsAndRisksContainer.IsLicensedType) {
                opsAndRisksItem.ImageIndex = (int) caseFile.OperationsAndRisksContainer.TreeViewImageIndex;
                opsAndRisksItem.SelectedImageIndex = opsAndRisksItem.ImageIndex;
                opsAndRisksItem.Tag =
                                   new TreeNodeTag(null, caseFile.OperationsAndRisksContainer, false);
                foreach (var opsAndRisksEntity in opsAndRisksContents)
                    if (opsAndRisksEntity.IsLicensedType) {
                        var opsAndRisksEntityItem = BuildEntityItem(caseFile, includeLinks, null, opsAndRisksEntity);
                        opsAndRisksItem.Items.Add(opsAndRisksEntityItem);
                    }
                root.Items.Add(opsAndRisksItem);
            }
            // Array.IndexOf searches each section array in turn, so every root entity costs one
            // scan of each array.
            foreach (var entity in caseFileContents)
                if (Array.IndexOf(lookupTableContents, entity) >= 0)
                    continue;
                else if (Array.IndexOf(incidentLookupContents, entity) >= 0) continue;
                else if (Array.IndexOf(opsAndRisksContents, entity) >= 0) continue;
                else if (entity.IsLicensedType) {
                    var entityItem = BuildEntityItem(
                        caseFile, includeLinks, null, entity);
                    root.Items.Add(entityItem);
                }
            return root;
        }

        /// <summary>
        /// Returns one item for the entity. A member of a link collection becomes a gray leaf item
        /// tagged as a link and is not expanded, so recursion stops at links. Any other entity is
        /// tagged as a definition and its child collections are walked recursively.
        /// </summary>
        private static ClvItem BuildEntityItem(
            BowTieCaseFile caseFile, bool   includeLinks,
            IBowTieList collection, Entity entity) {
            if (collection != null && Entity.IsLinkCollection(collection)) {
                var item = new ClvItem(entity.Text);
                item.ImageIndex = (int) entity.TreeViewImageIndex;
                item.SelectedImageIndex = item.ImageIndex;
                item.Tag = new TreeNodeTag(collection, entity, true);
                // The gray text sets a link item apart from the entity's own definition item
                // elsewhere in the tree.
                item.SubItems[0].ForeColor = System.Drawing.Color.Gray;

                return item;
            } else {
                var item = new ClvItem(entity.Text);
                item.ImageIndex = (int) entity.TreeViewImageIndex;
                item.SelectedImageIndex = item.ImageIndex;
                item.Tag =
                    new TreeNodeTag(collection, entity, false);

                // A child collection is expanded only when its item type is licensed,
                // IsHiddenByType returns false for the owner type and item
                // type, and it is either not a link collection or includeLinks is true.
                foreach (var childCollInfo in entity.GetChildCollectionInfos())
                    if (caseFile.IsLicensedType(childCollInfo.CollectionItemType))
                        if (!IsHiddenByType(childCollInfo.Collection.Owner.GetType(),
                                                          childCollInfo.Collection.ItemType)
                         && (childCollInfo.IsLinkCollection && includeLinks ||
                             !childCollInfo.IsLinkCollection)) {
                            // The child collection is passed on, so members of a link collection
                            // come back from the recursive call as gray link leaves.
                            foreach (Entity childEntity in childCollInfo.Collection) {
                                item.Items.Add(BuildEntityItem(
                                                caseFile, includeLinks,
                                                childCollInfo.Collection, childEntity));
                            }
                        }

                return item;
            }
        }
        
        /// <summary>
        /// Returns one item per entity in list, in list order, each built with its own subtree by
        /// BuildItem. An empty list gives an empty array.
        /// </summary>
        public static ClvItem[] BuildItems(BowTieCaseFile caseFile,
                                                                 IBowTieList             list,
                                                                 Func<Entity, ClvItem>   createItem = null) {
            var items = new List<ClvItem>();
            foreach (Entity entity in list)
                items.Add(
                    BuildItem(caseFile, entity,
                                               createItem));

            return items.ToArray();
        }

        private static ClvItem BuildItem(BowTieCaseFile    caseFile, Entity entity,
                               Func<Entity, ClvItem> createItem = null) {
            ClvItem item;
            // A custom createItem replaces the default list-view conversion, but the image indices
            // set below overwrite whatever it chose.
            if (createItem != null)
                item = createItem(entity);
            else
                item = ListItemHelper.ToClvItem(entity.CreateListViewItem());
            item.ImageIndex = (int) entity.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;

            // Only child collections whose item type is exactly the entity's own runtime type are
            // followed, so the result nests entities of one type and leaves out children of other
            // types. Unlike BuildEntityItem, this uses IsHiddenFromUser rather than
            // IsHiddenByType.
            foreach (var childCollInfo in entity.GetChildCollectionInfos())
                if (childCollInfo.CollectionItemType == entity.GetType())
                    if (caseFile.IsLicensedType(childCollInfo.CollectionItemType)
                     && !IsHiddenFromUser(childCollInfo))
                        foreach (Entity childEntity in childCollInfo.Collection)
                            item.Items.Add(BuildItem(caseFile, childEntity, createItem));
            return item;
        }

        /// <summary> Gets/sets whether the title corresponding to the "no filter" is displayed. </summary>
        public bool ShowAllProfiles {
            get { return showAllProfiles; }
            // The combo is rebuilt on every assignment, even when the value does not change.
            set {
                showAllProfiles = value;
                RefreshProfileCombo();
            }
        }

        /// <summary> Gets the filter profile whose filter is currently being used. </summary>
        public TreeViewFilterProfile SelectedProfile {
            get { return selectedProfile; }
            private set {
                // Nothing happens when the same profile is set again. Otherwise the old profile's
                // handler is removed first, so edits to the old profile's filter stop reaching the
                // case file.
                if (value != selectedProfile) { DetachFilterHandler(selectedProfile);
                    selectedProfile = value;
                    // A null profile means no filter, so the case file's filter is emptied rather
                    // than copied.
                    if (selectedProfile != null) { CaseFile.TreeViewFilter.CopyValuesFrom(selectedProfile.Filter);
                    } else { CaseFile.TreeViewFilter.ClearItems();
                    }

                    AttachFilterHandler(selectedProfile);
                }
            }
        }

        private void DetachFilterHandler(TreeViewFilterProfile profile) {
            if (profile == null) return;
            profile.Filter.Changed -= OnProfileFilterChanged;
        }

        private void AttachFilterHandler(TreeViewFilterProfile profile) {
            if (profile == null) return;
            profile.Filter.Changed += OnProfileFilterChanged;
        }

        /// <summary>
        /// Runs while the selected profile's filter is attached, and copies each of its changes
        /// into the case file's active tree filter.
        /// </summary>
        private void OnProfileFilterChanged(object sender, EventArgs e) {
            if (CaseFile == null) return;
            if (SelectedProfile == null) return;

            CaseFile.TreeViewFilter.CopyValuesFrom(SelectedProfile.Filter);
        }

        /// <summary>
        /// The loop does not stop at the first match, so when several profiles are marked default
        /// the last one wins. With none, the profile becomes null and the filter is cleared.
        /// </summary>
        private void SelectDefaultProfile() {
            TreeViewFilterProfile defaultProfile = null;
            foreach (var profile in CaseFile.TreeViewFilterProfiles)
                if (profile.IsDefaultFilter) defaultProfile = profile;
            SelectedProfile = defaultProfile;

            // Combo entries are matched to the profile by reference.
            foreach (ProfileComboItem comboItem in profileCombo.Items)
            { if (comboItem.Profile == defaultProfile) {
                    profileCombo.SelectedItem = comboItem;
                }
            }
        }
        
        private void OnProfilesChanged(object sender, EventArgs e) {
            RefreshProfileCombo();
        }
        
        /// <summary>
        /// Any change to the case file's tree filter rebuilds the whole tree instead of updating
        /// single items.
        /// </summary>
        private void OnTreeFilterChanged(object sender, EventArgs e) {
            RebuildTree();
        }
        /// <summary>
        /// The combo is rebuilt from scratch, and the earlier choice is restored by display text
        /// because the old entry objects are thrown away. The refreshingProfileCombo flag stops the
        /// combo's change handler from running while entries are swapped.
        /// </summary>
        private void RefreshProfileCombo() {
            if (CaseFile == null) return;
            refreshingProfileCombo = true;

            string previousSelection = profileCombo.SelectedItem == null ? 
                null : profileCombo.SelectedItem.ToString();

            profileCombo.Items.Clear();

            // Worked example: one profile with showAllProfiles off gives 1, so the combo is hidden
            // and SelectedProfile is left unchanged. With showAllProfiles on, the count is 2, the
            // combo is shown and the "all" entry comes first.
            int entryCount = CaseFile.TreeViewFilterProfiles.Count;
            if (showAllProfiles) entryCount++;

            if (entryCount > 1) { profileCombo.Enabled = true; profileCombo.Visible = true;
                if (showAllProfiles) {
                    profileCombo.Items.Add(new ProfileComboItem());
                }
                
                foreach (TreeViewFilterProfile profile in CaseFile.TreeViewFilterProfiles) {
                    ProfileComboItem comboItem = new 
                      ProfileComboItem(profile);
                    
                    profileCombo.Items.Add(comboItem);

                    // With no earlier choice, the default profile is selected. Otherwise the entry
                    // whose text matches is selected. When several match, the last one wins.
                    if (string.IsNullOrEmpty(previousSelection)) { if (profile.IsDefaultFilter) {
                            profileCombo.SelectedItem = comboItem;
                            SelectedProfile = profile;
                        }
                    } else {
                        if (comboItem.ToString() == previousSelection) {
                            profileCombo.SelectedItem = comboItem;
                            SelectedProfile = profile;
                        }
                    }
                }

                // If nothing matched, the first entry is used. That is the "all" entry when
                // showAllProfiles is on, otherwise the first profile.
                if (profileCombo.SelectedItem == null) {
                    profileCombo.SelectedIndex = 0;

                    SelectedProfile =
                        ((ProfileComboItem)profileCombo.Items[0]).Profile;
                }
            } else { profileCombo.Enabled = false; profileCombo.Visible = false; }
            refreshingProfileCombo = false;
        }

        private void OnProfileComboSelectedIndexChanged(object sender, EventArgs e) {
            // During a refresh, RefreshProfileCombo sets SelectedProfile itself, so the change the
            // combo reports is ignored.
            if (refreshingProfileCombo) return;

            // With no selected entry, the profile is null, so the setter clears the case file's
            // filter.
            ProfileComboItem comboItem = profileCombo?.SelectedItem as ProfileComboItem;
            TreeViewFilterProfile profile = comboItem?.Profile; SelectedProfile = profile;
        }

        /// <summary>
        /// Unlicensed entities or owners, and collections for which
        /// IsHiddenFromUser is true, are ignored. A collection without a tree item
        /// inserts nothing, but AutoSizeColumn still runs.
        /// </summary>
        private void OnEntityInserted(object sender, EntityInsertedEventArgs e) {
            if (!e.InsertedEntity.IsLicensedType || !e.Collection.Owner.IsLicensedType) return;

            if (IsHiddenFromUser(e.Collection)) return;

            ClvItem parentItem = null;
            // The collection's tag gives the tree item under which the collection's members are
            // shown. Without a tag, the collection has no place in the tree.
            if (e.Collection.TreeViewTag != null) parentItem = ((EntityTreeTag)e.Collection
                .TreeViewTag).ParentItem;

            if (parentItem != null) {
                // The type-based hide check runs only once a parent item is known.
                if (IsHiddenByType(e.Collection)) return;

                ClvItem newItem =
                    CreateTreeItem(
                        e.Collection, e.InsertedEntity);

                // Inside a transaction this only marks that a rebuild is due. The item is still
                // inserted now.
                if (inTransaction) {
                    if (!rebuildPending) { rebuildPending = true;
                    }
                }

                int index = e.Index;

                // The event index may exceed the displayed children, for example when some
                // siblings were filtered out. An index of 7 with 5 children becomes 5, which
                // inserts at the end.
                if (index > parentItem.Items.Count)
                    index = parentItem.Items.Count;
                parentItem.Items.Insert(index, newItem);
            }
            AutoSizeColumn();
        }

        /// <summary>An entity appended to a collection is shown as one inserted at its end.</summary>
        private void OnEntityAdded(object sender, EntityAddedEventArgs e) {
            // The collection already holds the new entity, so its position is Count - 1. A count
            // of 4 after the add gives index 3.
            OnEntityInserted(sender, new EntityInsertedEventArgs(e.Collection, e.AddedEntity, e.Collection.Count - 1));
        }

        private void OnEntityDeleted(object sender, EntityDeletedEventArgs e) {
            if (!e.DeletedEntity.IsLicensedType || !e.Collection.Owner.IsLicensedType) return;

            if (IsHiddenFromUser(e.Collection)) return;

            // Both the collection and the entity need tree tags. Without them, neither the parent
            // item nor the entity's items can be found.
            if (e.Collection.TreeViewTag == null ||
                e.DeletedEntity.TreeViewTag == null) return;

            if (!Entity.IsLinkCollection(e.Collection)) {
                // When hazards, incidents or groups are being deleted as a batch, their items are
                // removed together by the batch routine. This method then returns early, skipping
                // OnItemsRemoved and AutoSizeColumn here.
                if (e.DeletedEntity is Hazard && hazardsBeingDeleted != null &&
                    hazardsBeingDeleted.Any()) {
                    RemoveDeletedHazardItems();
                    return;
                }

                if (e.DeletedEntity is Incident && incidentsBeingDeleted != null &&
                    incidentsBeingDeleted.Any()) {
                    RemoveDeletedIncidentItems();
                    return;
                }

                if (e.DeletedEntity is BowTieGroup && groupsBeingDeleted != null &&
                    groupsBeingDeleted.Any()) {
                    RemoveDeletedGroupItems();
                    return;
                }
            }

            // The type-based hide check comes after the batch branches, so batch removal happens
            // even for collections hidden by type.
            if (IsHiddenByType(e.Collection)) return;
            ClvItem parentItem = ((EntityTreeTag)e.Collection.TreeViewTag).ParentItem;

            ClvItem removedItem = null;
            ClvItem itemToSelect = null;

            if (Entity.IsLinkCollection(e.Collection)) {
                // One entity can be linked from several collections, so its link item is the one
                // whose tag matches both the entity and this collection.
                foreach (ClvItem childLvi in ((LinkTreeTag)e.DeletedEntity.TreeViewTag).LinkItems)
                    if (((LinkItemTag)childLvi.Tag).Entity ==
                             e.DeletedEntity &&
                        ((LinkItemTag)childLvi.Tag).Collection ==
                             e.Collection) {
                        removedItem = childLvi;
                        break;
                    }

                if (removedItem != null) {
                    // The item before the removed one is taken as the new selection before
                    // removal, while it can still be reached from the removed item.
                    if (removedItem.Selected)
                        itemToSelect = removedItem.PreviousVisibleItem;
                    ((LinkTreeTag)
                     e.DeletedEntity.TreeViewTag).LinkItems.Remove(
                          removedItem);
                    parentItem.Items.Remove(removedItem);
                    UnregisterLinkItems(removedItem);
                }
            } else {
                // A definition-collection deletion removes the entity's single definition item,
                // with its whole subtree.
                removedItem =
                    ((LinkTreeTag)e.DeletedEntity.TreeViewTag).DefinitionItem;
                
                if (removedItem.Selected)
                    itemToSelect = removedItem.PreviousVisibleItem;
                parentItem.Items.Remove(removedItem);
                // Link items inside the removed subtree are also dropped from their entities' link
                // lists.
                UnregisterLinkItems(removedItem);
            }

            // The earlier item is selected only if the removal left nothing selected.
            if (itemToSelect != null && treeListView.SelectedItems.Count == 0) {
                itemToSelect.Selected = true;
                itemToSelect.Focused = true;
            }

            OnItemsRemoved();
            AutoSizeColumn();
        }

        /// <summary>
        /// Walks the item and all its descendants. Each link item found is removed from the
        /// LinkItems list of the entity it points to, so later deletions of that entity do not find
        /// items that have left the tree.
        /// </summary>
        private void UnregisterLinkItems(ClvItem item) {
            LinkItemTag itemTag = (LinkItemTag)item.Tag;
            if (Entity.IsLinkCollection(itemTag.Collection)) {
                LinkTreeTag entityTag = (LinkTreeTag)itemTag.Entity.TreeViewTag;
                entityTag.LinkItems.Remove(item);
            }

            foreach (ClvItem childItem in item.Items) UnregisterLinkItems(childItem);
        }
    }
}
