namespace ActionEnumeration {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using Tordaza.Windows.Forms;
  using Tordaza.BowTieXP.Data;

  internal sealed class UserDataCollectionEditor : UserControl, IEntityEditor {
    #region toplevel fields

    private EditorHelper entityEditorHelper;

    private System.Windows.Forms.Panel panelButtons;
    private System.Windows.Forms.LinkLabel lnkAdd;
    private Tordaza.Windows.Forms.ClvListView lstUserData;
    private Tordaza.Windows.Forms.ClvColumnHeader colKey;
    private Tordaza.Windows.Forms.ClvColumnHeader colValue;
    private System.Windows.Forms.LinkLabel lnkRename;
    private System.Windows.Forms.LinkLabel lnkRemove;
    private System.Windows.Forms.Button btnUp;
    private System.Windows.Forms.Button btnDown;
    private System.Windows.Forms.LinkLabel lnkSettings;
    private System.Windows.Forms.PictureBox picDetails;
    private Tordaza.Windows.Forms.ClvColumnHeader colDisplayName;
    private Tordaza.Windows.Forms.ClvColumnHeader colDefaultValue;

    private ControlCaptionMap controlTags = new ControlCaptionMap();

    /// <summary>
    /// Indicates if the editor is read-only.</summary>
    private bool isReadOnly = false;

    /// <summary>
    /// The <see cref="Tordaza.BowTieXP.Data.Entity"/> objects being represented.</summary>
    private List<Entity> entities = null;

    /// <summary>
    /// The <see cref="Tordaza.BowTieXP.Data.Entity"/>-derived type being represented.</summary>
    private Type entityType = null;

    /// <summary>
    /// Mirrors a value held in the <see cref="Tordaza.BowTieXP.Data.BowTieCaseFile"/>.</summary>
    private BowTieCaseFile caseFile = null;

    /// <summary>
    /// Indicates if the editor is enabled.</summary>
    private bool editingEnabled = true;

    /// <summary>
    /// Indicates if we're editing an item.</summary>
    private bool isEditing = false;

    /// <summary>
    /// The TextBox being used to edit an item.</summary>
    private System.Windows.Forms.TextBox editBox = null;

    /// <summary>
    /// Required designer variable.</summary>
    private IContainer components = null;
    #endregion

    public UserDataCollectionEditor() {
      this.InitializeComponent();
      this.InitializeEditor();
      // The editor starts cleared and disabled until entities are supplied.
      this.LoadEntities(null, null);
      UpdateImagesForDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
    }

    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
      base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
      UpdateImagesForDpi(deviceDpiOld, deviceDpiNew);
    }

    private void UpdateImagesForDpi(int oldDpi, int newDpi) {
      // The icons are regenerated at 16 logical pixels for the new DPI. The old DPI is not used.
      btnUp.UpdateOptionalImageFromSvg(16, newDpi);
      btnDown.UpdateOptionalImageFromSvg(16, newDpi);
      picDetails.UpdateOptionalImageFromSvg(16, newDpi);
    }

    /// <summary>
    /// Restores the list's column widths and sort order for the current
    /// entity type.</summary>
    private void RestoreViewState() {
      // No entities means no entity type to build a key from.
      if (this.entities == null) return;

      // Layouts are stored separately for the editor form and for other hosts. For a type named X,
      // the key is X outside the form, and the form prefix followed by X inside it.
      string viewKey = "";
      if (this.IsInEntityEditorForm()) {
        viewKey = StringTable.GetResourceString(354370);
      }
      viewKey += this.entityType.Name;

      ViewStateStore.Instance.TryRestoreColumnWidths(this.lstUserData, StringTable.GetResourceString(354401), viewKey);
      ViewStateStore.Instance.RestoreSort(this.lstUserData, StringTable.GetResourceString(354401), viewKey);
    }

    /// <summary>
    /// Stores the list's column widths and sort order for the current
    /// entity type.</summary>
    private void SaveViewState() {
      // With entities null this returns, so ClearEntities and LoadEntities(null, ...) can both call
      // it in a row without failing.
      if (this.entities == null) return; // handy to allow multiple calls in a row

      string viewKey = "";
      if (this.IsInEntityEditorForm()) {
        viewKey = StringTable.GetResourceString(354370);
      }
      viewKey += this.entityType.Name;

      ViewStateStore.Instance.SaveColumnWidths(this.lstUserData, StringTable.GetResourceString(354401), viewKey);
      ViewStateStore.Instance.CaptureSort(this.lstUserData, StringTable.GetResourceString(354401), viewKey);
    }

    /// <summary>
    /// Indicates if the control is hosted inside an <see cref="EntityEditorForm"/>.</summary>
    /// <returns>True if one of the control's parents is an <see cref="EntityEditorForm"/>.</returns>
    private bool IsInEntityEditorForm() {
      // The whole parent chain is walked, not just the direct parent. The result depends on where
      // the control is hosted at the time of the call.
      for (Control c = this.Parent; c != null; c = c.Parent) {
        if (c is EntityEditorForm) return true;
      }
      return false;
    }

    public ControlCaptionMap BindingManager {  get { return controlTags; } }

    #region IEntityEditor

    private void InitializeEditor() {
    }

    /// <summary>
    /// This editor uses a single editing control, so TabControl is null.</summary>
    public System.Windows.Forms.TabControl Tabs {  get { return null; } }

    public EditorHelper EntityEditorHelper {
      get { return this.entityEditorHelper; }
      set { this.entityEditorHelper = value; }
    }

    /// <summary>
    /// Clears the editor of all entities.</summary>
    public void Reset() {
      this.ClearEntities();
    }

    /// <summary>
    /// If true, the user cannot edit keys or values.</summary>
    public bool IsReadOnly {
      set { isReadOnly = value; }
      get { return isReadOnly; }
    }

