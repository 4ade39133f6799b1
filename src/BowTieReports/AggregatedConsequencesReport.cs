/*
 * Defines a risk-assessment report that aggregates by consequence. It reuses the base report's
 * generation and supplies only its title, category, description, file name and required license,
 * putting the base into consequence mode when it is constructed.
 */
using Tordaza.BowTieXP.Data;

namespace BowTieReports
{
    public sealed class AggregatedConsequencesReport : RiskAssessmentReport2
    {
        public AggregatedConsequencesReport(BowTieCaseFile caseFileEditor) : base(caseFileEditor)
        {
            // Set in the constructor, so the mode is already in place before any generation the
            // base class runs.
            ReportMode = AggregationMode.Consequence;
        }

        #region Overrides
        public override string Title { get { return ReportStrings.RptRiskAssessmentsAggregatedConsequences_AggregatedConsequenceSRiskAssessments; } }

        public override string Category { get { return ReportStrings.Report_RiskAssessment; } }

        public override string Description { get { return ReportStrings.RptRiskAssessmentsAggregatedConsequences_ReportThatAggregatesAllConsequenceSRiskAssessmentsOf; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }

        public override string ReportName { get { return ReportStrings.Report_FileName_RiskAssessConsQues; } }
        #endregion
    }
}
