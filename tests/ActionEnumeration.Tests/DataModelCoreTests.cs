/*
 * Checks the core bow-tie data model with no window involved. A built hazard tree is written to
 * XML in a memory stream and read back into a fresh case file, with links resolved at the end.
 * Read-only flags pass from a hazard to its threat, and from the lookup-table container to
 * incident tiers. Adding to an owned list sets parent and parent collection and raises events in
 * order, while a link list gives back-links instead. Unset links hold a per-file null value. Each
 * test makes its own BowTieCaseFile, so the tests share no data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class DataModelCoreTests
    {
        /// <summary>
        /// A bow tie built in code: a hazard with a threat and a consequence, a control on each
        /// side, an escalation factor with its own control, and a threat linked to a category.
        /// </summary>
        private static Hazard BuildBowTie(BowTieCaseFile file, out ThreatCategory category)
        {
            // The category goes into the file's category container, which the round-trip test
            // writes and reads ahead of the hazards, so the threat's Category link can be checked
            // against the read container.
            category = new ThreatCategory(file) { Description = "Mechanical" };
            file.ThreatCategories.ThreatCategories.Add(category);

            // Each entity is made with the case file it belongs to, and the tree is joined only by
            // adding to owning lists, which sets Parent as the round-trip test checks.
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure", TopEvent = "Loss of containment" };
            Threat threat = new Threat(file) { Name = "Corrosion", Category = category };
            hazard.Threats.Add(threat);
            BowTieControl inspection = new BowTieControl(file) { Name = "Wall thickness inspection" };
            threat.BowTieControls.Add(inspection);
            // The escalation factor hangs under the threat-side control and holds a control of its
            // own, giving the tree a third level to round-trip.
            EscalationFactor factor = new EscalationFactor(file) { Name = "Inspection backlog" };
            inspection.EscalationFactors.Add(factor);
            factor.BowTieControls.Add(new BowTieControl(file) { Name = "Backlog review" });

            Consequence consequence = new Consequence(file) { Name = "Fire" };
            hazard.Consequences.Add(consequence);
            consequence.BowTieControls.Add(new BowTieControl(file) { Name = "Deluge system" });
            return hazard;
        }

        [Fact]
        public void BowTieWrittenToXmlReadsBackWithEntitiesTextsAndLinks()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            EntityList<Hazard> hazards = new EntityList<Hazard>();
            hazards.Add(BuildBowTie(file, out ThreatCategory category));

            MemoryStream stream = new MemoryStream();
            BowTieXmlWriter writer = new BowTieXmlWriter(stream);
            // The reads below mirror this write order: null values, then the category container,
            // then the list named "Hazards".
            file.AssignUniqueIds(writer);
            file.WriteNullValues(writer);
            file.ThreatCategories.WriteTo(writer);
            writer.WriteEntityList(hazards, "Hazards");
            // Finish is called before the stream is rewound, and the reader then starts from
            // position 0 of the same stream.
            writer.Finish();

            stream.Position = 0;
            BowTieCaseFile read = new BowTieCaseFile();
            XmlCaseReader reader = new XmlCaseReader(stream, read);
            // The version is set on the reader before any read, so every read that follows uses
            // FileVersion.Current2.
            reader.fileVersion = FileVersion.Current2;
            read.ReadNullValues(reader);
            read.ThreatCategories.ReadEntity(reader);
            EntityList<Hazard> readHazards = new EntityList<Hazard>();
            reader.ReadEntityList(readHazards, "Hazards");
            // Pending links are resolved only once every list has been read, so the link
            // assertions below come after this call.
            reader.ResolvePendingLinks();

            Hazard hazard = Assert.Single(readHazards);
            Assert.Equal("Gas under pressure", hazard.Name);
            Assert.Equal("Loss of containment", hazard.TopEvent);
            Threat threat = Assert.Single(hazard.Threats);
            Assert.Equal("Corrosion", threat.Name);
            // Parent is checked by identity: reading sets the owning hazard as the threat's
            // parent.
            Assert.Same(hazard, threat.Parent);
            Assert.Same(read.ThreatCategories.ThreatCategories.Single(), threat.Category);
            Assert.Equal("Mechanical", threat.Category.Description);
            BowTieControl inspection = Assert.Single(threat.BowTieControls);
            Assert.Equal("Wall thickness inspection", inspection.Name);
            EscalationFactor factor = Assert.Single(inspection.EscalationFactors);
            Assert.Equal("Inspection backlog", factor.Name);
            Assert.Equal("Backlog review", Assert.Single(factor.BowTieControls).Name);
            Consequence consequence = Assert.Single(hazard.Consequences);
            Assert.Equal("Fire", consequence.Name);
            Assert.Equal("Deluge system", Assert.Single(consequence.BowTieControls).Name);
            // A link to the null value resolves to the reading case file's own null value.
            Assert.Same(read.TaskFrequencyNullValue, threat.Frequency);
            // The Guid survives the round trip, so the read threat matches the one written from
            // hazards[0].
            Assert.Equal(hazards[0].Threats[0].Guid, threat.Guid);
        }

        [Fact]
        public void ReadOnlyEntityRefusesChangesAndListAdditions()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file) { Name = "Before" };
            Threat threat = new Threat(file);
            hazard.Threats.Add(threat);

            // Setting read-only on the hazard also marks its threat read-only, as the next
            // assertion shows.
            hazard.SetReadOnly(true);

            Assert.True(threat.IsReadOnly);
            Assert.Throws<EntityReadOnlyException>(() => hazard.Name = "After");
            Assert.Throws<EntityReadOnlyException>(() => threat.Name = "After");
            Assert.Throws<EntityReadOnlyException>(() => hazard.Threats.Add(new Threat(file)));
            // The refused name change and add leave the old name and the single threat in place.
            Assert.Equal("Before", hazard.Name);
            Assert.Single(hazard.Threats);

            // Passing null clears the flag, after which the threat accepts a new name.
            hazard.SetReadOnly(null);
            threat.Name = "After";
            Assert.Equal("After", threat.Name);
        }

        [Fact]
        public void LockedLookupTablesRefuseEditsOfIncidentTiers()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Tordaza.BowTieXP.Data.Incidents.IncidentTier tier = new Tordaza.BowTieXP.Data.Incidents.IncidentTier(file) { Code = "T1" };
            file.IncidentTierContainer.IncidentTiers.Add(tier);

            // Locking the lookup-table container also covers tiers held in IncidentTierContainer:
            // code, description, colour and hatch pattern all throw.
            file.LookupTableContainer.SetReadOnly(true);

            Assert.Throws<EntityReadOnlyException>(() => tier.Code = "T2");
            Assert.Throws<EntityReadOnlyException>(() => tier.Description = "Major");
            Assert.Throws<EntityReadOnlyException>(() => tier.Color = System.Drawing.Color.Red);
            Assert.Throws<EntityReadOnlyException>(() => tier.Pattern = System.Drawing.Drawing2D.HatchStyle.Cross);
            // The failed sets leave the code as it was.
            Assert.Equal("T1", tier.Code);

            file.LookupTableContainer.SetReadOnly(null);
            tier.Code = "T2";
            Assert.Equal("T2", tier.Code);
        }

        [Fact]
        public void ListAddAndRemoveRaiseEventsAndKeepParentAndBackLinks()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Threat threat = new Threat(file);
            BowTieControl control = new BowTieControl(file);
            Activity activity = new Activity(file);
            List<string> events = new List<string>();
            // The item's Parent is read before the add completes and is still unset, so the first
            // event string ends right after "before add ".
            threat.BowTieControls.BeforeItemAdded += (s, e) => events.Add("before add " + ((Entity)e.Item).Parent);
            threat.BowTieControls.ItemAdded += (s, e) => events.Add("added");
            threat.BowTieControls.ItemRemoved += (s, e) => events.Add("removed");
            threat.ChildDeleted += (s, e) => events.Add("child deleted");

            threat.BowTieControls.Add(control);
            Assert.Same(threat, control.Parent);
            Assert.Same(threat.BowTieControls, control.ParentCollection);

            // Activities is a link collection: the activity is not owned, it gets a back-link.
            control.Activities.Add(activity);
            Assert.Null(activity.Parent);
            BackLink link = Assert.Single(activity.BackLinks);
            Assert.Same(control, link.Parent);
            control.Activities.Remove(activity);
            Assert.Empty(activity.BackLinks);

            // Remove returns true for a present item and clears Parent, and ItemRemoved then
            // ChildDeleted follow, which gives the four events in this order.
            Assert.True(threat.BowTieControls.Remove(control));
            Assert.Null(control.Parent);
            Assert.Equal(new[] { "before add ", "added", "removed", "child deleted" }, events);
        }

        [Fact]
        public void NullValuesStandForNoValueAndTrackWhoUsesThem()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Threat threat = new Threat(file);

            // A new threat's Category is never null: it starts as the file's shared
            // ThreatCategoryNullValue.
            Assert.True(threat.Category.IsNullValue);
            Assert.Same(file.ThreatCategoryNullValue, threat.Category);
            Assert.Same(file.ThreatCategoryNullValue, file.GetNullValue<ThreatCategory>());
            // GetNullValue gives null for a type that has no null value, here Activity.
            Assert.Null(file.GetNullValue<Activity>());
            // A plain null assignment is refused, and "no value" is held by the null-value entity
            // instead.
            Assert.Throws<ArgumentNullException>(() => threat.Category = null);

            ThreatCategory category = new ThreatCategory(file);
            // Assigning a real category moves the property back-link, so the new category records
            // the threat as owner and the null value no longer lists it.
            threat.Category = category;
            Assert.Same(threat, Assert.Single(category.PropertyBackLinks).PropertyOwner);
            Assert.Empty(file.ThreatCategoryNullValue.PropertyBackLinks.Where(l => l.PropertyOwner == threat));
        }
    }
}
