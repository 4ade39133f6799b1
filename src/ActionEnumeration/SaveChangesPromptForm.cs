#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

#endregion

namespace ActionEnumeration
{
    /// <summary>
    /// Asks the user how to deal with unsaved changes.
    /// </summary>
    public sealed class SaveChangesPromptForm : System.Windows.Forms.Form
    {
        #region Enums
        /// <summary>
        /// Cancel is the first member, so it is also the field's default value. The constructor
        /// sets it explicitly as well.
        /// </summary>
        public enum PromptAction { Cancel, Save, Discard, Continue };
        #endregion

        #region UI Elements
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button saveExitButton;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button discardButton;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Fields
        PromptReason iReason;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        PromptAction iActionToPerform;
        #endregion

        public SaveChangesPromptForm()
        {
#pragma warning disable WFO5001
            //
            // Required for Windows Form Designer support
            //
            DpiTools.PatchDpi(this);
            InitializeComponent();
            // This assigns the field directly rather than going through Reason. The message label
            // therefore keeps its designer text until a caller sets Reason.
            iReason = PromptReason.CloseServerFile;
            // Only the button handlers change this value. Closing the form any other way, such as
            // with the title bar close box, reports Cancel.
            ActionToPerform = PromptAction.Cancel;
			Text=CurrentSession.EntityUrls.ProdTitleAndVerStrPart;
            // The old and new DPI are equal here. The call renders the SVG images once at the
            // current DPI before the form is first shown.
            UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi()); // required to correctly set initial state
#pragma warning restore WFO5001
            
        }

#pragma warning disable WFO5001
        /// <summary>
        /// Images are rendered again whenever the form moves to a monitor with a different DPI.
        /// </summary>
#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e) {
            base.OnDpiChanged(e);
            UpdateImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif
#pragma warning restore WFO5001

        private void UpdateImages(int oldDPI, int newDPI) {
            pictureBox.UpdateOptionalImageFromSvg(32);
            DpiTools.FixFormIcon(this, 32);
            saveExitButton.UpdateOptionalImageFromSvg(32);
            discardButton.UpdateOptionalImageFromSvg(32);
            continueButton.UpdateOptionalImageFromSvg(32);
        }

        /// <summary>
        /// The reason the prompt is shown; sets the message text.
        /// </summary>
        public PromptReason Reason
        {
            get { return iReason; }
            set
            {
                iReason = value;
                UpdateMessage();
            }
        }

        /// <summary>
        /// Enum property reflecting the action chosen by the user
        /// </summary>
        public PromptAction ActionToPerform
        {
            get { return iActionToPerform; }
            // The value is set only by the constructor and the button handlers.
            private set { iActionToPerform = value; }
        }

        /// <summary>
        /// A reason that the switch does not list leaves the label blank.
        /// </summary>
        private void UpdateMessage()
        {
            string message = "";
            switch (iReason)
            {
                case PromptReason.CloseServerFile:
                    message = StringResources3.BTSFilePromptSaveOptionsDialog_BeforeClosingThisServerFilePlease;
                    break;
                case PromptReason.CreateNewFile:
                    message = StringResources3.BTSFilePromptSaveOptionsDialog_BeforeCreatingANewFilePleasePerform;
                    break;
                case PromptReason.ExitApplication:
                    message = StringResources3.BTSFilePromptSaveOptionsDialog_BeforeExitingTheApplicationPlease;
                    break;
                case PromptReason.OpenAnotherFile:
                    message = StringResources3.BTSFilePromptSaveOptionsDialog_BeforeOpeningAnotherFilePlease;
                    break;
                case PromptReason.OpenTestFile:
                    message = StringResources3.BTSFilePromptSaveOptionsDialog_BeforeOpeningTheTestFilePlease;
                    break;
            }
            label1.Text = message;
        }

