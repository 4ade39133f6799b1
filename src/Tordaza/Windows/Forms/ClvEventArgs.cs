namespace Tordaza.Windows.Forms
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public delegate void ClvListViewEventHandler(object sender, ClvEventArgs e);

    public delegate void ClvListViewCancelEventHandler(object sender, ClvCancelEventArgs e);

    /// <summary>
    /// Item is null for AfterColumnClick. MouseButton is None for expand, collapse and keyboard
    /// events.
    /// </summary>
    public class ClvEventArgs : EventArgs
    {
        public ClvEventArgs(ClvListView listView, ClvItem item, Point mousePosition, MouseButtons mouseButton)
        {
            ClvListView = listView;
            Item = item;
            MousePosition = mousePosition;
            MouseButton = mouseButton;
        }

        public ClvListView ClvListView { get; }
        public ClvItem Item { get; }
        /// <summary>Mouse position in client coordinates of the list.</summary>
        public Point MousePosition { get; }
        public MouseButtons MouseButton { get; }
    }

    public class ClvCancelEventArgs : CancelEventArgs
    {
        public ClvCancelEventArgs(ClvListView listView, ClvItem item)
        {
            ClvListView = listView;
            Item = item;
        }

        public ClvListView ClvListView { get; }
        public ClvItem Item { get; }
    }

    /// <summary>
    /// Decides which rows of a ClvListView are shown.
    /// </summary>
    public interface IClvFilter
    {
        /// <summary>
        /// Called for every row, child rows included. A child row is only shown if its parent is
        /// shown and expanded too.
        /// </summary>
        bool Belongs(ClvItem item);
    }

    /// <summary>
    /// The selected rows of a ClvListView; adding or removing a row selects or deselects it.
    /// </summary>
    public class ClvSelectedItemCollection : Collection<ClvItem>
    {
        private readonly ClvListView listView;

        internal ClvSelectedItemCollection(ClvListView listView) { this.listView = listView; }

        protected override void InsertItem(int index, ClvItem item)
        {
            // A row already in the selection is not added twice and raises no event.
            if (Contains(item)) return;
            base.InsertItem(index, item);
            item.SetSelectedFlag(true);
            listView.OnSelectionChanged();
        }

        protected override void SetItem(int index, ClvItem item)
        {
            // Going through RemoveItem and InsertItem deselects the old row and selects the new
            // one, raising SelectionChanged twice.
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].SetSelectedFlag(false);
            base.RemoveItem(index);
            listView.OnSelectionChanged();
        }

        protected override void ClearItems()
        {
            // Clearing an empty selection raises no event.
            if (Count == 0) return;
            foreach (ClvItem item in this) item.SetSelectedFlag(false);
            base.ClearItems();
            listView.OnSelectionChanged();
        }
    }
}
