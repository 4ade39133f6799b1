/*
 * Handles removing items from the pad's tree list, in-place editing of their subitems, and
 * drag-and-drop both within the list and onto external targets. A single shared inputTextBox is
 * the editor: its Tag holds the subitem being edited, and null means no edit is active.
 * BeginEditSubItem hooks the key handlers and sets the Tag; EndEdit unhooks them, writes changed
 * text back to the item and its clip entity, then clears the Tag. Drops inside the list are placed
 * using the list's DndTristate and DndTarget. Drops onto entities or timeline columns turn the
 * dragged items into clip entities and instantiate them, and a right-button drag copies rather
 * than moves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	public sealed partial class UnplacedItemsPad : UserControl, IBowTieDockableControl
{
/// <summary>
/// Removes the item's subtree depth-first, so children go before their parent. The children are
/// copied into a buffer first because each recursive call removes that child from li.Items. If the
/// open editor belongs to this item, the edit is dropped without committing, since the item is
/// going away.
/// </summary>
void RemoveItemTree(ClvItem li)
{
	// Recursively remove all this item's contained items, depth-first
	List<ClvItem> itemsToRemove = new List<ClvItem>();
	foreach(ClvItem chld in li.Items) {
		itemsToRemove.Add(chld);
	}
	foreach(ClvItem chld in itemsToRemove) RemoveItemTree(chld);
	
	if ( inputTextBox.Tag != null )
	{
		ClvSubItem sub = inputTextBox.Tag as ClvSubItem;
		if( sub.Item == li ) EndEdit(false);
	}
	
	// The item is detached only while it still belongs to a list view, and it is taken from its
	// parent's collection. The groupItems set is then kept in step.
	if ( li.ListView != null ) li.ParentItem.Items.Remove(li);
	if ( IsGroupItem(li) ) groupItems.Remove(li);
}
 
/// <summary>
/// After removal the remaining items are laid out again and the toolbar state is refreshed, so
/// buttons reflect the new selection.
/// </summary>
private void RemoveSelectedItems()
{
	List<ClvItem> itemsToRemove = new List<ClvItem>();
	// copy them to a buffer before deleting to avoid modifying the collection we are iterating
	foreach ( ClvItem li in itemList.SelectedItems ) itemsToRemove.Add(li);
	foreach ( ClvItem li in itemsToRemove ) RemoveItemTree(li);

	ReLayoutItems();
	UpdateToolStripState();
}

/// <summary>
/// Every top-level tree is removed; nested items go with their roots through RemoveItemTree.
/// </summary>
private void RemoveAllItems()
{
	List<ClvItem> itemsToRemove = new List<ClvItem>();
	// copy them to a buffer before deleting to avoid modifying the collection we are iterating
	foreach ( ClvItem li in itemList.Items ) itemsToRemove.Add(li);
	foreach ( ClvItem li in itemsToRemove ) RemoveItemTree(li);
}

private void OnRemoveSelectedClick(object sender, EventArgs e)
{
	RemoveSelectedItems();
}

/// <summary>
/// Does nothing on an empty list. Otherwise it asks for confirmation and treats Yes the same as OK.
/// </summary>
private void OnClearAllClick(object sender, EventArgs e)
{
	if (itemList.Items.Count > 0)
	{
		string sMsgBoxQuestion = Resources2.UnplacedItemsPadControl_AreYouSureYouWantToRemoveAllItemsFromTheScrapBook;
		string sMsgBoxCaption = Resources2.UnplacedItemsPadControl_Remove + @" BowTie?";

		MessageBoxChk cb = new MessageBoxChk();
		cb.Caption = sMsgBoxCaption;
		cb.Text = sMsgBoxQuestion;
		cb.Buttons = MessageBoxButtons.OKCancel;
		cb.Icon = MessageBoxIcon.Asterisk;
		cb.MessageKey = @"Confirm-RemoveBowTie-Confirm";
		
		DialogResult iMbResult = cb.Show(this);

		if ((iMbResult == DialogResult.OK) || (iMbResult == DialogResult.Yes))
		{
			RemoveAllItems();
		}
	}
}

/// <summary>
/// Any running edit is committed first. The new item goes in at index 0 with placeholder name and
/// description, and it is laid out before it is selected.
/// </summary>
void OnAddNewItemClick(object sender, EventArgs e)
{
	EndEdit();
	itemList.SelectedItems.Clear();
	itemList.BeginUpdate();
	ClvItem newItem = InsertItem(0,null,null,"",Resources2.UnplacedItemsPadControl_NewItem,Resources2.UnplacedItemsPadControl_NewItemDescription,null,null,null);
	itemList.EndUpdate();
	ReLayoutItems();
	newItem.Selected = true;
}

// ------------------------------------------------------------------------------------------------------------
// SUBITEM EDITING
// ------------------------------------------------------------------------------------------------------------

void OnCommitEditRequested(object sender, EventArgs e)
{
	// if editing, stop it
	EndEdit();
}

/// <summary>
/// When the pad is read-only, the subitem is null or there is no case file, any running edit is
/// just ended. Asking again for the subitem already being edited does nothing, so typed text is not
/// reset.
/// </summary>
void BeginEditSubItem(ClvSubItem si)
{
	if ( IsReadOnly || si== null || caseFile == null )
	{
		EndEdit();
		return;
	}
	if ( si != inputTextBox.Tag )
	{
		EndEdit();

		// Multiline, AcceptsTab and AcceptsReturn make Tab and Return reach the KeyDown handler,
		// where they mean navigation and commit.
		inputTextBox.Multiline = true;
		inputTextBox.AcceptsTab = true;
		inputTextBox.AcceptsReturn = true;
		inputTextBox.BorderStyle = BorderStyle.FixedSingle;

		inputTextBox.Text = si.Text;

		inputTextBox.Font = si.Font;

		
		if(!IsGroupItem(si.Item))
		{
			inputTextBox.ForeColor = Color.DarkBlue;
			inputTextBox.BackColor = Color.LightYellow;
		}
		else
		{
			inputTextBox.ForeColor = Color.DarkBlue;
			inputTextBox.BackColor = Color.LightYellow;
		}
		inputTextBox.TextChanged += OnEditorTextChanged;
		inputTextBox.KeyDown += OnEditorKeyDown;
		inputTextBox.KeyPress += OnEditorKeyPress;
		// Setting the Tag marks the edit as active for IsEditing, EndEdit and RemoveItemTree.
		inputTextBox.Tag = si;

		inputTextBox.Height = si.Item.Height;

		// The text box is hosted inside the subitem and resized to fit it.
		si.ItemControl = inputTextBox;
		si.ControlResizeBehavior = ControlResizeBehavior.BothFit;
		
		inputTextBox.Focus();
		inputTextBox.SelectAll();
	}
}

/// <summary>
/// Stops the tab character being typed, because Tab is handled in OnEditorKeyDown as a move to the
/// next field.
/// </summary>
void OnEditorKeyPress(object sender, KeyPressEventArgs e)
{
	if(e.KeyChar == '\t') {
		e.Handled = true;		
	}
}

/// <summary>
/// Commits by default and returns at once when nothing is being edited. The handlers are unhooked
/// so the next BeginEditSubItem does not subscribe them twice.
/// </summary>
void EndEdit(bool commit = true)
{
	if ( inputTextBox.Tag == null ) return;

	inputTextBox.TextChanged -= OnEditorTextChanged;
	inputTextBox.KeyDown -= OnEditorKeyDown;
	inputTextBox.KeyPress -= OnEditorKeyPress;
	
	ClvSubItem oldSub = (ClvSubItem)inputTextBox.Tag;
	if ( commit )
	{
		if( oldSub.Item == null || oldSub.Item.ListView == null ) throw new InvalidOperationException(@"trying to end edit on a subitem with a null list owner. WTF?");
		else
		{
			// Write-back happens only when the text actually changed. The clip entity, relayout
			// and validation are updated only for nested items inside itemList, that is, items
			// whose ParentItem is not null.
			if ( oldSub.Text != inputTextBox.Text )
			{
				oldSub.Text = inputTextBox.Text;
	
				if(oldSub.Item != null && oldSub.Item.ListView == itemList && oldSub.Item.ParentItem != null)
				{
					ItemTag tag_li = oldSub.Item.Tag as ItemTag;
					if ( tag_li != null )
					{
						if(tag_li.ClipEntity != null)
						{
							string code, name, description;
							// All three texts are read back from the item, so the clip entity gets
							// the full current code, name and description, not just the edited
							// field.
							GetItemTexts(oldSub.Item, out code, out name, out description);
							tag_li.ClipEntity.ScrapBookCode = code;
							tag_li.ClipEntity.ScrapBookDescription = description;
							tag_li.ClipEntity.ScrapBookName = name;
						}
					}

					ReLayoutItems(oldSub.Item.ParentItem);
					ValidateAndMarkItem(oldSub.Item.ParentItem);
				}
			}
			}
	}
	// The editor is detached from the subitem and the Tag is cleared, ending the edit.
	oldSub.ItemControl = null;
	inputTextBox.Tag = null;
}

private bool IsEditing
{
	get { return inputTextBox.Tag != null; }
}

void OnEditorTextChanged(object sender, EventArgs e)
{
}

/// <summary>
/// Tab, Return and Escape act only with no modifier keys. Combinations such as Shift+Return fall
/// through to the text box, which inserts a line break because AcceptsReturn is set.
/// </summary>
void OnEditorKeyDown(object sender, KeyEventArgs e)
{
	bool bNoModifierKeysPressed = (!e.Control && !e.Shift && !e.Alt);
	if(e.KeyCode == Keys.Tab && bNoModifierKeysPressed)
	{
		e.Handled = true;
		MoveToNextSubItem();
	}
	else if ( e.KeyCode == Keys.Return && bNoModifierKeysPressed)
	{
		e.Handled = true;
		EndEdit();
	}
	else if ( e.KeyCode == Keys.Escape && bNoModifierKeysPressed)
	{
		e.Handled = true;
		// Escape undoes the last change in the box and then ends the edit through the normal
		// commit path.
		inputTextBox.Undo();
		EndEdit();
	}
}

/// <summary>
/// Example with 3 columns: editing index 1 moves to index 2, and editing index 2 gives 2+1&gt;=3,
/// so editing jumps to subitem 1 of the next non-group visible item. Group items end the edit
/// instead of moving.
/// </summary>
void MoveToNextSubItem()
{
	if ( ! IsEditing )
	{
		return;
	}
	
	ClvSubItem sub = (ClvSubItem)(inputTextBox.Tag);
	ClvItem rli = sub.Item;
	int iOldSubItemIndex = rli.SubItems.IndexOf(sub);

	if ( IsGroupItem(rli) )
	{
		EndEdit();
	}
	else if ( iOldSubItemIndex + 1 >= itemList.Columns.Count )
	{
		// move to next item
		ClvItem rliNextLabel = FindNextEditableItem(rli);
		
		// BeginInvoke puts off the new edit until the current key event has finished.
		// BeginEditSubItem then commits the current edit itself, because the target differs from
		// the Tag.
		if(rliNextLabel != null)
			BeginInvoke(new SubItemFocusCallback(BeginEditSubItem), new object[] { rliNextLabel.SubItems[1] });
	}
	else
	{
		BeginInvoke(new SubItemFocusCallback(BeginEditSubItem), new object[] { rli.SubItems[iOldSubItemIndex + 1] });
	}
}

/// <summary>
/// Walks visible items after the given one and skips group items. A null argument returns null.
/// </summary>
ClvItem FindNextEditableItem(ClvItem theRootTaggedItem)
{
	if(theRootTaggedItem == null)
	{
		return null;
	}
	else
	{
		ClvItem result = theRootTaggedItem.NextVisibleItem;

		// skip group items
		while (IsGroupItem(result))
		{
			result = result.NextVisibleItem;
		}
		
		return result;
	}
}

// ------------------------------------------------------------------------------------------------------------

#region IDockableControl
public event ItemDragEventHandler ItemDrag
{
	add { itemDrag += value; }
	remove { itemDrag -= value; }
}
/// <summary>
/// Raises the pad's ItemDrag event. The Relay handlers below forward the list's drag events as
/// events of the pad itself.
/// </summary>
protected void OnItemDrag(ItemDragEventArgs e)
{
	if(itemDrag != null) itemDrag(this, e);
}
void RelayItemDrag(object sender, ItemDragEventArgs e)
{
	OnItemDrag(e);
}

void RelayDragDrop(object sender, DragEventArgs e)
{
	OnDragDrop(e);
}

void RelayDragEnter(object sender, DragEventArgs e)
{
	OnDragEnter(e);
}

void RelayDragOver(object sender, DragEventArgs e)
{
	AutoScrollDuringDrag();
	OnDragOver(e);
}

/// <summary>
/// When the cursor is within 62 of the list's bottom or top edge, the list scrolls one default item
/// height per drag-over event, and only while the scroll bar has room in that direction.
/// </summary>
void AutoScrollDuringDrag()
{
	Point p = itemList.PointToClient(Cursor.Position);
	if ( p.Y + 62f > itemList.Bottom )
	{
		if(itemList.VScrollBar.Visible && itemList.VScrollBar.Value < itemList.VScrollBar.Maximum)
		{
			itemList.VerticalScrollBarValue += itemList.DefaultItemHeight;
			itemList.Refresh();
		}
	}
	else if ( p.Y - 62f < itemList.Top )
	{
		if(itemList.VScrollBar.Visible && itemList.VScrollBar.Value > 0)
		{
			itemList.VerticalScrollBarValue -= itemList.DefaultItemHeight;
			itemList.Refresh();
		}
	}
}
#endregion

public void MoveItems(ClvItem[] draggedItems)
{
	PlaceItemsAtDropTarget(draggedItems);
	SelectItems(draggedItems);
}

/// <summary>
/// None means no valid drop spot, so nothing moves.
/// </summary>
void PlaceItemsAtDropTarget(ClvItem[] draggedItems)
{
	if ( draggedItems == null || draggedItems.Length == 0 ) return;

	// DndTristate controls whether insertion is before or parented
	ClvListView.DndState dndTristate = itemList.DndTristate;
	// DndTarget is null if drop is to empty space, or "bottom"
	ClvItem destination = itemList.DndTarget;
	
	if ( dndTristate == ClvListView.DndState.None ) return;

	itemList.BeginUpdate();
	switch( dndTristate )
	{
		case ClvListView.DndState.InsertAbove:
			// Each item is removed first and the destination's index is looked up again
			// afterwards, since the removal may shift it. Example: destination at 4; A goes in at
			// 4 and pushes the destination to 5, then B goes in at 5, giving A, B, destination.
			ClvItemCollection rilTarget = destination.ParentItem.Items;
			foreach(ClvItem li in draggedItems )
			{
				if(li.ParentItem != null)
					li.ParentItem.Items.Remove(li);
				int iInsertIndex = rilTarget.IndexOf(destination);
				rilTarget.Insert(iInsertIndex, li);
			}
			break;
		
		case ClvListView.DndState.InsertAsChild:
			// Children are inserted at 0, 1, 2 and so on, landing at the top of the destination's
			// children in dragged order.
			int iIndex = 0;
			foreach( ClvItem li in draggedItems )
			{
				if ( li.ParentItem != null ) li.ParentItem.Items.Remove(li);
				destination.Items.Insert(iIndex++, li);
			}

			break;
		
		case ClvListView.DndState.InsertBelow:
			// drag requested to be dropped to "bottom"
			if ( destination != null )
			{
				ClvItemCollection ril = destination.ParentItem.Items;
				ClvItem tempDestination = destination;
				foreach(ClvItem li in draggedItems )
				{
					if ( li.ParentItem != null ) li.ParentItem.Items.Remove(li);
					int iBelowIndex = ril.IndexOf(tempDestination) + 1;
					ril.Insert(iBelowIndex, li);
					tempDestination = li; // we insert lower down the list each time, so in the case of multiple selections, the order is preserved
				}
			}
			else
			{
				// With no destination the items are appended at the top level of the list.
				foreach(ClvItem li in draggedItems )
				{
					if ( li.ParentItem != null ) li.ParentItem.Items.Remove(li);
					itemList.Items.Add(li);
				}
			}
			break;
	}

	itemList.EndUpdate();
	
	ReLayoutItems();
}

/// <summary>
/// The drop happens only if ValidateDrop accepts it. The dragged items are selected again whatever
/// the outcome.
/// </summary>
public void DropEntities(
	System.Windows.Forms.IWin32Window	theOwnerWin32Window,
	Tordaza.BowTieXP.Data.Entity		theTargetEntity,
	Tordaza.BowTieXP.Data.IBowTieList	theTargetlist,
	DragInfo theDragInfo)
{
	ClvItem[] draggedItems = new ClvItem[0];
	if(theDragInfo.Tag != null) draggedItems = (ClvItem[])theDragInfo.Tag;

	DragDropEffects theDragEffect;
	string theValidationMsg;

	if(ValidateDrop(theTargetEntity, theTargetlist, theDragInfo, out theDragEffect, out theValidationMsg))
	{
		ClvItem[] childItems = (ClvItem[])theDragInfo.Tag;
		
		// don't remove the item from the place it came from if the user is intending a copy and not a move
		bool deleteFromScrapBook = ((theDragInfo.MouseButtons & MouseButtons.Right) == MouseButtons.Right) == false;
		
		List<ClipEntity> entities = new List<ClipEntity>();
		foreach ( ClvItem iItem in childItems )
		{
			entities.Add(GetSelectedClipEntity(iItem, deleteFromScrapBook));
		}

		List<string> outInvalidReferences = new List<string>();
				
		// A wait cursor is shown during the drop. Unresolved references are kept in
		// LastResolveErrors and shown only if ShowResolveErrorsAfterExternalDropout is set.
		Cursor saveCursor = Cursor.Current;
		Cursor.Current = Cursors.WaitCursor;
		DragDropLogic.ExecuteClipDrop(
			theOwnerWin32Window,
			theTargetEntity,
			theTargetlist,
			entities,
			AutoFixMissingLinks,
			AllowDuplicates,
			outInvalidReferences);

		Cursor.Current = saveCursor;

		LastResolveErrors = outInvalidReferences;
		
		if(outInvalidReferences.Count > 0)
		{
			if ( ShowResolveErrorsAfterExternalDropout ) ShowResolveErrors();
		}
	}

	SelectItems(draggedItems);
}

/// <summary>
/// Works like DropEntities but targets a timeline column's events, instantiating the clips directly
/// instead of going through DragDropLogic.
/// </summary>
public void DropOnTimeline(
	System.Windows.Forms.IWin32Window						theOwnerWin32window,
	Tordaza.BowTieXP.Data.Incidents.TimelineColumn     theTargetTimelineColumn,
	Tordaza.BowTieXP.Data.Incidents.TimelineActor		theTargetTimelineActor,
	DragInfo theDragInfo)
{
	ClvItem[] draggedItems = new ClvItem[0];
	if(theDragInfo.Tag != null) draggedItems = (ClvItem[])theDragInfo.Tag;
	
	DragDropEffects theDragEffect;
	string theValidationMsg;

	if(ValidateDrop(theTargetTimelineColumn, theTargetTimelineColumn.TimelineEvents, theDragInfo, out theDragEffect, out theValidationMsg))
	{
		ClvItem[] childItems = (ClvItem[])theDragInfo.Tag;
		
		// don't remove the item from the place it came from if the user is intending a copy and not a move
		bool deleteFromScrapBook = ((theDragInfo.MouseButtons & MouseButtons.Right) == MouseButtons.Right) == false;
		
		List<ClipEntity> entities = new List<ClipEntity>();
		foreach ( ClvItem iItem in childItems )
		{
			entities.Add(GetSelectedClipEntity(iItem, deleteFromScrapBook));
		}

		OrderedDictionary<ClipEntity, IBowTieList> clipTargets = new OrderedDictionary<ClipEntity, IBowTieList>();
		foreach ( ClipEntity clip in entities )
		{
			clipTargets.Add(clip, theTargetTimelineColumn.TimelineEvents);
		}

		List<string> outInvalidReferences = new List<string>();
		// The instantiated entities come back in input order. Each is cast to TimelineEvent, given
		// the target actor when one is supplied, and added to the column.
		OrderedDictionary<Entity, IBowTieList> instantiated = ClipEntity.InstantiateMultiple(clipTargets, AllowDuplicates, true, AutoFixMissingLinks, true, true, false, outInvalidReferences);
		for ( int i = 0; i < instantiated.OrderedKeys.Count; i++ )
		{
			TimelineEvent te = (TimelineEvent)instantiated.OrderedKeys[i];
			if ( theTargetTimelineActor != null ) te.TimelineActor = theTargetTimelineActor;
			theTargetTimelineColumn.TimelineEvents.Add(te);
		}

		LastResolveErrors = outInvalidReferences;

		if ( outInvalidReferences.Count > 0 )
		{
			if ( ShowResolveErrorsAfterExternalDropout ) ShowResolveErrors();
		}
	}
}
}

}
