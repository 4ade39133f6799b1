namespace ActionEnumeration
{
  partial class CaseFileSelector
  {
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.GroupBox gbMain;
    private System.Windows.Forms.GroupBox gbSelectedItem;
    private System.Windows.Forms.Label lCaseFileFileName;
    private System.Windows.Forms.Label lCaseFileName;
    private System.Windows.Forms.GroupBox gbSelectedItem2;
    private System.Windows.Forms.Label lCaseFileName2;
    private System.Windows.Forms.Label lCaseFileFileName2;
    private System.Windows.Forms.Button bOpen;
    private System.Windows.Forms.Panel pTop;
    private Tordaza.Windows.Forms.ClvListView clvCaseFiles;
    private Tordaza.Windows.Forms.ClvColumnHeader chName;
    private System.Windows.Forms.Panel pRight;
    private System.Windows.Forms.Splitter splitter;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Label lType;
    private System.Windows.Forms.Label lType2;
    private System.Windows.Forms.Button bRemove;
    private System.Windows.Forms.Button bAdd;
    private System.Windows.Forms.Label lTitle;

    /**<summary>Releases the resources used by the control.</summary>*/
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /**<summary>Initializes the control.</summary>*/
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseFileSelector));
      this.gbMain = new System.Windows.Forms.GroupBox();
      this.bOpen = new System.Windows.Forms.Button();
      this.gbSelectedItem = new System.Windows.Forms.GroupBox();
      this.lType = new System.Windows.Forms.Label();
      this.lCaseFileName = new System.Windows.Forms.Label();
      this.lCaseFileFileName = new System.Windows.Forms.Label();
      this.gbSelectedItem2 = new System.Windows.Forms.GroupBox();
      this.lType2 = new System.Windows.Forms.Label();
      this.lCaseFileName2 = new System.Windows.Forms.Label();
      this.lCaseFileFileName2 = new System.Windows.Forms.Label();
      this.pTop = new System.Windows.Forms.Panel();
      this.clvCaseFiles = new Tordaza.Windows.Forms.ClvListView();
      this.chName = new Tordaza.Windows.Forms.ClvColumnHeader();
      this.lTitle = new System.Windows.Forms.Label();
      this.pRight = new System.Windows.Forms.Panel();
      this.splitter = new System.Windows.Forms.Splitter();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.bRemove = new System.Windows.Forms.Button();
      this.bAdd = new System.Windows.Forms.Button();
      this.gbMain.SuspendLayout();
      this.gbSelectedItem.SuspendLayout();
      this.gbSelectedItem2.SuspendLayout();
      this.pTop.SuspendLayout();
      this.pRight.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbMain
      // 
      resources.ApplyResources(this.gbMain, "gbMain");
      this.gbMain.Controls.Add(this.bOpen);
      this.gbMain.Name = "gbMain";
      this.gbMain.TabStop = false;
      // 
      // bOpen
      // 
      this.bOpen.AllowDrop = true;
      resources.ApplyResources(this.bOpen, "bOpen");
      this.bOpen.Name = "bOpen";
      this.bOpen.Tag = "black";
      this.toolTip.SetToolTip(this.bOpen, resources.GetString("bOpen.ToolTip"));
      this.bOpen.Click += new System.EventHandler(this.bOpen_Click);
      // 
      // gbSelectedItem
      // 
      resources.ApplyResources(this.gbSelectedItem, "gbSelectedItem");
      this.gbSelectedItem.Controls.Add(this.lType);
      this.gbSelectedItem.Controls.Add(this.lCaseFileName);
      this.gbSelectedItem.Controls.Add(this.lCaseFileFileName);
      this.gbSelectedItem.Name = "gbSelectedItem";
      this.gbSelectedItem.TabStop = false;
      // 
      // lType
      // 
      resources.ApplyResources(this.lType, "lType");
      this.lType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lType.ForeColor = System.Drawing.Color.DarkBlue;
      this.lType.Name = "lType";
      // 
      // lCaseFileName
      // 
      resources.ApplyResources(this.lCaseFileName, "lCaseFileName");
      this.lCaseFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lCaseFileName.ForeColor = System.Drawing.Color.DarkBlue;
      this.lCaseFileName.Name = "lCaseFileName";
      // 
      // lCaseFileFileName
      // 
      resources.ApplyResources(this.lCaseFileFileName, "lCaseFileFileName");
      this.lCaseFileFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lCaseFileFileName.ForeColor = System.Drawing.Color.DarkBlue;
      this.lCaseFileFileName.Name = "lCaseFileFileName";
      // 
      // gbSelectedItem2
      // 
      resources.ApplyResources(this.gbSelectedItem2, "gbSelectedItem2");
      this.gbSelectedItem2.Controls.Add(this.lType2);
      this.gbSelectedItem2.Controls.Add(this.lCaseFileName2);
      this.gbSelectedItem2.Controls.Add(this.lCaseFileFileName2);
      this.gbSelectedItem2.Name = "gbSelectedItem2";
      this.gbSelectedItem2.TabStop = false;
      // 
      // lType2
      // 
      resources.ApplyResources(this.lType2, "lType2");
      this.lType2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lType2.ForeColor = System.Drawing.Color.DarkBlue;
      this.lType2.Name = "lType2";
      // 
      // lCaseFileName2
      // 
      resources.ApplyResources(this.lCaseFileName2, "lCaseFileName2");
      this.lCaseFileName2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lCaseFileName2.ForeColor = System.Drawing.Color.DarkBlue;
      this.lCaseFileName2.Name = "lCaseFileName2";
      // 
      // lCaseFileFileName2
      // 
      resources.ApplyResources(this.lCaseFileFileName2, "lCaseFileFileName2");
      this.lCaseFileFileName2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lCaseFileFileName2.ForeColor = System.Drawing.Color.DarkBlue;
      this.lCaseFileFileName2.Name = "lCaseFileFileName2";
      // 
      // pTop
      // 
      this.pTop.Controls.Add(this.gbMain);
      this.pTop.Controls.Add(this.clvCaseFiles);
      this.pTop.Controls.Add(this.lTitle);
      resources.ApplyResources(this.pTop, "pTop");
      this.pTop.Name = "pTop";
      // 
      // clvCaseFiles
      // 
      resources.ApplyResources(this.clvCaseFiles, "clvCaseFiles");
      this.clvCaseFiles.AutoSizeLastColumn = true;
      this.clvCaseFiles.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.chName});
      this.clvCaseFiles.ColumnSortColor = System.Drawing.Color.White;
      this.clvCaseFiles.Name = "clvCaseFiles";
      this.clvCaseFiles.NonReorderableColumnsFromLeft = 1;
      this.clvCaseFiles.ShowPlusMinus = true;
      this.clvCaseFiles.ShowTreeLines = true;
      this.clvCaseFiles.VerticalScrollBarValue = 0;
      this.clvCaseFiles.DoubleClick += new System.EventHandler(this.clvCaseFiles_DoubleClick);
      // 
      // chName
      // 
      this.chName.BackColor = System.Drawing.SystemColors.Control;
      this.chName.Tag = null;
      this.chName.Width = 219;
      // 
      // lTitle
      // 
      resources.ApplyResources(this.lTitle, "lTitle");
      this.lTitle.Name = "lTitle";
      // 
      // pRight
      // 
      this.pRight.Controls.Add(this.gbSelectedItem);
      this.pRight.Controls.Add(this.gbSelectedItem2);
      resources.ApplyResources(this.pRight, "pRight");
      this.pRight.Name = "pRight";
      // 
      // splitter
      // 
      resources.ApplyResources(this.splitter, "splitter");
      this.splitter.Name = "splitter";
      this.splitter.TabStop = false;
      this.splitter.LocationChanged += new System.EventHandler(this.splitter_LocationChanged);
      // 
      // bRemove
      // 
      resources.ApplyResources(this.bRemove, "bRemove");
      this.bRemove.Name = "bRemove";
      this.bRemove.UseVisualStyleBackColor = true;
      this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
      // 
      // bAdd
      // 
      resources.ApplyResources(this.bAdd, "bAdd");
      this.bAdd.Name = "bAdd";
      this.bAdd.UseVisualStyleBackColor = true;
      this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
      // 
      // CaseFileSelector
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.bAdd);
      this.Controls.Add(this.bRemove);
      this.Controls.Add(this.pTop);
      this.Controls.Add(this.splitter);
      this.Controls.Add(this.pRight);
      this.Name = "SelectCaseFilesControl";
      resources.ApplyResources(this, "$this");
      this.SizeChanged += new System.EventHandler(this.SelectCasFilesControl_SizeChanged);
      this.gbMain.ResumeLayout(false);
      this.gbSelectedItem.ResumeLayout(false);
      this.gbSelectedItem2.ResumeLayout(false);
      this.pTop.ResumeLayout(false);
      this.pRight.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
