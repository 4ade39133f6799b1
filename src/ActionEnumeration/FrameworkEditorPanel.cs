/*
 * Provides a WinForms editor panel with four captioned fields (name, title, maturity level, notes)
 * for entities owned by a compliance framework or by an objective. The constructor builds the
 * controls, maps each one to a binding key, makes the maturity drop-down fill itself through
 * FillMaturityLevels, and registers the panel with EditorRegistry. The EditorHelper assigned from
 * outside is shared by the read-only toggle and by the framework lookup. The maturity levels come
 * from the single framework found through the list owner or the selected objectives, and filling
 * throws when no framework is found or the objectives belong to different ones.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

#endregion

namespace ActionEnumeration {
    internal sealed class FrameworkEditorPanel : UserControl, IEntityEditor {
        #region  Fields

        /// <summary>
        /// Assigned from outside through EntityEditorHelper; IsReadOnly and FillMaturityLevels use
        /// it, so it must be set before either runs.
        /// </summary>
        private EditorHelper entityEditorHelper;

        private Tordaza.BowTieXP.Controls.TxtEdit titleEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit nameEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit maturityLevelEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit notesEdit;
        /// <summary>
        /// True means the panel is read-only, as the IsReadOnly getter returns it directly.
        /// </summary>
        private bool editingFlag = false;
        /// <summary>
        /// Maps each edit control to the key given in RegisterControls and is exposed as
        /// BindingManager.
        /// </summary>
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        private IContainer components = null;
        #endregion

        #region  Constructors and Destructors

        public FrameworkEditorPanel()
            : base() {
            InitializeComponent();
            // Runs after InitializeComponent because RegisterControls reads the control fields,
            // which are null until the controls are created.
            InitializeEditor();
        }

        private void InitializeEditor() {
            RegisterControls();
            EditorRegistry.Register(this);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Gives the title field initial focus only when the configuration flag is set.
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory) titleEdit.Select();
        }
        #endregion

        #region IEntityEditor Members

        public bool IsReadOnly {
            get {
                return editingFlag;
            }
            set {
                if (value) {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                } else {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset() {
        }

        public TabControl Tabs {
            get {
                return null;
            }
        }

        public EditorHelper EntityEditorHelper {
            get {
                return entityEditorHelper;
            }
            set {
                entityEditorHelper = value;
            }
        }

        public ControlCaptionMap BindingManager {
            get {
                return controlTags;
            }
        }

        #endregion

        private void RegisterControls() {
            controlTags.Add(nameEdit, "ObjectiveName");
            controlTags.Add(titleEdit, "Title");
            controlTags.Add(maturityLevelEdit, "MaturityLevel");
            controlTags.Add(notesEdit, "Notes");
            // The drop-down is filled on demand through this callback, so the levels reflect the
            // framework of the current selection.
            maturityLevelEdit.CustomFillAction = FillMaturityLevels;
        }

        /// <summary>
        /// Resolves the framework from the helper's list owner: the framework itself, or an owning
        /// objective's Framework. It yields null when there is no list or the owner is some other
        /// type.
        /// </summary>
        private ComplianceFramework CurrentFramework {
            get {
                if (EntityEditorHelper.List == null)
                    return null;
                ComplianceFramework ownerFramework = EntityEditorHelper.List.Owner as ComplianceFramework;
                if (ownerFramework != null)
                    return ownerFramework;
                Objective ownerObjective = EntityEditorHelper.List.Owner as Objective;
                if (ownerObjective != null)
                    return ownerObjective.Framework;
                return null;
            }
        }
        #region  Class Methods

        public void LoadEntities(List<Entity> entities, IBowTieList list) { }
        #endregion

        private void FillMaturityLevels(BowTieCaseFile caseFile, Tordaza.BowTieXP.Controls.DropDownEdit dropDown) {
            EditorHelper helper = EntityEditorHelper;
            // FindFramework throws ApplicationException when no framework is found or the
            // selection is mixed, so filling the drop-down fails with that message.
            var framework = FindFramework(helper.CurrentSelectedEntities, helper.List);
            dropDown.Fill(framework.GetMaturityLevelsForBinding(), false);
        }

        private ComplianceFramework FindFramework(List<Entity> entities, IBowTieList list) {
            ComplianceFramework framework = null;
            // When a list is given, its owner alone decides the framework, and the selected
            // entities are only checked for consistency below.
            if (list != null) {
                if (list.Owner is ComplianceFramework)
                    framework = (ComplianceFramework)list.Owner;
                else if (list.Owner is Objective)
                    framework = ((Objective)list.Owner).Framework;
            } else {
                if (CurrentFramework != null) {
                    framework = CurrentFramework;
                } else {
                    // Every selected entity is cast to Objective, so any other entity type raises
                    // InvalidCastException; the first objective that has a framework wins.
                    foreach (Objective objective in entities) {
                        if (objective.Framework != null) {
                            framework = objective.Framework;
                            break;
                        }
                    }
                }
            }
            if (framework == null)
                throw new ApplicationException(
                    "No Framework found\n" +
                    "Maturity Level only applies to Objectives and Subobjectives that are part of a framework");
            // The check runs only for two or more entities. For example, objectives of frameworks
            // A and B throw, but a single objective is never compared with a framework taken from
            // the list owner.
            if (entities.Count > 1) {
                foreach (Objective objective in entities) {
                    if (objective.Framework != framework)
                        throw new
                            ApplicationException("All objectives that are part of a framework must belong to the same framework.");
                }
            }
            return framework;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Releases designer components before the base control disposes its children.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            notesEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            maturityLevelEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();

            titleEdit = new Tordaza.BowTieXP.Controls.TxtEdit();

            nameEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            SuspendLayout();
            notesEdit.Caption = "Title";
            notesEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            notesEdit.CaptionClickEnabled = false;
            notesEdit.CaptionColor = SystemColors.ControlText;
            notesEdit.CaptionFont = new Font("Verdana", 8.25F, FontStyle.Regular,
                                                                     GraphicsUnit.Point,
                                                                     ((Byte)(0)));
            notesEdit.CaptionVisible = true;
            notesEdit.CaptionWidth = 175;
            notesEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            notesEdit.DisplayOnly = false;
            notesEdit.Dock = DockStyle.Fill;
            notesEdit.Location = new Point(3, 76);
            notesEdit.MultiLine = true;
            notesEdit.Name = "Notes";
            notesEdit.Padding = new Padding(2);
            notesEdit.ReadOnly = false;
            notesEdit.Size = new Size(434, 81);
            notesEdit.TabIndex = 3;
            notesEdit.Touched = false;
            notesEdit.Value = null;
            maturityLevelEdit.Button1Enabled = true;
            maturityLevelEdit.Button1ImageTag = "";
            maturityLevelEdit.Button1ToolTip = "";
            maturityLevelEdit.Button1Visible = false;
            maturityLevelEdit.Button2Enabled = true;
            maturityLevelEdit.Button2ImageTag = "";
            maturityLevelEdit.Button2ToolTip = "";
            maturityLevelEdit.Button2Visible = false;
            maturityLevelEdit.Caption = "Maturity Level";
            maturityLevelEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            maturityLevelEdit.CaptionClickEnabled = false;
            maturityLevelEdit.CaptionColor = SystemColors.ControlText;
            maturityLevelEdit.CaptionFont = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            maturityLevelEdit.CaptionVisible = true;
            maturityLevelEdit.CaptionWidth = 175;
            maturityLevelEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            maturityLevelEdit.DisplayOnly = false;
            maturityLevelEdit.Dock = DockStyle.Top;
            maturityLevelEdit.DrawItemHandler = null;
            maturityLevelEdit.DropDownWidth = 386;
            maturityLevelEdit.Location = new Point(3, 51);
            maturityLevelEdit.MinimumSize = new Size(0, 25);
            maturityLevelEdit.Name = "MaturityLevel";
            maturityLevelEdit.Padding = new Padding(2);
            maturityLevelEdit.ReadOnly = false;
            maturityLevelEdit.Size = new Size(434, 25);
            maturityLevelEdit.TabIndex = 2;
            maturityLevelEdit.Touched = false;
            maturityLevelEdit.Value = null;
            titleEdit.Caption = "Title";
            titleEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            titleEdit.CaptionClickEnabled = false;
            titleEdit.CaptionColor = SystemColors.ControlText;
            titleEdit.CaptionFont = new Font("Verdana", 8.25F, FontStyle.Regular,
                                                                     GraphicsUnit.Point, ((Byte)(0)));
            titleEdit.CaptionVisible = true;
            titleEdit.CaptionWidth = 175;
            titleEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            titleEdit.DisplayOnly = false;
            titleEdit.Dock = DockStyle.Top;
            titleEdit.Location = new Point(3, 27);
            titleEdit.MinimumSize = new Size(0, 24);
            titleEdit.MultiLine = false;
            titleEdit.Name = "Title";
            titleEdit.Padding = new Padding(2);
            titleEdit.ReadOnly = false;
            titleEdit.Size = new Size(434, 24);
            titleEdit.TabIndex = 1;
            titleEdit.Touched = false;
            titleEdit.Value = null;
            nameEdit.Caption = "Task Name";
            nameEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            nameEdit.CaptionClickEnabled = false;
            nameEdit.CaptionColor = SystemColors.ControlText;
            nameEdit.CaptionFont = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            nameEdit.CaptionVisible = true;
            nameEdit.CaptionWidth = 175;
            nameEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            nameEdit.DisplayOnly = false;
            nameEdit.Dock = DockStyle.Top;
            nameEdit.Location = new Point(3, 3);
            nameEdit.MinimumSize = new Size(0, 24);
            nameEdit.MultiLine = false;
            nameEdit.Name = "ObjectiveName";
            nameEdit.Padding = new Padding(2);
            nameEdit.ReadOnly = false;
            nameEdit.Size = new Size(434, 24);
            nameEdit.TabIndex = 0;
            nameEdit.Touched = false;
            nameEdit.Value = null;
            AutoScroll = true;
            AutoScrollMinSize = new Size(420, 140);
            Controls.Add(notesEdit);
            Controls.Add(maturityLevelEdit);
            Controls.Add(titleEdit);
            Controls.Add(nameEdit);
            ImeMode = ImeMode.NoControl;
            Name = "EntityEditor";
            Padding = new Padding(3);
            Size = new Size(440, 160);
            ResumeLayout(false);
        }
        #endregion
    }
}
