using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
  /// <summary>
  /// Asks for a name under which to store the case file locally.
  /// </summary>
  public sealed class StoreLocallyDialog : Form
  {
    Label fileNameLabel;
    Button okButton;
    Button cancelButton;
    TextBox fileNameTextBox;
    ErrorProvider errorProvider;

    private System.ComponentModel.IContainer components = null;

    public StoreLocallyDialog()
    {
      DpiTools.PatchDpi(this);
      InitializeComponent();
      // Validating here disables OK while the box is still empty.
      ValidateInput();
      UpdateDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
    }

#if !MONO
    protected override void OnDpiChanged(DpiChangedEventArgs e)
    {
      base.OnDpiChanged(e);
      UpdateDpi(e.DeviceDpiOld, e.DeviceDpiNew);
    }
#endif

    /// <summary>
    /// Refreshes the form icon at size 32 for the current DPI.
    /// </summary>
    void UpdateDpi(int oldDpi, int newDpi) => DpiTools.FixFormIcon(this, 32);

    /// <summary>
    /// Trims the text, then rejects an empty name or one containing any of
    /// Path.GetInvalidFileNameChars. For example, "   " counts as empty and "case\1" is rejected.
    /// Only the first error found is shown, and OK is enabled exactly when the name passes.
    /// </summary>
    bool ValidateInput()
    {
      bool isValid = true;

      // Clearing first removes the icon once the name is fixed.
      errorProvider.Clear();
      errorProvider.SetIconAlignment(fileNameTextBox, ErrorIconAlignment.MiddleLeft);

      string fileName = fileNameTextBox.Text.Trim();

      if (isValid && string.IsNullOrEmpty(fileName))
      {
        isValid = false;
        errorProvider.SetError(fileNameTextBox, StringResources3.BowTieServerStoreLocallyDialog_PleaseEnterAFileName);
      }

      if (isValid)
      {
        char[] invalidChars = Path.GetInvalidFileNameChars();

        for (int i = 0; i < fileName.Length; i++)
        {
          if (invalidChars.Contains(fileName[i]))
          {
            isValid = false;
            errorProvider.SetError(fileNameTextBox, StringResources3.BowTieServerStoreLocallyDialog_TheEnteredValueContainsIllegal);
            break;
          }
        }
      }

      okButton.Enabled = isValid;

      return isValid;
    }

    void OkButton_Click(object sender, EventArgs e) => DialogResult = DialogResult.OK;
    void CancelButton_Click(object sender, EventArgs e) => DialogResult = DialogResult.Cancel;
    void FileNameTextBox_TextChanged(object sender, EventArgs e) { ValidateInput(); }
    public string FileName
    {
      // Trimmed so the caller gets the string that was validated.
      get => fileNameTextBox.Text.Trim();
      set => fileNameTextBox.Text = value;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(StoreLocallyDialog));
      this.fileNameLabel = new System.Windows.Forms.Label();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.fileNameTextBox = new System.Windows.Forms.TextBox();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(components);
      ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // fileNameLabel
      // 
      resources.ApplyResources(fileNameLabel, "cbc79fe57b2d7d75b2bc3d7e5f60c32ca");
      fileNameLabel.Name = "cbc79fe57b2d7d75b2bc3d7e5f60c32ca";
      // 
      // okButton
      // 
      resources.ApplyResources(okButton, "cbff938863eaf98206ed8c526540cf795");
      okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      okButton.Name = "cbff938863eaf98206ed8c526540cf795";
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new System.EventHandler(OkButton_Click);
      // 
      // cancelButton
      // 
      resources.ApplyResources(cancelButton, "c8a1a275b4d38c0fe67a69b8df66849e5");
      cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      cancelButton.Name = "c8a1a275b4d38c0fe67a69b8df66849e5";
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new System.EventHandler(CancelButton_Click);
      // 
      // fileNameTextBox
      // 
      resources.ApplyResources(this.fileNameTextBox, "cfc4eb50816c9c90a1280134161ed9d8f");
      this.fileNameTextBox.Name = "cfc4eb50816c9c90a1280134161ed9d8f";
      this.fileNameTextBox.TextChanged += new System.EventHandler(FileNameTextBox_TextChanged);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // StoreLocallyDialog
      // 
      this.AcceptButton = okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = cancelButton;
      this.Controls.Add(this.fileNameTextBox);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.fileNameLabel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "c21d94480d00c038c4a726541a2c18093";
      this.Tag = "VersionChecked";
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

  }
}
