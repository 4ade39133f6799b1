using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	partial class EntityEditorPanel
	{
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.cbxActorFilter = new ColorAndPatternEdit();
			this.txtExternalID = new TxtEdit();
			this.txtName = new TxtEdit();
			this.txtResultCode = new TxtEdit();
			this.SuspendLayout();
			// 
			// cbxActorFilter
			// 
			this.cbxActorFilter.Caption = "Color and Pattern:";
			this.cbxActorFilter.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cbxActorFilter.CaptionClickEnabled = false;
			this.cbxActorFilter.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.cbxActorFilter.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
			this.cbxActorFilter.CaptionVisible = true;
			this.cbxActorFilter.CaptionWidth = 175;
			this.cbxActorFilter.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.cbxActorFilter.Color = System.Drawing.Color.Empty;
			this.cbxActorFilter.DisplayOnly = false;
			this.cbxActorFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.cbxActorFilter.Location = new System.Drawing.Point(3, 101);
			this.cbxActorFilter.MinimumSize = new System.Drawing.Size(0, 60);
			this.cbxActorFilter.Name = "cbxActorFilter";
			this.cbxActorFilter.Padding = new System.Windows.Forms.Padding(2);
			this.cbxActorFilter.PatternColor = System.Drawing.Color.Empty;
			this.cbxActorFilter.ReadOnly = false;
			this.cbxActorFilter.Size = new System.Drawing.Size(499, 60);
			this.cbxActorFilter.TabIndex = 3;
			this.cbxActorFilter.TextColor = System.Drawing.Color.Empty;
			this.cbxActorFilter.Touched = false;
			this.cbxActorFilter.Value = null;
			// 
			// txtExternalID
			// 
			this.txtExternalID.Caption = "External ID:";
			this.txtExternalID.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtExternalID.CaptionClickEnabled = false;
			this.txtExternalID.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.txtExternalID.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
			this.txtExternalID.CaptionVisible = true;
			this.txtExternalID.CaptionWidth = 175;
			this.txtExternalID.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.txtExternalID.DisplayOnly = false;
			this.txtExternalID.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtExternalID.Location = new System.Drawing.Point(3, 51);
			this.txtExternalID.MultiLine = true;
			this.txtExternalID.Name = "txtExternalID";
			this.txtExternalID.Padding = new System.Windows.Forms.Padding(2);
			this.txtExternalID.ReadOnly = false;
			this.txtExternalID.Size = new System.Drawing.Size(499, 50);
			this.txtExternalID.TabIndex = 2;
			this.txtExternalID.Touched = false;
			this.txtExternalID.Value = null;
			// 
			// txtName
			// 
			this.txtName.Caption = "Name:";
			this.txtName.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtName.CaptionClickEnabled = false;
			this.txtName.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.txtName.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
			this.txtName.CaptionVisible = true;
			this.txtName.CaptionWidth = 175;
			this.txtName.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.txtName.DisplayOnly = false;
			this.txtName.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtName.Location = new System.Drawing.Point(3, 27);
			this.txtName.MinimumSize = new System.Drawing.Size(0, 24);
			this.txtName.MultiLine = false;
			this.txtName.Name = "txtName";
			this.txtName.Padding = new System.Windows.Forms.Padding(2);
			this.txtName.ReadOnly = false;
			this.txtName.Size = new System.Drawing.Size(499, 24);
			this.txtName.TabIndex = 1;
			this.txtName.Touched = false;
			this.txtName.Value = null;
			// 
			// txtResultCode
			// 
			this.txtResultCode.Caption = "User Assigned Code:";
			this.txtResultCode.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtResultCode.CaptionClickEnabled = false;
			this.txtResultCode.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.txtResultCode.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
			this.txtResultCode.CaptionVisible = true;
			this.txtResultCode.CaptionWidth = 175;
			this.txtResultCode.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.txtResultCode.DisplayOnly = false;
			this.txtResultCode.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtResultCode.Location = new System.Drawing.Point(3, 3);
			this.txtResultCode.MinimumSize = new System.Drawing.Size(0, 24);
			this.txtResultCode.MultiLine = false;
			this.txtResultCode.Name = "txtResultCode";
			this.txtResultCode.Padding = new System.Windows.Forms.Padding(2);
			this.txtResultCode.ReadOnly = false;
			this.txtResultCode.Size = new System.Drawing.Size(499, 24);
			this.txtResultCode.TabIndex = 0;
			this.txtResultCode.Touched = false;
			this.txtResultCode.Value = null;
			// 
			// EditorControl
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(488, 151);
			this.Controls.Add(this.cbxActorFilter);
			this.Controls.Add(this.txtExternalID);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtResultCode);
			this.Name = "EditorControl";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(505, 168);
			this.ResumeLayout(false);

		}

		#endregion Windows Form Designer generated code
	}
}
