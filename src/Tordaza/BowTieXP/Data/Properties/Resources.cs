namespace Tordaza.BowTieXP.Data.Properties
{
    /// <summary>
    /// Texts of the data layer's reports. The key names give the texts; the property keys are the
    /// property names the type descriptions are looked up by.
    /// </summary>
    internal static class Resources
    {
        internal static string AnalysisActivitiesOfAnOperationByResponsilbeDocx_Description { get { return "Analysis of the activities of an operation by responsible"; } }
        internal static string AnalysisActivitiesOfAnOperationByResponsibleDocx_WordWheelLabelText { get { return "Activities of an operation by responsible"; } }
        internal static string RptActivityReviewOperation { get { return "Activity review of operation: "; } }
        internal static string RptActivityReviewResponsibleHeader { get { return ". Responsible: "; } }
        internal static string propertyName { get { return "Name"; } }
        internal static string propertyDescription { get { return "Description"; } }
        internal static string propertyVerification { get { return "Verification"; } }
        internal static string propertyFrequency { get { return "Frequency"; } }
        internal static string propertyCategory { get { return "Category"; } }
    }
}
