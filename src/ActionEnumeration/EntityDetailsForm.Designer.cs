using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
    partial class EntityDetailsForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityDetailsForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.lblFooter = new System.Windows.Forms.LinkLabel();
            this.ucCircularRelationSelect = new DiagramCanvas();
            this.lblShowing = new System.Windows.Forms.Label();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.lbInfoLabel = new System.Windows.Forms.Label();
            this.lbCellContents = new System.Windows.Forms.Label();
            this.lbReference = new System.Windows.Forms.Label();
            this.panelCanvas = new System.Windows.Forms.Panel();
            this.panelCloseButton = new System.Windows.Forms.Panel();
            this.panelInfo.SuspendLayout();
            this.panelCanvas.SuspendLayout();
            this.panelCloseButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lblFooter
            // 
            resources.ApplyResources(this.lblFooter, "lblFooter");
            this.lblFooter.Name = "lblFooter";
            // 
            // ucCircularRelationSelect
            // 
            this.ucCircularRelationSelect.CurrentWorkBowTie = null;
            resources.ApplyResources(this.ucCircularRelationSelect, "ucCircularRelationSelect");
            this.ucCircularRelationSelect.Name = "ucCircularRelationSelect";
            // 
            // lblShowing
            // 
            resources.ApplyResources(this.lblShowing, "lblShowing");
            this.lblShowing.Name = "lblShowing";
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.lbInfoLabel);
            this.panelInfo.Controls.Add(this.lbCellContents);
            this.panelInfo.Controls.Add(this.lbReference);
            this.panelInfo.Controls.Add(this.lblShowing);
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            // 
            // lbInfoLabel
            // 
            resources.ApplyResources(this.lbInfoLabel, "lbInfoLabel");
            this.lbInfoLabel.Name = "lbInfoLabel";
            // 
            // lbCellContents
            // 
            resources.ApplyResources(this.lbCellContents, "lbCellContents");
            this.lbCellContents.Name = "lbCellContents";
            // 
            // lbReference
            // 
            resources.ApplyResources(this.lbReference, "lbReference");
            this.lbReference.Name = "lbReference";
            // 
            // panelCanvas
            // 
            this.panelCanvas.Controls.Add(this.ucCircularRelationSelect);
            resources.ApplyResources(this.panelCanvas, "panelCanvas");
            this.panelCanvas.Name = "panelCanvas";
            // 
            // panelCloseButton
            // 
            this.panelCloseButton.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panelCloseButton, "panelCloseButton");
            this.panelCloseButton.Name = "panelCloseButton";
            // 
            // EntityDetailsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.panelCanvas);
            this.Controls.Add(this.panelInfo);
            this.Controls.Add(this.lblFooter);
            this.Controls.Add(this.panelCloseButton);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "SimpleBarDetailsForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SDetailsForm_FormClosing);
            this.panelInfo.ResumeLayout(false);
            this.panelCanvas.ResumeLayout(false);
            this.panelCloseButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private LinkLabel lblFooter;
        private DiagramCanvas ucCircularRelationSelect;
        private Button btnClose;
        private Label lbInfoLabel;
        private Label lbCellContents;
        private Label lbReference;
        private Label lblShowing;
        private Panel panelInfo;
        private Panel panelCanvas;
        private Panel panelCloseButton;
    }
}
