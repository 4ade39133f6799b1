using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The find bar above the find results: the text typed is searched in the open case file
    /// (properties and user data included); LastQuery is the query last run from it.
    /// </summary>
    public sealed class ScrollPanel : UserControl
    {
        private static ScrollPanel instance;
        public static ScrollPanel Instance { get { return instance ?? (instance = new ScrollPanel()); } }

        private readonly TextBox patternBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Button findButton = new Button { Dock = DockStyle.Right, Text = "Find", AutoSize = true };

        private ScrollPanel()
        {
            Height = patternBox.PreferredHeight + 4;
            Controls.Add(patternBox);
            Controls.Add(findButton);
            findButton.Click += (sender, e) => Find();
            patternBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Find(); } };
        }

        /// <summary>The query of the last search run from the bar.</summary>
        public SearchQuery LastQuery { get; private set; }

        /// <summary>A search was run: the results are to be shown.</summary>
        public event EventHandler ScrollPositionChanged;

        private void Find()
        {
            if (Config.Inst.CurrentFile == null || patternBox.Text.Length == 0) return;
            LastQuery = new SearchQuery
            {
                Entities = Config.Inst.CurrentFile.GetTopLevelCollections(),
                IncludeProperties = true,
                IncludeUserData = true,
                Pattern = patternBox.Text,
                Recurse = true
            };
            TreePanel.Instance.RefreshSearchResults();
            if (ScrollPositionChanged != null) ScrollPositionChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The find results: one row per matching entity. Selecting a row selects the entity,
    /// double-clicking it asks for the entity's editor, Enter goes to its definition.
    /// </summary>
    public sealed class TreePanel : UserControl, IBowTieDockableControl, IEntitySelector
    {
        private static TreePanel instance;
        public static TreePanel Instance { get { return instance ?? (instance = new TreePanel()); } }

        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };

        private TreePanel()
        {
            list.Columns.Add("Name", 240);
            list.Columns.Add("Type", 160);
            Controls.Add(list);
            Controls.Add(ScrollPanel.Instance);
            ScrollPanel.Instance.Dock = DockStyle.Top;
            list.SelectedIndexChanged += (sender, e) => OnSelectionChanged();
            list.DoubleClick += (sender, e) =>
            {
                var entities = SelectedEntities();
                if (entities.Count > 0 && RequestEditEntities != null) RequestEditEntities(this, new RequestEditEntitiesEventArgs(entities));
            };
        }

        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event EventHandler SelectionChanged;

        /// <summary>The menu shown for the selected entities.</summary>
        public ContextMenuStrip EntityContextMenuStrip
        {
            get { return list.ContextMenuStrip; }
            set { list.ContextMenuStrip = value; }
        }

        /// <summary>The result shown, or null before the first search.</summary>
        public SearchResult LastResult { get; private set; }

        public bool IsOpen { get; set; }

        /// <summary>Lists the matches of the result.</summary>
        public void ShowSearchResult(SearchResult result)
        {
            LastResult = result;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (EntityMatch match in result.Matches)
            {
                var item = new ListViewItem(match.Entity.ToString()) { Tag = match.Entity };
                item.SubItems.Add(match.Entity.OwningBowTieCaseFile == null ? match.Entity.GetType().Name : match.Entity.OwningBowTieCaseFile.GetTypeDescription(match.Entity.GetType()));
                list.Items.Add(item);
            }
            list.EndUpdate();
        }

        /// <summary>Selects the match at the index and shows it in the case-file tree.</summary>
        public void SelectMatch(int index)
        {
            if (index < 0 || index >= list.Items.Count) return;
            list.SelectedItems.Clear();
            list.Items[index].Selected = true;
            list.Items[index].EnsureVisible();
            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList((Entity)list.Items[index].Tag, false);
        }

        /// <summary>Runs the find bar's query again, so the list follows the file's changes.</summary>
        public void RefreshSearchResults()
        {
            SearchQuery query = ScrollPanel.Instance.LastQuery ?? (LastResult == null ? null : LastResult.Query);
            if (query == null) return;
            ShowSearchResult(EntitySearch.Search(query));
        }

        public void OnSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        public EntitySelectionContext GetCurrentSelectionContext()
        {
            var context = new EntitySelectionContext();
            foreach (Entity entity in SelectedEntities()) context.Add(entity);
            return context;
        }

        private List<Entity> SelectedEntities()
        {
            return list.SelectedItems.Cast<ListViewItem>().Select(item => (Entity)item.Tag).ToList();
        }
    }
}
