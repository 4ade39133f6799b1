using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class WorkInstructionInputEditor : UserControl
    {
        #region Fields

        private System.ComponentModel.IContainer components = null;
        private Panel textPanel;
        private Panel choicePanel;
        private CheckBox choiceMultiple;
        private Label choicesLabel;
        private TextBox choices;
        private Panel typePanel;
        private CheckBox textMultiple;
        private Panel listPanel;
        private Button listButton1;
        private Button listButton2;
        private Label columnsLabel;
        private ListView listColumns;
        private ColumnHeader listColumnName;
        private ColumnHeader listColumnType;
        private GroupBox groupBox1;
        private RadioButton choiceType;
        private RadioButton textType;
        private RadioButton listType;
        private Panel panel1;

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.textPanel = new System.Windows.Forms.Panel();
            this.choicePanel = new System.Windows.Forms.Panel();
            this.choiceMultiple = new System.Windows.Forms.CheckBox();
            this.choicesLabel = new System.Windows.Forms.Label();
            this.choices = new System.Windows.Forms.TextBox();
            this.typePanel = new System.Windows.Forms.Panel();
            this.textMultiple = new System.Windows.Forms.CheckBox();
            this.listPanel = new System.Windows.Forms.Panel();
            this.listButton1 = new System.Windows.Forms.Button();
            this.listButton2 = new System.Windows.Forms.Button();
            this.columnsLabel = new System.Windows.Forms.Label();
            this.listColumns = new System.Windows.Forms.ListView();
            this.listColumnName = new System.Windows.Forms.ColumnHeader();
            this.listColumnType = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.choiceType = new System.Windows.Forms.RadioButton();
            this.textType = new System.Windows.Forms.RadioButton();
            this.listType = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textPanel.SuspendLayout();
            this.choicePanel.SuspendLayout();
            this.typePanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textPanel
            // 
            this.textPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textPanel.Controls.Add(this.choicePanel);
            this.textPanel.Controls.Add(this.typePanel);
            this.textPanel.Controls.Add(this.listPanel);
            this.textPanel.Location = new System.Drawing.Point(4, 52);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(448, 352);
            this.textPanel.TabIndex = 3;
            // 
            // choicePanel
            // 
            this.choicePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.choicePanel.Controls.Add(this.choiceMultiple);
            this.choicePanel.Controls.Add(this.choicesLabel);
            this.choicePanel.Controls.Add(this.choices);
            this.choicePanel.Location = new System.Drawing.Point(0, 37);
            this.choicePanel.Name = "choicePanel";
            this.choicePanel.Size = new System.Drawing.Size(448, 128);
            this.choicePanel.TabIndex = 9;
            this.choicePanel.Visible = false;
            // 
            // choiceMultiple
            // 
            this.choiceMultiple.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.choiceMultiple.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.choiceMultiple.Location = new System.Drawing.Point(6, 108);
            this.choiceMultiple.Name = "choiceMultiple";
            this.choiceMultiple.Size = new System.Drawing.Size(220, 17);
            this.choiceMultiple.TabIndex = 2;
            this.choiceMultiple.Text = "Allow multiple choices";
            this.choiceMultiple.UseVisualStyleBackColor = true;
            // 
            // choicesLabel
            // 
            this.choicesLabel.AutoSize = true;
            this.choicesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.choicesLabel.Location = new System.Drawing.Point(3, 8);
            this.choicesLabel.Name = "choicesLabel";
            this.choicesLabel.Size = new System.Drawing.Size(136, 13);
            this.choicesLabel.TabIndex = 0;
            this.choicesLabel.Text = "Options (one per line)";
            // 
            // choices
            // 
            this.choices.AcceptsReturn = true;
            this.choices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.choices.CausesValidation = false;
            this.choices.Location = new System.Drawing.Point(6, 29);
            this.choices.Multiline = true;
            this.choices.Name = "choices";
            this.choices.Size = new System.Drawing.Size(439, 73);
            this.choices.TabIndex = 1;
            // 
            // typePanel
            // 
            this.typePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typePanel.Controls.Add(this.textMultiple);
            this.typePanel.Location = new System.Drawing.Point(0, 0);
            this.typePanel.Name = "typePanel";
            this.typePanel.Size = new System.Drawing.Size(448, 31);
            this.typePanel.TabIndex = 0;
            // 
            // textMultiple
            // 
            this.textMultiple.AutoSize = true;
            this.textMultiple.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textMultiple.Location = new System.Drawing.Point(6, 11);
            this.textMultiple.Name = "textMultiple";
            this.textMultiple.Size = new System.Drawing.Size(113, 17);
            this.textMultiple.TabIndex = 0;
            this.textMultiple.Text = "Multiple lines text";
            this.textMultiple.UseVisualStyleBackColor = true;
            // 
            // listPanel
            // 
            this.listPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listPanel.Controls.Add(this.listButton1);
            this.listPanel.Controls.Add(this.listButton2);
            this.listPanel.Controls.Add(this.columnsLabel);
            this.listPanel.Controls.Add(this.listColumns);
            this.listPanel.Location = new System.Drawing.Point(0, 172);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(448, 177);
            this.listPanel.TabIndex = 10;
            this.listPanel.Visible = false;
            // 
            // listButton1
            // 
            this.listButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.listButton1.Enabled = false;
            this.listButton1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.listButton1.Location = new System.Drawing.Point(84, 151);
            this.listButton1.Name = "listButton1";
            this.listButton1.Size = new System.Drawing.Size(75, 23);
            this.listButton1.TabIndex = 2;
            this.listButton1.Text = "Remove";
            this.listButton1.UseVisualStyleBackColor = true;
            this.listButton1.Click += new System.EventHandler(this.listButton1_Click);
            // 
            // listButton2
            // 
            this.listButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.listButton2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.listButton2.Location = new System.Drawing.Point(3, 151);
            this.listButton2.Name = "listButton2";
            this.listButton2.Size = new System.Drawing.Size(75, 23);
            this.listButton2.TabIndex = 1;
            this.listButton2.Text = "Add";
            this.listButton2.UseVisualStyleBackColor = true;
            this.listButton2.Click += new System.EventHandler(this.listButton2_Click);
            // 
            // columnsLabel
            // 
            this.columnsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.columnsLabel.AutoSize = true;
            this.columnsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.columnsLabel.Location = new System.Drawing.Point(3, 11);
            this.columnsLabel.Name = "columnsLabel";
            this.columnsLabel.Size = new System.Drawing.Size(50, 13);
            this.columnsLabel.TabIndex = 1;
            this.columnsLabel.Text = "Columns:";
            // 
            // listColumns
            // 
            this.listColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.listColumnName,
            this.listColumnType});
            this.listColumns.FullRowSelect = true;
            this.listColumns.HideSelection = false;
            this.listColumns.Location = new System.Drawing.Point(6, 35);
            this.listColumns.Name = "listColumns";
            this.listColumns.Size = new System.Drawing.Size(439, 110);
            this.listColumns.TabIndex = 0;
            this.listColumns.UseCompatibleStateImageBehavior = false;
            this.listColumns.View = System.Windows.Forms.View.Details;
            this.listColumns.SelectedIndexChanged += new System.EventHandler(this.listColumns_SelectedIndexChanged);
            this.listColumns.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listColumns_MouseDoubleClick);
            // 
            // listColumnName
            // 
            this.listColumnName.Text = "Name";
            this.listColumnName.Width = 296;
            // 
            // listColumnType
            // 
            this.listColumnType.Text = "Type";
            this.listColumnType.Width = 110;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.choiceType);
            this.groupBox1.Controls.Add(this.textType);
            this.groupBox1.Controls.Add(this.listType);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(448, 47);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Type";
            // 
            // choiceType
            // 
            this.choiceType.AutoSize = true;
            this.choiceType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.choiceType.Location = new System.Drawing.Point(78, 19);
            this.choiceType.Name = "choiceType";
            this.choiceType.Size = new System.Drawing.Size(58, 17);
            this.choiceType.TabIndex = 1;
            this.choiceType.Text = "Choices";
            this.choiceType.UseVisualStyleBackColor = true;
            this.choiceType.CheckedChanged += new System.EventHandler(this.choiceType_CheckedChanged);
            // 
            // textType
            // 
            this.textType.AutoSize = true;
            this.textType.Checked = true;
            this.textType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textType.Location = new System.Drawing.Point(6, 19);
            this.textType.Name = "textType";
            this.textType.Size = new System.Drawing.Size(46, 17);
            this.textType.TabIndex = 0;
            this.textType.TabStop = true;
            this.textType.Text = "Text";
            this.textType.UseVisualStyleBackColor = true;
            this.textType.CheckedChanged += new System.EventHandler(this.textType_CheckedChanged);
            // 
            // listType
            // 
            this.listType.AutoSize = true;
            this.listType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.listType.Location = new System.Drawing.Point(161, 19);
            this.listType.Name = "listType";
            this.listType.Size = new System.Drawing.Size(41, 17);
            this.listType.TabIndex = 2;
            this.listType.Text = "List";
            this.listType.UseVisualStyleBackColor = true;
            this.listType.CheckedChanged += new System.EventHandler(this.listType_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.textPanel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(457, 408);
            this.panel1.TabIndex = 4;
            // 
            // WorkInstructionTypeControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panel1);
            this.Name = "WorkInstructionTypeControl";
            this.Size = new System.Drawing.Size(457, 408);
            this.textPanel.ResumeLayout(false);
            this.choicePanel.ResumeLayout(false);
            this.choicePanel.PerformLayout();
            this.typePanel.ResumeLayout(false);
            this.typePanel.PerformLayout();
            this.listPanel.ResumeLayout(false);
            this.listPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
