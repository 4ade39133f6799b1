/*
 * A hazard-level variant of RiskAssessmentReport2 that switches the aggregation mode to Hazard. It
 * supplies its own title, category, description, report name and BowTieXP license requirement, and
 * inherits all report generation from the base class.
 */
namespace ActionEnumeration;

using CaseFile = Tordaza.BowTieXP.Data.BowTieCaseFile;

public sealed class TopEventRiskAssessmentReport : RiskAssessmentReport2
{
    #region Constructors
    public TopEventRiskAssessmentReport(CaseFile caseFile)
        : base (caseFile)
    {
        // This assignment runs after the base constructor has finished.
        ReportMode = AggregationMode.Hazard;
    }
    #endregion // Constructors

	#region Public properties and methods
	public override string Title
	{
		get
		{
			return ReportStrings.RptRiskAssessmentsAggregatedTopEvents_AggregatedHazardPTopEventRiskAssessments;
		}
	}

	public override string Category
	{
		get
		{
			return ReportStrings.Report_RiskAssessment;
		}
	}
	
	public override string Description
	{
		get { return ReportStrings.RptRiskAssessmentsAggregatedTopEvents_ReportThatAggregatesAllHazardPTopEventRiskAssessments; }
	}

	/// <summary>
	/// Get the license type necessary to run this report.
	/// </summary>
	public override CaseFile.LicenseEnum[] RequiredLicenses
	{
		get { return new CaseFile.LicenseEnum[] { CaseFile.LicenseEnum.BowTieXP }; }
	}

	public override string ReportName
	{
		get { return ("Eg0211"); }
	}
	#endregion // Public properties and methods
}
