namespace ActionEnumeration
{
    public sealed partial class FileAssociationDialog
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(FileAssociationDialog));
            this.questionLabel = new global::System.Windows.Forms.Label();
            this.alwaysOpenCheckBox = new global::System.Windows.Forms.CheckBox();
            this.yesButton = new global::System.Windows.Forms.Button();
            this.noButton = new global::System.Windows.Forms.Button();
            this.buttonPanel = new global::System.Windows.Forms.Panel();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // questionLabel
            // 
            resources.ApplyResources(this.questionLabel, global::ActionEnumeration.StringTable.GetResourceString(1437));
            this.questionLabel.Name = global::ActionEnumeration.StringTable.GetResourceString(1437);
            // 
            // alwaysOpenCheckBox
            // 
            resources.ApplyResources(this.alwaysOpenCheckBox, global::ActionEnumeration.StringTable.GetResourceString(487479));
            this.alwaysOpenCheckBox.Name = global::ActionEnumeration.StringTable.GetResourceString(487479);
            this.alwaysOpenCheckBox.UseVisualStyleBackColor = true;
            // 
            // yesButton
            // 
            resources.ApplyResources(this.yesButton, global::ActionEnumeration.StringTable.GetResourceString(6538));
            this.yesButton.DialogResult = global::System.Windows.Forms.DialogResult.Yes;
            this.yesButton.Name = global::ActionEnumeration.StringTable.GetResourceString(6538);
            this.yesButton.UseVisualStyleBackColor = true;
            // 
            // noButton
            // 
            resources.ApplyResources(this.noButton, global::ActionEnumeration.StringTable.GetResourceString(6527));
            this.noButton.DialogResult = global::System.Windows.Forms.DialogResult.No;
            this.noButton.Name = global::ActionEnumeration.StringTable.GetResourceString(6527);
            this.noButton.UseVisualStyleBackColor = true;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.noButton);
            this.buttonPanel.Controls.Add(this.alwaysOpenCheckBox);
            this.buttonPanel.Controls.Add(this.yesButton);
            resources.ApplyResources(this.buttonPanel, global::ActionEnumeration.StringTable.GetResourceString(1495));
            this.buttonPanel.Name = global::ActionEnumeration.StringTable.GetResourceString(1495);
            // 
            // FileAssociationDialog
            // 
            this.AcceptButton = this.yesButton;
            resources.ApplyResources(this, global::ActionEnumeration.StringTable.GetResourceString(1508));
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.noButton;
            this.Controls.Add(this.questionLabel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = global::ActionEnumeration.StringTable.GetResourceString(487510);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = global::System.Windows.Forms.SizeGripStyle.Hide;
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private global::System.Windows.Forms.Label questionLabel;
        private global::System.Windows.Forms.Button yesButton;
        private global::System.Windows.Forms.Button noButton;
        public global::System.Windows.Forms.CheckBox alwaysOpenCheckBox;
        private global::System.Windows.Forms.Panel buttonPanel;

        #endregion
    }
}
