/*
 * Drives the explorer form's item commands: check-in of checked-out items, remote creation of new
 * entities, group editing menus, highlighting of related items and lookup of weak links. Selection
 * handlers such as UpdateCheckOutState, UpdateAddNewState and UpdateGroupMenus record a target in
 * form fields (checkOutTargetNode, addParentNode with entityType and pendingItemId,
 * lastSelectedItem) and switch menu items on. The click handlers later act only on those fields,
 * so a selection update must run before the matching click. Each server change is followed by
 * RefreshExplorer so the list reflects the new server state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Tordaza.Windows.Forms;

namespace ActionEnumeration {
    public sealed partial class CheckoutForm : Form {
        /// <summary>
        /// Reads the tag of checkOutTargetNode rather than of the argument, which only serves as a
        /// null guard. An ItemTag is tried first; a CheckoutState tag is used otherwise, supplying
        /// the checkout id and its TargetGuid as the item key.
        /// </summary>
        private void CheckInNode(ClvItem item) {
            if (item == null) return;
            var itemTag = checkOutTargetNode.Tag as ItemTag;
            var state = checkOutTargetNode.Tag as CheckoutState;
            if (itemTag == null && state == null) return;
            if (itemTag != null && itemTag.Item != null) CheckInItem(itemTag.Item.CheckoutData.CheckoutId, itemTag.ItemKey);
            else if (state != null && state.CheckoutInfo != null) CheckInItem(state.CheckoutInfo.CheckoutId, state.TargetGuid);
        }

        private void CheckInItem(Guid checkoutId, Guid itemKey) {
            // An empty checkout id or item key means there is nothing to check in, so no server
            // call or refresh is made.
            if (checkoutId == Guid.Empty || itemKey == Guid.Empty) return;
            CurrentSession.EntityUrls.CheckIn(checkoutId, itemKey);
            // Refreshing after the check-in lets the list and the command states reflect the
            // released item.
            RefreshExplorer();
        }
        /// <summary>
        /// Separates two conditions. isCheckedOut decides whether the check-in command is shown,
        /// and checkOutTargetNode decides whether it is enabled. For example, a non-administrator
        /// selecting an item checked out by someone else sees the menu item, but it is disabled and
        /// the button is disabled too.
        /// </summary>
        private void UpdateCheckOutState(ClvItem item) {
            checkOutTargetNode = null;
            var isCheckedOut = false;
            if (item != null) {
                var itemTag = item.Tag as ItemTag;
                if (itemTag != null) {
                    // An item counts as checked out only when it cannot be checked out, has a
                    // non-empty checkout id and has a user name other than "".
                    if (itemTag.Item != null && itemTag.Item.CheckoutData != null &&
                        !itemTag.Item.CanCheckOut && itemTag.Item.CheckoutData.CheckoutId != Guid.Empty && itemTag.Item.CheckoutData.UserName != "") {
                        isCheckedOut = true;
                        if (Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.Permissions.Administrator ||
                            IsCurrentUser(itemTag.Item.CheckoutData.UserName))
                            checkOutTargetNode = item;
                    }
                }
                // The CheckoutState branch runs only when the ItemTag branch found no target, so
                // an ItemTag that is checked out but not releasable by this user can still be
                // reconsidered here.
                if (checkOutTargetNode == null) {
                    var state = item.Tag as CheckoutState;
                    if (state != null && state.CheckoutInfo != null && state.CheckoutInfo.CheckoutId != Guid.Empty && state.CheckoutInfo.UserName != "") {
                        isCheckedOut = true;
                        if (Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.Permissions.Administrator || IsCurrentUser(state.CheckoutInfo.UserName)) checkOutTargetNode = item;
                    }
                }
            }
            var canCheckIn = checkOutTargetNode != null;
            checkOutMenuItem.Enabled = canCheckIn;
            checkOutMenuItem.Visible = isCheckedOut;
            checkOutButton.Enabled = canCheckIn;
        }
        private bool IsCurrentUser(string userName) {
            // The comparison is case-insensitive under the invariant culture, so "Admin" and
            // "ADMIN" count as the same user.
            return string.Compare(Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.User.Name, userName, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Both the menu and the button act on the node stored by UpdateCheckOutState at the last
        /// selection, not on the current mouse position.
        /// </summary>
        private void OnCheckInMenuClick(object sender, EventArgs e) { CheckInNode(checkOutTargetNode); }

        private void OnCheckInButtonClick(object sender, EventArgs e) { CheckInNode(checkOutTargetNode); }

        /// <summary>
        /// Clears the previous add target first, so a stale entity type cannot outlive a new
        /// selection. Only disabled tags can offer an add command. Fixed container nodes map to
        /// fixed entity types by identity, and any other node is mapped through its checkout item
        /// type.
        /// </summary>
        private void UpdateAddNewState(ClvItem item) {
            addParentNode = null;
            entityType = null;
            pendingItemId = Guid.Empty;
            var tag = item.Tag as ItemTag;
            if (tag == null) return;
            if (tag.IsDisabled) {
                if (item == auditsNode) entityType = typeof(Tordaza.BowTieXP.Data.BowTieGroup);
                else if (item == bowTieGroupNode) entityType = typeof(Tordaza.BowTieXP.Data.Incidents.Incident);
                else if (item == auditItem) entityType = typeof(Tordaza.BowTieXP.Data.Audit);
                else if (item == consequencesRow) entityType = typeof(Tordaza.BowTieXP.Data.WikiGroup);
                else if (item == documentLinkGroupItem) entityType = typeof(Tordaza.BowTieXP.Data.DocumentLinkGroup);
                else if (item == complianceItem) entityType = typeof(Tordaza.BowTieXP.Data.ManagementSystem);
                else if (item == auditNode) entityType = typeof(Tordaza.BowTieXP.Data.ComplianceFramework);
                else if (item == bowTieSystemGroupItem) entityType = typeof(Tordaza.BowTieXP.Data.BowTieSystemGroup);
                else if (tag.Item != null && tag.Item.CheckoutItemType == BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieGroup) {
                    // For child types the node's own item id is kept as the parent id that
                    // OnAddNewClick passes to the server. A bow-tie group receives a hazard and an
                    // incident receives an incident diagram.
                    pendingItemId = tag.Item.ItemId;
                    entityType = typeof(Tordaza.BowTieXP.Data.Hazard);
                } else if (tag.Item != null && tag.Item.CheckoutItemType == BowTieServer.Shared.Cfe.CheckoutItem.Types.Incident) {
                    pendingItemId = tag.Item.ItemId;
                    entityType = typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram);
                }
                // The menu item is enabled, shown and relabelled only when a type was found.
                // Nothing in this method disables or hides it otherwise.
                if (entityType != null) {
                    addParentNode = item;
                    addNewMenuItem.Enabled = true;
                    addNewMenuItem.Visible = true;
                    addNewMenuItem.Text = string.Format(StringResources3.BowTieServerExplorerForm_AddNew0Remotely, DescribeType(entityType));
                }
            }
        }
        /// <summary>
        /// Shows the new-item dialog for the type chosen by UpdateAddNewState, then dispatches to
        /// the server add call for that type. Hazard and IncidentDiagram also pass pendingItemId as
        /// their parent. An empty returned id is treated as failure and reported in a message box.
        /// </summary>
        private void OnAddNewClick(object sender, EventArgs e) {
            if (entityType == null) return;
            var typeName = DescribeType(entityType);
            var prompt = string.Format(StringResources3.BowTieServerExplorerForm_AddANew0ToTheBowTieServerDatabase, typeName) + StringTable.GetResourceString(83244);
            var title = string.Format(StringResources3.BowTieServerExplorerForm_New0, typeName);
            using (var dialog = new NewItemDialog(prompt, title, entityType, CaseFile)) {
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    // The wait cursor is set only after the dialog closes with OK, and it is
                    // restored after both the success and the failure branch.
                    var oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    Guid newId = Guid.Empty;
                    if (entityType == typeof(Tordaza.BowTieXP.Data.Audit))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteAudit(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.BowTieGroup))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteBowTieGroup(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.Incidents.Incident))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteIncident(this, dialog.ItemName, dialog.EventDate);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.Hazard))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteHazard(this, pendingItemId, dialog.ItemName, dialog.ItemDescription);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteIncidentDiagram(this, pendingItemId, dialog.ItemName, dialog.MethodologyType);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.WikiGroup))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteWikiGroup(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.ComplianceFramework))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteComplianceFrameWork(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.ManagementSystem))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteManagementSystem(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.BowTieSystemGroup))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteSystemGroup(this, dialog.ItemName);
                    else if (entityType == typeof(Tordaza.BowTieXP.Data.DocumentLinkGroup))
                        newId = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.AddRemoteDocumentLinkGroup(this, dialog.ItemName);
                    if (newId != Guid.Empty) {
                        // The refresh must come before EnumerateItems, otherwise the newly created
                        // item would not yet exist in the list to be found.
                        RefreshExplorer();
                        var items = EnumerateItems(new List<Guid> { newId });
                        var newItem = items.FirstOrDefault();
                        if (newItem != null) {
                            // Clearing the selection first makes the new item the only selected
                            // one. Its parents are then expanded and it is scrolled into view so
                            // the user lands on it.
                            itemListView.SelectedItems.Clear();
                            newItem.Selected = true;
                            ExpandParents(newItem);
                            ApplyItemColumnAction(newItem, 3);
                            itemListView.Invalidate();
                            itemListView.EnsureVisible(newItem);
                            UpdateAcceptButton();
                        }
                    } else MessageBox.Show(this, StringResources3.BowTieServerInfoDisplayForm_CheckedOutMsg, StringResources3.BowTieServerExplorerForm_BowTieServerMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Cursor.Current = oldCursor;
                }
            }
        }

        /// <summary>
        /// Remembers the selected item for OnCheckOutClick and enables the four group menu items.
        /// This happens only when the editing feature flag is on and the tag carries a server item.
        /// lastSelectedItem is reset first, so a failed check leaves nothing to act on.
        /// </summary>
        private void UpdateGroupMenus(ClvItem item) {
            lastSelectedItem = null;
            if (!FeatureFlags.Options.EditGroupsEnabled) return;
            var tag = item.Tag as ItemTag;
            if (tag == null) return;
            if (tag.Item == null) return;
            lastSelectedItem = item;
            blankMenuItem.Enabled = true;
            blankMenuItem.Visible = true;
            addMenuItem.Enabled = true;
            addMenuItem.Visible = true;
            editMenuItem.Enabled = true;
            editMenuItem.Visible = true;
            deleteMenuItem.Enabled = true;
            deleteMenuItem.Visible = true;
        }

        private void HighlightItems(List<Guid> itemIds, bool highlight) {
            HighlightItemsIn(itemListView.Items, itemIds, highlight);
        }

        /// <summary>
        /// Walks the whole tree depth-first, recursing into every node's children whether or not
        /// the node matched. Each matched id is removed from itemIds, so the caller's list shrinks.
        /// For example, with ids {A, B} and A found at the top level, only {B} is searched for
        /// afterwards.
        /// </summary>
        private void HighlightItemsIn(ClvItemCollection items, List<Guid> itemIds, bool highlight) {
            foreach (var item in items)
            {
                var tag = item.Tag as ItemTag;
                if (tag != null) {
                    if (tag.Item != null) {
                        if (itemIds.Contains(tag.Item.ItemId)) {
                            HighlightItem(item, highlight);
                            itemIds.Remove(tag.Item.ItemId);
                        }
                    }
                }
                HighlightItemsIn(item.Items, itemIds, highlight);
            }
        }
        /// <summary>
        /// Restoring the saved colours first returns the row to its plain look. That alone
        /// un-highlights it when highlight is false, and it avoids saving highlight colours as the
        /// originals when the row is highlighted twice.
        /// </summary>
        private void HighlightItem(ClvItem item, bool highlight) {
            var tag = item.Tag as ItemTag;
            if (tag != null) {
                tag.RestoreRowColors(item);
                if (tag.Item != null & highlight) {
                    tag.SaveRowColors(item);
                    // The current colours are saved just before the fixed highlight pair is
                    // applied, so the next RestoreRowColors call can undo it.
                    item.SetItemRowColors(System.Drawing.Color.FromArgb(44, 25, 255), System.Drawing.Color.FromArgb(186, 255, 168));
                }
            }
        }
        private void OnCheckOutClick(object sender, EventArgs e) {
            // Acts on lastSelectedItem as recorded by UpdateGroupMenus. The related ids include
            // diagrams (excludeDiagrams is false), and the item's own id is appended.
            ClearPendingChanges();
            if (lastSelectedItem == null) return;
            var tag = lastSelectedItem.Tag as ItemTag;
            if (tag == null) return;
            if (tag.Item == null) return;
            var relatedIds = CollectRelatedItemIds(tag.Item.ItemId, tag.Item.CheckoutItemType, false);
            relatedIds.Add(tag.Item.ItemId);
            // The ids are added to lockedItemIds before HighlightItems runs, because
            // HighlightItems removes each matched id from relatedIds.
            lockedItemIds.AddRange(relatedIds);
            HighlightItems(relatedIds, true);
        }
        /// <summary>
        /// Finds the first enum value whose name the matcher accepts. FirstOrDefault on the
        /// non-nullable sequence yields the enum's default value when nothing matches, so the
        /// result is never null.
        /// </summary>
        private BowTieServer.Shared.Cfe.CheckoutItem.Types? ParseCheckoutType(string typeName) {
            var matcher = new CheckoutTypeNameMatcher();
            matcher.TypeName = typeName;
            var allTypes = Enum.GetValues(typeof(BowTieServer.Shared.Cfe.CheckoutItem.Types)).Cast<BowTieServer.Shared.Cfe.CheckoutItem.Types>();
            var match = allTypes.Where(matcher.MatchesTypeName).FirstOrDefault();
            return match;
        }
        /// <summary>
        /// Groups, by checkout type, the ids that weak-link matrix rows tie to itemId. For example,
        /// a row whose property named after itemType equals itemId and whose Incident property
        /// holds G adds G under Incident, unless excludeDiagrams is set.
        /// </summary>
        private Dictionary<BowTieServer.Shared.Cfe.CheckoutItem.Types, List<Guid>> GetWeakLinkItemsByType(Guid itemId, BowTieServer.Shared.Cfe.CheckoutItem.Types itemType, bool excludeDiagrams) {
            var result = new Dictionary<BowTieServer.Shared.Cfe.CheckoutItem.Types, List<Guid>>();
            if (itemId == Guid.Empty) return result;
            // The matrix is fetched from the server on first use and then reused through the
            // field. It is fetched again only while the server result is null.
            if (weakLinkMatrixRows == null) weakLinkMatrixRows = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.GetWeakLinkMatrixInfo(this);
            if (weakLinkMatrixRows != null) {
                var filter = new PropertyInfoFilter();
                filter.ExpectedProperty = typeof(BowTieDb.WeakLinkMatrixRow).GetProperty(itemType.ToString());
                // A checkout type with no matching row property has no weak links, so an empty
                // dictionary is returned.
                if (filter.ExpectedProperty == null) return result;
                var otherProperties = typeof(BowTieDb.WeakLinkMatrixRow).GetProperties().Where(filter.IsDifferentProperty).ToArray();
                foreach (var row in weakLinkMatrixRows) {
                    var rowId = (Guid?)filter.ExpectedProperty.GetValue(row);
                    if (rowId.HasValue && rowId.Value == itemId) {
                        foreach (var property in otherProperties) {
                            var propertyName = property.Name;
                            // Every other row property is read as a linked column, and its
                            // checkout type is taken from the property name.
                            var linkedType = ParseCheckoutType(propertyName).Value;
                            if (excludeDiagrams && (linkedType == BowTieServer.Shared.Cfe.CheckoutItem.Types.Incident || linkedType == BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieGroup)) {
                                continue;
                            }
                            var linkedId = (Guid?)property.GetValue(row);
                            if (linkedId.HasValue && linkedId.Value != Guid.Empty) {
                                List<Guid> ids;
                                if (!result.TryGetValue(linkedType, out ids))
                                    { ids = new List<Guid>(); result[linkedType] = ids; }
                                // Empty ids are skipped, and duplicates across rows are added only
                                // once per type.
                                if (!ids.Contains(linkedId.Value)) ids.Add(linkedId.Value);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
