using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    partial class EntityPickerForm
    {
        private IContainer components = null;

        private TextBox m_FilterText;
        private ClvListView m_clvListView1;
        private CheckBox m_FlatList_CheckBox;
        private Button m_Star_Button;
        private Button m_Help_Button;
        private Button m_Cancel_Button;
        private Button m_Ok_Button;
        private PictureBox m_Help_Label;
        private Panel m_Top_Panel;
        private Panel m_Bottom_Panel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EntityPickerForm));
            this.m_FilterText = new TextBox();
            this.m_clvListView1 = new ClvListView();
            this.m_FlatList_CheckBox = new CheckBox();
            this.m_Star_Button = new Button();
            this.m_Help_Button = new Button();
            this.m_Cancel_Button = new Button();
            this.m_Ok_Button = new Button();
            this.m_Help_Label = new PictureBox();
            this.m_Top_Panel = new Panel();
            this.m_Bottom_Panel = new Panel();
            ((ISupportInitialize)(this.m_Help_Label)).BeginInit();
            this.m_Top_Panel.SuspendLayout();
            this.m_Bottom_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_FilterText
            // 
            this.m_FilterText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_FilterText.Location = new Point(369, 12);
            this.m_FilterText.Name = StringTable.GetResourceString(3717);
            this.m_FilterText.Size = new Size(187, 20);
            this.m_FilterText.TabIndex = 4;
            this.m_FilterText.TextChanged += new System.EventHandler(this.SelectAll);
            // 
            // m_clvListView1
            // 
            this.m_clvListView1.AllowColumnReorder = true;
            this.m_clvListView1.AllowDrop = true;
            this.m_clvListView1.AllowMultiColumnSort = true;
            this.m_clvListView1.AllowMultiSelect = true;
            this.m_clvListView1.ColumnSortColor = Color.WhiteSmoke;
            this.m_clvListView1.Dock = DockStyle.Fill;
            this.m_clvListView1.HideSelection = false;
            this.m_clvListView1.Location = new Point(0, 41);
            this.m_clvListView1.Name = StringTable.GetResourceString(3752);
            this.m_clvListView1.NonReorderableColumnsFromLeft = 1;
            this.m_clvListView1.Size = new Size(559, 471);
            this.m_clvListView1.TabIndex = 6;
            this.m_clvListView1.VerticalScrollBarValue = 0;
            // 
            // m_FlatList_CheckBox
            // 
            this.m_FlatList_CheckBox.AutoSize = true;
            this.m_FlatList_CheckBox.ImeMode = ImeMode.NoControl;
            this.m_FlatList_CheckBox.Location = new Point(12, 6);
            this.m_FlatList_CheckBox.Name = StringTable.GetResourceString(3777);
            this.m_FlatList_CheckBox.Size = new Size(99, 17);
            this.m_FlatList_CheckBox.TabIndex = 9;
            this.m_FlatList_CheckBox.Text = StringTable.GetResourceString(3812);
            this.m_FlatList_CheckBox.UseVisualStyleBackColor = true;
            this.m_FlatList_CheckBox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // m_Star_Button
            // 
            this.m_Star_Button.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(3847))));
            this.m_Star_Button.ImeMode = ImeMode.NoControl;
            this.m_Star_Button.Location = new Point(511, 3);
            this.m_Star_Button.Name = StringTable.GetResourceString(3548);
            this.m_Star_Button.Size = new Size(42, 31);
            this.m_Star_Button.TabIndex = 8;
            this.m_Star_Button.Tag = StringTable.GetResourceString(3070);
            // 
            // m_Help_Button
            // 
            this.m_Help_Button.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(3882))));
            this.m_Help_Button.ImeMode = ImeMode.NoControl;
            this.m_Help_Button.Location = new Point(466, 3);
            this.m_Help_Button.Name = StringTable.GetResourceString(3494);
            this.m_Help_Button.Size = new Size(42, 31);
            this.m_Help_Button.TabIndex = 7;
            this.m_Help_Button.Tag = StringTable.GetResourceString(3134);
            // 
            // m_Cancel_Button
            // 
            this.m_Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_Cancel_Button.DialogResult = DialogResult.Cancel;
            this.m_Cancel_Button.ImeMode = ImeMode.NoControl;
            this.m_Cancel_Button.Location = new Point(452, 54);
            this.m_Cancel_Button.Name = StringTable.GetResourceString(3913);
            this.m_Cancel_Button.Size = new Size(89, 23);
            this.m_Cancel_Button.TabIndex = 11;
            this.m_Cancel_Button.Text = StringTable.GetResourceString(3932);
            // 
            // m_Ok_Button
            // 
            this.m_Ok_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_Ok_Button.DialogResult = DialogResult.OK;
            this.m_Ok_Button.Enabled = false;
            this.m_Ok_Button.ImeMode = ImeMode.NoControl;
            this.m_Ok_Button.Location = new Point(356, 54);
            this.m_Ok_Button.Name = StringTable.GetResourceString(3945);
            this.m_Ok_Button.Size = new Size(90, 23);
            this.m_Ok_Button.TabIndex = 10;
            this.m_Ok_Button.Text = StringTable.GetResourceString(3956);
            this.m_Ok_Button.Click += new System.EventHandler(this.OkClicked);
            // 
            // m_Help_Label
            // 
            this.m_Help_Label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_Help_Label.Enabled = false;
            this.m_Help_Label.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(3961))));
            this.m_Help_Label.ImageLocation = "";
            this.m_Help_Label.ImeMode = ImeMode.NoControl;
            this.m_Help_Label.Location = new Point(347, 13);
            this.m_Help_Label.Name = StringTable.GetResourceString(4000);
            this.m_Help_Label.Size = new Size(16, 16);
            this.m_Help_Label.TabIndex = 12;
            this.m_Help_Label.TabStop = false;
            this.m_Help_Label.Tag = StringTable.GetResourceString(4027);
            // 
            // m_Top_Panel
            // 
            this.m_Top_Panel.Controls.Add(this.m_FilterText);
            this.m_Top_Panel.Controls.Add(this.m_Help_Label);
            this.m_Top_Panel.Dock = DockStyle.Top;
            this.m_Top_Panel.Location = new Point(0, 0);
            this.m_Top_Panel.Name = StringTable.GetResourceString(1495);
            this.m_Top_Panel.Size = new Size(559, 41);
            this.m_Top_Panel.TabIndex = 13;
            // 
            // m_Bottom_Panel
            // 
            this.m_Bottom_Panel.Controls.Add(this.m_FlatList_CheckBox);
            this.m_Bottom_Panel.Controls.Add(this.m_Help_Button);
            this.m_Bottom_Panel.Controls.Add(this.m_Cancel_Button);
            this.m_Bottom_Panel.Controls.Add(this.m_Ok_Button);
            this.m_Bottom_Panel.Controls.Add(this.m_Star_Button);
            this.m_Bottom_Panel.Dock = DockStyle.Bottom;
            this.m_Bottom_Panel.Location = new Point(0, 512);
            this.m_Bottom_Panel.Name = StringTable.GetResourceString(4068);
            this.m_Bottom_Panel.Size = new Size(559, 87);
            this.m_Bottom_Panel.TabIndex = 14;
            // 
            // EntityPickerForm
            // 
            this.AcceptButton = this.m_Ok_Button;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.m_Cancel_Button;
            this.ClientSize = new Size(559, 599);
            this.Controls.Add(this.m_clvListView1);
            this.Controls.Add(this.m_Bottom_Panel);
            this.Controls.Add(this.m_Top_Panel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(314, 435);
            this.Name = StringTable.GetResourceString(375642);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.EntityPickerForm_FormClosing);
            ((ISupportInitialize)(this.m_Help_Label)).EndInit();
            this.m_Top_Panel.ResumeLayout(false);
            this.m_Top_Panel.PerformLayout();
            this.m_Bottom_Panel.ResumeLayout(false);
            this.m_Bottom_Panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
