namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The names of the risk assessment properties of an entity that has risk assessments (initial
    /// and residual, one per risk matrix), for looking up their values and descriptions.
    /// </summary>
    public static class VulnerableSystemDataProperties
    {
        public const string Initial = "InitialRiskAssessmentDescription";
        public const string Residual = "ResidualRiskAssessmentDescription";
        public const string Assessment1 = "RiskAssessment1";
        public const string Assessment2 = "RiskAssessment2";
        public const string Assessment3 = "RiskAssessment3";
        public const string Assessment4 = "RiskAssessment4";
        public const string Assessment5 = "RiskAssessment5";
        public const string Assessment6 = "RiskAssessment6";
        public const string Assessment7 = "RiskAssessment7";
        public const string Assessment8 = "RiskAssessment8";
        public const string ResidualAssessment1 = "ResidualRiskAssessment1";
        public const string ResidualAssessment2 = "ResidualRiskAssessment2";
        public const string ResidualAssessment3 = "ResidualRiskAssessment3";
        public const string ResidualAssessment4 = "ResidualRiskAssessment4";
        public const string ResidualAssessment5 = "ResidualRiskAssessment5";
        public const string ResidualAssessment6 = "ResidualRiskAssessment6";
        public const string ResidualAssessment7 = "ResidualRiskAssessment7";
        public const string ResidualAssessment8 = "ResidualRiskAssessment8";
    }
}
