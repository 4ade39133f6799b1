using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
  public partial class CopyColumnValuesDialog
  {
    private bool initialized = false;
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyColumnValuesDialog));
      this.labelDescription = new System.Windows.Forms.Label();
      this.groupBoxColumns = new System.Windows.Forms.GroupBox();
      this.comboBoxDestination = new System.Windows.Forms.ComboBox();
      this.comboBoxSource = new System.Windows.Forms.ComboBox();
      this.labelDestination = new System.Windows.Forms.Label();
      this.labelSource = new System.Windows.Forms.Label();
      this.groupBoxCopyMode = new System.Windows.Forms.GroupBox();
      this.checkBoxOperations = new System.Windows.Forms.CheckBox();
      this.checkBoxOperationRiskFactors = new System.Windows.Forms.CheckBox();
      this.checkBoxBowTieElements = new System.Windows.Forms.CheckBox();
      this.groupBoxOptions = new System.Windows.Forms.GroupBox();
      this.checkBoxOverwriteValues = new System.Windows.Forms.CheckBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonCopy = new System.Windows.Forms.Button();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.groupBoxColumns.SuspendLayout();
      this.groupBoxCopyMode.SuspendLayout();
      this.groupBoxOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // labelDescription
      // 
      resources.ApplyResources(this.labelDescription, "da7483372f0867874c8f21e3ae3781f0");
      this.labelDescription.Name = "cd289a7b8901770a84e70d7290c03cbce";
      // 
      // groupBoxColumns
      // 
      this.groupBoxColumns.Controls.Add(this.comboBoxDestination);
      this.groupBoxColumns.Controls.Add(this.comboBoxSource);
      this.groupBoxColumns.Controls.Add(this.labelDestination);
      this.groupBoxColumns.Controls.Add(this.labelSource);
      resources.ApplyResources(this.groupBoxColumns, "ce69206c1525868d159df9cd72f1c9416");
      this.groupBoxColumns.Name = "c20ad07a0c495dcde5c668a319c839a4c";
      this.groupBoxColumns.TabStop = false;
      // 
      // comboBoxDestination
      // 
      this.comboBoxDestination.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.comboBoxDestination, "_6d7e4b8a416eda8d3e9f668bff65dd430");
      this.comboBoxDestination.Name = "c894a2bf388ce29b5b2062cad8cb52ab3";
      this.comboBoxDestination.SelectedIndexChanged += new System.EventHandler(this.Input_Changed);
      // 
      // comboBoxSource
      // 
      this.comboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.comboBoxSource, "_02c69908c9e9bd0ff3e18949a0decb8e0");
      this.comboBoxSource.Name = "c26f2a8e85246484b5dea8eec15c33b90";
      this.comboBoxSource.SelectedIndexChanged += new System.EventHandler(this.Input_Changed);
      // 
      // labelDestination
      // 
      resources.ApplyResources(this.labelDestination, "_28b6de321e2888f617c64e28d2e97503a");
      this.labelDestination.Name = "c3515fa21ec10a871e346015283f5ee4d";
      // 
      // labelSource
      // 
      resources.ApplyResources(this.labelSource, "e14575b9d4ec36721949381c1b0d83520");
      this.labelSource.Name = "c6b5b9c8d5c78170add8e22013403fef9";
      // 
      // groupBoxCopyMode
      // 
      this.groupBoxCopyMode.Controls.Add(this.checkBoxOperations);
      this.groupBoxCopyMode.Controls.Add(this.checkBoxOperationRiskFactors);
      this.groupBoxCopyMode.Controls.Add(this.checkBoxBowTieElements);
      resources.ApplyResources(this.groupBoxCopyMode, "fa2a1dc7d37b7301357b3329eebeba490");
      this.groupBoxCopyMode.Name = "cc1b30d39f81aeb960e09e6592d8ea7a7";
      this.groupBoxCopyMode.TabStop = false;
      // 
      // checkBoxOperations
      // 
      this.checkBoxOperations.Checked = true;
      this.checkBoxOperations.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.checkBoxOperations, "_66216a09b3fdbf0e988347c697b8a9f70");
      this.checkBoxOperations.Name = "c744cf4c963b487442014b17b758f6bbb";
      this.checkBoxOperations.CheckedChanged += new System.EventHandler(this.Input_Changed);
      // 
      // checkBoxOperationRiskFactors
      // 
      this.checkBoxOperationRiskFactors.Checked = true;
      this.checkBoxOperationRiskFactors.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.checkBoxOperationRiskFactors, "my21223659c9d915b6b50df502de6ebb6");
      this.checkBoxOperationRiskFactors.Name = "cd21b432f4296da5f5377b1453777afe1";
      this.checkBoxOperationRiskFactors.CheckedChanged += new System.EventHandler(this.Input_Changed);
      // 
      // checkBoxBowTieElements
      // 
      this.checkBoxBowTieElements.Checked = true;
      this.checkBoxBowTieElements.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.checkBoxBowTieElements, "_918e1c904893932fd43143e2ea3777e40");
      this.checkBoxBowTieElements.Name = "c919dd93832d0dbf46f8b3d3f50091b0f";
      this.checkBoxBowTieElements.CheckedChanged += new System.EventHandler(this.Input_Changed);
      // 
      // groupBoxOptions
      // 
      this.groupBoxOptions.Controls.Add(this.checkBoxOverwriteValues);
      resources.ApplyResources(this.groupBoxOptions, "u3a4b071d08a4e1ebec32d9404bb0b746");
      this.groupBoxOptions.Name = "c0251ca0d8a37f4561e150c7b5fbf1025";
      this.groupBoxOptions.TabStop = false;
      // 
      // checkBoxOverwriteValues
      // 
      this.checkBoxOverwriteValues.Checked = true;
      this.checkBoxOverwriteValues.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.checkBoxOverwriteValues, "w615c15204551d3cd0858d6690c3da821");
      this.checkBoxOverwriteValues.Name = "c018c46d6c50fb5ef0bbe916b63b51813";
      this.checkBoxOverwriteValues.CheckedChanged += new System.EventHandler(this.Input_Changed);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.buttonCancel, "ba1177f2e53d88780acea4b9e44aafb30");
      this.buttonCancel.Name = "c5d689526333b9a63856a4d36e368d78d";
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // buttonCopy
      // 
      resources.ApplyResources(this.buttonCopy, "y9dc0135ef9e9bc32ce171b4cfb476b51");
      this.buttonCopy.Name = "c672ccf201636e04e94717b1cc7c0861b";
      this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // CopyColumnValuesDialog
      // 
      this.AcceptButton = this.buttonCopy;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.buttonCopy);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.groupBoxOptions);
      this.Controls.Add(this.groupBoxCopyMode);
      this.Controls.Add(this.groupBoxColumns);
      this.Controls.Add(this.labelDescription);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "cd255159d197e74793c724910b344253c";
      this.groupBoxColumns.ResumeLayout(false);
      this.groupBoxCopyMode.ResumeLayout(false);
      this.groupBoxOptions.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.Label labelSource;
    private System.Windows.Forms.GroupBox groupBoxOptions;
    private System.Windows.Forms.GroupBox groupBoxColumns;
    private System.Windows.Forms.ErrorProvider errorProvider;
    private System.Windows.Forms.ComboBox comboBoxSource;
    private System.Windows.Forms.CheckBox checkBoxOverwriteValues;
    private System.Windows.Forms.CheckBox checkBoxOperationRiskFactors;
    private System.Windows.Forms.Label labelDestination;
    private System.Windows.Forms.GroupBox groupBoxCopyMode;
    private System.Windows.Forms.Label labelDescription;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonCopy;
    private System.Windows.Forms.CheckBox checkBoxBowTieElements;
    private System.Windows.Forms.ComboBox comboBoxDestination;
    private System.Windows.Forms.CheckBox checkBoxOperations;
  }
}
