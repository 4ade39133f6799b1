/*
 * A modal dialog edits check-out display options stored on the shared configuration object
 * Tordaza.BowTieXP.Config.Inst; ReportTemplateInfo is a separate property holder for report
 * template details. The constructor builds the controls and copies the stored values into them
 * with change handling switched off, so loading itself counts as no edit. Ticking a box turns the
 * OK button on, and most boxes also raise RequireInit. Only OK writes the checkbox states back to
 * the configuration, so Cancel or closing the window leaves the stored settings untouched.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using BowTieServer.Web.Shared;

namespace ActionEnumeration
{
    /// <summary>
    /// Callers read DialogResult and RequireInit after the dialog closes; RequireInit can be true
    /// even when the result is Cancel, since it is raised on a tick and not on saving.
    /// </summary>
    public sealed class CheckOutOptionsForm : Form
    {
        /// <summary>
        /// Starts false and is raised only by NodeOption_CheckedChanged while handleEvents is true;
        /// nothing in this class lowers it again after the constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool requireInit;
        private Button btnCancel;
        private Button btnOk;

        private CheckBox chkAutoIncludeRelatedDocumentation;
        private CheckBox chkShowAddColumn;
        private CheckBox chkHideHazardsWithoutPurpose;

        private CheckBox chkShowSystems;
        private CheckBox chkShowDocuments;
        private CheckBox chkShowComplianceFrameworks;
        private CheckBox chkShowManagementSystems;
        private CheckBox chkShowLibraries;
        private CheckBox chkShowIncidents;
        private CheckBox chkShowAudits;
        private CheckBox chkShowBowTieGroups;
        private GroupBox grpNodes;

        private BowTieCaseFile currentCaseFile = null;
        /// <summary>
        /// Gate for both CheckedChanged handlers, so that setting Checked from code does not count
        /// as a user edit.
        /// </summary>
        private bool handleEvents = true;
        private System.ComponentModel.IContainer components = null;

        public CheckOutOptionsForm()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            LoadSettings();
            // Resets the flag after loading, so a freshly opened dialog reports no change
            // requiring reinitialisation.
            RequireInit = false;
        }


        public BowTieCaseFile CaseFile
        {
            get
            {
                return this.currentCaseFile;
            }
            set
            {
                // Labels are rebuilt only when a different object is assigned; assigning the same
                // instance again, or null twice, does nothing.
                if (!ReferenceEquals(this.currentCaseFile, value))
                {
                    this.currentCaseFile = value;
                    this.UpdateTerms();
                }
            }
        }

        /// <summary>
        /// Sets the checkbox captions through ToTerm and shows each node checkbox only if its
        /// matching data type is licensed. A hidden box keeps its loaded Checked value, and
        /// SaveSettings still writes it back.
        /// </summary>
        private void UpdateTerms()
        {
            // Terms and licensing are taken from the configuration's current file, not from the
            // assigned CaseFile, with EmptyCaseFile as the fallback so ToTerm and IsLicensedType
            // are never called on null.
            BowTieCaseFile caseFile = Tordaza.BowTieXP.Config.Inst.CurrentFile;
            if (caseFile == null) caseFile = Tordaza.BowTieXP.Config.Inst.EmptyCaseFile;
            String cAutomaticallyIncludeRelatedDocumentation = caseFile.ToTerm(StringResources3.AdditionalCheckOutSettings_AutomaticallyIncludeRelatedDocumentation);
            String cHideHazardsWithoutAnyPurposeSetHazid = caseFile.ToTerm(StringResources3.AdditionalCheckOutSettings_HideHazardsWithoutAnyPurposeSetHazid);

            chkAutoIncludeRelatedDocumentation.Text = cAutomaticallyIncludeRelatedDocumentation;
            chkHideHazardsWithoutPurpose.Text = cHideHazardsWithoutAnyPurposeSetHazid;

            chkShowSystems.Text = caseFile.ToTerm(StringTable.GetResourceString(154773));
            chkShowDocuments.Text = caseFile.ToTerm(StringTable.GetResourceString(154730));
            chkShowComplianceFrameworks.Text = caseFile.ToTerm(StringTable.GetResourceString(154857));
            chkShowManagementSystems.Text = caseFile.ToTerm(StringTable.GetResourceString(154816));
            chkShowLibraries.Text = caseFile.ToTerm(StringTable.GetResourceString(155024));
            chkShowAudits.Text = caseFile.ToTerm(StringTable.GetResourceString(154904));
            chkShowIncidents.Text = caseFile.ToTerm(StringTable.GetResourceString(154923));
            chkShowBowTieGroups.Text = caseFile.ToTerm(StringTable.GetResourceString(154422));

            chkShowSystems.Visible = caseFile.IsLicensedType(typeof(BowTieSystem));
            chkShowDocuments.Visible = caseFile.IsLicensedType(typeof(DocumentLinkGroup));
            chkShowComplianceFrameworks.Visible = caseFile.IsLicensedType(typeof(ComplianceFramework));
            chkShowManagementSystems.Visible = caseFile.IsLicensedType(typeof(ManagementSystem));
            chkShowLibraries.Visible = caseFile.IsLicensedType(typeof(WikiGroup));
            chkShowAudits.Visible = caseFile.IsLicensedType(typeof(Audit));
            chkShowIncidents.Visible = caseFile.IsLicensedType(typeof(Tordaza.BowTieXP.Data.Incidents.Incident));
            chkShowBowTieGroups.Visible = caseFile.IsLicensedType(typeof(Tordaza.BowTieXP.Data.BowTieGroup));
        }

        public Boolean RequireInit
        {
            get => this.requireInit;
            private set => this.requireInit = value;
        }

        private void LoadSettings() {
            // The previous gate value is saved and restored instead of forcing true, so a caller
            // that had already turned handling off keeps it off afterwards.
            bool flag1 = this.handleEvents;
            this.handleEvents = false;

            chkAutoIncludeRelatedDocumentation.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_CheckInOut_AutoIncludeDLandMS;
            chkShowAddColumn.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI;
            chkHideHazardsWithoutPurpose.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_HideHazardsWithoutAnyPurposeSet;

            chkShowSystems.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowBowTieSystemGroupsNode;
            chkShowDocuments.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowDocumentLinkGroupsNode;
            chkShowManagementSystems.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowManagementSystemGroupsNode;
            chkShowComplianceFrameworks.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowCompianceFrameworksNode;
            chkShowLibraries.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowWikiGroupsNode;
            chkShowAudits.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAuditsNode;
            chkShowIncidents.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowIncidentsNode;
            chkShowBowTieGroups.Checked = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowBowTieGroupsNode;

            handleEvents = flag1;
        }

        /// <summary>
        /// Writes every checkbox back in one pass, including unchanged and hidden ones; called only
        /// from btnOk_Click.
        /// </summary>
        private void SaveSettings()
        {
            Tordaza.BowTieXP.Config.Inst.BowTieServer_CheckInOut_AutoIncludeDLandMS = chkAutoIncludeRelatedDocumentation.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI = chkShowAddColumn.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_HideHazardsWithoutAnyPurposeSet = chkHideHazardsWithoutPurpose.Checked;

            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowBowTieSystemGroupsNode = chkShowSystems.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowDocumentLinkGroupsNode = chkShowDocuments.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowManagementSystemGroupsNode = chkShowManagementSystems.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowCompianceFrameworksNode = chkShowComplianceFrameworks.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowWikiGroupsNode = chkShowLibraries.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAuditsNode = chkShowAudits.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowIncidentsNode = chkShowIncidents.Checked;
            Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowBowTieGroupsNode = chkShowBowTieGroups.Checked;
        }

        /// <summary>
        /// Handles only the related-documentation box, which enables OK without raising
        /// RequireInit.
        /// </summary>
        private void Option_CheckedChanged(Object sender, EventArgs e) {
            if (!this.handleEvents)
                return;
            this.btnOk.Enabled = true;
        }

        /// <summary>
        /// Wired to the add-column and hide-hazards boxes and to all eight node boxes, so a change
        /// to any of them enables OK and raises RequireInit.
        /// </summary>
        private void NodeOption_CheckedChanged(Object sender, EventArgs e) {
            if (!this.handleEvents)
                return;
            this.btnOk.Enabled = true;
            RequireInit = true;
        }

        /// <summary>
        /// The button's own DialogResult is also Cancel and it is the form's CancelButton, so
        /// Escape ends the dialog the same way; no settings are written.
        /// </summary>
        private void btnCancel_Click(Object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Settings are saved before DialogResult is set, so the configuration already holds the
        /// new values when the modal call returns OK. OK is also the AcceptButton, so Enter takes
        /// this path when the button is enabled.
        /// </summary>
        private void btnOk_Click(Object sender, EventArgs e) {
            this.SaveSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Releases the designer component container only when disposing from managed code, then
        /// lets the base Form dispose its child controls.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Node boxes are set to Checked before their CheckedChanged handlers are attached, so
        /// these defaults fire no handler; LoadSettings then replaces them with the stored values.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckOutOptionsForm));
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.chkAutoIncludeRelatedDocumentation = new CheckBox();
            this.chkShowAddColumn = new CheckBox();
            this.chkHideHazardsWithoutPurpose = new CheckBox();
            this.chkShowSystems = new CheckBox();
            this.chkShowDocuments = new CheckBox();
            this.chkShowComplianceFrameworks = new CheckBox();
            this.chkShowManagementSystems = new CheckBox();
            this.chkShowLibraries = new CheckBox();
            this.chkShowIncidents = new CheckBox();
            this.chkShowAudits = new CheckBox();
            this.chkShowBowTieGroups = new CheckBox();


            this.grpNodes = new GroupBox();
            this.grpNodes.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.btnCancel, StringTable.GetResourceString(3913));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = StringTable.GetResourceString(3913);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);

            resources.ApplyResources(this.btnOk, StringTable.GetResourceString(3945));
            this.btnOk.Name = StringTable.GetResourceString(3945);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new global::System.EventHandler(this.btnOk_Click);

            resources.ApplyResources(this.chkAutoIncludeRelatedDocumentation, StringTable.GetResourceString(167285));
            this.chkAutoIncludeRelatedDocumentation.Name = StringTable.GetResourceString(167285);
            this.chkAutoIncludeRelatedDocumentation.UseVisualStyleBackColor = true;
            this.chkAutoIncludeRelatedDocumentation.CheckedChanged += new global::System.EventHandler(this.Option_CheckedChanged);

            resources.ApplyResources(this.chkShowAddColumn, StringTable.GetResourceString(167320));
            this.chkShowAddColumn.Name = StringTable.GetResourceString(167320);
            this.chkShowAddColumn.UseVisualStyleBackColor = true;
            this.chkShowAddColumn.CheckedChanged += new global::System.EventHandler(this.NodeOption_CheckedChanged);

            resources.ApplyResources(this.chkHideHazardsWithoutPurpose, StringTable.GetResourceString(167353));
            this.chkHideHazardsWithoutPurpose.Name = StringTable.GetResourceString(167353);
            this.chkHideHazardsWithoutPurpose.UseVisualStyleBackColor = true;
            this.chkHideHazardsWithoutPurpose.CheckedChanged += new global::System.EventHandler(this.NodeOption_CheckedChanged);

            this.chkShowSystems.Checked = true;
            this.chkShowSystems.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowSystems, StringTable.GetResourceString(167386));
            this.chkShowSystems.Name = StringTable.GetResourceString(167386);
            this.chkShowSystems.UseVisualStyleBackColor = true;
            this.chkShowSystems.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowDocuments.Checked = true;
            this.chkShowDocuments.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowDocuments, StringTable.GetResourceString(167445));
            this.chkShowDocuments.Name = StringTable.GetResourceString(167445);
            this.chkShowDocuments.UseVisualStyleBackColor = true;
            this.chkShowDocuments.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowComplianceFrameworks.Checked = true;
            this.chkShowComplianceFrameworks.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowComplianceFrameworks, StringTable.GetResourceString(167504));
            this.chkShowComplianceFrameworks.Name = StringTable.GetResourceString(167504);
            this.chkShowComplianceFrameworks.UseVisualStyleBackColor = true;
            this.chkShowComplianceFrameworks.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowManagementSystems.Checked = true;
            this.chkShowManagementSystems.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowManagementSystems, StringTable.GetResourceString(167565));
            this.chkShowManagementSystems.Name = StringTable.GetResourceString(167565);
            this.chkShowManagementSystems.UseVisualStyleBackColor = true;
            this.chkShowManagementSystems.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowLibraries.Checked = true;
            this.chkShowLibraries.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowLibraries, StringTable.GetResourceString(167632));
            this.chkShowLibraries.Name = StringTable.GetResourceString(167632);
            this.chkShowLibraries.UseVisualStyleBackColor = true;
            this.chkShowLibraries.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowIncidents.Checked = true;
            this.chkShowIncidents.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowIncidents, StringTable.GetResourceString(167675));
            this.chkShowIncidents.Name = StringTable.GetResourceString(167675);
            this.chkShowIncidents.UseVisualStyleBackColor = true;
            this.chkShowIncidents.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowAudits.Checked = true;
            this.chkShowAudits.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowAudits, StringTable.GetResourceString(167716));
            this.chkShowAudits.Name = StringTable.GetResourceString(167716);
            this.chkShowAudits.UseVisualStyleBackColor = true;
            this.chkShowAudits.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);

            this.chkShowBowTieGroups.Checked = true;
            this.chkShowBowTieGroups.CheckState = global::System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkShowBowTieGroups, StringTable.GetResourceString(167751));
            this.chkShowBowTieGroups.Name = StringTable.GetResourceString(167751);
            this.chkShowBowTieGroups.UseVisualStyleBackColor = true;
            this.chkShowBowTieGroups.CheckedChanged += new global::System.EventHandler(NodeOption_CheckedChanged);



            this.grpNodes.Controls.Add(this.chkShowBowTieGroups);
            this.grpNodes.Controls.Add(this.chkShowSystems);
            this.grpNodes.Controls.Add(this.chkShowIncidents);
            this.grpNodes.Controls.Add(this.chkShowDocuments);
            this.grpNodes.Controls.Add(this.chkShowAudits);
            this.grpNodes.Controls.Add(this.chkShowComplianceFrameworks);
            this.grpNodes.Controls.Add(this.chkShowLibraries);
            this.grpNodes.Controls.Add(this.chkShowManagementSystems);
            resources.ApplyResources(this.grpNodes, StringTable.GetResourceString(167798));
            this.grpNodes.Name = StringTable.GetResourceString(167798);
            this.grpNodes.TabStop = false;

            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpNodes);
            this.Controls.Add(this.chkHideHazardsWithoutPurpose);
            this.Controls.Add(this.chkShowAddColumn);
            this.Controls.Add(this.chkAutoIncludeRelatedDocumentation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(167823);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = global::System.Windows.Forms.SizeGripStyle.Hide;
            this.grpNodes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A mutable data carrier for IReportTemplateInfo whose properties store and return values
    /// without validation, so empty, null or duplicate values pass through unchanged.
    /// </summary>
    internal sealed class ReportTemplateInfo : IReportTemplateInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Guid id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String filename;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String keywords;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime created;


        /// <summary>
        /// A parameterless constructor leaves Id as Guid.Empty, the three strings null and Created
        /// as default(DateTime) until a caller assigns them.
        /// </summary>
        public ReportTemplateInfo()
        {
        }

        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public String Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public String Filename
        {
            get
            {
                return this.filename;
            }
            set
            {
                this.filename = value;
            }
        }

        public String Keywords
        {
            get
            {
                return this.keywords;
            }
            set
            {
                this.keywords = value;
            }
        }

        /// <summary>
        /// Stored exactly as given; DateTimeKind is neither checked nor converted.
        /// </summary>
        public DateTime Created
        {
            get
            {
                return this.created;
            }
            set
            {
                this.created = value;
            }
        }

    }
}
