/*
 * Keeps a column-list view in step with an operations matrix, where each column after the first
 * stands for an operation and each row for an operation, bow-tie element or risk factor.
 * RebuildTree2 drives a full refresh. It reads the operation and risk-factor sets from the matrix,
 * drops columns for operations that have gone, builds the headers, rebuilds the row groups for
 * each matrix mode, then pushes the stored matrix values into the cells. Every cell after the
 * first carries a SubItemCell tag holding whether a value is allowed and which value is selected.
 * While the control is suspended, refresh requests only set deferred flags. Column widths and the
 * category menu are also kept here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Microsoft.Win32;

namespace ActionEnumeration
{
    public sealed partial class BowTieTreeControl : UserControl, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl, Tordaza.BowTieXP.Data.UI.IEntitySelector
    {
        /// <summary>
        /// Walks depth-first in pre-order, so each parent comes just before its descendants; a null
        /// parent starts from the list view's top-level items. For example, A with children B
        /// (which holds D) and C flattens to A, B, D, C.
        /// </summary>
        private ArrayList FlattenItems(ClvItem parent)
        {
            ArrayList result = new ArrayList();
            ClvItemCollection items;
            if (parent != null) items = parent.Items; else items = columnListView.Items;
            if (items.Count > 0)
            {
                foreach (ClvItem item in items)
                {
                    result.Add(item);
                    result.AddRange(FlattenItems(item));
                }
            }
            return result;
        }
        public void ExpandAll()
        {
            // Batching inside BeginUpdate/EndUpdate makes the list repaint once instead of once
            // for each expanded row.
            columnListView.BeginUpdate();
            foreach (ClvItem item in columnListView.Items)
            {
                ExpandItem(item);
            }
            columnListView.EndUpdate();
        }
        private void ExpandItem(ClvItem item)
        {
            item.Expanded = true;
            foreach (ClvItem child in item.Items)
            {
                ExpandItem(child);
            }
        }
        public void CollapseExceptGroups()
        {
            columnListView.BeginUpdate();
            // Types are matched exactly through GetType, so a subclass of BowTieGroup would still
            // be collapsed.
            Type[] keepExpandedTypes = new Type[]{typeof(BowTieGroup)};
            foreach (ClvItem item in columnListView.Items)
            {
                CollapseItem(item, keepExpandedTypes);
            }
            editorButtonPanel.Visible = false;
            columnListView.EndUpdate();
        }
        private void CollapseItem(ClvItem item, Type[] keepExpandedTypes)
        {
            // A tagged item collapses unless its tag type is in the keep list. An untagged item
            // collapses only if it is dragItem; other untagged rows keep their current state.
            // Children are visited either way.
            if (item.Tag != null || (Object)item == (Object)dragItem)
            {
                if (item.Tag != null && Array.IndexOf<Type>(keepExpandedTypes, item.Tag.GetType()) < 0)
                {
                    item.Expanded = false;
                }
                else if (item.Tag == null)
                {
                    item.Expanded = false;
                }
            }
            foreach (ClvItem child in item.Items)
            {
                CollapseItem(child, keepExpandedTypes);
            }
        }
        private void SaveColumnWidths()
        {
            // Only columns tagged with an Operation are written back; the first column and any
            // other headers are skipped. BuildColumns reads SoobColumnWidth again when it creates
            // a header with horizontal text.
            foreach (ClvColumnHeader header in columnListView.Columns)
            {
                if (header.Tag != null && header.Tag.GetType() == typeof(Operation))
                {
                    Operation operation = (Operation)header.Tag;
                    operation.SoobColumnWidth = header.Width;
                }
            }
        }
        public void SaveLayout()
        {
            SaveColumnWidths();
        }
        private void RebuildCategoryMenu() 
        {
            if (!this.DesignMode)
            {
                // Handlers are detached before Clear so the removed items no longer hold delegates
                // to this control; in the designer the menu is left untouched.
                foreach (ToolStripItem existing in categoryMenu.Items) existing.Click -= new EventHandler(OnCategoryMenuItemClick); 
                categoryMenu.Items.Clear(); 
                if (matrix != null)
                {
                    foreach (SoobCategory category in matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories)
                    {
                        ToolStripMenuItem menuItem = new ToolStripMenuItem(category.Description);
                        menuItem.Tag = category;
                        menuItem.Image = CreateCategoryIcon(category);
                        menuItem.Click += new EventHandler(OnCategoryMenuItemClick);
                        categoryMenu.Items.Add(menuItem);
                    } 
                }
            }
        }
        private Bitmap CreateCategoryIcon(SoobCategory category)
        {
            // The bitmap is first cleared to transparent so the corners around the box stay
            // see-through.
            Brush transparentBrush = new SolidBrush(Color.Transparent); 
            Brush fillBrush = new SolidBrush(category.Color); 
            Pen borderPen = new Pen(category.TextColor, 2); 
            Bitmap bitmap = new Bitmap(16, 16); 
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                Rectangle bounds = new Rectangle(new Point(0, 0), bitmap.Size); 
                graphics.FillRectangle(transparentBrush, bounds); 
                int margin = 2; 
                // With a pen width of 2 and a margin of 2, the box is x=1, y=2, width 14 and
                // height 12 on the 16x16 bitmap; the border is drawn centred on those edges.
                Rectangle box = new Rectangle(Convert.ToInt32(borderPen.Width - 1), margin, bitmap.Size.Width - Convert.ToInt32(borderPen.Width), bitmap.Size.Height - 2 * margin); 
                graphics.FillRectangle(fillBrush, box); 
                graphics.DrawRectangle(borderPen, box); 
                graphics.Flush(); 
            }
            return bitmap; 
        }
        private void ApplySoobValue(SoobValue value)
        {
            if (matrix == null) return; 
            // Values for cells the matrix does not allow to be filled are ignored before any cell
            // lookup.
            bool allowed = matrix.IsAllowedFillableField(value.X, value.Y, fillableOperations, allowedOperations); 
            if (!allowed) return; 
            ClvSubItem cell = FindCell(value.X, value.Y); 
            // A diagonal cell (an operation against itself) never takes a value.
            if ((object)value.X != (object)value.Y)
            {
                if (cell != null)
                {
                    SubItemCell cellTag = (SubItemCell)cell.Tag; 
                    // The value is stored only if the cell accepts values, differs by reference
                    // from the current one and has a non-null category. ShowCellValue then redraws
                    // whatever ends up selected, even when nothing changed.
                    if (cellTag.ValueAllowed && ((object)cellTag.SelectedValue != (object)value))
                    {
                        if (value != null && value.Category != null && value.Category.IsNullValue == false)
                        {
                            cellTag.SelectedValue = value;
                        }
                    }
                    ShowCellValue(cell, cellTag.SelectedValue); 
                    // When the two operations form a pair, the transposed cell (Y, X) gets the
                    // same update, so both halves of the matrix show the value.
                    if (IsOperationPair(value.X, value.Y))
                    {
                        ClvSubItem mirrorCell = FindCell(value.Y, value.X); 
                        if (mirrorCell != null)
                        {
                            cellTag = (SubItemCell)mirrorCell.Tag; 
                            if (cellTag.ValueAllowed && ((object)cellTag.SelectedValue != (object)value))
                            {
                                if (value != null && value.Category != null && value.Category.IsNullValue == false)
                                {
                                    cellTag.SelectedValue = value;
                                }
                            }
                            ShowCellValue(mirrorCell, cellTag.SelectedValue); 
                        }
                    }
                }
            }
        }
        private void EnsureSubItems(ClvItem item)
        {
            // This pads the row with empty sub-items up to the column count; surplus sub-items are
            // never removed.
            int columnCount = columnListView.Columns.Count; 
            for (; item.SubItems.Count < columnCount; )
            {
                ClvSubItem subItem = new ClvSubItem(); 
                item.SubItems.Add(subItem);
            }

        }
        private void InitializeSubItems(ClvItem item)
        {
            InitializeSubItems(item, true);
        }
        private void InitializeSubItems(ClvItem item, bool valueAllowed)
        {
            EnsureSubItems(item); 
            // Index 0 is the row's own label, so cells start at 1. Only cells without a tag get a
            // new SubItemCell, which means existing cells keep their selected value and
            // ValueAllowed; the valueAllowed argument affects only newly created cells.
            for (int index = 1; index < item.SubItems.Count; index++)
            {
                if (item.SubItems[index].Tag == null)
                {
                    SubItemCell cell = new SubItemCell(item.SubItems[index]); 
                    item.SubItems[index].Tag = cell; 
                    cell.ValueAllowed = valueAllowed;
                }
            }
        }
        private void CommitMatrix()
        {
            // While suspended, the refresh is only recorded; otherwise the current matrix is
            // assigned again through the Matrix property.
            if (isSuspended)
            {
                deferredValueRefresh = true;
            }
            else Matrix = matrix; 
        }
        private void RebuildTree2()
        {
            if (isSuspended)
            {
                deferredCategoryRefresh = true;
            }
            else
            {
                // The added and removed lists are reset on every unsuspended call, before the
                // null-matrix check.
                removedItems = new List<ClvItem>(); 
                addedItems = new List<ClvItem>(); 
                if (matrix == null) return; 
                // The order matters. The collections must be filled before AddMissingColumns and
                // BuildColumns read operationIndices. Columns must exist before the operation rows
                // are built, because UpdateOperationRow walks the columns. ApplyValues runs after
                // all rows exist so that FindCell can locate their cells.
                DetermineCollections(); 
                AddMissingColumns(); 
                columnListView.BeginUpdate(); 
                UpdateRootItemText(); 
                RebuildFilterOptions(); 
                BuildColumns(); 
                AddOperationsVsOperations(); 
                UpdateOperationsGroup();
                // Each row group is added only when its flag is set in the MatrixMode bit mask;
                // the group headers are updated regardless.
                if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsOperations) == SoobMatrix.MatrixModeEnum.OpsVsOperations) AddOperationTree();     
                UpdateBowTieGroup();
                if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsBowTie) == SoobMatrix.MatrixModeEnum.OpsVsBowTie)
                {
                    RebuildTree();                              
                    PruneEmptyNodes();    
                }
                UpdateOrfGroup();                                      
                if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsORF) == SoobMatrix.MatrixModeEnum.OpsVsORF) RefreshOperationalRiskFactors();    
                ApplyValues();                                      
                RebuildItems();                                                
                if (activeFilter != null)
                {
                    // When the filter names an operation, that column is auto-sized, since
                    // BuildColumns hides every other operation column.
                    columnListView.SetFilter(activeFilter);
                    if (activeFilter.Operation != null)
                    {
                        ClvColumnHeader header = FindColumnHeader(activeFilter.Operation);
                        if (header != null)
                        {
                            header.AutoSizeWidth(false);
                        } 
                    } 
                    ApplyFilterToItems(columnListView.Items); 
                }
                else
                {
                    columnListView.SetFilter(null); 
                } 
                editorButtonPanel.Visible = false; 
                columnListView.EndUpdate(); 
                // ReorderColumns runs after EndUpdate, outside the batched update.
                ReorderColumns();
            }
        }
        private void AddMissingColumns()
        {
            if (matrix == null) return; 
            // Despite its name, this step only removes columns whose operation is no longer in
            // operationIndices. They are collected first so the Columns collection is not changed
            // while it is being iterated.
            List<Operation> staleOperations = new List<Operation>(); 
            for (int column = 0; column < columnListView.Columns.Count; column++)
            {
                Operation operation = columnListView.Columns[column].Tag as Operation; 
                if (operation != null)
                {
                    if (!operationIndices.ContainsKey(operation))
                    {
                        staleOperations.Add(operation);
                    } 
                }
            }
            foreach (Operation operation in staleOperations)
            {
                RemoveOperationColumnsRecursive(operation);
            }

            // Hazard clean-up runs only when at least one column was removed.
            if (staleOperations.Count > 0) RemoveUninvolvedHazards();
        }
        private void AddOperationsVsOperations()
        {
            if (matrix != null && (matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsOperations) == SoobMatrix.MatrixModeEnum.OpsVsOperations)
            {
                List<Operation> obsoleteOperations = new List<Operation>();
                // Rows under dragItem whose operation is no longer in the matrix are gathered
                // first and then removed, so the item collections are not changed while being
                // walked.
                CollectTopLevelOperations(dragItem.Items, obsoleteOperations);
                foreach (Operation operation in obsoleteOperations)
                {
                    RemoveOperationNode(operation);
                }
            }
        }
        private void CollectTopLevelOperations(ClvItemCollection items, List<Operation> result)
        {
            // Rows whose tag is not an Operation are skipped along with their children. An
            // obsolete operation is reported once, even if it appears several times, and its
            // subtree is not descended; only still-valid rows are searched further.
            foreach (ClvItem item in items)
            {
                if (item.Tag is Operation)
                {
                    Operation operation = (Operation)item.Tag;
                    if (!operations.Contains(operation))
                    {
                        if (!result.Contains(operation))
                        {
                            result.Add(operation);
                        }
                    }
                    else
                    {
                        CollectTopLevelOperations(item.Items, result);
                    }
                }
            }
        }
        private void DetermineCollections()
        {
            DetermineOperationLists();
            DetermineRiskFactorLists();
        }
        private void DetermineRiskFactorLists()
        {
            matrix.DetermineORFCollections(operationalRiskFactors, riskFactors);
        }
        private void DetermineOperationLists()
        {
            matrix.DetermineOperationCollections(fillableOperations, operationIndices, allowedOperations, operations);
        }
        private EntityList<Operation> GetAllOperations()
        {
            // Flattens the whole operation hierarchy of the case file in pre-order, so parents
            // come before their sub-operations.
            EntityList<Operation> result = new EntityList<Operation>(); 
            AddOperationsRecursive(matrix.OwningBowTieCaseFile.OperationContainer.Operations, result); 
            return result;
        }
        private void AddOperationsRecursive(EntityList<Operation> source, EntityList<Operation> target)
        {
            foreach (Operation operation in source)
            {
                target.Add(operation);
                AddOperationsRecursive(operation.Operations, target);
            }
        }
        private void ApplyFilterToItems(ClvItemCollection items)
        {
        }
        private void ApplyValues()
        {
            if (matrix != null)
            {
                // Values are applied in the order the matrix stores them; a later value can
                // overwrite an earlier one only if it passes ApplySoobValue's checks.
                foreach (SoobValue value in matrix.SoobValues)
                {
                    ApplySoobValue(value); 
                } 
            }
        }
        private void BuildColumns()
        {
            EntityList<Operation> visibleOperations = new EntityList<Operation>(); 
            // Under an operation filter, only that operation's column stays visible; the list is
            // filled before the loop because visibility is set per header.
            if (activeFilter != null)
            {
                if (activeFilter.Operation != null)
                {
                    visibleOperations.Add(activeFilter.Operation);
                } 
            } 
            foreach (Operation operation in operationIndices.Keys)
            {
                // The dictionary value is the operation's nesting depth and is used only for
                // header indentation.
                int depth = operationIndices[operation]; 
                ClvColumnHeader header = FindColumnHeader(operation); 
                if (header == null)
                {
                    // A new header starts 100 px wide at 96 DPI, scaled to the current DPI. Its
                    // minimum width is the icon width plus 25 scaled pixels. Angled headers
                    // auto-size, while horizontal headers reuse the saved width only when it
                    // exceeds that minimum.
                    header = columnListView.Columns.Add(operation.Text, this.From96Dpi(100), ContentAlignment.BottomCenter); 
                    header.Tag = operation; 
                    header.MinimumWidth = iconBox.Width + this.From96Dpi(25);
                    if (columnListView.HeaderTextAngle != 0) header.AutoSizeWidth(false);
                    else
                    {
                        if (operation.SoobColumnWidth > header.MinimumWidth) header.Width = operation.SoobColumnWidth;
                    }
                } 
                string indent = ""; 
                Color backColor, foreColor;
                // One copy of the resource string is added per depth level; for depth 2 the text
                // gets two copies. It is placed before the name for a positive angle, after it for
                // a negative angle, and left off when the text is horizontal.
                for (int level = 0; level < depth; level++) indent += StringTable.GetResourceString(1623); 
                if (columnListView.HeaderTextAngle > 0) header.Text = indent   + operation.Text; 
                else if (columnListView.HeaderTextAngle < 0)header.Text = operation.Text + indent; 
                else header.Text = operation.Text;
                header.Visible = true; 
                backColor = SystemColors.Control; 
                foreColor = SystemColors.ControlText; 
                // Headers of typed operations take the type's colours; untyped ones fall back to
                // the system control colours.
                if (operation.Type.IsNullValue == false)
                {
                    backColor = operation.Type.Color; 
                    foreColor = operation.Type.TextColor;
                }
                header.ForeColor = foreColor; 
                header.BackColor = backColor; 
                if (activeFilter != null && activeFilter.Operation != null)
                {
                    header.Visible = visibleOperations.Contains(operation); 
                }
            }
        }
        private void AddOperationTree()
        {
            EntityList<Operation> topLevelOperations = new EntityList<Operation>(); 
            // Only top-level operations of the case file that are in the matrix's operation set
            // start the tree under dragItem.
            foreach (Operation operation in matrix.OwningBowTieCaseFile.OperationContainer.Operations)
            {
                if (operations.Contains(operation))
                {
                    topLevelOperations.Add(operation); 
                }
            }
            AddOperationItems(dragItem, topLevelOperations); 
        }
        private void AddOperationItems( ClvItem parent,  EntityList<Operation> children)
        {
            foreach (Operation operation in children)
            {
                // An operation outside the set is skipped together with its whole subtree, even if
                // some of its sub-operations are in the set.
                if (operations.Contains(operation))
                {
                    ClvItem item = GetOrCreateNode(parent, operation); 
                    InitializeSubItems(item); 
                    Color backColor = SystemColors.Window; 
                    Color foreColor = SystemColors.ControlText; 
                    if (operation.Type.IsNullValue == false)
                    {
                        backColor = operation.Type.Color; 
                        foreColor = operation.Type.TextColor;
                    }
                    item.SubItems[0].ForeColor = foreColor; 
                    item.SubItems[0].BackColor = backColor; 
                    UpdateOperationRow(item); 
                    AddOperationItems(item, operation.Operations); 
                } 
            }
            // Sorting runs after each level is filled, using the order of the given operation
            // list.
            SortItems(parent.Items, children);
        }
        private void UpdateOperationRow(ClvItem item)
        {
            InitializeSubItems(item); 
            if (item.Tag != null && item.Tag.GetType() == typeof(Operation))
            {
                Operation columnOperation; 
                Operation rowOperation = (Operation)item.Tag; 
                // Every column after the first is cast to Operation, so this assumes all further
                // columns are operation columns.
                for (int column = 1; column < columnListView.Columns.Count; column++)
                {
                    columnOperation = (Operation)columnListView.Columns[column].Tag; 
                    ClvSubItem subItem = item.SubItems[column]; 
                    SubItemCell cell = (SubItemCell)subItem.Tag; 
                    // There are three cases for each cell. It is shaded and locked when the column
                    // operation cannot be filled or the row operation is not allowed. It is reset
                    // in black and locked on the diagonal. Otherwise it is unlocked and shows its
                    // stored value. For example, row A against column A falls into the second case
                    // whenever both are permitted.
                    if (!fillableOperations.Contains(columnOperation) || !allowedOperations.Contains(rowOperation))
                    {
                        cell.ValueAllowed = false; 
                        ShadeSubItem(subItem);
                    }
                    else if ((object)columnOperation == (object)rowOperation)
                    {
                        cell.ValueAllowed = false; 
                        ResetSubItem(subItem, Color.Black);
                    }
                    else
                    {
                        cell.ValueAllowed = true; 
                        ShowCellValue(subItem, cell.SelectedValue);
                    }

                }
            }
        }
    }
}
