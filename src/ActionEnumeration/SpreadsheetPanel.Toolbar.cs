/*
 * Keeps the panel's toolbar, menus and sheet tabs in step with the hosted SpreadsheetGear workbook
 * view, and carries out the toolbar's sheet, clipboard, sort and zoom actions on it.
 * RefreshControlStates derives the controls' enabled states from the case file, the chart explorer
 * flag, the current selection kind and where the worksheet sits in the panel's own worksheets
 * list. Tab changes and sheet moves call it again. Most handlers that read or change the workbook
 * take workbookView's lock and release it in a finally block. Sheet insertions, new sheets and
 * zoom changes go through the view's active command manager, and sheet deletes and moves update
 * both the workbook and the worksheets list so their order stays the same.
 */
namespace ActionEnumeration {
    /// <summary>
    /// Spreadsheet UserControl.
    /// </summary>
    public sealed partial class SpreadsheetPanel : System.Windows.Forms.UserControl, System.IDisposable, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl
    {
        /// <summary>
        /// Runs as the context menu is about to open: any item whose Name matches one of seven
        /// resource strings is hidden and disabled, other items are left as they are, and e.Cancel
        /// is not touched, so the menu still opens.
        /// </summary>
        private void HideUnsupportedMenuItems(object sender, System.ComponentModel.CancelEventArgs e)
        {
            foreach (System.Windows.Forms.ToolStripItem item in workbookView.ContextMenuStrip.Items)
            {
                string itemName = item.Name;
                // The seven resource lookups are repeated for each item each time the menu opens,
                // and the match is on the item's Name, not its displayed text.
                if (itemName == StringTable.GetResourceString(461227) ||
                    itemName == StringTable.GetResourceString(461276) ||
                    itemName == StringTable.GetResourceString(461325) ||
                    itemName == StringTable.GetResourceString(461368) ||
                    itemName == StringTable.GetResourceString(461411) ||
                    itemName == StringTable.GetResourceString(461454) ||
                    itemName == StringTable.GetResourceString(461483))
                {
                    item.Visible = false;
                    item.Enabled = false;
                }
            }
        }

        private void OnActiveTabChanged(object sender, SpreadsheetGear.Windows.Forms.ActiveTabChangedEventArgs e)
        {
            // The cast assumes the newly active tab holds a worksheet.
            SpreadsheetGear.IWorksheet worksheet = (SpreadsheetGear.IWorksheet)e.Sheet;
            RefreshControlStates(worksheet);
        }

