/*
 * Handles the spreadsheet panel's formatting toolbar, its recalculation buttons, the
 * escalation-factor prompt, selection-change tracking, and the lookup of entity values for cells.
 * Each formatting change runs as a command on the view's current range selection through its
 * ActiveCommandManager. Any read of workbook state happens between GetLock and ReleaseLock. The
 * font name and font size boxes follow one pattern: an Apply method compares the typed text with
 * the cached current value and runs a command only on a change. A Set method then writes the
 * current value back while a guard flag makes the Apply method ignore events caused by that write.
 */
using System;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using System.Windows.Forms;

namespace ActionEnumeration {
    public sealed partial class SpreadsheetPanel : UserControl, IBowTieDockableControl {
        private void OnFontNameTextChanged(object sender, EventArgs e) {
            // Every edit of the combo text goes straight to ApplyFontName, which either accepts a
            // listed name or puts the current one back.
            ApplyFontName(fontNameHost.ComboBox.Text);
        }

        private void OnFontNameKeyDown(object sender, KeyEventArgs e) {
            // Escape discards the typed text by restoring the last applied font name.
            if (e.KeyCode == Keys.Escape) SetFontNameText(currentFontName);
        }

        private void ApplyFontName(string fontName) {
            // The flag is true only while SetFontNameText is writing the box, so the TextChanged
            // event raised by that write returns here at once.
            if (rescaleRequested) return;
            if (workbookView == null || workbookView.RangeSelection == null) {
                return;
            }
            // The font name is matched against the combo items ignoring case, and the item's own
            // spelling is used. For example, typed "arial" picks item "Arial". A name not in the
            // list leaves item as the current font, so nothing is applied.
            string item = currentFontName;
            foreach (string x in fontNameHost.ComboBox.Items) {
                if (x.ToLower() == fontName.ToLower()) {
                    item = x;
                    break;
                }
            }
            // The command runs only when the matched name differs from the cached one, so retyping
            // the current font adds no command.
            if (item != currentFontName) {
                workbookView.ActiveCommandManager.Execute(new SetFontNameCommand(workbookView.RangeSelection, item));
                currentFontName = item;
            }
            // The box always ends showing the cached name, which reverts any unmatched text.
            SetFontNameText(currentFontName);
        }

        internal void SetFontNameText(string text) {
            // The guard is set around the write because assigning Text raises the handler that
            // calls ApplyFontName.
            rescaleRequested = true;
            fontNameHost.ComboBox.Text = text;
            fontNameHost.ComboBox.SelectionStart = 0;
            // Selecting the whole text lets the next keystroke replace it.
            fontNameHost.ComboBox.SelectionLength = fontNameHost.ComboBox.Text.Length;
            rescaleRequested = false;
        }

        private void OnFontSizeSelectionChanged(object sender, EventArgs e) {
            // A negative index means no list item is chosen, so there is nothing to apply.
            if (fontSizeBox.ComboBox.SelectedIndex < 0) return;
            ApplyFontSize(fontSizeBox.ComboBox.Items[fontSizeBox.ComboBox.SelectedIndex] as string);
        }

        private void OnFontSizeKeyPress(object sender, KeyPressEventArgs e) {
            // Enter commits the typed size; leaving the box commits it through
            // OnFontSizeValidated.
            if (e.KeyChar == '\r') ApplyFontSize(fontSizeBox.ComboBox.Text);
        }

        private void OnFontSizeValidated(object sender, EventArgs e) {
            ApplyFontSize(fontSizeBox.ComboBox.Text);
        }

        private void OnFontSizeKeyDown(object sender, KeyEventArgs e) {
            // Escape puts back the last applied size.
            if (e.KeyCode == Keys.Escape) SetFontSizeText(currentFontSize);
        }

        private void ApplyFontSize(string text) {
            // While SetFontSizeText is writing the box, any handler it triggers returns here
            // without acting.
            if (suppressFontSizeEvents) return;
            double size = currentFontSize;
            // Trailing percent signs are stripped before parsing. For example, "12%" becomes "12"
            // and parses to 12. The parse uses the current culture, and text that fails to parse
            // leaves the cached size unchanged.
            text = text.TrimEnd(new char[] { '%' });
            if (double.TryParse(text, out size)) {
                if (size != currentFontSize) {
                    workbookView.ActiveCommandManager.Execute(new SetFontSizeCommand(workbookView.RangeSelection, size));
                    currentFontSize = size;
                }
            }
            // The box is rewritten from the cached size whether or not the parse worked, so bad
            // input is replaced by the last good size.
            SetFontSizeText(currentFontSize);
        }

        internal void SetFontSizeText(double size) {
            suppressFontSizeEvents = true;
            fontSizeBox.ComboBox.Text = size.ToString();
            fontSizeBox.ComboBox.SelectionStart = 0;
            fontSizeBox.ComboBox.SelectionLength = fontSizeBox.ComboBox.Text.Length;
            suppressFontSizeEvents = false;
        }

