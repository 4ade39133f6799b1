/*
 * Implements the checkout form's toolbar actions and the org-unit filter. The reset,
 * linked-incident and org-unit handlers change item tags or filter state, then repaint the list
 * and re-check the accept button. That check enables it only when BuildCheckoutSpec returns a
 * spec. Selecting linked incidents builds the current spec, gathers the incident ids weakly linked
 * to its bow-tie groups and hazards, clears pending changes, then walks the whole tree, updating
 * tag flags and adding ids to lockedItemIds. Org-unit checks flow through selectionNotifier into
 * expansionState.AllowedOrgUnitIds and isInitialized, which drives the reload button.
 */
using Tordaza.Windows.Forms;
using BowTieServer.Shared.Cfe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Prompt the user for which items they want to check out.
    /// </summary>
    public sealed partial class CheckoutForm : Form
    {
        private void ResetButton_Click(object sender, EventArgs e)
        {
            // Reset does nothing unless the accept button is enabled, which UpdateAcceptButton
            // sets only when a checkout spec could be built.
            if (acceptButton.Enabled)
            {
                ClearPendingChanges();
                // When the lookup row is missing or its tag is not a CheckoutState, this step is
                // skipped.
                var lookupState = lookupRow?.Tag as CheckoutState;
                if (lookupState != null) lookupState.IsBlocking = false;
                foreach (var item in expansionState.MainContainerItems.Values) ClearCheckStates(item.Items);
                // Only tag flags changed, not the item collection, so a repaint is forced to show
                // the new states.
                itemListView.Invalidate();
                UpdateAcceptButton();
            }
        }
        private void CollapseAllButton_Click(object sender, EventArgs e)
        {
            // Suspends redrawing so collapsing a large tree does not repaint once per item.
            itemListView.BeginUpdate();
            CollapseAll(itemListView.Items);
            itemListView.EndUpdate();
        }
        /// <summary>
        /// Walks depth-first, collapsing each item's descendants before the item itself.
        /// </summary>
        private void CollapseAll(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                CollapseAll(item.Items);
                item.Expanded = false;
            }
        }
        private void OptionsButton_Click(object sender, EventArgs e)
        {
            var optionsForm = new CheckOutOptionsForm();
            optionsForm.CaseFile = CaseFile;
            if (optionsForm.ShowDialog(this) == DialogResult.OK)
            {
                // Columns are rebuilt only when the options dialog reports it needs that, and the
                // explorer is refreshed only if the logon profile has AutoRefresh set.
                if (optionsForm.RequireInit)
                {
                    InitializeColumns();
                    if (BowTieServerCaseFileExchange.Inst.LogonProfile.AutoRefresh) RefreshExplorer();
                }
            }
        }
        private void CheckOutLinkedIncidentsButton_Click(object sender, EventArgs e)
        {
            SelectLinkedIncidents(true);
        }
        /// <summary>
        /// The checkOut argument is true from the check-out-linked button and false from the
        /// include-linked button. When no bow-tie group node or no spec exists, it returns before
        /// clearing pending changes, so nothing is altered.
        /// </summary>
        private void SelectLinkedIncidents(bool checkOut)
        {
            if (bowTieGroupNode == null) return;
            var checkoutSpec = BuildCheckoutSpec();
            if (checkoutSpec == null) return;
            var incidentIds = new List<Guid>();
            // Ids are de-duplicated with Contains. For example, a group linking incidents {1,2}
            // and a hazard linking {2,3} give {1,2,3}.
            foreach (var groupItem in checkoutSpec.Items.Where(item => item.Type == CheckoutItem.Types.BowTieGroup))
            {
                var linkedItems = GetWeakLinkItemsByType(groupItem.ItemGuid,
                    CheckoutItem.Types.BowTieGroup, false);
                var linkedIncidents = new List<Guid>();

                // TryGetValue replaces the preallocated list. A group without linked incidents
                // adds nothing.
                if (linkedItems.TryGetValue(CheckoutItem.Types.Incident, out linkedIncidents))
                {
                    foreach (var incidentId in linkedIncidents)
                    {
                        if (!incidentIds.Contains(incidentId))
                        {
                            incidentIds.Add(incidentId);
                        }
                    }
                }
            }
            foreach (var hazardItem in checkoutSpec.Items.Where(item => item.Type == CheckoutItem.Types.Hazard))
            {
                var linkedItems = GetWeakLinkItemsByType(hazardItem.ItemGuid,
                    CheckoutItem.Types.Hazard, false);
                var linkedIncidents = new List<Guid>();
                if (linkedItems.TryGetValue(CheckoutItem.Types.Incident, out linkedIncidents))
                {
                    foreach (var incidentId in linkedIncidents)
                    {
                        if (!incidentIds.Contains(incidentId)) incidentIds.Add(incidentId);
                    }
                }
            }
            ClearPendingChanges();
            // The id list is consumed as the tree is walked, because each id is removed once its
            // item is found.
            MarkLinkedIncidents(bowTieGroupNode.Items, incidentIds, checkOut);
            itemListView.Invalidate();
            UpdateAcceptButton();
        }
        private void MarkLinkedIncidents(ClvItemCollection items, List<Guid> incidentIds, bool checkOut)
        {
            foreach (ClvItem item in items)
            {
                var itemTag = item.Tag as ItemTag;
                if (itemTag != null && itemTag.Item?.CheckoutItemType ==
                    CheckoutItem.Types.Incident)
                {

                    if (incidentIds.Contains(itemTag.Item.ItemId))
                    {
                        // This is equivalent to checkOut being false or the incident not being
                        // checkable. In include mode, or in check-out mode where CanCheckOut is
                        // false, the incident is marked instead of made blocking.
                        if (!checkOut || checkOut && !itemTag.Item.CanCheckOut)
                        {
                            // Incidents already marked or highlighted keep their current state.
                            if (!itemTag.IsMarked && !itemTag.IsHighlighted)
                            {
                                if (itemTag.IsBlocking) itemTag.IsBlocking = false;
                                if (itemTag.IsPending) itemTag.IsPending = false;
                                itemTag.IsExpandedByDefault = true;
                                // Children of a marked incident become marked and unhighlighted,
                                // and they are not expanded by default.
                                foreach (ClvItem child in item.Items)
                                {
                                    var childTag = child.Tag as ItemTag;
                                    if (childTag != null)
                                    {
                                        childTag.IsExpandedByDefault = false;
                                        childTag.IsBlocking = false;
                                        childTag.IsMarked = true;
                                        childTag.IsHighlighted = false;
                                    }
                                }
                                HighlightItem(item, true);
                                // The incident id is recorded as locked after its item is
                                // highlighted.
                                lockedItemIds.Add(itemTag.Item.ItemId);
                            }
                        }
                        else
                        {
                            // In check-out mode, incidents already marked, highlighted or blocking
                            // are left alone.
                            if (!itemTag.IsMarked && !itemTag.IsHighlighted && !itemTag.IsBlocking)
                            {
                                if (itemTag.Item.CanCheckOut)
                                {
                                    if (itemTag.IsExpandedByDefault) itemTag.IsExpandedByDefault = false;
                                    if (itemTag.IsPending) itemTag.IsPending = false;
                                    // The incident itself becomes blocking, while its children are
                                    // highlighted rather than marked, the reverse of the include
                                    // branch.
                                    itemTag.IsBlocking = true;
                                    foreach (ClvItem child in item.Items)
                                    {
                                        var childTag = child.Tag as ItemTag;
                                        if (childTag != null)
                                        {
                                            childTag.IsExpandedByDefault = false;
                                            childTag.IsBlocking = false;
                                            childTag.IsMarked = false;
                                            childTag.IsHighlighted = true;
                                        }
                                    }
                                    HighlightItem(item, true);
                                    lockedItemIds.Add(itemTag.Item.ItemId);
                                }
                            }
                        }
                        // The id is removed even when its state was left unchanged, so a later
                        // tree item with the same id is not processed again.
                        incidentIds.Remove(itemTag.Item.ItemId);
                    }
                }
                // Recursion runs for every item, incidents included, so nested incidents are
                // reached.
                MarkLinkedIncidents(item.Items, incidentIds, checkOut);
            }
        }
        private void IncludeLinkedIncidentsButton_Click(object sender, EventArgs e)
        {
            SelectLinkedIncidents(false);
        }
        private void CheckoutForm_FormClosing(object sender,
            FormClosingEventArgs e)
        {
            // Captures the org-unit selection and saves expansion states before the form goes
            // away.
            selectionNotifier.CaptureState();
            SaveExpandedStates();
        }
        private void CheckoutForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Toolbar icons are re-rendered each time the form becomes visible.
                DpiTools.RenderToolStripIcons(toolStrip);
            }
        }
        private void UpdateAcceptButton()
        {
            // The whole spec is rebuilt just to test whether it is non-null.
            acceptButton.Enabled = BuildCheckoutSpec() != null;
        }
        private void AddDropDownControl(ToolStripDropDownButton dropDownButton, Control source, bool compact = false)
        {
            // Wraps the source control in a ToolStripControlHost inside the drop-down.
            var dropDownHost = new DropDownHost();
            dropDownHost.Source = source;
            dropDownButton.DropDownDirection = ToolStripDropDownDirection.BelowLeft;

            dropDownHost.Host = new ToolStripControlHost(dropDownHost.Source);
            // AutoSize is off, so the host follows the source only through the SizeChanged
            // subscription to SyncHostSize.
            dropDownHost.Host.AutoSize = false;
            dropDownHost.Source.SizeChanged += dropDownHost.SyncHostSize;

            dropDownButton.DropDownItems.Add(
                dropDownHost.Host);
            ControlTools.CompactDropDownMenu(dropDownButton, compact);
        }
        private void LoadOrgUnits(IEnumerable<OrgUnitItem> orgUnits)
        {
            // A null or empty sequence clears the selection instead of loading an empty tree.
            if (orgUnits == null || !orgUnits.Any()) selectionNotifier.ClearSelection();
            else
            {
                // Units are sorted by Order first, then linked into a tree through Id and
                // ParentId, with Name as the label.
                var nodes = TreeNode2<OrgUnitItem>.BuildTreeByParentGuid(orgUnits.OrderBy(unit => unit.Order), unit => unit.Name, unit => unit.Id, unit => unit.ParentId);
                // The holder node always goes first. Its text is also used as the unassigned label
                // in GetOrgUnitsText.
                nodes.Insert(0, orgUnitHolder);
                selectionNotifier.LoadNodes(nodes);
            }
        }
        private void OrgUnitSelector_SelectionChanged(object sender, EventArgs e)
        {
            // isInitialized is true only while some units are unchecked. With all checked,
            // AllowedOrgUnitIds is null, otherwise it holds the checked ids.
            isInitialized = !selectionNotifier.AreAllChecked();
            if (!isInitialized) expansionState.AllowedOrgUnitIds = null;
            else expansionState.AllowedOrgUnitIds = selectionNotifier.GetCheckedIds().ToArray();
            UpdateReloadButton();
            ApplyTextFilter();
        }
        private void ReloadToolButton_Click(object sender, EventArgs e)
        {
            ResetOrgUnitFilter();
        }
        private void ResetOrgUnitFilter()
        {
            selectionNotifier.ResetImageIndexes();
            ApplyTextFilter();
        }
        private void UpdateReloadButton()
        {
            // Reload is enabled only while a partial org-unit selection is active.
            reloadToolButton.Enabled = isInitialized;
        }
        /// <summary>
        /// Builds a display string of unit names. With ids {Empty, A, B, C} and maxCount 2, it
        /// gives the holder text, then the separator, then the names of A and B sorted by name,
        /// then the "more" text formatted with 1.
        /// </summary>
        private string GetOrgUnitsText(IEnumerable<Guid> orgUnitIds, bool showUnassigned, int maxCount = -1)
        {
            if (selectableItems == null) return "";
            else if (!selectableItems.OrgUnits.Any()) return "";
            else if (orgUnitIds == null || !orgUnitIds.Any())
            {
                // With no ids, the holder text appears only when showUnassigned is set.
                if (!showUnassigned) return "";
                else return orgUnitHolder.Text;
            }
            else
            {
                var unassignedText = "";
                if (orgUnitIds.Any(id => id == Guid.Empty)) unassignedText = orgUnitHolder.Text;
                var moreText = "";
                var visibleOrgUnitIds = orgUnitIds.Where(id => id != Guid.Empty);
                if (maxCount > 0)
                {
                    // Unknown ids still count toward totalCount, but they produce no label.
                    var totalCount = visibleOrgUnitIds.Count();
                    var hiddenCount = totalCount - maxCount;
                    if (hiddenCount > 0)
                    {
                        moreText = string.Format(StringTable.GetResourceString(155390), hiddenCount);
                    }
                    // Take keeps the first maxCount ids in input order. The name sort happens
                    // after that cut.
                    visibleOrgUnitIds = visibleOrgUnitIds.Take(maxCount);
                }
                var labels =
                selectableItems.OrgUnits.Where(unit => visibleOrgUnitIds.Contains(unit.Id)).OrderBy(unit => unit.Name).Select(unit =>
                    unit.Name);
                var joinedLabels = string.Join(StringTable.GetResourceString(6152), labels.ToArray());
                var text = new StringBuilder("");
                // The separator after the unassigned text is added only when at least one named
                // label follows.
                if (unassignedText != "")
                {
                    text.Append(unassignedText);
                    if (joinedLabels != "")
                    {
                        text.Append(StringTable.GetResourceString(6152));
                    }
                }
                text.Append(joinedLabels);
                if (moreText != "")
                {
                    text.Append(moreText);
                }
                return text.ToString();
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container before the base form disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
