/*
 * Shows and edits the online status of the selected entities, which it treats as Part objects, in
 * a WinForms panel. Construction lays out the child controls, records each edit control with its
 * caption resource in the caption map, gives the status list its three options, registers the
 * editor and subscribes to status changes. LoadEntities then writes the first part's last-modified
 * description and a shared or mixed last-modified text into the bottom labels, and recolours the
 * status options. The read-only flag is kept here and passed on to ControlStateHelper together
 * with the editor helper.
 */
using Tordaza.BowTieXP.Controls;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class OnlineStatusEditor
        : UserControl
        , IEntityEditor
    {
        private System.Windows.Forms.Label lblLastModified;
        private Tordaza.BowTieXP.Controls.TxtEdit txtVesselName;
        private Tordaza.BowTieXP.Controls.TxtEdit txtLargeYachtCode;
        private Tordaza.BowTieXP.Controls.ListEdit cboOnlineStatus;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Backs IsReadOnly and holds the last value assigned to it.
        /// </summary>
        private bool editingFlag = false;

        /// <summary>
        /// Maps each edit control to its caption resource; it is filled once in FillBindingMap and
        /// exposed as BindingManager.
        /// </summary>
        ControlCaptionMap controlTags = new ControlCaptionMap();

        private System.ComponentModel.IContainer components = null;

        public OnlineStatusEditor()
        {
            InitializeComponent();

            // Must follow InitializeComponent because FillBindingMap reads the child controls, so
            // they have to exist first.
            Ctr();
            // Recolours the options whenever the list's value changes; LoadEntities also calls
            // this handler directly.
            cboOnlineStatus.ValueChanged += cboOnlineStatus_ValueChanged;
        }
        void Ctr()
        {
            FillBindingMap();
            EditorRegistry.Register(this);
        }

        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
        }

        public TabControl Tabs
        {
            // This editor has no sub-tabs to expose, so callers get null.
            get { return null; }
        }

        public EditorHelper EntityEditorHelper { get; set; }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        void FillBindingMap()
        {
            controlTags.Add(txtVesselName, ResourceStrings.RiskAssessments_VesselNameColumn);
            controlTags.Add(txtLargeYachtCode, ResourceStrings.RiskAssessments_LargeYachtCodeColumn);
            controlTags.Add(cboOnlineStatus, ResourceStrings.RiskAssessments_OnlineStatusColumn);
            // Assigns the fill routine rather than running it: when called with a file and the
            // list control, it passes Online, Offline and Unknown to Fill, in that order, each
            // paired with its display text.
            cboOnlineStatus.CustomFillAction = (file, control) =>
            {
                var options = new List<(object, string)>();
                options.Add((OnlineStatus.Online, OnlineStatus.Online.Text()));
                options.Add((OnlineStatus.Offline, OnlineStatus.Offline.Text()));
                options.Add((OnlineStatus.Unknown, OnlineStatus.Unknown.Text()));
                control.Fill(options, false);
            };
        }

        public void LoadEntities(List<Tordaza.BowTieXP.Data.Entity> selectedEntitys, Tordaza.BowTieXP.Data.IBowTieList parentEntity)
        {

            ShowDescription(selectedEntitys);
            UpdateLastModifiedLabel(selectedEntitys);

            // Null sender and arguments are accepted because the handler reads only
            // cboOnlineStatus.Value; the call recolours the options for the newly loaded
            // selection.
            cboOnlineStatus_ValueChanged(null, null);
        }

        public void ShowDescription(List<Tordaza.BowTieXP.Data.Entity> selectedEntitys)
        {
            label1.Text = "";

            // An empty selection leaves the description label blank.
            if (selectedEntitys.Count == 0)
                return;

            // Only the first entity is read, and it must be a Part or the cast throws
            // InvalidCastException.
            Part part = (Part)selectedEntitys[0];

            label1.Text = part.GetPropertyDescription(ResourceStrings.RiskAssessments_LastModifiedColumn);
        }

        private void cboOnlineStatus_ValueChanged(object sender, EventArgs e)
        {
            // Layout is suspended so that the several colour changes are applied together.
            SuspendLayout();

            // Reset background color of all options to the window color
            cboOnlineStatus.SetOptionBackColor(OnlineStatus.Unknown, SystemColors.Window);
            cboOnlineStatus.SetOptionBackColor(OnlineStatus.Offline, SystemColors.Window);
            cboOnlineStatus.SetOptionBackColor(OnlineStatus.Online, SystemColors.Window);
            // Set background color of selected option
            if (cboOnlineStatus.Value?.Equals(OnlineStatus.Online) ?? false)
                cboOnlineStatus.SetOptionBackColor(OnlineStatus.Online, BowTieCaseFile.ColorOnline);
            else if (cboOnlineStatus.Value?.Equals(OnlineStatus.Offline) ?? false)
                cboOnlineStatus.SetOptionBackColor(OnlineStatus.Offline, BowTieCaseFile.ColorOffline);
            else if (cboOnlineStatus.Value?.Equals(OnlineStatus.Unknown) ?? false)
                cboOnlineStatus.SetOptionBackColor(OnlineStatus.Unknown, BowTieCaseFile.ColorOffline);

            ResumeLayout();
        }
        /// <summary>
        /// Custom check to see if all the selected objects have the same last modified value
        /// </summary>
        /// <param name="selectedEntitys">The objects to check</param>
        private void UpdateLastModifiedLabel(List<Entity> selectedEntitys)
        {
            // Stays empty when nothing is selected.
            string lastModifiedText = "";

            if (selectedEntitys.Count > 0)
            {
                Part firstPart = (Part)selectedEntitys[0];
                DateTimeOffset value = firstPart.OnlineLastModified;
                lastModifiedText = firstPart.OnlineLastModifiedText;

                // Every part, including the first, is compared with the first part's timestamp.
                // For example, two parts modified at different times produce the multiple-values
                // text, while identical times keep the first part's formatted text. Cast throws if
                // any entity is not a Part.
                foreach (Part part in selectedEntitys.Cast<Part>())
                {
                    if (part.OnlineLastModified != value)
                    {
                        lastModifiedText = UiText.RiskAssessmentsControl_MultipleValues;
                        break;
                    }
                }
            }

            lblLastModified.Text = lastModifiedText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// WinForms docks the last-added Top control first, so the order of the Controls.Add calls
        /// below places txtLargeYachtCode at the top, then txtVesselName, the status list and
        /// finally the last-modified panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLastModified = new global::System.Windows.Forms.Label();
            this.txtVesselName = new global::Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtLargeYachtCode = new global::Tordaza.BowTieXP.Controls.TxtEdit();
            this.cboOnlineStatus = new global::Tordaza.BowTieXP.Controls.ListEdit();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.label1 = new global::System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLastModified
            // 
            this.lblLastModified.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblLastModified.Location = new global::System.Drawing.Point(180, 1);
            this.lblLastModified.Name = "lblLastModified";
            this.lblLastModified.Size = new global::System.Drawing.Size(192, 20);
            this.lblLastModified.TabIndex = 1;
            this.lblLastModified.Text = "[textLastModified]";
            this.lblLastModified.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtVesselName
            // 
            this.txtVesselName.Caption = "$FilePath";
            this.txtVesselName.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtVesselName.CaptionClickEnabled = false;
            this.txtVesselName.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.txtVesselName.CaptionFont = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtVesselName.CaptionVisible = true;
            this.txtVesselName.CaptionWidth = 175;
            this.txtVesselName.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtVesselName.DisplayOnly = false;
            this.txtVesselName.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.txtVesselName.Location = new global::System.Drawing.Point(0, 24);
            this.txtVesselName.MultiLine = false;
            this.txtVesselName.Name = "txtFilePath";
            this.txtVesselName.Padding = new global::System.Windows.Forms.Padding(2);
            this.txtVesselName.ReadOnly = false;
            this.txtVesselName.Size = new global::System.Drawing.Size(500, 24);
            this.txtVesselName.TabIndex = 1;
            this.txtVesselName.Touched = false;
            this.txtVesselName.Value = null;
            // 
            // txtLargeYachtCode
            // 
            this.txtLargeYachtCode.Caption = "$Title";
            this.txtLargeYachtCode.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtLargeYachtCode.CaptionClickEnabled = false;
            this.txtLargeYachtCode.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.txtLargeYachtCode.CaptionFont = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLargeYachtCode.CaptionVisible = true;
            this.txtLargeYachtCode.CaptionWidth = 175;
            this.txtLargeYachtCode.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtLargeYachtCode.DisplayOnly = false;
            this.txtLargeYachtCode.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.txtLargeYachtCode.Location = new global::System.Drawing.Point(0, 0);
            this.txtLargeYachtCode.MultiLine = false;
            this.txtLargeYachtCode.Name = "txtTitle";
            this.txtLargeYachtCode.Padding = new global::System.Windows.Forms.Padding(2);
            this.txtLargeYachtCode.ReadOnly = false;
            this.txtLargeYachtCode.Size = new global::System.Drawing.Size(500, 24);
            this.txtLargeYachtCode.TabIndex = 0;
            this.txtLargeYachtCode.Touched = false;
            this.txtLargeYachtCode.Value = null;
            // 
            // cboOnlineStatus
            // 
            this.cboOnlineStatus.Caption = "$OnlineStatus";
            this.cboOnlineStatus.CaptionAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.cboOnlineStatus.CaptionClickEnabled = false;
            this.cboOnlineStatus.CaptionColor = global::System.Drawing.SystemColors.ControlText;
            this.cboOnlineStatus.CaptionFont = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboOnlineStatus.CaptionVisible = false;
            this.cboOnlineStatus.CaptionWidth = 175;
            this.cboOnlineStatus.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.cboOnlineStatus.DisplayOnly = false;
            this.cboOnlineStatus.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.cboOnlineStatus.Location = new global::System.Drawing.Point(0, 48);
            this.cboOnlineStatus.MinimumSize = new global::System.Drawing.Size(0, 92);
            this.cboOnlineStatus.Name = "lstOnlineStatus";
            this.cboOnlineStatus.Padding = new global::System.Windows.Forms.Padding(2, 2, 2, 15);
            this.cboOnlineStatus.ReadOnly = false;
            this.cboOnlineStatus.Size = new global::System.Drawing.Size(500, 92);
            this.cboOnlineStatus.TabIndex = 2;
            this.cboOnlineStatus.Touched = false;
            this.cboOnlineStatus.Value = null;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblLastModified);
            this.panel1.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new global::System.Drawing.Point(0, 140);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(500, 24);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new global::System.Drawing.Point(3, 1);
            this.label1.Name = "label1";
            this.label1.Size = new global::System.Drawing.Size(169, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "$LastModified";
            this.label1.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OnlineStatusEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new global::System.Drawing.Size(500, 132);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cboOnlineStatus);
            this.Controls.Add(this.txtVesselName);
            this.Controls.Add(this.txtLargeYachtCode);
            this.Name = "OverviewEditorControl";
            this.Size = new global::System.Drawing.Size(500, 203);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