        /// <summary>
        /// Recomputes enabled and visible states from the given worksheet. A null worksheet makes
        /// canEdit and isKnownSheet false and sheetIndex -1, which disables nearly everything. For
        /// example, with three tracked sheets and the first one active, move-left is off (0 &gt; 0
        /// fails) and move-right is on (0 &lt; 2).
        /// </summary>
        internal void RefreshControlStates(SpreadsheetGear.IWorksheet worksheet)
        {
            bool canEdit = CaseFile != null && ChartExplorerVisible && worksheet != null;
            bool isKnownSheet = worksheet != null && worksheets != null && worksheets.Contains(worksheet);
            // -1 is used when there is no worksheet or no list, and also when IndexOf finds
            // nothing.
            int sheetIndex = worksheet == null || worksheets == null ? -1 : worksheets.IndexOf(worksheet);
            bool cellsSelected = selectionKind == SelectionKind.Cells;
            bool shapesSelected = selectionKind == SelectionKind.Shapes;
            // The two view buttons swap, so exactly one of them is visible for either value of
            // ChartExplorerVisible.
            viewButton2.Enabled = !ChartExplorerVisible;
            viewButton2.Visible = !ChartExplorerVisible;
            viewButton1.Enabled = ChartExplorerVisible;
            viewButton1.Visible = ChartExplorerVisible;
            fileNewButton.Enabled = canEdit;
            fileSaveButton.Enabled = canEdit;
            fileOpenButton.Enabled = canEdit;
            editButton1.Enabled = canEdit;
            // Deletion is judged on the view's active worksheet and the visible-sheet count, not
            // on the worksheet passed in.
            editButton2.Enabled = CanDeleteActiveSheet();
            editButton3.Enabled = canEdit & isKnownSheet;
            // & binds tighter than &&, so this reads (canEdit & isKnownSheet) && sheetIndex > 0,
            // and the index test only runs for a tracked sheet.
            editButton4.Enabled = canEdit & isKnownSheet && sheetIndex > 0;
            // worksheets.Count is reached only when isKnownSheet is true, which already proves
            // worksheets is not null.
            editButton5.Enabled = canEdit & isKnownSheet && sheetIndex < worksheets.Count - 1;
            escalationToolButton.Enabled = canEdit;
            fontNameHost.Enabled = canEdit & isKnownSheet & cellsSelected;
            fontSizeBox.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton1.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton2.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton3.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton5.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton4.Enabled = canEdit & isKnownSheet & cellsSelected;
            formatButton6.Enabled = canEdit & isKnownSheet & cellsSelected;
            colorDropDownButton.Enabled = canEdit & isKnownSheet & cellsSelected;
            fontSelector.Enabled = canEdit & isKnownSheet & cellsSelected;
            borderSelector.Enabled = canEdit & isKnownSheet & cellsSelected;
            rangeSelector.Enabled = canEdit & isKnownSheet & cellsSelected;
            newButton.Enabled = canEdit;
            saveButton.Enabled = canEdit;
            printButton.Enabled = canEdit & cellsSelected;
            exportButton.Enabled = canEdit & cellsSelected;
            // The name lookup runs only when canEdit and cellsSelected are both true, and at that
            // point the context menu must contain an item with that name.
            splitMenuButton1.Enabled = canEdit & cellsSelected && workbookView.ContextMenuStrip.Items[StringTable.GetResourceString(461510)].Enabled;
            // These menu items simply mirror splitMenuButton1, so they must be set after it.
            fileMenuItem.Enabled = splitMenuButton1.Enabled;
            editMenuItem.Enabled = splitMenuButton1.Enabled;
            viewMenuItem.Enabled = splitMenuButton1.Enabled;
            helpMenuItem.Enabled = splitMenuButton1.Enabled;
            exitMenuItem.Enabled = splitMenuButton1.Enabled;
            splitMenuButton2.Enabled = canEdit & cellsSelected & false;
            cellMenuItem1.Enabled = splitMenuButton2.Enabled;
            cellMenuItem2.Enabled = splitMenuButton2.Enabled;
            cellMenuItem3.Enabled = splitMenuButton2.Enabled;
            cellMenuItem4.Enabled = splitMenuButton2.Enabled;
            cellMenuItem5.Enabled = splitMenuButton2.Enabled;
            zoomInButton.Enabled = canEdit & isKnownSheet & cellsSelected;
            zoomOutButton.Enabled = canEdit & isKnownSheet & cellsSelected;
            fontSizeComboBox.Enabled = canEdit;
            changeNotifier.Enabled = canEdit;
            filePrintButton.Enabled = canEdit;
            // These forced hidden and disabled states come last and override the values given to
            // exitMenuItem and splitMenuButton2 above, so they must stay after those assignments.
            exitMenuItem.Visible = false;
            exitMenuItem.Enabled = false;
            undoButton.Visible = false;
            undoButton.Enabled = false;
            refreshButton.Visible = false;
            refreshButton.Enabled = false;
            splitMenuButton2.Visible = false;
            splitMenuButton2.Enabled = false;
        }

