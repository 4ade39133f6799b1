namespace ActionEnumeration
{
	partial class LinkFilterPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkFilterPanel));
			this._LinkingTypes = new System.Windows.Forms.ComboBox();
			this._ActivityQuestionProperty = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._activityOrQuestion = new System.Windows.Forms.Label();
			this._ActivityQuestionContainer = new System.Windows.Forms.ComboBox();
			this._ActivityQuestionUndefinedValue = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _LinkingTypes
			// 
			this._LinkingTypes.DisplayMember = "Name";
			resources.ApplyResources(this._LinkingTypes, "_LinkingTypes");
			this._LinkingTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._LinkingTypes.FormattingEnabled = true;
			this._LinkingTypes.Name = "_LinkingTypes";
			this._LinkingTypes.ValueMember = "Value";
			this._LinkingTypes.SelectedValueChanged += new System.EventHandler(this.Editor_Changed);
			// 
			// _ActivityQuestionProperty
			// 
			resources.ApplyResources(this._ActivityQuestionProperty, "_ActivityQuestionProperty");
			this._ActivityQuestionProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ActivityQuestionProperty.FormattingEnabled = true;
			this._ActivityQuestionProperty.Name = "_ActivityQuestionProperty";
			this._ActivityQuestionProperty.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.Format_Property);
			this._ActivityQuestionProperty.SelectedValueChanged += new System.EventHandler(this.Property_Changed);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._LinkingTypes, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._activityOrQuestion, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._ActivityQuestionContainer, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._ActivityQuestionProperty, 4, 0);
			this.tableLayoutPanel1.Controls.Add(this._ActivityQuestionUndefinedValue, 3, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _activityOrQuestion
			// 
			resources.ApplyResources(this._activityOrQuestion, "_activityOrQuestion");
			this._activityOrQuestion.Name = "_activityOrQuestion";
			// 
			// _ActivityQuestionContainer
			// 
			resources.ApplyResources(this._ActivityQuestionContainer, "_ActivityQuestionContainer");
			this._ActivityQuestionContainer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ActivityQuestionContainer.FormattingEnabled = true;
			this._ActivityQuestionContainer.Name = "_ActivityQuestionContainer";
			this._ActivityQuestionContainer.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.Format_Property);
			this._ActivityQuestionContainer.SelectedValueChanged += new System.EventHandler(this.Properties_Changed);
			// 
			// _ActivityQuestionUndefinedValue
			// 
			resources.ApplyResources(this._ActivityQuestionUndefinedValue, "_ActivityQuestionUndefinedValue");
			this._ActivityQuestionUndefinedValue.Name = "_ActivityQuestionUndefinedValue";
			// 
			// LinkFilterPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "EntityAttributeFilter";
			resources.ApplyResources(this, "$this");
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ComboBox _LinkingTypes;
		private System.Windows.Forms.ComboBox _ActivityQuestionProperty;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ComboBox _ActivityQuestionContainer;
		private System.Windows.Forms.Label _activityOrQuestion;
		private System.Windows.Forms.Label _ActivityQuestionUndefinedValue;
	}
}
