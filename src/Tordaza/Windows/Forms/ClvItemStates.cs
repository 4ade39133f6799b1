namespace Tordaza.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class to remember and restore the item states of ClvListView.
    /// </summary>
    public class ClvItemStates
    {
        #region Fields (4)

        private List<object> selected;
        private List<object> expanded;
        private readonly Func<object, object, bool> isEquivalentFunction;

        private readonly ClvListView lvw;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Create the class and store the list view for later use.
        /// </summary>
        /// <param name="clvlvw">The list view control.</param>
        /// <param name="isEquivalentFunction">Func object to decide, if two Tags are equivalent.</param>
        public ClvItemStates(ClvListView clvlvw, Func<object, object, bool> isEquivalentFunction)
        {
            lvw = clvlvw;
            this.isEquivalentFunction = isEquivalentFunction;
        }

        #endregion Constructors

        #region Methods (6)

        // Public Methods (4) 

        /// <summary>
        /// Clears remembered data.
        /// </summary>
        public void Clear()
        {
            selected = null;
            expanded = null;
        }

        /// <summary>
        /// Reset storage and store the current item states.
        /// </summary>
        public void Remember()
        {
            selected = new List<object>();
            expanded = new List<object>();
            // Tags that are null cannot be matched later, so they are skipped.
            foreach (ClvItem slvi in lvw.SelectedItems.ToArray())
            {
                object t = slvi.Tag;
                if (t != null)
                    selected.Add(t);
            }
            AddExpandedItems(lvw.Items);
        }

        /// <summary>
        /// Tries to restore the previously remembered item states. 
        /// </summary>
        /// <param name="withRemove">Remove any data, that wa sused for restoring states</param>
        /// <param name="maxLevel">The maximum level in the tree, where states are restroed.</param>
        public void Restore(bool withRemove = true, int maxLevel = -1)
        {
            RestoreItems(lvw.Items, withRemove, maxLevel);
        }

        /// <summary>
        /// Tries to restore an item states for an item, that was added after calling remember().
        /// </summary>
        /// <param name="item">The item to be restored.</param>
        /// <param name="withRemove">Remove any data, that was used for restoring states.</param>
        public void RestoreSingleItem(ClvItem item, bool withRemove = true)
        {
            // Does nothing before Remember or after Clear.
            if (selected == null || expanded == null)
                return;
            object t = item.Tag;
            // Null tags are never stored, so a null result here always means no match.
            object sdbo = selected.FirstOrDefault(s => isEquivalentFunction(s, t));
            if (sdbo != null)
            {
                // States are only ever set to true here; unmatched items keep their current
                // selection and expansion.
                item.Selected = true;
                // Removing the used entry lets each remembered tag restore at most one item, even
                // when several items are equivalent to it.
                if (withRemove)
                    selected.Remove(sdbo);
            }

            object edbo = expanded.FirstOrDefault(s => isEquivalentFunction(s, t));
            if (edbo != null)
            {
                item.Expanded = true;
                if (withRemove)
                    expanded.Remove(edbo);
            }
        }

        // Private Methods (2) 

        /// <summary>
        /// Rememter expanded items.
        /// </summary>
        /// <param name="items"> The item collection to iterate through.</param>
        private void AddExpandedItems(ClvItemCollection items)
        {
            // Only expanded items are descended into, so rows under a collapsed parent are never
            // recorded.
            foreach (ClvItem item in items.Where(ei => ei.Expanded))
            {
                object t = item.Tag;
                if (t != null)
                    expanded.Add(t);
                AddExpandedItems(item.Items);
            }
        }

        /// <summary>
        /// Helper function to restore the states.
        /// </summary>
        /// <param name="items">Item collection to be restored.</param>
        /// <param name="withRemove">Remove any data, that wa sused for restoring states</param>
        /// <param name="maxLevel">The maximum level in the tree, where states are restroed.</param>
        private void RestoreItems(ClvItemCollection items, bool withRemove, int maxLevel)
        {
            // Does nothing before Remember or after Clear.
            if (selected == null || expanded == null)
                return;

            if (maxLevel == 0)
                return;

            foreach (ClvItem item in items)
            {
                RestoreSingleItem(item, withRemove);
                // maxLevel counts down once per tree level and stops at zero, so the default -1
                // never reaches zero and restores every depth. For example, maxLevel 2 restores
                // the top-level items and their direct children only.
                RestoreItems(item.Items, withRemove, maxLevel - 1);
            }
        }

        #endregion Methods
    }
}
