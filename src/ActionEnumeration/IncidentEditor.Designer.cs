using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    sealed class IncidentEditor : UserControl, IEntityEditor
    {
        #region Member Variables

        private EditorHelper entityEditorHelper;

        private Label answerCaptionLabel;
        private Label questionCaptionLabel;
        private Label questionLabel;
        private Label answerLabel;
        private Label incidentControlLabel;
        private Label incidentControlCaptionLabel;
        private Label incidentLabel;
        private Label incidentCaptionLabel;
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();

        private IContainer components = null;

        #endregion

        #region Contructor

        public IncidentEditor()
        {
            InitializeComponent();
            InitializeEditor();
        }

        private void InitializeEditor()
        {
            InitializeCustomComponent();
            EditorRegistry.Register(this);
        }

        #endregion

        #region Properties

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
            get { return null; }
        }

        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        #endregion

        #region Implementation

        private void InitializeCustomComponent()
        {
        }

        #endregion

#region IEntityEditor Members

        public void LoadEntities(List<Entity> entities
            , IBowTieList list)
        {
            ApplyTerms(Config.Inst.CurrentFile);
            ClearFields();

            if (entities.Count > 0)
            {
                if (entities.Count > 1)
                    ShowMultipleValues();

                EntityPropertyInfo[] entityPropertyInfoArray =
                        Entity.GetCommonEntityPropertyValues(entities);

                SirQuestionAnswer question = (SirQuestionAnswer)entities[0];

                foreach (EntityPropertyInfo info in entityPropertyInfoArray)
                {
                    if (info.PropertyName == StringTable.GetResourceString(322144))
                    {
                        answerLabel.Text = question.Answer;
                    }
                    else if (info.PropertyName == StringTable.GetResourceString(322157))
                    {
                        questionLabel.Text = question.QuestionText;
                    }
                }

                if (entities.Count == 1)
                {
                    IncidentControl ic = entities[0].GetNearestParent<IncidentControl>();
                    Incident ii        = entities[0].GetNearestParent<Incident>();

                    if (ic != null)
                    {
                        incidentControlLabel.Visible = true;
                        incidentControlCaptionLabel.Visible = true;

                        incidentControlLabel.Text = ic.Text;
                        incidentControlCaptionLabel.Text = ic.GetTypeDescription();
                    }

                    if (ii != null)
                    {
                        incidentCaptionLabel.Visible = true;
                        incidentLabel.Visible = true;

                        incidentCaptionLabel.Text = ii.GetTypeDescription();
                        incidentLabel.Text = ii.Text;
                    }
                }

            }

        }

        private void ApplyTerms(BowTieCaseFile caseFile)
        {
            if(caseFile == null)
                return;

          questionCaptionLabel.Text = caseFile.ToTerm(
              StringTable.GetResourceString(322182));

          answerCaptionLabel.Text = caseFile.ToTerm(
              StringTable.GetResourceString(322207));
        }

        private void ClearFields()
        {
            questionLabel.Text = "";
            answerLabel.Text = "";

            incidentControlLabel.Visible = false;
            incidentControlCaptionLabel.Visible = false;

            incidentControlLabel.Text = "";
            incidentControlCaptionLabel.Text = "";
            answerLabel.Text = "";

            incidentCaptionLabel.Visible = false;
            incidentLabel.Visible = false;

            incidentCaptionLabel.Text = "";
            incidentLabel.Text = "";
        }

        private void ShowMultipleValues()
        {
            string multipleValues = UiText.RiskAssessmentsControl_MultipleValues;

            questionLabel.Text = multipleValues;
            answerLabel.Text = multipleValues;

            incidentControlLabel.Text = multipleValues;
            incidentLabel.Text = multipleValues;
        }

#endregion

        #region Windows Form Designer generated code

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

        private void InitializeComponent()
        {
            this.answerCaptionLabel = new Label();
            this.questionCaptionLabel = new Label();
            this.questionLabel = new Label();
            this.answerLabel = new Label();
            this.incidentControlLabel = new Label();
            this.incidentControlCaptionLabel = new Label();
            this.incidentLabel = new Label();
            this.incidentCaptionLabel = new Label();
            this.SuspendLayout();
            this.answerCaptionLabel.Location = new Point(11, 61);
            this.answerCaptionLabel.Name = StringTable.GetResourceString(322268);
            this.answerCaptionLabel.Size = new Size(153, 31);
            this.answerCaptionLabel.TabIndex = 2;
            this.answerCaptionLabel.Text = StringTable.GetResourceString(322287);
            this.questionCaptionLabel.Location = new Point(11, 8);
            this.questionCaptionLabel.Name = StringTable.GetResourceString(322314);
            this.questionCaptionLabel.Size = new Size(153, 31);
            this.questionCaptionLabel.TabIndex = 0;
            this.questionCaptionLabel.Text = StringTable.GetResourceString(322337);
            this.questionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.questionLabel.BorderStyle = BorderStyle.FixedSingle;
            this.questionLabel.Font = new Font(StringTable.GetResourceString(7415), 8.25F,
                FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.questionLabel.Location = new Point(170, 8);
            this.questionLabel.Name = StringTable.GetResourceString(322356);
            this.questionLabel.Size = new Size(330, 45);
            this.questionLabel.TabIndex = 1;
            this.answerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.answerLabel.BorderStyle = BorderStyle.FixedSingle;
            this.answerLabel.Font = new Font(StringTable.GetResourceString(7415), 8.25F,
                FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.answerLabel.Location = new Point(170, 61);
            this.answerLabel.Name = StringTable.GetResourceString(322387);
            this.answerLabel.Size = new Size(330, 45);
            this.answerLabel.TabIndex = 3;
            this.incidentControlLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.incidentControlLabel.BorderStyle = BorderStyle.FixedSingle;
            this.incidentControlLabel.Location = new Point(170, 116);
            this.incidentControlLabel.Name = StringTable.GetResourceString(322414);
            this.incidentControlLabel.Size = new Size(330, 45);
            this.incidentControlLabel.TabIndex = 7;
            this.incidentControlCaptionLabel.Location = new Point(11, 116);
            this.incidentControlCaptionLabel.Name = StringTable.GetResourceString(322459);
            this.incidentControlCaptionLabel.Size = new Size(153, 31);
            this.incidentControlCaptionLabel.TabIndex = 6;
            this.incidentControlCaptionLabel.Text = StringTable.GetResourceString(322478);
            this.incidentLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.incidentLabel.BorderStyle = BorderStyle.FixedSingle;
            this.incidentLabel.Location = new Point(170, 170);
            this.incidentLabel.Name = StringTable.GetResourceString(322511);
            this.incidentLabel.Size = new Size(330, 67);
            this.incidentLabel.TabIndex = 9;
            this.incidentCaptionLabel.Location = new Point(11, 170);
            this.incidentCaptionLabel.Name = StringTable.GetResourceString(322542);
            this.incidentCaptionLabel.Size = new Size(153, 31);
            this.incidentCaptionLabel.TabIndex = 8;
            this.incidentCaptionLabel.Text = StringTable.GetResourceString(186566);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(500, 249);
            this.Controls.Add(this.incidentCaptionLabel);
            this.Controls.Add(this.incidentLabel);
            this.Controls.Add(this.incidentControlCaptionLabel);
            this.Controls.Add(this.incidentControlLabel);
            this.Controls.Add(this.answerLabel);
            this.Controls.Add(this.questionLabel);
            this.Controls.Add(this.questionCaptionLabel);
            this.Controls.Add(this.answerCaptionLabel);
            this.Name = StringTable.GetResourceString(322565);
            this.Size = new Size(500, 249);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
