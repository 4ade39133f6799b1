/*
 * A WinForms editor panel for a threat entity. It has a general tab with text, drop-down and flag
 * fields, and a criteria tab with numeric fields, some of which are display-only. The constructor
 * builds the controls, gives each edit control a caption in controlTags, removes the criteria tab
 * when that feature is off, and registers the editor. Read-only state is switched through
 * ControlStateHelper using the EditorHelper that the host assigns. LoadEntities refreshes the
 * description and decides whether the view-criteria button is shown, and which group, if any, the
 * criteria dialog receives on click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
    internal sealed class ThreatEditorControl : UserControl,IEntityEditor {
        private EditorHelper entityEditorHelper;
        private System.Windows.Forms.Button viewCriteriaButton;
        private TabControl tabControl;
        private TabPage generalPage;
        private TabPage criteriaPage;
        private System.Windows.Forms.Label criteriaHeaderLabel;
        private System.Windows.Forms.Label descriptionLabel;
        private DoubleEdit derivedValueEdit;
        private DoubleEdit valueEdit;
        private DoubleEdit derivedResultEdit;
        private DoubleEdit thirdValueEdit;
        private DoubleEdit secondValueEdit;
        private DoubleEdit derivedTotalEdit;
        private TxtEdit criteriaNotesEdit;
        private BoolEdit criteriaFlagEdit;
        private DoubleEdit fractionEdit;
        private DropDownEdit groupEdit;
        private DropDownEdit classificationEdit;
        private DropDownEdit categoryEdit;
        private TxtEdit descriptionEdit;
        private TxtEdit codeEdit;
        private DropDownEdit referenceEdit;
        private BoolEdit flagEdit;
        private TxtEdit nameEdit;
        /// <summary>
        /// Backs IsReadOnly. The setter stores it before calling the helper, so the property
        /// already reports the new state while the helper runs.
        /// </summary>
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        /// <summary>
        /// Written only by LoadEntities and read by the click handler, so a click uses whatever the
        /// most recent load found.
        /// </summary>
        private BowTieGroup overrideGroup = null;
        private IContainer components = null;
        public ThreatEditorControl() {
            InitializeComponent();
            InitializeEditor();
            // The same DPI is passed as old and new because nothing has been scaled yet.
            // UpdateDpiImages ignores both arguments and reloads the button image at size 16.
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
            }
        /// <summary>
        /// WinForms calls this when the DPI changes. The base rescale runs first, then the button
        /// image is rebuilt for the new DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }
        private void UpdateDpiImages(int oldDpi, int newDpi) {
            DpiControlExtensions.UpdateOptionalImageFromSvg(viewCriteriaButton, 16);
        }
        private void InitializeEditor() {
            RegisterCaptions();
            // Only the tab page is removed. The criteria controls are still created and still have
            // captions in controlTags.
            if (!FeatureFlags.Options.CriteriaEnabled) tabControl.TabPages.Remove(criteriaPage);
            EditorRegistry.Register(this);
        }
        public bool IsReadOnly {
            get {
                return editingFlag;
            }
            set {
                if (value) {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this,EntityEditorHelper);
                }else {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this,EntityEditorHelper);
                }
            }
        }
        public void Reset() {}
        public TabControl Tabs {
            get {
                return tabControl;
            }
        }
        public EditorHelper EntityEditorHelper {
            get {
                return entityEditorHelper;
            }
            set {
                entityEditorHelper = value;
            }
        }
        /// <summary>
        /// The label is cleared first, so it stays empty when there is no helper or no case file.
        /// Otherwise it shows the case file's description for the Threat type, passed through
        /// ToTerm.
        /// </summary>
        public void RefreshDescription() {
            viewCriteriaButton.Text = UiText.ThreatEditor_btnViewCriteriaText;
            descriptionLabel.Text = "";
            BowTieCaseFile caseFile = EntityEditorHelper?.CaseFile;
            if (caseFile !=null) {
                string description = caseFile.GetPropertyDescription(typeof(Tordaza.BowTieXP.Data.Threat),StringTable.GetResourceString(15087));
                descriptionLabel.Text = caseFile.ToTerm(description);
            }
        }
        public ControlCaptionMap BindingManager {
            get {
                return controlTags;
            }
        }
        /// <summary>
        /// Several of these resource keys match the Caption keys set in InitializeComponent, for
        /// example 93651 for nameEdit.
        /// </summary>
        private void RegisterCaptions() {
            controlTags.Add(nameEdit,StringTable.GetResourceString(93651));
            controlTags.Add(codeEdit,StringTable.GetResourceString(5162));
            controlTags.Add(descriptionEdit,StringTable.GetResourceString(14444));
            controlTags.Add(categoryEdit,StringTable.GetResourceString(21996));
            controlTags.Add(classificationEdit,StringTable.GetResourceString(21987));
            controlTags.Add(groupEdit,StringTable.GetResourceString(93778));
            controlTags.Add(flagEdit,StringTable.GetResourceString(185718));
            controlTags.Add(referenceEdit,StringTable.GetResourceString(309009));
            controlTags.Add(valueEdit,StringTable.GetResourceString(14692));
            controlTags.Add(fractionEdit,StringTable.GetResourceString(14776));
            controlTags.Add(derivedTotalEdit,StringTable.GetResourceString(14829));
            controlTags.Add(secondValueEdit,StringTable.GetResourceString(14872));
            controlTags.Add(thirdValueEdit,StringTable.GetResourceString(14956));
            controlTags.Add(derivedResultEdit,StringTable.GetResourceString(15009));
            controlTags.Add(criteriaFlagEdit,StringTable.GetResourceString(14647));
            controlTags.Add(criteriaNotesEdit,StringTable.GetResourceString(15052));
            controlTags.Add(derivedValueEdit,StringTable.GetResourceString(14600));
        }
        /// <summary>
        /// Clears overrideGroup before any other step so a group from an earlier load cannot leak
        /// into this one. entities must not be null because Count is read.
        /// </summary>
        public void LoadEntities(List<Entity> entities,IBowTieList list) {
            overrideGroup = null;
            RefreshDescription();
            // Only a single entity with no parent can hide the button. An empty list or two
            // entities fall to the else branch and show it. For one top-level entity whose list
            // owner has no BowTieGroup ancestor, overrideGroup stays null and the button is
            // hidden.
            if (entities.Count == 1 && entities[0].Parent == null) {
                if (list != null && list.Owner != null) overrideGroup = list.Owner.GetNearestParent<BowTieGroup>(); 
                viewCriteriaButton.Enabled = overrideGroup !=null;
                viewCriteriaButton.Visible = overrideGroup !=null;  
            }else {
                viewCriteriaButton.Enabled = true;
                viewCriteriaButton.Visible = true;
            }
        }
        /// <summary>
        /// The dialog is shown modally and disposed by the using block once it closes. The entities
        /// it receives come from the helper, not from LoadEntities.
        /// </summary>
        private void viewCriteriaButton_Click(object sender,System.EventArgs e) {
            using (AcceptanceCriteriaDialog a =new AcceptanceCriteriaDialog()) {
                // This stays null unless LoadEntities found a group for a single top-level
                // entity.
                a.OverrideGroup = overrideGroup;
                a.Entities = EntityEditorHelper.CurrentSelectedEntities;
                a.ShowDialog(this);
            }
        }
        private void dropDown_DrawItem(object sender,DrawItemEventArgs e) {
            EntryItem.DrawEntityItem(sender, e);
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components !=null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Each page docks its Top controls from the last one added to the first. The last control
        /// added therefore sits highest: nameEdit at y=3 on the general page and
        /// criteriaHeaderLabel at y=10 on the criteria page. Changing the order of the Add calls
        /// reorders the fields on screen.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager(typeof(ThreatEditorControl));
            viewCriteriaButton = new System.Windows.Forms.Button();
            tabControl = new TabControl();
            generalPage = new TabPage();
            flagEdit = new BoolEdit();
            referenceEdit = new DropDownEdit();
            groupEdit = new DropDownEdit();
            classificationEdit = new DropDownEdit();
            categoryEdit = new DropDownEdit();
            descriptionEdit = new TxtEdit();
            codeEdit = new TxtEdit();
            nameEdit = new TxtEdit();
            criteriaPage = new TabPage();
            descriptionLabel = new System.Windows.Forms.Label();
            criteriaFlagEdit = new BoolEdit();
            criteriaNotesEdit = new TxtEdit();
            derivedResultEdit = new DoubleEdit();
            thirdValueEdit = new DoubleEdit();
            secondValueEdit = new DoubleEdit();
            derivedTotalEdit = new DoubleEdit();
            fractionEdit = new DoubleEdit();
            valueEdit = new DoubleEdit();
            derivedValueEdit = new DoubleEdit();
            criteriaHeaderLabel = new System.Windows.Forms.Label();
            tabControl.SuspendLayout();
            generalPage.SuspendLayout();
            criteriaPage.SuspendLayout();
            this.SuspendLayout();
            viewCriteriaButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            viewCriteriaButton.Image = ((System.Drawing.Image)(a.GetObject(StringTable.GetResourceString(330071))));
            viewCriteriaButton.ImageAlign = ContentAlignment.BottomLeft;
            viewCriteriaButton.Location = new Point(301,378);
            viewCriteriaButton.Name = StringTable.GetResourceString(330114);
            viewCriteriaButton.Size = new Size(204,24);
            viewCriteriaButton.TabIndex = 8;
            viewCriteriaButton.Tag = StringTable.GetResourceString(16954);
            viewCriteriaButton.Text = StringTable.GetResourceString(330145);
            viewCriteriaButton.Click += new System.EventHandler(viewCriteriaButton_Click);
            tabControl.Controls.Add((Control) generalPage);
            tabControl.Controls.Add((Control) criteriaPage);
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0,0);
            tabControl.Name = StringTable.GetResourceString(88140);
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(526,438);
            tabControl.TabIndex = 0;
            generalPage.Controls.Add((Control) flagEdit);
            generalPage.Controls.Add((Control) referenceEdit);
            generalPage.Controls.Add((Control) groupEdit);
            generalPage.Controls.Add((Control) classificationEdit);
            generalPage.Controls.Add((Control) categoryEdit);
            generalPage.Controls.Add((Control) descriptionEdit);
            generalPage.Controls.Add((Control) codeEdit);
            generalPage.Controls.Add((Control) nameEdit);
            generalPage.Controls.Add((Control) viewCriteriaButton);
            generalPage.Location = new Point(4,22);
            generalPage.Name = StringTable.GetResourceString(320155);
            generalPage.Padding = new System.Windows.Forms.Padding(3);
            generalPage.Size = new Size(518,412);
            generalPage.TabIndex = 0;
            generalPage.Text = StringTable.GetResourceString(320176);
            generalPage.UseVisualStyleBackColor = true;
            flagEdit.Caption = StringTable.GetResourceString(329433);
            flagEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            flagEdit.CaptionClickEnabled = false;
            flagEdit.CaptionColor = SystemColors.ControlText;
            flagEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            flagEdit.CaptionVisible = false;
            flagEdit.CaptionWidth = 175;
            flagEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            flagEdit.DisplayOnly = false;
            flagEdit.Dock = DockStyle.Top;
            flagEdit.Location = new Point(3,354);
            flagEdit.Name = StringTable.GetResourceString(346044);
            flagEdit.Padding = new System.Windows.Forms.Padding(2);
            flagEdit.ReadOnly = false;
            flagEdit.Size = new Size(512,21);
            flagEdit.TabIndex = 7;
            flagEdit.Touched = false;
            flagEdit.Value = null;
            referenceEdit.Button1Enabled = true;
            referenceEdit.Button1Image = null;
            referenceEdit.Button1ImageAlign = ContentAlignment.MiddleCenter;
            referenceEdit.Button1ImageTag = StringTable.GetResourceString(1702);
            referenceEdit.Button1ToolTip = StringTable.GetResourceString(1702);
            referenceEdit.Button1Visible = false;
            referenceEdit.Button2Enabled = true;
            referenceEdit.Button2Image = null;
            referenceEdit.Button2ImageAlign = ContentAlignment.MiddleCenter;
            referenceEdit.Button2ImageTag = StringTable.GetResourceString(1702);
            referenceEdit.Button2ToolTip = StringTable.GetResourceString(1702);
            referenceEdit.Button2Visible = false;
            referenceEdit.Caption = StringTable.GetResourceString(331084);
            referenceEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            referenceEdit.CaptionClickEnabled = false;
            referenceEdit.CaptionColor = SystemColors.ControlText;
            referenceEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            referenceEdit.CaptionVisible = true;
            referenceEdit.CaptionWidth = 175;
            referenceEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            referenceEdit.DisplayOnly = false;
            referenceEdit.Dock = DockStyle.Top;
            referenceEdit.DrawItemHandler = null;
            referenceEdit.DropDownWidth = 600;
            referenceEdit.Location = new Point(3,329);
            referenceEdit.MinimumSize = new Size(0,25);
            referenceEdit.Name = StringTable.GetResourceString(331111);
            referenceEdit.Padding = new System.Windows.Forms.Padding(2);
            referenceEdit.ReadOnly = false;
            referenceEdit.Size = new Size(512,25);
            referenceEdit.TabIndex = 6;
            referenceEdit.Touched = false;
            referenceEdit.Value = null;
            groupEdit.Button1Enabled = true;
            groupEdit.Button1Image = null;
            groupEdit.Button1ImageAlign = ContentAlignment.MiddleCenter;
            groupEdit.Button1ImageTag = StringTable.GetResourceString(1702);
            groupEdit.Button1ToolTip = StringTable.GetResourceString(1702);
            groupEdit.Button1Visible = false;
            groupEdit.Button2Enabled = true;
            groupEdit.Button2Image = null;
            groupEdit.Button2ImageAlign = ContentAlignment.MiddleCenter;
            groupEdit.Button2ImageTag = StringTable.GetResourceString(1702);
            groupEdit.Button2ToolTip = StringTable.GetResourceString(1702);
            groupEdit.Button2Visible = false;
            groupEdit.Caption = StringTable.GetResourceString(93778);
            groupEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            groupEdit.CaptionClickEnabled = false;
            groupEdit.CaptionColor = SystemColors.ControlText;
            groupEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            groupEdit.CaptionVisible = true;
            groupEdit.CaptionWidth = 175;
            groupEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            groupEdit.DisplayOnly = false;
            groupEdit.Dock = DockStyle.Top;
            groupEdit.DrawItemHandler = null;
            groupEdit.DropDownWidth = 361;
            groupEdit.Location = new Point(3,304);
            groupEdit.MinimumSize = new Size(0,25);
            groupEdit.Name = StringTable.GetResourceString(329180);
            groupEdit.Padding = new System.Windows.Forms.Padding(2);
            groupEdit.ReadOnly = false;
            groupEdit.Size = new Size(512,25);
            groupEdit.TabIndex = 5;
            groupEdit.Touched = false;
            groupEdit.Value = null;
            classificationEdit.Button1Enabled = true;
            classificationEdit.Button1Image = null;
            classificationEdit.Button1ImageAlign = ContentAlignment.MiddleCenter;
            classificationEdit.Button1ImageTag = StringTable.GetResourceString(1702);
            classificationEdit.Button1ToolTip = StringTable.GetResourceString(1702);
            classificationEdit.Button1Visible = false;
            classificationEdit.Button2Enabled = true;
            classificationEdit.Button2Image = null;
            classificationEdit.Button2ImageAlign = ContentAlignment.MiddleCenter;
            classificationEdit.Button2ImageTag = StringTable.GetResourceString(1702);
            classificationEdit.Button2ToolTip = StringTable.GetResourceString(1702);
            classificationEdit.Button2Visible = false;
            classificationEdit.Caption = StringTable.GetResourceString(21987);
            classificationEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            classificationEdit.CaptionClickEnabled = false;
            classificationEdit.CaptionColor = SystemColors.ControlText;
            classificationEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            classificationEdit.CaptionVisible = true;
            classificationEdit.CaptionWidth = 175;
            classificationEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            classificationEdit.DisplayOnly = false;
            classificationEdit.Dock = DockStyle.Top;
            classificationEdit.DrawItemHandler = null;
            classificationEdit.DropDownWidth = 361;
            classificationEdit.Location = new Point(3,279);
            classificationEdit.MinimumSize = new Size(0,25);
            classificationEdit.Name = StringTable.GetResourceString(325522);
            classificationEdit.Padding = new System.Windows.Forms.Padding(2);
            classificationEdit.ReadOnly = false;
            classificationEdit.Size = new Size(512,25);
            classificationEdit.TabIndex = 4;
            classificationEdit.Touched = false;
            classificationEdit.Value = null;
            categoryEdit.Button1Enabled = true;
            categoryEdit.Button1Image = null;
            categoryEdit.Button1ImageAlign = ContentAlignment.MiddleCenter;
            categoryEdit.Button1ImageTag = StringTable.GetResourceString(1702);
            categoryEdit.Button1ToolTip = StringTable.GetResourceString(1702);
            categoryEdit.Button1Visible = false;
            categoryEdit.Button2Enabled = true;
            categoryEdit.Button2Image = null;
            categoryEdit.Button2ImageAlign = ContentAlignment.MiddleCenter;
            categoryEdit.Button2ImageTag = StringTable.GetResourceString(1702);
            categoryEdit.Button2ToolTip = StringTable.GetResourceString(1702);
            categoryEdit.Button2Visible = false;
            categoryEdit.Caption = StringTable.GetResourceString(21996);
            categoryEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            categoryEdit.CaptionClickEnabled = false;
            categoryEdit.CaptionColor = SystemColors.ControlText;
            categoryEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            categoryEdit.CaptionVisible = true;
            categoryEdit.CaptionWidth = 175;
            categoryEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            categoryEdit.DisplayOnly = false;
            categoryEdit.Dock = DockStyle.Top;
            categoryEdit.DrawItemHandler = null;
            categoryEdit.DropDownWidth = 361;
            categoryEdit.Location = new Point(3,254);
            categoryEdit.MinimumSize = new Size(0,25);
            categoryEdit.Name = StringTable.GetResourceString(329205);
            categoryEdit.Padding = new System.Windows.Forms.Padding(2);
            categoryEdit.ReadOnly = false;
            categoryEdit.Size = new Size(512,25);
            categoryEdit.TabIndex = 3;
            categoryEdit.Touched = false;
            categoryEdit.Value = null;
            descriptionEdit.Caption = StringTable.GetResourceString(14444);
            descriptionEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            descriptionEdit.CaptionClickEnabled = false;
            descriptionEdit.CaptionColor = SystemColors.ControlText;
            descriptionEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            descriptionEdit.CaptionVisible = true;
            descriptionEdit.CaptionWidth = 175;
            descriptionEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            descriptionEdit.DisplayOnly = false;
            descriptionEdit.Dock = DockStyle.Top;
            descriptionEdit.Location = new Point(3,51);
            descriptionEdit.MultiLine = true;
            descriptionEdit.Name = StringTable.GetResourceString(320077);
            descriptionEdit.Padding = new System.Windows.Forms.Padding(2);
            descriptionEdit.ReadOnly = false;
            descriptionEdit.Size = new Size(512,203);
            descriptionEdit.TabIndex = 2;
            descriptionEdit.Touched = false;
            descriptionEdit.Value = null;
            codeEdit.Caption = StringTable.GetResourceString(5162);
            codeEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            codeEdit.CaptionClickEnabled = false;
            codeEdit.CaptionColor = SystemColors.ControlText;
            codeEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            codeEdit.CaptionVisible = true;
            codeEdit.CaptionWidth = 175;
            codeEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            codeEdit.DisplayOnly = false;
            codeEdit.Dock = DockStyle.Top;
            codeEdit.Location = new Point(3,27);
            codeEdit.MultiLine = false;
            codeEdit.Name = StringTable.GetResourceString(320060);
            codeEdit.Padding = new System.Windows.Forms.Padding(2);
            codeEdit.ReadOnly = false;
            codeEdit.Size = new Size(512,24);
            codeEdit.TabIndex = 1;
            codeEdit.Touched = false;
            codeEdit.Value = null;
            nameEdit.Caption = StringTable.GetResourceString(93651);
            nameEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            nameEdit.CaptionClickEnabled = false;
            nameEdit.CaptionColor = SystemColors.ControlText;
            nameEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            nameEdit.CaptionVisible = true;
            nameEdit.CaptionWidth = 175;
            nameEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            nameEdit.DisplayOnly = false;
            nameEdit.Dock = DockStyle.Top;
            nameEdit.Location = new Point(3,3);
            nameEdit.MultiLine = false;
            nameEdit.Name = StringTable.GetResourceString(320043);
            nameEdit.Padding = new System.Windows.Forms.Padding(2);
            nameEdit.ReadOnly = false;
            nameEdit.Size = new Size(512,24);
            nameEdit.TabIndex = 0;
            nameEdit.Touched = false;
            nameEdit.Value = null;
            criteriaPage.Controls.Add((Control) descriptionLabel);
            criteriaPage.Controls.Add((Control) criteriaFlagEdit);
            criteriaPage.Controls.Add((Control) criteriaNotesEdit);
            criteriaPage.Controls.Add((Control) derivedResultEdit);
            criteriaPage.Controls.Add((Control) thirdValueEdit);
            criteriaPage.Controls.Add((Control) secondValueEdit);
            criteriaPage.Controls.Add((Control) derivedTotalEdit);
            criteriaPage.Controls.Add((Control) fractionEdit);
            criteriaPage.Controls.Add((Control) valueEdit);
            criteriaPage.Controls.Add((Control) derivedValueEdit);
            criteriaPage.Controls.Add((Control) criteriaHeaderLabel);
            criteriaPage.Location = new Point(4,22);
            criteriaPage.Name = StringTable.GetResourceString(320228);
            criteriaPage.Padding = new System.Windows.Forms.Padding(10);
            criteriaPage.Size = new Size(518,412);
            criteriaPage.TabIndex = 1;
            criteriaPage.Text = StringTable.GetResourceString(320243);
            criteriaPage.UseVisualStyleBackColor = true;
            descriptionLabel.Dock = DockStyle.Top;
            descriptionLabel.Location = new Point(10,332);
            descriptionLabel.Name = StringTable.GetResourceString(330391);
            descriptionLabel.Padding = new System.Windows.Forms.Padding(0,20,0,0);
            descriptionLabel.Size = new Size(498,53);
            descriptionLabel.TabIndex = 10;
            descriptionLabel.Text = StringTable.GetResourceString(346091);
            criteriaFlagEdit.Caption = StringTable.GetResourceString(346311);
            criteriaFlagEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            criteriaFlagEdit.CaptionClickEnabled = false;
            criteriaFlagEdit.CaptionColor = SystemColors.ControlText;
            criteriaFlagEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            criteriaFlagEdit.CaptionVisible = false;
            criteriaFlagEdit.CaptionWidth = 250;
            criteriaFlagEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            criteriaFlagEdit.DisplayOnly = false;
            criteriaFlagEdit.Dock = DockStyle.Top;
            criteriaFlagEdit.Location = new Point(10,311);
            criteriaFlagEdit.Name = StringTable.GetResourceString(346372);
            criteriaFlagEdit.Padding = new System.Windows.Forms.Padding(2);
            criteriaFlagEdit.ReadOnly = false;
            criteriaFlagEdit.Size = new Size(498,21);
            criteriaFlagEdit.TabIndex = 9;
            criteriaFlagEdit.Touched = false;
            criteriaFlagEdit.Value = null;
            criteriaNotesEdit.Caption = StringTable.GetResourceString(331260);
            criteriaNotesEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            criteriaNotesEdit.CaptionClickEnabled = false;
            criteriaNotesEdit.CaptionColor = SystemColors.ControlText;
            criteriaNotesEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            criteriaNotesEdit.CaptionVisible = true;
            criteriaNotesEdit.CaptionWidth = 250;
            criteriaNotesEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            criteriaNotesEdit.DisplayOnly = false;
            criteriaNotesEdit.Dock = DockStyle.Top;
            criteriaNotesEdit.Location = new Point(10,240);
            criteriaNotesEdit.MultiLine = true;
            criteriaNotesEdit.Name = StringTable.GetResourceString(346419);
            criteriaNotesEdit.Padding = new System.Windows.Forms.Padding(2);
            criteriaNotesEdit.ReadOnly = false;
            criteriaNotesEdit.Size = new Size(498,71);
            criteriaNotesEdit.TabIndex = 8;
            criteriaNotesEdit.Touched = false;
            criteriaNotesEdit.Value = null;
            derivedResultEdit.Caption = StringTable.GetResourceString(346448);
            derivedResultEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            derivedResultEdit.CaptionClickEnabled = false;
            derivedResultEdit.CaptionColor = SystemColors.ControlText;
            derivedResultEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            derivedResultEdit.CaptionVisible = true;
            derivedResultEdit.CaptionWidth = 250;
            derivedResultEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            derivedResultEdit.DisplayOnly = true;
            derivedResultEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            derivedResultEdit.Dock = DockStyle.Top;
            derivedResultEdit.FormatString = StringTable.GetResourceString(1702);
            derivedResultEdit.Location = new Point(10,198);
            derivedResultEdit.MaximumValue = 1.7976931348623157E+308D;
            derivedResultEdit.MinimumValue = ((double) (0));
            derivedResultEdit.Name = StringTable.GetResourceString(346501);
            derivedResultEdit.Padding = new System.Windows.Forms.Padding(2);
            derivedResultEdit.ReadOnly = false;
            derivedResultEdit.Size = new Size(498,42);
            derivedResultEdit.TabIndex = 7;
            derivedResultEdit.Touched = false;
            derivedResultEdit.Value = null;
            thirdValueEdit.Caption = StringTable.GetResourceString(346540);
            thirdValueEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            thirdValueEdit.CaptionClickEnabled = false;
            thirdValueEdit.CaptionColor = SystemColors.ControlText;
            thirdValueEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            thirdValueEdit.CaptionVisible = true;
            thirdValueEdit.CaptionWidth = 250;
            thirdValueEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            thirdValueEdit.DisplayOnly = false;
            thirdValueEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            thirdValueEdit.Dock = DockStyle.Top;
            thirdValueEdit.FormatString = StringTable.GetResourceString(1702);
            thirdValueEdit.Location = new Point(10,174);
            thirdValueEdit.MaximumValue = 1.7976931348623157E+308D;
            thirdValueEdit.MinimumValue = ((double) (0));
            thirdValueEdit.Name = StringTable.GetResourceString(346585);
            thirdValueEdit.Padding = new System.Windows.Forms.Padding(2);
            thirdValueEdit.ReadOnly = false;
            thirdValueEdit.Size = new Size(498,24);
            thirdValueEdit.TabIndex = 6;
            thirdValueEdit.Touched = false;
            thirdValueEdit.Value = null;
            secondValueEdit.Caption = StringTable.GetResourceString(346628);
            secondValueEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            secondValueEdit.CaptionClickEnabled = false;
            secondValueEdit.CaptionColor = SystemColors.ControlText;
            secondValueEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            secondValueEdit.CaptionVisible = true;
            secondValueEdit.CaptionWidth = 250;
            secondValueEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            secondValueEdit.DisplayOnly = false;
            secondValueEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            secondValueEdit.Dock = DockStyle.Top;
            secondValueEdit.FormatString = StringTable.GetResourceString(1702);
            secondValueEdit.Location = new Point(10,150);
            secondValueEdit.MaximumValue = 1.7976931348623157E+308D;
            secondValueEdit.MinimumValue = ((double) (0));
            secondValueEdit.Name = StringTable.GetResourceString(346695);
            secondValueEdit.Padding = new System.Windows.Forms.Padding(2);
            secondValueEdit.ReadOnly = false;
            secondValueEdit.Size = new Size(498,24);
            secondValueEdit.TabIndex = 5;
            secondValueEdit.Touched = false;
            secondValueEdit.Value = null;
            derivedTotalEdit.Caption = StringTable.GetResourceString(346742);
            derivedTotalEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            derivedTotalEdit.CaptionClickEnabled = false;
            derivedTotalEdit.CaptionColor = SystemColors.ControlText;
            derivedTotalEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            derivedTotalEdit.CaptionVisible = true;
            derivedTotalEdit.CaptionWidth = 250;
            derivedTotalEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            derivedTotalEdit.DisplayOnly = true;
            derivedTotalEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            derivedTotalEdit.Dock = DockStyle.Top;
            derivedTotalEdit.FormatString = StringTable.GetResourceString(1702);
            derivedTotalEdit.Location = new Point(10,108);
            derivedTotalEdit.MaximumValue = 1.7976931348623157E+308D;
            derivedTotalEdit.MinimumValue = ((double) (0));
            derivedTotalEdit.Name = StringTable.GetResourceString(346797);
            derivedTotalEdit.Padding = new System.Windows.Forms.Padding(2);
            derivedTotalEdit.ReadOnly = false;
            derivedTotalEdit.Size = new Size(498,42);
            derivedTotalEdit.TabIndex = 4;
            derivedTotalEdit.Touched = false;
            derivedTotalEdit.Value = null;
            fractionEdit.Caption = StringTable.GetResourceString(346840);
            fractionEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            fractionEdit.CaptionClickEnabled = false;
            fractionEdit.CaptionColor = SystemColors.ControlText;
            fractionEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            fractionEdit.CaptionVisible = true;
            fractionEdit.CaptionWidth = 250;
            fractionEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            fractionEdit.DisplayOnly = false;
            fractionEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            fractionEdit.Dock = DockStyle.Top;
            fractionEdit.FormatString = StringTable.GetResourceString(1702);
            fractionEdit.Location = new Point(10,84);
            fractionEdit.MaximumValue = ((double) (1));
            fractionEdit.MinimumValue = ((double) (0));
            fractionEdit.Name = StringTable.GetResourceString(346871);
            fractionEdit.Padding = new System.Windows.Forms.Padding(2);
            fractionEdit.ReadOnly = false;
            fractionEdit.Size = new Size(498,24);
            fractionEdit.TabIndex = 3;
            fractionEdit.Touched = false;
            fractionEdit.Value = null;
            valueEdit.Caption = StringTable.GetResourceString(346908);
            valueEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            valueEdit.CaptionClickEnabled = false;
            valueEdit.CaptionColor = SystemColors.ControlText;
            valueEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            valueEdit.CaptionVisible = true;
            valueEdit.CaptionWidth = 250;
            valueEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            valueEdit.DisplayOnly = false;
            valueEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            valueEdit.Dock = DockStyle.Top;
            valueEdit.FormatString = StringTable.GetResourceString(1702);
            valueEdit.Location = new Point(10,60);
            valueEdit.MaximumValue = 1.7976931348623157E+308D;
            valueEdit.MinimumValue = ((double) (0));
            valueEdit.Name = StringTable.GetResourceString(346961);
            valueEdit.Padding = new System.Windows.Forms.Padding(2);
            valueEdit.ReadOnly = false;
            valueEdit.Size = new Size(498,24);
            valueEdit.TabIndex = 2;
            valueEdit.Touched = false;
            valueEdit.Value = null;
            derivedValueEdit.Caption = StringTable.GetResourceString(347002);
            derivedValueEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            derivedValueEdit.CaptionClickEnabled = false;
            derivedValueEdit.CaptionColor = SystemColors.ControlText;
            derivedValueEdit.CaptionFont = new Font(StringTable.GetResourceString(7415),8.25F, FontStyle.Regular,GraphicsUnit.Point,((byte) (0)));
            derivedValueEdit.CaptionVisible = true;
            derivedValueEdit.CaptionWidth = 250;
            derivedValueEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            derivedValueEdit.DisplayOnly = true;
            derivedValueEdit.DisplayTextWhenZero = StringTable.GetResourceString(1702);
            derivedValueEdit.Dock = DockStyle.Top;
            derivedValueEdit.FormatString = StringTable.GetResourceString(1702);
            derivedValueEdit.Location = new Point(10,36);
            derivedValueEdit.MaximumValue = 1.7976931348623157E+308D;
            derivedValueEdit.MinimumValue = ((double) (0));
            derivedValueEdit.Name = StringTable.GetResourceString(347027);
            derivedValueEdit.Padding = new System.Windows.Forms.Padding(2);
            derivedValueEdit.ReadOnly = false;
            derivedValueEdit.Size = new Size(498,24);
            derivedValueEdit.TabIndex = 1;
            derivedValueEdit.Touched = false;
            derivedValueEdit.Value = null;
            criteriaHeaderLabel.Dock = DockStyle.Top;
            criteriaHeaderLabel.Font = new Font(StringTable.GetResourceString(7415),9.75F, ((FontStyle.Bold | FontStyle.Italic)),GraphicsUnit.Point,((byte) (0)));
            criteriaHeaderLabel.Location = new Point(10,10);
            criteriaHeaderLabel.Name = StringTable.GetResourceString(320579);
            criteriaHeaderLabel.Size = new Size(498,26);
            criteriaHeaderLabel.TabIndex = 0;
            criteriaHeaderLabel.Text = StringTable.GetResourceString(320620);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(524,423);
            this.Controls.Add((Control) tabControl);
            this.Name = StringTable.GetResourceString(347058);
            this.Size = new Size(526,438);
            tabControl.ResumeLayout(false);
            generalPage.ResumeLayout(false);
            criteriaPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
