/*
 * Runs part of a checkout dialog that lists server items and lets the user choose how each one is
 * opened. Owner-draw handlers paint a status icon for each row based on its Tag, which is either
 * an ItemTag wrapping a selectable item or a CheckoutState for the repository's reference data.
 * Two helpers decide whether something already checked out may still be edited by this user. A
 * mouse-move handler sets a per-column tooltip, and the OK handler builds a checkout spec, stores
 * it and closes the dialog with OK or Cancel.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Linq;

namespace ActionEnumeration
{
	public sealed partial class CheckoutForm : Form
	{
        #region Properties

        /// <summary>
        /// Wraps the reCheckingOutItems field, and only code inside this class can change it.
        /// </summary>
        public bool IsReCheckingOutItemsSpec
        {
            get { return reCheckingOutItems; }
            private set { reCheckingOutItems = value; }
        }

        #endregion

        #region EventHandlers

        void DrawItemStatusIcon(object sender, Tordaza.Windows.Forms.ClvSubItem.PaintLocationEventArgs e)
        {
            // p is true when there is no row, or when the row is no longer attached to a list
            // view; painting then stops, because everything below dereferences x.Item.
            bool p;
            var x = sender as Tordaza.Windows.Forms.ClvSubItem;
            if(x == null || x.Item == null)
                p = true;
            else
                p = x.Item.ListView == null;
            if(p)
            {
                return;
            }
            // we only get here if the above test fails
            var xData = x.Item.Tag as ItemTag;
            if(xData != null && xData.Item != null)
            {
                #region pick the checkout status icon
                // The first matching branch wins. So a row that cannot be checked out and is not
                // editable shows the blocked icon even if it is also highlighted or marked. Both
                // the marked branch and the final fallback draw availableIcon. Every icon is drawn
                // unscaled, 2 pixels below the cell's top edge.
                if(!xData.Item.CanCheckOut
                    && !IsEditableCheckout(xData.Item))
                {
                    e.Graphics.DrawImageUnscaled(blockedIcon,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else if(xData.IsHighlighted)
                {
                    e.Graphics.DrawImageUnscaled(lockedImage,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else if(xData.IsMarked)
                {
                    e.Graphics.DrawImageUnscaled(availableIcon,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else if(xData.IsBlocking)
                {
                    e.Graphics.DrawImageUnscaled(entityIconImage,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else
                {
                    e.Graphics.DrawImageUnscaled(availableIcon,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                #endregion
            }

            // A row whose Tag is a CheckoutState takes its icon from repository-wide
            // reference-data flags rather than from a per-item checkout state.
            var c = x.Item.Tag as CheckoutState;
            if(c != null)
            {
                #region pick the checkout status icon
                if(!selectableItems.CanCheckoutForEditRefData && !IsRepoCheckoutEditable())
                {
                    e.Graphics.DrawImageUnscaled(blockedIcon,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else if(c.IsBlocking)
                {
                    e.Graphics.DrawImageUnscaled(entityIconImage,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                else
                {
                    e.Graphics.DrawImageUnscaled(availableIcon,
                        e.PaintRectangle.X,
                        e.PaintRectangle.Y + 2);
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns true only when all three hold: the item cannot be checked out, its checkout date
        /// is set (not DateTime.MinValue), and the user is an administrator or the item's id is in
        /// checkedOutItemIds. For example, a non-administrator with CanCheckOut false, a real date
        /// and an id not in the list gets false, so the row draws the blocked icon.
        /// </summary>
        bool IsEditableCheckout(BowTieServer.Shared.Cfe.SelectableItem item)
        {
            if(item == null)
                return false;
            var isCheckedOutByAnotherUser = !item.CanCheckOut
                && item.CheckoutData.Date != DateTime.MinValue;
            var i = item.ItemId;
            var isCheckedOutInCheckoutSpec = isCheckedOutByAnotherUser
                && (isAdministrator || checkedOutItemIds.Contains(i));
            return isCheckedOutInCheckoutSpec;
        }
        /// <summary>
        /// Returns false when there is no case file server or no selectableItems; otherwise it
        /// looks at the first blocking entry that is editing reference data.
        /// </summary>
        bool IsRepoCheckoutEditable()
        {
            if( CaseFile == null)
                return false;
            else if(string.IsNullOrEmpty( CaseFile.Server))
                return false;
            else if( selectableItems == null)
                return false;
            else
            {
                var blk = selectableItems.RepoBlockingRWData.Where(x=>x.IsEditingRefData)
                    .FirstOrDefault();
                var isCheckedOutByAnotherUser = !selectableItems.CanCheckoutForEditRefData
                    && blk != null
                    && blk.Date != DateTime.MinValue;
                // The && chain ensures blk is non-null before its CheckoutId is read. A
                // non-administrator qualifies only if that entry's CheckoutId equals the current
                // session's CheckoutId.
                var isCheckedOutInCheckoutSpec = isCheckedOutByAnotherUser
                    && (isAdministrator || CurrentSession.EntityUrls.CheckoutId == blk.CheckoutId);
                return isCheckedOutInCheckoutSpec;
            }
        }

        void DrawAuditStatusIcon(object sender, Tordaza.Windows.Forms.ClvSubItem.PaintLocationEventArgs e)
        {
            // This is a direct cast, so a sender that is not a ClvSubItem throws an
            // InvalidCastException instead of being skipped.
            var x = (Tordaza.Windows.Forms.ClvSubItem)sender;
            var xTag = x.Item.Tag as ItemTag;
            if(xTag != null)
            {
                #region if for the audit don't do anything
				// Audit rows get no icon at all, because audits cannot be checked out.
				if(xTag.Item is BowTieServer.Shared.Cfe.AuditItem)
				{
					// do nothing as audits cannot be checked out
				}
                #endregion
                #region otherwise pick the checkout status icon
				else
				{
					// The same top-down order applies here: the first matching condition picks
					// which of the three icons is drawn.
					if(!xTag.IsDisabled)
                    {
                        e.Graphics.DrawImageUnscaled(blockedIcon,
                            e.PaintRectangle.X,
                            e.PaintRectangle.Y + 2);
                    }
                    else if(xTag.IsPending)
					{
						e.Graphics.DrawImageUnscaled(entityIconImage,
							e.PaintRectangle.X,
							e.PaintRectangle.Y + 2);
					}
					else
					{
						e.Graphics.DrawImageUnscaled(availableIcon,
							e.PaintRectangle.X,
							e.PaintRectangle.Y + 2);
					}
				}
				#endregion
            }
        }

		// show a tooltip about the icon
		void UpdateItemTooltip(object sender, MouseEventArgs e)
		{
			// adapted from http://stackoverflow.com/questions/691907/tooltip-for-each-item-in-the-listview
			// if it is the same position then it ain't moving and doesn't need to be updated
			if(e.X == lastMouseX
				&& e.Y == lastMouseY)
			{
				// The mouse hasn't really moved...
			}
			else
			{
				// Remember where we were so we know if it was really moved in future
				lastMouseX = e.X;
				lastMouseY = e.Y;
				// check if the control is active
				if(itemListView.Enabled)
				{
					// Tooltips are only worked out when the pointer has actually moved and the
					// list is enabled. This keeps repeated mouse-move events at the same spot from
					// resetting the tooltip.
					var sub = itemListView.GetItemUnderMouse();
					// check that there actually is anything under the mouse
					if(sub != null && sub.Item != null)
					{
						var v = sub.Item;
						// The group and parent rows are skipped, so their tooltip keeps whatever
						// text was set last.
						if(v ==  bowTieGroupNode
							|| v == auditsNode
							|| v == auditItem
							|| v == consequencesRow)
						{
							// ignore the parent items
						}
						else
						{
							#region work out the appropriate tooltip
							// message stays empty when the tag is not an ItemTag, the item type is
							// unknown, or the column is not one of the cases below. Setting an
							// empty string then clears the tooltip.
							var message = "";
							var d = v.Tag as ItemTag;
							if(d !=  null)
							{
								var typeDesc = "";
								if(d.Item is BowTieServer.Shared.Cfe.IncidentItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.Incidents.Incident));
								else if(d.Item is BowTieServer.Shared.Cfe.IncidentDiagramItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram));
								else if(d.Item is BowTieServer.Shared.Cfe.BowTieGroupItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.BowTieGroup));
								else if(d.Item is BowTieServer.Shared.Cfe.HazardItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.Hazard));
								else if(d.Item is BowTieServer.Shared.Cfe.AuditItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.Audit));
								else if(d.Item is BowTieServer.Shared.Cfe.WikiGroupItem)
									typeDesc = DescribeType(typeof(Tordaza.BowTieXP.Data.WikiGroup));

								if(typeDesc != "")
								{
									// The tooltip depends on which column the pointer is over.
									// Column 1 describes not retrieving the item, column 2 opening
									// it read-only, and column 3 checking it out, but column 3
									// gets text only if the item can be checked out.
									var i = sub.Item.SubItems.IndexOf(sub);
									if(i == 2)
									{
										message = string.Format(
											StringResources3.BowTieServerExplorerForm_OpenThis0ReadOnlyFromTheDatabase,
											typeDesc);
									}
									else if(i == 1)
									{
										message = string.Format(
											StringResources3.BowTieServerExplorerForm_DoNotRetrieveThis0FromDatabase,
											typeDesc);
									}
									else if(i == 3 && d.Item.CanCheckOut)
									{
										message = string.Format(
											StringResources3.BowTieServerExplorerForm_OpenThis0FromTheDatabaseAndCheckItOut,
											typeDesc);
									}
								}
							}
							#endregion
							toolTip.SetToolTip(itemListView,message);

						}
					}
				}
			}
		}

		Tordaza.BowTieXP.Data.BowTieCaseFile CaseFile
		{
			get
			{
                // When no file is open this falls back to the configured empty case file, so
                // DescribeType and IsRepoCheckoutEditable receive a case file rather than null
                // unless the fallback is null too.
                Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = Tordaza.BowTieXP.Config.Inst.CurrentFile;
                if (caseFile == null)
                {
                    caseFile = Tordaza.BowTieXP.Config.Inst.EmptyCaseFile;
                }
				return caseFile;
            }
		}

		string DescribeType(Type type)
		{
			return CaseFile.GetTypeDescription(type);
		}

        void OnOkClicked(object sender, EventArgs e)
        {
            // The result is set to Cancel before anything else. It is then set again explicitly on
            // both closing paths.
            DialogResult = DialogResult.Cancel;
            var cs = BuildCheckoutSpec();
            // The column action 2 is only applied to the spec's items when checking out is
            // selected and the repository is not fully read-only. Items not found in the list, or
            // found with a null Items collection, are skipped.
            if(cs != null
                && checkOutRadioButton.Checked
                && !fullRepoReadOnly)
            {
                foreach(var itm in cs.Items)
                {
                    var x = FindItemById(itemListView.Items,
                        itm.ItemGuid);
                    if(x != null && x.Items != null)
                        ApplyItemColumnAction(x,2);
                }
            }
            // A null spec closes the dialog with Cancel and clears checkoutSpec. Otherwise the
            // spec is stored for the caller and the dialog closes with OK.
            if(cs == null)
            {
                checkoutSpec = null;
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                checkoutSpec = cs;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

		/// <summary>
		/// Searches depth-first through the nested list items, checking each item before its
		/// children. It returns the first item whose ItemTag refers to itemId, or null when nothing
		/// matches.
		/// </summary>
		Tordaza.Windows.Forms.ClvItem FindItemById(Tordaza.Windows.Forms.ClvItemCollection items,
            Guid itemId)
		{
			foreach(var x in items)
			{
				var xData = x.Tag as ItemTag;
				if(xData != null
					&& xData.Item != null
					&& xData.Item.ItemId == itemId)
				{
					return x;
				}
				// The recursion descends into each item's Items collection, so matches in nested
				// rows are found, and a hit deep in the tree ends the whole search at once.
				var y = FindItemById(x.Items,itemId);
				if(y != null)
					return y;
					
			}
			return null;
		}

		#endregion
    }
}
