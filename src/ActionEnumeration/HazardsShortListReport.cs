/*
 * Writes a Word document listing, per bow tie group, a table of each hazard's code, name and top
 * event. GenerateReport passes the case context and title to BuildReportDocX. That method creates
 * the document and writes the subtitle and the case heading. Then, for each group, it writes a
 * heading and, when the group has hazards, a title row followed by one row per hazard. Finally it
 * saves the file and passes its name to FinishReport.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using Ralnono.Reporting;
    using OxCol = Ralnono.OpenXml.Docx;

    using System;

    public sealed class HazardsShortListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        private HazardsShortListReport() : this(CreateEmptyCaseFile()) { }

        public HazardsShortListReport(BowTieCaseFile pCaseFile) : base(pCaseFile) { }

        public override string Title  {  get { return ReportStrings.RptHazardsShortList_Title; } }
        public override string Description { get { return ""; } }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses  {  get  {  return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };  }  }
        public override string ReportName { get { return StringTable.GetResourceString(412158); } }

        public override string Category  {  get {  return StringTable.GetResourceString(259198);  }  }

        private void _OnInitializeComplete()
        {
            GenerateReport();
        }

        #region Interface members

        /// <summary>Gets the tvw filter top level crit.</summary>
        /// <value>The tvw filter top level crit.</value>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var criteria = new TreeViewFilterTopLevelCrit();
                // Requires a BowTieGroupContainer in the tree view selection; a new criteria
                // object is built on every read.
                criteria.Required = new System.Type[] { typeof(BowTieGroupContainer) };
                return criteria;
            }
        }
        #endregion

        /// <summary>Builds the report.</summary>
        public override void GenerateReport()
        {
            BuildReportDocX(CaseContext, CaseFileTitle);
        }

        #region BuildReport
        private void BuildReportDocX(
                BowTieCaseFile pCaseFile,
                string pCaseFileName)
        {
            var typeBowTieGroup = pCaseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
            var typeHazard = pCaseFile.GetTypeDescriptionObject(typeof(Hazard));

            OxCol.DocxHelper doc = DocxHelperFactory.CreateDocxHelper();
            var fileName = GenerateOutputFileName() + doc.FileExtension;
            // The subtitle is used both in the document header and as the first heading of the
            // body.
            var subTitle = pCaseFile.ToTerm(ReportStrings.RptHazardsShortList_SubTitle);

            doc.CaseFileName = pCaseFileName;
            doc.SubTitle = subTitle;
            DocxHelperFactory.InitializeDocument(doc, true);

            doc.SetFont(doc.FontHeader1);
            doc.Write(subTitle);
            doc.NewLine();

            doc.SetFont(doc.FontSubTitle);
            doc.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileName));

            // The cells named data hold the column titles, written once per group, while the cells
            // named columnHeader hold each hazard's values.
            Cell[] columnHeader, data;
            // Three widths for code, name and top event, used at indexes 0 to 2.
            int[] columnWidths = { 10, 50, 40 };
            data = doc.GetNewCells(columnWidths);
            columnHeader = doc.GetNewCells(columnWidths);
            // Set Columns Formats
            Cell.SetBorders(columnHeader, true);

            // Only the title cells get the header font; borders were set only on the hazard value
            // cells.
            Cell.SetFont(data, doc.FontTableColumnHeader);

            // Titles come from the Hazard type's property descriptions held by the case file.
            data[0].Value = typeHazard.GetPropertyDescription("Code");
            data[1].Value = typeHazard.GetPropertyDescription("Name");
            data[2].Value = typeHazard.GetPropertyDescription("TopEvent");

            foreach (var lBowTieGroup in pCaseFile.BowTieGroupContainer.BowTieGroups)
            {
                doc.NewLine();
                doc.SetFont(doc.FontHeader3);
                // The heading joins the group type's description, a resource string and the
                // group's name.
                doc.Write(typeBowTieGroup.ActiveDescription + StringTable.GetResourceString(35671) + lBowTieGroup.Name);

                // A group without hazards gets only its heading and no table.
                if (lBowTieGroup.Hazards.Count > 0)
                {
                    // The title row is repeated at the start of every group's table.
                    doc.WriteTableRow(data);

                    foreach (Hazard tmpHazard in lBowTieGroup.Hazards)
                    {
                        // One cell array is reused for every hazard; all three cells are
                        // overwritten each time, so no value carries over from the previous row.
                        columnHeader[0].Value = tmpHazard.Code;
                        columnHeader[1].Value = tmpHazard.Name;
                        columnHeader[2].Value = tmpHazard.TopEvent;
                        doc.WriteTableRow(columnHeader);
                    }
                    doc.NewLine();
                }

            }

            // The document is saved before FinishReport receives the same file name.
            doc.SaveDocument(fileName);

            FinishReport(fileName);
        }
        #endregion
    }
}
