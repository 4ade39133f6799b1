using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tordaza.BowTieXP.Data;
using Xunit;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Runs every check the quality-checks panel offers over one case file made with known faults.
    /// </summary>
    public class QualityCheckTests
    {
        /// <summary>
        /// Writes the private field by reflection rather than through a property; if the field were
        /// renamed, GetField would return null and the call would throw.
        /// </summary>
        private static void SetLicence(BowTieCaseFile file, BowTieCaseFile.LicenseEnum licence)
        {
            typeof(BowTieCaseFile).GetField("license", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(file, licence);
        }

        [Fact]
        public void EveryCheckFindsExactlyTheFaultyEntities()
        {
            var file = new BowTieCaseFile();
            SetLicence(file, BowTieCaseFile.LicenseEnum.BowTieXP);
            var group = new BowTieGroup(file);
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            var hazard = new Hazard(file);
            group.Hazards.Add(hazard);
            var threat = new Threat(file);
            hazard.Threats.Add(threat);
            var consequence = new Consequence(file);
            hazard.Consequences.Add(consequence);

            var type = new ControlType(file);
            file.ControlTypes.ControlTypes.Add(type);
            var typedControl = new BowTieControl(file) { Type = type };
            var untypedControl = new BowTieControl(file);
            threat.BowTieControls.Add(typedControl);
            consequence.BowTieControls.Add(untypedControl);

            var party = new JobTitle(file);
            file.JobTitles.JobTitles.Add(party);
            var actionWithParty = new Action(file) { ActionParty = party };
            var actionWithoutParty = new Action(file);
            typedControl.Actions.Add(actionWithParty);
            untypedControl.Actions.Add(actionWithoutParty);

            // Keyed by each check's class name; two offered checks sharing a class name would make
            // ToDictionary throw.
            Dictionary<string, List<Entity>> found = QualityChecksControl.GetOfferedChecks(file, new IQualityCheck[0])
                .ToDictionary(check => check.GetType().Name, check => check.GetEntities(file).Cast<Entity>().ToList());

            // Each check must find only the entity built without what it looks for: the control
            // under the consequence has no type, the consequence no risks, the second action no
            // party.
            Assert.Equal(new Entity[] { untypedControl }, found["ControlsWithoutTypeCheck"]);
            Assert.Equal(new Entity[] { consequence }, found["ConsequencesWithoutRisksCheck"]);
            Assert.Equal(new Entity[] { actionWithoutParty }, found["ActionsWithoutParty"]);
        }

        [Fact]
        public void ACheckWhoseLicenceTheFileLacksIsNotOffered()
        {
            var file = new BowTieCaseFile();
            SetLicence(file, BowTieCaseFile.LicenseEnum.BowTieXP);
            List<string> offered = QualityChecksControl.GetOfferedChecks(file, new IQualityCheck[0]).Select(check => check.GetType().Name).ToList();
            Assert.Contains("ControlsWithoutTypeCheck", offered);
            // A BowTieXP licence alone leaves out checks that ask for another licence.
            Assert.DoesNotContain("LopaBarrierPfdCheck", offered);
            Assert.DoesNotContain("TimelineEventsWithoutActor", offered);

            // Licences combine as flags; adding Lopa brings the Lopa check in.
            SetLicence(file, BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa);
            Assert.Contains("LopaBarrierPfdCheck", QualityChecksControl.GetOfferedChecks(file, new IQualityCheck[0]).Select(check => check.GetType().Name));
        }
    }
}
