/*
 * Shows a resizable dialog that lists clipboard exchange errors. Callers set ClipboardErrors
 * before showing the form. The Load handler sorts those messages, drops repeats and adds one list
 * item for each distinct message. OnLoad then restores the saved window, column width and sort
 * settings, and OnClosed saves them again, keyed by the form's Name and the fixed "ListView1" key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using System.Collections.Generic;
using Tordaza;

namespace ActionEnumeration
{
    /// <summary>
    /// Shows the errors that occurred while exchanging data through the clipboard.
    /// </summary>
    sealed class IpcClipboardErrorsForm : System.Windows.Forms.Form
    {
        Panel _panel;
        ClvListView _lvErrors;
        ImageList _imageList;
        Button _okButton;
        ClvColumnHeader _errorsColumnHeader;
        Label _label;
        /// <summary>
        /// Starts empty, so the Load handler adds nothing when no errors were set. A null value set
        /// through ClipboardErrors is also handled there.
        /// </summary>
        protected string[] ClipboardErrorItems = new string[0];
        IContainer components = null;

        public IpcClipboardErrorsForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();

            // Replaces the header text applied from resources with the text from
            // ReportListViewIds.
            _lvErrors.Columns[0].Text = ReportListViewIds.FormShowIpcClipboardErrors_Errors;
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
           get 
           {
               // Starts from the base parameters so these bits are added to the styles the form
               // already computes. Together they give the FixedDialog form a resizable border.
               CreateParams cp = base.CreateParams;
               cp.Style |= 0x40000;   // WS_SIZEBOX
               cp.ExStyle |= 0x1;     // WS_EX_DLGMODALFRAME
               return cp;
           }
        }

        /// <summary>
        /// The errors to show in the list
        /// </summary>
        public string[] ClipboardErrors
        {
            get
            {
                return ClipboardErrorItems;
            }
            set
            {
                ClipboardErrorItems = value;
            }
        }

        void ConnectivityViewForm_Load(object sender, EventArgs e)
        {
            _lvErrors.BeginUpdate();

            _lvErrors.Items.Clear();

            List<string> errorList = new List<string>();

            if (ClipboardErrorItems != null)
            {
                foreach (string s in ClipboardErrorItems)
                    errorList.Add(s);
            }

            // Sorting first makes the list show messages in order. For example, {"b","a","b"}
            // becomes {"a","b","b"}, and the loop below reduces it to {"a","b"}.
            errorList.Sort();

            List<string> errors2 = new List<string>();
            // remove duplicates...
            foreach (string s in errorList)
            {
                string t = s; 
                if (!errors2.Contains(t))
                {
                    errors2.Add(t);
                }
            }

            // ... and add the errors to the list view
            foreach (string s in errors2)
            {
                ClvItem item = new ClvItem(s);
                _lvErrors.Items.Add(item);
            }

            _lvErrors.EndUpdate();

        }
        /// <summary>
        /// Applies the saved settings after loading
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, so the list is filled before the saved column widths and
            // sort are restored onto it.
            base.OnLoad(e);

            LoadSettings();
        }

        /// <summary>
        /// Stores the settings after closing
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Uses the same Name and list key as LoadSettings, so the stored values match on the
            // next load.
            SaveSettings();
        }

        /// <summary>
        /// Loads the saved window and list settings
        /// </summary>
        void LoadSettings()
        {
            Tordaza.BowTieXP.Config.Inst.LoadSettings(this, this.Name);
            ViewStateStore.Instance.TryRestoreColumnWidths(_lvErrors, this.Name, "ListView1");
            ViewStateStore.Instance.RestoreSort(_lvErrors, this.Name, "ListView1");
        }

        /// <summary>
        /// Saves the window and list settings
        /// </summary>
        void SaveSettings()
        {
            Tordaza.BowTieXP.Config.Inst.SaveSettings(this, this.Name);
            ViewStateStore.Instance.SaveColumnWidths(_lvErrors, this.Name, "ListView1");
            ViewStateStore.Instance.CaptureSort(_lvErrors, this.Name, "ListView1");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IpcClipboardErrorsForm));
            this._okButton = new Button();
            this._lvErrors = new ClvListView();
            this._errorsColumnHeader = new ClvColumnHeader();
            this._label = new Label();
            this._panel = new Panel();
            this._imageList = new ImageList(this.components);
            this._panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, StringTable.GetResourceString(3945));
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = StringTable.GetResourceString(3945);
            // 
            // _lvErrors
            // 
            this._lvErrors.Columns.AddRange(new ClvColumnHeader[] { this._errorsColumnHeader });
            resources.ApplyResources(this._lvErrors, StringTable.GetResourceString(2938));
            this._lvErrors.HideSelection = false;
            this._lvErrors.Name = StringTable.GetResourceString(2938);
            this._lvErrors.NonReorderableColumnsFromLeft = 1;
            this._lvErrors.ShowPlusMinus = true;
            this._lvErrors.ShowRootTreeLines = true;
            this._lvErrors.ShowTreeLines = true;
            this._lvErrors.VerticalScrollBarValue = 0;
            // 
            // _errorsColumnHeader
            // 
            this._errorsColumnHeader.BackColor = SystemColors.Control;
            this._errorsColumnHeader.SortDataType = SortDataType.String;
            this._errorsColumnHeader.Tag = null;
            resources.ApplyResources(this._errorsColumnHeader, StringTable.GetResourceString(85359));
            this._errorsColumnHeader.Width = 450;
            // 
            // _label
            // 
            resources.ApplyResources(this._label, StringTable.GetResourceString(1437));
            this._label.Name = StringTable.GetResourceString(1437);
            // 
            // _panel
            // 
            this._panel.Controls.Add(this._okButton);
            resources.ApplyResources(this._panel, StringTable.GetResourceString(1495));
            this._panel.Name = StringTable.GetResourceString(1495);
            // 
            // _imageList
            // 
            this._imageList.ImageStream = (ImageListStreamer)resources.GetObject(StringTable.GetResourceString(85457));
            this._imageList.TransparentColor = Color.Transparent;
            this._imageList.Images.SetKeyName(0, "");
            this._imageList.Images.SetKeyName(1, "");
            this._imageList.Images.SetKeyName(2, "");
            // 
            // IpcClipboardErrorsForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this._okButton;
            this.Controls.Add(this._lvErrors);
            this.Controls.Add(this._panel);
            this.Controls.Add(this._label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(90732);
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.ConnectivityViewForm_Load);
            this._panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
