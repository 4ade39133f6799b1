/*
 * Produces a document listing the tripod incident diagrams in a case file. GenerateReport calls
 * GenerateTripodDocument, which resolves the set of diagrams, opens a document, and passes each
 * diagram to WriteDiagram in case-file order, starting every diagram after the first on a new
 * page. WriteDiagram writes the incident and diagram headings, analyses the diagram into trios and
 * leftover events, and writes a trio table plus, when needed, a table of other elements. The
 * TripodDiagrams field is the shared selection: GenerateTripodDocument fills it when null, and it
 * stays filled for later runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


using Ralnono;
using Ralnono.Reporting;
using Ralnono.OpenXml;
using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    using Trio = Tordaza.BowTieXP.Data.TripodHelper.Trio;

    public sealed class TripodReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Constructors
        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class.
        /// </summary>
        private TripodReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        /// <summary>
        /// Diagrams to include. Null means every diagram whose methodology is Tripod, and
        /// GenerateTripodDocument stores that list here.
        /// </summary>
        public List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> TripodDiagrams = null;

        public TripodReport(BowTieCaseFile c)
            : base(c)
        {

        }

        #endregion Constructors

        #region Properties

        public override string Title
        {
            get
            {
                return ReportStrings.RptIncidentTripodOverview_TripodOverview;
            }
        }

        public override string Category
        {
            get
            {
                // The category is a resource prefix followed by the name of the Tripod license
                // value.
                return StringTable.GetResourceString(392248) + BowTieCaseFile.LicenseEnum.Tripod.ToString();
            }
        }

        public override string Description
        {
            get
            {
                return ReportStrings.RptIncidentTripodOverview_TripodOverview;
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // One array entry that combines the IncidentXP and Tripod flags with a bitwise OR.
                return new BowTieCaseFile.LicenseEnum[]
                {
                   BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Tripod 
                };
            }

        }

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(395316);
            }
        }
        #endregion Properties

        #region Public Methods

        public override void GenerateReport()
        {

            GenerateTripodDocument(CaseContext, CaseFileTitle);

        }
        #endregion Public Methods

        #region Private methods

        #endregion Private methods

        #region ITreeViewFilter Members

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Creates new criteria on each read, requiring an IncidentContainer in the tree
                // view filter.
                TreeViewFilterTopLevelCrit tfc = new TreeViewFilterTopLevelCrit();
                tfc.Required = new Type[] { typeof(IncidentContainer) };
                return tfc;
            }
        }

        #endregion ITreeViewFilter Members

        #region GenerateTripodDocument
        /// <summary>
        /// Builds, saves and finishes the whole document. The filtering below keeps case-file
        /// order, whatever order the list has.
        /// </summary>
        public void GenerateTripodDocument(BowTieCaseFile caseFile, string caseFileTitle)
        {

            // With no selection, every tripod-methodology diagram of every incident is gathered
            // here.
            if (TripodDiagrams == null)
            {
                TripodDiagrams = new List<IncidentDiagram>();
                foreach (Incident i in caseFile.Incidents.Incidents)
                {
                    foreach (IncidentDiagram d in i.IncidentDiagrams)
                    {
                        if (d.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
                        {
                            TripodDiagrams.Add(d);
                        }
                    }
                }
            }

            DocxHelper sp = DocxHelperFactory.CreateDocxHelper();
            string filepath = BowTieReportSectionBase.GenerateOutputFileName()
                + sp.FileExtension;

            // The subtitle is the report title passed through the case file's terminology mapping.
            string subTitle = caseFile.ToTerm(this.Title);

            sp.CaseFileName = caseFileTitle;
            sp.SubTitle = subTitle;
            sp.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(sp, false);

            // True only until the first diagram is written; it marks that no page break is needed
            // yet.
            bool includeLineMarking = true;

            foreach (var i in caseFile.Incidents.Incidents)
            {
                foreach (var d in i.IncidentDiagrams)
                {
                    if (TripodDiagrams.Contains(d) == true)
                    {
                        // Every selected diagram after the first starts on a fresh page followed
                        // by a blank line.
                        if (includeLineMarking == false)
                        {
                            sp.NewPage();
                            sp.NewLine();
                        }
                        WriteDiagram(caseFile, sp, d);
                        includeLineMarking = false;
                    }
                }
            }

            sp.SaveDocument(filepath);
            BowTieReportSectionBase.FinishReport(filepath);

        }

        /// <summary>
        /// Writes the incident text as a level-1 heading and the diagram text as a level-2 heading,
        /// then the tables derived from the diagram's tripod analysis.
        /// </summary>
        void WriteDiagram(BowTieCaseFile caseFile, DocxHelper docx, IncidentDiagram diagram)
        {
            docx.SetFont(docx.FontHeader1);

            docx.Write(caseFile.ToTerm(diagram.Incident.Text));

            docx.NewLine();

            docx.SetFont(docx.FontHeader2);

            docx.Write(diagram.Text);

            Trio[] trios;
            BbmEdge[] edges;
            BbmEvent[] otherEvents;
            // The analysis fills three outputs. The edges are not used in this report.
            TripodHelper.TryAnalyzeTripodDiagram(diagram, out trios, out edges, out otherEvents);

            WriteTrioTable(caseFile, docx, diagram, trios);

            // The second table appears only when the analysis leaves events outside any trio.
            if (otherEvents.Length > 0)
            {
                WriteOtherElementsTable(caseFile, docx, diagram, otherEvents);
            }
        }
        #endregion GenerateTripodDocument

        #region WriteTrioTable
        /// <summary>
        /// Writes a header row of the hazard, event and object appearance names, then one row per
        /// trio.
        /// </summary>
        void WriteTrioTable(BowTieCaseFile caseFile, DocxHelper docx, IncidentDiagram diagram, Trio[] trios)
        {
            // The widths are percentages and sum to 100.
            int[] columnWidthPercentages = new int[] { 33, 33, 34 };
            Cell[] cells = docx.GetNewCells(columnWidthPercentages);
            Cell.SetFont(cells, docx.FontTableColumnHeader);
            Cell.SetColors(cells, Color.White, Color.SteelBlue);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            Cell.SetBorders(cells, true);
            SetCellPadding(cells);
            cells[0].Value = BbmEvent.GetAppearanceDescription(caseFile, BbmEvent.Appearances.Hazard);
            cells[1].Value = BbmEvent.GetAppearanceDescription(caseFile, BbmEvent.Appearances.Event);
            cells[2].Value = BbmEvent.GetAppearanceDescription(caseFile, BbmEvent.Appearances.Object);
            docx.WriteTableRow(cells);

            foreach (var trio in trios)
            {
                cells = docx.GetNewCells(columnWidthPercentages);
                SetCellPadding(cells);
                Cell.SetBorders(cells, true);
                // Several hazard events are joined with one resource string, and each gets a
                // second resource string in front. For events A and B the text is prefix+A,
                // separator, prefix+B. A single event appears as its bare text.
                string ha = "";
                BbmEvent[] hes = trio.HazardEvents.ToArray();
                for (int i = 0; i < hes.Length; i++)
                {
                    if (i > 0) ha += StringTable.GetResourceString(5159);
                    if (hes.Length > 1) ha += StringTable.GetResourceString(387740);
                    ha += hes[i].Text;
                }
                cells[0].Value = ha;

                cells[1].Value = trio.Event.Text;

                string t = "";
                // Target events are joined with the same rule as the hazard events.
                BbmEvent[] tes = trio.TargetEvents.ToArray();
                for (int i = 0; i < tes.Length; i++)
                {
                    if (i > 0) t += StringTable.GetResourceString(5159);
                    if (tes.Length > 1) t += StringTable.GetResourceString(387740);
                    t += tes[i].Text;
                }
                cells[2].Value = t;

                docx.WriteTableRow(cells);
            }
        }
        #endregion WriteTrioTable

        #region WriteOtherElementsTable
        /// <summary>
        /// Writes two blank lines, an "other" heading, and then a two-column table with each
        /// leftover event's appearance type and text.
        /// </summary>
        void WriteOtherElementsTable(BowTieCaseFile caseFile, DocxHelper docx, IncidentDiagram diagram, BbmEvent[] otherEvents)
        {

            docx.NewLine();
            docx.NewLine();
            docx.SetFont(docx.FontHeader3);
            docx.Write(ReportStrings.Report_Category_Other);

            int[] columnWidthPercentages = new int[] { 33, 67 };
            Cell[] cells = docx.GetNewCells(columnWidthPercentages);
            Cell.SetFont(cells, docx.FontTableColumnHeader);
            Cell.SetColors(cells, Color.White, Color.SteelBlue);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Left);
            Cell.SetBorders(cells, true);
            SetCellPadding(cells);
            cells[0].Value = ReportStrings.RptIncidentTripodOverview_Type;
            cells[1].Value = ReportStrings.RptIncidentTripodOverview_Element;
            docx.WriteTableRow(cells);

            foreach (var ev in otherEvents)
            {
                cells = docx.GetNewCells(columnWidthPercentages);
                Cell.SetBorders(cells, true);
                SetCellPadding(cells);
                // Each event's current appearance description names its type in the first column.
                cells[0].Value = ev.CurrentAppearanceDescription;
                cells[1].Value = ev.Text;
                docx.WriteTableRow(cells);
            }
        }
        #endregion WriteOtherElementsTable

        #region SetCellPadding
        /// <summary>
        /// Padding is given in twips (1/1440 inch), with more room on the right than on the left
        /// and the same amount top and bottom.
        /// </summary>
        void SetCellPadding(Cell[] cells)
        {
            Cell.SetCellPadding(cells,
                        leftTwips: 50,
                        topTwips: 40,
                        bottomTwips: 40,
                        rightTwips: 100);
        }
        #endregion SetCellPadding
    }
}
