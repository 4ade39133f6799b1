/*
 * Searches, navigates and edits the bow-tie tree list view hosted by this control. Filter text and
 * the operation combo box are turned into activeFilter. RebuildItems then walks the tree from
 * hoverItem, putting every visited item into removedItems and every full match into addedItems.
 * Next/previous navigation and the button states compare positions in removedItems, so they depend
 * on the most recent walk. Toolbar toggles, cell resets, dialogs and the Excel export share matrix
 * and the list view with the rest of the class.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using Tordaza.BowTieXP.Data.UI;
    using Tordaza.Windows.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
    {
        /// <summary>
        /// Clears the stored value of the source/target cell and redraws it. For an operation pair
        /// it also clears the mirrored target/source cell, so both directions show the empty state.
        /// Nothing happens if either entity is null or no cell is found.
        /// </summary>
        private void ResetLinkedItems(
            Entity source,
            Entity target)
        {
            if (source != null && target != null)
            {
                if (IsOperationPair(source, target))
                {
                    ClvSubItem reverseSubItem = FindCell(
                        target, source);
                    if (reverseSubItem != null)
                    {
                        // The exact type comparison means a tag of a subclass of SubItemCell keeps
                        // its value, but the cell is still redrawn below.
                        if (reverseSubItem.Tag != null &&
                            reverseSubItem.Tag.GetType() == typeof(SubItemCell))
                        {
                            SubItemCell valueTag =
                                (SubItemCell)reverseSubItem.Tag;
                            valueTag.SelectedValue = null;
                        }
                        RefreshItemDisplay(reverseSubItem);
                    }
                }
                ClvSubItem subItem = FindCell(
                    source, target);
                if (subItem != null)
                {
                    if (subItem.Tag != null &&
                        subItem.Tag.GetType() == typeof(SubItemCell))
                    {
                        SubItemCell valueTag =
                            (SubItemCell)subItem.Tag;
                        valueTag.SelectedValue = null;
                    }
                    RefreshItemDisplay(subItem);
                }
            }
        }

        /// <summary>
        /// Restores the empty look of a cell: resource text plus the colours of the case file's
        /// null category, or system window colours when no matrix is loaded. Any hosted control is
        /// detached before the refresh so it is no longer shown in the cell.
        /// </summary>
        private void RefreshItemDisplay(ClvSubItem subItem)
        {
            if (subItem == null)
            {
                return;
            }
            subItem.Text = StringTable.GetResourceString(3451);
            if (matrix != null)
            {
                subItem.BackColor = matrix
                    .OwningBowTieCaseFile.SoobCategoryNullValue.Color;
                subItem.ForeColor = matrix
                    .OwningBowTieCaseFile.SoobCategoryNullValue.TextColor;
            }
            else
            {
                subItem.BackColor = SystemColors.Window;
                subItem.ForeColor = SystemColors.ControlText;
            }
            subItem.ItemControl = null;
            subItem.Refresh();
        }

        private void HandleMouseHover(
            object sender, EventArgs e)
        {
            // These handlers re-raise list view mouse events as the control's own events, so
            // subscribers of the user control see them.
            OnMouseHover(new EventArgs());
        }

        private void HandleMouseMove(
            object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void HandleClick(
            object sender, EventArgs e)
        {
            // Labels are refreshed before OnClick, so click subscribers read the updated labels.
            RefreshLabels();
            OnClick(e);
        }

        private void HandleKeyDown(
            object sender, KeyEventArgs e)
        {
            // Keyboard shortcuts work only while a matrix is loaded: Return opens the definition
            // of the selected entity, and NumPad4/NumPad6 step to the previous/next match.
            if (matrix == null)
            {
                return;
            }
            if (e.KeyCode == Keys.Return &&
                columnListView.SelectedItems.Count > 0)
            {
                ClvItem selectedItem = columnListView.SelectedItems[0];
                // IsSubclassOf excludes a tag whose type is exactly Entity; only derived entity
                // types are opened.
                if (selectedItem.Tag != null
                    && selectedItem.Tag.GetType().IsSubclassOf(typeof(Entity)))
                {
                    RaiseGoToDefinition((Entity)selectedItem.Tag);
                }
            }
            else if (e.KeyCode == Keys.NumPad4)
            {
                SelectPreviousMatch();
            }
            else if (e.KeyCode == Keys.NumPad6)
            {
                SelectNextMatch();
            }
        }

        private void UpdateNavigationButtons(
            object sender, EventArgs e)
        {
            UpdateGoToButtonState();
            // refreshButton follows whether a later match exists and printButton follows whether
            // an earlier one does; both stay disabled when there are no matches.
            refreshButton.Enabled = HasItems && CanMoveDown;
            printButton.Enabled = HasItems && CanMoveUp;
        }

        private void HandleMouseMoveTooltip(
            object sender, MouseEventArgs e)
        {
            // dragStartRow and dragStartColumn hold the last mouse X and Y, so repeated move
            // events at the same point skip the description work.
            if (e.X == dragStartRow
                && e.Y == dragStartColumn)
            {
                return;
            }
            dragStartRow = e.X;
            dragStartColumn = e.Y;

            if (matrix != null)
            {
                string caption, detail, toolTipText;
                GetSelectionDescriptions(
                    out caption, out detail, out toolTipText);

                // Labels are rewritten from the hover descriptions only while layoutDirty is set,
                // which UpdateToolbarState derives from moveUpButton.
                if (layoutDirty)
                {
                    RefreshLabels(caption, detail);
                }

                // The tooltip is shown only while deleteButton is checked; otherwise it is removed
                // from the list view.
                if (!deleteButton.Checked)
                {
                    toolTip.SetToolTip(
                        columnListView, null);
                }
                else
                {
                    toolTip.SetToolTip(
                        columnListView, toolTipText);
                }
            }
        }

        private void HandleEditRefreshClick(
            object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            ExpandAll();

            Cursor = Cursors.Default;
        }

        private void HandleTreeRebuildClick(
            object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            CollapseExceptGroups();

            Cursor = Cursors.Default;
        }

        private void HandleSortClick(
            object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            CommitMatrix();

            Cursor = Cursors.Default;
        }

        private void HandleFilterToggleClick(
            object sender, EventArgs e)
        {
            // Each toggle flips one button and then recomputes every dependent state in
            // UpdateToolbarState, so the buttons and panels stay consistent.
            pasteButton.Checked = !pasteButton.Checked;

            UpdateToolbarState();
        }

        private void HandleOpenSelectedClick(object sender, EventArgs e)
        {
            if (columnListView.SelectedItems.Count > 0)
            {
                ClvItem selectedItem =
                    columnListView.SelectedItems[0];
                if (selectedItem.Tag != null &&
                    selectedItem.Tag.GetType().IsSubclassOf(typeof(Entity)))
                {
                    Entity entity = (Entity)selectedItem.Tag;
                    RaiseGoToDefinition(entity);
                }
            }
        }

        private void UpdateToolbarState()
        {
            // Example: pasteButton checked, copyButton unchecked, both enabled gives moveUpButton
            // enabled, the category panel shown and the values panel hidden. LayoutDirty then
            // equals moveUpButton.Checked. Disabling copyButton disables moveUpButton and forces
            // LayoutDirty to false.
            moveUpButton.Enabled = (pasteButton.Checked ||
                copyButton.Checked) && copyButton.Enabled &&
                pasteButton.Enabled;

            CategoryPanelVisible = pasteButton.Checked
                && pasteButton.Enabled;

            ValuesPanelVisible = copyButton.Checked
                 && copyButton.Enabled;

            LayoutDirty =
                moveUpButton.Enabled && moveUpButton.Checked;
        }

        private void HandleToggleSecondFilter(
            object sender, EventArgs e)
        {
            copyButton.Checked = !copyButton.Checked;

            UpdateToolbarState();
        }

        private void HandleToggleFirstFilter(
            object sender, EventArgs e)
        {
            moveUpButton.Checked = !moveUpButton.Checked;

            UpdateToolbarState();
        }

        private void HandleExcelExportClick(
            object sender, EventArgs e)
        {
            int depth = MatrixDepth;
            int valueCount = Matrix.SoobValues.Count;
            // A confirmation is asked only above 300 values or 2000 rows. For example, exactly 300
            // values and 2000 rows export at once, while 301 values prompt.
            if (valueCount > 300 || depth > 2000)
            {
                string message =
                    LocalizedStrings.SoobMatrixValuesEditor_ThereAreALotOfCellsToBeExportedToExcelThisMightTakeSomeConsiderableTimeMultipleMinutesAreYouSureYouWantToContinue;
                DialogResult answer = MessageBox.Show(
                    message,
                    LocalizedStrings.SoobMatrixValuesEditor_ExcelExport,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // Repainting after the dialog closes clears the area it covered before the long
                // export blocks the UI thread.
                this.Refresh();
                if (answer != DialogResult.Yes)
                {
                    return;
                }
            }

            Cursor = Cursors.WaitCursor;
            SoobMatrixReport report =
                new SoobMatrixReport(Matrix.OwningBowTieCaseFile);
            report.SoobMatrix = Matrix;
            report.OperationsList = MatrixListView;
            report.IncludeDetails = true;
            // The report gets the same row count that was used in the size check above.
            report.TotalRows = depth;
            report.GenerateReport();

            Cursor = Cursors.Default;
        }

        private void RefreshAll()
        {
            Cursor = Cursors.WaitCursor;

            // The filter is rebuilt from the inputs before the tree rebuild, so the rebuild sees
            // the current text and operation.
            ApplyFilterText();
            RebuildTree2();

            Cursor = Cursors.Default;
        }

        private void HandleRefreshRequest(
            object sender, EventArgs e)
        {
            RefreshAll();
        }

        private void HandleFilterKeyDown(
            object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RefreshAll();
            }
        }

        private void HandleFilterRefresh(
            object sender, EventArgs e)
        {
            RefreshAll();
        }

        private void ApplyFilterText()
        {
            string filterText = categoryComboBox.ComboBox.Text;
            int chc_OperationalRiskFactor_SelectedIndex = threatComboBox.ComboBox.SelectedIndex;
            // Combo index 0 is the entry for no operation. With it selected and blank text there
            // is no filter, and activeFilter becomes null.
            if (chc_OperationalRiskFactor_SelectedIndex <= 0 && filterText.Trim().Length == 0)
            {
                activeFilter = null;
                return;
            }

            activeFilter = new CellState(Matrix);
            activeFilter.Operation = null;

            if (chc_OperationalRiskFactor_SelectedIndex > 0)
            {
                // The combo's index is one ahead of pendingEntities. For example, SelectedIndex 3
                // reads pendingEntities[2]. Only an entity whose type is exactly Operation sets
                // the filter's operation; any other type leaves it null.
                Entity entity = (Entity)pendingEntities[chc_OperationalRiskFactor_SelectedIndex - 1];
                if (entity.GetType() == typeof(Operation))
                {
                    activeFilter.Operation = (Operation)entity;
                }
            }

            activeFilter.FilterText = filterText;

            // add new value to list
            if (filterText.Trim().Length > 0)
            {
                bool isNew = true;
                foreach (object item in categoryComboBox.Items)
                {
                    // Duplicates are detected ignoring case, so "Valve" is not added when "valve"
                    // is already listed. The untrimmed text is what gets stored.
                    if (item.ToString().ToLower() == filterText.ToLower())
                    {
                        isNew = false;
                        break;
                    }
                }
                if (isNew)
                {
                    categoryComboBox.Items.Add(filterText);
                }
            }
        }


        #region [ Item selection / reselection ]

        /// <summary>
        /// Whether there are matching items.
        /// </summary>
        public bool HasItems { get { return addedItems.Count > 0; } }

        /// <summary>
        /// Selects the next almost-matching item.
        /// </summary>
        public void SelectNextMatch()
        {
            if (HasItems)
            {
                // addedItems is in tree-walk order. The first match positioned after the selection
                // is chosen, or the first valid match when nothing is selected. There is no
                // wrap-around: at the last match nothing changes.
                int selectedIndex = GetSelectedIndex();
                foreach (ClvItem item in addedItems)
                {
                    int index = IndexOfItem(item);
                    if (index < 0)
                    {
                        // IndexOfItem gives -1 for items detached from the list view, and those
                        // are skipped.
                        continue;
                    }
                    if (selectedIndex < 0 || index > selectedIndex)
                    {
                        columnListView.SelectedItems.Clear();
                        // Ancestors are expanded before selecting, so the item is visible for
                        // EnsureVisible.
                        ExpandAncestors(item, true);
                        item.Selected = true;
                        columnListView.EnsureVisible(item);
                        columnListView.Focus();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the previous almost-matching item.
        /// </summary>
        public void SelectPreviousMatch()
        {
            if (HasItems)
            {
                int selectedIndex = GetSelectedIndex();
                if (selectedIndex < 0)
                {
                    // With no selection, stepping backward behaves like stepping forward and picks
                    // the first match.
                    SelectNextMatch();
                    return;
                }

                // Walking addedItems backward finds the nearest match before the selection rather
                // than the first one.
                for (int i = addedItems.Count - 1; i >= 0; i--)
                {
                    ClvItem item = addedItems[i];
                    int index = IndexOfItem(item);
                    if (index < 0)
                    {
                        continue;
                    }
                    if (index < selectedIndex)
                    {
                        columnListView.SelectedItems.Clear();
                        ExpandAncestors(item, true);
                        item.Selected = true;
                        columnListView.EnsureVisible(item);
                        columnListView.Focus();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Whether there is a subsequent almost-matching item.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                // Returns true whenever nothing is selected or there are no matches; callers
                // combine it with HasItems. It is false once the selection sits at or past the
                // last match's walk position.
                bool result = true;
                if (HasItems && columnListView.SelectedItems.Count > 0)
                {
                    if (IndexOfItem(columnListView.SelectedItems[0]) >=
                        IndexOfItem(addedItems[addedItems.Count - 1]))
                    {
                        result = false;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Whether there is a previous almost-matching item.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                // Mirror of CanMoveDown: false once the selection sits at or before the first
                // match.
                bool result = true;
                if (HasItems && columnListView.SelectedItems.Count > 0)
                {
                    if (IndexOfItem(columnListView.SelectedItems[0]) <=
                        IndexOfItem(addedItems[0]))
                    {
                        result = false;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the index of the focussed item in the list of searched items.
        /// </summary>
        /// <returns>the index; or -1 if no item is focussed.</returns>
        public int GetSelectedIndex()
        {
            // The index is a position in removedItems, which holds every item visited by the last
            // walk, not only matches. It is -1 when no walk produced items or nothing is selected.
            int selectedIndex = -1;
            if (removedItems.Count > 0 && columnListView.SelectedItems.Count > 0)
            {
                ClvItem item = columnListView.SelectedItems[0];
                selectedIndex = IndexOfItem(item);
            }
            return selectedIndex;
        }


        #region [ Indexing ]

        private int IndexOfItem(ClvItem item)
        {
            // Returns -1 for null, for an empty walk list, or for an item no longer attached to a
            // list view; otherwise it returns the position in removedItems, which is also -1 if
            // the item was not visited.
            if (item == null)
            {
                return -1;
            }
            if (removedItems.Count == 0)
            {
                return -1;
            }
            if (item.ListView == null)
            {
                return -1;
            }
            return removedItems.IndexOf(item);
        }
        #endregion [ Indexing ]


        #endregion [ Item selection / reselection ]


        #region [ Incident selection ]

        /// <summary>
        /// Selects the specified Operation in the filter list.
        /// </summary>
        /// <param name="operation">the Operation</param>
        public void SelectOperation(Operation operation)
        {
            if (operation != null && Matrix != null)
            {
                // Skip 1st item because it represents "null" OperationalRiskFactor
                int index = pendingEntities.IndexOf(operation);
                // An operation missing from pendingEntities leaves the combo selection unchanged.
                if (index >= 0)
                {
                    threatComboBox.ComboBox.SelectedIndex = index + 1;
                }
            }
        }
        #endregion [ Incident selection ]


        #region [ Searching ]

        private void RebuildItems()
        {
            // Fresh lists are made on every rebuild, so indices from an earlier walk are never
            // mixed with the new tree.
            removedItems = new List<ClvItem>();

            addedItems = new List<ClvItem>();

            // The walk needs both a root item and a filter. Without them both lists stay empty and
            // the navigation buttons disable.
            if (hoverItem != null && activeFilter != null)
            {
                string[] terms = SplitFilterTerms();
                AddItemRecursive(hoverItem, terms, 0);
            }
            refreshButton.Enabled = HasItems && CanMoveDown;
            printButton.Enabled = HasItems && CanMoveUp;
        }

        private string[] SplitFilterTerms()
        {
            ArrayList terms = new ArrayList();
            // Splits the trimmed filter text on resource string 184429 and drops blank pieces; an
            // absent filter gives an empty array. Example, writing that string as <s>:
            // "pump<s><s>valve" yields "pump", then the leading <s> is stripped, leaving "valve".
            // Result: ["pump", "valve"].
            if (activeFilter != null && activeFilter.FilterText.Trim() != "")
            {
                string filterText = activeFilter.FilterText.Trim();

                int position = filterText.IndexOf(StringTable.GetResourceString(184429));

                while (position >= 0)
                {
                    if (position == 0)
                    {
                        if (filterText.Length > StringTable.GetResourceString(184429).Length)
                        {
                            filterText = filterText.Substring(
                                StringTable.GetResourceString(184429).Length, filterText.Length - StringTable.GetResourceString(184429).Length);
                        }
                        else
                        {
                            filterText = "";
                        }
                    }
                    else if (position > 0)
                    {
                        string term =
                            filterText.Substring(0, position);

                        // Pieces before a separator are kept untrimmed; only the final remainder
                        // is trimmed.
                        if (term.Trim() != "")
                        {
                            terms.Add(term);
                        }
                        if (filterText.Length > StringTable.GetResourceString(184429).Length + position)
                        {
                            filterText = filterText.Substring(
                                StringTable.GetResourceString(184429).Length + position, filterText.Length - StringTable.GetResourceString(184429).Length - position);
                        }
                        else
                        {
                            filterText = "";
                        }
                    }
                    position = filterText.IndexOf(StringTable.GetResourceString(184429));
                }
                if (filterText.Trim() != "")
                {
                    terms.Add(filterText.Trim());
                }
            }
            return (string[])terms.ToArray(typeof(string));
        }

        /// <summary>
        /// Matches terms in sequence down the tree. An eligible item containing term k (not the
        /// last) turns dark blue, and its descendants look for term k+1. An item matching the last
        /// term turns red, is recorded, its ancestors open, and its descendants restart at term 0.
        /// Example: terms ["pump", "valve"] with "Pump A" above "Valve 2": "Pump A" turns blue,
        /// "Valve 2" turns red and is added.
        /// </summary>
        private void AddItemRecursive(
            ClvItem item, string[] terms, int termIndex)
        {
            removedItems.Add(item);

            // The root always opens; with terms present every other item collapses, so only paths
            // leading to full matches end up expanded.
            if (item == hoverItem)
            {
                item.Expanded = true;
            }
            else if (terms.Length != 0)
            {
                item.Expanded = false;
            }

            int nextIndex = termIndex;

            // The match is a case-insensitive substring test. With no terms nothing matches, and
            // no index is read.
            bool isMatch =
                terms.Length != 0 &&
                item.Text.ToLower().IndexOf(terms[termIndex].ToLower()) >= 0;

            // Only tags whose immediate base type is GraphableEntity, tags of exact type
            // Operation, or OperationalRiskFactor items other than dragItem, anchorItem and
            // dropTargetItem can match. Other items are still walked, and they pass the current
            // term index on unchanged.
            if (isMatch &&
                item.Tag != null &&
                (
                item.Tag.GetType().BaseType.Equals(typeof(GraphableEntity)) ||
                item.Tag.GetType().Equals(typeof(Operation)) ||
                (item.Tag.GetType().Equals(typeof(OperationalRiskFactor))
                        && item != dragItem
                        && item != anchorItem
                        && item != dropTargetItem)
                    ))
            {
                if (termIndex < terms.Length - 1)
                {
                    item.SubItems[0].ForeColor = Color.DarkBlue;
                    nextIndex++;
                }
                else
                {
                    item.SubItems[0].ForeColor = Color.Red;
                    addedItems.Add(item);
                    nextIndex = 0;
                    ExpandAncestors(item, true);
                }
            }

            // Every child is visited whatever the match result, so recursion depth equals tree
            // depth.
            foreach (ClvItem child in item.Items)
            {
                ClvItem childItem = child;
                AddItemRecursive(childItem, terms, nextIndex);
            }
        }
        #endregion [ Searching ]


        #region [ Exchanging ]

        private void ResetFilter()
        {
            // Filter events are detached while the history and text are cleared, so clearing does
            // not trigger a filter refresh.
            UnsubscribeFilterEvents();

            categoryComboBox.Items.Clear();
            categoryComboBox.Text = "";

            SubscribeFilterEvents();
        }
        #endregion [ Exchanging ]


        private void HandleEditClick(
            object sender, EventArgs e)
        {
            // While buttons are locked the dialog is not opened. Otherwise the tree is rebuilt
            // after the dialog closes, whatever the dialog's result.
            if (buttonsLocked)
            {
                return;
            }
            using (CopyColumnValuesDialog dialog = new CopyColumnValuesDialog())
            {
                dialog.Matrix = matrix;
                dialog.ShowDialog(this);
            }
            RebuildTree2();
        }

        private void HandleViewClick(
            object sender, EventArgs e)
        {
            // Same locking and rebuild pattern as HandleEditClick, here for replacing categories.
            if (buttonsLocked)
            {
                return;
            }
            using (ReplaceCategoriesDialog dialog = new ReplaceCategoriesDialog())
            {
                dialog.Matrix = matrix;
                dialog.ShowDialog(this);
            }
            RebuildTree2();
        }

        /// <summary>
        /// Sorts the specified list, e.g. barriers.
        /// </summary>
        /// <param name="items">the list of barriers to be sorted</param>
        /// <param name="list">the match criteria</param>
        private void SortItems(ClvItemCollection items, IBowTieList list)
        {
            // Sorting is skipped for zero or one item, where the order cannot change.
            if (items.Count > 1)
                items.Sort(new ItemComparer(list), false);
        }

    }
}
