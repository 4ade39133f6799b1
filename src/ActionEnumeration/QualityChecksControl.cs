using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The quality-checks panel: the checks the case file's licence allows, each with its description and the
    /// number of entities it flags, and below the entities of the selected check. A double-clicked entity is
    /// asked to be shown through GoToDefinitionRequested.
    /// </summary>
    public sealed class QualityChecksControl : UserControl
    {
        private readonly List<IQualityCheck> pluginChecks = new List<IQualityCheck>();
        private readonly Dictionary<IQualityCheck, EntityList<Entity>> results = new Dictionary<IQualityCheck, EntityList<Entity>>();
        private BowTieCaseFile caseFile;

        private SplitContainer splitContainer;
        private ClvListView checkList;
        private ClvListView entityList;

        public QualityChecksControl()
        {
            InitializeComponent();
        }

        public event RequestGoToDefinitionEventHandler GoToDefinitionRequested;

        /// <summary>
        /// Setting the case file runs the checks over it again; null empties the panel.
        /// </summary>
        public BowTieCaseFile CaseFile
        {
            get { return caseFile; }
            set
            {
                caseFile = value;
                RefreshChecks();
            }
        }

        /// <summary>
        /// Adds the checks a plug-in hands in (PluginBase.GetQualityChecks); null adds nothing.
        /// </summary>
        public void AddPluginChecks(IQualityCheck[] checks)
        {
            if (checks == null) return;
            pluginChecks.AddRange(checks);
            RefreshChecks();
        }

        /// <summary>
        /// Drops the plug-ins' checks (their plug-ins were unloaded); the panel shows the change once checks are added again.
        /// </summary>
        public void ClearPluginChecks()
        {
            pluginChecks.Clear();
        }

        /// <summary>
        /// Selects the check (PluginManager's RequestShowQualityCheck), so its entities are listed.
        /// </summary>
        public void ShowQualityCheck(IQualityCheck check)
        {
            if (!pluginChecks.Contains(check) && !results.ContainsKey(check)) AddPluginChecks(new[] { check });
            foreach (ClvItem item in checkList.Items)
            {
                if (item.Tag == check)
                {
                    checkList.SelectedItems.Clear();
                    item.Selected = true;
                    checkList.EnsureVisible(item);
                }
            }
        }

        /// <summary>
        /// The checks this program holds (every class implementing IQualityCheck, found as the report chooser
        /// finds reports) and the plug-ins' checks; like reports, those the file's licence does not allow, or whose
        /// sections the tree-view filter hides, are left out.
        /// </summary>
        public static List<IQualityCheck> GetOfferedChecks(BowTieCaseFile file, IEnumerable<IQualityCheck> pluginChecks)
        {
            List<IQualityCheck> checks = new List<IQualityCheck>();
            var assembly = System.Reflection.Assembly.GetAssembly(typeof(IQualityCheck));
            foreach (Type type in assembly.GetTypes())
            {
                if (typeof(IQualityCheck).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    checks.Add((IQualityCheck)Activator.CreateInstance(type, true));
            }
            checks.AddRange(pluginChecks);
            return checks.FindAll(check => BowTieCaseFile.IsCheckLicenseEnum(file, check.License) && IsVisibleInTree(file, check));
        }

        private static bool IsVisibleInTree(BowTieCaseFile file, IQualityCheck check)
        {
            if (check is IHasTreeViewFilterTopLevelCriteria t) return t.TvwFilterTopLevelCrit.IsVisible(file.TreeViewFilter);
            else return true;
        }

        private void RefreshChecks()
        {
            results.Clear();
            checkList.BeginUpdate();
            checkList.Items.Clear();
            if (caseFile != null)
            {
                foreach (IQualityCheck check in GetOfferedChecks(caseFile, pluginChecks))
                {
                    EntityList<Entity> entities = check.GetEntities(caseFile);
                    results[check] = entities;
                    ClvItem item = new ClvItem(check.GetCheckDescription(caseFile));
                    item.SubItems.Add(entities.Count.ToString());
                    item.Tag = check;
                    checkList.Items.Add(item);
                }
            }
            checkList.EndUpdate();
            ShowEntities(null);
        }

        private void ShowEntities(IQualityCheck check)
        {
            entityList.BeginUpdate();
            entityList.Clear(true);
            EntityList<Entity> entities;
            if (check != null && results.TryGetValue(check, out entities) && entities.Count > 0)
            {
                var custom = check as IQualityCheckWithCustomColumnsAndRows;
                entityList.Columns.AddRange(ListItemHelper.ToColumnHeaders(custom != null ? custom.CreateColumnHeaders(entities[0]) : entities[0].CreateColumnHeaders()));
                foreach (Entity entity in entities)
                    entityList.Items.Add(ListItemHelper.ToClvItem(custom != null ? custom.CreateListViewItem(entity) : entity.CreateListViewItem()));
            }
            entityList.EndUpdate();
        }

        private void OnCheckSelectionChanged(object sender, EventArgs e)
        {
            ShowEntities(checkList.SelectedItems.Count > 0 ? checkList.SelectedItems[0].Tag as IQualityCheck : null);
        }

        private void OnEntityDoubleClick(object sender, EventArgs e)
        {
            ClvSubItem subItem = entityList.GetItemUnderMouse();
            Entity entity = subItem != null ? subItem.Item.Tag as Entity : null;
            if (entity != null && GoToDefinitionRequested != null)
                GoToDefinitionRequested(this, new RequestGoToDefinitionEventArgs(entity));
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.checkList = new ClvListView();
            this.entityList = new ClvListView();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.checkList);
            this.splitContainer.Panel2.Controls.Add(this.entityList);
            // 
            // checkList
            // 
            this.checkList.Dock = DockStyle.Fill;
            this.checkList.AutoSizeLastColumn = true;
            this.checkList.Columns.Add(new ClvColumnHeader("Check", 300));
            this.checkList.Columns.Add(new ClvColumnHeader("Count", 60) { SortDataType = SortDataType.Integer });
            this.checkList.SelectedItemsChanged += new EventHandler(this.OnCheckSelectionChanged);
            // 
            // entityList
            // 
            this.entityList.Dock = DockStyle.Fill;
            this.entityList.AutoSizeLastColumn = true;
            this.entityList.DoubleClick += new EventHandler(this.OnEntityDoubleClick);
            // 
            // QualityChecksControl
            // 
            this.Controls.Add(this.splitContainer);
            this.Name = "QualityChecksControl";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
