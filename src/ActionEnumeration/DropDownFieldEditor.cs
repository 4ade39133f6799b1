/*
 * Logic half of the code, name and drop-down editor, whose controls are built by
 * InitializeComponent in the partial class. Construction creates the controls, records each one
 * with a caption in controlTags and registers the editor with EditorRegistry. IsReadOnly stores
 * the flag and hands this control and EntityEditorHelper to ControlStateHelper, which switches the
 * control states.
 */
#region "Using Directives"
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;

#endregion

namespace ActionEnumeration
{
    internal sealed partial class DropDownFieldEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        #region "Constructors"

        public DropDownFieldEditor()
            : base()
        {
            // InitializeComponent must come first because it creates _txtCode, _txtName and
            // _combobox; otherwise InitialiseProperties would add still-null fields to
            // controlTags.
            this.InitializeComponent();
            this.Initialise();
        }
        #endregion

        private void Initialise()
        {
            this.InitialiseProperties();
            EditorRegistry.Register(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // base.OnLoad runs first so Load handlers fire before focus moves. When the config
            // flag is set, focus goes to the name box rather than the code box, which has TabIndex
            // 0.
            if (Tordaza.BowTieXP.Config.Inst.DoNotCodeFocusIfNotMandatory) _txtName.Select();
        }

        #region "IEntityEditor"
        /// <summary>
        /// Switches the editor's controls between their read-only and editable states.
        /// </summary>
        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value == true)
                {
                    // The flag is stored before the helper call, so IsReadOnly already reports the
                    // new state while the helper runs.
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

        public void Reset()
        {
        }

        /// <summary>
        /// This editor has no tab control.
        /// </summary>
        public TabControl Tabs
        {
            get
            {
                return null;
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

        private void InitialiseProperties()
        {
            controlTags.Add(_txtCode, StringTable.GetResourceString(93651));
            // This caption comes from a different resource id than the one InitializeComponent
            // sets on _txtName.Caption, so the two texts need not match.
            controlTags.Add(_txtName, StringTable.GetResourceString(14444));
            controlTags.Add(_combobox, StringTable.GetResourceString(329381));
        }

        public void LoadEntities(List<Entity> EntityList, IBowTieList LibraryGateway)
        {
        }
        #endregion
    }
}
