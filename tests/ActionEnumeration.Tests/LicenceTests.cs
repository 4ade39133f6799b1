using System;
using ActionEnumeration;
using Tordaza.SoftwareActivation;
using Tordaza.SoftwareActivation.BowTie;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void WithoutAKeyTheProgramRunsRestrictedAndSaysWhy()
        {
            // No key, no stored data and the earliest date: the status is "missing", a reason is
            // given, and every feature flag stays off.
            ActivationResult result = ActivationChecker.Initialize(null, null, DateTime.MinValue);
            FeatureFlags flags = FeatureFlags.FromActivation(result);

            Assert.Equal(Status.ErrorMissing, result.Status);
            Assert.False(result.IsActivated());
            Assert.False(string.IsNullOrEmpty(result.Reason));
            Assert.False(flags.IsRuntime);
            Assert.False(flags.IsBowTieEnabled);
            Assert.False(flags.IncidentsEnabled);
            Assert.False(flags.ProfessionalEdition);
        }
    }
}
