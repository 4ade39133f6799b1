/*
 * Produces an Excel sheet with one row per activity returned by the case file's
 * ManagementSystemContainer.AllRecursiveActivities. GenerateReport passes the case context and
 * title to the two-argument BuildReport. That method opens an XLHelper, derives the output file
 * name from it and gathers the activities through BuildActivityList. It then hands them to the
 * four-argument BuildReport, which writes a header row and the data rows. The sheet is then saved
 * and the saved file name is passed to FinishReport, and the tree view filter property asks for a
 * ManagementSystemContainer.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using OxCol = Ralnono.OpenXml.Docx;
    using Ralnono.Reporting;
    using Ralnono.XL;
    using SpreadsheetGear;

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>Class ActivitiesListReport.</summary>
    public sealed class ActivitiesListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Builds the report over an empty case file from CreateEmptyCaseFile, chaining to the
        /// public constructor so the icon is still assigned.
        /// </summary>
        private ActivitiesListReport()
            : this(CreateEmptyCaseFile())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ActivitiesListReport" /> class.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        public ActivitiesListReport(BowTieCaseFile pCaseFile) : base(pCaseFile)
        {
            Icon = ReportIcons.ReportActivities16;
        }

        #region Abstract ReportBuilder members

        private void _OnInitializeComplete()
        {
            GenerateReport();
        }

        public override string Title { get { return StringTable.GetResourceString(184316); } }

        public override string Category
        {
            get { return ReportStrings.Report_Category_Lists; }
        }

        public override string Description
        {
            get { return ReportStrings.RptListActivities_AFlatListOfAllActivitiesOpensInExcel; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] {BowTieCaseFile.LicenseEnum.BowTieXP}; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(412191); }
        }
        #endregion

        /// <summary>Builds the report.</summary>
        public override void GenerateReport()
        {
            // CaseContext and CaseFileTitle come from the base class; the title becomes the case
            // file name written into the sheet header.
            BuildReport(CaseContext, CaseFileTitle);
        }

        #region BuildReport

        /// <summary>Builds the report.</summary>
        /// <param name="caseFile">The case file.</param>
        /// <param name="caseFileName">Name of the case file.</param>
        private void BuildReport(BowTieCaseFile caseFile, string caseFileName)
        {
            // Set up an Excel Worksheet.
            var open = new XLHelper();
            open.SetFontBaseProperties(8F);

            open.OpenDocument(true);

            // The name is built after the helper exists so the extension always matches the format
            // the helper saves.
            var asFileName = GenerateOutputFileName() + open.FileExtension;

            // Get the activity list.
            List<Activity> alist = BuildActivityList(caseFile);

            // Build the output information.
            BuildReport(caseFile, alist, caseFileName, open);

            // Output the spreadsheet.
            open.SaveDocument(asFileName);

            // Show the completed sheet.
            FinishReport(asFileName);
        }

        /// <summary>Builds the report.</summary>
        /// <param name="caseFile">The case file.</param>
        /// <param name="activities">The activities.</param>
        /// <param name="caseFileName">Name of the case file.</param>
        /// <param name="xlDoc">The xl doc.</param>
        private void BuildReport(
                BowTieCaseFile caseFile,
                List<Activity> activities,
                string caseFileName,
                XLHelper xlDoc
            )
        {
            // Send the header information.
            xlDoc.CaseFileName = caseFileName;
            xlDoc.SubTitle = caseFile.ToTerm(ReportStrings.RptListActivities_SubTitle);

            // Thirteen widths, one per column; GetNewCells sizes every row from this array, so the
            // indexes 0 to 12 used below must stay in step with it when a column is added or
            // removed.
            int[] colWidths = { 10, 30, 20, 40, 20, 20, 20, 20, 20, 20, 20, 20, 40 };

            // Send the headers for the body data.
            Cell[] colTitles = xlDoc.GetNewCells(colWidths);

            TypeDescription typeActivity = caseFile.GetTypeDescriptionObject(typeof(Activity));
            TypeDescription typeJobTitle = caseFile.GetTypeDescriptionObject(typeof(JobTitle));
            // Header texts come from the case file's type descriptions rather than fixed text, so
            // the labels follow whatever property descriptions the case file holds.
            colTitles[0].Value = typeActivity.GetPropertyDescription("Code");
            colTitles[1].Value = typeActivity.GetPropertyDescription("Name");
            colTitles[2].Value = typeActivity.GetPropertyDescription("Frequency");
            colTitles[3].Value = typeActivity.GetPropertyDescription("Description");
            colTitles[4].Value = typeActivity.GetPropertyDescription("Responsible");
            // Columns 5 and 10 join two descriptions with no separator: the Responsible or
            // SignOffAuthorized label followed by the JobTitle Code label, matching the code value
            // written into those columns.
            colTitles[5].Value = typeActivity.GetPropertyDescription("Responsible") + typeJobTitle.GetPropertyDescription("Code");
            colTitles[6].Value = typeActivity.GetPropertyDescription("Category");
            colTitles[7].Value = typeActivity.GetPropertyDescription("Verification");
            colTitles[8].Value = typeActivity.GetPropertyDescription("SignOffBuildComplete");
            colTitles[9].Value = typeActivity.GetPropertyDescription("SignOffAuthorized");
            colTitles[10].Value = typeActivity.GetPropertyDescription("SignOffAuthorized") + typeJobTitle.GetPropertyDescription("Code");
            colTitles[11].Value = typeActivity.GetPropertyDescription("SignOffDate");
            colTitles[12].Value = typeActivity.GetPropertyDescription("SignOffComment");

            // The header row is styled and written once before the loop, so an empty activity list
            // yields a sheet holding only this row.
            Cell.SetFont(colTitles, xlDoc.FontTableColumnHeader);
            Cell.SetBorders(colTitles, true);
            xlDoc.WriteTableRow(colTitles);

            // Send the body data.
            foreach (Activity lAct in activities)
            {
                // Cells are requested for each activity rather than reused, since the Frequency,
                // Responsible, Category, SignOffAuthorized and SignOffDate columns below are only
                // assigned when a value is present.
                Cell[] output = xlDoc.GetNewCells(colWidths);
                Cell.SetFont(output, xlDoc.FontNormal);
                Cell.SetBorders(output, true);

                output[0].Value = lAct.Code;
                output[1].Value = lAct.Name;
                // When the reference is a null value, its Description is not read and the cell
                // keeps whatever GetNewCells supplied.
                if (!lAct.Frequency.IsNullValue) output[2].Value = lAct.Frequency.Description; // Frequency
                output[3].Value = lAct.Description;

                // Description in column 4 and Code in column 5 come from the same Responsible
                // object, so either both are filled or neither is.
                if (!lAct.Responsible.IsNullValue)
                {
                    output[4].Value = lAct.Responsible.Description;
                    output[5].Value = lAct.Responsible.Code;
                }

                if (!lAct.Category.IsNullValue)
                {
                    output[6].Value = lAct.Category.Description;
                }
                output[7].Value = lAct.Verification;

                output[8].Value = lAct.SignOffBuildComplete;

                // Columns 9 and 10 follow the same rule for the SignOffAuthorized object.
                if (!lAct.SignOffAuthorized.IsNullValue)
                {
                    output[9].Value = lAct.SignOffAuthorized.Description;
                    output[10].Value = lAct.SignOffAuthorized.Code;
                }
                // CAREFUL!  DESIRED BEHAVIOR IS OUTPUT BLANK, NOT 1/1/0001!
                if (lAct.SignOffDate != DateTime.MinValue)
                {
                    output[11].Value = lAct.SignOffDate;
                }

                output[12].Value = lAct.SignOffComment;

                // Each row is written as soon as it is filled, so the sheet follows the order of
                // the activity list.
                xlDoc.WriteTableRow(output);
            }
        }

        /// <summary>Builds the activity list.</summary>
        /// <param name="pCaseFile">The p case file.</param>
        /// <returns>List&lt;Activity&gt;.</returns>
        private List<Activity> BuildActivityList(BowTieCaseFile pCaseFile)
        {
            // ToList copies the recursive activity sequence once; the rows follow the order that
            // sequence yields.
            return pCaseFile.ManagementSystemContainer.AllRecursiveActivities.ToList();
        }
        
        #endregion
        #region Interface members

        /// <summary>Gets the tvw filter top level crit.</summary>
        /// <value>The tvw filter top level crit.</value>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every read, requiring
                // ManagementSystemContainer in the tree view selection.
                var criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new Type[] { typeof(ManagementSystemContainer) };
                return criteria;
            }
        }
        #endregion
    }
}
