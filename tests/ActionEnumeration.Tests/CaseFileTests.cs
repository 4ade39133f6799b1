/*
 * Builds small case files in memory and checks them against the program's data classes. It covers
 * saving to disk and reading back, refusing a file that is not a case file, hazards taking their
 * risk from their consequences, incident edges and the space between their events, clipboard copy
 * and cut rules, reading old product XML into document links, and which change handlers a case
 * file watcher calls. BuildCaseFile and DefineMatrix are shared by several tests. The two tests
 * that touch disk each write a freshly named file under the temp folder and delete it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class CaseFileTests
    {
        /// <summary>
        /// A static constructor runs once, before xUnit creates the first instance of this class,
        /// so the flag is already set when any test here starts.
        /// </summary>
        static CaseFileTests()
        {
            // Saving and opening is the running program's API (plugin context).
            CaseFileFlagSetter.EnableFlag();
        }

        /// <summary>
        /// Risk matrix 1: 2 x 2 cells, column A low, column B high.
        /// </summary>
        private static void DefineMatrix(BowTieCaseFile file)
        {
            RiskMatrixData matrix = file.RiskMatrix1;
            matrix.MatrixName = "Safety";
            matrix.Categories.Add(new RiskMatrixCategory { Description = "Low", SeverityIndex = 0 });
            matrix.Categories.Add(new RiskMatrixCategory { Description = "High", SeverityIndex = 1 });
            matrix.XLabels.Add(new RiskMatrixData.CoordinateLabel("Minor"));
            matrix.XLabels.Add(new RiskMatrixData.CoordinateLabel("Major"));
            matrix.YLabels.Add(new RiskMatrixData.CoordinateLabel("Rare"));
            matrix.YLabels.Add(new RiskMatrixData.CoordinateLabel("Often"));
            // The array is indexed [y, x]. Every row gets cell 0 in column 0 and cell 1 in column
            // 1, so a cell's severity depends only on its column letter: A is Low and B is High,
            // whatever the row.
            matrix.Matrix = new RiskMatrixData.Cell[2, 2];
            for (int y = 0; y < 2; y++)
            {
                matrix.Matrix[y, 0] = new RiskMatrixData.Cell(0);
                matrix.Matrix[y, 1] = new RiskMatrixData.Cell(1);
            }
        }

        /// <summary>
        /// Puts one entity of each kind into a single file. The document link is shared between its
        /// group and a threat, and the edge refers to its events as objects, so a round trip can
        /// check that references come back as the same objects.
        /// </summary>
        internal static BowTieCaseFile BuildCaseFile()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            DefineMatrix(file);

            DocumentLinkGroup documents = new DocumentLinkGroup(file) { Name = "Procedures" };
            file.DocumentLinkGroupContainer.DocumentLinkGroups.Add(documents);
            DocumentLink procedure = new DocumentLink(file) { Name = "Inspection procedure", Location = "docs/inspection.pdf" };
            documents.DocumentLinks.Add(procedure);

            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure", TopEvent = "Loss of containment" };
            group.Hazards.Add(hazard);
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            // The threat links the very DocumentLink held by the Procedures group. After reading
            // the file back, the test expects one object in both places, not two equal copies.
            threat.DocumentLinks.Add(procedure);
            BowTieControl inspection = new BowTieControl(file) { Name = "Wall thickness inspection" };
            threat.BowTieControls.Add(inspection);
            EscalationFactor factor = new EscalationFactor(file) { Name = "Inspection backlog" };
            inspection.EscalationFactors.Add(factor);
            // This control hangs two levels below the threat (threat, control, escalation factor,
            // control), which tests nesting across a save.
            factor.BowTieControls.Add(new BowTieControl(file) { Name = "Backlog review" });
            Consequence consequence = new Consequence(file) { Name = "Fire", RiskAssessment1 = "B2" };
            hazard.Consequences.Add(consequence);
            consequence.BowTieControls.Add(new BowTieControl(file) { Name = "Deluge system" });

            Incident incident = new Incident(file) { Description = "Leak at flange" };
            file.Incidents.Incidents.Add(incident);
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Analysis", MethodologyType = IncidentDiagram.MethodologyTypes.Bscat };
            incident.IncidentDiagrams.Add(diagram);
            BbmEvent cause = new BbmEvent(file) { Name = "Corroded flange" };
            BbmEvent leak = new BbmEvent(file) { Name = "Gas release" };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(leak);
            // The edge holds its events as object references rather than names. Reading back must
            // resolve them to the events in BbmEvents.
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = leak };
            diagram.BbmEdges.Add(edge);
            edge.IncidentControls.Add(new IncidentControl(file) { Name = "Inspection" });
            return file;
        }

        [Fact]
        public void SavedCaseFileOpensWithTheSameContent()
        {
            // A Guid gives each run its own file name, so concurrent runs cannot collide. The
            // finally block removes the file even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            try
            {
                BuildCaseFile().Serialize(path);
                // The zip is wrapped so that the file does not start with the zip header.
                Assert.Equal(new byte[] { 0xAF, 0xB4, 0xFC, 0xFB }, File.ReadAllBytes(path).Take(4).ToArray());

                BowTieCaseFile read = BowTieCaseFile.Deserialize(path);

                Assert.Equal("Safety", read.RiskMatrix1.MatrixName);
                // The predicate form of Assert.Single returns the only group named Plant and fails
                // if there are none or several. The outer Single then requires exactly one hazard.
                Hazard hazard = Assert.Single(Assert.Single(read.BowTieGroupContainer.BowTieGroups, g => g.Name == "Plant").Hazards);
                Assert.Equal("Loss of containment", hazard.TopEvent);
                Threat threat = Assert.Single(hazard.Threats);
                Assert.Equal("Corrosion", threat.Name);
                DocumentLink link = Assert.Single(threat.DocumentLinks);
                Assert.Same(read.DocumentLinkGroupContainer.DocumentLinkGroups.Single(g => g.Name == "Procedures").DocumentLinks.Single(), link);
                Assert.Equal("docs/inspection.pdf", link.Location);
                BowTieControl inspection = Assert.Single(threat.BowTieControls);
                Assert.Equal("Wall thickness inspection", inspection.Name);
                EscalationFactor factor = Assert.Single(inspection.EscalationFactors);
                Assert.Equal("Backlog review", Assert.Single(factor.BowTieControls).Name);
                Consequence consequence = Assert.Single(hazard.Consequences);
                Assert.Equal("Fire", consequence.Name);
                Assert.Equal("B2", consequence.RiskAssessment1);
                // Traced: in B2 the letter B picks column index 1, which holds Cell(1), and the
                // expected description is High.
                Assert.Equal("High", read.RiskMatrix1.GetRiskAssessmentDescription(consequence.RiskAssessment1));
                Assert.Equal("Deluge system", Assert.Single(consequence.BowTieControls).Name);

                IncidentDiagram diagram = Assert.Single(Assert.Single(read.Incidents.Incidents).IncidentDiagrams);
                Assert.Equal(IncidentDiagram.MethodologyTypes.Bscat, diagram.MethodologyType);
                BbmEdge edge = Assert.Single(diagram.BbmEdges);
                Assert.Equal("Corroded flange", edge.FromIncidentEvent.Name);
                Assert.Equal("Gas release", edge.ToIncidentEvent.Name);
                Assert.Same(diagram.BbmEvents[1], edge.ToIncidentEvent);
                Assert.Equal("Inspection", Assert.Single(edge.IncidentControls).Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AFileThatIsNoCaseFileIsRefused()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            try
            {
                // The content is XML but not a saved case file, so Deserialize must throw
                // FileNotRecognizedException rather than return an empty file.
                File.WriteAllText(path, "<BowTieCaseFile/>");
                Assert.Throws<FileNotRecognizedException>(() => BowTieCaseFile.Deserialize(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void HazardTakesTheMostSevereRiskOfItsConsequences()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            DefineMatrix(file);
            // With SetRAFromConsequences set, the hazard's assessments follow its consequences as
            // each one is added.
            Hazard hazard = new Hazard(file) { SetRAFromConsequences = true };

            hazard.Consequences.Add(new Consequence(file) { Name = "Injury", RiskAssessment1 = "A2", ResidualRiskAssessment1 = "A1" });
            // With a single consequence, the hazard simply takes its A2, which lies in the Low
            // column.
            Assert.Equal("A2", hazard.RiskAssessment1);

            // A more severe cell wins, whatever its position; an unknown cell counts for nothing.
            hazard.Consequences.Add(new Consequence(file) { Name = "Fire", RiskAssessment1 = "B1", ResidualRiskAssessment1 = "C9" });
            // B1 lies in the High column, so it beats A2 even though its row is lower.
            Assert.Equal("B1", hazard.RiskAssessment1);
            // Residual: A1 against C9. Column C lies outside the 2 x 2 matrix, so C9 counts for
            // nothing and A1 stays.
            Assert.Equal("A1", hazard.ResidualRiskAssessment1);
            // Fire counts as assessed through its valid B1, even though its residual cell is
            // unknown.
            Assert.True(hazard.Consequences[1].HasAnyRisksAssessed);
            // A consequence whose only assessment is an unknown cell counts as not assessed.
            Assert.False(new Consequence(file) { RiskAssessment1 = "C9" }.HasAnyRisksAssessed);
        }

        [Fact]
        public void IncidentEventsKnowTheirConnectorsAndConnectorsTheirSpan()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            IncidentDiagram diagram = new IncidentDiagram(file);
            // Events at columns 0 and 3 give the edge a Length of 2, matching the two columns
            // between them.
            BbmEvent cause = new BbmEvent(file) { TopologicalX = 0 };
            BbmEvent effect = new BbmEvent(file) { TopologicalX = 3 };
            diagram.BbmEvents.Add(cause);
            diagram.BbmEvents.Add(effect);
            BbmEdge edge = new BbmEdge(file) { FromIncidentEvent = cause, ToIncidentEvent = effect };
            // This edge has no ToIncidentEvent. It sits in the diagram but must be left out of
            // FullyConnectedEdges and out of the target event's IncomingEdges.
            BbmEdge dangling = new BbmEdge(file) { FromIncidentEvent = effect };
            diagram.BbmEdges.Add(edge);
            diagram.BbmEdges.Add(dangling);

            Assert.Equal(new BaseIncidentEdge[] { edge }, cause.OutgoingEdges);
            Assert.Empty(cause.IncomingEdges);
            Assert.Equal(new BaseIncidentEdge[] { edge }, effect.IncomingEdges);
            Assert.Equal(new BaseIncidentEdge[] { edge }, diagram.FullyConnectedEdges.ToArray());
            Assert.False(dangling.IsFullyConnected);

            Assert.Equal(2, edge.Length);
            edge.IncidentControls.Add(new IncidentControl(file));
            // One control on the edge takes one of its 2 places, which leaves FreeSpace 1.
            Assert.Equal(1, edge.FreeSpace);
        }

        [Fact]
        public void CopiedThreatIsPastedWithCopiesOfItsControls()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file);
            file.BowTieGroupContainer.BowTieGroups.Add(new BowTieGroup(file));
            file.BowTieGroupContainer.BowTieGroups[0].Hazards.Add(hazard);
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Coating" });
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Inspection" });

            // Each clipboard test starts with its own Copy or Cut, so anything already on the
            // clipboard does not affect the result.
            EntityClipboard.Inst.Copy(new List<Entity> { threat });
            Assert.True(EntityClipboard.Inst.CanPaste(hazard, hazard.Threats));
            EntityClipboard.PasteResult pasted = Assert.Single(EntityClipboard.Inst.Paste(hazard, hazard.Threats));

            Threat copy = Assert.IsType<Threat>(pasted.Entity);
            Assert.NotSame(threat, copy);
            // The pasted copy is appended after the original in the same collection.
            Assert.Equal(new[] { threat, copy }, hazard.Threats.ToArray());
            Assert.Equal("Corrosion", copy.Name);
            Assert.Equal(new[] { "Coating", "Inspection" }, copy.BowTieControls.Select(c => c.Name).ToArray());
            // The copied controls are new objects whose Parent is the copy, and none of them is
            // shared with the original threat.
            Assert.All(copy.BowTieControls, c => Assert.Same(copy, c.Parent));
            Assert.Empty(copy.BowTieControls.Intersect(threat.BowTieControls));
        }

        [Fact]
        public void ACutObjectiveCannotBePastedUnderItsOwnSubObjective()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            ComplianceFramework framework = new ComplianceFramework(file);
            file.ComplianceFrameworks.Frameworks.Add(framework);
            Objective objective = new Objective(file);
            framework.Objectives.Add(objective);
            Objective sub = new Objective(file);
            objective.Objectives.Add(sub);

            // Pasting the cut objective under its own sub-objective would place it inside itself,
            // so CanPaste must refuse.
            EntityClipboard.Inst.Cut(new[] { new SelectedEntity(objective, framework.Objectives) });

            Assert.False(EntityClipboard.Inst.CanPaste(sub, sub.Objectives));
        }

        private static string UserDataXml(string key, string value)
        {
            // Builds a one-entry user data dictionary in its serialized form. The key and value
            // are pasted in unescaped, so they must hold no XML markup characters.
            return "<UserDataCollection><Dictionary><Count>1</Count><e><k>" + key + "</k><v>" + value + "</v></e></Dictionary></UserDataCollection>";
        }

        [Fact]
        public void OldProductsBecomeDocumentLinksThatKeepTheirOwnUserData()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            // The container carries user data (ID 1), and so does its one product (ID 2). The test
            // checks that each set ends up on the right object after conversion.
            string xml = "<BowTieCaseFile><ProductContainer><ID>1</ID>" + UserDataXml("Owner", "Plant")
                + "<Products Count=\"1\"><Product><ID>2</ID>" + UserDataXml("Supplier", "Acme")
                + "<Description>Valve</Description><DocumentLinks Count=\"0\" /></Product></Products></ProductContainer></BowTieCaseFile>";
            XmlCaseReader reader = new XmlCaseReader(new StringReader(xml), file);
            // The reader is given the UserDataAdded file version, the version this test pairs with
            // XML that carries user data blocks.
            reader.fileVersion = FileVersion.UserDataAdded;

            file.DocumentLinkGroupContainer.ReadProducts(reader);

            DocumentLink product = Assert.Single(file.DocumentLinkGroupContainer.DocumentLinkGroups.Single(g => g.Name == "Products Group").DocumentLinks);
            // Reading turns each product into a DocumentLink in a group named Products Group, with
            // "(Product) " put before its description.
            Assert.Equal("(Product) Valve", product.Name);
            Assert.Equal("Acme", product.UserData["Supplier"]);
            // The container's own user data goes to DocumentLinkGroupContainer, not to the
            // converted link.
            Assert.Equal("Plant", file.DocumentLinkGroupContainer.UserData["Owner"]);
        }

        [Fact]
        public void AnIncidentAddedToTheWatchedFileReloadsTheIncidentsAndAnAuditTheDocuments()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            List<string> reloads = new List<string>();
            // The watcher is disposed before the assertion, so only changes made inside the using
            // block are recorded.
            using (ActionEnumeration.CaseFileWatcher watcher = new ActionEnumeration.CaseFileWatcher())
            {
                watcher.SetCaseFile(file);
                // The three handlers record, in order, a reload of incidents, of documents and of
                // audit trails.
                watcher.SetChangeHandlers(() => reloads.Add("incidents"), () => reloads.Add("documents"), () => reloads.Add("audit trails"));

                file.Incidents.Incidents.Add(new Incident(file));
                file.Audits.Audits.Add(new Audit(file));
            }

            // Assert.Equal compares the lists in order. Adding an incident calls the incidents
            // handler, and adding an audit calls the documents handler, never the audit trails
            // one.
            Assert.Equal(new[] { "incidents", "documents" }, reloads);
        }
    }
}
