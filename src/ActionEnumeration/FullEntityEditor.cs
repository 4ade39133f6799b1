/*
 * A user control that edits an entity through two text fields and three drop-downs, one of them a
 * tree, and implements IEntityEditor. The constructor creates the controls, records a caption key
 * for each in a ControlCaptionMap exposed as BindingManager, and registers the editor with
 * EditorRegistry. On load it may move focus to the description field, depending on a global config
 * setting. IsReadOnly stores a flag and passes each change to ControlStateHelper together with the
 * assigned EditorHelper.
 */
using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;
using System.Collections.Generic;

namespace ActionEnumeration {
    internal sealed partial class FullEntityEditor : System.Windows.Forms.UserControl, IEntityEditor {
        private EditorHelper entityEditorHelper;

        private Tordaza.BowTieXP.Controls.TxtEdit descriptionEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit pathEdit;
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit documentCategoryEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit categoryEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit controlEdit;

        bool editingFlag = false;

        ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// The order matters: InitType reads control fields that only exist after
        /// InitializeComponent, and registration happens once the map is complete.
        /// </summary>
        public FullEntityEditor() {
            InitializeComponent();
            InitType();
            EditorRegistry.Register(this);
        }

        private void InitType() {
            // Five entries, one per control. The keys are literal strings that lookups through
            // BindingManager must match exactly.
            controlTags.Add(pathEdit, "Path");
            controlTags.Add(descriptionEdit, "Descr");
            controlTags.Add(categoryEdit, "LIU kategorija");
            controlTags.Add(documentCategoryEdit, "DocCategory");
            controlTags.Add(controlEdit, "Kontrolė");
        }

        protected override void OnLoad(EventArgs e) {
            // The base call comes first so that Load handlers run before focus is moved.
            base.OnLoad(e);
            // Focus goes to descriptionEdit only when DoNotCodeFocusIfNotMandatory is true.
            // Otherwise the default focus from the control layout stays.
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory)
                descriptionEdit.Select();
        }

        public bool IsReadOnly {
            // Reports the last value set, not the controls' actual state.
            get { return editingFlag; }
            set {
                if (value) {
                    editingFlag = true;
                    // EntityEditorHelper must be assigned before this setter is used, because it
                    // is passed on here.
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                } else {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset() {
        }

        public System.Windows.Forms.TabControl Tabs {
            get { return null; }
        }

        public EditorHelper EntityEditorHelper {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager {
            get { return controlTags; }
        }

        public void LoadEntities(List<Entity> entities, IBowTieList list) {
        }
    }
}
