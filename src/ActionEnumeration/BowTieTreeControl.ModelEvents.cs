#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using System.Collections.Generic;
#endregion

namespace ActionEnumeration
{
    //============================================================
    //			BowTieTreeControl
    //============================================================
    /// <summary>
    ///			This class is a user control which allows the 
    ///		user to edit SOOB's.  It is a Dockable Window type of UI
    /// </summary>
    //============================================================
    public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
    {
        #region Control Event handlers

        //============================================================
        //	OnCategoryMenuItemClick
        //============================================================
        /// <summary>
        /// Changes the category of the selected cell in the Soob Matrix
        /// </summary>
        //============================================================
        private void OnCategoryMenuItemClick(object sender, EventArgs e)
        {
            // Set before any check, so it is set even when no cell is targeted.
            contextMenuShown = true;
            if (contextItem != null)
            {
                ToolStripItem tsSender = (ToolStripItem) sender;
                // Only context items tagged with exactly a SubItemCell are handled. Any other tag,
                // or none, ignores the click.
                if (contextItem.Tag != null &&
                    contextItem.Tag.GetType().Equals(typeof (SubItemCell)))
                {
                    // The clicked menu item's Tag must be a SoobCategory, or this cast throws.
                    SoobCategory sc = (SoobCategory) tsSender.Tag;
                    SubItemCell tsciSender = (SubItemCell) contextItem.Tag;
                    SetCellCategory(sc, tsciSender);
                }
            }
        } //======== OnCategoryMenuItemClick

        #endregion Control Event handlers

        #region Methods

        private void SetCellCategory(SoobCategory soobCategoryNew, SubItemCell
                                                                       tsiCategory)
        {
            SoobValue sv = tsiCategory.SelectedValue;
            // Choosing the null category means "clear the cell". Any other category creates or
            // updates the value.
            if (!soobCategoryNew.IsNullValue)
            {
                if (sv == null)
                {
                    string s = Matrix.OwningBowTieCaseFile.GetTypeDescription(typeof (SoobValue));
                    CommandManager.Inst.BeginTransaction(Properties.Resources.Statusbar_Add + s);
                    // The new value is fully filled in (column operation as X, row entity as Y,
                    // category) and EndEdit has run before it is added to SoobValues. The add is
                    // what makes OnEntityAdded apply it to the cell and select it.
                    sv = new SoobValue(matrix.OwningBowTieCaseFile);
                    sv.BeginEdit();
                    sv.X = tsiCategory.ColumnOperation;
                    sv.Y = tsiCategory.RowEntity;
                    sv.Category = soobCategoryNew;
                    sv.EndEdit();
                    matrix.SoobValues.Add(sv);
                    CommandManager.Inst.EndTransaction();
                }
                else
                {
                    // Picking the category the cell already has makes no edit, so no change events
                    // fire and the tree is not rebuilt.
                    if (sv.Category != soobCategoryNew)
                    {
                        sv.BeginEdit();
                        sv.Category = soobCategoryNew;
                        sv.EndEdit();
                    }
                }
            }
            else
            {
                // Clearing a cell that has no stored value does nothing.
                if (sv != null)
                {
                    // Starts as OK so a value with no description and no document links is deleted
                    // without a prompt. Only a value carrying extra data asks first.
                    DialogResult dr = DialogResult.OK;
                    bool bHasDescription = sv.Description.Length > 0;
                    bool bHasDocLinks = sv.DocumentLinks.Count > 0;
                    if (bHasDescription || bHasDocLinks)
                    {
                        Matrix.OwningBowTieCaseFile.
                                                        GetTypeDescriptionObject(typeof (DocumentLink));

                        Matrix.OwningBowTieCaseFile.
                                                        GetTypeDescriptionObject(typeof (SoobValue));

                        string sMessage;
                        // One message for each mix of description and links. Both present falls to
                        // the last branch.
                        if (bHasDescription && !bHasDocLinks)
                        {
                            sMessage = matrix.OwningBowTieCaseFile.ToTerm(
                                LocalizedStrings.SoobMatrixValuesEditor_DeleteTheSelectedValueAndTheDescription);
                        }
                        else if (!bHasDescription & bHasDocLinks)
                        {
                            sMessage = matrix.OwningBowTieCaseFile.ToTerm(
                                LocalizedStrings.SoobMatrixValuesEditor_DeleteTheSelectedValueAndTheLinkedDocumentLinks);
                        }
                        else
                        {
                            sMessage = matrix.OwningBowTieCaseFile.ToTerm(
                                LocalizedStrings.SoobMatrixValuesEditor_DeleteTheSelectedValueTheDescriptionAndTheLinkedDocumentLinks);
                        }
                        dr = MessageBox.Show(sMessage,
                                             LocalizedStrings.SoobMatrixValuesEditor_ConfirmDelete,
                                             MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    }

                    // Cancel on the prompt leaves the value, its description and its links
                    // unchanged.
                    if (dr == DialogResult.OK)
                    {
                        DeleteValue(sv);
                    }
                }
            }
        }

        //=============================================================

        private void DeleteValue(SoobValue sv)
        {
            string sSoobVal = Matrix.OwningBowTieCaseFile.
                                  GetTypeDescription(typeof (SoobValue));
            // The link removals, the field reset and the removal from the matrix form one
            // transaction, begun here and ended after SoobValues.Remove.
            CommandManager.Inst.BeginTransaction(string.Format(LocalizedStrings.SoobMatrixValuesEditor_Delete0,
                                                               sSoobVal));
            // Walk a clone of the link list, because each Remove changes sv.DocumentLinks and
            // would disturb a loop over that same list.
            foreach (DocumentLink dl in (EntityList<DocumentLink>) sv.DocumentLinks.Clone())
            {
                sv.DocumentLinks.Remove(dl);
            }
            // The value is emptied before it leaves SoobValues, so it holds the null category, no
            // description and no links at the point it is removed.
            sv.BeginEdit();
            sv.Category = sv.OwningBowTieCaseFile.SoobCategoryNullValue;
            sv.Description = "";
            sv.EndEdit();
            matrix.SoobValues.Remove(sv);
            CommandManager.Inst.EndTransaction();
        }

        //============================================================
        //	AttachEvents
        //============================================================
        /// <summary>
        /// Add all event handlers of the matrix and its case file.  These
        ///	handlers must be unhooked using 
        ///	<see cref="DetachEvents"/>
        /// </summary>
        //============================================================
        private void AttachEvents()
        {
            // Every handler added here must have a matching removal in DetachEvents against the
            // same matrix and case file. Otherwise this control keeps receiving their events.
            if (matrix != null)
            {
                matrix.Deleted += OnMatrixDeleted;
                matrix.OwningBowTieCaseFile.EntityAdded += OnEntityAdded;
                matrix.OwningBowTieCaseFile.EntityDeleted += OnEntityDeleted;
                matrix.OwningBowTieCaseFile.EntityPropertiesChanged += OnEntityPropertiesChanged;
                matrix.OwningBowTieCaseFile.TypeOrPropertyDescriptionChanged +=
                    OnTypeDescriptionChanged;
                matrix.OwningBowTieCaseFile.CollectionReordered += OnCollectionReordered;
                matrix.OperationsX.ItemRemoved += OnOperationsXRemoved;
                matrix.OperationsY.ItemRemoved += OnOperationsYRemoved;
                matrix.OperationsX.ItemAdded += OnOperationsXAdded;
                matrix.OperationsY.ItemAdded += OnOperationsYAdded;
                // Only categories existing now are hooked here. Categories added later are hooked
                // in OnCategoryChildAdded and unhooked in OnCategoryChildDeleted.
                foreach (SoobCategory soobCategory in
                    matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories)
                {
                    soobCategory.PropertiesChanged += OnCategoryPropertiesChanged;
                }
                matrix.OwningBowTieCaseFile.SoobCategories.ChildAdded += OnCategoryChildAdded;
                matrix.OwningBowTieCaseFile.SoobCategories.ChildDeleted += OnCategoryChildDeleted;
                matrix.OwningBowTieCaseFile.SoobCategories.CollectionReordered += OnCategoriesReordered;
            }
        } //======== AttachEvents

        //============================================================
        //	DetachEvents
        //============================================================
        /// <summary>
        /// Remove all event handlers added by 
        /// <see cref="AttachEvents"/>
        /// </summary>
        //============================================================
        private void DetachEvents()
        {
            // When matrix is null nothing is unhooked, so this must run while matrix still refers
            // to the object AttachEvents hooked.
            if (matrix != null)
            {
                matrix.Deleted -= OnMatrixDeleted;
                matrix.OwningBowTieCaseFile.EntityAdded -= OnEntityAdded;
                matrix.OwningBowTieCaseFile.EntityDeleted -= OnEntityDeleted;
                matrix.OwningBowTieCaseFile.EntityPropertiesChanged -= OnEntityPropertiesChanged;
                matrix.OwningBowTieCaseFile.TypeOrPropertyDescriptionChanged -=
                    OnTypeDescriptionChanged;
                matrix.OwningBowTieCaseFile.CollectionReordered -= OnCollectionReordered;
                matrix.OperationsX.ItemRemoved -= OnOperationsXRemoved;
                matrix.OperationsY.ItemRemoved -= OnOperationsYRemoved;
                matrix.OperationsX.ItemAdded -= OnOperationsXAdded;
                matrix.OperationsY.ItemAdded -= OnOperationsYAdded;
                // Deleted categories were already unhooked in OnCategoryChildDeleted, so only the
                // current ones remain to unhook here.
                foreach (SoobCategory soobCategory in
                    matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories)
                {
                    soobCategory.PropertiesChanged -= OnCategoryPropertiesChanged;
                }
                matrix.OwningBowTieCaseFile.SoobCategories.ChildAdded -= OnCategoryChildAdded;
                matrix.OwningBowTieCaseFile.SoobCategories.ChildDeleted -= OnCategoryChildDeleted;
                matrix.OwningBowTieCaseFile.SoobCategories.CollectionReordered -=
                    OnCategoriesReordered;
            }
        } //======== DetachEvents

        //============================================================
        //	IsTrackedType
        //============================================================
        /// <summary>
        /// check if the types are containing soob visual element
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        //============================================================
        private bool IsTrackedType(Type type)
        {
            // Matching is by exact runtime type, so subclasses of these types are not tracked.
            // SoobValue, OperationType and OperationContainer are not in the list, so the handlers
            // treat them in their own branches.
            Type[] types =
                {
                    typeof (BowTieGroup),
                    typeof (Hazard),
                    typeof (Consequence), typeof (Threat), typeof (BowTieControl),
                    typeof (EscalationFactor), typeof (Operation), typeof (OperationalRiskFactor)
                };
            return Array.IndexOf(types, type) >= 0;
        }

        private void OnOperationsYAdded(object sender, CollectionModifiedEventArgs e)
        {
            RebuildTree2();
        }

        private void OnOperationsYRemoved(object sender,
                                          CollectionModifiedEventArgs e)
        {
            RebuildTree2();
        }

        private void OnOperationsXAdded(object sender, CollectionModifiedEventArgs e)
        {
            RebuildTree2();
        }

        private void OnOperationsXRemoved(object sender, CollectionModifiedEventArgs e)
        {
            RebuildTree2();
        }

        /// <summary>
        /// Must determine where the change is.  The operation can be added to a 
        /// Threat, OperationContainer, Operation, or consequence
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEntityAdded(object sender, EntityAddedEventArgs e)
        {
            // don't bother with matrix stuff until safe
            if (IsTrackedType(e.AddedEntity.GetType()))
            {
                // realized that when a UI operation occurs that we recieve events
                // for objects unitialzed or in the process of being deleted etc.
                // so the fake out "AddedItem" is going to be some partially 
                // initialized or deleted object.  In that case it has no parent.
                if (e.AddedEntity.Parent == null)
                    return;

                // at this moment "un-added" but "to be added" link list
                // records can not be handled by the UI.  So they are ignored
                // until that data transaction "concludes".
                if (e.Collection != null && Entity.IsLinkCollection(e.Collection) &&
                    e.Collection.Owner == null)
                    return;

                // first if its a hazard than we know we can solve the
                // problem rows.  If its an operation that goes to the
                // operations collection, we know about it and can solve
                // the column problem.  If its an OperationalRiskFactor that
                // was added check if the current matrix uses, and if so, 
                // update the matrix.  If however, its another type of
                // adding it isn't important.
                // NOTE: This needs to be careful as many more objects get added
                // that don't need UI updating
                if (e.AddedEntity.GetType().Equals(typeof (Hazard)))
                {
                    // A new hazard can add rows, so the matrix is committed.
                    CommitMatrix();
                }
                else if (e.AddedEntity.GetType() == typeof (Operation) &&
                         e.Collection == matrix.OwningBowTieCaseFile.OperationContainer.Operations)
                {
                }
                else if (e.AddedEntity.GetType() == typeof (Operation) &&
                         e.Collection.Owner != matrix)
                {
                    Operation operation = (Operation) e.AddedEntity;
                    // The operation lists are recomputed first so the new operation is checked
                    // against current rows and columns. The tree is rebuilt only if the operation
                    // appears there.
                    DetermineOperationLists();
                    if (operationIndices.ContainsKey(operation) ||
                        operations.Contains(operation))
                    {
                        RebuildTree2();
                    }
                }
                else if (e.AddedEntity.GetType() == typeof (OperationalRiskFactor))
                {
                    OperationalRiskFactor orf = (OperationalRiskFactor) e.AddedEntity;
                    // The risk factor lists are recomputed before checking, and the tree is
                    // rebuilt only if this matrix uses the new factor.
                    DetermineRiskFactorLists();
                    if (riskFactors.Contains(orf))
                    {
                        RebuildTree2();
                    }
                }
            } // if potential for soob
            else
                // change of soob amtrix ui elements
                if (e.AddedEntity.GetType() == typeof (SoobValue) &&
                    e.Collection.Owner == matrix)
            {
                // SoobValue is not a tracked type, so it reaches this branch. Only values owned by
                // this matrix are applied to their cell and then selected.
                ApplySoobValue((SoobValue) e.AddedEntity);
                OnEntitySelected(e.AddedEntity);
            }
        } //======== OnEntityAdded

        //============================================================
        //	OnEntityDeleted
        //============================================================
        /// <summary>
        /// This event is the most complex to handle because to delete any BowTie Entity
        /// means the whole UI needs to be updated to make sure all links are to some object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnEntityDeleted(object sender, EntityDeletedEventArgs e)
        {
            // if it is not an operation and contains soob visual elements..
            if (e.DeletedEntity.GetType() != typeof (Operation) &&
                IsTrackedType(e.DeletedEntity.GetType()))
            {
                // if its a row component delete the row...
                if (entityItems.ContainsKey(e.DeletedEntity))
                {
                    // The row node is removed before the rebuild, and only for entities that
                    // currently have a row.
                    RemoveEntityNode(e.DeletedEntity);
                    RebuildTree2();
                }
            }
            else if (e.DeletedEntity.GetType() == typeof (Operation) &&
                     e.Collection.Owner.GetType() == typeof (Hazard))
            {
                // Removing an operation from a shown hazard can leave hazards with no involvement,
                // and those are dropped before rebuilding.
                if (hazards.Contains((Hazard) e.Collection.Owner))
                {
                    RemoveUninvolvedHazards();
                    RebuildTree2();
                }
            }
            else if (e.DeletedEntity.GetType() == typeof (Operation) &&
                     (e.Collection.Owner.GetType() == typeof (Threat) ||
                      e.Collection.Owner.GetType() == typeof (Consequence)))
            {
                if (e.Collection.Owner.GetType() == typeof (Consequence) ||
                    e.Collection.Owner.GetType() == typeof (Threat))
                {
                    // The threat or consequence is removed, and its parent too when that leaves
                    // the parent empty.
                    RemoveEntityAndEmptyParent(e.Collection.Owner);
                    RebuildTree2();
                }
            }
            else if (e.DeletedEntity.GetType() == typeof (Operation) &&
                     (e.Collection.Owner.GetType() == typeof (Operation) ||
                      e.Collection.Owner.GetType() == typeof (OperationContainer)))
            {
                // The deleted operation matters if it is a row entity or a column operation.
                bool bContains = entityItems.ContainsKey(e.DeletedEntity) ||
                                 operationIndices.ContainsKey((Operation) e.DeletedEntity);
                if (bContains)
                {
                    RebuildTree2();
                }
            }
            else if (e.DeletedEntity.GetType() == typeof (SoobValue) &&
                     e.Collection.Owner == matrix)
            {
                SoobValue sv = (SoobValue) e.DeletedEntity;
                // Cells are reset only when the deleted value has a cell in the current view.
                ClvSubItem subItem = FindCell(sv.X, sv.Y);
                if (subItem != null)
                {
                    ResetLinkedItems(sv.X, sv.Y);
                }
            }
        } //======== OnEntityDeleted

        //============================================================
        //	OnEntityPropertiesChanged
        //============================================================
        /// <summary>
        /// Monitors property changes of the shown entities, the matrix,
        /// its values and the operation types and updates the tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnEntityPropertiesChanged(object sender, EventArgs e)
        {
            if (IsTrackedType(sender.GetType()))
            {
                // A tracked entity counts if it has a row. An Operation also counts if it is one
                // of the matrix columns.
                if (entityItems.ContainsKey((Entity) sender) ||
                    (matrix != null && sender.GetType() == typeof (Operation) &&
                     matrix.OperationsX.Contains((Operation) sender)))
                {
                    RebuildTree2();
                }
            }
            else if (sender == matrix)
            {
                RebuildTree2();
            }
            else if (sender.GetType() == typeof (SoobValue) &&
                     ((SoobValue) sender).Parent == matrix)
            {
                // While suspended, the per-cell update is skipped in favour of a full rebuild.
                if (!isSuspended)
                {
                    ApplySoobValue((SoobValue) sender);
                }
                else
                    RebuildTree2();
            }
            else if (sender.GetType() == typeof (OperationType))
            {
                // A changed operation type causes a rebuild only if some column operation uses it.
                // The first match is enough.
                foreach (Operation op in matrix.OperationsX)
                {
                    if (op.Type == sender)
                    {
                        RebuildTree2();
                        break; // got one... no need to go through them all
                    }
                }
            }
        } //======== OnEntityPropertiesChanged

        //============================================================
        //	OnCategoryPropertiesChanged
        //============================================================
        /// <summary>
        /// Update the value list, the category menu and the tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnCategoryPropertiesChanged(object sender, EventArgs e)
        {
            RefreshValueComboBox();
            // also update the links
            RebuildCategoryMenu();
            RebuildTree2();
        } //======== OnCategoryPropertiesChanged

        /// <summary>
        /// Updates the links DDL and the list view values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCategoryChildAdded(object sender, ChildAddedEventArgs e)
        {
            // add an event handler to get property changed events
            SoobCategory soobCategory = (SoobCategory) e.AddedEntity;
            // Categories added after AttachEvents get their handler here, so their property
            // changes also refresh the list, menu and tree.
            soobCategory.PropertiesChanged += OnCategoryPropertiesChanged;

            RefreshValueComboBox();
            // also update the links
            RebuildCategoryMenu();
            RebuildTree2();
        } //======== OnCategoryChildAdded

        //============================================================
        //	OnCategoryChildDeleted
        //============================================================
        /// <summary>
        /// Update the list view size, and the links DDL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnCategoryChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            // remove the event handler
            SoobCategory soobCategory = (SoobCategory) e.DeletedEntity;
            // The handler is removed here because DetachEvents only unhooks categories still in
            // the collection.
            soobCategory.PropertiesChanged -= OnCategoryPropertiesChanged;

            RefreshValueComboBox();
            // also update the links
            RebuildCategoryMenu();
            RebuildTree2();
        } //======== OnCategoryChildDeleted

        //============================================================
        //	OnCategoriesReordered
        //============================================================
        /// <summary>
        /// Update the Links DDL and the scale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnCategoriesReordered(object sender, CollectionReorderedEventArgs e)
        {
            // A reorder refreshes only the value list and the category menu. The tree is not
            // rebuilt.
            RefreshValueComboBox();
            // also update the links
            RebuildCategoryMenu();
        } //======== OnCategoriesReordered

        //============================================================
        //	OnMatrixDeleted
        //============================================================
        private void OnMatrixDeleted(object sender, EventArgs e)
        {
            // Note: sender is still valid but an
            // Entity is about to be deleted for some reason
            // getting rid of it in all vestiges
            Matrix = null;
            // Passes the now-null Matrix.
            OnMatrixValueChanged(Matrix);
        } //======== OnMatrixDeleted

        //============================================================
        //	OnTypeDescriptionChanged
        //============================================================
        /// <summary>
        /// Incase a type or property description is changed so that the
        /// description can be used with a new definition
        /// (example, "Add {Threat}..."
        /// the tree is rebuilt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnTypeDescriptionChanged(object sender, EventArgs e)
        {
            RebuildTree2();
        } //======== OnTypeDescriptionChanged

        //============================================================
        //	OnCollectionReordered
        //============================================================
        /// <summary>
        /// Update the control if the event isn't ment to be ignored
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //============================================================
        private void OnCollectionReordered(object sender, CollectionReorderedEventArgs e)
        {
            // Nothing to update without a matrix. Collections with no owner are ignored as well.
            if (matrix == null)
                return;
            if (e.Collection.Owner == null)
                return;

            // Only reorders of collections holding tracked types can change rows or columns.
            if (IsTrackedType(e.Collection.ItemType))
            {
                // so we know we need to update the matrix if the
                // items are hazard, threat, consequence, or, ....
                if (e.Collection.Owner is Operation ||
                    e.Collection == matrix.OwningBowTieCaseFile.OperationContainer.Operations)
                {
                    // these matter in specific cases
                    if (e.Collection.Owner is Operation)
                    {
                        Operation o = e.Collection.Owner as Operation;
                        // could be a row or column
                        if (operationIndices.ContainsKey(o))
                        {
                            // Returning here avoids a second rebuild from the row check below.
                            RebuildTree2();
                            return;
                        }
                    }
                    else if (e.Collection == matrix.OwningBowTieCaseFile.OperationContainer.Operations)
                    {
                        // No return here, so the row check below can rebuild the tree again.
                        RebuildTree2();
                    }
                }

                // always possible that it is a row value
                if (entityItems.ContainsKey(e.Collection.Owner))
                    RebuildTree2();
            }
        } //======== OnCollectionReordered
        #endregion Methods
    }
    //======== BowTieTreeControl
}
//======================= END PRIVATE METHODS ============================
