using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;

namespace ActionEnumeration
{
    /// <summary>
    /// Which incident diagram and timelines a generated document covers, and whether the diagram's
    /// cut-ups are restored when it is read back. Kept as a small XML part inside the document's
    /// package: a custom XML part of a Word report, a part with its own package relationship in a
    /// Visio drawing (.vsdx).
    /// </summary>
    public sealed class DiagramGuidState
    {
        private const string Namespace = "urn:diagram-guid-state";
        private const string RelationshipType = "urn:diagram-guid-state/relationship";
        /// <summary>
        /// Write always puts the state at this one URI, replacing what was there.
        /// </summary>
        private static readonly Uri PartUri = new Uri("/diagramGuidState/state.xml", UriKind.Relative);

        public Guid IncidentDiagramGuid { get; set; }

        public List<Guid> TimelineDiagramGuids { get; } = new List<Guid>();

        public bool RestoreDiagramCutUps { get; set; }

        private XmlDocument ToXml()
        {
            XmlDocument xml = new XmlDocument();
            XmlElement root = xml.CreateElement("diagramGuidState", Namespace);
            xml.AppendChild(root);
            root.SetAttribute("incidentDiagram", IncidentDiagramGuid.ToString());
            // Read back as true only when the text is exactly "true"; a missing or other value
            // reads as false.
            root.SetAttribute("restoreDiagramCutUps", RestoreDiagramCutUps ? "true" : "false");
            foreach (Guid timeline in TimelineDiagramGuids)
            {
                XmlElement element = xml.CreateElement("timeline", Namespace);
                element.InnerText = timeline.ToString();
                root.AppendChild(element);
            }
            return xml;
        }

        private static bool TryRead(Stream stream, out DiagramGuidState state)
        {
            state = null;
            XmlDocument xml = new XmlDocument();
            try { xml.Load(stream); }
            catch (XmlException) { return false; }
            XmlElement root = xml.DocumentElement;
            Guid incidentDiagram;
            // A part counts as state only if it is XML in this namespace with a parsable
            // incidentDiagram GUID. Anything else returns false and is left alone by SaveTo.
            if (root == null || root.NamespaceURI != Namespace || !Guid.TryParse(root.GetAttribute("incidentDiagram"), out incidentDiagram))
                return false;
            state = new DiagramGuidState();
            state.IncidentDiagramGuid = incidentDiagram;
            state.RestoreDiagramCutUps = root.GetAttribute("restoreDiagramCutUps") == "true";
            // Every child element is taken as a timeline whatever its name; text that is no GUID
            // is skipped.
            foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>())
            {
                Guid timeline;
                if (Guid.TryParse(element.InnerText, out timeline)) state.TimelineDiagramGuids.Add(timeline);
            }
            return true;
        }

        /// <summary>Writes the state into the report, in place of a state written before.</summary>
        public void SaveTo(WordprocessingDocument document)
        {
            MainDocumentPart main = document.MainDocumentPart;
            // ToList copies the parts first, because deleting from the collection while
            // enumerating it would break the loop.
            foreach (CustomXmlPart part in main.CustomXmlParts.ToList())
            {
                DiagramGuidState old;
                // Only parts that parse as this state are deleted, so other custom XML in the
                // report stays.
                using (Stream stream = part.GetStream())
                    if (TryRead(stream, out old)) main.DeletePart(part);
            }
            // Exactly one state part remains after saving, whatever was there before.
            CustomXmlPart newPart = main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
            using (Stream stream = newPart.GetStream(FileMode.Create))
                ToXml().Save(stream);
        }

        private static bool Read(Package package, out DiagramGuidState state)
        {
            state = null;
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(RelationshipType))
            {
                // Relationship targets are resolved against the package root to get a part URI.
                Uri uri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), relationship.TargetUri);
                // A relationship pointing at a missing part is skipped, not an error.
                if (!package.PartExists(uri)) continue;
                // The first related part that reads as state wins. Later ones are ignored.
                using (Stream stream = package.GetPart(uri).GetStream(FileMode.Open, FileAccess.Read))
                    if (TryRead(stream, out state)) return true;
            }
            return false;
        }

        private static void Write(Package package, DiagramGuidState state)
        {
            // ToList first, since relationships are deleted during the loop. All state
            // relationships go, then the part, then both are written anew. The relationship is
            // created last, after the part holds its XML.
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(RelationshipType).ToList())
                package.DeleteRelationship(relationship.Id);
            // CreatePart refuses a URI that already exists, so the old part is removed first.
            if (package.PartExists(PartUri)) package.DeletePart(PartUri);
            PackagePart part = package.CreatePart(PartUri, "application/xml");
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
                state.ToXml().Save(stream);
            package.CreateRelationship(PartUri, TargetMode.Internal, RelationshipType);
        }

        /// <summary>Reads the state of a drawing file; false when it has none or is no package.</summary>
        public static bool GuidsAndMetaFromVsdx(string path, out DiagramGuidState state)
        {
            // The file is opened read-only and closed once read.
            using (Stream stream = File.OpenRead(path))
                return GuidsAndMetaFromVsdx(stream, out state);
        }

        public static bool GuidsAndMetaFromVsdx(Stream stream, out DiagramGuidState state)
        {
            state = null;
            try
            {
                // A stream that is no package raises FileFormatException and gives false.
                // Malformed XML inside is handled by TryRead.
                using (Package package = Package.Open(stream, FileMode.Open, FileAccess.Read))
                    return Read(package, out state);
            }
            catch (FileFormatException) { return false; }
        }

        /// <summary>Writes the state into a drawing file in place.</summary>
        public static bool MetaDataToVsdx(string path, DiagramGuidState state)
        {
            try
            {
                // Leaving the using closes the package, which writes the change to the file. True
                // is returned only after that.
                using (Package package = Package.Open(path, FileMode.Open, FileAccess.ReadWrite))
                    Write(package, state);
                return true;
            }
            catch (FileFormatException) { return false; }
            catch (IOException) { return false; }
        }

        /// <summary>The drawing read from stream with the state written into it; the stream is only read.</summary>
        public static bool MetaDataToVsdx(Stream stream, DiagramGuidState state, out byte[] result)
        {
            result = null;
            // The drawing is copied so the caller's stream is only read. CopyTo starts at the
            // stream's current position.
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            try
            {
                // The package must be closed before ToArray, since closing is what flushes the
                // written part into the copy.
                using (Package package = Package.Open(copy, FileMode.Open, FileAccess.ReadWrite))
                    Write(package, state);
            }
            catch (FileFormatException) { return false; }
            result = copy.ToArray();
            return true;
        }
    }
}
