/*
 * Keeps a tree of favorite reports in step with the entries dictionary, with report items grouped
 * under category items beneath a favorites root. RebuildFavoritesTree creates the roots on its
 * first call and prunes groups and report items that no longer match entries. It then adds missing
 * report items and restores the last selection and the expanded state. Favorites persist as type
 * full names in Config.Inst.ReportFavorites: SaveFavoriteNames writes the keys of entries, and
 * GetFavoriteEntries reads them back by matching availableFavorites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    internal sealed partial class IncidentForm : Form
    {
        #region Methods

        private void RebuildFavoritesTree()
        {
            // Receives the root item that CreateRootItems hands back for removal; once
            // favoritesNode exists this stays null, so the removal happens only on the first
            // rebuild.
            ClvItem remove = null;
            if (favoritesNode == null)
            {
                CreateRootItems(deprecatedList, ReportListViewIds.FormReportListview_Favorites, ReportListViewIds.FormReportListView_Deprecated, out favoritesNode, out remove);
            }
            if (remove != null)
            {
                remove.ParentItem.Items.Remove(remove);
            }

            // Distinct category terms of all entries, visible or not; any group whose text is not
            // among them is pruned next.
            List<string> rep_types = new List<string>();
            foreach (ReportEntry i in entries.Values)
            {
                if (!rep_types.Contains(i.CategoryTerm))
                {
                    rep_types.Add(i.CategoryTerm);
                }
            }

            allReportsListView.BeginUpdate();
            PruneItemsByText(rep_types);
            foreach (Type i in entries.Keys)
            {
                ReportEntry rp = entries[i];
                if (rp.InList && rp.Visible && rp.IsVisibileForTvwTpLvlFilter)
                {
                    ClvItem item = null;
                    // A blank category leaves item null, and a null item counts as existing, so
                    // such an entry is skipped rather than added outside any group.
                    if (rp.Category.Trim() != string.Empty)
                    {
                        item = FindOrAddGroup(rp.CategoryTerm);
                    }
                    bool exist = false;
                    if(item == null)
                        exist = true;
                    else
                    {
                        // Matches report types by Tag, so a type already under its group is not
                        // added twice and repeated rebuilds only add new types.
                        foreach(ClvItem ci in item.Items)
                        {
                            Type t = ci.Tag as Type;
                            if(t == i)
                            {
                                exist = true;
                                break;
                            }
                        }
                    }                       
                    if (!exist)
                    {
                        ClvItem cli = new ClvItem(rp.TitleTerm);
                        cli.Tag = i;
                        cli.ImageIndex = 2;
                        cli.SelectedImageIndex = 0;
                        item.Items.Add(cli);
                        // Restores the previous selection and re-expands the path to any type
                        // recorded in expandedTypes.
                        if (lastType == i)
                        {
                            cli.Selected = true;
                        }
                        if (expandedTypes.Contains(i))
                        {
                            ExpandParents(cli);
                        }
                    }
                }

            }
            allReportsListView.EndUpdate();

            // The deprecated node may not exist; when it does, only its item images are refreshed.
            if (deprecatedNode != null)
            {
                allReportsListView.BeginUpdate();
                ApplyItemImages(deprecatedNode.Items);
                allReportsListView.EndUpdate();
            }
        }

        /// <summary>
        /// Works in two passes: whole groups go first, then stale reports inside the surviving
        /// groups. For example, if the only category terms are A and B, a group titled C is removed
        /// together with all its children.
        /// </summary>
        private void PruneItemsByText(List<string> sub_folders)
        {
            List<ClvItem> remove = new List<ClvItem>();
            foreach (ClvItem item in favoritesNode.Items)
            {
                if (!sub_folders.Contains(item.Text))
                {
                    remove.Add(item);
                }
            }
            // Removals are collected during the loop and applied afterwards, so the collection is
            // not changed while it is being enumerated.
            foreach (ClvItem i in remove)
            {
                favoritesNode.Items.Remove(i);
            }
            foreach (ClvItem item in favoritesNode.Items)
            {
                PruneItemsByTag(item.Items);
            }
        }

        private void PruneItemsByTag(ClvItemCollection items)
        {
            List<ClvItem> remove = new List<ClvItem>();
            foreach (ClvItem item in items)
            {
                // Items without a Tag are kept; a tagged item is dropped once its type is no
                // longer a key of entries.
                if (item.Tag != null && !entries.ContainsKey((Type)item.Tag))
                {
                    remove.Add(item);
                }
            }
            foreach (ClvItem i in remove)
            {
                items.Remove(i);
            }
        }

        private Dictionary<Type, ReportEntry> GetFavoriteEntries()
        {
            Dictionary<Type, ReportEntry> t = new Dictionary<Type, ReportEntry>();
            foreach (ReportEntry i in availableFavorites.Values)
            {
                // An entry qualifies only when its category is non-empty and its type's full name
                // is in the saved favorites; if two entries share a PluginType, the first one
                // found is kept.
                if (i.InList && i.Visible && i.Category != "")
                {
                    if (Config.Inst.ReportFavorites.Contains(i.PluginType.FullName))
                    {
                        if (!t.ContainsKey(i.PluginType))
                            t.Add(i.PluginType, i);
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Saves the favorites to config.
        /// </summary>
        private void SaveFavoriteNames()
        {
            // Clearing first makes the saved list mirror entries exactly, so favorites removed
            // from entries are dropped from the config as well.
            Config.Inst.ReportFavorites.Clear();
            foreach (Type i in entries.Keys)
            {
                Config.Inst.ReportFavorites.Add(i.FullName);
            }
        }

        /// <summary>
        /// Runs the report directly or remembers its type for configuration.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetReportType(Type type)
        {
            if (type == null)
                return;
            // IReport types run at once; any other type is stored in pendingReportType and only
            // then is ConfigureReport called.
            if (typeof(IReport).IsAssignableFrom(type))
            {
                RunPluginReport(type);
            }
            else
            {
                pendingReportType = type;
                ConfigureReport();
            }
        }
        #endregion Methods 
    }
}
