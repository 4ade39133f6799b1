using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A control that shows a menu of the timeline Incident Diagrams in the Incident in the Investigation for creating Incident Diagrams.
    /// </summary>
    public sealed class IncidentTimelinePanel : UserControl
    {
        /// <summary>
        /// The Incident that contains the Incident Diagrams that this control shows the menu of.
        /// </summary>
        private Incident incident = null;

        // the rows currently shown, kept so they can be removed again
        private System.Collections.Generic.List<IncidentDiagramRowControl> diagramRows = new System.Collections.Generic.List<IncidentDiagramRowControl>();

        /// <summary>
        /// @inheritdoc
        /// </summary>
        public IncidentTimelinePanel()
        {
            InitializeComponent();

            // RefreshView skips its work while disabled, so re-enabling triggers the rebuild that
            // was skipped.
            EnabledChanged += new System.EventHandler(Control_EnabledChanged);

            button1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightYellow;
            button1.Click += new System.EventHandler(button1_Click);

            // RescaleConstantsForDpi only runs when the DPI changes, so the add image is sized
            // once here for the DPI the control starts at.
            RescaleImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// @inheritdoc
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            RescaleImages(deviceDpiOld, deviceDpiNew);
        }

        private void RescaleImages(int oldDpi, int newDpi)
        {
            // this is the size of the TermStandardImages#Add24 at 96 Dpi:
            button1.UpdateOptionalImageFromSvg(24, newDpi);
        }

        private void Control_EnabledChanged(object sender, EventArgs e)
        {
            RefreshView();
        } // end Control_EnabledChanged()

        /// <summary>
        /// Gets or sets the Incident that contains the Incident Diagrams that this control shows the menu of.
        /// </summary>
        public Incident Incident
        {
            get
            {
                return incident;
            }
            set
            {
                // Assigning the same Incident again does nothing; call RefreshView directly to
                // reload it.
                if (incident != value)
                {
                    incident = value;
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Causes the contents and visuals of this control to be updated.
        /// </summary>
        public void RefreshView()
        {
            // With no Incident the rows are only detached and forgotten, and the button and
            // tooltip keep their last state.
            if (Incident == null)
            {
                SuspendLayout();
                foreach (IncidentDiagramRowControl row in diagramRows)
                    panel3.Controls.Remove(row);
                diagramRows.Clear();
                ResumeLayout();
                return;
            } // end if we have no Incident

            // While disabled, the rows and button stay as last built until the control is enabled
            // again.
            if (!Enabled) // if we are being disabled
                return; // a slight optimization to not bother

            SuspendLayout();

            // The click handler checks IsReadOnly as well, so hiding the button is not the only
            // guard.
            button1.Visible = !incident.IsReadOnly;

            PopulateDiagramRows();

            LocalizeUI();

            ResumeLayout();
        } // end RefreshView()

        private void LocalizeUI()
        {
            toolTip1.SetToolTip(button1,
                incident.OwningBowTieCaseFile.ToTerm(UiText.PanelInvestigation_AddNewIncidentDiagramS));
        } // end LocalizeUI()

        private void PopulateDiagramRows()
        {
            // Old rows are disposed before the rebuild, so repeated refreshes never stack
            // duplicate rows.
            foreach (IncidentDiagramRowControl row in diagramRows)
            {
                panel3.Controls.Remove(row);
                row.Dispose();
            }
            diagramRows.Clear();

            if (Incident == null)
                return;

            // Every timeline is listed here whether or not its methodology is licensed, unlike the
            // other diagram panel.
            IncidentDiagram[] diagrams
                = incident.IncidentDiagrams.Where(d => d.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline).ToArray();

            // Layout is held until every row is added, so docking runs once rather than once per
            // row.
            panel3.SuspendLayout();
            int totalHeight = 0;
            foreach (IncidentDiagram diagram in diagrams)
            {
                IncidentDiagramRowControl row = new IncidentDiagramRowControl();
                row.SetAutoScaleProps();
                row.Diagram = diagram;
                row.RefreshContent();

                panel3.Controls.Add(row);
                row.Dock = System.Windows.Forms.DockStyle.Top;

                diagramRows.Add(row);

                totalHeight += row.Height;
            } // end foreach
            // The height is the sum of the row heights plus a margin of 5 at 96 DPI, e.g. two rows
            // of 30 give 60 plus that margin. With no timelines only the margin remains.
            panel3.Height = totalHeight + this.From96Dpi(5);
            panel3.ResumeLayout();
        } // end PopulateDiagramRows()

        private void button1_Click(object sender, EventArgs e)
        {
            if (incident == null)
                return;

            if (incident.IsReadOnly)
                return;

            RequestAddNewEntityEventArgs args
                = new RequestAddNewEntityEventArgs(incident.IncidentDiagrams);

            // Presets the new diagram to a timeline, the only type this panel lists.
            args.Defaults["MethodologyType"]
                = Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Timeline;

            // The panel only raises the request and never creates the diagram itself.
            DiagramSelectionPanel.Instance.RaiseAddNewEntityRequest(args);
        } // end button1_Click()

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1; rows still in panel3 are disposed by base.Dispose along
            // with the other child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            } // end if

            base.Dispose(disposing);
        } // end Dispose()

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support --do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentTimelinePanel));
            button1 = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            panel3 = new System.Windows.Forms.Panel();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Cursor = System.Windows.Forms.Cursors.Hand;
            button1.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(button1, "c3ed4d3188d4ba9901b2ab0a7d6b18a9b");
            button1.Name = "c3ed4d3188d4ba9901b2ab0a7d6b18a9b";
            button1.Tag = "Actions/Add24";
            button1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(button1);
            panel2.Controls.Add(label1);
            resources.ApplyResources(panel2, "c84435a989e2f291742cd8a95b229a9b8");
            panel2.Name = "c84435a989e2f291742cd8a95b229a9b8";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "c3eaaef94b30cc2ab1ab68cdfabeab2aa");
            label1.ForeColor = System.Drawing.SystemColors.ControlText;
            label1.Name = "c3eaaef94b30cc2ab1ab68cdfabeab2aa";
            // 
            // panel3
            // 
            resources.ApplyResources(panel3, "c83e1d7a25b93c1e1c7fc9534445f6aa4");
            panel3.Name = "c83e1d7a25b93c1e1c7fc9534445f6aa4";
            // 
            // CreateTimelineEditorMenuControl
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            Controls.Add(panel3);
            Controls.Add(panel2);
            Name = "CreateTimelineEditorMenuControl";
            resources.ApplyResources(this, "$this");
            panel2.ResumeLayout(false);
            ResumeLayout(false);

        } // end InitializeComponent()

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel3;
        private System.ComponentModel.IContainer components = null;
        #endregion
    } // end class
} // end namespace
