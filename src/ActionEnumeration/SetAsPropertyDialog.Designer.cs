namespace ActionEnumeration
{
	sealed partial class SetAsPropertyDialog : System.Windows.Forms.Form
	{
	    protected Tordaza.Windows.Forms.ClvListView PropertyList;
	    private System.Windows.Forms.Panel buttonPanel;
	    public System.Windows.Forms.Button CancelBtn;
	    public System.Windows.Forms.Button OkButton;
	    private System.Windows.Forms.Label entityTextLabel;
	    private Tordaza.Windows.Forms.ClvColumnHeader draggedColumnHeader;
	    private Tordaza.Windows.Forms.ClvColumnHeader propertyColumnHeader;
	    private System.Windows.Forms.Label entityTypeLabel;
	    private System.Windows.Forms.Label instructionsLabel;
	    private System.Windows.Forms.ErrorProvider errorProvider;
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
			        new System.ComponentModel.ComponentResourceManager(typeof(SetAsPropertyDialog));
			this.PropertyList = new Tordaza.Windows.Forms.ClvListView();
			this.draggedColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.propertyColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.buttonPanel = new System.Windows.Forms.Panel();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
			this.entityTextLabel = new System.Windows.Forms.Label();
            this.entityTypeLabel = new System.Windows.Forms.Label();
            this.instructionsLabel = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.buttonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
            ////
            //// PropertyList
            //// 
			this.PropertyList.AllowColumnReorder = true;
			resources.ApplyResources(this.PropertyList, "c3b335f6e17219da75b7187b7d9e1601b");
            this.PropertyList.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {this.draggedColumnHeader,
                    this.propertyColumnHeader});
            this.PropertyList.ColumnSortColor = System.Drawing.Color.Transparent;
            this.PropertyList.GridLines = Tordaza.Windows.Forms.GridLines.Both;
            this.PropertyList.Name = "c3b335f6e17219da75b7187b7d9e1601b";
            this.PropertyList.NonReorderableColumnsFromLeft = 1;
	        this.PropertyList.ShowPlusMinus = true;
            this.PropertyList.ShowRootTreeLines = true;
            this.PropertyList.VerticalScrollBarValue = 0;
            ////
            //// draggedColumnHeader
            //// 
            this.draggedColumnHeader.BackColor = System.Drawing.SystemColors.Control;
            this.draggedColumnHeader.Tag = null;
			this.draggedColumnHeader.Width = 250;
            ////
            //// propertyColumnHeader
            //// 
            this.propertyColumnHeader.BackColor = System.Drawing.SystemColors.Control;
            this.propertyColumnHeader.DisplayIndex = 1;
            this.propertyColumnHeader.Tag = null;
            this.propertyColumnHeader.Width = 225;
            ////
            //// panel1
            //// 
            this.buttonPanel.Controls.Add(this.CancelBtn);
            this.buttonPanel.Controls.Add(this.OkButton);
            resources.ApplyResources(this.buttonPanel, "panel1");
            this.buttonPanel.Name = "panel1";
            ////
            //// button2
            //// 
            resources.ApplyResources(this.CancelBtn, "button2");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Name = "button2";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            ////
            //// button1
            //// 
            resources.ApplyResources(this.OkButton, "button1");
            this.OkButton.Name = "button1";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            ////
            //// label2
            //// 
            resources.ApplyResources(this.entityTextLabel, "label2");
            this.entityTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.entityTextLabel.Name = "label2";
            ////
            //// label3
            //// 
            resources.ApplyResources(this.entityTypeLabel, "label3");
            this.entityTypeLabel.Name = "label3";
            ////
            //// label4
            //// 
            resources.ApplyResources(this.instructionsLabel, "label4");
            this.instructionsLabel.Name = "label4";
            ////
            //// errorProvider1
            //// 
			this.errorProvider.ContainerControl = this;
            ////
            //// Form10
            //// 
            this.AcceptButton = this.OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.instructionsLabel);
            this.Controls.Add(this.entityTypeLabel);
            this.Controls.Add(this.entityTextLabel);
            this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.PropertyList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Form10";
            this.buttonPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
		}
		
		#region Helper classes
		
		private sealed class ItemBinding
		{
		    public Tordaza.BowTieXP.Data.ClipEntity SourceClip = null;
		    public Tordaza.BowTieXP.Data.Entity SourceEntity = null;
		    public Tordaza.BowTieXP.Data.EntityPropertyInfo TargetProperty = null;

		    public ItemBinding()
		    {
		    }
		}
		private sealed class PropertyOption
		{
		    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		    private string optionText;
		    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		    private Tordaza.BowTieXP.Data.EntityPropertyInfo optionTag;

		    public static readonly SetAsPropertyDialog.PropertyOption Placeholder =
		            new SetAsPropertyDialog.PropertyOption(""); 

		    public PropertyOption(string text)
		    {
		        Text = text;
		    }

		    public string Text
		    {
		        get
		        {
		            return optionText;
		        }
		        set
		        {
		            optionText = value;
		        }
		    }

		    public override string ToString()
		    {
		        return Text;
		    }

		    public Tordaza.BowTieXP.Data.EntityPropertyInfo Tag
		    {
		        get
		        {
		            return optionTag;
		        }
		        set
		        {
		            optionTag = value;
		        }
		    }
		}
		#endregion

		System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
