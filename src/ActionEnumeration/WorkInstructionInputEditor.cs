/*
 * Edits one work-instruction input as one of three kinds: text, choice or list. LoadInput copies
 * an existing input into the controls and shows the matching panel, and GetInput builds a new
 * input object from whichever kind's radio button is checked. The radio handlers tie each panel's
 * visibility to its button, so only the checked kind's panel shows. List columns are kept as
 * ListView rows whose Tag holds the column object, and add, edit and remove all go through that
 * Tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using BowTieServer.Web.Shared.Audits;

namespace ActionEnumeration
{
    public sealed partial class WorkInstructionInputEditor : UserControl
    {
        private bool readOnly;
        private bool allowListInput = true;

        public WorkInstructionInputEditor()
        {
            InitializeComponent();
            // The designer stacks the three panels at fixed positions; docking each one to fill
            // lets whichever panel is visible use the whole area.
            typePanel.Dock = DockStyle.Fill;
            choicePanel.Dock = DockStyle.Fill;
            listPanel.Dock = DockStyle.Fill;
        }

        public bool AllowListInput
        {
            get
            {
                return allowListInput;
            }
            set
            {
                // Hiding the List button does not uncheck it, so a list kind that is already
                // selected stays selected.
                allowListInput = value;
                listType.Visible = value;
            }
        }

        /// <summary>
        /// Each case casts the input to the class for its Type, so a mismatched object throws
        /// InvalidCastException, and any other Type throws NotSupportedException.
        /// </summary>
        public void LoadInput(WorkInstructionInput input, bool readOnly)
        {
            this.readOnly = readOnly;
            switch (input.Type)
            {
                case WorkInstructionInputType.Choice:
                    choiceType.Checked = true;
                    choicePanel.Visible = true;
                    LoadChoices((WorkInstructionChoiceInput)input);
                    break;
                case WorkInstructionInputType.Text:
                    textType.Checked = true;
                    // Text is already checked by the designer, so no CheckedChanged fires here and
                    // this line is what shows the panel.
                    typePanel.Visible = true;
                    WorkInstructionTextInput textInput = (WorkInstructionTextInput)input;
                    textMultiple.Checked = textInput.MultipleLines;
                    break;
                case WorkInstructionInputType.List:
                    // When list input is not allowed, nothing is loaded and the radio buttons keep
                    // their current state.
                    if (AllowListInput)
                    {
                        listType.Checked = true;
                        listPanel.Visible = true;
                        WorkInstructionListInput listInput = (WorkInstructionListInput)input;
                        LoadColumns(listInput.Columns);
                    }
                    break;
                default:
                    throw new NotSupportedException();
            }
            // Disabling textPanel disables all three inner panels together; Remove stays off
            // because the selection handler checks readOnly.
            if (readOnly)
            {
                groupBox1.Enabled = false;
                textPanel.Enabled = false;
                listButton2.Enabled = false;
            }
        }

        /// <summary>
        /// The buttons are tested in the order choice, text, list, and each call returns a new
        /// object rather than the one that was loaded.
        /// </summary>
        public WorkInstructionInput GetInput()
        {
            if (choiceType.Checked)
            {
                WorkInstructionChoiceInput choiceInput = new WorkInstructionChoiceInput { MultipleChoice = choiceMultiple.Checked };
                foreach (string option in GetOptionLines())
                {
                    choiceInput.Options.Add(new WorkInstructionOption { Text = option });
                }
                return choiceInput;
            }
            if (textType.Checked)
            {
                return new WorkInstructionTextInput { MultipleLines = textMultiple.Checked };
            }
            if (listType.Checked)
            {
                WorkInstructionListInput listInput = new WorkInstructionListInput();
                foreach (ListViewItem item in listColumns.Items)
                {
                    // The rows' Tag objects go into the result as they are, including any replaced
                    // through the column dialog.
                    listInput.Columns.Add((WorkInstructionListColumn)item.Tag);
                }
                return listInput;
            }
            throw new NotSupportedException();
        }

        private void textType_CheckedChanged(object sender, EventArgs e)
        {
            typePanel.Visible = textType.Checked;
        }

        private void choiceType_CheckedChanged(object sender, EventArgs e)
        {
            choicePanel.Visible = choiceType.Checked;
        }

        private void listType_CheckedChanged(object sender, EventArgs e)
        {
            listPanel.Visible = listType.Checked;
        }

        private void LoadChoices(WorkInstructionChoiceInput choiceInput)
        {
            // Each option goes on its own line. For options "A" and "B" the text is "A", newline,
            // "B", newline, and GetOptionLines drops the empty last line.
            StringBuilder text = new StringBuilder();
            foreach (WorkInstructionOption option in choiceInput.Options)
            {
                text.AppendLine(option.Text);
            }
            choices.Text = text.ToString();
            choiceMultiple.Checked = choiceInput.MultipleChoice;
        }

        private IEnumerable<string> GetOptionLines()
        {
            foreach (string line in choices.Lines)
            {
                // Surrounding spaces are removed and blank lines skipped, so "  Yes " becomes
                // "Yes" and an empty line adds no option.
                string trimmed = line.Trim();
                if (trimmed.Length > 0)
                {
                    yield return trimmed;
                }
            }
        }

        private void LoadColumns(ICollection<WorkInstructionListColumn> columns)
        {
            // BeginUpdate and EndUpdate hold off redrawing until every row has been added.
            listColumns.BeginUpdate();
            listColumns.Items.Clear();
            foreach (WorkInstructionListColumn column in columns)
            {
                AddColumn(column);
            }
            listColumns.EndUpdate();
        }

        private void AddColumn(WorkInstructionListColumn column)
        {
            ListViewItem item = new ListViewItem();
            // A new item has one subitem for its own text; this second one gives index 1 for the
            // Type column written by UpdateColumnItem.
            item.SubItems.Add(new ListViewItem.ListViewSubItem());
            listColumns.Items.Add(item);
            UpdateColumnItem(item, column);
        }

        private void UpdateColumnItem(ListViewItem item, WorkInstructionListColumn column)
        {
            item.Tag = column;
            item.SubItems[0].Text = column.Name;
            // Shows the enum name of the column's own input kind.
            item.SubItems[1].Text = column.Input.Type.ToString();
        }

        private void listButton2_Click(object sender, EventArgs e)
        {
            using (WorkInstructionListColumnDialog dialog = new WorkInstructionListColumnDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    AddColumn(dialog.GetColumn());
                }
            }
        }

        private void listButton1_Click(object sender, EventArgs e)
        {
            // Collecting the unselected columns and reloading them avoids changing Items while it
            // is being enumerated.
            List<WorkInstructionListColumn> remaining = new List<WorkInstructionListColumn>();
            foreach (ListViewItem item in listColumns.Items)
            {
                if (!item.Selected)
                {
                    remaining.Add((WorkInstructionListColumn)item.Tag);
                }
            }
            LoadColumns(remaining);
        }

        private void listColumns_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Editing needs exactly one selected row, and the dialog's result replaces that row's
            // Tag and text in place, so the row keeps its position.
            if (listColumns.SelectedItems.Count == 1)
            {
                ListViewItem item = listColumns.SelectedItems[0];
                WorkInstructionListColumn column = (WorkInstructionListColumn)item.Tag;
                using (WorkInstructionListColumnDialog dialog = new WorkInstructionListColumnDialog())
                {
                    dialog.LoadColumn(column, readOnly);
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        UpdateColumnItem(item, dialog.GetColumn());
                    }
                }
            }
        }

        private void listColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is enabled only when at least one row is selected and the editor is not
            // read-only.
            listButton1.Enabled = !readOnly && listColumns.SelectedItems.Count > 0;
        }
    }
}
