/*
 * Handles the View menu of an incident diagram form: switching the grid render mode, choosing
 * topological or manual layout, running an automatic layout, toggling zones and connector labels,
 * and saving the presenter's XML as an SVG file. Each handler changes the shared application
 * settings, the presenter or the current diagram. It then rebuilds the menu checks and enabled
 * states from that stored state and redraws. The Update methods read the current values rather
 * than tracking clicks, so they must run after each change for the menu to match.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 8981

namespace ActionEnumeration
{
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data.Incidents;
    using Tordaza.BowTieXP.Diagram;
    using Northwoods.Go;

    public sealed partial class IncidentDiagramEvents : BaseDiagramForm
    {
        /// <summary>
        /// The designer components container is released only on an explicit Dispose, not from a
        /// finalizer, and the base form then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void SetDotsRenderMode(object sender, EventArgs e)
        {
            // When Dots is already active, the settings write, menu update and repaint are all
            // skipped, so repeated clicks do nothing.
            if (ApplicationSettings.Instance.IncidentGridRenderMode != Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Dots)
            {
                ApplicationSettings.Instance.IncidentGridRenderMode = Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Dots;
                this.UpdateRenderModeChecks();
                // Invalidate only marks the view for repaint; the grid is drawn in the new mode on
                // the next paint.
                View.Invalidate();
            }

        }

        private void UpdateRenderModeChecks()
        {
            // Both items are cleared first so that exactly one ends up checked; exportMenuItem is
            // the one checked for Lines mode. Any other enum value throws after both are cleared.
            this.exportMenuItem.Checked = false;
            this.dotsMenuItem.Checked = false;
            switch (ApplicationSettings.Instance.IncidentGridRenderMode)
            {
                case Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Dots:
                    this.dotsMenuItem.Checked = true;
                    break;
                case Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Lines:
                    this.exportMenuItem.Checked = true;
                    break;
                default:
                    throw new ApplicationException("grid render mode not recognized");
            }
        }

        private void EnableTopologicalLayout(object sender, EventArgs e)
        {
            // The flag is read from currentIncident but written through the presenter; if it
            // already has the wanted value, nothing is changed or redrawn.
            if (!(this.currentIncident.UseTopologicalLayout))
            {
                this.Presenter.SetUseTopologicalLayout(value: true);
                this.UpdateLayoutMenuItems();
                this.RefreshDiagram();
            }
        }

        private void DisableTopologicalLayout(object sender, EventArgs e)
        {
            if (this.currentIncident.UseTopologicalLayout)
            {
                this.Presenter.SetUseTopologicalLayout(value: false);
                this.UpdateLayoutMenuItems();
                this.RefreshDiagram();
            }
        }

        private void UpdateLayoutMenuItems()
        {
            IncidentDiagram diagram = this.Diagram;
            // With no diagram open, the layout items are disabled and unchecked.
            if (diagram == null)
            {
                this.alignMenuItem.Enabled = false;
                this.alignMenuItem.Checked = false;
                this.manualLayoutMenuItem.Enabled = false;
                this.manualLayoutMenuItem.Checked = false;
                this.helpMenuItem.Enabled = false;
            }
            else
            {
                this.alignMenuItem.Enabled = true;
                this.manualLayoutMenuItem.Enabled = true;
                // helpMenuItem is enabled only under topological layout, and manualLayoutMenuItem
                // always takes the opposite check of alignMenuItem.
                this.helpMenuItem.Enabled = diagram.UseTopologicalLayout;
                this.alignMenuItem.Checked = diagram.UseTopologicalLayout;
                this.manualLayoutMenuItem.Checked = !(this.alignMenuItem.Checked);
            }
        }

        private void ApplyAutoLayout(object sender, EventArgs e)
        {
            // The node position changes made by ApplyLayout are grouped between BeginTransaction
            // and EndTransaction under one name.
            CommandManager.Inst.BeginTransaction("Update Node Positions");
            IncidentDiagram layout = this.currentIncident;
            var allInnerEvents = this.Presenter.LayoutGrid;
            TopologicalLayout.ApplyLayout(layout, allInnerEvents);
            CommandManager.Inst.EndTransaction();
            this.RefreshDiagram();
        }

        private void UpdateZoneMenuItems()
        {
            IncidentDiagram diagram = this.Diagram;
            // The zone item, redoMenuItem (which mirrors ShowConnectorLabels) and their separator
            // are shown only for TopSetRca diagrams.
            if (diagram != null && diagram.MethodologyType == global::Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.TopSetRca)
            {
                this.showZonesMenuItem.Visible = true;
                this.showZonesMenuItem.Enabled = true;
                this.showZonesMenuItem.Checked = diagram.ShowZones;
                this.redoMenuItem.Visible = true;
                this.redoMenuItem.Enabled = true;
                this.redoMenuItem.Checked = diagram.ShowConnectorLabels;
                this.menuSeparatorFour.Visible = true;
            }
            else
            {
                this.showZonesMenuItem.Visible = false;
                this.showZonesMenuItem.Enabled = false;
                this.redoMenuItem.Visible = false;
                this.redoMenuItem.Enabled = false;
                this.menuSeparatorFour.Visible = false;
            }
        }

        private void ToggleZones(object sender, EventArgs e)
        {
            if (this.Diagram != null)
            {
                // The flip is wrapped in BeginEdit and EndEdit, and the check mark is read back
                // from the diagram rather than toggled, so it matches the stored value.
                this.Diagram.BeginEdit();
                this.Diagram.ShowZones = !(this.Diagram.ShowZones);
                this.Diagram.EndEdit();
                this.showZonesMenuItem.Checked = this.Diagram.ShowZones;
                this.RefreshDiagram();
            }
        }

        private void ToggleConnectorLabels(object sender, EventArgs e)
        {
            if (this.Diagram != null)
            {
                this.Diagram.BeginEdit();
                this.Diagram.ShowConnectorLabels = !(this.Diagram.ShowConnectorLabels);
                this.Diagram.EndEdit();
                this.redoMenuItem.Checked = this.Diagram.ShowConnectorLabels;
                this.RefreshDiagram();
            }
        }

        private void ExportSvg(object sender, EventArgs e)
        {
            // Presenters that do not implement IXmlExportable make this click a silent no-op.
            IXmlExportable editor = this.Presenter as IXmlExportable;
            if (editor != null)
            {
                XmlDocument svgDoc = editor.ToXml();
                if (svgDoc != null)
                {
                    string defaultFileName = "BowTieXP Diagram.svg";
                    string text = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.Auxiliary, defaultFileName);
                    // A null path means the save dialog was cancelled, so no file is written.
                    if (text == null)
                    {
                        return;
                    }

                    svgDoc.Save(text);
                }
                else
                {
                    // A null document from ToXml is reported to the user instead of being saved.
                    MessageBox.Show(this, DiagramStrings.RelationDiagram_SvgDocumentIsEmpty, DiagramStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }
    }
}
