using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The licensed features in the form the case file and the reports test them.
    /// </summary>
    public sealed partial class FeatureFlags
    {
        public BowTieCaseFile.LicenseEnum License
        {
            get
            {
                BowTieCaseFile.LicenseEnum license = 0;
                if (IsBowTieEnabled) license |= BowTieCaseFile.LicenseEnum.BowTieXP;
                if (IncidentsEnabled) license |= BowTieCaseFile.LicenseEnum.IncidentXP;
                if (BscatEnabled) license |= BowTieCaseFile.LicenseEnum.Bscat;
                if (TripodEnabled) license |= BowTieCaseFile.LicenseEnum.Tripod;
                if (BfaEnabled) license |= BowTieCaseFile.LicenseEnum.Bfa;
                if (RcaEnabled) license |= BowTieCaseFile.LicenseEnum.Rca;
                if (IsTopSetRca) license |= BowTieCaseFile.LicenseEnum.TopSetRca;
                if (audit) license |= BowTieCaseFile.LicenseEnum.Audit;
                if (lopa) license |= BowTieCaseFile.LicenseEnum.Lopa;
                if (EnterpriseFeatures) license |= BowTieCaseFile.LicenseEnum.Advanced;
                return license;
            }
        }

        /// <summary>
        /// Name of the licence and the modules it holds, for the about box.
        /// </summary>
        public string GetEnabledFeaturesText()
        {
            return LicenseManager2.Instance.GetLicenseName() + LicenseManager2.Instance.GetFeatureList();
        }
    }
}
