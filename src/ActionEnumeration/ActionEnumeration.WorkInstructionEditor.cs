/*
 * Edits a question's list of work instructions and writes them back as JSON into a TxtEdit.
 * LoadQuestion parses the question's JSON into the list view, and each row's Tag holds its
 * WorkInstruction. The add, remove, edit and reorder handlers change the rows and then call
 * SaveInstructions, which serializes the rows in display order into valueEdit.Value. UpdateButtons
 * enables the controls from the selection count and from the read-only flag taken from the
 * question. The list view is the only place the instructions are kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BowTieServer.Web.Shared.Audits;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Newtonsoft.Json;

namespace ActionEnumeration
{
	public sealed class WorkInstructionEditor : UserControl
	{
		private bool isReadOnly;

		private readonly TxtEdit valueEdit;

		private ListView instructionsListView;

		private Button addButton;

		private Button removeButton;

		private ColumnHeader instructionColumn;

		private ColumnHeader typeColumn;

		private Button moveUpButton;

		private Button moveDownButton;

		private System.ComponentModel.IContainer components = null;

		public WorkInstructionEditor()
		{
			InitializeComponent();
			// Replaces the designer's heading for the first column with the text returned by the
			// current file's ToTerm.
			instructionsListView.Columns[0].Text = Config.Inst.CurrentFile.ToTerm(StringTable.GetResourceString(317805));
		}

		internal WorkInstructionEditor(TxtEdit valueEdit)
			: this()
		{
			this.valueEdit = valueEdit;
		}

		public void LoadQuestion(Question question)
		{
			isReadOnly = question.IsReadOnly;
			List<WorkInstruction> list = new List<WorkInstruction>();
			// Empty JSON gives an empty list without parsing. Malformed JSON shows an error and
			// also loads an empty list, because nothing is added to list when deserialization
			// throws.
			if (question.WorkInstructionJson.Length > 0)
			{
				try
				{
					WorkInstructionSet workInstructionSet = JsonConvert.DeserializeObject<WorkInstructionSet>(question.WorkInstructionJson);
					if (workInstructionSet != null)
					{
						list.AddRange(workInstructionSet.WorkInstructions);
					}
				}
				catch (JsonException)
				{
					MessageBox.Show(base.TopLevelControl, StringTable.GetResourceString(317555), StringTable.GetResourceString(95188), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			SetItems(list);
			UpdateButtons();
		}

		private void SetItems(ICollection<WorkInstruction> instructions)
		{
			instructionsListView.BeginUpdate();
			ClearItems();
			foreach (WorkInstruction item in instructions)
			{
				AddItem(item);
			}
			instructionsListView.EndUpdate();
		}

		private void AddItem(WorkInstruction instruction)
		{
			ListViewItem listViewItem = new ListViewItem();
			// A new ListViewItem has only SubItems[0], so this adds the second column's subitem
			// that UpdateItem writes to.
			listViewItem.SubItems.Add(new ListViewItem.ListViewSubItem());
			UpdateItem(listViewItem, instruction);
			instructionsListView.Items.Add(listViewItem);
		}

		public void ClearItems()
		{
			instructionsListView.Items.Clear();
		}

		private void OnAddClick(object sender, EventArgs e)
		{
			using (WorkInstructionDialog dialog = new WorkInstructionDialog())
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					AddItem(dialog.GetInstruction());
					SaveInstructions();
				}
			}
		}

		private void OnRemoveClick(object sender, EventArgs e)
		{
			// Rebuilds the list from the unselected rows, which keeps their order; for example,
			// rows A, B, C with B selected become A, C.
			List<WorkInstruction> list = new List<WorkInstruction>();
			foreach (ListViewItem item in instructionsListView.Items)
			{
				if (!item.Selected)
				{
					list.Add((WorkInstruction)item.Tag);
				}
			}
			SetItems(list);
			SaveInstructions();
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void OnItemDoubleClick(object sender, EventArgs e)
		{
			if (instructionsListView.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem listViewItem = instructionsListView.SelectedItems[0];
			WorkInstruction instruction = (WorkInstruction)listViewItem.Tag;
			using (WorkInstructionDialog dialog = new WorkInstructionDialog())
			{
				dialog.LoadInstruction(instruction, isReadOnly);
				// In read-only mode the dialog still opens for viewing, but its result is
				// discarded.
				if (dialog.ShowDialog() == DialogResult.OK && !isReadOnly)
				{
					UpdateItem(listViewItem, dialog.GetInstruction());
					SaveInstructions();
				}
			}
		}

		private void UpdateItem(ListViewItem item, WorkInstruction instruction)
		{
			// The Tag carries the instruction that SaveInstructions and OnRemoveClick read back.
			item.Tag = instruction;
			item.SubItems[0].Text = instruction.Instruction ?? "";
			item.SubItems[1].Text = instruction.Input.Type.ToString();
		}

		private void UpdateButtons()
		{
			int count = instructionsListView.SelectedItems.Count;
			addButton.Enabled = !isReadOnly;
			Button button = removeButton;
			bool enabled;
			if (!isReadOnly)
			{
				enabled = count > 0;
			}
			else
			{
				enabled = false;
			}
			button.Enabled = enabled;
			// Moving needs exactly one selected row. With three rows, index 0 disables up and
			// enables down, and index 2 does the reverse.
			if (count == 1 && !isReadOnly)
			{
				int num = instructionsListView.SelectedIndices[0];
				moveUpButton.Enabled = num > 0;
				moveDownButton.Enabled = num < instructionsListView.Items.Count - 1;
			}
			else
			{
				moveUpButton.Enabled = false;
				moveDownButton.Enabled = false;
			}
		}

		private void SaveInstructions()
		{
			WorkInstructionSet workInstructionSet = new WorkInstructionSet();
			foreach (ListViewItem item in instructionsListView.Items)
			{
				workInstructionSet.WorkInstructions.Add((WorkInstruction)item.Tag);
			}
			// The saved order follows the list view's row order, so moving rows changes the stored
			// order.
			valueEdit.Value = JsonConvert.SerializeObject(workInstructionSet);
		}

		private void OnMoveUpClick(object sender, EventArgs e)
		{
			MoveSelectedItem(-1);
		}

		private void OnMoveDownClick(object sender, EventArgs e)
		{
			MoveSelectedItem(1);
		}

		private void MoveSelectedItem(int offset)
		{
			// Depends on UpdateButtons enabling the move buttons only for a single selection whose
			// target index stays in range; for example, index 2 with offset -1 reinserts the row
			// at 1.
			int num = instructionsListView.SelectedIndices[0];
			ListViewItem listViewItem = instructionsListView.Items[num];
			instructionsListView.Items.RemoveAt(num);
			instructionsListView.Items.Insert(num + offset, listViewItem);
			SaveInstructions();
			// The buttons are refreshed because the selected row's index has changed.
			UpdateButtons();
		}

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
			instructionsListView = new System.Windows.Forms.ListView();
			instructionColumn = new System.Windows.Forms.ColumnHeader();
			typeColumn = new System.Windows.Forms.ColumnHeader();
			addButton = new System.Windows.Forms.Button();
			removeButton = new System.Windows.Forms.Button();
			moveUpButton = new System.Windows.Forms.Button();
			moveDownButton = new System.Windows.Forms.Button();
			SuspendLayout();
			instructionsListView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			instructionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[2] { instructionColumn, typeColumn });
			instructionsListView.FullRowSelect = true;
			instructionsListView.HideSelection = false;
			instructionsListView.Location = new System.Drawing.Point(0, 0);
			instructionsListView.Name = StringTable.GetResourceString(317624);
			instructionsListView.Size = new System.Drawing.Size(349, 145);
			instructionsListView.TabIndex = 0;
			instructionsListView.UseCompatibleStateImageBehavior = false;
			instructionsListView.View = System.Windows.Forms.View.Details;
			instructionsListView.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
			instructionsListView.DoubleClick += new System.EventHandler(OnItemDoubleClick);
			instructionColumn.Text = StringTable.GetResourceString(317641);
			instructionColumn.Width = 202;
			typeColumn.Text = StringTable.GetResourceString(21987);
			typeColumn.Width = 117;
			addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			addButton.AutoSize = true;
			addButton.Location = new System.Drawing.Point(3, 151);
			addButton.Name = StringTable.GetResourceString(317664);
			addButton.Size = new System.Drawing.Size(75, 23);
			addButton.TabIndex = 1;
			addButton.Text = StringTable.GetResourceString(317677);
			addButton.UseVisualStyleBackColor = true;
			addButton.Click += new System.EventHandler(OnAddClick);
			removeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			removeButton.AutoSize = true;
			removeButton.Location = new System.Drawing.Point(84, 151);
			removeButton.Name = StringTable.GetResourceString(317690);
			removeButton.Size = new System.Drawing.Size(75, 23);
			removeButton.TabIndex = 2;
			removeButton.Text = StringTable.GetResourceString(317709);
			removeButton.UseVisualStyleBackColor = true;
			removeButton.Click += new System.EventHandler(OnRemoveClick);
			moveUpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			moveUpButton.Location = new System.Drawing.Point(190, 151);
			moveUpButton.Name = StringTable.GetResourceString(317722);
			moveUpButton.Size = new System.Drawing.Size(75, 23);
			moveUpButton.TabIndex = 3;
			moveUpButton.Text = StringTable.GetResourceString(317733);
			moveUpButton.UseVisualStyleBackColor = true;
			moveUpButton.Click += new System.EventHandler(OnMoveUpClick);
			moveDownButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			moveDownButton.Location = new System.Drawing.Point(271, 151);
			moveDownButton.Name = StringTable.GetResourceString(317738);
			moveDownButton.Size = new System.Drawing.Size(75, 23);
			moveDownButton.TabIndex = 4;
			moveDownButton.Text = StringTable.GetResourceString(317753);
			moveDownButton.UseVisualStyleBackColor = true;
			moveDownButton.Click += new System.EventHandler(OnMoveDownClick);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			Controls.Add(moveDownButton);
			Controls.Add(moveUpButton);
			Controls.Add(removeButton);
			Controls.Add(addButton);
			Controls.Add(instructionsListView);
			base.Name = StringTable.GetResourceString(317762);
			base.Size = new System.Drawing.Size(349, 182);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
