/*
 * A WinForms user control for editing a timeline actor through three text fields, wired into the
 * host through IEntityEditor. The constructor builds the controls, fills the caption map and then
 * registers the editor, in that order, because the map needs the field references to exist. The
 * read-only state lives in one flag that is forwarded, together with the editor helper, to
 * ControlStateHelper. On load, the actor code field takes focus only for the TimelineActor entity
 * type and only when the configuration allows it. Tabs always returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using System.Data;

namespace ActionEnumeration
{
    sealed class TimelineActorEditor : UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;

        private TxtEdit _TxtTCParticipation;

        private TxtEdit _TxtTCActorCode;

        private TxtEdit _TxtTCActorRole;

        /// <summary>
        /// Backs IsReadOnly and starts false, matching the ReadOnly = false set on each field in
        /// InitializeComponent.
        /// </summary>
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Create the component editor
        /// control.
        /// </summary>
        public TimelineActorEditor()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the three field references stay null until
            // that call creates them.
            SetupFieldMap();
            EditorRegistry.Register(this);
        }

        #region IEntityEditor Members

        /// <summary>
        /// Sets/gets whether to listen
        /// to entity change or not.
        /// </summary>
        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value == true) // enable listen
                {
                    editingFlag = true;
                    // Hands over whatever EntityEditorHelper holds at this moment, which is null
                    // if it was never assigned.
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else // disable listen
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        /// <summary>
        /// The function called when
        /// editor gets a new entity
        /// or when the state of the editor
        /// changes outside.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Gets the container tab
        /// (NULL).
        /// </summary>
        public TabControl Tabs
        {
            get { return null; }
        }

        /// <summary>
        /// Gets/sets the entity editor helper.
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        /// <summary>
        /// Returns the field caption map of the editor.
        /// </summary>
        public ControlCaptionMap BindingManager
        {
            // Returns the same map instance on every call, so callers see the entries that
            // SetupFieldMap added.
            get { return controlTags; }
        }

        #endregion

        /// <summary>
        /// Setsup the field map.
        /// </summary>
        private void SetupFieldMap()
        {
            // The captions here are passed to the map separately from the Caption that
            // InitializeComponent sets on each control.
            this.BindingManager.Add(_TxtTCActorRole
                , ResourceText.GetString("IncidentColumn_ActorRoleDescription"));

            this.BindingManager.Add(_TxtTCActorCode
                , ResourceText.GetString("IncidentColumn_Participation"));

            this.BindingManager.Add(_TxtTCParticipation
                , StringTable.GetResourceString(94005));
        }

        /// <summary>
        /// Toggles some fields
        /// based on certain values
        /// entered by user into
        /// other fields.
        /// </summary>
        public void LoadEntities(List<Entity> entities, IBowTieList imageList)
        {
            Entity.GetCommonEntityPropertyValues(entities);

            // NA
        }

        /// <summary>
        /// Selects the actor code field after this control
        /// is loaded for a timeline actor, if so configured.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Both tests must pass: the configuration flag is true, and the current entity type is
            // exactly TimelineActor, since == on Type does not match subclasses. Because &&
            // short-circuits, EntityEditorHelper is read only when the flag is true, and in that
            // case it must already be assigned before the control loads.
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory && this.EntityEditorHelper.CurrentEntityType == typeof(Tordaza.BowTieXP.Data.Incidents.TimelineActor))
            {
                _TxtTCActorCode.Select();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so in practice only the base disposal
            // runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking works from the last-added control back, which puts role at the top, code under
        /// it, and lets participation fill the rest. With 3 px of padding, participation starts at
        /// 51 and is 111 - 51 - 3 = 57 high. AutoScrollMinSize of 483 by 90 brings up scrollbars
        /// once the control is shrunk below that size.
        /// </summary>
        private void InitializeComponent()
        {
            this._TxtTCParticipation = new Tordaza.BowTieXP.Controls.TxtEdit();
            this._TxtTCActorCode = new Tordaza.BowTieXP.Controls.TxtEdit();
            this._TxtTCActorRole = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.SuspendLayout();
            // 
            // _TxtTCParticipation
            // 
            this._TxtTCParticipation.Caption = ResourceText.GetString("IncidentColumn_Participation");
            this._TxtTCParticipation.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._TxtTCParticipation.CaptionClickEnabled = false;
            this._TxtTCParticipation.CaptionColor = System.Drawing.SystemColors.ControlText;
            this._TxtTCParticipation.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this._TxtTCParticipation.CaptionVisible = true;
            this._TxtTCParticipation.CaptionWidth = 175;
            this._TxtTCParticipation.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this._TxtTCParticipation.DisplayOnly = false;
            this._TxtTCParticipation.Dock = System.Windows.Forms.DockStyle.Fill;
            this._TxtTCParticipation.Location = new System.Drawing.Point(3, 51);
            this._TxtTCParticipation.MultiLine = true;
            this._TxtTCParticipation.Name = StringTable.GetResourceString(320077);
            this._TxtTCParticipation.Padding = new System.Windows.Forms.Padding(2);
            this._TxtTCParticipation.ReadOnly = false;
            this._TxtTCParticipation.Size = new System.Drawing.Size(494, 57);
            this._TxtTCParticipation.TabIndex = 2;
            this._TxtTCParticipation.Touched = false;
            this._TxtTCParticipation.Value = null;
            // 
            // _TxtTCActorCode
            // 
            this._TxtTCActorCode.Caption = ResourceText.GetString("IncidentColumn_ActorCode");
            this._TxtTCActorCode.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._TxtTCActorCode.CaptionClickEnabled = false;
            this._TxtTCActorCode.CaptionColor = System.Drawing.SystemColors.ControlText;
            this._TxtTCActorCode.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this._TxtTCActorCode.CaptionVisible = true;
            this._TxtTCActorCode.CaptionWidth = 175;
            this._TxtTCActorCode.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this._TxtTCActorCode.DisplayOnly = false;
            this._TxtTCActorCode.Dock = System.Windows.Forms.DockStyle.Top;
            this._TxtTCActorCode.Location = new System.Drawing.Point(3, 27);
            this._TxtTCActorCode.MinimumSize = new System.Drawing.Size(0, 24);
            this._TxtTCActorCode.MultiLine = false;
            this._TxtTCActorCode.Name = StringTable.GetResourceString(320060);
            this._TxtTCActorCode.Padding = new System.Windows.Forms.Padding(2);
            this._TxtTCActorCode.ReadOnly = false;
            this._TxtTCActorCode.Size = new System.Drawing.Size(494, 24);
            this._TxtTCActorCode.TabIndex = 1;
            this._TxtTCActorCode.Touched = false;
            this._TxtTCActorCode.Value = null;
            // 
            // _TxtTCActorRole
            // 
            this._TxtTCActorRole.Caption = ResourceText.GetString("IncidentColumn_ActorRoleDescription");
            this._TxtTCActorRole.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._TxtTCActorRole.CaptionClickEnabled = false;
            this._TxtTCActorRole.CaptionColor = System.Drawing.SystemColors.ControlText;
            this._TxtTCActorRole.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this._TxtTCActorRole.CaptionVisible = true;
            this._TxtTCActorRole.CaptionWidth = 175;
            this._TxtTCActorRole.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this._TxtTCActorRole.DisplayOnly = false;
            this._TxtTCActorRole.Dock = System.Windows.Forms.DockStyle.Top;
            this._TxtTCActorRole.Location = new System.Drawing.Point(3, 3);
            this._TxtTCActorRole.MinimumSize = new System.Drawing.Size(0, 24);
            this._TxtTCActorRole.MultiLine = false;
            this._TxtTCActorRole.Name = StringTable.GetResourceString(320043);
            this._TxtTCActorRole.Padding = new System.Windows.Forms.Padding(2);
            this._TxtTCActorRole.ReadOnly = false;
            this._TxtTCActorRole.Size = new System.Drawing.Size(494, 24);
            this._TxtTCActorRole.TabIndex = 0;
            this._TxtTCActorRole.Touched = false;
            this._TxtTCActorRole.Value = null;
            // 
            // TimelineActorEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(483, 90);
            this.Controls.Add(this._TxtTCParticipation);
            this.Controls.Add(this._TxtTCActorCode);
            this.Controls.Add(this._TxtTCActorRole);
            this.Name = StringTable.GetResourceString(321458);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(500, 111);
            this.ResumeLayout(false);
        }
    }
}
