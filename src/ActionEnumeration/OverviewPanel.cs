/*
 * Provides one shared docked panel, created on first use, that shows a read-only miniature of the
 * main diagram view. Construction applies the designer resources, then adds a GoOverview that
 * fills the panel, observes BowTieDiagramView.Instance.View and rescales itself whenever it is
 * resized. Keystrokes are offered to the main menu's command handling before the normal control
 * processing. Subscribers to SelectionChanged are notified through the public OnSelectionChanged.
 */
using Tordaza.BowTieXP.Data.UI;

    using Tordaza.BowTieXP;
    using Northwoods.Go;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

namespace ActionEnumeration {
    
public sealed class OverviewPanel : UserControl, IBowTieDockableControl
{

    
    /// <summary>
    /// The shared panel, created by Instance the first time it is read and returned on every later
    /// read.
    /// </summary>
    private static OverviewPanel instance;


    
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private System.EventHandler selectionChanged;


    
    /// <summary>
    /// The overview control that CreateOverview adds to the panel; internal so other classes in the
    /// assembly can reach it.
    /// </summary>
    internal GoOverview overview = null;
    
    /// <summary>
    /// Cleared when the panel is reopened through IsOpen.
    /// </summary>
    private bool pendingUpdate = false;
    
    private bool isOpen = true;

    private IContainer components = null;

    /// <summary>
    /// Private so that Instance is the only way to obtain a panel.
    /// </summary>
    private OverviewPanel()
    {
        this.InitializeComponent();
        this.InitializeOverview();
    }

    public static OverviewPanel Instance
    {
        get
        {
            if (OverviewPanel.instance == null)
                OverviewPanel.instance = new OverviewPanel();
            return OverviewPanel.instance;
        }
    }

    /// <summary>
    /// If the main menu handler reports the key as handled, the key is consumed here and base
    /// processing is skipped.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (Config.Inst.ProcessCmdKeyForMainMenu(this, ref msg, keyData)) return true;
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitializeOverview()
    {
        this.CreateOverview();
    }

    private void CreateOverview()
    {
        this.overview = new GoOverview();
        this.overview.AllowCopy = false;
        this.overview.AllowDelete = false;
        this.overview.AllowDrop = false;
        this.overview.AllowEdit = false;
        this.overview.AllowInsert = false;
        this.overview.AllowKey = false;
        this.overview.AllowLink = false;
        this.overview.BackColor = System.Drawing.Color.White;
        this.overview.Location = new System.Drawing.Point(0, 0);
        this.overview.Name = @"_goOverview";
        this.overview.Size = new System.Drawing.Size(288, 150);
        this.overview.TabIndex = 0;
        this.overview.Text = @"Process Overview";
        this.overview.Dock = DockStyle.Fill;
        this.overview.ShowHorizontalScrollBar = GoViewScrollBarVisibility.Hide;
        this.overview.ShowVerticalScrollBar = GoViewScrollBarVisibility.Hide;
        // Binds the overview to the main diagram view, so BowTieDiagramView.Instance must be
        // usable when the panel is first created.
        this.overview.Observed = BowTieDiagramView.Instance.View;
        // Keeps the whole observed diagram visible after every resize, including those caused by
        // the Fill docking.
        this.overview.SizeChanged += new EventHandler(Overview_SizeChanged);
        this.Controls.Add(this.overview);
    }

    
public event System.EventHandler SelectionChanged
{
    
// Lock-free subscribe: reads the delegate, builds the combined one and stores it only if no other
// thread changed the field meanwhile, otherwise retries with the new value.
add
    {
        System.EventHandler previous;
        System.EventHandler current = this.selectionChanged;
        do
        {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, value);
            current = System.Threading.Interlocked.CompareExchange(ref this.selectionChanged, combined, previous);
        }
        while ((object) current != (object) previous);
    }
    

remove
    {
        System.EventHandler previous;
        System.EventHandler current = this.selectionChanged;
        do
        {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, value);
            current = System.Threading.Interlocked.CompareExchange(ref this.selectionChanged, combined, previous);
        }
        while ((object) current != (object) previous);
    }
}


    public void OnSelectionChanged()
    {
        // With no subscribers nothing happens; otherwise each handler receives this panel and
        // fresh EventArgs.
        if ((object) this.selectionChanged != null) this.selectionChanged((object)this, new EventArgs());
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            // Only a real change is acted on; reopening while an update is pending clears the
            // pending flag.
            if (isOpen != value)
            {
                isOpen = value;
                if (isOpen && pendingUpdate)
                {
                    pendingUpdate = false;
                }
            }
        }
    }

    private void Overview_SizeChanged(Object sender, EventArgs e)
    {
        this.overview.RescaleToFit();
    }

    protected override void Dispose(bool disposing)
    {
        // Designer components are released only on an explicit Dispose; the finalizer path only
        // runs the base cleanup.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverviewPanel));
        this.SuspendLayout();
        // 
        // OverviewPanel
        // 
        this.Name = "OverviewPanel";
        resources.ApplyResources(this, "$this");
        this.ResumeLayout(false);

    }
}
}