    /// <summary>
    /// Associates the GUI with the collection of <see cref="Tordaza.BowTieXP.Data.Entity"/>.
    /// </summary>
    /// <param name="entities">The entities being represented in the editor or null if the
    /// control should clear itself of all data and hide if necessary.</param>
    /// <param name="bowTieList">The list the entities belong to.</param>
    public void LoadEntities(List<Entity> entities, IBowTieList bowTieList) {
      // SaveViewState reads this.entities and this.entityType, so it has to run before either is
      // replaced. Otherwise the layout of the previous entities would be stored under the new
      // type's key. The check compares references, so passing the same list again skips the save.
      if (this.entities != entities) SaveViewState(); // store the view state of the previous entities

      // Only the first entity's type is checked. A list that starts with a QuestionAnswer or
      // SoobValue clears the editor even if later entries are of other types.
      if (entities == null || entities.Count == 0 || entities[0] is QuestionAnswer || entities[0] is SoobValue) {
        this.ClearEntities(); // hide
      } else {
        // display UI
        if (!Tordaza.BowTieXP.Data.Entity.AreOfSameEntityType(entities)) throw new ArgumentException(StringTable.GetResourceString(354450));
        // This order matters. RestoreViewState returns early while this.entities is null, and it
        // builds its key from this.entityType. Both must therefore be assigned before the restore
        // call.
        this.entities = entities;
        this.picDetails.Visible = (entities.Count == 1); // show the details button

        this.entityType = this.entities[0].GetType();
        this.RestoreViewState();

        // update the ListView
        var commonUserData = Tordaza.BowTieXP.Data.Entity.GetCommonEntityUserData(entities);
        // The case file has to be set before GetVisibleDefinitions, which reads it. The setter
        // also subscribes to the case file's key events.
        this.CaseFile = entities[0].OwningBowTieCaseFile;
        this.lstUserData.BeginUpdate();
        this.lstUserData.SelectedItems.Clear();
        this.lstUserData.Items.Clear();
        List<BowTieCaseFile.UserDataDefinition> definitions = this.GetVisibleDefinitions(); // get all keys of interest
        foreach (BowTieCaseFile.UserDataDefinition definition in definitions) {
          // A key missing from the common data means the entities hold different values for it.
          // Its row shows the multiple-values marker and keeps Tag false. SaveEntityValues
          // therefore leaves those values alone unless the user edits the row.
          if (commonUserData.ContainsKey(definition.KeyName)) this.lstUserData.Items.Add(CreateItem(definition, commonUserData[definition.KeyName], false));
          else this.lstUserData.Items.Add(CreateItem(definition, "", true)); // values differ
        }
        this.lstUserData.EndUpdate();
        // Assigning the property to itself reruns the setter, which recomputes which buttons are
        // enabled.
        this.lstUserData.Enabled = true; this.EditingEnabled = this.EditingEnabled; // refresh which buttons are enabled
      }
    }

    /// <summary>
    /// Makes the control appear as a blank not-editable control by
    /// ensuring there are no items currently in the editor nor
    /// selected in the editor.</summary>
    public void ClearEntities() {
      this.SaveViewState();
      this.entities = null;
      this.CaseFile = null;
      this.lstUserData.BeginUpdate();
      this.lstUserData.SelectedItems.Clear();
      this.lstUserData.Items.Clear();
      this.lstUserData.EndUpdate();
      this.lstUserData.Enabled = false; this.lnkRemove.Enabled = false; this.lnkRename.Enabled = false; this.lnkAdd.Enabled = false; this.lnkSettings.Enabled = false;
      this.picDetails.Visible = false;
    }
    #endregion

    #region methods to help with UserData

    private List<BowTieCaseFile.UserDataDefinition> GetVisibleDefinitions() {
      List<BowTieCaseFile.UserDataDefinition> list = new List<BowTieCaseFile.UserDataDefinition>();
      BowTieCaseFile.UserDataDefinition[] arr = this.CaseFile.GetUserDataDefinitions(this.entityType);
      foreach (BowTieCaseFile.UserDataDefinition ud in arr) {
        // A key is hidden if its definition says so, if a plugin page for this exact type lists
        // it, or if it is an ID key while ID keys are hidden by configuration.
        if (ud.HideFromUI) continue; // hidden
        if (this.IsKeyHiddenByPlugin(this.entityType, ud.KeyName)) continue; // this key gets special treatment through a custom GUI plugin
        if (UsrData.IsUserDataIDKey(ud.KeyName) && Tordaza.BowTieXP.Config.Inst.HideUserDataIDKeys) continue; // hidden
        list.Add(ud);
      }
      return list;
    }