        private void OnBoldClick(object sender, EventArgs e) {
            // The lock is held only to read the active cell's state, and the command runs after
            // release.
            workbookView.GetLock();
            bool isBold;
            try {
                isBold = workbookView.ActiveCell.Font.Bold;
            }
            finally {
                workbookView.ReleaseLock();
            }
            // The whole selection gets the opposite of the active cell's bold state, so a mixed
            // selection follows its active cell.
            workbookView.ActiveCommandManager.Execute(new SetBoldCommand(workbookView.RangeSelection, !isBold));
        }

        private void OnItalicClick(object sender, EventArgs e) {
            workbookView.GetLock();
            bool isItalic;
            try {
                isItalic = workbookView.ActiveCell.Font.Italic;
            }
            finally {
                workbookView.ReleaseLock();
            }
            workbookView.ActiveCommandManager.Execute(new SetItalicCommand(workbookView.RangeSelection, !isItalic));
        }

        private void OnUnderlineClick(object sender, EventArgs e) {
            workbookView.GetLock();
            UnderlineStyle newStyle;
            try {
                // Unlike bold and italic, the underline state is read from the whole range
                // selection.
                UnderlineStyle current = workbookView.RangeSelection.Font.Underline;
                // Any underline other than None, such as a double underline, is cleared. Otherwise
                // a single underline is set.
                if (current != UnderlineStyle.None) newStyle = UnderlineStyle.None; else newStyle = UnderlineStyle.Single;
            }
            finally {
                workbookView.ReleaseLock();
            }
            workbookView.ActiveCommandManager.Execute(new SetUnderlineCommand(workbookView.RangeSelection, newStyle));
        }

        private void OnAlignLeftClick(object sender, EventArgs e) {
            ApplyHorizontalAlignment(HAlign.Left);
        }

        private void OnAlignCenterClick(object sender, EventArgs e) {
            ApplyHorizontalAlignment(HAlign.Center);
        }

        private void OnAlignRightClick(object sender, EventArgs e) {
            ApplyHorizontalAlignment(HAlign.Right);
        }

        /// <summary>
        /// Works as a toggle. Clicking an alignment the selection already uses resets it to
        /// General, and any other case applies the clicked alignment. For example, an all-centred
        /// selection and a Center click give General, and a Left click gives Left.
        /// </summary>
        private void ApplyHorizontalAlignment(HAlign alignment) {
            workbookView.GetLock();
            bool defined;
            HAlign current;
            try {
                defined = workbookView.RangeSelection.HorizontalAlignmentDefined;
                current = workbookView.RangeSelection.HorizontalAlignment;
            }
            finally {
                workbookView.ReleaseLock();
            }
            // When the alignment is not reported as defined for the selection, the clicked
            // alignment is applied rather than reset.
            if (!defined || current != alignment) {
                workbookView.ActiveCommandManager.Execute(new SetHorizontalAlignmentCommand(workbookView.RangeSelection, alignment));
            }
            else {
                workbookView.ActiveCommandManager.Execute(new SetHorizontalAlignmentCommand(workbookView.RangeSelection, HAlign.General));
            }
        }

