/*
 * Holds the checkout dialog's handlers that change item selection states in the item list view,
 * build the menu of checkouts held by others, and run the filter box. The single-item actions
 * (include, check out, reset) work on the selected item and the ids found by
 * CollectRelatedItemIds, and mark each changed item through ApplyActionToItems. The all-item
 * actions work on the context item's subtree through ClearCheckStates and SetCheckModeRecursive.
 * Both kinds first call ClearPendingChanges, which unhighlights and empties lockedItemIds, so
 * highlights from an earlier action never carry over. The selection handlers end by invalidating
 * the list and calling UpdateAcceptButton.
 */
using BowTieServer.Shared.Cfe;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ActionEnumeration
{
   public sealed partial class CheckoutForm : Form
   {
      //------------------------------------------------------------------------

      /// <summary>
      /// Collects the ids of all items related to the given scope.
      /// </summary>
      /// <param name="caCheckedOutItemId">
      /// Current scope
      /// </param>
      /// <param name="caCheckedOutItemType">
      /// Current scope
      /// </param>
      /// <returns>
      /// A list of the GUIDs of the related items.
      /// </returns>
      private List<Guid> CollectRelatedItemIds(
         Guid caCheckedOutItemId,
         CheckoutItem.Types caCheckedOutItemType,
         bool caHasDescendants)
      {
         // The result is a flat list built from every item-type list in the dictionary, so ids of
         // different types are mixed, and the order follows the dictionary's enumeration.
         List<Guid> retval = new List<Guid>();
         //
         // Determine which items are subordinate to the given scope.
         // The result is a dictionary by item-type whose values are the subordinates.
         //
         Dictionary<CheckoutItem.Types, List<Guid>> lvHash
            = GetWeakLinkItemsByType(caCheckedOutItemId, caCheckedOutItemType, caHasDescendants);

         //
         // We have to make sure the keys exist.
         //
         CheckoutItem.Types lvAuditType = CheckoutItem.Types.Audit;
         // The audit and management-system lists are placed in the dictionary even when empty,
         // because ids added to lvAudits or lvSystems below must show up in the final loop, which
         // reads only the dictionary.
         List<Guid> lvAudits;
         if(!lvHash.TryGetValue(lvAuditType, out lvAudits))
         {
            lvAudits = new List<Guid>();
            lvHash[lvAuditType] = lvAudits;
         }
         CheckoutItem.Types lvSystemType = CheckoutItem.Types.ManagementSystem;
         List<Guid> lvSystems;
         if(!lvHash.TryGetValue(lvSystemType, out lvSystems))
         {
            lvSystems = new List<Guid>();
            lvHash[lvSystemType] = lvSystems;
         }

         // Only for a compliance framework are audits and systems also gathered from each of its
         // hazards. For example, hazard H1 with audit A1 and hazard H2 with audits A1 and A2 add
         // A1 and A2 once each.
         if(caCheckedOutItemType == CheckoutItem.Types.ComplianceFramework)
         {
            //
            // Get all hazards under the compliance framework.
            // Get all audits and management systems for these hazards.
            //
            CheckoutItem.Types lvHazardType = CheckoutItem.Types.Hazard;
            List<Guid> lvHazards;
            if(lvHash.TryGetValue(lvHazardType, out lvHazards))
            {
               foreach(Guid lvHazardId in lvHazards)
               {
                  // The hazard lookup passes false for descendants, unlike the first lookup, which
                  // passes the caller's flag.
                  Dictionary<CheckoutItem.Types, List<Guid>> lvSubs
                     = GetWeakLinkItemsByType(lvHazardId, CheckoutItem.Types.Hazard, false);
                  List<Guid> lvItemIds;
                  if(lvSubs.TryGetValue(CheckoutItem.Types.Audit, out lvItemIds))
                  {
                     //
                     // Add only if there is no duplicate
                     //
                     foreach(Guid lvItemId in lvItemIds)
                     {
                        // Contains is a linear search, so this check grows with the list; it keeps
                        // an audit that several hazards share from being added twice.
                        if(!lvAudits.Contains(lvItemId))
                           lvAudits.Add(lvItemId);
                     }
                  }
                  if(lvSubs.TryGetValue(CheckoutItem.Types.ManagementSystem, out lvItemIds))
                  {
                     //
                     // Add only if there is no duplicate
                     //
                     foreach(Guid lvItemId in lvItemIds)
                     {
                        if(!lvSystems.Contains(lvItemId))
                           lvSystems.Add(lvItemId);
                     }
                  }
               }
            }
         }

         //
         // Collect all subordinates.
         //
         foreach(CheckoutItem.Types lvType in lvHash.Keys)
         {
            retval.AddRange(lvHash[lvType]);
         }

         return retval;
      }

      //------------------------------------------------------------------------

      private void IncludeClicked(object sender, EventArgs e)
      {
         // The Include button maps to SelectionAction.None, Check Out to Ascending and Reset to
         // Descending; ApplyActionToItems branches on these values.
         ApplyAction(SelectionAction.None);
      }

      //------------------------------------------------------------------------

      private void CheckOutClicked(object sender, EventArgs e)
      {
         ApplyAction(SelectionAction.Ascending);
      }

      //------------------------------------------------------------------------

      private void ResetClicked(object sender, EventArgs e)
      {
         ApplyAction(SelectionAction.Descending);
      }

      //------------------------------------------------------------------------

      /// <summary>
      /// Applies the action to the selected item and all its related items.
      /// </summary>
      private void ApplyAction(SelectionAction caAction)
      {
         // Earlier highlights are cleared first, even if nothing is selected, so an action with no
         // selection still clears pending changes.
         ClearPendingChanges();
         if(lastSelectedItem == null)
            return;
         //
         ItemTag lvTag = lastSelectedItem.Tag as ItemTag;
         if(lvTag == null)
            return;
         if(lvTag.Item == null)
            return;
         //
         bool lvIncluded = lvTag.IsExpandedByDefault;
         bool lvBlocking = lvTag.IsBlocking;
         bool lvPending = lvTag.IsPending;
         //
         List<Guid> lvItemIds = new List<Guid>() { lvTag.Item.ItemId };
         // The selected item's own id comes first, followed by its related ids, which are looked
         // up with descendants included.
         lvItemIds.AddRange(CollectRelatedItemIds(lvTag.Item.ItemId, lvTag.Item.CheckoutItemType, true));
         ApplyActionToItems(itemListView.Items, lvItemIds, caAction);
         //
         if((lvIncluded | lvBlocking | lvPending) && caAction != SelectionAction.Descending
            && !lockedItemIds.Contains(lvTag.Item.ItemId))
         {
            lvTag.IsExpandedByDefault = lvIncluded;
            lvTag.IsBlocking = lvBlocking;
            lvTag.IsPending = lvPending;
         }
         itemListView.Invalidate();
         UpdateAcceptButton();
      }

      //------------------------------------------------------------------------

      /// <summary>
      /// A recursive worker function.
      /// </summary>
      private void ApplyActionToItems(ClvItemCollection caItems, List<Guid> caItemIds, SelectionAction caAction)
      {
         // The walk is depth-first over the whole tree. A matched id is removed from caItemIds
         // after its first match, so each id is acted on once, but children of every item are
         // still visited.
         foreach(ClvItem lvItem in caItems)
         {
            ItemTag lvTag = lvItem.Tag as ItemTag;
            if(lvTag != null && lvTag.Item != null && caItemIds.Contains(lvTag.Item.ItemId))
            {
               if(caAction == SelectionAction.None)
               {
                  // Include skips items that are already marked or highlighted, but it still
                  // expands their parents so they stay visible.
                  if(!lvTag.IsMarked && !lvTag.IsHighlighted)
                  {
                     if(lvTag.IsBlocking)
                        lvTag.IsBlocking = false;
                     if(lvTag.IsPending)
                        lvTag.IsPending = false;
                     lvTag.IsExpandedByDefault = true;
                     // Each changed item is recorded in lockedItemIds so that ClearPendingChanges
                     // can unhighlight it at the start of the next action.
                     lockedItemIds.Add(lvTag.Item.ItemId);
                     HighlightItem(lvItem, true);
                  }
                  ExpandParents(lvItem);
               }
               else if(caAction == SelectionAction.Ascending)
               {
                  // Check out skips items that are marked, highlighted or already blocking, and
                  // items whose CanCheckOut is false; only changed items have their parents
                  // expanded.
                  if(!lvTag.IsMarked && !lvTag.IsHighlighted && !lvTag.IsBlocking)
                  {
                     if(lvTag.Item.CanCheckOut)
                     {
                        if(lvTag.IsExpandedByDefault)
                           lvTag.IsExpandedByDefault = false;
                        if(lvTag.IsPending)
                           lvTag.IsPending = false;
                        lvTag.IsBlocking = true;
                        lockedItemIds.Add(lvTag.Item.ItemId);
                        HighlightItem(lvItem, true);
                        ExpandParents(lvItem);
                     }
                  }
               }
               else if(caAction == SelectionAction.Descending)
               {
                  // Reset clears the three flags but does not highlight or lock the item; the
                  // highlights were already removed by ClearPendingChanges.
                  if(lvTag.IsExpandedByDefault)
                     lvTag.IsExpandedByDefault = false;
                  if(lvTag.IsBlocking)
                     lvTag.IsBlocking = false;
                  if(lvTag.IsPending)
                     lvTag.IsPending = false;
               }
               caItemIds.Remove(lvTag.Item.ItemId);
            }
            //
            ApplyActionToItems(lvItem.Items, caItemIds, caAction);
         }
      }

      //------------------------------------------------------------------------

      private void ExpandParents(ClvItem caItem)
      {
         if(caItem == null)
            return;
         // Walks up from the item's parent to the root, expanding each ancestor; the item itself
         // is left as it is.
         for(ClvItem lvParent = caItem.ParentItem; lvParent != null; lvParent = lvParent.ParentItem)
         {
            lvParent.Expanded = true;
         }
      }

      //------------------------------------------------------------------------
      // Checkouts held by others

      private void RebuildCheckoutMenu()
      {
         // The menu is rebuilt from scratch each time. If selectableItems is null, the old entries
         // are removed and the button's enabled and visible state is left unchanged.
         ClearMenuItems();
         SelectableItemList lvSelectableItems = selectableItems;
         if(lvSelectableItems == null)
            return;
         //
         BowTieCaseFile lvCaseFile = CaseFile;
         // Only RepoBlockingRWCheckoutData entries produce menu items; other CheckoutData types
         // are skipped.
         foreach(CheckoutData lvData in lvSelectableItems.RepoBlockingRWData)
         {
            RepoBlockingRWCheckoutData lvRwData = lvData as RepoBlockingRWCheckoutData;
            if(lvRwData == null)
               continue;
            //
            StringBuilder lvText = new StringBuilder();
            lvText.Append(lvRwData.UserName);
            lvText.Append(StringTable.GetResourceString(3451));
            lvText.Append(lvRwData.Date.ToShortDateString());
            lvText.Append(StringTable.GetResourceString(3451));
            // lvEnabled is never set to false here, so every entry built in this method is enabled
            // and gets the click handler.
            bool lvEnabled = true;
            bool lvIsAdding = lvRwData.IsAddingIncidents
               || lvRwData.IsAddingBowTieGroups
               || lvRwData.IsAddingAudits
               || lvRwData.IsAddingManagementSystems
               || lvRwData.IsAddingComplianceFrameworks
               || lvRwData.IsAddingDocumentLinkGroups
               || lvRwData.IsAddingWikiGroups;
            if(lvIsAdding)
            {
               lvText.Append(StringTable.GetResourceString(3451));
               lvText.Append(StringResources3.BowTieServerExplorerForm_Adding);
               lvText.Append(StringTable.GetResourceString(3451));
               // lvNeedsSeparator puts resource 155166 only between terms, never before the first.
               // Adding audits and wiki groups gives: audits term, separator, wiki groups term.
               bool lvNeedsSeparator = false;
               // Terms are appended in this fixed order, which differs from the order of the
               // checks in lvIsAdding.
               if(lvRwData.IsAddingBowTieGroups)
               {
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155133)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingIncidents)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155169)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingAudits)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155196)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingWikiGroups)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155217)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingDocumentLinkGroups)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155246)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingManagementSystems)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155291)));
                  lvNeedsSeparator = true;
               }
               if(lvRwData.IsAddingComplianceFrameworks)
               {
                  if(lvNeedsSeparator)
                     lvText.Append(StringTable.GetResourceString(155166));
                  lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(155334)));
               }
            }
            else if(lvRwData.IsEditingRefData)
            {
               // The editing and database-activity endings are used only when no adding flag is
               // set; the editing ending wins if both could apply.
               lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(3451) + StringResources3.Bowtieserverexplorerform_EditingLookupTables));
            }
            else
            {
               lvText.Append(lvCaseFile.ToTerm(StringTable.GetResourceString(3451) + StringResources3.BowTieServerExplorerForm_DatabaseActivity));
            }
            //
            ToolStripMenuItem lvMenuItem = new ToolStripMenuItem(lvText.ToString());
            lvMenuItem.Image = DpiTools.ImageFromSvg(StringTable.GetResourceString(153902), DpiControlExtensions.From96Dpi(this, 16));
            lvMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            lvMenuItem.Enabled = lvEnabled;
            // The tag pairs the repository id with the checkout so that MenuItemClicked can check
            // in the right checkout in the right repository.
            lvMenuItem.Tag = new CheckoutEntry() { Key = lvSelectableItems.RepositoryId, Checkout = lvRwData };
            if(lvEnabled)
               lvMenuItem.Click += MenuItemClicked;
            explorerMenuButton.DropDownItems.Add(lvMenuItem);
         }
         // The drop-down button is enabled and shown only when at least one entry was added.
         explorerMenuButton.Enabled = explorerMenuButton.DropDownItems.Count > 0;
         explorerMenuButton.Visible = explorerMenuButton.Enabled;
      }

      //------------------------------------------------------------------------

      private void ClearMenuItems()
      {
         // Handlers are detached before the items are cleared so the discarded items no longer
         // hold references to this form. Removing a handler that was never attached has no effect.
         foreach(ToolStripItem lvItem in explorerMenuButton.DropDownItems)
         {
            lvItem.Click -= MenuItemClicked;
         }
         explorerMenuButton.DropDownItems.Clear();
      }

      //------------------------------------------------------------------------

      private void MenuItemClicked(object sender, EventArgs e)
      {
         ToolStripItem lvSender = sender as ToolStripItem;
         if(lvSender == null)
            return;
         //
         CheckoutEntry lvEntry = (CheckoutEntry)lvSender.Tag;
         CheckoutData lvCheckout = lvEntry.Checkout;
         if(lvCheckout == null)
            return;
         // The checkout id selects the checkout and the entry's key gives the repository it
         // belongs to.
         CheckInItem(lvCheckout.CheckoutId, lvEntry.Key);
      }

      //------------------------------------------------------------------------

      private void ShowDatabaseInfo(object sender, EventArgs e)
      {
         // Only administrators can view the database info; the handler returns silently for anyone
         // else, and also when no info comes back.
         if(!BowTieServerCaseFileExchange.Inst.LogonProfile.IsAdministrator)
            return;
         //
         Dictionary<string, string> lvInfo = BowTieServerCaseFileExchange.Inst.GetDbInfo(this);
         if(lvInfo == null)
            return;
         // The viewer is shown modally with this form as owner and is disposed when it closes.
         using(SettingsViewerForm lvForm = new SettingsViewerForm())
         {
            // The server URL is added to the returned dictionary under resource key 155383 before
            // display, replacing any value already stored under that key.
            lvInfo[StringTable.GetResourceString(155383)] = BowTieServerCaseFileExchange.Inst.LogonProfile.ServerUrl;
            lvForm.Values = lvInfo;
            lvForm.Icon = Icon;
            lvForm.ShowDialog(this);
         }
      }

      //---------------------------------------------------------------------

      private void FilterTextChanged(object sender, EventArgs e)
      {
         // The placeholder is repositioned on every change, but the filter is applied only while
         // autoExpand is true.
         PositionPlaceholder();
         if(!autoExpand)
            return;
         //
         expansionState.FilterText = filterTextBox.Text;
         ApplyTextFilter();
      }

      //---------------------------------------------------------------------

      private void ApplyTextFilter()
      {
         itemListView.SetFilter(expansionState);
         itemListView.Invalidate();
      }

      //---------------------------------------------------------------------

      private void TextBoxLeave(object sender, EventArgs e)
      {
         // The form's AcceptButton is set only while the filter box has focus, so Enter triggers
         // acceptButton only from the box.
         AcceptButton = null;
         PositionPlaceholder();
      }

      //---------------------------------------------------------------------

      private void TextBoxEnter(object sender, EventArgs e)
      {
         AcceptButton = acceptButton;
         PositionPlaceholder();
      }

      //---------------------------------------------------------------------

      private void AcceptedEmptyHandler(object sender, EventArgs e)
      {
      }

      //---------------------------------------------------------------------

      private void ClosingEmptyHandler(object sender, EventArgs e)
      {
      }

      //---------------------------------------------------------------------

      private void PositionPlaceholder()
      {
         // The logo sits one 96-dpi unit, scaled for this form, right of and below the text box's
         // corner, so it overlays the empty box.
         int lvX = DpiControlExtensions.From96Dpi(this, 1);
         logoPictureBox.Location
            = new System.Drawing.Point(filterTextBox.Location.X + lvX,
                     filterTextBox.Location.Y + lvX);
         // The logo is shown only when the box is empty and unfocused, and is hidden as soon as
         // the user focuses it or types.
         bool lvFilterButtonShown = filterTextBox.Text == ""
            && !filterTextBox.Focused;
         logoPictureBox.Visible = lvFilterButtonShown;
      }

      //------------------------------------------------------------------------
      // Include All Item Types

      private void IncludeAllClicked(object sender, EventArgs e)
      {
         ClearPendingChanges();

         // Only the context item's children and their subtrees are changed; the context item's own
         // flags are untouched.
         if(contextItem == null)
            return;
         //
         ClearCheckStates(contextItem.Items);
         SetCheckModeRecursive(contextItem.Items, CheckMode.None, false);
         //
         if(!contextItem.Expanded)
            contextItem.Expanded = true;

         itemListView.Invalidate();
         UpdateAcceptButton();
      }

      //------------------------------------------------------------------------

      private void ClearPendingChanges()
      {
         // Every item recorded by ApplyActionToItems is unhighlighted and the record is emptied,
         // which starts each action from a clean state.
         HighlightItems(lockedItemIds, false);
         lockedItemIds.Clear();
      }

      //------------------------------------------------------------------------

      private void CheckOutAllClicked(object sender, EventArgs e)
      {
         ClearPendingChanges();

         if(contextItem == null)
            return;
         //
         ClearCheckStates(contextItem.Items);
         // Primary makes the first checkout-able item on each branch blocking and highlights the
         // checkout-able items below it.
         SetCheckModeRecursive(contextItem.Items, CheckMode.Primary, false);
         //
         if(!contextItem.Expanded)
            contextItem.Expanded = true;

         itemListView.Invalidate();
         UpdateAcceptButton();
      }

      //------------------------------------------------------------------------

      private void ResetAllClicked(object sender, EventArgs e)
      {
         ClearPendingChanges();

         if(contextItem == null)
            return;
         //
         ClearCheckStates(contextItem.Items);

         itemListView.Invalidate();
         UpdateAcceptButton();
      }

      //------------------------------------------------------------------------

      /// <summary>
      /// A recursive worker function.
      /// </summary>
      private void SetCheckModeRecursive(ClvItemCollection caItems, CheckMode caCheckMode, bool caInherited = false)
      {
         foreach(ClvItem lvItem in caItems)
         {
            // lvInherited is copied for each item, so one sibling's change never affects the next
            // sibling, only its own subtree.
            bool lvInherited = caInherited;
            //
            ItemTag lvItemTag = lvItem.Tag as ItemTag;
            if(lvItemTag != null && lvItemTag.Item != null)
            {
               //------------------------------------------------------
               if(caCheckMode == CheckMode.Primary)
               {
                  // An item that cannot be checked out passes the inherited state on unchanged, so
                  // its children can still become blocking. Example: A (can check out) with child
                  // B (can) gives A blocking and B highlighted, while C (cannot) with child D
                  // (can) gives D blocking.
                  if(lvItemTag.Item.CanCheckOut)
                  {
                     if(!lvInherited)
                     {
                        lvInherited = true;
                        lvItemTag.IsBlocking = true;
                     }
                     else
                     {
                        lvItemTag.IsHighlighted = true;
                     }
                  }
               }
               //
               else if(caCheckMode == CheckMode.None)
               {
                  // With None, the first tagged item on each branch is expanded by default and
                  // every tagged item below it is marked, whatever its CanCheckOut value.
                  if(!lvInherited)
                  {
                     lvInherited = true;
                     lvItemTag.IsExpandedByDefault = true;
                  }
                  else
                  {
                     lvItemTag.IsMarked = true;
                  }
               }
               //------------------------------------------------------
            }
            //
            SetCheckModeRecursive(lvItem.Items, caCheckMode, lvInherited);
         }
      }

      //------------------------------------------------------------------------

      private void ClearCheckStates(ClvItemCollection caItems)
      {
         // Untagged items, or tags with no Item, keep their state, but their children are still
         // visited and cleared.
         foreach(ClvItem lvItem in caItems)
         {
            //
            ItemTag lvItemTag = lvItem.Tag as ItemTag;
            if(lvItemTag != null && lvItemTag.Item != null)
            {
               //
               lvItemTag.IsMarked = false;
               lvItemTag.IsHighlighted = false;
               lvItemTag.IsPending = false;
               lvItemTag.IsExpandedByDefault = false;
               lvItemTag.IsBlocking = false;
            }
            //
            ClearCheckStates(lvItem.Items);
         }
      }
   }
}
