/*
 * Builds a WinForms panel for editing an ordinal-answer question, with fields for number, text,
 * threat, answer list, answer order, criteria, an informational flag and a hidden text field. The
 * constructor creates the controls first, then fills the caption map that BindingManager exposes
 * and registers the editor with EditorRegistry. LoadEntities only sets label and tooltip texts.
 * IsReadOnly passes the shared EditorHelper to ControlStateHelper.
 */
namespace ActionEnumeration {
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Tordaza.BowTieXP.Controls;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    /// <summary>
    /// Editor panel for one ordinal-answer question. BindingManager pairs each field control with its
    /// caption text.
    /// </summary>
    internal sealed class OrdinalAnswerEditor : UserControl, IEntityEditor {
        /// <summary>
        /// Backing field for IsReadOnly; true while the panel is locked.
        /// </summary>
        private bool editingFlag = false;
        private EditorHelper entityEditorHelper;
        private ToolTip toolTip;
        private Label advancedLabel;
        private TxtEdit threatEdit;
        private TxtEdit questionNumberEdit;
        private TxtEdit questionEdit;
        private TxtEdit answersEdit;
        private Label warningLabel;
        private ListEdit polarityEdit;
        private TxtEdit criteriaEdit;
        private HzLine advancedLine;
        private BoolEdit informationalEdit;
        public TxtEdit HiddenEdit;
        private Panel advancedPanel;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        private IContainer components = null;
        public OrdinalAnswerEditor() {
            InitializeComponent();
            InitializeEditor();
        }

        /// <summary>
        /// Runs after InitializeComponent, because the caption map stores the field controls, which
        /// are still null before that.
        /// </summary>
        private void InitializeEditor() {
            RegisterControlTags();
            EditorRegistry.Register(this);
        }

