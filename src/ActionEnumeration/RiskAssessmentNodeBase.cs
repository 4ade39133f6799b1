/*
 * Draws small colored risk-assessment labels along the bottom of a diagram node: one per risk
 * matrix, in an initial row and a residual row, and opens a risk-matrix editor for a chosen label.
 * InitializeShape creates sixteen labels (eight initial, eight residual), but only when the node
 * has an entity. ApplyColors and RefreshAll fill each label's text, tooltip and colors from the
 * entity's assessments and the case file's matrices. ApplyLayout first sets the bottom margin,
 * then runs the base layout, then positions the labels. The case file's display options decide
 * which rows appear, and only matrices with a non-empty name get a column. A value picked in the
 * editor dialog is written back to the matching assessment property inside a BeginEdit/EndEdit
 * pair.
 */
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
	/// <summary>
	/// Base for nodes whose entity carries eight initial and eight residual risk assessments.
	/// Subclasses set AlwaysShowLabels, and may override ComputeHeight and the two Show properties
	/// to change sizing or which rows appear.
	/// </summary>
	abstract class RiskAssessmentNodeBase : DiagramItem
	{
        /// <summary>
        /// Source of the diagram filter. It stays null when the text-only constructor is used, and
        /// DiagramFilter then falls back to a show-all filter.
        /// </summary>
        private readonly ActionCollector actionCollector;
        /// <summary>
        /// Initial-assessment labels: label n shows RiskAssessment n scored on RiskMatrix n. All
        /// stay null unless CreateLabels ran while Entity was non-null.
        /// </summary>
        private ColoredLabel initialLabel1;
        private ColoredLabel initialLabel2;
        private ColoredLabel initialLabel3;
        private ColoredLabel initialLabel4;
        private ColoredLabel initialLabel5;
        private ColoredLabel initialLabel6;
        private ColoredLabel initialLabel7;
        private ColoredLabel initialLabel8;
        /// <summary>
        /// Residual-assessment labels: label n shows ResidualRiskAssessment n on the same
        /// RiskMatrix n as initial label n, so both rows use the same columns.
        /// </summary>
        private ColoredLabel residualLabel1;
        private ColoredLabel residualLabel2;
        private ColoredLabel residualLabel3;
        private ColoredLabel residualLabel4;
        private ColoredLabel residualLabel5;
        private ColoredLabel residualLabel6;
        private ColoredLabel residualLabel7;
        private ColoredLabel residualLabel8;
        /// <summary>
        /// All sixteen labels, initial first, then residual. OnLayerChanged iterates this list, and
        /// RefreshAll checks it for null before adding labels to the document.
        /// </summary>
        private List<ColoredLabel> allLabels;

        /// <summary>
        /// Layout constants in diagram units. PositionLabels uses LabelWidth (17) for both sides of
        /// each square label, which gives a column step of 18 together with the margin of 1 it
        /// passes to PlaceLabel.
        /// </summary>
        protected const float BottomMargin2 = 4f;
        protected const float LabelPadding = 1f;
        protected const float LabelGap = 1f;
        protected const float LabelWidth = 17f;
        protected const float LabelHeight = 17f;

        /// <summary>
        /// When true, a label in an enabled column stays visible even if its display code is empty,
        /// so an empty assessment shows as a blank colored box instead of a gap.
        /// </summary>
        protected abstract bool AlwaysShowLabels
        {
            get;
        }

		/// <summary>
		/// Builds a node from text alone. actionCollector is not set here, so DiagramFilter returns
		/// the show-all fallback.
		/// </summary>
		public RiskAssessmentNodeBase(string text)
            : base(text)
			{
			}

        /// <summary>
        /// Keeps its own reference to the collector for DiagramFilter, besides passing it to the
        /// base constructor.
        /// </summary>
        protected RiskAssessmentNodeBase(GraphableEntity entity, IBowTieList list, ActionCollector actionCollector)
            : base(entity, list, actionCollector)
        {
            this.actionCollector = actionCollector;
        }

        /// <summary>
        /// Returns the collector's filter stack when a collector exists. Otherwise it builds a new
        /// ShowAll stack on every read, so changes made to that fallback object are lost by the
        /// next read.
        /// </summary>
        protected FilterStack DiagramFilter
        {
            get
            {
                ActionCollector collector = this.actionCollector;

                // A local copy is read once, so the null test and the return use the same
                // reference.
                if (collector != null)
                {
                    return collector.DiagramFilter;
                }
                else
                {
                    return new FilterStack(DiagramFilterMode.ShowAll);
                }
            }
        }
        
        /// <summary>
        /// The base shape is built first; the labels are then created, but only for a node that has
        /// an entity.
        /// </summary>
        protected override void InitializeShape()
        {
            base.InitializeShape();
            
            this.CreateLabels();
        }

        protected override void ApplyColors()
        {
            // Label fill and text colors come from the assessments, so the color pass also
            // refreshes label text and tooltips.
            base.ApplyColors();

            this.UpdateLabelTexts();
        }

        protected override void ApplyLayout()
        {
            // ComputeHeight stores the value that the BottomMargin override returns, before
            // base.ApplyLayout runs. PositionLabels comes last because it reads the node's
            // Position and Size after the base layout.
            this.ComputeHeight();
            base.ApplyLayout();

            this.PositionLabels();
        }

        /// <summary>
        /// Backing value for the BottomMargin override. It is 0 until ComputeHeight first runs.
        /// </summary>
        private int bottomMargin;
        protected override int BottomMargin
        {
            get { return this.bottomMargin; }
        }
        
        /// <summary>
        /// Starts from the base class margin and doubles it when both rows are shown, to make room
        /// for the second row of labels. For example, a base margin of 20 becomes 40, while one row
        /// or none keeps 20.
        /// </summary>
        protected virtual void ComputeHeight()
        {
            // base.BottomMargin reads the parent's value, not this override, so repeated layouts
            // do not keep doubling.
            this.bottomMargin = base.BottomMargin;

            if (this.ShowBothAssessments)
            {
                this.bottomMargin *= 2;
            }
        }

        /// <summary>
        /// True only when both rows are enabled. It drives the doubled margin and the upward shift
        /// of the initial row in PositionLabels.
        /// </summary>
        protected bool ShowBothAssessments
        {
            get { return this.ShowInitialAssessments && this.ShowResidualAssessments; }
        }
        
        /// <summary>
        /// The initial row needs three things: an entity inside a case file, hazard assessments not
        /// shown on the top event, and a hazard display mode that includes the Initial flag.
        /// </summary>
        protected virtual bool ShowInitialAssessments
        {
            get
            {
                // With no entity or no owning case file there are no options to read, so the row
                // is treated as off.
                if (this.Entity == null || this.Entity.OwningBowTieCaseFile == null)
                {
                    return false;
                }
                
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                // The mode is tested bitwise, so a mode that combines Initial and Residual enables
                // both rows.
                return !options.ShowHazardRiskAssessmentsOnTopEvent && (options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            }
        }

        /// <summary>
        /// Same rule as ShowInitialAssessments, but it tests the Residual flag.
        /// </summary>
        protected virtual bool ShowResidualAssessments
        {
            get
            {
                if (this.Entity == null || this.Entity.OwningBowTieCaseFile == null)
                {
                    return false;
                }
                
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return !options.ShowHazardRiskAssessmentsOnTopEvent && (options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }
        }

        /// <summary>
        /// After the base refresh, this rewrites label contents and re-adds every label to the
        /// document layer.
        /// </summary>
        public override void RefreshAll()
        {
            base.RefreshAll();
            
            this.UpdateLabelTexts();
            // The labels exist only if CreateLabels ran with an entity; when they were never
            // created, the add step is skipped.
            if (this.allLabels != null)
            {
                this.AddLabelsToDocument();
            }
        }
        
		/// <summary>
		/// Adds all sixteen labels to the node's document layer, initial row first. Callers must
		/// make sure the labels exist, as RefreshAll does through its allLabels check.
		/// </summary>
		private void AddLabelsToDocument()
         {
            this.initialLabel1.AddToDocumentLayer(Document);
			this.initialLabel2.AddToDocumentLayer(Document);
			this.initialLabel3.AddToDocumentLayer(Document);
			this.initialLabel4.AddToDocumentLayer(Document);
			this.initialLabel5.AddToDocumentLayer(Document);
			this.initialLabel6.AddToDocumentLayer(Document);
			this.initialLabel7.AddToDocumentLayer(Document);
			this.initialLabel8.AddToDocumentLayer(Document);
			this.residualLabel1.AddToDocumentLayer(Document);
			this.residualLabel2.AddToDocumentLayer(Document);
			this.residualLabel3.AddToDocumentLayer(Document);
			this.residualLabel4.AddToDocumentLayer(Document);
			this.residualLabel5.AddToDocumentLayer(Document);
			this.residualLabel6.AddToDocumentLayer(Document);
			this.residualLabel7.AddToDocumentLayer(Document);
			this.residualLabel8.AddToDocumentLayer(Document);
		}
		
        /// <summary>
        /// Creates sixteen labels owned by this node, only when there is an entity. Without one,
        /// every label field and allLabels stay null, and the other methods check Entity before
        /// using them.
        /// </summary>
        private void CreateLabels()
         {
            if (this.Entity != null)
               {
	         
					this.initialLabel1 = new ColoredLabel(this);
					this.initialLabel2 = new ColoredLabel(this);
					this.initialLabel3 = new ColoredLabel(this);
					this.initialLabel4 = new ColoredLabel(this);
					this.initialLabel5 = new ColoredLabel(this);
					this.initialLabel6 = new ColoredLabel(this);
					this.initialLabel7 = new ColoredLabel(this);
					this.initialLabel8 = new ColoredLabel(this);
					this.residualLabel1 = new ColoredLabel(this);
					this.residualLabel2 = new ColoredLabel(this);
					this.residualLabel3 = new ColoredLabel(this);
					this.residualLabel4 = new ColoredLabel(this);
					this.residualLabel5 = new ColoredLabel(this);
					this.residualLabel6 = new ColoredLabel(this);
					this.residualLabel7 = new ColoredLabel(this);
					this.residualLabel8 = new ColoredLabel(this);
					// The list follows the field order. Code here only iterates it and never
					// indexes it, so the order has no effect on layout.
					this.allLabels =  new List<ColoredLabel>() {
						this.initialLabel1,
						this.initialLabel2,
						this.initialLabel3,
						this.initialLabel4,
						this.initialLabel5,
						this.initialLabel6,
						this.initialLabel7,
						this.initialLabel8,
						this.residualLabel1,
						this.residualLabel2,
						this.residualLabel3,
						this.residualLabel4,
						this.residualLabel5,
						this.residualLabel6,
						this.residualLabel7,
						this.residualLabel8
					};
				}
         }
		
		/// <summary>
		/// Passes each layer change on to every label so the labels follow the node between layers.
		/// It is gated on Entity, the same condition under which CreateLabels made the labels.
		/// </summary>
		protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
         {
            base.OnLayerChanged(oldlayer, newlayer, mainObj);

            if (this.Entity != null)
               {
				  foreach (ColoredLabel label in this.allLabels)
                  {
                      label.HandleLayerChanged(oldlayer, newlayer, mainObj);
                  }
               }
         }
        
        /// <summary>
        /// Sets a label's tooltip from the matrix name and the assessment description, and adds the
        /// display code and its risk description when the assessment has a code. When tooltips are
        /// off in the application settings, the tooltip is cleared instead.
        /// </summary>
        private void UpdateToolTip(ColoredLabel label, RiskMatrixData matrix, string assessment, string description)
        {
            if (ApplicationSettings.Instance.ShowTooltips)
            {
                // Fallback text for an assessment with no display code: the matrix name and the
                // description joined by two resource strings.
                string str = matrix.MatrixName + StringTable.GetResourceString(9878) + description + StringTable.GetResourceString(9883);

                // The display code is the text the label itself shows, so the tooltip gives the
                // fuller form only when the label is not blank.
                string code = matrix.GetAssessmentDisplayCode(assessment);
                if (code != "")
                {
                    // Passes matrix name, description, code and the matrix's risk description for
                    // this assessment as format arguments 0 to 3.
                    str = string.Format(StringTable.GetResourceString(290873), matrix.MatrixName, description, code, matrix.GetRiskAssessmentDescription(assessment));
                }

                label.ToolTip = str;
            }
            else
                label.ToolTip = "";
        }

        /// <summary>
        /// Fills both label rows from the entity's assessments. It is public, and is called from
        /// ApplyColors and RefreshAll. It needs the entity to implement IHasRiskAssessments and to
        /// belong to a case file, and it needs the labels to exist.
        /// </summary>
        public void UpdateLabelTexts()
         {
            if (this.Entity == null)
                return;
            
            DiagramDisplayOptions tDOptions = this.Entity.OwningBowTieCaseFile.DisplayOptions;
            // Direct cast: an entity that does not implement IHasRiskAssessments throws
            // InvalidCastException here.
            IHasRiskAssessments tEntity = (IHasRiskAssessments)this.Entity;
            BowTieCaseFile tCaseFile = this.Entity.OwningBowTieCaseFile;
            // Starting colors for the two out variables. GetRiskAssessmentColors overwrites both
            // for each shown label.
            System.Drawing.Color pCol = this.FixColor(Color.White);
            System.Drawing.Color tCol = this.FixColor(Color.White);

            // Enabled row: for each slot n, the label text is the display code of RiskAssessment n
            // on RiskMatrix n. The tooltip uses the initial description, and the matrix supplies
            // fill and text colors, each passed through FixColor.
            if (this.ShowInitialAssessments)
               {
                  this.initialLabel1.Text = tCaseFile.RiskMatrix1.GetAssessmentDisplayCode(tEntity.RiskAssessment1);
                  this.UpdateToolTip(initialLabel1, tCaseFile.RiskMatrix1, tEntity.RiskAssessment1, tEntity.InitialRiskAssessmentDescription);
                  // The same matrix and assessment pair gives both the code and the colors, so
                  // text and color always agree for a label.
                  tCaseFile.RiskMatrix1.GetRiskAssessmentColors(tEntity.RiskAssessment1, out pCol, out tCol);
                  this.initialLabel1.FillColor = this.FixColor(pCol);
                  this.initialLabel1.TextColor = this.FixColor(tCol);
                  this.initialLabel2.Text = tCaseFile.RiskMatrix2.GetAssessmentDisplayCode(tEntity.RiskAssessment2);
                  this.UpdateToolTip(initialLabel2, tCaseFile.RiskMatrix2, tEntity.RiskAssessment2, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix2.GetRiskAssessmentColors(tEntity.RiskAssessment2, out pCol, out tCol);
                  this.initialLabel2.FillColor = this.FixColor(pCol);
                  this.initialLabel2.TextColor = this.FixColor(tCol);
                  this.initialLabel3.Text = tCaseFile.RiskMatrix3.GetAssessmentDisplayCode(tEntity.RiskAssessment3);
                  this.UpdateToolTip(initialLabel3, tCaseFile.RiskMatrix3, tEntity.RiskAssessment3, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix3.GetRiskAssessmentColors(tEntity.RiskAssessment3, out pCol, out tCol);
                  this.initialLabel3.FillColor = this.FixColor(pCol);
                  this.initialLabel3.TextColor = this.FixColor(tCol);
                  this.initialLabel4.Text = tCaseFile.RiskMatrix4.GetAssessmentDisplayCode(tEntity.RiskAssessment4);
                  this.UpdateToolTip(initialLabel4, tCaseFile.RiskMatrix4, tEntity.RiskAssessment4, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix4.GetRiskAssessmentColors(tEntity.RiskAssessment4, out pCol, out tCol);
                  this.initialLabel4.FillColor = this.FixColor(pCol);
                  this.initialLabel4.TextColor = this.FixColor(tCol);
                  this.initialLabel5.Text = tCaseFile.RiskMatrix5.GetAssessmentDisplayCode(tEntity.RiskAssessment5);
                  this.UpdateToolTip(initialLabel5, tCaseFile.RiskMatrix5, tEntity.RiskAssessment5, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix5.GetRiskAssessmentColors(tEntity.RiskAssessment5, out pCol, out tCol);
                  this.initialLabel5.FillColor = this.FixColor(pCol);
                  this.initialLabel5.TextColor = this.FixColor(tCol);
                  this.initialLabel6.Text = tCaseFile.RiskMatrix6.GetAssessmentDisplayCode(tEntity.RiskAssessment6);
                  this.UpdateToolTip(initialLabel6, tCaseFile.RiskMatrix6, tEntity.RiskAssessment6, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix6.GetRiskAssessmentColors(tEntity.RiskAssessment6, out pCol, out tCol);
                  this.initialLabel6.FillColor = this.FixColor(pCol);
                  this.initialLabel6.TextColor = this.FixColor(tCol);
                  this.initialLabel7.Text = tCaseFile.RiskMatrix7.GetAssessmentDisplayCode(tEntity.RiskAssessment7);
                  this.UpdateToolTip(initialLabel7, tCaseFile.RiskMatrix7, tEntity.RiskAssessment7, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix7.GetRiskAssessmentColors(tEntity.RiskAssessment7, out pCol, out tCol);
                  this.initialLabel7.FillColor = this.FixColor(pCol);
                  this.initialLabel7.TextColor = this.FixColor(tCol);
                  this.initialLabel8.Text = tCaseFile.RiskMatrix8.GetAssessmentDisplayCode(tEntity.RiskAssessment8);
                  this.UpdateToolTip(initialLabel8, tCaseFile.RiskMatrix8, tEntity.RiskAssessment8, tEntity.InitialRiskAssessmentDescription);
                  tCaseFile.RiskMatrix8.GetRiskAssessmentColors(tEntity.RiskAssessment8, out pCol, out tCol);
                  this.initialLabel8.FillColor = this.FixColor(pCol);
                  this.initialLabel8.TextColor = this.FixColor(tCol);
               }
            else
               {
                  // Disabled row: each label's text and tooltip are cleared and both colors set to
                  // white through FixColor. This stops values from an earlier enabled state from
                  // lingering when the display options change.
                  this.initialLabel1.Text = "";
                  this.initialLabel1.ToolTip = "";
                  this.initialLabel1.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel1.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel2.Text = "";
                  this.initialLabel2.ToolTip = "";
                  this.initialLabel2.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel2.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel3.Text = "";
                  this.initialLabel3.ToolTip = "";
                  this.initialLabel3.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel3.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel4.Text = "";
                  this.initialLabel4.ToolTip = "";
                  this.initialLabel4.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel4.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel5.Text = "";
                  this.initialLabel5.ToolTip = "";
                  this.initialLabel5.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel5.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel6.Text = "";
                  this.initialLabel6.ToolTip = "";
                  this.initialLabel6.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel6.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel7.Text = "";
                  this.initialLabel7.ToolTip = "";
                  this.initialLabel7.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel7.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel8.Text = "";
                  this.initialLabel8.ToolTip = "";
                  this.initialLabel8.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.initialLabel8.TextColor = this.FixColor(System.Drawing.Color.White);
               }

            // Resets the color variables before the residual row.
            pCol = this.FixColor(Color.White);
            tCol = this.FixColor(Color.White);

            // The residual row mirrors the initial one. It reads ResidualRiskAssessment n and the
            // residual description, still scored on RiskMatrix n.
            if (this.ShowResidualAssessments)
               {
                  this.residualLabel1.Text = tCaseFile.RiskMatrix1.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment1);
                  this.UpdateToolTip(residualLabel1, tCaseFile.RiskMatrix1, tEntity.ResidualRiskAssessment1, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix1.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment1, out pCol, out tCol);
                  this.residualLabel1.FillColor = this.FixColor(pCol);
                  this.residualLabel1.TextColor = this.FixColor(tCol);
                  this.residualLabel2.Text = tCaseFile.RiskMatrix2.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment2);
                  this.UpdateToolTip(residualLabel2, tCaseFile.RiskMatrix2, tEntity.ResidualRiskAssessment2, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix2.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment2, out pCol, out tCol);
                  this.residualLabel2.FillColor = this.FixColor(pCol);
                  this.residualLabel2.TextColor = this.FixColor(tCol);
                  this.residualLabel3.Text = tCaseFile.RiskMatrix3.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment3);
                  this.UpdateToolTip(residualLabel3, tCaseFile.RiskMatrix3, tEntity.ResidualRiskAssessment3, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix3.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment3, out pCol, out tCol);
                  this.residualLabel3.FillColor = this.FixColor(pCol);
                  this.residualLabel3.TextColor = this.FixColor(tCol);
                  this.residualLabel4.Text = tCaseFile.RiskMatrix4.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment4);
                  this.UpdateToolTip(residualLabel4, tCaseFile.RiskMatrix4, tEntity.ResidualRiskAssessment4, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix4.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment4, out pCol, out tCol);
                  this.residualLabel4.FillColor = this.FixColor(pCol);
                  this.residualLabel4.TextColor = this.FixColor(tCol);
                  this.residualLabel5.Text = tCaseFile.RiskMatrix5.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment5);
                  this.UpdateToolTip(residualLabel5, tCaseFile.RiskMatrix5, tEntity.ResidualRiskAssessment5, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix5.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment5, out pCol, out tCol);
                  this.residualLabel5.FillColor = this.FixColor(pCol);
                  this.residualLabel5.TextColor = this.FixColor(tCol);
                  this.residualLabel6.Text = tCaseFile.RiskMatrix6.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment6);
                  this.UpdateToolTip(residualLabel6, tCaseFile.RiskMatrix6, tEntity.ResidualRiskAssessment6, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix6.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment6, out pCol, out tCol);
                  this.residualLabel6.FillColor = this.FixColor(pCol);
                  this.residualLabel6.TextColor = this.FixColor(tCol);
                  this.residualLabel7.Text = tCaseFile.RiskMatrix7.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment7);
                  this.UpdateToolTip(residualLabel7, tCaseFile.RiskMatrix7, tEntity.ResidualRiskAssessment7, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix7.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment7, out pCol, out tCol);
                  this.residualLabel7.FillColor = this.FixColor(pCol);
                  this.residualLabel7.TextColor = this.FixColor(tCol);
                  this.residualLabel8.Text = tCaseFile.RiskMatrix8.GetAssessmentDisplayCode(tEntity.ResidualRiskAssessment8);
                  this.UpdateToolTip(residualLabel8, tCaseFile.RiskMatrix8, tEntity.ResidualRiskAssessment8, tEntity.ResidualRiskAssessmentDescription);
                  tCaseFile.RiskMatrix8.GetRiskAssessmentColors(tEntity.ResidualRiskAssessment8, out pCol, out tCol);
                  this.residualLabel8.FillColor = this.FixColor(pCol);
                  this.residualLabel8.TextColor = this.FixColor(tCol);
               }
            else
               {
                  // Blanked in the same way as a disabled initial row.
                  this.residualLabel1.Text = "";
                  this.residualLabel1.ToolTip = "";
                  this.residualLabel1.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel1.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel2.Text = "";
                  this.residualLabel2.ToolTip = "";
                  this.residualLabel2.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel2.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel3.Text = "";
                  this.residualLabel3.ToolTip = "";
                  this.residualLabel3.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel3.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel4.Text = "";
                  this.residualLabel4.ToolTip = "";
                  this.residualLabel4.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel4.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel5.Text = "";
                  this.residualLabel5.ToolTip = "";
                  this.residualLabel5.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel5.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel6.Text = "";
                  this.residualLabel6.ToolTip = "";
                  this.residualLabel6.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel6.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel7.Text = "";
                  this.residualLabel7.ToolTip = "";
                  this.residualLabel7.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel7.TextColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel8.Text = "";
                  this.residualLabel8.ToolTip = "";
                  this.residualLabel8.FillColor = this.FixColor(System.Drawing.Color.White);
                  this.residualLabel8.TextColor = this.FixColor(System.Drawing.Color.White);
               }
         }
        
        /// <summary>
        /// Lays out the two rows along the bottom of the node, centered across its width. Only
        /// matrices with a non-empty name get a column, and both rows start from the same left
        /// edge, so residual label n sits under initial label n.
        /// </summary>
        private void PositionLabels()
         {
            if (this.Entity != null)
               {
                  // Counts the named matrices. The count sets the width used for centering, and
                  // the same per-matrix flags decide which columns advance the x position below.
                  int tNumMatrices = 0;
                  bool bool_tMatnameNotEmpty1 = this.Entity.OwningBowTieCaseFile.RiskMatrix1.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty1)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty2 = this.Entity.OwningBowTieCaseFile.RiskMatrix2.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty2)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty3 = this.Entity.OwningBowTieCaseFile.RiskMatrix3.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty3)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty4 = this.Entity.OwningBowTieCaseFile.RiskMatrix4.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty4)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty5 = this.Entity.OwningBowTieCaseFile.RiskMatrix5.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty5)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty6 = this.Entity.OwningBowTieCaseFile.RiskMatrix6.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty6)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty7 = this.Entity.OwningBowTieCaseFile.RiskMatrix7.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty7)
                     tNumMatrices++;
                  bool bool_tMatnameNotEmpty8 = this.Entity.OwningBowTieCaseFile.RiskMatrix8.MatrixName.Length > 0;
                  if (bool_tMatnameNotEmpty8)
                     tNumMatrices++;

                  // Labels are square: LabelWidth gives both the side length and the row height.
                  var tRMRAMtxWidth = LabelWidth;

                  // Gap between columns, passed to PlaceLabel as its padding.
                  var tMarginSpace = 1;
                  // Left offset that centers n columns plus 7 units in the node. For example,
                  // Width 120 with 3 named matrices gives (120 - (3 * 17 + 7)) / 2 = 31.
                  float tLeft = (this.Width - (tNumMatrices * tRMRAMtxWidth + 7f)) / 2;
                  // Top edge of the bottom row, 4 units above the node's bottom. With Position.Y
                  // 100 and height 60 it is 100 + 60 - 17 - 4 = 139.
                  float tRAMtxTop = this.Position.Y + this.Size.Height - tRMRAMtxWidth - 4;
                  float tRMRAMtxTop = tRAMtxTop;
                  // With both rows shown, the initial row moves up one label plus one unit (18),
                  // for example from 139 to 121. The residual row keeps the bottom position.
                  if (this.ShowBothAssessments)
                     {
                        tRAMtxTop -= (tRMRAMtxWidth + 1);
                     }
                  System.Drawing.SizeF tRMRAMtxSize = new System.Drawing.SizeF(tRMRAMtxWidth, tRMRAMtxWidth);
                  // Offsets are relative to the node, so Position.X is added to get the first
                  // column's document x.
                  float tRAMtxLeft = this.Position.X + tLeft;
                  float tRAMtxY = tRAMtxTop;
                  // Each call returns 18 (width 17 plus margin 1) when its column is enabled and 0
                  // otherwise, so unnamed matrices leave no gap. An enabled column whose label is
                  // hidden for empty text still uses its 18 units, leaving a blank space.
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel1, this.ShowInitialAssessments && bool_tMatnameNotEmpty1, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel2, this.ShowInitialAssessments && bool_tMatnameNotEmpty2, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel3, this.ShowInitialAssessments && bool_tMatnameNotEmpty3, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel4, this.ShowInitialAssessments && bool_tMatnameNotEmpty4, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel5, this.ShowInitialAssessments && bool_tMatnameNotEmpty5, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel6, this.ShowInitialAssessments && bool_tMatnameNotEmpty6, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel7, this.ShowInitialAssessments && bool_tMatnameNotEmpty7, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.initialLabel8, this.ShowInitialAssessments && bool_tMatnameNotEmpty8, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);

                  // Goes back to the same starting x so the residual columns line up with the
                  // initial ones.
                  tRAMtxLeft = this.Position.X + tLeft;
                  tRAMtxY = tRMRAMtxTop;
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel1, this.ShowResidualAssessments && bool_tMatnameNotEmpty1, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel2, this.ShowResidualAssessments && bool_tMatnameNotEmpty2, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel3, this.ShowResidualAssessments && bool_tMatnameNotEmpty3, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel4, this.ShowResidualAssessments && bool_tMatnameNotEmpty4, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel5, this.ShowResidualAssessments && bool_tMatnameNotEmpty5, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel6, this.ShowResidualAssessments && bool_tMatnameNotEmpty6, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel7, this.ShowResidualAssessments && bool_tMatnameNotEmpty7, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);
                  
                  tRAMtxLeft += this.PlaceLabel(this.residualLabel8, this.ShowResidualAssessments && bool_tMatnameNotEmpty8, tMarginSpace, LabelWidth, this.AlwaysShowLabels, tRMRAMtxSize, tRAMtxLeft, tRAMtxY);

                  // Repaints the views after the labels have moved.
                  this.InvalidateViews();
               }
         }
        
        /// <summary>
        /// Sets a label's visibility, size and position, and returns how far the next label moves
        /// right. Size and position are set even when the label ends up hidden.
        /// </summary>
        private float PlaceLabel(ColoredLabel label, bool show, float padding, float width, bool alwaysShow, System.Drawing.SizeF size, float left, float top)
        {
            // Visible needs show plus either non-empty text or alwaysShow. For example, show true
            // with empty text and alwaysShow false hides the label.
            var tVisible = show && (label.Text != "" || alwaysShow);
            label.Visible = tVisible;
            label.Size = size;
            label.Position = new System.Drawing.PointF(left, top);
            
            // The advance depends only on show, not on visibility. Show true with width 17 and
            // padding 1 returns 18; show false returns 0.
            return show ? width + padding : 0;
        }

        /// <summary>
        /// Entry point for opening the editor for one of this node's labels. owner parents the
        /// modal dialog.
        /// </summary>
        internal void ShowAssessmentEditor(System.Windows.Forms.IWin32Window owner, ColoredLabel label)
        {
            this.EditRiskAssessment(owner, label);
        }
        
        /// <summary>
        /// Edit Risk Assessment.
        /// </summary>
        private void EditRiskAssessment(System.Windows.Forms.IWin32Window owner, ColoredLabel label)
         {
            Entity tEntity = this.Entity;
            IHasRiskAssessments tHRAItem = tEntity as IHasRiskAssessments;
            
            if (tEntity == null)
                return;
            
            BowTieCaseFile tCaseFile = tEntity.OwningBowTieCaseFile;
            RiskMatrixData tMatrix = null;
            string tAssessment = "";
            // Slots 1-8 select an initial assessment; slots 9-16 select the residual one on matrix
            // (slot minus 8). Slot 0 means the label is not one of this node's, and no dialog
            // opens.
            int tTextBoxNumber = 0;
            // Labels are matched by reference, so only instances created by this node's
            // CreateLabels are recognized.
            if (label == initialLabel1)
               {
                  tTextBoxNumber = 1;
                  tMatrix = tCaseFile.RiskMatrix1;
                  tAssessment = tHRAItem.RiskAssessment1;
               }
            else if (label == initialLabel2)
               {
                  tTextBoxNumber = 2;
                  tMatrix = tCaseFile.RiskMatrix2;
                  tAssessment = tHRAItem.RiskAssessment2;
               }
            else if (label == initialLabel3)
               {
                  tTextBoxNumber = 3;
                  tMatrix = tCaseFile.RiskMatrix3;
                  tAssessment = tHRAItem.RiskAssessment3;
               }
            else if (label == initialLabel4)
               {
                  tTextBoxNumber = 4;
                  tMatrix = tCaseFile.RiskMatrix4;
                  tAssessment = tHRAItem.RiskAssessment4;
               }
            else if (label == initialLabel5)
               {
                  tTextBoxNumber = 5;
                  tMatrix = tCaseFile.RiskMatrix5;
                  tAssessment = tHRAItem.RiskAssessment5;
               }
            else if (label == initialLabel6)
               {
                  tTextBoxNumber = 6;
                  tMatrix = tCaseFile.RiskMatrix6;
                  tAssessment = tHRAItem.RiskAssessment6;
               }
            else if (label == initialLabel7)
               {
                  tTextBoxNumber = 7;
                  tMatrix = tCaseFile.RiskMatrix7;
                  tAssessment = tHRAItem.RiskAssessment7;
               }
            else if (label == initialLabel8)
               {
                  tTextBoxNumber = 8;
                  tMatrix = tCaseFile.RiskMatrix8;
                  tAssessment = tHRAItem.RiskAssessment8;
               }
            else if (label == residualLabel1)
               {
                  // Residual slots reuse the same matrices: slot 9 pairs residualLabel1 with
                  // RiskMatrix1.
                  tTextBoxNumber = 9;
                  tMatrix = tCaseFile.RiskMatrix1;
                  tAssessment = tHRAItem.ResidualRiskAssessment1;
               }
            else if (label == residualLabel2)
               {
                  tTextBoxNumber = 10;
                  tMatrix = tCaseFile.RiskMatrix2;
                  tAssessment = tHRAItem.ResidualRiskAssessment2;
               }
            else if (label == residualLabel3)
               {
                  tTextBoxNumber = 11;
                  tMatrix = tCaseFile.RiskMatrix3;
                  tAssessment = tHRAItem.ResidualRiskAssessment3;
               }
            else if (label == residualLabel4)
               {
                  tTextBoxNumber = 12;
                  tMatrix = tCaseFile.RiskMatrix4;
                  tAssessment = tHRAItem.ResidualRiskAssessment4;
               }
            else if (label == residualLabel5)
               {
                  tTextBoxNumber = 13;
                  tMatrix = tCaseFile.RiskMatrix5;
                  tAssessment = tHRAItem.ResidualRiskAssessment5;
               }
            else if (label == residualLabel6)
               {
                  tTextBoxNumber = 14;
                  tMatrix = tCaseFile.RiskMatrix6;
                  tAssessment = tHRAItem.ResidualRiskAssessment6;
               }
            else if (label == residualLabel7)
               {
                  tTextBoxNumber = 15;
                  tMatrix = tCaseFile.RiskMatrix7;
                  tAssessment = tHRAItem.ResidualRiskAssessment7;
               }
            else if (label == residualLabel8)
            {
                tTextBoxNumber = 16;
                tMatrix = tCaseFile.RiskMatrix8;
                tAssessment = tHRAItem.ResidualRiskAssessment8;
            }

            // Skips the dialog when the label matched none of the sixteen.
            if (tTextBoxNumber > 0)
            {
                // The dialog is disposed when the using block ends, after the chosen code has been
                // read back.
                using (RiskMatrixForm raEditor = new RiskMatrixForm())
                   {
                      // The editor opens read-only for a read-only entity, or for a hazard whose
                      // assessment is set from its consequences. The value can still be viewed.
                      raEditor.IsReadOnly = this.Entity == null || this.Entity.IsReadOnly || ((this.Entity is Hazard) && ((Hazard)this.Entity).SetRAFromConsequences);
                      raEditor.CurrentMatrix = tMatrix;
                      // Preselects the current code, and hands the dialog the case file's custom
                      // colors.
                      raEditor.SelectedCellCode = tAssessment;
                      raEditor.CustomColors = tCaseFile.CustomColors;

                      // Shown modally; the method waits here until the dialog closes.
                      var tResult = raEditor.ShowDialog(owner);
                      // Writes only when the result is OK, and checks IsReadOnly again, so a
                      // read-only entity stays unchanged even if the dialog returns OK.
                      if (tResult == System.Windows.Forms.DialogResult.OK && !this.Entity.IsReadOnly)
                      {
                         // BeginEdit and EndEdit wrap the single property write for this slot.
                         this.Entity.BeginEdit();
                         // The slot number found above picks the property to set. Only values 1 to
                         // 16 reach here, because of the earlier greater-than-zero check.
                         switch (tTextBoxNumber)
                            {
                            
                               case 1:
                                  tHRAItem.RiskAssessment1 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 2:
                                  tHRAItem.RiskAssessment2 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 3:
                                  tHRAItem.RiskAssessment3 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 4:
                                  tHRAItem.RiskAssessment4 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 5:
                                  tHRAItem.RiskAssessment5 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 6:
                                  tHRAItem.RiskAssessment6 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 7:
                                  tHRAItem.RiskAssessment7 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 8:
                                  tHRAItem.RiskAssessment8 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 9:
                                  tHRAItem.ResidualRiskAssessment1 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 10:
                                  tHRAItem.ResidualRiskAssessment2 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 11:
                                  tHRAItem.ResidualRiskAssessment3 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 12:
                                  tHRAItem.ResidualRiskAssessment4 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 13:
                                  tHRAItem.ResidualRiskAssessment5 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 14:
                                  tHRAItem.ResidualRiskAssessment6 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 15:
                                  tHRAItem.ResidualRiskAssessment7 = raEditor.SelectedCellCode;
                                  break;
                               
                               
                               case 16:
                                  tHRAItem.ResidualRiskAssessment8 = raEditor.SelectedCellCode;
                                  break;

                            }

                         // Closes the edit begun above, after the one assessment property has been
                         // set.
                         this.Entity.EndEdit();
                      }
                   }
            }
         }
    }
}
