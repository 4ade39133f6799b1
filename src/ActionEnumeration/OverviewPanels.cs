using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The case overview: a choice of the overviews (the EntityOverviewBase views the licence
    /// and the open case file allow, in their display order) and the chosen one below it.
    /// Double-clicking asks for the selected entities' editor; the report button asks for the
    /// overview report of the selection.
    /// </summary>
    public sealed class GraphPanel : UserControl, IBowTieDockableControl
    {
        private static GraphPanel instance;
        public static GraphPanel Instance { get { return instance ?? (instance = new GraphPanel()); } }

        private readonly ComboBox overviewChoice = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button reportButton = new Button { Dock = DockStyle.Right, AutoSize = true, Text = "Report" };
        private readonly Panel top = new Panel { Dock = DockStyle.Top };
        private readonly List<EntityOverviewBase> overviews;
        private ContextMenuStrip entityContextMenu;
        private EntityOverviewBase shown;

        private GraphPanel()
        {
            top.Height = overviewChoice.PreferredHeight + 2;
            top.Controls.Add(overviewChoice);
            top.Controls.Add(reportButton);
            Controls.Add(top);
            overviews = typeof(EntityOverviewBase).Assembly.GetTypes()
                .Where(t => typeof(EntityOverviewBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (EntityOverviewBase)Activator.CreateInstance(t))
                .OrderBy(o => o.DisplayOrder).ToList();
            overviewChoice.SelectedIndexChanged += (sender, e) => Show(overviewChoice.SelectedItem as OverviewItem);
            reportButton.Click += (sender, e) =>
            {
                if (shown != null && shown.SelectedEntities.Count > 0 && RequestOverviewReport != null)
                    RequestOverviewReport(this, new RequestOverviewReportEventArgs(shown.SelectedEntities));
            };
            FillChoice();
        }

        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event RequestGoToDefinitionEventHandler RequestGoToDefinition;
        public event RequestOverviewReportEventHandler RequestOverviewReport;
        public event EventHandler SelectionChanged;

        /// <summary>Whether the licence has the enterprise features.</summary>
        public bool EnterpriseFeatures { get; set; }

        public bool IsOpen { get; set; }

        /// <summary>The menu the overviews' lists show for their entities.</summary>
        public void SetEntityContextMenu(ContextMenuStrip menu)
        {
            entityContextMenu = menu;
            foreach (EntityOverviewBase overview in overviews) overview.ListView.ContextMenuStrip = menu;
        }

        public void OnSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>The overviews the open case file's licence allows (the window fills it when the file changes).</summary>
        public void FillChoice()
        {
            BowTieCaseFile file = Config.Inst.CurrentFile;
            overviewChoice.Items.Clear();
            if (file != null)
                foreach (EntityOverviewBase overview in overviews)
                    if (BowTieCaseFile.IsCheckLicenseEnum(file, overview.RequiredLicense))
                        overviewChoice.Items.Add(new OverviewItem(overview));
            if (overviewChoice.Items.Count > 0) overviewChoice.SelectedIndex = 0;
            else Show(null);
        }

        private void Show(OverviewItem item)
        {
            if (shown != null)
            {
                Controls.Remove(shown);
                shown.SelectionChanged -= OnOverviewSelectionChanged;
                shown.ListView.DoubleClick -= OnOverviewDoubleClick;
                shown.CaseFile = null;
            }
            shown = item == null ? null : item.Overview;
            if (shown == null) return;
            shown.Dock = DockStyle.Fill;
            shown.ListView.ContextMenuStrip = entityContextMenu;
            shown.CaseFile = Config.Inst.CurrentFile;
            shown.SelectionChanged += OnOverviewSelectionChanged;
            shown.ListView.DoubleClick += OnOverviewDoubleClick;
            Controls.Add(shown);
            shown.BringToFront();
        }

        private void OnOverviewSelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged();
        }

        private void OnOverviewDoubleClick(object sender, EventArgs e)
        {
            List<Entity> entities = shown.SelectedEntities;
            if (entities.Count == 0) return;
            // Linked entities are looked up where they are defined; the others are edited.
            if (entities.Count == 1 && !entities[0].IsPartOfCaseFileTree)
            {
                if (RequestGoToDefinition != null) RequestGoToDefinition(this, new RequestGoToDefinitionEventArgs(entities[0]));
            }
            else if (RequestEditEntities != null) RequestEditEntities(this, new RequestEditEntitiesEventArgs(entities));
        }

        private sealed class OverviewItem
        {
            public OverviewItem(EntityOverviewBase overview) { Overview = overview; }
            public EntityOverviewBase Overview { get; private set; }
            public override string ToString() { return Overview.Title; }
        }
    }

    /// <summary>
    /// The colour legend: the colours of the values of the type selected in the case-file tree,
    /// drawn as the reports draw them; drawn again when the colours change (Refresh).
    /// </summary>
    public sealed class NotesPanel : UserControl, IBowTieDockableControl
    {
        private static NotesPanel instance;
        public static NotesPanel Instance { get { return instance ?? (instance = new NotesPanel()); } }

        private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.AutoSize };
        private Type legendType;

        private NotesPanel()
        {
            AutoScroll = true;
            Controls.Add(picture);
            CaseFileTreePanel.Instance.SelectionChanged += (sender, e) => FollowTreeSelection();
        }

        public bool IsOpen { get; set; }

        /// <summary>The legend has no selection of its own.</summary>
        public void OnSelectionChanged()
        {
        }

        /// <summary>The legend follows the type of the entity selected in the tree, when that type has colours.</summary>
        private void FollowTreeSelection()
        {
            EntitySelectionContext context = CaseFileTreePanel.Instance.GetCurrentSelectionContext();
            if (!context.IsSingleSelection) return;
            Entity entity = context.SelectedEntity.Entity;
            Type type = entity is ContainerEntity ? ((ContainerEntity)entity).ContainedItemType : entity.GetType();
            if (type == null || !typeof(IHasColors).IsAssignableFrom(type) || type == legendType) return;
            legendType = type;
            DrawLegend();
        }

        /// <summary>
        /// The colours were changed: the legend is drawn again. It hides Control.Refresh, which
        /// the framework calls on every change of the enabled state (each modal dialog): that only repaints.
        /// </summary>
        public new void Refresh()
        {
            DrawLegend();
            base.Refresh();
        }

        private void DrawLegend()
        {
            Image old = picture.Image;
            picture.Image = legendType == null ? null : LegendImageBuilder.CreateColorLegend(1f, legendType, false, LegendImageBuilder.LegendOutputKind.Bitmap, Config.Inst.CurrentFile);
            if (old != null) old.Dispose();
        }
    }

    /// <summary>
    /// A table of entities: selecting rows selects them, double-clicking asks for their editor,
    /// Enter goes to the definition of the selected entity.
    /// </summary>
    public sealed class TablePanel : UserControl, IBowTieDockableControl, IEntitySelector
    {
        private static TablePanel instance;
        public static TablePanel Instance { get { return instance ?? (instance = new TablePanel()); } }

        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };

        private TablePanel()
        {
            list.Columns.Add("Name", 240);
            Controls.Add(list);
            list.SelectedIndexChanged += (sender, e) => OnSelectionChanged();
            list.DoubleClick += (sender, e) =>
            {
                List<Entity> entities = Selected();
                if (entities.Count > 0 && RequestEditEntities != null) RequestEditEntities(this, new RequestEditEntitiesEventArgs(entities));
            };
            list.KeyDown += (sender, e) =>
            {
                List<Entity> entities = Selected();
                if (e.KeyCode == Keys.Enter && entities.Count == 1 && RequestGoToDefinition != null)
                    RequestGoToDefinition(this, new RequestGoToDefinitionEventArgs(entities[0]));
            };
        }

        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event RequestGoToDefinitionEventHandler RequestGoToDefinition;
        public event EventHandler SelectionChanged;

        public ContextMenuStrip EntityContextMenuStrip
        {
            get { return list.ContextMenuStrip; }
            set { list.ContextMenuStrip = value; }
        }

        public bool IsOpen { get; set; }

        public void OnSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        public EntitySelectionContext GetCurrentSelectionContext()
        {
            var context = new EntitySelectionContext();
            foreach (Entity entity in Selected()) context.Add(entity);
            return context;
        }

        private List<Entity> Selected()
        {
            return list.SelectedItems.Cast<ListViewItem>().Select(item => (Entity)item.Tag).ToList();
        }
    }
}
