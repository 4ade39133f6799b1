/*
 * A property-editor panel for one or more selected questionnaire fill-out entities. LoadEntities
 * is the entry point: it hands the selection to the embedded FillOutQuestionnaireEditor, enables
 * editing only for a single entity, and fills the header labels and copy/paste buttons. Edits
 * reported by that editor stamp a UTC last-modified time on the helper's current selection, unless
 * IsReadOnly is set. The EntityEditorHelper must be assigned before LoadEntities or any edit,
 * because both read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
namespace ActionEnumeration
{
    internal sealed class EntityEditorControl2 : UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private List<Entity> entities;
        private FillOutQuestionnaireEditor cntMain;
        private Label lblSummary;
        private Label lblHazard;
        private Button cmdCopyText;
        private LinkLabel lnkCaseFileServer;
        private Button cmdPasteText;
        private Panel pnlTop;
        private Panel pnlLink;
        private DropDownTreeEdit ddtValue;
        private TxtEdit txtDescription;
        private TxtEdit txtLibraryId;
        private DateEdit dtmLastModified;
        private Panel pnlHeader;
        /// <summary>
        /// Backing store for IsReadOnly; false until a caller sets it.
        /// </summary>
        bool editingFlag = false;
        /// <summary>
        /// Maps the four edit controls to their captions and is exposed through BindingManager.
        /// </summary>
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        private IContainer components = null;
        public EntityEditorControl2()
        {
            InitializeComponent();
            Initialise();
            // Passes the current DPI as both old and new so the button and link images are built
            // at the startup scale.
            OnDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// Runs when the window moves to a monitor with a different DPI, so the SVG images are
        /// rebuilt at the new scale.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            OnDpiChanged(deviceDpiOld, deviceDpiNew);
        }

        private void OnDpiChanged(int deviceDpiOld, int deviceDpiNew)
        {
            cmdCopyText.UpdateOptionalImageFromSvg(24);
            cmdPasteText.UpdateOptionalImageFromSvg(24);
            lnkCaseFileServer.UpdateOptionalImageFromSvg(16);
        }
        private void Initialise()
        {
            InitialiseControlPropertyBag();
            EditorRegistry.Register(this);

            // Subscribed after the controls exist, so the handler never runs before
            // initialisation.
            cntMain.ContentChanged += new EventHandler(cntMain_TextChanged);
        }

        /// <summary>
        /// Each selected entity is cast to FillOut by the foreach. BeginEdit is called only when
        /// the entity is not already in an edit, so repeated changes reuse one edit and only
        /// refresh LastModified.
        /// </summary>
        void cntMain_TextChanged(object sender, EventArgs e)
        {
            if (IsReadOnly) return;
            if (cntMain.Enabled)
            {
                foreach (FillOut entity in EntityEditorHelper.CurrentSelectedEntities)
                {
                    // Set last modified date
                    if (!entity.InEdit) entity.BeginEdit();
                    entity.LastModified = DateTime.UtcNow;
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return editingFlag;
            }
            // Applies the state to this control through ControlStateHelper and separately to
            // cntMain, so the embedded editor matches the rest of the panel.
            set
            {
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                    cntMain.ReadOnly = true;
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                    cntMain.ReadOnly = false;
                }
            }
        }



        /// <summary>
        /// Replaces the list rather than clearing it, so a list passed earlier to LoadEntities is
        /// left unchanged.
        /// </summary>
        public void Reset()
        {
            entities = new List<Entity>();
            cntMain.Reset();
        }
        /// <summary>
        /// This editor has no tab pages.
        /// </summary>
        public TabControl Tabs { get { return null; } }
        /// <summary>
        /// Gets or sets the EntityEditor helper
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get
            {
                return entityEditorHelper;
            }
            set
            {
                entityEditorHelper = value;
            }
        }
        public ControlCaptionMap BindingManager { get { return controlTags; } }

        void InitialiseControlPropertyBag()
        {
            controlTags.Add(dtmLastModified, StringTable.GetResourceString(339075));
            controlTags.Add(txtLibraryId, StringTable.GetResourceString(14444));
            controlTags.Add(txtDescription, StringTable.GetResourceString(94005));
            controlTags.Add(ddtValue, StringTable.GetResourceString(154971));
        }
        /// <summary>
        /// Loads the details into the controls
        /// </summary>
        public void LoadEntities(List<Entity> entities, IBowTieList control)
        {
            // Keep the collection of FillOut elements for this control inside this class 
            this.entities = entities;
            // Keep the EntityEditorHelper inside the fill out editor too
            cntMain.EditSession = EntityEditorHelper;

            // Hide the server link
            lnkCaseFileServer.Visible = false;

            // Only display the server link and enable editing when asked to display a single entity
            if (entities.Count == 1)
            {
                // Single-entity case: the list goes to the editor, and the server link is shown
                // only when the helper reports a server link. Because the link is visible only
                // here, its click handler can rely on entities[0].
                cntMain.LoadFillOut(entities, control);
                cntMain.Enabled = true;

                lnkCaseFileServer.Text = UiText.EditorLnkBowTieServer_ViewBowTieServerDetails;
                lnkCaseFileServer.Visible = EntityEditorHelper.IsServerLinked;

            }
            else
            {
                // And disable the display when asked to display nothing, or a selection of multiple entities
                cntMain.Reset();
                cntMain.Enabled = false;
            }

            // True only when the list is non-empty and every entity is part of the case file tree.
            // For example, two entities where one is outside the tree disable both buttons.
            bool isReadonly = entities != null && entities.Any() && !entities.Any(_ => !_.IsPartOfCaseFileTree);
            cmdCopyText.Enabled = isReadonly;
            cmdPasteText.Enabled = isReadonly;

            lblSummary.Text = "";
            lblHazard.Text = "";
            // If there are entities provided (selection or nothing)
            if (entities.Count > 0)
            {
                // Collects distinct parent questionnaires. Two entities under the same parent add
                // it once.
                List<Questionnaire> questionnaires = new List<Questionnaire>();

                foreach (Entity anEntity in entities)
                {
                    Questionnaire typedEntity = anEntity.Parent as Questionnaire;
                    if (typedEntity != null && !questionnaires.Contains(typedEntity))
                        questionnaires.Add(typedEntity);

                }
                // Uses the first entity's type description as the summary, even for a
                // multi-selection.
                lblSummary.Text = entities[0].GetTypeDescription() + StringTable.GetResourceString(83244);

                // load the summary bolded text
                if (questionnaires.Count > 0)
                {
                    // If all parents share the first parent's text, that text is shown. For
                    // parents titled "X" and "Y", the loop stops at "Y" and shows the
                    // multiple-values caption.
                    string caption = questionnaires[0].Text;
                    foreach (Entity entity in questionnaires)
                    {
                        if (caption != entity.Text)
                        {
                            caption = UiText.RiskAssessmentsControl_MultipleValues;
                            break;
                        }
                    }
                    lblHazard.Text = caption;
                }
            }
        }

        void cmdCopyText_Click(object sender, EventArgs e)
        {
            if (EntityEditorHelper == null) return;
            if (EntityEditorHelper.CurrentSelectedEntities == null) return;
            // Copies the whole current selection, not the loaded list.
            EntityActionService.CopyData(this, EntityEditorHelper.CurrentSelectedEntities.ToArray(), 0);
        }

        void cmdPasteText_Click(object sender, EventArgs e)
        {
            if (EntityEditorHelper == null) return;
            if (EntityEditorHelper.CurrentSelectedEntities == null) return;
            // Every selected entity is cast to FillOut. PasteData runs only when at least one
            // entity is selected.
            List<FillOut> fillOuts = EntityEditorHelper.CurrentSelectedEntities.Select(entity => (FillOut)entity).ToList();
            if (fillOuts != null && fillOuts.Any())
            {
                EntityActionService.PasteData(this, EntityEditorHelper.CurrentSelectedEntities.Select(entity => (FillOut)entity).ToList());
            }
        }

        void LnkListOfCaseFiles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the server details dialog for the single loaded entity.
            CurrentSession.ShowCaseFileServerValuesDialogBox(entities[0]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlTop docks to the top and holds its own top-docked rows. Going by their locations,
        /// these run from the header down through last modified, library id, description, value and
        /// the link row. cntMain fills the space below, and AutoScrollMinSize adds scrolling when
        /// the control is smaller than the designed 515 by 311.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EntityEditorControl2));
            this.lblSummary = new Label();
            this.lblHazard = new Label();
            this.cmdCopyText = new Button();
            this.lnkCaseFileServer = new LinkLabel();
            this.cmdPasteText = new Button();
            this.pnlTop = new Panel();
            this.pnlLink = new Panel();
            this.ddtValue = new DropDownTreeEdit();
            this.txtDescription = new TxtEdit();
            this.txtLibraryId = new TxtEdit();
            this.dtmLastModified = new DateEdit();
            this.pnlHeader = new Panel();
            this.cntMain = new FillOutQuestionnaireEditor();
            this.pnlTop.SuspendLayout();
            this.pnlLink.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSummary
            // 
            this.lblSummary.Location = new Point(2, 11);
            this.lblSummary.Name = StringTable.GetResourceString(338868);
            this.lblSummary.Size = new Size(134, 21);
            this.lblSummary.TabIndex = 0;
            this.lblSummary.Text = StringTable.GetResourceString(339084);
            this.lblSummary.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblHazard
            // 
            this.lblHazard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHazard.Font = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHazard.ForeColor = Color.Maroon;
            this.lblHazard.Location = new Point(179, 2);
            this.lblHazard.Name = StringTable.GetResourceString(338827);
            this.lblHazard.Size = new Size(213, 40);
            this.lblHazard.TabIndex = 1;
            this.lblHazard.Text = StringTable.GetResourceString(339111);
            this.lblHazard.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cmdCopyText
            // 
            this.cmdCopyText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdCopyText.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(339126))));
            this.cmdCopyText.Location = new Point(461, 2);
            this.cmdCopyText.Name = StringTable.GetResourceString(339171);
            this.cmdCopyText.Size = new Size(42, 40);
            this.cmdCopyText.TabIndex = 2;
            this.cmdCopyText.Tag = StringTable.GetResourceString(45181);
            this.cmdCopyText.UseVisualStyleBackColor = true;
            this.cmdCopyText.Click += new EventHandler(this.cmdCopyText_Click);
            // 
            // lnkCaseFileServer
            // 
            this.lnkCaseFileServer.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(328152))));
            this.lnkCaseFileServer.ImageAlign = ContentAlignment.MiddleLeft;
            this.lnkCaseFileServer.Location = new Point(208, 8);
            this.lnkCaseFileServer.Name = StringTable.GetResourceString(328209);
            this.lnkCaseFileServer.Size = new Size(202, 21);
            this.lnkCaseFileServer.TabIndex = 28;
            this.lnkCaseFileServer.TabStop = true;
            this.lnkCaseFileServer.Tag = StringTable.GetResourceString(38602);
            this.lnkCaseFileServer.Text = StringTable.GetResourceString(246072);
            this.lnkCaseFileServer.TextAlign = ContentAlignment.MiddleCenter;
            this.lnkCaseFileServer.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LnkListOfCaseFiles_LinkClicked);
            // 
            // cmdPasteText
            // 
            this.cmdPasteText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdPasteText.Image = ((Image)(resources.GetObject(StringTable.GetResourceString(337356))));
            this.cmdPasteText.Location = new Point(417, 2);
            this.cmdPasteText.Name = StringTable.GetResourceString(337385);
            this.cmdPasteText.Size = new Size(42, 40);
            this.cmdPasteText.TabIndex = 29;
            this.cmdPasteText.Tag = StringTable.GetResourceString(337402);
            this.cmdPasteText.UseVisualStyleBackColor = true;
            this.cmdPasteText.Click += new EventHandler(this.cmdPasteText_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlLink);
            this.pnlTop.Controls.Add(this.ddtValue);
            this.pnlTop.Controls.Add(this.txtDescription);
            this.pnlTop.Controls.Add(this.txtLibraryId);
            this.pnlTop.Controls.Add(this.dtmLastModified);
            this.pnlTop.Controls.Add(this.pnlHeader);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = StringTable.GetResourceString(1495);
            this.pnlTop.Padding = new Padding(3);
            this.pnlTop.Size = new Size(515, 236);
            this.pnlTop.TabIndex = 30;
            // 
            // pnlLink
            // 
            this.pnlLink.Controls.Add(this.lnkCaseFileServer);
            this.pnlLink.Dock = DockStyle.Top;
            this.pnlLink.Location = new Point(3, 198);
            this.pnlLink.Name = StringTable.GetResourceString(339204);
            this.pnlLink.Size = new Size(509, 35);
            this.pnlLink.TabIndex = 34;
            // 
            // ddtValue
            // 
            this.ddtValue.Button1Enabled = true;
            this.ddtValue.Button1ImageTag = "";
            this.ddtValue.Button1ToolTip = "";
            this.ddtValue.Button1Visible = false;
            this.ddtValue.Button2Enabled = true;
            this.ddtValue.Button2ImageTag = "";
            this.ddtValue.Button2ToolTip = "";
            this.ddtValue.Button2Visible = false;
            this.ddtValue.Caption = StringTable.GetResourceString(339249);
            this.ddtValue.CaptionAlign = ContentAlignment.MiddleLeft;
            this.ddtValue.CaptionClickEnabled = false;
            this.ddtValue.CaptionColor = SystemColors.ControlText;
            this.ddtValue.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ddtValue.CaptionVisible = true;
            this.ddtValue.CaptionWidth = 175;
            this.ddtValue.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.ddtValue.DisplayOnly = false;
            this.ddtValue.Dock = DockStyle.Top;
            this.ddtValue.DropDownWidth = 150;
            this.ddtValue.Location = new Point(3, 173);
            this.ddtValue.MinimumSize = new Size(0, 25);
            this.ddtValue.Name = StringTable.GetResourceString(339256);
            this.ddtValue.Padding = new Padding(2);
            this.ddtValue.ReadOnly = false;
            this.ddtValue.Size = new Size(509, 25);
            this.ddtValue.TabIndex = 33;
            this.ddtValue.Touched = false;
            this.ddtValue.Value = null;
            // 
            // txtDescription
            // 
            this.txtDescription.Caption = StringTable.GetResourceString(14444);
            this.txtDescription.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtDescription.CaptionClickEnabled = false;
            this.txtDescription.CaptionColor = SystemColors.ControlText;
            this.txtDescription.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtDescription.CaptionVisible = true;
            this.txtDescription.CaptionWidth = 175;
            this.txtDescription.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtDescription.DisplayOnly = false;
            this.txtDescription.Dock = DockStyle.Top;
            this.txtDescription.Location = new Point(3, 97);
            this.txtDescription.MultiLine = true;
            this.txtDescription.Name = StringTable.GetResourceString(320077);
            this.txtDescription.Padding = new Padding(2);
            this.txtDescription.ReadOnly = false;
            this.txtDescription.Size = new Size(509, 76);
            this.txtDescription.TabIndex = 32;
            this.txtDescription.Touched = false;
            this.txtDescription.Value = null;
            // 
            // txtLibraryId
            // 
            this.txtLibraryId.Caption = StringTable.GetResourceString(5162);
            this.txtLibraryId.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtLibraryId.CaptionClickEnabled = false;
            this.txtLibraryId.CaptionColor = SystemColors.ControlText;
            this.txtLibraryId.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLibraryId.CaptionVisible = true;
            this.txtLibraryId.CaptionWidth = 175;
            this.txtLibraryId.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtLibraryId.DisplayOnly = false;
            this.txtLibraryId.Dock = DockStyle.Top;
            this.txtLibraryId.Location = new Point(3, 73);
            this.txtLibraryId.MultiLine = false;
            this.txtLibraryId.Name = StringTable.GetResourceString(320060);
            this.txtLibraryId.Padding = new Padding(2);
            this.txtLibraryId.ReadOnly = false;
            this.txtLibraryId.Size = new Size(509, 24);
            this.txtLibraryId.TabIndex = 0;
            this.txtLibraryId.Touched = false;
            this.txtLibraryId.Value = null;
            // 
            // dtmLastModified
            // 
            this.dtmLastModified.Caption = StringTable.GetResourceString(339075);
            this.dtmLastModified.CaptionAlign = ContentAlignment.MiddleLeft;
            this.dtmLastModified.CaptionClickEnabled = false;
            this.dtmLastModified.CaptionColor = SystemColors.ControlText;
            this.dtmLastModified.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.dtmLastModified.CaptionVisible = true;
            this.dtmLastModified.CaptionWidth = 175;
            this.dtmLastModified.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.dtmLastModified.DisplayOnly = false;
            this.dtmLastModified.Dock = DockStyle.Top;
            this.dtmLastModified.DptMaxDate = new DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.dtmLastModified.DptMinDate = new DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dtmLastModified.DtpCustomFormat = null;
            this.dtmLastModified.DtpFormat = DateTimePickerFormat.Short;
            this.dtmLastModified.DtpMaxWidth = 192;
            this.dtmLastModified.Location = new Point(3, 49);
            this.dtmLastModified.MinimumSize = new Size(0, 24);
            this.dtmLastModified.Name = StringTable.GetResourceString(339277);
            this.dtmLastModified.Padding = new Padding(2);
            this.dtmLastModified.ReadOnly = false;
            this.dtmLastModified.Size = new Size(509, 24);
            this.dtmLastModified.TabIndex = 31;
            this.dtmLastModified.Touched = false;
            this.dtmLastModified.Value = null;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblHazard);
            this.pnlHeader.Controls.Add(this.cmdPasteText);
            this.pnlHeader.Controls.Add(this.lblSummary);
            this.pnlHeader.Controls.Add(this.cmdCopyText);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(3, 3);
            this.pnlHeader.Name = StringTable.GetResourceString(4068);
            this.pnlHeader.Size = new Size(509, 46);
            this.pnlHeader.TabIndex = 30;
            // 
            // cntMain
            // 
            this.cntMain.Dock = DockStyle.Fill;
            this.cntMain.Location = new Point(0, 236);
            this.cntMain.Name = StringTable.GetResourceString(339290);
            this.cntMain.ReadOnly = false;
            this.cntMain.Size = new Size(515, 75);
            this.cntMain.TabIndex = 11;
            // 
            // EntityEditorControl2
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(515, 311);
            this.Controls.Add(this.cntMain);
            this.Controls.Add(this.pnlTop);
            this.Name = StringTable.GetResourceString(339347);
            this.Size = new Size(515, 311);
            this.pnlTop.ResumeLayout(false);
            this.pnlLink.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
