/*
 * Builds a Windows Forms editor control with a single-line name field, a treatment-type drop-down
 * and a multi-line description field. The constructor lays out these child controls, then maps
 * each one to a resource caption and registers the control with EditorRegistry. The IsReadOnly
 * setter stores the flag and passes the current EntityEditorHelper to ControlStateHelper to lock
 * or unlock the fields. Tabs returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Summary description for EntityEditor3.
    /// </summary>
    internal sealed class EntityEditor3 : UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private TxtEdit txtName;
        private DropDownEdit drpdnTreatmentType;
        private TxtEdit txtDescription;
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EntityEditor3()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Must follow InitializeComponent, because InitializeControlTags adds txtName,
            // drpdnTreatmentType and txtDescription to the map, and those fields are still null
            // until InitializeComponent creates them.
            InitializeEditor();
        }

        private void InitializeEditor()
        {
            InitializeControlTags();
            EditorRegistry.Register(this);
        }

        /// <summary>
        /// Returns the last value assigned, which is false until the setter runs.
        /// </summary>
        public bool IsReadOnly
        {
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
            get { return editingFlag; }
        }

        public void Reset()
        {

        }

        public TabControl Tabs
        {
            get
            {
                TabControl tabControl = null;
                return tabControl;
            }
        }

        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        private void InitializeControlTags()
        {
            controlTags.Add(txtName, StringTable.GetResourceString(14444));
            controlTags.Add(drpdnTreatmentType, StringTable.GetResourceString(329366));
            controlTags.Add(txtDescription, StringTable.GetResourceString(94005));
        }

        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose call, not during finalization.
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
        /// Controls are added in the order description, drop-down, name, and WinForms docks the
        /// last-added control first, so name sits at y=0, the drop-down at y=24, and the
        /// Fill-docked description takes the remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            txtDescription = new TxtEdit();
            drpdnTreatmentType = new DropDownEdit();
            txtName = new TxtEdit();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            this.txtDescription.Caption = StringTable.GetResourceString(14444);
            this.txtDescription.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtDescription.CaptionClickEnabled = false;
            this.txtDescription.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtDescription.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtDescription.CaptionVisible = true;
            this.txtDescription.CaptionWidth = 175;
            this.txtDescription.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtDescription.DisplayOnly = false;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.Location = new System.Drawing.Point(0, 49);
            this.txtDescription.MultiLine = true;
            this.txtDescription.Name = StringTable.GetResourceString(320077);
            this.txtDescription.Padding = new System.Windows.Forms.Padding(2);
            this.txtDescription.ReadOnly = false;
            this.txtDescription.Size = new System.Drawing.Size(471, 99);
            this.txtDescription.TabIndex = 2;
            this.txtDescription.Touched = false;
            this.txtDescription.Value = null;
            // 
            // drpdnTreatmentType
            // 
            this.drpdnTreatmentType.Button1Enabled = true;
            this.drpdnTreatmentType.Button1ImageTag = "";
            this.drpdnTreatmentType.Button1ToolTip = "";
            this.drpdnTreatmentType.Button1Visible = false;
            this.drpdnTreatmentType.Button2Enabled = true;
            this.drpdnTreatmentType.Button2ImageTag = "";
            this.drpdnTreatmentType.Button2ToolTip = "";
            this.drpdnTreatmentType.Button2Visible = false;
            this.drpdnTreatmentType.Caption = StringTable.GetResourceString(344237);
            this.drpdnTreatmentType.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.drpdnTreatmentType.CaptionClickEnabled = false;
            this.drpdnTreatmentType.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.drpdnTreatmentType.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.drpdnTreatmentType.CaptionVisible = true;
            this.drpdnTreatmentType.CaptionWidth = 175;
            this.drpdnTreatmentType.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.drpdnTreatmentType.DisplayOnly = false;
            this.drpdnTreatmentType.Dock = System.Windows.Forms.DockStyle.Top;
            this.drpdnTreatmentType.DrawItemHandler = null;
            this.drpdnTreatmentType.DropDownWidth = 386;
            this.drpdnTreatmentType.Location = new System.Drawing.Point(0, 24);
            this.drpdnTreatmentType.MinimumSize = new System.Drawing.Size(0, 25);
            this.drpdnTreatmentType.Name = StringTable.GetResourceString(344244);
            this.drpdnTreatmentType.Padding = new System.Windows.Forms.Padding(2);
            this.drpdnTreatmentType.ReadOnly = false;
            this.drpdnTreatmentType.Size = new System.Drawing.Size(471, 25);
            this.drpdnTreatmentType.TabIndex = 1;
            this.drpdnTreatmentType.Touched = false;
            this.drpdnTreatmentType.Value = null;
            // 
            // txtName
            // 
            this.txtName.Caption = StringTable.GetResourceString(5162);
            this.txtName.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtName.CaptionClickEnabled = false;
            this.txtName.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtName.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtName.CaptionVisible = true;
            this.txtName.CaptionWidth = 175;
            this.txtName.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtName.DisplayOnly = false;
            this.txtName.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtName.Location = new System.Drawing.Point(0, 0);
            this.txtName.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtName.MultiLine = false;
            this.txtName.Name = StringTable.GetResourceString(320060);
            this.txtName.Padding = new System.Windows.Forms.Padding(2);
            this.txtName.ReadOnly = false;
            this.txtName.Size = new System.Drawing.Size(471, 24);
            this.txtName.TabIndex = 0;
            this.txtName.Touched = false;
            this.txtName.Value = null;
            // 
            // EntityEditor3
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(454, 131);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.drpdnTreatmentType);
            this.Controls.Add(this.txtName);
            this.Name = StringTable.GetResourceString(344257);
            this.Size = new System.Drawing.Size(471, 148);
            this.ResumeLayout(false);
        }
    }
}
