using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using Tordaza;
namespace ActionEnumeration
{
    partial class HazardSelectionForm
    {
   private System.Windows.Forms.Button cancelButton;
   private System.Windows.Forms.Button includeAndCloseButton;
   private System.Windows.Forms.TabControl tabControl;
   private System.Windows.Forms.TabPage hazardSelectorTabPage;
   private System.Windows.Forms.TabPage sectionSelectorTabPage;
   private System.Windows.Forms.Panel sectionSelectorPanel;
   private System.Windows.Forms.Label sectionSelectorLabel;
   private ClvListView hazardList;
   private ClvColumnHeader codeHeader;
   private ClvColumnHeader hazardTopEventHeader;
   private ClvColumnHeader hazardBuildPhase;
   private System.Windows.Forms.CheckBox includeAllCheckBox;
   private ClvColumnHeader nameHeader;
   private System.Windows.Forms.Panel panel1;
   private System.Windows.Forms.CheckBox[] sectionCheckBoxesList = null;
  private bool updateStateFromConfig = true;
        private System.Windows.Forms.ImageList imageList = null;
    
        /// <summary>
        /// Required designer variable.
        /// </summary>
   private System.ComponentModel.IContainer components = null;
    
        /// <summary>
        /// Releases the Unmanaged resources used by the form and optionally releases the Managed resources.
        /// </summary>
        /// <param name="disposing">True to release both Managed and Unmanaged resources; False to release only Unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
  private void InitializeComponent()
        {
   this.cancelButton = new System.Windows.Forms.Button();
   this.includeAndCloseButton = new System.Windows.Forms.Button();
   this.tabControl = new System.Windows.Forms.TabControl();
   this.hazardSelectorTabPage = new System.Windows.Forms.TabPage();
   this.hazardList = new Tordaza.Windows.Forms.ClvListView();
   this.codeHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
   this.nameHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
   this.hazardTopEventHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
   this.hazardBuildPhase = new Tordaza.Windows.Forms.ClvColumnHeader();
   this.sectionSelectorTabPage = new System.Windows.Forms.TabPage();
   this.sectionSelectorPanel = new System.Windows.Forms.Panel();
   this.sectionSelectorLabel = new System.Windows.Forms.Label();
   this.includeAllCheckBox = new System.Windows.Forms.CheckBox();
   this.panel1 = new System.Windows.Forms.Panel();
   this.tabControl.SuspendLayout();
   this.hazardSelectorTabPage.SuspendLayout();
   this.sectionSelectorTabPage.SuspendLayout();
   this.panel1.SuspendLayout();
   this.SuspendLayout();
   // 
   // cancelButton
   // 
   this.cancelButton.Anchor = global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right;
   this.cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
   this.cancelButton.ImeMode = global::System.Windows.Forms.ImeMode.NoControl;
   this.cancelButton.Location = new global::System.Drawing.Point(627, 10);
   this.cancelButton.Name = "cancelButton";
   this.cancelButton.Size = new global::System.Drawing.Size(95, 23);
   this.cancelButton.TabIndex = 9;
   this.cancelButton.Text = "Cancel";
   this.cancelButton.UseVisualStyleBackColor = true;
   // 
   // includeAndCloseButton
   // 
   this.includeAndCloseButton.Anchor = global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right;
   this.includeAndCloseButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;
   this.includeAndCloseButton.ImeMode = global::System.Windows.Forms.ImeMode.NoControl;
   this.includeAndCloseButton.Location = new global::System.Drawing.Point(526, 10);
   this.includeAndCloseButton.Name = "includeAndCloseButton";
   this.includeAndCloseButton.Size = new global::System.Drawing.Size(95, 23);
   this.includeAndCloseButton.TabIndex = 8;
   this.includeAndCloseButton.Text = "Include && Close";
   this.includeAndCloseButton.UseVisualStyleBackColor = true;
   this.includeAndCloseButton.Click += new global::System.EventHandler(this.includeAndCloseButton_Click);
   // 
   // tabControl
   // 
   this.tabControl.Controls.Add(this.hazardSelectorTabPage);
   this.tabControl.Controls.Add(this.sectionSelectorTabPage);
   this.tabControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
   this.tabControl.Location = new global::System.Drawing.Point(0, 0);
   this.tabControl.Name = "tabControl";
   this.tabControl.SelectedIndex = 0;
   this.tabControl.Size = new global::System.Drawing.Size(734, 468);
   this.tabControl.TabIndex = 14;
   // 
   // hazardSelectorTabPage
   // 
   this.hazardSelectorTabPage.Controls.Add(this.hazardList);
   this.hazardSelectorTabPage.Location = new global::System.Drawing.Point(4, 22);
   this.hazardSelectorTabPage.Name = "hazardSelectorTabPage";
   this.hazardSelectorTabPage.Padding = new global::System.Windows.Forms.Padding(3);
   this.hazardSelectorTabPage.Size = new global::System.Drawing.Size(726, 442);
   this.hazardSelectorTabPage.TabIndex = 0;
   this.hazardSelectorTabPage.Text = "Hazards";
   this.hazardSelectorTabPage.UseVisualStyleBackColor = true;
   // 
   // hazardList
   // 
   this.hazardList.AllowColumnReorder = true;
   this.hazardList.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.codeHeader,
            this.nameHeader,
            this.hazardTopEventHeader,
            this.hazardBuildPhase});
   this.hazardList.Dock = global::System.Windows.Forms.DockStyle.Fill;
   this.hazardList.Location = new global::System.Drawing.Point(3, 3);
   this.hazardList.Name = "hazardList";
   this.hazardList.NonReorderableColumnsFromLeft = 1;
   this.hazardList.ShowPlusMinus = true;
   this.hazardList.ShowRootTreeLines = true;
   this.hazardList.Size = new global::System.Drawing.Size(720, 436);
   this.hazardList.TabIndex = 1;
   this.hazardList.VerticalScrollBarValue = 0;
   this.hazardList.ItemIconClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.hazardList_ItemIconClick);
   // 
   // codeHeader
   // 
   this.codeHeader.BackColor = global::System.Drawing.SystemColors.Control;
   this.codeHeader.Tag = null;
   this.codeHeader.Text = "Code";
   this.codeHeader.Width = 120;
   // 
   // nameHeader
   // 
   this.nameHeader.BackColor = global::System.Drawing.SystemColors.Control;
   this.nameHeader.DisplayIndex = 1;
   this.nameHeader.Tag = null;
   this.nameHeader.Text = "Name";
   this.nameHeader.Width = 225;
   // 
   // hazardTopEventHeader
   // 
   this.hazardTopEventHeader.BackColor = global::System.Drawing.SystemColors.Control;
   this.hazardTopEventHeader.DisplayIndex = 2;
   this.hazardTopEventHeader.Tag = null;
   this.hazardTopEventHeader.Text = "Hazard";
   this.hazardTopEventHeader.Width = 225;
   // 
   // hazardBuildPhase
   // 
   this.hazardBuildPhase.BackColor = global::System.Drawing.SystemColors.Control;
   this.hazardBuildPhase.DisplayIndex = 3;
   this.hazardBuildPhase.Tag = null;
   this.hazardBuildPhase.Text = "Phase";
   this.hazardBuildPhase.Width = 175;
   // 
   // sectionSelectorTabPage
   // 
   this.sectionSelectorTabPage.Controls.Add(this.sectionSelectorPanel);
   this.sectionSelectorTabPage.Controls.Add(this.sectionSelectorLabel);
   this.sectionSelectorTabPage.Location = new global::System.Drawing.Point(4, 22);
   this.sectionSelectorTabPage.Name = "sectionSelectorTabPage";
   this.sectionSelectorTabPage.Padding = new global::System.Windows.Forms.Padding(3);
   this.sectionSelectorTabPage.Size = new global::System.Drawing.Size(726, 485);
   this.sectionSelectorTabPage.TabIndex = 1;
   this.sectionSelectorTabPage.Text = "Analyses";
   this.sectionSelectorTabPage.UseVisualStyleBackColor = true;
   // 
   // sectionSelectorPanel
   // 
   this.sectionSelectorPanel.Location = new global::System.Drawing.Point(20, 46);
   this.sectionSelectorPanel.Name = "sectionSelectorPanel";
   this.sectionSelectorPanel.Size = new global::System.Drawing.Size(269, 313);
   this.sectionSelectorPanel.TabIndex = 14;
   // 
   // sectionSelectorLabel
   // 
   this.sectionSelectorLabel.AutoSize = true;
   this.sectionSelectorLabel.Location = new global::System.Drawing.Point(17, 21);
   this.sectionSelectorLabel.Name = "sectionSelectorLabel";
   this.sectionSelectorLabel.Size = new global::System.Drawing.Size(181, 13);
   this.sectionSelectorLabel.TabIndex = 15;
   this.sectionSelectorLabel.Text = "Select the analyses to be included:";
   // 
   // includeAllCheckBox
   // 
   this.includeAllCheckBox.Dock = global::System.Windows.Forms.DockStyle.Left;
   this.includeAllCheckBox.ImeMode = global::System.Windows.Forms.ImeMode.NoControl;
   this.includeAllCheckBox.Location = new global::System.Drawing.Point(10, 0);
   this.includeAllCheckBox.Name = "includeAllCheckBox";
   this.includeAllCheckBox.Size = new global::System.Drawing.Size(252, 43);
   this.includeAllCheckBox.TabIndex = 12;
   this.includeAllCheckBox.Text = "Include all items from the BowTie file";
   this.includeAllCheckBox.CheckedChanged += new global::System.EventHandler(this.includeAllCheckBox_CheckedChanged);
   // 
   // panel1
   // 
   this.panel1.Controls.Add(this.cancelButton);
   this.panel1.Controls.Add(this.includeAndCloseButton);
   this.panel1.Controls.Add(this.includeAllCheckBox);
   this.panel1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
   this.panel1.Location = new global::System.Drawing.Point(0, 468);
   this.panel1.Name = "panel1";
   this.panel1.Padding = new global::System.Windows.Forms.Padding(10, 0, 0, 0);
   this.panel1.Size = new global::System.Drawing.Size(734, 43);
   this.panel1.TabIndex = 15;
   // 
   // HazardSelectionForm
   // 
   this.AcceptButton = this.includeAndCloseButton;
   this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
   this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
   this.CancelButton = this.cancelButton;
   this.ClientSize = new global::System.Drawing.Size(734, 511);
   this.Controls.Add(this.tabControl);
   this.Controls.Add(this.panel1);
   this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.SizableToolWindow;
   this.Name = "PickListForm";
   this.ShowIcon = false;
   this.ShowInTaskbar = false;
   this.Text = "BowTieXP";
   this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.SaveFormSettings);
   this.tabControl.ResumeLayout(false);
   this.hazardSelectorTabPage.ResumeLayout(false);
   this.sectionSelectorTabPage.ResumeLayout(false);
   this.sectionSelectorTabPage.PerformLayout();
   this.panel1.ResumeLayout(false);
   this.ResumeLayout(false);
  }

        #endregion

  private sealed class ViewState
  {
   public ColumnState[] columnStates;
   public List<NodeState> nodeStates = new List<NodeState>();

   public System.Drawing.Size size;
   public System.Drawing.Point location;
   
   // the keys are references to the currently recognised section types
   public Dictionary<Type, bool> sectionChecked = new Dictionary<Type, bool>();

   public ViewState()
   {
    this.columnStates = new ColumnState[0];
    
    this.size = System.Drawing.Size.Empty;
    this.location = System.Drawing.Point.Empty;
   }

   public void SaveNodeStates(ClvItemCollection items)
   {
    foreach (ClvItem item in items)
    {
     Entity entity = item.Tag as Entity;
     if (entity == null) continue;
     
     Guid itemGuid = entity.Guid;
     
     NodeState itemState = this.nodeStates.FirstOrDefault(arg => arg.Guid == itemGuid);
     if (itemState == null)
     {
      itemState = new NodeState(itemGuid);
      this.nodeStates.Add(itemState);
     }
     itemState.Expanded = item.Expanded;
     itemState.Checked = item.ImageIndex == 1;
     
     this.SaveNodeStates(item.Items);
    }
   }

   internal void SaveState(HazardSelectionForm form, ClvListView lv, CheckBox[] sectionCheckBoxes)
   {
    this.SaveNodeStates(lv.Items);
    
    this.sectionChecked.Clear();
    foreach (CheckBox sectionCheckBox in sectionCheckBoxes)
    {
     ReportSection section = sectionCheckBox.Tag as ReportSection;
     if (section != null) this.sectionChecked.Add(section.GetType(), sectionCheckBox.Checked);
    }
   }
  }

  private sealed class NodeState
  {
   private readonly Guid guid;
   private bool expanded = true;
   private bool isChecked = true;

   public NodeState(Guid guid)
   {
    this.guid = guid;
   }

   public Guid Guid
   {
    get { return this.guid; }
   }
   
   public bool Expanded
   {
    get { return this.expanded;  }
    set { this.expanded = value; }
   }
   
   public bool Checked
   {
    get { return this.isChecked;  }
    set { this.isChecked = value; }
   }
  }

  private sealed class ColumnState
  {
   private readonly int width;
   private readonly System.Windows.Forms.SortOrder sortOrder;

   public ColumnState(int widthParam, System.Windows.Forms.SortOrder sortOrderParam)
   {
    this.width = widthParam;
    this.sortOrder = sortOrderParam;
   }
   
   public int Width
   {
    get { return this.width; }
   }

   public System.Windows.Forms.SortOrder SortOrder
   {
    get { return this.sortOrder; }
   }
  }
 }
}
