/*
 * Shows one incident in six child panels and makes one of them visible at a time, chosen by a row
 * of mode buttons. A caller picks the incident with SelectIncident and attaches a case file
 * through CaseFile, which subscribes the control to the case file's add, delete and
 * property-change events. Those events pass through HandleChildChanged, so only changes to the
 * selected incident or to entities under it lead to RefreshView. RefreshView then updates the
 * header label and every panel. While IsSuspended is true, refreshes are not run but recorded, and
 * a single refresh runs when the control is resumed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// Control that shows the details of an incident in a set of switchable panels.
    /// </summary>
    public sealed class IncidentPanelControl : UserControl
    {
        /// <summary>
        /// Backing field for SelectedIncident, which has a private setter, so only SelectIncident
        /// and ClearSelection change it.
        /// </summary>
        Incident _incident = null;

        public IncidentPanelControl()
        {
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            InitializeComponent();
            // The mode table must be built after InitializeComponent, because it stores references
            // to buttons and panels that exist only once that method has run.
            HookButtonsToPanels();
            AutoScaleMode = AutoScaleMode.Dpi;

            AutoScaleMode = AutoScaleMode.Inherit;

            this.RescaleMyself(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            RescaleMyself(deviceDpiOld,deviceDpiNew);
        }

        private void RescaleMyself(int deviceDpiOld, int deviceDpiNew)
        {
        }


        #region handling enabled state
        /// <summary>
        /// While true, RefreshView only sets _needsManualRefresh. Setting it back to false runs at
        /// most one deferred RefreshView, and only if a refresh was asked for in the meantime.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                return manualRefresh;
            }
            set
            {
                if (manualRefresh != value)
                {
                    manualRefresh = value;

                    // Deal with actively suppressing a refresh, if created meanwhile.
                    if ((!manualRefresh) && _needsManualRefresh)
                    {
                        // The flag is cleared first, so the refresh below counts as the pending
                        // one and is not left marked as outstanding.
                        _needsManualRefresh = false;
                        RefreshView();
                    }
                }

            }
        }
        #endregion

        #region ButtonAndPanel select
        private void HookButtonsToPanels()
        {
            // Pairs each PanelMode with one button and one panel. UpdateCurrentMode and
            // UpdateButtonSelects call Single on this array, so each mode must appear exactly
            // once.
            buttonPanels = new ModeTab[]{
                new ModeTab { Mode=PanelMode.Mode0, Button=buttonHazard, Panel=panelTopEvent},
                new ModeTab { Mode=PanelMode.Mode1, Button=buttonThreats, Panel=panelHazard},
                new ModeTab { Mode=PanelMode.Mode2, Button=buttonConsequences, Panel=panelThreats},
                new ModeTab { Mode=PanelMode.Mode3, Button=buttonActions, Panel=panelConsequences},
                new ModeTab { Mode=PanelMode.Mode4, Button=buttonManagementSystem, Panel=panelManagementSystem},
                new ModeTab { Mode=PanelMode.Mode5, Button=buttonTitle, Panel=panelActions}
            };
            foreach (ModeTab pb in buttonPanels)
            {
                pb.Button.FlatStyle = FlatStyle.Flat;

                // The handler finds its tab by comparing the clicked sender with each stored
                // button. A sender that matches no tab changes nothing.
                pb.Button.Click += new EventHandler(delegate (Object o, EventArgs a)
                    {
                        ModeTab selection = buttonPanels.FirstOrDefault(delegate (ModeTab pb2) { return ((object)pb2.Button == o); });
                        if (selection == null) return;
                        CurrentMode = selection.Mode;
                    });
            }
            // RefreshView returns at once while the control is disabled, so in effect this
            // refreshes the view when the control is enabled again.
            this.EnabledChanged += new EventHandler(delegate (Object o, EventArgs a)
            {
                RefreshView();
            });
        }

        public BowTieCaseFile CaseFile
        {
            get
            {
                return _caseFile;
            }
            set
            {
                if (_caseFile != value)
                {
                    // The old case file is unsubscribed and the selection cleared before the new
                    // file is stored. Without this, events from the previous file would still
                    // reach the control and a stale incident would stay shown.
                    DisConnectModel();
                    ClearSelection();

                    _caseFile = value;

                    ConnectModel();
                    RefreshView();

                }
            }
        }

        private void ConnectModel()
        {
            if (_caseFile == null) return;

            _caseFile.EntityAdded += this.ChildChanged;
            _caseFile.EntityDeleted += this.ChildChanged;
            _caseFile.EntityPropertiesChanged += this.PropertiesChanged;
            _caseFile.EntityDeleted += this.ChildChanged;
        }

        private void DisConnectModel()
        {
            if (_caseFile == null) return;
            _caseFile.EntityAdded -= this.ChildChanged;
            _caseFile.EntityDeleted -= this.ChildChanged;
            _caseFile.EntityPropertiesChanged -= this.PropertiesChanged;
            _caseFile.EntityDeleted -= this.ChildChanged;
        }

        private void ChildChanged(object sender, EntityAddedEventArgs e)
        {
            if (!this.Enabled) return;
            // When suspended with a refresh already pending, further events are dropped. The first
            // such event still reaches RefreshView, which records the pending refresh.
            if (this.IsSuspended && _needsManualRefresh) return;


            if (Entity.IsLinkCollection(e.Collection)) return;

            if (HandleChildChanged(e.AddedEntity)) RefreshView();
        }

        /// <summary>
        /// check if the childchanges are relevant to me (as in: part of my incidents).
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        bool HandleChildChanged(Entity child)
        {
            if (SelectedIncident == null) return false;
            if (child == null) return false;
            if (child == SelectedIncident) return true;

            Incident ci = child.GetNearestParent<Incident>();
            if (ci == SelectedIncident) return true;
            return false;
        }

        private void ChildChanged(object sender, EntityDeletedEventArgs e)
        {
            if (!this.Enabled) return;
            if (this.IsSuspended && _needsManualRefresh) return;


            if (Entity.IsLinkCollection(e.Collection)) return;

            if (HandleChildChanged(e.DeletedEntity)) RefreshView();

        }

        private void PropertiesChanged(object sender, EventArgs e)
        {
            if (!this.Enabled) return;
            if (this.IsSuspended && _needsManualRefresh) return;

            // A sender that is not an Entity becomes null here, so HandleChildChanged returns
            // false and no refresh happens.
            if (HandleChildChanged(sender as Entity)) RefreshView();
        }

        /// <summary>
        /// Updates the model.
        /// </summary>
        public void RefreshView()
        {
            if (!FeatureFlags.Options.IsRuntime) return;
            if (!Enabled) return;

            if (IsSuspended)
            {
                _needsManualRefresh = true;
                return;
            }

            // If the selected incident is no longer in the case file tree, the shared
            // DiagramSelectionPanel is told to clear its incident and reset to Mode0, and the
            // panels here are not refreshed.
            if (_incident != null && !_incident.IsPartOfCaseFileTree)
            {
                DiagramSelectionPanel.Instance.SetIncident(null, PanelMode.Mode0);
                return; // CaseFile was removed while incident not yet.
            }

            UpdateTextFields();
            panelTopEvent.RefreshContent();
            panelHazard.RefreshView();
            panelThreats.RefreshView();
            panelConsequences.RefreshContent();
            panelManagementSystem.RefreshView();
            panelActions.RefreshControls();
        }

        /// <summary>
        /// Clears the incident shown.
        /// </summary>

        public void ClearSelection()
        {
            // All six panels are reset to no incident, and the mode goes back to Mode0, which also
            // restyles the buttons.
            SelectedIncident = null;

            panelTopEvent.Incident = null;
            panelHazard.Incident = null;
            panelThreats.Incident = null;
            panelConsequences.SelectedIncident = null;
            panelManagementSystem.Incident = null;
            panelActions.Incident = null;


            CurrentMode = PanelMode.Mode0;
        }

        /// <summary>
        /// Gets or sets the incident displayed in this control.
        /// </summary>
        /// <value>The incident.</value>
        public Incident SelectedIncident
        {
            get
            {
                return _incident;
            }
            private set
            {
                if (_incident != value)
                {
                    _incident = value;
                }
            }
        }


        /// <summary>
        /// Sets the model to focus on.
        /// </summary>
        /// <param name="newIncident">New incident to display.</param>
        /// <param name="mode">Mode to show.</param>
        public void SelectIncident(Incident newIncident, PanelMode mode)
        {
            // A null incident first clears every panel and resets the mode. The given mode is
            // still applied after that, because the steps below run for null too.
            if (newIncident == null) ClearSelection();

            SelectedIncident = newIncident;

            CurrentMode = mode;
            UpdateTextFields();

            this.panelTopEvent.Incident = newIncident;
            this.panelHazard.Incident = newIncident;
            this.panelThreats.Incident = newIncident;
            this.panelConsequences.SelectedIncident = newIncident;
            this.panelManagementSystem.Incident = newIncident;
            this.panelActions.Incident = newIncident;
        }

        private void UpdateTextFields()
        {
            string iName = "";
            // The header shows a shortened form of the incident's text, or stays empty when
            // nothing is selected.
            if (SelectedIncident != null) iName = SelectedIncident.GetShortenedText(100,true);
            this.textBoxTop.Text = iName;
        }

        public PanelMode CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {
                if (currentMode != value)
                {
                    currentMode = value;
                }
                // Both updates run even when the mode is unchanged, so setting the same mode again
                // reapplies panel visibility and button styling.
                UpdateCurrentMode();
                UpdateButtonSelects();
            }
        }

        private void UpdateCurrentMode()
        {
            // Only the panel for the current mode is enabled, shown, docked to fill and brought to
            // the front. All other panels are disabled and hidden.
            UserControl selection = buttonPanels.Where(delegate (ModeTab pb) { return pb.Mode == currentMode; })
                .Select<ModeTab, UserControl>(delegate (ModeTab pb) { return pb.Panel; }).Single();
            foreach (ModeTab pb in buttonPanels)
            {
                Control c = pb.Panel;
                if (c == selection)
                {
                    c.Enabled = true;
                    c.Visible = true;
                    c.Dock = DockStyle.Fill;
                    c.BringToFront();
                }
                else
                {
                    c.Enabled = false;
                    c.Visible = false;
                }
            }
        }

        private void UpdateButtonSelects()
        {
            Button selection = buttonPanels.Where(delegate(ModeTab pb) { return pb.Mode == currentMode; })
                .Select<ModeTab,Button>(delegate(ModeTab pb) {return pb.Button;}).Single();
            // A throwaway Button is created only to read the default BackColor for unselected
            // buttons, and the using block disposes it afterwards.
            using ( Button b = new Button())
            foreach (ModeTab pb in buttonPanels)
            {
                    Button button = pb.Button;
                    // Unselected buttons get the default background, the accent colour, a regular
                    // font and a one-pixel silver border. The selected button gets window colours,
                    // no border, and its text copied into lblSelected.
                    if (button != selection)
                    {
                        button.BackColor = b.BackColor;
                        button.ForeColor = DiagramSelectionPanel.AccentColor;
                        button.Font = new System.Drawing.Font(button.Font, System.Drawing.FontStyle.Regular);
                        pb.Button.FlatAppearance.BorderSize = 1;
                        pb.Button.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
                    }
                    else
                    {
                        button.BackColor = System.Drawing.SystemColors.Window;
                        button.ForeColor = System.Drawing.SystemColors.ControlText;
                        this.lblSelected.Text = button.Text;
                        pb.Button.FlatAppearance.BorderSize = 0;
                    }
            }
        }

        /// <summary>
        /// Each value matches exactly one entry in buttonPanels. The meaning of each mode comes
        /// only from the panel it is paired with there.
        /// </summary>
        public enum PanelMode
        {
            Mode0 = 0,
            Mode1 = 1,
            Mode2 = 2,
            Mode3 = 3,
            Mode4 = 4,
            Mode5 = 5
        };

        /// <summary>
        /// Holds one button-to-panel pairing for one mode, used by the click handlers and by the
        /// two update methods.
        /// </summary>
        private sealed class ModeTab
        {
            Button _button;
            System.Windows.Forms.UserControl _panel;
            PanelMode _mode;

            public Button Button
            {
                get
                {
                    return _button;
                }
                set
                {
                    _button = value;
                }
            }

            public System.Windows.Forms.UserControl Panel
            {
                get
                {
                    return _panel;
                }
                set
                {
                    _panel = value;
                }
            }

            public PanelMode Mode
            {
                get
                {
                    return _mode;
                }
                set
                {
                    _mode = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Wired to buttonTopEvent in InitializeComponent. That button is not in the mode table, so
        /// it never switches panels and only resets the shared panel state.
        /// </summary>
        private void toolStripButton22_Click(object sender, EventArgs e)
        {
            DiagramSelectionPanel.Instance.ResetPanelState();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing here stops the case file's events from keeping a reference to this
            // disposed control.
            if (disposing) DisConnectModel();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the header, the button strip and the six content panels, and applies layout and
        /// text from the resources. Layout stays suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncidentPanelControl));
            this.panelToolStrip = new System.Windows.Forms.Panel();
            this.buttonTitle = new System.Windows.Forms.Button();
            this.buttonManagementSystem = new System.Windows.Forms.Button();
            this.buttonActions = new System.Windows.Forms.Button();
            this.buttonConsequences = new System.Windows.Forms.Button();
            this.buttonThreats = new System.Windows.Forms.Button();
            this.buttonHazard = new System.Windows.Forms.Button();
            this.labelRWT = new System.Windows.Forms.Label();
            this.buttonTopEvent = new System.Windows.Forms.Button();
            this.panelListsAndFrames = new System.Windows.Forms.Panel();
            this.panelManagementSystem = new AttachmentsPanel();
            this.panelTopEvent = new IncidentDetailsControl();
            this.panelHazard = new IncidentTimelinePanel();
            this.panelThreats = new IncidentDiagramPanel();
            this.panelConsequences = new ActionsPanel();
            this.panelActions = new AttachedReportsPanel();
            this.panelTopHeader = new System.Windows.Forms.Panel();
            this.textBoxTop = new System.Windows.Forms.Label();
            this.lblSelected = new System.Windows.Forms.Label();
            this.panelToolStrip.SuspendLayout();
            this.panelListsAndFrames.SuspendLayout();
            this.panelTopHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelToolStrip
            // 
            this.panelToolStrip.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelToolStrip.Controls.Add(this.buttonTitle);
            this.panelToolStrip.Controls.Add(this.buttonManagementSystem);
            this.panelToolStrip.Controls.Add(this.buttonActions);
            this.panelToolStrip.Controls.Add(this.buttonConsequences);
            this.panelToolStrip.Controls.Add(this.buttonThreats);
            this.panelToolStrip.Controls.Add(this.buttonHazard);
            this.panelToolStrip.Controls.Add(this.labelRWT);
            this.panelToolStrip.Controls.Add(this.buttonTopEvent);
            resources.ApplyResources(this.panelToolStrip, "panelToolStrip");
            this.panelToolStrip.Name = "panelToolStrip";
            // 
            // buttonTitle
            // 
            this.buttonTitle.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonTitle, "buttonTitle");
            this.buttonTitle.Name = "buttonTitle";
            this.buttonTitle.UseVisualStyleBackColor = true;
            // 
            // buttonManagementSystem
            // 
            this.buttonManagementSystem.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonManagementSystem, "buttonManagementSystem");
            this.buttonManagementSystem.Name = "buttonManagementSystem";
            this.buttonManagementSystem.UseVisualStyleBackColor = true;
            // 
            // buttonActions
            // 
            this.buttonActions.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonActions, "buttonActions");
            this.buttonActions.Name = "buttonActions";
            this.buttonActions.UseVisualStyleBackColor = true;
            // 
            // buttonConsequences
            // 
            this.buttonConsequences.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonConsequences, "buttonConsequences");
            this.buttonConsequences.Name = "buttonConsequences";
            this.buttonConsequences.UseVisualStyleBackColor = true;
            // 
            // buttonThreats
            // 
            this.buttonThreats.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonThreats, "buttonThreats");
            this.buttonThreats.Name = "buttonThreats";
            this.buttonThreats.UseVisualStyleBackColor = true;
            // 
            // buttonHazard
            // 
            this.buttonHazard.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonHazard, "buttonHazard");
            this.buttonHazard.Name = "buttonHazard";
            this.buttonHazard.UseVisualStyleBackColor = true;
            // 
            // labelRWT
            // 
            this.labelRWT.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.labelRWT, "labelRWT");
            this.labelRWT.Name = "labelRWT";
            // 
            // buttonTopEvent
            // 
            this.buttonTopEvent.BackColor = System.Drawing.Color.LightSkyBlue;
            this.buttonTopEvent.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.buttonTopEvent, "buttonTopEvent");
            this.buttonTopEvent.FlatAppearance.BorderSize = 0;
            this.buttonTopEvent.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.buttonTopEvent.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.buttonTopEvent.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonTopEvent.Name = "buttonTopEvent";
            this.buttonTopEvent.UseVisualStyleBackColor = false;
            this.buttonTopEvent.Click += new System.EventHandler(this.toolStripButton22_Click);
            // 
            // panelListsAndFrames
            // 
            this.panelListsAndFrames.BackColor = System.Drawing.SystemColors.Window;
            this.panelListsAndFrames.Controls.Add(this.panelManagementSystem);
            this.panelListsAndFrames.Controls.Add(this.panelTopEvent);
            this.panelListsAndFrames.Controls.Add(this.panelHazard);
            this.panelListsAndFrames.Controls.Add(this.panelThreats);
            this.panelListsAndFrames.Controls.Add(this.panelConsequences);
            this.panelListsAndFrames.Controls.Add(this.panelActions);
            resources.ApplyResources(this.panelListsAndFrames, "panelListsAndFrames");
            this.panelListsAndFrames.Name = "panelListsAndFrames";
            // 
            // panelManagementSystem
            // 
            this.panelManagementSystem.Incident = null;
            resources.ApplyResources(this.panelManagementSystem, "panelManagementSystem");
            this.panelManagementSystem.Name = "panelManagementSystem";
            // 
            // panelTopEvent
            // 
            this.panelTopEvent.BackColor = System.Drawing.SystemColors.Window;
            this.panelTopEvent.Incident = null;
            resources.ApplyResources(this.panelTopEvent, "panelTopEvent");
            this.panelTopEvent.Name = "panelTopEvent";
            // 
            // panelHazard
            // 
            this.panelHazard.Incident = null;
            resources.ApplyResources(this.panelHazard, "panelHazard");
            this.panelHazard.Name = "panelHazard";
            // 
            // panelThreats
            // 
            this.panelThreats.Incident = null;
            resources.ApplyResources(this.panelThreats, "panelThreats");
            this.panelThreats.Name = "panelThreats";
            // 
            // panelConsequences
            // 
            this.panelConsequences.SelectedIncident = null;
            resources.ApplyResources(this.panelConsequences, "panelConsequences");
            this.panelConsequences.Name = "panelConsequences";
            // 
            // panelActions
            // 
            this.panelActions.Incident = null;
            resources.ApplyResources(this.panelActions, "panelActions");
            this.panelActions.Name = "panelActions";
            // 
            // panelTopHeader
            // 
            this.panelTopHeader.BackColor = System.Drawing.SystemColors.Window;
            this.panelTopHeader.Controls.Add(this.textBoxTop);
            this.panelTopHeader.Controls.Add(this.lblSelected);
            resources.ApplyResources(this.panelTopHeader, "panelTopHeader");
            this.panelTopHeader.Name = "panelTopHeader";
            // 
            // textBoxTop
            // 
            resources.ApplyResources(this.textBoxTop, "textBoxTop");
            this.textBoxTop.AutoEllipsis = true;
            this.textBoxTop.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.textBoxTop.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(129)))), ((int)(((byte)(189)))));
            this.textBoxTop.Name = "textBoxTop";
            // 
            // lblSelected
            // 
            this.lblSelected.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.lblSelected, "lblSelected");
            this.lblSelected.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(129)))), ((int)(((byte)(189)))));
            this.lblSelected.Name = "lblSelected";
            // 
            // IncidentPanelControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelListsAndFrames);
            this.Controls.Add(this.panelTopHeader);
            this.Controls.Add(this.panelToolStrip);
            this.Name = "IncidentDetailControl";
            resources.ApplyResources(this, "$this");
            this.panelToolStrip.ResumeLayout(false);
            this.panelListsAndFrames.ResumeLayout(false);
            this.panelTopHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Private Member
        /// <summary>
        /// Backing field for IsSuspended.
        /// </summary>
        private bool manualRefresh = false;
        /// <summary>
        /// Set by RefreshView when a refresh is asked for while suspended, and cleared when that
        /// refresh runs on resume.
        /// </summary>
        private bool _needsManualRefresh = false;
        /// <summary>
        /// Stays null until HookButtonsToPanels runs in the constructor, and the mode and button
        /// updates need it to be set.
        /// </summary>
        private ModeTab[] buttonPanels = null;
        private BowTieCaseFile _caseFile = null;
        /// <summary>
        /// Starts at Mode0, the same mode that ClearSelection returns to.
        /// </summary>
        private PanelMode currentMode = PanelMode.Mode0;

        private System.ComponentModel.IContainer components = null;

        private Panel panelToolStrip;
        private Panel panelListsAndFrames;
        private Panel panelTopHeader;
        private Button buttonTitle;
        private Button buttonManagementSystem;
        private Button buttonActions;
        private Button buttonConsequences;
        private Button buttonThreats;
        private Button buttonHazard;
        private Label textBoxTop;
        private Button buttonTopEvent;
        private Label labelRWT;

        private IncidentDetailsControl panelTopEvent;
        private IncidentTimelinePanel panelHazard;
        private IncidentDiagramPanel panelThreats;
        private ActionsPanel panelConsequences;
        private AttachmentsPanel panelManagementSystem;
        private AttachedReportsPanel panelActions;
        private System.Windows.Forms.Label lblSelected;
        #endregion
    }
}
