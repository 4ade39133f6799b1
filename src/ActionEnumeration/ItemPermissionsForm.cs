/*
 * Shows a dialog that edits server permissions for one case-file entity, with one tab for groups
 * and one for users. The constructor checks that the entity belongs to the open, server-connected
 * file and maps its runtime type to a permission item type. LoadPermissions must be called next:
 * it filters the session's cached permissions down to this item, or fetches defaults, then fills
 * only the visible tab. Other tabs fill on first selection. On OK, changed entries are merged into
 * the cached list, written back to the session, and recorded as an edit command holding the file's
 * customized permission text before and after.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BowTieDb;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
  public sealed class ItemPermissionsForm : Form
  {
    /// <summary>
    /// Overwritten by the entity-type mapping in the permission constructor.
    /// </summary>
    DbPermission.ItemTypes itemType = DbPermission.ItemTypes.BowTieGroup;

    /// <summary>
    /// The session's whole cached list; SavePermissions merges into it and assigns it back.
    /// </summary>
    List<DbPermission> allPermissions = null;
    /// <summary>
    /// Entries for this item only, handed to both tab controls.
    /// </summary>
    List<DbPermission> itemPermissions = null;

    /// <summary>
    /// True when itemPermissions came from the server defaults rather than the cache;
    /// SavePermissions then appends without searching for entries to replace.
    /// </summary>
    bool usingDefaultPermissions = false;
    /// <summary>
    /// Set before the first load so each control is loaded at most once per form.
    /// </summary>
    bool usersLoaded = false;
    bool groupsLoaded = false;


    #region BowTieXP5 Form Stuff
    private Entity entity;
    private BowTieCaseFile caseFile;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Leaves entity null, so LoadPermissions returns without loading anything.
    /// </summary>
    public ItemPermissionsForm()
    {
      DpiTools.PatchDpi(this);
      InitializeComponent();
    }
    #endregion

    System.Windows.Forms.TabControl tabControl;
    System.Windows.Forms.TabPage groupsTabPage;
    System.Windows.Forms.TabPage usersTabPage;
    System.Windows.Forms.Panel buttonPanel;
    System.Windows.Forms.Button cancelButton;
    System.Windows.Forms.Button okButton;

    PermissionsEditControl groupPermissionsControl;
    PermissionsEditControl userPermissionsControl;

    public ItemPermissionsForm(Entity permissionEntity)
    {
      InitializeComponent();  // Don't move this line. Want the base intialization to happen first
      // Stays disabled until either tab control raises PermissionsChanged.
      okButton.Enabled = false;
      groupPermissionsControl.PermissionsChanged += new EventHandler(PermissionsControl_PermissionsChanged);
      userPermissionsControl.PermissionsChanged += new EventHandler(PermissionsControl_PermissionsChanged);
      entity = permissionEntity;
      caseFile = permissionEntity.OwningBowTieCaseFile;

      // All three checks run before the type mapping, so an unsupported entity in a wrong file
      // reports the file problem first.
      if (caseFile != Tordaza.BowTieXP.Config.Inst.CurrentFile)
        throw new InvalidOperationException("The entity got selected from a BowTie which is not the current open BowTieXP file.");
      if (string.IsNullOrEmpty(caseFile.Server))
        throw new InvalidOperationException("BowTieXP file needs to have a server address defined.");
      if (CurrentSession.EntityUrls.ConnectionToServer == null)
        throw new InvalidOperationException("Currently not connected to any server");

      // The first matching type test wins, so order matters if one of these types derives from
      // another.
      if (permissionEntity is Audit)
        itemType = DbPermission.ItemTypes.Audit;
      else if (permissionEntity is BowTieGroup)
        itemType = DbPermission.ItemTypes.BowTieGroup;
      else if (permissionEntity is Incident)
        itemType = DbPermission.ItemTypes.Incident;
      else if (permissionEntity is WikiGroup)
        itemType = DbPermission.ItemTypes.WikiGroup;
      else if (permissionEntity is ComplianceFramework)
        itemType = DbPermission.ItemTypes.ComplianceFramework;
      else if (permissionEntity is DocumentLinkGroup)
        itemType = DbPermission.ItemTypes.DocumentLinkGroup;
      else if (permissionEntity is Tordaza.BowTieXP.Data.ManagementSystem)
        itemType = DbPermission.ItemTypes.ManagementSystem;
      else
        throw new ArgumentException("The specified entity is not supported for SetPermissions");
    }

    void PermissionsControl_PermissionsChanged(object sender, EventArgs e) { okButton.Enabled = true; }

    /// <summary>
    /// Needs to be called just after this form is constructed (instead of it being called by default when form is shown)
    /// </summary>
    public void LoadPermissions()
    {
      if (entity == null) return;
      allPermissions = CurrentSession.EntityUrls.CachedPermissions;
      itemPermissions = allPermissions.Where(permission => permission.ItemType == itemType && permission.ItemId == entity.Guid).ToList();

      // Example: no cached entries match this item and the session reports a set permission on it,
      // so defaults are fetched for this item instead.
      if (itemPermissions == null || (itemPermissions.Count == 0 && CurrentSession.EntityUrls.HasSetPermissionOnEntity(itemType, entity.Guid)))
      {
        usingDefaultPermissions = true;
        itemPermissions = BowTieServerCaseFileExchange.Inst.GetItemDefaultPermissions(this, itemType, entity.Guid);
      }
      // Only the selected tab is filled now; with SelectedIndex 0 that is the groups tab.
      LoadSelectedTab();
    }

    void TabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      LoadSelectedTab();
    }

    void LoadSelectedTab()
    {
      TabPage selectedTab = tabControl.SelectedTab;
      if (selectedTab == usersTabPage)
      {
        if (!usersLoaded)
        {
          usersLoaded = true;
          userPermissionsControl.LoadPermissions(itemPermissions, DbPermission.OwnerTypes.User, itemType, entity.Guid);
        }
      }
      if (selectedTab == groupsTabPage)
      {
        if (!groupsLoaded)
        {
          groupsLoaded = true;
          groupPermissionsControl.LoadPermissions(itemPermissions, DbPermission.OwnerTypes.Group, itemType, entity.Guid);
        }
      }
    }

    void OkButton_Click(object sender, EventArgs e)
    {
      SavePermissions();
      DialogResult = DialogResult.OK;
    }

    void SavePermissions()
    {
      List<DbPermission> changedPermissions = new List<DbPermission>();
      changedPermissions.AddRange(userPermissionsControl.GetChangedPermissions());
      changedPermissions.AddRange(groupPermissionsControl.GetChangedPermissions());
      if (changedPermissions.Count > 0)
      {
        // Defaults were in use, so the cache holds no entries for this item to replace.
        if (usingDefaultPermissions)
        {
          allPermissions.AddRange(changedPermissions);
        }
        else
        {
          foreach (DbPermission permission in changedPermissions)
          {
            // Entries are keyed by item id, item type, owner type and owner; a changed entry
            // replaces any match. Example: a user's edited entry for this item removes that user's
            // old entry, leaving one.
            DbPermission existingPermission = allPermissions.FirstOrDefault(existing => existing.ItemId == permission.ItemId && existing.ItemType == permission.ItemType && existing.OwnerType == permission.OwnerType && existing.Owner == permission.Owner);
            if (existingPermission != null)
              allPermissions.Remove(existingPermission);
            allPermissions.Add(permission);
          }
        }
        // The file's text is read on both sides of the assignment so the command gets the before
        // and after values.
        string oldPermissions = Tordaza.BowTieXP.Config.Inst.CurrentFile.CustomizedServerPermissions;
        CurrentSession.EntityUrls.CachedPermissions = allPermissions;
        string newPermissions = Tordaza.BowTieXP.Config.Inst.CurrentFile.CustomizedServerPermissions;
        Tordaza.BowTieXP.CommandManager.Inst.AddCommand(new Tordaza.BowTieXP.EditBowtieServerPermissionsCommand(Tordaza.BowTieXP.Config.Inst.CurrentFile, oldPermissions, newPermissions));
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Builds the groups and users tabs, each holding a PermissionsEditControl, plus OK and Cancel
    /// in a panel. OK is the accept button, Cancel the cancel button, and a tab change triggers
    /// lazy loading.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ItemPermissionsForm));
      this.tabControl = new System.Windows.Forms.TabControl();
      this.groupsTabPage = new System.Windows.Forms.TabPage();
      this.groupPermissionsControl = new PermissionsEditControl();
      this.usersTabPage = new System.Windows.Forms.TabPage();
      this.userPermissionsControl = new PermissionsEditControl();
      this.buttonPanel = new System.Windows.Forms.Panel();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.tabControl.SuspendLayout();
      this.groupsTabPage.SuspendLayout();
      this.usersTabPage.SuspendLayout();
      this.buttonPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      resources.ApplyResources(this.tabControl, StringTable.GetResourceString(88140));
      this.tabControl.Controls.Add(this.groupsTabPage);
      this.tabControl.Controls.Add(this.usersTabPage);
      this.tabControl.Name = StringTable.GetResourceString(88140);
      this.tabControl.SelectedIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(TabControl_SelectedIndexChanged);
      // 
      // groupsTabPage
      // 
      this.groupsTabPage.Controls.Add(this.groupPermissionsControl);
      resources.ApplyResources(this.groupsTabPage, StringTable.GetResourceString(161488));
      this.groupsTabPage.Name = StringTable.GetResourceString(161488);
      this.groupsTabPage.UseVisualStyleBackColor = true;
      // 
      // groupPermissionsControl
      // 
      resources.ApplyResources(this.groupPermissionsControl, StringTable.GetResourceString(161505));
      this.groupPermissionsControl.Name = StringTable.GetResourceString(161505);
      // 
      // usersTabPage
      // 
      this.usersTabPage.Controls.Add(this.userPermissionsControl);
      resources.ApplyResources(this.usersTabPage, StringTable.GetResourceString(161560));
      this.usersTabPage.Name = StringTable.GetResourceString(161560);
      this.usersTabPage.UseVisualStyleBackColor = true;
      // 
      // userPermissionsControl
      // 
      resources.ApplyResources(this.userPermissionsControl, StringTable.GetResourceString(161575));
      this.userPermissionsControl.Name = StringTable.GetResourceString(161575);
      // 
      // buttonPanel
      // 
      this.buttonPanel.Controls.Add(this.cancelButton);
      this.buttonPanel.Controls.Add(this.okButton);
      resources.ApplyResources(this.buttonPanel, StringTable.GetResourceString(160657));
      this.buttonPanel.Name = StringTable.GetResourceString(160657);
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, StringTable.GetResourceString(3913));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = StringTable.GetResourceString(3913);
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, StringTable.GetResourceString(148468));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = StringTable.GetResourceString(148468);
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(OkButton_Click);
      // 
      // ItemPermissionsForm
      // 
      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, StringTable.GetResourceString(1508));
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.buttonPanel);
      this.Controls.Add(this.tabControl);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = StringTable.GetResourceString(161628);
      this.tabControl.ResumeLayout(false);
      this.groupsTabPage.ResumeLayout(false);
      this.usersTabPage.ResumeLayout(false);
      this.buttonPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
