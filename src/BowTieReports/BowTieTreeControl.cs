/*
 * Hosts a column list view of nested items whose columns may carry Operation tags. It counts items
 * and cells recursively, maps a sub-item to the column at the same index, and reorders the
 * displayed Operation columns to match the order from GetAllOperations. Matrix event handlers and
 * selection notification do nothing while no matrix is assigned. Dispose detaches the matrix
 * events before releasing components.
 */
#pragma warning disable 1591

namespace ActionEnumeration
{
    #region Using Directives

    using System;
    using System.Windows.Forms;

    using Tordaza.BowTieXP.Data;
    using Tordaza.BowTieXP.Data.UI;
    using Tordaza.Windows.Forms;

    #endregion

    public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
    {
        private void SortItems(ClvItemCollection a_items)
        {
            // Sorting is skipped for empty or single-item collections.
            if (a_items.Count > 1)
                a_items.Sort(new ColumnItemComparer(), false);
        }

        private void OnMatrixAssigned(object sender, EventArgs e)
        {
            // Both matrix handlers ignore the event until a matrix exists.
            if (matrix == null)
                return;

            SelectNextMatch();
        }

        private void OnMatrixChanged(object sender, EventArgs e)
        {
            if (matrix == null)
                return;

            SelectPreviousMatch();
        }

        /// <summary>
        /// Get the total cell count: the number of columns times the number
        /// of items, nested items included.
        /// </summary>
        public int TotalCellCount
        {
            get
            {
                // For example, 3 columns and 2 top-level items that each have one child give 3 *
                // (2 * (1 + 1)) = 12.
                return columnListView.Columns.Count * CountAllItems();
            }
        }

        int CountAllItems()
        {
            int l_total = 0;

            foreach (ClvItem l_item in this.columnListView.Items)
                l_total += 1 + CountChildItems(l_item);

            return l_total;
        }

        /// <summary>
        /// Counts every descendant but not the item itself, recursing once per nesting level; a
        /// leaf returns 0.
        /// </summary>
        int CountChildItems(ClvItem a_item)
        {
            int l_total = a_item.Items.Count;

            foreach (ClvItem l_item in a_item.Items)
                l_total += CountChildItems(l_item);

            return l_total;
        }

        /// <summary>
        /// Get the ClvColumnHeader for the specified ClvSubItem.
        /// </summary>
        ClvColumnHeader GetColumnForSubItem(ClvSubItem a_subItem)
        {
            if (a_subItem == null)
                return null;

            if (a_subItem.Item.ListView == null)
                return null;

            // A sub-item's position among its item's sub-items is taken as its column index; a
            // sub-item not found or past the last column yields null.
            int l_index = a_subItem.Item.SubItems.IndexOf(a_subItem);

            if (l_index >= 0 && l_index < a_subItem.Item.ListView.Columns.Count)
                return a_subItem.Item.ListView.Columns[l_index];

            return null;
        }

        EntityList<Operation> GetOperationColumns()
        {
            EntityList<Operation> l_result = new EntityList<Operation>();

            // Columns are read in on-screen display order, and only those tagged with an Operation
            // are kept.
            foreach (ClvColumnHeader l_column in
                this.columnListView.GetColumnsInCurrentDisplayOrder())
                if (l_column.Tag is Operation)
                    l_result.Add(l_column.Tag as Operation);

            return l_result;
        }

        void ReorderColumns()
        {
            if (matrix == null)
                return;

            this.columnListView.Refresh();

            // get the current column order right now:
            EntityList<Operation> l_current = GetOperationColumns();
            EntityList<Operation> l_intended = GetAllOperations();

            int[] l_indices = Entity.DeduceListOrder(l_current, l_intended);

            if (Entity.NeedsReordering(l_indices))
            {
                // first value is the leading column, which hasn't
                // been adjusted during this process:
                int[] l_newIndexOrder = new int[l_indices.Length + 1];
                // Position 0 stays the leading column, and each deduced index is shifted by one
                // past it; for example, deduced indices [1, 0] become [0, 2, 1].
                l_newIndexOrder[0] = 0;

                for (int i = 0; i < l_indices.Length; i++)
                    l_newIndexOrder[i + 1] = l_indices[i] + 1;

                this.columnListView.ReorderColumnDisplayOrder(l_newIndexOrder);
            }
        }

        /// <summary>
        /// Notification that the selection has changed.
        /// </summary>
        public event EntityPickerRelay SelectionChanged2
        {
            add { entityPickerRelay += value; }
            remove { entityPickerRelay -= value; }
        }

        private void NotifySelectionChanged(
                        Type a_type)
        {
            if (matrix == null)
                return;

            // Subscribers receive the current matrix and the requested item type; nothing is
            // raised without subscribers or with a null type.
            if (entityPickerRelay != null && matrix != null && a_type != null)
            {
                MatrixSelectionEventArgs l_args = new MatrixSelectionEventArgs();
                l_args.Matrix = matrix;
                l_args.ItemType = a_type;
                entityPickerRelay(this, l_args);
            }
        }

        void AutoSizeOperationColumns()
        {
            foreach (ClvColumnHeader l_header in columnListView.Columns)
            {
                // The exact type test skips columns whose tag is a subclass of Operation, unlike
                // the is test in GetOperationColumns.
                if (l_header.Tag != null &&
                    l_header.Tag.GetType() == typeof(Operation))
                {
                    l_header.AutoSizeWidth(false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Events are detached only when a matrix is assigned.
                if (matrix != null)
                    DetachEvents();

                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
