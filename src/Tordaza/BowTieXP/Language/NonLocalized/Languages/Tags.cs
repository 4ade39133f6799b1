namespace Tordaza.BowTieXP.Language.NonLocalized.Languages
{
    /// <summary>
    /// Term tags of entity types: they are not translated themselves, BowTieCaseFile.ToTerm replaces each with the
    /// case file's term for the type (#Type@s# the singular, #Type@m# the plural).
    /// </summary>
    public static class Tags
    {
        public const string BowTieGroupNamePlural = "#BowTieGroup@m#";
        public const string BrfCodeNamePlural = "#BrfCode@m#";
        public const string ThreatName = "#Threat@s#";
        public const string ThreatCategoryName = "#ThreatCategory@s#";
        public const string ConsequenceName = "#Consequence@s#";
        public const string ConsequenceCategoryName = "#ConsequenceCategory@s#";
        public const string EscalationFactorName = "#EscalationFactor@s#";
        public const string EscalationFactorCategoryName = "#EscalationFactorCategory@s#";
    }
}
