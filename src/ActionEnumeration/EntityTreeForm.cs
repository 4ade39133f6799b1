using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Tordaza;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
	/// <summary>
	/// This class provides a dialog that shows entities in a tree together with their ancestors.
	/// </summary>
	internal sealed class EntityTreeForm : System.Windows.Forms.Form
	{
		#region Singleton Interface

		private static EntityTreeForm _inst = null;

		/// <summary>
		/// Returns the single instance of this dialog.
		/// </summary>
		public static EntityTreeForm Instance
		{
			get
			{
				// The instance is created on first access and reused for every later showing.
				if (_inst == null)
					_inst = new EntityTreeForm();

				return _inst;
			}
		}

		#endregion

		#region Fields

		private System.Windows.Forms.Button m_btnCancel;
		private ClvListView m_clvEntities;
		private ClvColumnHeader m_clvHeader;
		private Panel m_pnlBottom;

		private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>
			m_lstItems = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();

		private System.Collections.Generic.Dictionary<
			Tordaza.BowTieXP.Data.Entity,
			Tordaza.Windows.Forms.ClvItem> m_dctItems =
				new System.Collections.Generic.Dictionary<
					Tordaza.BowTieXP.Data.Entity,
					Tordaza.Windows.Forms.ClvItem>();

		private Entity m_selected = null;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ContextMenuStrip m_ctxMenu;
		private System.Windows.Forms.ToolStripMenuItem m_mnuGo;
		#endregion
		#region Constructor
		private EntityTreeForm()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

			InitializeComponent();

			// The same DPI is passed twice so that icons and images are built for the current DPI
			// on first creation.
			OnDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
		#endregion
		#region Methods

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			OnDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		private void OnDpiChanged(int oldDeviceDpi, int newDeviceDpi)
		{
			Tordaza.Windows.Forms.DpiTools.RenderContextMenuStripIcons(m_ctxMenu, this,
					oldDeviceDpi, newDeviceDpi);

			m_clvEntities.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
		}

		/// <summary>The window style bits CreateParams adds.</summary>
		private enum WS { WS_SIZEBOX = 0x40000 }
		private enum WS_EX { WS_EX_DLGMODALFRAME = 0x1 }

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// The FixedDialog border would block resizing, so the size box is added here while
				// the modal frame keeps the dialog look.
				cp.Style |= (int)WS.WS_SIZEBOX;			// Allow resizing
				cp.ExStyle |= (int)WS_EX.WS_EX_DLGMODALFRAME;
				return cp;
			}
		}

		/// <summary>
		/// Called when form closes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClosed(object sender, System.EventArgs e)
		{
			// Settings are saved before InitializeInternal clears the columns, which would
			// otherwise lose the widths and sort.
			Config.Inst.SaveSettings(this, "entity_picker");

			// This call must be done after the dialog closes cause that's where the width value is set.
			ViewStateStore.Instance.SaveColumnWidths(m_clvEntities,
				"entity_picker", "list_view_column_widths"); 

			// Save sorting information.
			ViewStateStore.Instance.CaptureSort(m_clvEntities, "entity_picker", "list_view_sorting");

			// The single instance is reused, so it is emptied here to hold no entities between
			// showings.
			this.InitializeInternal();
		}

		/// <summary>
		/// Fills the list with the given entities and their ancestors.
		/// </summary>
		/// <param name="items"></param>
		public void ShowEntities(Entity[] items)
		{
			m_clvEntities.BeginUpdate();

			this.InitializeInternal();

			foreach (Entity entity in items)
				m_lstItems.Add(entity);

			// Columns must exist before rows are added, because ancestor rows are padded to the
			// column count.
			this.CreateColumns();
			this.AddItemsToTree();

			Config.Inst.LoadSettings(this, "entity_picker");

			if (m_clvEntities.Columns.Count > 0)
			{
				m_clvEntities.Columns[0].AutoSizeWidth(true);
				// The first column is auto-sized and then capped at 400. Saved widths are restored
				// afterwards, so they take precedence.
				if (m_clvEntities.Columns[0].Width > 400)
					m_clvEntities.Columns[0].Width = 400;

				// Load saved widths.
				ViewStateStore.Instance.TryRestoreColumnWidths(m_clvEntities,
				    "entity_picker", "list_view_column_widths");

				// Load saved sorting information.
				ViewStateStore.Instance.RestoreSort(m_clvEntities, "entity_picker", "list_view_sorting");
			}

			m_clvEntities.EndUpdate();
		}

		/// <summary>
		/// Clears the list, its columns and the cached items.
		/// </summary>
		private void InitializeInternal()
		{
			m_clvEntities.Items.Clear();
			m_clvEntities.Columns.Clear();

			m_dctItems.Clear();
			m_lstItems.Clear();
		}

		/// <summary>
		/// Creates the columns needed to display the entity data.
		/// </summary>
		private void CreateColumns()
		{
			// The column layout is taken from the first entity alone, so items must not be empty
			// or this index throws.
			Entity entity = m_lstItems[0];

			AbstractListViewColumn[] columns = entity.CreateColumnHeaders();

			m_clvEntities.Columns.AddRange(ListItemHelper.ToColumnHeaders(entity.CreateColumnHeaders()));

			if (m_clvEntities.Columns.Count > 0)
				m_clvEntities.Columns[0].Text = "";
		}

		/// <summary>
		/// Populates the entity tree.
		/// </summary>
		private void AddItemsToTree()
		{
			foreach (Entity entity in m_lstItems)
				this.ProcessEntity(entity);
		}

		/// <summary>
		/// Processes the given entity. Generally, work that must be done on all entities
		/// is done in this method.
		/// </summary>
		/// <param name="entity"></param>
		private void ProcessEntity(Entity entity)
		{
			// The path is ordered from the root down, and each element's tree parent is the
			// element before it.
			Entity[] ancestors = EntityUtility.Inst.GetPathTo(entity, true);

			for (int i = 0; i < ancestors.Length; ++i)
			{
				Entity parent = null;
				if (i > 0)
					parent = ancestors[i - 1];

				Entity ancestor = ancestors[i];

				this.ProcessEntityCore(parent, ancestor);
			}
		}

		/// <summary>
		/// Processes an entity within the tree, adding it as a
		/// sibling where necessary or simply performing required work.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="entity"></param>
		private ClvItem ProcessEntityCore(Entity parent, Entity entity)
		{
			// Chosen entities that share an ancestor reuse the row already made for it, so each
			// entity appears once in the tree.
			if (m_dctItems.ContainsKey(entity))
				return m_dctItems[entity];
			else
			{
				ClvItem item = new ClvItem();

				bool added = false;

				// Only chosen entities get a full data row and bold text. Ancestors get blank
				// cells, one for each column, so their row lines up with the header.
				if(m_lstItems.Contains(entity))
				{
					item = ListItemHelper.ToClvItem(entity.CreateListViewItem());
					added = true;
				}
                else
                {
					while (item.SubItems.Count < m_clvEntities.Columns.Count)
						item.SubItems.Add(new ClvSubItem(""));
				}

				item.ImageIndex = (int)entity.TreeViewImageIndex;
				item.SelectedImageIndex = (int)entity.TreeViewImageIndex;

				// This replaces the first cell's text for every row, which is why the first column
				// header is left blank.
				item.Text = entity.GetAbbreviatedTypeDescription() + ": "
					+ entity.Text;
					
				item.Expanded = true;
				item.Tag = entity;

				if(added)
				{
					Font bolded = new Font(item.Font,
						FontStyle.Bold);

					foreach(ClvSubItem si in item.SubItems)
					{
						ClvSubItem sii = si;
						sii.Font = bolded;
					}
				}

				m_dctItems[entity] = item;

				// The dictionary lookup relies on the parent having been added earlier, which
				// ProcessEntity guarantees by walking from the root down.
				if (parent == null)
					m_clvEntities.Items.Add(item);
				else
					m_dctItems[parent].Items.Add(item);

				return item;
			}
		}

		#region Event Handlers

		/// <summary>
		/// Called when the context menu is about to be shown.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmsItem_Opening(object sender, CancelEventArgs e)
		{
			// The previous choice is cleared so that a cancelled menu cannot act on a stale
			// entity.
			m_selected = null;

			// The menu is shown only for exactly one selected row that carries an entity.
			if (m_clvEntities.SelectedItems.Count != 1)
			{
				e.Cancel = true;
				return;
			}

			ClvItem item = m_clvEntities.SelectedItems[0];

			Entity entity = item.Tag as Entity;
			if (entity == null)
			{
				e.Cancel = true;
				return;
			}

			m_selected = entity;
		}

		/// <summary>
		/// Called when the goto menu item is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnGotoItemClicked(object sender, EventArgs e)
		{
			if (m_selected == null)
				return;

			EntityEditorForm.RaiseRequestGoToDefinition(this, new System.Collections.Generic.List<Entity>(new Entity[] { m_selected }));
		}

		#endregion
		#endregion
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityTreeForm));
            this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_clvEntities = new ClvListView();
			this.m_clvHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.m_ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuGo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_pnlBottom = new System.Windows.Forms.Panel();
            this.m_ctxMenu.SuspendLayout();
			this.m_pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Name = "m_btnCancel";
			// 
			// m_clvEntities
			// 
			this.m_clvEntities.AllowColumnReorder = true;
			this.m_clvEntities.AllowMultiColumnSort = true;
            this.m_clvEntities.AutoSizeLastColumn = true;
			this.m_clvEntities.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.m_clvHeader});
			this.m_clvEntities.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
			resources.ApplyResources(this.m_clvEntities, "m_clvEntities");
			this.m_clvEntities.ExpandAndCollapseOnDoubleClick = false;
			this.m_clvEntities.HideSelection = false;
			this.m_clvEntities.ItemContextMenuStrip = this.m_ctxMenu;
			this.m_clvEntities.Name = "m_clvEntities";
			this.m_clvEntities.NonReorderableColumnsFromLeft = 1;
			this.m_clvEntities.SelectionContainsIcon = true;
			this.m_clvEntities.ShowPlusMinus = true;
			this.m_clvEntities.ShowRootTreeLines = true;
			this.m_clvEntities.ShowTreeLines = true;
			this.m_clvEntities.VerticalScrollBarValue = 0;
			// 
			// m_clvHeader
			// 
			this.m_clvHeader.BackColor = System.Drawing.SystemColors.Control;
			this.m_clvHeader.Tag = null;
			this.m_clvHeader.Width = 446;
			// 
			// m_ctxMenu
			// 
			this.m_ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuGo});
			this.m_ctxMenu.Name = "m_cmsItem";
			resources.ApplyResources(this.m_ctxMenu, "m_ctxMenu");
			this.m_ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.cmsItem_Opening);
			// 
			// m_mnuGo
			// 
			resources.ApplyResources(this.m_mnuGo, "m_mnuGo");
			this.m_mnuGo.Name = "m_mnuGo";
			this.m_mnuGo.Tag = "16X16/TreeView/Menu/17";
			this.m_mnuGo.Click += new System.EventHandler(this.OnGotoItemClicked);
			// 
			// m_pnlBottom
			// 
			this.m_pnlBottom.Controls.Add(this.m_btnCancel);
			resources.ApplyResources(this.m_pnlBottom, "m_pnlBottom");
			this.m_pnlBottom.Name = "m_pnlBottom";
			// 
			// EntityTreeForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.m_btnCancel;
			this.Controls.Add(this.m_clvEntities);
			this.Controls.Add(this.m_pnlBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EntityPickerDlg";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Closed += new System.EventHandler(this.OnClosed);
            this.m_ctxMenu.ResumeLayout(false);
			this.m_pnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
