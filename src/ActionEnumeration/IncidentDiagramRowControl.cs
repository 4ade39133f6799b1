/*
 * A row control that shows one incident diagram as an edit button, a clickable link-style
 * description, a colored status label and a delete button. The owner assigns Diagram and then
 * calls RefreshContent, which fills the text, status colors and tooltips and sizes the row for the
 * DPI of DiagramSelectionPanel.Instance. Clicks do not act on the diagram here: they are forwarded
 * to that shared panel instance as edit, alternate-edit or select requests. Hovering the row or
 * any child switches its background to the panel's hover color. Button images are refreshed for
 * DPI when the control is built and whenever WinForms reports a DPI change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel; // Container
using System.Drawing; // SystemIcons
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A row control showing an IncidentDiagram in the IncidentTree 
    /// </summary>
    internal sealed class IncidentDiagramRowControl : UserControl
    {
        /// <summary>
        /// Create row control for an IncidentDiagram
        /// </summary>
        public IncidentDiagramRowControl()
        {
            // This must run first because every handler hookup below uses child controls that
            // InitializeComponent2 creates; reordering would throw a NullReferenceException.
            InitializeComponent2();
            //
            // Enable mouse hover on all controls
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);

            // Hover and leave events fire per control, so each child gets the same pair of
            // handlers. Moving from the row onto a child raises the row's MouseLeave, so the
            // highlight drops until the child's own hover fires.
            this.MouseHover += new EventHandler(DiagramRowControl_MouseHover);
            this.MouseLeave += new EventHandler(DiagramRowControl_MouseLeave);
            //
            buttonEdit.MouseHover += new EventHandler(DiagramRowControl_MouseHover);
            buttonEdit.MouseLeave += new EventHandler(DiagramRowControl_MouseLeave);
            //
            textBoxDescription.MouseHover += new EventHandler(DiagramRowControl_MouseHover);
            textBoxDescription.MouseLeave += new EventHandler(DiagramRowControl_MouseLeave);
            //
            labelStatus.MouseHover += new EventHandler(DiagramRowControl_MouseHover);
            labelStatus.MouseLeave += new EventHandler(DiagramRowControl_MouseLeave);
            //
            buttonDelete.MouseHover += new EventHandler(DiagramRowControl_MouseHover);
            buttonDelete.MouseLeave += new EventHandler(DiagramRowControl_MouseLeave);

            //
            // Set button images scaled for current device DPI
            //
            this.ReloadIconsFilteredByDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        // clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the diagram reference released and the container
            // disposed. The container owns the ToolTip, so its tooltips go with it.
            if (disposing)
            {
                m_incidentDiagram = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// WinForms calls this when the control's DPI changes. The base rescale runs first, then
        /// the button images are reloaded for the new DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            this.ReloadIconsFilteredByDpi(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// 16 is the image target size handed, together with the new DPI, to
        /// UpdateOptionalImageFromSvg for both buttons.
        /// </summary>
        private void ReloadIconsFilteredByDpi(int oldDpi, int newDpi)
        {
            //
            // Scale image size for high-DPI devices and reload image filtered for new DPI
            //
            const int ORIGINAL_TARGET_SIZE = 16;

            buttonDelete.UpdateOptionalImageFromSvg(ORIGINAL_TARGET_SIZE, newDpi);
            buttonEdit.UpdateOptionalImageFromSvg(ORIGINAL_TARGET_SIZE, newDpi);
        }

        void DiagramRowControl_MouseLeave(object sender, EventArgs e)
        {
            this.HighlightMouseOver(false);
        }

        void DiagramRowControl_MouseHover(object sender, EventArgs e)
        {
            this.HighlightMouseOver(true);
        }

        /// <summary>
        /// Both hover handlers end up here. True uses DiagramSelectionPanel.MouseOverRowBackColor
        /// and false uses SystemColors.Window. The flat buttons get the same MouseOverBackColor so
        /// they blend into the row instead of showing their own hover shade. labelStatus is left
        /// alone so it keeps its status colors.
        /// </summary>
        void HighlightMouseOver(bool hoverMouseIsOver)
        {
            Color colorBackground = SystemColors.Window;
            if (hoverMouseIsOver)
            {
                colorBackground = DiagramSelectionPanel.MouseOverRowBackColor;
            }

            this.BackColor = colorBackground;
            //
            buttonDelete.FlatAppearance.MouseOverBackColor = colorBackground;
            textBoxDescription.FlatAppearance.MouseOverBackColor = colorBackground;
            buttonEdit.FlatAppearance.MouseOverBackColor = colorBackground;
        }


        /// <summary>
        /// The IncidentDiagram instance
        /// </summary>
        public IncidentDiagram Diagram
        {
            // Setting the diagram only stores it; nothing on screen changes until RefreshContent
            // is called.
            get
            {
                return m_incidentDiagram;
            }
            set
            {
                m_incidentDiagram = value;
            }
        }
        private IncidentDiagram m_incidentDiagram = null;


        // Show the diagram's description, status and buttons in the row
        public void RefreshContent()
        {
            //
            // Hide the Delete button unless there is a diagram that may be deleted
            //
            buttonDelete.Visible = false;
            // Clearing first means a row whose diagram is null shows empty text and no delete
            // button rather than stale content.
            textBoxDescription.Text = "";
            //
            if (m_incidentDiagram != null)
            {
                textBoxDescription.Text = m_incidentDiagram.Text;

                // Let the user delete unless it is a read-only diagram
                buttonDelete.Visible = !m_incidentDiagram.IsReadOnly;
            }
            //
            LoadStatus();
            // Both helpers cope with a null diagram: LoadStatus shows an empty label, and
            // SetButtonToolTips leaves the existing tooltips as they are.
            SetButtonToolTips();

            //
            // Scale the row height and button widths for the device DPI
            //
            int deviceDpi = DiagramSelectionPanel.Instance.GetDeviceDpi();
            // Uses the DPI of the DiagramSelectionPanel instance, not this control's this.GetDeviceDpi(); 33
            // matches the designer row height at 96 DPI.
            this.Height = DpiTools.From96Dpi(deviceDpi, 33);
            //
            const int ORIGINAL_BUTTON_WIDTH = 26;
            // Both buttons get the same width as the designer's 26 pixels at 96 DPI, so edit and
            // delete stay equal.
            buttonEdit.Width = DpiTools.From96Dpi(deviceDpi, ORIGINAL_BUTTON_WIDTH);
            buttonDelete.Width = DpiTools.From96Dpi(deviceDpi, ORIGINAL_BUTTON_WIDTH);
        }


        void SetButtonToolTips()
        {
            // Tooltip text goes through the case file's ToTerm after formatting the methodology
            // name into it. A row without a diagram keeps its tooltips.
            if (m_incidentDiagram == null) return;
            var caseFile = m_incidentDiagram.OwningBowTieCaseFile;
            // The methodology text fills the {0} placeholder of each format string before ToTerm
            // runs on the result.
            string diagramType = IncidentDiagram.GetMethodologyText(m_incidentDiagram.MethodologyType);
            //
            toolTip.SetToolTip(buttonDelete, caseFile.ToTerm(string.Format(UiText.DiagramRowControl_Delete0IncidentDiagramS, diagramType)));
            toolTip.SetToolTip(buttonEdit, caseFile.ToTerm(string.Format(UiText.DiagramRowControl_Edit0IncidentDiagramSDetails, diagramType)));
        }


        /// <summary>
        /// Every status other than WorkingDraft, including a null diagram, gets the done colors and
        /// CompletedStatusDescription. For a null diagram the ?. comparison is false, so the label
        /// text is empty on a bluish background. Only WorkingDraft switches to the (224, 244, 255)
        /// background with black text and WorkingDraftStatusDescription.
        /// </summary>
        void LoadStatus()
        {
            //
            // Status
            //
            var colorStatusBarBackERM_Done = Color.FromArgb(89, 199, 255); // bluish color
            var colorStatusBarForeERM_Done = Color.White;
            //
            var colorStatusBarBackERM_Draft = Color.FromArgb(224, 244, 255); // Light blue:	#E0F4FF
            var colorStatusBarForeERM_Draft = Color.Black;
            //
            var colorNowBack = colorStatusBarBackERM_Done;
            var colorNowFore = colorStatusBarForeERM_Done;
            //
            labelStatus.Text = m_incidentDiagram?.CompletedStatusDescription ?? "";
            //
            if (m_incidentDiagram?.DiagramStatus == IncidentDiagram.DiagramStatuses.WorkingDraft)
            {
                colorNowBack = colorStatusBarBackERM_Draft;
                colorNowFore = colorStatusBarForeERM_Draft;
                labelStatus.Text = m_incidentDiagram.WorkingDraftStatusDescription;
            }
            //
            labelStatus.ForeColor = colorNowFore;
            labelStatus.BackColor = colorNowBack;
        }


        /// <summary>
        /// buttonEdit and labelStatus both use this handler, so clicking the status label opens the
        /// diagram like the edit button. The request carries a one-item list holding this row's
        /// diagram.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            var args = new RequestEditEntitiesEventArgs(
                new List<Entity>
                {
                    m_incidentDiagram
                });
            //
            DiagramSelectionPanel.Instance.RaiseEditEntitiesRequest(args);
        }


        /// <summary>
        /// Selection happens only for a diagram that is part of the case file tree; for any other
        /// diagram, or none, the click does nothing.
        /// </summary>
        private void textBoxDescription_Click(object sender, EventArgs e)
        {
            if ((m_incidentDiagram != null ) && ( m_incidentDiagram.IsPartOfCaseFileTree ))
            {
                DiagramSelectionPanel.Instance.SelectDiagram(m_incidentDiagram);
            }
        }


        /// <summary>
        /// Delete raises the alternate edit request with the same one-item list. The row does not
        /// remove itself or change its diagram; that is up to the panel's handler.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            var args = new RequestEditEntitiesEventArgs(
                new List<Entity>
                {
                    m_incidentDiagram
                });
            //
            DiagramSelectionPanel.Instance.RaiseEditEntitiesAltRequest(args);
        }


        /// <summary>
        /// The description is a flat Button styled as a link, not a TextBox, so it can take clicks
        /// and show a hand cursor.
        /// </summary>
        private Button buttonEdit;
        private Button textBoxDescription;
        private Label labelStatus;
        private Button buttonDelete;
        private ToolTip toolTip;
        private IContainer components = null;


        /// <summary>
        ///     Create the custom control
        /// </summary>
        void InitializeComponent2()
        { 
            // The container is created before the ToolTip so the tooltip is registered with it and
            // disposed in Dispose.
            components = new System.ComponentModel.Container();
            //
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentDiagramRowControl));
            //
            this.buttonEdit = new System.Windows.Forms.Button();
            this.textBoxDescription = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            //
            this.toolTip = new System.Windows.Forms.ToolTip(components);
            //
            this.SuspendLayout();


            //
            // buttonEdit
            //
            this.buttonEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonEdit.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonEdit.FlatAppearance.BorderSize = 0;
            this.buttonEdit.FlatStyle = FlatStyle.Flat;
            // These resource images are only the starting images; the constructor replaces them at
            // once through ReloadIconsFilteredByDpi.
            this.buttonEdit.Image = ((System.Drawing.Image)(resources.GetObject("buttonEdit.Image")));
            this.buttonEdit.Location = new System.Drawing.Point(0, 0);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(26, 33);
            this.buttonEdit.TabIndex = 0;
            this.buttonEdit.Tag = "UI77";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.openButton_Click);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.AutoEllipsis = true;
            this.textBoxDescription.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textBoxDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDescription.FlatAppearance.BorderSize = 0;
            this.textBoxDescription.FlatStyle = FlatStyle.Flat;
            // The underlined font in the highlight color makes the description look like a link.
            // AutoEllipsis cuts long diagram texts with an ellipsis instead of letting them
            // overflow.
            this.textBoxDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxDescription.ForeColor = SystemColors.Highlight;
            this.textBoxDescription.Location = new System.Drawing.Point(26, 0);
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(295, 33);
            this.textBoxDescription.TabIndex = 1;
            // Design-time sample text; RefreshContent overwrites it with the diagram's Text or an
            // empty string.
            this.textBoxDescription.Text = "Incident Number: 1";
            this.textBoxDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textBoxDescription.UseVisualStyleBackColor = true;
            this.textBoxDescription.Click += new System.EventHandler(this.textBoxDescription_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.labelStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelStatus.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelStatus.FlatStyle = FlatStyle.Flat;
            this.labelStatus.Location = new System.Drawing.Point(321, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(157, 33);
            this.labelStatus.TabIndex = 2;
            this.labelStatus.Text = "Completed";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The status label shares the edit handler, so it opens the diagram too.
            this.labelStatus.Click += new System.EventHandler(this.openButton_Click);
            // 
            // buttonDelete
            //
            this.buttonDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonDelete.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonDelete.FlatAppearance.BorderSize = 0;
            this.buttonDelete.FlatStyle = FlatStyle.Flat;
            this.buttonDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonDelete.Image")));
            this.buttonDelete.Location = new System.Drawing.Point(478, 0);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(26, 33);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Tag = "UI84";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // IncidentDiagramRowControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            // WinForms docks controls in reverse order of addition, so buttonDelete, added last,
            // takes the far right edge first. Then buttonEdit takes the left, labelStatus sits
            // just inside the delete button, and the Fill description gets the space that remains.
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonDelete);
            this.Name = "IncidentDiagramRowControl";
            // The 504-pixel width is the sum of the children: 26 edit + 295 description + 157
            // status + 26 delete. This matches the delete button's Location of 478.
            this.Size = new System.Drawing.Size(504, 33);
            this.ResumeLayout(false);
        }
    }
}
