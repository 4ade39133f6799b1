/*
 * Writes a report section listing the document links held by a hazard, grouped by the case file's
 * document link groups. WriteSection gathers every DocumentLink the hazard contains and stops
 * without any output when there are none. Otherwise it writes a heading, then passes the same list
 * to GenerateDocumentLinkGroup once for each group, in the file's group order. That method keeps
 * only the links whose nearest parent group is the current group. It writes a subheading and a
 * bordered header row, then hands off to GenerateTable, which walks the group's link tree
 * recursively and prints a row only for kept links.
 */
using System.Diagnostics;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System;
using System.Linq;
using Tordaza.BowTieXP.Diagram;
using System.Threading;
using ThreadState = System.Threading.ThreadState;

namespace ActionEnumeration
{
    internal sealed class DocumentLinksSection : ReportSection
    {
        /// <summary>
        /// Shared by the header row and every data row so their three columns line up: code, name
        /// and description.
        /// </summary>
        private int[] widths = new[] { 14, 38, 48 };

        public DocumentLinksSection()
        {
            this.Text = ReportStrings.HazardLinkedDocuments;
        }

        public override void WriteSection(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            List<DocumentLink> allLinks = hazard.GetAllContainedLinksOfType<DocumentLink>().ToList();
            // With no links, not even the section heading is written.
            if (!allLinks.Any())
            {
                return;
            }

            doc.NewPageConditionally(false);

            doc.SetFont(doc.FontHeader2);
            doc.Write(file.ToTerm(ReportStrings.HazardLinkedDocuments));
            doc.SetFont(doc.FontNormal);
            foreach (DocumentLinkGroup group in file.DocumentLinkGroupContainer.DocumentLinkGroups)
            {
                GenerateDocumentLinkGroup(doc, file, hazard, group, allLinks);
            }
        }

        private void GenerateDocumentLinkGroup(DocxHelper doc, BowTieCaseFile file, Hazard hazard, DocumentLinkGroup documentLinkGroup, List<DocumentLink> linksFromTheseHazardGroups)
        {
            // Group membership is a reference comparison against the link's nearest
            // DocumentLinkGroup parent. A group holding none of the hazard's links writes no
            // subheading or table.
            List<DocumentLink> linksToPrint = linksFromTheseHazardGroups.Where(l => l.GetNearestParent<DocumentLinkGroup>() == documentLinkGroup).ToList();
            if (!linksToPrint.Any())
            {
                return;
            }

            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(documentLinkGroup.Text);
            doc.SetFont(doc.FontNormal);

            GenerateTableHeader(doc, file, documentLinkGroup);

            GenerateTable(doc, file, documentLinkGroup.DocumentLinks, linksToPrint);

            doc.NewLine();
        }

        private void GenerateTableHeader(DocxHelper doc, BowTieCaseFile file, DocumentLinkGroup documentLinkGroup)
        {
            Cell[] cells = doc.GetNewCells(widths);
            Cell.SetFont(cells, doc.FontNormalBold);
            Cell.SetBorders(cells, true);

            cells[0].Value = file.ToTerm(ReportStrings.Code);
            cells[1].Value = file.ToTerm(ReportStrings.PropDoc_Name);
            cells[2].Value = file.ToTerm(ReportStrings.Description);

            doc.WriteTableRow(cells);
            doc.SetAsHeaderRow(true);
        }

        private void GenerateTable(DocxHelper doc, BowTieCaseFile file, EntityList<DocumentLink> links, List<DocumentLink> linksToPrint)
        {
            // The walk covers the group's whole link tree, not the filtered list, so rows come out
            // in tree order rather than the hazard's order.
            foreach (DocumentLink link in links)
            {
                if (linksToPrint.Contains(link))
                {
                    Cell[] cells = doc.GetNewCells(widths);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = link.Code;
                    // An empty name falls back to the location. For example, Name "" and Location
                    // "a.pdf" shows "a.pdf", linked to "a.pdf".
                    cells[1].Value = string.IsNullOrEmpty(link.Name) ? link.Location : link.Name;
                    if (!string.IsNullOrEmpty(link.Location))
                    {
                        cells[1].HyperLinkUrl = link.Location;
                    }
                    else
                    {
                        // With no location the hyperlink is set to an empty string rather than
                        // left untouched.
                        cells[1].HyperLinkUrl = "";
                    }
                    cells[2].Value = link.Description;
                    doc.WriteTableRow(cells);
                }

                // Children are visited whether or not their parent link was printed, so a kept
                // child of a skipped link still gets a row.
                GenerateTable(doc, file, link.DocumentLinks, linksToPrint);
            }
        }
    }
}