        #region BuiltInFunctions
        private void SaveChanges_Load(object sender, System.EventArgs e)
        {

            // Save stays enabled unless the command manager is clean and there is nothing offline
            // to write back. That means either no current file, or a current file not saved with
            // offline changes. A clean file saved with offline changes keeps Save enabled.
            bool cannotSave =
                    CommandManager.Inst.Clean &&
                    (Config.Inst.CurrentFile == null
                        || (Config.Inst.CurrentFile != null && !Config.Inst.CurrentFile.SavedWithOfflineChanges)
                    );
            saveExitButton.Enabled = !cannotSave;
        }
        #endregion
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            ActionToPerform = PromptAction.Cancel;
            // Cancel is the only choice that returns DialogResult.Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        private void saveExitButton_Click(object sender, System.EventArgs e)
        {
            ActionToPerform = PromptAction.Save;
            // Save, Discard and Continue all return OK. Callers must read ActionToPerform to tell
            // them apart.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void discardButton_Click(object sender, System.EventArgs e)
        {
            ActionToPerform = PromptAction.Discard;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();

        }

        private void continueButton_Click(object sender, System.EventArgs e)
        {
            ActionToPerform = PromptAction.Continue;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();

        }

        #region UI Properties
        /// <summary>
        /// Set to true to disable the 'Continue' option.
        /// </summary>
        public bool ContinueLocked
        {
            // This is the inverse of the button's Enabled state. The Load handler never changes
            // this button, so the property can be set before the form is shown.
            get { return !continueButton.Enabled; }
            set { continueButton.Enabled = !value; }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveChangesPromptForm));
            label1 = new System.Windows.Forms.Label();
            cancelButton = new System.Windows.Forms.Button();
            pictureBox = new System.Windows.Forms.PictureBox();
            saveExitButton = new System.Windows.Forms.Button();
            continueButton = new System.Windows.Forms.Button();
            discardButton = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, StringTable.GetResourceString(85812));
            label1.Name = StringTable.GetResourceString(85812);
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, StringTable.GetResourceString(3913));
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = StringTable.GetResourceString(3913);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // 
            // pictureBox
            // 
            resources.ApplyResources(pictureBox, StringTable.GetResourceString(6456));
            pictureBox.Name = StringTable.GetResourceString(6456);
            pictureBox.TabStop = false;
            pictureBox.Tag = StringTable.GetResourceString(85978);
            // 
            // saveExitButton
            // 
            resources.ApplyResources(saveExitButton, StringTable.GetResourceString(161187));
            saveExitButton.Name = StringTable.GetResourceString(161187);
            saveExitButton.Tag = StringTable.GetResourceString(38635);
            saveExitButton.UseVisualStyleBackColor = true;
            saveExitButton.Click += new System.EventHandler(saveExitButton_Click);
            // 
            // continueButton
            // 
            resources.ApplyResources(continueButton, StringTable.GetResourceString(161222));
            continueButton.Name = StringTable.GetResourceString(161222);
            continueButton.Tag = StringTable.GetResourceString(38725);
            continueButton.UseVisualStyleBackColor = true;
            continueButton.Click += new System.EventHandler(continueButton_Click);
            // 
            // discardButton
            // 
            resources.ApplyResources(discardButton, StringTable.GetResourceString(161251));
            discardButton.Name = StringTable.GetResourceString(161251);
            discardButton.Tag = StringTable.GetResourceString(38678);
            discardButton.UseVisualStyleBackColor = true;
            discardButton.Click += new System.EventHandler(discardButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(label2, StringTable.GetResourceString(4292));
            label2.Name = StringTable.GetResourceString(4292);
            // 
            // SaveChangesPromptForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            Controls.Add(label2);
            Controls.Add(pictureBox);
            Controls.Add(cancelButton);
            Controls.Add(discardButton);
            Controls.Add(continueButton);
            Controls.Add(saveExitButton);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.GetResourceString(161282);
            Tag = "d$c$b";
            Load += new System.EventHandler(SaveChanges_Load);
            ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
