using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Notifications;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// This class has no collection: these tests build files and filters without the window.
    /// </summary>
    public class FilterTests
    {
        /// <summary>
        /// A static constructor runs once, before the first test of this class is created, so the
        /// flag is set for every test here whatever their order.
        /// </summary>
        static FilterTests()
        {
            CaseFileFlagSetter.EnableFlag();
        }

        [Fact]
        public void TreeViewFilterProfileHidesTheTopLevelCollectionsItNames()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            TreeViewFilterProfile noAudits = new TreeViewFilterProfile("No audits", "");
            noAudits.Filter.AddItem(new TreeViewFilterItem(typeof(AuditContainer), null));
            file.TreeViewFilterProfiles.Add(noAudits);

            // Adding a profile to the file's list and applying it are separate steps. The checks
            // below read the file's own filter, which takes the profile's values here.
            file.TreeViewFilter.CopyValuesFrom(noAudits.Filter);

            Assert.True(file.TreeViewFilter.HideTopLevelCollection(typeof(AuditContainer)));
            Assert.False(file.TreeViewFilter.HideTopLevelCollection(typeof(BowTieGroupContainer)));
            TreeViewFilterTopLevelCrit needsAudits = new TreeViewFilterTopLevelCrit { Required = new[] { typeof(BowTieGroupContainer), typeof(AuditContainer) } };
            TreeViewFilterTopLevelCrit needsEither = new TreeViewFilterTopLevelCrit { AnyOf = new[] { typeof(AuditContainer), typeof(BowTieGroupContainer) } };
            // Required needs every listed collection shown, so hiding audits hides it. AnyOf needs
            // just one, and the bow-tie groups are still shown.
            Assert.False(needsAudits.IsVisible(file.TreeViewFilter));
            Assert.True(needsEither.IsVisible(file.TreeViewFilter));

            // The built-in profile shows every top-level collection again.
            TreeViewFilterProfile builtIn = file.TreeViewFilterProfiles.Single(p => p.IsFactoryBuiltInDefaultProfile);
            file.TreeViewFilter.CopyValuesFrom(builtIn.Filter);
            Assert.True(needsAudits.IsVisible(file.TreeViewFilter));
        }

        [Fact]
        public void TreeViewFilterProfileWrittenToTheCaseFileReadsBackTheSame()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            TreeViewFilterProfile profile = new TreeViewFilterProfile("Controls only", "No systems");
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(AuditContainer), null));
            profile.Filter.AddItem(new TreeViewFilterItem(typeof(BowTieControl), "Systems"));
            profile.IsDefaultFilter = true;
            file.TreeViewFilterProfiles.Add(profile);

            // A new GUID name keeps runs from sharing a file in the temporary folder.
            string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".btf");
            file.Serialize(path);
            BowTieCaseFile read = BowTieCaseFile.Deserialize(path);
            File.Delete(path);

            // Exactly one profile other than the built-in one is read back, so reading adds no
            // second copy.
            TreeViewFilterProfile readProfile = Assert.Single(read.TreeViewFilterProfiles, p => !p.IsFactoryBuiltInDefaultProfile);
            Assert.True(readProfile.IsEquivalent(profile));
            // The read profile is the default, so the built-in one is not.
            Assert.DoesNotContain(read.TreeViewFilterProfiles, p => p.IsFactoryBuiltInDefaultProfile && p.IsDefaultFilter);
        }

        [Fact]
        public void AdvancedDiagramFilterKeepsOnlyTheMatchingThreatsOfAHazard()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            Threat corrosion = new Threat(file) { Name = "Corrosion" };
            Threat impact = new Threat(file) { Name = "Dropped object" };
            hazard.Threats.Add(corrosion);
            hazard.Threats.Add(impact);
            Consequence fire = new Consequence(file) { Name = "Fire" };
            hazard.Consequences.Add(fire);

            AdvancedDiagramFilter filter = new AdvancedDiagramFilter();
            // Lower-case "corr" must match "Corrosion": Like takes a part of the name, without
            // regard to case.
            filter.AddCriterium(new AdvFilterCriterium { EntityType = typeof(Threat), Property = "", Operator = AdvFilterCriterium.OperatorType.Like, Value = "corr" });
            FilterStack stack = new FilterStack(DiagramFilterMode.HideNonSelected, filter);

            // The hazard stays shown though no criterium names it, while the consequence, also
            // unnamed, is hidden.
            Assert.False(stack.IsHidden(hazard));
            Assert.False(stack.IsHidden(corrosion));
            Assert.True(stack.IsHidden(impact));
            Assert.True(stack.IsHidden(fire));

            // NotLike turns the selection round.
            filter.Criteria[0].Operator = AdvFilterCriterium.OperatorType.NotLike;
            // The stack was built before the operator changed and still sees the change, so it
            // reads the filter as it stands, not a copy.
            Assert.True(stack.IsHidden(corrosion));
            Assert.False(stack.IsHidden(impact));
        }

        [Fact]
        public void AdvancedDiagramFilterInAndModeLeavesOutACriteriumNotYetFilledIn()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            Threat corrosion = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(corrosion);
            AdvancedDiagramFilter filter = new AdvancedDiagramFilter { CombineMode = AdvFilterSettings.CriteriumCombineMode.And };
            filter.AddCriterium(new AdvFilterCriterium { EntityType = typeof(Threat), Property = "", Operator = AdvFilterCriterium.OperatorType.Like, Value = "corr" });
            FilterStack stack = new FilterStack(DiagramFilterMode.HideNonSelected, filter);

            // The editor's add button adds an empty criterium, to be filled in.
            filter.AddCriterium(new AdvFilterCriterium());

            // In And mode the blank criterium would have to be met as well; it is left out, so
            // corrosion stays shown.
            Assert.False(stack.IsHidden(corrosion));
        }
    }
}
