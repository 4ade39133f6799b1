using Ed = BowTieReports.StringTable;
namespace ActionEnumeration
{
    public sealed partial class BowTieTreeControl : System.Windows.Forms.UserControl, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl, Tordaza.BowTieXP.Data.UI.IEntitySelector
    {
        private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BowTieTreeControl));
            this.columnListView = new Tordaza.Windows.Forms.ClvListView();
            this.editorButtonPanel = new System.Windows.Forms.Panel();
            this.iconBox = new System.Windows.Forms.PictureBox();
            this.helpToolTip = new System.Windows.Forms.ToolTip(this.components );
            this.valuesPanel = new System.Windows.Forms.Panel();
            this.categoryLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.moveDownButton = new System.Windows.Forms.ToolStripButton();
            this.addCategoryButton = new System.Windows.Forms.ToolStripButton();
            this.matrixToolStrip = new System.Windows.Forms.ToolStrip();
            this.pasteButton = new System.Windows.Forms.ToolStripButton();
            this.copyButton = new System.Windows.Forms.ToolStripButton();
            this.moveUpButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.categoryToolStrip = new System.Windows.Forms.ToolStrip();
            this.threatComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.newButton = new System.Windows.Forms.ToolStripButton();
            this.collapseButton = new System.Windows.Forms.ToolStripButton();
            this.valueComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.categoryPanel = new System.Windows.Forms.Panel();
            this.columnLabel = new System.Windows.Forms.Label();
            this.hintLabel = new System.Windows.Forms.Label();
            this.topToolStrip = new System.Windows.Forms.ToolStrip();
            this.categoryComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.filterButton = new System.Windows.Forms.ToolStripButton();
            this.printButton = new System.Windows.Forms.ToolStripButton();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.expandButton = new System.Windows.Forms.ToolStripButton();
            this.goToDefinitionButton = new System.Windows.Forms.ToolStripButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components );
            this.iconFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.editorButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
            this.valuesPanel.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.matrixToolStrip.SuspendLayout();
            this.categoryToolStrip.SuspendLayout();
            this.categoryPanel.SuspendLayout();
            this.topToolStrip.SuspendLayout();
            this.iconFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnListView
            // 
            this.columnListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.columnListView, Ed.GetResourceString(185050));
            this.columnListView.Name = Ed.GetResourceString(185050);
            this.columnListView.NonReorderableColumnsFromLeft = 1;
            this.columnListView.VerticalScrollBarValue = 0;
            this.columnListView.SelectedItemsChanged += new System.EventHandler(this.UpdateNavigationButtons);
            this.columnListView.Click += new System.EventHandler(this.HandleClick);
            this.columnListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
            this.columnListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HandleListMouseDown);
            this.columnListView.MouseHover += new System.EventHandler(this.HandleMouseHover);
            this.columnListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleMouseMove);
            this.columnListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShowListContextMenu);
            // 
            // editorButtonPanel
            // 
            this.editorButtonPanel.BackColor = System.Drawing.Color.Transparent;
            this.editorButtonPanel.Controls.Add(this.iconBox);
            resources.ApplyResources(this.editorButtonPanel, Ed.GetResourceString(181038));
            this.editorButtonPanel.Name = Ed.GetResourceString(181038);
            // 
            // iconBox
            // 
            resources.ApplyResources(this.iconBox, Ed.GetResourceString(450736));
            this.iconBox.Name = Ed.GetResourceString(450736);
            this.iconBox.TabStop = false;
            this.iconBox.Tag =Ed.GetResourceString(450749);
            this.iconBox.Click += new System.EventHandler(this.ShowCellContextMenu);
            // 
            // valuesPanel
            // 
            this.valuesPanel.BackColor = System.Drawing.SystemColors.Info;
            this.valuesPanel.Controls.Add(this.categoryLabel);
            this.valuesPanel.Controls.Add(this.statusLabel);
            resources.ApplyResources(this.valuesPanel, Ed.GetResourceString(450792));
            this.valuesPanel.Name = Ed.GetResourceString(450792);
            // 
            // categoryLabel
            // 
            resources.ApplyResources(this.categoryLabel, Ed.GetResourceString(450837));
            this.categoryLabel.BackColor = System.Drawing.SystemColors.Info;
            this.categoryLabel.Name = Ed.GetResourceString(450837);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, Ed.GetResourceString(450878));
            this.statusLabel.Name = Ed.GetResourceString(450878);
            // 
            // mainToolStrip
            // 
            resources.ApplyResources(this.mainToolStrip, Ed.GetResourceString(450933));
            this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveDownButton,
            this.addCategoryButton});
            this.mainToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.mainToolStrip.Name = Ed.GetResourceString(450933);
            // 
            // moveDownButton
            // 
            resources.ApplyResources(this.moveDownButton, Ed.GetResourceString(450970));
            this.moveDownButton.Name = Ed.GetResourceString(450970);
            this.moveDownButton.Tag = Ed.GetResourceString(156406);
            this.moveDownButton.Click += new System.EventHandler(this.HandleSortClick);
            // 
            // addCategoryButton
            // 
            resources.ApplyResources(this.addCategoryButton, Ed.GetResourceString(451009));
            this.addCategoryButton.Name = Ed.GetResourceString(451009);
            this.addCategoryButton.Tag =Ed.GetResourceString(17317);
            this.addCategoryButton.Click += new System.EventHandler(this.HandleExcelExportClick);
            // 
            // matrixToolStrip
            // 
            resources.ApplyResources(this.matrixToolStrip, Ed.GetResourceString(451062));
            this.matrixToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.matrixToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pasteButton,
            this.copyButton,
            this.moveUpButton,
            this.deleteButton});
            this.matrixToolStrip.Name = Ed.GetResourceString(451062);
            // 
            // pasteButton
            // 
            resources.ApplyResources(this.pasteButton, Ed.GetResourceString(451099));
            this.pasteButton.Name = Ed.GetResourceString(451099);
            this.pasteButton.Tag = Ed.GetResourceString(451166);
            this.pasteButton.Click += new System.EventHandler(this.HandleFilterToggleClick);
            // 
            // copyButton
            // 
            resources.ApplyResources(this.copyButton, Ed.GetResourceString(451211));
            this.copyButton.Name = Ed.GetResourceString(451211);
            this.copyButton.Tag = Ed.GetResourceString(451272);
            this.copyButton.Click += new System.EventHandler(this.HandleToggleSecondFilter);
            // 
            // moveUpButton
            // 
            resources.ApplyResources(this.moveUpButton, Ed.GetResourceString(451311));
            this.moveUpButton.Name = Ed.GetResourceString(451311);
            this.moveUpButton.Tag = Ed.GetResourceString(451372);
            this.moveUpButton.Click += new System.EventHandler(this.HandleToggleFirstFilter);
            // 
            // deleteButton
            // 
            this.deleteButton.Checked = true;
            this.deleteButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.deleteButton, Ed.GetResourceString(451409));
            this.deleteButton.Name = Ed.GetResourceString(451409);
            this.deleteButton.Tag = Ed.GetResourceString(249863);
            // 
            // categoryToolStrip
            // 
            resources.ApplyResources(this.categoryToolStrip, Ed.GetResourceString(451448));
            this.categoryToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.categoryToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.threatComboBox,
            this.newButton,
            this.collapseButton,
            this.valueComboBox});
            this.categoryToolStrip.Name = Ed.GetResourceString(451448);
            // 
            // threatComboBox
            // 
            this.threatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.threatComboBox.Name = Ed.GetResourceString(451485);
            resources.ApplyResources(this.threatComboBox, Ed.GetResourceString(451485));
            // 
            // newButton
            // 
            resources.ApplyResources(this.newButton, Ed.GetResourceString(451504));
            this.newButton.Name = Ed.GetResourceString(451504);
            this.newButton.Tag = Ed.GetResourceString(451543);
            this.newButton.Click += new System.EventHandler(this.HandleEditClick);
            // 
            // collapseButton
            // 
            resources.ApplyResources(this.collapseButton, Ed.GetResourceString(451580));
            this.collapseButton.Name = Ed.GetResourceString(451580);
            this.collapseButton.Tag = Ed.GetResourceString(451633);
            this.collapseButton.Click += new System.EventHandler(this.HandleViewClick);
            // 
            // valueComboBox
            // 
            this.valueComboBox.Name = Ed.GetResourceString(451654);
            resources.ApplyResources(this.valueComboBox, Ed.GetResourceString(451654));
            // 
            // categoryPanel
            // 
            this.categoryPanel.BackColor = System.Drawing.SystemColors.Info;
            this.categoryPanel.Controls.Add(this.columnLabel);
            this.categoryPanel.Controls.Add(this.hintLabel);
            resources.ApplyResources(this.categoryPanel, Ed.GetResourceString(451693));
            this.categoryPanel.Name = Ed.GetResourceString(451693);
            // 
            // columnLabel
            // 
            resources.ApplyResources(this.columnLabel, Ed.GetResourceString(451744));
            this.columnLabel.BackColor = System.Drawing.SystemColors.Info;
            this.columnLabel.Name = Ed.GetResourceString(451744);
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, Ed.GetResourceString(451791));
            this.hintLabel.Name =Ed.GetResourceString(451791);
            // 
            // topToolStrip
            // 
            resources.ApplyResources(this.topToolStrip, Ed.GetResourceString(451852));
            this.topToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.topToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.categoryComboBox,
            this.filterButton,
            this.printButton,
            this.refreshButton,
            this.saveButton,
            this.expandButton,
            this.goToDefinitionButton});
            this.topToolStrip.Name = Ed.GetResourceString(451852);
            // 
            // categoryComboBox
            // 
            this.categoryComboBox.Name = Ed.GetResourceString(182552);
            resources.ApplyResources(this.categoryComboBox, Ed.GetResourceString(182552));
            // 
            // filterButton
            // 
            resources.ApplyResources(this.filterButton, Ed.GetResourceString(182573));
            this.filterButton.Name = Ed.GetResourceString(182573);
            this.filterButton.Tag = Ed.GetResourceString(5308);
            // 
            // printButton
            // 
            resources.ApplyResources(this.printButton, Ed.GetResourceString(182624));
            this.printButton.Name = Ed.GetResourceString(182624);
            this.printButton.Tag = Ed.GetResourceString(182649);
            this.printButton.Click += new System.EventHandler(this.OnMatrixChanged);
            // 
            // refreshButton
            // 
            resources.ApplyResources(this.refreshButton, Ed.GetResourceString(182684));
            this.refreshButton.Name = Ed.GetResourceString(182684);
            this.refreshButton.Tag = Ed.GetResourceString(182709);
            this.refreshButton.Click += new System.EventHandler(this.OnMatrixAssigned);
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, Ed.GetResourceString(451889));
            this.saveButton.Name =Ed.GetResourceString(451889);
            this.saveButton.Tag = Ed.GetResourceString(3134);
            this.saveButton.Click += new System.EventHandler(this.HandleEditRefreshClick);
            // 
            // expandButton
            // 
            resources.ApplyResources(this.expandButton, Ed.GetResourceString(451934));
            this.expandButton.Name = Ed.GetResourceString(451934);
            this.expandButton.Tag = Ed.GetResourceString(3070);
            this.expandButton.Click += new System.EventHandler(this.HandleTreeRebuildClick);
            // 
            // goToDefinitionButton
            // 
            resources.ApplyResources(this.goToDefinitionButton, Ed.GetResourceString(182796));
            this.goToDefinitionButton.Name =Ed.GetResourceString(182796);
            this.goToDefinitionButton.Tag = Ed.GetResourceString(42052);
            this.goToDefinitionButton.Click += new System.EventHandler(this.HandleOpenSelectedClick);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 5000;
            // 
            // iconFlowPanel
            // 
            resources.ApplyResources(this.iconFlowPanel, Ed.GetResourceString(249305));
            this.iconFlowPanel.Controls.Add(this.topToolStrip);
            this.iconFlowPanel.Controls.Add(this.mainToolStrip);
            this.iconFlowPanel.Controls.Add(this.matrixToolStrip);
            this.iconFlowPanel.Controls.Add(this.categoryToolStrip);
            this.iconFlowPanel.Name = Ed.GetResourceString(249305);
            // 
            // BowTieTreeControl
            // 
            this.Controls.Add(this.columnListView);
            this.Controls.Add(this.categoryPanel);
            this.Controls.Add(this.valuesPanel);
            this.Controls.Add(this.iconFlowPanel);
            this.Controls.Add(this.editorButtonPanel);
            this.Name = Ed.GetResourceString(451983);
            resources.ApplyResources(this, Ed.GetResourceString(1508));
            this.Tag = Ed.GetResourceString(5308);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleMouseMoveTooltip);
            this.editorButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
            this.valuesPanel.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.matrixToolStrip.ResumeLayout(false);
            this.matrixToolStrip.PerformLayout();
            this.categoryToolStrip.ResumeLayout(false);
            this.categoryToolStrip.PerformLayout();
            this.categoryPanel.ResumeLayout(false);
            this.topToolStrip.ResumeLayout(false);
            this.topToolStrip.PerformLayout();
            this.iconFlowPanel.ResumeLayout(false);
            this.iconFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private sealed partial class CellState:Tordaza.Windows.Forms.IClvFilter
        {
            private Tordaza.BowTieXP.Data.Operation operation = null;
            private string filterText = "";
            private Tordaza.BowTieXP.Data.SoobMatrix matrix = null;
            private Tordaza.BowTieXP.Data.Hazard[] hazardArray = new Tordaza.BowTieXP.Data.Hazard[0];
            private Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Hazard> hazardList = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Hazard>();
            private Tordaza.BowTieXP.Data.OperationalRiskFactor[] riskFactorArray = new Tordaza.BowTieXP.Data.OperationalRiskFactor[0];
            private Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Threat> threatList = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Threat>();
            private Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Consequence> consequenceList = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Consequence>();

            public CellState(Tordaza.BowTieXP.Data.SoobMatrix soobMatrix)
            {
                matrix = soobMatrix;
            }
        }
    }
}
