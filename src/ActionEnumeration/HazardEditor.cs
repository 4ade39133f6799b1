/*
 * A tabbed WinForms editor that lays out caption-labelled input fields and takes part in the
 * host's entity-editor framework through IEntityEditor. The constructor builds the controls, maps
 * each one to a caption key, fills the damage list's options, and then registers the editor.
 * Loading entities only sets the tab captions from the case file's terms. The Subscribed flag
 * switches every control between read-only and editable through the shared helper.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;


namespace ActionEnumeration
{
   internal sealed class HazardEditor : UserControl, IEntityEditor
   {
      private EditorHelper entityEditorHelper;
      private TabControl _TabControl;
      private TabPage _TabPageGeneral;
      private TabPage _TabPageNotes;
      private TxtEdit _ID;
      private TxtEdit _Description;
      private TxtEdit _Effects;
      private TxtEdit _HazardType;
      private ListEdit _HazardDamageVirtual;
      private DropDownEdit _BusinessExecuted;
      private TxtEdit _BusinessReported;
      private TxtEdit _BusinessConsistency;
      private TxtEdit _NotesGeneral;
      /// <summary>
      /// Backing value for Subscribed; it changes only through that setter.
      /// </summary>
      private bool editingFlag = false;
      private ControlCaptionMap controlTags = new ControlCaptionMap();
      private IContainer components = null;


      public HazardEditor()
      {
         // InitializeComponent must run first, because CreateVisibility reads the field controls
         // and would find them null before it.
         InitializeComponent();

         InitializeEditor();
      }

      private void InitializeEditor()
      {
         CreateVisibility();
         EditorRegistry.Register(this);
      }

      /// <summary>
      /// Focus goes to the Effects field only when the config flag is set. Otherwise focus is left
      /// to the default tab order.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         if (Config.Inst.DoNotCodeFocusIfNotMandatory)
            _Effects.Select();
      }

      /// <summary>
      /// The string keys are the names other editor code sees through Bindings. The map is complete
      /// before the constructor registers the editor.
      /// </summary>
      private void CreateVisibility()
      {
         controlTags.Add(_Description, "Description");
         controlTags.Add(_Effects, "Effects");
         controlTags.Add(_HazardType, "HazardType");
         controlTags.Add(_BusinessReported, "BusinessReported");
         controlTags.Add(_BusinessConsistency, "BusinessConsistency");
         controlTags.Add(_ID, "ID");
         controlTags.Add(_NotesGeneral, "Notes");
         controlTags.Add(_BusinessExecuted, "BusinessExecuted");
         controlTags.Add(_HazardDamageVirtual, "HazardDamageVirtual");

         // The options are built from the file's terms at fill time, so their labels follow the
         // loaded case file. They appear in the order Failed, Missing, Unreliable, Inadequate,
         // Effective.
         _HazardDamageVirtual.CustomFillAction = delegate (BowTieCaseFile file, ListEdit hazardDamage) {
            List<ValueTuple<object, string>> items = new List<ValueTuple<object, string>>()
            {
               new ValueTuple<object, string>(IncidentControl.Appearances.Failed, file.ToTerm("HazardEditor_HazardDamage_Failed")),
               new ValueTuple<object, string>(IncidentControl.Appearances.Missing, file.ToTerm("HazardEditor_HazardDamage_Missing")),
               new ValueTuple<object, string>(IncidentControl.Appearances.Unreliable, file.ToTerm("HazardEditor_HazardDamage_Unreliable")),
               new ValueTuple<object, string>(IncidentControl.Appearances.Inadequate, file.ToTerm("HazardEditor_HazardDamage_Inadequate")),
               new ValueTuple<object, string>(IncidentControl.Appearances.Effective, file.ToTerm("HazardEditor_HazardDamage_Effective"))
            };

            hazardDamage.Fill(items, false);
         };
      }


      /// <summary>
      /// Setting true stores the flag and makes the controls read-only. Setting false clears both.
      /// </summary>
      public bool Subscribed
      {
         get { return editingFlag; }
         set
         {
            if (value)
            {
               editingFlag = true;
               ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
            }
            else
            {
               editingFlag = false;
               ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
            }
         }
      }

      public void NotifyChanged()
      {
      }

      public TabControl EditorTabs
      {
         get { return _TabControl; }
      }

      public EditorHelper EntityEditorHelper
      {
         get { return entityEditorHelper; }
         set { entityEditorHelper = value; }
      }

      public ControlCaptionMap Bindings
      {
         get { return this.controlTags; }
      }

      /// <summary>
      /// If the file is null, the designer captions "Note" and "General" stay. The second page's
      /// caption comes from UiText rather than the file.
      /// </summary>
      private void InitializeProperties(BowTieCaseFile file)
      {
         if (file == null)
            return;

         _TabPageGeneral.Text = file.ToTerm("HazardEditor_tabPageGeneral");
         _TabPageNotes.Text = UiText.HazardEditor_tabPageGeneralText;
      }

      /// <summary>
      /// Both arguments are ignored. EntityEditorHelper must be assigned first, or reading its File
      /// throws NullReferenceException.
      /// </summary>
      public void LoadEntities(List<Entity> entityList, IBowTieList bowTieList)
      {
         InitializeProperties(EntityEditorHelper.File);
      }

      #region In-Place Designer Support Code

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Top-docked controls stack from the last one added. Description sits at y=3, and each next
      /// field starts where the previous ends: 3+24=27, 27+24=51, 51+73=124, 124+25=149,
      /// 149+24=173, 173+111=284.
      /// </summary>
      private void InitializeComponent()
      {
         this._TabControl = new System.Windows.Forms.TabControl();
         this._TabPageNotes = new System.Windows.Forms.TabPage();
         this._HazardDamageVirtual = new Tordaza.BowTieXP.Controls.ListEdit();
         this._BusinessConsistency = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._BusinessReported = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._BusinessExecuted = new Tordaza.BowTieXP.Controls.DropDownEdit();
         this._HazardType = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._Effects = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._Description = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._ID = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._TabPageGeneral = new System.Windows.Forms.TabPage();
         this._NotesGeneral = new Tordaza.BowTieXP.Controls.TxtEdit();
         this._TabControl.SuspendLayout();
         this._TabPageNotes.SuspendLayout();
         this._TabPageGeneral.SuspendLayout();
         this.SuspendLayout();
         // 
         // _TabControl
         // 
         this._TabControl.Controls.Add(this._TabPageNotes);
         this._TabControl.Controls.Add(this._TabPageGeneral);
         this._TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this._TabControl.Location = new System.Drawing.Point(0, 0);
         this._TabControl.Name = "_TabControl";
         this._TabControl.SelectedIndex = 0;
         this._TabControl.Size = new System.Drawing.Size(500, 426);
         this._TabControl.TabIndex = 0;
         // 
         // _TabPageNotes
         // 
         this._TabPageNotes.Controls.Add(this._HazardDamageVirtual);
         this._TabPageNotes.Controls.Add(this._BusinessConsistency);
         this._TabPageNotes.Controls.Add(this._BusinessReported);
         this._TabPageNotes.Controls.Add(this._BusinessExecuted);
         this._TabPageNotes.Controls.Add(this._HazardType);
         this._TabPageNotes.Controls.Add(this._Effects);
         this._TabPageNotes.Controls.Add(this._Description);
         this._TabPageNotes.Location = new System.Drawing.Point(4, 22);
         this._TabPageNotes.Name = "_TabPageNotes";
         this._TabPageNotes.Padding = new System.Windows.Forms.Padding(3);
         this._TabPageNotes.Size = new System.Drawing.Size(492, 400);
         this._TabPageNotes.TabIndex = 0;
         this._TabPageNotes.Text = "General";
         this._TabPageNotes.UseVisualStyleBackColor = true;
         // 
         // _HazardDamageVirtual
         // 
         this._HazardDamageVirtual.Caption = "What damage was done by the controls?";
         this._HazardDamageVirtual.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._HazardDamageVirtual.CaptionClickEnabled = false;
         this._HazardDamageVirtual.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._HazardDamageVirtual.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._HazardDamageVirtual.CaptionVisible = false;
         this._HazardDamageVirtual.CaptionWidth = 175;
         this._HazardDamageVirtual.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._HazardDamageVirtual.DisplayOnly = false;
         this._HazardDamageVirtual.Dock = System.Windows.Forms.DockStyle.Top;
         this._HazardDamageVirtual.Location = new System.Drawing.Point(3, 284);
         this._HazardDamageVirtual.MinimumSize = new System.Drawing.Size(0, 79);
         this._HazardDamageVirtual.Name = "_HazardDamageVirtual";
         this._HazardDamageVirtual.Padding = new System.Windows.Forms.Padding(2);
         this._HazardDamageVirtual.ReadOnly = false;
         this._HazardDamageVirtual.Size = new System.Drawing.Size(486, 79);
         this._HazardDamageVirtual.TabIndex = 4;
         this._HazardDamageVirtual.Touched = false;
         this._HazardDamageVirtual.Value = null;
         // 
         // _BusinessConsistency
         // 
         this._BusinessConsistency.Caption = "BusinessConsistency";
         this._BusinessConsistency.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._BusinessConsistency.CaptionClickEnabled = false;
         this._BusinessConsistency.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._BusinessConsistency.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._BusinessConsistency.CaptionVisible = true;
         this._BusinessConsistency.CaptionWidth = 175;
         this._BusinessConsistency.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._BusinessConsistency.DisplayOnly = false;
         this._BusinessConsistency.Dock = System.Windows.Forms.DockStyle.Top;
         this._BusinessConsistency.Location = new System.Drawing.Point(3, 173);
         this._BusinessConsistency.MultiLine = true;
         this._BusinessConsistency.Name = "_BusinessConsistency";
         this._BusinessConsistency.Padding = new System.Windows.Forms.Padding(2);
         this._BusinessConsistency.ReadOnly = false;
         this._BusinessConsistency.Size = new System.Drawing.Size(486, 111);
         this._BusinessConsistency.TabIndex = 6;
         this._BusinessConsistency.Touched = false;
         this._BusinessConsistency.Value = null;
         // 
         // _BusinessReported
         // 
         this._BusinessReported.Caption = "BusinessReported";
         this._BusinessReported.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._BusinessReported.CaptionClickEnabled = false;
         this._BusinessReported.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._BusinessReported.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._BusinessReported.CaptionVisible = true;
         this._BusinessReported.CaptionWidth = 175;
         this._BusinessReported.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._BusinessReported.DisplayOnly = false;
         this._BusinessReported.Dock = System.Windows.Forms.DockStyle.Top;
         this._BusinessReported.Location = new System.Drawing.Point(3, 149);
         this._BusinessReported.MultiLine = false;
         this._BusinessReported.Name = "_BusinessReported";
         this._BusinessReported.Padding = new System.Windows.Forms.Padding(2);
         this._BusinessReported.ReadOnly = false;
         this._BusinessReported.Size = new System.Drawing.Size(486, 24);
         this._BusinessReported.TabIndex = 5;
         this._BusinessReported.Touched = false;
         this._BusinessReported.Value = null;
         // 
         // _BusinessExecuted
         // 
         this._BusinessExecuted.Button1Enabled = true;
         this._BusinessExecuted.Button1ImageTag = "";
         this._BusinessExecuted.Button1ToolTip = "";
         this._BusinessExecuted.Button1Visible = false;
         this._BusinessExecuted.Button2Enabled = true;
         this._BusinessExecuted.Button2ImageTag = "";
         this._BusinessExecuted.Button2ToolTip = "";
         this._BusinessExecuted.Button2Visible = false;
         this._BusinessExecuted.Caption = "BusinessExecuted";
         this._BusinessExecuted.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._BusinessExecuted.CaptionClickEnabled = false;
         this._BusinessExecuted.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._BusinessExecuted.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._BusinessExecuted.CaptionVisible = true;
         this._BusinessExecuted.CaptionWidth = 175;
         this._BusinessExecuted.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._BusinessExecuted.DisplayOnly = false;
         this._BusinessExecuted.Dock = System.Windows.Forms.DockStyle.Top;
         this._BusinessExecuted.DrawItemHandler = null;
         this._BusinessExecuted.DropDownWidth = 386;
         this._BusinessExecuted.Location = new System.Drawing.Point(3, 124);
         this._BusinessExecuted.MinimumSize = new System.Drawing.Size(0, 25);
         this._BusinessExecuted.Name = "_BusinessExecuted";
         this._BusinessExecuted.Padding = new System.Windows.Forms.Padding(2);
         this._BusinessExecuted.ReadOnly = false;
         this._BusinessExecuted.Size = new System.Drawing.Size(486, 25);
         this._BusinessExecuted.TabIndex = 3;
         this._BusinessExecuted.Touched = false;
         this._BusinessExecuted.Value = null;
         // 
         // _HazardType
         // 
         this._HazardType.Caption = "HazardType";
         this._HazardType.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._HazardType.CaptionClickEnabled = false;
         this._HazardType.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._HazardType.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._HazardType.CaptionVisible = true;
         this._HazardType.CaptionWidth = 175;
         this._HazardType.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._HazardType.DisplayOnly = false;
         this._HazardType.Dock = System.Windows.Forms.DockStyle.Top;
         this._HazardType.Location = new System.Drawing.Point(3, 51);
         this._HazardType.MultiLine = true;
         this._HazardType.Name = "_HazardType";
         this._HazardType.Padding = new System.Windows.Forms.Padding(2);
         this._HazardType.ReadOnly = false;
         this._HazardType.Size = new System.Drawing.Size(486, 73);
         this._HazardType.TabIndex = 2;
         this._HazardType.Touched = false;
         this._HazardType.Value = null;
         // 
         // _Effects
         // 
         this._Effects.Caption = "Effects";
         this._Effects.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._Effects.CaptionClickEnabled = false;
         this._Effects.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._Effects.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._Effects.CaptionVisible = true;
         this._Effects.CaptionWidth = 175;
         this._Effects.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._Effects.DisplayOnly = false;
         this._Effects.Dock = System.Windows.Forms.DockStyle.Top;
         this._Effects.Location = new System.Drawing.Point(3, 27);
         this._Effects.MultiLine = false;
         this._Effects.Name = "_Effects";
         this._Effects.Padding = new System.Windows.Forms.Padding(2);
         this._Effects.ReadOnly = false;
         this._Effects.Size = new System.Drawing.Size(486, 24);
         this._Effects.TabIndex = 1;
         this._Effects.Touched = false;
         this._Effects.Value = null;
         // 
         // _Description
         // 
         this._Description.Caption = "Description";
         this._Description.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._Description.CaptionClickEnabled = false;
         this._Description.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._Description.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._Description.CaptionVisible = true;
         this._Description.CaptionWidth = 175;
         this._Description.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._Description.DisplayOnly = false;
         this._Description.Dock = System.Windows.Forms.DockStyle.Top;
         this._Description.Location = new System.Drawing.Point(3, 3);
         this._Description.MultiLine = false;
         this._Description.Name = "_Description";
         this._Description.Padding = new System.Windows.Forms.Padding(2);
         this._Description.ReadOnly = false;
         this._Description.Size = new System.Drawing.Size(486, 24);
         this._Description.TabIndex = 0;
         this._Description.Touched = false;
         this._Description.Value = null;
         // 
         // _TabPageGeneral
         // 
         this._TabPageGeneral.Controls.Add(this._NotesGeneral);
         this._TabPageGeneral.Controls.Add(this._ID);
         this._TabPageGeneral.Location = new System.Drawing.Point(4, 22);
         this._TabPageGeneral.Name = "_TabPageGeneral";
         this._TabPageGeneral.Padding = new System.Windows.Forms.Padding(10);
         this._TabPageGeneral.Size = new System.Drawing.Size(192, 74);
         this._TabPageGeneral.TabIndex = 1;
         this._TabPageGeneral.Text = "Note";
         this._TabPageGeneral.UseVisualStyleBackColor = true;
         // 
         // _NotesGeneral
         // 
         this._NotesGeneral.Caption = "Notes";
         this._NotesGeneral.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._NotesGeneral.CaptionClickEnabled = false;
         this._NotesGeneral.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._NotesGeneral.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._NotesGeneral.CaptionVisible = true;
         this._NotesGeneral.CaptionWidth = 175;
         this._NotesGeneral.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._NotesGeneral.DisplayOnly = false;
         this._NotesGeneral.Dock = System.Windows.Forms.DockStyle.Top;
         this._NotesGeneral.Location = new System.Drawing.Point(10, 138);
         this._NotesGeneral.MultiLine = true;
         this._NotesGeneral.Name = "_NotesGeneral";
         this._NotesGeneral.Padding = new System.Windows.Forms.Padding(2, 5, 2, 2);
         this._NotesGeneral.ReadOnly = false;
         this._NotesGeneral.Size = new System.Drawing.Size(172, 128);
         this._NotesGeneral.TabIndex = 1;
         this._NotesGeneral.Touched = false;
         this._NotesGeneral.Value = null;
         // 
         // _ID
         // 
         this._ID.Caption = "ID";
         this._ID.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this._ID.CaptionClickEnabled = false;
         this._ID.CaptionColor = System.Drawing.SystemColors.ControlText;
         this._ID.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._ID.CaptionVisible = true;
         this._ID.CaptionWidth = 175;
         this._ID.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
         this._ID.DisplayOnly = false;
         this._ID.Dock = System.Windows.Forms.DockStyle.Top;
         this._ID.Location = new System.Drawing.Point(10, 10);
         this._ID.MultiLine = true;
         this._ID.Name = "_ID";
         this._ID.Padding = new System.Windows.Forms.Padding(2, 2, 2, 5);
         this._ID.ReadOnly = false;
         this._ID.Size = new System.Drawing.Size(172, 128);
         this._ID.TabIndex = 0;
         this._ID.Touched = false;
         this._ID.Value = null;
         // 
         // HazardEditor
         // 
         this.AutoScroll = true;
         this.AutoScrollMinSize = new System.Drawing.Size(500, 400);
         this.Controls.Add(this._TabControl);
         this.Name = "HazardEditor";
         this.Size = new System.Drawing.Size(500, 426);
         this._TabControl.ResumeLayout(false);
         this._TabPageNotes.ResumeLayout(false);
         this._TabPageGeneral.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion
   }
}
