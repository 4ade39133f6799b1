#region "Using Directives"
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;
using System.ComponentModel;

#endregion

namespace ActionEnumeration
{
    internal sealed partial class DropDownFieldEditor : System.Windows.Forms.UserControl, IEntityEditor
    {
        #region "Private Members"

        private EditorHelper entityEditorHelper;
        private DropDownEdit _combobox;
        private TxtEdit _txtName;
        private TxtEdit _txtCode;

        #endregion

        #region "Private Variables"
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();
        #endregion

        #region Component Designer generated code

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #endregion
        #region Windows Form Designer generated code

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            _combobox = new DropDownEdit();
            _txtName = new TxtEdit();
            _txtCode = new TxtEdit();
            this.SuspendLayout();
            //
            //_combobox
            //
            _combobox.Button1Enabled = true;
            _combobox.Button1ImageTag = "";
            _combobox.Button1ToolTip = "";
            _combobox.Button1Visible = false;
            _combobox.Button2Enabled = true;
            _combobox.Button2ImageTag = "";
            _combobox.Button2ToolTip = "";
            _combobox.Button2Visible = false;
            _combobox.Caption = StringTable.GetResourceString(329381);
            _combobox.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _combobox.CaptionClickEnabled = false;
            _combobox.CaptionColor = System.Drawing.SystemColors.ControlText;
            _combobox.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            _combobox.CaptionVisible = true;
            _combobox.CaptionWidth = 175;
            _combobox.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            _combobox.DisplayOnly = false;
            _combobox.Dock = DockStyle.Top;
            _combobox.DrawItemHandler = null;
            _combobox.DropDownWidth = 386;
            _combobox.Location = new System.Drawing.Point(3, 51);
            _combobox.MinimumSize = new System.Drawing.Size(0, 25);
            _combobox.Name = StringTable.GetResourceString(329919);
            _combobox.Padding = new System.Windows.Forms.Padding(2);
            _combobox.ReadOnly = false;
            _combobox.Size = new System.Drawing.Size(441, 25);
            _combobox.TabIndex = 2;
            _combobox.Touched = false;
            _combobox.Value = null;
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
            _txtName.Size = new System.Drawing.Size(441, 24);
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
            _txtCode.Size = new System.Drawing.Size(441, 24);
            _txtCode.TabIndex = 0;
            _txtCode.Touched = false;
            _txtCode.Value = null;
            //
            //DropDownFieldEditor
            //
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(427, 68);
            this.Controls.Add(_combobox);
            this.Controls.Add(_txtName);
            this.Controls.Add(_txtCode);
            this.Name = StringTable.GetResourceString(345128);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(447, 88);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
