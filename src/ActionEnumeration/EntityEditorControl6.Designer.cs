using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed partial class EntityEditorControl6
	{
		private ToolTip toolTip;
		private ClvListView answersListView;
		private ClvColumnHeader columnHeader1;
		private ClvColumnHeader columnHeader2;
		private Label answersLabel;
		private TxtEdit textEdit1;
		private TxtEdit textEdit2;
		private TxtEdit textEdit3;

		private BoolEdit boolEdit1;
		private BoolEdit boolEdit2;
		private BoolEdit boolEdit3;

		private Panel answersPanel;


		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing ) 
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}


		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip ( this.components);
			this.answersListView = new ClvListView ();
			this.columnHeader1 = new ClvColumnHeader ();
			this.columnHeader2 = new ClvColumnHeader ();
			this.answersLabel = new System.Windows.Forms.Label ();
			this.textEdit1 = new TxtEdit ();
			this.textEdit2 = new TxtEdit ();
			this.textEdit3 = new TxtEdit ();

			this.boolEdit1 = new BoolEdit ();
			this.boolEdit2 = new BoolEdit ();
			this.boolEdit3 = new BoolEdit ();

			this.answersPanel = new Panel ();
			this.answersPanel.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// answersListView
			// 
			this.answersListView.AllowMultiColumnSort = true;
			this.answersListView.Columns.AddRange ( new ClvColumnHeader[] { this.columnHeader1,  this.columnHeader2});
			this.answersListView.ColumnSortColor = System.Drawing.SystemColors.Window;
			this.answersListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.answersListView.HideSelection = false;
			this.answersListView.Location = new System.Drawing.Point ( 179, 6);
			this.answersListView.Name = StringTable.GetResourceString(4285);
			this.answersListView.NonReorderableColumnsFromLeft = 1;
			this.answersListView.ShowPlusMinus = true;
			this.answersListView.Size = new System.Drawing.Size ( 304, 207);
			this.answersListView.TabIndex = 1;
			this.answersListView.VerticalScrollBarValue = 0;
			// 
			// columnHeader1
			// 
			this.columnHeader1.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader1.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
			this.columnHeader1.MinimumWidth = 100;
			this.columnHeader1.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.columnHeader1.Tag = null;
			this.columnHeader1.Width = 200;
			// 
			// columnHeader2
			// 
			this.columnHeader2.BackColor = System.Drawing.SystemColors.Control;
			this.columnHeader2.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
			this.columnHeader2.DisplayIndex = 1;
			this.columnHeader2.MinimumWidth = 50;
			this.columnHeader2.SortDataType = Tordaza.Windows.Forms.SortDataType.Integer;
			this.columnHeader2.Tag = null;
			this.columnHeader2.Width = 75;
			// 
			// answersLabel
			// 
			this.answersLabel.Location = new System.Drawing.Point ( 2, 6);
			this.answersLabel.Name = StringTable.GetResourceString(332529);
			this.answersLabel.Size = new System.Drawing.Size ( 171, 21);
			this.answersLabel.TabIndex = 0;
			this.answersLabel.Text = StringTable.GetResourceString(332550);
			this.answersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textEdit1
			// 
			this.textEdit1.Caption = StringTable.GetResourceString(335835);
			this.textEdit1.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.textEdit1.CaptionClickEnabled = false;
			this.textEdit1.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.textEdit1.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.textEdit1.CaptionVisible = true;
			this.textEdit1.CaptionWidth = 175;
			this.textEdit1.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.textEdit1.DisplayOnly = false;
			this.textEdit1.Dock = DockStyle.Top;
			this.textEdit1.Location = new System.Drawing.Point ( 3, 3);
			this.textEdit1.MultiLine = true;
			this.textEdit1.Name = StringTable.GetResourceString(335872);
			this.textEdit1.Padding = new System.Windows.Forms.Padding ( 2);
			this.textEdit1.ReadOnly = false;
			this.textEdit1.Size = new System.Drawing.Size ( 486, 85);
			this.textEdit1.TabIndex = 0;
			this.textEdit1.Touched = false;
			this.textEdit1.Value = null;
			// 
			// textEdit2
			// 
			this.textEdit2.Caption = StringTable.GetResourceString(335835);
			this.textEdit2.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.textEdit2.CaptionClickEnabled = false;
			this.textEdit2.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.textEdit2.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.textEdit2.CaptionVisible = true;
			this.textEdit2.CaptionWidth = 175;
			this.textEdit2.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.textEdit2.DisplayOnly = false;
			this.textEdit2.Dock = DockStyle.Top;
			this.textEdit2.Location = new System.Drawing.Point ( 3, 88);
			this.textEdit2.MultiLine = true;
			this.textEdit2.Name = StringTable.GetResourceString(335893);
			this.textEdit2.Padding = new System.Windows.Forms.Padding ( 2);
			this.textEdit2.ReadOnly = false;
			this.textEdit2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.textEdit2.Size = new System.Drawing.Size ( 486, 85);
			this.textEdit2.TabIndex = 1;
			this.textEdit2.Touched = false;
			this.textEdit2.Value = null;
			//
			// textEdit3
			// 
			this.textEdit3.Caption = StringTable.GetResourceString(335835);
			this.textEdit3.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.textEdit3.CaptionClickEnabled = false;
			this.textEdit3.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.textEdit3.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.textEdit3.CaptionVisible = true;
			this.textEdit3.CaptionWidth = 175;
			this.textEdit3.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.textEdit3.DisplayOnly = false;
			this.textEdit3.Dock = DockStyle.Top;

			this.textEdit3.Location = new System.Drawing.Point ( 3, 173);
			this.textEdit3.MultiLine = true;
			this.textEdit3.Name = StringTable.GetResourceString(335914);
			this.textEdit3.Padding = new System.Windows.Forms.Padding ( 2);
			this.textEdit3.ReadOnly = false;
			this.textEdit3.Size = new System.Drawing.Size ( 486, 85);
			this.textEdit3.TabIndex = 2;
			this.textEdit3.Touched = false;
			this.textEdit3.Value = null;

			// 
			// boolEdit1
			// 
			this.boolEdit1.Caption = StringTable.GetResourceString(335935);
			this.boolEdit1.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.boolEdit1.CaptionClickEnabled = false;
			this.boolEdit1.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.boolEdit1.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.boolEdit1.CaptionVisible = false;
			this.boolEdit1.CaptionWidth = 175;
			this.boolEdit1.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.boolEdit1.DisplayOnly = false;
			this.boolEdit1.Dock = DockStyle.Top;
			this.boolEdit1.Location = new System.Drawing.Point ( 3, 258);
			this.boolEdit1.Name = StringTable.GetResourceString(335970);
			this.boolEdit1.Padding = new System.Windows.Forms.Padding ( 2);
			this.boolEdit1.ReadOnly = false;
			this.boolEdit1.Size = new System.Drawing.Size ( 486, 21);
			this.boolEdit1.TabIndex = 3;
			this.boolEdit1.Touched = false;
			this.boolEdit1.Value = null;
			// 
			// boolEdit2
			// 
			this.boolEdit2.Caption = StringTable.GetResourceString(336001);
			this.boolEdit2.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.boolEdit2.CaptionClickEnabled = false;
			this.boolEdit2.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.boolEdit2.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.boolEdit2.CaptionVisible = false;
			this.boolEdit2.CaptionWidth = 175;
			this.boolEdit2.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.boolEdit2.DisplayOnly = false;
			this.boolEdit2.Dock = DockStyle.Top;
			this.boolEdit2.Location = new System.Drawing.Point ( 3, 279);
			this.boolEdit2.Name = StringTable.GetResourceString(336040);
			this.boolEdit2.Padding = new System.Windows.Forms.Padding ( 2);
			this.boolEdit2.ReadOnly = false;
			this.boolEdit2.Size = new System.Drawing.Size ( 486, 21);
			this.boolEdit2.TabIndex = 4;
			this.boolEdit2.Touched = false;
			this.boolEdit2.Value = null;
			// 
			// boolEdit3
			// 
			this.boolEdit3.Caption = StringTable.GetResourceString(336081);
			this.boolEdit3.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.boolEdit3.CaptionClickEnabled = false;
			this.boolEdit3.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.boolEdit3.CaptionFont = new System.Drawing.Font ( StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.boolEdit3.CaptionVisible = false;
			this.boolEdit3.CaptionWidth = 175;
			this.boolEdit3.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
			this.boolEdit3.DisplayOnly = false;
			this.boolEdit3.Dock = DockStyle.Top;
			this.boolEdit3.Location = new System.Drawing.Point ( 3, 300);
			this.boolEdit3.Name = StringTable.GetResourceString(336124);
			this.boolEdit3.Padding = new System.Windows.Forms.Padding ( 2);
			this.boolEdit3.ReadOnly = false;
			this.boolEdit3.Size = new System.Drawing.Size ( 486, 21);
			this.boolEdit3.TabIndex = 5;
			this.boolEdit3.Touched = false;
			this.boolEdit3.Value = null;
			// 
			// answersPanel
			// 
			this.answersPanel.Controls.Add ( this.answersListView);
			this.answersPanel.Controls.Add ( this.answersLabel);
			this.answersPanel.Dock = DockStyle.Fill;
			this.answersPanel.Location = new System.Drawing.Point ( 3, 321);
			this.answersPanel.Name = StringTable.GetResourceString(336169);
			this.answersPanel.Size = new System.Drawing.Size ( 486, 99);
			this.answersPanel.TabIndex = 6;
			// 
			// EntityEditorControl6
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size ( 467, 364);
			this.Controls.Add ( this.answersPanel);
			this.Controls.Add ( this.boolEdit3);
			this.Controls.Add ( this.boolEdit2);
			this.Controls.Add ( this.boolEdit1);
			this.Controls.Add ( this.textEdit3);
			this.Controls.Add ( this.textEdit2);
			this.Controls.Add ( this.textEdit1);
			this.Name = StringTable.GetResourceString(336196);
			this.Padding = new System.Windows.Forms.Padding ( 3);
			this.Size = new System.Drawing.Size ( 492, 423);
			this.answersPanel.ResumeLayout ( false);
			this.ResumeLayout ( false);

		}


	}
}
