namespace ActionEnumeration
{
  public sealed class AdvancedFilterForm : System.Windows.Forms.Form, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl
  {
    // State (not the child):
    private AdvancedDiagramFilter mAdvancedFilter;
    private string mAppTitle = "";

    // Components:
    #region "Components"
    private System.Windows.Forms.Button cancelButton;
    private AdvFilterEditorControl advancedFilterControl1;
    private System.ComponentModel.IContainer components = null;
    #endregion

    #region "Constructor"
    public AdvancedFilterForm()
    {
      Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
      InitializeComponent();
      // Keeps the title loaded from resources, so LoadFromCurrentFile can restore it after
      // ShowFilter has replaced it.
      mAppTitle = Text;
      // Runs the DPI hook once for the starting DPI, since OnDpiChanged fires only on a later
      // change.
      OnThisDeviceDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
    }
    #endregion

    #region "DPI stuff"
#if !MONO
    protected override void OnDpiChanged(System.Windows.Forms.DpiChangedEventArgs e)
    {
      base.OnDpiChanged(e);
      OnThisDeviceDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
    }
#endif

    private void OnThisDeviceDpiChanged(int oldDpi, int newDpi)
    {
    }
    #endregion

    #region "Dispose stuff"
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region "Events"
    public void OnSelectionChanged()
    {
      if (SelectionChanged != null)
        SelectionChanged(this, System.EventArgs.Empty);
    }

    public event System.EventHandler SelectionChanged;
    #endregion

    #region "Interface functions"
    public bool IsOpen
    {
      get
      {
        return true;
      }
      set
      {
        // Setting is not supported; the form always reports itself open.
        throw new System.ApplicationException();
      }
    }
    #endregion

    #region "EventHandler overrides"
    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      // Settings are stored under the same key as the form's Name.
      Tordaza.BowTieXP.Config.Inst.LoadSettings(this, "FormAdvancedFilter");
    }

    protected override void OnClosed(System.EventArgs e)
    {
      base.OnClosed(e);
      Tordaza.BowTieXP.Config.Inst.SaveSettings(this, "FormAdvancedFilter");
    }
    #endregion

    #region "Public function"
    public void LoadFromCurrentFile()
    {
      // With no open case file nothing changes: the previous filter, title and binding stay.
      if (Tordaza.BowTieXP.Config.Inst.CurrentFile != null)
      {
        // Just display the main advanced filter:
        mAdvancedFilter = FilterRegistry.Instance.AdvancedFilter;

        // Update the GUI:
        advancedFilterControl1.EmptyMessageVisible = true;
        Text = mAppTitle;
        advancedFilterControl1.Bind(Tordaza.BowTieXP.Config.Inst.CurrentFile, FilterRegistry.Instance.AdvancedFilter);
      }
    }

    public void ShowFilter(Tordaza.BowTieXP.Data.BowTieCaseFile pBTC, AdvancedDiagramFilter pAF)
    {
      mAdvancedFilter = pAF;
      Text = DiagramStrings.FormEditAdvancedFilter_DisplayProfileFilterSettings;

      // Update the GUI:
      advancedFilterControl1.EmptyMessageVisible = false;
      advancedFilterControl1.Bind(pBTC, pAF);
    }
    #endregion

    #region "Events"
    /// <summary>
    /// Runs on the Load event, so mAdvancedFilter is set only if LoadFromCurrentFile or ShowFilter
    /// was called before showing; otherwise nothing is added.
    /// </summary>
    private void FormAdvancedFilter_Load(object sender, System.EventArgs e)
    {
      if (FeatureFlags.Options.ShowStatusUI)
      {
        if (mAdvancedFilter != null)
        {
          if (mAdvancedFilter.Criteria.Count == 0)
          {
            bool dummy = mAdvancedFilter.AddCriterium(new Tordaza.BowTieXP.Data.AdvFilterCriterium());
          }
        }
      }
    }

    private void cancelButton_Click(object sender, System.EventArgs e)
    {
      // Unbinds first so the editor drops its case file and filter before the form closes.
      advancedFilterControl1.Bind(null, null);
      Close();
    }
    #endregion

    #region "Methods"
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedFilterForm));
			this.cancelButton = new System.Windows.Forms.Button();
			this.advancedFilterControl1 = new AdvFilterEditorControl();
			this.SuspendLayout();
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// advancedFilterControl1
			// 
			resources.ApplyResources(this.advancedFilterControl1, "advancedFilterControl1");
			this.advancedFilterControl1.Name = "advancedFilterControl1";
			this.advancedFilterControl1.EmptyMessageVisible = true;
			this.advancedFilterControl1.Tag = "";
			// 
			// FormAdvancedFilter
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.advancedFilterControl1);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAdvancedFilter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormAdvancedFilter_Load);
			this.ResumeLayout(false);

    }
    #endregion
  }
}
