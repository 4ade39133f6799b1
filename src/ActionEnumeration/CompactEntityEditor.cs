/*
 * A user control that edits an entity through two text fields and implements IEntityEditor. The
 * constructor builds the controls, maps each one to a caption key in a ControlCaptionMap exposed
 * as BindingManager, and registers the editor with EditorRegistry. IsReadOnly keeps its own flag
 * and passes each change to ControlStateHelper along with the assigned EditorHelper.
 */
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using Tordaza.BowTieXP.Controls;

namespace ActionEnumeration
{
    internal sealed partial class CompactEntityEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private Tordaza.BowTieXP.Controls.TxtEdit commentEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit descriptionEdit;

        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// InitializeComponent must run first, because InitType adds the control fields, which stay
        /// null until the designer code creates them. Registering last hands the registry an editor
        /// whose caption map is already filled.
        /// </summary>
        public CompactEntityEditor()
        {
            InitializeComponent();
            InitType();
            EditorRegistry.Register(this);
        }

        private void InitType()
        {
            // Keys are plain strings, so each one must match the key the consumer of
            // BindingManager looks up.
            controlTags.Add(descriptionEdit, "Descr");
            controlTags.Add(commentEdit, "Path");
        }

        public bool IsReadOnly
        {
            // Returns the stored flag rather than reading the controls' state.
            get { return editingFlag; }
            set
            {
                if (value)
                {
                    editingFlag = true;
                    // Uses EntityEditorHelper, so set that property before switching read-only on
                    // or off.
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
        }

        public System.Windows.Forms.TabControl Tabs
        {
            get { return null; }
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

        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
        }
    }
}
