/*
 * Shows one incident as a clickable tile. The tile has a title button, up to three buttons for the
 * incident's licensed diagrams, a "more" link that opens a picker, and a button that counts the
 * incident's unfinished licensed actions. CurrentIncident must be set before RefreshContent is
 * called. RefreshContent lays out the child buttons at DPI-scaled positions and sets their text,
 * colours and visibility from the incident. Every click goes through
 * DiagramSelectionPanel.Instance, which may select a diagram and then calls SetIncident with a
 * panel mode. Focus events on the control and its buttons update IsLoaded, and OnPaint reads it to
 * choose between a focused and an unfocused border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using Action = Tordaza.BowTieXP.Data.Action;
namespace ActionEnumeration
{
    /// <summary>
    /// Uses fixed child buttons rather than a dynamic list, so the diagram buttons map one to one
    /// onto the first three licensed diagrams.
    /// </summary>
    internal sealed class IncidentDiagramPanel2 : DpiScaledUserControl
    {

        /* ==========================================================================================================
         * ===============================================  Controls ================================================
         * ==========================================================================================================
         */

        public IncidentDiagramPanel2()
            : base()
        {
            InitializeComponent();
            // OnPaint clears and repaints the whole surface, so double buffering avoids flicker.
            // ResizeRedraw makes the border follow a new size.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Set up event handlers for focus
            GotFocus += OnFocusChanged;
            // Both the control and every child button report focus changes here, so the panel
            // border reflects focus anywhere inside it. A new child button must be wired here and
            // also checked in OnFocusChanged.
            LostFocus += OnFocusChanged;
            incidentDiagram_1_Button.GotFocus += OnFocusChanged;
            incidentDiagram_2_Button.GotFocus += OnFocusChanged;
            incidentDiagram_3_Button.GotFocus += OnFocusChanged;
            incidentDiagram_More_Button.GotFocus += OnFocusChanged;
            openTimeline_Button.GotFocus += OnFocusChanged;

            incidentDiagram_1_Button.LostFocus += OnFocusChanged;
            incidentDiagram_2_Button.LostFocus += OnFocusChanged;
            incidentDiagram_3_Button.LostFocus += OnFocusChanged;
            incidentDiagram_More_Button.LostFocus += OnFocusChanged;
            openTimeline_Button.LostFocus += OnFocusChanged;
            text_Button.LostFocus += OnFocusChanged;
            text_Button.GotFocus += OnFocusChanged;

            incidentDiagram_More_Button.ForeColor = DiagramSelectionPanel.AccentColor;
            text_Button.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            // Hovering or focusing the title button shows it in the accent colour, and leaving or
            // losing focus restores ControlText, so it looks like a link.
            text_Button.MouseHover += Link_MouseOver;
            text_Button.MouseLeave += Link_MouseOut;
            text_Button.GotFocus += Link_GotFocus;
            text_Button.LostFocus += Link_LostFocus;
            // The three diagram buttons share one handler, which tells them apart by sender. The
            // More, title and timeline buttons get their own handlers in InitializeComponent.
            incidentDiagram_2_Button.Click += incidentDiagram_Button_Click;
            incidentDiagram_3_Button.Click += incidentDiagram_Button_Click;
            incidentDiagram_1_Button.Click += incidentDiagram_Button_Click;
            // Builds a new font from the button's current font so the family and size are kept and
            // only an underline is added.
            incidentDiagram_More_Button.Font = new Font(incidentDiagram_More_Button.Font, FontStyle.Underline);
            incidentDiagram_More_Button.BackColor = SystemColors.Control;
            incidentDiagram_More_Button.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            incidentDiagram_More_Button.ForeColor = DiagramSelectionPanel.AccentColor;
        }
        /// <summary>
        /// Shared by all instances. focusPen draws the thin dark-grey border of an unfocused panel,
        /// and focusRingPen draws the 2-pixel blue ring of a focused one.
        /// </summary>
        private static Brush focusBrush = new SolidBrush(Color.FromArgb(75, 75, 75));
        private static Pen focusPen = new Pen(focusBrush, 1);
        private static Pen focusRingPen = new Pen(Color.FromArgb(0, 120, 215), 2); // Blue focus ring

        /// <summary>
        /// Stays null until CurrentIncident is set.
        /// </summary>
        private Incident theCase = null;

        #region Focus handling

        private void Link_LostFocus(object sender, EventArgs e)
        {
            text_Button.ForeColor = SystemColors.ControlText;
        }

        private void Link_GotFocus(object sender, EventArgs e)
        {
            text_Button.ForeColor = DiagramSelectionPanel.AccentColor;
        }

        private void Link_MouseOut(object sender, EventArgs e)
        {
            text_Button.ForeColor = SystemColors.ControlText;
        }

        private void Link_MouseOver(object sender, EventArgs e)
        {
            text_Button.ForeColor = DiagramSelectionPanel.AccentColor;
        }

        private void OnFocusChanged(object sender, EventArgs e)
        {
            // True when the control itself or any of its six buttons holds focus. The result is
            // then shown through the repaint below.
            IsLoaded = incidentDiagram_1_Button.Focused ||
                            incidentDiagram_2_Button.Focused ||
                            incidentDiagram_3_Button.Focused ||
                            incidentDiagram_More_Button.Focused ||
                            openTimeline_Button.Focused ||
                            text_Button.Focused || this.Focused;

            // Force redraw to update focus state
            Invalidate();
        }

        #endregion

        public Incident CurrentIncident
        {
            get { return theCase; }
            set
            {
                // Assigning the same incident again does nothing. Setting a new incident does not
                // refresh the buttons either, so callers must call RefreshContent afterwards.
                if (theCase == value)
                    return;

                theCase = value;
            }
        }

        public override void RefreshContent(Control topControl)
        {
            // Every position below is written in 96-DPI units and converted with topControl. When
            // no control is given, this panel is used for the conversion.
            if (topControl == null) topControl = this;

            this.text_Button.Location = topControl.From96Dpi(new Point(30,26));
            this.text_Button.Size = topControl.From96Dpi(new Size(180,58));

            this.openTimeline_Button.Location = topControl.From96Dpi(new Point(130,1));
            this.openTimeline_Button.Size = topControl.From96Dpi(new Size(109,23));

            this.incidentDiagram_1_Button.Location = topControl.From96Dpi(new Point(34,91));
            this.incidentDiagram_1_Button.Size = topControl.From96Dpi(new Size(74,22));

            this.incidentDiagram_2_Button.Location = topControl.From96Dpi(new Point(130,91));
            this.incidentDiagram_2_Button.Size = topControl.From96Dpi(new Size(74,22));

            this.incidentDiagram_3_Button.Location = topControl.From96Dpi(new Point(34,120));
            this.incidentDiagram_3_Button.Size = topControl.From96Dpi(new Size(74,22));

            this.incidentDiagram_More_Button.Location = topControl.From96Dpi(new Point(130,120));
            this.incidentDiagram_More_Button.Size = topControl.From96Dpi(new Size(91,22));

            text_Button.Visible = true;
            text_Button.Enabled = true;
            // CurrentIncident is dereferenced here without a check, so RefreshContent requires a
            // non-null incident.
            text_Button.Text = CurrentIncident.Text;
            text_Button.BackColor = SystemColors.Control;

            // Set up incident diagram buttons -- only enable buttons that have incidents
            var incidentDiagrams = CurrentIncident.IncidentDiagrams.Where(idiag => idiag.IsMethodologyLicensed).ToList();
            // Buttons are filled in list order. For example, with two licensed diagrams, buttons 1
            // and 2 are shown, while button 3 and More are hidden and disabled.
            bool enable1 = incidentDiagrams.Count > 0;
            this.incidentDiagram_1_Button.Enabled = enable1;
            this.incidentDiagram_1_Button.Visible = enable1;
            if (enable1) _setIncidentDiagramButton(this.incidentDiagram_1_Button, incidentDiagrams[0]);

            bool enable2 = incidentDiagrams.Count > 1;
            this.incidentDiagram_2_Button.Enabled = enable2;
            this.incidentDiagram_2_Button.Visible = enable2;
            if (enable2) _setIncidentDiagramButton(this.incidentDiagram_2_Button, incidentDiagrams[1]);
            
            bool enable3 = incidentDiagrams.Count > 2;
            this.incidentDiagram_3_Button.Enabled = enable3;
            this.incidentDiagram_3_Button.Visible = enable3;
            if (enable3) _setIncidentDiagramButton(this.incidentDiagram_3_Button, incidentDiagrams[2]);

            bool enable_more = incidentDiagrams.Count > 3;
            this.incidentDiagram_More_Button.Enabled = enable_more;
            this.incidentDiagram_More_Button.Visible = enable_more;
            if (enable_more)
            {
                // Three diagrams already have buttons, so More counts only the rest. For example,
                // five licensed diagrams give num_more = 2 in the formatted label.
                int num_more = incidentDiagrams.Count - 3;
                this.incidentDiagram_More_Button.Text = string.Format(UiText.Squareincident_More, num_more);
            }

            // Set up open timeline button -- hide if we don't have any missed actions.
            this.openTimeline_Button.Visible = false;
            this.openTimeline_Button.Enabled = false;
            // Counts licensed actions anywhere inside the incident whose Completed flag is false.
            var missed = CurrentIncident.GetAllContainedOfType<Action>().
                Where(action => Entity.CheckEntityLicensed(action)).
                Where(action => !action.Completed).Count();
            if (missed > 0)
            {
                this.openTimeline_Button.Visible = true;
                this.openTimeline_Button.Enabled = true;
            }
            // One missed action gives "Open " plus the singular term, and two or more give the
            // count plus the plural term. With none, the button stays hidden and keeps its old
            // text.
            if (missed == 1)
                this.openTimeline_Button.Text = "Open "+CurrentIncident.OwningBowTieCaseFile.ToTerm("Missed Action");
	        else if (missed > 1)
                this.openTimeline_Button.Text = missed.ToString() + (" " + CurrentIncident.OwningBowTieCaseFile.ToTerm("Missed Actions"));

            this.Invalidate();
        }

        /// <summary>
        /// A completed diagram gets a light-blue background, white text and no border. Any other
        /// status gets a pale-blue background, black text and a 1-pixel grey border. The tooltip
        /// shows the diagram name, while the button shows its methodology label.
        /// </summary>
        private void _setIncidentDiagramButton(Button button, IncidentDiagram incidentDiagram)
        {
            Color activeColor = Color.FromArgb(89, 199, 255);
            Color notActiveColor = Color.White;
            Color notActiveFrameColor = Color.FromArgb(224, 244, 255);
            Color notActiveTextColor = Color.Black;
            string textString = IncidentDiagram.GetMethodologyText(incidentDiagram.MethodologyType);
            Color backgroundColor = activeColor;
            Color frontColor = notActiveColor;

            // Reset border properties first
            button.FlatAppearance.BorderColor = Color.Empty;
            // The border is reset first because the same button is reused on each refresh,
            // possibly for a diagram with a different status.
            button.FlatAppearance.BorderSize = 0;

            if (incidentDiagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed)
            {
                backgroundColor = notActiveFrameColor;
                frontColor = notActiveTextColor;
                // Only apply border to non-completed diagrams to indicate they're not active
                button.FlatAppearance.BorderColor = Color.Gray;
                button.FlatAppearance.BorderSize = 1;
            }

            toolTip.SetToolTip(button, incidentDiagram.Name);

            button.Text = textString;
            button.ForeColor = frontColor;
            button.BackColor = backgroundColor;
        }

        protected override bool IsAddBlocked
        {
            get
            {
                // Blocked when no file is open or the incident is read-only. The incident is read
                // only when a file is open, so in that case it must be non-null.
                return Tordaza.BowTieXP.Config.Inst.CurrentFile == null || this.CurrentIncident.IsReadOnly;
            }
        }

        /// <summary>
        /// Customize the focus rectangle presentation
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Clear the whole area first
            e.Graphics.Clear(BackColor);

            // Define a drawing area with some margin
            Rectangle drawRect = new Rectangle(new Point(0, 0), Size);
            // Shrinks the drawing area by ScaledMargin on every side so the border sits inside the
            // control's edges.
            drawRect.Inflate(-ScaledMargin, -ScaledMargin);

            // Draw background
            e.Graphics.FillRectangle(SystemBrushes.Control, drawRect);

            // Draw a visible border always
            if (IsLoaded)
            {
                // Focus state - use a blue border
                e.Graphics.DrawRectangle(focusRingPen, drawRect);

                // Additionally, draw a focus rectangle around this control
                // This creates the effect of a focus outline
                drawRect.Inflate(ScaledMargin, ScaledMargin);
                // The area is first grown back to the full bounds, so the dotted focus rectangle
                // runs around the outside of the blue ring.
                ControlPaint.DrawFocusRectangle(e.Graphics, drawRect);
            }
            else
            {
                // Non-focus state - use a subtle border
                e.Graphics.DrawRectangle(focusPen, drawRect);
            }

            // Rest of the rendering
            base.OnPaint(e);
        }

        private void openTimelineButton_Click(object sender, EventArgs e)
        {            
            // Missed actions open in Mode3. The title and the tile itself open Mode0, and the
            // diagram buttons choose Mode1 or Mode2.
            DiagramSelectionPanel.Instance.SetIncident(CurrentIncident, IncidentPanelControl.PanelMode.Mode3);
        }

        private void text_Button_Click(object sender, EventArgs e)
        {
            _doSwitchToIncidentDiagram();
        }

        /// <summary>
        /// Raised by clicks on the panel background itself. Here the switch happens only when an
        /// incident is set.
        /// </summary>
        private void squareIncident_Click(object sender, EventArgs e)
        {
            if (CurrentIncident != null)
                _doSwitchToIncidentDiagram();
        }

        private void _doSwitchToIncidentDiagram()
        {
            DiagramSelectionPanel.Instance.SetIncident(CurrentIncident, IncidentPanelControl.PanelMode.Mode0);
        }

        private void incidentDiagram_Button_Click(object sender, EventArgs e)
        {
            if (CurrentIncident == null)
                return;

            // Rebuilds the list with the same licensed filter as RefreshContent, so each button's
            // index matches its diagram as long as the incident's diagrams are unchanged. If the
            // index is past the end, ElementAtOrDefault yields null and no switch happens.
            var incidentDiagrams = CurrentIncident.IncidentDiagrams.Where(idiag => idiag.IsMethodologyLicensed).ToList();
            if (sender == this.incidentDiagram_1_Button)
            {
                _doSharedSwitchToIncidentDiagram(incidentDiagrams.ElementAtOrDefault(0));
            }
            else if (sender == this.incidentDiagram_2_Button)
            {
                _doSharedSwitchToIncidentDiagram(incidentDiagrams.ElementAtOrDefault(1));
            }
            else if (sender == this.incidentDiagram_3_Button)
            {
                _doSharedSwitchToIncidentDiagram(incidentDiagrams.ElementAtOrDefault(2));
            }
        }

        private void _doSharedSwitchToIncidentDiagram(IncidentDiagram diagram)
        {
            // A null diagram is ignored, which covers both an index past the end and a picker
            // result that was not a diagram.
            if (diagram == null)
                return;

            // Selects the diagram first and then switches the panel. Timeline diagrams open in
            // Mode1, and every other methodology opens in Mode2.
            DiagramSelectionPanel.Instance.SelectDiagram(diagram);
            var _mode = (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline) ? IncidentPanelControl.PanelMode.Mode1 : IncidentPanelControl.PanelMode.Mode2;
            DiagramSelectionPanel.Instance.SetIncident(CurrentIncident, _mode);
        }

        private void incidentDiagram_More_Button_Click(object sender, EventArgs e)
        {
            _showMoreIncidentDiagrams();
        }

        private void _showMoreIncidentDiagrams()
        {
            if (CurrentIncident == null)
                return;

            IncidentDiagram selectedIncidentDiagram = null;
            // The picker lists only licensed diagrams and is disposed when the using block ends.
            using (EntityPickerForm iform = new EntityPickerForm())
            {
                iform.Populate<IncidentDiagram>(
                    CurrentIncident.IncidentDiagrams.Where(x => x.IsMethodologyLicensed),
                    typeof(IncidentDiagram),
                    false,
                    CurrentIncident.OwningBowTieCaseFile.ToTerm(UiText.Squareincident_SelectOneIncidentDiagramSFromTheListBelow));

                var dr = iform.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    // Only the first entry of FilteredEntities is used. If the dialog is cancelled
                    // or the list is empty, nothing happens.
                    if (iform.FilteredEntities.Count > 0)
                        selectedIncidentDiagram = iform.FilteredEntities[0] as IncidentDiagram;
                    if (selectedIncidentDiagram != null)
                    {
                        _doSharedSwitchToIncidentDiagram(selectedIncidentDiagram);
                    }
                }
            }
        }

        /// <summary>
        /// Disposing components also disposes the tooltip, which was created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the six buttons and the tooltip, applies their resources, and wires the Click
        /// handlers of the More, title and timeline buttons and of the panel itself. Control names
        /// and resource keys come from StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentDiagramPanel2));
            this.incidentDiagram_More_Button = new System.Windows.Forms.Button();
            this.incidentDiagram_1_Button = new System.Windows.Forms.Button();
            this.incidentDiagram_3_Button = new System.Windows.Forms.Button();
            this.incidentDiagram_2_Button = new System.Windows.Forms.Button();
            this.text_Button = new System.Windows.Forms.Button();
            this.openTimeline_Button = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // incidentDiagram_More_Button
            // 
            resources.ApplyResources(this.incidentDiagram_More_Button, StringTable.GetResourceString(372161));
            this.incidentDiagram_More_Button.FlatAppearance.BorderSize = 0;
            this.incidentDiagram_More_Button.Name = StringTable.GetResourceString(372161);
            this.incidentDiagram_More_Button.Click += new System.EventHandler(this.incidentDiagram_More_Button_Click);
            // 
            // incidentDiagram_1_Button
            // 
            resources.ApplyResources(this.incidentDiagram_1_Button, StringTable.GetResourceString(372192));
            this.incidentDiagram_1_Button.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.incidentDiagram_1_Button.Cursor = System.Windows.Forms.Cursors.Hand;
            this.incidentDiagram_1_Button.FlatAppearance.BorderSize = 0;
            this.incidentDiagram_1_Button.Name = StringTable.GetResourceString(372192);
            this.incidentDiagram_1_Button.UseVisualStyleBackColor = false;
            // 
            // incidentDiagram_3_Button
            // 
            resources.ApplyResources(this.incidentDiagram_3_Button, StringTable.GetResourceString(372215));
            this.incidentDiagram_3_Button.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.incidentDiagram_3_Button.Cursor = System.Windows.Forms.Cursors.Hand;
            this.incidentDiagram_3_Button.FlatAppearance.BorderSize = 0;
            this.incidentDiagram_3_Button.Name = StringTable.GetResourceString(372215);
            this.incidentDiagram_3_Button.UseVisualStyleBackColor = false;
            // 
            // incidentDiagram_2_Button
            // 
            resources.ApplyResources(this.incidentDiagram_2_Button, StringTable.GetResourceString(372238));
            this.incidentDiagram_2_Button.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.incidentDiagram_2_Button.Cursor = System.Windows.Forms.Cursors.Hand;
            this.incidentDiagram_2_Button.FlatAppearance.BorderSize = 0;
            this.incidentDiagram_2_Button.Name = StringTable.GetResourceString(372238);
            this.incidentDiagram_2_Button.UseVisualStyleBackColor = false;
            // 
            // text_Button
            // 
            resources.ApplyResources(this.text_Button, StringTable.GetResourceString(372261));
            this.text_Button.AutoEllipsis = true;
            this.text_Button.Cursor = System.Windows.Forms.Cursors.Hand;
            this.text_Button.FlatAppearance.BorderSize = 0;
            this.text_Button.Name = StringTable.GetResourceString(372261);
            this.text_Button.Click += new System.EventHandler(this.text_Button_Click);
            // 
            // openTimeline_Button
            // 
            this.openTimeline_Button.BackColor = System.Drawing.Color.Yellow;
            this.openTimeline_Button.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openTimeline_Button.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.openTimeline_Button, StringTable.GetResourceString(372292));
            this.openTimeline_Button.Name = StringTable.GetResourceString(372292);
            this.openTimeline_Button.UseVisualStyleBackColor = false;
            this.openTimeline_Button.Click += new System.EventHandler(this.openTimelineButton_Click);
            // 
            // IncidentDiagramPanel2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.incidentDiagram_More_Button);
            this.Controls.Add(this.incidentDiagram_1_Button);
            this.Controls.Add(this.incidentDiagram_3_Button);
            this.Controls.Add(this.incidentDiagram_2_Button);
            this.Controls.Add(this.text_Button);
            this.Controls.Add(this.openTimeline_Button);
            this.Name = StringTable.GetResourceString(372321);
            this.Click += new System.EventHandler(this.squareIncident_Click);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent and placed by RefreshContent, so these are non-null from
        /// construction onwards.
        /// </summary>
        private System.Windows.Forms.Button incidentDiagram_More_Button;
        private System.Windows.Forms.Button incidentDiagram_1_Button;
        private System.Windows.Forms.Button incidentDiagram_3_Button;
        private System.Windows.Forms.Button incidentDiagram_2_Button;
        private System.Windows.Forms.Button text_Button;
        private System.Windows.Forms.Button openTimeline_Button;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;
    }
}
