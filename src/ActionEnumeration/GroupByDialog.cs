/*
 * Lets the user choose grouping options for one entity type and hands them back typed. The caller
 * passes the available and preselected groupings to LoadGroupBys, shows the dialog, and after OK
 * reads GetGroupBys with the same type argument. The choices are copied out of the panel only in
 * the OK click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class GroupByDialog : Form
  {
    private BowTieCaseFile caseFile = null;

    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    private GroupingPanel groupingPanel;
    private System.Windows.Forms.Panel buttonPanel;
    private System.Windows.Forms.Panel separatorPanel;
    private IGroupByParms[] groupBys = null;
    private System.ComponentModel.IContainer components = null;

    public GroupByDialog()
    {
      Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

      InitializeComponent();
      // Read once at construction; when no file is current, LoadGroupBys returns without loading
      // the panel or setting the caption.
      caseFile = Config.Inst.CurrentFile;
    }

    public void LoadGroupBys<T>(IEnumerable<IGroupByParms<T>> availableGroupBys, IGroupByParms<T>[] selectedGroupBys = null) where T : Entity
    {
      if (caseFile == null)
        return;
      Type entityType = typeof(T);
      this.Text = string.Format(ResourceStrings.FormGroupByDialog_Group0By, caseFile.GetPluralTypeDescription(entityType));
      groupingPanel.LoadGroupings<T>(availableGroupBys, selectedGroupBys);
    }

    /// <summary>
    /// Returns null, not an empty array, when OK was never clicked; each stored grouping is cast to
    /// the typed interface, so a type argument that does not match the stored groupings throws
    /// InvalidCastException.
    /// </summary>
    public IGroupByParms<T>[] GetGroupBys<T>()
    {
      if (groupBys == null) return null;
      List<IGroupByParms<T>> result = new List<IGroupByParms<T>>();
      foreach (IGroupByParms groupByParms in groupBys)
        result.Add((IGroupByParms<T>)groupByParms);
      return result.ToArray();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      // Snapshot taken before DialogResult closes the dialog, so GetGroupBys still works after the
      // panel is gone.
      groupBys = groupingPanel.GetSelectedGroupings();
      DialogResult = DialogResult.OK;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupByDialog));
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.groupingPanel = new GroupingPanel();
      this.buttonPanel = new System.Windows.Forms.Panel();
      this.separatorPanel = new System.Windows.Forms.Panel();
      this.buttonPanel.SuspendLayout();
      this.SuspendLayout();

      resources.ApplyResources(this.cancelButton, StringTable.GetResourceString(3913));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = StringTable.GetResourceString(3913);

      resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = StringTable.GetResourceString(3945);
      this.okButton.Click += new System.EventHandler(this.okButton_Click);

      resources.ApplyResources(this.groupingPanel, StringTable.GetResourceString(480043));
      this.groupingPanel.Name = StringTable.GetResourceString(480043);

      this.buttonPanel.Controls.Add(this.cancelButton);
      this.buttonPanel.Controls.Add(this.okButton);
      resources.ApplyResources(this.buttonPanel, StringTable.GetResourceString(1495));
      this.buttonPanel.Name = StringTable.GetResourceString(1495);

      resources.ApplyResources(this.separatorPanel, StringTable.GetResourceString(4068));
      this.separatorPanel.Name = StringTable.GetResourceString(4068);

      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, StringTable.GetResourceString(1508));
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.groupingPanel);
      this.Controls.Add(this.separatorPanel);
      this.Controls.Add(this.buttonPanel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = StringTable.GetResourceString(480074);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.buttonPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
