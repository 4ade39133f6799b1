/*
 * Shows description, notes and color/pattern edit controls on a single tab page inside a
 * TabControl that fills the user control, and exposes that TabControl through Tabs. As in the
 * other editor, the constructor creates the controls and fills the ControlCaptionMap with them
 * before it registers the editor with EditorRegistry. Setting IsReadOnly stores the flag, then
 * passes the user control and its EditorHelper to ControlStateHelper to set or clear the read-only
 * state.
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
  /// User Control with a tab page for displaying and editing entity properties.
  /// </summary>
  sealed class EntityTabbedEditor : UserControl, IEntityEditor
  {
    private EditorHelper entityEditorHelper;
    private TabPage generalTabPage;
    private TabControl tabControl;
    private TxtEdit notesEdit;
    private TxtEdit Description;
    private ColorAndPatternEdit CriteriaColorEditor;
    /// <summary>
    /// Holds the value last given to IsReadOnly; it is false until a caller sets it.
    /// </summary>
    private bool editingFlag = false;
    private ControlCaptionMap controlTags = new ControlCaptionMap();
    private IContainer components = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    public EntityTabbedEditor()
    {
      InitializeComponent();
      // InitEditor must run after InitializeComponent, because InitRegistry adds the control
      // fields to the map and those fields are null before then.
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
    /// Gets or sets whether the editor is read-only; switches the read-only
    /// state of the edit controls.
    /// </summary>
    public bool IsReadOnly
    {
      get { return editingFlag; }
      set
      {
        editingFlag = value;
        if (value)
          ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
        else
          ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
      }
    }

    /// <summary>
    /// Reloads the data shown in the editor.
    /// </summary>
    public void Reset()
    {
    }

    public TabControl Tabs
    {
      // Returns the TabControl built in InitializeComponent. Callers can reach the general tab
      // page through it, unlike the untabbed editor, whose Tabs returns null.
      get { return tabControl; }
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
    /// Initializes and registers edit controls for event handling.
    /// </summary>
    void InitRegistry()
    {
      // Each entry pairs a control with the same resource id used for its visible Caption. The
      // color editor is the exception and gets a literal caption instead.
      controlTags.Add(Description, StringTable.GetResourceString(93651));
      controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
      controlTags.Add(CriteriaColorEditor, "");
    }

    /// <summary>
    /// Part of the editor contract; no values are loaded here.
    /// </summary>
    /// <param name="selected">List of selected Entities.</param>
    /// <param name="blist">The current IBowTieList.</param>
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
    /// Description is added to the tab page last, so it docks first at y=3, with notesEdit at 27
    /// and the color editor at 51. The tab page sits at (4,22), which leaves room for the tab
    /// header inside the 500x156 control.
    /// </summary>
    private void InitializeComponent()
    {
      this.generalTabPage = new TabPage();
      this.CriteriaColorEditor = new ColorAndPatternEdit();
      this.notesEdit = new TxtEdit();
      this.Description = new TxtEdit();
      this.tabControl = new TabControl();
      this.generalTabPage.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // generalTabPage
      // 
      this.generalTabPage.Controls.Add(this.CriteriaColorEditor);
      this.generalTabPage.Controls.Add(this.notesEdit);
      this.generalTabPage.Controls.Add(this.Description);
      this.generalTabPage.Location = new Point(4, 22);
      this.generalTabPage.Name = StringTable.GetResourceString(329404);
      this.generalTabPage.Padding = new Padding(3);
      this.generalTabPage.Size = new Size(492, 130);
      this.generalTabPage.TabIndex = 0;
      this.generalTabPage.Text = StringTable.GetResourceString(320176);
      this.generalTabPage.UseVisualStyleBackColor = true;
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
      this.CriteriaColorEditor.DisplayOnly = false;
      this.CriteriaColorEditor.Dock = DockStyle.Top;
      this.CriteriaColorEditor.Location = new Point(3, 51);
      this.CriteriaColorEditor.MinimumSize = new Size(0, 60);
      this.CriteriaColorEditor.Name = StringTable.GetResourceString(337081);
      this.CriteriaColorEditor.Padding = new Padding(2);
      this.CriteriaColorEditor.PatternColor = Color.Empty;
      this.CriteriaColorEditor.ReadOnly = false;
      this.CriteriaColorEditor.Size = new Size(486, 60);
      this.CriteriaColorEditor.TabIndex = 2;
      this.CriteriaColorEditor.TextColor = Color.Empty;
      this.CriteriaColorEditor.Touched = false;
      this.CriteriaColorEditor.Value = null;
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
      this.notesEdit.DisplayOnly = false;
      this.notesEdit.Dock = DockStyle.Top;
      this.notesEdit.Location = new Point(3, 27);
      this.notesEdit.MinimumSize = new Size(0, 24);
      this.notesEdit.MultiLine = false;
      this.notesEdit.Name = StringTable.GetResourceString(320077);
      this.notesEdit.Padding = new Padding(2);
      this.notesEdit.ReadOnly = false;
      this.notesEdit.Size = new Size(486, 24);
      this.notesEdit.TabIndex = 1;
      this.notesEdit.Touched = false;
      this.notesEdit.Value = null;
      // 
      // Description
      // 
      this.Description.Caption = StringTable.GetResourceString(93651);
      this.Description.CaptionAlign = ContentAlignment.MiddleLeft;
      this.Description.CaptionClickEnabled = false;
      this.Description.CaptionColor = SystemColors.ControlText;
      this.Description.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.Description.CaptionVisible = true;
      this.Description.CaptionWidth = 175;
      this.Description.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
      this.Description.DisplayOnly = false;
      this.Description.Dock = DockStyle.Top;
      this.Description.Location = new Point(3, 3);
      this.Description.MinimumSize = new Size(0, 24);
      this.Description.MultiLine = false;
      this.Description.Name = StringTable.GetResourceString(320043);
      this.Description.Padding = new Padding(2);
      this.Description.ReadOnly = false;
      this.Description.Size = new Size(486, 24);
      this.Description.TabIndex = 0;
      this.Description.Touched = false;
      this.Description.Value = null;
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.generalTabPage);
      this.tabControl.Dock = DockStyle.Fill;
      this.tabControl.Location = new Point(0, 0);
      this.tabControl.Name = StringTable.GetResourceString(88140);
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new Size(500, 156);
      this.tabControl.TabIndex = 0;
      // 
      // EntityTabbedEditor
      // 
      this.AutoScroll = true;
      this.AutoScrollMinSize = new Size(480, 136);
      this.Controls.Add(this.tabControl);
      this.Name = StringTable.GetResourceString(337178);
      this.Size = new Size(500, 156);
      this.generalTabPage.ResumeLayout(false);
      this.tabControl.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
