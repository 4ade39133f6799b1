/*
 * Supplies the checkout dialog's event handlers and helpers: button and radio handlers that enable
 * the item list and re-evaluate the accept button, load and close overrides that restore and
 * persist window settings, column widths, sort order and group-row expansion, and a context-menu
 * pipeline. Opening the menu first resets every entry, then per-row updaters re-show the relevant
 * entries, and separators are trimmed last, so that order must be kept. BuildCheckoutItems
 * separately derives read-only companion items from weak links of a requested checkout list,
 * reading the selectableItems field to filter them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class CheckoutForm : Form
	{
		#region Private Methods
		/// <summary>
		/// Returns only the extra read-only items, not the input items. A weak-linked group or
		/// management system is added when it is not already in the input with that type, appears
		/// in the matching selectableItems list, and has not been collected yet. Example: a hazard
		/// linking document group D1 and management system M, where M links D2, yields D1, D2, then
		/// M, assuming all three are selectable and absent from the input.
		/// </summary>
		private BowTieServer.Shared.Cfe.CheckoutItem[] BuildCheckoutItems(List<BowTieServer.Shared.Cfe.CheckoutItem> items)
		{
			// One list per linked type keeps first-seen order, and the Contains checks below keep
			// each list free of duplicates.
			var documentLinkGroups = new List<Guid>();
			var wikiGroups = new List<Guid>();
			var managementSystems = new List<Guid>();
			var systemGroups = new List<Guid>();

			// Only inputs of these types have their weak links examined; any other type is
			// skipped.
			var supportedTypes = new BowTieServer.Shared.Cfe.CheckoutItem.Types[]
			{
				BowTieServer.Shared.Cfe.CheckoutItem.Types.Audit,
				BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieGroup,
				BowTieServer.Shared.Cfe.CheckoutItem.Types.ComplianceFramework,
				BowTieServer.Shared.Cfe.CheckoutItem.Types.Hazard,
				BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem
			};

			foreach (var item in items)
			{
				if (Array.IndexOf(supportedTypes, item.Type) >= 0)
				{ }
				else
					continue;

				// The false argument is passed through unchanged; the returned dictionary maps a
				// linked item type to the GUIDs of that type.
				var dict = GetWeakLinkItemsByType(item.ItemGuid, item.Type, false);
				if (dict.ContainsKey(BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup))
				{
					foreach (var g in dict[BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup])
					{
						if (!items.Any(existing => existing.ItemGuid == g && existing.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup)
							&& selectableItems.DocumentLinkGroups.Any(group => group.ItemId == g)
							&& !documentLinkGroups.Contains(g))
							documentLinkGroups.Add(g);
					}
				}
				if (dict.ContainsKey(BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieSystemGroup))
				{
					foreach (var g in dict[BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieSystemGroup])
					{
						if (!items.Any(existing => existing.ItemGuid == g && existing.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieSystemGroup)
							&& selectableItems.BowTieSystemGroups.Any(group => group.ItemId == g)
							&& !systemGroups.Contains(g))
						{
							systemGroups.Add(g);
						}
					}
				}
				if (dict.ContainsKey(BowTieServer.Shared.Cfe.CheckoutItem.Types.WikiGroup))
				{
					foreach (var g in dict[BowTieServer.Shared.Cfe.CheckoutItem.Types.WikiGroup])
					{
						if (!items.Any(existing => existing.ItemGuid == g && existing.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.WikiGroup)
							&& selectableItems.WikiGroups.Any(group => group.ItemId == g)
							&& !wikiGroups.Contains(g))
						{
							wikiGroups.Add(g);
						}
					}
				}
				if (dict.ContainsKey(BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem))
				{
					foreach (var g in dict[BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem])
					{
						if (!items.Any(existing => existing.ItemGuid == g && existing.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem)
							&& selectableItems.ManagementSystems.Any(system => system.ItemId == g)
							&& !managementSystems.Contains(g))
						{
							managementSystems.Add(g);
						}
					}
				}
			}

			// Management systems collected above are followed one more level for their document
			// link groups only, using the same three filters. Their own system groups and wiki
			// groups are not gathered.
			foreach (var mg in managementSystems)
			{
				var dict = GetWeakLinkItemsByType(mg, BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem, false);
				if (dict.ContainsKey(BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup))
				{
					foreach (var g in dict[BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup])
					{
						if (!items.Any(existing => existing.ItemGuid == g && existing.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup)
							&& selectableItems.DocumentLinkGroups.Any(group => group.ItemId == g)
							&& !documentLinkGroups.Contains(g))
						{
							documentLinkGroups.Add(g);
						}
					}
				}
			}

			// Output order is fixed by type: document link groups, system groups, wiki groups,
			// then management systems, each tagged ReadOnly.
			var f = new List<BowTieServer.Shared.Cfe.CheckoutItem>();
			foreach (var dg in documentLinkGroups)
				f.Add(new BowTieServer.Shared.Cfe.CheckoutItem(BowTieServer.Shared.Cfe.CheckoutItem.Types.DocumentLinkGroup, dg) { Permission = BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly });

			foreach (var bsg in systemGroups)
				f.Add(new BowTieServer.Shared.Cfe.CheckoutItem(BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieSystemGroup, bsg) { Permission = BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly });

			foreach (var wg in wikiGroups)
				f.Add(new BowTieServer.Shared.Cfe.CheckoutItem(BowTieServer.Shared.Cfe.CheckoutItem.Types.WikiGroup, wg) { Permission = BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly });

			foreach (var ms in managementSystems)
				f.Add(new BowTieServer.Shared.Cfe.CheckoutItem(BowTieServer.Shared.Cfe.CheckoutItem.Types.ManagementSystem, ms) { Permission = BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly });

			return f.ToArray();
		}

		#endregion
		#region Events
		private void OnCancelClicked(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}
		/// <summary>
		/// Each radio handler reads the sender's own Checked state, so it runs both when its button
		/// becomes checked and when it becomes unchecked. The accept button is re-evaluated every
		/// time.
		/// </summary>
		private void OnEnableListChecked(object sender, EventArgs e)
		{
			var radioButton = (RadioButton)sender;

			var isChecked = radioButton.Checked;
			itemListView.Enabled = isChecked;
			UpdateAcceptButton();
		}
		private void OnDisableListChecked(object sender, EventArgs e)
		{
			var radioButton = (RadioButton)sender;
			var isChecked = radioButton.Checked;
			itemListView.Enabled = !isChecked;
			UpdateAcceptButton();
		}
		private void OnNoneSelectedChecked(object sender, EventArgs e)
		{
			var radioButton = (RadioButton)sender;
			var isChecked = radioButton.Checked;
			itemListView.Enabled = !isChecked;
			UpdateAcceptButton();
		}
		/// <summary>
		/// Saved settings, column widths and sort are applied before base.OnLoad raises the Load
		/// event, so Load subscribers already see the restored layout.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			Tordaza.BowTieXP.Config.Inst.LoadSettings(this,
				@"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00");

			{
				// The returned flag is stored but not read; sorting is restored either way.
				var restored = ViewStateStore.Instance.TryRestoreColumnWidths(itemListView, @"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00",
					@"SID: e0dddaaf0f340b677c3b17ad3909559c37f08c7fbc6c76b666a30c878c86c6a6");

				ViewStateStore.Instance.RestoreSort(itemListView, @"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00",
					@"SID: e0dddaaf0f340b677c3b17ad3909559c37f08c7fbc6c76b666a30c878c86c6a6");
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// Runs after base.OnClosed, so Closed subscribers run before anything is persisted. Each
		/// expansion value is saved only if its row exists, and is copied into its field as well as
		/// written to configuration as the bool's ToString text.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			Tordaza.BowTieXP.Config.Inst.SaveSettings(this,
				@"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00");

			if (bowTieSystemGroupItem != null)
			{
				bowTieSystemGroupExpanded = bowTieSystemGroupItem.Expanded;
				Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 7c90d1f0f154c8258b31b1b86604b74541b64fe627032cd6f5bdf80ac70f431e7",
					bowTieSystemGroupExpanded.ToString());
			}
			if (documentLinkGroupItem != null)
			{
				documentLinkGroupExpanded = documentLinkGroupItem.Expanded;

				var result = Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 3989a446b13f883a92e931b8e6d80deaf95149d83267db65f1be534f916e4d43",
					documentLinkGroupExpanded.ToString());
			}
			if (complianceItem != null)
			{
				managementSystemExpanded = complianceItem.Expanded;

				Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 1e85025d29ad71828b4e847deac5cd add3b2475eae9b59384e1d416150a58494",
					managementSystemExpanded.ToString());
			}
			if (auditNode != null)
			{
				complianceFrameworkExpanded = auditNode.Expanded;

				var result = Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 75632ef46e6353910b7988bf39e54fcc996f0fbf864e61b1f704813a33700325",
					complianceFrameworkExpanded.ToString());
			}
			if (consequencesRow != null)
			{
				showWiki = consequencesRow.Expanded;

				var result = Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 160fd7b67a7be8d0b17321af723cd44b8d1d50f66b1d3c119d96ec98eb60f8b5",
					showWiki.ToString());
			}
			if (auditItem != null)
			{
				auditExpanded = auditItem.Expanded;

				var result = Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 91f68ebc72419ac7bca8d533ecd432e73613b8169dba11a809df26f38f4b78c1",
					auditExpanded.ToString());
			}
			if (bowTieGroupNode != null)
			{
				incidentExpanded = bowTieGroupNode.Expanded;

				var result = Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 3d0e9ef59063b30b76d0c84844dc023d7c9659b93dc37c90aeaecc00f7be8c59",
					incidentExpanded.ToString());
			}
			if (auditsNode != null)
			{
				bowTieGroupExpanded = auditsNode.Expanded;

				Tordaza.BowTieXP.Config.Inst.SetValue(@"SID: 887104c1348c202025564937834ed242b2e175fbc7ffe69752dee649ff69125c",
					bowTieGroupExpanded.ToString());
			}

			// Column widths and sort are captured under the same key pair used by OnLoad, so the
			// next opening restores them.
			ViewStateStore.Instance.SaveColumnWidths(itemListView, @"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00",
				@"SID: e0dddaaf0f340b677c3b17ad3909559c37f08c7fbc6c76b666a30c878c86c6a6");
			ViewStateStore.Instance.CaptureSort(itemListView, @"SID: bf11a9481d1f80f31c8cc76dbf660be92f106ce62130cdd1ddd2e4f0eec2ce00",
				@"SID: e0dddaaf0f340b677c3b17ad3909559c37f08c7fbc6c76b666a30c878c86c6a6");
		}
		/// <summary>
		/// First every non-separator entry is hidden and disabled while separators are shown, then
		/// the checkout entry is put back with its enablement tied to the accept button. With no
		/// row under the mouse the method returns early, leaving only the checkout entry and
		/// separators, and e.Cancel untouched. Otherwise the per-row updaters re-enable entries,
		/// separators are trimmed, and the menu is suppressed unless at least one entry ends up
		/// enabled.
		/// </summary>
		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			contextItem = null;
			
			ClvSubItem subItem = null;
			foreach (var item in contextMenu.Items)
			{
				var menuItem = (ToolStripItem)item;

				if (menuItem is ToolStripSeparator)
				{ }
				else
				{
					menuItem.Enabled = false;
					menuItem.Visible = false;
					continue;
				}

				menuItem.Visible = true;
				menuItem.Enabled = true;
			}

			checkoutMenuItem.Enabled = acceptButton.Enabled;
			checkoutMenuItem.Visible = true;
			fourthToolSeparator.Visible = true;

			subItem = itemListView.GetItemUnderMouse();
			if (subItem == null)
				return;
			if (subItem.Item == null)
				return;

			// A row that is no longer attached to a list view is treated like no row at all, so
			// contextItem stays null.
			if (subItem.Item.ListView == null) return;

			contextItem = subItem.Item;
			UpdateCheckOutState(contextItem);
			UpdateAddNewState(contextItem);
			UpdateCheckoutMenuState(contextItem);
			UpdateSelectionMenuTexts(contextItem);
			UpdateGroupMenus(contextItem);

			TrimContextMenuSeparators(contextMenu.Items);

			// The menu opens only if some entry is enabled; icons are applied just once, when the
			// first enabled entry is found.
			e.Cancel = true;
			foreach (var item in contextMenu.Items)
			{
				var menuItem = (ToolStripItem)item;
				if (menuItem.Enabled)
				{
					e.Cancel = false;
					ApplyMenuIcons();
					break;
				}
			}
		}
		/// <summary>
		/// Works on Available entries only. Separators at the start and end are hidden until a
		/// non-separator is reached, then in each run of adjacent separators all but the first are
		/// hidden. Example: visible sequence Sep, A, Sep, Sep, Sep, B, Sep leaves A, Sep, B.
		/// </summary>
		private void TrimContextMenuSeparators(ToolStripItemCollection items)
		{
			var visibleItems = new List<ToolStripItem>();
			foreach (var item in items)
			{
				var menuItem = (ToolStripItem)item;
				if (menuItem.Available)
				{ }
				else
					continue;

				visibleItems.Add(menuItem);
			}

			// Remove drops the entry from this local list only; the menu collection itself is not
			// changed.
			while (visibleItems.Count > 0 && visibleItems[0] is ToolStripSeparator)
			{
				visibleItems[0].Visible = false;
				visibleItems[0].Enabled = false;
				visibleItems.Remove(visibleItems[0]);
			}

			while (visibleItems.Count > 0 && visibleItems[visibleItems.Count - 1] is ToolStripSeparator)
			{
				visibleItems[visibleItems.Count - 1].Visible = false;
				visibleItems[visibleItems.Count - 1].Enabled = false;
				visibleItems.Remove(visibleItems[visibleItems.Count - 1]);
			}

			// The list is not shrunk inside this loop, so a third adjacent separator is still
			// compared with the second one and hidden as well.
			for (var i = 0; i < visibleItems.Count - 1; i++)
			{
				if (visibleItems[i] is ToolStripSeparator
					&& visibleItems[i + 1] is ToolStripSeparator)
				{
					visibleItems[i + 1].Visible = false;
					visibleItems[i + 1].Enabled = false;
				}
			}
		}
		/// <summary>
		/// Maps the clicked row to a data type. For the bowTieGroupNode row, its direct children
		/// resolve too; any other row leaves the three selection entries as the opening handler set
		/// them.
		/// </summary>
		private void UpdateSelectionMenuTexts(ClvItem item)
		{
			if (item == null) { return; }

			Type type;
			if (item == auditsNode)
				type = typeof(Tordaza.BowTieXP.Data.BowTieGroup);
			else
			if (item == bowTieGroupNode || item.ParentItem == bowTieGroupNode)
				type = typeof(Tordaza.BowTieXP.Data.Incidents.Incident);
			else
			if (item == auditItem)
				type = typeof(Tordaza.BowTieXP.Data.Audit);
			else
			if (item == consequencesRow)
				type = typeof(Tordaza.BowTieXP.Data.WikiGroup);
			else
			if (item == auditNode)
				type = typeof(Tordaza.BowTieXP.Data.ComplianceFramework);
			else
			if (item == documentLinkGroupItem)
				type = typeof(Tordaza.BowTieXP.Data.DocumentLinkGroup);
			else
			if (item == complianceItem)
				type = typeof(Tordaza.BowTieXP.Data.ManagementSystem);
			else
			if (item == bowTieSystemGroupItem)
				type = typeof(Tordaza.BowTieXP.Data.BowTieSystemGroup);
			else
				return;

			// The singular description fills the clear-selection text and the plural fills the two
			// select-all texts, one for editing and one for reading.
			var description = CaseFile.GetTypeDescription(type);
			var pluralDescription = CaseFile.GetPluralTypeDescription(type);

			clearSelectionMenuItem.Text =
				string.Format(StringResources3.Bowtieserverexplorerform_Clear0Selection, description);
			clearSelectionMenuItem.Enabled = true;
			clearSelectionMenuItem.Visible = true;

			duplicateMenuItem.Text =
				string.Format(StringResources3.Bowtieserverexplorerform_SelectAll0ForEditing, pluralDescription);
			duplicateMenuItem.Enabled = true;
			duplicateMenuItem.Visible = true;

			renameMenuItem.Text =
				string.Format(StringResources3.Bowtieserverexplorerform_SelectAll0ForReading, pluralDescription);
			renameMenuItem.Enabled = true;
			renameMenuItem.Visible = true;
		}
		/// <summary>
		/// Acts only when the runtime option is on, bowTieGroupNode has been created, and the
		/// clicked row is auditsNode. For other rows these entries stay as the opening handler left
		/// them.
		/// </summary>
		private void UpdateCheckoutMenuState(ClvItem item)
		{
			if (FeatureFlags.Options.IsRuntime == false) return;

			if (bowTieGroupNode == null) { return; }
			if (item == auditsNode)
			{
				var hasGroupItems = false;
				// A null spec counts as having no group items, so both entries become visible but
				// disabled.
				var spec = BuildCheckoutSpec();
				if (spec != null)
					hasGroupItems = spec.Items.Where(checkoutItem => checkoutItem.Type == BowTieServer.Shared.Cfe.CheckoutItem.Types.BowTieGroup).Any();

				checkoutGroupMenuItem.Visible = true;
				checkoutGroupMenuItem.Enabled = hasGroupItems;

				collapseMenuItem.Visible = true;
				collapseMenuItem.Enabled = hasGroupItems;
			}
		}
		#endregion
	}
}
