/*
 * Draws a consequence entity as a risk-assessment node with a red fill and white hatch colour on
 * the inherited body frame. It reads the owning case file's display options to decide which
 * assessments and empty labels appear. Each option getter returns false when the entity or its
 * case file is missing, so a detached node shows nothing extra.
 */
namespace ActionEnumeration
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Northwoods.Go;
    using Tordaza.BowTieXP.Data;
    
    
    ///
    /// An EntityShape for a consequence
    ///
    internal sealed class ConsequenceNode2 : RiskAssessmentNodeBase
    {
        
        #region Constructors
        
        public ConsequenceNode2(Tordaza.BowTieXP.Data.GraphableEntity entity,
                       Tordaza.BowTieXP.Data.IBowTieList bowTieList,
                       ActionCollector collector)
            : base(
                entity,
                bowTieList,
                collector)
        {
        }
        
        #endregion
        
        #region Methods
        /// <summary>
        /// Fill runs from adjusted red to adjusted white. Each colour goes through FixColor.
        /// </summary>
        protected override void ApplyColors() {
            // The base colours are applied first so that the settings below override them on the
            // body frame.
            base.ApplyColors();
            var shape = BodyFrame;
            shape.FillColor = this.FixColor(Color.Red);
            shape.HatchColor = this.FixColor(Color.White);
            shape.Pen = new System.Drawing.Pen(this.FixColor(this.FixColor(Color.Black)));
            shape.Hatch = (HatchStyle)(-1);
        }
        /// <summary>
        /// Returning false means the node reports no visible children of its own.
        /// </summary>
        protected override bool HasVisibleChildren() {
            return false;
        }
        
        protected override bool AllowsAdornments {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// The display mode is a flag set, so Initial and Residual are tested separately: with a
        /// mode of Initial|Residual, both this getter and ShowResidualAssessments return true.
        /// </summary>
        protected override bool ShowInitialAssessments {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return ((options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial);
            }
        }
        
        protected override bool ShowResidualAssessments {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return ((options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual);
            }
        }
        
        /// <summary>
        /// When true, assessment slots are shown even when they hold no values, according to the
        /// consequence-specific option.
        /// </summary>
        protected override bool AlwaysShowLabels {
            get {
                if ((Entity == null) || (this.Entity.OwningBowTieCaseFile == null)) {
                    return false;
                }
                DiagramDisplayOptions options = this.Entity.OwningBowTieCaseFile.DisplayOptions;
                return options.ShowEmptyRiskAssessmentsOnCons;
            }
        }
        #endregion
    }
    
}
