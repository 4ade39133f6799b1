namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using OxCol = Ralnono.OpenXml.Docx;
    using Ralnono.Reporting;
    using Ralnono.XL;
    using SpreadsheetGear;

    using System;

    /// <summary>Class CompetencesListReport.</summary>
    public sealed class CompetencesListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>Initializes a new instance of the <see cref="CompetencesListReport" /> class.</summary>
        private CompetencesListReport() : this(CreateEmptyCaseFile()) { }

        /// <summary>Initializes a new instance of the <see cref="CompetencesListReport" /> class.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        public CompetencesListReport(BowTieCaseFile pCaseFile) : base(pCaseFile)
        {
            Icon = ReportIcons.ReportActivities16;
        }

        #region Abstract ReportBuilder members
        
        private void _OnInitializeComplete()
        {
            GenerateReport();
        }


        public override string Title   { get { return StringTable.GetResourceString(408273); } }

        /// <summary>Gets the category.</summary>
        /// <value>The category.</value>
        public override string Category { get { return ReportStrings.Report_Category_Lists; } }

        /// <summary>Gets the description.</summary>
        /// <value>The description.</value>
        public override string Description  {  get  {  return ReportStrings.RptListCompetences_Description;  }  }

        /// <summary>Gets the allowable licenses.</summary>
        /// <value>The allowable licenses.</value>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses  {  get  {  return new BowTieCaseFile.LicenseEnum[] {BowTieCaseFile.LicenseEnum.BowTieXP};  }  }

        /// <summary>Gets the default file name.</summary>
        /// <value>The default file name.</value>
        public override string ReportName  {  get  {  return StringTable.GetResourceString(412220);  }  }

        #endregion

        #region Interface members

        /// <summary>Gets the tvw filter top level crit.</summary>
        /// <value>The tvw filter top level crit.</value>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new Type[] { typeof(CompetencyContainer) };
                return criteria;
            }
        }
        #endregion

        /// <summary>Builds the report.</summary>
        public override void GenerateReport()
        {
            BuildReport(CaseContext, CaseFileTitle);
        }

        #region BuildReport

        /// <summary>Builds the report.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        /// <param name="pCaseFileName">Name of the p case file.</param>
        /// <param name="xlDoc">The xl doc.</param>
        private void BuildReport(
                BowTieCaseFile pCaseFile,
                string pCaseFileName,
                XLHelper xlDoc)
        {
            // Send the header information.
            xlDoc.CaseFileName = pCaseFileName;
            xlDoc.SubTitle = pCaseFile.ToTerm(ReportStrings.RptListCompetences_SubTitle);

            // Set up the column widths.
            int[] colWidths = { 100 };

            // Send the headers for the body data.
            Cell[] output = xlDoc.GetNewCells(colWidths);
            // One column, 100 units wide, holding only competence descriptions.
            Cell[] colTitles = xlDoc.GetNewCells(colWidths);

            // output is a single cell array reused for every competence; each description
            // overwrites the previous one before the row is written.
            Cell.SetFont(output, xlDoc.FontTableColumnData);
            // No borders are set on either row, unlike the activities list.
            Cell.SetFont(colTitles, xlDoc.FontTableColumnHeader);

            // The heading is the case file's term for the Competency type, not a property name.
            colTitles[0].Value = pCaseFile.GetTypeDescription(typeof(Competency));
            xlDoc.WriteTableRow(colTitles);

            // Send the body data.
            foreach (Competency entry in pCaseFile.CompetencyContainer.Competencies)
            {
                // Only each competence's Description is written. An empty container yields the
                // heading row alone.
                output[0].Value = entry.Description;
                xlDoc.WriteTableRow(output);
            }

        }

        /// <summary>Builds the report.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        /// <param name="pCaseFileName">Name of the p case file.</param>
        private void BuildReport(
                BowTieCaseFile pCaseFile,
                string pCaseFileName)
        {
            // Set up an Excel Worksheet.
            var open = new XLHelper();

            // Opened without setting a base font first, unlike the activities list, which sets 8
            // point.
            open.OpenDocument();

            // The report path plus the helper's own extension, so the saved name matches the
            // workbook format.
            var asFileName = GenerateOutputFileName() + open.FileExtension;

            // Build the output information.
            BuildReport(pCaseFile, pCaseFileName, open);

            // Output the spreadsheet.
            open.SaveDocument(asFileName);

            // Show the completed sheet.
            FinishReport(asFileName);

        }
        #endregion
    }
}
