using Tordaza.BowTieXP.Data;
using System;
using System.Text;
using System.Windows.Forms;


namespace ActionEnumeration
{
    partial class DisplayOptionsDialog
    {
        private Button button1;
        private Button buttonApply;
        private ComboBox comboBoxProfile;
        private Label label6;
        private Button buttonSetOptions;
        private ToolTip toolTip;
        private DiagramOptionsPanel diagramDisplayOptionsControl1;
        private Panel panel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayOptionsDialog));
            this.button1 = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.comboBoxProfile = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonSetOptions = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.diagramDisplayOptionsControl1 = new ActionEnumeration.DiagramOptionsPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // comboBoxProfile
            // 
            resources.ApplyResources(this.comboBoxProfile, "comboBoxProfile");
            this.comboBoxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProfile.FormattingEnabled = true;
            this.comboBoxProfile.Name = "comboBoxProfile";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // buttonSetOptions
            // 
            resources.ApplyResources(this.buttonSetOptions, "buttonSetOptions");
            this.buttonSetOptions.Name = "buttonSetOptions";
            this.buttonSetOptions.Tag = "SvgIcon:M26.59 29.31c2.22-1.29 5.45-2.49 8.07-2.53-0.33-1.71-1.8-3.35-3.53-3.88-0.54-3.54-0.23-7.52 1.62-10.440s5.64-4.58 8.81-4.62c-0.18-1.71-1.66-3.2-3.330-3.66-0.88 0.69-2.3 0.43-3.26-0.24-3.81 1.09-5.4 6.64-5.450 9.6-0.11 6.3 8.1 7.98 8.44 14.41 0.543 10.242 9.162 18.213 19.419 17.924 10.267 0.301 18.885-7.691 19.409-17.934 0.31-6.533 8.127-8.573 8.45-14.4-0.82-0.62-1.3-1.15-1.31-2.14 0.96-1.28 1.4-1.78 1.76-1.16 1.93 0.47 3.44 2.06 3.65 3.79-0.43 2.94-2.6 4.54-4.74 6.34 1.7 0.48 3.54 1.58 4.16 3.31 0.35 1.8-0.58 4.39-2.72 4.57-1.39-0.02-1.68-1.42-1.97-2.42-0.38-0.95-1.36-1.610-2.37-1.59-1.08 0.07-2.31 0.64-2.34 1.82 1.3 1.52 3.11 2.76 3.15 4.96-0.15 2.05-3.04 2.48-4.29 3.92-0.59 0.39-1.78 0.1-1.44-0.84 1.98-1.73-1.39-2.39-0.76-4.53 0.11-0.79-0.83-1.23-1.47-1.41-1.12-0.23-2.51-0.16-3.03 0.97 0.8 1.73 3.12 2.91 2.54 4.9-0.83 1.57-3.16 1.41-4.45 0.975-0.73-0.215-1.535-0.575-1.96-0.665-0.135 2.23 0.21 6.44-1.92 8.09-2.92 1.49-3.75-1.96-5.97-1.65-1.9 0.35-4.16 2.12-5.9 0.98-1.93-0.99-3.125-3.345-5.68-3.36-1.06 0.03-2.7 0.07-3.03 1.34 1.553 1.714 3.498 2.69 4.076 5.083 0.453 1.182 0.694 2.432 0.844 3.884-0.28 0.023 2.328 3.032-0.17 2.038-1.58-0.71-1.41-1.92-3.03-2.89-1.92-0.8-4.37-0.28-5.83-2.03-0.85-1.15 4.18-1.6 2.91-2.94-0.48-0.37-1.17-0.24-1.68-0.04-1.38 0.46-2.61 1.35-4.08 1.63-1.131-0.914-2.851 0.63-4.047 0.02-1.057-0.43-2.733-0.546-3.243-1.75 1.25-1.18 2.85-1.85 4.49-2.34-0.38-0.97-1.41-1.65-2.48-1.64-1.53-0.12-2.1 1.11-2.88 2.07-1.68 0.1-3.81-0.87-4.22-2.7-0.114-0.191-0.486-1.536-0.319-0.844-0.178-0.738 0.347 1.44 0.084 0.35-0.06-0.09 0.02-0.62 0.04-0.32 0.2-1.8 1.95-3.22 3.78-3.29-0.48-1.45-2.9-2.41-2.47-4.39 2.01-2.9 6.42-2.33 8.67-0.03 1.96 4.32 8.93 6.69 12.31 2.77 3.7-5.4 8.76-9.4 14.97-11.58zM32.06 20.62c4.35-3.85 8.76-7.62 13.15-11.44 1.97 2.07 3.94 4.14 5.91 6.22-3.37 4.4-6.7 8.82-10.09 13.19-4.75-2.53-8.12-6.85-8.97-11.97z |transform:scale(.78 .78) rotate(28 32 32)|font-family:'FontAwesome' |";
            this.toolTip.SetToolTip(this.buttonSetOptions, resources.GetString("buttonSetOptions.ToolTip"));
            this.buttonSetOptions.Click += new System.EventHandler(this.buttonSetOptions_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.buttonApply);
            this.panel1.Controls.Add(this.comboBoxProfile);
            this.panel1.Controls.Add(this.buttonSetOptions);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // diagramDisplayOptionsControl1
            // 
            this.diagramDisplayOptionsControl1.DisplayOptions = null;
            resources.ApplyResources(this.diagramDisplayOptionsControl1, "diagramDisplayOptionsControl1");
            this.diagramDisplayOptionsControl1.Name = "diagramDisplayOptionsControl1";
            this.diagramDisplayOptionsControl1.RaiseFontChanges = false;
            // 
            // DisplayOptionsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.button1;
            this.Controls.Add(this.diagramDisplayOptionsControl1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDiagramDisplaySwitchboard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DisplayOptionsDialog_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DisplayOptionsDialog_FormClosed);
            this.Load += new System.EventHandler(this.DisplayOptionsDialog_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