        /// <summary>
        /// Wraps the single inserted worksheet in a list and runs an InsertWorksheetsCommand at the
        /// event's index through the view's command manager while holding the view's lock.
        /// </summary>
        private void HandleSheetInserted(object sender, SheetEventSource.SheetInsertEventArgs e)
        {
            workbookView.GetLock();
            try
            {
                System.Collections.Generic.List<SpreadsheetGear.IWorksheet> insertedSheets =
                    new System.Collections.Generic.List<SpreadsheetGear.IWorksheet>();
                insertedSheets.Add(e.Worksheet);

                InsertWorksheetsCommand command =
                    new InsertWorksheetsCommand(workbookView, insertedSheets,
                        e.Index);

                workbookView.ActiveCommandManager.Execute(command);
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        private void OnAddSheetClicked(object sender, System.EventArgs e)
        {
            workbookView.GetLock();
            try
            {
                NewWorksheetCommand command =
                    new NewWorksheetCommand(workbookView);

                // Execute reports success, and only then does the toolbar refresh for the sheet
                // the command created.
                if (workbookView.ActiveCommandManager.Execute(command))
                {
                    RefreshControlStates(command.Worksheet);
                }
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        private void OnDeleteSheetClicked(object sender, System.EventArgs e)
        {
            workbookView.GetLock();
            try
            {
                // The check is repeated under the lock because the button state may be stale by
                // the time the click arrives.
                if (CanDeleteActiveSheet())
                {
                    SpreadsheetGear.IWorksheet worksheet = workbookView.ActiveWorksheet;
                    if (worksheets.Contains(worksheet))
                    {
                        // The sheet is dropped from the tracked list before Delete, so the list
                        // never holds a deleted sheet.
                        worksheets.Remove(worksheet);
                    }
                    worksheet.Delete();
                }
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        /// <summary>
        /// Requires a case file, a visible chart explorer and an active worksheet that is in the
        /// tracked list. It also needs more than one tracked sheet whose Visible is exactly
        /// Visible. With two tracked sheets where one is hidden the count is 1, so the last visible
        /// sheet can't be deleted.
        /// </summary>
        private bool CanDeleteActiveSheet()
        {
            if (CaseFile == null || !ChartExplorerVisible)
                return false;

            SpreadsheetGear.IWorksheet worksheet =
                workbookView.ActiveWorksheet;

            if (worksheet == null)
                return false;

            if (worksheets == null || !worksheets.Contains(worksheet))
                return false;

            return System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(worksheets, (sheet => sheet.Visible == SpreadsheetGear.SheetVisibility.Visible))) > 1;
        }

        private void OnRenameSheetClicked(object sender, System.EventArgs e)
        {
            workbookView.GetLock();
            try
            {
                // Every sheet name in the workbook, including the active sheet's own, goes to the
                // dialog as an existing name.
                System.Collections.Generic.List<string> sheetNames =
                    new System.Collections.Generic.List<string>();
                foreach (SpreadsheetGear.IWorksheet sheet in
                    workbookView.ActiveWorkbook.Worksheets)
                    sheetNames.Add(sheet.Name);

                SpreadsheetGear.IWorksheet activeSheet =
                    workbookView.ActiveWorkbook.ActiveWorksheet;

                // The lock stays held while the modal dialog is open, and the name is written back
                // only on OK.
                using (FileNameDialog dialog =
                    new FileNameDialog())
                {
                    dialog.EnteredName =
                        activeSheet.Name;
                    dialog.ExistingNames =
                        sheetNames.ToArray();

                    if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        activeSheet.Name = dialog.EnteredName;
                    }
                }
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        /// <summary>
        /// Moves the active sheet one place left in both the workbook and the tracked list. With
        /// [A,B,C] and C active (index 2), C moves before B, is removed, and is inserted at 1,
        /// giving [A,C,B].
        /// </summary>
        private void OnMoveSheetLeftClicked(object sender, System.EventArgs e)
        {
            workbookView.GetLock();
            try
            {
                SpreadsheetGear.IWorksheet activeSheet =
                    workbookView.ActiveWorksheet;
                int index = worksheets.IndexOf(activeSheet);
                // This needs index > 0, the same condition RefreshControlStates uses to enable
                // this button.
                SpreadsheetGear.IWorksheet previousSheet = worksheets[index - 1];
                activeSheet.MoveBefore(previousSheet);
                worksheets.Remove(activeSheet);
                worksheets.Insert(index - 1, activeSheet);
            }
            finally
            {
                workbookView.ReleaseLock();
            }

            // Runs after the lock is released so the move buttons reflect the new position.
            RefreshControlStates(workbookView.ActiveWorksheet);
        }

        /// <summary>
        /// The mirror image of the left move. With [A,B,C] and A active (index 0), A moves after B,
        /// and removing A gives [B,C]. Inserting at index + 1 then gives [B,A,C], because the
        /// removal shifted the later sheets down by one.
        /// </summary>
        private void OnMoveSheetRightClicked(object sender, System.EventArgs e)
        {
            workbookView.GetLock();
            try
            {
                SpreadsheetGear.IWorksheet activeSheet =
                    workbookView.ActiveWorksheet;
                int index = worksheets.IndexOf(activeSheet);
                // This needs index to be below the last position, matching the enabling test for
                // this button.
                SpreadsheetGear.IWorksheet nextSheet = worksheets[index + 1];
                activeSheet.MoveAfter(nextSheet);
                worksheets.Remove(activeSheet);
                worksheets.Insert(index + 1, activeSheet);
            }
            finally
            {
                workbookView.ReleaseLock();
            }

            RefreshControlStates(workbookView.ActiveWorksheet);
        }

        private void OnPrintClicked(object sender, System.EventArgs e)
        {
            workbookView.Print(true);
        }

        private void OnPrintPreviewClicked(object sender, System.EventArgs e)
        {
            workbookView.PrintPreview();
        }

        private void OnCutClicked(object sender, System.EventArgs e)
        {
            workbookView.Cut();
        }

        private void OnCopyClicked(object sender, System.EventArgs e)
        {
            workbookView.Copy();
        }

        private void OnPasteClicked(object sender, System.EventArgs e)
        {
            workbookView.Paste();
        }

        /// <summary>
        /// The paste-special handlers differ only in the PasteType they pass. PasteOperation.None
        /// pastes without combining arithmetically with the cells already there.
        /// </summary>
        private void OnPasteFormulasClicked(object sender, System.EventArgs e)
        {
            workbookView.PasteSpecial(SpreadsheetGear.PasteType.Formulas, SpreadsheetGear.PasteOperation.None, false, false);
        }

        private void OnPasteValuesClicked(object sender, System.EventArgs e)
        {
            workbookView.PasteSpecial(SpreadsheetGear.PasteType.Values, SpreadsheetGear.PasteOperation.None, false, false);
        }

        private void OnPasteAllExceptBordersClicked(object sender, System.EventArgs e)
        {
            workbookView.PasteSpecial(SpreadsheetGear.PasteType.AllExceptBorders, SpreadsheetGear.PasteOperation.None, false, false);
        }

        private void OnPasteAllClicked(object sender, System.EventArgs e)
        {
            // Unlike the other paste-special handlers, this one passes true as the last flag.
            workbookView.PasteSpecial(SpreadsheetGear.PasteType.All, SpreadsheetGear.PasteOperation.None, false, true);
        }

        private void ReservedHandlerOne(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerTwo(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerThree(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerFour(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerFive(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerSix(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerSeven(object sender, System.EventArgs e)
        {
        }

        private void ReservedHandlerEight(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Both sort handlers first widen the selection to its current region, then sort rows by
        /// the active cell's column in the chosen order.
        /// </summary>
        private void OnSortAscendingClicked(object sender, System.EventArgs e)
        {
            SelectCurrentRegion();
            SortSelection(SpreadsheetGear.SortOrder.Ascending);
        }

        private void OnSortDescendingClicked(object sender, System.EventArgs e)
        {
            SelectCurrentRegion();
            SortSelection(SpreadsheetGear.SortOrder.Descending);
        }

        /// <summary>
        /// The sort key is the active cell's column offset within the selection. For a selection
        /// B2:D10 (Column 1) with the active cell in column D (Column 3), the key is 2, the
        /// selection's third column.
        /// </summary>
        private void SortSelection(SpreadsheetGear.SortOrder sortOrder)
        {
            workbookView.GetLock();
            try
            {
                SpreadsheetGear.IRange selection =
                    workbookView.RangeSelection;
                SpreadsheetGear.IRange activeCell =
                    workbookView.ActiveCell;
                SpreadsheetGear.SortKey sortKey =
                    new SpreadsheetGear.SortKey(
                        activeCell.Column - selection.Column,
                        sortOrder, SpreadsheetGear.SortDataOption.Normal);

                selection.Sort(SpreadsheetGear.SortOrientation.Rows, false,
                    new SpreadsheetGear.SortKey[] { sortKey });
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        /// <summary>
        /// For a single-area selection that is one cell, one column or one row, the selection
        /// becomes the CurrentRegion around it. For example, one cell inside a filled block A1:C5
        /// becomes A1:C5. A selection with several rows and several columns is kept as it is, a
        /// multi-area selection is not touched, and the active cell stays where it was.
        /// </summary>
        private void SelectCurrentRegion()
        {
            workbookView.GetLock();
            try
            {
                SpreadsheetGear.IRange selection =
                    workbookView.RangeSelection;
                SpreadsheetGear.IRange activeCell =
                    workbookView.ActiveCell;

                SpreadsheetGear.IRange newSelection =
                    selection;
                if (selection.AreaCount == 1)
                {
                    if (selection.ColumnCount == 1 &&
                        selection.RowCount == 1)
                    {
                        newSelection =
                            selection.CurrentRegion;
                    }
                    else if (selection.ColumnCount == 1 &&
                            selection.RowCount > 1)
                    {
                        newSelection =
                            selection.CurrentRegion;
                    }
                    else if (selection.ColumnCount > 1 &&
                            selection.RowCount == 1)
                    {
                        newSelection =
                            selection.CurrentRegion;
                    }

                    // The selection is reapplied even when newSelection is unchanged. This
                    // method's lock is released before SortSelection takes its own.
                    workbookView.ActiveWorksheetWindowInfo.SetSelection(newSelection, activeCell,
                        0);
                }
            }
            finally
            {
                workbookView.ReleaseLock();
            }
        }

        private void ReservedHandlerNine(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Choosing an item, pressing Enter and leaving the box all route the zoom box's text to
        /// ApplyZoomText, while Escape puts back the current zoom.
        /// </summary>
        private void OnZoomSelectionChanged(object sender, System.EventArgs e)
        {
            ApplyZoomText(fontSizeComboBox.ComboBox.SelectedItem as string);
        }

        private void OnZoomKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                ApplyZoomText(fontSizeComboBox.ComboBox.Text);
        }

        private void OnZoomComboLeave(object sender, System.EventArgs e)
        {
            ApplyZoomText(fontSizeComboBox.ComboBox.Text);
        }

        private void OnZoomKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                ResetZoomText();
        }

        /// <summary>
        /// Parses text such as "150%" into 150 and runs a SetZoomCommand only when that differs
        /// from the current zoom. Unparsable text such as "abc" instead restores the box to the
        /// current zoom. The ignoreDpi flag is set while ResetZoomText writes the box, so that
        /// write is not applied again as a new zoom.
        /// </summary>
        private void ApplyZoomText(string zoomText)
        {
            if (ignoreDpi)
                return;

            if (string.IsNullOrEmpty(zoomText))
                return;

            // Avoid exceptions.
            if (workbookView == null)
                return;
            if (workbookView.ActiveWorksheetWindowInfo == null)
                return;

            workbookView.GetLock();
            int currentZoom;
            int newZoom;
            try
            {
                // The current zoom is read under the lock, but the command is built and executed
                // after the lock is released.
                currentZoom = workbookView.ActiveWorksheetWindowInfo.Zoom;
                newZoom = currentZoom;
            }
            finally
            {
                workbookView.ReleaseLock();
            }

            // TrimEnd removes every trailing '%', and int.TryParse with default styles also
            // accepts surrounding whitespace, so " 120%%" parses as 120.
            zoomText = zoomText.TrimEnd('%');
            if (int.TryParse(zoomText, out newZoom))
            {
                // An unchanged value creates no command, so nothing is queued for the same zoom.
                if (newZoom != currentZoom)
                {
                    SetZoomCommand command =
                        new SetZoomCommand(workbookView.ActiveWorksheetWindowInfo,
                            newZoom);
                    workbookView.ActiveCommandManager.Execute(command);
                }
            }
            else
            {
                ResetZoomText();
            }
        }

        /// <summary>
        /// Writes the current zoom back as "NNN%" (100 becomes "100%") and selects the whole text
        /// so the next keystroke replaces it. ignoreDpi is raised only around the text change.
        /// </summary>
        internal void ResetZoomText()
        {
            workbookView.GetLock();
            int zoom;
            try
            {
                zoom = workbookView.ActiveWorksheetWindowInfo.Zoom;
            }
            finally
            {
                workbookView.ReleaseLock();
            }

            ignoreDpi = true;
            fontSizeComboBox.ComboBox.Text = zoom.ToString() + "%";
            fontSizeComboBox.ComboBox.SelectionStart = 0;
            fontSizeComboBox.ComboBox.SelectionLength = fontSizeComboBox.ComboBox.Text.Length;
            ignoreDpi = false;
        }

        /// <summary>
        /// The font name box is read by SelectedIndex, so an item must be selected when this fires.
        /// </summary>
        private void OnPageZoomSelectionChanged(object sender, System.EventArgs e)
        {
            ApplyFontName(fontNameHost.ComboBox.Items[fontNameHost.ComboBox.SelectedIndex] as string);
        }

        /// <summary>
        /// Enter applies whatever font name has been typed into the box.
        /// </summary>
        private void OnPageZoomKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                ApplyFontName(fontNameHost.ComboBox.Text);
        }
    }
}
