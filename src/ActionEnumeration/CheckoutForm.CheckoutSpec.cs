/*
 * Builds the checkout request from whichever mode radio button is checked: a partial checkout
 * assembled from the form's tree rows, a read-only checkout of every selectable item, or a
 * read-write checkout of the whole repository. In partial mode, BuildCheckoutSpec reads include
 * flags from the tags of several group rows. It then passes each group's child rows to
 * AddCheckoutItems, which turns tagged rows into CheckoutItem entries with a permission level and,
 * for rows that are neither expanded-by-default nor blocking, looks at their child rows too.
 * Bow-tie group rows are first filtered by EnumerateCheckedItems. BuildCheckoutSpec also sets
 * IsReCheckingOutItemsSpec, so read that property only after calling it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using BowTieServer.Shared;
using BowTieServer.Shared.Cfe;
using Tordaza;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
  public sealed partial class CheckoutForm : Form
  {
    /// <summary>
    /// The else-if chain gives the partial radio priority over the checkout radio, and that over
    /// the read-write radio; with none checked the result is null.
    /// </summary>
    private CheckoutSpec BuildCheckoutSpec()
    {
      bool includeDLs, includeMSs, includeBowTies, includeDocumentLinks, includeWikis,
        includeAudit, includeComplianceFrameworks, includeGroups, includeIncidents;
      // All flags start false, and only the partial branch ever sets them, so the other two modes
      // never request any of these extra categories.
      includeDLs = includeMSs =
        includeBowTies = includeDocumentLinks = includeWikis =
        includeAudit = includeComplianceFrameworks = includeGroups =
        includeIncidents = false;

      // Reset first, so a value from an earlier call does not survive into a call that builds a
      // non-partial or null spec.
      IsReCheckingOutItemsSpec = false;

      CheckoutSpec checkoutSpec = null;
      List<CheckoutItem> items = new List<CheckoutItem>();

      if (this.partialCheckoutRadio.Checked)
      {
        // This flag reads a CheckoutState tag rather than an ItemTag, and it is the only flag not
        // gated by the configuration setting below.
        includeBowTies = (lookupRow != null && ((CheckoutState)lookupRow.Tag).IsBlocking);

        // With this setting off, the eight flags below stay false and only includeBowTies can be
        // true.
        if (Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI)
        {
          includeAudit = (auditsNode != null && ((ItemTag)auditsNode.Tag).IsPending);
          includeComplianceFrameworks = (bowTieGroupNode != null && ((ItemTag)bowTieGroupNode.Tag).IsPending);
          includeDocumentLinks = (bowTieSystemGroupItem != null && ((ItemTag)bowTieSystemGroupItem.Tag).IsPending);
          includeDLs = (consequencesRow != null && ((ItemTag)consequencesRow.Tag).IsPending);
          includeGroups = (complianceItem != null && ((ItemTag)complianceItem.Tag).IsPending);
          includeIncidents = (documentLinkGroupItem != null && ((ItemTag)documentLinkGroupItem.Tag).IsPending);
          includeMSs = (auditNode != null && ((ItemTag)auditNode.Tag).IsPending);
          includeWikis = (auditItem != null && ((ItemTag)auditItem.Tag).IsPending);
        }

        // Child rows are appended in this fixed group order, which becomes the order of items in
        // the spec.
        if (auditsNode != null) AddCheckoutItems(items, auditsNode.Items);
        if (auditItem != null) AddCheckoutItems(items, auditItem.Items);
        if (consequencesRow != null) AddCheckoutItems(items, consequencesRow.Items);
        if (auditNode != null) AddCheckoutItems(items, auditNode.Items);
        if (bowTieSystemGroupItem != null) AddCheckoutItems(items, bowTieSystemGroupItem.Items);
        if (documentLinkGroupItem != null) AddCheckoutItems(items, documentLinkGroupItem.Items);
        if (complianceItem != null) AddCheckoutItems(items, complianceItem.Items);

        if (bowTieGroupNode != null)
        {
          // Unlike the other groups, these rows are first filtered, so the children of a bow-tie
          // group row that has no flags are never scanned for checked sub-items.
          AddCheckoutItems(items, EnumerateCheckedItems());
        }

        if (items.Count > 0)
        {
          if (Tordaza.BowTieXP.Config.Inst.BowTieServer_CheckInOut_AutoIncludeDLandMS)
          {
            // The extra items are computed from the list as collected so far and appended after
            // it.
            var arr_DL_MS = BuildCheckoutItems(items);
            items.AddRange(arr_DL_MS);
          }

          checkoutSpec = CheckoutSpec.Create(items.ToArray(),
            Config.Inst.UICulture.Name,
            includeBowTies, includeAudit, includeComplianceFrameworks,
            includeWikis, includeDLs, includeMSs, includeIncidents,
            includeGroups, includeDocumentLinks);

        }
        else if (includeDLs || includeAudit || includeBowTies || includeComplianceFrameworks || includeIncidents || includeMSs || includeWikis || includeGroups || includeDocumentLinks)
        {
          // With no items but at least one flag, the spec is still created, with a null item
          // array. For example, only the audits row pending and the setting on gives includeAudit
          // true.
          checkoutSpec = CheckoutSpec.Create(null,
            Config.Inst.UICulture.Name,
            includeBowTies, includeAudit, includeComplianceFrameworks,
            includeWikis, includeDLs, includeMSs, includeIncidents,
            includeGroups, includeDocumentLinks);
        }
        else
        {
          checkoutSpec = null;
        }

        if (checkoutSpec!=null)
        {
          // The scan below is skipped when editable-repository checkout and AllowEditRefData
          // together already mark the spec as a re-checkout.
          var atLeastOneItemAlreadyCheckedOut = IsRepoCheckoutEditable()
                                                && checkoutSpec.AllowEditRefData;

          if (!atLeastOneItemAlreadyCheckedOut && checkedOutItemIds.Any())
          {
            // Only BowTieGroup items are compared with the already checked-out ids; other item
            // types never trigger a re-checkout.
            var t = checkoutSpec.Items
              .Where(x => x.Type == CheckoutItem.Types.BowTieGroup)
              .Select((a) => a.ItemGuid);

            foreach (var itemId in t)
            {
              // The first match is enough. If the spec holds groups A and B and only B was checked
              // out before, the flag becomes true.
              if (checkedOutItemIds.Contains(itemId))
              {
                atLeastOneItemAlreadyCheckedOut = true;
                break;
              }
            }
          }

          // Even if one of the item in the top-item has already been checked-out, 
          //   we tell the user the top-item is already checked-out.
          IsReCheckingOutItemsSpec = atLeastOneItemAlreadyCheckedOut;
        }
      }
      else if (this.checkOutRadioButton.Checked)
      {
        if (fullRepoReadOnly)
        {
          // This dedicated spec does not depend on selectableItems, so it works even when that
          // list was never loaded.
          checkoutSpec = CheckoutSpec.CreateFullRepoReadOnly(Config.Inst.UICulture.Name);
        }
        else
        {
          // Listing every item needs the loaded selectable items; without them the checkout aborts
          // with a localized message.
          if (selectableItems == null)
            throw new ApplicationException(StringTable.GetResourceString(155051));

          items = new List<CheckoutItem>();

          // Each category is added only when its feature flag is on; every item is read-only.
          if (FeatureFlags.Options.IsSupportApp_BowTie)
          {
            foreach (var bt in selectableItems.BowTieGroups)
            {
              items.Add(new CheckoutItem(bt, CheckoutItem.ReadWritePermission.ReadOnly));
            }
          }

          if (FeatureFlags.Options.IsSupportApp_BowTie)
          {
            foreach (var dl in selectableItems.ManagementSystems)
              items.Add(new CheckoutItem(dl, CheckoutItem.ReadWritePermission.ReadOnly));
          }

          if (FeatureFlags.Options.IsSupportApp_BowTie)
          {
            foreach (var bts_sg in selectableItems.BowTieSystemGroups)
              items.Add(new CheckoutItem(bts_sg, CheckoutItem.ReadWritePermission.ReadOnly));
          }
          // Document link groups are added with no feature-flag check.
          foreach (var dl_sg in selectableItems.DocumentLinkGroups)
            items.Add(new CheckoutItem(dl_sg, CheckoutItem.ReadWritePermission.ReadOnly));

          if (FeatureFlags.Options.IsSupportApp_BowTieTemplate)
          {
            foreach (var wi_sg in selectableItems.WikiGroups)
              items.Add(new CheckoutItem(wi_sg, CheckoutItem.ReadWritePermission.ReadOnly));
          }

          if (FeatureFlags.Options.IsSupportApp_Audit)
          {
            foreach (var audit in selectableItems.Audits)
            {
              items.Add(new CheckoutItem(audit, CheckoutItem.ReadWritePermission.ReadOnly));
            }
          }

          if (FeatureFlags.Options.IsSupportApp_ComplianceFramework)
          {
            foreach (var complianceframework in selectableItems.ComplianceFrameworks)
            {
              items.Add(new CheckoutItem(complianceframework, CheckoutItem.ReadWritePermission.ReadOnly));
            }
          }

          if (FeatureFlags.Options.IsRuntime)
          {
            foreach (var incident in selectableItems.Incidents)
            {
              items.Add(new CheckoutItem(incident, CheckoutItem.ReadWritePermission.ReadOnly));
            }
          }

          {
            // Every include flag is false here. An empty list, for example when no enabled
            // category has entries, yields a null spec instead of an empty one.
            if (items.Count > 0)
            {
              checkoutSpec = CheckoutSpec.Create(items.ToArray(),
                Config.Inst.UICulture.Name,
                false, false, false, false, false, false, false, false, false);
            }
            else checkoutSpec = null;
          }
        }
      }
      else if (this.readWriteRadio.Checked)
      {
        checkoutSpec = CheckoutSpec.CreateFullRepoReadWrite(Config.Inst.UICulture.Name);
      }

      return checkoutSpec;
    }

    /// <summary>
    /// Returning an empty array instead of null lets the caller enumerate the result without a
    /// check.
    /// </summary>
    private IEnumerable<ClvItem> EnumerateCheckedItems()
    {
      if (bowTieGroupNode != null)
      {
        return EnumerateCheckedItems(bowTieGroupNode.Items);
      }
      return new ClvItem[0];
    }

    /// <summary>
    /// As an iterator, this filters lazily while AddCheckoutItems walks the result. Rows whose tag
    /// is not an ItemTag, or that have none of the three flags, are dropped.
    /// </summary>
    private IEnumerable<ClvItem> EnumerateCheckedItems(ClvItemCollection sourceItems)
    {
      foreach (ClvItem clvItem in sourceItems)
      {
        ItemTag tagItem = clvItem.Tag as ItemTag;
        if ((tagItem == null) || (!(tagItem.IsBlocking || tagItem.IsPending || tagItem.IsExpandedByDefault))) continue;

        yield return clvItem;
      }  // end foreach

    }  // end function

    private void AddCheckoutItems(List<CheckoutItem> items, ClvItemCollection itemsArr)
    {
      // The cast adapts the untyped collection to the enumerable overload, so both inputs share
      // one code path.
      AddCheckoutItems(items, itemsArr.Cast<ClvItem>());
    }

    private void AddCheckoutItems(List<CheckoutItem> items, IEnumerable<ClvItem> itemsArr)
    {
      foreach (ClvItem clvItem in itemsArr)
      {
        // Rows matching the org-unit expansion state are skipped along with all their children.
        if (expansionState.MatchesOrgUnits(clvItem))
        {
          continue;
        }

        bool isIncluded = false;
        bool isReadWrite = false;
        bool isEdited = false;

        ItemTag tagItem = clvItem.Tag as ItemTag;

        // Permission order is blocking, then ReadWrite; otherwise pending with the add-column
        // setting, then ReadOnlyAllowAdd; otherwise ReadOnly. An expanded, pending row with the
        // setting off therefore gets ReadOnly.
        if (tagItem != null && (tagItem.IsExpandedByDefault || tagItem.IsBlocking || tagItem.IsPending))
        {
          isIncluded = tagItem.IsExpandedByDefault;
          isReadWrite = tagItem.IsBlocking;
          isEdited = tagItem.IsPending && Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI;

          var rwPermission = CheckoutItem.ReadWritePermission.ReadOnly;
          if (isReadWrite) rwPermission = CheckoutItem.ReadWritePermission.ReadWrite;
          else if (isEdited)
            rwPermission = CheckoutItem.ReadWritePermission.ReadOnlyAllowAdd;

          items.Add(new CheckoutItem(tagItem.Item.CheckoutItemType, tagItem.Item.ItemId, rwPermission));
        }

        // No need to check the 2nd-level items when the main item is checked anyway.
        if (!isReadWrite && !isIncluded)
        {
          // Children are scanned for rows that are only pending or have no usable tag. A child
          // counts only if it is expanded-by-default or blocking; pending alone does not add it.
          foreach (ClvItem clvItem2 in clvItem.Items)
          {
            ItemTag tagItem2 = clvItem2.Tag as ItemTag;
            if (tagItem2 == null) continue;

            if (tagItem2.IsExpandedByDefault || tagItem2.IsBlocking)
            {
              var rwPermission = tagItem2.IsBlocking ?
                CheckoutItem.ReadWritePermission.ReadWrite : CheckoutItem.ReadWritePermission.ReadOnly;

              // Child entries use the constructor that also takes the parent's id, unlike
              // top-level entries, which pass only type and id.
              items.Add(new CheckoutItem(
                tagItem2.Item.CheckoutItemType,
                tagItem2.Item.ParentId,
                tagItem2.Item.ItemId,
                rwPermission));
            }
          }
        }
      }  // end foreach

    }  // end function

  }  // end partial

}
