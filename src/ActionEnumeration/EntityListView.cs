using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{

	/// <summary>
	/// EntityListView has a <see cref="Tordaza.Windows.Forms.ClvListView"/> and buttons below to move items up and down.
	/// </summary>
	public sealed class EntityListView : UserControl
	{
		private Type m_entityType;
		private Entity[] m_entities;
		private int dragIndex;
		private Button moveUpButton;
		private Button moveDownButton;
		private Panel buttonPanel;
		internal ClvListView listView;
		/// <summary>
		/// Evaluated once per instance. At design time the icon lookup is skipped.
		/// </summary>
		private readonly bool IsDesigning = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		private bool m_readOnly = false;
		private IContainer components = null;

		public EntityListView()
		{
			InitializeComponent();
			// This loads the image list at construction. RescaleConstantsForDpi reloads it after a
			// DPI change.
			HandleDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		private static readonly Color SelectedForeColor = Color.Gray;
		private static readonly Color SelectedBackColor = Color.LightGray;
		private static readonly string settingsFileSection = Properties.Resources.BowTieListViewSettingsSection;

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			HandleDpiChanged(deviceDpiOld, deviceDpiNew);
		}

		private void HandleDpiChanged(int deviceDpiOld, int deviceDpiNew)
		{
			if (!IsDesigning)
				listView.SmallImageList = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);
		}

		/// <summary>
		/// Initializes the columns of this EntityListView
		/// </summary>
		/// <param name="doc">The BowTieCaseFile</param>
		/// <param name="entityType">The type of Entity associated with this list view</param>
		/// <param name="columnHeaderBuilder">Builder to create the headers of the list</param>
		public void ConfigureColumns(BowTieCaseFile doc, Type entityType, Func<Entity, ClvColumnHeader[]> columnHeaderBuilder = null)
		{
			m_entityType = entityType;

			// The entity type needs a public constructor taking the case file. This instance is
			// used only to build the headers.
			Entity e = (Entity)Activator.CreateInstance(m_entityType, doc);

			var columnHeader = columnHeaderBuilder == null
				? ListItemHelper.ToColumnHeaders(e.CreateColumnHeaders())
				: columnHeaderBuilder(e);

			listView.Columns.Clear();
			listView.Columns.AddRange(columnHeader);
			// Widths are keyed by the entity type's full name, so every list of the same type
			// shares them.
			LoadColumnWidths();
		}

		/// <summary>
		/// Fills this EntityListView with items
		/// </summary>
		/// <param name="entities">The collection of entities used to populate the list view</param>
		/// <param name="itemBuilder">Builder to create the list items</param>
		public void SetEntities(ICollection<Entity> entities, Func<Entity, ClvItem> itemBuilder = null)
		{
			// ConfigureColumns must be called first. It sets the type that keys the saved column
			// widths.
			if (m_entityType == null)
				throw new InvalidOperationException("BowTieListView not properly initialized");

			// Only the first element is checked, and only for the exact type, so subclasses are
			// rejected. An empty collection passes.
			var clvIter = entities.GetEnumerator();
			if (clvIter.MoveNext())
				if (clvIter.Current.GetType() != m_entityType)
					throw new ArgumentException("entities must be an array of proper entity type");

			// This copy is the baseline for IsOrderChanged and EntityIndices. Later changes to the
			// caller's collection do not reach it.
			m_entities = new Entity[entities.Count];
			entities.CopyTo(m_entities, 0);
		
			Cursor currentCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			listView.BeginUpdate();
			listView.Items.Clear();

			AddItems(itemBuilder);

			LoadColumnWidths();
			ReapplyFilter();
			listView.EndUpdate();
			Cursor.Current = currentCursor;
		}

		private void AddItems(Func<Entity, ClvItem> itemBuilder)
		{
			if (m_entities.Length == 0)
				return;

			foreach (Entity e in m_entities) {
				var item = itemBuilder == null ? ListItemHelper.ToClvItem(e.CreateListViewItem()) : itemBuilder(e);
				ClvListView.ReplaceText(item, UiText.NoValueAssigned, "");

				// Using the same index for both states keeps the icon unchanged when an item is
				// selected.
				int imageIndex = (int)e.TreeViewImageIndex;
				item.ImageIndex = imageIndex;
				item.SelectedImageIndex = imageIndex;

				listView.Items.Add(item);
			}
		}

		/// <summary>
		/// Occurs whenever the selected list items have changed
		/// </summary>
		public event EventHandler SelectionChanged;

		private void OnSelectionChanged() {
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the entities of the selected items in the EntityListView
		/// </summary>
		public IEnumerable<Entity> GetSelectedEntities() => SelectedItems.Select(ci => (Entity)ci.Tag);

		/// <summary>
		/// Only selected items whose IsFiltered is true count here, so selection queries and the
		/// move buttons ignore the others.
		/// </summary>
		private IEnumerable<ClvItem> SelectedItems => listView.SelectedItems.Cast<ClvItem>().Where(lvItem => lvItem.IsFiltered);

		/// <summary>
		/// Selects any of the entities in the list view that are contained in selectedEntities.
		/// </summary>
		/// <param name="selectedEntities"></param>
		public void SelectEntities(ICollection<Entity> selectedEntities) {
			listView.BeginUpdate();
			listView.SelectedItems.Clear();
			// Items whose IsFiltered is false can be selected here too, but GetSelectedEntities
			// will not report them.
			foreach (ClvItem item in listView.Items)
				if (selectedEntities.Contains((Entity)item.Tag))
					item.Selected = true;
			listView.EndUpdate();
		}

		/// <summary>
		/// Highlights any of the entities in the list view that are contained in selectedEntities.
		/// </summary>
		/// <param name="selectedEntities"></param>
		public void HighlightEntities(ICollection<Entity> selectedEntities) {
			foreach (ClvItem lvItem in listView.Items) {
				if (selectedEntities.Contains((Entity)lvItem.Tag)) {
					// Colours are only ever set here. Items highlighted by an earlier call stay
					// highlighted until SetEntities rebuilds the items.
					lvItem.ForeColor = SelectedForeColor;
					lvItem.BackColor = SelectedBackColor;

					foreach(ClvSubItem subItem in lvItem.SubItems) {
						subItem.ForeColor = SelectedForeColor;
						subItem.BackColor = SelectedBackColor;
					}
				}
			}
		}

		/// <summary>
		/// Gets, for each listed item, the index of its entity in the collection the list was filled with
		/// </summary>
		public int[] EntityIndices {
			get {
				// This assumes SetEntities was called and the list holds exactly as many items as
				// the baseline.
				int size = m_entities.Length;
				int[] selectedIndices = new int[size];
				for (int i = 0; i < size; i++) {
					object tag = listView.Items[i].Tag;
					// Entities missing from the baseline give -1. A baseline of [A,B,C] listed as
					// [B,A,C] yields [1,0,2].
					selectedIndices[i] = Array.IndexOf(m_entities, tag);
				}
				return selectedIndices;
			}
		}

		/// <summary>
		/// Gets whether or not the user has changed the order in which the entities are listed
		/// </summary>
		public bool IsOrderChanged {
			get {
				for (int i = 0; i < m_entities.Length; i++) {
					// Tag is an object, so this compares references, not Equals.
					if (m_entities[i] != listView.Items[i].Tag)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Occurs when the order of the listed items has changed
		/// </summary>
		public event EventHandler ListChanged;

		private void OnListChanged() {
			if (ListChanged != null)
				ListChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Save the order in which the entities are listed
		/// </summary>
		public void SaveOrder() {
			// The current order becomes the new baseline, so IsOrderChanged is false until the
			// next move.
			for (int i = 0; i < listView.Items.Count; i++)
				m_entities[i] = (Entity)listView.Items[i].Tag;
		}

		private void moveUpButton_Click(object sender, EventArgs e) {
			if (MoveSelectedItemsUp()) {
				UpdateMoveButtons();
				OnListChanged();
			}
		}

		private void moveDownButton_Click(object sender, EventArgs e) {
			if (MoveSelectedItemsDown()) {
				UpdateMoveButtons();
				OnListChanged();
			}
		}

		private void UpdateMoveButtons() {
			moveUpButton.Enabled = MoveUpAllowed;
			moveDownButton.Enabled = MoveDownAllowed;
		}

		/// <summary>
		/// Moves the selected listview items up in the list
		/// </summary>
		private bool MoveSelectedItemsUp() {
			if (!MoveUpAllowed)
				throw new InvalidOperationException("This should not be possible");
			listView.ClearSort();

			int[] indices = SelectedIndicesSorted;

			listView.BeginUpdate();
			bool changed = false;
			foreach(int i in indices) {
				ClvItem item = listView.Items[i];
				// An item moves up only when the one above it is not selected, so a selected block
				// keeps its order. With indices ascending, selection {2,3} becomes {1,2}, and
				// {0,1} stays put.
				if (i > 0 && !item.PreviousItem.Selected) {
					item.Selected = false;
					listView.Items.Remove(item);
					listView.Items.Insert(i - 1, item);
					item.Selected = true;
					changed = true || changed;
				}
			}
			listView.EndUpdate();
			return changed;
		}

		/// <summary>
		/// Moves the selected listview items down in the list
		/// </summary>
		private bool MoveSelectedItemsDown() {
			if (!MoveDownAllowed)
				throw new InvalidOperationException("This should not be possible");
			listView.ClearSort();

			int[] indices = SelectedIndicesSorted;
			// Bottom-most items move first. In ascending order, an upper item would see its
			// selected neighbour below and stay behind, splitting the block.
			Array.Reverse(indices);

			listView.BeginUpdate();
			bool changed = false;
			foreach(int i in indices) {
				ClvItem item = listView.Items[i];
				if (i < listView.Items.Count - 1 && !item.NextItem.Selected) {
					item.Selected = false;
					listView.Items.Remove(item);
					listView.Items.Insert(i + 1, item);
					item.Selected = true;
					changed = true || changed;
				}
			}
			listView.EndUpdate();
			return changed;
		}

		/// <summary>
		/// Determines whether the Move Up button is enabled
		/// </summary>
		/// <returns></returns>
		private bool MoveUpAllowed {
			get {
				if (ReadOnly)
					return false;
				ClvItem[] selectedItems = SelectedItems.ToArray();
				// One selected item whose previous item is missing or not IsFiltered disables
				// moving for the whole selection.
				return selectedItems.Length > 0
					&& selectedItems.All(i => i.PreviousItem != null && i.PreviousItem.IsFiltered);
			}
		}

		/// <summary>
		/// Determines whether the Move Down button is enabled
		/// </summary>
		/// <returns></returns>
		private bool MoveDownAllowed {
			get {
				if (ReadOnly)
					return false;
				ClvItem[] selectedItems = SelectedItems.ToArray();
				return selectedItems.Length > 0
					&& selectedItems.All(i => i.NextItem != null && i.NextItem.IsFiltered);
			}
		}

		private int[] SelectedIndicesSorted {
			get {
				// Unlike SelectedItems, this takes every selected item regardless of IsFiltered.
				int size = listView.SelectedItems.Count;
				int[] selectedIndices = new int[size];
				for (int i = 0; i < size; i++) {
					ClvItem item = listView.SelectedItems[i];
					selectedIndices[i] = listView.Items.IndexOf(item);
				}
				Array.Sort(selectedIndices);
				return selectedIndices;
			}
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e) {
			UpdateMoveButtons();
			OnSelectionChanged();
		}

		/// <summary>
		/// A column click counts as an order change, so the buttons are refreshed and ListChanged
		/// is raised.
		/// </summary>
		private void OnAfterColumnClick(object sender, ClvEventArgs e) {
			UpdateMoveButtons();
			OnListChanged();
		}

		/// <summary>
		/// Starts the drag operation when an item is dragged with the left mouse button
		/// </summary>
		private void OnItemDrag(object sender, ItemDragEventArgs e) {
			if (ReadOnly)
				return;

			dragIndex = listView.Items.IndexOf((ClvItem)e.Item);
			// The control itself is the drag payload. CanDropData accepts only this same instance,
			// so items cannot be dropped into another EntityListView.
			listView.DoDragDrop(this, DragDropEffects.Move);
		}

		/// <summary>
		/// Effect applied when allowing the item to be dropped in a new location
		/// </summary>
		private void OnDragOver(object sender, DragEventArgs e) {
			if (CanDropData(e)) {
				if (ReadOnly)
					return;

				MoveScrollBar();
				// A drop is offered only over an item other than the one being dragged.
				e.Effect = DropPlaceAllowed(dragIndex);
			} else
				OnDragOver(e);
		}

		/// <summary>
		/// Scrolls the list when the mouse is dragged near its top or bottom edge
		/// </summary>
		private void MoveScrollBar() {
			Point position = listView.PointToClient(Cursor.Position);
			// Within 50 pixels of an edge the list scrolls, 10 down or 20 up per DragOver.
			if (position.Y + 50f > listView.Bottom) {
				if (listView.VScrollBar.Visible && listView.VScrollBar.Value < listView.VScrollBar.Maximum)
					listView.VerticalScrollBarValue += 10;
			} else if (position.Y - 50f < listView.Top) {
				if (listView.VScrollBar.Visible && listView.VScrollBar.Value > 0)
					listView.VerticalScrollBarValue -= 20;
			}
		}

		/// <summary>
		/// Determines whether the given index indicates a new location to drop the item
		/// </summary>
		private DragDropEffects DropPlaceAllowed(int dragIndex) {
			var item = listView.GetItemUnderMouse();

			if (item != null) {
				int hoverIndex = listView.Items.IndexOf(item.Item);
				if (dragIndex != hoverIndex)
					return DragDropEffects.Move;
			}
			return DragDropEffects.None;
		}

		/// <summary>
		/// Performs the move of the item to the new location
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e) {
			if (CanDropData(e)) {
				if (ReadOnly)
					return;

				var item = listView.GetItemUnderMouse();
				if (item != null) {
					int currentIndex = dragIndex;
					int targetIndex = listView.Items.IndexOf(item.Item);
					// The whole selection is stepped once per index of distance. Dragging from 2
					// onto 5 runs three down moves. At distance 0 nothing moves, but ListChanged
					// is still raised.
					int deltaIndex = targetIndex - currentIndex;
					int index = 0;
					if (deltaIndex > 0) {
						while (index++ < deltaIndex && MoveDownAllowed)
							MoveSelectedItemsDown();
					}
					else {
						while (index++ < -deltaIndex && MoveUpAllowed)
							MoveSelectedItemsUp();
					}
					OnListChanged();
				}
			} else
				OnDragDrop(e);
		}

		/// <summary>
		/// Determines whether the data being dragged can be dropped
		/// </summary>
		private bool CanDropData(DragEventArgs e) {
			return e.Data.GetDataPresent(typeof(EntityListView)) && e.Data.GetData(typeof(EntityListView)) == this;
		}

		/// <summary>
		/// Saves the column widths of this EntityListView
		/// </summary>
		public void SaveColumnLayout() {
			// Widths are saved only after SetEntities, when the type key is known.
			if (m_entities != null) {
				string column = m_entityType.FullName;
				ViewStateStore.Instance.SaveColumnWidths(listView, settingsFileSection, column);
			}
		}

		/// <summary>
		/// Loads the column widths for this EntityListView
		/// </summary>
		private void LoadColumnWidths() {
			string column = m_entityType.FullName;
			ViewStateStore.Instance.TryRestoreColumnWidths(listView, settingsFileSection, column);
		}

		/// <summary>
		/// Gets or sets whether or not the user is prevented from moving list items
		/// </summary>
		public bool ReadOnly {
			get { return (this.m_readOnly); }
			set {
				this.m_readOnly = value;
			    // Refreshing the buttons makes the new read-only state show at once.
			    UpdateMoveButtons();
			}
		}

		/// <summary>
		/// Gets or sets the context menu for the items of this EntityListView
		/// </summary>
		public ContextMenuStrip ItemContextMenuStrip {
			get => listView.ItemContextMenuStrip;
			set => listView.ItemContextMenuStrip = value;
		}

		/// <summary>
		/// Occurs when the context menu of an item is requested
		/// </summary>
		public event ClvListViewEventHandler ContextMenuRequested;

		private void OnContextMenuRequested(ClvEventArgs e) {
			ContextMenuRequested?.Invoke(this, e);
		}

		private void PopItemContextMenuHandler(object sender, ClvEventArgs e) {
			OnContextMenuRequested(e);
		}

		/// <summary>
		/// Sets a filter that only displays the items that are accepted by the filter.
		/// </summary>
		/// <param name="filter"></param>
		public void SetFilter(IClvFilter filter) {
			listView.SetFilter(filter);
			// A filter changes which neighbours are IsFiltered, so the buttons are recomputed.
			UpdateMoveButtons();
		}

		/// <summary>
		/// Reapplies the current filter after the attributes of the underlying data have changed.
		/// </summary>
		public void ReapplyFilter() {
			listView.ReapplyFilter();
			UpdateMoveButtons();
		}

		/// <summary>
		/// Resets the filter to show all items.
		/// </summary>
		public void ResetFilter() {
			listView.ResetFilter();
			UpdateMoveButtons();
		}

		/// <summary>
		/// Occurs when the list is double-clicked
		/// </summary>
		public event EventHandler DoubleClicked;

		private void listView_DoubleClick(object sender, EventArgs e) {
			if (DoubleClicked != null)
				DoubleClicked(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EntityListView));
			this.listView = new ClvListView();
			this.moveUpButton = new Button();
			this.moveDownButton = new Button();
			this.buttonPanel = new Panel();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.AllowColumnReorder = true;
			this.listView.AllowDrop = true;
			this.listView.AllowMultiColumnSort = true;
			this.listView.AllowMultiSelect = true;
			this.listView.ColumnSortColor = Color.WhiteSmoke;
			resources.ApplyResources(this.listView, StringTable.GetResourceString(326366));
			this.listView.HideSelection = false;
			this.listView.Name = StringTable.GetResourceString(326366);
			this.listView.NonReorderableColumnsFromLeft = 1;
			this.listView.VerticalScrollBarValue = 0;
			this.listView.SelectedItemsChanged += new EventHandler(this.OnSelectedIndexChanged);
			this.listView.AfterColumnClick += new ClvListViewEventHandler(this.OnAfterColumnClick);
			this.listView.PopItemContextMenu += new ClvListViewEventHandler(this.PopItemContextMenuHandler);
			this.listView.ItemDrag += new ItemDragEventHandler(this.OnItemDrag);
			this.listView.DragDrop += new DragEventHandler(this.OnDragDrop);
			this.listView.DragOver += new DragEventHandler(this.OnDragOver);
			this.listView.DoubleClick += new EventHandler(this.listView_DoubleClick);
			// 
			// moveUpButton
			// 
			resources.ApplyResources(this.moveUpButton, StringTable.GetResourceString(317722));
			this.moveUpButton.Name = StringTable.GetResourceString(317722);
			this.moveUpButton.UseVisualStyleBackColor = true;
			this.moveUpButton.Click += new EventHandler(this.moveUpButton_Click);
			// 
			// moveDownButton
			// 
			resources.ApplyResources(this.moveDownButton, StringTable.GetResourceString(317738));
			this.moveDownButton.Name = StringTable.GetResourceString(317738);
			this.moveDownButton.UseVisualStyleBackColor = true;
			this.moveDownButton.Click += new EventHandler(this.moveDownButton_Click);
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.moveDownButton);
			this.buttonPanel.Controls.Add(this.moveUpButton);
			resources.ApplyResources(this.buttonPanel, StringTable.GetResourceString(1495));
			this.buttonPanel.Name = StringTable.GetResourceString(1495);
			// 
			// EntityListView
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.listView);
			this.Controls.Add(this.buttonPanel);
			this.Name = StringTable.GetResourceString(326389);
			resources.ApplyResources(this, StringTable.GetResourceString(1508));
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
