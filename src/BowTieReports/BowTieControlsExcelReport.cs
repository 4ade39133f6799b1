using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace BowTieReports
{
    /// <summary>
    /// Generates an Excel sheet that lists all document links together with the barriers that reference them.
    /// </summary>
    public sealed class BowTieControlsExcelReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Creates the report for the active case file.
        /// </summary>
        private BowTieControlsExcelReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        { }

        /// <summary>
        /// Creates the report for the given case file.
        /// </summary>
        public BowTieControlsExcelReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            Icon = ReportIcons.DocumentLinks;
        }

        /// <summary>
        /// Message for this functionality
        /// </summary>
        public override string Title
        {
            get { return ReportStrings.Rptdocumentlinkslistwithcontrolcontext_ListOfDocumentLinkMWith; }
        }

        /// <summary>
        /// Get the report title
        /// </summary>
        /// <value>The report title</value>
        public override string Category
        {
            get { return "012a.010.repeat Document Link List With Control Context 2"; }
        }

        /// <summary>
        /// Message for this functionality
        /// </summary>
        public override string Description
        {
            get { return ReportStrings.Rptdocumentlinkslistwithcontrolcontext_GeneratesAnExcelSheetThat; }
        }

        /// <summary>
        /// All Licenses that this report is enabled for
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }

        /// <summary>
        /// Get the report summary
        /// </summary>
        public override string ReportName
        {
            get { return "https://docs.example/Project_BowTieXP-Desktop/RPT-DL-ListDocumentLinksWithControlContex/POI_BowTieXP_-Desktop_-_"; }
        }


        /// <summary>
        /// Runs the report for the current case.
        /// </summary>
        public override void GenerateReport()
        {
            generateReport(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Filter the Tree in the Main Form to the Required Levels
        /// </summary>
        /// <value>The Filter.</value>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                // Only the bow-tie groups and the document link groups need to be shown in the
                // main tree for this report.
                crit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(DocumentLinkGroupContainer) };
                return crit;
            }
        }

        /// <summary>
        /// Get or set the selected hazards.
        /// When not set, all hazards of the case file are used.
        /// </summary>
        public List<Hazard> SelectedHazards { get; set; }

        /// <summary>
        /// Generate the report
        /// </summary>
        private void generateReport(BowTieCaseFile caseFile, string caseFileName)
        {
            // Default: All hazards
            if (SelectedHazards == null)
            {
                // Once filled here the property stays set, so a later run on the same instance
                // reuses this hazard list instead of reading the case file again.
                SelectedHazards = new List<Hazard>();
                foreach (var bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
                {
                    BowTieGroup co = bowTieGroup;
                    foreach (var hazard in co.Hazards)
                    {
                        SelectedHazards.Add(hazard);
                    }
                }
            }
            // Collect the document links and the controls that reference them
            List<DocumentLink> docLinks = new List<DocumentLink>();
            // The dictionary keys also serve as the set of links already seen, so a link is added
            // to docLinks only once. Every entry in docLinks therefore has a list in refs.
            Dictionary<DocumentLink, List<BowTieControl>> refs = new Dictionary<DocumentLink, List<BowTieControl>>();
            foreach (var hazard in SelectedHazards)
            {
                foreach (var threat in hazard.Threats)
                {
                    fetchDataForProtectionLayers(threat.BowTieControls, docLinks, refs);
                }
                foreach (var consequence in hazard.Consequences)
                {
                    Consequence c1 = consequence;
                    fetchDataForProtectionLayers(c1.BowTieControls, docLinks, refs);
                }
            }
            // Links are ordered by their position in the case file's linking list. For example,
            // positions 4 and 1 put the second link first. A link missing from that list has index
            // -1 and sorts before all others.
            docLinks.Sort(new DocumentLinkOrderComparer(caseFile));

            // Sort control references
            foreach (var docLink in refs.Keys)
            {
                // Within each link, rows are ordered by barrier name using string.CompareTo, which
                // compares by the current culture.
                refs[docLink].Sort(new BowTieControlNameComparer());
            }

            XLHelper xlHelper = new XLHelper();
            xlHelper.CaseFileName = caseFileName;
            xlHelper.OpenDocument(true);
            xlHelper.SetFontBaseProperties(8);
            // The file name must be built after OpenDocument, because the extension is read from
            // the opened helper.
            string filename = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;

            // Generate Header
            generateHeader(caseFile, xlHelper);

            // Generate Data Rows
            foreach (var docLink in docLinks)
            {
                // The lookup cannot miss, because docLinks and refs keys are filled together.
                generateDataRowsForDocLink(caseFile, xlHelper, docLink, refs[docLink]);
            }

            xlHelper.SaveDocument(filename);
            BowTieReportSectionBase.FinishReport(filename);
        }

        /// <summary>
        /// Fetches the data for protection layers.
        /// </summary>
        /// <param name="bTCSProtectionLayer">The b TCS protection layer.</param>
        /// <param name="docLinks">The document links.</param>
        /// <param name="refs">The refs.</param>
        private void fetchDataForProtectionLayers(EntityList<BowTieControl> bTCSProtectionLayer, List<DocumentLink> docLinks, Dictionary<DocumentLink, List<BowTieControl>> refs)
        {
            foreach (var bTCS in bTCSProtectionLayer)
            {
                foreach (var docLink in bTCS.DocumentLinks)
                {
                    // A control is added once for each time it is reached. If the same control is
                    // reached through two threats, consequences or escalation factors, it gets two
                    // rows under that link.
                    if (!refs.ContainsKey(docLink))
                    {
                        docLinks.Add(docLink);
                        refs[docLink] = new List<BowTieControl>();
                    }
                    refs[docLink].Add(bTCS);
                }

                // Escalation factors hang off barriers and carry their own barriers, so the walk
                // recurses to any depth. Links on nested barriers are collected the same way as
                // top-level ones.
                foreach (EscalationFactor ef in bTCS.EscalationFactors)
                {
                    fetchDataForProtectionLayers(ef.BowTieControls, docLinks, refs);
                }
            }
        }


        /// <summary>
        /// Generates the header.
        /// </summary>
        /// <param name="caseFile">The case file.</param>
        /// <param name="xlHelper">The x l helper.</param>
        private void generateHeader(BowTieCaseFile caseFile, XLHelper xlHelper)
        {
            // The width array sets both the column count and the widths. Header indexes 0 to 11
            // and the data row indexes must match its 12 entries, so adding a column means
            // changing all three.
            var headerRow = xlHelper.GetNewCells(tableColumnWidth);
            Cell.SetColors(headerRow, Color.Black, Color.Yellow);
            Cell.SetBorders(headerRow, true);
            Cell.SetFont(headerRow, xlHelper.FontTableColumnHeader);
            Cell.SetVerticalAlign(headerRow, VerticalAlignment.Middle);
            // The order of the headers here must match the order of the values in
            // generateDataRowsForDocLink.
            headerRow[0].Value = caseFile.ToTerm("TREVCCA");
            headerRow[1].Value = caseFile.ToTerm("TREVCBA");
            headerRow[2].Value = caseFile.ToTerm("TREECFCCA");
            headerRow[3].Value = caseFile.ToTerm("TREECFCGIIA");
            headerRow[4].Value = caseFile.ToTerm("TREECFCII");
            headerRow[5].Value = caseFile.ToTerm("TREECFCLA");
            headerRow[6].Value = caseFile.ToTerm("TREECICB");
            headerRow[7].Value = caseFile.ToTerm("TREECIC");
            headerRow[8].Value = caseFile.ToTerm("TREECIE");
            headerRow[9].Value = caseFile.ToTerm("TREECIR");
            headerRow[10].Value = caseFile.ToTerm("TREECFCBCA");
            headerRow[11].Value = caseFile.ToTerm("TREECFCCII");
            xlHelper.WriteTableRow(headerRow);
        }

        /// <summary>
        /// Generates the data rows.
        /// </summary>
        /// <param name="caseFile">The case file.</param>
        /// <param name="xlHelper">The x l helper.</param>
        /// <param name="docLink">The doc link.</param>
        /// <param name="list">The list.</param>
        private void generateDataRowsForDocLink(BowTieCaseFile caseFile, XLHelper xlHelper, DocumentLink docLink, List<BowTieControl> list)
        {
            foreach (var bTCS in list)
            {
                // Each barrier that references the link gets its own row, and the link's code,
                // name, description and location are repeated on every row.
                var dataRow = xlHelper.GetNewCells(tableColumnWidth);
                Cell.SetBorders(dataRow, true);
                Cell.SetFont(dataRow, xlHelper.FontTableColumnData);
                dataRow[0].Value = bTCS.Accountable.Description;
                dataRow[1].Value = bTCS.Name;
                dataRow[2].Value = docLink.Code;
                dataRow[3].Value = docLink.Name;
                dataRow[4].Value = docLink.Description;
                dataRow[5].Value = docLink.Location;
                // The location is written as display text and also as the link target, so the cell
                // opens the document from the sheet.
                dataRow[5].HyperLinkUrl = docLink.Location;
                dataRow[6].Value = bTCS.Type.Description;
                dataRow[7].Value = bTCS.Effectiveness.Description;
                dataRow[8].Value = bTCS.Criticality.Description;
                dataRow[9].Value = bTCS.BrfCode.Description;
                dataRow[10].Value = bTCS.Code;
                dataRow[11].Value = bTCS.Description;
                xlHelper.WriteTableRow(dataRow);
            }
        }

        /// <summary>
        /// This is the table column width configuration -> in total 12
        /// </summary>
        readonly int[] tableColumnWidth =
        {
            20, //TREVCCA
            20, // TREVCBA
            15,  // TREECFCCA
            20, // TREECFCGIIA
            50, // TREECFCII
            20,  // TREECFCLA
            20,  // TREECICB
            20, // TREECIC
            20,  // TREECIE
            20, // TREECIR
            20, // TREECFCBCA
            50  // TREECFCCII
        };

        /// <summary>
        /// Orders document links in the same order as the case file lists them for linking
        /// </summary>
        private sealed class DocumentLinkOrderComparer : IComparer<DocumentLink>
        {

            /// <summary>
            /// The list is read once, when the comparer is created. Each comparison does two linear
            /// IndexOf scans over it.
            /// </summary>
            readonly ReadOnlyCollection<Entity> referenceList = null;

            /// <summary>
            /// Takes the reference order of the document links from the case file
            /// </summary>
            public DocumentLinkOrderComparer(BowTieCaseFile caseFile)
            {
                referenceList = Array.AsReadOnly(caseFile.GetAllEntitiesForLinking(typeof(DocumentLink)));
            }

            /// <summary>
            /// Compares two document links
            /// </summary>
            /// <param name="x">First DocumentLink</param>
            /// <param name="y">Second DocumentLink</param>
            /// <returns>Sorting order (-1 before, 1 after, 0 same order)</returns>
            public int Compare(DocumentLink x, DocumentLink y)
            {
                // A null link sorts after every non-null link.
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null && y == null)
                {
                    return -1;
                }
                else if (x == null && y != null)
                {
                    return 1;
                }
                else
                {
                    int i1 = referenceList.IndexOf(x);
                    int i2 = referenceList.IndexOf(y);
                    return i1.CompareTo(i2);
                }
            }
        }

        /// <summary>
        /// CompareTo is used to sort BowTieControl
        /// </summary>
        private sealed class BowTieControlNameComparer : IComparer<BowTieControl>
        {
            public int Compare(BowTieControl x, BowTieControl y)
            {
                // A null control sorts after every non-null control, the same rule
                // DocumentLinkOrderComparer uses.
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null && y == null)
                {
                    return -1;
                }
                else if (x == null && y != null)
                {
                    return 1;
                }
                else
                {
                    return x.Name.CompareTo(y.Name);
                }
            }
        }
    }
}
