using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
	public sealed class EditTreeViewFilterProfilesForm : Form {
		private BowTieCaseFile _CaseFile;
		private TreeViewFilterProfile _SelectedProfile;
		private Button _CancelButton;
		private Button _EditButton;
		private Button _DeleteButton;
		private Button _CopyButton;
		private Button _NewButton;
		private Button _MakeDefaultButton;
		private ClvColumnHeader _ProfileNameColumnHeader;
		private Button _OkButton;
		private ClvColumnHeader _NameColumnHeader;
		private Button _MoveDownButton;
		private ClvListView _ProfilesListView;
		private ClvColumnHeader _CheckBoxColumnHeader;
		private Label _NoFilterLabel;
		private ClvListView _ItemsListView;
		private Button _MoveUpButton;
		private Label _ProfilesLabel;

		private Panel _FilterTopPanel;
		private System.Windows.Forms.Splitter _Splitter;
		private Panel _FilterBottomPanel;

		private bool _FilteringExpanded = true;
		private bool _VisibilityExpanded = false;

		/// <summary>
		/// The working copies of the filter profiles; the case file is only changed when the user confirms.
		/// </summary>
		private List<TreeViewFilterProfile> _OriginalProfiles = null;

		/// <summary>
		/// Maps each working copy to the profile of the case file that it was copied from.
		/// </summary>
		private Dictionary<TreeViewFilterProfile, TreeViewFilterProfile> _Filter2Original = null;

		private bool _InSelectedProfileChanged = false;


		/// <summary>
		/// Public constructor requires a file to open that contains the data to be filtered.
		/// </summary>
		/// <param name="caseFile"></param>
		public EditTreeViewFilterProfilesForm(BowTieCaseFile caseFile) {
			DpiTools.PatchDpi(this);

			_CaseFile = caseFile;
			InitializeComponent();
			// The expanded flags must be read before InitControls, because FillItemsListView
			// applies them. Layout is restored after the lists are filled.
			ReadExpandedStates();
			InitControls();
			ReadLayoutSettings();

			// This loads the button images for the starting DPI, since no DPI change event fires
			// at construction.
			OnDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e) {
			base.OnDpiChanged(e);
			OnDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif
		private void OnDpiChanged(int oldDpi, int newDpi) {
			_NewButton.UpdateOptionalImageFromSvg(16);
			_CopyButton.UpdateOptionalImageFromSvg(16);
			_DeleteButton.UpdateOptionalImageFromSvg(16);
			_EditButton.UpdateOptionalImageFromSvg(16);
			_MoveUpButton.UpdateOptionalImageFromSvg(16);
			_MoveDownButton.UpdateOptionalImageFromSvg(16);
			_MakeDefaultButton.UpdateOptionalImageFromSvg(16);
		}

		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);
			// This runs on OK and on Cancel alike, so layout is remembered either way.
			SaveLayoutSettings();
		}

		private void SaveLayoutSettings() {
			//-----------------------------------------
			// First save settings under our own keys.
			//-----------------------------------------
			Config.Inst.XmlFragmentDictionary[@"FormEditTreeViewFilterProfiles_SplitterPos"] = XmlConvert.ToString(this.To96Dpi(_Splitter.SplitPosition));

			ViewStateStore.Instance.TryRestoreColumnWidths(_ProfilesListView, "FormEditTreeViewFilterProfiles_ProfileListView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.CaptureSort(_ProfilesListView, "FormEditTreeViewFilterProfiles_ProfileListView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.TryRestoreColumnWidths(_ItemsListView, "FormEditTreeViewFilterProfiles_FilterSettingsView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.CaptureSort(_ItemsListView, "FormEditTreeViewFilterProfiles_FilterSettingsView", "FormEditTreeViewFilterProfiles_Columns");

			// Items[0] and Items[1] are the two group rows from FillItemsListView. The guard
			// avoids indexing a list that was never filled.
			if (_ItemsListView.Items.Count >= 2) {
				Config.Inst.XmlFragmentDictionary[@"FormEditTreeViewFilterProfiles_FilteringExpanded"] = XmlConvert.ToString(_ItemsListView.Items[0].Expanded);
				Config.Inst.XmlFragmentDictionary[@"FormEditTreeViewFilterProfiles_VisibilityExpanded"] = XmlConvert.ToString(_ItemsListView.Items[1].Expanded);
			}

			//-----------------------------------------
			// Now save the standardized settings.
			//-----------------------------------------
			Config.Inst.SaveSettings(this, "FormEditTreeViewFilterProfiles");
		}

		/// <summary>
		/// Load our own private memories.
		/// </summary>
		private void ReadLayoutSettings() {
			// The current position is the fallback when nothing was stored. Values are stored
			// through To96Dpi and read back through From96Dpi.
			string splitPosStr = XmlConvert.ToString(this.To96Dpi(_Splitter.SplitPosition));
			string splitPosSaved = Config.Inst.GetValue("FormEditTreeViewFilterProfiles_SplitterPos", splitPosStr);
			_Splitter.SplitPosition = this.From96Dpi(XmlConvert.ToInt32(splitPosSaved));

			ViewStateStore.Instance.TryRestoreColumnWidths(_ProfilesListView, "FormEditTreeViewFilterProfiles_ProfileListView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.RestoreSort(_ProfilesListView, "FormEditTreeViewFilterProfiles_ProfileListView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.TryRestoreColumnWidths(_ItemsListView, "FormEditTreeViewFilterProfiles_FilterSettingsView", "FormEditTreeViewFilterProfiles_Columns");
			ViewStateStore.Instance.RestoreSort(_ItemsListView, "FormEditTreeViewFilterProfiles_FilterSettingsView", "FormEditTreeViewFilterProfiles_Columns");

			//-----------------------------------------
			// Now load the standardized settings.
			//-----------------------------------------
			Config.Inst.LoadSettings(this, "FormEditTreeViewFilterProfiles");
		}

		private void ReadExpandedStates() {
			if (Config.Inst.XmlFragmentDictionary.ContainsKey(@"FormEditTreeViewFilterProfiles_FilteringExpanded")) _FilteringExpanded = XmlConvert.ToBoolean(Config.Inst.XmlFragmentDictionary[@"FormEditTreeViewFilterProfiles_FilteringExpanded"]);
			if (Config.Inst.XmlFragmentDictionary.ContainsKey(@"FormEditTreeViewFilterProfiles_VisibilityExpanded")) _VisibilityExpanded = XmlConvert.ToBoolean(Config.Inst.XmlFragmentDictionary[@"FormEditTreeViewFilterProfiles_VisibilityExpanded"]);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				cp.Style |= 0x00040000;
				cp.ExStyle |= 0x00000001;
				return cp;
			}
		}

		private void InitControls() {
			Cursor previous = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			CopyOriginalProfiles();
			ListView_DataObjectChanged();
			FillItemsListView();
			UpdateVisibilityControlCheckMarks();
			ListView_SelectedItemChanged(null, null);

			System.Windows.Forms.Cursor.Current = previous;
		}

		/// <summary>
		/// Save all of the TreeViewFilterProfiles in the case of a user cancel.
		/// </summary>
		private void CopyOriginalProfiles() {
			// Working copies are clones, so edits touch the case file only in OkButton_Click. Each
			// key is the clone and each value is the case-file profile it came from.
			_Filter2Original = new Dictionary<TreeViewFilterProfile, TreeViewFilterProfile>();
			_OriginalProfiles = new List<TreeViewFilterProfile>();
			foreach (TreeViewFilterProfile profile in _CaseFile.TreeViewFilterProfiles) {
				TreeViewFilterProfile copiedProfile = (TreeViewFilterProfile)profile.Clone();
				_OriginalProfiles.Add(copiedProfile);
				_Filter2Original.Add(copiedProfile, profile);
			}
		}

		private void ListView_DataObjectChanged() {
			_ProfilesListView.BeginUpdate();
			_ProfilesListView.Items.Clear();

			// Row 0 is the built-in "no filtering" entry with no Tag. Every other row's Tag is a
			// working copy in _OriginalProfiles order.
			ClvItem basicItem = new ClvItem(StringResources.FormEditTreeViewFilterProfiles_NoFilteringBuiltin);
			_ProfilesListView.Items.Add(basicItem);
			foreach (TreeViewFilterProfile profile in _OriginalProfiles) {
				TreeViewFilterProfile profileForEvent = profile;
				ClvItem item = new ClvItem(string.Format(@"{0}{1}", profileForEvent.Name, (profileForEvent.IsDefaultFilter ? @" (" + StringResources.FormSetFilter_Default : @"")));
				item.Tag = profileForEvent;
				_ProfilesListView.Items.Add(item);
			}
			_ProfilesListView.EndUpdate();
		}

		/// <summary>
		/// Shows all of the filter settings that can be applied to the profiles.
		/// </summary>
		private void FillItemsListView() {
			_ItemsListView.BeginUpdate();
			_ItemsListView.Items.Clear();
			ClvItem topFilterGroup = new ClvItem(StringResources.FormSetFilter_TopLevelItemVisibility);
			_ItemsListView.Items.Add(topFilterGroup);

			//-----------------------------------------
			// List of the data types of every type of top-level item
			//-----------------------------------------
			List<Entity> allTopLevelTypeSamples = new List<Entity>();
			// These containers are listed first so they appear even when the tree does not show
			// them. Contains keeps tree items from being added twice. The final order comes from
			// the sort below.
			allTopLevelTypeSamples.Add(_CaseFile.LookupTableContainer);
			allTopLevelTypeSamples.Add(_CaseFile.BscatLookupContainer);
			allTopLevelTypeSamples.Add(_CaseFile.OperationsAndRisksContainer);
			allTopLevelTypeSamples.Add(_CaseFile.Audits);

			//-----------------------------------------
			// Now include the top-level items in the tree view that are not in the list yet.
			//-----------------------------------------
			foreach (Entity topLevelItemInTree in _CaseFile.GetUiContentsOfCaseFileTreeNode()) {
				if (!allTopLevelTypeSamples.Contains(topLevelItemInTree)) allTopLevelTypeSamples.Add(topLevelItemInTree);
			}

			foreach (Entity topLevelTypeSample in allTopLevelTypeSamples) {
				if (topLevelTypeSample.IsLicensedType) {
					ClvItem topLevelItem = new ClvItem(topLevelTypeSample.Text);
					// The first sub-item's Tag holds {entity type} for top-level rows and {owner
					// type, property name} for sub-collection rows.
					// UpdateVisibilityControlCheckMarks reads it back, with a null property name
					// for top-level rows.
					topLevelItem.SubItems[0].Tag = new object[] { topLevelTypeSample.GetType() };
					CheckBox checkboxForString = new CheckBox();
					checkboxForString.CheckedChanged += VisibilityCheckbox_CheckedChanged;
					checkboxForString.Tag = topLevelItem;
					ClvSubItem checkboxInListview = new ClvSubItem(checkboxForString);
					topLevelItem.SubItems.Add(checkboxInListview);
					topFilterGroup.Items.Add(topLevelItem);
				}
			}
			topFilterGroup.Items.Sort(new ItemTextComparer(), false);

			ClvItem subFilterTypeGroup = new ClvItem(StringResources.FormSetFilter_SubcollectionVisibility);
			_ItemsListView.Items.Add(subFilterTypeGroup);

			foreach (Type entityType in BowTieCaseFile.AllEntityTypes) {
				if (_CaseFile.IsLicensedType(entityType) && _CaseFile.HasTypeDescription(entityType)) {
					ClvItem typeItem = new ClvItem(_CaseFile.GetTypeDescription(entityType));
					bool gotProperty = false;
					foreach (EntityChildCollectionInfo info in _CaseFile.GetChildCollectionInfosForType(entityType)) {
						if (info.CollectionItemType == entityType) {
							gotProperty = true;
							continue;
						}
						if (CaseFileTreePanel.IsHiddenFromUser(info)) continue;
						if (!_CaseFile.IsLicensedType(info.CollectionItemType)) continue;
						ClvItem item = new ClvItem(info.PropertyDescription.ActiveDescription);
						item.SubItems[0].Tag = new object[] { info.OwnerType, info.PropertyInfo.Name };
						CheckBox checkboxForString = new CheckBox();
						checkboxForString.CheckedChanged += VisibilityCheckbox_CheckedChanged;
						checkboxForString.Tag = item;
						ClvSubItem checkboxInListview = new ClvSubItem(checkboxForString);
						item.SubItems.Add(checkboxInListview);
						typeItem.Items.Add(item);
					}
					typeItem.Expand();
					// A type whose own-type collection was skipped needs one remaining row.
					// Otherwise it needs at least two. For example, a type with a single listed
					// sub-collection and no own-type collection is left out.
					if (!gotProperty && typeItem.Items.Count > 1) {
						subFilterTypeGroup.Items.Add(typeItem);
					}
					if (gotProperty && typeItem.Items.Count > 0) {
						subFilterTypeGroup.Items.Add(typeItem);
					}
				}
				subFilterTypeGroup.Items.Sort(new ItemTextComparer(), false);
			}
			_ItemsListView.EndUpdate();

			topFilterGroup.Expanded = _FilteringExpanded;
			subFilterTypeGroup.Expanded = _VisibilityExpanded;

			_ProfilesListView.Columns[0].AutoSizeWidth(true);
		}
		/// <summary>
		/// Depends on the tags of the subitems in the items listview.
		/// </summary>
		private void UpdateVisibilityControlCheckMarks() {
			_InSelectedProfileChanged = true;
			TreeViewFilterProfile selectedProfile = null;
			int numSelected = _ProfilesListView.SelectedItems.Count;
			if (numSelected == 1) {
				selectedProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			}

			//-----------------------------------------
			// The top-level items are special.
			//-----------------------------------------
			foreach (ClvItem item in _ItemsListView.Items[0].Items) {
				CheckBox checkbox = item.SubItems[1].ItemControl as CheckBox;
				// No selection, or the built-in "no filtering" row (it has no Tag), leaves every
				// box unchecked and disabled.
				if (numSelected == 0 || (numSelected == 1 && selectedProfile == null)) {
					checkbox.Checked = false;
					checkbox.Enabled = false;
					continue;
				}
				Type entityType = (Type)((object[])item.SubItems[0].Tag)[0];
				checkbox.Enabled = selectedProfile != null ? !selectedProfile.IsFactoryBuiltInDefaultProfile : false;
				TreeViewFilterItem ourCopyFilterItem = GetTreeViewFilterItem(entityType, null);
				if (ourCopyFilterItem == null) {
					item.Tag = new TreeViewFilterItem(entityType, (string)null);
					checkbox.Checked = true;
				} else {
					item.Tag = ourCopyFilterItem;
					checkbox.Checked = false;
				}
			}

			foreach (ClvItem typeItem in _ItemsListView.Items[1].Items) {
				foreach (ClvItem item in typeItem.Items) {
					CheckBox checkbox = item.SubItems[1].ItemControl as CheckBox;
					if (numSelected == 0 || (numSelected == 1 && selectedProfile == null)) {
						checkbox.Checked = false;
						checkbox.Enabled = false;
						continue;
					}
					Type entityType = (Type)((object[])item.SubItems[0].Tag)[0];
					string propName = (string)((object[])item.SubItems[0].Tag)[1];
					checkbox.Enabled = selectedProfile != null ? !selectedProfile.IsFactoryBuiltInDefaultProfile : false;
					TreeViewFilterItem ourCopyFilterItem = GetTreeViewFilterItem(entityType, propName);
					if (ourCopyFilterItem == null) {
						item.Tag = new TreeViewFilterItem(entityType, propName);
						checkbox.Checked = true;
					} else {
						item.Tag = ourCopyFilterItem;
						checkbox.Checked = false;
					}
				}
			}
			_InSelectedProfileChanged = false;
		}

		private void SetStateOfEditButtons() {
			TreeViewFilterProfile tvfp = null;
			int numSelected = _ProfilesListView.SelectedItems.Count;
			if (numSelected > 0) tvfp = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;

			_NewButton.Enabled = true;
			_CopyButton.Enabled = numSelected == 1 && tvfp != null;

			// The factory built-in default can be copied but not deleted, renamed or moved.
			_DeleteButton.Enabled = numSelected == 1 && tvfp != null && !tvfp.IsFactoryBuiltInDefaultProfile;
			_EditButton.Enabled = numSelected == 1 && tvfp != null && !tvfp.IsFactoryBuiltInDefaultProfile;
			// This is also enabled for the "no filtering" row. Then the selected Tag is null and
			// every profile's IsDefaultFilter is cleared.
			_MakeDefaultButton.Enabled = numSelected == 1;

			if (numSelected == 1 && tvfp != null && !tvfp.IsFactoryBuiltInDefaultProfile) {
				int index = _OriginalProfiles.IndexOf(tvfp);
				_MoveUpButton.Enabled = index > 1;
				// For example, with three profiles the last one (index 2) cannot move down.
				_MoveDownButton.Enabled = index < _OriginalProfiles.Count - 1;
			}
			else {
				_MoveUpButton.Enabled = _MoveDownButton.Enabled = false;
			}
		}
		private void ListView_SelectedItemChanged(object sender, EventArgs e) {
			SetStateOfEditButtons();
			UpdateVisibilityControlCheckMarks();
		}

		private TreeViewFilter KeeperFilter {
			get {
				if (_ProfilesListView.SelectedItems.Count == 0 || _ProfilesListView.SelectedItems[0].Tag == null) return null;
				return ((TreeViewFilterProfile)_ProfilesListView.SelectedItems[0].Tag).Filter;
			}
		}

		/// <summary>
		/// Lets the caller highlight which profile should be show as selected when the form opens.
		/// </summary>
		public TreeViewFilterProfile SelectedProfile {
			get {
				return _SelectedProfile;
			}
			// Takes a case-file profile and selects the row of its working copy via
			// _Filter2Original. This works only after the constructor has built that map. Null
			// leaves the selection unchanged.
			set {
				_SelectedProfile = value;
				if (_SelectedProfile == null) return;
				foreach (TreeViewFilterProfile profile in _Filter2Original.Keys) {
					if (_Filter2Original[profile] == _SelectedProfile) {
						foreach (ClvItem item in _ProfilesListView.Items) {
							if (item.Tag == profile) {
								_ProfilesListView.SelectedItems.Clear();
								item.Selected = true;
								break;
							}
						}
						break;
					}
				}
			}
		}
		private TreeViewFilterItem GetTreeViewFilterItem(Type entityType, string propertyName) {
			if (KeeperFilter == null) return null;
			foreach (TreeViewFilterItem queryItem in KeeperFilter.Items) {
				if (queryItem.EntityType == entityType && queryItem.PropertyName == propertyName) return queryItem;
			}
			return null;
		}
		/// <summary>
		/// A checked box means visible, so no filter item exists for it. Unchecking adds the item
		/// prepared in the row's Tag, and checking removes it again. The flag stops the
		/// programmatic Checked writes in UpdateVisibilityControlCheckMarks from editing the
		/// filter.
		/// </summary>
		private void VisibilityCheckbox_CheckedChanged(object sender, EventArgs e) {
			if (_InSelectedProfileChanged) return;
			CheckBox checkbox = (CheckBox)sender;
			TreeViewFilterItem item = (TreeViewFilterItem)((ClvItem)checkbox.Tag).Tag;
			if (checkbox.Checked) {
				KeeperFilter.RemoveItem(item);
			}
			else {
				KeeperFilter.AddItem(item);
			}
		}
		private void NewButton_Click(object sender, EventArgs e) {
			using (TextInputDialog promptForName = new TextInputDialog(StringResources.FormSetFilter_NewProfileName, true)) {
				DialogResult result = promptForName.ShowDialog(this);
				if (result == DialogResult.OK) {
					TreeViewFilterProfile newProfile = new TreeViewFilterProfile(promptForName.InputText, @"");
					// New profiles go to the end and have no map entry, so OK adds them as new
					// objects.
					_OriginalProfiles.Add(newProfile);
					ListView_DataObjectChanged();
					foreach (ClvItem item in _ProfilesListView.Items) {
						if (item.Tag == newProfile) item.Selected = true;
					}
				}
			}
		}
		private void DeleteButton_Click(object sender, EventArgs e) {
			TreeViewFilterProfile deleteProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			// This removes the profile only from the working list. The case-file profile stays
			// until OK rebuilds the collection.
			_OriginalProfiles.Remove(deleteProfile);
			ListView_DataObjectChanged();
		}
		private void Edit_Click(object sender, EventArgs e) {
			TreeViewFilterProfile propMan = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			using (TextInputDialog promptForName = new TextInputDialog(propMan.Name, true)) {
				DialogResult result = promptForName.ShowDialog(this);
				if (result == DialogResult.OK) {
					propMan.Name = promptForName.InputText;
					_ProfilesListView.SelectedItems[0].Text = propMan.Name;
				}
			}
		}
		private void MoveUp_Click(object sender, EventArgs e) {
			TreeViewFilterProfile deleteProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			int indexOf = _OriginalProfiles.IndexOf(deleteProfile);
			_OriginalProfiles.RemoveAt(indexOf);
			_OriginalProfiles.Insert(indexOf - 1, deleteProfile);
			ListView_DataObjectChanged();
			// Rebuilding the list clears the selection, so the moved profile is selected again.
			foreach (ClvItem item in _ProfilesListView.Items) {
				if (item.Tag == deleteProfile) {
					item.Selected = true;
				}
			}
		}
		private void MoveDown_Click(object sender, EventArgs e) {
			TreeViewFilterProfile deleteProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			int indexOf = _OriginalProfiles.IndexOf(deleteProfile);
			_OriginalProfiles.RemoveAt(indexOf);
			_OriginalProfiles.Insert(indexOf + 1, deleteProfile);
			ListView_DataObjectChanged();
			foreach (ClvItem item in _ProfilesListView.Items) {
				if (item.Tag == deleteProfile) item.Selected = true;
			}
		}

		/// <summary>
		/// At most one profile is left marked default. The list is rebuilt to refresh the default
		/// suffix, then the row is reselected because Items.Clear drops the selection.
		/// </summary>
		private void MakeDefaultButton_Click(object sender, EventArgs e) {
			TreeViewFilterProfile selectedProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			foreach (ClvItem item in _ProfilesListView.Items) {
				TreeViewFilterProfile tvfp = item.Tag as TreeViewFilterProfile;
				if (tvfp == selectedProfile) {
					if (tvfp != null) tvfp.IsDefaultFilter = true;
				}
				else {
					if (tvfp != null) tvfp.IsDefaultFilter = false;
				}
			}

			TreeViewFilterProfile defaultProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			ListView_DataObjectChanged();
			foreach (ClvItem item in _ProfilesListView.Items) {
				if (item.Tag == defaultProfile) item.Selected = true;
			}
		}

		private void CopyButton_Click(object sender, EventArgs e) {
			if (_ProfilesListView.SelectedItems.Count == 0) return;
			TreeViewFilterProfile deleteProfile = _ProfilesListView.SelectedItems[0].Tag as TreeViewFilterProfile;
			int indexOf = _OriginalProfiles.IndexOf(deleteProfile);
			TreeViewFilterProfile copyProfile = new TreeViewFilterProfile();
			copyProfile.Name = StringResources.FormEditTreeViewFilterProfiles_CopyOf + deleteProfile.Name;
			copyProfile.Description = deleteProfile.Description;
			copyProfile.Filter.CopyValuesFrom(deleteProfile.Filter);
			// The copy goes directly after its source and stays unmapped, like a new profile.
			_OriginalProfiles.Insert(indexOf + 1, copyProfile);
			ListView_DataObjectChanged();
			foreach (ClvItem item in _ProfilesListView.Items) {
				if (item.Tag == copyProfile) {
					item.Selected = true;
				}
			}
		}
		/// <summary>
		/// Apply changes and close the form.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkButton_Click(object sender, EventArgs e) {
			// The comparison goes pair by pair by index, so a pure reorder counts as a change.
			// Cancel never reaches this method, and the working copies are simply dropped.
			if (!ProfilesEquivalent(_CaseFile.TreeViewFilterProfiles.ToArray(), _OriginalProfiles.ToArray())) {
				// The old profiles are cloned before the copy-back below, because CopyValuesFrom
				// overwrites those same objects in place and the undo command needs their earlier
				// state.
				List<TreeViewFilterProfile> originalClones = new List<TreeViewFilterProfile>();
				foreach (TreeViewFilterProfile profile in _CaseFile.TreeViewFilterProfiles) {
					originalClones.Add((TreeViewFilterProfile)profile.Clone()); // This is the old version of collection to be remembered for undo operation to restore it.
				}
				List<TreeViewFilterProfile> editedProfiles = new List<TreeViewFilterProfile>();
				// The collection is emptied and rebuilt in the working order, so deleted profiles
				// drop out and reordering takes effect.
				_CaseFile.TreeViewFilterProfiles.Clear();
				foreach (TreeViewFilterProfile profile in _OriginalProfiles) {
					TreeViewFilterProfile addProfile = profile;
					TreeViewFilterProfile removedProfile = addProfile;
					TreeViewFilterProfile copyBackInto = null;
					// A working copy that came from the case file is written back into its source
					// object, so the case file keeps the same profile instances. Profiles created
					// or copied in this dialog have no map entry and are added as they are.
					if (_Filter2Original.TryGetValue(removedProfile, out copyBackInto)) {
						copyBackInto.CopyValuesFrom(removedProfile);
						removedProfile = copyBackInto;
					}
					editedProfiles.Add(removedProfile);
				}
				foreach (TreeViewFilterProfile profile in editedProfiles) {
					// The factory built-in default profile still takes part in the undo command's
					// edited list.
					if (profile.IsFactoryBuiltInDefaultProfile) continue; // Don't add the original default profile back to the list.
					_CaseFile.TreeViewFilterProfiles.Add(profile);
				}

				// The command gets the pre-edit clones and the edited list, so undo and redo can
				// swap between them. The change notification is raised only after the collection
				// is rebuilt.
				CommandManager.Inst.AddCommand(new EditTreeViewFilterProfilesCommand(_CaseFile, originalClones.ToArray(), editedProfiles.ToArray()));
				_CaseFile.OnFilterProfilesChanged();
			}
			Close();
		}

		/// <summary>
		/// Returns false when the lengths differ. Otherwise it compares same-index pairs with
		/// IsEquivalent.
		/// </summary>
		private bool ProfilesEquivalent(TreeViewFilterProfile[] profilesOne, TreeViewFilterProfile[] profilesTwo) {
			if (profilesOne.Length != profilesTwo.Length) return false;
			for (int profileIndex = 0; profileIndex < profilesOne.Length; profileIndex++) {
				TreeViewFilterProfile profileOne = profilesOne[profileIndex];
				TreeViewFilterProfile profileTwo = profilesTwo[profileIndex];
				if (!profileOne.IsEquivalent(profileTwo)) return false;
			}
			return true;
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditTreeViewFilterProfilesForm));
			this._OkButton = new System.Windows.Forms.Button();
			this._CancelButton = new System.Windows.Forms.Button();
			this._ItemsListView = new Tordaza.Windows.Forms.ClvListView();
			this._NameColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
			this._CheckBoxColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
			this._NoFilterLabel = new System.Windows.Forms.Label();
			this._ProfilesLabel = new System.Windows.Forms.Label();
			this._ProfilesListView = new Tordaza.Windows.Forms.ClvListView();
			this._ProfileNameColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
			this._NewButton = new System.Windows.Forms.Button();
			this._DeleteButton = new System.Windows.Forms.Button();
			this._EditButton = new System.Windows.Forms.Button();
			this._MoveUpButton = new System.Windows.Forms.Button();
			this._MoveDownButton = new System.Windows.Forms.Button();
			this._MakeDefaultButton = new System.Windows.Forms.Button();
			this._FilterTopPanel = new System.Windows.Forms.Panel();
			this._CopyButton = new System.Windows.Forms.Button();
			this._Splitter = new System.Windows.Forms.Splitter();
			this._FilterBottomPanel = new System.Windows.Forms.Panel();
			this._FilterTopPanel.SuspendLayout();
			this._FilterBottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _OkButton
			// 
			resources.ApplyResources(this._OkButton, "_OkButton");
			this._OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._OkButton.Name = "_OkButton";
			this._OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// _CancelButton
			// 
			resources.ApplyResources(this._CancelButton, "_CancelButton");
			this._CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._CancelButton.Name = "_CancelButton";
			// 
			// _ItemsListView
			// 
			resources.ApplyResources(this._ItemsListView, "_ItemsListView");
			this._ItemsListView.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this._NameColumnHeader,
            this._CheckBoxColumnHeader});
			this._ItemsListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
			this._ItemsListView.HideSelection = false;
			this._ItemsListView.Name = "_ItemsListView";
			this._ItemsListView.NonReorderableColumnsFromLeft = 1;
			this._ItemsListView.ShowPlusMinus = true;
			this._ItemsListView.ShowRootTreeLines = true;
			this._ItemsListView.ShowTreeLines = true;
			this._ItemsListView.VerticalScrollBarValue = 0;
			// 
			// _NameColumnHeader
			// 
			this._NameColumnHeader.BackColor = System.Drawing.SystemColors.Control;
			this._NameColumnHeader.Tag = null;
			this._NameColumnHeader.Width = 200;
			// 
			// _CheckBoxColumnHeader
			// 
			this._CheckBoxColumnHeader.BackColor = System.Drawing.SystemColors.Control;
			this._CheckBoxColumnHeader.DisplayIndex = 1;
			this._CheckBoxColumnHeader.Tag = null;
			this._CheckBoxColumnHeader.Width = 20;
			// 
			// _NoFilterLabel
			// 
			resources.ApplyResources(this._NoFilterLabel, "_NoFilterLabel");
			this._NoFilterLabel.Name = "_NoFilterLabel";
			// 
			// _ProfilesLabel
			// 
			resources.ApplyResources(this._ProfilesLabel, "_ProfilesLabel");
			this._ProfilesLabel.Name = "_ProfilesLabel";
			// 
			// _ProfilesListView
			// 
			resources.ApplyResources(this._ProfilesListView, "_ProfilesListView");
			this._ProfilesListView.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this._ProfileNameColumnHeader});
			this._ProfilesListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
			this._ProfilesListView.HideSelection = false;
			this._ProfilesListView.Name = "_ProfilesListView";
			this._ProfilesListView.NonReorderableColumnsFromLeft = 1;
			this._ProfilesListView.ShowPlusMinus = true;
			this._ProfilesListView.ShowRootTreeLines = true;
			this._ProfilesListView.ShowTreeLines = true;
			this._ProfilesListView.VerticalScrollBarValue = 0;
			this._ProfilesListView.SelectedItemsChanged += new System.EventHandler(this.ListView_SelectedItemChanged);
			// 
			// _ProfileNameColumnHeader
			// 
			this._ProfileNameColumnHeader.BackColor = System.Drawing.SystemColors.Control;
			this._ProfileNameColumnHeader.Tag = null;
			this._ProfileNameColumnHeader.Width = 150;
			// 
			// _NewButton
			// 
			resources.ApplyResources(this._NewButton, "_NewButton");
			this._NewButton.Name = "_NewButton";
			this._NewButton.Tag = "Small_AddInternalDocument.png";
			this._NewButton.Click += new System.EventHandler(this.NewButton_Click);
			// 
			// _DeleteButton
			// 
			resources.ApplyResources(this._DeleteButton, "_DeleteButton");
			this._DeleteButton.Name = "_DeleteButton";
			this._DeleteButton.Tag = "Delete_red.ico";
			this._DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// _EditButton
			// 
			resources.ApplyResources(this._EditButton, "_EditButton");
			this._EditButton.Name = "_EditButton";
			this._EditButton.Tag = "Action_EditProps_Wizard.png";
			this._EditButton.Click += new System.EventHandler(this.Edit_Click);
			// 
			// _MoveUpButton
			// 
			resources.ApplyResources(this._MoveUpButton, "_MoveUpButton");
			this._MoveUpButton.Name = "_MoveUpButton";
			this._MoveUpButton.Tag = "ImageList_Actions/up32.ico";
			this._MoveUpButton.Click += new System.EventHandler(this.MoveUp_Click);
			// 
			// _MoveDownButton
			// 
			resources.ApplyResources(this._MoveDownButton, "_MoveDownButton");
			this._MoveDownButton.Name = "_MoveDownButton";
			this._MoveDownButton.Tag = "Form_ExpandPanel.png";
			this._MoveDownButton.Click += new System.EventHandler(this.MoveDown_Click);
			// 
			// _MakeDefaultButton
			// 
			resources.ApplyResources(this._MakeDefaultButton, "_MakeDefaultButton");
			this._MakeDefaultButton.Name = "_MakeDefaultButton";
			this._MakeDefaultButton.Tag = "Export_Submit.png";
			this._MakeDefaultButton.Click += new System.EventHandler(this.MakeDefaultButton_Click);
			// 
			// _FilterTopPanel
			// 
			this._FilterTopPanel.Controls.Add(this._CopyButton);
			this._FilterTopPanel.Controls.Add(this._ProfilesLabel);
			this._FilterTopPanel.Controls.Add(this._MakeDefaultButton);
			this._FilterTopPanel.Controls.Add(this._ProfilesListView);
			this._FilterTopPanel.Controls.Add(this._MoveDownButton);
			this._FilterTopPanel.Controls.Add(this._NewButton);
			this._FilterTopPanel.Controls.Add(this._MoveUpButton);
			this._FilterTopPanel.Controls.Add(this._DeleteButton);
			this._FilterTopPanel.Controls.Add(this._EditButton);
			resources.ApplyResources(this._FilterTopPanel, "_FilterTopPanel");
			this._FilterTopPanel.Name = "_FilterTopPanel";
			// 
			// _CopyButton
			// 
			resources.ApplyResources(this._CopyButton, "_CopyButton");
			this._CopyButton.Name = "_CopyButton";
			this._CopyButton.Tag = "Copy.gif";
			this._CopyButton.Click += new System.EventHandler(this.CopyButton_Click);
			// 
			// _Splitter
			// 
			resources.ApplyResources(this._Splitter, "_Splitter");
			this._Splitter.Name = "_Splitter";
			this._Splitter.TabStop = false;
			// 
			// _FilterBottomPanel
			// 
			this._FilterBottomPanel.Controls.Add(this._ItemsListView);
			this._FilterBottomPanel.Controls.Add(this._OkButton);
			this._FilterBottomPanel.Controls.Add(this._CancelButton);
			this._FilterBottomPanel.Controls.Add(this._NoFilterLabel);
			resources.ApplyResources(this._FilterBottomPanel, "_FilterBottomPanel");
			this._FilterBottomPanel.Name = "_FilterBottomPanel";
			// 
			// EditTreeViewFilterProfilesForm
			// 
			this.AcceptButton = this._OkButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this._CancelButton;
			this.Controls.Add(this._FilterBottomPanel);
			this.Controls.Add(this._Splitter);
			this.Controls.Add(this._FilterTopPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormEditTreeViewFilterProfiles";
			this.ShowInTaskbar = false;
			this._FilterTopPanel.ResumeLayout(false);
			this._FilterBottomPanel.ResumeLayout(false);
			this._FilterBottomPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private sealed class ItemTextComparer : System.Collections.Generic.IComparer<ClvItem> {
			public int Compare(ClvItem xc, ClvItem yc) {
				// Null rows throw rather than sort. Text is compared with string.CompareTo, which
				// is culture-sensitive.
				if (xc == null || yc == null) throw new ArgumentException(@"Null listview item encountered.");
				return xc.Text.CompareTo(yc.Text);
			}
		}
	}
}
