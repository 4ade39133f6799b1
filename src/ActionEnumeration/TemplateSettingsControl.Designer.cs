namespace ActionEnumeration
{
    public sealed partial class TemplateSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(TemplateSettingsControl));
            this.defaultTemplateRadioButton = new global::System.Windows.Forms.RadioButton();
            this.templateLinkLabel = new global::System.Windows.Forms.LinkLabel();
            this.browseButton = new global::System.Windows.Forms.Button();
            this.customTemplateRadioButton = new global::System.Windows.Forms.RadioButton();
            this.templatePathTextBox = new global::System.Windows.Forms.TextBox();
            this.paperSizeLabel = new global::System.Windows.Forms.Label();
            this.paperSizeComboBox = new global::System.Windows.Forms.ComboBox();
            this.insertAsEmfCheckBox = new global::System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // defaultTemplateRadioButton
            // 
            this.defaultTemplateRadioButton.Checked = true;
            resources.ApplyResources(this.defaultTemplateRadioButton, global::ActionEnumeration.StringTable.GetResourceString(371843));
            this.defaultTemplateRadioButton.Name = global::ActionEnumeration.StringTable.GetResourceString(371843);
            this.defaultTemplateRadioButton.TabStop = true;
            this.defaultTemplateRadioButton.UseVisualStyleBackColor = true;
            this.defaultTemplateRadioButton.CheckedChanged += new global::System.EventHandler(this.templateRadioButton_CheckedChanged);
            // 
            // templateLinkLabel
            // 
            resources.ApplyResources(this.templateLinkLabel, global::ActionEnumeration.StringTable.GetResourceString(371728));
            this.templateLinkLabel.Name = global::ActionEnumeration.StringTable.GetResourceString(371728);
            this.templateLinkLabel.TabStop = true;
            this.templateLinkLabel.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.templateLinkLabel_LinkClicked);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, global::ActionEnumeration.StringTable.GetResourceString(371864));
            this.browseButton.Name = global::ActionEnumeration.StringTable.GetResourceString(371864);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new global::System.EventHandler(this.browseButton_Click);
            // 
            // customTemplateRadioButton
            // 
            resources.ApplyResources(this.customTemplateRadioButton, global::ActionEnumeration.StringTable.GetResourceString(371816));
            this.customTemplateRadioButton.Name = global::ActionEnumeration.StringTable.GetResourceString(371816);
            this.customTemplateRadioButton.UseVisualStyleBackColor = true;
            this.customTemplateRadioButton.CheckedChanged += new global::System.EventHandler(this.templateRadioButton_CheckedChanged);
            // 
            // templatePathTextBox
            // 
            this.templatePathTextBox.BackColor = global::System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.templatePathTextBox, global::ActionEnumeration.StringTable.GetResourceString(371773));
            this.templatePathTextBox.Name = global::ActionEnumeration.StringTable.GetResourceString(371773);
            this.templatePathTextBox.ReadOnly = true;
            this.templatePathTextBox.Click += new global::System.EventHandler(this.templatePathTextBox_Click);
            // 
            // paperSizeLabel
            // 
            resources.ApplyResources(this.paperSizeLabel, global::ActionEnumeration.StringTable.GetResourceString(487573));
            this.paperSizeLabel.Name = global::ActionEnumeration.StringTable.GetResourceString(487573);
            // 
            // paperSizeComboBox
            // 
            this.paperSizeComboBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.paperSizeComboBox.FormattingEnabled = true;
            this.paperSizeComboBox.Items.AddRange(new object[] {
            resources.GetString(global::ActionEnumeration.StringTable.GetResourceString(487598)),
            resources.GetString(global::ActionEnumeration.StringTable.GetResourceString(487633))});
            resources.ApplyResources(this.paperSizeComboBox, global::ActionEnumeration.StringTable.GetResourceString(487670));
            this.paperSizeComboBox.Name = global::ActionEnumeration.StringTable.GetResourceString(487670);
            this.paperSizeComboBox.SelectedIndexChanged += new global::System.EventHandler(this.paperSizeComboBox_SelectedIndexChanged);
            // 
            // insertAsEmfCheckBox
            // 
            resources.ApplyResources(this.insertAsEmfCheckBox, global::ActionEnumeration.StringTable.GetResourceString(487693));
            this.insertAsEmfCheckBox.Checked = true;
            this.insertAsEmfCheckBox.CheckState = global::System.Windows.Forms.CheckState.Checked;
            this.insertAsEmfCheckBox.Name = global::ActionEnumeration.StringTable.GetResourceString(487693);
            this.insertAsEmfCheckBox.UseVisualStyleBackColor = true;
            this.insertAsEmfCheckBox.CheckedChanged += new global::System.EventHandler(this.insertAsEmfCheckBox_CheckedChanged);
            // 
            // TemplateSettingsControl
            // 
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.insertAsEmfCheckBox);
            this.Controls.Add(this.paperSizeComboBox);
            this.Controls.Add(this.paperSizeLabel);
            this.Controls.Add(this.templateLinkLabel);
            this.Controls.Add(this.templatePathTextBox);
            this.Controls.Add(this.customTemplateRadioButton);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.defaultTemplateRadioButton);
            this.Name = global::ActionEnumeration.StringTable.GetResourceString(487724);
            resources.ApplyResources(this, global::ActionEnumeration.StringTable.GetResourceString(1508));
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::System.Windows.Forms.RadioButton defaultTemplateRadioButton;
        private global::System.Windows.Forms.LinkLabel templateLinkLabel;
        private global::System.Windows.Forms.Button browseButton;
        private global::System.Windows.Forms.RadioButton customTemplateRadioButton;
        private global::System.Windows.Forms.TextBox templatePathTextBox;
        private global::System.Windows.Forms.Label paperSizeLabel;
        private global::System.Windows.Forms.ComboBox paperSizeComboBox;
        private global::System.Windows.Forms.CheckBox insertAsEmfCheckBox;
    }
}
