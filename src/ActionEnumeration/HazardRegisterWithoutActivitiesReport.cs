/*
 * Configures the inherited hazard register report to leave activities out, supplying its own
 * title, description, report name and licence requirement.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;

    public sealed class HazardRegisterWithoutActivitiesReport : HazardRegisterReport3
    {
        public HazardRegisterWithoutActivitiesReport(BowTieCaseFile pCaseFile)
            : base(pCaseFile)
        {
            // Turns off the base report's activity content for every instance of this class.
            IncludeActivities = false; // bow tie only
        }
        public override string Title   { get { return ReportStrings.RptHazardRegisterWithoutActivities_Title; } }
        public override string Description   { get { return ReportStrings.RptHazardRegisterWithoutActivities_Description; } }
        /// <summary>
        /// A single array entry whose value combines both licence flags with bitwise OR.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced }; } }
        public override string ReportName   { get { return StringTable.GetResourceString(412074); } }
    }
}
