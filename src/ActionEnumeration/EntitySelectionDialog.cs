/*
 * Shows a modal picker over case-file entities and remembers what the user last accepted. Each
 * constructor builds a cache key from the entity type, wires the selector's events, loads the
 * selector, then restores the previous selection from the shared EntityCache before enabling OK.
 * Accepting, by the OK button or by the selector's EntityChosen event, writes the current
 * selection back under the same key. The key must therefore be built before RestoreSelection and
 * stay unchanged until StoreSelection. Callers read the result through SelectedEntity, Entities or
 * GetEntities.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class EntitySelectionDialog : Form
  {
    /// <summary>
    /// Win32 style bit for a sizing border, OR-ed into the window style in CreateParams.
    /// </summary>
    private const int WS_THICKFRAME = 0x40000;
    /// <summary>
    /// Win32 extended style bit for a dialog modal frame, OR-ed into ExStyle in CreateParams.
    /// </summary>
    private const int WS_EX_DLGMODALFRAME = 0x1;

    /// <summary>
    /// Key into EntityCache for this dialog's last accepted selection: the selector's type name,
    /// followed by a resource separator and the entity type name when a type is known.
    /// </summary>
    private string cacheKey;

    private System.Windows.Forms.Label descriptionLabel;
    private EntitySelectorControl entitySelector;
    private System.Windows.Forms.Panel buttonPanel;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Takes an explicit entity list; the cache key comes from the runtime type of the first
    /// entity, so a null or empty list gets the bare selector-name key.
    /// </summary>
    public EntitySelectionDialog(BowTieCaseFile caseFile, string caption, string description, Type entityType, IList<Entity> entities , bool includeNullValue , bool allowMultiSelect)
    {
      Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

      InitializeComponent();
      BuildCacheKey(entities);
      HookEvents();
      Setup(caseFile, caption, description, entityType, entities, includeNullValue, allowMultiSelect);
      RestoreSelection();
      // OK starts enabled only when the restored selection is non-empty; SelectionChanged keeps it
      // in sync afterwards.
      okButton.Enabled = entitySelector.HasSelection;
      if (okButton.Enabled)
        okButton.Focus();
      LayoutButtons();
    }
    /// <summary>
    /// Lets the selector find entities of entityType itself; this overload applies no DPI patch
    /// before InitializeComponent.
    /// </summary>
    public EntitySelectionDialog(BowTieCaseFile caseFile, string caption, string description, Type entityType, bool includeNullValue, bool allowMultiSelect)
    {
      InitializeComponent();
      BuildCacheKey(entityType);
      HookEvents();
      Setup(caseFile, caption, description, entityType, includeNullValue, allowMultiSelect);
      RestoreSelection();
      okButton.Enabled = entitySelector.HasSelection;
      if (okButton.Enabled)
        okButton.Focus();
      LayoutButtons();
    }

    private void HookEvents()
    {
      entitySelector.SelectionChanged += entitySelector_SelectionChanged;
      entitySelector.EntityChosen += entitySelector_EntityChosen;
    }

    /// <summary>
    /// Kept from Setup so RestoreSelection can fall back to the null item when nothing is cached.
    /// </summary>
    private bool includeNullValueItem = false;

    private void Setup(BowTieCaseFile caseFile, string caption, string description, Type entityType, IList<Entity> entities, bool includeNullValue, bool allowMultiSelect)
    {
      includeNullValueItem = includeNullValue;
      entitySelector.Load(caseFile, entityType, entities, includeNullValue, allowMultiSelect);
      this.Text = caption;
      descriptionLabel.Text = description;
    }
    private void Setup(BowTieCaseFile caseFile, string caption, string description, Type entityType, bool includeNullValue, bool allowMultiSelect)
    {
      includeNullValueItem = includeNullValue;
      entitySelector.Load(caseFile, entityType, includeNullValue, allowMultiSelect);
      this.Text = caption;
      descriptionLabel.Text = description;
    }

    private void BuildCacheKey(IList<Entity> entities)
    {
      cacheKey = entitySelector.GetType().Name;
      if (entities != null && entities.Count > 0)
        BuildCacheKey(entities[0].GetType());
    }
    private void BuildCacheKey(Type entityType)
    {
      cacheKey = entitySelector.GetType().Name;
      if (entityType != null)
        cacheKey = cacheKey + StringTable.GetResourceString(54965) + entityType.Name;
    }

    private void RestoreSelection()
    {
      // An empty result falls through to the null-item fallback, or leaves the selector as Load
      // set it.
      Entity[] cachedEntities = EntityCache.Instance.GetEntities(cacheKey);
      if (cachedEntities.Length > 0)
      {
        // Clears whatever the selector picked on load so only the cached entities end up selected.
        entitySelector.ClearSelection();
        List<Entity> selectedEntityList = new List<Entity>();
        foreach (var entity in cachedEntities) selectedEntityList.Add(entity);

        entitySelector.SelectEntities(selectedEntityList);
      }
      else if (includeNullValueItem)
      {
        entitySelector.SelectNullValueItem();
      }
    }
    /// <summary>
    /// Old entries under the key are removed first, so accepting with nothing selected leaves
    /// nothing cached for this key.
    /// </summary>
    private void StoreSelection()
    {
      EntityCache.Instance.RemoveEntities(cacheKey);
      if (entitySelector.HasSelection)
      {
        foreach (var entity in entitySelector.GetSelectedEntities())
          EntityCache.Instance.AddEntity(cacheKey, entity);
      }
    }

    /// <summary>
    /// Adds the sizing-border and modal-frame bits on top of the styles the base Form computes,
    /// keeping every base bit.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams parameters = base.CreateParams;
        parameters.Style |= WS_THICKFRAME;
        parameters.ExStyle |= WS_EX_DLGMODALFRAME;
        return parameters;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Settings are keyed by the same resource string that OnClosed saves under and
      // InitializeComponent assigns to Name.
      Config.Inst.LoadSettings(this, StringTable.GetResourceString(479969));
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      entitySelector.SaveViewStateIfBound();
      Config.Inst.SaveSettings(this, StringTable.GetResourceString(479969));
    }

    public Entity SelectedEntity
    {
      get
      {
        // First selected entity, or null when nothing is selected.
        return System.Linq.Enumerable.FirstOrDefault<Entity>(entitySelector.GetSelectedEntities());
      }
    }

    public EntityList<Entity> Entities
    {
      get
      {
        EntityList<Entity> result = new EntityList<Entity>();

        var selectedEntities = entitySelector.GetSelectedEntities();
        foreach (Entity entity in selectedEntities)
          result.Add(entity);
        return result;
      }
    }

    /// <summary>
    /// Casts each selected entity to T, so a selected entity that is not a T throws
    /// InvalidCastException.
    /// </summary>
    public List<T> GetEntities<T>() where T : Entity
    {
      List<T> result = new List<T>();

      var selectedEntities = entitySelector.GetSelectedEntities();
      foreach (Entity entity in selectedEntities)
        result.Add((T)entity);
      return result;
    }

    private void entitySelector_SelectionChanged(object sender, EventArgs e)
    {
      okButton.Enabled = entitySelector.HasSelection;
    }

    /// <summary>
    /// A choose gesture in the selector accepts and closes the dialog at once when something is
    /// selected, without pressing OK.
    /// </summary>
    private void entitySelector_EntityChosen(object sender, EventArgs e)
    {
      okButton.Enabled = entitySelector.HasSelection;
      if (okButton.Enabled)
        AcceptSelection(this, new EventArgs());
    }

    /// <summary>
    /// Shared by the OK button's Click and EntityChosen; storing before setting DialogResult
    /// updates the cache before the modal dialog closes.
    /// </summary>
    private void AcceptSelection(object sender, EventArgs e)
    {
      StoreSelection();
      DialogResult = DialogResult.OK;
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
    }

    private void EntitySelectionDialog_ResizeEnd(object sender, EventArgs e)
    {
      this.LayoutButtons();
    }
    private void LayoutButtons()
    {
    }

    private void EntitySelectionDialog_Activated(object sender, EventArgs e)
    {
      LayoutButtons();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// OK and Cancel carry DialogResult values and are also AcceptButton and CancelButton, so Enter
    /// runs AcceptSelection through OK's Click and Escape cancels without storing anything.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntitySelectionDialog));
      this.descriptionLabel = new System.Windows.Forms.Label();
      this.buttonPanel = new System.Windows.Forms.Panel();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.entitySelector = new EntitySelectorControl();
      this.buttonPanel.SuspendLayout();
      this.SuspendLayout();

      resources.ApplyResources(this.descriptionLabel, StringTable.GetResourceString(4149));
      this.descriptionLabel.Name = StringTable.GetResourceString(4149);

      resources.ApplyResources(this.buttonPanel, StringTable.GetResourceString(1495));
      this.buttonPanel.Controls.Add(this.cancelButton);
      this.buttonPanel.Controls.Add(this.okButton);
      this.buttonPanel.Name = StringTable.GetResourceString(1495);

      resources.ApplyResources(this.cancelButton, StringTable.GetResourceString(4130));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = StringTable.GetResourceString(4130);

      resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Click += new System.EventHandler(this.AcceptSelection);
      this.okButton.Name = StringTable.GetResourceString(3945);

      resources.ApplyResources(this.entitySelector, StringTable.GetResourceString(480002));
      this.entitySelector.Name = StringTable.GetResourceString(480002);

      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, StringTable.GetResourceString(1508));
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.buttonPanel);
      this.Controls.Add(this.entitySelector);
      this.Controls.Add(this.descriptionLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = StringTable.GetResourceString(479969);
      this.ShowInTaskbar = false;
      this.Activated += new System.EventHandler(this.EntitySelectionDialog_Activated);
      this.ResizeEnd += new System.EventHandler(this.EntitySelectionDialog_ResizeEnd);
      this.buttonPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
