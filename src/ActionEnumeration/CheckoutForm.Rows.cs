/*
 * Builds the rows of the checkout list view and reacts to clicks on them. AddRepositoryRow adds
 * one lookup-table row tagged with a CheckoutState, and AddItemRow adds item rows tagged with an
 * ItemTag, either at top level or under a parent row. A click on columns 1–4 sets flags on the
 * row's tag, pushes matching flags down to every descendant row through the recursive helpers,
 * then refreshes the row. The paint handlers read those flags to choose the icon drawn in a cell,
 * and SubscribePaint/UnsubscribePaint attach them to the cells of rows within a depth range.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
	public sealed partial class CheckoutForm : Form
	{
		/// <summary>
		/// Returns null and clears lookupRow when ref-data checkout is not allowed and no blocking
		/// record exists. Otherwise it adds the row, stores it in lookupRow, and fills columns 5–7
		/// from the blocking record when there is one.
		/// </summary>
		private ClvItem AddRepositoryRow(SelectableItemList itemList, BowTieCaseFile caseFile)
		{
			// Picks the first record that has a user name. The result is null when no record has
			// one.
			RepoBlockingRWCheckoutData blockingCheckout = itemList.RepoBlockingRWData.FirstOrDefault((RepoBlockingRWCheckoutData data) => data.UserName != null);
			// Blocked needs all three conditions. For example, if checkout is disallowed and the
			// record's Date is DateTime.MinValue, isBlocked is false, so the check below drops the
			// row.
			bool isBlocked = !itemList.CanCheckoutForEditRefData && blockingCheckout != null && blockingCheckout.Date != DateTime.MinValue;
			if (!isBlocked && !itemList.CanCheckoutForEditRefData)
			{
				this.lookupRow = null;
				return null;
			}
			ClvItem clvItem = new ClvItem();
			clvItem.Expanded = false;
			// Padding must run before sub-items 0 and 5–7 are indexed below.
			this.EnsureSubItems(clvItem);
			clvItem.SubItems[0].Text = caseFile.ToTerm(StringResources3.Bowtieserverexplorerform_LookupTables);
			clvItem.SetItemRowColors(accentColor, Color.LightCyan);
			clvItem.Font = new Font(clvItem.Font, FontStyle.Bold);
			if (isBlocked)
			{
				clvItem.SubItems[5].ForeColor = Color.DarkBlue;
				clvItem.SubItems[5].Font = new Font(clvItem.Font, FontStyle.Regular);
				clvItem.SubItems[5].Text = blockingCheckout.UserName;
				clvItem.SubItems[6].ForeColor = Color.DarkBlue;
				clvItem.SubItems[6].Font = new Font(clvItem.Font, FontStyle.Regular);
				// Printed as stored. AddItemRow, by contrast, treats its date as UTC and converts
				// it to local time.
				clvItem.SubItems[6].Text = blockingCheckout.Date.ToString();
				clvItem.SubItems[7].ForeColor = Color.DarkBlue;
				clvItem.SubItems[7].Font = new Font(clvItem.Font, FontStyle.Regular);
				clvItem.SubItems[7].Text = blockingCheckout.Permission.ToString();
			}
			this.lookupRow = clvItem;
			// The CheckoutState tag marks this as the repository row. OnListClick and
			// DrawCheckOutIcon both branch on the tag's type.
			CheckoutState checkoutState = new CheckoutState();
			checkoutState.TargetGuid = itemList.RepositoryId;
			checkoutState.IsBlocking = false;
			clvItem.Tag = checkoutState;
			int iconOffset = 0;
			if (isBlocked)
			{
				checkoutState.CheckoutInfo = blockingCheckout;
				if (this.IsRepoCheckoutEditable())
				{
					iconOffset = Icons.Inst.OffsetCheckedOutGreen;
				}
				else
				{
					iconOffset = Icons.Inst.OffsetCheckedOutBlack;
				}
			}
			// Base image 3 plus the checkout offset. For example, a blocked row whose checkout is
			// editable gets 3 + OffsetCheckedOutGreen, and an unblocked row keeps 3.
			clvItem.ImageIndex = 3 + iconOffset;
			clvItem.SelectedImageIndex = 3 + iconOffset;
			this.itemListView.Items.Add(clvItem);
			return clvItem;
		}

		/// <summary>
		/// Appends the row at top level when parentItem is null, otherwise under parentItem. A
		/// checked-out child or a matching compliance id expands the parent.
		/// </summary>
		private ClvItem AddItemRow(ClvItem parentItem, SelectableItem parentSelectable, SelectableItem item, Guid itemKey)
		{
			ClvItem clvItem = new ClvItem();
			clvItem.Expanded = false;
			this.EnsureSubItems(clvItem);
			clvItem.SubItems[0].Text = item.Name;
			// Counts as checked out only when the item cannot be checked out and carries a real
			// checkout date.
			bool checkedOut = !item.CanCheckOut && item.CheckoutData.Date != DateTime.MinValue;
			if (checkedOut)
			{
				clvItem.SubItems[5].Text = item.CheckoutData.UserName;
				// The stored date is relabelled as UTC without being shifted, then converted to
				// local time for display.
				DateTime checkoutDate = DateTime.SpecifyKind(item.CheckoutData.Date, DateTimeKind.Utc);
				clvItem.SubItems[6].Text = checkoutDate.ToLocalTime().ToString();
				clvItem.SubItems[7].Text = item.CheckoutData.Permission.ToString();
				if (parentItem != null)
				{
					parentItem.Expanded = true;
				}
			}
			if (parentItem == null)
			{
				this.itemListView.Items.Add(clvItem);
			}
			else
			{
				parentItem.Items.Add(clvItem);
			}
			ItemTag itemTag = new ItemTag(parentSelectable, item, itemKey);
			clvItem.Tag = itemTag;
			int iconOffset = 0;
			bool editable = false;
			// A negative ItemKind skips the editability check, so the icon keeps offset 0.
			if (checkedOut && itemTag.ItemKind >= 0)
			{
				editable = this.IsEditableCheckout(item);
				if (editable)
				{
					iconOffset = Icons.Inst.OffsetCheckedOutGreen;
				}
				else
				{
					iconOffset = Icons.Inst.OffsetCheckedOutBlack;
				}
			}
			// Compliance items that are not editable checkouts start with IsExpandedByDefault set,
			// which DrawLockIcon and DrawCheckOutIcon then show.
			if (!editable && this.complianceIds.Contains(itemTag.Item.ItemId))
			{
				itemTag.IsExpandedByDefault = true;
				if (parentItem != null)
				{
					parentItem.Expanded = true;
				}
			}
			// Image index is ItemKind plus the offset. For example, kind 5 with the black offset
			// gives 5 + OffsetCheckedOutBlack.
			clvItem.ImageIndex = itemTag.ItemKind + iconOffset;
			clvItem.SelectedImageIndex = itemTag.ItemKind + iconOffset;
			if (item is IncidentItem || item is BowTieGroupItem)
			{
				clvItem.SetItemRowColors(Color.DarkBlue, Color.FromArgb(239, 245, 255));
				IncidentItem incidentItem = item as IncidentItem;
				if (incidentItem != null)
				{
					// IsDisabled is the flag that column 4 in ApplyItemColumnAction requires
					// before it sets IsPending.
					itemTag.IsDisabled = incidentItem.CanCheckoutForAddingNewDiagrams;
				}
				BowTieGroupItem bowTieGroupItem = item as BowTieGroupItem;
				if (bowTieGroupItem != null)
				{
					itemTag.IsDisabled = bowTieGroupItem.CanCheckoutForAddingNewHazards;
				}
			}
			this.rowRegistry.RestoreExpanded(clvItem);
			return clvItem;
		}

		/// <summary>
		/// Walks the whole tree. A negative minDepth or maxDepth turns that bound off; for example,
		/// (1, -1) attaches the handler to every row at depth 1 or deeper. Children are visited
		/// even when their parent is out of range.
		/// </summary>
		private void SubscribePaint(ClvItemCollection items, int columnIndex, int minDepth, int maxDepth, ClvSubItem.PaintLocationEventHandler handler)
		{
			foreach (ClvItem clvItem in items)
			{
				bool inRange = true;
				int depth = clvItem.Depth;
				if (minDepth >= 0 && depth < minDepth)
				{
					inRange = false;
				}
				else if (maxDepth >= 0 && depth > maxDepth)
				{
					inRange = false;
				}
				if (inRange)
				{
					clvItem.SubItems[columnIndex].PaintLocation += handler;
				}
				this.SubscribePaint(clvItem.Items, columnIndex, minDepth, maxDepth, handler);
			}
		}

		/// <summary>
		/// Mirrors SubscribePaint. It detaches only when given the same column, range and handler,
		/// and only from rows present now.
		/// </summary>
		private void UnsubscribePaint(ClvItemCollection items, int columnIndex, int minDepth, int maxDepth, ClvSubItem.PaintLocationEventHandler handler)
		{
			foreach (ClvItem clvItem in items)
			{
				bool inRange = true;
				int depth = clvItem.Depth;
				if (minDepth >= 0 && depth < minDepth)
				{
					inRange = false;
				}
				else if (maxDepth >= 0 && depth > maxDepth)
				{
					inRange = false;
				}
				if (inRange)
				{
					clvItem.SubItems[columnIndex].PaintLocation -= handler;
				}
				this.UnsubscribePaint(clvItem.Items, columnIndex, minDepth, maxDepth, handler);
			}
		}

		/// <summary>
		/// Adds empty sub-items until the row has one per column. It never removes extra sub-items,
		/// and it does nothing for a null row or when there are no columns.
		/// </summary>
		private void EnsureSubItems(ClvItem clvItem)
		{
			if (clvItem == null)
			{
				return;
			}
			int columnCount = this.itemListView.Columns.Count;
			if (columnCount <= 0)
			{
				return;
			}
			while (clvItem.SubItems.Count < columnCount)
			{
				clvItem.SubItems.Add(new ClvSubItem(""));
			}
		}

		/// <summary>
		/// Does nothing unless autoExpand is set. Once it is set, the text filter is reapplied even
		/// when the mouse is over no cell.
		/// </summary>
		private void OnListClick(object sender, EventArgs e)
		{
			if (!this.autoExpand)
			{
				return;
			}
			ClvSubItem clvSubItem = this.itemListView.GetItemUnderMouse();
			if (clvSubItem != null)
			{
				ClvItem item = clvSubItem.Item;
				ItemTag itemTag = item.Tag as ItemTag;
				CheckoutState checkoutState = item.Tag as CheckoutState;
				if (itemTag == null && checkoutState == null)
				{
					return;
				}
				// The column is taken from the sub-item's position within its row.
				int columnIndex = item.SubItems.IndexOf(clvSubItem);
				if (itemTag != null)
				{
					this.ApplyItemColumnAction(item, columnIndex);
				}
				if (checkoutState != null)
				{
					this.ApplyRepositoryColumnAction(item, columnIndex);
				}
				this.UpdateAcceptButton();
			}
			this.ApplyTextFilter();
		}

		/// <summary>
		/// Only columns 1–4 act. Column 1 clears this row's flags and all descendant flags. Column
		/// 2 sets IsExpandedByDefault and sets IsMarked on descendants. Column 3 sets IsBlocking
		/// and sets IsHighlighted on descendants. Column 4 sets IsPending.
		/// </summary>
		private void ApplyItemColumnAction(ClvItem clvItem, int columnIndex)
		{
			ItemTag itemTag = clvItem.Tag as ItemTag;
			if (itemTag == null)
			{
				return;
			}
			if (columnIndex < 1 || columnIndex > 4)
			{
				return;
			}
			// Column 4 needs IsDisabled, which only AddItemRow sets, and only for incident and
			// group items, and the add column must also be enabled in config.
			if (columnIndex == 4 && itemTag.IsDisabled && Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI)
			{
				itemTag.IsPending = true;
				itemTag.IsExpandedByDefault = false;
				itemTag.IsBlocking = false;
				if (itemTag.Item != null)
				{
					this.SetReadOnlyRecursive(clvItem.Items, false);
					this.SetLockedRecursive(clvItem.Items, false);
				}
			}
			if (columnIndex == 1)
			{
				itemTag.IsExpandedByDefault = false;
				itemTag.IsBlocking = false;
				itemTag.IsPending = false;
				if (itemTag.Item != null)
				{
					this.ClearItemStates(clvItem.Items);
					this.SetReadOnlyRecursive(clvItem.Items, false);
					this.SetLockedRecursive(clvItem.Items, false);
				}
			}
			if (itemTag.Item != null)
			{
				if (columnIndex == 2)
				{
					itemTag.IsExpandedByDefault = true;
					itemTag.IsBlocking = false;
					itemTag.IsPending = false;
					this.SetReadOnlyRecursive(clvItem.Items, false);
					this.SetLockedRecursive(clvItem.Items, true);
				}
				else if (columnIndex == 3
					&& (itemTag.Item.CanCheckOut || this.IsEditableCheckout(itemTag.Item))
					&& !itemTag.IsHighlighted && !itemTag.IsMarked)
				{
					itemTag.IsExpandedByDefault = false;
					itemTag.IsBlocking = true;
					itemTag.IsPending = false;
					this.SetReadOnlyRecursive(clvItem.Items, true);
					this.SetLockedRecursive(clvItem.Items, false);
				}
			}
			// Repaints the row so the paint handlers pick up the changed flags.
			clvItem.Refresh();
		}

		/// <summary>
		/// The repository row reacts only to column 1, which clears IsBlocking, and to column 3,
		/// which sets IsBlocking when checkout is allowed or editable.
		/// </summary>
		private void ApplyRepositoryColumnAction(ClvItem clvItem, int columnIndex)
		{
			CheckoutState checkoutState = clvItem.Tag as CheckoutState;
			if (checkoutState == null)
			{
				return;
			}
			if (columnIndex != 1 && columnIndex != 3)
			{
				return;
			}
			if (columnIndex == 1)
			{
				checkoutState.IsBlocking = false;
			}
			else if (columnIndex == 3 && (this.selectableItems.CanCheckoutForEditRefData || this.IsRepoCheckoutEditable()))
			{
				checkoutState.IsBlocking = true;
			}
			clvItem.Refresh();
		}

		/// <summary>
		/// Passes the first selected row, or null when nothing is selected.
		/// </summary>
		private void UpdateSelectedItem()
		{
			ClvItem clvItem = null;
			if (this.itemListView.SelectedItems.Count > 0)
			{
				clvItem = this.itemListView.SelectedItems[0];
			}
			this.UpdateCheckOutState(clvItem);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (!this.autoExpand)
			{
				return;
			}
			this.UpdateSelectedItem();
		}

		/// <summary>
		/// Clears only IsExpandedByDefault and IsBlocking on every descendant. IsPending,
		/// IsHighlighted and IsMarked are left to the other helpers.
		/// </summary>
		private void ClearItemStates(ClvItemCollection items)
		{
			foreach (ClvItem clvItem in items)
			{
				ItemTag itemTag = clvItem.Tag as ItemTag;
				if (itemTag != null)
				{
					itemTag.IsExpandedByDefault = false;
					itemTag.IsBlocking = false;
				}
				this.ClearItemStates(clvItem.Items);
			}
		}

		private void SetReadOnlyRecursive(ClvItemCollection items, bool readOnly)
		{
			foreach (ClvItem clvItem in items)
			{
				ItemTag itemTag = clvItem.Tag as ItemTag;
				if (itemTag != null)
				{
					itemTag.IsHighlighted = readOnly;
				}
				this.SetReadOnlyRecursive(clvItem.Items, readOnly);
			}
		}

		private void SetLockedRecursive(ClvItemCollection items, bool locked)
		{
			foreach (ClvItem clvItem in items)
			{
				ItemTag itemTag = clvItem.Tag as ItemTag;
				if (itemTag != null)
				{
					itemTag.IsMarked = locked;
				}
				this.SetLockedRecursive(clvItem.Items, locked);
			}
		}

		/// <summary>
		/// When the add column is hidden in config, the listed grouping rows get no icon. Any other
		/// tagged row shows availableIcon when any of its five flags is set, and entityIconImage
		/// when none is.
		/// </summary>
		private void DrawCheckOutIcon(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem clvSubItem = sender as ClvSubItem;
			if (clvSubItem == null || clvSubItem.Item == null || clvSubItem.Item.ListView == null)
			{
				return;
			}
			ClvItem item = clvSubItem.Item;
			if (!Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI)
			{
				if (item == this.auditsNode
					|| item == this.auditItem
					|| item == this.bowTieGroupNode
					|| item == this.consequencesRow
					|| item == this.documentLinkGroupItem
					|| item == this.complianceItem
					|| item == this.auditNode
					|| item == this.bowTieSystemGroupItem)
				{
					return;
				}
			}
			ItemTag itemTag = item.Tag as ItemTag;
			if (itemTag != null)
			{
				bool active = itemTag.IsExpandedByDefault || itemTag.IsBlocking || itemTag.IsPending || itemTag.IsMarked || itemTag.IsHighlighted;
				if (active)
				{
					e.Graphics.DrawImageUnscaled(this.availableIcon, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				}
				else
				{
					e.Graphics.DrawImageUnscaled(this.entityIconImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				}
			}
			CheckoutState checkoutState = item.Tag as CheckoutState;
			if (checkoutState != null)
			{
				if (checkoutState.IsBlocking)
				{
					e.Graphics.DrawImageUnscaled(this.availableIcon, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				}
				else
				{
					e.Graphics.DrawImageUnscaled(this.entityIconImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				}
			}
		}

		/// <summary>
		/// Checks the flags in priority order: IsMarked, then IsHighlighted, then
		/// IsExpandedByDefault. A highlighted row and a row with no flags both draw availableIcon.
		/// </summary>
		private void DrawLockIcon(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem clvSubItem = sender as ClvSubItem;
			if (clvSubItem == null || clvSubItem.Item == null || clvSubItem.Item.ListView == null)
			{
				return;
			}
			ItemTag itemTag = clvSubItem.Item.Tag as ItemTag;
			if (itemTag == null)
			{
				return;
			}
			if (itemTag.IsMarked)
			{
				e.Graphics.DrawImageUnscaled(this.lockedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
			else if (itemTag.IsHighlighted)
			{
				e.Graphics.DrawImageUnscaled(this.availableIcon, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
			else if (itemTag.IsExpandedByDefault)
			{
				e.Graphics.DrawImageUnscaled(this.entityIconImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
			else
			{
				e.Graphics.DrawImageUnscaled(this.availableIcon, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
		}
	}
}
