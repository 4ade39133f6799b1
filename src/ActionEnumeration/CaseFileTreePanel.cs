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
        /// The root is followed by the lookup table, incident lookup and operations-and-risks
        /// headings, then the remaining case file entities. Entities of unlicensed types are left
        /// out along with their subtrees.
        /// </summary>
        public static ClvItem BuildCaseFileTree(BowTieCaseFile caseFile, bool includeLinks) {
            var root = new ClvItem(caseFile.CaseFileContainer.Text);
            root.ImageIndex = (int) caseFile.CaseFileContainer.TreeViewImageIndex;
            root.SelectedImageIndex = root.ImageIndex;
            root.Tag = new TreeNodeTag(null, caseFile.CaseFileContainer, false);
            var caseFileContents = caseFile.GetUiContentsOfCaseFileTreeNode();
            var lookupTableContents = caseFile.GetUiContentsOfLookupTableTreeNode();
            var incidentLookupContents = caseFile.GetUiContentsOfIncidentLookupTreeNode();
            var opsAndRisksContents = caseFile.GetUiContentsOfOpsAndRisksTreeNode();
            var lookupTableItem = new ClvItem(caseFile.LookupTableContainer.Text);
            // An unlicensed container adds no heading at all.
            if (caseFile.LookupTableContainer.IsLicensedType) {
                lookupTableItem.ImageIndex = (int) caseFile.LookupTableContainer.TreeViewImageIndex;
                lookupTableItem.SelectedImageIndex = lookupTableItem.ImageIndex;
                lookupTableItem.Tag = new TreeNodeTag(null, caseFile.LookupTableContainer, false);
                foreach (var lookupEntity in lookupTableContents)
                    if (lookupEntity.IsLicensedType) {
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
            // Entities already listed under the three headings are skipped so they do not appear
            // twice at the root. The skip uses the contents arrays even when a heading was left
            // out as unlicensed, so those entities then appear nowhere.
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

        private static ClvItem BuildEntityItem(
            BowTieCaseFile caseFile, bool   includeLinks,
            IBowTieList collection, Entity entity) {
            // Items for entities in a link collection are grey leaves tagged as links. Their own
            // children are never expanded.
            if (collection != null && Entity.IsLinkCollection(collection)) {
                var item = new ClvItem(entity.Text);
                item.ImageIndex = (int) entity.TreeViewImageIndex;
                item.SelectedImageIndex = item.ImageIndex;
                item.Tag = new TreeNodeTag(collection, entity, true);
                item.SubItems[0].ForeColor = System.Drawing.Color.Gray;

                return item;
            } else {
                var item = new ClvItem(entity.Text);
                item.ImageIndex = (int) entity.TreeViewImageIndex;
                item.SelectedImageIndex = item.ImageIndex;
                item.Tag =
                    new TreeNodeTag(collection, entity, false);

                // A child collection is expanded only when its item type is licensed,
                // c5dfb51d7c25f8ee5c3c78c3779ce11c9 returns false for the owner type and item
                // type, and it is either not a link collection or includeLinks is true.
                foreach (var childCollInfo in entity.GetChildCollectionInfos())
                    if (caseFile.IsLicensedType(childCollInfo.CollectionItemType))
                        if (!c5dfb51d7c25f8ee5c3c78c3779ce11c9(childCollInfo.Collection.Owner.GetType(),
                                                          childCollInfo.Collection.ItemType)
                         && (childCollInfo.IsLinkCollection && includeLinks ||
                             !childCollInfo.IsLinkCollection)) {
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
        /// One item is built per entity in list order. createItem, when given, replaces the default
        /// list view item.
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
            if (createItem != null)
                item = createItem(entity);
            else
                item = ListItemHelper.ToClvItem(entity.CreateListViewItem());
            // Image indices are set after creation, so they replace any set by createItem.
            item.ImageIndex = (int) entity.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;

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
            get { return c21ad638e4e118ed8bd70abc39719c7c3; }
            // The combo is rebuilt so the entry count and the no-filter entry follow the new
            // value.
            set {
                c21ad638e4e118ed8bd70abc39719c7c3 = value;
                RefreshProfileCombo();
            }
        }

        /// <summary> Gets the filter profile whose filter is currently being used. </summary>
        public TreeViewFilterProfile SelectedProfile {
            get { return cb51f1d9a5285d4dda16934bdf68e553a; }
            // This only acts on a real change. The handler comes off the old profile first, so
            // edits to a profile that is no longer selected stop reaching the case file's
            // TreeViewFilter. A null profile clears that filter.
            private set {
                if (value != cb51f1d9a5285d4dda16934bdf68e553a) { DetachFilterHandler(cb51f1d9a5285d4dda16934bdf68e553a);
                    cb51f1d9a5285d4dda16934bdf68e553a = value;
                    if (cb51f1d9a5285d4dda16934bdf68e553a != null) { CaseFile.TreeViewFilter.CopyValuesFrom(cb51f1d9a5285d4dda16934bdf68e553a.Filter);
                    } else { CaseFile.TreeViewFilter.ClearItems();
                    }

                    AttachFilterHandler(cb51f1d9a5285d4dda16934bdf68e553a);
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
        /// This keeps the case file's TreeViewFilter in step when the selected profile's filter is
        /// edited after selection.
        /// </summary>
        private void OnProfileFilterChanged(object sender, EventArgs e) {
            if (CaseFile == null) return;
            if (SelectedProfile == null) return;

            CaseFile.TreeViewFilter.CopyValuesFrom(SelectedProfile.Filter);
        }

        /// <summary>
        /// If several profiles are marked default, the last one wins. If none is, null selects no
        /// filter. Setting SelectedItem fires the combo handler, but it assigns the same profile,
        /// so nothing changes.
        /// </summary>
        private void SelectDefaultProfile() {
            TreeViewFilterProfile defaultProfile = null;
            foreach (var profile in CaseFile.TreeViewFilterProfiles)
                if (profile.IsDefaultFilter) defaultProfile = profile;
            SelectedProfile = defaultProfile;

            foreach (ProfileComboItem comboItem in cc51db5c5cf121f87ad873b3fd1f84fd0.Items)
            { if (comboItem.c7dd0e090b36f85204f7bc963729ed5bd == defaultProfile) {
                    cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem = comboItem;
                }
            }
        }
        
        private void OnProfilesChanged(object sender, EventArgs e) {
            RefreshProfileCombo();
        }
        
        private void OnTreeFilterChanged(object sender, EventArgs e) {
            c34e337e17c85cc43b95db4683ea91579();
        }
        private void RefreshProfileCombo() {
            if (CaseFile == null) return;
            // The flag stays raised for the whole rebuild, so OnProfileComboSelectedIndexChanged
            // ignores the index changes fired by Clear and by the SelectedItem and SelectedIndex
            // assignments below. SelectedProfile is set directly instead.
            cfae7ca7347b78def920608b503f18aa1 = true;

            // The previous choice is kept as display text because every combo item is recreated
            // below. If two profiles share that text, the later one wins.
            string previousSelection = cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem == null ? 
                null : cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem.ToString();

            cc51db5c5cf121f87ad873b3fd1f84fd0.Items.Clear();

            // For example, 2 profiles with ShowAllProfiles true give 3 entries. 1 profile with
            // ShowAllProfiles false gives 1, and the combo is then hidden and disabled without
            // SelectedProfile being changed.
            int entryCount = CaseFile.TreeViewFilterProfiles.Count;
            if (c21ad638e4e118ed8bd70abc39719c7c3) entryCount++;

            if (entryCount > 1) { cc51db5c5cf121f87ad873b3fd1f84fd0.Enabled = true; cc51db5c5cf121f87ad873b3fd1f84fd0.Visible = true;
                if (c21ad638e4e118ed8bd70abc39719c7c3) {
                    // The no-filter entry is added first so that index 0 refers to it in the
                    // fallback below.
                    cc51db5c5cf121f87ad873b3fd1f84fd0.Items.Add(new ProfileComboItem());
                }
                
                foreach (TreeViewFilterProfile profile in CaseFile.TreeViewFilterProfiles) {
                    ProfileComboItem comboItem = new 
                      ProfileComboItem(profile);
                    
                    cc51db5c5cf121f87ad873b3fd1f84fd0.Items.Add(comboItem);

                    // Without earlier text, the profile marked IsDefaultFilter is chosen.
                    // Otherwise the profile whose text matches is chosen.
                    if (string.IsNullOrEmpty(previousSelection)) { if (profile.IsDefaultFilter) {
                            cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem = comboItem;
                            SelectedProfile = profile;
                        }
                    } else {
                        if (comboItem.ToString() == previousSelection) {
                            cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem = comboItem;
                            SelectedProfile = profile;
                        }
                    }
                }

                // No default and no text match falls back to the first entry. That is the
                // no-filter entry when ShowAllProfiles is true, otherwise the first profile.
                // entryCount above 1 ensures Items[0] exists.
                if (cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedItem == null) {
                    cc51db5c5cf121f87ad873b3fd1f84fd0.SelectedIndex = 0;

                    SelectedProfile =
                        ((ProfileComboItem)cc51db5c5cf121f87ad873b3fd1f84fd0.Items[0]).c7dd0e090b36f85204f7bc963729ed5bd;
                }
            } else { cc51db5c5cf121f87ad873b3fd1f84fd0.Enabled = false; cc51db5c5cf121f87ad873b3fd1f84fd0.Visible = false; }
            cfae7ca7347b78def920608b503f18aa1 = false;
        }

        private void OnProfileComboSelectedIndexChanged(object sender, EventArgs e) {
            // Changes raised while RefreshProfileCombo rebuilds the list are ignored here.
            if (cfae7ca7347b78def920608b503f18aa1) return;

            ProfileComboItem comboItem = cc51db5c5cf121f87ad873b3fd1f84fd0?.SelectedItem as ProfileComboItem;
            TreeViewFilterProfile profile = comboItem?.c7dd0e090b36f85204f7bc963729ed5bd; SelectedProfile = profile;
        }

        /// <summary>
        /// Unlicensed entities or owners, and collections for which
        /// IsHiddenFromUser is true, are ignored. A collection without a tree item
        /// inserts nothing, but c3ddbc94ead13a21b51b92f311a2c3f06 still runs.
        /// </summary>
        private void OnEntityInserted(object sender, EntityInsertedEventArgs e) {
            if (!e.InsertedEntity.IsLicensedType || !e.Collection.Owner.IsLicensedType) return;

            if (IsHiddenFromUser(e.Collection)) return;

            ClvItem parentItem = null;
            if (e.Collection.TreeViewTag != null) parentItem = ((EntityTreeTag)e.Collection
                .TreeViewTag).c0f43f066cefe47bdb9789d6785d59bb6;

            if (parentItem != null) {
                if (c65ce694dbdf243bf4cb5c96c4b22642d(e.Collection)) return;

                ClvItem newItem =
                    c49bfa99230b848e37aacb47875f33bea(
                        e.Collection, e.InsertedEntity);

                if (c75180410e265acecc89607447f5bab37) {
                    if (!c27cedf8783edb73c80beb7f0cd2961ae) { c27cedf8783edb73c80beb7f0cd2961ae = true;
                    }
                }

                int index = e.Index;

                // The index is clamped so Insert never gets a position past the end. For example,
                // index 5 with 3 existing children inserts at 3.
                if (index > parentItem.Items.Count)
                    index = parentItem.Items.Count;
                parentItem.Items.Insert(index, newItem);
            }
            c3ddbc94ead13a21b51b92f311a2c3f06();
        }

        /// <summary>An entity appended to a collection is shown as one inserted at its end.</summary>
        private void OnEntityAdded(object sender, EntityAddedEventArgs e) {
            OnEntityInserted(sender, new EntityInsertedEventArgs(e.Collection, e.AddedEntity, e.Collection.Count - 1));
        }

        private void OnEntityDeleted(object sender, EntityDeletedEventArgs e) {
            if (!e.DeletedEntity.IsLicensedType || !e.Collection.Owner.IsLicensedType) return;

            if (IsHiddenFromUser(e.Collection)) return;

            // Without tags on both the collection and the entity there is no tree item to remove.
            if (e.Collection.TreeViewTag == null ||
                e.DeletedEntity.TreeViewTag == null) return;

            if (!Entity.IsLinkCollection(e.Collection)) {
                // Deleting a Hazard, Incident or BowTieGroup while the matching list is non-empty
                // calls its own method and returns. The item removal below is skipped in that
                // case.
                if (e.DeletedEntity is Hazard && c79cdb47fe61c801a3103b174cc64a3e6 != null &&
                    c79cdb47fe61c801a3103b174cc64a3e6.Any()) {
                    cf07f781348d2332042dfaa9c0ee5c49d();
                    return;
                }

                if (e.DeletedEntity is Incident && c091b9cb66cc667e339b04f81fd215d20 != null &&
                    c091b9cb66cc667e339b04f81fd215d20.Any()) {
                    c30c842377597a418f87df8419885e811();
                    return;
                }

                if (e.DeletedEntity is BowTieGroup && c8416810690b3d7d2d95cb8d7d32facf4 != null &&
                    c8416810690b3d7d2d95cb8d7d32facf4.Any()) {
                    c51319752f893100dbe6c69c99e023041();
                    return;
                }
            }

            if (c65ce694dbdf243bf4cb5c96c4b22642d(e.Collection)) return;
            ClvItem parentItem = ((EntityTreeTag)e.Collection.TreeViewTag).c0f43f066cefe47bdb9789d6785d59bb6;

            ClvItem removedItem = null;
            ClvItem itemToSelect = null;

            // A linked entity can have items under several parents. The one to remove is the item
            // whose tag refers to both this entity and this collection, and only the first match
            // is taken.
            if (Entity.IsLinkCollection(e.Collection)) {
                foreach (ClvItem childLvi in ((LinkTreeTag)e.DeletedEntity.TreeViewTag).c3c42db5c20042dd68a7d5db808b4c04c)
                    if (((LinkItemTag)childLvi.Tag).ceb9d6c011bc84500a79d0afdea80c234 ==
                             e.DeletedEntity &&
                        ((LinkItemTag)childLvi.Tag).c8a1e4b9545628a43cdea9a52b1c34c99 ==
                             e.Collection) {
                        removedItem = childLvi;
                        break;
                    }

                if (removedItem != null) {
                    // The previous visible item is captured before removal. It is selected only
                    // when nothing else is selected afterwards.
                    if (removedItem.Selected)
                        itemToSelect = removedItem.PreviousVisibleItem;
                    ((LinkTreeTag)
                     e.DeletedEntity.TreeViewTag).c3c42db5c20042dd68a7d5db808b4c04c.Remove(
                          removedItem);
                    parentItem.Items.Remove(removedItem);
                    // The removed subtree is walked so none of its items stay in their entities'
                    // lists of link items.
                    UnregisterLinkItems(removedItem);
                }
            } else {
                removedItem =
                    ((LinkTreeTag)e.DeletedEntity.TreeViewTag).DefinitionItem;
                
                if (removedItem.Selected)
                    itemToSelect = removedItem.PreviousVisibleItem;
                parentItem.Items.Remove(removedItem);
                UnregisterLinkItems(removedItem);
            }

            if (itemToSelect != null && cebd19b96d732a489857ae9eaa7223abe.SelectedItems.Count == 0) {
                itemToSelect.Selected = true;
                itemToSelect.Focused = true;
            }

            c7e374d6f0e3ea13e3c61ba92d1c3c92c();
            c3ddbc94ead13a21b51b92f311a2c3f06();
        }

        /// <summary>
        /// Every item in the subtree must carry a LinkItemTag, or the cast throws.
        /// </summary>
        private void UnregisterLinkItems(ClvItem item) {
            LinkItemTag itemTag = (LinkItemTag)item.Tag;
            if (Entity.IsLinkCollection(itemTag.c8a1e4b9545628a43cdea9a52b1c34c99)) {
                LinkTreeTag entityTag = (LinkTreeTag)itemTag.ceb9d6c011bc84500a79d0afdea80c234.TreeViewTag;
                entityTag.c3c42db5c20042dd68a7d5db808b4c04c.Remove(item);
            }

            foreach (ClvItem childItem in item.Items) UnregisterLinkItems(childItem);
        }
    }
}