        /// <summary>
        /// Each preset handler applies one fixed format from NumberFormatPresets to the selection
        /// and reads no current state first.
        /// </summary>
        private void OnNumberFormatPreset1Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset1));
        }

        private void OnNumberFormatPreset2Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset2));
        }

        private void OnNumberFormatPreset3Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset3));
        }

        private void OnNumberFormatPreset4Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset4));
        }

        private void OnNumberFormatPreset5Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset5));
        }

        private void OnNumberFormatPreset6Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset6));
        }

        private void OnNumberFormatPreset7Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset7));
        }

        private void OnNumberFormatPreset8Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset8));
        }

        private void OnNumberFormatPreset9Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset9));
        }

        private void OnNumberFormatPreset10Click(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetNumberFormatCommand(workbookView.RangeSelection, NumberFormatPresets.Preset10));
        }

        private void OnCellFormatClick(object sender, EventArgs e) {
            // The sender is the colour button; its chosen colour is passed on to the command.
            workbookView.ActiveCommandManager.Execute(new SetCellFormatCommand(workbookView.RangeSelection, ((ColorToolStripButton)sender).SelectedColor));
        }

        private void OnCellStyleClick(object sender, EventArgs e) {
            // The style and border handlers also take their colour from the clicked
            // ColorToolStripButton, so they must only be wired to buttons of that type.
            workbookView.ActiveCommandManager.Execute(new SetCellStyleCommand(workbookView.RangeSelection, ((ColorToolStripButton)sender).SelectedColor));
        }

        private void OnCellBorderClick(object sender, EventArgs e) {
            workbookView.ActiveCommandManager.Execute(new SetCellBorderCommand(workbookView.RangeSelection, ((ColorToolStripButton)sender).SelectedColor));
        }

        private void OnCalculateClick(object sender, EventArgs e) {
            Calculate();
        }

        /// <summary>
        /// The three calculate methods call the matching workbook-set recalculation under the view
        /// lock. The finally block releases the lock even when the calculation throws.
        /// </summary>
        private void Calculate() {
            workbookView.GetLock();
            try {
                workbookView.ActiveWorkbookSet.Calculate();
            }
            finally {
                workbookView.ReleaseLock();
            }
        }

        private void OnCalculateFullClick(object sender, EventArgs e) {
            CalculateFull();
        }

        private void CalculateFull() {
            workbookView.GetLock();
            try {
                workbookView.ActiveWorkbookSet.CalculateFull();
            }
            finally {
                workbookView.ReleaseLock();
            }
        }

        private void OnCalculateFullRebuildClick(object sender, EventArgs e) {
            CalculateFullRebuild();
        }

        private void CalculateFullRebuild() {
            workbookView.GetLock();
            try {
                workbookView.ActiveWorkbookSet.CalculateFullRebuild();
            }
            finally {
                workbookView.ReleaseLock();
            }
        }

        private void PromptAddEscalationFactor(object sender, EventArgs e) {
            // Without a case file there are no terms to build the dialog from, so nothing is
            // shown.
            if (caseFile == null) {
                return;
            }
            string caption = caseFile.ToTerm(TermKeys.SpreadSheetControl_AddEscalationFactorM);
            string message = caseFile.ToTerm(TermKeys.SpreadSheetControl_DoYouWantToEnableAddingEscalationFactorMAndEscalationFactor);
            // The default button is the third one, Cancel.
            DialogResult result = MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
            // Only Yes or No changes AddEscalationFactor. Cancel or closing the dialog leaves the
            // setting as it was.
            if (result == DialogResult.Yes) AddEscalationFactor = true; else if (result == DialogResult.No) AddEscalationFactor = false;
        }

        private void RefreshEmptySelectionState() {
        }

        private void OnRangeSelectionChanged(object sender, RangeSelectionChangedEventArgs e) {
            // The selection kind is recorded before the refresh, which is given the active
            // worksheet.
            if (workbookView.RangeSelection != null) selectionKind = SpreadsheetPanel.SelectionKind.Cells; else selectionKind = SpreadsheetPanel.SelectionKind.None;
            RefreshControlStates(workbookView.ActiveWorksheet);
            RefreshEmptySelectionState();
        }

        private void OnShapeSelectionChanged(object sender, ShapeSelectionChangedEventArgs e) {
            // A shape selection event sets the kind to Shapes, or to None when no shapes are
            // selected.
            if (workbookView.ShapeSelection != null) selectionKind = SpreadsheetPanel.SelectionKind.Shapes; else selectionKind = SpreadsheetPanel.SelectionKind.None;
            RefreshControlStates(workbookView.ActiveWorksheet);
        }

        /// <summary>
        /// Fills value with a trimmed string, never null, and fills color, which stays Color.Empty
        /// unless FormatCellValue changes it.
        /// </summary>
        public void ResolveCellValue(Entity entity, string columnName, out string value, out Color color) {
            // Without a case file or a visible chart explorer, the first non-blank source wins:
            // result data, then user data, then the calculation default. For example, a result of
            // "  " trims to "" and falls through to user data.
            if (CaseFile == null || !ChartExplorerVisible) {
                value = "";
                color = Color.Empty;
                if (entity.UserData.Results[columnName] != null) value = entity.UserData.Results[columnName].Trim();
                if (value != "") return;
                if (entity.UserData[columnName] != null) value = entity.UserData[columnName].Trim();
                if (value != "") return;
                value = entity.UserData.GetDefaultValueForCalculations(columnName);
                if (value == null) value = "";
            }
            else {
                // In this branch result data is never read, and only user data or the default can
                // begin with the resource-string prefix that triggers a worksheet read.
                value = "";
                color = Color.Empty;
                if (entity.UserData[columnName] != null) value = entity.UserData[columnName].Trim();
                // A user value is returned as is unless it is blank or starts with the
                // resource-string prefix.
                if (value != "" && !value.StartsWith(StringTable.GetResourceString(159814))) return;
                if (value == "") {
                    value = entity.UserData.GetDefaultValueForCalculations(columnName);
                    if (value == null) value = "";
                }
                // A value with the prefix is resolved from the worksheet written for the entity's
                // type. The cell is at the entity's row, with its column shifted by the user-data
                // column offset for columnName.
                if (value.StartsWith(StringTable.GetResourceString(159814))) {
                    workbookView.GetLock();
                    try {
                        int row;
                        int column;
                        IWorksheet sheet = BowTieSheetWriter.Instance.FindSheet(entity.GetType());
                        if (sheet != null && BowTieSheetWriter.Instance.TryGetCellPosition(entity, out row, out column)) {
                            int offset = BowTieSheetWriter.Instance.GetUserDataColumnIndex(entity, columnName);
                            object cellValue = sheet.Cells[row, column + offset].Value;
                            // FormatCellValue receives the raw cell value and can replace both
                            // value and color through ref.
                            FormatCellValue(cellValue, ref value, ref color);
                        }
                    }
                    catch { }
                    finally {
                        workbookView.ReleaseLock();
                    }
                }
            }
        }
    }
}
