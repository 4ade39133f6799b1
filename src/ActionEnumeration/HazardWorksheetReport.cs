/*
 * Builds a Word worksheet document covering the hazards of every bow-tie group, optionally limited
 * to those in SelectedHazards. For each hazard it writes a title line, a heading and the full
 * diagram, each on its own page. These are followed by the hazard details, a table listing threats
 * and consequences with their categories, and then the threat and consequence sections.
 * GenerateReport goes through WriteReport to WriteWorksheet, which saves the file and passes it to
 * FinishReport even when no hazard was written. The isFirstPage field is shared across the loop so
 * that only hazards after the first get a leading page break.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Linq;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    public sealed class HazardWorksheetReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        private HazardWorksheetReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }


        public HazardWorksheetReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
        }

        private void RunReport()
        {
            GenerateReport();
        }


        public override string Title
        {
            get { return ReportStrings.RptHazardsAllWorksheet_ReportOfAllHazardMWorkSheet; }
        }

        public override string Category
        {
            get { return StringTable.GetResourceString(259198); }
        }

        public override string Description
        {
            get { return ""; }
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(398567);
            }
        }
        /// <summary>
        /// Starts true and is cleared by the first hazard written. Nothing sets it back, so it
        /// stays false for the rest of this instance's life.
        /// </summary>
        private bool isFirstPage = true;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Hazard> selectedHazards;
        public List<Hazard> SelectedHazards
        {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        public override void GenerateReport()
        {
            WriteReport(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new System.Type[] { typeof(BowTieGroupContainer) };
                return criteria;
            }
        }
        private void WriteReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string title)
        {
            WriteWorksheet(caseFile, title);
        }


        private void WriteWorksheet(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string title)
        {
            // The type description is used only to supply the plural hazard wording shown as the
            // document subtitle.
            Tordaza.BowTieXP.Data.TypeDescription typeDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Hazard));
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + (docx.FileExtension);
            string pluralDescription = typeDescription.ActivePluralDescription;


            // A blank title is replaced by the untitled text. The result is used both as
            // CaseFileName and in the prefix line repeated at the top of every hazard.
            if (title.Trim().Length == 0)
                title = ReportStrings.Report_Untitled;

            string[] titleLines = new string[] { String.Format(ReportStrings.Report_CasePrefixWithTitle, title) };

            // The base font size and CaseFileName are set before InitializeDocument(docx, true) is
            // called.
            docx.SetFontBaseProperties(10.0f);
            docx.CaseFileName = title;
            docx.SubTitle = pluralDescription;
            DocxHelperFactory.InitializeDocument(docx, true);

            foreach (Tordaza.BowTieXP.Data.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Tordaza.BowTieXP.Data.Hazard hazard in group.Hazards)
                {
                    // Skip this and all following steps for the current Hazard if we're filtering
                    // and it wasn't selected
                    if ((SelectedHazards != null) && (!SelectedHazards.Contains(hazard)))
                        continue;

                    // Filtered-out hazards never reach this point. The page break therefore
                    // depends on whether a hazard has actually been written, not on its position
                    // in the group.
                    if (isFirstPage)
                        isFirstPage = false;
                    else
                        docx.NewPage();

                    docx.SetFont(docx.FontSubTitle);
                    docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, title));
                    docx.NewLine();
                    docx.SetFont(docx.FontHeader1);
                    // The heading is composed from a resource prefix, the hazard code, a resource
                    // separator and the hazard name, and is then passed through ToTerm.
                    docx.Write(caseFile.ToTerm(StringTable.GetResourceString(387053) + hazard.Code +StringTable.GetResourceString(3451) +hazard.Name));
                    docx.NewLine();
                    InsertDiagramImage(docx, caseFile, hazard);
                    docx.NewPage();
                    WriteHazard(caseFile, docx, hazard, true);
                    docx.NewPage();
                    WriteThreatAndConsequenceList(docx, caseFile, hazard);
                    // The extra page break is added only when the table written just above has
                    // rows. WriteThreats and WriteConsequences are called either way.
                    if(( hazard.Threats.Count > 0 ) || (hazard.Consequences.Count > 0 ))
                        docx.NewPage();
                    WriteThreats(caseFile, docx, hazard, false, true);
                    WriteConsequences(caseFile, docx, hazard, false, true);
                }
            }

            // Runs after all groups are processed, including when the filter matched nothing.
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// Each of the three cell arrays is a single reusable row template with an 80/20 width
        /// split. Every row is written by overwriting the Values and calling WriteTableRow, so each
        /// call has to use the values current at that moment. Header rows have no borders, while
        /// data rows do.
        /// </summary>
        private void WriteThreatAndConsequenceList(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard)
        {
            docx.NewLine();
            docx.SetFont(docx.FontHeader2);
            docx.Write(caseFile.ToTerm(ReportStrings.RptHazardsAllWorksheet_ListOfThreatMAndConsequenceM));
            docx.NewLine();
            docx.SetFont(docx.FontNormalBold);
            docx.NewLine();
            docx.Write(hazard.Text);
            Ralnono.Reporting.Cell[] headerCells = docx.GetNewCells(new int[] { 80, 20 });
            Ralnono.Reporting.Cell.SetBorders(headerCells, false);
            Ralnono.Reporting.Cell.SetFont(headerCells, docx.FontTableColumnHeader);
            Ralnono.Reporting.Cell[] dataCells = docx.GetNewCells(new int[] { 80, 20 });
            Ralnono.Reporting.Cell.SetBorders(dataCells, true);
            Ralnono.Reporting.Cell.SetFont(dataCells, docx.FontTableColumnData);
            Ralnono.Reporting.Cell[] noteCells = docx.GetNewCells(new int[] { 80, 20 });
            Ralnono.Reporting.Cell.SetBorders(noteCells, true);
            Ralnono.Reporting.Cell.SetFont(noteCells, docx.FontNormalItalic);
            Ralnono.Reporting.Cell.SetColors(noteCells, System.Drawing.Color.DarkBlue, System.Drawing.Color.White);

            if (hazard.Threats.Count > 0)
            {
                headerCells[0].Value = caseFile.GetPluralTypeDescription(typeof(Tordaza.BowTieXP.Data.Threat)) + StringTable.GetResourceString(83244);
                headerCells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(398606));
                docx.WriteTableRow(headerCells);
                foreach (Threat threat in hazard.Threats)
                {
                    dataCells[0].Value = threat.Text;
                    // The category cell is cleared first because the cells are reused. Without the
                    // reset, a threat with a null category would repeat the previous row's
                    // category.
                    dataCells[1].Value = "";
                    if (!threat.Category.IsNullValue)
                        dataCells[1].Value = threat.Category.Text;
                    docx.WriteTableRow(dataCells);

                }
                // Separates the threat table from the consequence table. The closing NewLine after
                // both tables is written whether or not either one appeared.
                docx.NewLine();
            }
            if (hazard.Consequences.Count > 0)
            {
                headerCells[0].Value = caseFile.GetPluralTypeDescription(typeof(Tordaza.BowTieXP.Data.Consequence)) + StringTable.GetResourceString(83244);
                headerCells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(398643));
                docx.WriteTableRow(headerCells);
                foreach (Consequence consequence in hazard.Consequences)
                {
                    dataCells[0].Value = consequence.Text;
                    dataCells[1].Value = "";
                    if (!consequence.Category.IsNullValue)
                        dataCells[1].Value = consequence.Category.Text;
                    docx.WriteTableRow(dataCells);
                }
            }
            docx.NewLine();
        }

        /// <summary>
        /// The hazard is drawn with a null filter stack, so the full diagram is inserted using the
        /// options from CreateImageOptions(true). The finally block disposes the stream whether
        /// DrawImage or InsertImage succeeds or throws.
        /// </summary>
        private void InsertDiagramImage(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard)
        {
            ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions(true);
            MemoryStream imageStream = new MemoryStream();
            try
            {
                ImageGenerator.DrawImage(hazard, imageOptions, imageStream, null);
                docx.InsertImage(
                    imageStream,
                    imageOptions.ImageFormat,
                    imageOptions.RenderedWidth,
                    imageOptions.RenderedHeight,
                    96f,
                    96f
                    );
            }
            finally
            {
                imageStream.Dispose();
            }
        }
    }
}
