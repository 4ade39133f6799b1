using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// The settings of one report of an incident: the incident diagram and the timelines it is
    /// made of, and whether its tree cut-ups are restored on the next update. A local report keeps
    /// them in its entry's parameters, written on OK. A report attachment of a server file keeps
    /// them inside its document, so for it only the description can be changed here.
    /// </summary>
    internal sealed class ReportEditDialog : Form
    {
        private readonly ComboBox diagramComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckedListBox timelineList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckBox restoreCutUpsCheckBox = new CheckBox { Dock = DockStyle.Bottom, Text = DiagramSelectionPanel.RestoreCutUps };
        private readonly TextBox descriptionTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        private MruTracker.PathEntry entry;
        private Attachment attachment;

        public ReportEditDialog()
        {
            Text = UiText.PanelReport_EditReportSettings;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(420, 320);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // Docked controls are laid out from the last added to the first. The buttons take the
            // bottom, the description the top, the diagram box goes under it, the check box sits
            // above the buttons, and the timeline list fills the rest. Reordering these calls
            // moves them.
            Controls.Add(timelineList);
            Controls.Add(restoreCutUpsCheckBox);
            Controls.Add(diagramComboBox);
            Controls.Add(descriptionTextBox);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            okButton.Click += OnOkClick;
        }

        /// <summary>
        /// Shows the choices of the incident for a local report entry, or the description of a
        /// report attachment (one of the two is given).
        /// </summary>
        public void Initialize(Incident incident, MruTracker.PathEntry file, Attachment reportAttachment)
        {
            entry = file;
            attachment = reportAttachment;
            // Other diagrams need a licensed methodology, while timelines are listed whatever
            // their license.
            List<IncidentDiagram> diagrams = incident.IncidentDiagrams
                .Where(d => d.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline && d.IsMethodologyLicensed).ToList();
            List<IncidentDiagram> timelines = incident.IncidentDiagrams
                .Where(d => d.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline).ToList();

            diagramComboBox.Items.Clear();
            diagramComboBox.Items.AddRange(diagrams.ToArray());
            timelineList.Items.Clear();
            timelineList.Items.AddRange(timelines.ToArray());

            if (entry != null)
            {
                IncidentDiagram chosen = DiagramSelectionPanel.FindDiagramByGuid(diagrams, entry);
                // Falls back to the first diagram when the saved GUID matches none. With no
                // diagrams nothing is selected.
                diagramComboBox.SelectedItem = chosen ?? diagrams.FirstOrDefault();
                List<IncidentDiagram> linked = DiagramSelectionPanel.FindDiagramsByGuids(timelines, entry);
                // Index i lines up with the list because the items were added from the same list
                // in the same order.
                for (int i = 0; i < timelines.Count; i++)
                    timelineList.SetItemChecked(i, linked.Contains(timelines[i]));
                // Only the presence of the key counts; OnOkClick either writes it or removes it.
                restoreCutUpsCheckBox.Checked = entry.Parms.ContainsKey(Attachment.pfd.RestoreCutups);
            }
            descriptionTextBox.Text = attachment == null ? string.Empty : attachment.Description;
            descriptionTextBox.Visible = attachment != null;
            // For a report attachment the choices stay visible but cannot be changed, and only
            // then is the description box shown.
            diagramComboBox.Enabled = timelineList.Enabled = restoreCutUpsCheckBox.Enabled = entry != null;
        }

        /// <summary>
        /// Nothing is written before this point, so Cancel leaves the entry's parameters and the
        /// attachment as they were. When an entry is given, the description is never saved, even if
        /// an attachment is given too.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            if (entry != null)
            {
                IncidentDiagram diagram = diagramComboBox.SelectedItem as IncidentDiagram;
                // With no diagram selected the key is removed, so no earlier GUID stays behind.
                if (diagram != null) entry.Parms[DiagramSelectionPanel.DiagramGuid] = diagram.Guid.ToString();
                else entry.Parms.Remove(DiagramSelectionPanel.DiagramGuid);
                // The key is always written. With nothing checked it holds an empty string.
                entry.Parms[Attachment.pfd.TimeLineDiagramGuids] = string.Join(Attachment.pfd.TimeLineDiagramGuidsSep,
                    timelineList.CheckedItems.Cast<IncidentDiagram>().Select(d => d.Guid.ToString()));
                if (restoreCutUpsCheckBox.Checked) entry.Parms[Attachment.pfd.RestoreCutups] = true.ToString();
                else entry.Parms.Remove(Attachment.pfd.RestoreCutups);
            }
            else if (attachment != null && !attachment.IsReadOnly && attachment.Description != descriptionTextBox.Text)
            {
                attachment.BeginEdit();
                attachment.Description = descriptionTextBox.Text;
                attachment.EndEdit();
            }
        }
    }
}
