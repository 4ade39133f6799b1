using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Lets the user choose which columns of a report are shown. The choice is kept per report type for the
    /// rest of the session: RegisterColumnSource applies it to a new instance of that report.
    /// </summary>
    internal sealed class EntityEditorDialog : Form
    {
        // Per report type, the names of the columns the user hid.
        private static readonly Dictionary<Type, HashSet<string>> hiddenColumns = new Dictionary<Type, HashSet<string>>();

        private readonly IColumnSource columnSource;
        private readonly CheckedListBox columnList;

        public EntityEditorDialog(BowTieCaseFile caseFile, IColumnSource columnSource)
        {
            this.columnSource = columnSource;

            DpiTools.PatchDpi(this);
            Text = caseFile != null ? caseFile.ToTerm("Columns") : "Columns";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 360);

            columnList = new CheckedListBox();
            columnList.Dock = DockStyle.Fill;
            columnList.CheckOnClick = true;
            columnList.IntegralHeight = false;
            foreach (CellColumn column in columnSource.Columns)
                columnList.Items.Add(new ColumnItem(column), column.Visible);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            cancel.Location = new Point(ClientSize.Width - cancel.Width - 8, 6);
            ok.Location = new Point(cancel.Left - ok.Width - 6, 6);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);

            Controls.Add(columnList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Hides the columns of the report that the user hid before in a report of the same type.
        /// </summary>
        public static void RegisterColumnSource(IColumnSource columnSource)
        {
            HashSet<string> hidden;
            if (columnSource == null || !hiddenColumns.TryGetValue(columnSource.GetType(), out hidden)) return;
            foreach (CellColumn column in columnSource.Columns)
                column.Visible = !hidden.Contains(column.ColumnName);
        }

        /// <summary>
        /// Shows the checked columns of the report and hides the others, and remembers the choice.
        /// </summary>
        public void UpdateBowTies()
        {
            HashSet<string> hidden = new HashSet<string>();
            for (int i = 0; i < columnList.Items.Count; i++)
            {
                CellColumn column = ((ColumnItem)columnList.Items[i]).Column;
                column.Visible = columnList.GetItemChecked(i);
                if (!column.Visible) hidden.Add(column.ColumnName);
            }
            hiddenColumns[columnSource.GetType()] = hidden;
        }

        private sealed class ColumnItem
        {
            public ColumnItem(CellColumn column)
            {
                Column = column;
            }

            public CellColumn Column { get; private set; }

            public override string ToString()
            {
                return Column.Title ?? Column.ColumnName;
            }
        }
    }
}
