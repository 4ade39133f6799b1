namespace ActionEnumeration
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using Tordaza.BowTieXP.Data;
	using Tordaza.Windows.Forms;

	using Config=Tordaza.BowTieXP.Config;
	using Tordaza.BowTieXP.Data;

	internal sealed partial class ImportEntitiesForm : Form
    {
        protected BowTieCaseFile caseFile = null;

		private Image checkedImage = null;
		private Image uncheckedImage = null;
		private ClvItem typeDescriptionsItem;
		private ClvItem tooltipsItem;
		private ClvItem riskMatricesItem;
		private ClvItem filterProfilesItem;
		private ClvItem displayProfilesItem;
		private bool showResults = false;
		private ArrayList entitiesToImport = new ArrayList();
		private bool importRiskMatrices = false;
		private bool importTooltips = false;
		private bool importTypeDescriptions = false;
		private bool importFilterProfiles = false;
		private bool importDisplayProfiles = false;
		/// <summary>
		/// This maps a source entity to its list item so import results can be shown on the right
		/// row.
		/// </summary>
		private Hashtable entityItems = new Hashtable();
		private bool importDone = false;
		private Type[] excludedTypes = new Type[] { typeof(Tordaza.BowTieXP.Data.FillOut) };

		public ImportEntitiesForm()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			
			this.InitializeComponent();

			this.columnEntity.Text = ReportListViewIds.FormImportEntities_Entity;
			this.UpdateDpiResources(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// This adds a sizing border to a form the designer sets as FixedDialog, keeping
				// the dialog frame.
				cp.Style |= 0x40000; // WS_SIZEBOX
				cp.ExStyle |= 0x01; // WS_EX_DLGMODALFRAME
				return cp;
			}
		}

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			this.UpdateDpiResources(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		private void UpdateDpiResources(int dpiOld, int dpiNew)
		{
			this.entityListView.SuspendLayout();

			this.pictureBoxLegend3.UpdateOptionalImageFromSvg(16);
			this.pictureBoxLegend2.UpdateOptionalImageFromSvg(16);
			this.pictureBoxLegend1.UpdateOptionalImageFromSvg(16);

			DpiTools.RenderContextMenuStripIcons(this.contextMenu, this.entityListView, dpiOld, dpiNew);

			// The previous DPI's images are disposed before they are rebuilt at the new size.
			checkedImage?.Dispose();
			uncheckedImage?.Dispose();

			// Reading Handle forces the window handle to be created if it does not exist yet.
			checkedImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, this.Handle);
			uncheckedImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, this.Handle);

			var sizePx = DpiTools.From96Dpi(this.entityListView, 16);
			resultImageList?.Dispose();
			resultImageList = new ImageList()
			{
				ColorDepth = ColorDepth.Depth32Bit,
				ImageSize = new Size(sizePx, sizePx),
			};
			// The order sets the indices used after import: 0 imported, 1 skipped, 2 failed, 3
			// checked, 4 unchecked.
			resultImageList.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(85263), sizePx));
			resultImageList.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(85282), sizePx));
			resultImageList.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(85299), sizePx));
			resultImageList.Images.Add(checkedImage);
			resultImageList.Images.Add(uncheckedImage);

			// After the import, the result icons must survive a DPI change instead of the entity
			// icons coming back.
			if(this.showResults)
				this.entityListView.SmallImageList = this.resultImageList;
			else
				this.entityListView.SmallImageList = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);

			this.entityListView.ResumeLayout();
		}

		public Tordaza.BowTieXP.Data.BowTieCaseFile CaseFile
		{
			set
			{
				this.caseFile = value;
			}
			get
			{
				return this.caseFile;
			}
		}

		private void ImportEntitiesForm_Load(object sender, System.EventArgs e)
		{
			// CaseFile must be set before the form is shown; it is the source file of the import.
			if(this.caseFile == null) throw new ApplicationException(ReportListViewIds.FormImportEntities_CannotStartImportUiWithoutASourceFile);
			this.entityListView.SmallImageList = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);
			this.checkedImage = this.checkImageList.Images[0];
			this.uncheckedImage = this.checkImageList.Images[1];
			ClvItem root;
			if(FeatureFlags.Options.UseTreeViewEntries)
			{
				root = CaseFileTreePanel.BuildCaseFileTree(this.caseFile, false);
				this.RemoveExcludedItems(root.Items);
				this.PrepareItem(root, 1);
			}
			else
			{
				root = CaseFileTreePanel.BuildCaseFileTree(this.caseFile, false);
				this.RemoveExcludedItems(root.Items);
				this.PrepareItem(root, 1);
			}
			this.entityListView.BeginUpdate();
			this.entityListView.Items.Add(root);
			ClvItem typeDescriptionsItem = new ClvItem(ReportListViewIds.FormImportEntities_TypeAndPropertyDescriptions);
			// The shared-setting rows carry a tag with a null entity. They are added after
			// PrepareItem runs, so IsImportable is never called on them.
			typeDescriptionsItem.Tag = new TreeItemTag(new CaseFileTreePanel.TreeNodeTag(null, null, false));
			((TreeItemTag)typeDescriptionsItem.Tag).category = ImportCategory.TypeAndPropertyDescriptions;
			((TreeItemTag)typeDescriptionsItem.Tag).requested = true;
			this.typeDescriptionsItem = typeDescriptionsItem;
			ClvSubItem sub = new ClvSubItem();
			sub.PaintLocation += this.CheckSubItem_PaintLocation;
			typeDescriptionsItem.SubItems.Add(sub);
			// Each row is inserted at index 0, so they display in reverse order: display profiles,
			// filter profiles, risk matrices when enabled, tooltips, type descriptions, then the
			// entities.
			root.Items.Insert(0, typeDescriptionsItem);
			ClvItem tooltipsItem = new ClvItem(ReportListViewIds.FormImportEntities_TreeviewTooltips);
			tooltipsItem.Tag = new TreeItemTag(new CaseFileTreePanel.TreeNodeTag(null, null, false));
			((TreeItemTag)tooltipsItem.Tag).category = ImportCategory.TreeviewTooltips;
			((TreeItemTag)tooltipsItem.Tag).requested = true;
			this.tooltipsItem = tooltipsItem;
			ClvSubItem sub2 = new ClvSubItem();
			sub2.PaintLocation += this.CheckSubItem_PaintLocation;
			tooltipsItem.SubItems.Add(sub2);
			root.Items.Insert(0, tooltipsItem);
			if(FeatureFlags.Options.RiskMatricesEnabled == true)
			{
				ClvItem riskMatricesItem = new ClvItem(ReportListViewIds.FormImportEntities_RiskMatrices);
				riskMatricesItem.Tag = new TreeItemTag(new CaseFileTreePanel.TreeNodeTag(null, null, false));
				((TreeItemTag)riskMatricesItem.Tag).category = ImportCategory.RiskMatrices;
				((TreeItemTag)riskMatricesItem.Tag).requested = true;
				this.riskMatricesItem = riskMatricesItem;
				ClvSubItem sub3 = new ClvSubItem();
				sub3.PaintLocation += this.CheckSubItem_PaintLocation;
				riskMatricesItem.SubItems.Add(sub3);
				root.Items.Insert(0, riskMatricesItem);
			}
			ClvItem filterProfilesItem = new ClvItem(ReportListViewIds.FormImportEntities_TreeviewFilterProfiles);
			filterProfilesItem.Tag = new TreeItemTag(new CaseFileTreePanel.TreeNodeTag(null, null, false));
			((TreeItemTag)filterProfilesItem.Tag).category = ImportCategory.FilterProfiles;
			((TreeItemTag)filterProfilesItem.Tag).requested = true;
			this.filterProfilesItem = filterProfilesItem;
			ClvSubItem sub4 = new ClvSubItem();
			sub4.PaintLocation += this.CheckSubItem_PaintLocation;
			filterProfilesItem.SubItems.Add(sub4);
			root.Items.Insert(0, filterProfilesItem);
			ClvItem displayProfilesItem = new ClvItem(ReportListViewIds.FormImportEntities_DiagramDisplayOptionsProfiles);
			displayProfilesItem.Tag = new TreeItemTag(new CaseFileTreePanel.TreeNodeTag(null, null, false));
			((TreeItemTag)displayProfilesItem.Tag).category = ImportCategory.DiagramDisplayOptionsProfiles;
			((TreeItemTag)displayProfilesItem.Tag).requested = true;
			this.displayProfilesItem = displayProfilesItem;
			ClvSubItem sub5 = new ClvSubItem();
			sub5.PaintLocation += this.CheckSubItem_PaintLocation;
			displayProfilesItem.SubItems.Add(sub5);
			root.Items.Insert(0, displayProfilesItem);
			this.entityListView.EndUpdate();
		}

		private void PrepareItem(ClvItem item, int depth)
		{
			ClvSubItem checkSubItem = new ClvSubItem();
			item.SubItems.Add(checkSubItem);
			// This replaces the tree's tag with a TreeItemTag that keeps the same context, entity
			// and category values.
			TreeItemTag tag = new TreeItemTag(item.Tag as CaseFileTreePanel.TreeNodeTag);
			item.Tag = tag;
			tag.requested = IsImportable(tag.Entity);
			// Only importable items get a checkbox painted.
			if(tag.requested) checkSubItem.PaintLocation += this.CheckSubItem_PaintLocation;
			// The root is depth 1, so the root and the next level start expanded.
			if(depth <= 2) item.Expand();
			foreach(ClvItem child in item.Items)
			{
				this.PrepareItem(child, depth + 1);
			}
		}

		private bool IsImportable(Tordaza.BowTieXP.Data.Entity entity)
		{
			// Container entities, and any subtype of them, are grouping nodes and are never
			// imported themselves.
			if(typeof(Tordaza.BowTieXP.Data.ContainerEntity).IsAssignableFrom(entity.GetType())) return false;
			return true;
		}

		private void CheckSubItem_PaintLocation(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem subItem = (ClvSubItem)sender;
			TreeItemTag tag = (TreeItemTag)subItem.Item.Tag;
			if(tag != null)
			{
				if(tag.isChecked)
					e.Graphics.DrawImageUnscaled(this.checkedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				else
					e.Graphics.DrawImageUnscaled(this.uncheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
		}

		private enum ImportCategory
		{
			Entity,
			FilterProfiles,
			TypeAndPropertyDescriptions,
			TreeviewTooltips,
			DiagramDisplayOptionsProfiles,
			RiskMatrices
		}

		/// <summary>
		/// A requested tag marks an item that can contribute to the import. A checked tag marks the
		/// user's current choice. The category says which list or flag the item feeds.
		/// </summary>
		private sealed class TreeItemTag : CaseFileTreePanel.TreeNodeTag
		{
			public bool requested = false;
			public bool isChecked = false;
			public ImportCategory category = ImportCategory.Entity;

			public TreeItemTag(CaseFileTreePanel.TreeNodeTag source) : base(source.Context, source.Entity, source.IsCategory)
			{
			}
		}

		private void EntityListView_Click(object sender, System.EventArgs e)
		{
			if(importDone) return;
			ClvSubItem subItem = this.entityListView.GetItemUnderMouse();
			// Sub-item index 1 is the check column.
			if(subItem != null && subItem.Item.SubItems.IndexOf(subItem) == 1 && subItem.Item.Tag != null)
			{
				ClvItem item = subItem.Item;
				TreeItemTag tag = (TreeItemTag)item.Tag;
				// A plain click toggles the item and all descendants. A Ctrl click checks only
				// this item plus its ancestors, or unchecks it with its descendants. Other
				// modifiers change nothing.
				if(Control.ModifierKeys == Keys.None) // toggle with children
				{
					if(tag.isChecked)
						this.UncheckItemAndChildren(item);
					else
						this.CheckItemAndChildren(item);
				}
				else if(Control.ModifierKeys == Keys.Control)
				{
					if(tag.isChecked)
						this.UncheckItem(item);
					else
						this.CheckItem(item);
				}
				else // ignore
				{
					Console.WriteLine(ReportListViewIds.FormImportEntities_Item0, item.Text);
					Console.WriteLine(ReportListViewIds.FormImportEntities_Checked0, tag.isChecked);
				}
				entityListView.Invalidate();
			}
		}

		private void CheckItem(ClvItem item)
		{
			this.SetChecked(item, true);
			this.CheckParents(item);
		}

		private void UncheckItem(ClvItem item)
		{
			this.SetCheckedRecursive(item, false);
		}

		private void CheckItemAndChildren(ClvItem item)
		{
			this.SetCheckedRecursive(item, true);
			this.CheckParents(item);
			this.entityListView.Invalidate();
		}

		private void UncheckItemAndChildren(ClvItem item)
		{
			this.SetCheckedRecursive(item, false);
			this.entityListView.Invalidate();
		}

		private void EntityListView_SelectedItemsChanged(object sender, System.EventArgs e)
		{
			if(this.entityListView.SelectedItems.Count == 1 && this.entityListView.SelectedItems[0].Tag != null)
			{
				this.menuToggleItem.Enabled = true;
				this.menuToggleItemAndChildren.Enabled = true;
				this.menuCheckItemAndChildren.Enabled = true;
				this.menuUncheckItemAndChildren.Enabled = true;
				TreeItemTag tag = (TreeItemTag)this.entityListView.SelectedItems[0].Tag;
				if(tag.isChecked)
				{
					this.menuToggleItem.Text = ReportListViewIds.FormImportEntities_UncheckThisItem;
					this.menuToggleItemAndChildren.Text = ReportListViewIds.FormImportEntities_UncheckThisItemAndChildren;
				}
				else
				{
					this.menuToggleItem.Text = ReportListViewIds.FormImportEntities_CheckThisItem;
					this.menuToggleItemAndChildren.Text = ReportListViewIds.FormImportEntities_CheckThisItemAndChildren;
				}
			}
			else
			{
				this.menuToggleItem.Enabled = false;
				this.menuToggleItemAndChildren.Enabled = false;
				this.menuCheckItemAndChildren.Enabled = false;
				this.menuUncheckItemAndChildren.Enabled = false;
			}
		}

		private void EntityListView_PopItemContextMenu(object sender, Tordaza.Windows.Forms.ClvEventArgs e)
		{
			this.contextMenu.Show(this, this.PointToClient(Control.MousePosition));
		}

		private void MenuToggleItem_Click(object sender, System.EventArgs e)
		{
			TreeItemTag tag = (TreeItemTag)entityListView.SelectedItems[0].Tag;
			if(tag.isChecked)
				this.UncheckItem(entityListView.SelectedItems[0]);
			else
				this.CheckItem(entityListView.SelectedItems[0]);
		}

		private void MenuToggleItemAndChildren_Click(object sender, System.EventArgs e)
		{
			TreeItemTag tag = (TreeItemTag)entityListView.SelectedItems[0].Tag;
			if(tag.isChecked)
				this.UncheckItemAndChildren(entityListView.SelectedItems[0]);
			else
				this.CheckItemAndChildren(entityListView.SelectedItems[0]);
		}

		private void MenuCheckItemAndChildren_Click(object sender, System.EventArgs e)
		{
			this.CheckItemAndChildren(entityListView.SelectedItems[0]);
		}

		private void MenuUncheckItemAndChildren_Click(object sender, System.EventArgs e)
		{
			this.UncheckItemAndChildren(entityListView.SelectedItems[0]);
		}

		private void SetChecked(ClvItem item, bool value)
		{
			TreeItemTag tag = (TreeItemTag)item.Tag;
			// Only a real change updates the lists and flags, so the recursive and parent passes
			// can call this repeatedly without double counting.
			if(tag.isChecked != value)
			{
				tag.isChecked = value;
				// Non-requested items, such as containers, still toggle their check state so
				// parent propagation works, but they add nothing to the import.
				if(tag.requested)
				{
					switch(tag.category)
					{
						case ImportEntitiesForm.ImportCategory.Entity :
							if(tag.isChecked)
							{
								// The state-change guard above keeps one tree item from adding
								// twice. An entity shown by two items maps to the last one checked.
								this.entityItems[tag.Entity] = item;
								this.entitiesToImport.Add(tag.Entity);
							}
							else
							{
								this.entityItems.Remove(tag.Entity);
								this.entitiesToImport.Remove(tag.Entity);
							}
							break;
						case ImportEntitiesForm.ImportCategory.TreeviewTooltips :
							this.importTooltips = tag.isChecked;
							break;
						case ImportEntitiesForm.ImportCategory.TypeAndPropertyDescriptions :
							this.importTypeDescriptions = tag.isChecked;
							break;
						case ImportEntitiesForm.ImportCategory.FilterProfiles :
							this.importFilterProfiles = tag.isChecked;
							break;
						case ImportEntitiesForm.ImportCategory.DiagramDisplayOptionsProfiles :
							this.importDisplayProfiles = tag.isChecked;
							break;
						case ImportEntitiesForm.ImportCategory.RiskMatrices :
							this.importRiskMatrices = tag.isChecked;
							break;
					}
					this.UpdateCount();
				}
			}
		}

		private void SetCheckedRecursive(ClvItem item, bool value)
		{
			this.SetChecked(item, value);
			foreach(ClvItem child in item.Items)
			{
				this.SetCheckedRecursive(child, value);
			}
		}

		/// <summary>
		/// A checked item always has checked ancestors. Unchecking never propagates upward.
		/// </summary>
		private void CheckParents(ClvItem item)
		{
			TreeItemTag tag = (TreeItemTag)item.Tag;
			for(ClvItem parent = item.ParentItem; parent != null; parent = parent.ParentItem)
			{
				if(parent.Tag != null) this.SetChecked(parent, true);
			}
		}

		/// <summary>
		/// Each shared setting counts as one item. For example, 3 entities plus tooltips and filter
		/// profiles shows 5. The Import button is disabled at 0.
		/// </summary>
		private void UpdateCount()
		{
			int count = this.entitiesToImport.Count;
			if(this.importRiskMatrices) count++;
			if(this.importTooltips) count++;
			if(this.importTypeDescriptions) count++;
			if(this.importFilterProfiles) count++;
			if(this.importDisplayProfiles) count++;
			this.textBoxStatus.Text = string.Format(ReportListViewIds.FormImportEntities_NumberOfEntitiesToImport0, count);
			this.buttonImport.Enabled = count > 0;
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			
		}

		private void ButtonImport_Click(object sender, System.EventArgs e)
		{
			if(!this.importDone)
			{
				// The flag is set before anything else, so a second click on the same button
				// closes the dialog instead of importing again, and EntityListView_Click stops
				// changing check marks.
				this.importDone = true;
				this.SwitchToResultsView();
				// Every import step up to EndTransaction runs in one transaction, so a single Undo
				// reverts the shared settings and the entities together.
				Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(ReportListViewIds.FormImportEntities_Import);
				if(this.importRiskMatrices)
				{
					if(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.ImportRiskMatrices(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile))
						this.riskMatricesItem.ImageIndex = 0;
					else
						this.riskMatricesItem.ImageIndex = 2;
				}
				if(this.importTooltips)
				{
					if(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.ImportTreeViewToolTips(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile))
						this.tooltipsItem.ImageIndex = 0;
					else
						this.tooltipsItem.ImageIndex = 2;
				}
				if(this.importTypeDescriptions)
				{
					if(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.ImportTypeAndPropertyDescriptions(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile))
					{
						this.typeDescriptionsItem.ImageIndex = 0;
						Tordaza.BowTieXP.Config.Inst.CurrentFile.OnTypeOrPropertyDescriptionChanged();
					}
					else
					{
						this.typeDescriptionsItem.ImageIndex = 2;
					}
				}
				if(this.importFilterProfiles)
				{
					if(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.ImportTreeViewFilterProfiles(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile))
					{
						this.filterProfilesItem.ImageIndex = 0;
						Tordaza.BowTieXP.Config.Inst.CurrentFile.OnFilterProfilesChanged();
					}
					else
						this.filterProfilesItem.ImageIndex = 2;			
				}
				if(this.importDisplayProfiles)
				{
					if(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.ImportDiagramDisplayOptionsProfiles(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile))
					{
						this.displayProfilesItem.ImageIndex = 0;
						Tordaza.BowTieXP.Config.Inst.CurrentFile.OnDisplayOptionsProfilesChanged();
					}
					else
						this.displayProfilesItem.ImageIndex = 2;			
				}
				this.caseFile.DisplayOptions.CopyValuesFrom(Tordaza.BowTieXP.Config.Inst.CurrentFile.DisplayOptions);
				// Entities go in the order they were checked. The returned results cover requested
				// entities and also entities the importer brought in that the user did not
				// request.
				Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ImportedEntityTag[] results = Tordaza.BowTieXP.Data.BowTieCaseFileImporter.Inst.Import(this.caseFile, Tordaza.BowTieXP.Config.Inst.CurrentFile, this.entitiesToImport, new Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ProgressDelegate(this.ReportProgress), !FeatureFlags.Options.UseTreeViewEntries);
				Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();
				this.buttonImport.Enabled = true;
				this.buttonImport.Text = ReportListViewIds.FormImportEntities_Close;
				foreach(Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ImportedEntityTag result in results)
				{
					// Requested results map straight to their list item through entityItems. Image
					// index 0 marks imported, 1 skipped and 2 failed or error rows.
					if(result.Requested)
					{
						if(result.Status == Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ImportStatus.Skipped)
						{
							((ClvItem)this.entityItems[result.Source]).ImageIndex = 1;
						}
						else if(result.Status == Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ImportStatus.Imported)
						{
							((ClvItem)this.entityItems[result.Source]).ImageIndex = 0;
							if(result.Errors != null)
							{
								foreach(string error in result.Errors)
									((ClvItem)this.entityItems[result.Source]).Items.Add(new ClvItem(error, 2));
								// Every ancestor is expanded so the added error rows are visible
								// without manual expanding.
								ClvItem i = (ClvItem)this.entityItems[result.Source];
								while(i != null)
								{
									i.Expanded = true;
									i = i.ParentItem;
								}
							}
						}
					}
					else
					{
						if(result.Status == Tordaza.BowTieXP.Data.BowTieCaseFileImporter.ImportStatus.Imported)
						{
							// For an entity without its own list item, this walks up the parent
							// chain to the nearest entity that has one, and attaches the errors
							// there.
							Tordaza.BowTieXP.Data.Entity i = result.Source;
							while(this.entityItems[i] == null && i  != null && i.Parent != null) i = i.Parent;
							if(result.Errors != null && this.entityItems[i] != null)
							{
								foreach(string error in result.Errors)
									((ClvItem)this.entityItems[i]).Items.Add(new ClvItem(error, 2));
							}
						}
					}
				}
				labelInstructions.Text = ReportListViewIds.FormImportEntities_TheImportHasFinishedPleaseReviewTheResultsBelowNoteThatAfterClosingThisDialogTheImportCanBeUndoneByPressingUndo;
			}
			else
			{
				Close();
			}
		}

		private void ReportProgress(string message)
		{
			this.textBoxStatus.Text = message;
			// Refresh paints the message immediately, since the import blocks the message loop.
			this.textBoxStatus.Refresh();
		}

		private void SwitchToResultsView()
		{
			// The flag tells UpdateDpiResources to keep the result image list.
			this.showResults = true;
			this.buttonCancel.Visible = false;
			this.buttonImport.Enabled = false;
			this.panelLegend.Visible = true;
			// Entity icon indices would otherwise point into the result image list.
			this.ClearImages();
			this.entityListView.SmallImageList = this.resultImageList;
			// The check column is hidden, and the context menu is detached, because selection no
			// longer matters after the import.
			this.entityListView.Columns[1].Visible = false;
			this.entityListView.PopItemContextMenu -= this.EntityListView_PopItemContextMenu;
			// This lets the results view paint before the import starts on the UI thread.
			System.Windows.Forms.Application.DoEvents();
		}

		private void ClearImages()
		{
			foreach(ClvItem rootItem in this.entityListView.Items)
			{
				this.ClearItemImages(rootItem);
			}
		}

		private void ClearItemImages(ClvItem item)
		{
			item.ImageIndex = -1;
			item.SelectedImageIndex = -1;
			foreach(ClvItem child in item.Items)
			{
				this.ClearItemImages(child);
			}
		}

		/// <summary>
		/// Items are collected first and removed afterwards, because the collection cannot change
		/// while it is being enumerated. Matching is on the exact runtime type, so subclasses of an
		/// excluded type stay. Unlicensed entities are removed too. The recursion only visits items
		/// that remain.
		/// </summary>
		private void RemoveExcludedItems(ClvItemCollection items)
		{
			List<ClvItem> toRemove = new List<ClvItem>();
			foreach(ClvItem item in items)
			{
				CaseFileTreePanel.TreeNodeTag tag = item.Tag as CaseFileTreePanel.TreeNodeTag;
				if(tag!=null && tag.Entity!=null)
				{
					Tordaza.BowTieXP.Data.Entity entity=tag.Entity;
					if(Array.IndexOf(this.excludedTypes, entity.GetType()) >=0 ||
						!Tordaza.BowTieXP.Data.Entity.CheckEntityLicensed(entity))
						toRemove.Add(item);
				}
			}
			foreach(ClvItem item in toRemove)
			{
				items.Remove(item);
			}
			foreach(ClvItem item in items)
			{
				RemoveExcludedItems(item.Items);
			}				
		}

        protected override void OnLoad(System.EventArgs e)
        {
			base.OnLoad(e);
			// Window settings are loaded and saved under the same key, so size and position
			// persist between openings.
			Config.Inst.LoadSettings(this, StringTable.GetResourceString(85322));
		}

        protected override void OnClosed(EventArgs e)
        {
			base.OnClosed(e);
			Config.Inst.SaveSettings(this, StringTable.GetResourceString(85322));
		}
	}
}
