using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;

using Northwoods.Go;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data;


namespace ActionEnumeration {
	partial class IncidentTimelineEditor {
		private IContainer components = null;

		private Tordaza.BowTieXP.Controls.TxtEdit descriptionEdit;
		private Tordaza.BowTieXP.Controls.TxtEdit nameEdit;
		private Tordaza.BowTieXP.Controls.DropDownEdit actorEdit;
		private Tordaza.BowTieXP.Controls.DropDownEdit locationEdit;
		private Tordaza.BowTieXP.Controls.DropDownEdit categoryEdit;
		private Tordaza.BowTieXP.Controls.DropDownEdit typeEdit;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			descriptionEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
			nameEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
			actorEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
			locationEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
			categoryEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
			typeEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
			SuspendLayout();
			// descriptionEdit
			descriptionEdit.Caption = StringTable.GetResourceString(14444);
			descriptionEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			descriptionEdit.CaptionClickEnabled = false;
			descriptionEdit.CaptionColor = SystemColors.ControlText;
			descriptionEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			descriptionEdit.CaptionVisible = true;
			descriptionEdit.CaptionWidth = 175;
			descriptionEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			descriptionEdit.DisplayOnly = false;
			descriptionEdit.Dock = DockStyle.Top;
			descriptionEdit.Location = new Point(0, 24);
			descriptionEdit.MultiLine = true;
			descriptionEdit.Name = StringTable.GetResourceString(320077);
			descriptionEdit.Padding = new System.Windows.Forms.Padding(2);
			descriptionEdit.ReadOnly = false;
			descriptionEdit.Size = new Size(500, 68);
			descriptionEdit.TabIndex = 17;
			descriptionEdit.Touched = false;
			descriptionEdit.Value = null;
			// nameEdit
			nameEdit.Caption = StringTable.GetResourceString(5162);
			nameEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			nameEdit.CaptionClickEnabled = false;
			nameEdit.CaptionColor = SystemColors.ControlText;
			nameEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			nameEdit.CaptionVisible = true;
			nameEdit.CaptionWidth = 175;
			nameEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			nameEdit.DisplayOnly = false;
			nameEdit.Dock = DockStyle.Top;
			nameEdit.Location = new Point(0, 0);
			nameEdit.MinimumSize = new Size(0, 24);
			nameEdit.MultiLine = false;
			nameEdit.Name = StringTable.GetResourceString(320060);
			nameEdit.Padding = new System.Windows.Forms.Padding(2);
			nameEdit.ReadOnly = false;
			nameEdit.Size = new Size(500, 24);
			nameEdit.TabIndex = 16;
			nameEdit.Touched = false;
			nameEdit.Value = null;
			// actorEdit
			actorEdit.Button1Enabled = true;
			actorEdit.Button1ImageTag = StringTable.GetResourceString(156606);
			actorEdit.Button1ToolTip = "";
			actorEdit.Button1Visible = true;
			actorEdit.Button2Enabled = true;
			actorEdit.Button2ImageTag = StringTable.GetResourceString(44000);
			actorEdit.Button2ToolTip = "";
			actorEdit.Button2Visible = true;
			actorEdit.Caption = StringTable.GetResourceString(345868);
			actorEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			actorEdit.CaptionClickEnabled = false;
			actorEdit.CaptionColor = SystemColors.ControlText;
			actorEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			actorEdit.CaptionVisible = true;
			actorEdit.CaptionWidth = 175;
			actorEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			actorEdit.DisplayOnly = false;
			actorEdit.Dock = DockStyle.Top;
			actorEdit.DrawItemHandler = null;
			actorEdit.DropDownWidth = 361;
			actorEdit.Location = new Point(0, 92);
			actorEdit.MinimumSize = new Size(0, 25);
			actorEdit.Name = StringTable.GetResourceString(345879);
			actorEdit.Padding = new System.Windows.Forms.Padding(2);
			actorEdit.ReadOnly = false;
			actorEdit.Size = new Size(500, 25);
			actorEdit.TabIndex = 18;
			actorEdit.Touched = false;
			actorEdit.Value = null;
			// locationEdit
			locationEdit.Button1Enabled = true;
			locationEdit.Button1ImageTag = StringTable.GetResourceString(42335);
			locationEdit.Button1ToolTip = "";
			locationEdit.Button1Visible = true;
			locationEdit.Button2Enabled = true;
			locationEdit.Button2ImageTag = StringTable.GetResourceString(44000);
			locationEdit.Button2ToolTip = "";
			locationEdit.Button2Visible = true;
			locationEdit.Caption = StringTable.GetResourceString(93929);
			locationEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			locationEdit.CaptionClickEnabled = false;
			locationEdit.CaptionColor = SystemColors.ControlText;
			locationEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			locationEdit.CaptionVisible = true;
			locationEdit.CaptionWidth = 175;
			locationEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			locationEdit.DisplayOnly = false;
			locationEdit.Dock = DockStyle.Top;
			locationEdit.DrawItemHandler = null;
			locationEdit.DropDownWidth = 361;
			locationEdit.Location = new Point(0, 117);
			locationEdit.MinimumSize = new Size(0, 25);
			locationEdit.Name = StringTable.GetResourceString(345896);
			locationEdit.Padding = new System.Windows.Forms.Padding(2);
			locationEdit.ReadOnly = false;
			locationEdit.Size = new Size(500, 25);
			locationEdit.TabIndex = 19;
			locationEdit.Touched = false;
			locationEdit.Value = null;
			// categoryEdit
			categoryEdit.Button1Enabled = true;
			categoryEdit.Button1ImageTag = "";
			categoryEdit.Button1ToolTip = "";
			categoryEdit.Button1Visible = false;
			categoryEdit.Button2Enabled = true;
			categoryEdit.Button2ImageTag = "";
			categoryEdit.Button2ToolTip = "";
			categoryEdit.Button2Visible = false;
			categoryEdit.Caption = StringTable.GetResourceString(21996);
			categoryEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			categoryEdit.CaptionClickEnabled = false;
			categoryEdit.CaptionColor = SystemColors.ControlText;
			categoryEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			categoryEdit.CaptionVisible = true;
			categoryEdit.CaptionWidth = 175;
			categoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			categoryEdit.DisplayOnly = false;
			categoryEdit.Dock = DockStyle.Top;
			categoryEdit.DrawItemHandler = null;
			categoryEdit.DropDownWidth = 361;
			categoryEdit.Location = new Point(0, 142);
			categoryEdit.MinimumSize = new Size(0, 25);
			categoryEdit.Name = StringTable.GetResourceString(329205);
			categoryEdit.Padding = new System.Windows.Forms.Padding(2);
			categoryEdit.ReadOnly = false;
			categoryEdit.Size = new Size(500, 25);
			categoryEdit.TabIndex = 20;
			categoryEdit.Touched = false;
			categoryEdit.Value = null;
			// typeEdit
			typeEdit.Button1Enabled = true;
			typeEdit.Button1ImageTag = "";
			typeEdit.Button1ToolTip = "";
			typeEdit.Button1Visible = false;
			typeEdit.Button2Enabled = true;
			typeEdit.Button2ImageTag = "";
			typeEdit.Button2ToolTip = "";
			typeEdit.Button2Visible = false;
			typeEdit.Caption = StringTable.GetResourceString(345935);
			typeEdit.CaptionAlign = ContentAlignment.MiddleLeft;
			typeEdit.CaptionClickEnabled = false;
			typeEdit.CaptionColor = SystemColors.ControlText;
			typeEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			typeEdit.CaptionVisible = true;
			typeEdit.CaptionWidth = 175;
			typeEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			typeEdit.DisplayOnly = false;
			typeEdit.Dock = DockStyle.Top;
			typeEdit.DrawItemHandler = null;
			typeEdit.DropDownWidth = 361;
			typeEdit.Location = new Point(0, 167);
			typeEdit.MinimumSize = new Size(0, 25);
			typeEdit.Name = StringTable.GetResourceString(345968);
			typeEdit.Padding = new System.Windows.Forms.Padding(2);
			typeEdit.ReadOnly = false;
			typeEdit.Size = new Size(500, 25);
			typeEdit.TabIndex = 21;
			typeEdit.Touched = false;
			typeEdit.Value = null;
			// IncidentTimelineEditor
			AutoScroll = true;
			AutoScrollMinSize = new Size(500, 200);
			Controls.Add(typeEdit);
			Controls.Add(categoryEdit);
			Controls.Add(locationEdit);
			Controls.Add(actorEdit);
			Controls.Add(descriptionEdit);
			Controls.Add(nameEdit);
			Name = StringTable.GetResourceString(346005);
			Size = new Size(500, 200);
			ResumeLayout(false);
		}
	}
}
