using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// What the case file tree hides: each item names a top-level collection (entity type, no
    /// property name) or a child collection (owner type and property name) that is not shown.
    /// </summary>
    public class TreeViewFilter
    {
        private readonly List<TreeViewFilterItem> items = new List<TreeViewFilterItem>();

        public event EventHandler Changed;

        public ReadOnlyCollection<TreeViewFilterItem> Items
        {
            get { return items.AsReadOnly(); }
        }

        /// <summary>
        /// Hides the collection the item names; an item naming an already hidden collection is
        /// not added again.
        /// </summary>
        public void AddItem(TreeViewFilterItem item)
        {
            if (IndexOf(item.EntityType, item.PropertyName) >= 0)
                return;
            items.Add(item);
            OnChanged();
        }

        /// <summary>
        /// Shows the collection the item names again.
        /// </summary>
        public void RemoveItem(TreeViewFilterItem item)
        {
            int index = IndexOf(item.EntityType, item.PropertyName);
            if (index < 0)
                return;
            items.RemoveAt(index);
            OnChanged();
        }

        public void ClearItems()
        {
            if (items.Count == 0)
                return;
            items.Clear();
            OnChanged();
        }

        public void CopyValuesFrom(TreeViewFilter source)
        {
            if (source == this)
                return;
            items.Clear();
            items.AddRange(source.items);
            OnChanged();
        }

        /// <summary>
        /// True when the top-level collection of this entity type is hidden.
        /// </summary>
        public bool HideTopLevelCollection(Type entityType)
        {
            return IndexOf(entityType, null) >= 0;
        }

        /// <summary>
        /// True when both filters hide the same collections, in any order.
        /// </summary>
        internal bool IsEquivalent(TreeViewFilter other)
        {
            if (other.items.Count != items.Count)
                return false;
            foreach (TreeViewFilterItem item in other.items)
                if (IndexOf(item.EntityType, item.PropertyName) < 0)
                    return false;
            return true;
        }

        private int IndexOf(Type entityType, string propertyName)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].EntityType == entityType && items[i].PropertyName == propertyName)
                    return i;
            return -1;
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("TreeViewFilter");
            writer.WriteValue("Count", items.Count);
            foreach (TreeViewFilterItem item in items)
            {
                writer.BeginElement("TreeViewFilterItem");
                writer.WriteValue("EntityType", item.EntityType.FullName);
                // A top-level item has no property name; it is written as the empty string.
                writer.WriteValue("PropertyName", item.PropertyName ?? "");
                writer.EndElement();
            }
            writer.EndElement();
        }

        /// <summary>
        /// Items whose entity type no longer exists are skipped.
        /// </summary>
        internal void ReadFromXml(XmlCaseReader reader)
        {
            items.Clear();
            reader.BeginElement("TreeViewFilter");
            int count = reader.ReadIntElement("Count");
            for (int i = 0; i < count; i++)
            {
                reader.BeginElement("TreeViewFilterItem");
                Type entityType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(reader.ReadStringElement("EntityType"));
                string propertyName = reader.ReadStringElement("PropertyName");
                reader.EndElement();
                if (entityType != null)
                    AddItem(new TreeViewFilterItem(entityType, propertyName == "" ? null : propertyName));
            }
            reader.EndElement();
        }
    }

    /// <summary>
    /// One hidden collection of a TreeViewFilter. A null property name stands for the top-level
    /// collection of the entity type.
    /// </summary>
    public class TreeViewFilterItem
    {
        private readonly Type entityType;
        private readonly string propertyName;

        public TreeViewFilterItem(Type entityType, string propertyName)
        {
            this.entityType = entityType;
            this.propertyName = propertyName;
        }

        public Type EntityType
        {
            get { return entityType; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }
    }
}
