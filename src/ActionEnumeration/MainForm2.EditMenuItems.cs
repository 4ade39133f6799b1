/*
 * Sets the Edit menu's captions from an EntitySelectionContext so each command names the type it
 * will act on. It also sets the visibility of the menu's separators and empties the go-to-related
 * submenu. Each Update method first restores its item's default caption. For the delete,
 * change-order and pop-up edit items it stops there when the item is disabled, so their Enabled
 * state must be set before these methods run. Type names come from the selected entity, or from
 * the owning case file's description of a collection's item type, singular for one item and plural
 * for several.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration;

public sealed partial class MainForm2 : Form
{
    /// <summary>
    /// Returns true at once for every selection kind outside the eight listed. For those eight it
    /// returns true when the selection holds question answers, or when any selected entity lies
    /// outside the case file tree and is not a ContainerEntity.
    /// </summary>
    private static bool IsSelectionEditable(SelectionKind selectionKind, EntitySelectionContext selectionContext)
    {
        switch (selectionKind)
        {
            case SelectionKind.First:
            case SelectionKind.Second:
            case SelectionKind.Third:
            case SelectionKind.Fourth:
            case SelectionKind.Fifth:
            case SelectionKind.Seventh:
            case SelectionKind.Fourteenth:
            case SelectionKind.Fifteenth:
                break;
            default:
                return true;
        }

        if (selectionContext.ContainsQuestionAnswers())
        {
            return true;
        }

        // A single CaseFileContainer selected as the First kind skips the scan and falls through
        // to false: First plus one CaseFileContainer with no question answers gives false.
        if (!selectionContext.IsSingleSelection || 
            (selectionContext.SelectedEntity.Entity is not CaseFileContainer ||
             selectionKind != SelectionKind.First))
        {
            foreach (var selectedEntity in selectionContext.SelectedEntities)
            {
                // One entity outside the tree that is not a container is enough; if every entity
                // is in the tree or is a container, the result is false.
                if (!selectedEntity.Entity.IsPartOfCaseFileTree && !(selectedEntity.Entity is ContainerEntity))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Recomputes separator visibility for the Edit menu's dropdown collection.
    /// </summary>
    private void RefreshEditMenuSeparators()
    {
        UpdateSeparators(editMenu.DropDownItems);
    }

    /// <summary>
    /// Each separator's Tag caches the visibility this method last applied. A null Tag is seeded
    /// from Available (Visible reads false while the menu is closed).
    /// </summary>
    private void UpdateSeparators(IEnumerable items)
    {
        // allItems holds every separator ControlTools yields from the collection; visibleItems
        // holds those from the recursive enumeration with the flag true, and being in that set
        // hides a separator.
        var allItems = ControlTools.EnumerateSeparators(items).ToArray();
        var visibleItems = ControlTools.EnumerateSeparatorsRecursive(items, true).ToArray();

        foreach (var allItem in allItems)
        {
            // A separator found in both arrays gets newVisible false, and one found only in
            // allItems gets true.
            var newVisible = !visibleItems.Contains(allItem);
            if (allItem.Tag == null)
            {
                allItem.Tag = allItem.Available;
            }

            // The cast needs Tag to hold a bool, so any other non-null value placed in a
            // separator's Tag would throw here.
            var oldVisible = (bool)allItem.Tag;

            // Only separators whose computed visibility no longer matches the cached Tag are
            // rewritten, and the cache is updated with them.
            if (newVisible != oldVisible)
            {
                allItem.Visible = newVisible;
                allItem.Tag = newVisible;
            }
        }
    }

    /// <summary>
    /// Reports whether AdvancedDiagramFilter treats the entity's runtime type as filterable, and
    /// returns false for a null entity instead of calling GetType on it.
    /// </summary>
    private static bool HasCollectionType(Entity entity)
    {
        if (entity == null)
        {
            return false;
        }

        var result = AdvancedDiagramFilter.IsFilterableType(entity.GetType());

        return result;
    }

    private void UpdateChangeOrderItem(SelectionKind selectionKind, EntitySelectionContext selectionContext)
    {
        // The default caption is written before the Enabled check, so a disabled item does not
        // keep a typed caption from an earlier selection.
        changeOrderItem.Text = ReportListViewIds.FormMain_xmiEditChangeOrder_DefaultText;

        if (!changeOrderItem.Enabled)
        {
            return;
        }

        // An empty string means no reorderable collection was found; only a non-empty description
        // switches to the typed caption.
        var sTypeReordering = "";

        // A single selection needs a non-null collection that Entity.CanReorder accepts; the
        // description comes from the case file that owns the collection, using the collection's
        // item type.
        if (selectionContext.IsSingleSelection && selectionContext.SelectedEntity.EntityCollection != null && Entity.CanReorder(selectionContext.SelectedEntity.EntityCollection))
        {
            sTypeReordering = selectionContext.SelectedEntity.EntityCollection.Owner.OwningBowTieCaseFile.GetTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
        }
        else if (selectionContext.AreAllFromSameCollection && Entity.CanReorder(selectionContext.SelectedEntity.EntityCollection))
        {
            // Several selections qualify when all come from the same collection, so
            // SelectedEntity's collection stands for the whole group.
            sTypeReordering = selectionContext.SelectedEntity.EntityCollection.Owner.OwningBowTieCaseFile.GetTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
        }

        if (sTypeReordering != "")
        {
            changeOrderItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditChangeOrder_TypedText, sTypeReordering);
        }
    }

    private void UpdateDeleteItem(SelectionKind selectionKind, EntitySelectionContext selectionContext)
    {
        // Resetting first means a disabled or empty selection shows the plain Delete caption.
        deleteItem.Text = ReportListViewIds.FormMain_EditDelete_Delete;

        if (!deleteItem.Enabled)
        {
        }
        else
        {
            // With nothing selected the default Delete caption stays, and SelectedEntity is not
            // read.
            if (selectionContext.IsEmptySelection)
            {
                return;
            }

            // For several items this one entity's type describes the whole group, which holds
            // because the multi-selection branches below require AreOfSameType.
            var entity = selectionContext.SelectedEntity.Entity;

            if (selectionContext.IsSingleSelection)
            {
                var sType = entity.GetTypeDescription();

                // A link is removed rather than deleted, so it gets the Remove caption with the
                // singular type.
                if (selectionContext.SelectedEntity.IsLink)
                {
                    deleteItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditDelete_Remove0Link, sType);
                }
                else
                {
                    deleteItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditDelete_Delete0, sType);
                }
            }
            else if (selectionContext.IsMultipleSelection && selectionContext.AreOfSameType && selectionContext.AreAllLinks)
            {
                // Several links of one type use the plural Remove format but still pass the
                // singular type description.
                var sType = entity.GetTypeDescription();
                deleteItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditDelete_Remove0LinkPlural, sType);
            }
            else if (selectionContext.IsMultipleSelection && selectionContext.AreOfSameType && selectionContext.AreAllNotLinks)
            {
                // Several non-link items of one type reuse the singular Delete format with the
                // plural type description; mixed types, or a mix of links and non-links, keep the
                // default caption.
                var sType = entity.GetPluralTypeDescription();
                deleteItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditDelete_Delete0, sType);
            }
        }
    }

    private void UpdateEditItems(SelectionKind selectionKind, EntitySelectionContext selectionContext)
    {
        // With readonly items only the pop-up caption changes, to a view caption; editInPlaceItem
        // keeps whatever caption it already had.
        if (!selectionContext.ContainsReadonlyItems())
        {
            editInPlaceItem.Text = ReportListViewIds.FormMain_xmiEditEditInPlace_Edit;
            editInPopUpItem.Text = ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_Edit;
        }
        else
        {
            editInPopUpItem.Text = ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_ViewSingleItem;
        }

        if (!editInPopUpItem.Enabled)
        {
            return;
        }

        // The editable list depends on the EditLinkedEntities option, and its count picks the
        // singular or plural caption.
        var GetValidListForEditingData = selectionContext.GetValidListForEditing(FeatureFlags.Options.EditLinkedEntities);

        // An empty list leaves the generic captions set above.
        if (GetValidListForEditingData.Count == 0)
        {
            return;
        }
        
        if (!selectionContext.ContainsReadonlyItems())
        {
            // Exactly one item names its type in both captions; with more, only the pop-up caption
            // gets the first item's plural type, and in-place editing stays generic.
            if (GetValidListForEditingData.Count == 1)
            {
                editInPlaceItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditEditInPlace_EditItem, GetValidListForEditingData[0].GetTypeDescription());
                editInPopUpItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_EditItem, GetValidListForEditingData[0].GetTypeDescription());
            }
            else if (GetValidListForEditingData.Count > 1)
            {
                editInPopUpItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_EditItem, GetValidListForEditingData[0].GetPluralTypeDescription());
            }
        }
        else
        {
            // With readonly items the in-place caption is not touched, and the pop-up caption
            // becomes View with the singular or plural type.
            if (GetValidListForEditingData.Count == 1)
            {
                editInPopUpItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_ViewItem, GetValidListForEditingData[0].GetTypeDescription());
            }
            else if (GetValidListForEditingData.Count > 1)
            {
                editInPopUpItem.Text = string.Format(ReportListViewIds.FormMain_xmiEditEditInPopUpEditor_ViewItem, GetValidListForEditingData[0].GetPluralTypeDescription());
            }
        }
    }

    /// <summary>
    /// The caption's format gets the count of liEntities and the selected entity's plural type, so
    /// three entities put 3 in the first slot.
    /// </summary>
    private void UpdateEditAllItem(List<Entity> liEntities, EntitySelectionContext selectionContext)
    {
        var readOnly = false;

        if (!readOnly)
        {
            // One readonly entity is enough to switch the whole caption to the View wording; the
            // loop stops at the first one.
            foreach (var entity in liEntities)
            {
                if (entity.IsReadOnly)
                {
                    readOnly = true;
                    break;
                }
            }
        }

        var menuEntry = ReportListViewIds.FormMain_EditAll01InGroup;
        if (readOnly)
        {
            menuEntry = ReportListViewIds.FormMain_ViewAll01InGroup;
        }

        // Needs a non-null SelectedEntity; an empty liEntities still formats a count of 0 with the
        // Edit wording.
        editAllInGroupItem.Text = string.Format(menuEntry, liEntities.Count, selectionContext.SelectedEntity.Entity.GetPluralTypeDescription());
    }

    private void UpdateNewItem(SelectionKind selectionKind, EntitySelectionContext selectionContext)
    {
        // The New caption is reset first and refined only for a single selection of the Second or
        // First kind.
        newItem.Text = ReportListViewIds.FormMain_EditNew_New;

        if (selectionContext.IsSingleSelection)
        {
            var entity = selectionContext.SelectedEntity.Entity;

            if (selectionKind == SelectionKind.Second)
            {
                // When the collection holds links the command assigns existing items, so the
                // caption uses the plural type; otherwise it creates one item named by the
                // singular type.
                if (Entity.IsLinkCollection(selectionContext.SelectedEntity.EntityCollection))
                {
                    var sAssignedItemText = entity.OwningBowTieCaseFile.GetPluralTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
                    newItem.Text = string.Format(ReportListViewIds.FormMain_AssignLinked0, sAssignedItemText);
                }
                else
                {
                    var sTypeCreating = entity.OwningBowTieCaseFile.GetTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
                    var sNew = string.Format(ReportListViewIds.FormMain_XmiEditNew_New0, sTypeCreating);
                    newItem.Text = sNew;
                }
            }
            else if (selectionKind == SelectionKind.First)
            {
                // The First kind checks for a link collection in the same way, and also needs a
                // non-null collection before building a New caption; a null collection keeps the
                // default.
                if (Entity.IsLinkCollection(selectionContext.SelectedEntity.EntityCollection))
                {
                    var sAssignedItemText = entity.OwningBowTieCaseFile.GetPluralTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
                    newItem.Text = string.Format(ReportListViewIds.FormMain_AssignLinked0, sAssignedItemText);
                }
                else if (selectionContext.SelectedEntity.EntityCollection != null &&
                    Entity.IsLinkCollection(selectionContext.SelectedEntity.EntityCollection))
                {
                    var sAssignedItemText = entity.OwningBowTieCaseFile.GetPluralTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
                    newItem.Text = ReportListViewIds.FormMain_EditNew_AssignLinks;
                    newItem.Text = string.Format(ReportListViewIds.FormMain_AssignLinked0, sAssignedItemText);
                }
                else if (selectionContext.SelectedEntity.EntityCollection != null)
                {
                    var sTypeCreating = entity.OwningBowTieCaseFile.GetTypeDescription(selectionContext.SelectedEntity.EntityCollection.ItemType);
                    var sNew = string.Format(ReportListViewIds.FormMain_XmiEditNew_New0, sTypeCreating);
                    newItem.Text = sNew;
                }
            }
        }
    }

    /// <summary>
    /// Returns the go-to-related item to an empty state: base caption plus a resource string, with
    /// no target and no Click handler on the item or its former children, and no children.
    /// </summary>
    private void RebuildGoToRelatedMenu()
    {
        goToRelatedItem.Text = ReportListViewIds.FormMain_GoToRelated + StringTable.GetResourceString(9720);

        // A non-null Tag marks a target from an earlier rebuild; detaching the handler with it
        // stops handlers from piling up across rebuilds.
        if (goToRelatedItem.Tag != null)
        {
            goToRelatedItem.Tag = null; // reset the related target
            goToRelatedItem.Click -= _GotoRelated_OnClick; // remove old handler
        }

        foreach (var menuItem in goToRelatedItem.DropDownItems)
        {
            // Only ToolStripMenuItem children are reset here; other item types are simply removed
            // by Clear.
            if (menuItem is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)menuItem).Tag = null; // reset the related sub menu target
                ((ToolStripMenuItem)menuItem).Click -= _GotoRelated_OnClick; // remove old handler
            }
        }

        // Clear runs after the handlers are detached, because the removed items can no longer be
        // reached through the menu afterwards.
        goToRelatedItem.DropDownItems.Clear();
    }
}
