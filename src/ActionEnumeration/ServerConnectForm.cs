using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


using Tordaza;

using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    sealed class ServerConnectForm : Form
    {
        /// <summary>Key of the message of the day in the server info</summary>
        const string MOTD_KEY = "MOTD";

        #region Windows Form Designer generated code

        private ComboBox m_serverUrlCombo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_Connect;
        private System.Windows.Forms.Button m_CancelButton;
        private ErrorProvider m_errorProvider;
        private System.Windows.Forms.Button m_ClearRecentUrlList;
        private System.Windows.Forms.ToolTip m_ClearRecentServerUrlButtonToolTipControl;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConnectForm));

            m_serverUrlCombo = new ComboBox();
            label1 = new System.Windows.Forms.Label();
            m_Connect = new System.Windows.Forms.Button();
            m_CancelButton = new System.Windows.Forms.Button();
            m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            m_ClearRecentUrlList = new System.Windows.Forms.Button();
            m_ClearRecentServerUrlButtonToolTipControl = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_serverUrlCombo
            // 
            resources.ApplyResources(this.m_serverUrlCombo, StringTable.GetResourceString(161096));
            this.m_serverUrlCombo.Name = StringTable.GetResourceString(161096);
            this.m_serverUrlCombo.TextChanged += new System.EventHandler(this.ServerUrl_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, StringTable.GetResourceString(1437));
            this.label1.Name = StringTable.GetResourceString(1437);
            // 
            // m_Connect
            // 
            resources.ApplyResources(this.m_Connect, StringTable.GetResourceString(3945));
            this.m_Connect.Name = StringTable.GetResourceString(3945);
            this.m_Connect.UseVisualStyleBackColor = true;
            this.m_Connect.Click += new System.EventHandler(this.OnConnectClick);
            // 
            // m_CancelButton
            // 
            resources.ApplyResources(this.m_CancelButton, StringTable.GetResourceString(3913));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Name = StringTable.GetResourceString(3913);
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_ClearRecentUrlList
            // 
            resources.ApplyResources(this.m_ClearRecentUrlList, StringTable.GetResourceString(1405));
            this.m_ClearRecentUrlList.Name = StringTable.GetResourceString(1405);
            this.m_ClearRecentUrlList.Tag = StringTable.GetResourceString(85657);
            this.m_ClearRecentServerUrlButtonToolTipControl.SetToolTip(this.m_ClearRecentUrlList, resources.GetString(StringTable.GetResourceString(161109)));
            this.m_ClearRecentUrlList.UseVisualStyleBackColor = true;
            this.m_ClearRecentUrlList.Click += new System.EventHandler(this.OnClearRecentServerUrlListClick);
            // 
            // ConnectForm
            // 
            this.AcceptButton = this.m_Connect;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_ClearRecentUrlList);
            this.Controls.Add(this.m_serverUrlCombo);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_Connect);
            this.Controls.Add(this.label1);
            this.Name = StringTable.GetResourceString(161140);
            this.ShowInTaskbar = false;
            this.Tag = StringTable.GetResourceString(38602);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region ctor, Dispose

        public ServerConnectForm()
		{
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();

            // The drop-down width is set once the handle exists, hooked before the items are
            // added.
            m_serverUrlCombo.HandleCreated += new EventHandler(OnServerUrlComboHandleCreated);

            // add known sites to list
            m_serverUrlCombo.Items.Clear();
            foreach (string site in BowTieServerCaseFileExchange.Inst.KnownSites)
            {
                int ndx = m_serverUrlCombo.Items.Add(site);
            }

            m_serverUrlCombo.Text = BowTieServerCaseFileExchange.Inst.ServerUrl;

            // Brings the Connect button and the error icon in line with the initial text before
            // the dialog is shown, without relying on the TextChanged event.
            OnServerUrl_TextChanged(null, null);

            // Applies the icon and image sizes for the starting DPI, since the override runs only
            // when the DPI changes.
            OnDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            OnDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void OnDpiChanged(int dpiOld, int dpiNew)
        {
            this.FixFormIcon(32);
            m_ClearRecentUrlList.UpdateOptionalImageFromSvg(16);
        }

        private void OnServerUrlComboHandleCreated(object sender, EventArgs e)
        {
            SiteListPersister.AddDropDownWidth(m_serverUrlCombo);
        }

        private void ServerUrl_TextChanged(object sender, EventArgs e)
        {
            OnServerUrl_TextChanged(null, null);
        }

        private bool OnServerUrl_TextChanged(object sender, EventArgs e)
        {
            // Clears old errors first, so at most one error shows for the current text.
            ClearErrors();

            bool enabled = true;
            if (m_serverUrlCombo.Text.Trim() == StringTable.GetResourceString(161170))
            {
                m_errorProvider.SetError(m_serverUrlCombo, StringResources3.BowTieServerConnectForm_PleaseEnterAValidUrl);
                enabled = false;
            }
            else
            {
                // TestUrlFormat reports a bad format only by throwing, so any exception disables
                // Connect.
                try
                {
                    BowTieServerCaseFileExchange.Inst.TestUrlFormat(m_serverUrlCombo.Text);
                }
                catch { enabled = false; m_errorProvider.SetError(m_serverUrlCombo, StringResources3.BowTieServerConnectForm_InvalidUrl); }
            }

            m_errorProvider.SetIconAlignment(m_serverUrlCombo, ErrorIconAlignment.MiddleLeft);

            m_Connect.Enabled = enabled;
            return enabled;
        }

        private void ClearErrors()
        {
            m_errorProvider.Clear();
        }

        private void OnConnectClick(object sender, EventArgs e)
        {
            // Only closes the dialog with OK; the caller decides whether to call TestConnection.
            DialogResult = DialogResult.OK;
        }
        public string ServerUrl
        {
            get
            {
                // Returns the text untrimmed, exactly as typed.
                return m_serverUrlCombo.Text;
            }
        }
        /// <summary>
        /// Writes the typed address into the shared logon profile before testing, so it stays there
        /// even when the test fails. Success needs a non-empty server info dictionary; the message
        /// box appears only if that info holds a non-empty entry under the looked-up key.
        /// </summary>
        public bool TestConnection(IWin32Window parent)
        {
            
            Cursor old = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            BowTieServerCaseFileExchange.Inst.LogonProfile.SetDeviceName();
            BowTieServerCaseFileExchange.Inst.LogonProfile.ServerUrl = m_serverUrlCombo.Text;
            bool success = false;

            // With no owner given, this dialog becomes the owner of any prompts and messages.
            if (parent == null) parent = this;
            if (BowTieServerCaseFileExchange.Inst.AssertConnection(parent, false))
            {
                Dictionary<string, string> props = BowTieServerCaseFileExchange.Inst.GetDbInfo(parent);
                success = props != null && props.Keys.Count > 0;
                if (success) {
                    if (props.ContainsKey(StringTable.GetResourceString(161068)) && !String.IsNullOrEmpty(props[StringTable.GetResourceString(161068)]))
                    {
                        string msg = props[StringTable.GetResourceString(161068)];
                        MessageBox.Show(parent, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            Cursor.Current = old;

            return success;
        }

        private string FormatMessage1(Dictionary<string, string> props)
        {
            if (props.ContainsKey(StringTable.GetResourceString(161068)))
                return props[StringTable.GetResourceString(161068)];
                   else return StringResources3.BowTieServerConnectForm_ConnectionSucceeded;
        }

        private string FormatMessageBox(Dictionary<string, string> props)
        {
            StringBuilder sb = new StringBuilder();

            if (props.ContainsKey(StringTable.GetResourceString(161068)))
            {
                sb.AppendLine(props[StringTable.GetResourceString(161068)]);
                sb.AppendLine();
            }
            foreach (string k in props.Keys)
            {
                if (k != StringTable.GetResourceString(161068))
                    sb.AppendLine(String.Format(StringTable.GetResourceString(161077), k, props[k]));
            }
            return sb.ToString();
        }
        private void OnClearRecentServerUrlListClick(object sender, EventArgs e)
        {
            m_serverUrlCombo.Items.Clear();
            // Empties both the drop-down and the shared known-site list; the typed text is left as
            // it is.
            BowTieServerCaseFileExchange.Inst.KnownSites.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion
    }
}