    /// <summary>
    /// Indicates if a given key is hidden by a custom entity editor plugin.
    /// This occurs if such an editor has a matching type and a HidesKeys
    /// value containing the key.</summary>
    /// <param name="type">The type of <see cref="Tordaza.BowTieXP.Data.Entity"/>
    /// being represented.</param>
    /// <param name="keyName">The key name to look for.</param>
    /// <returns>True if such a key is hidden elsewhere.</returns>
    private bool IsKeyHiddenByPlugin(Type type, string keyName) {
      foreach (Tordaza.BowTieXP.Data.Plugins.CustomEditorPage page in Tordaza.BowTieXP.Data.Plugins.PluginManager.Inst.CustomEditorPages) {
        // The type must match exactly, so a page registered for a base type does not hide keys of
        // derived types.
        if (page.ApplicableType == type) {
          if (Array.IndexOf(page.HidesKeys, keyName) >= 0) return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The <see cref="Tordaza.BowTieXP.Data.BowTieCaseFile"/> being represented.</summary>
    private BowTieCaseFile CaseFile {
      get { return this.caseFile; }
      set {
        // The column captions are applied again on every assignment, including null.
        this.lstUserData.Columns[0].Text = UiText.UserDataCollectionEditor_Key; this.lstUserData.Columns[1].Text = UiText.UserDataCollectionEditor_Value;
        // Events are unhooked from the old case file before switching, so its changes stop
        // reaching this editor. Assigning the same case file again does nothing, which avoids
        // subscribing twice.
        if (value == null) {
          if (this.caseFile != null) this.UnhookCaseFileEvents();
          this.caseFile = null;
        } else if (value != this.caseFile) {
          if (this.caseFile != null) this.UnhookCaseFileEvents();
          this.caseFile = value;
          this.HookCaseFileEvents();
        }
      }
    }

    /// <summary>
    /// Helper method to configure the event handling after setting a CaseFile.</summary>
    private void HookCaseFileEvents() {
      this.caseFile.UserDataKeyRegistered += this.CaseFile_UserDataKeyRegistered;
      this.caseFile.UserDataKeyUnregistered += this.CaseFile_UserDataKeyUnregistered;
      this.caseFile.UserDataKeysReordered += this.CaseFile_UserDataKeysReordered;
      this.caseFile.UserDataKeyRenamed += this.CaseFile_UserDataKeyRenamed;
    }

    /// <summary>
    /// Helper method to breakdown the event handling before clearing the
    /// CaseFile.</summary>
    private void UnhookCaseFileEvents() {
      this.caseFile.UserDataKeyRegistered -= this.CaseFile_UserDataKeyRegistered;
      this.caseFile.UserDataKeyUnregistered -= this.CaseFile_UserDataKeyUnregistered;
      this.caseFile.UserDataKeysReordered -= this.CaseFile_UserDataKeysReordered;
      this.caseFile.UserDataKeyRenamed -= this.CaseFile_UserDataKeyRenamed;
    }

    private void CaseFile_UserDataKeyUnregistered(object sender, Tordaza.BowTieXP.Data.UserDataKeysModifiedEventArgs e) {
      if (this.entities == null) return;
      if (this.entityType == e.Type) this.RemoveKeyItem(e.KeyName);
    }

    private void RemoveKeyItem(string keyName) {
      foreach (var item in this.lstUserData.Items) {
        if (item.SubItems[0].Text == keyName) {
          this.lstUserData.Items.Remove(item);
          this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
          break;
        }
      }
    }

    private void CaseFile_UserDataKeyRegistered(object sender, Tordaza.BowTieXP.Data.UserDataKeysModifiedEventArgs e) {
      if (this.entities == null) return;

      if (this.entityType == e.Type) {
        // only display it if its key is in the list of visible keys
        List<BowTieCaseFile.UserDataDefinition> list = this.GetVisibleDefinitions();
        // A key registered for this type only gets a row if it passes the same visibility filters
        // as the initial listing.
        BowTieCaseFile.UserDataDefinition udt = list.FirstOrDefault(definition => definition.KeyName == e.KeyName);
        if (udt != null) this.AddKeyItem(udt);
      }
    }

    private void AddKeyItem(BowTieCaseFile.UserDataDefinition definition) {
      // if not displayed already, display it and redo the user's ordering
      foreach (Tordaza.Windows.Forms.ClvItem item in this.lstUserData.Items) {
        // A key that is already shown is left as it is, so repeated registrations never produce
        // duplicate rows.
        if (string.Compare(item.SubItems[0].Text, definition.KeyName) == 0) {
          // already present
          return;
        }
      }

      // remember existing list and add
      List<Tordaza.Windows.Forms.ClvItem> el = new List<Tordaza.Windows.Forms.ClvItem>();
      foreach (Tordaza.Windows.Forms.ClvItem ci in this.lstUserData.Items) {
        el.Add(ci);
      }
      var newItem = this.CreateItem(definition, "", false);
      el.Add(newItem);

      // clear and then add the items in order according to the CaseFile
      this.lstUserData.BeginUpdate();
      this.lstUserData.SelectedItems.Clear();
      this.lstUserData.Items.Clear();
      // Rows are rebuilt in the case file's key order. A row whose key is no longer in that order
      // is dropped from the display. The new row is then selected.
      foreach (string keyname in this.caseFile.GetUserDataKeys(this.entityType)) {
        foreach (var item in el) {
          if (item.Text == keyname) {
            this.lstUserData.Items.Add(item);
            break;
          }
        }
      }
      this.lstUserData.SelectedItems.Add(newItem);
      this.lstUserData.EndUpdate();

      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
    }

    private void CaseFile_UserDataKeysReordered(object sender, Tordaza.BowTieXP.Data.UserDataKeysReorderedEventArgs e) {
      if (this.entities == null) return;
      if (this.entityType == e.Type) {
        this.ReorderItems();
      }
    }

    private void ReorderItems() {
      // redo the user's ordering
      var le = new List<Tordaza.Windows.Forms.ClvItem>(); foreach (var item in this.lstUserData.Items) le.Add(item);
      // The selection is captured before the list is cleared and applied again after the rows are
      // re-added in case file order.
      var le_sel = new List<Tordaza.Windows.Forms.ClvItem>(); foreach (var selected in this.lstUserData.SelectedItems) le_sel.Add(selected);
      this.lstUserData.BeginUpdate();
      this.lstUserData.Items.Clear();
      foreach (string keyname in this.caseFile.GetUserDataKeys(this.entityType)) {
        foreach (var item in le) {
          if (item.Text == keyname) {
            this.lstUserData.Items.Add(item);
            break;
          }
        }
      }
      foreach (var selected in le_sel) this.lstUserData.SelectedItems.Add(selected); // select it back
      this.lstUserData.EndUpdate();
      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
    }

    private void CaseFile_UserDataKeyRenamed(object sender, Tordaza.BowTieXP.Data.UserDataKeyRenameEventArgs e) {
      if (this.entities == null) return;
      if (this.entityType != e.Type) return;
      foreach (var item in this.lstUserData.Items) {
        // Only the key column changes. The row's value and its edited flag stay as they were.
        if (item.SubItems[0].Text == e.OldKeyName) item.SubItems[0].Text = e.NewKeyName;
      }
    }
    #endregion

    /// <summary>
    /// Indicates if the editor is enabled or not.</summary>
    public bool EditingEnabled {
      get { return this.editingEnabled; }
      set {
        this.editingEnabled = value;
        Tordaza.BowTieXP.Data.Entity first = null; if (this.entities != null && this.entities.Count > 0) first = this.entities[0];

        bool isLast = false; bool isFirst = false;
        Tordaza.Windows.Forms.ClvItem selected = null;
        // isFirst and isLast are only computed for a single selection. With zero or several rows
        // selected, selected stays null and Up and Down are disabled anyway.
        if (this.lstUserData.SelectedItems.Count == 1) {
          selected = this.lstUserData.SelectedItems[0];
          isLast = (selected == this.lstUserData.Items[this.lstUserData.Items.Count - 1]);
          isFirst = (selected == this.lstUserData.Items[0]);
        }

        int selectedCount = this.lstUserData.SelectedItems.Count;

        // The entities checks come before first.OwningBowTieCaseFile and short-circuit, so first
        // is never dereferenced while null. Remove accepts several selected rows. Rename,
        // Settings, Up and Down need exactly one. Remove and Rename depend on the case file not
        // being read-only, while the others depend on reference data being writeable. Every button
        // stays disabled while a value is being edited.
        this.lnkRemove.Enabled = this.editingEnabled && !this.isEditing && selectedCount > 0 && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && !first.OwningBowTieCaseFile.IsReadOnly; // Remove
        this.lnkRename.Enabled = this.editingEnabled && !this.isEditing && selected != null && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && !first.OwningBowTieCaseFile.IsReadOnly; // Rename
        this.lnkSettings.Enabled = this.editingEnabled && !this.isEditing && selected != null && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && first.OwningBowTieCaseFile.IsRefDataWriteable; // Settings
        this.lnkAdd.Enabled = this.editingEnabled && !this.isEditing && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && first.OwningBowTieCaseFile.IsRefDataWriteable; // Add
        this.btnDown.Enabled = this.editingEnabled && !this.isEditing && selected != null && !isLast && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && first.OwningBowTieCaseFile.IsRefDataWriteable; // Down
        this.btnUp.Enabled = this.editingEnabled && !this.isEditing && selected != null && !isFirst && this.entities != null && this.entities.Count > 0 && !this.IsReadOnly && first.OwningBowTieCaseFile.IsRefDataWriteable; // Up
      }
    }

    #region UI States

    /// <summary>
    /// If the editor is opened, it is closed without committing changes.</summary>
    public void CancelEdit() {
      // EndEdit alone closes the box without StoreEditValue, so the typed text is discarded.
      if (this.isEditing) {
        this.EndEdit(this.editBox);
      }
    }

    /// <summary>
    /// Writes the edited values to all represented entities and stores the
    /// list's view state.</summary>
    public void SaveEntityValues() {
      if (this.IsReadOnly) return; // no ability to modify, so skip updating
      if (this.entities == null) return;

      foreach (var item in this.lstUserData.Items) {
        Tordaza.Windows.Forms.ClvItem ci = item;
        // Only rows the user edited (Tag true) are written, and each is written to every
        // represented entity. Tag must hold a bool, because it is unboxed here.
        if ((bool)ci.Tag) {
          // apply this key/value
          foreach (var entity in this.entities) entity.UserData[ci.SubItems[0].Text] = ci.SubItems[1].Text;
        }
      }
      ViewStateStore.Instance.SaveColumnWidths(this.lstUserData, StringTable.GetResourceString(354401), this.entityType.Name);
      ViewStateStore.Instance.CaptureSort(this.lstUserData, StringTable.GetResourceString(354401), this.entityType.Name);
    }

    /// <summary>
    /// Read-only flag indicating if any value has been edited but not yet
    /// written to the entities.</summary>
    public bool HasOverriddenValues {
      get {
        if (this.entities == null) return false;
        Tordaza.BowTieXP.Data.Entity.GetCommonEntityUserData(this.entities);
        foreach (var item in this.lstUserData.Items) {
          // This returns true as soon as any row has been edited and not yet written to the
          // entities.
          if ((bool)item.Tag) return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Selects a key and its value to allow editing, and moves to the desired
    /// cursor location within it.  If the value is not found, nothing is done.</summary>
    /// <param name="keyName">The key to find.</param>
    /// <param name="selectStart">The starting point to select the text.</param>
    /// <param name="selectLength">The length of text to select.</param>
    /// <exception cref="ArgumentOutOfRangeException">If the selection range is wrong.</exception>
    public void SelectValueText(string keyName, int selectStart, int selectLength) {
      foreach (Tordaza.Windows.Forms.ClvItem item in this.lstUserData.Items) {
        if (item.SubItems[0].Text == keyName) {
          this.lstUserData.EnsureVisible(item);
          item.Selected = true;

          if (!this.IsReadOnly) {
            System.Windows.Forms.TextBox tb = this.BeginEdit(item.SubItems[1], false); // edit this key's value!
            if (tb != null) tb.Select(selectStart, selectLength);
          }
        }
      }
    }

    /// <summary>
    /// Read-only flag to check if the target ListView is currently in edit mode or not.</summary>
    public bool IsEditing {
      get { return this.isEditing; }
    }
    #endregion

    /// <summary>
    /// Creates and initializes a <see cref="Tordaza.Windows.Forms.ClvItem"/>
    /// for the desired key and value.</summary>
    /// <param name="definition">The key definition.</param>
    /// <param name="initialValue">The initial value.</param>
    /// <param name="multipleValues">True if there are multiple values present,
    /// so initialValue will be ignored.</param>
    /// <returns>The new item.</returns>
    private Tordaza.Windows.Forms.ClvItem CreateItem(BowTieCaseFile.UserDataDefinition definition, string initialValue, bool multipleValues) {
      Tordaza.Windows.Forms.ClvItem item = new Tordaza.Windows.Forms.ClvItem();
      while (item.SubItems.Count < this.lstUserData.Columns.Count) item.SubItems.Add(new Tordaza.Windows.Forms.ClvSubItem(""));
      item.SubItems[0].Text = definition.KeyName;
      // Tag false marks the row as unedited. StoreEditValue sets it to true when the value column
      // is committed.
      item.Tag = false; // not edited

      if (!multipleValues) item.SubItems[1].Text = initialValue;
      else item.SubItems[1].Text = StringTable.GetResourceString(187330) + UiText.RiskAssessmentsControl_MultipleValues + StringTable.GetResourceString(187333);

      this.UpdateItemSettings(item, definition.KeyName, definition.DefaultValue, definition.DisplayName);
      return item;
    }

    private void UpdateItemSettings(Tordaza.Windows.Forms.ClvItem item, string keyName, string defaultValue, string displayName) {
      string val = defaultValue;
      item.SubItems[2].Text = val;

      string displayName_v = "";
      // The display name column stays blank when it equals the key name. Key "Cost" with display
      // name "Cost" shows nothing. Display name "Total cost" is shown.
      if (displayName != keyName) displayName_v = displayName;
      item.SubItems[3].Text = displayName_v;
    }

    /// <summary>
    /// Returns the ClvItem that has the matching key name or null if no such
    /// key name exists.</summary>
    /// <param name="keyName">The key name.</param>
    /// <returns>The related ClvItem or null.</returns>
    private Tordaza.Windows.Forms.ClvItem FindItem(string keyName) {
      foreach (var item in this.lstUserData.Items) {
        if (item.Text == keyName) return item;
      }
      return null;
    }

    /// <summary>
    /// Allows buttons, etc., to be reanalyzed when user selections change.</summary>
    private void lstUserData_SelectedItemsChanged(object sender, System.EventArgs e) {
      this.EditingEnabled = this.EditingEnabled;
    }

    #region Add key item
    /// <summary>
    /// Adds a new key for the represented entity type.</summary>
    private void lnkAdd_Click(object sender, System.EventArgs e) {
      var currkeys = caseFile.GetUserDataKeys(this.entityType);
      using (KeyNameDialog f = new KeyNameDialog(currkeys)) { // taken key names are checked against while typing
        DialogResult dr = f.ShowDialog(this);
        if (dr == DialogResult.OK) {
          // just add the key, not the value
          this.caseFile.AddUserDataKey(this.entityType, f.EnteredName, "", false, "");

          // event handlers will take care of bringing out the key name
        }
      }
    }
    #endregion

    #region Remove key item
    /// <summary>
    /// Asks the user to confirm removal of the selected keys and removes
    /// them.</summary>
    private void lnkRemove_Click(object sender, System.EventArgs e) {
      if (this.entities == null || this.lstUserData.SelectedItems.Count == 0) return;
      var plural = this.caseFile.GetPluralTypeDescription(this.entityType);

      if (this.lstUserData.SelectedItems.Count == 1) {
        var keyname = this.lstUserData.SelectedItems[0].Text;
        var msg = string.Format(UiText.UserDataCollectionEditor_AreYouSureYouWantToRemoveKey0AndAssociatedValuesOnAll0, keyname, plural);
        var dr = MessageBox.Show(msg, UiText.UserDataCollectionEditor_DeleteUserDataKey, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (dr == DialogResult.Yes) {
          this.RemoveKeys(this.entityType, new string[] { keyname });
        }

      } else {
        var msg = string.Format(UiText.UserDataCollectionEditor_AreYouSureYouWantToRemoveTheSelected, plural); // user is removing N keys
        var dr = MessageBox.Show(msg, UiText.UserDataCollectionEditor_DeleteUserDataKey, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (dr == DialogResult.Yes) {
          string[] keys = this.lstUserData.SelectedItems.Cast<Tordaza.Windows.Forms.ClvItem>().Select(item => item.Text).ToArray();
          this.RemoveKeys(this.entityType, keys);
        }
      }
    }

    private void RemoveKeys(Type type, string[] keyNames) {
      if (keyNames == null || keyNames.Length == 0) return;
      // The auto-complete handling is switched off for the removals and then restored to its
      // previous value, not forced on.
      bool old_hep = AutoCompleteCache.Instance.HandleEntityPropertiesChanged;
      AutoCompleteCache.Instance.HandleEntityPropertiesChanged = false; // sorry, just this once!
      // All removals are grouped in one command transaction.
      Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(UiText.UserDataCollectionEditor_DeleteUserDataKeys);
      foreach (string keyName in keyNames) {
        this.caseFile.RemoveUserDataKey(type, keyName);
      }
      Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();
      AutoCompleteCache.Instance.HandleEntityPropertiesChanged = old_hep;
    }
    #endregion

    #region Rename key item
    /// <summary>
    /// Renames a single selected UserData key name but leaves the associated values
    /// the way they are.</summary>
    private void lnkRename_Click(object sender, System.EventArgs e) {
      var keyname = this.lstUserData.SelectedItems[0].Text;
      var currKeys = this.caseFile.GetUserDataKeys(this.entityType);
      var currKeysWithout = new List<string>(); // copy the list but without our key name in it
      // The key being renamed is excluded from the taken names, so the dialog accepts the
      // unchanged name.
      foreach (var cur in currKeys) if (cur != keyname) currKeysWithout.Add(cur);

      using (KeyNameDialog f = new KeyNameDialog(currKeysWithout.ToArray())) {
        f.EnteredName = keyname;
        DialogResult dr = f.ShowDialog(this);
        if (dr == DialogResult.OK) {
          bool old_hep = AutoCompleteCache.Instance.HandleEntityPropertiesChanged;
          AutoCompleteCache.Instance.HandleEntityPropertiesChanged = false; // temp disable
          this.caseFile.RenameUserDataKey(keyname, f.EnteredName, this.entityType);
          AutoCompleteCache.Instance.HandleEntityPropertiesChanged = old_hep;
        }
      }
      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
    }
    #endregion

    #region Key Settings
    /// <summary>
    /// Allows the user to edit the key's default value and display name.</summary>
    private void lnkSettings_Click(object sender, System.EventArgs e) {
      if (this.caseFile == null) return;
      string keyname = this.lstUserData.SelectedItems[0].Text; // selection is guaranteed by button's enabled status

      // Single throws unless exactly one definition for this type has this key name.
      var udd = this.caseFile.GetUserDataDefinitions(this.entityType).Single(definition => definition.KeyName == keyname);
      string origDefVal = udd.DefaultValue;
      string origDisplayName = origDefVal;
      using (UserDataEditorDialog f = new UserDataEditorDialog(this.caseFile, this.entityType, udd)) {
        DialogResult dr = f.ShowDialog(this);
        if (dr == DialogResult.OK) {
          // set the key settings
          this.caseFile.SetUserDataKeySettings(this.entityType, keyname, f.DefaultValue, f.DisplayName);

          // and manually update this key's default value and display name - NOTE we cannot handle renaming the key name here
          var item = this.FindItem(keyname);
          this.UpdateItemSettings(item, keyname, f.DefaultValue, f.DisplayName);
        }
      }
      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
    }
    #endregion

    #region Key ordering
    /// <summary>
    /// Moves the selected key one position up.</summary>
    private void btnUp_Click(object sender, System.EventArgs e) {
      if (this.lstUserData.SelectedItems.Count == 0) return;
      var keyname = this.lstUserData.SelectedItems[0].Text;
      var currOrder = this.caseFile.GetUserDataKeys(this.entityType);
      // Only the first selected key moves. For the order A, B, C with C selected (index 2), A and
      // B are kept and then C and B swap, giving A, C, B. Index 0 (already first) or -1 (not
      // found) leaves the order unchanged.
      int idx = Array.IndexOf(currOrder, keyname);
      var newOrder = new List<string>();
      if (idx > 0) {
        for (int i = 0; i < currOrder.Length; i++) {
          if (i == idx - 1) {
            // put me in the front!
            newOrder.Add(keyname);
          } else if (i == idx) {
            // put the item that's in front now into my spot!
            newOrder.Add(currOrder[idx - 1]);
          } else newOrder.Add(currOrder[i]);
        }
        // the event handler will do the work of redisplaying the items
        this.caseFile.SetUserDataKeyOrderForType(this.entityType, newOrder);
      }
    }

    /// <summary>
    /// Moves the selected key one position down.</summary>
    private void btnDown_Click(object sender, System.EventArgs e) {
      if (this.lstUserData.SelectedItems.Count == 0) return;
      var keyname = this.lstUserData.SelectedItems[0].Text;
      var currOrder = this.caseFile.GetUserDataKeys(this.entityType);
      int idx = Array.IndexOf(currOrder, keyname);
      var newOrder = new List<string>();
      // For the order A, B, C with A selected, the result is B, A, C. The last key, or a key that
      // is not found, leaves the order unchanged.
      if (idx >= 0 && idx < currOrder.Length - 1) {
        for (int i = 0; i < currOrder.Length; i++) {
          if (i == idx) {
            // put me one position later!
            newOrder.Add(currOrder[idx + 1]);
          } else if (i == idx + 1) {
            // put ME in there!
            newOrder.Add(keyname);
          } else newOrder.Add(currOrder[i]);
        }

        // the event handler will do the work of redisplaying the items
        this.caseFile.SetUserDataKeyOrderForType(this.entityType, newOrder);
      }
    }
    #endregion

    #region Edit value item

    /// <summary>
    /// Starts editing the value of the item under the mouse.</summary>
    private void lstUserData_DoubleClick(object sender, System.EventArgs e) {
      if (this.IsReadOnly) return; // no editing allowed
      Tordaza.Windows.Forms.ClvSubItem item = this.lstUserData.GetItemUnderMouse();
      if (item != null && item.Item != null) {
        Tordaza.Windows.Forms.ClvSubItem civ = item.Item.SubItems[1]; // the value being edited
        this.BeginEdit(civ, false);
      }
    }

    private System.Windows.Forms.TextBox BeginEdit(Tordaza.Windows.Forms.ClvSubItem subItem, bool anyColumn) {
      if (subItem == null) return null;
      // Unless anyColumn is set, only the value column (index 1) can be edited. Other columns
      // return null without opening a box.
      if (!anyColumn && !(subItem.Item.SubItems.IndexOf(subItem) == 1)) return null;

      System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
      // Multiline together with AcceptsReturn and AcceptsTab makes Enter and Tab reach KeyPress as
      // characters instead of moving focus or pressing a default button. EditBox_KeyPress handles
      // them there.
      tb.AcceptsTab = true; tb.AcceptsReturn = true; tb.Multiline = true;
      tb.BorderStyle = System.Windows.Forms.BorderStyle.None;
      tb.Text = subItem.Text;
      tb.Tag = subItem;
      tb.KeyPress += this.EditBox_KeyPress;
      tb.LostFocus += this.EditBox_LostFocus;
      // isEditing must be true before the EditingEnabled refresh below, so that all buttons are
      // disabled while the box is open.
      this.isEditing = true;
      this.editBox = tb;
      subItem.ItemControl = tb; // this automatically adds the control to our ListView
      subItem.ControlResizeBehavior = Tordaza.Windows.Forms.ControlResizeBehavior.BothFit;
      subItem.ControlUseFullCell = false;
      subItem.ControlHorizontalMargin = 0;
      subItem.ControlVerticalMargin = 2;
      this.lstUserData.Update();
      tb.Select();
      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
      return tb;
    }

    /// <summary>
    /// Handles tab, escape and enter keys.</summary>
    private void EditBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
      System.Windows.Forms.TextBox tb = (System.Windows.Forms.TextBox)sender;
      switch (e.KeyChar) {
      // Tab and Enter commit the text. Escape closes the box without storing it, and
      // AfterEditCancelled then runs.
      case '\t': e.Handled = true; this.CommitEdit(tb); break;
      case (char)27: e.Handled = true; this.EndEdit(tb); this.AfterEditCancelled(tb); break;
      case '\r': e.Handled = true; this.CommitEdit(tb); break;
      }
    }

    private void EditBox_LostFocus(object sender, System.EventArgs e) {
      System.Windows.Forms.TextBox tb = (System.Windows.Forms.TextBox)sender;
      this.CommitEdit(tb);
    }

    private void CommitEdit(System.Windows.Forms.TextBox textBox) {
      if (this.IsReadOnly) return;
      Tordaza.Windows.Forms.ClvSubItem ci = (Tordaza.Windows.Forms.ClvSubItem)textBox.Tag;
      this.StoreEditValue(textBox);
      this.EndEdit(textBox);
    }

    /// <summary>
    /// Helper method to store data from TextBox into ClvItem.</summary>
    private void StoreEditValue(System.Windows.Forms.TextBox textBox) {
      Tordaza.Windows.Forms.ClvSubItem ci = (Tordaza.Windows.Forms.ClvSubItem)textBox.Tag;
      ci.Text = textBox.Text;

      int ndx = ci.Item.SubItems.IndexOf(ci);
      // Committing the key column is not marked as a change. Only the value column sets the edited
      // flag. Any other column throws.
      if (ndx == 0) {
        // don't save, this is the KEY name
      } else if (ndx == 1) {
        ci.Text = textBox.Text;
        ci.Item.Tag = true; // dirty this item
      } else throw new ApplicationException(StringTable.GetResourceString(354602));

      this.OnEditorChanged(); // notify listeners
    }

    /// <summary>
    /// Helper method that removes the key if the cancelled edit was on the
    /// key name column.</summary>
    private void AfterEditCancelled(System.Windows.Forms.TextBox textBox) {
      Tordaza.Windows.Forms.ClvSubItem ci = (Tordaza.Windows.Forms.ClvSubItem)textBox.Tag;
      if (ci.Item.SubItems.IndexOf(ci) == 0) {
        // Pressing Escape while the key name column is being edited asks whether to remove the
        // selected keys.
        this.lnkRemove_Click(this, System.EventArgs.Empty); // remove key on <Esc> with key name in focus
      }
    }

    /// <summary>
    /// If the editor is opened, its value is committed and it is closed.</summary>
    public void EndEdit() {
      if (this.isEditing) this.CommitEdit(this.editBox);
    }

    /// <summary>
    /// Helper to shut down the editbox.</summary>
    private void EndEdit(System.Windows.Forms.TextBox textBox) {
      // The handlers are detached before hiding and disposing the box. The focus change caused by
      // hiding it then cannot start a second commit.
      textBox.KeyPress -= this.EditBox_KeyPress;
      textBox.LostFocus -= this.EditBox_LostFocus;
      Tordaza.Windows.Forms.ClvSubItem ci = (Tordaza.Windows.Forms.ClvSubItem)textBox.Tag;
      ci.ItemControl = null;
      textBox.Hide();
      textBox.Dispose();
      this.isEditing = false;
      this.editBox = null;
      this.EditingEnabled = this.EditingEnabled; // allow some buttons to get rediscovered and disabled
    }
    #endregion

    /// <summary>
    /// Occurs when the user changes a value, so that the host dialog can be marked dirty.</summary>
    public event System.EventHandler EditorChanged;
    internal void OnEditorChanged(object sender, System.EventArgs e) { if (this.EditorChanged != null) this.EditorChanged(sender, e); }
    internal void OnEditorChanged() { OnEditorChanged(this, new System.EventArgs()); }

    #region Divine Intervention
    /// <summary>
    /// Displays a dialog that shows the details of the single represented entity.</summary>
    private void picDetails_Click(object sender, System.EventArgs e) {
      GuidDisplayForm f = new GuidDisplayForm();
      f.ShowEntity(this.entities[0]);
      f.ShowDialog(this);
    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.</summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserDataCollectionEditor));
      this.panelButtons = new System.Windows.Forms.Panel();
      this.picDetails = new System.Windows.Forms.PictureBox();
      this.lnkSettings = new System.Windows.Forms.LinkLabel();
      this.btnUp = new System.Windows.Forms.Button();
      this.btnDown = new System.Windows.Forms.Button();
      this.lnkRemove = new System.Windows.Forms.LinkLabel();
      this.lnkRename = new System.Windows.Forms.LinkLabel();
      this.lnkAdd = new System.Windows.Forms.LinkLabel();
      this.lstUserData = new Tordaza.Windows.Forms.ClvListView();
      this.colKey = new Tordaza.Windows.Forms.ClvColumnHeader();
      this.colValue = new Tordaza.Windows.Forms.ClvColumnHeader();
      this.colDefaultValue = new Tordaza.Windows.Forms.ClvColumnHeader();
      this.colDisplayName = new Tordaza.Windows.Forms.ClvColumnHeader();
      this.panelButtons.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picDetails)).BeginInit();
      this.SuspendLayout();
      //
      // panelButtons
      //
      this.panelButtons.Controls.Add(this.picDetails);
      this.panelButtons.Controls.Add(this.lnkSettings);
      this.panelButtons.Controls.Add(this.btnUp);
      this.panelButtons.Controls.Add(this.btnDown);
      this.panelButtons.Controls.Add(this.lnkRemove);
      this.panelButtons.Controls.Add(this.lnkRename);
      this.panelButtons.Controls.Add(this.lnkAdd);
      resources.ApplyResources(this.panelButtons, StringTable.GetResourceString(1495));
      this.panelButtons.Name = StringTable.GetResourceString(1495);
      //
      // picDetails
      //
      resources.ApplyResources(this.picDetails, StringTable.GetResourceString(354671));
      this.picDetails.Name = StringTable.GetResourceString(354671);
      this.picDetails.TabStop = false;
      this.picDetails.Tag = StringTable.GetResourceString(157267);
      this.picDetails.Click += new System.EventHandler(this.picDetails_Click);
      //
      // lnkSettings
      //
      resources.ApplyResources(this.lnkSettings, StringTable.GetResourceString(354686));
      this.lnkSettings.Name = StringTable.GetResourceString(354686);
      this.lnkSettings.TabStop = true;
      this.lnkSettings.Click += new System.EventHandler(this.lnkSettings_Click);
      //
      // btnUp
      //
      resources.ApplyResources(this.btnUp, StringTable.GetResourceString(354717));
      this.btnUp.Name = StringTable.GetResourceString(354717);
      this.btnUp.Tag = StringTable.GetResourceString(181239);
      this.btnUp.UseVisualStyleBackColor = true;
      this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
      //
      // btnDown
      //
      resources.ApplyResources(this.btnDown, StringTable.GetResourceString(354736));
      this.btnDown.Name = StringTable.GetResourceString(354736);
      this.btnDown.Tag = StringTable.GetResourceString(181142);
      this.btnDown.UseVisualStyleBackColor = true;
      this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
      //
      // lnkRemove
      //
      resources.ApplyResources(this.lnkRemove, StringTable.GetResourceString(323565));
      this.lnkRemove.Name = StringTable.GetResourceString(323565);
      this.lnkRemove.TabStop = true;
      this.lnkRemove.Click += new System.EventHandler(this.lnkRemove_Click);
      //
      // lnkRename
      //
      resources.ApplyResources(this.lnkRename, StringTable.GetResourceString(354759));
      this.lnkRename.Name = StringTable.GetResourceString(354759);
      this.lnkRename.TabStop = true;
      this.lnkRename.Click += new System.EventHandler(this.lnkRename_Click);
      //
      // lnkAdd
      //
      resources.ApplyResources(this.lnkAdd, StringTable.GetResourceString(317664));
      this.lnkAdd.Name = StringTable.GetResourceString(317664);
      this.lnkAdd.TabStop = true;
      this.lnkAdd.Click += new System.EventHandler(this.lnkAdd_Click);
      //
      // lstUserData
      //
      this.lstUserData.AllowMultiColumnSort = true;
      this.lstUserData.AllowMultiSelect = true;
      this.lstUserData.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] { this.colKey, this.colValue, this.colDefaultValue, this.colDisplayName });
      this.lstUserData.ColumnSortColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this.lstUserData, StringTable.GetResourceString(7380));
      this.lstUserData.HideSelection = false;
      this.lstUserData.Name = StringTable.GetResourceString(7380);
      this.lstUserData.NonReorderableColumnsFromLeft = 1;
      this.lstUserData.VerticalScrollBarValue = 0;
      this.lstUserData.SelectedItemsChanged += new System.EventHandler(this.lstUserData_SelectedItemsChanged);
      this.lstUserData.DoubleClick += new System.EventHandler(this.lstUserData_DoubleClick);
      //
      // colKey
      //
      this.colKey.BackColor = System.Drawing.SystemColors.Control;
      this.colKey.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
      this.colKey.MinimumWidth = 100;
      this.colKey.Tag = null;
      resources.ApplyResources(this.colKey, StringTable.GetResourceString(354784));
      this.colKey.Width = 150;
      //
      // colValue
      //
      this.colValue.BackColor = System.Drawing.SystemColors.Control;
      this.colValue.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
      this.colValue.DisplayIndex = 1;
      this.colValue.MinimumWidth = 180;
      this.colValue.Tag = null;
      resources.ApplyResources(this.colValue, StringTable.GetResourceString(354849));
      this.colValue.Width = 200;
      //
      // colDefaultValue
      //
      this.colDefaultValue.BackColor = System.Drawing.SystemColors.Control;
      this.colDefaultValue.DisplayIndex = 2;
      this.colDefaultValue.MinimumWidth = 50;
      this.colDefaultValue.Tag = null;
      resources.ApplyResources(this.colDefaultValue, StringTable.GetResourceString(354918));
      //
      // colDisplayName
      //
      this.colDisplayName.BackColor = System.Drawing.SystemColors.Control;
      this.colDisplayName.DisplayIndex = 3;
      this.colDisplayName.MinimumWidth = 50;
      this.colDisplayName.Tag = null;
      resources.ApplyResources(this.colDisplayName, StringTable.GetResourceString(354989));
      //
      // UserDataCollectionEditor
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.lstUserData);
      this.Controls.Add(this.panelButtons);
      this.Name = StringTable.GetResourceString(354401);
      resources.ApplyResources(this, StringTable.GetResourceString(1508));
      this.panelButtons.ResumeLayout(false);
      this.panelButtons.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picDetails)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
