/*
 * A user control that edits an entity through a code box and a name box. The constructor creates
 * both boxes, records each with a caption in controlTags and registers the editor with
 * EditorRegistry. IsReadOnly stores the flag and passes this control and EntityEditorHelper to
 * ControlStateHelper to switch states.
 */
#region "Using Directives"
using System.Windows.Forms;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;

#endregion

namespace ActionEnumeration
{
    internal sealed class TwoFieldEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        #region "Private Members"

        private EditorHelper entityEditorHelper;
        private TxtEdit _txtName;
        private TxtEdit _txtCode;

        #endregion

        #region "Private Variables"
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();
        #endregion

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        #region "Constructors"

        public TwoFieldEditor()
            : base()
        {
            // InitializeComponent must come first because it creates _txtCode and _txtName, which
            // InitialiseProperties then adds to controlTags.
            this.InitializeComponent();
            this.Initialise();
        }
        #endregion

        private void Initialise()
        {
            this.InitialiseProperties();
            // Runs after both caption entries exist, so the editor is registered with a complete
            // map.
            EditorRegistry.Register(this);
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
                    // The flag is stored before the helper call, so IsReadOnly already reports
                    // true while SetReadOnly runs.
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
            // The code caption reuses the resource id used for _txtCode.Caption, but the name
            // caption uses a different id than _txtName.Caption, so only the code texts are sure
            // to match.
            controlTags.Add(_txtName, StringTable.GetResourceString(14444));
        }

        public void LoadEntities(List<Entity> EntityList, IBowTieList LibraryGateway)
        {
            Entity.GetCommonEntityPropertyValues(EntityList);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so the inner branch does nothing;
            // base.Dispose still disposes both boxes through the Controls collection.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Both boxes dock to the top. Code is added after name, and it sits above name, which
        /// matches the design-time Y positions of 3 and 27. Height works out to 3 padding plus two
        /// 24-pixel boxes plus 3 padding, which is 54 and fits in the 55-pixel control.
        /// </summary>
        private void InitializeComponent()
        {
            _txtName = new TxtEdit();
            _txtCode = new TxtEdit();
            this.SuspendLayout();
            //
            //_txtName
            //
            _txtName.Caption = StringTable.GetResourceString(5162);
            _txtName.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _txtName.CaptionClickEnabled = false;
            _txtName.CaptionColor = System.Drawing.SystemColors.ControlText;
            _txtName.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            _txtName.CaptionVisible = true;
            _txtName.CaptionWidth = 175;
            _txtName.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            _txtName.DisplayOnly = false;
            _txtName.Dock = System.Windows.Forms.DockStyle.Top;
            _txtName.Location = new System.Drawing.Point(3, 27);
            _txtName.MinimumSize = new System.Drawing.Size(0, 24);
            _txtName.MultiLine = false;
            _txtName.Name = StringTable.GetResourceString(320060);
            _txtName.Padding = new System.Windows.Forms.Padding(2);
            _txtName.ReadOnly = false;
            _txtName.Size = new System.Drawing.Size(396, 24);
            _txtName.TabIndex = 1;
            _txtName.Touched = false;
            _txtName.Value = null;
            //
            //_txtCode
            //
            _txtCode.Caption = StringTable.GetResourceString(93651);
            _txtCode.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _txtCode.CaptionClickEnabled = false;
            _txtCode.CaptionColor = System.Drawing.SystemColors.ControlText;
            _txtCode.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            _txtCode.CaptionVisible = true;
            _txtCode.CaptionWidth = 175;
            _txtCode.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            _txtCode.DisplayOnly = false;
            _txtCode.Dock = System.Windows.Forms.DockStyle.Top;
            _txtCode.Location = new System.Drawing.Point(3, 3);
            _txtCode.MinimumSize = new System.Drawing.Size(0, 24);
            _txtCode.MultiLine = false;
            _txtCode.Name = StringTable.GetResourceString(320043);
            _txtCode.Padding = new System.Windows.Forms.Padding(2);
            _txtCode.ReadOnly = false;
            _txtCode.Size = new System.Drawing.Size(396, 24);
            _txtCode.TabIndex = 0;
            _txtCode.Touched = false;
            _txtCode.Value = null;
            //
            //TwoFieldEditor
            //
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(385, 38);
            this.Controls.Add(_txtName);
            this.Controls.Add(_txtCode);
            this.Name = StringTable.GetResourceString(345067);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 55);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
