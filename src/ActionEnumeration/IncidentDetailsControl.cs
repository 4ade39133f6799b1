using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// Shows an incident's code, description, date and time, type, category, organisational unit
    /// and what happened, read-only. Empty while no incident is set.
    /// </summary>
    public sealed class IncidentDetailsControl : UserControl
    {
        readonly TableLayoutPanel table = new TableLayoutPanel();
        Incident incident;

        public IncidentDetailsControl()
        {
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.AutoScroll = true;
            table.Padding = new Padding(8);
            // The caption column sizes to its widest caption, and the value column takes the
            // remaining width.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            Controls.Add(table);
        }

        public Incident Incident
        {
            get { return incident; }
            set
            {
                incident = value;
                RefreshContent();
            }
        }

        /// <summary>
        /// Shows the incident's current values again.
        /// </summary>
        public void RefreshContent()
        {
            // Layout is suspended while rows are rebuilt, so the table lays out once at
            // ResumeLayout rather than after every label.
            table.SuspendLayout();
            table.Controls.Clear();
            table.RowStyles.Clear();
            if (incident != null)
            {
                AddRow("Code", incident.Code);
                AddRow("Description", incident.Description);
                AddRow("Date and time", incident.FormattedDateAndTime);
                AddRow("Type", incident.IncidentType?.Text);
                AddRow("Category", incident.IncidentCategory?.Text);
                AddRow("Organisational unit", incident.OrgUnit?.Text);
                AddRow("What happened", incident.WhatHappened);
            }
            table.ResumeLayout();
        }

        void AddRow(string caption, string value)
        {
            // With two columns, each pair of labels fills one row, caption first. Swapping the two
            // adds breaks the pairing.
            table.Controls.Add(new Label { Text = caption + ":", AutoSize = true, Font = new Font(Font, FontStyle.Bold), Margin = new Padding(0, 3, 12, 3) });
            // A height of 0 leaves the height unbounded, so long values wrap at 600 pixels. A null
            // value shows as empty.
            table.Controls.Add(new Label { Text = value ?? "", AutoSize = true, MaximumSize = new Size(600, 0), Margin = new Padding(0, 3, 0, 3) });
        }
    }
}
