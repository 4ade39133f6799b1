namespace ActionEnumeration
{

    /// <summary>
    /// Print and Preview both close with OK, so callers check Commit to tell them apart; Cancel
    /// leaves Commit untouched, so check DialogResult first.
    /// </summary>
    public sealed class ConfirmDialog : System.Windows.Forms.Form
    {
        #region デザイナー用フィールド

        private System.Windows.Forms.Button BtnPreview;
        private System.Windows.Forms.Button BtnPrint;
        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.ToolTip toolTip;

        private System.ComponentModel.IContainer components = null;

        #endregion デザイナー用フィールド

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmDialog));
            BtnPreview = new System.Windows.Forms.Button();
            BtnPrint = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            toolTip = new System.Windows.Forms.ToolTip(components);
            SuspendLayout();
            // 
            // BtnPreview
            // 
            resources.ApplyResources(BtnPreview, StringTable.GetResourceString(14140));
            BtnPreview.Name = StringTable.GetResourceString(14140);
            BtnPreview.Tag = StringTable.GetResourceString(14179);
            toolTip.SetToolTip(BtnPreview, resources.GetString(StringTable.GetResourceString(14208)));
            BtnPreview.UseVisualStyleBackColor = true;
            BtnPreview.Click += new System.EventHandler(this.BtnPreview_Click);
            // 
            // BtnPrint
            // 
            resources.ApplyResources(BtnPrint, StringTable.GetResourceString(14263));
            BtnPrint.Name = StringTable.GetResourceString(14263);
            BtnPrint.Tag = StringTable.GetResourceString(14290);
            toolTip.SetToolTip(BtnPrint, resources.GetString(StringTable.GetResourceString(14315)));
            BtnPrint.UseVisualStyleBackColor = true;
            BtnPrint.Click += new System.EventHandler(this.BtnPrint_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(btnCancel, StringTable.GetResourceString(3913));
            btnCancel.Name = StringTable.GetResourceString(3913);
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // FrmFilledDsPrint
            // 
            AcceptButton = BtnPrint;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            Controls.Add(btnCancel);
            Controls.Add(BtnPrint);
            Controls.Add(BtnPreview);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.GetResourceString(14358);
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }

        #endregion Windows フォーム デザイナーで生成されたコード

        public ConfirmDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            // Runs after InitializeComponent because it needs the buttons to exist.
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
            //初期化
            DialogResult = System.Windows.Forms.DialogResult.None;
        }
#if !MONO
        protected override void OnDpiChanged(System.Windows.Forms.DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            // Button images are rebuilt after base handling whenever the window's DPI changes.
            UpdateDpiImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void UpdateDpiImages(int oldDpi, int newDpi)
        {
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(BtnPreview, 28);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(BtnPrint, 28);
        }

        //印刷の実行の有無
        public bool Commit { get; private set; }

        //印刷ボタン(Ceck後)
        private void BtnPrint_Click(object sender, System.EventArgs e)
        {
            //印刷の実行
            Commit = true;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        //キャンセルボタン
        private void BtnCancel_Click(object sender, System.EventArgs e)
        {
            // Escape also ends up here, since btnCancel is the form's CancelButton.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        //プレビューボタン
        private void BtnPreview_Click(object sender, System.EventArgs e)
        {
            //印刷しない
            Commit = false;
            // Set explicitly so that reusing the dialog after a Print click still reports a
            // preview.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
