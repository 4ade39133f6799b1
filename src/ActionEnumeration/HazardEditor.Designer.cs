namespace ActionEnumeration
{
    partial class HazardEditor
    {
        private System.Windows.Forms.TabPage tabPageSignOff;
        private System.Windows.Forms.TabControl tabControlEditorTabs;
        private System.Windows.Forms.TabPage tabPageHeadersFooters;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.TabPage tabPageRAs;
        private RiskAssessmentsControl riskAssessmentsControl;
        private System.Windows.Forms.TabPage tabPageRevisionInfo;
        private System.Windows.Forms.TabPage tabPageOther;
        private System.Windows.Forms.TabPage tabPageReferences;
        private System.Windows.Forms.Panel panelServerCheckInAndOut;
        private System.Windows.Forms.Panel panelCheckInOutButtons;
        private System.Windows.Forms.PictureBox pictureBoxServerFetching;
        private System.Windows.Forms.LinkLabel linkLabelBowtieServer;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditComments;
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit dropDownTreeEditHazardType;
        private Tordaza.BowTieXP.Controls.DropDownEdit dropDownEditKeeper;
        private Tordaza.BowTieXP.Controls.DropDownEdit categoryEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditECRMarea;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditLocation;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditHazardDescription;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditReferences;
        private Tordaza.BowTieXP.Controls.BoolEdit boolEditSetRisk;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditSignOffComments;
        private Tordaza.BowTieXP.Controls.DateEdit dateEditSignOffDate;
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit dropDownTreeEditSignedOffBy;
        private System.Windows.Forms.Panel panelSignOffStatus;
        private Tordaza.BowTieXP.Controls.BoolEdit boolEditIsGlobal;
        private Tordaza.BowTieXP.Controls.DropDownEdit dropDownEditSignOffStatus;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditLibraryReference;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditDocumentNumber;
        private Tordaza.BowTieXP.Controls.DropDownEdit dropDownDocumentStatus;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditRevisionDescription;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditLastReviewedBy;
        private Tordaza.BowTieXP.Controls.DateEdit dateEditLastReviewDate;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditRevisionAuthoriser;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditRevisionDate;
        private Tordaza.BowTieXP.Controls.DropDownEdit dropDownEditRevisionNumber;
        private Tordaza.BowTieXP.Controls.DropDownEdit dropDownCatalogueHazard;
        private Tordaza.BowTieXP.Controls.ListEdit listEditIntendedPurposes;
        private System.Windows.Forms.TabPage tabPageSD;
        private System.Windows.Forms.Label labelMaxHazEffAndCredCategory;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditFutureRiskLevel;
        private Tordaza.BowTieXP.Controls.DoubleEdit txtEditHazEffAndMaxCredCategory;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditCurrentRiskLevel;
        private Tordaza.BowTieXP.Controls.DoubleEdit txtEditHazEffAndCredCategory;
        private Tordaza.BowTieXP.Controls.DoubleEdit doubleEditHazardEffectiveness;
        private System.Windows.Forms.Label labelCriteriaHeading;
        private Tordaza.BowTieXP.Controls.TxtEdit txtEditHazardTag;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HazardEditor));
            this.tabControlEditorTabs = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.txtEditComments = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditHazardTag = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.dropDownTreeEditHazardType = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.dropDownEditKeeper = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.categoryEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.txtEditECRMarea = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditLocation = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditHazardDescription = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.tabPageRAs = new System.Windows.Forms.TabPage();
            this.boolEditSetRisk = new Tordaza.BowTieXP.Controls.BoolEdit();
            this.riskAssessmentsControl = new RiskAssessmentsControl();
            this.tabPageReferences = new System.Windows.Forms.TabPage();
            this.txtEditReferences = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.tabPageSignOff = new System.Windows.Forms.TabPage();
            this.panelServerCheckInAndOut = new System.Windows.Forms.Panel();
            this.panelCheckInOutButtons = new System.Windows.Forms.Panel();
            this.pictureBoxServerFetching = new System.Windows.Forms.PictureBox();
            this.linkLabelBowtieServer = new System.Windows.Forms.LinkLabel();
            this.txtEditSignOffComments = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.dateEditSignOffDate = new Tordaza.BowTieXP.Controls.DateEdit();
            this.dropDownTreeEditSignedOffBy = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.panelSignOffStatus = new System.Windows.Forms.Panel();
            this.dropDownEditSignOffStatus = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.boolEditIsGlobal = new Tordaza.BowTieXP.Controls.BoolEdit();
            this.tabPageHeadersFooters = new System.Windows.Forms.TabPage();
            this.txtEditLibraryReference = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditDocumentNumber = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.dropDownDocumentStatus = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.tabPageRevisionInfo = new System.Windows.Forms.TabPage();
            this.txtEditRevisionDescription = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditLastReviewedBy = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.dateEditLastReviewDate = new Tordaza.BowTieXP.Controls.DateEdit();
            this.txtEditRevisionAuthoriser = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditRevisionDate = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.dropDownEditRevisionNumber = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.tabPageOther = new System.Windows.Forms.TabPage();
            this.dropDownCatalogueHazard = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.listEditIntendedPurposes = new Tordaza.BowTieXP.Controls.ListEdit();
            this.tabPageSD = new System.Windows.Forms.TabPage();
            this.labelMaxHazEffAndCredCategory = new System.Windows.Forms.Label();
            this.txtEditFutureRiskLevel = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditHazEffAndMaxCredCategory = new Tordaza.BowTieXP.Controls.DoubleEdit();
            this.txtEditCurrentRiskLevel = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtEditHazEffAndCredCategory = new Tordaza.BowTieXP.Controls.DoubleEdit();
            this.doubleEditHazardEffectiveness = new Tordaza.BowTieXP.Controls.DoubleEdit();
            this.labelCriteriaHeading = new System.Windows.Forms.Label();
            this.tabControlEditorTabs.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageRAs.SuspendLayout();
            this.tabPageReferences.SuspendLayout();
            this.tabPageSignOff.SuspendLayout();
            this.panelServerCheckInAndOut.SuspendLayout();
            this.panelCheckInOutButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxServerFetching)).BeginInit();
            this.panelSignOffStatus.SuspendLayout();
            this.tabPageHeadersFooters.SuspendLayout();
            this.tabPageRevisionInfo.SuspendLayout();
            this.tabPageOther.SuspendLayout();
            this.tabPageSD.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlEditorTabs
            // 
            this.tabControlEditorTabs.Controls.Add(this.tabPageGeneral);
            this.tabControlEditorTabs.Controls.Add(this.tabPageRAs);
            this.tabControlEditorTabs.Controls.Add(this.tabPageReferences);
            this.tabControlEditorTabs.Controls.Add(this.tabPageSignOff);
            this.tabControlEditorTabs.Controls.Add(this.tabPageHeadersFooters);
            this.tabControlEditorTabs.Controls.Add(this.tabPageRevisionInfo);
            this.tabControlEditorTabs.Controls.Add(this.tabPageOther);
            this.tabControlEditorTabs.Controls.Add(this.tabPageSD);
            this.tabControlEditorTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlEditorTabs.Location = new System.Drawing.Point(0, 0);
            this.tabControlEditorTabs.Name = StringTable.GetResourceString(88140);
            this.tabControlEditorTabs.SelectedIndex = 0;
            this.tabControlEditorTabs.Size = new System.Drawing.Size(581, 366);
            this.tabControlEditorTabs.TabIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.txtEditComments);
            this.tabPageGeneral.Controls.Add(this.txtEditHazardTag);
            this.tabPageGeneral.Controls.Add(this.dropDownTreeEditHazardType);
            this.tabPageGeneral.Controls.Add(this.dropDownEditKeeper);
            this.tabPageGeneral.Controls.Add(this.categoryEdit);
            this.tabPageGeneral.Controls.Add(this.txtEditECRMarea);
            this.tabPageGeneral.Controls.Add(this.txtEditLocation);
            this.tabPageGeneral.Controls.Add(this.txtEditHazardDescription);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPageGeneral.Name = StringTable.GetResourceString(329404);
            this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGeneral.Size = new System.Drawing.Size(573, 340);
            this.tabPageGeneral.TabIndex = 0;
            this.tabPageGeneral.Text = StringTable.GetResourceString(320176);
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // txtEditComments
            // 
            this.txtEditComments.Caption = StringTable.GetResourceString(14444);
            this.txtEditComments.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditComments.CaptionClickEnabled = false;
            this.txtEditComments.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditComments.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditComments.CaptionVisible = true;
            this.txtEditComments.CaptionWidth = 175;
            this.txtEditComments.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditComments.DisplayOnly = false;
            this.txtEditComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEditComments.Location = new System.Drawing.Point(3, 174);
            this.txtEditComments.MultiLine = true;
            this.txtEditComments.Name = StringTable.GetResourceString(320077);
            this.txtEditComments.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditComments.ReadOnly = false;
            this.txtEditComments.Size = new System.Drawing.Size(567, 163);
            this.txtEditComments.TabIndex = 7;
            this.txtEditComments.Touched = false;
            this.txtEditComments.Value = null;
            // 
            // txtEditHazardTag
            // 
            this.txtEditHazardTag.Caption = StringTable.GetResourceString(185694);
            this.txtEditHazardTag.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditHazardTag.CaptionClickEnabled = false;
            this.txtEditHazardTag.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditHazardTag.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditHazardTag.CaptionVisible = true;
            this.txtEditHazardTag.CaptionWidth = 175;
            this.txtEditHazardTag.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditHazardTag.DisplayOnly = true;
            this.txtEditHazardTag.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditHazardTag.Location = new System.Drawing.Point(3, 150);
            this.txtEditHazardTag.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtEditHazardTag.MultiLine = false;
            this.txtEditHazardTag.Name = StringTable.GetResourceString(328850);
            this.txtEditHazardTag.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditHazardTag.ReadOnly = false;
            this.txtEditHazardTag.Size = new System.Drawing.Size(567, 24);
            this.txtEditHazardTag.TabIndex = 6;
            this.txtEditHazardTag.Touched = false;
            this.txtEditHazardTag.Value = null;
            // 
            // dropDownTreeEditHazardType
            // 
            this.dropDownTreeEditHazardType.Button1Enabled = true;
            this.dropDownTreeEditHazardType.Button1Image = null;
            this.dropDownTreeEditHazardType.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownTreeEditHazardType.Button1ImageTag = "";
            this.dropDownTreeEditHazardType.Button1ToolTip = "";
            this.dropDownTreeEditHazardType.Button1Visible = false;
            this.dropDownTreeEditHazardType.Button2Enabled = true;
            this.dropDownTreeEditHazardType.Button2Image = null;
            this.dropDownTreeEditHazardType.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownTreeEditHazardType.Button2ImageTag = "";
            this.dropDownTreeEditHazardType.Button2ToolTip = "";
            this.dropDownTreeEditHazardType.Button2Visible = false;
            this.dropDownTreeEditHazardType.Caption = StringTable.GetResourceString(185671);
            this.dropDownTreeEditHazardType.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownTreeEditHazardType.CaptionClickEnabled = false;
            this.dropDownTreeEditHazardType.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownTreeEditHazardType.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownTreeEditHazardType.CaptionVisible = true;
            this.dropDownTreeEditHazardType.CaptionWidth = 175;
            this.dropDownTreeEditHazardType.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownTreeEditHazardType.DisplayOnly = false;
            this.dropDownTreeEditHazardType.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownTreeEditHazardType.DropDownWidth = 150;
            this.dropDownTreeEditHazardType.Location = new System.Drawing.Point(3, 125);
            this.dropDownTreeEditHazardType.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownTreeEditHazardType.Name = StringTable.GetResourceString(342074);
            this.dropDownTreeEditHazardType.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownTreeEditHazardType.ReadOnly = false;
            this.dropDownTreeEditHazardType.Size = new System.Drawing.Size(567, 25);
            this.dropDownTreeEditHazardType.TabIndex = 5;
            this.dropDownTreeEditHazardType.Touched = false;
            this.dropDownTreeEditHazardType.Value = null;
            // 
            // dropDownEditKeeper
            // 
            this.dropDownEditKeeper.Button1Enabled = true;
            this.dropDownEditKeeper.Button1Image = null;
            this.dropDownEditKeeper.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditKeeper.Button1ImageTag = "";
            this.dropDownEditKeeper.Button1ToolTip = "";
            this.dropDownEditKeeper.Button1Visible = false;
            this.dropDownEditKeeper.Button2Enabled = true;
            this.dropDownEditKeeper.Button2Image = null;
            this.dropDownEditKeeper.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditKeeper.Button2ImageTag = "";
            this.dropDownEditKeeper.Button2ToolTip = "";
            this.dropDownEditKeeper.Button2Visible = false;
            this.dropDownEditKeeper.Caption = StringTable.GetResourceString(21987);
            this.dropDownEditKeeper.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownEditKeeper.CaptionClickEnabled = false;
            this.dropDownEditKeeper.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownEditKeeper.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownEditKeeper.CaptionVisible = true;
            this.dropDownEditKeeper.CaptionWidth = 175;
            this.dropDownEditKeeper.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownEditKeeper.DisplayOnly = false;
            this.dropDownEditKeeper.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownEditKeeper.DrawItemHandler = null;
            this.dropDownEditKeeper.DropDownWidth = 386;
            this.dropDownEditKeeper.Location = new System.Drawing.Point(3, 100);
            this.dropDownEditKeeper.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownEditKeeper.Name = StringTable.GetResourceString(325522);
            this.dropDownEditKeeper.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownEditKeeper.ReadOnly = false;
            this.dropDownEditKeeper.Size = new System.Drawing.Size(567, 25);
            this.dropDownEditKeeper.TabIndex = 4;
            this.dropDownEditKeeper.Touched = false;
            this.dropDownEditKeeper.Value = null;
            // 
            // categoryEdit
            // 
            this.categoryEdit.Button1Enabled = true;
            this.categoryEdit.Button1Image = null;
            this.categoryEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.categoryEdit.Button1ImageTag = "";
            this.categoryEdit.Button1ToolTip = "";
            this.categoryEdit.Button1Visible = false;
            this.categoryEdit.Button2Enabled = true;
            this.categoryEdit.Button2Image = null;
            this.categoryEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.categoryEdit.Button2ImageTag = "";
            this.categoryEdit.Button2ToolTip = "";
            this.categoryEdit.Button2Visible = false;
            this.categoryEdit.Caption = StringTable.GetResourceString(342103);
            this.categoryEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.categoryEdit.CaptionClickEnabled = false;
            this.categoryEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.categoryEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.categoryEdit.CaptionVisible = true;
            this.categoryEdit.CaptionWidth = 175;
            this.categoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.categoryEdit.DisplayOnly = false;
            this.categoryEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.categoryEdit.DrawItemHandler = null;
            this.categoryEdit.DropDownWidth = 386;
            this.categoryEdit.Location = new System.Drawing.Point(3, 75);
            this.categoryEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.categoryEdit.Name = StringTable.GetResourceString(329205);
            this.categoryEdit.Padding = new System.Windows.Forms.Padding(2);
            this.categoryEdit.ReadOnly = false;
            this.categoryEdit.Size = new System.Drawing.Size(567, 25);
            this.categoryEdit.TabIndex = 3;
            this.categoryEdit.Touched = false;
            this.categoryEdit.Value = null;
            // 
            // txtEditECRMarea
            // 
            this.txtEditECRMarea.Caption = StringTable.GetResourceString(342118);
            this.txtEditECRMarea.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditECRMarea.CaptionClickEnabled = false;
            this.txtEditECRMarea.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditECRMarea.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditECRMarea.CaptionVisible = true;
            this.txtEditECRMarea.CaptionWidth = 175;
            this.txtEditECRMarea.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditECRMarea.DisplayOnly = false;
            this.txtEditECRMarea.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditECRMarea.Location = new System.Drawing.Point(3, 51);
            this.txtEditECRMarea.MultiLine = false;
            this.txtEditECRMarea.Name = StringTable.GetResourceString(342137);
            this.txtEditECRMarea.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditECRMarea.ReadOnly = false;
            this.txtEditECRMarea.Size = new System.Drawing.Size(567, 24);
            this.txtEditECRMarea.TabIndex = 2;
            this.txtEditECRMarea.Touched = false;
            this.txtEditECRMarea.Value = null;
            // 
            // txtEditLocation
            // 
            this.txtEditLocation.Caption = StringTable.GetResourceString(5162);
            this.txtEditLocation.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditLocation.CaptionClickEnabled = false;
            this.txtEditLocation.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditLocation.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditLocation.CaptionVisible = true;
            this.txtEditLocation.CaptionWidth = 175;
            this.txtEditLocation.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditLocation.DisplayOnly = false;
            this.txtEditLocation.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditLocation.Location = new System.Drawing.Point(3, 27);
            this.txtEditLocation.MultiLine = false;
            this.txtEditLocation.Name = StringTable.GetResourceString(320060);
            this.txtEditLocation.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditLocation.ReadOnly = false;
            this.txtEditLocation.Size = new System.Drawing.Size(567, 24);
            this.txtEditLocation.TabIndex = 1;
            this.txtEditLocation.Touched = false;
            this.txtEditLocation.Value = null;
            // 
            // txtEditHazardDescription
            // 
            this.txtEditHazardDescription.Caption = StringTable.GetResourceString(93651);
            this.txtEditHazardDescription.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditHazardDescription.CaptionClickEnabled = false;
            this.txtEditHazardDescription.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditHazardDescription.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditHazardDescription.CaptionVisible = true;
            this.txtEditHazardDescription.CaptionWidth = 175;
            this.txtEditHazardDescription.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditHazardDescription.DisplayOnly = false;
            this.txtEditHazardDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditHazardDescription.Location = new System.Drawing.Point(3, 3);
            this.txtEditHazardDescription.MultiLine = false;
            this.txtEditHazardDescription.Name = StringTable.GetResourceString(320043);
            this.txtEditHazardDescription.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditHazardDescription.ReadOnly = false;
            this.txtEditHazardDescription.Size = new System.Drawing.Size(567, 24);
            this.txtEditHazardDescription.TabIndex = 0;
            this.txtEditHazardDescription.Touched = false;
            this.txtEditHazardDescription.Value = null;
            // 
            // tabPageRAs
            // 
            this.tabPageRAs.Controls.Add(this.boolEditSetRisk);
            this.tabPageRAs.Controls.Add(this.riskAssessmentsControl);
            this.tabPageRAs.Location = new System.Drawing.Point(4, 22);
            this.tabPageRAs.Name = StringTable.GetResourceString(342162);
            this.tabPageRAs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRAs.Size = new System.Drawing.Size(192, 74);
            this.tabPageRAs.TabIndex = 4;
            this.tabPageRAs.Text = StringTable.GetResourceString(342207);
            this.tabPageRAs.UseVisualStyleBackColor = true;
            // 
            // boolEditSetRisk
            // 
            this.boolEditSetRisk.Caption = StringTable.GetResourceString(342242);
            this.boolEditSetRisk.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.boolEditSetRisk.CaptionClickEnabled = false;
            this.boolEditSetRisk.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.boolEditSetRisk.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.boolEditSetRisk.CaptionVisible = false;
            this.boolEditSetRisk.CaptionWidth = 8;
            this.boolEditSetRisk.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.boolEditSetRisk.DisplayOnly = false;
            this.boolEditSetRisk.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.boolEditSetRisk.Location = new System.Drawing.Point(3, 50);
            this.boolEditSetRisk.Name = StringTable.GetResourceString(342319);
            this.boolEditSetRisk.Padding = new System.Windows.Forms.Padding(2);
            this.boolEditSetRisk.ReadOnly = false;
            this.boolEditSetRisk.Size = new System.Drawing.Size(186, 21);
            this.boolEditSetRisk.TabIndex = 1;
            this.boolEditSetRisk.Touched = false;
            this.boolEditSetRisk.Value = null;
            // 
            // riskAssessmentsControl
            // 
            this.riskAssessmentsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.riskAssessmentsControl.Location = new System.Drawing.Point(3, 3);
            this.riskAssessmentsControl.Name = StringTable.GetResourceString(331186);
            this.riskAssessmentsControl.ResidualRiskAssessment1 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment2 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment3 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment4 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment5 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment6 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment7 = "";
            this.riskAssessmentsControl.ResidualRiskAssessment8 = "";
            this.riskAssessmentsControl.RiskAssessment1 = "";
            this.riskAssessmentsControl.RiskAssessment2 = "";
            this.riskAssessmentsControl.RiskAssessment3 = "";
            this.riskAssessmentsControl.RiskAssessment4 = "";
            this.riskAssessmentsControl.RiskAssessment5 = "";
            this.riskAssessmentsControl.RiskAssessment6 = "";
            this.riskAssessmentsControl.RiskAssessment7 = "";
            this.riskAssessmentsControl.RiskAssessment8 = "";
            this.riskAssessmentsControl.Size = new System.Drawing.Size(186, 68);
            this.riskAssessmentsControl.TabIndex = 0;
            this.riskAssessmentsControl.Tag = StringTable.GetResourceString(331231);
            // 
            // tabPageReferences
            // 
            this.tabPageReferences.Controls.Add(this.txtEditReferences);
            this.tabPageReferences.Location = new System.Drawing.Point(4, 22);
            this.tabPageReferences.Name = StringTable.GetResourceString(342360);
            this.tabPageReferences.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageReferences.Size = new System.Drawing.Size(192, 74);
            this.tabPageReferences.TabIndex = 7;
            this.tabPageReferences.Text = StringTable.GetResourceString(342407);
            this.tabPageReferences.UseVisualStyleBackColor = true;
            // 
            // txtEditReferences
            // 
            this.txtEditReferences.Caption = StringTable.GetResourceString(342407);
            this.txtEditReferences.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditReferences.CaptionClickEnabled = false;
            this.txtEditReferences.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditReferences.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditReferences.CaptionVisible = true;
            this.txtEditReferences.CaptionWidth = 150;
            this.txtEditReferences.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditReferences.DisplayOnly = false;
            this.txtEditReferences.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEditReferences.Location = new System.Drawing.Point(3, 3);
            this.txtEditReferences.MultiLine = true;
            this.txtEditReferences.Name = StringTable.GetResourceString(342442);
            this.txtEditReferences.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditReferences.ReadOnly = false;
            this.txtEditReferences.Size = new System.Drawing.Size(186, 68);
            this.txtEditReferences.TabIndex = 7;
            this.txtEditReferences.Touched = false;
            this.txtEditReferences.Value = null;
            // 
            // tabPageSignOff
            // 
            this.tabPageSignOff.Controls.Add(this.panelCheckInOutButtons);
            this.tabPageSignOff.Controls.Add(this.panelServerCheckInAndOut);
            this.tabPageSignOff.Controls.Add(this.panelSignOffStatus);
            this.tabPageSignOff.Location = new System.Drawing.Point(4, 22);
            this.tabPageSignOff.Name = StringTable.GetResourceString(328900);
            this.tabPageSignOff.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSignOff.Size = new System.Drawing.Size(192, 74);
            this.tabPageSignOff.TabIndex = 2;
            this.tabPageSignOff.Text = StringTable.GetResourceString(328929);
            this.tabPageSignOff.UseVisualStyleBackColor = true;
            // 
            // panelServerCheckInAndOut
            // 
            this.panelServerCheckInAndOut.Controls.Add(this.txtEditSignOffComments);
            this.panelServerCheckInAndOut.Controls.Add(this.dateEditSignOffDate);
            this.panelServerCheckInAndOut.Controls.Add(this.dropDownTreeEditSignedOffBy);
            this.panelServerCheckInAndOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServerCheckInAndOut.Location = new System.Drawing.Point(3, 54);
            this.panelServerCheckInAndOut.Margin = new System.Windows.Forms.Padding(0);
            this.panelServerCheckInAndOut.Name = StringTable.GetResourceString(342483);
            this.panelServerCheckInAndOut.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panelServerCheckInAndOut.Size = new System.Drawing.Size(186, 17);
            this.panelServerCheckInAndOut.TabIndex = 1;
            // 
            // panelCheckInOutButtons
            // 
            this.panelCheckInOutButtons.Controls.Add(this.pictureBoxServerFetching);
            this.panelCheckInOutButtons.Controls.Add(this.linkLabelBowtieServer);
            this.panelCheckInOutButtons.Location = new System.Drawing.Point(30, 78);
            this.panelCheckInOutButtons.Name = StringTable.GetResourceString(342514);
            this.panelCheckInOutButtons.Size = new System.Drawing.Size(584, 67);
            this.panelCheckInOutButtons.TabIndex = 3;
            // 
            // pictureBoxServerFetching
            // 
            this.pictureBoxServerFetching.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetResourceString(58421))));
            this.pictureBoxServerFetching.Location = new System.Drawing.Point(205, 5);
            this.pictureBoxServerFetching.Name = StringTable.GetResourceString(6456);
            this.pictureBoxServerFetching.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxServerFetching.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxServerFetching.TabIndex = 1;
            this.pictureBoxServerFetching.TabStop = false;
            this.pictureBoxServerFetching.Tag = StringTable.GetResourceString(38602);
            // 
            // linkLabelBowtieServer
            // 
            this.linkLabelBowtieServer.AutoSize = true;
            this.linkLabelBowtieServer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelBowtieServer.Location = new System.Drawing.Point(243, 18);
            this.linkLabelBowtieServer.Name = StringTable.GetResourceString(342547);
            this.linkLabelBowtieServer.Size = new System.Drawing.Size(163, 13);
            this.linkLabelBowtieServer.TabIndex = 0;
            this.linkLabelBowtieServer.TabStop = true;
            this.linkLabelBowtieServer.Text = StringTable.GetResourceString(342592);
            this.linkLabelBowtieServer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FollowLinkClicked);
            // 
            // txtEditSignOffComments
            // 
            this.txtEditSignOffComments.Caption = StringTable.GetResourceString(236619);
            this.txtEditSignOffComments.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditSignOffComments.CaptionClickEnabled = false;
            this.txtEditSignOffComments.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditSignOffComments.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditSignOffComments.CaptionVisible = true;
            this.txtEditSignOffComments.CaptionWidth = 175;
            this.txtEditSignOffComments.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditSignOffComments.DisplayOnly = false;
            this.txtEditSignOffComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEditSignOffComments.Location = new System.Drawing.Point(3, 49);
            this.txtEditSignOffComments.MultiLine = true;
            this.txtEditSignOffComments.Name = StringTable.GetResourceString(342669);
            this.txtEditSignOffComments.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditSignOffComments.ReadOnly = false;
            this.txtEditSignOffComments.Size = new System.Drawing.Size(180, 0);
            this.txtEditSignOffComments.TabIndex = 2;
            this.txtEditSignOffComments.Touched = false;
            this.txtEditSignOffComments.Value = null;
            // 
            // dateEditSignOffDate
            // 
            this.dateEditSignOffDate.Caption = StringTable.GetResourceString(328946);
            this.dateEditSignOffDate.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dateEditSignOffDate.CaptionClickEnabled = false;
            this.dateEditSignOffDate.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dateEditSignOffDate.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateEditSignOffDate.CaptionVisible = true;
            this.dateEditSignOffDate.CaptionWidth = 175;
            this.dateEditSignOffDate.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dateEditSignOffDate.DisplayOnly = false;
            this.dateEditSignOffDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateEditSignOffDate.DptMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.dateEditSignOffDate.DptMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dateEditSignOffDate.DtpCustomFormat = null;
            this.dateEditSignOffDate.DtpFormat = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateEditSignOffDate.DtpMaxWidth = 192;
            this.dateEditSignOffDate.Location = new System.Drawing.Point(3, 25);
            this.dateEditSignOffDate.MinimumSize = new System.Drawing.Size(0, 24);
            this.dateEditSignOffDate.Name = StringTable.GetResourceString(342706);
            this.dateEditSignOffDate.Padding = new System.Windows.Forms.Padding(2);
            this.dateEditSignOffDate.ReadOnly = false;
            this.dateEditSignOffDate.Size = new System.Drawing.Size(180, 24);
            this.dateEditSignOffDate.TabIndex = 1;
            this.dateEditSignOffDate.Touched = false;
            this.dateEditSignOffDate.Value = null;
            // 
            // dropDownTreeEditSignedOffBy
            // 
            this.dropDownTreeEditSignedOffBy.Button1Enabled = true;
            this.dropDownTreeEditSignedOffBy.Button1Image = null;
            this.dropDownTreeEditSignedOffBy.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownTreeEditSignedOffBy.Button1ImageTag = "";
            this.dropDownTreeEditSignedOffBy.Button1ToolTip = "";
            this.dropDownTreeEditSignedOffBy.Button1Visible = false;
            this.dropDownTreeEditSignedOffBy.Button2Enabled = true;
            this.dropDownTreeEditSignedOffBy.Button2Image = null;
            this.dropDownTreeEditSignedOffBy.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownTreeEditSignedOffBy.Button2ImageTag = "";
            this.dropDownTreeEditSignedOffBy.Button2ToolTip = "";
            this.dropDownTreeEditSignedOffBy.Button2Visible = false;
            this.dropDownTreeEditSignedOffBy.Caption = StringTable.GetResourceString(342735);
            this.dropDownTreeEditSignedOffBy.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownTreeEditSignedOffBy.CaptionClickEnabled = false;
            this.dropDownTreeEditSignedOffBy.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownTreeEditSignedOffBy.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownTreeEditSignedOffBy.CaptionVisible = true;
            this.dropDownTreeEditSignedOffBy.CaptionWidth = 175;
            this.dropDownTreeEditSignedOffBy.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownTreeEditSignedOffBy.DisplayOnly = false;
            this.dropDownTreeEditSignedOffBy.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownTreeEditSignedOffBy.DropDownWidth = 150;
            this.dropDownTreeEditSignedOffBy.Location = new System.Drawing.Point(3, 0);
            this.dropDownTreeEditSignedOffBy.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownTreeEditSignedOffBy.Name = StringTable.GetResourceString(342762);
            this.dropDownTreeEditSignedOffBy.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownTreeEditSignedOffBy.ReadOnly = false;
            this.dropDownTreeEditSignedOffBy.Size = new System.Drawing.Size(180, 25);
            this.dropDownTreeEditSignedOffBy.TabIndex = 0;
            this.dropDownTreeEditSignedOffBy.Touched = false;
            this.dropDownTreeEditSignedOffBy.Value = null;
            // 
            // panelSignOffStatus
            // 
            this.panelSignOffStatus.Controls.Add(this.dropDownEditSignOffStatus);
            this.panelSignOffStatus.Controls.Add(this.boolEditIsGlobal);
            this.panelSignOffStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSignOffStatus.Location = new System.Drawing.Point(3, 3);
            this.panelSignOffStatus.Name = StringTable.GetResourceString(156578);
            this.panelSignOffStatus.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.panelSignOffStatus.Size = new System.Drawing.Size(186, 51);
            this.panelSignOffStatus.TabIndex = 0;
            // 
            // dropDownEditSignOffStatus
            // 
            this.dropDownEditSignOffStatus.Button1Enabled = true;
            this.dropDownEditSignOffStatus.Button1Image = null;
            this.dropDownEditSignOffStatus.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditSignOffStatus.Button1ImageTag = "";
            this.dropDownEditSignOffStatus.Button1ToolTip = "";
            this.dropDownEditSignOffStatus.Button1Visible = false;
            this.dropDownEditSignOffStatus.Button2Enabled = true;
            this.dropDownEditSignOffStatus.Button2Image = null;
            this.dropDownEditSignOffStatus.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditSignOffStatus.Button2ImageTag = "";
            this.dropDownEditSignOffStatus.Button2ToolTip = "";
            this.dropDownEditSignOffStatus.Button2Visible = false;
            this.dropDownEditSignOffStatus.Caption = StringTable.GetResourceString(341578);
            this.dropDownEditSignOffStatus.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownEditSignOffStatus.CaptionClickEnabled = false;
            this.dropDownEditSignOffStatus.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownEditSignOffStatus.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownEditSignOffStatus.CaptionVisible = true;
            this.dropDownEditSignOffStatus.CaptionWidth = 175;
            this.dropDownEditSignOffStatus.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownEditSignOffStatus.DisplayOnly = false;
            this.dropDownEditSignOffStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownEditSignOffStatus.DrawItemHandler = null;
            this.dropDownEditSignOffStatus.DropDownWidth = 380;
            this.dropDownEditSignOffStatus.Location = new System.Drawing.Point(3, 25);
            this.dropDownEditSignOffStatus.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownEditSignOffStatus.Name = StringTable.GetResourceString(342807);
            this.dropDownEditSignOffStatus.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownEditSignOffStatus.ReadOnly = false;
            this.dropDownEditSignOffStatus.Size = new System.Drawing.Size(180, 25);
            this.dropDownEditSignOffStatus.TabIndex = 1;
            this.dropDownEditSignOffStatus.Touched = false;
            this.dropDownEditSignOffStatus.Value = null;
            // 
            // boolEditIsGlobal
            // 
            this.boolEditIsGlobal.Caption = StringTable.GetResourceString(329033);
            this.boolEditIsGlobal.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.boolEditIsGlobal.CaptionClickEnabled = false;
            this.boolEditIsGlobal.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.boolEditIsGlobal.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.boolEditIsGlobal.CaptionVisible = false;
            this.boolEditIsGlobal.CaptionWidth = 175;
            this.boolEditIsGlobal.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.boolEditIsGlobal.DisplayOnly = false;
            this.boolEditIsGlobal.Dock = System.Windows.Forms.DockStyle.Top;
            this.boolEditIsGlobal.Location = new System.Drawing.Point(3, 3);
            this.boolEditIsGlobal.Name = StringTable.GetResourceString(342834);
            this.boolEditIsGlobal.Padding = new System.Windows.Forms.Padding(2);
            this.boolEditIsGlobal.ReadOnly = false;
            this.boolEditIsGlobal.Size = new System.Drawing.Size(180, 22);
            this.boolEditIsGlobal.TabIndex = 0;
            this.boolEditIsGlobal.Touched = false;
            this.boolEditIsGlobal.Value = null;
            // 
            // tabPageHeadersFooters
            // 
            this.tabPageHeadersFooters.Controls.Add(this.txtEditLibraryReference);
            this.tabPageHeadersFooters.Controls.Add(this.txtEditDocumentNumber);
            this.tabPageHeadersFooters.Controls.Add(this.dropDownDocumentStatus);
            this.tabPageHeadersFooters.Location = new System.Drawing.Point(4, 22);
            this.tabPageHeadersFooters.Name = StringTable.GetResourceString(342865);
            this.tabPageHeadersFooters.Padding = new System.Windows.Forms.Padding(15);
            this.tabPageHeadersFooters.Size = new System.Drawing.Size(192, 74);
            this.tabPageHeadersFooters.TabIndex = 3;
            this.tabPageHeadersFooters.Text = StringTable.GetResourceString(342908);
            this.tabPageHeadersFooters.UseVisualStyleBackColor = true;
            // 
            // txtEditLibraryReference
            // 
            this.txtEditLibraryReference.Caption = StringTable.GetResourceString(342947);
            this.txtEditLibraryReference.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditLibraryReference.CaptionClickEnabled = false;
            this.txtEditLibraryReference.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditLibraryReference.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditLibraryReference.CaptionVisible = true;
            this.txtEditLibraryReference.CaptionWidth = 175;
            this.txtEditLibraryReference.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditLibraryReference.DisplayOnly = false;
            this.txtEditLibraryReference.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditLibraryReference.Location = new System.Drawing.Point(15, 64);
            this.txtEditLibraryReference.MultiLine = false;
            this.txtEditLibraryReference.Name = StringTable.GetResourceString(342970);
            this.txtEditLibraryReference.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditLibraryReference.ReadOnly = false;
            this.txtEditLibraryReference.Size = new System.Drawing.Size(162, 24);
            this.txtEditLibraryReference.TabIndex = 2;
            this.txtEditLibraryReference.Touched = false;
            this.txtEditLibraryReference.Value = null;
            // 
            // txtEditDocumentNumber
            // 
            this.txtEditDocumentNumber.Caption = StringTable.GetResourceString(342999);
            this.txtEditDocumentNumber.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditDocumentNumber.CaptionClickEnabled = false;
            this.txtEditDocumentNumber.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditDocumentNumber.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditDocumentNumber.CaptionVisible = true;
            this.txtEditDocumentNumber.CaptionWidth = 175;
            this.txtEditDocumentNumber.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditDocumentNumber.DisplayOnly = false;
            this.txtEditDocumentNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditDocumentNumber.Location = new System.Drawing.Point(15, 40);
            this.txtEditDocumentNumber.MultiLine = false;
            this.txtEditDocumentNumber.Name = StringTable.GetResourceString(343022);
            this.txtEditDocumentNumber.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditDocumentNumber.ReadOnly = false;
            this.txtEditDocumentNumber.Size = new System.Drawing.Size(162, 24);
            this.txtEditDocumentNumber.TabIndex = 1;
            this.txtEditDocumentNumber.Touched = false;
            this.txtEditDocumentNumber.Value = null;
            // 
            // dropDownDocumentStatus
            // 
            this.dropDownDocumentStatus.Button1Enabled = true;
            this.dropDownDocumentStatus.Button1Image = null;
            this.dropDownDocumentStatus.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownDocumentStatus.Button1ImageTag = "";
            this.dropDownDocumentStatus.Button1ToolTip = "";
            this.dropDownDocumentStatus.Button1Visible = false;
            this.dropDownDocumentStatus.Button2Enabled = true;
            this.dropDownDocumentStatus.Button2Image = null;
            this.dropDownDocumentStatus.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownDocumentStatus.Button2ImageTag = "";
            this.dropDownDocumentStatus.Button2ToolTip = "";
            this.dropDownDocumentStatus.Button2Visible = false;
            this.dropDownDocumentStatus.Caption = StringTable.GetResourceString(343051);
            this.dropDownDocumentStatus.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownDocumentStatus.CaptionClickEnabled = false;
            this.dropDownDocumentStatus.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownDocumentStatus.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownDocumentStatus.CaptionVisible = true;
            this.dropDownDocumentStatus.CaptionWidth = 175;
            this.dropDownDocumentStatus.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownDocumentStatus.DisplayOnly = false;
            this.dropDownDocumentStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownDocumentStatus.DrawItemHandler = null;
            this.dropDownDocumentStatus.DropDownWidth = 386;
            this.dropDownDocumentStatus.Location = new System.Drawing.Point(15, 15);
            this.dropDownDocumentStatus.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownDocumentStatus.Name = StringTable.GetResourceString(343070);
            this.dropDownDocumentStatus.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownDocumentStatus.ReadOnly = false;
            this.dropDownDocumentStatus.Size = new System.Drawing.Size(162, 25);
            this.dropDownDocumentStatus.TabIndex = 0;
            this.dropDownDocumentStatus.Touched = false;
            this.dropDownDocumentStatus.Value = null;
            // 
            // tabPageRevisionInfo
            // 
            this.tabPageRevisionInfo.Controls.Add(this.txtEditRevisionDescription);
            this.tabPageRevisionInfo.Controls.Add(this.txtEditLastReviewedBy);
            this.tabPageRevisionInfo.Controls.Add(this.dateEditLastReviewDate);
            this.tabPageRevisionInfo.Controls.Add(this.txtEditRevisionAuthoriser);
            this.tabPageRevisionInfo.Controls.Add(this.txtEditRevisionDate);
            this.tabPageRevisionInfo.Controls.Add(this.dropDownEditRevisionNumber);
            this.tabPageRevisionInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageRevisionInfo.Name = StringTable.GetResourceString(343095);
            this.tabPageRevisionInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRevisionInfo.Size = new System.Drawing.Size(192, 74);
            this.tabPageRevisionInfo.TabIndex = 5;
            this.tabPageRevisionInfo.Text = StringTable.GetResourceString(343134);
            this.tabPageRevisionInfo.UseVisualStyleBackColor = true;
            // 
            // txtEditRevisionDescription
            // 
            this.txtEditRevisionDescription.Caption = StringTable.GetResourceString(343161);
            this.txtEditRevisionDescription.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditRevisionDescription.CaptionClickEnabled = false;
            this.txtEditRevisionDescription.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditRevisionDescription.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditRevisionDescription.CaptionVisible = true;
            this.txtEditRevisionDescription.CaptionWidth = 175;
            this.txtEditRevisionDescription.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditRevisionDescription.DisplayOnly = false;
            this.txtEditRevisionDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEditRevisionDescription.Location = new System.Drawing.Point(3, 124);
            this.txtEditRevisionDescription.MultiLine = true;
            this.txtEditRevisionDescription.Name = StringTable.GetResourceString(343172);
            this.txtEditRevisionDescription.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditRevisionDescription.ReadOnly = false;
            this.txtEditRevisionDescription.Size = new System.Drawing.Size(186, 0);
            this.txtEditRevisionDescription.TabIndex = 5;
            this.txtEditRevisionDescription.Touched = false;
            this.txtEditRevisionDescription.Value = null;
            // 
            // txtEditLastReviewedBy
            // 
            this.txtEditLastReviewedBy.Caption = StringTable.GetResourceString(343205);
            this.txtEditLastReviewedBy.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditLastReviewedBy.CaptionClickEnabled = false;
            this.txtEditLastReviewedBy.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditLastReviewedBy.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditLastReviewedBy.CaptionVisible = true;
            this.txtEditLastReviewedBy.CaptionWidth = 175;
            this.txtEditLastReviewedBy.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditLastReviewedBy.DisplayOnly = false;
            this.txtEditLastReviewedBy.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditLastReviewedBy.Location = new System.Drawing.Point(3, 100);
            this.txtEditLastReviewedBy.MultiLine = false;
            this.txtEditLastReviewedBy.Name = StringTable.GetResourceString(343228);
            this.txtEditLastReviewedBy.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditLastReviewedBy.ReadOnly = false;
            this.txtEditLastReviewedBy.Size = new System.Drawing.Size(186, 24);
            this.txtEditLastReviewedBy.TabIndex = 4;
            this.txtEditLastReviewedBy.Touched = false;
            this.txtEditLastReviewedBy.Value = null;
            // 
            // dateEditLastReviewDate
            // 
            this.dateEditLastReviewDate.Caption = StringTable.GetResourceString(343283);
            this.dateEditLastReviewDate.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dateEditLastReviewDate.CaptionClickEnabled = false;
            this.dateEditLastReviewDate.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dateEditLastReviewDate.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateEditLastReviewDate.CaptionVisible = true;
            this.dateEditLastReviewDate.CaptionWidth = 175;
            this.dateEditLastReviewDate.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dateEditLastReviewDate.DisplayOnly = false;
            this.dateEditLastReviewDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateEditLastReviewDate.DptMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.dateEditLastReviewDate.DptMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dateEditLastReviewDate.DtpCustomFormat = null;
            this.dateEditLastReviewDate.DtpFormat = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateEditLastReviewDate.DtpMaxWidth = 192;
            this.dateEditLastReviewDate.Location = new System.Drawing.Point(3, 76);
            this.dateEditLastReviewDate.MinimumSize = new System.Drawing.Size(0, 24);
            this.dateEditLastReviewDate.Name = StringTable.GetResourceString(343310);
            this.dateEditLastReviewDate.Padding = new System.Windows.Forms.Padding(2);
            this.dateEditLastReviewDate.ReadOnly = false;
            this.dateEditLastReviewDate.Size = new System.Drawing.Size(186, 24);
            this.dateEditLastReviewDate.TabIndex = 3;
            this.dateEditLastReviewDate.Touched = false;
            this.dateEditLastReviewDate.Value = null;
            // 
            // txtEditRevisionAuthoriser
            // 
            this.txtEditRevisionAuthoriser.Caption = StringTable.GetResourceString(343339);
            this.txtEditRevisionAuthoriser.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditRevisionAuthoriser.CaptionClickEnabled = false;
            this.txtEditRevisionAuthoriser.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditRevisionAuthoriser.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditRevisionAuthoriser.CaptionVisible = true;
            this.txtEditRevisionAuthoriser.CaptionWidth = 175;
            this.txtEditRevisionAuthoriser.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditRevisionAuthoriser.DisplayOnly = false;
            this.txtEditRevisionAuthoriser.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditRevisionAuthoriser.Location = new System.Drawing.Point(3, 52);
            this.txtEditRevisionAuthoriser.MultiLine = false;
            this.txtEditRevisionAuthoriser.Name = StringTable.GetResourceString(343360);
            this.txtEditRevisionAuthoriser.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditRevisionAuthoriser.ReadOnly = false;
            this.txtEditRevisionAuthoriser.Size = new System.Drawing.Size(186, 24);
            this.txtEditRevisionAuthoriser.TabIndex = 2;
            this.txtEditRevisionAuthoriser.Touched = false;
            this.txtEditRevisionAuthoriser.Value = null;
            // 
            // txtEditRevisionDate
            // 
            this.txtEditRevisionDate.Caption = StringTable.GetResourceString(343395);
            this.txtEditRevisionDate.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditRevisionDate.CaptionClickEnabled = false;
            this.txtEditRevisionDate.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditRevisionDate.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditRevisionDate.CaptionVisible = true;
            this.txtEditRevisionDate.CaptionWidth = 175;
            this.txtEditRevisionDate.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditRevisionDate.DisplayOnly = false;
            this.txtEditRevisionDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditRevisionDate.Location = new System.Drawing.Point(3, 28);
            this.txtEditRevisionDate.MultiLine = false;
            this.txtEditRevisionDate.Name = StringTable.GetResourceString(343408);
            this.txtEditRevisionDate.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditRevisionDate.ReadOnly = false;
            this.txtEditRevisionDate.Size = new System.Drawing.Size(186, 24);
            this.txtEditRevisionDate.TabIndex = 1;
            this.txtEditRevisionDate.Touched = false;
            this.txtEditRevisionDate.Value = null;
            // 
            // dropDownEditRevisionNumber
            // 
            this.dropDownEditRevisionNumber.Button1Enabled = true;
            this.dropDownEditRevisionNumber.Button1Image = null;
            this.dropDownEditRevisionNumber.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditRevisionNumber.Button1ImageTag = "";
            this.dropDownEditRevisionNumber.Button1ToolTip = "";
            this.dropDownEditRevisionNumber.Button1Visible = false;
            this.dropDownEditRevisionNumber.Button2Enabled = true;
            this.dropDownEditRevisionNumber.Button2Image = null;
            this.dropDownEditRevisionNumber.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownEditRevisionNumber.Button2ImageTag = "";
            this.dropDownEditRevisionNumber.Button2ToolTip = "";
            this.dropDownEditRevisionNumber.Button2Visible = false;
            this.dropDownEditRevisionNumber.Caption = StringTable.GetResourceString(343051);
            this.dropDownEditRevisionNumber.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownEditRevisionNumber.CaptionClickEnabled = false;
            this.dropDownEditRevisionNumber.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownEditRevisionNumber.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownEditRevisionNumber.CaptionVisible = true;
            this.dropDownEditRevisionNumber.CaptionWidth = 175;
            this.dropDownEditRevisionNumber.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownEditRevisionNumber.DisplayOnly = false;
            this.dropDownEditRevisionNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownEditRevisionNumber.DrawItemHandler = null;
            this.dropDownEditRevisionNumber.DropDownWidth = 386;
            this.dropDownEditRevisionNumber.Location = new System.Drawing.Point(3, 3);
            this.dropDownEditRevisionNumber.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownEditRevisionNumber.Name = StringTable.GetResourceString(343443);
            this.dropDownEditRevisionNumber.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownEditRevisionNumber.ReadOnly = false;
            this.dropDownEditRevisionNumber.Size = new System.Drawing.Size(186, 25);
            this.dropDownEditRevisionNumber.TabIndex = 0;
            this.dropDownEditRevisionNumber.Touched = false;
            this.dropDownEditRevisionNumber.Value = null;
            // 
            // tabPageOther
            // 
            this.tabPageOther.Controls.Add(this.dropDownCatalogueHazard);
            this.tabPageOther.Controls.Add(this.listEditIntendedPurposes);
            this.tabPageOther.Location = new System.Drawing.Point(4, 22);
            this.tabPageOther.Name = StringTable.GetResourceString(343482);
            this.tabPageOther.Padding = new System.Windows.Forms.Padding(15);
            this.tabPageOther.Size = new System.Drawing.Size(192, 74);
            this.tabPageOther.TabIndex = 6;
            this.tabPageOther.Text = StringTable.GetResourceString(343499);
            this.tabPageOther.UseVisualStyleBackColor = true;
            // 
            // dropDownCatalogueHazard
            // 
            this.dropDownCatalogueHazard.Button1Enabled = true;
            this.dropDownCatalogueHazard.Button1Image = null;
            this.dropDownCatalogueHazard.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownCatalogueHazard.Button1ImageTag = "";
            this.dropDownCatalogueHazard.Button1ToolTip = "";
            this.dropDownCatalogueHazard.Button1Visible = false;
            this.dropDownCatalogueHazard.Button2Enabled = true;
            this.dropDownCatalogueHazard.Button2Image = null;
            this.dropDownCatalogueHazard.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dropDownCatalogueHazard.Button2ImageTag = "";
            this.dropDownCatalogueHazard.Button2ToolTip = "";
            this.dropDownCatalogueHazard.Button2Visible = false;
            this.dropDownCatalogueHazard.Caption = StringTable.GetResourceString(343510);
            this.dropDownCatalogueHazard.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dropDownCatalogueHazard.CaptionClickEnabled = false;
            this.dropDownCatalogueHazard.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dropDownCatalogueHazard.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropDownCatalogueHazard.CaptionVisible = true;
            this.dropDownCatalogueHazard.CaptionWidth = 175;
            this.dropDownCatalogueHazard.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dropDownCatalogueHazard.DisplayOnly = false;
            this.dropDownCatalogueHazard.Dock = System.Windows.Forms.DockStyle.Top;
            this.dropDownCatalogueHazard.DrawItemHandler = null;
            this.dropDownCatalogueHazard.DropDownWidth = 386;
            this.dropDownCatalogueHazard.Location = new System.Drawing.Point(15, 107);
            this.dropDownCatalogueHazard.MinimumSize = new System.Drawing.Size(0, 25);
            this.dropDownCatalogueHazard.Name = StringTable.GetResourceString(343537);
            this.dropDownCatalogueHazard.Padding = new System.Windows.Forms.Padding(2);
            this.dropDownCatalogueHazard.ReadOnly = false;
            this.dropDownCatalogueHazard.Size = new System.Drawing.Size(162, 25);
            this.dropDownCatalogueHazard.TabIndex = 26;
            this.dropDownCatalogueHazard.Touched = false;
            this.dropDownCatalogueHazard.Value = null;
            // 
            // listEditIntendedPurposes
            // 
            this.listEditIntendedPurposes.Caption = StringTable.GetResourceString(333038);
            this.listEditIntendedPurposes.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.listEditIntendedPurposes.CaptionClickEnabled = false;
            this.listEditIntendedPurposes.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.listEditIntendedPurposes.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listEditIntendedPurposes.CaptionVisible = false;
            this.listEditIntendedPurposes.CaptionWidth = 0;
            this.listEditIntendedPurposes.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.listEditIntendedPurposes.DisplayOnly = false;
            this.listEditIntendedPurposes.Dock = System.Windows.Forms.DockStyle.Top;
            this.listEditIntendedPurposes.Location = new System.Drawing.Point(15, 15);
            this.listEditIntendedPurposes.MinimumSize = new System.Drawing.Size(0, 92);
            this.listEditIntendedPurposes.Name = StringTable.GetResourceString(343556);
            this.listEditIntendedPurposes.Padding = new System.Windows.Forms.Padding(2, 2, 2, 15);
            this.listEditIntendedPurposes.ReadOnly = false;
            this.listEditIntendedPurposes.Size = new System.Drawing.Size(162, 92);
            this.listEditIntendedPurposes.TabIndex = 25;
            this.listEditIntendedPurposes.Touched = false;
            this.listEditIntendedPurposes.Value = null;
            // 
            // tabPageSD
            // 
            this.tabPageSD.Controls.Add(this.labelMaxHazEffAndCredCategory);
            this.tabPageSD.Controls.Add(this.txtEditFutureRiskLevel);
            this.tabPageSD.Controls.Add(this.txtEditHazEffAndMaxCredCategory);
            this.tabPageSD.Controls.Add(this.txtEditCurrentRiskLevel);
            this.tabPageSD.Controls.Add(this.txtEditHazEffAndCredCategory);
            this.tabPageSD.Controls.Add(this.doubleEditHazardEffectiveness);
            this.tabPageSD.Controls.Add(this.labelCriteriaHeading);
            this.tabPageSD.Location = new System.Drawing.Point(4, 22);
            this.tabPageSD.Name = StringTable.GetResourceString(320228);
            this.tabPageSD.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageSD.Size = new System.Drawing.Size(192, 74);
            this.tabPageSD.TabIndex = 8;
            this.tabPageSD.Text = StringTable.GetResourceString(320243);
            this.tabPageSD.UseVisualStyleBackColor = true;
            // 
            // labelMaxHazEffAndCredCategory
            // 
            this.labelMaxHazEffAndCredCategory.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelMaxHazEffAndCredCategory.Location = new System.Drawing.Point(10, 169);
            this.labelMaxHazEffAndCredCategory.Name = StringTable.GetResourceString(343587);
            this.labelMaxHazEffAndCredCategory.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.labelMaxHazEffAndCredCategory.Size = new System.Drawing.Size(172, 127);
            this.labelMaxHazEffAndCredCategory.TabIndex = 17;
            this.labelMaxHazEffAndCredCategory.Text = StringTable.GetResourceString(343610);
            // 
            // txtEditFutureRiskLevel
            // 
            this.txtEditFutureRiskLevel.Caption = StringTable.GetResourceString(331287);
            this.txtEditFutureRiskLevel.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditFutureRiskLevel.CaptionClickEnabled = false;
            this.txtEditFutureRiskLevel.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditFutureRiskLevel.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditFutureRiskLevel.CaptionVisible = true;
            this.txtEditFutureRiskLevel.CaptionWidth = 275;
            this.txtEditFutureRiskLevel.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditFutureRiskLevel.DisplayOnly = true;
            this.txtEditFutureRiskLevel.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditFutureRiskLevel.Location = new System.Drawing.Point(10, 145);
            this.txtEditFutureRiskLevel.MultiLine = false;
            this.txtEditFutureRiskLevel.Name = StringTable.GetResourceString(343836);
            this.txtEditFutureRiskLevel.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditFutureRiskLevel.ReadOnly = false;
            this.txtEditFutureRiskLevel.Size = new System.Drawing.Size(172, 24);
            this.txtEditFutureRiskLevel.TabIndex = 30;
            this.txtEditFutureRiskLevel.Touched = false;
            this.txtEditFutureRiskLevel.Value = null;
            // 
            // txtEditHazEffAndMaxCredCategory
            // 
            this.txtEditHazEffAndMaxCredCategory.Caption = StringTable.GetResourceString(343865);
            this.txtEditHazEffAndMaxCredCategory.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditHazEffAndMaxCredCategory.CaptionClickEnabled = false;
            this.txtEditHazEffAndMaxCredCategory.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditHazEffAndMaxCredCategory.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditHazEffAndMaxCredCategory.CaptionVisible = true;
            this.txtEditHazEffAndMaxCredCategory.CaptionWidth = 275;
            this.txtEditHazEffAndMaxCredCategory.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditHazEffAndMaxCredCategory.DisplayOnly = true;
            this.txtEditHazEffAndMaxCredCategory.DisplayTextWhenZero = "";
            this.txtEditHazEffAndMaxCredCategory.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditHazEffAndMaxCredCategory.FormatString = "";
            this.txtEditHazEffAndMaxCredCategory.Location = new System.Drawing.Point(10, 121);
            this.txtEditHazEffAndMaxCredCategory.MaximumValue = 1.7976931348623157E+308D;
            this.txtEditHazEffAndMaxCredCategory.MinimumValue = 0D;
            this.txtEditHazEffAndMaxCredCategory.Name = StringTable.GetResourceString(343930);
            this.txtEditHazEffAndMaxCredCategory.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditHazEffAndMaxCredCategory.ReadOnly = false;
            this.txtEditHazEffAndMaxCredCategory.Size = new System.Drawing.Size(172, 24);
            this.txtEditHazEffAndMaxCredCategory.TabIndex = 29;
            this.txtEditHazEffAndMaxCredCategory.Touched = false;
            this.txtEditHazEffAndMaxCredCategory.Value = null;
            // 
            // txtEditCurrentRiskLevel
            // 
            this.txtEditCurrentRiskLevel.Caption = StringTable.GetResourceString(331485);
            this.txtEditCurrentRiskLevel.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditCurrentRiskLevel.CaptionClickEnabled = false;
            this.txtEditCurrentRiskLevel.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditCurrentRiskLevel.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditCurrentRiskLevel.CaptionVisible = true;
            this.txtEditCurrentRiskLevel.CaptionWidth = 275;
            this.txtEditCurrentRiskLevel.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditCurrentRiskLevel.DisplayOnly = true;
            this.txtEditCurrentRiskLevel.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditCurrentRiskLevel.Location = new System.Drawing.Point(10, 97);
            this.txtEditCurrentRiskLevel.MultiLine = false;
            this.txtEditCurrentRiskLevel.Name = StringTable.GetResourceString(343963);
            this.txtEditCurrentRiskLevel.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditCurrentRiskLevel.ReadOnly = false;
            this.txtEditCurrentRiskLevel.Size = new System.Drawing.Size(172, 24);
            this.txtEditCurrentRiskLevel.TabIndex = 28;
            this.txtEditCurrentRiskLevel.Touched = false;
            this.txtEditCurrentRiskLevel.Value = null;
            // 
            // txtEditHazEffAndCredCategory
            // 
            this.txtEditHazEffAndCredCategory.Caption = StringTable.GetResourceString(343992);
            this.txtEditHazEffAndCredCategory.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtEditHazEffAndCredCategory.CaptionClickEnabled = false;
            this.txtEditHazEffAndCredCategory.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtEditHazEffAndCredCategory.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditHazEffAndCredCategory.CaptionVisible = true;
            this.txtEditHazEffAndCredCategory.CaptionWidth = 275;
            this.txtEditHazEffAndCredCategory.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtEditHazEffAndCredCategory.DisplayOnly = true;
            this.txtEditHazEffAndCredCategory.DisplayTextWhenZero = "";
            this.txtEditHazEffAndCredCategory.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEditHazEffAndCredCategory.FormatString = "";
            this.txtEditHazEffAndCredCategory.Location = new System.Drawing.Point(10, 73);
            this.txtEditHazEffAndCredCategory.MaximumValue = 1.7976931348623157E+308D;
            this.txtEditHazEffAndCredCategory.MinimumValue = 0D;
            this.txtEditHazEffAndCredCategory.Name = StringTable.GetResourceString(344059);
            this.txtEditHazEffAndCredCategory.Padding = new System.Windows.Forms.Padding(2);
            this.txtEditHazEffAndCredCategory.ReadOnly = false;
            this.txtEditHazEffAndCredCategory.Size = new System.Drawing.Size(172, 24);
            this.txtEditHazEffAndCredCategory.TabIndex = 27;
            this.txtEditHazEffAndCredCategory.Touched = false;
            this.txtEditHazEffAndCredCategory.Value = null;
            // 
            // doubleEditHazardEffectiveness
            // 
            this.doubleEditHazardEffectiveness.Caption = StringTable.GetResourceString(344092);
            this.doubleEditHazardEffectiveness.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.doubleEditHazardEffectiveness.CaptionClickEnabled = false;
            this.doubleEditHazardEffectiveness.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.doubleEditHazardEffectiveness.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.doubleEditHazardEffectiveness.CaptionVisible = true;
            this.doubleEditHazardEffectiveness.CaptionWidth = 275;
            this.doubleEditHazardEffectiveness.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.doubleEditHazardEffectiveness.DisplayOnly = false;
            this.doubleEditHazardEffectiveness.DisplayTextWhenZero = "";
            this.doubleEditHazardEffectiveness.Dock = System.Windows.Forms.DockStyle.Top;
            this.doubleEditHazardEffectiveness.FormatString = "";
            this.doubleEditHazardEffectiveness.Location = new System.Drawing.Point(10, 49);
            this.doubleEditHazardEffectiveness.MaximumValue = 1.7976931348623157E+308D;
            this.doubleEditHazardEffectiveness.MinimumValue = 0D;
            this.doubleEditHazardEffectiveness.Name = StringTable.GetResourceString(344165);
            this.doubleEditHazardEffectiveness.Padding = new System.Windows.Forms.Padding(2);
            this.doubleEditHazardEffectiveness.ReadOnly = false;
            this.doubleEditHazardEffectiveness.Size = new System.Drawing.Size(172, 24);
            this.doubleEditHazardEffectiveness.TabIndex = 26;
            this.doubleEditHazardEffectiveness.Touched = false;
            this.doubleEditHazardEffectiveness.Value = null;
            // 
            // labelCriteriaHeading
            // 
            this.labelCriteriaHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCriteriaHeading.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCriteriaHeading.Location = new System.Drawing.Point(10, 10);
            this.labelCriteriaHeading.Name = StringTable.GetResourceString(320579);
            this.labelCriteriaHeading.Padding = new System.Windows.Forms.Padding(5);
            this.labelCriteriaHeading.Size = new System.Drawing.Size(172, 39);
            this.labelCriteriaHeading.TabIndex = 19;
            this.labelCriteriaHeading.Text = StringTable.GetResourceString(320620);
            // 
            // HazardEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 300);
            this.Controls.Add(this.tabControlEditorTabs);
            this.Name = StringTable.GetResourceString(344212);
            this.Size = new System.Drawing.Size(581, 366);
            this.tabControlEditorTabs.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageRAs.ResumeLayout(false);
            this.tabPageReferences.ResumeLayout(false);
            this.tabPageSignOff.ResumeLayout(false);
            this.panelServerCheckInAndOut.ResumeLayout(false);
            this.panelCheckInOutButtons.ResumeLayout(false);
            this.panelCheckInOutButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxServerFetching)).EndInit();
            this.panelSignOffStatus.ResumeLayout(false);
            this.tabPageHeadersFooters.ResumeLayout(false);
            this.tabPageRevisionInfo.ResumeLayout(false);
            this.tabPageOther.ResumeLayout(false);
            this.tabPageSD.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
