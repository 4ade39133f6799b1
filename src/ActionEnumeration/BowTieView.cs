using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A check list of a fixed set of entities (one item each), from which the user picks one or more.
    /// </summary>
    internal sealed class BowTieView : UserControl
    {
        private readonly CheckedListBox checkList;

        public BowTieView()
        {
            checkList = new CheckedListBox();
            checkList.Dock = DockStyle.Fill;
            checkList.CheckOnClick = true;
            checkList.IntegralHeight = false;
            // ItemCheck fires before the item's state changes, so the event is raised after it.
            checkList.ItemCheck += (s, e) => BeginInvokeIfCreated(OnSelectionChanged);
            Controls.Add(checkList);
        }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// True when at least one entity is checked.
        /// </summary>
        public bool EnableOkButton
        {
            get { return checkList.CheckedItems.Count > 0; }
        }

        public void AddButtons<T>(Entity[] entities) where T : Entity
        {
            checkList.BeginUpdate();
            checkList.Items.Clear();
            foreach (Entity entity in entities)
                checkList.Items.Add(entity);
            checkList.EndUpdate();
            OnSelectionChanged();
        }

        public void ClearSelection()
        {
            for (int i = 0; i < checkList.Items.Count; i++)
                checkList.SetItemChecked(i, false);
        }

        public void SelectEntities(IEnumerable<Entity> entities)
        {
            HashSet<Entity> toSelect = new HashSet<Entity>(entities);
            for (int i = 0; i < checkList.Items.Count; i++)
                if (toSelect.Contains(checkList.Items[i]))
                    checkList.SetItemChecked(i, true);
        }

        /// <summary>
        /// The checked entities of type T, in list order.
        /// </summary>
        public List<T> Selected<T>() where T : Entity
        {
            return checkList.CheckedItems.OfType<T>().ToList();
        }

        /// <summary>
        /// The entities of type T that the listed entities (checked or not) are grouped under, each once.
        /// </summary>
        public List<T> Layer<T>() where T : Entity
        {
            return checkList.Items.OfType<Entity>().Select(entity => entity.GetNearestParent<T>()).Where(group => group != null).Distinct().ToList();
        }

        private void BeginInvokeIfCreated(System.Action action)
        {
            if (IsHandleCreated) BeginInvoke(action);
            else action();
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }
    }
}