        public bool IsReadOnly {
            get {
                return editingFlag;
            }
            // EntityEditorHelper is passed on to ControlStateHelper, so assign it before toggling
            // this.
            set {
                if (value) {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                } else {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset() {
        }

        /// <summary>
        /// Null means this editor has no tab pages.
        /// </summary>
        public TabControl Tabs {
            get {
                return null;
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

        public ControlCaptionMap BindingManager {
            get {
                return controlTags;
            }
        }

        /// <summary>
        /// HiddenEdit is mapped as well, although it is invisible. The polarity list gets a fill
        /// callback instead of fixed items.
        /// </summary>
        private void RegisterControlTags() {
            controlTags.Add(questionNumberEdit, StringTable.GetResourceString(93651));
            controlTags.Add(questionEdit, StringTable.GetResourceString(94005));
            controlTags.Add(threatEdit, StringTable.GetResourceString(14444));
            controlTags.Add(answersEdit, StringTable.GetResourceString(339374));
            controlTags.Add(polarityEdit, StringTable.GetResourceString(339421));
            controlTags.Add(informationalEdit, StringTable.GetResourceString(339446));
            controlTags.Add(criteriaEdit, StringTable.GetResourceString(339491));
            controlTags.Add(HiddenEdit, StringTable.GetResourceString(327406));
            polarityEdit.CustomFillAction = FillPolarityList;
        }

        /// <summary>
        /// Adds two answer-keying choices, positive value first and then negative value first, and
        /// fills polarityEdit with them.
        /// </summary>
        private void FillPolarityList(BowTieCaseFile caseFile, ListEdit listEdit) {
            List<(object, string)> items = new List<(object, string)>();
            items.Add((Question.AnswerKeyingEnum.PostiveValueFirst, UiText.QuestionEditor_PositiveAnswerAppearsFirstInOrdinalList));
            items.Add((Question.AnswerKeyingEnum.NegativeValueFirst, UiText.QuestionEditor_NegativeAnswerAppearsFirstInOrdinalList));
            polarityEdit.Fill(items, false);
        }

        /// <summary>
        /// Reads no field values from the entities. When the list is empty, the criteria tooltip
        /// and advanced label keep the texts set in InitializeComponent, because the case-file term
        /// lookup needs an entity.
        /// </summary>
        public void LoadEntities(List<Entity> entities, IBowTieList list) {
            warningLabel.Text = UiText.QuestionEditor_WarningChangingAnswersHereIfYouHaveFilllOutsWhich;
            toolTip.SetToolTip(answersEdit, UiText.QuestionEditor_SpecifyALineSeparatedListOfOrdinalAnswerValuesUseENTER);
            if (entities.Count > 0) {
                BowTieCaseFile caseFile = entities[0].OwningBowTieCaseFile;
                toolTip.SetToolTip(criteriaEdit, caseFile.ToTerm(UiText.QuestionEditor_QuestionSQuestionPCriteriaFieldIsInternalAndWillNot));
                advancedLabel.Text = UiText.QuestionEditor_Advanced;
            }
        }

        /// <summary>
        /// The components container owns the tooltip, so disposing it releases the tooltip too.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The docked fields are added in reverse order because WinForms stacks Top-docked controls
        /// from the last one added. questionNumberEdit therefore ends up at the top and
        /// informationalEdit at the bottom.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.advancedLabel = new System.Windows.Forms.Label();
            this.warningLabel = new System.Windows.Forms.Label();
            this.advancedLine = new Tordaza.Windows.Forms.HzLine();
            this.advancedPanel = new System.Windows.Forms.Panel();
            this.informationalEdit = new Tordaza.BowTieXP.Controls.BoolEdit();
            this.HiddenEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.criteriaEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.polarityEdit = new Tordaza.BowTieXP.Controls.ListEdit();
            this.answersEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.questionEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.threatEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.questionNumberEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.advancedPanel.SuspendLayout();
            this.SuspendLayout();
            this.advancedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.advancedLabel.AutoSize = true;
            this.advancedLabel.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advancedLabel.Location = new System.Drawing.Point(21, 6);
            this.advancedLabel.Name = StringTable.GetResourceString(339508);
            this.advancedLabel.Size = new System.Drawing.Size(56, 13);
            this.advancedLabel.TabIndex = 12;
            this.advancedLabel.Text = StringTable.GetResourceString(33204);
            this.advancedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.warningLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningLabel.Location = new System.Drawing.Point(0, 207);
            this.warningLabel.Name = StringTable.GetResourceString(339531);
            this.warningLabel.Padding = new System.Windows.Forms.Padding(175, 0, 0, 0);
            this.warningLabel.Size = new System.Drawing.Size(495, 45);
            this.warningLabel.TabIndex = 23;
            this.warningLabel.Text = StringTable.GetResourceString(339564);
            this.advancedLine.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.advancedLine.Location = new System.Drawing.Point(10, 13);
            this.advancedLine.Margin = new System.Windows.Forms.Padding(0);
            this.advancedLine.MaximumSize = new System.Drawing.Size(2000, 2);
            this.advancedLine.MinimumSize = new System.Drawing.Size(0, 2);
            this.advancedLine.Name = StringTable.GetResourceString(338138);
            this.advancedLine.Size = new System.Drawing.Size(473, 2);
            this.advancedLine.TabIndex = 26;
            this.advancedPanel.Controls.Add(this.advancedLabel);
            this.advancedPanel.Controls.Add(this.advancedLine);
            this.advancedPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.advancedPanel.Location = new System.Drawing.Point(0, 406);
            this.advancedPanel.Name = StringTable.GetResourceString(339798);
            this.advancedPanel.Size = new System.Drawing.Size(495, 27);
            this.advancedPanel.TabIndex = 29;
            this.informationalEdit.Caption = StringTable.GetResourceString(339823);
            this.informationalEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.informationalEdit.CaptionClickEnabled = false;
            this.informationalEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.informationalEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.informationalEdit.CaptionVisible = false;
            this.informationalEdit.CaptionWidth = 175;
            this.informationalEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.informationalEdit.DisplayOnly = false;
            this.informationalEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.informationalEdit.Location = new System.Drawing.Point(0, 433);
            this.informationalEdit.Name = StringTable.GetResourceString(339914);
            this.informationalEdit.Padding = new System.Windows.Forms.Padding(2);
            this.informationalEdit.ReadOnly = false;
            this.informationalEdit.Size = new System.Drawing.Size(495, 19);
            this.informationalEdit.TabIndex = 27;
            this.informationalEdit.Touched = false;
            this.informationalEdit.Value = null;
            this.HiddenEdit.Caption = StringTable.GetResourceString(339975);
            this.HiddenEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.HiddenEdit.CaptionClickEnabled = false;
            this.HiddenEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.HiddenEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HiddenEdit.CaptionVisible = true;
            this.HiddenEdit.CaptionWidth = 50;
            this.HiddenEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.HiddenEdit.DisplayOnly = false;
            this.HiddenEdit.Location = new System.Drawing.Point(229, 348);
            this.HiddenEdit.MinimumSize = new System.Drawing.Size(0, 42);
            this.HiddenEdit.MultiLine = false;
            this.HiddenEdit.Name = StringTable.GetResourceString(339984);
            this.HiddenEdit.Padding = new System.Windows.Forms.Padding(2);
            this.HiddenEdit.ReadOnly = false;
            this.HiddenEdit.Size = new System.Drawing.Size(191, 42);
            this.HiddenEdit.TabIndex = 28;
            this.HiddenEdit.Touched = false;
            this.HiddenEdit.Value = null;
            this.HiddenEdit.Visible = false;
            this.criteriaEdit.Caption = StringTable.GetResourceString(339491);
            this.criteriaEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.criteriaEdit.CaptionClickEnabled = false;
            this.criteriaEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.criteriaEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.criteriaEdit.CaptionVisible = true;
            this.criteriaEdit.CaptionWidth = 175;
            this.criteriaEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.criteriaEdit.DisplayOnly = false;
            this.criteriaEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.criteriaEdit.Location = new System.Drawing.Point(0, 331);
            this.criteriaEdit.MultiLine = true;
            this.criteriaEdit.Name = StringTable.GetResourceString(340031);
            this.criteriaEdit.Padding = new System.Windows.Forms.Padding(2);
            this.criteriaEdit.ReadOnly = false;
            this.criteriaEdit.Size = new System.Drawing.Size(495, 75);
            this.criteriaEdit.TabIndex = 25;
            this.criteriaEdit.Touched = false;
            this.criteriaEdit.Value = null;
            this.polarityEdit.Caption = StringTable.GetResourceString(340056);
            this.polarityEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.polarityEdit.CaptionClickEnabled = false;
            this.polarityEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.polarityEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.polarityEdit.CaptionVisible = false;
            this.polarityEdit.CaptionWidth = 175;
            this.polarityEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.polarityEdit.DisplayOnly = false;
            this.polarityEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.polarityEdit.Location = new System.Drawing.Point(0, 252);
            this.polarityEdit.MinimumSize = new System.Drawing.Size(0, 79);
            this.polarityEdit.Name = StringTable.GetResourceString(340083);
            this.polarityEdit.Padding = new System.Windows.Forms.Padding(2);
            this.polarityEdit.ReadOnly = false;
            this.polarityEdit.Size = new System.Drawing.Size(495, 79);
            this.polarityEdit.TabIndex = 24;
            this.polarityEdit.Touched = false;
            this.polarityEdit.Value = null;
            this.answersEdit.Caption = StringTable.GetResourceString(340118);
            this.answersEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.answersEdit.CaptionClickEnabled = false;
            this.answersEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.answersEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.answersEdit.CaptionVisible = true;
            this.answersEdit.CaptionWidth = 175;
            this.answersEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.answersEdit.DisplayOnly = false;
            this.answersEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.answersEdit.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.answersEdit.Location = new System.Drawing.Point(0, 122);
            this.answersEdit.MultiLine = true;
            this.answersEdit.Name = StringTable.GetResourceString(340171);
            this.answersEdit.Padding = new System.Windows.Forms.Padding(2);
            this.answersEdit.ReadOnly = false;
            this.answersEdit.Size = new System.Drawing.Size(495, 85);
            this.answersEdit.TabIndex = 22;
            this.toolTip.SetToolTip(this.answersEdit, StringTable.GetResourceString(340216));
            this.answersEdit.Touched = false;
            this.answersEdit.Value = null;
            this.questionEdit.Caption = StringTable.GetResourceString(14444);
            this.questionEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.questionEdit.CaptionClickEnabled = false;
            this.questionEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.questionEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.questionEdit.CaptionVisible = true;
            this.questionEdit.CaptionWidth = 175;
            this.questionEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.questionEdit.DisplayOnly = false;
            this.questionEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.questionEdit.Location = new System.Drawing.Point(0, 48);
            this.questionEdit.MultiLine = true;
            this.questionEdit.Name = StringTable.GetResourceString(320077);
            this.questionEdit.Padding = new System.Windows.Forms.Padding(2);
            this.questionEdit.ReadOnly = false;
            this.questionEdit.Size = new System.Drawing.Size(495, 74);
            this.questionEdit.TabIndex = 21;
            this.questionEdit.Touched = false;
            this.questionEdit.Value = null;
            this.threatEdit.Caption = StringTable.GetResourceString(338602);
            this.threatEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.threatEdit.CaptionClickEnabled = false;
            this.threatEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.threatEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.threatEdit.CaptionVisible = true;
            this.threatEdit.CaptionWidth = 175;
            this.threatEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.threatEdit.DisplayOnly = false;
            this.threatEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.threatEdit.Location = new System.Drawing.Point(0, 24);
            this.threatEdit.MultiLine = false;
            this.threatEdit.Name = StringTable.GetResourceString(320060);
            this.threatEdit.Padding = new System.Windows.Forms.Padding(2);
            this.threatEdit.ReadOnly = false;
            this.threatEdit.Size = new System.Drawing.Size(495, 24);
            this.threatEdit.TabIndex = 20;
            this.threatEdit.Touched = false;
            this.threatEdit.Value = null;
            this.questionNumberEdit.Caption = StringTable.GetResourceString(93651);
            this.questionNumberEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.questionNumberEdit.CaptionClickEnabled = false;
            this.questionNumberEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.questionNumberEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.questionNumberEdit.CaptionVisible = true;
            this.questionNumberEdit.CaptionWidth = 175;
            this.questionNumberEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.questionNumberEdit.DisplayOnly = false;
            this.questionNumberEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.questionNumberEdit.Location = new System.Drawing.Point(0, 0);
            this.questionNumberEdit.MultiLine = false;
            this.questionNumberEdit.Name = StringTable.GetResourceString(320043);
            this.questionNumberEdit.Padding = new System.Windows.Forms.Padding(2);
            this.questionNumberEdit.ReadOnly = false;
            this.questionNumberEdit.Size = new System.Drawing.Size(495, 24);
            this.questionNumberEdit.TabIndex = 19;
            this.questionNumberEdit.Touched = false;
            this.questionNumberEdit.Value = null;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(475, 453);
            this.Controls.Add(this.informationalEdit);
            this.Controls.Add(this.advancedPanel);
            this.Controls.Add(this.HiddenEdit);
            this.Controls.Add(this.criteriaEdit);
            this.Controls.Add(this.polarityEdit);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.answersEdit);
            this.Controls.Add(this.questionEdit);
            this.Controls.Add(this.threatEdit);
            this.Controls.Add(this.questionNumberEdit);
            this.Name = StringTable.GetResourceString(340384);
            this.Size = new System.Drawing.Size(495, 459);
            this.advancedPanel.ResumeLayout(false);
            this.advancedPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
