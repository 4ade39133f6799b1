using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// The Reports menu, the tool strip's Reports button and the File menu's exports: the report
    /// chooser shown over the window, and each item's report run the way the chooser runs it.
    /// </summary>
    public sealed partial class MainForm2
    {
        private void JoinReportsCommands()
        {
            reportWizardItem.Click += ShowReportChooser;
            reportsButton.Click += ShowReportChooser;
            // Each item's report is configured (its pickers) and generated as the chooser's OK does.
            var reports = new Dictionary<ToolStripItem, Type>
            {
                { reportTemplatesItem, typeof(IncidentDiagramWriter) },
                { matrixReportItem, typeof(RiskMatrixReport) },
                { consequencesReportItem, typeof(AggregatedConsequencesReport) },
                { riskRegisterItem, typeof(HazardRegisterReport4) },
                { wordExportItem, typeof(CaseFileOverviewReport) },
                { wordExportButton, typeof(CaseFileOverviewReport) },
                { excelExportItem, typeof(RegisterSpreadsheetReport) },
                { excelExportButton, typeof(RegisterSpreadsheetReport) },
                { riskMatrixExportItem, typeof(RiskMatrixReport2) },
                { barrierExportItem, typeof(ControlRegisterReport2) },
                { actionsExportItem, typeof(ActionsReport) },
                { hazardsExportItem, typeof(HazardsReport) },
                { incidentsExportItem, typeof(IncidentTimelineReport) },
                { documentsExportItem, typeof(DocumentLinkReport) },
                { notesExportItem, typeof(WikiDocxReport) },
                { registerExportItem, typeof(HazardRegisterReport) },
            };
            foreach (ToolStripItem item in reports.Keys) item.Click += (sender, e) => IncidentForm.Instance.SetReportType(reports[(ToolStripItem)sender]);
            reportSettingsItem.Click += OnReportSettingsClick;
            // The incidents' actions, reported as the incident panel's actions report reports one incident's.
            toolStripMenuItem_IncidentSAndActionsReport.Click += (sender, e) => HandleReportActions(sender, new DiagramSelectionPanel.ActionsReportEventArgs { ActionsForReport = Config.Inst.CurrentFile.Incidents.Incidents.SelectMany(incident => incident.Actions).ToList() });
        }

        /// <summary>The chooser, modeless over the window (it hides when closed); already up, it comes to the front.</summary>
        private void ShowReportChooser(object sender, EventArgs e)
        {
            if (IncidentForm.Instance.Visible) IncidentForm.Instance.Activate();
            else IncidentForm.Instance.Show(this);
        }
    }
}
