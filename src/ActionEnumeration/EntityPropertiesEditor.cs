/*
 * Builds a panel of three stacked, captioned edit controls for notes, a date and a color/pattern
 * value, then maps each control to a caption in a ControlCaptionMap that BindingManager exposes.
 * The constructor must create the controls before InitRegistry adds them to the map, and only then
 * registers the editor with EditorRegistry. The editor keeps its own read-only flag and passes the
 * whole user control and its helper to ControlStateHelper whenever that flag is set.
 */
namespace ActionEnumeration
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;

  using System.Windows.Forms;
  using Tordaza.BowTieXP.Controls;
  using Tordaza.BowTieXP.Data;


  /// <summary>
  /// User control that contains controls for editing the notes, date
  /// and color of entities.
  /// </summary>
  sealed class EntityPropertiesEditor : UserControl, IEntityEditor
  {
    private EditorHelper entityEditorHelper;
    private TxtEdit notesEdit;
    private DateTimeOffsetEdit Date;
    private ColorAndPatternEdit CriteriaColorEditor;
    /// <summary>
    /// Holds the value last assigned to IsReadOnly. It starts false, and the getter returns it
    /// without reading the controls back.
    /// </summary>
    private bool editingFlag = false;
    private ControlCaptionMap controlTags = new ControlCaptionMap();
    private IContainer components = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    public EntityPropertiesEditor()
    {
      InitializeComponent();
      // This order is required: InitRegistry uses the control fields as map keys, and those fields
      // stay null until InitializeComponent has run.
      InitEditor();
    }


    /// <summary>
    /// Registers the edit controls and this editor.
    /// </summary>
    void InitEditor()
    {
      InitRegistry();
      EditorRegistry.Register(this);
    }


    /// <summary>
    /// Reloads the data shown in the editor.
    /// </summary>
    public void Reset()
    {
    }


    /// <summary>
    /// Gets or sets whether the editor is read-only; switches the read-only
    /// state of the edit controls.
    /// </summary>
    public bool IsReadOnly
    {
      get { return editingFlag; }
      set
      {
        editingFlag = value;
        // Both branches pass the whole user control rather than single fields, so
        // ControlStateHelper decides which child controls change.
        if (value)
          ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
        else
          ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
      }
    }


    /// <summary>
    /// This editor has no tab control.
    /// </summary>
    public TabControl Tabs
    {
      get { return null; }
    }


    /// <summary>
    /// Assign this before IsReadOnly changes. The setter passes the value to ControlStateHelper
    /// unchecked.
    /// </summary>
    public EditorHelper EntityEditorHelper
    {
      get { return entityEditorHelper; }
      set { entityEditorHelper = value; }
    }


    public ControlCaptionMap BindingManager
    {
      get { return controlTags; }
    }


    /// <summary>
    /// Initializes edit controls.
    /// </summary>
    void InitRegistry()
    {
      controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
      controlTags.Add(Date, StringTable.GetResourceString(154948));
      // The color editor gets a literal caption here, while notesEdit reuses the same resource id
      // as its visible Caption.
      controlTags.Add(CriteriaColorEditor, "");
    }


    /// <summary>
    /// Part of the editor contract; no values are loaded here.
    /// </summary>
    /// <param name="selected"></param>
    /// <param name="blist"></param>
    public void LoadEntities(List<Entity> selected, IBowTieList blist)
    {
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
    /// All three controls dock to the top. WinForms docks the last added control first, so
    /// notesEdit ends up at y=3. Date follows at 3+24=27, and the color editor at 27+24=51, which
    /// matches the Location values.
    /// </summary>
    private void InitializeComponent()
    {
      this.CriteriaColorEditor = new ColorAndPatternEdit();
      this.Date = new DateTimeOffsetEdit();
      this.notesEdit = new TxtEdit();
      this.SuspendLayout();
      // 
      // CriteriaColorEditor
      // 
      this.CriteriaColorEditor.Caption = StringTable.GetResourceString(337042);
      this.CriteriaColorEditor.CaptionAlign = ContentAlignment.MiddleLeft;
      this.CriteriaColorEditor.CaptionClickEnabled = false;
      this.CriteriaColorEditor.CaptionColor = SystemColors.ControlText;
      this.CriteriaColorEditor.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.CriteriaColorEditor.CaptionVisible = true;
      this.CriteriaColorEditor.CaptionWidth = 175;
      this.CriteriaColorEditor.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
      this.CriteriaColorEditor.Color = Color.Empty;
      this.CriteriaColorEditor.Dock = DockStyle.Top;
      this.CriteriaColorEditor.Location = new Point(3, 51);
      this.CriteriaColorEditor.MinimumSize = new Size(0, 60);
      this.CriteriaColorEditor.Name = StringTable.GetResourceString(337081);
      this.CriteriaColorEditor.Padding = new Padding(2);
      this.CriteriaColorEditor.PatternColor = Color.Empty;
      this.CriteriaColorEditor.ReadOnly = false;
      this.CriteriaColorEditor.Size = new Size(510, 60);
      this.CriteriaColorEditor.TabIndex = 16;
      this.CriteriaColorEditor.TextColor = Color.Empty;
      this.CriteriaColorEditor.Touched = false;
      this.CriteriaColorEditor.Value = null;
      // 
      // Date
      // 
      this.Date.Caption = StringTable.GetResourceString(336630);
      this.Date.CaptionAlign = ContentAlignment.MiddleLeft;
      this.Date.CaptionClickEnabled = false;
      this.Date.CaptionColor = SystemColors.ControlText;
      this.Date.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.Date.CaptionVisible = true;
      this.Date.CaptionWidth = 175;
      this.Date.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
      this.Date.Dock = DockStyle.Top;
      this.Date.DtpMaxWidth = 0;
      this.Date.Format = "";
      this.Date.Location = new Point(3, 27);
      this.Date.MinimumSize = new Size(0, 24);
      this.Date.Name = StringTable.GetResourceString(337122);
      this.Date.Padding = new Padding(2);
      this.Date.ReadOnly = false;
      this.Date.Size = new Size(510, 24);
      this.Date.TabIndex = 15;
      this.Date.TimeZoneId = "";
      this.Date.Touched = false;
      this.Date.Value = null;
      // 
      // notesEdit
      // 
      this.notesEdit.Caption = StringTable.GetResourceString(14444);
      this.notesEdit.CaptionAlign = ContentAlignment.MiddleLeft;
      this.notesEdit.CaptionClickEnabled = false;
      this.notesEdit.CaptionColor = SystemColors.ControlText;
      this.notesEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.notesEdit.CaptionVisible = true;
      this.notesEdit.CaptionWidth = 175;
      this.notesEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
      this.notesEdit.Dock = DockStyle.Top;
      this.notesEdit.Location = new Point(3, 3);
      this.notesEdit.MultiLine = false;
      this.notesEdit.Name = StringTable.GetResourceString(321711);
      this.notesEdit.Padding = new Padding(2);
      this.notesEdit.ReadOnly = false;
      this.notesEdit.Size = new Size(510, 24);
      this.notesEdit.TabIndex = 14;
      this.notesEdit.Touched = false;
      this.notesEdit.Value = null;
      // 
      // EntityPropertiesEditor
      // 
      this.AutoScroll = true;
      this.AutoScrollMinSize = new Size(500, 130);
      this.Controls.Add(this.CriteriaColorEditor);
      this.Controls.Add(this.Date);
      this.Controls.Add(this.notesEdit);
      this.Name = StringTable.GetResourceString(337137);
      this.Padding = new Padding(3);
      this.Size = new Size(516, 133);
      this.ResumeLayout(false);
    }
  }
}
