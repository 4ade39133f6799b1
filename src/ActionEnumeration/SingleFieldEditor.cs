/*
 * A user control that edits an entity through a single name box. The constructor builds the box,
 * records it with a caption in controlTags and then registers the editor with EditorRegistry. The
 * caption map is exposed through BindingManager. Toggling IsReadOnly stores the flag and passes
 * this control and EntityEditorHelper to ControlStateHelper, so EntityEditorHelper should be
 * assigned before that point.
 */
#region "Using Directives"
using System.Windows.Forms;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;

#endregion

namespace ActionEnumeration
{
    internal sealed class SingleFieldEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        #region "Private Members"

        private EditorHelper entityEditorHelper;
        private TxtEdit _txtName;

        #endregion

        #region "Private Variables"
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();
        #endregion

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        #region "Constructors"

        public SingleFieldEditor()
            : base()
        {
            // InitializeComponent must run before Initialise because it creates _txtName;
            // InitialiseProperties would otherwise add a null field to controlTags.
            this.InitializeComponent();
            this.Initialise();
        }
        #endregion

        private void Initialise()
        {
            this.InitialiseProperties();
            // Runs after InitialiseProperties, so _txtName already has its caption entry when the
            // editor is registered.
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
                    // The flag is set before the helper runs, so IsReadOnly reads as true during
                    // the SetReadOnly call.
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

        /// <summary>
        /// Stays null until assigned, and IsReadOnly hands it to ControlStateHelper as it is, so set
        /// it before toggling IsReadOnly.
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            // Returns the same map instance every time, so callers see the entries added in
            // InitialiseProperties, and any changes they make reach this editor.
            get { return controlTags; }
        }

        private void InitialiseProperties()
        {
            // This caption comes from a different resource id than the one InitializeComponent
            // sets on _txtName.Caption, so the two texts need not match.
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
            // base.Dispose still disposes _txtName through the Controls collection.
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
        /// SuspendLayout and ResumeLayout(false) stop layout from running after each property set.
        /// Heights fit as follows: 3 padding plus a 24-pixel box gives 27 for AutoScrollMinSize,
        /// and with the bottom padding of 3 the total of 30 fits inside the 31-pixel control.
        /// </summary>
        private void InitializeComponent()
        {
            _txtName = new TxtEdit();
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
            _txtName.Location = new System.Drawing.Point(3, 3);
            _txtName.MinimumSize = new System.Drawing.Size(0, 24);
            _txtName.MultiLine = false;
            _txtName.Name = StringTable.GetResourceString(320060);
            _txtName.Padding = new System.Windows.Forms.Padding(2);
            _txtName.ReadOnly = false;
            _txtName.Size = new System.Drawing.Size(445, 24);
            _txtName.TabIndex = 0;
            _txtName.Touched = false;
            _txtName.Value = null;
            //
            //SingleFieldEditor
            //
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(445, 27);
            this.Controls.Add(_txtName);
            this.Name = StringTable.GetResourceString(345022);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(450, 31);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
