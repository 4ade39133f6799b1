using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The row helpers the overviews share: entity rows found or made under a parent row, sorted by the order of
    /// EntityTypes and then by text, removed in bulk; cells without a single value or with the null value; the
    /// org-unit filter and the org-unit nodes to highlight.
    /// </summary>
    public abstract partial class EntityOverviewBase
    {
        private int updateDepth;
        private HashSet<ClvItem> staleItems;
        private HashSet<object> expandedTags;

        /// <summary>The rows last found or added, by tag; a quicker way to a row than searching its parent.</summary>
        protected Dictionary<object, ClvItem> ItemCache { get; } = new Dictionary<object, ClvItem>();

        /// <summary>The entity types the overview lists, in their sort order. Changes to entities of other
        /// types leave the rows as they are; null lists every type.</summary>
        protected Type[] EntityTypes { get; set; }

        /// <summary>Whether the overview follows the org-unit filter (OrgUnitFilter).</summary>
        public bool CanApplyOrgUnitFilter { get; protected set; }

        /// <summary>The org units the rows are limited to; null shows all.</summary>
        public IEnumerable<OrgUnit> OrgUnitFilter { get; set; }

        /// <summary>The guids of the org units whose nodes the org-unit tree highlights for this overview.</summary>
        public IEnumerable<Guid> HighLightOrgUnitNodes { get; protected set; }

        /// <summary>Stops the list drawing while rows change; calls nest.</summary>
        protected void BeginUpdate()
        {
            if (updateDepth++ == 0) ListView.BeginUpdate();
        }

        /// <summary>Ends an update; the outermost one removes the rows that a prepared populate did not refresh.</summary>
        protected void EndUpdate()
        {
            if (updateDepth > 0 && --updateDepth == 0)
            {
                if (staleItems != null)
                {
                    RemoveItemsFromTree(staleItems.ToArray());
                    staleItems = null;
                }
                ListView.EndUpdate();
            }
        }

        /// <summary>Before the rows are filled again: every row counts as stale until it is found, added or
        /// refreshed, and the outermost EndUpdate removes the stale ones (outside an update nothing is marked).</summary>
        protected void PreparePopulate()
        {
            if (updateDepth == 0) return;
            staleItems = new HashSet<ClvItem>();
            MarkStale(ListView.Items);
        }

        private void MarkStale(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                staleItems.Add(item);
                MarkStale(item.Items);
            }
        }

        /// <summary>Keeps the row (and the rows above it) through a prepared populate.</summary>
        protected void RefreshItem(ClvItem item)
        {
            if (staleItems == null) return;
            for (ClvItem row = item; row != null; row = row.ParentItem) staleItems.Remove(row);
        }

        /// <summary>Empties the list, remembering which rows were expanded (see RestoreTreeState).</summary>
        protected void ClearItems()
        {
            expandedTags = new HashSet<object>();
            RememberExpanded(ListView.Items);
            ItemCache.Clear();
            ListView.Items.Clear();
        }

        private void RememberExpanded(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                if (item.Expanded && item.Tag != null) expandedTags.Add(item.Tag);
                RememberExpanded(item.Items);
            }
        }

        /// <summary>Expands again the rows whose tags were expanded when ClearItems emptied the list.</summary>
        protected void RestoreTreeState()
        {
            if (expandedTags == null) return;
            RestoreExpanded(ListView.Items);
            expandedTags = null;
        }

        private void RestoreExpanded(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                if (item.Tag != null && expandedTags.Contains(item.Tag)) item.Expanded = true;
                RestoreExpanded(item.Items);
            }
        }

        /// <summary>Gives the row a cell for each column, so every column's cell can be set.</summary>
        protected void InitializeItem(ClvItem item)
        {
            while (item.SubItems.Count < ListView.Columns.Count) item.SubItems.Add("");
        }

        /// <summary>The row tagged with tag under parent (the top rows when parent is null), or null.</summary>
        protected ClvItem FindItem(ClvItem parent, object tag)
        {
            ClvItem cached;
            if (tag != null && ItemCache.TryGetValue(tag, out cached) && cached.ParentItem == parent && cached.ListView == ListView)
            {
                RefreshItem(cached);
                return cached;
            }
            ClvItemCollection items = parent == null ? ListView.Items : parent.Items;
            foreach (ClvItem item in items)
                if (Equals(item.Tag, tag))
                {
                    if (tag != null) ItemCache[tag] = item;
                    RefreshItem(item);
                    return item;
                }
            return null;
        }

        /// <summary>The row of the entity under parent (the top rows when parent is null); a new row with the
        /// entity's text and tree image is added when there is none. A new row starts expanded as asked.</summary>
        protected ClvItem AddEntityItem(ClvItem parent, Entity entity, bool expanded)
        {
            return AddEntityItem(parent, entity, expanded, null);
        }

        /// <summary>As AddEntityItem, with text shown instead of the entity's own text when it is not null.</summary>
        protected ClvItem AddEntityItem(ClvItem parent, Entity entity, bool expanded, string text)
        {
            ClvItem item = FindItem(parent, entity);
            if (item == null)
            {
                item = new ClvItem(text ?? entity.ToString(), (int)entity.TreeViewImageIndex);
                item.Tag = entity;
                item.Font = StandardFont;
                (parent == null ? ListView.Items : parent.Items).Add(item);
                item.Expanded = expanded;
                ItemCache[entity] = item;
            }
            else
            {
                item.Text = text ?? entity.ToString();
                item.ImageIndex = (int)entity.TreeViewImageIndex;
            }
            InitializeItem(item);
            return item;
        }

        /// <summary>Removes the rows from the rows that hold them.</summary>
        protected void RemoveItemsFromTree(ClvItem[] items)
        {
            foreach (ClvItem item in items)
            {
                if (item.ParentItem != null) item.ParentItem.Items.Remove(item);
                else ListView.Items.Remove(item);
            }
        }

        /// <summary>Sorts the rows by the place of their entity's type in EntityTypes (rows of other tags
        /// first), then by text.</summary>
        protected void SortItems(ClvItemCollection items)
        {
            items.Sort(Comparer<ClvItem>.Create(CompareItems), false);
        }

        private int CompareItems(ClvItem x, ClvItem y)
        {
            int result = TypeRank(x).CompareTo(TypeRank(y));
            return result != 0 ? result : string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        private int TypeRank(ClvItem item)
        {
            if (!(item.Tag is Entity) || EntityTypes == null) return -1;
            for (int i = 0; i < EntityTypes.Length; i++)
                if (EntityTypes[i].IsInstanceOfType(item.Tag)) return i;
            return EntityTypes.Length;
        }

        /// <summary>Expands the rows, so a rebuilt tree opens at its first level.</summary>
        protected void InitializeClvItemCollectionExpanded(ClvItemCollection items)
        {
            foreach (ClvItem item in items) item.Expanded = true;
        }

        /// <summary>Empties a cell that has no single value to show.</summary>
        protected void ClearSubItem(ClvSubItem subItem)
        {
            subItem.Text = "";
            subItem.ForeColor = Color.Empty;
            subItem.BackColor = Color.Empty;
        }

        /// <summary>Shows the null value (nothing assigned) in a cell: empty, greyed.</summary>
        protected void SetNullValueSubItem(ClvSubItem subItem)
        {
            subItem.Text = "";
            subItem.ForeColor = SystemColors.GrayText;
            subItem.BackColor = Color.Empty;
        }

        /// <summary>Whether a change to the entity concerns the overview (its type is one of EntityTypes).</summary>
        protected bool IsListedType(object entity)
        {
            return EntityTypes == null || EntityTypes.Any(t => t.IsInstanceOfType(entity));
        }

        /// <summary>Whether the org units let the bow tie through: no org units given, or one of the bow tie's
        /// org units is among them (a bow tie without org units stands for the null org unit).</summary>
        protected static bool IsVisibleGiven(IEnumerable<OrgUnit> orgUnits, BowTieGroup bowTieGroup)
        {
            if (orgUnits == null || bowTieGroup == null) return true;
            if (!bowTieGroup.OrgUnits.Any()) return orgUnits.Contains(bowTieGroup.OwningBowTieCaseFile.OrgUnitNullValue);
            return bowTieGroup.OrgUnits.Any(o => orgUnits.Contains(o));
        }

        /// <summary>Adds the entity to the list unless it is in it already.</summary>
        protected void AddToSelectedItems(Entity entity, List<Entity> entities)
        {
            if (entity != null && !entities.Contains(entity)) entities.Add(entity);
        }

        /// <summary>The entity last clicked in the overview, or null.</summary>
        protected Entity GetCurrentEntity()
        {
            return clickedEntity;
        }

        /// <summary>The system's active online rules in words, e.g. "at least 2 online and no more than 10% offline";
        /// empty without active rules.</summary>
        protected static string GetOnlineCriteriaText(IHasOnlineCriteria criteria)
        {
            var rules = new List<string>();
            if (criteria.AtLeastOnlineRuleActive)
                rules.Add("at least " + criteria.AtLeastOnline.ToString("0.##") + (criteria.AtLeastOnlineIsPercentage ? "%" : "") + " online");
            if (criteria.NoMoreThanOfflineRuleActive)
                rules.Add("no more than " + criteria.NoMoreThanOffline.ToString("0.##") + (criteria.NoMoreThanOfflineIsPercentage ? "%" : "") + " offline");
            string joiner = criteria.OnlineCriteriaCombiningRule == OnlineCriteriaCombiningRuleEnum.And ? " and " : " or ";
            return string.Join(joiner, rules);
        }

        /// <summary>Whether the bow tie is one of the case file's top-level bow ties.</summary>
        protected static bool ContainsTopLevel(BowTieCaseFile caseFile, BowTieGroup bowTieGroup)
        {
            return caseFile != null && caseFile.BowTieGroupContainer.BowTieGroups.Contains(bowTieGroup);
        }

        /// <summary>Selects the rows of the entity (and only those), their parent rows expanded so they show.</summary>
        protected void HighlightItemsByEntity(object entity)
        {
            HighlightItems(ListView.Items, entity);
        }

        private void HighlightItems(ClvItemCollection items, object entity)
        {
            foreach (ClvItem item in items)
            {
                bool match = item.Tag != null && Equals(item.Tag, entity);
                item.Selected = match;
                if (match)
                    for (ClvItem row = item.ParentItem; row != null; row = row.ParentItem) row.Expanded = true;
                HighlightItems(item.Items, entity);
            }
        }

        /// <summary>Gives the rows tagged with an entity, and their child rows, the entity's tree image.</summary>
        protected void PopulateImageList(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                Entity entity = item.Tag as Entity;
                if (entity != null) item.ImageIndex = (int)entity.TreeViewImageIndex;
                PopulateImageList(item.Items);
            }
        }

        /// <summary>Removes the heading rows (rows not tagged with an entity) that have no child rows.</summary>
        protected void RemoveEmptyGroups(ClvItemCollection items)
        {
            RemoveItemsFromTree(items.Where(i => !(i.Tag is Entity) && i.Items.Count == 0).ToArray());
        }

        /// <summary>Removes every row of the entity.</summary>
        protected void RemoveEntityItems(Entity entity)
        {
            var rows = new List<ClvItem>();
            CollectEntityItems(ListView.Items, entity, rows);
            RemoveItemsFromTree(rows.ToArray());
            ItemCache.Remove(entity);
        }

        private static void CollectEntityItems(ClvItemCollection items, Entity entity, List<ClvItem> rows)
        {
            foreach (ClvItem item in items)
            {
                if (ReferenceEquals(item.Tag, entity)) rows.Add(item);
                else CollectEntityItems(item.Items, entity, rows);
            }
        }
    }
}
