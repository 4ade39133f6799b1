namespace Tordaza.BowTieXP.Data
{
    public partial class Consequence
    {
        /// <summary>
        /// True when the consequence has a valid residual risk assessment on any matrix in use.
        /// </summary>
        public bool HasAnyResidualRisksAssessed
        {
            get
            {
                // Matrix N is paired only with residual assessment N. The first valid pair returns
                // true and the rest are skipped.
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix1, ResidualRiskAssessment1)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix2, ResidualRiskAssessment2)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix3, ResidualRiskAssessment3)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix4, ResidualRiskAssessment4)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix5, ResidualRiskAssessment5)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix6, ResidualRiskAssessment6)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix7, ResidualRiskAssessment7)) return true;
                if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix8, ResidualRiskAssessment8)) return true;
                // False only when none of the eight pairs is valid. This mirrors
                // HasAnyRisksAssessed for the inherent assessments.
                return false;
            }
        }
    }
}
