using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class PerformanceEditor : UserControl, IEntityEditor
    {
        #region Member Variables

        private EditorHelper entityEditorHelper;


        private Label effectivenessLabel;
        private Label effectivenessCaptionLabel;
        private Label orgUnitLabel;
        private Label orgUnitCaptionLabel;
        private Label parentLabel;
        private Label parentCaptionLabel;
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();

        private IContainer components = null;

        #endregion

        #region Contructor

        public PerformanceEditor()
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

        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
            ApplyTerms(Config.Inst.CurrentFile);
            ClearFields();

            if (entities.Count > 0)
            {
                if (entities.Count > 1)
                    ShowMultipleValues();

                EntityPropertyInfo[] entityPropertyInfoArray =
                        Entity.GetCommonEntityPropertyValues(entities);

                Performance performance = (Performance)entities[0];

                foreach (EntityPropertyInfo info in entityPropertyInfoArray)
                {
                    if (info.PropertyName == StringTable.GetResourceString(322612))
                    {
                        effectivenessLabel.Text = performance.Effectiveness.Description;
                    }
                    else if (info.PropertyName ==
                        StringTable.GetResourceString(154971))
                    {
                        orgUnitLabel.Text = performance.OrgUnit.Description;
                    }
                }

                Entity commonParent = performance.Parent;

                foreach (Entity e in entities)
                {
                    if (e.Parent != commonParent)
                    {
                        commonParent = null;
                        break;
                    }
                }

                if (commonParent != null)
                {
                    parentCaptionLabel.Text = commonParent.GetTypeDescription();
                    parentLabel.Text = commonParent.Text;

                    parentLabel.Visible = true;
                    parentCaptionLabel.Visible = true;
                }
            }
        }

        private void ApplyTerms(BowTieCaseFile caseFile)
        {
            if (caseFile == null)
                return;

            orgUnitCaptionLabel.Text = caseFile.ToTerm(
                StringTable.GetResourceString(322639));

            effectivenessCaptionLabel.Text = caseFile.ToTerm(
                StringTable.GetResourceString(322686));

            parentCaptionLabel.Text = "";
        }

        private void ClearFields()
        {
            orgUnitLabel.Text = "";
            effectivenessLabel.Text = "";
            parentLabel.Text = "";
        }

        private void ShowMultipleValues()
        {
            string multipleValues = UiText.RiskAssessmentsControl_MultipleValues;

            orgUnitLabel.Text = multipleValues;
            effectivenessLabel.Text = multipleValues;
            effectivenessLabel.Text = multipleValues;
            parentLabel.Text = multipleValues;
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
            this.effectivenessLabel = new Label();
            this.effectivenessCaptionLabel = new Label();
            this.orgUnitLabel = new Label();
            this.orgUnitCaptionLabel = new Label();
            this.parentLabel = new Label();
            this.parentCaptionLabel = new Label();
            this.SuspendLayout();
            this.effectivenessLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.effectivenessLabel.BorderStyle = BorderStyle.FixedSingle;
            this.effectivenessLabel.Location = new Point(167, 117);
            this.effectivenessLabel.Name = StringTable.GetResourceString(322745);
            this.effectivenessLabel.Size = new Size(330, 31);
            this.effectivenessLabel.TabIndex = 3;
            this.effectivenessLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.effectivenessCaptionLabel.Location = new Point(15, 117);
            this.effectivenessCaptionLabel.Name = StringTable.GetResourceString(322786);
            this.effectivenessCaptionLabel.Size = new Size(136, 31);
            this.effectivenessCaptionLabel.TabIndex = 2;
            this.effectivenessCaptionLabel.Text = StringTable.GetResourceString(322819);
            this.effectivenessCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.orgUnitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.orgUnitLabel.BorderStyle = BorderStyle.FixedSingle;
            this.orgUnitLabel.Location = new Point(167, 81);
            this.orgUnitLabel.Name = StringTable.GetResourceString(322848);
            this.orgUnitLabel.Size = new Size(330, 31);
            this.orgUnitLabel.TabIndex = 1;
            this.orgUnitLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.orgUnitCaptionLabel.Location = new Point(15, 81);
            this.orgUnitCaptionLabel.Name = StringTable.GetResourceString(322885);
            this.orgUnitCaptionLabel.Size = new Size(136, 31);
            this.orgUnitCaptionLabel.TabIndex = 0;
            this.orgUnitCaptionLabel.Text = StringTable.GetResourceString(322906);
            this.orgUnitCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.parentLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.parentLabel.BorderStyle = BorderStyle.FixedSingle;
            this.parentLabel.Location = new Point(167, 9);
            this.parentLabel.Name = StringTable.GetResourceString(322923);
            this.parentLabel.Size = new Size(330, 62);
            this.parentLabel.TabIndex = 10;
            this.parentLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.parentCaptionLabel.Location = new Point(15, 11);
            this.parentCaptionLabel.Name = StringTable.GetResourceString(322459);
            this.parentCaptionLabel.Size = new Size(136, 31);
            this.parentCaptionLabel.TabIndex = 9;
            this.parentCaptionLabel.Text = StringTable.GetResourceString(322950);
            this.parentCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(483, 152);
            this.Controls.Add(this.parentCaptionLabel);
            this.Controls.Add(this.parentLabel);
            this.Controls.Add(this.orgUnitLabel);
            this.Controls.Add(this.orgUnitCaptionLabel);
            this.Controls.Add(this.effectivenessLabel);
            this.Controls.Add(this.effectivenessCaptionLabel);
            this.Name = StringTable.GetResourceString(322979);
            this.Size = new Size(500, 168);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
