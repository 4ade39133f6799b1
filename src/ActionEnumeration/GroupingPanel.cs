/*
 * Lets the user choose an ordered list of groupings from the offered ones, using two list views: a
 * flat list of available groupings and a chain of selected ones, where each later selection is
 * nested as the single child of the previous one. LoadGroupings must be called first; it builds
 * one item per offered grouping, remembers its position, and then moves any preselected groupings
 * into the chain. Buttons, double clicks and context menus then move items between the two views,
 * and GetSelectedGroupings reads the chain back from top to bottom. m_ignoreEvents suppresses the
 * handlers while the views are being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;

using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class GroupingPanel : UserControl
	{
		private const int IconSize = 16;

		/// <summary>
		/// Type argument of the last LoadGroupings call; CreateNodeHierarchy and
		/// PopulateFeatureListview do nothing while it is null.
		/// </summary>
		private Type m_type;
		/// <summary>
		/// Starts true so that handlers stay inactive while the constructor builds the views; it is
		/// cleared at the end of the constructor.
		/// </summary>
		private bool m_ignoreEvents = true;
		private bool m_isInDesigner = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		/// <summary>
		/// Every root item built by the last load, whichever view currently holds it; it is the
		/// lookup source for preselected groupings.
		/// </summary>
		private List<ClvItem> m_rootGroupingItems = new List<ClvItem>();
		/// <summary>
		/// Set when either context menu opens, so that the menu item handlers act on the item that
		/// was under the mouse at that moment, not on wherever the mouse is when the menu item is
		/// clicked.
		/// </summary>
		private ClvItem m_rightClickItem = null;

		public GroupingPanel()
		{
			InitializeComponent();

			m_ignoreEvents = true;

			OnDpiChangedAfterParent(this.GetDeviceDpi(), this.GetDeviceDpi());
			ResetListViews();
			ResetGroupByListViews();
			m_ignoreEvents = false;
		}

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			this.OnDpiChangedAfterParent(deviceDpiOld, deviceDpiNew);
		}

		private void OnDpiChangedAfterParent(int deviceDpiOld, int deviceDpiNew)
		{
			// Every item uses ImageIndex 0, so each image list holds one image: the plus icon in
			// the available view and the lock icon in the selected view.
			int scaled = DpiTools.From96Dpi(deviceDpiNew, IconSize);
			var iconSize = new System.Drawing.Size(scaled, scaled);
			// Image lists are built only outside design time; the buttons and menus are rescaled
			// in both cases.
			if (!m_isInDesigner)
			{
				var plusIcon = DpiTools.ImageFromSvg(Resources.plus, scaled);
				var lockIcon = DpiTools.ImageFromSvg(Resources.@lock, scaled);

				var featuresImageList = new ImageList { ImageSize = iconSize };
				featuresImageList.Images.Add(plusIcon);
				m_clvFeatures.SmallImageList = featuresImageList;
				m_clvFeatures.SelectedImageList = featuresImageList;

				var selectedFeaturesImageList = new ImageList { ImageSize = iconSize };
				selectedFeaturesImageList.Images.Add(lockIcon);
				m_clvFeaturesSelected.SmallImageList = selectedFeaturesImageList;
				m_clvFeaturesSelected.SelectedImageList = selectedFeaturesImageList;
			}

			m_btnFeaturesAddSelected.UpdateOptionalImageFromSvg(IconSize, deviceDpiNew);
			m_btnFeaturesRemoveSelected.UpdateOptionalImageFromSvg(IconSize, deviceDpiNew);
			m_btnFeaturesToTop.UpdateOptionalImageFromSvg(IconSize, deviceDpiNew);

			DpiTools.RenderContextMenuStripIcons(m_cmsFeatures, this, deviceDpiOld, deviceDpiNew);
			DpiTools.RenderContextMenuStripIcons(m_cmsFeaturesSelected, this, deviceDpiOld, deviceDpiNew);
		}

		private void ResetListViews()
		{
			this.m_clvFeaturesSelected.Items.Clear();
			this.m_clvFeaturesSelected.Columns.Clear();
			this.m_clvFeaturesSelected.Columns.Add(new ClvColumnHeader("", 150));
			this.m_clvFeatures.Items.Clear();
			this.m_clvFeatures.Columns.Clear();
			this.m_clvFeatures.Columns.Add(new ClvColumnHeader("", 150));
		}

		private void ResetGroupByListViews()
		{
			// A new list replaces the old one, so items from an earlier load are no longer found
			// by the preselection lookup.
			m_rootGroupingItems = new List<ClvItem>();
			this.m_clvFeatures.Items.Clear();
			this.m_clvFeaturesSelected.Items.Clear();
		}

		public void LoadGroupings<T>(IEnumerable<IGroupByParms<T>> groupParms, IGroupByParms<T>[] selectedGroupParms = null)
		{
			m_type = typeof(T);
			// The available items must exist before preselection, because
			// CreateSelectedGroupParmsClvData searches m_rootGroupingItems for matches.
			AddLocalizedGroupParmsToTreeView(groupParms);
			CreateSelectedGroupParmsClvData(selectedGroupParms);
		}

		private void AddLocalizedGroupParmsToTreeView<T>(IEnumerable<IGroupByParms<T>> groupParms)
		{
			// The previous flag is saved and restored rather than reset to false, so a caller that
			// already suppressed events keeps them suppressed.
			bool ignore = m_ignoreEvents;
			m_ignoreEvents = true;

			ResetGroupByListViews();

			CreateNodeHierarchy<T>(groupParms);
			PopulateFeatureListview();

			m_ignoreEvents = ignore;
		}

		private void CreateSelectedGroupParmsClvData<T>(IGroupByParms<T>[] groupParms)
		{
			if (groupParms == null)
				return;

			bool ignore = m_ignoreEvents;
			m_ignoreEvents = true;

			Type type = typeof(T);
			m_type = type;

			// Order of groupParms decides the nesting: each match is appended below the deepest
			// item selected so far.
			var nodes = m_rootGroupingItems.Select(item => ((GroupTag)item.Tag)).ToArray();
			foreach (var groupParm in groupParms)
			{
				var node = nodes.FirstOrDefault(chm => IsMatchingItem(chm.Group, groupParm));
				if (node != null)
				{
					// The matched item takes a clone of the caller's parameters, so settings such
					// as date options come from the preselection while the item keeps its place
					// and original order.
					node.Group = (IGroupByParms)groupParm.Clone();

					// move associated ClvItem to a selected featureslist
					var clvItem = m_rootGroupingItems.First((item) => ReferenceEquals(item.Tag, node));
					MoveClvItemToTreeView(clvItem);
				}
			}

			m_ignoreEvents = ignore;
		}

		/// <summary>
		/// Two parameter sets match when property name, property type and the date-grouping flag
		/// agree, and, only when grouping dates, the date options too; a null on either side never
		/// matches.
		/// </summary>
		private bool IsMatchingItem(IGroupByParms parm1, IGroupByParms parm2)
		{
			if ((parm1 == null) || (parm2 == null))
				return false;

			if (ReferenceEquals(parm1, parm2))
				return true;

			if (parm1.PropertyName != parm2.PropertyName)
				return false;

			if (parm1.PropertyType != parm2.PropertyType)
				return false;

			if (parm1.IsGroupingDates != parm2.IsGroupingDates)
				return false;

			if (parm1.IsGroupingDates)
			{
				if (parm1.DateOptions != parm2.DateOptions)
					return false;
			}

			return true;
		}

		private void CreateNodeHierarchy<T>(IEnumerable<IGroupByParms<T>> groupByParms)
		{
			if (m_type == null)
				return;
			foreach (var item in groupByParms)
			{
				m_rootGroupingItems.Add(CreateClvItem<T>(item));
			}

			// now store original order
			int idx = 0;
			// OrgOrder is the index in the order the groupings were offered, e.g. 0, 1, 2 for
			// three groupings; MoveClvItemBackToFeaturesList uses it to put returning items back
			// in that order.
			foreach (var item in m_rootGroupingItems)
			{
				GroupTag cgi = (GroupTag)item.Tag;
				cgi.OrgOrder = idx;
				idx++;
			}
		}

		private ClvItem CreateClvItem<T>(IGroupByParms<T> parm)
		{
			GroupTag cgi = new GroupTag
			{
				Group = parm
			};
			return new ClvItem
			{
				Text = parm.DisplayName,
				Tag = cgi,
				ImageIndex = 0,
				Expanded = true
			};
		}

		private void PopulateFeatureListview()
		{
			if (m_type == null)
				return;

			foreach (var item in m_rootGroupingItems)
			{
				m_clvFeatures.Items.Add(item);
			}
		}

		public IGroupByParms[] GetSelectedGroupings()
		{
			// An empty selection gives null, not an empty array.
			if (!m_clvFeaturesSelected.Items.Any())
				return null;

			List<IGroupByParms> list = new List<IGroupByParms>();
			var current = m_clvFeaturesSelected.Items.First();
			// Walks the chain by following the first child of each item, so the result runs from
			// outermost to innermost grouping; clones are returned, so callers cannot change the
			// stored parameters.
			while (current != null)
			{
				GroupTag grp = ((GroupTag)current.Tag);
				IGroupByParms parm = (IGroupByParms)grp.Group.Clone();

				list.Add(parm);
				current = current.Items?.FirstOrDefault();
			}

			return list.ToArray();
		}

		void OnFeaturesAvailableDoubleClick(object sender, EventArgs e)
		{
			if (m_ignoreEvents)
				return;

			// default clv behavior triggers selected items changed & double click events
			// item remains in list, so it takes effort to move it from one listview to the other
			// thus handle double click instead of selected items changed event 

			// must get item at mouse location since double click doesn't take into account it was double clicked in item or outside item
			var result = m_clvFeatures.GetItemUnderMouse();
			if (result?.Item?.ListView == m_clvFeatures)
			{
				MoveClvItemToTreeView(result.Item);
			}
		}

		/// <summary>
		/// Appends the item to the selection chain: as the root when the selected view is empty,
		/// otherwise as the child of the deepest item, after detaching it from its parent item if
		/// it has one.
		/// </summary>
		private void MoveClvItemToTreeView(ClvItem clvItem)
		{
			if (clvItem == null)
				return;

			if (!m_clvFeaturesSelected.Items.Any())
			{
				if (clvItem != null)
				{
					// remove from featureslist
					var parent = clvItem.ParentItem;
					var parentItem = parent?.Items;
					parentItem?.Remove(clvItem);
				}

				clvItem.Expanded = true;
				m_clvFeaturesSelected.Items.Add(clvItem);
			}
			else
			{
				var deepestDescendant = GetDeepestDescendant(m_clvFeaturesSelected.Items.First());

				if (clvItem != null)
				{
					// remove from featureslist
					var parent = clvItem.ParentItem;
					var parentItem = parent?.Items;
					parentItem?.Remove(clvItem);
				}
				clvItem.Expanded = true;
				deepestDescendant.Items.Add(clvItem);
			}
		}

		/// <summary>
		/// Follows first children only; this matches the chain shape, where each item has at most
		/// one child.
		/// </summary>
		private ClvItem GetDeepestDescendant(ClvItem root)
		{
			if (root.Items.Any())
				return GetDeepestDescendant(root.Items.First());

			return root;
		}


		void OnFeaturesSelectedDoubleClick(object sender, EventArgs e)
		{
			if (m_ignoreEvents)
				return;

			// default clv behavior triggers selected items changed & double click events
			// item remains in list, so it takes effort to move it from one listview to the other
			// thus handle double click instead of selected items changed event 

			// must get item at mouse location since double click doesn't take into account it was double clicked in item or outside item
			var result = m_clvFeaturesSelected.GetItemUnderMouse();
			if (result?.Item?.ListView == m_clvFeaturesSelected)
			{
				MoveClvItemChainBackToFeaturesList(result.Item);
			}
		}

		/// <summary>
		/// The chain is collected before anything moves, since moving an item detaches it from its
		/// parent and would end the walk via Items early.
		/// </summary>
		private void MoveClvItemChainBackToFeaturesList(ClvItem clvItem)
		{
			if (clvItem == null)
				return;

			// the item and its nested descendants go back together
			List<ClvItem> chain = new List<ClvItem>();
			// Example: removing the second of three selected groupings A, B, C collects B and C; A
			// stays selected.
			for (var current = clvItem; current != null; current = current.Items.FirstOrDefault())
			{
				chain.Add(current);
			}

			// Each chain item is detached from its parent on return, so the items arrive in the
			// available view as separate flat entries.
			foreach (var item in chain)
			{
				MoveClvItemBackToFeaturesList(item);
			}
		}

		private void MoveClvItemBackToFeaturesList(ClvItem clvItem)
		{
			if (clvItem == null)
				return;

			// pull node out of its current parent
			if (clvItem != null)
			{
				var parent = clvItem.ParentItem;
				var parentItem = parent?.Items;
				parentItem?.Remove(clvItem);
			}
			if (!m_clvFeatures.Items.Any())
			{
				m_clvFeatures.Items.Add(clvItem);
			}
			else
			{
				// find the first item whose org order is greater than mine, insert before
				bool done = false;
				int clvOrgOrder = ((GroupTag)clvItem.Tag).OrgOrder;
				foreach (ClvItem candidate in m_clvFeatures.Items)
				{
					int candidateOrgOrder = ((GroupTag)candidate.Tag).OrgOrder;
					if (candidateOrgOrder > clvOrgOrder)
					{
						int pos = m_clvFeatures.Items.IndexOf(candidate);
						m_clvFeatures.Items.Insert(pos, clvItem);
						done = true;
						break;
					}
				}

				// not in list, add at end
				if (!done)
				{
					m_clvFeatures.Items.Add(clvItem);
				}
			}
		}

		void OnFeaturesSelectedItemCollapsing(object sender, ClvCancelEventArgs e)
		{
			// Collapsing is always cancelled so that the nested chain stays fully visible.
			e.Cancel = true;
		}

		void OnContextAddGroups(object sender, EventArgs e)
		{
			var item = m_rightClickItem;
			if (item?.ListView == m_clvFeatures)
				MoveClvItemToTreeView(item);
		}

		void OnContextRemoveGroups(object sender, EventArgs e)
		{
			if (m_ignoreEvents)
				return;

			var item = m_rightClickItem;
			if (item?.ListView == m_clvFeaturesSelected)
				MoveClvItemChainBackToFeaturesList(item);
		}

		void OnFeaturesAvailableContextMenuStripOpening(object sender, CancelEventArgs e)
		{
			var result = m_clvFeatures.GetItemUnderMouse();
			m_rightClickItem = result?.Item;
		}

		void OnFeaturesSelectedContextMenuStripOpening(object sender, CancelEventArgs e)
		{
			var result = m_clvFeaturesSelected.GetItemUnderMouse();
			m_rightClickItem = result?.Item;
		}


		void OnFeaturesAddSelected(object sender, EventArgs e)
		{
			if (m_ignoreEvents)
				return;

			// Only the first selected item is moved, even when several are selected.
			var item = m_clvFeatures.SelectedItems?.FirstOrDefault();
			MoveClvItemToTreeView(item);
		}

		void OnFeaturesRemoveSelected(object sender, EventArgs e)
		{
			if (m_ignoreEvents)
				return;

			var item = m_clvFeaturesSelected.SelectedItems?.FirstOrDefault();
			MoveClvItemChainBackToFeaturesList(item);
		}


		void OnFeaturesSelectedToTop(object sender, EventArgs args)
		{
			if (m_ignoreEvents)
				return;

			if (!m_clvFeaturesSelected.Items.Any())
				return;

			// Returning the root's chain returns every selected grouping, which empties the
			// selection.
			MoveClvItemChainBackToFeaturesList(m_clvFeaturesSelected.Items.First());
		}

		void OnFeaturesAvailableSelectedItemsChanged(object sender, EventArgs e)
		{
			// The add and remove buttons follow the selection in their own view.
			this.m_btnFeaturesAddSelected.Enabled = m_clvFeatures.SelectedItems.Any();
		}

		void OnFeaturesSelectedSelectedItemsChanged(object sender, EventArgs e)
		{
			this.m_btnFeaturesRemoveSelected.Enabled = m_clvFeaturesSelected.SelectedItems.Any();
		}

		/// <summary>
		/// Links a list item to its grouping parameters and to its original position among the
		/// offered groupings.
		/// </summary>
		private sealed class GroupTag
		{
			public IGroupByParms Group { get; set; }

			public int OrgOrder { get; set; }
		}
	}

}
