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
    /// A control that shows a menu of the Incident Diagrams in the Incident in the Investigation for creating Incident Diagrams.
    /// </summary>
    public sealed class IncidentDiagramPanel : UserControl
    {
        /// <summary>
        /// The Incident that contains the Incident Diagrams that this control shows the menu of.
        /// </summary>
        private Incident incident = null;

        // the rows currently shown, kept so they can be removed again
        private readonly List<IncidentDiagramRowControl> diagramRows = new List<IncidentDiagramRowControl>();

        /// <summary>
        /// @inheritdoc
        /// </summary>
        public IncidentDiagramPanel()
        {
            InitializeComponent();

            // helps us control the scaling when the form Size is changed
            AutoScaleDimensions = new SizeF(96.0f, 96.0f);

            // RefreshView skips its work while disabled, so re-enabling triggers the rebuild that
            // was skipped.
            EnabledChanged += new EventHandler(Control_EnabledChanged);

            button1.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            button1.Click += new EventHandler(button1_Click);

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
            get => incident;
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
            if (incident == null)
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
            // Needs a non-null incident, which RefreshView has already checked.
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

            // Only licensed, non-timeline diagrams appear here; timelines belong to the timeline
            // panel.
            IEnumerable<IncidentDiagram> diagrams = incident.IncidentDiagrams
                .Where(d => d.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline
                    && d.IsMethodologyLicensed);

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
                row.Dock = DockStyle.Top;

                diagramRows.Add(row);

                totalHeight += row.Height;
            } // end for

            // The height is the sum of the row heights plus a margin of 5 at 96 DPI, e.g. three
            // rows of 30 give 90 plus that margin. With no diagrams only the margin remains.
            panel3.Height = totalHeight + this.From96Dpi(5);
            panel3.ResumeLayout();
        } // end PopulateDiagramRows()

        private void button1_Click(object sender, EventArgs e)
        {
            if (incident == null)
                return;

            if (incident.IsReadOnly)
                return;

            // No defaults are set here, so whoever handles the request decides the new diagram's
            // type.
            RequestAddNewEntityEventArgs args
                = new RequestAddNewEntityEventArgs(incident.IncidentDiagrams);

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentDiagramPanel));
            panel2 = new System.Windows.Forms.Panel();
            button1 = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            panel3 = new System.Windows.Forms.Panel();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // panel2
            // 
            panel2.Controls.Add(button1);
            panel2.Controls.Add(label1);
            resources.ApplyResources(panel2, "c0bf618cfaf09b60e12d665bba186ee7d");
            panel2.Name = "c0bf618cfaf09b60e12d665bba186ee7d";
            // 
            // button1
            // 
            button1.Cursor = System.Windows.Forms.Cursors.Hand;
            button1.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(button1, "c7370304f3df00483715f6652c1564385");
            button1.Name = "c7370304f3df00483715f6652c1564385";
            button1.Tag = "Actions/Add24";
            button1.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "c33628a998969e5e9ee140290f2894ae4");
            label1.ForeColor = System.Drawing.SystemColors.ControlText;
            label1.Name = "c33628a998969e5e9ee140290f2894ae4";
            // 
            // panel3
            // 
            resources.ApplyResources(panel3, "c83e1d7a25b93c1e1c7fc9534445f6aa4");
            panel3.Name = "c83e1d7a25b93c1e1c7fc9534445f6aa4";
            // 
            // CreateNetworkEditorMenuControl
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            Controls.Add(panel3);
            Controls.Add(panel2);
            Name = "CreateNetworkEditorMenuControl";
            resources.ApplyResources(this, "$this");
            panel2.ResumeLayout(false);
            ResumeLayout(false);

        } // end InitializeComponent()

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel3;
        private System.ComponentModel.IContainer components = null;
        #endregion
    } // end class
} // end namespace
